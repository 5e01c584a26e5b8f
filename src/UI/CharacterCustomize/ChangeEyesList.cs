/*
 * Eyes selector over ids 0 to 29. A change needs item record 2501 when that record exists.
 */
using System;
using System.Collections.Generic;
namespace UI.CharacterCustomize
{
	public class ChangeEyesList : AbstractCharacterCustomizeList<ChangeEyesData>
	{
		public bool Initialize(uint nowColorId, Action<ChangeEyesData, bool, bool> updateAction)
		{
			List<ChangeEyesData> list = new List<ChangeEyesData>();
			for (int i = 0; i < 30; i++)
			{
				list.Add(new ChangeEyesData(i));
			}

			// The callback shows the formatted eyes text and flags, then calls the caller's action
			// if one is given.
			var retInit = (this.initialize(nowColorId, (ChangeEyesData data, bool changeItem, bool haveItem) =>
			{
				this.objectInfo.Update(string.Format(SystemTextExt.GetText(SystemText.EyesFormat), data.Text), changeItem, haveItem);
				if (updateAction != null)
				{
					updateAction(data, changeItem, haveItem);
				}
			}, list, Master.GetItemRecord(2501)) );

			// Shows the starting choice once through the callback.
			this.Selected(0);
			return retInit;
		}
	}
}
