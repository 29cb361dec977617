// Stands in for one TCP chat / guild-war server: CalnoLia packets, REQ answered with its ACK, chat relayed to the room (the war's end: GuildWar.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Threading.Tasks;

namespace GameServer
{
	// packet ids as the client's Protocol enum numbers them: a request is odd and its answer the next even number
	public enum Protocol : ushort
	{
		CLIENT_KEEP_ALIVE_REQ = 1,
		CLIENT_INFO_UPDATE_REQ = 3,
		CLIENT_INFO_UPDATE_ACK = 4,
		CHATTING_REQ = 7,
		CHATTING_ACK = 8,
		CLIENT_GET_PVPPOOL_REQ = 9,
		CLIENT_GET_PVPPOOL_ACK = 10,
		CLIENT_ROOM_CHANGE_REQ = 11,
		CLIENT_ROOM_CHANGE_ACK = 12,
		CLIENT_GUILDROOM_CHANGE_REQ = 13,
		CLIENT_GUILDROOM_CHANGE_ACK = 14,
		ALL_CHATTING_REQ = 15,
		ALL_CHATTING_ACK = 16,
		CLIENT_ECHO_TEST_REQ = 21,
		CLIENT_ECHO_TEST_ACK = 22,
		CLIENT_GET_WAVERANK_REQ = 23,
		CLIENT_GET_WAVERANK_ACK = 24,
		CLIENT_GET_PVPRANK_REQ = 25,
		CLIENT_GET_PVPRANK_ACK = 26,
		GUILDWAR_END_ACK = 28,
	}

	sealed class ChatServer
	{
		const int HeadSize = 7;

		internal sealed class Session
		{
			public NetworkStream Stream;
			public string Room = string.Empty;
			public long UserId;
			public short UserDb;
		}

		readonly Server m_owner;
		readonly TcpListener m_listener;
		readonly List<Session> m_sessions = new List<Session>();

		public int Port { get; }

		public ChatServer(Server owner, int port)
		{
			m_owner = owner;
			m_listener = new TcpListener(IPAddress.Loopback, port);
			m_listener.Start();
			Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
			Task.Run(Accept);
		}

		public void Stop()
		{
			m_listener.Stop();
			lock (m_sessions)
			{
				foreach (Session s in m_sessions)
					s.Stream.Close();
			}
		}

		async Task Accept()
		{
			while (true)
			{
				TcpClient client;
				try { client = await m_listener.AcceptTcpClientAsync(); }
				catch (Exception) { return; }
				Session session = new Session { Stream = client.GetStream() };
				lock (m_sessions)
					m_sessions.Add(session);
				m_owner.Log("[tcp] :" + Port + " connect " + client.Client.RemoteEndPoint);
				_ = Task.Factory.StartNew(() => Serve(client, session), TaskCreationOptions.LongRunning);	// its own thread: a session's blocking reads hold no pool thread the client's socket callbacks wait for
			}
		}

		void Serve(TcpClient client, Session session)
		{
			using (client)
			{
				try
				{
					byte[] head = new byte[HeadSize];
					while (true)
					{
						session.Stream.ReadExactly(head, 0, HeadSize);
						byte[] body = new byte[head[0] | head[1] << 8];
						session.Stream.ReadExactly(body, 0, body.Length);
						Protocol id = (Protocol)(head[2] | head[3] << 8);
						int crc = 0;
						for (int i = 0; i < body.Length; i++)
						{
							body[i] ^= head[4];
							crc += BitOperations.PopCount(body[i]);
						}
						bool valid = (short)crc == (short)(head[4] | head[5] << 8);
						m_owner.Log("[tcp] :" + Port + " " + (ushort)id + " " + id + " " + (valid ? "" : "bad crc ") + Convert.ToHexString(body));
						if (valid)
							Handle(session, id, body);
					}
				}
				catch (Exception e) when (e is IOException || e is EndOfStreamException || e is ObjectDisposedException)
				{
				}
				lock (m_sessions)
					m_sessions.Remove(session);
				m_owner.Log("[tcp] :" + Port + " disconnect");
			}
		}

