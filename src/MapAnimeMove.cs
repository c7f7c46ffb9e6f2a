/*
 * Moves the GameObject's local position by addVector over totalPlayTime, relative to where it was
 * at the first start, and plays one loop.
 */
using UnityEngine;

/// <summary>
/// 移動するアニメーション.
/// </summary>
public class MapAnimeMove : MapAnimeBase
{
    protected Vector3 startPosition;

    protected Vector3 addVector;
    protected uint totalPlayTime;

    public MapAnimeMove()
    {
    }

    public override void initialize(GameObject obj, bool fAuto = true)
    {
        base.initialize(obj, fAuto);
    }

    public override void clear()
    {
        base.clear();
    }

    public void setAnimeInfo(Vector3 vec, uint total)
    {
        this.addVector = vec;
        this.totalPlayTime = total;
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

        // Also covers total 0; the last step snaps to the full offset. E.g. offset (0,50,0), total
        // 200 and playTime 100 give start.y + 25.
        if (this.playTime >= this.totalPlayTime)
        {
            now = this.startPosition + this.addVector;
            res = true;
        }
        else
        {
            float rate = (float)this.playTime / (float)this.totalPlayTime;
            now = this.startPosition + (this.addVector * rate);
        }

        // Only x and y with a nonzero offset are written and z never is, so the other axes keep
        // whatever other code sets.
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
