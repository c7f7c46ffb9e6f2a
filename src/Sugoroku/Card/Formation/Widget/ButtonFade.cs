using UnityEngine;

namespace Sugoroku.Card.Formation.Widget
{
	/// <summary>
	/// A deck-skill button that fades in when its deck has a skill to show and out when it has
	/// none. setView picks the target; Update moves the widgets' alpha towards it over FADE_TIME
	/// seconds of engine time. A hidden button is disabled, so it takes no clicks.
	/// </summary>
	public class ButtonFade : MonoBehaviour
	{
		const float FADE_TIME = 0.3f;
		float alpha = 1f;
		float targetAlpha = 1f;

		protected virtual void Update()
		{
			if (alpha == targetAlpha)
			{
				return;
			}
			alpha = Mathf.MoveTowards(alpha, targetAlpha, Time.deltaTime / FADE_TIME);
			ApplyAlpha();
		}

		/// <summary>
		/// Shows or hides the button; with fNoFade the new alpha is set at once.
		/// </summary>
		public void setView(bool isView, bool fNoFade)
		{
			targetAlpha = isView ? 1f : 0f;
			UIButton button = GetComponent<UIButton>();
			if (button != null)
			{
				button.isEnabled = isView;
			}
			if (fNoFade)
			{
				alpha = targetAlpha;
			}
			ApplyAlpha();
		}

		void ApplyAlpha()
		{
			foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
			{
				widget.alpha = alpha;
			}
		}
	}
}
