// Stand-in for the Unity engine: objects, components and the scripts' base class.
namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T FindObjectOfType<T>() where T : Object => Engine.scene.SelectMany(o => o.components).OfType<T>().FirstOrDefault();

        // Copies the object with its children and their components; a script field that pointed inside the original points at the copy's own part.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<Object, Object>();
            var copy = Copy(original, null, copies);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var script in copies.Values.OfType<MonoBehaviour>())
                for (var type = script.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                    foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                        if (field.GetValue(script) is Object value && copies.TryGetValue(value, out var own))
                            field.SetValue(script, own);
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(original.name);
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (var component in original.components.Where(c => c is not Transform))
            {
                // MemberwiseClone copies every field, private ones included, and the copy shares
                // any list or array with the original; Unity's Instantiate copies only serialized
                // fields and gives the clone its own lists.
                var own = (Component)component.MemberwiseClone();
                own.gameObject = copy;
                copy.components.Add(own);
                copies[component] = own;
            }
            foreach (var child in original.transform.children)
                Copy(child.gameObject, copy.transform, copies);
            return copy;
        }

        /// <summary>
        /// The object and its components are marked destroyed and leave the scene at once, right
        /// after OnDestroy; Unity's Destroy waits until the end of the current frame.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            if (obj == null)
                return;
            foreach (var child in obj.transform.children)
                Destroy(child.gameObject);
            foreach (var script in obj.components.OfType<MonoBehaviour>())
                Engine.Call(script, "OnDestroy");
            obj.destroyed = true;
            obj.components.ForEach(c => c.destroyed = true);
            Engine.scene.Remove(obj);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public static GameObject Find(string name) => Engine.scene.FirstOrDefault(o => o.name == name);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));

        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.script == this && i.method == methodName);
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

        // A child's position follows its parent's.
        public Vector3 position
        {
            // Only the parent's offset is added, and its rotation and localScale are ignored;
            // Unity applies both to a child's position.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
    }

    public struct Rect
    {
        public float width;
    }

    public class RectTransform : Component
    {
        public Vector2 offsetMax;
        /// <summary>
        /// rect is a plain field that code can set here; Unity's RectTransform.rect is a read-only
        /// property computed by layout.
        /// </summary>
        public Rect rect;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public int sortingOrder;
        public Color32 color = new Color32(255, 255, 255, 255);
    }

    public class Camera : Component
    {
        public float orthographicSize;
    }

    public class CanvasGroup : Component
    {
        float value = 1;
        public float alpha { get => value; set => this.value = Math.Clamp(value, 0, 1); }
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound " + clip.name);
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Color32 color;
    }
}
