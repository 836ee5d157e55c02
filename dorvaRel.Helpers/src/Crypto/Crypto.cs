/*
 * Computes digests of text as lowercase hexadecimal through one shared helper, plus a raw
 * HMAC-SHA256 over bytes. Each named hash creates a new algorithm instance, which the helper
 * disposes after use.
 */
using System.Security.Cryptography;
using System.Text;

namespace dorvaRel.Crypto.Helpers
{
    /// <summary>
    /// Hashes of UTF-8 text as lowercase hexadecimal, as the payment gateways take their signatures.
    /// </summary>
    public static class Crypto
    {
        public static string HashMD5(string text) { return Hash(MD5.Create(), text); }
        public static string HashSHA1(string text) { return Hash(SHA1.Create(), text); }
        public static string HashSHA256(string text) { return Hash(SHA256.Create(), text); }
        public static string HashSHA384(string text) { return Hash(SHA384.Create(), text); }
        public static string HashSHA512(string text) { return Hash(SHA512.Create(), text); }

        public static byte[] HmacSHA256(byte[] key, byte[] data)
        {
            using (var hmac = new HMACSHA256(key))
                return hmac.ComputeHash(data);
        }

        static string Hash(HashAlgorithm algorithm, string text)
        {
            using (algorithm)
            {
                var sb = new StringBuilder();
                // The UTF-8 bytes are hashed, and each byte is written as two hex digits; for
                // example, 0x0A becomes "0a". A SHA-256 result therefore gives 64 characters.
                foreach (byte b in algorithm.ComputeHash(Encoding.UTF8.GetBytes(text)))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
