// Does the Unity editor's part for this package, on the stand-in in stubs/Unity: opens a Unity
// project folder with the package linked, then runs each step and draws every open window.
// Usage: <project folder> [menu "<path>" | click "<label>" | type "<text>" | set <property> <value> | add <component type> | play]...
using System;
using System.IO;
using UnityEditor;

// The build output is bin/<configuration>/<framework>/ under examples/EditorHost.
string packageFolder = Path.Combine(AppContext.BaseDirectory, "../../../../..");
UnityHost.OpenProject(Path.GetFullPath(args[0]), packageFolder);
for (int i = 1; i < args.Length; i++)
{
    string step = args[i];
    Console.WriteLine("> " + string.Join(" ", args, i, step == "play" ? 1 : step == "set" ? 3 : 2));
    switch (step)
    {
        case "menu": UnityHost.RunMenu(args[++i]); break;
        case "click": UnityHost.Click(args[++i]); break;
        case "type": UnityHost.Type(args[++i]); break;
        case "set": UnityHost.Set(args[++i], args[++i]); break;
        case "add": UnityHost.Add(args[++i]); break;
        case "play": UnityHost.Play(); break;
        default: throw new ArgumentException("Unknown step " + step);
    }

    UnityHost.DrawWindows();
}
