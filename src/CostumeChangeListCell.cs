/// <summary>
/// List cell for the costume change list whose selected mark reads as the Equipped text.
/// </summary>
public class CostumeChangeListCell : ItemListCell
{
	private CostumeChangePanel costumeChangePanel { get { return parentPanel as CostumeChangePanel; } }

	public override void Initialize(ItemListPanel parentPanel, ItemData item)
	{
		base.Initialize(parentPanel, item);

		SetSelectedMarkLabel(SystemTextExt.GetText(SystemText.Equipped));
	}
}
