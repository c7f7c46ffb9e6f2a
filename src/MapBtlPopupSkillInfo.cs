/*
 * A popup that shows one skill's details: character icon, name, skill type, skill name, effect
 * text and remaining turns. The static openInfo fills the single registered instance through
 * setInfo. It opens only when skill use is not locked, the popup is not already active and the
 * skill slot is filled. closeInfo closes it only while active. The object is kept inactive while
 * closed: Initialize and Finish deactivate it, and open activates it before the base open.
 */
using System;
using UnityEngine;

public class MapBtlPopupSkillInfo : PopupMenu
{
	private const string ENABLE_SKILL_TEXT = "発動可";

	[SerializeField]
	protected UI2DSprite charaIcon;

	[SerializeField]
	protected UILabel lblCharaName;

	[SerializeField]
	protected UILabel lblSkillType;

	[SerializeField]
	protected UILabel lblSkillName;

	[SerializeField]
	protected UILabel lblSkillEffect;

	[SerializeField]
	protected UILabel lblSkillTurn;

	protected GameObject lblSkillTurnText;

	private Vector3 lblEffectDefPosition;

	private const string SKILL_TYPE_SUGOROKU = "すごろくスキル";

	private const string SKILL_TYPE_BATTLE = "バトルスキル";

	private static MapBtlPopupSkillInfo instance = null;

	/// <summary>
	/// Entries 0 to 2 are gradient bottom, gradient top and color for the sugoroku type label;
	/// entries 3 to 5 are the same for the battle label.
	/// </summary>
	private static readonly Color[] SKILL_TYPE_COLOR = new Color[]
	{
		new Color(0.23137255f, 0.25882354f, 0.7764706f),
		new Color(0.41960785f, 0.99215686f, 1f),
		Color.white,
		new Color(0.85882354f, 0.12156863f, 0.05490196f),
		Color.white,
		new Color(0.9882353f, 0.8117647f, 0.06666667f)
	};

	public static MapBtlPopupSkillInfo Instance
	{
		get
		{
			return MapBtlPopupSkillInfo.instance;
		}
	}

	public static void openInfo(Sprite sprChara, int nowTurn, MapBtlFooterSkillTurn.SimpleSkillData skillData)
	{
		if (MapBtlFooter.Instance.IsLockUsedSkill)
		{
			return;
		}
		if (MapBtlPopupSkillInfo.instance == null)
		{
			return;
		}
		if (MapBtlPopupSkillInfo.instance.gameObject.activeSelf)
		{
			return;
		}
		if (MapBtlPopupSkillInfo.instance.setInfo(sprChara, nowTurn, skillData))
		{
			MapBtlPopupSkillInfo.instance.open(null, null);
		}
	}

	public static void closeInfo()
	{
		if (MapBtlPopupSkillInfo.instance == null)
		{
			return;
		}
		if (!MapBtlPopupSkillInfo.instance.gameObject.activeSelf)
		{
			return;
		}
		MapBtlPopupSkillInfo.instance.close();
	}

	protected void Awake()
	{
		// A newer popup replaces an existing one, destroying the older object.
		if (MapBtlPopupSkillInfo.instance != null)
		{
			UnityEngine.Object.Destroy(MapBtlPopupSkillInfo.instance.gameObject);
			MapBtlPopupSkillInfo.instance = null;
		}
		base.SetPriority(this.Priotity);
		if (this.lblSkillEffect != null)
		{
			// The default effect position is saved so it can be restored after locked text has
			// centered the label.
			this.lblEffectDefPosition = this.lblSkillEffect.gameObject.transform.localPosition;
		}
		if (this.lblSkillTurn != null)
		{
			// The first child of the turn label is shown only while a positive count is displayed.
			Transform child = this.lblSkillTurn.gameObject.transform.GetChild(0);
			if (child != null)
			{
				this.lblSkillTurnText = child.gameObject;
			}
		}
		MapBtlPopupSkillInfo.instance = this;
	}

	protected void OnDestroy()
	{
		if (MapBtlPopupSkillInfo.instance == this)
		{
			MapBtlPopupSkillInfo.instance = null;
		}
	}

	protected override void Initialize()
	{
		base.Initialize();
		base.gameObject.SetActive(false);
	}

	public override void Finish()
	{
		base.Finish();
		base.gameObject.SetActive(false);
	}

	public override void open(string cbMethod = null, GameObject cbTarget = null)
	{
		// The object is activated first, as it is kept inactive while closed.
		base.gameObject.SetActive(true);
		base.open(cbMethod, cbTarget);
	}

	protected bool setInfo(Sprite sprChara, int nowTurn, MapBtlFooterSkillTurn.SimpleSkillData skillData)
	{
		// An empty slot returns false, so openInfo does not open the popup.
		if (skillData.cardId == 0)
		{
			return false;
		}
		if (this.charaIcon != null)
		{
			this.charaIcon.nextSprite = sprChara;
		}
		// A non-null text means the active skill is locked in sugoroku mode: the names are blanked
		// and the lock text is shown centered in the effect label.
		string text = null;
		if (MapBtlFooter.Instance.IsSugoroku)
		{
			text = MapSkillManager.Instance.getActiveSkillLockedText();
		}
		if (this.lblCharaName != null)
		{
			if (text == null)
			{
				this.lblCharaName.text = skillData.charaName;
			}
			else
			{
				this.lblCharaName.text = string.Empty;
			}
		}
		if (this.lblSkillType != null)
		{
			if (MapBtlFooter.Instance.IsSugoroku)
			{
				this.lblSkillType.text = "すごろくスキル";
				this.lblSkillType.gradientBottom = MapBtlPopupSkillInfo.SKILL_TYPE_COLOR[0];
				this.lblSkillType.gradientTop = MapBtlPopupSkillInfo.SKILL_TYPE_COLOR[1];
				this.lblSkillType.color = MapBtlPopupSkillInfo.SKILL_TYPE_COLOR[2];
			}
			else
			{
				this.lblSkillType.text = "バトルスキル";
				this.lblSkillType.gradientBottom = MapBtlPopupSkillInfo.SKILL_TYPE_COLOR[3];
				this.lblSkillType.gradientTop = MapBtlPopupSkillInfo.SKILL_TYPE_COLOR[4];
				this.lblSkillType.color = MapBtlPopupSkillInfo.SKILL_TYPE_COLOR[5];
			}
		}
		if (this.lblSkillName != null)
		{
			if (text == null)
			{
				this.lblSkillName.text = skillData.skillName;
			}
			else
			{
				this.lblSkillName.text = string.Empty;
			}
		}
		if (this.lblSkillEffect != null)
		{
			if (text == null)
			{
				this.lblSkillEffect.pivot = UIWidget.Pivot.Left;
				this.lblSkillEffect.gameObject.transform.localPosition = this.lblEffectDefPosition;
				this.lblSkillEffect.text = skillData.skillEffect;
			}
			else
			{
				this.lblSkillEffect.pivot = UIWidget.Pivot.Center;
				this.lblSkillEffect.gameObject.transform.localPosition = Vector3.zero;
				this.lblSkillEffect.text = text;
			}
		}
		if (this.lblSkillTurn != null)
		{
			// A positive count shows the number with its child label; zero or less shows the ready
			// constant and hides the child.
			bool flag = nowTurn > 0;
			if (flag)
			{
				this.lblSkillTurn.text = nowTurn.ToString();
			}
			else
			{
				this.lblSkillTurn.text = "発動可";
			}
			if (this.lblSkillTurnText != null)
			{
				this.lblSkillTurnText.SetActive(flag);
			}
		}
		return true;
	}
}
