using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the server stand-in on a free port and loads a scene of the example, as the game does at its start.</summary>
static class Boot
{
    public static GameServer.Server server;

    public static void Scene(string name = "Start")
    {
        if (server == null)
        {
            PlayerPrefs.path = Path.GetTempFileName();
            File.WriteAllText(PlayerPrefs.path, "{}");
            server = GameServer.Server.Start(0, Path.Combine(AppContext.BaseDirectory, "data.json"));
            ServerManager.s_serverPort = server.Port;
            Scenes.Setup(Path.Combine(AppContext.BaseDirectory, "profile.json"));
        }
        SceneManager.LoadScene(name);
        EngineHost.Step();
    }

    public static T Get<T>(string path) => Host.Find(path).GetComponent<T>();

    /// <summary>Runs frames until the condition holds, giving the server time to answer.</summary>
    public static void Pump(Func<bool> until)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!until())
        {
            Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
            EngineHost.Step();
            Thread.Sleep(2);
        }
    }

    /// <summary>Runs frames until the loading overlay is gone, that is until the request's reply has arrived.</summary>
    public static void Idle() => Pump(() => Host.Find("UIRoot/Loading") == null);

    /// <summary>What the action prints on the console and the log.</summary>
    public static string Output(Action action)
    {
        TextWriter console = Console.Out, log = Console.Error;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Console.SetError(output);
        try { action(); }
        finally
        {
            Console.SetOut(console);
            Console.SetError(log);
        }
        return output.ToString();
    }
}
