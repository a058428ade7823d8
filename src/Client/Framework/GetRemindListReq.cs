/*
 * Defines a parameterless POST to /advertPut/getRemindList on pyThonWeb; it builds no form,
 * overrides no formatter, and reads its reply as a GetRemindListRsp.
 */
using LitJson;
using BestHTTP;
using BestHTTP.Forms;

namespace Client.Framework
{
    // 下节课提醒
    public class GetRemindListReq : NHSender
    {
        public GetRemindListRsp receiver
        {
            get
            {
                return GetReceiver<GetRemindListRsp>();
            }
        }

        public GetRemindListReq()
        {
            mApi = "/advertPut/getRemindList";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mReceiver = new GetRemindListRsp();
        }
    }
}
