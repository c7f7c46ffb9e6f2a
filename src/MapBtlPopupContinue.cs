/*
 * Continue prompt: a Yes/No popup that also shows why the run ended, the player's stone count and
 * the rewards earned so far. One instance is kept in a static field; open fills the labels and
 * then calls the base class's open to display it.
 */
using UnityEngine;

public class MapBtlPopupContinue : PopupYNMenu {

	public enum ReasonType : byte
	{
		Hp = 0,
		Roulette,
	}

	private		static MapBtlPopupContinue	instance = null;
	public		static MapBtlPopupContinue	Instance { get { return instance; } }

	[SerializeField]
	protected UILabel lblReason;
	[SerializeField]
	protected UILabel lblStone;
	[SerializeField]
	protected MapBtlMainMenuGetItem menuGetItem;

	protected override void Awake()
	{
		if( instance == null )
		{
			instance = this;
		}

		// A second instance destroys itself and skips the base Awake.
		if( instance != this )
		{
			Destroy( this.gameObject ); 
		}
		else
		{
			base.Awake();
		}
	}
	
	protected virtual void OnDestroy()
	{
		if( instance == this )
		{
			instance = null;
		}
	}
	
	protected override void Initialize()
	{
		base.Initialize();
	}

	public void open(ReasonType reason, string cbMethod=null, GameObject cbTarget=null)
	{
		if( lblReason != null ) 
		{
			switch( reason )
			{
			case ReasonType.Hp:
				lblReason.text = "ＨＰが０になりました";
				break;
			case ReasonType.Roulette:
				lblReason.text = "ルーレット回数が０になりました";
				break;
			default:
				lblReason.text = string.Empty;
				break;
			}
		}

		if( lblStone != null )
		{
			UserStoneApiBroker userStoneBroker = ObjectAccess.getStoneBroker();
			if( userStoneBroker != null && userStoneBroker.userStoneTableEntity != null )
			{
				// The stone count comes from the stone broker's cached table; without it the label
				// reads 0.
				lblStone.text = userStoneBroker.userStoneTableEntity.StoneNum.ToString();
			}
			else
			{
				lblStone.text = "0";
			}
		}

		if( menuGetItem != null )
		{
			SaveManager.SugorokuData	sugorokuData = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata;
			// Event points are shown only when the save data's event flag is on.
			menuGetItem.initValue( sugorokuData.data, sugorokuData.data.Event.PointOn );
		}

		//基底クラスの実行
		open(cbMethod, cbTarget);
	}
}
