/*
 * Runs one battle scene as a frame-driven state machine. Awake registers handlers for each
 * BattleStateEnum value and starts at INIT, and Update ticks the machine each frame, then eases
 * the shown HP values toward the saved totals. Battle data lives in the SaveManager singleton's
 * btldata; handlers read and write it directly and call Write, so an interrupted battle can resume
 * through StateLeaderSkill. A normal turn runs turn skills, the action, the winner judge, a turn
 * banner and a roulette flip, then the other side goes through the same path. Special-effect
 * cut-ins, tutorial scripts, round changes, win, lose, continue and retire branch off that loop.
 * TRANSIT ends the battle by copying data back to the map and then leaving, returning to the map,
 * or sending an encrypted clear result before loading the result scene.
 */
using System;
using System.Text;
using UnityEngine;
using Sugoroku.Card;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api;

/// <summary>
/// Must sit on a scene object that also carries BtlInit and AdvCreate, since StateInit,
/// StateTransitEnter and the tutorial paths fetch those with gameObject.GetComponent.
/// </summary>
public class BtlManager : MonoBehaviour
{
    /// <summary>
    /// Gate for StateInit: when false the INIT update does nothing, so the state machine never
    /// leaves INIT and Update returns early every frame.
    /// </summary>
    public bool IsWarming = true;  // 暖機による読み込み

    // 各状態の定義
    enum  BattleStateEnum
    {
        /// <summary>
        /// The order of these values matters: Update skips all HP display work while NowState is
        /// INIT or LEADERSKILL by comparing with &lt;=, so both must stay first.
        /// </summary>
        INIT,

        LEADERSKILL,          // リーダースキル

        PLAYERTURNSKILL,      // turnスキル
        PLAYERTURN,           // 1ターン目
        ENEMYTURNSKILL,       // turnスキル
        ENEMYTURN,            // 2ターン目

        SPEFFSKILL,           // 特殊効果発動

        TURNEND,              // ターン終了
        WINNERJUDGE,          // 勝者判定
        CONTINUE,             // コンティニュー
        RETIRE,               // リタイア

        ROUND,                // ラウンド表示
        ROUND_WAIT,           // ラウンド待ち

        RESULT,               // リザルト表示
        WIN,                  // 勝利表示
        LOSE,                 // リタイア表示

        TURN_CHANGE,          // ターンチェンジの演出
        ROULETTE_ROTATE, // ルーレットの回転待ち

        WAIT,

        TRANSIT,              // 遷移
    }
    /// <summary>
    /// Drives the whole battle; StateMake registers handlers for each value and Update calls its
    /// Update once per frame. Phases change only through SetState on this machine, from handlers or
    /// from tutorial callbacks that fire when a script finishes.
    /// </summary>
    private StateMachine< BattleStateEnum > BattleState = new StateMachine<BattleStateEnum>();


    //Playerクラス
    BtlEnemy    btlEnemy;
    /// <summary>
    /// Cached scene references; Awake, StateInit and StateLeaderSkill each look them up again by
    /// object name, so the scene must keep those names.
    /// </summary>
    BtlPlayer    btlPlayer;
    MapBtlGameOverManager btlgameover;

    //勝利判定処理クラス
    BtlWinManager btlWinManager;
    BtlResultManager btlResultManager;
    BtlRoundManager btlRoundManager;

    //改
    private BtlTurnSkl btlTurnSkl;
    private BtlBar PlayerBar;
    private BtlBar EnemyBar;
    private UILabel EnemyHp;
    private BtlNumBase Sklnum;

    private UILabel HitPointLabel;
    private UILabel BtlBoxNum;
    private UILabel BtlCardNum;

    /// <summary>
    /// Set when the player's action ends: true when it was an active or special skill, which makes
    /// StateWinnerJudge give the player another action instead of changing turns.
    /// </summary>
    private bool IsSkillTurnEnd;               // スキルターンの継続中フラグ
    /// <summary>
    /// Records which side acted last: true after the player turn skill or player action, false
    /// after the enemy turn skill or attack. StateTurnSkill, StateWinnerJudge, TurnChangeEnter and
    /// RouRotRun all branch on it to pick the side that goes next.
    /// </summary>
    private bool IsPlayerTurnEnd;              // プレイヤーターンの終了フラグ

    /// <summary>
    /// Screen dimmer fetched in Start; the win and lose states fade it to half alpha, and a
    /// continue clears it.
    /// </summary>
    private UITexture blackMask;
    /// <summary>
    /// Seconds since the win or lose state began, used to drive the mask fade.
    /// </summary>
    private float waitTime;

    public enum TutorialType {NON_TUTORIAL, FIRST_BTL, BOSS_BTL};   // BOSS_BTLはラスボス
    /// <summary>
    /// Step counter for the boss tutorial script. Each tutorial callback adds one, and the enter
    /// handlers pick the next script by its value: 5 and 9 at player turn start, 2 at enemy turn
    /// start, and 1, 3, 4, 7 and 8 at turn end.
    /// </summary>
    public int TutorialCount;
    /// <summary>
    /// NON_TUTORIAL is the first value, so StateInit's &gt; 0 test means any tutorial. FIRST_BTL is
    /// cleared right after its one script is set up; BOSS_BTL lasts until TutoBtlSpecialAttack2.
    /// </summary>
    private TutorialType TutorialTipsActive;

    /// <summary>
    /// These four fields carry one special-effect cut-in from OnUsedSpecialEffectSkill through the
    /// SPEFFSKILL state; each call resets them, so only one effect is tracked at a time.
    /// </summary>
    private BattleStateEnum    SpEffSkillNextState = BattleStateEnum.INIT;    // 特殊効果スキルでの次の状態
    private BtlDefine.TYPE     SpEffSkillType = BtlDefine.TYPE.DUMMY;          // 特殊効果スキルタイプ
    /// <summary>
    /// Step of StateSpEffSkill: 0 waits for the cut-in, 1 waits for the footer blink, 10 waits for
    /// the miss-change effect, and any other value, such as -1 or 11, leaves to
    /// SpEffSkillNextState.
    /// </summary>
    private short              SpEffSkillStep = 0;                            // 特殊効果スキルの遷移ステップ
    /// <summary>
    /// Party slot whose footer entry blinks and for which the miss-change effect plays.
    /// </summary>
    private int                SpEffSkillCharaIndex = 0;                      // 特殊効果スキルの対象キャラ

    /// <summary>
    /// Turn banner created in TurnChangeEnter; RouRotRun reads its isFinish and destroys it.
    /// </summary>
    private GameObject turnback;

    /// <summary>
    /// Lets other components see whether a tutorial script is active; it reads NON_TUTORIAL once
    /// StateInit has handled a non-boss tutorial or TutoBtlSpecialAttack2 has run.
    /// </summary>
    public BtlManager.TutorialType GetTutorialTipsActive(){
        return TutorialTipsActive;
    }

    /// <summary>
    /// Shared tail of the tutorial callbacks: it turns roulette tapping and its waiting animation
    /// back on and lifts the active skill lock, undoing what the start of a script disabled.
    /// </summary>
    private void TutoAdvCallBack(){
        GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().SetCllider(true);
        GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().setEnableWaitingAction(true);
        MapBtlFooter.Instance.IsForcedLockUsedSkill = false;
    }

    // 初回戦闘時の攻撃
    private void TutoBtlFirstAttack(){
        // Finish callback of the opening boss script. It reopens the roulette but keeps active
        // skills locked so the first move is a plain attack, and it moves TutorialCount from 0 to
        // 1 so StateTurnEndEnter picks the next script.
        TutoAdvCallBack();
        MapBtlFooter.Instance.IsForcedLockUsedSkill = true;                 // アクティブスキルロック
        TutorialCount++;
    }
    // 初回戦闘時の攻撃(アクティブスキル終了後)
    private void TutoBtlFirstAttackAfter(){
        // Finish callback shared by every turn-end script. The count is bumped before WINNERJUDGE
        // so the turn-end checks do not match the same script again; StateTurnEnd had parked the
        // machine in WAIT until this call.
        TutoAdvCallBack();
        MapBtlFooter.Instance.IsForcedLockUsedSkill = true;                 // アクティブスキルロック
        TutorialCount++;
        BattleState.SetState( BattleStateEnum.WINNERJUDGE );
    }
    // 初回戦闘時の敵の攻撃
    private void TutoBtlEnemyAttack(){
        // Runs when the enemy-attack script ends. StateEnemyTurnEnter did not start the attack
        // while the script showed, so the attack starts here, and the count moves from 2 to 3.
        TutoAdvCallBack();
        MapBtlFooter.Instance.IsForcedLockUsedSkill = true;                 // アクティブスキルロック
        btlEnemy.State.SetState(BtlEnemy.StateEnum.ATTACK );
        TutorialCount++;
    }
    // 初回戦闘時の攻撃(不利属性)
    private void TutoBtlWeekAttack(){
        // Ends the script shown after the tutorial skill and goes straight to TURNEND, so that
        // turn-end scripting follows.
        TutoAdvCallBack();
        MapBtlFooter.Instance.IsForcedLockUsedSkill = true;                 // アクティブスキルロック
        TutorialCount++;
        BattleState.SetState( BattleStateEnum.TURNEND );
    }
    // 初回戦闘時のスペシャルアタック
    private void TutoBtlSpecialAttack(){
        // Runs after the special-attack intro at count 5: it unlocks skills and makes the footer
        // use slot 2, and the count moves to 6 so StatePlayerTurn stops returning early.
        MapBtlFooter.Instance.IsForcedLockUsedSkill = false;                 // アクティブスキル解除
        TutorialCount++;
        MapBtlFooter.Instance.setForcedUseSkill( 2 );
    }
    // 初回戦闘時のスペシャルアタック(２回目)
    private void TutoBtlSpecialAttack2(){
        // Last boss tutorial step: it forces the special skill and sets NON_TUTORIAL, so every
        // later tutorial check fails and the battle plays normally.
        MapBtlFooter.Instance.IsForcedLockUsedSkill = false;                 // アクティブスキル解除
        MapBtlFooter.Instance.setForcedUseSpecialSkill();
        TutorialTipsActive = TutorialType.NON_TUTORIAL;              // チュートリアル終了

        TutorialCount++;
    }
    // ２回目以降の戦闘
    private void SecondBtlFirstAttack(){
        // Finish callback of the non-boss tutorial script: it reopens the roulette and skills.
        // StateInit has already set NON_TUTORIAL, so setting it again here only keeps the flag
        // cleared.
        GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().SetCllider(true);
        GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().setEnableWaitingAction(true);
        MapBtlFooter.Instance.IsForcedLockUsedSkill = false;                 // アクティブスキル解除
        TutorialTipsActive = TutorialType.NON_TUTORIAL;
    }
    // アクティブスキルタップを促す
    public void TutoAdvSklPush(){
    }
    // タップを促す(黄色完全一致)
    private void TutoYubiCallBack(){
    }

