/*
 * Lists the chapters of the current book, one cell per entry of CurrentChapterList, and opens the
 * details panel at the clicked chapter's index. Initialize must run before any click, because it
 * stores the item that SelectCell passes on.
 */
using UnityEngine;
using System;

[RequireComponent( typeof(ItemInfoDrawer) )]
public class BookChapterListPanel : AbstractListPanel
{
	BookData bookData { get { return WorldData.BookData; } }
	ItemData itemData = default(ItemData);
	
	public void Initialize( ItemData itemData )
	{
		this.itemData = itemData;

		GetComponent<ItemInfoDrawer>().Initialize( itemData );
		
		addCommonParts(SystemText.TitleBookChapter.GetText(), true, true);
		
		initialize();
		
		createCellList();
	}
	
	protected override void createCellList()
	{		
		// With no chapter list, no cells are made.
		if( bookData.CurrentChapterList == null ){
			return;
		}
		for( int i = 0; i < bookData.CurrentChapterList.Count; ++i ){
			GameObject cell = createCell();
			if( cell != null ){
				BookChapterListCell bookCell = cell.GetComponent<BookChapterListCell>();
				if( bookCell != null ){
					bookCell.Initialize( this, i );
				}
			}
		}
	}
	
	public void SelectCell( BookChapterListCell cell )
	{
		Root.AddBookDetailsPanel( bookData, itemData, cell.Index );
	}
}
