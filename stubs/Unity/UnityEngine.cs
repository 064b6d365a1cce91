// Stand-in for Unity's engine API (UnityEngine): only the members this package calls, so it
// builds and runs without Unity. Scene objects are kept in one in-memory list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        public HideFlags hideFlags { get; set; }

        /// <summary>
        /// includeInactive is ignored, and only components attached to a GameObject are searched,
        /// so a GameObject type itself is never found, unlike Unity, which also returns
        /// GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            return GameObject.s_sceneObjects.SelectMany(gameObject => gameObject.m_components).OfType<T>().ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T instance = Activator.CreateInstance<T>();
            // Unity raises OnEnable on every new ScriptableObject, editor windows included.
            UnityHost.Invoke(instance, "OnEnable");
            return instance;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_sceneObjects = new List<GameObject>();
        internal readonly List<Component> m_components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            s_sceneObjects.Add(this);
        }

        /// <summary>
        /// Always the default Scene, unlike Unity, which gives the scene the object is in.
        /// </summary>
        public Scene scene => default;

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            m_components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component
    {
    }

    public static class Application
    {
        public static bool isPlaying { get; internal set; }

        // Unity's project folder is the working directory, as the host runs from it.
        public static string streamingAssetsPath => Path.GetFullPath("Assets/StreamingAssets");
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public enum HideFlags
    {
        None = 0,
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class GUIStyle
    {
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption();
        }

        public static bool Button(string text)
        {
            UnityHost.Draw("[" + text + "]");
            return UnityHost.Clicked(text);
        }
    }

    public static class JsonUtility
    {
        // Hands on to Json.NET, which reads public fields as Unity's serializer does.
        public static T FromJson<T>(string json)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
    }
}
