/*
 * Beard selector with one entry per AppearanceData beard type. A change needs item record 2500
 * when that record exists.
 */
using System;
using System.Collections.Generic;
namespace UI.CharacterCustomize
{
    public class ChangeBeardList : AbstractCharacterCustomizeList<ChangeBeardData>
    {
        public bool Initialize(uint nowColorId, Action<ChangeBeardData, bool, bool> updateAction)
        {
            List<ChangeBeardData> list = new List<ChangeBeardData>();
            for (int i = 0; i < AppearanceData.CountBeard; i++)
            {
                list.Add(new ChangeBeardData(i));
            }

            // nowColorId is the current beard id. The callback writes the formatted text and both
            // flags to the on-screen object, then forwards them to the caller's action if one is
            // given.
            var retInit =( this.initialize(nowColorId, (ChangeBeardData data, bool changeItem, bool haveItem) =>
            {
                this.objectInfo.Update(string.Format(SystemTextExt.GetText(SystemText.BeardFormat), data.Text), changeItem, haveItem);
                if (updateAction != null)
                {
                    updateAction(data, changeItem, haveItem);
                }
            }, list ,Master.GetItemRecord(2500)) );

            // Fires the callback once to show the starting choice. When initialize returned false
            // it does nothing.
            this.Selected(0);
            return retInit;
        }
    }
}
