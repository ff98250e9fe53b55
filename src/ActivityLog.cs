/*
 * Adds up real foreground time from each resume to the next pause and reports it as an
 * "activity_time" event once the total passes ten seconds.
 */
using UnityEngine;

public class ActivityLog : MonoBehaviour
{
    private float passedTime;
    private float resumeTime;

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // Before any resume, resumeTime is zero, so the first pause counts time since startup.
            passedTime += Time.realtimeSinceStartup - resumeTime;

            if (passedTime > 10)
            {
                PlatformUtils.ReportRealTimeEvent("activity_time", ((int)passedTime).ToString(), string.Empty);
                passedTime = 0;
            }
        }
        else
        {
            resumeTime = Time.realtimeSinceStartup;
        }
    }
}
