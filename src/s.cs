/*
 * Static logger that appends timestamped lines to log_.txt in Application.temporaryCachePath; dbg,
 * wrn and err also echo them to the Unity console. Each public entry point returns at once unless
 * both LocalVersion.g_bCDNDebugMode and g_bLocalDebugMode are true. LogType messages are filtered
 * against the flag mask in lType, and eLogType messages by MGLogAll or the showMGLogs switches.
 * Messages are formatted through Tostring and Tolog, and Writeln flushes after every line.
 */
using UnityEngine;
using System;
using System.IO;

public static class s
{
    /// <summary>
    /// Each member is a distinct power of two, so values can be combined with | into the lType
    /// mask.
    /// </summary>
    public enum LogType
    {
        None = 1,
        All = 2,
        Exception = 4,

        Resource = 8,
        LoadFile = 16,

        WebServer = 32,
        AddPanel = 64,
        LoadingViewLog = 128,
        TCP = 256,
        BundleVersion = 512,
        SceneLoad = 1024,
        PlayerStat = 2048,
        SDK = 4096,
        GuildTCP = 8192,
        Mission = 16384,
        BuildInfo = 32768,
        Error = 65536,
        GuildShop = 131072,
        TutoClear = 262144,
        FenretoLog = 524288,
        ChangeServer = 1048576,

    }

	/// <summary>
	/// The file is created when the class is first used, even if the debug flags then keep anything
	/// from being written.
	/// </summary>
	private static TextWriter s_logw = File.CreateText(Application.temporaryCachePath + "/log_.txt");
	/// <summary>
	/// Shared counter that numbers every formatted entry across all overloads; Tolog increments it.
	/// </summary>
	private static long s_logid = 0;
    //--------------------------------------------
    public static LogType lType = LogType.None;

    public static bool bLog = true;

	public static bool MGLogAll = false;
	/// <summary>
	/// Indexed by the integer value of an eLogType, so only values 0 to 19 fit.
	/// </summary>
	public static bool[] showMGLogs = new bool[20];

    /// <summary>
    /// Start time in 100-nanosecond file-time ticks, read by Sec.
    /// </summary>
    private static long s_ts = DateTime.Now.ToFileTimeUtc();
    //--------------------------------------------
    public static void Writeln( string s )
    {
		if( !LocalVersion.g_bCDNDebugMode || !LocalVersion.g_bLocalDebugMode) return;
		
		// Flushing after each line keeps the file current even if Close is never reached.
		s_logw.WriteLine (s);
		s_logw.Flush();		
    }

    public static void Close()
    {
		if (!LocalVersion.g_bCDNDebugMode || !LocalVersion.g_bLocalDebugMode) return;

		// After this the shared writer is closed, so Close belongs at shutdown.
		s_logw.Close ();	
    }

    public static double Sec()
    {
		// Ticks since class initialization times 1e-7 gives seconds; for example, 25,000,000 ticks
		// is 2.5 seconds.
		return (System.DateTime.Now.ToFileTimeUtc() - s_ts) * (1.0f / 10000000f);
    }

