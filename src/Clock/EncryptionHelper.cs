using System;
using System.Security.Cryptography;
using System.Text;

namespace Clock
{
    /// <summary>
    /// Encrypts the service input for the "payload" header: AES (CBC, PKCS7) of the UTF-8 text
    /// with the key and IV the clock service shares, as Base64.
    /// </summary>
    public static class EncryptionHelper
    {
        public static readonly byte[] Key = Encoding.UTF8.GetBytes("WorldClock-Service-Payload-Key32");
        public static readonly byte[] IV = Encoding.UTF8.GetBytes("WorldClock-IV-16");

        public static string Encrypt(string text)
        {
            using (var aes = Aes.Create())
            using (var encryptor = aes.CreateEncryptor(Key, IV))
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }
    }
}
