/*
 * Fills one row of a level list and reports a single click on it. set stores the level and pack
 * ids and writes several texts: the level number, an optional quoted name, the difficulty, the
 * formatted best time and the creator. OnPointerClick passes both stored ids to
 * m_callbackSingleClick.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LevelListItemScript : MonoBehaviour, IPointerClickHandler {
	public void OnPointerClick(PointerEventData eventData) {
		
		// Only a click count of exactly one fires the callback. Setting the count back to zero
		// makes the next quick tap count as 1 again instead of 2.
		if (eventData.clickCount == 1) {
			m_callbackSingleClick(levelPackId, id);
			eventData.clickCount = 0;
		}
	}
	
	public SingleClickCallback m_callbackSingleClick;
	public delegate void SingleClickCallback(int levelPackId, int id);
	
	
	private int id;
	private int levelPackId;
	public Text text1;
	public Text text2;
	public Text bestTimeText;
	
	public void set(int id, int levelPackId, GameController.Difficulty difficulty, float bestTime, string createdBy, string levelName) {
		this.id = id;
		this.levelPackId = levelPackId;
		text1.text = L.levelStr + " " + id.ToString();
		if (levelName != string.Empty)
			text1.text += " \"" + levelName + "\"";
		// Starts as the normal text, so a difficulty outside the three cases still shows a label.
		string difficultyStr = L.normal;
		switch (difficulty) {
		case GameController.Difficulty.EASY:
			difficultyStr = L.easy;
			break;
		case GameController.Difficulty.NORMAL:
			difficultyStr = L.normal;
			break;
		case GameController.Difficulty.HARD:
			difficultyStr = L.hard;
			break;
		default:
			break;
		}
		text1.text += " (" + difficultyStr + ")";
		// A best time of exactly 0 blanks the text. Example: 75.456 gives minutes 1, seconds 75 %
		// 60 = 15 and centiseconds 7545 % 100 = 45, shown as 01:15:45.
		if (bestTime != 0f) {
			int minutes = (int)(bestTime / 60);
			int seconds = ((int)bestTime) % 60;
			int centiseconds = (int)(bestTime * 100) % 100;
			string bestTimeStr = string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, centiseconds);
			bestTimeText.text = L.bestTime + " " + bestTimeStr;
		} else {
			bestTimeText.text = string.Empty;
		}
		if (createdBy != string.Empty) {
			text2.text = L.createdBy + " " + createdBy;
		} else {
			text2.text = string.Empty;
		}
	}
}
