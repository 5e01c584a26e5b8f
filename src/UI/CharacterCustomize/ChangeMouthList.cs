/*
 * Mouth selector over ids 0 to 29. A change needs item record 2501 when that record exists.
 */
using System;
using System.Collections.Generic;
namespace UI.CharacterCustomize
{
	public class ChangeMouthList : AbstractCharacterCustomizeList<ChangeMouthData>
	{
		public bool Initialize(uint nowColorId, Action<ChangeMouthData, bool, bool> updateAction)
		{
			List<ChangeMouthData> list = new List<ChangeMouthData>();
			for (int i = 0; i < 30; i++)
			{
				list.Add(new ChangeMouthData(i));
			}

			// The callback shows the formatted mouth text and flags, then calls the caller's
			// action if one is given.
			var retInit = (this.initialize(nowColorId, (ChangeMouthData data, bool changeItem, bool haveItem) =>
			{
				this.objectInfo.Update(string.Format(SystemTextExt.GetText(SystemText.MouthFormat), data.Text), changeItem, haveItem);
				if (updateAction != null)
				{
					updateAction(data, changeItem, haveItem);
				}
			}, list, Master.GetItemRecord(2501)) );

			// Shows the starting choice once.
			this.Selected(0);
			return retInit;
		}
	}
}
