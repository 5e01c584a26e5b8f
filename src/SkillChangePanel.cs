/*
 * Manages the equipped skill slots of one weapon attribute and the list used to change them.
 * Initialize tints the background and fills each slot cell from the user's equipped skills.
 * Clicking a slot or a list row records a selection, and SwapSkill fills the selected slot once
 * both are selected. Opening the list moves this panel, or all sibling panels through the parent
 * SkillSetPanel, and creates a SkillChangeListPanel as a child. Closing undoes the moves and
 * reloads the slots from stored equipment, and CP and POWER totals are recomputed from master data
 * after each change.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// スキル装備変更のパネル
/// </summary>
public class SkillChangePanel : AbstractPanel
{
    /// <summary>アートワーク背景色</summary>
    public Color[] attributeBackGroundColors = new Color[]
        {
            UnityUtility.MakeColor(183, 205, 235, 255),
            UnityUtility.MakeColor(198, 214, 162, 255),
            UnityUtility.MakeColor(225, 185, 196, 255)
        };

    /// <summary>背景(色替え用)</summary>
    public UISprite BackGround;

    /// <summary>オートすすめボタン</summary>
    public UIButton AutoEquipButton;

    /// <summary>リストを開くボタン</summary>
    public UIButton OpenListButton;

    /// <summary>属性ラベル</summary>
    public UILabel AttributeLabel;
    /// <summary>CP合計ラベル</summary>
    public UILabel CpTotalLabel;
    /// <summary>POWER合計ラベル</summary>
    public UILabel PowerTotalLabel;

    /// <summary>左側の属性項目背景(色替え用)</summary>
    public UISprite SubjectBackGround;

    // 属性
    private WeaponAttribute attribute;

    // 選択されている装備セル
    private SkillChangeCell selectedEquippedCell;
    // 装備しているスキル一覧
    public List<SkillChangeCell> EquippedCells;

    // 表示位置(デフォルト)
    private Vector3 defaultPosition;

    /// <summary>属性</summary>
    public WeaponAttribute Attribute { get { return attribute; } }


    /// <summary>
    /// この属性を装備中か
    /// </summary>
    private bool isEquippedAttribute
    {
        get
        {
            HumanData pcData = WorldData.PlayerData;
            return (pcData.WeaponAttribute == attribute);
        }
    }


    // スキルセットパネル
    private SkillSetPanel skillSetPanel { get { return transform.parent.GetComponent<SkillSetPanel>(); } }

    /// <summary>選択中のリストセル</summary>
    public SkillChangeListCell SelectedListCell
    {
        get
        {
            // Forwards to the list panel, so there is no list selection while the list is closed,
            // and setting one is ignored.
            return ((listPanel != null) ? listPanel.SelectedListCell : null);
        }
        set
        {
            if (listPanel != null)
            {
                listPanel.SelectedListCell = value;
            }
        }
    }

    /// <summary>選択中の装備セル</summary>
    public SkillChangeCell SelectedEquippedCell { get { return selectedEquippedCell; } }


    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(WeaponAttribute attribute)
    {
        initialize();
        this.attribute = attribute;

        // 背景色を変更
        if (BackGround != null)
        {
            // The color index is the attribute value minus one, so a value of 1 uses the first
            // color. Values outside the array, such as 0, leave both background colors unchanged.
            int i = ((int)attribute) - 1;
            if ((i >= 0) && (i < attributeBackGroundColors.Length))
            {
                BackGround.color = attributeBackGroundColors[i];
                if (SubjectBackGround != null)
                {
                    SubjectBackGround.color = attributeBackGroundColors[i];
                }
            }
        }

        // 属性名
        UiUtility.Skill.AttributeLabel(AttributeLabel, attribute);

        // Must follow the attribute assignment, because the slot cells are loaded for this
        // attribute.
        refleshEquippedCells();
    }

    /// <summary>
    /// マスクコライダーを追加
    /// </summary>
    protected override void addMaskCollider()
    {
    }

    private void Start()
    {
        // The position held when Start runs becomes the one ListCloseAnimation returns to.
        defaultPosition = transform.localPosition;
    }

    /// <summary>
    /// 装備中セルを再作成
    /// </summary>
    private void refleshEquippedCells()
    {
        List<SkillData> skill = User.EquippedSkill(attribute);
        foreach (var cell in this.EquippedCells)
        {
            // Each slot cell gets the equipped skill whose Slot equals its own. With no equipped
            // list at all, every slot is set empty.
            SkillData data = (skill == null) ? SkillData.None : skill.Find(f => (f.Slot == cell.Slot));
            cell.Initialize(this, data);
        }
        refleshCells();
    }


    /// <summary>リストパネル</summary>
    private SkillChangeListPanel listPanel;


    /// <summary>リストを開いているか</summary>
    public bool IsOpenList { get { return (listPanel != null); } }


    /// <summary>
    /// リストを開くボタンがクリックされた
    /// </summary>
    public void OpenListButtonClick()
    {
        playSE("se_ok");

        if (IsOpenList == false)
        {
            openList();
        }
    }

    /// <summary>
    /// リストを開く
    /// </summary>
    private void openList()
    {
        // Under a SkillSetPanel, all sibling panels move: this one to the top position and the
        // others off screen. A panel without that parent moves only itself.
        if (IsOpenList == false)
        {
            if (skillSetPanel != null)
            {
                skillSetPanel.OpenSkillChangePanel(this);
            }
            else
            {
                ListOpenAnimation(true);
            }
            GameObject obj = Root.AddSkillChangeListPanel(this);
            if (obj != null)
            {
                obj.transform.parent = this.transform;
                // The list becomes a child of this panel, offset by the negated target position.
                // Example: with the panel moved to y 346, the list sits at local y -346.
                obj.transform.localPosition = this.getToPos(true) * -1f;
                listPanel = obj.GetComponent<SkillChangeListPanel>();

                // Runs after listPanel is assigned so that IsOpenList reports the list as open.
                toggleOpenListButton();
            }
        }
    }


    /// <summary>
    /// リストを閉じる
    /// </summary>
    public void CloseList()
    {
        if (IsOpenList)
        {
            if (skillSetPanel != null)
            {
                skillSetPanel.CloseSkillChangePanel();
            }
            else
            {
                ListCloseAnimation();
            }
            // listPanel must be cleared before toggleOpenListButton, which reads IsOpenList.
            listPanel.Close();
            listPanel = null;

            toggleOpenListButton();

            selectedEquippedCell = null;
            this.SelectedListCell = null;

            // Reloading from User.EquippedSkill discards any swaps not saved by the decide button
            // or auto equip.
            refleshEquippedCells();
        }
    }


    /// <summary>
    /// 表示位置 from
    /// </summary>
    /// <returns>表示位置</returns>
    private Vector3 getFromPos()
    {
        return defaultPosition;
    }
    /// <summary>
    /// 表示位置 to
    /// </summary>
    /// <param name="isCurrent">このパネルが選択された時か</param>
    /// <returns>表示位置</returns>
    private Vector3 getToPos(bool isCurrent)
    {
        Vector3 ret = transform.localPosition;
        if (isCurrent)
        {
            // The chosen panel takes the y of the Slash position, the highest of the three; other
            // panels go below the screen. Example: ScreenHeight 1136 gives y -(568 + 320) = -888.
            // x and z stay as they are.
            ret.y = SkillSetPanel.GetPosition(WeaponAttribute.Slash).y;
        }
        else
        {
            ret.y = -(Root.ScreenHeight / 2 + 320);
        }
        return ret;
    }

    /// <summary>リスト開くアニメーション</summary>
    public void ListOpenAnimation(bool isCurrent)
    {
        transform.localPosition = getToPos(isCurrent);
    }
    /// <summary>リスト閉じるアニメーション</summary>
    public void ListCloseAnimation()
    {
        transform.localPosition = getFromPos();
    }
    /// <summary>リストオープンボタンの表示切り替え</summary>
    private void toggleOpenListButton()
    {
        if (OpenListButton != null)
        {
            // Exactly one of the two buttons shows: open while the list is closed, auto equip
            // while it is open.
            OpenListButton.gameObject.SetActive(IsOpenList == false);
        }
        if (AutoEquipButton != null)
        {
            AutoEquipButton.gameObject.SetActive(IsOpenList == true);
        }
    }
    /// <summary>
    /// オートすすめボタンがクリックされた
    /// </summary>
    public void AutoEquipButtonClick()
    {
        if (IsOpenList != false)
        {
            playSE("se_ok");
            // Saving happens only when auto equip reports a change. CloseList then reloads the
            // slots so the new equipment appears.
            if (playerData.AutoEquipSkills(attribute))
            {
                UserSkillWriteRequest.SaveSkill();
                WorldData.SavePC(false, true);
            }
            CloseList();
        }
    }



    /// <summary>
    /// セルが選択された時の処理
    /// </summary>
    /// <param name="selectCell">選択されたセル</param>
    public void SelectCell(SkillChangeCell selectCell)
    {
        // Clicking the selected slot again deselects it, and a new slot swaps in the list row if
        // one is already selected. The first slot click opens the list. Otherwise its rows are
        // redrawn, because their enabled state depends on the selected slot.
        if (this.selectedEquippedCell != selectCell)
        {
            selectedEquippedCell = selectCell;
            SwapSkill();
        }
        else
        {
            this.selectedEquippedCell = null;
        }
        if (IsOpenList == false)
        {
            openList();
        }
        else
        {
            listPanel.RefleshListCells();
        }
        refleshCells();
    }

    /// <summary>
    /// 中身を作り直し
    /// </summary>
    private void refleshCells()
    {
        // Example: two filled slots with master costs 3 and 5, only the second an attack skill
        // with EffectValue 120.7, give CP 8 and POWER 120, since each effect is truncated to int.
        int totalCp = 0;
        int totalPower = 0;
        foreach (var i in EquippedCells)
        {
            SkillData data = i.Skill;
            if (data.IsExist)
            {
                MasterSkill master = Master.GetSkillRecord(i.Skill.SkillId);
                totalCp += master.Cost;
                if (master.IsAttack)
                {
                    totalPower += (int)(master.EffectValue);
                }
            }
            i.Reflesh();
        }
        if (CpTotalLabel != null)
        {
            CpTotalLabel.text = totalCp.ToString();
        }
        if (PowerTotalLabel != null)
        {
            PowerTotalLabel.text = totalPower.ToString();
        }
    }

    /// <summary>
    /// セルを入れ替え
    /// </summary>
    public void SwapSkill()
    {
        // Needs both a selected list row and a selected slot. With either missing, nothing
        // changes.
        if ((SelectedListCell == null) || (selectedEquippedCell == null))
        {
            return;
        }

        foreach (var i in EquippedCells)
        {
            if (i == selectedEquippedCell)
            {
                // Choosing the empty row puts SkillData.None in the slot, which is how a skill is
                // removed. Both selections are cleared after the swap.
                i.Initialize(this, SelectedListCell.Skill);
                selectedEquippedCell = null;
                this.SelectedListCell = null;
                break;
            }
        }
        refleshCells();
        // listPanel is set here, because SelectedListCell can only be non-null while the list is
        // open.
        listPanel.RefleshListCells();
    }
}
