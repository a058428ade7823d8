/*
 * Defines a server push message as a protobuf-net contract whose whole body is one JSON string in
 * field 1. ToString formats it for logging.
 */
using System.Text;
 using  ProtoBuf;
using ProtoBufSocket;
/// <summary>
/// Sc 服务器推送
/// </summary>
[ProtoContract(Name=@"SCPushMessage")]
[System.Serializable]
public class SCPushMessage : global::ProtoBuf.IExtensible
{
	private string _jsonStr;
	[ProtoMember(1, IsRequired = false, Name=@"jsonStr", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public string jsonStr
	{
		get { return _jsonStr; }
		set { _jsonStr = value; }
	}
	private global::ProtoBuf.IExtension extensionObject;
	public IExtension GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

	public override string ToString()
	{
		// StringBuilder appends nothing for a null string, so a null jsonStr gives
		// "SCPushMessage:\njsonStr:".
		StringBuilder toString = new StringBuilder().Append("SCPushMessage:")
			.Append("\n")
			.Append("jsonStr:")
			.Append(jsonStr);
		return toString.ToString();
	}
}
