/*
 * Plays a turn banner stepped by istep in Update. Step 0 starts TurnFade and step 2 starts
 * AllFade, while steps 1 and 3 wait for the running coroutine to bump istep again. TurnFade
 * shrinks the text from double size to normal while fading it in over 0.2 s. AllFade waits a
 * second, then fades it out over 0.5 s. Once istep passes 3, isFinish turns true. Init only swaps
 * the text sprite and needs Awake to have cached it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



//=========================================================================
// ターンエフェクト
//-------------------------------------------------------------------------
// ターンエフェクトをスクリプト処理へ
// 現段階では演出は簡易
//=========================================================================
public class BtlTurnEffect : MonoBehaviour {


	GameObject	TurnText;
	UISprite	textsprt;

	/// <summary>
	/// The istep.
	/// </summary>
	int istep;

	public bool isFinish {
		get;
		set;
	}
	
	void Awake(){
		
		TurnText = gameObject.transform.FindChild("TurnText").gameObject;
				
		textsprt = TurnText.GetComponent<UISprite>();
		
		
		isFinish = false;
	}
	
	
	// ターンの数値とテキストを指定
	public void Init(string back, string text)
	{
		textsprt.spriteName = text;
	}

	/// <summary>
	/// 文字を汎叩きつけ、数字を内部へ差し込む作業
	/// </summary>
	/// <returns>The fade.</returns>
	/// <param name="interval">Interval.</param>
	IEnumerator TurnFade(float interval)
	{
		float time = 0f;

		while(time <= interval)
		{
			// Example: halfway through, time/interval is 0.5, so scl is 0.5, the scale 1.5 and the
			// alpha 0.5.
			float scl = 1f - Mathf.Lerp(0f, 1f, time / interval);
			TurnText.transform.localScale = new Vector3(1 + scl,1 + scl,1 + scl);
			textsprt.alpha = Mathf.Lerp(0f, 1f, time / interval);
			
			time += Time.deltaTime;
			yield return 0;
		}
		// The loop can end short of the final values, so they are set exactly here before the step
		// advances.
		TurnText.transform.localScale = new Vector3(1,1,1);
		textsprt.alpha = 1f;

		istep ++;
	}

	/// <summary>
	/// ワンバウンドアクション後待機して消え去る
	/// </summary>
	/// <returns>The fade.</returns>
	/// <param name="interval">Interval.</param>
	IEnumerator AllFade(float interval)
	{
		yield return new WaitForSeconds(1.0f);
		float time = 0f;
		while(time <= interval)
		{
			
			textsprt.alpha = 1f -  Mathf.Lerp(0f,1f,time / interval);
			
			time += Time.deltaTime;
			yield return 0;
		}
		textsprt.alpha = 0f;

		istep ++;
	}
	
	void Update()
	{
		switch(istep)
		{
		case 0:
			StartCoroutine(TurnFade(0.2f));
			istep ++;
			break;
			
		case 1:
			break;
			
		case 2:
			StartCoroutine(AllFade(0.5f));
			istep ++;
			break;
			
		case 3:
			break;
		default:
		
			isFinish = true;
			break;
		}
	}
}
