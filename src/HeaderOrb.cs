/*
 * Shows orb sprites found as children named 0, 1 and 2. The first val of them become opaque and
 * the rest are hidden; for example, val 2 shows orbs 0 and 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeaderOrb : MonoBehaviour {
	private const int ORB_MAX = 3;

	List<UISprite> orb;

	void Awake(){
		orb = new List<UISprite>();
		for (int i = 0; i < ORB_MAX; i++) {
			UISprite sp = this.gameObject.transform.FindChild( i.ToString() ).GetComponent<UISprite>();
			if( sp!= null ){orb.Add( sp );}
		}
	}

	public void Set( int val ){
		if( orb == null ){return;}
		for (int i = 0; i < ORB_MAX; i++) {
			orb[ i ].alpha = (i < val )? 1f : 0f;
		}
	}
}
