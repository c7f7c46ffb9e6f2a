/*
 * Keeps one scene-wide header of six attack-value slots, the children named "1" to "6", each a
 * BtlHeaderAttack. Awake caches those children in objs and keeps the first instance, and Instance
 * falls back to finding the object named Header. SetParam fills all slots at once, GetParam and
 * GetRandomChangeMissNo read them, ChangeParam animates one, and BlightHeader flashes a slot's
 * Light sprite. BtlEnemy reads slot 5 minus its pattern as its damage.
 */
using UnityEngine;
using System.Collections;

public class BtlHeader : MonoBehaviour {

	private const int HEADER_OBJECT_NUM = 6;			// ヘッダーオブジェクトの管理数

	// Header Attack オブジェクト(数値を弄ぶよ！)
	private BtlHeaderAttack[] objs = new BtlHeaderAttack[ HEADER_OBJECT_NUM ];

	// ヘッダーそのもののインスタンス
	private static BtlHeader instance = null;
	public static BtlHeader Instance {
		get {
			// Lazy lookup for use before this object's Awake or after OnDestroy cleared the
			// static.
			if ( instance == null )
				instance = GameObject.Find( "Header" ).GetComponent<BtlHeader>();
			return instance;
		}
	}
	
	/// <summary>
	/// オブジェクトを取得するための関数！
	/// </summary>
	/// <returns>The header object.</returns>
	/// <param name='index'>Index.</param>
	public GameObject GetHeaderObject( int index )
	{	
		if ( objs == null )
			return null;

		if ( index < 0 || index >= HEADER_OBJECT_NUM )
			return null;

		return objs[ index ].gameObject;
	}

	/// <summary>
	/// ヘッダー隊の値を変更するための関数！
	/// </summary>
	/// <param name='value'>攻撃価値
	/// 攻撃価値に応じて配列の番号のオブジェクトが変更されるよ！</param>
	/// <param name='effect'>エフェクトの有無
	/// trueにすれば数字を変る演出が入るよ！</param>
	public void SetParam( int[] value , bool effect = false )
	{
		if ( value == null )
			return;

		int Length = HEADER_OBJECT_NUM;

		if ( value.Length < Length )
			Length = value.Length;

		// The slot named by AttackMissNo is set to 0 in the caller's own array, so the caller sees
		// the change too.
		if( SaveManager.Instance.btldata.data.SpEffSkillInfo.AttackMissNo >= 0 && SaveManager.Instance.btldata.data.SpEffSkillInfo.AttackMissNo < Length ) {
			value[ SaveManager.Instance.btldata.data.SpEffSkillInfo.AttackMissNo ] = 0;	
		}
		
	
		// All six slots are always written; slots past value.Length get 0, so a four-item array
		// clears slots 5 and 6.
		for ( int i = 0; i < HEADER_OBJECT_NUM; i ++ )
		{
			int atkValue = 0;
			
			if( i < Length ) {
				atkValue = value[ i ];
			}
			
			// Header Attack オブジェクトを変更する！
			if( effect ) {
				gameObject.transform.FindChild( ( i + 1 ).ToString() ).GetComponent< BtlHeaderAttack >().change( atkValue , true );	
			}
			else {
				gameObject.transform.FindChild( ( i + 1 ).ToString() ).GetComponent< BtlHeaderAttack >().init( atkValue );		
			}
		}
	}

	/// <summary>
	/// 指定した番号の攻撃価値を取得する
	/// </summary>
	/// <returns>攻撃価値</returns>
	/// <param name="index">番号</param>
	public int GetParam( int index )
	{
		// Out-of-range or missing slots return 0, which looks the same as a slot holding 0.
		if ( index < 0 || index >= HEADER_OBJECT_NUM )
		    return 0;
		
		if ( objs[ index ] == null )
		    return 0;
		
		return objs[ index ].getValue();
	}

	/// <summary>
	/// ミスを変えるべき番号を求める
	/// </summary>
	/// <returns>ミスを変えるべき番号</returns>
	public int GetRandomChangeMissNo()
	{
		int[] ary = new int[ HEADER_OBJECT_NUM ];
		for( int i = 0; i < HEADER_OBJECT_NUM; i++ ) {
			ary[ i ] = GetParam( i );
		}
		
		// Starts at a random slot and walks forward, wrapping around, to the first nonzero value:
		// {0,3,0,0,5,0} from slot 2 returns 4. If every slot is 0, the walk ends where it began.
		int rand = Random.Range( 0, HEADER_OBJECT_NUM );
		for( int i = 0; i < HEADER_OBJECT_NUM; i++ ) {
			if( ary[ rand ] != 0 )
				break;
			rand = ( rand + 1 ) % HEADER_OBJECT_NUM;
		}
		
		return rand;
	}

	/// <summary>
	/// 指定した番号のパラメータを変えるための処理
	/// </summary>
	/// <param name="index">番号</param>
	/// <param name="value">番号の数</param>
	public void ChangeParam( int index , int value )
	{
		if ( objs == null )
	    return;
	
		if ( index < 0 || index >= HEADER_OBJECT_NUM )
	    return;
		
		// The child is found by name here rather than through objs.
		Transform child = this.gameObject.transform.FindChild( ( index + 1 ).ToString() );
		
		if ( child == null )
			return;
		
		child.gameObject.GetComponent< BtlHeaderAttack >().change( value , true );
	}

	/// <summary>
	/// ヘッダーの光を灯す為の関数
	/// </summary>
	/// <param name="index">番号</param>
	/// <param name="interval">点灯時間</param>
	private IEnumerator ColorChange( int index , float interval )
	{
		if( index < 0 || index >= HEADER_OBJECT_NUM )
			yield break;

		if( objs[ index ] == null )
			yield break;

		float time = 0;
		float val = 0;
		UISprite sprt = objs[ index ].transform.FindChild( "Light" ).GetComponent<UISprite>();

		// Fades alpha in over interval, then out over the same time; BlightHeader's 0.3 s gives
		// about 0.6 s in all.
		while( time <= interval )
		{
			val = Mathf.Lerp( 0.0f , 1.0f , time / interval );
			sprt.color = new Color( 1.0f , 1.0f , 1.0f , val );
			time += Time.deltaTime;
			yield return 0;
		}

		time = 0;
		while( time <= interval )
		{
			val = Mathf.Lerp( 0.0f , 1.0f , time / interval );
			sprt.color = new Color( 1.0f , 1.0f , 1.0f , 1.0f - val );
			time += Time.deltaTime;
			yield return 0;
		}

		sprt.color = new Color( 1.0f , 1.0f , 1.0f , 0.0f );
	}
	
	//攻撃時に対応したヘッダーが点灯する
	public void BlightHeader(int index)
	{	
		StartCoroutine( ColorChange( index , 0.3f ) );
	}
	

	void Awake (  ){
		if ( instance == null )
			instance = this;
		
		if ( instance != this )
		{
			// A second header removes only this component, not its GameObject.
			Object.Destroy( this );
			return;
		}

		Transform child = null;
		for ( int i = 0; i < HEADER_OBJECT_NUM; i ++ )
		{
			child = this.gameObject.transform.FindChild( ( i + 1 ).ToString() );
			if ( child != null )
			{
				objs[ i ] = child.gameObject.GetComponent< BtlHeaderAttack >();
			}
			else
			{
				objs[ i ] = null;
			}
		}
	}

	void OnDestroy (  )
	{
		// Clears the static so a later header can register.
		if ( this == instance )
			instance = null;
	}

}
