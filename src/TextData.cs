/*
 * Reads values one at a time from a string, using a cursor that each read advances. Spaces and
 * tabs are skipped before single characters, and the protected getters read a character, a quoted
 * string, an int, a float, or a "{...}" list of ints. Reads depend on order because each starts
 * where the previous one stopped. reset() rewinds the cursor to 0 for new text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TextData
{
    private int tmpCur;
    private string tmpStr;

    public TextData(string ini = null)
    {
        reset(ini);
    }

    /// <summary>
    /// リセット
    /// </summary>
    /// <param name="txt">要素</param>
    protected void reset(string txt = null)
    {
        tmpCur = 0;
        tmpStr = txt;
    }

    /// <summary>
    /// 現在位置、取得
    /// </summary>
    protected int currentIndex
    {
        get
        {
            return tmpCur;
        }

        set
        {
            tmpCur = value;
        }
    }

    /// <summary>
    /// テキスト、取得
    /// </summary>
    protected string currentString
    {
        get
        {
            return tmpStr;
        }

        set
        {
            tmpStr = value;
        }
    }

    /// <summary>
    /// ポインター、１キャラクタ読み込み
    /// </summary>
    protected string getCurrentChar
    {
        get
        {
            if (tmpStr != null)
            {
                // The bounds test also makes a negative cursor return null instead of throwing.
                for (int p = currentIndex; p >= 0 && p < tmpStr.Length; p++)
                {
                    string ret = tmpStr.Substring(p, 1);
                    if (ret != " " && ret != "\t")
                    {
                        // The cursor moves past the character that is returned, so the next read
                        // starts right after it.
                        currentIndex = p + 1;
                        return ret;
                    }
                }
            }
            return null;
        }
    }

    private bool testComma
    {
        get
        {
            if (tmpStr != null)
            {
                // This only peeks: it reports whether the next non-blank character is a comma,
                // without moving the cursor.
                for (int p = currentIndex; p >= 0 && p < tmpStr.Length; p++)
                {
                    string ret = tmpStr.Substring(p, 1);
                    if (ret != " " && ret != "\t")
                    {
                        return (ret == ",") ? true : false;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// 簡易整数テーブル読み込み
    /// </summary>
    protected List<int> getCurrentSimpleIntArray
    {
        get
        {
            // Reading "{" consumes it. If any other character comes first, that character is still
            // consumed, and the getter returns null.
            if (getCurrentChar == "{")
            {
                string tmp = currentString;
                int end = tmp.IndexOf('}', currentIndex);
                List<int> ret = new List<int>();
                while (currentIndex < end)
                {
                    int n = tmp.IndexOf(',', currentIndex);
                    // The last item has no comma before "}". Setting end to -1 marks it as the
                    // final item and ends the loop after this pass.
                    if (n < 0 || end <= n)
                    {
                        n = end;
                        end = -1;
                    }
                    try
                    {
                        // int.Parse accepts the spaces around an item, so "{1, 2}" gives 1 and 2.
                        // An item that will not parse is skipped, not added as 0.
                        int value = int.Parse(tmp.Substring(currentIndex, n - currentIndex));
                        ret.Add(value);
                    }
                    catch (System.Exception) { }

                    // For "{1,2}" the cursor moves from 1 to 3 after "1". After "2" it moves to 5,
                    // just past "}".
                    currentIndex = n + 1;

                    // The condition is evaluated only so that getCurrentChar consumes a comma that
                    // follows the closing brace, ready for the next read.
                    if (end < 0 && testComma && getCurrentChar == ",")
                    {
                        // データ末尾の判定のためだけの行。
                    }
                }
                return ret;
            }
            return null;
        }
    }

    /// <summary>
    /// テキスト、読み込み
    /// </summary>
    protected string getCurrentText
    {
        get
        {
            string c = getCurrentChar;
            // A single leading comma is skipped, so a separator between fields does not have to be
            // read separately.
            if (c == ",")
            {
                c = getCurrentChar;
            }
            if (c == "\"")
            {
                string tmp = currentString;
                int n = tmp.IndexOf('"', currentIndex);
                string ret;
                // With no closing quote, the rest of the string is returned and the cursor moves
                // to the end. There is no escape for a quote inside the text.
                if (n < 0)
                {
                    ret = tmp.Substring(currentIndex);
                    currentIndex = tmp.Length;
                }
                else
                {
                    ret = tmp.Substring(currentIndex, n - currentIndex);
                    currentIndex = n + 1;
                }
                return ret;
            }
            return null;
        }
    }

    /// <summary>
    /// int、読み込み
    /// </summary>
    protected int getCurrentInt
    {
        get
        {
            string tmp = currentString;
            // A value ends at the next ',', or else at '}', or else at '{'. The delimiter is
            // consumed with the value, so in "12,34" reading 12 moves the cursor to 3.
            int n = tmp.IndexOf(',', currentIndex);
            if (n < 0)
            {
                n = tmp.IndexOf('}', currentIndex);
                if (n < 0)
                {
                    n = tmp.IndexOf('{', currentIndex);
                }
            }
            // If no delimiter follows, or the value is empty, 0 is returned and the cursor stays
            // put. For example, "34" at the end of the string without a delimiter reads as 0.
            if (n > currentIndex)
            {
                int ret;
                try
                {
                    ret = int.Parse(tmp.Substring(currentIndex, n - currentIndex));
                }
                catch (System.Exception)
                {
                    ret = 0;
                }
                currentIndex = n + 1;
                return ret;
            }
            return 0;
        }
    }

    /// <summary>
    /// float、読み込み
    /// </summary>
    protected float getCurrentFloat
    {
        get
        {
            string tmp = currentString;
            int n = tmp.IndexOf(',', currentIndex);
            // Only a comma ends a float. A last value with no comma after it reads as 0, and the
            // cursor does not move.
            if (n > currentIndex)
            {
                float ret;
                try
                {
                    ret = float.Parse(tmp.Substring(currentIndex, n - currentIndex));
                }
                catch (System.Exception)
                {
                    ret = 0f;
                }
                currentIndex = n + 1;
                return ret;
            }
            return 0f;
        }
    }
}
