/*
 * Lists every book-type master item as an entry with a count of 1. Picking one selects that book
 * in BookData and opens the panel for its type. Animals are paused while the panel is open:
 * Initialize pauses them and Close resumes them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BookListPanel : ItemListPanel
{
	BookData bookData { get { return WorldData.BookData; } }

	void Start()
	{
		playSE( "se_winopen" );
	}

	public void Initialize()
	{
		WorldData.PauseAllAnimals( WorldData.PauseMode.Etc );

		addCommonParts(SystemText.TitleBookList.GetText(), true, true);

		initialize();

		createCellList();
	}
	
	protected override List<ItemData> getItemList()
	{
		// 図鑑以外の選択肢を削除
		List<MasterItem> master = Master.Item.FindAll(f => f.Type == ItemType.Book);
		if( master != null ){
			List<ItemData> list = new List<ItemData>();
			foreach( MasterItem m in master ){
				// Entries are built from master data with count 1, regardless of what the player
				// owns.
				list.Add(new ItemData(m.Id, 1));
			}
			return list;
		}
		return null;
	}
		
	public override void Close()
	{
		WorldData.ResumeAllAnimals( WorldData.PauseMode.Etc );

		base.Close();
	}
	
	public override void SelectCell( ItemListCell selectCell )
	{
		base.SelectCell( selectCell );

		// The item's EffectValue is used as the book id for SelectCurrentBookByID, and CurrentType
		// then decides which panel opens.
		uint id = (uint)selectCell.Item.EffectValue;
		bookData.SelectCurrentBookByID( id );

		switch( bookData.CurrentType ){
		// 図鑑
		case BookData.BookType.Dict: Root.AddItemDictionaryPanel(); break;
		// 記録
		case BookData.BookType.History: Root.AddHistoryListPanel(); break;
		// レシピ
		case BookData.BookType.Recipe: Root.AddItemFusionListPanel(FusionPlace.Kitchen, true); break;
		// ガイド
		case BookData.BookType.Guide: Root.AddGuideListPanel(); break;
		// 本
		case BookData.BookType.Book: Root.AddBookChapterListPanel(selectCell.Item); break;
		}
	}
}
