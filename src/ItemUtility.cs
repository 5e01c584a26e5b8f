/*
 * Fills NGUI labels and textures from an ItemData, carries out the player's hand-item actions, and
 * answers equip and "given by someone" questions about items. Each label setter skips a null
 * widget and blanks its text when the item does not exist, so a reused cell shows nothing for an
 * empty slot. The hand-item actions first read the matching UiUtility.IsEnableHandItem...Button
 * property, so they only act when that button would be enabled, and their bool result reports that
 * check. GiveFlag writes the IsGave... flags on HumanData and PlayerProperty reads the same flags
 * back.
 */
using System;
using System.Collections.Generic;

public class ItemUtility			// アイテム操作系ユーティリティクラス.
{
	// 値のセット系メソッド（UIにそのまま表示する用).
	public UiUtility.IconLoadInfo Icon( UnityEngine.MonoBehaviour mono, UITexture icon, ItemData item )
	{
		// Stays null when there is no widget or no picture name, so callers must null-check before
		// setting Cancel on the result.
		UiUtility.IconLoadInfo result = null;

		if (icon != null)
		{
			// A missing item is treated like an item without a picture, which clears the widget
			// below instead of loading.
			string picturename = (item.IsExist) ? item.PictureName : null;

			if (string.IsNullOrEmpty(picturename) == false)
			{
				// Passing true hides the texture through alpha while it loads, which matches the
				// alpha = 0 used in the empty case.
				result = UiUtility.Icon(mono, icon, picturename, AssetBundleManager.FileType.ItemTexture, true);
			}
			else
			{
				icon.mainTexture = null;
				icon.alpha = 0;
			}
		}
		return result;
	}

	public void NameLabel( UILabel NameLabel, ItemData item, System.Nullable<uint> count = null )
	{
		if ( NameLabel != null )
		{
			NameLabel.text = ( item.IsExist ) ? item.Name : null;
			// With a count the text becomes "Name: 5" for count 5 outside Japanese, or uses the
			// ellipsis separator in Japanese.
			if ( count.HasValue )
			{
				NameLabel.text += LanguageSettings.IsJapanese ? "…" : ": " ;
				NameLabel.text += count.ToString();
			}
		}
	}
	public void CountLabel(UILabel NumLabel, ItemData item, String NumFormat = "")
	{
		if (NumLabel != null)
		{
			string fontFormat = "{0}";
			if (!string.IsNullOrEmpty(NumFormat))
			{
				// The parsed text is used as a composite format with the count as {0}, so it must
				// contain that placeholder to show the number.
				fontFormat = SystemTextLabel.ParseText(NumFormat);
			}

			NumLabel.text = ( item.IsExist ) ? string.Format(fontFormat, item.Count) : null;
		}
	}
	public void DescriptionLabel( UILabel DescriptionLabel, ItemData item )
	{
		if ( DescriptionLabel != null )
		{
			DescriptionLabel.text = (item.IsExist) ? AbstractWidget.GetKinsokuText(DescriptionLabel, item.Description) : null;
		}
	}
	public void EffectValueLabel(UILabel EffectValueLabel, ItemData item, string EffectValueLabelFormat = "")
	{
		if (EffectValueLabel != null)
		{
			string fontFormat = "{0}";
			if (!String.IsNullOrEmpty(EffectValueLabelFormat))
			{
				fontFormat = EffectValueLabelFormat;
			}

			// The format is applied even for a missing item, with a null argument that formats as
			// empty, so any fixed text in a custom format still shows.
			EffectValueLabel.text = string.Format(fontFormat, (item.IsExist) ? item.EffectValue.ToString() : null);
		}
	}
	public void PointLabel( UILabel PointLabel, ItemData item )
	{
		if ( PointLabel != null )
		{
			PointLabel.text = ( item.IsExist ) ? item.Point.ToString() : null;
		}
	}

	public void WarningLabel( UILabel WarningLabel, ItemData item )
	{
		if ( WarningLabel != null )
		{
			string warning = null;

			// Types other than costume and accessory leave warning null, which clears the label.
			switch ( item.Type )
			{
				case ItemType.Costume:
					if ( !WorldData.PlayerData.IsCanEquipCostume( item.Id ) )
						warning = SystemTextExt.GetText( SystemText.ItemCostumeWarning );
					break;
			
				// 着用済みのアクセサリだったら警告を表示しない.
				case ItemType.Accessory:
					if ( !WorldData.PlayerData.IsCanEquipAccessory( item.Id ) )
						warning = SystemTextExt.GetText( SystemText.ItemCostumeWarning );
					break;
			}

			WarningLabel.text = warning;
		}
	}

	public void EnchantNameLabel(UILabel EnchantNameLabel, ItemData item)
	{
		if (EnchantNameLabel != null)
		{
			if (item.IsExist && item.IsEnchant)
			{
				// Count doubles as the enchant level: Count 1 shows just the name, Count 3 shows
				// "Name+2".
				EnchantNameLabel.text = (item.Count <= 1) ? item.Name : string.Format("{0}+{1}", item.Name, item.Count - 1);
			}
			else
			{
				EnchantNameLabel.text = null;
			}
		}
	}

