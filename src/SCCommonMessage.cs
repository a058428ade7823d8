/*
 * Defines a general server reply as a protobuf-net contract with three optional fields: an
 * unsigned code, a msg string and a data string. The class holds the values and does not interpret
 * them. ToString formats the three fields for logs.
 */
using System.Text;
using  ProtoBuf;
using ProtoBufSocket;
/// <summary>
/// Scc 通用返回
/// </summary>
[ProtoContract(Name=@"SCCommonMessage")]
[System.Serializable]
public class SCCommonMessage : global::ProtoBuf.IExtensible
{
	private uint _code;
	[ProtoMember(1, IsRequired = false, Name=@"code", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public uint code
	{
		get { return _code; }
		set { _code = value; }
	}
	private string _msg;
	[ProtoMember(2, IsRequired = false, Name=@"msg", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public string msg
	{
		get { return _msg; }
		set { _msg = value; }
	}
	private string _data;
	[ProtoMember(3, IsRequired = false, Name=@"data", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public string data
	{
		get { return _data; }
		set { _data = value; }
	}
	private global::ProtoBuf.IExtension extensionObject;
	public IExtension GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

	public override string ToString()
	{
		// A null or empty msg or data becomes empty text. For example, code 7, msg "ok" and data
		// "x" produce "code:7\nmsg:ok\ndatax".
		StringBuilder toString = new StringBuilder().Append("code:")
			.Append(code.ToString())
			.Append("\n")
			.Append("msg:")
			.Append(string.IsNullOrEmpty(msg)? "":msg)
			.Append("\n")
			.Append("data")
			.Append(string.IsNullOrEmpty(data)? "":data);
		return toString.ToString();
	}
}
