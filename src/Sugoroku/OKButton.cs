using UnityEngine;

namespace Sugoroku
{
	namespace Login
	{
		public class OKButton : MonoBehaviour
		{
			// Use this for initialization
			void Start()
			{
			}
			
			// Update is called once per frame
			void Update()
			{
			}
	
			void OnClick()
			{
				// The popup's parent must implement OnPopupClicked, for example LoginBonus.
				gameObject.transform.parent.gameObject.SendMessage( "OnPopupClicked" );
			}
		}
	}
}
