/*
 * Declares an empty component whose only behavior comes from its SingletonMonoBehaviour base.
 */
using UnityEngine;

public class MapDebugMenu : SingletonMonoBehaviour<MapDebugMenu> {
	
	
}
