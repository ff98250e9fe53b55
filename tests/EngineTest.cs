using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh engine on its own data folder, with a fresh event dispatcher whose
/// events are recorded in Events.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
    protected readonly List<string> Events = new List<string>();

    protected EngineTest()
    {
        EngineHost.Reset(DataPath);
        SceneNavigator.mIsChallenge = false;
        Reg.EventDispatcher = new EventDispatcher();
    }

    protected void Record(params string[] names)
    {
        foreach (var name in names)
        {
            Reg.EventDispatcher.AddEventListener(name, () => Events.Add(name));
        }
    }

    protected static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    public void Dispose()
    {
        EngineHost.Reset(DataPath);
        Directory.Delete(DataPath, true);
    }
}
