/*
 * Builds the background quad on Awake: the serialized MapQuadMesh is bound to this object and then
 * sized to viewWidth by viewHeight.
 */
using UnityEngine;

public class MainDeckBack : MonoBehaviour {
	
	protected Transform gObjTrans;
	//背景のサイズ情報
	[SerializeField]
	protected MapQuadMesh quadMesh;
	[SerializeField]
	protected int viewWidth;
	[SerializeField]
	protected int viewHeight;

	void Awake () {
		
		//ポリゴン作成
		quadMesh.initialize(this.gameObject);
		quadMesh.updateMeshQuad(viewWidth, viewHeight);
	}
}
