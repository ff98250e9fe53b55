/*
 * Reports and native screens are forwarded as static calls on one Android Java class, passing the
 * arguments in order. The cache path and app name helpers read Unity's Application values instead.
 */
using UnityEngine;

/// <summary>
/// Hands reports and native screens on to the device's platform class.
/// </summary>
public static class PlatformUtils
{
    private const string PLATFORM_CLASS = "com.game.platform.PlatformUtils";

    /// <summary>
    /// A new class handle is made for each call and disposed as soon as the call returns.
    /// </summary>
    private static void CallPlatform(string method, params object[] args)
    {
        using (var platform = new AndroidJavaClass(PLATFORM_CLASS))
        {
            platform.CallStatic(method, args);
        }
    }

    public static void ReportEvent(string category, string action, string label)
    {
        CallPlatform("reportEvent", category, action, label);
    }

    public static void ReportRealTimeEvent(string category, string action, string label)
    {
        CallPlatform("reportRealTimeEvent", category, action, label);
    }

    public static void ShowGameCenter(bool isChallenge, int level, bool isWin, string imagePath, string videoPath, int score)
    {
        CallPlatform("showGameCenter", isChallenge, level, isWin, imagePath, videoPath, score);
    }

    public static void SetNextWelcomeBackMaxFans(string fans)
    {
        CallPlatform("setNextWelcomeBackMaxFans", fans);
    }

    public static string GetCachedPath()
    {
        // Ends with a slash so a file name can be appended directly.
        return Application.persistentDataPath + "/";
    }

    public static string GetAppName()
    {
        return Application.productName;
    }
}
