/*
 * Fills a character-slot information view from a single SlotPC. It covers generation, name, sex,
 * age, job, personality and three parameter values, followed by the costume, accessory and enchant
 * item rows. Every label is optional and is skipped when unassigned. Inspector format strings go
 * through SystemTextLabel.ParseFormat before string.Format inserts the value. Initialize stores
 * the slot, and the three Reflesh methods reuse it, so they can be called again later to redraw
 * only the item rows.
 */
using UnityEngine;

/// <summary>
/// キャラクタースロットの情報を表示
/// </summary>
public class CharacterSlotInfoDrawer : MonoBehaviour
{
	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( SaveInfo.SlotPC slotPC )
	{
		// Kept for later calls to the Reflesh methods.
		this.slotPC	= slotPC;
		
		
		// Generation
		if( GenerationLabel != null )
		{
			GenerationLabel.text	= slotPC.GenerationText;
		}
		
		
		// 名前
		if( FullNameLabel != null )
		{
			FullNameLabel.text	= slotPC.FullName;
		}
	
		
		// 性別
		if( SexLabel != null )
		{
			string	sex;
			// Any character that is not male is shown as female.
			if( slotPC.Prof.IsMale == false )
			{
				sex	= SystemTextExt.GetText( SystemText.Female );
			}else
			{
				sex	= SystemTextExt.GetText( SystemText.Male );
			}
			
			SexLabel.text	= string.Format( parseFormat( SexFormat ), sex );
		}
	
		
		// 年齢
		if( AgeDetailsLabel != null )
		{
			// The age and its level text are combined first, and the result is then wrapped in the
			// inspector's prefix format.
			string	age	= string.Format( SystemTextExt.GetText( SystemText.AgeDetailsFormat ), slotPC.Prof.Age, slotPC.Prof.AgeLevelText );
			AgeDetailsLabel.text	= string.Format( parseFormat( AgePrefixFormat ), age );
		}
		
		
		// 職業
		if( JobLabel != null )
		{
			string	job	= slotPC.Job.GetIndexLabel( slotPC.Sex, true );
			// An empty or null job label is shown as the "none" text instead of a blank.
			if( string.IsNullOrEmpty( job ) == true )
			{
				job	= SystemTextExt.GetText( SystemText.None );
			}
			
			JobLabel.text	= string.Format( parseFormat( JobFormat ), job );
		}
		
		
		// 性格
		if( PersonalityLabel != null )
		{
			string	personality	= SystemTextExt.GetText( SystemText.None );
			if( slotPC.Personality != null )
			{
				personality	= slotPC.Personality.ToString;
			}
			
			PersonalityLabel.text	= string.Format( parseFormat( PersonalityFormat ), personality );
		}
		
		
		
		// 瞬発力
		if( AgilityLabel != null )
		{
			// Shows the parameter's Now value, and the same is done for Strength and Spirit below.
			AgilityLabel.text	= string.Format( parseFormat( AgilityFormat ), slotPC.GetParam( AnimalData.ParamCode.Agility ).Now );
		}
		
		
		// 持久力
		if( StrengthLabel != null )
		{
			StrengthLabel.text	= string.Format( parseFormat( StrengthFormat ), slotPC.GetParam( AnimalData.ParamCode.Strength ).Now );
		}
		
		
		// 沸点
		if( SpiritLabel != null )
		{
			SpiritLabel.text	= string.Format( parseFormat( SpiritFormat ), slotPC.GetParam( AnimalData.ParamCode.Spirit ).Now );
		}
		
		
		// 制服
		RefleshCostumeInfo();
		
		
		// アクセサリ
		RefleshAccessoryInfo();
		
		
		// エンチャント
		RefleshEnchantInfo();
	}
	
	
	/// <summary>
	/// 服表示の更新
	/// </summary>
	public void RefleshCostumeInfo()
	{
		if( CostumeInfo != null )
		{
			// With no slot or an item id of 0, the row is drawn for ItemData.None and its name is
			// replaced by the "no equipment" text.
			uint	costumeId	= slotPC == null ? 0 : slotPC.CostumeItemId;
			ItemData	data	= costumeId == 0 ? ItemData.None : new ItemData( costumeId, 1 );
			CostumeInfo.Initialize( data );
			
			
			if( data.IsExist == false && CostumeInfo.NameLabel != null )
			{
				CostumeInfo.NameLabel.text	= SystemTextExt.GetText( SystemText.EquipNone );
			}
		}
		
	}
	
	
	/// <summary>
	/// アクセサリ更新
	/// </summary>
	public void RefleshAccessoryInfo()
	{
		for( int i=0; i<AccessoryInfos.Length; i++ )
		{
			ItemInfoDrawer	info	= AccessoryInfos[ i ];
			if( info != null )
			{
				// The array index is mapped to an accessory type through ParseOffset; the array is
				// sized to the number of AccessoryType values.
				uint	itemId	= slotPC == null ? 0 : slotPC.GetCurrentAccessory( AccessoryTypeExt.ParseOffset( i ) );
				ItemData	data	= itemId == 0 ? ItemData.None : new ItemData( itemId, 1 );
				info.Initialize( data );
				
				if( data.IsExist == false && info.NameLabel != null )
				{
					info.NameLabel.text	= SystemTextExt.GetText( SystemText.EquipNone );
				}
			}
		}
	}
	
	
	/// <summary>
	/// エンチャント棚
	/// </summary>
	public void RefleshEnchantInfo()
	{
		for( int i=0; i<EnchantInfos.Length; i++ )
		{
			ItemInfoDrawer	info	= EnchantInfos[ i ];
			if( info != null )
			{
				// Drawers at or beyond the slot's enchant limit are hidden. For example, a limit
				// of 3 with five drawers shows indexes 0 to 2 and hides 3 and 4.
				if( i < slotPC.LimitEquipEnchant )
				{
					info.gameObject.SetActive( true );
					
					ItemData	data	= slotPC.GetEquipEnchant( i );
					info.Initialize( data );
					
					if( data.IsExist == false && info.EnchantNameLabel != null )
					{
						info.EnchantNameLabel.text	= SystemTextExt.GetText( SystemText.EquipNone );
					}
				}else
				{
					info.gameObject.SetActive( false );
				}
			}
		}
	}
	
	
	private static string	parseFormat( string systemText )
	{
		return	SystemTextLabel.ParseFormat( systemText );
	}
	
	
	public UILabel				GenerationLabel;			//!< 世代
	public UILabel				FullNameLabel;				//!< 名前
	
