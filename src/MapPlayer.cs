/*
 * Player character that adds Animator-driven walk and stand poses, a walking sound and one-shot
 * effect animations to MapChara. Every move callback passes its vertical delta to playWalkAnime,
 * where zero switches to the stand pose and stops the sound. Effect requests only store a bool
 * parameter name, which executeNeutral sets on the Animator when the player is not auto-moving.
 * Any walk or stand call clears all three effect bools.
 */
using UnityEngine;

/// <summary>
/// Mapプレイヤークラス
/// </summary>
public class MapPlayer : MapChara {

	/// <summary>
	/// 表示アニメーター
	/// </summary>
	private Animator anim;

	/// <summary>
	/// スプライトレンダラー
	/// 座標と基点の取得に使用
	/// </summary>
	private SpriteRenderer sRenderer;

	private SoundPlayer walkSe;

	protected string effectAnimationHashKey;
	
	void Awake() {
		anim = GetComponent<Animator>();
		sRenderer = GetComponent<SpriteRenderer>();
		charaType = MapDefine.CharactorType.Player;
		effectAnimationHashKey = null;
	}

	public override void movePosition(float x, float y, float z) {
		base.movePosition(x, y, z);
		playWalkAnime(y);
	}

	public override void onUpdateMove(Vector3 destination) {
		// Position is read before the base call, so gapY measures from where the character was on
		// entry.
		Vector3 nowpos = getPosition();
		base.onUpdateMove(destination);

		float gapY = destination.y - nowpos.y;
		playWalkAnime(gapY);
	}
	
	public override void onCompleteMove() {
		base.onCompleteMove();
	}

	public override void changeStatus(FunctionExecuteMain _status) {
		base.changeStatus(_status);
	}

	/// <summary>
	/// Texture rectangle size of the current sprite in pixels, or zero when no sprite is assigned.
	/// </summary>
	public Vector2 getSize() {
		if (sRenderer.sprite == null) {
			return new Vector2(0, 0);
		}

		Vector2 size = new Vector3(sRenderer.sprite.textureRect.width, sRenderer.sprite.textureRect.height); 
		return size;
	}
	public void playWalkAnime(float y) {
		if (y == 0) {
			playStandAnime();
			return ;
		}
		if (anim == null) {
			return ;
		}
		 
		clearEffectAnime();
		
		anim.SetFloat("speedY", y);

		// The first step creates the sound player and later steps reuse it. playStandAnime
		// releases it, so the next walk creates a new one.
		if (walkSe == null) {
			walkSe = SoundPlayer.playSoundSE(SoundDefine.SE.WALK, false, true, true);
		} else {
			walkSe.playSE(SoundDefine.SE.WALK, false, true, true);
		}
	}
	
	public void playStandAnime() {
		if (anim == null) {
			return ;
		}

		clearEffectAnime();

		anim.SetFloat("speedY", 0);

		if (walkSe != null) {
			walkSe.stop(true);
			walkSe = null;
		}
	}

	public void effectAnimeDamage() {
		effectAnimationHashKey = "fDamage" ;
	}

	public void effectAnimeEstablish() {
		effectAnimationHashKey = "fEstablish" ;
	}

	public void effectAnimeHungUp() {
		effectAnimationHashKey = "fHungUp" ;
	}

	public void clearEffectAnime() {
		if (anim == null) {
			return ;
		}

		anim.SetBool( "fDamage", false);
		anim.SetBool("fEstablish", false);
		anim.SetBool("fHungUp", false);
	}

	public bool isPlayEffectAnimeWaiting() {
		if (anim == null) {
			return false;
		}
		// True while layer 0 is in any of the three effect wait states.
		AnimatorStateInfo stateInfo = anim.GetCurrentAnimatorStateInfo(0);
		if (stateInfo.IsName("damage_wait") == true) {
			return true ;
		}
		if (stateInfo.IsName("hungs_up_wait") == true) {
			return true;
		}
		if (stateInfo.IsName("establish_wait") == true) {
			return true;
		}
		return false;
	}

	protected override void executeNeutral() {
		if (isAuto()) {
			changeStatus(new FunctionExecuteMain(executeWalk));
		} else {
			// A queued effect is applied once, and the key is cleared so it is not set again on
			// the next frame.
			if (effectAnimationHashKey != null) {
				anim.SetBool(effectAnimationHashKey, true );
				effectAnimationHashKey = null;
			}
		}
	}
	
	protected override void executeWalk() {
		if (isAuto() == false || isPause()) {
			playStandAnime();
			changeStatus(new FunctionExecuteMain(executeNeutral));
		}
	}
}
