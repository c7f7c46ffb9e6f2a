/*
 * Collects the party's map skills into lookup tables and applies them to map results. initialize
 * sums each leader skill's first effect value into a per-type total. For the types from
 * JudgementIndividualStart on, it also keeps that value per leader slot, and
 * addSpecialEffectSkillValue adds further skills the same way into per-character slots. The effect
 * methods scale EXP, medals, event points, HP and attack from the totals, roll treasure and poison
 * chances from the per-character values, and count down the spin-invalid uses kept in the save
 * data. Active skills are mapped from the server type, gated by stage, lock flag and current mass,
 * and recorded by setUsedActiveSkill.
 */
using UnityEngine;

public class MapSkillManager
{
	/// <summary>
	/// Server-side passive type codes, numbered from 1. convertServerToApp maps them onto
	/// MapPassiveSkillType, which orders them differently and splits ExpGetUp and MedalGetUp into a
	/// rate kind and a value kind.
	/// </summary>
	public enum ServerMapPassiveSkillType
	{
		RoulettePlus = 1,		//ルーレット台・上　＞　プール値格納型(ハード側バッチで計算するかもしれない）　現状未使用
		ExpGetUp,				//獲得EXP上昇　値指定
		MedalGetUp,				//獲得メダル上昇　値指定
		RareGetUp,				//レア装備ドロップ率up　値指定
		DropGetUp,				//装備ドロップ率up　値指定：獲得EXP上昇と２つ
		HpRateUp,				//HP最大値up
		AtkRateUp,				//攻撃力Up
		SpinInvalid,			//ガチャ無効化
		PoisonInvalid,			//毒無効化　ブロントさん毒滅　２つ
		RecoverAfterBattle,		//バトル後回復
		RecoverWalking,			//移動後回復　現在はどちらも使用
		EpGetUp,				//EP獲得率up
		ReduceTurn,				//時空の支配者
	}

	/// <summary>
	/// Server-side active type codes. Only RemainWalk, ReMassEffect, OperateValue and Dejavu have a
	/// client counterpart, so the other codes convert to MapActiveSkillType.None.
	/// </summary>
	public enum ServerMapActiveSkillType
	{
		RemainWalk = 1,			//出目変更効果　残り移動数
		ReMassEffect,			//２回目有効化効果（地点効果を再び有効化）
		OperateValue,			//ルーレットに干渉する効果の対象
		DoubleValue,			//ゾンビアクティブスキル/奴隷の伝言、インプアクティブスキル/リトルデーモンアクティブスキル/小悪魔デビル
		RoulettePlus,
		CancellMassEffect,		//ルーレットの場所効果有り、無し
		Dejavu,				//魔術師スキル/デジャブ
		ChangeMass,			//文化スキル/文化事変、マーリン/運命改変
	}

	public enum MapActiveSkillType
	{
		None = -1,
		RemainWalk = 0,		//出目変更効果　残り移動数
		ReMassEffect,			//２回目有効化効果（地点効果を再び有効化）
		OperateValue,			//ルーレットに干渉する効果の対象
		Dejavu,				//魔術師スキル/デジャブ
	}

	/// <summary>
	/// Values double as indexes into effectTotalValue: RoulettePlus is 0 through EpGetRateUp 9,
	/// then PoisonInvalid 10, RareGetUp 11, DropGetUp 12, ReduceTurn 13 and SpinInvalid 14, and Max
	/// 15 sizes that array.
	/// </summary>
	public enum MapPassiveSkillType
	{
		None = -1,					//無し
		RoulettePlus = 0,		//ルーレット台・上　＞　プール値格納型(ハード側バッチで計算するかもしれない）　現状未使用
		ExpGetUpRate,			//獲得EXP上昇　割合指定
		ExpGetUpValue,			//獲得EXP上昇　値指定
		MedalGetUpRate,			//獲得メダル上昇　割合指定
		MedalGetUpValue,		//獲得メダル上昇　値指定
		HpRateUp,				//HP最大値up
		AtkRateUp,				//攻撃力Up
		RecoverAfterBattle,		//バトル後回復
		RecoverWalking,			//移動後回復　現在はどちらも使用
		EpGetRateUp,			//EP獲得率up
		JudgementIndividualStart,	//各スキルの判定個数の開始位置
		PoisonInvalid = JudgementIndividualStart,		//毒無効化　ブロントさん毒滅　２つ
		RareGetUp,				//レア装備ドロップ率up　値指定
		DropGetUp,				//装備ドロップ率up　値指定：獲得EXP上昇と２つ
		ReduceTurn,				//時空の支配者
		//以降はパーティー効果
		CountDownStart,		//ガチャ無効化
		SpinInvalid = CountDownStart,			//ガチャ無効化
		Max,

