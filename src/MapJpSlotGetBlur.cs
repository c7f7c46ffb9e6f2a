/*
 * Plays a short burst on a bonus-award object. play clones the object, attaches the clone under
 * it, strips this component from the clone, and gives the clone's sprites blurShader and a higher
 * depth. It then runs a two-step scale path on the original while the clone gets an alpha
 * animation from 1 to 0 and its own scale path. The two scale animations go into animeList, which
 * isPlaying polls and stop clears before destroying the clone. stop does nothing until play has
 * created animeList.
 */
using System;
using UnityEngine;


/// <summary>
/// ボーナス獲得演出のブラー
/// </summary>
public class MapJpSlotGetBlur : MonoBehaviour
{
	/// <summary>
	/// 拡大時間.
	/// </summary>
	const uint 						SCALE_IN_TIME = 200;
	/// <summary>
	/// 縮小時間.
	/// </summary>
	const uint 						SCALE_DOWN_TIME = 200;
	/// <summary>
	/// 再生時間.
	/// </summary>
	public const uint 				PLAY_TOTAL_TIME = 400;
	/// <summary>
	/// お祝いオブジェ.
	/// </summary>
	private GameObject 				srcObj = null;
	
	/// <summary>
	/// 拡大の開始スケール.
	/// </summary>
	[SerializeField] private float 	initScaleSize = 1.5f;
	/// <summary>
	/// アニメリスト.
	/// </summary>
	private MapAnimeList 			animeList = null;
	[SerializeField] private Shader blurShader = null;
	
	/// <summary>
	/// 拡大赤色オブジェ.
	/// </summary>
	protected GameObject blurObj;

	/// <summary>
	/// 再生.
	/// </summary>
	/// <param name="delay">待機フレーム.</param>
	public virtual void play(uint delay)
	{
		Transform pTrans = gameObject.transform;
		blurObj = (GameObject)Instantiate(gameObject, new Vector3(0,0,0), Quaternion.identity);
		if(null != blurObj)
		{
			MapJpSlotGetBlur blur = blurObj.GetComponent<MapJpSlotGetBlur>();
			if(null != blur)
			{
				// The clone carries a copy of this component; destroying it keeps the clone from
				// acting as a second MapJpSlotGetBlur.
				Destroy(blur);
				blur = null;
			}
			
			//親子設定
			MyUtils.setRelationShip(pTrans, blurObj.transform, true);
			blurObj.transform.localScale = new Vector3(1, 1, 1);
			
			//深度調整
			MyUI2DSprite[] uiList = blurObj.GetComponentsInChildren<MyUI2DSprite>();
			if(null != uiList && uiList.Length > 0)
			{
				MyUI2DSprite[] infoList = gameObject.GetComponentsInChildren<MyUI2DSprite>();
				if(null != blurShader)
				{
					foreach(MyUI2DSprite ui in uiList)
					{
						//深度と種類は重複しない想定
						foreach(MyUI2DSprite info in infoList)
						{
							// Clone and original sprites are paired by name, on the assumption
							// that names are unique. The clone takes the original's width and
							// height and is raised by the number of clone sprites (with 3 sprites,
							// depth 5 becomes 8).
							if(ui.name.Equals(info.name))
							{
								ui.setViewSize(info.getWidth(), info.getHeight());
								ui.setDepth(ui.getDepth() + uiList.Length);//剥がれる時はそのままでいい
								ui.setShader(blurShader);
								break;
							}
						}
					}
				}
			}
			else
			{
				// Fallback when the clone has no MyUI2DSprite: each UI2DSprite goes up one depth
				// step and takes the blur shader, provided blurShader is set.
				UI2DSprite[] uiSpriteList = blurObj.GetComponentsInChildren<UI2DSprite>();
				if(null != uiSpriteList && null != blurShader)
				{
					foreach(UI2DSprite ui in uiSpriteList)
					{
						ui.depth++;
						ui.shader = blurShader;
					}
				}
			}
		}

		animeList = new MapAnimeList();
		
		// overSize is added to the first scale target and used negated as the second step; with
		// the default initScaleSize of 1.5 the first target is (3, 3, 3) and the second is (-1.5,
		// -1.5, -1.5).
		float overSize = 1.5f;
		//スケールアニメ
		MapAnimeScalePath anime = MapAnimeManager.createMapAnimeObject<MapAnimeScalePath>(gameObject, false);
		if(null != anime)
		{
			anime.setStartScale(0.0f);
			
			// The two steps last SCALE_IN_TIME and SCALE_DOWN_TIME, 200 each, which add up to
			// PLAY_TOTAL_TIME (400), the duration of the clone's alpha animation.
			anime.addAnimeInfo(new Vector3(initScaleSize+overSize, initScaleSize+overSize, initScaleSize+overSize), 0, SCALE_IN_TIME);
			//t縮小アニメ
			anime.addAnimeInfo(new Vector3(-overSize, -overSize, -overSize), 0, SCALE_DOWN_TIME);
			anime.play(1, delay);
			animeList.Add(anime);
		}
		
		//フェードアニメ
		MapAnimeColor animeColor = MapAnimeManager.createMapAnimeObject<MapAnimeColor>(blurObj, false);
		// The alpha animation is not added to animeList, so isPlaying does not wait on it.
		if(animeColor != null)
		{
			animeColor.setAnimeInfo(new Color(-1.0f, -1.0f, -1.0f, 1.0f), new Color(-1, -1, -1, 0), PLAY_TOTAL_TIME, true);
			animeColor.play(1, delay);
		}
		
		//子オブジェ側
		anime = MapAnimeManager.createMapAnimeObject<MapAnimeScalePath>(blurObj, false);
		if(null != anime)
		{
			anime.setStartScale(0.0f);
			// The clone's path starts with a zero-length step to scale 1, then adds an overSize
			// step whose second argument is SCALE_IN_TIME, where the original's steps pass 0.
			anime.addAnimeInfo(new Vector3(1.0f, 1.0f, 1.0f), 0, 0);

			//t縮小アニメ
			anime.addAnimeInfo(new Vector3(overSize, overSize, overSize), SCALE_IN_TIME, SCALE_DOWN_TIME);
			anime.play(1, delay);
			animeList.Add(anime);
		}
	}

	/// <summary>
	/// 停止.
	/// </summary>
	public void stop()
	{
		// animeList doubles as the played marker: it is null before play and after stop, so a
		// second stop returns at once.
		if(null == animeList){ return; }
		animeList.clear();
		animeList = null;
		if(null != blurObj)
		{
			Destroy(blurObj);
			blurObj = null;
		}
	}

	/// <summary>
	/// 再生中かどうかの確認
	/// </summary>
	/// <returns><c>true</c>, 再生中, <c>false</c> 停止中.</returns>
	public bool isPlaying()
	{
		if(null == animeList){ return(false); }
		return(animeList.isPlay());
	}
}
