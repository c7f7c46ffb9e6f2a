using UnityEngine;
namespace Sugoroku.Card.Formation.Widget
{
/// <summary>
/// 右ボタン.
/// </summary>
public class RightButton : MonoBehaviour
{
    /* Use this for initialization */
    void Start()
    {
        // Depth 255 draws the background above the other widgets.
        UISprite sprite = GameObject.Find("Right Button/Background Sprite").GetComponent<UISprite>();
        sprite.depth = 255;

        CardFormationContext context = SingletonMonoBehaviour<CardFormationContext>.Instance;

        sbyte deckId = context.MainDeckId;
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

        CardFormationController cardFormationController = GameObject.Find("Card Application Controller").GetComponent<CardFormationController>();

        // Shared with LeftButton and swipes, this lock stops a second slide starting before the
        // current one ends.
        if (cardFormationController.IsClickedMove)
            return;
        cardFormationController.IsClickedMove = true;

        CardFormationContext context = SingletonMonoBehaviour<CardFormationContext>.Instance;

        sbyte deckId = context.MainDeckId;

        // Deck 6 is the last of the six. Returning here clears IsClickedMove, the same as at
        // deck 1 in LeftButton, since no slide will start to clear it.
        if (deckId == 6)
        {
            cardFormationController.IsClickedMove = false;
            return;
        }

        Debug.Log(" <-- Move Left");

        RouletteContainer rouletteContainer = GameObject.Find("Roulett Container").GetComponent<RouletteContainer>();
        // The right button slides the container left, toward the higher deck number.
        this.StartCoroutine(rouletteContainer.MoveLeft(rouletteContainer.gameObject.transform.localPosition.x));
    }

    /// <summary>
    /// 有効化/無効化を切替.
    /// </summary>
    /// <param name="isActive">ボタンが有効なら<c>true</c>、そうでない場合は<c>false</c>.</param>
    public void SwitchActive(bool isActive)
    {
        UIButton button = this.gameObject.GetComponent<UIButton>();
        button.isEnabled = isActive;
    }
}
}
