/*
 * Reports a finished level to Unity Analytics as a LevelCompleted custom event with level_id and
 * stars, where stars defaults to 0, and writes the same values to the console.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public static class TSAnalytic
{
    public static void ReportLevelComplete(string _levelID, int _star = 0)
    {
        string _eventName = "LevelCompleted";

        Dictionary<string, object> _eventPayload = new Dictionary<string, object>();
        _eventPayload.Add("level_id", _levelID);
        _eventPayload.Add("stars", _star);

        Analytics.CustomEvent(_eventName, _eventPayload);

        Debug.Log("[Analytics] LevelCompleted(" + _levelID + ", " + _star + ")");
    }
}
