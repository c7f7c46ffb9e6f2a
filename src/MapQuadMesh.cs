/*
 * Builds a textured, screen-facing quad mesh on a GameObject, with an optional trigger collider,
 * from a TextureRectUV rectangle. initialize finds or adds the collider first and then calls
 * initializeMesh, which adds a MeshRenderer and MeshFilter once and then sizes the quad and sets
 * its UVs. updateMeshQuad and updateMeshUV can be called again later to resize the quad or switch
 * to another cell of the texture. nowWidth and nowHeight cache the last size so that repeated
 * resizes to the same size do nothing.
 */
using UnityEngine;
using System;

/// <summary>
/// 四角ポリゴン用データ
/// </summary>
[Serializable]
public class MapQuadMesh 
{
    public int nowWidth{ get; private set;}
    public int nowHeight{ get; private set;}

    [SerializeField]
    private Shader quadShader = null;
    public Texture2D texture = null;
    public TextureRectUV uv_start0;
    public bool fColliderOn = false;

    //---------------------------------------
    public Mesh mesh = null;
    public MeshRenderer meshRenderer{ get; private set;}
    public Collider gCollider{ get; private set;}

    /// <summary>
    /// The collider is resolved before initializeMesh runs because updateMeshQuad resizes
    /// gCollider, so a collider added afterwards would keep its default size.
    /// </summary>
    public void initialize( GameObject gObj )
    {
        if( gObj == null )
            return;

        gCollider = gObj.GetComponent<Collider>();
        // An existing collider of any type is kept; a trigger BoxCollider is added only when none
        // exists and fColliderOn is set.
        if( gCollider == null && fColliderOn == true )
        {
            // Boxコライダー追加
            gCollider = gObj.AddComponent<BoxCollider>();
            ((BoxCollider)gCollider).isTrigger = true;
        }
    
        initializeMesh( gObj );
    }

    /// <summary>
    /// 内部レイヤー名設定
    /// </summary>
    /// <param name="name">Name.</param>
    public virtual void setSortingLayer( string name )
    {
        if( name == null )
            return;
        // Does nothing until initializeMesh has created the renderer, so call this after
        // initialize.
        if (meshRenderer == null)
            return;

        meshRenderer.sortingLayerName = name;
    }
    
    // 内部メッシュ初期化
    protected virtual void initializeMesh( GameObject gObj )
    {
        if( gObj == null )
            return;

        // The renderer and its material are built only on the first call, so texture and
        // quadShader must be assigned before initialize; later calls keep the existing material.
        if (meshRenderer == null )
        {
            meshRenderer = gObj.AddComponent<MeshRenderer>();
            // A shader set through the serialized field takes priority over the lookup by name.
            if (quadShader == null)
            {
                //Shaderを検索 --> 半透明表示したいのでアルファブレンド表示を使う・・・ びゅーカメラで見ないなら http://wiki.unity3d.com/index.php?title=TransparentColored ベース
                quadShader = Shader.Find("Unlit/Transparent");
            }
            meshRenderer.material = new Material(quadShader);
            meshRenderer.material.mainTexture = texture;
        }

        if (mesh == null)
        {
            // メッシュフィルター
            MeshFilter mFilter = gObj.AddComponent<MeshFilter>();
            if (mFilter != null)
            {
                // The mesh is taken from the new MeshFilter, so later vertex and UV writes show up
                // on this GameObject.
                mesh = mFilter.mesh;
            }
        }
        
        // メッシュ
        updateMeshQuad( uv_start0.getWidth(), uv_start0.getHeight() );
        // Uses cell offset 0,0, which is the rectangle of uv_start0 itself.
        updateMeshUV();
    }

    /// <summary>
    /// 幅、高さ割合を設定
    /// </summary>
    /// <param name="w">width</param>
    /// <param name="h">height</param>
    public virtual void updateMeshQuad( int w, int h )
    {
        if (mesh == null)
            return;
        // Returns only when both sides are zero or negative.
        if (w <= 0 && h <= 0)
            return;

        // nowWidth and nowHeight start at 0, so the first call with a real size always builds the
        // quad; the collider is also left alone on an early return here.
        if (nowWidth == w && nowHeight == h)
            return;
        
        // 矩形つくるべ
        float px = -(w * 0.5f);
        float py = (h * 0.5f);
        
        float left = px;
        float right = px + (w);
        float up = py;
        float down = -py;
        
        // Vertex order is top-left, top-right, bottom-left, bottom-right, the same order as the
        // UVs from TextureRectUV.getUV, and the triangles 0,1,2 and 1,3,2 depend on it.
        Vector3[] vertexs = new Vector3[4];
        vertexs[0] = new Vector3(left, up, 0.0f);
        vertexs[1] = new Vector3(right, up, 0.0f);
        vertexs[2] = new Vector3(left, down, 0.0f);
        vertexs[3] = new Vector3(right, down, 0.0f);
        
        /// vertexの生成
        mesh.vertices = vertexs;
        
        /// triangleの生成
        mesh.triangles = new int[]{0,1,2,1,3,2};
        
        nowWidth = w;
        nowHeight = h;
        
        // The collider takes the quad size with zero depth. Only a BoxCollider is resized; other
        // collider types are kept as they are.
        BoxCollider boxCollider = gCollider as BoxCollider;
        // With the sizes above, the box becomes 64 by 32 with zero depth.
        if (boxCollider != null)
        {
            boxCollider.size = new Vector3(nowWidth, nowHeight, 0);
        }
    }

    /// <summary>
    /// テクスチャーcut番目からのUVを設定
    /// </summary>
    public virtual void updateMeshUV(int ox=0, int oy=0)
    {
        if (uv_start0 == null) return;
        if (mesh == null) return;

        // A null result, from a missing texture or a non-positive cell size, leaves the existing
        // UVs untouched.
        Vector2[] uv = uv_start0.getUV (texture, ox, oy);
        if (uv == null)
            return;
        
        // uvをセット
        mesh.uv = uv;
    }

    public void setMaterialColor( Color col )
    {
        if (meshRenderer == null) return;
        if (meshRenderer.material == null) return;
        meshRenderer.material.color = col;
    }

    /// <summary>
    /// texture,uv_start0からSpriteの生成
    /// </summary>
    /// <returns>The sprite.</returns>
    public Sprite createSprite(int ox=0, int oy=0)
    {
        if (texture == null) return null;
        // The rectangle is inset by 2 pixels on each side like the UVs, and the sprite uses a
        // bottom-left pivot with 100 pixels per unit.
        Rect rc = uv_start0.getCutRect (ox, oy);
        return Sprite.Create (texture, rc, new Vector2 (0.0f, 0.0f), 100.0f, 1, SpriteMeshType.FullRect);
    }

    public bool isActive()
    {
        // Without a collider the quad reports itself inactive.
        if (gCollider == null) return false;
        return gCollider.enabled;
    }

    public Collider getCollider()
    {
        return gCollider;
    }
}
