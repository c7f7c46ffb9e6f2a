/*
 * Keeps one shared board map: it builds a grid of masses from stage data, links each to its grid
 * neighbours, and tracks the start, goal and current mass. mapMove walks that grid one mass at a
 * time through searchMoveMap. It stops at branches, interrupt masses and dead ends, and hands back
 * a MapMoveInfo whose stopMass and enabled directions feed the next call. Suspended maps sit on a
 * stack (pushMap/popMap), so a jackpot stage can run and then give way to the map beneath it.
 * Warps, trap toggles, guide arrows and target highlighting all read the same mass table, so
 * createMap must run before any of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapManager {
	/// <summary>
	/// Stack of suspended maps; the last element is the most recent and is the one popMap restores.
	/// </summary>
	private List<MapPlayInfo> playMapList = new List<MapPlayInfo>();
	private MapStageWorld msw;
	private MapBGCreate mapBg;
	private bool fCreate;
	private MapPlayInfo nowPlayMapInfo;
	private MapStageInfo msi;
	/// <summary>
	/// Indexed [row, column]; a mass id is row * massWNum + column, which getMass reverses.
	/// </summary>
	private MapMassStatus[,] massTable;
	private int massWNum;
	private int massHNum;
	/// <summary>
	/// One exit mass id per warp id.
	/// </summary>
	private int[] warpOutMassIdTable;
	/// <summary>
	/// For each warp id, the two endpoint mass ids of a two-way warp, in slots 0 and 1.
	/// </summary>
	private int[,] warpBothMassIdTable;
	private List<MapMassStatus> trapChangeMassTable;
	/// <summary>
	/// Public mass ids use -1 for "none"; deleteMap resets all three to it.
	/// </summary>
	public int startMassId = -1;
	public int goalMassId = -1;
	public int nowMassId = -1;
	private MapSelArrow[] guideArrow;
	private MapMoveInfo mapMoveInfo;
	/// <summary>
	/// Direction leading back to the mass just left. It is passed to getEnableMoveDirect so that a
	/// walk does not turn straight back.
	/// </summary>
	private MapDefine.MoveDirect tempBackMoveDirect;
	private int tempMoveCount;
	/// <summary>
	/// Scratch path built by searchMoveMap: one end position per straight run, with the run length
	/// in tempMovePathCount and its direction in tempMoveDirect. tempMoveCount counts runs, not
	/// masses.
	/// </summary>
	private List<Vector3> tempMovePath = new List<Vector3>();
	private List<byte> tempMovePathCount = new List<byte>();
	private List<MapDefine.MoveDirect> tempMoveDirect = new List<MapDefine.MoveDirect>();
	/// <summary>
	/// Every mass stepped onto, in order, one entry per step.
	/// </summary>
	private List<int> tempMovedMassIds = new List<int>();
	private int tempNowMassId = -1;
	private bool fBackMove;
	private string debugSearchLog;
	private List<MapMassStatus> selectTargetMassList;
	public MapManager() {
	}
	
	 // singleton
		private	static MapManager instance = null;
		/// <summary>
		/// Created lazily on first use. init reads the MapStageWorld singleton, so that object must
		/// already exist.
		/// </summary>
		public	static MapManager getInstance() {
		if (instance == null) {
			instance = new MapManager();
			instance.init();
		}
		return instance;
	}
	private void init() {
		MapMassMasterDataTable.initialize();
		msw = SingletonMonoBehaviour<MapStageWorld>.Instance;
		mapBg = msw.gameObject.GetComponentInChildren<MapBGCreate>();
		createGuideArrow();
	}
	/// <summary>
	/// With fSaveCleanUp false, stored play infos are dropped without their own cleanUp being
	/// called.
	/// </summary>
	public	static void deleteInstance(bool fSaveCleanUp) {
		if (instance != null) {
			instance.cleanUp(fSaveCleanUp);
			instance = null;
		}
	}
	private void cleanUp(bool fSaveCleanUp) {
		// Passing true nulls the scratch lists, so this instance cannot search again and is
		// discarded by deleteInstance.
		resetSearchMoveMap(true);
		if (mapMoveInfo != null) {
			mapMoveInfo.cleanUp();
			mapMoveInfo = null;
		}
		if (playMapList != null) {
			if (fSaveCleanUp) {
				int plcount = this.playMapList.Count;
				for (int i=plcount-1; i>=0; i--) {
					MapPlayInfo pl = playMapList[i];
					if (pl != null) {
						pl.cleanUp();
					}
					playMapList.RemoveAt(i);
				}
			}
			playMapList.Clear();
			playMapList = null;
		}
		if ((nowPlayMapInfo != null) && fSaveCleanUp) {
			nowPlayMapInfo.cleanUp();
			nowPlayMapInfo = null;
		}
		deleteGuideArrow();
		deleteMap();
		clearError();
		mapBg = null;
		msw = null;
		MapMassMasterDataTable.release();
	}
	
	public	string errorMessage { get; private set; }
	public	bool fError { get; private set; }
	/// <summary>
	/// Only the first error is kept; later messages are ignored until clearError runs.
	/// </summary>
	private void setError(string message) {
		if (fError) {
			return;
		}
		errorMessage = message;
		fError = true;
	}
	private void clearError() {
		errorMessage = null;
		fError = false;
	}

	public bool isExistSaveMapData() {
		MapPlayInfo mpi = null;
		// A negative PrevMass map id means no map was saved.
		SaveManager.SugorokuData.Data SData = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data;
		mpi = new MapPlayInfo( 
		                    (MapStageInfo.MapDataType)SData.PrevMass.MapType,
		                    SData.PrevMass.MapId);
		if (mpi.mapId < 0) {
			return false;
		}
		return true;
	}
	public bool loadSaveMapData() {
		MapPlayInfo mpi = null;
		MapPlayInfo mpi2 = null;
		SaveManager.SugorokuData.Data SData = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data;
		mpi = new MapPlayInfo( 
		                    (MapStageInfo.MapDataType)SData.PrevMass.MapType,
		                    SData.PrevMass.MapId);
		if (mpi.mapId < 0) {
			return false;
		}
		// PrevMass is the map to resume. If CurrentMass is a jackpot stage with a valid id, the
		// previous map is stacked beneath it, so a later popMap returns to it.
		nowPlayMapInfo = mpi;
		mpi2 = new MapPlayInfo( 
		                    (MapStageInfo.MapDataType)SData.CurrentMass.MapType,
		                    SData.CurrentMass.MapId);
		if ((mpi2.mapType == MapStageInfo.MapDataType.JackPot) ||
			(mpi2.mapType == MapStageInfo.MapDataType.UltraJackPot)) {
			if (mpi2.mapId >= 0) {
				playMapList.Add(nowPlayMapInfo);
				nowPlayMapInfo = mpi2;
			}
		}
		// Map ids pack world and stage as world * 100 + stage, so id 1203 gives world 12, stage 3.
		int worldId = nowPlayMapInfo.mapId / 100;
		int stageId = nowPlayMapInfo.mapId % 100;
		createMap(nowPlayMapInfo.mapType, worldId, stageId);
		// Replays trap toggles saved in the play info onto the freshly built masses.
		loadTrapStatus();
		return true;
	}
	public void saveNowMapData() {
		// Copies the live positions into the play info so that createMap can restore them after
		// the map has been stacked and rebuilt.
		nowPlayMapInfo.startMassId = startMassId;
		nowPlayMapInfo.goalMassId = goalMassId;
		nowPlayMapInfo.nowMassId = nowMassId;
		nowPlayMapInfo.tempBackMoveDirect = tempBackMoveDirect;
	}
	public void pushMap(bool fBattle=false) {
		if (nowPlayMapInfo != null) {
			saveNowMapData();
			playMapList.Add(nowPlayMapInfo);
			// Left null so that the next createMap starts a fresh MapPlayInfo for the new map.
			nowPlayMapInfo = null;
			// fBattle keeps the background image in place while the map is deleted.
			deleteMap(fBattle);
		}
	}
	public void popMap() {
		if (playMapList == null) {
			return;
		}
		int plcount = playMapList.Count;
		if (plcount <= 0) {
			return;
		}
		// The current map is thrown away rather than stacked.
		if (nowPlayMapInfo != null) {
			nowPlayMapInfo.cleanUp();
			nowPlayMapInfo = null;
		}
		deleteMap();
		nowPlayMapInfo = playMapList[plcount-1];
		playMapList.RemoveAt(plcount-1);
		int worldId = nowPlayMapInfo.mapId / 100;
		int stageId = nowPlayMapInfo.mapId % 100;
		createMap(nowPlayMapInfo.mapType, worldId, stageId);
		loadTrapStatus();
	}
	public void createMapBg(bool fBonusStage = false) {
		if (mapBg != null) {
			if (fBonusStage) {
				mapBg.setMapBg("w00s00bonus");
			}
			else {
				SaveManager.SugorokuData.Data SData = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data;
				// In the tutorial, a missing saved background falls back to the fixed tutorial
				// one; an error is recorded only if both fail.
				if (GlobalTutorial.IsTutorial) {
					// tutorial
					if (!mapBg.setMapBg (SData.BackGround)) {
						if (!mapBg.setMapBg ("w00s00tuto")) {
							setError ("BG画像[" + SData.BackGround + "]が存在しません");
							return;
						}
					}
				} else {
					if (!mapBg.setMapBg(SData.BackGround)) {
						setError("BG画像[" + SData.BackGround + "]が存在しません");
						return;
					}
				}
			}
		}
	}

	public void createMap(MapStageInfo.MapDataType categolyId, int worldId, int stageId) {
		bool fJackPotStage = false;
		if ((categolyId == MapStageInfo.MapDataType.JackPot) ||
		    (categolyId == MapStageInfo.MapDataType.UltraJackPot)) {
			fJackPotStage = true;
		}
		int mapId = worldId * 100 + stageId;
		createMapBg(fJackPotStage);
		// Reuses a restored play info when one is held, so saved start, goal and current ids carry
		// over. Otherwise it starts a new one.
		if (nowPlayMapInfo == null) {
			nowPlayMapInfo = new MapPlayInfo(categolyId, mapId);
		}
		// The move info is taken from the play info only when none is held yet.
		if (mapMoveInfo == null) {
			mapMoveInfo = nowPlayMapInfo.moveInfo;
		}
		startMassId = nowPlayMapInfo.startMassId;
		goalMassId = nowPlayMapInfo.goalMassId;
		this.nowMassId = nowPlayMapInfo.nowMassId;
		tempBackMoveDirect = nowPlayMapInfo.tempBackMoveDirect;
		fBackMove = false;
		msi = MapStageInfo.createInstance(categolyId, worldId, stageId);
		if (msi == null) {
			// Returns with fCreate still false, so deleteMap will later do nothing for this map.
			setError("このステージのデータが存在しない、\nもしくは不正です");
			return;
		}

		// Cells are laid out diagonally. A column step moves (+78, +39) and a row step moves (+78,
		// -39), so the row below starts 78 right and 39 lower.
		const float sizeH = (1.5f * 52f);
		const float sizeD = sizeH / 2f;

		int nowMassId = 0;
		int priorityBase = 0;

		MapMassSetData[,] mapMassDataTable = msi.mapMassSetDataTable;

		massWNum = msi.massWNum;
		massHNum = msi.massHNum;
		
		massTable = new MapMassStatus[massHNum,massWNum];
		
		float orgX = msi.baseX;
		float orgY = msi.baseY;
		
		for (int h=0; h<massHNum; h++) {
			float nowX = orgX + sizeH * h;
			float nowY = orgY - sizeD * h;
			
			// Priority counts down within a row and rises by row. With 5 columns, row 0 gets 5..1
			// and row 1 gets 10..6.
			priorityBase = (h + 1) * massWNum;

			for (int w=0; w<massWNum; w++) {
				MapMassStatus mm = MapMassStatus.createInstance(	nowX, nowY, 0,
				                                 nowMassId,
				                                 mapMassDataTable[h,w]);
				
				if (mm != null) {
					// Links only to the cell above and to the left, each both ways. Together these
					// cover every adjacent pair once. A null cell breaks the link across it.
					if ((h > 0) && (massTable[h-1,w] != null)) {
						mm.addJoinMass(massTable[h-1,w], MapDefine.MoveDirect.Up);
						massTable[h-1,w].addJoinMass(mm, MapDefine.MoveDirect.Down);
					}
					if ((w > 0) && (massTable[h,w-1] != null)) {
						mm.addJoinMass(massTable[h,w-1], MapDefine.MoveDirect.Left);
						massTable[h,w-1].addJoinMass(mm, MapDefine.MoveDirect.Right);
					}
					mm.changePriority(priorityBase);
					MapEvent me = mm.getEvent();
					if (me != null) {
						switch (me.eventType) {
						// A start event overrides any saved start id. An interrupt event marks the
						// goal. Every other event is handed to the tutorial manager.
						case MapEventDefine.MapEventType.Start:
						case MapEventDefine.MapEventType.JackPotStart:
							startMassId = nowMassId;
							break;
						case MapEventDefine.MapEventType.InterruptEvent:
							goalMassId = nowMassId;
							break;
						default:
							//↓tutorial
							MapTutorialManager.instance.addFirstViewMassEvent(me);
							break;
						}
					}
				}
				// Null cells are stored too, so ids stay row-major. For example, with 5 columns,
				// row 1, column 2 is id 7.
				massTable[h,w] = mm;
				nowMassId++;
				priorityBase--;
				nowX += sizeH;
				nowY += sizeD;
			}
		}
		
		warpOutMassIdTable = msi.warpOutMassIdTable;
		warpBothMassIdTable = msi.warpBothMassIdTable;
		
		trapChangeMassTable = new List<MapMassStatus>();
		
		// With no start event and no saved start, the start falls back to mass 0. The current mass
		// defaults to the start when none was saved.
		if (startMassId < 0) {
			startMassId = 0;
		}
		if (this.nowMassId < 0) {
			this.nowMassId = startMassId;
		}
		
		activeGuide(false);

		fCreate = true;
	}
	public void deleteMap(bool fBattle=false) {
		if (!fCreate) {
			return;
		}
		if (massTable != null) {
			for (int h=0; h<massHNum; h++) {
				for (int w=0; w<massWNum; w++) {
					MapMassStatus mm = massTable[h,w];
					if (mm != null) {
						mm.Kill();
					}
					massTable[h,w] = null;
				}
			}
			massTable = null;
			massWNum = 0;
			massHNum = 0;
		}
		resetSearchMoveMap(false);
		tempBackMoveDirect = MapDefine.MoveDirect.None;
		startMassId = -1;
		goalMassId = -1;
		nowMassId = -1;
		warpBothMassIdTable = null;
		warpOutMassIdTable = null;
		if (trapChangeMassTable != null) {
			trapChangeMassTable.Clear();
			trapChangeMassTable = null;
		}
		if (msi != null) {
			msi.release();
			msi = null;
		}
		// A battle keeps the background so that it is still there when the map is rebuilt.
		if ((mapBg != null) && (!fBattle)) {
			mapBg.cleanUp(true);
		}
		fCreate = false;
	}
	public Vector3 getStartPosition() {
		MapMassStatus mm = getMass(startMassId);
		if (mm != null) {
			return mm.getPosition();
		}
		// Each position getter returns the origin when its mass is missing.
		return new Vector3(0, 0, 0);
	}
	
	public Vector3 getGoalPosition() {
		MapMassStatus mm = getMass(goalMassId);
		if (mm != null) {
			return mm.getPosition();
		}
		return new Vector3(0, 0, 0);
	}
	public Vector3 getNowPosition() {
		MapMassStatus mm = getNowMass();
		if (mm != null) {
			return mm.getPosition();
		}
		return new Vector3(0, 0, 0);
	}
	public	MapMassStatus getNowMass() {
		return getMass(nowMassId);
	}

	public MapMassStatus getMass(int _id) {
		if (massTable == null) {
			return null;
		}
		if (_id < 0) {
			return null;
		}
		// The id must be below massWNum * massHNum. Only negative ids and a missing table are
		// rejected.
		int h = _id / massWNum;
		int w = _id % massWNum;
		return massTable[h,w];
	}
	public bool isJackPotStage() {
		if (nowPlayMapInfo == null) {
			return false;
		}
		if (nowPlayMapInfo.mapType == MapStageInfo.MapDataType.JackPot) {
			return true;
		}
		if (nowPlayMapInfo.mapType == MapStageInfo.MapDataType.UltraJackPot) {
			return true;
		}
		return false;
	}

	public void createGuideArrow() {
		deleteGuideArrow();
		float sumAngle = msw.getPerthAngle();
		guideArrow = new MapSelArrow[4];
		for (int i=0; i<4; i++) {
			GameObject go = MapResPath.instance.loadPrefab("MapArrowPrefab", MapResPath.PrefabKind.UI);
			if (go != null) {
				// Arrow i serves direction Up + i, and activeGuide indexes arrows by
				// (int)direction, so the four directions are taken as 0 to 3 counting from Up.
				go.name = "MapArrow_" + (MapDefine.MoveDirect.Up + i);
				msw.addChildObject(go);

				MySpriteRenderer ss = go.GetComponent<MySpriteRenderer>();
				if (ss != null) {
					ss.setDepth(6000);
				}
				guideArrow[i] = go.GetComponent<MapSelArrow>();
				if (guideArrow[i] != null) {
					guideArrow[i].setDirect( MapDefine.MoveDirect.Up + i );
				}
			}
		}
		activeGuide(false);
	}
	public void deleteGuideArrow() {
		if (guideArrow != null) {
			for (int i=0; i<4; i++) {
				if (guideArrow[i] != null && guideArrow[i].gameObject != null) {
					GameObject.Destroy (guideArrow[i].gameObject);
				}
				guideArrow[i] = null;
			}
			guideArrow = null;
		}
	}
	public void activeGuide(bool fActive) {
		activeGuide(fActive, null, null);
	}
	public void activeGuide(bool fActive, MapDefine.MoveDirect[] direct, MapMassStatus nowMass) {
		if (guideArrow == null) {
			return;
		}
		// Every arrow is hidden first. Then one arrow is placed over each neighbour that exists in
		// a listed direction, pulled 0.1 toward the camera on z.
		for (int i=0; i<4; i++) {
			guideArrow[i].setActive(false);
		}
		if (fActive && direct != null && nowMass != null) {
			int count = direct.Length;
			for (int i=0; i<count; i++) {
				MapMassStatus nextMass = nowMass.getJoinMass(direct[i]);
				if (nextMass != null) {
					int di = (int)direct[i];
					Vector3 pos = nextMass.getPosition();
					pos.z -= 0.1f;
					guideArrow[di].setPosition(pos);
					guideArrow[di].setActive(true);
				}
			}
		}
	}
	/// <summary>
	/// Only hides the other arrows; it does not show the chosen one.
	/// </summary>
	public void forcedGuide(MapDefine.MoveDirect direct) {
		if (direct == MapDefine.MoveDirect.None) {
			return;
		}
		if (guideArrow == null) {
			return;
		}
		for (int i=0; i<4; i++) {
			if (i == (int)direct) {
				continue;
			}
			guideArrow[i].setActive(false);
		}
	}

	
	private void addDebugSearchLog(string str, string log_title=null) {
	}
	private void outputDebugSearchLog() {
		if (debugSearchLog != null) {
			Log.i (debugSearchLog);
			debugSearchLog = null;
		}
	}
	/// <summary>
	/// Straight moves map by axis. Diagonal moves follow the createMap layout: (+,+) is Right (a
	/// column step), (+,-) is Down (a row step), (-,+) is Up and (-,-) is Left. Zero movement gives
	/// None.
	/// </summary>
	private MapDefine.MoveDirect getMoveMapDirect(Vector3 nowPosition, Vector3 nextPosition) {
		float x = nextPosition.x - nowPosition.x;
		float y = nextPosition.y - nowPosition.y;
		if (x == 0) {
			if (y > 0) {
				return MapDefine.MoveDirect.Up;
			}
			else if (y < 0) {
				return MapDefine.MoveDirect.Down;
			}
			return MapDefine.MoveDirect.None;
		}
		if (y == 0) {
			if (x > 0) {
				return MapDefine.MoveDirect.Right;
			}
			else if (x < 0) {
				return MapDefine.MoveDirect.Left;
			}
			return MapDefine.MoveDirect.None;
		}
		if (x > 0) {
			if (y > 0) {
				return MapDefine.MoveDirect.Right;
			}
			return MapDefine.MoveDirect.Down;
		}
		else if (y >= 0) {
			return MapDefine.MoveDirect.Up;
		}
		return MapDefine.MoveDirect.Left;
	}
	public MapDefine.MoveDirect getMoveMapDirect(MapMassStatus nowMass, MapMassStatus nextMass) {
		if (nowMass == null || nextMass == null) {
			return MapDefine.MoveDirect.None;
		}
		return getMoveMapDirect(nowMass.getPosition(), nextMass.getPosition());
	}

	/// <summary>
	/// Advances the scratch walk by one mass and returns false to stop. It stops on an interrupt
	/// mass, or at a branch of two or more directions when no next mass was forced. At a dead end
	/// it commits the position and flips the reverse-move flag, so the next walk heads back.
	/// </summary>
	private bool searchMoveMap(int nextMassId) {
		MapMassStatus nowMass = getMass(tempNowMassId);
		List<MapDefine.MoveDirect> moveMapDirect = nowMass.getEnableMoveDirect(tempBackMoveDirect, fBackMove);
		int moveMapCount = 0;
		if (moveMapDirect != null) {
			moveMapCount = moveMapDirect.Count;
		}
		addDebugSearchLog ("searchMoveMap[" + moveMapCount + ", nowMass=" + tempNowMassId + ", nextMass=" + nextMassId + ", " + tempBackMoveDirect + "]", "**");
		int _nextMassId = nextMassId;
		if (nowMass.isInterrupt() == true) {
			addDebugSearchLog ("To Interrupt Event", null);
			return false;
		}
		if ((_nextMassId < 0) && (moveMapCount >= 2)) {
			addDebugSearchLog ("To Select!!", null);
			return false;
		}
		Vector3 nowPosition = nowMass.getPosition();
		Vector3 nextPosition = new Vector3(0, 0, 0);
		// A forced next mass is used regardless of how many directions are open; mapMove forces
		// only the first step.
		if (_nextMassId >= 0) {
			addDebugSearchLog ("Restart Search!!", null);
			MapMassStatus m = getMass(nextMassId);
			nextPosition = m.getPosition();
			_nextMassId = m.massId;
			m = null;
		}
		else {
			if (moveMapCount <= 0) {
				addDebugSearchLog ("Stop or Goal!!", null);
				tempBackMoveDirect = MapDefine.MoveDirect.None;
				nowMassId = tempNowMassId;
				setReverseMove(!fBackMove);
				return false;
			}
			MapMassStatus m = nowMass.getJoinMass(moveMapDirect[0]);
			if (m == null) {
				addDebugSearchLog ("Error Mass Not Find", null);
				return false;
			}
			addDebugSearchLog ("Find Next Mass!!", null);
			nextPosition = m.getPosition();
			_nextMassId = m.massId;
		}
		MapDefine.MoveDirect nextMove = getMoveMapDirect(nowPosition, nextPosition);
		// Steps in the same direction extend the last run. Right, Right, Down gives two runs with
		// counts 2 and 1, and tempMoveCount is 2.
		if (tempMoveCount > 0 &&
			tempMoveDirect[tempMoveDirect.Count - 1] == nextMove) {
			tempMovePath[tempMovePath.Count - 1] = nextPosition;
			tempMovePathCount[tempMovePathCount.Count - 1]++;
		}
		else {
			tempMovePath.Add(nextPosition);
			tempMovePathCount.Add(1);
			tempMoveDirect.Add(nextMove);
			tempMoveCount++;
		}
		tempMovedMassIds.Add(_nextMassId);
		// Records the way back so that the next step from the new mass excludes it.
		tempBackMoveDirect = MapMassStatus.getReverseDirect(nextMove);
		tempNowMassId = _nextMassId;
		return true;
	}
	private void resetSearchMoveMap(bool fRelease=false) {
		if (tempMovePath != null) {
			tempMovePath.Clear();
		}
		if (tempMovePathCount != null) {
			tempMovePathCount.Clear();
		}
		if (tempMoveDirect != null) {
			tempMoveDirect.Clear();
		}
		if (tempMovedMassIds != null) {
			tempMovedMassIds.Clear();
		}
		if (fRelease) {
			tempMovePath = null;
			tempMovePathCount = null;
			tempMoveDirect = null;
			tempMovedMassIds = null;
		}
		// A new search always restarts from the committed current mass.
		tempNowMassId = nowMassId;
		tempMoveCount = 0;
	}
	public MapMoveInfo mapMove(int moveCount, MapDefine.MoveDirect direct=MapDefine.MoveDirect.None) {
		if (moveCount <= 0) {
			return null;
		}
		activeGuide(false);
		
		int nextMassId = -1;
		// The chosen direction is read from the previous move's stopMass. This happens before
		// cleanUp, and it requires an earlier mapMove to have set stopMass.
		if (direct >= 0) {
			addDebugSearchLog("mapMove: direct="+direct+"/"+(mapMoveInfo.stopMass.getEvent() != null ? mapMoveInfo.stopMass.getEvent().eventType.ToString() : "None"));
			MapMassStatus m = mapMoveInfo.stopMass.getJoinMass(direct);
			if (m != null) {
				nextMassId = m.massId;
				addDebugSearchLog("nextMassId = "+nextMassId);
			}
		}
		
		mapMoveInfo.cleanUp();
		resetSearchMoveMap(false);
		// Takes at most moveCount steps and stops early at a branch. The caller can then call
		// again with the chosen direction and the remaining count, as activeTargetMass does.
		for (int i=0; i<moveCount; i++) {
			if (!searchMoveMap(nextMassId)) {
				break;
			}
			nextMassId = -1;
		}
		mapMoveInfo.movePath = tempMovePath.ToArray();
		mapMoveInfo.movePathCount = tempMovePathCount.ToArray();
		mapMoveInfo.moveDirect = tempMoveDirect.ToArray();
		mapMoveInfo.moveMassCount = tempMoveCount;
		nowMassId = tempNowMassId;
		MapMassStatus stopMass = getMass(nowMassId);
		mapMoveInfo.stopMass = stopMass;
		mapMoveInfo.movedMassIds = tempMovedMassIds.ToArray();
		// Directions open at the stop mass, for the next choice.
		List<MapDefine.MoveDirect> list = stopMass.getEnableMoveDirect(tempBackMoveDirect, fBackMove);
		if (list != null) {
			mapMoveInfo.enableMoveMassDirect = list.ToArray();
		} else {
			mapMoveInfo.enableMoveMassDirect = null;
		}

		outputDebugSearchLog();
		return mapMoveInfo;
	}

	public void warp(MapMassStatus mms, bool fBoth=false) {
		if (mms == null) {
			return;
		}
		MapEvent me = mms.getEvent();
		if (me == null) {
			return;
		}
		// Event parameter 0 is the warp id; an out-of-range id is ignored.
		int warpId = me.getParam(0, -1);
		if (warpId < 0 || warpId >= MapStageInfo.WARP_MAX) {
			return;
		}
		int nextMassId = -1;
		if (fBoth) {
			nextMassId = getWarpBothMassId(warpId, mms.massId);
		}
		else {
			nextMassId = getWarpOutMassId(warpId);
		}
		if (nextMassId < 0) {
			return;
		}
		MapMassStatus nextMass = getMass(nextMassId);
		if (nextMass == null) {
			return;
		}
		// Only the current id changes; the move info and scratch path are cleared. Clearing the
		// back direction leaves every exit open.
		nowMassId = nextMassId;
		mapMoveInfo.cleanUp();
		resetSearchMoveMap(false);
		tempBackMoveDirect = MapDefine.MoveDirect.None;
	}
	private int getWarpOutMassId(int warpId) {
		if (warpOutMassIdTable == null) {
			return -1;
		}
		if (warpId < 0 || warpId >= MapStageInfo.WARP_MAX) {
			return -1;
		}
		return warpOutMassIdTable[warpId];
	}
	private int getWarpBothMassId(int warpId, int massId) {
		if (warpBothMassIdTable == null) {
			return -1;
		}
		if (warpId < 0 || warpId >= MapStageInfo.WARP_MAX) {
			return -1;
		}
		// Returns the endpoint that is not the current mass. For the pair (12, 40), starting at 40
		// gives 12 and starting at 12 gives 40.
		if (warpBothMassIdTable[warpId,0] != massId) {
			return warpBothMassIdTable[warpId,0];
		}
		return warpBothMassIdTable[warpId,1];
	}

	public MapMassStatus trap(int trapId) {
		if (msi == null) {
			return null;
		}
		int[,] trapEventTable = msi.trapEventDataTable;
		if (trapEventTable == null) {
			return null;
		}
		int trapCount = trapEventTable.GetLength(0);
		if (trapId < 0 || trapId >= trapCount) {
			return null;
		}
		// Toggles the saved state of this trap so that loadTrapStatus can replay it after a
		// rebuild.
		nowPlayMapInfo.reverseTrapInfo(trapId);
		int wkTrapId = trapId;
		trapCount = MapStageInfo.TRAP_CHG_MAX;
		trapChangeMassTable.Clear();
		// Each trap row lists up to TRAP_CHG_MAX mass ids, ending at the first negative one.
		for (int i=0; i<trapCount; i++) {
			if (trapEventTable[wkTrapId,i] < 0) {
				break;
			}
			MapMassStatus mass = getMass(trapEventTable[wkTrapId,i]);
			if (mass == null) {
				continue;
			}
			trapChangeMassTable.Add(mass);
		}
		bool fChangeSound = false;
		foreach (MapMassStatus mass in trapChangeMassTable) {
			if (mass == null) {
				continue;
			}
			bool fTrapChange = mass.trapChangedEvent();
			if (!fChangeSound && fTrapChange) {
				fChangeSound = true;
			}
		}
		trapChangeMassTable.Clear();
		// One sound plays per trap: SE6011 if any mass reported a change, otherwise SE6001.
		if (fChangeSound) {
			SoundPlayer.playSoundSE(SoundDefine.SE.SE6011, false, false, false);
		}
		else {
			SoundPlayer.playSoundSE(SoundDefine.SE.SE6001, false, false, false);
		}
		return null;
	}
	public bool isChangeTrap() {
		if (trapChangeMassTable == null) {
			return false;
		}
		int count = trapChangeMassTable.Count;
		if (count <= 0) {
			return false;
		}
		// True while any listed mass is still in its change animation.
		foreach (MapMassStatus mass in trapChangeMassTable) {
			if (mass == null) {
				continue;
			}
			if (mass.isChangeAnimation()) {
				return true;
			}
		}
		return false;
	}
	private void loadTrapStatus() {
		if (nowPlayMapInfo == null) {
			return;
		}
		if (msi == null) {
			return;
		}
		int[,] trapEventTable = msi.trapEventDataTable;
		if (trapEventTable == null) {
			return;
		}
		List<MapMassStatus> lstMs = new List<MapMassStatus>();
		bool[] trapInfo = nowPlayMapInfo.getTrapInfo();
		// Every active trap's masses get trapChangedEvent. A mass shared by two active traps
		// changes twice but is collected once, so forcedTrapChange runs once per mass.
		for (int i=0, len=trapInfo.Length; i<len; i++) {
			if (!trapInfo[i]) {
				continue;
			}
			for (int j=0, j2=MapStageInfo.TRAP_CHG_MAX; j<j2; j++) {
				if (trapEventTable[i,j] < 0) {
					break;
				}
				MapMassStatus mass = getMass(trapEventTable[i,j]);
				if (mass == null) {
					continue;
				}
				mass.trapChangedEvent();
				if (!lstMs.Contains(mass)) {
					lstMs.Add(mass);
				}
			}
		}
		for (int i=0, cnt=lstMs.Count; i<cnt; i++) {
			lstMs[i].forcedTrapChange();
		}
		lstMs.Clear();
		lstMs = null;
	}
	/// <summary>
	/// Highlights every mass where a move of count steps could stop. It tries each direction open
	/// at the current stop, and where steps remain at a branch it recurses. The walk state is saved
	/// before each direction and restored after it. For example, with count 4, a direction that
	/// walks 3 masses to a branch recurses with 1 step left per branch direction. Only mass being
	/// non-null is checked; the starting directions come from mapMoveInfo.
	/// </summary>
	public void activeTargetMass(MapMassStatus mass, int count) {
		if (mass == null) {
			return;
		}
		if (count <= 0) {
			return;
		}
		if (mapMoveInfo.enableMoveMassDirect == null) {
			return;
		}
		if (selectTargetMassList == null) {
			selectTargetMassList = new List<MapMassStatus>();
		}
		MapMoveInfo mmiHold = new MapMoveInfo();
		mmiHold.copy(mapMoveInfo);
		int countHold = count;
		int nowMassIdHold = this.nowMassId;
		MapDefine.MoveDirect tempBackMoveDirectHold = tempBackMoveDirect;
		bool fBackMoveHold = fBackMove;
		foreach (MapDefine.MoveDirect d in mmiHold.enableMoveMassDirect) {
			mapMove(count, d);
			for (int i=0; i<mapMoveInfo.moveMassCount; i++) {
				// Sums the masses walked over all runs to get the steps used.
				count -= mapMoveInfo.movePathCount[i];
			}
			if (count > 0 && !mapMoveInfo.stopMass.isInterrupt()) {
				activeTargetMass(mapMoveInfo.stopMass, count);
			}
			else {
				// Masses reached by more than one route are added to the list once per route.
				if (mapMoveInfo.stopMass != null) {
					mapMoveInfo.stopMass.setTargetEffect(true);
					selectTargetMassList.Add(mapMoveInfo.stopMass);
				}
			}
			if (mapMoveInfo == null) {
				mapMoveInfo = new MapMoveInfo();
			}
			mapMoveInfo.copy(mmiHold);
			count = countHold;
			tempBackMoveDirect = tempBackMoveDirectHold;
			fBackMove = fBackMoveHold;
			this.nowMassId = nowMassIdHold;
		}
		if (mapMoveInfo == null) {
			mapMoveInfo = new MapMoveInfo();
		}
		mapMoveInfo.copy(mmiHold);
		tempBackMoveDirect = tempBackMoveDirectHold;
		fBackMove = fBackMoveHold;
		tempNowMassId = nowMassIdHold;
	}
	public void clearActiveTargetMass() {
		if (selectTargetMassList == null) {
			return;
		}
		foreach (MapMassStatus ms in selectTargetMassList) {
			if (ms == null) {
				continue;
			}
			ms.setTargetEffect(false);
		}
		selectTargetMassList.Clear();
		selectTargetMassList = null;
	}
	/// <summary>
	/// Defaults to the current mass and returns -1 if there is none.
	/// </summary>
	public int getSearchPathToBoss(MapMassStatus mass=null) {
		if (mass == null) {
			mass = getNowMass();
			if (mass == null) {
				return -1;
			}
		}

		return mass.getToGoalMassCount();
	}
	/// <summary>
	/// Indexes the masses stepped onto in the last move; index 0 is the first mass left onto.
	/// </summary>
	public int getSearchPathToBossInWalk(int warkIndex) {
		if (mapMoveInfo == null) {
			return -1;
		}
		if (mapMoveInfo.movedMassIds == null) {
			return -1;
		}
		int cnt = mapMoveInfo.movedMassIds.Length;
		if (warkIndex < 0 || warkIndex >= cnt) {
			return -1;
		}

		return getSearchPathToBoss(getMass(mapMoveInfo.movedMassIds[warkIndex]));
	}
	/// <summary>
	/// Recomputes the back direction for the new heading. With exactly one open direction, that
	/// direction becomes the one behind, so the walk turns round. With several, the old back
	/// direction is reversed. With none, it is cleared. Without a current mass, the old back
	/// direction is simply reversed.
	/// </summary>
	public void setReverseMove(bool flag) {
		if (fBackMove == flag) {
			return;
		}
		MapMassStatus mass = getNowMass();
		if (mass != null) {
			List<MapDefine.MoveDirect> list = mass.getEnableMoveDirect(tempBackMoveDirect, fBackMove);
			int moveDirectCount = 0;
			if (list != null) {
				moveDirectCount = list.Count;
			}
			MapDefine.MoveDirect oldBackMoveDirect = tempBackMoveDirect;
			tempBackMoveDirect = MapDefine.MoveDirect.None;
			if (moveDirectCount == 1) {
				tempBackMoveDirect = list[0];
			}
			else if (moveDirectCount > 1) {
				tempBackMoveDirect = MapMassStatus.getReverseDirect(oldBackMoveDirect);
			}
		}
		else {
			tempBackMoveDirect = MapMassStatus.getReverseDirect(tempBackMoveDirect);
		}
		fBackMove = flag;
	}
	public bool isReverseMove() {
		return fBackMove;
	}
	/// <summary>
	/// Both size getters return 0 when no background component is present.
	/// </summary>
	public int getBgWidth() {
		if (mapBg == null) {
			return 0;
		}
		return mapBg.getWidth();
	}
	public int getBgHeight() {
		if (mapBg == null) {
			return 0;
		}
		return mapBg.getHeight();
	}
}
