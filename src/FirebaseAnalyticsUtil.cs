using UnityEngine;
/// <summary>
/// Static entry point for analytics events, each a name plus a JSON text payload.
/// </summary>
public static class FirebaseAnalyticsUtil
{

    public static void SendEvent(string eventName, string json)
    {
        
    }



}
