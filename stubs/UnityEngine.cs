// A plain stand-in for the Unity engine and the Unity Editor's AssetDatabase: only the members the
// project's code calls, so that it builds and runs outside Unity. It is not Unity. The scene is the
// static list GameObject.scene, which the host (example/) fills and drives. A world position is the
// parent's position plus localPosition: nothing here is parented under a rotated or scaled object.
// Assets are files holding JSON under their .asset names, relative to the working directory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static implicit operator bool(Object obj)
        {
            // Only null converts to false here; in Unity a destroyed object also converts to
            // false.
            return obj != null;
        }

        public static void Destroy(Object obj)
        {
            // Here only a component is removed, and at once. Unity also destroys GameObjects and
            // waits until the end of the frame.
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
        }

        /// <summary>
        /// Copies the public fields of each component, as Unity copies serialized fields; the clone
        /// keeps the original's active state.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            // Unlike Unity, the clone's Transform starts at zero with no parent, and children are
            // not copied.
            GameObject clone = new GameObject(original.name + "(Clone)");
            clone.SetActive(original.activeSelf);
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                Component copy = (Component)Activator.CreateInstance(component.GetType());
                foreach (FieldInfo field in component.GetType().GetFields())
                {
                    field.SetValue(copy, field.GetValue(component));
                }
                clone.Attach(copy);
            }
            return clone;
        }

        public static T FindObjectOfType<T>() where T : class
        {
            return GameObject.scene.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        public static readonly List<GameObject> scene = new List<GameObject>();
        public readonly List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Attach(new T());
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            // This stub only sets the flag. Unity's SetActive also runs OnEnable or OnDisable and
            // runs Awake on the first activation.
            activeSelf = value;
        }

        /// <summary>
        /// Calls the method on every component that has it, private ones too, as Unity does.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToArray())
            {
                // A component without the method is silently skipped. Unity's SendMessage logs an
                // error when no component receives the message.
                component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(component, null);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles;
        private readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Keeps the world position, as Unity's SetParent does.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
        }
    }

    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => new Vector2(0, 0);

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            float dx = target.x - current.x;
            float dy = target.y - current.y;
            float distance = MathF.Sqrt(dx * dx + dy * dy);
            if (distance <= maxDistanceDelta || distance == 0)
            {
                return target;
            }
            return new Vector2(current.x + dx / distance * maxDistanceDelta, current.y + dy / distance * maxDistanceDelta);
        }
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    public record struct Color(float r, float g, float b, float a = 1);

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1);
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            // This goes to standard output like Log, which is how the tests read the messages.
            // Unity records it as an error.
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// deltaTime is set by the host before each frame.
    /// </summary>
    public static class Time
    {
        public static float deltaTime;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return UnityEditor.AssetDatabase.Load(Path.Combine("Assets/Resources", path + ".asset"), typeof(T)) as T;
        }
    }
}

namespace UnityEditor
{
    /// <summary>
    /// Each asset is loaded once and shared until Refresh reloads it; SaveAssets writes back every
    /// created or loaded asset. As with Unity's serializer, an asset read back has no null array.
    /// </summary>
    public static class AssetDatabase
    {
        private static readonly Dictionary<string, UnityEngine.Object> assets = new Dictionary<string, UnityEngine.Object>();
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true, Converters = { new JsonStringEnumConverter() } };

        public static void CreateAsset(UnityEngine.Object asset, string path)
        {
            assets[Path.GetFullPath(path)] = asset;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            SaveAssets();
        }

        public static void SaveAssets()
        {
            foreach (KeyValuePair<string, UnityEngine.Object> asset in assets)
            {
                File.WriteAllText(asset.Key, JsonSerializer.Serialize(asset.Value, asset.Value.GetType(), options));
            }
        }

        public static void Refresh()
        {
            // This only empties the cache, so the next Load reads the file again and unsaved
            // changes to loaded assets are dropped. Unity's Refresh imports changed asset files
            // instead.
            assets.Clear();
        }

        internal static UnityEngine.Object Load(string path, Type type)
        {
            string fullPath = Path.GetFullPath(path);
            if (!assets.ContainsKey(fullPath) && File.Exists(fullPath))
            {
                object asset = JsonSerializer.Deserialize(File.ReadAllText(fullPath), type, options);
                foreach (FieldInfo field in type.GetFields().Where(f => f.FieldType.IsArray && f.GetValue(asset) == null))
                {
                    field.SetValue(asset, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                }
                assets[fullPath] = (UnityEngine.Object)asset;
            }
            return assets.GetValueOrDefault(fullPath);
        }
    }
}
