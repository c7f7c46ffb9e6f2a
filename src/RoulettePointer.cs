/*
 * Drives the wheel pointer. Awake sizes its quad mesh and places it above the base widget.
 * startExec starts a swing that Update advances each frame, out to 45 degrees and back to zero,
 * after which clearExec stops it.
 */
using UnityEngine;


public class RoulettePointer : MonoBehaviour
{
	[SerializeField]
	private MapQuadMesh quadMesh;
	[SerializeField]
	private UIWidget rBaseWidget;
	[SerializeField]
	private float pointerSize = 1.0f;

	private Transform gObjTrans;


	//-- Play-Time Param. ----------------------------------------//
	private float execTime;
	private float addAngle;						// アタリ演出の回転速度.
	private float nowAngle;
	private bool  fClockWise;
	//------------------------------------------------------------//

	private const float ADD_ANGLE = 45.0f;



	void Awake()
	{
		gObjTrans = gameObject.transform;


		if (rBaseWidget == null) {
			return;
		}
		if (quadMesh == null) {
			return;
		}

		quadMesh.uv_start0 = new TextureRectUV(0, 512, 64, 200);
		quadMesh.initialize(gameObject);

        TextureRectUV uv = quadMesh.uv_start0;

		// Pointer size is the UV rectangle's size scaled by pointerSize and truncated to whole
		// units.
		float w = (float)(uv.getWidth()) * pointerSize;
		float h = (float)(uv.getHeight()) * pointerSize;
		quadMesh.updateMeshQuad((int)w, (int)h);

		Vector3 pos = gObjTrans.localPosition;
		pos.y = (float)rBaseWidget.height * 0.5f + 16.0f;
		gObjTrans.localPosition = pos;
	}

	// Use this for initialization
	void Start ()
	{
		clearExec();
	}

	
	// Update is called once per frame
	void Update ()
	{
		if (addAngle != 0.0f) {
			Vector3 rot = gObjTrans.localEulerAngles;
			float add = addAngle * Time.deltaTime;
			float work = nowAngle + add;

			// Clamps at 45 and reverses direction; on the way back, reaching 0 resets the rotation
			// and stops the swing.
			if (add > 0.0f && work >= ADD_ANGLE) {
				work = ADD_ANGLE;
				addAngle = -addAngle;
			} else if (add < 0.0f && work <= 0.0f) {
				clearExec();
				return;
			}

			nowAngle = work;
			// The swing uses the same magnitude either way; fClockWise only picks the sign of z.
			if (fClockWise == true) {
				rot.z = nowAngle;
			} else {
				rot.z = -nowAngle;
			}
			gObjTrans.localEulerAngles = rot;
		}
	}



	public void setSortingLayer(string name)
	{
		if (quadMesh == null) {
			return;
		}

		quadMesh.setSortingLayer(name);
	}


	
	/// <summary>
	/// Half the time goes each way. Example: time 1 gives execTime 0.5 and 90 degrees per second,
	/// so the pointer reaches 45 in 0.5 s. A time of zero or less resets at once. The swing starts
	/// from the absolute value of the current z rotation.
	/// </summary>
	public void startExec(float time, bool _fClockWise)
	{
		if (time <= 0.0f) {
			clearExec();
			return;
		}
		
		execTime = time * 0.5f;
		nowAngle = Mathf.Abs(gObjTrans.localEulerAngles.z);
		addAngle = (ADD_ANGLE / execTime);
		
		fClockWise = _fClockWise;
	}



	private void clearExec()
	{
		execTime = 0.2f;
		addAngle = 0.0f;
		nowAngle = 0.0f;
		
		fClockWise = false;

		gObjTrans.localEulerAngles = new Vector3(0, 0, 0);
	}
}
