using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マップアニメコントローラリスト
/// </summary>
public class MapAnimeList {
	private	List<MapAnimeBase>	list;

	/// <summary>
	/// 要素の破棄
	/// </summary>
	public void clear() {
		if( list == null ) {
			return;
		}

		foreach( MapAnimeBase ma in list ) {
			if( ma == null ) {
				continue;
			}

			MapAnimeManager.deleteMapAnimeObject( ma );
		}

		list.Clear();
		list = null;
	}

	/// <summary>
	/// 演出再生中
	/// </summary>
	/// <returns><c>true</c>, if play was ised, <c>false</c> otherwise.</returns>
	public bool isPlay() {
		// An empty or cleared list counts as not playing.
		if( list == null ) {
			return false;
		}

		foreach( MapAnimeBase ma in list ) {
			if( ma == null ) {
				continue;
			}
			
			if( ma.isPlay() ) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// コントローラを追加登録
	/// </summary>
	/// <param name="anime">Anime.</param>
	public void Add( MapAnimeBase anime ) {
		if( list == null ) {
			list = new List<MapAnimeBase>();
		}
		// Null entries are accepted and skipped by clear and isPlay.
		list.Add( anime );
	}
}
