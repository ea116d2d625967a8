/*
 * Encrypts and decrypts strings with Rijndael in CBC mode with PKCS7 padding, exchanging
 * ciphertext as Base64. SetKey and SetIV store the strings and their UTF-8 bytes. keySize and
 * blockSize must be set, in bits, before either method runs, because both methods read these
 * shared static fields on every call. Both methods log the error and return an empty string when
 * anything throws.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

class AS_Protect
{
    // define key various here
    internal static string key = string.Empty;
    internal static string iv = string.Empty;
    public static int keySize;
    /// <summary>
    /// blockSize is in bits, and the IV's UTF-8 byte length must equal blockSize / 8, e.g. a
    /// 16-byte IV with blockSize 128; a mismatch throws, and the caller gets an empty string.
    /// </summary>
    public static int blockSize;
    private static byte[] KeyBytes;
    private static byte[] IVBytes;

    internal static void SetKey(string _key)
    {
        key = _key;
        UTF8Encoding utfkey = new UTF8Encoding();
        // The key is measured in UTF-8 bytes, so each non-ASCII character takes more than one
        // byte.
        KeyBytes = utfkey.GetBytes(key);
    }
    
    internal static void SetIV(string _iv)
    {
        iv = _iv;
        UTF8Encoding utfkey = new UTF8Encoding();
        IVBytes = utfkey.GetBytes(iv);
    }
    
    internal static string EncryptRJ256(string plainText)
    {
        // define output string as empty
        string output = string.Empty;
        byte[] encrypted;
        try
        {
            // using System.Security.Cryptography sets the encryption mechanism
            using (RijndaelManaged RMCrypto = new RijndaelManaged())
            {
                try
                {
                    // define the encryption parameter here
                    RMCrypto.Padding = PaddingMode.PKCS7;
                    RMCrypto.Mode = CipherMode.CBC;
                    RMCrypto.KeySize = keySize;
                    RMCrypto.BlockSize = blockSize;
                    RMCrypto.Key = KeyBytes;
                    RMCrypto.IV = IVBytes;
                    MemoryStream ms = new MemoryStream();
                    using (CryptoStream cs = new CryptoStream(ms, RMCrypto.CreateEncryptor(KeyBytes, IVBytes), CryptoStreamMode.Write))
                    {
                        // Disposing the writer closes the CryptoStream, which writes the final
                        // padded block into ms before ToArray reads it.
                        using (StreamWriter sw = new StreamWriter(cs))
                        {
                            sw.Write(plainText);
                        }
                        encrypted = ms.ToArray();
                    }
                }
                finally
                {
                    // Clear releases the algorithm's key material whether or not encryption
                    // succeeded.
                    RMCrypto.Clear();
                }            
            }
            // return Base64 encrypted output string
            output = Convert.ToBase64String(encrypted);
        }
        catch (Exception ex)
        {
            AS_Log.Error("ERROR: EncryptRJ256 error");
            AS_Log.Error("Exception:" + ex.ToString());
        }
    
    // Empty output signals failure; an empty plainText still encrypts to one padded block, so its
    // Base64 is non-empty and the two cases stay distinct.
    return output;
    }
 
    internal static string DecryptRJ256(string input)
    {
        string output = string.Empty;
        try
        {
            // Invalid Base64, a wrong key or IV, or bad padding all throw and land in the catch,
            // leaving output empty.
            byte[] encrypted = Convert.FromBase64String(input);            
            using (RijndaelManaged RMCrypto = new RijndaelManaged())
            {
                try
                {
                    // define the decryption parameter here
                    RMCrypto.Padding = PaddingMode.PKCS7;
                    RMCrypto.Mode = CipherMode.CBC;
                    RMCrypto.KeySize = keySize;
                    RMCrypto.BlockSize = blockSize;
                    RMCrypto.Key = KeyBytes;
                    RMCrypto.IV = IVBytes;
                    MemoryStream ms = new MemoryStream(encrypted);
                    using (CryptoStream cs = new CryptoStream(ms, RMCrypto.CreateDecryptor(KeyBytes, IVBytes), CryptoStreamMode.Read))
                    {
                        using (StreamReader sr = new StreamReader(cs))
                        {
                            output = sr.ReadToEnd();
                        }
                    }
                }
                finally
                {
                    RMCrypto.Clear();
                }   
            }        
        }
        catch (Exception ex)
        {
            AS_Log.Error("ERROR: DecryptRJ256 error");
            AS_Log.Error("Exception:" + ex.ToString());
        }

        return output;    
    }    
}
