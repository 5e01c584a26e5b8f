/*
 * Draws random first and family names from text resources named with the language footer, loading
 * each list on first use and caching it in a static field. Family and Name pick entries through
 * rndName and retry while WorldData reports the name as taken, then give up after a fixed number
 * of attempts and return the last draw even if it is in use.
 */
using System;
using System.Collections.Generic;


public static class NameData
{

    static List<string> listNameMale = null;
    static List<string> listNameFemale = null;
    static List<string> listNameFamily = null;

    /// <summary>
    /// Returns a non-null list in every case and skips null or empty lines, so a missing resource
    /// yields an empty list that is cached and never reloaded.
    /// </summary>
    static List<string> loader(string fname)
    {
        List<string> buff = new List<string>();

        string[] names = ResourceLoad.Textlines(fname);
        if (names != null && names.Length > 0)
        {
            foreach (string t in names)
            {
                if (string.IsNullOrEmpty(t))
                {
                    continue;
                }
                buff.Add(t);
            }
        }
        return buff;
    }

    public static string Family
    {
        get
        {
            if (listNameFamily == null)
            {
                // The resource name carries the language footer read at first use, and later calls
                // reuse the cached list.
                listNameFamily = loader("NameFamily" + LanguageSettings.ResourceFooter);
            }
            // Allows up to 16 draws; when every draw is already taken, the 16th one is returned
            // anyway.
            int coly = 16;
            string text;
            while ((text = rndName(listNameFamily)) != null)
            {
                if (!WorldData.IsAlreadyUsedFamilyName(text))
                {
                    break;
                }
                if (--coly <= 0)
                {
                    break;
                }
            }
            return text;
        }
    }

    public static string Name(ProfileData.SexCode sex)
    {
        List<string> list = null;

        switch (sex)
        {
            case ProfileData.SexCode.Female:
                if (listNameFemale == null)
                {
                    listNameFemale = loader("NameFemale" + LanguageSettings.ResourceFooter);
                }
                list = listNameFemale;
                break;
            case ProfileData.SexCode.Male:
                if (listNameMale == null)
                {
                    listNameMale = loader("NameMale" + LanguageSettings.ResourceFooter);
                }
                list = listNameMale;
                break;
            default:
                // Sexes other than Female and Male get no name.
                return null;
        }
        // Uses the same retry scheme as Family, but with up to 32 draws.
        int coly = 32;
        string text;
        while ((text = rndName(list)) != null)
        {
            if (!WorldData.IsAlreadyUsedFirstName(text))
            {
                break;
            }
            if (--coly <= 0)
            {
                break;
            }
        }
        return text;

    }

    static string rndName(List<string> list)
    {
        // A null or empty list gives null, which ends the callers' retry loops at once.
        if (list != null && list.Count > 0)
        {
            return list[UnityUtility.RangeRandom(0, list.Count)];
        }
        return null;
    }
}
