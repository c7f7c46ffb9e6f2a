/*
 * Plays a two-stage blur pulse on a sprite. This object scales up while fading, and three
 * temporary copies of its sprite grow outward while they fade. Play builds the copies when none
 * exist and starts iTween scale and value tweens, and their update and completion callbacks come
 * back to this object. The second stage starts after a delay. When it completes, it destroys the
 * copies, clears both arrays and clears fPlay, so IsPlay reports the end and the next Play builds
 * fresh copies.
 */
using UnityEngine;

public class GacMirrorBlur : MonoBehaviour {

	private const float ANIME_1_TIME = 0.3f;
	private const float ANIME_2_DELAY_TIME = 0.25f;
	private const float ANIME_2_TIME = 0.55f;
	private const float SCALE_UP_SIZE_1 = 1.2f;
	private const float SCALE_UP_SIZE_2 = 1.1f;

	private Transform gTrans;
	private UI2DSprite gSprite;

	private GameObject[] gChild;
	private UI2DSprite[] gChildSprite;

	private bool fPlay;

	private void Awake() {
		gTrans = gameObject.transform;
		gSprite = gameObject.GetComponent<UI2DSprite>();

		fPlay = false;

	}

	private void OnDestroy() {
		// Stops the tweens on this object if it is destroyed partway through playing.
		iTween.Stop(gameObject);

	}

	//  アニメーション１のアップデート
	private void OnUpdate1( float value ) {
		// Receives a value falling from 0.6 to 0 from the value tween hosted on copy 0, and
		// applies it to both this sprite and copy 0 so they fade together.
		if ( gSprite == null ) { return; }

		if ( gChildSprite != null ) {
			gSprite.alpha = value;

		}

		if ( gChildSprite[ 0 ] != null ) {
			gChildSprite[ 0 ].alpha = value;
		}

	}

	// アニメーション１コンプリート
	private void OnScaleUpComplete1() {
		Log.i(" OnScaleUpComplete1 +++ "); 


		// Stops whatever is left of the tweens on this object and copy 0, then sets both alphas to
		// 0 and plays the sound again.
		iTween.Stop(gameObject);
		iTween.Stop( gChild[ 0 ] );

		OnUpdate1( 0.0f );

		SoundPlayer.playSoundSE( SoundDefine.SE.SE_GAC_BLUR_1 ,true ,false ,false);

	}

	// アニメーション２のアップデート
	private void OnUpdate2( float value ) {
		Log.i(" OnUpdate2 +++ "); 


		if ( gChildSprite == null ) { return; }


		// Copies 1 and 2 share one fade, driven by the value tween on copy 1, which goes from 0.8
		// to 0 over 0.55 s.
		if ( gChildSprite[ 1 ] != null ) {
			gChildSprite[ 1 ].alpha = value;
		}

		if ( gChildSprite[ 2 ] != null ) {
			gChildSprite[ 2 ].alpha = value;
		}

	}

	// アニメーション２コンプリート
	private void OnScaleUpComplete2() {
		iTween.Stop( gChild[ 1 ] );
		iTween.Stop( gChild[ 2 ] );

		OnUpdate2( 0.0f );

		// This runs when copy 1 finishes scaling, which is 0.25 + 0.55 = 0.8 s after Play.
		for ( int i = 2; i >= 0; i-- ) {
			Destroy( gChild[ i ] );
		}

		// With the arrays set to null, the next Play creates new copies.
		gChild = null;
		gChildSprite = null;

		fPlay = false;

	}

	// イニシャライズ
	private void Init() {
		if ( gTrans == null ) { return; }
		if ( gSprite == null ) { return; }

		gTrans.localScale = Vector3.one;
		// Restores the starting look before each play: scale 1, a gray tint and full alpha.
		gSprite.color = Color.gray;
		gSprite.alpha = 1.0f;

	}

