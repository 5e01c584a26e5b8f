/*
 * On start, points the attached UISprite at the current language's atlas from the root's
 * AtlasManager and, when ResizeFlag is set, resizes it to that sprite's size in the new atlas.
 */
using UnityEngine;

public class AtlasSwitcher : MonoBehaviour
{
	public AtlasType Atlas;
	public bool		 ResizeFlag;

	// Use this for initialization
	void Start ()
	{
		AbstractRoot root = AbstractRoot.Find();
		
		if (root != null && root.AtlasManager != null)
		{
			var sprite = GetComponent<UISprite>();
			if (sprite != null)
			{
				var atlas = root.AtlasManager.GetAtlas(Atlas);
				sprite.atlas = atlas;

				if (ResizeFlag)
				{
					// The size is looked up in the atlas just assigned, using the sprite's
					// existing name.
					var spriteData = atlas.GetSprite(sprite.spriteName);
					if (spriteData != null)
					{
						sprite.width  = spriteData.width;
						sprite.height = spriteData.height;
					}
				}
			}
		}
	}
}
