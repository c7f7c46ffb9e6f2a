/*
 * Sets up the helper selection scene. Start opens and fills FriendMenu and points the back button
 * at the stage scene, hiding that button during the tutorial. FriendMenu calls MemberTutorial once
 * its buttons exist. In the tutorial, MemberTutorial starts the FriendSelect_00 script and, when
 * the script finishes, places the pointing hand at a fixed spot on AdvPanel.
 */
using UnityEngine;
using Sugoroku;

/**
 * 友達選択画面の管理.
 * 
 */
public class MemberManager : MonoBehaviour
{

	/**
	* ゆび作成 */
	void CreateYubi()
	{
		GameObject yubi = CommonYubi.Create( GameObject.Find( "AdvPanel" ).transform, new Vector3(140f,362f,0f),
															 	true, 100 );
	}

	/**
	* チュートリアルの生成. */
	public void MemberTutorial()
	{	
		if( GlobalTutorial.IsTutorial )
		{
			AdvCreate adv = gameObject.GetComponent<AdvCreate>();
			adv.Create();
			adv.SetParam( "FriendSelect_00.txt", string.Empty );
			adv.finishevent = CreateYubi;
		}
	}

	// Use this for initialization
	void Start () 
	{
		FriendMenu menu = GameObject.Find("MemberMenu").GetComponent<FriendMenu>();
		menu.Open();
		menu.Create();

		//! メニューの戻るボタンの設定.

		GameObject obj = GameObject.Find( "UI Root/SubHeader/Back Button" );
		SubHeaderBackButton backButton = obj.GetComponent<SubHeaderBackButton>();
		backButton.setBackScene("main_nml_stage");

		//　チュートリアル時はメニューの戻るボタンを非表示にする.
		if( GlobalTutorial.IsTutorial )
		{
			GameObject obj2 = GameObject.Find( "UI Root/SubHeader" );
			SubHeader header = obj2.GetComponent<SubHeader>();
			header.HideBackButton( true, false );
		}

	}

	void Update ()
	{
	}
}
