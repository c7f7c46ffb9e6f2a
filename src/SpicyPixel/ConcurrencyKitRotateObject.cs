using UnityEngine;

namespace SpicyPixel {
public class ConcurrencyKitRotateObject : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// Scaled by frame time so the spin rate is independent of frame rate.
		transform.RotateAround(Vector3.up, -2.0f * Time.deltaTime);
	}
}
}
