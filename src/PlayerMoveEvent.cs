/*
 * Sends a stationary touch to the player's move toward the touched world point, but only while the
 * player exists and may move.
 */
using UnityEngine;

public class PlayerMoveEvent : MonoBehaviour
{

    Human player
    {
        get { return WorldData.PlayerData.HumanObject; }
    }

    #region イベント

    void touchEvent(TouchData data)
    {
        if ((this.player != null) &&
            (data.TouchPhase == TouchPhase.Stationary) &&
            (this.player.IsPlayerMoveOK == true)
        )
        {
            this.player.PlayerMove(data.HitPosition);
        } 
    }

    #endregion //イベント

}
