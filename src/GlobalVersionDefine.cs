/// <summary>
/// Build and server settings shared by the whole client. The bundle switches decide whether tables,
/// strings and scenes come from patched asset bundles or from the local Resources folder.
/// </summary>
public class GlobalVersionDefine
{
	// false runs without the game server: packets are not sent
	public static bool g_bIsNetwork = true;

	// tables, strings and objects from the patched "Table"/"String" bundles instead of Resources
	public static bool g_bIsUseBundle = false;

	// the scene patch is checked against the CDN's version lists in the loading scene
	public static bool g_bIsUseSceneBundle = true;

	public static Language g_eSelectLanguage = Language.Korean;

	// Web server URL of the selected service area; the CDN info (ServiceManager) and the server
	// choice (CalnoLia.ClientInfo) set it.
	public static string GameServerDomainCDN = string.Empty;

	/// <summary>
	/// Web server the packets go to: the CDN's address, or the build's own GameServerDomain when
	/// BuildInfo turns UsingGameServerDomainCDN off.
	/// </summary>
	public static string GameServerDomain
	{
		get
		{
			BuildInfo info = ServiceManager.buildInfo;
			if (info != null && info.UsingGameServerDomainCDN == false)
				return info.GameServerDomain;

			return GameServerDomainCDN;
		}
	}
}
