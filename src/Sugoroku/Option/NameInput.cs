/*
 * Name-entry popup. createInstance builds it from a prefab under UI Root. The OK button sends a
 * rename through a UserApiBroker added to this object, and OnUserRenameReceived copies the typed
 * name into the shared user entity, refreshes the header and closes the popup.
 */
using UnityEngine;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Option
{
public class NameInput : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	//-----------------スタティックメソッド-----------------------

	public static NameInput createInstance() {
		GameObject obj = MyUtils.loadResourcePrefab("Option/NameInput", "Prefab");
		obj.transform.parent = GameObject.Find("UI Root").transform;
		// Scale and position are reset after parenting because assigning parent keeps the world
		// transform, which would distort the popup under UI Root.
		obj.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		obj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		return obj.GetComponent<NameInput>();
	}

	//-----------------インスタンスメソッド-----------------------

	public void OnOKButtonClicked () {
		UILabel name = gameObject.transform.Find("NameInput/Label").GetComponent<UILabel>();
		if(name.text.Length == 0)
			return;

		UserApiBroker api = gameObject.AddComponent<UserApiBroker>();
		api.RequestRename(name.text);
		return ;
	}

	public void OnCloseButtonClicked () {
		GameObject.Destroy(gameObject);
		return ;
	}

	public void OnUserRenameReceived() {
		UILabel label = gameObject.transform.Find("NameInput/Label").GetComponent<UILabel>();
		UserStatusTableEntity entity = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>().userStatusTableEntity;
		entity.Name = label.text;
		HeaderConfig header = GameObject.Find ("MainHeader").GetComponent<HeaderConfig>();
		header.SetParameter (entity);
		GameObject.Destroy(gameObject);
		return ;
	}
}

}
