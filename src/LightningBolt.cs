/*
 * Draws a flickering bolt from this object to an enemy light. Init reads the roulette result,
 * finds the target at "FooterBase/<result + 1>/AttackLight", emits zigs particles once and keeps
 * their array. While drawing is on, Update spreads those particles along the current Bezier curve,
 * writes them back, moves the optional lights to the two ends, and then builds a new curve with
 * random control points. That redraw each frame is what makes the bolt flicker. Release clears the
 * particles and stops drawing. Init must run before drawing starts.
 */
using UnityEngine;

//=================================================
// アーク放電するかのような稲妻を再現する為に使うスクリプト
//=================================================
public class LightningBolt : MonoBehaviour
{
	//=================================================
	// メンバー変数
	//=================================================
	private Transform target;	// 座標取得リファレンス
	public Light startLight;	// 始点の光源
	public Light endLight;		// 終点の光源
	private Perlin noise;
	public int zigs = 100;		// 壱闘あたりの稲妻数
	public float speed = 1f;	// 稲妻の移動速度
	public float scale = 1f;	// フラクラルゆらぎ
	private float oneOverZigs;	// 個々の稲妻あたりの改め稲妻数？
	private Particle[] particles;	// ParticleSystem計算用
	
	// Drawフラグ
	private bool DrawFlag;

	// ベジエ曲線の保持しておく変数
	private Bezier myBezier;
	
	//=================================================
	// 関数
	//=================================================
	public void Init()
	{
		//プレイヤーのルーレット目を取得
		int num = GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().hitValue;

		//敵を選定
		target = GameObject.Find("FooterBase/"+(num + 1).ToString()+"/AttackLight").transform;

		//色々事前処理を行う
		oneOverZigs = 1.0f / (float)zigs;
		// Automatic emission is turned off so that the count stays at exactly the zigs particles
		// emitted by hand.
		particleEmitter.emit = false;		//光の出力を止めて置く
		particleEmitter.Emit(zigs);
		particles = particleEmitter.particles;

		// Drawを開始する
		DrawFlag = true;

		//ベジエ曲線作成
		SetBezier();
	}

	public void Release()
	{
		// DrawFlag is cleared as well, so Update stops writing particles.
		particleEmitter.ClearParticles();	//パーティクルの削除
		particleEmitter.emit = false;		//パーティクル出力を止める

		// Drawを止める
		DrawFlag = false;
	}
	
	void Start ()
	{
	}

	//================================
	// アップデート処理
	//================================
	// 稲妻作成
	void SetBezier()
	{
		//発生開始位置＝現在位置
		//コントロールポイントＡ＝原点からの距離(x,y,z)
		//コントロールポイントＢ＝原点からの距離(x,y,z)
		//終点＝敵位置
		myBezier = new Bezier (this.gameObject.transform.position,
		                            new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(0.05f, 0.2f), Random.Range(0.2f, -0.2f)),
		                            new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(0.05f, 0.2f), Random.Range(-0.2f, 0.2f)),
		                            target.position);
	}

	void Update ()
	{
		//描かないならリターン
		if(!DrawFlag)return;

		//一発の稲妻にかかわるベジエ曲線の動き
		for (int i = 0; i < particles.Length; i++)
		{
			// t runs from 0 up to (n-1)/n; with 100 particles the last one sits at t = 0.99, just
			// short of the target.
			float t = (float)i / (float)particles.Length;

			//位置を制御する
			Vector3 vec = myBezier.GetPointAtTime(t);
			particles[i].position = vec;

			//過渡期の設定
			particles[i].color = Color.white;
			// Each frame resets color and energy, so the particles stay drawn.
			particles[i].energy = 1.0f;
		}

		//ベジエの動きを稲妻に適用する
		particleEmitter.particles = particles;

		//稲妻に光源を設定する
		if (particleEmitter.particleCount >= 2)
		{
			if (startLight)
			{
				startLight.transform.position = particles[0].position;//左上の点
			}
			if (endLight)
			{
				endLight.transform.position = particles[particles.Length - 1].position;//右下の点
			}
		}

		//もっかい作る
		SetBezier ();
	}
}
