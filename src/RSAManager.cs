/*
 * Encrypts and decrypts strings with AES, deriving key and IV in both directions from a fixed
 * password and a salt through Rfc2898DeriveBytes, so the two directions match only when built with
 * the same salt. Encrypt returns Base64 text. Decrypt turns that text back into the original
 * string and returns its input unchanged on any exception.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using System.IO;
using System.Text;

public class RSAManager
{
    string salt;
    string password = "PASSWORD_PLACEHOLDER";

    public static string saltkey = "SALT_KEY_PLACEHOLDER_0123456789A";
    public RSAManager()
    {
        // Drops three characters at five offsets, each counted after the earlier removals, so
        // saltkey needs at least 30 characters and the salt comes out 15 characters shorter.
        salt = saltkey.Remove(4, 3).Remove(6, 3).Remove(9, 3).Remove(12, 3).Remove(15, 3);
    }

    public RSAManager(string salt)
    {
        this.salt = salt;
    }

    public string Encrypt(string stringToEncrypt)
    {
        string outStr = string.Empty;
        using (AesManaged aesAlg = new AesManaged())
        {
            var key = new Rfc2898DeriveBytes(password, Encoding.UTF8.GetBytes(salt));

            // Key and IV are taken in turn from one derived stream: 32 bytes for the default
            // 256-bit key, then 16 for the 128-bit block.
            aesAlg.Key = key.GetBytes(aesAlg.KeySize / 8);
            aesAlg.IV = key.GetBytes(aesAlg.BlockSize / 8);

            var encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    var inBuffer = Encoding.UTF8.GetBytes(stringToEncrypt);
                    csEncrypt.Write(inBuffer, 0, inBuffer.Length);
                    // FlushFinalBlock writes the padding block, so even an empty string yields 16
                    // bytes, which is 24 Base64 characters.
                    csEncrypt.FlushFinalBlock();

                    outStr = Convert.ToBase64String(msEncrypt.ToArray());
                }
            }
        }
        return outStr;
    }

    public string Decrypt(string stringToDecrypt)
    {
        try
        {
            string outStr = string.Empty;
            using (AesManaged aesAlg = new AesManaged())
            {
                var key = new Rfc2898DeriveBytes(password, Encoding.UTF8.GetBytes(salt));

                aesAlg.Key = key.GetBytes(aesAlg.KeySize / 8);
                aesAlg.IV = key.GetBytes(aesAlg.BlockSize / 8);

                var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                using (MemoryStream msDecrypt = new MemoryStream())
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Write))
                    {
                        var inBuffer = Convert.FromBase64String(stringToDecrypt);
                        Debug.Log("ccccccccccccccc" + outStr);
                        csDecrypt.Write(inBuffer, 0, inBuffer.Length);
                        Debug.Log("dddddddddd" + outStr);
                        // Padding is checked here. A wrong key or corrupt data usually throws, and
                        // the catch below then returns the input, so a failed decrypt looks the
                        // same as text passed through.
                        csDecrypt.FlushFinalBlock();
                        Debug.Log("eeeeeeeeeeeeee" + outStr);
                        var outBuffer = msDecrypt.ToArray();
                        Debug.Log("fffffffffff" + outStr);
                        outStr = Encoding.UTF8.GetString(outBuffer, 0, outBuffer.Length);
                    }
                }
            }
            return outStr;
        }
        catch
        {
            return stringToDecrypt;
        }

    }

}
