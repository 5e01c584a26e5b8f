/*
 * On start, replaces the attached label's text, read as the name of a SystemText value, with that
 * value's text.
 */
using UnityEngine;

/// <summary>
/// SystemTextを変換し、表示文字列を変更します
/// </summary>
[RequireComponent(typeof(UILabel))]
public class SystemTextLabel : AbstractWidget
{
    void Start()
    {
        var label = GetComponent<UILabel>();
        if (label != null)
        {
            label.text = ParseText(label.text);
        }
    }

    /// <summary>テキストを取得</summary>
    public static string ParseText(string text)
    {
        var val = EnumUtility.Parse<SystemText>(text);
        return val.GetText();
    }

    /// <summary>フォーマットを取得</summary>
    public static string ParseFormat(string text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            return ParseText(text);
        }
        // A null or empty format falls back to "{0}", which shows the argument unchanged in
        // string.Format.
        return "{0}";
    }
}
