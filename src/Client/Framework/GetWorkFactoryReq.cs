/*
 * A POST with no parameters to the getWorkFactory route on SchoolModule, replying as
 * GetWorkFactoryRsp; it overrides neither formatter and builds no form, so the base class alone
 * shapes the body.
 */
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class GetWorkFactoryReq : NHSender
    {
        public new GetWorkFactoryRsp receiver
        {
            get
            {
                return GetReceiver<GetWorkFactoryRsp>();
            }
        }
        public GetWorkFactoryReq()
        {
            mApi = "/coding/getWorkFactory";
            mUrlType = ServerModule.SchoolModule;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
			mReceiver = new GetWorkFactoryRsp();
		}


	}
}
