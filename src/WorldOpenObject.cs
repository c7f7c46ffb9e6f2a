/*
 * Scales its object by 1.3 times a sine of ResultStageMove's sin value on every step, and snaps
 * the scale back to 1 once the move reports it has ended.
 */
using UnityEngine;

public class WorldOpenObject : MonoBehaviour {

	private ResultStageMove move;

	// Use this for initialization
	void Start() {
		move = this.gameObject.GetComponent<ResultStageMove>();
		move.Init();
		// Sets the starting scale before the first Run call.
		Every();
	}

	public bool Run () {
		bool end;
		// Passes these arguments unchanged to ResultStageMove.Run.
		end = move.Run( 8, 130 );
		Every();
		if( end ) {
			gameObject.transform.localScale = new Vector3( 1, 1, 1 );
		}
		return end;
	}
	void Every() {
		float scale;
		scale = SingletonMonoBehaviour<Util>.Instance.sin( move.sin );
		scale = 1.3f * scale;
		gameObject.transform.localScale = new Vector3(scale, scale, scale);
	}

	// Update is called once per frame
	void Update () {
	}
}
