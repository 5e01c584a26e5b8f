/*
 * Wraps a Dictionary so callers can register callbacks that run when an entry is added, when its
 * value is replaced, or when it is removed. Each callback gets the key and the value involved: the
 * new value for add and replace, the old value for remove. Add, the indexer setter and Remove
 * change the dictionary only when the key's presence allows it, and raise an event only when
 * something changed. DisposeAll and the finalizer detach every callback.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 関数登録可能のディクショナリ
/// </summary>
public class ActionDictionary<T1, T2>
{
    /// <summary>
    /// Each multicast delegate stays null until its first observer is added, which is why every
    /// raise is guarded by a null check.
    /// </summary>
    Action<T1, T2> addEvent;
    Action<T1, T2> replaceEvent;
    Action<T1, T2> removeEvent;
    Dictionary<T1, T2> dictionary;

    public ActionDictionary()
    {
        dictionary = new Dictionary<T1, T2>();
    }

    /// <summary>
    /// Reading a missing key throws KeyNotFoundException from the inner dictionary, so check
    /// ContainsKey first.
    /// </summary>
    public T2 this[T1 key]
    {
        get { return dictionary[key]; }
        // The setter never adds: an assignment to a missing key is silently dropped, and an equal
        // value raises no replace event. A null stored value is compared without throwing.
        set
        {
            if (dictionary.ContainsKey(key))
            {
                if (!EqualityComparer<T2>.Default.Equals(dictionary[key], value))
                {
                    dictionary[key] = value;

                    if (replaceEvent != null)
                        replaceEvent(key, value);
                }
            }
        }
    }

    public bool ContainsKey(T1 key)
    {
        return dictionary.ContainsKey(key);
    }

    ~ActionDictionary()
    {
        DisposeAll();
        dictionary.Clear();
    }
    public void Add(T1 a, T2 b)
    {
        // A key that is already present is ignored with no event, so Add never overwrites a value;
        // use the indexer to change one.
        if (!dictionary.ContainsKey(a))
        {
            dictionary.Add(a, b);
            if (addEvent != null)
                addEvent(a, b);
        }
    }

    public void Remove(T1 a)
    {
        if (dictionary.ContainsKey(a))
        {
            // The value is read before removal so the remove observers still receive it.
            T2 p = this[a];
            dictionary.Remove(a);
            if (removeEvent != null)
                removeEvent(a, p);
        }
    }

    public void RemoveAll()
    {
        // Keys are copied into an array first because Remove changes the dictionary, which would
        // break enumeration of the live key collection. Each key raises its own remove event.
        T1[] keys = new T1[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(keys, 0);
        for (int i = 0; i < keys.Length; ++i)
        {
            Remove(keys[i]);
        }
    }

    public void ObserveAdd(Action<T1, T2> func)
    {
        if (func != null)
            addEvent += func;
    }
    public void DisposeAdd(Action<T1, T2> func)
    {
        if (func != null && addEvent != null)
            addEvent -= func;
    }

    public void ObserveReplace(Action<T1, T2> func)
    {
        if (func != null)
            replaceEvent += func;
    }

    public void DisposeReplace(Action<T1, T2> func)
    {
        if (func != null && replaceEvent != null)
            replaceEvent -= func;
    }

    public void ObserveRemove(Action<T1, T2> func)
    {
        if (func != null)
            removeEvent += func;
    }

    public void DisposeRemove(Action<T1, T2> func)
    {
        if (func != null && removeEvent != null)
            removeEvent -= func;
    }

    public void DisposeAll()
    {
        if (addEvent != null)
        {
            // Detaching walks a snapshot of the invocation list, so removing entries inside the
            // loop is allowed.
            foreach (Delegate p in addEvent.GetInvocationList())
            {
                DisposeAdd((Action<T1, T2>)p);
            }
        }
        if (replaceEvent != null)
        {
            foreach (Delegate p in replaceEvent.GetInvocationList())
            {
                DisposeReplace((Action<T1, T2>)p);
            }
        }
        if (removeEvent != null)
        {
            foreach (Delegate p in removeEvent.GetInvocationList())
            {
                DisposeRemove((Action<T1, T2>)p);
            }
        }
    }
}
