/*
 * Base for skill effects that BtlSklManager and BtlTurnSkl spawn and poll. Awake clears IsFinish,
 * Update calls Run every frame, and each subclass supplies its own Destroy.
 */
using UnityEngine;

public abstract class BtlSklEffect : MonoBehaviour {
	//---------------------------
	// プロパティ
	//---------------------------
	public virtual bool IsFinish {get;set;}


	// 終了しているかどうか

	protected GameObject CreateParticle(string Name, Vector3 pos)
	{
		// Loads from Prefab/Btl/Effect/ and parents the instance under UI Root at unit scale.
		GameObject obj = (GameObject)Instantiate(Resources.Load( "Prefab/Btl/Effect/" + Name ));
		obj.transform.parent = GameObject.Find("UI Root").transform;
		obj.transform.localPosition = pos;
		obj.transform.localScale = new Vector3(1,1,1);
		return obj;
	}
	
	public virtual void Run(){}
	public virtual void Awake()
	{
		IsFinish = false;
	}
	public virtual void Update()
	{
		Run();
	}
	public abstract void Destroy();
}
