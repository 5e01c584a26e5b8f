/*
 * Keeps the player's data as static lists (skills, weapons, items, usage rights, renames,
 * dictionary entries, mail, sales) along with the rules that read and change them. ResetUserData
 * nulls all of the lists together. GetName maps each Type to an accessor name by its integer
 * value, so masterName must list the names in Type order. Skill, weapon and item changes are
 * gathered by the *Json properties, which take the entries flagged as changed and key them by
 * one-based list position. Rights, renames and dictionary entries each start their own write
 * request as soon as they are added. Retry*Save re-flags entries from a failed save, and mail is
 * kept in a local encrypted file.
 */
using System;
using System.Collections.Generic;
using Error = GameSystem.HttpErrorCode;

/// <summary>プレイヤーデータ.</summary>
public class User {
	/// <summary>スキルデータ.</summary>
	public static List<SkillData> Skill;

	/// <summary>武器データ.</summary>
	public static List<WeaponData> Weapon;

	/// <summary>アイテムデータ.</summary>
	public static List<UserItem> Item;

	/// <summary>使用可能アイテム等.</summary>
	public static List<UserRight> Right;

	/// <summary>リネーム済みアイテム.</summary>
	public static List<UserRename> RenameItem;

	/// <summary>図鑑.</summary>
	public static List<UserDict> DictItem;

	/// <summary>メールボックス.</summary>
	public static List<MailData> Mail;

    /// <summary>セールアイテム.</summary>
    /// <remarks>クライアント内部管理.</remarks>
    public static List<UserSale> Sale;

	//========================================================================//
	//  データアクセサ                                                        //
	//========================================================================//
	/// <summary>アクセサ名.</summary>
	private static readonly string[] masterName = new string[] {
		"user_skill",
		"user_weapon",
		"user_item",
		"user_right",
		"user_rename",
		"user_dict",
		"user_mailbox",
		"user_sale",
	};

	/// <summary>アクセサ名取得.</summary>
	/// <param name="type">０から始まるタイプ.</param>
	/// <returns>アクセサ名.</returns>
	public static string GetName(Type type) { return masterName[(int)type]; }

	/// <summary>データ番号.</summary>
	public enum Type : int {
		/// <summary>スキル.</summary>
		Skill=0,

		/// <summary>武器.</summary>
		Weapon,

		/// <summary>アイテム.</summary>
		Item,

		/// <summary>使用可能等.</summary>
		Right,

		/// <summary>リネーム済みアイテム.</summary>
		Rename,

		/// <summary>図鑑.</summary>
		Dict,

		/// <summary>メール.</summary>
		Mail,

        /// <summary>セール.</summary>
        Sale,
	};

	/// <summary>ユーザデータのリセット.</summary>
	public static void ResetUserData()
	{
		// After this, code that reads the lists without a null check throws until the data is
		// loaded again; EquippedSkill, the Retry*Save methods and addRightRecord are examples.
		// ChangeItemName, DiscoverItem and LoadMail recreate their own list when they run.
		Skill = null;
		Weapon = null;
		Item = null;
		Right = null;
		RenameItem = null;
		DictItem = null;
		Mail = null;
        Sale = null;
	}

	//========================================================================//
	//  スキル                                                                //
	//========================================================================//
	/// <summary>装備済み武器スキルの一覧.</summary>
    /// <param name="attribute">武器カテゴリ</param>
	/// <returns>装備品一覧リストのコピー.</returns>
	public static List<SkillData> EquippedSkill(WeaponAttribute attribute)
	{
		// Keeps the skills whose WeaponAttribute matches and whose Slot is anything but
		// SkillSlot.None. The result is a new list, so adding or removing entries in it leaves
		// Skill unchanged. Skill must already be loaded.
		return new List<SkillData>(Skill.FindAll(f=> { return f.WeaponAttribute == attribute && f.Slot != SkillSlot.None; }));
	}

