/*
 * Fits a BoxCollider to a UIGrid's row count and repositions this object, once at Start.
 */
using UnityEngine;

public class UIGridAutoSize : MonoBehaviour {

	public UIGrid Grid;

	public float offset;

	public void Set()
	{
		if( Grid == null )
		{
			return;
		}
		int amount = this.Grid.transform.childCount;
		float maxLineAmount = Grid.maxPerLine;
		if( maxLineAmount <= 0 )maxLineAmount = 1;
		// Rows round up: 7 children at 3 per line give 3 rows.
		float height = Mathf.Ceil( (float)amount / maxLineAmount ) * Grid.cellHeight;
		BoxCollider collider = this.gameObject.GetComponent<BoxCollider>();
		collider.size = new Vector3( collider.size.x, height, collider.size.z );

		// Keeps the collider's top edge at 480 minus offset.
		this.transform.localPosition = new Vector3( this.transform.localPosition.x , 480f - height / 2f - offset, this.transform.localPosition.z );
	}


	void Start () {
		Set();
	}

}
