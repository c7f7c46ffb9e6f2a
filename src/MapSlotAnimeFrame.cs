/*
 * Animates the reel frame. On appear the frame is placed below the visible area, moved back up by
 * the same distance and then rotated. On disappear it either rotates and moves by slideHeight
 * again, or scales to 1.5. slideHeight links the two sequences, so the disappear move uses the
 * value from the last successful appear setup. Awake lowers the depth of this object's UIPanel and
 * its child panels by one before the base Awake stores the transform the animations move.
 */
using System;
using UnityEngine;

/// <summary>
/// スロットの枠演出.
/// </summary>
[System.Serializable]
public class MapSlotAnimeFrame : MapSlotAnimeBase
{
	/// <summary>
	/// 移動時間.
	/// </summary>
	public const uint SLIDE_IN_TIME = 300;
	/// <summary>
	/// 上昇回転時間.
	/// </summary>
	public const uint ROTATE_UP_TIME = 500;
	/// <summary>
	/// 下降回転時間.
	/// </summary>
	public const uint ROTATE_DOWN_TIME = 100;
	/// <summary>
	/// 拡大消滅待機時間.
	/// </summary>
	public const uint SCALE_OUT_DELAY_TIME = 450;
	/// <summary>
	/// 拡大消滅時間.
	/// </summary>
	public const uint SCALE_OUT_TIME = 200;

	/// <summary>
	/// 枠のスプライト.
	/// </summary>
	protected UISprite spriteFrame = null;
	/// <summary>
	/// 行リールの表示領域の下へ移動させる時の移動距離.
	/// </summary>
	private float slideHeight = 0.0f;
	
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		//スプライト取得
		spriteFrame = this.GetComponent<UISprite>();

		//深度補正
		int revDepth = -1;
		// GetComponentsInChildren also returns the object's own panel, so the loop below skips it
		// to keep it from dropping twice.
		UIPanel parentPanel = this.gameObject.GetComponent<UIPanel>();
		if(parentPanel != null)
		{
			parentPanel.depth += revDepth;
		}
		UIPanel[] childPanel = this.gameObject.GetComponentsInChildren<UIPanel>();
		if(childPanel != null && childPanel.Length > 0)
		{
			for(int ii = 0 ; ii < childPanel.Length ; ii++)
			{
				if(childPanel[ii] == parentPanel){ continue; }
				childPanel[ii].depth += revDepth;
			}
		}
		// Sets gObjTrans, which initializeAppear and initializeDisAppear use to position and scale
		// the frame.
		base.Awake();
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	protected virtual void Update()
	{
	}

	/// <summary>
	/// 出現演出の初期化
	/// </summary>
	/// <returns><c>true</c>, 初期化が行われた時, <c>false</c> それ以外.</returns>
	public override bool initializeAppear()
	{
		if(!base.initializeAppear())
		{
			return(false);
		}

		Vector2 viewSize = MapUIViewPoint.getUIScreenSize();

		gameObject.SetActive(true);
		//初期値設定
		gObjTrans.localScale = new Vector3(1, 1, 1);
		
		//だめだ描画位置の調整がむずかしい
		Vector3 parentScale = -gameObject.transform.parent.localPosition;
		if(null != spriteFrame)
		{
			// The negated parent local position shifts the distance by where the parent sits, so a
			// parent transform is required. Example: a screen 1280 high, a sprite 200 high and a
			// parent at y 100 give -((1280 + 200) / 2) - 100 = -840.
			slideHeight = -((viewSize.y + spriteFrame.height) / 2) + parentScale.y;
			Vector3 downVec = gObjTrans.localPosition;
			downVec.y = slideHeight;
			gObjTrans.localPosition = downVec;
			
			gObjTrans.localScale = new Vector3(1, 1, 1);

			spriteFrame.alpha = 1.0f;
		}
		return(true);
	}

	/// <summary>
	/// 出現演出の再生
	/// </summary>
	public override void playAppear()
	{
		initializeAppear();
		clearAnime();

		MapAnimeMove move = MapAnimeManager.createMapAnimeObject<MapAnimeMove>(gameObject, false);
		if(move != null)
		{
			// Moves by -slideHeight (+840 in the example above) with the second argument 600; the
			// rotation below uses 900, which equals 600 plus SLIDE_IN_TIME (300).
			move.setAnimeInfo(new Vector3(0, -slideHeight, 0), SLIDE_IN_TIME);
			move.play(1, 600);
			animeList.Add(move);
		}

		MapAnimeRotateSlot rotate = MapAnimeManager.createMapAnimeObject<MapAnimeRotateSlot>(gameObject, false);
		if(rotate != null)
		{
			// +方向 = 左回転、-方向 = 右回転
			rotate.setAnimeInfo(new Vector3(0, 0, 4), ROTATE_UP_TIME);
			rotate.play(1, 900);
			animeList.Add(rotate);
		}
	}

	/// <summary>
	/// 消去演出の初期化
	/// </summary>
	/// <returns><c>true</c>, 初期化が行われた時, <c>false</c> それ以外.</returns>
	protected override bool initializeDisAppear()
	{
		if(!base.initializeDisAppear())
		{
			return(false);
		}
		
		if(null != spriteFrame)
		{
			// Resets position, scale and alpha so the disappear animations start from a known
			// pose.
			gObjTrans.localPosition = new Vector3(0, 0, 0);
			gObjTrans.localScale = new Vector3(1, 1, 1);
			spriteFrame.alpha = 1.0f;
		}
		return(true);
	}

	/// <summary>
	/// 消去演出の再生
	/// </summary>
	/// <param name="fBlank">消滅させるときのアニメーションを取るかどうか</param>
	public override void playDisAppear(bool fBlank = false)
	{
		initializeDisAppear();

		// With fBlank the frame turns 15 on z over ROTATE_DOWN_TIME (100), then moves by
		// slideHeight, the opposite of the appear move, with 550 as the second argument. Otherwise
		// it only scales to 1.5 over SCALE_OUT_TIME with 250.
		if(fBlank)
		{
			MapAnimeRotate rotate = MapAnimeManager.createMapAnimeObject<MapAnimeRotate>(gameObject, false);
			if(rotate != null)
			{
				//一旦枠を戻す
				rotate.setAnimeInfo(new Vector3(0, 0, 15), ROTATE_DOWN_TIME);
				rotate.play(1, 0);
				animeList.Add(rotate);
			}

			MapAnimeMove move = MapAnimeManager.createMapAnimeObject<MapAnimeMove>(gameObject, false);
			if(move != null)
			{
				move.setAnimeInfo(new Vector3(0, slideHeight, 0), SLIDE_IN_TIME);
				move.play(1, 550);
				animeList.Add(move);
			}
		}
		else
		{
			MapAnimeScale scale = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(gameObject, false);
			if(scale != null)
			{
				scale.setAnimeInfo(new Vector3(1.5f, 1.5f, 1.5f), SCALE_OUT_TIME);
				scale.play(1, 250);
				animeList.Add(scale);
			}			
		}
	}
}
