using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

// NGUI のウィジェットの基本
public abstract class AbstractWidget : MonoBehaviour
{
	/// <summary>
	/// Base of every panel, cell, gauge and drawer: the scene's root, the player, sound effects,
	/// whether buttons may be used, the default alert button handlers, and the text helpers
	/// (kinsoku line breaking, NG words).
	/// </summary>

	//----------------------------------------------------------------
	// ルート
	private AbstractRoot root;

	protected AbstractRoot Root
	{
		get {
			if (root == null) {
				// A widget under a root uses that root; one placed elsewhere (a name plate, a
				// cell moved out of its panel) uses the scene's root.
				root = GetComponentInParent<AbstractRoot>();
				if (root == null) {
					root = AbstractRoot.Find();
				}
			}
			return root;
		}
	}

	// プレイヤー
	protected HumanData playerData
	{
		get {
			return WorldData.PlayerData;
		}
	}

	//----------------------------------------------------------------
	// 効果音
	// With isCheckEnableButtons the sound is left out while buttons are not accepted.
	protected void playSE(string seName, bool isCheckEnableButtons = false)
	{
		if (isCheckEnableButtons && !isEnableButtons) {
			return;
		}
		GameSystem.Instance.AudioManager.PlaySE(seName);
	}

	//----------------------------------------------------------------
	// ボタン操作の有効・無効
	// Off during the screen fade and scene change, and while the save to the server runs.
	protected virtual bool isEnableButtons
	{
		get {
			GameSystem system = GameSystem.Instance;
			if (system != null && (system.IsNowFade || system.IsSceneChangeNow)) {
				return false;
			}
			AbstractRoot currentRoot = Root;
			if (currentRoot != null && currentRoot.NowServerSaving) {
				return false;
			}
			return true;
		}
	}

	//----------------------------------------------------------------
	// アラートのボタン(AlertPanel.ButtonParam からメソッド名で呼ばれる)
	protected virtual void alertCloseButtonClick()
	{
		playSE("se_cancel");
	}

	protected virtual void alertOKButtonClick()
	{
		playSE("se_ok");
	}

	//----------------------------------------------------------------
	// 文字の色
	protected static Color DefaultTextColor
	{
		get {
			return AbstractRoot.DefaultTextColor;
		}
	}

	protected static Color WarningTextColor
	{
		get {
			return AbstractRoot.WarningTextColor;
		}
	}

	//----------------------------------------------------------------
	// 禁則処理
	//----------------------------------------------------------------

	// 行頭禁則文字(行の先頭に来てはいけない)
	private const string noStartChars = "、。，．,.:;?!？！：；・…‥ー―‐-~〜」』）〕］｝〉》】〙〗〟’”)]}>ゝゞヽヾ々ぁぃぅぇぉっゃゅょゎゕゖァィゥェォッャュョヮヵヶ｡｣､･ｰｧｨｩｪｫｬｭｮｯﾞﾟ";

	// 行末禁則文字(行の末尾に来てはいけない)
	private const string noEndChars = "「『（〔［｛〈《【〘〖〝‘“([{<｢";

	// NGUI の書式(幅を持たない)
	private static readonly Regex markupRegex = new Regex(@"\G\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bisuc]|/?sub|/?sup|url=[^\]]*|/url)\]");

	private enum UnitKind {
		Char,		// 1文字(全角など)
		Word,		// 半角英数字の並び(途中で改行しない)
		Space,		// 半角スペース(改行位置では消える)
		Markup,		// 書式
		NewLine,	// 改行
	}

	private struct TextUnit
	{
		public UnitKind Kind;
		public string Text;
		public float Width;
	}

	// ラベルの幅と文字の大きさで禁則処理した文字列
	public static string GetKinsokuText(UILabel label, string text)
	{
		if (label == null) {
			return text;
		}
		return GetKinsokuText(text, label.width, label.fontSize);
	}

