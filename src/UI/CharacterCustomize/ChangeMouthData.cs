/*
 * Mouth choice with no item of its own; Text is one-based, so Id 0 shows "1".
 */
namespace UI.CharacterCustomize
{
	public class ChangeMouthData : AbstractCharacterCustomizeData
	{
		public ChangeMouthData(int mouthId)
		{
			this.MaterItem = null;
			this.Id = mouthId;
			this.Text = (mouthId + 1).ToString();
		}
	}
}
