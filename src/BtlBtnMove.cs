/*
 * Slides this UIAnchor into place over 18 frames by easing pixelOffset.x as AnchorSin steps from 0
 * to 90 by 5.
 */
using UnityEngine;


public class BtlBtnMove : MonoBehaviour
{
	UIAnchor anchor;
	int AnchorSin;
	
	private void Move()
	{
		// Once AnchorSin reaches 90, Move does nothing more, so the slide plays once per Awake.
		if(AnchorSin >= 90)return;
		
		AnchorSin += 5;
		if(AnchorSin >= 90)
		{
			AnchorSin = 90;
		}
		
		float t = SingletonMonoBehaviour<Util>.Instance.sin(AnchorSin);
		
		// If Util.sin maps 0 to 0 and 90 to 1, the offset slides from 90 to 0.
		anchor.pixelOffset.x = 90 + -90 * t;
	}

	// Use this for initialization
	private void Awake()
	{
		//位置の取得
        anchor = gameObject.GetComponent<UIAnchor>();
		
		AnchorSin = 0;
		anchor.pixelOffset.y = SingletonMonoBehaviour<Util>.Instance.sin(AnchorSin);
	}
	
	// Update is called once per frame
	private void Update()
	{
		Move();
	}
}
