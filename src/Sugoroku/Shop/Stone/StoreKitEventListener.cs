/*
 * An empty MonoBehaviour; attaching it adds no behavior to an object.
 */
using UnityEngine;

namespace Sugoroku.Shop.Stone
{
	public class StoreKitEventListener : MonoBehaviour
	{
	}
}
