/*
 * Refers to a character by numeric id and keeps a non-serialized cached reference, so only the id
 * is written or serialized. Data re-resolves the reference when it is missing or points at another
 * id, trying humans first and then an animal's human. When neither is found it sets the id to 0,
 * so later calls return null without searching.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ManID
{
	private uint		who;
	[NonSerialized] private HumanData		ptr;

	//-----------------------------------
	public ManID(HumanData man)
	{	ptr = man;
		who = man.ManId;
	}

	//-----------------------------------
	public ManID(uint who)
	{	ptr = null;
		this.who = who;
	}

	//-----------------------------------
	public uint Who
	{	get	{ return who; }
	}

	//-----------------------------------
	public HumanData Data
	{	get
		{
			if(who != 0)
			{	if (ptr == null || (ptr != null && ptr.ManId != who))
				{	if ((ptr = WorldData.FindHuman(who)) == null)
					{	AnimalData animal = WorldData.FindAnimal(who);
						if (animal != null)
						{	ptr = animal.GetHuman;
						}
						if(ptr == null)
						{	who = 0;
						}
					}
				}
				return ptr;
			}
			return null;
		}
	}

	//-----------------------------------
	public void SaveToStream()
	{	SaveManager.Write(who);
	}

	//-----------------------------------
	public static ManID LoadFromStream()
	{	uint who = SaveManager.ReadUInt();
		ManID ret = new ManID(who);
		return ret;
	}
}
