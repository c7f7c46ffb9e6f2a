/*
 * Shows one slot ticket as a clickable list row with a name, count and icon, and forwards clicks
 * to a configured target. set() and copy() fill the labels and icon through initialize, which does
 * nothing when the type is unchanged, so a repeat call with the same type keeps the old count.
 * Clicks are forwarded with SendMessage only while the row is active.
 */
using UnityEngine;

public class MapSlotTicketList : MonoBehaviour
{
	/// <summary>
	/// Each value plus one is the ticket's ItemIcon id and the value itself indexes TicketName.
	/// </summary>
	public enum TicketType : int
	{
		None = -1,
		Red7,
		Blue7,
		Orb,
		NoBlank,
		Max
	}
	/// <summary>
	/// Fallback display names, used only when ItemIcon has no name for the ticket.
	/// </summary>
	private static string[] TicketName
	= {
			"赤７７７チケット"
		,	"青７７７チケット"
		,	"オーブチケット"
		,	"確率変動チケット"
	};

	private UIWidget widgetBg;

	public ItemIcon uiSpriteIcon;
	public UILabel uiLabelItemName;
	public UILabel uiLabelItemValue;

	private GameObject	callBackTarget;
	private string	callBackFunctionName;

	private bool fActive = false;

	private TicketType	 tType = TicketType.None;
	public  int			 tNum{ get;private set; }

	void Awake()
	{
		// Rows start active; setActive does nothing until this widget is found.
		widgetBg = this.gameObject.GetComponent<UIWidget>();
		this.setActive( true );
	}

	private void initialize( TicketType _tType, int _tNum, UnityEngine.Sprite srcSpr=null )
	{
		if( tType == _tType )
		{
			return;
		}
		tType = _tType;

		tNum = _tNum;

		if( uiLabelItemName != null )
		{
			// Ticket icon ids are the type value plus one: Blue7 (1) looks up id 2.
			uiLabelItemName.text = ItemIcon.getIconViewName( ItemIcon.Category.Ticket, (int)_tType+1 );

			if( string.IsNullOrEmpty( uiLabelItemName.text ) )
			{
				uiLabelItemName.text = TicketName[ (int)_tType ];
			}
		}
		if( uiLabelItemValue != null )
		{
			uiLabelItemValue.text = _tNum.ToString();
		}
		if( uiSpriteIcon != null )
		{
			// An explicit sprite from copy() wins over the icon looked up by type.
			if( srcSpr != null )
			{
				uiSpriteIcon.setIcon( srcSpr );
			}
			else
			{
				uiSpriteIcon.changeIcon( ItemIcon.Category.Ticket, (int)_tType+1 );
			}
		}
	}

	public void set( TicketType _tType, int _tNum )
	{
		this.initialize( _tType, _tNum );
	}

	public void copy( MapSlotTicketList src )
	{
		if( src == null )
		{
			return;
		}
		// Carries over the source's current sprite as well as its type and count.
		this.initialize( src.tType, src.tNum, src.uiSpriteIcon.getIcon() );
	}

	public void setCallBackEvent( GameObject _callBackTarget, string _callBackFunctionName )
	{
		callBackTarget			= _callBackTarget;
		callBackFunctionName	= _callBackFunctionName;
	}

	public void setActive( bool flag )
	{
		if( widgetBg == null )
		{
			return;
		}
		fActive = flag;
		// Disabling the collider stops taps from reaching OnListClick; fActive also gates it.
		if( widgetBg.collider != null )
		{
			widgetBg.collider.enabled = flag;
		}
	}

	public bool isActive()
	{
		return fActive;
	}

	public TicketType getTicketType()
	{
		return tType;
	}

	public void fade( float alpha )
	{
		if( widgetBg != null )
		{
			widgetBg.alpha = alpha;
		}
	}

	public UnityEngine.Vector3 getSize()
	{
		if( widgetBg == null )
		{
			return new UnityEngine.Vector3( 0, 0, 0 );
		}
		return new UnityEngine.Vector3( widgetBg.width, widgetBg.height, 0 );
	}


	//ボタン
	void OnListClick()
	{
		if( !isActive() )
		{
			return;
		}

		if( callBackTarget != null )
		{
			// DontRequireReceiver: a missing handler on the target is ignored rather than
			// reported.
			callBackTarget.SendMessage( callBackFunctionName, (object)this, SendMessageOptions.DontRequireReceiver );
		}

	}

}
