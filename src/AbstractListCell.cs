/*
 * Plays the node sound effect on click; subclasses may override it.
 */
using UnityEngine;

public abstract class AbstractListCell : AbstractWidget
{
	public virtual void OnClick()
	{
		playSE("se_node");
	}
}
