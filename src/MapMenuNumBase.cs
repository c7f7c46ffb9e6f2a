/*
 * Base for number displays: Start builds the MapImageNumber under this object at the set depth and
 * shows initValue with effects forced off. Afterwards setValue writes a number directly, while
 * updateValue goes through the number's update animation.
 */
using UnityEngine;

public class MapMenuNumBase : MonoBehaviour {

	[SerializeField]
	protected MapImageNumber	viewNumber = null;

	[SerializeField]
	protected int	depth = 0;

	[SerializeField]
	protected int initValue=0;

	protected virtual void Start()
	{
		// Start has no null check, so viewNumber has to be assigned in the inspector; setValue and
		// updateValue skip silently when it is missing.
		viewNumber.initialize( this.gameObject, depth, -1 );
		viewNumber.setValue( initValue, true );
	}

	// 数値を直で設定
	public void setValue( int val, bool fForcedEffectOff = false )
	{
		if ( viewNumber != null ) viewNumber.setValue( val, fForcedEffectOff );
	}

	// アニメを挟んで、数値を更新
	public void updateValue( int val )
	{
		if ( viewNumber != null ) viewNumber.updateValue( val );
	}

}
