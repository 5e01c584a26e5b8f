/*
 * Eyes choice with no item of its own; Text is one-based, so Id 0 shows "1".
 */
namespace UI.CharacterCustomize
{
	public class ChangeEyesData : AbstractCharacterCustomizeData
	{
		public ChangeEyesData(int eyesId)
		{
			this.MaterItem = null;
			this.Id = eyesId;
			this.Text = (eyesId + 1).ToString();
		}
	}
}
