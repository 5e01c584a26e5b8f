/*
 * Shows a small sliding profile card for one animal or human and, while it is open, turns the
 * target and the player toward each other. Show stores the target, activates only the human or the
 * animal info drawer, sets the details and talk buttons and plays the position tween forward. Hide
 * and each new Show first cancel the world's single pause on the old target and clear it. While
 * the world is not paused, Update hides the card once the player is missing or in a working
 * motion, or the target is gone or outside the camera.
 */
using UnityEngine;

public class SimpleProfileDrawer : AbstractWidget
{
    public Animal Target
    {
        get
        {
            return target;
        }
    }

    /// <summary>
    /// Null while no card is shown; cancelSinglePause clears it.
    /// </summary>
    private Animal target;

    public AnimalInfoDrawer HumanProfileInfo;
    public AnimalInfoDrawer AnimalProfileInfo;

    public UIButton DetailsButton;
    public UIButton TalkButton;

    private TweenPosition tweenPosition;

    private void Awake()
    {
        tweenPosition = GetComponent<TweenPosition>();
    }

    private void Update()
    {
        if (!WorldData.IsPauseWorld)
        {
            Human playerObject = playerData.HumanObject;
            if (playerObject != null &&
                !playerData.IsWorkingMotion &&
                target != null &&
                target.IsVisibleInCamera)
            {
                if (target.Data.IsStanding)
                {
                    // Each standing side turns 20 percent of the remaining angle per frame, so the
                    // turn eases in over several frames instead of snapping.
                    target.transform.rotation = Quaternion.Slerp(target.transform.rotation, Quaternion.LookRotation(playerObject.transform.position - target.transform.position), 0.2f);
                }

                if (playerObject.Data.IsStanding)
                {
                    playerObject.transform.rotation = Quaternion.Slerp(playerObject.transform.rotation, Quaternion.LookRotation(target.transform.position - playerObject.transform.position), 0.2f);
                }
            }
            else
            {
                Hide();
            }
        }
    }

    /// <summary>
    /// Returns false and changes nothing for a null target or the target already shown.
    /// </summary>
    public bool Show(Animal target)
    {
        if (target == null || this.target == target)
        {
            return false;
        }

        cancelSinglePause();

        this.target = target;

        AnimalData ad = this.target.Data;

        if (HumanProfileInfo != null)
        {
            HumanProfileInfo.gameObject.SetActive(ad.IsHuman);
        }

        if (AnimalProfileInfo != null)
        {
            AnimalProfileInfo.gameObject.SetActive(!ad.IsHuman);
        }

        // Only the drawer that matches the data kind is initialized.
        if (ad.IsHuman)
        {
            HumanProfileInfo.Initialize(ad);
        }
        else
        {
            AnimalProfileInfo.Initialize(ad);
        }

        if (DetailsButton != null)
        {
            // Details are offered only for humans and Imu.
            bool detailsActive = ad.IsHuman || ad.IsImu;
            DetailsButton.gameObject.SetActive(detailsActive);
        }

        if (TalkButton != null)
        {
            TalkButton.gameObject.SetActive(ad.IsPossibleSpeak);
        }

        if (tweenPosition != null)
        {
            tweenPosition.PlayForward();
        }

        return true;
    }

    public void Hide()
    {
        cancelSinglePause();

        if (tweenPosition != null)
        {
            tweenPosition.PlayReverse();
        }
    }

    private void cancelSinglePause()
    {
        if (target != null)
        {
            WorldData.CancelSinglePause(target.Data);
            target = null;
        }
    }

    public void CloseButtonClick()
    {
        playSE("se_cancel");

        Hide();
    }

    public void DetailsButtonClick()
    {
        playSE("se_ok");

        // Opens the full profile panel with no close or family tree callback.
        Root.AddProfilePanel(target.Data, null, null);
    }

    public void TalkButtonClick()
    {
        playSE("se_ok");

        playerData.StartTalkMove(target.Data);
    }
}
