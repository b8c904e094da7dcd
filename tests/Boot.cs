using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads a scene of the example, as the game does at its start.</summary>
static class Boot
{
    static bool ready;

    public static void Scene(string name = "Start")
    {
        if (!ready) Scenes.Setup();
        ready = true;
        SceneManager.LoadScene(name);
        EngineHost.Step();
    }

    public static T Get<T>(string path) => Host.Find(path).GetComponent<T>();
}
