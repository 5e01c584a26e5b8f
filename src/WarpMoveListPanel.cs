/*
 * Lists the player's warp slots and lets the current area be registered into one by spending item
 * 4441. Initialize pauses animals in Map mode and builds the cells, and LateUpdate refreshes the
 * scroll view once they exist. RegisterButtonClick remembers the chosen cell and opens a
 * confirmation alert whose buttons call methods on this object by name, so useWarpAreaRegistration
 * works on that saved cell. Close lifts the pause unless the panel is handing over to auto-move.
 */
using System;
using UnityEngine;

public class WarpMoveListPanel : AbstractListPanel {
	// メッセージラベル
	public UILabel MessageLabel;

	[SerializeField]
	private GameObject NotMoveMessageObject;

	[SerializeField]
	private UILabel NotMoveMessageLabel;

	// オートモードから戻ってくるのでポーズフラグが勝手にONにならないようにする
	private bool continuationPause = false;

	// 位置リセットのフラグ
	private bool resetPositionFlag = false;

	// 選択セル
	private WarpMoveListCell selectCell = null;

	#region プロパティ

	/// <summary>
	/// 現在のエリアを取得.
	/// </summary>
	public AreaName NowArea {
		get { return playerData.NowArea; }
	}

	#endregion

	#region 関数

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="closeDelegate">Close delegate.</param>
	public void Initialize(CloseDelegate closeDelegate = null)
	{
		this.closeDelegate = closeDelegate;

		WorldData.PauseAllAnimals(WorldData.PauseMode.Map);

		// 共通設定
		addCommonParts(SystemText.WarpMoveTitle.GetText(), true, true);

		// 各画面の共通処理
		base.initialize();

		// セルの作成
		createCellList();

		continuationPause = false;

		if (NotMoveMessageObject != null) {
			HumanData human = WorldData.PlayerData;
			// The no-move notice appears only when the player is restrained at home or in the dead
			// view, and then only for the two reasons checked here; a baby takes precedence over a
			// critical condition.
			if (human.IsHomeRestraint || human.IsDeadViewPC) {
				// 赤ちゃんがいる
				if (human.IsHaveBaby) {
					NotMoveMessageObject.SetActive(true);
					NotMoveMessageLabel.text = SystemText.BornNoMov.GetText();
				}
				// 致命的な状態
				else if (human.IsCriticalCondition) {
					NotMoveMessageObject.SetActive(true);
					NotMoveMessageLabel.text = SystemText.DailyCriticalNoMove.GetText();
				}
				else {
					NotMoveMessageObject.SetActive(false);
				}
			}
			else {
				NotMoveMessageObject.SetActive(false);
			}
		}

		WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.WarpMove, null, true);
	}

	/// <summary>
	/// 閉じる.
	/// </summary>
	public override void Close()
	{
		base.Close();

		// The resume runs after base.Close and is skipped when AutoMoveButtonClick set
		// continuationPause.
		if (!continuationPause) {
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Map);
		}
	}

	/// <summary>
	/// オートモードボタン押下イベント.
	/// </summary>
	public void AutoMoveButtonClick()
	{
		// If a close delegate was supplied, the panel clears it, keeps the Map pause and closes
		// itself. Without one, it opens the auto-move list with this panel's Close as that list's
		// close callback.
		if (closeDelegate != null) {
			closeDelegate = null;
			continuationPause = true;
			Close();
		}
		else {
			playSE("se_ok");
			Root.AddAutoMoveListPanel(Close);
		}
	}

	/// <summary>
	/// スクロールの表示位置が確定されないので遅延させてみる.
	/// </summary>
	void LateUpdate()
	{
		if (resetPositionFlag) {
			// createCellList sets the flag at its end, so the refresh runs once in the LateUpdate
			// after the cells are built.
			RefleshScrollView();
			resetPositionFlag = false;
		}
	}

	/// <summary>
	/// リストの作成.
	/// </summary>
	protected override void createCellList()
	{
		// Cells 0 to LimitWarpArea − 1 are the usable slots; an extra cell with index -1 stands
		// for buying another slot.
		for (int index = 0; index < WorldData.SaveData.LimitWarpArea; ++index) {
			createCell(index);
		}

		// 空きスロット
		if (WorldData.SaveData.IsAddWarpSlot) {
			createCell(-1);
		}

		if (MessageLabel != null) {
			MessageLabel.text = string.Format(SystemText.WarpMoveMessage.GetText(), WorldData.SaveData.WarpAreaCount, WorldData.SaveData.LimitWarpArea);
		}

		resetPositionFlag = true;
	}

	/// <summary>
	/// セルの作成.
	/// </summary>
	private void createCell(int index)
	{
		GameObject obj = createCell();
		if (obj != null) {
			WarpMoveListCell cell = obj.GetComponent<WarpMoveListCell>();
			if (cell != null) {
				cell.Initialize(this, index);
			}
		}
	}

	/// <summary>
	/// セル選択.
	/// </summary>
	public void SelectCell(WarpMoveListCell cell)
	{
		// Only the buy-a-slot cell reacts to selection; it opens shop 115 and rebuilds the list
		// when that shop closes.
		if (cell.Index == -1) {
			Root.AddShopPanel(115, warpAreaAddSlotChargesShopClosed);
		}
	}

	/// <summary>
	/// セルの登録ボタン押下イベント.
	/// </summary>
	public void RegisterButtonClick(WarpMoveListCell cell)
	{
		// Stored so the alert button callback knows which slot to write.
		selectCell = cell;

		MasterItem itemMaster = Master.GetItemRecord(4441);
		if (itemMaster != null) {
			string nowAreaName = AreaData.GetAreaName(NowArea);

			string message = "";
			// Registering the area the player is already in is refused with an informational
			// alert, whatever the slot holds.
			if (NowArea != cell.WarpArea) {
				// アイテムの所持数をチェック
				int count = playerData.CountItem(itemMaster.Id);
				if (count > 0) {
					message = "";
					// Overwriting a filled slot puts the name of the area being replaced at the
					// front of the message.
					if (!cell.IsEmptySlot) {
						message += string.Format(SystemText.WarpRegisterOverwriteConfirm.GetText(), AreaData.GetAreaName(cell.WarpArea));
					}
					message += string.Format(SystemText.WarpRegisterConfirm.GetText(), itemMaster.Name, nowAreaName, count);
					Root.AddAlertPanel(AbstractRoot.AlertType.Normal, message,
						new AlertPanel.ButtonParam[] {
							new AlertPanel.ButtonParam(SystemText.Close.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
							new AlertPanel.ButtonParam(SystemText.Yes.GetText(), gameObject, "useWarpAreaRegistration", true, AtlasImage.button_foot_green),
						},
						SystemText.WarpRegisterConfirmTitle.GetText()
					);
				}
				else {
					// Without the item, the Shop button still targets useWarpAreaRegistration,
					// which then finds the item missing and opens shop 116.
					message = string.Format(SystemText.WarpRegisterItemNotHave.GetText(), itemMaster.Name, count);
					Root.AddAlertPanel(AbstractRoot.AlertType.Normal, message,
						new AlertPanel.ButtonParam[] {
							new AlertPanel.ButtonParam(SystemText.Close.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
							new AlertPanel.ButtonParam(SystemText.Shop.GetText(), gameObject, "useWarpAreaRegistration", true, AtlasImage.button_foot_red),
						},
						SystemText.WarpRegisterConfirmTitle.GetText()
					);
				}
			}
			else {
				// 登録済み
				message = string.Format(SystemText.WarpRegisteredArea.GetText(), nowAreaName);
				Root.AddAlertPanel(AbstractRoot.AlertType.Normal, message,
					new AlertPanel.ButtonParam[] {
						new AlertPanel.ButtonParam(SystemText.Close.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
					},
					SystemText.WarpRegisterConfirmTitle.GetText()
				);
			}
		}
	}

	/// <summary>
	/// ワープエリアスロット回数追加ショップを閉じたとき.
	/// </summary>
	private void warpAreaAddSlotChargesShopClosed()
	{
		RefleshCellList();
	}

	/// <summary>
	/// ワープ登録を使用する.
	/// </summary>
	private void useWarpAreaRegistration()
	{
		if (selectCell != null) {
			// Checking the item again lets one callback serve both the Yes and the Shop button.
			// With the item, one is spent, the slot is written with the current area and the save
			// is made before the list is rebuilt.
			if (playerData.IsHaveItem(4441)) {
				playerData.AddItem(4441, -1, false);

				// ワープエリアに登録
				WorldData.SaveData.AddWarpArea(selectCell.Index, NowArea);

				// セーブ
				WorldData.SavePC(true, true);

				// リストの再作成
				RefleshCellList();
			}
			else {
				// アイテム不足のショップを開く
				Root.AddShopPanel(116, null);
			}
		}
	}

	/// <summary>
	/// オートモードを開始しようとするとき.
	/// </summary>
	public bool StartAutoMove(AreaName area)
	{
		// On success the panel closes and returns true; on failure it stays open and returns
		// false.
		if (playerData.StartAutoMove(area, true)) {
			playSE("se_magiccircle");
			Close();
			return true;
		}
		return false;
	}

	#endregion
}
