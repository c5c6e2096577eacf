using UnityEngine;
using UnityEngine.UI;

public class AboutPanelScript : MonoBehaviour {
	public Text CreatedText;
	public Text LevelDesignText;
	public Text MoreOurGamesText;

	void Start() {
		setStrings();
	}

	public void setStrings() {
		CreatedText.text = L.created;
		LevelDesignText.text = L.levelDesign;
		MoreOurGamesText.text = L.moreOurGames;
	}
}
