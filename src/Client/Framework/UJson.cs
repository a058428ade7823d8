/*
 * Helpers over LitJson's JsonData that accept null input. ToObject parses strictly, with comments
 * and single-quoted strings turned off. The To* converters accept strings, numbers and booleans.
 * On null or unparseable input they return -1, false or an empty string, and they log parse
 * failures.
 */
using LitJson;
using System;

namespace Client.Framework
{
    public class UJson
    {
        public static JsonData ToObject(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            JsonReader jsr = new JsonReader(json);
            jsr.AllowComments = false;
            jsr.AllowSingleQuotedStrings = false;
            JsonData jd = JsonMapper.ToObject(jsr);
            // An empty object or array is parsed again from the original text.
            if (jd != null && (jd.IsObject || jd.IsArray) && jd.Count == 0)//解析异常尝试另外的解析方式
            {
                jd = JsonMapper.ToObject(json);
            }
            // The reader is closed only after both parses are done.
            jsr.Close();
            return jd;
        }

        /// <summary>
        /// True only for an object node that has the key; arrays and plain values give false.
        /// </summary>
        public static bool JsonDataContainsKey(JsonData jd, string key)
        {
            if (jd == null)
            {
                return false;
            }
            if (jd.IsObject == false)
            {
                return false;
            }
            // JsonData implements IDictionary, which provides the key lookup.
            var dic = jd as System.Collections.IDictionary;
            if (dic == null)
            {
                return false;
            }
            if (dic.Contains(key))
            {
                return true;
            }
            return false;
        }

        public static string ToString(JsonData jd)
        {
            if (jd == null)
            {
                return string.Empty;
            }
            if (jd.IsObject)
            {
                // Objects are always serialized to JSON text.
                return jd.ToJson();
            }
            else
            {
                // Strings are returned as they are; other kinds are written as JSON text.
                return jd.IsString ? (string)jd : jd.ToJson();
            }
        }

        /// <summary>
        /// -1 is the result both for null and for a failed parse, so neither can be told apart from
        /// a real -1.
        /// </summary>
        public static long ToLong(JsonData jd)
        {
            if (jd == null)
            {
                return -1;
            }
            else if (jd.IsString)
            {
                long resut = -1;
                // For example, "42" gives 42, while "4.2" fails TryParse and gives -1.
                if (!long.TryParse((string)jd, out resut)) 
                {
                    resut = -1;
                    LogManager.Log("ToLong error. jd = " + (string)jd);
                }
                return resut;
            }
            else if (jd.IsLong)
            {
                return (long)jd;
            }
            else if (jd.IsDouble)
            {
                // Doubles are truncated toward zero: 2.9 gives 2 and -2.9 gives -2.
                return (long)(double)jd;
            }
            else if (jd.IsBoolean)
            {
                return (bool)jd ? 1 : 0;
            }
            else
            {
                // Any remaining kind is cast to int.
                return (int)jd;
            }
        }

        public static float ToFloat(JsonData jd) 
        {
            if (jd == null)
            {
                return -1;
            }
            else if (jd.IsString)
            {
                float result = -1;
                if (!float.TryParse((string)jd, out result))
                {
                    result = -1;
                    LogManager.Log("ToFloat error. jd = " + (string)jd);
                }
                return result;
            }
            else if (jd.IsInt)
            {
                return (int)jd;
            }
            // Int nodes are converted directly. Every other kind that is not a string goes through
            // a cast to double.
            return (float)(double)jd;
        }

        public static double ToDouble(JsonData jd)
        {
            if (jd == null)
            {
                return -1;
            }
            else if (jd.IsString)
            {
                double result = -1;
                if (!double.TryParse((string)jd, out result))
                {
                    result = -1;
                    LogManager.Log("ToFloat error. jd = " + (string)jd);
                }
                return result;
            }
            else if (jd.IsInt)
            {
                return (int)jd;
            }
            return (double)jd;
        }

        /// <summary>
        /// Checks the same kinds as ToLong but narrows the result: long and double values are cast
        /// to int.
        /// </summary>
        public static int ToInt(JsonData jd)
        {
            if (jd == null)
            {
                return -1;
            }
            else if (jd.IsString)
            {
                int resut = -1;
                if (!int.TryParse((string)jd, out resut))
                {
                    resut = -1;
                    LogManager.Log("ToInt error. jd = " + (string)jd);
                }
                return resut;
            }
            else if (jd.IsDouble)
            {
                return (int)(double)jd;
            }
            else if (jd.IsLong)
            {
                return (int)(long)jd;
            }
            else if (jd.IsBoolean)
            {
                return (bool)jd ? 1 : 0;
            }
            else
            {
                return (int)jd;
            }
        }

        public static bool ToBool(JsonData jd)
        {
            if (jd == null)
            {
                return false;
            }
            // A number counts as true only when it is exactly 1, so 2 or 0 give false. A string
            // such as "true" is logged and gives false.
            if (jd.IsInt)
            {
                return ToInt(jd) == 1;
            }
            else if (jd.IsBoolean)
            {
                return (bool)jd;
            }
            else
            {
                LogManager.Log("ToBool error. jd = " + jd.ToJson());
                return false;
            }
        }

        public static byte[] ToBytes(JsonData jd)
        {
            // Encodes with Encoding.Default, so the bytes depend on the platform's default
            // encoding.
            if (jd.IsString)//转化为普通Bytes
            {
                string str = (string)jd;
                return System.Text.Encoding.Default.GetBytes(str);
            }
            return null;
        }
    }
}
