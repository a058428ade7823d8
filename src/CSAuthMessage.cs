/*
 * Defines the client authentication message as a protobuf-net contract with six optional fields,
 * numbered 1 to 6: origin, token, app, platform, version and deviceId. The ProtoMember numbers,
 * not the property names, set the wire layout. Each property is a plain wrapper over its backing
 * field, so an unset int or uint reads as zero and an unset string reads as null.
 * GetExtensionObject gives protobuf-net a place to keep fields this class does not declare.
 */
using System;
using  ProtoBuf;
using ProtoBufSocket;

/// <summary>
/// Cs客户端鉴权
/// </summary>
[global::ProtoBuf.ProtoContract(Name=@"CSAuthMessage")]
[System.Serializable]
public class CSAuthMessage : global::ProtoBuf.IExtensible
{
	private int _origin;
	/// <summary>
	/// Tag numbers must stay fixed once peers use them, because renumbering makes old and new
	/// payloads decode into the wrong fields.
	/// </summary>
	[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"origin", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public int origin
	{
		get { return _origin; }
		set { _origin = value; }
	}
	private string _token;
	[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"token", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public string token
	{
		get { return _token; }
		set { _token = value; }
	}
	private int _app;
	[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"app", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public int app
	{
		get { return _app; }
		set { _app = value; }
	}
	private int _platform;
	[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"platform", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public int platform
	{
		get { return _platform; }
		set { _platform = value; }
	}
	/// <summary>
	/// version is unsigned, unlike the other numeric fields, so negative values cannot be carried
	/// here.
	/// </summary>
	private uint _version;
	[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"version", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public uint version
	{
		get { return _version; }
		set { _version = value; }
	}
	private string _deviceId;
	[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"deviceId", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public string deviceId
	{
		get { return _deviceId; }
		set { _deviceId = value; }
	}
	/// <summary>
	/// This stays null until protobuf-net asks for it with createIfMissing set to true.
	/// </summary>
	private global::ProtoBuf.IExtension extensionObject;
	public IExtension GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}
