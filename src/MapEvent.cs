/*
 * Runs one map event (damage, item gain, treasure box, heal, roulette, spin, warp, forced movement
 * or battle) as a small state machine driven one frame at a time. The constructor binds a start
 * delegate and an exec delegate chosen by event type. The caller runs startEvent once and then
 * calls execEvent until it returns something other than Process. All events share static state:
 * the player and status data from attachPlayerInfo, which every start method requires, and
 * nowEventEffect, the effect currently playing. An exec method finishes by destroying or dropping
 * that effect and setting it to null, and the next call reports the end type.
 */
using System;
using UnityEngine;

public class MapEvent
{
	/// <summary>
	/// Exec methods return these values to the caller; the forced-movement event also returns
	/// unnamed values past FollowEnd and BackEnd that carry a step count.
	/// </summary>
	public enum ExecEndType : byte
	{
		None,
		Process = None,	// the event is still running
		DefEnd,
		DeadEnd,
		SpinEnd,
		OrbEnd,
		BattleEnd,
		FollowEnd = 6,
		BackEnd = 14
	}

	/// <summary>
	/// Called once per frame after start; returns Process while the event is still playing.
	/// </summary>
	private delegate MapEvent.ExecEndType FuncMapEventEffectExec();

	/// <summary>
	/// Returns false when the event cannot begin, which every start method does while player or
	/// status data is missing.
	/// </summary>
	private delegate bool FuncMapEventEffectStart();

	private static MapPlayer player = null;

	private static MapPlayerStatusData statusData = null;

	public static MapEvent nowEvent = null;

	public static MapMassStatus nowMass = null;

	public static MapEvEffect nowEventEffect = null;

	public readonly MapEventDefine.MapEventType eventType;

	public readonly int mapchipId;

	/// <summary>
	/// Per-event parameters read through getParam; what each index means depends on the event type,
	/// as the factory methods show.
	/// </summary>
	private int[] optionValue;

	private MapEvent.FuncMapEventEffectStart startFunc;

	private MapEvent.FuncMapEventEffectExec execFunc;

	private SoundDefine.SE playSeId;

	/// <summary>
	/// Step counter of the exec state machine. startEvent resets it to 0, and some start methods
	/// then seed it with a tens digit or a hundreds value that picks a branch.
	/// </summary>
	private int execStep;

	public static Color evDefIconColor = new Color(1f, 1f, 1f, 1f);

	/// <summary>
	/// The index of the matching name in this table is added to 7 to pick the lithograph icon type,
	/// so the order of these entries matters.
	/// </summary>
	private static readonly string[] LithographIcon = new string[]
	{
		"Yellow",
		"Blue",
		"Green",
		"Purple",
		"Red"
	};

	public MapEvent(MapEventDefine.MapEventType eventType, int mapchipId, int[] optionValue)
	{
		this.eventType = eventType;
		this.mapchipId = mapchipId;
		this.optionValue = optionValue;
		// Delegates are bound here, once, because eventType is readonly and never changes after
		// construction.
		this.initializeEffect();
	}

	/// <summary>
	/// Must be called before any event starts; every start method returns false while either value
	/// is null.
	/// </summary>
	public static void attachPlayerInfo(MapPlayer _player, MapPlayerStatusData _statusData)
	{
		MapEvent.player = _player;
		MapEvent.statusData = _statusData;
	}

	/// <summary>
	/// Only the event and the mass are cleared; nowEventEffect is left as it is.
	/// </summary>
	public static void clearEvent()
	{
		MapEvent.nowEvent = null;
		MapEvent.nowMass = null;
	}

	~MapEvent()
	{
		this.optionValue = null;
	}

	/// <summary>
	/// Out-of-range or missing parameters give errorCode instead of throwing; for example, with
	/// optionValue {5}, getParam(1) returns -1.
	/// </summary>
	public int getParam(int index, int errorCode = -1)
	{
		if (this.optionValue == null)
		{
			return errorCode;
		}
		if (index < 0 || index >= this.optionValue.Length)
		{
			return errorCode;
		}
		return this.optionValue[index];
	}

	/// <summary>
	/// Returns the array this event reads, not a copy, so changes the caller makes are seen by
	/// later getParam calls.
	/// </summary>
	public int[] getParamTable()
	{
		return this.optionValue;
	}

