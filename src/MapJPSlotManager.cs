/*
 * Runs the jackpot slot on the map as a per-frame state machine: start() queues the appear
 * animation, then the item reel (leftmost) and the rate reel (second) spin, stop on lottery
 * results, and the machine halts in Status.Stop. The static slot type and its probability table
 * are set before the manager wakes, and Awake falls back to the GJP type if none was set. Each
 * step is a method that returns the step to run on the next frame, and cutin effects decide when
 * each reel is told to stop. Results go into the save data as soon as they are drawn, and a tap
 * during spinning skips straight to both reels stopping.
 */
using UnityEngine;

/// <summary>
/// ジャックポットスロットマネージャー
/// </summary>
public class MapJPSlotManager : SingletonMonoBehaviour<MapJPSlotManager> {

	// 左リールを止めるディレイ
	private const float STOP_LEFT_REEL_DELAY		= 0.0f;
	// 左リールを止めるディレイ(リーチ略はもっと短く)
	private const float STOP_LEFT_REEL_NOCUT_DELAY = 1.0f;
	// 右リールを止めるディレイ
	private const float STOP_RIGHT_REEL_DELAY		= 1.2f;

	//===============================================================================================
	// 外部設定用ステータス定数
	//===============================================================================================
	public enum JPSlotType : int{
		/// <summary>
		/// NONE marks that no type has been set; Awake checks for it and OnDestroy of the singleton
		/// restores it.
		/// </summary>
		NONE = -1,

		BLANK = 0,		// お花畑
		GJP,			// ジャックポットスロット
		EXJP,			// 未実装
		ULTRA,			// ウルトラスロット
		Max,
	}
	/// <summary>
	/// Static, so it can be set before the scene object exists and read through getSlotType; it
	/// keeps its value until the singleton instance is destroyed.
	/// </summary>
	private static JPSlotType	slotType	= JPSlotType.NONE;
	// 外部設定用ステータス設定

	// 一度しかできない前提で行きます
	public static void setSlotType(JPSlotType _type, int itemId, int baseId) {
		// The jackpot probability table is initialised here, so the item and base ids chosen by
		// the caller drive every later lottery of this slot.
		MapSlotProbabilityManager probability = MapSlotProbabilityManager.getInstance(MapSlotProbabilityManager.SlotType.JackPot);
		probability.initializeProbabilityTable(itemId, baseId);
		slotType = _type;
	}
	// 外部設定用ステータス取得
	public static JPSlotType getSlotType() {
		return slotType;
	}

