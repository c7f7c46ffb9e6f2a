/*
 * Sets a number through MapAnimeCountValue and plays a jump. A move up by JUMP_UP_DISTANCE runs
 * together with a scale of SCALE_UP_SIZE over JUMP_UP_TIME, then the opposite move and scale run
 * over JUMP_DOWN_TIME. The first pair is built at the first start and the second when the first
 * finishes, with step telling the phases apart. Because MapAnimeMove offsets are relative, the
 * object ends at its starting height.
 */
using UnityEngine;

/// <summary>
///  画像の数値上昇演出を再生します.
/// </summary>
public class MapAnimeCountUpValue : MapAnimeCountValue
{
    public const uint JUMP_UP_TIME = 200;
    public const uint JUMP_DOWN_TIME = 200;
    public const float SCALE_UP_SIZE = 0.2f;
    public const float JUMP_UP_DISTANCE = 50;

    public MapAnimeCountUpValue()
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

    public override void onStartPlaying(bool fFirst)
    {
        // The base call resets step and loopCount before the first pair is added.
        base.onStartPlaying(fFirst);

        if (fFirst == true)
        {
            MapAnimeMove move_anime = MapAnimeManager.createMapAnimeObject<MapAnimeMove>(this.gObj, false);
            if (move_anime != null)
            {
                move_anime.setAnimeInfo(new Vector3(0, JUMP_UP_DISTANCE, 0), JUMP_UP_TIME);
                move_anime.play(1);

                anime.Add(move_anime);
            }

            MapAnimeScale scale_anime = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(this.gObj, false);
            if (scale_anime != null)
            {
                scale_anime.setAnimeInfo(new Vector3(SCALE_UP_SIZE, SCALE_UP_SIZE, SCALE_UP_SIZE), JUMP_UP_TIME);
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
                // The finished pair is removed before the return pair is added, so only the second
                // pair decides when the animation ends.
                anime.clear();

                MapAnimeMove move_anime = MapAnimeManager.createMapAnimeObject<MapAnimeMove>(gObj, false);
                if (move_anime != null)
                {
                    move_anime.setAnimeInfo(new Vector3(0, -JUMP_UP_DISTANCE, 0), JUMP_DOWN_TIME);
                    move_anime.play(1);

                    anime.Add(move_anime);
                }

                MapAnimeScale scale_anime = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(gObj, false);
                if (scale_anime != null)
                {
                    scale_anime.setAnimeInfo(new Vector3(-SCALE_UP_SIZE, -SCALE_UP_SIZE, -SCALE_UP_SIZE), JUMP_DOWN_TIME);
                    scale_anime.play(1);

                    anime.Add(scale_anime);
                }

                step++;

                return false;
            }

            return true;
        }

        return false;
    }
}
