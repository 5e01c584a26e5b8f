/*
 * Fills one costume grid cell. It hands its own icon and labels to the ItemInfoDrawer, then either
 * shows the cell for an existing item or hides all of its children for an empty slot.
 */
using UnityEngine;

public class BagCostumeListCell : MonoBehaviour {
  [Header("【自動設定】."), Binding("ItemIcon", true)]
  public UITexture ItemIcon;
  [Binding("NameLabel", false)]
  public UILabel NameLabel;
  [Binding("PartLabel", true)]
  public UILabel PartLabel;
  [Binding("HaveCountLabel", true)]
  public UILabel HaveCountLabel;
  [Binding("CostumeNode", true)]
  public UIButton NodeButton;

  [Binding("CostumeNode", true)]
  public ItemInfoDrawer itemInfoDrawer;
  [Binding("EquipmentMark", true)]
  public GameObject EquipmentMark;

  [Binding("CostumeNode", true)]
  public ItemListCell itemListCell;

  [Binding("BackGround", true)]
  public UISprite backGround;

  public void Initialize(ItemListPanel parentPanel, HumanData target, ItemData itemData) {
    if (!UnityUtility.AnyNull(itemInfoDrawer, ItemIcon, HaveCountLabel, NodeButton, backGround)) {
      itemInfoDrawer.Icon = ItemIcon;
      itemInfoDrawer.NameLabel = NameLabel;
      itemInfoDrawer.TypeLabel = PartLabel;
      itemInfoDrawer.NumLabel = HaveCountLabel;
      itemInfoDrawer.EquipmentMark = EquipmentMark;

      // Grid indices past the end of the list reach here with an empty ItemData, which hides the
      // cell's contents.
      if (itemData.IsExist) {
        NGUITools.SetActiveChildren(gameObject, true);

        itemListCell.Initialize(parentPanel, itemData);

        // The background gets the selected color only when the player is holding an item with this
        // id; otherwise it is white.
        backGround.color = (WorldData.PlayerData.HandItem.IsExist && WorldData.PlayerData.HandItem.Id == itemData.Id) ? AbstractRoot.SelectedCellColor : Color.white;
      } else {
        NGUITools.SetActiveChildren(gameObject, false);
      }
    }
  }
}
