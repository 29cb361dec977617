using System;
using UnityEngine;

using CalnoLia;

/// <summary>
/// The guild-war TCP link. The client holds one TCP connection, so joining the war lobby swaps
/// the chat server for the war server of the match (tcp_server_seq, counted from 1); both guilds
/// meet in the room of the lower guild seq. AsyncUpdate sends the info update once connected
/// and, after AllClose, goes back to the chat server. When the war time is over the war server
/// sends GUILDWAR_END_ACK; the lobby then ends the war and the main scene shows the summary.
/// </summary>
public class GuildBattleTcp : MonoBehaviour
{
	static GuildBattleTcp ms_kInst = null;
	public static GuildBattleTcp Instance
	{
		get
		{
			if (ms_kInst == null)
			{	ms_kInst = FindObjectOfType(typeof(GuildBattleTcp)) as GuildBattleTcp;	}

			return ms_kInst;
		}
	}

	void Awake()
	{
		ms_kInst = this;
		DontDestroyOnLoad(this);
	}

	public void Connect()
	{
		if (ClientInfo.m_WarServerCount <= 0)
		{
			s.dbg(s.LogType.GuildTCP, "GuildBattleTcp.Connect : no war server");
			return;
		}

		long iRoom = RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq;
		int iServerIndex = 0;

		RecvGuildMainData kMainData = RecvGlobalValue.g_RecvGuildMainData;
		if (kMainData != null)
		{
			if (kMainData.guild_seq_1 > 0 && kMainData.guild_seq_2 > 0)
				iRoom = Math.Min(kMainData.guild_seq_1, kMainData.guild_seq_2);

			iServerIndex = (int)(kMainData.tcp_server_seq - 1);
		}

		AsyncUpdate.ms_bTryGuildWar = true;
		AsyncUpdate.ResetTimer();

		ClientInfo.m_wantChatRoom = -1;
		ClientInfo.m_wantGuildRoom = iRoom;
		// A guild room, as the guild room ACK sets it: the lobby keeps the war server's room.
		RecvGlobalValue.g_iGameRoomID = -1;

		string strIp = ClientInfo.GetWarTcpIp(iServerIndex);
		int iPort = ClientInfo.GetWarTcpPort(iServerIndex);
		s.dbg(s.LogType.GuildTCP, "GuildBattleTcp.Connect : " + strIp + ":" + iPort + " room " + iRoom);

		Client.Close();
		Client.ConnectLoginServer_Async(strIp, iPort);
	}

	// Tells the war room that this player's state changed.
	public void TcpSendInfoUpdate()
	{
		if (!AsyncUpdate.ms_bTryGuildWar || !Client.IsConnected())
			return;

		RecvGlobalValue.Send_CLIENT_INFO_UPDATE_REQ();
	}

	// The war's end: this player's result (0 lose, 1 win, 2 draw), the win reward's cash shop
	// ID and the stars this player took.
	public static void Recv_GUILDWAR_END_ACK(Packet recvPacket)
	{
		int iWinFlag = recvPacket.ReadInt();
		int iWinShopID = recvPacket.ReadInt();
		RecvGlobalValue.g_iWarGameGetTotalScore = recvPacket.ReadInt();
		s.dbg(s.LogType.GuildTCP, "GuildBattleTcp.Recv_GUILDWAR_END_ACK : " + iWinFlag + " " + iWinShopID + " " + RecvGlobalValue.g_iWarGameGetTotalScore);

		GuildWarSummary.setRewardData(iWinShopID, iWinFlag);
		RecvGlobalValue.g_bGuildWarSetFinish = true;
	}

	// A player in an attack when the war ends sees the end back in the lobby.
	void Update()
	{
		if (RecvGlobalValue.g_bGuildWarSetFinish && Panel_GuildWarLobby.kInst != null)
		{
			Panel_GuildWarLobby.GuildWarSetFinish();
			AllClose();
			Panel_GuildWarLobby.GuildWarEnd();
		}
	}

	public void AllClose()
	{
		s.dbg(s.LogType.GuildTCP, "GuildBattleTcp.AllClose");

		AsyncUpdate.ms_bTryGuildWar = false;
		ClientInfo.m_wantGuildRoom = -1;
		Client.Close();
	}
}
