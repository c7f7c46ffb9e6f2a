/*
 * Moves the GameObject through a list of relative offsets, each with its own delay and duration,
 * by running them one after another on a single child MapAnimeMove. Each loop puts the object back
 * at startVector and restarts the list. The next segment starts when the child stops playing, and
 * the loop ends when the list is used up. E.g. offsets (100,0,0) then (0,50,0) from the origin end
 * at (100,50,0).
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 指定パスを通り要素を移動させる.
/// </summary>
public class MapAnimeMovePath : MapAnimeBase
{
    protected MapAnimeMove moveAnime;
    protected List<AnimeMoveInfo> infoList;
    protected int playIndex;

    protected Vector3 startVector = Vector3.zero;

    public MapAnimeMovePath()
    {
    }

    public override void initialize(GameObject obj, bool fAuto = true)
    {
        base.initialize(obj, fAuto);

        // An existing list is kept, so segments added earlier remain after a repeated initialize.
        if (this.infoList == null)
        {
            this.infoList = new List<AnimeMoveInfo>();
        }
        
        this.playIndex = 0;
    }

    public override void clear()
    {
        if (fClear)
        {
            return;
        }

        base.clear();

        if (moveAnime != null)
        {
            MapAnimeManager.deleteMapAnimeObject(moveAnime);
            this.moveAnime = null;
        }
    }

    public void setStartPosition(Vector3 vec)
    {
        startVector = vec;
        // Without a transform only the stored start is updated.
        if (this.gObjTrans != null)
        {
            this.gObjTrans.localPosition = vec;
        }
    }

    public void addAnimeInfo(Vector3 vec, uint delay, uint total)
    {
        this.infoList.Add(new AnimeMoveInfo(vec, delay, total));
    }

    public override void onStartPlaying(bool fFirst)
    {
        setStartPosition(startVector);
        playIndex = 0;
        playNextMoveAnime(0);
    }
    public override void onEndPlaying(bool fEnd)
    {
        if (fEnd == true)
        {
            this.stop();
        }
    }
    public override bool onLoopPlaying(uint localLapsedTime)
    {
        if (moveAnime == null)
        {
            return true;
        }

        if (moveAnime.isPlay() == false)
        {
            // This update's elapsed time is passed on, so the next segment starts already offset
            // by it.
            if (playNextMoveAnime(localLapsedTime) == false)
            {
                return true;
            }
        }

        return false;
    }

    bool playNextMoveAnime(uint skipTime)
    {
        if (this.infoList == null)
        {
            return false;
        }
        if (this.infoList.Count <= this.playIndex)
        {
            return false;
        }

        if (moveAnime == null)
        {
            moveAnime = MapAnimeManager.createMapAnimeObject<MapAnimeMove>(this.gObj, false);
        }

        // A child cleared elsewhere is put back in the play list and reinitialized before reuse.
        if (moveAnime.fClear == true)
        {
            MapAnimeManager.addPlayList(this.moveAnime);
            moveAnime.initialize(this.gObj, false);
        }

        AnimeMoveInfo info = this.infoList[this.playIndex];
        ++this.playIndex;

        moveAnime.setAnimeInfo(info.addVector, info.totalPlayTime);
        moveAnime.play(1, info.delayTime);
        moveAnime.skipPlayTime(skipTime);

        return true;
    }

    public struct AnimeMoveInfo
    {
        public Vector3 addVector;
        public uint delayTime;
        public uint totalPlayTime;


        public AnimeMoveInfo(Vector3 add, uint delay, uint total)
        {
            this.addVector = add;
            this.delayTime = delay;
            this.totalPlayTime = total;
        }
    }
}
