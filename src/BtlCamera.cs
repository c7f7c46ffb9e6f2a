/*
 * Moves this object's local z to -980 on start, keeping x and y.
 */
using UnityEngine;

public class BtlCamera : MonoBehaviour
{
	void Start ()
	{
		gameObject.transform.localPosition = new Vector3(
			gameObject.transform.localPosition.x,
			gameObject.transform.localPosition.y,
			-980.0f);
	}
}
