using UnityEngine;
using System.Globalization;
using System.IO;

/// <summary>
/// Device queries the framework makes through GameFramework.nativeUtil: free storage, the native
/// screen height, network state, the system locale and the Game Center sign-in. Off a phone they
/// are answered from the machine the game runs on; Game Center exists only on iOS, so there the
/// player is never signed in.
/// </summary>
public class NativeUtil
{
	/// <summary>
	/// Free bytes on the drive that holds the patch folder.
	/// </summary>
	public long GetUsableDiskSpace()
	{
		string strRoot = Path.GetPathRoot(Path.GetFullPath(Application.persistentDataPath));
		return new DriveInfo(strRoot).AvailableFreeSpace;
	}

	/// <summary>
	/// Height of the display in native pixels; without a separate native surface it is the
	/// engine's screen height.
	/// </summary>
	public float GetScreenHeight()
	{
		return Screen.height;
	}

	public bool IsOnline()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public bool IsConnectedWifi()
	{
		return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	/// <summary>
	/// System locale in the native form, e.g. "zh_CN" or "en_US".
	/// </summary>
	public string GetLanguage()
	{
		return CultureInfo.CurrentUICulture.Name.Replace('-', '_');
	}

	public bool IsPlayerAuthenticated()
	{
		return false;
	}

	public void CallAppleGameCenterApp()
	{
		Debug.LogWarning("NativeUtil : no Game Center app on " + Application.platform);
	}
}
