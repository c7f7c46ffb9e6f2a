/*
 * Repeats a MapAnimeMove offset, jumping back to the first start position at each new loop; the
 * loop count from play is not forced to one.
 */
using UnityEngine;

/// <summary>
/// ループで移動を続けるアニメーション.
/// </summary>
public class MapAnimeMoveLoop : MapAnimeMove
{
    public MapAnimeMoveLoop()
    {
    }
    public override void onStartPlaying(bool fFirst)
    {
        if (fFirst == true)
        {
            this.startPosition = gObjTrans.localPosition;
        }
        else
        {
            gObjTrans.localPosition = this.startPosition;
        }
    }
}
