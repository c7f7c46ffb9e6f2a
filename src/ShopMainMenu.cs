/*
 * Runs the shop's main menu. MenuClick maps the pressed button's name through ht, which Start
 * fills. Depending on the button, it fades to another scene, opens a yes/no popup for stamina
 * recovery, or sends a config request. OnResponceDataConfig then shows either a limit notice or a
 * card-slot popup whose Yes calls RequestCardSlot. While a popup or fade is up, SetCollider and
 * FooterConfig.IsEnableTouch block input; Closing restores it and Closed destroys the popup held
 * in Window. Update decides once, after the version check gives a result, whether the NoahOffer
 * button is shown.
 */
using UnityEngine;
using System.Collections;

public class ShopMainMenu : MonoBehaviour {

    /// <summary>
    /// Holds the popup made by MakeWindow; Closing and Closed act on whatever it holds, so a newer
    /// popup replaces the reference to an older one.
    /// </summary>
    private GameObject Window; // ウィンドウのオブジェクト格納用

    private const string RecoverMessage = "異空石1個を消費して\nスタミナを回復しますか？";
    private const string CountUpMessage = "異空石1個を使用して\n所持枠を拡張できます。";

    /// <summary>
    /// Set to the name of the last clicked button on every MenuClick, whichever branch ran; being
    /// static, it outlives this component.
    /// </summary>
    public static string ShopType = string.Empty;

    private GameObject buttonNoah;
    /// <summary>
    /// Maps button names to values; for StoneShop and ItemShop the value is the scene name passed
    /// to Transit.
    /// </summary>
    System.Collections.Hashtable ht = new System.Collections.Hashtable();
    /// <summary>
    /// Stays -1 until Update has set the NoahOffer button, then becomes 1, which stops further
    /// checks.
    /// </summary>
    private int flagSetMenu = -1;

    // 生成したウィンドウの破棄
    public void WindowDestroy() {
        Window.GetComponent<PopupYNMenu>().WaitFinish();
    }

    // ボタンを押せないようにする
    public void SetCollider(bool val) {
        // Only direct children are walked, so buttons nested deeper keep their state.
        for (int i = 0; i < this.gameObject.transform.childCount; i++) {
            UIButton button = this.gameObject.transform.GetChild(i).GetComponent<UIButton> ();
            if (button != null) {
                button.isEnabled = val;
            }
        }
        GameObject.Find("ItemShop").GetComponent<UIButton>().isEnabled = false;
    }

    // フェードアウトして次シーンに遷移する
    private IEnumerator Transit(string name) {
        // Input is blocked before the fade starts so a second click cannot start another
        // transition.
        SetCollider(false);

        // フェードアウト開始
        FadeManager.Instance.LoadLevel(name, ConstManager.FADE_INOUT_SPD);
        // Polls once per frame until the fade ends; only then are the buttons enabled again.
        while(FadeManager.Instance.isFading) { yield return null; }

        SetCollider(true);
    }

    // ポップアップウィンドウの生成
    private GameObject MakeWindow(string Message, string Method, GameObject Target) {

        // ウィンドウ生成
        GameObject popup = (GameObject)Instantiate(Resources.Load("Prefab/Shop/ShopWindow"));
        // Setting transform.parent keeps the world scale, so the local scale is reset to 1 right
        // after to fit the UI Root's space.
        popup.transform.parent = GameObject.Find("UI Root").transform;
        popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        popup.GetComponent<PopupYNMenu>().setBodyText(Message);

        // ボタンの入力判定追加
        popup.transform.FindChild("BtnYes").GetComponent<PopupButton>().setButtonCallBackEvent(Method, Target);
        popup.transform.FindChild("BtnNo").GetComponent<PopupButton>().setButtonCallBackEvent("Closing", this.gameObject);
        // ウィンドウを閉じる
        popup.GetComponent<PopupYNMenu>().callBackCloseButton.set(this.gameObject, "Closing");
        // ウィンドウ消す
        popup.GetComponent<PopupYNMenu>().callBackClose.set(this.gameObject, "Closed");

        return popup;
    }

    // ウィンドウを閉じる時
    private void Closing() {
        // Starts the popup's closing; Closed, registered as its callBackClose, is where the object
        // is destroyed.
        Window.GetComponent<PopupYNMenu>().WaitFinish();
        FooterConfig.IsEnableTouch = true;
        // 行選択
        SetCollider(true);
    }

    // ウィンドウが閉じた時
    private void Closed() {
        Destroy(Window);
    }

    // ボタンクリック時
    public void MenuClick() {
        // Hashtable returns null for a name not added in Start, so page is null for any other
        // button; only the shop branch uses it.
        string page = (string)ht[UIButton.current.name];

        // Both shop buttons record shop_menu as the next transition and then fade to their mapped
        // scene, e.g. StoneShop fades to shop_stone.
        if (UIButton.current.name == "StoneShop" || 
            UIButton.current.name == "ItemShop") {
            SceneTransit.SetNextTransit("shop_menu");
            StartCoroutine(Transit(page));
        } else if (UIButton.current.name == "Stamina") { // スタミナ回復メニュー
            SetCollider(false);
            // Activeはフッターのメニュー
            FooterConfig.IsEnableTouch = false;
            // 選択した時のミニウィンドウ出現
            Window = MakeWindow(RecoverMessage, "RequestRecoverGet", GameObject.Find("ShopMenuManager"));
        }
        else if (UIButton.current.name == "CountUp") { // 所持上限拡張メニュー
            SetCollider(false);
            // Activeはフッターのメニュー
            FooterConfig.IsEnableTouch = false;

            // Input stays blocked after this request; no popup is made here, and
            // OnResponceDataConfig is where the card-slot popup or the limit notice is shown.
            var configStrategy = new Sugoroku.Shop.Main.DataConfigStrategy();
            Sugoroku.Api.Data.DataApiBroker.Instance.RequestDataConfig(configStrategy);
        } 
        else if (UIButton.current.name == "NoahOffer" && GameObject.Find("Noah")) {
            var noah = GameObject.Find("Noah").GetComponent<NoahHandler>();
            noah.ShowOffer();
        }
        ShopType = UIButton.current.name;
    }

