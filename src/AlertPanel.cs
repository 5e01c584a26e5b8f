/*
 * Shows a modal alert with a message, an optional title and up to three buttons, each described by
 * a ButtonParam. Awake records where each button slot sits in the editor. Initialize fills the
 * labels, shows one slot per parameter, and pauses all animals unless the world is already paused.
 * Each ButtonNClick closes the panel when its parameter asks for it, then sends the configured
 * message to its target object. Close and OnDestroy resume the animals only if this panel did the
 * pausing, and they clear newPause first so the resume happens once.
 */
using UnityEngine;

/// <summary>
/// アラートのパネル
/// </summary>
public class AlertPanel : AbstractPanel
{
    /// <summary>
    /// ボタンの設定情報
    /// </summary>
    public struct ButtonParam
    {
        /// <summary>
        /// A null or empty text makes IsExist false.
        /// </summary>
        public string ButtonText;          //!< ボタンに表示する文言、設定しないと表示しない
        public GameObject MethodObject;    //!< メソッド実行で
        public string MethodName;          //!< 実行するメソッド名
        public bool IsClose;               //!< ウインドウを閉じる処理あり
        public AtlasImage ButtonImage;     //!< ボタンで使用する画像、設定しなければ 「共通画像 / 小バナー / 次へ緑」になる

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="buttonText">ボタン文言</param>
        /// <param name="methodObject">メソッド処理が記述されているオブジェクト。設定しない場合はメソッド呼出なし</param>
        /// <param name="methodName">メソッド名</param>
        /// <param name="isClose">ボタン押下後にウインドウを閉じる場合は true 。 通常は true 、ウインドウを閉じないで連続で別のウインドウを開く場合などは false を指定すると良い</param>
        /// <param name="image">ボタンで使用する画像を指定できる、特に指定しない場合は AtlasImage.button_foot_green （共通画像 / 小バナー / 次へ緑）</param>
        public ButtonParam(string buttonText, GameObject methodObject = null, string methodName = null, bool isClose = true, AtlasImage image = AtlasImage.button_foot_green)
        {
            ButtonText = buttonText;
            MethodObject = methodObject;
            MethodName = methodName;
            IsClose = isClose;
            ButtonImage = image;
        }

        /// <summary>
        /// ボタンが存在する
        /// </summary>
        /// <value><c>true</c> if this instance is exist; otherwise, <c>false</c>.</value>
        public bool IsExist
        {
            get
            {
                return !string.IsNullOrEmpty(ButtonText);
            }
        }

        /// <summary>
        /// ボタンクリック
        /// </summary>
        public void SendMessage()
        {
            // Both the target object and the method name must be set; otherwise a click only does
            // whatever closing the button specifies. Unity's SendMessage calls the named method on
            // every component of MethodObject.
            if (null != MethodObject && null != MethodName)
            {
                MethodObject.SendMessage(MethodName);
            }
        }
    }

    /// <summary>
    /// Number of button slots; Buttons and buttonPositions are sized from it.
    /// </summary>
    private const int buttonMax = 3;

    private ButtonParam[] buttonParams = null;

    public UIButton[] Buttons = new UIButton[buttonMax];
    private Vector3[] buttonPositions = new Vector3[buttonMax];
    public UILabel MessageLabel;
    public UILabel TitleLabel;
    private bool newPause;

    public AlertPanel()
    {
    }

    /// <summary>
    /// ボタン内メソッドを送る
    /// </summary>
    /// <param name="ofs">ボタンインデックス</param>
    private void sendButtonMessage(int ofs)
    {
        // An index past the end of buttonParams sends nothing, so a slot without a parameter has
        // no action.
        if (buttonParams.Length > ofs)
        {
            buttonParams[ofs].SendMessage();
        }
    }

    private bool isCloseButton(int ofs)
    {
        // A slot with no parameter counts as a closing button, so clicking it closes the panel.
        return (buttonParams.Length <= ofs || buttonParams[ofs].IsClose);
    }

    private void Awake()
    {
        // Positions are captured before Initialize moves any button, so the original layout can be
        // restored on every use; a missing slot records Vector3.zero.
        for (int i = 0; i < Buttons.Length; i++)
        {
            buttonPositions[i] = null != Buttons[i] ?
                Buttons[i].transform.localPosition : Vector3.zero;
        }
    }

