/*
 * Turns strings into lowercase hexadecimal MD5 digests, and byte arrays into lowercase hex text;
 * the log sender signs its uploads with encode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace Client
{
    public class MD5Util
    {

        private static string[] hexDigits = {"0", "1", "2", "3", "4", "5", "6", "7",  "8", "9", "a", "b", "c", "d", "e", "f" };


        /// <summary>
        /// Writes two characters per byte, so for example the bytes 0x0F and 0xA0 give "0fa0"; an
        /// empty array gives an empty string.
        /// </summary>
        public static string byteArrayToHexString(Byte[] aBytes)
        {
            System.Text.StringBuilder aSB = new System.Text.StringBuilder();
            for (int i = 0; i < aBytes.Length; i++)
            {
                aSB.Append(byteToHexString(aBytes[i]));
            }
            return aSB.ToString();
        }

        /// <summary>
        /// Splits a byte into its high and low nibbles. For example, 171 (0xAB) gives high 10 and
        /// low 11, which yields "ab".
        /// </summary>
        private static String byteToHexString(Byte value)
        {
            int n = value;
            if (n < 0)
            {
                n = 256 + n;
            }
            int high = n / 16;
            int low = n % 16;
            return hexDigits[high] + hexDigits[low];
        }


        /// <summary>
        /// Null or empty input returns "". Other input is hashed as UTF-8, and the 16-byte digest
        /// comes back as 32 lowercase hex characters. If hashing throws, the error is logged and
        /// result still holds the input, so the input is returned unchanged.
        /// </summary>
        public static string encode(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return "";
            }

            string result = null;
            try
            {
                result = str;
                MD5 md = System.Security.Cryptography.MD5.Create();
                byte[] data = md.ComputeHash(System.Text.Encoding.UTF8.GetBytes(result));
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Remove(0, sb.Length);
                for (int i = 0; i < data.Length; i++)
                {
                    sb.Append(data[i].ToString("x2"));
                }
                result = sb.ToString();
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }

            if (result != null)
            {
                return result;
            }
            return "";
        }
    }
}
