using System.Collections;
using UnityEngine;

using CalnoLia;

/// <summary>
/// Requests to the TCP chat / guild-war server; PacketProcess reads the answers. A chat request
/// carries the fields of its ACK, which the server passes on to the room.
/// </summary>
public class TcpPacketSend
{
	static TcpPacketSend ms_kInst = null;
	public static TcpPacketSend kInst
	{
		get
		{
			if (ms_kInst == null)
			{	ms_kInst = new TcpPacketSend();	}

			return ms_kInst;
		}
	}

	void SendPacket(Packet kPacket)
	{
		s.dbg(s.LogType.TCP, "Send Protocol." + ((Protocol)kPacket.GetID()).ToString());
		kPacket.Send();
	}

	// The player's account, which the ranking and matching requests ask about.
	Packet NewUserPacket(Protocol eProtocol)
	{
		Packet kPacket = new Packet(eProtocol);
		kPacket.WriteLong(RecvGlobalValue.g_iUserID);
		kPacket.WriteInt16((short)RecvGlobalValue.g_iUserDBID);
		return kPacket;
	}

	public void Send_CHATTING_REQ(string strMessage, long iGuildSeq)
	{
		Packet kPacket = new Packet(Protocol.CHATTING_REQ);
		kPacket.WriteStringUTF(RecvGlobalValue.g_strUserNickName ?? string.Empty);
		kPacket.WriteStringUTF(strMessage);
		kPacket.WriteLong(iGuildSeq);
		s.dbg(s.LogType.TCP, " ( message : " + strMessage + " ), ( iGuildSeq : " + iGuildSeq.ToString() + " )");
		SendPacket(kPacket);
	}

	/// <summary>
	/// A notice to every chat room (eShortChatType): a plain line, or a gacha / enhance /
	/// composition result with the NPC's grade (iParam), table ID and level. fDelay holds it back
	/// that many seconds, so the player sees the result before the room does.
	/// </summary>
	public void Send_ALL_CHATTING_REQ(string strMessage, int iType, short iParam = 0, float fDelay = 0.0f, int iTableID = 0, short iLevel = 0)
	{
		Packet kPacket = new Packet(Protocol.ALL_CHATTING_REQ);
		kPacket.WriteStringUTF(RecvGlobalValue.g_strUserNickName ?? string.Empty);
		kPacket.WriteStringUTF(strMessage);
		kPacket.WriteInt16((short)iType);
		kPacket.WriteInt16(iParam);
		kPacket.WriteInt(iTableID);
		kPacket.WriteInt16(iLevel);
		s.dbg(s.LogType.TCP, " ( message : " + strMessage + " ), ( iType : " + iType.ToString() + " ), ( iParam : " + iParam.ToString()
			+ " ), ( iTableID : " + iTableID.ToString() + " ), ( iLevel : " + iLevel.ToString() + " )");

		if (fDelay > 0.0f && AsyncUpdate.kInst != null)
			AsyncUpdate.kInst.StartCoroutine(SendDelayed(kPacket, fDelay));
		else
			SendPacket(kPacket);
	}

	IEnumerator SendDelayed(Packet kPacket, float fDelay)
	{
		yield return new WaitForSeconds(fDelay);
		SendPacket(kPacket);
	}

	public void Send_CLIENT_ECHO_TEST_REQ()
	{
		Packet kPacket = new Packet(Protocol.CLIENT_ECHO_TEST_REQ);
		kPacket.WriteByte(1);
		SendPacket(kPacket);
	}

	public void Send_CLIENT_GET_PVPPOOL_REQ()
	{
		SendPacket(NewUserPacket(Protocol.CLIENT_GET_PVPPOOL_REQ));
	}

	public void Send_CLIENT_GET_PVPRANK_REQ()
	{
		SendPacket(NewUserPacket(Protocol.CLIENT_GET_PVPRANK_REQ));
	}

	public void Send_CLIENT_GET_WAVERANK_REQ()
	{
		SendPacket(NewUserPacket(Protocol.CLIENT_GET_WAVERANK_REQ));
	}

	public void Send_CLIENT_ROOM_CHANGE_REQ(int iWantRoom)
	{
		Packet kPacket = new Packet(Protocol.CLIENT_ROOM_CHANGE_REQ);
		kPacket.WriteInt(iWantRoom);
		s.dbg(s.LogType.TCP, " ( iWantRoom : " + iWantRoom.ToString() + " )");
		SendPacket(kPacket);
	}

	public void Send_CLIENT_GUILDROOM_CHANGE_REQ(long iGuildSeq)
	{
		Packet kPacket = new Packet(Protocol.CLIENT_GUILDROOM_CHANGE_REQ);
		kPacket.WriteLong(iGuildSeq);
		s.dbg(s.LogType.TCP, " ( iGuildSeq : " + iGuildSeq.ToString() + " )");
		SendPacket(kPacket);
	}
}