    // ザコ戦ターン１から２
    private void TutoAdvCallBack_SklEnd(){
        // Starts the skill-follow-up script, chains it to TutoAdvCallBack_SklFinish, and sets the
        // roulette result to 4 through SetFixValue.
        AdvCreate adv = gameObject.GetComponent<AdvCreate>();
        adv.Create();
        adv.SetParam("BattleSkillAfter.txt", string.Empty);
        adv.finishevent = TutoAdvCallBack_SklFinish;
        GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().SetFixValue(4);
    }
    // スキル説明後のプレイヤーターン再開
    private void TutoAdvCallBack_SklFinish(){
        // Finish callback of the skill-follow-up script started from StateWinnerJudge. It returns
        // to PLAYERTURN so the player acts again after the skill, and the count moves from 6 to 7.
        TutoAdvCallBack();
        MapBtlFooter.Instance.IsForcedLockUsedSkill = true;                 // アクティブスキルロック
        TutorialCount++;
        BattleState.SetState( BattleStateEnum.PLAYERTURN );
    }
    // 戦闘中の敵画像切り替え
    public void  ChangeEnemy( int cardid ){
        Chara Plc = new Chara();
        byte[] data = Plc.GetBuff2Index( cardid );
        // 縦横幅取得
        byte[] ReBfHRev = new byte[]{data[19],data[18],data[17],data[16]};//逆順処理
        // Bytes 16 to 19 and 20 to 23 are read as big-endian width and height. BitConverter reads
        // in machine order, so each group is reversed first to give the right value on a
        // little-endian device.
        int IMGWIDTH = BitConverter.ToInt32(ReBfHRev, 0);//逆順処理
        byte[] ReBfHRev1 = new byte[]{data[23],data[22],data[21],data[20]};//逆順処理
        int IMGHEIGHT = BitConverter.ToInt32(ReBfHRev1, 0);//逆順処理
        // LoadImage resizes the texture to the decoded image, so the sprite below uses tEx.width
        // and tEx.height rather than the values read above.
        Texture2D tEx = new Texture2D( IMGWIDTH, IMGHEIGHT, TextureFormat.ARGB32, false);
        tEx.LoadImage( data );
        // スプライト作成
        Sprite sp = Sprite.Create ( tEx, new Rect( 0, 0, tEx.width, tEx.height ), new Vector2( 0f, 0f ), 100f );
        // オブジェ作成
        SpriteRenderer sr = GameObject.Find("EnemyImg").GetComponent<SpriteRenderer>();
        // The sprite's pivot is its bottom-left corner at 100 pixels per unit, so it extends up
        // and to the right from the EnemyImg position.
        sr.sprite = sp;
        tEx = null;
        Plc.Close();
        
    }

    /// <summary>
    /// INIT update: starts battle music based on the boss flag, copies map data into battle data
    /// through BtlInit, caches scene objects, shows the current enemy and sets up any tutorial
    /// script. SetState(LEADERSKILL) comes early, but the rest of this body still runs in the same
    /// call.
    /// </summary>
    private void StateInit()
    {
        if(IsWarming){
            if( SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.IsBoss ){
                SoundPlayer.playSoundBGM( SoundDefine.BGM.BATTLE_BOSS, true );
            }
            else{
                SoundPlayer.playSoundBGM( SoundDefine.BGM.BATTLE_ZAKO, true );
            }
           
            // Runs before the enemy lookups below, which index EnemyParam by the saved EnemyIndex.
            gameObject.GetComponent<BtlInit>().DataSetMap2Btl();
            BattleState.SetState( BattleStateEnum.LEADERSKILL );

            btlEnemy = GameObject.Find( "Enemy"         ).GetComponent<BtlEnemy>();
            btlPlayer = GameObject.Find( "Player"         ).GetComponent<BtlPlayer>();
            PlayerBar = GameObject.Find("PlayerBar").GetComponent<BtlBar>();
            EnemyBar = GameObject.Find("EnemyBar").GetComponent<BtlBar>();
            EnemyHp = GameObject.Find("EnemyHp").GetComponent<UILabel>();

            HitPointLabel = GameObject.Find("HPNum").GetComponent<UILabel>();
            BtlBoxNum = GameObject.Find("Box").transform.FindChild("Value").GetComponent<UILabel>();
            BtlCardNum = GameObject.Find("Card").transform.FindChild("Value").GetComponent<UILabel>();

            btlWinManager    = GameObject.Find( "BtlManager" ).GetComponent<BtlWinManager>();
            btlResultManager = GameObject.Find( "BtlManager" ).GetComponent<BtlResultManager>();
            btlRoundManager = GameObject.Find("BtlManager").GetComponent<BtlRoundManager>();

            GameObject.Find("BtlRoulette").GetComponent<RouletteRatio>().AutoRatioDestroy();
            // Places the roulette at its battle position after its ratio automation has been
            // removed.
            GameObject.Find("BtlRoulette").transform.localPosition = new Vector3(0f, -50f, -700f);
            ChangeEnemy(
                SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[
                    SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].CardId);
            GameObject.Find("EnemyName").GetComponent<UILabel>().text =
                SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[
                    SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].Name;
            // Kind is treated as 1-based: Kind 1 selects kindname[0] as the element sprite.
            string elemen = BtlRoundManager.kindname[
                SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[
                    SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].Kind - 1];
            GameObject.Find("BarElement").GetComponent<UISprite>().spriteName = elemen;

            // 戦闘開始時、初回 チュートリアル
            if(GlobalTutorial.IsTutorial){
                // Stage 0 gets the full boss tutorial; any other tutorial stage gets the single
                // FIRST_BTL script.
                TutorialTipsActive = (SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Stage)==0? TutorialType.BOSS_BTL : TutorialType.FIRST_BTL;
                TutorialCount = 0;
            }

            // Tutorial start: roulette taps, the roulette's waiting animation and active skills
            // are all locked until the script's finish callback reopens them.
            if (TutorialTipsActive > 0 )
            {
                GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().SetCllider(false);
                GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().setEnableWaitingAction(false);
                MapBtlFooter.Instance.IsForcedLockUsedSkill = true;                 // アクティブスキルロック
                AdvCreate adv = gameObject.GetComponent<AdvCreate>();
                adv.Create();
                if( TutorialTipsActive == TutorialType.BOSS_BTL ){                      // ボスチュートリアル
                    MapBtlFooter.Instance.IsForcedLockUsedSkill = true;                 // アクティブスキルロック
                    adv.SetParam("BattleStart.txt", string.Empty);
                    adv.finishevent = TutoBtlFirstAttack;
                    GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().SetFixValue(5);
               }
               else{                                                                    // ザコ戦チュートリアル
                    MapBtlFooter.Instance.IsForcedLockUsedSkill = true;                 // アクティブスキルロック
                    adv.SetParam("SecondBattle_00.txt", string.Empty );
                    adv.finishevent = SecondBtlFirstAttack;
                    // Cleared at once, so the only tutorial behaviour of a non-boss battle is this
                    // opening script.
                    TutorialTipsActive = TutorialType.NON_TUTORIAL;
                }
            }
        }
    }

    // リーダースキルの確認
    private void StateLeaderSkill()
    {

        // LEADERSKILL update: builds the game-over overlay, refreshes cached references, the
        // footer and the cut-in switches, then either resumes a saved battle or starts the first
        // player turn. Each branch sets the next state, so this body runs once.
        bool charaflg = true;
             
        // Creates the game-over overlay under UI Root at unit scale, so it exists before the
        // CONTINUE or RETIRE states call MapBtlGameOverManager.
        GameObject obj =(GameObject)Resources.Load("Prefab/MapBtlCommon/MapBtlGameOver");
        GameObject obj1 =(GameObject)UnityEngine.Object.Instantiate(obj);
        obj1.transform.parent = GameObject.Find("UI Root").transform;
        obj1.transform.localScale = new Vector3( 1.0f,1.0f,1.0f );

        btlEnemy     = GameObject.Find( "Enemy"     ).GetComponent<BtlEnemy>();
        btlPlayer     = GameObject.Find( "Player"     ).GetComponent<BtlPlayer>();
        PlayerBar     = GameObject.Find( "PlayerBar" ).GetComponent<BtlBar>();
        EnemyBar     = GameObject.Find( "EnemyBar" ).GetComponent<BtlBar>();
        EnemyHp = GameObject.Find("EnemyHp").GetComponent<UILabel>();

        HitPointLabel = GameObject.Find("HPNum").GetComponent<UILabel>();
        BtlBoxNum   = GameObject.Find( "Box" ).transform.FindChild( "Value" ).GetComponent<UILabel>();

        btlWinManager    = GameObject.Find( "BtlManager" ).GetComponent<BtlWinManager>();
        btlResultManager = GameObject.Find( "BtlManager" ).GetComponent<BtlResultManager>();
                btlRoundManager    = GameObject.Find("BtlManager").GetComponent<BtlRoundManager>();

        btlTurnSkl    = GameObject.Find("BtlManager").GetComponent<BtlTurnSkl>();
          string elemen = BtlRoundManager.kindname[SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].Kind -1];
        GameObject.Find("BarElement").GetComponent<UISprite>().spriteName = elemen;
        // 攻撃力表示の更新
        for( int i=0;i<6; i++ ){


        // Fills the six footer attack previews from the current party and enemy.
        UpdateFooterAttack( i );
        }
        // アクティブスキルボタン・スペシャルスキルボタン活性化
        MapBtlFooter.Instance.setViewMode( MapBtlFooter.ViewMode.Battle, this.gameObject, "OnUsedActiveSkill", "OnUsedSpecialSkill", 3 );
        // 特殊スキル演出ＯＮフラグ
        SpecialEffectSkillManager.Instance.setSpecialEffectCutinStatus( Sugoroku.Api.Db.Master.SkillTableEntity.CATEGORY.SPECIAL_BATTLE, true );     // バトル特殊効果演出はON
        // Turns off the withstand cut-in (13) when the save shows it was already used, and the
        // miss-change cut-in (14) when a miss number is stored (>= 0), so a resumed battle does
        // not trigger either one again. The footer setup above passes OnUsedActiveSkill and
        // OnUsedSpecialSkill by name, so those methods must keep these names.
        if(SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.SpEffSkillInfo.WithStandFlg){
            SpecialEffectSkillManager.Instance.setSpecialEffectCutinStatus( Sugoroku.Api.Db.Master.SkillTableEntity.CATEGORY.SPECIAL_BATTLE, (byte)13, false );    // 敵HP１の演出ＯＦＦ
        }
        if(SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.SpEffSkillInfo.AttackMissNo >= 0){
            SpecialEffectSkillManager.Instance.setSpecialEffectCutinStatus( Sugoroku.Api.Db.Master.SkillTableEntity.CATEGORY.SPECIAL_BATTLE, (byte)14, false ); // 敵攻撃置換の演出ＯＦＦ
        }

