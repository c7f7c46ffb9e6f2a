/*
 * Slides a horizontal strip of six deck windows, BaseWindow1 to BaseWindow6, one 640-unit step at
 * a time to change the main deck. A slide starts from a drag relayed to this class, from the left
 * or right button, or from ReMove. MoveLeft goes to the next deck and MoveRight to the previous
 * one. On arrival the strip's x is snapped to -640 × (deckId - 1), and ChangeMainDeck is given the
 * new id. While the context reports an output position, the slide is not run; it is stored in
 * reserveDirect and a rollback confirmation opens. isSwiped and the controller's IsClickedMove
 * keep a second slide from starting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Sugoroku.Card.Formation.Widget
{
/// <summary>
/// ルーレットコンテナ.
/// </summary>
public class RouletteContainer : MonoBehaviour
{
    /// <summary>
    /// The decks.
    /// </summary>
    private GameObject[] decks = new GameObject[6];

    /// <summary>
    /// The reserve direct.
    /// </summary>
    private MoveDirect reserveDirect;

    /// <summary>
    /// The start position.
    /// </summary>
    private Vector2 startPosition;

    /// <summary>
    /// The is pressed.
    /// </summary>
    private bool isPressed = false;

    /// <summary>
    /// The is dragged.
    /// </summary>
    private bool isDragged = false;

    /// <summary>
    /// The is swiped.
    /// </summary>
    public bool isSwiped = false;

    /// <summary>
    /// The left button.
    /// </summary>
    private GameObject leftButton;

    /// <summary>
    /// The right button.
    /// </summary>
    private GameObject rightButton;

    /* Use this for initialization */
    void Start()
    {
        // Both buttons are found by name once; MoveLeft and MoveRight show or hide them after each
        // slide.
        leftButton = GameObject.Find("Left Button");
        rightButton = GameObject.Find("Right Button");

        for (int index = 0; index < this.decks.Length; index++)
        {
            // decks[0] is BaseWindow1, so deck id d maps to index d - 1.
            this.decks[index] = GameObject.Find("BaseWindow" + (index + 1).ToString());
        }

        CardFormationContext context = SingletonMonoBehaviour<CardFormationContext>.Instance;

        sbyte deckId = context.MainDeckId;

        // There is nowhere to go past the ends, so deck 1 hides the left button and deck 6 hides
        // the right one.
        if (deckId == 1)
        {
            leftButton.SetActive(false);
        }
        else if (deckId == 6)
        {
            rightButton.SetActive(false);
        }

        context.ChangeUserCard = null;

        var backupX = gameObject.transform.localPosition.x;

        // 現在デッキ表示、他デッキは非表示
        CardFormationController cardFormationController = GameObject.Find("Card Application Controller").GetComponent<CardFormationController>();

        int currentDeck = context.MainDeckId - 1;
        // Only the main deck's window is active at rest; the slides switch on one neighbour just
        // for the move.
        for (int index = 0; index < this.decks.Length; index++)
        {
            if (index == currentDeck)
            {
                this.decks[index].SetActive(true);
            }
            else
            {
                this.decks[index].SetActive(false);
            }
        }

        var diffX = backupX - gameObject.transform.localPosition.x;

        // Each deck sits 640 units further along the strip; deck 3, for example, gives x = -1280.
        gameObject.transform.localPosition = new Vector3(-640 * (deckId - 1), gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);

        cardFormationController.ChangeMainDeck(deckId);

        // No move is pending when the screen starts.
        this.reserveDirect = MoveDirect.NONE;
    }

    /* Update is called once per frame */
    void Update()
    {
        CardFormationController cardFormationController = GameObject.Find("Card Application Controller").GetComponent<CardFormationController>();
        // Opens the first tutorial once, on the first frame in FORMATION mode, then sets the
        // static flag and saves flag 67 in TipsViewFlg.
        if (CardApplicationController.isPlayedCardFormationAdv1 == false
            && cardFormationController.CurrentMode == CardFormationMode.FORMATION
            )
        {
            CardAdvController cardAdvController = GameObject.Find("Card Adv Controller").GetComponent<CardAdvController>();
            cardAdvController.OpenCardFormationAdv1();

            CardApplicationController.isPlayedCardFormationAdv1 = true;
            AppSave appsave = SingletonMonoBehaviour<AppSave>.Instance;
            BitFlag.Set(ref appsave.appsave.TipsViewFlg, 67);
            appsave.Write();
        }
    }

    /// <summary>
    /// ドラック時.
    /// </summary>
    public void OnDragOver()
    {
        Debug.Log("DragOver --> " + this.gameObject.name);

        isDragged = true;
        // Starting a new drag drops any move still waiting on a rollback confirmation.
        this.reserveDirect = MoveDirect.NONE;

        Vector3 mousePosition = UICamera.lastTouchPosition;
        Vector3 worldPosition = UICamera.currentCamera.ScreenToWorldPoint(mousePosition);
        startPosition.x = worldPosition.x;
        startPosition.y = worldPosition.y;
    }

    /// <summary>
    /// ドラッグ終了時.
    /// </summary>
    public void OnDragOut()
    {
        Debug.Log("DragOut --> " + this.gameObject.name);

        isDragged = false;
    }

    /// <summary>
    /// ドラッグ中移動量.
    /// </summary>
    /// <param name="delta">Delta.</param>
    public void OnDrag(Vector2 delta)
    {
        Debug.Log("Delta --> " + delta);

        // OnDrag keeps firing during a drag, and isSwiped stops it from starting a new slide while
        // one runs.
        if (isDragged == true && isSwiped == false)
        {
            float distance = UICamera.lastTouchPosition.x - UICamera.currentCamera.WorldToScreenPoint(startPosition).x;

            Debug.Log("Distance --> " + distance);

            CardFormationContext context = SingletonMonoBehaviour<CardFormationContext>.Instance;

            sbyte deckId = context.MainDeckId;

            // The threshold is Screen.width / 40 in integer division, 18 for a 720-wide screen. A
            // rightward drag asks for the previous deck and a leftward one for the next. Deck 1
            // and deck 6 ignore a drag that would leave the range.
            if (distance > Screen.width / 40)
            {
                if (deckId == 1)
                    return;

                Debug.Log("Move Right --> ");

                this.StartCoroutine(MoveRight(this.gameObject.transform.localPosition.x));
            }
            else if (distance < -(Screen.width / 40))
            {
                if (deckId == 6)
                    return;

                Debug.Log(" <-- Move Left");

                this.StartCoroutine(MoveLeft(this.gameObject.transform.localPosition.x));
            }
        }
    }

    /// <summary>
    /// Reserves the move.
    /// </summary>
    /// <param name="cardFormationController">Card formation controller.</param>
    /// <param name="direct">Direct.</param>
    private void ReserveMove(CardFormationController cardFormationController, MoveDirect direct)
    {
        // Stores the direction for ReMove and releases both guards, so input still works while the
        // confirmation is open.
        this.reserveDirect = direct;
        this.isSwiped = false;
        cardFormationController.IsClickedMove = false;

        SingletonMonoBehaviour<CardApplicationController>.Instance.OpenRollBackConfirm(true);
    }

    /// <summary>
    /// Res the move.
    /// </summary>
    public void ReMove()
    {
        // Replays the stored direction from the strip's current x, using the same coroutines a
        // drag would start.
        if (this.reserveDirect == MoveDirect.NONE)
        {
            return;
        }
        else if (this.reserveDirect == MoveDirect.LEFT)
        {
            this.StartCoroutine(MoveLeft(this.gameObject.transform.localPosition.x));
        }
        else
        {
            this.StartCoroutine(MoveRight(this.gameObject.transform.localPosition.x));
        }
    }

    /// <summary>
    /// Moves a left.
    /// </summary>
    /// <returns>The left.</returns>
    public IEnumerator MoveLeft(float startPositionX)
    {
        // Set before anything else so that drags are ignored; cleared on arrival or by
        // ReserveMove.
        isSwiped = true;

        CardFormationController cardFormationController = GameObject.Find("Card Application Controller").GetComponent<CardFormationController>();
        // EnableTrigger is called again once the slide arrives at the next deck.
        cardFormationController.DisableTrigger();
        CardFormationContext context = SingletonMonoBehaviour<CardFormationContext>.Instance;
        Log.i(" ++++ Move Left(" + this.reserveDirect + ", " + context.IsExistOutputPosition());

        // With an output position present, the slide waits for the rollback confirmation.
        // Otherwise any reserved direction is cleared before moving.
        if (context.IsExistOutputPosition() == true)
        {
            this.ReserveMove(cardFormationController, MoveDirect.LEFT);
            yield break;
        }
        else
        {
            this.reserveDirect = MoveDirect.NONE;
        }

        int currentDeck = context.MainDeckId - 1;
        // Shows the current window and the next one, the two that pass through view. From deck 3
        // (index 2), these are BaseWindow3 and BaseWindow4.
        for (int index = 0; index < this.decks.Length; index++)
        {
            if ((index >= currentDeck) && (currentDeck + 1 >= index))
            {
                this.decks[index].SetActive(true);
            }
            else
            {
                this.decks[index].SetActive(false);
            }
        }

        // At 80 units per frame, the 640-unit step takes 8 frames.
        byte reviseNumber = 8 * 10;

        while (true)
        {
            float distance = startPositionX - this.gameObject.transform.localPosition.x;

            Debug.Log("Distance --> " + distance);

            // Example from deck 2 at x = -640: after 8 frames x is -1280 and distance is 640. The
            // strip is set to -640 × (3 - 1) = -1280, and deck 3 becomes main.
            if (distance >= 640f)
            {
                isSwiped = false;

                sbyte deckId = (sbyte)(context.MainDeckId + 1);

                // Sets the exact resting x for the new deck, whatever x the steps ended on.
                this.gameObject.transform.localPosition = new Vector3(-640 * (deckId - 1), this.gameObject.transform.localPosition.y, this.gameObject.transform.localPosition.z);

                cardFormationController.ChangeMainDeck(deckId);
                cardFormationController.EnableTrigger();

                // Both buttons are shown again, then the right one is hidden if the new deck is
                // the last.
                rightButton.SetActive(true);
                leftButton.SetActive(true);

                if (deckId == 6)
                {
                    rightButton.SetActive(false);
                }

                // Releases the lock that LeftButton and RightButton take before starting a slide.
                cardFormationController.IsClickedMove = false;

                break;
            }
            else
            {
                // Moves left by 80, then waits a frame before checking the distance again.
                this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x - reviseNumber, this.gameObject.transform.localPosition.y, this.gameObject.transform.localPosition.z);

                yield return null;
            }
        }
    }

    /// <summary>
    /// Moves a right.
    /// </summary>
    /// <returns>The right.</returns>
    public IEnumerator MoveRight(float startPositionX)
    {
        isSwiped = true;

        CardFormationController cardFormationController = GameObject.Find("Card Application Controller").GetComponent<CardFormationController>();
        cardFormationController.DisableTrigger();
        CardFormationContext context = SingletonMonoBehaviour<CardFormationContext>.Instance;
        Log.i(" ++++ Move Right(" + this.reserveDirect + ", " + context.IsExistOutputPosition());

        if (context.IsExistOutputPosition() == true)
        {
            this.ReserveMove(cardFormationController, MoveDirect.RIGHT);
            yield break;
        }
        else
        {
            this.reserveDirect = MoveDirect.NONE;
        }

        int currentDeck = context.MainDeckId - 1;
        // Shows the previous window and the current one; from deck 3 these are BaseWindow2 and
        // BaseWindow3.
        for (int index = 0; index < this.decks.Length; index++)
        {
            if ((index >= currentDeck - 1) && (currentDeck >= index))
            {
                this.decks[index].SetActive(true);
            }
            else
            {
                this.decks[index].SetActive(false);
            }
        }

        byte reviseNumber = 8 * 10;

        while (true)
        {
            float distance = startPositionX - this.gameObject.transform.localPosition.x;

            Debug.Log("Distance --> " + distance);

            // Distance goes negative as x rises. From deck 3 at x = -1280, 8 frames of +80 reach
            // -640, distance becomes -640, and deck 2 becomes main.
            if (distance <= -640f)
            {
                isSwiped = false;

                sbyte deckId = (sbyte)(context.MainDeckId - 1);

                this.gameObject.transform.localPosition = new Vector3(-640 * (deckId - 1), this.gameObject.transform.localPosition.y, this.gameObject.transform.localPosition.z);

                cardFormationController.ChangeMainDeck(deckId);
                cardFormationController.EnableTrigger();

                rightButton.SetActive(true);
                leftButton.SetActive(true);

                // Arriving at deck 1 hides the left button.
                if (deckId == 1)
                {
                    leftButton.SetActive(false);
                }

                cardFormationController.IsClickedMove = false;

                break;
            }
            else
            {
                this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x + reviseNumber, this.gameObject.transform.localPosition.y, this.gameObject.transform.localPosition.z);

                yield return null;
            }
        }
    }

    /// <summary>
    /// Move direct.
    /// </summary>
    private enum MoveDirect : byte
    {
        /// <summary>
        /// NONE means no slide is waiting; LEFT and RIGHT name the coroutine ReMove will run.
        /// </summary>
        NONE,

        LEFT,

        RIGHT,
    };
}
}
