// The start: does the Unity player's part. It builds the scene, runs the player loop in real time
// (50 fixed steps a second) until Application.Quit, stands in for the screen (the statistics panel
// and the camera, printed every 100 iterations) and the keyboard (arrow keys and space).
// Usage: dotnet run --project example -- <trial> [test]   (GameManager reads the trial itself)
using System;
using System.Diagnostics;
using System.Threading;
using TMPro;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scene scene = Scene.Build(args.Length > 1 && args[1] == "test");
        var clock = Stopwatch.StartNew();
        long frames = 0;
        int shown = 0;
        Player.Run(Time.fixedDeltaTime, () =>
        {
            if (scene.stats.currentIter % 100 == 0 && scene.stats.currentIter != shown)
            {
                shown = scene.stats.currentIter;
                Show(scene);
            }
            HoldKeys();
            long wait = ++frames * 20 - clock.ElapsedMilliseconds;
            if (wait > 0)
            {
                Thread.Sleep((int)wait);
            }
        });
        // GameManager's pause thread would keep the process alive.
        Environment.Exit(0);
    }

    static void Show(Scene scene)
    {
        Console.WriteLine("---- statistics");
        foreach (var (label, text) in scene.panel)
        {
            Console.WriteLine($"  {label}: {text.GetComponent<TextMeshProUGUI>().text}");
        }
        Console.WriteLine($"  Camera: position {scene.camera.transform.position}, field of view {scene.camera.fieldOfView}");
    }

    static void HoldKeys()
    {
        while (!Console.IsInputRedirected && Console.KeyAvailable)
        {
            switch (Console.ReadKey(true).Key)
            {
                case ConsoleKey.LeftArrow: Input.Press("left"); break;
                case ConsoleKey.RightArrow: Input.Press("right"); break;
                case ConsoleKey.UpArrow: Input.Press("up"); break;
                case ConsoleKey.DownArrow: Input.Press("down"); break;
                case ConsoleKey.Spacebar: Input.Press("space"); break;
            }
        }
    }
}
