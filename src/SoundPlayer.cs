//----------------------------------------------
//  Sound 再生用クラス
//----------------------------------------------
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class SoundPlayer : MonoBehaviour
{
	public	enum	SoundType : int
	{
		None = -1,
		BGM = 0,
		SE = 1,
	};

//----------------------------------------------
#region	パブリック

private	const	byte	TRACK_SE_MAX = 6;	// SE最大同時再生数

//------------------
	private	static	float	volumeBGM = 1.0f;	// ＢＧＭボリューム
	/// <summary>
	/// Setting the volume also pushes it straight to the shared BGM player when one exists.
	/// </summary>
	public static	float	VolumeBGM
	{
		get
		{
			return volumeBGM;
		}
		set
		{
			volumeBGM = value;

			if (bgmPlayer != null) {
				bgmPlayer.changeVolume(volumeBGM);
			}
		}
	}

	private static	float	volumeSE = 1.0f;	// ＳＥボリューム
	/// <summary>
	/// Applies the volume to every SE track that exists; before createSETrack runs, the slots are
	/// null and are skipped.
	/// </summary>
	public static	float	VolumeSE
	{
		get
		{
			return volumeSE;
		}
		set
		{
			volumeSE = value;

			for (int i = 0, max = TRACK_SE_MAX; i < max; ++i)
			{
				if (sePlayer[i] == null) {
					continue;
				}
				sePlayer[i].changeVolume(volumeSE);
			}

			NGUITools.soundVolume = volumeSE;	// NGUI用SEボリューム設定（ボタン等があった場合にボリュームが変わらないと変な音聞こえるんで）
		}
	}

//------------------
	public	static	SoundPlayer	bgmPlayer { get; private set; }	// BGM専用プレーヤー
	/// <summary>
	/// -1 after stopBGM means no BGM; any real index then differs from it and forces a clean start.
	/// </summary>
	public	static	int			bgmIndex { get; private set; }	// BGM専用プレーヤーの再生中インデックス
	public	static	string		bgmFile { get; private set; }	// BGM専用プレーヤーの再生中ファイル名

//------------------
// プレーヤー
	private	static	GameObject	seTrack = null;	// SEトラックのルートオブジェクト
	/// <summary>
	/// Fixed pool of TRACK_SE_MAX players shared by all static SE calls and chosen round-robin by
	/// searchEnableSETrack.
	/// </summary>
	private	static	SoundPlayer[]	sePlayer = new	SoundPlayer[TRACK_SE_MAX];	// SEトラック
	/// <summary>
	/// Slot where the next search starts, so consecutive SEs spread across the tracks.
	/// </summary>
	private	static	int			seIndex = 0;	// 現在のSE再生対象トラック
	/// <summary>
	/// Clips kept by SE index when played with isKeep; later isKeep plays reuse them without
	/// reloading.
	/// </summary>
	private	static	Dictionary<int, AudioClip>	clipList;	// Keep指定されたSEのクリップ

//------------------
	// 最初の一回のみ行うべき処理
	public static	void	initialize()
	{
		// Releasing first lets initialize be called again without leaving duplicate tracks or BGM
		// objects.
		release();

		AppSave.Attach<AppSave>("AppSave");	// このメソッドを叩くタイミングでセーブデータをアタッチしてるのはこの処理のみ

		// BGMフェード機能廃止につきマスターファイルの値を直接に適用
		VolumeBGM = AppSave.Instance.appsave.Option.BgmVolume;

		VolumeSE = 0.0f;	// セッターが切替時のみしか音量設定しないのでダミーで一回変えてから
		VolumeSE = AppSave.Instance.appsave.Option.SeVolume;

		// Any kept clips from an earlier session are dropped here.
		clipList = new System.Collections.Generic.Dictionary<int, AudioClip>();

		createSETrack();
	}

	// アプリ終了処理
	public static	void	release()
	{
		// Players are stopped while their references still exist; the slots are cleared before the
		// root object is destroyed, since destroying it also removes the child tracks.
		stopSE();
		if (seTrack != null) {
			// SE
			for (int i = (TRACK_SE_MAX - 1); i >= 0; --i) {
				sePlayer[i] = null;
			}
			Destroy(seTrack);
			seTrack = null;
		}

		stopBGM();
		if (bgmPlayer != null) {
			// BGM
			Destroy(bgmPlayer.gameObject);
			bgmPlayer = null;
		}

		if (clipList != null) {
			clipList.Clear();
		}
	}

	// サウンドプレーヤーをGameObjectに登録
	public static	SoundPlayer	create(GameObject gObj)
	{
		if (gObj == null) {
			return null;
		}

		// An existing SoundPlayer is reused as is. Only a newly added one is marked for
		// auto-release, so it removes itself when its sound ends.
		var	player = gObj.GetComponent<SoundPlayer>();

		if (player == null) {
			player = gObj.AddComponent<SoundPlayer>();
			if (player != null) {
				player.fAutoRelease = true;	// gameObject開放と共に開放して欲しい
			}
		}

		return player;
	}

// *****************************
// サウンドトラック（SE用）
	// SE用サウンドトラック作成
	private static	void	createSETrack()
	{
		// Runs only once; every SE search calls it, so the tracks are rebuilt lazily after
		// release.
		if (seTrack != null) {
			return;
		}

		seTrack = new GameObject("SeTrack");
		GameObject.DontDestroyOnLoad(seTrack);
		var	track = seTrack.transform;

		for (int i = 0; i < TRACK_SE_MAX; ++i) {
			// Child objects are named "0" to "5" after their slot.
			var	child = new GameObject(""+i);
			MyUtils.setRelationShip(track, child.transform, true);
			sePlayer[i] = create(child);
			if (sePlayer[i] != null) {
				// Pool tracks must outlive each sound, so Update's stop(fAutoRelease) does not
				// destroy them.
				sePlayer[i].fAutoRelease = false;
			}
		}
	}

	// 再生可能なプレーヤーを検索
	private static	SoundPlayer	searchEnableSETrack()
	{
		createSETrack();

		// The first pass takes an idle track, starting at seIndex. For example, with seIndex 4,
		// tracks 4 and 5 busy and track 0 idle, track 0 is returned and seIndex becomes 1. After
		// six steps index is back at its start slot for the second pass.
		int	index = seIndex;
		// （再生が終了している）空いているトラックを検索

		for (int i = 0; i < TRACK_SE_MAX; ++i)
		{
			if (sePlayer[index] == null) {
				index = (index + 1) % TRACK_SE_MAX;
				continue;
			}

			if (!sePlayer[index].isPlaying()) {
				seIndex = (index + 1) % TRACK_SE_MAX;	// 次のSE再生対象トラックを設定
				return sePlayer[index];
			}

			index = ++index % TRACK_SE_MAX;
		}

		// 再生終了はしていないが、ループ再生ではないトラックを検索
		for (int i = 0; i < TRACK_SE_MAX; ++i)
		{
			if (sePlayer[index] == null) {
				index = (index + 1) % TRACK_SE_MAX;
				continue;
			}

			if (!sePlayer[index].isLoop()) {
				sePlayer[index].stop(false);	// 再生設定をクリアするので止めておかないと変な音が流れるよ
				seIndex = (index + 1) % TRACK_SE_MAX;	// 次のSE再生対象トラックを設定
				return sePlayer[index];
			}

			index = ++index % TRACK_SE_MAX;
		}

		// Reached only when every slot is null or looping; the play helpers then return null and
		// nothing sounds.
		return null;
	}

	// SE再生
	public static	SoundPlayer	playSoundSE(SoundDefine.SE seId, bool fOneShot = true, bool fLoop = false, bool isKeep = false)
	{
		var	soundPlayer = searchEnableSETrack();
		if (soundPlayer != null) {
			soundPlayer.playSE(seId, fOneShot, fLoop, isKeep);
		}

		return soundPlayer;
	}

	// SE再生
	public static	SoundPlayer	playSoundSE(int seId, bool fOneShot = true, bool fLoop = false, bool isKeep = false)
	{
		var	soundPlayer = searchEnableSETrack();
		if (soundPlayer != null) {
			soundPlayer.playSE(seId, fOneShot, fLoop, isKeep);
		}

		return soundPlayer;
	}

	// SE再生　InApp
	public static	SoundPlayer	playSoundSE_InApp(SoundDefine.SE seId, bool fOneShot = true, bool fLoop = false)
	{
		var	soundPlayer = searchEnableSETrack();
		if (soundPlayer != null) {
			soundPlayer.playSE_InApp(seId, fOneShot, fLoop);
		}

		return soundPlayer;
	}

	// 再生中のSEをすべて停止
	public static	void	stopSE()
	{
		for (int i = (TRACK_SE_MAX - 1); i >= 0; --i) {
			if (sePlayer[i] != null) {
				sePlayer[i].stop(false);
				sePlayer[i].cancelNextSound();
			}
		}

		// The search restarts at slot 0 after a global stop.
		seIndex = 0;	// 次のSE再生対象を最初に戻しておく
	}

// *****************************
// BGM（全般）
	// BGM再生
	public static	void	playSoundBGM(SoundDefine.BGM bgmId, bool fLoop = true)
	{
		playSoundBGM((int)bgmId, fLoop);
	}

	// BGM再生
	public static	void	playSoundBGM(int index, bool fLoop = true)
	{
		// A different index stops the current BGM. The same index falls through to the isPlaying
		// check, so a track that is already playing or loading carries on instead of restarting.
		if (bgmIndex != index) {
			stopBGM();
		}

		if (bgmPlayer == null) {
			var	gObj = new GameObject();
			gObj.name = "BgmPlayer";
			DontDestroyOnLoad(gObj);
			bgmPlayer = create(gObj);
			if (bgmPlayer == null) {
				return;
			}
			// The BGM player persists across scenes and must not destroy itself when a track ends.
			bgmPlayer.fAutoRelease = false;
		}

		if (bgmPlayer.isPlaying()) {
			return;
		}

		// playBGM always returns true before loading finishes, so bgmIndex is set even if the file
		// later fails to load.
		if (bgmPlayer.playBGM(index, fLoop)) {
			bgmIndex = index;
		}
	}

	// BGM再生　InApp
	public static	void	playSoundBGM_InApp(SoundDefine.BGM bgmId, bool fLoop = true)
	{
		// Same flow as playSoundBGM, but the clip is decoded synchronously, so bgmIndex is set
		// only when decoding succeeded.
		int	index = (int)bgmId;

		if (bgmIndex != index) {
			stopBGM();
		}

		if (bgmPlayer == null) {
			var	gObj = new GameObject();
			gObj.name = "BgmPlayer";
			DontDestroyOnLoad(gObj);
			bgmPlayer = create(gObj);
			if (bgmPlayer == null) {
				return;
			}
			bgmPlayer.fAutoRelease = false;
		}

		if (bgmPlayer.isPlaying()) {
			return;
		}

		if (bgmPlayer.playBGM_InApp(index, fLoop)) {
			bgmIndex = index;
		}
	}

	// BGM再生予約
	public static	void	setNextBGM(SoundDefine.BGM bgmId, bool fLoop = true)
	{
		setNextBGM((int)bgmId, fLoop);
	}

	// BGM再生予約
	public static	void	setNextBGM(int index, bool fLoop = true)
	{
		// Without a BGM player there is nothing to queue on; the queued track plays from Update
		// when the current clip ends.
		if (bgmPlayer == null) {
			return;
		}

		bgmPlayer.setNextSound(index, SoundType.BGM, fLoop);
	}

	// BGM停止
	public static	void	stopBGM()
	{
		if (bgmPlayer != null) {
			bgmPlayer.stop(false);
			bgmPlayer.cancelNextSound();
		}

		bgmIndex = -1;
		bgmFile	= string.Empty;
	}

	// BGM一時停止
	public static	void	pauseBGM()
	{
		if (bgmPlayer == null) {
			return;
		}

		bgmPlayer.pause();
	}

	// BGM再開
	public static	void	restartBGM()
	{
		if (bgmPlayer == null) {
			return;
		}

		bgmPlayer.restart();
	}

	// BGM再生中か？
	public static	bool	isPlayingBGM()
	{
		if (bgmPlayer == null) {
			return false;
		}

		return bgmPlayer.isPlaying();
	}

	// SE、BGM停止
	public static	void	stopSound(bool fSeOnly = false)
	{
		// SE tracks are always stopped; BGM is stopped as well unless fSeOnly is set.
		stopSE();

		if (fSeOnly) {
			return;
		}

		stopBGM();
	}
#endregion
//----------------------------------------------
#region	インナー

//------------------
	public	SoundType	playType { get; private set; }	// 再生中タイプ
	/// <summary>
	/// fPlaying stays true from a successful play until stop, including while paused.
	/// </summary>
	private	bool	fPlaying = false;	// 再生中か？
	private	bool	fPause = false;	// 一時停止中か？

//------------------
	private	AudioSource		source = null;	// AudioSource
	/// <summary>
	/// Players made by create on a fresh object start with this set; the pool tracks and the BGM
	/// player clear it.
	/// </summary>
	public	bool	fAutoRelease = false;	// true なら 自身の破棄と共にAudioSourceも破棄する
	private	bool	fSourceRelease = false;	// AudioSourceを破棄するか? fAutoRelease == trueで且つ、OldからAudioSourceを借用してたら false にして破棄しないように
	private	bool	fLoading = false;	// 使用しているファイルが存在しない場合はロードが終わらないのでこのフラグでロード中かどうかを管理するよ
	/// <summary>
	/// Index the running load coroutine is allowed to play; -1 after loadCancel makes a pending
	/// load discard its clip.
	/// </summary>
	private	int		loadIndex = -1;	// ロード中インデックス（旧ロード中のファイルを使おうとした）
	private	int		playIndex = -1;	// 再生中インデックス

	// 再生予約
	private	SoundType	nextPlayType;	// 予約再生タイプ
	private	bool		nextLoop;		// 予約ループ
	/// <summary>
	/// -1 means no queued sound.
	/// </summary>
	private	int			nextSoundId = -1;	// 予約再生インデックス

//----------------------------------------------
	// AudioSource初期化
	private	void	initAudioSource()
	{
		// An AudioSource already on the object is borrowed and never destroyed. Only a source
		// added here is marked for destruction with the player.
		if (source != null) {
			return;
		}

		source = gameObject.GetComponent<AudioSource>();	// 旧アサインされたサウンドが残っていたら（例えばForce Finishしたときとかに）流れちゃうよ。要注意
		fSourceRelease = false;
		if (source == null) {
			source = gameObject.AddComponent<AudioSource>();
			source.playOnAwake = false;
			fSourceRelease = true;
		}
	}

// Monobehaviourメソッド
	void	Awake()
	{
		// 各プロパティ初期化
		initAudioSource();
		// Resets the playback state on the component's start; the auto-release flag is left to
		// create and the static helpers.
		playType = SoundType.None;
		fPlaying = false;
		playIndex = -1;
		fPause = false;
		fLoading = false;
		loadIndex = -1;
		cancelNextSound();
	}

	void	OnDestroy()
	{
		// Stops with the default fDestroy, which also releases the self-added AudioSource when
		// fAutoRelease is set.
		stop();
		cancelNextSound();
	}

	// 再生ループ
	void	Update()
	{
		if (source == null) {
			return;
		}
		if (!fPlaying) {
			return;
		}

		// ロード中は再生終了もないのでUpdateは抜ける
		if (fLoading) {
			return;
		}

		if (fPause) {
			return;
		}

		// After PlayOneShot on a cleared source, clip stays null, so such a track returns here and
		// keeps fPlaying until something calls stop.
		if (source.clip == null) {
			return;
		}

		if (source.isPlaying) {
			return;
		}

		// 次の音楽を再生
		if (playNextSound()) {
			return;
		}

		// 停止
		stop(fAutoRelease);
	}

// ----------------------
	// 予約再生（次回再生予約）
	public	void	setNextSound(SoundDefine.BGM bgmId, bool fLoop = true)
	{
		setNextSound((int)bgmId, SoundType.BGM, fLoop);
	}

	public	void	setNextSound(SoundDefine.SE seId, bool fLoop = true)
	{
		setNextSound((int)seId, SoundType.SE, fLoop);
	}

	// 予約再生（次回再生予約）
	public	void	setNextSound(int index, SoundType type, bool fLoop = true)
	{
		// Only one sound can be queued; a new call replaces any earlier reservation.
		nextPlayType = type;
		nextLoop = fLoop;
		nextSoundId = index;
	}

	// 予約再生クリア
	public	void	cancelNextSound()
	{
		// nextPlayType is left as is; nextSoundId -1 alone marks the queue empty.
		nextLoop = false;
		nextSoundId = -1;
	}

	// 予約再生設定があったらそっち鳴らす
	public	bool	playNextSound()
	{
		if (nextSoundId < 0) {
			return false;
		}

		if (nextPlayType == SoundType.BGM) {
			// bgmIndex is updated only when this instance is the shared BGM player, so other
			// players do not change the global state.
			if (playBGM(nextSoundId, nextLoop) && this == bgmPlayer) {
				bgmIndex = nextSoundId;
			}
		} else {
			// The queued SE is played as a normal clip, not a one-shot, so Update can detect its
			// end.
			playSE(nextSoundId, false, nextLoop);
		}

		cancelNextSound();

		return true;
	}

// ----------------------
	// BGM再生
	public	bool	playBGM(int index, bool fLoop = true)
	{
		// The clip loads in a coroutine, so true means only that the load started, not that
		// playback began.
		initAudioSource();

		stop(false);	// 再生終了時もfAutoReleaseの設定によって自身を破棄してる可能性があるので…
		cancelNextSound();

		StartCoroutine(LoadBGM(index, fLoop));

		return true;
	}

	// BGM再生 InApp
	public	bool	playBGM_InApp(int index, bool fLoop = true)
	{
		initAudioSource();

		stop(false);	// 再生終了時もfAutoReleaseの設定によって自身を破棄してる可能性があるので…
		cancelNextSound();

		var	bgm = new BGM();
		byte[] BgmBuffData = null;

		try {
			// Any exception from reading the buffer is swallowed and treated as missing data,
			// giving false.
			BgmBuffData = bgm.GetBuff2Index(index);
		} catch(System.Exception) {
		}
		if (BgmBuffData == null) return false;

		var wi = new WavFileInfo();
		// The analysis supplies the data offset and format values that AudioClipMaker needs to
		// build a clip from the raw buffer.
		wi.Analyze(BgmBuffData);

		var acm = new AudioClipMaker();
		var	clip = acm.Create("making_clip", BgmBuffData,
				wi.TrueWavBufIdx,
				wi.BitPerSample,
				wi.TrueSamples,
				wi.Channels,
				wi.Frequency,
				false,
				false);

		if (clip == null) {
			return false;
		}

		// The volume is set before Play so the track starts at the stored BGM level.
		changeVolume(volumeBGM);

		source.clip = clip;
		source.loop = fLoop;
		source.Play();

		playType	= SoundType.BGM;
		fPlaying	= true;
		playIndex	= index;
		fPause		= false;

		return true;
	}

	// BGM読み込み
	private	IEnumerator	LoadBGM(int index, bool fLoop)
	{
		Log.i(" +++ LoadBGM(" + index + ")");

		// A second request for the index already being loaded is dropped; a different index takes
		// over the load slot.
		if (!loadStart(index)) {
			Debug.Log("bgm already loading.[" + index + "]");
			yield break;
		}

		// Ten indexes share one bundle: index 23 reads bundle bgm00002 and asset bgm23, while
		// index 5 reads bgm00000 and asset bgm05.
		string	rootFile = "bgm" + string.Format("{0:D5}", index / 10);
		string	fileName = "bgm" + string.Format("{0:D2}", index);
		Debug.Log(rootFile + "[" + fileName + "]");
		string	loadPath = string.Empty;
		loadPath = Application.persistentDataPath + "/bin/Bgm/" + rootFile + ".Android";
		Debug.Log(loadPath);
		if (!System.IO.File.Exists(loadPath)) {
			Debug.Log("file not exist.[" + loadPath + "]");
			loadCancel();
			yield break;
		}
		loadPath = "file://" + loadPath;
		using (WWW www = new WWW(loadPath)) {
		    yield return www;

		    if (www.error != null) {
				Debug.Log(www.error);
				loadCancel();
				yield break;
		    }

			// Falls back to the bundle's main asset when no asset has the expected name.
			var	clip = (AudioClip)www.assetBundle.Load(fileName);
			if (clip == null) {
				clip = (AudioClip)www.assetBundle.mainAsset;
			}
			Debug.Log(clip + " load index chk:" + loadIndex +"/"+ index);

			// とても長く（再生時間）待たされてその間にSEのPlayが始まってしまうと正常に再生されなくなるのでロード終了インデックスチェック（InApp版は来られても困るので実施してない）
			if (loadIndex == index) {
				// 読み込み終わったclipを再生
				changeVolume(volumeBGM);

				source.clip = clip;
				source.loop = fLoop;
				source.Play();

				playType	= SoundType.BGM;
				fPlaying	= true;
				playIndex	= index;
				fPause		= false;
				// ロード中状態解除
				loadCancel();
			}

			// Unloading with false frees the bundle but keeps the clip that was already assigned.
			www.assetBundle.Unload(false);	// startup 中とかにUnloadすると落ちる
		}

		yield return null;
	}

// ----------------------
	// SE再生
	public	void	playSE(SoundDefine.SE seId, bool fOneShot = true, bool fLoop = false, bool isKeep = false)
	{
		initAudioSource();
		// The same SE index does not stop the track, so a one-shot of it can overlap the one
		// already sounding.
		if (playIndex != (int)seId) {
			stop(false);	// 再生終了時もfAutoReleaseの設定によって自身を破棄してる可能性があるので…
			cancelNextSound();
		}

		StartCoroutine(LoadSE((int)seId, fOneShot, fLoop, isKeep));
	}

	// SE再生 InApp
	public	void	playSE_InApp(SoundDefine.SE seId, bool fOneShot = true, bool fLoop = false)
	{
		initAudioSource();

		stop(false);	// 再生終了時もfAutoReleaseの設定によって自身を破棄してる可能性があるので…
		cancelNextSound();

		var	clip	= AudioClipLoader.Instance.loadSe(seId);

		if (clip == null) {
			return;
		}

		changeVolume(volumeSE);

		if (fOneShot) {
			source.PlayOneShot(clip);
		} else {
			source.clip = clip;
			source.loop = fLoop;
			source.Play();
		}

		playType	= SoundType.SE;
		fPlaying	= true;
		playIndex	= (int)seId;
		fPause		= false;
	}

	// SE再生
	public	void	playSE(int seId, bool fOneShot = true, bool fLoop = false, bool isKeep = false)
	{
		initAudioSource();
		// Unlike the enum overload, this one always stops the current sound first.
		stop(false);	// 再生終了時もfAutoReleaseの設定によって自身を破棄してる可能性があるので…
		cancelNextSound();

		StartCoroutine(LoadSE(seId, fOneShot, fLoop, isKeep));
	}

	// SE読み込み
	// 読み込み中でも次が再生されたら読み込みキャンセルしないといけないのでスレッドは上位に移行
	private	IEnumerator	LoadSE(int index, bool fOneShot = true, bool fLoop = false, bool isKeep = false)
	{
		Log.i(" +++ LoadSE(" + index + ")");

		if (!loadStart(index)) {
			Debug.Log("se already loading.[" + index + "]");
			yield break;
		}

		AudioClip	clip = null;

		// KeepフラグがTrueならKeepしている音声はロードせずKeep音声を使用する
		if (clipList == null) {
		    clipList = new System.Collections.Generic.Dictionary<int, AudioClip>();
		}
		// The cache is used only when isKeep is set and the index is already stored; plays without
		// isKeep always reload and leave the cache unchanged.
		if (!clipList.ContainsKey(index) || !isKeep) {
			// SE index 123 reads bundle se00012 and asset se123, from the same directory as the
			// BGM bundles.
			string	rootFile = "se" + string.Format("{0:D5}", index / 10);
			string	fileName = "se" + string.Format("{0:D3}", index);
			Debug.Log(rootFile + "[" + fileName + "]");
			string	loadPath = string.Empty;
			loadPath = Application.persistentDataPath + "/bin/Bgm/" + rootFile + ".Android";
			Debug.Log(loadPath);
			if (!System.IO.File.Exists(loadPath)) {
				Debug.Log("file not exist.[" + loadPath + "]");
				loadCancel();
				yield break;
			}
			loadPath = "file://" + loadPath;
			using (WWW www = new WWW(loadPath)) {
			    yield return www;

			    if (www.error != null) {
					Debug.Log(www.error);
					loadCancel();
					yield break;
			    }

				clip = (AudioClip)www.assetBundle.Load(fileName);
				if (clip == null) {
					clip = (AudioClip)www.assetBundle.mainAsset;
				}
				Debug.Log(clip + " load index chk:" + loadIndex +"/"+ index);
				if (isKeep) {
					// A kept clip is stored or overwritten before the bundle is unloaded.
					clipList[index] = clip;
				}

				// スレッドで開放してたけど load() で落ちなかったので再生終了直後に開放すること
				www.assetBundle.Unload(false);
			}
		} else {
			clip = clipList[index];
		}

		// とても長く（再生時間）待たされてその間にBGMのPlayが始まってしまうと正常に再生されなくなるのでロード終了インデックスチェック（InApp版は来られても困るので実施してない）
		if (loadIndex == index) {
			changeVolume(volumeSE);

			if (fOneShot) {
				source.PlayOneShot(clip);
			} else {
				source.clip = clip;
				source.loop = fLoop;
				source.Play();
			}

			playType	= SoundType.SE;
			fPlaying	= true;
			playIndex	= index;
			fPause		= false;

			Debug.Log("SE Play Success : " + source.time +"/"+ source.isPlaying +"/"+ fOneShot);

			// ロード中状態解除
			loadCancel();
		}

		yield return null;
	}

// ----------------------
	// 再生停止
	public	void	stop(bool fDestroy = true)
	{
		if (source == null) {
			return;
		}

		// Cancelling the load first makes any pending LoadBGM or LoadSE coroutine discard its
		// clip.
		loadCancel();

		if (fPlaying) {
			source.Stop();

			source.clip = null;
			source.loop = false;
			playType	= SoundType.None;
			fPlaying	= false;
			playIndex	= -1;
			fPause		= false;
		}

		// The component is destroyed only when both flags allow it, and the AudioSource only when
		// this player added it.
		if (fDestroy && fAutoRelease) {
			if (fSourceRelease) {
				Destroy(source);
				fSourceRelease = false;
			}

			source = null;

			Destroy(this);
		}
	}

// ----------------------
	// ロード可能状態に設定
	private	bool	loadStart(int index)
	{
		// 既にロード中のときは何もしない
		if (fLoading && (loadIndex == index)) {
			return false;
		}

		fLoading = true;

		loadIndex = index;

		return true;
	}

	// ロード中状態解除
	private	void	loadCancel()
	{
		fLoading = false;

		loadIndex = -1;
	}

// ----------------------
	// 一時停止
	public	void	pause()
	{
		if (fPause) {
			return;
		}

		// Pausing does nothing while loading, because fPlaying becomes true only when playback
		// actually starts.
		if (!fPlaying) {
			return;
		}

		source.Pause();

		fPause = true;
	}

	// 再開
	public	void	restart()
	{
		if (!fPause) {
			return;
		}

		source.Play();	// 一時停止を解除するにはPlayなのでPauseではない

		fPause = false;
	}

	// 再生音量変更
	public	void	changeVolume(float volume)
	{
		if (source == null) {
			return;
		}

		source.volume = volume;
	}

	// ループ中か？
	public	bool	isLoop()
	{
		if (source == null) {
			return false;
		}

		return source.loop;	// ループ中のときはtrue
	}

	// 再生中か？
	public	bool	isPlaying()
	{
		// A loading track counts as playing, so searchEnableSETrack and playSoundBGM treat it as
		// busy.
		if (fLoading) {
			return true;
		}

		return fPlaying;
	}

	// ロード中か？
	public	bool	isLoading()
	{
		return fLoading;
	}

	// 再生終了したらゲームオブジェクトごと削除してね
	public	void	delete()
	{
		// Marks the player for auto-release, so the stop call destroys the component now, whether
		// or not a sound is playing.
		fAutoRelease = true;
		stop();
		cancelNextSound();
	}

#endregion
}
