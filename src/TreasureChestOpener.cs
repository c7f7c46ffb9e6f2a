/*
 * Plays the reveal animation of one prize chest as a chain of steps: Wait, JumpUp, LandAndShrink,
 * Extend, Shine, Disappear. Each step first clears the callbacks of the previous step's tweens. It
 * then either starts tweens whose finish calls the next step or, once fSkip is set, writes the end
 * state and calls the next step directly. Start finds and hides the child sprites before Wait
 * begins the chain, with a delay taken from the index in the object's name. Skip stops every live
 * tween and replays the chain at once, and the parent TreasureChestViewer handles grid scrolling.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/*==========================================================================================

		宝箱をOpenする

============================================================================================*/
public class TreasureChestOpener : MonoBehaviour
{
	/// <summary>
	/// Found on first read from the child named "Prize 2D Sprite" and cached, so later reads skip
	/// the lookup.
	/// </summary>
	public UISprite PrizeSprite
	{
		get
		{
			if (treasureChestSprite == null)
			{
				// 宝箱1
				treasureChestSprite = this.gameObject.transform.FindChild("Prize 2D Sprite").GetComponent<UISprite>();
			}
			return treasureChestSprite;
		}
	}

	/// <summary>
	/// Write-only, and must be set before Start runs, because Start picks the box or card
	/// silhouette child from it.
	/// </summary>
	public bool IsBox
	{
		set
		{
			fBox = value;
		}
	}

	// 定数
	private const float JUMP_H = 10.0f;	// 1度目のジャンプで飛び上がる高さ

	// メンバ
	private UISprite treasureChestSprite;
	/// <summary>
	/// -1 until Wait parses the index from the object name; once it is 0 or more, later Wait calls
	/// skip the delay tween and go straight to JumpUp.
	/// </summary>
	private int currentTreasureChestPosition = -1;
	/// <summary>
	/// Every rotation tween started by the current step, kept so ClearEvent can drop their
	/// callbacks and Skip can disable them.
	/// </summary>
	private List<TweenRotation> tweenRotation = new List<TweenRotation>();
	private UI2DSprite silhouette2DSprite;
	private UI2DSprite item2DSprite;
	private UISprite newSprite;
	private UI2DSprite emissionBlueShine2DSprite;
	private UI2DSprite emissionYellowShine2DSprite;
	private UI2DSprite twinkleShine2DSprite;
	private UI2DSprite emissionBlueNormal2DSprite;
	private UI2DSprite emissionYellowNormal2DSprite;
	private UI2DSprite twinkleNormal2DSprite;
	private TweenPosition tweenPosition;
	private TweenScale tweenScale;
	/// <summary>
	/// Alpha tweens of the current step, handled the same way as tweenRotation.
	/// </summary>
	private List<TweenAlpha> tweenAlpha = new List<TweenAlpha>();
	private bool fBox;
	/// <summary>
	/// Once true it stays true: ClearEvent stops doing anything, and each step writes its end state
	/// instead of tweening.
	/// </summary>
	private bool fSkip;

	//==============================================================================
	//  更新系メソッド.ちなみにラムダ式はTweenに対応していない
	//==============================================================================

