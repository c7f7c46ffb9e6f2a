/*
 * Orb count display held as one static instance. Each frame Update reads the orb count from the
 * save data, clamps it to ORB_MAX and enables that many orb sprites. When the count changes, the
 * orbs are put into their waiting flush unless one is already flashing. The static flush, isFlush,
 * waitingFlush and stopFlush drive the MapEvOrbFlush component found on each orb sprite.
 */
using UnityEngine;

//
// オーブ表示
//
public class MapMenuOrb : MapMenuObject
{
	///  定数
	public const int ORB_MAX = 3;


	/// アセット
	[SerializeField]
	private UISprite[] orbs = new UISprite[MapMenuOrb.ORB_MAX];


	/// クラスメンバ
	private MapEvOrbFlush[] orbAnimes;


	/// データメンバ
	private SaveManager.SugorokuData saveData;
	private int oldViewCount = -1;


	/// 取得・設定
	private static MapMenuOrb instance = null;


	/// 初期化

	protected override void Awake()
	{
		// The first instance wins; later ones destroy their whole game object, not just the
		// component.
		if ( instance == null ) instance = this;

		// switch
		if ( instance != this )
		{
			Destroy( this.gameObject );
			return;
		}

		base.Awake();

		if ( this.orbs != null && this.orbs.Length > 0 )
		{
			int length = this.orbs.Length;
			this.orbAnimes = new MapEvOrbFlush[length];
			for ( int i = 0 ; i < length ; ++i )
			{
				// This array runs parallel to orbs; an entry is null when that sprite has no
				// MapEvOrbFlush.
				this.orbAnimes[i] = orbs[i].gameObject.GetComponent<MapEvOrbFlush>();
			}
		}
	}
	private void Start()
	{
		this.saveData = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata;
		// -1 never matches a real count, so the first updateVisible always applies.
		this.oldViewCount = -1;

		this.updateVisible();
	}

	// 破棄
	private void OnDestroy()
	{
		if ( instance == this ) instance = null;
	}


	// 表示更新
	private void Update()
	{
		// updateなのは即時の反映が必要なシーンが一番多いと思われるので、現状のままで妥協。
		this.updateVisible();
	}
	private void updateVisible()
	{
		if ( this.saveData == null ) return;

		int count = this.saveData.data.Item.Orb;
		// For example, 5 saved orbs still show only 3 sprites.
		if ( count > MapMenuOrb.ORB_MAX ) count = MapMenuOrb.ORB_MAX;

		// An unchanged count skips the sprite toggling and the flush restart.
		if ( this.oldViewCount == count) return;

		for ( int i = 0; i < MapMenuOrb.ORB_MAX ; ++i )
		{
			if ( this.orbs[i] == null ) continue;
			this.orbs[i].enabled = ( i < count );
		}

		// Skipped while any orb is flashing, so an active flash is not interrupted by a count
		// change.
		if ( !MapMenuOrb.isFlush() ) MapMenuOrb.waitingFlush();

		this.oldViewCount = count;
	}


	// 点滅
	public static void flush()
	{
		if ( instance == null ) return;

		if ( instance.orbAnimes == null ) return;

		int length = instance.orbAnimes.Length;
		// Every orb's flush is started with a delay of 0.
		uint delay = 0;
		for ( int i = 0 ; i < length ; ++i )
		{
			if ( instance.orbAnimes[i] == null ) continue;

			instance.orbAnimes[i].activeFlush( delay );
		}
	}

	//光ってるか？
	public static bool isFlush()
	{
		if ( instance == null ) return false;

		if ( instance.orbAnimes == null ) return false;

		int length = instance.orbAnimes.Length;
		for ( int i = 0 ; i < length ; ++i )
		{
			if ( instance.orbAnimes[i] == null ) continue;

			// One flashing orb is enough for the whole display to count as flashing.
			if ( instance.orbAnimes[i].isActiveFlush() ) return true;
		}

		return false;

	}

	// 点滅待機
	public static void waitingFlush()
	{
		if ( instance == null ) return;

		if ( instance.orbAnimes == null ) return;

		// 先頭のオーブに連鎖させる
		for ( int i = 0 ; i < MapMenuOrb.ORB_MAX ; ++i )
		{
			if( instance.orbs[i] == null ) continue;

			if ( instance.orbs[i].enabled )
			{
				// The first orb waits on its own, and every other visible orb waits linked to orb
				// 0, so they flash in step with it.
				if ( i == 0 )
				{
					instance.orbAnimes[i].waitingFlush(null);
				}
				else
				{
					instance.orbAnimes[i].waitingFlush(instance.orbAnimes[0]);
				}
			}
		}
	}

	//点滅停止
	public static void stopFlush()
	{
		if ( instance == null ) return;

		if ( instance.orbAnimes == null ) return;

		int length = instance.orbAnimes.Length;

		for ( int i = 0 ; i < length ; ++i )
		{
			if ( instance.orbAnimes[i] == null ) continue;

			// Clears the animation on every orb, visible or not.
			instance.orbAnimes[i].clearAnime();
		}
	}
}
