using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Logging;

namespace MITEVEX.Engine.Utilities
{
    public static class EngineUtils
    {
        /// <summary>
        /// AES-256-CBC with a random IV written before the cipher text.
        /// </summary>
        public static byte[] AesEncrypt(string plainText, byte[] key)
        {
            using var aes = Aes.Create();
            aes.Key = key;
            aes.GenerateIV();
            using var output = new MemoryStream();
            output.Write(aes.IV, 0, aes.IV.Length);
            using (var encryptor = aes.CreateEncryptor())
            using (var crypto = new CryptoStream(output, encryptor, CryptoStreamMode.Write))
            {
                var bytes = Encoding.UTF8.GetBytes(plainText);
                crypto.Write(bytes, 0, bytes.Length);
            }
            return output.ToArray();
        }

        public static string AesDecrypt(byte[] cipher, byte[] key)
        {
            using var aes = Aes.Create();
            aes.Key = key;
            var iv = new byte[aes.BlockSize / 8];
            Array.Copy(cipher, iv, iv.Length);
            aes.IV = iv;
            using var decryptor = aes.CreateDecryptor();
            using var input = new MemoryStream(cipher, iv.Length, cipher.Length - iv.Length);
            using var crypto = new CryptoStream(input, decryptor, CryptoStreamMode.Read);
            using var reader = new StreamReader(crypto, Encoding.UTF8);
            return reader.ReadToEnd();
        }

        /// <summary>
        /// Reads a gzip frame as UTF-8 text.
        /// </summary>
        public static string Decompress(byte[] data)
        {
            using var input = new MemoryStream(data);
            using var gzip = new GZipStream(input, CompressionMode.Decompress);
            using var reader = new StreamReader(gzip, Encoding.UTF8);
            return reader.ReadToEnd();
        }

        /// <summary>
        /// 64 uppercase hex characters of the SHA-256 of the ASCII text.
        /// </summary>
        public static string CreateSHA256Hash(this string input)
        {
            using var sha256 = SHA256.Create();
            return string.Concat(sha256.ComputeHash(Encoding.ASCII.GetBytes(input)).Select(b => b.ToString("X2")));
        }

        public static bool IsOrdered<T>(IList<T> items, IComparer<T> comparer)
        {
            for (int i = 1; i < items.Count; i++)
            {
                if (comparer.Compare(items[i - 1], items[i]) > 0)
                    return false;
            }
            return true;
        }

        public static LoggerLevel GetLoggerLevel(AlgoEventType algoEventType)
        {
            return algoEventType switch
            {
                AlgoEventType.Debug => LoggerLevel.Debug,
                AlgoEventType.Warning => LoggerLevel.Warn,
                AlgoEventType.Exception => LoggerLevel.Error,
                _ => LoggerLevel.Info,
            };
        }

        private static readonly Dictionary<string, string> _currencySymbols = new(StringComparer.OrdinalIgnoreCase)
        {
            ["USD"] = "$", ["EUR"] = "€", ["GBP"] = "£", ["JPY"] = "¥", ["CNY"] = "¥", ["KRW"] = "₩", ["INR"] = "₹",
            ["ZAR"] = "R", ["BTC"] = "₿", ["USDT"] = "₮",
        };

        /// <summary>
        /// "USD" gives "$"; a currency without a symbol is returned with a space after it.
        /// </summary>
        public static string ConvertToSymbolWherePossible(this string currency)
        {
            if (string.IsNullOrEmpty(currency))
                return "";
            return _currencySymbols.TryGetValue(currency, out var symbol) ? symbol : currency + " ";
        }
    }
}
