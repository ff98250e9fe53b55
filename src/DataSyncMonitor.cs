/*
 * Connects the Unity game to an Android Java class for Facebook sign-in and for saving and loading
 * a player's record. Requests go out as static calls on that class, and the Java side answers
 * later by calling the On* methods by name. Upload and load open the loading dialog, and the
 * matching completion callback closes it. Results are passed on through Reg's events. Awake sets
 * Instance and creates the Java class handle, so it must run before any request.
 */
using UnityEngine;

public class DataSyncMonitor : MonoBehaviour
{
    public static DataSyncMonitor Instance = null;
    AndroidJavaClass activityClass;

    void Awake()
    {
        Instance = this;
        activityClass = new AndroidJavaClass("com.game.platform.PlatformUtils");
    }

    public bool IsFBConnected()
    {
        return activityClass.CallStatic<bool>("isFBConnected");
    }

    public void FBConnect()
    {
        activityClass.CallStatic("fbConnect");
    }

    public void UploadRecordData()
    {
        LoadingDialog.StartLoading();
        activityClass.CallStatic("uploadRecordData");
    }

    public void LoadRecordData()
    {
        LoadingDialog.StartLoading();
        activityClass.CallStatic("loadRecordData");
    }

    public void OnFBConnected()
    {
        Reg.OnFBConnected.Invoke();
    }

    public void OnLoadComplete(string recordString)
    {
        LoadingDialog.EndLoading();
        Reg.OnLoadRecordComplete.Invoke(recordString);
    }

    public void OnUploadComplete(string flag)
    {
        LoadingDialog.EndLoading();
        // Only the exact string "1" counts as success; any other flag, including null, reports
        // failure.
        bool isSuccess = flag == "1";
        Reg.OnUploadRecordComplete.Invoke(isSuccess);
    }
    
    public void OnAppExit(string status)
    {
        // The status argument is not used; on exit, the maximum welcome-back reward is stored as a
        // heart-count string.
        PlatformUtils.SetNextWelcomeBackMaxFans(WelcomeBackStageDialog.ConvertHeartsAmountToString(WelcomeBackStageDialog.GetWelcomeBackMaxRewardHearts()));
    }
}
