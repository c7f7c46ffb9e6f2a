using UnityEngine;
/// <summary>
/// パーティクルを表示するタイプの継承元
/// </summary>
public abstract class SklParticleBase : BtlSklEffect {
	/// <summary>
	/// パーティクルのインスタンス
	/// </summary>
	private GameObject particleobj;
	/// <summary>
	/// パーティクルシステムのインスタンス
	/// </summary>
	protected ParticleSystem ps;
	/// <summary>
	/// 継承先でパーティクルを生成するメソッド
	/// </summary>
	/// <returns>生成したobj</returns>
	protected abstract GameObject Create();

	/// <summary>
	/// Awake関数
	/// 継承したいならbaseしてくだされ
	/// </summary>
	public override void Awake(){
		base.Awake();
		// Create() runs inside Awake, so subclasses cannot rely on anything set up after Awake.
		particleobj = this.Create();
		ps = particleobj.GetComponent<ParticleSystem>();
	}

	/// <summary>
	/// Update関数
	/// 使っても使わなくてもbaseしてくだされ
	/// </summary>
	public override void Update(){
		base.Update();
	}

	/// <summary>
	/// パーティクル終了判定
	/// </summary>
	/// <value>The is finish.</value>
	public override bool IsFinish{
		get{
			return ps.isPlaying;
		}
	}

	/// <summary>
	/// パーティクルを破棄する
	/// </summary>
	public override void Destroy(){
		// The particle came from Create() as a separate object, so it is destroyed alongside this
		// one.
		Destroy(gameObject);
		Destroy(particleobj);
	}
}
