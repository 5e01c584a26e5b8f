/*
 * Presents gacha results one at a time. Initialize pauses animals, stores the prize list, starts
 * the named intro effect and forces white ambient light; Close undoes these. While the effect
 * runs, the panel is disabled and buttons are refused; once the effect object is gone, Update
 * re-enables the panel and shows the first prize. Each screen tap advances offset, and showItem
 * either loads a model behind a loading panel or shows an animated icon. A tap past the last prize
 * closes the panel.
 */
using UnityEngine;
using System.Collections.Generic;


public class GachaEffectPanel : AbstractPanel {

	public ArticleInfoDrawer GetArticleInfo;
	public ArticleInfoDrawer GetArticleIcon;
	public UIButton CloseButton;

	protected ItemData ticket;
	protected List<ArticleData> articles;
	/// <summary>
	/// Index into articles of the prize being shown; nextItem pre-increments it, so it can end up
	/// one past the last entry.
	/// </summary>
	protected int offset;

	protected GameObject particle;

	protected Effect gachaEffect;
	/// <summary>
	/// True from a successful Effect.Create until Update sees the effect gone; it gates
	/// isEnableButtons and turns taps into attempts to skip the effect.
	/// </summary>
	protected bool isGachaEffect;
	/// <summary>
	/// Set when a white fade-out starts between prizes; the next Update starts the matching
	/// half-second white fade-in and clears it.
	/// </summary>
	protected bool isFadeOut;
	protected string gachaEffectName;
	/// <summary>
	/// Ambient light captured in Initialize before it is forced to white; Close writes it back.
	/// </summary>
	private Color orgAmbientColor;

	protected override bool isEnableButtons
	{
		get
		{
			// Buttons stay off for the whole intro effect, whatever the base class allows.
			if( base.isEnableButtons && ! isGachaEffect )
			{
				return true;
			}
			return false;
		}
	}

	/**
	 * 必要なモデルを取得する
	 */
	public AnimalModelDrawer AnimalModelDrawer;
	public HumanModelDrawer MaleModelDrawer;
	public HumanModelDrawer FemaleModelDrawer;
	public WeaponModelDrawer WeaponModelDrawer;
	public InteriorModelDrawer InteriorModelDrawer;

	void Update()
	{
		// The effect was destroyed, either by a skip tap or on its own (a destroyed Unity object
		// compares equal to null). Restore the particle and panel, then show prize 0 with no fade.
		if( isGachaEffect && gachaEffect == null ) {
			isGachaEffect = false;
			setParticleEnabled( true );
			PanelEnabled = true;
			showItem( 0, false );
		}

		if( isFadeOut) {
            GameSystem.Instance.BegFadeIn(0.5f, GameSystem.FadeColor.FadeWhite);
            isFadeOut = false;
        }
	}

	public void Initialize( ItemData ticket, List<ArticleData> articles, string gachaEffectName, string title, CloseDelegate closeDelegate = null )
	{
		base.initialize();

        WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);

		this.closeDelegate = closeDelegate;
		this.ticket = ticket;
		this.articles = articles;
		this.gachaEffectName = gachaEffectName;

		addCommonParts( title, true, true );

		updateCloseButton();

		// If Effect.Create returns null, isGachaEffect stays false, so the panel stays enabled
		// and the first prize is shown at once instead of by Update.
		startGachaEffect();
		PanelEnabled = ! isGachaEffect;
		if( ! isGachaEffect ) {
			showItem( 0, false );
		}

