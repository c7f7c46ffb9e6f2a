/*
 * Moves by addVector like MapAnimeMove but along an exponential curve, easing out when fOut is set
 * and easing in otherwise.
 */
using UnityEngine;

/// <summary>
/// アニメーションカーブのある移動アニメーション.
/// </summary>
public class MapAnimeMoveEase : MapAnimeMove
{
    protected bool fOut = false;

    public MapAnimeMoveEase()
    {
    }

    public void setAnimeInfo(Vector3 vec, uint total, bool _fOut)
    {
        setAnimeInfo(vec, total);
        fOut = _fOut;
    }

    public override void onStartPlaying(bool fFirst)
    {
        if (fFirst == true)
        {
            this.startPosition = gObjTrans.localPosition;

            this.loopCount = 1;
        }
    }
    public override void onEndPlaying(bool fEnd)
    {
    }
    public override bool onLoopPlaying(uint localLapsedTime)
    {
        Vector3 pos = gObjTrans.localPosition;
        Vector3 now;

        bool res = false;

        if (this.playTime >= this.totalPlayTime)
        {
            now = this.startPosition + this.addVector;
            res = true;
        }
        else
        {
            float rate = (float)this.playTime / (float)this.totalPlayTime;

            if (fOut == true)
            {
                // Ease out: the factor is 1 - 2^(-10 rate), so rate 0.5 gives 0.96875 of the
                // offset.
                now = this.addVector * (-Mathf.Pow(2, -10 * rate / 1f) + 1f) + this.startPosition;
            }
            else
            {
                // Ease in: the factor is 2^(10 (rate - 1)), so rate 0.5 gives 0.03125 and rate 0
                // already gives about 0.001; the final step snaps to the full offset.
                now = this.addVector * (Mathf.Pow(2, 10 * (rate / 1f - 1f))) + this.startPosition;
            }
        }

        if (this.addVector.x != 0.0f)
        {
            pos.x = now.x;
        }

        if (this.addVector.y != 0.0f)
        {
            pos.y = now.y;
        }


        gObjTrans.localPosition = pos;

        return res;
    }
}
