// Stand-in for the Unity player, which is not here: Engine plays the scene's frames for the start
// and the tests, and sends each script its messages by name. Time, Debug, Screen and WaitForSeconds
// stand in for Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> added = new List<Component>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        internal static readonly List<Object> destroying = new List<Object>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static int frames;
        internal static Vector2? tap;
        internal static Vector2? typedAt;
        internal static string typedText;

        /// <summary>What the last frame's OnGUI drew: the call, its rect and its text or texture.</summary>
        public static List<string> Drawn { get; private set; } = new List<string>();

        /// <summary>
        /// Awake then Start for the scripts added since the last frame, the physics step, Update,
        /// the coroutines, LateUpdate, OnGUI, then the Destroys.
        /// </summary>
        public static void Frame() {
            List<MonoBehaviour> starting = added.OfType<MonoBehaviour>().ToList();
            added.Clear();
            starting.ForEach(behaviour => Send(behaviour, "Awake"));
            starting.ForEach(behaviour => Send(behaviour, "Start"));
            behaviours.AddRange(starting);

            foreach (Rigidbody body in objects.SelectMany(obj => obj.components).OfType<Rigidbody>().ToList()) {
                body.Step();
            }
            behaviours.ToList().ForEach(behaviour => Send(behaviour, "Update"));
            foreach ((MonoBehaviour owner, IEnumerator routine) in coroutines.ToList()) {
                if (routine.Current is WaitForSeconds wait && Time.time < wait.until) {
                    continue;
                }
                try {
                    if (owner && routine.MoveNext()) {
                        continue;
                    }
                } catch (Exception e) {
                    Log(owner, "coroutine", e);
                }
                coroutines.Remove((owner, routine));
            }
            behaviours.ToList().ForEach(behaviour => Send(behaviour, "LateUpdate"));

            Drawn = new List<string>();
            behaviours.ToList().ForEach(behaviour => Send(behaviour, "OnGUI"));
            tap = null;
            typedAt = null;

            foreach (Object obj in destroying) {
                obj.destroyed = true;
                if (obj is Component component) {
                    component.gameObject.components.Remove(component);
                    behaviours.Remove(component as MonoBehaviour);
                }
            }
            destroying.Clear();
            frames++;
        }

        /// <summary>A touch released at x, y (from the top), seen by the next frame's GUI.</summary>
        public static void Tap(float x, float y) {
            tap = new Vector2(x, y);
        }

        /// <summary>Text typed into the field at x, y, seen by the next frame's GUI.</summary>
        public static void Type(float x, float y, string text) {
            typedAt = new Vector2(x, y);
            typedText = text;
        }

        /// <summary>Drops every object and starts the time over, as a new scene.</summary>
        public static void Clear() {
            objects.Clear();
            added.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroying.Clear();
            Drawn = new List<string>();
            tap = null;
            typedAt = null;
            frames = 0;
        }

        /// <summary>Sends a message to each script of the object.</summary>
        internal static void SendToAll(GameObject obj, string message, params object[] args) {
            obj.components.OfType<MonoBehaviour>().ToList().ForEach(behaviour => Send(behaviour, message, args));
        }

        static void Send(MonoBehaviour behaviour, string message, params object[] args) {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try {
                method?.Invoke(behaviour, args);
            } catch (TargetInvocationException e) {
                Log(behaviour, message, e.InnerException);
            }
        }

        static void Log(MonoBehaviour behaviour, string message, Exception e) {
            Debug.Log(behaviour.GetType().Name + "." + message + ": " + e.GetType().Name + ": " + e.Message);
        }
    }

    /// <summary>Frames of 1/60 s.</summary>
    public static class Time {
        public static float deltaTime => 1 / 60f;
        public static float time => Engine.frames * deltaTime;
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Screen {
        public static int width => 640;
        public static int height => 960;
    }

    public class WaitForSeconds {
        internal readonly float until;

        public WaitForSeconds(float seconds) {
            until = Time.time + seconds;
        }
    }
}
