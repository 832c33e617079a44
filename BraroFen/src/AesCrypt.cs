using System;
using System.Security.Cryptography;
using System.Text;

namespace BraroFen
{
    /// <summary>
    /// AES-256-CBC with a fixed key (SHA-256 of the API key) and a zero IV, so equal passwords give
    /// equal text: the login compares a typed password with the stored one this way.
    /// </summary>
    public static class AesCrypt
    {
        public static string Encrypt(string text)
        {
            using (var aes = Aes.Create())
            using (var sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(HelperClasses.api_key));
                aes.IV = new byte[16];
                var plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
            }
        }
    }
}
