/*
 * Shows one party member in the party confirmation list, with name, type label, weapon info and a
 * pet icon, and forwards clicks to the owning panel to open that member's profile. Initialize
 * stores the parent panel and the data that OnClick and RefleshWeaponInfo later read.
 */
using System;
using UnityEngine;

public class DungeonPartyConfirmCell : AbstractListCell
{
    #region 公開プロパティ・・・

    public UILabel NameLabel;
    /// <summary>
    /// 種別表示ラベル.
    /// </summary>
    public UILabel TypeLabel = null;
    /// <summary>
    /// イムアイコン.
    /// </summary>
    public UITexture ImuIcon;

    #endregion

    private DungeonPartyConfirmPanel parentPanel;
    private AnimalData data;

    public void Initialize(DungeonPartyConfirmPanel parentPanel, AnimalData ad)
    {
        this.parentPanel = parentPanel;
        this.data = ad;
        if (this.NameLabel != null)
        {
            this.NameLabel.text = (ad != null) ? ad.WrapFullName : null;
        }
        if (this.TypeLabel != null)
        {
            string label = null;
            if (ad != null)
            {
                if (ad.IsPlayer) label = SystemText.Player.GetText();
                else if (ad.IsHuman)
                {
                    // Humans in a slot PC show the slot label; other humans show their blood
                    // relation to the player's profile.
                    if (ad.IsWrapSlotPC ) label = SystemText.CharacterSlot.GetText();
                    else label = BloodData.Label(BloodData.GetRelation(WorldData.PlayerData.Profile, ad.GetHuman.Profile));
                }
                else if (ad.IsImu) label = SystemText.Pet.GetText();
            }

            this.TypeLabel.text = label;

        }
        RefleshWeaponInfo();
        if (this.ImuIcon != null)
        {
            // The icon is enabled only for Imu members, but the texture is loaded in every case
            // and the callback just assigns it.
            this.ImuIcon.enabled = (ad != null && ad.IsImu);
            const string ImuImageName = "icon_imu";
            GameSystem.Instance.AssetBundleManager.LoadEtcTexture(ImuImageName, this.loadImuIconTextureFinished);
        }
    }

    /// <summary>
    /// 武器情報ドロワー更新.
    /// </summary>
    public void RefleshWeaponInfo()
    {
        var drawer = GetComponent<WeaponInfoDrawer>();
        if( drawer != null)
        {
            // A null member shows WeaponData.None.
            drawer.Initialize((data == null) ? WeaponData.None : data.Weapon);
        }
    }

    private void loadImuIconTextureFinished(UnityEngine.Object mainAsset)
    {
        if (mainAsset != null)
        {
            UnityEngine.Texture texture = mainAsset as UnityEngine.Texture;
            this.ImuIcon.mainTexture = texture;
        }
    }

    public override void OnClick()
    {
        base.OnClick();
        // A click on a cell with no member does nothing beyond the base handling.
        if (this.data != null)
        {
            this.parentPanel.OpenProfilePanel(this.data);
        }
    }
}
