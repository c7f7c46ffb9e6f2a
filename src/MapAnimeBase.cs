/*
 * Drives a time-based animation on a GameObject as a template. update feeds the elapsed time to
 * the step function held in funcExec. That is execDelay while a start delay counts down, then
 * execMain, which calls the subclass hooks onStartPlaying, onLoopPlaying and onEndPlaying.
 * Subclasses read playTime, the time accumulated in the current loop, and return true from
 * onLoopPlaying when a loop is done. initialize must run before play, and clear ends the animation
 * for good; with auto release it may destroy the GameObject through a shared reference count.
 */
using UnityEngine;

/// <summary>
/// マップで動く装飾物などのアニメーション用クラスです.
/// 同期実行テンプレートメソッドパターンを採用します.
/// </summary>
public abstract class MapAnimeBase
{
    /// <summary>
    /// Step function that update runs with the elapsed time of this call; when it returns true,
    /// update drops it.
    /// </summary>
    protected delegate bool MapAnimeMainLoopFunction(uint time);

    /*************************************************************************/
    /* public メンバ変数
    /*************************************************************************/
    public GameObject gObj { get; protected set; }
    /// <summary>
    /// Set by clear and reset only by initialize; while it is set, play does nothing.
    /// </summary>
    public bool fClear { get; private set; }

    /*************************************************************************/
    /* protected メンバ変数
    /*************************************************************************/
    protected Transform gObjTrans;

    /// <summary>
    /// Last absolute time passed to update; 0 means the next update counts as elapsed time 0.
    /// </summary>
    protected uint oldLapsedTime;
    /// <summary>
    /// Time accumulated since the current loop began; reset on each new play and each new loop.
    /// </summary>
    protected uint playTime;
    protected uint delayTime;
    /// <summary>
    /// Loops left. execMain counts it down only while it is positive, so 0 ends after the current
    /// loop and a negative value repeats until stopped.
    /// </summary>
    protected short loopCount;

    protected bool fPlay;
    protected bool fPause;
    protected bool fAutoRelease;

    /// <summary>
    /// Current step function; null when finished or never played.
    /// </summary>
    protected MapAnimeMainLoopFunction funcExec;

    /*************************************************************************/
    /* abstract メンバメソッド
    /*************************************************************************/
    public abstract void onStartPlaying(bool fFirst);
    public abstract void onEndPlaying(bool fEnd);
    /// <summary>
    /// Returns true when the current loop has finished; when execMain calls it, playTime already
    /// includes localLapsedTime.
    /// </summary>
    public abstract bool onLoopPlaying(uint localLapsedTime);

    protected MapAnimeBase () { }

    public static float easing(float start, float end, float rate, iTween.EaseType easingType)
    {
        // rate is clamped to 0..1, so values outside the range give exactly start or end.
        if (rate < 0.0f) rate = 0.0f;
        if (rate > 1.0f) rate = 1.0f;

        float pos = start;

        switch (easingType)
        {
            case iTween.EaseType.easeOutQuad:
                // end becomes the distance to travel; e.g. start 0, end 10, rate 0.5 gives
                // -10*0.5*(-1.5) = 7.5, ahead of the linear result of 5.
                end -= start;
                pos = -end * rate * (rate - 2.0f) + start;
                break;

            case iTween.EaseType.linear:
            default:
                pos = start + (end - start) * rate;
                break;
        }

        return pos;
    }

    /// <summary>
    /// オブジェクトの初期化を行います.
    /// </summary>
    public virtual void initialize(GameObject obj, bool fAuto = true)
    {
        gObj = obj;
        if (obj != null)
        {
            gObjTrans = obj.transform;
        }

        oldLapsedTime = 0;
        playTime = 0;
        loopCount = 0;

        fPlay = false;
        fPause = false;
        fAutoRelease = fAuto;

        if (fAuto)
        {
            // Registers the object with MapAnimeAutoReleaseRefCount so that clear can later use
            // detach to decide whether to destroy it.
            MapAnimeAutoReleaseRefCount.attach(gObj);
        }

        fClear = false;
    }

    /// <summary>
    /// ゲームオブジェクトと自身のクラスを破棄します.
    /// </summary>
    public virtual void clear()
    {
        // clear takes effect at most once per initialize; later calls return here.
        if (fClear == true)
        {
            return;
        }

        // Stops before setting fClear, so the flags are reset even if the GameObject is already
        // gone.
        this.stop();

        fClear = true;

        if (gObj == null)
        {
            return;
        }

        if (fAutoRelease == true)
        {
            // The GameObject is destroyed only when detach returns true; otherwise it is left
            // alone and only the references held here are dropped.
            if (MapAnimeAutoReleaseRefCount.detach(gObj) == true)
            {
                MapAnimeManager.removeInstanceReferenceObject(gObj);
                GameObject.Destroy(gObj);
            }
        }

        gObj = null;
        gObjTrans = null;
    }

