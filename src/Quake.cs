/*
 * Shakes its object by random offsets. Each Run call advances a small state machine that moves the
 * object by up to Move on each axis, holds it for Wait calls, restores the position, and repeats
 * this Cnt times. Run then returns true and puts the object back at the position captured in
 * Awake.
 */
using UnityEngine;

//揺れるエフェクト
public class Quake : MonoBehaviour
{
	public Vector2 Move = new Vector2(2,2);		//揺れる幅
	public int Cnt = 4;							//揺れる回数
	public int Wait = 1;						//次に動作が移るまでの間
	bool Attach = true;							//アタッチされているかどうか
	int istep;									//ステップ
	Vector3 BasePosition;				//初期フレーム位置
	Vector2 ResultMove = Vector2.zero;	//処理で座標を動かしている量を保存
	Vector3 pos;
	int QuakeCnt = 0;
	int QuakeWait = 0;

	void Awake()
	{
		//初期化する前に表示位置を記憶しておく
		pos = this.gameObject.transform.localPosition;
	}


	//初期化
	public void Init(){
		//座標を戻す
		transform.localPosition = pos;
		
		istep = 0;
		ResultMove = Vector2.zero;

		//揺れ回数を設定
		QuakeCnt = 0;
		QuakeWait = 0;
	}

	// Use this for initialization
	void Start()
	{
		Init();
	}
	
	//動作させる
	void QuakeApply()
	{
		//揺れ幅をランダム指定
		ResultMove = new Vector2(Random.Range(-Move.x,Move.x),Random.Range(-Move.y,Move.y));
		if(Attach){
			// The position before each offset is saved so that step 1 can undo exactly that
			// offset.
			BasePosition = this.gameObject.transform.localPosition;
			this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x+ResultMove.x,
			                                                      this.gameObject.transform.localPosition.y+ResultMove.y,
			                                                      this.gameObject.transform.localPosition.z);
		}
	}
	
	//結果。終わったらtrueを返す
	public bool Run(){
		switch(istep){
		case 0:
			QuakeApply();
			++istep;
			break;
			
		case 1:
			// With Wait 1 and Cnt 4, each shake takes two calls, so the state machine leaves step
			// 1 after eight calls and the ninth call returns true.
			if(++QuakeWait>=Wait){
				QuakeWait=0;
				//座標を戻す
				if(Attach){
					this.gameObject.transform.localPosition = BasePosition;
				}
				//揺れ回数に達したら終了、足りていなければ繰り返す
				if(++QuakeCnt>=Cnt){
					QuakeCnt = 0;
					ResultMove = Vector2.zero;
					++istep;
				}
				else {
					istep = 0;
				}
			}
			break;
			
		default:
			// Run keeps returning true on every later call until Init resets istep.
			transform.localPosition = pos;
			return true;
		}
		return false;
	}
	
}
