using UnityEngine;

/// <summary>
/// 住民台帳パネル
/// The kingdom's register of residents: every resident at first, then those found by a name (part of
/// the given or family name, WorldData.GetHumansFromName) or by the kind of home they live in
/// (WorldData.GetHumansFromHomeCategory; the first entry, Unknown, stands for all).
/// </summary>
public class RegisterPanel : HumanListPanel
{
	// 名前の入力
	public UIInput NameInput;
	// 住まいの種類
	public UIPopupList HomePullDown;

	private static readonly AreaData.HomeCategory[] homeCategories = (AreaData.HomeCategory[])System.Enum.GetValues(typeof(AreaData.HomeCategory));

	public void Initialize()
	{
		Initialize(WorldData.GetHumans(), SystemTextExt.GetText(SystemText.RegisterTitle));
		if (HomePullDown != null) {
			HomePullDown.items.Clear();
			foreach (AreaData.HomeCategory category in homeCategories) {
				HomePullDown.items.Add(AreaData.GetHomeCategoryLabel(category));
			}
			HomePullDown.value = HomePullDown.items[0];
		}
	}

	// 名前で探す
	public void NameSearchButtonClick()
	{
		playSE("se_ok");
		humans = WorldData.GetHumansFromName((NameInput != null) ? NameInput.value : null);
		setHeaderTitle(SystemTextExt.GetText(SystemText.RegisterNameResultTitle));
		RefleshCellList();
	}

	// 住まいで探す
	public void HomeSearchButtonClick()
	{
		playSE("se_ok");
		int index = (HomePullDown != null) ? HomePullDown.items.IndexOf(HomePullDown.value) : 0;
		AreaData.HomeCategory category = (index > 0) ? homeCategories[index] : AreaData.HomeCategory.Unknown;
		humans = (category == AreaData.HomeCategory.Unknown) ? WorldData.GetHumans() : WorldData.GetHumansFromHomeCategory(category);
		setHeaderTitle(SystemTextExt.GetText(SystemText.RegisterHomeResultTitle));
		RefleshCellList();
	}
}
