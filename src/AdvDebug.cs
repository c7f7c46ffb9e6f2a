/*
 * Debug panel button handlers. Each reads a file name typed into an input label, starts that
 * script through AdvSystem or InstSystem, and then disables the pressed button. The ADV path
 * strips any ".txt" and adds it back, so "intro" and "intro.txt" name the same file. When that
 * file is missing from persistentDataPath/AdvScript, it shows an OK popup instead.
 */
using UnityEngine;
using System.IO;

public class AdvDebug : MonoBehaviour {

	public void AdvButtonClick()
	{
		string file = GameObject.Find("Adv").transform.FindChild("Input").transform.FindChild("Label").GetComponent<UILabel>().text;
		string jumpto = GameObject.Find("Adv").transform.FindChild("InputLabel").transform.FindChild("Label").GetComponent<UILabel>().text;
		file = file.Replace( ".txt", string.Empty );
		if( File.Exists( Application.persistentDataPath + "/AdvScript/" + file + ".txt" ) == false )
		{
			// メッセージオープン

			PopupOkMenu poput = PopupOkMenu.createInstance();
			poput.gameObject.name = "PopupOkMenu";
			poput.gameObject.transform.parent = GameObject.Find("UI Root").transform;
			poput.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			poput.setBodyText("ファイルが無いです");
			poput.setButtonText("OK", 0);
			poput.SetPriority(30);

			return;
		}

		AdvSystem.Load(file + ".txt", "adv_wait", jumpto);
		UIButton.current.isEnabled = false;
	}

	public void InstButtonClick()
	{
		string file = GameObject.Find("Inst").transform.FindChild("Input").transform.FindChild("Label").GetComponent<UILabel>().text;

		InstSystem.Load(file + ".txt", "adv_wait");
		UIButton.current.isEnabled = false;
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
