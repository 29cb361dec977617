using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using CalnoLia;

/// <summary>
/// The TCP chat / guild-war link as the program joins it: AsyncUpdate connects and keeps the
/// connection, Chatting / TcpPacketSend / GuildBattleTcp send, PacketProcess shows the ACKs.
/// </summary>
public class TcpChatTests : IDisposable
{
	readonly ServerLog m_log = new ServerLog();
	GameServer.Server m_server;
	ChatListBox m_list;
	UILabel m_miniChat;
	UIInput m_input;

	public TcpChatTests()
	{
		TestEnv.ResetEngine();
		Client.Close();
		lock (Client.m_listPacket)
			Client.m_listPacket.Clear();
		RecvGlobalValue.g_iGameRoomID = -1;
		ClientInfo.m_curChatServerIndex = -1;
		ClientInfo.m_wantChatRoom = -1;
		ClientInfo.m_wantGuildRoom = -1;
		AsyncUpdate.ms_bTryGuildWar = false;

		// the signed-in player, as the login reply leaves it
		RecvGlobalValue.g_iUserID = 1001;
		RecvGlobalValue.g_iUserDBID = 1;
		RecvGlobalValue.g_strUserNickName = "Hero";
		RecvGlobalValue.g_iSelectClass = 1;
		RecvGlobalValue.g_listRecvChar.Clear();
		RecvGlobalValue.g_listRecvChar.Add(new RecvCharData { iClassID = 1, iPlayerID = 10101 });
		RecvGlobalValue.g_lMyGuildMemberData = new RecvGuildMemberData();
		RecvGlobalValue.g_RecvGuildMainData = null;
	}

	public void Dispose()
	{
		Client.Close();
		m_server?.Dispose();
	}

	sealed class ServerLog : TextWriter
	{
		readonly ConcurrentQueue<string> m_lines = new ConcurrentQueue<string>();
		public override Encoding Encoding => Encoding.UTF8;
		public override void WriteLine(string line) { m_lines.Enqueue(line); }
		public int Count(string part) => m_lines.Count(l => l.Contains(part));
	}

	/// <summary>The kept first-scene object and the chat window's parts; SceneMain's first entry starts the link.</summary>
	void StartGame(int port)
	{
		ClientInfo.m_port = port;
		new GameObject("AsyncUpdate").AddComponent<AsyncUpdate>();
		AsyncUpdate.kInst.InitAsync();

		GameObject box = new GameObject("ChattingBox");
		box.SetActive(false);
		NGUITools.AddChild(box).AddComponent<UIGrid>();
		GameObject item = EngineLoop.NewPrefab("ChatItem");
		item.AddComponent<ChatListItem>().m_kText = NGUITools.AddChild(item).AddComponent<UILabel>();
		m_list = box.AddComponent<ChatListBox>();
		m_list.m_kGridItem = item;
		m_list.DragPanel = box.AddComponent<UIScrollView>();
		box.SetActive(true);

		GameObject mini = new GameObject("MiniChat");
		GameObject outline = NGUITools.AddChild(mini);
		outline.name = "Outline";
		outline.AddComponent<UISprite>();
		m_miniChat = NGUITools.AddChild(mini).AddComponent<UILabel>();
		mini.AddComponent<MiniChatView>();

		m_input = new GameObject("ChattingWidget").AddComponent<UIInput>();
		m_input.gameObject.AddComponent<Chatting>();
	}

	string[] Lines()
	{
		return m_list.GetComponentsInChildren<ChatListItem>().Select(i => i.m_kText.text).ToArray();
	}

	void Say(string text)
	{
		m_input.value = text;
		m_input.Submit();
	}

	static bool Until(Func<bool> done, int frames = 300)
	{
		return EngineLoop.RunUntil(done, frames);
	}

	/// <summary>Another player's client: a plain socket carrying packets that the program's own Packet class builds.</summary>
	sealed class OtherPlayer : IDisposable
	{
		readonly TcpClient m_tcp = new TcpClient();

		public OtherPlayer(int port, int room, long guildRoom = 0)
		{
			m_tcp.Connect(IPAddress.Loopback, port);
			m_tcp.ReceiveTimeout = 5000;
			Packet kPacket = new Packet(Protocol.CLIENT_INFO_UPDATE_REQ);
			kPacket.WriteLong(2002);
			kPacket.WriteInt16(1);
			kPacket.WriteInt(2);
			kPacket.WriteInt(room);
			if (guildRoom > 0)
				kPacket.WriteLong(guildRoom);
			Send(kPacket);
			Read(Protocol.CLIENT_INFO_UPDATE_ACK);
		}

