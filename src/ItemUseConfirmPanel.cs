/*
 * A confirm dialog for one item. Initialize fills the item display through the ItemInfoDrawer on
 * the same object and sets up the buttons, the held-count line, the message and the warning.
 * Pressing use hands the item to the callback at most once and then closes. Close resumes the
 * animals paused with PauseMode.Alert in Initialize.
 */
using UnityEngine;

[RequireComponent(typeof(ItemInfoDrawer))]
public class ItemUseConfirmPanel : AbstractPanel
{
	public delegate void UseDelegate(ItemData item);

	public UIButton UseButton;

	public UIButton CloseButton;

	public UILabel NumLabel;

	public UILabel MessageLabel;

	public UILabel WarningLabel;

	private UseDelegate useDelegate;

	private ItemData item;

	public void Initialize(ItemData item, UseDelegate useDelegate, string warning = null, string useButtonText = null, string backButtonText = null, CloseDelegate closeDelegate = null, string message = null)
	{
		initialize();
		this.useDelegate = useDelegate;
		this.closeDelegate = closeDelegate;
		this.item = item;
		WorldData.PauseAllAnimals(WorldData.PauseMode.Alert);
		ItemInfoDrawer itemInfoDrawer = GetComponent<ItemInfoDrawer>();
		if (itemInfoDrawer != null)
		{
			itemInfoDrawer.Initialize(item);
		}
		if (UseButton != null)
		{
			// A null useButtonText hides the use button entirely; otherwise the button is disabled
			// when the item count is zero or less.
			if (useButtonText != null)
			{
				UILabel componentInChildren = UseButton.GetComponentInChildren<UILabel>();
				if (componentInChildren != null)
				{
					componentInChildren.text = useButtonText;
				}
				UseButton.isEnabled = (item.Count > 0);
			}
			else
			{
				UseButton.gameObject.SetActive(false);
			}
		}
		if (CloseButton != null)
		{
			UILabel componentInChildren = CloseButton.GetComponentInChildren<UILabel>();
			if (componentInChildren != null)
			{
				// When no text is given, the back button uses the Back system text.
				if (backButtonText == null)
				{
					backButtonText = SystemTextExt.GetText(SystemText.Back);
				}
				componentInChildren.text = backButtonText;
			}
		}
		if (NumLabel != null)
		{
			// A positive count shows the held amount in the default color; otherwise a don't-have
			// message with the item name appears in the warning color.
			if (item.Count > 0)
			{
				NumLabel.text = string.Format(SystemTextExt.GetText(SystemText.HaveNumFormat), item.Count);
				NumLabel.color = AbstractRoot.DefaultTextColor;
			}
			else
			{
				NumLabel.text = string.Format(SystemTextExt.GetText(SystemText.DontHaveFormat), item.Name);
				NumLabel.color = AbstractRoot.WarningTextColor;
			}
		}
		if (MessageLabel != null)
		{
			// A null or empty message falls back to the item description.
			if (string.IsNullOrEmpty(message))
			{
				message = item.Description;
			}
			MessageLabel.text = GetKinsokuText(MessageLabel, message);
		}
		if (WarningLabel != null)
		{
			// The warning is wrapped in a color tag closed by [-]: the warning color when there is
			// no use callback, the default color otherwise. The label color is set to white so the
			// tag's color is not tinted.
			string colorHex = (useDelegate == null) ? AbstractRoot.WarningTextColorHex : AbstractRoot.DefaultTextColorHex;
			WarningLabel.text = colorHex + GetKinsokuText(WarningLabel, warning) + "[-]";
			WarningLabel.color = Color.white;
		}
	}

	public void UseButtonClick()
	{
		playSE("se_ok");
		if (useDelegate != null)
		{
			useDelegate(item);
			// Cleared before Close so the callback cannot run twice.
			useDelegate = null;
		}
		Close();
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Alert);
		base.Close();
	}
}
