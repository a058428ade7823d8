/*
 * A POST with no parameters to the getConfig route on SchoolModule; with no formatter overrides
 * and no form of its own, the body is left entirely to the base class.
 */
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class GetConfigReq : NHSender
    {
        public new GetConfigRsp receiver
        {
            get
            {
                return GetReceiver<GetConfigRsp>();
            }
        }
        public GetConfigReq()
        {
            mApi = "/coding/getConfig";
            mUrlType = ServerModule.SchoolModule;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
			mReceiver = new GetConfigRsp();
		}


	}
}
