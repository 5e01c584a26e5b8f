/*
 * One row of the friend list, filled either from AnimalData or from ProfileData alone. The
 * ProfileData version is dimmed and shows a death-day prefix. Living rows are fully opaque. On the
 * player's list they can show a go button, which asks the parent panel to confirm travel. Row
 * clicks go to FriendListPanel.SelectCell, which opens a profile only for rows that have
 * AnimalData. On lists that are not the player's, human rows also show their blood relation to the
 * list's owner.
 */
using UnityEngine;

//============================================================
/// <summary>
/// フレンドリストセルクラス.
/// </summary>
//============================================================
[RequireComponent(typeof(ProfileInfoDrawer))]
[RequireComponent(typeof(AnimalInfoDrawer))]
public class FriendListCell : AbstractListCell
{
    //============================================================
    /// <summary>
    /// 親のデータ.
    /// </summary>
    //============================================================
    public HumanData    ParentData {
        // Reads through parentPanel, which is set only by Initialize, so it must not be used
        // before a successful Initialize.
        get { return parentPanel.Data; }
    }

    //============================================================
    /// <summary>
    /// アニマルデータ.
    /// </summary>
    //============================================================
    public AnimalData   Data {
        get { return data; }
    }

    //============================================================
    /// <summary>
    /// 行ってみるボタン.
    /// </summary>
    //============================================================
    public UIButton     GoButton;

    //============================================================
    /// <summary>
    /// 親娘関係ラベル.
    /// </summary>
    //============================================================
    public UILabel      RelationLabel;

    FriendListPanel     parentPanel;

    AnimalData          data;

    ProfileInfoDrawer   profileInfo;
    AnimalInfoDrawer    animalInfo;

    //============================================================
    /// <summary>
    /// 生成時の処理.
    /// </summary>
    //============================================================
    void Awake() {
        profileInfo = GetComponent<ProfileInfoDrawer>();
        animalInfo = GetComponent<AnimalInfoDrawer>();
    }

    //============================================================
    /// <summary>
    /// 「行ってみる」を有効化するかどうか.
    /// </summary>
    //============================================================
    bool isEnableGoButton {
        get {
            // Travel is offered only on the player's own list, and not while the player is held at
            // home or in the dead-view state. The target must also be living, so profile-only
            // rows, whose data is null, never qualify.
            if (ParentData.IsPlayer) {
                if (playerData.IsHomeRestraint || playerData.IsDeadViewPC) return false;

                return data != null && data.IsLiving;
            }
            return false;
        }
    }

    //----------------------------------------------------------------
    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="parentPanel">親のパネル.</param>
    /// <param name="data">アニマルデータ.</param>
    //----------------------------------------------------------------
    public void Initialize(FriendListPanel parentPanel, AnimalData data) {
        // A null argument leaves the cell as it was, with no panel assigned.
        if (data != null) {
            this.parentPanel = parentPanel;
            this.data = data;

            bool isLiving = (data != null && data.IsLiving);

            animalInfo.Initialize(data);

            // Rows for members no longer living are drawn at half opacity.
            setWidgetAlpha((!isLiving) ? 0.5f : 1.0f);

            if (GoButton != null) GoButton.gameObject.SetActive(isEnableGoButton);

            // 関係ラベルを表示.
            if (RelationLabel != null && !ParentData.IsPlayer && data.IsHuman)
            {
                // The relation is computed from the list owner's profile to this human's profile.
                BloodData.Relation r = BloodData.GetRelation(ParentData.Profile, data.GetHuman.Profile);

                RelationLabel.text = BloodData.Label(r);
            }
        }
    }

    //----------------------------------------------------------------
    /// <summary>
    /// 初期化(プロフィール).
    /// </summary>
    /// <param name="parentPanel">親のパネル.</param>
    /// <param name="profile">プロフィールデータ.</param>
    //----------------------------------------------------------------
    public void Initialize(FriendListPanel parentPanel, ProfileData profile) {
        if (profile != null) {
            this.parentPanel = parentPanel;
            // Data is cleared so that SelectCell and the go button treat this row as profile-only.
            this.data = null;

            profileInfo.Initialize(profile);

            setWidgetAlpha(0.5f);
            // The death-day text is prepended to the age text that profileInfo.Initialize just
            // wrote, so the order of these calls matters.
            profileInfo.AgeLabel.text = SystemText.Deathday.GetText() + profileInfo.AgeLabel.text;

            if (GoButton != null) GoButton.gameObject.SetActive(false);
        }
    }

    //----------------------------------------------------------------
    /// <summary>
    /// ウィジェットの透明度を設定.
    /// </summary>
    /// <param name="alpha">透明度.</param>
    //----------------------------------------------------------------
    void setWidgetAlpha(float alpha) {
        foreach (UIWidget widget in GetComponentsInChildren<UIWidget>()) {
            // Skips any widget whose GameObject shares the cell's name. This includes a widget on
            // the cell's own object, since GetComponentsInChildren includes it.
            if (widget.name == name) continue;
            widget.alpha = alpha;
        }
    }

    //----------------------------------------------------------------
    /// <summary>
    /// 行ってみるボタンクリック.
    /// </summary>
    //----------------------------------------------------------------
    public void GoButtonClick() {
        // Rechecked at click time because the player's state may have changed since the row was
        // built.
        if (isEnableGoButton) {
            parentPanel.GoMeetConfirm(data);

            playSE("se_ok");
        }
    }

    //----------------------------------------------------------------
    /// <summary>
    /// セルがクリックされたとき.
    /// </summary>
    //----------------------------------------------------------------
    public override void OnClick() {
        base.OnClick();

        // The parent decides what a click does. For profile-only rows nothing opens.
        parentPanel.SelectCell(this);
    }
}
