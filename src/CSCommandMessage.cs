/*
 * Defines a client command message as a protobuf-net contract. It holds a command string in field
 * 1 and a repeated list of Param key/value pairs in field 2. Param is its own small contract with
 * two optional strings, so a command's arguments travel as ordered string pairs. Neither type
 * checks or interprets the key or val it carries. Both types implement IExtensible, so
 * protobuf-net can keep fields they do not declare.
 */
using System;
using  ProtoBuf;
using ProtoBufSocket;

#region Messages

/// <summary>
/// Cs客户端命令
/// </summary>
[global::ProtoBuf.ProtoContract(Name=@"CSCommandMessage")]
[System.Serializable]
public class CSCommandMessage : global::ProtoBuf.IExtensible
{
	private string _cmd;
	[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"cmd", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public string cmd
	{
		get { return _cmd; }
		set { _cmd = value; }
	}
	/// <summary>
	/// The list is created once and is readonly, so param is never null. Callers and the
	/// deserializer add items to it rather than replacing it.
	/// </summary>
	private readonly global::System.Collections.Generic.List<Param> _param = new global::System.Collections.Generic.List<Param>();
	/// <summary>
	/// There is no IsRequired flag, because a repeated field has no single value. Each Param is
	/// written as one more occurrence of field 2, in list order.
	/// </summary>
	[global::ProtoBuf.ProtoMember(2, Name=@"param", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public global::System.Collections.Generic.List<Param> param
	{
		get { return _param; }
	}
	private global::ProtoBuf.IExtension extensionObject;
	public IExtension GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}

/// <summary>
/// 键值对
/// </summary>
[global::ProtoBuf.ProtoContract(Name=@"Param")]
[System.Serializable]
public class Param : global::ProtoBuf.IExtensible
{
	/// <summary>
	/// Duplicate keys are not rejected. Every pair added to the list is sent as it is.
	/// </summary>
	private string _key;
	[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"key", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public string key
	{
		get { return _key; }
		set { _key = value; }
	}
	private string _val;
	[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"val", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public string val
	{
		get { return _val; }
		set { _val = value; }
	}
	private global::ProtoBuf.IExtension extensionObject;
	public IExtension GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}

#endregion
