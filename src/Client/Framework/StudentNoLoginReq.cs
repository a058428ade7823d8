/*
 * Posts a student number and a password to the studentNoLogin route on the warmUp server. The
 * constructor stores both strings and creates the form and response objects. FormatToForm appends
 * them unchanged as fields, and FormatToJson writes them as quoted JSON strings in the order
 * studentNo, then password.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class StudentNoLoginReq : NHSender
    {
        /// <summary>
        /// Kept as a string rather than an int, so a value such as "0123" keeps its leading zero in
        /// both encodings.
        /// </summary>
        public string mStudentNo { get; private set; }
        public string mPassword { get; private set; }
        public new StudentNoLoginRsp receiver
        {
            get
            {
                return GetReceiver<StudentNoLoginRsp>();
            }
        }
        public StudentNoLoginReq(string studentNo, string password)
        {
            mApi = "/user/studentNoLogin";
            mUrlType = ServerModule.warmUp;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mStudentNo = studentNo;
            mPassword = password;
			mReceiver = new StudentNoLoginRsp();
			mForm = new HTTPUrlEncodedForm();
		}

		public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("studentNo" ,  mStudentNo );
            mForm.AddField("password" ,  mPassword );
            return base.FormatToForm();
        }

		public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            var jw = new LitJson.JsonWriter(sb);
            jw.WriteObjectStart();
            jw.WritePropertyName("studentNo");
            jw.Write(mStudentNo);
            jw.WritePropertyName("password");
            jw.Write(mPassword);
            jw.WriteObjectEnd();
            // With studentNo "s1" and password "p", the stored text is
            // {"studentNo":"s1","password":"p"}.
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
