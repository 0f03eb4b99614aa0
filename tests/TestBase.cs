using System;
using System.IO;
using UnityEngine;
using Xunit;

// The tests share the engine's static state (scene, time, PlayerPrefs), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a reset engine with its own PlayerPrefs file and a fixed random seed.
/// </summary>
public abstract class TestBase : IDisposable
{
    protected TestBase()
    {
        Engine.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "chicago-tests-" + Environment.ProcessId + ".prefs");
        Engine.Reset();
        Engine.RegisterScene("Chicago", () => { });
        Screen.SetResolution(1920, 1080, true);
        UnityEngine.Random.InitState(7);
    }

    public virtual void Dispose()
    {
        Engine.Reset();
    }

    /// <summary>A scene object with the given components; they wake at once unless it is made inactive first.</summary>
    protected static GameObject Make(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        foreach (Type t in components)
            go.AddComponent(t);
        return go;
    }

    protected static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject go = Make(name, components);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    protected static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    /// <summary>Runs frames for the given seconds of unscaled time.</summary>
    protected static void Run(float seconds = 0.02f)
    {
        Engine.Run(seconds);
    }

    protected static void NoScriptErrors()
    {
        Assert.Empty(Engine.Exceptions);
    }
}
