/*
 * A value-type pair of target object and method name that callback() delivers as a Unity message.
 * Delivery is skipped when the target is null or the name is null or empty, and no receiver is
 * required. Since it is a struct, a copy does not see later set() calls on the original.
 */
using System;
using UnityEngine;

public struct PopupMenuCallBackEvent{
	// コールバック先オブジェクト
	public GameObject callBackTarget;
	// コールバック呼び出し先関数
	public string callBackMethod;

	public PopupMenuCallBackEvent( GameObject target, string method)
	{
		callBackTarget = null;
		callBackMethod = null;
		set(target,method);
	}

	public void set( GameObject target, string method)
	{
		callBackTarget = target;
		callBackMethod = method;
	}

	public void callback()
	{
		if( callBackTarget == null) return;
		if( callBackMethod == null) return;
		if( callBackMethod.Equals(string.Empty)) return;
		callBackTarget.SendMessage(callBackMethod, SendMessageOptions.DontRequireReceiver);
	}
}
