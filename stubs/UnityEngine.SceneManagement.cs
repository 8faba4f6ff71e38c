// The stand-in for the engine's scene loading (see UnityEngine.cs): scenes are not written here.
using System;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    // The host builds the scene of each index.
    public static Action<int> loader;

    public static void LoadSceneAsync(int sceneBuildIndex)
    {
        Console.WriteLine("load scene " + sceneBuildIndex);
        Engine.Clear();
        loader?.Invoke(sceneBuildIndex);
    }
}
