/*
 * Scans every .cs file under the folder above Resources.Root for SystemText keys, checks that each
 * key read has text, and that each string.Format over one key's text is given as many arguments as
 * its highest placeholder needs. The second test drives the name input panel: blank input raises
 * the empty-name alert, a real name is confirmed and handed to the callback.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The text table (Resources/Text/SystemText_en.txt) read through SystemTextExt: a row for every SystemText key src/ reads,
// and a name check that refuses an empty name with its error text.
[Collection("Game")]
public class SystemTextTests
{
	/// <summary>
	/// The lookbehind skips matches preceded by a word character or a dot, such as
	/// Other.SystemText.X.
	/// </summary>
	static readonly Regex key = new Regex(@"(?<![\w.])SystemText\.(\w+)");
	// string.Format whose format is the text of one key: SystemText.X.GetText() or SystemTextExt.GetText(SystemText.X)
	static readonly Regex format = new Regex(@"(?<![\w.])[Ss]tring\.Format\s*\(\s*(?:SystemText\.(\w+)\.GetText\s*\(\s*\)|SystemTextExt\.GetText\s*\(\s*SystemText\.(\w+)\s*\))");

	/// <summary>
	/// Starts right after the format key and counts commas at depth 0 until the call's closing
	/// bracket; each is one more argument. For ", x, f(y, z))" the count is 2. Text inside double
	/// quotes is skipped, and a backslash skips the character after it.
	/// </summary>
	static int arguments(string code, int at)	// the arguments after the format, up to the call's closing parenthesis
	{
		int depth = 0, count = 0;
		for (; at < code.Length; at++)
		{
			char c = code[at];
			if (c == '(' || c == '[' || c == '{') depth++;
			else if (c == ')' || c == ']' || c == '}') { if (depth-- == 0) return count; }
			else if (c == ',' && depth == 0) count++;
			else if (c == '"') while (code[++at] != '"') if (code[at] == '\\') at++;
		}
		return count;
	}

	static int slots(string text)
	{
		// One more than the highest placeholder index: "{0} and {2:N0}" gives 3, and text without
		// placeholders gives 0.
		return Regex.Matches(text, @"\{(\d+)[^}]*\}").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value) + 1).DefaultIfEmpty(0).Max();
	}

	[Fact]
	public void EveryKeyReadHasARowWithTheSlotsItsCallersFill()
	{
		string src = Path.GetDirectoryName(Resources.Root);
		// SystemText.cs is left out because it declares the keys rather than reading them.
		var code = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories).Where(f => Path.GetFileName(f) != "SystemText.cs").Select(File.ReadAllText).ToList();
		var read = code.SelectMany(c => key.Matches(c).Cast<Match>().Select(m => m.Groups[1].Value)).Distinct()
			.Where(n => Enum.IsDefined(typeof(SystemText), n)).ToList();
		// The large count guards against a scan that found no sources and would pass vacuously.
		Assert.True(read.Count > 1000);
		Assert.Empty(read.Where(n => ((SystemText)Enum.Parse(typeof(SystemText), n)).GetText() == null));

		var args = code.SelectMany(c => format.Matches(c).Cast<Match>().Select(m => new { Key = m.Groups[1].Value + m.Groups[2].Value, Count = arguments(c, m.Index + m.Length) }))
			.GroupBy(f => f.Key, f => f.Count).ToDictionary(g => g.Key, g => g.Max());
		Assert.True(args.Count > 200);
		Assert.Empty(args.Where(a => slots(((SystemText)Enum.Parse(typeof(SystemText), a.Key)).GetText()) != a.Value).Select(a => a.Key));
	}

	[Fact]
	public void EmptyNameIsRefusedWithItsErrorAndANameGoesOn()
	{
		GameFixture.Player();
		var root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
		Engine.Step(0.1f);
		try
		{
			string named = null;
			var panel = root.AddNameInputPanel(NameInputPanel.Modes.CharacterName, "", "", "", n => named = n).GetComponent<NameInputPanel>();
			// Spaces alone count as an empty name.
			panel.InputField.value = "  ";
			panel.DecisionButtonClick();
			Assert.Contains(SystemText.NameInputErrorEmpty.GetText(), root.FindPanels<AlertPanel>().Last().MessageLabel.text.Replace("\n", " "));
			root.FindPanels<AlertPanel>().Last().Button1Click();	// Back: the name step stays
			Assert.Null(named);

			panel.InputField.value = "Alan";
			panel.DecisionButtonClick();
			Assert.Contains("\"Alan\"", root.FindPanels<AlertPanel>().Last().MessageLabel.text);	// NameInputConfirm
			root.FindPanels<AlertPanel>().Last().Button2Click();	// Yes
			Assert.Equal("Alan", named);
		}
		finally
		{
			UnityEngine.Object.Destroy(root.gameObject);
			Engine.Step(0.1f);
		}
	}
}
