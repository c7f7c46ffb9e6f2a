/*
 * Pops a point label up, holds it, then fades it out, as a small state machine. Each step is a
 * FunctionExecPointUp that returns the step for the next frame, and Update stores that return
 * value, so returning null ends playback and makes isPlay false. play resets position, scale,
 * alpha and depth and starts at execAppear; the single instance comes from a prefab, and delete
 * destroys it.
 */
using UnityEngine;

/// <summary>
/// ステータス上昇効果時のポイント表示
/// </summary>
public class SpEffSkillEffectPointUp : MonoBehaviour
{
	// 定数
	private const float MINUS_POSITION = -60.0f;
	private const float POPUP_POSITION = 30.0f;
	private const float POPUP_DISTANCE = 90.0f;
	private const float POPDOWN_DISTANCE = 30.0f;

	//シングルトン宣言
	private static SpEffSkillEffectPointUp instance = null;
	public	static SpEffSkillEffectPointUp Instance
	{ get { return createInstance(); } }

	// インスタンス生成
	private static SpEffSkillEffectPointUp createInstance()
	{
		if(instance == null) {
			// プレハブからコンポーネントを取得
			GameObject prefab = MyUtils.loadResourcePrefab("MapBtlCommon/SpecialEffectSkill/SpEffSkillEffectPointUp", "Prefab");
			if(prefab != null)
				instance = prefab.GetComponent<SpEffSkillEffectPointUp>();
		}
		return instance;
	}

	// インスタンス削除
	public static void delete()
	{
		if(instance != null) {
			Destroy(instance.gameObject);
			instance = null;
		}
	}



	//プライベート変数
	private FunctionExecPointUp	funcExec;
	private Transform			trans;
	private UILabel				label;
	private float				playTime;
	private Vector3				basePosition;



	/** 初期化 */
	private void Awake()
	{
		trans = gameObject.transform;
		label = gameObject.GetComponentInChildren<UILabel>();
		funcExec = null;
	}
	/** 初期化 */
	private void Start()
	{
		// Stays hidden until play sets a step.
		if(funcExec==null){
			gameObject.SetActive(false);
		}
	}
	/** オブジェクトが削除される時に行われる処理 */
	private void OnDestroy()
	{
		if(instance == this)
			instance = null;
	}
	/** 常時 */
	private void Update()
	{
		if(funcExec!=null){
			funcExec = funcExec();
		}
	}



	public void play(Transform parent, Vector3 position, int depth)
	{
		gameObject.SetActive(true);

		basePosition = position;
		MyUtils.setRelationShip(parent, trans);
		// Offsets the start upward by 60, since MINUS_POSITION is negative and is subtracted.
		trans.localPosition = basePosition - new Vector3(0.0f, MINUS_POSITION, 0.0f);
		trans.localScale = Vector3.zero;
		if(label != null) {
			label.alpha = 1.0f;
			label.depth = depth;
		}
		playTime = 0;
		funcExec = execAppear;
	}

	/** 再生中かどうか */
	public bool isPlay()
	{
		return (funcExec != null);
	}
	/** サイズを大きくしていく演出 */
	private FunctionExecPointUp execAppear(){
		float appearTimeScale	= 0.3f;
		float appearTimeDistance= 0.4f;
		float appearTimeWait	= 0.2f;
		playTime += Time.deltaTime;
		// At 0.6 s the pose snaps to base position and full size before moving on to execWait.
		if(playTime >= appearTimeDistance + appearTimeWait)
		{
			trans.localPosition = basePosition;
			trans.localScale = Vector3.one;
			playTime = 0;
			return execWait;
		}
		if(playTime < appearTimeScale)
		{
			// サイズを変える
			float scale = (playTime / appearTimeScale);
			trans.localScale = new Vector3(scale, scale, scale);
		} else {
			// サイズを固定
			trans.localScale = Vector3.one;
		}

		if(playTime < appearTimeDistance)
		{
			// 位置を変える
			float posY = POPUP_DISTANCE * (playTime / appearTimeDistance);
			trans.localPosition = basePosition + new Vector3(0.0f, MINUS_POSITION + posY, 0.0f);
		} else {
			// 位置を下げる
			float posY = POPUP_POSITION * (1 - ((playTime - appearTimeDistance) / appearTimeWait));
			trans.localPosition = basePosition + new Vector3(0.0f, posY, 0.0f);
		}

		return execAppear;
	}
	/** 待機 */
	private FunctionExecPointUp execWait(){
		playTime +=Time.deltaTime;
		// Holds for 0.5 s.
		if(playTime <0.5f)
		{
			return execWait;
		}
		else
		{
			playTime =0;
			return execDisAppear;
		}
	}
	/** 消えていく演出 */
	private FunctionExecPointUp execDisAppear(){
		float disappearTime		= 0.3f;
		playTime += Time.deltaTime;
		// Ratio of the 0.3 s fade, clamped to 1; alpha follows 1 - ratio.
		float related_ = playTime / disappearTime;
		if(related_ > 1.0f)
			related_ = 1.0f;
		if(label != null) {
			label.alpha = 1.0f - related_;
		}
		if(related_>=1.0f)
		{
			gameObject.SetActive(false);
			playTime = 0;
			return null;
		}
		else
		{
			// Each frame adds 10 × ratio to y, so the drift speeds up as the label fades.
			trans.localPosition += new Vector3(0.0f, 10.0f*related_, 0.0f);
			return execDisAppear;
		}
	}



	//*********************************************************************
	//デリゲート定義
	//*********************************************************************

	private delegate FunctionExecPointUp FunctionExecPointUp();
}
