/*
 * Reads one stage map from a binary file into a grid of MapMassSetData, trap replacement lists and
 * warp lookup tables. createInstance builds the file name from map type, world and stage, reads it
 * and runs initialize, which parses the header, the cells and the trap section in that order and
 * then scans the grid for warp masses. Cell creation and the warp scan both consult
 * MapMassMasterDataTable, so it must be initialized first. getRate still answers 1 after release.
 */
using System;

using Sugoroku.Api.Db.Master;

public class MapStageInfo {

	/// <summary>
	/// The numeric value is used as the C number in the stage file name.
	/// </summary>
	public enum MapDataType : int {
		None				= -1,
		
		Normal				= 0,
		JackPot				= 1,
		UltraJackPot		= 2,
		Events				= 3,
		Weekly				= 4,
		Legend				= 5,
		PickUp				= 6,
		// MapPlayInfo: types up to this keep their position in CurrentMass, the others in PrevMass
		PrevMass			= UltraJackPot,
	}

	public enum GetRateType : ushort {
		Medal				= 0,
		Exp,
		Encount,

		Max
	}

	public const float	MASS_SIZE_W	= 78.0f;
	public const float	MASS_SIZE_H	= 39.0f;

	public const short	WARP_MAX	= 7;
	public const short	TRAP_MAX	= 3;
	public const short	TRAP_CHG_MAX	= 9;
	
	public float		baseX { get; private set; }
	public float		baseY { get; private set; }
	
	
	/// <summary>
	/// A mass id is y * massWNum + x over this table; null cells are masses that createInstance
	/// rejected.
	/// </summary>
	public MapMassSetData[,]	mapMassSetDataTable{ get; private set; }	// [h,w]
	
	public int					massWNum { get; private set; }
	public int					massHNum { get; private set; }

	public int[]				warpOutMassIdTable { get; private set; }
	/// <summary>
	/// Two slots per warp id: the first WarpBoth mass found in row-major order fills slot 0, and
	/// every later one overwrites slot 1.
	/// </summary>
	public int[,]				warpBothMassIdTable { get; private set; }

	public int[,]				trapEventDataTable { get; private set; }
	
	public int					bossId { get; private set; }

	public MapStageInfo() {
	}

	/// <summary>
	/// Warp tables are reset to -1 before the data checks, so they exist even when parsing stops
	/// early.
	/// </summary>
	bool initialize(byte[] data) {

		warpOutMassIdTable	= new int[WARP_MAX];
		warpBothMassIdTable	= new int[WARP_MAX,2];
		for( int i=0; i<WARP_MAX; i++ ) {
			warpOutMassIdTable[i]	= -1;
			warpBothMassIdTable[i,0]	= -1;
			warpBothMassIdTable[i,1]	= -1;
		}
		
		if(data == null) {
			return false;
		}
		
		int nowReadPos = 0;
		int dataMax = data.Length;
		
		// STAG : File Type
		if(	data[nowReadPos]   != 'S' ||
		   data[nowReadPos+1] != 'T' ||
		   data[nowReadPos+2] != 'A' ||
		   data[nowReadPos+3] != 'G' ) {
			return false;
		}
		nowReadPos = nowReadPos + 4;

		// Header after STAG: short width, short height, then int base X and Y in hundredths, so
		// 12345 reads as 123.45.
		massWNum = MyFileAccess.readShort(data,nowReadPos);
		nowReadPos = nowReadPos + 2;
		massHNum = MyFileAccess.readShort(data,nowReadPos);
		nowReadPos = nowReadPos + 2;
		
		baseX = (float)MyFileAccess.readInt(data,nowReadPos) * 0.01f;
		nowReadPos = nowReadPos + 4;
		baseY = (float)MyFileAccess.readInt(data,nowReadPos) * 0.01f;
		nowReadPos = nowReadPos + 4;

		mapMassSetDataTable = new MapMassSetData[massHNum,massWNum];
		for( int h=0; h<massHNum; h++ ) {
			for( int w=0; w<massWNum; w++ ) {
				// Each cell record is 14 bytes: two skipped shorts, a short kind, int direction
				// bits and an int to-goal count.
				nowReadPos = nowReadPos + 2;
				nowReadPos = nowReadPos + 2;
				short _massKind = MyFileAccess.readShort(data,nowReadPos);
				nowReadPos = nowReadPos + 2;
				int _massDirectBit = MyFileAccess.readInt(data,nowReadPos);
				nowReadPos = nowReadPos + 4;
				
				int _toGoalMassCount = MyFileAccess.readInt(data,nowReadPos);
				nowReadPos = nowReadPos + 4;
				
				// Shifting the direction bits by 16 matches the MapMassSetData layout: kind 5 with
				// bits 0x21 packs to 0x00210005.
				mapMassSetDataTable[h,w] = MapMassSetData.createInstance((_massDirectBit<<16) | _massKind,_toGoalMassCount,-1);
			}
		}
		
		gettingRateTable = new float[(int)GetRateType.Max];
		for( int i=0; i<(int)GetRateType.Max; i++ ) {
			gettingRateTable[i] = 1.0f;
		}

		// マス効果のトラップ置き換え
		trapEventDataTable = new int[TRAP_MAX,TRAP_CHG_MAX];
		// Trap section: three rows, each a short group id, a short count, then count pairs of mass
		// id and kind; a row whose group id is outside 0 to 2 has its pairs left unread.
		for( int i=0; i<TRAP_MAX; i++ ) {
			int calcId = MyFileAccess.readShort(data,nowReadPos);
			nowReadPos = nowReadPos + 2;
			int dataNum = MyFileAccess.readShort(data,nowReadPos);
			nowReadPos = nowReadPos + 2;

			int j = 0;
			if( calcId >= 0 && calcId < TRAP_MAX ) {
				for( ; j<dataNum; j++ ) {
					
					int massId = MyFileAccess.readShort(data,nowReadPos);
					nowReadPos = nowReadPos + 2;
					
					int massKind = MyFileAccess.readShort(data,nowReadPos);
					nowReadPos = nowReadPos + 2;

					trapEventDataTable[calcId,j] = massId;

					if( massId < 0 ) {
						continue;
					}

					// With massWNum 10, mass id 23 gives mx 3 and my 2.
					int mx = massId % massWNum;
					int my = massId / massWNum;
					if( mapMassSetDataTable[my,mx] == null ) {
						continue;
					}
					mapMassSetDataTable[my,mx].setTrapMassKindId(massKind);
				}
			}
			// Marks the slots after the last read entry with -1, so a count of 4 leaves slots 4 to
			// 8 as -1.
			for( ; calcId >= 0 && calcId < TRAP_MAX && j<TRAP_CHG_MAX; j++ ) {
				trapEventDataTable[calcId,j] = -1;
			}
		}
		
		// 特殊マス検索
		for( int y=0; y<massHNum; y++) {
			for( int x=0; x<massWNum; x++) {
				
				MapMassSetData data_t = mapMassSetDataTable[y,x];
				
				if( data_t == null ) {
					continue;
				}
				
				MapEvent evt = MapMassMasterDataTable.getMasterData(data_t.massKindId);
				if( evt == null ) {
					continue;
				}
				
				// The warp id comes from the master event's first param; ids outside 0 to 6 are
				// ignored.
				int mid = (y*massWNum) + x;
				
				if( evt.eventType == MapEventDefine.MapEventType.WarpOut ) {
					int warpId = evt.getParam(0,-1);
					if( warpId >= 0 && warpId < WARP_MAX ) {
						warpOutMassIdTable[warpId] = mid;
					}
				} else if( evt.eventType == MapEventDefine.MapEventType.WarpBoth ) {
					int warpId = evt.getParam(0,-1);
					if( warpId >= 0 && warpId < WARP_MAX ) {
						if( warpBothMassIdTable[warpId,0] < 0 ) {
							warpBothMassIdTable[warpId,0] = mid;
						} else {
							warpBothMassIdTable[warpId,1] = mid;
						}
					}
				}
				evt = null;
			}
		}
		
		return true;
	}
	
