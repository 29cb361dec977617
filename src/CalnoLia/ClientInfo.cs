/*
 * Holds the client's server addresses as static state: the active master host and port, the active
 * chat and war server arrays, and a separate copy of each for the Korea, Japan and Global regions.
 * Setup code sizes a region's arrays with CreateTcpServerInfo or CreateWarServerInfo, fills them
 * with SetTcpServerInfo or SetWarServerIP, and sets its master address with SetMasterServerInfo.
 * ChangeServer then copies that region into the active fields. AsyncUpdate reads only the active
 * set, through m_hostAdress, m_port, GetTcpIp and GetTcpPort, and keeps the chosen server in
 * m_curChatServerIndex. The Create calls must come before the Set calls, because writes to missing
 * arrays or to indices outside them are dropped.
 */
using UnityEngine;


namespace CalnoLia
{
	public class ClientInfo
	{
		public static string m_hostAdress = "203.0.113.10";
		public static int m_port = 12001;
		
		/// <summary>
		/// Each active array comes from ChangeServer, which assigns a region's array by reference.
		/// After that, writes to that region's entries are also seen here.
		/// </summary>
		public static string[] m_chatHostAdress = null;
		public static int[] m_chatPort = null;
		public static string[] m_warHostAdress = null;
		public static int[] m_warPort = null;

		public static int m_chatServerCount = 0;
		public static int m_WarServerCount = 0;
		/// <summary>
		/// A value of -1 means no room is requested. AsyncUpdate sets one of these two and resets
		/// the other to -1.
		/// </summary>
		public static int m_wantChatRoom = -1;
		public static long m_wantGuildRoom = -1;

		/// <summary>
		/// Starts at -1, so the first smart connect always differs from it and opens a new chat
		/// connection. For example, room -1 maps to server 0.
		/// </summary>
		public static int m_curChatServerIndex = -1;
		/// <summary>
		/// This is the number of chat rooms per chat server and the divisor AsyncUpdate uses to
		/// turn a room number into a server index.
		/// </summary>
		public static int m_iMaxRoomCount = 500;
		public static int m_iMaxWarRoomCount = 100;




		public static string[] m_Korea_chatHostAdress = null;
		public static int[] m_Korea_chatPort = null;
		public static string[] m_Korea_warHostAdress = null;
		public static int[] m_Korea_warPort = null;

		public static int m_Korea_chatServerCount = 0;
		public static int m_Korea_WarServerCount = 0;

		public static string m_Korea_GameServerDomainCDN = "203.0.113.10";
		public static string m_Korea_hostAdress = "203.0.113.10";
		public static int m_Korea_port = 12001;
		public static int m_Korea_iMaxRoomCount = 500;
		public static int m_Korea_iMaxWarRoomCount = 100;

		public static string[] m_Japan_chatHostAdress = null;
		public static int[] m_Japan_chatPort = null;
		public static string[] m_Japan_warHostAdress = null;
		public static int[] m_Japan_warPort = null;

		public static int m_Japan_chatServerCount = 0;
		public static int m_Japan_WarServerCount = 0;

		public static string m_Japan_GameServerDomainCDN = "203.0.113.10";
		public static string m_Japan_hostAdress = "203.0.113.10";
		public static int m_Japan_port = 12001;
		public static int m_Japan_iMaxRoomCount = 500;
		public static int m_Japan_iMaxWarRoomCount = 100;


		public static string[] m_Global_chatHostAdress = null;
		public static int[] m_Global_chatPort = null;
		public static string[] m_Global_warHostAdress = null;
		public static int[] m_Global_warPort = null;

		public static int m_Global_chatServerCount = 0;
		public static int m_Global_WarServerCount = 0;

		public static string m_Global_GameServerDomainCDN = "203.0.113.10";
		public static string m_Global_hostAdress = "203.0.113.10";
		public static int m_Global_port = 12001;
		public static int m_Global_iMaxRoomCount = 500;
		public static int m_Global_iMaxWarRoomCount = 100;

