// Stand-in for the Unity engine (UnityEngine and its UI, EventSystems and SceneManagement parts):
// only the members that the game's scripts call, run as Unity would run them, plus Engine.RunFrame
// for the host. No rendering, input or sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>Copies a prefab into the scene under parent, with "(Clone)" after its name.</summary>
        internal static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copy = Copy(original, parent);
            copy.name += "(Clone)";
            return copy;
        }

        private static GameObject Copy(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name);
            copy.transform.SetParent(parent);
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                // Only the component types are copied, and each is new, with no field values,
                // whereas Unity clones field values. Awake also runs as each component is added,
                // before children exist, while Unity runs Awake only after the whole copy is
                // built.
                copy.AddComponent(component.GetType());
            }
            foreach (var child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        private readonly bool inScene;

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) : this(name, true) { }

        /// <summary>A prefab loaded from Resources is built outside the scene: no Find, no frames.</summary>
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            if (inScene)
            {
                scene.Add(this);
            }
            transform = (Transform)AddComponent(typeof(Transform));
        }

        public static GameObject Find(string name) => scene.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (inScene && component is MonoBehaviour behaviour)
            {
                behaviour.Call("Awake");
            }
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Only the flag changes; no OnEnable or OnDisable message is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() where T : Component =>
            transform.Walk().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>World position, from the parents' offsets alone (no rotation or scale).</summary>
        public Vector3 position => parent == null ? localPosition : parent.position + localPosition;

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
        }

        internal IEnumerable<Transform> Walk() => new[] { this }.Concat(children.SelectMany(c => c.Walk()));
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>Calls the message method (Awake, Start, Update...) the most derived class declares, if any.</summary>
        internal void Call(string message)
        {
            for (var type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null)
                {
                    method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    /// <summary>The host's side of the player loop.</summary>
    public static class Engine
    {
        /// <summary>One frame: Start for behaviours not started yet, then Update, then LateUpdate.</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var behaviours = GameObject.scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (var message in new[] { "Update", "LateUpdate" })
            {
                foreach (var behaviour in behaviours.Where(b => !b.gameObject.destroyed && b.gameObject.activeInHierarchy))
                {
                    behaviour.Call(message);
                }
            }
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 one => new Vector2(1, 1);
        public Vector2 normalized
        {
            get
            {
                var length = (float)Math.Sqrt(x * x + y * y);
                // A zero vector gives NaN components here, whereas Unity's normalized returns the
                // zero vector.
                return new Vector2(x / length, y / length);
            }
        }

        public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    /// <summary>Keeps the Euler angles it was made from; nothing here rotates.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Abs(float f) => Math.Abs(f);
    }

    /// <summary>Set by the host before the scene starts.</summary>
    public static class Screen
    {
        public static int width = 720;
        public static int height = 1280;
    }

    /// <summary>An orthographic camera looking along +z from its position.</summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Takes the first scene object with any Camera, with no MainCamera tag check and no check
        /// that it is active, unlike Unity.
        /// </summary>
        public static Camera main => GameObject.scene.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var halfHeight = orthographicSize;
            var halfWidth = orthographicSize * Screen.width / Screen.height;
            return transform.position + new Vector3((2 * position.x - 1) * halfWidth, (2 * position.y - 1) * halfHeight, position.z);
        }
    }

    public class Animator : Component
    {
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();

        /// <summary>
        /// string.GetHashCode is randomised per process on .NET Core, so ids differ between runs,
        /// unlike Unity's stable hashes. The same holds for Shader.PropertyToID.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();
        public void SetBool(int id, bool value) => bools[id] = value;
        public bool GetBool(int id) => bools.TryGetValue(id, out var value) && value;
    }

    public static class Shader
    {
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public class Material
    {
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public void SetFloat(int id, float value) => floats[id] = value;
        public float GetFloat(int id) => floats.TryGetValue(id, out var value) ? value : 0;
    }

    public class SkinnedMeshRenderer : Component
    {
        private Material mMaterial;
        public Material material => mMaterial ??= new Material();
    }

    /// <summary>Saved in PlayerPrefs.txt in the working directory, one key=value a line.</summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static Dictionary<string, string> sValues;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (sValues == null)
                {
                    sValues = new Dictionary<string, string>();
                    foreach (var line in File.Exists(FileName) ? File.ReadAllLines(FileName) : new string[0])
                    {
                        var equals = line.IndexOf('=');
                        if (equals > 0)
                        {
                            sValues[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                        }
                    }
                }
                return sValues;
            }
        }

        /// <summary>
        /// Every value is stored as a string, so GetInt also reads a number stored with SetString,
        /// which Unity keeps apart by type.
        /// </summary>
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var value) && int.TryParse(value, out var number) ? number : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value.ToString();
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        /// <summary>
        /// Only Save writes the file; Unity also writes PlayerPrefs on quit, which this stub never
        /// does.
        /// </summary>
        public static void Save() => File.WriteAllLines(FileName, Values.Select(p => p.Key + "=" + p.Value));
    }

    public class TextAsset : Object
    {
        public string text;
    }

    /// <summary>
    /// Reads PATH.txt under the Resources folder beside the program. A GameObject resource is a
    /// tree of lines "name: Component Component", children indented two spaces under their parent.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file))
            {
                return null;
            }
            var text = File.ReadAllText(file);
            return (T)(typeof(T) == typeof(GameObject) ? Prefab(text) : new TextAsset { text = text });
        }

        private static Object Prefab(string text)
        {
            var path = new List<GameObject>();
            foreach (var line in text.Split('\n').Where(l => l.Trim().Length > 0))
            {
                var depth = (line.Length - line.TrimStart().Length) / 2;
                var parts = line.Split(':');
                var node = new GameObject(parts[0].Trim(), false);
                if (depth > 0)
                {
                    node.transform.SetParent(path[depth - 1].transform);
                }
                path.RemoveRange(depth, path.Count - depth);
                path.Add(node);
                foreach (var typeName in parts.Length > 1 ? parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0])
                {
                    node.AddComponent(typeof(Object).Assembly.GetTypes().First(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t)));
                }
            }
            return path[0];
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
    }

    public class Button : Component
    {
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private Action mListeners;

            public void AddListener(Action call) => mListeners += call;
            public void Invoke() => mListeners?.Invoke();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 delta;
    }

    public class AxisEventData : BaseEventData
    {
    }

    public class EventTrigger : MonoBehaviour
    {
        /// <summary>
        /// Every handler here is empty, so nothing happens unless a subclass overrides it. Unity's
        /// EventTrigger instead calls the entries registered in its triggers list.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnCancel(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnDrop(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }
        public virtual void OnMove(AxisEventData eventData) { }
        public virtual void OnPointerClick(PointerEventData eventData) { }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnScroll(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnSubmit(BaseEventData eventData) { }
        public virtual void OnUpdateSelected(BaseEventData eventData) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        private static Scene sActive;

        public static Scene GetActiveScene() => sActive;

        /// <summary>Destroys every object of the old scene, calling OnDestroy, and makes the named scene active.</summary>
        public static void LoadScene(string sceneName)
        {
            // The switch happens at once, in the middle of the caller, whereas Unity finishes a
            // LoadScene in the next frame. No objects are loaded: whatever is created afterwards
            // forms the new scene.
            var old = GameObject.scene.ToList();
            GameObject.scene.Clear();
            foreach (var gameObject in old)
            {
                gameObject.destroyed = true;
                foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>())
                {
                    behaviour.Call("OnDestroy");
                }
            }
            sActive = new Scene { name = sceneName };
        }
    }
}
