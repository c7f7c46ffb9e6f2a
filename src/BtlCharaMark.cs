using UnityEngine;

/// <summary>
/// Attached to a scene object; it has no behaviour of its own.
/// </summary>
public class BtlCharaMark : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
