/*
 * Picks enum values at random, counts them with a per-type cache, and parses labels without
 * throwing. On a failed parse it records an error message and falls back to the first value, so
 * callers can check IsEnumError afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 列挙型ユーティリティ
/// </summary>
public static class EnumUtility
{
    public static T Random<T>()
    {
        Array values = Enum.GetValues(typeof(T));
        // The int overload of Range excludes its upper bound, so for an enum with 4 values the
        // index is 0 to 3.
        int randomIndex = UnityEngine.Random.Range(0, values.Length);
        return (T)values.GetValue(randomIndex);
    }
    
    public static int Length<T>()
    {
        System.Type type = typeof(T);
        // The cache is created on first use and then filled lazily, one entry per enum type, so
        // each type is reflected over only once.
        if (enumLength == null)
        {
            enumLength = new Dictionary<System.Type, int>();
        }
        int n;
        if (enumLength != null)
        {
            if (enumLength.ContainsKey(type) == false)
            {
                enumLength[type] = Enum.GetValues(type).Length;
            }
            n = enumLength[type];
        }
        else
        {
            n = Enum.GetValues(type).Length;
        }
        return n;
    }

    private static Dictionary<System.Type, int> enumLength;

    public static bool IsEnumError
    {
        // Becomes true once any Parse call has failed, because the message is stored in errorEnum.
        get { return !string.IsNullOrEmpty(errorEnum); }
    }
    
	public static T Parse<T>(string str)
	{
        try
        {
            return (T)Enum.Parse(typeof(T), str);
        }
        catch
        {
            // A label that does not exist lands here. It falls back to index 0 of Enum.GetValues,
            // which is ordered by numeric value, not by declaration order.
            errorEnum = string.Format("unknown enum label {0}", str);
            // 失敗したときは、先頭のものを返します。
            Array values = Enum.GetValues(typeof(T));
            T def =  (T)values.GetValue(0);
            return (T)def;
        }
    }

    private static string errorEnum;
}
