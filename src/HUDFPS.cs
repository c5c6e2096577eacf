using UnityEngine;
using UnityEngine.UI;

public class HUDFPS : MonoBehaviour {

	public float updateInterval = 0.5f;
	
	/// <summary>
	/// Sum of per-frame rates, averaged when the interval ends.
	/// </summary>
	private float accum; // FPS accumulated over the interval
	private int frames; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	
	private Text guiTextObj;
	
	// Use this for initialization
	void Start () {
		timeleft = updateInterval;
		guiTextObj = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
		timeleft -= Time.deltaTime;
		// Multiplying by timeScale makes the shown rate follow game time; with timeScale 0 it
		// shows 0.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		if( timeleft <= 0.0 )
		{
			//Display two fractional digits (f2 format)
			float fps = accum/frames;
			string format = System.String.Format("{0:F2} FPS",fps);
			guiTextObj.text = format;

            if (fps < 10) {
                guiTextObj.color = Color.red;
            } else if (fps < 30) {
                guiTextObj.color = Color.yellow;
            } else {
                guiTextObj.color = Color.green;
            }
			
			timeleft = updateInterval; // reset interval
			accum = 0.0f; // Reset FPS accumulated and Frames if fps was got
			frames = 0; 
		}
		
	}
}
