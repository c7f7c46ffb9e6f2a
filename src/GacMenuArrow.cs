/*
 * Animates the left and right page arrows of the gacha menu from one shared static timer. Each
 * arrow registers itself in the static arrows array in Awake, at the slot for its direction, and
 * removes itself in OnDestroy; the array is dropped once both slots are empty. startDefaultAnime
 * pulses both arrows, while startSelectAnime slides the chosen arrow and freezes the other.
 * updateArrowAnime must be called every frame; it advances the timer and applies each arrow's
 * current animation.
 */
using UnityEngine;

/// <summary>
/// ガチャメニューのページ変更矢印
/// </summary>
public class GacMenuArrow : MonoBehaviour{
	/// <summary>
	/// 矢印の向き
	/// </summary>
	public enum ArrowDirect : int{
		Left,
		Right,
		
		Max
	}

	/// <summary>
	/// アニメーションの種類
	/// </summary>
	public enum ArrowAnime : int{
		None,	// 通常時(一時固定)
		Default,// 待機時
		Select,	// ボタンを選択した時

		Max,
	}

	private const float TOTAL_ANIME_TIME = 2.0f;
	private const float SCALE_ADD = 0.5f;
	private const float SLIDE_MOVE_X = 40.0f;

	/// <summary>
	/// Indexed by ArrowDirect, so a second arrow with the same direction replaces the first in its
	/// slot.
	/// </summary>
	private static GacMenuArrow[] arrows = null;

	/// <summary>
	/// Shared by both arrows and wrapped to stay within 0 to 2 seconds. Both start methods reset it
	/// to 0 so the arrows animate in step.
	/// </summary>
	private static float playAnimeTime = 0;

	[SerializeField]
	private GacMenuArrow.ArrowDirect arrowDirect;
	private UISprite arrowSprite;
	private Transform arrowTrans;
	private Vector3 arrowBasePosition;
	private ArrowAnime arrowAnimeType;

	/// <summary>
	/// 両方向：待機時アニメーションを開始する
	/// </summary>
	public static void startDefaultAnime(){
		if(arrows == null){
			return;
		}

		playAnimeTime = 0.0f;

		for(int i = 0, max = arrows.Length; i < max; ++i){
			if(arrows[i] == null){
				continue;
			}

			arrows[i].anime(ArrowAnime.Default);
		}
	}

	/// <summary>
	/// 片方向：選択時アニメーションを開始する
	/// </summary>
	/// <param name="direct">Direct.</param>
	public static void startSelectAnime(GacMenuArrow.ArrowDirect direct){
		if(arrows == null){
			return;
		}

		playAnimeTime = 0.0f;

		for(int i = 0, max = arrows.Length; i < max; ++i){
			if(arrows[i] == null){
				continue;
			}

			if(i == (int)direct)
			{// 選択された方向
				arrows[i].anime(ArrowAnime.Select);
			}else
			{// それ以外
				arrows[i].anime(ArrowAnime.None);
			}
		}
	}

	/// <summary>
	/// アニメーションを更新する
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	public static void updateArrowAnime(float deltaTime){
		if(arrows == null){
			return;
		}

		playAnimeTime += deltaTime;
		if(playAnimeTime > TOTAL_ANIME_TIME){
			playAnimeTime -= TOTAL_ANIME_TIME;
		}

		for(int i = 0, max = arrows.Length; i < max; ++i){
			if(arrows[i] == null){
				continue;
			}

			arrows[i].execute();
		}
	}

	/// <summary>
	/// 矢印を追加する
	/// </summary>
	/// <param name="arrow">Arrow.</param>
	private static void addArrow(GacMenuArrow arrow){
		if(arrow == null){
			return;
		}

		if(arrows == null){
			// Sized by ArrowDirect.Max, which gives one slot each for Left and Right.
			arrows = new GacMenuArrow[(int)ArrowDirect.Max];
		}

		arrows[(int)arrow.arrowDirect] = arrow;
	}

