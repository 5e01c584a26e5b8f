/*
 * Drives a step-by-step character creation screen. The player moves through the Modes in order,
 * edits one shared AppearanceData with wraparound up/down buttons, chooses name, sex, personality
 * and glasses, then confirms and starts the game. Two HumanModelDrawer previews, one male and one
 * female, receive every edit, and setActiveModel shows only the one matching the current sex, so
 * toggling sex needs no rebuild. Every step change goes through changeMode, which validates names
 * when leaving the Name step and refreshes buttons, viewport and all labels. Initialize must run
 * first; after confirmation, Update polls a LoadUserData request and gameStart then picks a
 * new-world or existing-world path before creating the player.
 */
using System;
using UnityEngine;

public class CharacterCreatePanel : AbstractPanel {
	/// <summary>
	/// Eight rows list every Low/High combination of three ranks in binary order, with Low as 0 and
	/// the first element most significant; for example, row 5 is High, Low, High.
	/// defaultRanksOffset indexes this table, and the personality buttons step through it with
	/// wraparound.
	/// </summary>
	public static readonly PersonalityData.Rank[][] DefaultPersonalityRanks = new PersonalityData.Rank[][]{
		new PersonalityData.Rank[]{PersonalityData.Rank.Low, PersonalityData.Rank.Low, PersonalityData.Rank.Low},
		new PersonalityData.Rank[]{PersonalityData.Rank.Low, PersonalityData.Rank.Low, PersonalityData.Rank.High},
		new PersonalityData.Rank[]{PersonalityData.Rank.Low, PersonalityData.Rank.High, PersonalityData.Rank.Low},
		new PersonalityData.Rank[]{PersonalityData.Rank.Low, PersonalityData.Rank.High, PersonalityData.Rank.High},
		new PersonalityData.Rank[]{PersonalityData.Rank.High, PersonalityData.Rank.Low, PersonalityData.Rank.Low},
		new PersonalityData.Rank[]{PersonalityData.Rank.High, PersonalityData.Rank.Low, PersonalityData.Rank.High},
		new PersonalityData.Rank[]{PersonalityData.Rank.High, PersonalityData.Rank.High, PersonalityData.Rank.Low},
		new PersonalityData.Rank[]{PersonalityData.Rank.High, PersonalityData.Rank.High, PersonalityData.Rank.High}
	};

	/// <summary>
	/// Declaration order is the step order. NextButtonClick adds 1, PrevButtonClick subtracts 1,
	/// and each value's integer indexes ModeObjects, so reordering or inserting values changes both
	/// navigation and which object is shown.
	/// </summary>
	private enum Modes {
		SelectMake,
		Appearance,
		Face,
		Name,
		Confirm,
		StartGame
	}

	public GameObject CommonParts;
	public UIButton PrevButton;
	public UIButton NextButton;

	/// <summary>
	/// Starts at the enum default, SelectMake. changeMode reads the old value before overwriting it
	/// to decide whether name validation is needed.
	/// </summary>
	private Modes currentMode;

	public Transform ViewportTopLeft;
	public Transform ViewportBottomRight;

	/// <summary>
	/// Captured once in initializeModel from whichever drawer is current at that moment, and
	/// restored by updateViewport on every step except Face.
	/// </summary>
	private Vector3 defaultCameraDirection;
	private float defaultCameraFieldOfView;
	private float defaultRotationButtonY;

	public Transform FaceViewportTopLeft;
	public Transform FaceViewportBottomRight;
	public float FaceCameraDirectionMaleY;
	public float FaceCameraDirectionFemaleY;
	public float FaceCameraRotationButtonY;
	public float FaceCameraFieldOfView;

	public Transform NameViewportTopLeft;
	public Transform NameViewportBottomRight;
	
	/// <summary>
	/// Number of hair asset bundle loads still outstanding; isLoading is true while it is above
	/// zero.
	/// </summary>
	private int loadingCount;

	/// <summary>
	/// One object per mode, indexed by the mode's integer value; null or missing entries are
	/// skipped by changeMode.
	/// </summary>
	public GameObject[] ModeObjects = new GameObject[EnumUtility.Length<Modes>()];

	public HumanModelDrawer MaleViewportDrawer;
	public HumanModelDrawer FemaleViewportDrawer;
	
	private MasterCostume maleCostume;
	private MasterCostume femaleCostume;
	
	private AppearanceData appearance;

	public UILabel HairStyleLabel;
	public UILabel HairColorLabel;
	
	public GameObject BeardSelecter;
	public UILabel BeardLabel;
	public UILabel SkinColorLabel;
	public UILabel EyebrowLabel;
	public UILabel EyesLabel;
	public UILabel MouthLabel;

	public UILabel ConfirmNameLabel;
	public UILabel ConfirmSexLabel;
	public UILabel ConfirmAgeLabel;
	public UILabel ConfirmPersonalityLabel;

	public UIInput NameInputField;
	public UIInput FamilyInputField;
	
	private ProfileData.SexCode curSex;
	public UILabel SexLabel;

	private PersonalityData personality;
	/// <summary>
	/// Row index into DefaultPersonalityRanks; the up and down buttons wrap it within 0 to 7.
	/// </summary>
	private int defaultRanksOffset;
	public UILabel PersonalityLabel;

	private bool isSetGlass;
	private const uint glassAccessoryID = 4;
	/// <summary>
	/// Lazily filled cache for the glassAccessoryID record, read through glassModelName.
	/// </summary>
	private MasterAccessory masterAccessory;
	public UILabel GlassLabel;

	/// <summary>
	/// Shared by both previews; all three face parts use this one expression.
	/// </summary>
	private HumanData.Expression currentExpression;

