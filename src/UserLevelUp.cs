/*
 * Shows a level-up panel. Start writes the three strings from SetParam into the Act, Cost and
 * Friend labels, and a coroutine animates the Y scale, holds, and then destroys the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ユーザーのレベルアップ演出
/// </summary>
public class UserLevelUp : MonoBehaviour {

	/// <summary>
	///  拡大
	/// </summary>
	private IEnumerator PositionUp( float interval = 1.0f )
	{
		float time = 0.0f;

		while( time <= interval )
		{
			// The integer argument runs from 0 to 120 across the interval, and Util.sin's result
			// is used directly as the Y scale.
			float val = SingletonMonoBehaviour<Util>.Instance.sin( (int)Mathf.Lerp(0,120,time / interval) );
			transform.localScale = new Vector3( 1, val, 1 );
			time += Time.deltaTime;
			yield return 0;
		}
		// Forces the exact final scale, because the last loop pass uses a time at or below the
		// interval.
		transform.localScale = new Vector3( 1, 1, 1 );

		//終了待ちの時間
		yield return new WaitForSeconds (0.8f);
		
		Destroy( this.gameObject );
	}

	private UILabel ActLabel;
	private UILabel CostLabel;
	private UILabel FriLabel;
	private string act;
	private string cost;
	private string friend;

	/// <summary>
	/// Must be called before Start, which copies these strings into the labels.
	/// </summary>
	public void SetParam( string Act, string Cost, string Fri )
	{
		act = Act;
		cost = Cost;
		friend = Fri;
	}

	// Use this for initialization
	void Start ()
	{
		ActLabel = gameObject.transform.Find("Act/Num").GetComponent<UILabel>();
		CostLabel = gameObject.transform.Find("Cost/Num").GetComponent<UILabel>();
		FriLabel = gameObject.transform.Find("Friend/Num").GetComponent<UILabel>();
		ActLabel.text = act;
		CostLabel.text = cost;
		FriLabel.text = friend;

		StartCoroutine( PositionUp( 0.2f ) );

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
