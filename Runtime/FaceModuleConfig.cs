using System;

namespace Evtebex.SIM1.Face.Core
{
    /// <summary>
    /// The manager's own serialized copy of the settings values, so a scene keeps working values
    /// even without the settings asset. Field names are the property names the editor copies into.
    /// </summary>
    [Serializable]
    public class FaceModuleConfig
    {
        public FaceTransportMode TransportMode;
        public bool UseMockInEditor;
        public string PortName;
        public int BaudRate;
        public int ReadBufferSize;
        public bool UseEditorSerialDebugParameters;
        public string EditorPortName;
        public int EditorBaudRate;
        public int EditorReadBufferSize;
        public int MockResponseDelayFrames;
        public bool AutoVerifyOnOpen;
        public int AutoVerifyTimeout;
        public int AutoVerifyResultIntervalMs;
        public bool StopAutoVerifyBeforeExclusiveCommand;
        public FaceExclusiveCommandPolicy ExclusiveCommandPolicy;
        public bool RawLogEnabled;
    }
}
