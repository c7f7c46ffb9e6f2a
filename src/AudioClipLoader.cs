/*
 * A lazily created singleton that loads AudioClips from Resources, with an optional cache keyed by
 * name. Caching starts off; enableCash creates or drops the cache dictionary, and loadAudioClip
 * reads and fills it only while it exists. loadSe turns a sound-effect enum value into a numbered
 * file name under Sound/SE.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioClipLoader
{

	// キャッシュ
	private Dictionary<string,AudioClipInfo> audioClips;
	/// <summary>
	/// Caching is off by default, and a null audioClips is how the rest of the class tells that
	/// caching is off.
	/// </summary>
	private bool fCash = false;

	// インスタンス
	private static AudioClipLoader instance = null;
	public static AudioClipLoader Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new AudioClipLoader();
				instance.initialize();
			}
			return instance;
		}
	}
	public static void deleteInstance()
	{
		if(instance == null) return;
		// After this, the next Instance access builds a fresh loader with caching off again.
		instance.delete();
		instance = null;
	}

	// フラグ
	private bool fInit = false;

	// 初期化
	private void initialize()
	{
		if(fInit) return;
		
		// ----------------------------

		initCash();
		
		// ----------------------------

		fInit = true;
	}

	// 解放
	private void delete()
	{
		if(!fInit) return;
		
		// ----------------------------

		releaseCash();
		
		// ----------------------------
		
		fInit = false;
	}


	// キャッシュを初期化
	private void initCash()
	{
		// The old cache is always dropped first, so switching caching on starts with an empty
		// dictionary.
		releaseCash();
		if( ! fCash ) return;
		audioClips = new Dictionary<string,AudioClipInfo>();
	}

	// キャッシュを解放
	private void releaseCash()
	{
		if(audioClips == null) return;
		audioClips.Clear();
		audioClips = null;
	}

	// キャッシュの有効/無効を設定
	public void enableCash( bool flag )
	{
		if(fCash == flag) return;
		fCash = flag;
		initCash();
	}

	// SEをロード
	public AudioClip loadSe( SoundDefine.SE seId )
	{
		// SEなし
		if(seId==SoundDefine.SE.None) return null;
		
		/// inputId => ファイル名
		int tc = (System.Int16)seId;
		string filename = null;
		if(tc < 10)
		{
			filename = string.Format("se_{0:D2}",tc);
		}
		else
		{
			filename = "se_" + tc.ToString();
		}
		return loadAudioClip( filename,"Sound/SE" );
	}

	// パスとファイル名からAudioClipを取得
	public AudioClip loadAudioClip( string fileName,string path=null )
	{
		if(string.IsNullOrEmpty(fileName))
		{
			return null;
		}
		// The cache key is the file name without its path, so the same name under two paths
		// returns whichever clip was cached first.
		if(audioClips != null && audioClips.ContainsKey(fileName))
		{
			return audioClips[fileName].clip;
		}
		
		string resourceName = null;
		if(string.IsNullOrEmpty(path))
		{
			resourceName = fileName;
		}
		else
		{
			resourceName = path + "/" + fileName;
		}
		AudioClip rt = Resources.Load<AudioClip>(resourceName);
		
		// A null result from Resources.Load is cached as well, so a missing clip is not looked up
		// again while the cache exists.
		if(audioClips != null)
		{
			AudioClipInfo info = new AudioClipInfo(resourceName,fileName);
			info.clip = rt;
			audioClips.Add(fileName,info);
		}
		return rt;
	}
	

	// AudioClipのキャッシュ情報
	private class AudioClipInfo
	{
		public string resourceName;
		public string name;
		public AudioClip clip;
		
		public AudioClipInfo( string resourceName,string name )
		{
			this.resourceName = resourceName;
			this.name = name;
		}
	}
}
