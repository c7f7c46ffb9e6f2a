/*
 * Options screen. Start loads the saved settings, checks the toggle matching each stored volume
 * and fills the nickname field. The toggle handlers then write the chosen volume to SoundPlayer
 * and persist it. The nickname button sends a rename through a UserApiBroker added to this object.
 * OnUserRenameReceived updates the shared user entity and header and opens an OK dialog, which
 * OnDialogClose later destroys by name.
 */
using UnityEngine;
using Sugoroku.Api.Db.User;
using Sugoroku.Option;

namespace Sugoroku.Option
{
public class OptionEvent : MonoBehaviour {
	/// <summary>
	/// Stays false until Start has finished checking the saved toggles, so any toggle events fired
	/// during that setup do not write the volumes back.
	/// </summary>
	private bool isInit = false;

	// Use this for initialization
	void Start () {
		//設定ファイルを読み込み
		SaveManagerBase<AppSave>.Attach<AppSave>("AppSave");

		float sound = AppSave.Instance.appsave.Option.BgmVolume;
		// Saved volumes map to four bands: 0 or less is Toggle0, up to 0.33 is Toggle1, up to 0.66
		// is Toggle2 and up to 1 is Toggle3. For example, 0.5 checks Toggle2, and a value above 1
		// checks none. The SE volume below uses the same bands.
		if(sound <= 0f) {
			//BGM Off
			gameObject.transform.Find("BGM/Toggle0").GetComponent<UIToggle>().isChecked = true;	
		} else if((0f < sound) && (sound <= 0.33f)) {
			//BGM 少
			gameObject.transform.Find("BGM/Toggle1").GetComponent<UIToggle>().isChecked = true;	
		} else if((0.33f < sound) && (sound <= 0.66f)) {
			//BGM 中
			gameObject.transform.Find("BGM/Toggle2").GetComponent<UIToggle>().isChecked = true;	
		} else if((0.66f < sound) && (sound <= 1f)) {
			//BGM 大
			gameObject.transform.Find("BGM/Toggle3").GetComponent<UIToggle>().isChecked = true;	
		}
		sound = AppSave.Instance.appsave.Option.SeVolume;
		if(sound <= 0f) {
			//SE Off
			gameObject.transform.Find("SE/Toggle0").GetComponent<UIToggle>().isChecked = true;	
		} else if((0f < sound) && (sound <= 0.33f)) {
			//SE 少
			gameObject.transform.Find("SE/Toggle1").GetComponent<UIToggle>().isChecked = true;	
		} else if((0.33f < sound) && (sound <= 0.66f)) {
			//SE 中
			gameObject.transform.Find("SE/Toggle2").GetComponent<UIToggle>().isChecked = true;	
		} else if((0.66f < sound) && (sound <= 1f)) {
			//SE 大
			gameObject.transform.Find("SE/Toggle3").GetComponent<UIToggle>().isChecked = true;	
		}
		UILabel name = gameObject.transform.Find("ChangeName/Input/Label").GetComponent<UILabel>();
		// The displayed name comes from the user entity on the "User Api Broker" object, which
		// must already exist in the scene when Start runs.
		UserStatusTableEntity entity = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>().userStatusTableEntity;
		name.text = entity.Name;

		isInit = true;

		SoundPlayer.playSoundBGM(SoundDefine.BGM.TITLE);
	}

	void Update () {
	}

	//
	//--------------------------
	//BGMのトグルボタン
	//--------------------------
	public void OnBGMToggleSelected() {
		// The click sound plays even before initialization; the guard below skips only the volume
		// change and the save.
		SoundPlayer.playSoundSE (SoundDefine.SE.BUTTON);
		if(isInit == false)
			return;

		// Each toggle is tested in turn, so if several report checked, the last one wins. If none
		// is checked, VolumeBGM keeps its value and is still saved.
		if (gameObject.transform.Find("BGM/Toggle0").GetComponent<UIToggle>().isChecked){
			//BGM OFF
			SoundPlayer.VolumeBGM = 0f;
		}
		if (gameObject.transform.Find("BGM/Toggle1").GetComponent<UIToggle>().isChecked){
			//BGM 少
			SoundPlayer.VolumeBGM = 0.33f;
		}
		if (gameObject.transform.Find("BGM/Toggle2").GetComponent<UIToggle>().isChecked){
			//BGM 中
			SoundPlayer.VolumeBGM = 0.66f;
		}
		if (gameObject.transform.Find("BGM/Toggle3").GetComponent<UIToggle>().isChecked){
			//BGM 大
			SoundPlayer.VolumeBGM = 1f;
		}
		//値を保存しておく

		AppSave.Instance.appsave.Option.BgmVolume = SoundPlayer.VolumeBGM;
		// Write persists the settings immediately, so every selection change reaches storage.
		AppSave.Instance.Write();
	}

