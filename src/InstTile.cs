/*
 * Plays a one-time intro after Run: the tile sprite fades in, then the world label and then the
 * stage label move in while their alpha follows a sine value, with pauses between steps.
 */
using UnityEngine;
using System.Collections;

public class InstTile : MonoBehaviour {
	private SprtObj	Tile;
	private	LabelObj World;
	private	LabelObj Stage;
	private	bool 	RunFlg	= false;
	// Use this for initialization
	void Start () {
		Tile	= new SprtObj(GameObject.Find("InstTile"));
		World	= new LabelObj(GameObject.Find("InstWorld"));
		Stage	= new LabelObj(GameObject.Find("InstStage"));
	}
	
	private IEnumerator	up(){
		yield return	new WaitForSeconds(0.5f);
		while(Tile.sprt.alpha <= 1f){
			Tile.sprt.alpha += 0.1f;
			yield return null;
		}
		yield return	new WaitForSeconds(0.5f);
		while(! World.IsFinish()){
			World.Move(9);
			World.label.alpha = Util.Instance.sin(World.sin);
			yield return null;
		}
		yield return	new WaitForSeconds(0.5f);
		while(! Stage.IsFinish()){
			Stage.Move(9);
			Stage.label.alpha = Util.Instance.sin(Stage.sin);
			yield return null;
		}
		yield return	new WaitForSeconds(1f);
	}
	public void Run(){
		// RunFlg makes repeated Run calls start the sequence only once.
		if(!this.RunFlg){
			this.RunFlg	= true;
			StartCoroutine(up());
		}
	}
}
