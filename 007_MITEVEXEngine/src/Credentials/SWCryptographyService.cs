using System.Net.Http;
using System.Text;
using MITEVEX.Engine.Services;
using MITEVEX.Models.Interfaces;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace MITEVEX.Engine.Credentials
{
    /// <summary>
    /// Ed25519 signing of exchange requests made with an Ed25519 API key, and the ECDSA (P-256,
    /// SHA-256) signature that authenticates this client to the engine servers it connects to.
    /// </summary>
    public static class SWCryptographyService
    {
        public const string TimestampHeader = "X-SW-Timestamp";
        public const string SignatureHeader = "X-SW-Signature";

        private static byte[] PemBody(string pem)
        {
            var body = string.Concat(pem.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("-----")));
            return Convert.FromBase64String(body);
        }

        /// <summary>
        /// True for a PKCS#8 Ed25519 private key, with or without its PEM header lines.
        /// </summary>
        public static bool IsED25519PrivateKey(string secret)
        {
            if (string.IsNullOrWhiteSpace(secret) || !secret.Contains("PRIVATE KEY"))
                return false;
            try
            {
                return PrivateKeyFactory.CreateKey(PemBody(secret)) is Ed25519PrivateKeyParameters;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The 32-byte seed of a PKCS#8 Ed25519 private key.
        /// </summary>
        public static byte[] ExtractED25519PrivateKeyBytes(string secret)
        {
            return ((Ed25519PrivateKeyParameters)PrivateKeyFactory.CreateKey(PemBody(secret))).GetEncoded();
        }

        public static byte[] SignED25519(byte[] privateKey, byte[] data)
        {
            var signer = new Ed25519Signer();
            signer.Init(true, new Ed25519PrivateKeyParameters(privateKey, 0));
            signer.BlockUpdate(data, 0, data.Length);
            return signer.GenerateSignature();
        }

        private static ECPrivateKeyParameters GetServerPrivateKey(IEngineSettingsService engineSettingsService)
        {
            var keyBase64 = engineSettingsService.GetEngineSettingsClone().SandwichServerPrivateKeyBase64;
            if (string.IsNullOrEmpty(keyBase64))
                throw new InvalidOperationException("No private key for the Sandwich servers is set. Generate one first.");
            return (ECPrivateKeyParameters)PrivateKeyFactory.CreateKey(Convert.FromBase64String(keyBase64));
        }

        /// <summary>
        /// DER signature of timestamp + payload, base64.
        /// </summary>
        private static Dictionary<string, string> Sign(string payload, IEngineSettingsService engineSettingsService)
        {
            var timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
            var signer = SignerUtilities.GetSigner("SHA-256withECDSA");
            signer.Init(true, GetServerPrivateKey(engineSettingsService));
            var bytes = Encoding.UTF8.GetBytes(timestamp + payload);
            signer.BlockUpdate(bytes, 0, bytes.Length);
            return new Dictionary<string, string>
            {
                [TimestampHeader] = timestamp,
                [SignatureHeader] = Convert.ToBase64String(signer.GenerateSignature()),
            };
        }

        public static void SignECDSARequest(this HttpRequestMessage request, string payload, IEngineSettingsService engineSettingsService)
        {
            foreach (var header in Sign(payload, engineSettingsService))
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
        }

        /// <summary>
        /// The socket is authenticated by signing its URL.
        /// </summary>
        public static Dictionary<string, string> GetWebSocketECDSAHeaderItems(string url, IEngineSettingsService engineSettingsService)
        {
            return Sign(url, engineSettingsService);
        }

        /// <summary>
        /// Makes a new P-256 key pair and keeps the private key in the engine settings. Both keys are
        /// returned base64 (SubjectPublicKeyInfo and PKCS#8); the public key is the one the servers
        /// are given.
        /// </summary>
        public static Task<(string publicKey, string privateKey)> GenerateECDSAKeyPair(SW_WebService webService, IEngineSettingsService engineSettingsService)
        {
            var curve = ECNamedCurveTable.GetByName("P-256");
            var generator = new ECKeyPairGenerator();
            generator.Init(new ECKeyGenerationParameters(new ECDomainParameters(curve.Curve, curve.G, curve.N, curve.H), new SecureRandom()));
            AsymmetricCipherKeyPair pair = generator.GenerateKeyPair();
            var publicKey = Convert.ToBase64String(SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(pair.Public).GetDerEncoded());
            var privateKey = Convert.ToBase64String(PrivateKeyInfoFactory.CreatePrivateKeyInfo(pair.Private).GetDerEncoded());
            var settings = engineSettingsService.GetEngineSettingsClone();
            settings.SandwichServerPrivateKeyBase64 = privateKey;
            engineSettingsService.UpdateTo(settings);
            return Task.FromResult((publicKey, privateKey));
        }
    }
}
