using UnityEngine;
using Sugoroku;

namespace Sugoroku.AdvList.Widget
{
	public class BackButton : MonoBehaviour
	{
		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
		
		}

		/// <summary>
		/// Goes to the main scene with the standard fade.
		/// </summary>
		public void OnClick(){
			// フェードを使用してシーン切り替え
			FadeManager.Instance.LoadLevel("main", ConstManager.FADE_INOUT_SPD);
		}
	}
}
