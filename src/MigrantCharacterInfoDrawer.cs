/*
 * Fills the labels of one migrant character's view: name, sex, age, job, personality, three stats
 * and code. Each label is wrapped in its inspector-set format string after parseFormat converts
 * it, and any unassigned label is skipped. The costume, accessory and enchant slots are filled by
 * public Reflesh methods that read the stored character. They can be called again after the
 * equipment changes, without redoing Initialize.
 */
using UnityEngine;

/// <summary>
/// 移住者キャラクター1人分の情報表示
/// </summary>
public class MigrantCharacterInfoDrawer : MonoBehaviour
{
	public UILabel FullNameLabel;		// フルネーム
	public UILabel SexLabel;			// 性別
	public string SexFormat;
	public UILabel AgeLabel;			// 年齢
	public string AgePrefixFormat;
	public UILabel JobLabel;			// 職業
	public string JobFormat;
	public UILabel PersonalityLabel;	// 性格
	public string PersonalityFormat;
	public UILabel AgilityLabel;		// 機敏
	public string AgilityFormat;
	public UILabel StrengthLabel;		// 体力
	public string StrengthFormat;
	public UILabel SpiritLabel;			// 精神
	public string SpiritFormat;
	public UILabel CodeLabel;			// コード
	/// <summary>
	/// Set by Initialize and read by the three Reflesh methods, so Initialize must run before any
	/// of them is called on its own.
	/// </summary>
	MigrantData.MigrantCharacter		character;			// キャラクター情報

	public ItemInfoDrawer	CostumeInfo;		// 衣装情報
	/// <summary>
	/// One drawer for each AccessoryType value; AccessoryTypeExt.ParseOffset turns index i back
	/// into the type.
	/// </summary>
	public ItemInfoDrawer[]	AccessoryInfos = new ItemInfoDrawer[EnumUtility.Length<AccessoryType>()];	// アクセサリ情報
	public ItemInfoDrawer[]	EnchantInfos = new ItemInfoDrawer[5];		// 装備に付いている魔力情報

	public void Initialize(MigrantData.MigrantCharacter mc)
	{
		this.character = mc;

		// フルネーム
		if(FullNameLabel != null)
		{
			FullNameLabel.text = mc.FullName;
		}
		// 性別
		if(SexLabel != null)
		{
			string strSex = mc.IsMale ? SystemTextExt.GetText(SystemText.AdultMale) : SystemTextExt.GetText(SystemText.AdultFemale);
			SexLabel.text = string.Format(parseFormat(this.SexFormat), strSex);
		}
		// 年齢
		if(AgeLabel != null)
		{
			// Formats in two steps: AgeDetailsFormat joins the age number with its age-level text,
			// and that result fills the prefix format.
			string strAge = string.Format(SystemTextExt.GetText(SystemText.AgeDetailsFormat), mc.Age, mc.AgeLevelText);
			AgeLabel.text = string.Format(parseFormat(this.AgePrefixFormat), strAge);
		}
		// 職業
		if(JobLabel != null)
		{
			string strJob = mc.Job().GetIndexLabel(mc.Sex);
			if(string.IsNullOrEmpty(strJob))
			{
				strJob = SystemTextExt.GetText(SystemText.None);
			}
			JobLabel.text = string.Format(parseFormat(this.JobFormat), strJob);
		}
		// 性格
		if(PersonalityLabel != null)
		{
			// A null personality and empty text both fall back to the None text.
			string strPersonality = (mc.Personality == null) ? null : mc.Personality.ToString;
			if(string.IsNullOrEmpty(strPersonality))
			{
				strPersonality = SystemTextExt.GetText(SystemText.None);
			}
			PersonalityLabel.text = string.Format(parseFormat(this.PersonalityFormat), strPersonality);
		}
		// ある程度コンパクトにしたいので、貴族ステータスのうち個性や体格は割愛しました
		// 機敏
		if(AgilityLabel != null)
		{
			AgilityLabel.text = string.Format(parseFormat(this.AgilityFormat), mc.GetParam(AnimalData.ParamCode.Agility));
		}
		// 体力
		if(StrengthLabel != null)
		{
			StrengthLabel.text = string.Format(parseFormat(this.StrengthFormat), mc.GetParam(AnimalData.ParamCode.Strength));
		}
		// 精神
		if(SpiritLabel != null)
		{
			SpiritLabel.text = string.Format(parseFormat(this.SpiritFormat), mc.GetParam(AnimalData.ParamCode.Spirit));
		}
		// コード
		if(CodeLabel != null)
		{
			CodeLabel.text = mc.Code;
		}

		// 服、アクセ、魔力は専用関数で初期化。こうすればあとで情報を入れ替えた場合もこの関数で表示更新できる
		this.RefleshCostumeInfo();
		this.RefleshAccessoryInfo();
		this.RefleshEnchantInfo();
	}

	/// <summary>
	/// 衣装情報を初期化・更新する
	/// </summary>
    public void RefleshCostumeInfo()
    {
        if(this.CostumeInfo != null)
        {
            // A null character is treated like id 0, which means no costume.
            uint id = this.character == null ? 0 : this.character.CostumeItemId;
			// Id 0 maps to ItemData.None instead of an item built with quantity 1.
			ItemData itemData = (id == 0) ? ItemData.None : new ItemData(id, 1);
            this.CostumeInfo.Initialize(itemData);

            // The drawer is initialized with the empty item first, then its name label is
            // overwritten with the equip-none text.
            if(!itemData.IsExist && this.CostumeInfo.NameLabel != null)
            {
                this.CostumeInfo.NameLabel.text = SystemTextExt.GetText(SystemText.EquipNone);
            }
        }
    }
	/// <summary>
	/// アクセサリ情報を初期化・更新する
	/// </summary>
	public void RefleshAccessoryInfo()
	{
		for(int i=0; i < this.AccessoryInfos.Length; i++)
		{
			var accInfo = this.AccessoryInfos[i];
			if(accInfo != null)
			{
				uint id = this.character == null ? 0 : this.character.GetCurrentAccessory(AccessoryTypeExt.ParseOffset(i));
				ItemData itemData = (id == 0) ? ItemData.None : new ItemData(id, 1);
				accInfo.Initialize(itemData);

				if(!itemData.IsExist && accInfo.NameLabel != null)
				{
					accInfo.NameLabel.text = SystemTextExt.GetText(SystemText.EquipNone);
				}
			}
		}
	}
	/// <summary>
	/// 装備に付いている魔力情報を初期化・更新する
	/// </summary>
	public void RefleshEnchantInfo()
	{
		for(int i=0; i < this.EnchantInfos.Length; i++)
		{
			var enchantInfo = this.EnchantInfos[i];
			if(enchantInfo != null)
			{
				// Only the first LimitEquipEnchant slots are filled; for example, with a limit of
				// 3, slots 3 and 4 are deactivated. This method deactivates slots but never
				// reactivates them.
				if(i < this.character.LimitEquipEnchant)
				{
					ItemData itemData = this.character.GetEquipEnchant(i);
					enchantInfo.Initialize(itemData);
				
					// Enchant slots put the empty text in EnchantNameLabel, not NameLabel.
					if(!itemData.IsExist && enchantInfo.EnchantNameLabel != null)
					{
						enchantInfo.EnchantNameLabel.text = SystemTextExt.GetText(SystemText.EquipNone);
					}
				}
				else{
					enchantInfo.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// ラベルのフォーマット文字列を変換する
	/// </summary>
	static private string parseFormat(string systemText)
	{
		// 改行変換とフォーマット文字の変換をセットで行う
		return SystemTextLabel.ParseFormat(systemText);
	}
}
