/*
 * Shows the light, then over about 1.25 s animates the widget alpha from 0 up to 1 and back down
 * toward 0. Afterwards it hides the object again.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 鏡枠の両サイドの青いライト: Play で表示し、一度明るく光ってから消えていく。
/// </summary>
public class GacBlueLight : MonoBehaviour {
	const float FLASH_TIME = 0.25f;		// 明るくなるまで
	const float FADE_TIME = 1.0f;		// 消えるまで

	public void Play() {
		gameObject.SetActive( true );
		// A repeated Play restarts the flash from the beginning instead of running two flashes at
		// once.
		StopAllCoroutines();
		StartCoroutine( flash() );
	}

	IEnumerator flash() {
		UIWidget widget = gameObject.GetComponent<UIWidget>();
		float time = 0.0f;
		while( time < FLASH_TIME + FADE_TIME ) {
			if( widget != null ) {
				// At 0.125 s the alpha is 0.5 on the way up. At 0.75 s it is 1 − 0.5 = 0.5 on the
				// way down.
				widget.alpha = ( time < FLASH_TIME ) ? time / FLASH_TIME : 1.0f - ( time - FLASH_TIME ) / FADE_TIME;
			}
			time += Time.deltaTime;
			yield return null;
		}
		gameObject.SetActive( false );
	}
}
