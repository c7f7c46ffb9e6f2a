/*
 * Animates seven letter sprites, one per entry in objname, sliding in from beyond the right edge,
 * then optionally a first-clear badge, a pause and teardown. Start creates the sprites and records
 * their start positions. The owner calls Run repeatedly as a step machine that returns true when
 * finished. Run advances each letter's ResultStageMove counter, and Update turns those counters
 * into positions, so the two share Moves, Objs and v.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// リザルト画面の「ステージクリア」演出を行うクラスです。
/// </summary>
public class ResultStageClear : MonoBehaviour
{
    /// <summary>
    /// 待ちフレーム数
    /// </summary>
    private const int WAIT_COUNT = 60;
    /// <summary>
    /// 生成した文字画像のオブジェクト
    /// </summary>
    private List<GameObject> Objs;
    /// <summary>
    /// ResultStageMoveが入っているコンポーネント
    /// </summary>
    private List<ResultStageMove> Moves;
    /// <summary>
    /// 初期化時点での位置を保存
    /// </summary>
    private List<Vector3> v;
    /// <summary>
    /// NEWの画像のオブジェクト
    /// </summary>
    private GameObject obj;
    /// <summary>
    /// 動作させる文字画像の数
    /// </summary>
    private int idx;
    /// <summary>
    /// 次の文字画像を動作させるまでのカウンタ
    /// </summary>
    private int cnt;
    /// <summary>
    /// wait回数を定義
    /// </summary>
    private int wait;
    /// <summary>
    /// 処理ステップ
    /// </summary>
    private int step;
    /// <summary>
    /// 初めてのクリアかどうかを管理している変数
    /// </summary>
    private sbyte NewFlg;
    /// <summary>
    /// 生成するオブジェクトのスプライト名
    /// </summary>
    private string[] objname = {
                               "stage_clear_01",
                               "stage_clear_02",
                               "stage_clear_03",
                               "stage_clear_04",
                               "stage_clear_05",
                               "stage_clear_06",
                               "stage_clear_07"
                               };

    void Start()
    {
        Objs = new List<GameObject>();
        Moves = new List<ResultStageMove>();
        v = new List<Vector3>();
        // Any non-zero FirstClear later selects the first-clear badge step.
        NewFlg = GameObject.Find("StageResultApiBroker").GetComponent<StageResultApiBroker>().ResultTable.FirstClear;
        for (int i = 0; i < objname.Length; i++)
        {
            // UIを生成する
            GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Result/StageClear/ResultStageClear"));
            // UI Rootの子にする
            obj.transform.parent = GameObject.Find("UI Root").transform;
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            // 名前の配列を参照して画像指定
            obj.GetComponent<UISprite>().spriteName = objname[i];
            // 番号を名前にする
            obj.name = i.ToString();
            // 画像幅を取得
            float width = obj.GetComponent<UISprite>().width;
            // 画面右端とUIの横幅を計算
            float posx = Screen.width + (i * width);
            // UIを現在位置から見えていない右端座標にまで移動
            obj.transform.localPosition = new Vector3(posx, 0, 0);
            Objs.Add(obj);
            // UIに入っている移動コードのデータをリストに追加
            Moves.Add(obj.GetComponent<ResultStageMove>());
            // The start positions are kept in v because Update measures every move from them.
            v.Add(obj.transform.localPosition);
        }
    }

    /// <summary>
    /// 演出を進めます
    /// </summary>
    /// <returns>終了したらtrue</returns>
    public bool Run()
    {
        switch (step)
        {
            // 再生中
            case 0:
                // 移動が終了した数
                int ii = 0;
                // cntを加算して間隔をもたせる
                cnt = ++cnt;
                // Every fifth call releases one more letter, capped at seven; letter 0 is released
                // on call 5 and letter 6 on call 35.
                if (cnt >= 5)
                {
                    // カウンタを0に戻す
                    cnt = 0;
                    // displayインデックスを加算して加算出来ないなら最大数を代入
                    if (++idx >= objname.Length)
                    {
                        
                        idx = objname.Length;
                    }
                    
                }
                for (int i = 0; i < idx; i++)
                {
                    // 移動が終了したものを数える
                    if (Moves[i].Run(4, 90))
                    {
                        ii++;
                    }
                }
                // Reached only once, because the step changes in the same call.
                if (ii >= objname.Length)
                {
                    // UIを生成
                    obj = (GameObject)Instantiate(Resources.Load("Prefab/Result/StageClear/New"));
                    // UI Rootの子にする
                    obj.transform.parent = GameObject.Find("UI Root").transform;
                    // 上部に配置
                    obj.transform.localPosition = new Vector3(0f, 124f, 0f);
                    // 初めてのクリアじゃないならSTEP2へ
                    if (NewFlg == 0)
                    {
                        // FirstClear 0 skips the badge animation in step 1, but the badge object
                        // is still created and shown.
                        step = 2;
                    }
                    else
                    {
                        step++;
                    }
                }
                break;
            // 初めてのクリア演出を再生中
            case 1:
                // 初めてのクリア演出が終了したかを確認して終了してたらSTEP進行
                if (obj.GetComponent<StageClearNew>().Run())
                {
                    step++;
                }
                break;
            // 一定時間待ち
            case 2:
                // 一定フレーム待つかタッチされたら次へ
                if (++wait >= WAIT_COUNT || GameObject.Find("Catcher").GetComponent<NGUIFallThroughCatcher>().IsTouch)
                {
                    step++;
                }
                break;
            // 終了処理
            case 3:
                // 初めてのクリア文字を削除
                Destroy(obj);
                for (int i = 0; i < objname.Length; i++)
                {
                    // 生成したUI量消してる
                    Destroy(Objs[i]);
                }
                // リストも破棄
                Objs.Clear();
                // Setting Objs to null makes Update stop repositioning the destroyed sprites.
                Objs = null;
                // Step 4 falls to default, so every later call returns true.
                step = step + 1;
                break;
            default:
                return true;
        }
        return false;
    }

    void Update()
    {
        if (Objs == null)
        {
            return;
        }
        // The offset is Util's sin of the counter times (Screen.width + 240), where 240 = 80 × (7
        // − 1) / 2; each letter moves left from its stored start x by that amount.
        for (int i = 0; i < objname.Length; i++)
        {
            // ResultStageMoveの値から初期化時の位置から動かす量を求める
            float posx = SingletonMonoBehaviour<Util>.Instance.sin(Moves[i].sin) * (Screen.width + (80f * ((objname.Length - 1) / 2f)));
            // 初期化時の位置から動かす計算を行う
            Objs[i].transform.localPosition = new Vector3(v[i].x - posx, 0f, 0f);
        }
    }
}
