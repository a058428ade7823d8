/*
 * A POST with no parameters to the getFreeCreateUrl route on SchoolModule. It overrides neither
 * formatter and builds no form, so the base class alone decides what goes in the body; the reply
 * is read as GetFreeCreateUrlRsp.
 */
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class GetFreeCreateUrlReq : NHSender
    {
        public new GetFreeCreateUrlRsp receiver
        {
            get
            {
                return GetReceiver<GetFreeCreateUrlRsp>();
            }
        }
        public GetFreeCreateUrlReq()
        {
            mApi = "/coding/getFreeCreateUrl";
            mUrlType = ServerModule.SchoolModule;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
			mReceiver = new GetFreeCreateUrlRsp();
		}


	}
}
