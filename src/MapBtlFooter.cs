/*
 * Drives the map-battle footer row of character panels. Awake collects the child MapBtlFooterChara
 * components, sorts them by GameObject name and makes itself the static instance. Start waits
 * until the card context has loaded its skill and master-card dictionaries, then binds each panel
 * to the saved player parameter at the same index. setViewMode stores a callback target and method
 * names. Skill presses go through OnActiveSkill or OnSpecialSkill, which set the lock and forward
 * by SendMessage. The receiver must then call endUsedSkill to reset turns, clear forced states and
 * release the lock.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Card;

// マップ戦闘　フッター制御クラス
public class MapBtlFooter : MonoBehaviour
{
	#region 定数定義
	/// <summary>
	/// None exists only as the starting value set in Awake, so the first setViewMode call with a
	/// real mode is never skipped as a repeat.
	/// </summary>
	public enum ViewMode 
	{
		None = -1,
		Sugoroku = 0,			// すごろくの表示
		Battle,					// 戦闘の表示
	}
	#endregion

	#region private変数
	private ViewMode viewMode;
	private bool fLockUsedSkill = false;				// スキルの利用判定を受け付けない（ボタン押下後からスキルの処理が終了するまでの間にスキルボタンが押されても有効化しない為）
	private bool fForcedUseSpecialSkill = false;		// SP強制発動
	private bool fForcedUseSkill = false;				// 半SP強制発動
	private bool fForcedLockUsedSkill = false;			// 半SP強制ロック

	private MapBtlFooterChara[] charactors;
	
	/// <summary>
	/// Set by setViewMode and read by OnActiveSkill and OnSpecialSkill. A null target or an empty
	/// method name makes a skill press finish at once through endUsedSkill.
	/// </summary>
	private GameObject 	skillCallBackTarget		= null;
	private string 		normalSkillCallBackMethod		= null;
	private string		specialSkillCallBackMothod	= null;
	private bool fInit;

	private Transform uiRootTrans;

	#endregion

	#region static変数
	static MapBtlFooter instance = null;
	#endregion

	#region system
	public static MapBtlFooter Instance {
		get { return instance; }
	}


    /// <summary>
    /// インスタンス作成時処理
    /// </summary>
    public void Awake()
    {
		// A newer footer replaces the old one. Destroy is deferred, and instance already points at
		// this object when the old OnDestroy runs, so that OnDestroy leaves instance alone.
		if (instance != null) {
			Destroy(instance.gameObject);
			instance = null;
		}

		// Panels are sorted by name so that index i lines up with save_param[i] in initialize and
		// with the charaIndex arguments of the public methods.
		charactors = gameObject.GetComponentsInChildren<MapBtlFooterChara>();
		if (charactors != null) {
			List<MapBtlFooterChara> work = new List<MapBtlFooterChara>(charactors);
			if (work != null) {
				// Names compare as strings, so "Chara10" would sort before "Chara2".
				work.Sort(sortByNo);
				for (int i = 0, max = charactors.Length; i < max; i++) {
					charactors[i] = work[i];
					Log.i(" MapBtlFooter : Awake( " + i+ "):" + charactors[i].gameObject.name);
				}
			}
		}

		viewMode		= ViewMode.None;

		fInit			= false;

		instance 		= this;
    }
	/// <summary>
	/// すべてのUpdate処理の前に実行される処理
	/// </summary>
	IEnumerator Start()
	{
		// With no card context there is nothing to wait for, and initialize runs at once.
		CardApplicationContext cardApplicationContext = ObjectAccess.getCardContext();
		if(cardApplicationContext != null){
			while (cardApplicationContext.SkillDictionary == null || cardApplicationContext.MasterCardDictionary == null ) {
				yield return null;
			}
		}

		initialize();
	}


    /// <summary>
    /// 削除時処理
    /// </summary>
    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }


    /// <summary>
    /// Updateループ処理
    /// </summary>
    void Update()
    {
	}

	/// <summary>
	/// A null on either side compares equal, so it keeps its place relative to the others.
	/// </summary>
	private int sortByNo(MapBtlFooterChara c1, MapBtlFooterChara c2) {
		if(c1 == null || c2 == null) {
			return 0;
		}

		return string.Compare(c1.name, c2.name);
	}
	#endregion

	#region 公開メソッド
	/// <summary>
	/// 外部アクセス用プロパティ
	/// </summary>
	public bool IsSugoroku { get {
			return (viewMode == ViewMode.Sugoroku);
		}
	}

	public bool IsLockUsedSkill { get {
			return fLockUsedSkill;
		}
	}

	public bool IsForcedUseSpecialSkill { get {
			return fForcedUseSpecialSkill;
		}
	}

	/// <summary>
	/// The getter reports false while a half-SP or SP forced skill is pending, so the forced lock
	/// never blocks a forced use. Setting it true also clears the panel selection, unless a forced
	/// skill is active.
	/// </summary>
	public bool IsForcedLockUsedSkill {
		get {
			if (fForcedUseSkill || fForcedUseSpecialSkill) {
				return false;
			}
			return fForcedLockUsedSkill;
		}
		set {
			fForcedLockUsedSkill = value;
			// 半スキルや、SPスキルが選択中の場合は解除しない
			if (fForcedLockUsedSkill && !fForcedUseSkill && !fForcedUseSpecialSkill) {
				MapBtlFooterChara.charaSelect(null);
			}
		}
	}

	public int CharactorMax { get {
			if (charactors == null) {
				return 0;
			}
			return charactors.Length;
		}
	}

	public MapBtlFooterChara getCharactor(int index) {
		if (charactors == null) {
			return null;
		}
		if (index < 0 || charactors.Length <= index) {
			return null;
		}
		return charactors[index];
	}

	public MapBtlFooterChara[] getCharactors() {
		return charactors;
	}

	/// <summary>
	/// Cached from the first registered UIRoot. While none exists it stays null and the lookup is
	/// retried on every get.
	/// </summary>
	public Transform UIRootTrans {
		get {
			if (uiRootTrans == null) {
				if (UIRoot.list != null
					&&UIRoot.list.Count > 0) {
					uiRootTrans = UIRoot.list[0].gameObject.transform;
				}
			}
			return uiRootTrans;
		}
	}

	/// <summary>
	/// ボトム画面の初期化
	/// </summary>
	private void initialize() {
		// Runs at most once. If the save has no PlayerParam it returns with fInit still false.
		if (fInit == true) {
			return;
		}

		var save_param = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.PlayerParam;
		if (save_param == null) {
			return;
		}

		// ボトム画面の初期化
		for(int i=0,max=charactors.Length;i<max;i++) {
			// Requires save_param to hold at least as many entries as there are panels.
			charactors[i].init(save_param[i]);
		}

		// すごろくガイドをOFF
		MapBtlFooterNormalSkillGuide.Instance.off();

		fInit = true;

	}

    /// <summary>
    /// フッター画面の表示モードを切り替える
    /// </summary>
	/// <param name="mode">フッター画面の表示種類</param>
	/// <param name="cbTarget">コールバック対象の指定</param>
	/// <param name="cbNormalMethod">非SPスキルを発動したときのコールバック</param>
	/// <param name="cbSpMethod">SPスキルを発動したときのコールバック</param>
    public void setViewMode(ViewMode mode, GameObject cbTarget, string cbNormalMethod, string cbSpMethod = null, int depth = 3)
    {
		// Repeating the current mode returns early, so new callback target and method names take
		// effect only when the mode actually changes.
		if (viewMode.Equals(mode)) { return; }

		for(int i=0,max=charactors.Length;i<max;i++) {
			charactors[i].setViewMode(mode);
		}

		viewMode		= mode;
		skillCallBackTarget = cbTarget;
		normalSkillCallBackMethod 	= cbNormalMethod;
		specialSkillCallBackMothod 	= cbSpMethod;

		var panel = gameObject.GetComponent<UIPanel>();
		if(panel != null) {
			// The skill-info popup is placed one level above the footer. With the default depth 3,
			// the footer gets 3 and the popup gets 4.
			panel.depth = depth;
		}

		MapBtlPopupSkillInfo.Instance.SetPriority(depth + 1);

		MapBtlFooterChara.checkEnableSpecialSkill(charactors, false);
    }

    /// <summary>
    /// 全キャラクターのターンを減らす。
    /// </summary>
    public void subTurn()
    {
		for(int i=0,max=charactors.Length;i<max;i++) {
			charactors[i].subTurn();
		}

		MapBtlFooterChara.checkEnableSpecialSkill(charactors, false);
	}

    /// <summary>
    /// GOT演出の対象になったメンバーをターンを減らす。
    /// </summary>
    public void reduceTurn(int charaIndex, int turnNum)
    {
    	// An out-of-range index is ignored, so no turns are changed.
    	if (charaIndex < 0 || charaIndex >= charactors.Length) {
			return;
		}

		charactors[charaIndex].reduceTurn(turnNum);

		MapBtlFooterChara.checkEnableSpecialSkill(charactors, false);
	}

    /// <summary>
    /// 攻撃力への変更
    /// </summary>
	public void changeAttack(int charaIndex, int value, bool fEffectOn = true) {
		if (charactors == null) {
			return;
		}
		// Only indices 0 to 5 are accepted.
		if (charaIndex < 0 || charaIndex >= 6) {
			return;
		}
		if (charactors[charaIndex] == null) {
			return;
		}

		charactors[charaIndex].changeAttack(value, fEffectOn);
	}

    /// <summary>
    /// 通常スキルが押されたときのイベント処理
    /// </summary>
    /// <param name="charaIndex">キャラクター番号</param>
    public void OnActiveSkill(int charaIndex)
    {
		// Normal skill presses are ignored while an SP forced use is pending.
		if (fForcedUseSpecialSkill) {
			return;
		}

		Log.i(" OnActiveSkill !! (" + charaIndex + ")");
		if(skillCallBackTarget != null && !string.IsNullOrEmpty(normalSkillCallBackMethod) == true) {
			// The lock is raised before the message is sent and is lowered only by endUsedSkill,
			// which the receiver is expected to call.
			fLockUsedSkill = true;
			skillCallBackTarget.SendMessage(normalSkillCallBackMethod, charaIndex, SendMessageOptions.DontRequireReceiver);
		}
		else 
		{
			// With no receiver, the press finishes immediately with fUsed false, so no turn is
			// reset.
			endUsedSkill(charaIndex, false);
		}
    }

    /// <summary>
    /// SP奥義発動用
    /// </summary>
    public void OnSpecialSkill()
    {
		Log.i(" OnSpecialSkill !! ()");
		if(skillCallBackTarget != null && !string.IsNullOrEmpty(specialSkillCallBackMothod) == true) {
			fLockUsedSkill = true;
			skillCallBackTarget.SendMessage(specialSkillCallBackMothod, SendMessageOptions.DontRequireReceiver);
		}
		else 
		{
			// -1 stands for the SP case. With fUsed false, no turns are reset here.
			endUsedSkill(-1, false);
		}
    }

    /// <summary>
    /// SP奥義強制発動セット
    /// </summary>
    public void setForcedUseSpecialSkill()
    {
    	// Once set, repeat calls do nothing until endUsedSkill clears the flag.
    	if (fForcedUseSpecialSkill == true) {
			return;
		}

		fForcedUseSpecialSkill	= true;
		for(int i=0,max=charactors.Length;i<max;i++) {
			charactors[i].forcedSkill(1);
		}

		MapBtlFooterChara.checkEnableSpecialSkill(charactors, true);
	}

    /// <summary>
    /// 半SP強制発動セット
    /// </summary>
    public void setForcedUseSkill(int charaIndex)
    {
    	if (charactors == null) {
			return;
		}

		// A negative index clears the flag and passes -1 to every panel. For example, index 2
		// passes 1 to panel 2 and -1 to all the others.
		fForcedUseSkill			= (charaIndex < 0) ? false: true;
		for(int i=0,max=charactors.Length;i<max;i++) {
			charactors[i].forcedSkill((i==charaIndex) ? 1: -1);
		}
    }

    /// <summary>
    /// 半SP強制発動クリア
    /// </summary>
    public void clearForcedUseSkill()
    {
    	if (charactors == null) {
			return;
		}

		fForcedUseSkill			= false;
		for(int i=0,max=charactors.Length;i<max;i++) {
			charactors[i].forcedSkill(0);
		}
    }

    /// <summary>
    /// 発動したスキルが終了したときに呼び出す。
    /// </summary>
    public void endUsedSkill(int charaIndex, bool fUsed = false)
    {
		if (charactors == null) {
			return;
		}

		// スキルが反映されるタイミングでターンを元に戻す。SP発動の場合は全キャラ。
		if (fUsed == true) {
			if (charaIndex < 0) {
				for(int i=0,max=charactors.Length;i<max;i++) {
					charactors[i].resetTurn();
				}
			}
			else if ( charaIndex < charactors.Length) {
				charactors[charaIndex].resetTurn();
			}
		}

		clearForcedUseSkill();
		fForcedUseSpecialSkill	= false;

		fLockUsedSkill 			= false;
		MapBtlFooterChara.checkEnableSpecialSkill(charactors, false);
    }

	/// <summary>
	/// フッターの指定のキャラを点滅させる
	/// </summary>
	public void setBlinkChara(int index, Color col, float time = 0.5f) {
		MapBtlFooterChara chara = getCharactor(index);
		if(chara == null) {
			return;
		}

		chara.startBlink(col, time);
	}

	/// <summary>
	/// 指定キャラが点滅中か判定
	/// </summary>
	public bool isBlinkChara(int index) {
		// A negative index asks whether any panel is blinking.
		if(index < 0) {
			for (int i = 0, max = charactors.Length; i < max; i++) {
				if (charactors[i].isBlink() == true) {
					return true;
				}
			}
			return false;
		}

		MapBtlFooterChara chara = getCharactor(index);
		if(chara == null) {
			return false;
		}

		return chara.isBlink();
	}
    #endregion
}
