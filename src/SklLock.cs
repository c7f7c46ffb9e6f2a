/*
 * Animates a lock made of two sprites and a skill label, and gates the scene's Colliders object.
 * Start caches the children and Colliders and switches Colliders off, so Start must run before
 * SetCollider or SetBlink. Fadein slides the halves inward from ±240 to ±200 while fading them in,
 * then bounces them. Fadeout slides them back out and fades them. Each fade ends by clearing
 * PlayFlg and setting state to the matching idle value.
 */
using UnityEngine;
using System.Collections;

public class SklLock : MonoBehaviour {

	public enum LockState{
		INIT_IDLE,
		FADE_IN,
		FADE_IN_IDLE,
		FADE_OUT,
		FADE_OUT_IDLE,
	}

	/// <summary>
	/// Set to FADE_IN_IDLE or FADE_OUT_IDLE when the matching fade coroutine ends.
	/// </summary>
	public LockState state{ get; set;}
	private GameObject LockL;
	private GameObject LockR;
	private GameObject SkillObj;
	private SpriteRenderer Lsprt;
	private SpriteRenderer Rsprt;
	private UILabel Label;
	private LockState oldstate ;
	private GameObject CollidersObject;
	private GameObject SpritesObject;
	private bool PlayFlg;
	// Use this for initialization
	void Start () {
		LockL = transform.FindChild ("LockL").gameObject;
		LockR = transform.FindChild ("LockR").gameObject;
		SkillObj = transform.FindChild ("SkillFont").gameObject;
		Lsprt = LockL.GetComponent<SpriteRenderer> ();
		Rsprt = LockR.GetComponent<SpriteRenderer> ();
		Label = SkillObj.GetComponent<UILabel> ();
		
		state = LockState.INIT_IDLE;
		oldstate = LockState.INIT_IDLE;
		CollidersObject = GameObject.Find("Colliders");
		SpritesObject = GameObject.Find("Sprites");
		// Must follow the caching of Label and CollidersObject, since SetCollider uses both; it
		// leaves the colliders off from the start.
		SetCollider( false );
		PlayFlg = false;
	}
	
