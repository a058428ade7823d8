/*
 * Pairs a message id with an optional protobuf body so that a TCP packet can be passed around as
 * one object.
 */
using System.Text;
using ProtoBuf;
using ProtoBufSocket;

/// <summary>
/// TCP 数据包信息
/// </summary>
public class TcpMessage
{
    /// <summary>
    /// Each id is an explicit integer, so renumbering a member changes which id a packet carries.
    /// </summary>
    public enum MessageId
    {
        AUTH = 1,
        COMMAND = 2,
        HEART_BEAT = 3,
        PUSH = 4,
        SCCOMMONMESSAGE = 5,
    }
    public MessageId messageId;

    public IExtensible message;
    public TcpMessage(MessageId messageId, IExtensible message = null)
    {
        this.messageId = messageId;
        this.message = message;
    }

    /// <summary>
    /// A null body prints as empty text after the "message:" line.
    /// </summary>
    public override string ToString()
    {
        return new StringBuilder()
                    .Append("messageId:")
                    .Append(messageId.ToString())
                    .Append("\n")
                    .Append("message:\n")
                    .Append(message == null ? "" : message.ToString()).ToString();
    }
}
