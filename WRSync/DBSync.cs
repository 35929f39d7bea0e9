using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;

namespace WRSync
{
    /// <summary>
    /// The merge engine: writes every item of the local and of the sync database into the result
    /// database (a fresh copy of the template). An item found on both sides is taken from the side
    /// changed last, with the rows that belong to it; deleting is a change like any other, so an
    /// item deleted after its last change on the other side stays deleted.
    /// </summary>
    internal class DBSync
    {
        private const string ICONDIRNAME = "Icons";
        private const string CONN_STR = "Persist Security Info=False; Data Source = \"{0}\"; Password = \"{1}\"; Encrypt = TRUE;";

        // The items in merge order (tags and macros before the logins that refer to them): table,
        // id column, and a query giving id, IsDeleted, two change dates (the second one the
        // creation date, if any) and the two values that make two items the same for the user. A
        // login's site is its first live one.
        private static readonly string[][] ITEMS = new string[][]
        {
            new string[] { "Categories", "CategoryID", "SELECT CategoryID, IsDeleted, DateChanged, NULL, CategoryName, NULL FROM Categories" },
            new string[] { "Tasks", "TaskID", "SELECT TaskID, IsDeleted, DateChanged, NULL, TaskName, Script FROM Tasks" },
            new string[] { "Logins", "LoginID", "SELECT l.LoginID, l.IsDeleted, l.DateUpdated, l.DateCreated, l.LoginName, s.Site FROM Logins l LEFT OUTER JOIN LoginSites s ON s.LoginID = l.LoginID ORDER BY l.LoginID, s.IsDeleted, s.LoginSiteID" },
            new string[] { "SafeNotes", "SafeNoteID", "SELECT SafeNoteID, IsDeleted, DateChanged, DateCreated, SafeName, NULL FROM SafeNotes" },
            new string[] { "Profiles", "ProfileID", "SELECT ProfileID, IsDeleted, DateChanged, NULL, Name, NULL FROM Profiles" },
            new string[] { "Exclusions", "ExclusionID", "SELECT ExclusionID, IsDeleted, DateChanged, NULL, Site, NULL FROM Exclusions" },
            new string[] { "TrustedSites", "TrustedSiteID", "SELECT TrustedSiteID, IsDeleted, DateChanged, NULL, TrustedSite, NULL FROM TrustedSites" },
            new string[] { "Settings", "SettingsID", "SELECT SettingsID, 0, NULL, NULL, SettingName, NULL FROM Settings" }
        };

        // Rows copied with the row they belong to: owner table, table, column naming the owner,
        // the table's own id column (null when it has none).
        private static readonly string[][] CHILDREN = new string[][]
        {
            new string[] { "Tasks", "CategoryTask", "TaskID", null },
            new string[] { "Logins", "LoginSites", "LoginID", "LoginSiteID" },
            new string[] { "LoginSites", "LoginField", "LoginSiteID", "LoginFieldID" },
            new string[] { "Logins", "LoginPasswordHistory", "LoginID", null },
            new string[] { "Logins", "TaskLogin", "LoginID", null },
            new string[] { "Logins", "CategoryLogin", "LoginID", null },
            new string[] { "SafeNotes", "CategorySafeNote", "SafeNoteID", null },
            new string[] { "Profiles", "SectionInst", "ProfileID", "SectionInstID" },
            new string[] { "SectionInst", "TokenInst", "SectionInstID", "TokenInstID" }
        };

        // Columns that hold the id of a copied row; the result numbers its rows anew.
        private static readonly Dictionary<string, string> REFS = new Dictionary<string, string>
        {
            { "CategoryID", "Categories" }, { "TaskID", "Tasks" }, { "DefaultTaskID", "Tasks" }, { "LoginID", "Logins" },
            { "SafeNoteID", "SafeNotes" }, { "ProfileID", "Profiles" }, { "LoginSiteID", "LoginSites" },
            { "SectionInstID", "SectionInst" }, { "IconID", "Icons" }
        };

        private SqlCeConnection[] m_sides;
        private string[] m_iconDirs;
        private SqlCeConnection m_result;
        private SqlCeTransaction m_trans;
        private string m_resultIconsDir;
        // per side: table -> (id on the side -> id in the result)
        private Dictionary<string, Dictionary<int, int>>[] m_maps;

