using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine, a new device (no prefs) and no saved game.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Tracking.events.Clear();
        TakeOrder.IS_ENABLED = true;
        Application.systemLanguage = SystemLanguage.English;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
    }

    protected static void Run(float seconds)
    {
        for (float t = 0; t < seconds - 0.001f; t += 0.1f) Engine.Step(0.1f);
    }

    /// <summary>A tap on the object, with the pointer over it.</summary>
    protected static void Tap(Component target)
    {
        Input.mousePosition = target.transform.position;
        target.SendMessage("OnMouseDown");
        target.SendMessage("OnMouseUp");
        target.SendMessage("OnMouseUpAsButton");
    }
}
