/*
 * Drives the settings panel. Labels and button states come from the localized strings in L and
 * from GameController.instance.global. Each toggle handler flips a flag in global, redraws its
 * button and saves. On Start it fills in the text and turns on the accelerometer calibration panel
 * through GameController, and the accelerometer buttons forward to GameController.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanelScript : MonoBehaviour {
	public Text LanguageText;
	public Button LanguageRuButton;
	public Button LanguageEnButton;
	public Button ShowFPSButton;
	public Button RestorePurchasesButton;
	public Text AccelerometerCalibrateText;
	public Button AccelerometerDefaultButton;
	public Button AccelerometerCalibrateButton;
	public Text ShowTimerInLabyrinthText;
	public Button ShowTimerInLabyrinthButton;

	void Start () {
		setStrings();
		GameController.instance.CalibrateAccelerometerPanelSetActive(true);
	}
	/// <summary>
	/// Refreshes every label from L, including the on/off and language button states, so rerunning
	/// it redraws the whole panel.
	/// </summary>
	public void setStrings() {
		LanguageText.text = L.language;
		RestorePurchasesButton.GetComponentInChildren<Text>().text = L.restorePurchases;
		SetShowFPSButton();
		setLanguageButtons();
		AccelerometerCalibrateText.text = L.accelerometerCalibration;
		AccelerometerDefaultButton.GetComponentInChildren<Text>().text = L.defaultStr;
		AccelerometerCalibrateButton.GetComponentInChildren<Text>().text = L.calibrate;
		ShowTimerInLabyrinthText.text = L.timerInLabyrinthMode;
		SetShowTimerInLabyrinthButton();
	}
	/// <summary>
	/// The active language's button gets the gold sprite and the other gets the green one; a
	/// language other than RU or EN leaves both sprites unchanged.
	/// </summary>
	public void setLanguageButtons() {
		if (GameController.instance.global.language == Language.RU) {
			GameController.setSpriteToButton(LanguageRuButton, GameController.instance.UIgoldButtonTexture);
			GameController.setSpriteToButton(LanguageEnButton, GameController.instance.UIgreenButtonTexture);
		} else if (GameController.instance.global.language == Language.EN) {
			GameController.setSpriteToButton(LanguageRuButton, GameController.instance.UIgreenButtonTexture);
			GameController.setSpriteToButton(LanguageEnButton, GameController.instance.UIgoldButtonTexture);
		}
	}
	/// <summary>
	/// On shows the on label with the green sprite and off shows the off label with the red sprite;
	/// SetShowTimerInLabyrinthButton follows the same rule.
	/// </summary>
	public void SetShowFPSButton() {
		if (GameController.instance.global.showFPS) {
			ShowFPSButton.transform.GetComponentInChildren<Text>().text = L.on;
			GameController.setSpriteToButton(ShowFPSButton, GameController.instance.UIgreenButtonTexture);
		} else {
			ShowFPSButton.transform.GetComponentInChildren<Text>().text = L.off;
			GameController.setSpriteToButton(ShowFPSButton, GameController.instance.UIredButtonTexture);
		}
	}
	/// <summary>
	/// Besides flipping the flag, it shows or hides FPSCounter to match. The save is skipped until
	/// globalLoaded is true, so a change made before then stays only in memory.
	/// </summary>
	public void ShowFPSButtonTouched() {
		GameController.instance.global.showFPS = !GameController.instance.global.showFPS;
		GameController.instance.FPSCounter.SetActive(GameController.instance.global.showFPS);
		SetShowFPSButton();
		if(GameController.instance.globalLoaded) {
			Global.Save(GameController.instance.global, true);
		}
	}
	public void ShowTimerInLabyrinthModeButtonTouched() {
		GameController.instance.global.showTimerInLabyrinthMode = !GameController.instance.global.showTimerInLabyrinthMode;
		SetShowTimerInLabyrinthButton();
		if(GameController.instance.globalLoaded) {
			Global.Save(GameController.instance.global, true);
		}
	}
	public void SetShowTimerInLabyrinthButton() {
		if (GameController.instance.global.showTimerInLabyrinthMode) {
			ShowTimerInLabyrinthButton.transform.GetComponentInChildren<Text>().text = L.on;
			GameController.setSpriteToButton(ShowTimerInLabyrinthButton, GameController.instance.UIgreenButtonTexture);
		} else {
			ShowTimerInLabyrinthButton.transform.GetComponentInChildren<Text>().text = L.off;
			GameController.setSpriteToButton(ShowTimerInLabyrinthButton, GameController.instance.UIredButtonTexture);
		}
	}
	public void AccelerometerDefaultGravityButtonTouched() {
		GameController.instance.AccelerometerSetDefault();
	}
	public void AccelerometerCalibrateGravityButtonTouched() {
		GameController.instance.AccelerometerCalibrate();
	}
}
