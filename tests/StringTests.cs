using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The English string tables, checked against the code that formats them.
public class StringTests
{
	// Every UI string, game message and local string has a text, and string.Format takes it with as
	// many arguments as the fewest that a caller in src/ passes (none where no caller formats it).
	[Fact]
	public void EveryString_HasATextItsCallersCanFormat()
	{
		TestEnv.ResetEngine();
		GlobalVersionDefine.g_eSelectLanguage = Language.English;
		var faults = new List<string>();
		var scan = new FormatScan(Directory.GetFiles(Path.Combine(TestEnv.Root, "src"), "*.cs", SearchOption.AllDirectories));
		Check<eUIString>(scan, StringManager.GetUIString, faults);
		// A message's {UN} is the player's nickname, put in before any Format (GameResultGuide).
		Check<eGameMessage>(scan, m => GameUtil.ReplaseWildCard(StringManager.GetGameMessage(m)), faults);
		Check<eLocalString>(scan, StringManager.GetLocalString, faults);
		Assert.True(faults.Count == 0, faults.Count + " strings fail:\n" + string.Join("\n", faults));
	}

	static void Check<E>(FormatScan scan, Func<E, string> text, List<string> faults) where E : struct, Enum
	{
		string[] names = Enum.GetNames<E>();	// in value order; the last one, ..._MAX, is the count
		int args = 0;
		foreach (string name in names.Take(names.Length - 1))
		{
			string key = typeof(E).Name + "." + name;
			// A member no code names is reached by an offset from the one before it, with its arguments.
			args = scan.Args.TryGetValue(key, out int n) ? n : scan.Named.Contains(key) ? 0 : args;
			string s = text(Enum.Parse<E>(name));
			if (string.IsNullOrEmpty(s)) { faults.Add(key + ": no text"); continue; }
			try { string.Format(s, Enumerable.Repeat<object>(1, args).ToArray()); }
			catch (FormatException) { faults.Add(key + " with " + args + " arguments: " + s); }
		}
	}

	// Finds each Format(first, ...) call and the string keys its first argument comes from: keys named
	// in it, and, for each variable in it, the right sides of that variable's assignments and
	// comparisons since its declaration (a parameter: the arguments of the same file's calls).
	class FormatScan
	{
		public readonly Dictionary<string, int> Args = new Dictionary<string, int>();
		public readonly HashSet<string> Named = new HashSet<string>();

		static readonly Regex Key = new Regex(@"\b(?:eUIString|eGameMessage|eLocalString)\.\w+");
		static readonly Regex Assign = new Regex(@"\b([A-Za-z_]\w*)\s*==?(?![=>])");
		static readonly Regex Decl = new Regex(@"(?<![\w>\]])(?!(?:return|case|else|new|in|out|ref|is|as|throw|yield|await|goto)\b)[\w>\]]+\s+([A-Za-z_]\w*)\s*(?=[;,)]|=(?!=))");
		static readonly Regex Param = new Regex(@"(\w+)\s*\([^;{)]*?\b(?:eUIString|eGameMessage|eLocalString)\s+(\w+)");
		static readonly Regex Ident = new Regex(@"(?<![\w.])[A-Za-z_]\w*");

		string m_text;
		ILookup<string, Match> m_assign;
		ILookup<string, int> m_decl;
		Dictionary<string, string> m_param;

		public FormatScan(string[] files)
		{
			foreach (string file in files)
			{
				m_text = File.ReadAllText(file);
				m_assign = Assign.Matches(m_text).ToLookup(m => m.Groups[1].Value);
				m_decl = Decl.Matches(m_text).ToLookup(m => m.Groups[1].Value, m => m.Groups[1].Index);
				m_param = new Dictionary<string, string>();
				foreach (Match m in Param.Matches(m_text))
					m_param[m.Groups[2].Value] = m.Groups[1].Value;
				Named.UnionWith(Key.Matches(m_text).Select(m => m.Value));
				foreach (Match call in Regex.Matches(m_text, @"\bFormat\s*\("))
				{
					List<string> args = Arguments(call.Index + call.Length - 1);
					if (args.Count > 0)
						foreach (string key in Sources(args[0], call.Index, 3))
							Args[key] = Math.Min(Args.GetValueOrDefault(key, int.MaxValue), args.Count - 1);
				}
			}
		}

		HashSet<string> Sources(string expr, int pos, int depth)
		{
			var keys = new HashSet<string>(Key.Matches(expr).Select(m => m.Value));
			if (depth == 0)
				return keys;
			foreach (string id in Ident.Matches(expr).Select(m => m.Value).Distinct())
			{
				List<Match> all = m_assign[id].Where(m => m.Index < pos).ToList();
				int decl = m_decl[id].Where(d => d < pos).DefaultIfEmpty(-1).Max();
				List<Match> since = decl < 0 ? all.TakeLast(1).ToList() : all.Where(m => m.Index >= decl).ToList();
				foreach (Match m in since)
				{
					int end = m_text.IndexOf('\n', m.Index + m.Length);
					keys.UnionWith(Sources(m_text[(m.Index + m.Length)..Math.Min(end < 0 ? m_text.Length : end, pos)], pos, depth - 1));
				}
				if (since.Count == 0 && m_param.TryGetValue(id, out string method))
					foreach (Match call in Regex.Matches(m_text, @"\b" + method + @"\s*\("))
						keys.UnionWith(Sources(string.Join(",", Arguments(call.Index + call.Length - 1)), call.Index, depth - 1));
			}
			return keys;
		}

		// The top-level arguments of the call whose '(' is at open.
		List<string> Arguments(int open)
		{
			var args = new List<string>();
			int depth = 0, start = open + 1;
			for (int i = open; i < m_text.Length; i++)
			{
				char c = m_text[i];
				if (c == '"' || c == '\'')
				{
					for (i++; i < m_text.Length && m_text[i] != c; i++)
						if (m_text[i] == '\\') i++;
				}
				else if (c == '(' || c == '[' || c == '{') depth++;
				else if ((c == ')' || c == ']' || c == '}') && --depth == 0 || c == ',' && depth == 1)
				{
					if (m_text[start..i].Trim().Length > 0) args.Add(m_text[start..i]);
					start = i + 1;
					if (c != ',') break;
				}
			}
			return args;
		}
	}
}
