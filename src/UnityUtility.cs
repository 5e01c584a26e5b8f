/*
 * A static set of helpers used across the game, where nearly every helper returns a neutral value
 * (0, false, null, the input or a default) instead of throwing on empty or unreadable input. The
 * only shared state is one System.Random used by every draw method; SetEnableRandomAwake replaces
 * it with a time-seeded one, so draws made before that call come from the generator created at
 * class load. The float arithmetic helpers all pass through toDecimal, which also settles how NaN
 * and huge values behave. The date-part readers all go through serverDatePart and ParseInt, and
 * the hierarchy helpers recurse over Transform children.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;
using UnityEngine;

/// <summary>
/// 共通ユーティリティ
/// Serialization readers, clamps and random draws, text parsing, colour and hierarchy helpers.
/// The float helpers go through decimal so that, for example, 1.1 * 3 floors to 3 and not to 2.
/// </summary>
public static class UnityUtility
{
    //============================================================
    // 乱数
    //============================================================

    private static System.Random random = new System.Random();

    /// <summary>
    /// 乱数の初期化（GameSystem.Awake から一度だけ呼ばれる）
    /// </summary>
    public static void SetEnableRandomAwake()
    {
        // unchecked stops the long-to-int cast from throwing in a checked build; it keeps only the
        // low 32 bits of the tick count, which are XORed with the millisecond counter to form the
        // seed.
        random = new System.Random(unchecked(Environment.TickCount ^ (int)DateTime.Now.Ticks));
    }

    /// <summary>
    /// 0 以上 int.MaxValue 未満の乱数
    /// </summary>
    public static int Random()
    {
        return random.Next();
    }

    /// <summary>
    /// min 以上 max 未満の乱数。max が min 以下なら min を返す
    /// </summary>
    public static int RangeRandom(int min, int max)
    {
        if (max <= min) {
            return min;
        }
        // Next(min, max) never returns max, so RangeRandom(0, 3) gives 0, 1 or 2.
        return random.Next(min, max);
    }

    /// <summary>
    /// 重み付き抽選。weights[i] の比率で i を返す。0 以下の重みは選ばれない。
    /// 全て 0 以下ならランダムな添字を返す
    /// </summary>
    public static int Lottery(int[] weights)
    {
        if (weights == null || weights.Length == 0) {
            return 0;
        }
        // Summed as long so many large int weights cannot overflow; non-positive weights add
        // nothing here and are skipped in the walk below, so they can never be drawn.
        long total = 0;
        foreach (int w in weights) {
            if (w > 0) {
                total += w;
            }
        }
        if (total <= 0) {
            // No usable weight, so this falls back to a uniform pick among all indices, including
            // the non-positive ones.
            return RangeRandom(0, weights.Length);
        }
        // Picks a point in [0, total) and walks the weights, subtracting each until the point
        // falls inside one; for {3, 0, 5} a point of 4 passes index 0 (4 - 3 = 1), skips index 1
        // and lands in index 2.
        long value = (long)(random.NextDouble() * total);
        for (int i = 0; i < weights.Length; i++) {
            if (weights[i] <= 0) {
                continue;
            }
            if (value < weights[i]) {
                return i;
            }
            value -= weights[i];
        }
        // Fallback after the walk; the point is below total, so the loop normally returns first.
        return weights.Length - 1;
    }

    //============================================================
    // 範囲制限
    //============================================================

    /// <summary>
    /// value を min ～ max に収める
    /// </summary>
    public static int Range(this int min, int max, int value)
    {
        // Called as an extension on the lower bound, as in 0.Range(10, v). The value is tested
        // against min first, so when min exceeds max the result is min: Range(5, 3, 4) gives 5.
        if (value < min) {
            return min;
        }
        if (value > max) {
            return max;
        }
        return value;
    }

    public static float Range(this float min, float max, float value)
    {
        // A NaN value fails both comparisons and is returned unchanged.
        if (value < min) {
            return min;
        }
        if (value > max) {
            return max;
        }
        return value;
    }

    public static Vector3 Range(this Vector3 min, Vector3 max, Vector3 value)
    {
        // Each axis is clamped separately with the float overload.
        return new Vector3(Range(min.x, max.x, value.x), Range(min.y, max.y, value.y), Range(min.z, max.z, value.z));
    }

    //============================================================
    // 浮動小数の誤差対策
    //============================================================

    public static float AddFloat(float a, float b)
    {
        // Adding in decimal makes 0.1 + 0.2 exactly 0.3 before the single conversion back to
        // float.
        return (float)(toDecimal(a) + toDecimal(b));
    }

    public static float MultipleFloat(this float a, int b)
    {
        return (float)(toDecimal(a) * b);
    }

    /// <summary>
    /// a / b。b が 0 なら 0
    /// </summary>
    public static float DivisionFloat(this int a, float b)
    {
        decimal d = toDecimal(b);
        // The zero test runs on the decimal form, so a b too small for decimal to hold also yields
        // 0 rather than a division.
        if (d == 0m) {
            return 0f;
        }
        return (float)(a / d);
    }

    /// <summary>
    /// 小数点以下切り捨て（0 方向）
    /// </summary>
    public static int FloatToInt(this float value)
    {
        decimal d = toDecimal(value);
        // Truncation goes toward zero, so 3.99 gives 3 and -2.5 gives -2. Results beyond the int
        // range, infinities included, are clamped to int.MaxValue or int.MinValue, and NaN gives 0
        // through toDecimal.
        if (d >= int.MaxValue) {
            return int.MaxValue;
        }
        if (d <= int.MinValue) {
            return int.MinValue;
        }
        return (int)decimal.Truncate(d);
    }

    private static decimal toDecimal(float value)
    {
        // NaN has no decimal form, so it becomes 0, and every helper built on this treats NaN as
        // zero.
        if (float.IsNaN(value)) {
            return 0m;
        }
        // float → decimal keeps 7 significant digits, which drops the binary noise of the float.
        if (value >= 7.9e27f) {
            return decimal.MaxValue;
        }
        if (value <= -7.9e27f) {
            return decimal.MinValue;
        }
        return (decimal)value;
    }

    //============================================================
    // シリアライズ
    //============================================================

    /// <summary>
    /// info から key の値を type で取り出す。キーが無い・変換できない場合は type の既定値
    /// （値型は 0、参照型は null）
    /// </summary>
    public static object GetSerializationInfoValue(SerializationInfo info, string key, Type type)
    {
        // A null info, an empty key or a null type skips the read and goes straight to the
        // default.
        if (info != null && !string.IsNullOrEmpty(key) && type != null) {
            try {
                // GetValue throws SerializationException for an absent key; that and the
                // conversion failures are swallowed, so a missing or unconvertible entry falls
                // through to the default below.
                object value = info.GetValue(key, type);
                if (value != null) {
                    return value;
                }
            }
            catch (SerializationException) {
            }
            catch (InvalidCastException) {
            }
            catch (FormatException) {
            }
            catch (OverflowException) {
            }
        }
        if (type != null && type.IsValueType) {
            // CreateInstance gives the zeroed value, so the Int32 and UInt32 readers can unbox the
            // result without a null check.
            return Activator.CreateInstance(type);
        }
        return null;
    }

    public static string GetSerializationInfoString(SerializationInfo info, string key)
    {
        return (string)GetSerializationInfoValue(info, key, typeof(string));
    }

    public static int GetSerializationInfoInt32(SerializationInfo info, string key)
    {
        return (int)GetSerializationInfoValue(info, key, typeof(int));
    }

    public static uint GetSerializationInfoUInt32(SerializationInfo info, string key)
    {
        return (uint)GetSerializationInfoValue(info, key, typeof(uint));
    }

    //============================================================
    // 文字列変換（変換できない場合は 0 / false）
    //============================================================

    public static int ParseInt(string str)
    {
        int value;
        // Trimmed and read with the invariant culture. NumberStyles.Integer allows a sign but no
        // decimal point or group separators, so "1.5", "1,000" and out-of-range text all give 0.
        if (!string.IsNullOrEmpty(str) && int.TryParse(str.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) {
            return value;
        }
        return 0;
    }

    public static uint ParseUInt(string str)
    {
        uint value;
        // The style accepts a leading minus, but "-1" does not fit a uint, so it gives 0.
        if (!string.IsNullOrEmpty(str) && uint.TryParse(str.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) {
            return value;
        }
        return 0;
    }

    public static float ParseFloat(string str)
    {
        float value;
        // With the invariant culture only '.' is a decimal point, so "1,5" fails and gives 0.
        if (!string.IsNullOrEmpty(str) && float.TryParse(str.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) {
            return value;
        }
        return 0f;
    }

    /// <summary>
    /// "true" / "1"（大文字小文字は問わない）を true とする
    /// </summary>
    public static bool ParseBool(string str)
    {
        if (string.IsNullOrEmpty(str)) {
            return false;
        }
        str = str.Trim();
        bool value;
        // bool.TryParse ignores case, so "TRUE" parses directly. Anything else is read as an
        // integer, which makes "2" true and "yes" or "abc" false.
        if (bool.TryParse(str, out value)) {
            return value;
        }
        return ParseInt(str) != 0;
    }

    //============================================================
    // 現実の日時（"yyyy-MM-dd HH:mm:ss"、区切りは '/' も可）
    //============================================================

    private static int serverDatePart(string date, int index)
    {
        if (string.IsNullOrEmpty(date)) {
            return 0;
        }
        // Splitting on a space or 'T' accepts both "date time" and "dateTtime" text, and
        // RemoveEmptyEntries drops the empty items left by repeated spaces.
        string[] items = date.Trim().Split(new char[] { ' ', 'T' }, StringSplitOptions.RemoveEmptyEntries);
        // Indices 0 to 2 read year, month and day from the first item, split on '-' or '/'.
        // Indices 3 and up read from the second item, split on ':'. A missing or non-numeric part
        // gives 0, so a date with no time reads hour 0.
        if (index < 3) {
            if (items.Length < 1) {
                return 0;
            }
            string[] ymd = items[0].Split('-', '/');
            return (index < ymd.Length) ? ParseInt(ymd[index]) : 0;
        }
        if (items.Length < 2) {
            return 0;
        }
        string[] hms = items[1].Split(':');
        return (index - 3 < hms.Length) ? ParseInt(hms[index - 3]) : 0;
    }

    public static int ConvertServerDateYear(string date)
    {
        return serverDatePart(date, 0);
    }

    public static int ConvertServerDateMonth(string date)
    {
        return serverDatePart(date, 1);
    }

    public static int ConvertServerDateDay(string date)
    {
        return serverDatePart(date, 2);
    }

    public static int ConvertServerDateHour(string date)
    {
        return serverDatePart(date, 3);
    }

    public static int ConvertServerDateMinute(string date)
    {
        return serverDatePart(date, 4);
    }

    /// <summary>
    /// 期限日時の判定。date が空・読めない、または現在から years 年 months 月 days 日より先なら
    /// 期限なしとして DateTime.MaxValue、それ以外は date の日時を返す
    /// </summary>
    public static DateTime TestLimitDate(string date, int years, int months, int days)
    {
        DateTime limit = DateTime.MaxValue;
        try {
            // A parse that throws is treated the same as a MaxValue result: no limit.
            limit = GameSystem.DateString2Time(date, DateTime.MaxValue);
        }
        catch (Exception) {
            limit = DateTime.MaxValue;
        }
        if (limit == DateTime.MaxValue) {
            return DateTime.MaxValue;
        }
        // The game's clock is used when GameSystem has an instance; otherwise the local system
        // time is used.
        DateTime now = (GameSystem.Instance != null) ? GameSystem.Instance.GetNowDateTime : DateTime.Now;
        DateTime far = now.AddYears(years).AddMonths(months).AddDays(days);
        // A limit further ahead than the given span counts as none. With months 1 and the rest 0,
        // a date two months away returns DateTime.MaxValue, while a date a week away, or one
        // already past, returns itself.
        if (limit > far) {
            return DateTime.MaxValue;
        }
        return limit;
    }

    //============================================================
    // 文字列
    //============================================================

    /// <summary>
    /// テキスト中の "\n"（2文字）を改行に置き換える
    /// </summary>
    public static string ReplaceLineCode(string text)
    {
        if (string.IsNullOrEmpty(text)) {
            return text;
        }
        // The escaped CR-LF pair (backslash r backslash n) is replaced first; replacing the
        // escaped n first would leave a stray backslash and r before each line break.
        return text.Replace("\\r\\n", "\n").Replace("\\n", "\n");
    }

    /// <summary>
    /// 1行 lineLength 文字を超えないように単語の切れ目で改行を入れる。最大 maxLine 行、
    /// 収まらない分は最終行に続ける
    /// </summary>
    public static string SetBreakLine(string text, int lineLength, int maxLine)
    {
        // A maxLine of 1 or less, like a non-positive width, returns the text untouched, original
        // line breaks included.
        if (string.IsNullOrEmpty(text) || lineLength <= 0 || maxLine <= 1) {
            return text;
        }
        // Existing line breaks become spaces, and empty words are skipped below, so runs of spaces
        // collapse to one.
        string[] words = text.Replace("\n", " ").Split(' ');
        StringBuilder sb = new StringBuilder();
        int line = 1;
        int length = 0;
        foreach (string word in words) {
            if (word.Length == 0) {
                continue;
            }
            if (length > 0) {
                // A break is inserted only while lines remain; on line maxLine every further word
                // is joined with a space however long the line grows, and a word longer than
                // lineLength is never split. For "aa bb cc" with width 5 and maxLine 2, "aa bb"
                // fills exactly 5, then 5 + 1 + 2 > 5 breaks before "cc".
                if (line < maxLine && length + 1 + word.Length > lineLength) {
                    sb.Append('\n');
                    line++;
                    length = 0;
                }
                else {
                    sb.Append(' ');
                    length++;
                }
            }
            sb.Append(word);
            length += word.Length;
        }
        return sb.ToString();
    }

    /// <summary>
    /// 記号（句読点・記号類・制御文字）を含むか
    /// </summary>
    public static bool IsContainsSymbol(string text)
    {
        if (string.IsNullOrEmpty(text)) {
            return false;
        }
        foreach (char c in text) {
            // Unicode categories are used, so full-width and CJK punctuation and symbols count
            // too, while spaces, letters and digits do not.
            if (char.IsPunctuation(c) || char.IsSymbol(c) || char.IsControl(c)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 名前に使える文字だけか（ひらがな・カタカナ・漢字・英数字・長音・空白）
    /// </summary>
    public static bool TestCharacterNameCode(string name)
    {
        if (string.IsNullOrEmpty(name)) {
            return false;
        }
        foreach (char c in name) {
            if (c >= '0' && c <= '9') continue;
            if (c >= 'A' && c <= 'Z') continue;
            if (c >= 'a' && c <= 'z') continue;
            if (c == ' ' || c == '\u3000') continue;
            if (c >= '\uFF10' && c <= '\uFF19') continue;      // 全角数字
            if (c >= '\uFF21' && c <= '\uFF3A') continue;      // 全角英大文字
            if (c >= '\uFF41' && c <= '\uFF5A') continue;      // 全角英小文字
            if (c >= '\u3041' && c <= '\u3096') continue;      // ひらがな
            // The range stops at U+30FA, so the katakana middle dot ・ (U+30FB) is rejected.
            if (c >= '\u30A1' && c <= '\u30FA') continue;      // カタカナ
            if (c == '\u30FC' || c == '\u30FD' || c == '\u30FE' || c == '\u309D' || c == '\u309E') continue;  // ー ヽ ヾ ゝ ゞ
            if (c == '\u3005') continue;                       // 々
            if (c >= '\u4E00' && c <= '\u9FFF') continue;      // 漢字
            if (c >= '\u3400' && c <= '\u4DBF') continue;      // 漢字拡張A
            // The two excluded characters are × and ÷, which sit inside this Latin range.
            if (c >= '\u00C0' && c <= '\u024F' && c != '\u00D7' && c != '\u00F7') continue;    // アクセント付きラテン文字
            // Any other character, including half-width katakana, symbols and surrogate halves,
            // makes the whole name invalid.
            return false;
        }
        return true;
    }

    /// <summary>
    /// 半角カタカナを含むか
    /// </summary>
    public static bool IsKatakanaHalf(string text)
    {
        if (string.IsNullOrEmpty(text)) {
            return false;
        }
        foreach (char c in text) {
            // The range also covers the half-width punctuation 。「」、・ and the two sound marks, so
            // any of those alone makes this true.
            if (c >= '\uFF61' && c <= '\uFF9F') {
                return true;
            }
        }
        return false;
    }

    // 半角 U+FF61..U+FF9F に対応する全角
    private const string katakanaFull =
        "。「」、・ヲァィゥェォャュョッーアイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワン゛゜";

    /// <summary>
    /// 半角カタカナを全角カタカナへ変換する（濁点・半濁点は前の文字と合成する）
    /// </summary>
    public static string ToKatakanaFromKatakanaHalf(string text)
    {
        if (string.IsNullOrEmpty(text)) {
            return text;
        }
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++) {
            char c = text[i];
            if (c < '\uFF61' || c > '\uFF9F') {
                sb.Append(c);
                continue;
            }
            // The table is indexed by offset from U+FF61, so katakanaFull must keep exactly 63
            // characters in half-width order.
            char full = katakanaFull[c - '\uFF61'];
            char next = (i + 1 < text.Length) ? text[i + 1] : '\0';
            // A following sound mark is merged and skipped with i++. ｶ plus ﾞ gives カ + 1 = ガ, and
            // ﾊ plus ﾟ gives ハ + 2 = パ, because the voiced forms follow the base letter in
            // Unicode. A mark after a letter that cannot take it is converted on its own in the
            // next pass, so ｱﾞ becomes ア゛.
            if (next == '\uFF9E') {         // ﾞ
                if (full == 'ウ') {
                    sb.Append('ヴ');
                    i++;
                    continue;
                }
                if ((full >= 'カ' && full <= 'ト') || (full >= 'ハ' && full <= 'ホ')) {
                    sb.Append((char)(full + 1));
                    i++;
                    continue;
                }
            }
            else if (next == '\uFF9F') {    // ﾟ
                if (full >= 'ハ' && full <= 'ホ') {
                    sb.Append((char)(full + 2));
                    i++;
                    continue;
                }
            }
            sb.Append(full);
        }
        return sb.ToString();
    }

    //============================================================
    // カラー
    //============================================================

    /// <summary>
    /// 0～255 の値からカラーを作る
    /// </summary>
    public static Color MakeColor(int r, int g, int b, int a)
    {
        // Nothing is clamped: each value is divided by 255, so 128 gives about 0.502, and values
        // outside 0-255 give components outside 0-1.
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    /// <summary>
    /// RGB を半分にする（アルファはそのまま）
    /// </summary>
    public static Color HalfColor(Color color)
    {
        return new Color(color.r * 0.5f, color.g * 0.5f, color.b * 0.5f, color.a);
    }

    /// <summary>
    /// RGB を倍にする（1 で頭打ち、アルファはそのまま）。HalfColor の逆
    /// </summary>
    public static Color DoubleColor(Color color)
    {
        // Because of the cap at 1, this undoes HalfColor exactly, but HalfColor after DoubleColor
        // loses anything above 0.5: a red of 0.8 doubles to 1 and halves back to 0.5.
        return new Color(Mathf.Min(color.r * 2f, 1f), Mathf.Min(color.g * 2f, 1f), Mathf.Min(color.b * 2f, 1f), color.a);
    }

    //============================================================
    // オブジェクト
    //============================================================

    /// <summary>
    /// どれかが null（破棄済みの Unity オブジェクトを含む）なら true
    /// </summary>
    public static bool AnyNull(params object[] objects)
    {
        // A single null argument arrives as a null array and counts as null; calling with no
        // arguments gives false.
        if (objects == null) {
            return true;
        }
        foreach (object obj in objects) {
            if (obj == null) {
                return true;
            }
            UnityEngine.Object uo = obj as UnityEngine.Object;
            // Unity's == reports a destroyed object as null while the reference is still set. The
            // as cast yields null for non-Unity objects, so the ReferenceEquals test limits this
            // check to Unity objects.
            if (!ReferenceEquals(uo, null) && uo == null) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 配列を size 個に確保し直す（既存の要素は残す）
    /// </summary>
    public static void AllocArray<T>(ref T[] array, int size)
    {
        if (array == null) {
            // A new array holds only defaults. Array.Resize keeps the first min(old, size)
            // elements, dropping the tail when shrinking and filling new slots with default when
            // growing.
            array = new T[size];
        }
        else if (array.Length != size) {
            Array.Resize(ref array, size);
        }
    }

    /// <summary>
    /// 子孫から名前の一致するものを深さ優先で探す（parent 自身は対象外）。
    /// includeInactive が false なら非アクティブなオブジェクトとその子は探さない
    /// </summary>
    public static Transform FindChild(Transform parent, string name, bool includeInactive = true)
    {
        if (parent == null || string.IsNullOrEmpty(name)) {
            return null;
        }
        int count = parent.childCount;
        for (int i = 0; i < count; i++) {
            Transform child = parent.GetChild(i);
            if (child == null) {
                continue;
            }
            // Checking activeSelf is enough, because an inactive child's subtree is not searched
            // either.
            if (!includeInactive && !child.gameObject.activeSelf) {
                continue;
            }
            if (child.name == name) {
                return child;
            }
            // The search is depth-first, so an earlier child's whole subtree is searched before
            // later siblings, and a deep match in the first branch wins over a shallow one in the
            // second.
            Transform found = FindChild(child, name, includeInactive);
            if (found != null) {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// obj とその子孫すべてのレイヤーを変更する
    /// </summary>
    public static void SetLayer(GameObject obj, int layer)
    {
        if (obj == null) {
            return;
        }
        // The layer is set on every descendant, active or not.
        obj.layer = layer;
        Transform tr = obj.transform;
        int count = tr.childCount;
        for (int i = 0; i < count; i++) {
            Transform child = tr.GetChild(i);
            if (child != null) {
                SetLayer(child.gameObject, layer);
            }
        }
    }

    /// <summary>
    /// レイヤー 0 のステートが name を再生中か
    /// </summary>
    public static bool IsPlayingAnimation(Animator animator, string name)
    {
        if (animator == null || string.IsNullOrEmpty(name)) {
            return false;
        }
        // Only the current state of layer 0 is checked; IsName accepts either the state name or
        // its full path.
        return animator.GetCurrentAnimatorStateInfo(0).IsName(name);
    }

    /// <summary>
    /// PC（モバイル以外）で動作しているか
    /// </summary>
    public static bool IsPlatformPC
    {
        get {
            RuntimePlatform platform = Application.platform;
            // Every platform other than iOS and Android counts as PC, the editor included.
            return (platform != RuntimePlatform.IPhonePlayer && platform != RuntimePlatform.Android);
        }
    }
}
