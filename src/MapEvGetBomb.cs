/*
 * Plays a short burst effect: a sprite that swells and settles, a repeating alpha pulse on a
 * ShineAlpha child, a sound, and then child shine effects started after a delay. Shine sprites for
 * each BombShineColor are cached once in a static array and shared by all instances, and
 * setBombColor assigns the one for the chosen color to every UI2DSprite under the object. Both
 * createInstance overloads load the prefab, add this component, apply the color and parent it
 * under an optional target. isPlaying also stays true while the object has more than one child.
 */
using UnityEngine;


public class MapEvGetBomb : MapEvEffect 
{
#region enum tiny class struct interface


	/// <summary>
	/// 白吸い込まれエフェクトの色情報（Prefabと合わせてね！）
	/// </summary>
	public enum BombShineColor : byte
	{
		/// <summary>
		/// The values index sprShines, and loadShineSprites looks each one up as kira_c plus the
		/// value, so Gray loads kira_c0 and Red kira_c5; Max sizes the array at 6.
		/// </summary>
		Gray = 0,
		Yellow,
		Green,
		Blue,
		Purple,
		Red,
		
		Max
	}

	/// <summary>
	/// Lengths of the swell and settle segments of the scale animation, 200 then 100.
	/// </summary>
	public const uint BOMB_TIME			= 200;
	public const uint BOMB_2_TIME		= 100;

#endregion
#region member var
	
	private UI2DSprite[] shines;
	private BombShineColor shineColor;

#endregion
#region static method

	/// <summary>
	/// スプライト（静的）
	/// </summary>
	protected static Sprite[] sprShines = null;
	
	/// <summary>
	/// シャインの色揃いスプライトを読み込む
	/// </summary>
	public static void loadShineSprites()
	{
		// Loads only once; releaseShineSprites sets the cache back to null so the next call
		// reloads it.
		if (sprShines != null)
			return;
		
		Sprite[] sp = MapResPath.instance.loadSprites("MapEventEffect", MapResPath.ImageKind.Def);
		if (sp == null)
			return;
		
		int shineSpriteNum = (int)BombShineColor.Max;
		sprShines = new Sprite[shineSpriteNum];
		for (int i = 0; i < shineSpriteNum; ++i )
			sprShines[i] = MyUtils.searchSprite(sp, "kira_c" + i);
	}
	
	/// <summary>
	/// シャインの色揃いスプライトを解放する
	/// </summary>
	public static void releaseShineSprites()
	{
		sprShines = null;
	}

	public static MapEvGetBomb createInstance(Transform parent, Transform target, BombShineColor color)
	{
		GameObject prefab = MapResPath.instance.loadPrefab("MapEvGetBomb", MapResPath.PrefabKind.Effect);
		if (prefab == null)
			return null;
		
		// On an active object, adding the component runs Awake, which collects the child sprites;
		// setBombColor below can then assign the sprite once loadShineSprites has filled the
		// cache.
		MapEvGetBomb ret = prefab.AddComponent<MapEvGetBomb>();
		if (ret != null)
		{
			loadShineSprites();
			ret.setBombColor(color);
			
			if (target != null)
			{
				MyUtils.setRelationShip(target, prefab.transform);
			}
			
			if (parent != null)
			{
				// Parents outside the MenuUI layer have their position converted from the map
				// camera to the UI camera; parents already in that layer just have their position
				// copied.
				if (LayerMask.NameToLayer("MenuUI") != parent.gameObject.layer)
				{
					// パーティクルをUIの層に持ってくるため、カメラのワールド座標でスクリーン座標を取得し、
					// Z座標を修正しUIカメラの座標に戻すという変換をする
					MapCameraManager mcm = MapCameraManager.getInstance();
					if (mcm != null)
					{
						MapCamera mapMainCamera = mcm.getCamera(MapDefine.MapCameraId.MapMain);
						// Uses the parent's world position as the start point, not the target's.
						Vector3 tmpScreenPos = mapMainCamera.comCamera.WorldToScreenPoint(parent.position);
						tmpScreenPos.z = 0;
						Vector3 tmpUiWorldPos = UICamera.mainCamera.ScreenToWorldPoint(tmpScreenPos);
						prefab.transform.position = tmpUiWorldPos;
					}
				}
				else
				{
					prefab.transform.position = parent.transform.position;
				}
			}
		}
		return ret;
	}

	public static MapEvGetBomb createInstance(Vector3 startWorldPosition, Transform target, BombShineColor color)
	{
		GameObject prefab = MapResPath.instance.loadPrefab("MapEvGetBomb", MapResPath.PrefabKind.Effect);
		if (prefab == null)
			return null;
		
		MapEvGetBomb ret = prefab.AddComponent<MapEvGetBomb>();
		if (ret != null)
		{
			loadShineSprites();
			ret.setBombColor(color);
			
			if (target != null)
			{
				MyUtils.setRelationShip(target, prefab.transform);
			}
			
			// Here the given world position is used as it is, with no camera conversion.
			prefab.transform.position = startWorldPosition;
		}
		return ret;
	}

#endregion
#region MonoBehaviour method

