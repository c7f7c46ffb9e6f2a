using UnityEngine;

namespace Sugoroku.Tests
{
	/// <summary>The parts of a scene the tests build as the scene files would hold them.</summary>
	public static class SceneParts
	{
		/// <summary>Finds or makes the object at path ("A/B/C") under parent.</summary>
		public static GameObject Child(GameObject parent, string path)
		{
			Transform t = parent.transform;
			foreach (string name in path.Split('/'))
			{
				Transform c = t.Find(name);
				if (c == null)
				{
					c = new GameObject(name).transform;
					c.parent = t;
				}
				t = c;
			}
			return t.gameObject;
		}

		/// <summary>The home header ("MainHeader", under root's "UnDestroyObjects" when a root is
		/// given) with its user and stone brokers and the parts HeaderConfig fills.</summary>
		public static GameObject Header(GameObject root)
		{
			GameObject header = root == null ? new GameObject("MainHeader") : Child(root, "UnDestroyObjects/MainHeader");
			Child(header, "User Api Broker").AddComponent<UserApiBroker>();
			Child(header, "User Api Stone").AddComponent<UserStoneApiBroker>();
			foreach (string label in new[] { "Level", "Medal", "Soul", "Stone", "UserName", "StaminaBar/Val", "StaminaBar/RecoverText/RecoverTime", "ExpBar/Val" })
				Child(header, "Base/" + label).AddComponent<UILabel>();
			foreach (string sprite in new[] { "Orb/0", "Orb/1", "Orb/2", "StaminaBar/Center", "ExpBar/Center" })
				Child(header, "Base/" + sprite).AddComponent<UISprite>();
			Child(header, "Base/Orb").AddComponent<HeaderOrb>();
			Child(header, "Base/StaminaBar").AddComponent<HeaderStamina>();
			Child(header, "Base/ExpBar").AddComponent<HeaderExp>();
			header.AddComponent<HeaderConfig>();
			return header;
		}
	}
}
