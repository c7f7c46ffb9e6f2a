/*
 * Keeps one position record from SaveManager's sugoroku data in step with this object. The
 * constructor loads the record from the PrevMass or CurrentMass slot, chosen by map type. It
 * starts the record fresh if it has no valid MapId, then writes it back. Each start, goal, now and
 * back-direction setter changes the local record and then writes it to the same slot again.
 */
using System.Runtime.InteropServices;


public class MapPlayInfo
{
	public SaveManager.SugorokuData.PositionMassInfo	saveMassInfo;
	public MapMoveInfo	moveInfo;

	public MapPlayInfo( MapStageInfo.MapDataType mType, int mId )
	{
		moveInfo = new MapMoveInfo();
		getStructData( this, mType );
		// clearStructData leaves MapId at -1, so a negative id marks an empty slot that is started
		// with this map's type and id.
		if( saveMassInfo.MapId < 0 ){
			saveMassInfo.initialize( (short)mType, (short)mId );
		}
		// The write-back makes the slot hold the record just initialized.
		setStructData( this );
	}

	public MapStageInfo.MapDataType	mapType{ 
		get{
			// Getters report None or -1 when no record is loaded.
			if (saveMassInfo == null) {
				return	MapStageInfo.MapDataType.None;
			}
			return	(MapStageInfo.MapDataType)saveMassInfo.MapType;
		}
	}
	public int	mapId{
		get{
			if (saveMassInfo == null) {
				return	-1;
			}
			return	saveMassInfo.MapId;
		}
	}
	public int	startMassId{
		get{
			if (saveMassInfo == null) {
				return	-1;
			}
			return	saveMassInfo.StartID;
		}
		set{
			setStartMassId( value );
		}
	}
	public void	setStartMassId( int value ){
		if (saveMassInfo == null) {
			return;
		}
		saveMassInfo.setStartID( value );
		setStructData(this);
	}
	public int	goalMassId{
		get{
			if (saveMassInfo == null) {
				return	-1;
			}
			return	saveMassInfo.GoalID;
		}
		set{
			setGoalMassId( value );
		}
	}
	public void	setGoalMassId( int value ){
		if (saveMassInfo == null) {
			return;
		}
		saveMassInfo.setGoalID( value );
		setStructData(this);
	}
	public int	nowMassId{
		get{
			if (saveMassInfo == null) {
				return	-1;
			}
			return	saveMassInfo.NowID;
		}
		set{
			setNowMassId( value );
		}
	}
	public void	setNowMassId( int value ){
		if (saveMassInfo == null) {
			return;
		}
		saveMassInfo.setNowID( value );
		setStructData(this);
	}
	public MapDefine.MoveDirect	tempBackMoveDirect{
		get{
			if (saveMassInfo == null) {
				return	MapDefine.MoveDirect.None;
			}
			return	(MapDefine.MoveDirect)saveMassInfo.BackDirect;
		}
		set{
			setBackDirect( value );
		}
	}
	public void	setBackDirect( MapDefine.MoveDirect value ){
		if (saveMassInfo == null) {
			return;
		}
		saveMassInfo.setBackDirect( (short)value );
		setStructData(this);
	}

	//「data」から値を取得
	private static void getStructData( MapPlayInfo mpi, [Optional, DefaultParameterValue(MapStageInfo.MapDataType.None)] MapStageInfo.MapDataType mType )
	{
		if (mpi == null) {
			return;
		}

		// With None, the type comes from the current record. On a new object that record is null,
		// so mapType is None and the PrevMass slot is used.
		if (mType == MapStageInfo.MapDataType.None) {
			mType = mpi.mapType;
		}

		if (mpi.saveMassInfo == null) {
			mpi.saveMassInfo = new SaveManager.SugorokuData.PositionMassInfo();
		}
		
		if( isPrevMapData(mType) ){
			mpi.saveMassInfo.copy( SaveManager.Instance.sugorokudata.data.PrevMass );
		}
		else{
			mpi.saveMassInfo.copy( SaveManager.Instance.sugorokudata.data.CurrentMass );
		}
	}
	//「data」に値を設定
	private static void setStructData( MapPlayInfo mpi )
	{
		if (mpi == null) {
			return;
		}
		if (mpi.saveMassInfo == null) {
			return;
		}

		if( isPrevMapData(mpi.mapType) ){
			SaveManager.Instance.sugorokudata.data.PrevMass.copy( mpi.saveMassInfo );
		}
		else{
			SaveManager.Instance.sugorokudata.data.CurrentMass.copy( mpi.saveMassInfo );
		}
	}
	//「data」の値を初期化
	private static void clearStructData( MapPlayInfo mpi )
	{
		if (mpi == null) {
			return;
		}
		if( isPrevMapData(mpi.mapType) ){
			SaveManager.Instance.sugorokudata.data.PrevMass.initialize( -1, -1 );
		}
		else{
			SaveManager.Instance.sugorokudata.data.CurrentMass.initialize( -1, -1 );
		}
	}
	private static bool isPrevMapData( MapStageInfo.MapDataType mapType )
	{
		// Only types after None up to and including PrevMass use CurrentMass. None, anything below
		// it and anything above PrevMass use PrevMass.
		if( mapType <= MapStageInfo.MapDataType.None || mapType > MapStageInfo.MapDataType.PrevMass ){
			return	true;
		}
		return	false;
	}

public	void cleanUp()
	{
		// The slot is cleared while mapType is still valid. After the local initialize(-1, -1) the
		// type reads -1, which would always select PrevMass.
		clearStructData (this);
		saveMassInfo.initialize (-1, -1);
		moveInfo = null;
	}

	public int	getMapDataId()
	{
		// The type goes in the upper 16 bits and MapId in the lower 16. For example, type 1 and id
		// 5 give 0x10005, which is 65541.
		return	((int)mapType & 0xFFFF) << 16 | saveMassInfo.MapId & 0xFFFF;
	}

	public bool[] getTrapInfo()
	{
		return	saveMassInfo.TrapInfo;
	}
	public void	reverseTrapInfo( int trapId )
	{
		if( saveMassInfo.TrapInfo == null ){
			return;
		}
		// Ids outside the array are ignored and do not throw.
		if( trapId < 0 || trapId >= saveMassInfo.TrapInfo.Length ){
			return;
		}
		// Flipping means two calls with the same id restore the original flag.
		saveMassInfo.TrapInfo[trapId] = !saveMassInfo.TrapInfo[trapId];
	}
}