	/** 開始時 */
	private void Start()
	{
		// Shows the closed chest; JumpUp hides it again when the silhouette takes over.
		PrizeSprite.enabled = true;

		// The box or card silhouette is chosen here, so IsBox has no effect if it is set after
		// Start.
		if (fBox)
		{
			silhouette2DSprite = this.gameObject.transform.FindChild("SilhouetteBox 2D Sprite").GetComponent<UI2DSprite>();
		}
		else
		{
			silhouette2DSprite = this.gameObject.transform.FindChild("SilhouetteCard 2D Sprite").GetComponent<UI2DSprite>();
		}
		{
			// シルエット(ジャンプさせる用)
			if (silhouette2DSprite != null)
			{
				silhouette2DSprite.enabled = false;
			}
		}

		// アイテム
		item2DSprite = this.gameObject.transform.FindChild("Item 2D Sprite").GetComponent<UI2DSprite>();
		// The item sprite stays hidden until Shine enables it; its collider is switched off here
		// and nothing in this class turns it back on.
		item2DSprite.enabled = false;
		BoxCollider itemBoxCollider = this.gameObject.transform.FindChild("Item 2D Sprite").GetComponent<BoxCollider>();
		itemBoxCollider.enabled = false;

		// NEW
		newSprite = this.gameObject.transform.FindChild("New Sprite").GetComponent<UISprite>();
		// NEW starts invisible through alpha rather than enabled, because Disappear reveals it
		// with an alpha tween to 1.
		newSprite.alpha = 0;

		// エミッション太陽青の輝き
		emissionBlueShine2DSprite = this.gameObject.transform.FindChild("Emission Blue Shine 2D Sprite").GetComponent<UI2DSprite>();
		emissionBlueShine2DSprite.enabled = false;

		// エミッション太陽黄の輝き
		emissionYellowShine2DSprite = this.gameObject.transform.FindChild("Emission Yellow Shine 2D Sprite").GetComponent<UI2DSprite>();
		emissionYellowShine2DSprite.enabled = false;

		// 光の輝きの輝き
		twinkleShine2DSprite = this.gameObject.transform.FindChild("Twinkle Shine 2D Sprite").GetComponent<UI2DSprite>();
		twinkleShine2DSprite.enabled = false;

		// エミッション太陽青通常
		emissionBlueNormal2DSprite = this.gameObject.transform.FindChild("Emission Blue Normal 2D Sprite").GetComponent<UI2DSprite>();
		emissionBlueNormal2DSprite.enabled = false;

		// エミッション太陽黄
		emissionYellowNormal2DSprite = this.gameObject.transform.FindChild("Emission Yellow Normal 2D Sprite").GetComponent<UI2DSprite>();
		emissionYellowNormal2DSprite.enabled = false;

		// 光の輝き
		twinkleNormal2DSprite = this.gameObject.transform.FindChild("Twinkle Normal 2D Sprite").GetComponent<UI2DSprite>();
		twinkleNormal2DSprite.enabled = false;

		Wait();	// 順番調整のためここで呼ぶ
	}

	/** フレーム更新 */
	void Update()
	{
	}

	/** マウスクリック時 */
	void OnClick()
	{
	}

	//==============================================================================
	//  プライベートメソッド
	//==============================================================================

	/** イベントをクリア */
	private void ClearEvent()
	{
		// While skipping this returns at once and the lists keep their tweens; Skip calls it
		// before setting fSkip so live callbacks are still removed.
		if (fSkip)
		{
			return;
		}

		if(tweenPosition != null)
		{
			// Drops the callbacks a step added so they cannot fire after the chain has moved on.
			tweenPosition.onFinished.Clear();
		}
		for (int idx = 0, size = tweenRotation.Count; idx < size; idx++)
		{
			tweenRotation[idx].onFinished.Clear();
		}
		tweenRotation.Clear();
		if(tweenScale != null)
		{
			tweenScale.onFinished.Clear();
		}
		for (int idx = 0, size = tweenAlpha.Count; idx < size; idx++)
		{
			tweenAlpha[idx].onFinished.Clear();
		}
		tweenAlpha.Clear();
	}

	/** 待つ */
	private void Wait()
	{
		ClearEvent();

		// Only the first call parses the index and may tween; with fSkip already set, the tween
		// block is skipped and control reaches the immediate path below.
		if(currentTreasureChestPosition < 0)
		{
			// 宝箱の位置
			currentTreasureChestPosition = int.Parse(Regex.Replace( this.gameObject.name, "^ResultPrizeBonus", string.Empty ));
			// Staggers chests by index: index 0 waits 0.5 s, index 3 waits 3*0.2+0.5 = 1.1 s.
			float delay = (float)currentTreasureChestPosition * 0.2f + 0.5f;
			if (!fSkip)
			{
				// Index 15 asks the parent grid to scroll, passing this chest's own delay
				// (15*0.2+0.5 = 3.5 s).
				if (currentTreasureChestPosition == 15)
				{
					// リミットを超えたのでスクロール
					TreasureChestViewer tcv = this.gameObject.transform.parent.GetComponent<TreasureChestViewer>();
					tcv.Scroll(delay);
				}

				// Rotates the chest to zero angle over the delay; if it already sits at zero this
				// only spends the time before JumpUp.
				tweenRotation.Add(TweenRotation.Begin( this.gameObject, delay,
					Quaternion.AngleAxis(0, Vector3.forward)));

				// 終了したらジャンプへ
				EventDelegate.Add( tweenRotation[0].onFinished, JumpUp );
				return;
			}
		}

		{
			// Sets the rotation the delay tween would have reached, then runs the rest of the
			// chain without waiting.
			this.gameObject.transform.localRotation = Quaternion.AngleAxis(0, Vector3.forward);
			JumpUp();
		}
	}

