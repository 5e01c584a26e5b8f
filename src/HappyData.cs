/*
 * Looks up a numeric amount for each event kind from the "HappyData" JSON resource. The resource
 * is parsed once, on first use, and cached in a static dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public static class HappyData {
    public enum Type {
        Brushing,						//ブラシ
        MilkingLow,						//搾乳（小）
        MilkingMiss,					//搾乳（ミス）
        MilkingHigh,					//搾乳（大）
        LadaFeed,						//餌やり（ラダ餌）
        BrokenHeart,					//失恋
        DownFriend,						//友情低下
        UpFriend,						//友情上昇
        Marry,							//結婚
        Talk60up,						//会話60%以上
        MatchLose,						//負けた
        DungeonStageClear,				//ダンジョンステージクリア
        DungeonAreaClear,				//ダンジョンエリア完全クリア
        DungeonDead,					//死亡
        BadSmell,                       //酷い臭い
    }

    private static Dictionary<Type, int> dicHappy;

    private static string fileNameHappy {
        get {
            return "HappyData";
        }
    }

    public static int Value(Type hType) {
        if (HappyData.dicHappy == null) {
            Dictionary<string, object> pair = ResourceLoad.Json(fileNameHappy);
            // The dictionary is assigned before parsing, so the resource is read only once, even
            // if some entries fail.
            dicHappy = new Dictionary<Type, int>();
            foreach (KeyValuePair<string, object> item in pair) {
                try {
                    Type type = EnumUtility.Parse<Type>(item.Key);
                    // Each value must be a string holding an integer. A non-string value, or text
                    // that int.Parse rejects, throws inside the try, and that entry is skipped
                    // silently.
                    int value = int.Parse((string)item.Value);
                    HappyData.dicHappy[type] = value;
                } catch {
                }
            }
        }
        // Kinds missing from the resource, including skipped entries, yield 0.
        if (HappyData.dicHappy != null && HappyData.dicHappy.ContainsKey(hType)) {
            return HappyData.dicHappy[hType];
        }
        return 0;
    }
}
