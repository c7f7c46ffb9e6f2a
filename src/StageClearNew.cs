/*
 * Zooms a sprite in: Every turns Util.sin of the move's value into alpha n and scale 1 + 2(1 − n),
 * so n 0 gives scale 3 and n 1 gives scale 1.
 */
using UnityEngine;

public class StageClearNew : MonoBehaviour
{
	private ResultStageMove move;
	private UISprite sprt;

	private void Every()
	{
		float n = SingletonMonoBehaviour<Util>.Instance.sin(move.sin);
		float Ten = 1 + 2 * (1-n);
		transform.localScale = new Vector3(Ten, Ten, Ten);
		sprt.alpha = n;
	}

	void Start ()
	{
		move = this.gameObject.GetComponent<ResultStageMove>();
		sprt = this.gameObject.GetComponent<UISprite>();
		Every();
	}

	public bool Run()
	{
		bool ret = move.Run(10, 90);
		Every();
		return ret;
	}
	
	void Update ()
	{
	}
}