	//===============================================================================================
	// 初期化処理
	//===============================================================================================
	void Awake () {
		// A second instance destroys its whole GameObject and skips the rest of the setup, so only
		// the singleton owns the reels and the static state.
		if(this != SingletonMonoBehaviour<MapJPSlotManager>.Instance) {
			Destroy(this.gameObject);
			return;
		}

		MapResPath.create();

		if(slotType == JPSlotType.NONE) {
			// Fallback when no caller chose a type: GJP, with item id 3 and base id -1 passed to
			// the probability table.
			setSlotType(JPSlotType.GJP, 3, -1);
		}
		Log.i("slotType=" + slotType);

		// ブランクだったらアイコンはないよ
		if(slotType != JPSlotType.BLANK) {
			reels = new System.Collections.Generic.List<MapReel>();
			if(reels != null) {
				// Child reels are collected and then sorted left to right, so index 0 is the item
				// reel and index 1 the rate reel.
				reels.AddRange(transform.gameObject.GetComponentsInChildren<MapReel>());
				// With no child reels the list becomes null, which every later step treats as the
				// form without reels: results are drawn without spinning anything.
				if(reels.Count <= 0) {
					reels.Clear();
					reels = null;
				}else {
					reels.Sort(sortReelByPosition);
				}
			}

			// The sprite arrays are static and loaded only when missing; OnDestroy clears them, so
			// the next instance loads them again.
			if(slotItemReelSprites == null || slotRotateReelSprite == null) {
				slotItemReelSprites  = MapReelData.getItemSlotReelSprites("ItemSlot");
				if(slotItemReelSprites != null) {
					// The sprite at index Rotation is shown while a reel spins; this relies on the
					// sprites being sorted so that array index equals icon value.
					slotRotateReelSprite = slotItemReelSprites[(int)MapReelData.IconType.Rotation];		// 回転用のアイテム
				}
			}
		}

		effects = new System.Collections.Generic.List<MapSlotAnimeBase>();
		if(effects != null) {
			effects.AddRange(transform.gameObject.GetComponentsInChildren<MapSlotAnimeBase>());
			foreach(MapSlotAnimeBase e in effects) {
				if(e == null) {
					continue;
				}
				// Each effect gets the slot type as an int to pick its matching image.
				e.changeImage((int)slotType);
			}
		}

		// Forced values start as nothing forced: NoData for the item and 0 for base and rate,
		// which setLottelyItem and setLottelyRate both ignore.
		itemGetEffect			= null;
		forcedItem				= MapReelData.IconType.NoData;
		forcedBaseValue			= 0;
		forcedRateValue			= 0;

		fSkip					= false;

		execFunc	 			= null;
		status					= Status.None;
	}
	protected override void OnDestroy () {
		// Duplicates leave the shared static state alone.
		if(this != SingletonMonoBehaviour<MapJPSlotManager>.Instance) {
			base.OnDestroy();
			return;
		}
		if(reels != null) {
			int max = reels.Count;
			for(int i = max-1; i >= 0; --i) {
				reels.RemoveAt(i);
			}
			reels = null;
		}

		// Resetting the static type means the next slot must be configured again, or it falls back
		// to GJP in Awake.
		slotType					= JPSlotType.NONE;
		slotItemReelSprites			= null;
		slotRotateReelSprite		= null;

		// カットインを削除
		MapSlotCutinEffect.cutinDelete();

		base.OnDestroy();
	}

	void Start () {
		if(reels != null) {
			Vector2 uiScreenSize = MapUIViewPoint.getUIScreenSize();

			// A collider sized to the whole UI screen catches taps anywhere so they reach OnClick
			// for skipping; the UIWidget keeps the collider at the widget size.
			bCollider = gameObject.AddComponent<BoxCollider>();
			UIWidget widget = gameObject.AddComponent<UIWidget>();
			widget.autoResizeBoxCollider = true;
			widget.width = Mathf.CeilToInt(uiScreenSize.x);
			widget.height = Mathf.CeilToInt(uiScreenSize.y);


			// Every reel gets the shared icons and a 0.1 second spin cycle, and setAuto(true)
			// hides each reel's own button.
			int max = reels.Count;
			for(int i = 0; i < max; ++i) {
				reels[i].setReelIcon(slotItemReelSprites, slotRotateReelSprite);
				reels[i].changeRotateTime(0.1f);
				reels[i].setAuto(true);
			}
		}
	}

	/// <summary>
	/// Orders reels left to right; the x difference is scaled by 100 and truncated, so reels less
	/// than 0.01 apart compare as equal, for example 0.004 * 100 = 0.4 becomes 0.
	/// </summary>
	private int sortReelByPosition(MapReel c1, MapReel c2) {
		return (int)((c1.gameObject.transform.localPosition.x - c2.gameObject.transform.localPosition.x) * 100);
	}


	//===============================================================================================
	// 毎フレーム動きます
	//===============================================================================================
	public delegate JPSlotExecuteFunction JPSlotExecuteFunction();
	/// <summary>
	/// Current step of the state machine; null means idle, which is also what start() requires
	/// before beginning a new run.
	/// </summary>
	private JPSlotExecuteFunction execFunc;

	void Update() {
		if(execFunc == null) {
			return;
		}
		// Each step returns the next step, itself to keep waiting, or null to stop running.
		execFunc = execFunc();
	}

