// Stands in for the game's web packet server and its CDN (one HTTP port), and starts the TCP chat / guild-war stand-ins; 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
	public sealed class Server : IDisposable
	{
		public static readonly string DefaultReplies = Path.Combine(AppContext.BaseDirectory, "replies");
		public static readonly string DefaultCdn = Path.Combine(AppContext.BaseDirectory, "cdn");

		// the client's web packet encoding (WebPacketModule.Encrypt / Decrypt)
		static readonly byte[] ms_key = Encoding.UTF8.GetBytes("12345678901234567890123456789012");
		static readonly byte[] ms_iv = Encoding.UTF8.GetBytes("1234567890123456");

		readonly string[] m_replies;
		readonly string m_cdn;
		readonly TextWriter m_log;
		readonly TcpListener m_http;
		readonly List<ChatServer> m_tcp = new List<ChatServer>();
		readonly Dictionary<string, int> m_replyCount = new Dictionary<string, int>();
		readonly GuildWars m_wars;

		public int HttpPort { get; }
		public int[] TcpPorts { get; }
		/// <summary>Web game server domain and CDN root: http://127.0.0.1:port/</summary>
		public string Url => "http://127.0.0.1:" + HttpPort + "/";

		/// <summary>Port 0 picks a free port. Web replies come from repliesDir/PROTOCOL.json (several folders joined by
		/// Path.PathSeparator: the first that has the protocol answers it), CDN files from cdnDir.</summary>
		public Server(string repliesDir, string cdnDir, int httpPort, int[] tcpPorts, TextWriter log = null)
		{
			m_replies = Array.ConvertAll(repliesDir.Split(Path.PathSeparator), Path.GetFullPath);
			m_cdn = Path.GetFullPath(cdnDir) + Path.DirectorySeparatorChar;
			m_log = TextWriter.Synchronized(log ?? Console.Out);
			m_wars = new GuildWars(this);

			m_http = new TcpListener(IPAddress.Loopback, httpPort);
			m_http.Start();
			HttpPort = ((IPEndPoint)m_http.LocalEndpoint).Port;
			TcpPorts = new int[tcpPorts.Length];
			for (int i = 0; i < tcpPorts.Length; i++)
			{
				ChatServer chat = new ChatServer(this, tcpPorts[i]);
				m_tcp.Add(chat);
				TcpPorts[i] = chat.Port;
			}
			Task.Run(AcceptHttp);
		}

		public void Log(string line)
		{
			m_log.WriteLine(line);
			m_log.Flush();
		}

		internal IEnumerable<ChatServer> ChatServers => m_tcp;

		public void Dispose()
		{
			m_http.Stop();
			foreach (ChatServer chat in m_tcp)
				chat.Stop();
		}

		async Task AcceptHttp()
		{
			while (true)
			{
				TcpClient client;
				try { client = await m_http.AcceptTcpClientAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => ServeHttp(client));
			}
		}

		// one request per connection (Connection: close)
		void ServeHttp(TcpClient client)
		{
			using (client)
			{
				try
				{
					NetworkStream stream = client.GetStream();
					BufferedStream input = new BufferedStream(stream);
					StringBuilder head = new StringBuilder();
					while (!head.ToString().EndsWith("\r\n\r\n"))
					{
						int b = input.ReadByte();
						if (b < 0)
							return;
						head.Append((char)b);
					}
					string[] lines = head.ToString().Split("\r\n");
					string[] request = lines[0].Split(' ');
					int length = 0;
					foreach (string line in lines)
					{
						if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
							length = int.Parse(line.Substring(15).Trim());
					}
					byte[] body = new byte[length];
					input.ReadExactly(body, 0, length);

					string path = Uri.UnescapeDataString(request[1].Split('?')[0]);
					int status = 200;
					byte[] reply;
					if (request[0] == "POST")
						reply = Web(path, Encoding.UTF8.GetString(body));
					else if (request[0] == "GET")
						reply = Cdn(path, out status);
					else
					{
						status = 405;
						reply = Array.Empty<byte>();
					}

					string statusText = status == 200 ? "OK" : status == 404 ? "Not Found" : "Method Not Allowed";
					byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + statusText + "\r\nContent-Type: "
						+ (request[0] == "POST" ? "text/plain; charset=utf-8" : "application/octet-stream")
						+ "\r\nContent-Length: " + reply.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(header, 0, header.Length);
					stream.Write(reply, 0, reply.Length);
				}
				catch (Exception e)
				{
					Log("[http] " + e.GetType().Name + ": " + e.Message);
				}
			}
		}

		// POST domain + path + protocol name, form field Packet (plain) or Comp (encoded, answered encoded)
		byte[] Web(string path, string formText)
		{
			string protocol = path.Substring(path.LastIndexOf('/') + 1);
			Dictionary<string, string> form = ParseForm(formText);
			string comp;
			bool encoded = form.TryGetValue("Comp", out comp);
			string packet;
			string body = encoded ? Crypt(comp, false) : form.TryGetValue("Packet", out packet) ? packet : string.Empty;
			Log("[web] " + protocol + " " + body);

			string file = protocol.Length > 0 && protocol.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 ? ReplyFile(protocol) : null;
			string reply;
			if (file != null && File.Exists(file))
				reply = File.ReadAllText(file).Trim();
			else
			{
				// the code's generic failure result (GameFramework.ExceptionCall)
				reply = "{\"result\":-1}";
				Log("[web] " + protocol + " has no reply file, answered " + reply);
			}
			m_wars.Web(protocol, body, reply);
			return Encoding.UTF8.GetBytes(encoded ? Crypt(reply, true) : reply);
		}

		// <protocol>.json answers every request; numbered files <protocol>.1.json, .2.json … answer in
		// turn, the last one from then on (e.g. Packet_IAP: the registration reply, then the verification).
		internal string ReplyFile(string protocol)
		{
			string folder = Array.Find(m_replies, dir => File.Exists(Path.Combine(dir, protocol + ".json")) || File.Exists(Path.Combine(dir, protocol + ".1.json")));
			if (folder == null)
				return null;
			int count;
			lock (m_replyCount)
			{
				m_replyCount.TryGetValue(protocol, out count);
				m_replyCount[protocol] = ++count;
			}
			int last = 0;
			while (File.Exists(Path.Combine(folder, protocol + "." + (last + 1) + ".json")))
				last++;
			return Path.Combine(folder, last == 0 ? protocol + ".json" : protocol + "." + Math.Min(count, last) + ".json");
		}

		// application/x-www-form-urlencoded, as WWWForm posts text fields
		static Dictionary<string, string> ParseForm(string text)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string name = eq < 0 ? pair : pair.Substring(0, eq);
				string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
				form[Uri.UnescapeDataString(name.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
			}
			return form;
		}

		static string Crypt(string text, bool encrypt)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = ms_key;
				if (encrypt)
					return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), ms_iv));
				return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), ms_iv));
			}
		}

		// GET a file under the CDN folder; in .xml files {HTTP_PORT} and {TCP_PORT_n} become this run's ports
		byte[] Cdn(string path, out int status)
		{
			string file = Path.GetFullPath(Path.Combine(m_cdn, path.TrimStart('/')));
			if (!file.StartsWith(m_cdn, StringComparison.Ordinal) || !File.Exists(file))
			{
				status = 404;
				Log("[cdn] " + path + " 404");
				return Array.Empty<byte>();
			}
			byte[] data;
			if (file.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
			{
				string text = File.ReadAllText(file).Replace("{HTTP_PORT}", HttpPort.ToString());
				for (int i = 0; i < TcpPorts.Length; i++)
					text = text.Replace("{TCP_PORT_" + (i + 1) + "}", TcpPorts[i].ToString());
				data = Encoding.UTF8.GetBytes(text);
			}
			else
				data = File.ReadAllBytes(file);
			status = 200;
			Log("[cdn] " + path + " " + data.Length + " bytes");
			return data;
		}
	}
}
