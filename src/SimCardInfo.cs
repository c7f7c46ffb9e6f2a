/*
 * Base for one simulator card slot. Awake wires the slot's ID and level input fields to submit
 * handlers and reads the slot index from the object name. The handlers parse the field text and
 * then call setCardId or setCardLv. Subclasses validate ids and supply updateCardSprite.
 */
using UnityEngine;
using System;
using Sugoroku.Card;
using Sugoroku.Api.Db.User;

public abstract class SimCardInfo : MonoBehaviour
{
	#region Fields

	protected UIInput inputId;
	protected UIInput inputLv;

	protected int cardId;
	protected uint cardLv;
	protected uint maxLv;

	/// <summary>
	/// Shared by all subclasses and filled in by the enemy side's initialize; it is shown when no
	/// enemy data matches an id.
	/// </summary>
	protected static Sprite sprCardQ = null;

	#endregion Fields

	#region Properties

	public int cardIndex { get; private set; }

	#endregion Properties

	#region Methods

	protected void Awake()
	{
		Transform targetTransform = null;

		#region ID入力

		targetTransform = this.gameObject.transform.FindChild("lblID");
		if (targetTransform != null)
		{
			inputId = targetTransform.gameObject.GetComponentInChildren<UIInput>();
			if (inputId != null)
			{
				// The handler is bound by method name, so renaming onSubmitId or onSubmitLv would
				// unbind it.
				inputId.onSubmit.Add(new EventDelegate(this, "onSubmitId"));
			}
		}

		#endregion ID入力

		targetTransform = null;

		#region LV入力

		targetTransform = this.gameObject.transform.FindChild("lblLv");
		if (targetTransform != null)
		{
			inputLv = targetTransform.gameObject.GetComponentInChildren<UIInput>();
			if (inputLv != null)
			{
				inputLv.onSubmit.Add(new EventDelegate(this, "onSubmitLv"));
			}
		}

		#endregion LV入力


		#region 初期化

		initializeList();

		#endregion 初期化

		// The object name must be an integer; it keys the sprite maps and sets the slot's place in
		// party lists.
		cardIndex = Convert.ToInt32(this.gameObject.name);
	}

	protected void initializeList()
	{
		if (inputId != null)
		{
			inputId.value = string.Empty;
		}

		if (inputLv != null)
		{
			inputLv.value = string.Empty;
		}

		cardId = 0;
		maxLv = 0;
	}

	#endregion Methods

	#region Events

	protected void onSubmitId()
	{
		if (inputId == null) { return; }


		string cardIdStr = inputId.value;

		// 変な値が入っていたら0にする
		if (string.IsNullOrEmpty(cardIdStr)) { cardIdStr = "0"; }

		// An empty field arrives here as "0", and the base setCardId accepts and stores id 0; this
		// local hides the cardId field.
		int cardId = Convert.ToInt32(cardIdStr);
		//なにかおかしいか？
		if (cardId < 0) { return; }

		//セット
		setCardId(cardId);
	}

	protected void onSubmitLv()
	{
		if (inputLv == null) { return; }

		string cardLvStr = inputLv.value;
		if (string.IsNullOrEmpty(cardLvStr)) { cardLvStr = "1"; }

		uint cardLv = Convert.ToUInt32(cardLvStr);
		//なにかおかしいか？
		if (cardLv <= 0) { return; }

		setCardLv(cardLv);
	}

	protected virtual void setCardId(int _id)
	{
		if (_id < 0) { return; }

		if (inputId == null) { return; }


		inputId.value = _id.ToString();	// セット
		cardId = _id;	// 値記憶
		updateCardSprite(_id);	// スプライト更新
	}
	public virtual int getCardId() { return cardId; }

	protected void setCardLv(string lv)
	{
		if (string.IsNullOrEmpty(lv)) { setCardLv(1); }
		else { setCardLv(Convert.ToUInt32(lv)); }
	}

	protected void setCardLv(uint lv)
	{
		if (lv == 0) { return; }

		// While maxLv is still 0 from initializeList, any level clamps to 0 and then becomes 1;
		// with maxLv at 50, level 80 becomes 50.
		if (inputLv == null) { return; }


		// 上限越えてるか？
		if (lv > maxLv) { lv = maxLv; }
		// 下限は一応超えないだろうけど
		if (lv <= 0) { lv = 1; }

		inputLv.value = lv.ToString();	// セット
		cardLv = lv;	// 値記憶
	}
	public uint getCardLv() { return cardLv; }

	protected abstract void updateCardSprite(int cid);

	#endregion Events
}
