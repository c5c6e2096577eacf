// Stand-in for the analytics service's behaviour (GoogleAnalyticsV4): each screen and event
// prints a line. Nothing is sent.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public string bundleVersion;

    public void LogScreen(string title)
    {
        System.Console.WriteLine("[analytics] screen: " + title);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        System.Console.WriteLine("[analytics] event: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }
}
