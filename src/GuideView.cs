/*
 * Displays a guide character and its message balloon. Each character is described by one entry of
 * imageSize, giving texture name, base position, size and which side the message goes on.
 * ChangeData picks the entry, sets the character art (atlas sprite for two characters,
 * asynchronously loaded texture for the rest) and writes the message to the left or right label.
 * loadingDoneFlag reports whether the current art has finished loading, and the optional callback
 * is invoked once it is, which GuidePanel uses to refresh its loading overlay.
 */
using UnityEngine;
using System;

public class GuideView : MonoBehaviour {
	[SerializeField]
	private UISprite ImageSprite;
	[SerializeField]
	private UITexture ImageTexture;
	[SerializeField]
	private UILabel LeftMessage;
	[SerializeField]
	private UILabel RightMessage;

	/// <summary>
	/// Set false only while an asynchronous texture load is pending; every other path sets it true.
	/// </summary>
	private bool loadingDoneFlag = false;

	private GameObject currentCharacterImageObject;

	[System.Serializable]
	public class CharacterImageInfo {
		public GuideCharacter Id;
		public string TextureName;
		public Vector3 Position;
		public Vector2 Size;
		public MessagePosition MessagePos;
		public CharacterImageInfo(GuideCharacter id,string name, float x, float y,float w,float h, MessagePosition MessagePos) {
			this.Id = id;
			this.TextureName = name;
			this.Position = new Vector3(x, y, 0.0f);
			this.Size = new Vector2(w, h);
			this.MessagePos = MessagePos;
		}
	}
	[SerializeField]
	private GameObject leftAnchor;
	[SerializeField]
	private GameObject rightAnchor;

	public enum MessagePosition {
		Left, Right
	}

	/// <summary>
	/// Lookup table keyed by GuideCharacter; Position is used as-is only when either anchor is
	/// missing, otherwise getPosition recomputes x.
	/// </summary>
	private CharacterImageInfo[] imageSize = {
		new CharacterImageInfo(GuideCharacter.Miala, "tips_miala",-157.0f,-289.0f,326.0f,558.0f, MessagePosition.Right),
		new CharacterImageInfo(GuideCharacter.Wiala, "tips_wiala",108.0f,-289.0f,424.0f,558.0f, MessagePosition.Left),
		new CharacterImageInfo(GuideCharacter.Shop2, "tips_shop2",-141.0f,-289.0f,358.0f,558.0f, MessagePosition.Right),
		new CharacterImageInfo(GuideCharacter.Shop3, "tips_shop3",133.0f,-289.0f,374.0f,558.0f, MessagePosition.Left),
		new CharacterImageInfo(GuideCharacter.Shop4, "tips_shop4",141.0f,-292.0f,358.0f,552.0f, MessagePosition.Left),
		new CharacterImageInfo(GuideCharacter.Shop5, "tips_shop5",169.0f,-289.0f,302.0f,558.0f, MessagePosition.Left),
		new CharacterImageInfo(GuideCharacter.Shop6, "tips_shop6",36.0f,-288.0f,567.0f,560.0f, MessagePosition.Left),
		new CharacterImageInfo(GuideCharacter.Tailor1, "tips_tailor1",180.0f,-289.0f,280.0f,558.0f, MessagePosition.Left),
		new CharacterImageInfo(GuideCharacter.Tailor2, "tips_tailor2",-181.0f,-287.0f,278.0f,562.0f, MessagePosition.Right),
	};

	/// <summary>
	/// Last character whose art was applied; None means nothing has been shown yet, and a repeat id
	/// skips reloading.
	/// </summary>
	private GuideCharacter gcid = GuideCharacter.None;

	/// <summary>
	/// Returns the same texture names as the imageSize table, or null for characters not listed.
	/// </summary>
	public string CharacterTextureName(GuideCharacter Character) {
		switch(Character) {
			case GuideCharacter.Miala:		return "tips_miala";
			case GuideCharacter.Wiala:		return "tips_wiala";
			case GuideCharacter.Shop2:		return "tips_shop2";
			case GuideCharacter.Shop3:		return "tips_shop3";
			case GuideCharacter.Shop4:		return "tips_shop4";
			case GuideCharacter.Shop5:		return "tips_shop5";
			case GuideCharacter.Shop6:		return "tips_shop6";
			case GuideCharacter.Tailor1:	return "tips_tailor1";
			case GuideCharacter.Tailor2:	return "tips_tailor2";
		}
		return null;
	}

	private CharacterImageInfo currentCii;

	/// <summary>
	/// Re-applies size and position every frame so the character follows anchor movement, for
	/// example after a screen layout change.
	/// </summary>
	void Update() {
		if (currentCii != null) {
				setPosition(currentCii);
		}
	}

	public GameObject GetCharacterObject() {
		return currentCharacterImageObject;
	}
	public void ChangeData(string character,string message, Action act = null) {
		// Converts the record's character string to the enum and forwards to the enum overload.
		GuideCharacter Character = EnumUtility.Parse<GuideCharacter>(character);
		ChangeData(Character,message, act);
	}
	public void ChangeData(GuideCharacter id,string message, Action act = null) {
		// Before any character has been shown, both image objects are hidden so no default art
		// flashes.
		if (gcid == GuideCharacter.None) {
			ImageSprite.gameObject.SetActive(false);
			ImageTexture.gameObject.SetActive(false);
		}
		foreach(CharacterImageInfo cii in imageSize) {
			if (cii.Id == id) {
				currentCii = cii; //for refresh position in update
				setTexture(cii, act);

				setMessage(cii.MessagePos, message);
				return;
			}
		}
		// Ids not in imageSize leave the current art and message untouched but still report
		// loading as done and fire the callback.
		if (act != null) { act(); }
		loadingDoneFlag = true;
	}

