using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スロット演出全体の基底クラス
/// </summary>
[System.Serializable]
public abstract class MapSlotAnimeBase : MonoBehaviour
{
	/// <summary>
	/// 自身のTransform
	/// </summary>
	protected Transform gObjTrans = null;
	/// <summary>
	/// 処理実施調整用フラグ
	/// </summary>
	protected bool fInitialize = false;
	/// <summary>
	/// 出現演出管理リスト
	/// </summary>
	protected List<MapAnimeBase> animeList = new List<MapAnimeBase>();

	/// <summary>
	/// 出現演出の再生
	/// </summary>
	public abstract void playAppear();

	/// <summary>
	/// 消去演出の再生
	/// </summary>
	/// <param name="fBlank">消滅させるときのアニメーションを取るかどうか</param>
	public abstract void playDisAppear(bool fBlank = false);

	/// <summary>
	/// 初期化
	/// </summary>
	protected virtual void Awake()
	{
		// Awake in subclasses runs before this call, so gObjTrans is only set after their own
		// setup.
		gObjTrans = this.gameObject.transform;
		fInitialize = false;
	}

	/// <summary>
	/// 開始時の処理
	/// </summary>
	protected virtual void Start()
	{
		//初期化
		initializeAppear();
	}

	/// <summary>
	/// メモリ開放時の処理
	/// </summary>
	protected virtual void OnDestroy()
	{
		if(null != animeList)
		{
			clearAnime();
			animeList = null;
		}
	}

	/// <summary>
	/// イメージ変更
	/// </summary>
	/// <param name="slotType">スロットの種類</param>
	public virtual void changeImage(int slotType)
	{
	}

	/// <summary>
	/// 出現演出の初期化
	/// </summary>
	/// <returns><c>true</c>, 初期化が行われた時, <c>false</c> それ以外.</returns>
	public virtual bool initializeAppear()
	{
		// fInitialize pairs appear and disappear: appear set-up runs only once until a disappear
		// set-up clears it.
		if(fInitialize)
		{
			return(false);
		}

		fInitialize = true;
		return(true);
	}

	/// <summary>
	/// 消去演出の初期化
	/// </summary>
	/// <returns><c>true</c>, 初期化が行われた時, <c>false</c> それ以外.</returns>
	protected virtual bool initializeDisAppear()
	{
		// A disappear set-up before any appear set-up does nothing and returns false.
		if(!fInitialize)
		{
			return(false);
		}

		fInitialize = false;
		return(true);
	}

	/// <summary>
	/// アニメーション中かどうかの確認
	/// </summary>
	/// <returns><c>true</c>, アニメ中, <c>false</c> それ以外.</returns>
	public virtual bool isPlayingAnime()
	{
		if(null == animeList)
		{
			return(false);
		}

		// Null entries are skipped; one running animation is enough to report true.
		foreach(MapAnimeBase anime in animeList)
		{
			if(null == anime)
			{
				continue;
			}

			if(anime.isPlay())
			{
				return(true);
			}
		}
		return(false);
	}

	/// <summary>
	/// アニメクリア時の処理
	/// </summary>
	protected virtual void clearAnime()
	{
		if(null != animeList)
		{
			//削除
			foreach(MapAnimeBase anime in animeList)
			{
				if(null == anime)
				{
					continue;
				}
				// Each animation is handed back to the manager before the list is emptied, so none
				// keeps running on this object.
				MapAnimeManager.deleteMapAnimeObject(anime);
			}
			//リスト削除
			animeList.Clear();
		}
	}
}
