using UnityEngine;

public class ResultStageMove : MonoBehaviour
{
    /// <summary>
    /// ステージクリアのテキストを動作させる数値を入れとく変数
    /// </summary>
    public int sin { get; set; }

    /// <summary>
    /// 値を加算し、最大値に達したらtrueを返す
    /// </summary>
    /// <param name="spd">加算量</param>
    /// <param name="max">最大値</param>
    /// <returns>最大値に達したらtrue</returns>
    public bool Run( int spd, int max ) {

        // 変数を加算
        sin = sin + spd;
        // その値が定数越えてたら
        if( sin >= max ) {
            // 定数に修正
            sin = max;
            return true;
        }
        return false;
    }

    public void Init() {
        // 値を0に修正
        sin = 0;
    }

    void Start()
    {
        Init();
    }

}