	//
	//--------------------------
	//SEのトグルボタン
	//--------------------------
	//
	public void OnSEToggleSelected(){
		SoundPlayer.playSoundSE (SoundDefine.SE.BUTTON);
		if(isInit == false)
			return;

		if (gameObject.transform.Find("SE/Toggle0").GetComponent<UIToggle>().isChecked){
			//SE OFF
			SoundPlayer.VolumeSE = 0f;
		}
		if (gameObject.transform.Find("SE/Toggle1").GetComponent<UIToggle>().isChecked){
			//SE 少
			SoundPlayer.VolumeSE = 0.33f;
		}
		if (gameObject.transform.Find("SE/Toggle2").GetComponent<UIToggle>().isChecked){
			//SE 中
			SoundPlayer.VolumeSE = 0.66f;
		}
		if (gameObject.transform.Find("SE/Toggle3").GetComponent<UIToggle>().isChecked){
			//SE 大
			SoundPlayer.VolumeSE = 1f;
		}
		//値を保存しておく
		AppSave.Instance.appsave.Option.SeVolume = SoundPlayer.VolumeSE;
		AppSave.Instance.Write();
	}

	//
	//--------------------------
	//ニックネームのチェンジ
	//--------------------------
	//
	public void OnNicknameChangeClicked() {
		SoundPlayer.playSoundSE (SoundDefine.SE.BUTTON);
		UILabel name = gameObject.transform.Find("ChangeName/Input/Label").GetComponent<UILabel>();
		if(name.text.Length == 0) {
			return ;
		}

		// The change button is found by a scene-wide path and disabled before the rename request
		// is sent.
		GameObject.Find("ChangeName/Button").GetComponent<UIButton>().isEnabled = false;
		UserApiBroker api = gameObject.AddComponent<UserApiBroker>();
		api.RequestRename(name.text);
	}

	/**
	 * ユーザーネーム変更のサーバー側終了コールバック
	 * 
	 * */
	public void OnUserRenameReceived() {
		UILabel label = gameObject.transform.Find("ChangeName/Input/Label").GetComponent<UILabel>();
		UserStatusTableEntity entity = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>().userStatusTableEntity;
		entity.Name = label.text;
		HeaderConfig header = GameObject.Find ("MainHeader").GetComponent<HeaderConfig>();
		header.SetParameter (entity);

		OpenDialog("ニックネームを変更しました");
	}

	private void OpenDialog(string message)
	{
		PopupOkMenu popupOkMenu = PopupOkMenu.createInstance ();
		// Named "Dialog" because OnDialogClose finds the popup by that exact name; renaming one
		// requires renaming the other.
		popupOkMenu.gameObject.name = "Dialog";
		popupOkMenu.gameObject.transform.parent = GameObject.Find ("UI Root").transform;
		popupOkMenu.gameObject.transform.localScale = new Vector3 (1, 1, 1);
		popupOkMenu.setBodyText (message);
		popupOkMenu.setButtonText ("OK", 0);
		// ボタンの挙動の設定
		popupOkMenu.setCallBack ("OnDialogClose", this.gameObject);
		// Both the button callback and the close callback target OnDialogClose, so closing either
		// way destroys the dialog.
		popupOkMenu.callBackClose.set(this.gameObject, "OnDialogClose");
		popupOkMenu.SetPriority(30);
	}

	public void OnDialogClose()
	{
		SoundPlayer.playSoundSE (SoundDefine.SE.BUTTON);
		GameObject.Destroy( GameObject.Find("Dialog"));
	}


}
}
