/*
 * Plays a burst of candy sprites that each turn into a bomb scattering shine sprites toward a
 * target, adding one skill stone per candy when its animation ends. The static fields are the
 * setup: parentTrans, targetTrans, the offsets, playDelayTime and statusData are read by every
 * instance, so they must be set before playEffect. playEffect loads one prefab per candy under
 * targetTrans. Each instance takes the static viewCnt in Awake as its slot, places itself by that
 * slot in Start and builds its timeline in play. Update destroys the instance once nothing is
 * playing.
 */
using System;
using UnityEngine;

[Serializable]
public class MapEffRemainSkillC : MonoBehaviour
{
	public const uint APPEAR_TIME = 100u;

	public const uint SCALE_DOWN_TIME = 200u;

	public const uint VIEW_WAIT_TIME = 400u;

	public const uint BOMB_TIME = 200u;

	public const uint BOMB_2_TIME = 100u;

	public static Transform parentTrans;

	public static float offsetX;

	public static float offsetY;

	public static Transform targetTrans;

	private static int viewNum = 1;

	private static int viewCnt;

	public static uint playDelayTime;

	public static MapPlayerStatusData statusData;

	public Transform parent;

	public Transform target;

	private Transform gObjTrans;

	[SerializeField]
	private UI2DSprite sprCandy;

	[SerializeField]
	private GameObject objBomb;

	private int viewId;

	protected bool fSeOn;

	private MapAnimeList animeList = new MapAnimeList();

	/// <summary>
	/// Only the first loaded instance gets fSeOn, so the get and shine sounds play once for the
	/// whole burst. viewCnt is raised after each load, so instances that wake during their load
	/// take 0, 1, 2 and so on as their slots.
	/// </summary>
	public static void playEffect(int num)
	{
		MapEffRemainSkillC.viewCnt = 0;
		MapEffRemainSkillC.viewNum = num;
		MapEffRemainSkillC.viewCnt = 0;
		while (MapEffRemainSkillC.viewCnt < num)
		{
			GameObject gameObject = MapResPath.instance.loadPrefab("MapEvGetRouSkillC", MapResPath.PrefabKind.Effect);
			if (gameObject != null)
			{
				MyUtils.setRelationShip(MapEffRemainSkillC.targetTrans, gameObject.transform, true);
				if (viewCnt == 0)
				{
					MapEffRemainSkillC component = gameObject.GetComponent<MapEffRemainSkillC>();
					if (component != null)
					{
						component.fSeOn = true;
					}
				}
			}
			MapEffRemainSkillC.viewCnt++;
		}
	}

	private void Awake()
	{
		this.gObjTrans = base.gameObject.transform;
		// The slot decides position in initPosition and both start delay and hold time in play.
		this.viewId = MapEffRemainSkillC.viewCnt;
		if (this.parent == null)
		{
			this.parent = MapEffRemainSkillC.parentTrans;
		}
		if (this.target == null)
		{
			this.target = MapEffRemainSkillC.targetTrans;
		}
	}

	private void OnDestroy()
	{
		this.clearAnime();
		// A null list makes isPlay return false and play return early.
		this.animeList = null;
	}

	private void Start()
	{
		this.initPosition();
		// Candies start 300 apart: slot 2 with playDelayTime 0 starts at 600.
		uint delay = 300u * (uint)this.viewId + MapEffRemainSkillC.playDelayTime;
		this.play(delay);
	}

