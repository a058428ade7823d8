/*
 * Keeps one TCP connection that exchanges framed protobuf messages: a 4-byte header constant, a
 * 4-byte message id, a 4-byte body length, then the body. Connect resolves the host and waits for
 * the asynchronous connect. On success it starts a send thread, a receive thread and a heartbeat
 * timer. SendMessage stages frames in mTempSendList, which the send thread moves into mSendList
 * and writes in order. The receive thread parses frames into mAllPackages, and Update drains them
 * into the dispatcher. Faults on either thread queue Reconnect on the main thread through Loom.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using ProtoBuf;
using ProtoBufSocket;
using UnityEngine;
using LitJson;
/// <summary>
/// Tcp 客户端.
/// </summary>
public class SocketClient
{
	//Socket对象,用于保存和服务端连接的socket对象：
	private Socket mSocket;
	//创建线程对象：
	private Thread mSendThread;
	private Thread mReciveThread;
	private const int cPackageMaxLength = 1024;
	private string mUrl = string.Empty;
	private int mPort = -1;

	/// <summary>
	/// Consecutive failed reconnect attempts; reset to zero only when a reconnect succeeds.
	/// </summary>
	private int mReconnectTime = 0;

	/// <summary>
	/// ulong.MaxValue marks that no heartbeat timer is registered.
	/// </summary>
	private ulong mHeartTimerID = ulong.MaxValue;
	private Action ConnectSuccessAction ;
	private Action ConnectFailedAction ;
	private Action<TcpMessage> disPatcherAction;
	/// <summary>
	/// -1 means the connect result is pending or the socket is closed, 1 means connected and 0
	/// means the connect failed.
	/// </summary>
	private int mConnected = -1;
	private Queue<TcpMessage> mAllPackages = new Queue<TcpMessage>();
	private List<byte[]> mSendList = new List<byte[]>();
	private List<byte[]> mTempSendList = new List<byte[]>();

	public static SocketClient Singleton
	{
		get
		{
			return SingleManager.Singleton.GetSocketClient();
		}
	}


	public bool Connect(string url, int port, Action successAction, Action failedAction,Action<TcpMessage> disPatcherAction)
	{
		mUrl = url;
		mPort = port;
		ConnectSuccessAction = successAction;
		ConnectFailedAction = failedAction;
		this.disPatcherAction = disPatcherAction;

		// Reconnect calls this method too, so frames that were still queued or unsent at that
		// point are dropped.
		mAllPackages.Clear();
		mSendList.Clear();
		mTempSendList.Clear();

		mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		return SocketConnection(url, port);
	}

	public void SendMessage(TcpMessage c2s)
	{
		byte[] package = BuildPackage(c2s);
		if (!mTempSendList.Contains(package))
		{
			lock (mTempSendList)
			{
				mTempSendList.Add(package);
			}
		}
	}

	/// <summary>
	/// Does nothing unless connected. The dispatcher runs while mAllPackages is locked, so the
	/// receive thread waits on its enqueue until dispatching ends.
	/// </summary>
	public void Update()
	{
		if (mConnected != 1)
		{
			return;
		}               
		TcpMessage message = null;
		lock (mAllPackages)
		{
			while(mAllPackages.Count > 0)
			{//防止堆积
				message = mAllPackages.Dequeue();
				if (message != null)
				{
					if(disPatcherAction != null)
						disPatcherAction(message);
					else
					{
						LogUtils.LogError("Dispatcher tcp msg error!");
					}
				}
			}
		}
	}

	private IPAddress GetHost(string url)
	{
		// Without an http or https prefix the string must be an IP literal; a bare host name
		// yields null.
		if (!url.StartsWith("http://") && !url.StartsWith("https://"))
		{
			IPAddress ip;
			if(IPAddress.TryParse(url, out ip))
			{
				return ip;
			}
			else
			{
				return null;
			}
		}
		
		try
		{
			url = url.Replace("http://", "").Replace("https://", "");
			var answer = Dns.GetHostEntry(url);
			if(answer == null)
			{
				return null;
			}
			else
			{
				// Returns the first IPv4 address, matching the InterNetwork socket, or null if the
				// host has none.
				return Array.Find(answer.AddressList, a => a.AddressFamily == AddressFamily.InterNetwork);//IP列表
			}
		}
		catch(Exception e)
		{
			LogUtils.LogException(e);
		}
		return null;
	}

	private bool SocketConnection(string url, int port)
	{
		try
		{
            var ip = GetHost(url);
			if(ip == null)
			{
				return false;
			}
			var ipEndPoint = new IPEndPoint(ip, port);
			// The wait handle signals when the callback has finished, but the loop below still
			// polls mConnected until it leaves -1. Past 5000 ms the socket is closed and failure
			// is reported.
			if(mSocket.BeginConnect(ipEndPoint, ConnectCallBack, mSocket).AsyncWaitHandle.WaitOne(5000, false))
			{
                while (mConnected == -1)
                {//等待异步连接返回
                    Thread.Sleep(100);
                }
                if (mConnected == 1)
                {
                    mSendThread = new Thread(SendThread);
                    mSendThread.Start();
                    mReciveThread = new Thread(ReceiveThread);
                    mReciveThread.Start();
                    // Registers a heartbeat with the value 60. It goes through SendMessage, so it
                    // uses the same queue as other outgoing frames.
                    mHeartTimerID = TimerManager.RegisterPermanent(60, () =>
                    {
                        SendMessage(new TcpMessage(TcpMessage.MessageId.HEART_BEAT));//心跳协议
                    });
                    Loom.QueueOnMainThread(() =>
                    {
                        if (ConnectSuccessAction != null)
                        {
							ConnectSuccessAction();
                        }
                    });
                    return true;
                }
                else
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        if (ConnectFailedAction != null)
                        {
                            ConnectFailedAction();
                        }
                    });
                    return false;
                }
			}
			else
			{
				Close();
				Loom.QueueOnMainThread(() =>
				{
					if (ConnectFailedAction != null)
					{
						ConnectFailedAction();
					}
				});
				return false;
			}
		}
		catch (Exception e)
		{
			LogUtils.LogException(e);
			Close();
			// On an exception the failure callback is not queued; only false is returned.
			return false;
		}
	}

	/// <summary>
	/// 异步连接回调.
	/// </summary>
	/// <param name="asyncresult">Asyncresult.</param>
	private void ConnectCallBack(IAsyncResult asyncresult)
	{
		try
		{
			// Resets to pending first, so a failed EndConnect leaves 0 and a successful one leaves
			// 1, which ends the wait loop in SocketConnection.
			mConnected = -1;
			if (asyncresult.AsyncState is Socket)
			{
				//结束挂起的异步连接请求,完成连接比
				((Socket)asyncresult.AsyncState).EndConnect(asyncresult);
                mConnected = 1;
			}
		}
		catch (Exception e)
		{
			mConnected = 0;
			LogUtils.LogException(e);
		}
	}

	/// <summary>
	/// 发送数据线程回调
	/// </summary>
	private void SendThread()
	{
		while (true)
		{

			if (mSendList.Count > 0)
			{
				//连接异常（调用Connected属性进行检测断开）
				if (mSocket != null && !mSocket.Connected)
				{
					// When the probe also fails, reconnecting is handed to the main thread and
					// this thread exits.
					if (!IsConnected())
					{
						Loom.QueueOnMainThread(Reconnect);
						return;
					}	
				}
                Send(mSendList[0]);
            }
			else
			{
				if (mTempSendList.Count > 0)
				{
					// Staged frames are moved under the lock that SendMessage uses, so no frame is
					// lost between AddRange and Clear.
					lock (mTempSendList)
					{
						mSendList.AddRange(mTempSendList);
						mTempSendList.Clear();
					}
				}
				else
				{
					Thread.Sleep(50);
				}
			}
		}
	}

	private void Send(byte[] bytes)
	{
		bool resent = false;
		try
		{					
			mSocket.Send(bytes);
		}
		catch (SocketException e)
		{
			//重发,是否需要等待一段时间
			if(e.NativeErrorCode.Equals(10035))
			{
                // On native error code 10035 the same frame is sent again. The nested call removes
                // the head entry, so resent stops this call's finally from removing a second one.
                resent = true;
                Send(bytes);
			}
			else
			{
				// Any other socket error reports a network error, and the frame is still removed,
				// so it is never sent.
				Loom.QueueOnMainThread(CallClientNetError);
			}
		}
		finally
		{
			//从列表中移除一个发送包
			if (!resent)
			{
				mSendList.RemoveAt(0);
			}
		}
	}

	/// <summary>
	/// 接收数据线程回调
	/// </summary>
	private void ReceiveThread()
	{
		try
		{
			while (true)
			{
	            if (mSocket != null && !mSocket.Connected)
	            {
	                if (!IsConnected())
	                {
	                    Loom.QueueOnMainThread(Reconnect);
	                    return;
	                }
	            }
				TcpMessage message = null;
				// The first word of every frame must equal the header constant, or the stream is
				// treated as out of step and the connection is rebuilt.
				if (IPAddress.NetworkToHostOrder(BitConverter.ToInt32(GetBytesReceive(4), 0)) != 612517207)//包头
				{
					Loom.QueueOnMainThread(Reconnect);
					return;
				}
				int messageId = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(GetBytesReceive(4), 0));
				int length = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(GetBytesReceive(4), 0));
				if (length < 0)
				{
					LogUtils.LogError("Process Tcp Msg Error! Invalid body length " + length);
					Loom.QueueOnMainThread(Reconnect);
					return;
				}
				switch((TcpMessage.MessageId)messageId)
				{
				case TcpMessage.MessageId.PUSH:
					message = new TcpMessage((TcpMessage.MessageId)messageId,ProtobufSerilizer.DeSerialize<SCPushMessage>(GetBytesReceive(length)));
					break;
				case TcpMessage.MessageId.SCCOMMONMESSAGE:
					message = new TcpMessage((TcpMessage.MessageId)messageId, ProtobufSerilizer.DeSerialize<SCCommonMessage>(GetBytesReceive(length)));
					break;
				default:
					LogUtils.LogError("Process Tcp Msg Error! Msg id is " + messageId);
					// For unknown ids the body is still read and discarded, so the next read
					// starts at the next frame's header.
					GetBytesReceive(length);
					break;
				}
				if (message != null)
				{
					lock (mAllPackages)
					{
						mAllPackages.Enqueue(message);
					}
				}
			}
		}
		catch (SocketException e)
		{
			// The server closed or reset the connection: reconnect, as for the faults found above.
			LogUtils.LogException(e);
			Loom.QueueOnMainThread(Reconnect);
		}
	}

	private byte[] GetBytesReceive(int length)
	{
		byte[] m_bytes = new byte[length];
		while (length > 0)
		{
			// Reads in chunks of at most 1024 bytes. For a length of 2500, the requests are 1024,
			// 1024 and 452, and Receive may return fewer bytes each time.
			int singleArrayLength = length < cPackageMaxLength ? length : cPackageMaxLength;
			var singleBuffer = new byte[singleArrayLength];
			int receiveLen = 0;
			if (length >= singleBuffer.Length)
			{
				receiveLen = mSocket.Receive(singleBuffer, singleBuffer.Length, 0);
			}
			else
			{
				receiveLen = mSocket.Receive(singleBuffer, length, 0);
			}
			if (receiveLen <= 0)
			{
				throw new SocketException((int)SocketError.ConnectionReset);
			}
			// m_bytes.Length - length is the number of bytes already received, so each chunk is
			// written right after the last one.
			Array.Copy(singleBuffer, 0, m_bytes, m_bytes.Length - length, receiveLen);
			length -= receiveLen;
		}
		return m_bytes;
	}

	private byte[] BuildPackage(TcpMessage c2s)
	{
		var body = ProtobufSerilizer.Serialize(c2s.message);//接收的body信息
		// A 10-byte body gives a 22-byte frame.
		var newBuffer = ByteBuffer.Allocate(body.Length + 4 + 4 + 4); //head(4) + message id(4) + body length(4) + body(message.length)
		newBuffer.WriteInt(612517207);
		newBuffer.WriteInt((int)c2s.messageId);
		newBuffer.WriteInt(body.Length);
		newBuffer.WriteBytes(body);
		return newBuffer.GetBytes();
	}

	/// <summary>
	///	连接状态
	/// </summary>
	/// <returns>是否已连接</returns>
	public bool IsConnected()
	{
		// Probes with a non-blocking send of size 0. The finally block restores the socket's
		// original blocking mode.
		bool connected = true;
		bool blockingState = mSocket.Blocking;
		try
		{
			var temBuffer = ByteBuffer.Allocate(12);
			temBuffer.WriteInt(612517207);
			temBuffer.WriteInt((int)TcpMessage.MessageId.HEART_BEAT);
			temBuffer.WriteInt(4);
			mSocket.Blocking = false;
			connected = mSocket.Send(temBuffer.GetBytes(), 0, 0) != 0;
		}
		catch (SocketException e)
		{
			//非异步socket，表示端口无法立即完成操作
			connected = e.NativeErrorCode.Equals(10035);
		}
		finally
		{
			mSocket.Blocking = blockingState;
		}
		return connected;
	}

	/// <summary>
	/// 断线重连.
	/// </summary>
	private void Reconnect()
	{
		// Close stops the old threads and timer before Connect builds a new socket. After three
		// failed attempts in a row, retries stop and a network error is reported.
		Close();

		mReconnectTime++;
		if (!Connect(mUrl, mPort, ConnectSuccessAction, ConnectFailedAction, disPatcherAction))
		{
			if (mReconnectTime < 3)
			{
				LeanTween.delayedCall(5f, Reconnect);
			}
			else
			{
				Close();
				Loom.QueueOnMainThread(()=>
				{
					CallClientNetError();
				});
			}
		}
		else
		{
			mReconnectTime = 0;
		}
	}



    public void Destroy()
	{
		Close();
		mSendList.Clear();
		mTempSendList.Clear();
		mAllPackages.Clear();
	}

	public void Close()
	{				
		if(mHeartTimerID != ulong.MaxValue)
		{			
			TimerManager.UnRegister(mHeartTimerID);
			mHeartTimerID = ulong.MaxValue;
		}
		if (mSendThread != null)
		{
			mSendThread.Abort();
			// Each thread gets up to 1000 ms to end after Abort.
			mSendThread.Join(1000);
			mSendThread = null;
		}			
		if (mReciveThread != null)
		{
			mReciveThread.Abort();
			mReciveThread.Join(1000);
			mReciveThread = null;
		}
		if (mSocket != null)
		{
			if (mSocket.Connected)
			{
				mSocket.Shutdown(SocketShutdown.Both);
			}
			mSocket.Close();
			mSocket = null;
			// mConnected is only reset when a socket existed, which lets Update stop dispatching
			// after a close.
			mConnected = -1;
		}
	}

	#region 接口回调
	/// <summary>
	/// 调用c#断线重连的方法
	/// </summary>
	private void CallClientNetError()
	{
		// Reports the error to the client as JSON, with funName "NetError" and the current method
		// name from MethodManager.
		JsonData json = new JsonData ();
		json ["funName"] = "NetError";
		json ["methodName"] = MethodManager.Singleton.GetMethodName ();
		ClientMessageDisPatcher.Singleton.ClientCallBack (json.ToJson ());
	}
	#endregion

}
