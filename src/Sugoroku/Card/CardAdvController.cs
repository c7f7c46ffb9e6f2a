/*
 * Shows a scenario panel through the MapAdvManager found under UI Root's AdvPanel. OpenAdv loads
 * the named file and opens the panel, and Update closes it on the first frame after playback
 * stops.
 */
using UnityEngine;

namespace Sugoroku.Card {
	public class CardAdvController : MonoBehaviour {

		MapAdvManager advManager;

		private bool isAdvDisp = false;

		// Use this for initialization
		void Start () {
		
			this.advManager = GameObject.Find("UI Root").transform.Find("AdvPanel").GetComponent<MapAdvManager>();
		}
		
		// Update is called once per frame
		void Update () {

			// isAdvDisp makes close run once per OpenAdv rather than every frame while nothing
			// plays.
			if (this.isAdvDisp == true && this.advManager.isPlaying() == false )
			{
				this.advManager.close();
				this.isAdvDisp = false;				
			}
		}
		
		public void OpenAdv(string fileName){
		
			this.advManager.set(fileName, null);
			this.advManager.open();
			this.isAdvDisp = true;
		}
		
		public void OpenCardGrowingAdv1(){
		}

		public void OpenCardGrowingAdv2(){
		}

		public void OpenCardGrowingAdv3(){
		}
		
		public void OpenCardEvolutionAdv(){
		}
		
		public void OpenCardFormationAdv1(){
		}
		
		public void OpenCardFormationAdv2(){
		}
		
		public void OpenCardFormationAdv3(){
		}
		
		public void OpenCardSaleAdv(){
		}
	}
}
