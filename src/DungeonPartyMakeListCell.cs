/*
 * Draws one slot of the party-building list, which may hold a member, be empty, or be the pet
 * slot, and forwards invite, profile and remove clicks to the owning DungeonPartyMakePanel.
 * Initialize stores the data and the slot index first, because isExist and isImu derive from them.
 * Those two flags then decide the cell color, name text, button visibility, message and icon. The
 * icon loads asynchronously: a weapon texture for member slots and a fixed pet texture for the pet
 * slot. Each load callback checks isImu again before applying its texture.
 */
using System;
using UnityEngine;


public class DungeonPartyMakeListCell : AbstractListCell
{
    #region 公開プロパティ・・・
    public UILabel NameLabel;
    public UITexture WeaponIcon;
    public UIButton InvitationButton;
    public UIButton ProfileButton;
    public UIButton RemoveButton;
    public UILabel MeesageLabel;
    public GameObject NameUnderlining;
    #endregion
    // 情報.
    private DungeonPartyMakePanel parentPanel;
    private AnimalData data;
    /// <summary>
    /// Slot index; it decides isImu only when the slot is empty.
    /// </summary>
    int offset;

    private bool isExist { get { return this.data != null; } }

    /// <summary>
    /// With a member, the flag comes from the member's data; an empty slot counts as the pet slot
    /// only at index 3. Example: an empty slot 3 is a pet slot, while an empty slot 1 is not.
    /// </summary>
    private bool isImu
    {
        get
        {
            if (this.data != null) return this.data.IsImu;
            return offset == 3;
        }
    }

    // 初期化.
    public void Initialize(DungeonPartyMakePanel parentPanel, AnimalData ad,int offset)
    {
        this.parentPanel = parentPanel;
        this.data = ad;
        this.offset = offset;

        // 色変更.
        Color color;
        if (this.isImu)
        {
            color = AbstractRoot.ImuCellColor;
            if (NameUnderlining)
            {
                NameUnderlining.SetActive(false);
            }
        }
        else
        {
            // Slot PC members get their own cell color; other non-pet slots, filled or empty, stay
            // white.
            if ((this.isExist) && ad.IsWrapSlotPC ) color = AbstractRoot.CharacterSlotCellColor;
            else color = Color.white;
            if (NameUnderlining)
            {
                NameUnderlining.SetActive(true);
            }
        }
        NGUIUtility.UIButtonChangeColor(this.gameObject, color, true);

        // 名前ラベル.
        if (this.NameLabel != null)
        {
            string name;
            if (this.isExist)
            {
                name = data.WrapFullName;
            }
            else if ( this.isImu )
            {
                if (data != null)
                {
                    if (PremiumData.IsPremium)
                    {
                        name = SystemText.DungeonPartySelectImu.GetText();
                    }
                    else
                    {
                        name = SystemText.DungeonPartySelectImuNotPremium.GetText();
                    }
                }
                else
                {
                    name = string.Empty;
                }
            }
            else
            {
                name = SystemText.CharacterSlotEmpty.GetText();
            }
            this.NameLabel.text = name;
        }

        // 招待ボタン.
        if (this.InvitationButton != null)
        {
            this.InvitationButton.gameObject.SetActive(this.isExist);
            // The invite button is shown only for filled slots, and it is enabled only if the
            // parent panel accepts this member.
            this.InvitationButton.isEnabled = this.parentPanel.IsAddMember(ad);
        }

        // プロフィールボタン.
        if (this.ProfileButton != null)
        {
            // Profiles are offered only for human members.
            this.ProfileButton.gameObject.SetActive(this.isExist && this.data.IsHuman);
        }

        // 消去ボタン.
        if (this.RemoveButton != null) this.RemoveButton.gameObject.SetActive(this.isExist);

        // メッセージ.
        if (this.MeesageLabel != null)
        {
            // Only an empty pet slot shows a message, and its text depends on premium status;
            // every other slot clears the message.
            if (this.isImu && data == null)
            {
                if (PremiumData.IsPremium)
                {
                    this.MeesageLabel.text = SystemText.DungeonPartySelectImu.GetText();
                }
                else
                {
                    this.MeesageLabel.text = SystemText.DungeonPartySelectImuNotPremium.GetText();
                }
            }
            else
            {
                this.MeesageLabel.text = string.Empty;
            }
        }

        // Runs last because it reads the data and offset set above.
        RefleshWeaponIcon();
    }

    // 武器アイコンのロード終了.
    private void loadWeaponIconTextureFinished(UnityEngine.Object mainAsset)
    {
        // Drops the texture if the slot counts as a pet slot by the time the load finishes.
        if (!isImu)
        {
            if (mainAsset != null)
            {
            UnityEngine.Texture texture = mainAsset as UnityEngine.Texture;
            this.WeaponIcon.enabled = true;
            this.WeaponIcon.mainTexture = texture;
            }
        }
    }

    // アイコンのロード終了.
    private void loadImuIconTextureFinished(UnityEngine.Object mainAsset)
    {
        if (isImu && mainAsset != null)
        {
            UnityEngine.Texture texture = mainAsset as UnityEngine.Texture;
            WeaponIcon.enabled = true;
            WeaponIcon.mainTexture = texture;
            WeaponIcon.alpha = 1.0f;
        }
    }

    public void RefleshWeaponIcon()
    {
        if (this.WeaponIcon != null)
        {
            // The icon is hidden and cleared before loading, so a reused cell does not keep its
            // previous texture while the new one loads or when nothing is loaded.
            this.WeaponIcon.enabled = false;
            this.WeaponIcon.mainTexture = null;

            if (!isImu)
            {
                if (isExist)
                {
                    var weapon = this.data.Weapon;
                    if (weapon.IsExist)
                    {
                        GameSystem.Instance.AssetBundleManager.LoadWeaponTexture(this.data.Weapon.IconName, this.loadWeaponIconTextureFinished);
                    }
                }
            }
            else
            {
                const string imuTextureName = "icon_imu";
                GameSystem.Instance.AssetBundleManager.LoadEtcTexture(imuTextureName, this.loadImuIconTextureFinished);
            }

            // Empty slots get half opacity here; loadImuIconTextureFinished sets alpha to 1 when
            // it applies the pet texture.
            WeaponIcon.alpha = isExist ? 1.0f : 0.5f;
        }
    }

    public override void OnClick()
    {
        base.OnClick();

        // Passes data even for an empty slot, so the parent then receives null.
        this.parentPanel.OpenProfilePanel(this.data);
    }

    /// <summary>
    /// 招待ボタンのクリック.
    /// </summary>
    public void InvitationButtonClick()
    {
        this.playSE("se_ok");
        this.parentPanel.InvitationMember(this.data);
    }
    /// <summary>
    /// プロフィールボタンのクリック時.
    /// </summary>
    public void ProfileButtonClick()
    {
        this.playSE("se_ok");
        this.parentPanel.OpenProfilePanel(this.data);
    }
    /// <summary>
    /// 消すボタンのクリック時.
    /// </summary>
    public void RemoveButtonClick()
    {
        this.playSE("se_cancel");
        this.parentPanel.RemoveMember(this.data);
    }
}
