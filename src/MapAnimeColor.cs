/*
 * Blends a color over totalPlayTime through a MapColor attached to the GameObject, applying it to
 * children when fWithChildren is set. A negative channel in the end color marks that part of the
 * color as left unchanged. Each animation plays one loop.
 */
using UnityEngine;

/// <summary>
/// MapColorで指定された色をアニメーションに従って変更します
/// </summary>
public class MapAnimeColor : MapAnimeBase
{
    protected Color startColor;
    protected Color endColor;
    protected uint totalPlayTime;
    protected MapColor comColor;
    protected bool fWithChildren;

    public MapAnimeColor()
    {
    }

    public override void clear()
    {
        if (fClear)
        {
            return;
        }

        if (MapColor.detach(comColor) == true)
        {
            comColor = null;
        }

        base.clear();
    }

    public void setAnimeInfo(Color sc, Color ec, uint total, bool withChildren = true)
    {
        // Needs gObj from initialize; the start color is applied and forced at once, before play
        // or any delay.
        comColor = MapColor.attach(this.gObj, true);
        comColor.setColor(sc, true);
        comColor.forcedUpdate();
        this.startColor = sc;
        this.endColor = ec;
        this.totalPlayTime = total;
        this.fWithChildren = withChildren;
    }

    public override void onStartPlaying(bool fFirst)
    {
        if (fFirst == true)
        {
            this.loopCount = 1;
        }
    }
    public override void onEndPlaying(bool fEnd)
    {
    }
    public override bool onLoopPlaying(uint localLapsedTime)
    {
        // Also covers totalPlayTime 0, which finishes at once without dividing by zero.
        if (this.playTime >= this.totalPlayTime)
        {		
            comColor.setColor(endColor, fWithChildren);
            comColor.forcedUpdate();
            return true;
        }

        float rate = (float)this.playTime / (float)this.totalPlayTime;

        Color col = startColor;

        // A negative red in endColor keeps red, green and blue at the start color. E.g. start
        // alpha 1, end alpha 0, total 200 and playTime 50 give rate 0.25 and alpha 0.75.
        if (this.endColor.r >= 0.0f)
        {
            col.r += (this.endColor.r - col.r) * rate;
            col.g += (this.endColor.g - col.g) * rate;
            col.b += (this.endColor.b - col.b) * rate;
        }

        if (this.endColor.a >= 0.0f)
        {
            col.a += (this.endColor.a - col.a) * rate;
        }
        comColor.setColor(col, fWithChildren);
        return false;
    }
}