	//=================================================
	// 出現処理
	//=================================================
	private JPSlotExecuteFunction execSlotAppearStart() {
		// Starts the appear animation on every effect; waiting happens from the next frame on.
		if(effects != null) {
			foreach(MapSlotAnimeBase anime in effects) {
				if(anime == null) {
					continue;
				}
				anime.playAppear();
			}
		}
		status = Status.Appear;

		return execSlotAppear;
	}
	private JPSlotExecuteFunction execSlotAppear() {
		if(effects != null) {
			foreach(MapSlotAnimeBase anime in effects) {
				if(anime == null) {
					continue;
				}
				// Waits while any effect is still animating; all must finish before the reels
				// start.
				if(anime.isPlayingAnime()) {
					return execSlotAppear;
				}
			}
		}

		status = Status.RoleInit;

		return execSlotStart;
	}
	//=================================================
	// 退場処理
	//=================================================
	private JPSlotExecuteFunction execSlotDisAppear() {
		// Runs one frame after close(); destroying the object also runs OnDestroy, which resets
		// the static slot state.
		status = MapJPSlotManager.Status.None;
		Destroy(gameObject);
		return null;
	}



	//=================================================
	//	回転処理
	//=================================================
	private JPSlotExecuteFunction execSlotStart() {
		// The item is drawn before the reels start, so the cutin chosen in setLottelyItem can play
		// during the spin.
		setLottelyItem();

		if(reels != null) {
			//回転スタート
			foreach(MapReel reel in reels) {
				if(reel == null) {
					continue;
				}
				reel.start();
			}

			// Role is the only status in which a tap can skip.
			status = Status.Role;

			// カットインを再生
			if(MapSlotCutinEffect.cutinPlay(false, 0.5f)) {
				// When a cutin plays, the left reel is stopped only after it ends; otherwise the
				// left reel is told to stop right away, with STOP_LEFT_REEL_NOCUT_DELAY seconds of
				// delay.
				return execDefaultCutin;
			}else {
				stopReel(0, winningId, STOP_LEFT_REEL_NOCUT_DELAY);
				return execWaitStopItemReel;
			}
		}else {
			// Without reels nothing spins, and the wait step passes straight on to the rate step.
			status = Status.Role;
			return execWaitStopItemReel;
		}
	}

	//=================================================
	//	カットイン処理（リーチなしで止まる余韻）
	//=================================================
	private void setLottelyItem() {
		// start() resets winningId to -2, so a value of 0 or more means the item was already drawn
		// this run; this keeps OnClick and execSlotStart from drawing twice.
		if(winningId >= 0) {
			return;
		}

		MapReelData.IconType item = forcedItem;
		// A forced item applies to one draw only and is cleared as soon as it is read, even when
		// there are no reels.
		forcedItem = MapReelData.IconType.NoData;
		if(reels == null) {
			// Without reels the item is always ErrorItem.
			winningId = (int)MapReelData.IconType.ErrorItem;
		}else {
			// 設定済みなら登録優先
			if(item != MapReelData.IconType.NoData) {
				// An item from setForcedItem takes priority over the lottery.
				winningId = (int)item;
			}else {
				winningId = MapSlotProbabilityManager.getInstance(MapSlotProbabilityManager.SlotType.JackPot).lottelyItem(false);
			}
			// A negative lottery result, or a forced None, falls back to ErrorItem.
			if(winningId < 0) {
				winningId = (int)MapReelData.IconType.ErrorItem;
			}

			// The cutin lottery gets 2 for GJP and 3 for any other slot type, together with the
			// drawn item.
			MapSlotCutinEffect.lottelyCutin(slotType == JPSlotType.GJP ? 2 : 3, (MapReelData.IconType)winningId);
		}

		// 結果を登録する
		if(MapGameControll.Instance != null) {
			// The hit item is stored in the temporary sugoroku save data and the map status is
			// saved, only when a MapGameControll instance exists.
			SaveManager.Instance.sugorokudata.data.TempSugoroku.HitReelId = winningId;
			MapGameControll.Instance.saveMapStatus();
		}
	}
	private JPSlotExecuteFunction execDefaultCutin() {
		// カットーインが終わったら次に進む
		if(MapSlotCutinEffect.isCutinPlaying()) {
			return execDefaultCutin;
		}
		// After a cutin the left reel stops with STOP_LEFT_REEL_DELAY, 0 seconds.
		stopReel(0, winningId, STOP_LEFT_REEL_DELAY);
		return execWaitStopItemReel;
	}

