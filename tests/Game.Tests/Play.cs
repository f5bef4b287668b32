/*
 * Drives the scene for the tests. Start resets the host and network state, points storage at a
 * fresh temporary file unless told to keep it, builds the scene and runs a few frames. Tests then
 * step time with Frames, feed input with Touch, read components with Get, and capture console text
 * with Output.
 */
using System;
using System.IO;
using MelriLor.Core;
using MelriLor.Core.Storage;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scene afresh, online unless told, with its own storage file, and plays frames.
/// </summary>
public static class Play
{
    public static void Start(bool keepStorage = false, NetworkState.Status network = NetworkState.Status.Online, int frames = 2)
    {
        Host.Reset();
        // Drops handlers left by an earlier test's scene before the new state is set.
        NetworkState.NetworkStateChanged = null;
        NetworkState.CurrentState = network;
        if (!keepStorage)
        {
            // A new GUID for each run keeps saved values from carrying over between tests, and
            // keepStorage reuses the previous path.
            KeyValueStorage.FilePath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid() + ".json");
        }
        Scene.Build();
        Frames(frames);
    }

    public static void Frames(int count, float seconds = 1f / 30f)
    {
        for (int i = 0; i < count; i++)
        {
            Host.RunFrame(seconds);
        }
    }

    public static T Get<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static void Send(string name, string method, string arg = null)
    {
        GameObject.Find(name).SendMessage(method, arg);
    }

    public static void Touch(TouchPhase phase, float x, float y, float pressure = 0f)
    {
        Host.SetTouches(new Touch { phase = phase, position = new Vector2(x, y), pressure = pressure, maximumPossiblePressure = 1f });
        Frames(1);
    }

    public static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            // This runs in finally, so console output is put back even when the action throws.
            Console.SetOut(console);
        }
        return writer.ToString();
    }
}
