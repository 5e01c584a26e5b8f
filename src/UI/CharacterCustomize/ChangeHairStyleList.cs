/*
 * Hair style selector over 12 styles. Styles 8 to 11 also need item record 2502, and every change
 * needs record 2500 when those records exist.
 */
using System;
using System.Collections.Generic;
namespace UI.CharacterCustomize
{
	public class ChangeHairStyleList : AbstractCharacterCustomizeList<ChangeHairStyleData>
	{
		public bool Initialize(uint nowColorId, Action<ChangeHairStyleData, bool, bool> updateAction)
		{
			List<ChangeHairStyleData> list = new List<ChangeHairStyleData>();
			MasterItem nikeraMaterItem = Master.GetItemRecord(2500);
			MasterItem normalMaterItem = Master.GetItemRecord(2502);
			for (int i = 0; i < 12; i++)
			{
				// Changing to style 9, for example, lists items 2500 and 2502 as needed, while
				// changing to style 3 lists only 2500.
				list.Add(new ChangeHairStyleData(((i < 8) ? null : normalMaterItem), i));
			}

			var retInit = (this.initialize(nowColorId, (ChangeHairStyleData data, bool changeItem, bool haveItem) =>
			{
				this.objectInfo.Update(string.Format(SystemTextExt.GetText(SystemText.HairStyleFormat), data.Text), changeItem, haveItem);
				if (updateAction != null)
				{
					updateAction(data, changeItem, haveItem);
				}
			}, list, nikeraMaterItem) );

			// Shows the starting style through the callback.
			this.Selected(0);
			return retInit;
		}
	}
}
