/*
 * Takes received packets one at a time from the Client's shared queue, checks and decodes each,
 * and hands it to a handler chosen by protocol ID. Each handler reads its fields in the exact
 * order the server wrote them, since the Packet cursor only moves forward. Handlers then update
 * values in RecvGlobalValue or pass results to UI singletons, skipping the UI work when an
 * instance is null. Protocol IDs missing from the switch are dequeued and logged but otherwise
 * ignored.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;

using CalnoLia;

public class PacketProcess
{
    public PacketProcess() { }

    /// <summary>
    /// Processes at most one packet per call, so a caller must call it repeatedly to drain the
    /// queue.
    /// </summary>
    public static void PacketParsing()
    {
        if (null == Client.m_listPacket)
        {
            return;
        }
        Packet recvPacket = null;
        // The lock covers only the empty check and the dequeue; validation and handling run
        // outside it.
        lock (Client.m_listPacket)
        {
            if (Client.m_listPacket.Count == 0)
            {
                return;
            }
            recvPacket = Client.m_listPacket.Dequeue();
        }
        if (null == recvPacket)
        {
            return;
        }
        // IsValidCRC also XOR-decodes the payload in place, so it must run exactly once before any
        // Read. Packets failing the checksum are dropped without a log entry.
        if (recvPacket.IsValidCRC() == false)
        {
            return;
        }
        // Dumped after decoding, so the dump shows the plain payload.
        Packet.DumpPacket(recvPacket);
        Protocol eProtocol = (Protocol)(int)recvPacket.GetID();
        s.dbg(s.LogType.TCP, "********** recv Packet Start : " + eProtocol.ToString());

        switch (eProtocol)
        {
            case Protocol.CLIENT_KEEP_ALIVE_ACK:
                Recv_CLIENT_KEEP_ALIVE_ACK(recvPacket);
                break;
            case Protocol.CLIENT_INFO_UPDATE_ACK:
                Recv_CLIENT_INFO_UPDATE_ACK(recvPacket);
                break;
            case Protocol.TEST_ACK:
                Recv_TEST_ACK(recvPacket);
                break;
            case Protocol.CHATTING_ACK:
                Recv_CHATTING_ACK(recvPacket);
                break;
            case Protocol.CLIENT_GET_PVPPOOL_ACK:
                Recv_CLIENT_GET_PVPPOOL_ACK(recvPacket);
                break;
            case Protocol.CLIENT_ROOM_CHANGE_ACK:
                Recv_CLIENT_ROOM_CHANGE_ACK(recvPacket);
                break;
            case Protocol.CLIENT_GUILDROOM_CHANGE_ACK:
                Recv_CLIENT_GUILDROOM_CHANGE_ACK(recvPacket);
                break;
            case Protocol.ALL_CHATTING_ACK:
                Recv_ALL_CHATTING_ACK(recvPacket);
                break;
            case Protocol.GLOBAL_MESSAGE_ACK:
                Recv_GLOBAL_MESSAGE_ACK(recvPacket);
                break;
            case Protocol.CLIENT_RESULT_ACK:
                Recv_CLIENT_RESULT_ACK(recvPacket);
                break;
            case Protocol.CLIENT_ECHO_TEST_ACK:
                Recv_CLIENT_ECHO_TEST_ACK(recvPacket);
                break;
            case Protocol.CLIENT_GET_WAVERANK_ACK:
                Recv_CLIENT_GET_WAVERANK_ACK(recvPacket);
                break;
            case Protocol.CLIENT_GET_PVPRANK_ACK:
                Recv_CLIENT_GET_PVPRANK_ACK(recvPacket);
                break;
            case Protocol.GUILDWAR_END_ACK:
                GuildBattleTcp.Recv_GUILDWAR_END_ACK(recvPacket);
                break;

        }
        s.dbg(s.LogType.TCP, "recv Packet End : " + eProtocol.ToString() + "   **********");
    }

    /// <summary>
    /// Answers the server's keep-alive with a request carrying the single byte 1; the received
    /// payload is not read.
    /// </summary>
    static void Recv_CLIENT_KEEP_ALIVE_ACK(Packet recvPacket)
    {
        // async 패킷 조립 방식의 경우 keep alive 에 대한 처리.
        if (Client.IsConnected() == true)
        {
            Packet packet = new Packet(Protocol.CLIENT_KEEP_ALIVE_REQ);
            s.dbg(s.LogType.TCP, "Send Protocol.CLIENT_KEEP_ALIVE_REQ Start");
            packet.WriteByte(1);
            s.dbg(s.LogType.TCP, " ( value : 1 )");
            s.dbg(s.LogType.TCP, "Send Protocol.CLIENT_KEEP_ALIVE_REQ End");
            packet.Send();
        }
    }

    /// <summary>
    /// Announces the room as channel ID + 1, so room 0 shows as channel 1, and derives the chat
    /// server index by integer division. Room 25 with m_iMaxRoomCount of 10 gives server 2. An
    /// empty payload makes ReadInt return -1, and -1 / 10 truncates to 0. m_iMaxRoomCount must be
    /// nonzero or the division throws.
    /// </summary>
    static void Recv_CLIENT_INFO_UPDATE_ACK(Packet recvPacket)
    {
        RecvGlobalValue.g_iGameRoomID = recvPacket.ReadInt();
        if (ChatListBox.m_kInst != null)
        {
            string strMessage = string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_CHANNEL_CHANGE), (RecvGlobalValue.g_iGameRoomID + 1));
            ChatListBox.m_kInst.AddChatItem(strMessage, true,"icon_star");
        }
        ClientInfo.m_curChatServerIndex = RecvGlobalValue.g_iGameRoomID / ClientInfo.m_iMaxRoomCount;
    }
    /// <summary>
    /// Reads an Int16, an Int32 and an ASCII string in that order and only logs them.
    /// </summary>
    static void Recv_TEST_ACK(Packet recvPacket)
    {
        Int16 iRecvData16;
        int iRecvData32;
        string strRecvString;

        iRecvData16 = recvPacket.ReadInt16();
        iRecvData32 = recvPacket.ReadInt();
        strRecvString = recvPacket.ReadString();

        s.dbg(s.LogType.TCP, " ( number16 : " + iRecvData16.ToString() + " ),"
                  + " ( number32 : " + iRecvData32.ToString() + " ),"
                  + " ( recvString : " + strRecvString.ToString() + " ),"
                  );

        Debug.Log("number16=" + iRecvData16.ToString() + "number32 = " + iRecvData32.ToString() + "string = " + strRecvString);
    }

    /// <summary>
    /// The nickname is wrapped in markup whose color tag depends on the sender. A positive guild
    /// sequence picks one tag for the player's own guild and another for other guilds. Otherwise
    /// the choice goes by room: a negative room ID, which the guild room change sets, gets its own
    /// tag, and ordinary rooms share the own-guild tag.
    /// </summary>
    static void Recv_CHATTING_ACK(Packet recvPacket)
    {
        string strRecvNick;
        string strRecvString;
        long iGuildSeq;
        strRecvNick = recvPacket.ReadStringUTF();
        strRecvString = recvPacket.ReadStringUTF();
        iGuildSeq = recvPacket.ReadLong();

        s.dbg(s.LogType.TCP, " ( recvNick : " + strRecvNick.ToString() + " ),"
                  + " ( recvString : " + strRecvString.ToString() + " ),"
                  + " ( iGuildSeq : " + iGuildSeq.ToString() + " ),"
                  );

        StringBuilder sb = new StringBuilder();
        sb.Append("[u]");
        string color;
        if (iGuildSeq > 0)
        {
            if (iGuildSeq == RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq)
            {
                color = "[ffff00]";
            }
            else
            {
                color = "[ff0000]";
            }
        }
        else
        {
            if (RecvGlobalValue.g_iGameRoomID < 0)
            {
                color = "[3eff00]";
            }
            else
            {
                color = "[ffff00]";
            }
        }
        sb.Append(color);
        sb.Append(strRecvNick);
        sb.Append("[-][/u] : ");
        sb.Append(strRecvString);
        // strRecvNick is reused to hold the complete formatted line.
        strRecvNick = sb.ToString();
        // The chat list receives the line with true as the second argument, the mini chat view
        // with false.
        if (ChatListBox.m_kInst != null)
        {
            ChatListBox.m_kInst.AddChatItem(strRecvNick, true);
        }
        if (MiniChatView.m_kInst != null)
        {
            MiniChatView.m_kInst.AddChatItem(strRecvNick, false);
        }
    }
    static void Recv_CLIENT_GET_PVPPOOL_ACK(Packet recvPacket)
    {
        // The flag is read first, so it is consumed even when the result is then ignored because a
        // game has started.
        bool bRecv = recvPacket.ReadBool();
        if (GameManager.g_bGameStart == true)
        {
            //이미 게임 시작 했자녀...
            return;
        }
        // On success the sequence and DB values are read and passed on; on failure 0 and 0 are
        // passed instead. Either way only one receiver is notified, the result report taking
        // precedence over the info panel.
        if (bRecv == true)
        {
            long iSeq = recvPacket.ReadLong();
            int iDB = recvPacket.ReadInt();

            s.dbg(s.LogType.TCP, " ( iSeq : " + iSeq.ToString() + " ),"
                                 + " ( iDB : " + iDB.ToString() + " ),"
                                 );
            if (GameResultReportPVP.instance != null)
            {
                GameResultReportPVP.instance.OnClickStartSuccess(iSeq, iDB);
            }
            else if (PVPInfoPanel.m_kInst != null)
            {
                PVPInfoPanel.m_kInst.OnClickStartSuccess(iSeq, iDB);
            }
        }
        else
        {
            long iSeq = (long)0;
            int iDB = 0;
            if (GameResultReportPVP.instance != null)
            {
                GameResultReportPVP.instance.OnClickStartSuccess(iSeq, iDB);
            }
            else if (PVPInfoPanel.m_kInst != null)
            {
                PVPInfoPanel.m_kInst.OnClickStartSuccess(iSeq, iDB);
            }
        }
    }

    /// <summary>
    /// Same channel announcement as CLIENT_INFO_UPDATE_ACK, but the chat server index is left
    /// unchanged.
    /// </summary>
    static void Recv_CLIENT_ROOM_CHANGE_ACK(Packet recvPacket)
    {
        RecvGlobalValue.g_iGameRoomID = recvPacket.ReadInt();

        s.dbg(s.LogType.TCP, " ( RecvGlobalValue.g_iGameRoomID : " + RecvGlobalValue.g_iGameRoomID.ToString() + " ),"
            );

        if (ChatListBox.m_kInst != null)
        {
            string strMessage = string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_CHANNEL_CHANGE), (RecvGlobalValue.g_iGameRoomID + 1));
            ChatListBox.m_kInst.AddChatItem(strMessage, true, "icon_star");
        }
    }
    /// <summary>
    /// Sets the room ID to -1, the value CHATTING_ACK treats as the guild room; no payload is read.
    /// The join announcement goes out only when the chat list exists. The ALL_CHATTING_ACK guild
    /// branch hides it from the sender, whose nickname matches.
    /// </summary>
    static void Recv_CLIENT_GUILDROOM_CHANGE_ACK(Packet recvPacket)
    {
        RecvGlobalValue.g_iGameRoomID = -1;
        if (ChatListBox.m_kInst != null)
        {
            string strMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_CHANNEL_CHANGE);
            ChatListBox.m_kInst.AddChatItem(strMessage, true, "icon_star");

            string strGuildMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_CHAT_JOIN);
            strGuildMessage = string.Format(strGuildMessage, RecvGlobalValue.g_strUserNickName);
            TcpPacketSend.kInst.Send_ALL_CHATTING_REQ(strGuildMessage, (int)eShortChatType.ALL_CHAT_GUILD);
        }
    }

    /// <summary>
    /// All six fields are read before branching, in fixed order, even when a type does not use some
    /// of them.
    /// </summary>
    static void Recv_ALL_CHATTING_ACK(Packet recvPacket)
    {
        string strRecvNick;
        string strRecvString;
        Int16 iType = 0;
        Int16 iParam = 0;
        int iTableID = 0;
        Int16 iLevel = 0;
        strRecvNick = recvPacket.ReadStringUTF();
        strRecvString = recvPacket.ReadStringUTF();
        iType = recvPacket.ReadInt16();
        iParam = recvPacket.ReadInt16();
        iTableID = recvPacket.ReadInt();
        iLevel = recvPacket.ReadInt16();

        s.dbg(s.LogType.TCP, " ( recvNick : " + strRecvNick.ToString() + " ),"
                  + " ( recvString : " + strRecvString.ToString() + " ),"
                  + " ( iType : " + iType.ToString() + " ),"
                  + " ( iParam : " + iParam.ToString() + " ),"
                  + " ( iTableID : " + iTableID.ToString() + " ),"
                  + " ( iLevel : " + iLevel.ToString() + " ),"
                  );
        //iType == 0 일반채팅 메세지
        //iType == 1 뽑기
        //iType == 2 강화
        //iType == 3 자유 합성
        //iType == 4 길드가입

        string strDisplay = null;
        string strTooltip = null;
        ItemKey kPopupKey = null;
        string strSpriteName = null;

        //일단 일반 채팅 처리
        if (iType == 0)
        {
            // Type 0 is ordinary chat and gets neither a tooltip variant nor a popup key.
            strDisplay = "[u][ffff00]" + strRecvNick + "[-][/u] : " + strRecvString;
        }
        else if (iType == (int)eShortChatType.ALL_CHAT_GACHA)
        {
            strDisplay = string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_GLOBAL_GACHA_GET_MESSAGE), strRecvNick, strRecvString, iParam);
            // The tooltip variant differs only in wrapping the text in Tooltip tags; the chat list
            // prefers it when present.
            strTooltip = string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_GLOBAL_GACHA_GET_MESSAGE), strRecvNick, "<Tooltip>" + strRecvString + "</Tooltip>", iParam);

            RecvNpcData recvData = new RecvNpcData();
            // A character is built from the table ID and level, with a fixed sequence, skill level
            // 1 and five passive skills at level 1. It is then converted to a CharKey for the chat
            // item's popup.
            recvData.iSeq = 999999L;
            recvData.iResID = iTableID;
            recvData.iLevel = iLevel;
            recvData.iMaxLevel = GameUtil.GetGradeMaxLevel(NPCUtil.GetGradeFromTableID(iTableID));
            recvData.iSkillLevel = 1;
            recvData.listPassiveSkillLevel = new List<int>();
            for (int i = 0; i < 5; i++)
            {
                recvData.listPassiveSkillLevel.Add(1);
            }
            CharKey charKey = GameUtil.ConvertToCharKey(recvData);
            kPopupKey = charKey;
        }
        else if (iType == (int)eShortChatType.ALL_CHAT_COMPOSITION)
        {
            // Unlike the gacha and enhance branches, arguments go in order nickname, parameter,
            // text; the string[] reaches string.Format as its params object array through array
            // covariance.
            string[] strDisplayParam ={ strRecvNick, iParam.ToString(), strRecvString };
            string[] strTooltipParam ={ strRecvNick, iParam.ToString(), "<Tooltip>" + strRecvString + "</Tooltip>" };
            strDisplay = string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_GLOBAL_COMPOSITION_GET_MESSAGE), strDisplayParam);
            strTooltip = string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_GLOBAL_COMPOSITION_GET_MESSAGE), strTooltipParam);

            RecvNpcData recvData = new RecvNpcData();
            recvData.iSeq = 999999L;
            recvData.iResID = iTableID;
            recvData.iLevel = iLevel;
            recvData.iMaxLevel = GameUtil.GetGradeMaxLevel(NPCUtil.GetGradeFromTableID(iTableID));
            recvData.iSkillLevel = 1;
            recvData.listPassiveSkillLevel = new List<int>();
            for (int i = 0; i < 5; i++)
            {
                recvData.listPassiveSkillLevel.Add(1);
            }
            CharKey kCharKey = GameUtil.ConvertToCharKey(recvData);
            kPopupKey = kCharKey;
        }
        else if (iType == (int)eShortChatType.ALL_CHAT_ENHANCE)
        {
            // Argument order matches the gacha branch: nickname, text, parameter.
            strDisplay = string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_GLOBAL_TROOP_INCHANT_MESSAGE), strRecvNick, strRecvString, iParam);
            strTooltip = string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_GLOBAL_TROOP_INCHANT_MESSAGE), strRecvNick, "<Tooltip>" + strRecvString + "</Tooltip>", iParam);

            RecvNpcData recvData = new RecvNpcData();
            recvData.iSeq = 999999L;
            recvData.iResID = iTableID;
            recvData.iLevel = iLevel;
            recvData.iMaxLevel = GameUtil.GetGradeMaxLevel(NPCUtil.GetGradeFromTableID(iTableID));
            recvData.iSkillLevel = 1;
            recvData.listPassiveSkillLevel = new List<int>();
            for (int i = 0; i < 5; i++)
            {
                recvData.listPassiveSkillLevel.Add(1);
            }
            CharKey kCharKey = GameUtil.ConvertToCharKey(recvData);
            kPopupKey = kCharKey;
        }
        else if (iType == (int)eShortChatType.ALL_CHAT_GUILD)
        {
            strDisplay = strRecvString;//길드 가입 메세지는 GuildMemberData에 이름이 들어있어서 닉네임은 안띄운다. 스크립트로 해도 되고 클라에서 처리해도 되는데 스크립트는 언어별로 처리가 힘들다.
            strSpriteName = "icon_star";
            // The return comes before any UI update, so the line is skipped in the chat list as
            // well as the mini chat.
            if (strRecvNick.Equals(RecvGlobalValue.g_strUserNickName) == true)
            {
                return;//내가 가입하는건 보여주지 않는다.
            }
        }

        // The chat list gets the tooltip variant when one exists. The mini chat always gets the
        // plain display text and skips lines sent by the player.
        if (ChatListBox.m_kInst != null)
        {
            string strChat = (strTooltip != null) ? strTooltip : strDisplay;
            ChatListBox.m_kInst.AddChatItem(strChat, strIconName: strSpriteName, itemKey: kPopupKey);
        }
        if (MiniChatView.m_kInst != null)
        {
            if (strRecvNick.Equals(RecvGlobalValue.g_strUserNickName) == false)
            {
                MiniChatView.m_kInst.AddChatItem(strDisplay, true);
            }
        }
    }
    static void Recv_GLOBAL_MESSAGE_ACK(Packet recvPacket)
    {
        string strRecvString = recvPacket.ReadStringUTF();

        s.dbg(s.LogType.TCP, " ( recvString : " + strRecvString.ToString() + " ),");


        // The same prefixed line goes to the chat list with true and to the global message view
        // with false as the second argument.
        string strDisplay = "[ffff00]" + strRecvString;//문자열 미리 만들어서 ChatListBox에 추가하고 GLobalMessageView에도 보낸다.

        if (ChatListBox.m_kInst != null)
        {
            ChatListBox.m_kInst.AddChatItem(strDisplay, true);
        }

        if (GlobalMessageView.m_kInst != null)
        {
            GlobalMessageView.m_kInst.AddMessage(strDisplay, false);
        }
    }

    static void Recv_CLIENT_RESULT_ACK(Packet recvPacket)
    {
        // The Int16 result code is widened to int and only -4 is handled. That code carries a
        // server index choosing the chat server to connect to: 1 maps to 0, 0 maps to 1, and
        // anything else maps to 2, including the -1 ReadInt gives on an empty payload. Other codes
        // are only logged.
        int iError = recvPacket.ReadInt16();
        s.dbg(s.LogType.TCP, "iResult : " + iError.ToString());
        switch (iError)
        {
            case -4:
                {
                    int iServerIndex = recvPacket.ReadInt();
                    s.dbg(s.LogType.TCP, "iServerIndex : " + iServerIndex.ToString());
                    if (iServerIndex == 1)
                    {
                        AsyncUpdate.ConnectChatServer(0);
                    }
                    else if (iServerIndex == 0)
                    {
                        AsyncUpdate.ConnectChatServer(1);
                    }
                    else
                    {
                        AsyncUpdate.ConnectChatServer(2);
                    }
                    break;
                }
        }
    }

    static void Recv_CLIENT_ECHO_TEST_ACK(Packet recvPacket)
    {
        // Reports a working connection to the current network checker; the payload is not read.
        if (DynamicUIManager.m_CurNetCheker != null)
        {
            DynamicUIManager.m_CurNetCheker.ConnectState(true);
        }
    }

    static void Recv_CLIENT_GET_WAVERANK_ACK(Packet recvPacket)
    {
        int iRecvRank = recvPacket.ReadInt();
        int iRecvRankPer = recvPacket.ReadInt();

        s.dbg(s.LogType.TCP, "iRank : " + iRecvRank.ToString() + "iRankPer : " + iRecvRankPer.ToString());

        // Values are stored only when both are nonzero and the ranking data exists, so a rank of 0
        // leaves the stored values unchanged. The special-mode panel is told to continue
        // regardless.
        if (iRecvRank != 0 && iRecvRankPer != 0 && RecvGlobalValue.g_kRecvWaveMyRankingData != null)
        {
            RecvGlobalValue.g_kRecvWaveMyRankingData.iRank = iRecvRank;
            RecvGlobalValue.g_kRecvWaveMyRankingData.iRankPer = iRecvRankPer;
        }

        if (Panel_SpecialMode.instance != null)
        {
            Panel_SpecialMode.instance.GetTcpRankNextFunc();
        }
    }

    static void Recv_CLIENT_GET_PVPRANK_ACK(Packet recvPacket)
    {
        int iRank = recvPacket.ReadInt();
        int iRankPer = recvPacket.ReadInt();

        s.dbg(s.LogType.TCP, "iRank : " + iRank.ToString() + "iRankPer : " + iRankPer.ToString());

        // Unlike the wave rank, both values go straight to the PvP panel with no zero check.
        if (PVPInfoPanel.m_kInst != null)
        {
            PVPInfoPanel.m_kInst.GetTcpRankNextFunc(iRank, iRankPer);
        }
    }
}