    public static string Tolog( string c, LogType type, string s )
    {
        // Produces, for example, [Num:5 t:14 m:3 s:9][LogType:dbg(TCP)][text]. Only the hour,
        // minute and second of the time are recorded.
        string s0 = string.Format ("Num:{0} t:{1} m:{2} s:{3}", ++s_logid, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
        return string.Format("[{0}][LogType:{1}({2})][{3}]", s0, c, type, s);
    }
    public static string Tolog(string c, eLogType type, string s)
    {
        string s0 = string.Format("Num:{0} t:{1} m:{2} s:{3}", ++s_logid, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
        return string.Format("[{0}][MGLogType:{1}({2})][{3}]", s0, c, type, s);
    }
    //--------------------------------------------
    public static string Tostring( object [] a )
    {
        string s = string.Empty;
        foreach( object o in a )
        {
            // Joins the items with no separator and prints null items as <null>, so ("id=", 7,
            // null) becomes id=7<null>.
            s += ( o != null ) ? o.ToString() : "<null>";
        }
        return s;
    }
    public static string Tostring( byte [] a )
    {
        string s = string.Empty;
        foreach( byte b in a )
        {
            // Writes each byte as a space and two upper-case hex digits: {0x0A, 0xFF} gives " 0A
            // FF".
            s += " " + b.ToString( "X2" );
        }
        return s;
    }
    //--------------------------------------------
    public static void log( LogType type, params object [] a )
    {
        if (!LocalVersion.g_bCDNDebugMode || !LocalVersion.g_bLocalDebugMode) return;

        // A mask of None turns LogType output off. Otherwise All, or a mask of exactly Exception,
        // passes everything, and any other mask passes a message only when every bit of its type
        // is set in lType.
        if( lType == LogType.None )
            return;

        if( lType == LogType.All || ( lType & type ) == type || lType == LogType.Exception )
        {
            string s = Tolog( "log", type, Tostring( a ) );
            Writeln( s );
        }
    }
    public static void log( LogType type, byte[] a )
    {
		if (!LocalVersion.g_bCDNDebugMode || !LocalVersion.g_bLocalDebugMode) return;

        if( lType == LogType.None )
            return;

        if( lType == LogType.All || ( lType & type ) == type || lType == LogType.Exception )
        {
            string s = Tolog( "log", type, Tostring( a ) );
            Writeln( s );
        }
    }
    //--------------------------------------------
    public static void dbg( LogType type, params object [] a )
    {
        if (!LocalVersion.g_bCDNDebugMode || !LocalVersion.g_bLocalDebugMode) return;

        if( lType == LogType.None )
            return;

        if( lType == LogType.All || ( lType & type ) == type || lType == LogType.Exception )
        {
            string s = Tolog( "dbg", type, Tostring( a ) );

            Writeln( s );
            // Same filter as log, with the line also echoed to the console through Debug.Log.
            Debug.Log( s );
        }
    }
    public static void dbg( LogType type, byte [] a )
    {
        if (!LocalVersion.g_bCDNDebugMode || !LocalVersion.g_bLocalDebugMode) return;

        if( lType == LogType.None )
            return;

        if( lType == LogType.All || ( lType & type ) == type || lType == LogType.Exception )
        {
            string s = Tolog( "dbg", type, Tostring( a ) );
            Writeln( s );
            Debug.Log( s );
        }
    }

	public static void dbg(eLogType eLogType_, object message)
	{
        if (!LocalVersion.g_bCDNDebugMode || !LocalVersion.g_bLocalDebugMode) return;

		// Filtered independently of lType: MGLogAll passes every eLogType, and otherwise the
		// per-type switch decides.
		if (MGLogAll == true || showMGLogs [(int)eLogType_] == true)
		{
			string s = Tolog( "dbg", eLogType_, string.Format("{0}", message));
			
			Writeln( s );
			Debug.Log( s );

		}
	}
    //--------------------------------------------
    public static void wrn( LogType type, params object [] a )
    {
        if (!LocalVersion.g_bCDNDebugMode || !LocalVersion.g_bLocalDebugMode) return;

        if( lType == LogType.None )
            return;

        if( lType == LogType.All || ( lType & type ) == type || lType == LogType.Exception )
        {
            string s = Tolog( "wrn", type, Tostring( a ) );
            Writeln( s );
            Debug.LogWarning( s );
        }
    }
    public static void wrn( LogType type, byte [] a )
    {
        if (!LocalVersion.g_bCDNDebugMode || !LocalVersion.g_bLocalDebugMode) return;

        if( lType == LogType.None )
            return;

        if( lType == LogType.All || ( lType & type ) == type || lType == LogType.Exception )
        {
            string s = Tolog( "wrn", type, Tostring( a ) );
            Writeln( s );
            Debug.LogWarning( s );
        }
    }
    //--------------------------------------------
    public static void err( LogType type, params object[] a )
    {
        if (!LocalVersion.g_bCDNDebugMode || !LocalVersion.g_bLocalDebugMode) return;

        // Errors skip the None check and pass whenever their type includes the Exception bit,
        // whatever lType holds; other errors face the same mask test as log.
        if( lType == LogType.All || ( lType & type ) == type || ( type & LogType.Exception ) == LogType.Exception )
        {
            string s = Tolog( "err", type, Tostring( a ) );
            Writeln( s );
            Debug.LogError( s );
        }
    }
    public static void err( LogType type, byte[] a )
    {
        if (!LocalVersion.g_bCDNDebugMode || !LocalVersion.g_bLocalDebugMode) return;

        if( lType == LogType.All || ( lType & type ) == type || ( type & LogType.Exception ) == LogType.Exception )
        {
            string s = Tolog( "err", type, Tostring( a ) );
            Writeln( s );
            Debug.LogError( s );
        }
    }
    //--------------------------------------------

    public static void MGDebugOnLogError( object message )
    {
        if (!LocalVersion.g_bCDNDebugMode || !LocalVersion.g_bLocalDebugMode) return;

        // Only the two debug flags gate this call; lType and the eLogType switches are not
        // consulted.
        Debug.LogError( message );
    }
    public static void MGDebugOnLogError( object message, UnityEngine.Object context)
    {
        if (!LocalVersion.g_bCDNDebugMode || !LocalVersion.g_bLocalDebugMode) return;

        Debug.LogError( message, context);
    }
}
