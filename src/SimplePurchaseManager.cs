/*
 * A singleton component that prepares purchase-related helper components and runs a purchase
 * popup. Awake finds each helper by GameObject name, or creates a child object carrying it, then
 * queues the first step of a small state machine. Every Update calls the current step and keeps
 * the step it returns. The first step creates the popup and hooks up its close callback. The
 * second step repeats until the popup is gone, then returns null, which ends the run that
 * isExecute reports.
 */
using UnityEngine;

public class SimplePurchaseManager : MonoBehaviour
{

	private PurchExecFunction funcExec;
	private SimplePurchasePopupMenu purchPopupMenu;

	public Sugoroku.Api.Purchase.PurchaseApiBroker purchApiBroker{get; private set;}
	public UserStoneApiBroker stoneApiBroker{get; private set;}
	public Sugoroku.Shop.Stone.ShopStoneController shopStoneController{get; private set;}

	public StoreKitEventListener storeKitEventListener {get; private set;}

	// instance
	private static SimplePurchaseManager instance = null;
	public static SimplePurchaseManager Instance
	{
		get { return instance; }
	}
	
	public static SimplePurchaseManager createInstance()
	{
		if(instance == null)
		{
			GameObject obj = MyUtils.loadResourcePrefab("SimplePurchaseManager","Prefab/AppCommon/Purchase");
			// If the prefab fails to load, null is returned and instance is left unset.
			if(obj == null) return null;
			instance = obj.GetComponent<SimplePurchaseManager>();
		}
		return instance;
	}
	public static void deleteInstance()
	{
		if(instance != null)
		{
			// Only the component is destroyed, not its GameObject.
			Object.Destroy(instance);
			instance = null;
		}
	}


	// Main

	void Awake()
	{
		// A second copy destroys its own component and skips all setup, leaving the first instance
		// in charge.
		if(instance != null)
		{
			if(instance != this)
			{
				UnityEngine.Object.Destroy(this);
			}
			return;
		}
		instance = this;

		GameObject obj = null;

		// Purchase Broker
		purchApiBroker = searchNeedObject<Sugoroku.Api.Purchase.PurchaseApiBroker>("Purchase Api Broker");

		// User Strone Broker
		stoneApiBroker = searchNeedObject<UserStoneApiBroker>("User Api Stone");

		// Stone Controller
		shopStoneController = searchNeedObject<Sugoroku.Shop.Stone.ShopStoneController>("Shop Stone Controller");

		storeKitEventListener = searchNeedObject<StoreKitEventListener>("Store Kit Event Listener");

		// setup PurchasePopupMenu
		funcExec = new PurchExecFunction(execPurchPopupInit);
	}

	void OnDestroy()
	{
		if(instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Each step returns the step for the next frame, and returning null stops the sequence.
	/// </summary>
	private delegate PurchExecFunction PurchExecFunction();

	/// Update is called once per frame
	void Update()
	{
		if(funcExec != null)
		{
			// Example: the first frame runs execPurchPopupInit, which returns execPurchPopupMain.
			// That step repeats every frame until OnClosePurchPopup clears purchPopupMenu, after
			// which funcExec becomes null.
			funcExec = funcExec();
		}
	}


	// search local object
	private T searchNeedObject<T>(string objName) where T : Component
	{
		GameObject obj = GameObject.Find(objName);
		if(obj != null)
		{
			// An existing object is returned as it is, so the result is null if it lacks T; only a
			// newly created object gets T added.
			return obj.GetComponent<T>();
		}
		else
		{
			obj = new GameObject(objName);
			if(obj == null) return null;
			
			MyUtils.setRelationShip(gameObject.transform, obj.transform, true);
			return obj.AddComponent<T>();
		}
	}


	// now run
	public bool isExecute()
	{
		return (funcExec != null);
	}


	// execPurchPopupInit
	private PurchExecFunction execPurchPopupInit()
	{
		purchPopupMenu = SimplePurchasePopupMenu.createInstance();
		if(purchPopupMenu != null)
		{
			MyUtils.setRelationShip(gameObject.transform, purchPopupMenu.gameObject.transform, true);

			// The handler is given by its name as a string, so OnClosePurchPopup has to keep that
			// name.
			purchPopupMenu.callBackClose.set(gameObject, "OnClosePurchPopup");
		}
		return new PurchExecFunction(execPurchPopupMain);
	}


	// execPurchPopupMain
	private PurchExecFunction execPurchPopupMain()
	{
		// If the popup failed to create during init, this ends the sequence on the next frame.
		if(purchPopupMenu != null)
		{
			return new PurchExecFunction(execPurchPopupMain);
		}
		return null;
	}

	// ボタンを押してPurchasePopupMenuが閉じるとき
	private void OnClosePurchPopup()
	{
		if(purchPopupMenu != null)
		{
			UnityEngine.Object.Destroy(purchPopupMenu.gameObject);
			purchPopupMenu = null;
		}
	}
}
