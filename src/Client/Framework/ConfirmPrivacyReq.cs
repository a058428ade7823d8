/*
 * Describes a POST with no parameters to the confirmPrivacy route on SchoolModule; it overrides
 * neither formatter and builds no form, so the base class alone decides the body.
 */
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class ConfirmPrivacyReq : NHSender
    {
        public new ConfirmPrivacyRsp receiver
        {
            get
            {
                return GetReceiver<ConfirmPrivacyRsp>();
            }
        }
        public ConfirmPrivacyReq()
        {
            mApi = "/user/confirmPrivacy";
            mUrlType = ServerModule.SchoolModule;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
			mReceiver = new ConfirmPrivacyRsp();
		}


	}
}
