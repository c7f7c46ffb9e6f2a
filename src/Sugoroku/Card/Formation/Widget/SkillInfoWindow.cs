/*
 * Skill info window that is shown and hidden by moving it rather than deactivating it: Open puts
 * it at the local origin, and Close moves it 700 units to the right. SetSkillType shows either the
 * Parallel or the Combo child and hides the other. SetSkillDetail writes the text into
 * DetailScroll/Label.
 */
using UnityEngine;


namespace Sugoroku.Card.Formation.Widget
{
    public class SkillInfoWindow : MonoBehaviour
    {
        public enum SKILL_TYPE
        {
            PARALLEL,
            COMBO
        };

        private SKILL_TYPE skillType;
        // Use this for initialization
        void Awake()
        {
            // Closing in Awake means the window starts moved aside, before any Start can open it.
            this.Close();
        }
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
        public void Open()
        {
            this.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        }

        public void Close()
        {
            this.gameObject.transform.localPosition = new Vector3(700.0f, 0.0f, 0.0f);
        }

        public void SetSkillType(SKILL_TYPE type)
        {
            skillType = type;
            // For either enum value, exactly one of the Parallel and Combo children is left
            // active.
            if (type == SKILL_TYPE.PARALLEL)
            {
                this.gameObject.transform.Find("Parallel").gameObject.SetActive(true);
                this.gameObject.transform.Find("Combo").gameObject.SetActive(false);
            }
            else if (type == SKILL_TYPE.COMBO)
            {
                this.gameObject.transform.Find("Parallel").gameObject.SetActive(false);
                this.gameObject.transform.Find("Combo").gameObject.SetActive(true);
            }
        }
        public void SetSkillDetail(string value)
        {
            UILabel detail = this.gameObject.transform.Find("DetailScroll/Label").GetComponent<UILabel>();
            detail.text = value;
        }

        /// <summary>
        /// Only moves the window aside; the type and detail text stay as they were set.
        /// </summary>
        public void OnCloseButtonClicked()
        {
            this.Close();
        }

}


}
