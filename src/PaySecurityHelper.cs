/*
 * Builds encrypted request payloads for verify and pay calls and decrypts their replies.
 * EncryptParam first draws a fresh random IV and key into the static ivStr and keyStr. It then
 * RSA-encrypts that pair with the public key from a certificate in StreamingAssets and
 * AES-CBC-encrypts the JSON parameters with the pair. Last, it adds a signature: an MD5 of the
 * fields in a fixed order plus the key, itself AES-encrypted. DecryptParam uses whatever pair the
 * latest RandomIvAndKey left, and the AES and RSA helpers log any exception and return their input
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.X509;
using UnityEngine;
using System.IO;
using SuperScrollView;
using Client;
using Org.BouncyCastle.Crypto.Encodings;
using LitJson;
using Org.BouncyCastle.Crypto.Modes;
using Client.Framework;


/// <summary>
/// pay
/// </summary>
public static class PaySecurityHelper
{
    public enum SecurityType
    {
        verify = 0,
        pay = 1
    }

    private const string StreamingAssetsName = "StreamingAssets";

    /// <summary>
    /// 签名顺序
    /// </summary>
    private static string[] verifySignatureSequence = new string[] { "token", "identity", "chargeId", "chargeContent", "type" };
    /// <summary>
    /// Field names whose values are joined, in this order, into the pay signature; the verify
    /// sequence above does the same for verification.
    /// </summary>
    private static string[] paySignatureSequence = new string[] { "token", "identity", "userSource", "productID", "payChannel", "bill", "charge", "clientChannel", "clientVersion", "deviceBrand", "deviceModel", "OSName", "OSVersion" };

    //启用随机iv ,key
    public static string ivStr;
    /// <summary>
    /// Set only by RandomIvAndKey and read by the AES64 helpers and the signature. Both are null
    /// until that first call, and each call replaces both.
    /// </summary>
    public static string keyStr;

    private static string ivInitString = "0123456789abcdef";
    /// <summary>
    /// Alphabets the random IV and key are drawn from. Their lengths of 16 and 32 fix the IV at 16
    /// bytes and the key at 32 bytes, which makes the cipher AES-256.
    /// </summary>
    private static string keyInitString = "0123456789qwertyuiopasdfghjklzxc";

    private static string[] sign_array;

    public static void RandomIvAndKey()
    {
        StringBuilder sb_iv = new StringBuilder();
        StringBuilder sb_key = new StringBuilder();
        int index = 0;
        RandomNumberGenerator random = RandomNumberGenerator.Create();
        // Each position draws an independent index, so characters may repeat; the result always
        // has the alphabet's length.
        for (int i = 0; i < ivInitString.Length; i++)
        {
            index = NextSecureIndex(random, ivInitString.Length);
            sb_iv.Append(ivInitString[index]);
        }
        for (int i = 0; i < keyInitString.Length; i++)
        {
            index = NextSecureIndex(random, keyInitString.Length);
            sb_key.Append(keyInitString[index]);
        }
        ivStr = sb_iv.ToString();
        keyStr = sb_key.ToString();
    }

    private static int NextSecureIndex(RandomNumberGenerator random, int maxExclusive)
    {
        byte[] buffer = new byte[4];
        random.GetBytes(buffer);
        // Reads 4 random bytes as an unsigned int and takes the remainder, e.g. 4294967295 % 16 =
        // 15, giving an index from 0 to maxExclusive-1.
        return (int)(BitConverter.ToUInt32(buffer, 0) % (uint)maxExclusive);
    }

    //AES key & ivStr encrypto
    public static string AesEncryptWithKey(string str, string key, string iv)
    {
        try
        {
            ParametersWithIV keys;
            // AES in CBC mode with PKCS7 padding. Unlike AesEncrypt64, the caller supplies the key
            // and IV, whose UTF-8 lengths must be 16, 24 or 32 bytes and 16 bytes.
            PaddedBufferedBlockCipher cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new AesEngine()), new Pkcs7Padding());

            keys = new ParametersWithIV(new KeyParameter(System.Text.Encoding.UTF8.GetBytes(key)), System.Text.Encoding.UTF8.GetBytes(iv));
            cipher.Init(true, keys);
            byte[] input = System.Text.Encoding.UTF8.GetBytes(str);
            // GetOutputSize covers the padded length, so for 20 input bytes the buffer holds 32
            // and DoFinal writes the padding into the rest.
            byte[] encryptedData = new byte[cipher.GetOutputSize(input.Length)];
            int length = cipher.ProcessBytes(input, 0, input.Length, encryptedData, 0);
            cipher.DoFinal(encryptedData, length);
            return Convert.ToBase64String(encryptedData);
        }
        catch (Exception ex)
        {
            LogManager.LogException(ex);
        }
        return str;
    }

    public static string AesDecryptWithKey(string str, string key, string iv)
    {
        try
        {
            ParametersWithIV keys;
            PaddedBufferedBlockCipher cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new AesEngine()), new Pkcs7Padding());
            keys = new ParametersWithIV(new KeyParameter(System.Text.Encoding.UTF8.GetBytes(key)), System.Text.Encoding.UTF8.GetBytes(iv));
            cipher.Init(false, keys);
            byte[] encryptedData = Convert.FromBase64String(str);
            // For decryption the buffer is as long as the ciphertext. After DoFinal strips the
            // padding, the unused tail stays zero, and Replace removes those NUL characters, along
            // with any the plaintext itself held.
            byte[] outputBytes = new byte[cipher.GetOutputSize(encryptedData.Length)];
            int length = cipher.ProcessBytes(encryptedData, 0, encryptedData.Length, outputBytes, 0);
            cipher.DoFinal(outputBytes, length);
            return System.Text.Encoding.UTF8.GetString(outputBytes).Replace("\0", "");
        }
        catch (Exception ex)
        {
            LogManager.LogException(ex);
        }
        return str;
    }


    /// <summary>
    /// Same cipher as AesEncryptWithKey, but keyed by keyStr and ivStr, so RandomIvAndKey must run
    /// first. While they are still null, GetBytes throws and the input comes back unchanged.
    /// </summary>
    public static string AesEncrypt64(string str)
    {
        try
        {
            ParametersWithIV keys;
            PaddedBufferedBlockCipher cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new AesEngine()), new Pkcs7Padding());
            keys = new ParametersWithIV(new KeyParameter(System.Text.Encoding.UTF8.GetBytes(keyStr)), System.Text.Encoding.UTF8.GetBytes(ivStr));
            cipher.Init(true, keys);
            byte[] input = System.Text.Encoding.UTF8.GetBytes(str);
            byte[] encryptedData = new byte[cipher.GetOutputSize(input.Length)];
            int length = cipher.ProcessBytes(input, 0, input.Length, encryptedData, 0);
            cipher.DoFinal(encryptedData, length);
            return Convert.ToBase64String(encryptedData);
        }
        catch (Exception ex)
        {
            LogManager.LogException(ex);
        }
        return str;
    }

    public static string AesDecrypt64(string str)
    {
        try
        {
            ParametersWithIV keys;
            PaddedBufferedBlockCipher cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new AesEngine()), new Pkcs7Padding());
            keys = new ParametersWithIV(new KeyParameter(System.Text.Encoding.UTF8.GetBytes(keyStr)), System.Text.Encoding.UTF8.GetBytes(ivStr));
            cipher.Init(false, keys);
            byte[] encryptedData = Convert.FromBase64String(str);
            byte[] outputBytes = new byte[cipher.GetOutputSize(encryptedData.Length)];
            int length = cipher.ProcessBytes(encryptedData, 0, encryptedData.Length, outputBytes, 0);
            cipher.DoFinal(outputBytes, length);
            return System.Text.Encoding.UTF8.GetString(outputBytes).Replace("\0", "");
        }
        catch (Exception ex)
        {
            LogManager.LogException(ex);
        }
        return str;

    }

    /// <summary>
    /// Public key cached by GetRSAKeyFromFile after the first successful read.
    /// </summary>
    private static RsaKeyParameters rsaParameters = null;
    private static byte[] StreamToBytes(Stream stream)
    {
        // Reads the whole stream from position 0, then rewinds it for any later reader.
        byte[] bytes = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(bytes, 0, bytes.Length);

        // 设置当前流的位置为流的开始
        stream.Seek(0, SeekOrigin.Begin);
        return bytes;
    }

    /// <summary>
    /// Copies in chunks of bufferSize until Read returns 0; ReadFileByBytes passes the file length
    /// as the chunk size.
    /// </summary>
    private static void InternalCopyTo(Stream source, Stream destination, long bufferSize)
    {
        var buffer = new byte[bufferSize];
        int read;
        while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
        {
            destination.Write(buffer, 0, read);
        }
    }

    /// <summary>
    /// Loads a local file into a rewound MemoryStream when it exists. Otherwise it treats name as a
    /// WWW URL and polls until the download finishes, returning null on a reported error or when no
    /// bytes arrived.
    /// </summary>
    public static MemoryStream ReadFileByBytes(string name)
    {
        string target = name;
        if (File.Exists(target))
        {
            FileStream fs = File.OpenRead(target);

            if (fs == null)
            {
                return null;
            }
            MemoryStream ms = new MemoryStream();
            InternalCopyTo(fs, ms, fs.Length);
            ms.Position = 0;
            fs.Close();
            fs.Dispose();
            return ms;
        }
        else
        {
            WWW www = new WWW(target);
            while (www.isDone == false)
            {
                if (www.error != null)
                {
                    return null;
                }
            }
            if (www.bytesDownloaded > 0)
            {
                return new MemoryStream(www.bytes);
            }
        }

        return null;
    }

    public static string CombinePath(params string[] paths)
    {
        if (paths.Length == 0)
            return string.Empty;

        // Backslashes become forward slashes, and one leading slash is dropped from each child.
        // For example, ("C:\a", "/b/", "c.cer") gives C:/a/b/c.cer, where only the last part lacks
        // a trailing slash.
        string path = paths[0].Replace("\\", "/");
        StringBuilder sb = new StringBuilder();
        string SEPARATOR = "/";

        if (!path.EndsWith(SEPARATOR))
            path += SEPARATOR;

        sb.Append(path);

        for (int i = 1; i < paths.Length; i++)
        {
            string child = paths[i].Replace("\\", "/");

            if (child.StartsWith("/"))
                    child = child.Substring(1);

            if (i != paths.Length - 1)
            {
                if (child.EndsWith("/"))
                    child = child.Substring(0, child.Length - 1) + SEPARATOR;
                else
                    child += SEPARATOR;
            }

            sb.Append(child);
        }

        return sb.ToString();
    }

    private static string StreamingAssetsWWWPath
    {
        get { return Application.dataPath + System.IO.Path.DirectorySeparatorChar + StreamingAssetsName + System.IO.Path.DirectorySeparatorChar; }
    }

    public static RsaKeyParameters GetRSAKeyFromFile()
    {
        // The certificate is read only until a key is cached; if reading throws, rsaParameters
        // stays null and the next call tries again.
        if (rsaParameters == null)
        {
            using (var certificateStream = ReadFileByBytes(CombinePath(StreamingAssetsWWWPath, GameConfig.Singleton.CertificateName)))
            {
                X509CertificateParser parser = new X509CertificateParser();
                // Keeps only the certificate's public key; a key that is not RSA makes the as-cast
                // yield null.
                rsaParameters = parser.ReadCertificate(StreamToBytes(certificateStream)).GetPublicKey() as RsaKeyParameters;
            }
        }
        return rsaParameters;
    }

    public static string RSAEncrypt(string content)
    {
        // PKCS#1 v1.5 in a single ProcessBlock call, so the UTF-8 content must fit one block: at
        // most the modulus length in bytes minus 11, e.g. 245 bytes for a 2048-bit key.
        IAsymmetricBlockCipher cipher = new Pkcs1Encoding(new RsaBlindedEngine());
        try
        {
            cipher.Init(true, GetRSAKeyFromFile());
            byte[] cipherData = System.Text.Encoding.UTF8.GetBytes(content);
            return Convert.ToBase64String(cipher.ProcessBlock(cipherData, 0, cipherData.Length));
        }
        catch (Exception ex)
        {
            LogManager.LogException(ex);
        }
        return content;
    }

    private static string RSAEncryptIvAndKey()
    {
        // Packs the current IV and key into one JSON object of roughly 70 UTF-8 bytes, which
        // RSAEncrypt handles as a single block.
        JsonData data = new JsonData();
        data["iv"] = ivStr;
        data["key"] = keyStr;

        LogManager.Log("RSAEncryptIvAndKey");

        return RSAEncrypt(data.ToJson());
    }

    private static string AESEncryptParam(JsonData param)
    {
        string jsonParam = param.ToJson();

        LogManager.Log("AESEncryptParam");

        return AesEncrypt64(jsonParam);
    }

    public static string GetMd5Str(string str)
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] strTemp = System.Text.Encoding.UTF8.GetBytes(str);
        byte[] md5Data = md5.ComputeHash(strTemp);
        // BitConverter writes the 16 hash bytes as uppercase hex pairs joined by dashes; removing
        // the dashes leaves 32 uppercase hex characters.
        return BitConverter.ToString(md5Data).Replace("-", string.Empty);
    }

    private static string AESEncryptSign(JsonData param, SecurityType type)
    {

        if (type == SecurityType.verify)
        {
            sign_array = verifySignatureSequence;
        }
        else if (type == SecurityType.pay)
        {
            sign_array = paySignatureSequence;
        }

        var strBuilder = new StringBuilder();
        for (int i = 0; i < sign_array.Length; i++)
        {
            // Appends each field name followed by its value, so token "t" and identity "u" start
            // the string as tokentidentityu; keyStr is appended last.
            strBuilder.Append(string.Format("{0}{1}", sign_array[i], param[sign_array[i]]));
        }
        strBuilder.Append(keyStr);
        string originalSign = strBuilder.ToString();

        LogManager.Log("AESEncryptSign sign");

        string md5Sign = GetMd5Str(originalSign);

        LogManager.Log("AESEncryptSign md5 : " + md5Sign);

        // The digest is lowercased before encryption, so the value encrypted is 32 lowercase hex
        // characters.
        return AesEncrypt64(md5Sign.ToLower());
    }

    public static string EncryptParam(JsonData param, SecurityType type, JsonData data = null)
    {
        LogManager.Log("PayEncrypt EncryptParam");

        // Must come first: the RSA key block, the data and the signature below all use the pair
        // drawn here.
        PaySecurityHelper.RandomIvAndKey();

        // This log encrypts param once more just to print it. With the same key and IV, CBC output
        // is deterministic, so the logged text matches data whenever no separate data is given.
        LogManager.Log("PayEncrypt EncryptParam " + PaySecurityHelper.AESEncryptParam(param));

        JsonData json = new JsonData();
        json["key"] = RSAEncryptIvAndKey();
        if (data == null)
        {
            json["data"] = AESEncryptParam(param);
        }
        else
        {
            json["data"] = AESEncryptParam(data);
        }
        // The signature is always taken over param, even when data supplies the encrypted body.
        json["signature"] = AESEncryptSign(param, type);
        return json.ToJson();
    }

    /// <summary>
    /// Returns the same three parts as EncryptParam, as a dictionary, and always encrypts param
    /// itself as the data.
    /// </summary>
    public static System.Collections.Generic.Dictionary<string, string> EncryptParamBackDicData(JsonData param, SecurityType type)
    {
        PaySecurityHelper.RandomIvAndKey();

        return new System.Collections.Generic.Dictionary<string, string> {
            { "key", RSAEncryptIvAndKey() },
            { "data", AESEncryptParam(param) },
            { "signature", AESEncryptSign(param, type) }
        };
    }

    /// <summary>
    /// Uses the key and IV from the latest RandomIvAndKey, so it only succeeds for a reply to the
    /// most recent EncryptParam call. On failure it returns decryptStr unchanged.
    /// </summary>
    public static string DecryptParam(string decryptStr)
    {
        return AesDecrypt64(decryptStr);
    }
}
