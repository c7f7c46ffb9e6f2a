/*
 * Base for map UI items: each item carries a UiNo and a status of Active (on screen), UnActive
 * (off screen) or Action (moving). slideIn and slideOut attach a MapUIMove, switch to Action and
 * keep the target status in nextStatus. When the move ends, MapUIMove calls OnMovedEnd by name,
 * and that commits the target. The visible and collider flags are combined, so a collider is
 * enabled only while the item is both shown and marked touchable.
 */
using UnityEngine;

//
// メンュー項目
//
public class MapMenuObject : MonoBehaviour
{
	/// 定数
	static protected string CALLBACK_ENDMOVE = "OnMovedEnd";


	/// データメンバ
	protected Transform gObjTrans;					// Transformコンポーネント

	[SerializeField]
	protected UiNo mNo = UiNo.None;					// UIナンバー

	protected bool fEnableCollider = false;			// 触れるようにしたか？
	protected bool fEnableView = false;				// 画面にあるか？
	protected bool fEnableTouch = false;			// タッチを受け付けるか

	protected Status nowStatus = Status.None;		// 現在のステータス
	protected Status nextStatus = Status.None;		// 移動後のステータス


	/// 初期化
	protected virtual void Awake()
	{
		// An item with no UiNo removes its own component and skips setup; any subclass code after
		// base.Awake() still runs.
		if ( this.mNo == UiNo.None )
		{
			Destroy( this );
			return;
		}

		this.gObjTrans = this.gameObject.transform;
		// Items start Active, so the first changeStatus(UnActive) is not skipped and really hides
		// the object.
		this.nowStatus = Status.Active;
		this.nextStatus = Status.None;

		this.fEnableCollider = true;
		this.fEnableView = true;
		this.fEnableTouch = false;
	}

	// 破棄
	protected virtual void OnDestroy()
	{
	}


	// UINo
	public UiNo getNo()
	{
		return this.mNo;
	}

	// 触れるかセット
	public virtual void setEnableCollider(bool flag)
	{
		// With no collider, the requested flag is not stored at all.
		if ( gameObject.collider == null ) return;
		this.fEnableCollider = flag;

		// The collider is only on while the item is also visible, so hiding disables it but keeps
		// the requested flag for later.
		this.gameObject.collider.enabled = ( this.fEnableView && flag );
	}

	// 画面に表示するかセット
	public virtual void setVisible(bool flag)
	{
		this.gameObject.SetActive(flag);
		this.fEnableView = flag;
		// Reapplies the stored collider flag against the new visibility.
		this.setEnableCollider(this.fEnableCollider);
	}
	// タッチを受け付けるか
	public virtual void setEnableTouch(bool flag)
	{
		this.fEnableTouch = flag;
	}

	// position取得
	public virtual Vector3 getPosition()
	{
		return this.gObjTrans.localPosition;
	}

	// ステータス変更
	protected virtual void changeStatus(Status status_1, Status status_2 = Status.None)
	{
		// Setting the current status returns early, without clearing a pending nextStatus.
		if (status_1 == this.nowStatus) return;
		// Only UnActive hides the object; Active does not show it, which is why slideIn calls
		// setVisible(true) itself.
		if ( status_1 == Status.UnActive ) this.setVisible( false );
		
		this.nowStatus = status_1;
		// status_2 defaults to None, so one-argument calls clear any pending target.
		this.nextStatus = status_2;
	}


	// スライドインにて表示
	public virtual void slideIn(float x, float y, float speed = 3000.0F)
	{
		if ( this.nowStatus != MapMenuObject.Status.UnActive ) return;

		this.setVisible(true);

		Vector3 posPoint = this.gObjTrans.localPosition;
		posPoint.x = x;
		posPoint.y = y;

		// The slide direction is worked out from the current position toward the target.
		short moveDirect = MapUIMoveDirect.getMoveDirect( this.gObjTrans.localPosition, posPoint );
		// The target is given as a centre-anchored view point with no reference object.
		MapUIViewPoint uiPoint = new MapUIViewPoint(null, posPoint, MapUIViewPoint.ScreenAnchor.Center );
		MapUIMove.attachSlideIn(this.gameObject, uiPoint, moveDirect, speed, MapMenuObject.CALLBACK_ENDMOVE );
		this.changeStatus(MapMenuObject.Status.Action, MapMenuObject.Status.Active);
	}
	public virtual void slideIn()
	{
		this.slideIn(0.0F, 0.0F);
	}

	// スライドアウトにて退場
	public virtual void slideOut(short direct, float speed = 3000.0F)
	{
		if ( this.nowStatus != MapMenuObject.Status.Active ) return;
		
		MapUIMove.attachSlideOut(this.gameObject, direct, speed, MapMenuObject.CALLBACK_ENDMOVE );
		this.changeStatus(MapMenuObject.Status.Action, MapMenuObject.Status.UnActive);
	}
	public virtual void slideOut()
	{
		this.slideOut(2);
	}

	// 移動
	public virtual void move(float x, float y, float speed = 3000.0F)
	{
	}

	// 移動完了
	protected virtual void OnMovedEnd()
	{
		// None means no slide is pending, so a stray callback does nothing.
		if ( this.nextStatus == Status.None ) return;
		this.changeStatus(this.nextStatus);
	}

	// 移動中か
	public virtual bool isMoving()
	{
		return (this.nowStatus == MapMenuObject.Status.Action);
	}

	// 画面外か
	public virtual bool isScreenOut()
	{
		return (this.nowStatus == MapMenuObject.Status.UnActive);
	}

	// 画面内か
	public virtual bool isScreenIn()
	{
		return (this.nowStatus == MapMenuObject.Status.Active);
	}

	// ステータス
	public enum Status
	{
		/// <summary>
		/// None is -1, so Active, UnActive and Action take 0, 1 and 2.
		/// </summary>
		None = -1
		, Active					// 画面内
		, UnActive				// 画面外
		, Action					// 移動中
	}

	//UI登録ナンバー
	public enum UiNo
	{
		None = 0,				//未登録

		Header,					//ヘッダ
		Orb,					//オーブ
		TresureBox,				//お宝ボックス
		RouletteCount,			//ルーレットカウント
		DistanceCount,			//距離カウント
		Footer,					//フッター
		Roulette,				//ルーレット
		Menu,					//メニューボタン
		SkillStone,				//スキルストーンシーリング
		HpGauge,				//体力ゲージ
		StatusUp,				//ステータスアップ
		ViewRoulette,			//ルーレット表示
		ViewMenu,				//メニュー表示
		HideRoulette,			//ルーレット非表示
		RemainCount,			//ルーレット残回数

		CharaCard,				//あなたの「」

		Max,
	};
}
