using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps static state, so the in-process tests run one at a time on the stand-in engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestScene
{
    /// <summary>
    /// Destroys whatever an earlier test left, so each test starts on an empty scene.
    /// </summary>
    public static void Clear()
    {
        foreach (UnityEngine.Object obj in Resources.FindObjectsOfTypeAll(typeof(GameObject))) { UnityEngine.Object.Destroy(obj); }
        Run(1);
    }

    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += Engine.c_step) { Engine.Step(); }
    }

    /// <summary>
    /// What the action prints.
    /// </summary>
    public static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { action(); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    public static T Make<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }
}
