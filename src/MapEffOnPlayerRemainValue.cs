/*
 * Shows a remaining-step counter that follows a target transform at a fixed offset. setTarget
 * fixes the target; setUpdateValue records the start position, the distance per step and the
 * starting count; each LateUpdate then repositions the object and shows the starting count minus
 * the whole steps walked so far, negated while the map reports reverse movement. startAppear,
 * startShortAppear and startDisAppear change its visibility, and the last one arms a check that
 * deactivates the object once its first text sprite's alpha reaches zero.
 */
using System;
using UnityEngine;

/// <summary>
/// 歩数演出
/// OnPlayerにアタッチ
/// </summary>
[Serializable]
public class MapEffOnPlayerRemainValue : MonoBehaviour {

	private const uint APPEAR_FADE_TIME = 0; //ミリ秒

	//--------------------------------------------------------
	
	//追従ターゲットとゲームオブジェクト
	private Transform 	targetTrans;
	private	Vector3		offsetPosition;
	private GameObject 	gObj;
	private Transform 	gObjTrans;

	//--------------------------------------------------------
	
	//テキストのSpriteRenderer
	[SerializeField] private SpriteRenderer[] textSprite;
	//数字Sprite
	[SerializeField] private MapEventImageNumber viewNumber;

	//--------------------------------------------------------
	
	//歩数演出用位置
	private Vector3 startPosition;
	private Vector3 endPosition;
	private float baseDistance;

	//歩数計算
	private int baseValue = -1;
	public int walkCount{ get; private set; }

	//徐々に消す
	private bool fDisApear = false;

	//--------------------------------------------------------

