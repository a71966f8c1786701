// Stand-in for the Unity engine: scene objects, MonoBehaviour messages called by name, Invoke,
// coroutines, Application and Input. Nothing is drawn; the host drives the clock with Engine.Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
    }

    public enum KeyCode { Escape, Menu }
    public enum RuntimePlatform { Android, LinuxPlayer }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public class Sprite { public string name; }
    public class AudioClip { public string name; }

    public class GameObject
    {
        public string name;
        public readonly Transform transform;
        private bool active = true;
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            // Every object gets a RectTransform here, even one not made for UI; in Unity a new
            // GameObject gets a plain Transform.
            transform = AddComponent<RectTransform>();
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public static GameObject Find(string name)
        {
            // Only whole names match here; Unity's GameObject.Find also follows a path through the
            // hierarchy when the name contains '/'.
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                Engine.behaviours.Add(behaviour);
                if (activeInHierarchy) behaviour.Enable(true);
            }
            return component;
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Changed(!was);
        }

        internal void Changed(bool on)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) behaviour.Enable(on);
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject child = transform.GetChild(i).gameObject;
                if (child.active) child.Changed(on);
            }
        }

        public void SendMessage(string methodName, object value)
        {
            // A message that no script on the object has is skipped silently here; Unity's
            // SendMessage by default logs an error when it finds no receiver.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) behaviour.Send(methodName, value);
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string name { get { return gameObject.name; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public Transform Find(string childName) { return children.FirstOrDefault(c => c.name == childName); }

        public void SetParent(Transform newParent)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying;
        /// <summary>
        /// isPlaying stays true until Stop, as no clip here has a length; in Unity it turns false
        /// once a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Plays nothing here; Unity plays the clip once alongside the source's current clip.
        /// </summary>
        public void PlayOneShot(AudioClip effect) { }
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        public static void print(object message) { Console.WriteLine(message); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Invocation { owner = this, method = methodName, due = Engine.time + time, rate = repeatRate });
        }

        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }

        // Runs the routine at once up to its first yield, as Unity does.
        public void StartCoroutine(IEnumerator routine)
        {
            // A routine starts here even on an inactive object, whereas Unity refuses to start a
            // coroutine there and logs an error.
            Routine running = new Routine { owner = this, routine = routine };
            Engine.routines.Add(running);
            Engine.Step(running);
        }

        public void StopCoroutine(IEnumerator routine) { Engine.routines.RemoveAll(r => r.routine == routine); }

        public void StopAllCoroutines() { Engine.routines.RemoveAll(r => r.owner == this); }

        internal void Enable(bool on)
        {
            if (on && !awake)
            {
                awake = true;
                Send("Awake");
            }
            Send(on ? "OnEnable" : "OnDisable");
        }

        // Calls a message by name where the script has it; an error is printed and the game goes on.
        internal void Send(string methodName, object value = null)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return;
            try
            {
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
        }
    }

    class Invocation
    {
        public MonoBehaviour owner;
        public string method;
        public double due;
        public float rate;
    }

    class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator routine;
        public double resumeAt;
        public AsyncOperation waitFor;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        public float progress;
        public bool allowSceneActivation = true;
        public bool isDone;
        internal int level;
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static int targetFrameRate;
        public static string persistentDataPath = ".";
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int loadedLevel;

        // Progress rises every frame up to 0.9; the level is loaded on the first frame that allows activation.
        public static AsyncOperation LoadLevelAsync(int index)
        {
            AsyncOperation operation = new AsyncOperation { level = index };
            Engine.loads.Add(operation);
            return operation;
        }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        // The host presses a key for the next frame.
        public static void Press(KeyCode key) { keys.Add(key); }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    /// <summary>
    /// The host's side of the engine: the objects of the loaded level and the clock, at 60 frames a
    /// second of game time.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static double time;
        private static long frames;

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60); i++) Frame();
        }

        // Destroys every object of the level, as loading another level does, and makes that level the loaded one.
        public static void Load(int level)
        {
            // Loading here calls OnDisable on each active object's scripts but never OnDestroy,
            // which Unity calls on the objects that a level load destroys.
            foreach (GameObject root in objects.Where(o => o.transform.parent == null && o.activeInHierarchy).ToList()) root.Changed(false);
            objects.Clear();
            behaviours.Clear();
            invokes.Clear();
            routines.Clear();
            loads.Clear();
            Application.loadedLevel = level;
        }

        static void Frame()
        {
            time = ++frames / 60.0;
            foreach (AsyncOperation operation in loads.ToList())
            {
                if (operation.progress < 0.9f) operation.progress = Math.Min(0.9f, operation.progress + 0.02f);
                else if (operation.allowSceneActivation)
                {
                    operation.progress = 1;
                    operation.isDone = true;
                    Load(operation.level);
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToList())
            {
                if (!behaviours.Contains(behaviour) || !behaviour.gameObject.activeInHierarchy) continue;
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
                behaviour.Send("Update");
            }
            foreach (Invocation invocation in invokes.ToList())
            {
                if (!invokes.Contains(invocation) || invocation.due > time) continue;
                if (invocation.rate > 0) invocation.due += invocation.rate;
                else invokes.Remove(invocation);
                invocation.owner.Send(invocation.method);
            }
            foreach (Routine routine in routines.ToList())
            {
                // Routines go on here after their object is deactivated; Unity stops a
                // GameObject's coroutines when it is deactivated.
                if (routines.Contains(routine)) Step(routine);
            }
            Input.keys.Clear();
        }

        internal static void Step(Routine running)
        {
            if (running.resumeAt > time || (running.waitFor != null && !running.waitFor.isDone)) return;
            bool more;
            try
            {
                more = running.routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(running);
                return;
            }
            // Only WaitForSeconds and AsyncOperation hold a routine back here, and any other
            // yielded value resumes it the next frame, while Unity also waits on other yield
            // instructions such as a nested coroutine.
            WaitForSeconds wait = running.routine.Current as WaitForSeconds;
            running.resumeAt = wait == null ? 0 : time + wait.seconds;
            running.waitFor = running.routine.Current as AsyncOperation;
        }
    }
}
