/*
 * Builds a textured quad for a roulette piece on the map. Awake checks the texture and its UV
 * rect, then Start hands both to MapQuadMesh, sizes the quad and removes this component.
 */
using UnityEngine;

/// <summary>
/// マップ上のルーレット表示
/// </summary>
public class MapRoulettePiece : MonoBehaviour 
{
	// ルーレットテクスチャ
	public Texture2D texPiece;
	public TextureRectUV	texUV;

	// 画像の横サイズ
	[SerializeField]
	protected int viewWidth = 0;
	// 画像の縦サイズ
	[SerializeField]
	protected int viewHeight = 0;

	private void Awake()
	{
		if ( texPiece == null ){
			Destroy( gameObject );
			return;
		}

		// An unset or zero-size rect falls back to the whole texture, for example 0,0 to 256x256
		// for a 256-pixel texture.
		if ( texUV == null || texUV.getWidth()==0 || texUV.getHeight()==0 ){
			texUV = new TextureRectUV( 0, 0, texPiece.width, texPiece.height );
		}
	}

	// Use this for initialization
	private void Start ()
	{
		// マップ用矩形作成
		MapQuadMesh mesh = new MapQuadMesh();
		mesh.texture = texPiece;
		mesh.uv_start0 = texUV;
		mesh.initialize( gameObject );
		mesh.updateMeshQuad( viewWidth, viewHeight );

		// 用済みなので削除
		Destroy(this);
	}
}
