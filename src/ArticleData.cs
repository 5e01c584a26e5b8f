/*
 * Identifies one article by type, id and count, and resolves its name, description and icon from
 * the Master records for that type. An id of 0 means no article, so every record getter and text
 * property yields null for it. Weapons and skills always hold a count of 1, while items may carry
 * a quantity that is shown in the name.
 */
using System;
using UnityEngine;

[Serializable]
public struct ArticleData
{
	private uint id; // 商品ID
	private ArticleType type; // 商品の種類
	private int count; // 商品の個数（武器・技の場合は1）
	/// <summary>
	/// Only counts above 1 are clamped, and only for Weapon and Skill; a count of 0 or below is
	/// kept as given, which is how None gets a count of 0.
	/// </summary>
	public ArticleData(ArticleType type, uint id, int count = 1)
	{
		this.id = id;
		this.type = type;
		this.count = count;

		// 武器、技を特殊
		if (this.count > 1)
		{
			if (this.type == ArticleType.Weapon
				|| this.type == ArticleType.Skill)
			{
				this.count = 1;
			}
		}
	}
	public uint Id { get { return this.id; } }
	public ArticleType Type { get { return this.type; } }
	public bool IsItem { get { return (this.IsExist && this.type == ArticleType.Item); } }
	public bool IsWeapon { get { return (this.IsExist && this.type == ArticleType.Weapon); } }
	public bool IsSKill { get { return (this.IsExist && this.type == ArticleType.Skill); } }

	public int Count { get { return this.count; } }
	/// <summary>
	/// These return null unless the id is nonzero and the type matches, so a Weapon article's Item
	/// is null even though the id is set.
	/// </summary>
	public MasterItem Item { get { return (this.IsItem ? Master.GetItemRecord(this.id) : null); } }
	public MasterWeapon Weapon { get { return (this.IsWeapon ? Master.GetWeaponRecord(this.id) : null); } }
	public MasterSkill Skill { get { return (this.IsSKill ? Master.GetSkillRecord(this.id) : null); } }

	// 商品の名称を取得
	public string Name
	{
		get
		{
			string result = null;
			switch (this.type)
			{
			case ArticleType.Item:
				{
					MasterItem record = this.Item;
					if (record != null)
					{
						result = record.Name;
						if (this.count > 1)
						{
							// For example, an item with count 3 gets "×3" appended to its record
							// name, while a count of 1 leaves the name bare.
							result = result + string.Format("×{0}",this.count);
						}
					}
					break;
				}
			case ArticleType.Weapon:
				{
					MasterWeapon record = this.Weapon;
					if (record != null)
					{
						result = record.Name;
					}
					break;
				}
			case ArticleType.Skill:
				{
					MasterSkill record = this.Skill;
					if (record != null)
					{
						result = record.Name;
					}
					break;
				}
			}
			return result;
		}
	}

	// 商品の説明文を取得
	public string Description
	{
		get
		{
			switch (this.type)
			{
			case ArticleType.Item:
				{
					MasterItem record = this.Item;
					if (record != null) return record.Description;
					break;
				}
			case ArticleType.Weapon:
				{
					MasterWeapon record = this.Weapon;
					if (record != null) return record.Description;
					break;
				}
			case ArticleType.Skill:
				{
					MasterSkill record = this.Skill;
					if (record != null) return record.Description;
					break;
				}
			}
			return null;
		}
	}

	// 商品のアイコン画像名を取得
	public string IconName
	{
		get
		{
			switch (this.type)
			{
			case ArticleType.Item:
				{
					MasterItem record = this.Item;
					// Items take their icon from PictureName, while weapons and skills use
					// IconName.
					if (record != null) return record.PictureName;
					break;
				}
			case ArticleType.Weapon:
				{
					MasterWeapon record = this.Weapon;
					if (record != null) return record.IconName;
					break;
				}
			case ArticleType.Skill:
				{
					MasterSkill record = this.Skill;
					if (record != null) return record.IconName;
					break;
				}
			}
			return null;
		}
	}

	// none
	public static ArticleData None { get { return new ArticleData(ArticleType.Item, 0, 0); } }

	/// <summary>
	/// None relies on this check: its id of 0 makes it absent whatever its type says.
	/// </summary>
	public bool IsExist { get { return (this.id != 0); } }
}
