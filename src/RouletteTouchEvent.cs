using UnityEngine;

/// <summary>
/// ルーレットのタップ処理用最上位クラス
/// </summary>
public class RouletteTouchEvent : MonoBehaviour
{
	// member -----------------------------
	[SerializeField] protected MapQuadMesh quadMesh = null;
	/// <summary>
	/// Applied every Update, so a size changed with setWidth or setHeight takes effect on the next
	/// frame.
	/// </summary>
	[SerializeField] protected int viewWidth = 0;
	[SerializeField] protected int viewHeight = 0;

	protected bool fActive = false;
	protected bool fLocalActive = false;



	// 処理 -------------------------------
	/// <summary>
	/// 初期化処理
	/// </summary>
	public virtual void Awake()
	{
		// Both flags must be true for the collider to be enabled; setActive is for outside
		// callers, setLocalActive for subclasses.
		fActive = true;
		fLocalActive = true;

		if(quadMesh != null)
		{
			quadMesh.initialize(this.gameObject);
		}

		// getCollider is virtual; a subclass override runs here, before the subclass's own Awake
		// has finished.
		updateActiveCollider();
	}

	/// <summary>
	/// 開始処理
	/// </summary>
	public virtual void Start()
	{
		updateMeshQuad(viewWidth, viewHeight);
		updateMeshUV();
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	public virtual void Update()
	{
		updateMeshQuad(viewWidth, viewHeight);
	}


	/// <summary>
	/// SortingLayer変更処理
	/// </summary>
	/// <param name="name">Name.</param>
	public virtual void setSortingLayer(string name)
	{
		if(quadMesh == null)
		{
			if(this.gameObject.renderer != null)
			{
				this.gameObject.renderer.sortingLayerName = name;
			}
		}
		else
		{
			quadMesh.setSortingLayer(name);
		}
	}

	/// <summary>
	/// 矩形メッシュ更新
	/// </summary>
	/// <param name="w">W.</param>
	/// <param name="h">The height.</param>
	protected virtual void updateMeshQuad(int w, int h)
	{
		if(quadMesh == null)
		{
			// Without a quad mesh, only an exact BoxCollider is resized to the view size; a
			// subclass of BoxCollider or another collider type is left alone.
			if(this.gameObject.collider != null && this.gameObject.collider.GetType().Equals(typeof(BoxCollider)))
			{
				(this.gameObject.collider as BoxCollider).size = new Vector3((float)w, (float)h, 0);
			}
		}
		else
		{
			quadMesh.updateMeshQuad(w, h);
		}
	}

	/// <summary>
	/// 矩形UV更新
	/// </summary>
	protected virtual void updateMeshUV(int ox = 0, int oy = 0)
	{
		if(quadMesh == null)	return;

		quadMesh.updateMeshUV(ox, oy);
	}


	public void setWidth(int width)
	{
		viewWidth = width;
	}
	public void setHeight(int height)
	{
		viewHeight = height;
	}


	// Touch処理 --------------------
	/// <summary>
	/// 押された時の処理
	/// </summary>
	/// <param name="tpInfo">Tp info.</param>
	public virtual void OnEvPress(TouchPointInfo tpInfo)
	{
	}

	/// <summary>
	/// タップ離した時の処理
	/// </summary>
	/// <param name="tpInfo">Tp info.</param>
	public virtual void OnEvRelease(TouchPointInfo tpInfo)
	{
	}

	/// <summary>
	/// 指を動かした時の処理
	/// </summary>
	/// <param name="tpInfo">Tp info.</param>
	public virtual void OnEvMove(TouchPointInfo tpInfo)
	{
	}

	/// <summary>
	/// hoverイベント
	/// </summary>
	/// <param name="fHover">If set to <c>true</c> f hover.</param>
	public virtual void OnEvHover(bool fHover)
	{
	}


	/// <summary>
	/// RouletteTouchEventのホバー毎に呼ぶ
	/// </summary>
	public virtual void OnEvCancel()
	{
	}


	/// <summary>
	/// このクラス毎のタップ機能オンオフ
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public virtual void setActive(bool flag)
	{
		fActive = flag;
		updateActiveCollider();
	}

	/// <summary>
	/// local用タップ機能オンオフ
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	protected virtual void setLocalActive(bool flag)
	{
		fLocalActive = flag;
		updateActiveCollider();
	}

	/// <summary>
	/// Collider有効化情報更新
	/// </summary>
	protected void updateActiveCollider()
	{
		Collider col = getCollider();
		if(col != null)
		{
			// Touch stays off if either the outside switch or the local switch is off.
			col.enabled = fLocalActive && fActive;
		}
	}

	/// <summary>
	/// タッチ有効接触確認
	/// </summary>
	/// <returns><c>true</c>, if active was ised, <c>false</c> otherwise.</returns>
	public virtual bool isActive()
	{
		Collider col = getCollider();
		// No collider means the event can never be hit or made active.
		if(col == null)	return false;

		return col.enabled;
	}

	/// <summary>
	/// タップ判定用Colliderを返す
	/// </summary>
	/// <returns>The collider.</returns>
	public virtual Collider getCollider()
	{
		// With a quad mesh, hit-testing goes through the mesh's collider instead of this object's
		// own collider.
		if(quadMesh == null) return this.gameObject.collider;

		return quadMesh.getCollider();
	}
}
