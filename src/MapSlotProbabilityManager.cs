/// <summary>
/// Holds the slot lottery's shared state in one lazily created instance: the item table id and base
/// count set by initializeProbabilityTable, and the magnification id left by the last draw.
/// getInstance resets all ids to -1 whenever the requested SlotType differs from the current one,
/// so switching types discards a configured table. lottelyItem draws an icon from the master slot
/// table and records its base amount and magnification id; getEffectValue and lottelyValue read
/// those afterwards. Without a table, or on a table error, the draw falls back to CommonMax and the
/// value paths return 1. LottelyDummyItem draws a pair of icons for a near-miss.
/// </summary>
public class MapSlotProbabilityManager
{
	public enum SlotType : byte
	{
		None,
		Tresure,
		JackPot,
		Max
	}

	private SlotType	sType;

	private static MapSlotProbabilityManager instance = null;

	/// <summary>
	/// Every call reinitializes for the given type; calling with the same type keeps the stored
	/// ids.
	/// </summary>
	public static MapSlotProbabilityManager getInstance( SlotType sType )
	{
		if( instance == null )
		{
			instance = new MapSlotProbabilityManager();
		}
		instance.initialize( sType );
		return instance;
	}

	public static void deleteInstance()
	{
		if( instance != null )
		{
			instance.release();
		}
		instance = null;
	}

	public int itemProbabilityId
	{
		get;private set;
	}
	public int itemBaseCountId
	{
		get;private set;
	}
	public int valueProbabilityId
	{
		get;private set;
	}

	private void initialize( SlotType _sType )
	{
		// Fields start at their defaults with sType None, so the first Tresure request always
		// resets the ids to -1.
		if( _sType == sType )
		{
			return;
		}
		release();

		sType = _sType;
	}

	private void release()
	{
		itemProbabilityId	= -1;
		itemBaseCountId		= -1;
		valueProbabilityId	= -1;
		sType				= SlotType.None;
	}

	public void initializeProbabilityTable( int itemId, int baseId )
	{
		itemProbabilityId		= itemId;
		itemBaseCountId			= baseId;
	}

	/// <summary>
	/// Draws a first icon, limited to the cut-in's object list when one exists, then draws again
	/// passing that icon's object id; returns the two icons as id1 and id2.
	/// </summary>
	public bool LottelyDummyItem( Sugoroku.Api.Db.Master.CutinTypeProbabilityTableEntity.CutinIds cutinId, out int id1, out int id2 )
	{
		// The out parameters are assigned these defaults before any check, so callers receive them
		// even when the method returns false.
		id1 = 2;
		id2 = 3;

		if( itemProbabilityId < 0 )
		{
			return false;
		}

		// These filters are static on the table entity and persist into later draws; here blanks
		// are always excluded.
		Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.fNoBlank = true;
		// Excluded once the saved Lithograph count reaches 5; event points are excluded while the
		// event is off.
		Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.fNoLithgraph = (SaveManager.Instance.sugorokudata.data.Item.Lithograph >= 5);
		Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.fNoEventPoint = !SaveManager.Instance.sugorokudata.data.Event.PointOn;

		Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.SlotProbabilityTable result;

		Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.ObjectIds[] lottelyObjects = Sugoroku.Api.Db.Master.CutinTypeProbabilityTableEntity.GetDummyLottelyObjects( cutinId );
		MapReelData.IconType dummyItem = MapReelData.IconType.None;
		if( lottelyObjects == null )
		{
			result = Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.Lottely( itemProbabilityId, Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.ObjectIds.None );
		}
		else
		{
			result = Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.LottelyInObjectTable( itemProbabilityId, lottelyObjects );
		}
		if( result.isError() )
		{
			return false;
		}
		dummyItem = Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.convertIdObjToReel( result.objectId );

		result = Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.Lottely( itemProbabilityId, Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.convertIdReelToObj( dummyItem ) );
		if( result.isError() )
		{
			return false;
		}

		id1 = (int)dummyItem;
		id2 = (int)Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.convertIdObjToReel( result.objectId );
		return true;
	}

	public int lottelyItem( bool fNoBlank= false )
	{
		Log.i( "lottelyItem(" + itemProbabilityId + ")" );
		// No table configured: returns CommonMax, defaults the base count to 1 if unset, and
		// leaves no magnification, so lottelyValue returns 1.
		if( itemProbabilityId < 0 )
		{
			if( itemBaseCountId < 0 )
			{
				itemBaseCountId = 1;
			}
			valueProbabilityId = -1;
			return (int)MapReelData.IconType.CommonMax;
		}
		Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.fNoBlank = fNoBlank;
		Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.fNoLithgraph = (SaveManager.Instance.sugorokudata.data.Item.Lithograph >= 5);
		Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.fNoEventPoint = !SaveManager.Instance.sugorokudata.data.Event.PointOn;
		Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.SlotProbabilityTable result = Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.Lottely( itemProbabilityId, Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.ObjectIds.None );
		if( result.isError() )
		{
			Log.i( "Table Error!!" );
			if( itemBaseCountId < 0 )
			{
				itemBaseCountId = 1;
			}
			valueProbabilityId = -1;
			return (int)MapReelData.IconType.CommonMax;
		}

		// A base count set through initializeProbabilityTable takes precedence over the table
		// row's baseAmount.
		if( itemBaseCountId < 0 )
		{
			itemBaseCountId = result.baseAmount;
		}
		valueProbabilityId = result.magnificationId;
		return (int)Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.convertIdObjToReel( result.objectId );
	}

	public int getEffectValue( int winId )
	{
		// Fetches and caches the base amount for the icon only when none is set; a lookup error
		// returns 1 without caching.
		if( itemBaseCountId < 0 )
		{
			Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.ObjectIds objId = Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.convertIdReelToObj( (MapReelData.IconType)winId );
			Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.SlotProbabilityTable result = Sugoroku.Api.Db.Master.SlotProbabilityTableEntity.Get( itemProbabilityId, objId );
			if( result.isError() )
			{
				return 1;
			}
			itemBaseCountId = result.baseAmount;
		}

		return itemBaseCountId;
	}

	public int lottelyValue( int winId )
	{
		// Uses the magnification table from the last lottelyItem draw; none or an error yields 1.
		if( valueProbabilityId < 0 )
		{
			return 1;
		}
		Sugoroku.Api.Db.Master.SlotMagnificationTableEntity.SlotMagnificationTable result = Sugoroku.Api.Db.Master.SlotMagnificationTableEntity.Lottely( valueProbabilityId );
		if( result.isError() )
		{
			return 1;
		}
		return result.magnification;
	}
}
