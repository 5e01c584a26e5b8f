/*
 * Shows one dungeon boost of the player's party. Initialize finds the party and the player's
 * member by PlayerId, then Reflesh draws the boost item icon through an ItemInfoDrawer and a count
 * label. Type selects the boost, and IsActive reads the matching flag from the party's
 * DungeonData.
 */
using UnityEngine;

public class DungeonBoostDrawer : MonoBehaviour
{
	public BoostType Type;

	UILabel label;
	PartyManager.PartyData partyData;
	PartyManager.PartyData.PartyMember member;

	/// <summary>
	/// Maps the boost kind to its item type. Treasure has no item and maps to ItemType.None.
	/// </summary>
	private ItemType itemType
	{
		get 
		{
			switch (this.Type)
			{
				case BoostType.StatusBoost: return ItemType.StatusBoost;
				case BoostType.ExpBoost: return ItemType.ExpBoost;
				case BoostType.EnemyAvoid: return ItemType.EnemyAvoid;
				case BoostType.TrapAvoid: return ItemType.TrapAvoid;
				case BoostType.Regenerate: return ItemType.Regenerate;
			}

			return ItemType.None;
		}
	}

	/// <summary>
	/// Dereferences partyData, so IsActive and Reflesh need a successful Initialize first.
	/// </summary>
	private DungeonData dungeonData
	{
		get { return this.partyData.Data; }
	}

	public bool IsInitialize
	{
		// True once a party was found. A failed lookup leaves it false, so a later Initialize call
		// tries again.
		get { return this.partyData != null; }
	}

    public void Initialize()
	{
        if (this.IsInitialize == false)
        {
            this.partyData = WorldData.DungeonPartys.Find(HumanData.PlayerId);
            if (this.partyData != null)
            {
                this.member = this.partyData.FindMember(HumanData.PlayerId);
                
                this.Reflesh();
            }
        }
	}

	public bool IsActive
	{
		get
		{
			switch (this.Type)
			{
				// Treasure always counts as active.
				case BoostType.Treasure:
					return true;
				case BoostType.StatusBoost:
					return this.dungeonData.IsStatusBoost;
				case BoostType.ExpBoost:
					return this.dungeonData.IsExpBoost;
				case BoostType.EnemyAvoid:
					return this.dungeonData.IsEnemyAvoid;
				case BoostType.TrapAvoid:
					return this.dungeonData.IsTrapAvoid;
				case BoostType.Regenerate:
					return this.dungeonData.IsRegenerate;
			}

			return false;
		}
	}

	private void updateIcon()
	{
		ItemInfoDrawer drawer = GetComponent<ItemInfoDrawer>();
		if (drawer != null)
		{
			// For Treasure this asks for the ItemType.None boost item.
			ItemData iD = this.dungeonData.GetBoostItem(this.itemType);
			drawer.Initialize(iD);
		}
	}

	public void Reflesh()
	{
		this.updateIcon();

		// The label is searched for once and then cached.
		if (this.label == null)
		{
			this.label = GetComponentInChildren<UILabel>();
		}

		if (this.label != null)
		{
			string text = null;

			// Only Treasure and the two avoid boosts show a count. Other types leave text null,
			// which clears the label.
			if (Type == BoostType.Treasure || Type == BoostType.TrapAvoid || Type == BoostType.EnemyAvoid)
			{
				int count = 0;
				switch (this.Type)
				{
					// Treasure uses the player member's reward count, and the avoid boosts use the
					// dungeon's remaining uses.
					case BoostType.Treasure: count = member.RewardCount; break;
					case BoostType.EnemyAvoid:
					case BoostType.TrapAvoid: count = this.dungeonData.GetBoostCount(this.itemType); break;
				}
				// A count of -1 shows as the infinity sign; for example 3 shows "3" and -1 shows
				// "∞".
				text = count == -1 ? "∞" : count.ToString();
			}
			
			this.label.text = text;
		}
	}

	public enum BoostType
	{
		Treasure,
		StatusBoost,
		ExpBoost,
		EnemyAvoid,
		TrapAvoid,
		Regenerate,
	}
}
