/*
 * Loads the bonus stage entry prefab, attaches it under the scene's UI Root and returns its
 * component.
 */
using UnityEngine;

public class BonusStageEntry : MonoBehaviour
{
	public BonusStageEntry()
	{
	}

	// Use this for initialization
	void Awake()
	{
	
	}
	void Start()
	{
	
	}

	// Update is called once per frame
	void Update()
	{
	
	}

	public static BonusStageEntry createInstance()
	{
		// Returns null when the prefab cannot be loaded.
		GameObject go = MyUtils.loadResourcePrefab("Map/EffBonus/BonusStageEntry", "Prefab");
		if (go == null)
		{
			return null;
		}

		go.transform.parent = GameObject.Find("UI Root").transform;
		// Setting the parent keeps the world scale, so local scale is reset to one.
		go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		return go.GetComponent<BonusStageEntry>();
	}
}