	//=================================================
	//	回転リール止まり待ち処理
	//=================================================
	private JPSlotExecuteFunction execWaitStopItemReel() {
		// Called on every frame of this wait; setLottelyRate returns at once after the first call
		// has set both values.
		setLottelyRate();

		if(reels != null) {
			if(reels[0] == null) {
				return null;
			}

			// Reel 0 counts as stopped once its tween has been destroyed at the end of its stop.
			if(!reels[0].isStop()) {
				return execWaitStopItemReel;
			}

			// The reach cutin starts as soon as the item reel stops, and the rate reel is not told
			// to stop until it ends.
			MapSlotCutinEffect.cutinPlay(true, 0);
			return execReachCutin;
		}else {
			return execWaitStopRateReel;
		}
	}
	private void setLottelyRate() {
		// Both ids start at -1 from start(), so this returns early only once both are drawn.
		if(baseValueId >= 0 && rateValueId >= 0) {
			return;
		}

		MapSlotProbabilityManager probability = MapSlotProbabilityManager.getInstance(MapSlotProbabilityManager.SlotType.JackPot);
		if(probability == null) {
			// Without a probability manager both ids are fixed at 1.
			baseValueId = 1;
			rateValueId = 1;
			return;
		}

		// 設定済みなら登録優先
		if(forcedBaseValue > 0) {
			baseValueId		= forcedBaseValue;
			forcedBaseValue = 0;
		}
		if(forcedRateValue > 0) {
			rateValueId		= forcedRateValue;
			forcedRateValue = 0;
		}

		// With reels the base comes from the drawn item and the rate is a lottery for that item; a
		// forced rate of 5, for example, skips the lottery and the rate reel stops on 5.
		if(reels != null) {
			if(baseValueId < 0) {
				baseValueId = probability.getEffectValue(winningId);
			}
			if(rateValueId < 0) {
				rateValueId = probability.lottelyValue(winningId);
			}
		}else {
			// スロット形態になっていない場合は1で確定
			if(baseValueId < 0) {
				// Without reels the base is the table's item base count and the rate is 1, so
				// getItemNum yields that base count.
				baseValueId = probability.itemBaseCountId;
			}
			if(rateValueId < 0) {
				rateValueId = 1;
			}
		}

		// 結果を登録する
		if(MapGameControll.Instance != null) {
			// Both values are saved together once they are settled.
			SaveManager.Instance.sugorokudata.data.TempSugoroku.HitBaseId = baseValueId;
			SaveManager.Instance.sugorokudata.data.TempSugoroku.HitRateId = rateValueId;
			MapGameControll.Instance.saveMapStatus();
		}
	}

	//=================================================
	//	カットイン処理（リーチ）
	//=================================================
	private JPSlotExecuteFunction execReachCutin() {
		// カットーインが終わったら次に進む
		if(MapSlotCutinEffect.isCutinPlaying()) {
			return execReachCutin;
		}
		// The rate reel stops on rateValueId itself, not on an icon index, after
		// STOP_RIGHT_REEL_DELAY seconds.
		stopReel(1, rateValueId, STOP_RIGHT_REEL_DELAY);
		return execWaitStopRateReel;
	}

	//=================================================
	//	回転リール止まり待ち処理
	//=================================================
	private JPSlotExecuteFunction execWaitStopRateReel() {
		// Reel 1 is the rate reel; the run is not finished until it has stopped and the stop sound
		// shared by all reels has ended.
		if(reels != null) {
			if(reels[1] == null) {
				return null;
			}
			if(!reels[1].isStop()) {
				return execWaitStopRateReel;
			}

			if(MapReel.isPlayingStopSE()) {
				return execWaitStopRateReel;
			}
		}

		if(reels != null) {
			// Fades the back layer in at once, duration 0 at full alpha, only in the form with
			// reels.
			MapUIFadeManager.Instance.setMaxAlpha(1.0f);
			MapUIFadeManager.Instance.fadeIn(0.0f, MapUIFadeManager.FadeRenderLayer.Back);
		}

		// Stop is what isStop() reports to callers waiting for the result.
		status = Status.Stop;

		// Disabling the full-screen collider ends tap skipping.
		if(bCollider != null) {
			bCollider.enabled = false;
		}


		// Returning null idles the machine until close() or start() sets a new step.
		return null;
	}

