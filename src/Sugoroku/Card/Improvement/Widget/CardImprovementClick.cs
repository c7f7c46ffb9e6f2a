/*
 * Controls the back action of the improvement screen. During the tutorial, Update locks the back
 * button on each frame. OnClickButton disables colliders under UI Root, then goes to the "main"
 * scene at tutorial progress 42 or back a scene otherwise.
 */
using UnityEngine;
using Sugoroku.Card.Widget;

namespace Sugoroku.Card.Improvement.Widget
{
/// <summary>
/// カード強化画面のクリック制御クラス
/// </summary>
public class CardImprovementClick : MonoBehaviour
{
    #region コンポーネントのライフサイクルイベント
    /// <summary>
    /// 更新メソッド
    /// </summary>
    void Update ()
    {
        if(GlobalTutorial.IsTutorial)
        {
            BackButton backButton = GameObject.Find("Back Button").GetComponent<BackButton>();
            // The lock is set on every frame, so it holds even if something else clears it.
            backButton.IsLocked = true;
        }
    }
    #endregion

    #region 独自のイベントディスパッチメソッド
    /// <summary>
    /// 戻るボタンのクリックイベントハンドラ
    /// </summary>
    public void OnClickButton()
    {
        Debug.Log("Clicked --> " + gameObject.name);

        GameObject uiRoot = GameObject.Find("UI Root");
        if(uiRoot != null)
        {
            SceneTransit.SetAllCollider(uiRoot, false);
        }
        
        // チュートリアルの進行度が42の場合
        if(GlobalTutorial.Progress == 42)
        {
            // This progress check does not look at IsTutorial.
            SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("main", ConstManager.FADE_INOUT_SPD);
        }
        // それ以外の場合
        else
        {
            CardApplicationController controller =
                GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();
            controller.BackScene();
        }
    }
    #endregion
    
    
}
}
