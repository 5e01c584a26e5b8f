// Stand-in for Unity UI: Text (plain; only gives the UnityEngine.UI namespace that MasterWeapon.cs names).
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
	}
}
