using UnityEngine;

namespace Sugoroku.Card.Growing.Widget{
	/// <summary>
	/// Beyond max level sprite.
	/// </summary>
	public class BeyondMaxLevelSprite : MonoBehaviour {

		// Use this for initialization
		void Start () {
				// The sprite is cached here; Update runs only after Start, so it is set before
				// first use.
				beyondMaxLevelSprite = base.gameObject.GetComponent<UISprite>();
				}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is selected.
		/// </summary>
		/// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
		public bool IsSelected { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether red sprite.
		/// </summary>
		/// <value><c>true</c> if red sprite; otherwise, <c>false</c>.</value>
		bool redSprite = true;

		/// <summary>
		/// The wait time.
		/// </summary>
		float waitTime = 0f;

		/// <summary>
		/// The beyond max level sprite.
		/// </summary>
		UISprite beyondMaxLevelSprite;

		/// <summary>
		/// Run once per frame.
		/// </summary>
		void Update () {
				// The alpha drops from 1 to 0.3 over 1.05 s (1.5 × 0.7), then rises back to 1 over
				// the same time, repeating while selected.
				if(IsSelected){
						waitTime += Time.deltaTime;

						float alpha = 1f;
						if(redSprite){
								alpha = 1f - (waitTime / 1.5f);
								}else{
										alpha = 0.3f + (waitTime / 1.5f);
										}

						// At each bound the alpha snaps to the limit and the timer restarts, so
						// each half starts from its edge.
						if(alpha < 0.3f && redSprite){
								// Switch color
								redSprite = false;
								alpha	  = 0.3f;
								waitTime = 0f;
								}else if(alpha > 1f && !redSprite){
										// Switch color
										redSprite = true;
										alpha 	  = 1f;
										waitTime = 0f;
										}
						beyondMaxLevelSprite.color = new Color(1f, 1f, 1f, alpha);
						}
				}
		}
}