	// 幅 width に大きさ fontSize の文字を並べたときの禁則処理した文字列
	// Full-width characters take fontSize and half-width ones half of it. Lines are filled up to
	// width; a line may not start with closing punctuation or small kana and may not end with an
	// opening bracket, so characters move to the next line as needed. Runs of half-width letters
	// are kept whole unless one alone is wider than a line.
	public static string GetKinsokuText(string text, int width, int fontSize)
	{
		if (string.IsNullOrEmpty(text) || width <= 0 || fontSize <= 0) {
			return text;
		}
		List<TextUnit> units = splitUnits(text, fontSize);
		StringBuilder result = new StringBuilder();
		List<TextUnit> line = new List<TextUnit>();
		float lineWidth = 0f;
		// Leading spaces are dropped only on lines made by wrapping.
		bool isWrapped = false;

		for (int i = 0; i < units.Count; i++) {
			TextUnit unit = units[i];
			if (unit.Kind == UnitKind.NewLine) {
				appendLine(result, line, true);
				line.Clear();
				lineWidth = 0f;
				isWrapped = false;
				continue;
			}
			if (unit.Kind == UnitKind.Word && unit.Width > width) {
				// A word wider than a whole line is broken into its characters.
				units.RemoveAt(i);
				units.InsertRange(i, splitWord(unit, fontSize));
				i--;
				continue;
			}
			if (lineWidth + unit.Width <= width || !hasVisible(line)) {
				if (unit.Kind == UnitKind.Space && isWrapped && !hasVisible(line)) {
					continue;
				}
				line.Add(unit);
				lineWidth += unit.Width;
				continue;
			}
			if (unit.Kind == UnitKind.Space) {
				// The break takes the place of the space.
				appendLine(result, line, true);
				line.Clear();
				lineWidth = 0f;
				isWrapped = true;
				continue;
			}

			// 改行位置を禁則で前に戻す
			List<TextUnit> pending = new List<TextUnit>(line);
			pending.Add(unit);
			int breakIndex = line.Count;
			while (breakIndex > 0 && isForbiddenBreak(pending, breakIndex)) {
				breakIndex--;
			}
			if (!hasVisible(pending.GetRange(0, breakIndex))) {
				if (isNoStart(unit)) {
					// Nothing can move down, so the punctuation hangs at the end of this line.
					line.Add(unit);
					appendLine(result, line, true);
					line.Clear();
					lineWidth = 0f;
					isWrapped = true;
					continue;
				}
				breakIndex = line.Count;
			}
			appendLine(result, pending.GetRange(0, breakIndex), true);
			line.Clear();
			lineWidth = 0f;
			isWrapped = true;
			for (int j = breakIndex; j < pending.Count; j++) {
				if (pending[j].Kind == UnitKind.Space && !hasVisible(line)) {
					continue;
				}
				line.Add(pending[j]);
				lineWidth += pending[j].Width;
			}
		}
		appendLine(result, line, false);
		return result.ToString();
	}

	// 文字列を単位に分ける
	private static List<TextUnit> splitUnits(string text, int fontSize)
	{
		List<TextUnit> units = new List<TextUnit>();
		int index = 0;
		while (index < text.Length) {
			char c = text[index];
			TextUnit unit = new TextUnit();
			if (c == '[') {
				Match match = markupRegex.Match(text, index);
				if (match.Success) {
					unit.Kind = UnitKind.Markup;
					unit.Text = match.Value;
					unit.Width = 0f;
					units.Add(unit);
					index += match.Length;
					continue;
				}
			}
			if (c == '\n') {
				unit.Kind = UnitKind.NewLine;
				unit.Text = "\n";
			}
			else if (c == '\r') {
				index++;
				continue;
			}
			else if (c == ' ') {
				unit.Kind = UnitKind.Space;
				unit.Text = " ";
				unit.Width = charWidth(c, fontSize);
			}
			else if (isWordChar(c)) {
				int end = index;
				float wordWidth = 0f;
				while (end < text.Length && isWordChar(text[end])) {
					// A markup tag ends the word so that it keeps zero width.
					if (text[end] == '[' && markupRegex.Match(text, end).Success) {
						break;
					}
					wordWidth += charWidth(text[end], fontSize);
					end++;
				}
				unit.Kind = UnitKind.Word;
				unit.Text = text.Substring(index, end - index);
				unit.Width = wordWidth;
				units.Add(unit);
				index = end;
				continue;
			}
			else if (char.IsHighSurrogate(c) && index + 1 < text.Length) {
				unit.Kind = UnitKind.Char;
				unit.Text = text.Substring(index, 2);
				unit.Width = fontSize;
				units.Add(unit);
				index += 2;
				continue;
			}
			else {
				unit.Kind = UnitKind.Char;
				unit.Text = c.ToString();
				unit.Width = charWidth(c, fontSize);
			}
			units.Add(unit);
			index++;
		}
		return units;
	}

