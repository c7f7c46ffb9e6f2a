/*
 * Moves its GameObject's local position along a queue of waypoints with iTween. startAutoMove
 * appends points to destinationList and, if no path is running, tweens toward the head. At each
 * arrival iTween calls onCompleteMove on this object, which drops the head and starts the next
 * leg, so the head is always the current target. fMove marks a running path and fPause a paused
 * tween, and onEndAutoMove stops the tween and empties the queue. Position and scale access is
 * virtual so subclasses can reroute or limit it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapAutoMove : MonoBehaviour {
	
	protected float moveDistinationSpeed;
	protected bool fMove = false;
	protected bool fPause = false;
	protected List<Vector3> destinationList = new List<Vector3>();

	/// <summary>
	/// 座標取得
	/// </summary>
	public virtual Vector3 getPosition()
	{
		return gameObject.transform.localPosition;
	}
	
	/// <summary>
	/// 座標設定
	/// </summary>
	public virtual void setPosition(Vector3 position)
	{
		gameObject.transform.localPosition = position;
	}
	
	/// <summary>
	/// 座標移動
	/// </summary>
	public virtual void movePosition(float x, float y, float z)
	{
		gameObject.transform.localPosition = gameObject.transform.localPosition + new Vector3(x, y, z);
	}
	
	/// <summary>
	/// 表示スケール取得
	/// </summary>
	public virtual float getScale()
	{
		return gameObject.transform.localScale.x;
	}
	
	/// <summary>
	/// 表示スケール設定
	/// </summary>
	public virtual void setScale(float scale)
	{
		gameObject.transform.localScale = new Vector3(scale, scale, scale);
	}
	
	/// <summary>
	/// 表示スケール移動
	/// </summary>
	public virtual void moveScale(float scale)
	{
		gameObject.transform.localScale = gameObject.transform.localScale + new Vector3(scale, scale, scale);
	}
	
	public virtual void Update () {
	}
	
	public virtual bool isAuto()
	{
		// A paused path still counts as automatic, so a caller waiting for isAuto to turn false
		// also waits out a pause.
		return (fMove || fPause);
	}
	
	public bool isPause()
	{
		return fPause; 
	}
	
	public void pauseAuto()
	{
		fPause = true;
		iTween.Pause(gameObject);
	}
	
	public void restartAuto()
	{
		fPause = false;
		iTween.Resume(gameObject);
	}
	
	public virtual void cancelAuto()
	{
		// Clears the queue and stops the tween, then drops the pause flag so isAuto turns false.
		onEndAutoMove();
		fPause = false;
	}
	
	/// <summary>
	/// 移動開始
	/// </summary>
	public virtual void onStartMove()
	{
		if (destinationList == null || destinationList.Count <= 0) {
			return;
		}
		Vector3 destination = destinationList[0];
		// Each leg runs at a constant speed rather than over a fixed duration, and onUpdateMove
		// receives this leg's destination on every tween step.
		iTween.MoveTo(gameObject, iTween.Hash("x", destination.x, 
											  "y", destination.y, 
											  "z", destination.z,
											  "islocal", true,
											  "oncomplete", "onCompleteMove",
											  "oncompletetarget", gameObject,
											  "onupdate", "onUpdateMove",
											  "onupdateparams", destinationList[0],
											  "easetype", iTween.EaseType.linear,
											  "speed", moveDistinationSpeed
											  ));
	}
	
	/// <summary>
	/// 移動完了
	/// </summary>
	public virtual void onCompleteMove()
	{
		// After the last waypoint the queue is empty, so the onStartMove call below returns
		// without starting a tween.
		destinationList.RemoveAt(0);
		if (destinationList.Count <= 0) {
			//完了
			onEndAutoMove();
		}
		onStartMove();
	}
	
	public virtual void onUpdateMove(Vector3 destination)
	{
	}
	
	/// <summary>
	/// オート移動
	/// </summary>
	public virtual void startAutoMove(Vector3[] destination, float speed = 1.0f)
	{
		// 先に処理残っていた場合、末尾に追加
		
		if (destination != null) {
			// A speed of 0 skips the queue and jumps straight to the last point.
			if (speed == 0f) {
				setPosition(destination[destination.Length-1]);
				return;
			}
			
			// Points are appended even while a path runs, and the running chain reaches them
			// through onCompleteMove; that is why a new tween starts only when fMove is false. The
			// speed set here applies to legs started after this call.
			for (int i = 0; i < destination.Length; i++) {
				destinationList.Add(destination[i]);
			}
			if (speed != 0f) {
				moveDistinationSpeed = speed;
			} else {
				moveDistinationSpeed = 1f;
			}
			
			if (fMove == false) {
				onStartMove();
				fMove = true;
			}
		}
	}

	public void onEndAutoMove()
	{
		//パス移動完了
		iTween.Stop(gameObject, "move");
		destinationList.Clear();	
		fMove = false;		// パス移動完了
	}

	public virtual void Kill()
	{
		Destroy(gameObject);
	}
}
