/*
 * A list cell that passes its ArticleData to the ArticleInfoDrawer on the same GameObject and
 * reports clicks to the ArticleListPanel given at Initialize.
 */
using UnityEngine;

[RequireComponent(typeof (ArticleInfoDrawer))]
public class ArticleListCell : AbstractListCell {
	
	protected ArticleListPanel parentPanel;
	protected ArticleInfoDrawer articleInfo;
	protected ArticleData article;
	public ArticleInfoDrawer ArticleInfo
	{
		get {
			// Looked up on first access and cached after that.
			if(articleInfo == null) articleInfo = GetComponent<ArticleInfoDrawer>();
			return articleInfo;
		}
	}

	public ArticleData Article
	{
		get { return this.article; }
	}

	public virtual void Initialize( ArticleListPanel parentPanel, ArticleData article ) {
		this.parentPanel = parentPanel;
		this.article = article;
		
		if(ArticleInfo != null) ArticleInfo.Initialize( article );
	}

	public override void OnClick()
	{
		base.OnClick();
		parentPanel.SelectCell( this );
	}
}
