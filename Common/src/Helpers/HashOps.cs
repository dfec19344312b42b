using System;
using System.Security.Cryptography;
using System.Text;

namespace Common.Helpers
{
    /// <summary>
    /// SHA-256 of the UTF-8 text, as Base64.
    /// </summary>
    public static class HashOps
    {
        public static string CreateStringHash(string data)
        {
            using (var sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(data ?? "")));
            }
        }

        /// <summary>
        /// Empty data with an empty hash is valid: a log file that was listed but never written.
        /// </summary>
        public static bool IsHashValid(string data, string hash)
        {
            if (string.IsNullOrEmpty(data) && string.IsNullOrEmpty(hash)) return true;
            return CreateStringHash(data) == hash;
        }
    }
}
