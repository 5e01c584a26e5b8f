/*
 * Eyebrow choice with no item of its own; Text is one-based, so Id 0 shows "1".
 */
namespace UI.CharacterCustomize
{
	public class ChangeEyebrowData : AbstractCharacterCustomizeData
	{
		public ChangeEyebrowData(int eyebrowId)
		{
			this.MaterItem = null;
			this.Id = eyebrowId;
			this.Text = (eyebrowId + 1).ToString();
		}
	}
}
