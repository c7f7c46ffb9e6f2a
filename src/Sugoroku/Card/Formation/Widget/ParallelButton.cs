/*
 * Fills the Parallel panel of the skill info window with the deck's parallel formation skills, and
 * turns the button's view on or off depending on whether the deck has any. SetFormationSkill loads
 * the deck into pskl, writes the named skills into consecutive FormationSkillView slots, then
 * picks the view state. Start runs it for the main deck without a fade. A click opens the
 * SkillInfoWindow in PARALLEL mode.
 */
using System.Collections.Generic;
using UnityEngine;
using Sugoroku;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Formation.Widget
{
/// <summary>
/// 並列ボタン.
/// </summary>
public class ParallelButton : ButtonFade
{
    /// <summary>
    /// 並列発動タイトル＋エフェクト
    /// </summary>
    FormationSkillView skillView;
    /// <summary>
    /// One instance is reused for every deck; SetSkill replaces its content before each read.
    /// </summary>
    PositionSFormation pskl = new PositionSFormation();
    private string effecttext = string.Empty;

    /* Use this for initialization */
    void Start()
    {
        CardFormationContext context = SingletonMonoBehaviour<CardFormationContext>.Instance;
        this.skillView = GameObject.Find("SkillInfoWindow/Parallel/Skills").GetComponent<FormationSkillView>();
        // Start passes true to skip the fade. The one-argument overload passes false, so later
        // deck changes fade.
        this.SetFormationSkill (context.MainDeckId, true);
    }

    /* Update is called once per frame */
    protected override void Update()
    {
		// Keeps ButtonFade's per-frame work running; this override only adds the tutorial check.
		base.Update();
        UIButton button = this.gameObject.GetComponent<UIButton>();

        // The third tutorial opens once, on the first frame the button is enabled. If Card Adv
        // Controller is not found, the flag stays false and the check repeats on later frames.
        if(CardApplicationController.isPlayedCardFormationAdv3 == false
            && button.isEnabled == true)
        {
            var obj       = GameObject.Find("Card Adv Controller");
            if(obj != null){
              CardAdvController cardAdvController = obj.GetComponent<CardAdvController>();
              cardAdvController.OpenCardFormationAdv3();

              CardApplicationController.isPlayedCardFormationAdv3 = true;
              AppSave appsave = SingletonMonoBehaviour<AppSave>.Instance;
              BitFlag.Set(ref appsave.appsave.TipsViewFlg, 69);
              appsave.Write();
            }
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
    /// 編成スキルを設定します。
    /// </summary>
    /// <param name="deckId">Deck identifier.</param>
	public void SetFormationSkill(sbyte deckId)
	{
        this.SetFormationSkill(deckId,false);

	}
    public void SetFormationSkill(sbyte deckId,bool fNoFade){

      effecttext = string.Empty;

      CardFormationContext context = SingletonMonoBehaviour<CardFormationContext>.Instance;
      DeckTableEntity entity = context.GetDeck(deckId);
      pskl.SetSkill(entity);

      List<PotisionSkill> st = new List<PotisionSkill>();
      st = this.pskl.GetParallelDrawContents();

      int nu=0;
      // Entries with an empty Name are skipped, and nu counts only the shown ones, so the slots
      // stay packed. For entries A, empty, B: A goes to slot 0, B to slot 1, and nu ends at 2.
      for(int index=0; index < st.Count; index++){
        if (st[index].Name == string.Empty)
        {
            continue;
        }
        if(effecttext != string.Empty){
          effecttext += System.Environment.NewLine;
        }
        this.skillView.setFormationSkillData(nu,st[index].Name,"発動メンバーのHP" + st[index].Val + "%UP" );
        nu += 1;
      }



      UIButton button = this.gameObject.GetComponent<UIButton>();
      // With no named skill the view is set off, otherwise on; fNoFade is passed straight through
      // to setView.
      if(nu < 1){
          this.setView(false,fNoFade);
      }else{
          this.setView(true,fNoFade);
      }

    }

    /// <summary>
    /// 確認パネルを表示します。
    /// </summary>
    public void ShowConfirmationPanel()
    {

        // Switches the shared window to its Parallel panel, sets the detail text from effecttext,
        // then moves the window into place.
        SkillInfoWindow window = GameObject.Find("SkillInfoWindow").GetComponent<SkillInfoWindow>();
        window.SetSkillType(SkillInfoWindow.SKILL_TYPE.PARALLEL);
        window.SetSkillDetail(effecttext);
        window.Open();
    }
}
}