		/// <summary>
		/// Makes one region the active set. It copies the CDN domain, the master host and port, and
		/// the room limits. The None-targeted Create calls only set m_chatServerCount and
		/// m_WarServerCount. The arrays they allocate are then replaced by the region's own arrays.
		/// An unlisted country changes nothing, but the current values are still logged.
		/// </summary>
		public static void ChangeServer(CDNcountry country)
		{
			switch (country)
			{
				default:
					break;
				
				case CDNcountry.KOREA:
				{
					GlobalVersionDefine.GameServerDomainCDN = m_Korea_GameServerDomainCDN;
					m_hostAdress = m_Korea_hostAdress;
					m_port = m_Korea_port;
					{
						CreateTcpServerInfo(CDNcountry.None, m_Korea_chatServerCount);
						m_iMaxRoomCount = m_Korea_iMaxRoomCount;
					}
					{
						CreateWarServerInfo(CDNcountry.None, m_Korea_WarServerCount);
						m_iMaxWarRoomCount = m_Korea_iMaxWarRoomCount;
					}

					m_chatHostAdress = m_Korea_chatHostAdress;
					m_chatPort = m_Korea_chatPort;
					m_warHostAdress = m_Korea_warHostAdress;
					m_warPort = m_Korea_warPort; 
				}
				break;

				case CDNcountry.JAPAN:
				{
					GlobalVersionDefine.GameServerDomainCDN = m_Japan_GameServerDomainCDN;
					m_hostAdress = m_Japan_hostAdress;
					m_port = m_Japan_port;
					{
						CreateTcpServerInfo(CDNcountry.None, m_Japan_chatServerCount);
						m_iMaxRoomCount = m_Japan_iMaxRoomCount;
					}
					{
						CreateWarServerInfo(CDNcountry.None, m_Japan_WarServerCount);
						m_iMaxWarRoomCount = m_Japan_iMaxWarRoomCount;
					}

					m_chatHostAdress = m_Japan_chatHostAdress;
					m_chatPort = m_Japan_chatPort;
					m_warHostAdress = m_Japan_warHostAdress;
					m_warPort = m_Japan_warPort;
				}
				break;

				case CDNcountry.GLOBAL:
				{
					GlobalVersionDefine.GameServerDomainCDN = m_Global_GameServerDomainCDN;
					m_hostAdress = m_Global_hostAdress;
					m_port = m_Global_port;
					{
						CreateTcpServerInfo(CDNcountry.None, m_Global_chatServerCount);
						m_iMaxRoomCount = m_Global_iMaxRoomCount;
					}
					{
						CreateWarServerInfo(CDNcountry.None, m_Global_WarServerCount);
						m_iMaxWarRoomCount = m_Global_iMaxWarRoomCount;
					}

					m_chatHostAdress = m_Global_chatHostAdress;
					m_chatPort = m_Global_chatPort;
					m_warHostAdress = m_Global_warHostAdress;
					m_warPort = m_Global_warPort;
				}
				break;
				
			}

			s.dbg(s.LogType.ChangeServer, "GlobalVersionDefine.GameServerDomainCDN  : " + GlobalVersionDefine.GameServerDomainCDN);
			s.dbg(s.LogType.ChangeServer, "m_hostAdress  : " + m_hostAdress);
			s.dbg(s.LogType.ChangeServer, "m_port  : " + m_port);
			
			s.dbg(s.LogType.ChangeServer, "m_chatServerCount  : " + m_chatServerCount);
			// The loop is bounded by the count, not by the array length, so the count and the
			// arrays come from the same region here.
			for(int i = 0; i < m_chatServerCount; ++i)
			{
				s.dbg(s.LogType.ChangeServer, "m_chatHostAdress" + i + "  : " + m_chatHostAdress[i]);
				s.dbg(s.LogType.ChangeServer, "m_chatPort" + i + "  : " + m_chatPort[i]);
			}
			
			s.dbg(s.LogType.ChangeServer, "m_WarServerCount  : " + m_WarServerCount);
			for(int i = 0; i < m_WarServerCount; ++i)
			{
				s.dbg(s.LogType.ChangeServer, "m_warHostAdress" + i + "  : " + m_warHostAdress[i]);
				s.dbg(s.LogType.ChangeServer, "m_warPort" + i + "  : " + m_warPort[i]);
			}
			s.dbg(s.LogType.ChangeServer, "m_iMaxRoomCount  : " + m_iMaxRoomCount);
			s.dbg(s.LogType.ChangeServer, "m_iMaxWarRoomCount  : " + m_iMaxWarRoomCount);			
		}

