/*
 * Defines a parameterless POST to /featurette/getConf on pyThonWeb whose reply goes into a
 * GetConfRsp; it builds no form and sends no fields of its own.
 */
using LitJson;
using BestHTTP;
using BestHTTP.Forms;

namespace Client.Framework
{
    // 获得最新线上配置
    public class GetConfReq : NHSender
    {
        public GetConfRsp receiver
        {
            get
            {
                return GetReceiver<GetConfRsp>();
            }
        }

        public GetConfReq()
        {
            mApi = "/featurette/getConf";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mReceiver = new GetConfRsp();
        }

    
    }
}
