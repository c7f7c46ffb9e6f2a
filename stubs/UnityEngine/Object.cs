// Stand-in for the Unity engine (UnityEngine.Object): names, destroyed objects that compare equal
// to null, Destroy at the end of the frame, Instantiate that copies a GameObject with its children.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }

	public class Object
	{
		static int nextId = 1;
		readonly int instanceId = nextId++;
		string objectName = "";
		internal bool destroyed;

		public string name
		{
			get { return NameOf(); }
			set { SetName(value); }
		}

		internal virtual string NameOf() { return objectName; }
		internal virtual void SetName(string value) { objectName = value ?? ""; }

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return instanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other)
		{
			if (other == null) return IsNull(this);
			Object o = other as Object;
			return !ReferenceEquals(o, null) && this == o;
		}

		public override int GetHashCode() { return instanceId; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.QueueDestroy(obj, Time.time + t);
		}

		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			// allowDestroyingAssets is ignored and anything not already destroyed is removed,
			// where Unity refuses to destroy an asset unless it is true.
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target)) return;
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			// A child object marks its root as kept, where Unity keeps only root objects and
			// ignores the call, with a warning, for a child.
			if (go != null) go.transform.root.gameObject.keptOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				// A shallow copy: reference fields such as arrays and lists stay shared with the
				// original, where Unity copies the object's serialized data.
				Object copy = (Object)original.MemberwiseClone();
				copy.ResetIdentity();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = go != null ? go : comp.gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject clone = Engine.CloneTree(source, null, map);
			clone.name = source.name + "(Clone)";
			Engine.ActivateTree(clone);
			return go != null ? (Object)clone : map[comp];
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			GameObject go = o as GameObject;
			Transform t = go != null ? go.transform : ((Component)o).transform;
			t.position = position;
			t.rotation = rotation;
			return o;
		}

		void ResetIdentity()
		{
			// A memberwise copy keeps the id field; a new object gets a new one through this copy.
			typeof(Object).GetField("instanceId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, nextId++);
			destroyed = false;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
			return result;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var result = new List<Object>();
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) { result.Add(go); continue; }
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed) result.Add(c);
			}
			return result.ToArray();
		}
	}
}
