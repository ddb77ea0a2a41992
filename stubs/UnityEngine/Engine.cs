// Stand-in for Unity's player: the static services the scripts call (Time, Random, Input, Debug,
// Application) and the player loop that runs the scripts' messages, a simple physics step and triggers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public static class Time
    {
        /// <summary>
        /// A constant here, while in Unity Time.fixedDeltaTime is a property that scripts can set.
        /// </summary>
        public const float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        // The maximum is exclusive; where min >= max, min is returned.
        public static int Range(int minInclusive, int maxExclusive) =>
            minInclusive >= maxExclusive ? minInclusive : source.Next(minInclusive, maxExclusive);

        // The maximum is inclusive.
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * (source.Next(0x1000001) / (float)0x1000000);
    }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>();

        public static bool GetKey(string name) => held.Contains(name);

        // Holds the key down for the next frame.
        public static void Press(string name) => held.Add(name);

        internal static void Release() => held.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit() => Player.quitting = true;
    }

    // The player loop: frames of fixed steps (FixedUpdate, physics, triggers), then Update.
    public static class Player
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<MonoBehaviour> unstarted = new List<MonoBehaviour>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float unsimulated;
        internal static bool quitting;

        public static bool Quitting => quitting;

        // Empties the scene and resets time, for a new run in the same process.
        public static void NewScene()
        {
            objects.Clear();
            destroyQueue.Clear();
            unstarted.Clear();
            touching.Clear();
            unsimulated = 0;
            quitting = false;
            Time.timeScale = 1f;
            Input.Release();
        }

        // Runs frames until Application.Quit has been called; afterFrame runs after each one.
        public static void Run(float deltaTime, Action afterFrame)
        {
            while (!quitting)
            {
                Frame(deltaTime);
                afterFrame();
            }
        }

        public static void Frame(float deltaTime)
        {
            unsimulated += deltaTime * Time.timeScale;
            while (unsimulated >= Time.fixedDeltaTime * 0.999f)
            {
                unsimulated -= Time.fixedDeltaTime;
                FixedStep();
            }
            // Set only after the fixed steps, so a FixedUpdate reads the previous frame's value.
            // In Unity, Time.deltaTime inside FixedUpdate gives the fixed step.
            Time.deltaTime = deltaTime * Time.timeScale;
            StartPending();
            // Only Update follows the fixed steps. This stub sends no LateUpdate, which Unity
            // calls after every Update.
            foreach (MonoBehaviour script in Active<MonoBehaviour>().Where(s => s.started))
            {
                Send(script, "Update");
            }
            Input.Release();
            // Destroyed objects and components get no OnDisable or OnDestroy here, unlike Unity,
            // which sends both.
            foreach (Object obj in destroyQueue.ToArray())
            {
                obj.destroyed = true;
                if (obj is GameObject gameObject)
                {
                    gameObject.transform.parent?.children.Remove(gameObject.transform);
                    objects.RemoveAll(o => IsUnder(o, gameObject));
                }
                else if (obj is Component component)
                {
                    component.gameObject.components.Remove(component);
                }
            }
            destroyQueue.Clear();
        }

        static bool IsUnder(GameObject obj, GameObject ancestor)
        {
            for (Transform t = obj.transform; t != null; t = t.parent)
            {
                if (t.gameObject == ancestor) return true;
            }
            return false;
        }

        static void FixedStep()
        {
            StartPending();
            foreach (MonoBehaviour script in Active<MonoBehaviour>().Where(s => s.started))
            {
                Send(script, "FixedUpdate");
            }
            foreach (Rigidbody body in Active<Rigidbody>())
            {
                body.Step(Time.fixedDeltaTime);
            }
            // Each jointed body is placed once, from a connected body already in place this step, outward from the
            // bodies that no joint moves; joints in a loop with nothing placed are held in the order they were made.
            var joints = Active<FixedJoint>().Select(j => (joint: j, body: j.Held)).Where(p => p.body != null).ToList();
            var moved = new HashSet<Rigidbody>(joints.Select(p => p.body));
            var placed = new HashSet<Rigidbody>(Active<Rigidbody>().Where(b => !moved.Contains(b)));
            (FixedJoint joint, Rigidbody body) next;
            while ((next = joints.FirstOrDefault(p => placed.Contains(p.joint.connectedBody))).joint != null)
            {
                next.joint.Hold();
                placed.Add(next.body);
                joints.RemoveAll(p => p.body == next.body);
            }
            joints.ForEach(p => p.joint.Hold());
            Triggers();
        }

        // Two active colliders on different bodies, one of them a trigger, touch while their spheres overlap.
        static void Triggers()
        {
            var colliders = Active<Collider>().Select(c => (collider: c, body: c.attachedRigidbody)).ToArray();
            var now = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    var (a, bodyA) = colliders[i];
                    var (b, bodyB) = colliders[j];
                    // Pairs where neither collider is a trigger are skipped. Unity would collide
                    // them and send OnCollision messages, which this stub never does.
                    if ((a.isTrigger || b.isTrigger) && bodyA != bodyB
                        && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius)
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToArray())
            {
                Touch(pair, "OnTriggerExit");
            }
            foreach (var pair in now)
            {
                if (!touching.Contains(pair))
                {
                    Touch(pair, "OnTriggerEnter");
                }
                Touch(pair, "OnTriggerStay");
            }
            touching = new HashSet<(Collider, Collider)>(now);
        }

        static void Touch((Collider a, Collider b) pair, string message)
        {
            foreach (MonoBehaviour script in pair.a.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                Send(script, message, pair.b);
            }
            foreach (MonoBehaviour script in pair.b.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                Send(script, message, pair.a);
            }
        }

        static IEnumerable<T> Active<T>() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        static void StartPending()
        {
            MonoBehaviour next;
            while ((next = unstarted.FirstOrDefault(s => s.gameObject.activeInHierarchy)) != null)
            {
                unstarted.Remove(next);
                next.started = true;
                Send(next, "Start");
            }
        }

        // Awake for the components of an object that has just become active, and for its active children.
        internal static void Awake(GameObject obj)
        {
            foreach (Component component in obj.components.ToArray())
            {
                AwakeComponent(component);
            }
            foreach (Transform child in obj.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Awake(child.gameObject);
                }
            }
        }

        internal static void AwakeComponent(Component component)
        {
            // Only Awake is sent. Unity also sends OnEnable when a script becomes active and
            // OnDisable when it goes inactive, and this stub sends neither.
            if (component is MonoBehaviour script && !script.awoken)
            {
                script.awoken = true;
                unstarted.Add(script);
                Send(script, "Awake");
            }
        }

        // Calls the script's own method of that name, as Unity's messages do; an exception is logged.
        static void Send(MonoBehaviour script, string message, params object[] args)
        {
            if (!script.gameObject.activeInHierarchy || script.destroyed)
            {
                return;
            }
            Type type = script.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, message)] = method;
            }
            try
            {
                method?.Invoke(script, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine($"{type.Name}.{message}: {e.InnerException}");
            }
        }
    }
}