    public void Initialize(string messageText, ButtonParam[] buttonParams, string titleText = null, bool kinsoku = true)
    {
        base.initialize();

        this.buttonParams = buttonParams;

        if (null != MessageLabel)
        {
            //メッセージを設定
            if (kinsoku)
            {
                // Kinsoku line breaking is applied to the text after the default color prefix and
                // NGUI's "[-]" closing tag are added; with kinsoku false, the wrapped text is used
                // as is.
                MessageLabel.text = AbstractWidget.GetKinsokuText(MessageLabel, AbstractRoot.DefaultTextColorHex + messageText + "[-]");
            }
            else
            {
                MessageLabel.text = AbstractRoot.DefaultTextColorHex + messageText + "[-]";
            }
        }

        if (null != TitleLabel)
        {
            //タイトルを設定
            if (!string.IsNullOrEmpty(titleText))
            {
                TitleLabel.text = AbstractRoot.TitleTextColorHex + titleText + "[-]";
            }
            else
            {
                // A null or empty title clears the label rather than leaving text from an earlier
                // use.
                TitleLabel.text = null;
            }
        }

        // Parameters beyond the number of slots are ignored, and slots beyond the number of
        // parameters are hidden.
        int cnt = buttonParams.Length;
        for (int i = 0; i < Buttons.Length; i++)
        {
            if (null != Buttons[i])
            {
                if (i < cnt)
                {
                    //ボタンを表示
                    Buttons[i].gameObject.SetActive(true);
                    //ボタンの画像を変更する
                    UIButton button = Buttons[i].GetComponent<UIButton>();
                    if (null != button)
                    {
                        button.normalSprite = buttonParams[i].ButtonImage.GetName();
                    }
                    //ボタンの文言を変更する
                    UILabel label = Buttons[i].GetComponentInChildren<UILabel>();
                    if (null != label)
                    {
                        label.text = buttonParams[i].ButtonText;
                    }
                    //ボタンの座標を修正する
                    if (Buttons.Length > 2)
                    {
                        // With exactly two buttons, the first takes the third slot's recorded
                        // position and the second keeps its own. For example, slots 0 and 1 end up
                        // at positions 2 and 1. One or three buttons use their own slots.
                        if (cnt == 2 && i == 0)
                        {
                            Buttons[i].transform.localPosition = buttonPositions[2];
                        }
                        else
                        {
                            Buttons[i].transform.localPosition = buttonPositions[i];
                        }
                    }
                }
                else
                {
                    //使用しないボタンは非表示
                    Buttons[i].gameObject.SetActive(false);
                }
            }
        }

        // The panel pauses only when nothing else has paused the world, and it remembers that it
        // did, so it never resumes a pause owned by another caller.
        newPause = (!WorldData.IsPauseWorld);
        if (newPause)
        {
            WorldData.PauseAllAnimals(WorldData.PauseMode.Alert);
        }
    }

    /// <summary>
	/// Button1クリック
	/// </summary>
    public void Button1Click()
    {
        // Close runs before the message is sent, so the target method executes after this panel
        // has started closing.
        if (isCloseButton(0))
        {
            Close();
        }
        sendButtonMessage(0);
    }

    /// <summary>
    /// Button2クリック
    /// </summary>
    public void Button2Click()
    {
        if (isCloseButton(1))
        {
            Close();
        }
        sendButtonMessage(1);
    }

    /// <summary>
    /// Button3クリック
    /// </summary>
    public void Button3Click()
    {
        if (isCloseButton(2))
        {
            Close();
        }
        sendButtonMessage(2);
    }

    /// <summary>
    /// 閉じるクリック
    /// </summary>
    public override void Close()
    {
        if (newPause)
        {
            newPause = false;
            WorldData.ResumeAllAnimals(WorldData.PauseMode.Alert);
        }
        base.Close();
    }

    /// <summary>
	/// 打ち切られたとき
	/// </summary>
    private void OnDestroy()
    {
        // Covers destruction without Close. The pause is released, and if the inherited isClosed
        // flag is still false, the inherited closeDelegate is invoked once and cleared. These
        // steps run only while newPause is set, that is, when this panel paused the world and was
        // not closed through Close.
        if (newPause)
        {
            newPause = false;
            WorldData.ResumeAllAnimals(WorldData.PauseMode.Alert);
            if(!isClosed)
            {
                if(null != closeDelegate)
                {
                    closeDelegate();
                    closeDelegate = null;
                }
                isClosed = true;
            }
        }
    }
}
