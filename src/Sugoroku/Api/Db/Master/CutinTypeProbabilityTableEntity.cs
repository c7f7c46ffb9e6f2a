/*
 * Holds the cut-in lottery tables built from the server's cut-in rate rows, one table per slot
 * object id, in a static dictionary shared by all callers. create rebuilds the dictionary and
 * gives each row twelve entries, one per cut-in, stored in cut-in order. The static Lottely
 * converts a winning reel icon to an object id and draws a cut-in from that id's table by weight,
 * optionally switching rainbow cut-ins off. GetDummyLottelyObjects lists the object ids whose
 * table can produce a given cut-in.
 */
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.Master;

namespace Sugoroku.Api.Db.Master {
public class CutinTypeProbabilityTableEntity
{
	// 抽選テーブル.
	protected int listEnableRateNum = 0;
	protected List<CutinTypeProbabilityTable> list = new List<CutinTypeProbabilityTable>();
	// 抽選テーブル辞書.
	static Dictionary<int,CutinTypeProbabilityTableEntity> dict = null;
	
	// カットイン識別
	public enum CutinIds
	{
		None = 0,
		KerBlue,
		KerYellow,
		KerRed,
		KerRainbow,
		HeroinBlue,
		HeroinYellow,
		HeroinRed,
		HeroinRainbow,
		HeroBlue,
		HeroYellow,
		HeroRed,
		HeroRainbow,
	}
	// 抽選テーブル構造体.
	public struct CutinTypeProbabilityTable
	{
		public ushort		orderId;
		public uint			probability;
		public CutinIds		cutinId;
		
		/// <summary>
		/// An entry with orderId 0 and CutinIds.None is the empty result returned when no table
		/// applies, and isError reports it as an error.
		/// </summary>
		public CutinTypeProbabilityTable( ushort oId,uint prob,CutinIds cId )
		{
			orderId		= oId;
			probability	= prob;
			cutinId		= cId;
		}
		
		/**
		 *  エラーチェック.
		 */
		public bool isError()
		{
			// IDが登録されていない.
			if( this.orderId <= 0 )
			{
				return true;
			}
			// カットインが設定されていない.
			if( (int)this.cutinId <= 0 )
			{
				return true;
			}
			return false;
		}
		
	}

	/**
	 *  抽選テーブルの作成.
	 */
	public static void create( IList list )
	{
		delete();
		if( list == null )
		{
			return;
		}
		dict = new Dictionary<int,CutinTypeProbabilityTableEntity>();
		CutinTypeProbabilityTableEntity entity = null;
		// Each row becomes its own entity keyed by object_id (-1 when absent). A repeated
		// object_id makes Dictionary.Add throw ArgumentException, which stops the build and leaves
		// the earlier rows in place.
		foreach( IDictionary idict in list)
		{
			DictionaryConverter converter = new DictionaryConverter( idict );
			int lotId = converter.convertInt( "object_id", -1 );
			// 評価値の設定.
			entity = new CutinTypeProbabilityTableEntity();
			// Entries are added in ascending cutinId, so each one lands at the end and its list
			// index equals cutinId - 1. GetDummyLottelyObjects and the rainbow rule in Lottely
			// both depend on this.
			entity.Add( new CutinTypeProbabilityTable( 1,converter.convertUInt( "mascot_blue", 0 ),CutinIds.KerBlue                          ) );
			entity.Add( new CutinTypeProbabilityTable( 2,converter.convertUInt( "mascot_yellow", 0 ),CutinIds.KerYellow                        ) );
			entity.Add( new CutinTypeProbabilityTable( 3,converter.convertUInt( "mascot_red", 0 ),CutinIds.KerRed                              ) );
			entity.Add( new CutinTypeProbabilityTable( 4,converter.convertUInt( "mascot_rainbow", 0 ),CutinIds.KerRainbow                      ) );
			entity.Add( new CutinTypeProbabilityTable( 5,converter.convertUInt( "heroine_blue", 0 ),CutinIds.HeroinBlue                        ) );
			entity.Add( new CutinTypeProbabilityTable( 6,converter.convertUInt( "heroine_yellow", 0 ),CutinIds.HeroinYellow                    ) );
			entity.Add( new CutinTypeProbabilityTable( 7,converter.convertUInt( "heroine_red", 0 ),CutinIds.HeroinRed                          ) );
			entity.Add( new CutinTypeProbabilityTable( 8,converter.convertUInt( "heroine_rainbow", 0 ),CutinIds.HeroinRainbow                  ) );
			entity.Add( new CutinTypeProbabilityTable( 9,converter.convertUInt( "hero_blue", 0 ),CutinIds.HeroBlue                             ) );
			entity.Add( new CutinTypeProbabilityTable(10,converter.convertUInt( "hero_yellow", 0 ),CutinIds.HeroYellow                         ) );
			entity.Add( new CutinTypeProbabilityTable(11,converter.convertUInt( "hero_red", 0 ),CutinIds.HeroRed                               ) );
			entity.Add( new CutinTypeProbabilityTable(12,converter.convertUInt( "hero_rainbow", 0 ),CutinIds.HeroRainbow                       ) );
			
			dict.Add( lotId, entity );
		}
	}
	/**
	 *  抽選テーブルの削除.
	 */
	public static void delete()
	{
		if( dict != null )
		{
			dict.Clear();
			dict = null;
		}
	}
	
