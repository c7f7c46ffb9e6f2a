/*
 * Draws and plays slot cut-in performances. The static lottelyCutin draws a timing and cut-in ids,
 * packing chara and attribute into shorts for the normal and reach cut-ins. cutinPlay loads one
 * shared effect instance and starts it with the chosen packed value. Each instance runs a
 * string-keyed phase machine from Update: it loads sprites, waits any delay, slides lines in,
 * shows the character and title, waits, then slides and fades everything out. It ends in the end
 * phase that isCutinPlaying checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapSlotCutinEffect : MonoBehaviour
{
	public enum CutinChara : byte
	{
		Kerberos = 0,		// アポロン
		Heroine,			// ヒロイン
		Hero,				// 主人公.
		Max
	};

	public enum CutinAttribute : byte
	{
		Blue = 0,			// 青.
		Yellow,				// 黄.
		Red,				// 赤.
		Rainbow				// 虹.
	};

	public enum CutinTiming : byte
	{
		None = 0,			// 無し.
		Normal,				// 通常.
		Reach,				// リーチ.
		NormalReach			// 通常 + リーチ.
	};

	/// <summary>
	/// A row is picked by lot_id in LottelyCutinTiming and its draw is cast to CutinTiming; the
	/// first row has four weights, its third being 0, and the other rows have two.
	/// </summary>
	private static readonly int[][] cutinTimingProbability = {new int[] {20, 70, 00, 10},
															  new int[] {60, 40},
															  new int[] {60, 40},
															  new int[] {70, 30}};

	private const float LINE_IN_TIME = 0.1f;
	private const float CHARA_IN_TIME = 0f;
	private const float TITLE_IN_TIME = 0.5f;
	private const float WAIT_TIME = 0.5f;
	private const float OUT_TIME = 0.3f;
	private const float EFFECT_TIME = 0.2f;

	private const short LINE_MOVE_X_DIST = 400;
	private const short LINE_EFF_MOVE_X_DIST = 300;
	private const short CHARA_IN_MOVE_X_DIST = 108;
	private const short LINE_OUT_MOVE_X_DIST = 200;
	private const short CHARA_OUT_MOVE_X_DIST = 70;

	/// <summary>
	/// One effect instance is shared by every cutinPlay call; each packed type uses -1 for nothing
	/// chosen.
	/// </summary>
	private static MapSlotCutinEffect cutinEffect = null;
	private static short defCutinType = -1;
	private static short reachCutinType = -1;

	private static void setCutinType(int cId, int attr, bool fReach)
	{
		// The high byte holds the chara id and the low byte the attribute: chara 2 with attribute
		// 1 packs to 0x0201, which is 513.
		short setValue = (short)(((cId << 8) & 0xFF00) | (attr & 0x00FF));

		if (fReach == true)
		{
			reachCutinType = setValue;
		}
		else
		{
			defCutinType = setValue;
		}
	}

	public static Sugoroku.Api.Db.Master.CutinTypeProbabilityTableEntity.CutinIds lottelyCutin(int lot_id, MapReelData.IconType winningId)
	{
		// Clearing first means a timing without a normal or reach part leaves that type at -1, so
		// cutinPlay for it returns false.
		MapSlotCutinEffect.clearCutinType();

		// タイミングの抽選.
		MapSlotCutinEffect.CutinTiming eTiming = LottelyCutinTiming(lot_id);

		// 抹消入れるタイミングじゃない場合は、通常にする.
		if (winningId == MapReelData.IconType.None &&
		    eTiming != MapSlotCutinEffect.CutinTiming.None)
		{
			// With no winning icon, any drawn cut-in is downgraded to a plain normal one.
			eTiming = MapSlotCutinEffect.CutinTiming.Normal;
		}

		// 抽選パターンより、NorDへと引かせる.
		bool isNormalReach = (eTiming == MapSlotCutinEffect.CutinTiming.NormalReach);

		Sugoroku.Api.Db.Master.CutinTypeProbabilityTableEntity.CutinTypeProbabilityTable entity;
		Sugoroku.Api.Db.Master.CutinTypeProbabilityTableEntity.CutinIds normalCutinId = Sugoroku.Api.Db.Master.CutinTypeProbabilityTableEntity.CutinIds.None;

		// 通常演出.
		if (eTiming == MapSlotCutinEffect.CutinTiming.Normal ||
		    eTiming == MapSlotCutinEffect.CutinTiming.NormalReach)
		{
			// 結果別確率テーブルの取得
			entity = Sugoroku.Api.Db.Master.CutinTypeProbabilityTableEntity.Lottely(winningId, isNormalReach);

			// ガセ確率の結果、通常カットイン登場
			normalCutinId = entity.cutinId;

			// Ids count from 1 in blocks of four attributes per chara: id 7 becomes 6, which gives
			// chara 1 and attribute 2.
			MapSlotCutinEffect.setCutinType(((int)normalCutinId - 1) >> 2, ((int)normalCutinId - 1) & 0x03, false);
		}

		// リーチ演出.
		if (eTiming == MapSlotCutinEffect.CutinTiming.Reach ||
		    eTiming == MapSlotCutinEffect.CutinTiming.NormalReach)
		{
			Sugoroku.Api.Db.Master.CutinTypeProbabilityTableEntity.CutinIds reachCutinId;

			// ノーマルリーチ.
			if (normalCutinId == Sugoroku.Api.Db.Master.CutinTypeProbabilityTableEntity.CutinIds.None)
			{
				// 結果別確率テーブルの取得
				entity = Sugoroku.Api.Db.Master.CutinTypeProbabilityTableEntity.Lottely(winningId, false);

				// ガセ確率の結果、通常カットイン登場
				normalCutinId = entity.cutinId;

				// Reach alone draws with false and uses that id for the reach cut-in; the normal
				// type stays at -1, though this id is still returned.
				reachCutinId = normalCutinId;
			}
			// Nor→リーチ.
			else
			{
				// Nor→リーチに抽選されているなら、Nor側を変えて、リーチ側を同じに見せる演出.
				if ((((int)normalCutinId - 1) & 0x03) == 3)
				{
					// Norをずらす.
					normalCutinId--;

					// A normal id on attribute 3, the last in its block, steps down one so that
					// reach, one above it, stays within the same chara: id 8 becomes 7 and reach
					// is 8.
					MapSlotCutinEffect.setCutinType(((int)normalCutinId - 1) >> 2, ((int)normalCutinId - 1) & 0x03, false);
				}

				// Otherwise reach is the next attribute of the same chara, so normal id 5 gives
				// reach 6.
				reachCutinId = normalCutinId + 1;
			}

			MapSlotCutinEffect.setCutinType(((int)reachCutinId - 1) >> 2, ((int)reachCutinId - 1) & 0x03, true);
		}

		// For Reach timing this holds the reach id; for None it stays None.
		return normalCutinId;
	}

	public static void clearCutinType()
	{
		MapSlotCutinEffect.defCutinType = -1;
		MapSlotCutinEffect.reachCutinType = -1;
	}

	public static bool cutinPlay(bool fReach, float delayTime = 0f)
	{
		return MapSlotCutinEffect.cutinPlay(null, Vector3.zero, fReach, delayTime);
	}

	public static bool cutinPlay(Transform parent, Vector3 position, bool fReach, float delayTime = 0f)
	{
		// Returns false without building anything when the requested type was not drawn.
		short cutinType = MapSlotCutinEffect.defCutinType;
		if (fReach == true)
		{
			cutinType = MapSlotCutinEffect.reachCutinType;
		}
		if (cutinType < 0)
		{
			return false;
		}

		// カットイン生成.
		if (MapSlotCutinEffect.cutinEffect == null)
		{
			// The instance is created only once; later calls reuse it and ignore parent and
			// position.
			GameObject gObj = MapResPath.instance.loadPrefab("MapSlotCutinEffect", MapResPath.PrefabKind.Effect);
			if (gObj == null)
			{
				return false;
			}

			// Without a parent it goes under the UI Root and keeps the prefab's own local
			// position.
			if (parent == null)
			{
				parent = GameObject.Find("UI Root").transform;
				position = gObj.transform.localPosition;
			}
			MyUtils.setRelationShip(parent, gObj.transform, true);
			gObj.transform.localPosition = position;
			gObj.transform.localScale = new Vector3(1f, 1f, 1f);
			// A prefab without this component returns false and leaves the static instance null,
			// so the next call loads it again.
			MapSlotCutinEffect.cutinEffect = gObj.GetComponent<MapSlotCutinEffect>();
			if (MapSlotCutinEffect.cutinEffect == null)
			{
				return false;
			}
		}

		MapSlotCutinEffect.cutinEffect.SetCutinInfo(cutinType);
		MapSlotCutinEffect.cutinEffect.Play(delayTime);

		return true;
	}

	public static bool isCutinPlaying()
	{
		if (MapSlotCutinEffect.cutinEffect == null)
		{
			return false;
		}

		// Play moves the phase away from end, and only the out phase sets it back.
		return (MapSlotCutinEffect.cutinEffect.GetPhase() != "end");
	}

	public static void cutinDelete()
	{
		// カットイン削除.
		if (MapSlotCutinEffect.cutinEffect != null)
		{
			// Clearing the static reference lets the next cutinPlay create a fresh instance.
			GameObject.Destroy(MapSlotCutinEffect.cutinEffect.gameObject);
			MapSlotCutinEffect.cutinEffect = null;
		}
	}

	public static MapSlotCutinEffect.CutinTiming LottelyCutinTiming(int lotId)
	{
		// タイミング抽選.
		return (MapSlotCutinEffect.CutinTiming)MyUtils.lottely(cutinTimingProbability[lotId]);
	}

	[SerializeField]
	private GameObject goLineUp;

	[SerializeField]
	private GameObject goLineBottom;

	[SerializeField]
	private GameObject goCharacter;

	[SerializeField]
	private GameObject goBackground;

	[SerializeField]
	private GameObject goTitle;

	[SerializeField]
	private GameObject goTitleEffect;

	[SerializeField]
	private GameObject goLineUpEffect;

	[SerializeField]
	private GameObject goLineBottomEffect;

	private UISprite cLineUp;
	private UISprite cLineBottom;
	private UISprite cCharacter;
	private UISprite cBackground;
	private UISprite cTitle;
	private UISprite cTitleEffect;

	private string phase;
	private float waitTime;
	private float rootScale;

	private int charaId;
	private int attribute;

	void Awake()
	{
		// The UI Root x scale multiplies every iTween move distance below.
		this.rootScale = GameObject.Find("UI Root").transform.localScale.x;

		if (this.goLineUp != null)
		{
			this.cLineUp = this.goLineUp.GetComponent<UISprite>();
		}
		if (this.goLineBottom != null)
		{
			this.cLineBottom = this.goLineBottom.GetComponent<UISprite>();
		}
		if (this.goCharacter != null)
		{
			this.cCharacter = this.goCharacter.GetComponent<UISprite>();
		}
		if (this.goBackground != null)
		{
			this.cBackground = this.goBackground.GetComponent<UISprite>();
		}
		if (this.goTitle != null)
		{
			this.cTitle = this.goTitle.GetComponent<UISprite>();
		}
		if (this.goTitleEffect != null)
		{
			this.cTitleEffect = this.goTitleEffect.GetComponent<UISprite>();
		}

		this.waitTime = 0;
		// Starts idle in end, so isCutinPlaying is false until Play.
		this.phase = "end";
	}

	void Start()
	{
		this.Initialize();
	}

	void Update()
	{
		this.ProcPhase();
	}

	public string GetPhase()
	{
		return this.phase;
	}

	public void SetCutinInfo(int id, int attr)
	{
		this.charaId = id;
		this.attribute = attr;
	}

	public void SetCutinInfo(short type)
	{
		// The upper byte becomes the chara id and the lower byte the attribute; 0x0201 gives chara
		// 2 and attribute 1.
		SetCutinInfo(((type >> 8) & 0x00FF), (type & 0x00FF));
	}

	public void Play(float delayTime)
	{
		// SetCharacterImage consumes the delay, and ProcPhase restarts the sequence from init on
		// the next Update.
		this.waitTime = delayTime;
		this.phase = "init";
	}

	// 初期化.
	private void Initialize()
	{
		// Lines start 1000 units off either side and their effects at 400, with character,
		// background and title hidden; the background sprite follows the attribute, so 2 gives
		// bonus_cbg02.
		this.goLineUp.transform.localPosition = new Vector3(1000f, 50f, -2f);
		this.cLineUp.alpha = 1f;
		this.goLineBottom.transform.localPosition = new Vector3(-1000f, -180f, -2f);
		this.cLineBottom.alpha = 1f;
		this.goLineUpEffect.transform.localPosition = new Vector3(LINE_MOVE_X_DIST, 50f, -50f);
		this.goLineBottomEffect.transform.localPosition = new Vector3(-LINE_MOVE_X_DIST, -180f, -50f);
		this.goLineUpEffect.SetActive(true);
		this.goLineBottomEffect.SetActive(true);
		this.cCharacter.alpha = 0f;
		this.cBackground.alpha = 0f;
		this.cBackground.spriteName = "bonus_cbg0" + this.attribute;
		this.cTitle.alpha = 0f;
		this.goTitleEffect.transform.localScale = new Vector3(1f, 1f, 1f);
		this.cTitleEffect.alpha = 0f;
	}

	// フェーズ処理.
	private void ProcPhase()
	{
		if (this.phase == "init") {
			// 初期化.
			this.Initialize();

			// load_image has no branch here, so nothing advances until the coroutine sets
			// line_in_init.
			this.phase = "load_image";
			StartCoroutine(SetCharacterImage());
		}
		else if (this.phase == "line_in_init") {
			// ライン入場初期化.
			iTween.MoveTo(this.goLineUp, iTween.Hash(new object[] {"x", LINE_MOVE_X_DIST * this.rootScale, "time", LINE_IN_TIME}));
			iTween.MoveTo(this.goLineBottom, iTween.Hash(new object[] {"x", -LINE_MOVE_X_DIST * this.rootScale, "time", LINE_IN_TIME}));

			// Line effects sweep the other way at linear speed over EFFECT_TIME.
			iTween.MoveTo(this.goLineUpEffect, iTween.Hash(new object[] {"x", -LINE_EFF_MOVE_X_DIST * this.rootScale, "time", EFFECT_TIME, "easetype", iTween.EaseType.linear}));
			iTween.MoveTo(this.goLineBottomEffect, iTween.Hash(new object[] {"x", LINE_EFF_MOVE_X_DIST * this.rootScale, "time", EFFECT_TIME, "easetype", iTween.EaseType.linear}));

			// The count restarts at 0 so line_in measures LINE_IN_TIME from this frame.
			this.waitTime = 0f;
			this.phase = "line_in";
		}
		else if (this.phase == "line_in") {
			// ライン入場.
			this.waitTime += Time.deltaTime;
			if (LINE_IN_TIME <= this.waitTime)
			{
				this.waitTime = 0f;
				this.phase = "chara_in_init";
			}
		}
		else if (this.phase == "chara_in_init") {
			// キャラクター入場初期化.
			iTween.MoveTo(this.goCharacter, iTween.Hash(new object[] {"x", CHARA_IN_MOVE_X_DIST * this.rootScale, "time", CHARA_IN_TIME}));
			this.phase = "chara_in";
		}
		else if (this.phase == "chara_in") {
			// キャラクター入場.
			this.waitTime += Time.deltaTime;
			float col = 1f * (this.waitTime / CHARA_IN_TIME);
			this.cCharacter.alpha = col;
			this.cBackground.alpha = col;
			// CHARA_IN_TIME is 0, so this check passes on the first frame and the phase moves on
			// at once.
			if (CHARA_IN_TIME <= this.waitTime)
			{
				this.waitTime = 0f;
				this.phase = "title_in_init";
			}
		}
		else if (this.phase == "title_in_init") {
			// タイトル演出入場初期化.
			this.cTitle.alpha = 1f;
			this.cTitleEffect.alpha = 1f;
			SoundPlayer.playSoundSE(SoundDefine.SE.MAP_SLOT_CUTIN, true, false, false);
			iTween.ScaleTo(this.goTitleEffect, iTween.Hash(new object[] {"x", 1.5f, "y", 1.5f, "time", TITLE_IN_TIME}));
			this.phase = "title_in";
		}
		else if (this.phase == "title_in") {
			// タイトル演出入場.
			this.waitTime += Time.deltaTime;
			// The title effect fades from 1 to 0 over TITLE_IN_TIME while growing to 1.5; a
			// quarter second in, alpha is 0.5.
			float col = 1f - (1f * (this.waitTime / TITLE_IN_TIME));
			this.cTitleEffect.alpha = col;
			if (TITLE_IN_TIME <= this.waitTime)
			{
				this.waitTime = 0f;
				this.phase = "wait";
			}
		}
		else if (this.phase == "wait") {
			// 待機.
			this.waitTime += Time.deltaTime;
			if (WAIT_TIME <= this.waitTime)
			{
				this.waitTime = 0f;
				this.phase = "out_init";
			}
		}
		else if (this.phase == "out_init") {
			// 退場初期化.
			iTween.MoveTo(this.goLineUp, iTween.Hash(new object[] {"x", -LINE_OUT_MOVE_X_DIST * this.rootScale, "time", OUT_TIME}));
			iTween.MoveTo(this.goLineBottom, iTween.Hash(new object[] {"x", LINE_OUT_MOVE_X_DIST * this.rootScale, "time", OUT_TIME}));

			// The character leaves LINE_IN_TIME after the lines start moving.
			iTween.MoveTo(this.goCharacter, iTween.Hash(new object[] {"x", CHARA_OUT_MOVE_X_DIST * this.rootScale, "time", OUT_TIME, "delay", LINE_IN_TIME}));

			this.phase = "out";
		}
		else if (this.phase == "out") {
			// 退場.
			this.waitTime += Time.deltaTime;
			// Everything but the title effect, already at or below 0, fades together; 0.15 s in,
			// alpha is 0.5.
			float col = 1f - (1f * (this.waitTime / OUT_TIME));
			this.cLineUp.alpha = col;
			this.cLineBottom.alpha = col;
			this.cCharacter.alpha = col;
			this.cBackground.alpha = col;
			this.cTitle.alpha = col;
			if (OUT_TIME <= this.waitTime)
			{
				this.waitTime = 0f;
				// Reaching end makes isCutinPlaying false; the instance stays alive for reuse.
				this.phase = "end";
			}
		}
	}
	
	// 画像読み込み.
	private IEnumerator SetCharacterImage()
	{
		if (this.cCharacter != null)
		{
			this.cCharacter.spriteName = "bonus_chara0" + this.charaId;
		}

		// The two-digit chara and attribute form the title key: chara 1 with attribute 2 gives
		// 0102, so tex_0102 and texl_0102.
		string textNo = string.Format("{0:D2}{1:D2}", this.charaId, this.attribute);

		if (this.cTitle != null)
		{
			this.cTitle.spriteName = "tex_" + textNo;
		}
		if (this.cTitleEffect != null)
		{
			this.cTitleEffect.spriteName = "texl_" + textNo;
		}

		// The delay given to Play is waited out here and zeroed before line_in_init starts its own
		// timing.
		if (this.waitTime > 0f) {
			yield return new WaitForSeconds(this.waitTime);
			this.waitTime = 0f;
		}

		this.phase = "line_in_init";

		yield return null;
	}
}
