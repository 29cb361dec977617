/*
 * Caches Unity assets in one static dictionary that every method here shares. The keys are load
 * paths or object names. Load reads from Resources and LoadFromBundle reads through BundleManager;
 * each returns the cached entry unless reload is true, and each stores only non-null results.
 * LoadFromFirst reads the cache but never adds to it. AddVfxCaching and AddSfxCaching key entries
 * by object name, so they share the key space with path-based loads. Clear and CacheClear empty
 * the whole map at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class GlobalFontInfo
{
    public Language					language;
	public UIFont                   basicFont;
    public UIFont                   titleFont;
}


public class ResourceManager : MonoBehaviour
{
	/// <summary>
	/// One entry per key. A cached path is returned for any later T, and the final `as T` gives
	/// null if the cached object is of another type.
	/// </summary>
	static Dictionary<string, UnityEngine.Object> resourceMap = new Dictionary<string, UnityEngine.Object>();
	
	public static T Load<T>( string path, bool reload = false ) where T : UnityEngine.Object
	{
		GameFramework.TraceMemoryUseLogStatic("ResourceManager.Load - before : "+ path);
		UnityEngine.Object asset = null;
		
		bool bCached = resourceMap.TryGetValue( path, out asset );
		
		// Reload drops the old entry first, so the Add below cannot hit a duplicate key.
		if( bCached && reload)
		{
			resourceMap.Remove(path);
			bCached = false;
		}
		
		if( !bCached )
		{
			asset = Resources.Load(path, typeof(T));

			// Failed loads are not cached, so a missing asset is looked up in Resources again on
			// every call and null is returned each time.
			if( asset != null )
			{
				GameFramework.TraceMemoryUseLogStatic("ResourceManager.Load - after : "+ path);
				resourceMap.Add( path, asset );
				
				string strLogMessage = "Resource Load.. type : "+ typeof(T).ToString() + ", path : " + path;
				// The SDK message is sent only while a framework instance exists; the debug log
				// below is written either way.
				if( GameFramework.Instance )
					GameFramework.Instance.SDK_Warring( strLogMessage );
				
				s.dbg( s.LogType.Resource, strLogMessage );
            }
		}
		
		return asset as T;
	}
	
	public static T LoadFromBundle<T>( string fromFile, string path, bool reload = false ) where T : UnityEngine.Object
	{
		GameFramework.TraceMemoryUseLogStatic("ResourceManager.LoadFromBundle - before : "+ path);
		UnityEngine.Object asset = null;
		
		bool bCached = resourceMap.TryGetValue( path, out asset );		
		MGDebug.LogWarning( eLogType.LogNM, "isCached : "+ bCached +", reload : "+ reload );
		
		// Same reload rule as Load: remove first so the later Add is safe.
		if( bCached && reload )
		{
			resourceMap.Remove(path);
			bCached = false;
		}
		
		if( !bCached )
		{
			asset = BundleManager.LoadObject<T>( fromFile, path );

			if( asset != null )
			{
				GameFramework.TraceMemoryUseLogStatic("ResourceManager.LoadFromBundle - after : "+ path);
				resourceMap.Add( path, asset );
				
				string strLogMessage = "Resource Load.. type : "+ typeof(T).ToString() + ", path : " + path;
				GameFramework.Instance.SDK_Warring( strLogMessage );
				
				s.dbg( s.LogType.Resource, strLogMessage );
            }
		}
		
		return asset as T;
	}
	
	public static T LoadFromFirst<T>( string fromFile, string path ) where T : UnityEngine.Object
	{		
		GameFramework.TraceMemoryUseLogStatic("ResourceManager.LoadFromFirst - before : "+ path);
		UnityEngine.Object asset = null;
		
		// On a miss the object comes from the bundle but is not stored, so repeated calls for that
		// path go to BundleManager each time.
		if( !resourceMap.TryGetValue( path, out asset ) )
		{
			asset = BundleManager.LoadObjectFromFirst<T>( fromFile, path );
			GameFramework.TraceMemoryUseLogStatic("ResourceManager.LoadFromFirst - after : "+ path);
		}
		
		return asset as T;
	}
	
	public static void AddVfxCaching( Transform obj )
	{
		// The first object cached under a name wins; later objects with the same name are ignored.
		if( obj != null && !resourceMap.ContainsKey( obj.name ) )
		{
			resourceMap.Add( obj.name, obj );
		}
	}
	
	public static void AddSfxCaching( AudioClip obj )
	{
		if( obj != null && !resourceMap.ContainsKey( obj.name ) )
		{
			resourceMap.Add( obj.name, obj );
		}
	}
	
	static public void Clear()
	{
		GameFramework.TraceMemoryUseLogStatic("ResourceManager.Clear - before");
		resourceMap.Clear();
		GameFramework.TraceMemoryUseLogStatic("ResourceManager.Clear - after");
	}
	
	/// <summary>
	/// With a framework instance, clearing runs as a coroutine that empties the map immediately.
	/// Without one, Clear runs synchronously.
	/// </summary>
	static public void CacheClear()
	{
		if( GameFramework.Instance )
		{
			GameFramework.Instance.StartCoroutine(CacheClearCoroutine());
		}
		else
		{
			Clear();
		}
	}
	
	static public System.Collections.IEnumerator CacheClearCoroutine()
	{
		GameFramework.TraceMemoryUseLogStatic("ResourceManager.CacheClearCoroutine - before");
		resourceMap.Clear();
		
		// Waiting one frame makes the "after" memory trace run in the next frame.
		yield return null;
		
		GameFramework.TraceMemoryUseLogStatic("ResourceManager.CacheClearCoroutine - after");
	}
}
