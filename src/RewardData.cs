/*
 * Holds one reward entry (article kind, id, count and treasure category) and saves or reloads it
 * through SaveManager. Names and point totals are looked up in Master on every read, not stored,
 * so they follow whatever record the id currently maps to.
 */
using UnityEngine;

[System.Serializable]
public class RewardData {
	private ArticleType		type;
	private uint			id;
	private int				num;
	/// <summary>
	/// Kept as an int; the constructor casts the enum in and TreasureType casts it back out.
	/// </summary>
	private int				treasureType;

	public enum TreasureTypes {
		None,
		Normal,
		Monster,
		Imu,
	}

	public RewardData( ArticleType type, uint id, int num, TreasureTypes treasureType ) {
		this.type			=type;
		this.id				=id;
		this.num			=num;
		this.treasureType	=(int)treasureType;
	}

	public ArticleType Type { get{ return ( type );	} }
	public uint Id			{ get{ return ( id  );	} }
	public int Num {
		get { return num; }
		set { num = value; }
	}
	public TreasureTypes TreasureType { get { return ( TreasureTypes )treasureType;	} }

	public ArticleData Data {
		// Builds a fresh ArticleData on each access, carrying type, id and count but not the
		// treasure category.
		get { return new ArticleData( type, id, num ); }
	}

	public string GetName {
		get {
			// Article types without a case, or ids with no master record, yield null.
			switch ( type ) {
			case ArticleType.Item:
				MasterItem item = Master.GetItemRecord( id );
				return ( item == null )? null : item.Name;
			case ArticleType.Weapon:
				MasterWeapon weapon = Master.GetWeaponRecord( id );
				return ( weapon == null )? null : weapon.Name;
			case ArticleType.Skill:
				MasterSkill skill = Master.GetSkillRecord( id );
				return ( skill == null )? null : skill.Name;
			}

			return ( null );
		}
	}

	// 探索ポイント取得
	public int ExplorePoint {
		get {
			if ( type == ArticleType.Item ) {
				if ( num > 0 ) {
					MasterItem item = Master.GetItemRecord( id );
					if ( item != null && ItemPointType.Explore == item.PointType ) {
						// Only Explore-type items with a positive count score; for example Point 5
						// and num 3 give 15.
						return item.Point * num;
					}
				}
			}

			return 0;
		}
	}

	// イベントポイント取得
	public int EventPoint {
		get {
			if ( type == ArticleType.Item ) {
				if ( num > 0 ) {
					var item = Master.GetItemRecord( id );
					if ( item != null ) {
						// Unlike ExplorePoint, no point-type check applies, so any found item
						// contributes EventPoint times num.
						return item.EventPoint * num;
					}
				}
			}

			return 0;
		}
	}

	//--------------------------------------------------
	// data保存用ファンクション
	//--------------------------------------------------

	public void SaveToStream()
	{
		// Field order and widths here must match LoadFromStream exactly: type as one byte, then id, num
		// and treasureType; changing either side alone misreads every later value in the save.
		SaveManager.Write( (byte)type );
		SaveManager.Write( id );
		SaveManager.Write( num );
		SaveManager.Write( treasureType );
	}

	public static RewardData LoadFromStream()
	{
		// The byte read mirrors the single-byte write of type in SaveToStream.
		ArticleType type		= (ArticleType)SaveManager.ReadByte( false );
		uint id					= SaveManager.ReadUInt();
		int num					= SaveManager.ReadInt();
		TreasureTypes treasureType = ( TreasureTypes )SaveManager.ReadInt();
		return new RewardData( type, id, num, treasureType );
	}	
}
