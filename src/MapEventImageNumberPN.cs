/*
 * Variant that holds two sprite tables, "MapEventNum00" for non-negative values and
 * "MapEventNum01" for negative ones. It points spriteTable at one of them before each redraw, so
 * every digit comes from the table chosen by the sign. setDigitView clamps indexes of 11 and above
 * to 10, so the mark slot always shows entry 10 of whichever table is active.
 */
using UnityEngine;


/** -と数字がおなじテーブルのMapEventNumber
 */
[System.Serializable]
public class MapEventImageNumberPN : MapEventImageNumber {
	
	/* ---------------------------------------- */
	/** 管理用 */
	private MapNumberSpriteTable positiveTable;
	/** 管理用 */
	private MapNumberSpriteTable negativeTable;
	/* ---------------------------------------- */


	protected override void attachNumberSprites( int depth )
	{
		if( positiveTable == null )
		{
			positiveTable = MapNumberSpriteTable.createTable( "MapEventEffect" , "MapEventNum00"  , MapResPath.ImageKind.Def );
			if( positiveTable == null )
			{
				Log.i ("Error!! No Load Sprite attachNumberSprites00" );
				return ;
			}
		}
		if( negativeTable == null )
		{
			negativeTable = MapNumberSpriteTable.createTable( "MapEventEffect" , "MapEventNum01"  , MapResPath.ImageKind.Def );
			if( negativeTable == null )
			{
				Log.i ("Error!! No Load Sprite attachNumberSprites01" );
				return ;
			}
		}
		
		// Setting spriteTable before calling the base keeps the base from creating a table of its
		// own.
		spriteTable  = positiveTable;
		base.attachNumberSprites( depth );
	}
	protected override void detachNumberSprites()
	{
		// spriteTable is cleared first so the base detach does not delete one of these two tables
		// a second time.
		spriteTable = null;
		if( positiveTable != null )
		{
			MapNumberSpriteTable.deleteTable( positiveTable );
			positiveTable = null;
		}
		if( negativeTable != null )
		{
			MapNumberSpriteTable.deleteTable( negativeTable );
			negativeTable = null;
		}
		
		base.detachNumberSprites();
	}
	
	override public void setDigitView( int digit, int num, bool flag )
	{
		if( num >= 11 )
		{
			num = 10;
		}
		base.setDigitView( digit, num, flag );
	}

	public void setValue( int value , bool forcedNegative )
	{
		// A value of 0 with forcedNegative selects the negative table.
		if( value < 0 || (value == 0 && forcedNegative ) )
		{
			spriteTable = negativeTable;
		}
		else
		{
			spriteTable = positiveTable;
		}

		base.setValue( value );
	}

	override public void setValue( int value )
	{
		// The single-argument overload treats 0 as non-negative.
		setValue( value , false );
	}
}
