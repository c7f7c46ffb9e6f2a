using UnityEngine;

public class BtlWinManager : MonoBehaviour {

	/// <summary>
	/// 敵が消えるときに砕けるやつ
	/// </summary>
	private GameObject EnemyBreak;
	/// <summary>
	/// その中にある光の奴だ
	/// </summary>

	ParticleSystem HIKARI2;
	ParticleSystem HIKARI2Sub;

	/// <summary>
	/// 戦い終了時のイベント
	/// </summary>
	BtlWinObj btlwinobj;
	WinEffect winEffect;

	SpriteRenderer EnemyImg;
	int step;
	float waitTime;

	/// <summary>
	/// 画像が砕け散る演出の準備
	/// </summary>
	public void Init()
	{
		EnemyBreak = (GameObject)Instantiate(Resources.Load("prefab/btl/EnemyBreak"));
		// Parented under Enemy so the break effect follows it; the scale is reset after parenting.
		EnemyBreak.transform.parent = GameObject.Find("Enemy").transform;
		EnemyBreak.transform.localScale = new Vector3(1f,1f,1f);

		HIKARI2    = EnemyBreak.transform.FindChild("HIKARI2").GetComponent<ParticleSystem>();
		HIKARI2Sub = EnemyBreak.transform.FindChild("HIKARI2").transform.FindChild("HIKARI2Sub").GetComponent<ParticleSystem>();

		EnemyImg = GameObject.Find("EnemyImg").GetComponent<SpriteRenderer>();
		winEffect = WinEffect.createInstance();
		// Init must run before Run(), which reads the objects set up here.
		step = 0;
	}

	/// <summary>
	///フェーズで分けとります、敵の色を少しずつ変え、演出終了後リザルトを表示していきます
	/// </summary>
	/// <returns><c>true</c>, if was runed, <c>false</c> otherwise.</returns>
	public bool Run()
	{
		
		
		// Called once per frame by the owner. Returns true only after step 2 is reached.
		switch(step)
		{
		case 0:
			int rc = 0;
			// Fades 0.01 per call, so it depends on frame count: about 100 calls from full
			// opacity.
			float a = EnemyImg.color.a - 0.01f;

			// Once both particle systems stop, alpha is forced to 0, so both counters tick in the
			// same call.
			if(!HIKARI2Sub.isPlaying && !HIKARI2.isPlaying)  //パーティクルの表示が終わったら進む
			{
				rc ++;
				a = 0;
			}
			
			EnemyImg.color = new Color(EnemyImg.color.r,EnemyImg.color.g,EnemyImg.color.b,a);
			
			if(EnemyImg.color.a <= 0f)     //敵の表示が消えたら進む
			{
				EnemyImg.color = new Color(EnemyImg.color.r,EnemyImg.color.g,EnemyImg.color.b,0f);
				rc ++;
			}
			
			// Fading out alone gives rc 1. The win effect starts only after both particle systems
			// have stopped.
			if(rc >= 2)     
			{
				winEffect.Play();
				SoundPlayer.stopBGM();
				
				step ++;
			}
			
			break;
		
		case 1:
			//winEffectの演出情報で進むか戻るか決める
			if(winEffect.GetPhase() == "end")
			{
				 step ++;
			}
			break;
		default:
			// From step 2 on, every call returns true.
			return true;
		}
		
		return false;
	}
	/// <summary>
	/// バトル終了時に呼ぶと、ポコポコウィンドウを全て消します
	/// </summary>
	public void Exit()
	{
		winEffect.Exit();
	}
	/// <summary>
	/// ステップを返します、ステップ１だと演出フェーズ終了からリザルト表示へ移ってる途中です
	/// </summary>
	/// <returns>The step.</returns>
	public int GetStep(){
		return step;
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
