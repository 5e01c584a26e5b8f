/*
 * Debug panel type built on AbstractPanel, with an empty Initialize.
 */
using Ionic.Zlib;
using UnityEngine;
using NguiLayout;

public class DebugDropItemPanel : AbstractPanel
{
	public void Initialize(CloseDelegate closeDelegate = null)
	{ }

	public DebugDropItemPanel() : base()
	{ }
}
