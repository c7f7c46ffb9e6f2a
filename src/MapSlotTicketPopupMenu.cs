/*
 * Two-step ticket popup. The select view shows the total stock cards while the ticket entries live
 * in MapSlotTicketManager. Each Wait polls the manager's selection, and when one appears it
 * switches to the confirm view showing the count before and after use. Yes uses the ticket and
 * closes. No returns to the select view and clears the selection. Fade steps are passed on to the
 * ticket list as the panel's alpha so the entries fade with the popup.
 */
using UnityEngine;

[System.Serializable]
public class MapSlotTicketPopupMenu : PopupMenu
{
	#region const定義

	// ボタンid
	private enum BTN_ID : byte {
		Close,
		Yes,
		No,
	};

	#endregion

	#region フィールド変数
	[SerializeField] PopupButton	btnYes;
	[SerializeField] PopupButton	btnNo;

	[SerializeField] GameObject 	viewConfirm;
	[SerializeField] MapSlotTicketList	listSelect;
	[SerializeField] UILabel 		lblBefore;
	[SerializeField] UILabel		lblAfter;

	[SerializeField] PopupButton	btnClose;

	[SerializeField] GameObject 	viewSelect;
	[SerializeField] UILabel		lblSoulValue;

	[SerializeField] GameObject		viewFrame;

	static MapSlotTicketPopupMenu instance = null;
	public static MapSlotTicketPopupMenu Instance { get { return instance; } }

	private enum VIEW_STATUS : byte {
		Select,
		Confirm,
	}

	private VIEW_STATUS status;
	
	#endregion


	#region システム
    /// <summary>
    /// インスタンス作成時処理
    /// </summary>
    void Awake()
    {
		// ２重起動チェック
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;

		if (btnYes != null) {
			btnYes.setButtonId((int)BTN_ID.Yes);
			btnYes.setButtonCallBackEvent("onClickYes", gameObject);
		}
		if (btnNo != null) {
			btnNo.setButtonId((int)BTN_ID.No);
			btnNo.setButtonCallBackEvent("onClickNo", gameObject);
		}
		if (btnClose != null) {
			btnClose.setButtonId((int)BTN_ID.Close);
			btnClose.setButtonCallBackEvent("onClickCloseButton", gameObject);
		}

		if (listSelect != null) {
			listSelect.setActive(false);
		}

		SetPriority(5);

    }

    /// <summary>
    /// 削除時処理
    /// </summary>
    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

	/// <summary>
	/// Every open starts in the select view with the stock-card total refreshed.
	/// </summary>
	protected override void Initialize() {
		status = VIEW_STATUS.Select;
		if (viewSelect != null) {
			viewSelect.SetActive(true);
		}
		if (viewConfirm != null) {
			viewConfirm.SetActive(false);
		}
		if (lblSoulValue != null) {
			lblSoulValue.text = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.StockCard.getNowTotalStockCard().ToString();
		}
	}

	public override bool Fadein() {
		bool isFade = base.Fadein();
		SingletonMonoBehaviour<MapSlotTicketManager>.Instance.fadeList(panel.alpha);
		return isFade;
	}

	public override bool Fadeout() {
		bool isFade = base.Fadeout();
		SingletonMonoBehaviour<MapSlotTicketManager>.Instance.fadeList(panel.alpha);
		return isFade;
	}

	public override bool Wait() {
		// The check runs only in the select state. For example, a ticket held 3 times shows 3
		// before and 2 after.
		if(status == VIEW_STATUS.Select) {
			var select = SingletonMonoBehaviour<MapSlotTicketManager>.Instance.getSelect();
			if (select != null) {
				status = VIEW_STATUS.Confirm;
				if (viewSelect != null) {
					viewSelect.SetActive(false);
				}
				if (viewConfirm != null) {
					viewConfirm.SetActive(true);
				}
				if (lblBefore != null) {
					lblBefore.text = select.tNum.ToString();
				}
				if (lblAfter != null) {
					lblAfter.text = (select.tNum - 1).ToString();
				}
				if (listSelect != null) {
					listSelect.copy(select);
				}
			}
		}
		return base.Wait();
	}

	/// <summary>
	/// Closing destroys the popup, and OnDestroy releases the static instance.
	/// </summary>
	public override void Finish () {
		Destroy (this.gameObject);
	}
	#endregion

	#region コールバック
	void onClickYes() {
		// The selected ticket is applied before the popup starts closing.
		SingletonMonoBehaviour<MapSlotTicketManager>.Instance.useSelectItem();
		close();
	}

	void onClickNo() {
		status = VIEW_STATUS.Select;
		if (viewSelect != null) {
			viewSelect.SetActive(true);
		}
		if (viewConfirm != null) {
			viewConfirm.SetActive(false);
		}
		// Without this clear, the next Wait would find the old selection and jump straight back to
		// the confirm view.
		SingletonMonoBehaviour<MapSlotTicketManager>.Instance.clearSelect();
	}
	#endregion
}
