/*
 * Maps the clicked NGUI button's object name to a scene and starts a faded scene load. Clicks that
 * arrive while a fade is already running are ignored.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{

    enum SCENEJUMP
    {
        NEXTSCENE,
        OBJECTNAME,
    }


    /// <summary>
    /// Each row is {scene, button object name}, and the SCENEJUMP values index the columns. For
    /// example, a click on menu1 loads gacha.
    /// </summary>
    string[,] scenejumptext =
    {
	    {"main",	"menu0" },
	    { "gacha",	 "menu1"},
	    { "card",	"menu2"},
	    { "friend", "menu3"},
	    { "Map",	 "menu4"},
    };

    public void buttonclick()
    {
        // フェード中なら何もしない
        if (FadeManager.Instance.isFading)
        {
            return;
        }

        string SceneName = string.Empty;

        for (int i = 0; i < scenejumptext.GetLength(0); i++)
        {
            if (UIButton.current.name == scenejumptext[i, (int)SCENEJUMP.OBJECTNAME])
            {
                SceneName = scenejumptext[i, (int)SCENEJUMP.NEXTSCENE];
                break;
            }
        }


        if (SceneName != string.Empty)
        {

            FadeManager.Instance.LoadLevel(SceneName, ConstManager.FADE_INOUT_SPD);
        }
    }

}