	/// <summary>
	/// Event types not listed below leave both delegates null; startEvent then returns false, and
	/// execEvent returns DefEnd at once.
	/// </summary>
	private void initializeEffect()
	{
		this.startFunc = null;
		this.execFunc = null;
		this.playSeId = SoundDefine.SE.None;
		this.execStep = 0;
		switch (this.eventType)
		{
		case MapEventDefine.MapEventType.Damage:
			this.startFunc = new MapEvent.FuncMapEventEffectStart(this.startEffectDamage);
			this.execFunc = new MapEvent.FuncMapEventEffectExec(this.execEffectDamage);
			break;
		case MapEventDefine.MapEventType.GetMedal:
			this.startFunc = new MapEvent.FuncMapEventEffectStart(this.startEffectGetMedal);
			this.execFunc = new MapEvent.FuncMapEventEffectExec(this.execEffectGetMedal);
			break;
		case MapEventDefine.MapEventType.EventPoint:
			this.startFunc = new MapEvent.FuncMapEventEffectStart(this.startEffectGetEventPoint);
			this.execFunc = new MapEvent.FuncMapEventEffectExec(this.execEffectGetEventPoint);
			break;
		case MapEventDefine.MapEventType.TresureBox:
		case MapEventDefine.MapEventType.CharaBox:
			this.startFunc = new MapEvent.FuncMapEventEffectStart(this.startEffectGetTresureBox);
			this.execFunc = new MapEvent.FuncMapEventEffectExec(this.execEffectGetTresureBox);
			break;
		case MapEventDefine.MapEventType.Heal:
			this.startFunc = new MapEvent.FuncMapEventEffectStart(this.startEffectRecoverHP);
			this.execFunc = new MapEvent.FuncMapEventEffectExec(this.execEffectRecoverHP);
			break;
		case MapEventDefine.MapEventType.Roulette:
			this.startFunc = new MapEvent.FuncMapEventEffectStart(this.startEffectRoulette);
			this.execFunc = new MapEvent.FuncMapEventEffectExec(this.execEffectRoulette);
			break;
		case MapEventDefine.MapEventType.Spin:
			this.startFunc = new MapEvent.FuncMapEventEffectStart(this.startEffectSpin);
			this.execFunc = new MapEvent.FuncMapEventEffectExec(this.execEffectSpin);
			break;
		case MapEventDefine.MapEventType.TresureSlotEvent:
			this.startFunc = new MapEvent.FuncMapEventEffectStart(this.startEffectGetOrb);
			this.execFunc = new MapEvent.FuncMapEventEffectExec(this.execEffectGetOrb);
			break;
		// WarpIn and WarpBoth share execEffectWarp and differ only in the step their start method
		// seeds.
		case MapEventDefine.MapEventType.WarpIn:
			this.startFunc = new MapEvent.FuncMapEventEffectStart(this.startEffectWarpIn);
			this.execFunc = new MapEvent.FuncMapEventEffectExec(this.execEffectWarp);
			break;
		case MapEventDefine.MapEventType.WarpBoth:
			this.startFunc = new MapEvent.FuncMapEventEffectStart(this.startEffectWarpBoth);
			this.execFunc = new MapEvent.FuncMapEventEffectExec(this.execEffectWarp);
			break;
		// WarpOut reuses the treasure box pair; startEffectGetTresureBox forces its box grade to
		// 0.
		case MapEventDefine.MapEventType.WarpOut:
			this.startFunc = new MapEvent.FuncMapEventEffectStart(this.startEffectGetTresureBox);
			this.execFunc = new MapEvent.FuncMapEventEffectExec(this.execEffectGetTresureBox);
			break;
		case MapEventDefine.MapEventType.FollowWay:
			this.startFunc = new MapEvent.FuncMapEventEffectStart(this.startEffectRemainMass);
			this.execFunc = new MapEvent.FuncMapEventEffectExec(this.execEffectRemainMass);
			break;
		case MapEventDefine.MapEventType.BackWay:
			this.startFunc = new MapEvent.FuncMapEventEffectStart(this.startEffectRemainMass);
			this.execFunc = new MapEvent.FuncMapEventEffectExec(this.execEffectRemainMass);
			break;
		case MapEventDefine.MapEventType.Enemy:
			this.startFunc = new MapEvent.FuncMapEventEffectStart(this.startEffectNormalBattle);
			this.execFunc = new MapEvent.FuncMapEventEffectExec(this.execEffectNormalBattle);
			break;
		case MapEventDefine.MapEventType.GetLithograph:
			this.startFunc = new MapEvent.FuncMapEventEffectStart(this.startEffectGetLithograph);
			this.execFunc = new MapEvent.FuncMapEventEffectExec(this.execEffectGetLithograph);
			break;
		case MapEventDefine.MapEventType.GetTicket:
			this.startFunc = new MapEvent.FuncMapEventEffectStart(this.startEffectGetOther);
			this.execFunc = new MapEvent.FuncMapEventEffectExec(this.execEffectGetOther);
			break;
		}
	}

	public bool startEvent(MapMassStatus mms = null)
	{
		// nowMass is replaced only when a mass is passed, so an event started without one keeps
		// the previous mass, or null after clearEvent.
		MapEvent.nowEvent = this;
		if (mms != null)
		{
			MapEvent.nowMass = mms;
		}
		this.playSeId = SoundDefine.SE.None;
		// The sound is chosen before startFunc runs, so the roulette and forced-movement start
		// methods can still replace or clear it.
		switch (this.eventType)
		{
		case MapEventDefine.MapEventType.FollowWay:
		case MapEventDefine.MapEventType.EventPoint:
		case MapEventDefine.MapEventType.WarpOut:
		case MapEventDefine.MapEventType.GetMedal:
			this.playSeId = SoundDefine.SE.MassPositive;
			break;
		case MapEventDefine.MapEventType.TresureBox:
		case MapEventDefine.MapEventType.CharaBox:
			this.playSeId = SoundDefine.SE.RouletteValuePopup;
			break;
		case MapEventDefine.MapEventType.Heal:
			this.playSeId = SoundDefine.SE.MotionHealSkill;
			break;
		case MapEventDefine.MapEventType.BackWay:
			this.playSeId = SoundDefine.SE.MassNegative;
			break;
		}
		// Reset before startFunc so that the step a start method seeds is not overwritten.
		this.execStep = 0;
		if (this.startFunc != null)
		{
			return this.startFunc();
		}
		return this.execFunc != null;
	}

	public MapEvent.ExecEndType execEvent()
	{
		if (this.execFunc != null)
		{
			// The sound queued by startEvent plays once, on the first exec call, and only while a
			// mass is current; the id is cleared either way so it never repeats.
			if (this.playSeId != SoundDefine.SE.None)
			{
				if (MapEvent.nowMass != null)
				{
					SoundPlayer.playSoundSE(this.playSeId, false, false, false);
				}
				this.playSeId = SoundDefine.SE.None;
			}
			return this.execFunc();
		}
		return MapEvent.ExecEndType.DefEnd;
	}

	protected Vector3 getCharaEffectInitPosition()
	{
		// With no player attached, the effect is placed at the world origin.
		if (MapEvent.player == null)
		{
			return new Vector3(0f, 0f, 0f);
		}
		// Effects start 2 units above the player's position.
		Vector3 position = MapEvent.player.getPosition();
		position.y += 2f;
		return position;
	}

	protected Vector3 getCharaUIEffectInitPosition()
	{
		// x and z stay 0; y is 40% of half the UI screen height, so a height of 720 gives 360 *
		// 0.4 = 144.
		Vector2 uIScreenSize = MapUIViewPoint.getUIScreenSize();
		float num = uIScreenSize.y * 0.5f;
		return new Vector3
		{
			y = num * 0.4f
		};
	}

