/*
 * Keeps a list of distinct items and notifies registered callbacks when an item is added or
 * removed. Add and Remove only change the list when the item is absent or present, so duplicate
 * adds and removals of missing items fire nothing. Add callbacks run after insertion and remove
 * callbacks before removal. Callbacks are registered and unregistered through the Entry and
 * Destroy methods, and DestroyAllEvent drops every callback of both kinds.
 */
using System;
using System.Collections.Generic;

public class ActionList<T>
{
	private List<T> list;

	public ActionList()
	{
		list = new List<T>();
	}

	/// <summary>
	/// Runs on garbage collection and drops all handlers and items.
	/// </summary>
	~ActionList()
	{
		DestroyAllEvent();
		list.Clear();
	}

	/// <summary>
	/// 動的にリストを作成する処理
	/// </summary>
	private event System.Action<T> addEvent;

	/// <summary>
	/// リストから削除する処理
	/// </summary>
	private event System.Action<T> removeEvent;

	/// <summary>
	/// リストに追加(操作を記録する)
	/// </summary>
	public void Add(T a)
	{
		if (!list.Contains(a))
		{
			list.Add(a);
			if (addEvent != null) addEvent(a);
		}
	}

	/// <summary>
	/// リストから削除(操作を記録する)
	/// </summary>
	public void Remove(T a)
	{
		if (list.Contains(a))
		{
			// Remove callbacks run while the item is still in the list, so a handler can still
			// find it there.
			if (removeEvent != null) removeEvent(a);
			list.Remove(a);
		}
	}

	/// <summary>
	/// リストをすべて消す
	/// </summary>
	public void RemoveAll()
	{
		// Iterates over a snapshot because each Remove changes the list, and removing while
		// indexing the live list would skip items.
		T[] tempArray = list.ToArray();
		for(var i=0; i<tempArray.Length; i++){
			Remove(tempArray[i]);
		}
	}

	/// <summary>
	/// 登録操作を実施する関数の登録(登録と削除に実施したい操作を記述したものを登録する)
	/// </summary>
	public void EntryAddEvent(System.Action<T> func)
	{
		if (func != null)
		{
			addEvent += func;
		}
	}

	/// <summary>
	/// 登録操作を実施する関数の削除
	/// </summary>
	public void DestroyAddEvent(System.Action<T> func)
	{
		if (func != null && addEvent != null)
		{
			addEvent -= func;
		}
	}

	/// <summary>
	/// 削除操作を実施する関数の登録(登録と削除に実施したい操作を記述したものを登録する)
	/// </summary>
	public void EntryRemoveEvent(System.Action<T> func)
	{
		if (func != null)
		{
			removeEvent += func;
		}
	}

	/// <summary>
	/// 削除操作を実施する関数の削除
	/// </summary>
	public void DestroyRemoveEvent(System.Action<T> func)
	{
		if (func != null && removeEvent != null)
		{
			removeEvent -= func;
		}
	}

	/// <summary>
	/// 登録操作を実施する関数をすべて削除
	/// </summary>
	public void DestroyAllEvent()
	{
		if (null != addEvent)
		{
			// GetInvocationList returns a separate array of handlers, so unsubscribing each one
			// inside the loop does not disturb the iteration.
			var eventList = addEvent.GetInvocationList();

			foreach (Delegate e in eventList)
			{
				DestroyAddEvent((System.Action<T>)e);
			}
		}

		if (null != removeEvent)
		{
			var eventList = removeEvent.GetInvocationList();
			foreach (Delegate e in eventList)
			{
				DestroyRemoveEvent((System.Action<T>)e);
			}
		}
	}
}
