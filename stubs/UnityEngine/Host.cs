// Part of the plain stand-in for the Unity engine (Unity is not here): what the Unity player does
// for the game and that its scripts never call. The host program (example/) and the tests use it to
// register scene builders, make prefabs, feed input and run frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f;
        public static bool quitRequested { get; internal set; }
        /// <summary>Every Debug line so far, and how many of them were errors or exceptions.</summary>
        public static readonly List<string> log = new List<string>();
        public static int errors { get; internal set; }
        public static Action<string> onLog = Console.WriteLine;

        public static string persistentDataPath { set => Application.persistentDataPath = value; }

        /// <summary>A scene is a builder that makes its objects; they wake when it returns.</summary>
        public static void RegisterScene(string name, Action build) => Runtime.scenes[name] = build;
        public static void LoadScene(string name) => Runtime.LoadSceneNow(name);

        /// <summary>Takes an object out of the scene as a prefab: never woken, found or unloaded; Instantiate copies it.</summary>
        public static T Prefab<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? (obj as Component).gameObject;
            go.asset = true;
            return obj;
        }

        public static void Frame(float deltaTime = FrameTime) => Runtime.Frame(deltaTime);
        public static void Run(float seconds)
        {
            for (float t = 0f; t < seconds - FrameTime / 2f && !quitRequested; t += FrameTime) Frame();
        }
        public static void Touch(int fingerId, TouchPhase phase, Vector2 position) =>
            Input.Queue(new Touch { fingerId = fingerId, phase = phase, position = position });
        public static void Key(KeyCode key) => Input.Queue(key);

        /// <summary>The object of that name, active or not, in the scene or kept across scenes.</summary>
        public static GameObject Find(string name) => Runtime.Live().FirstOrDefault(go => go.name == name && !go.Root.asset);

        /// <summary>Ends everything: every object, timer, load and input, as at the player's start.</summary>
        public static void Reset()
        {
            Runtime.Reset();
            quitRequested = false;
            log.Clear();
            errors = 0;
        }
    }
}
