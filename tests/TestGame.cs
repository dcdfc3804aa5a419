// Starts the game in-process the way the host does, on a fresh data folder, and drives it.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static class TestGame
    {
        /// <summary>Starts SCENE (or the first scene) as a new process would, on a device set to CULTURE; keepData restarts on the last data folder.</summary>
        public static string Start(string scene = null, bool keepData = false, string culture = "")
        {
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo(culture);
            if (!keepData || Environment.GetEnvironmentVariable("GAME_DATA_DIR") == null)
                Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("game").FullName);
            EngineLoop.Reset();
            ResetStatics();
            Scenes.RegisterAll();
            if (scene == null) EngineLoop.LoadFirstScene(); else Scenes.StartAlone(scene);
            EngineLoop.RunFor(2f);
            return Commands.Print();
        }

        /// <summary>Creates a career from the title screen as a player does; returns the printout after it.</summary>
        public static string NewCareer(string team, string position, string first = "Joe", string last = "Tester")
        {
            foreach (string line in new[] { "send continueButton OnClick", "wait 1", "send okButton OnClick", "send " + team + " OnClick", "send " + position + " OnClick",
                "send playerInfoButton OnClick", "send firstNameInput OnInput " + first, "send lastNameInput OnInput " + last, "send NavButton4 OnClick" })
                Do(line);
            return Do("wait 3");
        }

        /// <summary>Runs a host command line and returns the printout.</summary>
        public static string Do(string line) => Commands.Run(line);

        public static T Find<T>(string name) where T : Component => Commands.Find(name)?.GetComponent<T>();

        /// <summary>A new process starts with the game's singletons unset.</summary>
        static void ResetStatics()
        {
            foreach (Type t in typeof(ScreenBase).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly && !f.IsLiteral && (f.FieldType == t || f.Name.ToLowerInvariant().Contains("instance") || f.Name == "isTestEnvironment" || f.Name.EndsWith("FilePath")))
                        f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        }
    }
}
