/*
 * Two components wait, one frame at a time, until a header or footer object exists in the scene,
 * then attach their UIAnchor to that object's "Base" child; the footer version also moves its
 * vertical offset by the SubFooter height.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SetAnchor : MonoBehaviour {

	public SetAnchor(){
	}

	IEnumerator set(){
		// Polls once per frame with no limit, so the coroutine keeps running for as long as the
		// object is absent.
		while( true ) {
			if( GameObject.Find( "MainHeader" ) != null ){
				break;
			}
			yield return null;
		}
		gameObject.GetComponent<UIAnchor>().container = GameObject.Find( "MainHeader" ).transform.FindChild( "Base" ).gameObject;
	}

	void Start () {
		StartCoroutine( set() );
	}
}

/// <summary>
/// SetAnchorFooter Widget
/// </summary>		
public class SetAnchorFooter : MonoBehaviour {
	
	public SetAnchorFooter(){
	}

	IEnumerator set(){
		while( true ) {
			if( GameObject.Find( "MainFooter" ) != null ){
				break;
			}
			yield return null;
		}
		gameObject.GetComponent<UIAnchor>().container = GameObject.Find( "MainFooter" ).transform.FindChild( "Base" ).gameObject;
		//SubFooterを考慮に入れてoffsetを調整する
		if(SubFooter.Instance != null){
			UIAnchor anchor = gameObject.GetComponent<UIAnchor>();
			Vector2 offset        = anchor.relativeOffset;
			// The height is scaled by 0.01, so a height of 50 gives a relative y offset of 0.5.
			offset.y              = SubFooter.Instance.getHeight() * 0.01f;
			anchor.relativeOffset = offset;
		}
	}

	void Start () {
		StartCoroutine( set() );
	}
	
}
