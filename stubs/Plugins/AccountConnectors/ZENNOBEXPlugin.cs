// Stands in for the GameCenter / Google+ / Facebook account connectors (ZENNOBEXPlugin): no provider is reachable, so each connection fails.
public class ZENNOBEXPlugin
{
	public static readonly ZENNOBEXPlugin instance = new ZENNOBEXPlugin();

	void Connect(NMChannel channel) { NMSession.GetInstance().ConnectToChannel(channel, NMSDKPlugin.instance.OnConnectChannel); }

	public void ConnectionGooglePlus(bool login) { Connect(NMChannel.GooglePlus); }
	public void ConnectionAppleGameCenter(bool login) { Connect(NMChannel.AppleGameCenter); }
	public void ConnectionFaceBook(bool login) { Connect(NMChannel.Facebook); }
	public void ConnectionEveryFenreto(bool login) { Connect(NMChannel.EveryFenreto); }
}
