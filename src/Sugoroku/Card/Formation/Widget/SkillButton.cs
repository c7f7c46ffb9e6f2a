/*
 * Builds a text list of the deck's combo and parallel formation skills and enables the button only
 * when the list has any entry. On click, it shows that text in the shared confirmation panel under
 * the 配置スキル caption, with an OK caption on the positive button.
 */
using System.Collections.Generic;
using UnityEngine;
using Sugoroku;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Formation.Widget
{
/// <summary>
/// スキルボタン.
/// </summary>
public class SkillButton : MonoBehaviour
{
    /// <summary>
    /// 配置スキルタイトル＋エフェクト
    /// </summary>
    PositionSFormation pskl = new PositionSFormation();
    /// <summary>
    /// Rebuilt on every SetFormationSkill call and read by ShowConfirmationPanel.
    /// </summary>
    private string effecttext = string.Empty;

    /* Use this for initialization */
    void Start()
    {
        CardFormationContext context = SingletonMonoBehaviour<CardFormationContext>.Instance;
        // Start fills the text for the main deck only; a different deck needs another
        // SetFormationSkill call.
        SetFormationSkill(context.MainDeckId);
    }

    /* Update is called once per frame */
    void Update()
    {
    }

    /// <summary>
    /// 編成スキルを設定します。
    /// </summary>
    /// <param name="deckId">Deck identifier.</param>
    public void SetFormationSkill(sbyte deckId)
	{
        effecttext = string.Empty;

	    CardFormationContext context = SingletonMonoBehaviour<CardFormationContext>.Instance;
		DeckTableEntity entity = context.GetDeck(deckId);
		pskl.SetSkill(entity);

		List<PotisionSkill> st = new List<PotisionSkill>();
		st = this.pskl.GetComboDrawContents();
        // Combo lines come first, each built as name, 攻撃力, value and %UP; entries with an empty
        // Name add nothing.
        for(int index=0; index < st.Count; index++){
            if (st[index].Name == string.Empty)
            {
                continue;
            }
            // Newlines go only between entries, so the text has no leading or trailing break.
            // Combo X at 10 and parallel Y at 5 give two lines: X 攻撃力10%UP and Y HP5%UP.
            if(effecttext != string.Empty){
                effecttext += System.Environment.NewLine;
            }
            effecttext += st[index].Name + " 攻撃力" + st[index].Val + "%UP";
        }
        st = this.pskl.GetParallelDrawContents();
        for(int index=0; index < st.Count; index++){
            if (st[index].Name == string.Empty)
            {
                continue;
            }
            if(effecttext != string.Empty){
                effecttext += System.Environment.NewLine;
            }
            effecttext += st[index].Name + " HP" + st[index].Val + "%UP";
        }

        UIButton button = this.gameObject.GetComponent<UIButton>();
        // A deck with no named skill leaves effecttext empty, so the button is disabled.
        if(effecttext == string.Empty){
            button.isEnabled = false;
        }else{
            button.isEnabled = true;
        }

	}

    /// <summary>
    /// クリック時.
    /// </summary>
    void OnClick()
    {
        Debug.Log("Clicked --> " + this.gameObject.name);
        ShowConfirmationPanel();
    }

    /// <summary>
    /// 確認パネルを表示します。
    /// </summary>
    public void ShowConfirmationPanel()
    {
        CardConfirmationViewHelper helper = GameObject.Find("Card Confirmation View Helper").GetComponent<CardConfirmationViewHelper>();
        helper.AppearConfirmationPanel();

        UILabel captionLabel = GameObject.Find("Confirmation Panel/Caption Label").GetComponent<UILabel>();
        captionLabel.text = "配置スキル";

        UIPanel noticePanel = GameObject.Find("Notice Panel").GetComponent<UIPanel>();
        // Depth 255 draws the notice panel above other panels.
        noticePanel.depth = 255;

        UILabel noticeLabel = GameObject.Find("Notice Label").GetComponent<UILabel>();
        noticeLabel.text = effecttext;

        UILabel positiveLabel = GameObject.Find("Positive Button/Caption Label").GetComponent<UILabel>();
        positiveLabel.text = "OK";

        Confirmation.PositiveButton button = GameObject.Find("Positive Button").GetComponent<Confirmation.PositiveButton>();
        // The PositiveButton component is added only when missing, so opening the panel again does
        // not stack copies.
        if (button == null)
        {
            button = GameObject.Find("Positive Button").AddComponent<Confirmation.PositiveButton>();
        }

        helper.DisappearNegativeButton(GameObject.Find("Confirmation Panel/Negative Button"), GameObject.Find("Confirmation Panel/Positive Button"));
    }
}
}
