/*
 * Keeps a BoxCollider on this object to serve as a scroll view's drag area. Every frame Update
 * sets the collider centre to the negated sum of this object's and its parent's local positions,
 * plus a stored offset. This keeps the area fixed while those positions move during scrolling. The
 * setArea methods set the stored offset and the size.
 */
using UnityEngine;

public class ScrollViewDrag : MonoBehaviour
{
	///========================================================================
	/// このクラスはメモ書き程度 
	/// Scrollの形をした枠組み
	///
	///========================================================================
	
	///========================================================================
	/// こちらのクラスでの保有変数
	/// 
	///========================================================================
	private GameObject thisObject;
	public GameObject ThisObject	{get { if(thisObject==null){thisObject=this.gameObject;}		return thisObject;}}
	private Transform thisTrans;
	public Transform ThisTrans		{get { if(thisTrans==null){thisTrans=this.transform;}		return thisTrans;}}
	private BoxCollider thisCollider;
	/// <summary>
	/// Uses the existing BoxCollider, or adds one the first time it is accessed.
	/// </summary>
	public BoxCollider ThisCollider {get { if(thisCollider==null)
	{
		thisCollider=ThisObject.GetComponent<BoxCollider>();
		if(thisCollider==null){thisCollider=ThisObject.AddComponent<BoxCollider>();}
		}	return thisCollider;}}



	///========================================================================
	/// 機能用変数
	/// 
	///========================================================================
	private Transform parentTrans;
	float offsetX;
	float offsetY;
	///========================================================================
	
	///========================================================================
	/// Awake
	/// 
	///========================================================================
	private void Awake()
	{
		// The parent is captured once here, so a later reparent is not followed.
		parentTrans = ThisTrans.parent;
	}

	///========================================================================
	/// Update
	///========================================================================
	private void Update()
	{
		// 取りあえず中心点を変更できるようにする
		if(parentTrans!=null)
		{
			Vector3 center = ThisCollider.center;
			// Example: parent x=-120, this x=20, offset 5 gives centre x = -(-120+20)+5 = 105.
			center.x = -(parentTrans.localPosition.x + ThisTrans.localPosition.x) + offsetX;
			center.y = -(parentTrans.localPosition.y + ThisTrans.localPosition.y) + offsetY;
			ThisCollider.center = center;
		}
	}

	public void setAreaOffset(float x, float y)
	{
		// This sets the centre immediately, but when a parent exists Update rewrites it every
		// frame using the stored offset.
		ThisCollider.center = new Vector3(x, y, 0f);
		
		offsetX = x;
		offsetY = y;
	}
	public void setAreaSize(float w, float h)
	{
		ThisCollider.size = new Vector3(w, h, 0f);
	}
	public void setArea(Vector4 region)
	{
		// x,y are used as the offset and z,w as the size, the same layout as the panel's
		// baseClipRegion.
		setAreaOffset(region.x, region.y);
		setAreaSize(region.z, region.w);
	}
}
