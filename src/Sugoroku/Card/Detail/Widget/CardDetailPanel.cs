/*
 * A single card detail popup, created on demand from a prefab under the UI root and reached
 * through Instance. Start layers the panels by depth, connects the switch buttons and information
 * pages, and opens the skill page, or the description page when the prefab has no switch panel. A
 * caller coming from the card book passes the card to SetCardDetail before Start runs, and Start
 * then fills every label and sprite from that master card. Clicking the panel hides or shows the
 * detail, rarity sprite and button areas together.
 */
using UnityEngine;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.Master;

namespace Sugoroku.Card.Detail.Widget
{
    public class CardDetailPanel : MonoBehaviour
    {
        private CardMasterListJSONEntity detailCard;
        /// <summary>
        /// Set only by SetCardDetail; tells Start to fill in the detail from detailCard.
        /// </summary>
        private bool fromCardBook;
        private GameObject detailPanelObject;
        private GameObject elementRarity2DSpriteObject;
        private GameObject buttonPanelObject;

        public CardDetailPanel()
        {
        }
    
        //--------------------------------
        //Singleton Method Start
        private static CardDetailPanel instance = null;
        /// <summary>
        /// Every read goes through createInstance, so merely reading Instance creates the panel if
        /// none exists; use IsExist to check without creating one.
        /// </summary>
        public static CardDetailPanel Instance
        {
            get
            {
                return createInstance();
            }
        }

        public static bool IsExist
        {
            get
            {
                return instance != null;
            }
        }
        
        /// <summary>
        /// Loads the prefab, instantiates it and takes its CardDetailPanel component as the
        /// singleton; later calls return that same component.
        /// </summary>
        private static CardDetailPanel createInstance()
        {
            Log.i("***** CardDetailPanel createInstance()");
            if (instance == null)
            {
                Log.i("***** CardDetailPanel --- instance null, create");
                GameObject obj = (GameObject)Instantiate(Resources.Load("prefab/Card/Card Detail Panel"));
                if (obj != null)
                {
                    // Instantiate adds a "(Clone)" suffix to the name. The rename makes the "Card
                    // Detail Panel/..." paths used in Start and by the child widgets resolve.
                    obj.name = "Card Detail Panel";
                    // Setting parent keeps the world transform, so scale and position are reset
                    // afterwards to unit scale at the UI root's origin.
                    obj.transform.parent = GameObject.Find("UI Root").transform;
                    obj.transform.localScale = new Vector3(1f, 1f, 1f);
                    obj.transform.localPosition = new Vector3(0f, 0f, 0f);
                    instance = obj.GetComponent<CardDetailPanel>();
                }
            }
            return instance;
        }

        void Start()
        {
            Log.i("***** CardDetailPanel Start()");

            // GameObject.Find sees only active objects, so these three must be active when Start
            // runs; OnClick dereferences them later.
            detailPanelObject = GameObject.Find("Card Detail Panel/Detail Panel");
            elementRarity2DSpriteObject = GameObject.Find("Card Detail Panel/Element Rarity 2D Sprite");
            buttonPanelObject = GameObject.Find("Card Detail Panel/Button Panel");

            UIPanel panel = this.gameObject.GetComponent<UIPanel>();
            // Depths climb from the root (255) to the detail panel (256) to the switch and
            // information panels (257). The attribute page's BringToFront then lifts its own
            // panels to 32768 and above.
            panel.depth = 255;

			UIPanel detailPanel = GameObject.Find("Card Detail Panel/Detail Panel").GetComponent<UIPanel>();
			detailPanel.depth = 256;

			// スキル無の場合は、切り替えパネル、各種アイコン、ボタンは表示しない
			GameObject switchPanelObject = GameObject.Find("Card Detail Panel/Detail Panel/Switch Panel");
			if (switchPanelObject != null)
			{
				UIPanel switchPanel = switchPanelObject.GetComponent<UIPanel>();
				switchPanel.depth = 257;
			}

			UIPanel informationPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel").GetComponent<UIPanel>();
            informationPanel.depth = 257;

			DescriptionPanel descriptionPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Description Panel").GetComponent<DescriptionPanel>();
			descriptionPanel.BringToFront();

			SkillPanel skillPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Skill Panel").GetComponent<SkillPanel>();
            skillPanel.BringToFront();

            AttributePanel attributePanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Attribute Panel").GetComponent<AttributePanel>();
            attributePanel.BringToFront();

			// スキルボタンの有無
			if (switchPanelObject != null)
			{
				UIButton attributeButton = GameObject.Find("Card Detail Panel/Detail Panel/Switch Panel/Attribute Button").GetComponent<UIButton>();
				UIButton skillButton = GameObject.Find("Card Detail Panel/Detail Panel/Switch Panel/Skill Button").GetComponent<UIButton>();
				UIButton descriptionButton = GameObject.Find("Card Detail Panel/Detail Panel/Switch Panel/Description Button").GetComponent<UIButton>();

				SwitchPanel switchPanel = GameObject.Find("Card Detail Panel/Detail Panel/Switch Panel").GetComponent<SwitchPanel>();
				// SwitchPanel receives the three tab buttons. This and the tab selection below run
				// only when the prefab contains a switch panel.
				switchPanel.SetButton(attributeButton, skillButton, descriptionButton);
			}

			InformationPanel informationPanelObject = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel").GetComponent<InformationPanel>();
			// The pages are handed over before SwitchSkill or SwitchDescription is called on the
			// same object.
			informationPanelObject.SetPanelObject(attributePanel.gameObject, skillPanel.gameObject, descriptionPanel.gameObject);

			// スキルボタンの有無
			if (switchPanelObject != null)
			{
				SwitchPanel switchPanel = GameObject.Find("Card Detail Panel/Detail Panel/Switch Panel").GetComponent<SwitchPanel>();
				switchPanel.EnableSkillButton();

				informationPanelObject.SwitchSkill();
			}
			else
			{
				informationPanelObject.SwitchDescription();
			}

			UIPanel buttonPanel = GameObject.Find("Card Detail Panel/Button Panel").GetComponent<UIPanel>();
			// 32767 matches the depth AttributePanel.PushToBack gives the attribute page.
			buttonPanel.depth = 32767;

			// カード図鑑からの遷移の場合は詳細表示を行う
			if (fromCardBook)
			{
				// Start runs once, so SetCardDetail must be called before it, for example right
				// after Instance creates the panel in the same frame. A later call stores the
				// card, but nothing displays it.
				UpdateCardDetail();
			}
        }
    
