/*
 * Deactivates its own game object as soon as Start runs.
 */
using UnityEngine;

public class EventMagni : MonoBehaviour {

	[SerializeField]
	private UILabel lblMagni;

	[SerializeField]
	private UILabel lblTime;

	// Use this for initialization
	void Start () {
		this.gameObject.SetActive (false);
	}
}
