/*
 * Lazily creates a single UI helper that finds the UI anchor objects by path and attaches menu and
 * slot prefabs beneath them. sType records which slot kind is open. Each slot creator first closes
 * whatever is open, sets up its slot manager, loads and attaches the prefab, then sets sType.
 * closeSlotMenu, getSlotObject and destroySlotObject use sType to pick the matching singleton.
 * deleteInstance lets the next getInstance repeat the lookups.
 */
using UnityEngine;

public class MapUIManager
{
	public GameObject uiBaseParent = null;
	public GameObject slotBaseParent = null;

	private MapUIMenuPanel menuPanel;	//Activeでは無い可能性あり

	private MapSlotProbabilityManager.SlotType sType = MapSlotProbabilityManager.SlotType.None;

	private static MapUIManager instance = null;
	//--
	public static MapUIManager getInstance()
	{
		if(instance == null){
			instance = new MapUIManager();
			instance.init();
		}
		return instance;
	}

	//初期化
	private void init()
	{
		// These objects, like the menu panel reference below, are looked up only when the instance
		// is created.
		uiBaseParent = GameObject.Find("UI Root/Camera/Anchor");	//生成したuiフォルダをいれるフォルダ
		slotBaseParent = GameObject.Find("UI Root/Camera/Anchor/MainPanel");	//生成したuiフォルダをいれるフォルダ
		menuPanel = SingletonMonoBehaviour<MapUIMenuPanel>.Instance;
		sType = MapSlotProbabilityManager.SlotType.None;
	}

	public static void deleteInstance()
	{
		if (instance != null) {
			instance.cleanUp ();
			instance = null;
		}
	}

	private void cleanUp()
	{
	}

	public void setButtonActive(bool flag)
	{
		if (menuPanel != null) {
			menuPanel.setButtonActive (flag);
		}
		Log.i ("setButtonActive:"+flag);
	}

	public MapUIMenuPanel getMenuPanel()
	{
		return menuPanel;
	}

	public MapUIMenuPanel.Mode getMenuMode()
	{
		if (menuPanel == null) {
			return MapUIMenuPanel.Mode.None;
		}
		return menuPanel.getMode ();
	}

	public MapUIMenuPanel.Mode getMenuNextMode()
	{
		if (menuPanel == null) {
			return MapUIMenuPanel.Mode.None;
		}
		return menuPanel.getNextMode ();
	}

	// メニューを作りだして返す
	public Type createMenu<Type>(string prefabName) where Type:PopupMenu
	{
		// The loaded prefab object gets the requested component added when it lacks one and is
		// attached under the UI anchor; returns null if loading fails.
		Transform anchor = uiBaseParent.transform;
		Type menu = null;
		GameObject prefab = MyUtils.loadResourcePrefab ("AppCommon/"+prefabName, "Prefab");
		if (prefab != null) {
			menu = prefab.GetComponent<Type> ();
			if (menu == null) {
				menu = prefab.AddComponent<Type>();
			}
			if (anchor != null) {
				MyUtils.setRelationShip (anchor, prefab.transform, true);
			}
		}
		return menu;
	}

	public bool createSlotTicketMenu()
	{
		// Opens only while a treasure slot is shown and the player still holds a ticket.
		if (sType != MapSlotProbabilityManager.SlotType.Tresure) {
			return false;
		}

		//チケット使いすぎてたら開かない
		SaveManager.SugorokuData mb = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata;
		if (mb == null || !mb.data.Item.isHaveTicket ()) {
			return false;	//回数切れ　呼出側にはnullで返してもらう事も
		}

		GameObject prefab = MapResPath.instance.loadPrefab ("MapPopupSlotTicket", MapResPath.PrefabKind.UI);
		if (prefab == null) {
			return false;
		}
		MyUtils.setRelationShip (uiBaseParent.transform, prefab.transform, true);
		return true;
	}

	public void closeSlotTicketMenu()
	{
	}

	public bool createTresureSlotMenu(int slotId, int itemId, int baseId = -1)
	{
		closeSlotMenu ();
		// A nonzero slotId selects the MapSlotS prefab and is passed to the slot manager as its
		// flag; 0 selects MapSlot.
		bool flag = (slotId != 0);
		MapSlotManager.setSlotType (itemId, baseId, flag);
		GameObject prefab = null;
		if (flag) {
			prefab = MapResPath.instance.loadPrefab ("MapSlotS", MapResPath.PrefabKind.UI);
		} else {
			prefab = MapResPath.instance.loadPrefab ("MapSlot", MapResPath.PrefabKind.UI);
		}
		// On a failed load sType stays None, because closeSlotMenu has already reset it.
		if (prefab == null) {
			return false;
		}
		MyUtils.setRelationShip (slotBaseParent.transform, prefab.transform, true);
		sType = MapSlotProbabilityManager.SlotType.Tresure;

		return true;
	}

	public bool createJPSlotMenu(MapJPSlotManager.JPSlotType _type, int itemId, int baseId = -1)
	{
		closeSlotMenu();
		MapJPSlotManager.setSlotType (_type, itemId, baseId);
		GameObject prefab = null;
		// The GJP type loads MapJPSlot; any other type loads MapExJPSlot.
		if (_type == MapJPSlotManager.JPSlotType.GJP) {
			prefab = MapResPath.instance.loadPrefab ("MapJPSlot", MapResPath.PrefabKind.UI);
		} else {
			prefab = MapResPath.instance.loadPrefab ("MapExJPSlot", MapResPath.PrefabKind.UI);
		}
		if (prefab == null) {
			return false;
		}
		MyUtils.setRelationShip (slotBaseParent.transform, prefab.transform, true);
		sType = MapSlotProbabilityManager.SlotType.JackPot;
		return true;
	}

	public void closeSlotMenu()
	{
		if (sType == MapSlotProbabilityManager.SlotType.None) {
			return;
		}
		if (sType == MapSlotProbabilityManager.SlotType.JackPot) {
			SingletonMonoBehaviour<MapJPSlotManager>.Instance.close ();
		} else if (sType == MapSlotProbabilityManager.SlotType.Tresure) {
			SingletonMonoBehaviour<MapSlotManager>.Instance.close ();
		}
		// The probability manager is deleted for both slot kinds before sType is reset.
		MapSlotProbabilityManager.deleteInstance ();
		sType = MapSlotProbabilityManager.SlotType.None;
	}

	public GameObject getSlotObject()
	{
		if (sType == MapSlotProbabilityManager.SlotType.None) {
			return null;
		}
		if (sType == MapSlotProbabilityManager.SlotType.JackPot) {
			return ((SingletonMonoBehaviour<MapJPSlotManager>.Instance).transform).gameObject;
		} else if (sType == MapSlotProbabilityManager.SlotType.Tresure) {
			return ((SingletonMonoBehaviour<MapSlotManager>.Instance).transform).gameObject;
		}
		return null;
	}

	public void destroySlotObject()
	{
		// Unlike closeSlotMenu, this destroys the slot's game object without calling its manager's
		// close.
		GameObject.Destroy (getSlotObject());
		MapSlotProbabilityManager.deleteInstance ();
		sType = MapSlotProbabilityManager.SlotType.None;
	}
}