		/// <summary>
		/// Types from index 10 up also get a per-slot column at type minus 10.
		/// JudgementIndividualNum is 15 − 10 = 5 columns, so PoisonInvalid sits in column 0 and
		/// SpinInvalid in column 4.
		/// </summary>
		JudgementTotalNum = JudgementIndividualStart,
		JudgementIndividualNum = Max - JudgementIndividualStart,
	}

	private const string ACTIVE_SKILL_LOCKED_TEXT = "ステージでは\nスキルを発動する事ができません";

	public bool fActiveSkillOn = false;			//スキルを使ったか？
	/// <summary>
	/// When set, isEnableActiveSkill returns false for every character.
	/// </summary>
	public bool fLockActiveSkill = false;		//デジャブは同一枠内では一度のみ使用可能

	/// <summary>
	/// Set by setUsedActiveSkill to the chosen character's saved skill entry, or null; initialize
	/// clears it.
	/// </summary>
	private Sugoroku.Api.Db.Master.SkillTableEntity usedActiveSkill = null;

	/// <summary>
	/// Taken from the SaveManager in initialize and set to null by release. Most lookups return a
	/// neutral value while it is null.
	/// </summary>
	private SaveManager.SugorokuData saveData;
	/// <summary>
	/// Summed over all leader and special skills per MapPassiveSkillType index. The rate and value
	/// methods read only this array.
	/// </summary>
	private int[] effectTotalValue = new int[(int)MapPassiveSkillType.Max];	//スキル効果値　複数枚分が加算され含む
	/// <summary>
	/// Per-leader-slot values for the columns from JudgementIndividualStart on. They are
	/// overwritten rather than summed, and the SpinInvalid column is counted down as uses are
	/// spent.
	/// </summary>
	private int[,] effectIndividualValue = new int[SaveManager.LEADER_UNIT_MAX, (int)MapPassiveSkillType.JudgementIndividualNum];	//リーダーの個別スキル効果値
	/// <summary>
	/// Per-character values set by addSpecialEffectSkillValue, with the same columns as
	/// effectIndividualValue, indexed by party position below PLAYER_UNIT_MAX.
	/// </summary>
	private int[,] effectSpecialValue = new int[SaveManager.PLAYER_UNIT_MAX, (int)MapPassiveSkillType.JudgementIndividualNum];		//特殊効果値

	private static MapSkillManager instance = null;
	/// <summary>
	/// Event types on the current mass for which ReMassEffect may not be used;
	/// isReEffectTargetEvent checks against this list.
	/// </summary>
	public static MapEventDefine.MapEventType[] reEffectRemoveEvent = new MapEventDefine.MapEventType[]{
		MapEventDefine.MapEventType.WarpOut,
		MapEventDefine.MapEventType.Spin,
		MapEventDefine.MapEventType.Damage,
		MapEventDefine.MapEventType.Trap,
		MapEventDefine.MapEventType.JackPotStart,
		MapEventDefine.MapEventType.InterruptEvent
	};

	/// <summary>
	/// Creates the instance with fLoad false if none exists, so whichever of this and
	/// createInstance runs first decides whether the saved spin-invalid count is reset.
	/// </summary>
	public static MapSkillManager Instance {
		get {
			return createInstance (false);
		}
	}

	public Sugoroku.Api.Db.Master.SkillTableEntity UsedActiveSkill {
		get {
			return usedActiveSkill;
		}
	}

	//***********************************************************
	// singleton
	//***********************************************************

	public static MapSkillManager createInstance(bool fLoad)
	{
		// Initializes only on first creation; a later call with a different fLoad returns the
		// existing instance untouched.
		if (instance == null) {
			instance = new MapSkillManager ();
			instance.initialize (fLoad);
		}
		return instance;
	}

	public static void deleteInstance()
	{
		// release drops the save data reference, so the next access builds and initializes a fresh
		// instance without any special skill values.
		if (instance != null) {
			instance.release ();
			instance = null;
		}
	}

