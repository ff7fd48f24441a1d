// Test helper: starts the game afresh through the host's scene list and drives it with the host's
// commands.
using System;
using System.IO;
using System.Reflection;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalreRa.Tests
{
    public static class Game
    {
        static Game()
        {
            Environment.SetEnvironmentVariable("JALRERA_PREFS", Path.Combine(Path.GetTempPath(), "jalrera-tests-" + Environment.ProcessId + ".json"));
            Host.Scenes.Register();
        }

        /// <summary>
        /// Clears the engine, the prefs, the server stand-in and the game's singletons, as a first
        /// start of the game on a new device.
        /// </summary>
        public static void Fresh()
        {
            Player.Reset();
            PlayerPrefs.DeleteAll();
            GSLocalServer.Reset();
            UnityPurchasing.paid = false;
            Forget();
        }

        /// <summary>Forgets the game's singletons (as a restart of the game does), keeping the prefs.</summary>
        public static void Forget()
        {
            foreach (Type type in typeof(global::MiroLor.MiroLor).Assembly.GetTypes())
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    if (t.ContainsGenericParameters) continue;
                    FieldInfo f = t.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                    if (f != null) f.SetValue(null, null);
                }
            foreach (FieldInfo f in typeof(global::MiroLor.ServerIData).GetFields(BindingFlags.Static | BindingFlags.Public))
                f.SetValue(null, f.FieldType == typeof(int) ? (object)0 : null);
            global::MiroLor.MiroLor.internetPossiblyAvailable = false;
        }

        /// <summary>Loads a scene through the host's scene list.</summary>
        public static void Start(string scene)
        {
            Player.Load(scene);
        }

        /// <summary>Runs host commands, one a line, e.g. "click buttonMap".</summary>
        public static void Do(params string[] commands)
        {
            foreach (string line in commands)
                Host.Program.Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }

        public static void Frames(int n) { Do("frames " + n); }

        public static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

        public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
    }
}
