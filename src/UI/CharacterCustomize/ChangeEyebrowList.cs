/*
 * Eyebrow selector over a fixed set of numbered styles. A change needs item record 2501 when that
 * record exists.
 */
using System;
using System.Collections.Generic;
namespace UI.CharacterCustomize
{
    public class ChangeEyebrowList : AbstractCharacterCustomizeList<ChangeEyebrowData>
    {
        public bool Initialize(uint nowColorId, Action<ChangeEyebrowData, bool, bool> updateAction)
        {
            List<ChangeEyebrowData> list = new List<ChangeEyebrowData>();
            // Ids run from 0 to 29; a current id outside that range starts at index 0.
            for (int i = 0; i < 30; i++)
            {
                list.Add(new ChangeEyebrowData(i));
            }


            // The callback shows the formatted eyebrow text and flags, then forwards to the
            // caller's action if one is given.
            var retInit = (this.initialize(nowColorId, (ChangeEyebrowData data, bool changeItem, bool haveItem) =>
            {
                this.objectInfo.Update(string.Format(SystemTextExt.GetText(SystemText.EyebrowFormat), data.Text), changeItem, haveItem);
                if (updateAction != null)
                {
                    updateAction(data, changeItem, haveItem);
                }
            }, list, Master.GetItemRecord(2501)) );

            // Shows the starting choice through the callback before returning initialize's result.
            this.Selected(0);
            return retInit;
        }
    }
}