		/// <summary>
		/// None writes the active master address directly. A region value writes only that region's
		/// copy, which takes effect at its next ChangeServer. Any other value is ignored.
		/// </summary>
		public static void SetMasterServerInfo(CDNcountry country, string strIp, int iPort)
		{
			switch (country)
			{
				default:
					break;

				case CDNcountry.None:
					m_hostAdress = strIp;
					m_port = iPort;
					break;

				case CDNcountry.KOREA:
					m_Korea_hostAdress = strIp;
					m_Korea_port = iPort;
					break;

				case CDNcountry.JAPAN:
					m_Japan_hostAdress = strIp;
					m_Japan_port = iPort;
					break;

				case CDNcountry.GLOBAL:
					m_Global_hostAdress = strIp;
					m_Global_port = iPort;
					break;				
			}
		}

		/// <summary>
		/// Replaces the chosen set's chat arrays with new ones of the given size and stores the
		/// count. Earlier entries are discarded, and new entries are null hosts and 0 ports until
		/// SetTcpServerInfo fills them. A negative count makes the array allocation throw
		/// OverflowException.
		/// </summary>
		public static void CreateTcpServerInfo(CDNcountry country, int iServerCount)
		{
			switch (country)
			{
				default:
					break;

				case CDNcountry.None:
					m_chatHostAdress = null;
					m_chatPort = null;
					m_chatServerCount = iServerCount;
					m_chatHostAdress = new string[iServerCount];
					m_chatPort = new int[iServerCount];
					break;

				case CDNcountry.KOREA:
					m_Korea_chatHostAdress = null;
					m_Korea_chatPort = null;
					m_Korea_chatServerCount = iServerCount;
					m_Korea_chatHostAdress = new string[iServerCount];
					m_Korea_chatPort = new int[iServerCount];
					break;

				case CDNcountry.JAPAN:
				{
					m_Japan_chatHostAdress = null;
					m_Japan_chatPort = null;
					m_Japan_chatServerCount = iServerCount;
					m_Japan_chatHostAdress = new string[iServerCount];
					m_Japan_chatPort = new int[iServerCount];
				}
				break;

				case CDNcountry.GLOBAL:
				{
					m_Global_chatHostAdress = null;
					m_Global_chatPort = null;
					m_Global_chatServerCount = iServerCount;
					m_Global_chatHostAdress = new string[iServerCount];
					m_Global_chatPort = new int[iServerCount];
				}
				break;
			}
		}

		/// <summary>
		/// Both arrays must exist and the index must fit both lengths. For example, with 3 hosts
		/// and 3 ports, index 3 is rejected.
		/// </summary>
		private static bool IsValidServerIndex(string[] hosts, int[] ports, int iIndex)
		{
			return null != hosts && null != ports && iIndex >= 0 && iIndex < hosts.Length && iIndex < ports.Length;
		}

		/// <summary>
		/// Stores one chat server's address in the chosen set. It writes nothing if the arrays are
		/// missing or the index is out of range, so the matching CreateTcpServerInfo call must come
		/// first.
		/// </summary>
		public static void SetTcpServerInfo(CDNcountry country, int iIndex, string strIp, int iPort)
		{
			switch (country)
			{
				default:
					break;

				case CDNcountry.None:
					if (IsValidServerIndex(m_chatHostAdress, m_chatPort, iIndex))
					{
						m_chatHostAdress[iIndex] = strIp;
						m_chatPort[iIndex] = iPort;
					}
					break;

				case CDNcountry.KOREA:
				{
					if (IsValidServerIndex(m_Korea_chatHostAdress, m_Korea_chatPort, iIndex))
					{
						m_Korea_chatHostAdress[iIndex] = strIp;
						m_Korea_chatPort[iIndex] = iPort;
					}
				}
				break;

				case CDNcountry.JAPAN:
				{
					if (IsValidServerIndex(m_Japan_chatHostAdress, m_Japan_chatPort, iIndex))
					{
						m_Japan_chatHostAdress[iIndex] = strIp;
						m_Japan_chatPort[iIndex] = iPort;
					}
				}
				break;

				case CDNcountry.GLOBAL:
				{
					if (IsValidServerIndex(m_Global_chatHostAdress, m_Global_chatPort, iIndex))
					{
						m_Global_chatHostAdress[iIndex] = strIp;
						m_Global_chatPort[iIndex] = iPort;
					}
				}
				break;
			}
		}