    /// <summary>
    /// 再生を開始します.
    /// </summary>
    public virtual void play(short loop = 1, uint delayTime = 0)
    {
        if (this.fClear == true)
        {
            return ;
        }

        // A call while already playing is ignored, so the delay and loop count cannot change
        // mid-play unless stop is called first.
        if (this.fPlay == false)
        {
            oldLapsedTime = 0;
            playTime = 0;

            this.delayTime = delayTime;
            this.loopCount = loop;
            this.fPlay = true;
            this.fPause = false;

            // With zero delay the first-start hook runs at once, so the subclass captures its
            // initial state before the next update.
            if (this.delayTime <= 0)
            {
                onStartPlaying(true);     // 初期処理

                // 通常処理へ
                funcExec = execMain;
            }
            else
            {
                // 遅延処理へ
                funcExec = execDelay;
            }
        }
    }

    /// <summary>
    /// Advances by skipTime outside update, taking from any pending delay first. E.g. with delay
    /// 300 and skip 500, playing starts and the remaining 200 goes to playTime and onLoopPlaying.
    /// That result is ignored, so a loop end is handled only by the next update.
    /// </summary>
    public virtual void skipPlayTime(uint skipTime)
    {
        if (this.fPlay == false)
        {
            return;
        }

        if (skipTime == 0)
        {
            return;
        }

        if (this.delayTime > 0)
        {
            if (this.delayTime > skipTime)
            {
                this.delayTime -= skipTime;
                return;
            }

            // 通常処理へ
            onStartPlaying(true);     // 初期処理
            funcExec = execMain;
            skipTime -= this.delayTime;
            this.delayTime = 0;
        }

        playTime += skipTime;
        onLoopPlaying(skipTime);
    }

    /// <summary>
    /// 再生を停止します.
    /// </summary>
    public virtual void stop()
    {
        // Only the flags are reset and funcExec stays set; execMain then keeps returning false
        // because isActive fails.
        this.fPlay = false;
        this.fPause = false;
        this.loopCount = 0;
    }
    
    /// <summary>
    /// 一時停止します.
    /// </summary>
    public virtual void pause()
    {
        if (this.fPlay == false)
        {
            return;
        }

        if (this.fPause == true)
        {
            return;
        }

        this.fPause = true;
    }

    /// <summary>
    /// 一時停止解除します.
    /// </summary>
    public virtual void restart()
    {
        if (this.fPause == false)
        {
            return;
        }

        // Zeroing oldLapsedTime makes the first update after resuming report 0, so the time spent
        // paused is not added to playTime.
        this.oldLapsedTime = 0;
        this.fPause = false;
    }
    
    /// <summary>
    /// 実行処理を更新し、フレームを進めます.
    /// </summary>
    public virtual bool update(uint lapsedTime)
    {
        bool flag = false;

        uint localLapsedTime = 0;
        // With no previous time the elapsed time is 0, e.g. calls with 1000 then 1016 give 0 then
        // 16.
        if (this.oldLapsedTime > 0)
        {
            localLapsedTime = lapsedTime - this.oldLapsedTime;
        }

        this.oldLapsedTime = lapsedTime;

        if (this.funcExec != null)
        {
            flag = this.funcExec(localLapsedTime);
            if (flag == true)
            {
                // A finished step function is dropped, so later updates do nothing until play
                // assigns a new one.
                this.funcExec = null;
            }
        }

        return flag;
    }

    /// <summary>
    /// Delay待ち時間を計算します.
    /// </summary>
    bool execDelay(uint time)
    {
        // Time beyond the delay is dropped: with 100 left and 150 elapsed, execMain starts on the
        // next update and the extra 50 is not counted.
        if (this.delayTime > time)
        {
            this.delayTime -= time;
        }
        else
        {
            this.delayTime = 0;

            onStartPlaying(true);     // 初期処理

            // 通常処理へ
            funcExec = execMain;
        }

        // Always false, so the animation never ends during the delay.
        return false;
    }

    /// <summary>
    /// 実行処理を実際に行います.
    /// </summary>
    bool execMain(uint time)
    {
        // A cleared animation reports itself finished so that update drops it.
        if (fClear == true)
        {
            return true;
        }
        // While paused or stopped, no time is accumulated.
        if (isActive() == false)
        {
            return false;
        }

        playTime += time;


        if (onLoopPlaying(time) == true)
        {
            if (loopCount > 0)
            {
                loopCount--;
            }

            // fLast becomes true when the count reaches zero; a negative count never reaches it.
            bool fLast = (loopCount == 0) ? (true) : (false);

            onEndPlaying(fLast);

            if (fLast == false)
            {
                // For another loop, the times are reset before onStartPlaying(false), so the loop
                // starts from playTime 0 and its next update reports elapsed 0.
                oldLapsedTime = 0;
                playTime = 0;

                onStartPlaying(false);
            }

            // fPlay is not cleared here; subclasses that need isPlay to turn false call stop from
            // onEndPlaying.
            return (fLast);
        }

        return false;
    }

    public bool isAutoRelease()
    {
        return fAutoRelease;
    }

    /// <summary>
    /// 再生中かどうか判定する.
    /// </summary>
    public bool isPlay()
    {
        return this.fPlay;
    }

    /// <summary>
    /// 再生中かつ再生を一時停止中でないかを判定する.
    /// </summary>
    public bool isActive()
    {
        return (this.fPlay == true && this.fPause == false);
    }

    public virtual void tweenUpdate() { }
    public virtual void tweenEnd() { }
}
