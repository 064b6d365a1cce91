using UnityEngine;

namespace Evtebex.SIM1.Face.Core
{
    /// <summary>
    /// The scene's one entry point to the face module, bound to a settings asset and holding its
    /// own copy of the values in m_config.
    /// </summary>
    public class FaceModuleManager : MonoBehaviour
    {
        [SerializeField] private FaceSdkSettings m_settings;
        [SerializeField] private FaceModuleConfig m_config = new FaceModuleConfig();

        public FaceSdkSettings Settings => m_settings;
        public FaceModuleConfig Config => m_config;

        /// <summary>
        /// Keeps the asset and copies its values into the config, as the editor does through the
        /// serialized copy, so a running manager picks up new settings.
        /// </summary>
        public void ApplySettings(FaceSdkSettings settings)
        {
            m_settings = settings;
            m_config.TransportMode = settings.TransportMode;
            m_config.UseMockInEditor = settings.UseMockInEditor;
            m_config.PortName = settings.PortName;
            m_config.BaudRate = settings.BaudRate;
            m_config.ReadBufferSize = settings.ReadBufferSize;
            m_config.UseEditorSerialDebugParameters = settings.UseEditorSerialDebugParameters;
            m_config.EditorPortName = settings.EditorPortName;
            m_config.EditorBaudRate = settings.EditorBaudRate;
            m_config.EditorReadBufferSize = settings.EditorReadBufferSize;
            m_config.MockResponseDelayFrames = settings.MockResponseDelayFrames;
            m_config.AutoVerifyOnOpen = settings.AutoVerifyOnOpen;
            // Whole seconds, as the editor's copy stores them.
            m_config.AutoVerifyTimeout = (int)settings.AutoVerifyTimeout;
            m_config.AutoVerifyResultIntervalMs = settings.AutoVerifyResultIntervalMs;
            m_config.StopAutoVerifyBeforeExclusiveCommand = settings.StopAutoVerifyBeforeExclusiveCommand;
            m_config.ExclusiveCommandPolicy = settings.ExclusiveCommandPolicy;
            m_config.RawLogEnabled = settings.RawLogEnabled;
        }
    }
}