	public UILabel				SexLabel;					//!< 性別
	public string				SexFormat;					//!< テキストフォーマット
	
	public UILabel				AgeDetailsLabel;			//!< 年齢詳細
	public string				AgePrefixFormat;			//!< テキストフォーマット
	
	public UILabel				JobLabel;					//!< 職業
	public string				JobFormat;					//!< テキストフォーマット
	
	public UILabel				PersonalityLabel;			//!< 性格
	public string				PersonalityFormat;			//!< テキストフォーマット
	
	public UILabel				AgilityLabel;				//!< 瞬発力
	public string				AgilityFormat;				//!< テキストフォーマット
	
	public UILabel				StrengthLabel;				//!< 持久力
	public string				StrengthFormat;				//!< テキストフォーマット
	
	public UILabel				SpiritLabel;				//!< 沸点
	public string				SpiritFormat;				//!< テキストフォーマット
	
	private SaveInfo.SlotPC		slotPC	= null;				//!< 対象キャラ
	
	public ItemInfoDrawer		CostumeInfo;				//!< 制服
	
	public ItemInfoDrawer[]		AccessoryInfos	= new ItemInfoDrawer[ EnumUtility.Length<AccessoryType>() ];		//!< アクセサリ
	
	/// <summary>
	/// Five drawers by default; only as many as LimitEquipEnchant are ever shown.
	/// </summary>
	public ItemInfoDrawer[]		EnchantInfos	= new ItemInfoDrawer[ 5 ];				//!< エンチャント
}