	//***********************************************************
	// public
	//***********************************************************

	private void initialize(bool fLoad)
	{
		// Rebuilds all tables from the leader skills in the save data. With fLoad false, the saved
		// SpinInvalidCount is reset to the full total. With fLoad true, the saved remainder is
		// kept so that loadUsedSkillCount can later spend the difference from the per-slot
		// counters.
		Log.i (" =========>>>> MapSaveManager initialize("+fLoad+")");
		saveData = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata;
		int len = effectTotalValue.Length;
		for (int i = 0; i < len; i++) {
			effectTotalValue [i] = 0;
		}
		len = effectIndividualValue.GetLength (1);
		for (int i = 0; i < SaveManager.LEADER_UNIT_MAX; i++) {
			for (int j = 0; j < len; j++) {
				effectIndividualValue [i, j] = 0;
			}
		}

		// Reuses len from effectIndividualValue, since both tables have JudgementIndividualNum
		// columns.
		for (int i = 0; i < SaveManager.PLAYER_UNIT_MAX; i++) {
			for (int j = 0; j < len; j++) {
				effectSpecialValue [i, j] = 0;
			}
		}

		if (saveData != null) {
			for (int i = 0; i < SaveManager.LEADER_UNIT_MAX; i++) {
				MapPassiveSkillType sType = getCharaLeaderSkillType (i);
				if (sType.Equals (MapPassiveSkillType.None)) {
					continue;
				}
				// Example: a SpinInvalid leader skill with EffectValue1 3 in slot 1 adds 3 to
				// effectTotalValue[14] and sets effectIndividualValue[1, 4] to 3.
				int index = (int)sType;
				int value2 = getCharaLeaderSkillEffectValue (i);
				effectTotalValue [index] += value2;
				if (index >= (int)MapPassiveSkillType.JudgementIndividualStart) {
					index -= (int)MapPassiveSkillType.JudgementIndividualStart;
					effectIndividualValue [i, index] = value2;
				}
			}
			if (!fLoad) {
				// Skipped when loading, so that uses already spent stay spent.
				saveData.data.SpinInvalidCount = (byte)effectTotalValue [(int)MapPassiveSkillType.SpinInvalid];
			}
		}
		usedActiveSkill = null;
	}

	public void loadUsedSkillCount()
	{
		// Requires saveData to be set. Spent uses are the total minus the saved remainder, removed
		// from the per-character counters in party order until none are left. Example: total 3 and
		// saved 1 give 2 spent. If position 0 holds 1 special use and leader slot 1 holds 2,
		// position 0's special drops to 0, leader slot 1 drops to 1, and the loop stops.
		Log.i (" ====>>>> loadUsedSkillCount Spin:"+effectTotalValue[(int)MapPassiveSkillType.SpinInvalid]+"/"+saveData.data.SpinInvalidCount);
		int len = effectTotalValue [(int)MapPassiveSkillType.SpinInvalid] - saveData.data.SpinInvalidCount;
		for (int i = 0; i < SaveManager.PLAYER_UNIT_MAX; i++) {
			if (len <= 0) {
				break;
			}
			if (getEffectIndividualValue(i,MapPassiveSkillType.CountDownStart) <= 0) {
				continue;
			}
			// The return value is the part this character could not cover, carried over to the
			// next position.
			len = subEffectIndividualValue (i, MapPassiveSkillType.CountDownStart, len);
		}
	}

	private void release()
	{
		saveData = null;
	}

	public void addSpecialEffectSkillValue(int charaIndex, Sugoroku.Api.Db.Master.SkillTableEntity skill)
	{
		// Types below JudgementIndividualStart only add to the total. For the other types
		// charaIndex is not range-checked here. A second call for the same character and type adds
		// again to the total but replaces the per-character value.
		MapPassiveSkillType sType = MapSkillManager.convertServerToApp (skill);
		if (sType.Equals (MapPassiveSkillType.None)) {
			return;
		}

		int index = (int)sType;
		int value2 = skill.EffectValue1;
		effectTotalValue [index] += value2;
		if (index >= (int)MapPassiveSkillType.JudgementIndividualStart) {
			Log.i (" +++ ["+charaIndex+"/"+sType+"]:"+index+"("+(index-(int)MapPassiveSkillType.JudgementIndividualStart)+"/"+effectSpecialValue.Length+")");
			index -= (int)MapPassiveSkillType.JudgementIndividualStart;
			effectSpecialValue [charaIndex, index] = value2;
		}
	}

