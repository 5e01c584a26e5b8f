/*
 * Hair colour choice built from a dye item. Id is the item's effect value, and Text is trimmed
 * from the item's name. A null item gives the default entry, with Id 0 and the white-hair text.
 */
using System;
namespace UI.CharacterCustomize
{
    public class ChangeHairColorData : AbstractCharacterCustomizeData
    {
        public ChangeHairColorData(MasterItem mItem)
        {
            this.MaterItem = mItem;
            if (mItem != null)
            {
                // The effect value is truncated to int, so 3.0 gives Id 3.
                this.Id = (int)mItem.EffectValue;
                var displayName = !string.IsNullOrEmpty(mItem.Name) ? mItem.Name : string.Empty;
                if( LanguageSettings.IsEnglish)
                {
                    // English names are cut before the last "Hair"; for example "Red Hair Dye"
                    // gives "Red ", keeping the trailing space.
                    int n = displayName.LastIndexOf("Hair");
                    if (n >= 0)
                    {
                        displayName = displayName.Substring(0, n);
                    }
                }
                else
                {
                    // Full-width brackets become ASCII, so one search covers both forms.
                    displayName = displayName.Replace("（", "(");
                    displayName = displayName.Replace("）", ")");
                    int s = displayName.IndexOf("(") + 1;
                    int e = displayName.LastIndexOf(")");
                    // Keeps the text between the first "(" and the last ")", so "Dye（Red）" gives
                    // "Red". An empty pair, or no ")" after the "(", keeps the whole name.
                    displayName = ((e - s) <= 0) ? displayName : displayName.Substring(s, e - s);
                }
                this.Text = displayName;
            }
            else
            {
                this.Id = 0;
                this.Text = SystemTextExt.GetText(SystemText.HairColorWhite);
            }
        }
    }
}
