/*
 * Static logging front end. Each message is prefixed with its eLogType name, as "[Type] message".
 * It goes to the Unity console when UseLog is on and either showUnityLogAll or that type's entry
 * in showUnityLogs is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;


public sealed class MGDebug
{
	public static bool showUnityEngineLogAll = true;
    //디버그 메시지를 Unity 엔진 Log로 출력 할지 여부
    public static bool showUnityLogAll = true;

    //각각의 모드 출력을 제어하도록 배열로 구성
    public static bool[] showUnityLogs = new bool[20];

    /// <summary>
    /// ClearLogBuffer empties this builder by removing its full length.
    /// </summary>
    static StringBuilder stringBuilderForLog = new StringBuilder();

    public static bool UseLog = true;

    public static StringBuilder LogBuffer { get { return stringBuilderForLog; } }


    public static void Log(eLogType eLogType_, object message)
    {
		if (UseLog)
        {
            // With the || short-circuit, showUnityLogs is indexed only when showUnityLogAll is
            // false, and then the type's value must be below 20.
            if (showUnityLogAll || showUnityLogs[(int)eLogType_])
            {
                string str = string.Format("[{0}] {1}", eLogType_.ToString(), message);
                UnityEngine.Debug.Log(str);
            }
        }

		// Outside the UseLog check, so this call is reached on every Log call.
		s.dbg(eLogType_, message);
    }
	
	
	 public static void LogWarning(eLogType eLogType_, object message)
    {
		if(UseLog)
        {
            if (showUnityLogAll || showUnityLogs[(int)eLogType_])
            {
                string str = string.Format("[{0}] {1}", eLogType_.ToString(), message);
                UnityEngine.Debug.LogWarning(str);
            }
        }
    }

    public static void LogError(eLogType eLogType_, object message)
    {
		// Called before the UseLog check, so it runs for every error even with console output off.
		s.MGDebugOnLogError(message);
		if(UseLog)
        {
            if (showUnityLogAll || showUnityLogs[(int)eLogType_])
            {
                string str = string.Format("[{0}] {1}", eLogType_.ToString(), message);
                UnityEngine.Debug.LogError(str);
            }
        }
    }

    public static void ClearLogBuffer()
    {
        stringBuilderForLog.Remove(0, stringBuilderForLog.Length);
    }

    public static void AppendLine(eLogType eLogType_, string logMsg)
    {
    }

    public static void SaveLog(eLogType eLogType_, StringBuilder stringBuilderForLog)
    {
    }
}
