// Stand-in for the Unity player's loop: builds the app's GameScene as Unity does (new, on the MainCamera, Awake, Start,
// focus), then per frame at 30 frames a second of game time: input script, Update, coroutines, OnGUI (a KeyDown pass for
// a key, then Repaint), as fast as it can, or frames of the realtime range at 30 a second of wall clock as Unity does.
// Prints each scene change, each change of the music playing, and what GUI drew in the frames to dump.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Device.Engine.Services;
using Velvetra.Game.Engine.Shared;

namespace UnityPlayer
{
    public static class Host
    {
        /// <summary>
        /// Runs the app (assembly name) for the frames (numbered from 0) or until Application.Quit. Input lines:
        /// "FRAME click|down|drag|up X Y", "FRAME type TEXT", "FRAME key escape|return"; X, Y in game coordinates, top left.
        /// Frames in the realtime range take at least 1/30 s of wall clock each.
        /// </summary>
        public static void Run(string app, IEnumerable<string> input, int frames, ICollection<int> dumps, TextWriter output, Range realtime = default)
        {
            ILookup<int, string[]> script = input.Where(l => l.Trim().Length > 0)
                .Select(l => l.Trim().Split(new[] { ' ' }, 3)).ToLookup(a => int.Parse(a[0]));
            // A new launch: the device managers of an earlier run in this process go, as they would with the process.
            foreach (FieldInfo manager in typeof(ManagerHelper).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                manager.SetValue(null, null);
            VelvetraIDManager.HasReportedUsage = false;
            MonoBehaviour page = (MonoBehaviour)Activator.CreateInstance(Assembly.Load(app).GetType("GameScene", true));
            List<MonoBehaviour> components = GameObject.FindWithTag("MainCamera").Components;
            components.Clear();
            components.Add(page);
            Application.Calls.Clear();
            Send(page, "Awake", output, -1);
            Send(page, "Start", output, -1);
            Send(page, "OnApplicationFocus", output, -1);

            bool held = false, releaseNext = false;
            string scene = null, music = "none";
            Stopwatch clock = Stopwatch.StartNew();
            for (int frame = 0; frame < frames && !Application.Calls.Contains("Quit"); frame++)
            {
                TimeSpan rest = TimeSpan.FromSeconds(1 / 30.0) - clock.Elapsed;
                if (frame >= realtime.Start.GetOffset(frames) && frame < realtime.End.GetOffset(frames) && rest > TimeSpan.Zero)
                    Thread.Sleep(rest);
                clock.Restart();
                Time.Advance(1 / 30f);
                Input.MouseDown = false;
                Input.MouseUp = releaseNext;
                held &= !releaseNext;
                releaseNext = false;
                Input.KeyDown = KeyCode.None;
                Input.inputString = "";
                foreach (string[] action in script[frame])
                {
                    if (action[1] == "type")
                        Input.inputString = action.Length > 2 ? action[2] : "";
                    else if (action[1] == "key")
                        Input.KeyDown = action[2] == "escape" ? KeyCode.Escape : KeyCode.Return;
                    else
                    {
                        string[] xy = action[2].Split(' ');
                        Input.mousePosition = new Vector3(float.Parse(xy[0]), Screen.height - float.Parse(xy[1]), 0);
                        Input.MouseDown |= action[1] == "click" || action[1] == "down";
                        Input.MouseUp |= action[1] == "up";
                        held = action[1] != "up";
                        releaseNext = action[1] == "click";
                    }
                }
                Input.MouseHeld = held;

                WWW.WaitForPending(TimeSpan.FromSeconds(5));
                Send(page, "Update", output, frame);
                MonoBehaviour.RunCoroutines();
                if (Input.KeyDown != KeyCode.None)
                    OnGUI(page, new Event { type = EventType.KeyDown, keyCode = Input.KeyDown }, output, frame);
                OnGUI(page, new Event { type = EventType.Repaint }, output, frame);

                Scene active = Controller.Instance == null ? null : Controller.Instance.ActiveScene;
                if (active != null && active.GetType().Name != scene)
                    output.WriteLine("frame " + frame + " scene " + (scene = active.GetType().Name));
                Sound current = ManagerHelper.Audio == null ? null : ManagerHelper.Audio.CurrentMusic;
                string playing = current != null && ManagerHelper.Audio.IsPlayingSound(current.Resource) ? current.Resource : "none";
                if (playing != music)
                    output.WriteLine("frame " + frame + " music " + (music = playing));
                if (dumps.Contains(frame))
                    output.WriteLine("frame " + frame + " drew:" + string.Concat(GUI.Drawn.Select(d => Environment.NewLine + "  " + d)));
            }
        }

        private static void OnGUI(MonoBehaviour page, Event e, TextWriter output, int frame)
        {
            GUI.Begin(e);
            Send(page, "OnGUI", output, frame);
        }

        /// <summary>Calls a Unity message (private ones too) declared nearest to the page's class; its fault is printed, as Unity logs it.</summary>
        private static void Send(MonoBehaviour page, string message, TextWriter output, int frame)
        {
            for (Type type = page.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method == null)
                    continue;
                try
                {
                    method.Invoke(page, method.GetParameters().Length == 1 ? new object[] { true } : null);
                }
                catch (TargetInvocationException e)
                {
                    output.WriteLine("frame " + frame + " " + message + " failed: " + e.InnerException);
                }
                return;
            }
        }
    }
}
