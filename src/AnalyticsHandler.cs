using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Logs game events (mission starts, wins, aborts, purchases) and keeps them in loggedEvents.
/// </summary>
public class AnalyticsHandler : MonoBehaviour
{
    public static AnalyticsHandler instance;

    public List<string> loggedEvents = new List<string>();

    void Awake()
    {
        instance = this;
    }

    public void LogEvent(string category, string label)
    {
        string entry = category + ": " + label;
        loggedEvents.Add(entry);
        Debug.Log("Analytics " + entry);
    }
}
