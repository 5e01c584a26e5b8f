/*
 * Polls the gem count every frame and rewrites the attached label whenever it changes, optionally
 * through a format string. Increases seen after the first reading are reported to the achievement
 * counter. A callback set in Initialize runs on each change except the refresh that Initialize
 * itself triggers.
 */
using UnityEngine;

/// <summary>
/// クリスタル数を自動更新いたします
/// クリスタルの取得を実績データに反映いたします
/// </summary>
[RequireComponent(typeof(UILabel))]
public class GemCountLabel : MonoBehaviour
{
    /// <summary>カウント変化に使用するデリゲート</summary>
    public delegate void CountChangeDelegate();

    /// <summary>獲得クリスタル数ラベル初期化</summary>
    /// <param name="format">書式設定</param>
    /// <param name="countChangeDelegate">カウント変化時に呼び出すデリゲート</param>
    public void Initialize(string format = null, CountChangeDelegate countChangeDelegate = null)
    {
        labelFormat = format;
        this.countChangeDelegate = countChangeDelegate;
        updateGemCount(true);
    }

    /// <summary>カウント変化デリゲート</summary>
    protected CountChangeDelegate countChangeDelegate = null;

    UILabel label
    {
        get
        {
            return GetComponent<UILabel>();
        }
    }

    /// <summary>書式設定</summary>
    string labelFormat;

    /// <summary>
    /// -1 marks that no count has been read yet, so the first real count is treated as a change and
    /// written to the label.
    /// </summary>
    int gemCount = -1;
    bool isInitialized { get { return gemCount > -1; } }

    //--------------------------------------------------------------------------
    //    更新関数
    //--------------------------------------------------------------------------

    void Update()
    {
        updateGemCount(false);
    }

    void updateGemCount(bool isFirst)
    {
        var count = ValbenixGem.GetGemCount();
        if (count != gemCount)
        {
            var diff = count - gemCount;
            var wasInitialized = isInitialized;
            gemCount = count;

            // The first reading, taken from -1, is not counted; later rises are, so 10 to 13 adds
            // 3, while drops add nothing.
            if (wasInitialized && diff > 0)
            {
                WorldData.Achievement.UpdateCount(AchievementData.Condition.Gem, diff);
            }

            // With a format such as "{0} gems", the count is inserted at {0}.
            label.text = labelFormat != null
                ? string.Format(labelFormat, gemCount)
                : gemCount.ToString();

            // isFirst suppresses the callback for the refresh done inside Initialize.
            if (!isFirst && countChangeDelegate != null)
            {
                countChangeDelegate();
            }
        }
    }
}
