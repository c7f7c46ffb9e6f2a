/*
 * Moves like MapAnimeMove while an optional MapAnimeColor child fades alpha from 1 to 0 over the
 * same time. Once the move is done and the fade no longer plays, it stops and deactivates the
 * GameObject.
 */
using UnityEngine;

/// <summary>
/// 移動して消えるアニメーション.
/// </summary>
public class MapAnimeMoveDelete : MapAnimeMove
{
    protected MapAnimeColor fadeAnime = null;

    public MapAnimeMoveDelete()
    {
    }

    public override void clear()
    {
        if (fadeAnime != null)
        {
            MapAnimeManager.deleteMapAnimeObject(this.fadeAnime);
            this.fadeAnime = null;
        }

        base.clear();
    }


    public void setAnimeInfo(Vector3 vec, uint total, MapAnimeDefine.DeleteType t)
    {
        setAnimeInfo(vec, total);

        if (t == MapAnimeDefine.DeleteType.FadeOut)
        {
            // The child is created without auto release and is deleted through MapAnimeManager in
            // clear.
            this.fadeAnime = MapAnimeManager.createMapAnimeObject<MapAnimeColor>(this.gObj, false);
            this.fadeAnime.setAnimeInfo(new Color(-1.0f, -1.0f, -1.0f, 1.0f), new Color(-1.0f, -1.0f, -1.0f, 0.0f), total);
        }
    }

    public override void play(short loop = 1, uint delayTime = 0)
    {
        base.play(loop, delayTime);

        if (this.fadeAnime != null)
        {
            this.fadeAnime.play(loop, delayTime);
        }
    }
    public override bool onLoopPlaying(uint localLapsedTime)
    {
        if (base.onLoopPlaying(localLapsedTime) == true)
        {
            if (this.fadeAnime != null)
            {
                return !this.fadeAnime.isPlay();
            }

            return true;
        }

        return false;
    }
    public override void onEndPlaying(bool fEnd)
    {
        this.stop();

        // SetActive(false) hides the object without destroying it.
        gObj.SetActive(false);
    }
}
