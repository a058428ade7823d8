/*
 * Encrypts and decrypts strings with AES using the one static key. Encrypt turns UTF-8 text into
 * ECB/PKCS7 ciphertext and returns it as Base64, and Decrypt reverses each step, so both sides
 * must use the same key bytes.
 */
using System;
using System.Text;
using System.Security.Cryptography;


public class AES
{
    //32位秘钥，要与前端保持一致
    static string key = "YOUR_32_CHAR_AES_KEY_PLACEHOLDER";
    public AES()
    {
    }
    /// <summary>
    /// AES加密 加密模式：ECB 填充模式：PKCS7 密钥长度：256
    /// </summary>
    /// <param name="toEncrypt">明文</param>
    /// <returns>密文</returns>
    public static string Encrypt(string toEncrypt)
    {
        byte[] keyArray = UTF8Encoding.UTF8.GetBytes(key);
        byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateEncryptor();
        // PKCS7 always adds 1 to 16 bytes, so 5 bytes of text give one 16-byte block, which Base64
        // writes as 24 characters.
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }
    /// <summary>
    /// AES解密 加密模式：ECB 填充模式：PKCS7 密钥长度：256
    /// </summary>
    /// <param name="toDecrypt">密文</param>
    /// <returns>明文</returns>
    public static string Decrypt(string toDecrypt)
    {
        byte[] keyArray = System.Text.UTF8Encoding.UTF8.GetBytes(key);
        byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateDecryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        
        return Encoding.UTF8.GetString(resultArray);
    }
}
