using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: the host's part of the engine. It builds the scenes, loads the main menu, reads the
/// typed keyboard and mouse commands (see Host) and runs the game between them. -nographics starts
/// it as the headless server.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Engine.Nographics = args.Contains("-nographics");
        Scenes.Setup();
        SceneManager.LoadScene("MainMenu");
        Engine.Frame();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                Host.Command(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        return 0;
    }
}
