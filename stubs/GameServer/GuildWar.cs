// Stands in for the guild-war server's war clock: the war's end time and its stars come from what the client reads and
// sends (the web match info reply in the battle phase, the attack results it posts); when the war time is over each
// player in the war room gets GUILDWAR_END_ACK with the result, the win reward and the stars this player took.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
	sealed class GuildWars
	{
		const int BattleIng = 3;	// GuildBattleStatusType.Battle_Ing

		sealed class War
		{
			public long[] Guilds;
			public HashSet<long>[] Members;
			public int[] Stars;
			public readonly Dictionary<long, int> Taken = new Dictionary<long, int>();
		}

		readonly Server m_owner;
		readonly Dictionary<long, War> m_wars = new Dictionary<long, War>();

		public GuildWars(Server owner)
		{
			m_owner = owner;
		}

		public void Web(string protocol, string body, string reply)
		{
			if (protocol == "Packet_GuildBattleMatchInfo")
				MatchInfo(JsonNode.Parse(reply));
			else if (protocol == "Packet_GuildBattleAttackResult")
				AttackResult(JsonNode.Parse(body));
		}

		// the first battle-phase match info starts the war's clock: end_date is the seconds left
		void MatchInfo(JsonNode reply)
		{
			JsonNode info = reply["match_info"];
			if ((int)reply["result"] != 1 || info == null || (int)info["status_type"] != BattleIng)
				return;
			War war = new War
			{
				Guilds = new[] { (long)info["guild_seq_1"], (long)info["guild_seq_2"] },
				Stars = new[] { (int)info["gain_score_cnt_1"], (int)info["gain_score_cnt_2"] },
				Members = new[] { Members(reply["user_list1"]), Members(reply["user_list2"]) },
			};
			long room = war.Guilds.Min();
			lock (m_wars)
			{
				if (m_wars.ContainsKey(room))
					return;
				m_wars[room] = war;
			}
			double seconds = (double)info["end_date"];
			m_owner.Log("[war] room " + room + " ends in " + seconds + " s");
			Task.Delay(TimeSpan.FromSeconds(seconds)).ContinueWith(_ => End(room));
		}

		static HashSet<long> Members(JsonNode list)
		{
			return new HashSet<long>(list?.AsArray().Select(u => (long)u["account_seq"]) ?? Enumerable.Empty<long>());
		}

		// the stars an attack took count for the attacker's guild and the attacker
		void AttackResult(JsonNode body)
		{
			long guild = (long)body["GUILDSEQ"], user = (long)body["USERKEY"];
			int score = (int)body["SCORE"];
			lock (m_wars)
			{
				foreach (War war in m_wars.Values)
				{
					int side = Array.IndexOf(war.Guilds, guild);
					if (side < 0)
						continue;
					war.Stars[side] += score;
					war.Taken[user] = war.Taken.GetValueOrDefault(user) + score;
				}
			}
		}

		// result 0 lose, 1 win, 2 draw; the win reward (a cash shop ID) is the run's input, GuildWarEnd.json's win_shop_id
		void End(long room)
		{
			War war;
			lock (m_wars)
			{
				war = m_wars[room];
				m_wars.Remove(room);
			}
			string file = m_owner.ReplyFile("GuildWarEnd");
			int winShop = file != null ? (int)JsonNode.Parse(File.ReadAllText(file))["win_shop_id"] : 0;
			m_owner.Log("[war] room " + room + " over, stars " + war.Stars[0] + " : " + war.Stars[1]);
			ChatServer.Relay(m_owner, s => s.Room == "guild " + room, Protocol.GUILDWAR_END_ACK, s =>
			{
				int side = war.Members[0].Contains(s.UserId) ? 0 : war.Members[1].Contains(s.UserId) ? 1 : -1;
				if (side < 0)
					return null;
				int diff = war.Stars[side] - war.Stars[1 - side];
				int result = diff > 0 ? 1 : diff < 0 ? 0 : 2;
				MemoryStream data = new MemoryStream();
				BinaryWriter writer = new BinaryWriter(data);
				writer.Write(result);
				writer.Write(result == 1 ? winShop : 0);
				lock (m_wars)
					writer.Write(war.Taken.GetValueOrDefault(s.UserId));
				return data.ToArray();
			});
		}
	}
}
