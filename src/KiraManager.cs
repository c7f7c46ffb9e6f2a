/*
 * Drives the sparkle effect. KiraStart starts a coroutine that, every 0.1 s while isPause is
 * false, spawns star and streak prefabs in pairs. Run reports whether the effect has lasted past
 * its interval, and Destroy removes the manager's object.
 */
using UnityEngine;
using System.Collections;

public class KiraManager : MonoBehaviour {

	private bool IsFinish;			// 終わったかどうか
	private bool IsSelfFinish;			// 自分がもう終わっていいよ
	//オブジェクト再生中であるか
	public bool  isPause { get; set; }


	/// <summary>
	/// 再生中(適当に長いと演出がネチネチして鬼テンポ悪い）
	/// </summary>
	private IEnumerator Playing(float interval = 1.0f){
		float time = 0;
		while(true){
			if(!isPause){
				// Lerp clamps time/interval to the 0 to 1 range, so each tick spawns 1 pair at
				// first and rises to 5 pairs once time reaches the interval.
				int val = (int) Mathf.Lerp(0,4,time/interval);
				for(int i = 0; i < (1 + val); ++i){
					GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Gac/GacAnim/KiraHoshi"));
					obj.GetComponent<KiraHoshi>().MakeAndRun();
					GameObject obj2 = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Gac/GacAnim/KiraLine"));
					obj2.GetComponent<KiraLine>().MakeAndRun();
				}

				time += Time.deltaTime;
				if(time > interval){
					// Spawning continues after this flag is set; the coroutine only stops when
					// this object is destroyed.
					IsSelfFinish = true;
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
	}


	// Use this for initialization
	void Start () {
		isPause = false;
	}
	
	public void KiraStart(){
		StartCoroutine(Playing(0.5f));
	}
	
	// 破棄
	public void Destroy(){
		Object.Destroy (this.gameObject);
	}
	
	public bool Run(){
		return IsSelfFinish;
	}
}
