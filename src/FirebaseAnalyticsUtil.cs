/*
 * Logs a Firebase Analytics event whose parameters are taken from the keys and values of a JSON
 * object.
 */
using System.Linq;
using Firebase.Analytics;
using SimpleJSON;
using UnityEngine;
public static class FirebaseAnalyticsUtil
{

    public static void SendEvent(string eventName, string json)
    {
        var node = JSON.Parse(json);
        FirebaseAnalytics.LogEvent(eventName, node.Keys.Select(key => new Parameter(key, node[key])).ToArray());
    }



}
