using UnityEngine;
namespace Sugoroku.Card.Formation.Widget
{
/// <summary>
/// 左ボタン.
/// </summary>
public class LeftButton : MonoBehaviour
{
    /* Use this for initialization */
    void Start()
    {
        // Depth 255 draws the background above the other widgets.
        UISprite sprite = GameObject.Find("Left Button/Background Sprite").GetComponent<UISprite>();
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

        // IsClickedMove is a shared lock with RightButton and swipes; it is cleared when a slide
        // finishes, a move is reserved or no slide starts.
        if (cardFormationController.IsClickedMove)
            return;
        cardFormationController.IsClickedMove = true;

        CardFormationContext context = SingletonMonoBehaviour<CardFormationContext>.Instance;

        sbyte deckId = context.MainDeckId;

        // Deck 1 is the leftmost of the six decks. Returning here clears IsClickedMove, since no
        // slide will start to clear it.
        if (deckId == 1)
        {
            cardFormationController.IsClickedMove = false;
            return;
        }

        Debug.Log("Move Right --> ");

        RouletteContainer rouletteContainer = GameObject.Find("Roulett Container").GetComponent<RouletteContainer>();
        // The left button slides the container right, toward the lower deck number; the current x
        // is passed as the start of the 640-unit travel.
        this.StartCoroutine(rouletteContainer.MoveRight(rouletteContainer.gameObject.transform.localPosition.x));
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
