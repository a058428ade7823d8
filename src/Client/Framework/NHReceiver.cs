/*
 * Base reply type for server JSON. Parse reads the code and msg fields into public members and
 * keeps the parsed tree in mJsonData for subclasses.
 */
using LitJson;

namespace Client.Framework
{
    public class NHReceiver : NMessageKey
    {
        /// <summary>
        /// code starts at 99999, so success stays true until Parse or an error path changes it.
        /// OnError in NHSender sets it to -1.
        /// </summary>
        public bool success { get { return code == 99999; } }//完全请求成功

        public int code = 99999;//业务返回结果
        public string msg = "";//业务返回信息
        public int state = 0;//HttpRequest 返回

        protected JsonData mJsonData;

        public NHReceiver()
        {

        }

        public override void Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            mJsonData = JsonMapper.ToObject(text);
            MJson.Parse(mJsonData, kCodeKey, ref code);
            MJson.Parse(mJsonData, kMsgKey, ref msg);
        }
    }
}
