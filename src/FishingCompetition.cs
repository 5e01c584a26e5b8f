/*
 * Keeps the fishing contest's top three catches, one per adult, sorted heaviest first, and pays
 * prizes for those places. During the contest, deliveries pass a fish weight to UpdateRank, which
 * replaces a person's entry only with a heavier catch and trims the list back to three. Prize then
 * rewards the ranked places. The ranking is saved as a count followed by each entry.
 */
using System.Collections.Generic;

[System.Serializable]
public class FishingCompetition
{
	[System.NonSerialized]
	private bool changed;
	/// <summary>
	/// Sorted by weight, descending, with at most LimitRank entries and one per person.
	/// </summary>
	private List<FishInfo> rankFish;

	public FishingCompetition()
	{
		changed = true;
		rankFish = new List<FishInfo>();
	}

	/// <summary>
	/// Loading constructor; reads the count and then each FishInfo, as Save writes them.
	/// </summary>
	protected FishingCompetition(bool load)
	{
		rankFish = new List<FishInfo>();
		int num = SaveManager.ReadByte();
		if (num > 0)
		{
			for (int i = 0; i < num; i++)
			{
				rankFish.Add(FishInfo.Load());
			}
		}
		changed = false;
	}

	private int LimitRank
	{
		get
		{
			return 3;
		}
	}

	public bool IsChanged
	{
		get
		{
			return changed;
		}
		set
		{
			changed = value;
		}
	}

	public List<FishInfo> FishRanking
	{
		get
		{
			return rankFish;
		}
	}

	/// <summary>
	/// First entry whose person is the player; null when the player is not ranked.
	/// </summary>
	public FishInfo PlayerInfo
	{
		get
		{
			for (int i = 0; i < rankFish.Count; i++)
			{
				var f = rankFish[i];
				if (f.Human != null && f.Human.IsPlayer)
				{
					return f;
				}
			}
			return null;
		}
	}

	public int RankWeight(int index)
	{
		if (rankFish != null && index >= 0 && index < rankFish.Count)
		{
			return rankFish[index].Weight;
		}
		return 0;
	}

	public HumanData RankHuman(int index)
	{
		if (rankFish != null && index >= 0 && index < rankFish.Count)
		{
			return rankFish[index].Human;
		}
		return null;
	}

	/// <summary>
	/// Only adults count, and only during the contest. A person's existing entry is kept unless the
	/// new size is larger. For example, with 50, 40 and 30 ranked, a newcomer with 45 is added,
	/// sorted to 50, 45, 40, 30, and 30 is dropped.
	/// </summary>
	public bool UpdateRank(HumanData who, int size)
	{
		if (who.IsAdult && WorldData.SaveData.Today.IsFishingCompetition)
		{
			FishInfo f;
			if (rankFish.Count > LimitRank)
			{
				f = rankFish[rankFish.Count - 1];
				if (f.Weight >= size)
				{
					return false;
				}
			}
			if ((f = rankFish.Find((r) => r.IsWho(who))) != null)
			{
				if (f.Weight >= size)
				{
					return false;
				}
				rankFish.RemoveAll((d) => d.IsWho(who));
			}
			changed = true;
			rankFish.Add(new FishInfo(who, size));
			if (rankFish.Count > 1)
			{
				rankFish.Sort((x, y) => y.Weight - x.Weight);
				if (rankFish.Count > LimitRank)
				{
					rankFish.RemoveAt(rankFish.Count - 1);
				}
			}
			return true;
		}
		return false;
	}

	public HumanData GetRanker(int r)
	{
		if (rankFish != null && r >= 0 && r < rankFish.Count)
		{
			return rankFish[r].Human;
		}
		return null;
	}

	/// <summary>
	/// First place also earns the FishMaster title; places with no ranked person are skipped.
	/// </summary>
	public void Prize()
	{
		if (rankFish != null && rankFish.Count > 0)
		{
			HumanData h;
			if ((h = GetRanker(0)) != null)
			{
				h.SetTitles(HumanData.Titles.FishMaster);
				WorldData.Companys.Distribution(h, MasterDistribution.CategoryIDs.FishingChamp, false);
			}
			if ((h = GetRanker(1)) != null)
			{
				WorldData.Companys.Distribution(h, MasterDistribution.CategoryIDs.FishingSecond, false);
			}
			if ((h = GetRanker(2)) != null)
			{
				WorldData.Companys.Distribution(h, MasterDistribution.CategoryIDs.FishingThird, false);
			}
		}
	}

	/// <summary>
	/// A weight of 0 from GetFishWeight means nothing is entered. Otherwise true is returned
	/// whether or not the ranking changed.
	/// </summary>
	public bool FishDelivery(HumanData man, uint fish)
	{
		if (man.IsAdult && WorldData.SaveData.Today.IsFishingCompetition)
		{
			var sz = man.GetFishWeight(fish);
			if (sz != 0)
			{
				UpdateRank(man, sz);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Matches by AnimalId, while UpdateRank matches by ManId.
	/// </summary>
	public FishInfo GetInfo(HumanData man)
	{
		if (man != null)
		{
			for (int i = 0; i < rankFish.Count; i++)
			{
				var fish = rankFish[i];
				if (fish.Human != null && fish.Human.AnimalId == man.AnimalId)
				{
					return fish;
				}
			}
		}
		return null;
	}

	public void Save()
	{
		if (rankFish != null && rankFish.Count > 0)
		{
			SaveManager.Write((byte)rankFish.Count);
			foreach (var fish in rankFish)
			{
				fish.Save();
			}
		}
		else
		{
			SaveManager.Write((byte)0);
		}
	}

	public static FishingCompetition Load()
	{
		return new FishingCompetition(true);
	}

	[System.Serializable]
	public class FishInfo
	{
		private ManID who;
		private int weight;

		public FishInfo(HumanData man, int size)
		{
			who = new ManID(man);
			weight = size;
		}

		/// <summary>
		/// An id of 0 marks an empty entry with no weight stored; who then stays null and weight 0.
		/// </summary>
		protected FishInfo(bool load)
		{
			var h = SaveManager.ReadUInt();
			if (h != 0)
			{
				who = new ManID(h);
				weight = SaveManager.ReadInt();
			}
		}

		public string Name
		{
			get
			{
				return who.Data.FullName;
			}
		}

		public HumanData Human
		{
			get
			{
				return (who == null) ? null : who.Data;
			}
		}

		public int Weight
		{
			get
			{
				return weight;
			}
		}

		public bool IsWho(HumanData man)
		{
			if (man != null && who != null && who.Data != null && man.ManId == who.Data.ManId)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Writes the id and weight, or a lone 0 for an entry without a person, which the loading
		/// constructor reads back as empty.
		/// </summary>
		public void Save()
		{
			if (who != null && who.Who != 0)
			{
				SaveManager.Write(who.Who);

				SaveManager.Write(weight);
			}
			else
			{
				SaveManager.Write((uint)0);
			}
		}

		public static FishInfo Load()
		{
			return new FishInfo(true);
		}
	}
}
