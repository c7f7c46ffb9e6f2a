/*
 * Keeps one shared, reference-counted tint per GameObject and applies it to whatever that object
 * draws. setColor and setAlpha only record the color and the children flag and raise a dirty flag.
 * On the next Update the color goes to the NGUI widgets found in Awake; if there are none, it goes
 * to the renderer color of the object and optionally its children. Every MyImageBase in the
 * hierarchy also gets the color. A negative red keeps the current RGB and a negative alpha keeps
 * the current alpha. attach and detach share refCount, so the component is destroyed only when the
 * last holder detaches.
 */
using UnityEngine;

public class MapColor : MonoBehaviour
{
	//
	//	slave
	//

	//	更新フラグ
	bool fUpdate;

	//	現在の色
	private Color nowColor;
	/// <summary>
	/// Gates the child widgets and the child renderer recursion. Widgets on this object and the
	/// MyImageBase list are colored whether it is set or not.
	/// </summary>
	private bool fWithChildren;		//	子も含めて反映するか

	//	UIWidgetの配列
	private UIWidget[] widgets;		//	自身が持っているUIWidget
	/// <summary>
	/// Unity's GetComponentsInChildren also returns components on the object itself, so widgets in
	/// the widgets array appear here as well.
	/// </summary>
	private UIWidget[] childWidgets;//	子が持っているUIWidget

	//	MyImageBaseの配列
	private MyImageBase[] images;

	//
	//	ref-count
	//  ※複数箇所から設定される可能性がある為、カウンターを用意
	int	refCount;

	//
	//	MapImage
	//

	//	GameObjectに貼り付ける
	//	fRef : true=カウンタを増やす
	public static MapColor attach(GameObject gObj,bool fRef = true)
	{
		if(gObj == null){
			return null;
		}
		
		//	既にアタッチ済みかの確認
		MapColor com = gObj.GetComponent<MapColor>();
		// AddComponent runs Awake at once, so a setColor right after attach replaces the
		// all-negative starting color before the first Update reads it.
		if(com == null){
			//	componentを追加する
			com = gObj.AddComponent<MapColor>();
		}

		//	カウンタを増やす
		if(com != null && fRef){
			// With fRef false the component is returned or created without adding to the count.
			com.refCount++;
		}
		
		return com;
	}
	
	//	はがす
	//	戻り値 : 削除したか
	public static bool detach(MapColor comColor)
	{
		if(comColor == null){
			return false;
		}
		
		// カウンタを減らす
		comColor.refCount--;
		
		//	カウンタが0になったら廃棄
		if(comColor.refCount <= 0){
			// Clamping keeps the count from going below zero when there are more detaches than
			// attaches. Unity's Destroy takes effect at the end of the frame, not at once.
			comColor.refCount = 0;
			Destroy(comColor);
			return true;
		}
		return false;
	}
	
	//
	//	MonoBehaviour
	//

	//	初期化
	void Awake()
	{
		//	色
		nowColor = new Color(-1,-1,-1,-1);

		//	対象の持っているUIWidget
		widgets = gameObject.GetComponents<UIWidget>();
		// Empty arrays are turned into null, so later code only needs null checks to decide which
		// path to take.
		if(widgets != null && widgets.Length == 0){
			widgets = null;
		}
		
		//	対象の子が持っているUIWidget
		childWidgets = gameObject.GetComponentsInChildren<UIWidget>();
		if(childWidgets != null && childWidgets.Length == 0){
			childWidgets = null;
		}
		
		//	MyImageBase
		images = gameObject.GetComponentsInChildren<MyImageBase>();
		if(images != null && images.Length == 0){
			images = null;
		}
		// The first Update runs once even without setColor. With the all -1 starting color it
		// leaves existing colors as they are.
		fUpdate = true;
	}
	
