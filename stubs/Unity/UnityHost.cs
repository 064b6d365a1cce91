// Stand-in for the Unity editor itself around this package's code: it opens a project folder,
// runs [MenuItem] methods as the menu does, draws open windows as plain text, and hands a user's
// clicks, typing and property edits to the next draw that reaches them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;

namespace UnityEditor
{
    public static class UnityHost
    {
        internal static readonly List<EditorWindow> s_windows = new List<EditorWindow>();
        internal static readonly Dictionary<string, string> s_values = new Dictionary<string, string>();
        internal static List<string> s_row;
        internal static string s_click;
        internal static string s_typed;
        private static bool s_silent;

        public static TextWriter Out { get; set; } = Console.Out;

        /// <summary>
        /// Works from the project folder with a fresh scene and asset database, and links the
        /// local package under Packages/ by its manifest name, as an embedded package.
        /// </summary>
        public static void OpenProject(string projectFolder, string packageFolder)
        {
            string packageName = (string)Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(packageFolder, "package.json")))["name"];
            string link = Path.Combine(projectFolder, "Packages", packageName);
            Directory.CreateDirectory(Path.Combine(projectFolder, "Packages"));
            if (!Directory.Exists(link))
            {
                symlink(Path.GetFullPath(packageFolder), link);
            }

            Directory.SetCurrentDirectory(projectFolder);
            s_windows.Clear();
            s_values.Clear();
            s_click = null;
            s_typed = null;
            GameObject.s_sceneObjects.Clear();
            AssetDatabase.s_entries.Clear();
            Selection.objects = new UnityEngine.Object[0];
            Application.isPlaying = false;
        }

        public static void RunMenu(string path)
        {
            MethodInfo method = ProjectTypes()
                .SelectMany(type => type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .FirstOrDefault(candidate => candidate.GetCustomAttribute<MenuItem>()?.menuItem == path);
            if (method == null)
            {
                throw new ArgumentException("No menu item " + path);
            }

            method.Invoke(null, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        public static void Click(string label)
        {
            s_click = label;
        }

        public static void Type(string text)
        {
            s_typed = text;
        }

        public static void Set(string propertyName, string value)
        {
            s_values[propertyName] = value;
        }

        public static Component Add(string componentType)
        {
            Type type = ProjectTypes().First(candidate => candidate.Name == componentType && typeof(Component).IsAssignableFrom(candidate));
            return new GameObject(componentType).AddComponent(type);
        }

        public static void Play()
        {
            Application.isPlaying = true;
        }

        public static void DrawWindows()
        {
            // Unity calls OnGUI once for the input event and again to repaint; only the repaint
            // is written out.
            foreach (bool silent in new[] { true, false })
            {
                s_silent = silent;
                foreach (EditorWindow window in s_windows.ToArray())
                {
                    Draw("== " + window.m_title + " ==");
                    Invoke(window, "OnGUI");
                }
            }
        }

        internal static void Draw(string text)
        {
            if (s_silent)
            {
                return;
            }

            if (s_row != null)
            {
                s_row.Add(text);
            }
            else
            {
                Out.WriteLine(text);
            }
        }

        internal static bool Clicked(string label)
        {
            if (s_click != label)
            {
                return false;
            }

            s_click = null;
            return true;
        }

        internal static void Invoke(object target, string methodName)
        {
            target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        // .NET Standard 2.1 has no call that makes a symbolic link, so the C library's is used.
        [DllImport("libc", SetLastError = true)]
        private static extern int symlink(string target, string linkPath);

        private static IEnumerable<Type> ProjectTypes()
        {
            // Unity loads every assembly of the project; here those are the assemblies beside the
            // program that are built against this stand-in.
            string unity = typeof(UnityHost).Assembly.GetName().Name;
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                Assembly assembly;
                try
                {
                    assembly = Assembly.Load(AssemblyName.GetAssemblyName(file));
                }
                catch (Exception)
                {
                    // Not an assembly this program can load, so nothing of the project's.
                    continue;
                }

                if (assembly.GetReferencedAssemblies().Any(reference => reference.Name == unity))
                {
                    foreach (Type type in assembly.GetTypes())
                    {
                        yield return type;
                    }
                }
            }
        }
    }
}