	/** 飛ぶ */
	private void JumpUp()
	{
		ClearEvent();
		// From here the silhouette stands in for the chest sprite through the jump and squash.
		PrizeSprite.enabled = false;
		silhouette2DSprite.enabled = true;
		if (fSkip)
		{
			// Applies the whole JUMP_H rise at once; LandAndShrink's skip path subtracts the same
			// 10 units.
			Vector3 tempPos = silhouette2DSprite.gameObject.transform.localPosition;
			tempPos.y += TreasureChestOpener.JUMP_H;
			silhouette2DSprite.gameObject.transform.localPosition = tempPos;
			LandAndShrink();
		}
		else
		{
			// ジャンプさせる
			tweenPosition = TweenPosition.Begin(silhouette2DSprite.gameObject, 0.1f, new Vector3(
				silhouette2DSprite.transform.localPosition.x,
				silhouette2DSprite.transform.localPosition.y + TreasureChestOpener.JUMP_H,
				silhouette2DSprite.transform.localPosition.z));

			// 終了したらLandAndShrink()
			EventDelegate.Add( tweenPosition.onFinished, LandAndShrink );
		}
	}

	/** 着陸してから縮む */
	private void LandAndShrink()
	{
		ClearEvent();
		// On the tween path the land takes 0.1 s and the squash 0.3 s, and the next step hangs on
		// the longer scale tween.
		if (fSkip)
		{
			// Undoes JumpUp's +10 and puts scale back to 1, the state the land, squash and Extend
			// end at together.
			Vector3 tempPos = silhouette2DSprite.gameObject.transform.localPosition;
			tempPos.y -= TreasureChestOpener.JUMP_H;
			silhouette2DSprite.gameObject.transform.localPosition = tempPos;
			silhouette2DSprite.gameObject.transform.localScale = new Vector3(1, 1, 1);
			Extend();
		}
		else
		{
			// 着陸させる
			tweenPosition = TweenPosition.Begin(silhouette2DSprite.gameObject, 0.1f, new Vector3(
				silhouette2DSprite.transform.localPosition.x,
				silhouette2DSprite.transform.localPosition.y - TreasureChestOpener.JUMP_H,
				silhouette2DSprite.transform.localPosition.z));

			// 縮ませる
			tweenScale = TweenScale.Begin(silhouette2DSprite.gameObject, 0.3f, new Vector3(
				silhouette2DSprite.transform.localScale.x,
				silhouette2DSprite.transform.localScale.y - 0.5f,
				silhouette2DSprite.transform.localScale.z));

			// 終了したらExtend()
			EventDelegate.Add( tweenScale.onFinished, Extend );
		}
	}

	/** 伸びてから光る */
	private void Extend()
	{
		ClearEvent();
		if (fSkip)
		{
			silhouette2DSprite.gameObject.transform.localScale = new Vector3(1, 1, 1);
			Shine();
		}
		else
		{
			// 伸ばす、光る音
			SoundPlayer.playSoundSE(SoundDefine.SE.SE_COM_BOX_SHINE, true, false, false);

			// Grows Y by the 0.5 that LandAndShrink took off, so a scale of 1 squashed to 0.5
			// returns to 1 in 0.1 s.
			tweenScale = TweenScale.Begin(silhouette2DSprite.gameObject, 0.1f, new Vector3(
				silhouette2DSprite.transform.localScale.x,
				silhouette2DSprite.transform.localScale.y + 0.5f,
				silhouette2DSprite.transform.localScale.z));

			// 終了したらShine()
			EventDelegate.Add( tweenScale.onFinished, Shine );
		}
	}

