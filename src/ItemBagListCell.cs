/*
 * Bag list cell that marks itself when it holds the current hand item, by showing a cursor object
 * or, if none is assigned, by tinting the button red instead of white.
 */
using UnityEngine;
using System.Linq.Expressions;

public class ItemBagListCell : ItemListCell
{
	[UnityEngine.SerializeField]
	public GameObject haveCursor;

	public override void Initialize(ItemListPanel parentPanel, ItemData item)
	{
		base.Initialize(parentPanel, item);
		this.Reflesh();
	}

	public void Reflesh()
	{
		var handItem = this.playerData.HandItem;

		if (this.haveCursor != null)
		{
			this.haveCursor.SetActive(handItem.IsExist && handItem.Id == Item.Id);
		}
		else
		{
			Color color = ((handItem.IsExist && handItem.Id == Item.Id)) ? Color.red : Color.white;
			NGUIUtility.UIButtonChangeColor(this.gameObject,color);
		}
	}
}
