/*
 * Shows one chapter of a book at a time, with next and previous buttons. Every chapter change goes
 * through changeChapter: it makes the chapter current in BookData, redraws the labels and enables
 * each button according to the chapter bounds.
 */
using UnityEngine;
using System;

[RequireComponent( typeof(ItemInfoDrawer) )]
public class BookDetailsPanel : AbstractListPanel
{
	public UILabel ChapterLabel;
	public UILabel MessageLabel;
	public UIButton NextButton;
	public UIButton PrevButton;

	BookData bookData;
	int index;
	
	public BookData BookData { get { return bookData; } }
	
	public void Initialize( BookData bookData, ItemData itemData, int index )
	{
		this.bookData = bookData;
		
		GetComponent<ItemInfoDrawer>().Initialize( itemData );
		
		addCommonParts(itemData.Name, true, true);
		
		initialize();
		
		changeChapter( index );
	}
	
	void changeChapter( int index )
	{
		this.index = index;

		// Runs before the labels are set, because the message shown is read from
		// BookData.CurrentMessage.
		bookData.SelectCurrentChapter( index );
		
		if( ChapterLabel != null ){
			ChapterLabel.text = bookData.CurrentChapterList[index];
		}
		if( MessageLabel != null ){
			// The width is saved and restored around AssumeNaturalSize, so the label keeps its
			// layout width while its size otherwise fits the wrapped text.
			int width = MessageLabel.width;
			MessageLabel.text = AbstractWidget.GetKinsokuText( MessageLabel, bookData.CurrentMessage );
			MessageLabel.AssumeNaturalSize();
			MessageLabel.width = width;
		}
		
		// With 3 chapters, index 2 disables Next and index 0 disables Prev.
		NGUIUtility.UIButtonSetEnabled( NextButton, index+1 < bookData.CurrentChapterList.Count );
		NGUIUtility.UIButtonSetEnabled( PrevButton, index-1 >= 0 );

		refleshScrollView();
	}
	
	public void NextButtonClick()
	{
		if( index+1 < bookData.CurrentChapterList.Count ){
			changeChapter(index+1);
			playSE( "se_switch" );
		}
	}
	
	public void PrevButtonClick()
	{
		if( index-1 >= 0 ){
			changeChapter(index-1);
			playSE( "se_switch" );
		}
	}
}
