/*
 * One row of a book's chapter list. It shows a 1-based number and the chapter title, and passes
 * clicks on to its panel.
 */
using UnityEngine;
using System;

public class BookChapterListCell : AbstractListCell
{
	BookData bookData { get { return WorldData.BookData; } }
	
	public UILabel IndexLabel = null;
	public UILabel ChapterLabel = null;
	
	BookChapterListPanel parentPanel;
	int index;
	public int Index { get { return index; } }

	public void Initialize( BookChapterListPanel parentPanel, int index )
	{
		this.parentPanel = parentPanel;
		this.index = index;

		if( IndexLabel != null ){
			// The stored index is 0-based, so index 0 is shown as 1.
			IndexLabel.text = (index+1).ToString();
		}
		if( ChapterLabel != null ){
			ChapterLabel.text = bookData.CurrentChapterList[index];
		}
	}
	
	public override void OnClick()
	{
		base.OnClick();
		parentPanel.SelectCell( this );
	}
}
