// Stand-in for Unity's editor API (UnityEditor): only the members this package calls, so it
// builds and runs without Unity. Assets live in memory by path; serialized properties read and
// write the named fields by reflection; drawing and input go through UnityHost.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MenuItem : Attribute
    {
        public string menuItem;
        public int priority;

        public MenuItem(string itemName)
        {
            menuItem = itemName;
        }
    }

    public class EditorWindow : ScriptableObject
    {
        internal string m_title;

        public Vector2 minSize { get; set; }

        public static T GetWindow<T>(string title) where T : EditorWindow
        {
            T window = UnityHost.s_windows.OfType<T>().FirstOrDefault();
            if (window == null)
            {
                window = CreateInstance<T>();
                window.m_title = title;
                UnityHost.s_windows.Add(window);
            }

            return window;
        }

        public void Show()
        {
        }

        public void Repaint()
        {
        }
    }

    public enum MessageType
    {
        Info = 1,
        Warning = 2,
    }

    public static class EditorStyles
    {
        public static GUIStyle boldLabel { get; } = new GUIStyle();
    }

    public static class EditorGUILayout
    {
        public sealed class HorizontalScope : IDisposable
        {
            public HorizontalScope()
            {
                UnityHost.s_row = new List<string>();
            }

            public void Dispose()
            {
                List<string> row = UnityHost.s_row;
                UnityHost.s_row = null;
                UnityHost.Draw(string.Join(" | ", row));
            }
        }

        public static void Space()
        {
        }

        public static void LabelField(string label, GUIStyle style)
        {
            UnityHost.Draw(label);
        }

        public static void LabelField(string label, params GUILayoutOption[] options)
        {
            UnityHost.Draw(label);
        }

        public static string TextField(string text)
        {
            if (UnityHost.s_typed != null)
            {
                text = UnityHost.s_typed;
                UnityHost.s_typed = null;
            }

            UnityHost.Draw("<" + text + ">");
            return text;
        }

        public static void HelpBox(string message, MessageType type)
        {
            UnityHost.Draw(type + ": " + message);
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static bool PropertyField(SerializedProperty property)
        {
            if (UnityHost.s_values.TryGetValue(property.name, out string text))
            {
                UnityHost.s_values.Remove(property.name);
                property.Value = property.Type.IsEnum
                    ? Enum.Parse(property.Type, text)
                    : Convert.ChangeType(text, property.Type, CultureInfo.InvariantCulture);
            }

            UnityHost.Draw(property.name + ": " + Convert.ToString(property.Value, CultureInfo.InvariantCulture));
            return false;
        }
    }

    public static class Selection
    {
        public static Object[] objects { get; set; } = new Object[0];

        public static Object activeObject
        {
            set => objects = new[] { value };
        }

        public static GameObject activeGameObject
        {
            set => activeObject = value;
        }
    }

    public static class EditorGUIUtility
    {
        public static void PingObject(Object obj)
        {
        }
    }

    public static class EditorUtility
    {
        /// <summary>
        /// Unity shows a modal dialog here; this stub only prints a "Dialog" line to the host's
        /// output and returns true at once.
        /// </summary>
        public static bool DisplayDialog(string title, string message, string ok)
        {
            UnityHost.Out.WriteLine("Dialog " + title + ": " + message + " [" + ok + "]");
            return true;
        }

        public static void SetDirty(Object target)
        {
        }
    }

    public static class Undo
    {
        /// <summary>
        /// Unity records the object's state for undo; this stub records nothing.
        /// </summary>
        public static void RecordObject(Object objectToUndo, string name)
        {
        }

        public static void RegisterCreatedObjectUndo(Object objectToUndo, string name)
        {
        }
    }

    public static class AssetDatabase
    {
        internal sealed class Entry
        {
            public string Guid;
            public string AssetPath;
            public Object Asset;
        }

        internal static readonly List<Entry> s_entries = new List<Entry>();

        /// <summary>
        /// Unity writes the asset to a file in the project; this stub only keeps it in memory, with
        /// a new GUID on each call.
        /// </summary>
        public static void CreateAsset(Object asset, string path)
        {
            s_entries.RemoveAll(entry => entry.AssetPath == path || entry.Asset == asset);
            s_entries.Add(new Entry { Guid = System.Guid.NewGuid().ToString("N"), AssetPath = path, Asset = asset });
        }

        public static T LoadAssetAtPath<T>(string path) where T : Object
        {
            return s_entries.FirstOrDefault(entry => entry.AssetPath == path)?.Asset as T;
        }

        public static string GetAssetPath(Object asset)
        {
            return s_entries.FirstOrDefault(entry => entry.Asset == asset)?.AssetPath ?? string.Empty;
        }

        /// <summary>
        /// Unity's t: filter also finds subclasses and accepts other search terms; this stub
        /// matches only "t:" followed by the exact type name.
        /// </summary>
        public static string[] FindAssets(string filter)
        {
            return s_entries.Where(entry => "t:" + entry.Asset.GetType().Name == filter).Select(entry => entry.Guid).ToArray();
        }

        public static string GUIDToAssetPath(string guid)
        {
            return s_entries.FirstOrDefault(entry => entry.Guid == guid)?.AssetPath ?? string.Empty;
        }

        public static string MoveAsset(string oldPath, string newPath)
        {
            // As in Unity, an empty string means the move succeeded; any other text is the error.
            Entry moved = s_entries.FirstOrDefault(entry => entry.AssetPath == oldPath);
            if (moved == null)
            {
                return "No asset at " + oldPath;
            }

            if (s_entries.Any(entry => entry.AssetPath == newPath) || !Directory.Exists(Path.GetDirectoryName(newPath)))
            {
                return "Cannot move " + oldPath + " to " + newPath;
            }

            moved.AssetPath = newPath;
            return string.Empty;
        }

        /// <summary>
        /// Unity writes unsaved asset changes to disk here; this stub does nothing.
        /// </summary>
        public static void SaveAssets()
        {
        }

        public static void Refresh()
        {
        }
    }

    public sealed class SerializedObject
    {
        private readonly Object m_target;

        public SerializedObject(Object target)
        {
            m_target = target;
        }

        public SerializedProperty FindProperty(string propertyPath)
        {
            return SerializedProperty.Find(m_target, propertyPath);
        }

        public void Update()
        {
        }

        /// <summary>
        /// Property setters in this stub write the field at once by reflection, so no edit waits to
        /// be applied and this always returns true. Unity holds the edits until this call and
        /// returns whether anything changed.
        /// </summary>
        public bool ApplyModifiedProperties()
        {
            return true;
        }
    }

    public sealed class SerializedProperty
    {
        private readonly object m_owner;
        private readonly FieldInfo m_field;

        private SerializedProperty(object owner, FieldInfo field)
        {
            m_owner = owner;
            m_field = field;
        }

        internal static SerializedProperty Find(object owner, string name)
        {
            // Unity serializes public fields and non-public ones marked [SerializeField].
            FieldInfo field = owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return field != null && (field.IsPublic || field.IsDefined(typeof(SerializeField))) ? new SerializedProperty(owner, field) : null;
        }

        public string name => m_field.Name;
        internal Type Type => m_field.FieldType;

        internal object Value
        {
            get => m_field.GetValue(m_owner);
            set => m_field.SetValue(m_owner, value);
        }

        public bool boolValue { set => Value = value; }
        public int intValue { set => Value = value; }
        public string stringValue { set => Value = value; }
        public Object objectReferenceValue { set => Value = value; }

        // The position in the enum's declared order, which is the order of its static fields.
        public int enumValueIndex
        {
            set => Value = Type.GetFields(BindingFlags.Public | BindingFlags.Static)[value].GetValue(null);
        }

        public SerializedProperty FindPropertyRelative(string relativePropertyPath)
        {
            return Find(Value, relativePropertyPath);
        }
    }
}

namespace UnityEditor.SceneManagement
{
    public static class EditorSceneManager
    {
        public static bool MarkSceneDirty(Scene scene)
        {
            return true;
        }
    }
}
