/*
 * Runs an adventure script once AdvSystem has filled in text. The first frame with a name
 * initialises the AdvEngine on AdvObject and applies any jump label, later frames advance it, and
 * the first frame it reports finished starts the move to the next scene.
 */
using UnityEngine;

public class AdvTestManager : MonoBehaviour
{
    bool sceneflg = false;
    bool readflg = false;
   
    public string text = string.Empty;
    public string next = string.Empty;
    public string jump = string.Empty;

    AdvEngine Adv;

    /// <summary>
    /// Both helpers keep the persistent UI root's colliders off and differ only in whether it is
    /// drawn; they serve as fade finish events.
    /// </summary>
    void SetHeaderAndFooter(){
        UIRootUndestroy root = GameObject.Find("UI Root").GetComponent<UIRootUndestroy>();
        if( null != root ){
            root.SetDraw( true );
            root.SetCollider( false );
        }
    }
    
    void SetHeaderAndFooter2(){
        UIRootUndestroy root = GameObject.Find("UI Root").GetComponent<UIRootUndestroy>();
        if( null != root ){
            root.SetDraw( false );
            root.SetCollider( false );
        }
    }

   void Update()
    {
        if (text == string.Empty)
        {
            return;
        }

        if (readflg == false)
        {
            if (text != string.Empty)
            {
                Adv = GameObject.Find("AdvObject").GetComponent<AdvEngine>();
                Adv.init(text);
                if (jump != string.Empty)
                {
                    Adv.Jump(jump);
                }
                readflg = true;
            }
            else
            {
                return;
            }
        }
        //アドベンチャーの処理を走らせる
        Adv.AdvRun();

        //最後の行末に来たら次のシーンへ
        if (sceneflg == false && Adv.IsFinish == true)
        {
            // sceneflg makes this block run once. The two tutorial scripts attach a finish event,
            // and the second hands off to InstSystem instead of loading next.
            sceneflg = true;

            if(this.text == "C00_W00_S00_00.txt" && this.jump == "TUTORIAL1"){
                FadeManager.Instance.finishevent = new FadeManager.FinishEvent(SetHeaderAndFooter);
            }else if(this.text == "C00_W00_S00_02.txt"){
                FadeManager.Instance.finishevent = new FadeManager.FinishEvent(SetHeaderAndFooter2);
                InstSystem.Load("tutorial.txt", "main");
                return;
            }
            
            FadeManager.Instance.LoadLevel(next, ConstManager.FADE_INOUT_SPD);
        }

    }
}
