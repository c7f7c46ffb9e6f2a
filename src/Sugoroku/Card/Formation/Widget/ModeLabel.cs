using UnityEngine;
namespace Sugoroku.Card.Formation.Widget
{
/// <summary>
/// モード表示ラベル.
/// </summary>
public class ModeLabel : MonoBehaviour
{
    /* Use this for initialization */
    void Start()
    {
        CardFormationController cardFormationController = GameObject.Find("Card Application Controller").GetComponent<CardFormationController>();
        // The label reflects the controller's mode at Start; later changes need an explicit
        // SetMode call.
        SetMode(cardFormationController.CurrentMode);
    }

    /* Update is called once per frame */
    void Update()
    {
    }

    /// <summary>
    /// Sets the mode.
    /// </summary>
    /// <param name="currentMode">Current mode.</param>
    public void SetMode(CardFormationMode currentMode)
    {
        string caption = string.Empty;

        // Modes other than FORMATION and DETAIL leave the label blank.
        switch (currentMode)
        {
            case CardFormationMode.FORMATION:
                caption = "編成";
                break;
            case CardFormationMode.DETAIL:
                caption = "詳細";
                break;
        }

        UILabel label = this.gameObject.GetComponent<UILabel>();
        label.text = caption;

        Debug.Log("ModeLabel --> " + label.text);
    }
}
}
