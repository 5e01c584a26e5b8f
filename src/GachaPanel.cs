/*
 * Base gacha screen for a normal and a gold ticket; subclasses supply the images, message, title,
 * help URL type and shop id through the virtual properties. A button stores a ticket id and count
 * in ticket. If the player holds enough, a confirm alert leads to startGacha; otherwise the ticket
 * shop opens, and closing it refreshes the counts. A successful draw opens the effect panel, whose
 * close opens the list of won articles, while any failure shows a communication error whose OK
 * returns to the title.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaPanel : AbstractPanel {

	public ItemInfoDrawer[] GachaTicketNormalInfo;
	public ItemInfoDrawer[] GachaTicketGoldInfo;
	public UITexture NormalGachaImage;
	public UITexture GoldGachaImage;
	public UITexture CharacterImage;
	public UILabel CharacterMessageLabel;

    protected uint normalTicketId;
	protected uint goldTicketId;
	/// <summary>
	/// Prizes of the last successful draw, kept so gachaEffectPanelClosed can list them once the
	/// effect panel closes.
	/// </summary>
	protected List<ArticleData> getArticles;
	
	protected ItemData ticket;
	/// <summary>
	/// Non-null while a draw is pending; startGacha refuses a second draw, and both result
	/// callbacks clear it.
	/// </summary>
	protected GachaData gacha;
	/// <summary>
	/// Static, so one value is shared by every gacha panel; it is set after each successful draw
	/// and never cleared here.
	/// </summary>
	public static bool GachaReciveFlag = false;

	protected virtual string normalGachaImageName { get { return null; } }
	protected virtual string goldGachaImageName { get { return null; } }
	protected virtual string characterImageName { get { return null; } }

	protected virtual GameSystem.URLType urlType { get { return GameSystem.URLType.None; } }
	protected virtual uint ticketChargesShopId { get { return 100; } }
	
	protected virtual string characterMessage { get { return null; } }
	
	protected virtual string title { get { return null; } }
	
	public void Initialize( uint normalTicketId, uint goldTicketId )
	{
		this.normalTicketId = normalTicketId;
		this.goldTicketId = goldTicketId;
        // Animals stay paused in Shop mode until Close resumes them.
        WorldData.PauseAllAnimals(WorldData.PauseMode.Shop);
        
        base.initialize();
        
		if( NormalGachaImage != null ) {
			GameSystem.Instance.AssetBundleManager.LoadEtcTexture( normalGachaImageName, normalGachaImageLoaded );
		}
		if( GoldGachaImage != null ) {
			GameSystem.Instance.AssetBundleManager.LoadEtcTexture( goldGachaImageName, goldGachaImageLoaded );
		}
		if( CharacterImage != null ) {
			GameSystem.Instance.AssetBundleManager.LoadEtcTexture( characterImageName, characterImageLoaded );
		}
        if( CharacterMessageLabel != null ) {
            CharacterMessageLabel.text = characterMessage;
        }

		updateItemInfo();
    }
    
    public override void Close()
    {
        base.Close();
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Shop);
    }
    
	protected void normalGachaImageLoaded( Object mainAsset )
	{
		if( mainAsset != null ) {
			Texture tex = mainAsset as Texture;
			this.NormalGachaImage.mainTexture = tex;
		}
	}
	
	protected void goldGachaImageLoaded( Object mainAsset )
	{
		if( mainAsset != null ) {
			Texture tex = mainAsset as Texture;
			this.GoldGachaImage.mainTexture = tex;
		}
	}

	protected void characterImageLoaded( Object mainAsset )
	{
		if( mainAsset != null ) {
			Texture tex = mainAsset as Texture;
			this.CharacterImage.mainTexture = tex;
		}
	}

	protected bool isHaveTicket {
		get{
			// True when the player owns at least ticket.Count of the ticket item, e.g. 5 owned
			// covers a 5-draw but not a 10-draw; a non-existent ticket is never enough.
			if( ticket.IsExist && playerData.CountItem(ticket.Id) >= ticket.Count ) {
				return true;
			}
			return false;
		}
	}

	protected void startGacha()
	{
		if(isHaveTicket && gacha == null)
		{
			// The GachaData gets the ticket id, the count and both callbacks; the result comes
			// back through gachaSuccess or gachaError.
			gacha = new GachaData( ticket.Id, ticket.Count, null, gachaSuccess, gachaError );


		}
	}

	protected void gachaSuccess(List<ArticleData> list)
	{
		gacha = null;
		// A null or empty result list is handled the same as a failed request.
		if(list != null && list.Count>0) {
			getArticles = list;
			addGachaEffectPanel();
			updateItemInfo();
			GachaReciveFlag = true;
		} else {
			gachaError();
		}
	}
	
	protected void addGachaEffectPanel()
	{
		Root.AddGachaEffectPanel( ticket, getArticles, title, gachaEffectPanelClosed );
	}
	
	protected void gachaError()
	{
		gacha = null;
        Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.CommunicationError.GetText(),
                       new AlertPanel.ButtonParam(SystemText.OK.GetText(), this.gameObject, "errorAlearOKButtonClick", true, AtlasImage.button_foot_green));
	}

	protected void errorAlearOKButtonClick()
	{
		playSE( "se_ok" );
		// OK on the error alert leaves the gacha by going back to the title.
		GameSystem.Instance.GoTitle();
	}
	
	protected void gachaEffectPanelClosed()
	{
		Root.AddArticleListPanel( getArticles, SystemText.GachaItemListTitle.GetText(), SystemText.GachaItemListMessage.GetText() );
	}

	protected void updateItemInfo()
	{
        // Each ticket's count is read once and given to all of its drawers; a ticket id of 0 or an
        // empty drawer array skips that side.
        if( this.normalTicketId != 0 && this.GachaTicketNormalInfo != null && this.GachaTicketNormalInfo.Length > 0 ) {
			int count = playerData.CountItem(normalTicketId);
            foreach(ItemInfoDrawer drawer in this.GachaTicketNormalInfo){
                drawer.Initialize( new ItemData( normalTicketId, count ) );
            }
		}

        if( this.goldTicketId != 0 && this.GachaTicketGoldInfo != null && this.GachaTicketGoldInfo.Length > 0 ) {
			int count = playerData.CountItem(goldTicketId);
            foreach(ItemInfoDrawer drawer in this.GachaTicketGoldInfo){
                drawer.Initialize( new ItemData( goldTicketId, count ) );
            }
		}
	}
	
    public void NormalGachaInfoButtonClick() {
		playSE( "se_ok" );
        Root.AddWebPanel( urlType );
	}
	
	public void NormalGacha1ButtonClick()
	{
		playSE( "se_ok" );
		openGachaConfirm(normalTicketId, 1);
	}
	
	public void NormalGacha5ButtonClick()
	{
		playSE( "se_ok" );
		openGachaConfirm(normalTicketId, 5);
	}

	public void NormalGacha10ButtonClick()
	{
		playSE( "se_ok" );
		openGachaConfirm(normalTicketId, 10);
	}
	
	public void GoldGachaInfoButtonClick() {
		playSE( "se_ok" );
        Root.AddWebPanel(urlType);
	}
	
	public void GoldGacha1ButtonClick()
	{
		playSE( "se_ok" );
		openGachaConfirm(goldTicketId, 1);
	}
	
	protected void openGachaConfirm(uint itemId, int count)
	{
		// ticket is replaced on every button press and read later by startGacha and the effect
		// panel, so the confirm and the draw use the same id and count.
		ticket = new ItemData(itemId, count);
		if( isHaveTicket ) {
			
			int ticketNum = playerData.CountItem(ticket.Id);
			string message;
			
			// The normal message includes the draw count and the gold one does not; the only gold
			// button draws once.
			if(itemId == normalTicketId)
			{
				// ノーマルガシャ
				message = string.Format(SystemText.NormalGachaConfirm.GetText(),
				                        ticket.Count, ticket.Name, ticketNum);
			}
			else
			{
				// ゴールドガシャ
				message = string.Format(SystemText.GoldGachaConfirm.GetText(),
				                        ticket.Name, ticketNum);
			}
			
			Root.AddAlertPanel(AbstractRoot.AlertType.Small, message,
			   new AlertPanel.ButtonParam( SystemText.Yes.GetText(), this.gameObject, "startGachaButtonClick", true, AtlasImage.button_foot_green),
			   new AlertPanel.ButtonParam( SystemText.No.GetText(), this.gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green));
			
		} else {
			// チケットショップへ飛ばす
			Root.AddShopPanel( ticketChargesShopId, shopClosed );
		}
	}
	
	protected void startGachaButtonClick()
	{
		playSE( "se_ok" );
		startGacha();
	}
	
	protected void shopClosed()
	{
		updateItemInfo();
	}
}
