// Stand-in for the Unity engine, which can't run here: the engine members the game calls, and the
// host's part that Unity itself does (instantiating with placeholders, Awake, frames, taps), in Engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Only sets the flag; Unity also calls OnEnable or OnDisable, and Awake on first
        /// activation, none of which happens here.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Stands for instantiating the prefab: unassigned serialized references get placeholders,
        /// then Awake runs.
        /// </summary>
        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            if (component is Transform replacement) transform = replacement;
            components.Add(component);
            if (component is MonoBehaviour behaviour) Engine.Instantiate(behaviour);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal IEnumerable<MonoBehaviour> Behaviours => components.OfType<MonoBehaviour>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour { }

    /// <summary>
    /// The host's part: a fresh world, frames, taps, and the prefab's own layout (which a test may
    /// give) before Awake.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static Action<MonoBehaviour> PrefabLayout;

        public static IEnumerable<GameObject> RootObjects => objects.Where(o => o.transform.parent == null).ToArray();

        public static void Reset()
        {
            objects.Clear();
            PrefabLayout            = null;
            Application.platform    = RuntimePlatform.LinuxEditor;
            Debug.isDebugBuild      = true;
            Screen.width            = 1080;
            Screen.height           = 1920;
        }

        /// <summary>One frame: Update on every active, enabled behaviour.</summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (GameObject gameObject in objects.ToArray())
                foreach (MonoBehaviour behaviour in gameObject.Behaviours)
                    if (behaviour.enabled && gameObject.activeInHierarchy) Call(behaviour, "Update");
        }

        /// <summary>A click on the active object of that name below the owner; false when there is none.</summary>
        public static bool Tap(Component owner, string name)
        {
            IPointerClickHandler handler = Find(owner.transform, name)?.GetComponent<IPointerClickHandler>();
            if (handler == null || !((Component)handler).gameObject.activeInHierarchy) return false;
            handler.OnPointerClick(new PointerEventData());
            return true;
        }

        public static GameObject Find(Transform root, string name)
        {
            for (int i = 0; i < root.childCount; i++) {
                Transform child = root.GetChild(i);
                GameObject found = child.gameObject.name == name ? child.gameObject : Find(child, name);
                if (found != null) return found;
            }
            return null;
        }

        internal static void Instantiate(MonoBehaviour behaviour)
        {
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(Members))
                    if (field.IsDefined(typeof(SerializeField)) && field.GetValue(behaviour) == null)
                        field.SetValue(behaviour, Placeholder(field.FieldType, field.Name, behaviour.transform));
            PrefabLayout?.Invoke(behaviour);
            Call(behaviour, "Awake");
        }

        private static object Placeholder(Type type, string name, Transform owner)
        {
            if (!typeof(Object).IsAssignableFrom(type)) return Activator.CreateInstance(type);
            GameObject gameObject   = new GameObject(name);
            object placeholder      = type == typeof(GameObject) ? gameObject : gameObject.AddComponent(type);
            gameObject.transform.parent = owner;
            return placeholder;
        }

        private static void Call(MonoBehaviour behaviour, string method)
        {
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType) {
                MethodInfo info = type.GetMethod(method, Members, Type.EmptyTypes);
                if (info != null) {
                    info.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Color
    {
        public float r, g, b, a;
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Linear between keys, clamped at both ends; 0 without keys.</summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve() : this(Array.Empty<Keyframe>()) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            int i = Array.FindIndex(keys, k => k.time >= time);
            if (i <= 0) return keys[i < 0 ? keys.Length - 1 : 0].value;
            Keyframe a = keys[i - 1], b = keys[i];
            // Straight lines between keys; Unity's curve instead interpolates with each key's
            // tangents.
            return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
        }
    }

    /// <summary>Plays nothing: there is no renderer here.</summary>
    public class Animator : Behaviour
    {
        public void Play(string stateName, int layer, float normalizedTime) { }
    }

    public enum RuntimePlatform
    {
        LinuxEditor,
        Android,
        IPhonePlayer
    }

    public static class Application
    {
        /// <summary>
        /// A fixed value here, unlike Unity, which returns the version set in the project's player
        /// settings.
        /// </summary>
        public static string version => "1.0";
        /// <summary>
        /// Settable so the host can choose the platform; in Unity it is read-only and reports the
        /// running player.
        /// </summary>
        public static RuntimePlatform platform { get; set; }
        /// <summary>
        /// The working directory and settable here; in Unity it is a read-only folder for each
        /// application.
        /// </summary>
        public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory();

        /// <summary>
        /// Prints the URL instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; } = true;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class Time
    {
        public static float deltaTime { get; set; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The machine name here, not an identifier for each device as in Unity.
        /// </summary>
        public static string deviceUniqueIdentifier => Environment.MachineName;
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Reads Resources/&lt;path&gt;.txt beside the program.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            // Reads only .txt files beside the program, and only as a TextAsset, else gives null;
            // Unity loads any asset type from the build's Resources folders.
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) as T : null;
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute { }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; }
        public Font font { get; set; }
    }

    public class Image : Graphic { }

    public class RawImage : Graphic { }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(1080, 1920);
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