	/// <summary>
	/// The male face parts type keeps the enum's default value while the female one is set
	/// explicitly; both are passed on every face texture update.
	/// </summary>
	private ProfileData.FacePartsType maleFacePartsType;
	private ProfileData.FacePartsType femaleFacePartsType = ProfileData.FacePartsType.AdultFemale;

	public UILabel StartGameMessageLabel;
	/// <summary>
	/// Non-null while a user data request is in flight; Update polls it, and it is cleared on error
	/// or finish.
	/// </summary>
	private LoadUserData loadUserData;

	/// <summary>
	/// Runs every frame: advances any pending user data request, and hides both previews whenever
	/// GameSystem reports any HTTP error code other than NoError.
	/// </summary>
	private void Update () {
		procUserRequest();
		if (GameSystem.Instance.IsHttpFailed != GameSystem.HttpErrorCode.NoError) {
			setActiveModel(false);
		}
	}

	public void Initialize() {
		base.initialize();

		// If either costume record is missing, Initialize returns before any model, mode or alert
		// is set up.
		this.maleCostume = Master.GetCostumeRecord(this.maleCostumeID);
		if(this.maleCostume == null) {
			return;
		}

		this.femaleCostume = Master.GetCostumeRecord(this.femaleCostumeID);
		if(this.femaleCostume == null) {
			return;
		}
		
		// The random character must exist before initializeModel, which passes appearance to both
		// drawers and reads isMale to choose the current one.
		this.makeRandomCharacter(true);

		this.initializeModel();

		// Reset before preloading, because each preLoadAsset call adds one per hair style and
		// assetLoadFinished counts back down.
		this.loadingCount = 0;
		
		this.preLoadAsset(this.maleCostumeID);
		this.preLoadAsset(this.femaleCostumeID);

		// Enters the first step; the loading panel is not raised for SelectMake even while loads
		// are pending.
		this.changeMode(Modes.SelectMake);

		// The caution alert appears only when isNewPlay is true; its OK button just plays a sound.
		if(this.isNewPlay) {
			Root.AddAlertPanel(AbstractRoot.AlertType.Large,
							   SystemText.CharacterCreateNoteOfCaution.GetText(),
							   new AlertPanel.ButtonParam(SystemText.OK.GetText(), this.gameObject, "startAlertOKButtonClick", true, AtlasImage.button_foot_green));
		}

		FileSystem.CleanSafeSave();
		GameSystem.Instance.ResetServerSaveCondition();
	}
	
	/// <summary>
	/// Rolls appearance, beard, glasses, names and personality. With initializeSex false, as from
	/// the random button, the current sex is kept.
	/// </summary>
	private void makeRandomCharacter(bool initializeSex) {
		this.appearance = AppearanceData.CreateRandom();
		// The beard is rolled before the sex is set because the inputSex setter clears the beard
		// for any non-male sex, so a female result ends with None.
		this.currentBeard = (AppearanceData.BeardType)UnityEngine.Random.Range(0, AppearanceData.CountBeard);


		if(initializeSex) {
			inputSex = (UnityUtility.Random() % 2) == 0 ? ProfileData.SexCode.Male : ProfileData.SexCode.Female;
		}

		// Glasses are on only when UnityUtility.Random() is a multiple of 4.
		this.isSetGlass = (UnityUtility.Random() % 4) == 0;

		this.initializeRandomName();

		// The rolled row index goes through changePersonality, which rebuilds PersonalityData and
		// its label.
		this.defaultRanksOffset = UnityEngine.Random.Range(0, DefaultPersonalityRanks.Length);
		this.changePersonality();
	}

	private void startAlertOKButtonClick() {
		playSE("se_ok");
	}

	private bool isLoading {
		get {
			return this.loadingCount > 0;
		}
	}

	/// <summary>
	/// Requests one hair prefab bundle per hair style for the given costume and adds one to
	/// loadingCount per request. Initialize calls it for both costumes.
	/// </summary>
	private void preLoadAsset(uint costumeId) {
		for(int i = 0; i < AppearanceData.CountHairStyle; ++i) {
			AppearanceData.HairType type = (AppearanceData.HairType)i;
			string modelName = AppearanceData.GetHairModelName(costumeId, type);
			GameSystem.Instance.AssetBundleManager.LoadAssetBundle(modelName, AssetBundleManager.FileType.HairPrefab, this.assetLoadFinished);
			++this.loadingCount;
		}
	}

	/// <summary>
	/// Callback for each bundle load; the loading panel is removed only when the last outstanding
	/// load reports back.
	/// </summary>
	private void assetLoadFinished(UnityEngine.Object mainAsset) {
		--this.loadingCount;
		if (!this.isLoading) {
			this.removeNowLoadingPanel();
		}
	}

	/// <summary>
	/// Fills the family field and a given name for the current sex from NameData; each field is
	/// skipped when unassigned.
	/// </summary>
	private void initializeRandomName() {
		if(this.FamilyInputField != null) {
			this.FamilyInputField.value = NameData.Family;
		}
		if(this.NameInputField != null) {
			this.NameInputField.value = NameData.Name(this.inputSex);
		}
	}

