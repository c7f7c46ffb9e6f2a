/*
 * Runs time-driven map animations from two static lists: one of active animations and one of
 * animations queued for release. Each frame Update converts the frame time to whole milliseconds,
 * adds it to a running total and hands that total to every active animation, dropping and clearing
 * those that report completion; queued animations are removed from the active list and cleared in
 * the same pass. Both lists exist only after Awake on the singleton instance and are discarded by
 * deleteInstance, so registration calls in between do nothing or return null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// アニメーション管理クラス.
public class MapAnimeManager : SingletonMonoBehaviour<MapAnimeManager> {
	//---------------------------------------

	// アニメーション対象オブジェクトリスト.
	static List<MapAnimeBase> mAnimes;
	// 時間.
	public uint animeLapsedTime { get; private set; }
	// 時間.
	public uint lapsedTime { get; private set; }

	//インスタンスの解放
	public static void deleteInstance()
	{
		//解放要求がきているアニメを消し去る！
		if(mReleaseAnimes != null)
		{
			int cnt = mReleaseAnimes.Count;
			for( int i=cnt-1; i>=0; --i ) {
				if( mReleaseAnimes[i] == null ) {
					continue;
				}
				mReleaseAnimes[i].clear();
			}
			mReleaseAnimes.Clear();
			mReleaseAnimes = null;
		}

		//進行中アニメ
		if(mAnimes != null)
		{
			int cnt = mAnimes.Count;
			for( int i=cnt-1; i>=0; --i ) {
				
				if( mAnimes[i] == null ) {
					continue;
				}
				mAnimes[i].clear();
			}
			
			mAnimes.Clear();
			mAnimes = null;
		}
	}

	//Init
	void Awake() {
		// Only the singleton instance sets up the shared lists; any other copy removes this
		// component and leaves them alone.
		if(this != SingletonMonoBehaviour<MapAnimeManager>.Instance)
		{
			Destroy(this);
			return;
		}
		animeLapsedTime	= 0;
		mAnimes = new List<MapAnimeBase>();
		mReleaseAnimes = new List<MapAnimeBase>();
	}
	
	// Update is called once per frame
	void Update () {
		
		// Truncated to whole milliseconds, e.g. a deltaTime of 0.0166 s gives 16; animations
		// receive the cumulative total, not this delta.
		lapsedTime = (uint)(Time.deltaTime*1000.0f);
		animeLapsedTime	+= lapsedTime;
		
		if( mAnimes == null ) {
			return;
		}

		int 				cnt = mAnimes.Count;

		// Walking backwards lets RemoveAt drop the current entry without skipping the next one.
		for( int i=cnt-1; i>=0; --i ) {
			MapAnimeBase	ma = mAnimes[i];
			if( ma == null ) {
				continue;
			}

			//解放予約されている
			if( mReleaseAnimes.IndexOf(ma) >= 0 ) {
				mAnimes.RemoveAt( i );
				continue;
			}

			// A true return means the animation has finished, so it leaves the list and is cleared
			// here.
			if( ma.update ( animeLapsedTime ) ) {
				mAnimes.RemoveAt( i );
				ma.clear();
			}
		}

		//遅延解放
		foreach( MapAnimeBase ma in mReleaseAnimes ) {
			if( ma == null ) {
				continue;
			}
			
			ma.clear();
		}
		mReleaseAnimes.Clear();
	}

	// リストに追加
	public static void addPlayList( MapAnimeBase anim )
	{
		if( anim == null ) {
			return;
		}
		if( mAnimes == null ) {
			return;
		}
		//二重登録確認
		if( mAnimes.IndexOf (anim) >= 0 ) {
			return;
		}

		mAnimes.Add ( anim );
	}

	//解放リストに登録する（次の呼ばれる時間で解放する）
	static List<MapAnimeBase> mReleaseAnimes;
	public static void addReleaseList( MapAnimeBase anim ) {
		
		if( anim == null ) {
			return;
		}
		if( mReleaseAnimes == null ) {
			return;
		}
		//二重登録確認
		if( mReleaseAnimes.IndexOf (anim) >= 0 ) {
			return;
		}
		
		mReleaseAnimes.Add ( anim );
	}
	
	// アニメーションオブジェクト生成.
	public static Type createMapAnimeObject<Type> (GameObject obj, bool fAuto = true) where Type : MapAnimeBase
	{
		if( mAnimes == null ) {
			return null;
		}
		Type newInstance = (Type)Activator.CreateInstance(typeof(Type));
		
		if (newInstance != null) {
			// オブジェクト生成
			newInstance.initialize(obj, fAuto);
			//オブジェクト管理リストに登録.
			mAnimes.Add(newInstance);
		}
		
		return newInstance;
	}
	
	// アニメーションオブジェクト削除.
	public static void deleteMapAnimeObject (MapAnimeBase obj)
	{
		if(obj == null)
		{
			return;
		}
		
		// 管理リストから削除.
		if( mAnimes != null ) {
			int index = mAnimes.IndexOf( obj );
			if( index >= 0 ) {
				mAnimes.RemoveAt( index );
			}
		}
		
		// オブジェクトクリア.
		obj.clear();
		obj = null;
	}

	// GameObjectからアニメーションオブジェクトを解放する
	public static void removeInstanceReferenceObject( GameObject obj ) {
		if( obj == null ) {
			return;
		}
		if( mAnimes == null ) {
			return;
		}

		int	cnt = mAnimes.Count;
		for( int i=cnt-1; i>=0; --i ) {
			MapAnimeBase ani = mAnimes[i];
			if( ani == null ) {
				continue;
			}
			// Matches are only queued, so they are cleared on the next Update rather than during
			// this call.
			if( obj.Equals( ani.gObj ) ) {
				addReleaseList( ani );
			}
		}
	}
}
