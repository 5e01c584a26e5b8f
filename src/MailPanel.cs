/*
 * Shows the player's mail list and handles receiving mail attachments. Update drives a small state
 * machine that requests mail once, waits for HTTP traffic to end, then builds the list. Cells call
 * ViewMail, which grants an item, weapon, skill or gem, marks the mail read, saves, and opens a
 * get panel or the details panel. The bulk button runs ViewMail in silent mode over every unread
 * gift cell in a coroutine, and closing saves to the server first when gifts were received since
 * the list loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// メールリストパネルコンポーネント
/// </summary>
public class MailPanel : AbstractListPanel
{
	/// <summary>
	/// 一覧の状態
	/// </summary>
	private enum ListCondition
	{
		Unknown,		// 不明

		Communication,	// 通信中
		Ok,				// 一覧表示中
	}

	/// <summary>
	/// 武器を交換したときに得られるアイテムのID
	/// </summary>
	private const uint RecycleItemId = 3202u;

	/// <summary>
	/// リストの状態
	/// </summary>
	private ListCondition condition = ListCondition.Unknown;

	/// <summary>
	/// メールを表示できる限界数
	/// </summary>
	public int LimitMail { get { return UserMailRequest.LimitMail; } }
	/// <summary>
	/// The unread gift count recorded when the list finished loading; CloseButtonClick compares it
	/// with the current count to decide whether a server save is needed.
	/// </summary>
	private int beginUnreadGiftCount = 0;
	private bool isExistUnreadGift { get { return (User.Mail != null && User.Mail.FindIndex(f => { return !f.IsReaded && f.IsGift; }) >= 0); } }
	private int unreadGiftCount
	{
		get
		{
			if (User.Mail != null)
			{
				var unreadList = User.Mail.FindAll(f => { return !f.IsReaded && f.IsGift; });
				if (unreadList != null) { return unreadList.Count; }
			}
			return 0;
		}
	}

	// GameObject
	private GameObject mailDetailsPanel = null;
	private MailListCell selectedCell = null;
	private GameObject mailInputPanel = null;

	public UIButton BulkReceiptButton;	// 一括取得ボタン
	private bool isBulkReceipt = false;	// 一括取得中

	/// <summary>
	/// Update に乗ったときに呼ばれる関数
	/// </summary>
	private void Update()
	{
		switch (condition)
		{
			case ListCondition.Unknown:
				{ // メールデータ取得リクエストを発行する
					// Switching state before sending means the request goes out only once; the
					// Communication branch then waits on the HTTP manager.
					condition = ListCondition.Communication;
					new UserMailRequest();
					GachaPanel.GachaReciveFlag = false;
				}
				break;


			case ListCondition.Communication:
				{ // メールデータの取得を待つ
					if (GameSystem.Instance.HttpManager.IsCommunication) { // 通信中
						break;
					}

					condition = ListCondition.Ok;
					// This count is taken before any attachment can be received from this list, so
					// it is the baseline for the close-time save check.
					beginUnreadGiftCount = unreadGiftCount;
					RefleshCellList();
				}
				break;


			case ListCondition.Ok:
				break;
		}
	}

	/// <summary>
	/// パネルを初期化する
	/// </summary>
	public void Initialize( CloseDelegate closeDelegate = null )
	{
		this.closeDelegate = closeDelegate;

		// 動いている動物を停止
		WorldData.PauseAllAnimals(WorldData.PauseMode.Mail);

		// 初期値
		condition = ListCondition.Unknown;

		addCommonParts(SystemText.TitleMessageList.GetText(), true, true);
		setNoCellLabelText(SystemText.MailListNoCell.GetText());
		updateBulkReceiptButton();	// 一括取得ボタンを更新
		base.initialize();
	}

	/// <summary>
	/// バツボタンを押したとき
	/// </summary>
	public override void CloseButtonClick()
	{
		// Closing is ignored while a bulk receipt or a save is in progress. Example: the panel
		// opened with 3 unread gifts and 1 was received, so 3 > 2 and the server save runs, with
		// both of its callbacks closing the panel; if none were received, the base close runs at
		// once.
		if (!isBulkReceipt && !GameSystem.Instance.IsNowSaving)
		{
			if (beginUnreadGiftCount > unreadGiftCount)
			{
				startServerSave();
				playSE("se_cancel");
			}
			else
			{
				base.CloseButtonClick();
			}
		}
	}

	/// <summary>
	/// パネルを閉じる
	/// </summary>
	public override void Close()
	{
		// 開いているオフライン行動リストを更新する
		var offlnPanel = Root.FindPanels<OfflineActionAndMissionListPanel>();
		if (offlnPanel != null && offlnPanel.Count > 0)
		{
			foreach (var e in offlnPanel)
			{
				e.RefleshList();
			}
		}

		// 動いていた動物を再開
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Mail);
		base.Close();
	}

	/// <summary>
	/// リストセルを作成
	/// </summary>
	protected override void createCellList()
	{
		// ユーザーメールを一覧に作成する
		if (User.Mail != null)
		{
			var mailList = User.Mail;
			if (mailList != null)
			{
				// 一覧に表示する限界を設定する
				int lnum = mailList.Count;
				// Only the first LimitMail mails get cells; any beyond that are not listed.
				if (lnum > UserMailRequest.LimitMail)
				{
					lnum = UserMailRequest.LimitMail;
				}

				for (int i = 0; i < lnum; i++)
				{
					MailData mail = mailList[i];
					createCell(cellTemplate, scrollViewTable, mail);
				}
			}
		}

		// These run after the loop so the empty-list label and bulk button reflect the cells just
		// built, including the case where there is no mail data.
		updateNoCellLabel();
		updateBulkReceiptButton();	// 一括取得ボタンを更新
	}

	private void createCell(GameObject cellTemplate, Transform parent, MailData mail)
	{
		GameObject cellObj = createCell(cellTemplate, parent);
		if (cellObj != null)
		{
			MailListCell cell = cellObj.GetComponent<MailListCell>();
			if (cell != null)
			{
				cell.Initialize(this, mail);
			}
		}
	}

	public MailData CurrentMail
	{
		get
		{
			return ((selectedCell != null) ? selectedCell.Mail : null);
		}
	}

	/// <summary>
	/// メールを表示する
	/// 戻り値：メールを見たか
	/// </summary>
	public bool ViewMail(MailListCell selectedCell, bool isBulkReceipt)
	{
		// Returns true only when this call turned the mail read. A null cell, an already read
		// mail, or a gift that could not be received returns false. In bulk mode no panels or
		// alerts open.
		if (selectedCell != null)
		{
			// Stored before handling so that CurrentMail, the details panel, reply, delete and the
			// weapon exchange all act on this mail.
			this.selectedCell = selectedCell;
			MailData selectedMail = this.selectedCell.Mail;

			// 未読の場合、アイテムを取得する
			if (!selectedMail.IsReaded)
			{
				if (selectedMail.IsItem)
				{
					ItemData item = selectedMail.Item;
					if (item.IsExist && item.Count > 0)
					{
						// The item is granted only if the stack limit allows the full count;
						// otherwise the mail stays unread and, outside bulk mode, an alert
						// explains why.
						if (!playerData.IsLimitStackItem(item.Id, item.Count))
						{
							User.SetReadedMail(selectedMail.MessageId);
							playerData.AddItem(item);
							WorldData.SavePC(false, !isBulkReceipt);
							if (!isBulkReceipt) { Root.AddItemGetPanel(item, itemGetPanelCloseDelegate); }
							return true;
						}
						else
						{ // 一個上限
							if (!isBulkReceipt)
							{
								string msgarg = string.Format(SystemText.MailItemLimitHave.GetText(), item.Name);
								Root.AddAlertPanel(AbstractRoot.AlertType.Normal, msgarg
									, new AlertPanel.ButtonParam(SystemText.OK.GetText(),
										gameObject, "alertOKButtonClick"
										, true, AtlasImage.button_foot_green)
									, null, true);
							}
						}
					}
					else
					{	// アイテムが無い場合は既読にしてメッセージ詳細を表示
						// An item mail with no valid item, or a count of zero or less, is only
						// marked read.
						User.SetReadedMail(selectedMail.MessageId);
						if (!isBulkReceipt) { openDetailsPanel(); }
						return true;
					}
				}

				else if (selectedMail.IsWeapon)
				{
					// An already owned weapon is not granted again, and the mail stays unread.
					// Outside bulk mode, the alert offers exchanging it for Point units of
					// RecycleItemId when the item record exists, the weapon is recyclable and that
					// many items fit under the stack limit.
					if (!playerData.IsHaveWeapon(selectedMail.WeaponId))
					{
						User.SetReadedMail(selectedMail.MessageId);
						playerData.AddWeapon(selectedMail.WeaponId);
						WorldData.SavePC(false, !isBulkReceipt);
						if (!isBulkReceipt) { Root.AddItemGetPanel(selectedMail.WeaponId, ArticleType.Weapon, 1, itemGetPanelCloseDelegate); }
						return true;
					}
					else
					{ // 所持上限
						if (!isBulkReceipt)
						{
							WeaponData weapon = selectedMail.Weapon;
							var itemRecord = Master.GetItemRecord(RecycleItemId);
							string nmsg = string.Format(SystemText.MailAlreadyHave.GetText(), weapon.Name);
							if (itemRecord != null && weapon.IsCanRecycle)
							{
								nmsg += string.Concat("\n", string.Format(SystemText.ExchangeConfirm.GetText(), itemRecord.Name, weapon.Point));
								if (!playerData.IsLimitStackItem(itemRecord.Id, (int)weapon.Point))
								{
									Root.AddAlertPanel(AbstractRoot.AlertType.Normal, nmsg
										, new AlertPanel.ButtonParam[]{ new AlertPanel.ButtonParam(SystemText.No.GetText(),
											gameObject, "alertOKButtonClick"
											, true, AtlasImage.button_foot_green),
											new AlertPanel.ButtonParam(SystemText.Yes.GetText(),
											gameObject, "weaponRecycleYesButtonClick"
											, true, AtlasImage.button_foot_green)}
										, null, true);
								}
								else
								{
									// 一個上限
									nmsg += string.Concat("\n", AbstractRoot.WarningTextColorHex, SystemText.WarningItemLimit.GetText(), "[-]");
									Root.AddAlertPanel(AbstractRoot.AlertType.Normal, nmsg
									, new AlertPanel.ButtonParam(SystemText.OK.GetText(),
										gameObject, "alertOKButtonClick"
										, true, AtlasImage.button_foot_green)
									, null, true);
								}
							}
							else
							{
								nmsg += string.Concat("\n", SystemText.WeaponNotRecycle.GetText());
								Root.AddAlertPanel(AbstractRoot.AlertType.Normal, nmsg
									, new AlertPanel.ButtonParam(SystemText.OK.GetText(),
										gameObject, "alertOKButtonClick"
										, true, AtlasImage.button_foot_green)
									, null, true);
							}
						}
					}
				}

				else if (selectedMail.IsSkill)
				{
					if (!playerData.IsHaveSkill(selectedMail.SkillId))
					{
						User.SetReadedMail(selectedMail.MessageId);
						playerData.AddSkill(selectedMail.SkillId, SkillSlot.None, 0);
						WorldData.SavePC(false, !isBulkReceipt);
						if (!isBulkReceipt) { Root.AddItemGetPanel(selectedMail.SkillId, ArticleType.Skill , 1, itemGetPanelCloseDelegate); }
						return true;
					}
					else
					{
						if (!isBulkReceipt)
						{
							string nmsg = string.Format(SystemText.MailAlreadyHave.GetText(), selectedMail.Skill.Name);
							Root.AddAlertPanel(AbstractRoot.AlertType.Normal, nmsg
								, new AlertPanel.ButtonParam(SystemText.OK.GetText(),
									gameObject, "alertOKButtonClick"
									, true, AtlasImage.button_foot_green), null, true);
						}
					}
				}

				else if (selectedMail.IsGem)
				{
					// SetGift decides success; only then is the mail marked read and saved, and a
					// failure leaves it unread.
					if (ValbenixGem.SetGift(selectedMail.Gem))
					{
						User.SetReadedMail(selectedMail.MessageId);
						WorldData.SavePC(false, !isBulkReceipt);
						if (!isBulkReceipt)
						{
							string gemData = string.Format(SystemText.MailAddGemSuccess.GetText(), selectedMail.Gem);
							Root.AddAlertPanel(AbstractRoot.AlertType.Normal, gemData
								, new AlertPanel.ButtonParam(SystemText.Confirm.GetText(),
									gameObject, "confirmButtonClick"
									, true, AtlasImage.button_foot_green), null, true);
						}
						return true;
					}
					else
					{
						if (!isBulkReceipt)
						{
							Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.MailAddGemError.GetText()
								, new AlertPanel.ButtonParam(SystemText.OK.GetText(),
									gameObject, "alertOKButtonClick"
									, true, AtlasImage.button_foot_green), null, true);
						}
					}
				}

				else
				{ // メッセージ
					// Plain messages are marked read only when viewed directly, never in bulk
					// mode.
					if (!isBulkReceipt)
					{
						User.SetReadedMail(selectedMail.MessageId);
						openDetailsPanel();
						return true;
					}
				}
			}
			else
			{
				// Opening an already read mail shows its details but returns false, so it is not
				// counted as received.
				if (!isBulkReceipt) { openDetailsPanel(); }
			}
		}

		return false;
	}

	private void confirmButtonClick()
	{
		playSE("se_ok");

		// Reached from the gem success alert's Confirm button, which names this method by string.
		openDetailsPanel();
	}

	/// <summary>
	/// 所持済みの武器をアイテムに交換する
	/// </summary>
	private void weaponRecycleYesButtonClick()
	{
		playSE("se_ok");

		MailData mail = CurrentMail;
		if (mail != null)
		{
			WeaponData weapon = mail.Weapon;
			if (weapon.IsExist)
			{
				// The weapon becomes its Point value in recycle items; for example, a weapon with
				// Point 5 adds a stack of 5. The mail is then marked read and its cell's unread
				// mark refreshed.
				ItemData i = new ItemData(RecycleItemId, (int)mail.Weapon.Point);
				User.SetReadedMail(mail.MessageId);
				playerData.AddItem(i);
				selectedCell.RefleshUnreadMark();
				Root.AddItemGetPanel(i, itemGetPanelCloseDelegate);
			}
		}
	}

	/// <summary>
	/// アイテム取得パネルを閉じたらメッセージ詳細を開く
	/// </summary>
	private void itemGetPanelCloseDelegate()
	{
		openDetailsPanel();
	}

	/// <summary>
	/// メッセージ詳細画面を開く
	/// </summary>
	private void openDetailsPanel()
	{
		// Unity's overloaded == makes a destroyed details panel compare equal to null, so at most
		// one details panel is open and a new one can open once the previous is destroyed.
		if (mailDetailsPanel == null)
		{
			mailDetailsPanel = Root.AddMailDetailsPanel(this, detailsPanelCloseDelegate);
		}
	}

	private void detailsPanelCloseDelegate()
	{
		
	}

	/// <summary>
	/// 詳細画面から返信を押した時
	/// </summary>
	public void OnReplyDetailsPanel()
	{
		MailData mail = CurrentMail;
		// A reply needs a selected mail that allows replies and no input panel already open;
		// OnCloseInputPanel clears the field so the next one can open.
		if ( mail != null && mailInputPanel == null && !mail.IsDisableReply)
		{	// 通常の返信
			mailInputPanel = Root.AddMailInputPanel(this, mail.Sender);
			// Parenting the input panel under this panel ties its lifetime to the mail list's
			// object.
			mailInputPanel.transform.parent = this.transform;
		}
	}

	/// <summary>
	/// 詳細画面から削除を押した時
	/// </summary>
	public void OnDeleteDetailsPanel()
	{
		deleteMail();
	}

	// 送信ボタン
	public void CreateButtonClick()
	{
		if (mailInputPanel == null)
		{	// フル入力
			mailInputPanel = Root.AddMailInputPanel(this, null);
			mailInputPanel.transform.parent = this.transform;
			playSE("se_ok");
		}
	}

	/// <summary>
	/// メール作成で、窓を閉じた時に呼ばれるメソッド
	/// </summary>
	public void OnCloseInputPanel()
	{
		if (mailInputPanel != null)
		{
			mailInputPanel = null;
		}
	}

	/// <summary>
	/// メール送信　メール作成・要求呼び出し
	/// </summary>
	public void SendMail(string to, string subject, string body, uint item, int count, ArticleType attachType)
	{
		new UserMailRequest(to, subject, body, item, count, attachType);
	}

	/// <summary>
	/// メール削除
	/// </summary>
	private void deleteMail()
	{
		MailData mail = CurrentMail;
		if (mail != null)
		{
			if (!User.DeleteMail(mail.MessageId))
			{
			}

			// The selected cell is dropped before RefleshCellList rebuilds all cells, so
			// CurrentMail no longer points at the deleted mail.
			selectedCell = null;
			RefleshCellList();
		}
	}

	/// <summary>
	/// 一括取得ボタンを更新
	/// </summary>
	private void updateBulkReceiptButton()
	{
		if (BulkReceiptButton != null)
		{
			BulkReceiptButton.gameObject.SetActive(isExistUnreadGift);
		}
	}

	/// <summary>
	/// 一括取得ボタン押した
	/// </summary>
	public void BulkReceiptButtonClick()
	{
		if (!isBulkReceipt && isExistUnreadGift)
		{
			// The flag blocks a second bulk run and closing the panel until the coroutine
			// finishes.
			isBulkReceipt = true;
			playSE("se_ok");
			addNowLoadingPanel();
			StartCoroutine(bulkReceipt());
		}
	}

	private IEnumerator bulkReceipt()
	{
		int readed = 0;
		if (isExistCell)
		{
			foreach (var go in cellList)
			{
				var cell = go.GetComponent<MailListCell>();
				// Each unread gift cell goes through ViewMail in silent mode. Cells whose gift
				// could not be received, such as an owned weapon or a full stack, are skipped and
				// not counted.
				if (cell != null	// 存在する
					&& cell.Mail != null	// メールデータがある
					&& !cell.Mail.IsReaded	// 未読
					&& cell.Mail.IsGift	// ギフト
					&& ViewMail(cell, true))	// メールが閲覧された
				{
					cell.RefleshUnreadMark();	// セルの未読マークを更新
					readed++;

					var wait = new WaitForSeconds(0.1f);
					// After each received gift, the loop checks every 0.1 seconds and waits until
					// saving and HTTP traffic have stopped before handling the next cell.
					while (GameSystem.Instance.IsNowSaving || GameSystem.Instance.HttpManager.IsCommunication)
					{	// セーブ終了待ち
						yield return wait;
					}
				}
			}
		}
		removeNowLoadingPanel();
		updateBulkReceiptButton();	// 一括取得ボタンを更新
		isBulkReceipt = false;

		// Example: 5 unread gifts, one of them a weapon already owned, gives readed 4 in the
		// finished message.
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, string.Format(SystemText.BulkReceiptFinished.GetText(), readed)
			, new AlertPanel.ButtonParam(SystemText.OK.GetText(),
						gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green), null, true);
	}

	/// <summary>
	/// サーバーにセーブ
	/// </summary>
	private void startServerSave()
	{
		// Both the success and failure callbacks close the panel, so a failed save does not keep
		// it open.
		GameSystem.Instance.StartSaveProc(cbSaveOk, cbSaveNg, false, true);
	}

	private void cbSaveOk()
	{
		Close();
	}

	private void cbSaveNg()
	{
		Close();
	}
}