	public int getLeaderEffectIndividualValue(int index, MapPassiveSkillType sType)
	{
		// sType must be JudgementIndividualStart or later; an earlier type gives a negative column
		// and the array access throws. Out-of-range slots read as 0.
		if (effectIndividualValue == null) {
			return 0;
		}
		if (index < 0 || index >= SaveManager.LEADER_UNIT_MAX) {
			return 0;
		}
		int sIndex = (int)sType - (int)MapPassiveSkillType.JudgementIndividualStart;
		return effectIndividualValue [index, sIndex];
	}

	public int getEffectIndividualValue(int charaIndex, MapPassiveSkillType sType)
	{
		if (effectSpecialValue == null) {
			return 0;
		}
		if (charaIndex < 0 || charaIndex >= SaveManager.PLAYER_UNIT_MAX) {
			return 0;
		}
		// Party position 0 also counts leader slot 1, and position 5 counts leader slot 0; every
		// other position sees only its own special value. Example: position 0 with special 20 and
		// leader slot 1 with 30 returns 50.
		int value = 0;
		int sIndex = (int)sType - (int)MapPassiveSkillType.JudgementIndividualStart;
		if (charaIndex == 0) {
			value += getLeaderEffectIndividualValue (1, sType);
		} else if (charaIndex == 5) {
			value += getLeaderEffectIndividualValue (0, sType);
		}
		value += effectSpecialValue [charaIndex, sIndex];
		return value;
	}

	private int subLeaderEffectIndividualValue(int index, MapPassiveSkillType sType, int sub)
	{
		// Takes up to sub from the slot and returns what is left over. With 2 stored and sub 5,
		// the slot becomes 0 and 3 is returned; with 5 stored and sub 2, it becomes 3 and 0 is
		// returned. A slot already at 0 returns sub unchanged, and -1 means the slot was out of
		// range.
		if (effectIndividualValue == null) {
			return -1;
		}
		if (index < 0 || index >= SaveManager.LEADER_UNIT_MAX) {
			return -1;
		}
		int sIndex = (int)sType - (int)MapPassiveSkillType.JudgementIndividualStart;
		if (effectIndividualValue [index, sIndex] > 0) {
			effectIndividualValue [index, sIndex] -= sub;
			if (effectIndividualValue [index, sIndex] < 0) {
				sub = -effectIndividualValue [index, sIndex];
				effectIndividualValue [index, sIndex] = 0;
			} else {
				sub = 0;
			}
		}
		return sub;
	}

	private int subEffectIndividualValue(int charaIndex, MapPassiveSkillType sType, int sub)
	{
		if (effectSpecialValue == null) {
			return -1;
		}
		if (charaIndex < 0 || charaIndex >= SaveManager.PLAYER_UNIT_MAX) {
			return -1;
		}
		int sIndex = (int)sType - (int)MapPassiveSkillType.JudgementIndividualStart;
		if (effectSpecialValue [charaIndex, sIndex] > 0) {
			effectSpecialValue [charaIndex, sIndex] -= sub;
			if (effectSpecialValue [charaIndex, sIndex] < 0) {
				sub = -effectSpecialValue [charaIndex, sIndex];
				effectSpecialValue [charaIndex, sIndex] = 0;
			} else {
				sub = 0;
			}
		}
		// Only what this character's special value could not cover spills onto the linked leader
		// slot, using the same 0–1 and 5–0 pairing as getEffectIndividualValue.
		if (sub > 0) {
			if (charaIndex == 0) {
				sub = subLeaderEffectIndividualValue (1, sType, sub);
			} else if (charaIndex == 5) {
				sub = subLeaderEffectIndividualValue (0, sType, sub);
			}
		}
		return sub;	//１以上が返る場合は非対象で効果残存
	}

	public int getRoulettePlusCount()
	{
		return effectTotalValue[(int)MapPassiveSkillType.RoulettePlus];
	}


