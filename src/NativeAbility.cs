/*
 * Stores two inherited talent codes as bytes, one from each parent. A talent counts only when both
 * codes match and are below Limit, and each Is property tests that for one talent. RandomTalent
 * and GetFortuneString pick one of the two codes at random for text. The pair is saved as a
 * "mama,papa" string or as two bytes, mother first.
 */
using UnityEngine;
using System;

/// <summary>
/// ネイティヴの特性として付加されているパワーテーブルのインデックスを管理するクラス
/// </summary>
[Serializable]
public class NativeAbility
{
	/// <summary>
	/// キャラクターの特性
	/// </summary>
	public enum Talent
	{
		Agility,        //!< 器用
		Strength,       //!< 力持ち
		Spirit,         //!< 鋼鉄
		Charisma,       //!< 愛嬌
		Lucky,	        //!< 幸運
		Agriculture,    //!< 開拓

		Limit,          //!< 以下ランダム選択
	}

	protected byte mama;				//!< キャラクタの母方特性
	protected byte papa;				//!< キャラクタの父方特性

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="rndNG">ランダム時にtalentMama == talentPapaを避けるためのフラグ</param>
	public NativeAbility(bool rndNG = false)
	{
		// Both codes are drawn independently. When rndNG is set and they match below Limit, the
		// mother code moves to the next talent, wrapping at Limit. For example, 5 and 5 become 0
		// and 5, so no talent is active.
		mama = (byte)UnityUtility.RangeRandom(0,(int)Talent.Limit);
		papa = (byte)UnityUtility.RangeRandom(0,(int)Talent.Limit);
		if(rndNG && IsEnable)
		{
			mama = (byte)((mama + 1) % (int)Talent.Limit);
		}
	}

	public NativeAbility(Talent m,Talent p)
	{
		mama = (byte)m;
		papa = (byte)p;
	}

	public NativeAbility(NativeAbility copy)
	{
		mama = copy.mama;
		papa = copy.papa;
	}

#region 文字列対応
	public NativeAbility(string strSave)
	{
		//!< "talentMama,talentPapa"
		var split = strSave.Split(',');
		// Expects the ToSaveString form, plain numbers for mother then father.
		mama = byte.Parse(split[0]);
		papa = byte.Parse(split[1]);
	}
#endregion //!< 文字列対応

	Talent talentMama				//!< 母方特性
	{
		get { return (Talent)mama; }
	}

	Talent talentPapa				//!< 父方特性
	{
		get { return (Talent)papa; }
	}

	public bool		IsAgility		//!< 器用の特性を判定
	{
		get { return talentMama == talentPapa && talentMama == Talent.Agility; }
	}

	public bool		IsStrength		//!< 力持ちの特性を判定
	{
		get { return talentMama == talentPapa && talentMama == Talent.Strength; }
	}

	public bool		IsSpirit		//!< 鋼鉄の特性を判定
	{
		get { return talentMama == talentPapa && talentMama == Talent.Spirit; }
	}

	public bool		IsCharisma		//!< 愛嬌の特性を判定
	{
		get { return talentMama == talentPapa && talentMama == Talent.Charisma; }
	}

	public bool		IsLucky			//!< 幸運の特性を判定
	{
		get { return talentMama == talentPapa && talentMama == Talent.Lucky; }
	}

	public bool		IsAgriculture	//!< 開拓の特性を判定
	{
		get { return talentMama == talentPapa && talentMama == Talent.Agriculture; }
	}

    /// <summary>
    /// Picks the father code when the roll is 500 or more, otherwise the mother code.
    /// </summary>
    public Talent RandomTalent			//!< 運勢占いで選ばれる特性
	{
        get { return UnityUtility.RangeRandom(0,1000) >= 500 ? talentPapa : talentMama; }
    }

	/// <summary>
	/// Limit is excluded, so matching codes of Limit or above do not count.
	/// </summary>
	public bool		IsEnable		//!< 特性の有無
	{
		get { return talentMama == talentPapa && talentMama < Talent.Limit; }
	}

#region 文字列対応
	public string ToSaveString()
	{
		return string.Format("{0:D},{1:D}",(int)mama,(int)papa);
	}
#endregion //!< 文字列対応

	/// <summary>
	/// Returns null when the picked code is not one of the six named talents.
	/// </summary>
	public  string GetFortuneString		//!< 世間体などで使用する適当なランダム特性
	{
		get
		{
			switch(RandomTalent)
			{
				case Talent.Agility:    return SystemTextExt.GetText(SystemText.FortuneAgility);
				case Talent.Strength:   return SystemTextExt.GetText(SystemText.FortuneStrength);
				case Talent.Spirit:     return SystemTextExt.GetText(SystemText.FortuneSpirit);
				case Talent.Charisma:   return SystemTextExt.GetText(SystemText.FortuneCharisma);
				case Talent.Lucky:      return SystemTextExt.GetText(SystemText.FortuneLucky);
				case Talent.Agriculture:return SystemTextExt.GetText(SystemText.FortuneAgriculture);
				
			}
			return null;
		}
	}
	
	/// <summary>
	/// Two bytes, mother then father, the order LoadFromStream reads.
	/// </summary>
	public void		SaveToStream()
	{
		SaveManager.Write(mama);
		SaveManager.Write(papa);
	}

	/// <summary>
	/// Reads in the same order SaveToStream writes: mother, then father.
	/// </summary>
	public static NativeAbility		LoadFromStream()
	{
		var mama = (Talent)SaveManager.ReadByte(false);
		var papa = (Talent)SaveManager.ReadByte(false);

		return new NativeAbility(mama,papa);
	}

}
