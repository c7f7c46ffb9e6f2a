/*
 * Switches the card screen between FORMATION and DETAIL modes, either by a click or by a
 * horizontal drag, and keeps the sub-footer scene and the two label sprites in step with the mode.
 * A click always flips the mode. A drag only moves toward the mode it points at: leftward goes to
 * DETAIL and rightward goes to FORMATION. OnDragOver must run before OnDrag, because it sets
 * isDragged and records the start point. Update opens the second tutorial once, the first time
 * DETAIL is reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Sugoroku.Card.Formation.Widget
{
/// <summary>
/// モード切替.
/// </summary>
public class ModeSwitch : MonoBehaviour
{
    /// <summary>
    /// World-space point of the touch when the drag began; OnDrag converts it back to screen space
    /// on each call.
    /// </summary>
    private Vector2 startPosition;
    /// <summary>
    /// Set by OnDragOver and cleared by OnDragOut; OnDrag does nothing while this is false.
    /// </summary>
    private bool isDragged = false;
    private bool isSwiped = false;

    /* Use this for initialization */
    void Start()
    {
        // The sub-footer starts on the FormationChange scene, which the rest of this class pairs
        // with FORMATION mode.
        SubFooter.createInstance(DataMarqueeStrategy.SceneId.FormationChange);
    }

    /* Update is called once per frame */
    void Update()
    {
        CardFormationController cardFormationController = GameObject.Find("Card Application Controller").GetComponent<CardFormationController>();
        if (cardFormationController == null)
        {
            return;
        }

        // The flag is static, so once it is set here, no later Update call from this or any other
        // instance reopens the tutorial.
        if (cardFormationController.CurrentMode == CardFormationMode.DETAIL
            && CardApplicationController.isPlayedCardFormationAdv2 == false
            )
        {
            CardAdvController cardAdvController = GameObject.Find("Card Adv Controller").GetComponent<CardAdvController>();
            cardAdvController.OpenCardFormationAdv2();

            CardApplicationController.isPlayedCardFormationAdv2 = true;
            AppSave appsave = SingletonMonoBehaviour<AppSave>.Instance;
            // Records flag 68 in the saved TipsViewFlg bits and writes the save straight away.
            BitFlag.Set(ref appsave.appsave.TipsViewFlg, 68);
            appsave.Write();

        }
    }

    /// <summary>
    /// クリック時.
    /// </summary>
    void OnClick()
    {
        Debug.Log("Clicked --> " + this.gameObject.name);

        CardFormationController cardFormationController = GameObject.Find("Card Application Controller").GetComponent<CardFormationController>();

        // Every click flips the mode. The coroutine swaps the sprites before its first yield, so
        // the change shows at once.
        switch (cardFormationController.CurrentMode)
        {
            case CardFormationMode.FORMATION:
                cardFormationController.CurrentMode = CardFormationMode.DETAIL;
                SubFooter.createInstance(DataMarqueeStrategy.SceneId.FormationDetail);
                this.StartCoroutine(this.MoveRight());
                break;
            case CardFormationMode.DETAIL:
                cardFormationController.CurrentMode = CardFormationMode.FORMATION;
                SubFooter.createInstance(DataMarqueeStrategy.SceneId.FormationChange);
                this.StartCoroutine(this.MoveLeft());
                break;
        }

        Debug.Log("Mode --> " + cardFormationController.CurrentMode);
    }

    /// <summary>
    /// ドラック時.
    /// </summary>
    public void OnDragOver()
    {
        Debug.Log("DragOver --> " + this.gameObject.name);

        isDragged = true;

        // The screen touch point is stored as a world point, keeping only x and y.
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

        if (isDragged == true && isSwiped == false)
        {
            // startPosition holds a world point, so it is mapped back to the screen and compared
            // with the current touch position. The threshold is Screen.width / 40 in integer
            // division; for example, 1280 gives 32.
            float distance = UICamera.lastTouchPosition.x - UICamera.currentCamera.WorldToScreenPoint(startPosition).x;

            Debug.Log("Distance --> " + distance);

            CardFormationController cardFormationController = GameObject.Find("Card Application Controller").GetComponent<CardFormationController>();
            // A negative distance means the finger moved left of where it started. Past the
            // threshold, FORMATION switches to DETAIL; in DETAIL the drag is ignored.
            if (distance < -(Screen.width / 40))
            {
                if (cardFormationController.CurrentMode == CardFormationMode.FORMATION)
                {
                    Debug.LogWarning("Move Right --> ");
                    cardFormationController.CurrentMode = CardFormationMode.DETAIL;
                    SubFooter.createInstance(DataMarqueeStrategy.SceneId.FormationDetail);
                    this.StartCoroutine(this.MoveRight());
                }
            }
            else if (distance > Screen.width / 40)
            {
                // A rightward drag past the threshold returns DETAIL to FORMATION. Each branch
                // checks the mode first, so further OnDrag calls in the same direction after a
                // switch do nothing.
                if (cardFormationController.CurrentMode == CardFormationMode.DETAIL)
                {
                    Debug.LogWarning(" <-- Move Left");
                    cardFormationController.CurrentMode = CardFormationMode.FORMATION;
                    SubFooter.createInstance(DataMarqueeStrategy.SceneId.FormationChange);
                    this.StartCoroutine(this.MoveLeft());
                }
            }
        }
    }

    /// <summary>
    /// Shows the FORMATION state: the detail sprite gets its off image and the edit sprite its on
    /// image. It yields once only so that it can run as a coroutine.
    /// </summary>
    public IEnumerator MoveLeft()
    {
        UISprite detail = this.gameObject.transform.Find("Detail Label").GetComponent<UISprite>();
        detail.spriteName = "btn_detail_off_80";

        UISprite formation = this.gameObject.transform.Find("Formation Label").GetComponent<UISprite>();
        formation.spriteName = "btn_edit_80";

        yield return null;
    }

    /// <summary>
    /// Mirror of MoveLeft for DETAIL mode: the detail sprite is on and the edit sprite is off.
    /// </summary>
    public IEnumerator MoveRight()
    {
        UISprite detail = this.gameObject.transform.Find("Detail Label").GetComponent<UISprite>();
        detail.spriteName = "btn_detail_80";

        UISprite formation = this.gameObject.transform.Find("Formation Label").GetComponent<UISprite>();
        formation.spriteName = "btn_edit_off_80";

        yield return null;
    }
}
}
