/*
 * Shows a chain of guide pages, each with an optional illustration and a character speaking a
 * message through GuideView. Initialize pauses animals if no guide is already showing, then loads
 * the first page; each tap on the mask advances to the record's NextId and closes the panel once
 * no record is found. Image and character loads are asynchronous, and updateNowLoading is called
 * after each step to show or remove a loading overlay until both are ready.
 */
using UnityEngine;

/*
 * ガイド
 */
public class GuidePanel : AbstractPanel {
	public UITexture Image;
	[SerializeField]
	private GuideView guideView;
	public UIPanel LoadingImagePanel;

	private bool isGuidePauseStart;
	private MasterGuide currentGuide;

	private bool isLoadedImage {
		get {
			// Counts as loaded when the current page needs no image, so pages without art never
			// wait on the loading overlay.
			if (currentGuide != null &&
				!string.IsNullOrEmpty(currentGuide.Image)) {
				return Image != null &&
					Image.gameObject.activeSelf &&
					Image.mainTexture != null;
			} else {
				return true;
			}
		}
	}
	
	void Start() {
		FadeIn(null, 0.5f, 0.0f);
	}

	public void Initialize(uint guideId, CloseDelegate closeDelegate = null) {
		this.closeDelegate = closeDelegate;
		base.initialize();

		// Pausing is remembered in isGuidePauseStart so Close resumes only the pause this panel
		// started, not one owned by an outer guide.
		if (!WorldData.IsGuideView) {
			WorldData.PauseAllAnimals(WorldData.PauseMode.Guide);
			isGuidePauseStart = true;
		}

		changeGuide(guideId);
	}

	protected override void addMaskCollider() {
		addMaskCollider(UnityUtility.MakeColor(255, 255, 255, 85),
			new EventDelegate.Callback(ScreenButtonClick));
	}

	public override void Close() {
		if (isGuidePauseStart) {
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Guide);
		}

		GameSystem.Instance.ScheduleManager.PrintDelayPanel(null);

		base.Close();
	}

	private bool changeGuide(uint guideId) {
		// Id 0 is treated as "no next page", so changeGuide returns false and ScreenButtonClick
		// closes the panel.
		MasterGuide m = guideId == 0 ? null : Master.GetGuideRecord(guideId);
		if (m != null) {
			if (Image != null) {
				string imageName = m.Image;
				if (!string.IsNullOrEmpty(imageName)) {
					string imageNameCurrent = currentGuide == null ?
						null : currentGuide.Image;
					// The texture is reloaded only when the image name changes; consecutive pages
					// sharing an image keep the loaded texture.
					if (imageNameCurrent == null ||
						!imageName.Equals(imageNameCurrent)) {
						
						Image.mainTexture = null;

						// Hidden with alpha 0 until loadGuideTextureFinished sets alpha to 1, so a
						// stale or empty texture is never visible.
						Image.alpha = 0;
						GameSystem.Instance.AssetBundleManager.LoadGuideTexture(imageName, loadGuideTextureFinished);
					}

					Image.gameObject.SetActive(true);
				}
				else {
					Image.gameObject.SetActive(false);
				}
			}

			currentGuide = m;
			guideView.ChangeData(m.Character, m.Message, updateNowLoading);
			updateNowLoading();
			
			return true;
		}
		
		return false;
	}

	private void loadGuideTextureFinished(UnityEngine.Object mainAsset) {
		if (mainAsset != null) {
			Texture img = mainAsset as Texture;
			Image.mainTexture = img;
			Image.alpha = 1;
		}
		updateNowLoading();
	}

	private void updateNowLoading() {
		if (LoadingImagePanel != null) {
			LoadingImagePanel.gameObject.SetActive(!isLoadedImage);
		}
		if (!isLoadedImage || !guideView.isLoadedCurrentCharacter()) {
			// If the character is ready but the image is not, the overlay sits over the image;
			// otherwise it sits over the character object.
			GameObject obj = guideView.isLoadedCurrentCharacter() ?
				Image.gameObject : (guideView != null ?
					guideView.GetCharacterObject() : null);
			Vector3 pos = obj != null ? obj.transform.localPosition : Vector3.zero;
			addNowLoadingPanel(UnityUtility.MakeColor(0, 0, 0, 1), pos);
		} else {
			removeNowLoadingPanel();
		}
	}

	public void ScreenButtonClick() {
		if (isEnableButtons) {
			if (!changeGuide(currentGuide.NextId)) {
				Close();
			}
			playSE("se_ok");
		}
	}

	protected override bool isEnableButtons {
		get {
			return !IsFade && base.isEnableButtons;
		}
	}
}
