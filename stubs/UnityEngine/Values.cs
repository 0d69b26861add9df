// Stand-in for the Unity engine: values, settings and the static services the scripts call.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        // Equal when less than 0.00001 apart.
        public static bool operator ==(Vector3 a, Vector3 b) => Distance(a, b) < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }

    // Kept as Euler angles: nothing here reads a rotation back.
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity => default;

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };

        /// <summary>
        /// Euler angles are interpolated one by one, which Unity's Quaternion.Lerp does not do; a
        /// turn from 350 to 10 degrees here passes back through 180.
        /// </summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new Quaternion { eulerAngles = Vector3.Lerp(a.eulerAngles, b.eulerAngles, t) };
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Round(float f) => MathF.Round(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // Never returns max.
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size; Unity's Screen.width and Screen.height report the real window.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) => Engine.keyUp == key;
    }

    // Kept in a file between runs: Load reads it, Application.Quit writes it.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        public static void Load(string path)
        {
            file = Path.GetFullPath(path);
            values = File.Exists(file)
                ? File.ReadLines(file).Select(line => line.Split('\t')).ToDictionary(f => f[0], f => f[1] == "int" ? (object)int.Parse(f[2]) : f[2])
                : new Dictionary<string, object>();
        }

        internal static void Save()
        {
            if (file == null)
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, values.Select(v => v.Key + "\t" + (v.Value is int ? "int" : "string") + "\t" + v.Value));
        }

        public static int GetInt(string key) => values.TryGetValue(key, out var value) && value is int i ? i : 0;
        public static string GetString(string key) => values.TryGetValue(key, out var value) && value is string s ? s : "";
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteKey(string key) => values.Remove(key);
    }

    public static class Application
    {
        public static string loadedLevelName;

        // The scene changes at the end of the frame.
        public static void LoadLevel(string name) => Engine.levelToLoad = name;

        public static void Quit()
        {
            Engine.Clear();
            PlayerPrefs.Save();
            Engine.quit = true;
            Console.WriteLine("quit");
        }
    }
}
