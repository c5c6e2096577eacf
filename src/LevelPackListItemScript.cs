/*
 * Fills one row of the level pack list: the pack label with an optional quoted name, the
 * difficulty text from GameController, and completed over total counts such as 3/10. A single
 * click is reported with the pack id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LevelPackListItemScript : MonoBehaviour, IPointerClickHandler {
	public void OnPointerClick(PointerEventData eventData) {
		
		if (eventData.clickCount == 1) {
			m_callbackSingleClick(id);
			eventData.clickCount = 0;
		}
	}
	
	public SingleClickCallback m_callbackSingleClick;
	public delegate void SingleClickCallback(int id);
	
	
	private int id;
	private new string name;
	public Text text1;
	public Text text2;
	
	public void set(int id, string name, int levelsCompleted, int levelsTotal) {
		this.id = id;
		text1.text = L.levelPack;
		if (name != string.Empty)
			text1.text += " \"" + name + "\"";
		text1.text += " (" + GameController.instance.getDifficultyOfLevelPackAsString (id) + ")";
		text2.text = L.levelsCompleted + " " + levelsCompleted.ToString() + "/" + levelsTotal.ToString();
	}
}
