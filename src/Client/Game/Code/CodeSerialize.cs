/*
 * Defines the JSON key names shared by statement serialization and turns a list of functions into
 * one JSON array string. CmdSerializeData reads an id, a full name and a parameter string from a
 * JSON object through the MJson parse helpers.
 */
using Client.Game.Map;
using Client.Framework;
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;

namespace Client.Game.Code
{
    /// <summary>
    /// 序列化数据
    /// </summary>
    [Serializable]
    public class CmdSerializeData : MJson
    {
        public int id;

        public string fullName;

        public string param;

        /// <summary>
        /// 解析、反序列化数据
        /// </summary>
        /// <param name="jd"></param>
        public override void Parse(JsonData jd)
        {
            if (jd == null)
            {
                LogManager.LogError("CommandInitData parse error. jd is null. ");
                return;
            }

            // A failure logs the exception but still falls through to base.Parse, leaving fields
            // read before the failure set.
            try
            {
                Parse(jd, "id", ref this.id);
                Parse(jd, "full_name", ref this.fullName);
                Parse(jd, "param", ref this.param);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }

    public static class CodeSerialize
    {
        /// <summary>
        /// Static rather than const, so unlike the keys below it can be reassigned at run time.
        /// </summary>
        public static string FUNC_MAIN = "main";

        public const string FUNC_NAME_KEY = "func_name";

        public const string NAME_KEY = "full_name";
        public const string PARAM_KEY = "param";
        public const string PLAYER_KEY = "player";
        public const string SUBCODE_KEY = "subs";
        public const string SUBCODE_ELSE_KEY = "subs_else";
        public const string NUMBER_KEY = "number";
        public const string VAL_NAME_KEY = "val_name";
        public const string VAL_KEY = "val";
        public const string ID_KEY = "id";
        public const string CONDITION_KEY = "condition";
        public const string VARIATE_KEY = "variate";
        public const string OPERATOR_KEY = "operator";
        public const string LEFT_KEY = "left";
        public const string RIGHT_KEY = "right";
        public const string LOCKED_KEY = "locked";
        public const string DIRECT_KEY = "direct";

        // json编码
        public static string Serialize(List<CodeFunc> funcs)
        {
            // A null list gives an empty string, not an empty JSON array.
            if (funcs == null)
            {
                return string.Empty;
            }

            var builder = new StringBuilder();
            var writer = new JsonWriter(builder);
            // Each function writes itself into the same writer, so the result is an array with one
            // entry per function in list order; an empty list gives [].
            writer.WriteArrayStart();
            for (int i = 0; i < funcs.Count; i++)
            {
                funcs[i].Serialize(writer);
            }
            writer.WriteArrayEnd();
            return builder.ToString();
        }
    }
}
