/*
 * Runs a one-off stock-soul effect through a single static instance. createInstance() loads the
 * prefab on the first call and, on every call, repositions it and parents it under parent. play()
 * fills animeList with scale steps for the title and the number, a scale-out of the whole object,
 * and a timed callback that spawns a bomb effect aimed at bombTarget. Update() deletes the
 * instance once neither the animations nor the bomb are playing, and OnDestroy destroys the bomb
 * along with it.
 */
using UnityEngine;

/// <summary>
/// boss get stock soul.
/// </summary>
public class MapEvGetStockSoul : MonoBehaviour
{
	// 文字スプライト
	[SerializeField] UI2DSprite lblTitle;
	[SerializeField] UI2DSprite lblNum;
	[SerializeField] Transform bombTarget;

	private MapAnimeList animeList;
	MapEvGetBomb bomb;
	int soulNum;

	private static MapEvGetStockSoul instance = null;
	public static MapEvGetStockSoul Instance {
		get { return instance; }
	}

	public static MapEvGetStockSoul createInstance(int soulNum, Transform parent, Vector3 position, Transform bTarget)
	{
		if(instance == null)
		{
			GameObject prefab = MapResPath.instance.loadPrefab("MapEvGetStockSoul", MapResPath.PrefabKind.EffectBonus);
			if(prefab == null) return null;

			// soulNum and bombTarget are set only when the prefab is first loaded; later calls
			// keep the existing values.
			instance = prefab.GetComponent<MapEvGetStockSoul>();
			instance.soulNum = soulNum;
			instance.bombTarget = bTarget;
		}

		Transform prefabTrans = instance.gameObject.transform;
		prefabTrans.localPosition = position;
		MyUtils.setRelationShip(parent, prefabTrans, true);

		return instance;
	}
	
	public static void deleteInstance()
	{
		if(instance != null)
		{
			GameObject.Destroy(instance.gameObject);
			instance = null;
		}
	}

	// Use this for initialization
	void Start()
	{
		// Hides the object if play() has not started anything by its first frame.
		if(!isPlaying())
		{
			gameObject.SetActive(false);
		}
	}
	
	void OnDestroy()
	{
		if (bomb != null) {
			GameObject.Destroy(bomb.gameObject);
			bomb = null;
		}
		if(animeList != null)
		{
			animeList.clear();
			animeList = null;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		// Before play() the list is null, so an instance still waiting to be played is never
		// deleted here.
		if(animeList == null)
		{
			return;
		}

		if(!isPlaying())
		{
			deleteInstance();
		}
	}

	public void play(uint delay = 0)
	{
		if (isPlaying()) return;

		gameObject.SetActive(true);
		
		// ソウルを獲得
		// ソウルの数（タイトル：appearance, 数値：appearance_num）
		// ビュッとロングボンバーが出て奪われていく演出
		
		// ステップ0(出現1フレーム)
		const uint SCALE = 100;
		const uint SCALE_UP = 200;
		const uint SCALE_DOWN = 100;
		const uint PUAUSE = 1000;
		const uint SCALE_OUT = 200;
		const float SCALE_BOUNCE = 0.5f;
		const float SCALE_OVERRUN = 1.0f;
		// 1 - (0.5 + 1.0) = -0.5, so the three step values used below add up to 0.5 + 1.0 - 0.5 =
		// 1.0.
		float SCALE_SHRINK = 1f - (SCALE_BOUNCE + SCALE_OVERRUN);
		const float SCALE_INVISIBLE = -1f;
		animeList = new MapAnimeList();
		
		// タイトルスケール
		MapAnimeScalePath animeTitle = MapAnimeManager.createMapAnimeObject<MapAnimeScalePath>(lblTitle.gameObject, false);
		if(animeTitle != null)
		{
			animeTitle.setStartScale(0f);
			animeTitle.addAnimeInfo(new Vector3(SCALE_BOUNCE, SCALE_BOUNCE, SCALE_BOUNCE), delay,    SCALE);
			animeTitle.addAnimeInfo(new Vector3(SCALE_OVERRUN, SCALE_OVERRUN, SCALE_OVERRUN), 0,    SCALE_UP);
			animeTitle.addAnimeInfo(new Vector3(SCALE_SHRINK, SCALE_SHRINK, SCALE_SHRINK), 0,    SCALE_DOWN);
			animeTitle.play((short)1, 0);
			animeList.Add(animeTitle);
		}

		// ソウルの数のスケール
		MapAnimeScalePath animeSoulNum = MapAnimeManager.createMapAnimeObject<MapAnimeScalePath>(lblNum.gameObject, false);
		if(animeSoulNum != null)
		{
			animeSoulNum.setStartScale(0f);
			// Starts SCALE + SCALE_UP/2 = 100 + 100 = 200 after delay, halfway through the title's
			// second step, and ends at delay + 600.
			animeSoulNum.addAnimeInfo(new Vector3(SCALE_BOUNCE, SCALE_BOUNCE, SCALE_BOUNCE),    SCALE+SCALE_UP/2+delay,    SCALE);
			animeSoulNum.addAnimeInfo(new Vector3(SCALE_OVERRUN, SCALE_OVERRUN, SCALE_OVERRUN), 0,    SCALE_UP);
			animeSoulNum.addAnimeInfo(new Vector3(SCALE_SHRINK, SCALE_SHRINK, SCALE_SHRINK), 0,    SCALE_DOWN);
			animeSoulNum.play((short)1, 0);
			animeList.Add(animeSoulNum);
		}
		
		// 演出時間待ち
		delay += SCALE+SCALE_UP*3/2+PUAUSE;
		
		// 消滅
		MapAnimeScale animeScale = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(gameObject, false);
		if(animeScale != null)
		{
			animeScale.setAnimeInfo(new Vector3(SCALE_INVISIBLE, SCALE_INVISIBLE, SCALE_INVISIBLE), SCALE_OUT);
			// Starts at delay + 100 + 300 + 1000 = delay + 1400, which is 800 after the number
			// finishes its steps.
			animeScale.play((short)1, delay);
			animeList.Add(animeScale);
		}
		
		// 演出時間待ち
		delay += SCALE_OUT;
		
		// 光演出のコールバック
		MapAnimeCallBack animeCallBack = MapAnimeManager.createMapAnimeObject<MapAnimeCallBack>(gameObject, false);
		if(animeCallBack != null)
		{
			// Schedules OnPlayShine, named by this string, at delay + 1600, just after the 200
			// scale-out ends.
			animeCallBack.setAnimeInfo("OnPlayShine", delay);
			animeCallBack.play((short)1, 0);
			animeList.Add(animeCallBack);
		}

		SoundPlayer.playSoundSE(SoundDefine.SE.SE_1094_REELTIME_S, true, false, false);

	}

	void OnPlayShine()
	{
		// The bomb is created only once, so repeated callbacks do not stack it. While the bomb
		// runs it keeps isPlaying() true, which delays deletion in Update().
		if (bomb != null) {
			return;
		}
		bomb = global::MapEvGetBomb.createInstance(gameObject.transform.position, bombTarget, global::MapEvGetBomb.BombShineColor.Purple);
		bomb.playEffectAnimation(false);
	}
	
	// アニメーションが再生中かどうか
	public bool isPlaying()
	{
		if (animeList != null && animeList.isPlay()) {
			return true;
		}
		if (bomb != null && bomb.isPlaying()) {
			return true;
		}
		return false;
	}
}
