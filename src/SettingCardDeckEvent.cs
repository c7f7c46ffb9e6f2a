/*
 * Wires the CardBack/Face button of every child to call PushBtn on the MainDeckManager component,
 * looked up by object name in Awake. One EventDelegate list is built once, and that same list
 * object is assigned to each button's onClick.
 */
using UnityEngine;
using System.Collections.Generic;

public class SettingCardDeckEvent : MonoBehaviour
{
	// Use this for initialization
	void Awake()
	{
		MainDeckManager m = GameObject.Find("MainDeckManager").GetComponent<MainDeckManager>();
		List<EventDelegate> ed;
		ed = SetDelegate(m, "PushBtn");

		for (int i = 0; i < this.gameObject.transform.childCount; i++)
		{
			UIButton  b = this.gameObject.transform.GetChild(i).FindChild("CardBack/Face").GetComponent<UIButton>();
			b.onClick = ed;
		}
	}

	private List<EventDelegate> SetDelegate(MonoBehaviour Mono,string Name)
	{
        List<EventDelegate> list = new List<EventDelegate>();
        EventDelegate del = new EventDelegate();
		del.target = Mono;
		del.methodName = Name;
		list.Add (del);

		return list;
	}
}
