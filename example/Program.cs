using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts the game in Unity's place: one second of frames, then for each line typed, the key it names and one more
/// second, printing the screen after each. Keys: up, down, left, right, space and screenshot.
/// </summary>
static class Program
{
    static readonly Dictionary<string, string> Buttons = new Dictionary<string, string>
    {
        ["up"] = "Up", ["down"] = "Down", ["left"] = "Left", ["right"] = "Right", ["space"] = "Fire1", ["screenshot"] = "Screenshot",
    };

    static void Main()
    {
        Scene scene = new Scene();
        RunSecond(scene);
        string held = null, line;
        while ((line = Console.ReadLine()) != null)
        {
            Buttons.TryGetValue(line.Trim().ToLowerInvariant(), out string button);
            if (Enum.TryParse(button, out SlideDirection _))
            {
                // A direction stays held until the next line; the one held before is let go a frame earlier.
                if (held != null)
                {
                    Input.ReleaseButton(held);
                    PlayerLoop.RunFrame();
                }
                Input.PressButton(button);
                held = button;
            }
            else
            {
                // Space and screenshot are pressed for one frame, while the held direction is still down.
                if (button != null)
                {
                    Input.PressButton(button);
                    PlayerLoop.RunFrame();
                    Input.ReleaseButton(button);
                }
                if (held != null)
                    Input.ReleaseButton(held);
                held = null;
            }
            RunSecond(scene);
        }
    }

    static void RunSecond(Scene scene)
    {
        for (int frame = 0; frame < 60; frame++)
            PlayerLoop.RunFrame();
        Console.WriteLine(scene.Show());
    }
}