	/// <summary>
	/// Registering the effect in nowEventEffect is how the exec methods find it; fNew adds a
	/// freshly created effect to the stage world and starts it at scale 0.
	/// </summary>
	public void settingPlayEffect(MapEvEffect effValue, bool fNew = true)
	{
		if (effValue == null)
		{
			return;
		}
		if (fNew)
		{
			SingletonMonoBehaviour<MapStageWorld>.Instance.addChildObject(effValue.gameObject);
			effValue.setScale(0f);
		}
		MapEvent.nowEventEffect = effValue;
	}

	/// <summary>
	/// A new UI effect is parented to the menu panel with depth 0; in every case it becomes the
	/// current event effect.
	/// </summary>
	public void settingPlayUIEffect(MapEvAnime effValue, bool fNew = true)
	{
		if (effValue == null)
		{
			return;
		}
		if (fNew)
		{
			MyUtils.setRelationShip(MapUIManager.getInstance().getMenuPanel().gameObject.transform, effValue.gameObject.transform, true);
			effValue.setDepth(0);
		}
		MapEvent.nowEventEffect = effValue;
	}

	public void createEffectGetValueText(int value, MapAnimeDefine.EffectIconType type, Color color)
	{
		Vector3 charaEffectInitPosition = this.getCharaEffectInitPosition();
		// The effect appears above the player and is registered as the current event effect.
		MapEvGetItemText effValue = MapEvGetItemText.createIntstance(charaEffectInitPosition, 6001, color, value, type);
		this.settingPlayEffect(effValue, true);
	}

	/// <summary>
	/// Places a gain effect in UI space: it starts 50 below the top edge, and the last
	/// createInstance argument is the gap between that start and 40% of half the screen height.
	/// </summary>
	public void createEffectGetNormal(int value, MapAnimeDefine.EffectIconType type)
	{
		// At a height of 720: half is 360, the lower point is 144, pos.y is 310 and the gap is
		// 166.
		Vector2 uIScreenSize = MapUIViewPoint.getUIScreenSize();
		float num = uIScreenSize.y * 0.5f;
		float num2 = num * 0.4f;
		Vector3 pos = Vector3.zero;
		pos.y = num - 50f;
		float num3 = pos.y - num2;
		// On a short screen the gap turns negative; at a height of 100, half is 50, the gap would
		// be 0 - 20 = -20, so it becomes 50 and pos.y moves up to 20 + 50 = 70.
		if (num3 < 0f)
		{
			num3 = 50f;
			pos.y = num2 + num3;
		}
		MapEvGetItemEffect effValue = MapEvGetItemEffect.createInstance(type, value, pos, num3, false);
		this.settingPlayUIEffect(effValue, true);
	}

	/// <summary>
	/// Same layout idea as createEffectGetNormal, but the effect starts at 20% of half the height,
	/// and the gap runs up to a limit 178 below the top edge.
	/// </summary>
	public void createEffectStatus(int value, MapAnimeDefine.EffectIconType type, bool fPer)
	{
		// At a height of 720: half is 360, pos.y is 72, the limit is 182 and the gap is 110.
		Vector2 uIScreenSize = MapUIViewPoint.getUIScreenSize();
		float num = uIScreenSize.y * 0.5f;
		float num2 = num * 0.2f;
		float num3 = num - 178f;
		Vector3 pos = Vector3.zero;
		pos.y = num2;
		float num4 = num3 - pos.y;
		// Below a half-height of about 222.5 the gap goes negative; at a half-height of 200 the
		// limit is 22, so the gap becomes 50 and pos.y becomes 22 - 50 = -28.
		if (num4 < 0f)
		{
			num4 = 50f;
			pos.y = num3 - num4;
		}
		MapEvStatusEffect effValue = MapEvStatusEffect.createInstance(type, value, pos, num4, fPer);
		this.settingPlayUIEffect(effValue, true);
	}

	private bool startEffectNormalBattle()
	{
		if (MapEvent.player == null || MapEvent.statusData == null)
		{
			return false;
		}
		// The battle effect is registered with fNew false, so it is neither added to the stage
		// world nor scaled here.
		MapEvNormalBattle effValue = MapEvNormalBattle.createIntstance(new Vector3(0f, 0f, 0f));
		this.settingPlayEffect(effValue, false);
		MapEvent.player.effectAnimeEstablish();
		return true;
	}

	private MapEvent.ExecEndType execEffectNormalBattle()
	{
		if (MapEvent.nowEventEffect == null)
		{
			return MapEvent.ExecEndType.BattleEnd;
		}
		// Step 0 starts the encounter sound and animation; step 1 waits for it to end, then picks
		// the enemy.
		switch (this.execStep)
		{
		case 0:
			SoundPlayer.playSoundSE(SoundDefine.SE.BattleEncount, false, false, false);
			MapEvent.nowEventEffect.playEffectAnimation(false);
			this.execStep++;
			break;
		case 1:
			if (!MapEvent.nowEventEffect.isPlaying())
			{
				int num = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Probability.EncountEnemyNum;
				int num2 = 0;
				if (num > 0)
				{
					// Random.value can be exactly 1, which would give num; the clamp keeps the
					// index in 0..num-1, so num = 3 with a value of 1.0 gives 3, clamped to 2.
					// When num is 0 or less, index 0 is used.
					num2 = (int)(UnityEngine.Random.value * (float)num);
					if (num2 >= num)
					{
						num2 = num - 1;
					}
				}
				// The chosen slot index is saved before it is turned into an enemy id through the
				// probability table.
				SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.BattleIndex = (sbyte)num2;
				num2 = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Probability.getEncountEnemyId(num2);
				BtlInit.SetEnemyID(num2);
				// Once the effect is null, the next call returns BattleEnd.
				MapEvent.nowEventEffect = null;
			}
			break;
		}
		return MapEvent.ExecEndType.None;
	}

