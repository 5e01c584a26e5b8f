/*
 * Beard choice with no item of its own. Id is the beard type number, and Text is its
 * AppearanceData name.
 */
namespace UI.CharacterCustomize
{
	public class ChangeBeardData : AbstractCharacterCustomizeData
	{
		public ChangeBeardData(int beardId)
		{
			this.MaterItem = null;
			this.Id = beardId;
			this.Text = AppearanceData.GetBeardText((AppearanceData.BeardType)beardId);
		}
	}
}
