// The Unity player's part for this game: starts a scene from the scene list, runs the frames and
// reads commands from standard input, one a line (see README.md). It holds no game logic.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// Returns 0 whichever way the loop ends: end of input, the quit command, or Player.quit
        /// being set.
        /// </summary>
        public static int Main(string[] args)
        {
            // Register fills Player.scenes, so it runs before the first scene is loaded by name.
            Scenes.Register();
            // The first argument picks the starting scene; with no arguments it is Loadscreen.
            Player.Load(args.Length > 0 ? args[0] : "Loadscreen");

            string line;
            // Player.quit is checked before reading, so no further input line is consumed once the
            // player has quit. ReadLine returns null at end of input.
            while (!Player.quit && (line = Console.ReadLine()) != null)
            {
                // Trimming and dropping empty entries lets extra spaces between words pass. A
                // blank line becomes an empty array, which Run ignores.
                if (!Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)))
                    break;
            }
            if (!Player.quit) Application.Quit();
            return 0;
        }

        /// <summary>
        /// NaN never compares equal to a point, so the first tap, and the first tap after a click,
        /// can never count as a double click.
        /// </summary>
        static Vector2 lastTap = new Vector2(float.NaN, float.NaN);

        /// <summary>Runs one command; false for quit.</summary>
        public static bool Run(string[] cmd)
        {
            if (cmd.Length == 0) return true;
            switch (cmd[0])
            {
                case "frames":
                    // With no count it runs one frame; for example, "frames 5" runs five frames.
                    // It stops early if a frame sets Player.quit.
                    int n = cmd.Length > 1 ? int.Parse(cmd[1]) : 1;
                    for (int i = 0; i < n && !Player.quit; i++) Player.Frame();
                    break;
                case "key":
                    // The key name is parsed ignoring case, so "key escape" gives KeyCode.Escape.
                    Player.Press((KeyCode)Enum.Parse(typeof(KeyCode), cmd[1], true));
                    break;
                case "click":
                    Find(cmd[1])?.SendMessage("OnClick");
                    // A click breaks a tap sequence, so a following tap at the same point is not a
                    // double click.
                    lastTap = new Vector2(float.NaN, float.NaN);
                    break;
                case "set":
                    GameObject target = Find(cmd[1]);
                    if (target == null) break;
                    UIProgressBar bar = target.GetComponent<UIProgressBar>();
                    UIInput input = target.GetComponent<UIInput>();
                    // A progress bar takes priority and reads one invariant-culture number such as
                    // 0.5. Otherwise an input gets all the remaining words joined by single
                    // spaces, so "set Name Jo Bo" gives "Jo Bo". An object with neither component
                    // is left unchanged.
                    if (bar != null) bar.value = float.Parse(cmd[2], CultureInfo.InvariantCulture);
                    else if (input != null) input.value = string.Join(" ", cmd, 2, cmd.Length - 2);
                    break;
                case "tap":
                    Tap(cmd[1], float.Parse(cmd[2], CultureInfo.InvariantCulture), float.Parse(cmd[3], CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Console.WriteLine("[" + SceneManager.GetActiveScene().name + "]");
                    foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
                        Console.WriteLine(label.name + ": " + label.text);
                    break;
                case "internet":
                    // Only "on" makes the network reachable; any other word makes it unreachable.
                    Application.internetReachability = cmd[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                    break;
                case "focus":
                    bool focus = cmd[1] == "on";
                    // Every active object gets both messages with opposite values, so "focus off"
                    // sends focus false and pause true.
                    foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
                    {
                        t.gameObject.SendMessage("OnApplicationFocus", focus);
                        t.gameObject.SendMessage("OnApplicationPause", !focus);
                    }
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command: " + cmd[0]);
                    break;
            }
            return true;
        }

        static GameObject Find(string name)
        {
            // GameObject.Find sees only active objects, which is why the notice says "active".
            GameObject g = GameObject.Find(name);
            if (g == null) Console.WriteLine("no active object named " + name);
            return g;
        }

        // A touch at a screen point on the object's listener: press, release, click, and a double
        // click when it repeats the tap just before.
        static void Tap(string name, float x, float y)
        {
            GameObject g = Find(name);
            if (g == null) return;
            var point = new Vector2(x, y);
            // NGUI handlers read the current camera and touch, so these are set before the
            // messages go out. Touch id -1 is NGUI's id for the left mouse button.
            UICamera.currentCamera = Camera.main;
            UICamera.currentTouchID = -1;
            UICamera.currentTouch.pos = point;
            g.SendMessage("OnPress", true);
            g.SendMessage("OnPress", false);
            g.SendMessage("OnClick");
            // Only the exact point of the previous tap counts, on any object. Tapping Btn at 10 20
            // twice sends OnDoubleClick on the second tap.
            if (point == lastTap) g.SendMessage("OnDoubleClick");
            lastTap = point;
        }
    }
}