	/**
	 *  抽選テーブルから抽選.
	 */
	public static CutinTypeProbabilityTable Lottely( MapReelData.IconType winningId, bool fRainbowOff )
	{
		// The reel icon is converted to an object id because the tables are keyed by object_id;
		// when that id has no table, the empty None entry is returned.
		int objId = (int)SlotProbabilityTableEntity.convertIdReelToObj( winningId );
		if( dict == null || !dict.ContainsKey( objId ) )
		{
			return new CutinTypeProbabilityTable(0,0,CutinIds.None);
		}
		return dict[ objId ].Lottely( fRainbowOff );
	}
	
	/**
	 *  抽選テーブルからダミー生成用リストを取得.
	 */
	public static SlotProbabilityTableEntity.ObjectIds[] GetDummyLottelyObjects( CutinIds cutinId )
	{
		if( dict == null )
		{
			return null;
		}
		if( cutinId == CutinIds.None )
		{
			return null;
		}
		List<SlotProbabilityTableEntity.ObjectIds> objIds = new List<SlotProbabilityTableEntity.ObjectIds>();
		foreach( int key in dict.Keys )
		{
			if( dict[ key ] == null || dict[ key ].list == null )
			{
				continue;
			}
			// The index is cutinId - 1 because create stores the twelve entries in cutinId order;
			// for example, HeroRed (11) reads slot 10.
			if( dict[ key ].list[ (int)cutinId -1 ].probability > 0 )
			{
				// The key is the object_id the table was built from, cast back to the object id
				// enum.
				objIds.Add( (SlotProbabilityTableEntity.ObjectIds)key );
			}
		}
		return objIds.ToArray();
	}
	
	/**
	 *  抽選テーブルの追加.
	 */
	void Add( CutinTypeProbabilityTable table )
	{
		if( list == null )
		{
			return;
		}
		// orderIdの順に登録する.
		int idx = 0;
		int max = list.Count;
		// Scans from the end for the last entry whose cutinId is not greater and inserts just
		// after it, which keeps the list sorted with equal ids in arrival order. If no entry
		// qualifies, idx stays 0 and the new entry goes first.
		for( int i = max-1; i >= 0; i-- )
		{
			if( (int)table.cutinId >= (int)list[ i ].cutinId )
			{
				idx = i+1;
				break;
			}
		}
		if( idx >= max )
		{
			// 追加.
			list.Add( table );
		}
		else
		{
			// 挿入.
			list.Insert( idx, table );
		}
		// listEnableRateNum counts the entries added with a nonzero weight; Lottely reads it to
		// decide whether rainbow entries may be switched off.
		if( table.probability > 0 )
		{
			this.listEnableRateNum++;
		}
	}
	
	/**
	 *  領域から抽選.
	 */
	CutinTypeProbabilityTable Lottely( bool fRainbowOff )
	{
		if( list==null || list.Count==0 )
		{
			Log.i( "++ Lottely HitCutin Error!!" );
			return new CutinTypeProbabilityTable(0,0,CutinIds.None);
		}
		
		// 確率を算出
		int max = list.Count;
		int[] rateArr = new int[ max ];
		uint totalrate = 0;
		for( int i=0; i<max; i++ )
		{
			// 確率を算出.
			rateArr[ i ] = (int)list[ i ].probability;
			// Indices 3, 7 and 11 hold KerRainbow, HeroinRainbow and HeroRainbow. They are zeroed
			// only when more than one entry has weight, so a row whose only weight is a single
			// rainbow entry still draws it.
			if( ( fRainbowOff ) && ( this.listEnableRateNum > 1 ) && ( (i&3) == 3) )
			{
				// 虹輝オフ.
				rateArr[ i ] = 0;
			}
			totalrate	+= (uint)rateArr[ i ];
		}
		// When every weight is zero, for example all columns are 0 or only rainbow weights remain
		// under fRainbowOff, no cut-in occurs and the None entry is returned.
		if( totalrate == 0 )
		{
			// カットインが発生しない場合.
			return new CutinTypeProbabilityTable(0,0,CutinIds.None);
		}
		
		// 確定した確率で結果を取得.
		var idx = MyUtils.lottely( rateArr );
		
		// エラーチェック.
		if( idx < 0 || idx >= max )
		{
			// If MyUtils.lottely returns an index outside the list, the first entry is used
			// instead.
			idx = 0;
		}
		return this.list[ idx ];
	}
	
	
}
}
