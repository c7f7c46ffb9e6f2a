using UnityEngine;

/// <summary>
/// Starts an endless ping-pong bob of 0.01 units up over 0.5 seconds.
/// </summary>
public class WorldFloater : MonoBehaviour {

	// Use this for initialization
	void Start () {
		TweenPosition tp=TweenPosition.Begin(gameObject,0.5f,new Vector3(transform.position.x,transform.position.y+0.01f,transform.position.z));
		tp.style=UITweener.Style.PingPong;
		tp.method=UITweener.Method.EaseInOut;
		// A random start delay of up to 0.9 seconds keeps several floaters from bobbing in step.
		tp.delay=Random.Range(0.0f,0.9f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