		public void Say(string text, long guildSeq)
		{
			Packet kPacket = new Packet(Protocol.CHATTING_REQ);
			kPacket.WriteStringUTF("Rival");
			kPacket.WriteStringUTF(text);
			kPacket.WriteLong(guildSeq);
			Send(kPacket);
		}

		void Send(Packet kPacket)
		{
			kPacket.MakeCRC();
			m_tcp.GetStream().Write(kPacket.GetBuffer(), 0, kPacket.GetWriteSize());
		}

		public Packet Read(Protocol id)
		{
			while (true)
			{
				byte[] buffer = new byte[4096];
				m_tcp.GetStream().ReadExactly(buffer, 0, 7);
				m_tcp.GetStream().ReadExactly(buffer, 7, buffer[0] | buffer[1] << 8);
				Packet kPacket = new Packet();
				kPacket.CopyBuffer(buffer);
				Assert.True(kPacket.IsValidCRC());
				if (kPacket.GetID() == (ushort)id)
					return kPacket;
			}
		}

		public void Dispose() { m_tcp.Dispose(); }
	}

	[Fact]
	public void ChatLinesAreRelayedThroughTheRoomAndShown()
	{
		m_server = TestEnv.StartServer();
		StartGame(m_server.TcpPorts[0]);
		Assert.True(Until(() => RecvGlobalValue.g_iGameRoomID == 0));
		using OtherPlayer rival = new OtherPlayer(m_server.TcpPorts[0], 0);

		Say("hello room");
		Packet heard = rival.Read(Protocol.CHATTING_ACK);
		Assert.Equal(new object[] { "Hero", "hello room", 0L }, new object[] { heard.ReadStringUTF(), heard.ReadStringUTF(), heard.ReadLong() });
		Assert.Equal("", m_input.value);

		rival.Say("hi Hero", 0);
		Assert.True(Until(() => Lines().Length == 3));
		Assert.Equal(new[] { "Moved to chat channel 1.", "[u][ffff00]Hero[-][/u] : hello room", "[u][ffff00]Rival[-][/u] : hi Hero" }, Lines());
		Assert.True(Until(() => m_miniChat.text == "[u][ffff00]Rival[-][/u] : hi Hero"));
	}

	[Fact]
	public void RoomChangesMoveTheClientAndItsChatServer()
	{
		m_server = TestEnv.StartServer(tcpPorts: 2, log: m_log);
		StartGame(m_server.TcpPorts[0]);
		Assert.True(Until(() => RecvGlobalValue.g_iGameRoomID == 0));

		// a room on this chat server: a room change request
		AsyncUpdate.ConnectChatServerSmart(3);
		Assert.True(Until(() => RecvGlobalValue.g_iGameRoomID == 3));
		Assert.Equal("Moved to chat channel 4.", Lines().Last());

		// the guild's room, then back to any room (as leaving the guild does)
		AsyncUpdate.ConnectChatServerGuildSmart(8);
		Assert.True(Until(() => RecvGlobalValue.g_iGameRoomID == -1));
		Assert.Equal("Moved to the guild chat.", Lines().Last());
		AsyncUpdate.ConnectChatServerSmart();
		Assert.True(Until(() => RecvGlobalValue.g_iGameRoomID == 0));

		// a room of the second chat server: reconnect there, asking for the room
		AsyncUpdate.ConnectChatServerSmart(503);
		Assert.True(Until(() => RecvGlobalValue.g_iGameRoomID == 503));
		Assert.Equal(1, ClientInfo.m_curChatServerIndex);
		Assert.Equal(1, m_log.Count(":" + m_server.TcpPorts[1] + " 3 CLIENT_INFO_UPDATE_REQ"));
	}

