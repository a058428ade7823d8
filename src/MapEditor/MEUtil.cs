using LitJson;
using System;
using System.Collections;

namespace MapEditor
{
    /// <summary>
    /// Helpers shared by the editor's data and pieces.
    /// </summary>
    public static class MEUtil
    {
        /// <summary>
        /// Deep copy through JSON, so the copy shares nothing with the original. The items of a list
        /// are copied as their own types, so a command list keeps its CmdTypeInitData and
        /// CmdVariateInitData entries. Null gives null.
        /// </summary>
        public static T Clone<T>(T obj)
        {
            if (obj == null)
            {
                return default(T);
            }
            IList list = obj as IList;
            if (list == null)
            {
                return (T)JsonMapper.ToObject(JsonMapper.ToJson(obj), obj.GetType());
            }
            IList copy = (IList)Activator.CreateInstance(obj.GetType());
            foreach (object item in list)
            {
                copy.Add(item == null ? null : JsonMapper.ToObject(JsonMapper.ToJson(item), item.GetType()));
            }
            return (T)copy;
        }

        /// <summary>
        /// Rounds to the given number of decimals with halves going away from zero, e.g. 2.5 gives 3
        /// and -2.5 gives -3, where Math.Round's default would give 2 and -2.
        /// </summary>
        public static double ChinaRound(float value, int digits)
        {
            return Math.Round((double)value, digits, MidpointRounding.AwayFromZero);
        }
    }
}
