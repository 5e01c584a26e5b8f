/*
 * Stands in for a recording, posting, chat, ranking and account service as a MonoBehaviour. In
 * this code every public method has an empty body, both boolean properties return false, and the
 * two private callbacks only write the string they receive to the Unity log.
 */
using UnityEngine;

public class LobiWrapper : MonoBehaviour
{
    public enum RecCategory
    {
        Test,
    }

    #region public static methods

    public void StartRecoding()
    {
    }

    public void StopRecoding()
    {
    }

    public void PresentLobiPost(string title, string description, int point, RecCategory cat)
    {
	}

	public void PresentLobiPlay()
	{
	}

    public void Snap()
    {
    }

    public void SnapFace()
    {
    }

    public void IsMicEnabled()
    {
    }

    /// <summary>
    /// Returns false, so any caller that checks this before using the service takes the unsupported
    /// path.
    /// </summary>
    public bool IsSupported
    {
        get { return false; }
    }

    public void ListPublicChat()
    {
    }

    public void ListPrivateChat()
    {
    }

    public void CreatePrivateChat()
    {
    }

	void CreateGroupWithGroupExIdCallback(string message){
		Debug.Log(message);
	}

    public void SendRanking(string boardName, int point)
    {
    }

    public void GetRanking(string boardName)
	{
	}

	public void GetListMyRanking()
	{
	}
	
	void GetRankingListCallback(string message){
		Debug.Log(message);
	}

    public void ViewRanking()
    {
    }

    public void CreateAccount()
    {
    }

    public bool IsExistAccount
    {
        get { return false; }
    }

    #endregion
}
