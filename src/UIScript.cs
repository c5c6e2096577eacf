/*
 * Drives the level editor's on-screen controls: a collapsible panel of element buttons that
 * chooses which prefab GameController places, plus the delete, gravity, settings and brush colour
 * modes. Start fills the element button list and the button-to-prefab map, preselects the tennis
 * ball and collapses the panel. Collapsing moves and shrinks the chosen element, delete and save
 * buttons into a narrow column and stores their original rects, which expanding restores. Mode
 * state is split between local fields (settings window, brush colour mode, activated button) and
 * flags on GameController.instance (delete mode, gravity mode, panel open, chosen prefab).
 * Switching the delete, gravity or settings mode on switches the others off and clears the
 * selected element, and the back button tears the editor down and destroys this canvas.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Linq;

/// <summary>
/// Expects GameController.instance to exist before Start runs, because Start reads its prefab
/// fields and flags. Nearly every method reads or writes that shared state.
/// </summary>
public class UIScript : MonoBehaviour {

	public Text DebugText;

	public Text TitleText;
	public Text DescriptionText;

	public Button deleteButton;
	public Button deleteAllButton;
	public Button deleteLastButton;

	public Button saveLeveleButton;

	public GameObject panelOfElements;

	public Button buttonShowElementsPanel;

	public GameObject panelDescription;

	//init -------------------------------------------------
	List<Button> panelElementsButtonsList;

	/// <summary>
	/// Filled in Start. ElementButtonClicked indexes it for every newly activated button except the
	/// maze button, which has no entry. A new element button needs an entry here as well as a case
	/// in the ElementButtonClicked switch, or the lookup throws KeyNotFoundException.
	/// </summary>
	private Dictionary<Button, GameObject> buttonPrefabMap = new Dictionary<Button, GameObject>();

	public Button buttonBoxElement;
	public Button buttonBronzeBallElement;
	public Button buttonTennisBallElement;
	public Button buttonAirBallElement;
	public Button buttonBounceCircleElement;
	public Button buttonCrossElement;
	public Button buttonGeneratorElement;
	public Button buttonFireBallElement;
	public Button buttonIcePlatformElement;
	public Button buttonStonePlatformElement;
	public Button buttonWoodPlatformElement;
	public Button buttonSpeedLineElement;
	public Button buttonSpeedLineOrangeElement;
	public Button buttonTeleportElement;
	public Button buttonStartElement;
	public Button buttonFinishElement;
	public Button buttonEnergeticBallElement;
	public Button buttonEnergeticDoorButtonElement;
	public Button buttonEnergeticDoorElement;
	public Button buttonPlateElement;

	/// <summary>
	/// The colour picker listener tints the second Image that GetComponentsInChildren returns for
	/// this button with the current brush colour.
	/// </summary>
	public Button buttonBrushElement;

	//null elements
	public Button buttonMazeElement;

	public Button GravityButton;
	public Button AccelerometerGravityButton;
	public Button ManualGravityButton;
	public Button AccelerometerDefaultGravityButton;
	public Button AccelerometerCalibrateGravityButton;

	public Button SettingsButton; 
	public Text EditDynamicObjectsText;
	public Button EditDynamicObjectsButton;
	public Text EditKinematicObjectsText;
	public Button EditKinematicObjectsButton;
	public Text AutoSnapAngleText;
	public Button AutoSnapAngleButton;

	public Button ManualGrXToZeroButton;
	public Button ManualGrYToZeroButton;

	public Button ImportButton;
	public Button ExportButton;

	/// <summary>
	/// The element button currently shown with the gold sprite, or null when nothing is chosen. Its
	/// prefab is GameController.instance.chosenPrefab. When the panel collapses, it becomes the hot
	/// button unless it is null or the delete button.
	/// </summary>
	private Button activatedButtonElement;

	//-----------------------
	private Button chosenHotButtonElement;
	/// <summary>
	/// These hold the hot element button's anchored position and size from before the collapse, so
	/// ExpandPanelOfELements can put the button back where the layout had it.
	/// </summary>
	private Vector2 hotButtonElementAnchoredPositionBuffer;
	private Vector2 hotButtonElementSizeDeltaBuffer;

	/// <summary>
	/// Set to deleteButton on the first collapse and never changed afterwards. Its two buffers work
	/// the same way as the element buffers.
	/// </summary>
	private Button chosenHotButtonDelete;
	private Vector2 hotButtonDeleteAnchoredPositionBuffer;
	private Vector2 hotButtonDeleteSizeDeltaBuffer;

	/// <summary>
	/// Set to saveLeveleButton on the first collapse. Its buffers store the rect that the expand
	/// step restores.
	/// </summary>
	private Button chosenHotButtonSaveLevel;
	private Vector2 hotButtonSaveLevelAnchoredPositionBuffer;
	private Vector2 hotButtonSaveLevelSizeDeltaBuffer;

	public Text ManualGravityText;

	public Button backButton;

	/// <summary>
	/// Kept locally, unlike the delete and gravity flags, which live on GameController.instance.
	/// Only SettingsButtonTouched flips it.
	/// </summary>
	private bool isSettingsWindowActive = false;

	public InputField DebugInputField;

	public Text InAppText;
	public Button InAppButton;

	public GameObject prefabColorPicker;
	public ColorPicker colorPickerSript;

	public Button BrushColorButton;
	public Text BrushColorText;

	/// <summary>
	/// Gravity mode uses the small height. Delete mode, settings mode and element selection all use
	/// the large one. Only the height is changed; the panel width is kept.
	/// </summary>
	private float descriptionPanelHeightSmall = 250;
	private float descriptionPanelHeightLarge = 700;

	/// <summary>
	/// True while a colour picker instance exists under panelDescription. BrushColorButtonTouched
	/// flips it, and every other mode closes the picker through that same method.
	/// </summary>
	private bool isBrushColorMode;

	// Use this for initialization
	public void Start () {

		// This list exists only so setButtonsAndPanelsActive can show or hide all element buttons
		// together. The maze button is left out and toggled separately.
		panelElementsButtonsList = new List<Button>();

		panelElementsButtonsList.Add(buttonBoxElement);
		panelElementsButtonsList.Add(buttonBronzeBallElement);
		panelElementsButtonsList.Add(buttonTennisBallElement);
		panelElementsButtonsList.Add(buttonAirBallElement);
		panelElementsButtonsList.Add(buttonBounceCircleElement);
		panelElementsButtonsList.Add(buttonCrossElement);
		panelElementsButtonsList.Add(buttonGeneratorElement);
		panelElementsButtonsList.Add(buttonFireBallElement);
		panelElementsButtonsList.Add(buttonIcePlatformElement);
		panelElementsButtonsList.Add(buttonStonePlatformElement);
		panelElementsButtonsList.Add(buttonWoodPlatformElement);
		panelElementsButtonsList.Add(buttonSpeedLineElement);
		panelElementsButtonsList.Add(buttonSpeedLineOrangeElement);
		panelElementsButtonsList.Add(buttonTeleportElement);
		panelElementsButtonsList.Add(buttonStartElement);
		panelElementsButtonsList.Add(buttonFinishElement);
		panelElementsButtonsList.Add(buttonEnergeticBallElement);
		panelElementsButtonsList.Add(buttonEnergeticDoorButtonElement);
		panelElementsButtonsList.Add(buttonEnergeticDoorElement);
		panelElementsButtonsList.Add(buttonPlateElement);
		panelElementsButtonsList.Add(buttonBrushElement);

		// Each field added here must reference a distinct, assigned Button, because Dictionary.Add
		// throws on a null or repeated key.
		buttonPrefabMap.Add(buttonBoxElement, GameController.instance.prefabBoxElement);
		buttonPrefabMap.Add(buttonBronzeBallElement, GameController.instance.prefabBronzeBallElement);
		buttonPrefabMap.Add(buttonTennisBallElement, GameController.instance.prefabTennisBallElement);
		buttonPrefabMap.Add(buttonAirBallElement, GameController.instance.prefabAirBallElement);
		buttonPrefabMap.Add(buttonBounceCircleElement, GameController.instance.prefabBounceCircleElement);
		buttonPrefabMap.Add(buttonCrossElement, GameController.instance.prefabCrossElement);
		buttonPrefabMap.Add(buttonGeneratorElement, GameController.instance.prefabGeneratorElement);
		buttonPrefabMap.Add(buttonFireBallElement, GameController.instance.prefabFireBallElement);
		buttonPrefabMap.Add(buttonIcePlatformElement, GameController.instance.prefabIcePlatformElement);
		buttonPrefabMap.Add(buttonStonePlatformElement, GameController.instance.prefabStonePlatformElement);
		buttonPrefabMap.Add(buttonWoodPlatformElement, GameController.instance.prefabWoodPlatformElement);
		buttonPrefabMap.Add(buttonSpeedLineElement, GameController.instance.prefabSpeedLineElement);
		buttonPrefabMap.Add(buttonSpeedLineOrangeElement, GameController.instance.prefabSpeedLineOrangeElement);
		buttonPrefabMap.Add(buttonTeleportElement, GameController.instance.prefabTeleportElement);
		buttonPrefabMap.Add(buttonStartElement, GameController.instance.prefabStartElement);
		buttonPrefabMap.Add(buttonFinishElement, GameController.instance.prefabFinishElement);
		buttonPrefabMap.Add(buttonEnergeticBallElement, GameController.instance.prefabEnergeticBallElement);
		buttonPrefabMap.Add(buttonEnergeticDoorButtonElement, GameController.instance.prefabEnergeticDoorButtonElement);
		buttonPrefabMap.Add(buttonEnergeticDoorElement, GameController.instance.prefabEnergeticDoorElement);
		buttonPrefabMap.Add(buttonPlateElement, GameController.instance.prefabPlateElement);
		buttonPrefabMap.Add(buttonBrushElement, GameController.instance.prefabBrushElement);

		// Starts with delete mode off. SetDeleteButton(false) also hides the delete-all and
		// delete-last buttons and the title and description.
		GameController.instance.isDeleteMode = false;
		SetDeleteButton( GameController.instance.isDeleteMode );

		// The preselection has to come before the collapse below. CollapsePanelOfElements
		// dereferences chosenHotButtonElement, and that field is only ever filled from
		// activatedButtonElement. Because activatedButtonElement is still null here, this call
		// activates the tennis ball and sets its prefab as chosenPrefab.
		ElementButtonClicked("ButtonTennisBallElement");

		// The editor always opens with the panel collapsed. The collapse records the hot button's
		// current rects as the layout to restore on the first expand.
		GameController.instance.isPanelElementsOpen = false;
		SetPanelOfElements (GameController.instance.isPanelElementsOpen);
	}

	//debug method
	public void Reset()
	{
		// Reloads the currently loaded scene by its build index.
		Application.LoadLevel(Application.loadedLevel);
	}


	/// <summary>
	/// Each press flips the shared panel flag and then lays the panel out for the new state.
	/// </summary>
	public void ShowPanelButtonTouched()
	{
		// Because the flag is toggled, collapse and expand always alternate. The rect buffers
		// depend on this, since each collapse overwrites them.
		GameController.instance.isPanelElementsOpen = !GameController.instance.isPanelElementsOpen;
		SetPanelOfElements (GameController.instance.isPanelElementsOpen);
		// Reports a screen name through gaLogScreen that matches the new panel state: the element
		// panel screen when open, the plain creator screen when closed.
		if (GameController.instance.isPanelElementsOpen) {
			//log screen
			GameController.instance.gaLogScreen(GameController.gaScreenCreatorGameElementPanel);
		} else {
			//log screen
			GameController.instance.gaLogScreen(GameController.gaScreenCreatorGame);
		}
	}

	/// <summary>
	/// Branches on GameController.instance.isPanelElementsOpen rather than on the isOpen argument.
	/// Both callers pass that same flag, so the two always agree.
	/// </summary>
	private void SetPanelOfElements(bool isOpen)
	{
		if (!GameController.instance.isPanelElementsOpen) {
			CollapsePanelOfElements();
		} else {
			ExpandPanelOfELements();
		}
	}

	//collapsePanelOfElements
	private void CollapsePanelOfElements()
	{
		//image
		panelOfElements.GetComponent<Image>().enabled = false;
		//buttons
		setButtonsAndPanelsActive(false);

		// Any selected element other than the delete button becomes the hot button. If nothing is
		// selected, the hot button from the previous collapse stays in place.
		if ( activatedButtonElement != null && activatedButtonElement != deleteButton)
		{
			chosenHotButtonElement = activatedButtonElement;
		}
		// setButtonsAndPanelsActive(false) has just hidden every element button, so the hot one is
		// shown again here.
		chosenHotButtonElement.gameObject.SetActive(true);

		RectTransform rTr = chosenHotButtonElement.GetComponent<RectTransform>();

		// Each of the three hot buttons has its rect saved and is then set to 50 by 50 at x = -1.
		// The y positions are -10, -85 and -160, so the buttons stack in one column 75 units
		// apart.
		hotButtonElementAnchoredPositionBuffer = rTr.anchoredPosition;
		rTr.anchoredPosition = new Vector2(-1, -10);

		hotButtonElementSizeDeltaBuffer = rTr.sizeDelta;
		rTr.sizeDelta = new Vector2(50, 50);


		//delete button settings
		if ( chosenHotButtonDelete == null )
		{
			// This also covers a collapse made while delete mode is the current selection, since
			// the delete button is then excluded as the hot element button.
			chosenHotButtonDelete = deleteButton;
		}
		chosenHotButtonDelete.gameObject.SetActive(true);

		rTr = chosenHotButtonDelete.GetComponent<RectTransform>();
		hotButtonDeleteAnchoredPositionBuffer = rTr.anchoredPosition;
		rTr.anchoredPosition = new Vector2(-1, -85);

		hotButtonDeleteSizeDeltaBuffer = rTr.sizeDelta;
		rTr.sizeDelta = new Vector2(50, 50);

		//saveLevel button settings
		if ( chosenHotButtonSaveLevel == null)
		{
			chosenHotButtonSaveLevel = saveLeveleButton;
		}
		chosenHotButtonSaveLevel.gameObject.SetActive(true);

		rTr = chosenHotButtonSaveLevel.GetComponent<RectTransform>();
		hotButtonSaveLevelAnchoredPositionBuffer = rTr.anchoredPosition;
		rTr.anchoredPosition = new Vector2(-1, -160);

		hotButtonSaveLevelSizeDeltaBuffer = rTr.sizeDelta;
		rTr.sizeDelta = new Vector2(50, 50);

		// The back button is reachable only while the panel is collapsed. ExpandPanelOfELements
		// hides it again.
		backButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// Undoes the collapse, then rewrites every localized label from L each time the panel opens,
	/// so the labels follow the current language.
	/// </summary>
	private void ExpandPanelOfELements()
	{
		//image
		panelOfElements.GetComponent<Image>().enabled = true;
		//buttons
		setButtonsAndPanelsActive(true);
		//setting chosenHotButtonPosition
		RectTransform rTr = chosenHotButtonElement.GetComponent<RectTransform>();
		// chosenHotButtonElement only changes inside CollapsePanelOfElements. This restores the
		// same button that was moved, even if another element was activated while the panel was
		// collapsed.
		rTr.anchoredPosition = hotButtonElementAnchoredPositionBuffer;
		rTr.sizeDelta = hotButtonElementSizeDeltaBuffer;

		//setting deleteButtonPosition
		rTr = chosenHotButtonDelete.GetComponent<RectTransform>();
		rTr.anchoredPosition = hotButtonDeleteAnchoredPositionBuffer;
		rTr.sizeDelta = hotButtonDeleteSizeDeltaBuffer;

		//setting saveLevelButtonPosition
		rTr = chosenHotButtonSaveLevel.GetComponent<RectTransform>();
		rTr.anchoredPosition = hotButtonSaveLevelAnchoredPositionBuffer;
		rTr.sizeDelta = hotButtonSaveLevelSizeDeltaBuffer;

		//AccelerometerDefaultGravityButton
		AccelerometerDefaultGravityButton.GetComponentInChildren<Text>().text = L.defaultStr;
		//AccelerometerCalibrateGravityButton
		AccelerometerCalibrateGravityButton.GetComponentInChildren<Text>().text = L.calibrate;

		deleteAllButton.GetComponentInChildren<Text>().text = L.deleteAll;
		deleteLastButton.GetComponentInChildren<Text>().text = L.deleteLast;

		AccelerometerGravityButton.GetComponentInChildren<Text>().text = L.accelerometer;
		ManualGravityButton.GetComponentInChildren<Text>().text = L.manual;

		ManualGravityText.GetComponent<ManualGravityTextScript>().setText();

		EditDynamicObjectsText.text = L.editDynObjs;
		EditKinematicObjectsText.text = L.editKinObjs;
		AutoSnapAngleText.text = L.autosnapAngle;

		// Builds each label from L.setStr plus a literal axis suffix, giving for example L.setStr
		// followed by " x = 0".
		ManualGrXToZeroButton.GetComponentInChildren<Text>().text = L.setStr + " x = 0";
		ManualGrYToZeroButton.GetComponentInChildren<Text>().text = L.setStr + " y = 0";

		// Brings the settings toggles' text and sprites in line with GameController's flags, which
		// may have changed while the panel was closed.
		SetEditDynamicObjectsButton();
		SetEditKinematicObjectsButton ();
		SetAutoSnapAngleButton ();

		ImportButton.GetComponentInChildren<Text>().text = L.import;
		ExportButton.GetComponentInChildren<Text>().text = L.export;

		backButton.gameObject.SetActive(false);
	}

	//activate/deactivate buttons
	private void setButtonsAndPanelsActive(bool active)
	{
		// Shows or hides every control that belongs to the open panel. The hot buttons are
		// re-shown afterwards by the collapse step.
		foreach(Button panelElementsButton in panelElementsButtonsList)
		{
			panelElementsButton.gameObject.SetActive(active);
		}
		deleteButton.gameObject.SetActive(active);

		//gravity settings
		GravityButton.gameObject.SetActive(active);

		SettingsButton.gameObject.SetActive(active);

		// The gravity sub-panels are touched only while gravity mode is on, and only the panel for
		// the current gravity source. Hiding the manual panel destroys it, and showing it creates
		// it again from the prefab.
		if ( GameController.instance.isGravitySettingMode)
		{
			if (GameController.instance.isAccelerometerGravity)
			{
				GameController.instance.CalibrateAccelerometerPanelSetActive(active);
			}
			if ( GameController.instance.isManualGravity )
			{
				ManualGravityPanelSetActive( active );
			}
		}


		// The maze button is not in panelElementsButtonsList, so it is shown and hidden here on
		// its own.
		buttonMazeElement.gameObject.SetActive(active);


		saveLeveleButton.gameObject.SetActive(active);

		panelDescription.SetActive(active);

		ImportButton.gameObject.SetActive(active);
		ExportButton.gameObject.SetActive(active);

	}

	/// <summary>
	/// Converts the button name into its field with the switch. An unrecognised name leaves
	/// elementGUIButton null, and the whole call then does nothing.
	/// </summary>
	public void ElementButtonClicked(string buttonName)
	{
		Button elementGUIButton = null;
		switch( buttonName )
		{
		case("ButtonBoxElement"):
			{
				elementGUIButton = buttonBoxElement;
			}
			break;
		case("ButtonBronzeBallElement"):
			{
				elementGUIButton = buttonBronzeBallElement;
			}
			break;
		case("ButtonTennisBallElement"):
			{
				elementGUIButton = buttonTennisBallElement;
			}
			break;
		case("ButtonAirBallElement"):
			{
				elementGUIButton = buttonAirBallElement;
			}
			break;

		case("ButtonBounceCircleElement"):
			{
				elementGUIButton = buttonBounceCircleElement;
			}
			break;
		case("ButtonCrossElement"):
			{
				elementGUIButton = buttonCrossElement;
			}
			break;
		case("ButtonGeneratorElement"):
			{
				elementGUIButton = buttonGeneratorElement;
			}
			break;
		case("ButtonFireBallElement"):
			{
				elementGUIButton = buttonFireBallElement;
			}
			break;
		case("ButtonIcePlatformElement"):
			{
				elementGUIButton = buttonIcePlatformElement;
			}
			break;
		case("ButtonStonePlatformElement"):
			{
				elementGUIButton = buttonStonePlatformElement;
			}
			break;
		case("ButtonWoodPlatformElement"):
			{
				elementGUIButton = buttonWoodPlatformElement;
			}
			break;
		case("ButtonSpeedLineElement"):
			{
				elementGUIButton = buttonSpeedLineElement;
			}
			break;
		case("ButtonSpeedLineOrangeElement"):
			{
				elementGUIButton = buttonSpeedLineOrangeElement;
			}
			break;
		case("ButtonTeleportElement"):
			{
				elementGUIButton = buttonTeleportElement;
			}
			break;

		case("ButtonStartElement"):
			{
				elementGUIButton = buttonStartElement;
			}
			break;
		case("ButtonFinishElement"):
			{
				elementGUIButton = buttonFinishElement;
			}
			break;
		case("ButtonEnergeticBallElement"):
			{
				elementGUIButton = buttonEnergeticBallElement;
			}
			break;
		case("ButtonEnergeticDoorButtonElement"):
			{
				elementGUIButton = buttonEnergeticDoorButtonElement;
			}
			break;
		case("ButtonEnergeticDoorElement"):
			{
				elementGUIButton = buttonEnergeticDoorElement;
			}
			break;

		case("ButtonPlateElement"):
			{
				elementGUIButton = buttonPlateElement;
			}
			break;


		case("ButtonBrushElement"):
			{
				elementGUIButton = buttonBrushElement;
			}
				break;

		case("ButtonMazeElement"):
			{
				elementGUIButton = buttonMazeElement;
			}
				break;
		}

		// Before a selection changes, any open delete, settings or gravity mode is closed through
		// its own toggle method. An element selection and those modes are never shown together.
		if ( elementGUIButton != null)
		{
			if ( GameController.instance.isDeleteMode )
			{
				DeleteButtonTouched();
			}
			if ( isSettingsWindowActive )
			{
				SettingsButtonTouched();
			}

			if (GameController.instance.isGravitySettingMode)
			{
				GravityButtonTouched();
			}

			// The maze is generated on every click of its button, including when the maze is
			// already the active choice.
			if ( elementGUIButton == buttonMazeElement )
			{
				GameController.instance.generateMaze();
			}

			// The brush colour picker closes when another element is clicked, or when the brush is
			// clicked while it is already active, which deselects it. It stays open only if the
			// brush is clicked while not active.
			if ( isBrushColorMode )
			{
				if (elementGUIButton != buttonBrushElement 
				     || (elementGUIButton == buttonBrushElement
				   && activatedButtonElement == elementGUIButton ) )
				{
					BrushColorButtonTouched();
				}
			}

			//setting prev. chosen button sprite to green
			if ( activatedButtonElement != null 
			    && !(elementGUIButton == buttonMazeElement && activatedButtonElement == elementGUIButton) )
			{
				GameController.setSpriteToButton( activatedButtonElement, GameController.instance.UIgreenButtonElementTexture);
				TitleText.gameObject.SetActive(false);
				DescriptionText.gameObject.SetActive(false);
				InAppText.gameObject.SetActive(false);
				InAppButton.gameObject.SetActive(false);

				BrushColorButton.gameObject.SetActive(false);
				BrushColorText.gameObject.SetActive(false);
			}
		
			// A different button becomes the new selection. Clicking the same button again
			// deselects it. For example, clicking the box twice first sets chosenPrefab to the box
			// prefab, then clears both activatedButtonElement and chosenPrefab.
			if ( activatedButtonElement != elementGUIButton )
			{
				activatedButtonElement = elementGUIButton;
				//setting new activated element gold sprite
				GameController.setSpriteToButton( activatedButtonElement, GameController.instance.UIgoldButtonElementTexture);


				if ( elementGUIButton != buttonMazeElement )
				{
					// Throws KeyNotFoundException for any button missing from buttonPrefabMap. The
					// maze is excluded by the check above.
					GameController.instance.chosenPrefab = buttonPrefabMap[activatedButtonElement];

					// When global.ppb is false and the prefab's tag is listed in ppBE, this shows
					// the purchase prompt. The element stays selected either way.
					if (!GameController.instance.global.ppb 
					    && GameController.instance.ppBE.Contains(GameController.instance.chosenPrefab.tag))
					{

						InAppText.gameObject.SetActive(true);
						InAppButton.gameObject.SetActive(true);
						InAppText.text = L.elemAvailPremiumPack;
						InAppButton.GetComponentInChildren<Text>().text = L.premiumPackFeatures;
					}

					//brush
					if ( GameController.instance.chosenPrefab.tag == "brush")
					{
						//Button
						BrushColorButton.gameObject.SetActive(true);
						BrushColorButton.GetComponent<Image>().color = GameController.instance.brushColor;
						BrushColorButton.GetComponentInChildren<Text>().text = "#" + HexColorField.ColorToHexWithAlpha( GameController.instance.brushColor );
						//Text
						BrushColorText.gameObject.SetActive(true);
						BrushColorText.text = L.color;
					}

				}
				else
				{
					GameController.instance.chosenPrefab = null;
				}
				//setting description

				panelDescription.transform.GetComponent<RectTransform>().sizeDelta = new Vector2( panelDescription.transform.GetComponent<RectTransform>().sizeDelta.x, descriptionPanelHeightLarge);


				TitleText.gameObject.SetActive(true);
				DescriptionText.gameObject.SetActive(true);

				// Most descriptions open with an object kind line (dynamic, kinematic or sensor),
				// then a description line. The maze and brush have only a description, and the box
				// and tennis ball list density and spring ability instead. Both speed lines share
				// one title and differ only in their description text.
				if ( elementGUIButton == buttonMazeElement )
				{
					TitleText.text = L.maze.ToUpper();
					DescriptionText.text = L.description + ":\n" + L.mazeDescr;
				}
				else if ( elementGUIButton == buttonBronzeBallElement )
				{
					TitleText.text = L.bronzeBall.ToUpper();
					DescriptionText.text = L.dynamic + " " + L.objectStr + "\n" + L.density + " - " + L.high + "\n" + L.springAbility + " - " + L.low + "\n" + L.description + ":\n" + L.bronzeBallDescr;
				}
				else if ( elementGUIButton == buttonBoxElement )
				{
					TitleText.text = L.box.ToUpper();
					DescriptionText.text = L.dynamic + " " + L.objectStr + "\n" + L.density + " - " + L.high + "\n" + L.springAbility + " - " + L.low;
				}
				else if ( elementGUIButton == buttonTennisBallElement )
				{
					TitleText.text = L.tennisBall.ToUpper();
					DescriptionText.text = L.dynamic + " " + L.objectStr + "\n" + L.density + " - " + L.low + "\n" + L.springAbility + " - " + L.high;
				}
				else if ( elementGUIButton == buttonAirBallElement )
				{
					TitleText.text = L.airBall.ToUpper();
					DescriptionText.text = L.kinematic + " " + L.objectStr + "\n"  + L.description + ":\n"  + L.airBallDescr;
				}
					
				//magnet
				else if ( elementGUIButton == buttonEnergeticBallElement )
				{
					TitleText.text = L.magnet.ToUpper();
					DescriptionText.text = L.kinematic + " " + L.objectStr + "\n" + L.description + ":\n" + L.magnetDescr;
				}
				else if ( elementGUIButton == buttonGeneratorElement )
				{
					TitleText.text = L.generator.ToUpper();
					DescriptionText.text = L.kinematic + " " + L.objectStr + "\n" + L.description + ":\n" + L.generatorDescr;
				}
				else if ( elementGUIButton == buttonBounceCircleElement )
				{
					TitleText.text = L.bounceBall.ToUpper();
					DescriptionText.text = L.kinematic + " " + L.objectStr + "\n" + L.description + ":\n" + L.bounceBallDescr;
				}
				else if ( elementGUIButton == buttonEnergeticDoorElement )
				{
					TitleText.text = L.energeticDoor.ToUpper();
					DescriptionText.text = L.kinematic + " " + L.objectStr + "\n" + L.description + ":\n"  + L.energeticDoorDescr;
				}
				else if ( elementGUIButton == buttonEnergeticDoorButtonElement )
				{
					TitleText.text = L.energeticDoorButton.ToUpper();
					DescriptionText.text = L.sensor + " " + L.objectStr + "\n" + L.description + ":\n" + L.energeticDoorButtonDescr;
				}
				else if ( elementGUIButton == buttonPlateElement )
				{
					TitleText.text = L.plate.ToUpper();
					DescriptionText.text = L.kinematic + " " + L.objectStr + "\n" + L.description + ":\n" + L.plateDescr;
				}

					//brush
				else if ( elementGUIButton == buttonBrushElement )
				{
					TitleText.text = L.brush.ToUpper();
					DescriptionText.text = L.description + ":\n" + L.brushDesc;
				}


				else if ( elementGUIButton == buttonWoodPlatformElement )
				{
					TitleText.text = L.wood.ToUpper() + " " + L.platform.ToUpper();
					DescriptionText.text = L.kinematic + " " + L.objectStr + "\n" + L.description + ":\n" + L.woodPlatformDescr;
				}
				else if ( elementGUIButton == buttonStonePlatformElement )
				{
					TitleText.text = L.stone.ToUpper() + " " + L.platform.ToUpper();
					DescriptionText.text = L.kinematic + " " + L.objectStr + "\n" + L.description + ":\n" + L.stonePlatformDescr;
				}
				else if ( elementGUIButton == buttonIcePlatformElement )
				{
					TitleText.text = L.ice.ToUpper() + " " + L.platform.ToUpper();
					DescriptionText.text = L.kinematic + " " + L.objectStr + "\n" + L.description + ":\n" + L.icePlatformDescr;
				}
				else if ( elementGUIButton == buttonTeleportElement )
				{
					TitleText.text = L.teleport.ToUpper();
					DescriptionText.text = L.sensor + " " + L.objectStr + "\n" + L.description + ":\n" + L.teleportDescr;
				}
				else if ( elementGUIButton == buttonCrossElement )
				{
					TitleText.text = L.cross.ToUpper();
					DescriptionText.text = L.kinematic + " " + L.objectStr + "\n" + L.description + ":\n" + L.crossDescr;
				}
				else if ( elementGUIButton == buttonSpeedLineElement )
				{
					TitleText.text = L.speedLine.ToUpper();
					DescriptionText.text = L.sensor + " " + L.objectStr + "\n" + L.description + ":\n" + L.speedLineGreenDescr;
				}
				else if ( elementGUIButton == buttonSpeedLineOrangeElement )
				{
					TitleText.text = L.speedLine.ToUpper();
					DescriptionText.text = L.sensor + " " + L.objectStr + "\n" + L.description + ":\n" + L.speedLineOrangeDescr;
				}
				else if ( elementGUIButton == buttonStartElement )
				{
					TitleText.text = L.start.ToUpper();
					DescriptionText.text = L.sensor + " " + L.objectStr + "\n" + L.description + ":\n" + L.startDescr;
				}
				else if ( elementGUIButton == buttonFinishElement )
				{
					TitleText.text = L.finish.ToUpper();
					DescriptionText.text = L.sensor + " " + L.objectStr + "\n" + L.description + ":\n" + L.finishDescr;
				}
				else if ( elementGUIButton == buttonFireBallElement )
				{
					TitleText.text = L.fireBall.ToUpper();
					DescriptionText.text = L.kinematic + " " + L.objectStr + "\n" + L.description + ":\n" + L.fireballDescr;
				}
			}
			else
			{
				// On a second click, any element except the maze loses its selection. chosenPrefab
				// is cleared in every case, including the maze, which never has a prefab.
				if ( elementGUIButton != buttonMazeElement )
				{
					activatedButtonElement = null;
				}

				GameController.instance.chosenPrefab = null;
			}
		}
	}

	public void AccelerometerDefaultGravityButtonTouched()
	{
		GameController.instance.AccelerometerSetDefault ();
	}

	public void AccelerometerCalibrateGravityButtonTouched()
	{

		GameController.instance.AccelerometerCalibrate ();
	}

	/// <summary>
	/// Acts only when switching over from manual gravity. It sets the flags, swaps the gold and
	/// green sprites, shows the accelerometer controls, and hides the manual ones, destroying the
	/// manual gravity panel.
	/// </summary>
	public void AccelerometerGravityButtonTouched()
	{
		if (!GameController.instance.isAccelerometerGravity)
		{
			setAccelerometerGravity();

			GameController.setSpriteToButton(AccelerometerGravityButton, GameController.instance.UIgoldButtonTexture);
			GameController.setSpriteToButton(ManualGravityButton, GameController.instance.UIgreenButtonTexture);

			AccelerometerDefaultGravityButton.gameObject.SetActive(true);
			AccelerometerCalibrateGravityButton.gameObject.SetActive(true);

			ManualGrXToZeroButton.gameObject.SetActive(false);
			ManualGrYToZeroButton.gameObject.SetActive(false);

			ManualGravityText.gameObject.SetActive(false);
			ManualGravityPanelSetActive(false);

			GameController.instance.CalibrateAccelerometerPanelSetActive(true);
		}
	}

	/// <summary>
	/// Makes the accelerometer the gravity source. On desktop device types it also writes x = 0 and
	/// y = -9.8 into the manual gravity values and applies them through setManualGravity.
	/// </summary>
	private void setAccelerometerGravity()
	{
		GameController.instance.isAccelerometerGravity = true;
		GameController.instance.isManualGravity = false;

		if ( SystemInfo.deviceType == DeviceType.Desktop )
		{	
			GameController.instance.manualGravityX = 0;
			GameController.instance.manualGravityY = -9.8f;

			GameController.instance.setManualGravity();

		}
	}


	/// <summary>
	/// Zeroes one axis, reapplies manual gravity and moves the panel's pointer. These buttons are
	/// shown only together with the manual gravity panel, which these calls dereference through
	/// GetComponent.
	/// </summary>
	public void ManualGrXToZeroButtonTouched()
	{
		GameController.instance.manualGravityX = 0;
		GameController.instance.setManualGravity();
		GameController.instance.ManualGravityPanel.GetComponent<ManualGravityScript>().setPointer();
	}

	public void ManualGrYToZeroButtonTouched()
	{
		GameController.instance.manualGravityY = 0;
		GameController.instance.setManualGravity();
		GameController.instance.ManualGravityPanel.GetComponent<ManualGravityScript>().setPointer();
	}

	/// <summary>
	/// Mirror of the accelerometer switch. It also applies the stored manual gravity values
	/// straight away through setManualGravity.
	/// </summary>
	public void ManualGravityButtonTouched()
	{
		if (!GameController.instance.isManualGravity)
		{
			GameController.instance.isManualGravity = true;
			GameController.instance.isAccelerometerGravity = false;

			GameController.setSpriteToButton(AccelerometerGravityButton, GameController.instance.UIgreenButtonTexture);
			GameController.setSpriteToButton(ManualGravityButton, GameController.instance.UIgoldButtonTexture);

			ManualGrXToZeroButton.gameObject.SetActive(true);
			ManualGrYToZeroButton.gameObject.SetActive(true);

			AccelerometerDefaultGravityButton.gameObject.SetActive(false);
			AccelerometerCalibrateGravityButton.gameObject.SetActive(false);

			ManualGravityText.gameObject.SetActive(true);
			ManualGravityPanelSetActive(true);

			GameController.instance.CalibrateAccelerometerPanelSetActive(false);

			GameController.instance.setManualGravity();
		}
	}

	/// <summary>
	/// Each of the three settings toggles flips a GameController flag and then redraws its button.
	/// The button shows L.on with the green sprite when the flag is true, and L.off with the red
	/// sprite when it is false.
	/// </summary>
	public void AutoSnapAngleButtonTouched()
	{
		GameController.instance.isAutoSnap = !GameController.instance.isAutoSnap;
		SetAutoSnapAngleButton ();
	}

	public void SetAutoSnapAngleButton()
	{
		if ( GameController.instance.isAutoSnap  )
		{
			AutoSnapAngleButton.transform.GetComponentInChildren<Text>().text = L.on;
			GameController.setSpriteToButton(AutoSnapAngleButton, GameController.instance.UIgreenButtonTexture);
		}
		else
		{
			AutoSnapAngleButton.transform.GetComponentInChildren<Text>().text = L.off;
			GameController.setSpriteToButton(AutoSnapAngleButton, GameController.instance.UIredButtonTexture);
		}
	}

	public void EditDynamicObjectsButtonTouched()
	{
		GameController.instance.isEditDynamicObjectsActive = !GameController.instance.isEditDynamicObjectsActive;
		SetEditDynamicObjectsButton();
	}

	public void SetEditDynamicObjectsButton()
	{
		if ( GameController.instance.isEditDynamicObjectsActive  )
		{
			EditDynamicObjectsButton.transform.GetComponentInChildren<Text>().text = L.on;
			GameController.setSpriteToButton(EditDynamicObjectsButton, GameController.instance.UIgreenButtonTexture);
		}
		else
		{
			EditDynamicObjectsButton.transform.GetComponentInChildren<Text>().text = L.off;
			GameController.setSpriteToButton(EditDynamicObjectsButton, GameController.instance.UIredButtonTexture);
		}
	}

	public void EditKinematicObjectsButtonTouched()
	{
		GameController.instance.isEditKinematicObjectsActive = !GameController.instance.isEditKinematicObjectsActive;
		SetEditKinematicObjectsButton();
	}

	public void SetEditKinematicObjectsButton()
	{
		if ( GameController.instance.isEditKinematicObjectsActive  )
		{
			EditKinematicObjectsButton.transform.GetComponentInChildren<Text>().text = L.on;
			GameController.setSpriteToButton(EditKinematicObjectsButton, GameController.instance.UIgreenButtonTexture);
		}
		else
		{
			EditKinematicObjectsButton.transform.GetComponentInChildren<Text>().text = L.off;
			GameController.setSpriteToButton(EditKinematicObjectsButton, GameController.instance.UIredButtonTexture);
		}
	}

	public void SettingsButtonTouched()
	{
		isSettingsWindowActive = !isSettingsWindowActive;
		SetSettingsButton( isSettingsWindowActive );
	}

	/// <summary>
	/// Opening settings closes the gravity and delete modes by calling their toggles. Those toggles
	/// take their off branch, which calls no other toggle, so the mutual closing stops after one
	/// level.
	/// </summary>
	public void SetSettingsButton(bool active)
	{

		EditDynamicObjectsButton.gameObject.SetActive(active);
		EditDynamicObjectsText.gameObject.SetActive(active);
		EditKinematicObjectsButton.gameObject.SetActive(active);
		EditKinematicObjectsText.gameObject.SetActive(active);
		AutoSnapAngleText.gameObject.SetActive(active);
		AutoSnapAngleButton.gameObject.SetActive(active);

		if ( active )
		{
			panelDescription.transform.GetComponent<RectTransform>().sizeDelta = new Vector2( panelDescription.transform.GetComponent<RectTransform>().sizeDelta.x, descriptionPanelHeightLarge );
			//disable other UI panels
			//gravity
			if ( GameController.instance.isGravitySettingMode )
			{
				GravityButtonTouched();
			}
			//delete
			if ( GameController.instance.isDeleteMode )
			{
				DeleteButtonTouched();
			}

			// Hides the brush colour controls and closes any open picker, because settings
			// replaces the element view.
			BrushColorButton.gameObject.SetActive(false);
			BrushColorText.gameObject.SetActive(false);

			if ( isBrushColorMode )
			{
				BrushColorButtonTouched();
			}


			//disable choosen object option
			if ( activatedButtonElement != null )
			{
				//elements
				GameController.setSpriteToButton( activatedButtonElement, GameController.instance.UIgreenButtonElementTexture );
				
				DescriptionText.gameObject.SetActive(false);

				InAppText.gameObject.SetActive(false);
				InAppButton.gameObject.SetActive(false);

			}
			// Clears the selection even when nothing was selected. The title is then reused for
			// the settings heading while the description stays hidden.
			activatedButtonElement = null;
			GameController.instance.chosenPrefab = null;

			GameController.setSpriteToButton(SettingsButton, GameController.instance.UIgoldButtonTexture);

			TitleText.gameObject.SetActive(true);
			TitleText.text = L.settingsStr;
		}
		else
		{
			GameController.setSpriteToButton(SettingsButton, GameController.instance.UIgreenButtonTexture);
			TitleText.gameObject.SetActive(false);
		}
	}

	public void GravityButtonTouched()
	{
		GameController.instance.isGravitySettingMode = !GameController.instance.isGravitySettingMode;
		SetGravityButton( GameController.instance.isGravitySettingMode );
	}

	/// <summary>
	/// Shows the source choice buttons. The remaining controls depend on which of the two mutually
	/// set flags, isAccelerometerGravity or isManualGravity, is true.
	/// </summary>
	private void SetGravityButton(bool active)
	{
		AccelerometerGravityButton.gameObject.SetActive(active);
		ManualGravityButton.gameObject.SetActive(active);

		if ( active )
		{
			// Uses the small description panel height so the gravity controls and panels have
			// room.
			panelDescription.transform.GetComponent<RectTransform>().sizeDelta = new Vector2( panelDescription.transform.GetComponent<RectTransform>().sizeDelta.x, descriptionPanelHeightSmall );

			if ( GameController.instance.isAccelerometerGravity )
			{
				AccelerometerDefaultGravityButton.gameObject.SetActive(true);
				AccelerometerCalibrateGravityButton.gameObject.SetActive(true);
				ManualGravityText.gameObject.SetActive(false);



				GameController.setSpriteToButton(AccelerometerGravityButton, GameController.instance.UIgoldButtonTexture);
				GameController.setSpriteToButton(ManualGravityButton, GameController.instance.UIgreenButtonTexture);


				GameController.instance.CalibrateAccelerometerPanelSetActive(true);
			}
			if ( GameController.instance.isManualGravity )
			{
				ManualGravityPanelSetActive( true );
				ManualGravityText.gameObject.SetActive(true);

				ManualGrXToZeroButton.gameObject.SetActive(true);
				ManualGrYToZeroButton.gameObject.SetActive(true);

				GameController.setSpriteToButton(AccelerometerGravityButton, GameController.instance.UIgreenButtonTexture);
				GameController.setSpriteToButton(ManualGravityButton, GameController.instance.UIgoldButtonTexture);
			}
			//disable other UI panels
			//delete
			if ( GameController.instance.isDeleteMode )
			{
				DeleteButtonTouched();
			}
			//settings
			if ( isSettingsWindowActive )
			{
				SettingsButtonTouched();
			}

			BrushColorButton.gameObject.SetActive(false);
			BrushColorText.gameObject.SetActive(false);

			if ( isBrushColorMode )
			{
				BrushColorButtonTouched();
			}



			//disable choosen object option
			if ( activatedButtonElement != null )
			{
				//elements
				GameController.setSpriteToButton( activatedButtonElement, GameController.instance.UIgreenButtonElementTexture );
				
				DescriptionText.gameObject.SetActive(false);

				InAppText.gameObject.SetActive(false);
				InAppButton.gameObject.SetActive(false);
			}
			// The selection is always cleared. While gravity mode is open, no prefab is chosen for
			// placement.
			activatedButtonElement = null;
			GameController.instance.chosenPrefab = null;

			GameController.setSpriteToButton(GravityButton, GameController.instance.UIgoldButtonTexture);

			TitleText.gameObject.SetActive(true);
			TitleText.text = L.gravitySettings;
		}
		else 
		{
			GameController.setSpriteToButton(GravityButton, GameController.instance.UIgreenButtonTexture);
			TitleText.gameObject.SetActive(false);

			AccelerometerDefaultGravityButton.gameObject.SetActive(false);
			AccelerometerCalibrateGravityButton.gameObject.SetActive(false);
			ManualGrXToZeroButton.gameObject.SetActive(false);
			ManualGrYToZeroButton.gameObject.SetActive(false);

			ManualGravityText.gameObject.SetActive(false);

			ManualGravityPanelSetActive(false);

			GameController.instance.CalibrateAccelerometerPanelSetActive(false);
		}
	}

	public void BrushColorButtonTouched()
	{
		isBrushColorMode = !isBrushColorMode;

		SetBrushColorButton( isBrushColorMode );
	}

	/// <summary>
	/// A fresh picker is instantiated each time the mode opens and is parented under
	/// panelDescription with worldPositionStays false, so it takes the parent's local layout. It
	/// starts at GameController's current brush colour.
	/// </summary>
	private void SetBrushColorButton(bool active)
	{
		if ( active )
		{
			GameObject currColorPicker = Instantiate(prefabColorPicker); 

			currColorPicker.transform.SetParent(panelDescription.transform, false);

			colorPickerSript = currColorPicker.GetComponent<ColorPicker>();
			colorPickerSript.CurrentColor = GameController.instance.brushColor;


			// Every picker change updates the colour button's fill and hex text, the brush
			// element's icon and GameController.brushColor together, so the next brush stroke uses
			// the new colour.
			colorPickerSript.onValueChanged.AddListener(delegate (Color color) {
					BrushColorButton.GetComponent<Image>().color = color;
					BrushColorButton.GetComponentInChildren<Text>().text = "#" +  HexColorField.ColorToHexWithAlpha( color );

					buttonBrushElement.GetComponentsInChildren<Image>()[1].color = color;

					GameController.instance.brushColor = color;
			});
		}
		else if ( colorPickerSript != null )
		{
			// Closing destroys the picker object. The null check means a close when no picker
			// exists does nothing.
			Destroy( colorPickerSript.gameObject );
			colorPickerSript = null;
		}
	}

	public void DeleteButtonTouched()
	{
		GameController.instance.isDeleteMode = !GameController.instance.isDeleteMode;
		SetDeleteButton( GameController.instance.isDeleteMode );
	}

	/// <summary>
	/// Opening delete mode shows the delete-all and delete-last buttons, closes the brush picker,
	/// gravity mode and settings, and clears the selection. Unlike settings and gravity, it leaves
	/// the description visible, showing how to delete.
	/// </summary>
	private void SetDeleteButton(bool active)
	{
		if ( active )
		{
			panelDescription.transform.GetComponent<RectTransform>().sizeDelta = new Vector2( panelDescription.transform.GetComponent<RectTransform>().sizeDelta.x, descriptionPanelHeightLarge );

			deleteAllButton.gameObject.SetActive(true);
			deleteLastButton.gameObject.SetActive(true);

			BrushColorButton.gameObject.SetActive(false);
			BrushColorText.gameObject.SetActive(false);

			if ( isBrushColorMode )
			{
				BrushColorButtonTouched();
			}


			//disable other UI panels
			//gravity
			if ( GameController.instance.isGravitySettingMode )
			{
				GravityButtonTouched();
			}
			//settings
			if ( isSettingsWindowActive )
			{
				SettingsButtonTouched();
			}


			//disable choosen object option
			if ( activatedButtonElement != null )
			{
				//elements
				GameController.setSpriteToButton( activatedButtonElement, GameController.instance.UIgreenButtonElementTexture );

				InAppText.gameObject.SetActive(false);
				InAppButton.gameObject.SetActive(false);

			}
			activatedButtonElement = null;
			GameController.instance.chosenPrefab = null;

			GameController.setSpriteToButton(deleteButton, GameController.instance.UIgoldButtonTexture);

			TitleText.gameObject.SetActive(true);
			TitleText.text = L.deleteObjects;

			DescriptionText.gameObject.SetActive(true);
			DescriptionText.text = L.deleteByTouchingOrDragging;
		}
		else
		{
			// Closing hides the title and description as well, so after this no element info is
			// shown until an element is chosen again.
			GameController.setSpriteToButton(deleteButton, GameController.instance.UIgreenButtonTexture);
			TitleText.gameObject.SetActive(false);
			DescriptionText.gameObject.SetActive(false);

			deleteAllButton.gameObject.SetActive(false);
			deleteLastButton.gameObject.SetActive(false);

		}
	}

	public void DeleteAllButtonTouched()
	{
		GameController.instance.DeleteAllObjects();
	}

	public void DeleteLastButtonTouched()
	{
		GameController.instance.DeleteLastObject();
	}

	/// <summary>
	/// Saves under GameController's current level name and shows a toast chosen by SaveLevel's
	/// boolean result.
	/// </summary>
	public void SaveLevelButtonTouched()
	{
		if (GameController.instance.SaveLevel(GameController.instance.currentLevelName, true))
		{
			Toast.Show(L.levelSuccesfullySaved);
		}
		else
		{
			Toast.Show(L.errorWhileSavingFile);
		}
	}

	/// <summary>
	/// Import and export each instantiate a new file browser and store it on GameController,
	/// replacing any earlier reference, then open it in the matching dialog mode.
	/// </summary>
	public void ImportButtonTouched()
	{
		GameController.instance.FileBrowserScript = Instantiate(GameController.instance.prefabFileBrowser).GetComponent<FileBrowserScript>();
		GameController.instance.FileBrowserScript.Open(FileBrowserScript.DialogType.Import, true);
	}

	public void ExportButtonTouched()
	{
		GameController.instance.FileBrowserScript = Instantiate(GameController.instance.prefabFileBrowser).GetComponent<FileBrowserScript>();
		GameController.instance.FileBrowserScript.Open(FileBrowserScript.DialogType.Export, true);
	}

	/// <summary>
	/// Showing reactivates an existing manual gravity panel if it is inactive, or instantiates one
	/// from the prefab if none exists. Hiding destroys the panel and clears the reference, so the
	/// next show always builds a new one.
	/// </summary>
	private void ManualGravityPanelSetActive(bool active)
	{
		if (active)
		{
			if (GameController.instance.ManualGravityPanel != null)
			{
				if (!GameController.instance.ManualGravityPanel.activeSelf)
				{
					GameController.instance.ManualGravityPanel.SetActive(active);
				}
			}
			else
			{
				GameController.instance.ManualGravityPanel = Instantiate(GameController.instance.prefabManualGravityPanel);
			}
		}
		else
		{
			if (GameController.instance.ManualGravityPanel != null)
			{
				Destroy(GameController.instance.ManualGravityPanel);
				GameController.instance.ManualGravityPanel = null;
			}
		}
	}

	/// <summary>
	/// Leaves the editor. The steps run in order: clear the level, turn delete mode off, switch to
	/// accelerometer gravity, drop the selection and both edit flags, then bring back the menu
	/// canvas. Afterwards it restores the screen, sleep and ad settings and finally destroys this
	/// canvas.
	/// </summary>
	public void BackButtonTouched()
	{
		//delete level
		GameController.instance.DeleteAllObjects();
		//unchose destroy mode
		GameController.instance.isDeleteMode = false;
		SetDeleteButton( GameController.instance.isDeleteMode );
		//set accelerometer gravity
		setAccelerometerGravity();
		//unchose chosen object
		if ( activatedButtonElement != null )
		{
			GameController.setSpriteToButton( activatedButtonElement, GameController.instance.UIgreenButtonElementTexture );
			DescriptionText.gameObject.SetActive(false);

			InAppText.gameObject.SetActive(false);
			InAppButton.gameObject.SetActive(false);
		}
		activatedButtonElement = null;
		GameController.instance.chosenPrefab = null;

		GameController.instance.isEditKinematicObjectsActive = false;
		GameController.instance.isEditDynamicObjectsActive = false;



		// Reuses the existing menu canvas if there is one. Otherwise it creates a new canvas and
		// calls CreatorModeButtonTouched(true) on it.
		if ( GameController.instance.MenuCanvas != null )
		{
			GameController.instance.MenuCanvas.gameObject.SetActive(true);
		}
		else
		{
			GameController.instance.MenuCanvas = Instantiate(GameController.instance.prefabMenuCanvas).GetComponent<MenuCanvasScript>();
			GameController.instance.MenuCanvas.CreatorModeButtonTouched(true);

		}

		GameController.instance.setScreenAutoRotation(true);
		// Returns screen dimming to the device's own setting.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;

		GameController.instance.ShowInterstitial(true);
		GameController.instance.SetBannerVisibility(true, true);

		GameController.instance.UICanvas = null;
		//delete ui panel
		Destroy( this.gameObject  );
	}

	/// <summary>
	/// Drops the current selection without touching any mode or the title text. Other scripts can
	/// call it because it is public.
	/// </summary>
	public void unChoseChosenButton()
	{
		if ( activatedButtonElement != null )
		{
			GameController.setSpriteToButton( activatedButtonElement, GameController.instance.UIgreenButtonElementTexture);
			DescriptionText.gameObject.SetActive(false);

			InAppText.gameObject.SetActive(false);
			InAppButton.gameObject.SetActive(false);
		}
		
		activatedButtonElement = null;
		GameController.instance.chosenPrefab = null;	
	}

	/// <summary>
	/// Opens the purchase panel through GameController. This is the action of the prompt shown when
	/// a selected element needs the premium pack.
	/// </summary>
	public void InAppButtonTouched()
	{
		GameController.instance.OpenInAppPanel(string.Empty);
	}
}
