using UnityEngine;
using System.Collections.Generic;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Growing{
	/// <summary>
	/// Growing effect (the 2D part of the growing result). Play runs: init (the material icons are
	/// made and rise one after another), icon_in (until every icon rests in idol), icon_move (the
	/// icons fly into the base card one by one, each flashing the 3D character), result_in (the
	/// level and the gains fade in), then end. Before Play it rests in idol. A touch before end
	/// sets IsSkip, which GrowingManager takes as leaving the effect.
	/// </summary>
	public class GrowingEffect : MonoBehaviour {

	public struct CARD_INFO {
		public int	Id;																// card id
	}

	public const string	PHASE_IDOL					= "idol";				// before Play
	public const string	PHASE_INIT					= "init";				// initialize
	public const string	PHASE_ICON_IN				= "icon_in";			// icon in
	public const string	PHASE_ICON_MOVE				= "icon_move";			// icon move
	public const string	PHASE_RESULT_IN_INIT		= "result_in_init";		// result in initialize
	public const string	PHASE_RESULT_IN				= "result_in";			// result in
	public const string	PHASE_END					= "end";				// end

	const float			ICON_DELAY					= 0.1f;					// icon rise stagger
	const float			ICON_MOVE_INTERVAL			= 0.15f;				// icon move interval
	const float			ICON_SPACE					= 110f;					// icon x spacing
	const float			ICON_BASE_Y					= -300f;				// icon row y
	const float			RESULT_IN_TIME				= 0.5f;					// result fade in time

	GameObject			go3DEffect;											// 3d effect instance
	UILabel				cLevel;												// level label
	UILabel				cExp;												// exp label
	UILabel				cBoost;												// boost label

	List<CARD_INFO>		materialList	= new List<CARD_INFO>();
	List<MaterialIcon>	icons			= new List<MaterialIcon>();
	string				phase;												// effect phase
	float				waitTime;											// wait time
	int					nowIcon;											// next icon to move

	public bool			IsSkip { get; private set; }						// skip flag

		void Awake () {
				cLevel		= transform.Find("Level Label").GetComponent<UILabel>();
				cExp		= transform.Find("Exp Label").GetComponent<UILabel>();
				cBoost		= transform.Find("Boost Label").GetComponent<UILabel>();
				cLevel.gameObject.SetActive(false);
				cExp.gameObject.SetActive(false);
				cBoost.gameObject.SetActive(false);
				phase		= PHASE_IDOL;
				}

		void Update () {
				// Any touch before the end skips the rest of the effect.
				if(phase != PHASE_END && Input.GetMouseButtonDown(0)){
						IsSkip		= true;
						}
				ProcPhase();
				}

		// Create instance: the effect object with its labels, under the UI Root when there is one.
		public static GrowingEffect createInstance(){
				GameObject go	= new GameObject("GrowingEffect");
				GameObject root	= GameObject.Find("UI Root");
				if(root != null){
						go.transform.parent		= root.transform;
						}
				go.transform.localScale		= new Vector3(1f, 1f, 1f);
				AddLabel(go, "Level Label", 200f);
				AddLabel(go, "Exp Label", 140f);
				AddLabel(go, "Boost Label", 80f);
				return go.AddComponent<GrowingEffect>();
				}

		static void AddLabel(GameObject parent, string name, float y){
				GameObject label	= new GameObject(name);
				label.transform.parent			= parent.transform;
				label.transform.localPosition	= new Vector3(0f, y, 0f);
				label.AddComponent<UILabel>();
				}

		// Set 3d effect: the icons flash its character when they reach the card.
		public void Set3DEffect(GameObject effect){
				this.go3DEffect		= effect;
				}

		// Set base info: the level before and after, and the gains shown at the end.
		public void SetBaseInfo(UserCardTableEntity baseCard, uint growLevel, int addExp, long boostHp, long boostAtk, long boostSameSync){
				cLevel.text		= "Lv" + baseCard.Level + " → Lv" + growLevel;
				cExp.text		= "EXP +" + addExp;
				cBoost.text		= "HP +" + boostHp + "  攻撃力 +" + boostAtk + "  限界突破 +" + boostSameSync;
				}

		// Set material info
		public void SetMaterialInfo(List<CARD_INFO> info){
				materialList	= info;
				}

		// Play
		public void Play(){
				waitTime		= 0f;
				phase			= PHASE_INIT;
				}

		// Get phase
		public string GetPhase(){
				return phase;
				}

		// True when every icon is in the given phase.
		bool IsIconsIn(string iconPhase){
				foreach(MaterialIcon icon in icons){
						if(icon.GetPhase() != iconPhase){
								return false;
								}
						}
				return true;
				}

		void ProcPhase(){
				if(phase == PHASE_INIT){
						// The icons stand in a row centred under the card; a missing prefab gives no icon.
						icons.Clear();
						for(int count=0; count<materialList.Count; count++){
								MaterialIcon icon	= MaterialIcon.createInstance(this.gameObject);
								if(icon == null){
										continue;
										}
								icon.transform.localPosition	= new Vector3(ICON_SPACE * (count - (materialList.Count - 1) * 0.5f), ICON_BASE_Y, 0f);
								icon.Set3DEffect(go3DEffect);
								icon.SetMaterialInfo(materialList[count].Id, ICON_DELAY * count);
								icon.Play();
								icons.Add(icon);
								}
						phase			= PHASE_ICON_IN;

				}else if(phase == PHASE_ICON_IN){
						// Play puts an icon in init; it rests in idol once it has risen.
						if(IsIconsIn(MaterialIcon.PHASE_IDOL)){
								nowIcon			= 0;
								waitTime		= ICON_MOVE_INTERVAL;
								phase			= PHASE_ICON_MOVE;
								}

				}else if(phase == PHASE_ICON_MOVE){
						waitTime		+= Time.deltaTime;
						if(nowIcon < icons.Count){
								if(ICON_MOVE_INTERVAL <= waitTime){
										icons[nowIcon].SetPhase(MaterialIcon.PHASE_ICON_MOVE_INIT);
										nowIcon++;
										waitTime		= 0f;
										}
						}else if(IsIconsIn(MaterialIcon.PHASE_END)){
								phase			= PHASE_RESULT_IN_INIT;
								}

				}else if(phase == PHASE_RESULT_IN_INIT){
						cLevel.gameObject.SetActive(true);
						cExp.gameObject.SetActive(true);
						cBoost.gameObject.SetActive(true);
						SetResultAlpha(0f);
						waitTime		= 0f;
						phase			= PHASE_RESULT_IN;

				}else if(phase == PHASE_RESULT_IN){
						waitTime		+= Time.deltaTime;
						SetResultAlpha(Mathf.Min(1f, waitTime / RESULT_IN_TIME));
						if(RESULT_IN_TIME <= waitTime){
								phase			= PHASE_END;
								}
						}
				}

		void SetResultAlpha(float alpha){
				cLevel.alpha	= alpha;
				cExp.alpha		= alpha;
				cBoost.alpha	= alpha;
				}
		}
}
