// The start: opens the SampleScene with the Unity engine stand-in and plays it from commands typed on standard input.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    // A click lands in the frame after the one that shows the button, as the game's Start calls come first;
    // the screen shows the frame after it, in which a scene that the click opens has started.
    public static bool Click(Button button, string name)
    {
        if (!button.gameObject.activeInHierarchy)
        {
            Console.WriteLine("no " + name + " button shows");
            return false;
        }
        Engine.Frame();
        button.onClick.Invoke();
        Engine.Frame();
        Engine.Frame();
        return true;
    }

    // Presses the mouse button and holds it for the given seconds (one frame is a click).
    public static void Hold(float seconds)
    {
        Input.mouseDown = Input.mouseHeld = true;
        Engine.Run(seconds);
        Input.mouseHeld = false;
    }

    public static void Main()
    {
        SampleScene.Register();
        Engine.LoadScene("SampleScene");
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            float number = 0;
            bool hasNumber = words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number) && number >= 0;
            bool done = true;
            switch (words[0])
            {
                case "seed" when hasNumber: UnityEngine.Random.InitState((int)number); break;
                case "start": done = Click(SampleScene.startButton, "Start"); break;
                case "wait" when hasNumber: Engine.Run(number); break;
                case "click": Hold(Time.deltaTime); break;
                case "hold" when hasNumber: Hold(number); break;
                case "key" when words.Length > 1 && Enum.TryParse(words[1], true, out KeyCode key):
                    Input.keysDown.Add(key);
                    Engine.Frame();
                    break;
                case "restart": done = Click(SampleScene.restartButton, "Restart"); break;
                case "quit": done = Click(SampleScene.quitButton, "Quit"); break;
                default:
                    Console.WriteLine("not understood: " + line.Trim() + " (seed N, start, wait S, click, hold S, key P, restart, quit)");
                    done = false;
                    break;
            }
            if (done) Console.WriteLine(SampleScene.Screen());
        }
    }
}