	//獲得EXP上昇　Activeスキルはクライアントで加算してから送信する仕様。基礎値ある超最大値分、加算してみる
	public int effectGetExp(int baseExp)
	{
		// Adds the flat bonus first, then applies the percentage and rounds up. Base 100 with a
		// flat 5 and a rate of 50 gives 105 × 1.5 = 157.5, returned as 158.
		Log.i ("Skill GetExp Value("+baseExp+")="+effectTotalValue[(int)MapPassiveSkillType.ExpGetUpValue]+", Rate = "+(1.0f + effectTotalValue[(int)MapPassiveSkillType.ExpGetUpRate]*0.01f));
		baseExp += effectTotalValue[(int)MapPassiveSkillType.ExpGetUpValue];
		return Mathf.CeilToInt (baseExp * (1.0f + effectTotalValue [(int)MapPassiveSkillType.ExpGetUpRate] * 0.01f));
	}

	//獲得メダル上昇
	public int effectGetMedal(int baseMedal)
	{
		// Same order as effectGetExp: flat medals first, then the percentage, rounded up.
		baseMedal += effectTotalValue[(int)MapPassiveSkillType.MedalGetUpValue];
		return Mathf.CeilToInt (baseMedal * (1.0f + effectTotalValue [(int)MapPassiveSkillType.MedalGetUpRate] * 0.01f));
	}

	//獲得ポイント上昇　I_EVENT_POINT
	public int effectGetEventPoint(int basePoint)
	{
		// Percentage only, with no flat part; base 7 at a rate of 50 gives 10.5, returned as 11.
		Log.i ("Skill GetEventPoint Value("+basePoint+") Rate = "+(1.0f + effectTotalValue[(int)MapPassiveSkillType.EpGetRateUp]*0.01f));
		return Mathf.CeilToInt (basePoint * (1.0f + effectTotalValue [(int)MapPassiveSkillType.EpGetRateUp] * 0.01f));
	}

	//宝箱ドロップ率up
	//srcRateは0～1
	public bool isHitTresureBox(float srcRate, bool fBattle)
	{
		// Battle drops use the DropGetUp values; other treasure uses the RareGetUp values.
		int index = (int)MapPassiveSkillType.RareGetUp;
		if (fBattle) {
			index = (int)MapPassiveSkillType.DropGetUp;
		}
		float rate = UnityEngine.Random.Range (0f, 1f);
		// Without any bonus of the chosen kind, the roll is compared with srcRate unchanged.
		if (effectTotalValue [index] <= 0) {
			if (rate < srcRate) {
				return true;
			}
			return false;
		}
		float value = 0f;
		// Per-character percentages, including the linked leader slots, are summed and scale
		// srcRate. Example: srcRate 0.2 with a sum of 50 hits when the roll is below 0.2 × 1.5 =
		// 0.3.
		for (int i = 0; i < SaveManager.PLAYER_UNIT_MAX; i++) {
			float value2 = getEffectIndividualValue (i, (MapPassiveSkillType)index) * 0.01f;
			if (value2 <= 0f) {
				continue;
			}
			value += value2;
		}
		if (rate < srcRate * (1.0f + value)) {
			return true;
		}
		return false;
	}

	//最大HPアップ
	public int effectUpHp(int baseHP)
	{
		// HP and attack take the summed percentage only, rounded up; base 81 at 10 gives about
		// 89.1, returned as 90.
		return Mathf.CeilToInt (baseHP * (1.0f + effectTotalValue [(int)MapPassiveSkillType.HpRateUp] * 0.01f));
	}

	//攻撃力アップ
	public int effectUpAtk(int baseAtk)
	{
		return Mathf.CeilToInt (baseAtk * (1.0f + effectTotalValue [(int)MapPassiveSkillType.AtkRateUp] * 0.01f));
	}

	//ガチャ無効
	public bool isSpinInvalid()
	{
		// Reads the remaining count in the save data, not the per-character counters; saveData
		// must be set.
		return saveData.data.SpinInvalidCount > 0;
	}

	public void effectSpinInvalid()
	{
		// Spending one use takes 1 from every position whose counter, including its linked leader
		// slot, is positive, then takes 1 from the saved count.
		if (isSpinInvalid ()) {
			for (int i = 0; i < SaveManager.PLAYER_UNIT_MAX; i++) {
				Log.i (" +++ effectSpinInvalid()===>>> ["+i+"]"+getEffectIndividualValue (i, MapPassiveSkillType.CountDownStart));
				if (getEffectIndividualValue (i, MapPassiveSkillType.CountDownStart) <= 0) {
					continue;
				}
				subEffectIndividualValue (i, MapPassiveSkillType.CountDownStart, 1);
			}
			saveData.data.SpinInvalidCount--;
		}
	}

