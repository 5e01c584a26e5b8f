using UnityEngine;

/// <summary>
/// Character slot costume change list cell.
/// </summary>
public class CharacterSlotCostumeChangeListCell : ItemListCell
{
    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="parentPanel">親パネル.</param>
    /// <param name="item">アイテムデータ.</param>
    public override void Initialize(ItemListPanel parentPanel, ItemData item)
    {
        base.Initialize(parentPanel, item);

        if (itemInfo != null && itemInfo.NameLabel != null)
        {
            // An item that does not exist is the "remove costume" entry, so it is labelled with
            // the remove text instead of a name.
            itemInfo.NameLabel.text = (!item.IsExist) ? SystemText.Remove.GetText() : item.Name;
        }
    }
}
