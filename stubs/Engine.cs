// Stand-in for the engine: a plain replacement, written from the game's scripts, that lets them
// run here. The host's side: project settings, scenes, prefabs, input and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public object wait;
            public double resumeAt;
            public int frame;
            public bool done;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
        static readonly List<Component> waking = new List<Component>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool inFrame;
        static bool building;
        static int pendingScene = -1;
        static double clock;
        internal static Scene current;

        /// <summary>
        /// The live objects of the loaded scene.
        /// </summary>
        public static IEnumerable<GameObject> Objects
        {
            get { return objects; }
        }

        public static void AddLayer(string name, int layer)
        {
            layers[name] = layer;
        }

        /// <summary>
        /// Registers a scene of the build list; build makes its objects.
        /// </summary>
        public static void AddScene(int buildIndex, string name, Action build)
        {
            scenes[buildIndex] = (name, build);
        }

        /// <summary>
        /// Sets a key, button (held when not 0) or axis.
        /// </summary>
        public static void SetInput(string name, float value)
        {
            if (value != 0 && !Input.GetButton(name))
            {
                Input.downFrames[name] = Time.frameCount + (inFrame ? 0 : 1);
            }
            Input.values[name] = value;
        }

        /// <summary>
        /// A game object kept out of the scene: never updated nor found, only cloned.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(name);
            Leave(prefab);
            return prefab;
        }

        /// <summary>
        /// One frame: Start, Update, coroutines, audio, OnPreRender, end-of-frame coroutines, then
        /// the destroys and the scene load asked for during the frame.
        /// </summary>
        public static void Step(float deltaTime)
        {
            // This frame calls no FixedUpdate and no LateUpdate, unlike Unity's frame.
            inFrame = true;
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            clock += deltaTime;
            MonoBehaviour[] behaviours = Live<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b && !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b))
            {
                Call(behaviour, "Update");
            }
            Resume(r => r.frame < Time.frameCount && !(r.wait is WaitForEndOfFrame) && clock >= r.resumeAt);
            foreach (AudioSource source in Live<AudioSource>())
            {
                source.Advance(deltaTime);
            }
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>().Where(b => b.GetComponent<Camera>() != null))
            {
                Call(behaviour, "OnPreRender");
            }
            Resume(r => r.wait is WaitForEndOfFrame);
            while (doomed.Count > 0)
            {
                Object o = doomed[0];
                doomed.RemoveAt(0);
                DestroyNow(o);
            }
            inFrame = false;
            if (pendingScene >= 0)
            {
                Load(pendingScene);
            }
        }

        /// <summary>
        /// Within a frame the load waits for its end; outside one it is done at once.
        /// </summary>
        internal static void Load(int buildIndex)
        {
            // A load asked for outside a frame replaces the scene before Load returns, whereas in
            // Unity SceneManager.LoadScene completes in the next frame.
            if (inFrame)
            {
                pendingScene = buildIndex;
                return;
            }
            pendingScene = -1;
            foreach (GameObject o in objects.Where(o => o.transform.parent is null).ToArray())
            {
                DestroyNow(o);
            }
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            current = new Scene { name = scenes[buildIndex].name };
            Batch(scenes[buildIndex].build);
        }

        internal static int IndexOf(string sceneName)
        {
            return scenes.First(s => s.Value.name == sceneName).Key;
        }

        /// <summary>
        /// Components added during make wake together once it is done.
        /// </summary>
        internal static void Batch(Action make)
        {
            bool outer = building;
            building = true;
            make();
            building = outer;
            if (!outer)
            {
                Component[] woken = waking.ToArray();
                waking.Clear();
                foreach (Component component in woken.Where(c => c && c.gameObject.inScene))
                {
                    component.Enter();
                }
            }
        }

        internal static void Wake(Component component)
        {
            if (building)
            {
                waking.Add(component);
            }
            else if (component.gameObject.inScene)
            {
                component.Enter();
            }
        }

        internal static GameObject Clone(GameObject original, Transform parent, string name)
        {
            GameObject clone = new GameObject(name) { layer = original.layer };
            clone.transform.parent = parent;
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localRotation = original.transform.localRotation;
            foreach (Component component in original.components.Skip(1))
            {
                Component copy = (Component)component.Copy();
                copy.gameObject = clone;
                if (copy is MonoBehaviour behaviour)
                {
                    behaviour.started = false;
                }
                clone.components.Add(copy);
                waking.Add(copy);
            }
            foreach (Transform child in original.transform.children)
            {
                Clone(child.gameObject, clone.transform, child.gameObject.name);
            }
            return clone;
        }

        internal static void Leave(GameObject o)
        {
            o.inScene = false;
            objects.Remove(o);
            foreach (Transform child in o.transform.children)
            {
                Leave(child.gameObject);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (!o)
            {
                return;
            }
            if (o is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                // Last added first, so a behaviour still finds the components added before it.
                foreach (Component component in gameObject.components.ToArray().Reverse())
                {
                    DestroyNow(component);
                }
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                objects.Remove(gameObject);
            }
            else if (o is Component component)
            {
                if (component is MonoBehaviour)
                {
                    Call(component, "OnDestroy");
                }
                component.gameObject.components.Remove(component);
            }
            o.destroyed = true;
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine routine = new Routine { owner = owner, steps = steps };
            routines.Add(routine);
            Advance(routine);
        }

        static void Advance(Routine routine)
        {
            if (routine.steps.MoveNext())
            {
                routine.wait = routine.steps.Current;
                routine.frame = Time.frameCount;
                routine.resumeAt = clock + (routine.wait is WaitForSeconds w ? w.seconds : 0);
            }
            else
            {
                routine.done = true;
            }
        }

        static void Resume(Func<Routine, bool> due)
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.done && routine.owner && due(routine))
                {
                    Advance(routine);
                }
            }
            routines.RemoveAll(r => r.done || !r.owner);
        }

        static T[] Live<T>()
        {
            return objects.ToArray().SelectMany(o => o.GetComponents<T>()).ToArray();
        }

        /// <summary>
        /// Calls the named method, private or not, when the component's class has it.
        /// </summary>
        internal static void Call(Component component, string name, params object[] args)
        {
            Type type = component.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                methods[(type, name)] = method;
            }
            // An exception from the method leaves Step at once, whereas Unity logs an exception
            // thrown by a script message and goes on with the frame.
            method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
