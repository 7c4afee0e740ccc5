using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// The start: registers the three scenes, loads the StartUp scene and runs frames for a number
    /// of seconds (the first argument, 5 by default), so that the log shows the game starting up.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
            Scenes.Register();
            SceneManager.LoadScene(0);
            Engine.RunSeconds(seconds);

            MainMenuController menu = UnityEngine.Object.FindObjectOfType<MainMenuController>();
            Console.WriteLine(menu ? "Main menu open after " + seconds + " s." : "No main menu after " + seconds + " s.");
        }
    }
}
