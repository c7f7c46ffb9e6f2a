/*
 * Drives one vertical slot reel built from NGUI sprites: a center icon with hidden icons above and
 * below it, all parented to the center so one tween moves them together. Spinning repeats a short
 * position tween that scrolls the strip and snaps it back, stepping the selected icon each time. A
 * stop request sets a flag, and the next finished cycle shows the target icon or number, plays the
 * stop sound through a player shared by all reels and destroys the tween, which is what isStop
 * checks. Awake builds the reel, setReelIcon fills it, start spins it, and setStopTime or stop
 * ends the spin.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MapReel : MonoBehaviour {
	// 中央リールスロットの名前
	private const string CENTER_SLOT_NAME = "CenterSlot";
	// 上側リールスロットの名前
	private const string UP_SLOT_NAME = "UpSlot";
	// 下側リールスロットの名前
	private const string DOWN_SLOT_NAME = "DownSlot";

	/// <summary>
	/// Shared by all reels: createReel makes REEL_VIEW_SIZE + 2 icons, at least 3, and setReelIcon
	/// sizes and spaces them by REEL_SIZE.
	/// </summary>
	public static int	REEL_VIEW_SIZE	= 1;	// [デフォルト値]
	public static int	REEL_DEPTH		= 5;	// [デフォルト値]
	public static int	REEL_SIZE		= 128;	// [デフォルト値]

	//================================================
	// リール停止中かどうか
	//================================================
	private static SoundPlayer stopSEPlayer;

	/// <summary>
	/// Reports on the shared stop sound player, so a caller can wait until the last reel's stop
	/// sound ends.
	/// </summary>
	public static bool isPlayingStopSE() {
		if(stopSEPlayer == null) {
			return false;
		}else {
			return stopSEPlayer.isPlaying();
		}
	}

	//================================================
	// 初期化
	//================================================
	private void Awake() {
		gObjTrans = gameObject.transform;
		// Builds the icon objects at once; setReelIcon must follow to give them sprites and
		// positions.
		createReel();
	}

	/// <summary>
	/// The stop sound player is static, so destroying any reel drops the shared reference and the
	/// next stop creates a new player.
	/// </summary>
	private void OnDestroy() {
		if(stopSEPlayer != null) {
			stopSEPlayer = null;
		}
	}

	// リールの画像の設定
	public void setReelIcon (Sprite[] _refReelIcons, Sprite _refRotateReelIcons) {
		if(_refReelIcons == null) {
			return;
		}
		if(_refRotateReelIcons == null) {
			return;
		}
		if(_refReelIcons.Length <= 0) {
			return;
		}

		refReelIcons		= _refReelIcons;
		refRotateReelIcons	= _refRotateReelIcons;
		selectIndex			= 0;

		// All slots first get the rotation sprite, then depth and size are reset to REEL_SIZE.
		initReelIcons();
		if(reelSlot != null) {
			foreach(UI2DSprite sp in reelSlot) {
				if(sp == null) {
					continue;
				}
				sp.depth	= REEL_DEPTH;
				sp.width	= REEL_SIZE;
				sp.height	= REEL_SIZE;
			}

			// 座標をずらす、リールのポジションはここ
			int i = upIndex;
			// Offsets are added to the current positions, up slot j sitting REEL_SIZE*(j+1) above
			// the center and down slot j as far below, which assumes slots fresh from createReel.
			for(int j = 0; j < upLength; ++j) {
				reelSlot[i].gameObject.transform.localPosition += new Vector3(0, REEL_SIZE * (j+1), 0);
				++i;
			}
			i = downIndex;
			for(int j = 0; j < downLength; ++j) {
				reelSlot[i].gameObject.transform.localPosition -= new Vector3(0, REEL_SIZE * (j+1), 0);
				++i;
			}
			// One spin cycle moves the strip down by the height of the down slots; with REEL_SIZE
			// 128 and one down slot that is (0, -128, 0).
			moveEndPosition = new Vector3(0, -(REEL_SIZE * downLength), 0);
		}

		// 初期表示値
		updateReelIcon(2, reelSlot[0]);
		// At first the center shows icon 2 and the neighbours are empty.
		clearReelIcon(reelSlot[upIndex]);
		clearReelIcon(reelSlot[downIndex]);
		// In number mode the center sprite is hidden and the rate display shows 1.
		if(fNumOn) {
			clearReelIcon(reelSlot[0]);
			rateNum.initialize(null, REEL_DEPTH+1, -1);
			rateNum.setValue(1);
			Vector2 vs = rateNum.getViewSize();
			Vector2 ms = rateNum.getMaxSize();
			Transform par = rateNum.getParent();
			// Centers the number: a maximum width of 80 and a shown width of 40 give x = -20.
			par.localPosition = new Vector3(-((ms.x-vs.x)*0.5f), 0, 0);
			rateNum.setActive(true);
		}
	}
	public void setReelStopSE(SoundDefine.SE seId) {
		stopSeId = (short)seId;
	}

	//================================================
	//	アイコンを初期化
	//================================================
	private void initReelIcons () {
		if(refReelIcons == null) {
			return;
		}
		if(reelSlot == null) {
			return;
		}
		int max = reelSlot.Length;
		for (int i = 0; i < max; ++i) {
			// Every slot shows the rotation sprite at 128 by 200 while spinning.
			reelSlot[i].nextSprite = refRotateReelIcons;
			reelSlot[i].width = 128;
			reelSlot[i].height = 200;
		}
	}

	//================================================
	//	アイコンを指定されたものに差し替える
	//================================================
	private void updateStopReelIcons (int stop_index) {
		if(refReelIcons == null) {
			return;
		}
		if(reelSlot == null) {
			return;
		}
		// 前に残った余計なものは表示しない
		clearReelIcon(reelSlot[0]);
		// All slots are cleared first so the stopped reel shows only the result.
		for(int i = 0; i < upLength; ++i) {
			clearReelIcon(reelSlot[upIndex+i]);
		}
		for(int i = 0; i < downLength; ++i) {
			clearReelIcon(reelSlot[downIndex+i]);
		}

		if(fNumOn) {
			// Rates of 10000 or more show the JPRate10000 sprite, sized to its texture, instead of
			// digits.
			if(stop_index >= 10000) {
				reelSlot[0].nextSprite = MapReelData.getItemSlotReelSprite("ItemSlot", MapReelData.IconType.JPRate10000);

				if(reelSlot[0].nextSprite != null) {
					reelSlot[0].width  = (int)reelSlot[0].nextSprite.textureRect.width;
					reelSlot[0].height = (int)reelSlot[0].nextSprite.textureRect.height;
				}
			}else {
				Transform par = rateNum.getParent();
				rateNum.setValue(stop_index);
				Vector2 vs = rateNum.getViewSize();
				Vector2 ms = rateNum.getMaxSize();
				par.localPosition = new Vector3(-((ms.x-vs.x)*0.5f), 0, 0);
				// Numbers of four or more digits are tilted 45 degrees: 999 stays upright, 1000
				// tilts.
				if(rateNum.nowDigit < 4) {
					par.localEulerAngles = new Vector3(0, 0, 0);
				}else {
					par.localEulerAngles = new Vector3(0, 0, 45);
				}

				rateNum.setActive(true);
			}
		}else {
			// Icon mode: the center shows the sprite for stop_index, wrapped into range.
			selectIndex = updateReelIcon(stop_index, reelSlot[0]);
		}
	}
	private void clearReelIcon(UI2DSprite s) {
		if(s == null) {
			return;
		}

		s.nextSprite = null;
		s.sprite2D = null;
	}
	/// <summary>
	/// Wraps only at the edges: -1 becomes the last index and any index at or past the end becomes
	/// 0, so with 25 icons 30 gives 0; returns the index used, or the input unchanged for a null
	/// sprite.
	/// </summary>
	private int updateReelIcon(int index, UI2DSprite s) {
		if(s == null) {
			return index;
		}

		if(index < 0) {
			index = refReelIcons.Length - 1;
		}else if(index >= refReelIcons.Length) {
			index = 0;
		}

		Sprite spr = refReelIcons[index];
		s.nextSprite = spr;
		if(spr != null) {
			s.width  = (int)spr.textureRect.width;
			s.height = (int)spr.textureRect.height;
		}

		return index;
	}

	//================================================
	//	アイコンを作る
	//================================================
	private int createReel(int start, int length, string name, Transform parent) {
		// Returns how many slots were registered, 0 when the array is missing, start is out of
		// range or length is not positive.
		if(reelSlot == null) {
			return 0;
		}
		if(start < 0 || start >= reelSlot.Length) {
			return 0;
		}
		if(length <= 0) {
			return 0;
		}

		// Length is clamped to the array end: start 1 with length 5 on 3 slots registers 2.
		int end = start + length;
		if(end > reelSlot.Length) {
			end = reelSlot.Length;
			length = end - start;
		}

		int	j = 0;
		for (int i = start; i < end; ++i) {
			GameObject regist = reelSlot[i].gameObject;
			if(regist != null) {
				regist.name = name + j;
				// Named name + 0, name + 1 and so on, each parented under parent.
				MyUtils.setRelationShip (parent, regist.transform, true);
			}
			++j;
		}

		return length;
	}
	/// <summary>
	/// Rebuilds the reel from scratch, removing any running tween and earlier slots first.
	/// </summary>
	public void createReel () {
		end();

		deleteReel();

		// 横スロットは最低3個
		int reelIconMax = REEL_VIEW_SIZE + 2;	// 表示分＋見えない分
		// With the default REEL_VIEW_SIZE of 1 this makes 3 slots: center at 0, one up slot at 1
		// and one down slot at 2.
		if(reelIconMax < 3) {
			reelIconMax = 3;
		}
		reelSlot = new UI2DSprite[reelIconMax];

		Transform parent = gObjTrans;
		int index = 0;
		for(int i = 0; i < reelIconMax; ++i) {
			GameObject icon = new GameObject("SlotIcon" + i);
			if(icon == null) {
				deleteReel();
				return;
			}

			reelSlot[i] = icon.AddComponent<UI2DSprite>();
		}

		// 中央
		int regist = createReel(0, 1, CENTER_SLOT_NAME, parent);
		// Up and down slots are parented to the center, so tweening the center moves the whole
		// strip.
		moveTargetObject = reelSlot[0].gameObject;
		parent           = moveTargetObject.transform;

		reelIconMax -= regist;
		index += regist;

		// 上側
		regist = createReel(index, reelIconMax >> 1, UP_SLOT_NAME, parent);
		// The up side gets half of the remaining slots, rounded down, and the down side the rest.
		upIndex = index;
		upLength = regist;

		index += regist;

		// 下側
		regist = createReel(index, reelIconMax - regist, DOWN_SLOT_NAME, parent);
		downIndex = index;
		downLength = regist;

		parent = null;
	}
	/// <summary>
	/// Destroys the slot objects and resets indices to -1 and lengths to 0, which createReel fills
	/// again.
	/// </summary>
	public void deleteReel () {
		if(reelSlot == null) {
			return;
		}

		moveTargetObject	= null;
		moveEndPosition		= new Vector3(0, 0, 0);

		int max = reelSlot.Length;
		for(int i = max-1; i >= 0; --i) {
			if(reelSlot[i] != null) {
				Destroy(reelSlot[i].gameObject);
				reelSlot[i] = null;
			}
		}
		reelSlot = null;

		upIndex = -1;
		upLength = 0;

		downIndex = -1;
		downLength = 0;
	}

	// スロット回転
	public void start () {
		// Does nothing before createReel has made slots.
		if(reelSlot == null) {
			return;
		}

		if(fNumOn) {
			rateNum.setActive(false);
		}

		// The completion callback drives each following cycle and the stop.
		reelTween = setReelTween();
		if(reelTween != null) {
			EventDelegate.Add(reelTween.onFinished, new EventDelegate.Callback(onCompleteMove));
		}

		// Icons switch to the rotation sprite and the selection restarts at 0.
		initReelIcons();
		selectIndex = 0;
	}
	public TweenPosition setReelTween() {
		TweenPosition reeltm = null;

		// The sign of rotateTime picks the direction: positive scrolls down to moveEndPosition,
		// negative scrolls up to its mirror over the absolute time, for example -0.1 moves to (0,
		// 128, 0) in 0.1 seconds.
		if(rotateTime > 0) {
			reeltm = TweenPosition.Begin(moveTargetObject, rotateTime, moveEndPosition);
		}else {
			reeltm = TweenPosition.Begin(moveTargetObject, -rotateTime, -moveEndPosition);
		}

		return reeltm;
	}
	public void onCompleteMove() {
		// Snapping back to the origin after each cycle makes the strip look continuous.
		moveTargetObject.transform.localPosition = new Vector3(0, 0, 0);

		// The selection steps down when scrolling down and up when scrolling up, wrapping at both
		// ends.
		if(rotateTime > 0) {
			selectIndex--;
			if(selectIndex < 0) {
				selectIndex = refReelIcons.Length - 1;
			}
		}else {
			selectIndex++;
			if(selectIndex >= refReelIcons.Length) {
				selectIndex = 0;
			}
		}

		if(fStop) {
			Log.i(" +++ MapReel[" + gameObject.name +"]:onCompleteMove(" + iconId +")");
			// A target from setIconId replaces the stepped index; it stays set for later runs
			// until changed.
			if(iconId >= 0) {
				selectIndex = iconId;
			}

			updateStopReelIcons(selectIndex);

			// この辺はSoundManager側で設定
			if(fSoundOn) {
				if(stopSEPlayer == null) {
					// The first stop creates the shared player; later stops replay on it, except
					// that SE id 12 is not replayed.
					stopSEPlayer = SoundPlayer.playSoundSE(stopSeId, false, false, stopSeId != 12);
				}else {
					if(stopSeId != 12) {
						stopSEPlayer.playSE(stopSeId, false, false, false);
					}
				}
			}
			// Destroying the tween makes isStop true and clears the stop flag.
			end();

		}else {
			// Without a stop request another cycle starts.
			reelTween = setReelTween();
		}
	}
	/// <summary>
	/// Takes effect at the end of the current cycle, not at once; any pending stop timer is
	/// cancelled.
	/// </summary>
	public void stop () {
		fStop = true;
		cancelStopTime();
	}
	public void end() {
		if(reelTween != null) {
			Destroy(reelTween);
			reelTween = null;
		}
		fStop = false;
	}
	/// <summary>
	/// True before the first start and after each stop; MapJPSlotManager polls it.
	/// </summary>
	public bool isStop() {
		return reelTween == null;
	}

	// 止めるアイコンを特定 delayTime は未実装
	public void setIconId(int rId) {
		Log.i(" +++ MapReel[" + gameObject.name +"]:setIconId(" + rId +")");
		iconId = rId;
	}
	//================================================
	//	アイコンIDのはずだよ、なんかややこしい
	//================================================
	public int getIconId() {
		return iconId;
	}

	//================================================
	//	スピード変更
	//================================================
	public void changeRotateTime(float time) {
		// Zero becomes 0.1 seconds; the sign is kept and picks the direction in setReelTween.
		if(time == 0) {
			time = 0.1f;
		}
		rotateTime = time;
	}

	//================================================
	//	SubControllerのオン、オフ
	//================================================
	public void setAuto(bool flag) {
		// true hides the first UIImageButton under the reel, false shows it.
		UIImageButton image = gObjTrans.GetComponentInChildren<UIImageButton>();
		if(image != null) {
			image.gameObject.SetActive(!flag);
		}
	}

	//================================================
	//	止まっちゃう時間を設定
	//================================================
	public void setStopTime(float time) {
		cancelStopTime();
		// Started by name so that cancelStopTime can stop it by name; a new call replaces a
		// pending timer.
		StartCoroutine("waitStop", time);
	}
	public void cancelStopTime() {
		StopCoroutine("waitStop");
	}
	private IEnumerator waitStop(float time) {
		yield return new WaitForSeconds(time);
		stop();
	}

	private Sprite[] 	refReelIcons;					// アイコン配列
	[SerializeField]
	private MapImageNumber
						rateNum;						// 数値用アイコン
	/// <summary>
	/// When set in the inspector, the reel shows rateNum digits instead of icon sprites.
	/// </summary>
	[SerializeField]
	private bool		fNumOn;							// 数値表示モード
	private Sprite		refRotateReelIcons;				// アイコン配列
	/// <summary>
	/// Index of the icon under the center, stepped each cycle.
	/// </summary>
	private int			selectIndex;					// 現在選択しているリール
	private float		rotateTime = 0.1f;				// 回転速度
	private TweenPosition	reelTween;					// 回転に使うトゥイーン
	private bool		fStop = false;					// 停止するかどうか
	public bool			fSoundOn = true;				// SEを鳴らすかどうか
	private int			stopSeId;						// 止まった時のSE
	/// <summary>
	/// Index 0 is the center; up and down slots follow at upIndex and downIndex.
	/// </summary>
	private UI2DSprite[]	reelSlot;					// アイコン本体
	private int			upIndex = -1;	private int upLength = 0;		// 上段の設定
	private int			downIndex = -1;	private int downLength = 0;		// 下段の設定
	private GameObject 	moveTargetObject;				// 移動するオブジェクト
	private Vector3		moveEndPosition;				// 移動オブジェクトの下部ポジション

	private Transform	gObjTrans;						// 自身のオブジェクトのトランスフォーム


	//================================================
	// 一時避け
	//================================================
	private int			iconId = -1;					// 止める図柄
}
