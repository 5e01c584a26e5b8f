/*
 * Generic cycling selector over customization choices, wired to the previous and next buttons of a
 * HairAndFaceChangeObject. initialize stores the list, and the entry whose Id matches the current
 * one becomes both the base and the current index. Selected wraps the index and reports the new
 * choice, whether it differs from the base, and whether the player holds the needed items. The
 * needed items are the list-wide item plus the chosen entry's own item, and they count only once
 * the choice differs from the base.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
namespace UI.CharacterCustomize
{
	public class AbstractCharacterCustomizeList<T> : MonoBehaviour where T : AbstractCharacterCustomizeData
	{
		[SerializeField]
		protected HairAndFaceChangeObject objectInfo;

		/// <summary>
		/// Starting index; IsChange compares against it and Reset returns to it.
		/// </summary>
		private int baseIndex;
		private int changeIndex;
		private System.Action<T, bool, bool> updateAct = null;
		private MasterItem MaterItem;
		private HumanData use;
		private List<T> changeList = new List<T>();

		/// <summary>
		/// Runs on garbage collection. It unhooks the buttons and empties the list.
		/// </summary>
		~AbstractCharacterCustomizeList()
		{
			this.updateAct = null;
			if (this.objectInfo != null) this.objectInfo.SetButton(null, null);	// a list never wired (no object info) is collected too
			this.changeList.Clear();
		}

		protected bool initialize(uint id, System.Action<T, bool, bool> updateAction, List<T> list, MasterItem masterItem = null)
		{
			this.use = WorldData.PlayerData;

			this.updateAct = updateAction;
			this.changeList = list;
			this.MaterItem = masterItem;

			try
			{
				// Id is int and id is uint, so both are compared as long. No match, or an
				// exception such as a null list, falls back to index 0.
				this.changeIndex = this.changeList.FindIndex((T hc) => { return hc.Id == id; });
				if (this.changeIndex < 0)
				{
					this.changeIndex = 0;
				}
			}
			catch
			{
				this.changeIndex = 0;
			}
			
			this.baseIndex = this.changeIndex;

			// objectInfo is dereferenced without a check here, so it must be assigned.
			this.objectInfo.SetButton(() => { this.Selected(-1); }, () => { this.Selected(1); });

			// False for a null or empty list; Selected then does nothing and GetData returns null.
			return this.Validation();
		}

		public bool Validation()
		{
			return this.changeList != null && this.changeList.Count > 0 && this.changeIndex >= 0 && this.changeIndex < this.changeList.Count;
		}

		public bool IsChange()
		{
			return this.Validation() && this.changeIndex != this.baseIndex;
		}

		public List<MasterItem> CustomizeItemList(bool allList = false)
		{
			List<MasterItem> list = new List<MasterItem>();
			if (this.Validation())
			{
				if (this.IsChange() || allList)
				{
					if (this.MaterItem != null)
					{
						list.Add(this.MaterItem);
					}
					// The list-wide item comes first, then the entry's item; either one may be
					// missing.
					if (this.changeList[this.changeIndex].MaterItem != null)
					{
						list.Add(this.changeList[this.changeIndex].MaterItem);
					}
				}
			}
			return list;
		}

		public List<MasterItem> NotHaveCustomizeItemList()
		{
			List<MasterItem> ncil = this.CustomizeItemList();
			List<MasterItem> ret = new List<MasterItem>();
			// Presence is tested with FindBagItem, unlike the CountItem test in HaveCustomizeItem.
			if (this.use != null && ncil != null && ncil.Count != 0)
			{
				foreach (MasterItem changeItem in ncil)
				{
					if (!this.use.FindBagItem(changeItem.Id).IsExist)
					{
						ret.Add(changeItem);
					}
				}
			}
			return ret;
		}

		public bool HaveCustomizeItem()
		{
			List<MasterItem> ncil = this.CustomizeItemList();
			if (ncil == null)
			{
				return false;
			}
			// An unchanged choice, or a change needing no items, returns false. For a no-item
			// change IsCanChange is then false as well.
			if (ncil.Count == 0)
			{
				return false;
			}
			foreach (MasterItem changeItem in ncil)
			{
				// A zero count of any one item fails the whole check.
				if (this.use.CountItem(changeItem.Id) == 0)
				{
					return false;
				}
			}
			return true;
		}

		public void Selected(int addIndex)
		{
			if (Validation())
			{
				// Reducing addIndex first keeps the sum non-negative. With 12 entries at index 0,
				// -1 gives (0 + 12 - 1) % 12 = 11; at index 11, +1 wraps to 0.
				addIndex %= this.changeList.Count;
				this.changeIndex = (this.changeIndex + this.changeList.Count + addIndex) % this.changeList.Count;
				if (this.updateAct != null)
				{
					// Fires on every call, including Selected(0), so the view redraws even when
					// the index is unchanged.
					this.updateAct(this.changeList[this.changeIndex], this.IsChange(), this.HaveCustomizeItem());
				}
			}
		}

		public T GetData()
		{
			if (Validation())
			{
				return this.changeList[this.changeIndex];
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// True when the needed items are held or the choice equals the base.
		/// </summary>
		public bool IsCanChange()
		{
			return HaveCustomizeItem() || !IsChange();
		}

		public void Reset()
		{
			this.changeIndex = this.baseIndex;
			// Selected(0) keeps the restored index and fires the callback to redraw the base
			// choice.
			this.Selected(0);
		}

		public void Show(bool flag)
		{
			this.objectInfo.Show(flag);
		}
	}
}
