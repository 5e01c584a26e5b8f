/*
 * Disables the attached UIButton when clicked, so it stays unusable until something re-enables it.
 */
using UnityEngine;

public class ButtonDisableAfterClick : AbstractWidget
{
	public void OnClick()
	{
		var widget = gameObject.GetComponent<UIButton>();
		if (widget != null)
		{
			widget.isEnabled = false;
		}
	}
}
