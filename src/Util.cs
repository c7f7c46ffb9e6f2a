using UnityEngine;

/// <summary>
/// ゲーム内で使える便利メソッド集
/// </summary>
public class Util : SingletonMonoBehaviour<Util> {
	
	public void Awake()
	{
		if ( this != Instance )
		{
			Destroy(this.gameObject);
			return;
		}

		DontDestroyOnLoad (this.gameObject);

		// 三角関数値のテーブルを作る
		for ( int i = 0; i < RAD_MAX; i++ )
		{
			// Index is whole degrees: entry i holds the value at i degrees, 0 to 359. E.g. index
			// 30 gives 0.5.
			__sin[i] = Mathf.Sin(Mathf.PI*(i/180.0f));
		}
		for ( int i = 0; i < RAD_MAX; i++ )
		{
			__cos[i] = Mathf.Cos(Mathf.PI*(i/180.0f));
		}
		for ( int i = 0; i < RAD_MAX; i++ )
		{
			__tan[i] = Mathf.Tan(Mathf.PI*(i/180.0f));
		}
	}
	
	
	//------------------------------------------------


	/// <summary>
	/// The rad max.
	/// </summary>
	public const int RAD_MAX	= 360;

	private const int RAD_HALF	= 180;

	/// <summary>
	/// The sin.
	/// </summary>
	private float[]	__sin = new float[RAD_MAX];

	/// <summary>
	/// The cos.
	/// </summary>
	private float[]	__cos = new float[RAD_MAX];

	/// <summary>
	/// The tan.
	/// </summary>
	private float[]	__tan = new float[RAD_MAX];

	/// <summary>
	/// Sin the specified rad.
	/// </summary>
	/// <returns>The sin.</returns>
	/// <param name="rad">Rad.</param>
	public float sin( int rad )
	{
		// 360 and above return 0 rather than wrapping.
		if ( rad >= RAD_MAX )
		{
			return 0.0f;
		}

		return __sin[rad];
	}
	
	/// <summary>
	/// Cos the specified rad.
	/// </summary>
	/// <returns>The cos.</returns>
	/// <param name="rad">Rad.</param>
	public float cos( int rad )
	{
		if ( rad >= RAD_MAX )
		{
			return 0.0f;
		}
		
		return __cos[rad];
	}
	
	/// <summary>
	/// Tan the specified rad.
	/// </summary>
	/// <returns>The tan.</returns>
	/// <param name="rad">Rad.</param>
	public float tan( int rad )
	{
		if ( rad >= RAD_MAX )
		{
			return 0.0f;
		}
		
		return __tan[rad];
	}

}