	// プレイ
	public void Play() {
		Init();

		// Copies are created only when none exist; calling Play again while they exist reuses
		// them.
		if ( gChild == null ) {
			gChild = new GameObject[ 3 ];
			gChildSprite = new UI2DSprite[ 3 ];

			for ( int i=0 ; i<3 ; i++ ) {
				GameObject childObject = new GameObject( "BlurChild" + i );
				UI2DSprite childSprite = childObject.AddComponent<UI2DSprite>();

				childSprite.sprite2D = gSprite.sprite2D;
				childSprite.width = gSprite.width;
				childSprite.height = gSprite.height;
				childSprite.alpha = 0.01f;
				// Copies 0 and 2 get one less than this sprite's depth, because (i+1)&1 is 1 for
				// them. Copy 1 gets the same depth, because (i+1)&1 is 0.
				childSprite.depth = gSprite.depth - ( ( i +1 ) & 1 );

				// 設定
				gChild[ i ] = childObject;
				gChildSprite[ i ] = childSprite;
			}

			MyUtils.setRelationShip( gTrans.parent ,gChild[ 0 ].transform ,true );
			MyUtils.setRelationShip( gTrans.parent ,gChild[ 1 ].transform ,true );
			MyUtils.setRelationShip( gTrans.parent ,gChild[ 2 ].transform ,true );
		}


		SoundPlayer.playSoundSE( SoundDefine.SE.SE_GAC_BLUR_1 ,true ,false ,false);

		// 親
		iTween.ScaleTo( gameObject, iTween.Hash(
			"x", SCALE_UP_SIZE_1, "y", SCALE_UP_SIZE_1, "z", SCALE_UP_SIZE_1,
			"time",			 ANIME_1_TIME,
			"islocal",		 true,
			"easeType",		 iTween.EaseType.easeOutCirc,
			"oncomplete",	 "OnScaleUpComplete1"
		) );

		// 子供
		iTween.ScaleTo( gChild[ 0 ], iTween.Hash(
			"x", SCALE_UP_SIZE_2, "y", SCALE_UP_SIZE_2, "z", SCALE_UP_SIZE_2,
			"time",			ANIME_1_TIME,
			"islocal",		true,
			"easeType",		iTween.EaseType.easeOutCirc
		) );
		// The value tween is hosted on copy 0, but onupdatetarget sends its updates to OnUpdate1
		// on this object.
		iTween.ValueTo( gChild[ 0 ], iTween.Hash(
			"from",			0.6f,
			"to",			0.0f,
			"time",			ANIME_1_TIME,
			"onupdate",		"OnUpdate1",
			"onupdatetarget",	gameObject
		) );
		// The second stage starts after 0.25 s: copy 1 grows to 1.2 and copy 2 to 1.1 over 0.55 s.
		// Copy 1's completion ends the whole effect.
		iTween.ScaleTo( gChild[ 1 ], iTween.Hash(
			"x", SCALE_UP_SIZE_1, "y", SCALE_UP_SIZE_1, "z", SCALE_UP_SIZE_1,
			"time",			ANIME_2_TIME,
			"delay",		ANIME_2_DELAY_TIME,
			"islocal",		true,
			"easeType",		iTween.EaseType.easeOutCirc,
			"oncomplete",	"OnScaleUpComplete2",
			"oncompletetarget",	gameObject
		) );
		iTween.ScaleTo( gChild[ 2 ], iTween.Hash(
			"x", SCALE_UP_SIZE_2, "y", SCALE_UP_SIZE_2, "z", SCALE_UP_SIZE_2,
			"time",			ANIME_2_TIME,
			"delay",		ANIME_2_DELAY_TIME,
			"islocal",		true,
			"easeType",		iTween.EaseType.easeOutCirc
		) );
		iTween.ValueTo( gChild[ 1 ], iTween.Hash(
			"from",			0.8f,
			"to",			0.0f,
			"time",			ANIME_2_TIME,
			"delay",		ANIME_2_DELAY_TIME,
			"onupdate",			"OnUpdate2",
			"onupdatetarget",	gameObject
		) );

		// Only OnScaleUpComplete2 clears this flag.
		fPlay = true;
	}

	// プレイ中
	public bool IsPlay() {
		return fPlay;
	}
}
