/*
 * Builds a family tree around one central profile. It adds an optional top row for the parents,
 * then one group per visible sibling. Each group starts with a leader cell, and the central
 * sibling's group also gets visible children and a husband. Cells are cloned from per-type
 * templates into Table and colored by role and by whether the person is alive. Connector lines are
 * removed wherever no following cell exists. Member buttons call OpenProfilePanel, which allows
 * only one profile panel at a time.
 */
using System.Collections.Generic;
using UnityEngine;

//============================================================
/// <summary>
/// 家系図パネル.
/// </summary>
//============================================================
public class FamilyTreePanel : AbstractListPanel
{
    /// <summary>
    /// The values index CellTemplates, so the template array must be ordered Leader, Child,
    /// Husband, Parent.
    /// </summary>
    enum cellType
    {
        Leader,
        Child,
        Husband,
        Parent,
    }

    /// <summary>
    /// Colors given as 0–255 RGBA. They mark a living default entry, the central person, living
    /// children and husbands, and anyone no longer living.
    /// </summary>
    readonly Color defaultColor = UnityUtility.MakeColor(223, 173, 88, 255);
    readonly Color centralColor = UnityUtility.MakeColor(237, 70, 54, 255);
    readonly Color childColor = UnityUtility.MakeColor(158, 198, 180, 255);
    readonly Color deadColor = UnityUtility.MakeColor(204, 196, 183, 255);

    public UITable      Table;
    /// <summary>
    /// Sized to the enum's member count, one template per cell type.
    /// </summary>
    public GameObject[] CellTemplates = new GameObject[EnumUtility.Length<cellType>()];

    struct cellData
    {
        public ProfileData  Profile;
        public cellType Type;

        public cellData(ProfileData profile, cellType type)
        {
            Profile = profile;
            Type = type;
        }
    }

    ProfileData     centralProfile;
    GameObject      profilePanel;

    //----------------------------------------------------------------
    /// <summary>
    /// 生成時の処理.
    /// </summary>
    //----------------------------------------------------------------
    void Awake()
    {
        foreach (GameObject obj in CellTemplates)
        {
            // Templates are hidden so that they do not appear among the cloned cells.
            obj.SetActive(false);
        }
    }

    //----------------------------------------------------------------
    /// <summary>
    /// 初期化.
    /// </summary>
    //----------------------------------------------------------------
    public void Initialize(ProfileData profile, CloseDelegate closeDelegate = null)
    {
        var    family = WorldData.FindFamily(profile.CurrentFamilyId);
        string title;

        // The title format takes the central person's name and their current family's name.
        title = string.Format(SystemText.TitleFamilyTree.GetText(), profile.Name, family.Name);

        addCommonParts(title, true, true);
        initialize();

        this.closeDelegate = closeDelegate;
        centralProfile = profile;

        // Builds the cells from centralProfile, so it must be assigned before this call.
        RefleshCellList();
    }

    //----------------------------------------------------------------
    /// <summary>
    /// 中心のプロフィールかどうか.
    /// </summary>
    //----------------------------------------------------------------
    bool isCentral(ProfileData profile)
    {
        // Compares by ProfileId, so different ProfileData objects for the same person still match.
        return profile.ProfileId == centralProfile.ProfileId;
    }

