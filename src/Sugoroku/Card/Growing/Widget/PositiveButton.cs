/*
 * Runs the confirm button of the growing screen. Start enables the button only when at least one
 * material card is chosen. OnPress mirrors the press state into the back button, which ignores
 * clicks while it is set. OnClick compares held medals with the cost read back from the medal
 * label, then checks for rare materials and the BoostSameSync limit. Depending on these, it shows
 * a medal warning, shows a confirmation panel, or calls GoGrow. GoGrow locks the back buttons,
 * colliders and footer before asking the growing controller to grow the card.
 */
using UnityEngine;
using Sugoroku.Api.Data;
using Sugoroku.Api.Db.User;
using Sugoroku.Card.Widget;

namespace Sugoroku.Card.Growing.Widget
{
/// <summary>
/// カード強化画面の決定ボタンクラス
/// </summary>
public class PositiveButton : MonoBehaviour
{
    #region コンポーネントのライフサイクルイベント
    /// <summary>
    /// 開始メソッド
    /// </summary>
    private void Start ()
    {
        CardGrowingContext growingContext =
            GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();
        int materialCardCount = growingContext.GetMaterialCardCount();
        
        // マテリアルカードが獲得数0個の場合は、決定ボタンを押下不可にする。
        if(materialCardCount < 1)
        {
            // A count of zero, or any negative count, disables the button through SwitchActive;
            // one or more enables it.
            this.SwitchActive(false);
        }
        // マテリアルカードが獲得数1個以上の場合は、決定ボタンを押下可能にする。
        else
        {
            this.SwitchActive(true);
        }
    }
    
    /// <summary>
    /// 更新メソッド
    /// </summary>
    private void Update ()
    {
    }
    #endregion
    
    #region UI関連のイベントディスパッチメソッド
    /// <summary>
    /// クリックイベントハンドラ
    /// 元のカード強化ロジッククラスをまとめて、強化する。
    /// </summary>
    private void OnClick()
    {
        Debug.Log("Clicked --> " + gameObject.name);
        
        // 消費メダルが所持メダルを超える場合は、
        // メダル不足確認用のパネルを表示させる。
        // 素材カードにレア以上のカードが含まれている場合、
        // または限界突破度が上限に達する・超える場合は、
        // 強化確認用のパネルを表示させる。
        // 上記以外の場合は、そのままカードの強化を行う。
        CardApplicationContext context =
            GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
        // Two services are built on the same master card dictionary. The application service
        // checks rarity, and the growing service computes BoostSameSync.
        CardApplicationService cardApplicationService =
            new CardApplicationService(context.MasterCardDictionary);
        
        CardGrowingContext growingContext = 
                context.GetComponent<CardGrowingContext>();
        CardGrowingService cardGrowingService = new CardGrowingService(context.MasterCardDictionary);
        
        // The base card is kept for the BoostSameSync checks below. The limit that follows is
        // parsed from the "boost_same_sync_max" data config as a ushort, so a non-numeric or
        // out-of-range value throws.
        UserCardTableEntity baseCard = growingContext.BaseCard;
        
        // 合成後の限界突破度
        long afterBoostSameSync = 
            cardGrowingService.CalculateBoostSameSync(growingContext.BaseCard, growingContext.MaterialCardList);
        
        // 限界突破度の上限値を取得
        ushort boostSameSyncMax = ushort.Parse(DataApiBroker.GetDataConfig("boost_same_sync_max").ConfigValue);
        
        // 現在の所持メダルを取得
        UserApiBroker userApiBroker =
            GameObject.Find("User Api Broker").GetComponent<UserApiBroker>();
        // Held medals come from the user status entity on the "User Api Broker" object.
        long havingMedal = userApiBroker.userStatusTableEntity.Medal;
        Debug.Log("havingMedal --> " + havingMedal);
        
        // 消費する必要メダルを取得
        UILabel necessaryMedalValueLabel = GameObject.Find("Necessary Medal Panel/Value Label").GetComponent<UILabel>();
        // The cost is read back from the label text rather than recomputed. Commas from the "#,0"
        // format are stripped, so "12,500" parses as 12500. This depends on the label already
        // holding the value written by NecessaryMedalLabel.
        long necessaryMedal = long.Parse(necessaryMedalValueLabel.text.Replace(",", string.Empty));
        Debug.Log("necessaryMedal --> " + necessaryMedal);
        
        // 所持メダルの方が少ない場合は、メダル不足のポップアップを表示させる。
        if(havingMedal < necessaryMedal)
        {
            Debug.Log("Not enough medal !");
            
            CardConfirmationViewHelper confirmationViewHelper = GameObject.Find("Card Confirmation View Helper").GetComponent<CardConfirmationViewHelper>();
            // Too few medals end the click here with the warning; no growth step runs from this
            // branch.
            confirmationViewHelper.ShowWarning();
        }
        // SR以上のカードが素材カードの中に含まれている場合は、警告ポップアップを表示させる。
        else if(cardApplicationService.IsContainedRareCard(growingContext.MaterialCardList))
        {
            Debug.Log("Rare card is contained !");
            
            // The rarity check runs only when the medals suffice, and it takes priority over the
            // BoostSameSync checks.
            ShowConfirmationPanel();
        }
        // カードの限界突破度が上限で、かつ合成後の限界突破度が増える場合、警告ポップアップを表示させる 
        else if(baseCard.BoostSameSync >= boostSameSyncMax)
        {
            // Here the base is already at or above the limit. For example, with a limit of 5 and a
            // base of 5, a result of 6 asks for confirmation with message 1, while a result of 5
            // grows directly.
            if(baseCard.BoostSameSync < afterBoostSameSync)
            {
                // 限界突破度が最大の状態で素材カードを入れた場合は「限界突破の上限に達しています」
                ShowConfirmationPanelBoost(1);
            }else{
                GoGrow();
            }
        }
        else if(afterBoostSameSync >= boostSameSyncMax + 1)
        {
            // 限界突破度が最大を超える場合は「限界突破の上限を超えています」
            ShowConfirmationPanelBoost(2);
        }else{
            // This is reached when the result stays within the limit, for example a base of 2 and
            // a result of 4 with a limit of 5. A result of 6 or more from a base below the limit
            // takes the message 2 branch instead.
            GoGrow();
        }
    }
    
