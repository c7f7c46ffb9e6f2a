/*
 * Shows the name of a card's world in the sibling UILabel, or 未所属 when no world master entry
 * matches the id. The user card overload gets the world id through a CardApplicationService built
 * on the master card dictionary. The master card overload uses WorldId directly, and both end in
 * the id overload.
 */
using UnityEngine;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Detail.Widget
{
	public class WorldLabel : MonoBehaviour
	{
		// Use this for initialization
		void Start ()
		{
		}
		
		// Update is called once per frame
		void Update ()
		{
		}
		
		public void SetWorld (int worldId)
		{
			MainApiBroker MainApiBroker =
				GameObject.Find ("MainApiBroker").GetComponent <MainApiBroker> ();
			WorldMasterTableEntity world = MainApiBroker.GetWorldMasterTable (worldId);
			
			var label = this.gameObject.GetComponent <UILabel> ();
			if( world == null ) {
				label.text = "未所属";
			} else {
				label.text = world.Name;
			}
			
			Debug.Log ("World --> " + label.text);
		}
		
		public void SetWorld (UserCardTableEntity userCard)
		{
			CardApplicationContext Context =
				GameObject.Find ("Card Application Context").GetComponent <CardApplicationContext> ();
			CardApplicationService Service = new CardApplicationService( Context.MasterCardDictionary );
			SetWorld (Service.GetWorldId (userCard));
		}
		
		public void SetWorld (MasterCardTableEntity masterCard)
		{
			SetWorld (masterCard.WorldId);
		}
	}
}
