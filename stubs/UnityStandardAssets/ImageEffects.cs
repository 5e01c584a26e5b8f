// Stand-in for Unity Standard Assets image effects (plain components, no post-processing).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class VignetteAndChromaticAberration : MonoBehaviour
	{
	}
}
