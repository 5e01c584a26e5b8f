/*
 * Base record for one customization choice: an Id, display Text and an optional cost item whose id
 * reads as 0 when absent.
 */
namespace UI.CharacterCustomize
{
	public abstract class AbstractCharacterCustomizeData
	{
		protected AbstractCharacterCustomizeData()
		{
		}

		public int Id { get; protected set; }
		public MasterItem MaterItem { get; protected set; }
		public uint MaterItemId
		{
			get
			{
				return this.MaterItem == null ? 0 : this.MaterItem.Id;
			}
		}
		public string Text { get; protected set; }
	}
}
