/*
 * A POST with no parameters to the getPrivacy route on SchoolModule, whose reply is typed
 * GetPrivacyGRsp; no formatter is overridden and no form is built here, so the body comes from the
 * base class alone.
 */
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class GetPrivacyReq : NHSender
    {
        public new GetPrivacyGRsp receiver
        {
            get
            {
                return GetReceiver<GetPrivacyGRsp>();
            }
        }
        public GetPrivacyReq()
        {
            mApi = "/user/getPrivacy";
            mUrlType = ServerModule.SchoolModule;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
			mReceiver = new GetPrivacyGRsp();
		}


	}
}
