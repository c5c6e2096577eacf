/*
 * Static front for one on-screen message. The first instance to run init captures its Text and
 * GameObject, and later instances are ignored. Show sets the text and activates the object, Hide
 * deactivates it, and isActive reports whether it is shown. Before initialization, Show only logs,
 * Hide does nothing and isActive returns false.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageText : MonoBehaviour {

    public Text text;
    private static Text textObj;
    private static GameObject selfObj;

    private static bool initialized;

    void Awake()
    {
        init();
    }

    public void init()
    {
        if (!initialized)
        {
            textObj = text;
            selfObj = gameObject;
            initialized = true;
        }
    }

    public static void Show(string message)
    {
        if (initialized)
        {
            textObj.text = message;
            if (!selfObj.activeSelf)
            {
                selfObj.SetActive(true);
            }
        }
        else
        {
            Debug.Log("MessageText is not initialized");
        }
    }

    public static void Hide()
    {
        if (initialized)
        {
            selfObj.SetActive(false);
        }
    }

    public static bool isActive()
    {
        if (initialized)
            return selfObj.activeSelf;
        return false;
    }
}
