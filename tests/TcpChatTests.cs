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
using static StartScenes;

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

		// the signed-in player, as the login reply leaves it
		RecvGlobalValue.g_iUserID = 1001;
		RecvGlobalValue.g_iUserDBID = 1;
		RecvGlobalValue.g_strUserNickName = "Hero";
		RecvGlobalValue.g_iSelectClass = 1;
		RecvGlobalValue.g_kRecvUserData.iLifeCount = 5;
		RecvGlobalValue.g_listRecvChar.Clear();
		RecvGlobalValue.g_listRecvChar.Add(new RecvCharData { iClassID = 1, iPlayerID = 10101 });
		RecvGlobalValue.g_lMyGuildMemberData = new RecvGuildMemberData();
		RecvGlobalValue.g_RecvGuildMainData = null;
	}

	public void Dispose()
	{
		Client.Close();
		if (m_server != null)
			WebScene.Stop(m_server);
	}

	sealed class ServerLog : TextWriter
	{
		readonly ConcurrentQueue<string> m_lines = new ConcurrentQueue<string>();
		public override Encoding Encoding => Encoding.UTF8;
		public override void WriteLine(string line) { m_lines.Enqueue(line); }
		public int Count(string part) => m_lines.Count(l => l.Contains(part));
	}

	/// <summary>The first scene's AsyncUpdate with its link started, as the lobby's first entry starts it, and the chat window's parts.</summary>
	void StartGame(int port)
	{
		ClientInfo.m_hostAdress = "127.0.0.1";
		ClientInfo.m_port = port;
		BuildStart();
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
		return m_list.GetComponentsInChildren<ChatListItem>(true).Select(i => i.m_kText.text).ToArray();
	}

	void Say(string text)
	{
		m_input.value = text;
		m_input.Submit();
	}

	// The TCP replies come on the sockets' own threads, which RunUntil does not wait for: frames enough for a few seconds of a busy machine.
	static bool Until(Func<bool> done, int frames = 3000)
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

	/// <summary>
	/// From the start into the lobby, whose first entry joins room 0 through the first scene's AsyncUpdate; the top bar's
	/// chat button shows the window, lines sent (not an empty one) reach the room, and a close keeps the window and its
	/// lines, so a line heard while it is closed is there at the next opening. Its channel button's list: a category, a
	/// room and OK move the client to that room, shown in the window's title.
	/// </summary>
	[Fact]
	public void ChatLinesAreRelayedThroughTheRoomAndShown()
	{
		m_server = TestEnv.EnterLobby(m_log);
		Assert.True(Until(() => RecvGlobalValue.g_iGameRoomID == 0));
		TopMenuPanel.instance.OnClickChatting();
		EngineLoop.Step();
		ChattingPanel window = ChattingPanel.instance;
		m_list = window.m_kCurrChatListBox;
		m_input = window.transform.Find("Group_Chat/Anchor_Bottom/ChattingWidget").GetComponent<UIInput>();
		Assert.True(Until(() => Lines().Length == 1));
		Assert.Equal("Moved to chat channel 1.", Lines()[0]);
		using OtherPlayer rival = new OtherPlayer(m_server.TcpPorts[0], 0);

		Say("hello room");
		Say("");
		Say("and all");
		foreach (string text in new[] { "hello room", "and all" })
		{
			Packet heard = rival.Read(Protocol.CHATTING_ACK);
			Assert.Equal(new object[] { "Guest", text, 0L }, new object[] { heard.ReadStringUTF(), heard.ReadStringUTF(), heard.ReadLong() });
		}
		Assert.Equal("", m_input.value);

		// the title bar's back closes it: hidden and kept
		window.SendMessage("OnClickClose");
		Assert.False(window.gameObject.activeSelf);
		Assert.Empty(GameFramework.Instance.prevPanelList);
		rival.Say("hi Guest", 0);
		Assert.True(Until(() => Lines().Length == 4));
		TopMenuPanel.instance.OnClickChatting();
		Assert.Same(window, ChattingPanel.instance);
		Assert.True(window.gameObject.activeSelf);
		Assert.Equal(new[] { "Moved to chat channel 1.", "[u][ffff00]Guest[-][/u] : hello room", "[u][ffff00]Guest[-][/u] : and all", "[u][ffff00]Rival[-][/u] : hi Guest" }, Lines());

		// the channel button: the third category's room 258 (257 counted from 0)
		window.SendMessage("OnButtonChannel");
		ChatChannel list = window.ChannelList.GetComponent<ChatChannel>();
		Assert.True(window.ChannelList.activeSelf);
		list.SendMessage("OnCategoryClick", list.GetComponentsInChildren<ChatChannelCategory>(true).First(c => c.index == 2).gameObject);
		list.SendMessage("OnChannelItemClick", list.GetComponentsInChildren<ChatChannelItem>(true).First(i => i.Channel_Number == 257).gameObject);
		list.SendMessage("OnButtonOk");
		Assert.True(Until(() => RecvGlobalValue.g_iGameRoomID == 257));
		Assert.Equal(1, m_log.Count("CLIENT_ROOM_CHANGE_REQ 01010000"));
		EngineLoop.Step();
		Assert.Equal("Current channel : Channel 258", window.label_Channel.text);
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

	/// <summary>A server that resets the link once it is up: the first send (the info update) fails at its start and the frame goes on.</summary>
	[Fact]
	public void ASendThatFailsAtItsStartDoesNotHoldTheFrame()
	{
		using TcpListener server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		StartGame(((IPEndPoint)server.LocalEndpoint).Port);
		using (TcpClient link = server.AcceptTcpClient())
		{
			Assert.True(SpinWait.SpinUntil(() => Client.m_MasterConnected, 5000));
			link.Client.LingerState = new LingerOption(true, 0);
		}
		Thread.Sleep(100);

		Assert.True(Task.Run(() => EngineLoop.Step()).Wait(5000));
		Assert.False(Client.m_MasterConnected);
	}

	/// <summary>A server that stops reading, then resets the link: the sends left pending end without taking the client down.</summary>
	[Fact]
	public void SendsPendingWhenTheLinkDropsEndQuietly()
	{
		using TcpListener server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		StartGame(((IPEndPoint)server.LocalEndpoint).Port);
		TcpClient link = server.AcceptTcpClient();
		Assert.True(SpinWait.SpinUntil(() => Client.m_MasterConnected, 5000));
		Packet kPacket = new Packet(Protocol.ALL_CHATTING_REQ);
		kPacket.Write(new byte[4000], 4000);
		for (int i = 0; i < 5000; i++)
			kPacket.Send();
		link.Client.LingerState = new LingerOption(true, 0);
		link.Close();
		Assert.True(Until(() => !Client.IsConnected()));
	}

	/// <summary>The link without callbacks (ConnectServer, m_bAsync false): Recv reads one whole packet at a time, however the stream splits or joins them.</summary>
	[Fact]
	public void TheBlockingLinkReadsEachPacketWhole()
	{
		using TcpListener server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		ClientInfo.m_hostAdress = "127.0.0.1";
		ClientInfo.m_port = ((IPEndPoint)server.LocalEndpoint).Port;
		Assert.True(Client.ConnectServer());
		using TcpClient link = server.AcceptTcpClient();
		link.NoDelay = true;
		byte[] first = ChattingAck("split"), second = ChattingAck("next");
		NetworkStream stream = link.GetStream();
		stream.Write(ChattingAck("hello").Concat(first.Take(5)).ToArray());	// a packet and the next one's first bytes in one read
		Task.Run(() =>
		{
			Thread.Sleep(100);
			stream.Write(first.Skip(5).Concat(second).ToArray());	// its rest and a whole packet in one read
			link.Client.Shutdown(SocketShutdown.Send);
		});

		Packet kPacket = new Packet();
		foreach (string text in new[] { "hello", "split", "next" })
		{
			kPacket.Recv();
			Assert.Equal(new object[] { "채팅", text, 0L }, new object[] { kPacket.ReadStringUTF(), kPacket.ReadStringUTF(), kPacket.ReadLong() });
		}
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
	public void EnhanceNewsIsShownWithTheEnhanceMessage()
	{
		m_server = TestEnv.EnterLobby(m_log);
		Assert.True(Until(() => RecvGlobalValue.g_iGameRoomID == 0));
		TopMenuPanel.instance.OnClickChatting();
		EngineLoop.Step();
		m_list = ChattingPanel.instance.m_kCurrChatListBox;
		TcpPacketSend.kInst.Send_ALL_CHATTING_REQ("Knight", (int)eShortChatType.ALL_CHAT_ENHANCE, 5);
		Assert.True(Until(() => Lines().Length == 2));
		Assert.Equal("Guest fully enchanted <Tooltip>Knight</Tooltip>!", Lines()[1]);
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
		Assert.True(Until(() => m_log.Count(":" + warPort + " 3 CLIENT_INFO_UPDATE_REQ") == 1 && Client.IsConnected()));
		GuildBattleTcp.Instance.TcpSendInfoUpdate();
		Assert.True(Until(() => m_log.Count(":" + warPort + " 3 CLIENT_INFO_UPDATE_REQ") == 2));

		using OtherPlayer rival = new OtherPlayer(warPort, -1, 7);
		rival.Say("for guild 9", 9);
		rival.Read(Protocol.CHATTING_ACK);
		Assert.True(Until(() => m_miniChat.text == "[u][ff0000]Rival[-][/u] : for guild 9"));	// before a next line, which it shows 2 s later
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

	static void Press(Component on, string handler)
	{
		on.gameObject.SendMessage(handler);
	}

	/// <summary>
	/// The guild window as the lobby's guild button opens it (GuildJobTests.GuildWindow), for a master of
	/// guild 7 ("Hawks"): it loads the guild and its members and draws the info tab.
	/// </summary>
	static SetLeft OpenGuildWindow()
	{
		RecvGlobalValue.g_lMyGuildMemberData = new RecvGuildMemberData { MemberGuildSeq = 7, MemberJoinFlag = 1, MemberGrade = 0 };
		RecvGlobalValue.g_fUserGuildData = new RecvGuildData { GuildSeq = 7, GuildName = "Hawks" };
		new GameObject("SoundManager").AddComponent<SoundManager>();
		UnityEngine.Object.Instantiate(GuildJobTests.GuildWindow());
		return GuildMainPanel.instance.Left.GetComponent<SetLeft>();
	}

	/// <summary>
	/// SceneGuildWarLobby as the scene file holds it: the war board (GuildWarLobby_VS, both guilds'
	/// columns, its member row and the attack popup prefabs), the lobby panel (Panel_GuildWarLobby:
	/// state, clock, attack count and its buttons) and the chat / battle log tabs.
	/// </summary>
	static void BuildWarLobby()
	{
		GameObject row = EngineLoop.NewPrefab("GuildWarUser");
		row.AddComponent<UIButtonMessage>();
		Children<UILabel>(row, "Name", "Lv", "Status/Label_Battle_Tagter");
		Children<UISprite>(row, "Star/Star1", "Star/Star2", "Star/Star3", "Attack/Attack1", "Attack/Attack2", "ClassMark");
		Children<UIButtonMessage>(row, "Status/Button_Visit_Call", "Status/Button_Enemy_Attack", "Button_User_Call_My", "Button_User_Call_Enmy");
		Children<UILabel>(row, "Status/Button_Visit_Call/Background/Label", "Status/Button_Enemy_Attack/Background/Label", "Status/Lose/Label",
			"Status/NotReady/Label", "Status/Ready/Label", "Status/BattleEnd/Label", "Status/Battle/Label", "Status/BattleAttack/Label", "Status/BattleDefense/Label");
		Children<TweenScale>(row, "Status/BattleAttack", "Status/BattleDefense");

		GameObject attack = EngineLoop.NewPrefab("GuildEnemyAttack");
		attack.AddComponent<GuildEnemyAttack>();
		Children<UILabel>(attack, "Lable_My", "Lable_You", "Star/Label_Star", "Button_Cancel/Label", "Button_Start/Label");
		Children<UISprite>(attack, "Star/Star1", "Star/Star2", "Star/Star3", "GuildMark_My", "GuildMarkWing_My", "GuildMark_You", "GuildMarkWing_You");

		GameObject board = new GameObject("VS");
		board.SetActive(false);
		foreach (string side in new[] { "Left/", "Right/" })
		{
			Children<UILabel>(board, side + "GuildName", side + "GuildRating", side + "Ranking");
			Children<UISprite>(board, side + "GuildRatingBar", side + "GuildMark", side + "GuildMarkLose", side + "GuildMarkWing", side + "GuildMarkLoseWing");
			Child<UIScrollView>(board, side + "ScrollView");
			Child<UIGrid>(board, side + "ScrollView/Grid");
		}
		Child<UILabel>(board, "Right/Block/Label");
		GuildWarLobby_VS vs = board.AddComponent<GuildWarLobby_VS>();
		vs.prefabItem = row;
		vs.PrefabEnemyAttack = attack;

		GameObject lobby = new GameObject("Panel_GuildWarLobby");
		lobby.SetActive(false);
		Children<UILabel>(lobby, "Body/Info_Widget/State/Label", "Body/Info_Widget/Time/Label", "Body/Info_Widget/RemainBattleCnt/Label");
		Children<UISprite>(lobby, "Body/Info_Widget/RemainBattleCnt/RemainBattleCnt1", "Body/Info_Widget/RemainBattleCnt/RemainBattleCnt2");
		foreach (string button in new[] { "UnitSettingCheckOn", "UnitSettingCheckOff", "UnitSettingCheckDisabled", "RewardOn", "RewardOff", "RewardList", "UnitSettingOn", "UnitSettingOff" })
			Child<UILabel>(lobby, "Body/Button_" + button + "/Background/Label");
		lobby.AddComponent<Panel_GuildWarLobby>().tutorialOnGameObject = new System.Collections.Generic.List<GameObject>();

		GameObject tabs = new GameObject("Tab");
		tabs.SetActive(false);
		foreach (string tab in new[] { "Grid_Tab/Button_Chat/", "Grid_Tab/Button_BattleState/" })
		{
			Child<UIButton>(tabs, tab);
			Children<UILabel>(tabs, tab + "Background/Label", tab + "Checked/Label");
		}
		tabs.AddComponent<GuildWarLobby_Tab>().viewWidget = new[] { Child<Transform>(tabs, "View_Chat"), Child<Transform>(tabs, "View_BattleState") };

		board.SetActive(true);
		lobby.SetActive(true);
		tabs.SetActive(true);
	}

	/// <summary>
	/// The battle scene of a war attack: GameManager with the objects it makes its markers from, and the result
	/// report (BattleEndTests) with the war's reward group.
	/// </summary>
	static void BuildWarBattle()
	{
		GameObject report = BattleEndTests.ResultReport();
		GameObject reward = WebScene.Child(report, "Group_Reward/GuildBattle_Reward");
		reward.SetActive(false);
		reward.AddComponent<GameResultGuildBattle>();
		GameManager game = new GameObject("GameManager", typeof(ObjectManager)).AddComponent<GameManager>();
		game.searchingTargetAlram = EngineLoop.NewPrefab("FX_SearchingTarget");
		game.resultReportPrefab = report;
	}

	/// <summary>
	/// From the guild window's match button into the war lobby on the war server: a player below the
	/// open level is turned away; then ready, an attack on an enemy member, the attack's result, and
	/// the war's end on the war server opening the summary with the win reward back in the lobby.
	/// </summary>
	[Fact]
	public void GuildWarRunsOnTheWarServerFromTheGuildWindowToItsSummary()
	{
		m_server = WebScene.Start(m_log, "guildwar/replies", 2);
		int chatPort = m_server.TcpPorts[0], warPort = m_server.TcpPorts[1];
		GameFramework framework = GameFramework.Instance;
		RegisterLobby();
		SceneMain.ms_bFirst = false;	// the player came to the guild window from the lobby, with this hero
		RecvGlobalValue.g_tutorial_flag = long.MaxValue;	// every tutorial seen, as the login leaves it
		SceneMain.m_iSelectClass = RecvGlobalValue.GetSelectClassIndex();
		Application.RegisterSceneBuilder("SceneGuildWarLobby", BuildWarLobby);
		Application.RegisterSceneBuilder("PVP_01", BuildWarBattle);
		StartGame(chatPort);
		Assert.True(Until(() => RecvGlobalValue.g_iGameRoomID == 0));
		framework.SetPlayer(RecvGlobalValue.TableIDToCharKey(901000001));

		// the window loads the guild and its members; its tab refresh (GuildDataRefresh) draws the left side
		SetLeft left = OpenGuildWindow();
		Assert.True(Until(() => RecvGlobalValue.g_lMyGuildMemberDataList.Count == 2));
		Assert.True(Until(() => RecvGlobalValue.g_RecvGuildCheckData.status_type == GuildBattleStatusType.Ready_Ing));

		// level 1 is below the war's open level: a message, and no request
		Press(left, "OnButtonGuildMatchState_And_CreateGuild");
		Assert.Equal(GameUtil.GetLineFeed(string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_BATTLE_NO_ADMISSION), 6)), WebScene.MessageBox()?.MessageLabel.text);
		Assert.Equal(1, m_log.Count("[web] Packet_GuildBattleCheck"));
		framework.SetPlayer(RecvGlobalValue.TableIDToCharKey(901000008));

		Press(left, "OnButtonGuildMatchState_And_CreateGuild");
		Assert.True(Until(() => Panel_GuildWarLobby.kInst != null && m_log.Count(":" + warPort + " 3 CLIENT_INFO_UPDATE_REQ") == 1));
		EngineLoop.Run(60);
		Assert.Equal(-1, RecvGlobalValue.g_iGameRoomID);
		Assert.True(Client.IsConnected());
		Assert.Equal(1, m_log.Count(":" + warPort + " connect"));
		Assert.Equal(new[] { "Ally", "Hero", "Rival", "Brute" }, GuildWarLobby_VS.m_mapUser.Values.Concat(GuildWarLobby_VS.m_mapUserEnemy.Values).Select(u => u._strNick));

		// ready: the war room hears of it; the battle phase begins
		Press(Panel_GuildWarLobby.kInst, "OnButtonUnitSettingCheckOff");
		Assert.True(Until(() => RecvGlobalValue.g_RecvGuildMainData.status_type == GuildBattleStatusType.Battle_Ing));
		Assert.Equal(2, m_log.Count(":" + warPort + " 3 CLIENT_INFO_UPDATE_REQ"));

		// an attack on Brute (2 stars left) from its row's attack button, started from the popup
		GuildWarUser brute = GuildWarLobby_VS.m_mapUserEnemy[2004];
		Press(brute._Status_Button_Enemy_Attack.GetComponent<UIButtonMessage>(), "OnClick");
		Assert.True(Until(() => UnityEngine.Object.FindObjectOfType(typeof(GuildEnemyAttack)) != null));
		GuildEnemyAttack popup = (GuildEnemyAttack)UnityEngine.Object.FindObjectOfType(typeof(GuildEnemyAttack));
		EngineLoop.Step();
		Assert.Equal("Brute", popup.transform.Find("Lable_You").GetComponent<UILabel>().text);
		Press(popup, "OnStart");
		Assert.True(Until(() => GameManager.instance != null && Application.loadedLevelName == "PVP_01"));
		Assert.Equal(3, m_log.Count(":" + warPort + " 3 CLIENT_INFO_UPDATE_REQ"));

		// its result: three stars won, two counted (all Brute had)
		GameManager.instance.ClearNewGPVP(true, 3, 0f);
		Assert.True(Until(() => m_log.Count(":" + warPort + " 3 CLIENT_INFO_UPDATE_REQ") == 4));
		Assert.Equal(1, m_log.Count("\"SCORE\":2"));

		// the result's OK goes back to the war lobby; there the war's end on the war server: the summary opens in the main scene
		Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<GameResultGuildBattle>() != null));
		Press(UnityEngine.Object.FindObjectOfType<GameResultGuildBattle>(), "OnButtonOk");
		Assert.True(Until(() => Application.loadedLevelName == SceneMain.sceneName, 20000));
		Assert.Equal(1, m_log.Count(":" + warPort + " send 28 GUILDWAR_END_ACK"));
		Assert.True(Until(() => Client.IsConnected() && m_log.Count(":" + chatPort + " 3 CLIENT_INFO_UPDATE_REQ") == 2));

		// the main scene's start shows it from its prefab: a win, the stars this player took, the win reward
		Assert.True(Until(() => GuildWarSummary.instance != null));
		EngineLoop.Step();
		Transform shown = GuildWarSummary.instance.transform;
		CashShopData reward;
		framework._CashShopTable.GetData(3, out reward);
		Assert.Equal(new[] { string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_SUMMARY_TITLE), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_WIN)),
			string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_SUMMARY_CONTRIBUTE), 2), reward.name },
			new[] { "Label_title", "Label_contribute", "Grid_Reward/1_Reward/Label_ItemName" }.Select(p => shown.Find(p).GetComponent<UILabel>().text));
	}

	/// <summary>
	/// The guild update request names a member (GUILDUSERKEY) for the flags that act on one: join
	/// accept / cancel, a ban and the grade changes; the withdrawal, invitations, board posts and the
	/// rest carry none.
	/// </summary>
	[Fact]
	public void GuildUpdatesNameTheMemberOnlyForMemberFlags()
	{
		m_server = WebScene.Start(m_log, "guildwar/replies");
		OpenGuildWindow();
		foreach (GuildEnum.GuildUpdateFlag flag in Enum.GetValues(typeof(GuildEnum.GuildUpdateFlag)))
		{
			GuildMainPanel.instance.Send_Packet_GuildUpdate(flag, 0, string.Empty, 0, 4242, 1, "Ally");
			Assert.True(Until(() => m_log.Count("\"FLAG\":" + (int)flag + "}") == 1));
		}
		int[] named = Enumerable.Range(1, 19).Where(f => m_log.Count("\"GUILDUSERKEY\":4242,\"GUILDUSERDB\":1,\"FLAG\":" + f + "}") == 1).ToArray();
		Assert.Equal(new[] { 1, 2, 5, 6, 7, 8, 9 }, named);
	}
}
