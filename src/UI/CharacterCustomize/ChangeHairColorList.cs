/*
 * Hair colour selector over every dye item except record 2599 and dyes with a zero effect value,
 * ordered by effect value from highest to lowest. No list-wide item is passed, so a change needs
 * only the chosen dye.
 */
using System;
using System.Collections.Generic;
namespace UI.CharacterCustomize
{
    public class ChangeHairColorList : AbstractCharacterCustomizeList<ChangeHairColorData>
    {
        public bool Initialize(uint nowColorId, Action<ChangeHairColorData, bool, bool> updateAction)
        {
            List<ChangeHairColorData> list = new List<ChangeHairColorData>();
            Master.Item.FindAll((MasterItem i) =>
            {
                return i.Type == ItemType.Dye && i.Id != 2599 && i.EffectValue != 0f; 
            }).ForEach(delegate(MasterItem mi)
            {
                    list.Add(new ChangeHairColorData(mi));
            });
            
            list.Sort((ChangeHairColorData x, ChangeHairColorData y) => {
                // The float difference is cast to int, so gaps under 1 compare as equal; for
                // example 2.5 against 2.0 gives 0.
                return (int)(y.MaterItem.EffectValue - x.MaterItem.EffectValue); 
            });

            // A default entry with Id 0 and no item is put first only when the current colour is
            // 0, so that colour can be matched.
            if (nowColorId == 0)
            {
                list.Insert(0, new ChangeHairColorData(null));
            }

            var retInit =  (this.initialize(nowColorId, (ChangeHairColorData data, bool changeItem, bool haveItem) =>
            {
                this.objectInfo.Update(string.Format(SystemTextExt.GetText(SystemText.HairColorFormat), data.Text), changeItem, haveItem);
                if (updateAction != null)
                {
                    updateAction(data, changeItem, haveItem);
                }
            }, list) );
            
            // Shows the starting colour through the callback.
            this.Selected(0);
            return retInit;
        }
    }
}
