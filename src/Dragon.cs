/*
 * Mirrors Beast for dragons: Create loads the base object named by data.BaseName, places it,
 * initializes a Dragon component on it and returns null if loading fails. Each area-state update
 * runs the base Animal handling and then procWalk.
 */
using UnityEngine;

public class Dragon : Animal
{
    /// <summary>
    /// 生成
    /// </summary>
    public static Dragon Create(DragonData data, Vector3 position, InitializedDelegate initializedDelegate = null)
    {
        GameObject self = ResourceLoad.CharacterBase(data.BaseName);
        if (self != null)
        {
            self.transform.position = position;
            Dragon Dragon = self.GetComponent<Dragon>();
            // Reuses a Dragon component already on the object instead of adding a duplicate.
            if (Dragon == null)
                Dragon = self.AddComponent<Dragon>();
            Dragon.Initialize(data, initializedDelegate);
            return Dragon;
        }
        return null;
    }
    /// <summary>
    /// データ
    /// </summary>
    public DragonData DragonData
    {
        get
        {
            return data.GetDragon;
        }
    }

    protected override void procAreaState()
    {
        base.procAreaState();
        procWalk();
    }
}
