using System.IO;
using ProtoBuf;

namespace ProtoBufSocket
{
    /// <summary>
    /// protobuf序列化
    /// Turns a socket message body into its protobuf bytes and back. A message with no body (the
    /// heart beat) is empty.
    /// </summary>
    public static class ProtobufSerilizer
    {
        public static byte[] Serialize(object msg)
        {
            if (msg == null)
            {
                return new byte[0];
            }
            using (MemoryStream stream = new MemoryStream())
            {
                Serializer.NonGeneric.Serialize(stream, msg);
                return stream.ToArray();
            }
        }

        public static T DeSerialize<T>(byte[] bytes)
        {
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                return Serializer.Deserialize<T>(stream);
            }
        }
    }
}
