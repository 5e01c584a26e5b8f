/*
 * Details panel for an article. For weapons it also shows the player model holding the weapon and
 * lets the player cycle attack motions. Initialize fills the info drawer and, for weapons,
 * enlarges the widget, shows a loading panel and loads the player model. loaded removes the
 * loading panel, adds an AnimatorListener if one is missing, switches to battle animation and
 * attaches the right and left weapon models. Animals are paused only if item view isn't already
 * active, and Close resumes them only in that case.
 */
using UnityEngine;
using System.Linq.Expressions;

[RequireComponent(typeof(ArticleInfoDrawer))]
public class ItemDetailsPanel : AbstractPanel
{
    protected ArticleInfoDrawer infoDrawer;

    //strat関連 -->
    private bool isPauseStart = false;
    //<-- strat関連

    //modelDrawer,武器表示用
    [SerializeField]
    private GameObject viewPort;
    [SerializeField]
    private HumanModelDrawer humanModelDrawer;
    [SerializeField]
    private UIWidget widget;
    [SerializeField]
    private UIButton okButton;
    [SerializeField]
    private UIGrid grid;

    private System.Action okDelegate;
    private WeaponData weapon;
    private int motionIndex = 0;

    public void Initialize(uint articleId, ArticleType articleType, int count, string title, AbstractPanel.CloseDelegate closeDelegate = null, System.Action okDelegate = null)
    {
        this.okDelegate = okDelegate;
        this.initialize();
        if (WorldData.IsItemView == false)
        {
            WorldData.PauseAllAnimals(WorldData.PauseMode.Item);
            // Records that this panel did the pausing, so Close resumes only what it paused.
            this.isPauseStart = true;
        }

        this.closeDelegate = closeDelegate;

        this.infoDrawer = this.GetComponent<ArticleInfoDrawer>();
        if (this.infoDrawer != null)
        {
            this.infoDrawer.Initialize(articleType, articleId, count);
        }

        if (this.okButton != null)
        {
            // The OK button, which calls okDelegate, appears only for weapons.
            this.okButton.gameObject.SetActive(articleType == ArticleType.Weapon);
        }

        if (this.grid != null)
        {
            this.grid.Reposition();
        }

        if (this.viewPort != null)
        {
            this.viewPort.SetActive(articleType == ArticleType.Weapon);

            if (articleType == ArticleType.Weapon)
            {
                if (this.widget != null)
                {
                    // Inside the weapon branch this always yields 830.
                    this.widget.height = (articleType == ArticleType.Weapon) ? 830 : 270;
                }

                if (this.humanModelDrawer != null)
                {
                    this.widget.gameObject.transform.localPosition = new Vector3(0f, -6f, 0f);
                    // Built from the article id and supplies the model names, stance and attribute
                    // used after loading.
                    this.weapon = new WeaponData(articleId);	//ModelPathを作るのに使用
                    this.addNowLoadingPanel();
                    this.humanModelDrawer.Initialize(WorldData.PlayerData, this.loaded);
                }
            }
        }
    }

    public override void Close()
    {
        if (this.isPauseStart == true)
        {
            WorldData.ResumeAllAnimals(WorldData.PauseMode.Item);
        }
        base.Close();
    }

    public void OkButtonClick()
    {
        if (this.okDelegate != null)
        {
            this.okDelegate();
        }
        this.playSE("se_ok");
        this.Close();
    }

    private void loaded(AnimalModelDrawer modelDrawer)
    {
        this.removeNowLoadingPanel();

        if (this.weapon.IsExist && this.humanModelDrawer != null)
        {
            var go = this.humanModelDrawer.HumanModel.RootModel;

            if (go != null)
            {
                // The listener is added only if missing, so repeated loads don't stack components.
                if (go.GetComponent<AnimatorListener>() == null)
                {
                    go.AddComponent<AnimatorListener>();
                }
                this.battleAnimation(true);
            }

            //右手に武器
            string rightModelPath = this.weapon.RightModelName;
            // Each hand gets a model only when the weapon names one, so a one-handed weapon can
            // leave the left hand empty.
            if (string.IsNullOrEmpty(rightModelPath) == false)
            {
                this.humanModelDrawer.HumanModel.AddWeaponModel(AnimalModel.Region.RightHand, rightModelPath);
            }

            //左手に武器
            string leftModelPath = this.weapon.LeftModelName;
            if (string.IsNullOrEmpty(leftModelPath) == false)
            {
                this.humanModelDrawer.HumanModel.AddWeaponModel(AnimalModel.Region.LeftHand, leftModelPath);
            }
        }
    }

    private void battleAnimation(bool flag)
    {
        if (this.humanModelDrawer != null)
        {
            this.humanModelDrawer.SetBattleAnimation(flag);
        }
    }

    private bool isIdle
    {
        get
        {
            // True only while "attack_stand" plays on the player's animator, which
            // MotionButtonClick treats as ready for the next motion.
            return (this.humanModelDrawer != null && this.humanModelDrawer.HumanModel != null && this.humanModelDrawer.HumanModel.Animator != null &&
                    UnityUtility.IsPlayingAnimation(this.humanModelDrawer.HumanModel.Animator, "attack_stand"));
        }
    }

    private int getAnimationLayer()
    {
        // The layer follows stance and attribute in slash, blow, shoot order: one-hand uses 1 to
        // 3, two-hand 4 to 6, and dual wield 7 to 9. A two-hand blow weapon, for example, plays on
        // layer 5, and any other combination uses layer 0.
        switch (this.weapon.Stance)
        {
            case WeaponStance.OneHand:
                switch (this.weapon.Attribute)
                {
                    case WeaponAttribute.Slash: return 1;
                    case WeaponAttribute.Blow: return 2;
                    case WeaponAttribute.Shoot: return 3;
                }
                break;
            case WeaponStance.TwoHand:
                switch (this.weapon.Attribute)
                {
                    case WeaponAttribute.Slash: return 4;
                    case WeaponAttribute.Blow: return 5;
                    case WeaponAttribute.Shoot: return 6;
                }
                break;
            case WeaponStance.DuelWield:
                switch (this.weapon.Attribute)
                {
                    case WeaponAttribute.Slash: return 7;
                    case WeaponAttribute.Blow: return 8;
                    case WeaponAttribute.Shoot: return 9;
                }
                break;
        }

        return 0;
    }

    private void animationPlay(string what)
    {
        if (this.humanModelDrawer != null && this.humanModelDrawer.HumanModel != null && this.humanModelDrawer.HumanModel.Animator != null)
        {
            this.humanModelDrawer.HumanModel.Animator.Play(what, getAnimationLayer());
        }
    }

    public void MotionButtonClick()
    {
        string[] animationTable = { "attack_a", "attack_b", "attack_c" };
        if (this.isIdle)
        {
            animationPlay(animationTable[this.motionIndex]);
            // The index wraps 0, 1, 2, 0, so successive clicks cycle attack_a, attack_b and
            // attack_c.
            this.motionIndex = (this.motionIndex + 1) % animationTable.Length;
            this.playSE("se_ok");
        }
    }
}
