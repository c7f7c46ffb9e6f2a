/*
 * Base for detail labels that cycle between texts. While MoveFlg is set, Update advances the
 * subclass's view mode every 1.5 seconds and starts ChangeAlpha. ChangeAlpha fades the label out
 * over 0.2 s, applies the new colour and text, then fades back in.
 */
using System.Collections;
using UnityEngine;

namespace Sugoroku.Card.Detail.Widget
{
	public abstract class BlinkDetailLabel : MonoBehaviour
	{
		protected BlinkDetailLabel ()
		{
		}

		protected abstract void ChangeViewMode();
		protected abstract string GetViewText();

		// 色の切替
		protected IEnumerator ChangeAlpha(string text)
		{
			if (text == null ) yield break;
			if (this.ViewLabel == null) this.ViewLabel = gameObject.GetComponent<UILabel>();
			// An unchanged text skips the fade and, with it, the colour update, for example when
			// both modes show the same number.
			if (text.Equals(this.ViewLabel.text)) yield break;

			// 徐々にオフ
			float time = 0f;
			float interval = 0.2f;
			
			while(time <= interval)
			{
				this.ViewLabel.alpha = 1f - Mathf.Lerp(0f,1f,(time / interval));
				time += Time.deltaTime;
				yield return 0;
			}
			
			time = 0f;
			
			// テキストと文字色をセットしてから戻す
			this.SetViewColor();
			this.ViewLabel.text = text;
			
			while(time <= interval)
			{
				this.ViewLabel.alpha = Mathf.Lerp(0f,1f,(time / interval));
				time += Time.deltaTime;
				yield return 0;
			}
			
			yield return null;
		}

		void Update()
		{
			if (!this.MoveFlg) return;
			// timeby starts at 0, so the first switch can come on the first frame after MoveFlg is
			// set. A full fade takes about 0.4 s and ends before the next 1.5 s switch.
			float time = Time.time - timeby;
			if (time >= 1.5f)
			{
				this.ChangeViewMode ();
				this.StartCoroutine(this.ChangeAlpha(this.GetViewText()));
				this.timeby = Time.time;
			}
		}

		protected virtual void SetViewColor()
		{
		}
		
		/// <summary>
		/// 表示文言制御用
		/// </summary>
		protected float timeby = 0;
		
		/// <summary>
		/// 文言を切替えるかどうか
		/// </summary>
		protected bool MoveFlg = false;

		/// <summary>
		/// 表示ラベル
		/// </summary>
		protected UILabel ViewLabel;


	}
}