	private bool startEffectDamage()
	{
		if (MapEvent.player == null || MapEvent.statusData == null)
		{
			return false;
		}
		// Parameter 0 is a percentage; 30 becomes 0.3. The damage figure here is used only for
		// display, and exec computes it again when it applies the damage.
		float num = (float)this.getParam(0, -1) * 0.01f;
		int num2 = MapEvent.statusData.getDamageValue(num);
		Vector3 charaUIEffectInitPosition = this.getCharaUIEffectInitPosition();
		MapEvDamage effValue = MapEvDamage.createInstance(charaUIEffectInitPosition, num2, MapSkillManager.Instance.isPoisonInvalid());
		this.settingPlayUIEffect(effValue, true);
		return true;
	}

	private MapEvent.ExecEndType execEffectDamage()
	{
		// Step 10 or higher means the damage was fatal, so the event ends with DeadEnd; any other
		// finished step gives DefEnd.
		if (MapEvent.nowEventEffect == null)
		{
			if (this.execStep >= 10)
			{
				return MapEvent.ExecEndType.DeadEnd;
			}
			return MapEvent.ExecEndType.DefEnd;
		}
		else
		{
			switch (this.execStep)
			{
			case 0:
				// The cast holds because startEffectDamage registered a MapEvDamage; on evasion
				// the player skips the hit animation.
				if (!((MapEvDamage)MapEvent.nowEventEffect).fEvasion)
				{
					MapEvent.player.effectAnimeDamage();
				}
				MapEvent.nowEventEffect.playEffectAnimation(true);
				this.execStep++;
				break;
			case 1:
				// Damage is applied partway into the animation, once its lapsed time reaches 200,
				// rather than at its end.
				if (MapEvent.nowEventEffect.getPlayLapsedTime() >= 200u)
				{
					if (!((MapEvDamage)MapEvent.nowEventEffect).fEvasion)
					{
						float num = (float)this.getParam(0, -1) * 0.01f;
						int num2 = MapEvent.statusData.getDamageValue(num);
						// A true result from damage moves to step 10, which later turns the ending
						// into DeadEnd.
						if (MapEvent.statusData.damage(num2))
						{
							this.execStep = 10;
						}
						else
						{
							this.execStep++;
						}
					}
					else
					{
						this.execStep++;
					}
				}
				break;
			// Steps 2 and 10 only wait for the animation to end; the step value stays, so the null
			// branch above can still tell the two endings apart.
			case 2:
			case 10:
				if (!MapEvent.nowEventEffect.isPlaying())
				{
					UnityEngine.Object.Destroy(MapEvent.nowEventEffect.gameObject);
					MapEvent.nowEventEffect = null;
				}
				break;
			}
			return MapEvent.ExecEndType.None;
		}
	}

	public static MapEvent tresureSlotEffectForGetOrb()
	{
		// Parameter 0 is the orb amount given to addOrb, here 1.
		return new MapEvent(MapEventDefine.MapEventType.TresureSlotEvent, 0, new int[]
		{
			1
		});
	}

	private bool startEffectGetOrb()
	{
		if (MapEvent.player == null || MapEvent.statusData == null)
		{
			return false;
		}
		Vector3 charaEffectInitPosition = this.getCharaEffectInitPosition();
		// -1 is passed as the displayed value for the orb icon.
		this.createEffectGetNormal(-1, MapAnimeDefine.EffectIconType.Orb);
		return true;
	}

	private MapEvent.ExecEndType execEffectGetOrb()
	{
		if (MapEvent.nowEventEffect == null)
		{
			return MapEvent.ExecEndType.DefEnd;
		}
		switch (this.execStep)
		{
		case 0:
			MapEvent.nowEventEffect.playEffectAnimation(false);
			this.execStep++;
			break;
		case 1:
			if (!MapEvent.nowEventEffect.isPlaying())
			{
				UnityEngine.Object.Destroy(MapEvent.nowEventEffect.gameObject);
				MapEvent.nowEventEffect = null;
				// When addOrb returns true, OrbEnd is returned on this same call; otherwise the
				// world BGM is queued again and the next call returns DefEnd.
				if (MapEvent.statusData.addOrb(this.getParam(0, -1)))
				{
					return MapEvent.ExecEndType.OrbEnd;
				}
				SoundPlayer.setNextBGM(SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.getWorldBgmIndex(), true);
			}
			break;
		}
		return MapEvent.ExecEndType.None;
	}

	public static MapEvent tresureSlotEffectForGetEvPoint(int addValue)
	{
		return new MapEvent(MapEventDefine.MapEventType.EventPoint, 0, new int[]
		{
			addValue
		});
	}

	private bool startEffectGetEventPoint()
	{
		if (MapEvent.player == null || MapEvent.statusData == null)
		{
			return false;
		}
		int param = this.getParam(0, -1);
		// Points are added at start, not when the animation ends, and the amount shown is the
		// value addEventPoint returns.
		param = MapEvent.statusData.addEventPoint(param, true);
		MapEvent.player.effectAnimeHungUp();
		this.createEffectGetNormal(param, MapAnimeDefine.EffectIconType.EventPoint);
		return true;
	}

	private MapEvent.ExecEndType execEffectGetEventPoint()
	{
		if (MapEvent.nowEventEffect == null)
		{
			return MapEvent.ExecEndType.DefEnd;
		}
		// The reward was already granted in start, so exec only plays and removes the effect.
		switch (this.execStep)
		{
		case 0:
			MapEvent.nowEventEffect.playEffectAnimation(false);
			this.execStep++;
			break;
		case 1:
			if (!MapEvent.nowEventEffect.isPlaying())
			{
				UnityEngine.Object.Destroy(MapEvent.nowEventEffect.gameObject);
				MapEvent.nowEventEffect = null;
			}
			break;
		}
		return MapEvent.ExecEndType.None;
	}

	public static MapEvent tresureSlotEffectForGetLithograph()
	{
		// The parameter is the current lithograph count, which the start method turns into the
		// icon to show.
		int lithograph = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Item.Lithograph;
		return new MapEvent(MapEventDefine.MapEventType.GetLithograph, 0, new int[]
		{
			lithograph
		});
	}

