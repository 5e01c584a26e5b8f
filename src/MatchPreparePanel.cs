/*
 * Runs the match preparation screen: it pauses animals in Equip mode while open, shows the
 * equipped weapon, and keeps the skill list in step with the weapon attribute. Initialize adds the
 * common header parts before the shared setup, and Close resumes the animals.
 */
using UnityEngine;

#pragma warning disable 219

/// <summary>
/// 試合準備パネル
/// </summary>
public class MatchPreparePanel : AbstractPanel
{
	#region Constructor&Defatul members

	/// <summary>
	/// 武器の情報
	/// </summary>
	public WeaponInfoDrawer WeaponInfo = null;

	/// <summary>
	/// スキル交換用のリスト
	/// </summary>
	public SkillChangePanel SkillChangePanel = null;

	/// <summary>
	/// アミュレット交換用のリスト
	/// </summary>
	public AmuletChangePanel AmuletChangePanel = null;
	
	/// <summary>
	/// 武器属性確認用
	/// </summary>
	WeaponAttribute currentAttribute = WeaponAttribute.Unknown;

	#endregion
	#region Forceの操作

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		//武器が変わったらチェック
		if (currentAttribute != playerData.WeaponAttribute)
		{
			// Checked every frame. When the weapon attribute differs from the cached one, for
			// example after a weapon change, the skill panel is rebuilt for the new attribute.
			currentAttribute = playerData.WeaponAttribute;
			if (SkillChangePanel != null)
			{
				SkillChangePanel.Initialize(playerData.WeaponAttribute);
			}
		}
	}

	#endregion
	#region initialize

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void initialize()
	{
		base.initialize();
		WorldData.PauseAllAnimals(WorldData.PauseMode.Equip);

		// The attribute is cached before the skill panel is built, so Update does not rebuild it
		// again on the first frame.
		currentAttribute = playerData.WeaponAttribute;

		refleshWeaponInfo();

		if (SkillChangePanel != null)
		{
			SkillChangePanel.IsInitializedDepth = true;
			SkillChangePanel.Initialize(currentAttribute);
		}

		if (AmuletChangePanel != null)
		{
			AmuletChangePanel.IsInitializedDepth = true;
			AmuletChangePanel.Initialize();
		}
	}

	public void Initialize(CloseDelegate closeDelegate = null)
	{
		this.addCommonParts(SystemTextExt.GetText(SystemText.TitleMatchPrepare), true, true);
		this.initialize();
		this.closeDelegate = closeDelegate;
	}
	#endregion

	/// <summary>
	/// 武器情報の更新
	/// </summary>
	private void refleshWeaponInfo()
	{
		if (WeaponInfo != null)
		{
			WeaponInfo.Initialize(playerData.Weapon);
		}
	}

	/// <summary>
	/// 閉じます
	/// </summary>
	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Equip);
		base.Close();
	}

	/// <summary>
	/// 武器選択
	/// </summary>
	public void WeaponChangeButtonClick()
	{
		playSE("se_ok");

		// After the weapon list closes, only the weapon drawer is refreshed here. The skill list
		// follows through Update's attribute check.
		Root.AddWeaponChangeListPanel(weaponChangeListClosed);
	}

	private void weaponChangeListClosed()
	{
		refleshWeaponInfo();
	}
}
