// Stand-in for the Unity engine, not the engine itself: the frame loop, scenes, input, logging and resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // what the host drives: one call of Frame is one frame
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyed = new List<Object>();
        internal static bool outside, building;
        public static readonly List<Action> input = new List<Action>();
        public static readonly List<Exception> errors = new List<Exception>();
        public static IEnumerable<GameObject> roots => objects.Where(o => o.transform.parent == null);

        public static void Frame()
        {
            Wake();
            foreach (var behaviour in Live().Where(b => !b.started))
            {
                behaviour.started = true;
                if (Call(behaviour, "Start") is IEnumerator routine)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            var events = input.ToList();
            input.Clear();
            events.ForEach(Safe);
            foreach (var behaviour in Live().Where(b => b.started))
            {
                Call(behaviour, "Update");
            }
            foreach (var coroutine in coroutines.ToList())
            {
                // A coroutine ends here only when its owner's object has left the scene, so
                // deactivating the object does not stop it, whereas Unity stops a behaviour's
                // coroutines when its GameObject is deactivated.
                coroutine.done |= coroutine.owner != null && !coroutine.owner.gameObject.inScene;
                if (!coroutine.done)
                {
                    Safe(coroutine.Step);
                }
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var behaviour in Live())
            {
                Call(behaviour, "OnGUI");
            }
            EndFrame();
        }

        static void EndFrame()
        {
            foreach (var obj in destroyed.ToList())
            {
                if (obj is GameObject gameObject)
                {
                    gameObject.transform.SetParent(null, false);
                    Remove(gameObject);
                }
                else if (obj is Component component)
                {
                    component.gameObject.components.Remove(component);
                    behaviours.Remove(component as MonoBehaviour);
                }
            }
            destroyed.Clear();
            Input.keysDown.Clear();
            Input.buttonsDown.Clear();
            Input.scrollWheel = 0;
            GUILayout.clicked = null;
            if (SceneManager.loading != null)
            {
                var scene = SceneManager.loading;
                SceneManager.loading = null;
                objects.ToList().ForEach(Remove);
                coroutines.RemoveAll(c => c.owner != null);
                building = true;
                SceneManager.builders[scene]();
                building = false;
                Wake();
            }
        }

        static void Remove(GameObject gameObject)
        {
            gameObject.inScene = false;
            objects.Remove(gameObject);
            behaviours.RemoveAll(b => b.gameObject == gameObject);
            gameObject.transform.children.ForEach(c => Remove(c.gameObject));
        }

        static List<MonoBehaviour> Live() => behaviours.Where(b => b.enabled && b.gameObject.activeInHierarchy).ToList();

        // Awake for each component that has come to life active; a scene's wait until it is built
        internal static void Wake()
        {
            List<MonoBehaviour> waking;
            while (!building && (waking = behaviours.Where(b => !b.awoken && b.enabled && b.gameObject.activeInHierarchy).ToList()).Count > 0)
            {
                waking.ForEach(b => b.awoken = true);
                waking.ForEach(b => Call(b, "Awake"));
            }
        }

        // a coroutine with no owner goes on across scene loads
        public static Coroutine Run(IEnumerator routine, MonoBehaviour owner)
        {
            var coroutine = new Coroutine(routine, owner);
            coroutines.Add(coroutine);
            Safe(coroutine.Step);
            return coroutine;
        }

        static object Call(MonoBehaviour behaviour, string method)
        {
            object result = null;
            var found = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            Safe(() => result = found?.Invoke(behaviour, null));
            return result;
        }

        // an exception is logged and the frame goes on, as in the engine
        internal static void Safe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                var error = e is TargetInvocationException ? e.InnerException : e;
                errors.Add(error);
                Debug.Log(error);
            }
        }
    }

    /// <summary>
    /// Only three key codes exist here, whereas Unity's KeyCode has a member for every key and
    /// button, so any other name fails Enum.Parse in the host's key command.
    /// </summary>
    public enum KeyCode { Escape, Q, W }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static float scrollWheel;
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly HashSet<int> buttonsDown = new HashSet<int>(), buttonsHeld = new HashSet<int>();
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);
        public static bool GetMouseButton(int button) => buttonsHeld.Contains(button);
        /// <summary>
        /// Every axis but the scroll wheel reads 0 here, whereas Unity reads the axes set up in its
        /// Input Manager and reports an error for a name that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scrollWheel : 0;
    }

    public static class GUILayout
    {
        public static string clicked;
        /// <summary>
        /// This draws nothing and is true only when the host's click names this text, until that
        /// frame ends; Unity's GUILayout.Button draws a button and is true when it is clicked.
        /// </summary>
        public static bool Button(string text) => text == clicked;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static bool quitting;
        /// <summary>
        /// This is the folder of the running program here, whereas in Unity it is the project's
        /// Assets folder in the editor or the player's data folder.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        /// <summary>
        /// This only sets the flag that the host's loop checks, whereas Unity closes the player.
        /// </summary>
        public static void Quit() => quitting = true;
    }

    // loads dataPath/Resources: NAME.prefab (a line an object, two spaces a level: its name, then its components) or NAME.obj
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly string[] kinds = { ".prefab", ".obj" };
        static string Folder(string path) => Path.Combine(Application.dataPath, "Resources", path);

        public static Object Load(string path) => kinds.Select(e => Folder(path) + e).Where(File.Exists).Select(Asset).FirstOrDefault();

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var files = Directory.Exists(Folder(path)) ? Directory.GetFiles(Folder(path)) : new string[0];
            return files.Where(f => kinds.Contains(Path.GetExtension(f))).OrderBy(f => f, StringComparer.Ordinal).Select(Asset).Where(systemTypeInstance.IsInstanceOfType).ToArray();
        }

        static Object Asset(string file)
        {
            if (!assets.TryGetValue(file, out var asset))
            {
                Engine.outside = true;
                try
                {
                    asset = file.EndsWith(".obj") ? ModelFromObj(Path.GetFileNameWithoutExtension(file), File.ReadAllText(file)) : Prefab(File.ReadAllLines(file));
                }
                finally
                {
                    Engine.outside = false;
                }
                assets[file] = asset;
            }
            return asset;
        }

        static GameObject Prefab(string[] lines)
        {
            var path = new List<GameObject>();
            foreach (var line in lines.Where(l => l.Trim() != ""))
            {
                var depth = (line.Length - line.TrimStart().Length) / 2;
                var words = line.Trim().Split(' ');
                var types = words.Skip(1).Select(w => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(w) ?? a.GetType("UnityEngine." + w) ?? a.GetType("UnityEngine.UI." + w)).First(t => t != null));
                var gameObject = new GameObject(words[0], types.ToArray());
                path.RemoveRange(depth, path.Count - depth);
                gameObject.transform.SetParent(depth > 0 ? path[depth - 1].transform : null, false);
                path.Add(gameObject);
            }
            return path[0];
        }

        // the one OBJ reading: a root named NAME, a child with MeshFilter and MeshRenderer for each o or g group
        public static GameObject ModelFromObj(string name, string obj)
        {
            var vertices = new List<Vector3>();
            var groups = new List<(string name, List<Vector3> points)>();
            foreach (var line in obj.Split('\n'))
            {
                var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Func<int, float> number = i => float.Parse(words[i], CultureInfo.InvariantCulture);
                if (words.Length > 3 && words[0] == "v")
                {
                    vertices.Add(new Vector3(number(1), number(2), number(3)));
                }
                else if (words.Length > 0 && (words[0] == "o" || words[0] == "g" || words[0] == "f" && groups.Count == 0))
                {
                    groups.RemoveAll(g => g.points.Count == 0);
                    groups.Add((words[0] == "f" || words.Length == 1 ? "default" : string.Join(" ", words.Skip(1)), new List<Vector3>()));
                }
                if (words.Length > 0 && words[0] == "f")
                {
                    foreach (var index in words.Skip(1).Select(w => int.Parse(w.Split('/')[0])))
                    {
                        groups[^1].points.Add(vertices[index < 0 ? vertices.Count + index : index - 1]);
                    }
                }
            }
            var root = new GameObject(name);
            foreach (var group in groups)
            {
                var part = new GameObject(group.name, typeof(MeshFilter), typeof(MeshRenderer));
                part.GetComponent<MeshFilter>().mesh = new Mesh { vertices = group.points.ToArray() };
                part.transform.SetParent(root.transform, false);
            }
            return root;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // the host's builder for each scene name
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string loading;

        // at the end of the frame the scene's objects go and the builder for that name runs
        public static void LoadScene(string sceneName) => loading = sceneName;
    }
}
