/*
 * Fills one wedding reservation row. When both partners are set, it shows the date, the groom's
 * and bride's long names and the joining object. Otherwise it shows only the date, puts the
 * undecided text in the groom label, clears the bride label and hides that object.
 */
using UnityEngine;

/// <summary>
/// 結婚式のリスト
/// </summary>
public class WeddingReservationCell : AbstractListCell
{
    public UILabel DateLabel;
    public UILabel GroomNameLabel;
    public UILabel BrideNameLabel;
    public GameObject BridgeObject;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(WeddingData.Info info)
    {
        if(info.Male != null && info.Female != null)
        {
            // If either partner is no longer living, the reservation-stopped text is appended to
            // the date. For example, a living groom with a dead bride still shows both names plus
            // that suffix.
            bool isDead = !info.Male.IsLiving || !info.Female.IsLiving;
            if(this.DateLabel != null)
            {
                this.DateLabel.text = info.StrDate;

                if(isDead)
                {
                    this.DateLabel.text += SystemTextExt.GetText(SystemText.WeddingReservationStop);
                }
            }
            
            if (this.GroomNameLabel != null)
            {
                this.GroomNameLabel.text = info.Male.AutoNameLong;
            }
            
            if (this.BrideNameLabel != null)
            {
                this.BrideNameLabel.text = info.Female.AutoNameLong;
            }

            if (this.BridgeObject != null)
            {
                this.BridgeObject.SetActive(true);
            }
        }
        else
        {
            if (this.DateLabel != null)
            {
                this.DateLabel.text = info.StrDate;
            }
           
            if (this.GroomNameLabel != null)
            {
                this.GroomNameLabel.text = SystemTextExt.GetText(SystemText.WeddingReservationUndecided);
            }
            
            if (this.BrideNameLabel != null)
            {
                this.BrideNameLabel.text = null;
            }

            if (this.BridgeObject != null)
            {
                this.BridgeObject.SetActive(false);
            }
        }
    }
}