        void Update()
        {
        }

		void OnDestroy()
		{
			if (instance == null)
			{
				instance = null;
			}
		}

		/// <summary>
		/// Called by the UI event system. The detail panel's active state alone decides the branch,
		/// so the three objects are always switched as a group.
		/// </summary>
		void OnClick()
		{
			if (detailPanelObject.activeSelf)
			{
				detailPanelObject.SetActive(false);
				elementRarity2DSpriteObject.SetActive(false);
				buttonPanelObject.SetActive(false);
			}
			else
			{
				detailPanelObject.SetActive(true);
				elementRarity2DSpriteObject.SetActive(true);
				buttonPanelObject.SetActive(true);
			}
		}

		/// <summary>
		/// Only stores the card and sets the flag; the labels are filled by Start.
		/// </summary>
		public void SetCardDetail(CardMasterListJSONEntity cardData)
		{
			detailCard = cardData;
			fromCardBook = true;
		}
		
		/// <summary>
		/// カード詳細情報をセットする
		/// </summary>
		private void UpdateCardDetail()
		{
			//キャラクター
			Character2DSprite character2DSprite = gameObject.transform.Find("Character 2D Sprite").GetComponent<Character2DSprite>();
			// transform.Find searches by path relative to this object and, unlike GameObject.Find,
			// also finds inactive children. Every widget below receives the same stored card, cast
			// to MasterCardTableEntity.
			character2DSprite.SetCharacter((MasterCardTableEntity)detailCard);
			
			//属性レアリティ
			ElementRarity2DSprite elementRarity2DSprite = gameObject.transform.Find("Element Rarity 2D Sprite").GetComponent<ElementRarity2DSprite>();
			elementRarity2DSprite.SetElementRarity((MasterCardTableEntity)detailCard);
			
			//カードネーム
			NameLabel nameLabel = gameObject.transform.Find("Detail Panel/Name Label").GetComponent<NameLabel>();
			nameLabel.SetName((MasterCardTableEntity)detailCard);
			
			//レベル（最大）
			MaxLevelLabel maxLevelLabel = gameObject.transform.Find("Detail Panel/Information Panel/Attribute Panel/Level Panel/Max Label").GetComponent<MaxLevelLabel>();
			// Level, experience and the other attribute values all come from the master card on
			// this path, as no user card is involved.
			maxLevelLabel.SetMaxLevel((MasterCardTableEntity)detailCard);
			
			//レベル
			CurrentLevelLabel currentLevelLabel = gameObject.transform.Find("Detail Panel/Information Panel/Attribute Panel/Level Panel/Current Label").GetComponent<CurrentLevelLabel>();
			currentLevelLabel.SetCurrentLevel((MasterCardTableEntity)detailCard);
			
			//ステータス値（HP）
			HpLabel hpLabel = gameObject.transform.Find("Detail Panel/Information Panel/Attribute Panel/Hp Panel/Value Label").GetComponent<HpLabel>();
			hpLabel.SetHp((MasterCardTableEntity)detailCard);
			
			//スキル消費ゲージ値（COST）
			CostLabel costLabel = gameObject.transform.Find("Detail Panel/Information Panel/Attribute Panel/Cost Panel/Value Label").GetComponent<CostLabel>();
			costLabel.SetCost((MasterCardTableEntity)detailCard);
			
			//レベル関連（次のレベルまで）
			NecessaryExpLabel necessaryExpLabel = gameObject.transform.Find("Detail Panel/Information Panel/Attribute Panel/Exp Panel/Necessary Label").GetComponent<NecessaryExpLabel>();
			necessaryExpLabel.SetNecessaryExp((MasterCardTableEntity)detailCard);
			
			//レベル関連（経験値）
			CurrentExpLabel currentExpLabel = gameObject.transform.Find("Detail Panel/Information Panel/Attribute Panel/Exp Panel/Current Label").GetComponent<CurrentExpLabel>();
			currentExpLabel.SetCurrentExp((MasterCardTableEntity)detailCard);
			
			//ステータス値（ATK）
			AttackLabel attackLabel = gameObject.transform.Find("Detail Panel/Information Panel/Attribute Panel/Attack Panel/Value Label").GetComponent<AttackLabel>();
			attackLabel.SetAttack((MasterCardTableEntity)detailCard);
			
			//登場作品ラベル
			WorldLabel worldLabel = gameObject.transform.Find("Detail Panel/Information Panel/Attribute Panel/World Panel/Value Label").GetComponent<WorldLabel>();
			worldLabel.SetWorld((MasterCardTableEntity)detailCard);
			
			//カード説明
			DescriptionLabel descriptionLabel = gameObject.transform.Find("Detail Panel/Information Panel/Description Panel/Value Label").GetComponent<DescriptionLabel>();
			descriptionLabel.SetDescription((MasterCardTableEntity)detailCard);
		}
    }
}
