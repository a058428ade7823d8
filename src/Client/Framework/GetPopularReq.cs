/*
 * Posts to the getPopWork route on pyThonWeb with a count and an isRandom value held as an int.
 * The constructor fixes both values. FormatToForm turns them into text fields and FormatToJson
 * into JSON numbers, and each then hands off to the base implementation.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class GetPopularReq : NHSender
    {
        public int mNum { get; private set; }
        public int mIsRandom { get; private set; }
        public new GetPopularRsp receiver
        {
            get
            {
                return GetReceiver<GetPopularRsp>();
            }
        }
        public GetPopularReq(int num, int isRandom)
        {
            mApi = "/display/getPopWork";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mNum = num;
            mIsRandom = isRandom;
			mReceiver = new GetPopularRsp();
			mForm = new HTTPUrlEncodedForm();
		}

		public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("num" , mNum .ToString ());
            // isRandom is an int, so the form gets its decimal text, for example "1", not a word
            // such as true.
            mForm.AddField("isRandom" , mIsRandom .ToString ());
            return base.FormatToForm();
        }

		public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            var jw = new LitJson.JsonWriter(sb);
            jw.WriteObjectStart();
            jw.WritePropertyName("num");
            jw.Write(mNum);
            jw.WritePropertyName("isRandom");
            jw.Write(mIsRandom);
            jw.WriteObjectEnd();
            // A num of 10 and an isRandom of 1 are stored as {"num":10,"isRandom":1}.
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
