/*
 * Battle button wrapper whose only working part is turning its NGUI UIButton on or off.
 */
using UnityEngine;


public class BtlBtnEnter : MonoBehaviour
{
	GameObject SklWnd;

	public void PushBtn(GameObject Current)
	{

	}
	
	public void SetCollider(bool set)
	{
		//UIButtonコンポーネントを有効にする
		gameObject.GetComponent<UIButton>().isEnabled = set;
	}


	private void Awake()
	{

	}

	private void Update()
	{
	}
}
