/*
 * Shows the remaining roulette count from the save data each frame through a MapImageNumber. When
 * the count crosses CHECK_COUNT, the display switches between white at normal size and red at an
 * enlarged size. The display is held as one static instance, and setInfinity swaps the number for
 * an infinity sprite.
 */
using UnityEngine;

//
// 残りルーレット回数を表示
//
public class MapMenuRouletteCount : MapMenuObject
{
	// 定数
	private const float DEF_SIZE	= 1.0F;
	private const float UP_SIZE	= 1.2F;
	/// <summary>
	/// Used both as the style border and as the second argument to viewNumber.initialize.
	/// </summary>
	private const ushort CHECK_COUNT	= 3;	// スタイル変更ボーダー

	// 表示数値
	[SerializeField] private MapImageNumber viewNumber = null;

	// 所有しているルーレット数
	private SaveManager.SugorokuData saveData = null;


	// ルーレット数「∞（無限）」の表示アセット
	[SerializeField] private UISprite sprInfinity;

	// ルーレットスタイル
	private bool fDefStyle = true;	// ルーレット所有数が通常時
	/// <summary>
	/// -1 never equals a saved count, so the first Update always runs the style check.
	/// </summary>
	private int oldCount = -1;	// 前回描画時の所有数
	// ※スキルによって、所有数の上限が増えるため、元々の4より下が1桁目の時に、変更すると赤いまま


	// 取得・設定
	private static MapMenuRouletteCount instance = null;

	// ルーレット数を無限に設定
	public static void setInfinity(bool flag)
	{
		if (instance == null) return;
		if (instance.sprInfinity == null) return;

		if (flag)
		{
			// The number and the infinity sprite are toggled as a pair, so exactly one of them
			// shows.
			instance.viewNumber.setActive(false);
			instance.sprInfinity.enabled = true;
		}
		else
		{
			instance.viewNumber.setActive(true);
			instance.sprInfinity.enabled = false;
		}
	}

	// 初期化
	protected override void Awake()
	{
		if ( instance == null ) instance = this;

		// switch
		if ( instance != this )
		{
			// Later instances destroy their whole object.
			Destroy( this.gameObject );
			return;
		}

		base.Awake();
		fEnableTouch = true;
		// instance is already this object, so the call shows the number and hides the infinity
		// sprite.
		setInfinity(false);
	}
	private void Start()
	{
		if ( viewNumber != null ) viewNumber.initialize( gameObject, CHECK_COUNT, -1 );

		// 所有しているルーレット数
		saveData = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata;

		// ルーレットスタイル（所有数で表示が決まる）
		fDefStyle	= true;
	}

	// 破棄
	protected override void OnDestroy()
	{
		if ( instance == this ) instance = null;
		if ( viewNumber != null ) viewNumber.release();
	}



	/// 更新
	private void updateStyle()
	{
		// 切り替え判定
		if ( oldCount == saveData.data.Roulette.Val ) return;
		// Style work runs only when the count has changed since the last draw.
		if ( viewNumber == null ) return;

		// 前回描画時の数値を上書き
		oldCount = saveData.data.Roulette.Val;

		// 切り替え判定
		if ( ( oldCount > CHECK_COUNT && fDefStyle ) || ( oldCount <= CHECK_COUNT && !fDefStyle ) ) return;

		// ★切り替え
		fDefStyle = !fDefStyle;
		// A MapColor is attached just long enough to apply the colour to the digits, then
		// detached.
		MapColor colorScript = MapColor.attach( gameObject, false );
		if ( fDefStyle )
		{
			colorScript.setColor( Color.white, true );
			gObjTrans.localScale = new Vector3( DEF_SIZE, DEF_SIZE, DEF_SIZE );
		}
		else
		{
			colorScript.setColor( Color.red, true );
			gObjTrans.localScale = new Vector3( UP_SIZE, UP_SIZE, UP_SIZE );
		}

		// 数字表示に色変更を適用
		colorScript.forcedUpdate();
		MapColor.detach( colorScript );
		colorScript = null;
	}
	private void Update()
	{
		if ( this.saveData == null ) return;

		this.updateStyle();
		// The number is pushed every frame, even when it has not changed.
		if(this.viewNumber != null) this.viewNumber.updateValue(this.saveData.data.Roulette.Val);
	}
}
