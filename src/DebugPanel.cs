/*
 * Debug panel type that adds nothing beyond AbstractPanel itself.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class DebugPanel : AbstractPanel
{
	#region override
	public DebugPanel() : base()
	{ }
	#endregion
}
