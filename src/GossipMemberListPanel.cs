/*
 * Provides the gossip board's ranking lists. Static lookups turn a Category into a display title,
 * and a SubCategory into a localized title plus the HumanData that holds that record in WorldData.
 * Initialize maps the chosen category to a fixed, ordered set of subcategories. createCellList
 * then builds one GossipMemberListCell per subcategory, handing each cell this panel and its
 * subcategory. A tapped cell calls back into SelectCell, which opens the profile panel for the
 * cell's HumanData. Cells can only be built after Initialize has filled subCategorys.
 */
using UnityEngine;

public class GossipMemberListPanel : AbstractListPanel
{
    //-------------------------------------------------------------------------

    public enum Category
    {
        PopularOfKingdom,
        RecordOfKingdom,
        RecordOfPeople,
        Enacon,
        FishMaster,
    }
    public static string GetCategoryTitle(Category category)
    {
        switch (category)
        {
        case Category.PopularOfKingdom: return SystemTextExt.GetText(SystemText.PopularOfKingdom);
        case Category.RecordOfKingdom: return SystemTextExt.GetText(SystemText.RecordOfKingdom);
        case Category.RecordOfPeople: return SystemTextExt.GetText(SystemText.RecordOfPeople);
        case Category.Enacon: return SystemTextExt.GetText(SystemText.EnaChild);
        case Category.FishMaster: return SystemTextExt.GetText(SystemText.TitleFishMaster);
        }
        return null;
    }

    //-------------------------------------------------------------------------

    public enum SubCategory
    {
        LoversMostMale,
        LoversMostFemale,
        PeopleFriendsMost,
        AnimalFriendsMost,
        AgeMax,
        HeartbreakMax,
        MoneyMax,
        AgilityMax,
        StrengthMax,
        SpiritMax,
        TotalValue3SMax,
        EnaconMale,
        EnaconFemale,
        FishMaster,
    }

    //-------------------------------------------------------------------------

    public static string GetSubCategoryTitle(HumanData man, SubCategory sb)
    {
        switch(sb)
        {
        case SubCategory.LoversMostMale: return SystemTextExt.GetText(SystemText.MoteKing);
        case SubCategory.LoversMostFemale: return SystemTextExt.GetText(SystemText.MoteQueen);
        case SubCategory.PeopleFriendsMost: return SystemTextExt.GetText(SystemText.PeopleFriendsMost);
        case SubCategory.AnimalFriendsMost: return SystemTextExt.GetText(SystemText.AnimalFriendsMost);
        case SubCategory.AgeMax: return SystemTextExt.GetText(SystemText.Longevity);
        case SubCategory.HeartbreakMax: return SystemTextExt.GetText(SystemText.HeartbreakKing);
        case SubCategory.MoneyMax: return SystemTextExt.GetText(SystemText.Millionaire);
        case SubCategory.AgilityMax: return SystemTextExt.GetText(SystemText.Speed) + (man != null && !man.IsMale ? SystemTextExt.GetText(SystemText.GossipQueen) : SystemTextExt.GetText(SystemText.GossipKing));
        case SubCategory.StrengthMax: return SystemTextExt.GetText(SystemText.Power) + (man != null && !man.IsMale ? SystemTextExt.GetText(SystemText.GossipQueen) : SystemTextExt.GetText(SystemText.GossipKing));
        case SubCategory.SpiritMax: return SystemTextExt.GetText(SystemText.Soul) + (man != null && !man.IsMale ? SystemTextExt.GetText(SystemText.GossipQueen) : SystemTextExt.GetText(SystemText.GossipKing));
        case SubCategory.TotalValue3SMax: return SystemTextExt.GetText(SystemText.Warrior) + (man != null && !man.IsMale ? SystemTextExt.GetText(SystemText.GossipQueen) : SystemTextExt.GetText(SystemText.GossipKing));
        case SubCategory.EnaconMale: case SubCategory.EnaconFemale: return SystemTextExt.GetText(SystemText.EnaChild);
        case SubCategory.FishMaster: return SystemTextExt.GetText(SystemText.TitleFishMaster);
        }
        return null;
    }

