/*
 * Each click flips the controller's CurrentMode between FORMATION and DETAIL and writes the
 * matching caption into the Mode Button's Caption Label.
 */
using UnityEngine;
namespace Sugoroku.Card.Formation.Widget
{
/// <summary>
/// モード切替ボタン.
/// </summary>
public class ModeButton : MonoBehaviour
{
    /* Use this for initialization */
    void Start()
    {
    }

    /* Update is called once per frame */
    void Update()
    {
    }

    /// <summary>
    /// クリック時.
    /// </summary>
    void OnClick()
    {
        Debug.Log("Clicked --> " + this.gameObject.name);

        string caption = string.Empty;

        CardFormationController cardFormationController = GameObject.Find("Card Application Controller").GetComponent<CardFormationController>();

        // Only these two modes are handled. Any other mode is left unchanged and caption stays
        // empty, so the label is blanked.
        switch (cardFormationController.CurrentMode)
        {
            case CardFormationMode.FORMATION:
                cardFormationController.CurrentMode = CardFormationMode.DETAIL;
                caption = "詳細";
                break;
            case CardFormationMode.DETAIL:
                cardFormationController.CurrentMode = CardFormationMode.FORMATION;
                caption = "編成";
                break;
        }

        UILabel label = GameObject.Find("Mode Button/Caption Label").GetComponent<UILabel>();
        label.text = caption;

        Debug.Log("ModeLabel --> " + label.text);

    }
}
}
