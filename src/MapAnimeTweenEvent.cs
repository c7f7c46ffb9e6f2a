/*
 * Gives iTween a component whose methods can be named in a tween's Hashtable as callbacks, and
 * forwards those calls to a MapAnimeBase. attach adds the component to the tweened GameObject and
 * addEventHash writes the method names into the hash.
 */
using UnityEngine;
using System.Collections;

// HashTableにコールバックメソッドを登録できなかったので、コールバック用にメソッドを持つだけのやつ
public class MapAnimeTweenEvent : MonoBehaviour {

	private MapAnimeBase targetAnime;

	//============================
	/**
	 * 「iTween.ValueTo」のターゲットとしてアタッチするだけのメソッド
	 * 	@param gObj		ターゲット(GameObject「iTweenするオブジェクト」にあたる)
	 * 	@param target	コールバックを受け取りたいオブジェクト
	 */
	//----------------------------
	public static void attach(GameObject gObj, MapAnimeBase target) {
		if(gObj == null)	return;
		if(target == null)	return;
		// AddComponent adds a new component on every call, so attaching twice leaves two
		// forwarders on the object.
		MapAnimeTweenEvent anmTweenEvt = gObj.AddComponent<MapAnimeTweenEvent>();
		if(anmTweenEvt != null) {
			anmTweenEvt.targetAnime = target;
		}
	}

	//============================
	/**
	 * 指定した「ハッシュ」にこのクラスのコールバックを登録する
	 * 	@param hash		登録する対象になるハッシュ
	 *	@param fUpdate	更新コールバックを登録するか
	 *	@param fEnd		終了コールバックを登録するか
	 */
	//----------------------------
	public static void addEventHash(Hashtable hash, bool fUpdate, bool fEnd) {
		if(hash == null)	return;
		if(fUpdate) {
			// Hashtable.Add throws if the key is already there, so the same hash must not receive
			// the same callback twice.
			hash.Add("onupdate", "onUpdateTween");
		}
		if(fEnd) {
			hash.Add("oncomplete", "onCompleteTween");
		}
	}

	//============================
	/**
	 * 「ハッシュ」の「onupdate」によって呼ばれるメソッド
	 */
	//----------------------------
	public void onUpdateTween() {
		if(targetAnime != null) {
			targetAnime.tweenUpdate();
		}
	}

	//============================
	/**
	 * tweenが終了したときに呼ばれるメソッド
	 */
	//----------------------------
	public void onCompleteTween() {
		targetAnime.tweenEnd();
	}
}
