/*
 * Lazily creates one manager that finds the GameObject named MainCamera, gives it a MapCamera if
 * it has none, resets its rotation and sets its default distance. Callers reach the camera through
 * getCamera, which accepts only id value 0, and through zoomMainCamera, which keeps the distance
 * within the camera's minimum and maximum. deleteInstance drops the references so the next
 * getInstance searches again.
 */
using UnityEngine;

public class MapCameraManager {
#region singleton
	private static MapCameraManager instance = null;
	public static MapCameraManager getInstance () {
		if (instance == null) {
			instance = new MapCameraManager();
			instance.init();
		}
		
		return instance;
	}
	// dispose static instance
	public static void deleteInstance(){
		if(instance != null){
			instance.cleanUp(true);
			instance = null;
		}
	}
#endregion singleton
	
	public const float defMainCameraDistance = 1f;	//mainカメラのルートからの距離 (3段階もないので とりあえずデフォルト最大距離)
	
	private MapCamera[] mapCamera;
	
	private Vector3 defMainCameraRotate = new Vector3(0, 0, 0);
	
	public static Vector3 defCharaFocusOffset = new Vector3(0, -1.5f, 0);
	
	private void init(){
		string[] cameraPath = new string[]{"MainCamera"};
		int num = 1;
		
		mapCamera = new MapCamera[num];
		for (int i = 0; i < num ; i++) {
			GameObject obj = GameObject.Find(cameraPath[i]);
			if (obj != null) {
				mapCamera[i] = obj.GetComponent<MapCamera>();
				// The component is added when missing, so any object with this name becomes a map
				// camera.
				if (mapCamera[i] == null){
					mapCamera[i] = obj.AddComponent<MapCamera>();
				}
			} else {
				Debug.Log("Error!!: Not Exist " + cameraPath[i]);
			}
		}
		
		// The main camera is only set up if the MainCamera object was found.
		MapCamera main = mapCamera[0];
		if (main != null) {
			main.setRotate(defMainCameraRotate);
			// No target is set yet, so this only moves the camera from its starting distance by
			// the difference to 1.
			main.setTargetDistance(defMainCameraDistance);
		}
	}
	
	private void cleanUp(bool fDelete = false){
		if(mapCamera != null){
			int num = 1;
			
			if (fDelete) {
				for(int i = num-1; i >= 0; i--){
					mapCamera[i] = null;
				}
				mapCamera = null;
			} else {
				for (int i = num-1; i >= 0 ; i--) {
					mapCamera[i].resetAll();
				}
			}
		}
	}
	
	public void zoomMainCamera(float distance)
	{
		// 距離調整（最大最小制御もあり）
		MapCamera main = getCamera (MapDefine.MapCameraId.MapMain);
		if (main == null) {
			return;
		}
		
		float target_distance = main.getTargetDistance();
		// Example: a current distance of 1.2 plus 0.2 gives 1.4, capped at the 1.3 maximum; 1.0
		// minus 0.5 is raised back to 1.0.
		float move_distance = (target_distance + distance);
		if(move_distance > main.maxMainCameraDistance){
			move_distance = main.maxMainCameraDistance;
		} else if(move_distance < main.minMainCameraDistance){
			move_distance = main.minMainCameraDistance;
		}
		main.setTargetDistance(move_distance);
	}
	
	public MapCamera getCamera(MapDefine.MapCameraId _id){
		if (mapCamera == null) {
			return null;
		}
		
		// The array holds one camera, so only id value 0 maps to an entry, and that entry is null
		// if MainCamera was not found.
		if ((int)_id >= 0 && (int)_id < 1) {
			return mapCamera[(int)_id];
		}
		
		return null;
	}
}