	/// <summary>保存用Json.</summary>
	public static Dictionary<string, object> SkillJson
	{
		get
		{
			// Only skills flagged IsChanged are included, keyed by one-based position: a change at
			// index 0 is stored under "1". A null or empty Skill gives an empty dictionary.
			// Reading the property clears the flags, so a second read straight after returns
			// nothing.
			var result = new Dictionary<string, object>();
			if(Skill != null && Skill.Count > 0) {
				for(int i = 0; i < Skill.Count; ++i) {
					var skill = Skill[i];
                    if(skill.IsChanged) {
                        result[(i+1).ToString()] = Skill[i].JsonValue;
                        // The flag is cleared on a local copy, and the copy is stored back into
                        // the list. The next SkillJson read then skips this skill until it changes
                        // again or RetrySkillSave re-flags it.
                        skill.IsChanged = false;
                        Skill[i] = skill;
                    }
				}
			}
			return result;
		}
	}

	/// <summary>保存できなかったスキルを保存待ちにする.</summary>
    /// <remarks>
    /// ・保存に失敗した場合、通信エラーと共にアプリが終了する仕様であるが、
    ///   ゲーム全体で取り組むべき内容のため、次回ゲーム起動時に保存を再試行できるように対応する
    /// ・失敗した場合の挙動がめんどくさいので、回避できるなら回避する
    /// </remarks>
    /// <param name="retry">保存に失敗した情報.</param>
	public static void RetrySkillSave(Dictionary<string, object> retry)
	{
		// Each value in retry must be a dictionary whose "skill_id" entry is a decimal string,
		// because uint.Parse throws otherwise. Entries without the key, with id 0, or with an id
		// that is not in Skill are skipped.
		if(retry != null && retry.Count > 0) {
			foreach(var v in retry) {
				Dictionary<string, object> json = (Dictionary<string, object>)v.Value;
                if(json.ContainsKey("skill_id")) {
                    uint skill_id = uint.Parse((string)json["skill_id"]);
                    if(skill_id != 0 /* 除外 */) {
                        int index = Skill.FindIndex(w=>{return w.SkillId == skill_id;});
    					if(index >= 0) {
    						// Setting IsChanged again makes the skill appear in the next SkillJson
    						// read. The copy is written back so that the flag reaches the list.
    						SkillData skill = Skill[index];
                            skill.IsChanged = true;
                            Skill[index] = skill;
    					}
                    }
                }
			}
		}
	}

	//========================================================================//
	//  武器                                                                  //
	//========================================================================//
	/// <summary>現在装備中の武器を取得.</summary>
	/// <remarks>何も装備していない場合空の武器が返る.</remarks>
	/// <value>装備中の武器.</value>
	public static WeaponData EquippedWeapon
	{
		get
		{
			// This getter can change data: it may unequip extra weapons or equip a fallback, and
			// it saves through UserWeaponWriteRequest whenever it did so. Only weapons with
			// IsExist are considered.
			if(Weapon != null && Weapon.Count > 0) {
				WeaponData result = WeaponData.None;
				WeaponData resave = WeaponData.None;
				bool save = false;	// 整合性が取れない場合強制的に保存する
				for(int i = 0; i < Weapon.Count; ++i) {
                    if(Weapon[i].IsExist) {
    					// The first equipped weapon found becomes the result. Every later equipped
    					// weapon is set to unequipped, and a save is forced.
    					if(Weapon[i].IsEquipped) {
    						if(!result.IsExist) {
    							result = Weapon[i];
    						} else {
    							Weapon[i].SetEquipped(false);
    							save = true;
    						}
    					}

                        // Picks the fallback: the first existing weapon starts as the candidate,
                        // and a later one replaces it if its rarity is higher, or equal with more
                        // Exp. Example: with a candidate of rarity 3 and Exp 10, a rarity 3 weapon
                        // with Exp 20 replaces it; rarity 3 with Exp 10, or rarity 2, does not;
                        // rarity 4 always does.
                        if(resave.IsExist) {
                            if(Weapon[i].Rarity <= resave.Rarity) { // レア度が装備候補のものより同値以下
    							if(Weapon[i].Rarity != resave.Rarity) {
    								continue;
    							}
    							if(Weapon[i].Exp <= resave.Exp) { // 同値以下は除外
    								continue;
    							}
    						}
                        }
                        resave = Weapon[i];
                    }
				}
				// The fallback is used only when no weapon was marked equipped. The candidate is
				// found again by WeaponId, equipped through a copy written back to the list, and a
				// save is requested.
				if(!result.IsExist && resave.IsExist) {
					// 存在しない場合でレアリティ・経験値から候補が存在する場合
					result = resave;
					for(int i = 0; i < Weapon.Count; ++i) {
                        if(Weapon[i].IsExist) {
        					if(Weapon[i].WeaponId == resave.WeaponId) {
								var weapon = Weapon[i];
								weapon.SetEquipped(true);
								Weapon[i] = weapon;
        						save = true;
                                break;
        					}
                        }
					}
				}
				// Nothing is written when the weapon data was already consistent.
				if(save) {
					UserWeaponWriteRequest.SaveWeapon();
				}
				return result;
			}
			// A null or empty Weapon list gives WeaponData.None and triggers no save.
			return WeaponData.None;
		}
	}

