using UnityEngine;

/// <summary>
/// Artifact script that wins a running labyrinth when a bronze ball enters the finish
/// </summary>
public class FinishScript : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other) {
		GameController gc = GameController.instance;
		if (other.gameObject.tag == "bronzeBall" && gc.gameMode == GameController.GameMode.Labyrinth
			&& gc.labyrinthGameState == GameController.LabyrinthGameState.InProgress) {
			gc.labyrinthGameState = GameController.LabyrinthGameState.Won;
			gc.LabyrinthCanvas.Timer.PauseTimer();
			Toast.Show(L.CongratulationsLevelComplete);
			// Built-in levels record the best time; creator levels have no pack to continue in.
			if (!gc.LabyrinthCanvas.isCreateLevel) {
				int levelPackId = gc.getResourceLevelPackId(gc.currentLevelName);
				int levelId = gc.getResourceLevelId(gc.currentLevelName);
				gc.setBestLevelTime(levelPackId, levelId, gc.LabyrinthCanvas.Timer.getTimePassed());
				gc.gaLogEvent("LabyrinthLevel", "Win", levelPackId + "-" + levelId, 1);
				if (!gc.checkIfLevelLastInLevelPack(levelPackId, levelId)) {
					MessageText.Show(L.touchScreenLoadNextLevel);
				}
			}
		}
	}
}
