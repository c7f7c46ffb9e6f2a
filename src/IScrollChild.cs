/*
 * An abstract base for scroll-content components that stores its GameObject and Transform in
 * Awake; a subclass overriding Awake must call base.Awake to keep those fields set.
 */
using UnityEngine;

public abstract class IScrollChild : MonoBehaviour
{
	
	protected GameObject thisObject;
	protected Transform thisTrans;
	
	///========================================================================
	/// <summary>
	/// Awake
	/// </summary>
	protected virtual void Awake()
	{
		thisObject = gameObject;
		thisTrans = thisObject.transform;
	}
	
}
