/*
 * Passes a download list and the scene to show afterwards to the InstManager object in the inst
 * scene. Load creates an object holding both values and flags a scene change. Start then fades
 * into that scene, waits on the fade state, copies the values into InstManager and destroys
 * itself.
 */
using UnityEngine;
using System.Collections;

public class InstSystem : MonoBehaviour {
	private const	string				SCENE = "inst";
	public	string	DownLoadFiles;
	protected bool 	isChangeFrame	= false;
	private	static	string	objectName	= "InstManager";
	public string nextscene="adv";
	
	IEnumerator Start() {
		bool	samescene	= false;
		// Checked before any load: if InstManager already exists, a one-second wait is added
		// before the hand-off.
		if (GameObject.Find(objectName) != null) {
			samescene	= true;
		}
		
		if (isChangeFrame == true) {
			DontDestroyOnLoad (this.gameObject);
			FadeManager.Instance.LoadLevel(SCENE, ConstManager.FADE_INOUT_SPD);
			yield return null;
		}
		isChangeFrame = false;
		while(true){
			if((FadeManager.Instance.isFadeState  == 2) && FadeManager.Instance.isFading){
				break;
			}
			yield return 0;
		}
		if(samescene){
			yield return new WaitForSeconds(1f);
		}
		while(true){
			if(GameObject.Find(objectName) != null){
				GameObject.Find(objectName).GetComponent<InstManager>().listname=DownLoadFiles;
				GameObject.Find(objectName).GetComponent<InstManager>().next=nextscene;
				DestroyObject(this.gameObject);
			}
			yield return 0;
		}
	}

	 public static InstSystem Load(string Down,string scene) {
		var go      = new GameObject("InstSystem", typeof(InstSystem));
		var loading = go.GetComponent<InstSystem>();
		loading.DownLoadFiles = Down;
		loading.nextscene = scene;
		loading.isChangeFrame = true;
		return loading;
	}
}
