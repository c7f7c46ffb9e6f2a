/*
 * Base for map effects that queue MapAnimeBase animations. playEffectAnimation creates
 * effectPlayList once and records the start time from MapAnimeManager, and subclasses then add
 * their animations to that list. isPlaying stays true while any entry plays, and OnDestroy drops
 * the list.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class MapEvEffect : MonoBehaviour {
    protected Transform gObjTrans;
    protected List<MapAnimeBase> effectPlayList;
    protected uint totalEffectPlayTime;
    protected uint playStartTime;

    protected virtual void Start() {
        gObjTrans = gameObject.transform;
    }

    protected virtual void OnDestroy() {
        if (effectPlayList != null) {
            effectPlayList.Clear();
            effectPlayList = null;
        }
        gObjTrans = null;
    }

    public void setScale(float scale) {
        gameObject.transform.localScale = new Vector3(scale, scale, scale);
    }

    public virtual void playEffectAnimation(bool fNegative=false) {
        // A non-null list marks playback as started, so later calls do nothing.
        if (effectPlayList != null) {
            return;
        }

        if (gObjTrans == null) {
            gObjTrans = gameObject.transform;
        }
        effectPlayList = new List<MapAnimeBase>();
        playStartTime = SingletonMonoBehaviour<MapAnimeManager>.Instance.animeLapsedTime;
    }

    public virtual bool isPlaying() {
        if (effectPlayList == null) {
            return false;
        }
        foreach (MapAnimeBase maa in effectPlayList) {
            if (maa == null) {
                continue;
            }
            if (maa.isPlay()) {
                return true;
            }
        }
        return false;
    }

    public uint getPlayLapsedTime() {
        // Measured from the time recorded in playEffectAnimation. Before that call, playStartTime
        // is 0.
        return SingletonMonoBehaviour<MapAnimeManager>.Instance.animeLapsedTime - playStartTime;
    }
}
