// Stand-in for Unity's engine: objects, the player's loop and a renderer that draws nothing.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Transform
    {
        public Vector3 position;
        public Quaternion rotation = new Quaternion(0, 0, 0, 1);
    }

    public class GameObject
    {
        public readonly Transform transform = new Transform();
        internal readonly List<Component> components = new List<Component>();

        public GameObject()
        {
            Player.objects.Add(this);
        }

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
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
    }

    /// <summary>
    /// The player's part of the engine: one scene, and a loop in which one frame is one fixed step.
    /// </summary>
    public static class Player
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();

        public static void NewScene() => objects.Clear();

        internal static IEnumerable<T> Components<T>() => objects.SelectMany(o => o.components).OfType<T>();

        // As the engine does, by reflection: Start once before a behaviour's first frame, then each
        // frame FixedUpdate on every behaviour, then Update on every behaviour.
        public static void Run(int frames)
        {
            for (int frame = 0; frame < frames; frame++)
            {
                var behaviours = Components<MonoBehaviour>().ToList();
                foreach (var behaviour in behaviours.Where(b => !b.started))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
                behaviours.ForEach(behaviour => Call(behaviour, "FixedUpdate"));
                behaviours.ForEach(behaviour => Call(behaviour, "Update"));
            }
        }

        private static void Call(MonoBehaviour behaviour, string message) => behaviour.GetType()
            .GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(behaviour, null);
    }

    public static class Debug
    {
        // No renderer here: the ray is drawn nowhere.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default)
        {
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public static Color red => new Color { r = 1, a = 1 };
        public static Color blue => new Color { b = 1, a = 1 };
    }
}
