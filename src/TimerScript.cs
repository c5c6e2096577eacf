/*
 * Counts time while on and shows it as minutes, seconds and centiseconds. Pause keeps the count,
 * stop clears it and hides the object, and resume restarts from zero only if the timer was never
 * started or was stopped.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerScript : MonoBehaviour {
	public Text timerText;
	private float timePassed;
	private bool hasStarted;
    private bool isOn;
	private Image timerBckgImage;

	void Awake() {
		timerBckgImage = GetComponent<Image>();
	}
	public float getTimePassed() {
		return timePassed;
	}
	public void StartTimer() {
        timePassed = 0f;
		isOn = true;
		hasStarted = true;
		gameObject.SetActive(true);
		// The clock keeps running when the setting hides it; only the background and text are
		// hidden.
		timerBckgImage.enabled = GameController.instance.global.showTimerInLabyrinthMode;
		timerText.gameObject.SetActive(GameController.instance.global.showTimerInLabyrinthMode);
    }
    public void ResumeTimer() {
        if (hasStarted) {
            isOn = true;
        } else {
            StartTimer();
        }
    }
    public void PauseTimer() {
        isOn = false;
    }
	public void StopTimer() {
        isOn = false;
        hasStarted = false;
        timePassed = 0f;
		gameObject.SetActive(false);
    }

    void Update() {
        if (isOn) {
            timePassed += Time.deltaTime;
			// Example: 75.456 s gives 1 minute, 15 seconds and 45 centiseconds, shown as 01:15:45.
			int minutes = (int)(timePassed / 60f);
			int seconds = (int)(timePassed % 60f);
            int centiseconds = (int)((timePassed * 100f) % 100);
            timerText.text = string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, centiseconds);
        }
    }
}
