// Stand-in for NGUI: EventDelegate (a callback or a target+method name; Execute/Add/Set/Remove on lists).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>Argument for a target method that takes parameters.</summary>
	[Serializable]
	public class Parameter
	{
		/// <summary>
		/// Only a fixed value is carried here; NGUI's Parameter can also take its value from a
		/// field or property of a referenced object, which this stub cannot.
		/// </summary>
		public object value;
		public Parameter() { }
		public Parameter(object value) { this.value = value; }
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	/// <summary>Removed from its list after it runs once.</summary>
	public bool oneShot = false;

	// A delegate whose target is no MonoBehaviour (lambda, static method) is kept as it is.
	[NonSerialized] Callback mRawCallback;
	[NonSerialized] MethodInfo mMethod;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target { get { return mTarget; } }
	public string methodName { get { return mMethodName; } }
	public Parameter[] parameters { get { return mParameters; } set { mParameters = value; } }

	void Set(Callback call)
	{
		mTarget = null; mMethodName = null; mRawCallback = null; mMethod = null;
		if (call == null) return;
		MonoBehaviour mb = call.Target as MonoBehaviour;
		if (ReferenceEquals(mb, null))
		{
			mRawCallback = call;
		}
		else
		{
			mTarget = mb;
			mMethodName = call.Method.Name;
			mMethod = call.Method;
		}
	}

	void Set(MonoBehaviour target, string methodName)
	{
		mTarget = target; mMethodName = methodName; mRawCallback = null; mMethod = null;
	}

	MethodInfo FindMethod()
	{
		if (mMethod != null) return mMethod;
		if (ReferenceEquals(mTarget, null) || string.IsNullOrEmpty(mMethodName)) return null;
		MethodInfo best = null;
		for (Type t = mTarget.GetType(); t != null && best == null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name != mMethodName) continue;
				int n = m.GetParameters().Length;
				int want = (mParameters != null) ? mParameters.Length : 0;
				if (best == null || n == want) best = m;
				if (n == want) break;
			}
		}
		mMethod = best;
		return best;
	}

	/// <summary>Calls the delegate; false when there was nothing to call.</summary>
	public bool Execute()
	{
		if (mRawCallback != null) { mRawCallback(); return true; }
		if (mTarget == null) return false;
		MethodInfo m = FindMethod();
		if (m == null) return false;
		ParameterInfo[] pis = m.GetParameters();
		object[] args = null;
		if (pis.Length > 0)
		{
			args = new object[pis.Length];
			for (int i = 0; i < pis.Length; i++)
			{
				if (mParameters != null && i < mParameters.Length && mParameters[i] != null) args[i] = mParameters[i].value;
				else if (pis[i].ParameterType.IsValueType) args[i] = Activator.CreateInstance(pis[i].ParameterType);
			}
		}
		try { m.Invoke(mTarget, args); }
		catch (TargetInvocationException ex) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw(); }
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj == null) return mRawCallback == null && ReferenceEquals(mTarget, null);
		Callback cb = obj as Callback;
		if (cb != null)
		{
			if (mRawCallback != null) return cb.Equals(mRawCallback);
			MonoBehaviour mb = cb.Target as MonoBehaviour;
			return !ReferenceEquals(mb, null) && mTarget == mb && string.Equals(mMethodName, cb.Method.Name);
		}
		EventDelegate del = obj as EventDelegate;
		if (del != null)
		{
			if (mRawCallback != null || del.mRawCallback != null) return Equals(mRawCallback, del.mRawCallback);
			return mTarget == del.mTarget && string.Equals(mMethodName, del.mMethodName);
		}
		return false;
	}

	public override int GetHashCode() { return (mMethodName != null) ? mMethodName.GetHashCode() : 0; }

	/// <summary>Runs every delegate of the list; one-shot ones are removed. An exception is logged and the rest still run.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				try { del.Execute(); }
				catch (Exception ex) { Debug.LogException(ex); }
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot) { list.RemoveAt(i); continue; }
			}
			++i;
		}
	}

	/// <summary>Adds the callback unless the list already has it.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) { Debug.LogWarning("Attempting to add a callback to a list that's null"); return null; }
		foreach (EventDelegate d in list)
		{
			if (d != null && d.Equals(callback)) return d;
		}
		EventDelegate ed = new EventDelegate(callback);
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}

	/// <summary>Makes the callback the only one of the list.</summary>
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; i++)
		{
			EventDelegate del = list[i];
			if (del != null && del.Equals(callback)) { list.RemoveAt(i); return true; }
		}
		return false;
	}
}