		orgAmbientColor = RenderSettings.ambientLight;
		RenderSettings.ambientLight = Color.white;
	}

	protected override void addMaskCollider()
	{
		addMaskColliderClear( ScreenButtonClick );
	}
	//------------------------------------------------------------------------
	// ガシャエフェクト関連メソッドここから
	//------------------------------------------------------------------------
	protected void startGachaEffect()
	{
		if( ! isGachaEffect )
		{
			gachaEffect = Effect.Create(gachaEffectName, 10);
			if( gachaEffect != null )
			{
				isGachaEffect = true;
				// Hides any existing particle while the effect plays; Update turns it back on.
				setParticleEnabled( false );
			}
		}
	}


	//------------------------------------------------------------------------
	// ガシャエフェクト関連メソッドここまで
	//------------------------------------------------------------------------

	//------------------------------------------------------------------------
	// アイテム表示関連メソッドここから
	//------------------------------------------------------------------------

	protected bool showItem( ArticleData article )
	{
		// Every model drawer is emptied and disabled and the particle destroyed before each prize,
		// so nothing from the previous prize stays on screen; each drawer is re-enabled only by
		// its own load callback.
		removeAllModel();
		setEnabledAnimalModel( false );
		setEnabledMaleModel( false );
		setEnabledFemaleModel( false );
		setEnabledWeaponModel( false );
		setEnabledInteriorModel( false );
		removeParticle();

		// Returns false only for a non-existent article; every existing article returns true,
		// whether it gets a model or falls back to the icon.
		if( article.IsExist ) {
			createParticle( "ItemGetParticle" );
			showArticleInfo( article );

			if( article.IsItem ) {
				MasterItem masterItem = article.Item;
				// Costumes and accessories both use an AccessoryData, but only an accessory is
				// equipped into it, so a costume is shown with no accessory set.
				if (masterItem.IsCostume || masterItem.IsAccessory)
				{
					AccessoryData dat = new AccessoryData();
					if (masterItem.IsAccessory)
					{
						dat.SetEquip(masterItem.GetAccessoryType(), masterItem.Id);
					}
					// imuしか着れない装備も対応
					if(masterItem.IsImuOnly)
					{
						// Imu-only items load one animal model: a costume uses its costume id for
						// SexCode.Unknown, and an accessory uses costume 266 as the base.
						uint itemCostumeId;
						if (masterItem.IsCostume)
						{
							itemCostumeId = CostumeData.GetItemCostumeId(masterItem, ProfileData.SexCode.Unknown);
						}
						else
						{
							itemCostumeId = 266u;
						}

						MasterCostume mastercostume = Master.GetCostumeRecord(itemCostumeId);
						loadAnimalModel(mastercostume, dat);
					}
					else
					{
						// Other wearables load both a male and a female human model; accessories
						// use costumes 1 and 2 as the bases.
						uint itemCostumeMaleId;
						uint itemCostumeFemaleId;
						if (masterItem.IsCostume)
						{
							itemCostumeMaleId = CostumeData.GetItemCostumeId(masterItem, ProfileData.SexCode.Male);
							itemCostumeFemaleId = CostumeData.GetItemCostumeId(masterItem, ProfileData.SexCode.Female);
						}
						else
						{
							itemCostumeMaleId = 1u;
							itemCostumeFemaleId = 2u;
						}
						MasterCostume mastercostumeMale = Master.GetCostumeRecord(itemCostumeMaleId);
						MasterCostume mastercostumeFemale = Master.GetCostumeRecord(itemCostumeFemaleId);

						loadHumanModel(true, mastercostumeMale, dat);
						loadHumanModel(false, mastercostumeFemale, dat);
					}

					// The icon is hidden and a loading panel is added; the model's load callback
					// removes that panel.
					hideArticleIcon();
					addNowLoadingPanel();
					return true;
					
				} else if( masterItem.IsInterior ) {
					hideArticleIcon();
					addNowLoadingPanel();
					loadInteriorModel(Master.GetInteriorRecord(masterItem.Id));
					return true;
				}
			} else if( article.IsWeapon ) {
				hideArticleIcon();
				addNowLoadingPanel();
				// The weapon model is built from the article id, with both other WeaponData
				// arguments set to 0.
				loadWeaponModel( new WeaponData( article.Id, 0, 0 ) );
				return true;
				
			} else if( article.IsSKill ) {
			}

			// Skills and any other article without a model fall through to the animated icon.
			showArticleIcon( article );
			return true;
		}
		return false;
	}

	protected bool showItem( int offset, bool isFade )
	{
		this.offset = offset;

		// Runs before the bounds check, so the close button follows the new offset even past the
		// end.
		updateCloseButton();

		// Past the end nothing is shown and false is returned, which ScreenButtonClick turns into
		// Close.
		if(offset < articles.Count) {
			// Only taps pass true; the first prize after the intro effect appears without a fade.
			if(isFade) {
                GameSystem.Instance.BegFadeOut(0.1f, GameSystem.FadeColor.FadeWhite);
				isFadeOut = true;
			}
			ArticleData article = articles[offset];
			return showItem( article );
		}
		return false;
	}

	protected bool nextItem()
	{
		return showItem( ++offset, true );
	}

	/**
	 * アニマルモデル読み込
	 */
	protected void loadAnimalModel( MasterCostume costume, AccessoryData accessory )
	{
		AnimalModelDrawer amd = this.AnimalModelDrawer;

		if(amd != null && costume != null) {
			amd.RemoveModel();

			// AnimalModelDrawer.Initialize takes the costume's IsImu flag as a byte, 1 or 0.
			byte imu = costume.IsImu ? (byte)1 : (byte)0;
            amd.Initialize( costume.Id, accessory, imu,
			    new AnimalModelDrawer.LoadedDelegate(animalModelLoaded));
		}
	}
	
	/**
	 * アニマルモデル読み込み完了コールバック
	 */
	protected void animalModelLoaded(AnimalModelDrawer amd)
	{
        setEnabledAnimalModel(true);

        playGachaPoseMotion( amd );

		removeNowLoadingPanel();
	}

	/**
	 * アニマルモデルの有効無効設定
	 */
	protected void setEnabledAnimalModel( bool enabled ) {
		if( this.AnimalModelDrawer != null ) {
			this.AnimalModelDrawer.enabled = enabled;
		}
	}

	protected void playGachaPoseMotion( AnimalModelDrawer amd ) {
		if( amd != null ) {
			amd.PlayGachaPoseMotion();
			// Models that wear a shoulder or hip accessory are turned to 120 degrees around Y
			// after the pose starts.
			if( amd.AnimalModel.IsSetAccessory( AccessoryType.Shoulder ) || amd.AnimalModel.IsSetAccessory( AccessoryType.Hip )) {
				amd.SetAngle( new Vector3( 0, 120, 0 ) );
			}
		}
	}

	/**
	 * 洋服モデルのリリース
	 */
	protected void removeAllModel()
	{
		if( MaleModelDrawer != null ) {
			MaleModelDrawer.RemoveModel();
			
		}
		if( FemaleModelDrawer != null ) {
			FemaleModelDrawer.RemoveModel();
			
		}
		if( this.AnimalModelDrawer != null ) {
			this.AnimalModelDrawer.RemoveModel();
			
		}
		if( this.WeaponModelDrawer != null ) {
			this.WeaponModelDrawer.RemoveModel();
			
		}
		if( this.InteriorModelDrawer != null ) {
			this.InteriorModelDrawer.RemoveModel();
			
		}
	}

	/**
	 * ヒューマンモデル読み込
	 */
	protected void loadHumanModel( bool isMale, MasterCostume costume, AccessoryData accessory )
	{
		HumanModelDrawer hmd = isMale ? MaleModelDrawer : FemaleModelDrawer;

		if(hmd != null && costume != null) {

			// Each load takes its appearance from AppearanceData.CreateRandom and its face parts
			// type from the costume's target.
			AppearanceData appearance = AppearanceData.CreateRandom();
			ProfileData.FacePartsType facePartsTypeVal = MasterCostume.CostumeTargetToFacePartsType(costume.Target);
			
			hmd.RemoveModel();
			
			if( isMale ) {
				hmd.Initialize( appearance, costume.Id, accessory, ProfileData.FaceBaseType.Normal, facePartsTypeVal,
				               new AnimalModelDrawer.LoadedDelegate(maleModelLoaded));
			} else {
				hmd.Initialize( appearance, costume.Id, accessory, ProfileData.FaceBaseType.Normal, facePartsTypeVal,
				               new AnimalModelDrawer.LoadedDelegate(femaleModelLoaded));
			}
		}
	}
	
	/**
	 * 男モデル読み込み完了コールバック
	 */
	protected void maleModelLoaded( AnimalModelDrawer amd )
	{
        setEnabledMaleModel(true);
		playGachaPoseMotion( amd );
		// A wearable loads two models, so this callback removes the loading panel only once both
		// drawers report loaded.
		if( this.MaleModelDrawer.IsLoadedModel && this.FemaleModelDrawer.IsLoadedModel ) {
			removeNowLoadingPanel();
		}
	}

	/**
	 * 女モデル読み込み完了コールバック
	 */
	protected void femaleModelLoaded( AnimalModelDrawer amd )
	{
        setEnabledFemaleModel(true);
		playGachaPoseMotion( amd );
		removeNowLoadingPanel();
	}

	/**
	 * 男モデルの有効無効設定
	 */
	protected void setEnabledMaleModel( bool enabled ) {
		if( this.MaleModelDrawer != null ) {
			this.MaleModelDrawer.enabled = enabled;
		}
	}

	/**
	 * 女モデルの有効無効設定
	 */
	protected void setEnabledFemaleModel( bool enabled ) {
		if( this.FemaleModelDrawer != null ) {
			this.FemaleModelDrawer.enabled = enabled;
		}
	}

	/**
	 * 武器モデル読み込
	 */
	protected void loadWeaponModel( WeaponData weapon )
	{
		if( this.WeaponModelDrawer != null ) {
			this.WeaponModelDrawer.RemoveModel();
			this.WeaponModelDrawer.Initialize( weapon, weaponModelLoaded );
		}
	}
	
	/**
	 * 武器モデル読み込み完了コールバック
	 */
	protected void weaponModelLoaded( WeaponModelDrawer wmd )
	{
		setEnabledWeaponModel( true );
		removeNowLoadingPanel();
	}

	/**
	 * 武器モデルの有効無効設定
	 */
	protected void setEnabledWeaponModel( bool enabled ) {
		if( this.WeaponModelDrawer != null ) {
			this.WeaponModelDrawer.enabled = enabled;
		}
	}

	/// <summary>
	/// Loads the interior model.
	/// </summary>
	/// <param name="interior">Interior.</param>
	protected void loadInteriorModel( MasterInterior interior )
	{
		if( this.InteriorModelDrawer != null ) {
			this.InteriorModelDrawer.RemoveModel();
			this.InteriorModelDrawer.Initialize( interior, interiorModelLoaded );
		}
	}

	protected void interiorModelLoaded( InteriorModelDrawer wmd )
	{
		setEnabledInteriorModel( true );
		removeNowLoadingPanel();
	}

	/// <summary>
	/// Sets the enabled interior model.
	/// </summary>
	/// <param name="enabled">If set to <c>true</c> enabled.</param>
	protected void setEnabledInteriorModel( bool enabled ) {
		if( this.InteriorModelDrawer != null ) {
			this.InteriorModelDrawer.enabled = enabled;
		}
	}

	/**
	 * とったアイテムの情報を表示(というか設定)
	 */
	protected void showArticleInfo( ArticleData article )
	{
		if( this.GetArticleInfo != null ) {
			this.GetArticleInfo.gameObject.SetActive( true );
			this.GetArticleInfo.Initialize( article );
		}
	}

	protected void hideArticleInfo()
	{
		if( this.GetArticleInfo != null ) {
			this.GetArticleInfo.gameObject.SetActive( false );
		}
	}
	protected void showArticleIcon( ArticleData article )
	{
		if( this.GetArticleIcon != null ) {
			this.GetArticleIcon.gameObject.SetActive( true );
			this.GetArticleIcon.Initialize( article );
			TweenAlpha ta = this.GetArticleIcon.GetComponent<TweenAlpha>();
			if( ta != null ) {
				ta.ResetToBeginning();
				ta.PlayForward();
			}
			TweenScale ts = this.GetArticleIcon.GetComponent<TweenScale>();
			if( ts != null ) {
				ts.ResetToBeginning();
				ts.PlayForward();
			}
		}
	}

	protected void hideArticleIcon()
	{
		if( this.GetArticleIcon != null ) {
			this.GetArticleIcon.gameObject.SetActive( false );
		}
	}

	/**
	 * パーティクル切り替え
	 */
	protected void createParticle( string name )
	{
		removeParticle();
		// removeParticle runs first, so only one particle object is held at a time.
		particle = ResourceLoad.Particle(name);
	}
	
	protected void removeParticle()
	{
		if( particle != null ) {
			Destroy( particle );
			particle = null;
		}
	}

	/**
	 * パーティクルの表示設定
	 */
	protected void setParticleEnabled( bool enabled )
	{
		if( particle != null ) {
			particle.SetActive( enabled );
		}
	}

	/**
	 * ニャンドフルボタン切り替え
	 */
	protected void updateCloseButton()
	{
		if( this.CloseButton != null ) {
			// Shown only while a later prize remains: with 3 prizes it is visible at offsets 0 and
			// 1 and hidden at 2.
			bool active = offset + 1 < articles.Count;
			this.CloseButton.gameObject.SetActive( active );
		}
	}

	public override void Close()
	{
        // Resumes the animals paused in Initialize, drops the particle and restores the ambient
        // light before the base close.
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);

		removeParticle();
		
		RenderSettings.ambientLight = orgAmbientColor;

		base.Close();
	}

	public override void CloseButtonClick()
	{
		// Ignored while the effect plays or while the base class disables buttons.
		if( isEnableButtons ) {
			base.CloseButtonClick();
		}
	}

	public void ScreenButtonClick()
	{
		if( isGachaEffect ) {
			// ガシャエフェクト中
			if( gachaEffect != null && gachaEffect.Timer >= 1.0f ) {
				Destroy( gachaEffect.gameObject );
				gachaEffect = null;
			}
		} else if( isEnableButtons ) {
			playSE( "se_ok" );
			// Otherwise each tap plays the OK sound and advances; when no prize remains, the panel
			// closes.
			if( ! nextItem() ) {
				Close();
			}
		}
	}

	//------------------------------------------------------------------------
	// アイテム表示関連メソッドここまで
	//------------------------------------------------------------------------

}
