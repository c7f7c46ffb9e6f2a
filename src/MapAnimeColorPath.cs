/*
 * Plays a list of color steps one after another on a single child MapAnimeColor for the same
 * GameObject. Each loop resets the start color, restarts the list at index 0 and starts the first
 * step. onLoopPlaying starts the next step whenever the child stops playing and ends the loop when
 * the list runs out. The child is created through MapAnimeManager without auto release and is
 * deleted when this animation is cleared.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 色の変化するアニメーションを再生します.
/// </summary>
public class MapAnimeColorPath : MapAnimeBase
{
    protected MapAnimeColor colorAnime;
    protected MapColor mColor;
    protected List<AnimeColorInfo> infoList;
    protected int playIndex;

    protected Color startColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

    public MapAnimeColorPath()
    {
    }

    /// <summary>
    /// Templates with -1 color channels for the alpha-only addAnimeInfo, so the child keeps the
    /// color channels and animates alpha only.
    /// </summary>
    static Color defSC = new Color(-1.0f, -1.0f, -1.0f, -1.0f);
    static Color defEC = new Color(-1.0f, -1.0f, -1.0f, -1.0f);

    public override void initialize(GameObject obj, bool fAuto = true)
    {
        base.initialize(obj, fAuto);

        // An existing list is kept, so steps added before a repeated initialize stay in it.
        if (this.infoList == null)
        {
            this.infoList = new List<AnimeColorInfo>();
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

        if (colorAnime != null)
        {
            MapAnimeManager.deleteMapAnimeObject(colorAnime);
            this.colorAnime = null;
        }
    }


    public void setStartColor(Color col)
    {
        startColor = col;
        if (this.gObj != null)
        {
            if (this.mColor == null)
            {
                this.mColor = MapColor.attach(this.gObj, true);
            }

            this.mColor.setColor(col, true);
            this.mColor.forcedUpdate();
        }
    }

    public void addAnimeInfo(Color sc, Color ec, uint delay, uint total, bool fWithChildren = true)
    {
        infoList.Add(new AnimeColorInfo(sc, ec, delay, total, fWithChildren));
    }

    public void addAnimeInfo(float sa, float ea, uint delay, uint total, bool fWithChildren = true)
    {
        // Only alpha is written into the shared templates; Color is a struct, so each stored step
        // keeps its own copy.
        defSC.a = sa;
        defEC.a = ea;

        infoList.Add(new AnimeColorInfo(defSC, defEC, delay, total, fWithChildren));
    }

    public override void onStartPlaying(bool fFirst)
    {
        setStartColor(startColor);
        playIndex = 0;
        playNextAlphaAnime(0);
    }
    public override void onEndPlaying(bool fEnd)
    {
        // Only on the last loop does playback stop and the MapColor used for the start color get
        // detached.
        if (fEnd == true)
        {
            this.stop();

            MapColor.detach(mColor);
            mColor = null;
        }
    }
    public override bool onLoopPlaying(uint localLapsedTime)
    {
        if (colorAnime == null)
        {
            return true;
        }

        if (colorAnime.isPlay() == false)
        {
            // The time of this update is passed to the next step, so that step starts already
            // offset by it.
            if (playNextAlphaAnime(localLapsedTime) == false)
            {
                return true;
            }
        }

        return false;
    }

    bool playNextAlphaAnime(uint skipTime)
    {
        if (infoList == null)
        {
            return false;
        }
        if (infoList.Count <= playIndex)
        {
            return false;
        }

        if (colorAnime == null)
        {
            colorAnime = MapAnimeManager.createMapAnimeObject<MapAnimeColor>(gObj, false);
        }

        // A child cleared elsewhere is put back in the play list and reinitialized before reuse.
        if (colorAnime.fClear == true)
        {
            MapAnimeManager.addPlayList(colorAnime);
            colorAnime.initialize(gObj, false);
        }

        AnimeColorInfo info = infoList[playIndex];
        ++playIndex;

        colorAnime.setAnimeInfo(info.startColor, info.endColor, info.totalPlayTime, info.fWithChildren);
        colorAnime.play(1, info.delayTime);
        colorAnime.skipPlayTime(skipTime);

        return true;
    }
    public struct AnimeColorInfo
    {
        public Color startColor;
        public Color endColor;
        public uint delayTime;
        public uint totalPlayTime;
        public bool fWithChildren;

        public AnimeColorInfo(Color sc, Color ec, uint delay, uint total, bool fChild)
        {
            startColor = sc;
            endColor = ec;
            delayTime = delay;
            totalPlayTime = total;
            fWithChildren = fChild;
        }
    }
}