	/// <summary>保存用Json.</summary>
	public static Dictionary<string, object> WeaponJson
	{
		get
		{
			// Uses the same scheme as SkillJson: changed weapons are keyed by one-based position,
			// and each weapon's flag is cleared through ClearChanged once its JSON has been taken.
			var result = new Dictionary<string, object>();
			if(Weapon != null && Weapon.Count > 0) {
				for(int i = 0; i < Weapon.Count; ++i) {
					if(Weapon[i].IsChanged) {
						result[(i+1).ToString()] = Weapon[i].JsonValue;
						Weapon[i].ClearChanged();
					}
				}
			}
			return result;
		}
	}

	/// <summary>廃棄された武器を削除する.</summary>
	public static void DeleteWeapon()
	{
		if(Weapon != null && Weapon.Count > 0) {
			// Removes every weapon flagged IsDelete. A null or empty list is left as it is.
			Weapon.RemoveAll(r => r.IsDelete);
		}
	}

	/// <summary>保存できなかった武器を保存待ちにする.</summary>
    /// <remarks>
    /// ・保存に失敗した場合、通信エラーと共にアプリが終了する仕様であるが、
    ///   ゲーム全体で取り組むべき内容のため、次回ゲーム起動時に保存を再試行できるように対応する
    /// </remarks>
    /// <param name="retry">保存に失敗した情報.</param>
	public static void RetryWeaponSave(Dictionary<string, object> retry)
	{
		// Works like RetrySkillSave, but on "weapon_id". Ids that cannot be parsed throw, and id 0
		// and unknown ids are skipped. A match is marked through RetrySaveMark so that WeaponJson
		// includes it next time.
		if(retry != null && retry.Count > 0) {
			foreach(var v in retry) {
				Dictionary<string, object> json = (Dictionary<string, object>)v.Value;
                if(json.ContainsKey("weapon_id")) {
    				uint weapon_id = uint.Parse((string)json["weapon_id"]);
    				if(weapon_id != 0 /* 除外 */) {
    					int index = Weapon.FindIndex(w=>{return w.WeaponId == weapon_id;});
    					if(index >= 0) {
    						Weapon[index].RetrySaveMark();
    					}
    				}
                }
			}
		}
	}

	//========================================================================//
	//  アイテム                                                              //
	//========================================================================//

	/// <summary>Repayment消し.</summary>
	/// <returns>消し増えしたCountがある場合真.</returns>
	public static bool ResetRepaymentItem()
	{
		// Clears the rollback amount recorded on every item (see UserItem.Count). The items are
		// saved only when at least one of them had a non-zero amount.
		bool result = false;

		if(Item != null) {
			foreach(var i in Item) {
				if(i.ResetRepaymentCount()) {
					result = true;
				}
			}

			if(result) {
				UserItemWriteRequest.SaveChages(false);
			}
            // This request is sent whenever Item is loaded, even if no item had an amount to
            // clear. With Item null, nothing happens and false is returned.
            RankingData.FixedPointRequest();
		}

		return result;
	}

	/// <summary>Repayment復元.</summary>
	/// <returns>巻き戻しが発生した場合は真.</returns>
	public static bool RollbackRepaymentItem()
	{
		// Applies each item's recorded amount back onto its count, with UserItem clamping the
		// result at 0. It saves if any item changed, then asks RankingData to roll back as well.
		bool result = false;

		if(Item != null) {
			foreach(var i in Item) {
				if(i.RollbackRepaymentCount()) {
					result = true;
				}
			}

			if(result) {
				UserItemWriteRequest.SaveChages(false);
			}

			// Like FixedPointRequest above, this runs whenever Item is loaded, whatever the
			// result.
			RankingData.RollbackRequest();
		}

		return result;
	}

