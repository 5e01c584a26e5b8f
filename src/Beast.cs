/*
 * Creates a Beast on a character base object loaded by data.BaseName and exposes its beast data;
 * each area-state update runs the base Animal handling before procWalk.
 */
using UnityEngine;

public class Beast : Animal
{
    /// <summary>
    /// 生成
    /// </summary>
    public static Beast Create(BeastData data, Vector3 position, InitializedDelegate initializedDelegate = null)
    {
        GameObject self = ResourceLoad.CharacterBase(data.BaseName);
        if (self != null)
        {
            self.transform.position = position;
            Beast beast = self.GetComponent<Beast>();
            // Reuses a Beast component already on the loaded object and adds one only when none is
            // found, so no second Beast is added.
            if (beast == null)
                beast = self.AddComponent<Beast>();
            beast.Initialize(data, initializedDelegate);
            return beast;
        }
        return null;
    }
    /// <summary>
    /// データ
    /// </summary>
    public BeastData BeastData { get { return data.GetBeast; } }
    protected override void procAreaState()
    {
        base.procAreaState();
        procWalk();
    }
}
