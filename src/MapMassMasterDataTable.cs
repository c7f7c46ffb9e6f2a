/// <summary>
/// Loads the mass event master from a binary file into a static array indexed by event id and
/// answers lookups from it. initialize builds a default event (type None, next id -1, no params),
/// then expects a four-byte EVNT tag, an int record count stored in DATA_MAX, and per record a
/// short id, short event type, short next id, short param count and that many ints. getMasterData
/// returns the default event while no table exists or for ids outside 0 to DATA_MAX-1; after
/// release both are null, so it returns null until initialize runs again.
/// </summary>
public class MapMassMasterDataTable {

	private static MapEvent[]	massMasterDataTable	= null;
    private static MapEvent defaultEvent = null; 

    public static int DATA_MAX{get;private set;}

    public MapMassMasterDataTable() {
    }


	public static void initialize() {

		defaultEvent = new MapEvent(MapEventDefine.MapEventType.None,-1,null);

		// ファイル読み込み
		byte[] readDatas = MyFileAccess.readBinary("bin/Map/MapMassEventMaster");
		
		if(readDatas != null) {
			
			int nowReadPos = 0;
			int dataMax = readDatas.Length;

			// EVNT : File Type
			if( readDatas[nowReadPos]   != 'E' ||
			   readDatas[nowReadPos+1] != 'V' ||
			   readDatas[nowReadPos+2] != 'N' ||
			   readDatas[nowReadPos+3] != 'T' ) {
				return;
			}
			nowReadPos = nowReadPos + 4;
			
			// Event数
			DATA_MAX = MyFileAccess.readInt(readDatas,nowReadPos);
			nowReadPos = nowReadPos + 4;
			
			if( DATA_MAX > 0 ) {
				massMasterDataTable = new MapEvent[DATA_MAX];
				
				for( int i=0; i<DATA_MAX; i++ ) {
					short id = MyFileAccess.readShort(readDatas,nowReadPos);
					nowReadPos = nowReadPos + 2;
					
					MapEventDefine.MapEventType eventType = (MapEventDefine.MapEventType)MyFileAccess.readShort(readDatas,nowReadPos);
					nowReadPos = nowReadPos + 2;
					short nextEventId = MyFileAccess.readShort(readDatas,nowReadPos);
					nowReadPos = nowReadPos + 2;
					
					int[] eventParam = null;
					
					int eventParamCount = MyFileAccess.readShort(readDatas,nowReadPos);
					nowReadPos = nowReadPos + 2;
					if( eventParamCount > 0 ) {
						eventParam = new int[eventParamCount];
						for( int j=0; j<eventParamCount; j++ ) {
							eventParam[j] = MyFileAccess.readInt(readDatas,nowReadPos);
							nowReadPos = nowReadPos + 4;
						}
					}
					
					// A record with an out-of-range id is read through and dropped. Ids never written
					// stay null here, and getMasterData returns that null rather than the default event.
					if( id < 0 || id >= DATA_MAX ) {
						continue;
					}
					massMasterDataTable[id] = new MapEvent(eventType,nextEventId,eventParam);
				}
			}
		}
	}

	public static void release() {
        defaultEvent = null;
		massMasterDataTable = null;
	}

	
	public static MapEvent getMasterData(int _id) {
        if (massMasterDataTable == null) {
			return defaultEvent;
		}
		if( _id < 0 || _id >= DATA_MAX ) {
			return defaultEvent;
		}
		return massMasterDataTable[_id];
	}
}
