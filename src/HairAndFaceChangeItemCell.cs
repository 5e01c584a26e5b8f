/*
 * Shows one item's icon and owned count on the customization page, or hides both. The two Set
 * overloads differ in where the item id comes from: the cell's configured type or the caller.
 */
using UnityEngine;

public class HairAndFaceChangeItemCell : MonoBehaviour
{
    public enum ItemIconType : int
    {
        //マジカルメイク
        MagicalMakeup = 0,
        //つやつや健康水
        HairColor = 1,
        //理美容の手引き
        BarberKit = 2,
        //ヘアカタログ
        HairCatalog = 3,
    }
    [SerializeField]
    private ItemIconType itemIconType;
    [SerializeField]
    private UITexture ItemIcon;
    [SerializeField]
    private UILabel ItemCount;
    private UiUtility.IconLoadInfo iconLoadInfo;
    /// <summary>
    /// Indexed by ItemIconType's integer value, so the enum order must match these positions.
    /// </summary>
    private uint[] idArray = new uint[] { 2501, uint.MaxValue, 2500, 2502 };

    void IconLoadCancel()
    {
        if (iconLoadInfo != null)
        {
            iconLoadInfo.Cancel = true;
        }
    }

    void OnDestroy()
    {
        IconLoadCancel();
    }

    private void set(HumanData target, uint Id, bool showFlag)
    {
        if (UnityUtility.AnyNull(target, ItemIcon, ItemCount))
        {
            return;
        }
        // An id of 0 hides the cell whatever showFlag is.
        if (Id > 0)
        {
            ItemData itemdata = new ItemData(Id, 1);
            // The icon is loaded only once. The id overload clears the texture first, so a new id
            // triggers a reload.
            if (ItemIcon.mainTexture == null)
            {
                iconLoadInfo = UiUtility.Icon(this, ItemIcon, itemdata.PictureName, AssetBundleManager.FileType.ItemTexture, false);
            }
            int haveItemCount = target.CountItem(itemdata.Id);
            ItemCount.text = haveItemCount.ToString();
            ItemCount.color = haveItemCount == 0 ? new Color32(255, 0, 0, 255) : new Color32(84, 55, 51, 255);
        }
        else
        {
            showFlag = false;
        }
        ItemIcon.gameObject.SetActive(showFlag);
        ItemCount.gameObject.SetActive(showFlag);
    }

    public void Set(HumanData target, bool showFlag)
    {
        set(target, idArray[(int)itemIconType], showFlag);
    }
    public void Set(HumanData target, uint Id, bool showFlag)
    {
        ItemIcon.mainTexture = null;
        IconLoadCancel();
        set(target, Id, showFlag);
    }

    public uint GetItemId()
    {
        return idArray[(int)itemIconType];
    }
}
