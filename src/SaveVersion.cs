/*
 * Wraps a save data version string and compares it two ways: by exact membership in the known
 * version list, or by the integer left after removing "save". A new instance defaults to the first
 * list entry. IsStreamFormat holds from that entry's number upward.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveVersion
{
    [NonSerialized]
    static readonly string[] currentVersions =
    { "save201703170",  //2017.3.17
      "save201610070",  //2016.10.7
      "save201607200",  //2016.7.20 3周年セーブデータ
      "save201504280"   //2015.4.28 PC公開セーブデータ
    };

    string valVersion;

    public SaveVersion()
    {
        valVersion = currentVersions[0];
    }

    public SaveVersion(string ver)
    {
        valVersion = ver;
    }

    public string Version
    {
        get { return valVersion; }
    }

    public int VersionNumber
    {
        get { return versionToInt(valVersion); }
    }

    //PC版セーブデータのバージョン
    static int versionToInt(string version)
    {
        if (version == null) return 0;

        // For "save201610070" the remainder "201610070" parses to 201610070, so IsStreamFormat is
        // false and IsVersionBefore201610070 is false.
        string val = version.Replace("save", string.Empty);

        return UnityUtility.ParseInt(val);
    }

    public bool IsStreamFormat
    {
        get { return (VersionNumber >= 201703170); }
    }

    public bool IsCurrentVersion
    {
        get
        {
            for (int i = 0; i < currentVersions.Length; i++)
            {
                // Exact, case-sensitive match against every known string.
                if (valVersion.Equals(currentVersions[i])) return true;
            }
            return false;
        }
    }

    public bool IsVersionBefore201610070
    {
        get { return (VersionNumber < 201610070); }
    }
}