	//	更新
	void Update()
	{
		//	必要があるときのみUpdateする
		if(fUpdate == false){
			return;
		}
		// The flag is cleared before applying, so one change is pushed exactly once until
		// setColor, setAlpha or forcedUpdate sets it again.
		fUpdate = false;
		
		//	MeshRenderer
		if(widgets != null || childWidgets != null){
			// When any widget exists, the renderer path is skipped entirely for the object and its
			// children.
			updateColorNGUI(nowColor);
		}
		else{
			updateColor(gameObject, nowColor);
		}
		
		//	Image共通
		if(images != null){
			foreach(MyImageBase i in images){
				if(i == null){continue;}
				// Images receive nowColor as it is, negative components included.
				i.setColor(nowColor);
			}
		}
	}

	//	色を適応する
	private void updateColor(GameObject target, Color color)
	{
		if(target == null) {
			return;
		}

		//	子を反映
		if(fWithChildren){
			// Recursion visits the children before the object itself and reaches the whole
			// subtree.
			foreach (Transform child in target.transform){
				updateColor(child.gameObject,color);
			}
		}

		//	自身に対する処理
		if(target.renderer == null || target.renderer.material == null){
			//	マテリアルがないなら抜ける
			return;
		}

		//	SpriteRendererなら、マテリアルを経由しない
		bool spriteRenderer = false;
		// A SpriteRenderer's color is read and written directly. For other renderers, reading
		// material in Unity gives a per-renderer material instance.
		spriteRenderer = (target.renderer.GetType() == typeof(SpriteRenderer));

		//	色を取得
		Color tColor;
		if(spriteRenderer){
			tColor = ((SpriteRenderer)target.renderer).color;
		}
		else{
			tColor = target.renderer.material.color;
		}

		//	色を更新
		if(color.r >= 0){
			// Red, green and blue are copied together when red is non-negative. For example,
			// (-1,-1,-1,0.5) keeps RGB and sets alpha to 0.5, while (1,0,0,-1) sets red and keeps
			// alpha.
			tColor.r = color.r;
			tColor.g = color.g;
			tColor.b = color.b;
		}
		if(color.a >= 0){
			tColor.a = color.a;
		}
		
		//	色を通知
		if(spriteRenderer){
			((SpriteRenderer)target.renderer).color = tColor;
		}
		else{
			target.renderer.material.color = tColor;
		}
	}
	
	//	色を適応する
	public void updateColorNGUI(Color color)
	{
		//	UIWidget
		if(widgets != null){
			foreach(UIWidget uiW in widgets){
				if(uiW == null){continue;}
				Color c = uiW.color;
				if(color.r >= 0){
					c.r = color.r;
					c.g = color.g;
					c.b = color.b;
				}
				if(color.a >= 0){
					c.a = color.a;
				}
				uiW.color = c;
			}
		}
		if(childWidgets == null) {
			//	子が持ってなければ、抜ける
			return;
		}

		//	子を反映
		if(fWithChildren){
			foreach(UIWidget uiW in childWidgets){
				if(uiW == null){continue;}
				Color c = uiW.color;
				if(color.r >= 0){
					c.r = color.r;
					c.g = color.g;
					c.b = color.b;
				}
				if(color.a >= 0){
					c.a = color.a;
				}
				uiW.color = c;
			}
		}
	}
	
	//	色の設定
	//	IN: 	color = 0.0f〜1.0fで、-1はそのままの扱い
	//			_fWithChildren = true : 自身だけでなく、子に対しても設定する
	public void setColor(Color color,bool _fWithChildren = true)
	{
		// Nothing is applied here; the stored values are used at the next Update or forcedUpdate.
		nowColor = color;
		fWithChildren = _fWithChildren;
		fUpdate = true;
	}
	//	アルファ値のみ設定
	public void setAlpha(float alpha,bool _fWithChildren = true)
	{
		setColor(new Color(-1,-1,-1,alpha),_fWithChildren);
	}

	//	更新を強制する
	public void forcedUpdate()
	{
		// Update clears the flag, so the regular per-frame Update does nothing afterwards unless
		// another change arrives.
		fUpdate = true;

		//	その場ですぐに反映させる
		Update();
	}
}