		void Handle(Session session, Protocol id, byte[] body)
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(body));
			switch (id)
			{
				case Protocol.CLIENT_INFO_UPDATE_REQ:
				{
					// user seq, user db, table id % 100, wanted chat room, and the guild room when one is wanted
					session.UserId = reader.ReadInt64();
					session.UserDb = reader.ReadInt16();
					reader.ReadInt32();
					int room = Math.Max(reader.ReadInt32(), 0);
					long guild = body.Length >= 26 ? reader.ReadInt64() : 0;
					session.Room = guild > 0 ? "guild " + guild : "room " + room;
					Send(session, Protocol.CLIENT_INFO_UPDATE_ACK, BitConverter.GetBytes(guild > 0 ? -1 : room));
					break;
				}
				// a negative room ("any room", as after leaving a guild) puts the client in room 0, as the info update does
				case Protocol.CLIENT_ROOM_CHANGE_REQ:
				{
					int room = Math.Max(reader.ReadInt32(), 0);
					session.Room = "room " + room;
					Send(session, Protocol.CLIENT_ROOM_CHANGE_ACK, BitConverter.GetBytes(room));
					break;
				}
				case Protocol.CLIENT_GUILDROOM_CHANGE_REQ:
					session.Room = "guild " + reader.ReadInt64();
					Send(session, Protocol.CLIENT_GUILDROOM_CHANGE_ACK, Array.Empty<byte>());
					break;
				// a chat request carries its ACK's fields (nick, text, ...): chat goes to the sender's room, a notice to every room
				case Protocol.CHATTING_REQ:
					Relay(m_owner, s => s.Room == session.Room, Protocol.CHATTING_ACK, _ => body);
					break;
				case Protocol.ALL_CHATTING_REQ:
					Relay(m_owner, s => true, Protocol.ALL_CHATTING_ACK, _ => body);
					break;
				case Protocol.CLIENT_ECHO_TEST_REQ:
					Send(session, Protocol.CLIENT_ECHO_TEST_ACK, body);
					break;
				case Protocol.CLIENT_GET_PVPPOOL_REQ:
					Send(session, Protocol.CLIENT_GET_PVPPOOL_ACK, PvpOpponent(session));
					break;
				// the stand-in keeps no ranking: rank 0 / 0 % is "not ranked"
				case Protocol.CLIENT_GET_WAVERANK_REQ:
					Send(session, Protocol.CLIENT_GET_WAVERANK_ACK, new byte[8]);
					break;
				case Protocol.CLIENT_GET_PVPRANK_REQ:
					Send(session, Protocol.CLIENT_GET_PVPRANK_ACK, new byte[8]);
					break;
				// CLIENT_KEEP_ALIVE_REQ is the client's answer to a server KEEP_ALIVE_ACK: nothing to send back
			}
		}

		// another signed-in player on any TCP port: found flag, user seq, user db
		byte[] PvpOpponent(Session session)
		{
			Session other = null;
			foreach (ChatServer chat in m_owner.ChatServers)
			{
				lock (chat.m_sessions)
					other = other ?? chat.m_sessions.FirstOrDefault(s => s != session && s.UserId > 0 && s.UserId != session.UserId);
			}
			MemoryStream data = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(data);
			writer.Write(other != null);
			if (other != null)
			{
				writer.Write(other.UserId);
				writer.Write((int)other.UserDb);
			}
			return data.ToArray();
		}

		// to the clients that to picks on every TCP port, each its body (none where it gives null)
		internal static void Relay(Server owner, Func<Session, bool> to, Protocol id, Func<Session, byte[]> body)
		{
			foreach (ChatServer chat in owner.ChatServers)
			{
				List<Session> sessions;
				lock (chat.m_sessions)
					sessions = chat.m_sessions.Where(to).ToList();
				foreach (Session s in sessions)
				{
					byte[] data = body(s);
					if (data != null)
						chat.Send(s, id, data);
				}
			}
		}

		// header: data length, id, crc (bit count of the data), 1 spare byte; data xor-ed with the crc's low byte
		void Send(Session session, Protocol id, byte[] body)
		{
			byte[] packet = new byte[HeadSize + body.Length];
			int crc = 0;
			foreach (byte b in body)
				crc += BitOperations.PopCount(b);
			packet[0] = (byte)body.Length;
			packet[1] = (byte)(body.Length >> 8);
			packet[2] = (byte)id;
			packet[3] = (byte)((ushort)id >> 8);
			packet[4] = (byte)crc;
			packet[5] = (byte)(crc >> 8);
			for (int i = 0; i < body.Length; i++)
				packet[HeadSize + i] = (byte)(body[i] ^ packet[4]);
			m_owner.Log("[tcp] :" + Port + " send " + (ushort)id + " " + id + " " + Convert.ToHexString(body));
			try
			{
				lock (session)
					session.Stream.Write(packet, 0, packet.Length);
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException)
			{
			}
		}
	}
}
