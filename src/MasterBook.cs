/*
 * Holds one book record from master data, built either from a JSON row or from a serialized cache,
 * together with an optional list of chapters. The JSON constructor can supply at most one chapter.
 * The serialization constructor and GetObjectData store any number of chapters as numbered keys,
 * and they do so for Book-type records only. UpdateBook merges chapters from another record into
 * this one by chapter id, so several rows for the same book can be folded into one record.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UnityEngine;

//--------------------------------------------------------------
//	MasterBook
//--------------------------------------------------------------
[Serializable]
public class MasterBook : System.Runtime.Serialization.ISerializable
{
	//==============================================
	//define
	//==============================================
	public class Chapter
	{
		private uint chapId = 0;
		private string title = null;
		private string message = null;

		//==============================================
		//public
		//==============================================
		public Chapter(uint argId, string argTitle, string argMessage)
		{
			chapId = argId;
			title= argTitle;
			message = argMessage;
		}

		/// <summary>
		/// Reads the chapter fields from the same dictionary as the book row. uint.Parse throws if
		/// chapter_id is missing or not numeric text, and the casts expect string values.
		/// </summary>
		public Chapter(Dictionary<string, object> json)
		{
			chapId = uint.Parse((string)json["chapter_id"]);
			title = (string)json["chapter_title"];
			message = (string)json["chapter_message"];
		}

		//==============================================
		//accessor
		//==============================================

		public uint ChapterId
		{
			get {return chapId;}
		}
		public string Title
		{
			get {return title;}
		}
		public string Message
		{
			get {return message;}
		}
	}

	//==============================================
	//private
	//==============================================
	private uint						bookId = 0;
	private BookData.BookType			bookType = BookData.BookType.Book;
	private string						title = null;
	/// <summary>
	/// Null means no chapters. It stays null for non-Book records and for books restored with
	/// max_chapter 0, so callers of ListChapter must check for null.
	/// </summary>
	protected List<Chapter>				chapters = null;
	private string						date = null;

	//==============================================
	//public
	//==============================================
	public MasterBook(Dictionary<string, object> json)
	{
		bookId = uint.Parse((string)json["book_id"]);
		bookType = EnumUtility.Parse<BookData.BookType>((string)json["type"]);
		title = (string)json["title"];
		chapters = null;

		this.date = (string)json["date"];
		// A chapter is built only when both text keys are present, and Chapter(json) then also
		// needs chapter_id in the same row.
		if (json.ContainsKey("chapter_title") && json.ContainsKey("chapter_message")) {
			chapters = new List<Chapter>() {
				new Chapter(json),
			};
		}
	}

	//============================================================
	// serialize
	//============================================================
	public MasterBook(SerializationInfo info, StreamingContext context)
	{
		bookId = (uint)UnityUtility.GetSerializationInfoValue(info, "book_id", typeof(uint));
		bookType = EnumUtility.Parse<BookData.BookType>((string)UnityUtility.GetSerializationInfoValue(info, "type", typeof(string)));
		title = (string)UnityUtility.GetSerializationInfoValue(info, "title", typeof(string));
		chapters = null;
		date = (string)UnityUtility.GetSerializationInfoValue(info, "date", typeof(string));

		// Only Book records carry chapter entries, matching what GetObjectData writes.
		if ( bookType == BookData.BookType.Book ) {
			uint chapterNum = (uint)UnityUtility.GetSerializationInfoValue(info, "max_chapter", typeof(uint));
			
			if ( chapterNum > 0 ) {
				chapters = new List<Chapter>();

				// Chapter ids are rebuilt from 1-based positions. A cached book with three
				// chapters gets ids 1, 2 and 3, whatever ids they had when saved.
				for ( uint id = 1; id <= chapterNum; id ++ ) {
					string title = (string)UnityUtility.GetSerializationInfoValue(info, "chapter_title" + id, typeof(string));
					string message = (string)UnityUtility.GetSerializationInfoValue(info, "chapter_message" + id, typeof(string));
					Chapter c = new Chapter(id, title, message);
					chapters.Add(c);
				}
			}
		}
	}

	//==============================================
	//accessor
	//==============================================
	public uint BookId
	{
		get{ return this.bookId; }
	}

	public BookData.BookType BookType
	{
		get
		{
			return this.bookType;
		}
	}

	public string Title
	{
		get {return this.title;}
	}

	public List<Chapter> ListChapter
	{
		get {return chapters;}
	}

	public string Date
	{
		get {return this.date;}
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("book_id", bookId, typeof(uint));
		info.AddValue("type", bookType.ToString(), typeof(string));
		info.AddValue("title", title, typeof(string));

		// Chapters are written in list order as chapter_title1 and chapter_message1 onward, and
		// that position becomes the chapter id on reload. max_chapter is written even when it is
		// zero, so the reader always finds a count for a Book.
		if ( bookType == BookData.BookType.Book ) {
			int num = 0;
			if ( chapters != null && chapters.Count > 0 ) {
				num = chapters.Count;
				int index = 0;
				foreach ( Chapter c in chapters ) {
					index ++;
					info.AddValue("chapter_title" + index, c.Title, typeof(string));
					info.AddValue("chapter_message" + index, c.Message, typeof(string));
				}
			}
			info.AddValue("max_chapter", num, typeof(uint));
		}
		info.AddValue("date", date, typeof(string));
	}

	//==============================================
	//method
	//==============================================
	public void UpdateBook( MasterBook add )
	{
		// Merges the chapters of add. An incoming id already present removes every chapter with
		// that id, and the chapter is then re-added only if both its title and message are
		// non-empty. Any other incoming chapter is appended, so replaced chapters move to the end.
		// Example: existing ids 1 and 2, plus incoming id 2 with an empty title and id 3, gives
		// ids 1 and 3.
		if ( chapters != null && chapters.Count > 0 ) {
			if ( add.chapters != null && add.chapters.Count > 0 ) {
				foreach ( Chapter cc in add.chapters ) {
					int update_index = chapters.FindIndex( (Chapter c1) => {return c1.ChapterId == cc.ChapterId;} );
					if ( update_index >= 0 ) {
						chapters.RemoveAll( (Chapter d1) => {return d1.ChapterId == cc.ChapterId;} );
						if ( string.IsNullOrEmpty(cc.Title) || string.IsNullOrEmpty(cc.Message) ) {
							continue;
						}
					}
					chapters.Add(cc);
				}
			} else {
				// An update that carries no chapters clears this book's chapters entirely.
				chapters = null;
			}
		} else if ( add.chapters != null && add.chapters.Count > 0 ) {
			// Takes the list object of add itself, so later changes to either record's list are
			// seen by both.
			chapters = add.chapters;
		}
	}
};