    /// <summary>
    /// Locks the screen's exits and then starts growth. It sets IsLocked on both back buttons,
    /// calls SetAllCollider with false on UI Root when that object is found, and turns off footer
    /// touch. Then it calls GrowCard on the CardGrowingController attached to the controller
    /// object. All these locks are set before GrowCard is called.
    /// </summary>
    void GoGrow(){
        
        Debug.Log("Rare card is not contained !");
        
        // 戻るボタンのロックを有効にする。
        NegativeButton negativeButton = GameObject.Find("Button Panel/Negative Button").GetComponent<NegativeButton>();
        negativeButton.IsLocked = true;
        
        GameObject uiRoot = GameObject.Find("UI Root");
        if(uiRoot != null)
        {
            SceneTransit.SetAllCollider(uiRoot, false);
        }
        
        // フッターのロックを有効にする。
        FooterConfig.IsEnableTouch = false;
        
        // 戻るボタンのロックを有効にする。
        BackButton backButton = GameObject.Find("Back Button").GetComponent<BackButton>();
        backButton.IsLocked = true;
        
        // シーン遷移しカードを合成する
        CardGrowingController growingController =
            GameObject.Find("Card Application Controller").GetComponent<CardGrowingController>();
        
        growingController.GrowCard();
    }
    
    /// <summary>
    /// プレスイベントハンドラ
    /// ボタンのプレスを行う。
    /// </summary>
    /// <param name="isPressed">Is pressed.</param>
    private void OnPress(bool isPressed)
    {
        Debug.Log("Pressed --> " + gameObject.name);
        Debug.Log("isPressed --> " + isPressed);
        
        NegativeButton negativeButton = GameObject.Find("Button Panel/Negative Button").GetComponent<NegativeButton>();
        // The value is true while the button is held and false on release; NegativeButton.OnClick
        // ignores clicks while it is true.
        negativeButton.IsPressedPositive = isPressed;
    }
    #endregion
    
    #region メソッド
    /// <summary>
    /// 確認パネルの表示
    /// </summary>
    private void ShowConfirmationPanel()
    {
        // 確認パネルを表示させる。
        CardConfirmationViewHelper confirmationViewHelper = GameObject.Find("Card Confirmation View Helper").GetComponent<CardConfirmationViewHelper>();
        // The panel is opened first. Each caption, button and notice then gets its text and a
        // rising depth from 256 to 262, so in NGUI each later widget draws above the earlier ones.
        confirmationViewHelper.AppearConfirmationPanel();
        
        // 確認パネルのキャプションラベルを表示(depth)させる
        UILabel confirmationPanelCaptionLabel = GameObject.Find("Confirmation Panel/Caption Label").GetComponent<UILabel>();
        confirmationPanelCaptionLabel.text = "強化合成確認";
        confirmationPanelCaptionLabel.depth = 256;
        
        // 肯定ボタンを表示させる。
        confirmationViewHelper.AppearPositiveButton();
        
        // 肯定ボタンのバックグラウンドを表示(depth)させる
        UISprite positiveButtonBackgroundSprite = GameObject.Find("Confirmation Panel/Positive Button/Background Sprite").GetComponent<UISprite>();
        positiveButtonBackgroundSprite.depth = 257;
        
        // 肯定ボタンのキャプションラベルを表示(depth)させる
        UILabel positiveButtonCaptionLabel = GameObject.Find("Confirmation Panel/Positive Button/Caption Label").GetComponent<UILabel>();
        positiveButtonCaptionLabel.text = "はい";
        positiveButtonCaptionLabel.depth = 258;
        
        // 否定ボタンを表示させる。
        confirmationViewHelper.AppearNegativeButton();
        
        // 否定ボタンのバックグラウンドを表示(depth)させる
        UISprite negativeButtonBackgroundSprite = GameObject.Find("Confirmation Panel/Negative Button/Background Sprite").GetComponent<UISprite>();
        negativeButtonBackgroundSprite.depth = 259;
        
        // 否定ボタンのキャプションラベルを表示(depth)させる
        UILabel negativeButtonCaptionLabel = GameObject.Find("Confirmation Panel/Negative Button/Caption Label").GetComponent<UILabel>();
        negativeButtonCaptionLabel.text = "戻る";
        negativeButtonCaptionLabel.depth = 260;
        
        // 警告パネルを表示(depth)させる
        UIPanel noticePanel = GameObject.Find("Notice Panel").GetComponent<UIPanel>();
        noticePanel.depth = 261;

        // メッセージを表示(depth)させる
        UILabel noticeLabel = GameObject.Find("Notice Label").GetComponent<UILabel>();
        // This path leaves goGrowingFlag untouched, unlike the BoostSameSync variant.
        noticeLabel.text = "SR以上のカードが\n選択されています。\n\n強化合成を続けますか？";
        noticeLabel.depth = 262;
    }

