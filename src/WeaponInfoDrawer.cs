/*
 * Fills a weapon detail view from one WeaponData: icon, name, description, stars, level,
 * experience, power and defense. Every widget reference is optional and skipped when unassigned,
 * and each field falls back to empty text or a hidden object when the weapon does not exist. The
 * icon is loaded asynchronously through the asset bundle manager and applied in
 * loadTextureFinished, after Initialize has already hidden it.
 */
using UnityEngine;

public class WeaponInfoDrawer : MonoBehaviour
{
	//==================================================================
	// 定数
	//==================================================================
	private	const	string	expFormat	= "{0}/{1}";

	//==================================================================
	// 変数(SerializeField)
	//==================================================================
	public	UITexture			Icon;
	public	UILabel				NameLabel;
	public	UILabel				DescriptionLabel;
	public	UILabel				LevelLabel;
	public	UILabel				RarityLabel;
	public	UILabel				ExpLabel;
	public	AbstractGauge		ExpGauge;
	public	UILabel				PowerLabel;
	public	UILabel				DefenseLabel;
	/// <summary>
	/// Objects shown only while a weapon is set and hidden otherwise.
	/// </summary>
	public	GameObject[]		ExistOnlyObjects;

	//==================================================================
	// プロパティ
	//==================================================================
	private	WeaponData	data;
	public	WeaponData	Data			{ get { return data; } }

	//==================================================================
	// 機能(static)
	//==================================================================

	//==================================================================
	// 機能
	//==================================================================
	public	void	Initialize( WeaponData data )
	{
		// Kept so the icon is reloaded only when the icon name changes.
		var	prevData	= this.data;
		this.data	= data;

		foreach ( var i in ExistOnlyObjects )
		{
			if ( i != null )
			{
				i.SetActive( this.data.IsExist );
			}
		}

		//----------------------
		// アイコン
		//----------------------
		if ( Icon != null )
		{
			var	iconName	= this.data.IsExist ? this.data.IconName : null;

			if ( string.IsNullOrEmpty( iconName ) == false )
			{
				var	prevIconName	= prevData.IsExist ? prevData.IconName : null;

				// A different name clears and hides the icon until the load callback supplies the
				// new texture; the same name leaves the current texture in place.
				if ( iconName.Equals( prevIconName ) == false )
				{
					Icon.mainTexture	= null;
					Icon.enabled		= false;
					GameSystem.Instance.AssetBundleManager.LoadWeaponTexture( iconName, loadTextureFinished );
				}
			}
			else
			{
				Icon.mainTexture	= null;
				Icon.enabled		= false;
			}
		}

		//----------------------
		// 名前
		//----------------------
		if ( NameLabel != null )
		{
			if ( this.data.IsExist )
			{
				NameLabel.text	= this.data.Name;
			}
			else
			{
				NameLabel.text	= SystemText.EquipNone.GetText();
			}
		}

		//----------------------
		// 説明文
		//----------------------
		if ( DescriptionLabel != null )
		{
			if ( this.data.IsExist )
			{
				// The description is passed through GetKinsokuText together with the label before
				// it is assigned.
				DescriptionLabel.text	= AbstractWidget.GetKinsokuText( DescriptionLabel, this.data.Description );
			}
			else
			{
				DescriptionLabel.text	= null;
			}
		}

		//----------------------
		// レアリティ
		//----------------------
		if ( RarityLabel != null )
		{
			if ( this.data.IsExist )
			{
				var	rarityText	= string.Empty;
				// One star per rarity point; rarity 3 gives "★★★", rarity 0 an empty string.
				for ( var i = 0; i < this.data.Rarity; i++ )
				{
					rarityText	+= "★";
				}
				RarityLabel.text	= rarityText;
			}
			else
			{
				RarityLabel.text	= null;
			}
		}

		//----------------------
		// レベル
		//----------------------
		if ( LevelLabel != null )
		{
			if ( this.data.IsExist )
			{
				LevelLabel.text		= string.Format( SystemText.WeaponLevelFormat.GetText(), this.data.Level, this.data.LevelMax );
				// Reaching the level cap switches the label to the warning color.
				LevelLabel.color	= this.data.IsLevelMax == false ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor;
			}
			else
			{
				LevelLabel.text	= null;
			}
		}

		//----------------------
		// 経験値
		//----------------------
		if ( ExpLabel != null )
		{
			if ( this.data.IsExist )
			{
				// The total experience of the experience at the last level.
				ExpLabel.text	= string.Format( expFormat, this.data.Exp, this.data.ExpMax );
			}
			else
			{
				ExpLabel.text	= null;
			}
		}
		if ( ExpGauge != null )
		{
			// Hidden when no weapon is set or, further down, when the weapon is at level cap;
			// otherwise the gauge shows ExpNow against ExpNext.
			ExpGauge.gameObject.SetActive( this.data.IsExist );
			if ( this.data.IsExist )
			{
				if ( this.data.IsLevelMax == false )
				{
					ExpGauge.SetValue( this.data.ExpNow, this.data.ExpNext, false );
				}
				else
				{
					ExpGauge.gameObject.SetActive( false );
				}
			}
		}

		//----------------------
		// 攻撃力
		//----------------------
		if ( PowerLabel != null )
		{
			if ( this.data.IsExist )
			{
				PowerLabel.text	= string.Format( SystemText.WeaponPowerFormat.GetText(), this.data.Power.ToString() );
			}
			else
			{
				PowerLabel.text	= null;
			}
		}

		//----------------------
		// 防御力
		//----------------------
		if ( DefenseLabel != null )
		{
			if ( this.data.IsExist )
			{
				DefenseLabel.text	= string.Format( SystemText.WeaponDefenseFormat.GetText(), this.data.Defense.ToString() );
			}
			else
			{
				DefenseLabel.text	= null;
			}
		}
	}

	private	void	loadTextureFinished( Object mainAsset )
	{
		// A null asset leaves the icon hidden, as Initialize left it.
		if ( mainAsset != null )
		{
			var	texture	= mainAsset as Texture;
			Icon.enabled		= true;
			Icon.mainTexture	= texture;
		}
	}
}
