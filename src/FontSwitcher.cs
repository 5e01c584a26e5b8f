/*
 * On start, gives the attached UILabel the current language's bitmap font of the chosen type from
 * the root's AtlasManager.
 */
using UnityEngine;

public class FontSwitcher : MonoBehaviour
{
	public FontType Font;

	void Start()
	{
		AbstractRoot root = AbstractRoot.Find();

		if (root != null && root.AtlasManager != null)
		{
			var label = GetComponent<UILabel>();
			if (label != null)
			{
				label.bitmapFont = root.AtlasManager.GetFont(Font);
			}
		}
	}
}
