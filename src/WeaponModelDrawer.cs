/*
 * Shows a weapon model in the ModelViewport: Initialize clears the previous model, loads a display
 * prefab and requests one or two weapon prefabs chosen by stance and attribute. Each load
 * completes asynchronously through a region-specific callback, which passes its region to
 * weaponPrefabFinished. That method instantiates the model, attaches it to the matching target
 * under the display, puts it on the drawer's layer, points the viewport at it and calls the loaded
 * delegate. RemoveModel destroys whatever model and display hold.
 */
using UnityEngine;

public class WeaponModelDrawer : AbstractModelDrawer
{
	//==================================================================
	// 変数
	//==================================================================
	private	LoadedDelegate			loadedDelegate	= null;
	private	GameObject		model			= null;
	private	GameObject		display			= null;

	//==================================================================
	// プロパティ
	//==================================================================
	private	int	layer	{ get { return 16; } }

	//==================================================================
	// 機能(static)
	//==================================================================

	//==================================================================
	// 機能
	//==================================================================
	public	void	Initialize( WeaponData weapon, LoadedDelegate loadedDelegate = null )
	{
		// Does nothing unless the weapon exists and a viewport is assigned.
		if ( weapon.IsExist && ModelViewport != null )
		{
			RemoveModel();

			display	= ResourceLoad.Etc( "weapon_display" );
			if ( display != null )
			{
				UnityUtility.SetLayer( display, layer );
			}

			this.loadedDelegate	= loadedDelegate;

			// With isEvent fixed to true, the Event model names are the ones read.
			var	isEvent	= true;
			var	fname	= isEvent ? weapon.EventRightModelName : weapon.RightModelName;
			if ( string.IsNullOrEmpty( fname ) == false )
			{
				// Right model: one hand and dual wield go to the right region of the weapon's
				// attribute, two hand to the back region; other stances load nothing.
				switch ( weapon.Stance )
				{
				case	WeaponStance.OneHand:
				case	WeaponStance.DuelWield:
						switch ( weapon.Attribute )
						{
						case	WeaponAttribute.Slash:	AddWeaponModel( AnimalModel.Region.RightSlash,	fname );	break;
						case	WeaponAttribute.Blow:	AddWeaponModel( AnimalModel.Region.RightBlow,	fname );	break;
						case	WeaponAttribute.Shoot:	AddWeaponModel( AnimalModel.Region.RightShoot,	fname );	break;
						}
						break;

				case	WeaponStance.TwoHand:
						switch ( weapon.Attribute )
						{
						case	WeaponAttribute.Slash:	AddWeaponModel( AnimalModel.Region.BackSlash,	fname );	break;
						case	WeaponAttribute.Blow:	AddWeaponModel( AnimalModel.Region.BackBlow,	fname );	break;
						case	WeaponAttribute.Shoot:	AddWeaponModel( AnimalModel.Region.BackShoot,	fname );	break;
						}
						break;
				}
			}

			fname	= isEvent ? weapon.EventLeftModelName : weapon.LeftModelName;
			if ( string.IsNullOrEmpty( fname ) == false )
			{
				// Left model: one hand and two hand go to the left hand, dual wield to the left
				// region of the attribute.
				switch ( weapon.Stance )
				{
				case	WeaponStance.OneHand:
				case	WeaponStance.TwoHand:
						AddWeaponModel( AnimalModel.Region.LeftHand, fname );
						break;

				case	WeaponStance.DuelWield:
						switch ( weapon.Attribute )
						{
						case	WeaponAttribute.Slash:	AddWeaponModel( AnimalModel.Region.LeftSlash,	fname );	break;
						case	WeaponAttribute.Blow:	AddWeaponModel( AnimalModel.Region.LeftBlow,	fname );	break;
						case	WeaponAttribute.Shoot:	AddWeaponModel( AnimalModel.Region.LeftShoot,	fname );	break;
						}
						break;
				}
			}
		}
	}

	protected	override	void	setModel( GameObject model )
	{
		base.setModel( model );
	}

	/// <summary>
	/// 一緒に削除中のモデル等も破棄する
	/// </summary>
	public	override	void	RemoveModel()
	{
		if ( model != null )
		{
			Destroy( model );
			model	= null;
		}

		if ( display != null )
		{
			Destroy( display );
			display	= null;
		}
	}

