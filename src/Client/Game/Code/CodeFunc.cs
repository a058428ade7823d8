/*
 * Named function body: a code block whose count leaves out the function itself. The name is
 * written under the func_name key after the subs and read back before them, and it defaults to an
 * empty string.
 */
using LitJson;

namespace Client.Game.Code
{
    public class CodeFunc : CodeBlock
    {
        private string m_FuncName;

        /// <summary>
        /// 方法里的代码不包含自身
        /// </summary>
        public override int count
        {
            get
            {
                // If CodeBlock.count gives 3 for two one-count subs plus the block itself, this
                // returns 2.
                return base.count - 1;
            }
        }

        public string funcName { get => this.m_FuncName; set => this.m_FuncName = value; }

        public CodeFunc() { this.m_FuncName = string.Empty; }

        public CodeFunc(string fName) { this.m_FuncName = fName; }

        public override void OnSerializeParam(JsonWriter writer)
        {
            base.OnSerializeParam(writer);

            writer.WritePropertyName(Client.Game.Code.CodeSerialize.FUNC_NAME_KEY);
            writer.Write(this.funcName);
        }

        public override void DeserializeParam(JsonData jsonData)
        {
            this.funcName = Expression.DeserializeFuncName(jsonData);
            base.DeserializeParam(jsonData);
        }
    }
}
