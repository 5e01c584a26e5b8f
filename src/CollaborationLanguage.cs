/*
 * Every 60 seconds, looks up a notice record that is a campaign and within its active dates. The
 * collaboration button shows it in an alert with OK and Cancel. OK opens the notice URL and Cancel
 * just closes the alert.
 */
using UnityEngine;

public class CollaborationLanguage : MonoBehaviour
{
	// ポップアップ間隔.[s]
	private float tickTime;
	// ポップアップ中.
	private bool isStopTime;
	// 現在のコラボ告知情報.
	private MasterLocalNotice noticeCollaboration;

	public bool IsEnable
	{
		get
		{
			return (noticeCollaboration != null);
		}
	}

	// Use this for initialization
	void Awake()
	{
		initialyze();
	}

	// Update is called once per frame
	void Update()
	{
		if (!isStopTime)
		{
			tickTime += Time.deltaTime;
			if (tickTime > 60f)
			{
				initialyze();
			}
		}
	}

	/// <summary>
	/// IsEnable is false whenever this lookup leaves noticeCollaboration null.
	/// </summary>
	private void initialyze()
	{
		isStopTime = false;
		tickTime = 0f;
		noticeCollaboration = Master.GetNoticeRecord(n => n.IsCampaign && n.IsActiveDate);
	}

	public void OnClickCollaborationButton()
	{
		if(this.IsEnable)
		{
			// Pausing the timer keeps the notice from being replaced while the alert is open. Both
			// button handlers, named by string, restart the timer.
			isStopTime = true;
			if (noticeCollaboration != null)
			{
				AbstractRoot.Find().AddAlertPanel(AbstractRoot.AlertType.Large,
					noticeCollaboration.Message,
					new[]{
						new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "openCollaborationUrl")
						, new AlertPanel.ButtonParam(SystemText.Cancel.GetText(), gameObject, "cancelCollaboration")
					});

			}
		}
	}

	// コラボ告知URLへ
	private void openCollaborationUrl()
	{
		Application.OpenURL(noticeCollaboration.Url);
		this.isStopTime = false;
	}

	// キャンセル
	private void cancelCollaboration()
	{
		this.isStopTime = false;
	}
}
