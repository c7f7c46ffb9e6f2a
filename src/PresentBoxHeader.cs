/*
 * Header strip above the present list. Each frame it polls the list manager's row count and shows
 * it, turning the number red at the cap. It wires its receive-all button to send OnGetAll to the
 * box manager. For layout it places itself below a given top edge and reports its background
 * height.
 */
using UnityEngine;

[System.Serializable]
public class PresentBoxHeader : MonoBehaviour
{
	//-----------------------------------------------------------------
	// public static定数
	//-----------------------------------------------------------------
	public const int PRESENT_MAX_COUNT = 100;

	//-----------------------------------------------------------------
	// private
	//-----------------------------------------------------------------
	private Transform gObjTrans = null;
	private UIWidget widgetBg = null;
	[SerializeField] private UILabel lblNum = null;
	[SerializeField] private PopupButton btnGetAll = null;

	//プレゼント一覧の件数表示用
	private PresentBoxListManager pbListMgr = null;
	/// <summary>
	/// Starts at -1 so that the first setNum call, even with 0, passes the unchanged-value check
	/// and paints the label.
	/// </summary>
	private int listNum = -1;
	
	private void Awake()
	{
		gObjTrans = gameObject.transform;
		widgetBg = gameObject.GetComponent<UIWidget>();
	}
	
	private void Start()
	{
		pbListMgr = PresentBoxListManager.Instance;
		listNum = -1;
		if (btnGetAll != null)
		{
			btnGetAll.setButtonCallBackEvent("OnGetAll", PresentBoxManager.Instance.gameObject);
		}
	}

	private void Update()
	{
		if(pbListMgr != null)
		{
			setNum(pbListMgr.getListNum());
		}
	}
	public void setNum(int num)
	{
		if(lblNum == null)
		{
			return;
		}
		if(num == listNum)
		{
			return;
		}
		listNum = num;
		lblNum.text = num.ToString();

		// The count turns red at PRESENT_MAX_COUNT or more: 100 is red, 99 is white.
		if (num >= PRESENT_MAX_COUNT)
		{
			lblNum.color = Color.red;
		}
		else
		{
			lblNum.color = Color.white;
		}
	}

	public void setTopY(float topY)
	{
		if(widgetBg == null)
		{
			return;
		}

		Vector3 pos = gObjTrans.localPosition;
		// Local position is the widget centre, so half the height is subtracted to put the top
		// edge at topY; topY 400 with height 80 gives y 360.
		pos.y = topY - widgetBg.height * 0.5f;
		gObjTrans.localPosition = pos;
	}
	public float getViewHeight()
	{
		if(widgetBg == null)
		{
			return 0;
		}
		return widgetBg.height;
	}

	public void setEnable(bool flag)
	{
		if(btnGetAll == null)
		{
			return;
		}
		btnGetAll.isEnabled = flag;
	}
}
