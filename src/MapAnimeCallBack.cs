/*
 * Sends a named message to its GameObject through Unity's SendMessage once playTime reaches
 * totalTime, then ends the loop.
 */
using UnityEngine;

/// <summary>
/// 一定時間後にコールバック関数を呼び出します.
/// </summary>
public class MapAnimeCallBack : MapAnimeBase
{
    string methodName;
    uint totalTime;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public MapAnimeCallBack()
    {
    }

    public void setAnimeInfo(string name, uint _totalTime = 0)
    {
        methodName = name;
        totalTime = _totalTime;
    }

    public override void onStartPlaying(bool fFirst)
    {
        if (fFirst == true)
        {
            // A loop count above one is cut to one, so a positive count sends the message once.
            if (this.loopCount > 1)
            {
                this.loopCount = 1;
            }
        }
    }
    public override void onEndPlaying(bool fEnd)
    {
    }
    public override bool onLoopPlaying(uint localLapsedTime)
    {
        // 時間がきたら親のObjectへメッセージを送る
        if (this.playTime >= totalTime)
        {
            // DontRequireReceiver means no error is raised when no component has a method of that
            // name.
            gObj.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);

            return true;
        }

        return false;
    }
}