		/// <summary>
		/// This works the same way as CreateTcpServerInfo, but for the war server arrays and
		/// m_WarServerCount.
		/// </summary>
		public static void CreateWarServerInfo(CDNcountry country, int iServerCount)
		{
			switch (country)
			{
				default:
					break;

				case CDNcountry.None:
					m_warHostAdress = null;
					m_warPort = null;
					m_WarServerCount = iServerCount;
					m_warHostAdress = new string[iServerCount];
					m_warPort = new int[iServerCount];
					break;

				case CDNcountry.KOREA:
					m_Korea_warHostAdress = null;
					m_Korea_warPort = null;
					m_Korea_WarServerCount = iServerCount;
					m_Korea_warHostAdress = new string[iServerCount];
					m_Korea_warPort = new int[iServerCount];
					break;

				case CDNcountry.JAPAN:
					m_Japan_warHostAdress = null;
					m_Japan_warPort = null;
					m_Japan_WarServerCount = iServerCount;
					m_Japan_warHostAdress = new string[iServerCount];
					m_Japan_warPort = new int[iServerCount];
					break;
			
				case CDNcountry.GLOBAL:
					m_Global_warHostAdress = null;
					m_Global_warPort = null;
					m_Global_WarServerCount = iServerCount;
					m_Global_warHostAdress = new string[iServerCount];
					m_Global_warPort = new int[iServerCount];
					break;
			}
		}

		/// <summary>
		/// Stores one war server's address. It ignores the write if the index is outside the arrays
		/// made by CreateWarServerInfo.
		/// </summary>
		public static void SetWarServerIP(CDNcountry country, int iIndex, string strIp, int iPort)
		{
			switch (country)
			{
				default:
					break;

				case CDNcountry.None:
					if (IsValidServerIndex(m_warHostAdress, m_warPort, iIndex))
					{
						m_warHostAdress[iIndex] = strIp;
						m_warPort[iIndex] = iPort;
					}
					break;

				case CDNcountry.KOREA:
				{
					if (IsValidServerIndex(m_Korea_warHostAdress, m_Korea_warPort, iIndex))
					{
						m_Korea_warHostAdress[iIndex] = strIp;
						m_Korea_warPort[iIndex] = iPort;
					}
				}
				break;

				case CDNcountry.JAPAN:
				{
					if (IsValidServerIndex(m_Japan_warHostAdress, m_Japan_warPort, iIndex))
					{
						m_Japan_warHostAdress[iIndex] = strIp;
						m_Japan_warPort[iIndex] = iPort;
					}
				}
				break;

				case CDNcountry.GLOBAL:
				{
					if (IsValidServerIndex(m_Global_warHostAdress, m_Global_warPort, iIndex))
					{
						m_Global_warHostAdress[iIndex] = strIp;
						m_Global_warPort[iIndex] = iPort;
					}
				}
				break;
			}
		}

		/// <summary>
		/// An out-of-range index falls back to the first active chat host. For example, -1 returns
		/// entry 0.
		/// </summary>
		public static string GetTcpIp(int iIndex)
		{
			if (iIndex < 0 || iIndex >= (int)m_chatHostAdress.Length)
			{
				return m_chatHostAdress[0];		// defualt Value
			}
			else
			{
				return m_chatHostAdress[iIndex];
			}
		}

		/// <summary>
		/// The range is checked against the host array's length. Out of range, it returns the fixed
		/// port 12001 instead of entry 0.
		/// </summary>
		public static int GetTcpPort(int iIndex)
		{
			if (iIndex < 0 || iIndex >= (int)m_chatHostAdress.Length)
			{
				return 12001;		// defualt Value
			}
			else
			{
				return m_chatPort[iIndex];
			}
		}

		/// <summary>
		/// An out-of-range index falls back to the first active war host.
		/// </summary>
		public static string GetWarTcpIp(int iIndex)
		{
			if (iIndex < 0 || iIndex >= (int)m_warHostAdress.Length)
			{
				return m_warHostAdress[0];		// defualt Value
			}
			else
			{
				return m_warHostAdress[iIndex];
			}
		}

		/// <summary>
		/// An out-of-range index falls back to the first active war port, checked against the port
		/// array's length.
		/// </summary>
		public static int GetWarTcpPort(int iIndex)
		{
			if (iIndex < 0 || iIndex >= (int)m_warPort.Length)
			{
				return m_warPort[0];		// defualt Value
			}
			else
			{
				return m_warPort[iIndex];
			}
		}
	}
}
