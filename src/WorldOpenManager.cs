/*
 * Step machine for a world-open result effect, advanced by one external Run call per frame. It
 * spawns the WorldOpen prefab and waits for that prefab's Run to finish. It then plays fireworks
 * for up to MAX_COUNT calls or until the catcher is touched, fades the prefab out and destroys it.
 * After that, Run returns true.
 */
using UnityEngine;
using System;

public class WorldOpenManager : MonoBehaviour {

	/// <summary>
	/// Counted in Run calls, not in seconds.
	/// </summary>
	private const int MAX_COUNT = 60;

	private GameObject obj;
	private WorldOpenObject worldopen;
	private int step;
	private int cnt;
	private bool HanabiFlg;
	private int HanabiCnt;

	// Use this for initialization
	void Start () {
		step = 0;
		cnt = 0;
		HanabiFlg = false;
	}
	public bool Run() {
		// While on, a firework spawns every 10 to 39 calls (Range's int maximum is exclusive) at a
		// random point within 200 units of the root; HanabiCnt starts at zero, so the first one
		// spawns immediately.
		if( HanabiFlg ){
			HanabiCnt -= 1;
			if( HanabiCnt <= 0 ){
				HanabiCnt = UnityEngine.Random.Range(10,40);
				// This local obj is separate from the field obj, which keeps pointing at the
				// WorldOpen prefab.
				GameObject obj = (GameObject)Instantiate( Resources.Load("Prefab/Result/WorldOpen/hanabi") );
				obj.transform.parent = GameObject.Find("UI Root").transform;
				obj.transform.localPosition = UnityEngine.Random.insideUnitSphere * 200;
			}
		}
		switch( step ) {
		case 0:
			obj = (GameObject)Instantiate( Resources.Load("Prefab/Result/WorldOpen/WorldOpen") );
			obj.transform.parent = GameObject.Find("UI Root").transform;
			obj.transform.localPosition = new Vector3( 0, 120, 0 );
			worldopen = obj.GetComponent<WorldOpenObject>();
			step++;
			break;
		case 1:
			if( worldopen.Run() ) {
				HanabiFlg = true;
				step++;
			}
			break;
		case 2:
			cnt++;
			if( cnt >= MAX_COUNT || GameObject.Find("Catcher").GetComponent<NGUIFallThroughCatcher>().IsTouch)
			{
				HanabiFlg = false;
				step++;
			}
			break;
		case 3:
			// Alpha drops by 0.1 per call, so starting from 1 it reaches 0 after about ten calls;
			// it is then clamped to exactly 0.
			obj.GetComponent<UIWidget>().alpha -= 0.1f;
			if( obj.GetComponent<UIWidget>().alpha <= 0 ) {
				obj.GetComponent<UIWidget>().alpha = 0;
				step++;
			}
			break;
		case 4:
			Destroy( obj );
			step++;
			break;
		// Every call after the destroy step returns true without doing anything.
		default:
			return true;
		}
		return false;
	}

	// Update is called once per frame
	void Update () {
	}
}