	public void release() {
		mapMassSetDataTable = null;
		gettingRateTable = null;

		warpOutMassIdTable = null;
		warpBothMassIdTable = null;
	}


	private float[]			gettingRateTable;
	
	public float getRate(GetRateType _type) {
		if( gettingRateTable == null ) {
			return 1.0f;
		}
		return gettingRateTable[(int)_type];
	}
	
	
	/// <summary>
	/// JackPot and UltraJackPot always load world 1, stage 1; Events, world 2, stage 5 reads
	/// bin/Map/C03_W02_S05. Returns null if the file cannot be read.
	/// </summary>
	public static MapStageInfo createInstance(MapDataType mapDataType,int worldId,int stageId) {
		MapStageInfo instance = null;
		
		string mapName = "";
        int chapterId = (int)mapDataType;

		if( mapDataType == MapDataType.JackPot ||
		    mapDataType == MapDataType.UltraJackPot ) {
			worldId = 1;
			stageId = 1;
		}

		mapName = string.Format("C{0:D2}_W{1:D2}_S{2:D2}",chapterId,worldId,stageId);

		
		String path = "bin/Map/"+mapName;
		
		byte[] read_data = MyFileAccess.readBinary(path);
		
		// データ読み込み
		if(read_data != null) {
			instance = new MapStageInfo();
			instance.initialize(read_data);
		}
		
		return instance;
	}

	/// <summary>
	/// Any category not listed maps to None.
	/// </summary>
	public static MapDataType convertWorldCategoryToMapDataType(int serverCategory) {

		switch((WorldMasterTableEntity.CATEGORY_ID)serverCategory) {
		case WorldMasterTableEntity.CATEGORY_ID.Normal:
			return MapDataType.Normal;
		case WorldMasterTableEntity.CATEGORY_ID.JackPot:
			return MapDataType.JackPot;
		case WorldMasterTableEntity.CATEGORY_ID.UltraJackPot:
			return MapDataType.UltraJackPot;
		case WorldMasterTableEntity.CATEGORY_ID.Events:
			return MapDataType.Events;
		case WorldMasterTableEntity.CATEGORY_ID.Weekly:
			return MapDataType.Weekly;
		case WorldMasterTableEntity.CATEGORY_ID.Legend:
			return MapDataType.Legend;
		case WorldMasterTableEntity.CATEGORY_ID.PickUp:
			return MapDataType.PickUp;
		}
		
		return MapDataType.None;
	}


}
