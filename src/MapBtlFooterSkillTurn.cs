/*
 * Shows a character's skill countdown in the battle footer: the turns left until the skill can be
 * used, switching to the skill icon when the count reaches zero. init reads the card's master data
 * and stores at most one sugoroku-category and one battle-category skill. set picks one of them by
 * view mode and derives the remaining count from the saved progress counter. subTurn, reduceTurn,
 * resetTurn and forcedEnableUse change the count and the saved progress. updateValueText switches
 * between the turn display and the skill display, while Update animates the change: the label
 * grows, swaps its text and bounces back, and once the icon shows it pulses while the skill can be
 * used.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapBtlFooterSkillTurn : MonoBehaviour
{
	/// <summary>
	/// A cardId of 0 marks an empty slot; setInfo and set both test it.
	/// </summary>
	public struct SimpleSkillData
	{
		public ushort cardId;

		public string charaName;

		public string skillName;

		public string skillEffect;

		public byte turn;

		public void Init()
		{
			this.cardId = 0;
			this.charaName = string.Empty;
			this.skillName = string.Empty;
			this.skillName = string.Empty;
			this.turn = 0;
		}
	}

	private const int TURN_MAX_VALUE = 99;

	[SerializeField]
	private GameObject turnObject;

	[SerializeField]
	private GameObject skillObject;

	[SerializeField]
	private UILabel turnValue;

	private UI2DSprite skillLabel;

	[SerializeField]
	protected MapBtlFooterFrameLight frameLight;

	/// <summary>
	/// The skill's full turn count, capped at 99; 0 means no skill and hides both display objects.
	/// </summary>
	private int maxTurn;

	/// <summary>
	/// Turns taken off the full count by the ReduceTurn passive and by reduceTurn, kept below
	/// maxTurn.
	/// </summary>
	private int rTurn;

	/// <summary>
	/// oldValue is the count last written to the label; while it differs from nowValue, Update runs
	/// the grow phase before swapping the text.
	/// </summary>
	private int oldValue;

	private int nowValue;

	private float effectTime;

	private bool fEffectOn;

	private bool fForcedLock;

	/// <summary>
	/// Slot 0 holds the sugoroku skill and slot 1 the battle skill; set indexes it with
	/// (int)viewMode, so the view mode values must match these slots.
	/// </summary>
	private MapBtlFooterSkillTurn.SimpleSkillData[] skillData = new MapBtlFooterSkillTurn.SimpleSkillData[2];

	private int charaIndex;

	private const float EFFECT_ADD_SCALE = 1f;

	private const float EFFECT_SPEED = 4f;

	public MapBtlFooterSkillTurn.SimpleSkillData NowSkillData
	{
		get
		{
			if (MapBtlFooter.Instance.IsSugoroku)
			{
				return this.skillData[0];
			}
			return this.skillData[1];
		}
	}

	public bool IsEnableUsedSkill
	{
		get
		{
			// Use needs the icon shown, no footer lock, no forced lock, and in sugoroku mode the
			// per-character check from the skill manager.
			if (!this.IsEnableSkill)
			{
				return false;
			}
			if (MapBtlFooter.Instance.IsLockUsedSkill)
			{
				return false;
			}
			if (MapBtlFooter.Instance.IsForcedLockUsedSkill)
			{
				return false;
			}
			if (this.fForcedLock)
			{
				return false;
			}
			if (MapBtlFooter.Instance.IsSugoroku)
			{
				return MapSkillManager.Instance.isEnableActiveSkill(this.charaIndex);
			}
			return true;
		}
	}

	public bool IsEnableSkill
	{
		get
		{
			// The skill object being active is what marks the count as having reached zero.
			return this.maxTurn > 0 && !(this.skillObject == null) && this.skillObject.activeSelf;
		}
	}

	public bool IsEnableSkillByTurn
	{
		get
		{
			return this.maxTurn > 0 && this.nowValue == 0;
		}
	}

	private void Awake()
	{
		if (this.skillObject != null)
		{
			this.skillLabel = this.skillObject.GetComponent<UI2DSprite>();
		}
		for (int i = this.skillData.Length - 1; i >= 0; i--)
		{
			this.skillData[i].Init();
		}
	}

	private void Update()
	{
		if (!this.fEffectOn)
		{
			return;
		}
		// effectTime advances by 4 per second, so one unit lasts 0.25 s.
		this.effectTime += Time.deltaTime * EFFECT_SPEED;
		if (this.IsEnableSkill)
		{
			float num = 0.5f;
			// effectTime runs 0 to 2 and wraps, is folded into a triangle 0 to 1 to 0 and mapped
			// to brightness 0.5 to 1; e.g. 1.5 folds to 0.5, giving 0.75.
			if (this.IsEnableUsedSkill)
			{
				if (this.effectTime >= 2f)
				{
					this.effectTime -= 2f;
				}
				num = this.effectTime;
				if (num > 1f)
				{
					num = 2f - num;
				}
				num = 0.5f + num * 0.5f;
				if (this.frameLight != null)
				{
					this.frameLight.on();
				}
			}
			else
			{
				if (this.frameLight != null)
				{
					this.frameLight.off();
				}
				this.effectTime = 0f;
				// A shown but unusable skill is held dim at 0.2 with the frame light off.
				num = 0.2f;
			}
			if (this.skillLabel != null)
			{
				this.skillLabel.color = new Color(num, num, num);
			}
		}
		else
		{
			float scale = 1f;
			// The count animates in three phases: scale 1 to 2 while effectTime goes 0 to 1, when
			// the text is swapped; 2 down to 0 over 1 to 2; then 0 back to 1 over 2 to 3, where
			// the effect stops.
			if (this.oldValue != this.nowValue)
			{
				if (this.effectTime >= 1f)
				{
					this.effectTime = 1f;
					this.updateValueText();
				}
				scale += this.effectTime * EFFECT_ADD_SCALE;
			}
			else if (this.effectTime <= 2f)
			{
				scale = 2f - (this.effectTime - 1f) * 2f;
			}
			else
			{
				if (this.effectTime >= 3f)
				{
					this.effectTime = 3f;
					this.fEffectOn = false;
				}
				scale = this.effectTime - 2f;
			}
			if (this.turnValue != null)
			{
				this.turnValue.transform.localScale = new Vector3(scale, scale, scale);
			}
		}
	}

	private void updateValueText()
	{
		// No skill: both objects are hidden and any animation stops.
		if (this.maxTurn <= 0)
		{
			if (this.skillObject != null)
			{
				this.skillObject.SetActive(false);
			}
			if (this.turnObject != null)
			{
				this.turnObject.SetActive(false);
			}
			this.effectTime = 0f;
			this.fEffectOn = false;
			return;
		}
		if (this.nowValue == 0)
		{
			// The icon is already shown, so nothing changes.
			if (this.IsEnableSkill)
			{
				return;
			}
			if (this.skillObject != null)
			{
				this.skillObject.SetActive(true);
			}
			if (this.turnObject != null)
			{
				this.turnObject.SetActive(false);
			}
			if (this.skillLabel != null)
			{
				// The icon starts gray, and setting fEffectOn makes Update take over its
				// brightness.
				this.skillLabel.color = Color.gray;
			}
			if (this.frameLight != null)
			{
				this.frameLight.on();
			}
			this.effectTime = 0f;
			this.fEffectOn = true;
		}
		else
		{
			// A positive count while the icon is shown switches back to the turn display.
			if (this.IsEnableSkill)
			{
				if (this.skillObject != null)
				{
					this.skillObject.SetActive(false);
				}
				if (this.turnObject != null)
				{
					this.turnObject.SetActive(true);
				}
				if (this.frameLight != null)
				{
					this.frameLight.off();
				}
				this.effectTime = 0f;
				this.fEffectOn = false;
			}
			if (this.turnValue != null)
			{
				this.turnValue.text = this.nowValue.ToString();
				this.oldValue = this.nowValue;
			}
		}
	}

	/// <summary>
	/// Skills are read for every index other than 0, and for index 0 only when there is no friend
	/// data or it is a friend; otherwise both slots stay empty. Only the first skill of each
	/// category is kept, because a slot is filled only while its cardId is 0. charaIndex is stored
	/// before any early false return, and set must be called afterwards, since the counters are
	/// zeroed here.
	/// </summary>
	public bool init(int cIndex, SaveManager.SugorokuData.UnitParameter unit)
	{
		this.charaIndex = cIndex;
		Sugoroku.Card.CardApplicationContext cardContext = ObjectAccess.getCardContext();
		if (cardContext == null)
		{
			return false;
		}
		if (cardContext.SkillDictionary == null || cardContext.MasterCardDictionary == null)
		{
			return false;
		}
		ushort cardId = (ushort)unit.CardId;
		if (cIndex != 0 || FriendMenu.FriendData == null || (FriendMenu.FriendData != null && FriendMenu.FriendData.isFriend))
		{
			if (cardId > 0)
			{
				Sugoroku.Api.Card.CardMasterListJSONEntity masterCardWithSkillIdList = cardContext.GetMasterCardWithSkillIdList(cardId);
				if (masterCardWithSkillIdList == null)
				{
					return false;
				}
				IList<Sugoroku.Api.Db.Master.CardSkillTableEntity> skillList = masterCardWithSkillIdList.SkillList;
				if (skillList == null)
				{
					return false;
				}
				for (int i = 0; i < skillList.Count; i++)
				{
					uint skillId = skillList[i].SkillId;
					if (cardContext.SkillDictionary.ContainsKey(skillId))
					{
						Sugoroku.Api.Db.Master.SkillTableEntity skillTableEntity = cardContext.SkillDictionary[skillId];
						if (skillTableEntity != null)
						{
							if (this.skillData[0].cardId == 0 && skillTableEntity.Category == (int)Sugoroku.Api.Db.Master.SkillTableEntity.CATEGORY.SUGOROKU)
							{
								this.skillData[0].cardId = cardId;
								this.skillData[0].charaName = masterCardWithSkillIdList.Name;
								this.skillData[0].skillName = skillList[i].SkillName;
								this.skillData[0].skillEffect = skillTableEntity.Description;
								this.skillData[0].turn = skillList[i].SkillTurn;
								// In the tutorial, index 5 gets fixed skill text in place of the
								// master data.
								if (GlobalTutorial.IsTutorial && cIndex == 5)
								{
									this.skillData[0].skillName = "1マス進む";
									this.skillData[0].skillEffect = "1マス進むことが出来る。";
								}
							}
							else if (this.skillData[1].cardId == 0 && skillTableEntity.Category == (int)Sugoroku.Api.Db.Master.SkillTableEntity.CATEGORY.BATTLE)
							{
								this.skillData[1].cardId = cardId;
								this.skillData[1].charaName = masterCardWithSkillIdList.Name;
								this.skillData[1].skillName = skillList[i].SkillName;
								this.skillData[1].skillEffect = skillTableEntity.Description;
								this.skillData[1].turn = skillList[i].SkillTurn;
							}
						}
					}
				}
			}
		}
		this.nowValue = 0;
		this.oldValue = 0;
		this.maxTurn = 0;
		this.rTurn = 0;
		if (this.frameLight != null)
		{
			this.frameLight.init((sbyte)unit.Kind);
			this.frameLight.off();
		}
		return true;
	}

	public void set(MapBtlFooter.ViewMode viewMode)
	{
		// The count is the capped turn minus saved progress, clamped into 0 to maxTurn; e.g. turn
		// 5 with progress 2 gives 3, and progress 7 gives 0.
		int num = (int)viewMode;
		int num2 = 0;
		if (this.skillData[num].cardId > 0)
		{
			num2 = (int)this.skillData[num].turn;
		}
		if (num2 > TURN_MAX_VALUE)
		{
			num2 = TURN_MAX_VALUE;
		}
		int num3 = num2 - SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SkillProgressTurn[this.charaIndex];
		if (num3 < 0)
		{
			num3 = 0;
		}
		if (num3 > num2)
		{
			num3 = num2;
		}
		// oldValue equals nowValue, so no grow animation plays on set.
		this.oldValue = num3;
		this.nowValue = num3;
		this.maxTurn = num2;
		this.rTurn = MapSkillManager.Instance.getEffectIndividualValue(this.charaIndex, MapSkillManager.MapPassiveSkillType.ReduceTurn);
		this.effectTime = 0f;
		this.fEffectOn = false;
		if (this.skillObject != null)
		{
			this.skillObject.SetActive(false);
		}
		if (this.turnObject != null)
		{
			this.turnObject.SetActive(true);
		}
		if (this.frameLight != null)
		{
			this.frameLight.off();
		}
		this.updateValueText();
	}

	public void subTurn()
	{
		// The saved progress is counted even when the count is already zero or the icon is shown.
		SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SkillProgressTurn[this.charaIndex] += 1;
		if (this.IsEnableSkill)
		{
			return;
		}
		if (this.nowValue <= 0)
		{
			return;
		}
		// If an animation is already running, effectTime is left alone, so the current animation
		// carries on with the new value.
		this.nowValue--;
		if (!this.fEffectOn)
		{
			this.effectTime = 0f;
			this.fEffectOn = true;
		}
	}

	public void reduceTurn(int turnNum)
	{
		// rTurn is kept at most maxTurn - 1, so the full count stays at least one. For example,
		// with maxTurn 5, reduceTurn(2) sets the limit to 3, and a count of 5 drops to 3 through
		// two subTurn calls.
		this.rTurn += turnNum;
		if (this.rTurn >= this.maxTurn)
		{
			this.rTurn = this.maxTurn - 1;
		}
		if (this.nowValue > this.maxTurn - this.rTurn)
		{
			int num = this.nowValue - (this.maxTurn - this.rTurn);
			for (int i = 0; i < num; i++)
			{
				this.subTurn();
			}
		}
	}

	public void resetTurn()
	{
		// After use the count restarts at maxTurn - rTurn, e.g. 5 - 2 = 3; the animation is
		// stopped and the label scale restored.
		SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SkillProgressTurn[this.charaIndex] = 0;
		this.nowValue = this.maxTurn - this.rTurn;
		this.updateValueText();
		this.fEffectOn = false;
		if (this.turnValue != null)
		{
			this.turnValue.transform.localScale = Vector3.one;
		}
	}

	public int getTurnValue()
	{
		return this.nowValue;
	}

	public void forcedEnableUse(bool flag)
	{
		// The argument is inverted: true clears the forced lock and forces the count to zero so
		// the icon shows, while false sets the lock without touching the count.
		flag = !flag;
		this.fForcedLock = flag;
		if (!flag && this.nowValue > 0)
		{
			this.nowValue = 0;
			this.updateValueText();
		}
	}

	public void cancelForcedEnableUse()
	{
		this.fForcedLock = false;
	}
}