	//毒無効
	public bool isPoisonInvalid()
	{
		// Index JudgementIndividualStart is the PoisonInvalid slot. Each character with a positive
		// value gets its own roll. Random.Range(0, 100) yields 0–99, so a value of 30 succeeds 30
		// times in 100, and the first success returns true.
		if (effectTotalValue [(int)MapPassiveSkillType.JudgementIndividualStart] <= 0) {
			return false;
		}
		for (int i = 0; i < SaveManager.PLAYER_UNIT_MAX; i++) {
			int value = getEffectIndividualValue (i, MapPassiveSkillType.JudgementIndividualStart);
			if (value <= 0) {
				continue;
			}
			//毒無効	処理結果値なので、値はセットしない
			if (UnityEngine.Random.Range (0, 100) < value) {
				return true;
			}
		}
		return false;
	}

	public MapEvent effectRecoverAfterBattle()
	{
		// Returns null when no after-battle recovery is held; otherwise returns a recovery event
		// carrying the summed amount.
		int value = effectTotalValue [(int)MapPassiveSkillType.RecoverAfterBattle];
		if (value <= 0) {
			return null;
		}
		return MapEvent.skillEffectForRecoverHP(value);
	}

	public void effectRecoverWalking(MapPlayerStatusData statusData, int massCnt)
	{
		if (statusData == null) {
			return;
		}
		if (massCnt <= 0) {
			return;
		}
		// Recovery scales with the masses walked: 5 per mass over 3 masses restores 15.
		int rValue = effectTotalValue [(int)MapPassiveSkillType.RecoverWalking] * massCnt;
		if (rValue <= 0) {
			return;
		}
		statusData.revival (rValue);
	}

	public int getPartyPossessionSkillNum()
	{
		// Counts the leader slots whose skill converts to a known passive type.
		int num = 0;
		for (int i = 0; i < SaveManager.LEADER_UNIT_MAX; i++) {
			MapPassiveSkillType sType = getCharaLeaderSkillType (i);
			if (sType.Equals (MapPassiveSkillType.None)) {
				continue;
			}
			num++;
		}
		return num;
	}

	//全スキルの名称、効果発動回数取得
	public bool getPossessionSkillInfo(int idx, out string[] names, out string[] helps, out int[] counts)
	{
		// The outputs stay null when false is returned. Otherwise each array has one element: the
		// name, the description with {0} filled by the effect value, and the count. The count is
		// the leader slot's remaining uses for SpinInvalid, or -1 for types that are not counted
		// down.
		names = null;
		helps = null;
		counts = null;
		if (idx < 0 || idx >= SaveManager.LEADER_UNIT_MAX) {
			return false;
		}
		MapPassiveSkillType sType = getCharaLeaderSkillType (idx);
		if (sType.Equals (MapPassiveSkillType.None)) {
			return false;
		}
		names = new string[1];
		helps = new string[1];
		counts = new int[1]; 
		names [0] = getCharaLeaderSkillName (idx);
		helps [0] = string.Format(getCharaLeaderSkillEffectHelp (idx), getCharaLeaderSkillEffectValue (idx));
		if ((int)sType >= (int)MapPassiveSkillType.CountDownStart) {
			counts [0] = getLeaderEffectIndividualValue (idx, sType);
		} else {
			counts [0] = -1;
		}
		return true;
	}

	public string getCharaLeaderSkillName(int charaIdx)
	{
		if (charaIdx < 0 || charaIdx >= SaveManager.LEADER_UNIT_MAX) {
			return string.Empty;
		}
		if (saveData == null) {
			return string.Empty;
		}
		if (saveData.data.LeaderSkill == null) {
			return string.Empty;
		}
		if (saveData.data.LeaderSkill [charaIdx] == null) {
			return string.Empty;
		}
		return saveData.data.LeaderSkill [charaIdx].Name;
	}

