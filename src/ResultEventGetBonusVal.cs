/*
 * Drives the event-point panel of the result screen. Three rows, for points gained, points held,
 * and the running total, fade and slide in one after another, and then the whole panel slides left
 * and then up. The manager fills the labels with SetVal and calls Run every frame until it returns
 * true. Run fades each row in turn, starts the move coroutine, waits for the flag that coroutine
 * sets, and then resets its counters so it can be replayed.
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
public class ResultEventGetBonusVal : MonoBehaviour
{
    //以下のクラスがResultEventManager上で呼ばれ処理を行っている
    ResultEventGetBonusVal.ResultObj[] obj;


    //完了フラグ
    private bool IsMoveFinish;

    //オブジェクトの名前
    private string[] ObjectName = new string[] { "GetEventPoint", "HaveEventPoint", "TotalEventPoint" };
    //進行ステップ
    private int istep;
    //オブジェクトのカウント
    private int ObjIndex;



    /// <summary>
    /// Each row's main label shows the value passed, and its "Val/Label" child shows either the
    /// magnification or the yellow "(+n)" remainder, closed with a white NGUI color code.
    /// </summary>
    public void SetVal(int GetPoint, int NowGetPoint, int HavePoint, int TotalPoint, float PointMagni)
    {
        obj[0].Label.text = NowGetPoint.ToString();
        obj[1].Label.text = HavePoint.ToString();
        obj[2].Label.text = TotalPoint.ToString();

        obj[0].NowLabel.text = "(×" + PointMagni.ToString() + ")";
        obj[1].NowLabel.text = "[ffff00]"+"(+" + GetPoint.ToString() + ")"+"[ffffff]";
        obj[2].NowLabel.text = "[ffff00]"+"(+" + GetPoint.ToString() + ")"+"[ffffff]";

        // The magnification note is hidden when the multiplier is exactly 1.0.
        obj[0].NowLabel.gameObject.SetActive(PointMagni != 1.0f);
    }


    void Awake()
    {
        //配列の初期化
        obj = new ResultEventGetBonusVal.ResultObj[this.gameObject.transform.childCount];

        //arrayの作成と透明化
        for (int i = 0; i < this.gameObject.transform.childCount; i++)
        {
            obj[i] = new ResultObj(GameObject.Find(ObjectName[i]) );
            // Every row starts fully transparent; FadeRun brings each one in.
            obj[i].widget.alpha = 0;
        }

        //表示の位置調整
        this.gameObject.transform.localPosition = new Vector3(120, 11, this.gameObject.transform.localPosition.z);
    }

    //動作関数
    private IEnumerator ObjectMoveUp(float interval=1.0f)
    {
        float time = 0f;
        Vector3 vec = this.transform.localPosition;
        while (time <= interval)
        {
            //sin値を計算して滑らかに動かす
            int val = (int)Mathf.Lerp(0, 90, time / interval);
            float scale = Util.Instance.sin(val);

            // Moves from the starting position up by 71 times scale.
            this.transform.localPosition = new Vector3(vec.x, vec.y + 71 * scale, vec.z);

            time += Time.deltaTime;
            // Yields once per frame.
            yield return 0;
        }
    }

    //左に動く
    private IEnumerator ObjectMoveLeft(float interval = 1.0f)
    {
        float time = 0f;
        Vector3 vec = this.transform.localPosition;
        while (time <= interval)
        {
            //sin値を計算して滑らかに動かす
            int val = (int)Mathf.Lerp(0, 90, time / interval);
            float scale = Util.Instance.sin(val);

            this.transform.localPosition = new Vector3(vec.x - 62 * scale, vec.y, vec.z);

            time += Time.deltaTime;
            yield return 0;
        }

        //移動完了
        IsMoveFinish=true;

        // The upward move reuses the same interval, 0.2 s as started from Run.
        yield return StartCoroutine(ObjectMoveUp(interval));
    }

    public bool Run()
    {
        bool ret = false;
        
        switch (istep)
        {
            case 0:  //出現
                // FadeRun returns true once its row has finished, and only then does the next row
                // start.
                if( obj[ObjIndex].FadeRun())
                {
                    ObjIndex++;
                    //可視オブジェクトの数だけ動けばOKなので、インデックスで確認
                    if (ObjIndex >= this.gameObject.transform.childCount)
                    {
                        ObjIndex = this.gameObject.transform.childCount;
                        // Starts the 0.2 s leftward move, which is followed by a 0.2 s upward
                        // move.
                        StartCoroutine(ObjectMoveLeft(0.2f));
                        istep++;
                    }
                }
                break;

            case 1:  //移動待ち
                if( IsMoveFinish)
                {
                    istep++;
                }
                break;

            // Returns true on the call after the move flag was seen, clearing the step, index, and
            // flag so another run starts from the first row.
            default:  //終了
                istep = 0;
                ObjIndex = 0;
                IsMoveFinish = false;
                ret=true;
                break;
        }

        

        return ret;
    }


    //クラス
    public class ResultObj
    {
        //名前で表示・非表示を切り替えるためにgameobject
        public GameObject gobj;
        //表示非表示自体--Alpha
        public UIWidget widget;

        //数値表示Label
        public UILabel Label;
        public UILabel NowLabel;

        //sin用の数値
        int sin;

        //初期化
        public ResultObj(GameObject obj)
        {
            gobj = obj;
            widget = obj.GetComponent<UIWidget>();
            Label = obj.transform.FindChild("Val").GetComponent<UILabel>();
            // NowLabel is assigned only when a "Val/Label" child exists, while SetVal writes
            // NowLabel on all three rows.
            if (obj.transform.FindChild("Val").FindChild("Label") != null) 
            {
                NowLabel = obj.transform.FindChild("Val").FindChild("Label").GetComponent<UILabel>();
            }
        }

        //sin関数を利用した表示
        public bool FadeRun()
        {
            bool flg = false;

            sin += 10;
            if (sin >= 90)
            {
                sin = 90;
                flg = true;
            }

            float scale = Util.Instance.sin(sin);

            // x goes from 20 down toward 0 as scale grows, while y and z are kept.
            gobj.transform.localPosition = new Vector3(20 * (1.0f - scale), gobj.transform.localPosition.y, gobj.transform.localPosition.z );
            widget.alpha = scale;

            if (flg)
            {
                // Cleared so the row can fade in again on a later run.
                sin = 0;
                return true;
            }

            return false;
        }
    }
}
