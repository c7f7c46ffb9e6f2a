/*
 * Carries a battle load across a scene change. Load builds an object holding this component, with
 * a "BtlLoadObj" loader instance as its child, and flags it as coming from a frame change. The
 * Start coroutine then keeps that object through scene loads, waits until the loader reports IDLE,
 * and destroys the object along with its child loader.
 */
using UnityEngine;
using System.Collections;

public class BtlTransit : MonoBehaviour{

	private const string SCENE = "btl";
	protected bool isChangeFrame = false;
	public string nextscene = "adv";

	private BtlLoadObj btlload;

	static string objectName = "AdvManager";

	IEnumerator Start(){
		// Finds the loader by the name that Load gives it.
		btlload = GameObject.Find ("BtlLoadObj").GetComponent<BtlLoadObj> ();

		// Start runs on a later frame than Load, so the flag that Load sets is already in place
		// here.
		if(isChangeFrame == true){

			//	コンポーネント自体を持っているオブジェクトを破棄対象から外す
			DontDestroyOnLoad(this.gameObject);
			yield return null;
		}

		//ロード完了まで待機
		while(btlload.GetState() != BtlLoadObj.StateEnum.IDLE)
		{
			yield return null;
		}


		//	XCでのシーン遷移が完了したため、本オブジェクトを破棄
		DestroyObject(gameObject);
	}

	public static BtlTransit Load(string scene)
	{
		GameObject obj = new GameObject ("BtlTransitObject", typeof(BtlTransit));
		BtlTransit trans = obj.GetComponent<BtlTransit>();

		GameObject loadpre = (GameObject)GameObject.Instantiate(Resources.Load ("Prefab/Btl/BtlLoadObj"));
		loadpre.name = "BtlLoadObj";
		loadpre.transform.parent = trans.transform;


		trans.nextscene = scene;
		// Only objects created through Load survive scene loads.
		trans.isChangeFrame = true;
		return trans;
	}
}
