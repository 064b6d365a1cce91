/*
 * Provides the Unity editor menus and two windows for the SDK: one edits a FaceSdkSettings asset
 * and one reports package, scene and license state. Every path finds the settings asset the same
 * way: the default path first, then any asset of that type. The settings window creates the asset
 * at the default path when none exists. Saving or loading the asset pushes its values into every
 * FaceModuleManager in the open scenes through AssignSettings. AssignSettings writes the manager's
 * serialized m_settings reference and copies each setting into its m_config block, so the two stay
 * in step.
 */
using Evtebex.SIM1.Face.Core;
using System.IO;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Evtebex.SIM1.Face.Editor
{
    /// <summary>
    /// Holds the menu entries and the shared helpers that both windows call. The priorities 10 to
    /// 13 keep the four menu entries in this order.
    /// </summary>
    public static class FaceSdkEditorTools
    {
        /// <summary>
        /// The location where a settings asset is created when no FaceSdkSettings asset exists
        /// anywhere in the project.
        /// </summary>
        internal const string DefaultSettingsPath = "Assets/Resources/EVTEBEX/SI-M1 Face SDK/FaceSdkSettings.asset";
        /// <summary>
        /// A project-relative root, so the package file checks resolve against the editor's working
        /// directory.
        /// </summary>
        private const string PackageRoot = "Packages/xin.evtebex.si-m1.face";

        [MenuItem("EVTEBEX/SI-M1 Face SDK/Settings", priority = 10)]
        public static void OpenSettings()
        {
            FaceSdkSettingsWindow.Open();
        }

        [MenuItem("EVTEBEX/SI-M1 Face SDK/Create Settings Asset", priority = 11)]
        public static void CreateSettingsAsset()
        {
            // Opening the window is enough to create the asset, because the window's LoadSettings
            // creates one at the default path when the search finds none.
            FaceSdkSettingsWindow.Open();
        }

        [MenuItem("EVTEBEX/SI-M1 Face SDK/Create or Update Manager", priority = 12)]
        public static void CreateManagerGameObject()
        {
            // Passing true also counts inactive managers, so a disabled manager still blocks a
            // second one from being created.
            FaceModuleManager[] existingManagers = Object.FindObjectsOfType<FaceModuleManager>(true);
            // This runs before the count check, so the asset may be created and pinged even in the
            // multiple-manager case, where nothing is assigned.
            FaceSdkSettings settings = GetOrCreateSettingsAsset();

            if (existingManagers.Length == 1)
            {
                // Exactly one manager: it is rebound and its config is overwritten from the asset
                // rather than a new one being added.
                AssignSettings(existingManagers[0], settings);
                Selection.activeGameObject = existingManagers[0].gameObject;
                EditorGUIUtility.PingObject(existingManagers[0]);
                EditorUtility.DisplayDialog(
                    "SI-M1 Face SDK",
                    "Scene already contains a FaceModuleManager. The existing manager was selected and bound to the default settings asset.",
                    "OK");
                return;
            }

            if (existingManagers.Length > 1)
            {
                // With several managers, all of them are selected and none is changed.
                Selection.objects = existingManagers;
                EditorUtility.DisplayDialog(
                    "SI-M1 Face SDK",
                    "Scene contains multiple FaceModuleManager instances. No new manager was created. Please keep only one manager active for this SDK.",
                    "OK");
                return;
            }

            GameObject managerObject = new GameObject("FaceModuleManager");
            // The creation is registered before the component is added, so a single undo removes
            // the object together with its component.
            Undo.RegisterCreatedObjectUndo(managerObject, "Create SI-M1 Face Manager");
            FaceModuleManager manager = managerObject.AddComponent<FaceModuleManager>();
            AssignSettings(manager, settings);
            Selection.activeGameObject = managerObject;
        }

        [MenuItem("EVTEBEX/SI-M1 Face SDK/Diagnostics", priority = 13)]
        public static void OpenDiagnostics()
        {
            FaceSdkDiagnosticsWindow.Open();
        }

        internal static FaceSdkSettings GetOrCreateSettingsAsset()
        {
            // Tries the fixed path first. The type search is used only when nothing is there, so a
            // moved asset is still found.
            FaceSdkSettings settings = FindDefaultSettingsAsset() ?? FindAnySettingsAsset();
            if (settings != null)
            {
                Selection.activeObject = settings;
                EditorGUIUtility.PingObject(settings);
                return settings;
            }

            // The folder is made on disk before CreateAsset, because AssetDatabase.CreateAsset
            // does not create missing folders.
            FaceSdkSettings created = ScriptableObject.CreateInstance<FaceSdkSettings>();
            Directory.CreateDirectory(Path.GetDirectoryName(DefaultSettingsPath));
            AssetDatabase.CreateAsset(created, DefaultSettingsPath);
            // The asset is saved and the database refreshed so the new asset is written out and
            // shows in the Project window at once.
            AssetDatabase.SaveAssets();
            AssetDatabase.Refresh();
            Selection.activeObject = created;
            EditorGUIUtility.PingObject(created);
            return created;
        }

        internal static FaceSdkSettings FindDefaultSettingsAsset()
        {
            return AssetDatabase.LoadAssetAtPath<FaceSdkSettings>(DefaultSettingsPath);
        }

        internal static FaceSdkSettings FindAnySettingsAsset()
        {
            // The type filter can match several assets. The first GUID returned is used, and the
            // code sets no order among them.
            string[] guids = AssetDatabase.FindAssets("t:FaceSdkSettings");
            if (guids.Length == 0)
            {
                return null;
            }

            string path = AssetDatabase.GUIDToAssetPath(guids[0]);
            return AssetDatabase.LoadAssetAtPath<FaceSdkSettings>(path);
        }

        internal static void AssignSettings(FaceModuleManager manager, FaceSdkSettings settings)
        {
            // Either argument being null makes the call a no-op, so callers may pass a lookup
            // result unchecked.
            if (manager == null || settings == null)
            {
                return;
            }

            SerializedObject serializedManager = new SerializedObject(manager);
            // The undo record is taken before any property changes, so the whole rebind can be
            // undone in one step.
            Undo.RecordObject(manager, "Assign SI-M1 Face SDK Settings");
            serializedManager.FindProperty("m_settings").objectReferenceValue = settings;
            // The config block is copied inside the same SerializedObject before
            // ApplyModifiedProperties. The reference and the copied values are therefore written
            // together.
            SyncConfig(serializedManager, settings);
            serializedManager.ApplyModifiedProperties();

            // Serialized writes alone do not reach the running manager's live state, so in play
            // mode the manager is also handed the settings directly.
            if (Application.isPlaying)
            {
                manager.ApplySettings(settings);
            }

            EditorUtility.SetDirty(manager);
            // Marking the scene dirty lets the new reference and config be saved with the scene.
            // It also means every sync leaves each touched scene unsaved.
            EditorSceneManager.MarkSceneDirty(manager.gameObject.scene);
        }

        internal static void SyncManagersFromSettings(FaceSdkSettings settings)
        {
            if (settings == null)
            {
                return;
            }

            // Inactive managers are included, so every manager in the loaded scenes gets the same
            // asset and config.
            FaceModuleManager[] managers = Object.FindObjectsOfType<FaceModuleManager>(true);
            for (int i = 0; i < managers.Length; i++)
            {
                AssignSettings(managers[i], settings);
            }
        }

        internal static void SyncConfig(SerializedObject managerObject, FaceSdkSettings settings)
        {
            // A manager with no m_config property, or a null settings argument, is left unchanged.
            SerializedProperty config = managerObject.FindProperty("m_config");
            if (config == null || settings == null)
            {
                return;
            }

            // enumValueIndex is a position in the enum's name list. Casting the value to int
            // matches it only while the enum's values run 0, 1, 2 and so on in declared order.
            config.FindPropertyRelative("TransportMode").enumValueIndex = (int)settings.TransportMode;
            config.FindPropertyRelative("UseMockInEditor").boolValue = settings.UseMockInEditor;
            config.FindPropertyRelative("PortName").stringValue = settings.PortName;
            config.FindPropertyRelative("BaudRate").intValue = settings.BaudRate;
            config.FindPropertyRelative("ReadBufferSize").intValue = settings.ReadBufferSize;
            config.FindPropertyRelative("UseEditorSerialDebugParameters").boolValue = settings.UseEditorSerialDebugParameters;
            config.FindPropertyRelative("EditorPortName").stringValue = settings.EditorPortName;
            config.FindPropertyRelative("EditorBaudRate").intValue = settings.EditorBaudRate;
            config.FindPropertyRelative("EditorReadBufferSize").intValue = settings.EditorReadBufferSize;
            config.FindPropertyRelative("MockResponseDelayFrames").intValue = settings.MockResponseDelayFrames;
            config.FindPropertyRelative("AutoVerifyOnOpen").boolValue = settings.AutoVerifyOnOpen;
            // The property is written through intValue, so the setting is cast to int here.
            config.FindPropertyRelative("AutoVerifyTimeout").intValue = (int)settings.AutoVerifyTimeout;
            config.FindPropertyRelative("AutoVerifyResultIntervalMs").intValue = settings.AutoVerifyResultIntervalMs;
            config.FindPropertyRelative("StopAutoVerifyBeforeExclusiveCommand").boolValue = settings.StopAutoVerifyBeforeExclusiveCommand;
            config.FindPropertyRelative("ExclusiveCommandPolicy").enumValueIndex = (int)settings.ExclusiveCommandPolicy;
            // Of the three logging fields the window draws, only the raw-log flag has a
            // counterpart copied here.
            config.FindPropertyRelative("RawLogEnabled").boolValue = settings.RawLogEnabled;
        }

        internal static bool PackageFileExists(string relativePath)
        {
            // For example, "package.json" is checked at PackageRoot/package.json.
            return File.Exists(Path.Combine(PackageRoot, relativePath));
        }
    }

    /// <summary>
    /// Edits one settings asset through a SerializedObject so that undo, prefab handling and dirty
    /// tracking follow Unity's normal property path.
    /// </summary>
    public sealed class FaceSdkSettingsWindow : EditorWindow
    {
        private FaceSdkSettings m_settings;
        /// <summary>
        /// Bound to m_settings. It must be rebuilt whenever m_settings is replaced, or the drawn
        /// fields would edit the old object.
        /// </summary>
        private SerializedObject m_serializedSettings;
        private Vector2 m_scroll;
        /// <summary>
        /// Holds the path typed in the window. LoadSettings overwrites it with the asset's real
        /// location, and only SaveSettings reads it.
        /// </summary>
        private string m_assetPath = FaceSdkEditorTools.DefaultSettingsPath;

        public static void Open()
        {
            // GetWindow reuses an open window if there is one, so LoadSettings is called here
            // explicitly. OnEnable alone would not reload an already open window.
            FaceSdkSettingsWindow window = EditorWindow.GetWindow<FaceSdkSettingsWindow>("SI-M1 Settings");
            window.minSize = new Vector2(430f, 420f);
            window.LoadSettings();
            window.Show();
        }

        private void OnEnable()
        {
            // Runs when the window is created or re-enabled after a script reload. Each run also
            // resyncs every manager in the open scenes.
            LoadSettings();
        }

        private void OnGUI()
        {
            EditorGUILayout.Space();
            EditorGUILayout.LabelField("EVTEBEX SI-M1 Face SDK Settings", EditorStyles.boldLabel);
            EditorGUILayout.Space();

            using (new EditorGUILayout.HorizontalScope())
            {
                EditorGUILayout.LabelField("Asset Path", GUILayout.Width(80f));
                m_assetPath = EditorGUILayout.TextField(m_assetPath);
            }

            using (new EditorGUILayout.HorizontalScope())
            {
                if (GUILayout.Button("Load Default"))
                {
                    // This discards any path typed but not saved, since LoadSettings resets the
                    // path from the asset it finds.
                    LoadSettings();
                }

                if (GUILayout.Button("Save"))
                {
                    SaveSettings();
                }

                if (GUILayout.Button("Save and Create/Update Manager"))
                {
                    // CreateManagerGameObject runs after SaveSettings whether or not the path
                    // check in SaveSettings let the save go ahead.
                    SaveSettings();
                    FaceSdkEditorTools.CreateManagerGameObject();
                }
            }

            EditorGUILayout.Space();

            // Without a loaded asset there is no serialized object to draw, so only the hint is
            // shown.
            if (m_settings == null)
            {
                EditorGUILayout.HelpBox("No settings asset is loaded. Click Save to create one at the selected path.", MessageType.Info);
                return;
            }

            // Update pulls in changes made elsewhere, such as the Inspector or an undo, before the
            // fields are drawn. ApplyModifiedProperties at the end writes this frame's edits back.
            m_serializedSettings.Update();
            m_scroll = EditorGUILayout.BeginScrollView(m_scroll);
            // Fields are looked up by their serialized names. A renamed field in FaceSdkSettings
            // simply stops being drawn, with no error.
            DrawProperty("m_transportMode");
            DrawProperty("m_useMockInEditor");
            EditorGUILayout.Space();
            DrawProperty("m_portName");
            DrawProperty("m_baudRate");
            DrawProperty("m_readBufferSize");
            EditorGUILayout.Space();
            DrawProperty("m_useEditorSerialDebugParameters");
            DrawProperty("m_editorPortName");
            DrawProperty("m_editorBaudRate");
            DrawProperty("m_editorReadBufferSize");
            EditorGUILayout.Space();
            DrawProperty("m_mockResponseDelayFrames");
            EditorGUILayout.Space();
            DrawProperty("m_autoVerifyOnOpen");
            DrawProperty("m_autoVerifyTimeout");
            DrawProperty("m_autoVerifyResultIntervalMs");
            DrawProperty("m_stopAutoVerifyBeforeExclusiveCommand");
            DrawProperty("m_exclusiveCommandPolicy");
            EditorGUILayout.Space();
            DrawProperty("m_debugLogEnabled");
            DrawProperty("m_rawLogEnabled");
            DrawProperty("m_logPrefix");
            EditorGUILayout.EndScrollView();
            m_serializedSettings.ApplyModifiedProperties();
        }

        private void LoadSettings()
        {
            m_assetPath = FaceSdkEditorTools.DefaultSettingsPath;
            // Found as Create/Update Manager finds it, so an asset saved to another path is loaded
            // again instead of a fresh default being made and pushed into every manager.
            m_settings = FaceSdkEditorTools.FindDefaultSettingsAsset() ?? FaceSdkEditorTools.FindAnySettingsAsset();
            // When no settings asset exists anywhere, one is created at the default path at once so
            // the window always edits a saved asset.
            if (m_settings == null)
            {
                m_settings = ScriptableObject.CreateInstance<FaceSdkSettings>();
                EnsureDirectory(m_assetPath);
                AssetDatabase.CreateAsset(m_settings, m_assetPath);
                AssetDatabase.SaveAssets();
                AssetDatabase.Refresh();
            }

            // A found asset can sit anywhere, so the path box shows its actual location. An
            // in-memory object with no asset path would leave the default in place.
            string currentPath = AssetDatabase.GetAssetPath(m_settings);
            if (!string.IsNullOrEmpty(currentPath))
            {
                m_assetPath = currentPath;
            }
            m_serializedSettings = new SerializedObject(m_settings);
            // Only an asset that exists on disk is pushed into the scene managers.
            if (!string.IsNullOrEmpty(AssetDatabase.GetAssetPath(m_settings)))
            {
                FaceSdkEditorTools.SyncManagersFromSettings(m_settings);
            }
            Repaint();
        }

        private void SaveSettings()
        {
            // Backslashes are normalised before the prefix test, so "Assets\Config\Face.asset"
            // passes. "Packages/x.asset" and "Assets/Face" are rejected.
            if (string.IsNullOrWhiteSpace(m_assetPath)
                || !m_assetPath.Replace('\\', '/').StartsWith("Assets/")
                || !m_assetPath.EndsWith(".asset"))
            {
                EditorUtility.DisplayDialog(
                    "SI-M1 Face SDK",
                    "Settings asset path must be an .asset file inside the Assets folder.",
                    "OK");
                return;
            }

            if (m_settings == null)
            {
                // A fresh in-memory instance gets its own SerializedObject so the apply below has
                // a target.
                m_settings = ScriptableObject.CreateInstance<FaceSdkSettings>();
                m_serializedSettings = new SerializedObject(m_settings);
            }

            // Pending edits are flushed into the object before it is created, moved or saved.
            // Otherwise the last edit could be lost.
            m_serializedSettings.ApplyModifiedProperties();

            string currentPath = AssetDatabase.GetAssetPath(m_settings);
            if (string.IsNullOrEmpty(currentPath))
            {
                EnsureDirectory(m_assetPath);
                // Flags are cleared before CreateAsset so none of them stops the object being
                // stored as a project asset.
                m_settings.hideFlags = HideFlags.None;
                AssetDatabase.CreateAsset(m_settings, m_assetPath);
            }
            else if (currentPath != m_assetPath)
            {
                EnsureDirectory(m_assetPath);
                // MoveAsset returns an empty string on success and an error message otherwise. On
                // failure the dialog shows it, and nothing is saved or synced.
                string moveError = AssetDatabase.MoveAsset(currentPath, m_assetPath);
                if (!string.IsNullOrEmpty(moveError))
                {
                    EditorUtility.DisplayDialog("SI-M1 Face SDK", moveError, "OK");
                    return;
                }
            }

            // The object is marked dirty so SaveAssets writes it even when its only change came
            // through the serialized object. The managers are then resynced from the saved values.
            EditorUtility.SetDirty(m_settings);
            AssetDatabase.SaveAssets();
            AssetDatabase.Refresh();
            FaceSdkEditorTools.SyncManagersFromSettings(m_settings);
            Selection.activeObject = m_settings;
            EditorGUIUtility.PingObject(m_settings);
            Repaint();
        }

        private void DrawProperty(string propertyName)
        {
            SerializedProperty property = m_serializedSettings.FindProperty(propertyName);
            // Unknown names are skipped rather than throwing, which keeps the drawn list tolerant
            // of fields missing from the asset type.
            if (property != null)
            {
                EditorGUILayout.PropertyField(property);
            }
        }

        private static void EnsureDirectory(string assetPath)
        {
            string directory = Path.GetDirectoryName(assetPath);
            // A bare file name has no directory part, and Directory.CreateDirectory rejects an
            // empty string, so that case is skipped.
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }
    }

    /// <summary>
    /// Read-only report. Every repaint re-queries the file system, asset database, scene and
    /// license, so the rows always show current state.
    /// </summary>
    public sealed class FaceSdkDiagnosticsWindow : EditorWindow
    {
        private Vector2 m_scroll;

        public static void Open()
        {
            FaceSdkDiagnosticsWindow window = EditorWindow.GetWindow<FaceSdkDiagnosticsWindow>("SI-M1 Face SDK");
            window.minSize = new Vector2(460f, 440f);
            window.Show();
        }

        private void OnGUI()
        {
            EditorGUILayout.Space();
            EditorGUILayout.LabelField("EVTEBEX SI-M1 Face SDK Diagnostics", EditorStyles.boldLabel);
            EditorGUILayout.Space();

            using (new EditorGUILayout.HorizontalScope())
            {
                if (GUILayout.Button("Settings"))
                {
                    FaceSdkSettingsWindow.Open();
                }

                // Shares the menu command's behaviour: it creates, rebinds or only selects
                // depending on how many managers exist.
                if (GUILayout.Button("Create/Update Manager"))
                {
                    FaceSdkEditorTools.CreateManagerGameObject();
                }
            }

            EditorGUILayout.Space();
            m_scroll = EditorGUILayout.BeginScrollView(m_scroll);
            DrawPackageSection();
            EditorGUILayout.Space();
            DrawSceneSection();
            EditorGUILayout.Space();
            DrawLicenseSection();
            EditorGUILayout.Space();
            EditorGUILayout.EndScrollView();
        }

        private static void DrawPackageSection()
        {
            EditorGUILayout.LabelField("Package", EditorStyles.boldLabel);
            DrawRow("Package manifest", FaceSdkEditorTools.PackageFileExists("package.json"), "package.json");
            // Each assembly row passes when either the asmdef source or a compiled DLL of that
            // name is present under the package root.
            DrawRow("Runtime assembly", HasRuntimeAssembly(), "Runtime asmdef or DLL");
            DrawRow("Editor assembly", HasEditorAssembly(), "Editor asmdef or DLL");
            // typeof never yields null, so these two rows always read OK. They serve to display
            // the full type names.
            DrawRow("Settings type", typeof(FaceSdkSettings) != null, typeof(FaceSdkSettings).FullName);
            DrawRow("Runtime Manager", typeof(FaceModuleManager) != null, typeof(FaceModuleManager).FullName);
            DrawRow("Tests assembly", FaceSdkEditorTools.PackageFileExists("Tests/Editor/Evtebex.SIM1.Face.Tests.Editor.asmdef"), "Editor tests asmdef");
            // Passes when Assets/App is absent or holds no files in any subfolder. Empty folders
            // alone still pass.
            DrawRow("No old Assets/App files", !DirectoryHasFiles("Assets/App"), "Assets/App");
        }

        private static bool HasRuntimeAssembly()
        {
            return FaceSdkEditorTools.PackageFileExists("Runtime/Evtebex.SIM1.Face.Runtime.asmdef")
                || FaceSdkEditorTools.PackageFileExists("Runtime/Evtebex.SIM1.Face.Runtime.dll");
        }

        private static bool HasEditorAssembly()
        {
            return FaceSdkEditorTools.PackageFileExists("Editor/Evtebex.SIM1.Face.Editor.asmdef")
                || FaceSdkEditorTools.PackageFileExists("Editor/Evtebex.SIM1.Face.Editor.dll");
        }

        private static void DrawSceneSection()
        {
            EditorGUILayout.LabelField("Scene", EditorStyles.boldLabel);
            // Found the same way as in the tools class. When nothing is found, the row shows the
            // default path, where one would be created.
            FaceSdkSettings settings = FaceSdkEditorTools.FindDefaultSettingsAsset() ?? FaceSdkEditorTools.FindAnySettingsAsset();
            DrawRow(
                "Settings asset",
                settings != null,
                settings != null ? AssetDatabase.GetAssetPath(settings) : FaceSdkEditorTools.DefaultSettingsPath);

            FaceModuleManager[] managers = Object.FindObjectsOfType<FaceModuleManager>(true);
            // Only exactly one manager counts as OK. Zero shows Check with "0".
            DrawRow("Manager count", managers.Length == 1, managers.Length.ToString());
            if (managers.Length == 1)
            {
                FaceModuleManager manager = managers[0];
                // The rows below prefer the manager's assigned asset and fall back to the
                // manager's own serialized Config when it has none.
                FaceSdkSettings assigned = manager.Settings;
                DrawRow("Manager settings", assigned != null, assigned != null ? AssetDatabase.GetAssetPath(assigned) : "Not assigned");
                // These rows are informational and always OK. Only the detail text varies.
                DrawRow("Transport mode", true, assigned != null ? assigned.TransportMode.ToString() : manager.Config.TransportMode.ToString());
                DrawRow("Editor mock", true, assigned != null ? assigned.UseMockInEditor.ToString() : manager.Config.UseMockInEditor.ToString());
                DrawRow("Serial port", HasValidSerialParameters(manager, assigned), SerialParameterText(manager, assigned));
                DrawRow("Editor serial", HasValidEditorSerialParameters(manager, assigned), EditorSerialParameterText(manager, assigned));
            }
            else if (managers.Length > 1)
            {
                // With several managers no per-manager rows are drawn, only this warning.
                EditorGUILayout.HelpBox("Multiple FaceModuleManager instances can open duplicate transports and dispatch duplicate events. Keep one instance in the scene.", MessageType.Warning);
            }
        }

        private static void DrawRow(string label, bool ok, string detail)
        {
            using (new EditorGUILayout.HorizontalScope())
            {
                // Fixed widths of 64 and 180 pixels keep the status and label columns aligned
                // across all sections.
                EditorGUILayout.LabelField(ok ? "OK" : "Check", GUILayout.Width(64f));
                EditorGUILayout.LabelField(label, GUILayout.Width(180f));
                EditorGUILayout.LabelField(detail);
            }
        }

        private static void DrawLicenseSection()
        {
            EditorGUILayout.LabelField("License", EditorStyles.boldLabel);
            string licensePath = FaceLicenseManager.GetDefaultLicensePath();
            // This verifies the license file on every repaint. LastError and Payload are read only
            // after this call has run.
            FaceLicenseStatus status = FaceLicenseManager.LoadAndVerify(licensePath);
            DrawRow("License file", File.Exists(licensePath), licensePath);
            DrawRow("License status", status == FaceLicenseStatus.Valid, status == FaceLicenseStatus.Valid ? "Valid" : FaceLicenseManager.LastError);
            // Always OK; the row only displays the verifier's current-time reading in its own
            // format.
            DrawRow("Beijing now", true, FaceLicenseVerifier.FormatBeijingTime(FaceLicenseVerifier.GetBeijingNow()));
            if (FaceLicenseManager.Payload != null)
            {
                FaceLicensePayload payload = FaceLicenseManager.Payload;
                DrawRow("License ID", true, payload.licenseId);
                DrawRow("Customer", true, payload.customerId);
                DrawRow("Schema", true, payload.schemaVersion.ToString());
                DrawRow("Algorithm", true, payload.algorithm);
                DrawRow("Key ID", true, payload.keyId);
                DrawRow("Issued at", true, payload.issuedAt);
                DrawRow("Expire at", true, payload.expireAt);
                DrawRow("Remaining days", true, FaceLicenseVerifier.GetRemainingDays(payload).ToString());
                // Features are joined with ", ". A null list shows as an empty string.
                DrawRow("Features", true, payload.features != null ? string.Join(", ", payload.features) : string.Empty);
            }
        }

        private static bool HasValidSerialParameters(FaceModuleManager manager, FaceSdkSettings settings)
        {
            if (settings != null)
            {
                // Valid needs a non-blank port and a positive baud rate and buffer size. For
                // example, port "COM3" at 115200 with a buffer of 0 shows Check.
                return !string.IsNullOrWhiteSpace(settings.PortName)
                    && settings.BaudRate > 0
                    && settings.ReadBufferSize > 0;
            }

            FaceModuleConfig config = manager.Config;
            return !string.IsNullOrWhiteSpace(config.PortName)
                && config.BaudRate > 0
                && config.ReadBufferSize > 0;
        }

        private static string SerialParameterText(FaceModuleManager manager, FaceSdkSettings settings)
        {
            if (settings != null)
            {
                // Formats as port @ baud / buffer, for example "COM3 @ 115200 / 4096".
                return settings.PortName + " @ " + settings.BaudRate + " / " + settings.ReadBufferSize;
            }

            FaceModuleConfig config = manager.Config;
            return config.PortName + " @ " + config.BaudRate + " / " + config.ReadBufferSize;
        }

        private static bool HasValidEditorSerialParameters(FaceModuleManager manager, FaceSdkSettings settings)
        {
            if (settings != null)
            {
                // While the editor override is off, the row is always valid whatever the editor
                // fields hold. When it is on, they must pass the same checks as the main port.
                return !settings.UseEditorSerialDebugParameters
                    || (!string.IsNullOrWhiteSpace(settings.EditorPortName)
                        && settings.EditorBaudRate > 0
                        && settings.EditorReadBufferSize > 0);
            }

            FaceModuleConfig config = manager.Config;
            return !config.UseEditorSerialDebugParameters
                || (!string.IsNullOrWhiteSpace(config.EditorPortName)
                    && config.EditorBaudRate > 0
                    && config.EditorReadBufferSize > 0);
        }

        private static string EditorSerialParameterText(FaceModuleManager manager, FaceSdkSettings settings)
        {
            if (settings != null)
            {
                // Shows "Disabled" instead of the editor values while the override is off.
                return settings.UseEditorSerialDebugParameters
                    ? settings.EditorPortName + " @ " + settings.EditorBaudRate + " / " + settings.EditorReadBufferSize
                    : "Disabled";
            }

            FaceModuleConfig config = manager.Config;
            return config.UseEditorSerialDebugParameters
                ? config.EditorPortName + " @ " + config.EditorBaudRate + " / " + config.EditorReadBufferSize
                : "Disabled";
        }

        private static bool DirectoryHasFiles(string path)
        {
            // The existence check comes first, so a missing folder gives false instead of the
            // exception GetFiles would throw. The search is recursive.
            return Directory.Exists(path) && Directory.GetFiles(path, "*", SearchOption.AllDirectories).Length > 0;
        }
    }
}
