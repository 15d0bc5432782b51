// A stand-in for Unity's Screen, Time, Random, Input and Debug (not Unity's code). The setters marked host side are
// how example/ and the tests play Unity's part.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>Host side: set to the window's size.</summary>
        public static int width { get; set; }
        public static int height { get; set; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        /// <summary>The same seed gives the same sequence.</summary>
        public static int seed
        {
            set { generator = new System.Random(value); }
        }

        /// <summary>min <= n < max.</summary>
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    public static class Input
    {
        static readonly HashSet<string> pressed = new HashSet<string>(), released = new HashSet<string>();

        public static bool GetButtonDown(string buttonName)
        {
            return pressed.Contains(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return released.Contains(buttonName);
        }

        /// <summary>Host side: the press counts in the next frame only.</summary>
        public static void PressButton(string buttonName)
        {
            pressed.Add(buttonName);
        }

        /// <summary>Host side: the release counts in the next frame only.</summary>
        public static void ReleaseButton(string buttonName)
        {
            released.Add(buttonName);
        }

        internal static void EndFrame()
        {
            pressed.Clear();
            released.Clear();
        }
    }

    public static class Debug
    {
        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message, Object context)
        {
            Console.Error.WriteLine(message + " (" + context.name + ")");
        }

        /// <summary>Draws nothing, as in a built player.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }
    }
}
