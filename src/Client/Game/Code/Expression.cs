/*
 * Root of every script node: it carries an id, the last ErrorCode, a locked flag and an optional
 * IExecutor that is notified on Prepare. Serialize writes a node as its id, its type's full name
 * and a param object that subclasses fill through OnSerializeParam. DeserializeObject reverses
 * this: CmdFactory creates the type from its full name, and ICodeSerialize.DeserializeParam
 * receives the parsed param. The static helpers read single param keys, and nested nodes are
 * handled by calling DeserializeSub and DeserializeObject again. Compile and CompileVariate let
 * containers bind named variables before running, and Restore resets run state.
 */
using System.Collections.Generic;
using LitJson;
using Client.Framework;

namespace Client.Game.Code
{
    public abstract class Expression
    {
        protected int m_Id;
        protected ErrorCode m_ErrorCode;
        protected bool m_Locked;
        /// <summary>
        /// Optional hook; Prepare calls it before the node's own OnPrepare.
        /// </summary>
        protected IExecutor m_PrepareExecutor;
        public int id { get { return m_Id; } set { m_Id = value; } }
        public ErrorCode errorCode { get { return m_ErrorCode; } }
        public bool locked { get { return m_Locked; } set { m_Locked = value; } }
        public IExecutor prepareExecutor { get { return m_PrepareExecutor; } set { m_PrepareExecutor = value; } }

        public Expression()
        {
            m_ErrorCode = ErrorCode.None;
            m_Locked = false;
        }

        /// <summary>
        /// Written as full_name, and DeserializeObject passes this name to CmdFactory to recreate
        /// the node.
        /// </summary>
        public string GetSerializeName()
        {
            return this.GetType().FullName;
        }

        public void Serialize(JsonWriter writer)
        {
            // Shape: {"id": id, "full_name": type name, "param": {...}}. The param object holds
            // "locked" only when it is true, followed by the subclass's own keys.
            writer.WriteObjectStart();
            writer.WritePropertyName("id");
            writer.Write(this.id);
            writer.WritePropertyName("full_name");
            writer.Write(this.GetSerializeName());
            writer.WritePropertyName("param");
            {
                writer.WriteObjectStart();

                if (this.locked)
                {
                    writer.WritePropertyName("locked");
                    writer.Write(this.locked);
                }
                this.OnSerializeParam(writer);
                writer.WriteObjectEnd();
            }
            writer.WriteObjectEnd();
        }

        public virtual void OnSerializeParam(JsonWriter writer)
        {
        }
        protected void SerializePlayer(JsonWriter writer, int playerId)
        {
            writer.WritePropertyName("player");
            writer.Write(playerId);
        }
        protected void SerializeNumber(JsonWriter writer, int number)
        {
            writer.WritePropertyName("number");
            writer.Write(number);
        }
        /// <summary>
        /// Unlike the int overload, this writes nothing for a null number and writes a non-null one
        /// as a full nested node.
        /// </summary>
        protected void SerializeNumber(JsonWriter writer, IntVal number)
        {
            if (number != null)
            {
                writer.WritePropertyName("number");
                number.Serialize(writer);
            }
        }
        protected void SerializeVariate(JsonWriter writer, IntValVariable variate)
        {
            if (variate != null)
            {
                writer.WritePropertyName("variate");
                variate.Serialize(writer);
            }
        }
        protected void SerializeOperator(JsonWriter writer, OperatorType type)
        {
            this.SerializeInt(writer, "operator", (int)type);
        }

        protected void SerializeInt(JsonWriter writer, string key, int number)
        {
            writer.WritePropertyName(key);
            writer.Write(number);
        }

        public IntVal DeserializeVariate(JsonData jsonData)
        {
            return this.DeserializeVariate(jsonData, "number");
        }
        /// <summary>
        /// Same as the static DeserializeNumber, so the value may be a plain int or a nested node.
        /// </summary>
        public IntVal DeserializeVariate(JsonData jsonData, string key)
        {
            return Expression.DeserializeNumber(jsonData, key);
        }
        public static Role.Player DeserializePlayer(JsonData jsonData)
        {
            // Id 0 is the one looked up if MJson.Parse does not set the value.
            int playerId = 0;
            MJson.Parse(jsonData, "player", ref playerId);
            return PlayerMgr.Singleton.GetActorByActorId(playerId);
        }

