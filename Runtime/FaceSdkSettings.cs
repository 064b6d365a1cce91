/*
 * Holds the SDK's settings as serialized fields with their defaults, and exposes most of them
 * through read-only properties. The editor window edits the fields by their names.
 * FaceModuleManager.ApplySettings copies each property into the manager's FaceModuleConfig, so a
 * new field reaches a running manager only once it has a property here and a line in that copy.
 */
using UnityEngine;

namespace Evtebex.SIM1.Face.Core
{
    /// <summary>
    /// Project-wide SDK settings asset. The field names are the serialized property names the
    /// settings window draws, so they must not be renamed.
    /// </summary>
    public sealed class FaceSdkSettings : ScriptableObject
    {
        /// <summary>
        /// No initializer, so a new asset starts at Serial, the enum's first member.
        /// </summary>
        [SerializeField] private FaceTransportMode m_transportMode;
        [SerializeField] private bool m_useMockInEditor = true;
        /// <summary>
        /// A fresh asset draws this field as "m_portName: COM3", which the settings test expects
        /// before any edit.
        /// </summary>
        [SerializeField] private string m_portName = "COM3";
        [SerializeField] private int m_baudRate = 115200;
        [SerializeField] private int m_readBufferSize = 4096;
        [SerializeField] private bool m_useEditorSerialDebugParameters;
        [SerializeField] private string m_editorPortName = "COM3";
        [SerializeField] private int m_editorBaudRate = 115200;
        [SerializeField] private int m_editorReadBufferSize = 4096;
        [SerializeField] private int m_mockResponseDelayFrames = 1;
        [SerializeField] private bool m_autoVerifyOnOpen;
        // Seconds; the manager's config keeps whole seconds only.
        [SerializeField] private float m_autoVerifyTimeout = 10f;
        [SerializeField] private int m_autoVerifyResultIntervalMs = 500;
        [SerializeField] private bool m_stopAutoVerifyBeforeExclusiveCommand = true;
        /// <summary>
        /// A new asset starts at Queue, the first declared member.
        /// </summary>
        [SerializeField] private FaceExclusiveCommandPolicy m_exclusiveCommandPolicy;
        [SerializeField] private bool m_debugLogEnabled;
        [SerializeField] private bool m_rawLogEnabled;
        [SerializeField] private string m_logPrefix = "[SI-M1]";

        public FaceTransportMode TransportMode => m_transportMode;
        public bool UseMockInEditor => m_useMockInEditor;
        public string PortName => m_portName;
        public int BaudRate => m_baudRate;
        public int ReadBufferSize => m_readBufferSize;
        public bool UseEditorSerialDebugParameters => m_useEditorSerialDebugParameters;
        public string EditorPortName => m_editorPortName;
        public int EditorBaudRate => m_editorBaudRate;
        public int EditorReadBufferSize => m_editorReadBufferSize;
        public int MockResponseDelayFrames => m_mockResponseDelayFrames;
        public bool AutoVerifyOnOpen => m_autoVerifyOnOpen;
        /// <summary>
        /// The copy into the config casts with (int), which drops the fraction, so 2.5 seconds
        /// arrives as 2.
        /// </summary>
        public float AutoVerifyTimeout => m_autoVerifyTimeout;
        public int AutoVerifyResultIntervalMs => m_autoVerifyResultIntervalMs;
        public bool StopAutoVerifyBeforeExclusiveCommand => m_stopAutoVerifyBeforeExclusiveCommand;
        public FaceExclusiveCommandPolicy ExclusiveCommandPolicy => m_exclusiveCommandPolicy;
        public bool RawLogEnabled => m_rawLogEnabled;
    }
}