	/// <summary>
	/// フェードイン演出
	/// </summary>
	/// <returns>The in.</returns>
	IEnumerator Fadein()
	{
		
		
		float time = 0f;
		float interval = 0.25f;
		bool ret = false;
		
		// Each fade first snaps the halves to fixed x values, so it plays the same whatever
		// position an earlier fade left.
		Lsprt.gameObject.transform.localPosition = new Vector3(-240f,Lsprt.gameObject.transform.localPosition.y , Lsprt.gameObject.transform.localPosition.z );
		Rsprt.gameObject.transform.localPosition = new Vector3( 240f,Rsprt.gameObject.transform.localPosition.y , Rsprt.gameObject.transform.localPosition.z );
		
		// islocal makes -200 and 200 local x positions, matching the localPosition just set.
		iTween.MoveTo(Lsprt.gameObject, iTween.Hash("x", -200f, "time", 0.25f, "islocal", true));
		iTween.MoveTo(Rsprt.gameObject, iTween.Hash("x", 200f, "time", 0.25f, "islocal", true));

		while(true){
			time += Time.deltaTime;
			if(time >= interval)
			{
				// time is clamped so the last frame lands exactly on alpha 1. At 60 fps this takes
				// about 15 frames.
				time = interval;
				ret = true;
				PlayFlg = false;
				state = LockState.FADE_IN_IDLE;
				if(GameObject.Find("BtlManager").GetComponent<BtlManager>().GetTutorialTipsActive() == BtlManager.TutorialType.NON_TUTORIAL){
				}
				
			}
			// Alpha is time×4 because the interval is 0.25 s: 0.125 s gives 0.5 and 0.25 s gives
			// 1.
			Lsprt.color = new Color( Lsprt.color.r , Lsprt.color.g , Lsprt.color.b , time * 4);
			Rsprt.color = new Color( Rsprt.color.r , Rsprt.color.g , Rsprt.color.b , time * 4);
			Label.alpha = time * 4;
			// The loop breaks only after the final alpha has been written.
			if(ret){
				break;
			}
			yield return 0;
		}
		// An overshoot to ±205, a swing back to ±195 and a settle at ±200, 0.05 s each, give a
		// bounce once the lock has closed.
		iTween.MoveTo(Lsprt.gameObject, iTween.Hash("x", -205f, "time", 0.05f, "islocal", true));
		iTween.MoveTo(Rsprt.gameObject, iTween.Hash("x", 205f, "time", 0.05f, "islocal", true));
		yield return new WaitForSeconds(0.05f);
		
		iTween.MoveTo(Lsprt.gameObject, iTween.Hash("x", -195f, "time", 0.05f, "islocal", true));
		iTween.MoveTo(Rsprt.gameObject, iTween.Hash("x", 195f, "time", 0.05f, "islocal", true));
		yield return new WaitForSeconds(0.05f);
		
		
		iTween.MoveTo(Lsprt.gameObject, iTween.Hash("x", -200f, "time", 0.05f, "islocal", true));
		iTween.MoveTo(Rsprt.gameObject, iTween.Hash("x", 200f, "time", 0.05f, "islocal", true));
	}
	/// <summary>
	/// フェードアウト演出
	/// </summary>
	/// <returns>The out.</returns>
	IEnumerator Fadeout()
	{
		
		float time = 0f;
		float interval = 0.25f;
		bool ret = false;
		
		
		Lsprt.gameObject.transform.localPosition = new Vector3(-200f,Lsprt.gameObject.transform.localPosition.y , Lsprt.gameObject.transform.localPosition.z );
		Rsprt.gameObject.transform.localPosition = new Vector3( 200f,Rsprt.gameObject.transform.localPosition.y , Rsprt.gameObject.transform.localPosition.z );
		
		// Moves out to ±240, the positions Fadein starts from.
		iTween.MoveTo(Lsprt.gameObject, iTween.Hash("x", -240f, "time", 0.25f, "islocal", true));
		iTween.MoveTo(Rsprt.gameObject, iTween.Hash("x", 240f, "time", 0.25f, "islocal", true));

		
		while(true){
			time += Time.deltaTime;
			if(time >= interval)
			{
				time = interval;
				ret = true;
				PlayFlg = false;
				state = LockState.FADE_OUT_IDLE;
				if(GameObject.Find("BtlManager").GetComponent<BtlManager>().GetTutorialTipsActive() == BtlManager.TutorialType.NON_TUTORIAL)
				{
				}
				
			}
			// Alpha falls as 1 − time×4 and reaches 0 at 0.25 s. The label is hidden at once
			// rather than faded.
			Lsprt.color = new Color( Lsprt.color.r , Lsprt.color.g , Lsprt.color.b ,1- (time * 4));
			Rsprt.color = new Color( Rsprt.color.r , Rsprt.color.g , Rsprt.color.b , 1-(time * 4));
			Label.alpha =0;
			if(ret){
				break;
			}
			yield return 0;
		}
		
	}
	/// <summary>
	/// コライダーが反応しないようにする(プレイヤーがスキルを押して動いている時とかにする）
	/// </summary>
	/// <returns>The collider.</returns>
	/// <param name="active">true : アクティブ false : 非アクティブ</param>
	public void SetCollider(bool active)
	{
		Debug.Log("SetCollider dayo");
		// SetActiveRecursively toggles Colliders together with all its children.
		CollidersObject.SetActiveRecursively(active);
		
		// The label ends at alpha 0 whichever value is passed.
		if(active){
			Label.alpha = 0f;
		}else{
			Label.alpha = 0f;
		}
	}
	/// <summary>
	/// ボタンを押された時の動き
	/// </summary>
	public void PushBtn()
	{
		Debug.Log("PushBtn dayo");
	}
	/// <summary>
	///フリックがあっていたら看板を光らせるフラグが立ってる時はtrueそうでない時はfalse
	/// </summary>
	/// <param name="blink">If set to <c>true</c> blink.</param>
	public void SetBlink(bool blink)
	{
		// Blinking tints the signs white, otherwise black.
		Color color = blink ?  new Color( 1,1,1) : new Color(0,0,0);
		
		// Children 1 to 6 of Colliders change and child 0 is left as it is. Colliders therefore
		// needs at least seven children, each from index 1 up having a SpriteRenderer and a
		// BtlAlphaMove2.
		for(int i = 1; i < 7; i++)
		{
			CollidersObject.transform.GetChild(i).GetComponent<SpriteRenderer>().color = color;
			CollidersObject.transform.GetChild(i).GetComponent<BtlAlphaMove2>().SetBlink(blink);
		}
		
		
	}
}