	[Fact]
	public void LongMultiByteLinesSplitOrJoinedOnTheWireAreFramedWhole()
	{
		using TcpListener server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		StartGame(((IPEndPoint)server.LocalEndpoint).Port);
		Task<TcpClient> accept = server.AcceptTcpClientAsync();
		Assert.True(Until(() => accept.IsCompleted));
		using TcpClient link = accept.Result;
		link.NoDelay = true;

		string line = string.Concat(Enumerable.Repeat("채팅 메시지 ", 11));
		byte[] first = ChattingAck(line), second = ChattingAck("next");
		NetworkStream stream = link.GetStream();
		stream.Write(first, 0, first.Length - 3);	// a read that ends inside the last bytes of a packet
		Thread.Sleep(100);
		stream.Write(first.Skip(first.Length - 3).Concat(second).ToArray());	// its rest and a whole packet in one read

		Assert.True(Until(() => Lines().Length == 2));
		Assert.Equal(new[] { "[u][3eff00]채팅[-][/u] : " + line, "[u][3eff00]채팅[-][/u] : next" }, Lines());
	}

	static byte[] ChattingAck(string text)
	{
		Packet kPacket = new Packet(Protocol.CHATTING_ACK);
		kPacket.WriteStringUTF("채팅");
		kPacket.WriteStringUTF(text);
		kPacket.WriteLong(0);
		kPacket.MakeCRC();
		return kPacket.GetBuffer().Take(kPacket.GetWriteSize()).ToArray();
	}

	[Fact]
	public void ALostChatServerIsRejoinedInTheWantedRoom()
	{
		m_server = TestEnv.StartServer();
		int port = m_server.TcpPorts[0];
		StartGame(port);
		Assert.True(Until(() => RecvGlobalValue.g_iGameRoomID == 0));
		AsyncUpdate.ConnectChatServerSmart(3);
		Assert.True(Until(() => RecvGlobalValue.g_iGameRoomID == 3));

		// the server goes down: the client sees the drop and tries again while nothing listens
		m_server.Dispose();
		Assert.True(Until(() => !Client.IsConnected(), 20000));
		Thread.Sleep(100);

		// back up on the same port: after the failed try times out the client rejoins room 3
		m_server = new GameServer.Server(GameServer.Server.DefaultReplies, GameServer.Server.DefaultCdn, 0, new[] { port }, m_log);
		Assert.True(Until(() => Lines().Count(l => l == "Moved to chat channel 4.") == 2, 20000));
		using OtherPlayer rival = new OtherPlayer(port, 3);
		Say("still here");
		Packet heard = rival.Read(Protocol.CHATTING_ACK);
		heard.ReadStringUTF();
		Assert.Equal("still here", heard.ReadStringUTF());
	}

	[Fact]
	public void GuildWarSwapsToTheWarServerRoomAndBack()
	{
		m_server = TestEnv.StartServer(tcpPorts: 2, log: m_log);
		int chatPort = m_server.TcpPorts[0], warPort = m_server.TcpPorts[1];
		StartGame(chatPort);
		Assert.True(Until(() => RecvGlobalValue.g_iGameRoomID == 0));

		// this player's guild 7 meets guild 9 on war server 1
		RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq = 7;
		RecvGlobalValue.g_RecvGuildMainData = new RecvGuildMainData { guild_seq_1 = 9, guild_seq_2 = 7, tcp_server_seq = 1 };
		new GameObject("GuildBattleTcp").AddComponent<GuildBattleTcp>();
		GuildBattleTcp.Instance.Connect();
		Assert.True(Until(() => RecvGlobalValue.g_iGameRoomID == -1));
		GuildBattleTcp.Instance.TcpSendInfoUpdate();
		Assert.True(Until(() => m_log.Count(":" + warPort + " 3 CLIENT_INFO_UPDATE_REQ") == 2));

		using OtherPlayer rival = new OtherPlayer(warPort, -1, 7);
		rival.Say("for guild 9", 9);
		rival.Read(Protocol.CHATTING_ACK);
		Say("hold the gate");
		Packet heard = rival.Read(Protocol.CHATTING_ACK);
		Assert.Equal(new object[] { "Hero", "hold the gate", 7L }, new object[] { heard.ReadStringUTF(), heard.ReadStringUTF(), heard.ReadLong() });
		Assert.True(Until(() => Lines().Length == 5));
		Assert.Equal(new[] { "[u][ff0000]Rival[-][/u] : for guild 9", "[u][ffff00]Hero[-][/u] : hold the gate" }, Lines().Skip(3));

		// the war ends: back to the chat server
		GuildBattleTcp.Instance.AllClose();
		Assert.True(Until(() => RecvGlobalValue.g_iGameRoomID == 0));
		Assert.Equal(2, m_log.Count(":" + chatPort + " 3 CLIENT_INFO_UPDATE_REQ"));
	}
}
