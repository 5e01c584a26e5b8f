/*
 * Supplies hair model and texture overrides per group and costume target from the "HairOverride"
 * text resource. The first GetData call parses every line into a HairData and indexes it by
 * GroupId, then by CostumeTarget. The table is then kept and never reloaded, even if the resource
 * yielded nothing. Each HairData row stores one byte per hair type, and its name getters pick the
 * byte for the requested type and pass it to MasterCostume with the stored base name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ヘアモデルの上書き情報
/// </summary>
public class HairModelOverride
{
    /// <summary>
    /// Null only before the first GetData call.
    /// </summary>
    private static Dictionary<uint, Dictionary<CostumeTarget, HairData>> hairDataDic;

    /// <summary>
    /// ヘア情報の取得
    /// </summary>
    public static HairData GetData(uint groupId, CostumeTarget target)
    {
        // ヘア情報を設定
        setHairDataDictionary();
        // Yields null when the group has no rows, and the next line yields null when the target
        // has no row in that group.
        Dictionary<CostumeTarget, HairData> dic = hairDataDic == null || !hairDataDic.ContainsKey(groupId) ? null : hairDataDic[groupId];
        return dic == null || !dic.ContainsKey(target) ? null : dic[target];
    }

    private static void setHairDataDictionary()
    {
        if (hairDataDic == null)
        {
            hairDataDic = new Dictionary<uint, Dictionary<CostumeTarget, HairData>>();
            string[] textlines = ResourceLoad.Textlines("HairOverride");
            if (textlines != null && textlines.Length > 0)
            {
                for (int i = 0; i < textlines.Length; i++)
                {
                    string line = textlines[i];
                    // Removing every tab and space lets padded rows parse, but it also strips
                    // spaces inside model and texture names; a line that ends up empty is skipped.
                    line = line.Replace("\t", string.Empty); // タブは消す
                    line = line.Replace(" ", string.Empty); // スペースは消す
                    if (string.IsNullOrEmpty(line))
                        continue;

                    HairData data = new HairData(line);
                    // Rows too short to parse keep Id 0 and are dropped here, as are rows whose Id
                    // reads as 0.
                    if (data.Id > 0)
                    {
                        if (hairDataDic.ContainsKey(data.GroupId))
                        {
                            Dictionary<CostumeTarget, HairData> dic = hairDataDic[data.GroupId];
                            // The first row for a given group and target wins, and later
                            // duplicates are ignored without error.
                            if (!dic.ContainsKey(data.CostumeTarget))
                                dic.Add(data.CostumeTarget, data);
                        }
                        else
                        {
                            Dictionary<CostumeTarget, HairData> dic = new Dictionary<CostumeTarget, HairData>();
                            dic.Add(data.CostumeTarget, data);
                            hairDataDic.Add(data.GroupId, dic);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// ヘア情報
    /// </summary>
    public class HairData
    {
        public uint Id;
        public uint GroupId;
        public HairData(string csv)
        {
            string[] split = csv.Split(new char[] { ',' });
            if (split != null)
            {
                // The array is sized to the number of HairType names, so adding a hair type widens
                // the row that is expected.
                HairStyle = new byte[System.Enum.GetNames(typeof(AppearanceData.HairType)).Length];
                // Five fixed columns (Id, GroupId, CostumeTarget, ModelName, TextureName) come
                // before one column per hair type. With 16 hair types a row needs at least 21
                // columns, and any extra columns are ignored.
                int elementLength = HairStyle.Length + 5;
                if (split.Length >= elementLength)
                {
                    int index = 0;
                    Id = UnityUtility.ParseUInt(split[index]); index++;
                    GroupId = UnityUtility.ParseUInt(split[index]); index++;
                    CostumeTarget = EnumUtility.Parse<CostumeTarget>(split[index]); index++;
                    ModelName = split[index]; index++;
                    TextureName = split[index]; index++;
                    for(int i = 0 ; i < HairStyle.Length ; i++)
                    {
                        // Each hair number is parsed as uint and narrowed to byte.
                        HairStyle[i] = (byte)UnityUtility.ParseUInt(split[index]); index++;
                    }
                }
            }
        }
        /// <summary>
        /// コスチュームタイプ
        /// </summary>
        public CostumeTarget CostumeTarget { get; private set; }
        /// <summary>
        /// モデル名
        /// </summary>
        public string ModelName{ get; private set; }
        /// <summary>
        /// テクスチャ名
        /// </summary>
        public string TextureName { get; private set; }
        /// <summary>
        /// ヘアスタイル
        /// </summary>
        public byte[] HairStyle { get; private set; }

        private byte getHairNo(AppearanceData.HairType hairType)
        {
            // Maps HairStyle01 to HairStyle16 onto indices 0 to 15; any other hair type falls back
            // to index 0.
            switch (hairType)
            {
                case AppearanceData.HairType.HairStyle01:
                    return HairStyle[0];
                case AppearanceData.HairType.HairStyle02:
                    return HairStyle[1];
                case AppearanceData.HairType.HairStyle03:
                    return HairStyle[2];
                case AppearanceData.HairType.HairStyle04:
                    return HairStyle[3];
                case AppearanceData.HairType.HairStyle05:
                    return HairStyle[4];
                case AppearanceData.HairType.HairStyle06:
                    return HairStyle[5];
                case AppearanceData.HairType.HairStyle07:
                    return HairStyle[6];
                case AppearanceData.HairType.HairStyle08:
                    return HairStyle[7];
                case AppearanceData.HairType.HairStyle09:
                    return HairStyle[8];
                case AppearanceData.HairType.HairStyle10:
                    return HairStyle[9];
                case AppearanceData.HairType.HairStyle11:
                    return HairStyle[10];
                case AppearanceData.HairType.HairStyle12:
                    return HairStyle[11];
                case AppearanceData.HairType.HairStyle13:
                    return HairStyle[12];
                case AppearanceData.HairType.HairStyle14:
                    return HairStyle[13];
                case AppearanceData.HairType.HairStyle15:
                    return HairStyle[14];
                case AppearanceData.HairType.HairStyle16:
                    return HairStyle[15];
            }
            return HairStyle[0];
        }
        public string GetHairModelName(AppearanceData.HairType hairType)
        {
            // Combines ModelName with the hair number chosen for hairType through MasterCostume;
            // GetHairTextureName below does the same with TextureName.
            return MasterCostume.GetHairModelName(ModelName, getHairNo(hairType));
        }
        public string GetHairTextureName(AppearanceData.HairType hairType)
        {
            return MasterCostume.GetHairTextureName(TextureName, getHairNo(hairType));
        }
    }
}
