/*
 * Handles a click on the attribute tab: the switch panel marks the attribute button as selected,
 * and the information panel switches to the attribute page.
 */
using UnityEngine;

namespace Sugoroku.Card.Detail.Widget
{
    public class AttributeButton : MonoBehaviour
    {
        public AttributeButton()
        {
        }

        void Start()
        {
        }
    
        void Update()
        {
        }

        void OnClick()
        {
            Debug.Log("Clicked --> " + gameObject.name);
            // Both panels are found by their full scene path on every click.
            SwitchPanel switchPanel = GameObject.Find("Card Detail Panel/Detail Panel/Switch Panel").GetComponent<SwitchPanel>();
            switchPanel.EnableAttributeButton();
            InformationPanel informationPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel").GetComponent<InformationPanel>();
            informationPanel.SwitchAttribute();
        }
    }
}
