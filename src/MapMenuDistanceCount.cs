/*
 * Header counter that shows either a distance or a stocked soul count with a MapImageNumber, held
 * as one static instance that the static methods address. updateValue only parks the value in the
 * static nextValue, and the next Update applies it, so several calls in one frame show only the
 * last one. changeViewMode swaps the title sprite, sets the new value at once and drops any
 * pending value. LateUpdate shifts the number's parent sideways to match how many digits are in
 * use.
 */
using UnityEngine;

public class MapMenuDistanceCount : MapMenuObject {
	public enum ViewMode : byte {
		 Distance		// 距離モード
		,StockSoul		// 魂ストックモード
	};

	[SerializeField] private MapImageNumber viewNumber = null;
	[SerializeField] private UISprite[] sprTitle = null;

	// =============================================
	// 生成 / 破棄
	// ---------------------------------------------

	private static MapMenuDistanceCount instance = null;

	protected override void Awake() {
		// The first instance wins; later ones remove only this component, not the object, and skip
		// the base setup.
		if ( instance == null ) instance = this;

		if ( instance != this ) {	// スイッチスクリプト
			Destroy( this );
			return;
		}
		base.Awake();
	}

	private void Start() {
		if ( viewNumber != null ) {
			// The digits are built under a new child object attached to this transform.
			GameObject gameObject = new GameObject( "HeaderNum" );
			MyUtils.setRelationShip( gObjTrans, gameObject.transform, true );
			viewNumber.initialize( gameObject, 0, -1 );
		}
	}

	protected override void OnDestroy() {
		if ( viewNumber != null ) viewNumber.release();
		if ( instance == this ) instance = null;
	}

	// =============================================
	// 取得 / 設定
	// ---------------------------------------------

	private static int nextValue = -1;

	private void Update() {
		// -1 means nothing is pending; a negative distance passed to updateValue is stored but
		// then treated the same way.
		if ( nextValue < 0 ) return;

		if ( viewNumber != null ) {
			viewNumber.updateValue( nextValue );
			nextValue = -1;
		}
	}

	// 表示桁数に合わせて位置をずらす
	private void LateUpdate() {
		Transform parent = viewNumber.getParent();
		if ( parent != null ) {
			Vector3 maxSize   = (Vector3)viewNumber.getMaxSize();
			float   scaleRate = parent.localScale.x;
			int     gapDigit  = viewNumber.maxDigit - viewNumber.nowDigit;
			Vector3 ofsPos    = parent.localPosition;
			// Moves left by half a digit width per unused digit: max width 100, scale 1, 5 max
			// digits and 3 shown give -(100 / 5 * 0.5 * 2) = -20.
			ofsPos.x = - ( maxSize.x * scaleRate / viewNumber.maxDigit * 0.5F * gapDigit );
			parent.localPosition = ofsPos;
		}
	}

	public static void changeViewMode( ViewMode _mode, int initValue ) {
		if ( instance == null || instance.viewNumber == null ) return;
		// Asking for the current mode returns here, so initValue is not applied either.
		if ( instance.mode == _mode ) return;
		instance.mode = _mode;
		int index = (int)_mode;
		if ( instance.sprTitle != null ) {
			for ( int i = instance.sprTitle.Length - 1 ; i >= 0 ; --i ) {
				if ( instance.sprTitle[i] == null ) continue;
				// Title sprite index matches the ViewMode value: Distance is 0 and StockSoul is 1.
				instance.sprTitle[i].gameObject.SetActive( i == index );
			}
		}
		instance.viewNumber.setValue( initValue, true );
		// Cleared so that a value queued for the old mode cannot overwrite initValue on the next
		// Update.
		nextValue = -1;
	}

	private ViewMode mode = ViewMode.Distance;

	// 距離設定
	public static void updateValue( int value ) {
		if ( instance == null || instance.viewNumber == null ) return;

		if ( instance.mode == ViewMode.Distance ) {
			nextValue = value;
			instance.viewNumber.setActive( true );
		} else {
			// Stock mode clamps negatives to 0, so a stock value is always shown.
			if ( value < 0 ) value = 0;
			nextValue = value;
			instance.viewNumber.setActive( true );
		}
	}

	// 現在のモード
	public static ViewMode getViewMode() {
		// With no instance, Distance is reported as the mode.
		if ( instance == null ) return ( ViewMode.Distance );
		return ( instance.mode );
	}
}
