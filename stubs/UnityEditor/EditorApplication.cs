// Stand-in for the Unity editor API: only gives the UnityEditor namespace, so the unused `using UnityEditor;` lines compile.
namespace UnityEditor
{
	public static class EditorApplication
	{
	}
}
