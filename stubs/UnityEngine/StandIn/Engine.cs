// Part of the stand-in Unity engine: the frame loop that the start and the tests drive (fixed 1/30 s steps), the level loads and the reset.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        internal static int FrameCount;
        internal static float Now;
        internal static string PendingLevel;
        internal static string LoadedLevel = string.Empty;
        static readonly List<string> s_Levels = new List<string>();

        // When set (tests), an exception in a script is thrown out of Step after it is logged.
        public static bool ThrowScriptErrors;

        // Destroys every object and forgets every running coroutine, placeholder and key: a new world.
        public static void Reset()
        {
            World.Clear();
            Coroutines.Clear();
            Placeholders.Clear();
            Input.Clear();
            Physics.Clear();
            PendingLevel = null;
            LoadedLevel = string.Empty;
            FrameCount = 0;
            Now = 0f;
            Random.InitState(0);
        }

        // Loads a level now, as the player does with the first level of the build.
        public static void LoadLevel(string name)
        {
            PendingLevel = name;
            DoLoadLevel();
        }

        // One frame: triggers, Start, Update, coroutines, LateUpdate, destroys, a pending level load.
        public static void Step()
        {
            Input.BeginFrame();
            Physics.Step();
            foreach (MonoBehaviour mb in Lifecycle.ActiveScripts())
            {
                if (mb.m_Started || !Object.Alive(mb) || !mb.enabled || !mb.gameObject.activeInHierarchy)
                    continue;
                mb.m_Started = true;
                Messages.Invoke(mb, "Start", null);
            }
            CallAll("Update");
            Coroutines.Tick();
            CallAll("LateUpdate");
            World.FlushDestroyed();
            if (PendingLevel != null)
                DoLoadLevel();
            FrameCount++;
            Now += FrameTime;
        }

        // Runs frames for that long; paced, each frame also waits its share of real time (so that network answers arrive).
        public static void Run(float seconds, bool paced)
        {
            int frames = Mathf.CeilToInt(seconds / FrameTime);
            Stopwatch watch = Stopwatch.StartNew();
            for (int i = 0; i < frames; i++)
            {
                Step();
                if (paced)
                {
                    int due = (int)((i + 1) * FrameTime * 1000f - watch.ElapsedMilliseconds);
                    if (due > 0)
                        System.Threading.Thread.Sleep(due);
                }
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in Lifecycle.ActiveScripts())
            {
                if (!mb.m_Started || !Object.Alive(mb) || !mb.enabled || !mb.gameObject.activeInHierarchy)
                    continue;
                Messages.Invoke(mb, message, null);
            }
        }

        static void DoLoadLevel()
        {
            string name = PendingLevel;
            PendingLevel = null;
            World.FlushDestroyed();
            foreach (GameObject root in World.Roots())
                if (!root.m_KeepOnLoad)
                    World.DestroyNow(root);
            List<GameObject> survivors = World.Roots();
            LoadedLevel = name;
            if (!s_Levels.Contains(name))
                s_Levels.Add(name);
            Placeholders.CreateScene(name);
            int index = s_Levels.IndexOf(name);
            foreach (GameObject root in survivors)
                if (Object.Alive(root))
                    root.BroadcastMessage("OnLevelWasLoaded", index, SendMessageOptions.DontRequireReceiver);
        }
    }
}
