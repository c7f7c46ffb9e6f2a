/*
 * Runs the sugoroku map scene as a per-frame state machine. Update gives priority to an open
 * popup, then to a running adventure script, then to camera touch handling, and only then calls
 * the current step delegate funcExec. Steps switch through changeExecStatus, which can also
 * reserve a follow-up step in funcNextExec, so the camera-wait and slot-close steps can hand
 * control onward. A turn goes from execMain through the roulette and step-by-step movement along a
 * path from the map manager, then through mass events, slots or jackpot stages, and reaches
 * execTurnEndCheck, which returns to execInit or to the reserved step. Progress is written to
 * SaveManager at key points so that Start can resume a saved map, or go straight to the battle
 * scene when a battle index is stored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Card;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Item;

/// <summary>
/// Keeps one registered instance per scene in the static field. All gameplay state is held in
/// fields that the step methods read and write across frames, so a step sees the values its
/// predecessors left behind.
/// </summary>
public class MapGameControll : MonoBehaviour {

	/// <summary>
	/// Signature shared by every state step. Update calls the current step once per frame. A step
	/// moves forward by raising execSubStep or by calling changeExecStatus with another step.
	/// </summary>
	public delegate void FuncGameExec();
	/// <summary>
	/// Step that Update runs each frame. While it is null, no step runs, which is how scene changes
	/// and externally driven waits stop the state machine.
	/// </summary>
	private FuncGameExec funcExec = null;
	/// <summary>
	/// Step reserved for later. Camera-wait, turn-end and slot-close steps jump to it when they
	/// finish.
	/// </summary>
	private FuncGameExec funcNextExec = null;
	/// <summary>
	/// Sub-phase counter inside the current step. changeExecStatus resets it to 0 whenever the step
	/// actually changes.
	/// </summary>
	private int execSubStep = 0;

	//--- For Jackpot ---
	private enum JackPotType {
		None = -1,
		JackPot = 0,
		UltraJackPot,
		JackPotOrb,
	}
	/// <summary>
	/// Kind of jackpot stage to build. Stays None until a slot or orb result sets it. JackPotOrb is
	/// turned into JackPot in execJackPotStart, and UltraJackPot selects the UltraJackPot map type
	/// in execJackPotStageCreate.
	/// </summary>
	private JackPotType jpType = JackPotType.None;

	/// <summary>
	/// Set in execRouletteInit and cleared when the roulette stops. While it is set,
	/// changeRouletteExecute reports true so that the spin is not started a second time.
	/// </summary>
	private bool fRouletting = false;
	/// <summary>
	/// Passed to MapManager.deleteInstance in OnDestroy. Only changeNextScene(false) sets it to
	/// true, when the scene exits instead of entering a battle.
	/// </summary>
	private bool fSaveCleanUp = false;

	private MapManager mapMgr = null;
	private MapCharaManager charaMgr = null;
	private MapCameraManager cameraMgr = null;
	private MapUIManager uiMgr = null;
	private RouManager rouMgr = null;
	private TouchManager touchMgr = null;
	private MapUIFadeManager uiFadeMgr = null;
	private MapSkillManager skillMgr = null;
	private MapPlayer playerChara = null;
	private MapPlayerStatusData playerStatusData = null;
	private MapCamera mapMainCamera = null;
	private PopupMenu popUpMenu = null;
	private MapMassStatus tipsMass = null;

	/// <summary>
	/// True only on a freshly created map. It makes execInit play the full opening and adds the
	/// passive-skill roulette bonus. addPassiveSkillEffect clears it, so the bonus is applied once.
	/// </summary>
	private bool fInitializeSkill = false;

	//---
	private static bool fBattleOn = false;
	/// <summary>
	/// Makes the "skills unusable on this stage" popup appear once per stage. Start and
	/// execJackPotStageCreate arm it, and execMainInit clears it when the popup opens.
	/// </summary>
	private bool fLockedActiveSkillPopup = false;
	/// <summary>
	/// Set when a tap cancels the roulette, so that screenTouching keeps accepting camera input
	/// while the menu is still animating. Update clears it whenever the menu mode is nonzero.
	/// </summary>
	private bool fScreenTouchForcedOn = false;
	/// <summary>
	/// Armed at the end of execMainInit. Update clears it on the first touch of anything, and if
	/// the player is idling in its effect animation, returns the player to the stand animation.
	/// </summary>
	private bool fTouchCharaWaiting = false; //  直前までタッチしていたキャラをresetWaitAnimationか? (player専用のため、NPCが増えた時は見直す。)

	//---
	private SaveManager.SugorokuData saveData = null;
	/// <summary>
	/// World BGM index read from the save data in Start. It is replayed when the jackpot stage
	/// ends.
	/// </summary>
	private int stageBgmId = 0;

	//---
	private GetStockSoulEffect.BonusType jpSlotType;
	/// <summary>
	/// Created in execJPSlotInit only on a jackpot stage. onEndJPSlot destroys it.
	/// </summary>
	private GetStockSoulEffect stockSoulEff = null;
	/// <summary>
	/// Closing effect of the jackpot slot. It is created in initJPStageEndEffect and destroyed in
	/// onEndJPSlot.
	/// </summary>
	private JPStageEndEffect endEffect = null;
	/// <summary>
	/// Entry animation into the bonus stage. execJackPotStart destroys its object once the white
	/// fade-out has completed.
	/// </summary>
	private BonusStageEntry3D bonusEnter = null;

	//---
	private static MapGameControll instance = null;
	public static MapGameControll Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// The first instance claims the static slot. Any later one destroys only this component, not
	/// its GameObject. SaveManager must be attached before sugorokudata is read. MapResPath is
	/// created here so that its instance already exists when Start and later steps load prefabs.
	/// </summary>
	void Awake() {
		if (instance == null) {
			instance = this;
		}
		if (instance != this) {
			Destroy(this);
			return;
		}

		MapGarbageCollectManager.outputDiffFrontMemory("MapGameControlle:Awake()");

		SaveManagerBase<SaveManager>.Attach<SaveManager>("SaveManager");
		saveData = SaveManager.Instance.sugorokudata;

		MapGarbageCollectManager.outputDiffFrontMemory("MapGameControlle:Awake() End");
		MapResPath.create();
	}

	// Use this for initialization
	void Start () {
		// Start builds the scene in a fixed order: managers and camera, skill manager, then either
		// an immediate jump to battle or map load or creation, then the player, the UI and the
		// first step. Later steps rely on these fields being filled, so a branch that returns
		// early leaves the rest unset.
		MapGarbageCollectManager.outputDiffFrontMemory("MapGameControlle:Start()");
		MapTutorialManager.createInstance();
		rouMgr = RouManager.Instance;
		uiFadeMgr = MapUIFadeManager.Instance;
		MapGarbageCollectManager.outputDiffFrontMemory("fade init");

        touchMgr = TouchManager.Instance;
		cameraMgr = MapCameraManager.getInstance();
		mapMainCamera = cameraMgr.getCamera(MapDefine.MapCameraId.MapMain);
		TouchManager.Instance.resetCamera(mapMainCamera.comCamera);
		MapGarbageCollectManager.outputDiffFrontMemory("camera init");

		MapSelArrow.GameController = this.gameObject;

		mapMgr = MapManager.getInstance();

		// The skill manager is recreated every time the scene starts. When saved map data exists,
		// the used-skill counts and the special-effect skill values are reapplied, because the
		// cutin steps that normally add those values are skipped on resume.
		MapSkillManager.deleteInstance();
		bool fCreated = mapMgr.isExistSaveMapData();
		skillMgr = MapSkillManager.createInstance(fCreated);
		if (fCreated) {
			loadSpecialEffectSkillValue();
			skillMgr.loadUsedSkillCount();
		}

		// A BattleIndex of 0 or more means a battle is pending. Enemy IDs are set and the "btl"
		// scene is loaded without creating characters or UI. The value 127 takes the boss ID list.
		// Any other value indexes the encounter table, so a BattleIndex of 3 calls
		// getEncountEnemyId(3).
		if (SaveManager.Instance.sugorokudata.data.BattleIndex >= 0) {
			fBattleOn = true;
			fSaveCleanUp = false;
			if (SaveManager.Instance.sugorokudata.data.BattleIndex == 127) {
				SaveManager.Instance.btldata.data.IsBoss = true;
				BtlInit.SetEnemyID(SaveManager.Instance.sugorokudata.data.Probability.getEncountBossIds());
			} else {
				SaveManager.Instance.btldata.data.IsBoss = false;
				int index = SaveManager.Instance.sugorokudata.data.BattleIndex;
				BtlInit.SetEnemyID(SaveManager.Instance.sugorokudata.data.Probability.getEncountEnemyId(index));
			}
			mapMgr.createMapBg();

			// Clears the step so that Update runs nothing while the battle scene fades in.
			changeExecStatus(null);
			MapTutorialManager.deleteInstance();
			FadeManager.Instance.LoadLevel ("btl", ConstManager.FADE_INOUT_SPD);
			return;
		}
		
		// With -2, fBattleOn is set without leaving the scene. execMainInit then resets
		// BattleIndex to -1 and runs the post-battle recovery effect from the skill manager.
		if (SaveManager.Instance.sugorokudata.data.BattleIndex == -2) {
			fBattleOn = true;
		}

		MapBtlFooter.Instance.setViewMode(MapBtlFooter.ViewMode.Sugoroku, gameObject, "OnUsedActiveSkill");
		MapBtlFooter.Instance.IsForcedLockUsedSkill = GlobalTutorial.IsTutorial;

		// データがなければ作成し、ある場合はロードする。
		bool fLoad = mapMgr.loadSaveMapData();
		// No saved map, so a new one is built from the save's category. World and stage are stored
		// 0-based and passed 1-based: saved World 0 and Stage 2 build world 1, stage 3.
		if (fLoad == false) {
			MapStageInfo.MapDataType type = (MapStageInfo.MapDataType)saveData.data.Category;
			int world = saveData.data.World + 1;
			int stage = saveData.data.Stage + 1;
			mapMgr.createMap(type, world, stage);
		}
		fSaveCleanUp = false;

		MapGarbageCollectManager.outputDiffFrontMemory("map init");

		charaMgr = MapCharaManager.getInstance();
		
		playerChara = charaMgr.createPlayerChara(0);
		MapStageWorld.Instance.addChildObject (playerChara.gameObject);
		// player
		MapGarbageCollectManager.outputDiffFrontMemory("chara init");
		// The player starts at the map start position. A resumed map moves the player to the saved
		// position later, in execNonMoveInit.
		playerChara.setPosition(mapMgr.getStartPosition());
		playerStatusData = (MapPlayerStatusData)playerChara.statusData;
		MapMenuDistanceCount.updateValue(mapMgr.getSearchPathToBoss(null));
		fTouchCharaWaiting = false;

		MapEvent.attachPlayerInfo(playerChara, playerStatusData);
		// The counter anchor height grows with the player's height: a character 100 units tall
		// gives y = 100 * 0.01 + 0.05 = 1.05.
		Vector3 remainPos = new Vector3(0, playerChara.getSize().y * 0.01f + 0.05f, 0); // HACK:大きさから調整しているが、もっと汎用的なやり方はないか？対象の足元(?)の座標
		MapEffRemainCountManager.Instance.initialize(playerChara.gameObject.transform, remainPos, playerStatusData);

		uiMgr = MapUIManager.getInstance();
		uiMgr.setButtonActive(false);

		// On a map error, an OK popup is opened and execErrorEnd is queued. Update blocks steps
		// while the popup exists, so the scene exit happens only after the popup closes.
		if (mapMgr.fError == true) {
			openPopupMenu(PopupMenu.MenuType.Ok, mapMgr.errorMessage);
			changeExecStatus(execErrorEnd);
			return;
		}

		MapMenuObject hpGauge = uiMgr.getMenuPanel().getObject(MapMenuObject.UiNo.HpGauge);
		if (hpGauge != null) {
			// DontRequireReceiver lets the HP gauge object skip the message without raising an
			// error.
			hpGauge.SendMessage("setPlayerStatusData", playerStatusData, SendMessageOptions.DontRequireReceiver);
		}

		MapGarbageCollectManager.outputDiffFrontMemory("ui init");

		Resources.UnloadUnusedAssets();

		MapGarbageCollectManager.outputDiffFrontMemory("unload00");

		fLockedActiveSkillPopup = true;

		// BGM
		stageBgmId = SaveManager.Instance.sugorokudata.data.getWorldBgmIndex();

		// A resumed jackpot map restores infinite roulette, the stock-soul header and the jackpot
		// BGM before the camera-only opening in execNonMoveInit. A new map clears fBattleOn, plays
		// the full opening from execInit and queues the timing-0 adventure script.
		if (fLoad) {
			if (mapMgr.isJackPotStage()) {
				playerStatusData.setRouletteInfinity(true);
				MapMenuDistanceCount.changeViewMode(MapMenuDistanceCount.ViewMode.StockSoul, this.saveData.data.StockCard.getNowTotalStockCard());
				SoundPlayer.playSoundBGM(SoundDefine.BGM.MapJackpotStage, true);
			} else {
				SoundPlayer.playSoundBGM(stageBgmId, true);
			}
			changeExecStatus(execNonMoveInit);
		} else {
			fInitializeSkill = true;
			fBattleOn = false;
			SoundPlayer.playSoundBGM(stageBgmId, true);
			changeExecStatus(execInit);
			startAdv(0);
		}
	}

    // Update is called once per frame
    void Update()
    {
        // Priority order each frame: while a popup exists nothing else runs, and while an
        // adventure script plays no step runs. While the menu mode is the zero value, only camera
        // touch input is handled and the step is not called.
        if (execPopupMenu())
        {
            return;
        }

        if (execAdv())
        {
            return;
        }

        if (uiMgr != null)
        {
            if (uiMgr.getMenuMode() == 0)
            {
                screenTouching(mapMainCamera);
                return;
            }
            else
            {
                fScreenTouchForcedOn = false;
            }
        }

        // The first touch after execMainInit ends the idle-wait state. The flag is cleared whether
        // or not an animation change was needed.
        if (fTouchCharaWaiting == true)
        {
            if (touchMgr.isAnythingTouch() == true)
            {
                if (playerChara != null && playerChara.isPlayEffectAnimeWaiting() == true)
                {
                    playerChara.playStandAnime();
                }
                fTouchCharaWaiting = false;
            }
        }

        if (funcExec == null)
        {
            return;
        }

        funcExec();
    }

	/// <summary>
	/// Runs after every Update, so billboarding and depth sorting use the characters' final
	/// positions for this frame.
	/// </summary>
	void LateUpdate() {
		if (mapMainCamera != null && charaMgr != null) {
			charaMgr.lookAtAll(mapMainCamera);
			charaMgr.sortAll();
		}
	}

	/// <summary>
	/// Only the registered instance tears down the shared managers; a rejected duplicate returns
	/// here. When fBattleOn is set, the skill manager is kept so that it is still alive in the
	/// battle scene.
	/// </summary>
	void OnDestroy() {
		if (instance != this) {
			return;
		}

		instance = null;

		SoundPlayer.stopSound();
		MapEvent.clearEvent();
		MapManager.deleteInstance(fSaveCleanUp);
		mapMgr = null;
		MapSelArrow.GameController = null;
		MapCharaManager.deleteInstance();
		charaMgr = null;
		MapCameraManager.deleteInstance();
		cameraMgr = null;
		MapUIManager.deleteInstance();
		uiMgr = null;
		Destroy(rouMgr);
		rouMgr = null;
		if (fBattleOn == false) {
			MapSkillManager.deleteInstance();
		}
		skillMgr = null;
		if (touchMgr != null) {
			touchMgr.cleanUp();
			touchMgr = null;
		}
		MapAnimeManager.deleteInstance();
		MapResPath.release();
	}

	/// <summary>
	/// A call with the step that is already running changes nothing: the sub-step and the reserved
	/// step stay as they are. For example, changeExecStatus(execMain) while in execMain keeps
	/// execSubStep. Only a real change replaces both delegates and resets execSubStep to 0.
	/// </summary>
	private void changeExecStatus(FuncGameExec funcNext, FuncGameExec funcReserve = null) {
		if (this.funcExec != funcNext) {
			this.funcExec = funcNext;
			this.funcNextExec = funcReserve;
			this.execSubStep = 0;
		}
	}

	// ==========================
	public void execInit() {
		// Opening sequence. Sub-step 0 fades in, or jumps to execNonMoveInit when no initial setup
		// is pending. Sub-step 1 centres the camera at its maximum distance. Sub-step 2 waits for
		// the fade and pans to the goal mass. Sub-step 3 waits for that pan, then pans to the
		// player and reserves the passive-skill step or execMainInit.
		switch (execSubStep) {
		case 0:
			if (fInitializeSkill == false) {
				changeExecStatus(execNonMoveInit);
			} else {
				uiFadeMgr.fadeIn(1.0f, MapUIFadeManager.FadeRenderLayer.Forward);
				execSubStep++;
			}
			break;
		case 1:
			lostFocusPlayer();
			mapMainCamera.setEnableMoveArea(mapMgr.getBgWidth(), mapMgr.getBgHeight());
			Vector3 pos = mapMainCamera.getPosition();
			pos.x = 0;
			pos.y = 0;
			mapMainCamera.setPosition(pos);
			mapMainCamera.setTargetDistance(mapMainCamera.maxMainCameraDistance, false);

			execSubStep++;
			break;
		case 2:
			if (uiFadeMgr.isExecFade()) {
				break;
			}
			mapMainCamera.focusTarget(mapMgr.getMass(mapMgr.goalMassId).gameObject, 1f, new Vector3(0, 0, 0), 10f);
			execSubStep++;
			break;
		case 3:
			if (mapMainCamera.isAuto()) {
				break;
			}
			bool fMove = mapMainCamera.focusTarget(playerChara.gameObject, 1.0f, MapCameraManager.defCharaFocusOffset, 10f);
			execSubStep++;

			FuncGameExec funcNext = execWaitCameraMoveInit;
			// When focusTarget reports that no move is needed, the variant that leaves the buttons
			// untouched is used.
			if (fMove == false) {
				funcNext = execWaitCameraNoneMoveInit;
			}
			MapMenuDistanceCount.updateValue(getHeaderViewCountValue());
			if (fInitializeSkill) {
				changeExecStatus(funcNext, execPassiveSkillInit);
			} else {
				changeExecStatus(funcNext, execMainInit);
			}
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// Set by execJackPotEnd. It switches execNonMoveInit to a white top-layer fade with the
	/// reversed wand flush, and makes execMainInit jump straight to execTurnEndCheck before
	/// clearing the flag.
	/// </summary>
	private bool fromBonusStage = false;

	/// <summary>
	/// Camera-only opening for a resumed map or a return from a bonus stage. Sub-step 0 places the
	/// player at the saved position and focuses the camera instantly. After the bonus stage,
	/// sub-step 1 waits for the wand flush to end. Setting the sub-step to 99 jumps to the final
	/// branch, which applies any pending passive skill and hands over to execMainInit through a
	/// camera wait.
	/// </summary>
	public void execNonMoveInit() {
		bool fMove = false;

		if (execSubStep == 0) {
			if (fromBonusStage) {
				uiFadeMgr.setColor(Color.white);
				uiFadeMgr.fadeIn(1.0f, MapUIFadeManager.FadeRenderLayer.Top);
			} else {
				uiFadeMgr.fadeIn(1.0f, MapUIFadeManager.FadeRenderLayer.Forward);
			}

			playerChara.setPosition(mapMgr.getNowPosition());

			mapMainCamera.setEnableMoveArea(mapMgr.getBgWidth(), mapMgr.getBgHeight());
			fMove = mapMainCamera.focusTarget(playerChara.gameObject, 1.0f, MapCameraManager.defCharaFocusOffset, 0);

			MapMenuDistanceCount.updateValue(getHeaderViewCountValue());

			if (fromBonusStage) {
				playerChara.effectAnimeHungUp();

				MapEvWandFlush.createInstance();
				MapEvWandFlush.Instance.flush_reverse(playerChara.gameObject.transform, 0, false);

				execSubStep++;
			} else {
				execSubStep = 99;
			} 
		} else if (execSubStep == 1) {
			if (MapEvWandFlush.Instance.isFlush()) {
				return;
			}
			execSubStep++;
		} else {
			if (fromBonusStage) {
				MapEvWandFlush.deleteInstance();
			}
			if (fInitializeSkill) {
				addPassiveSkillEffect();
			}
			if (fMove == true) {
				changeExecStatus(execWaitCameraMoveInit, execMainInit);
			} else {
				changeExecStatus(execWaitCameraNoneMoveInit, execMainInit);
			}
		}
	}

	/// <summary>
	/// Disables the menu buttons during a camera move, then follows the same path as the no-move
	/// variant.
	/// </summary>
	public void execWaitCameraMoveInit() {
		uiMgr.setButtonActive(false);
		execWaitCameraNoneMoveInit();
	}

	public void execWaitCameraNoneMoveInit() {
		// Passing funcNextExec as the reserve carries the reserved step through the switch,
		// because changeExecStatus would otherwise overwrite it with null.
		changeExecStatus(execWaitCameraMove, funcNextExec);
	}

	/// <summary>
	/// Waits until the camera has left automatic movement, then runs the reserved step. A null
	/// camera stalls here.
	/// </summary>
	public void execWaitCameraMove() {
		if (this.mapMainCamera == null) {
			return;
		}
		if (mapMainCamera.isAuto() == true) {
			return;
		}
		changeExecStatus(funcNextExec);
	}

	#region //---[ ステージ開始時の演出 ]
	/// <summary>
	/// Start-of-stage effect. It is loaded once by execStartEventInit and destroyed after playing.
	/// </summary>
	private MapEvStart startEffect = null;

	/// <summary>
	/// Loads the start effect at the player's position and parents it under the menu panel so that
	/// it draws with the UI. If the prefab fails to load, startEffect stays null and execStartEvent
	/// skips playback.
	/// </summary>
	public void execStartEventInit() {
		if (startEffect == null) {
			GameObject effObject = MapResPath.instance.loadPrefab("MapEvStart", MapResPath.PrefabKind.Effect);
			if (effObject != null) {
				effObject.transform.localPosition = playerChara.getPosition();
				startEffect = effObject.GetComponent<MapEvStart>();
				MapUIMenuPanel menuPanel = uiMgr.getMenuPanel();
				if (menuPanel != null) {
					MyUtils.setRelationShip(menuPanel.gameObject.transform, effObject.transform);
				}
			}
		}
		changeExecStatus(execStartEvent);
	}

	/// <summary>
	/// Sub-step 0 starts the animation. Later frames wait for it to end, destroy it, and go to the
	/// special-effect cutins if the party has skills of that category, or otherwise to
	/// execStartEventEnd.
	/// </summary>
	public void execStartEvent() {
		if (execSubStep == 0) {
			if (startEffect != null) {
				startEffect.playEffectAnimation(false);
			}
			execSubStep++;
		} else {
			if (startEffect != null && startEffect.isPlaying() == true) {
				return;
			}
			Destroy(startEffect.gameObject);
			startEffect = null;
			if (SpecialEffectSkillManager.Instance.isExistSpecialEffectSkill(SpecialEffectCategory)) {
				SpecialEffectSkillManager.Instance.setSpecialEffectCutinStatus(SpecialEffectCategory, true);
				changeExecStatus(execSpecialEffectSkillInit);
			} else {
				changeExecStatus(execStartEventEnd);
			}
		}
	}
	#endregion

	// 必殺スキルカットイン用変数
	private const SkillTableEntity.CATEGORY SpecialEffectCategory = (SkillTableEntity.CATEGORY)12;
	/// <summary>
	/// Skill-type codes queried under SPECIAL_LEADER. AddOneTurn is handled by
	/// execSpecialEffectSkillTotal (all members at once), and TurnReduce by
	/// execSpecialEffectSkillIndividual (one member at a time).
	/// </summary>
	private const byte SpecialCategoryAddOneTurn = 12;
	private const byte SpecialCategoryTurnReduce = 13;
	/// <summary>
	/// Party entries for the cutin group being played, in the order the skill manager returned
	/// them.
	/// </summary>
	private List<SpecialEffectSkillManager.SimpleSpecialSkillSet> cutinSpEffSkillSet = null;
	/// <summary>
	/// Type code of the group being played. It is used to clear that group's cutin flag when the
	/// group is done.
	/// </summary>
	private byte cutinSpEffSkillType = 0;

	/// <summary>
	/// Checks the AddOneTurn group before the TurnReduce group. Each handler clears its own cutin
	/// flag and returns here, so the groups play one after the other and execStartEventEnd follows.
	/// If a flag is on but its set is null, the step stays here and checks again on the next frame.
	/// </summary>
	public void execSpecialEffectSkillInit() {
		if (SpecialEffectSkillManager.Instance.isSpecialEffectCutinOn(SkillTableEntity.CATEGORY.SPECIAL_LEADER, SpecialCategoryAddOneTurn)) {
			cutinSpEffSkillType = SpecialCategoryAddOneTurn;
			cutinSpEffSkillSet = SpecialEffectSkillManager.Instance.getSpecialEffectSkillSetInParty(SkillTableEntity.CATEGORY.SPECIAL_LEADER, cutinSpEffSkillType);
			if (cutinSpEffSkillSet != null) {
				changeExecStatus(execSpecialEffectSkillTotal);
			}
			return;
		}

		if (SpecialEffectSkillManager.Instance.isSpecialEffectCutinOn(SkillTableEntity.CATEGORY.SPECIAL_LEADER, SpecialCategoryTurnReduce)) {
			cutinSpEffSkillType = SpecialCategoryTurnReduce;
			cutinSpEffSkillSet = SpecialEffectSkillManager.Instance.getSpecialEffectSkillSetInParty(SkillTableEntity.CATEGORY.SPECIAL_LEADER, cutinSpEffSkillType);
			if (cutinSpEffSkillSet != null) {
				changeExecStatus(execSpecialEffectSkillIndividual);
			}
			return;
		}
		changeExecStatus(execStartEventEnd);
	}

	// 全員ターン増加・再生カットイン
	public void execSpecialEffectSkillTotal() {
		// Sub-step 0 makes every member blink. Sub-step 1 waits until no member blinks, adds every
		// skill value, and shows the card with the largest EffectValue1. Sub-step 2 waits for the
		// cutin and starts the point-up effect above the player. Sub-step 3 waits for that effect
		// and returns to the dispatcher.
		switch(execSubStep) {
		case 0:
			for (int i = 0, iMax = cutinSpEffSkillSet.Count; i < iMax; i++) {
				MapBtlFooter.Instance.setBlinkChara(cutinSpEffSkillSet[i].partyIndex, BtlDefine.SPEFF_SKILL_BLINLK_COLOR);
			}
			execSubStep++;
			break;
		case 1:
			if (MapBtlFooter.Instance.isBlinkChara(-1)) {
				break;
			}
			// 一番効果値が大きいスキルを表示
			int index = cutinSpEffSkillSet.Count - 1;
			MapSkillManager.Instance.addSpecialEffectSkillValue(cutinSpEffSkillSet[index].partyIndex, cutinSpEffSkillSet[index].skill);
			// Scans from the end toward the front and keeps the strictly larger value. For
			// EffectValue1 values [2, 5, 3], the index starts at 2 (value 3), moves to 1 (value
			// 5), and stays there. On a tie the later entry is kept.
			for (int i = index - 1; i >= 0; i--) {
				MapSkillManager.Instance.addSpecialEffectSkillValue(cutinSpEffSkillSet[i].partyIndex, cutinSpEffSkillSet[i].skill);
				if (cutinSpEffSkillSet[index].skill.EffectValue1 < cutinSpEffSkillSet[i].skill.EffectValue1) {
					index = i;
				}
			}
			SpecialEffectSkillManager.Instance.setSpecialEffectCutinStatus(SpecialEffectCategory, this.cutinSpEffSkillType, false);

			CardApplicationContext cardCtx = ObjectAccess.getCardContext();
			MasterCardTableEntity cardEnt = cardCtx.GetMasterCard((int)cutinSpEffSkillSet[index].cardId);
			if (cardEnt != null && SpecialEffectSkillCutin.Instance != null) {
				Vector3 cutinPos = SpecialEffectSkillCutin.Instance.gameObject.transform.localPosition;
				cutinPos.z = -20;
				SpecialEffectSkillCutin.Instance.gameObject.transform.localPosition = cutinPos;
				SpecialEffectSkillCutin.Instance.SetCardInfo(cardEnt.CardId, cardEnt.Attribute, 0);
				SpecialEffectSkillCutin.Instance.Play();
			}

			execSubStep++;
			break;
		case 2:
			if (SpecialEffectSkillCutin.Instance.GetPhase() != "end") {
				break;
			}
			SpecialEffectSkillCutin.delete();

			//---
			if (SpEffSkillEffectPointUp.Instance != null) {
				Vector3 pos = Vector3.zero;
				// The effect sits 64 units above the top of the player, relative to the menu panel
				// when there is one.
				pos.y += playerChara.getSize().y + 64.0f;

				MapUIMenuPanel menuPanel = uiMgr.getMenuPanel();
				Transform parent = null;
				if (menuPanel != null) {
					parent = menuPanel.gameObject.transform;
				}
				SpEffSkillEffectPointUp.Instance.play(parent, pos, 99);
			}

			execSubStep++;
			break;
		case 3:
			if (SpEffSkillEffectPointUp.Instance != null) {
				if (SpEffSkillEffectPointUp.Instance.isPlay() == true) {
					break;
				}
			}
			changeExecStatus(execSpecialEffectSkillInit);
			break;
		}
	}

	// 個別ターン削減カットイン
	public void execSpecialEffectSkillIndividual() {
		// The sub-step encodes entry * 10 + phase, and entries run from the last to the first.
		// With 3 entries, sub-steps 0–3 handle index 2, 10–13 handle index 1, and 20–23 handle
		// index 0. At sub-step 23, nextIndex is 3, which reaches Max, so the group ends.
		int Max = cutinSpEffSkillSet.Count;
		int index = Max - (execSubStep / 10 + 1);
		int partyIndex = -1;
		if (index >= 0 && index < Max) {
			partyIndex = cutinSpEffSkillSet[index].partyIndex;
		}

		// An empty or exhausted list goes straight back to the dispatcher without clearing the
		// cutin flag.
		if (partyIndex < 0) {
			changeExecStatus(execSpecialEffectSkillInit);
			return;
		}
		int step =  execSubStep % 10;
		switch (step) {
		case 0:
			MapBtlFooter.Instance.setBlinkChara(partyIndex, BtlDefine.SPEFF_SKILL_BLINLK_COLOR);
			execSubStep++;
			break;
		case 1:
			if (MapBtlFooter.Instance.isBlinkChara(partyIndex)) {
				break;
			}

			// ターン減スキル使用
			MapSkillManager.Instance.addSpecialEffectSkillValue(partyIndex, cutinSpEffSkillSet[index].skill);

			CardApplicationContext cardCtx = ObjectAccess.getCardContext();
			MasterCardTableEntity cardEnt = cardCtx.GetMasterCard((int)cutinSpEffSkillSet[index].cardId);
			if (cardEnt != null && SpecialEffectSkillCutin.Instance != null) {
				Vector3 cutinPos = SpecialEffectSkillCutin.Instance.gameObject.transform.localPosition;
				cutinPos.z = -20;
				SpecialEffectSkillCutin.Instance.gameObject.transform.localPosition = cutinPos;
				SpecialEffectSkillCutin.Instance.SetCardInfo(cardEnt.CardId, cardEnt.Attribute, 0);
				SpecialEffectSkillCutin.Instance.Play();
			}
			execSubStep++;
			break;
		case 2:
			if (SpecialEffectSkillCutin.Instance.GetPhase() != "end") {
				break;
			}
			SpecialEffectSkillCutin.delete();
			
			// Reduces that member's footer turn by the individual ReduceTurn value, which the
			// skill value added in phase 1 feeds into.
			MapBtlFooter.Instance.reduceTurn(partyIndex, MapSkillManager.Instance.getEffectIndividualValue(partyIndex, MapSkillManager.MapPassiveSkillType.ReduceTurn));

			execSubStep++;
			break;
		case 3:
			int nextIndex = execSubStep / 10 + 1;
			if (nextIndex >= Max) {
				SpecialEffectSkillManager.Instance.setSpecialEffectCutinStatus(SpecialEffectCategory, this.cutinSpEffSkillType, false);
				changeExecStatus(execSpecialEffectSkillInit);
			} else {
				// Jumps to phase 0 of the next entry: from sub-step 3, nextIndex 1 gives sub-step
				// 10.
				execSubStep = nextIndex * 10;
			}
			break;
		}
	}

	/// <summary>
	/// Reapplies both special-effect skill groups to the recreated skill manager without cutins.
	/// Start calls it only when a saved map exists.
	/// </summary>
	private void loadSpecialEffectSkillValue() {
		List<SpecialEffectSkillManager.SimpleSpecialSkillSet> list = SpecialEffectSkillManager.Instance.getSpecialEffectSkillSetInParty(SkillTableEntity.CATEGORY.SPECIAL_LEADER, SpecialCategoryAddOneTurn);
		if (list != null) {
			for (int i = 0, iMax = list.Count; i < iMax; i++) {
				MapSkillManager.Instance.addSpecialEffectSkillValue(list[i].partyIndex, list[i].skill);
			}
		}
		
		list = SpecialEffectSkillManager.Instance.getSpecialEffectSkillSetInParty(SkillTableEntity.CATEGORY.SPECIAL_LEADER, SpecialCategoryTurnReduce);
		if (list != null) {
			for (int i = 0, iMax = list.Count; i < iMax; i++) {
				MapSkillManager.Instance.addSpecialEffectSkillValue(list[i].partyIndex, list[i].skill);
			}
		}
	}

	/// <summary>
	/// Queues a stage tip for Legend maps or during the tutorial. The next frame moves on to
	/// execMainInit, and Update holds steps back while a script plays, so the main phase starts
	/// after the tip.
	/// </summary>
	public void execStartEventEnd() {
		if (execSubStep == 0) {
			MapStageInfo.MapDataType info = (MapStageInfo.MapDataType)saveData.data.Category;
			if (info == MapStageInfo.MapDataType.Legend) {
				startAdv(MapTutorialManager.instance.getTipsScript(MapTutorialManager.TipsType.FirstLegend));
			} else if (MapTutorialManager.instance.fTutorial == true) {
				startAdv(MapTutorialManager.instance.getTipsScript(MapTutorialManager.TipsType.TipsMassMax));
			}
			execSubStep++;
		} else {
			changeExecStatus(execMainInit);
		}
	}

	/// <summary>
	/// マップシーンのメイン処理を開始。座標移動がなかった場合の初期処理。
	/// </summary>
	public void execMainInit() {
		// Each check below can leave early. The ones that return without changing the step (fade,
		// adventure scripts) run again on a later frame. The others pass control to a popup, game
		// over, an event, a resumed slot or a resumed move, and only a clean pass reaches the
		// roulette menu and execMain.
		if (uiFadeMgr.isExecFade() == true) {
			return;
		}
		if (fromBonusStage) {
			changeExecStatus(execTurnEndCheck);
			fromBonusStage = false;
			return;
		}

		// startAdv returning true leaves the step unchanged. It runs again once Update stops
		// blocking for the script.
		if (mapMgr.isJackPotStage() == true) {
			if (startAdv(MapTutorialManager.instance.getTipsScript(MapTutorialManager.TipsType.FirstJPStage))) {
				return;
			}
		}
		MapTutorialManager.TipsType type = MapTutorialManager.instance.getFirstViewMassEvent();
		if (type != MapTutorialManager.TipsType.None) {
			if (startAdv(MapTutorialManager.instance.getTipsScript(type))) {
				return;
			}
		}
		// Shows the locked-skill popup at most once per stage. execLockedActiveSkillPopup restarts
		// from execInit after the popup closes.
		if (skillMgr.isActiveSkillLockedStage() == true && fLockedActiveSkillPopup == true) {
			openPopupMenu(PopupMenu.MenuType.Ok, "このステージでは\nすごろくスキルは\n使用できません。");
			if (popUpMenu != null) {
				popUpMenu.setFrameSize(PopupMenuFrame.SizeType.Small);
			}
			fLockedActiveSkillPopup = false;
			changeExecStatus(execLockedActiveSkillPopup);
			return;
		}

		uiMgr.setButtonActive(true);
		lostFocusPlayer();

		// Set after a spin or an active-skill turn, so the footer turn counter drops exactly once,
		// here or in execGoalInit.
		if (fSubTurn) {
			MapBtlFooter.Instance.subTurn();
			fSubTurn = false;
		}

		// With no spins left, the game is over before any HP check.
		if (playerStatusData.getRouletteCount() == 0) {
			MapBtlGameOverManager.Instance.gameOver(MapBtlGameOverManager.GameOverType.Roulette);
			changeExecStatus(execGameOverInit);
			return;
		}

		// HP at zero ends the game only when the current mass carries an event. A Spin event
		// reports Death, any other event reports Damage. With no event here, play continues.
		if (playerStatusData.getHp() <= 0) {
			MapMassStatus mass = mapMgr.getNowMass();
			if (mass != null && mass.getEvent() != null) {
				if (mass.getEvent().eventType == MapEventDefine.MapEventType.Spin) {
					MapBtlGameOverManager.Instance.gameOver(MapBtlGameOverManager.GameOverType.Death);
				} else {
					MapBtlGameOverManager.Instance.gameOver(MapBtlGameOverManager.GameOverType.Damage);
				}
				changeExecStatus(execGameOverInit);
				return;
			}
		}
		
		// Back from battle: BattleIndex is reset to -1 so that the next Start does not reload the
		// battle. A recovery effect, if any, runs as a mass event.
		if (fBattleOn && skillMgr != null) {
			SaveManager.Instance.sugorokudata.data.BattleIndex = -1;
			fBattleOn = false;
			MapEvent effectEvent = skillMgr.effectRecoverAfterBattle();
			if (effectEvent != null) {
				if (effectEvent.startEvent(mapMgr.getNowMass()) == true) {
					changeExecStatus(execMassEventEffect);
					return;
				}
			}
		}

		// A saved HitReelId other than -2 on a slot or jackpot mass means the slot was
		// interrupted. The mass event is replayed, and the slot steps force the saved reel.
		if (saveData.data.TempSugoroku.HitReelId != -2) {
			MapMassStatus mass = mapMgr.getNowMass();
			if (mass != null) {
				MapEvent ev = mass.getEvent();
				if (ev != null) {
					if (ev.eventType == MapEventDefine.MapEventType.TresureSlot
						 || ev.eventType == MapEventDefine.MapEventType.TresureSlotS
						 || ev.eventType == MapEventDefine.MapEventType.BlankJP
						 || ev.eventType == MapEventDefine.MapEventType.GJP
						 || ev.eventType == MapEventDefine.MapEventType.UJP
						 || ev.eventType == MapEventDefine.MapEventType.EXJP) {
						changeExecMassEvent(mapMgr.getNowMass());
						return;
					}
				}
			}
		}
		// A saved roulette value means a move was interrupted. For example, a stored 4 sets
		// moveCount to 4, and the path is recomputed from the current mass.
		if (saveData.data.TempSugoroku.RouletteValue > 0) {
			MapEffRemainCountManager.Instance.startShortAppear(saveData.data.TempSugoroku.RouletteValue);
			moveCount = saveData.data.TempSugoroku.RouletteValue;
			restartMapMove();
			return;
		}
		// Only after nothing is left to resume are the temporary turn data cleared and the map
		// saved.
		saveData.data.TempSugoroku.Clear();
		saveMapStatus();

		MapUIMenuPanel menuMgr = uiMgr.getMenuPanel();
		if (menuMgr != null) {
			// With a popup open, RouletteOff is pushed on top of BlackOut.
			if (popUpMenu != null) {
				menuMgr.pushMode(MapUIMenuPanel.Mode.BlackOut);
				menuMgr.pushMode(MapUIMenuPanel.Mode.RouletteOff);
			} else {
				menuMgr.pushMode(MapUIMenuPanel.Mode.BlackOut);
			}
		}

		// The forced tutorial value is passed zero-based: a forced 3 becomes
		// setRouletteFixValue(1, 2).
		int rouValue = MapTutorialManager.instance.getForcedRouletteValue();
		if (rouValue > 0) {
			rouMgr.setRouletteFixValue(1, rouValue - 1);
		}
		fTouchCharaWaiting = true;
		changeExecStatus(execMain);
	}

	/// <summary>
	/// Set when a spin or an active skill consumes a turn. It is cleared where MapBtlFooter.subTurn
	/// is applied.
	/// </summary>
	private bool fSubTurn = false;

	/// <summary>
	/// マップシーンのメイン処理。
	/// 主にサイコロを振っていない時の処理だが、ルーレット起動ボタンを押すと execMainRouletteInit() へ移行する。
	/// </summary>
	public void execMain() {
		// Camera drag and pinch take priority. Once the menu panel reaches BlackOut, the camera
		// refocuses on the player before the roulette phase begins.
		if (screenTouching(mapMainCamera) == true) {
			return;
		}
		if (uiMgr.getMenuMode() == MapUIMenuPanel.Mode.BlackOut) {
			focusPlayer(execMainRouletteInit);
			return;
		}
	}

	public void execMainRouletteInit() {
		// IsSyncWait holds this step for exactly one frame and is consumed here. The step then
		// waits for the menu panel to finish its transition.
		if (SingletonMonoBehaviour<MapUIMenuPanel>.Instance.IsSyncWait) {
			SingletonMonoBehaviour<MapUIMenuPanel>.Instance.IsSyncWait = false;
			return;
		}
		if (SingletonMonoBehaviour<MapUIMenuPanel>.Instance.isExecute()) {
			return;
		}
		// 間違えて戻した時の対策
		lostFocusPlayer();

		// The tutorial can force one member's skill. Control then waits in execForceUseSkillInit
		// instead of opening the roulette.
		int ForceCharaIndex = MapTutorialManager.instance.getForcedSkillCharaIndex();
		if (ForceCharaIndex >= 0) {
			MapBtlFooter.Instance.setForcedUseSkill(ForceCharaIndex);
			changeExecStatus(execForceUseSkillInit);
			return;
		}
		if (GlobalTutorial.IsTutorial) {
			// チュートリアル中は常時強制的に無効化
			MapBtlFooter.Instance.setForcedUseSkill(-1);
		}

		uiMgr.setButtonActive(true);
		changeExecStatus(execMainRoulette);
	}

	/// <summary>
	/// Once changeRouletteExecute starts or continues a spin, input is reset and active skills are
	/// locked. A swipe in progress holds the step. A plain tap with the tap flag set closes the
	/// roulette and returns to execMain.
	/// </summary>
	public void execMainRoulette() {
		if (changeRouletteExecute() == true) {
			touchMgr.cleanUp();
			MapSkillManager.Instance.fLockActiveSkill = true;
			return;
		}

		if (rouMgr != null && rouMgr.isSwipeRoulette() == true) {
			return;
		}

		if (screenTouching(mapMainCamera, true) == true) {
			fScreenTouchForcedOn = true;
			uiMgr.getMenuPanel().pushMode(MapUIMenuPanel.Mode.RouletteOff);
			changeExecStatus(execMain);
			return;
		}
	}

	/// <summary>
	/// Runs for one frame, then execPassiveSkillMain applies the bonus and starts the stage-start
	/// event.
	/// </summary>
	public void execPassiveSkillInit() {
		changeExecStatus(execPassiveSkillMain);
	}

	public void execPassiveSkillMain() {
		addPassiveSkillEffect();
		changeExecStatus(execStartEventInit);
	}

	/// <summary>
	/// Adds the skill manager's roulette plus-count to the player once. fInitializeSkill is cleared
	/// on every path, so later calls add nothing.
	/// </summary>
	public void addPassiveSkillEffect() {
		if (playerStatusData == null || skillMgr == null) {
			fInitializeSkill = false;
			return;
		}
		int value = skillMgr.getRoulettePlusCount();
		if (value > 0) {
			playerStatusData.addRouletteCount(value);
		}
		fInitializeSkill = false;
	}

	/// <summary>
	/// Footer index of the member whose active skill is being used. It is read by the skill steps
	/// and by endUsedSkill.
	/// </summary>
	private int skillUsedCharaIndex = 0;

	/// <summary>
	/// Footer callback named in Start through setViewMode. If the roulette is not stopped, the
	/// skill is ended at once. Otherwise the roulette is frozen, the member's card cutin starts if
	/// the master card is found, and execActiveSKillCutIn follows.
	/// </summary>
	void OnUsedActiveSkill(int charaIndex) {
		if (rouMgr.isStopRoulette() == false) {
			MapBtlFooter.Instance.endUsedSkill(charaIndex);
			return;
		}
		rouMgr.setEnableWaitingAction(false);
		rouMgr.setEnableCollider(false);
		skillUsedCharaIndex = charaIndex;

		CardApplicationContext cardCtx = ObjectAccess.getCardContext();
		if (cardCtx != null) {
			int cardId = saveData.data.PlayerParam[charaIndex].CardId;
			MasterCardTableEntity cardEnt = cardCtx.GetMasterCard(cardId);
			if (cardEnt != null) {
				cutinEffect = SkillCutinEffect.createInstance();
				cutinEffect.SetCardInfo(cardId, cardEnt.Attribute, 0);
				cutinEffect.Play();
			}
		}
		
		if (cutinEffect != null) {
			Vector3 pos = cutinEffect.gameObject.transform.localPosition;
			pos.z = -20;
			cutinEffect.gameObject.transform.localPosition = pos;
		}

		changeExecStatus(execActiveSKillCutIn);
	}

	/// <summary>
	/// Card cutin for an active skill. When no master card is found, it stays null and the cutin
	/// step skips waiting.
	/// </summary>
	private SkillCutinEffect cutinEffect = null;

	/// <summary>
	/// Waits for the cutin's "end" phase, then commits the skill and branches on its type. Dejavu
	/// reuses the last stop value saved in execRoulette as its walk count. Any other type releases
	/// the roulette and returns to execMainRoulette.
	/// </summary>
	private void execActiveSKillCutIn() {
		if (execSubStep == 0) {
			uiMgr.setButtonActive(false);
			execSubStep++;
		}
		if(cutinEffect != null)
		{
			if(cutinEffect.GetPhase() != "end") {
				return;
			}
			Destroy (cutinEffect.gameObject);
			cutinEffect = null;
		}
		
		skillMgr.fActiveSkillOn = false;
		MapSkillManager.MapActiveSkillType type = skillMgr.setUsedActiveSkill(skillUsedCharaIndex);
		
		switch (type) {
		case MapSkillManager.MapActiveSkillType.RemainWalk:
			changeExecStatus(execActiveSkillRemainWalk);
			break;
		case MapSkillManager.MapActiveSkillType.ReMassEffect:
			changeExecStatus(execActiveSkillReMassEffect);
			break;
		case MapSkillManager.MapActiveSkillType.OperateValue:
			changeExecStatus(execActiveSkillOperateValue);
			break;
		case MapSkillManager.MapActiveSkillType.Dejavu:
			if (skillMgr.UsedActiveSkill != null) {
				skillMgr.UsedActiveSkill.EffectValue1 = saveData.data.ActiveSkill.DejavuValue;
			}
			changeExecStatus(execActiveSkillRemainWalk);
			break;
		default:
			MapBtlFooter.Instance.endUsedSkill(skillUsedCharaIndex);
			rouMgr.setEnableCollider(true);
			changeExecStatus(execMainRoulette);
			break;
		}
	}

	#region //--- active skill ---

	/// <summary>
	/// Uses up a spin as a roll would and marks a turn. After the menu returns to Default, a
	/// remain-mass event may run first. Otherwise sub-step 2 walks EffectValue1 masses through
	/// restartMapMove, which leaves this step.
	/// </summary>
	private void execActiveSkillRemainWalk() {
		switch (execSubStep) {
		case 0:
			MapUIMenuPanel menuPanel = uiMgr.getMenuPanel();
			if (menuPanel != null) {
				menuPanel.popMode();
			}
			playerStatusData.addRouletteCount(-1);
			MapBtlFooter.Instance.endUsedSkill(skillUsedCharaIndex, true);
			fSubTurn = true;
			execSubStep++;
			break;
		case 1:
			if (uiMgr.getMenuMode() == MapUIMenuPanel.Mode.Default) {
				MapEvent ev = MapEvent.activeSkillEffectRemainMass(skillMgr.UsedActiveSkill.EffectValue1);
				if (ev != null) {
					ev.startEvent(null);
					// execSubStep++ runs after this switch, so execMassEventEffect starts at
					// sub-step 1 and skips its wait on the remain-count effect.
					changeExecStatus(execMassEventEffect);
				}
				execSubStep++;
			}
			break;
		case 2:
			moveCount = skillMgr.UsedActiveSkill.EffectValue1;
			MapEffRemainCountManager.Instance.startShortAppear(moveCount);
			restartMapMove();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Costs a spin and a turn like a walk skill, but with a remain count of 0. Sub-step 2 drives
	/// the current event until it stops reporting Process, then re-runs the event of the mass the
	/// player stands on.
	/// </summary>
	private void execActiveSkillReMassEffect() {
		switch (execSubStep) {
		case 0:
			MapUIMenuPanel menuPanel = uiMgr.getMenuPanel();
			if (menuPanel != null) {
				menuPanel.popMode();
			}
			MapBtlFooter.Instance.endUsedSkill(skillUsedCharaIndex, true);
			playerStatusData.addRouletteCount(-1);
			fSubTurn = true;
			execSubStep++;
			break;
		case 1:
			if (uiMgr.getMenuMode() == MapUIMenuPanel.Mode.Default) {
				MapEvent ev = MapEvent.activeSkillEffectRemainMass(0);
				if (ev != null) {
					ev.startEvent(null);
				}
				execSubStep++;
			}
			break;
		case 2:
			if (MapEvent.nowEvent != null) {
				MapEvent.ExecEndType endType = MapEvent.nowEvent.execEvent();
				if (endType == MapEvent.ExecEndType.Process) {
					break;
				}
			}
			changeExecMassEvent(mapMgr.getNowMass());
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Lights a roulette piece, swaps its value, fades the light out, then returns to
	/// execMainRoulette without consuming a spin. EffectValue1 and EffectValue2 are 1-based: values
	/// 2 and 6 call changeRouletteValue(1, 5).
	/// </summary>
	private void execActiveSkillOperateValue() {
		switch (execSubStep) {
		case 0:
			rouMgr.setPieceLight(skillMgr.UsedActiveSkill.EffectValue1 - 1, RoulettePieceLight.STATUS.FADEIN);
			execSubStep++;
			break;
		case 1:
			if (rouMgr.pieceLight.isPlaying()) {
				break;
			}
			rouMgr.changeRouletteValue(skillMgr.UsedActiveSkill.EffectValue1 - 1, skillMgr.UsedActiveSkill.EffectValue2 - 1);
			rouMgr.setPieceLight(-1, RoulettePieceLight.STATUS.FADEOUT);
			execSubStep++;
			break;
		case 2:
			if (rouMgr.pieceLight.isPlaying()) {
				break;
			}
			rouMgr.setPieceLight(-1, RoulettePieceLight.STATUS.NEUTRAL);
			rouMgr.setEnableCollider(true);
			uiFadeMgr.setEnableTouch(true);
			MapBtlFooter.Instance.endUsedSkill(skillUsedCharaIndex, true);
			changeExecStatus(execMainRoulette);
			break;
		default:
			break;
		}
	}

	#endregion
	//--- end active skill ---

	private void execRouletteInit() {
		// Marks the spin as running, so changeRouletteExecute keeps reporting true, and hands over
		// to execRoulette.
		fRouletting = true;
		changeExecStatus(execRoulette);
	}

	/// <summary>
	/// マップシーンの主に停止処理。ルーレットが完全停止すると execCharaMoveInit() へ移行する。
	/// </summary>
	public void execRoulette() {
		// When the roulette stops, the result is stored as the Dejavu value and as the pending
		// move before saving, so that a restart resumes the move in execMainInit. One spin is
		// deducted.
		if (rouMgr.isStopRoulette()) {
			//サイコロストップ。キャラの座標移動
			fRouletting = false;
			byte stopValue = (byte)rouMgr.getStopValue();
			saveData.data.ActiveSkill.DejavuValue = stopValue;
			saveData.data.TempSugoroku.RouletteValue = stopValue;
			playerStatusData.addRouletteCount(-1);
			saveMapStatus();
			changeExecStatus(execRouletteDetermEffect);
		}
	}

	public void execRouletteDetermEffect() {
		// Pops the roulette mode and shows the rolled count flying from the roulette. The turn is
		// marked once the effect ends.
		if (execSubStep == 0) {
			MapUIMenuPanel menuPanel = uiMgr.getMenuPanel();
			if (menuPanel != null) {
				menuPanel.popMode();
			}
			Vector3 pos = MapMenuRoulette.getScreenViewPosition();
			MapEffRemainCountManager.Instance.startAppear(saveData.data.TempSugoroku.RouletteValue, pos);
			execSubStep++;
		}

		if (MapEffRemainCountManager.Instance.isPlaying()) {
			return;
		}
		fSubTurn = true;
		changeExecStatus(execRouletteClose);
	}

	/// <summary>
	/// Waits until the menu is back to Default, then one more frame before the move starts.
	/// </summary>
	public void execRouletteClose() {
		if (execSubStep == 0) {
			if (uiMgr.getMenuMode() == MapUIMenuPanel.Mode.Default) {
				execSubStep++;
			}
		} else {
			changeExecStatus(execCharaMoveInit);
		}
	}
	
	/// <summary>
	/// Masses still to walk. Each path segment subtracts its mass count, and events and skills can
	/// set it anew.
	/// </summary>
	private int moveCount = 0;
	/// <summary>
	/// Index into the current moveInfo path segments. It is reset whenever a path ends.
	/// </summary>
	private int nowMoveCount = 0;
	/// <summary>
	/// play用キャラの初期設定、座標の計算処理へ移行させる。計算処理が終わると execCharaMove() へ移行する。
	/// </summary>
	public void execCharaMoveInit() {
		// Takes the stopped value as the walk length and starts at the first segment.
		moveCount = rouMgr.getStopValue();
		nowMoveCount = 0;
		restartMapMove();
	}

	/// <summary>
	/// Asks the map manager for a path of moveCount masses from the current mass, optionally in the
	/// direction chosen with the arrows. The camera then refocuses before execCharaMove walks the
	/// path.
	/// </summary>
	public void restartMapMove(MapDefine.MoveDirect direct = MapDefine.MoveDirect.None) {
		moveInfo = mapMgr.mapMove(moveCount, direct);
		focusPlayer(execCharaMove);
	}
	
	/// <summary>
	/// サイコロ数でプレイヤーキャラ位置を計算した後にマス移動させる処理。実際の移動はプレイヤースクリプト
	/// (MapPlayer.cs) が途中停止や、イベント側からの要求で止めたりする。
	/// また、サイコロ数分の移動が終わるとプレイヤーが停止に入っているマスに対してのイベント処理が呼ばれる。
	/// </summary>
	public void execCharaMove() {
		// Waits on the player's auto-walk and on counter recovery each frame. It then either
		// finishes the move and runs the stop mass's event, pauses at a branch or interrupting
		// mass when the path ends with masses left, or starts the next segment.
		if (playerChara.isAuto() == true) {
			return;
		}
		if (MapEffRemainCountManager.Instance.isRecovering()) {
			return;
		}
		
		MapMassStatus endMass = null;
		// With no path (moveInfo null), endMass stays null and changeExecMassEvent goes straight
		// to execTurnEndCheck.
		if (moveCount <= 0 || moveInfo == null) {
			// 特定条件で数ますすすみ終えて、止まるとき。
			MapEffRemainCountManager.Instance.startDisAppear();
			MapMenuDistanceCount.updateValue(getHeaderViewCountValue());

			if (moveInfo != null) {
				endMass = moveInfo.stopMass;
				moveCount = 0;
				nowMoveCount = 0;
				moveInfo = null;
			}

			playerChara.setPosition(mapMgr.getNowPosition());

			mapMainCamera.focusTarget(playerChara.gameObject, 1.0f, MapCameraManager.defCharaFocusOffset, 0);
			lostFocusPlayer();
			mapMgr.activeGuide(false);
			mapMgr.setReverseMove(false);

			changeExecMassEvent(endMass);

		} else if (nowMoveCount >= moveInfo.moveMassCount) {
			//サイコロ数分移動して終わるとき。停止したマス。
			MapMenuDistanceCount.updateValue(getHeaderViewCountValue());
			if (moveInfo.stopMass.isInterrupt()) {
				// ポーズ条件
				lostFocusPlayer();
				changeExecMassEvent(moveInfo.stopMass);
			} else {
                lostFocusPlayer();
				// The remaining count is passed along so that the guide shows how far each branch
				// can go.
				mapMgr.activeTargetMass(moveInfo.stopMass, moveCount);
				mapMgr.activeGuide(true, moveInfo.enableMoveMassDirect, moveInfo.stopMass);
                if (startAdv(MapTutorialManager.instance.getTipsScript(MapTutorialManager.TipsType.FirstSelectDirSt1)))
                {
                    changeExecStatus(execSelectDirectAdv);
                }
                else
                {
                    mapMgr.forcedGuide(MapTutorialManager.instance.getForcedSelectDir());
                    uiMgr.setButtonActive(true);
				    changeExecStatus(execSelectDirect);
                }
			}
			// Resets the segment index so that the next path from restartMapMove is read from its
			// first entry.
			nowMoveCount = 0;
		}
		else
		{
            //移動中の処理
			Vector3 pos = moveInfo.movePath[nowMoveCount];
			playerChara.startAutoMove(new Vector3[] { pos }, playerChara.getWalkSpeed());
			int movedMassCount = moveInfo.movePathCount[nowMoveCount];
			MapEffRemainCountManager.Instance.setUpdateValue(pos, movedMassCount, moveCount);
			nowMoveCount++;
			// Each segment can cover several masses. With moveCount 5 and segment counts [2, 1],
			// the count drops to 3 and then to 2. If moveMassCount is 2, the next frame stops at a
			// branch with 2 masses left.
			moveCount -= movedMassCount;
		}
	}

	/// <summary>
	/// Runs once the first-direction tip script has finished, since Update holds steps while it
	/// plays. It applies any forced tutorial direction.
	/// </summary>
	public void execSelectDirectAdv()
	{
		mapMgr.forcedGuide(MapTutorialManager.instance.getForcedSelectDir());
        changeExecStatus(execSelectDirect);
	}

	/// <summary>
	/// Only camera input is handled here. onTouchDirectArrow leaves this step when a valid arrow is
	/// tapped.
	/// </summary>
	public void execSelectDirect() {
        if (screenTouching(mapMainCamera) == true) {
			return;
		}

	}

	/// <summary>
	/// Turns the mass the player stopped on into the next step, defaulting to execTurnEndCheck. A
	/// tip for the event comes first, with the mass stored in tipsMass for re-entry. An event that
	/// starts itself goes to execMassEventEffect with a stock-soul reward, and the others set up a
	/// slot, jackpot or trap.
	/// </summary>
	public void changeExecMassEvent(MapMassStatus mass) {
		bool fUse = true;
		FuncGameExec funcNext = execTurnEndCheck;

		if (mass == null) {
			changeExecStatus(funcNext);
			return;
		}
		MapEvent mEnv = mass.getEvent();
		if (mEnv == null) {
			changeExecStatus(funcNext);
			return;
		}
		MapTutorialManager.TipsType tipsType = MapTutorialManager.instance.getTipsTypeOfMass(mEnv);
		if (startAdv(MapTutorialManager.instance.getTipsScript(tipsType)) == true) {
			tipsMass = mass;
			changeExecStatus(execMassTipsEndWait);
			return;
		}
		if (mEnv.startEvent(mass) == true) {
			if (mEnv.eventType == MapEventDefine.MapEventType.WarpIn || mEnv.eventType == MapEventDefine.MapEventType.WarpBoth) {
				// On warp masses the stock-soul effect plays without delay. Elsewhere it is
				// delayed by 1500.
				playGetStockSoulEffect(0);
			} else {
				playGetStockSoulEffect(1500);
			}
			changeExecStatus(execMassEventEffect);
		} else {
			switch (mEnv.eventType) {
			case MapEventDefine.MapEventType.InterruptEvent: // ゴールIN
				funcNext = execGoalInit;
				break;
			case MapEventDefine.MapEventType.TresureSlot: // チェストルーレット
				// The first argument picks the slot variant: 0 for the normal chest roulette and 1
				// for the S version. Event parameter 0 is passed along.
				uiMgr.createTresureSlotMenu(0, mEnv.getParam(0));
				funcNext = execTresureSlotInit;
				break;
			case MapEventDefine.MapEventType.TresureSlotS: // チェストルーレットS
				uiMgr.createTresureSlotMenu(1, mEnv.getParam(0));
				funcNext = execTresureSlotInit;
				break;
			case MapEventDefine.MapEventType.GJP: // ビッグボーナス
				uiMgr.createJPSlotMenu(MapJPSlotManager.JPSlotType.GJP, saveData.data.SBSlotLotId);
				jpSlotType = GetStockSoulEffect.BonusType.Super;
				funcNext = execJPSlotInit;
				break;
			case MapEventDefine.MapEventType.EXJP: // 真BB
				uiMgr.createJPSlotMenu(MapJPSlotManager.JPSlotType.EXJP, saveData.data.HBSlotLotId);
				jpSlotType = GetStockSoulEffect.BonusType.Hyper;
				funcNext = execJPSlotInit;
				break;
			case MapEventDefine.MapEventType.BlankJP: // スペシャルボーナスルーレット
				uiMgr.createJPSlotMenu(MapJPSlotManager.JPSlotType.BLANK, -1, 1);
				jpSlotType = GetStockSoulEffect.BonusType.Normal;
				funcNext = execJPSlotInit;
				break;
			case MapEventDefine.MapEventType.Trap:
				playerChara.effectAnimeHungUp();
				// Damage is read from event parameter 0.
				int dmg = mEnv.getParam(0);
				mapMgr.trap(dmg);
				funcNext = execTrapInit;
				break;
			default:
				if (mEnv.eventType == MapEventDefine.MapEventType.WarpIn || mEnv.eventType == MapEventDefine.MapEventType.WarpBoth) {
					playGetStockSoulEffect(0);
				} else {
					playGetStockSoulEffect(1500);
				}
				funcNext = execMassEventEffect;
				break;
			}
			if (fUse) {
				changeExecStatus(funcNext);
			}
		}
	}
	
	/// <summary>
	/// The header shows the total stock cards on a jackpot stage and the distance to the boss
	/// elsewhere. It falls back to 0 when the map manager or the save data is missing.
	/// </summary>
	public int getHeaderViewCountValue() {
		if (mapMgr == null) {
			return 0;
		}

		if (mapMgr.isJackPotStage()) {
			if (saveData == null) {
				return 0;
			}
			return saveData.data.StockCard.getNowTotalStockCard();
		}
		return mapMgr.getSearchPathToBoss();
	}

	/// <summary>
	/// Sub-step 0 waits for the remain-count effect. From then on the event is executed every
	/// frame. Sub-step 1 waits until it stops reporting Process, and then any stock-soul effect
	/// must finish. The end type picks the next step: normal end, game over, battle, orb jackpot,
	/// or a further move.
	/// </summary>
	public void execMassEventEffect() {
		if (execSubStep == 0) {
			if (MapEffRemainCountManager.Instance.isPlaying()) {
				return;
			}
			execSubStep++;
		}

		FuncGameExec funcNext = null;
		MapEvent.ExecEndType endType = MapEvent.nowEvent.execEvent();

		if (execSubStep == 1) {
			if (endType == MapEvent.ExecEndType.Process) {
				return;
			}
			execSubStep++;
		}

		if (MapEvGetStockSoul.Instance != null && MapEvGetStockSoul.Instance.isPlaying() == true) {
			return;
		}

		switch (endType) {
		case MapEvent.ExecEndType.DefEnd:
			funcNext = execTurnEndCheck;
			break;
		case MapEvent.ExecEndType.DeadEnd:
			MapBtlGameOverManager.Instance.gameOver(MapBtlGameOverManager.GameOverType.Damage);
			funcNext = execGameOverInit;
			break;
		case MapEvent.ExecEndType.SpinEnd:
			MapBtlGameOverManager.Instance.gameOver(MapBtlGameOverManager.GameOverType.Death);
			funcNext = execGameOverInit;
			break;
		case MapEvent.ExecEndType.BattleEnd:
			funcNext = execBattleInit;
			break;
		case MapEvent.ExecEndType.OrbEnd:
			jpType = JackPotType.JackPotOrb;
			funcNext = execJackPotInit;
			break;
		default:
			// FollowEnd + n and BackEnd + n carry a move of n masses, with n from 0 to 7.
			// FollowEnd + 3 walks 3 masses forward. BackEnd + 2 turns on reverse movement and
			// walks 2 masses. With 0, the path is still recomputed but no counter appears.
			if (endType >= MapEvent.ExecEndType.FollowEnd && endType < MapEvent.ExecEndType.FollowEnd + 8) {
				moveCount = (byte)(endType - MapEvent.ExecEndType.FollowEnd); // 追加
				if (moveCount > 0) {
					MapEffRemainCountManager.Instance.startShortAppear(moveCount);
				}
				restartMapMove();
				return;
			}
			if (endType >= MapEvent.ExecEndType.BackEnd && endType < MapEvent.ExecEndType.BackEnd + 8) {
				mapMgr.setReverseMove(true);
				moveCount = (byte)(endType - MapEvent.ExecEndType.BackEnd); // 巻き戻し
				
				if (moveCount > 0) {
					MapEffRemainCountManager.Instance.startShortAppear(moveCount);
				}
				restartMapMove();
				return;
			}
			// Any other end type leaves the step unchanged, so the event is executed again on the
			// next frame.
			return;
		}
		// Closes a slot menu left open by a slot prize event before moving on.
		onEndTresureSlot(funcNext);
	}

	/// <summary>
	/// Stock souls are granted only on a jackpot stage, and only while the map and tutorial
	/// managers exist.
	/// </summary>
	private bool isEnableGetStockSoul() {
		if (mapMgr == null || MapTutorialManager.instance == null) {
			return false;
		}
		return mapMgr.isJackPotStage();
	}

	/// <summary>
	/// Plays a soul flying toward the distance counter and counts one temporary stock card per
	/// call. Off a jackpot stage it does nothing.
	/// </summary>
	private void playGetStockSoulEffect(uint delay) {
		bool fEnable = isEnableGetStockSoul();
		if (fEnable == false) {
			return;
		}

		MapMenuObject distanceObj = uiMgr.getMenuPanel().getObject(MapMenuObject.UiNo.DistanceCount);
		Transform parent = null;
		if (distanceObj != null) {
			parent = distanceObj.gameObject.transform;
		}
		MapEvGetStockSoul.createInstance(1
										, uiMgr.getMenuPanel().gameObject.transform, Vector3.zero
										, parent);
		MapEvGetStockSoul.Instance.play(delay);

		saveData.data.StockCard.TempStockCard++;
	}

	/// <summary>
	/// Runs after the mass tip script has ended and re-enters the event dispatch for the stored
	/// mass.
	/// </summary>
	public void execMassTipsEndWait() {
		changeExecMassEvent(tipsMass);
		tipsMass = null;
	}

	//===============================
	// ジャックポットルーレット用
	//
	public void changeJackPotExecute(bool fPush) {
		// true enters the bonus stage once the fade completes. false starts a one-second white
		// fade-out and leaves the stage through execJackPotEnd.
		if (fPush) {
			changeExecStatus(execJackPotStart);
		} else {
			uiFadeMgr.resetSetting();
			uiFadeMgr.fadeOut(1.0f, Color.white, MapUIFadeManager.FadeRenderLayer.Top);
			changeExecStatus(execJackPotEnd);
		}
	}
	
	/// <summary>
	/// The wand flush instance is created for the jackpot sequence before the entry animation.
	/// </summary>
	public void execJackPotInit() {
		MapEvWandFlush.createInstance();
		changeExecStatus(execJackPotMoveEffect);
	}

	public void execJackPotMoveEffect() {
		// Waits for any bonus-hit effect, plays the entry animation starting from the orb object
		// or the slot object, then switches to an instant white fade-out (duration 0) and enters
		// the stage.
		switch (execSubStep) {
		case 0:
			if (MapEvBonusHit7.isPlays() == true) {
				break;
			}
			MapMenuOrb.stopFlush();
			bonusEnter = BonusStageEntry3D.createInstance();
			if (jpType == JackPotType.JackPotOrb) {
				bonusEnter.SetOrbEntry(GameObject.Find("Orb"));
			} else {
				bonusEnter.SetSlotEntry(uiMgr.getSlotObject());
			}
			bonusEnter.Play();
			execSubStep++;
			break;
		case 1:
			if (bonusEnter.GetPhase() != "end") {
				break;
			}
			execSubStep++;
			break;
		case 2:
			uiFadeMgr.resetSetting();
			uiFadeMgr.fadeOut(0.0f, Color.white, MapUIFadeManager.FadeRenderLayer.Top);
			uiMgr.destroySlotObject();
			
			changeJackPotExecute(true);
			break;
		default:
			break;
		}
	}

	public void execJackPotStart() {
		// Runs once the white fade-out is complete. pushMap(false) keeps the normal map so that
		// execJackPotEnd can restore it with popMap. An orb entry becomes a normal jackpot and
		// consumes the player's orbs.
		if (uiFadeMgr.isFadeOut() == false) {
			return;
		}
		Destroy(bonusEnter.transform.gameObject);

		mapMgr.pushMap(false);
		MapEvent.clearEvent();
		playerChara.clearEffectAnime();

		playerStatusData.setRouletteInfinity(true);
		MapMenuDistanceCount.changeViewMode(MapMenuDistanceCount.ViewMode.StockSoul, this.saveData.data.StockCard.getNowTotalStockCard());

		if (jpType == JackPotType.JackPotOrb) {
			jpType = JackPotType.JackPot;
			playerStatusData.resetOrb();
		}
		changeExecStatus(execJackPotStageCreate);
	}

	/// <summary>
	/// Builds the jackpot map for the current 1-based world and stage and saves it.
	/// execTurnEndCheck then finds no reserved step, so execInit runs, and with no pending setup it
	/// continues to execNonMoveInit.
	/// </summary>
	public void execJackPotStageCreate() {
		int world = saveData.data.World + 1;
		int stage = saveData.data.Stage + 1;
		MapStageInfo.MapDataType type = MapStageInfo.MapDataType.JackPot;
		if (jpType == JackPotType.UltraJackPot) {
			type = MapStageInfo.MapDataType.UltraJackPot;
		}
		mapMgr.createMap(type, world, stage);

		playerChara.setPosition(mapMgr.getStartPosition());
		mapMainCamera.resetPosition();
		fLockedActiveSkillPopup = true;

		saveData.data.TempSugoroku.Clear();
		saveMapStatus();

		SoundPlayer.playSoundBGM(SoundDefine.BGM.MapJackpotStage, true);
		changeExecStatus(execTurnEndCheck);
	}

	/// <summary>
	/// Update holds steps while the popup exists, so this only runs after the popup closes.
	/// Restarting from execInit reaches execMainInit again with the popup flag already cleared.
	/// </summary>
	public void execLockedActiveSkillPopup() {
		if (popUpMenu == null) {
			changeExecStatus(execInit);
		}
	}

	/// <summary>
	/// After the white fade-out, the saved normal map is restored and the counters go back to
	/// distance mode. fromBonusStage makes the next opening play the white fade-in and send the
	/// turn straight to execTurnEndCheck.
	/// </summary>
	public void execJackPotEnd() {
		if (uiFadeMgr.isFadeOut() == false) {
			return;
		}
		mapMgr.popMap();
		playerChara.clearEffectAnime();
		
		playerStatusData.setRouletteInfinity(false);
		MapMenuDistanceCount.changeViewMode(MapMenuDistanceCount.ViewMode.Distance, mapMgr.getSearchPathToBoss());
		
		MapMenuOrb.waitingFlush();

		SoundPlayer.playSoundBGM(stageBgmId, true);
		fromBonusStage = true;
		changeExecStatus(execNonMoveInit);
	}
	//===============================
	// トラップ用
	//
	private MapAnimeVibe[] trapVibeAnime = new MapAnimeVibe[2];

	/// <summary>
	/// Replaces any earlier pair of vibration animations on the camera, one for each of the first
	/// two VibeType values, then waits in execTrapMain.
	/// </summary>
	private void execTrapInit() {
		for (int i = 0; i < 2; i++) {
			if (trapVibeAnime[i] != null) {
				MapAnimeManager.deleteMapAnimeObject(trapVibeAnime[i]);
			}
			trapVibeAnime[i] = MapAnimeManager.createMapAnimeObject<MapAnimeVibe>(mapMainCamera.gameObject);
			if (trapVibeAnime[i] != null) {
				trapVibeAnime[i].setAnimeInfo(0.05f, 1200, (MapAnimeVibe.VibeType)i);
				trapVibeAnime[i].play(-1);
			}
		}
		changeExecStatus(execTrapMain);
	}

	/// <summary>
	/// Keeps shaking until the map manager reports the trap change as finished, then stops the
	/// animations, refocuses on the player and ends the turn.
	/// </summary>
	private void execTrapMain() {
		if (mapMgr.isChangeTrap() == false) {
			for (int i = 0; i < 2; i++) {
				if (trapVibeAnime[i] != null) {
					trapVibeAnime[i].stop();
					MapAnimeManager.deleteMapAnimeObject(trapVibeAnime[i]);
				}
			}
			mapMainCamera.focusTarget(playerChara.gameObject, 1.0f, MapCameraManager.defCharaFocusOffset, 0);
			changeExecStatus(execTurnEndCheck);
		}
	}

	//===============================
	// トレジャースロット用
	//
	private void execTresureSlotInit() {
		// The ticket popup is offered only outside the tutorial, with no saved reel, and when the
		// menu can be created. Otherwise the slot starts right away with the saved reel or the
		// tutorial's forced reel. The hit is saved the moment the spin starts, so a restart
		// replays the same result.
		Log.i(" ===>> execTresureSlotInit(" + (MapReelData.IconType)saveData.data.TempSugoroku.HitReelId + ")");
		if (MapTutorialManager.instance.fTutorial == false && saveData.data.TempSugoroku.HitReelId == -2 && uiMgr.createSlotTicketMenu()) {
			changeExecStatus(execTresureSlotTicketMenu);
		} else {
			playerChara.effectAnimeHungUp();
			if (saveData.data.TempSugoroku.HitReelId != -2) {
				MapSlotManager.Instance.setForcedItem((MapReelData.IconType)saveData.data.TempSugoroku.HitReelId);
			} else {
				MapSlotManager.Instance.setForcedItem(MapTutorialManager.instance.getForcedTresureSlotReel());
			}
			saveData.data.TempSugoroku.HitReelId = MapSlotManager.Instance.start();
			saveMapStatus();
			changeExecStatus(execTresureSlot);
		}
	}

	/// <summary>
	/// Waits for the ticket popup to close, then starts the slot and saves its hit, as the direct
	/// path does.
	/// </summary>
	private void execTresureSlotTicketMenu() {
		if (MapSlotTicketPopupMenu.Instance == null) {
			uiMgr.closeSlotTicketMenu();
			playerChara.effectAnimeHungUp();
			saveData.data.TempSugoroku.HitReelId = MapSlotManager.Instance.start();
			saveMapStatus();
			changeExecStatus(execTresureSlot);
		}
	}

	/// <summary>
	/// Once the reels stop, a winningId of 0 or more is a prize. Red7 and Blue7 lead to a jackpot
	/// stage. Other icons build a reward event that runs through execMassEventEffect, which closes
	/// the slot. With no prize, or an event that does not start, the slot menu closes and the turn
	/// ends.
	/// </summary>
	private void execTresureSlot() {
		if (MapSlotManager.Instance.isStop()) {
			int winningId = MapSlotManager.Instance.getWinningId();
			int effectValue = MapSlotProbabilityManager.getInstance(MapSlotProbabilityManager.SlotType.Tresure).getEffectValue(winningId);
			bool fJackPot = false;
			if (winningId >= 0) {
				MapEvent ev = null;
				MapReelData.IconType iconType = MapSlotManager.Instance.getWinningReelIconId();
				switch (iconType) {
				case MapReelData.IconType.Red7:
					fJackPot = true;
					jpType = JackPotType.JackPot;
					break;
				case MapReelData.IconType.Blue7:
					fJackPot = true;
					jpType = JackPotType.UltraJackPot;
					break;
				case MapReelData.IconType.CommonMax:
					ev = MapEvent.tresureSlotEffectForGetOrb();
					break;
				case MapReelData.IconType.TresureBoxRed:
				case MapReelData.IconType.TresureBoxSilver:
				case MapReelData.IconType.TresureBoxGold:
				case MapReelData.IconType.TresureBoxBlack:
				case MapReelData.IconType.TresureBoxRainbow:
					ev = MapEvent.tresureSlotEffectForGetTresureBox(iconType);
					break;
				case MapReelData.IconType.Medal:
					ev = MapEvent.tresureSlotEffectForGetMedal(effectValue);
					break;
				case MapReelData.IconType.RecoverHP:
					ev = MapEvent.tresureSlotEffectForRecoverHP();
					break;
				case MapReelData.IconType.EventPoint:
					ev = MapEvent.tresureSlotEffectForGetEvPoint(effectValue);
					break;
				case MapReelData.IconType.Lithograph:
					ev = MapEvent.tresureSlotEffectForGetLithograph();
					break;
				case MapReelData.IconType.TicketR7:
				case MapReelData.IconType.TicketB7:
				case MapReelData.IconType.TicketOrb:
				case MapReelData.IconType.TicketChgRate:
				case MapReelData.IconType.TresureSlotMax:
				case MapReelData.IconType.MagicStone:
				case MapReelData.IconType.AncientDocOfLife:
				case MapReelData.IconType.AncientDocOfPower:
					ev = MapEvent.tresureSlotEffectForGetOther(effectValue, iconType);
					break;
				}
				if (ev != null && ev.startEvent(null)) {
					changeExecStatus(execMassEventEffect);
					return;
				}
			}
			if (fJackPot) {
				changeExecStatus(execJackPotInit);
			} else {
				onEndTresureSlot(execTurnEndCheck);
			}
		}
	}

	/// <summary>
	/// Waits until the slot manager has been deleted, then runs the reserved step.
	/// </summary>
	private void execTresureSlotEnd() {
		if (uiMgr == null) {
			changeExecStatus(funcNextExec);
			return;
		}
		if (MapSlotManager.IsDelete) {
			changeExecStatus(funcNextExec);
		}
	}

	/// <summary>
	/// If the slot is already gone, it moves on at once. Otherwise it closes the menu and waits in
	/// execTresureSlotEnd with the next step reserved.
	/// </summary>
	private void onEndTresureSlot(FuncGameExec next) {
		if (MapSlotManager.IsDelete) {
			changeExecStatus(next);
			return;
		}
		if (uiMgr != null) {
			uiMgr.closeSlotMenu();
		}
		changeExecStatus(execTresureSlotEnd, next);
	}

	//===============================
	// ジャックポットスロット用
	//
	private void execJPSlotInit() {
		// Sub-step 0 picks the BGM from the slot type (type 0 or any other) and starts the hang-up
		// animation. Sub-step 1 waits for that animation and, on a jackpot stage, plays the
		// stock-soul gain. Sub-step 2 waits for that effect. The last phase forces the saved reel
		// triple, or the tutorial reels, and spins.
		switch (execSubStep) {
		case 0:
			if (MapJPSlotManager.getSlotType() == 0) {
				SoundPlayer.playSoundBGM(SoundDefine.BGM.MapBigBonus, false);
			} else {
				SoundPlayer.playSoundBGM(SoundDefine.BGM.MapTrueBigBonus, false);
			}
			playerChara.effectAnimeHungUp();
			MapEvWandFlush.createInstance();
			execSubStep++;
			break;
		case 1:
			if (playerChara.isPlayEffectAnimeWaiting() == false) {
				break;
			}
			if (isEnableGetStockSoul()) {
				int stockSoul = saveData.data.StockCard.getNowTotalStockCard();
				stockSoulEff = GetStockSoulEffect.createInstance();
				stockSoulEff.SetGetSoul(stockSoul);
				stockSoulEff.SetBonusType(jpSlotType);
				if (MapJPSlotManager.getSlotType() == 0) {
					SoundPlayer.playSoundSE(SoundDefine.SE.MapGetStockSoul, true);
				} else {
					SoundPlayer.playSoundSE(SoundDefine.SE.MapGetStockSoulEx, true);
				}
				stockSoulEff.Play();
			}
			execSubStep++;
			break;
		case 2:
			if (stockSoulEff != null && stockSoulEff.IsEffectEnd() == false) {
				break;
			}
			execSubStep++;
			break;
		default:
			if (saveData.data.TempSugoroku.HitReelId != -2) {
				MapJPSlotManager.Instance.setForcedItem(new int[] {
					saveData.data.TempSugoroku.HitReelId,
					saveData.data.TempSugoroku.HitBaseId,
					saveData.data.TempSugoroku.HitRateId });
			} else {
				MapJPSlotManager.Instance.setForcedItem(MapTutorialManager.instance.getForcedJackPotSlotReel());
			}
			MapJPSlotManager.Instance.start();
			changeExecStatus(execJPSlot);
			break;
		}
	}

	/// <summary>
	/// When the reels stop, stock cards are credited as a clear bonus, with true for slot types
	/// other than 0. The prize is then added to the player, and the wait for a touch starts, with a
	/// three-second timeout.
	/// </summary>
	private void execJPSlot() {
		if (MapJPSlotManager.Instance.isStop()) {
			MapReelData.IconType itemType = MapJPSlotManager.Instance.getItemType();
			int itemNum = MapJPSlotManager.Instance.getItemNum();
			Log.i("+++++ Calc Stock Card");
			if (MapJPSlotManager.getSlotType() == 0) {
				saveData.data.StockCard.stockCardByClearBonus(false);
			} else {
				saveData.data.StockCard.stockCardByClearBonus(true);
			}
			Log.i("+++++ execJPSlot(" + itemNum + " item=" + itemType + ")");
			switch (itemType) {
			case MapReelData.IconType.Medal:
				// The add methods return the amount actually granted, and that amount is what the
				// get-item effect displays.
				itemNum = playerStatusData.addMedal(itemNum, true);
				break;
			case MapReelData.IconType.Exp:
				itemNum = playerStatusData.addExp(itemNum, true);
				break;
			case MapReelData.IconType.TresureBoxRed:
			case MapReelData.IconType.TresureBoxSilver:
			case MapReelData.IconType.TresureBoxGold:
			case MapReelData.IconType.TresureBoxBlack:
			case MapReelData.IconType.TresureBoxRainbow:
				MapDefine.TresureBoxType boxType;
				if (itemType == MapReelData.IconType.TresureBoxBlack) {
					boxType = MapDefine.TresureBoxType.Black;
				} else if (itemType == MapReelData.IconType.TresureBoxRainbow) {
					boxType = MapDefine.TresureBoxType.Rainbow;
				} else {
					// The three remaining box icons map by subtracting 2 from their icon value,
					// which relies on each sitting two above its TresureBoxType counterpart.
					boxType = (MapDefine.TresureBoxType)((int)itemType - 2);
				}
				playerStatusData.addTresureBox(itemNum, boxType);
				break;
			case MapReelData.IconType.EventPoint:
				itemNum = playerStatusData.addEventPoint(itemNum, true);
				break;
			case MapReelData.IconType.TresureSlotMax:
				playerStatusData.addSoul(itemNum);
				break;
			case MapReelData.IconType.MagicStone:
				playerStatusData.addMagicStone(itemNum);
				break;
			case MapReelData.IconType.AncientDocOfLife:
				playerStatusData.addAncientDocument(itemNum, MapPlayerStatusData.PlayerStatusRateIndex.Hp);
				break;
			case MapReelData.IconType.AncientDocOfPower:
				playerStatusData.addAncientDocument(itemNum, MapPlayerStatusData.PlayerStatusRateIndex.Atk);
				break;
			}
			MapJPSlotManager.Instance.playGetItemEffect(itemNum);
			StartCoroutine("waitJPSlotEnd", 3f);
			changeExecStatus(execJPSlotWaitTouch);
		}
	}

	/// <summary>
	/// Once the item effect has ended, a screen touch ends the slot early. Otherwise the
	/// coroutine's timer does.
	/// </summary>
	private void execJPSlotWaitTouch() {
		if (MapJPSlotManager.Instance.isPlayGetItemEffect()) {
			return;
		}
		if (touchMgr.isScreenTouch()) {
			initJPStageEndEffect();
		}
	}

	/// <summary>
	/// Timeout path that ends the slot if no touch arrives within the given seconds.
	/// </summary>
	private IEnumerator waitJPSlotEnd(float time) {
		yield return new WaitForSeconds(time);
		initJPStageEndEffect();
	}

	/// <summary>
	/// Stops the named timer so that a touch and the timeout cannot both start the end effect.
	/// </summary>
	private void initJPStageEndEffect() {
		StopCoroutine("waitJPSlotEnd");
		endEffect = JPStageEndEffect.createInstance();
		endEffect.Play();
		changeExecStatus(execJPStageEndEffect);
	}

	/// <summary>
	/// After the end effect's "end" phase, the slot menu closes and a one-second white fade-out
	/// starts.
	/// </summary>
	private void execJPStageEndEffect() {
		if (endEffect.GetPhase() != "end") {
			return;
		}
		if (uiMgr != null) {
			uiMgr.closeSlotMenu();
		}
		uiFadeMgr.resetSetting();
		uiFadeMgr.fadeOut(1.0f, Color.white, MapUIFadeManager.FadeRenderLayer.Top);
		changeExecStatus(execJPStageEndFade);
	}

	/// <summary>
	/// Waits for the fade-out to complete before cleaning up.
	/// </summary>
	private void execJPStageEndFade() {
		if (uiFadeMgr.isFadeOut() == false) {
			return;
		}
		onEndJPSlot();
	}

	/// <summary>
	/// Destroys both slot effects and leaves the bonus stage through changeJackPotExecute(false).
	/// </summary>
	private void onEndJPSlot() {
		if (stockSoulEff != null) {
			Destroy(stockSoulEff.transform.gameObject);
			stockSoulEff = null;
		}
		if (endEffect != null) {
			Destroy(endEffect.transform.gameObject);
			endEffect = null;
		}
		changeJackPotExecute(false);
	}
	
	//===============================
	// オーブストック個数
	//
	public static bool ConnectOrbOn {
		// Static request flag. saveMapStatus sends the orb count once when it is set, then clears
		// it.
		get { return fConnectOrb; }
		set { fConnectOrb = value; }
	}
	private static bool fConnectOrb = false;

	/// <summary>
	/// Writes the map, the save file and the app save. It then syncs any used slot ticket with the
	/// server, and sends the orb count only when no ticket request was started and an orb sync is
	/// pending. Both requests answer through OnItemSyncConnectResponse.
	/// </summary>
	public void saveMapStatus() {
		mapMgr.saveNowMapData();
        SaveManager.Instance.Write(SaveManager.saveFileName);
		AppSave.Instance.Write();

		MapSlotTicketList.TicketType type = MapSlotTicketManager.connectUseTicket(gameObject, "OnItemSyncConnectResponse");
		if ((type == MapSlotTicketList.TicketType.None) && (ConnectOrbOn == true)) {
			ItemApiBroker.Instance.RequestUserOrb(gameObject, "OnItemSyncConnectResponse", null
													, SaveManager.Instance.sugorokudata.data.Item.Orb
													, SaveManager.Instance.sugorokudata.data.InstanceCode);
		}
		ConnectOrbOn = false;
	}

	/// <summary>
	/// A ticket reply stores the new count under the ticket whose type is itemId - 1, so itemId 1
	/// updates the type with value 0. An orb reply overwrites the local orb count. Counts are
	/// narrowed to short and sbyte.
	/// </summary>
	private void OnItemSyncConnectResponse(ItemUseResponseData rData) {
		Log.i(" +++ OnItemSyncConnectResponse("
				+ rData.fResponseTicket + ", "
				+ rData.itemId + ", "
				+ rData.nowNum + ", "
				+ rData.orbNum + ")");
		if (rData.fResponseTicket) {
			MapSlotTicketList.TicketType type = (MapSlotTicketList.TicketType)(rData.itemId - 1);
			short num = (short)rData.nowNum;
			switch (type) {
			case MapSlotTicketList.TicketType.Red7:
				saveData.data.Item.Red777Ticket = num;
				break;
			case MapSlotTicketList.TicketType.Blue7:
				saveData.data.Item.Blue777Ticket = num;
				break;
			case MapSlotTicketList.TicketType.Orb:
				saveData.data.Item.OrbTicket = num;
				break;
			case MapSlotTicketList.TicketType.NoBlank:
				saveData.data.Item.HitTicket = num;
				break;
			}
		} else {
			saveData.data.Item.Orb = (sbyte)rData.orbNum;
		}
	}

	//=================================
	// ポップアップ開け

	public void openPopupMenu(PopupMenu.MenuType mType, string text, string evYesName = null, string evNoName = null) {
		// Only one popup exists at a time, so a call while one is open does nothing. Button
		// callbacks are method names sent to this GameObject. The menu buttons are disabled until
		// onSelfDestroyPopupMenu runs.
		if (popUpMenu == null) {
			if (mType == PopupMenu.MenuType.YesNo) {
				PopupYNMenu item = uiMgr.createMenu<PopupYNMenu>("PopupYNMenu");
				if (item != null) {
					item.callBackCloseButton.set(gameObject, evNoName);
					item.setCallBack(evYesName, evNoName, gameObject);
					item.setBodyText(text);
					popUpMenu = item;
				}
			} else if (mType == PopupMenu.MenuType.Ok) {
				PopupOkMenu item = uiMgr.createMenu<PopupOkMenu>("PopupOkMenu");
				if (item != null) {
					item.callBackCloseButton.set(gameObject, evYesName);
					item.setCallBack(evYesName, gameObject);
					item.setBodyText(text);
					popUpMenu = item;
				}
			}
			if (popUpMenu != null) {
				popUpMenu.SetPriority(8);
				popUpMenu.gameObject.transform.localPosition = new Vector3(0f, 0f, -20f);
				popUpMenu.open();
			}
			uiMgr.setButtonActive(false);
		}
	}
	
	/// <summary>
	/// Reports true for as long as a popup exists, which makes Update skip all other work. The
	/// first frame with a clicked button asks the popup to close and call onSelfDestroyPopupMenu.
	/// </summary>
	private bool execPopupMenu () {
		if (popUpMenu == null) {
			return false;
		}
		if (popUpMenu.getLastClickedButtonId () >= 0) {
			popUpMenu.close("onSelfDestroyPopupMenu", gameObject);
		}
		return true;
	}
	
	/// <summary>
	/// Destroys the popup and re-enables the menu buttons, which frees Update to run steps again.
	/// </summary>
	private void onSelfDestroyPopupMenu() {
		if (popUpMenu != null) {
			Destroy(popUpMenu.gameObject);
			popUpMenu = null;
		}
		uiMgr.setButtonActive(true);
	}

	//===============================
	// アドベンチャー用
	//
	private string getAdvName(int timing) {
		// Builds the script name from category, world, stage and timing: category 1, saved World
		// 2, Stage 0 and timing 1 give "C01_W03_S01_01.txt". The tutorial uses category 0 and
		// world 0 with the 0-based stage, and before progress 50 only timing 1 is allowed.
		// Otherwise ScenarioStatus above 0 blocks timing 0 and above 1 blocks timing 1.
		if (saveData == null) {
			return null;
		}
		int category = saveData.data.Category;
		int world = saveData.data.World + 1;
		int stage = saveData.data.Stage + 1;
		if (GlobalTutorial.IsTutorial) {
			if ((GlobalTutorial.Progress < 50) && (timing != 1)) {
				return null;
			}

			category = 0;
			world = 0;
			stage--;
		} else {
			if ((timing == 0) && (saveData.data.ScenarioStatus > 0)) {
				return null;
			} else if ((timing == 1) && (saveData.data.ScenarioStatus > 1)) {
				return null;
			}
		}
		return string.Format("C{0:D2}_W{1:D2}_S{2:D2}_{3:D2}.txt", category, world, stage, timing);
	}

	/// <summary>
	/// Looks up the stage script for the timing and starts it when it exists.
	/// </summary>
	private bool startAdv(int timing, string tag = null) {
		string script = getAdvName(timing);
		return startAdv(script, tag);
	}

	/// <summary>
	/// Starts a script only if its file exists under AdvScript. Pushing the Adv menu mode is what
	/// makes execAdv block steps until the script ends.
	/// </summary>
	private bool startAdv(string script, string tag = null) {
		if (script == null) {
			return false;
		}
		if (!MyFileAccess.isExistFile("/AdvScript/" + script)) {
			return false;
		}
		MapAdvManager.Instance.set(script, tag);

		MapUIMenuPanel menuMgr = uiMgr.getMenuPanel();
		if (menuMgr != null) {
			menuMgr.pushMode(MapUIMenuPanel.Mode.Adv);
		}
		return true;
	}

	/// <summary>
	/// Returns true while an Adv-mode script plays. Once it stops, the Adv mode is popped and false
	/// is returned, so steps resume on the same frame.
	/// </summary>
	private bool execAdv() {
		if (uiMgr == null) {
			return false;
		}
		// テキスト表示中かを判定する処理
		if (uiMgr.getMenuMode() != MapUIMenuPanel.Mode.Adv) {
			return false;
		}

		if (MapAdvManager.Instance.isPlaying()) {
			return true;
		}
		MapUIMenuPanel menuMgr = uiMgr.getMenuPanel();
		menuMgr.popMode();

		return false;
	}

	//================================
	// ゴール

	public void execGoalInit() {
		// Applies any pending turn deduction before the goal sequence, because the goal path skips
		// execMainInit.
		if (fSubTurn) {
			MapBtlFooter.Instance.subTurn();
			fSubTurn = false;
		}
		
		MapEffRemainCountManager.Instance.startDisAppear();
		playerChara.effectAnimeEstablish();
		changeExecStatus(execGoal);
	}

	/// <summary>
	/// Plays the timing-1 script; the next phase runs only once it has ended. The boss effect is
	/// then built from the last encounter boss ID, or 1 when the list is empty. After it plays,
	/// BattleIndex 127 is stored so that Start takes the boss path, and the scene switches to
	/// battle.
	/// </summary>
	public void execGoal() {
		switch (execSubStep) {
		case 0:
			startAdv(1);
			execSubStep++;
			break;
		case 1:
			int[] encount = saveData.data.Probability.getEncountBossIds();
			if (encount == null || encount.Length <= 0) {
                MapEvBossBattle.createIntstance(new Vector3(0f, 0f, 0f), 1);
			} else {
				MapEvBossBattle.createIntstance(new Vector3(0f, 0f, 0f), encount[encount.Length - 1]);
			}
			execSubStep++;
			break;
		case 2:
			MapEvBossBattle bossEv = MapEvBossBattle.getInstance();
			if (bossEv != null) {
				bossEv.playEffectAnimation(false);
				SoundPlayer.playSoundSE(SoundDefine.SE.MapBossAppear, false);
			}
			execSubStep++;
			break;
		case 3:
			MapEvBossBattle bossEvP = MapEvBossBattle.getInstance();
			if (bossEvP != null && bossEvP.isPlaying()) {
				break;
			}
			execSubStep++;
			break;
		case 4:
			SaveManager.Instance.btldata.data.IsBoss = true;
			SaveManager.Instance.sugorokudata.data.BattleIndex = 127;
			BtlInit.SetEnemyID(saveData.data.Probability.getEncountBossIds());
			MapTutorialManager.deleteInstance();
			changeNextScene(true);
			break;
		default:
			break;
		}
	}
	//================================
	// 移動前の処理チェック
	//
	public void execTurnEndCheck() {
		// In the tutorial it first shows the event tip for this turn's tag. On stage 0 the "Turn2"
		// tag jumps to sub-step 10 so that the active-skill tip follows. The tutorial turn
		// advances after that. Temporary turn data is then cleared, and the reserved step or
		// execInit runs.
		Log.i(" ++++ execTurnEndCheck!!");
		if (GlobalTutorial.IsTutorial) {
			if (execSubStep == 0) {
				string tag = MapTutorialManager.instance.getForcedEventTipsTag();
				if (string.IsNullOrEmpty(tag) == false) {
					string script = MapTutorialManager.instance.getTipsScript((MapTutorialManager.TipsType)((int)MapTutorialManager.TipsType.FirstEventTips0 + saveData.data.Stage));
					if (startAdv(script, tag)) {
						execSubStep++;
						if ((saveData.data.Stage == 0) && (tag.Equals("Turn2"))) {
							execSubStep = 10;
						}
						return;
					}
				}
			}
			if ((execSubStep == 10) && (startAdv(MapTutorialManager.instance.getTipsScript(MapTutorialManager.TipsType.FirstActiveSkill)))) {
				execSubStep++;
				return;
			}
			Log.i("=> setNextTurn");
			MapTutorialManager.instance.setNextTurn();
		
		}

		saveData.data.TempSugoroku.Clear();
		if (funcNextExec == null) {
			changeExecStatus(execInit);
		} else {
			changeExecStatus(funcNextExec);
		}
	}

	/// <summary>
	/// Waits for BlackOut mode and an idle panel, then freezes the roulette and clears the step. No
	/// step runs until OnUsedActiveSkill or another caller sets one.
	/// </summary>
	public void execForceUseSkillInit() {
		if (uiMgr.getMenuMode() != MapUIMenuPanel.Mode.BlackOut) {
			return;
		}
		if (uiMgr.getMenuPanel().isExecute() == true) {
			return;
		}

		if (MapRouletteSwipeIcon.instance != null) {
			MapRouletteSwipeIcon.instance.cancelAction();
		}
		rouMgr.setEnableCollider(false);
		rouMgr.setEnableWaitingAction(false);
		changeExecStatus(null);
	}
	//================================
	// Game Over

	public void execGameOverInit() {
		// Saves once on entry, then waits for the game-over screen. Continuing after a Roulette,
		// Damage or Death game over revives the player. Every other result, such as a retire,
		// leaves the scene.
		if (execSubStep == 0) {
			saveData.data.TempSugoroku.Clear();
			saveMapStatus();
			execSubStep++;
		}

		if (MapBtlGameOverManager.Instance.isExecute()) {
			return;
		}

		if (MapBtlGameOverManager.Instance.isContinue()) {
			switch (MapBtlGameOverManager.Instance.gType) {
			case MapBtlGameOverManager.GameOverType.Roulette:
			case MapBtlGameOverManager.GameOverType.Damage:
			case MapBtlGameOverManager.GameOverType.Death:
				OnMapContinue();
				return;
			default:
				break;
			}
		}
		changeExecStatus(execGameOver);
	}

	public void execGameOver() {
		changeNextScene(false);
	}

	/// <summary>
	/// Restores HP and spins, saves, and resumes at the turn-end check.
	/// </summary>
	public void OnMapContinue() {
		if (playerStatusData != null) {
			playerStatusData.revival();
			playerStatusData.resetRouletteCount();
		}
		saveMapStatus();
		changeExecStatus(execTurnEndCheck);
	}

	/// <summary>
	/// For a battle, the map is pushed and the save written so that Start can rebuild it
	/// afterwards, and fBattleOn keeps the skill manager alive through OnDestroy. Otherwise,
	/// fSaveCleanUp tells MapManager to clean up on destroy. Both paths clear the step.
	/// </summary>
	public void changeNextScene(bool fBattle) {
		if (fBattle == true) {
			mapMgr.pushMap(true);
			
			saveData.data.TempSugoroku.Clear();
			SaveManager.Instance.Write(SaveManager.saveFileName);
			AppSave.Instance.Write();

			fBattleOn = true;
			FadeManager.Instance.LoadLevel("btl", ConstManager.FADE_INOUT_SPD);
		} else {
			fSaveCleanUp = true;
			fBattleOn = false;
			FadeManager.Instance.LoadLevel("ExitProceed", ConstManager.FADE_INOUT_SPD);
		}
		changeExecStatus(null);
	}

	//===============================
	// BOSS バトル用

	public void execBattleInit() {
		// Waits until the screen has faded out, then removes the normal-battle effect and enters
		// the battle scene.
		if (uiFadeMgr.isFadeOut() == false) {
			return;
		}
		
		MapEvNormalBattle.deleteInstance();
		changeNextScene(true);
	}
	//================================
	// Error

	private void execErrorEnd() {
		// Leaves the scene through the exit path.
		changeNextScene(false);
	}

	//===============================
	
	private void focusPlayer(FuncGameExec nextExec) {
		// Picks the camera-wait variant from whether focusTarget needs to move. With no camera,
		// the step does not change.
		if (mapMainCamera == null) {
			return;
		}

		bool fMove = mapMainCamera.focusTarget(playerChara.gameObject, 1.0f, MapCameraManager.defCharaFocusOffset, 10f);
		if (fMove == true) {
			changeExecStatus(execWaitCameraMoveInit,nextExec);
		} else {
			changeExecStatus(execWaitCameraNoneMoveInit,nextExec);
		}
	}

	/// <summary>
	/// Clearing the camera target stops it following the player.
	/// </summary>
	private void lostFocusPlayer() {
		if (mapMainCamera == null) {
			return;
		}
		mapMainCamera.setTarget(null);
	}

	/// <summary>
	/// Returns true when input was used for the camera. It checks, in order: menu modes from
	/// EventAdv upward, active-skill checking, a busy menu (unless forced on), pinch zoom, screen
	/// slide, then a tap if fTouch is set. A slide of (100, 0) at world scale 2 moves the camera by
	/// (-1, 0).
	/// </summary>
	private bool screenTouching(MapCamera mainCamera, bool fTouch = false) {
		if (uiMgr.getMenuMode() >= MapUIMenuPanel.Mode.EventAdv) {
			return false;
		}

		// アクティブスキルタッチ中ならファインダーに関わる操作は制御する
		if (MapBtlFooterChara.isSkillActiveChecking() == true) {
			return false;
		}

		// メニューで操作中なら出来ないように。
		if ((uiMgr.getMenuPanel().isExecute() == true) && (fScreenTouchForcedOn == false)) {
			return false;
		}

		float fPinch = touchMgr.getPinchDistance();
		if (Mathf.Abs(fPinch) >= 0.1f) {
			cameraMgr.zoomMainCamera(-fPinch);
			return true;
		}

		if (touchMgr.isScreenSlide()) {
			Vector2 vector = touchMgr.getScreenMoveVector();
			vector = (vector / MapStageWorld.Instance.getScale()) * (-0.02f);
			mainCamera.movePositionFromCamera(vector);
			return true;
		}
		
		if (fTouch && touchMgr.isScreenTap()) {
			return true;
		}

		return false;
	}

	#region //---[ マップ上のタップ操作 ]
	/// <summary>
	/// Path, stop mass and allowed directions from the last mapMove call. It is null between moves.
	/// </summary>
	private MapMoveInfo moveInfo = null;

	/// <summary>
	/// Accepts a direction only if the current path lists it. A missing path or a missing direction
	/// list rejects every direction.
	/// </summary>
	private bool checkEnableMove(MapDefine.MoveDirect direct) {
		if (moveInfo == null) {
			return false;
		}
		if (moveInfo.enableMoveMassDirect == null) {
			return false;
		}

		foreach (MapDefine.MoveDirect enableDir in moveInfo.enableMoveMassDirect) {
			if (enableDir == direct) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Ignored unless the controller is waiting in execSelectDirect or the direction is not
	/// allowed. A valid tap hides the guide targets and walks the remaining count in that
	/// direction.
	/// </summary>
	public void onTouchDirectArrow(MapDefine.MoveDirect direct) {
		if (funcExec != execSelectDirect)
		{
			return;
		}

		if (checkEnableMove (direct)) {
			uiMgr.setButtonActive(false);
			mapMgr.clearActiveTargetMass();
			restartMapMove(direct);
		}
	}
	#endregion
	//--- end tap operation
	#region //---[ メニューよりコールバック ]

	public void onRetireYes() {
		// Game Over扱い
		MapBtlGameOverManager.Instance.gameOver(MapBtlGameOverManager.GameOverType.RetireMap);
		// Counts as a game over. RetireMap is not a continue type, so execGameOverInit ends by
		// leaving the scene.
		changeExecStatus(execGameOverInit);
	}

	/// <summary>
	/// Nothing to undo: closing the popup already restores the buttons.
	/// </summary>
	public void onRetireNo() {

	}
	#endregion
	//--- end menu callback
	#region //---[ ルーレット用 ]

	public bool changeRouletteExecute() {
		// Reports true while a spin is running or has just been started. It returns false only
		// when the roulette is stopped and no spin is pending.
		if (fRouletting == true) {
			return true;
		}
		if (rouMgr.isStopRoulette() == false) {
			uiMgr.setButtonActive(false);

			execRouletteInit();
			return true;
		}
		return false;
	}
	#endregion
	//--- end roulette ---
}
