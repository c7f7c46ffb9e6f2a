/*
 * Shows the bonus rewards gathered in the current run, one value label per reward kind. Awake
 * initializes each assigned label and shifts child widget depths by the priority setting;
 * initValue then writes counts from the save data, skipping unassigned labels. The event-point
 * label and event object depend on whether events are on.
 */
using UnityEngine;

public class MapBtlMainMenuGetItem : MonoBehaviour {

	[SerializeField]
	private MapUIValueLabel		labelExp;
	[SerializeField]
	private MapUIValueLabel		labelMedal;
	[SerializeField]
	private MapUIValueLabel		labelEp;
	[SerializeField]
	private MapUIValueLabel		labelStone;
	[SerializeField]
	private MapUIValueLabel		labelDocLife;
	[SerializeField]
	private MapUIValueLabel		labelDocPower;
	[SerializeField]
	private MapUIValueLabel		labelSoul;
	[SerializeField]
	private MapUIValueLabel		labelTbRed;
	[SerializeField]
	private MapUIValueLabel		labelTbWhite;
	[SerializeField]
	private MapUIValueLabel		labelTbGold;
	[SerializeField]
	private MapUIValueLabel		labelTbBlack;
	[SerializeField]
	private MapUIValueLabel		labelTbRainbow;
	[SerializeField]
	private MapUIValueLabel		labelCcRed;
	[SerializeField]
	private MapUIValueLabel		labelCcWhite;
	[SerializeField]
	private MapUIValueLabel		labelCcGold;
	[SerializeField]
	private MapUIValueLabel		labelCcBlack;
	[SerializeField]
	private MapUIValueLabel		labelCcRainbow;

	[SerializeField]
	private GameObject			eventObject;

	/// <summary>
	/// Target depth offset; initPriority shifts every child widget depth by priority minus
	/// backPriority.
	/// </summary>
	[SerializeField]
	private int priority = 3;

	/// <summary>
	/// The offset the widget depths already carry; with both at 3 nothing moves.
	/// </summary>
	[SerializeField]
	private int backPriority = 3;	//1.10変更前のプライオリティが分からない…計算が恐いので直でコードに記載.....

	void Awake()
	{
		if( labelExp != null )
			labelExp.initialize();
		if( labelMedal != null )
			labelMedal.initialize();
		if( labelEp != null )
			labelEp.initialize();
		if( labelStone != null )
			labelStone.initialize();
		if( labelDocLife != null )
			labelDocLife.initialize();
		if( labelDocPower != null )
			labelDocPower.initialize();
		if( labelSoul != null )
			labelSoul.initialize();
		if( labelTbRed != null )
			labelTbRed.initialize();
		if( labelTbWhite != null )
			labelTbWhite.initialize();
		if( labelTbGold != null )
			labelTbGold.initialize();
		if( labelTbBlack != null )
			labelTbBlack.initialize();
		if( labelTbRainbow != null )
			labelTbRainbow.initialize();
		if( labelCcRed != null )
			labelCcRed.initialize();
		if( labelCcWhite != null )
			labelCcWhite.initialize();
		if( labelCcGold != null )
			labelCcGold.initialize();
		if( labelCcBlack != null )
			labelCcBlack.initialize();
		if( labelCcRainbow != null )
			labelCcRainbow.initialize();

		initPriority();
	}

	/// <summary>
	/// Shows or hides eventObject by eventOn; with eventOn false the event-point label keeps
	/// whatever value it had.
	/// </summary>
	public void initValue( SaveManager.SugorokuData.Data saveData, bool eventOn)
	{
		if( eventObject != null )
			eventObject.SetActive( eventOn );

		if( labelExp != null )
			labelExp.updateValue( saveData.Bonus.Exp );

		if( labelMedal != null )
			labelMedal.updateValue( saveData.Bonus.Medal );

		if( eventOn && labelEp != null )
			labelEp.updateValue( saveData.Bonus.EventPoint );

		if( labelStone != null )
			labelStone.updateValue( saveData.Bonus.Crystal );

		if( labelDocLife != null )
			labelDocLife.updateValue( saveData.Bonus.AncientDocOfLife );

		if( labelDocPower != null )
			labelDocPower.updateValue( saveData.Bonus.AncientDocOfPower );

		if( labelSoul != null )
			labelSoul.updateValue( saveData.Bonus.Soul );

		if( labelTbRed != null )
			labelTbRed.updateValue( saveData.Bonus.BoxRed );

		// The white and black box labels show the silver and platinum box counts.
		if( labelTbWhite != null )
			labelTbWhite.updateValue( saveData.Bonus.BoxSilver );

		if( labelTbGold != null )
			labelTbGold.updateValue( saveData.Bonus.BoxGold );

		if( labelTbBlack != null )
			labelTbBlack.updateValue( saveData.Bonus.BoxPlatinum );

		if( labelTbRainbow != null )
			labelTbRainbow.updateValue( saveData.Bonus.BoxRainbow );

		if( labelCcRed != null )
			labelCcRed.updateValue( saveData.Bonus.CharaRed );

		if( labelCcWhite != null )
			labelCcWhite.updateValue( saveData.Bonus.CharaWhite );

		if( labelCcGold != null )
			labelCcGold.updateValue( saveData.Bonus.CharaGold );
		
		// Unlike the others, this count comes from getBonusCardNum rather than a Bonus field.
		if( labelCcBlack != null )
			labelCcBlack.updateValue( saveData.getBonusCardNum());	//ブラック達のカード取得枚数

		if( labelCcRainbow != null )
			labelCcRainbow.updateValue( saveData.Bonus.CharaRainbow );

	}

	//プライオリティ設定
	private void initPriority()
	{
		// E.g. priority 5 and backPriority 3 raise each child widget depth by 2; backPriority then
		// becomes 5, so a second call changes nothing unless priority changes.
		if(priority != backPriority)
		{
			int changePos = priority - backPriority;

			// GetComponentsInChildren also returns widgets on this object and, without
			// includeInactive, skips inactive ones, so inactive widgets keep their depth.
			UIWidget[] widgets = this.gameObject.GetComponentsInChildren<UIWidget>();
			if (widgets != null) 
			{
				foreach (UIWidget widget in widgets) 
				{
					if (widget == null) continue;
					widget.depth = widget.depth + changePos;
				}
			}

			backPriority = priority;
		}
	}
}