	// Use this for initialization
	void Start () {
        // サブヘッダー: 戻るボタンを表示しない
        SoundPlayer.playSoundBGM(SoundDefine.BGM.BGM_SHOP, true);
        SubHeader config = (SubHeader)GameObject.Find("SubHeader").GetComponent(typeof(SubHeader));
        config.HideBackButton(true, false);

        ht.Add("StoneShop", "shop_stone");
        ht.Add("ItemShop", "shop_item");
        ht.Add("Stamina", "stamina");
        ht.Add("CountUp", "countup");
        ht.Add("NoahOffer", "noah_offer");
    }
	
	// Update is called once per frame
    void Update()
    {
        // checkForVerUp is called each frame until it returns something other than -1; the block
        // then runs once.
        if (flagSetMenu == -1 && AppVersionChecker.checkForVerUp(Sugoroku.Api.ApiBroker.LatestVersion) != -1) {

            // A result of 1 always hides NoahOffer; any other result shows it only if the Noah
            // object exists and reports both IsSuccess and GetOfferFlag.
            if (AppVersionChecker.checkForVerUp(Sugoroku.Api.ApiBroker.LatestVersion) == 1) {
                Log.i("*** ShopMainMenu.Update() --- new Version!!!");
                this.gameObject.transform.FindChild("NoahOffer").gameObject.SetActive(false);
            }
            else {
                Log.i("*** ShopMainMenu.Update() --- old or same Version!!!");
                if (GameObject.Find("Noah")) {
                    Log.i("*** ShopMainMenu.Update() --- Noah IsSuccess?? : " + GameObject.Find("Noah").GetComponent<NoahHandler>().IsSuccess());
                    Log.i("*** ShopMainMenu.Update() --- Noah GetOfferFlag?? : " + GameObject.Find("Noah").GetComponent<NoahHandler>().GetOfferFlag());
                    if (GameObject.Find("Noah").GetComponent<NoahHandler>().IsSuccess() && GameObject.Find("Noah").GetComponent<NoahHandler>().GetOfferFlag()) {
                        this.gameObject.transform.FindChild("NoahOffer").gameObject.SetActive(true);
                    }
                    else {
                        this.gameObject.transform.FindChild("NoahOffer").gameObject.SetActive(false);
                    }
                }
                else {
                    this.gameObject.transform.FindChild("NoahOffer").gameObject.SetActive(false);
                }
            }
            flagSetMenu = 1;
        }
    }

    public void OnResponceDataConfig(System.Collections.Generic.IDictionary<string, Sugoroku.Api.Db.Master.ConfigTableEntity> configDictionary) {
        // Reads the user's current slot maximum; the entry limit_max_card_slot must exist and hold
        // an integer, or the indexer or int.Parse throws.
        var gameUser = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>().userStatusTableEntity;
        var maxCard = gameUser.MaxCard;

        var limit = configDictionary["limit_max_card_slot"];
        var limitValue = int.Parse(limit.ConfigValue);

        // At or above the limit only an OK notice is shown, and input stays blocked until
        // OnNoticeDialogOKClicked restores it.
        if (maxCard >= limitValue) {
            var popup = PopupOkMenu.createInstance();
            popup.gameObject.name = "NoticeDialog";
            popup.gameObject.transform.parent = GameObject.Find("UI Root").transform;
            popup.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            popup.setBodyText("所持上限に達しました。\nこれ以上の上限拡張はできません。");
            popup.setButtonText("OK");
            popup.setCallBack("OnNoticeDialogOKClicked", this.gameObject);
            popup.callBackClose.set(this.gameObject, "OnNoticeDialogOKClicked");

            popup.SetPriority(30);
        }
        else {
            // Expansion is always shown as +5, e.g. a MaxCard of 50 shows current 50 and after 55.
            var dispRange = "現在：" + maxCard + " → 拡張後：" + (maxCard + 5);

            // 選択した時のミニウィンドウ出現
            Window = MakeWindow(CountUpMessage + "\n\n" + dispRange, "RequestCardSlot", this.gameObject);
        }
    }

    public void OnNoticeDialogOKClicked() {

        // Buttons are re-enabled through the object named Menu; if it is absent, only footer touch
        // is restored. The dialog is found by the name given in OnResponceDataConfig.
        if (GameObject.Find("Menu")) GameObject.Find("Menu").GetComponent<ShopMainMenu>().SetCollider(true);
        FooterConfig.IsEnableTouch = true;

        Destroy(GameObject.Find("NoticeDialog"));
    }

    public void RequestCardSlot() {
        var root = GameObject.Find("UI Root");
        if (root != null) {
            // Every collider under UI Root and footer touch are turned off before the request;
            // nothing here turns them back on.
            SceneTransit.SetAllCollider(root, false);
        }
        FooterConfig.IsEnableTouch = false;

        var shopApi = GameObject.Find("ShopMenuManager").GetComponent<ShopApiBroker>();
        shopApi.RequestCardSlotGet();
    }
}