	private static List<TextUnit> splitWord(TextUnit word, int fontSize)
	{
		List<TextUnit> units = new List<TextUnit>();
		foreach (char c in word.Text) {
			TextUnit unit = new TextUnit();
			unit.Kind = UnitKind.Char;
			unit.Text = c.ToString();
			unit.Width = charWidth(c, fontSize);
			units.Add(unit);
		}
		return units;
	}

	// 半角英数字(単語になる)
	private static bool isWordChar(char c)
	{
		return c > ' ' && c < 0x7f && noStartChars.IndexOf(c) < 0 && noEndChars.IndexOf(c) < 0;
	}

	private static float charWidth(char c, int fontSize)
	{
		bool isHalf = c < 0x100 || (c >= 0xff61 && c <= 0xff9f);
		return isHalf ? fontSize * 0.5f : fontSize;
	}

	private static bool hasVisible(List<TextUnit> units)
	{
		foreach (TextUnit unit in units) {
			if (unit.Kind != UnitKind.Markup && unit.Kind != UnitKind.Space) {
				return true;
			}
		}
		return false;
	}

	private static bool isNoStart(TextUnit unit)
	{
		return unit.Kind == UnitKind.Char && noStartChars.IndexOf(unit.Text[0]) >= 0;
	}

	private static bool isNoEnd(TextUnit unit)
	{
		return unit.Kind == UnitKind.Char && noEndChars.IndexOf(unit.Text[0]) >= 0;
	}

	// index の前で改行すると禁則になるか
	private static bool isForbiddenBreak(List<TextUnit> units, int index)
	{
		for (int i = index; i < units.Count; i++) {
			if (units[i].Kind != UnitKind.Markup) {
				if (isNoStart(units[i])) {
					return true;
				}
				break;
			}
		}
		for (int i = index - 1; i >= 0; i--) {
			if (units[i].Kind != UnitKind.Markup) {
				return isNoEnd(units[i]);
			}
		}
		return false;
	}

	private static void appendLine(StringBuilder result, List<TextUnit> line, bool isNewLine)
	{
		// Spaces at the end of a line are dropped.
		int last = line.Count - 1;
		while (last >= 0 && line[last].Kind == UnitKind.Space) {
			last--;
		}
		for (int i = 0; i <= last; i++) {
			result.Append(line[i].Text);
		}
		if (isNewLine) {
			result.Append('\n');
		}
	}

	//----------------------------------------------------------------
	// NGワード
	//----------------------------------------------------------------

	// NGワードの一覧(テキストリソース "NGWord"、1行に1語)
	private static List<string> ngWords;

	// NGワードを含むか(大文字・小文字は区別しない)
	public static bool IsNGWord(string word)
	{
		if (string.IsNullOrEmpty(word)) {
			return false;
		}
		if (ngWords == null) {
			string[] lines = ResourceLoad.Textlines("NGWord");
			if (lines == null) {
				// Not loadable yet (no resource loader); tried again on the next check.
				return false;
			}
			ngWords = new List<string>();
			foreach (string line in lines) {
				string ng = (line != null) ? line.Trim() : null;
				if (!string.IsNullOrEmpty(ng)) {
					ngWords.Add(ng.ToLowerInvariant());
				}
			}
		}
		string target = word.ToLowerInvariant();
		foreach (string ng in ngWords) {
			if (target.Contains(ng)) {
				return true;
			}
		}
		return false;
	}
}