	private void Update()
	{
		if (!this.isPlay())
		{
			if (MapEffRemainSkillC.statusData != null)
			{
				// Runs once per instance because the object is destroyed in the same frame, so a
				// burst of num candies adds num stones.
				MapEffRemainSkillC.statusData.addSkillStone(1, true);
			}
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
	}

	private void initPosition()
	{
		if (this.gObjTrans == null)
		{
			return;
		}
		MapCameraManager instance = MapCameraManager.getInstance();
		if (instance == null)
		{
			return;
		}
		MapCamera camera = instance.getCamera(MapDefine.MapCameraId.MapMain);
		Vector3 vector = camera.comCamera.WorldToScreenPoint(this.parent.position);
		float num = 1f / UIRoot.GetPixelSizeAdjustment(base.gameObject);
		// Slots 0 and 1 sit side by side 100 pixels apart, and every later slot shares a third
		// spot above them. All positions are shifted by the static offsets and divided by the UI
		// pixel adjustment.
		if (this.viewId == 0)
		{
			vector.x += (MapEffRemainSkillC.offsetX + 50f) * num;
			vector.y += (MapEffRemainSkillC.offsetY - 25f) * num;
		}
		else if (this.viewId == 1)
		{
			vector.x += (MapEffRemainSkillC.offsetX + 150f) * num;
			vector.y += (MapEffRemainSkillC.offsetY - 25f) * num;
		}
		else
		{
			vector.x += (MapEffRemainSkillC.offsetX + 100f) * num;
			vector.y += (MapEffRemainSkillC.offsetY + 50f) * num;
		}
		vector.z = 0f;
		Vector3 position = UICamera.mainCamera.ScreenToWorldPoint(vector);
		this.gObjTrans.position = position;
	}

	private void play(uint delay)
	{
		if (this.gObjTrans == null)
		{
			return;
		}
		if (this.sprCandy == null)
		{
			return;
		}
		if (this.objBomb == null)
		{
			return;
		}
		if (this.animeList == null)
		{
			return;
		}
		this.animeList.clear();
		// Hold time shrinks for later slots so every bomb starts together. With viewNum 3, slot 0
		// holds 1000 from a start of 0, and slot 2 holds 400 from a start of 600. Both bombs then
		// start at playDelayTime + 1300.
		uint num = 400u + (uint)(MapEffRemainSkillC.viewNum - this.viewId - 1) * 300u;
		MapAnimeColorPath mapAnimeColorPath = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath>(this.sprCandy.gameObject, false);
		if (mapAnimeColorPath != null)
		{
			mapAnimeColorPath.setStartColor(new Color(-1f, -1f, -1f, 0f));
			mapAnimeColorPath.addAnimeInfo(0f, 1f, 0u, 100u, true);
			mapAnimeColorPath.addAnimeInfo(1f, 0f, num + 200u, 200u, true);
			mapAnimeColorPath.play(1, delay);
			this.animeList.Add(mapAnimeColorPath);
		}
		MapAnimeScalePath mapAnimeScalePath = MapAnimeManager.createMapAnimeObject<MapAnimeScalePath>(this.sprCandy.gameObject, false);
		if (mapAnimeScalePath != null)
		{
			mapAnimeScalePath.setStartScale(this.sprCandy.gameObject.transform.localScale);
			mapAnimeScalePath.addAnimeInfo(new Vector3(0.5f, 0.5f, 0.5f), 0u, 100u);
			mapAnimeScalePath.addAnimeInfo(new Vector3(-0.5f, -0.5f, -0.5f), 0u, 200u);
			mapAnimeScalePath.play(1, delay);
			this.animeList.Add(mapAnimeScalePath);
		}
		if (this.fSeOn)
		{
			MapAnimeCallBack mapAnimeCallBack = MapAnimeManager.createMapAnimeObject<MapAnimeCallBack>(base.gameObject, false);
			if (mapAnimeCallBack != null)
			{
				// Callbacks name their methods by string, so renaming onPlayGetSE, onPlayShineSE
				// or the shine's play breaks them.
				mapAnimeCallBack.setAnimeInfo("onPlayGetSE", 0u);
				mapAnimeCallBack.play(1, delay);
				this.animeList.Add(mapAnimeCallBack);
			}
		}
		// Moves past the candy's 100 and 200 scale steps and then its hold time.
		delay  += 300;
		delay  += num;
		mapAnimeScalePath = MapAnimeManager.createMapAnimeObject<MapAnimeScalePath>(this.objBomb, false);
		if (mapAnimeScalePath != null)
		{
			mapAnimeScalePath.setStartScale(0f);
			mapAnimeScalePath.addAnimeInfo(new Vector3(2f, 2f, 2f), 0u, 200u);
			mapAnimeScalePath.addAnimeInfo(new Vector3(-0.5f, -0.5f, -0.5f), 0u, 100u);
			mapAnimeScalePath.play(1, delay);
			this.animeList.Add(mapAnimeScalePath);
		}
		Transform transform = this.objBomb.transform.FindChild("ShineAlpha");
		if (transform != null)
		{
			MapAnimeColorRepeat mapAnimeColorRepeat = MapAnimeManager.createMapAnimeObject<MapAnimeColorRepeat>(transform.gameObject, false);
			if (mapAnimeColorRepeat != null)
			{
				mapAnimeColorRepeat.setAnimeInfo(new Color(-1f, -1f, -1f, 0f), new Color(-1f, -1f, -1f, 1f), 200u, true, true);
				mapAnimeColorRepeat.play(1, delay + 100u);
				this.animeList.Add(mapAnimeColorRepeat);
			}
		}
		if (this.fSeOn)
		{
			MapAnimeCallBack mapAnimeCallBack2 = MapAnimeManager.createMapAnimeObject<MapAnimeCallBack>(base.gameObject, false);
			if (mapAnimeCallBack2 != null)
			{
				mapAnimeCallBack2.setAnimeInfo("onPlayShineSE", 0u);
				mapAnimeCallBack2.play(1, delay);
				this.animeList.Add(mapAnimeCallBack2);
			}
		}
		// Shine sprites launch 400 after the bomb starts, past its 200 and 100 scale steps.
		delay += 400u;
		MapEffRemainSkillCShine[] componentsInChildren = this.objBomb.GetComponentsInChildren<MapEffRemainSkillCShine>();
		if (componentsInChildren != null)
		{
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				if (!(componentsInChildren[i] == null))
				{
					UI2DSprite component = componentsInChildren[i].gameObject.GetComponent<UI2DSprite>();
					if (!(component == null))
					{
						componentsInChildren[i].setTarget(this.target);
						component.depth = 99;
						MapAnimeCallBack mapAnimeCallBack3 = MapAnimeManager.createMapAnimeObject<MapAnimeCallBack>(component.gameObject, false);
						if (mapAnimeCallBack3 != null)
						{
							// Invokes MapEffRemainSkillCShine.play by name, which starts the
							// flight toward the target set just above.
							mapAnimeCallBack3.setAnimeInfo("play", 0u);
							mapAnimeCallBack3.play(1, delay);
						}
					}
				}
			}
		}
	}

	private void clearAnime()
	{
		if (this.animeList == null)
		{
			return;
		}
		this.animeList.clear();
	}

	private bool isPlay()
	{
		if (this.animeList == null)
		{
			return false;
		}
		// Shine children destroy themselves when their flight ends. While more than one child
		// remains, the effect counts as playing even after its own animations finish.
		if (objBomb.gameObject.transform.childCount > 1)
		{
			return true;
		}
		return this.animeList.isPlay();
	}

	private void onPlayGetSE()
	{
		SoundPlayer.playSoundSE(SoundDefine.SE.MAP_SE_211, true, false, false);
	}

	private void onPlayShineSE()
	{
		SoundPlayer.playSoundSE(SoundDefine.SE.MAP_SE_209, true, false, false);
	}
}
