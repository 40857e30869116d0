using System;
using UnityEngine;

/// <summary>
/// The start: plays the Unity player's part. It registers the scene builders, loads "Home" or the
/// scene named on the command line, and runs frames of 1/60 s on the typed commands (see Commands).
/// The save folder is the PERSISTENT_DATA_PATH environment variable (else ./save).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.RegisterAll();
        Host.LoadScene(args.Length > 0 ? args[0] : "Home");
        Host.Frame();
        string line;
        while (!Host.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            if (!Commands.Execute(line, Console.Out)) break;
        }
    }
}