	public void EnchantEffectLabel(UILabel EnchantEffectLabel, ItemData item)
	{
		if (EnchantEffectLabel != null)
		{
			EnchantEffectLabel.text = item.EnchantEffectText;
		}
	}

	public void TypeLabel(UILabel TypeLabel, ItemData item)
	{
		if (TypeLabel != null)
		{
			// Activated first so a label hidden for an earlier item reappears; the else branch
			// hides it again.
			TypeLabel.gameObject.SetActive(true);
			// The first matching flag wins, in the order costume, head, glass, shoulder, hip.
			if (item.IsCostume)
			{
				TypeLabel.text = TypePullDownCostume.Costume.GetLabelText();
			}
			else if (item.IsHead)
			{
				TypeLabel.text = TypePullDownCostume.Head.GetLabelText();
			}
			else if (item.IsGlass)
			{
				TypeLabel.text = TypePullDownCostume.Face.GetLabelText();
			}
			else if (item.IsShoulder)
			{
				TypeLabel.text = TypePullDownCostume.Back.GetLabelText();
			}
			else if (item.IsHip)
			{
				TypeLabel.text = TypePullDownCostume.Hip.GetLabelText();
			}
			else
			{
				TypeLabel.gameObject.SetActive(false);
			}
		}
	}

	/**
	 * プレイヤーの手持ちアイテムをバッグに戻す.
	 * @return true:手持ちアイテムが存在していた / false: 空だった.
	 */
	public bool HandItemRemove()
	{
		// The button condition requires a visible player holding an existing item, so true means a
		// removal was requested.
		if (UiUtility.IsEnableHandItemRemoveButton)
		{
			WorldData.PlayerData.HumanObject.RemoveHandItem();
			return true;
		}

		return false;
	}

	/**
	 * プレイヤーの手持ちアイテムをおく.
	 * @return true:手持ちアイテムが存在していた / false: 空だった.
	 */
	public bool HandItemPut(HandItemDrawer drawer)
	{
		if (UiUtility.IsEnableHandItemPutButton)
		{
			// Standing in a Feed-tagged zone turns the put into that zone's action, so the item is
			// not placed in the world.
			if (WorldData.PlayerData.HumanObject.IsStayZoneTag(WorldData.Tag.Feed))
			{
				// エサはおくのではなくて、与える.
				WorldData.PlayerData.HumanObject.ZoneAction(WorldData.Tag.Feed);
			}
			else
			{
				AbstractRoot root = AbstractRoot.Find();
				// 手持ちアイテムを配置する.
				root.PutHandItemPlayer(drawer);
			}
			return true;
		}

		return false;
	}

	/**
	 * プレイヤーの手持ちアイテムを使用する.
	 * @return true:手持ちアイテムが存在していた / false: 空だった.
	 */
	public bool HandItemUse(UnityEngine.GameObject gobj, out UnityEngine.GameObject showPanel)
	{
        // Assigned up front because an out parameter must be set on every path, including the
        // alert and direct-use branches that open no panel.
        showPanel = null;

		if (UiUtility.IsEnableHandItemUseButton)
		{
			ItemData item = WorldData.PlayerData.HandItem;

			AbstractRoot root = AbstractRoot.Find();
			HumanData human = WorldData.PlayerData;

			// Branches are tried in order, so a Barber-type item opens the hair panel even if its
			// Id matches a later check.
			if (item.Type == ItemType.Barber)
			{
                showPanel = root.AddHairChangePanel(human, human, 0, null);
			}
			else if (item.Id == 2502u)
			{
				// 髪型セットのときは特殊な処理.
				if ( human.CountItem( 2500u ) > 0 )
				{
					// The required item 2500 is put into the hand before the hair panel opens;
					// without one in the bag only an alert is shown, whose Back button is bound to
					// gobj.
					human.SetHandItem( 2500u, true );
	                showPanel = root.AddHairChangePanel( human, human, 0, null );
				}
				else
				{
					string alertMessage = SystemTextExt.GetText( SystemText.NeedBarberKitError );
					root.AddAlertPanel( AbstractRoot.AlertType.Normal, alertMessage, new AlertPanel.ButtonParam(SystemTextExt.GetText( SystemText.Back ), gobj ), null, true );
				}
			}
			else if (item.Id == 2501u)
			{
                showPanel = root.AddFaceChangePanel(human, human, 0, null);
			}
			else if (item.Type == ItemType.Personality)
			{
				// フキダシ差し替えアイテムのとき.
                showPanel = root.AddPersonalityChangePanel(item.Item, human, 0, null);
			}
			else if (item.IsLunch)
			{
				// お弁当を食べるアクションを開始する.
				human.HumanObject.StartEatLunchAction();
			}
			else
			{
				String message = null;
				AbstractRoot.AlertType atype = AbstractRoot.AlertType.Normal;
				if (item.Type == ItemType.Costume)
				{
					// A non-null message is an error text that blocks the use; null lets the item
					// be used below.
					message = human.CheckCostumeError(item.Id);
				}
				else if (item.Type == ItemType.FatigueRecovery)
				{
					// 疲労回復アイテムのとき.
					if (!human.IsFatigue80Per)
					{
						message = SystemTextExt.GetText(SystemText.ItemCanNotUse);
						atype = AbstractRoot.AlertType.Small;
					}
				}

				if (message == null)
				{
					human.UseItem(item.Item);
				}
				else
				{
					root.AddAlertPanel(atype, message, new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Back), gobj), null, true);
				}
			}

