/*
 * Shows a finished quest's reward through QuestInfoDrawer and plays a sound on start. Initialize
 * stores the quest and close callback before base initialization. AdjustTalk moves the window down
 * and disables the panel for half a second.
 */
using UnityEngine;

/// <summary>
/// ミッション報酬パネル
/// </summary>
[RequireComponent(typeof(QuestInfoDrawer))]
public class MissionReportPanel : AbstractPanel
{
	private QuestData.Current quest;

	/// <summary>
	/// 開始時に呼ばれる
	/// </summary>
	private void Start()
	{
		playSE("se_get");
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="quest">クエスト情報</param>
	/// <param name="closeDelegate">閉じる際に呼ばれるコールバック</param>
	public void Initialize( QuestData.Current quest, CloseDelegate closeDelegate )
	{
		this.quest = quest;
		this.closeDelegate = closeDelegate;

		QuestInfoDrawer drawer = GetComponent<QuestInfoDrawer>();
		if( drawer != null )
		{
			drawer.Initialize( playerData, quest, false );
		}

		base.initialize();
	}
	public override void Close ()
	{
		// For quest ID 212 only, Root is treated as an AreaRoot and its main panel's buttons are
		// refreshed before closing.
		if (quest != null && quest.QuestID == 212) {
            var main = Root as AreaRoot;
			main.MainPanel.RefleshButton ();
		}
		base.Close ();
	}
	/// <summary>
	/// 台詞調整
	/// </summary>
	public void AdjustTalk()
	{
		Transform trans = transform.Find("MaskCollider");
		if( trans != null )
		{
			UISprite sprite = trans.GetComponent<UISprite>();
			if( sprite != null )
			{
				// Sets the mask sprite's alpha to 1/255, which leaves it almost transparent.
				sprite.alpha = 1/255f;
			}
		}

		trans = transform.Find("Window");
		if( trans != null )
		{
			Vector3 position = trans.localPosition;
			position.y = -115;	//下にずらす
			trans.localPosition = position;
		}

		// The panel is disabled now and re-enabled 0.5 s later by delayPanelEnable, which Invoke
		// calls by name.
		PanelEnabled = false;
		Invoke("delayPanelEnable", 0.5f);
	}

	private void delayPanelEnable()
	{
		PanelEnabled = true;
	}
}
