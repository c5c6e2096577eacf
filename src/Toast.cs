/*
 * Shows a single on-screen message through static Show calls. The first instance to wake stores
 * its image, text and GameObject in static fields, and Show resets them to full alpha and sets the
 * countdown. Update then fades both out and deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour {
    public static float timeWithFullAlpha, timeForFade;

    public Text text;

    private static Text textObj;
    private static float timeLeft;
    private static Image imgComponent;
    private static GameObject selfObj;
    private static bool initialized;

    public static float timeWithFullAlphaDefault = 2f, timeForFadeDefault = 1f;

    void Awake() {
        init();
    }

    /// <summary>
    /// Only the first instance registers; OnDestroy clears the flag so a later instance can take
    /// over, and until then Show only logs.
    /// </summary>
    public void init() {
        if (!initialized) {
            imgComponent = GetComponentInChildren<Image>();
            textObj = text;
            selfObj = gameObject;
            initialized = true;
        }
    }

    void OnDestroy() {
        initialized = false;
    }

    void Update () {
        timeLeft -= Time.deltaTime;
        // Example: Show(message, 10) sets 11 seconds; alpha stays at 1 for 10 s, then falls
        // linearly, reaching 0.5 with half a second left.
        if (timeLeft < timeForFade) {
            float newAlpha = timeLeft / timeForFade;
            imgComponent.color = new Color(imgComponent.color.r, imgComponent.color.g, imgComponent.color.b, newAlpha);
            text.color = new Color(text.color.r, text.color.g, text.color.b, newAlpha);
            if (timeLeft <= 0) {
                gameObject.SetActive(false);
            }
        }
    }

    public static void Show(string message) {
        Show(message, timeWithFullAlphaDefault, timeForFadeDefault);
    }
    public static void Show(string message, float timeWithFullAlphaCustom) {
        Show(message, timeWithFullAlphaCustom, timeForFadeDefault);
    }
    public static void Show(string message, float timeWithFullAlphaCustom, float timeForFadeCustom) {
        if (initialized) {
            textObj.text = message;
            if (!selfObj.activeSelf) selfObj.SetActive(true);
            imgComponent.color = new Color(imgComponent.color.r, imgComponent.color.g, imgComponent.color.b, 1f);
            textObj.color = new Color(textObj.color.r, textObj.color.g, textObj.color.b, 1f);
            timeWithFullAlpha = timeWithFullAlphaCustom;
            timeForFade = timeForFadeCustom;
            timeLeft = timeWithFullAlpha + timeForFade;
        } else {
            Debug.Log("Toast is not initialized");
        }
    }
}