	private Vector3 getPosition(CharacterImageInfo cii) {
		Vector3 newPos = cii.Position;

		if (leftAnchor != null && rightAnchor != null) {
			// A right-side message puts the character flush against the left anchor, and vice
			// versa; for Miala (width 326) with a left anchor at x = -300, x becomes -300 + 163 =
			// -137.
			if (cii.MessagePos == MessagePosition.Right) {
				Vector3 anchor_left = leftAnchor.transform.localPosition;
				newPos = new Vector3(anchor_left.x + cii.Size.x / 2, cii.Position.y, cii.Position.z);
			} else {
				newPos = new Vector3(rightAnchor.transform.localPosition.x - cii.Size.x / 2, cii.Position.y, cii.Position.z);				
			}
		}

		return newPos;
	}
	
	private void setPosition(CharacterImageInfo cii) {
		switch(cii.Id) {
		case GuideCharacter.Miala:
		case GuideCharacter.Wiala:
			// Miala and Wiala are drawn with the atlas sprite; the other characters use the
			// texture widget.
			ImageSprite.width = (int)cii.Size.x;
			ImageSprite.height = (int)cii.Size.y;
			ImageSprite.gameObject.transform.localPosition = getPosition(cii);
			break;
		case GuideCharacter.Shop2:
		case GuideCharacter.Shop3:
		case GuideCharacter.Shop4:
		case GuideCharacter.Shop5:
		case GuideCharacter.Shop6:
		case GuideCharacter.Tailor1:
		case GuideCharacter.Tailor2:
			ImageTexture.width = (int)cii.Size.x;
			ImageTexture.height = (int)cii.Size.y;
			ImageTexture.gameObject.transform.localPosition = getPosition(cii);
			break;
		}
	}
	private void setTexture(CharacterImageInfo cii, Action act = null) {
		// Same character as last time: no reload, but the callback still fires so the caller's
		// loading state updates.
		if (gcid == cii.Id) {
			loadingDoneFlag = true;
			if (act != null) { act(); }
			return;
		}
		gcid = cii.Id;
		switch(cii.Id) {
		case GuideCharacter.Miala:
		case GuideCharacter.Wiala:
			//atlasにスプライトが存在するかチェック
			UISpriteData data = ImageSprite.atlas.GetSprite(cii.TextureName);
			// If the atlas lacks the sprite, the previous image objects stay as they were, yet
			// loading is still reported done.
			if (data != null) {
				ImageSprite.spriteName = cii.TextureName;
				setPosition(cii);
				ImageSprite.gameObject.SetActive(true);
				ImageTexture.gameObject.SetActive(false);
				currentCharacterImageObject = ImageSprite.gameObject;
			}
			loadingDoneFlag = true;
			if (act != null) { act(); }
			break;
		case GuideCharacter.Shop2:
		case GuideCharacter.Shop3:
		case GuideCharacter.Shop4:
		case GuideCharacter.Shop5:
		case GuideCharacter.Shop6:
		case GuideCharacter.Tailor1:
		case GuideCharacter.Tailor2:
			loadingDoneFlag = false;
			ImageTexture.mainTexture = null;
			
			// Texture stays invisible at alpha 0 until the load callback assigns the texture and
			// sets alpha to 1.
			ImageTexture.alpha = 0;
			setPosition(cii);
			
			currentCharacterImageObject = ImageTexture.gameObject;
			GameSystem.Instance.AssetBundleManager.LoadGuideTexture(cii.TextureName, (UnityEngine.Object img) => {
				// Unity's overloaded null check: stops if this view was destroyed before the
				// asynchronous load returned.
				if (this == null) {
					return;
				}
				
				Texture texture = img as Texture;
				if (texture != null) {
					ImageTexture.mainTexture = texture;
					ImageTexture.alpha = 1;
					setPosition(cii);
					
					ImageSprite.gameObject.SetActive(false);
					ImageTexture.gameObject.SetActive(true);
				}
				
				// Loading is marked done even when the asset is not a Texture, so the caller's
				// overlay does not wait forever.
				loadingDoneFlag = true;
				if (act != null) { act(); }
			});
			break;
		default:
			ImageSprite.gameObject.SetActive(false);
			ImageTexture.gameObject.SetActive(false);
			loadingDoneFlag = true;
			currentCharacterImageObject = null;
			if (act != null) { act(); }
			break;
		}
	}
	private void setMessage(MessagePosition pos, string message) {
		// Both labels must exist; otherwise the message is not shown at all.
		if (LeftMessage != null && RightMessage != null) {
			if(pos == MessagePosition.Left) {
				// The text passes through GetKinsokuText for the target label before display.
				LeftMessage.text = AbstractWidget.GetKinsokuText(LeftMessage,message);
				LeftMessage.gameObject.SetActive(true);
				RightMessage.gameObject.SetActive(false);
			} else {
				RightMessage.text = AbstractWidget.GetKinsokuText(RightMessage,message);
				LeftMessage.gameObject.SetActive(false);
				RightMessage.gameObject.SetActive(true);
			}
		}
	}

	public bool isLoadedCurrentCharacter() {
		return loadingDoneFlag;
	}
}
