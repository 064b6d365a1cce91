using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Evtebex.SIM1.Face.Core
{
    /// <summary>
    /// Loads and checks the licence file. The file is JSON holding the base64 payload JSON and a
    /// base64 RSA-SHA256 signature over those payload bytes.
    /// </summary>
    public static class FaceLicenseManager
    {
        [Serializable]
        private class LicenseFile
        {
            public string payload;
            public string signature;
        }

        /// <summary>Why the last LoadAndVerify did not return Valid; empty when it did.</summary>
        public static string LastError { get; private set; } = string.Empty;

        /// <summary>The payload of the last file read, kept even when it failed a later check.</summary>
        public static FaceLicensePayload Payload { get; private set; }

        public static string GetDefaultLicensePath()
        {
            // StreamingAssets is copied into built players as it is, so a player finds the file too.
            return Path.Combine(Application.streamingAssetsPath, "FaceLicense.json");
        }

        public static FaceLicenseStatus LoadAndVerify(string path)
        {
            LastError = string.Empty;
            Payload = null;
            if (!File.Exists(path))
            {
                return Fail(FaceLicenseStatus.NotFound, "License file not found: " + path);
            }

            byte[] payloadBytes;
            byte[] signature;
            try
            {
                LicenseFile file = JsonUtility.FromJson<LicenseFile>(File.ReadAllText(path));
                payloadBytes = Convert.FromBase64String(file.payload);
                signature = Convert.FromBase64String(file.signature);
                Payload = JsonUtility.FromJson<FaceLicensePayload>(Encoding.UTF8.GetString(payloadBytes));
            }
            catch (Exception exception)
            {
                return Fail(FaceLicenseStatus.Invalid, "License file is unreadable: " + exception.Message);
            }

            if (Payload == null)
            {
                return Fail(FaceLicenseStatus.Invalid, "License payload is empty.");
            }

            if (Payload.schemaVersion != FaceLicenseVerifier.SchemaVersion || Payload.algorithm != FaceLicenseVerifier.Algorithm)
            {
                return Fail(FaceLicenseStatus.Invalid, "Unsupported license schema " + Payload.schemaVersion + " or algorithm " + Payload.algorithm + ".");
            }

            if (!FaceLicenseVerifier.TryParseBeijingTime(Payload.issuedAt, out DateTime _)
                || !FaceLicenseVerifier.TryParseBeijingTime(Payload.expireAt, out DateTime expireAt))
            {
                return Fail(FaceLicenseStatus.Invalid, "License dates are not in yyyy-MM-dd HH:mm:ss form.");
            }

            if (expireAt < FaceLicenseVerifier.GetBeijingNow())
            {
                return Fail(FaceLicenseStatus.Expired, "License expired at " + Payload.expireAt + " (Beijing time).");
            }

            if (!FaceLicenseVerifier.IsTrustedKey(Payload.keyId))
            {
                return Fail(FaceLicenseStatus.InvalidSignature, "License key " + Payload.keyId + " is not trusted.");
            }

            if (!FaceLicenseVerifier.VerifySignature(Payload.keyId, payloadBytes, signature))
            {
                return Fail(FaceLicenseStatus.InvalidSignature, "License signature does not verify.");
            }

            return FaceLicenseStatus.Valid;
        }

        private static FaceLicenseStatus Fail(FaceLicenseStatus status, string error)
        {
            LastError = error;
            return status;
        }
    }
}
