/*
 * Shows a single swipe hint on the map roulette. startAction spawns the hint prefab under this
 * object, the next Update raises its depth and enables it, and cancelAction hides its sprites.
 * Update also cancels the hint by itself once the linked RouletteAction reports that it is
 * spinning.
 */
using UnityEngine;

/// <summary>
/// マップ上のスワイプ表示
/// </summary>
public class MapRouletteSwipeIcon : MonoBehaviour 
{
	/// <summary>
	/// スワイプ画像プレハブ
	/// </summary>
	public GameObject prefabSwipeIcon;
	public RouletteAction rAction;
	
	protected Transform gObjTrans = null;
	
	// スワイプ画像
	protected SwipeIcon	swipeIcon = null;
	protected bool		fSwipeAnime = false;
	// 現在表示中のスワイプ画像
	private SwipeIcon	activeSwipeIcon = null;

	private void Awake()
	{
		// Only the first instance is kept; a later one removes just this component, not its
		// GameObject.
		if ( instance != null ){
			Destroy( this );
			return;
		}
		
		gObjTrans = transform;
		fSwipeAnime = false;
		
		instance = this;
	}
	
	private void OnDestroy(){
		if ( instance == this ){
			instance = null;
		}
	}

	public static MapRouletteSwipeIcon instance = null;

	// Update is called once per frame
	private void Update () 
	{
		if ( fSwipeAnime && rAction != null && rAction.isRotation() ){
			cancelAction();
		}
		if ( swipeIcon == null ){	return;	}

		// 別アクションから動かしていたスワイプ表示があるなら
		// 再生順序を上に持ってくる
		swipeIcon.SetDepth( 0 );
		swipeIcon.enabled = true;
		// Clearing swipeIcon makes the depth and enable step run once per startAction, while
		// activeSwipeIcon keeps the reference for cancelAction.
		swipeIcon = null;
	}

	/// <summary>
	/// スワイプ画像表示開始
	/// </summary>
	public void startAction()
	{
		if ( prefabSwipeIcon == null ){	return;	}

		GameObject obj = (GameObject)GameObject.Instantiate( prefabSwipeIcon, new Vector3(0.0f,0.0f,0.0f), Quaternion.identity );
		MyUtils.setRelationShip( gObjTrans, obj.transform, true );

		swipeIcon = obj.GetComponent<SwipeIcon>();
		activeSwipeIcon = swipeIcon;
		fSwipeAnime = true;
	}

	/// <summary>
	/// スワイプ画像表示終了
	/// </summary>
	public void	cancelAction()
	{
		if ( !fSwipeAnime ){	return;	}

		SwipeIcon tmpSwipeIcon = activeSwipeIcon;
		// Without a tracked icon, this falls back to any SwipeIcon found among this object's
		// children.
		if ( tmpSwipeIcon == null ){
			tmpSwipeIcon = gObjTrans.GetComponentInChildren<SwipeIcon>();
		}
		if ( tmpSwipeIcon == null ){	return;	}

		// スワイプ画像のスプライト表示を解除
		UI2DSprite[] comps = tmpSwipeIcon.gameObject.transform.GetComponentsInChildren<UI2DSprite>();
		if ( comps != null ){
			foreach( UI2DSprite comp in comps ){
				if ( comp == null ){	continue;	}
				comp.enabled = false;
			}
		}

		swipeIcon = null;
		activeSwipeIcon = null;
		fSwipeAnime = false;
	}
}
