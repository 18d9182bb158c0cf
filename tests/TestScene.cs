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
        foreach (Object obj in Resources.FindObjectsOfTypeAll(typeof(GameObject))) { Object.Destroy(obj); }
        Run(1);
    }

    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += UnityEngine.Engine.c_step) { UnityEngine.Engine.Step(); }
    }

    public static T Make<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }
}
