/*
 * Refreshes an offline-action button and progress gauge from Start and Update, at most once every
 * half second.
 */
using UnityEngine;


public class OfflineActionTimeDrawer : MonoBehaviour
{
	public UISprite BackGround;
	public UIButton Button;
	public AbstractGauge TimeGauge;



	/// <summary>
	/// Starting at the maximum makes the first procUpdate, called from Start, refresh at once.
	/// </summary>
	float waitTimer = waitTimerMax;
	const float waitTimerMax = 0.5f;



	void Start()
	{
		procUpdate();
	}

	void Update()
	{
		procUpdate();
	}

	private void procUpdate()
	{
		waitTimer += Time.deltaTime;

		if (waitTimer >= waitTimerMax)
		{
			updateButton();
			updateTimeGauge();

			waitTimer = 0.0f;
		}
	}

	private void updateButton()
	{
		bool enable = OfflineData.IsCheckEnable;

		if (Button != null) { Button.gameObject.SetActive(enable); }
		if (BackGround != null) { BackGround.gameObject.SetActive(enable); }
	}

	private void updateTimeGauge()
	{
		if (OfflineData.IsCheckEnable && OfflineData.IsOfflineActive)
		{
			TimeGauge.gameObject.SetActive(true);

			double sec = OfflineData.GetFinishMaxSex;
			// Elapsed time is the full duration minus the time left: 3600 total with 900 left
			// fills the gauge to 2700 of 3600.
			double nowSec = sec - OfflineData.LeftFinishSec;

			TimeGauge.SetValue((float)nowSec, (float)sec, false);
		}
		else
		{
			TimeGauge.gameObject.SetActive(false);
		}
	}
}
