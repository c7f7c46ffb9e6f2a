/*
 * Bobs the button's Background child up and down by 30 units. It rises over MOVE_TIME seconds,
 * falls over the next MOVE_TIME and repeats.
 */
using UnityEngine;

namespace Sugoroku.Event.Menu
{
    /// <summary>
    /// ステージボタン
    /// </summary>
    public class StageButton : MonoBehaviour
    {
        const float MOVE_TIME = 1.0f;

        // アイコン
        GameObject goIcon;

        // 経過時間
        float waitTime;

        // 折り返しエリア
        bool turnFlag;

        void Awake()
        {
            // アイコンの取得
            goIcon = this.gameObject.transform.Find ("Background").gameObject;

            // 経過時間
            waitTime = 0.0f;

            // 折り返しエリアの初期化
            turnFlag = false;
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            waitTime += Time.deltaTime;

            // At waitTime 0.5 the offset is 15, so y is 15 on both the way up and the way down.
            float move = 30.0f * ( waitTime / MOVE_TIME );

            if( turnFlag == false )
            {
                goIcon.transform.localPosition = new Vector3(0.0f, move, 0.0f);
            }
            else
            {
                goIcon.transform.localPosition = new Vector3(0.0f, 30.0f-move, 0.0f);
            }

            // On the frame that passes MOVE_TIME, that frame's overshoot is dropped when the timer
            // resets to 0 and the direction flips.
            if( MOVE_TIME <= waitTime )
            {
                // 経過時間のリセット
                waitTime = 0.0f;

                // 折り返しエリアの反転
                turnFlag = ( ( turnFlag == false ) ? ( true ) : ( false ) );
            }
        }
    }
}
