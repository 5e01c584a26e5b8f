/*
 * Fills a set of optional UI widgets from one SkillData. UiUtility.Skill draws the icon, name,
 * rarity, power, cost, reach and range, then level and experience. Initialize redraws everything
 * and can be called again with new data. InitializeLevelAndExp can also be called on its own to
 * update only level and experience, and it replaces the held data as well.
 */
using UnityEngine;

/// <summary>
/// スキルの情報を描画するスクリプト
/// </summary>
public class SkillInfoDrawer : MonoBehaviour
{
    /// <summary>アイコン</summary>
    public UITexture Icon;
    /// <summary>名前表示ラベル</summary>
    public UILabel NameLabel;
    /// <summary>レア度表示ラベル</summary>
    public UILabel RarityLabel;
    /// <summary>レベル表示ラベル</summary>
    public UILabel LevelLabel;
    /// <summary>レベル表示書式</summary>
    // 0:現在のレベル
    // 1:最大レベル
    private const string levelFormat = "{0}/{1}";
    /// <summary>経験値表示ラベル</summary>
    public UILabel ExpLabel;
    /// <summary>経験値表示書式</summary>
    // 0:現在の経験値
    // 1:レベルアップに必要な経験値
    private const string expFormat = "{0}/{1}";
    /// <summary>経験値の現在値を表すゲージ</summary>
    public AbstractGauge ExpGauge;
    /// <summary>POWERと表示されている書かれているラベル</summary>
    public UILabel PowerTextLabel;
    /// <summary>POWERの数値表示ラベル</summary>
    public UILabel PowerValueLabel;
    /// <summary>CP表示ラベル</summary>
    public UILabel CostLabel;
    /// <summary>リーチのアイコン</summary>
    public UISprite ReachIcon;
    /// <summary>範囲のアイコン</summary>
    public UISprite RangeIcon;

    /// <summary>スキルが存在している時のみ表示するオブジェクト</summary>
    public GameObject[] ExistOnlyObjects;

    /// <summary>POWERラベルの付加表示フラグ</summary>
    public bool AddPowerLabelFkag;
    /// <summary>レベルラベルの付加表示フラグ</summary>
    public bool AddLevelLabelFlag;
    /// <summary>CPラベルの付加表示フラグ</summary>
    public bool AddCpLabelFlag;

    // 保持しているスキルの参照
    private SkillData data;
    /// <summary>保持しているスキルの参照</summary>
    public SkillData Data { get { return data; } }

    /// <summary>
    /// この関数を呼び出すことで、SkillInfoDrawerクラスはScreenに情報を描画するようになる
    /// </summary>
    /// <param name="data">Drawするデータ</param>
    /// <param name="isEventBattle">イベントバトルか</param>
    public void Initialize(SkillData data, bool isEventBattle = false)
    {
        // The previous data is kept only to hand to the icon helper alongside the new data.
        SkillData prevData = this.data;
        this.data = data;

        foreach (var i in ExistOnlyObjects)
        {
            if (i != null)
            {
                // Objects in ExistOnlyObjects are hidden for empty skills such as SkillData.None.
                // Null entries are skipped.
                i.SetActive(this.data.IsExist);
            }
        }

        UiUtility.Skill.Icon(this, Icon, this.data, prevData, isEventBattle);
        UiUtility.Skill.NameLabel(NameLabel, this.data);
        UiUtility.Skill.RarityLabel(RarityLabel, this.data);
        // When AddPowerLabelFkag is set, the separate POWER caption is blanked and the flag goes
        // to the value label helper instead.
        if (AddPowerLabelFkag == false)
        {
            UiUtility.Skill.PowerTextLabel(PowerTextLabel, this.data);
        }
        else if (PowerTextLabel != null)
        {
            PowerTextLabel.text = string.Empty;
        }
        UiUtility.Skill.PowerValueLabel(PowerValueLabel, this.data, AddPowerLabelFkag);
        UiUtility.Skill.CostLabel(CostLabel, this.data, AddCpLabelFlag);
        UiUtility.Skill.ReachIcon(ReachIcon, this.data);
        UiUtility.Skill.RangeIcon(RangeIcon, this.data);

        InitializeLevelAndExp(data);
    }

    public void InitializeLevelAndExp(SkillData data)
    {
        this.data = data;
        UiUtility.Skill.LevelLabel(LevelLabel, data, AddLevelLabelFlag, levelFormat);
        UiUtility.Skill.ExpLabel(ExpLabel, data, expFormat);
        UiUtility.Skill.ExpGauge(ExpGauge, data);
    }
}
