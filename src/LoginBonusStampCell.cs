/*
 * Fills one day cell of the stamp grid. It clears the icon and loads the item texture, writes the
 * day number, and shows the stamp only for days before today. Today's cell stays unstamped so the
 * panel's stamp animation can land on it.
 */
using UnityEngine;

#pragma warning disable 219

/// <summary>
/// ログインスタンプセル
/// </summary>
public class LoginBonusStampCell : AbstractListCell
{
    #region Constructor&Defatul members

    /// <summary>
    /// アイテムアイコン
    /// </summary>
    public UITexture Icon;

    /// <summary>
    /// 日数ラベル
    /// </summary>
    public UILabel DayLabel;

    /// <summary>
    /// セルのスタンプ画像
    /// </summary>
    public UISprite StampImage;

    #endregion

    #region Form の操作

    /// <summary>
    /// セルを生成
    /// </summary>
    /// <param name="parentPanel">親パネル</param>
    /// <param name="loginBonus">ログインボーナス</param>
    public void Initialize(LoginBonusStampPanel parentPanel, MasterLoginbonus loginBonus)
    {
        if (loginBonus != null)
        {
            if (this.Icon != null)
            {
                Icon.alpha = 0;
                Icon.mainTexture = null;
                UiUtility.Icon(this, Icon, loginBonus.IconName, AssetBundleManager.FileType.ItemTexture, true);
            }

            if (this.DayLabel != null)
            {
                DayLabel.text = loginBonus.Day.ToString();
            }

            // Example: with today at day 3, days 1 and 2 are stamped and days 3 and later are not.
            // parentPanel.CurrentBonus must already be set when cells are built.
            if (loginBonus.Day < parentPanel.CurrentBonus.Day)
            {
                StampImage.gameObject.SetActive(true);
            }
            else
            {
                StampImage.gameObject.SetActive(false);
            }
        }
    }

    #endregion
}
