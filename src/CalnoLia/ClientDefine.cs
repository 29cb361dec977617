/*
 * Keeps one TCP connection to a game server, opened either synchronously through a TcpClient or
 * asynchronously through a raw Socket, with all state held in static fields. After an async
 * connect completes, RecvCallback keeps a receive running on a pool thread, cuts the byte stream
 * into packets and queues copies in m_listPacket for other code to drain. SendAsync sends through
 * one of eight slots, which SendCallback frees. Update must be polled regularly: it enforces the
 * 5-second connect and dead-socket timeouts and performs the Close that receive errors only flag.
 */
using System.Net;
using System.Net.Sockets;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace CalnoLia
{
	/// <summary>
	/// One send slot: m_Buffer holds the bytes in flight, and a null m_Buffer marks the slot free
	/// for SendAsync to reuse; m_iSendIndex records the slot's array position so SendCallback can
	/// find and free it.
	/// </summary>
	public class MyAsyncSocket
	{
		public byte[] m_Buffer;
		public Socket m_socket = null;
		public int m_iSendIndex;

		public MyAsyncSocket()
		{
			m_iSendIndex = -1;
		}
	}

	public class Client 
	{
		/// <summary>
		/// Set only while an async socket is in use; RecvCallback checks it first to drop
		/// completions that arrive after Close.
		/// </summary>
		public static volatile bool m_bAsync = false;
		static Socket m_AsyncSocket;

		static TcpClient m_client = null;
		public static NetworkStream m_stream = null;

		/// <summary>
		/// Number of received but not yet parsed bytes, always kept at the start of
		/// m_recvPacketBuffer.
		/// </summary>
		static int m_iTotalRecvByte = 0;
		static byte[] m_recvPacketBuffer = new byte[4096];
		static Packet m_AsyncRecvBuffer;

		static int m_iMaxSendBuffer = 8;
		static MyAsyncSocket[] m_AsyncSendBuffer;

		static ManualResetEvent m_clientDone;

		static volatile bool m_AsyncConnected = false;
		public static volatile bool m_MasterConnected = false;
		public static volatile bool m_LoginConnected = false;

		static int m_iConnectStartTick = 0;
		static int m_iSendStartTick = 0;
		static volatile bool m_bSendTry = false;

		public static Queue<Packet> m_listPacket = new Queue<Packet>();
		
		
		/// <summary>
		/// Set when a read poll shows the socket readable with nothing to read, which for a
		/// connected TCP socket means the peer has closed; Update closes if this lasts over 5000
		/// ms.
		/// </summary>
		static bool m_bPollError_Read = false;
		static bool m_bPollError = false;
		static int m_iPollErrorStartTick = 0;


		/// <summary>
		/// Raised by RecvCallback on the pool thread; Update acts on it, so the Close happens on
		/// the polling thread.
		/// </summary>
		static bool m_bDisConnect = false;

		/// <summary>
		/// Calls Close first, so m_client is null afterwards and a new blocking TcpClient connect
		/// is made each time; a SocketException is rethrown after a second Close.
		/// </summary>
		public static bool ConnectServer()
		{
			Close();

			if (null == m_client)
			{
				try {
					m_client = new TcpClient(ClientInfo.m_hostAdress, ClientInfo.m_port);
				} catch(SocketException e) {
				    Close();
					throw e;
				}

				if (null != m_client)
				{
					// Get a client stream for reading and writing.
					m_stream = m_client.GetStream();

					return true;
				}
			}
			else
			{
				return true;
			}


			m_bAsync = false;

			return false;
		}

		public static bool ConnectMasterServer_Async(string hostIP, int iPort)
		{
			m_MasterConnected = false;
			return ConnectServer_Async(hostIP, iPort, new AsyncCallback(MasterConnectCallback));
		}

		public static bool ConnectLoginServer_Async(string hostIP, int iPort)
		{
			m_LoginConnected = false;
			return ConnectServer_Async(hostIP, iPort, new AsyncCallback(LoginConnectCallback));
		}

		/// <summary>
		/// Begins a connect with no wait and returns m_AsyncConnected, which is false unless the
		/// callback has already finished, so callers watch m_MasterConnected or m_LoginConnected.
		/// If a socket already exists it returns true and starts nothing.
		/// </summary>
		public static bool ConnectServer_Async(string hostIP, int iPort, AsyncCallback callback)
		{
			if (null == m_AsyncSocket)
			{
				m_AsyncSocket = new Socket(AddressFamily.InterNetwork, //IPv4
														SocketType.Stream,	 //데이터의 양이 일정지 않음
														ProtocolType.Tcp);   //TCP/IP방식



				if (null != m_AsyncSocket)
				{
					m_AsyncConnected = false;
					// Resets the receive state so the connect callback starts its first receive at
					// offset 0.
					m_iTotalRecvByte = 0;
					m_AsyncRecvBuffer = new Packet();

					m_clientDone = new ManualResetEvent(false);

					// Connect to the remote endpoint.
					
					//IP End Point는 IP Address와 포트 번호를 조합한 정보를 캡슐화해 놓은 클래스
					IPEndPoint ipe = new IPEndPoint(IPAddress.Parse(hostIP), iPort);

					m_AsyncSocket.BeginConnect(ipe, callback, m_AsyncSocket);
					
					
					m_bAsync = true;

					m_iConnectStartTick = Environment.TickCount;


					// Fresh empty slots per connection; SendAsync creates each MyAsyncSocket the
					// first time its slot is used.
					m_AsyncSendBuffer = new MyAsyncSocket[m_iMaxSendBuffer];

					return m_AsyncConnected;
				}
			}
			else
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// A synchronous TcpClient takes precedence; otherwise the async socket's Connected flag is
		/// reported.
		/// </summary>
		public static bool IsConnected()
		{
			if (false == m_bAsync && null == m_client)
			{
				return false;
			}

			

			if (null != m_client)
			{
				return m_client.Connected;
			}
			else if (null != m_AsyncSocket)
			{
				return m_AsyncSocket.Connected;
			}

			return false;
		}

		/// <summary>
		/// Tears down both connection kinds and clears every flag, so a later connect starts clean;
		/// m_iTotalRecvByte is reset by ConnectServer_Async instead.
		/// </summary>
		public static void Close()
		{
			if (null != m_stream)
			{
				m_stream.Close();
				m_stream = null;
			}

			if (null != m_client)
			{
				m_client.Close();
				m_client = null;
			}

			if (null != m_AsyncSocket)
			{
				Socket kClosed = m_AsyncSocket;
				m_AsyncSocket = null;	// before the close: the receive it cancels finds its socket out of use and leaves the next connection be
				kClosed.Close();
			}

			m_bAsync = false;
			m_AsyncConnected = false;
			m_MasterConnected = false;
			m_LoginConnected = false;

			m_bPollError_Read = false;
			m_bPollError = false;
			m_bDisConnect = false;
		}

		/// <summary>
		/// Returns false once the connection is gone. Example: a connect begun at tick 10000 that
		/// still has no callback when Update runs at tick 15001 gives 5001 &gt; 5000 and is closed.
		/// </summary>
		public static bool Update()
		{
			if (true == m_bDisConnect)
			{
				Close();
				return false;
			}

			if (null != m_AsyncSocket)
			{
				if (false == m_AsyncConnected)
				{
					if (Environment.TickCount - m_iConnectStartTick > 5000)
					{
						Close();
						return false;
					}
				}
				else
				{
					if (m_AsyncSocket.Poll(1, SelectMode.SelectRead)
						&& m_AsyncSocket.Available == 0)
					{
						// The timer starts only at the first bad poll, so a condition that
						// persists is measured from when it began.
						if (false == m_bPollError_Read && false == m_bPollError)
						{
							m_iPollErrorStartTick = Environment.TickCount;
							m_bPollError_Read = true;
						}
					}
					else if (m_AsyncSocket.Poll(1, SelectMode.SelectError))
					{
						if (false == m_bPollError_Read && false == m_bPollError)
						{
							m_iPollErrorStartTick = Environment.TickCount;
							m_bPollError = true;
						}
					}
					else if (true == m_bPollError_Read || true == m_bPollError)
					{
						m_bPollError_Read = false;
						m_bPollError = false;
					}

					if (true == m_bPollError_Read || true == m_bPollError)
					{
						if (Environment.TickCount - m_iPollErrorStartTick > 5000)
						{
							Close();
							return false;
						}
					}
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Does nothing unless the async connection is up. The first free slot is taken; with all
		/// eight busy the data is silently dropped. size bytes are copied, so the caller may reuse
		/// src at once.
		/// </summary>
		public static void SendAsync(byte[] src, int size)
		{
			SocketError errorCode = SocketError.Success;

			if (true == m_AsyncConnected)
			{
				lock (m_AsyncSendBuffer)
				{
					//---------------------------------------------------------------------
					// 빈 버퍼 slot을 찾고 버퍼를 보존 시킨다
					// A/S콜 하나당, 하나의 버퍼 slot을 사용하기 때문에, 콜에 대한 응답이 올때까지,
					// 버퍼 slot을 사용 안하므로, 버퍼 slot이 꽉차서 못 쑬수도 있다.
					//---------------------------------------------------------------------
					int i = 0;
					for (i = 0; i < m_iMaxSendBuffer; i++)
					{
						if (null == m_AsyncSendBuffer[i])
						{
							break;
						}

						if (null == m_AsyncSendBuffer[i].m_Buffer)
						{
							break;
						}
					}

					if (i == m_iMaxSendBuffer)
					{
						return;
					}

					if (null == m_AsyncSendBuffer[i])
					{
						m_AsyncSendBuffer[i] = new MyAsyncSocket();
					}


					m_AsyncSendBuffer[i].m_Buffer = new byte[size];
					Buffer.BlockCopy(src, 0, m_AsyncSendBuffer[i].m_Buffer, 0, size);
					m_AsyncSendBuffer[i].m_socket = m_AsyncSocket;
					m_AsyncSendBuffer[i].m_iSendIndex = i;

					m_AsyncSocket.BeginSend(m_AsyncSendBuffer[i].m_Buffer, 0, size, 0, out errorCode, new AsyncCallback(SendCallback), m_AsyncSendBuffer[i]);
					if (SocketError.Success != errorCode)
					{
						// BeginSend failed immediately, so SendCallback will not run for this
						// slot; it is freed here.
						m_AsyncSendBuffer[i].m_Buffer = null;
						return;
					}
				}


				// m_bSendTry and the tick let SendDelayCheck report a send pending too long; the
				// wait below is on the event SendCallback sets.
				m_iSendStartTick = Environment.TickCount;
				m_bSendTry = true;
				// Block the current thread until all operations are complete.
				m_clientDone.WaitOne();
			}
		}

		/// <summary>
		/// On a connect failure only a log is written, the flags stay false and Update's 5-second
		/// timeout closes the socket. m_AsyncConnected is set only after the first receive was
		/// started.
		/// </summary>
		static void MasterConnectCallback(IAsyncResult asyncResult)
		{
			Socket client = (Socket)asyncResult.AsyncState;

			// Complete the connection.
			try
			{
				client.EndConnect(asyncResult);
			}
			catch (Exception ConnectError)
			{
				UnityEngine.Debug.Log(ConnectError.ToString());
				return;
			}

			byte[] recvBuffer = m_recvPacketBuffer;

			// Begin Receive to get a response
			try
			{
				client.BeginReceive(recvBuffer, m_iTotalRecvByte, (recvBuffer.Length - m_iTotalRecvByte), 0, new AsyncCallback(RecvCallback), client);
			}
			catch (Exception ReceiveError)
			{
				UnityEngine.Debug.Log(ReceiveError.ToString());
				return;
			}


			m_AsyncConnected = true;
			m_MasterConnected = true;
		}

		static void LoginConnectCallback(IAsyncResult asyncResult)
		{
			Socket client = (Socket)asyncResult.AsyncState;

			// Complete the connection.
			try
			{
				client.EndConnect(asyncResult);
			}
			catch (Exception ConnectError)
			{
				UnityEngine.Debug.Log(ConnectError.ToString());
				return;
			}

			byte[] recvBuffer = m_recvPacketBuffer;

			// Begin Receive to get a response
			try
			{
				client.BeginReceive(recvBuffer, m_iTotalRecvByte, (recvBuffer.Length - m_iTotalRecvByte), 0, new AsyncCallback(RecvCallback), client);
			}
			catch (Exception ReceiveError)
			{
				UnityEngine.Debug.Log(ReceiveError.ToString());
				return;
			}


			m_AsyncConnected = true;
			m_LoginConnected = true;
		}

		static void RecvCallback(IAsyncResult asyncResult)
		{
			// Rejects completions from a socket that Close has already swapped out.
			if (false == m_bAsync || asyncResult.AsyncState != m_AsyncSocket)
				return;

			Socket client = (Socket)asyncResult.AsyncState;

			int recv = 0;

			try
			{
				recv = client.EndReceive(asyncResult);
			}
			catch (SocketException SockError)
			{
				m_bDisConnect = true;
                UnityEngine.Debug.Log(SockError.ToString());
				return;
			}
			catch(ObjectDisposedException ObjError)
			{
                UnityEngine.Debug.Log(ObjError.ToString());
				return;
			}

			// Read the result
			if (recv > 0)
			{
				int iStartRecv = 0;
				// A packet header is 7 bytes; fewer buffered bytes cannot even give a length.
				const int iPacketHeadSize = 7;
				m_iTotalRecvByte += recv;

				while (m_iTotalRecvByte >= iPacketHeadSize)
				{
					m_AsyncRecvBuffer.Clear(false);
					// The parse copy starts at iStartRecv, the first byte not yet consumed in this
					// pass.
					Buffer.BlockCopy(m_recvPacketBuffer, iStartRecv, m_AsyncRecvBuffer.GetBuffer(), 0, m_iTotalRecvByte);

					// 패킷 사이즈
					int iPacketLength = m_AsyncRecvBuffer.GetPacketLength();

					// A length outside 7..4096 means the stream is out of step, so every buffered
					// byte is dropped.
					if (iPacketLength < iPacketHeadSize || iPacketLength > 4096)
					{
						//위치 값에 이상이 발생했을경우
						m_iTotalRecvByte = 0;
						break;
					}

					if (true == m_AsyncRecvBuffer.IsValidPacket(m_iTotalRecvByte))
					{//하나 이상의 PacketHead가 존재할 경우
						AddPacket(m_AsyncRecvBuffer);

						// Example: 20 bytes buffered, the first packet 12 long: after it
						// m_iTotalRecvByte is 8 and iStartRecv 12; if the next 8 bytes are
						// rejected, they move to index 0 and the next receive writes at offset 8
						// with 4088 bytes of room.
						m_iTotalRecvByte -= iPacketLength;
						iStartRecv += iPacketLength;
					}
					else
					{
						//Packet Head가 존재하지 않을 경우. 
						break;
					}
				}

				if (m_iTotalRecvByte > 0)
				{
					// 남은 패킷들은 최초 버퍼로 복사
					Buffer.BlockCopy(m_recvPacketBuffer, iStartRecv, m_recvPacketBuffer, 0, m_iTotalRecvByte);
				}

				// Receive
				try
				{
					byte[] recvBuffer = m_recvPacketBuffer;
					client.BeginReceive(recvBuffer, m_iTotalRecvByte, (recvBuffer.Length - m_iTotalRecvByte), 0, new AsyncCallback(RecvCallback), client);
				}
				catch (System.Net.Sockets.SocketException SockError)
				{
					m_bDisConnect = true;
                    UnityEngine.Debug.Log(SockError.ToString());
				}
				catch(ObjectDisposedException ObjError)
				{
					UnityEngine.Debug.Log(ObjError.ToString());
				}
			}
			else
			{
				// A zero-byte receive means the peer closed the connection.
				m_bDisConnect = true;
			}
		}

		/// <summary>
		/// Runs on a pool thread, completing the send, then frees its slot under the same lock
		/// SendAsync uses. The event is set even when EndSend failed, so a sender waiting on it is
		/// still released.
		/// </summary>
		static void SendCallback(IAsyncResult asyncResult)
		{
			MyAsyncSocket client = (MyAsyncSocket)asyncResult.AsyncState;

			// Complete sending the data to the remote device.
			try
			{
				client.m_socket.EndSend(asyncResult);
			}
			catch (Exception SendError)
			{
				UnityEngine.Debug.Log(SendError.ToString());
			}

			lock (m_AsyncSendBuffer)
			{
				if (client.m_iSendIndex >= 0 && client.m_iSendIndex < m_iMaxSendBuffer
							&& null != m_AsyncSendBuffer[client.m_iSendIndex])
				{
					m_AsyncSendBuffer[client.m_iSendIndex].m_Buffer = null;
				}
			}


			m_bSendTry = false;

			// Signal that the send is over (all bytes sent, or failed).
			m_clientDone.Set();
		}

		/// <summary>
		/// The receive Packet is reused for the next packet, so its bytes are copied into a new
		/// Packet before queuing; code draining m_listPacket must lock the same queue.
		/// </summary>
		public static void AddPacket(Packet recvPacket)
		{
			Packet packet = new Packet();
			packet.CopyBuffer(recvPacket.GetBuffer());
			lock (m_listPacket)
			{
				m_listPacket.Enqueue(packet);
			}
		}

		/// <summary>
		/// Returns false only while a send has been pending for over 5000 ms.
		/// </summary>
		public static bool SendDelayCheck()
		{
			if (true == m_bSendTry && Environment.TickCount - m_iSendStartTick > 5000)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Drops trailing zero bytes: {5, 7, 0, 0} becomes {5, 7}. An all-zero array gives an empty
		/// array, and input of length 0 or 1 gives null.
		/// </summary>
		public static byte[] TrimByte(byte[] input)
		{
			if (input.Length > 1)
			{
				int i = input.Length - 1;
				while (i >= 0 && input[i] == 0)
				{
					--i;
				}
				byte[] output = new byte[i + 1];
				for (int j = 0; j < i + 1; j++)
				{
					output[j] = input[j];
				}


				return (output);
			}
			return (null);
		}
		/// <summary>
		/// Formats each byte as two uppercase hex digits joined by colons: {1, 171} gives "01:AB".
		/// Input of length 0 or 1 gives null.
		/// </summary>
		public static string ByteDump(byte[] input)
		{
			if (input.Length > 1)
			{
				string OutText = string.Empty;
				for (int i = 0; i < input.Length; i++)
				{
					OutText += BitConverter.ToString(input, i, 1);
					if (i < input.Length - 1)
					{
						OutText += ":";
					}
				}

				return (OutText);
			}

			return (null);
		}
	}
}
