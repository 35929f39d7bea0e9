// Stand-in for System.Data.SqlServerCe (SQL Server Compact 3.5, Windows-only): command, data
// reader and data adapter over SQLite (Mono.Data.Sqlite). The SQL is translated from SQL Server
// Compact's dialect first (SqlCeDialect). A reader reads all its rows at once and releases the
// SQLite statement, so several readers may be open on one connection and a reader nobody closes
// holds no lock. Integers come back as Int32 (SQLite gives Int64), DATETIME as DateTime, IMAGE as
// byte[].
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public class SqlCeCommand : DbCommand
	{
		private string commandText = String.Empty;
		private SqlCeConnection connection;
		private SqlCeTransaction transaction;
		private readonly SqlCeParameterCollection parameters = new SqlCeParameterCollection();

		public SqlCeCommand() { }

		public override string CommandText { get { return commandText; } set { commandText = value ?? String.Empty; } }
		public new SqlCeConnection Connection { get { return connection; } set { connection = value; } }
		// Kept as set; see SqlCeTransaction for how it is honoured.
		public new SqlCeTransaction Transaction { get { return transaction; } set { transaction = value; } }
		protected override DbConnection DbConnection { get { return connection; } set { connection = (SqlCeConnection)value; } }
		protected override DbTransaction DbTransaction { get { return transaction; } set { transaction = (SqlCeTransaction)value; } }
		public new SqlCeParameterCollection Parameters { get { return parameters; } }
		/// <summary>
		/// Throws here, where the real SqlCeCommand returns its parameter collection; use
		/// Parameters.
		/// </summary>
		protected override DbParameterCollection DbParameterCollection { get { throw new NotSupportedException(); } }
		public override int CommandTimeout { get; set; }
		/// <summary>
		/// Always Text, and set is ignored; the real command also accepts TableDirect.
		/// </summary>
		public override CommandType CommandType { get { return CommandType.Text; } set { } }
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }
		public override void Cancel() { }
		public override void Prepare() { }
		/// <summary>
		/// Throws here, where the real SqlCeCommand creates a SqlCeParameter.
		/// </summary>
		protected override DbParameter CreateDbParameter() { throw new NotSupportedException(); }

		public override int ExecuteNonQuery()
		{
			return (int)Run(delegate(SqliteCommand cmd) { return cmd.ExecuteNonQuery(); });
		}

		// null when there is no row, DBNull for a NULL value.
		public override object ExecuteScalar()
		{
			SqlCeDataReader reader = ExecuteReader();
			return reader.Read() ? reader.GetValue(0) : null;
		}

		public new SqlCeDataReader ExecuteReader()
		{
			return (SqlCeDataReader)base.ExecuteReader();
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			return (SqlCeDataReader)Run(delegate(SqliteCommand cmd)
			{
				using (SqliteDataReader reader = cmd.ExecuteReader())
					return new SqlCeDataReader(reader);
			});
		}

		private object Run(Func<SqliteCommand, object> execute)
		{
			if (connection == null || connection.sqlite == null)
				throw new InvalidOperationException("The command requires an open connection.");
			lock (connection)
				using (SqliteCommand cmd = connection.sqlite.CreateCommand())
				{
					cmd.CommandText = SqlCeDialect.Translate(commandText);
					// DateTime values are stored in the dialect's one text format.
					foreach (SqlCeParameter p in parameters.items)
						cmd.Parameters.AddWithValue(p.ParameterName, p.Value is DateTime ? ((DateTime)p.Value).ToString(SqlCeDialect.DateFormat, CultureInfo.InvariantCulture) : p.Value);
					try
					{
						return execute(cmd);
					}
					catch (SqliteException e)
					{
						throw new SqlCeException(e.Message, (int)e.ErrorCode);
					}
				}
		}
	}

	public class SqlCeDataReader : DbDataReader
	{
		private readonly string[] names;
		private readonly Type[] types;
		private readonly List<object[]> rows = new List<object[]>();
		private readonly int recordsAffected;
		private int row = -1;
		private bool closed;

		internal SqlCeDataReader(SqliteDataReader reader)
		{
			names = new string[reader.FieldCount];
			types = new Type[reader.FieldCount];
			for (int i = 0; i < names.Length; i++)
			{
				names[i] = reader.GetName(i);
				types[i] = reader.GetFieldType(i);
			}
			while (reader.Read())
			{
				object[] values = new object[names.Length];
				reader.GetValues(values);
				for (int i = 0; i < values.Length; i++)
					if (values[i] is long && (long)values[i] >= Int32.MinValue && (long)values[i] <= Int32.MaxValue)
						values[i] = (int)(long)values[i];
				rows.Add(values);
			}
			for (int i = 0; i < names.Length; i++)
			{
				foreach (object[] values in rows)
					if (!(values[i] is DBNull))
					{
						types[i] = values[i].GetType();
						break;
					}
				if (types[i] == typeof(long))
					types[i] = typeof(int);
			}
			recordsAffected = reader.RecordsAffected;
		}

		public override bool Read()
		{
			if (closed || row >= rows.Count)
				return false;
			return ++row < rows.Count;
		}

		public override void Close() { closed = true; }
		public override bool NextResult() { return false; }
		public override int Depth { get { return 0; } }
		public override int FieldCount { get { return names.Length; } }
		public override bool HasRows { get { return rows.Count > 0; } }
		public override bool IsClosed { get { return closed; } }
		public override int RecordsAffected { get { return recordsAffected; } }
		public override object this[int ordinal] { get { return GetValue(ordinal); } }
		public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
		public override string GetName(int ordinal) { return names[ordinal]; }
		public override Type GetFieldType(int ordinal) { return types[ordinal]; }
		public override string GetDataTypeName(int ordinal) { return types[ordinal].Name; }
		public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

		public override int GetOrdinal(string name)
		{
			for (int i = 0; i < names.Length; i++)
				if (String.Equals(names[i], name, StringComparison.OrdinalIgnoreCase))
					return i;
			throw new IndexOutOfRangeException(name);
		}

		public override object GetValue(int ordinal)
		{
			if (closed || row < 0 || row >= rows.Count)
				throw new InvalidOperationException("No data exists for the row/column.");
			return rows[row][ordinal];
		}

		public override int GetValues(object[] values)
		{
			int n = Math.Min(values.Length, names.Length);
			for (int i = 0; i < n; i++)
				values[i] = GetValue(i);
			return n;
		}

		public override bool IsDBNull(int ordinal) { return GetValue(ordinal) is DBNull; }
		public override string GetString(int ordinal) { return (string)GetValue(ordinal); }
		public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }
		public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
		public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal)); }
		public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal)); }
		public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }
		public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }
		public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }
		public override Guid GetGuid(int ordinal) { return new Guid(GetValue(ordinal).ToString()); }
		public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
		public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
		public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			byte[] data = (byte[])GetValue(ordinal);
			if (buffer == null)
				return data.Length;
			int n = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
			Array.Copy(data, dataOffset, buffer, bufferOffset, n);
			return n;
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
		{
			string data = GetString(ordinal);
			if (buffer == null)
				return data.Length;
			int n = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
			data.CopyTo((int)dataOffset, buffer, bufferOffset, n);
			return n;
		}
	}

	// Only what the code calls (WRSync's merge, FormSafeNoteProperties): values bound by name ("@p0") when the command runs.
	public class SqlCeParameterCollection
	{
		internal readonly List<SqlCeParameter> items = new List<SqlCeParameter>();

		public SqlCeParameter AddWithValue(string parameterName, object value)
		{
			SqlCeParameter p = new SqlCeParameter();
			p.ParameterName = parameterName;
			p.Value = value;
			items.Add(p);
			return p;
		}
	}

	public class SqlCeParameter
	{
		public string ParameterName { get; set; }
		public object Value { get; set; }
	}

	// Fill and TableMappings come from DbDataAdapter.
	public class SqlCeDataAdapter : DbDataAdapter
	{
		public new SqlCeCommand SelectCommand { get { return (SqlCeCommand)base.SelectCommand; } set { base.SelectCommand = value; } }
	}
}
