/*
 * Skin colour choice with no item of its own. Id is the colour number, and Text is its
 * AppearanceData name.
 */
namespace UI.CharacterCustomize
{
	public class ChangeSkinColorData : AbstractCharacterCustomizeData
	{
		public ChangeSkinColorData(int skinColorId)
		{
			this.MaterItem = null;
			this.Id = skinColorId;
			this.Text = AppearanceData.GetSkinColorText((AppearanceData.SkinColors)skinColorId);
		}
	}
}