	/// <summary>保存用Json.</summary>
	public static Dictionary<string, object> ItemJson
	{
		get
		{
			// Collects changed items the same way SkillJson does, keyed by one-based position. No
			// flag is cleared here, because UserItem.JsonValue clears its own changed flag when it
			// is read.
			var result = new Dictionary<string, object>();
			if(Item != null && Item.Count > 0) {
				for(int i = 0; i < Item.Count; ++i) {
					if(Item[i].IsChanged) {
						result[(i+1).ToString()] = Item[i].JsonValue;
					}
				}
			}
			return result;
		}
	}

	/// <summary>保存できなかったアイテムを保存待ちにする.</summary>
    /// <remarks>
    /// ・保存に失敗した場合、通信エラーと共にアプリが終了する仕様であるが、
    ///   ゲーム全体で取り組むべき内容のため、次回ゲーム起動時に保存を再試行できるように対応する
    /// </remarks>
    /// <param name="retry">保存に失敗した情報.</param>
	public static void RetryItemSave(Dictionary<string, object> retry)
	{
		// Works like the other retry methods, keyed on "item_id". UserItem.RetrySaveMark sets the
		// changed flag so that ItemJson picks the item up.
		if(retry != null && retry.Count > 0) {
			foreach(var v in retry) {
				Dictionary<string, object> json = (Dictionary<string, object>)v.Value;
                if(json.ContainsKey("item_id")) {
                    uint item_id = uint.Parse((string)json["item_id"]);
                    if(item_id != 0 /* 除外 */) {
                        int index = Item.FindIndex(w=>{return w.ItemId == item_id;});
    					if(index >= 0) {
    						Item[index].RetrySaveMark();
    					}
                    }
                }
			}
		}
	}

	//========================================================================//
	//  リネーム                                                              //
	//========================================================================//
	/// <summary>アイテム名が変更可能かどうか[List].</summary>
	/// <param name="what">調べるアイテムID.</param>
	/// <returns>変更可能な場合は真.</returns>
	public static bool IsEnableRename(uint what)
	{
		// Each item ID can be renamed only once: an existing UserRename entry for what rules it
		// out before the master is checked.
		if(RenameItem != null) {
			var ren = RenameItem.Find(r=>{return r.ItemId == what;});
			if(ren != null) { // すでにリネームしている
				return false;
			}
		}

		// マスタに記載があるか
		var item = Master.GetItemRecord(what);
		// An ID that is missing from the item master, or that lacks the Rename flag, cannot be
		// renamed.
		if(item != null && item.TestFlag(MasterItem.Flags.Rename)) {
			return true;
		}

		return false;
	}

	//========================================================================//
	//  図鑑に記載のあるアイテムかどうか                                      //
	//========================================================================//
	public static bool IsDictionaryItem(uint what)
	{
		// True only when the item master has a record for what and marks it IsDictionary. Unknown
		// IDs give false.
		var master = Master.GetItemRecord(what);
		return master != null && master.IsDictionary;
	}

	//========================================================================//
	//  アイテム等の使用可能化                                                //
	//========================================================================//
	/// <summary>使用リストへ入れる処理.</summary>
	/// <param name="what">アイテムID.</param>
	/// <param name="type">アイテム.Item/武器Weapon/スキルSkill.</param>
	/// <returns>使用リストへ入れた場合.</returns>
	public static bool SetItemUseToRight(uint what, UserRight.Type type)
	{
		// 使用可能かチェック
		switch(type) {
		// Each type is checked against its own master table (item, weapon or skill), and the ID
		// must exist there and be flagged IsRightToUse. Any other type value falls through to
		// false.
		case UserRight.Type.Item:{
				var master = Master.GetItemRecord(what);
				if(master != null && master.IsRightToUse) {
					return addRightRecord(what, type);
				}
			}
			break;
		case UserRight.Type.Weapon:{
				var master = Master.GetWeaponRecord(what);
				if(master != null && master.IsRightToUse) {
					return addRightRecord(what, type);
				}
			}
			break;
		case UserRight.Type.Skill:{
				var master = Master.GetSkillRecord(what);
				if(master != null && master.IsRightToUse) {
					return addRightRecord(what, type);
				}
			}
			break;
		}

		return false;
	}

