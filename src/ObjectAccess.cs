/*
 * Static helpers that find shared scene objects by name or hierarchy path and return them or their
 * components. Each lookup uses GameObject.Find, which only sees active objects, and returns null
 * when nothing is found. The exception is getResultBroker, which creates the broker from a prefab
 * when it is missing.
 */
using UnityEngine;
using Sugoroku.Api;

public class ObjectAccess {

	public static GameObject getMainHeader(){
		// Returns the Base child of the persistent header, while getMainHeaderConfig returns the
		// HeaderConfig component on its parent.
		return GameObject.Find( "UnDestroyObjects/MainHeader/Base");
	}

	public static HeaderConfig getMainHeaderConfig(){
		GameObject mainHeaderhObj = GameObject.Find( "UnDestroyObjects/MainHeader" );
		if (mainHeaderhObj == null) {
			return null;
		}
		return mainHeaderhObj.GetComponent<HeaderConfig> ();
	}

	public static GameObject getMainFooter(){
		return GameObject.Find( "UnDestroyObjects/MainFooter/Base" );
	}

	public static FooterConfig getMainFooterConfig(){
		GameObject mainFootherObj = GameObject.Find( "UnDestroyObjects/MainFooter" );
		if (mainFootherObj == null) {
			return null;
		}
		return mainFootherObj.GetComponent<FooterConfig> ();
	}

    public static UserStoneApiBroker getStoneBroker()
    {
        GameObject apiObj = GameObject.Find("User Api Stone");
        if(apiObj == null)
        {
            return null;
        }
        return apiObj.GetComponent<UserStoneApiBroker>();
    }

    public static UserApiBroker getUserBroker()
    {
        GameObject apiObj = GameObject.Find("User Api Broker");
        if (apiObj == null)
        {
            return null;
        }
        return apiObj.GetComponent<UserApiBroker>();
    }

	public static Sugoroku.Card.CardApplicationContext getCardContext(){
		GameObject cardAppAxtObj = GameObject.Find( "Card Application Context" );
		if (cardAppAxtObj == null) {
			return null;
		}
		return cardAppAxtObj.GetComponent<Sugoroku.Card.CardApplicationContext> ();
	}

	public static StageResultApiBroker getResultBroker(){
		GameObject resultApiObj = GameObject.Find("StageResultApiBroker");
		if( resultApiObj == null ){
			resultApiObj = (GameObject)GameObject.Instantiate( Resources.Load( "Prefab/Btl/StageResultApiBroker" ) );
			if( resultApiObj == null ){ return null; }
			// Renamed so that later Find calls by this name locate this instance instead of
			// creating another.
			resultApiObj.name = "StageResultApiBroker";
		}
		return resultApiObj.GetComponent< StageResultApiBroker >(); 
	}

}
