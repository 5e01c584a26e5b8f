/*
 * Builds a list of HumanData cells, narrowed by a type pull-down and ordered by a sort pull-down.
 * Initialize stores the source list; the first call fills both pull-downs and creates cells, and
 * later calls refresh the cells. getHumanList copies or filters the stored list and sorts it,
 * createCellList turns each result into a HumanListCell, and clicking a cell goes through
 * SelectCell to the family tree profile panel. Each pull-down change reads the selected label back
 * into an enum value by matching text, then refreshes the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class HumanListPanel : AbstractListPanel
{
    //人間リスト
    protected List<HumanData> humans;




    //--------------タイププルダウン--------------
    //タイプ一覧の言語テキスト配列
    protected string[] typePullDownTexts;
    //ポップアップリスト
    public UIPopupList TypePullDown;
    //タイプの値
    protected TypePullDownCategory typePullDownValue;

    //タイププルダウンのカテゴリ
    protected enum TypePullDownCategory
    {
        All = 0,
        Male,
        Female,
        SingleMale,
        SingleFemale,
	    Migrant,
    }
    //プルダウン最初の読み取り防止
    private bool isFirstValueChangeTypePullDown = true;






    //--------------ソートプルダウン--------------
    //ポップアップリスト
    public UIPopupList SortPullDown;
    //ソートの値
    protected SortPullDownCategory sortPullDownValue;
    //ソートプルダウンカテゴリ
    protected enum SortPullDownCategory
    {
        None = 0,
        AgeDescending,
        AgeAscending,
    }
    //最初の要素は読み取らない
    private bool isFirstValueChangeSortPullDown = true;


    //=========================================================================================
    //初期化
    #region Initialize
    public void Initialize(List<HumanData> humans, string title)
    {
        // The list is kept by reference; getHumanList works on a copy or on FindAll results, so
        // filtering and sorting never reorder it.
        this.humans = humans;

        //共通部分を生成してもらう
        addCommonParts(title, true, true);
        //説明用のラベルを表示してもらう
        setNoCellLabelText(SystemTextExt.GetText(SystemText.HumanListNoCell));

        //未初期化なら
        if (isInitialize == false)
        {
            // First call: the pull-downs are filled before createCellList, so getHumanList reads
            // valid filter and sort values.
            initialize();
            //作成
            createCellList();
        }
        //初期化済みだったら
        else
        {
            // Later calls keep the current pull-down selections instead of resetting them to the
            // first item, and only rebuild the cells.
            RefleshCellList();
        }
    }

    //_______________初期化_______________
    protected override void initialize()
    {
        //タイププルダウン
        initializeTypePullDown();
        //並び替えプルダウン
        initializeSortPullDown();

        base.initialize();
    }
    #endregion
    //=========================================================================================



    //=========================================================================================
    //表示リスト作り
    #region 表示リスト作り
    //_______________人間リストゲット_______________
    protected List<HumanData> getHumanList()
    {
        // Null input yields null; otherwise it is a copy, so the All category, which has no case
        // below, still returns a separate list that Sort may reorder.
        List<HumanData> rList = (humans == null) ? null : new List<HumanData>(humans);

        //リストが空っぽじゃなかったら
        if ((rList != null) && (rList.Count > 0))
        {
            //タイププルダウンが使われていたら
            if (TypePullDown != null)
            {
                //ヒューマンタイプにより
                switch (typePullDownValue)
                {
                    case TypePullDownCategory.Male:
                        // Each filter reads the stored list directly; if no human matches, the
                        // result is an empty list, which createCellList treats like no data.
                        rList = humans.FindAll(f => f.IsMale == true); break;
                    case TypePullDownCategory.Female:
                        rList = humans.FindAll(f => f.IsFemale == true); break;
                    case TypePullDownCategory.SingleMale:
                        // The single categories also require IsAdult, so single children are left
                        // out.
                        rList = humans.FindAll(f => f.IsSingle == true && f.IsAdult == true && f.IsMale == true); break;
                    case TypePullDownCategory.SingleFemale:
                        rList = humans.FindAll(f => f.IsSingle == true && f.IsAdult == true && f.IsFemale == true); break;
                    case TypePullDownCategory.Migrant:
                        rList = humans.FindAll(f => f.IsMigrantFlag == true); break;
                }
            }

            //ソートプルダウンが使われていたら
            if (SortPullDown != null)
            {
                //並び替えをする
                rList.Sort(pulldownSortFunc);
            }
        }

        // A null or empty source skips both filtering and sorting and is returned as is.
        return rList;
    }
    #endregion
    //=========================================================================================





    //=========================================================================================
    //表示リスト作り
    #region 表示リスト作り
    //_______________リスト作成_______________
    protected override void createCellList()
    {
        //表示用アイテムリストゲット
        List<HumanData> disHumans = getHumanList();

        //表示アイテムリストが空じゃなかったら
        if ((disHumans != null) && (disHumans.Count > 0))
        {
            //アイテム分まわす
            foreach (HumanData human in disHumans)
            {
                // Cells are created in the order of the filtered, sorted list.
                createCell(human);
            }
        }

        // Called on every path, including when no cell was created.
        updateNoCellLabel();
    }

    //_______________キャラクターセル生成_______________
    protected virtual GameObject createCell(HumanData human)
    {
        // The base createCell supplies a new cell object; it is returned only when it carries a
        // HumanListCell, otherwise the result is null.
        GameObject cellObj = createCell();

        if (cellObj != null)
        {
            HumanListCell cell = cellObj.GetComponent<HumanListCell>();
            if (cell != null)
            {
                // Passing this panel lets the cell call SelectCell when clicked.
                cell.Initialize(this, human);

                return cellObj;
            }
        }

        return null;
    }

    //選択の時
    public virtual void SelectCell(HumanListCell cell)
    {
		//家系図＆プロフィールに飛ばす
		Root.AddFamilyTreeProfilePanel(cell.Human.Profile);
    }
    #endregion
    //=========================================================================================






    //=========================================================================================
    //TypePullDown
    #region TypePullDown

    //_______________タイププルダウン初期化_______________
    protected void initializeTypePullDown()
    {
        //テキストがなかったら設定する
        if (typePullDownTexts == null)
        {
            // Built only once, so the texts keep the language active at the first call. The order
            // must match the TypePullDownCategory declaration order, because
            // updateTypePullDownValue casts the matching index straight to the enum: index 3, the
            // unmarried plus adult male text, becomes SingleMale.
            typePullDownTexts = new string[]
		    {
			    SystemTextExt.GetText(SystemText.All),
			    SystemTextExt.GetText(SystemText.AdultMale),
			    SystemTextExt.GetText(SystemText.AdultFemale),
			    SystemTextExt.GetText(SystemText.Unmarried) + SystemTextExt.GetText(SystemText.AdultMale),
			    SystemTextExt.GetText(SystemText.Unmarried) + SystemTextExt.GetText(SystemText.AdultFemale),
			    SystemTextExt.GetText(SystemText.MigrantHuman),
			};
        }



        //ポップアップリストがあったら
        if (TypePullDown != null)
        {
            //クリーン
            TypePullDown.Clear();

            for (int i = 0; i < typePullDownTexts.Length; i++)
            {
                TypePullDown.AddItem(typePullDownTexts[i]);
            }

            // Selects the first item, All, then syncs the enum from that label.
            TypePullDown.value = TypePullDown.items[0];

            updateTypePullDownValue();
        }
    }

    //_______________タイププルダウン値更新_______________
    protected void updateTypePullDownValue()
    {
        // Defaults to All, which also stands when the label matches no entry.
        typePullDownValue = TypePullDownCategory.All;

        if ((TypePullDown != null) && (TypePullDown.value != null))
        {
            string currentStr = TypePullDown.value;

            //タイプ文字を一つづつテストして一致したら決定
            for (int i = 0; i < typePullDownTexts.Length; i++)
            {
                // Matching is by displayed text, so two entries with the same text would resolve
                // to the earlier index.
                if (currentStr.Equals(typePullDownTexts[i]))
                {
                    typePullDownValue = (TypePullDownCategory)i;
                    break;
                }
            }
        }
    }

    //_______________プルダウン変更時_______________
    public virtual void OnValueChangeTypePullDown()
    {
        //最初は弾く
        if (isFirstValueChangeTypePullDown == true) isFirstValueChangeTypePullDown = false;
        //以下通常処理
        else
        {
            // Reached from the second notification on; the first one only clears
            // isFirstValueChangeTypePullDown, with no refresh and no sound.
            updateTypePullDownValue();

            RefleshCellList();

            playSE("se_input");
        }
    }

    //_______________プルダウンクリック時_______________
    public void TypePullDownButtonClick()
    {
        // Only plays a sound; the selection itself is handled in OnValueChangeTypePullDown.
        playSE("se_node");
    }
    #endregion
    //=========================================================================================







    //=========================================================================================
    //SortPullDown
    #region SortPullDown
    protected static string getSortPullDownText(SortPullDownCategory category)
    {
        // Maps each sort category to its label; initializeSortPullDown and updateSortPullDownValue
        // both call it, so the labels shown and the labels matched come from the same source.
        switch (category)
        {
            case SortPullDownCategory.None: return SystemTextExt.GetText(SystemText.None);
            case SortPullDownCategory.AgeDescending: return SystemTextExt.GetText(SystemText.HighAgeOrder);
            case SortPullDownCategory.AgeAscending: return SystemTextExt.GetText(SystemText.LowAgeOrder);
        }
        // Unlisted values fall back to the None label.
        return SystemTextExt.GetText(SystemText.None);
    }

    //_______________ソートプルダウン初期化_______________
    protected void initializeSortPullDown()
    {
        if (SortPullDown != null)
        {
            //クリーン
            SortPullDown.Clear();

            //一つづつタイプを取って
            foreach (SortPullDownCategory category in System.Enum.GetValues(typeof(SortPullDownCategory)))
            {
                // Items follow the enum declaration order: None, AgeDescending, AgeAscending.
                SortPullDown.AddItem(getSortPullDownText(category));
            }

            // Starts on None.
            SortPullDown.value = SortPullDown.items[0];

            updateSortPullDownValue();
        }
    }

    //_______________ソートプルダウン値更新_______________
    protected void updateSortPullDownValue()
    {
        sortPullDownValue = SortPullDownCategory.None;

        if ((SortPullDown != null) && (SortPullDown.value != null))
        {
            string currentStr = SortPullDown.value;

            //タイプ文字を一つづつテストして一致したら決定
            foreach (SortPullDownCategory category in System.Enum.GetValues(typeof(SortPullDownCategory)))
            {
                // Matched by text as with the type pull-down; no match leaves None.
                if (currentStr.Equals(getSortPullDownText(category)))
                {
                    sortPullDownValue = category;
                    break;
                }
            }
        }
    }

    //_______________ソートプルダウン数値変更時_______________
    public virtual void OnValueChangeSortPullDown()
    {
        //最初は弾く
        if (isFirstValueChangeSortPullDown == true) isFirstValueChangeSortPullDown = false;
        //以下通常処理
        else
        {
            // As with the type pull-down, the first notification is skipped, and later ones
            // re-read the value, refresh the list and play a sound.
            updateSortPullDownValue();

            RefleshCellList();

            playSE("se_input");
        }
    }

    //_______________プルダウンクリック時_______________
    public void SortPullDownButtonClick()
    {
        playSE("se_node");
    }

    //プルダウン用ソート
    protected int pulldownSortFunc(HumanData a, HumanData b)
    {
        // With None, or any unlisted value, rows fall back to AnimalId order, so while a sort
        // pull-down exists the list is never shown in its stored order.
        switch (sortPullDownValue)
        {
            case SortPullDownCategory.AgeDescending:
                return AgeDescendingSortFunc(a, b);
            case SortPullDownCategory.AgeAscending:
                return AgeAscendingSortFunc(a, b);
        }

        return (int)(a.AnimalId - b.AnimalId);
    }

    //_______________Age高い順ソート用_______________
    public static int AgeDescendingSortFunc(HumanData x, HumanData y)
    {
        // Smaller BirthDay values sort first: BirthDay 100 against 250 gives -150, so x comes
        // before y; equal birthdays fall back to AnimalId.
        int t = x.BirthDay.Value - y.BirthDay.Value;
        if (t != 0) return t;

        return (int)(x.AnimalId - y.AnimalId);
    }
    //_______________Age低い順ソート用_______________
    public static int AgeAscendingSortFunc(HumanData x, HumanData y)
    {
        // The operands are swapped relative to AgeDescendingSortFunc, so larger BirthDay values
        // sort first; the AnimalId tie-break is unchanged, so ties keep the same order in both
        // directions.
        int t = y.BirthDay.Value - x.BirthDay.Value;
        if (t != 0) return t;

        return (int)(x.AnimalId - y.AnimalId);
    }
    #endregion
    //=========================================================================================
}
