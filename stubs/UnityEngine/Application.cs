// Stand-in for Unity's Application, Time, Debug, Screen, SystemInfo, Input and the Android bridge (Unity engine; no device here).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Application
    {
        public static string loadedLevelName
        {
            get { return Engine.LoadedLevel; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static void LoadLevel(string name)
        {
            Engine.PendingLevel = name;
        }

        public static void OpenURL(string url)
        {
            GameConsole.Out.WriteLine("OpenURL " + url);
        }

        public static void Quit()
        {
            GameConsole.Out.WriteLine("Application.Quit");
            GameConsole.QuitRequested = true;
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return Engine.FrameTime; }
        }

        public static float smoothDeltaTime
        {
            get { return Engine.FrameTime; }
        }

        public static float time
        {
            get { return Engine.Now; }
        }

        public static float realtimeSinceStartup
        {
            get { return Engine.Now; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            GameConsole.Out.WriteLine(message);
        }

        public static void LogError(object message)
        {
            GameConsole.Out.WriteLine("Error: " + message);
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 960; }
        }

        public static int height
        {
            get { return 640; }
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                const string key = "StandIn.deviceUniqueIdentifier";
                if (!PlayerPrefs.HasKey(key))
                    PlayerPrefs.SetString(key, Guid.NewGuid().ToString("N"));
                return PlayerPrefs.GetString(key);
            }
        }
    }

    public enum KeyCode
    {
        None, A, C, D, E, Escape, F, I, M, N, O, P, Q, S, V, W, Y, Z
    }

    public static class Input
    {
        static readonly Queue<KeyCode> s_Queued = new Queue<KeyCode>();
        static KeyCode s_Down = KeyCode.None;

        internal static void Press(KeyCode key)
        {
            s_Queued.Enqueue(key);
        }

        internal static void BeginFrame()
        {
            s_Down = s_Queued.Count > 0 ? s_Queued.Dequeue() : KeyCode.None;
        }

        internal static void Clear()
        {
            s_Queued.Clear();
            s_Down = KeyCode.None;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return key != KeyCode.None && s_Down == key;
        }

        public static bool GetKey(KeyCode key)
        {
            // GetKey repeats GetKeyDown, so it is true only on the frame a queued key is taken,
            // whereas Unity's GetKey stays true for as long as the key is held.
            return GetKeyDown(key);
        }

        public static bool GetButton(string buttonName)
        {
            // Every virtual button reads as not pressed here, and GetAxis below always gives 0,
            // while Unity reports the live input state.
            return false;
        }

        public static float GetAxis(string axisName)
        {
            return 0f;
        }
    }

    public class AndroidJavaObject
    {
        internal AndroidJavaObject()
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject();
            return default(T);
        }

        /// <summary>
        /// The call does nothing in this stub, unlike Unity, which invokes the named Java method.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