        public static OperatorType DeserializeOperator(JsonData jsonData)
        {
            return (OperatorType)Expression.DeserializeInt(jsonData, "operator");
        }

        public static int DeserializeInt(JsonData jsonData, string key)
        {
            // Starts at 1, so 1 is the result whenever MJson.Parse leaves the value unset;
            // DeserializeOperator gets this default too.
            int number = 1;
            MJson.Parse(jsonData, key, ref number);
            return number;
        }

        public static Role.Npc DeserializeNpc(JsonData jsonData, string key)
        {
            int npdId = 0;
            MJson.Parse(jsonData, key, ref npdId);
            return NpcMgr.Singleton.GetActorByActorId(npdId);
        }

        public static IntVal DeserializeNumber(JsonData jsonData)
        {
            return Expression.DeserializeNumber(jsonData, "number");
        }
        public static IntVal DeserializeNumber(JsonData jsonData, string key)
        {
            // A bare int such as "number": 5 becomes a new IntVal(5); anything else is read as a
            // nested node, such as a named variable or an operation.
            if (MJson.ParseSubData(jsonData, key).IsInt)
            {
                int number = 0;
                MJson.Parse(jsonData, key, ref number);
                return new IntVal(number);
            }
            else
                return DeserializeObject<IntVal>(Expression.DeserializeSub(jsonData, key));
        }

        public static string DeserializeFuncName(JsonData jsonData)
        {
            string funcName = string.Empty;
            MJson.Parse(jsonData, "func_name", ref funcName);
            return funcName;
        }

        /// <summary>
        /// The result stays null when MJson.Parse does not fill the entry.
        /// </summary>
        public static CmdSerializeData DeserializeSub(JsonData jsonData, string key)
        {
            CmdSerializeData data = null;
            MJson.Parse<CmdSerializeData>(jsonData, key, ref data);
            return data;
        }

        public static List<CmdSerializeData> DeserializeSubs(JsonData jsonData)
        {
            return Expression.DeserializeSubs(jsonData, "subs");
        }

        public static List<CmdSerializeData> DeserializeSubs(JsonData jsonData, string key)
        {
            List<CmdSerializeData> datas = null;
            MJson.Parse<CmdSerializeData>(jsonData, key, ref datas);
            return datas;
        }

        /// <summary>
        /// 反序列化解析实例化
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static T DeserializeObject<T>(CmdSerializeData data) where T : Expression
        {
            // Returns null when there is no data, when the created object is not a T, or when it
            // does not implement ICodeSerialize.
            if (data == null)
                return null;
            T obj = CmdFactory.CreateExpression(data.fullName) as T;
            if (obj == null)
                return null;
            // The id is set before the params are read, so DeserializeParam can already see it.
            obj.id = data.id;
            ICodeSerialize codeSerialize = obj as ICodeSerialize;
            if (codeSerialize == null)
                return null;
            // The param field is parsed into JsonData before it is passed on.
            codeSerialize.DeserializeParam(JsonMapper.ToObject(data.param));
            return obj;
        }

        public static bool DeserializeLocked(JsonData jsonData)
        {
            bool lockde = false;
            MJson.Parse(jsonData, "locked", ref lockde);
            return lockde;
        }

        public void Prepare()
        {
            if (m_PrepareExecutor != null)
                m_PrepareExecutor.OnPrepare(this);
            OnPrepare();
        }

        /// <summary>
        /// 编译前的准备
        /// </summary>
        public virtual void Compile()
        { }

        /// <summary>
        /// 静态编译变量编译，将变量UNDIFINE_VALUE改为当前需要的值。
        /// </summary>
        /// <param name="variate"></param>
        public virtual void CompileVariate(IntValVariable variate)
        { }

        /// <summary>
        /// 被激活执行事件
        /// </summary>
        protected virtual void OnPrepare()
        { }

        /// <summary>
        /// 恢复到运行前状态
        /// </summary>
        public virtual void Restore()
        {
            // Only the error code is reset here; each subclass resets its own state.
            m_ErrorCode = ErrorCode.None;
        }
    }
}
