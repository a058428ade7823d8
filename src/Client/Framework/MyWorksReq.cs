/*
 * Posts one works id to the myWorks route under /works on SchoolModule. The constructor stores the
 * id and creates the form. FormatToForm sends it as text and FormatToJson as a JSON number, both
 * under the key worksId, which has an s, unlike the workId key used by GetWorkInfoReq.
 */
using BestHTTP.Forms;
using LitJson;
using System.Text;
using UnityEngine;

namespace Client.Framework
{
    public class MyWorksReq : NHSender
    {
        public int mWorksId { get; private set; }
        public new MyWorksRsp receiver
        {
            get
            {
                return GetReceiver<MyWorksRsp>();
            }
        }
        public MyWorksReq(int worksId)
        {
            mApi = "/works/myWorks";
            mUrlType = ServerModule.SchoolModule;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mWorksId = worksId;
			mReceiver = new MyWorksRsp();
			mForm = new HTTPUrlEncodedForm();
		}

		public override HTTPFormBase FormatToForm()
        {
            // A worksId of 7 is sent as worksId=7; the JSON written below is {"worksId":7}.
            mForm .AddField("worksId" , mWorksId .ToString ());
            return base.FormatToForm();

        }

        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            var jw = new LitJson.JsonWriter(sb);
            jw.WriteObjectStart();
            jw.WritePropertyName("worksId");
            jw.Write(mWorksId);
            jw.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