	/// <summary>
	/// 武器モデルを追加する
	/// </summary>
	public	void	AddWeaponModel( AnimalModel.Region region, string fname )
	{
		if ( string.IsNullOrEmpty( fname ) == false )
		{
			// The finish delegate carries only the asset, so the region is bound by choosing one
			// of the wrapper methods; a region outside this switch leaves func null.
			AssetBundleManager.FinishDelegate func	= null;
			switch ( region )
			{
			case	AnimalModel.Region.RightHand:	func	= loadRightHandWeaponPrefabFinished;	break;
			case	AnimalModel.Region.LeftHand:	func	= loadLeftHandWeaponPrefabFinished;		break;

			case	AnimalModel.Region.RightSlash:	func	= loadRightSlashWeaponPrefabFinished;	break;
			case	AnimalModel.Region.LeftSlash:	func	= loadLeftSlashWeaponPrefabFinished;	break;
			case	AnimalModel.Region.BackSlash:	func	= loadBackSlashWeaponPrefabFinished;	break;
			case	AnimalModel.Region.RightBlow:	func	= loadRightBlowWeaponPrefabFinished;	break;
			case	AnimalModel.Region.LeftBlow:	func	= loadLeftBlowWeaponPrefabFinished;		break;
			case	AnimalModel.Region.BackBlow:	func	= loadBackBlowWeaponPrefabFinished;		break;
			case	AnimalModel.Region.RightShoot:	func	= loadRightShootWeaponPrefabFinished;	break;
			case	AnimalModel.Region.LeftShoot:	func	= loadLeftShootWeaponPrefabFinished;	break;
			case	AnimalModel.Region.BackShoot:	func	= loadBackShootWeaponPrefabFinished;	break;
			}

			GameSystem.Instance.AssetBundleManager.LoadWeaponPrefab( fname, func );
		}
	}

	/// <summary>
	/// 武器プレファブの読み込みが終了した時
	/// </summary>
	private	void	weaponPrefabFinished( Object mainAsset, AnimalModel.Region region )
	{
		// Unity's overloaded null check also catches a drawer destroyed while the load was
		// pending.
		if ( this != null && mainAsset != null )
		{
			var	model	= Instantiate( mainAsset ) as GameObject;
			if ( model != null )
			{
				this.model	= model;

				// Target name is the region name plus "Target"; e.g. RightSlash looks for a direct
				// child of the display named "RightSlashTarget".
				var	name		= region.ToString() + "Target";
				var	target		= display != null ? display.transform.Find( name ) : null;
				// Without a display or a matching target, the model keeps its instantiated
				// transform.
				if ( target != null )
				{
					model.transform.parent			= target;
					model.transform.position		= target.position;
					model.transform.eulerAngles		= target.eulerAngles;
				}

				UnityUtility.SetLayer( model, layer );

				// The viewport is reinitialized with the layer and aimed at the latest loaded
				// model.
				ModelViewport.Initialize( null, layer );
				ModelViewport.CurrentTarget		= model.transform;

				if ( loadedDelegate != null )
				{
					loadedDelegate( this );
				}

			}
		}
	}

	/// <summary>
	/// One wrapper per region, each fixing the region for its load callback.
	/// </summary>
	private	void	loadRightHandWeaponPrefabFinished( Object mainAsset )	{ weaponPrefabFinished( mainAsset, AnimalModel.Region.RightHand );	}
	private	void	loadLeftHandWeaponPrefabFinished( Object mainAsset )	{ weaponPrefabFinished( mainAsset, AnimalModel.Region.LeftHand );	}

	private	void	loadRightSlashWeaponPrefabFinished( Object mainAsset )	{ weaponPrefabFinished( mainAsset, AnimalModel.Region.RightSlash );	}
	private	void	loadLeftSlashWeaponPrefabFinished( Object mainAsset )	{ weaponPrefabFinished( mainAsset, AnimalModel.Region.LeftSlash );	}
	private	void	loadBackSlashWeaponPrefabFinished( Object mainAsset )	{ weaponPrefabFinished( mainAsset, AnimalModel.Region.BackSlash );	}
	private	void	loadRightBlowWeaponPrefabFinished( Object mainAsset )	{ weaponPrefabFinished( mainAsset, AnimalModel.Region.RightBlow );	}
	private	void	loadLeftBlowWeaponPrefabFinished( Object mainAsset )	{ weaponPrefabFinished( mainAsset, AnimalModel.Region.LeftBlow );	}
	private	void	loadBackBlowWeaponPrefabFinished( Object mainAsset )	{ weaponPrefabFinished( mainAsset, AnimalModel.Region.BackBlow );	}
	private	void	loadRightShootWeaponPrefabFinished( Object mainAsset )	{ weaponPrefabFinished( mainAsset, AnimalModel.Region.RightShoot );	}
	private	void	loadLeftShootWeaponPrefabFinished( Object mainAsset )	{ weaponPrefabFinished( mainAsset, AnimalModel.Region.LeftShoot );	}
	private	void	loadBackShootWeaponPrefabFinished( Object mainAsset )	{ weaponPrefabFinished( mainAsset, AnimalModel.Region.BackShoot );	}

	//==================================================================
	// デリゲート
	//==================================================================
	public delegate	void LoadedDelegate( WeaponModelDrawer modelDrawer );
}
