/*
 * One row of the world list. WorldGrid creates it under the world grid and sets its id and name,
 * and Start shows the name. A click plays the cursor sound and sends this object to
 * AdvListManager, which reads worldId to open that world's episodes.
 */
using UnityEngine;

namespace Sugoroku.AdvList.Widget
{
	public class WorldListButton : MonoBehaviour {

		public int worldId;
		
		public string world = string.Empty;
		
		// Use this for initialization
		void Start () {
			UILabel worldLabel = gameObject.transform.Find("World").GetComponent<UILabel> ();
			worldLabel.text = world;
		}
	
		// Update is called once per frame
		void Update () {
		
		}
	
		void OnClick (){
			
			SoundPlayer.playSoundSE( SoundDefine.SE.SE_CURSOR, true );
			GameObject.Find("AdvListManager").SendMessage("OnWorldListButtonClicked",gameObject);
		}
	
		public static GameObject createInstance()
		{
			GameObject returnObj = MyUtils.loadResourcePrefab("AdvList/WorldListButton","Prefab");
			returnObj.transform.parent = GameObject.Find("UI Root/WorldList/World Scroll View/World Grid").transform;
			returnObj.transform.localScale = new Vector3(1f,1f,1f);
			return returnObj;
		}
	}
}