	private bool startEffectGetLithograph()
	{
		if (MapEvent.player == null || MapEvent.statusData == null)
		{
			return false;
		}
		int num = this.getParam(0, -1);
		int num2 = 0;
		// The count is looked up as a LithographColor value, and its name is matched against
		// LithographIcon; an unknown value or an unmatched name leaves the icon offset at 0.
		string name = Enum.GetName(typeof(MapAnimeDefine.LithographColor), num);
		if (!string.IsNullOrEmpty(name))
		{
			int i = 0;
			int num3 = MapEvent.LithographIcon.Length;
			while (i < num3)
			{
				if (string.Compare(MapEvent.LithographIcon[i], name) == 0)
				{
					num2 = i;
					break;
				}
				i++;
			}
		}
		Log.i(string.Concat(new object[]
		{
			" MapEventLithograph (",
			num,
			") icon = ",
			num2
		}));
		Vector3 charaEffectInitPosition = this.getCharaEffectInitPosition();
		MapEvEffectIcon effValue = MapEvEffectIcon.createIntstance(charaEffectInitPosition, 6001, MapEvent.evDefIconColor, (MapAnimeDefine.EffectIconType)(7 + num2));
		this.settingPlayEffect(effValue, true);
		return true;
	}

	private MapEvent.ExecEndType execEffectGetLithograph()
	{
		if (MapEvent.nowEventEffect == null)
		{
			return MapEvent.ExecEndType.DefEnd;
		}
		switch (this.execStep)
		{
		case 0:
			MapEvent.nowEventEffect.playEffectAnimation(false);
			this.execStep++;
			break;
		case 1:
			if (!MapEvent.nowEventEffect.isPlaying())
			{
				UnityEngine.Object.Destroy(MapEvent.nowEventEffect.gameObject);
				MapEvent.nowEventEffect = null;
				// Both counters go up only after the animation ends, so the next factory call
				// shows the next icon.
				SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Item.Lithograph++;
				SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Lithograph++;
			}
			break;
		}
		return MapEvent.ExecEndType.None;
	}

	public static MapEvent tresureSlotEffectForGetMedal(int addValue)
	{
		return new MapEvent(MapEventDefine.MapEventType.GetMedal, 0, new int[]
		{
			addValue
		});
	}

	private bool startEffectGetMedal()
	{
		if (MapEvent.player == null || MapEvent.statusData == null)
		{
			return false;
		}
		int num = this.getParam(0, -1);
		num = MapEvent.statusData.addMedal(num, true);
		MapEvent.player.effectAnimeHungUp();
		this.createEffectGetNormal(num, MapAnimeDefine.EffectIconType.Medal);
		return true;
	}

	private MapEvent.ExecEndType execEffectGetMedal()
	{
		if (MapEvent.nowEventEffect == null)
		{
			return MapEvent.ExecEndType.DefEnd;
		}
		switch (this.execStep)
		{
		case 0:
			MapEvent.nowEventEffect.playEffectAnimation(false);
			this.execStep++;
			break;
		case 1:
			if (!MapEvent.nowEventEffect.isPlaying())
			{
				UnityEngine.Object.Destroy(MapEvent.nowEventEffect.gameObject);
				MapEvent.nowEventEffect = null;
			}
			break;
		}
		return MapEvent.ExecEndType.None;
	}

	public static MapEvent tresureSlotEffectForGetOther(int value, MapReelData.IconType iconId)
	{
		// Parameter 0 is the reel icon and parameter 1 the amount.
		int[] paramTable = new int[]
		{
			(int)iconId,
			value
		};
		return new MapEvent(MapEventDefine.MapEventType.GetTicket, 0, paramTable);
	}

	private bool startEffectGetOther()
	{
		if (MapEvent.player == null || MapEvent.statusData == null)
		{
			return false;
		}
		MapReelData.IconType param = (MapReelData.IconType)this.getParam(0, 0);
		// The icon value minus 14 is used as an offset from 72 to choose the displayed icon type.
		int num = (int)param - 14;
		int num2 = this.getParam(1, 1);
		Vector3 charaEffectInitPosition = this.getCharaEffectInitPosition();
		MapEvEffectIcon effValue = MapEvEffectIcon.createIntstance(charaEffectInitPosition, 6001, MapEvent.evDefIconColor, (MapAnimeDefine.EffectIconType)(72 + num));
		this.settingPlayEffect(effValue, true);
		this.execStep = 0;
		return true;
	}

	private MapEvent.ExecEndType execEffectGetOther()
	{
		if (MapEvent.nowEventEffect == null)
		{
			return MapEvent.ExecEndType.DefEnd;
		}
		switch (this.execStep)
		{
		case 0:
			MapEvent.nowEventEffect.playEffectAnimation(false);
			this.execStep++;
			break;
		case 1:
			if (!MapEvent.nowEventEffect.isPlaying())
			{
				UnityEngine.Object.Destroy(MapEvent.nowEventEffect.gameObject);
				MapEvent.nowEventEffect = null;
				MapReelData.IconType param = (MapReelData.IconType)this.getParam(0, 0);
				// The reward is granted only after the animation ends; icon types not listed here
				// grant nothing, and the amount defaults to 1 if parameter 1 is missing.
				switch (param)
				{
				case MapReelData.IconType.TicketR7:
				case MapReelData.IconType.TicketB7:
				case MapReelData.IconType.TicketOrb:
				case MapReelData.IconType.TicketChgRate:
					// The same minus-14 offset maps ticket icons to ticket types.
					MapEvent.statusData.addTicket(this.getParam(1, 1), (MapSlotTicketList.TicketType)((int)param - 14));
					break;
				case MapReelData.IconType.TresureSlotMax:
					MapEvent.statusData.addSoul(this.getParam(1, 1));
					break;
				case MapReelData.IconType.MagicStone:
					MapEvent.statusData.addMagicStone(this.getParam(1, 1));
					break;
				case MapReelData.IconType.AncientDocOfLife:
					MapEvent.statusData.addAncientDocument(this.getParam(1, 1), MapPlayerStatusData.PlayerStatusRateIndex.Hp);
					break;
				case MapReelData.IconType.AncientDocOfPower:
					MapEvent.statusData.addAncientDocument(this.getParam(1, 1), MapPlayerStatusData.PlayerStatusRateIndex.Atk);
					break;
				}
			}
			break;
		}
		return MapEvent.ExecEndType.None;
	}

