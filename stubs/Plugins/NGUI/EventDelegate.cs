// Stand-in for NGUI (EventDelegate): a call kept in a list (onClick, onFinished, onChange,
// onSubmit), either a C# callback or a target component and a method name found by reflection.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	Callback callback;

	public EventDelegate() { }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public EventDelegate(Callback call)
	{
		callback = call;
		target = call.Target as MonoBehaviour;
		methodName = call.Method.Name;
	}

	/// <summary>Calls the method; a destroyed target is skipped, as NGUI skips an invalid delegate.</summary>
	public void Execute()
	{
		if (callback != null)
		{
			Object owner = callback.Target as Object;
			if (ReferenceEquals(owner, null) || owner != null) callback();
			return;
		}
		if (target == null || string.IsNullOrEmpty(methodName)) return;
		MethodInfo m = null;
		for (System.Type t = target.GetType(); t != null && m == null; t = t.BaseType)
			m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new System.Type[0], null);
		if (m == null)
		{
			Debug.LogError("Could not find method '" + methodName + "' on " + target.GetType());
			return;
		}
		try { m.Invoke(target, null); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
			if (d != null) d.Execute();
	}

	/// <summary>Adds the callback unless the list already holds it; returns its entry.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate d in list)
			if (d.callback == callback) return d;
		var ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		list.Add(new EventDelegate(callback));
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		return list.RemoveAll(d => d.callback == callback) > 0;
	}
}
