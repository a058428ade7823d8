/*
 * A POST with no parameters to the getUserInfo route on SchoolModule; no formatter is overridden
 * and no form is created, so the body is the base class's alone.
 */
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class GetUserInfoReq : NHSender
    {
        public new GetUserInfoRsp receiver
        {
            get
            {
                return GetReceiver<GetUserInfoRsp>();
            }
        }
        public GetUserInfoReq()
        {
            mApi = "/coding/getUserInfo";
            mUrlType = ServerModule.SchoolModule;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
			mReceiver = new GetUserInfoRsp();
		}


	}
}