	public string getCharaLeaderSkillEffectHelp(int charaIdx)
	{
		if (charaIdx < 0 || charaIdx >= SaveManager.LEADER_UNIT_MAX) {
			return string.Empty;
		}
		if (saveData == null) {
			return string.Empty;
		}
		if (saveData.data.LeaderSkill == null) {
			return string.Empty;
		}
		if (saveData.data.LeaderSkill [charaIdx] == null) {
			return string.Empty;
		}
		return saveData.data.LeaderSkill [charaIdx].Description;
	}
	/// <summary>
	/// Any missing link (slot out of range, no save data, no skill list or an empty slot) yields 0,
	/// matching the empty string and None returned by the neighbouring lookups.
	/// </summary>
	private int getCharaLeaderSkillEffectValue(int charaIdx)
	{
		if (charaIdx < 0 || charaIdx >= SaveManager.LEADER_UNIT_MAX) {
			return 0;
		}
		if (saveData == null) {
			return 0;
		}
		if (saveData.data.LeaderSkill == null) {
			return 0;
		}
		if (saveData.data.LeaderSkill [charaIdx] == null) {
			return 0;
		}
		return saveData.data.LeaderSkill [charaIdx].EffectValue1;
	}

	public MapPassiveSkillType getCharaLeaderSkillType(int charaIdx)
	{
		if (charaIdx < 0 || charaIdx >= SaveManager.LEADER_UNIT_MAX) {
			return MapPassiveSkillType.None;
		}
		if (saveData == null) {
			return MapPassiveSkillType.None;
		}
		if (saveData.data.LeaderSkill == null) {
			return MapPassiveSkillType.None;
		}
		if (saveData.data.LeaderSkill [charaIdx] == null) {
			return MapPassiveSkillType.None;
		}
		return MapSkillManager.convertServerToApp (saveData.data.LeaderSkill [charaIdx]);
	}

	public static MapPassiveSkillType convertServerToApp(Sugoroku.Api.Db.Master.SkillTableEntity sSkill)
	{
		// ExpGetUp and MedalGetUp become the flat kind when EffectValue2 is 0 and the rate kind
		// otherwise. SpinInvalid and PoisonInvalid map to CountDownStart and
		// JudgementIndividualStart, which share their values. Unknown codes and null give None.
		if (sSkill == null) {
			return MapPassiveSkillType.None;
		}
		switch (sSkill.Type) {
		case (int)ServerMapPassiveSkillType.RoulettePlus:
			return MapPassiveSkillType.RoulettePlus;
		case (int)ServerMapPassiveSkillType.ExpGetUp:
			if (sSkill.EffectValue2 == 0) {
				return MapPassiveSkillType.ExpGetUpValue;
			}
			return MapPassiveSkillType.ExpGetUpRate;
		case (int)ServerMapPassiveSkillType.MedalGetUp:
			if (sSkill.EffectValue2 == 0) {
				return MapPassiveSkillType.MedalGetUpValue;
			}
			return MapPassiveSkillType.MedalGetUpRate;
		case (int)ServerMapPassiveSkillType.RareGetUp:
			return MapPassiveSkillType.RareGetUp;
		case (int)ServerMapPassiveSkillType.DropGetUp:
			return MapPassiveSkillType.DropGetUp;
		case (int)ServerMapPassiveSkillType.HpRateUp:
			return MapPassiveSkillType.HpRateUp;
		case (int)ServerMapPassiveSkillType.AtkRateUp:
			return MapPassiveSkillType.AtkRateUp;
		case (int)ServerMapPassiveSkillType.SpinInvalid:
			return MapPassiveSkillType.CountDownStart;
		case (int)ServerMapPassiveSkillType.PoisonInvalid:
			return MapPassiveSkillType.JudgementIndividualStart;
		case (int)ServerMapPassiveSkillType.RecoverAfterBattle:
			return MapPassiveSkillType.RecoverAfterBattle;
		case (int)ServerMapPassiveSkillType.RecoverWalking:
			return MapPassiveSkillType.RecoverWalking;
		case (int)ServerMapPassiveSkillType.EpGetUp:
			return MapPassiveSkillType.EpGetRateUp;
		case (int)ServerMapPassiveSkillType.ReduceTurn:
			return MapPassiveSkillType.ReduceTurn;
		}
		return MapPassiveSkillType.None;
	}