	public static MapEvent tresureSlotEffectForGetTresureBox(MapReelData.IconType iconId)
	{
		// Gives the box grade that start uses as a tens digit: black is 3, rainbow is 4, and any
		// other icon is its value minus 2.
		int num;
		if (iconId == MapReelData.IconType.TresureBoxBlack)
		{
			num = 3;
		}
		else if (iconId == MapReelData.IconType.TresureBoxRainbow)
		{
			num = 4;
		}
		else
		{
			num = (int)iconId - 2;
		}
		return new MapEvent(MapEventDefine.MapEventType.TresureBox, 0, new int[]
		{
			num
		});
	}

	private bool startEffectGetTresureBox()
	{
		if (MapEvent.player == null || MapEvent.statusData == null)
		{
			return false;
		}
		Log.i(" +++ startEffectGetTresureBox() ");
		int num;
		if (this.eventType == MapEventDefine.MapEventType.WarpOut)
		{
			num = 0;
		}
		else
		{
			num = this.getParam(0, 0);
		}
		// The grade is stored as the tens digit of the step, so grade 3 starts at step 30, and
		// exec recovers it with execStep / 10.
		this.execStep = num * 10;
		MapEvent.player.effectAnimeHungUp();
		Vector3 charaEffectInitPosition = this.getCharaEffectInitPosition();
		if (this.eventType == MapEventDefine.MapEventType.TresureBox || this.eventType == MapEventDefine.MapEventType.WarpOut)
		{
			// Treasure boxes and WarpOut use icon types from 50 upward by grade; chara boxes use
			// those from 55 upward.
			this.createEffectGetNormal(-1, (MapAnimeDefine.EffectIconType)(50 + num));
		}
		else
		{
			this.createEffectGetNormal(-1, (MapAnimeDefine.EffectIconType)(55 + num));
		}
		return true;
	}

	private MapEvent.ExecEndType execEffectGetTresureBox()
	{
		if (MapEvent.nowEventEffect == null)
		{
			return MapEvent.ExecEndType.DefEnd;
		}
		// Only grades 0 to 4 have matching steps; the ones digit is the phase: 0 plays the
		// animation, 1 waits for it to end.
		switch (this.execStep)
		{
		case 0:
		case 10:
		case 20:
		case 30:
		case 40:
			MapEvent.nowEventEffect.playEffectAnimation(false);
			this.execStep++;
			break;
		case 1:
		case 11:
		case 21:
		case 31:
		case 41:
			if (!MapEvent.nowEventEffect.isPlaying())
			{
				UnityEngine.Object.Destroy(MapEvent.nowEventEffect.gameObject);
				MapEvent.nowEventEffect = null;
				if (this.eventType == MapEventDefine.MapEventType.TresureBox || this.eventType == MapEventDefine.MapEventType.WarpOut)
				{
					// At step 31, 31 / 10 gives grade 3, and one box of that grade is added.
					MapEvent.statusData.addTresureBox(1, (MapDefine.TresureBoxType)(0 + this.execStep / 10));
				}
				else
				{
					MapEvent.statusData.addCharaBox(1, (MapDefine.TresureBoxType)(0 + this.execStep / 10));
				}
			}
			break;
		}
		return MapEvent.ExecEndType.None;
	}

	public static MapEvent tresureSlotEffectForRecoverHP()
	{
		// Parameter 0 is a percentage; 100 becomes 1.0 in execEffectRecoverHP.
		return new MapEvent(MapEventDefine.MapEventType.Heal, 0, new int[]
		{
			100
		});
	}

	public static MapEvent skillEffectForRecoverHP(int value)
	{
		return new MapEvent(MapEventDefine.MapEventType.Heal, 0, new int[]
		{
			value
		});
	}

	private bool startEffectRecoverHP()
	{
		if (MapEvent.player == null || MapEvent.statusData == null)
		{
			return false;
		}
		int num = this.getParam(0, -1);
		// A missing or negative parameter is shown as 100 in the status effect, while exec still
		// reads the raw parameter.
		if (num < 0)
		{
			num = 100;
		}
		Vector3 charaEffectInitPosition = this.getCharaEffectInitPosition();
		this.createEffectStatus(num, MapAnimeDefine.EffectIconType.HpHeal, true);
		// The heal particle sits at half the player's height scaled by 0.01 (a height of 200 gives
		// 1.0), and it is parented to the player so it moves with it.
		Vector2 vector = MapEvent.player.getSize() * 0.01f;
		charaEffectInitPosition = new Vector3(0f, vector.y * 0.5f, 0f);
		string prefabFilePath = MapResPath.instance.getPrefabFilePath("ParticleHeal", MapResPath.PrefabKind.ParticleEnv);
		MapEffectParticle mapEffectParticle = SingletonMonoBehaviour<MapEffectParticleManager>.Instance.createParticle(prefabFilePath, charaEffectInitPosition, MapDefine.RenderLayer.MapEffect, 1f);
		if (mapEffectParticle != null)
		{
			MyUtils.setRelationShip(MapEvent.player.gameObject.transform, mapEffectParticle.gameObject.transform, true);
		}
		MapEvent.player.effectAnimeHungUp();
		return true;
	}

