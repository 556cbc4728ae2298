// Stand-in for UnityEngine.Application: a real data folder; URLs opened, quits and host calls are recorded and printed.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public const string DataPathVariable = "VELVETRA_DATA_PATH";

        public static readonly List<string> Calls = new List<string>();

        public static SystemLanguage systemLanguage = SystemLanguage.English;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(DataPathVariable) ?? Path.Combine(Directory.GetCurrentDirectory(), "UnityData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static int loadedLevel;

        public static string dataPath
        {
            get { return Directory.GetCurrentDirectory(); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets"); }
        }

        public static void OpenURL(string url)
        {
            // Only recorded and printed; Unity opens the URL in the browser.
            Record("OpenURL " + url);
        }

        public static void LoadLevel(int index)
        {
            // Only recorded, and loadedLevel keeps its value; Unity loads that level.
            Record("LoadLevel " + index);
        }

        public static void Quit()
        {
            // Only recorded, so the program keeps running; Unity's Quit closes the player.
            Record("Quit");
        }

        public static void ExternalCall(string functionName, params object[] args)
        {
            Record("ExternalCall " + functionName + " " + string.Join(" ", args));
        }

        internal static void Record(string call)
        {
            Calls.Add(call);
            Console.WriteLine(call);
        }
    }
}
