/*
 * A map cell for one auto-move destination. Initialize stores its area, activates the position
 * object, and for Normal areas places and labels the cell, then enables its button only when a
 * move there is allowed. OnSelect passes the chosen area number to the owning AutoMovePanel.
 */
using UnityEngine;

/// <summary>
/// おすすめ自動移動のセルクラス
/// </summary>
[RequireComponent(typeof(UIButton))]
public class AutoMoveCellView : AbstractWidget
{
	[SerializeField]
	private UILabel label;

	[SerializeField]
	private Transform position;

	private AutoMovePanel parentPanel;
	private AreaName area;

	/// <summary>
	/// セルを初期化する
	/// </summary>
	/// <param name="parentPanel">親パネル</param>
	/// <param name="area">エリア</param>
	/// <param name="type">エリアの種類</param>
	/// <param name="x">x</param>
	/// <param name="y">y</param>
	public void Initialize( AutoMovePanel parentPanel, AreaName area, AreaData.MapType type, float x, float y)
	{
		this.parentPanel = parentPanel;
		this.area = area;

		if (!position.gameObject.activeSelf)
		{
			position.gameObject.SetActive(true);
		}

		name = area.ToString();

		// Only Normal areas take coordinates and the area-name label; other map types keep the
		// position and text placed in the scene.
		if (type == AreaData.MapType.Normal)
		{
			position.localPosition = new Vector3(x, y);
		}

		if (label != null && type == AreaData.MapType.Normal)
		{
			label.text = AreaData.GetAreaName(area);
			label.fontSize = (LanguageSettings.IsJapanese ? 24 : 20 );
		}

		// 移動できるか
		bool isEnabled = !AreaNameExt.IsEqual(area, WorldData.PlayerData.NowArea);

		// The current area is never a target, and home restraint or the dead view disables every
		// cell.
		if (WorldData.PlayerData.IsHomeRestraint || WorldData.PlayerData.IsDeadViewPC)
		{
			isEnabled = false;
		}

		NGUIUtility.UIButtonSetEnabled(GetComponent<UIButton>(), isEnabled);
	}

	/// <summary>
	/// このウィジェットが選択された時に呼ばれるメソッド
	/// </summary>
	/// <param name="selected">ついたらTrue</param>
	public void OnSelect(bool selected)
	{
		if (selected && parentPanel != null && parentPanel.AreaNumber != null)
		{
			parentPanel.AreaNumber.Value = (int)area;
		}
	}
}