        /// <summary>
        /// syncIconsDir is the Icons folder of the sync database; the icons of the local one are
        /// beside it. The icons the result uses go to the Icons folder beside the result.
        /// </summary>
        public DBSync(string crntDbPath, string crntDbPwd, string syncDbPath, string syncDbPwd, string syncIconsDir, string resultDbPath, string resultDbPwd)
        {
            m_sides = new SqlCeConnection[] { new SqlCeConnection(String.Format(CONN_STR, crntDbPath, crntDbPwd)), new SqlCeConnection(String.Format(CONN_STR, syncDbPath, syncDbPwd)) };
            m_iconDirs = new string[] { Path.Combine(Path.GetDirectoryName(crntDbPath), ICONDIRNAME), syncIconsDir };
            m_result = new SqlCeConnection(String.Format(CONN_STR, resultDbPath, resultDbPwd));
            m_resultIconsDir = Path.Combine(Path.GetDirectoryName(resultDbPath), ICONDIRNAME);
            m_maps = new Dictionary<string, Dictionary<int, int>>[] { new Dictionary<string, Dictionary<int, int>>(), new Dictionary<string, Dictionary<int, int>>() };
        }

        /// <summary>
        /// Returns whether the two sides differed, i.e. whether the result differs from either.
        /// </summary>
        public bool Sync()
        {
            bool changed = false;
            Directory.CreateDirectory(m_resultIconsDir);
            try
            {
                m_sides[0].Open();
                m_sides[1].Open();
                m_result.Open();
                m_trans = m_result.BeginTransaction();
                foreach (string[] item in ITEMS)
                {
                    List<object[]> local = ReadItems(0, item);
                    List<object[]> sync = ReadItems(1, item);
                    // A row an earlier sync copied keeps its id and creation date on both sides,
                    // so it is the same item even when renamed; other items pair by their key.
                    Dictionary<int, object[]> syncById = new Dictionary<int, object[]>();
                    foreach (object[] row in sync)
                    {
                        syncById[(int)row[0]] = row;
                    }
                    HashSet<object[]> paired = new HashSet<object[]>();
                    object[][] partners = new object[local.Count][];
                    for (int i = 0; i < local.Count; i++)
                    {
                        object[] same;
                        if (local[i][4] != null && syncById.TryGetValue((int)local[i][0], out same) && local[i][4].Equals(same[4]))
                        {
                            partners[i] = same;
                            paired.Add(same);
                        }
                    }
                    List<object[][]> pairs = new List<object[][]>();
                    for (int i = 0; i < local.Count; i++)
                    {
                        if (partners[i] == null)
                        {
                            partners[i] = sync.Find(row => !paired.Contains(row) && row[3].Equals(local[i][3]));
                            if (partners[i] != null)
                            {
                                paired.Add(partners[i]);
                            }
                        }
                        pairs.Add(new object[][] { local[i], partners[i] });
                    }
                    foreach (object[] row in sync)
                    {
                        if (!paired.Contains(row))
                        {
                            pairs.Add(new object[][] { null, row });
                        }
                    }
                    foreach (object[][] pair in pairs)
                    {
                        // the side changed last wins; on a tie the local side
                        int w = (pair[0] == null || (pair[1] != null && (DateTime)pair[1][2] > (DateTime)pair[0][2])) ? 1 : 0;
                        changed |= pair[1 - w] == null || !pair[0][2].Equals(pair[1][2]) || !pair[0][1].Equals(pair[1][1]);
                        // tag 1 is the template's own row, so it is written over
                        CopyRows(w, item[0], item[1], (int)pair[w][0], item[1], (item[0] == "Categories" && (int)pair[w][0] == 1) ? 1 : 0);
                        int newId;
                        if (pair[1 - w] != null && Map(w, item[0]).TryGetValue((int)pair[w][0], out newId))
                        {
                            Map(1 - w, item[0])[(int)pair[1 - w][0]] = newId;
                        }
                    }
                }
                m_trans.Commit();
            }
            finally
            {
                m_sides[0].Close();
                m_sides[1].Close();
                m_result.Close();
            }
            return changed;
        }

        // Rows of id, IsDeleted (0/1), last change date, key, creation date or null; one per id.
        private List<object[]> ReadItems(int side, string[] item)
        {
            List<object[]> rows = new List<object[]>();
            SqlCeDataReader reader = Command(m_sides[side], item[2]).ExecuteReader();
            while (reader.Read())
            {
                int id = Convert.ToInt32(reader[0]);
                if (rows.Count > 0 && (int)rows[rows.Count - 1][0] == id)
                {
                    continue;
                }
                DateTime date = DateTime.MinValue;
                for (int i = 2; i <= 3; i++)
                {
                    if (!reader.IsDBNull(i) && Convert.ToDateTime(reader[i]) > date)
                    {
                        date = Convert.ToDateTime(reader[i]);
                    }
                }
                string key = (item[0] == "Categories" && id == 1) ? "\u0002" : (Convert.ToString(reader[4]) + "\u0001" + Convert.ToString(reader[5])).ToUpperInvariant();
                rows.Add(new object[] { id, Convert.ToInt32(reader[1]), date, key, reader.IsDBNull(3) ? null : reader[3] });
            }
            reader.Close();
            return rows;
        }

