/*
 * Holds the slot item lottery tables, one per lot_id, in a static dictionary, and converts between
 * slot object ids and reel icons. create groups valid server rows by lot_id and keeps each table
 * sorted by objectId. Lottely draws one row by probability weight after removing rows barred by
 * the static fNoBlank, fNoEventPoint and fNoLithgraph flags or by an excluded id. It moves a
 * barred Lithograph weight onto the red treasure box and lets MapSkillManager narrow the draw to
 * the red, silver and gold boxes. LottelyInObjectTable instead picks uniformly among given ids
 * that have weight, and Get looks up a single row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sugoroku.Api.Db.Master;

namespace Sugoroku.Api.Db.Master {
public class SlotProbabilityTableEntity
{
	// スロットのNoBlankフラグ.
	public static bool fNoBlank = false;
	// スロットのNoEPフラグ.
	public static bool fNoEventPoint = false;
	// スロットのNoLgフラグ.
	public static bool fNoLithgraph = false;
	// 抽選テーブル.
	protected List<SlotProbabilityTable> list = new List<SlotProbabilityTable>();
	// 抽選テーブル辞書.
	static Dictionary<int,SlotProbabilityTableEntity> dict = null;
	// ダミー抽選リスト種別.
	public enum ObjectIds : uint
	{
		None  = 0,	// 0=無し
		TresureBoxRed,    // 赤宝箱
		TresureBoxSilver, // 白銀宝箱
		TresureBoxGold,   // 黄金宝箱
		TresureBoxBlack,  // 漆黒宝箱
		TresureBoxRainbow,// 虹輝宝箱
		Skill = 10,		  // スキル系
		CardRed,		  // 赤カード(5種)
		CardWhite,		  // 白カード(5種)
		CardGold,		  // 金カード(5種)
		CardBlack,		  // 黒カード(5種)
		CardRainbow,	  // 虹カード(5種)
		Medal = 102,	  // 罐詰
		Soul,			  // 魂
		MagicStone,		  // 魔法石
		Exp = 110,		  // EXP
		AncientDocOfLife, // 生命の古文書
		AncientDocOfPower,// 力の古文書
		EventPoint = 200, // イベントポイント
		Red7 = 900,		  // 赤7
		Blue7,			  // 青7
		RecoverHP,		  // HP回復
		HPUP,			  // 最大HP+
		ATKUP,			  // 攻撃力+
		Lithograph,		  // スロットリール抽選ロック(*スロット終了後使用！)
		TicketR7,		  // チケット:赤7
		TicketB7,		  // チケット:青7
		TicketOrb,		  // チケット:オーブ降臨
		TicketChgRate,	  // チケット:色チェンジ
		Orb,			  // オーブ(擬似オーブ増加用)
		Blank = 999,	  // NoBlank用
	};
	
	// 抽選テーブル構造体.
	public struct SlotProbabilityTable
	{
		public ushort		orderId;
		public uint			probability;
		public ObjectIds	objectId;
		public ushort 		baseAmount;
		public ushort		magnificationId;
		
		/**
		 *  データの設定.
		 */
		public void initialize( DictionaryConverter converter )
		{
			this.orderId       	    = (ushort)converter.convertInt( "order_id", 0 );
			this.probability   	    = converter.convertUInt( "probability", 0 );
			this.objectId      	    = (ObjectIds)converter.convertInt( "object_id", 0 );
			this.baseAmount    	    = (ushort)converter.convertInt( "base_amount", 1 );
			// base_amount defaults to 1 when missing, and a stored 0 is also raised to 1, so
			// baseAmount is always at least 1.
			if( baseAmount <= 0 )
			{
				baseAmount = 1;
			}
			this.magnificationId    = (ushort)converter.convertInt( "magnification_id", 0 );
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
			// オブジェクトが設定されていない.
			if( (uint)this.objectId <= 0 )
			{
				return true;
			}
			return false;
		}
		
	}
	
	// 指定のイコンをリールのイコンに変換
	public static MapReelData.IconType convertIdObjToReel( ObjectIds objId )
	{
		// Most ids map to the icon of the same name, but Soul maps to TresureSlotMax, Orb to
		// CommonMax and Blank to None. Ids with no case, such as the card ids and None, fall
		// through to the red treasure box.
		switch( objId )
		{
		case ObjectIds.Medal			 : return MapReelData.IconType.Medal;			// 罐詰
		case ObjectIds.Exp				 : return MapReelData.IconType.Exp;				// EXP
		case ObjectIds.TresureBoxRed	 : return MapReelData.IconType.TresureBoxRed;	// 赤宝箱
		case ObjectIds.TresureBoxSilver	 : return MapReelData.IconType.TresureBoxSilver;// 銀宝箱
		case ObjectIds.TresureBoxGold	 : return MapReelData.IconType.TresureBoxGold;	// 金宝箱
		case ObjectIds.TresureBoxBlack	 : return MapReelData.IconType.TresureBoxBlack;	// 黒宝箱
		case ObjectIds.TresureBoxRainbow : return MapReelData.IconType.TresureBoxRainbow;// 虹宝箱
		case ObjectIds.Skill			 : return MapReelData.IconType.Skill;			// スキル
		case ObjectIds.Soul				 : return MapReelData.IconType.TresureSlotMax;	// 魂
		case ObjectIds.MagicStone		 : return MapReelData.IconType.MagicStone;		// 魔法石
		case ObjectIds.Red7				 : return MapReelData.IconType.Red7;			// 赤7
		case ObjectIds.Blue7			 : return MapReelData.IconType.Blue7;			// 青7
		case ObjectIds.RecoverHP		 : return MapReelData.IconType.RecoverHP;		// HP回復
		case ObjectIds.HPUP				 : return MapReelData.IconType.HPUP;			// 最大HP+
		case ObjectIds.ATKUP			 : return MapReelData.IconType.ATKUP;			// 攻撃力+
		case ObjectIds.Lithograph		 : return MapReelData.IconType.Lithograph;		// リール抽選ロック
		case ObjectIds.TicketR7			 : return MapReelData.IconType.TicketR7;		// チケット:赤7
		case ObjectIds.TicketB7			 : return MapReelData.IconType.TicketB7;		// チケット:青7
		case ObjectIds.TicketOrb		 : return MapReelData.IconType.TicketOrb;		// チケット:オーブ降臨
		case ObjectIds.TicketChgRate	 : return MapReelData.IconType.TicketChgRate;	// チケット:色チェンジ
		case ObjectIds.EventPoint		 : return MapReelData.IconType.EventPoint;		// EventPoint
		case ObjectIds.AncientDocOfLife	 : return MapReelData.IconType.AncientDocOfLife;// 生命の古文書
		case ObjectIds.AncientDocOfPower : return MapReelData.IconType.AncientDocOfPower;// 力の古文書
		case ObjectIds.Orb				 : return MapReelData.IconType.CommonMax;		// オーブ
		case ObjectIds.Blank			 : return MapReelData.IconType.None;			// Blank
		default							 : return MapReelData.IconType.TresureBoxRed;	// 赤宝箱
		}
	}
	// 指定のリールイコンをイコンに変換
	public static ObjectIds convertIdReelToObj( MapReelData.IconType reelId )
	{
		// Reverses convertIdObjToReel for every listed icon, so a round trip returns the starting
		// value for each of them; any other icon becomes the red treasure box.
		switch( reelId )
		{
		case MapReelData.IconType.Medal			       : return ObjectIds.Medal;			 // 罐詰
		case MapReelData.IconType.Exp				   : return ObjectIds.Exp;				 // EXP
		case MapReelData.IconType.TresureBoxRed		   : return ObjectIds.TresureBoxRed;	 // 赤宝箱
		case MapReelData.IconType.TresureBoxSilver	   : return ObjectIds.TresureBoxSilver;	 // 銀宝箱
		case MapReelData.IconType.TresureBoxGold	   : return ObjectIds.TresureBoxGold;	 // 金宝箱
		case MapReelData.IconType.TresureBoxBlack	   : return ObjectIds.TresureBoxBlack;	 // 漆黒宝箱
		case MapReelData.IconType.TresureBoxRainbow	   : return ObjectIds.TresureBoxRainbow; // 虹輝宝箱
		case MapReelData.IconType.Skill				   : return ObjectIds.Skill;			 // スキル
		case MapReelData.IconType.TresureSlotMax	   : return ObjectIds.Soul;				 // 魂
		case MapReelData.IconType.MagicStone		   : return ObjectIds.MagicStone;		 // 魔法石
		case MapReelData.IconType.Red7				   : return ObjectIds.Red7;				 // 赤7
		case MapReelData.IconType.Blue7				   : return ObjectIds.Blue7;			 // 青7
		case MapReelData.IconType.RecoverHP			   : return ObjectIds.RecoverHP;		 // HP回復
		case MapReelData.IconType.HPUP				   : return ObjectIds.HPUP;				 // 最大HP+
		case MapReelData.IconType.ATKUP				   : return ObjectIds.ATKUP;			 // 攻撃力+
		case MapReelData.IconType.Lithograph		   : return ObjectIds.Lithograph;		 // リール抽選ロック
		case MapReelData.IconType.TicketR7			   : return ObjectIds.TicketR7;			 // チケット:赤7
		case MapReelData.IconType.TicketB7			   : return ObjectIds.TicketB7;			 // チケット:青7
		case MapReelData.IconType.TicketOrb			   : return ObjectIds.TicketOrb;		 // チケット:オーブ降臨
		case MapReelData.IconType.TicketChgRate		   : return ObjectIds.TicketChgRate;	 // チケット:色チェンジ
		case MapReelData.IconType.EventPoint		   : return ObjectIds.EventPoint;		 // EventPoint
		case MapReelData.IconType.AncientDocOfLife	   : return ObjectIds.AncientDocOfLife;	 // 生命の古文書
		case MapReelData.IconType.AncientDocOfPower	   : return ObjectIds.AncientDocOfPower; // 力の古文書
		case MapReelData.IconType.CommonMax			   : return ObjectIds.Orb;				 // オーブ
		case MapReelData.IconType.None				   : return ObjectIds.Blank;			 // Blank
		default										   : return ObjectIds.TresureBoxRed;	 // 赤宝箱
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
		dict = new Dictionary<int,SlotProbabilityTableEntity>();
		foreach( IDictionary idict in list)
		{
			DictionaryConverter converter = new DictionaryConverter( idict );
			// Rows without lot_id (-1) or failing isError (order_id 0 or object_id 0) are skipped;
			// the rest join the table for their lot_id.
			int lotId = converter.convertInt( "lot_id", -1 );
			if( lotId < 0 )
			{
				continue;
			}
			else
			{
				// 1つのデータを取得
				SlotProbabilityTable table = new SlotProbabilityTable();
				table.initialize( converter );
				if( table.isError() )
				{
					continue;
				}
				
				// データのセット.
				SlotProbabilityTableEntity entity = null;
				if( dict.ContainsKey( lotId ) )
				{
					entity = dict[ lotId ];
				}
				else
				{
					entity = new SlotProbabilityTableEntity();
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
	public static SlotProbabilityTable Lottely( int lot_id, ObjectIds no_obj_id = ObjectIds.None )
	{
		// With no table for lot_id, a default row comes back whose objectId None marks it as
		// empty; Get and LottelyInObjectTable below behave the same way.
		if( dict == null || !dict.ContainsKey( lot_id ) )
		{
			return new SlotProbabilityTable();
		}
		return dict[ lot_id ].Lottely( no_obj_id );
	}
	/**
	 *  抽選テーブル枠から指定のアイテムを取得.
	 */
	public static SlotProbabilityTable Get( int lot_id, ObjectIds _id )
	{
		if( dict == null || !dict.ContainsKey( lot_id ) )
		{
			return new SlotProbabilityTable();
		}
		return dict[ lot_id ].Get( _id );
	}
	
	/**
	 *  設定された抽選テーブル枠から抽選.
	 */
	public static SlotProbabilityTable LottelyInObjectTable( int lot_id, ObjectIds[] objectIds )
	{
		if( dict == null || !dict.ContainsKey( lot_id ) )
		{
			return new SlotProbabilityTable();
		}
		return dict[ lot_id ].LottelyInObjectTable( objectIds );
	}
	
	/**
	 *  抽選テーブルの追加.
	 */
	void Add( SlotProbabilityTable table )
	{
		if( list == null )
		{
			return;
		}
		// objectIdの順に登録する.
		int idx = 0;
		int max = list.Count;
		// Keeps the list sorted by objectId with equal ids in arrival order; for example, ids [1,
		// 10, 900] plus a new 10 puts it at index 2. The treasure-box step in Lottely relies on
		// boxes sorting first.
		for( int i = max-1; i >= 0; i-- )
		{
			if( (uint)table.objectId >= (uint)list[ i ].objectId )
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
	}
	
	/**
	 *  領域から抽選.
	 */
	SlotProbabilityTable Lottely( ObjectIds no_obj_id )
	{
		if( list==null || list.Count==0 )
		{
			Log.i( "++ Lottely HitItem Error!!" );
			return new SlotProbabilityTable();
		}
		
		int i;
		int max = list.Count;
		
		// 確率を算出
		int[] rateArr = new int[ max ];
		
		// Records the red treasure box index (the last one if repeated) so that a barred
		// Lithograph weight can be moved onto it.
		int indexChestRed = -1;
		for( i=0; i<max; i++ )
		{
			if( list[i].objectId == ObjectIds.TresureBoxRed )
			{
				indexChestRed = i;
			}
			rateArr[i] = 0;
		}
		uint totalrate = 0;
		int r;
		// totalrate is summed in the loop's increment, so it runs on continue as well. Barred rows
		// add 0 unless they are a Lithograph moved onto the red box, whose weight stays in the
		// total.
		for( i=0; i<max; totalrate += (uint)r, i++ )
		{
			// 確率を算出.
			r = (int)list[ i ].probability;
			rateArr[ i ] += r;
			// A row is barred when its flag is set for Blank, EventPoint or Lithograph, or when
			// no_obj_id names its objectId; every other row keeps its weight through continue.
			if( ( fNoBlank ) && ( list[ i ].objectId == ObjectIds.Blank ) )
			{
				// NoBlank.
			}
			else if( ( fNoEventPoint ) && ( list[ i ].objectId == ObjectIds.EventPoint ) )
			{
				// NoEP.
			}
			else if( ( fNoLithgraph ) && ( list[ i ].objectId == ObjectIds.Lithograph ) )
			{
				// NoLg.
			}
			else if(  no_obj_id == ObjectIds.None )
			{
				// 抽選.
				continue;
			}
			else if( list[ i ].objectId != no_obj_id )
			{
				// 除外IDではない.
				continue;
			}
			
			// 石版の確率は赤宝箱に加える.
			if( ( list[ i ].objectId == ObjectIds.Lithograph ) && ( indexChestRed >= 0 ) )
			{
				rateArr[ indexChestRed ] += r;
			}
			else
			{
				// 無しは抽選外.
				r = 0;
			}
			// The barred row's own weight is cleared in either case. For example, red box 20 and
			// Lithograph 5 under fNoLithgraph give red 25 and Lithograph 0, with the total
			// unchanged.
			rateArr[ i ] = 0;
		}
		// NoIdを指定外場合、宝箱が抽選に当たらない場合は降格する.
		if( no_obj_id == ObjectIds.None )
		{
			// With no excluded id, startIdx is the first row above TresureBoxGold. It is greater
			// than 0 only when red, silver or gold box rows exist, since they sort first.
			int startIdx = -1;
			for( i=0; i<max; i++ )
			{
				if( (uint)list[ i ].objectId > (uint)ObjectIds.TresureBoxGold )
				{
					startIdx = i;
					break;
				}
			}
			if( startIdx > 0 )
			{
				int odds = 0;
				for( i=0; i<startIdx; i++ )
				{
					odds += rateArr[ i ];
				}
				// boxRate is the boxes' share of the total; for example, box weights 30, 20 and 10
				// out of 100 give 0.6. When isHitTresureBox returns true for it, every later row
				// is zeroed, so the draw is among the boxes only.
				float boxRate = odds/(float)totalrate;
				if( MapSkillManager.Instance.isHitTresureBox( boxRate, false ) )
				{
					// 抽選結果が宝箱なので、抽選外.
					for( i=startIdx; i<max; i++ )
					{
						rateArr[ i ] = 0;
					}
				}
			}
		}
		
		// 確定した確率で結果を取得.
		var idx = MyUtils.lottely( rateArr );
		
		// エラーチェック.
		if( idx < 0 || idx >= max )
		{
			// If MyUtils.lottely returns an index outside the list, the first row is used instead.
			idx = 0;
		}
		Log.i( "++ Lottely HitItem( NoItem="+no_obj_id+" )!! "+list[ idx ].objectId );
		return list[ idx ];
	}
	
	/**
	 *  外部から抽選.
	 */
	public SlotProbabilityTable LottelyInObjectTable( ObjectIds[] objectIds )
	{
		// objectIdsがnullなら、無しで抽選.
		if( objectIds == null )
		{
			// A null id list behaves as a plain weighted draw with no excluded id.
			return Lottely( ObjectIds.None );
		}
		
		if( this.list==null || this.list.Count==0 )
		{
			return new SlotProbabilityTable();
		}
		
		// 設定されたobjectIdsから、抽選テーブルの該当IDを抽選したのみを除いて削除
		List<int> checkList = new List<int>();
		int max = objectIds.Length;
		for( int i=0; i<max; i++)
		{
			// Ids absent from this table or with zero probability are ignored; a repeated id adds
			// its row again and so raises its chance.
			int lotIdx = IndexOf( objectIds[ i ] );
			if( lotIdx < 0 )
			{
				// 指定されたリストに存在しないので対象外.
				continue;
			}
			
			// 確率が設定されているなら、候補に上げる.
			if( this.list[ lotIdx ].probability > 0 )
			{
				checkList.Add( lotIdx );
			}
		}
		// 候補がなければ終了.
		if( checkList.Count <= 0 )
		{
			return new SlotProbabilityTable();
		}
		// 候補から抽選結果を取得.
		int ix = UnityEngine.Random.Range( 0, checkList.Count );
		return this.list[ checkList[ ix ] ];
	}
	
	/**
	 *  指定IDの番号.
	 */
	int IndexOf( ObjectIds objId )
	{
		if( list == null )
		{
			return -1;
		}
		// リストのサイズ分Forを実行.
		int max = list.Count;
		// Returns the index of the first row with the id, or -1; Get turns -1 into a default row.
		for( int i=0; i<max; i++ )
		{
			// objectId一致.
			if( list[ i ].objectId == objId )
			{
				return i;
			}
		}
		// 見つからなかった.
		return -1;
	}
	
	/**
	 *  指定IDの情報.
	 */
	public SlotProbabilityTable Get( ObjectIds objId )
	{
		int idx = IndexOf( objId );
		if( idx < 0 )
		{
			return new SlotProbabilityTable();
		}
		return list[ idx ];
	}
	
}
}
