/*
 * Sets a number through MapAnimeCountValue and plays a scale pulse. First a MapAnimeScale with
 * scaleUpSize on each axis runs over SCALE_UP_TIME; when it finishes, one with the negated size
 * runs over SCALE_DOWN_TIME. The animation ends when the second finishes, and step tells the two
 * phases apart.
 */
using UnityEngine;

/// <summary>
///  画像の数値デクリメント演出を再生します.
/// </summary>
public class MapAnimeCountDownValue : MapAnimeCountValue
{
    public const uint SCALE_UP_TIME = 200;
    public const uint SCALE_DOWN_TIME = 200;
    public const float SCALE_UP_SIZE = 1.0f;

    private float scaleUpSize = 1.0f;

    public MapAnimeCountDownValue()
    {
    }

    public override void clear()
    {
        if (anime != null)
        {
            anime.clear();
        }

        base.clear();
    }

    public void setScaleUpValue(float value)
    {
        // A size of zero or less falls back to 1.0.
        if (value <= 0.0f)
        {
            value = 1.0f;
        }

        scaleUpSize = value;
    }

    public override void onStartPlaying(bool fFirst)
    {
        // The base call first resets step and loopCount, which the phase logic here relies on.
        base.onStartPlaying(fFirst);

        if (fFirst == true)
        {
            // 実行するアニメーションをリストにそれぞれ追加する.
            anime.clear();

            MapAnimeScale scale_anime = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(this.gObj, false);
            if (scale_anime != null)
            {
                scale_anime.setAnimeInfo(new Vector3(scaleUpSize, scaleUpSize, scaleUpSize), SCALE_UP_TIME);
                scale_anime.play(1);

                anime.Add(scale_anime);
            }
        }
    }

    public override bool onLoopPlaying(uint localLapsedTime)
    {
        if (base.onLoopPlaying(localLapsedTime) == true)
        {
            // step0が終わったときのみ、ここの処理が実行される.
            if (this.step == 0)
            {
                anime.clear();

                MapAnimeScale scale_anime = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(gObj, false);
                if (scale_anime != null)
                {
                    scale_anime.setAnimeInfo(new Vector3(-scaleUpSize, -scaleUpSize, -scaleUpSize), SCALE_DOWN_TIME);
                    scale_anime.play(1);

                    anime.Add(scale_anime);
                }

                // step 1 marks the shrink phase, so the next time the list finishes the animation
                // ends.
                step++;

                return false;
            }

            return true;
        }

        return false;
    }
}