	//=================================================
	// リールを止める
	//=================================================
	public void stopReel(int index, int stopId, float delayTime = 0.5f) {
		// Ignored when there are no reels, the index is out of range, the slot is null or the reel
		// is already stopped; a reel that was never started also counts as stopped.
		if(reels == null) {
			return;
		}
		if(index < 0 || index >= reels.Count) {
			return;
		}
		MapReel reel = reels[index];
		if(reel == null) {
			return;
		}
		if(reel.isStop()) {
			return;
		}

		// 変な値が来た場合はしょうがないから0にセットしちゃいます
		if(stopId < 0) {
			// Negative ids become 0.
			stopId = 0;
		}

		// The reel stores the target and starts a timer; after delayTime seconds it stops at the
		// end of its current spin cycle, so the visible stop can come up to one cycle later.
		reel.setReelStopSE(SoundDefine.SE.TresureSlotStop);
		reel.setIconId(stopId);
		reel.setStopTime(delayTime);
	}


	//===============================================================================================
	// ゲット情報の取得
	//===============================================================================================
	// アイテム取得
	public MapReelData.IconType getItemType() {
		// Before the item is drawn winningId is negative and TresureBoxBlack is returned.
		if(winningId < 0) {
			return MapReelData.IconType.TresureBoxBlack;
		}
		return (MapReelData.IconType)winningId;
	}
	// アイテム量を取得
	public int getItemNum() {
		// Missing values default to base 1 and rate 100 and are written back into the fields.
		if(baseValueId < 0) {
			baseValueId = 1;
		}
		if(rateValueId < 0) {
			rateValueId = 100;
		}

		// For example base 5 and rate 3 give 15; both are ints, so the floor changes nothing.
		return Mathf.FloorToInt(baseValueId * rateValueId);
	}
	// このクラスが止まりきっているか
	public bool isStop() {
		return status == Status.Stop;
	}


	//===============================================================================================
	// スロットスタート
	//===============================================================================================
	public void start () {
		// Ignored while any step is set, which includes the frame after close().
		if(execFunc != null) {
			return;
		}

		fSkip			= false;
		// Resets the results to their not-drawn markers, -2 for the item and -1 for base and rate;
		// forced values set earlier are kept.
		winningId		= -2;
		baseValueId		= -1;
		rateValueId		= -1;

		// The first step runs on the next Update.
		execFunc = execSlotAppearStart;
	}

	//===============================================================================================
	// スロットクローズ
	//===============================================================================================
	public void close () {
		// Starts the get-item effect's disappear and drops the reference.
		if(itemGetEffect != null) {
			itemGetEffect.startDisAppear();
			itemGetEffect = null;
		}

		status = Status.DisAppear;
		// Replaces any running step; the object is destroyed on the next Update.
		execFunc = execSlotDisAppear;
	}

	//=================================================
	// 強制値設定
	//=================================================
	public void setForcedItem(int[] forces) {
		if(forces == null) {
			return;
		}
		// The array needs at least three entries, read as item id, base value and rate value;
		// further entries are ignored.
		if(forces.Length < 3) {
			return;
		}
		forcedItem 		= (MapReelData.IconType)forces[0];
		forcedBaseValue	= forces[1];
		forcedRateValue	= forces[2];
	}

