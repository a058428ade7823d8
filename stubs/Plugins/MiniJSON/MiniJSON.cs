// Stand-in for MiniJSON as ShareSDK ships it (cn.sharesdk.unity3d.MiniJSON) and for the Prime31-style MiniJsonExtensions:
// real JSON text, written through LitJson's JsonWriter.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using LitJson;

namespace cn.sharesdk.unity3d
{
    public class MiniJSON
    {
        /// <summary>
        /// JSON text of a value: dictionaries (Hashtable, Dictionary) become objects, lists and arrays become arrays,
        /// numbers, bools, strings and null stay as they are; any other object is written as its ToString().
        /// </summary>
        public static string jsonEncode(object json)
        {
            var builder = new StringBuilder();
            Write(new JsonWriter(builder), json);
            return builder.ToString();
        }

        static void Write(JsonWriter writer, object value)
        {
            if (value == null)
            {
                writer.Write((string)null);
            }
            else if (value is string || value is char)
            {
                writer.Write(value.ToString());
            }
            else if (value is bool)
            {
                writer.Write((bool)value);
            }
            else if (value is IDictionary)
            {
                writer.WriteObjectStart();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    writer.WritePropertyName(entry.Key.ToString());
                    Write(writer, entry.Value);
                }
                writer.WriteObjectEnd();
            }
            else if (value is IEnumerable)
            {
                writer.WriteArrayStart();
                foreach (object item in (IEnumerable)value)
                {
                    Write(writer, item);
                }
                writer.WriteArrayEnd();
            }
            else if (value is ulong || value is uint)
            {
                writer.Write(Convert.ToUInt64(value));
            }
            else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is long || value is Enum)
            {
                writer.Write(Convert.ToInt64(value));
            }
            else if (value is float || value is double || value is decimal)
            {
                writer.Write(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            }
            else
            {
                writer.Write(value.ToString());
            }
        }
    }
}

public static class MiniJsonExtensions
{
    /// <summary>JSON object text of a dictionary (Dictionary&lt;string, string&gt;, Dictionary&lt;string, object&gt;, Hashtable).</summary>
    public static string toJson(this IDictionary obj)
    {
        return cn.sharesdk.unity3d.MiniJSON.jsonEncode(obj);
    }
}