	/** 光る */
	private void Shine()
	{
		ClearEvent();
		// Every effect sprite is switched on in both paths; the skip path then hides the shine
		// ones by alpha, while the tween path fades them out.
		item2DSprite.enabled = true;
		emissionBlueShine2DSprite.enabled = true;
		emissionYellowShine2DSprite.enabled = true;
		twinkleShine2DSprite.enabled = true;
		emissionBlueNormal2DSprite.enabled = true;
		emissionYellowNormal2DSprite.enabled = true;
		twinkleNormal2DSprite.enabled = true;
		if (fSkip)
		{
			// Zero alpha matches where the fades below end, leaving the item and the normal
			// effects visible for Disappear.
			silhouette2DSprite.alpha = 0;
			emissionBlueShine2DSprite.alpha = 0;
			emissionYellowShine2DSprite.alpha = 0;
			twinkleShine2DSprite.alpha = 0;
			Disappear();
		}
		else
		{
			// 明るくなって消える
			silhouette2DSprite.alpha = 0.7f;
			// The silhouette starts from 0.7 and fades to 0; every tween here lasts 0.5 s and is
			// stored so Skip can stop it.
			tweenAlpha.Add(TweenAlpha.Begin(silhouette2DSprite.gameObject, 0.5f, 0));

			tweenRotation.Add(TweenRotation.Begin( emissionBlueShine2DSprite.gameObject, 0.5f,
				Quaternion.AngleAxis(45F, Vector3.forward)));
			tweenAlpha.Add(TweenAlpha.Begin(emissionBlueShine2DSprite.gameObject, 0.5f, 0));

			tweenRotation.Add(TweenRotation.Begin( emissionYellowShine2DSprite.gameObject, 0.5f,
				Quaternion.AngleAxis(-45F, Vector3.forward)));
			tweenAlpha.Add(TweenAlpha.Begin(emissionYellowShine2DSprite.gameObject, 0.5f, 0));

			tweenAlpha.Add(TweenAlpha.Begin(twinkleShine2DSprite.gameObject, 0.5f, 0));

			tweenRotation.Add(TweenRotation.Begin( emissionBlueNormal2DSprite.gameObject, 0.5f,
				Quaternion.AngleAxis(22.5F, Vector3.forward)));

			// This last rotation added carries the Disappear callback, and since all tweens here
			// last 0.5 s they end together.
			tweenRotation.Add(TweenRotation.Begin( emissionYellowNormal2DSprite.gameObject, 0.5f,
				Quaternion.AngleAxis(-22.5F, Vector3.forward)));

			// 終了したらDisappear()
			EventDelegate.Add( tweenRotation[tweenRotation.Count-1].onFinished, Disappear );
		}
	}

	/** 消える */
	private void Disappear()
	{
		ClearEvent();
		if (fSkip)
		{
			// Same end state the tweens below reach: NEW fully shown, normal effects hidden.
			newSprite.alpha = 1;
			emissionBlueNormal2DSprite.alpha = 0;
			emissionYellowNormal2DSprite.alpha = 0;
			twinkleNormal2DSprite.alpha = 0;
		}
		else
		{
			// 消える
			tweenAlpha.Add(TweenAlpha.Begin(newSprite.gameObject, 0.5f, 1));

			tweenRotation.Add(TweenRotation.Begin( emissionBlueNormal2DSprite.gameObject, 0.5f,
				Quaternion.AngleAxis(45F, Vector3.forward)));
			tweenAlpha.Add(TweenAlpha.Begin(emissionBlueNormal2DSprite.gameObject, 0.5f, 0));

			tweenRotation.Add(TweenRotation.Begin( emissionYellowNormal2DSprite.gameObject, 0.5f,
				Quaternion.AngleAxis(-45F, Vector3.forward)));
			tweenAlpha.Add(TweenAlpha.Begin(emissionYellowNormal2DSprite.gameObject, 0.5f, 0));

			// The final callback only clears callbacks, so the chain stops here.
			tweenAlpha.Add(TweenAlpha.Begin(twinkleNormal2DSprite.gameObject, 0.5f, 0));
			// 終了したらClear()
			EventDelegate.Add( tweenAlpha[tweenAlpha.Count-1].onFinished, ClearEvent );
		}

		// Runs right after the tweens start or the end state is written, without waiting for the
		// fades.
		TreasureChestViewer tcv = this.gameObject.transform.parent.GetComponent<TreasureChestViewer>();
		// Only the chest whose index equals the viewer's TreasureChestCount starts the item
		// window's scroll.
		if(tcv.TreasureChestCount == currentTreasureChestPosition )
		{
			// アイテムウィンドウのスライドを実行
			ResultItem setScroll = GameObject.Find("ResultItemWindow").GetComponent<ResultItem>();
			setScroll.SetScrolling();
		}
	}

	/** スキップする */
	public void Skip()
	{
		// Disables each live tween so it stops animating and does not reach its finish.
		if(tweenPosition != null)
		{
			tweenPosition.enabled = false;
		}
		for (int idx = 0, size = tweenRotation.Count; idx < size; idx++)
		{
			tweenRotation[idx].enabled = false;
		}
		if (tweenScale != null)
		{
			tweenScale.enabled = false;
		}
		for (int idx = 0, size = tweenAlpha.Count; idx < size; idx++)
		{
			tweenAlpha[idx].enabled = false;
		}
		// Must run before fSkip is set, because ClearEvent does nothing once skipping.
		ClearEvent();

		fSkip = true;
		TreasureChestViewer tcv = this.gameObject.transform.parent.GetComponent<TreasureChestViewer>();
		// Snaps the grid to its scrolled position before the chain replays.
		tcv.ScrollSkip();
		// Replays the chain from its current start point; each step now writes its end state and
		// calls the next directly.
		Wait();
	}
}
