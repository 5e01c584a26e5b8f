/*
 * Asks the player for a character name or an item name. Initialize sets the mode, default text,
 * length limit and labels. DecisionButtonClick checks the entered value with the mode's checker,
 * writes the normalized text back, and then asks for confirmation or shows the error. Confirming
 * passes the value once to the finished delegate and closes the panel.
 */
using UnityEngine;
using System;

#pragma warning disable 219

/// <summary>
/// キャラ名入力パネル
/// </summary>
public class NameInputPanel : AbstractPanel
{
    #region Constructor&Defatul members
    public enum Modes
    {
        /// <summary>
        /// キャラ名
        /// </summary>
        CharacterName,
        /// <summary>
        /// アイテム名
        /// </summary>
        ItemName,
    }
    private Modes mode;

    /// <summary>
    /// タイトル
    /// </summary>
    public UILabel TitleLabel = null;
    /// <summary>
    /// メッセージ
    /// </summary>
    public UILabel MessageLabel = null;
    /// <summary>
    /// 入力フィールド
    /// </summary>
    public UIInput InputField = null;

    /// <summary>
    /// 入力終了デリゲート
    /// </summary>
    protected FinishedDelegate finishedDelegate = null;

    #endregion
    #region PublicAccessor

    /// <summary>
    /// キャラ名入力
    /// </summary>
    bool isCharacterNameInput { get { return this.mode == Modes.CharacterName; } }

    /// <summary>
    /// 名前の入力した値
    /// </summary>
    public string InputValue
    {
        get
        {
            // An empty field falls back to the default text, so confirming without typing submits
            // the default name.
            if (string.IsNullOrEmpty(InputField.value) == true)
            {
                return InputField.defaultText;
            }
            else
            {
                return InputField.value;
            }
        }
        set
        {
            InputField.value = value;
        }
    }

    #endregion
    #region initialize

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="defaultName">初期名</param>
    public void Initialize(Modes mode, string defaultName, string message, string title, FinishedDelegate finishedDelegate, CloseDelegate closeDelegate = null)
    {
        base.initialize();
        this.mode = mode;
        this.finishedDelegate = finishedDelegate;
        this.closeDelegate = closeDelegate;
        if (InputField != null)
        {
            InputField.defaultText = defaultName;
            // Character names use WorldData.CharacterNameLimit; item names use the same 12 that
            // CheckItemName enforces.
            InputField.characterLimit = isCharacterNameInput ? WorldData.CharacterNameLimit : 12;
        }
        if (TitleLabel != null)
        {
            TitleLabel.text = title;
        }
        if (MessageLabel != null)
        {
            MessageLabel.text = message;
        }
    }

    #endregion

    /// <summary>
    /// 次へボタン
    /// </summary>
    public void DecisionButtonClick()
    {
        playSE("se_ok");
        string err;
        // The checked value replaces the field content, even when an error is shown. The
        // confirmation text and the delegate therefore both see the trimmed, converted name.
        InputValue = isCharacterNameInput ? CheckCharacterName(InputValue, out err) : CheckItemName(InputValue, out err);
        if(err == null)
        {
            string message = string.Format(SystemTextExt.GetText(SystemText.NameInputConfirm), InputValue);
            // No and Yes name handlers on this game object; Yes leads to
            // nameInputFinishButtonClick.
            Root.AddAlertPanel(AbstractRoot.AlertType.Normal,
                                message,    //メッセージ
                //ボタン
                new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.No),this.gameObject, "alertCloseButtonClick"),
                new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Yes),this.gameObject, "nameInputFinishButtonClick"));
        }
        else
        {
            Root.AddAlertPanel(AbstractRoot.AlertType.Normal,
                                err,    //メッセージ
                new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Back), this.gameObject, "alertOKButtonClick"));
        }
    }

    private void nameInputFinishButtonClick()
    {
        playSE("se_ok");
        if (finishedDelegate != null)
        {
            // Cleared after one call, so a repeated Yes cannot report the name twice.
            finishedDelegate(InputValue);
            finishedDelegate = null;
        }
        this.Close();
    }

    public static string CheckCharacterName(string inputName, out string err)
    {
        err = null;
        // A null name is treated as cancel and returns null with no error.
        if (inputName == null)//キャンセル
        {
            return null;
        }
        // Trimmed first, so a name made only of spaces is reported as empty.
        inputName = inputName.Trim();
        if (string.IsNullOrEmpty(inputName) || inputName.Length == 0)
        {
            err = SystemTextExt.GetText(SystemText.NameInputErrorEmpty);
        }
        else
        {
            if (UnityUtility.IsKatakanaHalf(inputName))
            {
                // Half-width katakana is converted before the length check, so the limit applies
                // to the converted text.
                inputName = UnityUtility.ToKatakanaFromKatakanaHalf(inputName);
            }
            // The checks run in the order length, character codes, NG words, and only the first
            // failure is reported. The normalized name is returned whether or not there is an
            // error.
            if (inputName.Length > WorldData.CharacterNameLimit)
            {
                err = string.Format(SystemTextExt.GetText(SystemText.NameInputErrorLimitOver), WorldData.CharacterNameLimit);
            }
            else if (!testCharacterNameCode(inputName))
            {
                err = SystemTextExt.GetText(SystemText.NameInputErrorInvalidCharacter);
            }
            else if (AbstractWidget.IsNGWord(inputName))
            {
                err = SystemTextExt.GetText(SystemText.NameInputErrorNGWord);
            }
        }
        return inputName;
    }

    private static bool testCharacterNameCode(string name)
    {
        return UnityUtility.TestCharacterNameCode(name);
    }

    public static string CheckItemName(string inputName, out string err)
    {
        err = null;
        if (inputName == null)//キャンセル
        {
            return null;
        }
        inputName = inputName.Trim();
        if (string.IsNullOrEmpty(inputName) || inputName.Length == 0)
        {
            err = SystemTextExt.GetText(SystemText.NameInputErrorEmpty);
        }
        else
        {
            // Item names have a fixed limit of 12 characters and reject symbols, with no katakana
            // conversion.
            if (inputName.Length > 12)
            {
                err = string.Format(SystemTextExt.GetText(SystemText.NameInputErrorLimitOver), 12);
            }
            else if (UnityUtility.IsContainsSymbol(inputName))
            {
                err = SystemTextExt.GetText(SystemText.NameInputErrorSymbol);
            }
            else if (AbstractWidget.IsNGWord(inputName))
            {
                err = SystemTextExt.GetText(SystemText.NameInputErrorNGWord);
            }
        }
        return inputName;
    }

    /// <summary>
    /// Receives the checked name when the player confirms it.
    /// </summary>
    public delegate void FinishedDelegate(string inputName);
}