	private MapActiveSkillType convertServerToAppActiveSkill(int charaIndex)
	{
		if (charaIndex < 0 || charaIndex >= SaveManager.PLAYER_UNIT_MAX) {
			return MapActiveSkillType.None;
		}
		if (saveData == null) {
			return MapActiveSkillType.None;
		}
		if (saveData.data.SugorokuSkill == null) {
			return MapActiveSkillType.None;
		}
		if (saveData.data.SugorokuSkill [charaIndex] == null) {
			return MapActiveSkillType.None;
		}
		// Only four server codes have a mapping; DoubleValue, RoulettePlus, CancellMassEffect and
		// ChangeMass fall through to None.
		switch((ServerMapActiveSkillType)saveData.data.SugorokuSkill[charaIndex].Type)
		{
		case ServerMapActiveSkillType.RemainWalk:
			return MapActiveSkillType.RemainWalk;
		case ServerMapActiveSkillType.ReMassEffect:
			return MapActiveSkillType.ReMassEffect;
		case ServerMapActiveSkillType.OperateValue:
			return MapActiveSkillType.OperateValue;
		case ServerMapActiveSkillType.Dejavu:
			return MapActiveSkillType.Dejavu;
		}
		return MapActiveSkillType.None;
	}

	public bool isActiveSkillLockedStage()
	{
		// A jackpot stage is checked first, then a SpecialRule of 1 in the save data.
		MapManager mMgr = MapManager.getInstance ();
		if (mMgr != null && mMgr.isJackPotStage()) {
			return true;
		}
		if (saveData != null) {
			return saveData.data.SpecialRule == 1;
		}
		return false;
	}

	public string getActiveSkillLockedText()
	{
		// Follows the same order as isActiveSkillLockedStage and returns null when no lock
		// applies.
		MapManager mMgr = MapManager.getInstance ();
		if (mMgr != null && mMgr.isJackPotStage()) {
			return "ボーナスステージでは\nスキルを発動する事ができません";
		}
		if (saveData != null && saveData.data.SpecialRule == 1) {
			return "このステージでは\nスキルを発動する事ができません";
		}
		return null;
	}

	public bool isEnableActiveSkill(int charaIndex)
	{
		// Checks the position range, the lock flag, the stage lock, and then the mapped type.
		// ReMassEffect also needs the current mass's event to be eligible, and Dejavu needs a
		// nonzero DejavuValue in the saved active skill data.
		if (charaIndex < 0 || charaIndex >= SaveManager.PLAYER_UNIT_MAX) {
			return false;
		}

		if (fLockActiveSkill) {
			return false;
		}

		if(isActiveSkillLockedStage()){
			return false;
		}

		MapActiveSkillType sType = convertServerToAppActiveSkill (charaIndex);
		if (sType == MapActiveSkillType.None) {
			return false;
		}
		if (sType == MapActiveSkillType.ReMassEffect && (!isReEffectTargetEvent (MapManager.getInstance ().getNowMass()))) {
			return false;
		}
		if (sType == MapActiveSkillType.Dejavu && saveData.data.ActiveSkill.DejavuValue == 0) {
			return false;
		}
		return true;
	}

	public bool isReEffectTargetEvent(MapMassStatus mass)
	{
		// A mass without an event is not eligible either.
		if(mass == null){
			return false;
		}
		MapEvent mEvent = mass.getEvent ();
		if (mEvent == null) {
			return false;
		}
		foreach (MapEventDefine.MapEventType rmET in reEffectRemoveEvent) {
			if (mEvent.eventType == rmET) {
				return false;
			}
		}
		return true;
	}

	public MapActiveSkillType setUsedActiveSkill(int charaIndex)
	{
		// Clears the previous choice first, so an out-of-range position leaves it null and returns
		// None. In the tutorial, the character's saved skill is rewritten to RemainWalk with
		// effect value 1 before it is recorded.
		usedActiveSkill = null;
		if (charaIndex >= 0 && charaIndex < SaveManager.PLAYER_UNIT_MAX) {
			if(saveData != null){
				if(GlobalTutorial.IsTutorial && SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SugorokuSkill[charaIndex] != null)
				{
					SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SugorokuSkill[charaIndex].Type = (int)ServerMapActiveSkillType.RemainWalk;
					SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SugorokuSkill[charaIndex].EffectValue1 = 1;
				}

				usedActiveSkill = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SugorokuSkill [charaIndex];
			}				
		}
		return convertServerToAppActiveSkill (charaIndex);
	}
}
