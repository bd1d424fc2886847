// Stand-in for the Google Analytics plugin (GoogleAnalyticsV3, EventHitBuilder): it only logs what it is handed.
using UnityEngine;

/// <summary>
/// Each method here only writes its arguments to the Unity console, while the real
/// GoogleAnalyticsV3 sends them to Google Analytics as hits.
/// </summary>
public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void LogScreen(string title)
    {
        Debug.Log("GA screen: " + title);
    }

    public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel)
    {
        Debug.Log("GA timing: " + timingCategory + " " + timingInterval + " " + timingName + " " + timingLabel);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("GA event: " + eventCategory + " " + eventAction + " " + eventLabel + " " + value);
    }

    public void LogEvent(EventHitBuilder builder)
    {
        Debug.Log("GA event: " + builder.category + " " + builder.action + " " + builder.label + " " + builder.value);
    }
}

public class EventHitBuilder
{
    internal string category, action, label;
    internal long value;

    public EventHitBuilder SetEventCategory(string eventCategory)
    {
        category = eventCategory;
        return this;
    }

    public EventHitBuilder SetEventAction(string eventAction)
    {
        action = eventAction;
        return this;
    }

    public EventHitBuilder SetEventLabel(string eventLabel)
    {
        label = eventLabel;
        return this;
    }

    public EventHitBuilder SetEventValue(long eventValue)
    {
        value = eventValue;
        return this;
    }
}
