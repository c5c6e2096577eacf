/*
 * Handles the back and restart buttons of the canvas shown while a labyrinth level is played,
 * working through the shared GameController.instance. Back sets the game state to Quit, removes
 * the level's objects, and restores or rebuilds the menu. It then turns ads and screen rotation
 * back on, clears the controller's reference to this canvas and destroys it. Restart reloads the
 * current level and restarts the timer; the state is Restart during the reload and InProgress
 * after it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LabyrinthCanvasScript : MonoBehaviour {
	public TimerScript Timer;
	/// <summary>
	/// True for a level opened from creator mode and false for a level opened from a level pack. It
	/// chooses which menu screen is rebuilt on back and is passed as the first two LoadLevel flags
	/// on restart.
	/// </summary>
	public bool isCreateLevel;

	
	public Button backButton;
	public Button restartButton;
	
	public void BackButtonTouched() {
		MessageText.Hide();
		GameController.instance.labyrinthGameState = GameController.LabyrinthGameState.Quit;
		GameController.instance.DeleteAllObjects();
		// An existing menu canvas is only shown again, keeping its state. When none exists, a new
		// one is built and led back to the screen the player came from.
		if (GameController.instance.MenuCanvas != null) {
			GameController.instance.MenuCanvas.gameObject.SetActive(true);
		} else {
			GameController.instance.MenuCanvas = Instantiate (GameController.instance.prefabMenuCanvas).GetComponent<MenuCanvasScript>();
			if (isCreateLevel) {
				GameController.instance.MenuCanvas.CreatorModeButtonTouched (true);
			} else {
				GameController.instance.MenuCanvas.LabyrinthModeButtonTouched (false);
				// Reopens the pack that contains the current level and restores the saved scroll
				// position of its level list.
				GameController.instance.MenuCanvas.LevelPackItemTouched(GameController.instance.getResourceLevelPackId (GameController.instance.currentLevelName));
				GameController.instance.MenuCanvas.SetLevelsPanelScrollBarValue(GameController.instance.LevelsPanelScrollBarValue);
			}
		}
		GameController.instance.ShowInterstitial (true);
		GameController.instance.SetBannerVisibility (true, true);
		GameController.instance.setScreenAutoRotation(true);
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		
		// Cleared before Destroy so the controller holds no reference to a destroyed canvas.
		GameController.instance.LabyrinthCanvas = null;
		Destroy (gameObject);
	}
	
	public void RestartButtonTouched() {
		MessageText.Hide();
		GameController.instance.labyrinthGameState = GameController.LabyrinthGameState.Restart;
		GameController.instance.LoadLevel(GameController.instance.currentLevelName, !isCreateLevel, isCreateLevel, true, false, false);
		GameController.instance.LabyrinthCanvas.Timer.StartTimer();
		GameController.instance.labyrinthGameState = GameController.LabyrinthGameState.InProgress;
		// Tutorial text is looked up by pack and level id, so it is shown only for pack levels.
		if (!isCreateLevel) {
			GameController.ShowTutorialMessageText (GameController.instance.getResourceLevelPackId (GameController.instance.currentLevelName), GameController.instance.getResourceLevelId (GameController.instance.currentLevelName));
		}
	}
}
