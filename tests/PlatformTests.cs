/*
 * Exercises language selection, device-bridge calls, cloud-save handlers, the video download
 * cache, analytics forwarding, the null recorder and touch effects through the EngineTest harness,
 * which supplies Add, Record and Events, DataPath and the simulated EngineHost clock and input.
 * The language tests reset the LanguageManager singleton by reflection and restore the UI culture
 * afterwards, so that no test inherits another's language. The service tests compare the text log
 * of calls forwarded to the device plugin, each with prefix P. The touch tests count the effect
 * objects spawned under the TouchScreenEffects transform and the events recorded for each tap.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Firebase.Analytics;
using NatCorderU.Core;
using NatCorderU.Core.Platforms;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlatformLanguageTests : EngineTest
{
    /// <summary>
    /// Clears the private static "instance" field and then sets CurrentUICulture, so the manager
    /// returned by Instance is built under the requested system language. If the culture were set
    /// after reading Instance, the old manager and its language would be returned.
    /// </summary>
    static LanguageManager Fresh(string culture)
    {
        typeof(LanguageManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        return LanguageManager.Instance;
    }

    static void Run(Action a)
    {
        // The finally block restores the caller's culture and rebuilds the manager under it. A
        // failed assertion inside the action therefore cannot leave a Japanese or Korean manager
        // behind for later tests.
        var old = CultureInfo.CurrentUICulture;
        try { a(); }
        finally { CultureInfo.CurrentUICulture = old; Fresh(old.Name); }
    }

    [Fact]
    public void SavedChoiceElseSystemLanguage() => Run(() =>
    {
        // The unsupported nl-NL culture falls back to English, and both Chinese cultures map to
        // the same display name.
        foreach (var (c, name) in new[] { ("ja-JP", "日本語"), ("ko-KR", "한국어"), ("zh-CN", "中文"), ("zh-TW", "中文"), ("nl-NL", "English"), ("fr-FR", "Français") })
            Assert.Equal(name, Fresh(c).GetDisplayLang());
        Assert.Equal("レベル", Fresh("ja-JP").Get("level"));
        // A saved "language_option" overrides the system culture: with ja-JP as the system
        // culture, the saved "de" still yields the German loading text.
        PlayerPrefs.SetString("language_option", "de");
        Assert.Equal("Laden...", Fresh("ja-JP").Get("loading"));
    });

    [Fact]
    public void SelectLangSavesReloadsAndNotifiesOnce() => Run(() =>
    {
        var lm = Fresh("en-US");
        var seen = new System.Collections.Generic.List<string>();
        // The handler reads through Instance when the event fires, so the recorded string shows
        // that the tables were already reloaded at notification time.
        Action h = () => seen.Add(LanguageManager.Instance.Get("level"));
        Reg.OnLanguageChanged += h;
        try
        {
            // Selecting the language that is already active raises no event, and the repeated "kr"
            // selection adds nothing, which leaves exactly one entry in seen.
            lm.SelectLang("en");
            Assert.Empty(seen);
            lm.SelectLang("kr");
            lm.SelectLang("kr");
        }
        finally { Reg.OnLanguageChanged -= h; }
        Assert.Equal(new[] { "레벨" }, seen);
        Assert.Equal("kr", PlayerPrefs.GetString("language_option", ""));
        Assert.Equal("한국어", lm.GetDisplayLang());
        // A manager rebuilt under en-US still answers in Korean, which shows the choice was
        // persisted in PlayerPrefs.
        Assert.Equal("레벨", Fresh("en-US").Get("level"));
    });

    [Fact]
    public void LocalizedTextShowsUpperFormattedText() => Run(() =>
    {
        Fresh("en-US");
        var t = Add<Text>("Label");
        var lt = t.gameObject.AddComponent<LocalizedText>();
        // The serialized private fields are set by reflection before Step lets the component apply
        // them: the key's text is formatted with "{0}:" and upper-cased, giving "LEVEL:".
        EngineHost.SetField(lt, "localizedKey", "level");
        EngineHost.SetField(lt, "format", "{0}:");
        EngineHost.SetField(lt, "toUpper", true);
        EngineHost.Step();
        Assert.Equal("LEVEL:", t.text);
        // An unknown key yields an empty string, not the key. The static Text helper applies
        // neither the format nor the upper-casing.
        Assert.Equal("", LocalizedText.Text("no_such_key"));
        Assert.Equal("Level", LocalizedText.Text("level"));
    });
}

public class PlatformServiceTests : EngineTest
{
    /// <summary>
    /// Every forwarded device call is logged as this prefix followed by the method name and its
    /// arguments.
    /// </summary>
    const string P = "[device] com.game.platform.PlatformUtils.";

    [Fact]
    public void ActivityTimeReportedOverTenSeconds()
    {
        Add<ActivityLog>("Log");
        // Trace: 4.5 s active, then 20 s paused and not counted, then 7 s more makes 11.5 s,
        // reported once as 11. The later 3 s adds no report because the count restarts after
        // reporting and stays under ten seconds.
        EngineHost.Wait(4.5f);
        EngineHost.Pause();
        Assert.Empty(EngineHost.DeviceCalls);
        EngineHost.Wait(20);
        EngineHost.Resume();
        EngineHost.Wait(7);
        EngineHost.Pause();
        Assert.Equal(new[] { P + "reportRealTimeEvent(activity_time, 11, )" }, EngineHost.DeviceCalls);
        EngineHost.Resume();
        EngineHost.Wait(3);
        EngineHost.Pause();
        Assert.Single(EngineHost.DeviceCalls);
    }

    [Fact]
    public void CloudSaveHandlersShowDialogAndReport()
    {
        var m = Add<DataSyncMonitor>("Sync");
        var got = new System.Collections.Generic.List<object>();
        UnityEngine.Events.UnityAction<bool> up = b => got.Add(b);
        UnityEngine.Events.UnityAction<string> load = s => got.Add(s);
        Reg.OnUploadRecordComplete.AddListener(up);
        Reg.OnLoadRecordComplete.AddListener(load);
        try
        {
            // Only "1" counts as a successful upload; "0", empty and null all notify false. Each
            // upload shows LoadingDialog, and the completion callback removes it.
            foreach (var flag in new[] { "1", "0", "", null })
            {
                m.UploadRecordData();
                Assert.NotNull(EngineHost.Find("LoadingDialog"));
                m.OnUploadComplete(flag);
                Assert.Null(EngineHost.Find("LoadingDialog"));
            }
            m.LoadRecordData();
            Assert.NotNull(EngineHost.Find("LoadingDialog"));
            m.OnLoadComplete("{\"coins\":5}");
            Assert.Null(EngineHost.Find("LoadingDialog"));
        }
        finally
        {
            Reg.OnUploadRecordComplete.RemoveListener(up);
            Reg.OnLoadRecordComplete.RemoveListener(load);
        }
        // Listeners get the upload results as bools and the load result as the raw JSON string, in
        // call order.
        Assert.Equal(new object[] { true, false, false, false, "{\"coins\":5}" }, got);
        Assert.Equal(Enumerable.Repeat(P + "uploadRecordData()", 4).Append(P + "loadRecordData()"), EngineHost.DeviceCalls);
    }

    [Fact]
    public void ConnectReachesDeviceWhichAnswersNotConnected()
    {
        var m = Add<DataSyncMonitor>("Sync");
        // The device stub answers that it is not connected, so the test checks only that both
        // calls are forwarded in order.
        m.FBConnect();
        Assert.False(m.IsFBConnected());
        Assert.Equal(new[] { P + "fbConnect()", P + "isFBConnected()" }, EngineHost.DeviceCalls);
    }

    [Fact]
    public void AppExitStoresWelcomeBackMaxFans()
    {
        var m = Add<DataSyncMonitor>("Sync");
        // With no upgrades the forwarded value is "0". After upgrade_Light is set to 1, the same
        // call sends the short form "1.8K".
        m.OnAppExit("x");
        PlayerPrefs.SetInt("upgrade_Light", 1);
        m.OnAppExit("x");
        Assert.Equal(new[] { P + "setNextWelcomeBackMaxFans(0)", P + "setNextWelcomeBackMaxFans(1.8K)" }, EngineHost.DeviceCalls);
    }

    [Fact]
    public void DownloadCachesFileOnce()
    {
        var src = Path.Combine(DataPath, "src.mp4");
        File.WriteAllText(src, "video");
        // A file URI lets the download read a local file. The loop below polls for at most 250 ×
        // 20 ms = 5 s for the asynchronous callback.
        var url = new Uri(src).AbsoluteUri;
        bool? result = null;
        new DownloadManager().DownloadFile(url, ok => result = ok);
        for (int i = 0; i < 250 && result == null; i++) Thread.Sleep(20);
        Assert.True(result);
        Assert.Equal("video", File.ReadAllText(DownloadManager.GetLocalFile(url)));
        Assert.Equal(new[] { P + "reportEvent(float_video_ad, download_video, )" }, EngineHost.DeviceCalls);
        result = null;
        // The file for this URL is now cached, so the callback runs synchronously with false and
        // no second download event is reported.
        new DownloadManager().DownloadFile(url, ok => result = ok);
        Assert.False(result);
        Assert.Single(EngineHost.DeviceCalls);
    }

    [Fact]
    public void DeleteOldFilesKeepsTwentyNewest()
    {
        var now = DateTime.Now;
        // Creates 25 files with write times from 30 h to 6 h in the past, where i = 0 is the
        // oldest. Keeping the 20 newest leaves vdad_5 to vdad_24. Names are sorted because
        // GetFiles returns them in no guaranteed order.
        for (int i = 0; i < 25; i++)
        {
            var f = Path.Combine(DataPath, "vdad_" + i);
            File.WriteAllText(f, "");
            File.SetLastWriteTime(f, now.AddHours(i - 30));
        }
        new DownloadManager().DeleteOldFiles();
        var left = Directory.GetFiles(DataPath, "vdad_*").Select(Path.GetFileName).OrderBy(n => n);
        Assert.Equal(Enumerable.Range(5, 20).Select(i => "vdad_" + i).OrderBy(n => n), left);
    }

    [Fact]
    public void LocalFileNameStableAndFlat()
    {
        // The question marks in the URL must not leak into the path. The local name is the same
        // for the same URL, different for a different URL, sits directly in DataPath, and keeps
        // the vdad_ prefix and the .mp4 extension.
        var url = "http://cdn/a???.mp4";
        var f = DownloadManager.GetLocalFile(url);
        Assert.Equal(f, DownloadManager.GetLocalFile(url));
        Assert.NotEqual(f, DownloadManager.GetLocalFile("http://cdn/b.mp4"));
        Assert.Equal(DataPath, Path.GetDirectoryName(f));
        Assert.StartsWith("vdad_", Path.GetFileName(f));
        Assert.EndsWith(".mp4", f);
    }

    [Fact]
    public void AnalyticsEventLogsFields()
    {
        FirebaseAnalytics.Logged.Clear();
        // Each JSON field becomes one analytics parameter, which the stub logs as name(key=value,
        // ...).
        FirebaseAnalyticsUtil.SendEvent("level_win", "{\"level\":3,\"mode\":\"normal\"}");
        Assert.Equal(new[] { "level_win(level=3, mode=normal)" }, FirebaseAnalytics.Logged);
    }

    [Fact]
    public void TapToStartGuideRemovedOnClick()
    {
        // Clicking the guide both destroys it and records the guide-finished event.
        Record("stage_guide_1_finished");
        Add<TapToStartGuide>("Guide");
        Assert.True(EngineHost.Click("Guide"));
        Assert.Null(EngineHost.Find("Guide"));
        Assert.Equal(new[] { "stage_guide_1_finished" }, Events);
    }

    /// <summary>
    /// Counts Dispose calls, so the test can check that the recorder releases the audio source
    /// exactly once.
    /// </summary>
    class Audio : IAudioSource { public int Disposed; public void Dispose() => Disposed++; }

    [Fact]
    public void NatCorderNullRecordsNothing()
    {
        var n = new NatCorderNull();
        var a = new Audio();
        int videos = 0;
        // The null recorder disposes the audio source on stop, never invokes the video callback,
        // never reports recording and returns no frame.
        n.StartRecording(new Configuration(), p => videos++, a);
        n.StopRecording();
        Assert.False(n.IsRecording);
        Assert.Equal(1, a.Disposed);
        Assert.Equal(0, videos);
        Assert.Null(n.AcquireFrame());
    }

    [Fact]
    public void PlatformUtilsPassesCallsOn()
    {
        PlatformUtils.ReportEvent("c", "a", "l");
        PlatformUtils.ShowGameCenter(true, 3, false, "img", "vid", 42);
        PlatformUtils.SetNextWelcomeBackMaxFans("5K");
        Assert.Equal(new[] { P + "reportEvent(c, a, l)", P + "showGameCenter(True, 3, False, img, vid, 42)", P + "setNextWelcomeBackMaxFans(5K)" }, EngineHost.DeviceCalls);
        // The cached path is DataPath with a trailing slash, so callers can append file names
        // directly.
        Assert.Equal(DataPath + "/", PlatformUtils.GetCachedPath());
        EngineHost.SetPlayerSettings("1.0", "Stick Stage");
        Assert.Equal("Stick Stage", PlatformUtils.GetAppName());
    }

    [Fact]
    public void HeartsAmountShortForm()
    {
        // Values under 1000 print as whole numbers. Larger values are divided by 1e3, 1e6 or 1e9
        // and printed with at most one decimal, dropping a trailing ".0": 1200 gives 1.2K and 1000
        // gives 1K.
        Assert.Equal("950", WelcomeBackStageDialog.ConvertHeartsAmountToString(950));
        Assert.Equal("1K", WelcomeBackStageDialog.ConvertHeartsAmountToString(1000));
        Assert.Equal("1.2K", WelcomeBackStageDialog.ConvertHeartsAmountToString(1200));
        Assert.Equal("3.4M", WelcomeBackStageDialog.ConvertHeartsAmountToString(3.4e6f));
        Assert.Equal("5B", WelcomeBackStageDialog.ConvertHeartsAmountToString(5e9f));
    }
}

public class PlatformTouchTests : EngineTest
{
    static readonly Vector2 C = new Vector2(540, 960);
    Transform fx;

    /// <summary>
    /// The raycaster lets taps on UI graphics be detected and skipped. Spawned sparks become
    /// children of fx, so fx.childCount counts the live effects.
    /// </summary>
    void Setup()
    {
        var canvas = Add<GraphicRaycaster>("Canvas");
        var e = Add<TouchScreenEffects>("Fx", canvas.transform);
        e.raycaster = canvas;
        e.effectPrefab = EngineHost.MakePrefab(new GameObject("Spark"));
        fx = e.transform;
        Record("stage_touch_per", "stage_touch_count_up", "stage_touch_count_reach_1");
    }

    int N(string e) => Events.Count(x => x == e);

    [Fact]
    public void TapShowsEffectRemovedInRealTime()
    {
        Setup();
        // With timeScale 0 the effect is still present at 1.8 s and gone by 2.1 s, so its lifetime
        // runs on unscaled time.
        Time.timeScale = 0;
        EngineHost.Tap(C);
        Assert.Equal(1, fx.childCount);
        Assert.Equal(new[] { "stage_touch_per" }, Events);
        EngineHost.Wait(1.8f);
        Assert.Equal(1, fx.childCount);
        EngineHost.Wait(0.3f);
        Assert.Equal(0, fx.childCount);
    }

    [Fact]
    public void TapOnButtonGivesNoEffect()
    {
        Setup();
        var b = Add<Button>("Btn", fx.parent);
        b.gameObject.AddComponent<Image>();
        b.transform.position = new Vector3(100, 100, 0);
        // The image has the default 100×100 rect centred at (100,100). The tap at (120,80) falls
        // inside it and spawns nothing, while (200,100) lies outside and spawns one effect.
        EngineHost.Tap(new Vector2(120, 80));
        Assert.Equal(0, fx.childCount);
        EngineHost.Tap(new Vector2(200, 100));
        Assert.Equal(1, fx.childCount);
    }

    [Fact]
    public void DragCountsEveryOnePointSixUnits()
    {
        Setup();
        // The drag is sampled by distance, not per frame, and yields three effects, each with its
        // own event.
        EngineHost.Drag(C, C + new Vector2(450, 0));
        Assert.Equal(3, N("stage_touch_per"));
        Assert.Equal(3, fx.childCount);
    }

    [Fact]
    public void MouseHeldGivesOneEffect()
    {
        Setup();
        // Holding the mouse for five frames spawns one effect, because only the press counts.
        EngineHost.SetMouse(C, true);
        EngineHost.Step(5);
        EngineHost.SetMouse(C, false);
        EngineHost.Step();
        Assert.Equal(1, fx.childCount);
        Assert.Equal(1, N("stage_touch_per"));
    }

    [Fact]
    public void TapCountCheersReachAndTimeout()
    {
        Setup();
        // Trace: taps 10, 20 … 90 each give count_up, 9 in all. Tap 100 gives reach_1 instead.
        // Taps 101–109 add nothing, and tap 110 is the tenth count_up. After 9 more taps, a 3.2 s
        // gap restarts the count, so the tap after the gap plus 9 more make ten taps and the
        // eleventh count_up.
        for (int i = 0; i < 99; i++) EngineHost.Tap(C);
        Assert.Equal(9, N("stage_touch_count_up"));
        EngineHost.Tap(C);
        Assert.Equal(9, N("stage_touch_count_up"));
        Assert.Equal(1, N("stage_touch_count_reach_1"));
        for (int i = 0; i < 9; i++) EngineHost.Tap(C);
        Assert.Equal(9, N("stage_touch_count_up"));
        EngineHost.Tap(C);
        Assert.Equal(10, N("stage_touch_count_up"));
        for (int i = 0; i < 9; i++) EngineHost.Tap(C);
        EngineHost.Wait(3.2f);
        EngineHost.Tap(C);
        Assert.Equal(10, N("stage_touch_count_up"));
        for (int i = 0; i < 9; i++) EngineHost.Tap(C);
        Assert.Equal(11, N("stage_touch_count_up"));
    }
}
