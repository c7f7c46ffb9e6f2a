/*
 * Runs the MapAnimeColor blend over several loops, optionally going back and forth between the two
 * colors by swapping them at each new loop.
 */
using UnityEngine;

/// <summary>
/// 色の変化するアニメーションを再生します.繰り返しあり.
/// </summary>
public class MapAnimeColorRepeat : MapAnimeColor
{
    protected bool fReverse;
    protected bool fOnReverse = true;

    public MapAnimeColorRepeat()
    {
    }

    public void setAnimeInfo(Color sc, Color ec, uint total, bool onReverse, bool withChildren = true)
    {
        this.comColor = MapColor.attach(this.gObj, true);
        this.comColor.setColor(sc, true);
        this.comColor.forcedUpdate();
        this.startColor = sc;
        this.endColor = ec;
        this.totalPlayTime = total;
        this.fOnReverse = onReverse;
        this.fReverse = false;
        this.fWithChildren = withChildren;
    }

    public override void play(short loop = 1, uint delayTime = 0)
    {
        if (fPlay == false)
        {
            // A run that ended reversed is swapped back, so each play starts from the colors given
            // to setAnimeInfo.
            if (fReverse == true)
            {
                fReverse = false;
                Color col = startColor;
                startColor = endColor;
                endColor = col;
            }

            base.play(loop, delayTime);
        }
    }
    public override void onStartPlaying(bool fFirst)
    {
        if (fOnReverse == true)
        {
            if (fFirst == true)
            {
                //loopCount を　往復回数として入力する
                if (loopCount > 0)
                {
                    // The loop count is doubled into legs, e.g. 2 round trips give 4 legs: A to B,
                    // B to A, A to B, B to A. Zero and negative counts stay as they are.
                    loopCount <<= 1;
                }
            }
            else
            {
                fReverse = !fReverse;
                Color col = startColor;
                startColor = endColor;
                endColor = col;
            }
        }

        // Every leg starts by applying its start color, which after a swap is the previous end
        // color.
        this.comColor.setColor(startColor, true);
        this.comColor.forcedUpdate();
    }
    public override void onEndPlaying(bool fEnd)
    {
    }
}
