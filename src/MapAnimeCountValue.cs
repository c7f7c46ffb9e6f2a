/*
 * Applies a pending value to a MapImageNumber or NumberLabel on the next loop tick, then waits for
 * the sub animations in its MapAnimeList to stop playing. Subclasses fill that list and use step
 * to track their phases. Each animation plays one loop.
 */
using UnityEngine;


/// <summary>
///  画像の数値を再生します.
/// </summary>
public class MapAnimeCountValue : MapAnimeBase
{
    protected MapImageNumber evNumber;
    protected NumberLabel lblNumber;
    /// <summary>
    /// -1 means no pending value; only non-negative values are applied.
    /// </summary>
    protected int nextValue = -1;   // 次の数値.
    protected int step;             // 現在の状態(遅延中かどうか等).

    protected MapAnimeList anime = new MapAnimeList();

    public MapAnimeCountValue()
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

    public virtual void setAnimeInfo(MapImageNumber number, int value)
    {
        this.evNumber = number;

        this.nextValue = value;
    }

    public virtual void setAnimeInfo(NumberLabel number, int value)
    {
        this.lblNumber = number;

        this.nextValue = value;
    }

    public virtual void setAnimeInfo(int value)
    {
        this.nextValue = value;
    }

    public override void onStartPlaying(bool fFirst)
    {
        if (fFirst == true)
        {
            this.loopCount = 1;

            this.step = 0;
        }
    }
    public override void onEndPlaying(bool fEnd)
    {
        this.stop();
    }

    public override bool onLoopPlaying(uint localLapsedTime)
    {
        // 数値の変更が行われていないかをチェック.
        if (this.nextValue >= 0)
        {
            // 実際に適用するイベント情報をチェック.
            if (this.evNumber != null || this.lblNumber != null)
            {
                // If both targets are set, only evNumber receives the value.
                if (this.evNumber != null)
                {
                    this.evNumber.setValue(this.nextValue);
                }
                else
                {
                    this.lblNumber.setValue(this.nextValue);
                }

                // The value is cleared only once applied, so a value set before any target exists
                // waits until one is given.
                this.nextValue = -1;
            }
        }

        if (this.anime.isPlay() == true)
        {
            return false;
        }

        return true;
    }
}
