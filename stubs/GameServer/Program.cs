// Command line of the game-server stand-in (web packet server + CDN on one HTTP port, TCP chat / guild-war ports), 127.0.0.1 only.
using System;
using System.Linq;
using System.Threading;

namespace GameServer
{
	static class Program
	{
		// --http-port 18080 --tcp-ports 18101 --replies DIR[:DIR...] --cdn DIR   (port 0 = any free port)
		static int Main(string[] args)
		{
			int httpPort = 18080;
			int[] tcpPorts = { 18101 };
			string replies = Server.DefaultReplies;
			string cdn = Server.DefaultCdn;
			for (int i = 0; i < args.Length; i += 2)
			{
				switch (i + 1 < args.Length ? args[i] : null)
				{
					case "--http-port": httpPort = int.Parse(args[i + 1]); break;
					case "--tcp-ports": tcpPorts = args[i + 1].Split(',').Select(int.Parse).ToArray(); break;
					case "--replies": replies = args[i + 1]; break;
					case "--cdn": cdn = args[i + 1]; break;
					default:
						Console.Error.WriteLine("usage: GameServer [--http-port P] [--tcp-ports A,B] [--replies DIR] [--cdn DIR]");
						return 2;
				}
			}

			Server server = new Server(replies, cdn, httpPort, tcpPorts);
			server.Log("[server] web + cdn " + server.Url + " (replies " + replies + ", cdn " + cdn + ")");
			for (int i = 0; i < server.TcpPorts.Length; i++)
				server.Log("[server] tcp " + (i + 1) + " 127.0.0.1:" + server.TcpPorts[i]);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