	/// <summary>
	/// 矢印を削除する
	/// </summary>
	/// <param name="arrow">Arrow.</param>
	private static void subArrow(GacMenuArrow arrow){
		if(arrow == null){
			return;
		}

		if(arrows == null){
			return;
		}

		int arrowIndex = (int)arrow.arrowDirect;
		arrows[arrowIndex] = null;

		for(int i = 0, max = arrows.Length; i < max; ++i){
			if(arrows[i] != null){// 一つでも残っていたら
				return;
			}
		}

		arrows = null;
	}

	private void Awake(){
		this.arrowSprite = this.gameObject.GetComponent<UISprite>();
		this.arrowTrans = this.gameObject.transform;
		this.arrowBasePosition = this.arrowTrans.localPosition;

		addArrow(this);
	}

	// Use this for initialization
	void Start () {
	
	}

	private void OnDestroy(){
		subArrow(this);
	}

	/// <summary>
	/// アニメーションを設定する
	/// </summary>
	/// <param name="animeType">動作番号</param>
	private void anime(ArrowAnime animeType){
		if(this.arrowTrans != null){
			// Position, scale and alpha are reset before the type changes, so an arrow leaving
			// Select does not stay displaced; None keeps this rest pose. The right arrow is drawn
			// mirrored with an x scale of -1.
			this.arrowTrans.localPosition = this.arrowBasePosition;
			if(this.arrowDirect == ArrowDirect.Right){
				this.arrowTrans.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
			}else{
				this.arrowTrans.localScale = Vector3.one;
			}
		}
		if(this.arrowSprite != null){
			this.arrowSprite.alpha = 1.0f;
		}
		this.arrowAnimeType = animeType;
	}

	/// <summary>
	/// アニメーションを更新する
	/// </summary>
	private void execute(){
		if(this.arrowSprite == null){
			return;
		}
		if(this.arrowTrans == null){
			return;
		}

		switch(this.arrowAnimeType){
		case ArrowAnime.Default:
			{
				const float ANIME_TIME = 0.2f;
				float rate = playAnimeTime / ANIME_TIME;
				int num = (int)rate;
				// Folds the timer into a 0 to 2 triangle phase. For example, 0.5 s gives rate 2.5,
				// num 2 and a result of 0.5, while 0.7 s gives 3.5, then 1 + 0.5 = 1.5.
				rate = num % 2 + (rate - num);
				
				float scale = 1.0f;
				
				if(rate < 1.0f){
					scale = 1.0f + SCALE_ADD * rate;
				}else{
					// Scale rises from 1 to 1.5 over 0.2 s and falls back over the next 0.2 s; at
					// rate 1.5 it is 1 + 0.5 * 0.5 = 1.25.
					scale = 1.0f + SCALE_ADD * (2.0f - rate);
				}
				
				if(this.arrowDirect == ArrowDirect.Right){
					this.arrowTrans.localScale = new Vector3(-scale, scale, scale);
				}else{
					this.arrowTrans.localScale = new Vector3(scale, scale, scale);
				}
			}
			break;
		case ArrowAnime.Select:
			{
				const float ANIME_TIME = 0.1f;
				float rate = playAnimeTime / ANIME_TIME;
				int num = (int)rate;
				// Same folding with a 0.1 s half period. The arrow slides out up to 40 units and
				// back, leftward for Left and rightward for Right.
				rate = num % 2 + (rate - num);

				float sign = 1.0f;
				if(this.arrowDirect == ArrowDirect.Left){
					sign = -1.0f;
				}
				
				Vector3 pos = this.arrowBasePosition;
				if(rate < 1.0f){
					pos.x += SLIDE_MOVE_X * sign * rate;
				}else{
					pos.x += SLIDE_MOVE_X * sign * (2.0f - rate);
				}
				
				this.arrowTrans.localPosition = pos;
			}
			break;
		}
	}
}