    bool testViewFamily( ProfileData p )
    {
        // Null and fetus entries are hidden. A baby is hidden only when it has life data that is
        // marked hidden, so a baby with no life data is still shown.
        if( p != null && !p.IsFetus )
        {
            if( p.IsBaby )
            {
                HumanData hd = p.LifeData;
                if( hd != null && hd.IsHide )
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    //----------------------------------------------------------------
    /// <summary>
    /// セルリストを生成.
    /// </summary>
    //----------------------------------------------------------------
    protected override void createCellList()
    {
        // The parent row is created first so that it sits at the top of the table.
        createParentCell();

        var brothers = new List<ProfileData>();

        // When a sibling list exists, the central profile appears only if it is in that list and
        // passes testViewFamily.
        if (centralProfile.AllBrothers != null)
        {
            for (int i = 0; i < centralProfile.AllBrothers.Count; ++i)
            {
                ProfileData brother = WorldData.FindProfile(centralProfile.AllBrothers[i]);

                if( testViewFamily(brother) )
                    brothers.Add(brother);
            }
        }
        else
        {
            // 兄弟の情報がない（女性から見ると）場合は中心のキャラクターだけ足す.
            brothers.Add(centralProfile);
        }

        for (int brotherScale = 0; brotherScale < brothers.Count; ++brotherScale)
        {
            ProfileData profile = brothers[brotherScale];

            var cellDatas = new List<cellData>();

            cellDatas.Add(new cellData(profile, cellType.Leader));

            // Only the central sibling's group gets children and a husband. Every other sibling
            // shows just a leader cell.
            if (isCentral(profile))
            {
                if (profile.Children != null)
                {
                    foreach (uint childId in profile.Children)
                    {
                        ProfileData child = WorldData.FindProfile(childId);
                        if( testViewFamily(child) )
                        {
                            cellDatas.Add(new cellData(child, cellType.Child));
                        }
                    }
                }

                // A HusbandID of zero or less means no husband, and no lookup is made.
                ProfileData husband = (profile.HusbandID <= 0) ? null : WorldData.FindProfile(profile.HusbandID);

                if (husband != null)
                {
                    cellDatas.Add(new cellData(husband, cellType.Husband));
                }
            }

            for (int celldataScale = 0; celldataScale < cellDatas.Count; ++celldataScale)
            {
                // isNextFamily is true for every cell in the group except the last, and
                // isNextLeader is true for every group except the last. For example, with two
                // siblings and one child on the central one, its Leader cell keeps the family line
                // and its Child drops it, while both keep the leader line.
                createCell(cellDatas[celldataScale], celldataScale + 1 < cellDatas.Count, brotherScale + 1 < brothers.Count);
            }
        }
    }

    //----------------------------------------------------------------
    /// <summary>
    /// 最上段(親サイン)を作成.
    /// </summary>
    //----------------------------------------------------------------
    GameObject createParentCell()
    {
        // Without a parent list no top row is made, and null is returned.
        if (centralProfile.Parents != null)
        {
            GameObject table = createCell(CellTemplates[(int)cellType.Parent], Table.transform);
            if (table != null)
            {
                foreach (uint parentId in centralProfile.Parents)
                {
                    ProfileData parentProfile = WorldData.FindProfile(parentId);
                    if (parentProfile != null)
                    {
                        // The parent template must contain both a FatherButton and a MotherButton
                        // child. A male parent fills the father button, and anyone else fills the
                        // mother button.
                        string nameStr = (parentProfile.Sex == ProfileData.SexCode.Male) ? "FatherButton" : "MotherButton";
                        var    btn = table.transform.Find(nameStr).GetComponent<FamilyTreeButton>();
                        // Parents are shown only in the default or deceased color.
                        btn.Initialize(this, parentProfile, parentProfile.IsLiving ? defaultColor : deadColor);
                    }
                }
                return table;
            }
        }
        return null;
    }

    //----------------------------------------------------------------
    /// <summary>
    /// セルを作成.
    /// </summary>
    //----------------------------------------------------------------
    GameObject createCell(cellData data, bool isNextFamily, bool isNextLeader)
    {
        // Clones the template for this cell's type into the table through the base class overload.
        GameObject cell = createCell(CellTemplates[(int)data.Type], Table.transform);
        if (cell != null)
        {
            Color                   themeColor = defaultColor;

            // A deceased member always gets the deceased color, whatever the role. The role colors
            // apply only to the living.
            if (!data.Profile.IsLiving)
            {
                themeColor = deadColor;
            }
            else
            {
                switch (data.Type)
                {
                    case cellType.Leader:
                        if (isCentral(data.Profile))
                        {
                            themeColor = centralColor;
                        }
                        break;

                    case cellType.Child:
                    case cellType.Husband:
                        themeColor = childColor;
                        break;
                }
            }

            var button = cell.GetComponentInChildren<FamilyTreeButton>();
            if (button != null) button.Initialize(this, data.Profile, themeColor);

            // A leader with no parent list loses its upward connector.
            if (data.Type == cellType.Leader && data.Profile.Parents == null)
            {
                deleteLine(cell, "ParentLines");
            }
            if (!isNextFamily)
            {
                deleteLine(cell, "NextFamilyLine");
                deleteLine(cell, "NextFamilyLine2");
            }
            if (!isNextLeader)
            {
                deleteLine(cell, "NextLeaderLine");
            }

            return cell;
        }
        return null;
    }

    //----------------------------------------------------------------
    /// <summary>
    /// ライン削除する.
    /// </summary>
    //----------------------------------------------------------------
    void deleteLine(GameObject cell, string lineName)
    {
        Transform tr = cell.transform.Find(lineName);
        if (tr != null)
        {
            Destroy(tr.gameObject);
        }
    }

    //----------------------------------------------------------------
    /// <summary>
    /// プロフィールパネルを開く.
    /// </summary>
    /// <param name="data">プロフィールデータ.</param>
    /// <returns></returns>
    //----------------------------------------------------------------
    public bool OpenProfilePanel(ProfileData data)
    {
        if (profilePanel == null)
        {
            // The reference is kept. Further requests are refused while it is non-null, and
            // Unity's null comparison becomes true once that panel's object is destroyed.
            profilePanel = Root.AddFamilyTreeProfilePanel(data, this);
            return true;
        }
        return false;
    }
}
