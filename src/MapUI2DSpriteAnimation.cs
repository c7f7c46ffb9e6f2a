/*
 * Lets an Animator drive a UI2DSprite. The animator changes the hidden SpriteRenderer's sprite,
 * and each frame Update keeps that renderer off and copies its sprite into nextSprite. setAnimator
 * clears all three components for a negative id, or attaches an enemy's animator asset by id.
 */
using System;
using UnityEngine;

///
///	マップ画面上のオブジェクト管理
///
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(UI2DSprite))]
public class MapUI2DSpriteAnimation : MonoBehaviour {

	/// <summary>
	/// Components are cached through weak references and fetched again with GetComponent whenever
	/// the target is gone.
	/// </summary>
	private System.WeakReference animator_ = new System.WeakReference(null);
	private System.WeakReference spriteRenderer_ = new System.WeakReference(null);
	private System.WeakReference ui2dSprite_ = new System.WeakReference(null);

	private Animator animator {
		get {
			object animator = animator_.Target;
			if (animator == null) {
				animator = GetComponent<Animator>();
				animator_.Target = animator;
			}
			return animator as Animator;
		}
	}

	private SpriteRenderer spriteRenderer {
		get {
			object spriteRenderer = spriteRenderer_.Target;
			if (spriteRenderer == null) {
				spriteRenderer = GetComponent<SpriteRenderer>();
				spriteRenderer_.Target = spriteRenderer;
			}
			return spriteRenderer as SpriteRenderer;
		}
	}

	private UI2DSprite ui2dSprite {
		get {
			object uiSprite = ui2dSprite_.Target;
			if (uiSprite == null) {
				uiSprite = GetComponent<UI2DSprite>();
				ui2dSprite_.Target = uiSprite;
			}
			return uiSprite as UI2DSprite;
		}
	}

	private void Reset() {
		if (spriteRenderer) {
			spriteRenderer.enabled = false;
		}
	}

	private void Update() {
		// Destroyed Unity objects test false, so a removed component skips the frame.
		if (!spriteRenderer || !ui2dSprite) {
			return;
		}

		spriteRenderer.enabled = false;
		ui2dSprite.nextSprite = spriteRenderer.sprite;
	}

	/// <summary>
	/// 敵キャラごとのアニメーションの設定
	///  ⇒ 事前にアサルトしている前提
	/// </summary>
	public void setAnimator(int enemyId) {
		// Any negative id clears the controller and both sprites. An id of 0 or more loads the
		// asset path built from the id, and logs and stops if the component cannot be added.
		if (enemyId < 0) {
			if (animator != null) {
				animator.runtimeAnimatorController = null;
			}
			if (spriteRenderer != null) {
				spriteRenderer.sprite = null;
			}
			if (ui2dSprite != null) {
				ui2dSprite.sprite2D = null;
			}

		} else {
			string resTag = MapResPath.instance.getImageFilePath("MapEnemy", enemyId, "0000", MapResPath.ImageKind.AnimatorAsset);
			if (!MyUtils.addAnimatorComponent(gameObject, resTag)) {
				Log.i("MapUI2DSprite:setAnimator(" + enemyId + "): Error!!");
				return;
			}
		}
	}
}
