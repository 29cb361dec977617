/*
 * Runs the client's network loop as a persistent scene object: Start does one-time packet setup
 * and loads the logo scene, and InitAsync later connects to the master server, starts the
 * health-check timer and sets the ready flag. Until that flag is set, Update does nothing. After
 * that, Update first consumes the one-shot "connected" flags from Client, then every 1500 on the
 * timer checks the connection and reconnects to the current chat server on failure, and otherwise
 * parses pending packets each frame. The static connect helpers pick a chat server from ClientInfo
 * and either reconnect or ask the current server to change room.
 */
using System.Net.Sockets;
using UnityEngine;
using CalnoLia;



public class AsyncUpdate : MonoBehaviour
{
	/// <summary>
	/// Stays false until InitAsync runs, so Update skips all network work before the master
	/// connection is started.
	/// </summary>
	private static bool ms_bInit = false;
	private static TimeHelper ms_kTimer;
	/// <summary>
	/// When true, a failed connection check does not reconnect to the chat server; each Connect
	/// method clears it.
	/// </summary>
	public static bool ms_bTryGuildWar = false;


	static AsyncUpdate Instance=null;
	/// <summary>
	/// Finds the first AsyncUpdate in the loaded scenes on first use and caches it; it stays null
	/// if none exists.
	/// </summary>
	public static AsyncUpdate kInst
	{
		get
		{
			if (Instance == null)
			{	Instance = FindObjectOfType(typeof(AsyncUpdate)) as AsyncUpdate;	}
			
			return Instance;
		}
	}
	void Awake()
	{
		// Keeps this object alive through the LoadLevel call in Start, so packet processing
		// continues across scenes.
		DontDestroyOnLoad(this);
	}

	// Use this for initialization
	void Start()
	{
		if (false == ms_bInit)
		{
			Packet.Init();

			Application.LoadLevel("SceneLogo");
			s.dbg(s.LogType.SceneLoad, "SceneLoading");
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (false == ms_bInit)
		{
			return;
		}

		// Each successful connect sends one client-info request, and the rest of that frame is
		// skipped.
		if (true == Client.m_MasterConnected)
		{
			Client.m_MasterConnected = false;
			RecvGlobalValue.Send_CLIENT_INFO_UPDATE_REQ();
			return;
		}
		else if (true == Client.m_LoginConnected)
		{
			Client.m_LoginConnected = false;
			RecvGlobalValue.Send_CLIENT_INFO_UPDATE_REQ();
			return;
		}

		// A failing Client.Update marks the net checker disconnected and reconnects to the chat
		// server at the current index.
		if (null != ms_kTimer && 1500 < ms_kTimer.GetElapsedTimeInt())
		{
			ms_kTimer.Reset();

			if (false == Client.Update())
			{
				if (null != DynamicUIManager.m_CurNetCheker)
				{
					DynamicUIManager.m_CurNetCheker.ConnectState(false);
				}

				if (false == ms_bTryGuildWar)
				{
					ConnectChatServer(ClientInfo.m_curChatServerIndex);
				}

				return;
			}
		}

		PacketProcess.PacketParsing();
	}


	public void InitAsync()
	{
		ConnectMasterServer();

		if (null == ms_kTimer)
		{
			ms_kTimer = new TimeHelper(true, true);
		}
		ms_kTimer.Reset();

		ms_bInit = true;
	}

	public static void ResetTimer()
	{
		if (null != ms_kTimer)
		{
			ms_kTimer.Reset();
		}
	}

	public static void ConnectMasterServer()
	{
		ms_bTryGuildWar = false;

		Client.Close();
		Client.ConnectMasterServer_Async(ClientInfo.m_hostAdress, ClientInfo.m_port); // 마스터서버의 주소와 포트
	}

	public static void ConnectChatServer(int iIndex)
	{
		// Restarting the timer gives the new connection a full 1500 before Update checks it again.
		ResetTimer();

		ClientInfo.m_curChatServerIndex = iIndex;
		ms_bTryGuildWar = false;

		string strIp = ClientInfo.GetTcpIp(iIndex);
		int iPort = ClientInfo.GetTcpPort(iIndex);
		
		Client.Close();
		Client.ConnectLoginServer_Async(strIp, iPort);
	}

	public static void ConnectChatServerSmart(int iWantRoom = -1)
	{
		ResetTimer();

		ClientInfo.m_wantChatRoom = iWantRoom;
		ClientInfo.m_wantGuildRoom = -1;
		// C# integer division picks the server, for example room 1234 with 500 rooms per server
		// gives index 2. The default of -1 gives index 0, because division truncates toward zero.
		int iChatServerIndex = ClientInfo.m_wantChatRoom / ClientInfo.m_iMaxRoomCount;
		if (iChatServerIndex != ClientInfo.m_curChatServerIndex)
		{
			ConnectChatServer(iChatServerIndex);
		}
		else
		{
			TcpPacketSend.kInst.Send_CLIENT_ROOM_CHANGE_REQ(iWantRoom);
		}
	}

	public static void ConnectChatServerGuildSmart(long iGuildSeq)
	{
		ResetTimer();

		ClientInfo.m_wantGuildRoom = iGuildSeq;
		ClientInfo.m_wantChatRoom = -1;

		// The guild sequence is spread over the chat servers by remainder, for example 17 % 3
		// gives index 2. A server count of 0 throws DivideByZeroException.
		int iGuildChatServerIndex = (int)(iGuildSeq % ClientInfo.m_chatServerCount);
		if (iGuildChatServerIndex != ClientInfo.m_curChatServerIndex)
		{
			ConnectChatServer(iGuildChatServerIndex);
		}
		else
		{
			TcpPacketSend.kInst.Send_CLIENT_GUILDROOM_CHANGE_REQ(iGuildSeq);
		}
	}
}
