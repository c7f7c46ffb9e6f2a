/*
 * Plays a smoke puff on all child MyUI2DSprites at once. The parent grows in scale while its color
 * path jumps to opaque and then fades out. Both animations live in one MapAnimeList, which
 * isPlaying checks. clear stops the list and empties the sprites, and setDepth remembers the depth
 * so that Awake can apply it to the children it finds.
 */
using UnityEngine;

public class SpinSmoke : MonoBehaviour {

	MyUI2DSprite[]		sprSmokes;
	int					viewDepth;

	MapAnimeList		animeList;

	void Awake() {
		sprSmokes = this.gameObject.GetComponentsInChildren<MyUI2DSprite>();
		// A depth set before Awake is applied here to the sprites found at that point.
		setDepth(viewDepth);
	}

	void OnDestroy() {
		if(animeList != null) {
			animeList.clear();
			animeList = null;
		}
		sprSmokes = null;
	}
	//============================
	/**
	 * 煙を動かす
	 *	@param sprSmoke			煙に設定する「Sprite」
	 *	@param delay			アニメを開始するまでのディレイ
	 *	@param timelineBase		アニメーション時間を算出する元になる時間
	 */
	//----------------------------
	public void play(Sprite sprSmoke, uint delay, uint timelineBase) {
		if(animeList == null) {
			animeList = new MapAnimeList();
		}
		animeList.clear();

		// The do/while(false) lets a missing sprite list break out past the animation setup.
		do {
			if(sprSmokes == null)	break;
			foreach(MyUI2DSprite spr in sprSmokes) {
				if(spr == null)				continue;
				spr.setSprite(sprSmoke, true);
			}

			// 拡縮を同調させてるので、リスト内の時間は同じでいい
			const byte TIMELINE_BASE = 20;
			this.gameObject.transform.localScale = Vector3.one;

			MapAnimeScale		animeCol;
			// サイズ
			animeCol = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(this.gameObject, false);
			if(animeCol != null) {
				// The scale grows from 1 to 1.5 over timelineBase*20 after the delay. With the 40
				// used by MapEvSpin, that is 800.
				animeCol.setAnimeInfo(new Vector3(0.5f, 0.5f, 0.5f), timelineBase*TIMELINE_BASE);
				animeCol.play(1, delay);
				animeList.Add(animeCol);
			}

			MapAnimeColorPath	animeColPath;
			// 色
			animeColPath = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath>(this.gameObject, false);
			if(animeColPath != null) {
				Color col = Color.white;
				col.a = 0;
				animeColPath.setStartColor(col);
				// A zero-length first segment jumps alpha to 1 once its delay has passed.
				animeColPath.addAnimeInfo(0, 1, delay, 0, true);
				animeColPath.addAnimeInfo(1, 0, 0, timelineBase*(TIMELINE_BASE/2), true);
				// The path starts after timelineBase and fades over timelineBase*10 (20/2 in
				// integer math), half the scale time. With 40 that is 400.
				animeColPath.play(1, timelineBase);
				animeList.Add(animeColPath);
			}
		} while(false);
	}

	//============================
	/**
	 * 煙を初期化して隠す
	 */
	//----------------------------
	public void clear() {
		do {
			if(animeList != null) {
				animeList.clear();
				// The list is dropped, so isPlaying reports false until play creates a new one.
				animeList = null;
			}

			if(sprSmokes == null)	break;
			// クリア
			foreach(MyUI2DSprite spr in sprSmokes) {
				if(spr == null)				continue;
				spr.clearSprite();
			}
		}while(false);
	}

	//============================
	/**
	 * 現在の深度を設定する
	 *	@param depth		現在の深度
	 */
	//----------------------------
	public void setDepth(int depth) {
		viewDepth = depth;
		do {
			if(sprSmokes == null)		break;
			foreach(MyUI2DSprite spr in sprSmokes) {
				if(spr == null)			continue;
				// The depth is passed to each sprite through addDepth.
				spr.addDepth(viewDepth);
			}
		} while(false);
	}

	//============================
	/**
	 * アニメーション中かを確認する
	 */
	//----------------------------
	public bool isPlaying() {
		if(animeList == null) {
			return false;
		}
		return animeList.isPlay();
	}
}
