/*
 * Shows the next-reward panel. The manager sets the remaining-points label and the fill bar, and
 * Run plays a short slide-down fade-in. Run starts the coroutine on its first call, waits for the
 * coroutine's flag, and returns true one call after seeing it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;

//ポイントボーナス演出加算値のページ
/* この処理を行っているクラス
 * ResultEventManager
 */
public class ResultEventNextBonus : MonoBehaviour
{
    //進行ステップ
    int istep;

    //演出オブジェクトの終了確認
    bool IsWindowMoveFinish;

    //表示関連
    UILabel RestPoint;     //次の報酬まで
    UISprite Bar;  //数字の変動バー



    //動作関数
    private IEnumerator ObjectMoveDown(float interval=1.0f)
    {
        float time = 0f;
        Vector3 vec = this.transform.localPosition;
        UIWidget wid = this.gameObject.GetComponent<UIWidget>();

        while (time <= interval)
        {
            //sin値を計算して滑らかに動かす
            int val = (int)Mathf.Lerp(0, 90, time / interval);
            float scale = Util.Instance.sin(val);

            // Starts 24 units above its position and settles at the original y.
            this.transform.localPosition = new Vector3(vec.x, vec.y + 24 * (1.0f-scale), vec.z);


            //ずらしながらAlpha
            if( Bar.fillAmount >=1.0f)
            {
                wid.alpha = scale *0.5f;
            }else
            {
                wid.alpha = scale;
            }
            time += Time.deltaTime;
            yield return 0;
        }
            
        IsWindowMoveFinish = true;
    }
    
    //初期化
    void Awake()
    {
        // Hidden until Run plays the fade-in.
        this.gameObject.GetComponent<UIWidget>().alpha = 0;
        RestPoint = this.gameObject.transform.FindChild("GetLabel").FindChild("Val").GetComponent<UILabel>();
        Bar = this.gameObject.transform.FindChild("Bar").FindChild("Center").GetComponent<UISprite>();
    }

    public void SetVal(int restpoint)
    {
        // Negative remainders are shown as 0.
        if (restpoint < 0)
        {
            restpoint = 0;
        }
        RestPoint.text = restpoint.ToString();
    }

    public void SetBar(float length)
    {
        // Capped at 1; values below 0 are not changed.
        if(length >1.0f)
        {
            length = 1.0f;
        }

        Bar.fillAmount = length;

    }

    //動作関数
    public bool Run()
    {
        bool ret = false;
        
        switch (istep)
        {
            case 0:  //演出オブジェクト
                // Plays the 0.2 s slide-in.
                StartCoroutine(ObjectMoveDown(0.2f));
                istep++;
                break;

            case 1:  //演出待ち
                if( IsWindowMoveFinish)
                {
                    istep++;
                }
                break;

            default:  //終了
                istep = 0;
                ret=true;
                break;
        }

        return ret;
    }
}
