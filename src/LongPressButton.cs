/*
 * Sends messages to a chosen GameObject when the attached button is pressed, and again at a fixed
 * interval while it is held. Initialize sets the target, the two method names and the interval;
 * until then, Update and OnPress only track the pressed flag. OnPress sends the press message and
 * starts the timer, and Update sends the repeat message each time the timer runs out. Hover-out,
 * drag-out and disabling stop the repeats by clearing the flag.
 */
using UnityEngine;

/// <summary>
/// 長押しを判定するボタン
/// </summary>
[RequireComponent(typeof(UIButton))]
public class LongPressButton : MonoBehaviour
{
    /// <summary>長押し判定値</summary>
    private float interval = 0;

    /// <summary>次の処理を行えるようになるまでの時間</summary>
    float nextTime = 0;
    /// <summary>押されているかどうか</summary>
    private bool isPress = false;

    /// <summary>押されているかどうか</summary>
    public bool IsPress
    {
        get
        {
            return this.isPress;
        }
    }

    /// <summary>実行するメソッドの存在するオブジェクト</summary>
    private GameObject methodObject;
    /// <summary>押した際に行うメソッド名</summary>
    private string pressMethodName;
    /// <summary>長押ししている間に行うメソッド名</summary>
    private string intervalMethodName;

	void Update()
	{
		if (methodObject == null)
		{
			return;
		}
		// Uses real time, so repeats keep their pace when Time.timeScale changes; with interval
		// 0.2 a held button repeats about five times a second, limited by the frame rate.
		if (isPress && nextTime < Time.realtimeSinceStartup)
		{
			nextTime = Time.realtimeSinceStartup + interval;
			sendMessage(intervalMethodName);
		}
	}

	/// <summary>
	/// ボタンが押されたか押されていないか
	/// </summary>
	void OnPress(bool pressed)
	{
		// The flag is set before the target check, so IsPress follows the button even before
		// Initialize.
		this.isPress = pressed;
		if (methodObject == null)
		{
			return;
		}
		// The first repeat comes one full interval after the press, not on the next frame.
		nextTime = Time.realtimeSinceStartup + interval;
		if (pressed)
		{
			sendMessage(pressMethodName);
		}
	}

	/// <summary>
	/// ボタン外にマウスカーソルがあたり、プレスが消費されたときの挙動
	/// isPressをfalseにして処理を終了
	/// </summary>
	void OnHoverOut()
	{
		this.isPress = false;
	}

	/// <summary>
	/// ボタンを長押ししてドラッグし、ボタン範囲外でドラッグをやめたときの挙動
	/// isPressをfalseにして処理を終了
	/// </summary>
	void OnDragOut()
	{
		this.isPress = false;
	}

	/// <summary>
	/// 非表示になった場合
	/// isPressをfalseにして処理を終了
	/// </summary>
	void OnDisable()
	{
		this.isPress = false;
	}

	/// <summary>
	/// 呼び出し先のGameObjectを元に押したとき、長押しの処理をするmethodを代入
	/// </summary>
	public void Initialize(GameObject methodObject, string pressMethodName,
	    string intervalMethodName, float interval)
	{
		this.methodObject = methodObject;
		this.pressMethodName = pressMethodName;
		this.intervalMethodName = intervalMethodName;
		this.interval = interval;
	}

	/// <summary>
	/// methodObjectとその中のmethodNameを取得し、オブジェクト内をsendMessageで検索し処理するメソッドを取得
	/// </summary>
	private void sendMessage(string methodName)
	{
		if (methodObject != null && methodName != null)
		{
			// SendMessage calls the named method on every component of the target, and Unity logs
			// an error when no component has it.
			methodObject.SendMessage(methodName);
		}
	}
}
