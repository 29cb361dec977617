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
		// Entity.showHudMessage_ (Entity.ApplyEffect.cs:443) adds the effect time where its caller's flag says the effect
		// lasts, which its callers say with exactly these messages: the scan can't follow the flag.
		foreach (string hud in new[] { "HUD_TYPE_38", "HUD_TYPE_40", "HUD_TYPE_42", "HUD_TYPE_43" })
			scan.Args["eGameMessage." + hud] = 5;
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

	// Finds each Format(first, ...) call and the string keys its first argument comes from: keys named in it
	// (or in the condition of an if that the call's statement starts with) and, through each variable in it,
	// the right sides of that variable's nearest assignments and comparisons before the call: those since its
	// declaration or, where the same first argument was formatted before the latest of them, since then (a
	// parameter with none: the arguments of the same file's calls to its method). The call passes the
	// arguments after the first, or the elements of an array passed alone. Also the tutorial guide's steps.
	class FormatScan
	{
		public readonly Dictionary<string, int> Args = new Dictionary<string, int>();
		public readonly HashSet<string> Named = new HashSet<string>();

		// A key, or a number (the tutorial guide's message numbers): only keys are counted.
		static readonly Regex Key = new Regex(@"\be(?:UIString|GameMessage|LocalString|Tutorial)\.\w+|(?<![\w.-])\d+\b");
		static readonly Regex Assign = new Regex(@"\b([A-Za-z_]\w*)\s*==?(?![=>])");
		static readonly Regex Decl = new Regex(@"(?<![\w>\]])(?!(?:return|case|else|new|in|out|ref|is|as|throw|yield|await|goto)\b)[\w>\]]+\s+([A-Za-z_]\w*)\s*(?=[;,)]|=(?!=))");
		static readonly Regex Param = new Regex(@"(\w+)\s*\([^;{)]*?\b(?:eUIString|eGameMessage|eLocalString)\s+(\w+)");
		static readonly Regex Ident = new Regex(@"(?<![\w.])[A-Za-z_]\w*");

		string m_text;
		Dictionary<int, string> m_first;	// each Format call's first argument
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
				var calls = Regex.Matches(m_text, @"\bFormat\s*\(").ToDictionary(m => m.Index, m => Split(m_text, m.Index + m.Length - 1));
				m_first = calls.Where(c => c.Value.Count > 0).ToDictionary(c => c.Key, c => c.Value[0].Trim());
				foreach ((int call, List<string> args) in calls.Where(c => c.Value.Count > 0))
				{
					int count = args.Count == 2 ? Elements(args[1], call) : args.Count - 1;
					string statement = m_text[(m_text[..call].LastIndexOfAny(new[] { ';', '{', '}' }) + 1)..call];
					var keys = Sources(args[0], call, 3);
					if (Regex.IsMatch(statement, @"^\s*if\b"))
						keys.UnionWith(Key.Matches(statement).Select(m => m.Value));
					foreach (string key in keys)
						Add(key, count);
				}
				// The tutorial guide (GameResultGuide.ShowTutorial) shows message startDefineIndex + step, formatted
				// with the step's wildCard_name where the set-up gives one: the first step, and the next ones where
				// the set-up names every step.
				foreach (Match m in Regex.Matches(m_text, @"(\w+)\.startDefineIndex\s*=([^;]+)"))
				{
					int next = m_text.IndexOf(".startDefineIndex", m.Index + m.Length);
					List<bool> named = Regex.Matches(m_text[m.Index..(next < 0 ? m_text.Length : next)], @"\b" + m.Groups[1].Value + @"\.wildCard_name\s*=\s*([^;]+)")
						.Select(n => !Regex.IsMatch(n.Groups[1].Value, @"^(?:string\.Empty|"""")")).ToList();
					foreach (string source in Sources(m.Groups[2].Value, m.Index, 3))
					{
						Add("eGameMessage." + (eGameMessage)Value(source), named.Contains(true) ? 1 : 0);
						Add("eGameMessage." + (eGameMessage)(Value(source) + 1), named.Count > 0 && !named.Contains(false) ? 1 : 0);
					}
				}
			}
		}

		void Add(string key, int count)
		{
			if (key[0] == 'e')
				Args[key] = Math.Min(Args.GetValueOrDefault(key, int.MaxValue), count);
		}

		// A number, or an enum member's value.
		static int Value(string source)
		{
			string[] part = source.Split('.');
			return part.Length == 1 ? int.Parse(source) : Convert.ToInt32(Enum.Parse(typeof(eGameMessage).Assembly.GetType(part[0]), part[1]));
		}

		HashSet<string> Sources(string expr, int pos, int depth)
		{
			var keys = new HashSet<string>(Key.Matches(expr).Select(m => m.Value));
			if (depth == 0)
				return keys;
			foreach (string id in Ident.Matches(expr).Select(m => m.Value).Distinct())
			{
				List<Match> nearest = Nearest(id, pos);
				foreach (Match m in nearest)
					keys.UnionWith(Sources(Right(m, pos), pos, depth - 1));
				if (nearest.Count == 0 && m_param.TryGetValue(id, out string method))
					foreach (Match call in Regex.Matches(m_text, @"\b" + method + @"\s*\("))
						keys.UnionWith(Sources(string.Join(",", Split(m_text, call.Index + call.Length - 1)), call.Index, depth - 1));
			}
			return keys;
		}

		List<Match> Nearest(string id, int pos)
		{
			int decl = m_decl[id].Where(d => d < pos).DefaultIfEmpty(-1).Max();
			List<Match> all = m_assign[id].Where(m => m.Index >= decl && m.Index < pos).ToList();
			if (all.Count == 0)
				return all;
			string first = m_first.GetValueOrDefault(pos);
			int from = m_first.Where(f => f.Value == first && f.Key < all[^1].Index).Select(f => f.Key).DefaultIfEmpty(decl).Max();
			return all.Where(m => m.Index >= from).ToList();
		}

		// An assignment's right side, up to its ';' (or pos).
		string Right(Match m, int pos)
		{
			int start = m.Index + m.Length, end = m_text.IndexOf(';', start);
			return m_text[start..Math.Min(end < 0 ? m_text.Length : end, Math.Max(pos, start))];
		}

		// The element count of an array built in the argument or in its variable's nearest assignment
		// (new T[n], new T[] { ... }, { ... }); 1 for any other argument.
		int Elements(string arg, int pos)
		{
			string expr = arg.Trim();
			if (Regex.IsMatch(expr, @"^\w+$"))
				expr = Nearest(expr, pos).Select(m => Right(m, pos).Trim()).LastOrDefault() ?? expr;
			Match array = Regex.Match(expr, @"^(?:new\s+\w+\s*\[\s*(\d*)\s*\]\s*)?(\{)?");
			return array.Groups[2].Success ? Split(expr, array.Groups[2].Index).Count
				: array.Groups[1].Length > 0 ? int.Parse(array.Groups[1].Value) : 1;
		}

		// The top-level items of the bracket opened at text[open].
		static List<string> Split(string text, int open)
		{
			var items = new List<string>();
			int depth = 0, start = open + 1;
			for (int i = open; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '"' || c == '\'')
				{
					for (i++; i < text.Length && text[i] != c; i++)
						if (text[i] == '\\') i++;
				}
				else if (c == '(' || c == '[' || c == '{') depth++;
				else if ((c == ')' || c == ']' || c == '}') && --depth == 0 || c == ',' && depth == 1)
				{
					if (text[start..i].Trim().Length > 0) items.Add(text[start..i]);
					start = i + 1;
					if (c != ',') break;
				}
			}
			return items;
		}
	}
}
