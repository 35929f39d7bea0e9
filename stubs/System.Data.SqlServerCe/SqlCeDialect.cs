// Stand-in for System.Data.SqlServerCe (SQL Server Compact 3.5, Windows-only): the parts of its SQL
// dialect the code uses, on SQLite. Datetimes are stored as text 'yyyy-MM-dd HH:mm:ss.fff', which
// sorts and compares in time order. Text columns are declared COLLATE NOCASE; NOCASE is replaced
// here by a Unicode case-insensitive compare that ignores trailing spaces, and LIKE follows SQL
// Server ('%', '_', '[abc]', '[^a]', any case).
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	internal static class SqlCeDialect
	{
		internal const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
		private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
		private static readonly Regex convert101 = new Regex(@"CONVERT\s*\(\s*datetime\s*,\s*'(\d{1,2})/(\d{1,2})/(\d{4})'\s*,\s*101\s*\)", Options);
		private static readonly Regex literal = new Regex("('(?:[^']|'')*')");
		private static readonly Regex identity = new Regex(@"@@Identity\b", Options);
		private static readonly Regex top = new Regex(@"^(\s*SELECT\s+)TOP\s*\(\s*(\d+)\s*\)", Options);

		internal static void RegisterFunctions()
		{
			SqliteFunction.RegisterFunction(typeof(GetDate));
			SqliteFunction.RegisterFunction(typeof(NoCase));
			SqliteFunction.RegisterFunction(typeof(Like));
		}

		internal static string Translate(string sql)
		{
			// CONVERT(datetime, 'MM/dd/yyyy', 101): that day at midnight.
			sql = convert101.Replace(sql, m => String.Format("'{0}-{1:00}-{2:00} 00:00:00.000'", m.Groups[3].Value, Int32.Parse(m.Groups[1].Value), Int32.Parse(m.Groups[2].Value)));
			string[] parts = literal.Split(sql);
			for (int i = 0; i < parts.Length; i += 2)
				parts[i] = identity.Replace(parts[i], "last_insert_rowid()");
			sql = String.Concat(parts);
			Match m2 = top.Match(sql);
			if (m2.Success)
				sql = m2.Groups[1].Value + sql.Substring(m2.Length) + " LIMIT " + m2.Groups[2].Value;
			return QualifyOrderBy(sql);
		}

		// SQL Server resolves a bare ORDER BY name through the select list, so "ORDER BY LoginId"
		// means the selected Logins.LoginID even when several joined tables have a LoginID. SQLite
		// calls it ambiguous, so such names get the qualifier of the select-list column they name.
		private static string QualifyOrderBy(string sql)
		{
			string mask = Mask(sql);
			Match select = Regex.Match(mask, @"^\s*SELECT\s+(DISTINCT\s+)?", Options);
			Match from = Regex.Match(mask, @"\bFROM\b", Options);
			MatchCollection orderBy = Regex.Matches(mask, @"\bORDER\s+BY\b", Options);
			if (!select.Success || !from.Success || orderBy.Count == 0)
				return sql;
			int start = orderBy[orderBy.Count - 1].Index + orderBy[orderBy.Count - 1].Length;
			List<string> columns = Split(sql, mask, select.Length, from.Index);
			List<string> items = Split(sql, mask, start, sql.Length);
			for (int i = 0; i < items.Count; i++)
			{
				Match name = Regex.Match(items[i], @"^\s*(\w+)(\s+(ASC|DESC))?\s*$", Options);
				if (!name.Success)
					continue;
				foreach (string column in columns)
				{
					Match qualified = Regex.Match(column, @"^\s*\w+\.(\w+)\s*$");
					if (qualified.Success && String.Equals(qualified.Groups[1].Value, name.Groups[1].Value, StringComparison.OrdinalIgnoreCase))
					{
						items[i] = " " + column.Trim() + name.Groups[2].Value;
						break;
					}
				}
			}
			return sql.Substring(0, start) + String.Join(",", items.ToArray());
		}

		// The text with the insides of literals and parentheses blanked, so that only top-level
		// keywords and commas remain.
		private static string Mask(string sql)
		{
			StringBuilder mask = new StringBuilder(sql);
			int depth = 0;
			bool quoted = false;
			for (int i = 0; i < sql.Length; i++)
			{
				char c = sql[i];
				if (c == '\'')
					quoted = !quoted;
				else if (!quoted && c == '(')
					depth++;
				else if (!quoted && c == ')')
					depth--;
				else if (quoted || depth > 0)
					mask[i] = ' ';
			}
			return mask.ToString();
		}

		private static List<string> Split(string sql, string mask, int start, int end)
		{
			List<string> list = new List<string>();
			for (int i = start; i <= end; i++)
				if (i == end || mask[i] == ',')
				{
					list.Add(sql.Substring(start, i - start));
					start = i + 1;
				}
			return list;
		}

		[SqliteFunction(Name = "GetDate", Arguments = 0, FuncType = FunctionType.Scalar)]
		private class GetDate : SqliteFunction
		{
			public override object Invoke(object[] args)
			{
				return DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
			}
		}

		[SqliteFunction(Name = "NOCASE", FuncType = FunctionType.Collation)]
		private class NoCase : SqliteFunction
		{
			public override int Compare(string x, string y)
			{
				return String.Compare(x.TrimEnd(' '), y.TrimEnd(' '), CultureInfo.InvariantCulture, CompareOptions.IgnoreCase);
			}
		}

		// like(pattern, value), as SQLite calls it for "value LIKE pattern".
		[SqliteFunction(Name = "like", Arguments = 2, FuncType = FunctionType.Scalar)]
		private class Like : SqliteFunction
		{
			public override object Invoke(object[] args)
			{
				if (args[0] is DBNull || args[1] is DBNull)
					return DBNull.Value;
				string pattern = Convert.ToString(args[0], CultureInfo.InvariantCulture);
				StringBuilder re = new StringBuilder("^");
				for (int i = 0; i < pattern.Length; i++)
				{
					int close = pattern[i] == '[' && i + 2 < pattern.Length ? pattern.IndexOf(']', i + 2) : -1;
					if (pattern[i] == '%')
						re.Append(".*");
					else if (pattern[i] == '_')
						re.Append('.');
					else if (close > 0)
					{
						string set = pattern.Substring(i + 1, close - i - 1);
						bool not = set.StartsWith("^");
						re.Append(not ? "[^" : "[").Append((not ? set.Substring(1) : set).Replace("\\", "\\\\").Replace("[", "\\[").Replace("^", "\\^")).Append(']');
						i = close;
					}
					else
						re.Append(Regex.Escape(pattern[i].ToString()));
				}
				return Regex.IsMatch(Convert.ToString(args[1], CultureInfo.InvariantCulture), re.Append('$').ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant) ? 1 : 0;
			}
		}
	}
}
