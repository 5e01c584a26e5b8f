/*
 * Keeps one book record fetched from Master by ID and a chapter index into that book's chapter
 * list. It exposes the book's type, its chapter titles and the selected chapter's message.
 * Selecting a book resets the chapter to the first one, and the getters return Unknown or null
 * while no book or no chapters exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class BookData
{
	public enum BookType { Unknown, Dict, History, Recipe, Book, Guide }

	private MasterBook curBook;
	private int curChap;

	public BookData()
	{
		curBook = null;
		curChap = 0;
	}

	public void SelectCurrentBookByID(uint bId)
	{
		curBook = Master.GetBookRecord(bId);
		curChap = 0;
	}

	/// <summary>
	/// Clamps out-of-range indices, so 7 with three chapters becomes 2 and -3 becomes 0. With no
	/// book or an empty chapter list the call is ignored.
	/// </summary>
	public void SelectCurrentChapter(int index)
	{
		if (curBook != null && curBook.ListChapter != null && curBook.ListChapter.Count > 0)
		{
			if (index <= 0)
			{
				index = 0;
			}
			else if (index >= curBook.ListChapter.Count)
			{
				index = curBook.ListChapter.Count - 1;
			}
			curChap = index;
		}
	}

	public BookType CurrentType { get { return curBook == null ? BookType.Unknown : curBook.BookType; } }
	public List<string> CurrentChapterList
	{
		get
		{
			if (curBook != null && curBook.ListChapter != null && curBook.ListChapter.Count > 0)
			{
				List<string> ret = new List<string>();
				foreach (MasterBook.Chapter ch in curBook.ListChapter)
				{
					ret.Add(ch.Title);
				}
				return ret;
			}
			return null;
		}
	}
	public string CurrentMessage
	{
		get
		{
			if (curBook != null && curBook.ListChapter != null && curBook.ListChapter.Count > 0 && curChap >= 0 && curChap < curBook.ListChapter.Count)
			{
				return curBook.ListChapter[curChap].Message;
			}
			return null;
		}
	}
}
