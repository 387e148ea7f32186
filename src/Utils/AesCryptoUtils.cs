/*
 * Encrypts a string to bytes and back with AES through RijndaelManaged, using one fixed key and IV
 * stored as Base64 strings. Both methods decode the key and IV on each call. They then pass the
 * data through a CryptoStream over a MemoryStream, writing to encrypt and reading to decrypt. Text
 * goes through a stream writer and reader, which use UTF-8 by default, so a round trip gives back
 * the original string only when both sides use the same key and IV.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Utils
{
    public static class AesCryptoUtils
    {
        private static string m_aesKey = "zL1utWBXUCzYFdX+cPnIO0El31nX79bARaCmx0SMHpM=";
        private static string m_aesIV = "gu9v8musqlp8pLQ6gQJFdQ==";

        public static byte[] EncryptStringToBytes_Aes(string plainText)
        {
            // Check arguments.
            if (plainText == null || plainText.Length <= 0)
            {
                // An empty string is also rejected, with the same exception type as null.
                throw new ArgumentNullException("plainText");
            }
            byte[] encrypted;

            // Create an RijndaelManaged object
            // with the specified key and IV.
            using (var rijAlg = new RijndaelManaged())
            {
                // The decoded lengths must suit AES, 16, 24 or 32 bytes for the key and 16 for the
                // IV, or the setter throws.
                rijAlg.Key = System.Convert.FromBase64String(m_aesKey);
                rijAlg.IV = System.Convert.FromBase64String(m_aesIV);

                // Create an encryptor to perform the stream transform.
                ICryptoTransform encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);

                // Create the streams used for encryption.
                using (var msEncrypt = new MemoryStream())
                {
                    using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (var swEncrypt = new StreamWriter(csEncrypt))
                        {
                            //Write all data to the stream.
                            swEncrypt.Write(plainText);
                        }
                        // Read only after the writer is disposed, which flushes it and closes the
                        // CryptoStream so the final padded block reaches the MemoryStream; ToArray
                        // still works on the closed stream.
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }

            // Return the encrypted bytes from the memory stream.
            return encrypted;
        }

        //Decrypt the string
        public static string DecryptStringFromBytes_Aes(byte[] cipherText)
        {
            if (cipherText == null || cipherText.Length <= 0)
            {
                throw new ArgumentNullException("cipherText");
            }

            // Declare the string used to hold
            // the decrypted text.
            string plaintext = null;

            // Create an RijndaelManaged object
            // with the specified key and IV.
            using (var rijAlg = new RijndaelManaged())
            {
                rijAlg.Key = System.Convert.FromBase64String(m_aesKey);
                rijAlg.IV = System.Convert.FromBase64String(m_aesIV);

                // Create a decrytor to perform the stream transform.
                var decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);

                // Create the streams used for decryption.
                using (var msDecrypt = new MemoryStream(cipherText))
                {
                    // A wrong key or IV, or damaged bytes, usually show up as a
                    // CryptographicException when the padding is checked.
                    using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (var srDecrypt = new StreamReader(csDecrypt))
                        {
                            // Read the decrypted bytes from the decrypting stream
                            // and place them in a string.
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }

            }

            return plaintext;
        }
    }
}
