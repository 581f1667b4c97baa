using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tests share the one scene of the stand-in engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scene with the sample level and runs its frames.
/// </summary>
static class Play
{
    public static LoadObj Load()
    {
        Host.ClearScene();
        LoadObj loader = SampleScene.Build(SampleScene.SampleLevel);
        Host.RunFrame(SampleScene.FrameTime);
        return loader;
    }

    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += SampleScene.FrameTime)
        {
            Host.RunFrame(SampleScene.FrameTime);
        }
    }

    public static T Brush<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static string Message
    {
        get { return GameObject.FindObjectOfType<ShowMessage>().GetComponent<Text>().text; }
    }

    /// <summary>
    /// What the scripts log while the action runs.
    /// </summary>
    public static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    public static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Math.Abs(expected.x - actual.x) < 0.01f && Math.Abs(expected.y - actual.y) < 0.01f && Math.Abs(expected.z - actual.z) < 0.01f,
            $"expected ({expected.x}, {expected.y}, {expected.z}), got ({actual.x}, {actual.y}, {actual.z})");
    }
}
