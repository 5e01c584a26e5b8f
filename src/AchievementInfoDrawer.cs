/*
 * Fills an icon, title and description for one achievement kind. It chooses completed or
 * not-completed content from WorldData.Achievement.IsCompleted. The icon texture is loaded
 * asynchronously through the asset bundle manager and is shown only when loadTextureFinished
 * receives an asset.
 */
using System;
using UnityEngine;

public class AchievementInfoDrawer : MonoBehaviour
{
    public UITexture Icon;

    public UILabel TitleLabel;

    public UILabel DescriptionLabel;

    private const string blankIconName = "medal_blank";

    public void Initialize(AchievementData.Kind kind)
    {
        bool isCompleted = WorldData.Achievement.IsCompleted(kind);
        if (this.Icon != null)
        {
            // Stays null for Kind.None, which leaves the icon hidden. An incomplete kind uses the
            // blank medal instead of its own icon.
            string text = null;
            if (kind != AchievementData.Kind.None)
            {
                if (isCompleted)
                {
                    text = WorldData.Achievement.GetIconName(kind);
                }
                else
                {
                    text = blankIconName;
                }
            }
            if (text != null)
            {
                // The icon is hidden and cleared before the load, so the previous icon is not
                // shown while the new texture is pending.
                this.Icon.enabled = false;
                this.Icon.mainTexture = null;
                GameSystem.Instance.AssetBundleManager.LoadEtcTexture(text, loadTextureFinished);
            }
            else
            {
                this.Icon.enabled = false;
                this.Icon.mainTexture = null;
            }
        }
        if (this.TitleLabel != null)
        {
            if (isCompleted)
            {
                this.TitleLabel.text = WorldData.Achievement.GetTitle(kind);
            }
            else
            {
                this.TitleLabel.text = SystemTextExt.GetText(SystemText.AchievementNotComplete);
            }
        }
        if (this.DescriptionLabel != null)
        {
            string text;
            if (isCompleted)
            {
                text = WorldData.Achievement.GetFinishMessage(kind);
            }
            else
            {
                text = WorldData.Achievement.GetDescription(kind);
            }
            // Completed achievements show the finish message and incomplete ones the description,
            // either way passed through GetKinsokuText for this label.
            this.DescriptionLabel.text = AbstractWidget.GetKinsokuText(this.DescriptionLabel, text);
        }
    }

    private void loadTextureFinished(UnityEngine.Object mainAsset)
    {
        // A null asset leaves the icon hidden, as Initialize set it.
        if (mainAsset != null)
        {
            Texture mainTexture = mainAsset as Texture;
            this.Icon.enabled = true;
            this.Icon.mainTexture = mainTexture;
        }
    }
}
