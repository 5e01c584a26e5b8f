/*
 * Builds one hair colour set from a dictionary keyed by colour number. Each of the six colour
 * fields is read from that number's entry as an "r,g,b" string and becomes an opaque Color, with
 * Color.clear standing for anything missing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ヘア色情報
/// </summary>
public class HairColorData
{
    public int ColorNo;
    public Color HairColor;
    public Color HairShadow;
    public Color AcceColor;
    public Color AcceShadow;
    public Color OptColor;
    public Color OptShadow;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public HairColorData(Dictionary<string, object> json, int color)
    {
        ColorNo = color;
        HairColor = getColor(json, color, "HairColor");
        HairShadow = getColor(json, color, "HairShadow");
        AcceColor = getColor(json, color, "AcceColor");
        AcceShadow = getColor(json, color, "AcceShadow");
        OptColor = getColor(json, color, "OptColor");
        OptShadow = getColor(json, color, "OptShadow");
    }

    private static Color getColor(Dictionary<string, object> json, int color, string key)
    {
        string n = color.ToString();
        // Entries are keyed by the colour number's decimal string, so colour 3 reads json["3"]; a
        // missing json or entry gives Color.clear.
        if (json != null && json.ContainsKey(n))
        {
            Dictionary<string, object> data = (Dictionary<string, object>)json[n];
            if (data != null)
            {
                // カラー値は '12,34,56' のようにカンマ区切りの数字が入っているものとする
                string value = !data.ContainsKey(key) ? null : (string)data[key];
                if (value != null)
                {
                    // 3つに分割
                    string[] colors = value.Split(new char[] { ',' });
                    // Fewer than three parts gives Color.clear. Parts after the third are ignored
                    // and alpha is fixed at 255, so "12,34,56,0" is still opaque.
                    if (colors != null && colors.Length >= 3)
                        return UnityUtility.MakeColor(UnityUtility.ParseInt(colors[0]), UnityUtility.ParseInt(colors[1]), UnityUtility.ParseInt(colors[2]), 255);
                }
            }
        }
        return Color.clear;
    }
}
