/*
 * Holds a value and calls subscribed handlers with it whenever it changes through Value or
 * FourceExec; each new handler is also called once with the current value.
 */
using System;

/// <summary>
/// 変更時に即時で処理を実施する関数を実行できるプロパティ
/// Valueで値を変更すると変更したものが既存の値と変更されているか確認し、
/// 変更されている場合のみActionで登録された関数を呼び出す
/// </summary>
public class ActionPropaty<T> where T : System.IComparable
{
	private T val;

	public ActionPropaty(T value)
	{
		val = value;
	}

	public ActionPropaty()
	{
	}

	private event System.Action<T> Action;

	public T Value
	{
		get { return val; }
		set
		{
			// Equal values, as judged by CompareTo, are ignored; DirectValue sets without
			// notifying, and FourceExec notifies even when the value is unchanged.
			if (val.CompareTo(value) != 0)
			{
				FourceExec(value);
			}
		}
	}

	public T DirectValue
	{
		get { return val; }
		set { val = value; }
	}

	public void Add(Action<T> Act)
	{
		if (Act != null)
		{
			// The handler runs once with the current value before it is subscribed, so it starts
			// in sync.
			Act(val);
			this.Action += Act;
		}
	}

	public void Remove(Action<T> Act)
	{
		if (Action != null && Act != null)
			this.Action -= Act;
	}

	public void RemoveAll()
	{
		if (Action != null)
		{
			foreach (Action<T> Act in Action.GetInvocationList())
				Remove(Act);
		}
	}

	public void FourceExec(T value)
	{
		val = value;
		if (this.Action != null)
			Action.Invoke(val);
	}
}