    /// <summary>
    /// Uses the same layout and depth order as ShowConfirmationPanel, but first sets goGrowingFlag
    /// on the helper. It then picks the notice by flag: 1 when the limit is already reached, 2 when
    /// the result exceeds it.
    /// </summary>
    private void ShowConfirmationPanelBoost(int flag)
    {
        // 確認パネルを表示させる。
        CardConfirmationViewHelper confirmationViewHelper = GameObject.Find("Card Confirmation View Helper").GetComponent<CardConfirmationViewHelper>();
        
        // 限界突破の強化合成の場合
        confirmationViewHelper.goGrowingFlag = true;
        
        confirmationViewHelper.AppearConfirmationPanel();
        
        // 確認パネルのキャプションラベルを表示(depth)させる
        UILabel confirmationPanelCaptionLabel = GameObject.Find("Confirmation Panel/Caption Label").GetComponent<UILabel>();
        confirmationPanelCaptionLabel.text = "強化合成確認";
        confirmationPanelCaptionLabel.depth = 256;
        
        // 肯定ボタンを表示させる。
        confirmationViewHelper.AppearPositiveButton();
        
        // 肯定ボタンのバックグラウンドを表示(depth)させる
        UISprite positiveButtonBackgroundSprite = GameObject.Find("Confirmation Panel/Positive Button/Background Sprite").GetComponent<UISprite>();
        positiveButtonBackgroundSprite.depth = 257;
        
        // 肯定ボタンのキャプションラベルを表示(depth)させる
        UILabel positiveButtonCaptionLabel = GameObject.Find("Confirmation Panel/Positive Button/Caption Label").GetComponent<UILabel>();
        positiveButtonCaptionLabel.text = "はい";
        positiveButtonCaptionLabel.depth = 258;
        
        // 否定ボタンを表示させる。
        confirmationViewHelper.AppearNegativeButton();
        
        // 否定ボタンのバックグラウンドを表示(depth)させる
        UISprite negativeButtonBackgroundSprite = GameObject.Find("Confirmation Panel/Negative Button/Background Sprite").GetComponent<UISprite>();
        negativeButtonBackgroundSprite.depth = 259;
        
        // 否定ボタンのキャプションラベルを表示(depth)させる
        UILabel negativeButtonCaptionLabel = GameObject.Find("Confirmation Panel/Negative Button/Caption Label").GetComponent<UILabel>();
        negativeButtonCaptionLabel.text = "戻る";
        negativeButtonCaptionLabel.depth = 260;
        
        // 警告パネルを表示(depth)させる
        UIPanel noticePanel = GameObject.Find("Notice Panel").GetComponent<UIPanel>();
        noticePanel.depth = 261;

        // メッセージを表示(depth)させる
        UILabel noticeLabel = GameObject.Find("Notice Label").GetComponent<UILabel>();
        // Any flag other than 1 or 2 leaves the notice text as it was.
        switch (flag) {
            case 1:
                noticeLabel.text = "限界突破の上限に達しています。\n\nこのまま合成を行いますか？";
                break;
            case 2:
                noticeLabel.text = "限界突破の上限を超えています。\n\nこのまま合成を行いますか？";
                break;
        }
        
        noticeLabel.depth = 262;
    }
    
    /// <summary>
    /// 決定ボタンのアクティブ状態を切り替える。
    /// </summary>
    /// <param name="isActive">アクティブ状態にするか否か</param>
    public void SwitchActive(bool isActive)
    {
        UIButton positiveButton = gameObject.GetComponent<UIButton>();
        // Only UIButton.isEnabled is switched; the game object stays active either way.
        positiveButton.isEnabled = isActive;
    }
    #endregion
    
    
}
}