    //-------------------------------------------------------------------------

    public static HumanData GetSubCategoryHuman(SubCategory sb)
    {
        switch(sb)
        {
        case SubCategory.LoversMostMale: return WorldData.GetGossipMoteKing;
        case SubCategory.LoversMostFemale: return WorldData.GetGossipMoteQueen;
        case SubCategory.PeopleFriendsMost: return WorldData.GetGossipMotePublic;
        case SubCategory.AnimalFriendsMost: return WorldData.GetGossipMoteAnimal;
        case SubCategory.AgeMax: return WorldData.GetGossipOldman;
        case SubCategory.HeartbreakMax: return WorldData.GetGossipBrokenHeart;
        case SubCategory.MoneyMax: return WorldData.GetGossipGoldman;
        case SubCategory.AgilityMax: return WorldData.GetGossipSpeed;
        case SubCategory.StrengthMax: return WorldData.GetGossipStrong;
        case SubCategory.SpiritMax: return WorldData.GetGossipSpirit;
        case SubCategory.TotalValue3SMax: return WorldData.GetGossip3S;
        case SubCategory.EnaconMale: return WorldData.GetGossipEnaKing;
        case SubCategory.EnaconFemale: return WorldData.GetGossipEnaQueen;
        case SubCategory.FishMaster: return WorldData.GetGossipFishMaster;
        }
        return null;
    }

    //-------------------------------------------------------------------------

    [SerializeField]
    public UILabel CategoryLabel;
    /// <summary>
    /// Set by Initialize. Until then it holds default(Category), which is the first member,
    /// PopularOfKingdom.
    /// </summary>
    private Category category = default(Category);
    /// <summary>
    /// Ordered subcategories for the current category. It stays null until Initialize runs, and
    /// createCellList makes no cells while it is null.
    /// </summary>
    private SubCategory[] subCategorys = null;

    //-------------------------------------------------------------------------

    public void Initialize(Category category)
    {
        // 共通パーツを追加.
        addCommonParts(SystemTextExt.GetText(SystemText.TitleGossipList), true, true);
        
        base.initialize();

        this.category = category;

        if(CategoryLabel != null) CategoryLabel.text = GetCategoryTitle(category);

        // The array order is the on-screen cell order. For example, RecordOfKingdom gives three
        // cells: AgeMax, HeartbreakMax, MoneyMax. A category outside the switch leaves
        // subCategorys as it was.
        switch(this.category)
        {
        case Category.PopularOfKingdom: subCategorys = new SubCategory[]{ SubCategory.LoversMostMale, SubCategory.LoversMostFemale, SubCategory.PeopleFriendsMost, SubCategory.AnimalFriendsMost }; break;
        case Category.RecordOfKingdom: subCategorys = new SubCategory[]{ SubCategory.AgeMax, SubCategory.HeartbreakMax, SubCategory.MoneyMax }; break;
        case Category.RecordOfPeople: subCategorys = new SubCategory[]{ SubCategory.AgilityMax, SubCategory.StrengthMax, SubCategory.SpiritMax, SubCategory.TotalValue3SMax }; break;
        case Category.Enacon: subCategorys = new SubCategory[]{ SubCategory.EnaconMale, SubCategory.EnaconFemale }; break;
        case Category.FishMaster: subCategorys = new SubCategory[]{ SubCategory.FishMaster }; break;
        }

        // Must run after subCategorys is set, since createCellList reads it.
        createCellList();
    }

    //-------------------------------------------------------------------------

    protected override void createCellList()
    {
        if(subCategorys != null)
        {
            foreach(SubCategory sub in subCategorys)
            {
                GameObject parent = createCell();
                if(parent != null)
                {
                    GossipMemberListCell cell = parent.GetComponent<GossipMemberListCell>();
                    if(cell != null)
                    {
                        cell.Initialize(this, sub);
                    }
                }
            }
        }

        return;
    }

    //-------------------------------------------------------------------------

    public void SelectCell(GossipMemberListCell cell)
    {
        openProfilePanel(cell.HumanData);
    }

}
