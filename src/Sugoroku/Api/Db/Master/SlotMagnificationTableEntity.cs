/*
 * Keeps the jackpot magnification lottery tables in a static dictionary keyed by magnification_id.
 * create groups the valid server rows under that id. The static Lottely picks one table and draws
 * a row from it using each row's probability as its weight, then returns that row with its
 * magnification.
 */
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.Master;

namespace Sugoroku.Api.Db.Master {
public class SlotMagnificationTableEntity
{
	// 抽選テーブル.
	protected List<SlotMagnificationTable> list = new List<SlotMagnificationTable>();
	// 抽選テーブル辞書.
	static Dictionary<int,SlotMagnificationTableEntity> dict = null;
	
	// 抽選テーブル構造体.
	public struct SlotMagnificationTable
	{
		public ushort		orderId;
		public uint			probability;
		public ushort 		magnification;
		
		/**
		 *  データの設定.
		 */
		public void initialize( DictionaryConverter converter )
		{
			// Missing columns become 0 for order_id and probability and 1 for magnification_num;
			// an order_id of 0 then fails isError.
			this.orderId       	 = (ushort)converter.convertInt( "order_id", 0 );
			this.probability   	 = converter.convertUInt( "probability", 0 );
			this.magnification   = (ushort)converter.convertInt( "magnification_num", 1 );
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
		dict = new Dictionary<int,SlotMagnificationTableEntity>();
		foreach( IDictionary idict in list)
		{
			DictionaryConverter converter = new DictionaryConverter( idict );
			// Rows lacking magnification_id (-1) or with order_id 0 are dropped. Rows that share
			// an id are appended to the same table in arrival order, with no sorting.
			int lotId = converter.convertInt( "magnification_id", -1 );
			if( lotId < 0 )
			{
				continue;
			}
			else
			{
				// 1つのデータを取得
				SlotMagnificationTable table = new SlotMagnificationTable();
				table.initialize( converter );
				if( table.isError() )
				{
					continue;
				}
				
				// データのセット.
				SlotMagnificationTableEntity entity = null;
				if( dict.ContainsKey( lotId ) )
				{
					entity = dict[ lotId ];
				}
				else
				{
					entity = new SlotMagnificationTableEntity();
					dict.Add(lotId,entity);
				}
				entity.Add( table );
			}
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
	public static SlotMagnificationTable Lottely( int magni_id )
	{
		if( dict == null || !dict.ContainsKey( magni_id ) )
		{
			// An unknown id yields a default row whose magnification is 0, not the default of 1
			// that initialize applies.
			return new SlotMagnificationTable();
		}
		return dict[ magni_id ].Lottely();
	}
	
	/**
	 *  抽選テーブルの追加.
	 */
	void Add( SlotMagnificationTable table )
	{
		if( list == null )
		{
			return;
		}
		list.Add( table );
	}
	
	/**
	 *  領域から抽選.
	 */
	SlotMagnificationTable Lottely()
	{
		if( list==null || list.Count==0 )
		{
			Log.i( "++ Lottely HitMagni Error!!" );
			return new SlotMagnificationTable();
		}
		
		// 確率を算出
		int max = list.Count;
		int[] rateAry = new int[ max ];
		for( int i=0; i<max; i++ )
		{
			// The raw probability values are the relative weights passed to MyUtils.lottely; an
			// index it returns outside the list falls back to row 0.
			rateAry[ i ] = (int)list[ i ].probability;
		}
		
		// 確定した確率で結果を取得.
		var idx = MyUtils.lottely( rateAry );
		
		// エラーチェック.
		if( idx < 0 || idx >= max )
		{
			idx = 0;
		}
		Log.i( "++ Lottely HitMagni!! "+list[ idx ].magnification );
		return list[ idx ];
	}
}
}
