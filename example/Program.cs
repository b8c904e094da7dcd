using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Fills the profile from the JSON file given (profile.json beside the program by default), loads the start scene, then reads typed commands, one a line, until quit or the end of input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Setup(args.Length > 0 ? args[0] : System.IO.Path.Combine(AppContext.BaseDirectory, "profile.json"));
        SceneManager.LoadScene("Start");
        EngineHost.Step();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                string output = Host.Execute(line);
                if (output.Length > 0) Console.WriteLine(output);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }
}
