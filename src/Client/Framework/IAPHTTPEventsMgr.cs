/*
 * Order requests for /order/addOrder and /refundOrder, each a POST whose url-encoded form is built
 * from constructor arguments. Neither class defines a typed receiver, so each response stays in a
 * plain NHReceiver. Each class uses the same field names and order in FormatToForm and
 * FormatToJson. Integer ids appear as decimal text in the form and as numbers in the JSON.
 */
using BestHTTP.Forms;
using LitJson;
using System.Text;
using UnityEngine;

namespace Client.Framework
{
    /// <summary>
    /// 获取订单
    /// </summary>
    public class AddOrderReq : NHSender
    {
        /// <summary>
        /// The field names keep the snake_case spelling user_id, product_ids and bill_id.
        /// RefundOrderReq sends its similar ids in camelCase.
        /// </summary>
        public int mUser_id { get; private set; }
        /// <summary>
        /// A single string passed through untouched; the class adds no separator or parsing for
        /// several ids.
        /// </summary>
        public string mProduct_ids { get; private set; }
        public int mBill_id { get; private set; }

        public AddOrderReq(int user_id, string product_ids, int bill_id)
        {
            mApi = "/order/addOrder";
            mUrlType = 0;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;
            mUser_id = user_id;
            mProduct_ids = product_ids;
            mBill_id = bill_id;
            mReceiver = new NHReceiver();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("user_id", mUser_id.ToString());
            mForm.AddField("product_ids", mProduct_ids);
            mForm.AddField("bill_id", mBill_id.ToString());
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            // For user_id 5, product_ids "a1" and bill_id 9, the body is
            // {"user_id":5,"product_ids":"a1","bill_id":9}.
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("user_id");
            writer.Write(mUser_id);
            writer.WritePropertyName("product_ids");
            writer.Write(mProduct_ids);
            writer.WritePropertyName("bill_id");
            writer.Write(mBill_id);
            writer.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }

    /// <summary>
    /// 退款
    /// </summary>
    public class RefundOrderReq : NHSender
    {
        public int mStudentId { get; private set; }
        public int mUserId { get; private set; }
        public int mProductId { get; private set; }
        public int mBillId { get; private set; }

        public RefundOrderReq(int studentId, int userId, int productId, int billId)
        {
            // The path is /refundOrder, without the /order prefix that AddOrderReq uses.
            mApi = "/refundOrder";
            mUrlType = 0;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;
            mStudentId = studentId;
            mUserId = userId;
            mProductId = productId;
            mBillId = billId;
            mReceiver = new NHReceiver();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            // Each of the four ids is an int converted with ToString before it is added.
            mForm.AddField("studentId", mStudentId.ToString());
            mForm.AddField("userId", mUserId.ToString());
            mForm.AddField("productId", mProductId.ToString());
            mForm.AddField("billId", mBillId.ToString());
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("studentId");
            writer.Write(mStudentId);
            writer.WritePropertyName("userId");
            writer.Write(mUserId);
            writer.WritePropertyName("productId");
            writer.Write(mProductId);
            writer.WritePropertyName("billId");
            writer.Write(mBillId);
            writer.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
