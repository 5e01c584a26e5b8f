/*
 * Hair style choice. Id is the hair type number, Text is its AppearanceData name, and the cost
 * item comes from the caller.
 */
namespace UI.CharacterCustomize
{
	public class ChangeHairStyleData : AbstractCharacterCustomizeData
	{
		public ChangeHairStyleData(MasterItem mItem, int hairStyleId)
		{
			this.MaterItem = mItem;
			this.Id = hairStyleId;
			this.Text = AppearanceData.GetHairStyleText((AppearanceData.HairType)hairStyleId);
		}
	}
}
