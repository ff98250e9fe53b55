using UnityEngine;

public class DataSyncMonitor : MonoBehaviour
{
    /// <summary>
    /// Set by the most recent Awake, so a second instance replaces the first.
    /// </summary>
    public static DataSyncMonitor Instance = null;
    AndroidJavaClass activityClass;

    void Awake()
    {
        Instance = this;
        var platform = Application.platform;
    }

    public bool IsFBConnected()
    {
        return true;
    }

    public void FBConnect()
    {
    }

    public void UploadRecordData()
    {
        LoadingDialog.StartLoading();
    }

    public void LoadRecordData()
    {
        LoadingDialog.StartLoading();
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

    /// <summary>
    /// Only the exact string "1" counts as success. Null, empty or any other text reports failure.
    /// </summary>
    public void OnUploadComplete(string flag)
    {
        LoadingDialog.EndLoading();
        bool isSuccess = flag == "1";
        Reg.OnUploadRecordComplete.Invoke(isSuccess);
    }
    
    /// <summary>
    /// The status argument is not read. The current maximum welcome-back heart reward is stored as
    /// text.
    /// </summary>
    public void OnAppExit(string status)
    {
        PlatformUtils.SetNextWelcomeBackMaxFans(WelcomeBackStageDialog.ConvertHeartsAmountToString(WelcomeBackStageDialog.GetWelcomeBackMaxRewardHearts()));
    }
}
