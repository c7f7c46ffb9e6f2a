/*
 * Moves like MapAnimeMove while an optional MapAnimeColor child on the same GameObject fades alpha
 * from 0 to 1 over the same time. It finishes when the move is done and the fade no longer plays,
 * then stops itself.
 */
using UnityEngine;

/// <summary>
/// 透過しながら出現するアニメーション.
/// </summary>
public class MapAnimeMoveAppear : MapAnimeMove
{
    protected MapAnimeColor fadeAnime = null;

    public MapAnimeMoveAppear()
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
            // Needs gObj. MapAnimeColor applies its start color on setup, so the object turns
            // transparent here, before play and any delay.
            this.fadeAnime = MapAnimeManager.createMapAnimeObject<MapAnimeColor>(this.gObj, false);
            this.fadeAnime.setAnimeInfo(new Color(-1.0f, -1.0f, -1.0f, 0.0f), new Color(-1.0f, -1.0f, -1.0f, 1.0f), total);
        }
    }

    public override void play(short loop = 1, uint delayTime = 0)
    {
        base.play(loop, delayTime);

        if (this.fadeAnime != null)
        {
            // The fade gets the same loop count and delay, so both run together.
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
    }
}