	private bool changeMode(Modes mode) {	//入力チェックを行なうので成功／失敗を返す
		string errorMessage;

		// Leaving the Name step in either direction first runs both names through
		// NameInputPanel.CheckCharacterName and writes the corrected text back; the family name is
		// checked only if the given name passes. On an error message an alert is shown, the
		// preview is hidden and currentMode stays unchanged, and errorAlertOKButtonClick shows the
		// preview again.
		if(this.currentMode == Modes.Name) {
			this.inputName = NameInputPanel.CheckCharacterName(this.inputName, out errorMessage);
			if(errorMessage == null) {
				this.inputFamily = NameInputPanel.CheckCharacterName(this.inputFamily, out errorMessage);
			}
			
			if(errorMessage != null) {
				Root.AddAlertPanel(AbstractRoot.AlertType.Normal,
								   errorMessage,
								   new AlertPanel.ButtonParam(SystemText.OK.GetText(), this.gameObject, "errorAlertOKButtonClick", true, AtlasImage.button_foot_green));

				setActiveModel(false);

				return false;
			}
		}
		
		this.currentMode = mode;

		// The loading panel is raised only once the user leaves SelectMake while hair bundles are
		// still loading; assetLoadFinished removes it.
		if(mode != Modes.SelectMake && this.isLoading) {
			this.addNowLoadingPanel();
		}

		foreach(Modes curMode in System.Enum.GetValues(typeof(Modes))) {
			int index = (int)curMode;
			// Out-of-range indexes are treated as null, so a short ModeObjects array just leaves
			// those modes without an object.
			GameObject modeObj = (index < 0 || index >= this.ModeObjects.Length) ? null : this.ModeObjects[index];
			if(modeObj != null) {
				modeObj.SetActive((curMode == mode));
			}
		}

		// Common parts and navigation appear only on the editing and confirm steps, Appearance
		// through Confirm.
		bool buttonActive = (mode != Modes.SelectMake) && (mode != Modes.StartGame);

		if(this.CommonParts != null) {
			this.CommonParts.SetActive(buttonActive);
		}

		if(this.PrevButton != null) {
			// Prev is hidden on Appearance, the first editing step; PrevButtonClick likewise only
			// steps back from Face or later.
			bool isActive = (buttonActive && (mode != Modes.Appearance));

			PrevButton.gameObject.SetActive(isActive);
			if(isActive) {
				UILabel label = this.PrevButton.GetComponentInChildren<UILabel>();
				if(label != null) {
					// On Confirm the buttons read No and Yes: No steps back to Name and Yes moves
					// to StartGame.
					label.text = (mode == Modes.Confirm) ? SystemText.No.GetText() : SystemText.Back.GetText();
				}
			}
		}

		if(this.NextButton != null) {
			UILabel label = this.NextButton.GetComponentInChildren<UILabel>();
			if(label != null) {
				label.text = (mode == Modes.Confirm) ? SystemText.Yes.GetText() : SystemText.GoNext.GetText();
			}
		}

		// Editing steps reposition the preview for the new mode, while SelectMake and StartGame
		// hide it.
		if(buttonActive) {
			this.updateViewport();
		} else {
			this.setActiveModel(false);
		}

		// Labels are refreshed after currentMode is set, which is what lets updateConfirmLabel
		// fill in when entering Confirm.
		this.updateAllLabel();

		return true;
	}

	private void updateAllLabel() {
		this.updateSexLabel();
		this.updateHairStyleLabel();
		this.updateHairColorLabel();
		this.updateSkinColorLabel();
		this.updateEyebrowLabel();
		this.updateEyesLabel();
		this.updateMouthLabel();
		this.updateGlassLabel();
		this.updateBeardLabel();
		this.updatePersonalityLabel();
		this.updateConfirmLabel();
	}

	private void errorAlertOKButtonClick() {
		this.playSE("se_ok");
		this.setActiveModel(true);
	}

	/// <summary>
	/// Asks for a sex; the two alert buttons call AutoMaleButtonClick or AutoFemaleButtonClick by
	/// name.
	/// </summary>
	public void AutoButtonClick() {
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal,
						   SystemText.CharacterCreateSelectSex.GetText(),
						   new AlertPanel.ButtonParam(SystemText.AdultMale.GetText(),   this.gameObject, "AutoMaleButtonClick", true, AtlasImage.button_foot_green),
						   new AlertPanel.ButtonParam(SystemText.AdultFemale.GetText(), this.gameObject, "AutoFemaleButtonClick", true, AtlasImage.button_foot_green));
		