	private MapEvent.ExecEndType execEffectRecoverHP()
	{
		if (MapEvent.nowEventEffect == null)
		{
			return MapEvent.ExecEndType.DefEnd;
		}
		switch (this.execStep)
		{
		case 0:
			MapEvent.nowEventEffect.playEffectAnimation(false);
			this.execStep++;
			break;
		case 1:
			if (!MapEvent.nowEventEffect.isPlaying())
			{
				UnityEngine.Object.Destroy(MapEvent.nowEventEffect.gameObject);
				MapEvent.nowEventEffect = null;
				// A negative parameter is passed to revival unchanged; otherwise it is converted
				// to a fraction, so 50 becomes 0.5.
				int param = this.getParam(0, -1);
				if (param < 0)
				{
					MapEvent.statusData.revival(param);
				}
				else
				{
					MapEvent.statusData.revival((float)param * 0.01f);
				}
			}
			break;
		}
		return MapEvent.ExecEndType.None;
	}

	public static MapEvent activeSkillEffectRemainMass(int followNum)
	{
		// Parameter 0 is the number of squares.
		return new MapEvent(MapEventDefine.MapEventType.FollowWay, 0, new int[]
		{
			followNum
		});
	}

	private bool startEffectRemainMass()
	{
		if (MapEvent.player == null || MapEvent.statusData == null)
		{
			return false;
		}
		// A missing or negative count becomes 1; BackWay negates the count for display and seeds
		// step 200 to mark the backward direction.
		int num = this.getParam(0, -1);
		if (num < 0)
		{
			num = 1;
		}
		if (this.eventType == MapEventDefine.MapEventType.BackWay)
		{
			num = -num;
			this.execStep = 200;
		}
		// The step keeps the count in its ones digit: FollowWay with 3 gives step 3, and BackWay
		// with 2 gives 202.
		this.execStep += Mathf.Abs(num);
		Vector3 charaEffectInitPosition = this.getCharaEffectInitPosition();
		// A count of 0 shows a zero-count effect, and its queued sound is cleared.
		bool flag = num == 0;
		MapEvRemainCount effValue = MapEvRemainCount.createIntstance(num, charaEffectInitPosition, 6001, flag);
		this.settingPlayEffect(effValue, true);
		if (flag)
		{
			this.playSeId = SoundDefine.SE.None;
		}
		return true;
	}

	private MapEvent.ExecEndType execEffectRemainMass()
	{
		if (MapEvent.nowEventEffect == null)
		{
			// The end value is the base plus the ones digit: step 103 returns 6 + 3 = 9, and step
			// 302 returns 14 + 2 = 16.
			int num = this.execStep % 10;
			if (this.execStep < 200)
			{
				return (MapEvent.ExecEndType)(6 + num);
			}
			return (MapEvent.ExecEndType)(14 + num);
		}
		else
		{
			// Steps 0 to 8 and 200 to 208 are the ones not yet played; playing adds 100, so later
			// calls fall through to the wait-and-destroy branch.
			if ((this.execStep >= 0 && this.execStep <= 8) || (this.execStep >= 200 && this.execStep <= 208))
			{
				MapEvent.nowEventEffect.playEffectAnimation(this.execStep >= 200);
				this.execStep += 100;
			}
			else if (!MapEvent.nowEventEffect.isPlaying())
			{
				UnityEngine.Object.Destroy(MapEvent.nowEventEffect.gameObject);
				MapEvent.nowEventEffect = null;
			}
			return MapEvent.ExecEndType.None;
		}
	}

	private bool startEffectRoulette()
	{
		if (MapEvent.player == null || MapEvent.statusData == null)
		{
			return false;
		}
		int param = this.getParam(0, -1);
		// Mode 0 changes the roulette count directly by parameter 1; any other mode passes
		// parameter 1 and parameter 2 minus 1 to RouManager, and registers no effect.
		if (param == 0)
		{
			int param2 = this.getParam(1, -1);
			Vector3 charaEffectInitPosition = this.getCharaEffectInitPosition();
			MapAnimeDefine.EffectIconType type = MapAnimeDefine.EffectIconType.RouletteAdd;
			if (param2 < 0)
			{
				type = MapAnimeDefine.EffectIconType.RouletteSub;
			}
			this.createEffectGetValueText(param2, type, MapEvent.evDefIconColor);
			// A negative change plays the damage animation and seeds step 10; the sound set here
			// replaces the one startEvent chose, because startFunc runs after that choice.
			if (param2 < 0)
			{
				MapEvent.player.effectAnimeDamage();
				this.execStep = 10;
				this.playSeId = SoundDefine.SE.MassNegative;
			}
			else
			{
				MapEvent.player.effectAnimeHungUp();
				this.playSeId = SoundDefine.SE.MassPositive;
			}
		}
		else
		{
			RouManager.Instance.setRouletteFixValue(this.getParam(1, -1), this.getParam(2, -1) - 1);
		}
		return true;
	}

	private MapEvent.ExecEndType execEffectRoulette()
	{
		if (MapEvent.nowEventEffect == null)
		{
			return MapEvent.ExecEndType.DefEnd;
		}
		switch (this.execStep)
		{
		case 0:
		case 10:
			// The animation flag is true only on the negative path.
			MapEvent.nowEventEffect.playEffectAnimation(this.execStep >= 10);
			this.execStep++;
			break;
		case 1:
			if (!MapEvent.nowEventEffect.isPlaying())
			{
				UnityEngine.Object.Destroy(MapEvent.nowEventEffect.gameObject);
				MapEvent.nowEventEffect = null;
				// On the positive path the count is added after the animation ends.
				MapEvent.statusData.addRouletteCount(this.getParam(1, -1));
			}
			break;
		case 11:
			// On the negative path the count changes once the lapsed time reaches 200; step 12
			// then waits for the animation to end.
			if (MapEvent.nowEventEffect.getPlayLapsedTime() >= 200u)
			{
				MapEvent.statusData.addRouletteCount(this.getParam(1, -1));
				this.execStep++;
			}
			break;
		case 12:
			if (!MapEvent.nowEventEffect.isPlaying())
			{
				UnityEngine.Object.Destroy(MapEvent.nowEventEffect.gameObject);
				MapEvent.nowEventEffect = null;
			}
			break;
		}
		return MapEvent.ExecEndType.None;
	}

