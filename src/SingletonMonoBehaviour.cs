/*
 * Gives each MonoBehaviour type T its own static instance, found in the scene on first access and
 * cleared when that object is destroyed.
 */
using UnityEngine;
 
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T instance;
 
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
				if (instance == null)
				{
					Log.i(typeof(T) + "is nothing");
				}
			}
			return instance;
		}
	}

	protected virtual void OnDestroy(){
		if(instance == this ){
			instance = null;
		}
	}
}
