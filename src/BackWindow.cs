/*
 * Fades and slides a result window in: each frame, Util.sin of the ResultStageMove's sin value
 * sets the widget alpha and an x offset, while Run steps the move until it finishes.
 */
using UnityEngine;

public class BackWindow : MonoBehaviour
{
	protected int step = 0;
	protected ResultStageMove move;

	protected void Start ()
	{
		move = this.gameObject.GetComponent<ResultStageMove>();
	}
	
	protected void Update ()
	{
		float n = SingletonMonoBehaviour<Util>.Instance.sin(move.sin);
		this.gameObject.GetComponent<UIWidget>().alpha = n;
		// An n of 1 puts the window at x 0, and an n of 0 puts it 20 units to the right.
		this.gameObject.transform.localPosition = new Vector3(0 + (20-20*n), this.gameObject.transform.localPosition.y, this.gameObject.transform.localPosition.z);
	}

	public virtual bool Run()
	{
		switch (step) {
		case 0:
			if(move.Run(10,90)) {
				step ++;
			}
			break;
		case 1:
			step ++;
			return false;
		default :
			return true;
		}
		return false;
	}
}