	//=================================================
	// ゲットエフェクトのスタート
	//=================================================
	public void playGetItemEffect(int itemValue) {
		// Only one get-item effect at a time; further calls do nothing until close() clears it.
		if(itemGetEffect != null) {
			return;
		}

		MapReelData.IconType iconType = getItemType();
		// The icon comes from getItemType, so before a draw it is TresureBoxBlack; whether the
		// slot is BLANK is passed on to the effect.
		itemGetEffect = MapJpSlotAnimeGetItem.createInstance(itemValue, iconType,
			slotType == JPSlotType.BLANK);
		if(itemGetEffect != null) {
			// Parented to this slot so it moves with it.
			MyUtils.setRelationShip(gameObject.transform, itemGetEffect.gameObject.transform, true);
			Vector3 pos = itemGetEffect.gameObject.transform.localPosition;
			Vector3 rot = itemGetEffect.gameObject.transform.localEulerAngles;
			// BLANK places the effect 50 up; other types place it at (57, -75) tilted 15 degrees.
			if(slotType == JPSlotType.BLANK) {
				pos.y = 50f;
			}else {
				pos.x = 57f;
				pos.y = -75f;
				rot.z = 15f;
			}
			itemGetEffect.gameObject.transform.localPosition	 = pos;
			itemGetEffect.gameObject.transform.localEulerAngles	 = rot;

		}
	}
	public bool isPlayGetItemEffect() {
		if(itemGetEffect == null) {
			return false;
		}
		return itemGetEffect.isPlayingAnime();
	}

	//================================================
	// スキップ処理
	//================================================
	public void OnClick() {
		// Skipping needs reels; taps in the form without reels do nothing.
		if(reels == null) {
			return;
		}

		// 2回はダメ
		if(fSkip || status != Status.Role) {
			// Allowed only while spinning and only once per run; start() clears fSkip.
			return;
		}

		// ジャックポットスロットのカットイン削除
		MapSlotCutinEffect.cutinDelete();

		// Both results are drawn now if they were not yet, then both reels are told to stop with
		// no delay.
		setLottelyItem();
		setLottelyRate();
		stopReel(0, winningId, 0f);
		stopReel(1, rateValueId, 0f);

		// Jumps past the item reel wait and the reach cutin.
		execFunc = execWaitStopRateReel;
		fSkip = true;
	}



	//================================================
	//================================================
	public bool fSkip;

	/// <summary>
	/// Order follows one run: None, Appear, RoleInit, Role, Stop, and DisAppear after close().
	/// </summary>
	protected enum Status : byte {
		None = 0,
		Appear,
		RoleInit,
		Role,
		Stop,
		DisAppear
	}
	private enum ReelType : byte {
		ITEM = 0,
		RATE,
	}

	/// <summary>
	/// -2 means not drawn; values of 0 or more are IconType values.
	/// </summary>
	private int winningId= -2;		// アイテム抽選IDを格納（リールがない場合はそのまま入る）
	/// <summary>
	/// Base and rate use -1 as not drawn; getItemNum multiplies them.
	/// </summary>
	private int baseValueId = -1;	// 基礎値IDを格納（リールがない場合は無視して良い）
	private int rateValueId = -1;	// 倍率IDを格納（リールがない場合はそのまま入る）

	private MapJPSlotManager.Status	status;			// 現在のステータス

	/// <summary>
	/// Sorted left to right; null when the slot has no reels.
	/// </summary>
	private System.Collections.Generic.List<MapReel>		reels;			// リール
	private System.Collections.Generic.List<MapSlotAnimeBase>	effects;		// エフェクト
	private MapJpSlotAnimeGetItem	itemGetEffect;	// ゲット表示演出

	// リールスロット用アイコン取得
	private static Sprite[]	slotItemReelSprites;
	/// <summary>
	/// Shared by all instances; loaded in Awake and cleared in OnDestroy of the singleton.
	/// </summary>
	private static Sprite	slotRotateReelSprite;

	// 強制入力
	private MapReelData.IconType	forcedItem;			// 強制アイテム
	private int						forcedBaseValue;	// 強制基礎値
	private int						forcedRateValue;	// 強制倍率

	// カメラタッチ用
	private BoxCollider			bCollider;
}
