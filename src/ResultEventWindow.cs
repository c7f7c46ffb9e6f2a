/*
 * Event result window built on FloatingMenu. The inner "Window" child scales from 0 to 1 in Fadein
 * and back to 0 in Fadeout, changing by Fadespd per call, and Finish destroys the object. The
 * button starts disabled; the manager enables it after counting and polls GetPushFlg, which
 * PushBtn sets.
 */
using UnityEngine;

public class ResultEventWindow : FloatingMenu
{

    protected float scale;
    protected GameObject child;

    protected UIButton button;
    protected bool PushFlg;

    /// <summary>
    /// ボタンを押下可能または不可能にする
    /// </summary>
    /// <param name="val"></param>
    public void SetButtonEnable( bool val )
    {
        button.isEnabled = val;
    }

    public virtual void PushBtn()
    {
        // Nothing in this class clears the flag once it is set.
        PushFlg = true;
    }

    public bool GetPushFlg()
    {
        return PushFlg;
    }

    


    //初期化
    protected override void Initialize()
    {
        child = this.gameObject.transform.FindChild("Window").gameObject;
        // The panel comes from the base class.
        panel.alpha = 1;

        //ポイント加算の間は押せないボタン
        button = child.transform.FindChild("Button").GetComponent<UIButton>();
        // Stays disabled while points are counted; the manager enables it afterwards.
        button.isEnabled = false;

        scale = 0.0f;
        // Starts at zero scale, so the window is invisible until Fadein runs.
        child.transform.localScale = new Vector3(scale, scale, scale);
    }

    //PopUp用にdepthを変更する
    public override void SetPriority(int val)
    {
        // The panel and all three frame sprites receive the same depth value.
        this.gameObject.GetComponent<UIPanel>().depth = val;

        Transform tra = this.gameObject.transform.FindChild("Window").transform;
        tra.FindChild("Bottom").GetComponent<UISprite>().depth = val + 0;
        tra.FindChild("Center").GetComponent<UISprite>().depth = val + 0;
        tra.FindChild("Top").GetComponent<UISprite>().depth = val + 0;
    }

    //サイズ
    private bool Up()
    {
        // With a Fadespd of 0.1, the window reaches full size after ten calls.
        scale += Fadespd;// 伸ばす.
        if (scale >= 1f)
        {
            // 伸ばし終わった.
            scale = 1.0f;
            return true;
        }
        return false;
    }

    //サイズ
    private bool Out()
    {
        scale -= Fadespd;// 縮める.
        if (scale <= 0f)
        {
            // 縮め終わった.
            scale = 0.0f;
            return true;
        }

        return false;
    }


    public override bool Fadein()
    {
        // サイズ進行
        bool flg = Up();

        // サイズ反映.
        child.transform.localScale = new Vector3(scale, scale, scale);
        return flg;
    }

    public override bool Fadeout()
    {
        // サイズ進行
        bool flg = Out();

        // サイズ反映.
        child.transform.localScale = new Vector3(scale, scale, scale);
        return flg;
    }
    public override void Finish()
    {

        // Destroys the whole window object, not only this component.
        Destroy(this.gameObject);
    }
}
