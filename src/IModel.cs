/// <summary>
/// Contract a panel model implements for initialization, button enabling, closing and tab lookup.
/// </summary>
public interface IModel
{
	void Initialize(AbstractPanel.CloseDelegate closeDelegate = null, string selectedTab = null);
	ActionPropaty<bool> EnableButton();
	void ClosePanel();
	string GetSelectedTabName();
}