        // プレイヤーターンスキルはなし

        // ボス戦闘中のバトルフィールド再表示の場合
        if(SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.IsBtlFinish)
        {
            // A saved battle that had already been won (IsBtlFinish, set by StateWin) skips play:
            // it reloads the save, shows the enemy again, zeroes the drop counters, the skill
            // record and EnemyIndex, clears the conditions and jumps straight to WIN.
            GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().SetCllider(false);
            GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().setEnableWaitingAction(false);
            MapBtlFooter.Instance.IsForcedLockUsedSkill = true;                 // アクティブスキルロック
            SingletonMonoBehaviour<SaveManager>.Instance.Read(SaveManager.saveFileName);

            ChangeEnemy(
                SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[
                    SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].CardId);
            GameObject.Find("EnemyName").GetComponent<UILabel>().text =
                SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[
                    SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].Name;
            string elemen1 = BtlRoundManager.kindname[
                SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[
                    SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].Kind - 1];
            GameObject.Find("BarElement").GetComponent<UISprite>().spriteName = elemen1;

            // 撃破数を0に
            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxRed = 0;
            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxSilver = 0;
            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxGold = 0;
            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxPlatinum = 0;
            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxRainbow = 0;
            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.card.CardRed = 0;
            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.card.CardSilver = 0;
            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.card.CardGold = 0;
            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.card.CardPlatinum = 0;
            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.card.CardRainbow = 0;

            // 発動スキル数を0に
            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.SklUseRecord = 0;
            // EnemyIndex is reset only after the enemy display above has used the saved index.
            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex = 0;

            // Refreshes the box and card labels from the counters just zeroed, so both show ×0.
            LoadBtlGetBoxAndCard();
            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.cond.Clear(); //条件付与効果リセット

            BattleState.SetState( BattleStateEnum.WIN );
        }
        else
        {
            if(!GlobalTutorial.IsTutorial)
            {
                // Resume of an interrupted battle: IsBtl is written true at the start of each
                // player turn skill phase, so reading the save restores HP, the enemy index and
                // the drops from that point.
                if( SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.IsBtl )       // バトル再開の場合
                {
                    SingletonMonoBehaviour<SaveManager>.Instance.Read(SaveManager.saveFileName);
                    LoadBtlGetBoxAndCard();

                    ChangeEnemy(
                        SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[
                            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].CardId);
                    GameObject.Find("EnemyName").GetComponent<UILabel>().text =
                        SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[
                            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].Name;
                    string elemen1 = BtlRoundManager.kindname[
                        SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[
                            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].Kind - 1];
                    GameObject.Find("BarElement").GetComponent<UISprite>().spriteName = elemen1;

                    // 中毒条件ならエフェクト追加
                    if(SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[
                            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].cond.IsCond(
                                AttackCondBase.COND_KIND.POISON_DAMAGE))
                    {
                        // Recreates the poison effect only if the enemy still has POISON_DAMAGE
                        // and no object named PoisonDamage exists; StateWinnerJudge finds the
                        // effect by that name and destroys it when the enemy falls.
                        if(GameObject.Find("PoisonDamage") == null){
                            GameObject PoisonEffectObj = (GameObject)UnityEngine.Object.Instantiate(
                            Resources.Load("Prefab/Btl/Effect/PoisonDamage"));
                            PoisonEffectObj.name = "PoisonDamage";
                        }
                    }
                    // Passes the saved index so BtlInit sets up the enemy being resumed rather
                    // than the first one.
                    GameObject.Find("BtlManager").GetComponent<BtlInit>().SetEnemy(SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex);
                    for( int i=0;i<6; i++ ){
                        UpdateFooterAttack( i );
                    }
                }
            }
            if(charaflg)
            {
                // charaflg stays true throughout this method, so the battle starts with the
                // player's turn.
                BattleState.SetState( BattleStateEnum.PLAYERTURN );
            }
            else
            {
                BattleState.SetState( BattleStateEnum.ENEMYTURN );
            }
        }
    }

    /// <summary>
    /// Footer callback for an active skill in slot charaIndex. It locks roulette input, hands the
    /// slot to BtlPlayer and sets it to SKILL; StatePlayerTurn then sees the skill state reach EXIT
    /// and routes through WINNERJUDGE back to the player. Skills stay locked until a later handler
    /// lifts the lock.
    /// </summary>
    public void OnUsedActiveSkill( int charaIndex ){

        GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().SetCllider(false);
        GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().setEnableWaitingAction(false);
        // プレイヤースキル発動
        GameObject.Find("Player").GetComponent<BtlPlayer>().UseSkl= charaIndex;
        GameObject.Find("Player").GetComponent<BtlPlayer>().State.SetState(BtlPlayer.StateEnum.SKILL);

        MapBtlFooter.Instance.endUsedSkill( charaIndex, true );                          // アクティブスキルのボタン演出終了
        MapBtlFooter.Instance.IsForcedLockUsedSkill = true;                 // アクティブスキルロック
        return;
    }
    /// <summary>
    /// Footer callback for the special skill. It works like OnUsedActiveSkill but ends the button
    /// effects on all six slots, because the special skill is not tied to one slot, and sets
    /// BtlPlayer to SPECIALSKILL.
    /// </summary>
    public void OnUsedSpecialSkill(){

        GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().SetCllider(false);
        GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().setEnableWaitingAction(false);
        // プレイヤースキル発動
        MapBtlFooter.Instance.IsForcedLockUsedSkill = true;                 // アクティブスキルロック
        for( int i = 0; i < 6; i++ ){
            MapBtlFooter.Instance.endUsedSkill( i, true );                          // アクティブスキルのボタン演出終了
        }
        GameObject.Find("Player").GetComponent<BtlPlayer>().State.SetState(BtlPlayer.StateEnum.SPECIALSKILL);
        return;
    }

    /*ダメージ計算試験*/
    public void UpdateFooterAttack( int index, bool effect = false ){
        // Recomputes the footer attack preview for slot index as the sum of each party member's
        // expected damage on the current enemy, then pushes it with changeAttack; effect is passed
        // through to the footer.
        SaveManager.BtlData.EnemyUnitParameter    enemy2 = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex];
        int sum = 0;
        for (int targetCharaNo=0; targetCharaNo<6; ++targetCharaNo) {
            // 配置補正値は場所そのまま
            float positionBonus = 100.0f * BtlCalc.GetPositionBonus( BtlCalc.GetPositioning( index, targetCharaNo ) );
            // The position bonus between slot index and member targetCharaNo is scaled to a
            // percent; members with a zero or negative bonus add nothing to the sum.
            byte Playerkind = (byte)((SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[targetCharaNo].Kind)  - 1);
            byte Enemykind = (byte)(enemy2.Kind -1);
            if( 0 >= positionBonus ){
                continue;
            }
            // Percentpower starts at 100, adds the member's percent-up condition and subtracts its
            // percent-down condition, e.g. +20 and -5 give 115.
            float Percentpower =  100.0f;
            Percentpower += SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[targetCharaNo].cond.GetValue(
                                    AttackCondBase.COND_KIND.PARTY_CHARA_PERCENTUP );
            Percentpower -= SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[targetCharaNo].cond.GetValue(
                                    AttackCondBase.COND_KIND.PARTY_CHARA_PERCENTDOWN );
            positionBonus *= Percentpower / 100.0f;

            // Example: a bonus of 0.5 becomes 50, then 50 × 115 / 100 = 57.5, and a kind percent
            // of 150 turns that into 86.25.
            positionBonus *= CardConst.KindPercent( Playerkind , Enemykind ) / 100.0f;        // タイプ値差補正

            // Clamped so heavy down modifiers cannot make the damage negative before defence is
            // taken off.
            if( positionBonus <= 0 ){
                positionBonus = 0.0f;
            }
            // 距離と１パーセント割りしている箇所を同１箇所に
            int result = (int)(SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[targetCharaNo].Attack * ( positionBonus / 100.0f) *
                        UnityEngine.Random.Range( BtlDefine.RandamMin, BtlDefine.RandamMax ) );
            // Attack × bonus / 100 × a random factor from the BtlDefine range is truncated, then
            // the enemy's Defence is subtracted; e.g. 1000 × 0.8625 = 862.5 before the random
            // factor, and a defence of 100 takes 100 off the truncated product.
            result -= enemy2.Defence;
            // Every member that passed the bonus check adds at least 1, even when the clamp above
            // left its bonus at 0.
            if(result<=0){  // 防御補正を込みでの0以下は最低値1
                result = 1;
            }
            sum += result;
        }
        MapBtlFooter.Instance.changeAttack( index, sum, effect );
    }


    // プレイヤーターンスキル演出始め
    private void StatePlayerTurnSkillEnter()
    {
        // Start of the player's turn-skill phase: marks the save as mid-battle and writes it, so a
        // restart goes through the resume branch of StateLeaderSkill. IsPlayerTurnEnd = true makes
        // StateTurnSkill run the player's turn skills.
        SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.IsBtl = true;                     // バトル再開の場合
        SingletonMonoBehaviour<SaveManager>.Instance.Write(SaveManager.saveFileName);
        IsPlayerTurnEnd = true;
    }
    // 敵ターンスキル演出始め
    private void StateEnemyTurnSkillEnter()
    {
        // Selects the enemy's turn skills in the shared StateTurnSkill update.
        IsPlayerTurnEnd = false;
    }
    //ターンスキルステートの実行(引数でプレイヤー演出か敵演出かを分ける)
    private void StateTurnSkill()
    {
 
        // Shared update of PLAYERTURNSKILL and ENEMYTURNSKILL; it calls the chosen BtlTurnSkl
        // runner each frame until it returns true.
        bool ret = false;
     
            if( IsPlayerTurnEnd == true )
            {
                ret = btlTurnSkl.PlayerRun();
            }
            else
            {
                ret = btlTurnSkl.EnemyRun();
            }

    
        //終了
        if( ret == true )
        {
            // When the runner is done, the player side goes to PLAYERTURN. The enemy side goes to
            // ENEMYTURN, or to WINNERJUDGE with the roulette flipped back if the enemy's HP has
            // already reached zero, so a beaten enemy does not attack.
            if( IsPlayerTurnEnd == true )
            {
                BattleState.SetState( BattleStateEnum.PLAYERTURN );}
            else 
            {
                if( IsEnemyDead() )
                {
                    GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().reverseRoulette();
                    BattleState.SetState( BattleStateEnum.WINNERJUDGE );
                }
                else
                {
                    BattleState.SetState( BattleStateEnum.ENEMYTURN );
                }
            }

            return;
        }

    }

    //ターンスキル演出終了
    private void StateTurnSkillExit()
    {
    }

    // プレイヤーターン演出始め
    private void StatePlayerTurnEnter()
    {
        // Frees unused assets and runs a garbage collection at the start of each player turn, and
        // again on exit.
        UnityEngine.Resources.UnloadUnusedAssets();
        System.GC.Collect();

        // 特殊効果スキルでの攻撃失敗への対応
        if(SpecialEffectSkillManager.Instance.isSpecialEffectCutinOn( Sugoroku.Api.Db.Master.SkillTableEntity.CATEGORY.SPECIAL_BATTLE, 14 )){
            // Pending miss-change cut-in (14): it is switched off first so it fires once, a random
            // miss number is drawn and saved, and the effect runs with PLAYERTURN as its next
            // state. Entering PLAYERTURN again then finds the cut-in off and starts the roulette
            // normally.
            SpecialEffectSkillManager.Instance.setSpecialEffectCutinStatus( Sugoroku.Api.Db.Master.SkillTableEntity.CATEGORY.SPECIAL_BATTLE, (byte)14, false );           // 技は一回で消す
            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.SpEffSkillInfo.AttackMissNo = (sbyte)BtlHeader.Instance.GetRandomChangeMissNo();
            SingletonMonoBehaviour<SaveManager>.Instance.Write(SaveManager.saveFileName);
            OnUsedSpecialEffectSkill( BtlDefine.TYPE.ATK_MISS, BattleStateEnum.PLAYERTURN );
            return;
        }


        // Puts BtlPlayer into its roulette state; the player's attack or skill then runs inside
        // BtlPlayer until it reaches EXIT.
        btlPlayer.State.SetState( BtlPlayer.StateEnum.ROULETTE );          // ルーレット回転

        // 初回戦闘チュートリアル
        if( ( TutorialTipsActive == TutorialType.BOSS_BTL) && ( TutorialCount == 5 ) ){
            // Boss tutorial at counts 5 and 9: the roulette and skills are locked and a script
            // starts whose callback drives the special-attack steps.
            AdvCreate adv = gameObject.GetComponent<AdvCreate>();
            adv.Create();
            GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().SetCllider(false);
            GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().setEnableWaitingAction(false);
            MapBtlFooter.Instance.IsForcedLockUsedSkill = true;                 // アクティブスキルロック
            adv.SetParam("BattleAttackBegin0.txt", string.Empty);
            adv.finishevent = TutoBtlSpecialAttack;
        }
        else if(( TutorialTipsActive == TutorialType.BOSS_BTL) && ( TutorialCount == 9 )) {
            AdvCreate adv = gameObject.GetComponent<AdvCreate>();
            adv.Create();
            GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().SetCllider(false);
            GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().setEnableWaitingAction(false);
            MapBtlFooter.Instance.IsForcedLockUsedSkill = true;                 // アクティブスキルロック
            adv.SetParam("BattleAttackBegin1.txt", string.Empty);
            adv.finishevent = TutoBtlSpecialAttack2;
        }

    }

    //プレイヤーターン実行
    private void StatePlayerTurn()
    {
        // 初回戦闘チュートリアルの説明中
        if( ( TutorialTipsActive == TutorialType.BOSS_BTL) && ( TutorialCount == 5 ) ){
            // At count 5 the intro script is still showing, so the turn is not watched until
            // TutoBtlSpecialAttack moves the count on.
            return;
        }


        // アタックステート(通常攻撃)終了
        if( btlPlayer.NowAttackState( BtlPlayer.AttackState.EXIT ) ||
            btlPlayer.NowSkillState ( BtlPlayer.AttackState.EXIT )
          )
        {
            // Whichever of the attack and skill states reached EXIT decides the route. Both are
            // cleared so the next turn starts fresh, and IsPlayerTurnEnd marks that the player has
            // acted.
            IsSkillTurnEnd = btlPlayer.NowSkillState ( BtlPlayer.AttackState.EXIT );    // スキルターンを続ける場合は１、通常ターンはバトルフィールド終了処理を続ける
            btlPlayer.AttackStateClear();
            btlPlayer.SkillStateClear();
            IsPlayerTurnEnd = true;
            if(IsSkillTurnEnd){
                BattleState.SetState( BattleStateEnum.WINNERJUDGE );                      // 特技攻撃（全体攻撃）後はプレイヤーターン継続
            }
            else if(( TutorialTipsActive == TutorialType.BOSS_BTL) && ( TutorialCount == 2 )){          // テキスト後のアクティブスキル処理 初回戦闘チュートリアル
                // Boss tutorial at count 2 after a plain attack: shows the skill-after script,
                // forces slot 2 and parks in WAIT until TutoBtlWeekAttack sends the battle to
                // TURNEND.
                AdvCreate adv = gameObject.GetComponent<AdvCreate>();
                adv.Create();
                GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().SetCllider(false);
                GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().setEnableWaitingAction(false);
                MapBtlFooter.Instance.IsForcedLockUsedSkill = true;                 // アクティブスキルロック
                adv.SetParam("BattleSkillAfter.txt", string.Empty);


                adv.finishevent = TutoBtlWeekAttack;

                MapBtlFooter.Instance.setForcedUseSkill(2);
                BattleState.SetState( BattleStateEnum.WAIT );
            }
            else{
                // A plain attack goes to TURNEND, which may show a tutorial script before
                // WINNERJUDGE.
                BattleState.SetState( BattleStateEnum.TURNEND );
            }
            return;
        }

    }

    //プレイヤーターン終了
    private void StatePlayerTurnExit()
    {
        // Leaving PLAYERTURN for any state returns BtlPlayer to IDLE.
        UnityEngine.Resources.UnloadUnusedAssets();
        System.GC.Collect();
        btlPlayer.State.SetState( BtlPlayer.StateEnum.IDLE );
    }

    //敵ターン
    private void StateEnemyTurnEnter()
    {
        // 初回戦闘チュートリアル
        if( ( TutorialTipsActive == TutorialType.BOSS_BTL) && ( TutorialCount == 2 ) ){
            // At boss tutorial count 2 the enemy attack waits for the script to end;
            // TutoBtlEnemyAttack then starts it.
            AdvCreate adv = gameObject.GetComponent<AdvCreate>();
            adv.Create();
            adv.SetParam("BattleEnemyAttack.txt", string.Empty );
            adv.finishevent = TutoBtlEnemyAttack;
        }
        else{
            btlEnemy.State.SetState( BtlEnemy.StateEnum.ATTACK );                 // 攻撃
        }
    }

    //敵ターン実行
    private void StateEnemyTurn()
    {
        // 攻撃の終了
        if(btlEnemy.NowAttackState( BtlEnemy.AttackState.EXIT ))
        {
            // When the enemy attack ends, its damage, cast to ushort, is taken from TotalHp, and a
            // result below zero is clamped to 0, e.g. 300 HP − 450 damage gives 0. IsPlayerTurnEnd
            // = false then marks that the enemy has acted.
            int  value = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalHp - (ushort)btlEnemy.GetAttackValueRet;
            if( value < 0 ){     // Uint16のオーバーフロー対策
                value = 0;
            }
            btlEnemy.AttackStateClear();
            IsPlayerTurnEnd = false;

            // 敵攻撃でダメージを受けた場合の特殊効果発動
            if( (value == 0) && SpecialEffectSkillManager.Instance.isSpecialEffectCutinOn( Sugoroku.Api.Db.Master.SkillTableEntity.CATEGORY.SPECIAL_BATTLE, 13 ) ){
                // If this hit would bring HP to 0 and the withstand cut-in (13) is armed, the
                // cut-in is disarmed, WithStandFlg records the use in the save, and the cut-in
                // runs toward TURNEND. TotalHp is not written here; StateSpEffSkill sets it to 1.
                SpecialEffectSkillManager.Instance.setSpecialEffectCutinStatus( Sugoroku.Api.Db.Master.SkillTableEntity.CATEGORY.SPECIAL_BATTLE, (byte)13, false );         // 技は一回で消す
                SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.SpEffSkillInfo.WithStandFlg = true;
                OnUsedSpecialEffectSkill( BtlDefine.TYPE.WITHSTAND, BattleStateEnum.TURNEND )                ;
                return;
            }
            // Otherwise the reduced HP is stored and the turn ends; a 0 here leads to LOSE in
            // StateWinnerJudge.
            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalHp = value;
            BattleState.SetState( BattleStateEnum.TURNEND );
        }
    }

    //敵ターン終了
    private void StateEnemyTurnExit()
    {
        // Leaving ENEMYTURN for any state returns the enemy to IDLE.
        btlEnemy.State.SetState( BtlEnemy.StateEnum.IDLE );
        return;
    }

    // 特殊効果スキルが発動される時の演出を始める
    private void OnUsedSpecialEffectSkill( BtlDefine.TYPE skillType, BattleStateEnum nextState ){
        SpEffSkillNextState = nextState;
        SpEffSkillType      = skillType;
        SpEffSkillStep      = 0;
        SpEffSkillCharaIndex = 0;
        // When several party members hold the skill, the last entry in the list is used both for
        // the card shown and for the blinking slot.
        List<SpecialEffectSkillManager.SimpleSpecialSkillSet> set = SpecialEffectSkillManager.Instance.getSpecialEffectSkillSetInParty( Sugoroku.Api.Db.Master.SkillTableEntity.CATEGORY.SPECIAL_BATTLE, (byte)skillType );       // パーティー内の発動するスキルを探して

        if( (set == null) || (set.Count <= 0)){                                           // なければ次へ何事も無く
            BattleState.SetState( nextState );
            return;
        }

        CardApplicationContext cardContext = ObjectAccess.getCardContext();           // カードの効果を発動してもらう
        // キャラ情報からカードが引ける
        MasterCardTableEntity Entry = cardContext.GetMasterCard( (int)set[set.Count-1].cardId );       // パーティー配列にはkeyが入っているのでキャラを検索
        if( (Entry != null) && (SpecialEffectSkillCutin.Instance != null) ){
            // The cut-in shows the card by its id and attribute, with a start rotation of 0.
            SpecialEffectSkillCutin.Instance.SetCardInfo( (ushort)Entry.CardId, (byte)Entry.Attribute, 0 );     // この位置で演出に必要な最初に見せるカードの初期位置からの回転量を指定
            SpecialEffectSkillCutin.Instance.Play();

            SpEffSkillCharaIndex = set[set.Count-1].partyIndex;

            BattleState.SetState( BattleStateEnum.SPEFFSKILL );
            return;
        }else{
            BattleState.SetState( nextState );
            return;
        }
    }

    // 特殊効果スキル演出開始
    private void StateSpEffSkillEnter(){

    }
    // 特殊効果スキル演出
    private void StateSpEffSkill(){
        // SPEFFSKILL update, with one step per case so each wait spans frames. Step 0 waits for
        // the cut-in phase "end", then starts a half-second footer blink on the owner's slot.
        switch( SpEffSkillStep ){
        case 0:                                                     // カットインのカード演出終了待ち
            if( SpecialEffectSkillCutin.Instance.GetPhase() != "end" ){
                return;
            }
            SpecialEffectSkillCutin.delete();
            MapBtlFooter.Instance.setBlinkChara( SpEffSkillCharaIndex, BtlDefine.SPEFF_SKILL_BLINLK_COLOR, 0.5f );
            SpEffSkillStep++;
            return;
        case 1:                                                     // フッターの点滅終了待ち
            if( MapBtlFooter.Instance.isBlinkChara( SpEffSkillCharaIndex ) ){
                return;
            }

            // After the blink, ATK_MISS plays the miss-change effect for that slot. Any other type
            // ends here, and WITHSTAND sets TotalHp to 1 so the player survives the hit.
            if( SpEffSkillType == BtlDefine.TYPE.ATK_MISS ){        // 攻撃置換の演出を開始
                SpEffSkillChangeMiss.Instance.play( SpEffSkillCharaIndex );
                SpEffSkillStep = 10;                                                                // ステップで分けると処理が切り替えやすくてよろしい
            }else{
                if( SpEffSkillType == BtlDefine.TYPE.WITHSTAND ){        // HP１残す場合のHPセット(演出待ち不要)
                    SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalHp = 1;
                }
                SpEffSkillStep = -1;
            }
            return;
        case 10:                                                    // 置換の演出終了待ち
            if( SpEffSkillChangeMiss.Instance.isPlay() ){
                return;
            }
            SpEffSkillChangeMiss.Instance.delete();
            // Once the effect ends, the header entry for the saved miss number is changed; step 11
            // then falls to default and leaves to the stored next state.
            BtlHeader.Instance.ChangeParam( SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.SpEffSkillInfo.AttackMissNo, 0 );      // 演出結了後にキューを入れ替える

            SpEffSkillStep++;
            return;
        default:
            // Reached with step -1 or 11.
            BattleState.SetState( SpEffSkillNextState );
            break;
        }
    }
    // 特殊効果スキル演出終了
    private void StateSpEffSkillExit(){

    }

    //両ターン終了
    private void StateTurnEndEnter()
    {
        // 初回戦闘チュートリアル
        if( TutorialTipsActive == TutorialType.BOSS_BTL ){
            // Boss tutorial turn-end scripts are chosen by count: 1, 3, 4, 7 and 8 each start
            // their own script. Counts 3 and 7 also set the next roulette value, to 2 and 5. Each
            // script ends in TutoBtlFirstAttackAfter.
            if( TutorialCount == 1 ){
                AdvCreate adv = gameObject.GetComponent<AdvCreate>();
                adv.Create();
                GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().SetCllider(false);
                GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().setEnableWaitingAction(false);
                MapBtlFooter.Instance.IsForcedLockUsedSkill = true;                 // アクティブスキルロック
                adv.SetParam("BattleAttackAfter0.txt", string.Empty);                    // 不利な属性
                adv.finishevent = TutoBtlFirstAttackAfter;
            }
            else if( TutorialCount == 3 ){
                AdvCreate adv = gameObject.GetComponent<AdvCreate>();
                adv.Create();
                adv.SetParam("BattleEnemyAttackAfter0.txt", string.Empty);               // WinのBGM入れ
                adv.finishevent = TutoBtlFirstAttackAfter;
                GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().SetFixValue(2);
            }
            else if( TutorialCount == 4 ){
                AdvCreate adv = gameObject.GetComponent<AdvCreate>();
                adv.Create();
                adv.SetParam("BattleAttackAfter1.txt", string.Empty);                    // 普通な属性
                adv.finishevent = TutoBtlFirstAttackAfter;
            }
            else if( TutorialCount == 7 ){
                AdvCreate adv = gameObject.GetComponent<AdvCreate>();
                adv.Create();
                adv.SetParam("BattleAttackAfter2.txt", string.Empty);                    // 有利な属性
                adv.finishevent = TutoBtlFirstAttackAfter;
                GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().SetFixValue(5);
            }
            else if( TutorialCount == 8 ){
                AdvCreate adv = gameObject.GetComponent<AdvCreate>();
                adv.Create();
                adv.SetParam("BattleEnemyAttackAfter1.txt", string.Empty);               // 死亡時
                adv.finishevent = TutoBtlFirstAttackAfter;
            }
        }
    }


    // 両ターン終了
    private void StateTurnEnd()
    {
        // The counts that started a script in StateTurnEndEnter park the machine in WAIT, because
        // the script's callback moves on to WINNERJUDGE; any other turn end goes there directly.
        if( TutorialTipsActive == TutorialType.BOSS_BTL ){
            if( TutorialCount == 1 ){
                BattleState.SetState( BattleStateEnum.WAIT );
            }
            else if( TutorialCount == 3 ){
                BattleState.SetState( BattleStateEnum.WAIT );
            }
            else if( TutorialCount == 4 ){
                BattleState.SetState( BattleStateEnum.WAIT );
            }
            else if( TutorialCount == 7 ){
                BattleState.SetState( BattleStateEnum.WAIT );
            }
            else if( TutorialCount == 8 ){
                BattleState.SetState( BattleStateEnum.WAIT );
            }
            else{
                BattleState.SetState( BattleStateEnum.WINNERJUDGE );
            }
        }
        else{
            BattleState.SetState( BattleStateEnum.WINNERJUDGE );
        }
    }

    //両ターン終了
    private void StateTurnEndExit()
    {
    }

    //戦闘終了
    private void StateWinnerJudge()
    {
        // WINNERJUDGE checks player death first, so if both sides are at 0 the result is LOSE.
        // Otherwise a defeated enemy either ends the battle or starts the next round, and if
        // neither died the next step depends on which side acted.
        bool p_dead = IsPlayerDead();
        bool e_dead = IsEnemyDead();
        int bossCount = SingletonMonoBehaviour<SaveManager>.Instance.btldata.GetBossCount();

        // プレイヤーが死亡
        if(p_dead)
        {
            BattleState.SetState( BattleStateEnum.LOSE );
            return;
        }

        // ボスが撃破された
        if(e_dead)
        {
            // Removes the poison effect when the enemy falls, so it does not carry over to the
            // next enemy or the win screen.
            if(GameObject.Find("PoisonDamage") != null)
            {
                Destroy(GameObject.Find("PoisonDamage"));
            }

            //最終ボスの場合はバトル終了
            if( SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex >= SingletonMonoBehaviour<SaveManager>.Instance.btldata.GetBossCount()-1)
            {
                // EnemyIndex is zero-based: with 3 enemies, index 2 or more wins, and indices 0
                // and 1 go to ROUND for the next enemy.
                BattleState.SetState( BattleStateEnum.WIN );
            }
            else
            {
                BattleState.SetState(BattleStateEnum.ROUND);
            }
            return;
        }

        // プレイヤーターン終了
        if( IsPlayerTurnEnd == true )
        {
            // プレイヤーターンスキルが発動していた場合
            if( IsSkillTurnEnd )
            {
                // After a player skill, the boss tutorial shows the skill-after script and waits
                // for TutoAdvCallBack_SklFinish. Otherwise the roulette and skills reopen and the
                // player acts again with no turn change.
                if(TutorialTipsActive == TutorialType.BOSS_BTL)         // 初回限定処理 <-- ここの変数切り替えがややこしいので注意
                {
                    GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().SetCllider(false);
                    GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().setEnableWaitingAction(false);
                    MapBtlFooter.Instance.IsForcedLockUsedSkill = true;                 // アクティブスキルロック
                    AdvCreate adv = gameObject.GetComponent<AdvCreate>();
                    adv.Create();
                    adv.SetParam("BattleSkillAfter.txt", string.Empty);
                    adv.finishevent = TutoAdvCallBack_SklFinish;
                    BattleState.SetState( BattleStateEnum.WAIT );
                }
                else
                {
                    GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().SetCllider(true);
                    GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().setEnableWaitingAction(true);
                    MapBtlFooter.Instance.IsForcedLockUsedSkill = false;                 // アクティブスキル解除
                    BattleState.SetState( BattleStateEnum.PLAYERTURN );
                }
            }
            else
            {
                // After a plain player action, the shared battle conditions and each member's
                // conditions advance one turn, then every footer preview is recomputed with the
                // change effect and the turn passes.
                float[] PlayerPower = new float[SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam.Length];
                SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.cond.Next();
                for (int i = 0; i < SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam.Length; i++)
                {
                    PlayerPower[i] = 100.0f;
                    PlayerPower[i] += SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[i].cond.GetValue(AttackCondBase.COND_KIND.PARTY_CHARA_PERCENTUP);
                    PlayerPower[i] -= SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[i].cond.GetValue(AttackCondBase.COND_KIND.PARTY_CHARA_PERCENTDOWN);
                    SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[i].cond.Next();
                }
                for( int i=0;i<SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam.Length; i++ ){
                    UpdateFooterAttack( i, true );
                }
                BattleState.SetState( BattleStateEnum.TURN_CHANGE );
            }
        }
        // 敵ターン終了
        else
        {
            // 侵食
            float EnemyPower = (100.0f + SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].cond.GetValue(AttackCondBase.COND_KIND.PARTY_CHARA_PERCENTUP)) -
                SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].cond.GetValue(AttackCondBase.COND_KIND.PARTY_CHARA_PERCENTDOWN);
            // The enemy's power percent (100 + up − down) is taken before and after its conditions
            // advance a turn; the six header damage values are rebuilt only when the integer part
            // differs.
            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].cond.Next();
            float num2 = (100.0f + SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].cond.GetValue(AttackCondBase.COND_KIND.PARTY_CHARA_PERCENTUP)) -
                SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].cond.GetValue(AttackCondBase.COND_KIND.PARTY_CHARA_PERCENTDOWN);
            // 条件が変更されダメージ計算結果が変わった場合
            if (((int)(EnemyPower)) != ((int)(num2)))
            {
                // ダメージ数値の更新
                int[] result = new int[6];

                // Enemy ids, pattern ids and action ids are 1-based, so each is reduced by 1 to
                // index the lists held by EnemyApiBroker.
                List<Sugoroku.Api.Db.Master.EnemyTableEntity> Data2 = GameObject.Find("EnemyApiBroker").GetComponent<EnemyApiBroker>().EnemyList;
                Sugoroku.Api.Db.Master.EnemyTableEntity enemyData = Data2[BtlInit.GetEnemyID(SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex) - 1];
                SaveManager.BtlData.EnemyUnitParameter enemy2 = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex];
                List<Sugoroku.Api.Db.Master.EnemyActionEntity> actionData = GameObject.Find("EnemyApiBroker").GetComponent<EnemyApiBroker>().ActionList;
                Sugoroku.Api.Db.Master.EnemyPatternEntity patternData = GameObject.Find("EnemyApiBroker").GetComponent<EnemyApiBroker>().PetternList[enemyData.PatternId - 1];
                // Each action's damage is Attack × action Value / 100 × power / 100, truncated;
                // e.g. Attack 200, Value 150 and power 120 give 360.
                result[0] = (int)(enemy2.Attack * (actionData[patternData.Action1 - 1].Value / 100.0f) * (num2 / 100.0f));
                result[1] = (int)(enemy2.Attack * (actionData[patternData.Action2 - 1].Value / 100.0f) * (num2 / 100.0f));
                result[2] = (int)(enemy2.Attack * (actionData[patternData.Action3 - 1].Value / 100.0f) * (num2 / 100.0f));
                result[3] = (int)(enemy2.Attack * (actionData[patternData.Action4 - 1].Value / 100.0f) * (num2 / 100.0f));
                result[4] = (int)(enemy2.Attack * (actionData[patternData.Action5 - 1].Value / 100.0f) * (num2 / 100.0f));
                result[5] = (int)(enemy2.Attack * (actionData[patternData.Action6 - 1].Value / 100.0f) * (num2 / 100.0f));
                BtlHeader.Instance.SetParam(result, true);
            }

            BattleState.SetState( BattleStateEnum.TURN_CHANGE );
        }
    }

    // ターンチェンジの演出開始
    //バーの出現
    void TurnChangeEnter()
    {
        // Creates the turn banner under UI Root at the origin and unit scale; it stays alive until
        // RouRotRun sees it finish.
        turnback = (GameObject)Instantiate( Resources.Load("Prefab/Btl/TurnBack") );
        turnback.transform.parent = GameObject.Find("UI Root").transform;
        turnback.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
        turnback.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

        // IsPlayerTurnEnd false means the enemy just acted, so the player banner shows and the
        // footer's subTurn is called once per player turn; true shows the enemy banner instead.
        if(IsPlayerTurnEnd == false)
        {
            turnback.GetComponent<BtlTurnEffect>().Init("PlayerTurnBack","PlayerTurn");
            MapBtlFooter.Instance.subTurn();
        }
        else
        {
            turnback.GetComponent<BtlTurnEffect>().Init("EnemyTurnBack","EnemyTurn");
        }
    }

    //ターンチェンジの演出
    void TurnChange()
    {
        // TURN_CHANGE lasts one update; the banner plays on its own while ROULETTE_ROTATE waits
        // for it.
        BattleState.SetState(BattleStateEnum.ROULETTE_ROTATE);
    }

    //ターンチェンジの演出終了
    void TurnChangeExit()
    {
    }

    /// <summary>
    /// Flips the roulette over for the coming side.
    /// </summary>
    void RouRotEnter()
    {
        GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().reverseRoulette();
    }
    void RouRotRun()
    {
        // Moves on only when both the roulette flip and the banner have finished, sends the side
        // that did not just act into its turn-skill state, and only then destroys the banner.
        if(GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().isReverseRoulette()==false
            && turnback.GetComponent<BtlTurnEffect>().isFinish == true)
        {
            // 次のターン
            if(IsPlayerTurnEnd == false)
            {
                BattleState.SetState(BattleStateEnum.PLAYERTURNSKILL);
            }
            else
            {
                BattleState.SetState(BattleStateEnum.ENEMYTURNSKILL);
            }

            Destroy(turnback);
        }
    }
    void RouRotExit()
    {
    }



    /// <summary>
    /// Opens the battle game-over screen; StateContinue polls it until it stops running.
    /// </summary>
    void StateContinueEnter()
    {

        MapBtlGameOverManager.Instance.gameOver( MapBtlGameOverManager.GameOverType.Battle );
    }

    void StateContinue()
    {
        if( !MapBtlGameOverManager.Instance.isExecute() )
        {
            // A chosen continue flips the roulette, calls subTurn and revives the player;
            // declining is handled as a retire.
            if( MapBtlGameOverManager.Instance.isContinue() )
            {
                GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().reverseRoulette();
                MapBtlFooter.Instance.subTurn();
                OnResponseContinue();
            }
            else
            {
                BtlRetireEvent();
            }
        }
    }


    void StateContinueExit()
    {
    }

    /// <summary>
    /// Continue: restores full HP, clears the mask, removes the lose effect, and marks the save as
    /// mid-battle and not in the result, then writes it so a restart resumes the battle.
    /// ResultRequest also calls this for a CONTINUE result.
    /// </summary>
    void OnResponseContinue()
    {
        BattleState.SetState( BattleStateEnum.PLAYERTURN );
        SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalHp = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalMaxHp;   // プレイヤーHP回復
        blackMask.alpha = 0f;
        Destroy(GameObject.Find("LoseObject"));
        SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.IsBtl = true;                     // バトル再開の場合
        SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.IsResult = false;
        SingletonMonoBehaviour<SaveManager>.Instance.Write(SaveManager.saveFileName);
        return;
    }

    /// <summary>
    /// RETIRE shows the retire variant of the game-over screen and retires once it closes; OnRetire
    /// is the public way in.
    /// </summary>
    void StateRetireEnter()
    {
        MapBtlGameOverManager.Instance.gameOver( MapBtlGameOverManager.GameOverType.RetireBattle );
    }

    void StateRetire()
    {
        if( !MapBtlGameOverManager.Instance.isExecute() )
        {
            BtlRetireEvent();
        }
    }

    void StateRetireExit()
    {
    }

    /// <summary>
    /// Sets the save's retire flag, which StateTransitEnter reads to load ExitProceed instead of
    /// the result or the map.
    /// </summary>
    public void BtlRetireEvent()
    {
        SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.RetireFlg    = true;
        BattleState.SetState(BattleStateEnum.TRANSIT);
    }

    public void OnRetire(){
        BattleState.SetState( BattleStateEnum.RETIRE );
    }

    /// <summary>
    /// Next enemy: BtlRoundManager shows the round, and when its Run returns true the roulette and
    /// skills reopen for a new player turn.
    /// </summary>
    void StateRoundEnter()
    {
        btlRoundManager.Init();
    }

    void StateRound()
    {
        if( btlRoundManager.Run() )
        {
            GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().SetCllider(true);
            GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().setEnableWaitingAction(true);
            MapBtlFooter.Instance.IsForcedLockUsedSkill = false;                 // アクティブスキル解除
            BattleState.SetState( BattleStateEnum.PLAYERTURN );
        }
    }
    void StateRoundExit()
    {

    }

    // ラウンドが変わる前のバトルルーレット回転
    void StateRoundWaitEnter()
    {
        // ROUND_WAIT flips the roulette and, once it stops, advances the shared and per-member
        // conditions a turn before ENEMYTURN.
        GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().reverseRoulette();
    }
    void StateRoundWait()
    {
        if(GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().isReverseRoulette()==false)
        {
            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.cond.Next();
            for (int i = 0; i < SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam.Length; ++i)
            {
                SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[i].cond.Next();
                BattleState.SetState(BattleStateEnum.ENEMYTURN);
            }
        }
    }
    void StateRoundWaitExit()
    {
    }

    /// <summary>
    /// RESULT builds the result display with BtlResultManager and goes to TRANSIT once its Run
    /// returns true.
    /// </summary>
    void StateResultEnter()
    {
        btlResultManager.Make();
    }

    void StateResult()
    {
        bool bRet = btlResultManager.Run();
        if(bRet == true)
        {
            BattleState.SetState( BattleStateEnum.TRANSIT );
        }
    }

    void StateResultExit()
    {
    }

    /// <summary>
    /// WAIT has empty handlers; the machine stays parked here until a tutorial script's finish
    /// callback calls SetState.
    /// </summary>
    void WaitEnter()
    {

    }

    void Wait()
    {

    }

    void WaitExit()
    {

    }
    /// <summary>
    /// Starts the win sequence with the boss or the normal fanfare and a clear mask.
    /// </summary>
    void StateWinEnter()
    {
        waitTime = 0f;
        blackMask.alpha = 0.0f;
        if( SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.IsBoss )
        {
            SoundPlayer.playSoundSE( SoundDefine.SE.GOAL_CHARA_FANFARE, true, false, false );
        }
        else
        {
            SoundPlayer.playSoundSE( SoundDefine.SE.BATTLE_GOAL, true, false, false );
        }

        btlWinManager.Init();
    }

    void StateWin()
    {
        if( btlWinManager.GetStep() == 1 )
        {
            waitTime += Time.deltaTime;

            // The mask fades only during win step 1: alpha = seconds / 0.2, capped at 0.5, so it
            // reaches half darkness after 0.1 s.
            float val = (waitTime / 0.2f);

            if( val >= 0.5f )
            {
                val = 0.5f;
            }

            blackMask.alpha = val;
        }
        // When the win sequence ends, IsBtlFinish is saved so a reload goes through
        // StateLeaderSkill's finished branch straight back to WIN; then RESULT is shown.
        if( btlWinManager.Run() )
        {
            SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.IsBtlFinish = true;   // ボス処理終了
            SingletonMonoBehaviour<SaveManager>.Instance.Write(SaveManager.saveFileName);

	            // バトルリザルトへ
             BattleState.SetState(BattleStateEnum.RESULT);
        }
    }
    void StateWinExit()
    {
    }

    void StateLoseEnter()
    {
        waitTime = 0f;
        blackMask.alpha = 0.0f;

        // The lose effect is renamed LoseObject, the name OnResponseContinue uses to find and
        // destroy it on a continue.
        GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab/btl/LoseObject2"));
        obj.name = "LoseObject";
        bf = obj.GetComponent<BtlLoseEffect>();
    }

    void StateLose()
    {
        waitTime += Time.deltaTime;

        // Same mask fade as the win screen, run every frame until the lose effect's Run returns
        // true; CONTINUE then offers a retry.
        float val = (waitTime / 0.2f);

        if( val >= 0.5f )
        {
            val = 0.5f;
        }

        blackMask.alpha = val;

        aaa += 0.1f;
        if( aaa >= 1f )
        {
            aaa = 1f;
        }

        if( bf.Run() )
        {
            BattleState.SetState( BattleStateEnum.CONTINUE );
        }
    }
    void StateLoseExit()
    {
    }


    /// <summary>
    /// Lose effect component from StateLoseEnter, polled by StateLose.
    /// </summary>
    private BtlLoseEffect bf;
    private float aaa;

    /// <summary>
    /// Coroutine that reports the stage result. It builds a JSON body from the map save's bonus
    /// counters, encrypts it, sends it, waits for the reply, and on success loads the result scene.
    /// An API error shows the retry popup and stops; a CONTINUE result revives the player instead
    /// of leaving.
    /// </summary>
    public IEnumerator ResultRequest( StageResultApiBroker.RESULT_STATE state )
    {
        int resultstatus = (int)state;
        GameObject obj = GameObject.Find("StageResultApiBroker");
        StageResultApiBroker api = obj.GetComponent<StageResultApiBroker>();

// The JSON is built by string concatenation; only instance_code is quoted, and every other value
// is written as a bare number.
StringBuilder sb = new StringBuilder();
sb.Append("{");
sb.Append("\"instance_code\":\""	+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.InstanceCode	+"\",");
sb.Append( "\"status\":"			+resultstatus.ToString()														+"," );

sb.Append( "\"exp\":"				+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Exp			+"," );
sb.Append( "\"medal\":"				+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Medal			+"," );
// One slate key set to 1 for each Lithograph item, then the rest up to slate_5 set to 0; e.g.
// Lithograph 2 gives slate_1 and slate_2 as 1 and slate_3 to slate_5 as 0.
int slate = 0;
for( int i=0; i<SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Item.Lithograph; i++ ){
sb.Append( "\"slate_"+(i+1).ToString()																+"\":1,");
slate++;
}
for( int i=slate; i<5; i++ ){
sb.Append( "\"slate_"+(i+1).ToString()																+"\":0,");
}
sb.Append( "\"box_bronze_num\":"	+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.BoxRed		+"," );
sb.Append( "\"box_silver_num\":"	+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.BoxSilver		+"," );
sb.Append( "\"box_gold_num\":"		+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.BoxGold		+"," );
sb.Append( "\"box_platinum_num\":"	+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.BoxPlatinum	+"," );
sb.Append( "\"box_rainbow_num\":"	+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.BoxRainbow	+"," );
sb.Append( "\"card_bronze_num\":"	+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.CharaRed		+"," );
sb.Append( "\"card_silver_num\":"	+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.CharaWhite		+"," );
sb.Append( "\"card_gold_num\":"		+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.CharaGold		+"," );
sb.Append( "\"card_platinum_num\":"	+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.CharaBlack	+"," );
sb.Append( "\"card_rainbow_num\":"	+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.CharaRainbow	+"," );

sb.Append( "\"ring\":"						+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Soul					+"," );
sb.Append( "\"stone\":"						+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Crystal				+"," );
sb.Append( "\"book_hp\":"					+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.AncientDocOfLife		+"," );
sb.Append( "\"book_atk\":"					+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.AncientDocOfPower		+"," );

sb.Append( "\"event_point\":"			+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.EventPoint			+"," );

// stage_items lists the four ticket counts under item ids 1 to 4; the trailing comma lets the text
// from getStockQueryParam follow as the last members.
sb.Append( "\"stage_items\":");
sb.Append( "[");
sb.Append( "{\"item_id\":1,\"num\":"	+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Red777Ticket		+"},");
sb.Append( "{\"item_id\":2,\"num\":"	+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Blue777Ticket		+"},");
sb.Append( "{\"item_id\":3,\"num\":"	+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.OrbTicket			+"},");
sb.Append( "{\"item_id\":4,\"num\":"	+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.HitTicket			+"}");
sb.Append( "],");

sb.Append(SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.StockCard.getStockQueryParam(state == StageResultApiBroker.RESULT_STATE.CLEAR));

sb.Append( "}");

// The body is DES-encrypted with zero padding, using the UTF-8 bytes of ApiBroker.secretKey1 as
// the key; DES takes an 8-byte key, so that string's UTF-8 form must be 8 bytes long.
DESCryptoServiceProvider des = new DESCryptoServiceProvider();
des.Padding = PaddingMode.Zeros;
des.Key = System.Text.Encoding.UTF8.GetBytes( Sugoroku.Api.ApiBroker.secretKey1 );

// Reading IV gives the provider's generated IV, which is sent with the ciphertext, both
// Base64-encoded, as the iv and json fields.
byte[] iv = des.IV;
byte[] bstr = System.Text.Encoding.UTF8.GetBytes(sb.ToString());
var transform = des.CreateEncryptor();
var encrypted = transform.TransformFinalBlock(bstr, 0, bstr.Length);
transform.Dispose();

        IDictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add( "iv", Convert.ToBase64String(iv) );
        dic.Add( "json", Convert.ToBase64String(encrypted) );

        // 初回チュートリアルステージは専用リクエスト
        if( GlobalTutorial.IsTutorial && (SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Stage == 0) ){
            // The stage-0 tutorial uses a request that takes no payload, so there the encrypted
            // body is built but not sent.
            api.RequestTutoRecoverGet();
        }else{
            api.RequestRecoverGet(dic);
        }
        // Polled once a frame until the broker reports that it has finished.
        while( !api.isFinish ){
            yield return null;
        }

        ApiException exception = api.getException();
        if( exception != null ){
            PopupRetryMenu.popupTitleReturn( exception.GetErrorCode() );
            yield break;
        }
        if( state == StageResultApiBroker.RESULT_STATE.CONTINUE )
        {
            OnResponseContinue();
            yield break;
        }
        // After a non-continue result the user rank is fetched before leaving; UserRankApiBroker
        // is taken from the same object as StageResultApiBroker.
        UserRankApiBroker userRankApiBroker = obj.GetComponent<UserRankApiBroker>();
        userRankApiBroker.RequestRecoverGet();
        while(!userRankApiBroker.isFinish ){
            yield return null;
        }

        // partyTrackEvent Sending...
        Log.i("*** BtlManager.ResultRequest() --- state : "+state);
        Log.i("*** BtlManager.ResultRequest() --- tutorial : "+GlobalTutorial.IsTutorial);
        Log.i("*** BtlManager.ResultRequest() --- category(MapDataType) : "+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Category);
        Log.i("*** BtlManager.ResultRequest() --- world : "+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.World);
        Log.i("*** BtlManager.ResultRequest() --- stage : "+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Stage);
		Log.i("*** BtlManager.ResultRequest() --- ScenarioStatus : "+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.ScenarioStatus);

        // check tutorial clear event
        if( state == StageResultApiBroker.RESULT_STATE.CLEAR &&
            GlobalTutorial.IsTutorial &&
            SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Stage == 0 ){

            // Tutorial stages 0 and 1 each send their own clear tracking event when cleared.
            Log.i("*** BtlManager.ResultRequest() --- tutorial stage1 clear,sendEvent for PartyTrack!");
            Partytrack.sendEvent( Partytrack.EVENT_ID_TUTORIAL1_CLEAR );

        }else if( state == StageResultApiBroker.RESULT_STATE.CLEAR &&
            GlobalTutorial.IsTutorial &&
            SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Stage == 1 ){

            Log.i("*** BtlManager.ResultRequest() --- tutorial stage2 clear, sendEvent for PartyTrack!");
            Partytrack.sendEvent( Partytrack.EVENT_ID_TUTORIAL2_CLEAR );
        }

        // world clear event
	    if( state == StageResultApiBroker.RESULT_STATE.CLEAR &&
			SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Category == Sugoroku.Api.Game.MapDataType.MAIN &&
			SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Stage == 8 &&
			SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.ScenarioStatus != 4
		){
			Log.i("*** BtlManager.ResultRequest() --- world"+(SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.World+1)+" clear, sendEvent for PartyTrack!");

            // A clear of main stage 8, unless ScenarioStatus is 4, sends a world-clear event.
            // World is zero-based and indexes the event id list, which is why the log shows it
            // plus one.
            Partytrack.sendEvent( Partytrack.EVENT_ID_CLEAR_WORLD[(int)SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.World] );
        }

        // Destroys the stage world object before the result scene loads; the fade callback then
        // sets UI Root to draw again with its collider off.
        Destroy(GameObject.Find("StageWorld"));//メモリ重いのでステージ選択画面の重いやつ解放
        SingletonMonoBehaviour<FadeManager>.Instance.finishevent = delegate(){
            // リザルト遷移時
            GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetDraw( true );
            GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetCollider( false );
            return;
        };
        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("result", ConstManager.FADE_INOUT_SPD);
    }
    
    /// <summary>
    /// TRANSIT entry copies battle data back to the map and stops the music, then leaves one of
    /// three ways: a retire goes to ExitProceed, a boss win sends the server result through
    /// ResultRequest, and any other end returns to the map.
    /// </summary>
    void StateTransitEnter()
    {
        // 両データを戻してからセーブ
        gameObject.GetComponent<BtlInit>().DataSetBtl2Map();
        SoundPlayer.stopBGM();
        
        if(SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.RetireFlg) {
            SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("ExitProceed", ConstManager.FADE_INOUT_SPD);
        }
        else if( SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.IsBoss )
        {
            StartCoroutine(ResultRequest( StageResultApiBroker.RESULT_STATE.CLEAR ) );
        }
        else
        {
            // For a normal battle, the miss number, the battle index and both battle flags are
            // reset and saved so the map does not resume this battle.
            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.SpEffSkillInfo.AttackMissNo = -1;
            SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.BattleIndex                = -2;
            SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.IsBtlFinish = false;
            SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.IsBtl = false;
            SingletonMonoBehaviour<SaveManager>.Instance.Write(SaveManager.saveFileName);
            SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("Map", ConstManager.FADE_INOUT_SPD);
        }
    }

    // 賞遷移
    void StateTransit()
    {
        // Nothing to do per frame; the scene load started on entry takes over.
        return;
    }

    // 賞遷移終了
    void StateTransitExit()
    {
        return;
    }

    // プレイヤー死亡判定
    bool IsPlayerDead()
    {
        // HP0
        if( SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalHp <= 0)
        {
            // TotalHp at or below 0 counts as dead.
            return true;
        }

        return false;
    }

    // エネミー死亡判定
    bool IsEnemyDead()
    {
        // HP0
        if( SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].HitPoint <= 0)
        {
            // Only the current enemy, at EnemyIndex, is checked.
            return true;
        }

         return false;
    }

    //改定済
    private void StateMake()
    {
        // INIT, LEADERSKILL and WINNERJUDGE have only an update handler; the others have enter,
        // update and exit handlers. PLAYERTURNSKILL and ENEMYTURNSKILL share StateTurnSkill and
        // differ only in their enter handlers.
        BattleState.AddUpdate( BattleStateEnum.INIT, StateInit );

        BattleState.AddUpdate( BattleStateEnum.LEADERSKILL, StateLeaderSkill );

        // プレイヤーターンスキル
        BattleState.Add(BattleStateEnum.PLAYERTURNSKILL,StatePlayerTurnSkillEnter,StateTurnSkill,StateTurnSkillExit);

        // プレイヤーターン
        BattleState.Add(BattleStateEnum.PLAYERTURN,StatePlayerTurnEnter,StatePlayerTurn,StatePlayerTurnExit);

        // 敵ターンスキル
        BattleState.Add(BattleStateEnum.ENEMYTURNSKILL,StateEnemyTurnSkillEnter,StateTurnSkill,StateTurnSkillExit);

        // 敵ターン
        BattleState.Add(BattleStateEnum.ENEMYTURN,StateEnemyTurnEnter,StateEnemyTurn,StateEnemyTurnExit);

        // 特殊効果スキル
        BattleState.Add(BattleStateEnum.SPEFFSKILL,StateSpEffSkillEnter,StateSpEffSkill,StateSpEffSkillExit);

        // 両ターン終了
        BattleState.Add(BattleStateEnum.TURNEND,StateTurnEndEnter,StateTurnEnd,StateTurnEndExit);

        // 勝敗判定
        BattleState.AddUpdate( BattleStateEnum.WINNERJUDGE,StateWinnerJudge);

        BattleState.Add(BattleStateEnum.CONTINUE,StateContinueEnter,StateContinue,StateContinueExit);

        BattleState.Add(BattleStateEnum.RETIRE,StateRetireEnter,StateRetire,StateRetireExit);

        BattleState.Add(BattleStateEnum.ROUND,StateRoundEnter,StateRound,StateRoundExit);

        BattleState.Add(BattleStateEnum.ROUND_WAIT,StateRoundWaitEnter,StateRoundWait,StateRoundWaitExit);

        BattleState.Add(BattleStateEnum.WIN,StateWinEnter,StateWin,StateWinExit);

        BattleState.Add(BattleStateEnum.LOSE,StateLoseEnter,StateLose,StateLoseExit);

        BattleState.Add(BattleStateEnum.TURN_CHANGE, TurnChangeEnter,TurnChange,TurnChangeExit);
        BattleState.Add(BattleStateEnum.ROULETTE_ROTATE, RouRotEnter,RouRotRun,RouRotExit);

        BattleState.Add(BattleStateEnum.RESULT, StateResultEnter,StateResult,StateResultExit);

        BattleState.Add(BattleStateEnum.WAIT, WaitEnter,Wait,WaitExit);

        // 通信、遷移
        BattleState.Add(BattleStateEnum.TRANSIT,StateTransitEnter,StateTransit,StateTransitExit);

        // The machine is put in INIT only after every handler has been registered.
        BattleState.SetState( BattleStateEnum.INIT );
    }

    /// <summary>
    /// Caches battle objects, attaches the SaveManager singleton before the state machine is built,
    /// and creates MapResPath.
    /// </summary>
    void Awake()
    {
        btlEnemy     = GameObject.Find( "Enemy"     ).GetComponent<BtlEnemy>();
        btlPlayer    = GameObject.Find( "Player"     ).GetComponent<BtlPlayer>();
        PlayerBar    = GameObject.Find( "PlayerBar" ).GetComponent<BtlBar>();
        EnemyBar     = GameObject.Find( "EnemyBar" ).GetComponent<BtlBar>();
        EnemyHp      = GameObject.Find( "EnemyHp" ).GetComponent<UILabel>();

        HitPointLabel = GameObject.Find("HPNum").GetComponent<UILabel>();

        btlWinManager    = GameObject.Find( "BtlManager" ).GetComponent<BtlWinManager>();
        btlResultManager = GameObject.Find( "BtlManager" ).GetComponent<BtlResultManager>();
        btlRoundManager = GameObject.Find("BtlManager").GetComponent<BtlRoundManager>();
        btlTurnSkl  = GameObject.Find("BtlManager").GetComponent<BtlTurnSkl>();

        SaveManagerBase< SaveManager >.Attach< SaveManager >( "SaveManager" );
        StateMake();
  

        MapResPath.create();
    }

    // 徐々に値を変化させる
    void ValueSet(ref int val, int tag)
    {
        // Moves val a quarter of the way toward tag on each call, by at least one: e.g. val 100
        // and tag 140 give a gap of 40 and a step of 10. Gaps of 2 to 7 step by 1, and gaps of −1,
        // 0 or 1 snap straight to tag.
        int sa = tag - val;
        if(2 <= sa)
        {
            sa = sa >> 2;
            if(sa <= 1)
            sa = 1;
        }
        else if(sa <= -2)
        {
            // The right shift rounds negative gaps down, so a gap of −10 steps by −3 and a gap of
            // −2 by −1.
            sa = sa>>2;
            if(-1 <= sa)
            sa = -1;
        }
        else
        {
            val = tag;
            return ;
        }
        val = val + sa;
    }

    //改定済
    private void Update()
    {
        // Handlers run first; while the machine is still at INIT or LEADERSKILL the cached bars
        // and labels may not be set yet, so the HP display work is skipped.
        BattleState.Update();
        if(BattleState.NowState <= BattleStateEnum.LEADERSKILL)
        {
            return;
        }

        // HP計算
        ValueSet(ref SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.NowHp, SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalHp);
        // The shown HP values chase the saved totals one step per frame, then the bars and labels
        // show them against the maxima; the player label uses thousands separators and the enemy
        // label does not.
        ValueSet(ref SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyNowHp, SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].HitPoint);

        PlayerBar.Setting(SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.NowHp,SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalMaxHp);
        EnemyBar.Setting(SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyNowHp,SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].MaxHitPoint);
        EnemyHp.text = "HP:" + SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyNowHp + "/" + SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].MaxHitPoint;
        HitPointLabel.text = "HP:" + SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.NowHp.ToString("#,0") + "/" + SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalMaxHp.ToString("#,0");

    }

    /// <summary>
    /// Sums the five box counters and the five card counters into the static totals on
    /// BtlDropObject and BtlDropObjectCard and shows them as ×N, e.g. 1 red and 2 gold boxes give
    /// ×3.
    /// </summary>
    public void LoadBtlGetBoxAndCard()
    {
        // ボックスの取得値読込
        BtlDropObject.BoxNum = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxRed + 
                            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxSilver +
                            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxGold +
                            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxPlatinum +
                            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxRainbow;
        BtlBoxNum.text = "×" + BtlDropObject.BoxNum.ToString();

        // カードの取得値読込
        BtlDropObjectCard.CardNum = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.card.CardRed +
                            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.card.CardSilver +
                            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.card.CardGold +
                            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.card.CardPlatinum +
                            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.card.CardRainbow;
        BtlCardNum.text = "×" + BtlDropObjectCard.CardNum.ToString();

    }

    //改定済
    public void Start()
    {
        // 初期化
        blackMask = GameObject.Find("BlackMask").GetComponent<UITexture>();
        // blackMask is looked up here in Start, after Awake has built the state machine; the win,
        // lose and continue paths that use it come later in the battle.
        blackMask.alpha = 0.0f;

        // MapResPath作成
        MapResPath.create();

    }
    /// <summary>
    /// Adds 10 to SkillStone0 and caps it at 99, e.g. 95 becomes 105 and is then set to 99.
    /// </summary>
    public void DebugButton()
    {
        SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SkillStone0 += 10;
        if(SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SkillStone0 >= 99)
        {
            SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SkillStone0 = 99;
        }
    }
}
