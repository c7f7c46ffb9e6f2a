/// <summary>
///  画像の数値を演出付きで再生します.
/// </summary>
public class MapAnimeCountEffect : MapAnimeBase
{
    /// <summary>
    /// Child counting animation driven directly by this object's hooks; its type follows fCountUp.
    /// </summary>
    private MapAnimeCountValue animeCount;
    private bool fCountUp;
    private float countDownScaleSize;

    public MapAnimeCountEffect()
    {
    }

    private void resetAnimeInfo(bool flag)
    {
        // A missing child or a change of direction replaces it with a new MapAnimeCountUpValue or
        // MapAnimeCountDownValue, created without auto release on the same GameObject.
        if (animeCount == null || fCountUp != flag)
        {
            // 現在のアニメーションと異なる場合は破棄
            MapAnimeManager.deleteMapAnimeObject(animeCount);

            if (flag)
            {
                animeCount = MapAnimeManager.createMapAnimeObject<MapAnimeCountUpValue>(gObj, false);
            }
            else
            {
                animeCount = MapAnimeManager.createMapAnimeObject<MapAnimeCountDownValue>(gObj, false);
            }

            fCountUp = flag;
        }

        // A child cleared elsewhere is reinitialized before reuse.
        if (animeCount.fClear == true)
        {
            animeCount.initialize(gObj, false);
        }
    }

    public void setAnimeInfo(MapImageNumber number, int value, bool flag)
    {
        resetAnimeInfo(flag);

        animeCount.setAnimeInfo(number, value);
    }

    public void setAnimeInfo(NumberLabel number, int value, bool flag)
    {
        resetAnimeInfo(flag);

        animeCount.setAnimeInfo(number, value);
    }

    public void setAnimeInfo(int value, bool flag)
    {
        // While playing, the child is kept and only receives the new value.
        if (!isPlay())
        {
            resetAnimeInfo(flag);
        }

        animeCount.setAnimeInfo(value);
    }

    public void setScaleUpSize(float value)
    {
        countDownScaleSize = value; ;
    }

    public override void onStartPlaying(bool fFirst)
    {
        // 低確率で null参照エラーが発生する対策.
        if (animeCount != null)
        {
            // The cast holds because resetAnimeInfo pairs a false fCountUp with a
            // MapAnimeCountDownValue; the size is set before the child's start hook reads it.
            if (!fCountUp)
            {
                ((MapAnimeCountDownValue)animeCount).setScaleUpValue(countDownScaleSize);
            }

            animeCount.onStartPlaying(fFirst);
        }
    }
    public override void onEndPlaying(bool fEnd)
    {
        if (animeCount != null)
        {
            animeCount.stop();
        }
    }
    public override bool onLoopPlaying(uint localLapsedTime)
    {
        if (animeCount == null)
        {
            // Without a child this returns false, so the animation does not end on its own.
            return false;
        }

        return animeCount.onLoopPlaying(localLapsedTime);
    }
}
