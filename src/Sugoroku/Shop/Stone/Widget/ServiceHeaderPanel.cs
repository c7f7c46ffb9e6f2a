using UnityEngine;

namespace Sugoroku.Shop.Stone.Widget {
    /// <summary>
    /// ヘッダー対応パネル
    /// </summary>
    public class ServiceHeaderPanel : MonoBehaviour {
        // Use this for initialization
        void Start() {
            // Find returns only active objects, so the header must be active when this starts.
            var container = GameObject.Find("UnDestroyObjects/MainHeader/Base");
            // Requires a UIAnchor on this object.
            var header = gameObject.GetComponent<UIAnchor>();
            header.container = container;
        }

        // Update is called once per frame
        void Update() {

        }
    }
}