			// True means the use button was enabled, not that the item was consumed; an alert may
			// have been shown instead.
			return true;
		}

		return false;
	}

	/// <summary>
	/// 装備中のアイテムかどうかを調べる（BAGで選択しているアイテムが装備中かどうか）
	/// </summary>
	public bool IsEquip(ItemData item)
	{
		return IsEquip(WorldData.PlayerData, item);
	}
	public bool IsEquip(HumanData target, ItemData item)
	{
		// The bait and move-speed slots are checked before the type switch, so a match there
		// counts as equipped whatever the item type.
		uint fishingBaitItemId = target.FishingBaitItemId;
		if (item.Id == fishingBaitItemId)
		{
			return true;
		}
		uint moveSpeedItemId = target.MoveSpeedItemId;
		if (item.Id == moveSpeedItemId)
		{
			return true;
		}

		switch (item.Type)
		{
			case ItemType.Costume:
			{
				return target.CurrentCostumeItemId == item.Id;
			}

			case ItemType.Accessory:
			{
                // The accessory's EffectValue is used as the accessory master Id; an unknown
                // record or AccessoryType.None falls through to false.
                MasterAccessory ma = Master.GetAccessoryRecord((uint)item.EffectValue);
                if (ma != null && ma.Type != AccessoryType.None)
                {
                    return target.Accessory.GetCurrentEquip(ma.Type) == item.Id;
				}
				break;
			}
		}

		return false;
	}

	/// <summary>
	/// 着けてもらった・脱がせてもらったフラグのセットを行う
	/// </summary>
	/// <param name="target">脱がせてもらうアニマル</param>
	/// <param name="itemId">アイテムID</param>
	/// <param name="flag">セットしたいフラグ true = 着けてもらった false = 脱がせてもらった</param>
	public void GiveFlag(AnimalData target, uint itemId, bool flag)
	{
		// Nothing is recorded for the player, matching PlayerProperty, which treats the player as
		// always allowed.
		if (target == null || target == WorldData.PlayerData)
		{
			return;
		}
		// A one-count ItemData is built only to query the item's category and accessory slot.
		ItemData item = new ItemData(itemId, 1);
		if (target.IsHuman)
		{
			HumanData human = target.GetHuman;
			if (item.IsCostume)
			{
				human.IsGaveCostume = true;
			}
			else if (item.IsAccessory)
			{
				switch (item.GetAccessoryType())
				{
					case AccessoryType.Glass:
						human.IsGaveGlass = true;
						break;
					case AccessoryType.Shoulder:
						human.IsGaveShoulder = true;
						break;
					case AccessoryType.Head:
						human.IsGaveHead = true;
						break;
					case AccessoryType.Hip:
						human.IsGaveHip = true;
						break;
				}
			}
		}
	}


	/// <summary>
	/// 着けてもらった・脱がせてもらったフラグのチェック
	/// </summary>
	/// <param name="target">脱がせてもらうアニマル</param>
	/// <param name="item">アイテム</param>
	/// <returns>対象の所持フラグ状態</returns>
	public bool PlayerProperty(AnimalData target, ItemData item)
	{
		// The player always returns true; a human returns the flag for the item's slot; every
		// other case returns false.
		if (target != null && item.IsExist)
		{
			if (target == WorldData.PlayerData)
			{
				return true;
			}
			if (target.IsHuman)
			{
				HumanData human = target.GetHuman;
				if (item.IsCostume)
				{
					return human.IsGaveCostume;
				}
				if (item.IsAccessory)
				{
					switch (item.GetAccessoryType())
					{
						case AccessoryType.Glass:
							return human.IsGaveGlass;
						case AccessoryType.Shoulder:
							return human.IsGaveShoulder;
						case AccessoryType.Head:
							return human.IsGaveHead;
						case AccessoryType.Hip:
							return human.IsGaveHip;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Items複数リストを合体する。uint重複を物理削除する。
	/// </summary>
	/// <param name="objects">List配列</param>
	public List<MasterItem> MasterItemListMarge(params List<MasterItem>[] objects)
	{
		// Duplicates are removed by Id and the first occurrence wins, so with [A(1), B(2)] and
		// [C(1)] the result holds A and B but not C.
		if (objects != null)
		{
			Dictionary<uint, MasterItem> dic = new Dictionary<uint, MasterItem>();
			if (dic != null)
			{
				foreach (List<MasterItem> items in objects)
				{
					foreach (MasterItem item in items)
					{
						if (!dic.ContainsKey(item.Id))
						{
							dic.Add(item.Id, item);
						}
					}
				}
				// An empty merge returns null, like a null argument, rather than an empty list.
				if (dic.Count > 0)
				{
					return new List<MasterItem>(dic.Values);
				}
			}
		}
		return null;
	}
}
