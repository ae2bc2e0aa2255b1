// Stand-in for the Unity engine, which is not here and is not rebuilt. It holds only the members that
// the scripts in src/ and the start call, doing the engine's work for them: objects, the Start/Update
// lifecycle, coroutines, game time, clicks and scene loading. Engine is its player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r; this.g = g; this.b = b; this.a = a;
        }
    }

    public static class Debug
    {
        // Unity's log; here it goes to standard error.
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Random
    {
        private static readonly System.Random source = new System.Random();

        // The upper bound is excluded for ints.
        public static int Range(int minInclusive, int maxExclusive) => source.Next(minInclusive, maxExclusive);
    }

    public static class Time
    {
        // Game time in seconds: it moves by Engine.step each frame.
        public static float time { get; internal set; }
    }

    /// <summary>
    /// A blank placeholder for the art: only its name.
    /// </summary>
    public class Sprite
    {
        public string name { get; }

        public Sprite(string name) { this.name = name; }
    }

    public class GameObject
    {
        internal readonly List<Component> components = new List<Component>();

        public string name { get; }
        public bool activeSelf { get; private set; } = true;

        // Belongs to the scene that is being built or is loaded.
        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; }
    }

    public class AudioSource : Component
    {
        public float volume { get; set; }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(routine);

        // Like Unity, message methods are found by name, private ones too; a missing one is skipped.
        internal void Send(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    /// <summary>
    /// The player loop. Each frame: Start for the active behaviours that have not started, Update for
    /// the active ones, then the coroutines whose wait is over, then a pending scene load.
    /// </summary>
    public static class Engine
    {
        public const float step = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int? pendingScene;
        private static readonly List<Routine> routines = new List<Routine>();
        private static Action[] buildList = Array.Empty<Action>();
        private static int frame;

        private class Routine
        {
            public IEnumerator body;
            public int frame;
            public float time;
        }

        /// <summary>
        /// Starts afresh with the scenes of the build list, by index, and loads scene 0 at the end of the
        /// first frame.
        /// </summary>
        public static void Boot(params Action[] scenes)
        {
            objects.Clear();
            routines.Clear();
            buildList = scenes;
            frame = 0;
            Time.time = 0;
            pendingScene = 0;
        }

        internal static void StartCoroutine(IEnumerator body)
        {
            var routine = new Routine { body = body };
            routines.Add(routine);
            Resume(routine);
        }

        // Runs the coroutine to its next yield, noting when it yielded.
        private static void Resume(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = frame;
            routine.time = Time.time;
        }

        private static bool Due(Routine routine) => routine.frame < frame && routine.body.Current switch
        {
            WaitForSeconds wait => Time.time >= routine.time + wait.seconds,
            WaitUntil wait => wait.predicate(),
            _ => true,
        };

        private static List<MonoBehaviour> ActiveBehaviours() =>
            objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        public static void Frame()
        {
            frame++;
            Time.time += step;
            foreach (var behaviour in ActiveBehaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (var behaviour in ActiveBehaviours().Where(b => b.started))
            {
                behaviour.Send("Update");
            }
            foreach (var routine in routines.Where(Due).ToList())
            {
                Resume(routine);
            }
            if (pendingScene is int index)
            {
                pendingScene = null;
                objects.Clear();
                routines.Clear();
                buildList[index]();
            }
        }

        /// <summary>
        /// Runs at least one frame, then on until the game waits for the player: no coroutine waits on
        /// time or a next frame, no Start is due and no scene load is pending.
        /// </summary>
        public static void RunUntilIdle()
        {
            for (int n = 0; n < 100000; n++)
            {
                Frame();
                if (pendingScene == null
                    && routines.All(r => r.body.Current is WaitUntil)
                    && ActiveBehaviours().All(b => b.started))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// A click on the screen: OnMouseDown on the active objects whose behaviour has it.
        /// </summary>
        public static void Click()
        {
            foreach (var behaviour in ActiveBehaviours())
            {
                behaviour.Send("OnMouseDown");
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is swapped at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) { Engine.pendingScene = sceneBuildIndex; }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private Action listeners;

        public void AddListener(Action call) { listeners += call; }

        public void Invoke() { listeners?.Invoke(); }
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        // The scene's OnClick entries.
        public Events.UnityEvent onClick { get; } = new Events.UnityEvent();
    }
}