	/// <summary>アイテムの追加.</summary>
	/// <param name="what">アイテムID.</param>
	/// <param name="type">アイテム.Item/武器Weapon/スキルSkill.</param>
	/// <returns>処理を行ったら真.</returns>
	private static bool addRightRecord(uint what, UserRight.Type type)
	{
		// Duplicates are matched on both ArticleType and ItemId, so one numeric ID can hold one
		// right per type. A repeat returns false and sends nothing. Right must already be loaded,
		// because this method does not create it.
		if(Right.FindIndex(r=>{return r.ArticleType == type && r.ItemId == what;}) < 0) {
			UserRight add = new UserRight(what, type);
			Right.Add(add);

			// Only the new record is sent, as a one-entry payload keyed "1", which matches the
			// one-based keys the *Json properties use.
			var json = new Dictionary<string, object>();
			json[1.ToString()] = add.JsonValue;
			new UserRightWriteRequest(json);

			return true;
		}

		return false;
	}

	//========================================================================//
	//  アイテムの名称変更                                                    //
	//========================================================================//
	/// <summary>アイテムの名称変更.</summary>
	/// <param name="what">アイテムID.</param>
	/// <param name="name">名前.</param>
	/// <returns>処理した場合.</returns>
	public static bool ChangeItemName(uint what, string name)
	{
		// An ID of 0, or a null or empty name, is rejected before anything is stored.
		if(what == 0 || string.IsNullOrEmpty(name)) {
			return false;
		}

		// Only the existing-rename check is made here. The master Rename flag is checked by
		// IsEnableRename, not by this method.
		if(RenameItem != null) {
			int index = RenameItem.FindIndex(r=>{return r.ItemId == what;});
			if(index >= 0) {
				// すでにリネームしている
				return false;
			}
		} else {
			RenameItem = new List<UserRename>();
		}

		// The local list is updated before the write request is created, and true is returned
		// without waiting for the server.
		var add = new UserRename(what, name);
		RenameItem.Add(add);

		var json = new Dictionary<string, object>();
		json[1.ToString()] = add.JsonValue;
		new UserRenameWriteRequest(json);

		return true;
	}

	//========================================================================//
	//  図鑑アイテムの処理                                                    //
	//========================================================================//
	/// <summary>指定アイテムを図鑑に登録する.</summary>
	/// <param name="man">人物パラメータ.</param>
	/// <param name="what">アイテムID.</param>
	/// <returns>処理した場合は真.</returns>
	public static bool DiscoverItem(HumanData man, uint what)
	{
		// Only items the master marks IsDictionary can be registered. Anything else, including
		// unknown IDs, returns false.
		var item = Master.GetItemRecord(what);
		if(item != null && item.IsDictionary) {
			// A newly created list cannot hold a duplicate, so the lookup runs only when the list
			// already exists.
			if(DictItem == null) {
				DictItem = new List<UserDict>();
			} else { // すでに記載済み
				int index = DictItem.FindIndex(d=>{return d.ItemId == what;});
				if(index >= 0) {
					return false;
				}
			}

			// The entry records the discoverer's name and today's game date. It is sent at once as
			// a one-entry payload keyed "1".
			var entry = new UserDict(what, man);
			DictItem.Add(entry);

			var json = new Dictionary<string, object>();
			json[1.ToString()] = entry.JsonValue;
			new UserDictWriteRequest(json);
			return true;
		}

		return false;
	}

	//========================================================================//
	//  メール関連                                                            //
	//========================================================================//
	/// <summary>メール読み込み.</summary>
	/// <returns>件数.</returns>
	public static int LoadMail()
	{
		// Reads the encrypted mailbox file named by mailFile. The cast assumes the file holds a
		// List<MailData>.
		var obj = GameSystem.Instance.FileManager.ReadCryptoObj(mailFile, true);
		if(obj != null) {
			Mail = (List<MailData>)obj;
			// Mail for which IsMyMail is false is dropped, and the count left after that is
			// returned.
			Mail.RemoveAll(m=>{return !m.IsMyMail;});
			return Mail.Count;
		}
		// When nothing could be read, Mail becomes an empty list and 0 is returned, so Mail is
		// non-null after any call.
		Mail = new List<MailData>();
		return 0;
	}

