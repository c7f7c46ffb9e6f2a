/*
 * Holds the card menu's shared click guard and, when GlobalTutorial.IsTutorial is set, controls
 * which UIButtons can be pressed. Start disables every button, creates a TutoApiBroker and polls
 * each frame until its status request finishes, then reads GlobalTutorial.Progress. At 30 only
 * Formation Button stays enabled and at 40 only Growing Button, each with a finger sprite named
 * CommonYubi; any other progress enables every button again. Update repeats the same single-button
 * lock every frame while progress is 30 or 40. The menu button widgets find this component through
 * the GameObject named CardMenuManager and set IsClickedMenu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Skill;
using Sugoroku.Api.Db.Master;

/// <summary>
/// カードメニュー画面のマネージャですわ。
/// カードの編成とか、売るとか、合成、合体とかする前 ☆（＾～＾）
/// </summary>
public class CardMenuManager : MonoBehaviour
{
    private TutoApiBroker tutoapi;
    /// <summary>
    /// The menu button handlers set this to true on their first accepted click, and while it is
    /// true those handlers return at once, so one click starts one scene change.
    /// </summary>
    public bool IsClickedMenu { get; set; }

    // ボタンのEnableをONにして、ボタンName以外はOFFにしますわ ☆（＾～＾）
    // チュートリアルの時 ☆（＾～＾）
    public static void ButtonOff(string ObjectName = "")
    {
        UIButton[] buttons = UnityEngine.Object.FindObjectsOfType<UIButton>() as UIButton[];

        for (int i = 0; i < buttons.Length; i++)
        {
            // The match is on the GameObject name, so every button with that name is enabled, and
            // with no argument only a button whose name equals the default stays on.
            if (buttons[i].gameObject.name == ObjectName)
            {
                buttons[i].isEnabled = true;
            }
            else
            {
                buttons[i].isEnabled = false;
            }
        }
    }

    // ボタンのEnableをONにしますわ ☆（＾～＾）
    public static void ButtonOn()
    {
        UIButton[] buttons = UnityEngine.Object.FindObjectsOfType<UIButton>() as UIButton[];

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].isEnabled = true;
        }
    }

    // ボタンのEnableをONにして、ボタンName以外はOFFにしますわ ☆（＾～＾）
    // チュートリアルの時 ☆（＾～＾）
    public static void ButtonOff(GameObject obj)
    {
        UIButton[] buttons = UnityEngine.Object.FindObjectsOfType<UIButton>() as UIButton[];

        for (int i = 0; i < buttons.Length; i++)
        {
            // Compared by reference, so only that exact instance stays enabled even if other
            // buttons share its name.
            if (buttons[i].gameObject == obj)
            {
                buttons[i].isEnabled = true;
            }
            else
            {
                buttons[i].isEnabled = false;
            }
        }
    }

    // ボタンを推した時呼ばれる ☆（＾～＾）
    void ButtonClick()
    {
        // Destroy removes the finger sprite found by the name CreateYubi assigned to it.
        Destroy(GameObject.Find("CommonYubi"));
    }

    void CreateYubi()
    {
        // Disabling the rest first leaves Formation Button as the only target before the finger is
        // attached to it.
        ButtonOff("Formation Button");

        if (GameObject.Find("Formation Button") != null)
        {
            // タッチしたように見せる ☆（＾～＾）
            GameObject WithButton = GameObject.Find("Formation Button");

            // 指スプライトの作成 ☆（＾～＾）
            GameObject yubi = CommonYubi.Create(WithButton.transform, new Vector3(+50f, +114f, 0f), true, 100);
            yubi.name = "CommonYubi";

            EventDelegate OnClick = new EventDelegate();
            OnClick.target = this;
            // The handler is bound only by this string, so renaming ButtonClick breaks the link
            // without a compile error.
            OnClick.methodName = "ButtonClick"; // 押された時呼ばれるメソッド ☆（＾～＾）

            WithButton.GetComponent<UIButton>().onClick.Add(OnClick);
        }
    }

    void CreateYubiForce()
    {
        ButtonOff("Growing Button");

        if (GameObject.Find("Growing Button") != null)
        {
            // タッチしたように見せる ☆（＾～＾）
            GameObject WithButton = GameObject.Find("Growing Button");

            // 指スプライトの作成 ☆（＾～＾）
            GameObject yubi = CommonYubi.Create(WithButton.transform, new Vector3(+50f, +114f, 0f), true, 100);
            yubi.name = "CommonYubi";

            EventDelegate OnClick = new EventDelegate();
            OnClick.target = this;
            OnClick.methodName = "ButtonClick"; // 押された時呼ばれるメソッド ☆（＾～＾）

            WithButton.GetComponent<UIButton>().onClick.Add(OnClick);
        }
    }

    // Use this for initialization
    IEnumerator Start()
    {
        if (!GlobalTutorial.IsTutorial)
        {
            // Outside the tutorial nothing is locked and no status request is made.
            yield break;
        }

        // 何もかも押せないように封印 ☆（＾～＾）
        ButtonOff();

        // STATUS API クライアントを作る ☆（＾～＾）
        GameObject obj = new GameObject("TutoApiBroker", typeof(TutoApiBroker));
        tutoapi = GameObject.Find("TutoApiBroker").GetComponent<TutoApiBroker>();

        // API を使う ☆（＾～＾）
        tutoapi.RequestStatus();

        // Polls once per frame, and the buttons stay disabled until the broker reports
        // IsStatusFinish, so the Progress check below runs only after the request finishes.
        while (!tutoapi.IsStatusFinish)
        {
            yield return null;
        }
        //フラグがTRUEになったらボタンの制御をするよ
        if (GlobalTutorial.Progress == 30)
        {
            CreateYubi();
        }
        else if (GlobalTutorial.Progress == 40)
        {
            CreateYubiForce();
        }
        else
        {
            ButtonOn();
        }

        yield return null;
    }

    // Update is called once per frame
    void Update()
    {
        //進捗度が30でボタンロック　
        if (GlobalTutorial.Progress == 30)
        {
            // Applied again every frame, so a button that another script enables is switched off
            // on the next frame while progress is 30.
            ButtonOff("Formation Button");
        }
        else if (GlobalTutorial.Progress == 40)
        {
            ButtonOff("Growing Button");
        }
    }
}
