// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad network; never ready, and a shown ad fails, unless a test arranged that the next ad finishes.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static bool nextAdFinishes;

		/// <summary>Test hook only: the next Show plays an ad to its end.</summary>
		public static void TestFinishNextAd() { nextAdFinishes = true; }

		public static bool IsReady() { return nextAdFinishes; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			ShowResult result = nextAdFinishes ? ShowResult.Finished : ShowResult.Failed;
			nextAdFinishes = false;
			if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(result);
		}
	}
}
