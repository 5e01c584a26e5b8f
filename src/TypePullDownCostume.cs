using UnityEngine;

/// <summary>
/// Menu filter options; All (0) shows every costume kind.
/// </summary>
public enum TypePullDownCostume
{
    // 全て(コスチューム)
    All = 0,
    // コスチューム
    Costume,
    // 頭装備
    Head,
    // 顔装備
    Face,
    // 全身装備
    Back,
    // 上半身装備
    Hip,
}