		this.playSE("se_ok");
	}

	/// <summary>
	/// Skips the appearance and face steps, keeping the random appearance rolled in Initialize,
	/// rerolls the names for the chosen sex and goes straight to Name.
	/// </summary>
	public void AutoMaleButtonClick() {
		this.inputSex = ProfileData.SexCode.Male;
		this.initializeRandomName();
		this.changeMode(Modes.Name);
		this.playSE("se_ok");
	}

	public void AutoFemaleButtonClick() {
		this.inputSex = ProfileData.SexCode.Female;
		this.initializeRandomName();
		this.changeMode(Modes.Name);
		this.playSE("se_ok");
	}

	public void ManualButtonClick() {
		this.changeMode(Modes.Appearance);
		this.playSE("se_ok");
	}

	/// <summary>
	/// Rerolls everything except the sex, including the name fields, then pushes each part into
	/// both preview models; each update call also refreshes its own label.
	/// </summary>
	public void RandomChangeButtonClick() {
		this.makeRandomCharacter(false);

		this.updateSkinColor();
		this.updateEyeBrow();
		this.updateEyes();
		this.updateMouth();

		this.updateHairStyle();
		this.updateHairColor();

		this.updateBeard();

		this.updateGlass();

		this.setActiveModel(true);
		this.playSE("se_ok");
	}

	/// <summary>
	/// Advances one step. From Confirm this enters StartGame and starts the request in the same
	/// click; if leaving Name fails validation, currentMode stays Name and no request starts.
	/// Another click while on StartGame calls startRequest again, which ignores it while a request
	/// exists.
	/// </summary>
	public void NextButtonClick() {
		if(currentMode < Modes.StartGame) {
			this.changeMode(this.currentMode + 1);
		}

		if(this.currentMode == Modes.StartGame) {
			this.startRequest();
		}

		this.playSE("se_ok");
	}

	/// <summary>
	/// Steps back only from Face or later, so Appearance never returns to SelectMake.
	/// </summary>
	public void PrevButtonClick() {
		if(currentMode >= Modes.Face) {
			this.changeMode(this.currentMode - 1);
		}
		this.playSE("se_ok");
	}

	/// <summary>
	/// The drawer matching the current sex; camera and rotation-button changes apply only to it.
	/// </summary>
	private HumanModelDrawer currentViewportDrawer {
		get {
			return this.isMale ? this.MaleViewportDrawer : this.FemaleViewportDrawer;
		}
	}

	private HumanModel maleModel {
		get {
			return this.MaleViewportDrawer.HumanModel;
		}
	}

	private HumanModel femaleModel {
		get {
			return this.FemaleViewportDrawer.HumanModel;
		}
	}

	/// <summary>
	/// Both drawers get the same appearance, but the female one gets a copy with the beard cleared
	/// so a male beard never shows on it.
	/// </summary>
	private void initializeModel() {
		this.MaleViewportDrawer.Initialize(this.appearance, this.maleCostumeID, null, ProfileData.FaceBaseType.Normal, this.maleFacePartsType, null);

		AppearanceData femaleAppearance = new AppearanceData(this.appearance);
		femaleAppearance.CurrentBeard = AppearanceData.BeardType.None;
		this.FemaleViewportDrawer.Initialize(femaleAppearance, this.femaleCostumeID, null, ProfileData.FaceBaseType.Normal, this.femaleFacePartsType, null);

		// Defaults are read before updateViewport runs, because Face mode overwrites the camera
		// direction and field of view and the other steps restore these saved values.
		this.defaultCameraDirection   = this.currentViewportDrawer.ModelViewport.CameraDirection;
		this.defaultCameraFieldOfView = this.currentViewportDrawer.ModelViewport.CameraFieldOfView;
		this.defaultRotationButtonY = this.currentViewportDrawer.LeftRotationButton.transform.localPosition.y;

		this.updateViewport();
	}

	/// <summary>
	/// Shows the current drawer, syncs glasses, then sets the camera and viewport rectangle for the
	/// mode. Face uses its own rectangle, field of view and a sex-specific camera Y with the
	/// default X and Z; Name uses its own rectangle; every other mode uses the default rectangle
	/// and camera.
	/// </summary>
	private void updateViewport() {
		this.setActiveModel(true);
		this.updateGlassModel();

		Transform topLeft;
		Transform bottomRight;
		if(this.currentMode == Modes.Face) {
			this.currentViewportDrawer.ModelViewport.CameraDirection = new Vector3(this.defaultCameraDirection.x, (this.isMale ? this.FaceCameraDirectionMaleY : this.FaceCameraDirectionFemaleY), this.defaultCameraDirection.z);
			this.currentViewportDrawer.ModelViewport.CameraFieldOfView = this.FaceCameraFieldOfView;

			topLeft     = this.FaceViewportTopLeft;
			bottomRight = this.FaceViewportBottomRight;
		} else {
			this.currentViewportDrawer.ModelViewport.CameraDirection   = this.defaultCameraDirection;
			this.currentViewportDrawer.ModelViewport.CameraFieldOfView = this.defaultCameraFieldOfView;

			if(this.currentMode == Modes.Name) {
				topLeft     = this.NameViewportTopLeft;
				bottomRight = this.NameViewportBottomRight;
			} else {
				topLeft     = this.ViewportTopLeft;
				bottomRight = this.ViewportBottomRight;
			}
		}

		// Both drawers get the same rectangle, so the hidden one is already positioned when the
		// sex is toggled.
		this.MaleViewportDrawer.ModelViewport.InitializeViewport(topLeft, bottomRight);
		this.FemaleViewportDrawer.ModelViewport.InitializeViewport(topLeft, bottomRight);

		Vector3 pos;

		// Rotation buttons move to FaceCameraRotationButtonY on Face and back to the saved Y
		// otherwise; each is skipped when null.
		float rotButtonY = (this.currentMode == Modes.Face) ? this.FaceCameraRotationButtonY : this.defaultRotationButtonY;
		if(this.currentViewportDrawer.LeftRotationButton != null) {
			pos = this.currentViewportDrawer.LeftRotationButton.transform.localPosition;
			pos.y = rotButtonY;
			this.currentViewportDrawer.LeftRotationButton.transform.localPosition = pos;
		}

		if(this.currentViewportDrawer.RightRotationButton != null) {
			pos = this.currentViewportDrawer.RightRotationButton.transform.localPosition;
			pos.y = rotButtonY;
			this.currentViewportDrawer.RightRotationButton.transform.localPosition = pos;
		}

		this.currentViewportDrawer.ModelViewport.UpdateCamera();
	}

	/// <summary>
	/// With isActive true exactly one drawer is visible, the one matching the sex; with false both
	/// are hidden.
	/// </summary>
	private void setActiveModel(bool isActive) {
		this.MaleViewportDrawer.gameObject.SetActive(isActive && this.isMale);
		this.FemaleViewportDrawer.gameObject.SetActive(isActive && this.isFemale);

		this.currentViewportDrawer.RotationButtonSetActive(isActive);
	}

	/// <summary>
	/// Fixed costume record ID for the male preview, used for the Master lookup, hair preloading,
	/// hair prefab loads and model setup.
	/// </summary>
	private uint maleCostumeID {
		get {
			return 62;
		}
	}

	private uint femaleCostumeID {
		get {
			return 63;
		}
	}

	private uint currentCostumeId {
		get {
			return this.isMale ? this.maleCostumeID : this.femaleCostumeID;
		}
	}

	public MasterCostume currentCostume {
		get {
			return this.isMale ? this.maleCostume : this.femaleCostume;
		}
	}

	private AppearanceData.HairType currentHairStyle {
		get {
			return this.appearance.HairStyle;
		}
		set {
			this.appearance.HairStyle = value;
		}
	}

	private void updateHairStyleLabel() {
		if(this.HairStyleLabel != null) {
			this.HairStyleLabel.text = string.Format(SystemText.HairStyleFormat.GetText(), AppearanceData.GetHairStyleText(this.currentHairStyle));
		}
	}

	/// <summary>
	/// Wraps at the ends: with CountHairStyle 5, style 4 goes to 5, which resets to 0. Down from 0
	/// goes to CountHairStyle - 1.
	/// </summary>
	public void HairStyleUpButtonClick() {
		int style = (int)this.currentHairStyle + 1;
		if(style >= AppearanceData.CountHairStyle) {
			style = 0;
		}
		
		this.currentHairStyle   = (AppearanceData.HairType)style;
		this.updateHairStyle();

		this.playSE("se_switch");
	}

	public void HairStyleDownButtonClick() {
		int style = (int)this.currentHairStyle - 1;
		if(style < 0) {
			style = AppearanceData.CountHairStyle - 1;
		}
		
		this.currentHairStyle   = (AppearanceData.HairType)style;
		this.updateHairStyle();

		this.playSE("se_switch");
	}

	/// <summary>
	/// Both models load the new hair, and the current color is set again after each load.
	/// </summary>
	private void updateHairStyle() {
		this.maleModel.LoadHairPrefab(this.maleCostumeID, this.currentHairStyle);
		this.maleModel.SetHairColor(this.currentHairColor);

		this.femaleModel.LoadHairPrefab(this.femaleCostumeID, this.currentHairStyle);
		this.femaleModel.SetHairColor(this.currentHairColor);

		this.updateHairStyleLabel();
	}

	private int currentHairColor {
		get {
			return this.appearance.OriginalHairColor;
		}
		set {
			this.appearance.OriginalHairColor = value;
		}
	}

	private void updateHairColorLabel() {
		if(this.HairColorLabel != null) {
			this.HairColorLabel.text = string.Format(SystemText.HairColorFormat.GetText(), AppearanceData.GetHairColorText(this.currentHairColor));
		}
	}

	/// <summary>
	/// Hair colors run from 1 to CountOriginalHairColor - 1, unlike the other parts, which start at 0. Down
	/// from 1 wraps to CountOriginalHairColor - 1.
	/// </summary>
	public void HairColorDownButtonClick() {
		int color = this.currentHairColor - 1;
		if(color < 1) {
			color = AppearanceData.CountOriginalHairColor - 1;
		}

		this.currentHairColor = color;
		this.updateHairColor();

		this.playSE("se_switch");
	}

	public void HairColorUpButtonClick() {
		int color = this.currentHairColor + 1;
		if(color > AppearanceData.CountOriginalHairColor - 1) {
			color = 1;
		}

		this.currentHairColor = color;
		this.updateHairColor();

		this.playSE("se_switch");
	}

	/// <summary>
	/// The male beard is recolored along with the hair, because SetBeard takes the hair color.
	/// </summary>
	private void updateHairColor() {
		this.maleModel.SetHairColor(this.currentHairColor);
		this.maleModel.SetBeard(this.currentBeard, this.currentHairColor);


		this.femaleModel.SetHairColor(this.currentHairColor);

		this.updateHairColorLabel();
	}

	/// <summary>
	/// Reads None for any non-male sex even if appearance still holds a beard; the setter writes
	/// appearance regardless of sex.
	/// </summary>
	private AppearanceData.BeardType currentBeard {
		get {
			return (this.inputSex == ProfileData.SexCode.Male) ? this.appearance.CurrentBeard : AppearanceData.BeardType.None;
		}
		set {
			this.appearance.CurrentBeard = value;
		}
	}

	/// <summary>
	/// The beard selector is shown only for male; BeardSelecter is used without a null check.
	/// </summary>
	private void updateBeardLabel() {
		if(this.isMale) {
			this.BeardSelecter.SetActive(true);
			if(this.BeardLabel != null) {
				this.BeardLabel.text = string.Format(SystemText.BeardFormat.GetText(), AppearanceData.GetBeardText(this.currentBeard));
			}
		} else {
			this.BeardSelecter.SetActive(false);
		}

	}

	/// <summary>
	/// Same wraparound as hair style, over 0 to CountBeard - 1.
	/// </summary>
	public void BeardUpButtonClick() {
		int curBeard = (int)this.currentBeard + 1;
		if(curBeard >= AppearanceData.CountBeard) {
			curBeard = 0;
		}

		this.currentBeard = (AppearanceData.BeardType)curBeard;
		this.updateBeard();

		this.playSE("se_switch");
	}

	public void BeardDownButtonClick() {
		int curBeard = (int)this.currentBeard - 1;
		if(curBeard < 0) {
			curBeard = AppearanceData.CountBeard - 1;
		}

		this.currentBeard = (AppearanceData.BeardType)curBeard;
		this.updateBeard();

		this.playSE("se_switch");
	}

	/// <summary>
	/// Only the male model gets a beard, colored with the current hair color.
	/// </summary>
	private void updateBeard() {
		this.maleModel.SetBeard(this.currentBeard, this.appearance.OriginalHairColor);
		this.updateBeardLabel();
	}

	private AppearanceData.SkinColors currentSkinColor {
		get {
			return this.appearance.SkinColor;
		}
		set {
			this.appearance.SkinColor = value;
		}
	}

	private void updateSkinColorLabel() {
		if(this.SkinColorLabel != null) {
			this.SkinColorLabel.text = string.Format(SystemText.SkinColorFormat.GetText(), AppearanceData.GetSkinColorText(this.currentSkinColor));
		}
	}

	public void SkinColorUpButtonClick() {
		int color = (int)this.currentSkinColor + 1;
		if(color >= AppearanceData.CountSkinColor) {
			color = 0;
		}

		this.currentSkinColor   = (AppearanceData.SkinColors)color;
		this.updateSkinColor();

		this.playSE("se_switch");
	}

	public void SkinColorDownButtonClick() {
		int color = (int)this.currentSkinColor - 1;
		if(color < 0) {
			color = AppearanceData.CountSkinColor - 1;
		}

		this.currentSkinColor   = (AppearanceData.SkinColors)color;
		this.updateSkinColor();

		this.playSE("se_switch");
	}

	/// <summary>
	/// Each body texture name is derived from the costume's TextureName and the skin color, and the
	/// face base texture uses the same skin color.
	/// </summary>
	private void updateSkinColor() {
		// 男
		string maleTextureName = HumanModel.GetBodyTextureName(this.maleCostume.TextureName, this.currentSkinColor);
		this.maleModel.LoadBodyTexture(maleTextureName);
		this.maleModel.SetFaceBaseTexture(ProfileData.FaceBaseType.Normal, this.currentSkinColor);

		// 女
		string femaleTextureName = HumanModel.GetBodyTextureName(this.femaleCostume.TextureName, this.currentSkinColor);
		this.femaleModel.LoadBodyTexture(femaleTextureName);
		this.femaleModel.SetFaceBaseTexture(ProfileData.FaceBaseType.Normal, this.currentSkinColor);

		this.updateSkinColorLabel();
	}

	private int currentEyebrow {
		get {
			return this.appearance.EyeBrow;
		}
		set {
			this.appearance.EyeBrow = value;
		}
	}

	/// <summary>
	/// The label shows a one-based number, so index 0 reads as 1; the eyes and mouth labels do the
	/// same.
	/// </summary>
	private void updateEyebrowLabel() {
		if(this.EyebrowLabel != null) {
			this.EyebrowLabel.text = string.Format(SystemText.EyebrowFormat.GetText(), this.currentEyebrow + 1);
		}
	}

	public void EyebrowUpButtonClick() {
		int eyebrow = this.currentEyebrow + 1;
		if(eyebrow >= AppearanceData.CountEyeBrow) {
			eyebrow = 0;
		}

		this.currentEyebrow = eyebrow;
		this.updateEyeBrow();

		this.playSE("se_switch");
	}

	public void EyebrowDownButtonClick() {
		int eyebrow = this.currentEyebrow - 1;
		if(eyebrow < 0) {
			eyebrow = AppearanceData.CountEyeBrow - 1;
		}

		this.currentEyebrow = eyebrow;
		this.updateEyeBrow();

		this.playSE("se_switch");
	}

	/// <summary>
	/// Eyebrows, eyes and mouth all go through updateFacePartsTexture, which reapplies the whole
	/// appearance to both models with the current expression.
	/// </summary>
	private void updateEyeBrow() {
		this.updateFacePartsTexture();
		this.updateEyebrowLabel();
	}
	
	private int currentEyes {
		get {
			return this.appearance.Eyes;
		}
		set {
			this.appearance.Eyes = value;
		}
	}

	private void updateEyesLabel() {
		if(this.EyesLabel != null) {
			this.EyesLabel.text = string.Format(SystemText.EyesFormat.GetText(), this.currentEyes + 1);
		}
	}

	public void EyesUpButtonClick() {
		int eyes = this.currentEyes + 1;
		if(eyes >= AppearanceData.CountEyes) {
			eyes = 0;
		}

		this.currentEyes = eyes;
		this.updateEyes();

		this.playSE("se_switch");
	}

	public void EyesDownButtonClick() {
		int eyes = this.currentEyes - 1;
		if(eyes < 0) {
			eyes = AppearanceData.CountEyes - 1;
		}

		this.currentEyes = eyes;
		this.updateEyes();
		
		this.playSE("se_switch");
	}

	private void updateEyes() {
		this.updateFacePartsTexture();
		this.updateEyesLabel();
	}

	private int currentMouth {
		get {
			return this.appearance.Mouth;
		}
		set {
			this.appearance.Mouth = value;
		}
	}

	private void updateMouthLabel() {
		if(this.MouthLabel != null) {
			this.MouthLabel.text = string.Format(SystemText.MouthFormat.GetText(), this.currentMouth + 1);
		}
	}

	public void MouthUpButtonClick() {
		int mouth = this.currentMouth + 1;
		if(mouth >= AppearanceData.CountMouth) {
			mouth = 0;
		}

		this.currentMouth = mouth;
		this.updateMouth();

		this.playSE("se_switch");
	}

	public void MouthDownButtonClick() {
		int mouth = this.currentMouth - 1;
		if(mouth < 0) {
			mouth = AppearanceData.CountMouth - 1;
		}

		this.currentMouth = mouth;
		this.updateMouth();
		
		this.playSE("se_switch");
	}

	private void updateMouth() {
		this.updateFacePartsTexture();
		this.updateMouthLabel();
	}

	/// <summary>
	/// Fills only while on Confirm. Age is always ProfileData.AgeAdult, formatted with AgeFormat
	/// and then wrapped in AgePrefixFormat.
	/// </summary>
	private void updateConfirmLabel() {
		if(this.currentMode == Modes.Confirm) {
			if(this.ConfirmNameLabel != null) {
				this.ConfirmNameLabel.text = string.Format(SystemText.NameFormat.GetText(), this.fullName);
			}
			if(this.ConfirmSexLabel != null) {
				this.ConfirmSexLabel.text = string.Format(SystemText.SexFormat.GetText(), this.sexText);
			}
			if(this.ConfirmAgeLabel != null) {
				string ageText = string.Format(SystemText.AgeFormat.GetText(), ProfileData.AgeAdult);
				this.ConfirmAgeLabel.text = string.Format(SystemText.AgePrefixFormat.GetText(), ageText);
			}
			if(this.ConfirmPersonalityLabel != null) {
				this.ConfirmPersonalityLabel.text = string.Format(SystemText.PersonalityFormat.GetText(), this.personality.ToString);
			}
		}
	}

	/// <summary>
	/// Reads and writes the UI field directly, with no null check, unlike initializeRandomName.
	/// </summary>
	private string inputName {
		get {
			return this.NameInputField.value;
		}
		set {
			this.NameInputField.value = value;
		}
	}

	private string inputFamily {
		get {
			return this.FamilyInputField.value;
		}
		set {
			this.FamilyInputField.value = value;
		}
	}

	/// <summary>
	/// The given name is argument 0 and the family name argument 1 of FullNameFormat.
	/// </summary>
	private string fullName {
		get {
			return string.Format(SystemText.FullNameFormat.GetText(), this.inputName, this.inputFamily);
		}
	}

	/// <summary>
	/// Setting any non-male sex clears the stored beard, so switching back to male starts with no
	/// beard.
	/// </summary>
	private ProfileData.SexCode inputSex {
		get {
			return this.curSex;
		}
		set {
			this.curSex = value;
			if(this.curSex != ProfileData.SexCode.Male) {
				this.currentBeard = AppearanceData.BeardType.None;
			}
		}
	}

	private bool isMale {
		get {
			return this.inputSex == ProfileData.SexCode.Male;
		}
	}

	private bool isFemale {
		get {
			return !this.isMale;
		}
	}

	private string sexText {
		get {
			return (this.isMale) ? SystemText.AdultMale.GetText() : SystemText.AdultFemale.GetText();
		}
	}

	private void updateSexLabel() {
		if(this.SexLabel != null) {
			this.SexLabel.text = string.Format(SystemText.SexFormat.GetText(), this.sexText);
		}
	}

	/// <summary>
	/// With two sexes, both up and down simply toggle; updateViewport then shows the other drawer
	/// and applies the current step's camera to it.
	/// </summary>
	private void toggleSexCode() {
		this.inputSex = (this.isMale) ? ProfileData.SexCode.Female : ProfileData.SexCode.Male;
		this.updateViewport();
		this.updateSexLabel();
	}

	public void SexUpButtonClick() {
		this.toggleSexCode();
		this.playSE("se_switch");
	}

	public void SexDownButtonClick() {
		this.toggleSexCode();
		this.playSE("se_switch");
	}

	/// <summary>
	/// Getter with a side effect: it passes defaultRanksOffset through UnityUtility.Range with
	/// bounds 0 and Length - 1, stores the result, and uses it as the row index.
	/// </summary>
	private PersonalityData.Rank[] getDefaultRanks {
		get {
			this.defaultRanksOffset = UnityUtility.Range(0, DefaultPersonalityRanks.Length - 1, this.defaultRanksOffset);
			return DefaultPersonalityRanks[this.defaultRanksOffset];
		}
	}

	private void updatePersonalityLabel() {
		if(this.personality != null && this.PersonalityLabel != null) {
			this.PersonalityLabel.text = string.Format(SystemText.PersonalityFormat.GetText(), this.personality.ToString);
		}
	}
	
	/// <summary>
	/// Wraps over the eight rows: offset 7 goes to 8, which resets to 0; down from 0 goes to 7.
	/// </summary>
	public void PersonalityUpButtonClick() {
		if(++this.defaultRanksOffset >= DefaultPersonalityRanks.Length) {
			this.defaultRanksOffset = 0;
		}
		this.changePersonality();

		this.playSE("se_switch");
	}

	public void PersonalityDownButtonClick() {
		if(--this.defaultRanksOffset < 0) {
			this.defaultRanksOffset = DefaultPersonalityRanks.Length - 1;
		}
		this.changePersonality();

		this.playSE("se_switch");
	}

	/// <summary>
	/// Builds a new PersonalityData from the row's three ranks in order; for example, row 3 gives
	/// Low, High, High.
	/// </summary>
	private void changePersonality() {
		PersonalityData.Rank[] ranks = this.getDefaultRanks;
		this.personality = new PersonalityData(ranks[0], ranks[1], ranks[2]);

		this.updatePersonalityLabel();
	}

	private void updateGlassLabel() {
		if(this.GlassLabel != null) {
			this.GlassLabel.text = string.Format(SystemText.GlassFormat.GetText(), (this.isSetGlass) ? SystemText.Exist.GetText() : SystemText.None.GetText());
		}
	}

	public void GlassUpButtonClick() {
		this.isSetGlass = !this.isSetGlass;

		this.updateGlass();

		this.playSE("se_switch");
	}

	public void GlassDownButtonClick() {
		this.isSetGlass = !this.isSetGlass;

		this.updateGlass();

		this.playSE("se_switch");
	}

	/// <summary>
	/// Looks up the accessory record once and caches it; a missing record returns null and is
	/// looked up again on the next call.
	/// </summary>
	private string glassModelName {
		get {
			if(this.masterAccessory == null) {
				this.masterAccessory = Master.GetAccessoryRecord(glassAccessoryID);
				if(this.masterAccessory == null) {
					return null;
				}
			}
			return this.masterAccessory.ModelName;
		}
	}

	private void updateGlass() {
		this.updateGlassModel();
		this.updateGlassLabel();
	}

	/// <summary>
	/// Glasses are loaded on each model only if not already attached, so repeated calls from
	/// updateViewport do not load them again; turning glasses off removes them from both.
	/// </summary>
	private void updateGlassModel() {
		if(this.isSetGlass) {
			if(!this.maleModel.IsSetAccessory(AccessoryType.Glass)) {
				this.maleModel.LoadAccessoryPrefab(this.glassModelName, AccessoryType.Glass);
			}
			if(!this.femaleModel.IsSetAccessory(AccessoryType.Glass)) {
				this.femaleModel.LoadAccessoryPrefab(this.glassModelName, AccessoryType.Glass);
			}
		} else {
			this.maleModel.RemoveAccessoryModel(AccessoryType.Glass);
			this.femaleModel.RemoveAccessoryModel(AccessoryType.Glass);
		}
	}

	/// <summary>
	/// Cycles through every HumanData.Expression value, wrapping to 0 after the last.
	/// </summary>
	public void ExpressionChangeButtonClick() {
		int nextExpression = (int)this.currentExpression + 1;
		nextExpression = (nextExpression < EnumUtility.Length<HumanData.Expression>()) ? nextExpression : 0;

		this.changeExpression((HumanData.Expression)nextExpression);

		this.playSE("se_switch");
	}

	private void changeExpression(HumanData.Expression expression) {
		this.currentExpression = expression;
		this.updateFacePartsTexture();
	}

	private void updateFacePartsTexture() {
		this.maleModel.SetFacePartsTexture(this.appearance, this.maleFacePartsType, this.currentExpression, this.currentExpression, this.currentExpression);
		this.femaleModel.SetFacePartsTexture(this.appearance, this.femaleFacePartsType, this.currentExpression, this.currentExpression, this.currentExpression);
	}

	#region 通信

	/// <summary>
	/// Starts at most one request: while loadUserData exists, further calls do nothing.
	/// </summary>
	private void startRequest() {
		if(this.loadUserData == null) {
			this.StartGameMessageLabel.text = SystemText.CommunicationWait.GetText();
			this.loadUserData = new LoadUserData();
		}
	}

	/// <summary>
	/// Only Error and Finished are handled; any other result leaves the request in place for the
	/// next frame.
	/// </summary>
	private void procUserRequest () {
		if(this.loadUserData != null) {
			switch(loadUserData.TestLoading(false)) {
			case LoadUserData.Result.Error:
				// On error the request is dropped, and the alert's only button returns to the
				// title.
				this.loadUserData = null;
				Root.AddAlertPanel(AbstractRoot.AlertType.Normal,
								   SystemText.CommunicationError.GetText(),
								   new AlertPanel.ButtonParam(SystemText.Back.GetText(), this.gameObject, "errorAlertCloseButtonClick", true, AtlasImage.button_foot_green));
				break;
			case LoadUserData.Result.Finished:
				this.loadUserData = null;
				this.StartGameMessageLabel.text = SystemText.CharacterCreateMakeWorld.GetText();

				// gameStart runs by name through Invoke on a later frame, after the make-world
				// message has been set.
				this.Invoke("gameStart", 0.01f);
				break;
			}
		}
	}

	private void errorAlertCloseButtonClick() {
		this.playSE("se_cancel");
		this.goTitle();
	}

	private void goTitle() {
		GameSystem.Instance.GoTitle();
	}

	#endregion

	/// <summary>
	/// False only when an old-player environment exists, no player is enabled, and the old player
	/// data is missing, marked dead end, or a traveler in critical condition; true otherwise.
	/// </summary>
	private bool isNewPlay {
		get {
			bool isNew = true;

			if (WorldData.TestOldPlayerEnv() && !HumanData.IsEnablePlayer) {
				HumanData old = WorldData.PlayerData;
				if (old == null || old.IsDeadEndPcFlag || (old.IsTraveler && old.IsCriticalCondition)) {
					isNew = false;
				}
			}

			return isNew;
		}
	}

	/// <summary>
	/// Pushes an old-player environment first if none exists, then applies the same test as
	/// isNewPlay. Returns true when that test finds the old player missing, dead end, or a critical
	/// traveler, which is when isNewPlay would be false.
	/// </summary>
	private bool testOldPlay () {
		bool r = true;

		if(!WorldData.TestOldPlayerEnv()) {
			WorldData.PushOldPlayerEnv();
		}

		if (WorldData.TestOldPlayerEnv() && !HumanData.IsEnablePlayer) {
			HumanData old = WorldData.PlayerData;
			if (old == null || old.IsDeadEndPcFlag || (old.IsTraveler && old.IsCriticalCondition)) {
				r = false;
			}
		}

		return !r;
	}

	/// <summary>
	/// When testOldPlay is false the world is reset through newGameStart; otherwise oldGameStart
	/// tests again, now with the environment already pushed, before creating the player.
	/// </summary>
	private void gameStart () {
		if(!this.testOldPlay()) {
			this.newGameStart();
		} else {
			this.oldGameStart();
		}
	}

	/// <summary>
	/// Drops the old-player environment before building a fresh WorldInit, then creates the player.
	/// </summary>
	private void newGameStart() {
		WorldData.DropOldPlayerEnv();

		WorldInit worldInit = new WorldInit();

		if (worldInit != null) {
			this.beginNewGame();
		}
	}

	private void oldGameStart() {
		if(!this.testOldPlay()) {
			this.newGameStart();
		} else {
			this.beginNewGame();
		}
	}

	/// <summary>
	/// Creates the player from everything collected on this panel (names, sex, appearance,
	/// personality and glasses), then loads the current area scene and enables telops.
	/// PopOldPlayerEnv runs only after the player is made.
	/// </summary>
	private void beginNewGame() {
		WorldData.Companys.Traveler.MakePlayer(this.inputName, this.inputFamily, this.inputSex, this.appearance, this.personality, this.isSetGlass);
		WorldData.Companys.Traveler.CleanOldTravelPC();
		WorldData.LoadCurrentAreaScene();
		WorldData.TelopMessages.EnableTelop();

		WorldData.PopOldPlayerEnv();

		User.RollbackRepaymentItem();
	}
}
