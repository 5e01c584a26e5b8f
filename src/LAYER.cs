/// <summary>
/// Unity のレイヤー番号
/// </summary>
/// <remarks>
/// Used as raw layer indices for raycast masks (1 &lt;&lt; (int)LAYER.X), so each value must be the
/// index of the layer in the project's layer settings. Water and the default UI layer are Unity's
/// built-in layers 4 and 5; Floor and Point are project layers and are taken to follow the user
/// layers that WorldData.Layer lists (8 to 16).
/// </remarks>
public enum LAYER
{
	Water		= 4,	// 水面
	DefaultUI	= 5,	// UI (built-in)
	Floor		= 17,	// 床
	Point		= 18,	// 地点
}