        // Copies the rows of the side's table whose column equals id, with the rows that belong to
        // them; intoId > 0 writes the one row over that row of the result.
        private void CopyRows(int side, string table, string column, int id, string idColumn, int intoId)
        {
            SqlCeDataReader reader = Command(m_sides[side], String.Format("SELECT * FROM {0} WHERE {1} = @p0", table, column), id).ExecuteReader();
            while (reader.Read())
            {
                if (CopyRow(side, table, idColumn, reader, intoId) && idColumn != null)
                {
                    foreach (string[] child in CHILDREN)
                    {
                        if (child[0] == table)
                        {
                            CopyRows(side, child[1], child[2], Convert.ToInt32(reader[idColumn]), child[3], 0);
                        }
                    }
                }
            }
            reader.Close();
        }

        // Writes one row into the result with its references renumbered; false when a reference
        // has no row in the result.
        private bool CopyRow(int side, string table, string idColumn, SqlCeDataReader row, int intoId)
        {
            List<string> columns = new List<string>();
            List<object> values = new List<object>();
            for (int i = 0; i < row.FieldCount; i++)
            {
                object value = row[i];
                if (row.GetName(i) == idColumn)
                {
                    continue;
                }
                if (REFS.ContainsKey(row.GetName(i)) && !(value is DBNull))
                {
                    int newId;
                    if (REFS[row.GetName(i)] == "Icons" && !Map(side, "Icons").ContainsKey(Convert.ToInt32(value)))
                    {
                        CopyIcon(side, Convert.ToInt32(value));
                    }
                    if (!Map(side, REFS[row.GetName(i)]).TryGetValue(Convert.ToInt32(value), out newId))
                    {
                        return false;
                    }
                    value = newId;
                }
                columns.Add(row.GetName(i));
                values.Add(value);
            }
            if (intoId > 0)
            {
                for (int i = 0; i < columns.Count; i++)
                {
                    columns[i] += " = @p" + i;
                }
                values.Add(intoId);
                Command(m_result, String.Format("UPDATE {0} SET {1} WHERE {2} = @p{3}", table, String.Join(", ", columns.ToArray()), idColumn, columns.Count), values.ToArray()).ExecuteNonQuery();
            }
            else
            {
                string[] names = new string[columns.Count];
                for (int i = 0; i < names.Length; i++)
                {
                    names[i] = "@p" + i;
                }
                Command(m_result, String.Format("INSERT INTO {0} ({1}) VALUES ({2})", table, String.Join(", ", columns.ToArray()), String.Join(", ", names)), values.ToArray()).ExecuteNonQuery();
                intoId = Convert.ToInt32(Command(m_result, "SELECT @@Identity").ExecuteScalar());
            }
            if (idColumn != null)
            {
                Map(side, table)[Convert.ToInt32(row[idColumn])] = intoId;
            }
            return true;
        }

        // Icons are the same by name; the result uses the template's row or a new one, and gets
        // the icon file of the side.
        private void CopyIcon(int side, int id)
        {
            object name = Command(m_sides[side], "SELECT IconName FROM Icons WHERE IconID = @p0", id).ExecuteScalar();
            if (name == null)
            {
                return;
            }
            object newId = Command(m_result, "SELECT IconID FROM Icons WHERE IconName = @p0", name).ExecuteScalar();
            if (newId == null)
            {
                Command(m_result, "INSERT INTO Icons (IconName) VALUES (@p0)", name).ExecuteNonQuery();
                newId = Command(m_result, "SELECT @@Identity").ExecuteScalar();
            }
            Map(side, "Icons")[id] = Convert.ToInt32(newId);
            string iconPath = Path.Combine(m_iconDirs[side], name + ".ico");
            if (File.Exists(iconPath))
            {
                File.Copy(iconPath, Path.Combine(m_resultIconsDir, name + ".ico"), true);
            }
        }

        private Dictionary<int, int> Map(int side, string table)
        {
            if (!m_maps[side].ContainsKey(table))
            {
                m_maps[side][table] = new Dictionary<int, int>();
            }
            return m_maps[side][table];
        }

        private SqlCeCommand Command(SqlCeConnection conn, string sql, params object[] values)
        {
            SqlCeCommand cmd = new SqlCeCommand();
            cmd.Connection = conn;
            cmd.Transaction = (conn == m_result) ? m_trans : null;
            cmd.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            }
            return cmd;
        }
    }
}
