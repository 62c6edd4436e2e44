// The start: does the engine player's part (scenes, frames, input from standard input) for the game.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--fireads" && i + 1 < args.Length) Scenes.FireAdsUrl = args[++i];
            else { Console.WriteLine("usage: Host [--fireads URL]"); return 2; }
        }
        Application.identifier = "com.example.ZombieRoad";
        Scenes.Register();
        Engine.LoadScene("Cover");
        Engine.RunFrames(1); // the title is on screen before the first tap
        Console.WriteLine("Zombie Road: one command a line; " + Commands.Help);
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            if (!Commands.Run(line)) break;
        return 0;
    }
}
