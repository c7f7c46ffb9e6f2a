/*
 * Raises or lowers the attribute page of the card information area by rewriting the UIPanel depth
 * of its container and of its seven sub-panels (level, cost, beyond max level, HP, attack,
 * experience and world). BringToFront sets the sub-panels two above the container so their widgets
 * draw over it. PushToBack sets everything to a single lower value.
 */
using UnityEngine;

namespace Sugoroku.Card.Detail.Widget
{
    public class AttributePanel : MonoBehaviour
    {
        public AttributePanel()
        {
        }

        void Start()
        {
        }
    
        void Update()
        {
        }

        /// <summary>
        /// With 32768 for the container and 32770 for the children, the page sits above any panel
        /// at 32767, which is the value PushToBack uses and the depth CardDetailPanel gives its
        /// button panel.
        /// </summary>
        public void BringToFront()
        {
            // GameObject.Find returns only active objects, so each panel must be active or
            // GetComponent throws NullReferenceException; the same holds in PushToBack.
            UIPanel panel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Attribute Panel").GetComponent<UIPanel>();
            panel.depth = 32768;
            UIPanel levelPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Attribute Panel/Level Panel").GetComponent<UIPanel>();
            levelPanel.depth = 32770;
            UIPanel costPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Attribute Panel/Cost Panel").GetComponent<UIPanel>();
            costPanel.depth = 32770;
            UIPanel beyondMaxLevelPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Attribute Panel/Beyond Max Level Panel").GetComponent<UIPanel>();
            beyondMaxLevelPanel.depth = 32770;
            UIPanel hpPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Attribute Panel/Hp Panel").GetComponent<UIPanel>();
            hpPanel.depth = 32770;
            UIPanel attackPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Attribute Panel/Attack Panel").GetComponent<UIPanel>();
            attackPanel.depth = 32770;
            UIPanel expPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Attribute Panel/Exp Panel").GetComponent<UIPanel>();
            expPanel.depth = 32770;
            // Any new sub-panel must be added to both methods, or it keeps its old depth when the
            // page moves.
            UIPanel worldPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Attribute Panel/World Panel").GetComponent<UIPanel>();
            worldPanel.depth = 32770;
        }

        /// <summary>
        /// Sets the container and children alike to 32767: one below BringToFront's container value
        /// and three below its child value.
        /// </summary>
        public void PushToBack()
        {
            UIPanel panel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Attribute Panel").GetComponent<UIPanel>();
            panel.depth = 32767;
            UIPanel levelPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Attribute Panel/Level Panel").GetComponent<UIPanel>();
            levelPanel.depth = 32767;
            UIPanel costPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Attribute Panel/Cost Panel").GetComponent<UIPanel>();
            costPanel.depth = 32767;
            UIPanel beyondMaxLevelPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Attribute Panel/Beyond Max Level Panel").GetComponent<UIPanel>();
            beyondMaxLevelPanel.depth = 32767;
            UIPanel hpPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Attribute Panel/Hp Panel").GetComponent<UIPanel>();
            hpPanel.depth = 32767;
            UIPanel attackPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Attribute Panel/Attack Panel").GetComponent<UIPanel>();
            attackPanel.depth = 32767;
            UIPanel expPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Attribute Panel/Exp Panel").GetComponent<UIPanel>();
            expPanel.depth = 32767;
            UIPanel worldPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Attribute Panel/World Panel").GetComponent<UIPanel>();
            worldPanel.depth = 32767;
        }
    }
}
