using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------------------------------
// DungeonPartyJoinListCellクラス.
//------------------------------------------------------------------------------
public class DungeonPartyJoinListCell : AbstractListCell
{
    #region 編集用フィールド・・・
#if UNITY_EDITOR
    protected void OnValidate()
    {
        if (memberObjects == null || memberObjects.Length != 2)
        {
            UnityUtility.AllocArray(ref memberObjects, 2);
        }
    }
#endif
    public GameObject[] memberObjects = new GameObject[2];
    #endregion

    #region フィールド・・・

    private static readonly Color defaultColor = UnityUtility.MakeColor(242, 234, 219, 255);
    private static readonly Color emptyColor = UnityUtility.MakeColor(214, 180, 136, 255);

    private DungeonPartyJoinPanel parentPanel; //!< 親のパネル.
    private PartyManager.PartyData party;
    private List<PartyManager.PartyData.PartyMember> activeMember;
    private AnimalData[] memberDatas = new AnimalData[2];
    #endregion

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Initialize(DungeonPartyJoinPanel parentPanel, PartyManager.PartyData party)
    {
        this.parentPanel = parentPanel;
        this.party = party;
        this.activeMember = this.party.ActiveMember;
        for(int ii = 0; ii < this.memberObjects.Length; ii++)
        {
            bool display = (activeMember.Count > ii && activeMember[ii] != null);
            AnimalData memberData = (display) ? activeMember[ii].GetData : null;

            NGUIUtility.UIButtonChangeColor(this.memberObjects[ii], (memberData != null) ? defaultColor : emptyColor, true);

            // アニマルデータドロワーの初期化.
            AnimalInfoDrawer animalDrawer = this.memberObjects[ii].GetComponent<AnimalInfoDrawer>();
            if (animalDrawer != null)
            {
                animalDrawer.Initialize(memberData);
            }
            // 武器情報ドロワーの初期化.
            WeaponInfoDrawer weaponDrawer = this.memberObjects[ii].GetComponent<WeaponInfoDrawer>();
            if (weaponDrawer != null)
            {
                weaponDrawer.Initialize((memberData == null) ? WeaponData.None : memberData.Weapon);
            }

            memberDatas[ii] = memberData;
        }
    }

    /// <summary>
    /// 参加ボタンのクリック.
    /// </summary>
    public void JoinButtonClick()
    {
        playSE("se_ok");
        this.parentPanel.JoinMember(this.party);
    }
    /// <summary>
    /// メンバー１ボタンのクリック.
    /// </summary>
    public void Member1ButtonClick()
    {
        playSE("se_ok");
        this.openProfilePanel(0);
    }
    /// <summary>
    /// メンバー２ボタンのクリック.
    /// </summary>
    public void Member2ButtonClick()
    {
        playSE("se_ok");
        this.openProfilePanel(1);
    }
    private void openProfilePanel(int ofs)
    {
        if (ofs < memberDatas.Length)
        {
            var data = memberDatas[ofs];
            if (data != null)
            {
                this.parentPanel.OpenProfilePanel(data);
            }
        }
    }
}
