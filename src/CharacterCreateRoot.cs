/*
 * Root that, when Unity calls Start, adds the character creation panel and initializes its
 * CharacterCreatePanel component before returning the panel object.
 */
using UnityEngine;
using UI;
using UI.CharacterCustomize;

public class CharacterCreateRoot : AbstractRoot
{
	private void Start()
	{
		AddCharacterCreatePanel();
	}

	public CharacterCreateRoot() : base()
	{
	}

	public UnityEngine.GameObject AddCharacterCreatePanel()
	{
		UnityEngine.GameObject ret;
		ret = this.AddPanel("CharacterCreatePanel", true);
		if (ret != null)
		{
			CharacterCreatePanel panel=ret.GetComponent<CharacterCreatePanel>();
			if (panel != null)
			{
				panel.Initialize();
				return ret;
			}
		}
		// Null when AddPanel returned nothing or the object has no CharacterCreatePanel component.
		return null;
	}
}
