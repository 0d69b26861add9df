// Stand-in for the Unity engine: the loop that loads scenes and runs their scripts frame by frame.
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static Dictionary<string, Action> scenes;
        public static readonly List<GameObject> scene = new List<GameObject>();
        public static bool quit;
        internal static readonly List<(MonoBehaviour script, string method, double time)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static KeyCode? keyUp;
        internal static string levelToLoad;
        static long frame;
        internal static double time => frame * 0.02;

        public static void Start(Dictionary<string, Action> gameScenes, string firstScene)
        {
            scenes = gameScenes;
            quit = false;
            LoadScene(firstScene);
        }

        // One frame of 0.02 s: Start, the click, FixedUpdate, the calls that are due, Update, then a scene change.
        public static void Frame(GameObject clicked = null, KeyCode? key = null)
        {
            frame++;
            keyUp = key;
            foreach (var script in Scripts(scene).Where(s => !s.started))
            {
                script.started = true;
                Call(script, "Start");
            }
            if (clicked != null)
                foreach (var method in new[] { "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton" })
                    Scripts(new[] { clicked }).ForEach(s => Call(s, method));
            Scripts(scene).Where(s => s.started).ToList().ForEach(s => Call(s, "FixedUpdate"));
            while (invokes.Where(i => i.time <= time + 1e-9).OrderBy(i => i.time).FirstOrDefault() is { script: not null } due)
            {
                invokes.Remove(due);
                Call(due.script, due.method);
            }
            Scripts(scene).Where(s => s.started).ToList().ForEach(s => Call(s, "Update"));
            keyUp = null;
            if (levelToLoad != null)
                LoadScene(levelToLoad);
        }

        // What a click at a world point hits: the nearest object within 0.3 that takes clicks.
        public static GameObject Hit(float x, float y)
        {
            float Distance(GameObject o) => Vector3.Distance(new Vector3(o.transform.position.x, o.transform.position.y, 0), new Vector3(x, y, 0));
            // Any object with an OnMouseDown method can be hit, with no collider; Unity sends
            // mouse events only to objects that have a Collider.
            return scene.Where(o => Distance(o) <= 0.3f && Scripts(new[] { o }).Any(s => Method(s, "OnMouseDown") != null)).OrderBy(Distance).FirstOrDefault();
        }

        // Takes an object out of the scene, as a prefab is.
        public static void Prefab(GameObject obj)
        {
            scene.Remove(obj);
            foreach (var child in obj.transform.children)
                Prefab(child.gameObject);
        }

        internal static void Clear()
        {
            foreach (var obj in scene.ToList())
                Object.Destroy(obj);
            invokes.Clear();
        }

        static void LoadScene(string name)
        {
            Clear();
            levelToLoad = null;
            Application.loadedLevelName = name;
            Console.WriteLine("scene " + name);
            scenes[name]();
        }

        static List<MonoBehaviour> Scripts(IEnumerable<GameObject> objects) => objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();

        static MethodInfo Method(MonoBehaviour script, string name) => script.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        internal static void Call(MonoBehaviour script, string method)
        {
            if (!script.destroyed)
                Method(script, method)?.Invoke(script, null);
        }
    }
}
