/*
 * Shows one family member's profile details and, when the member has life data, a 3D model framed
 * on the face with motion stopped. From here the user can reopen the family tree centered on this
 * member, reusing the calling FamilyTreePanel when one was passed. The user can also open the full
 * profile, which needs premium status and otherwise shows a premium prompt. The model drawer is
 * disabled while that next panel is up. It is enabled again when the premium panel closes or an
 * alert is closed.
 */
using UnityEngine;

//============================================================
/// <summary>
/// プロフィールパネル.
/// </summary>
//============================================================
[RequireComponent(typeof(ProfileInfoDrawer))]
[RequireComponent(typeof(HumanModelDrawer))]
public class FamilyTreeProfilePanel : AbstractPanel
{
    public UIButton     ProfileButton;

    FamilyTreePanel     parentPanel;

    ProfileData         profile;

    HumanModelDrawer    cacheModelDrawer;

    /// <summary>
    /// Null when there is no profile, and otherwise whatever life data the profile holds.
    /// </summary>
    public HumanData LifeData { get { return (profile != null) ? profile.LifeData : null; } }

    //============================================================
    /// <summary>
    /// モデルドロワー.
    /// </summary>
    //============================================================
    HumanModelDrawer modelDrawer {
        get {
            // The drawer component is looked up on first use and cached.
            if (cacheModelDrawer == null)
            {
                cacheModelDrawer = GetComponent<HumanModelDrawer>();
            }
            return cacheModelDrawer;
        }
    }

    //----------------------------------------------------------------
    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="profile">プロフィールデータ.</param>
    /// <param name="parentPanel">家系図パネル.</param>
    //----------------------------------------------------------------
    public void Initialize(ProfileData profile, FamilyTreePanel parentPanel = null)
    {
        initialize();

        this.parentPanel = parentPanel;
        this.profile = profile;

        ProfileInfoDrawer infoDrawer = GetComponent<ProfileInfoDrawer>();
        if (infoDrawer != null) {
            infoDrawer.Initialize(profile);
        }

        HumanData humanData = LifeData;

        // The model and loading panel are set up only when there is life data, so a loading panel
        // is added only when a load callback will remove it.
        if (modelDrawer != null && humanData != null) {
            modelDrawer.Initialize(humanData, modelDrawerLoaded);
            addNowLoadingPanel();
        }

        if (ProfileButton != null)
        {
            // Hidden for the player, for members no longer living, and when there is no life data.
            bool activeFlag = ( humanData != null && !humanData.IsPlayer && humanData.IsLiving );

            ProfileButton.gameObject.SetActive( activeFlag );
        }
    }

    //============================================================
    // ハンドラ.
    //============================================================
    //----------------------------------------------------------------
    /// <summary>
    /// モデルがロードされたとき.
    /// </summary>
    /// <param name="amd">ドロワー.</param>
    //----------------------------------------------------------------
    private void modelDrawerLoaded(AnimalModelDrawer amd) {
        // Once loaded, the camera frames the face and motion is stopped, giving a still portrait.
        amd.SetCameraTarget(amd.ModelFaceTarget);
        amd.StopMotion();
        removeNowLoadingPanel();
    }

    //============================================================
    // ボタンハンドラ.
    //============================================================
    //----------------------------------------------------------------
    /// <summary>
    /// 家系図ボタンクリック.
    /// </summary>
    //----------------------------------------------------------------
    public void FamilyTreeButtonClick() {
        playSE("se_ok");

        openFamilyTree();
    }

    //============================================================
    /// <summary>
    /// 家系図パネルを開く.
    /// </summary>
    //============================================================
    private void openFamilyTree() {
        if (parentPanel != null) {
            // Re-centers the existing tree on this member and keeps its close delegate, instead of
            // stacking a new tree panel.
            parentPanel.Initialize(profile, parentPanel.CloseDelegateRef);
        } else {
            Root.AddFamilyTreePanel(profile);
        }
        // This panel closes in both cases.
        Close();
    }

    //----------------------------------------------------------------
    /// <summary>
    /// 閉じる.
    /// </summary>
    //----------------------------------------------------------------
    public override void Close()
    {
        base.Close();
    }

    //----------------------------------------------------------------
    /// <summary>
    /// プロフィールボタンクリック.
    /// </summary>
    //----------------------------------------------------------------
    public void ProfileButtonClick() {
        playSE("se_ok");

        if (PremiumData.IsPremium) {
            // Closing the full profile also closes this panel, and the profile panel is given
            // openFamilyTree as a callback.
            Root.AddProfilePanel(profile.LifeData, profileClosed, openFamilyTree);
        } else {
            Root.AddPremiumPanel(PremiumPanel.Mode.Induction, premiumPanelClosed);
        }
        // The model drawer is disabled whichever panel opens.
        if (modelDrawer != null) modelDrawer.enabled = false;
    }
    private void profileClosed() {
        Close();
    }

    protected override void alertCloseButtonClick()
    {
        base.alertCloseButtonClick();

        if (modelDrawer != null) modelDrawer.enabled = true;
    }

    private void premiumPanelClosed() {
        if (modelDrawer != null) modelDrawer.enabled = true;
    }
}
