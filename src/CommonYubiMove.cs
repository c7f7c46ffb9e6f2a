/*
 * Animates a pointer in a tapping bounce with iTween. Each bounce moves it 10 units left and down
 * from its starting local position and back, each leg taking 0.3 s. Start records that position
 * and launches the coroutine, and iTween's oncomplete callback sets a flag that the coroutine
 * polls between legs. In LOOP mode it repeats forever; in ONECE mode it raises finishevent and
 * destroys the parent object.
 */
using UnityEngine;

using System.Collections;

public class CommonYubiMove : MonoBehaviour {

	public enum MOVETYPE{
		LOOP,
		ONECE
	}

	public MOVETYPE movetype{ get; set; }

	private bool IsFinish;
	private Vector3 basepos;
	private int loopcnt = 0; 

	Hashtable table = new Hashtable();
	
	//===================================================================================================
	public delegate void FinishEvent();
	//===================================================================================================
	public FinishEvent finishevent = () => {};

	void OnCompleteHandler(){
		IsFinish = true;
	}
	
	IEnumerator YubiMove()
	{
		int cnt = 0;
		while( true ){

			// Cleared before each tween so the wait loop below waits for this leg to finish, not
			// for the one before it.
			IsFinish = false;
			table = new Hashtable();
			table.Add("x",(basepos.x - 10));
			table.Add("y",(basepos.y - 10));
			table.Add("time",0.3f);
			table.Add("islocal",true);
			table.Add("easetype",iTween.EaseType.easeInBack);
			table.Add("oncomplete","OnCompleteHandler");
			table.Add("oncompletetarget",  this.gameObject );
			iTween.MoveTo (this.gameObject, table);

			while( !IsFinish ){
				yield return null;
			}

			IsFinish = false;
			table = new Hashtable();
			table.Add("x",basepos.x);
			table.Add("y",basepos.y);
			table.Add("time",0.3f);
			table.Add("islocal",true);
			table.Add("easetype",iTween.EaseType.easeInBack);
			table.Add("oncomplete","OnCompleteHandler");
			table.Add("oncompletetarget",  this.gameObject );
			iTween.MoveTo (this.gameObject, table);

			while( !IsFinish ){
				yield return null;
			}


			// Every second bounce is followed by a 1 s pause. Traced for ONECE: bounce 1 sets
			// loopcnt to 1, bounce 2 is followed by the pause, and bounce 3 sets loopcnt to 2 and
			// finishes, so three bounces play.
			if (++cnt % 2 == 0 ){
				cnt = 0;

				yield return new WaitForSeconds( 1 );
			}
			else{

				if( movetype == MOVETYPE.ONECE ){
					if( ++loopcnt >= 2 ){
						finishevent();
						break;
					}
					yield return null;
				}
				yield return null;

			}

		}

		Destroy( this.gameObject.transform.parent.gameObject );
	}

	// Use this for initialization
	void Start () {
		basepos = this.transform.localPosition;
		StartCoroutine(YubiMove());
	}
}