	/// <summary>メール保存.</summary>
	public static bool SaveMail()
	{
		// Does nothing and returns false unless at least one mail is flagged IsChanged.
		if(Mail != null && isChangeMail) {

			// 既読のメールはサーバーから消しておく
			var wlist = Mail.FindAll(f=> { return f.IsReaded; });
			if(wlist != null && wlist.Count > 0) {
				foreach(var mail in wlist) {
					new UserMailRequest(mail.MessageId, false);
				}
				Mail.RemoveAll(f=> { return f.IsReaded; });
			}

			// 削除メールはサーバーから削除しておく
			wlist = Mail.FindAll(f=> { return f.IsDelete; });
			if(wlist != null && wlist.Count > 0) {
				foreach(var mail in wlist) {
					new UserMailRequest(mail.MessageId, true);
				}
				Mail.RemoveAll(f=> { return f.IsDelete; });
			}

			// 並べ替え
			Mail.Sort((x, y)=> { return (int)(y.MessageId - x.MessageId); });

			// The result of the file write is returned, so false can also mean that the write
			// failed.
			return GameSystem.Instance.FileManager.WriteCryptoObj(mailFile, Mail);
		}
		return false;
	}

	/// <summary>メール.</summary>
	public static string mailFile { get{ return "pl_mbox"; } }

	/// <summary>メールの検索.</summary>
	/// <param name="msgId">メールID.</param>
	/// <returns>メール情報.</returns>
	public static MailData FindMail(uint msgId)
	{
		// Returns null when Mail is not loaded or when no mail has msgId.
		return Mail == null ? null : Mail.Find(m=>{ return m.MessageId == msgId; });
	}

	/// <summary>メール削除.</summary>
	/// <param name="msgId">メールID.</param>
	/// <returns>削除した場合は真.</returns>
	public static bool DeleteMail(uint msgId)
	{
		// Marks the mail as deleted and saves at once, which sends the removal to the server and
		// drops the mail from Mail. An unknown ID returns false without saving.
		MailData mail = FindMail(msgId);
		if(mail != null) {
			mail.SetDelete();
			return SaveMail();
		}
		return false;
	}

	/// <summary>メールを既読にする.</summary>
	/// <param name="msgId">メールID.</param>
	/// <returns>状態を変更した場合は真.</returns>
	public static bool SetReadedMail(uint msgId)
	{
		// Marks the mail as read and saves at once. SaveMail then removes every read mail from the
		// list and the file.
		MailData mail = FindMail(msgId);
		if(mail != null) {
			mail.SetReaded();
			return SaveMail();
		}
		return false;
	}

	/// <summary>最後に受信したメールIDの取得.</summary>
	/// <returns>メールID.</returns>
	public static uint FindLastMailID()
	{
		// Returns 0 when Mail is null or empty.
		if(Mail != null && Mail.Count > 0) {
			// The largest id is the most recent, whatever order the list is in.
			uint last = 0;
			foreach(var m in Mail) {
				if(m.MessageId > last) {
					last = m.MessageId;
				}
			}
			return last;
		}
		return 0;
	}

	/// <summary>未読メールがあるかどうか.</summary>
	/// <returns>未読がある場合は真.</returns>
	public static bool IsUnreadMail()
	{
		// Returns true as soon as any mail is not read. A null list counts as having no unread
		// mail.
		if(Mail != null) {
			foreach(var m in Mail) {
				if(!m.IsReaded)
					return true;
			}
		}
		return false;
	}

    /// <summary>
    /// True when any mail is flagged IsChanged. SaveMail checks this to decide whether to write the
    /// file at all.
    /// </summary>
    private static bool isChangeMail { get{ return Mail != null && Mail.FindIndex(f=>{ return f.IsChanged; }) >= 0; } }

    //========================================================================//
    //  セールアイテム                                                        //
    //========================================================================//
    /// <summary>指定されたセールの購入回数.</summary>
    /// <param name="saleId">セールマスタのセールID.</param>
    public static int CountSale(uint saleId)
    {
        // Returns the BuyCount of the first entry with saleId, or 0 when Sale is null or has no
        // such entry.
        if(Sale != null) {
            int index = Sale.FindIndex(f=>{ return f.SaleId == saleId; });
            if(index >= 0) {
                return Sale[index].BuyCount;
            }
        }
        return 0;
    }
}
