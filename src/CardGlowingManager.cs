/*
 * Runs the tutorial step for the card enhancement screen, and only while the tutorial is active.
 * Start creates a TutoApiBroker object and then branches on GlobalTutorial.Progress. At 40 it
 * plays a script and, when the script finishes, points at the material card sprite. At 41 it
 * points straight at the Positive Button. Each pointer raises Progress by one and hooks
 * ButtonClick onto its button, so one click removes the pointer. Update keeps the back button
 * locked for every frame of the tutorial.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CardGlowingManager : MonoBehaviour {
    /// <summary>
    /// 強化合成ボタンクリック
    /// </summary>
    void ButtonClick () {
        // Both pointer creators name their pointer "CommonYubi", so this lookup finds the pointer
        // that the clicked button put up.
        Destroy(GameObject.Find("CommonYubi"));
    }

    void CreateYubi () {
        CardMenuManager.ButtonOff("Material Card 2D Sprite1");//これを重ねていると効かない
        if (GameObject.Find("Material Card 2D Sprite1") != null) {
            GameObject sprite = GameObject.Find("Material Card 2D Sprite1");
            GameObject common = CommonYubi.Create(sprite.transform, new Vector3(50, (114f + 0f), 0f), true, 100);
            common.gameObject.name = "CommonYubi";
            EventDelegate yubi = new EventDelegate();
            yubi.target = this;
            yubi.methodName = "ButtonClick";
            // Progress goes up only when the sprite was found. For example, 40 becomes 41, so the
            // next Start takes the CreateYubiForce branch.
            GlobalTutorial.Progress += 1;
            // The click handler is added to the button's own onClick, so the button keeps working
            // and also removes the pointer.
            sprite.GetComponent<UIButton>().onClick.Add(yubi);
        }
    }
    void CreateYubiForce() {
        CardMenuManager.ButtonOff("Positive Button");//これを重ねていると効かない
        if (GameObject.Find("Positive Button") != null) {
            GameObject sprite = GameObject.Find("Positive Button");
            GameObject common = CommonYubi.Create(sprite.transform, new Vector3(50, (114f + 0f), 0f), true, 100);
            common.gameObject.name = "CommonYubi";
            EventDelegate yubi = new EventDelegate();
            yubi.target = this;
            yubi.methodName = "ButtonClick";
            GlobalTutorial.Progress += 1;
            sprite.GetComponent<UIButton>().onClick.Add(yubi);
        }
    }
    // Use this for initialization
    IEnumerator Start () {
        // Outside the tutorial, Start makes no broker and no pointer.
        if (!GlobalTutorial.IsTutorial) { yield break;}
        GameObject go = new GameObject("TutoApiBroker", new Type[] { typeof(TutoApiBroker) });
        if (GlobalTutorial.Progress == 40)
        {
            AdvCreate p = gameObject.AddComponent<AdvCreate>();
            p.Create();
            p.SetParam("CardGrowing_01.txt", string.Empty);
            // CreateYubi runs as the finish event, so the pointer appears only after the script
            // ends.
            p.finishevent = new AdvCreate.FinishEvent(CreateYubi);
        }
        else if (GlobalTutorial.Progress == 41)
        {
            CreateYubiForce();
        }
        yield return null;
    }

	// Update is called once per frame
	void Update () {
        if (GlobalTutorial.IsTutorial)
        {
            // The back button is looked up by name on every frame, so a back button that appears
            // later is locked too.
            GameObject backButton = GameObject.Find("Back Button");
            if(backButton !=null) {
                Sugoroku.Card.Widget.BackButton back = backButton.GetComponent<Sugoroku.Card.Widget.BackButton>();
                back.IsLocked = true; //チュートリアル時はそもそも使えないように
            }
        }
	}
}
