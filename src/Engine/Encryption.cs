using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

// Global: the engine's callers reach it with or without the engine's namespaces imported.
public enum SerializationType
{
    XML
}

/// <summary>
/// Encrypts data files with AES under a key derived from the given passphrase; the result is
/// Base64 text, the random IV first.
/// </summary>
public static class Encryption
{
    public static string Encrypt(string plain, string key)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = DeriveKey(key);
            aes.GenerateIV();
            byte[] data = Encoding.UTF8.GetBytes(plain);
            byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
            byte[] result = new byte[aes.IV.Length + cipher.Length];
            Buffer.BlockCopy(aes.IV, 0, result, 0, aes.IV.Length);
            Buffer.BlockCopy(cipher, 0, result, aes.IV.Length, cipher.Length);
            return Convert.ToBase64String(result);
        }
    }

    public static string Decrypt(string cipherText, string key)
    {
        byte[] all = Convert.FromBase64String(cipherText);
        using (Aes aes = Aes.Create())
        {
            aes.Key = DeriveKey(key);
            byte[] iv = new byte[aes.BlockSize / 8];
            Buffer.BlockCopy(all, 0, iv, 0, iv.Length);
            aes.IV = iv;
            byte[] plain = aes.CreateDecryptor().TransformFinalBlock(all, iv.Length, all.Length - iv.Length);
            return Encoding.UTF8.GetString(plain);
        }
    }

    private static byte[] DeriveKey(string key)
    {
        return SHA256.HashData(Encoding.UTF8.GetBytes(key));
    }
}

namespace IxlaVel.Gaming.Engine.Handlers
{
}