	private bool startEffectSpin()
	{
		if (MapEvent.player == null || MapEvent.statusData == null)
		{
			return false;
		}
		Vector3 charaUIEffectInitPosition = this.getCharaUIEffectInitPosition();
		// The invalid-spin flag is read before effectSpinInvalid is called.
		MapEvSpin effValue = MapEvSpin.createInstance(charaUIEffectInitPosition, MapSkillManager.Instance.isSpinInvalid());
		this.settingPlayUIEffect(effValue, true);
		MapSkillManager.Instance.effectSpinInvalid();
		return true;
	}

	private MapEvent.ExecEndType execEffectSpin()
	{
		if (MapEvent.nowEventEffect == null)
		{
			// Evasion sets step 100 and ends with DefEnd; a hit ends at step 2 and returns
			// SpinEnd.
			if (this.execStep >= 100)
			{
				return MapEvent.ExecEndType.DefEnd;
			}
			return MapEvent.ExecEndType.SpinEnd;
		}
		else
		{
			switch (this.execStep)
			{
			case 0:
				if (!((MapEvSpin)MapEvent.nowEventEffect).fEvasion)
				{
					MapEvent.player.effectAnimeDamage();
				}
				MapEvent.nowEventEffect.playEffectAnimation(false);
				this.execStep++;
				break;
			case 1:
				if (!MapEvent.nowEventEffect.isPlaying())
				{
					if (((MapEvSpin)MapEvent.nowEventEffect).fEvasion)
					{
						this.execStep = 100;
					}
					else
					{
						// A hit deals damage equal to the current HP.
						MapEvent.statusData.damage(MapEvent.statusData.getHp());
						this.execStep++;
					}
					UnityEngine.Object.Destroy(MapEvent.nowEventEffect.gameObject);
					MapEvent.nowEventEffect = null;
				}
				break;
			}
			return MapEvent.ExecEndType.None;
		}
	}

	private void createEffectWarpStart()
	{
		if (MapEvent.player == null)
		{
			return;
		}
		MapEvent.player.effectAnimeEstablish();
		// The warp effect is created on the player's object and registered with fNew false.
		MapEvWarp effValue = MapEvWarp.createInstance(MapEvent.player.gameObject);
		this.settingPlayEffect(effValue, false);
	}

	private bool startEffectWarpIn()
	{
		if (MapEvent.player == null || MapEvent.statusData == null)
		{
			return false;
		}
		this.createEffectWarpStart();
		this.execStep = 0;
		return true;
	}

	private bool startEffectWarpBoth()
	{
		if (MapEvent.player == null || MapEvent.statusData == null)
		{
			return false;
		}
		this.createEffectWarpStart();
		// Step 10 marks WarpBoth; the ones digit is the phase, and exec passes execStep >= 10 to
		// MapManager.warp.
		this.execStep = 10;
		return true;
	}

	private MapEvent.ExecEndType execEffectWarp()
	{
		// No null check up front: every phase handles a null effect and still moves on, so the
		// warp itself happens even without an effect.
		switch (this.execStep)
		{
		case 0:
		case 10:
			// Waits while a stock-soul effect is playing and until the player's animation is
			// waiting; the warp-in sound needs a current mass.
			if (!(MapEvGetStockSoul.Instance != null) || !MapEvGetStockSoul.Instance.isPlaying())
			{
				if (MapEvent.player.isPlayEffectAnimeWaiting())
				{
					if (MapEvent.nowEventEffect != null)
					{
						MapEvent.nowEventEffect.playEffectAnimation(false);
						if (MapEvent.nowMass != null)
						{
							SoundPlayer.playSoundSE(SoundDefine.SE.WarpIn, false, false, false);
						}
					}
					this.execStep++;
				}
			}
			break;
		case 1:
		case 11:
			if (MapEvent.nowEventEffect == null || !MapEvent.nowEventEffect.isPlaying())
			{
				// The player is moved to the new position and the main camera refocuses on it,
				// once the warp-in animation has finished.
				MapManager instance = MapManager.getInstance();
				instance.warp(MapEvent.nowMass, this.execStep >= 10);
				MapEvent.player.setPosition(instance.getNowPosition());
				if (MapEvent.nowEventEffect != null)
				{
					UnityEngine.Object.Destroy(MapEvent.nowEventEffect);
					MapEvent.nowEventEffect = null;
				}
				MapCameraManager instance2 = MapCameraManager.getInstance();
				if (instance2 != null)
				{
					MapCamera camera = instance2.getCamera(MapDefine.MapCameraId.MapMain);
					if (camera != null)
					{
						camera.focusTarget(MapEvent.player.gameObject, 1f, MapCameraManager.defCharaFocusOffset, 10f);
					}
				}
				this.execStep++;
			}
			break;
		case 2:
		case 12:
		{
			// Waits while the main camera is in auto mode, then creates a fresh warp effect for
			// the arrival.
			MapCameraManager instance3 = MapCameraManager.getInstance();
			if (instance3 != null)
			{
				MapCamera camera2 = instance3.getCamera(MapDefine.MapCameraId.MapMain);
				if (camera2 != null && camera2.isAuto())
				{
					break;
				}
			}
			this.createEffectWarpStart();
			this.execStep++;
			break;
		}
		case 3:
		case 13:
			if (MapEvent.nowEventEffect != null)
			{
				// The arrival plays the animation with the flag set to true, along with the
				// warp-out sound.
				MapEvent.nowEventEffect.playEffectAnimation(true);
				MapManager instance4 = MapManager.getInstance();
				SoundPlayer.playSoundSE(SoundDefine.SE.WarpOut, false, false, false);
			}
			this.execStep++;
			break;
		case 4:
		case 14:
			// DefEnd is returned once the arrival animation has finished or no effect exists.
			if (MapEvent.nowEventEffect == null || !MapEvent.nowEventEffect.isPlaying())
			{
				if (MapEvent.nowEventEffect != null)
				{
					UnityEngine.Object.Destroy(MapEvent.nowEventEffect);
					MapEvent.nowEventEffect = null;
				}
				return MapEvent.ExecEndType.DefEnd;
			}
			break;
		}
		return MapEvent.ExecEndType.None;
	}
}
