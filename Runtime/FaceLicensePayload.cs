using System;

namespace Evtebex.SIM1.Face.Core
{
    /// <summary>
    /// The signed part of a licence file. Times are Beijing time, "yyyy-MM-dd HH:mm:ss".
    /// </summary>
    [Serializable]
    public class FaceLicensePayload
    {
        public string licenseId;
        public string customerId;
        public int schemaVersion;
        public string algorithm;
        public string keyId;
        public string issuedAt;
        public string expireAt;
        public string[] features;
    }
}
