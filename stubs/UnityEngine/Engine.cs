// Stand-in for the Unity engine: the headless frame loop that the Player (stubs/Player) and the
// tests drive. One RunFrame is one engine frame: pending Starts, Update, coroutines and Invokes,
// LateUpdate, end-of-frame coroutines, the destroy queue, then a requested level load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
		static string pendingLevel;

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float at;
			public float repeat;
		}

		/// <summary>Called after a level has been loaded, with its name: builds that scene's objects.</summary>
		public static Action<string> SceneSetUp;

		/// <summary>Scene names by build index, for Application.LoadLevel(int).</summary>
		public static readonly List<string> LevelNames = new List<string>();

		public static int FrameCount { get; private set; }

		/// <summary>Runs n engine frames.</summary>
		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) RunFrame();
		}

		/// <summary>Runs frames until the condition holds or maxFrames have run; true if it holds.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				RunFrame();
			}
			return condition();
		}

		/// <summary>Destroys every object and resets time, as a fresh start of the program.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			pendingLevel = null;
			FrameCount = 0;
			Time.frameCount = 0;
			Time.time = 0f;
			Application.loadedLevelName = "";
		}

		/// <summary>
		/// This loop never calls FixedUpdate or OnGUI, which Unity calls on each physics step and
		/// each GUI event; a frame here runs only Start, Update, LateUpdate, coroutines, invokes,
		/// queued destroys and a requested level load.
		/// </summary>
		public static void RunFrame()
		{
			FrameCount++;
			Time.frameCount = FrameCount;
			Time.time += Time.deltaTime;

			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.destroyed || mb.started || !mb.awoken || !mb.enabledFlag || !mb.gameObject.activeInHierarchy) continue;
				mb.started = true;
				object r = Call(mb, "Start", null, false);
				if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, "Start");
			}
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Running(mb)) Call(mb, "Update", null, false);

			StepCoroutines(false);
			RunInvokes();

			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Running(mb)) Call(mb, "LateUpdate", null, false);

			StepCoroutines(true);

			foreach (var entry in destroyQueue.ToArray())
			{
				if (entry.Value > Time.time + 0.0001f) continue;
				destroyQueue.Remove(entry);
				DestroyNow(entry.Key);
			}

			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevelNow(level);
			}
		}

		static bool Running(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.started && mb.enabledFlag && mb.gameObject.activeInHierarchy;
		}

		// --- scene ---

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed) yield return go;
		}

		internal static void RequestLevel(string name) { pendingLevel = name; }

		/// <summary>The scene's root objects, active or not.</summary>
		public static GameObject[] RootObjects()
		{
			return LiveObjects().Where(go => go.transform.parent == null).ToArray();
		}

		/// <summary>
		/// A name missing from LevelNames still loads here, with loadedLevel set to -1; Unity
		/// instead logs an error and loads nothing for a level not added to the build.
		/// </summary>
		static void LoadLevelNow(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
			Application.loadedLevelName = name;
			int index = LevelNames.IndexOf(name);
			Application.loadedLevel = index;
			if (SceneSetUp != null) SceneSetUp(name);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.gameObject.transform.root.gameObject.keptOnLoad)
					Call(mb, "OnLevelWasLoaded", index, true);
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t;
				try { t = a.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name); }
				catch (ReflectionTypeLoadException) { continue; }
				if (t != null) return t;
			}
			return null;
		}

		// --- activation ---

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			behaviours.Add(mb);
			if (suspendActivation == 0 && mb.gameObject.activeInHierarchy) Activate(mb);
		}

		static int suspendActivation;

		static void Activate(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake", null, false);
			}
			if (!mb.destroyed && mb.enabledFlag && !mb.enableCalled && mb.gameObject.activeInHierarchy)
			{
				mb.enableCalled = true;
				Call(mb, "OnEnable", null, false);
			}
		}

		static void Deactivate(MonoBehaviour mb)
		{
			if (mb.enableCalled)
			{
				mb.enableCalled = false;
				Call(mb, "OnDisable", null, false);
			}
			StopCoroutines(mb, co => true);
		}

		internal static void PropagateActive(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				if (active) Activate(mb); else Deactivate(mb);
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelfFlag) PropagateActive(child.gameObject, active);
		}

		internal static void ActivateTree(GameObject root)
		{
			if (root.activeInHierarchy) PropagateActive(root, true);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.destroyed || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
			if (mb.enabledFlag && !mb.enableCalled)
			{
				mb.enableCalled = true;
				Call(mb, "OnEnable", null, false);
			}
			else if (!mb.enabledFlag && mb.enableCalled)
			{
				mb.enableCalled = false;
				Call(mb, "OnDisable", null, false);
			}
		}

		// --- destroying ---

		internal static void QueueDestroy(Object obj, float at)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, at));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy) PropagateActive(go, false);
				DestroyTree(go);
				if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
				return;
			}
			Component c = obj as Component;
			if (c is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			if (c != null)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					Deactivate(mb);
					if (mb.awoken) Call(mb, "OnDestroy", null, false);
					behaviours.Remove(mb);
					CancelInvokes(mb, null);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed)
				{
					if (mb.awoken) Call(mb, "OnDestroy", null, false);
					behaviours.Remove(mb);
					StopCoroutines(mb, co => true);
					CancelInvokes(mb, null);
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
		}

		// --- messages ---

		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + "::" + name;
			MethodInfo[] found;
			if (methodCache.TryGetValue(key, out found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
			found = list.ToArray();
			methodCache[key] = found;
			return found;
		}

		/// <summary>Calls the named method of a component (with the value where the method takes one);
		/// an exception is logged as the engine logs it. Returns what the method returned.</summary>
		internal static object Call(Component target, string name, object value, bool hasValue)
		{
			bool found;
			return Call(target, name, value, hasValue, out found);
		}

		static object Call(Component target, string name, object value, bool hasValue, out bool found)
		{
			found = false;
			MethodInfo[] methods = Methods(target.GetType(), name);
			if (methods.Length == 0) return null;
			MethodInfo chosen = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && hasValue && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) { chosen = m; break; }
				if (ps.Length == 0 && chosen == null) chosen = m;
			}
			if (chosen == null)
			{
				foreach (MethodInfo m in methods)
					if (m.GetParameters().Length == 1 && !hasValue) { chosen = m; break; }
				if (chosen == null)
				{
					Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": the argument doesn't fit");
					return null;
				}
			}
			found = true;
			object[] args = chosen.GetParameters().Length == 1 ? new object[] { hasValue ? value : DefaultOf(chosen.GetParameters()[0].ParameterType) } : new object[0];
			try
			{
				return chosen.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		static object DefaultOf(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }

		/// <summary>SendMessage to every MonoBehaviour of an active object; true if one had the method.</summary>
		internal static bool Send(GameObject go, string name, object value)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				bool found;
				object r = Call(mb, name, value, value != null, out found);
				received |= found;
				if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, name);
			}
			return received;
		}

		// --- coroutines ---

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.lastStepFrame = FrameCount;
			co.waitFor = null;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more || co.done)
			{
				co.done = true;
				coroutines.Remove(co);
				// a coroutine waiting on this one goes on in the same frame
				foreach (Coroutine parent in coroutines.ToArray())
					if (parent.waitFor == co && !parent.done) Step(parent);
				return;
			}
			object current = co.routine.Current;
			if (current is IEnumerator)
			{
				Coroutine child = StartCoroutine(co.owner, (IEnumerator)current, null);
				co.waitFor = child;
			}
			else
			{
				co.waitFor = current;
				WaitForSeconds w = current as WaitForSeconds;
				if (w != null) co.resumeAt = Time.time + w.seconds;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.waitFor;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is IEngineWait) return ((IEngineWait)w).isDone;
			if (co.lastStepFrame >= FrameCount) return false;
			if (w is WaitForSeconds) return Time.time + 0.0001f >= co.resumeAt;
			return true;
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || !coroutines.Contains(co)) continue;
				if (Ready(co, endOfFrame)) Step(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner != owner || !which(co)) continue;
				co.done = true;
				coroutines.Remove(co);
			}
		}

		// --- invokes ---

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invokes.Any(e => e.owner == (object)owner && (method == null || e.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (!invokes.Contains(e) || e.at > Time.time + 0.0001f) continue;
				if (e.owner.destroyed) { invokes.Remove(e); continue; }
				if (e.repeat > 0f) e.at += e.repeat; else invokes.Remove(e);
				if (!e.owner.gameObject.activeInHierarchy) continue;
				object r = Call(e.owner, e.method, null, false);
				if (r is IEnumerator) StartCoroutine(e.owner, (IEnumerator)r, e.method);
			}
		}

		// --- Instantiate ---

		internal static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			suspendActivation++;
			try
			{
				GameObject clone = CloneObjects(source, parent, map);
				foreach (var pair in map)
				{
					Component from = pair.Key as Component;
					if (from != null) CopyFields(from, (Component)pair.Value, map);
				}
				return clone;
			}
			finally { suspendActivation--; }
		}

		static GameObject CloneObjects(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name);
			go.activeSelfFlag = source.activeSelfFlag;
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			map[source.transform] = go.transform;
			Transform t = go.transform;
			if (parent != null) t.SetParentRaw(parent);
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(go);
				go.components.Add(copy);
				map[c] = copy;
				ComponentAdded(copy);
			}
			foreach (Transform child in source.transform.children.ToArray())
				CloneObjects(child.gameObject, t, map);
			return go;
		}

		static bool IsStandIn(Type t)
		{
			string asm = t.Assembly.GetName().Name;
			return asm == "UnityEngine" || asm == "Plugins";
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Transform) return;
			if (from is Behaviour) ((Behaviour)to).enabledFlag = ((Behaviour)from).enabledFlag;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = (f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField), true);
					if (!serialized && !IsStandIn(t)) continue;
					if (f.IsInitOnly && !IsStandIn(t)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		/// <summary>
		/// Only UnityEngine objects, and arrays or generic lists of them, are remapped or copied;
		/// any other value, such as a plain serializable class, an int array or a list of strings,
		/// is shared by reference between original and clone, whereas Unity's Instantiate gives the
		/// clone its own copy of such serialized data.
		/// </summary>
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : value;
			}
			Array arr = value as Array;
			if (arr != null && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
			{
				Array copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}
}
