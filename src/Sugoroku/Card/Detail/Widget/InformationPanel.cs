/*
 * Holds the attribute, skill and description sub-panel objects and shows exactly one at a time.
 * SetPanelObject must be called before any Switch method, because each Switch uses the stored
 * references. Each Switch deactivates the other two panels before activating the chosen one.
 */
using UnityEngine;
namespace Sugoroku.Card.Detail.Widget {
	public class InformationPanel : MonoBehaviour
	{
		private GameObject attributePanelObject;
        private GameObject skillPanelObject;
        private GameObject descriptionPanelObject;

        // Use this for initialization
		void Start () {}
		// Update is called once per frame
		void Update () {}

        /// <summary>
        /// Stores the three references as given; later Switch calls act on these same objects.
        /// </summary>
        public void SetPanelObject(GameObject attributePanelObject, GameObject skillPanelObject, GameObject descriptionPanelObject)
        {
            this.attributePanelObject   = attributePanelObject;
            this.skillPanelObject       = skillPanelObject;
            this.descriptionPanelObject = descriptionPanelObject;
        }
		public void SwitchAttribute()
		{
            this.skillPanelObject.SetActive(false);
            this.descriptionPanelObject.SetActive(false);
            this.attributePanelObject.SetActive(true);
        }
		public void SwitchSkill()
		{
            this.attributePanelObject.SetActive(false);
            this.descriptionPanelObject.SetActive(false);
            this.skillPanelObject.SetActive(true);
        }
		public void SwitchDescription()
		{
            this.attributePanelObject.SetActive(false);
            this.skillPanelObject.SetActive(false);
            this.descriptionPanelObject.SetActive(true);
        }
	}
}
