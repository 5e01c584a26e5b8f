/*
 * Fills an icon, a name, a description and a count label from one stored ArticleData. The public
 * getters forward to that article, and the protected master-record getters return null when it
 * does not exist. Labels left unassigned are skipped, and a non-existent article sets each
 * assigned label to null.
 */
using UnityEngine;

public class ArticleInfoDrawer : AbstractWidget
{

	public UITexture Icon;
	public UILabel	NameLabel;
	public UILabel	DescriptionLabel;
	public UILabel 	CountLabel;
	public string CountFormat;
    private string countFormat;

    protected ArticleData article;

	public uint Id
	{
		get { return this.article.Id; }
	}

	public ArticleType Type
	{
		get { return this.article.Type; }
	}

	public int Count
	{
		get { return this.article.Count; }
	}

	protected MasterItem item
	{
		get { return article.IsExist ? article.Item : null; }
	}
	
	protected MasterWeapon weapon
	{
		get { return article.IsExist ? article.Weapon : null; }
	}

	protected MasterSkill skill
	{
		get { return article.IsExist ? article.Skill : null; }
	}
	
	public string Name
	{
		get { return this.article.Name; }
	}

	public string Description
	{
		get { return this.article.Description; }
	}

	public string IconName
	{
		get { return this.article.IconName; }
	}

	public void Initialize( ArticleData article )
	{
		this.article = article;

		UiUtility.ArticleIcon( this, this.Icon, article, true );
		
		if( this.NameLabel != null ) {
			this.NameLabel.text = article.IsExist ? this.Name : null;
		}
		
		if( this.DescriptionLabel != null ) {
			// The description is passed through GetKinsokuText together with its label rather than
			// assigned directly.
			this.DescriptionLabel.text = ! article.IsExist ? null : GetKinsokuText( DescriptionLabel, Description );
		}
		
		if( this.CountLabel != null ) {
			string countText = null;
			if( article.IsExist ) {
				// CountFormat is parsed into countFormat on every call; when it is empty, the bare
				// count is printed, e.g. Count 3 with "{0}" gives "3".
				if(!string.IsNullOrEmpty(CountFormat)){
                    countFormat = SystemTextLabel.ParseText(CountFormat);
                }
                else{
                    countFormat = "{0}";
                }
                countText = string.Format(countFormat, Count);
				
			}
			this.CountLabel.text = countText;
		}
	}
	
	/// <summary>
	/// Convenience overload that wraps the three values in a new ArticleData.
	/// </summary>
	public void Initialize(ArticleType type, uint id, int count){
		Initialize( new ArticleData(type, id, count) );
	}
	
	private void loadTextureFinished( Object mainAsset )
	{
		if( mainAsset != null ) {
			Texture tex = mainAsset as Texture;
			this.Icon.alpha = 1.0f;
			this.Icon.mainTexture = tex;
		}
	}
}
