/*
 * Skin colour selector with one entry per AppearanceData skin colour. A change needs item record
 * 2501 when that record exists.
 */
using System;
using System.Collections.Generic;
namespace UI.CharacterCustomize
{
	public class ChangeSkinColorList : AbstractCharacterCustomizeList<ChangeSkinColorData>
	{
		public bool Initialize(uint nowColorId, Action<ChangeSkinColorData, bool, bool> updateAction)
		{
			List<ChangeSkinColorData> list = new List<ChangeSkinColorData>();
			for (int i = 0; i < AppearanceData.CountSkinColor; i++)
			{
				list.Add(new ChangeSkinColorData(i));
			}

			// The callback shows the formatted colour text and the change and item flags, then
			// forwards to the caller's action if one is given.
			var retInit = (this.initialize(nowColorId, (ChangeSkinColorData data, bool changeItem, bool haveItem) =>
			{
				this.objectInfo.Update(string.Format(SystemTextExt.GetText(SystemText.SkinColorFormat), data.Text), changeItem, haveItem);
				if (updateAction != null)
				{
					updateAction(data, changeItem, haveItem);
				}
			}, list, Master.GetItemRecord(2501)) );
			
			// Shows the starting colour through the callback before returning.
			this.Selected(0);
			return retInit;
		}
	}
}