	private void Awake()
	{
		if (shines==null)
			shines = gameObject.GetComponentsInChildren<UI2DSprite>();
		// Applies the stored color, which is the default Gray at this point; createInstance sets
		// the requested color afterward.
		setBombColor(shineColor);
	}

#endregion
	//================================================================
	// maim
	//================================================================
#region main method

	/// <summary>
	/// 色指定
	/// </summary>
	/// <param name="color">Color.</param>
	public void setBombColor(BombShineColor color)
	{
		// The color is stored even when shines or cached sprites are missing, so Awake can apply
		// it later.
		shineColor = color;
		
		if (shines == null)
			return;
		if (sprShines == null)
			return;
		
		// The enum value is used directly as the index into sprShines.
		byte idx = (byte)color;
		foreach(UI2DSprite sp in shines)
		{
			if (sp == null)
				continue;
			
			sp.nextSprite = sprShines[idx];
		}
	}

	/// <summary>
	/// エフェクトアニメーション再生
	/// </summary>
	/// <param name="fNegative">If set to <c>true</c> f negative.</param>
	public override void playEffectAnimation(bool fNegative = false)
	{
		// 再生中なら戻る
		if (effectPlayList != null) 
			return;

		// Must run before the Add calls below, which use effectPlayList without a null check.
		base.playEffectAnimation(fNegative);

		uint playTimeBuf = 0;

		// ジワッと出てから爆発
		{
			MapAnimeScalePath scaleAnimeBomb = MapAnimeManager.createMapAnimeObject<MapAnimeScalePath>(
				gameObject,
				false );
			if (scaleAnimeBomb != null)
			{
				// Scale starts at 0 and runs through two segments, 200 then 100, so the swell and
				// settle last 300 in all.
				scaleAnimeBomb.setStartScale(0f);
				scaleAnimeBomb.addAnimeInfo(new Vector3(2.5f, 2.5f, 2.5f), 0, BOMB_TIME);
				scaleAnimeBomb.addAnimeInfo(new Vector3(-1.5f, -1.5f, -1.5f), 0, BOMB_2_TIME);
				scaleAnimeBomb.play(1, playTimeBuf);
				effectPlayList.Add(scaleAnimeBomb);
			}
			
			Transform trans = gObjTrans.FindChild("ShineAlpha");
			if( trans != null )
			{
				MapAnimeColorRepeat animeColor3 = MapAnimeManager.createMapAnimeObject<MapAnimeColorRepeat>(trans.gameObject, false);
				if (animeColor3 != null)
				{
					animeColor3.setAnimeInfo(new Color(-1f, -1f, -1f, 0.0f), new Color(-1, -1, -1, 1f), BOMB_TIME, true, true);
					// The alpha pulse starts 100 in, while the swell is still running.
					animeColor3.play(1, playTimeBuf + BOMB_2_TIME);
					effectPlayList.Add(animeColor3);
				}
			}
			
			MapAnimeCallBack callback3 = MapAnimeManager.createMapAnimeObject<MapAnimeCallBack>(
				gameObject,
				false );
			if (callback3 != null)
			{
				callback3.setAnimeInfo("onPlayShineSE", 0);
				callback3.play(1, playTimeBuf);
				effectPlayList.Add(callback3);
			}
		}
		
		// The shine children start at 400, 100 after the 300-long scale animation ends.
		playTimeBuf += 400;
		
		
		// 集まっていく感じのを放つ
		MapEffRemainSkillCShine[] remainItemShines = gameObject.GetComponentsInChildren<MapEffRemainSkillCShine>();
		if (remainItemShines != null)
		{
			foreach (MapEffRemainSkillCShine ev in remainItemShines)
			{
				if (ev == null) continue;
				
				UI2DSprite sp = ev.gameObject.GetComponent<UI2DSprite>();
				if (sp == null) continue;
				
				// 白引き込まれは親は入るが、座標はゲームオブジェクトの位置で置きたいから、そのままで
				ev.setTarget(gObjTrans.parent);
				
				// 今の処描写優先度が小さいので前へ
				sp.depth = 99;
				
				// These callbacks call play on each shine sprite's object at 400, and they are not
				// added to effectPlayList.
				MapAnimeCallBack callBack = MapAnimeManager.createMapAnimeObject<MapAnimeCallBack>(sp.gameObject, false);
				if (callBack == null)
					continue;
				
				callBack.setAnimeInfo("play");
				callBack.play(1, playTimeBuf);
			}
		}
	}
	
	/// <summary>
	/// 再生中か
	/// </summary>
	/// <returns><c>true</c>, if playing was ised, <c>false</c> otherwise.</returns>
	public override bool isPlaying()
	{
		if (base.isPlaying())
			return true;
		
		// Also counts children: returns true while more than one child is left under this object.
		if (gameObject.transform.childCount > 1)
			return true;
		
		return false;
	}

	private void onPlayShineSE()
	{
		SoundPlayer.playSoundSE(SoundDefine.SE.SE_63_MapBombShine, true, false, false);
	}

#endregion
}
