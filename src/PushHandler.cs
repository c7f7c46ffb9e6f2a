/*
 * Polls the push component on the same object every frame until it returns a device token, then
 * stores that token in pushId with its hyphens removed; once pushId is set, polling stops.
 */
using UnityEngine;

//プッシュIDの取得
public class PushHandler : MonoBehaviour {

	private FelloPush felloPush;
	public string pushId = string.Empty;

	void Awake()
	{
		felloPush = this.gameObject.GetComponent<FelloPush>();
	}

	void Update()
	{
		if( string.IsNullOrEmpty( this.pushId ) )
		{
			string pToken = felloPush.GetDeviceToken();
			if( string.IsNullOrEmpty( pToken ) == false )
			{
				// Hyphens are stripped, so a token "ab-cd" is stored as "abcd".
				this.pushId = pToken.Replace( "-", string.Empty );
			}
		}
	}
}
