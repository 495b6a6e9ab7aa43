// The program's start: plays the Unity player's part. Loads the scene named on the command line
// (Preload by default) and draws its first frame, then reads commands from standard input, one a line (see README.md).
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Scenes.Register();
        EngineHost.Start(args.Length > 0 ? args[0] : "Preload");
        EngineHost.RunFrame(); // the player draws the first frame before any input
        Vector3 mouse = Vector3.zero;
        bool held = false;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            string argument = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "quit":
                    return;
                case "wait":
                    EngineHost.RunSeconds(float.Parse(argument, CultureInfo.InvariantCulture));
                    break;
                case "click":
                    if (!EngineHost.Click(argument)) Console.WriteLine("no button " + argument);
                    break;
                case "press":
                case "move":
                    string[] xy = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    mouse = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);
                    held = held || words[0] == "press";
                    EngineHost.SetMouse(mouse, held);
                    EngineHost.RunFrame();
                    break;
                case "release":
                    held = false;
                    EngineHost.SetMouse(mouse, held);
                    EngineHost.RunFrame();
                    break;
                case "show":
                    Console.Write(ScreenPrinter.Show());
                    break;
                default:
                    Console.WriteLine("unknown command " + words[0]);
                    break;
            }
        }
    }
}