	// Use this for initialization
	void Awake () 
	{
		MapResPath.create ();

		gObj = gameObject;
		gObjTrans = transform;
		
		if( viewNumber != null )
		{
			// Number and text sprites share sorting order 6001 so they draw at the same level.
			viewNumber.initialize(null, 6001, -1);
			if( viewNumber.textSprite != null )
			{
				viewNumber.textSprite.setViewOffsetX(-16);
			}
			viewNumber.setPosition(0, 0, GraphicsDefine.Anchor.Center);
		}
		
		if( textSprite != null )
		{
			foreach ( SpriteRenderer sr in textSprite ){
				if( sr!=null) {
					sr.sortingOrder = 6001;
				}
			}
		}
		
		fDisApear = false;
		setActive (false);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	// Update is called once per frame
	void LateUpdate () {
		
		if( fDisApear ) {
			
			// The fade-out is judged by the first text sprite only, and the object is deactivated
			// as soon as its alpha is exactly zero.
			if( textSprite[0].color.a == 0 ) {
				
				fDisApear = false;
				setActive(false);
				return;
			}
		}
		updateTrans();
		
		// A negative baseValue means no count is running; the position is still updated above.
		if( baseValue < 0 ) {
			return;
		}
		
		if( viewNumber != null ) {
			//update
			
			//今のポジから歩数の割合だして表示するのです
			float distance = Vector3.Distance(startPosition, targetTrans.localPosition);
			int addValue = baseValue;
			// Worked example: a total distance of 300 over 3 steps gives baseDistance 100; after
			// 150 units walkCount is 1, and with baseValue 5 the display shows 4. With
			// baseDistance 0 the whole count is treated as walked at once, so the display goes
			// straight to 0.
			if( baseDistance > 0.0f ){
				addValue = Mathf.FloorToInt( distance/baseDistance );
			}
			
			walkCount = addValue;
			
			addValue = baseValue - addValue;
			if( addValue <= 0 ) {
				addValue = 0;
				// Resetting stops further counting until setUpdateValue is called again.
				baseValue = -1;	//addDistanceをﾘｾｯﾄ
			}
			
			if( MapManager.getInstance().isReverseMove() ) {
				//heroが後ろを向いて移動している場合はマイナス表示する
				viewNumber.updateValue( -addValue );
			}
			else {
				viewNumber.updateValue( addValue );
			}
		}
	}

	// 親となるTransformを登録
	//つまりプレイヤー
	public void setTarget( Transform tTrans, Vector3 offPos ) {
		targetTrans = tTrans;
		offsetPosition = offPos;

		updateTrans();
	}

	//　親の位置から自分の位置へのトランス反映
	//LOOKAT[RotationしたObject]=tTrans
	public void updateTrans() {
		if( targetTrans != null ) {
			gObjTrans.localPosition	= targetTrans.localPosition+offsetPosition;
		}
	}

	//　アクティブ指定
	public void setActive( bool flag ) {
		if( gObj != null ) {
			gObj.SetActive( flag );
		}
	}
	
	//　update後の値をRefresh
	public void setUpdateValue( Vector3 _ePos, int _wCnt, int _bVal ) {
		
		if( targetTrans == null ) {
			return;
		}
		// Rejecting zero or negative counts also keeps the division below from dividing by zero.
		if( _wCnt <= 0 ) {
			return;
		}

		startPosition = targetTrans.localPosition;
		endPosition = _ePos;
		baseDistance = Vector3.Distance(startPosition, endPosition)/_wCnt;
		
		baseValue = _bVal;
		walkCount = 0;	//getterでupdate再生bValue=切り捨て値反映時出力
		
		if( viewNumber != null ) {
			viewNumber.setValue (baseValue);
		}
	}

	//初期表示出現演出
	public MapAnimeBase[] startAppear( int value, uint delayTime=0 ) {
		
		//時間指定演出の場合は色のマルチで　α1固定
		
		MapAnimeBase[] Animes = new MapAnimeBase[1];
		
		setActive( true );
		if( viewNumber != null ) {
			viewNumber.setValue( value );
		}
		
		Animes[0] = MapAnimeManager.createMapAnimeObject<MapAnimeColor>( gameObject, false );
		if( Animes[0] != null )
		{
			((MapAnimeColor)Animes[0]).setAnimeInfo( new Color(-1,-1,-1,0), new Color(-1,-1,-1,1), APPEAR_FADE_TIME, true );
			Animes[0].play( 1, delayTime );
		}
		
		return Animes;
	}

	//replaceによる表示
	public void startShortAppear( int value ) {
		setActive( true );
		if( viewNumber != null ) {
			viewNumber.setValue( value );
		}
		
		// Sets full alpha immediately through a temporarily attached MapColor instead of running
		// an animation.
		MapColor color = MapColor.attach(gameObject, true);
		if( color != null )
		{	
			color.setAlpha (1.0f, true );
			color.forcedUpdate();
		}
		MapColor.detach( color );
	}
	
	//　徐々に消す演出
	public MapAnimeBase[] startDisAppear( ) {
		
		//時間指定演出の場合は色のマルチで　α1固定
		
		MapAnimeBase[] Animes = new MapAnimeBase[1];
		
		setActive( true );
		
		Animes[0] = MapAnimeManager.createMapAnimeObject<MapAnimeColor>( gameObject, false );
		if( Animes[0] != null )
		{
			((MapAnimeColor)Animes[0]).setAnimeInfo( new Color(-1,-1,-1,1), new Color(-1,-1,-1,0), 0, true );
			Animes[0].play( 1, 0);
		}
		
		// Arms the LateUpdate check that hides the object once the fade has taken alpha to zero.
		fDisApear = true;
		return Animes;
	}


	//--------------------------------------------------------

	//歩数のオブジェクト返す（エフェクト追従用
	public Transform getRefValueImage() {

		if( viewNumber == null ) {
			return null;
		}
		
		MySpriteRenderer msr = (MySpriteRenderer)viewNumber.textSprite.getImage(1);
		if( msr == null ) {
			return null;
		}
		
		return msr.gameObject.transform;

	}

}//fin class
