/*
 * Turns a horizontal drag over this object into a single deck scroll step. OnDragOver marks the
 * drag as active and stores the touch point in world space. OnDrag compares the current touch x
 * with that point mapped back to screen space and, past a threshold, starts MoveLeft or MoveRight.
 * Those coroutines ask the MainDeckMove on the object named "MainDeckManager" to scroll, then wait
 * frame by frame until its isMove flag clears, while isSwiped blocks further swipes.
 */
using UnityEngine;
using System.Collections;

public class DeckContainer : MonoBehaviour {

	Vector2 startPosition;
	bool isPressed;
	bool isDragged;
	bool isSwiped;

	void Start()
	{
	}

	void Update()
	{
	}
	void OnDragOver ()
	{
		Debug.Log ("DragOver --> " + gameObject.name);
		isDragged = true;

		// Only x and y are kept, and WorldToScreenPoint later receives startPosition widened back
		// to a Vector3 with z = 0.
		Vector3 pressPosition = (Vector3) UICamera.lastTouchPosition;
		Vector3 pressWorldPosition = UICamera.currentCamera.ScreenToWorldPoint (pressPosition);
		startPosition.x = pressWorldPosition.x;
		startPosition.y = pressWorldPosition.y;
	}
	
	void OnDragOut()
	{
		Debug.Log ("DragOut --> " + gameObject.name);
		isDragged = false;
	}

	void OnDrag(Vector2 delta)
	{
		Debug.Log ("Delta --> " + delta);
		if (isDragged && !isSwiped) {
			// Compares the current touch x with the stored origin mapped back to screen pixels. A
			// swipe fires past one twentieth of the screen width, e.g. 64 pixels on a 1280-wide screen.
			float distance = UICamera.lastTouchPosition.x - UICamera.currentCamera.WorldToScreenPoint (startPosition).x;
			
			Debug.Log ("Distance --> " + distance);
			// Screen.width / 20 is integer division, so a 1290-wide screen still gives a 64-pixel
			// threshold.
			if (distance > Screen.width / 20) {
				Debug.Log ("Move Right --> ");
				StartCoroutine (MoveRight (gameObject.transform.localPosition.x));
			} else if (distance < -(Screen.width / 20)) {
				Debug.Log (" <-- Move Left");
				StartCoroutine (MoveLeft (gameObject.transform.localPosition.x));
			}
		}

	}

	public IEnumerator MoveLeft(float startPositionX)
	{
		// Set before the scroll request so that OnDrag, which fires on every drag frame, cannot
		// start a second coroutine during the move.
		isSwiped = true;
		MainDeckMove deckMove = GameObject.Find ("MainDeckManager").GetComponent<MainDeckMove> ();
		deckMove.MapScrollPrev ();

		while (true) {
			// distance is only logged here; the loop ends solely when deckMove.isMove goes false,
			// which also allows swiping again.
			float distance = startPositionX - gameObject.transform.localPosition.x;
			Debug.Log ("Distance --> " + distance);

			if (!deckMove.isMove) {
				isSwiped = false;
				break;
			}
			yield return null;
		}
	}

	public IEnumerator MoveRight(float startPositionX)
	{
		isSwiped = true;
		MainDeckMove deckMove = GameObject.Find ("MainDeckManager").GetComponent<MainDeckMove> ();
		deckMove.MapScrollNext ();
		
		while (true) {
			float distance = startPositionX- gameObject.transform.localPosition.x;
			Debug.Log ("Distance --> " + distance);

			if (!deckMove.isMove) {
				isSwiped = false;
				break;
			}
			yield return null;
		}
	}
}
