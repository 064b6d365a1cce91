using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;

namespace Evtebex.SIM1.Face.Core
{
    /// <summary>
    /// Licence times and signatures. Licences are issued in Beijing time (UTC+8), whatever the
    /// machine's own time zone.
    /// </summary>
    public static class FaceLicenseVerifier
    {
        internal const int SchemaVersion = 1;
        internal const string Algorithm = "RSA-SHA256";
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        // Key id to the issuer's RSA public key (base64 SubjectPublicKeyInfo). The issuer's keys are
        // not part of this repository, so the table ships empty and every licence is refused at the
        // key step.
        private static readonly Dictionary<string, string> s_trustedPublicKeys = new Dictionary<string, string>();

        public static DateTime GetBeijingNow()
        {
            return DateTime.UtcNow.AddHours(8);
        }

        public static string FormatBeijingTime(DateTime time)
        {
            return time.ToString(TimeFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Whole days from Beijing now to expireAt, rounded down so it turns negative once past; 0
        /// when expireAt does not parse.
        /// </summary>
        public static int GetRemainingDays(FaceLicensePayload payload)
        {
            return TryParseBeijingTime(payload.expireAt, out DateTime expireAt)
                ? (int)Math.Floor((expireAt - GetBeijingNow()).TotalDays)
                : 0;
        }

        internal static bool TryParseBeijingTime(string text, out DateTime time)
        {
            return DateTime.TryParseExact(text, TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out time);
        }

        internal static bool IsTrustedKey(string keyId)
        {
            return keyId != null && s_trustedPublicKeys.ContainsKey(keyId);
        }

        internal static bool VerifySignature(string keyId, byte[] payloadBytes, byte[] signature)
        {
            using (RSA rsa = RSA.Create())
            {
                rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(s_trustedPublicKeys[keyId]), out int _);
                return rsa.VerifyData(payloadBytes, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
        }
    }
}
