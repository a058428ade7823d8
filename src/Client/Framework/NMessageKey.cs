/*
 * Holds the JSON field names shared by the request and reply code: code, msg, data and token.
 */
namespace Client.Framework
{
    public class NMessageKey : NMessage
    {
        public const string kCodeKey = "code";
        public const string kMsgKey = "msg";
        public const string kDataKey = "data";
        public const string kTokenKey = "token";
    }
}
