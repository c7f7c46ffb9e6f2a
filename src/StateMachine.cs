/*
 * Keeps one entry of three optional callbacks per state key. Unregistered states and null
 * callbacks are skipped. Add replaces any entry already registered for that key.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 状態ごとに Enter / Update / Exit を登録する状態遷移。
/// SetState で今の状態の Exit、次の状態の Enter をすぐに呼び、
/// 以後の Update で今の状態の Update を呼ぶ。
/// </summary>
public class StateMachine<T>
{
	class StateEntry
	{
		public Action enter;
		public Action update;
		public Action exit;
	}

	readonly Dictionary<T, StateEntry> states = new Dictionary<T, StateEntry>();
	/// <summary>
	/// Prevents default(T) from being treated as a current state before the first SetState.
	/// </summary>
	bool hasState;

	public T NowState { get; private set; }

	public void Add(T state, Action enter, Action update, Action exit)
	{
		states[state] = new StateEntry { enter = enter, update = update, exit = exit };
	}

	public void AddUpdate(T state, Action update)
	{
		Add(state, null, update, null);
	}

	public void SetState(T state)
	{
		StateEntry entry;
		// Setting the same state again still runs its exit and then its enter.
		if (hasState && states.TryGetValue(NowState, out entry) && entry.exit != null) entry.exit();
		NowState = state;
		hasState = true;
		if (states.TryGetValue(state, out entry) && entry.enter != null) entry.enter();
	}

	public void Update()
	{
		StateEntry entry;
		if (hasState && states.TryGetValue(NowState, out entry) && entry.update != null) entry.update();
	}
}
