/*
 * Shows the in-game year, day, season and time of day, plus one gauge per hour period. While
 * enabled, Update copies the current date value into timeValue and adds frame time to timeWork.
 * Listeners attached through run redraw the labels from timeValue and redraw the gauges about
 * every half second. OnDisable sets run to false, whose listener detaches all three listener sets.
 */
using UnityEngine;
using System;

public class DateTimeDrawer : MonoBehaviour
{
	public UILabel YearLabel = null;
	public UILabel DayLabel = null;
	public UILabel TimeLabel = null;

    /// <summary>
    /// 季節ごとに表示する画像のマーク
    /// </summary>
    [SerializeField]
    private SeasonMarkInfo[] seasonMark = null;

    ActionPropaty<bool> run = new ActionPropaty<bool>(true);
    ActionPropaty<int> timeValue = new ActionPropaty<int>();
    ActionPropaty<float> timeWork = new ActionPropaty<float>();

    public SliderGauge[] TimerGauges = new SliderGauge[4];

    static GameDate today { get { return WorldData.SaveData.Today; } }

    private void OnEnable()
    {
        run.Value = true;
        timeValue.Value = WorldData.SaveData.Today.Value;
        // Starting at 0.5 matches the redraw threshold used by the timeWork listener.
        timeWork.Value = 0.5f;
        updateTimeGauges();

        run.Add(delegate(bool v)
        {
            if (v)
            {
                timeValue.Add(delegate(int t)
                {
                    TimeLabel.text = GameDate.HourKokuString(WorldData.SaveData.Today.ValueHour, WorldData.SaveData.Today.ValueKoku);
                    // ValueDay is shown one-based, so a ValueDay of 0 displays as day 1.
                    DayLabel.text =
                        string.Format(SystemText.DayFormat.GetText(), today.ValueDay + 1) +
                        " [" + GameDate.SeasonString(today.ValueSeason4) + "]";
                    YearLabel.text = string.Format(SystemText.YearFormat.GetText(), today.ValueYear);
                    showSeasonImage(today.ValueSeason4);
                });
                timeWork.Add(delegate(float dt)
                {
                    // After a redraw, the accumulator is reset to 0 through DirectValue.
                    if (dt >= 0.5f)
                    {
                        updateTimeGauges();
                        timeWork.DirectValue = 0;
                    }
                });
            }
            else
            {
                // Removing every listener, including this one, leaves nothing attached until
                // OnEnable adds them again.
                run.RemoveAll();
                timeValue.RemoveAll();
                timeWork.RemoveAll();
            }
        });
    }

    private void OnDisable()
    {
        run.Value = false;
    }

    private void Update()
    {
        if (run.Value)
        {
            timeValue.Value = WorldData.SaveData.Today.Value;
            timeWork.Value += Time.deltaTime;
        }
    }

    /// <summary>
    /// 時刻ゲージの更新
    /// </summary>
    private void updateTimeGauges()
    {
        GameDate.Hour hourNow = today.ValueHour;

        foreach (GameDate.Hour h in Enum.GetValues(typeof(GameDate.Hour)))
        {
            if (h == GameDate.Hour.Limit)
            {
                continue;
            }

            // Each Hour value other than Limit indexes TimerGauges directly, so the array needs an
            // entry for each.
            SliderGauge gauge = TimerGauges[(int)h];

            if (h == hourNow)
            {
                // Progress within the current hour, in seconds, out of four koku. For example,
                // ValueKoku 2 with RunSec equal to half of KokuSec gives 2.5 of 4 koku, a 62.5%
                // gauge; values beyond four koku are clamped to full.
                float currentValue = (int)today.ValueKoku * GameDate.KokuSec + today.RunSec;
                float maxValue = 4f * GameDate.KokuSec;
                if (currentValue > maxValue)
                {
                    currentValue = maxValue;
                }
                gauge.SetValue(currentValue, maxValue , false);
            }
            else if ((int)h > (int)hourNow)
            {
                // Later periods show empty and earlier ones show full.
                gauge.Empty(false);
            }
            else if ((int)h < (int)hourNow)
            {
                gauge.Full(false);
            }
        }
    }

    /// <summary>
    /// 季節表示に表示する画像を変更する
    /// </summary>
    /// <param name="season">Season.</param>
    private void showSeasonImage(GameDate.Season season)
    {
        foreach (SeasonMarkInfo markInfo in seasonMark)
        {
            // Only sprites whose Season matches are shown; all others are hidden.
            markInfo.Sprite.gameObject.SetActive(markInfo.Season == season);
        }
    }

    /// <summary>
    /// 季節ごとに表示する画像の情報
    /// </summary>
    [System.Serializable]
    public class SeasonMarkInfo
    {
        public GameDate.Season Season = GameDate.Season.Spring;

        public UISprite Sprite = null;
    }
}
