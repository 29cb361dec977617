/*
 * Acts as a transit scene whose behaviour depends on two static fields set before it loads. Start
 * forces a garbage collection. When g_nMode is 0, the default, it runs CleanCacheAndRestart. Any
 * other mode loads g_strSceneName, or SceneMain_2D when that name is empty.
 */
using UnityEngine;
using System.Collections;

public class SceneEmpty : MonoBehaviour 
{
	public	static	int			g_nMode		=	0;	// 0 : CleanCacheAndRestart

	public static string g_strSceneName = string.Empty;

	void Start () 
	{
		System.GC.Collect();
		if (g_nMode == 0)
		{
			StartCoroutine(CleanCacheAndRestart());
		}
		else
		{
			if(g_strSceneName.Length == 0)
			{
				Debug.LogError( "if( g_strSceneName.Length == 0)" );
				GameFramework.Instance.GotoScene( "SceneMain_2D", false, false );
			}
			else
			{
				GameFramework.Instance.GotoScene( g_strSceneName, false, false );
				g_strSceneName = string.Empty;	//계속 이동하는 문제로 해당 문자열 Empty로 밀어줌
			}
		}
	}

	/// <summary>
	/// Clears the asset cache and waits until Caching.ready is true and one more frame has ended.
	/// Only then does it terminate BundleManager, reset the LoadingCharSelectScene first-entry
	/// flags and the received data, and load SceneLoading.
	/// </summary>
	public static IEnumerator CleanCacheAndRestart() 
	{
		Caching.CleanCache();

		while (!Caching.ready) yield return null;

		yield return new WaitForEndOfFrame();

		BundleManager.Terminate();

		LoadingCharSelectScene.m_bRealFirst = true;
		LoadingCharSelectScene.m_bFirst = true;
		LoadingCharSelectScene.m_bFirstFriend = true;

        RecvGlobalValue.ClearAllRecvData();
        
		Application.LoadLevel("SceneLoading");
        
        s.dbg(s.LogType.SceneLoad, "SceneLoading");
	}

	void path()
	{
		Debug.Log("AAAA : Application.persistentDataPath : " + Application.persistentDataPath);
		Debug.Log("AAAA : Application.dataPath : " + Application.dataPath);
		Debug.Log("AAAA : Application.streamingAssetsPath : " + Application.streamingAssetsPath);
		Debug.Log("AAAA : Application.temporaryCachePath : " + Application.temporaryCachePath);
	}
}
