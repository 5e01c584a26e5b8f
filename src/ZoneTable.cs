/*
 * Controls a table where food is put down and eaten, and where a fortune can be drawn. The food
 * placed here is found once at initialize. Actions exist only at home or in a pub, and only while
 * sitting: eating when food is present, putting food when it is not. StartFortune picks a random
 * fortune, then either shows an alert whose OK button ends it or ends it at once. endFortune
 * grants the fortune's item.
 */
using UnityEngine;

// テーブルタイプのゾーンを制御.
public class ZoneTable : Zone
{
	// 行動タイプ.
	public enum ActionType
	{
		None = 0,
		EatFood,			// 食べ物を食べる.
		PutFood,			// 食べ物を置く.
	};

    // インテリアアイテム位置.
    protected override Transform itemMarker
    {
        get { return transform.Find("1"); }
    }

	/// <summary>
	/// Holds the fortune between StartFortune and endFortune; it is cleared once the fortune ends.
	/// </summary>
	MasterFortune	currentFortune	= null;

	// 行動タイプを取得.
	public ActionType GetActionType(HumanData humanData)
	{
		// Being at home or in a pub is required first; both branches then still need the human to
		// be sitting.
		if (humanData.IsArrivedHome || AreaData.CurrentAreaType == AreaData.AreaType.Pub)
		{
			if (this.Info != null)
			{
				if (humanData.IsSitting)
				{	// アイテムが置かれている場合は、座っている時.
					return ActionType.EatFood;
				}
			}
			else
			{
				if (humanData.IsSitting)
				{	// アイテムが置かれていない場合も、座っている時のみ置ける.
					return ActionType.PutFood;
				}
			}
		}
		return ActionType.None;
	}

	// 行動名を取得.
	public override string GetActionName(HumanData humanData)
	{
		switch (this.GetActionType(humanData))
		{
			case ActionType.EatFood:
				return SystemTextExt.GetText(SystemText.ActionEatFood);
			case ActionType.PutFood:
				return SystemTextExt.GetText(SystemText.ActionPutFood);
		}
		return null;
	}

	// だれやねんの占いを開始.
	public void StartFortune(HumanData humanData, bool isPlayerPanel)
	{
		if (this.Info != null)
		{
			// Non-adults draw from the child fortunes, adults from the adult ones.
			MasterFortune	master	= (!humanData.IsAdult) ? Master.GetRandomChild() : Master.GetRandomAdult();
			if (master != null)
			{
				this.currentFortune		= master;
				humanData.CurrentFortune	= master;

				if (isPlayerPanel)
				{
					string	message	= string.Format(SystemTextExt.GetText(SystemText.FortuneMessage), this.Info.Item.Name, master.Message);
		            // The button calls "fortuneOkButtonClick" by name on this game object, so
		            // renaming that method breaks the OK button.
		            this.root.AddAlertPanel(AbstractRoot.AlertType.Normal, message,
		                                    new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "fortuneOkButtonClick", true, AtlasImage.button_foot_green));
				}
				else
				{
					this.endFortune(humanData, false);
				}
			}
		}
	}

	// 占いの結果のOKボタン.
	void fortuneOkButtonClick()
	{
		GameSystem.Instance.AudioManager.PlaySE("se_ok");
		// Ends the fortune for WorldData.PlayerData rather than for the human passed to
		// StartFortune.
		this.endFortune(WorldData.PlayerData, true);
	}

	// 占いを終了.
	void endFortune(HumanData humanData, bool isPlayerPanel)
	{
		if (this.currentFortune != null)
		{	// おみくじを所持していない時は、「大吉」で終了.
			// An ItemId of 0 grants nothing and just clears the fortune.
			if (this.currentFortune.ItemId != 0)
			{
				humanData.AddItem(this.currentFortune.ItemId, 1, false);

				if (isPlayerPanel)
				{	// プレイヤーで調べた時は、取得パネル（使用パネル）を表示.
					// The get panel appears only on the player-panel path.
					this.root.AddItemGetPanel(this.currentFortune.ItemId, ArticleType.Item, 1);
				}
			}

			this.currentFortune	= null;
		}
	}

	protected override void initialize()
	{
		base.initialize();
		
		// 食べ物の置き物情報を取得.
		this.Info	= WorldData.DropData.Find(this.ItemPoint, DropData.Kind.Food);
	}
}
