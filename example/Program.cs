using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the start scene, then reads typed commands, one a line, until quit or the end of input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Setup();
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
