/*
 * Every member is static, so all code in the process shares the same save paths, events and
 * dispatcher. Listeners stay registered until they are removed.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Shared registry: the save folders, the game-wide events and the event dispatcher.
/// </summary>
public static class Reg
{
    /// <summary>
    /// Each path is rebuilt under persistentDataPath on every read; reading it does not create the
    /// folder.
    /// </summary>
    public static string passedImgSavedPath { get { return Path.Combine(Application.persistentDataPath, "passed_screenshots"); } }
    public static string imgSavedPath { get { return Path.Combine(Application.persistentDataPath, "screenshots"); } }
    public static string imgCachePath { get { return Path.Combine(Application.persistentDataPath, "image_cache"); } }
    public static string videoSavedPath { get { return Path.Combine(Application.persistentDataPath, "videos"); } }

    public static UnityEvent OnFBConnected = new UnityEvent();
    public static UnityEvent<string> OnLoadRecordComplete = new UnityEvent<string>();
    public static UnityEvent<bool> OnUploadRecordComplete = new UnityEvent<bool>();
    public static UnityEvent OnGuideDialogClose = new UnityEvent();
    public static UnityEvent OnRefreshUpgradeButton = new UnityEvent();
    public static UnityEvent OnCoinCountChanged = new UnityEvent();
    public static UnityEvent<int> OnStageStickmanChanged = new UnityEvent<int>();

    /// <summary>
    /// Starts with an empty delegate so it can be invoked with no subscribers without a null check.
    /// </summary>
    public static Action OnLanguageChanged = delegate { };

    public static EventDispatcher EventDispatcher = new EventDispatcher();
}
