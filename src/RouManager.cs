/*
 * Singleton roulette controller that works through the draw and action members of its base class.
 * Start fills the drawer with six parts cut from the map roulette texture, passes the part count
 * to the action, creates the piece light and enables touch, and Update drives the light each
 * frame. The other methods wrap the action and drawer to start a spin, read the stopped value, fix
 * results, highlight parts and swap one part's image for a while.
 */
using UnityEngine;

public class RouManager : RouletteTouchEvent3DManager
{
	public static RouManager Instance = null;

	/// <summary>
	/// ルーレットライト
	/// </summary>
	public RoulettePieceLight pieceLight{ get; private set; }

	// 移動させるパーツ番号
	private	int	changeSortNo = -1;

	public override void Awake()
	{
		// The first instance is kept; any later one destroys its whole GameObject before the base
		// Awake runs.
		if ( Instance == null ) {
			Instance = this;
		}
		
		if ( this != Instance ) {
			Destroy( gameObject );
			return;
		}
		
		base.Awake();

		changeSortNo = -1;
	}

	// Use this for initialization
	public override void Start ()
	{
		base.Start();
		
		if ( draw != null )
		{
			Texture2D	tex = MapResPath.instance.loadTexture("MapPiece", MapResPath.ImageKind.Roulette);
			for ( int i=0; i<6; ++i ){
				draw.AddParts( new RouletteParts( tex, i, i, 2, 3 ) );
			}
			tex = null;
		}
		
		if ( action != null )
		{
			action.setDevisionCount( draw.getPartsNum() );
		}

		pieceLight = new RoulettePieceLight( draw );

		startTouch();
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		pieceLight = null;

		if ( Instance == this ) {
			Instance = null;
		}
	}

	// Update is called once per frame
	public override void Update ()
	{
		base.Update();

		if ( pieceLight != null ){
			pieceLight.Update();
		}
	}

	public bool isSwipeRoulette()
	{
		if ( action != null ){
			return action.isSwipe();
		}

		return false;
	}

	public bool isStopRoulette(){
		if ( action != null ){
			return !action.isRotation();
		}
		
		return false;
	}

	public int getStopValue(){
		// Maps the action's stop index to a part id and makes it 1-based, so part id 3 is reported
		// as 4.
		int id = action.getStopValue();
		int value = draw.getPartsId( id );
		return value+1;
	}

	public void	startRoulette(){
		if ( action == null ){	return;	}
		
		// A spin starts only when the wheel is not already turning, and it reuses the last
		// direction: -10 if the previous spin was clockwise, 10 otherwise.
		if ( isStopRoulette() )
		{
			if ( action.isRotateClockWise() ){
				action.startRotate( -10 );
			}
			else{
				action.startRotate( 10 );
			}
		}
	}

	public void	setPieceLight( int sortNo, RoulettePieceLight.STATUS status, int count=1 )
	{
		if ( pieceLight == null ){	return;	}
		if ( draw == null ){	return;	}

		if ( sortNo >= 0 ){
			draw.AddWhiteParts( sortNo );
		}
		pieceLight.setStatus( status, count );
	}

	public void	changeRouletteValue( int srcNo, int chgNo )
	{
		if ( draw == null ){	return;	}

		// Any earlier swap is restored first, so at most one part is changed at a time;
		// changeSortNo remembers which part to restore.
		recoverRouletteValue();

		draw.changePartsUV( srcNo, chgNo, chgNo );
		changeSortNo = srcNo;
	}

	public void recoverRouletteValue()
	{
		if ( draw == null ){	return;	}

		if ( changeSortNo < 0 ){	return;	}

		draw.changePartsUV( changeSortNo, changeSortNo, changeSortNo );
		changeSortNo = -1;
	}

	/// <summary>
	/// ルーレットの結果を固定
	/// </summary>
	/// <param name="count">回数</param>
	/// <param name="value">Value.</param>
	public void setRouletteFixValue( int count, int value )
	{
		if ( action != null ){
			action.setFixValue( count, value );
		}
	}

	/// <summary>
	/// 結果固定回数のテキスト取得
	/// </summary>
	/// <returns>The fix count text.</returns>
	public string getFixCountText()
	{
		int	count = 0;
		if ( action != null ){
			count = action.getFixCount();
		}
		
		// A count of zero or below means no fixed result, and a dash is shown.
		if ( count <= 0 ){
			return "-";
		}
		
		return count.ToString();
	}
	
	/// <summary>
	/// 結果固定値のテキスト取得
	/// </summary>
	/// <returns>The fix value text.</returns>
	public string getFixValueText()
	{
		int	value = -1;
		if ( action != null ){
			value = action.getFixValue();
		}
		
		if ( value < 0 ){
			return "-";
		}
		
		return (value+1).ToString();
	}

	public void enableTouch( bool flag ){
		setEnableCollider(flag, true);
	}
}
