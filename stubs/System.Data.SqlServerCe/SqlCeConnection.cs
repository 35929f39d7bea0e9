// Stand-in for System.Data.SqlServerCe (SQL Server Compact 3.5, Windows-only): connection,
// transaction, exception and engine, handing on to SQLite through Mono.Data.Sqlite. A .sdf file
// here is a SQLite file. Its password is kept as a salted SHA-256 hash in a table of the stand-in's
// own, SqlCePassword (no row: the empty password); nothing is encrypted. A wrong password throws
// SqlCeException 25028, as SQL Server Compact does.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public class SqlCeConnection : DbConnection
	{
		internal SqliteConnection sqlite;
		// Pending transactions, outermost first; each is a SQLite savepoint.
		internal readonly List<SqlCeTransaction> transactions = new List<SqlCeTransaction>();
		private string connectionString = String.Empty;
		private int savepoints;

		static SqlCeConnection()
		{
			SqlCeDialect.RegisterFunctions();
		}

		public SqlCeConnection() { }

		public SqlCeConnection(string connectionString)
		{
			ConnectionString = connectionString;
		}

		public override string ConnectionString { get { return connectionString; } set { connectionString = value ?? String.Empty; } }
		public override string Database { get { return String.Empty; } }
		public override string DataSource { get { return Parse(connectionString, "Data Source"); } }
		public override string ServerVersion { get { return "3.5.1.0"; } }
		public override ConnectionState State { get { return sqlite == null ? ConnectionState.Closed : ConnectionState.Open; } }
		public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }

		public override void Open()
		{
			if (sqlite != null)
				throw new InvalidOperationException("The connection is already open.");
			sqlite = OpenFile(DataSource, Parse(connectionString, "Password"));
		}

		// Like SQL Server Compact, closing rolls back what is still pending.
		public override void Close()
		{
			foreach (SqlCeTransaction t in transactions)
				t.completed = true;
			transactions.Clear();
			if (sqlite != null)
				sqlite.Dispose();
			sqlite = null;
		}

		public new SqlCeTransaction BeginTransaction()
		{
			return (SqlCeTransaction)base.BeginTransaction();
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			SqlCeTransaction t = new SqlCeTransaction(this, "sqlce" + (++savepoints));
			Execute("SAVEPOINT " + t.name);
			transactions.Add(t);
			return t;
		}

		protected override DbCommand CreateDbCommand()
		{
			SqlCeCommand cmd = new SqlCeCommand();
			cmd.Connection = this;
			return cmd;
		}

		internal void Execute(string sql)
		{
			if (sqlite == null)
				throw new InvalidOperationException("The connection is not open.");
			lock (this)
				Execute(sqlite, sql);
		}

		internal static void Execute(SqliteConnection conn, string sql)
		{
			using (SqliteCommand cmd = conn.CreateCommand())
			{
				cmd.CommandText = sql;
				try
				{
					cmd.ExecuteNonQuery();
				}
				catch (SqliteException e)
				{
					throw new SqlCeException(e.Message, (int)e.ErrorCode);
				}
			}
		}

		// Reads one key of a connection string ("Data Source", "Password"); null when absent.
		internal static string Parse(string connectionString, string key)
		{
			DbConnectionStringBuilder b = new DbConnectionStringBuilder();
			b.ConnectionString = connectionString ?? String.Empty;
			object value;
			return b.TryGetValue(key, out value) ? (string)value : null;
		}

		// Opens the file and checks the password against the stored hash.
		internal static SqliteConnection OpenFile(string path, string password)
		{
			if (String.IsNullOrEmpty(path) || !File.Exists(path))
				throw new SqlCeException(String.Format("The database file cannot be found. Check the path to the database. [ Data Source = {0} ]", path), 25046);
			SqliteConnectionStringBuilder b = new SqliteConnectionStringBuilder();
			b.DataSource = path;
			b.FailIfMissing = true;
			SqliteConnection conn = new SqliteConnection(b.ToString());
			try
			{
				conn.Open();
				string stored = null;
				using (SqliteCommand cmd = conn.CreateCommand())
				{
					cmd.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE name = 'SqlCePassword'";
					if (Convert.ToInt32(cmd.ExecuteScalar()) > 0)
					{
						cmd.CommandText = "SELECT Hash FROM SqlCePassword";
						stored = cmd.ExecuteScalar() as string;
					}
				}
				if (stored == null ? !String.IsNullOrEmpty(password) : stored != Hash(stored.Substring(0, stored.IndexOf(':')), password ?? String.Empty))
					throw new SqlCeException(String.Format("The specified password does not match the database password. [ data source = {0} ]", path), 25028);
			}
			catch (SqliteException e)
			{
				conn.Dispose();
				throw new SqlCeException(e.Message, (int)e.ErrorCode);
			}
			catch (SqlCeException)
			{
				conn.Dispose();
				throw;
			}
			return conn;
		}

		internal static void SetPassword(SqliteConnection conn, string password)
		{
			Execute(conn, "CREATE TABLE IF NOT EXISTS SqlCePassword (Hash NVARCHAR(200)); DELETE FROM SqlCePassword");
			if (!String.IsNullOrEmpty(password))
			{
				byte[] salt = new byte[16];
				using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
					rng.GetBytes(salt);
				Execute(conn, String.Format("INSERT INTO SqlCePassword (Hash) VALUES ('{0}')", Hash(BitConverter.ToString(salt).Replace("-", ""), password)));
			}
		}

		// "salt:SHA-256(salt + password)", both in hex.
		private static string Hash(string salt, string password)
		{
			using (SHA256 sha = SHA256.Create())
				return salt + ":" + BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(salt + password))).Replace("-", "");
		}
	}

	// A command whose Transaction is null or already completed runs on the connection as it
	// stands. SQL Server Compact would run it in autocommit mode alongside a pending transaction;
	// SQLite has one transaction per connection, so here it runs inside the pending one (and is
	// undone with it). Commit or Rollback of a completed transaction throws
	// InvalidOperationException, as in SQL Server Compact.
	public class SqlCeTransaction : DbTransaction
	{
		private readonly SqlCeConnection connection;
		internal readonly string name;
		internal bool completed;

		internal SqlCeTransaction(SqlCeConnection connection, string name)
		{
			this.connection = connection;
			this.name = name;
		}

		protected override DbConnection DbConnection { get { return completed ? null : connection; } }
		public override IsolationLevel IsolationLevel { get { return IsolationLevel.ReadCommitted; } }

		public override void Commit()
		{
			End("RELEASE " + name);
		}

		public override void Rollback()
		{
			End(String.Format("ROLLBACK TO {0}; RELEASE {0}", name));
		}

		// Ending a transaction also ends those begun inside it.
		private void End(string sql)
		{
			if (completed)
				throw new InvalidOperationException("This SqlCeTransaction has completed; it is no longer usable.");
			connection.Execute(sql);
			int i = connection.transactions.IndexOf(this);
			for (int j = i; j < connection.transactions.Count; j++)
				connection.transactions[j].completed = true;
			connection.transactions.RemoveRange(i, connection.transactions.Count - i);
		}
	}

	public class SqlCeException : DbException
	{
		private readonly int nativeError;

		internal SqlCeException(string message, int nativeError) : base(message)
		{
			this.nativeError = nativeError;
		}

		public int NativeError { get { return nativeError; } }
	}

	public enum RepairOption
	{
		DeleteCorruptedRows,
		RecoverCorruptedRows
	}

	public class SqlCeEngine : IDisposable
	{
		private readonly string connectionString;

		public SqlCeEngine(string connectionString)
		{
			this.connectionString = connectionString;
		}

		// An empty Data Source compacts in place. The result gets the destination's password, or
		// keeps the source's when the destination names none.
		public void Compact(string destConnection)
		{
			string dest = SqlCeConnection.Parse(destConnection, "Data Source");
			string password = SqlCeConnection.Parse(destConnection, "Password") ?? SqlCeConnection.Parse(connectionString, "Password");
			using (SqliteConnection conn = SqlCeConnection.OpenFile(SqlCeConnection.Parse(connectionString, "Data Source"), SqlCeConnection.Parse(connectionString, "Password")))
			{
				if (String.IsNullOrEmpty(dest))
				{
					SqlCeConnection.SetPassword(conn, password);
					SqlCeConnection.Execute(conn, "VACUUM");
					return;
				}
				if (File.Exists(dest))
					throw new SqlCeException(String.Format("The database file already exists. [ File name = {0} ]", dest), 25114);
				SqlCeConnection.Execute(conn, String.Format("VACUUM INTO '{0}'", dest.Replace("'", "''")));
			}
			SqliteConnectionStringBuilder b = new SqliteConnectionStringBuilder();
			b.DataSource = dest;
			using (SqliteConnection conn = new SqliteConnection(b.ToString()))
			{
				conn.Open();
				SqlCeConnection.SetPassword(conn, password);
			}
		}

		public void Repair(string connectionString, RepairOption options)
		{
			string cs = connectionString ?? this.connectionString;
			using (SqliteConnection conn = SqlCeConnection.OpenFile(SqlCeConnection.Parse(cs, "Data Source"), SqlCeConnection.Parse(cs, "Password")))
				SqlCeConnection.Execute(conn, "REINDEX; VACUUM");
		}

		public void Dispose() { }
	}
}
