/*
 * Static helpers that turn numbers into big-endian byte arrays and back, read length-prefixed
 * UTF-8 strings, wrap Base64 and enum parsing, parse vectors, and test or count bits. The byte
 * readers take the position as a ref int and move it past what they consumed. A caller can
 * therefore pull a short, an int, a long and a string from one buffer in order with a single
 * cursor. The string reader uses GetShort for its length prefix. The short, int and long writers
 * produce the byte order their readers expect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Client.Framework
{
    /// <summary>
    /// Convert
    /// 命名规范: Get开头 返回值来自参数  To开头 返回值直接算出
    /// </summary>
    public class UConvert
    {
        public const int kIntFormat = 10;
        public const int kFillBits = 2;

        #region short
        public static short GetShort(byte[] data, ref int startIndex)
        {
            // The first byte becomes the high half. {0x01,0x02} gives 258 and moves startIndex on
            // by 2, while {0xFF,0xFF} gives 65535, which the cast to short turns into -1.
            int ans = data[startIndex++] << 8;
            ans |= data[startIndex++];
            return (short)ans;
        }

        public static short GetShort(List<byte> data, ref int startIndex)
        {
            // Same read over a List<byte>, with the same cursor rule and the same sign behaviour.
            int ans = data[startIndex++] << 8;
            ans |= data[startIndex++];
            return (short)ans;
        }

        public static byte[] GetBytes(short value)
        {
            byte[] ans = new byte[2];
            // The high byte is written first, so 258 becomes {1,2} and -1 becomes {255,255},
            // matching GetShort.
            ans[0] = (byte)(value >> 8);
            ans[1] = (byte)(value & 0xff);
            return ans;
        }
        #endregion

        #region Vector3
        /// <summary>
        /// 转换字符串为Vector3
        /// </summary>
        /// <param name="str">((1,2,3) => (1,2,3))</param>
        /// <returns></returns>
        public static Vector3 GetVector3(string str)
        {
            // Only one leading and one trailing parenthesis are stripped, so "(1,2,3)" and "1,2,3"
            // both parse to (1,2,3).
            if (str.StartsWith("("))
            {
                str = str.Substring(1);
            }
            if (str.EndsWith(")"))
            {
                str = str.Substring(0, str.Length - 1);
            }
            string[] ss = str.Split(new char[] { ',' });
            Vector3 vector3 = Vector3.zero;
            // Any other part count, such as "1,2", leaves the result at Vector3.zero. A part that
            // is not a number still makes float.Parse throw.
            if (ss.Length == 3)
            {
                vector3.Set(float.Parse(ss[0]), float.Parse(ss[1]), float.Parse(ss[2]));
            }
            return vector3;
        }
        #endregion

        #region int
        public static int GetInt(byte[] data, ref int startIndex)
        {
            // Reads four bytes, most significant first; after the shifts the value is b0<<24 |
            // b1<<16 | b2<<8 | b3. {0,0,1,0} gives 256, and a first byte of 0x80 or more yields a
            // negative int. startIndex advances by 4.
            int ans = data[startIndex++] << 8;
            ans |= data[startIndex++];
            ans <<= 8;
            ans |= data[startIndex++];
            ans <<= 8;
            ans |= data[startIndex++];
            return ans;
        }

        public static int GetInt(List<byte> data, ref int startIndex)
        {
            int ans = data[startIndex++] << 8;
            ans |= data[startIndex++];
            ans <<= 8;
            ans |= data[startIndex++];
            ans <<= 8;
            ans |= data[startIndex++];
            return ans;
        }

        public static byte[] GetBytes(int value)
        {
            byte[] ans = new byte[4];
            // Inverse of GetInt. The mask keeps one byte after each arithmetic shift, so -1
            // becomes four 0xFF bytes.
            ans[0] = (byte)((value >> 24) & 0xff);
            ans[1] = (byte)((value >> 16) & 0xff);
            ans[2] = (byte)((value >> 8) & 0xff);
            ans[3] = (byte)(value & 0xff);
            return ans;
        }
        #endregion

        #region long
        public static long GetLong(byte[] data, ref int startIndex)
        {
            // Eight bytes, most significant first; the seven later shifts move the first byte up
            // 56 bits in total. {0,0,0,0,0,0,1,0} gives 256, and startIndex advances by 8.
            long ans = data[startIndex++] << 8;
            ans |= data[startIndex++];
            ans <<= 8;
            ans |= data[startIndex++];
            ans <<= 8;
            ans |= data[startIndex++];
            ans <<= 8;
            ans |= data[startIndex++];
            ans <<= 8;
            ans |= data[startIndex++];
            ans <<= 8;
            ans |= data[startIndex++];
            ans <<= 8;
            ans |= data[startIndex++];
            return ans;
        }
        public static long GetLong(List<byte> data, ref int startIndex)
        {
            long ans = data[startIndex++] << 8;
            ans |= data[startIndex++];
            ans <<= 8;
            ans |= data[startIndex++];
            ans <<= 8;
            ans |= data[startIndex++];
            ans <<= 8;
            ans |= data[startIndex++];
            ans <<= 8;
            ans |= data[startIndex++];
            ans <<= 8;
            ans |= data[startIndex++];
            ans <<= 8;
            ans |= data[startIndex++];
            return ans;
        }

        public static byte[] GetBytes(long value)
        {
            byte[] ans = new byte[8];
            // Inverse of GetLong: element 0 carries bits 56 to 63 and element 7 the lowest byte.
            ans[0] = (byte)((value >> 56) & 0xff);
            ans[1] = (byte)((value >> 48) & 0xff);
            ans[2] = (byte)((value >> 40) & 0xff);
            ans[3] = (byte)((value >> 32) & 0xff);
            ans[4] = (byte)((value >> 24) & 0xff);
            ans[5] = (byte)((value >> 16) & 0xff);
            ans[6] = (byte)((value >> 8) & 0xff);
            ans[7] = (byte)(value & 0xff);
            return ans;
        }
        #endregion

        #region string
        public static string GetString(List<byte> data)
        {
            // Decodes the whole list as UTF-8 with no length prefix, after copying it into an
            // array.
            return GetString(data.ToArray());
        }
        public static string GetString(byte[] data)
        {
            return Encoding.UTF8.GetString(data);
        }

        public static string GetString(List<byte> data, ref int index)
        {
            // Copies the entire list on every call before reading. The index is passed on by ref,
            // so the caller's cursor still advances.
            return GetString(data.ToArray(), ref index);
        }

        public static string GetString(byte[] data, ref int index)
        {
            // Reads a two-byte big-endian length, then decodes that many UTF-8 bytes.
            // {0x00,0x03,0x61,0x62,0x63} read from 0 returns "abc" and leaves index at 5. Because
            // the prefix is read as a signed short, it covers lengths up to 32767 bytes.
            var length = GetShort(data, ref index);
            var ans = Encoding.UTF8.GetString(data, index, length);
            index += length;
            return ans;
        }

        public static byte[] GetBytes(string value)
        {
            // Writes raw UTF-8 with no length prefix, so its output matches GetString(byte[])
            // rather than the ref-index overload.
            return Encoding.UTF8.GetBytes(value);
        }

        /// <summary>
        /// 编码是否为Base64
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static bool IsBase64(string text)
        {
            // The trimmed length must be a multiple of 4, but the regex runs on the untrimmed
            // text, so leading or trailing spaces still fail. "YWJj" passes; "abc" fails on
            // length.
            if (string.IsNullOrEmpty(text) || text.Trim().Length % 4 != 0)
            {
                return false;
            }
            // Accepts up to three '=' at the end. A string such as "Y===" passes here yet is
            // rejected by Convert.FromBase64String in DecodeBase64.
            return Regex.IsMatch(text, "^[a-zA-Z0-9\\+/]*={0,3}$", RegexOptions.None);
        }

        /// <summary>
        /// 将明文编码为Base64
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string EncodeBase64(string text)
        {
            string ans = "";
            try
            {
                // Only FormatException is caught; in that case the exception is logged and the
                // plain input is returned unchanged.
                ans = Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
            }
            catch (FormatException ex)
            {
                LogManager.LogException(ex);
                ans = text;
            }
            return ans;
        }

        /// <summary>
        /// 将Base64解码为明文
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string DecodeBase64(string text)
        {
            // Text that fails IsBase64 comes back as it is. Any text that passes, including an
            // ordinary word such as "abcd", is decoded.
            if (!IsBase64(text))
            {
                return text;
            }
            string ans = "";
            try
            {
                byte[] bytes = Convert.FromBase64String(text);
                ans = Encoding.UTF8.GetString(bytes);
            }
            catch (FormatException ex)
            {
                // A decode failure, such as for "Y===", is logged and the input is returned
                // unchanged.
                LogManager.LogException(ex);
                ans = text;
            }
            return ans;
        }
        #endregion

        #region bool
        /// <summary>
        /// 获取byte指定bit位
        /// </summary>
        /// <param name="b"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static bool GetBitIndex(byte b, int index)
        {
            // Bit 0 is the least significant. For b = 5 (binary 101), index 2 is true and index 1
            // is false; an index from 8 to 31 names a bit a byte cannot hold and returns false.
            if ((b & (1 << index)) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region count char
        /// <summary>
        /// 获取一个数的二进制数中1的个数
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public static int ByteHasCount(int b)
        {
            int count = 0;
            // Each pass of b &= b - 1 clears the lowest set bit, so the loop runs once per 1 bit:
            // 6 (110) becomes 4 (100), then 0, giving 2. Zero and negative inputs return 0 because
            // the loop needs b > 0.
            while (b > 0)
            {
                b &= (b - 1);
                count++;
            }
            return count;
        }
        #endregion

        #region translate string
        /// <summary>
        /// 将枚举名key转变为enumType类型的int值
        /// </summary>
        /// <param name="enumType">转换类型</param>
        /// <param name="key">枚举值</param>
        /// <returns>int返回值, 不符合枚举值默认返回-1</returns>
        public static int Translate(Type enumType, string key)
        {
            // Null or empty keys are logged and return -1, the same value as an unknown name.
            if (string.IsNullOrEmpty(key))
            {
                LogManager.Log("key is null or empty!");
                return -1;
            }

            // Enum.IsDefined compares names exactly, so only keys whose case already matches reach
            // the case-insensitive Parse, and a numeric string such as "1" also returns -1. The
            // (int) cast unboxes the parsed value, so enumType must be int-backed.
            if (!Enum.IsDefined(enumType, key))
            {
                return -1;
            }
            //不区分大小写
            return (int)Enum.Parse(enumType, key, true);
        }

        /// <summary>
        /// 将key值转变为int值, 再还原为enumType类型
        /// example: Type 为CHAR类型
        /// (1) key="32", return CHAR.
        /// (2) key="TEXT", return CHAR.
        /// </summary>
        /// <typeparam name="T">转换类型</typeparam>
        /// <param name="key">枚举值</param>
        /// <returns>T返回值, 不符合枚举值返回默认值</returns>
        public static T Translate<T>(string key)
        {
            // Null or empty keys are logged and return default(T), the enum value 0, whether or
            // not a member has that value.
            if (string.IsNullOrEmpty(key))
            {
                LogManager.Log("key is null or empty!");
                return default(T);
            }
            char[] cc = key.ToCharArray();
            // A first character from 0 to 9 selects the numeric path. The whole key goes to
            // int.Parse and Enum.ToObject, so "32" gives the value 32 even if no member is defined
            // for it, and "3a" throws. A leading '-' takes the name path, fails IsDefined and
            // returns default(T).
            if (cc[0] >= '0' && cc[0] <= '9')
            {
                return (T)Enum.ToObject(typeof(T), int.Parse(key));
            }
            else
            {
                // As in the non-generic overload, IsDefined is case-sensitive, so a name must
                // match exactly to be parsed.
                if (!Enum.IsDefined(typeof(T), key))
                {
                    return default(T);
                }
                return (T)Enum.Parse(typeof(T), key, true);
            }
        }
        #endregion
    }
}
