/*
 * Shows a pointing-finger prefab under a parent UI transform and loops a spring animation on its
 * child named "Yubi" using iTween. Create instantiates and places it. startNormalAnime moves and
 * rotates the child, while startSpecialAnime only moves it. When the move tween completes,
 * OnCompleteHandler stops the tweens and starts waitAnime, which after one second returns the
 * child to its base pose and replays the stored tweens. The motion repeats until stopAnime runs or
 * the object is destroyed.
 */
using System;
using System.Collections;
using UnityEngine;

public class MapBtlFooterYubi : MonoBehaviour
{
	public enum ANIME_TYPE
	{
		NONE,
		NORMAL,
		SPECIAL
	}

	private GameObject gObj;

	private Transform gObjTrans;

	private GameObject yubiObj;

	private Transform yubiTrans;

	private Hashtable moveHash;

	private Hashtable rotHash;

	private MapBtlFooterYubi.ANIME_TYPE animeType;

	private bool IsFinish;

	/// <summary>
	/// The child's local position captured at initialize; every move target is an offset from it.
	/// </summary>
	private Vector3 basepos;

	private Vector3 baseangle;

	public static MapBtlFooterYubi Create()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefab/MapBtlCommon/MapBtlFooterYubi")) as GameObject;
		if (gameObject == null)
		{
			return null;
		}
		return gameObject.GetComponent<MapBtlFooterYubi>();
	}

	/// <summary>
	/// Returns null when the prefab cannot be instantiated; otherwise parents, places and sets
	/// depth before returning.
	/// </summary>
	public static MapBtlFooterYubi Create(Transform parent, Vector3 pos, int depth = 10)
	{
		MapBtlFooterYubi mapBtlFooterYubi = MapBtlFooterYubi.Create();
		if (mapBtlFooterYubi == null)
		{
			return null;
		}
		mapBtlFooterYubi.initialize(parent, pos, depth);
		return mapBtlFooterYubi;
	}

	private void OnDestroy()
	{
		this.stopAnime();
	}

	private void initialize(Transform parent, Vector3 pos, int depth)
	{
		this.gObj = base.gameObject;
		this.gObjTrans = base.gameObject.transform;
		this.yubiTrans = this.gObjTrans.FindChild("Yubi");
		if (this.yubiTrans != null)
		{
			this.yubiObj = this.yubiTrans.gameObject;
		}
		if (parent != null)
		{
			MyUtils.setRelationShip(parent, this.gObjTrans, true);
		}
		this.gObjTrans.localPosition = pos;
		// The panel gets depth and the finger sprite depth + 2, e.g. 10 and 12.
		this.setDepth(depth);
		this.initAnime();
	}

	public void setDepth(int depth)
	{
		if (this.gObj == null)
		{
			return;
		}
		UIPanel component = this.gObj.GetComponent<UIPanel>();
		if (component != null)
		{
			component.depth = depth;
		}
		if (this.yubiObj == null)
		{
			return;
		}
		UISprite component2 = this.yubiObj.GetComponent<UISprite>();
		if (component2 != null)
		{
			component2.depth = depth + 2;
		}
	}

	private void initAnime()
	{
		this.animeType = MapBtlFooterYubi.ANIME_TYPE.NONE;
		this.moveHash = null;
		this.rotHash = null;
		this.IsFinish = false;
		this.basepos = Vector3.zero;
		this.baseangle = Vector3.zero;
		if (this.yubiTrans != null)
		{
			this.basepos = this.yubiTrans.localPosition;
		}
	}

	public void stopAnime()
	{
		// Nulling both tables keeps a pending replay from finding anything to restart.
		if (this.animeType != MapBtlFooterYubi.ANIME_TYPE.NONE)
		{
			base.StopCoroutine("waitAnime");
			iTween.Stop(this.yubiObj);
			if (this.moveHash != null)
			{
				this.moveHash.Clear();
				this.moveHash = null;
			}
			if (this.rotHash != null)
			{
				this.rotHash.Clear();
				this.rotHash = null;
			}
		}
		this.IsFinish = false;
	}

	private IEnumerator waitAnime()
	{
		yield return new WaitForSeconds(1f);
		base.StopCoroutine("waitAnime");
		if (this.yubiObj != null)
		{
			// The pose is reset before replaying so each loop starts from the same point.
			this.yubiTrans.localPosition = this.basepos;
			this.yubiTrans.localEulerAngles = this.baseangle;
			this.IsFinish = false;
			if (this.moveHash != null)
			{
				iTween.MoveTo(this.yubiObj, this.moveHash);
			}
			if (this.rotHash != null)
			{
				iTween.RotateTo(this.yubiObj, this.rotHash);
			}
		}
		yield break;
	}

	private void OnCompleteHandler()
	{
		// IsFinish lets only one waitAnime start per cycle even if the completion callback fires
		// again; it is cleared when the replay begins.
		if (this.IsFinish)
		{
			return;
		}
		this.IsFinish = true;
		iTween.Stop(this.yubiObj);
		base.StartCoroutine("waitAnime");
	}

	public void startNormalAnime(Vector3 addPosition, Vector3 baseAngle, Vector3 addAngle)
	{
		this.stopAnime();
		this.IsFinish = false;
		this.moveHash = new Hashtable();
		this.moveHash.Add("x", this.basepos.x + addPosition.x);
		this.moveHash.Add("y", this.basepos.y + addPosition.y);
		this.moveHash.Add("time", 1f);
		this.moveHash.Add("islocal", true);
		this.moveHash.Add("easetype", iTween.EaseType.spring);
		// Only the move tween reports completion, so the loop timing follows the move and the
		// rotation has no callback.
		this.moveHash.Add("oncomplete", "OnCompleteHandler");
		this.moveHash.Add("oncompletetarget", base.gameObject);
		iTween.MoveTo(this.yubiObj, this.moveHash);
		// The rotation runs from baseAngle to baseAngle + addAngle, and waitAnime resets to
		// baseAngle each loop.
		this.baseangle = baseAngle;
		this.yubiTrans.localEulerAngles = this.baseangle;
		this.rotHash = new Hashtable();
		this.rotHash.Add("x", this.baseangle.x + addAngle.x);
		this.rotHash.Add("y", this.baseangle.y + addAngle.y);
		this.rotHash.Add("z", this.baseangle.z + addAngle.z);
		this.rotHash.Add("time", 1f);
		this.rotHash.Add("islocal", true);
		this.rotHash.Add("easetype", iTween.EaseType.spring);
		iTween.RotateTo(this.yubiObj, this.rotHash);
		this.animeType = MapBtlFooterYubi.ANIME_TYPE.NORMAL;
	}

	public void startSpecialAnime(Vector3 addPosition, Vector3 baseAngle)
	{
		this.stopAnime();
		this.IsFinish = false;
		this.moveHash = new Hashtable();
		this.moveHash.Add("x", this.basepos.x + addPosition.x);
		this.moveHash.Add("y", this.basepos.y + addPosition.y);
		this.moveHash.Add("time", 1f);
		this.moveHash.Add("islocal", true);
		this.moveHash.Add("easetype", iTween.EaseType.spring);
		this.moveHash.Add("oncomplete", "OnCompleteHandler");
		this.moveHash.Add("oncompletetarget", base.gameObject);
		iTween.MoveTo(this.yubiObj, this.moveHash);
		// No rotation table is built here, and rotHash is null at this point, so each replay
		// restarts only the move.
		this.baseangle = baseAngle;
		this.yubiTrans.localEulerAngles = this.baseangle;
		this.animeType = MapBtlFooterYubi.ANIME_TYPE.SPECIAL;
	}
}
