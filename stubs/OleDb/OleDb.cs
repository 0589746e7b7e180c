// Stand-in for System.Data.OleDb (Jet/ACE provider), compiled into mom10.exe: the classes the program uses,
// working on SQLite ledger files through Mono.Data.Sqlite. Access SQL is rewritten by ADODB.JetSql; column
// values come back in the .NET types of the declared Access column types.
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ADODB;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public enum OleDbType { Date = 7 }

    public static class OleDbSchemaGuid
    {
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
        public static readonly Guid Columns = new Guid("c8b52214-5cf3-11ce-ade5-00aa0044773d");
        public static readonly Guid Primary_Keys = new Guid("c8b5224c-5cf3-11ce-ade5-00aa0044773d");
        public static readonly Guid Indexes = new Guid("c8b5221e-5cf3-11ce-ade5-00aa0044773d");
    }

    public sealed class OleDbException : DbException
    {
        /// <summary>
        /// This constructor is public; OleDbException has no public constructor, and its instances
        /// come from the provider.
        /// </summary>
        public OleDbException(string message, Exception inner, int hresult) : base(message, inner) { HResult = hresult; }
    }

    public sealed class OleDbConnection : IDisposable
    {
        internal SqliteConnection Db;
        public string ConnectionString { get; set; } = "";
        public ConnectionState State { get { return Db == null ? ConnectionState.Closed : ConnectionState.Open; } }

        public void Open()
        {
            if (Db != null) throw new InvalidOperationException("The connection is already open.");
            string file;
            try { Db = JetSql.Open(ConnectionString, out file); }
            catch (Exception e) { throw new OleDbException(e.Message, e, JetSql.NoDatabase); }
        }
        public void Close() { if (Db != null) Db.Dispose(); Db = null; }
        public void Dispose() { Close(); }
        public static void ReleaseObjectPool() { SqliteConnection.ClearAllPools(); }

        /// <summary>Tables, Columns, Primary_Keys and Indexes rowsets, filtered by the restrictions {catalog, schema, table, type|column}.</summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            Func<int, string> R = i => restrictions != null && restrictions.Length > i ? restrictions[i] as string : null;
            Func<string, string, bool> Eq = (a, b) => b == null || string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
            DataTable t = new DataTable(schema.ToString());
            // Restriction 2 filters by table name for every rowset here. In OLE DB's Indexes
            // rowset, restriction 2 is the index name and the table name is restriction 4.
            List<string[]> objs = Rows("SELECT name, upper(type) FROM sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite%' ORDER BY name")
                .Where(o => Eq(o[0], R(2))).ToList();
            if (schema == OleDbSchemaGuid.Tables)
            {
                foreach (string c in new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "TABLE_TYPE" }) t.Columns.Add(c);
                // This gives only four columns, with types TABLE or VIEW. Jet's Tables rowset has
                // more columns, such as DESCRIPTION and DATE_CREATED, and types such as ACCESS
                // TABLE and SYSTEM TABLE.
                foreach (string[] o in objs.Where(o => Eq(o[1], R(3)))) t.Rows.Add(null, null, o[0], o[1]);
                return t;
            }
            t.Columns.Add("TABLE_NAME"); t.Columns.Add("COLUMN_NAME");
            if (schema == OleDbSchemaGuid.Columns)
            {
                t.Columns.Add("ORDINAL_POSITION", typeof(long)); t.Columns.Add("DATA_TYPE", typeof(int));
                t.Columns.Add("IS_NULLABLE", typeof(bool)); t.Columns.Add("CHARACTER_MAXIMUM_LENGTH", typeof(long));
                foreach (string[] o in objs)
                    foreach (string[] c in Rows("PRAGMA table_info([" + o[0] + "])").Where(c => Eq(c[1], R(3))))
                    {
                        Type ty = OleDbDataReader.Map(c[2]) ?? typeof(string);
                        Match len = Regex.Match(c[2], @"\((\d+)\)");
                        t.Rows.Add(o[0], c[1], long.Parse(c[0]) + 1, OleDbCode(ty), c[3] == "0" && c[5] == "0", len.Success ? (object)long.Parse(len.Groups[1].Value) : DBNull.Value);
                    }
                return t;
            }
            bool pk = schema == OleDbSchemaGuid.Primary_Keys;
            t.Columns.Add(pk ? "PK_NAME" : "INDEX_NAME"); t.Columns.Add("PRIMARY_KEY", typeof(bool)); t.Columns.Add("UNIQUE", typeof(bool));
            foreach (string[] o in objs.Where(o => o[1] == "TABLE"))
            {
                foreach (string[] c in Rows("PRAGMA table_info([" + o[0] + "])").Where(c => c[5] != "0"))
                    t.Rows.Add(o[0], c[1], "PrimaryKey", true, true);
                if (pk) continue;
                foreach (string[] ix in Rows("PRAGMA index_list([" + o[0] + "])").Where(ix => ix[3] != "pk"))
                {
                    string name = ix[1].StartsWith(o[0] + "_", StringComparison.OrdinalIgnoreCase) ? ix[1].Substring(o[0].Length + 1) : ix[1];
                    foreach (string[] c in Rows("PRAGMA index_info([" + ix[1] + "])")) t.Rows.Add(o[0], c[2], name, false, ix[2] == "1");
                }
            }
            return t;
        }

        static int OleDbCode(Type t)
        {
            return t == typeof(string) ? 130 : t == typeof(DateTime) ? 7 : t == typeof(decimal) ? 6 : t == typeof(float) ? 4 : t == typeof(double) ? 5
                : t == typeof(bool) ? 11 : t == typeof(short) ? 2 : t == typeof(byte[]) ? 128 : 3;
        }

        List<string[]> Rows(string sql)
        {
            List<string[]> l = new List<string[]>();
            using (SqliteCommand c = new SqliteCommand(sql, Db))
            using (SqliteDataReader r = c.ExecuteReader())
                while (r.Read())
                {
                    string[] a = new string[r.FieldCount];
                    for (int i = 0; i < a.Length; i++) a[i] = Convert.ToString(r.GetValue(i), CultureInfo.InvariantCulture);
                    l.Add(a);
                }
            return l;
        }
    }

    public sealed class OleDbParameter
    {
        public OleDbParameter(string name, object value) { ParameterName = name; Value = value; }
        public string ParameterName { get; set; }
        public object Value { get; set; }
        public OleDbType OleDbType { get; set; }
    }

    public sealed class OleDbParameterCollection
    {
        internal readonly List<OleDbParameter> List = new List<OleDbParameter>();
        public OleDbParameter Add(OleDbParameter p) { List.Add(p); return p; }
        public OleDbParameter Add(string name, OleDbType type) { return Add(new OleDbParameter(name, null) { OleDbType = type }); }
        /// <summary>
        /// An unknown name throws InvalidOperationException from First, where
        /// OleDbParameterCollection throws IndexOutOfRangeException.
        /// </summary>
        public OleDbParameter this[string name] { get { return List.First(p => p.ParameterName == name); } }
    }

    public sealed class OleDbCommand : IDisposable
    {
        public OleDbCommand(string sql, OleDbConnection connection) { CommandText = sql; Connection = connection; }
        public string CommandText { get; set; }
        public OleDbConnection Connection { get; set; }
        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        public int ExecuteNonQuery() { return Run(c => c.ExecuteNonQuery()); }
        public object ExecuteScalar()
        {
            using (OleDbDataReader r = ExecuteReader(CommandBehavior.Default)) return r.FieldCount > 0 && r.Read() ? r.GetValue(0) : null;
        }
        public OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            return Run(c => new OleDbDataReader(c.ExecuteReader(behavior), c));
        }
        public void Dispose() { }

        T Run<T>(Func<SqliteCommand, T> f)
        {
            if (Connection == null || Connection.Db == null) throw new InvalidOperationException("The connection's current state is closed.");
            string[] into = JetSql.SelectInto(CommandText);
            string sql = JetSql.Rewrite(into == null ? CommandText : into[1]);
            // Every SQLite failure that leaves this try gets HResult 0x80040E14, whatever its
            // cause; the provider reports a code fitting the actual error.
            try
            {
                if (into != null) sql = CreateLike(into[0], sql);
                for (int retry = 0; ; retry++)
                {
                    SqliteCommand c = new SqliteCommand(sql, Connection.Db);
                    // OLE DB binds parameters by position, whatever their names.
                    List<string> names = Regex.Matches(sql, @"@\w+").Cast<Match>().Select(m => m.Value).Distinct().ToList();
                    for (int i = 0; i < names.Count && i < Parameters.List.Count; i++) c.Parameters.Add(new SqliteParameter(names[i], ToDb(Parameters.List[i].Value)));
                    try { return f(c); }
                    catch (SqliteException e)
                    {
                        // Jet resolves "table.column" through a view or subquery; SQLite knows only the bare column there.
                        Match m = Regex.Match(e.Message, @"no such column: (\w+)\.(\w+)");
                        if (!m.Success || retry > 20) throw;
                        sql = Regex.Replace(sql, @"\[?\b" + m.Groups[1].Value + @"\]?\.(?=\[?" + m.Groups[2].Value + @"\b)", "", RegexOptions.IgnoreCase);
                    }
                }
            }
            catch (SqliteException e) { throw new OleDbException(e.Message, e, unchecked((int)0x80040E14)); }
        }

        // SELECT … INTO t: t gets the declared types of the selected columns, then the rows.
        string CreateLike(string table, string select)
        {
            List<string> cols = new List<string>();
            using (SqliteCommand c = new SqliteCommand(select, Connection.Db))
            using (SqliteDataReader r = c.ExecuteReader(CommandBehavior.SchemaOnly))
                for (int i = 0; i < r.FieldCount; i++)
                {
                    string n = r.GetName(i), u = n;
                    for (int k = 1; cols.Any(x => x.StartsWith("[" + u + "] ", StringComparison.OrdinalIgnoreCase)); k++) u = n + k;
                    cols.Add("[" + u + "] " + r.GetDataTypeName(i));
                }
            using (SqliteCommand c = new SqliteCommand(JetSql.Rewrite("CREATE TABLE [" + table + "] (" + string.Join(", ", cols) + ")"), Connection.Db)) c.ExecuteNonQuery();
            return "INSERT INTO [" + table + "] " + select;
        }

        internal static object ToDb(object v)
        {
            if (v is DateTime) return ((DateTime)v).ToOADate();
            if (v is bool) return (bool)v ? -1 : 0;
            return v ?? DBNull.Value;
        }
    }

    public sealed class OleDbDataReader : IDisposable
    {
        readonly IDataReader r;
        readonly IDisposable owner;
        readonly Type[] types;
        readonly bool[] declared;
        readonly string[] names;

        internal OleDbDataReader(IDataReader reader, IDisposable command)
        {
            r = reader; owner = command;
            int n = r.FieldCount;
            types = new Type[n]; declared = new bool[n]; names = new string[n];
            for (int i = 0; i < n; i++)
            {
                names[i] = r.GetName(i);
                types[i] = Map(r.GetDataTypeName(i));
                declared[i] = types[i] != null;
                if (!declared[i]) types[i] = r.GetFieldType(i) == typeof(long) ? typeof(int) : r.GetFieldType(i);
            }
            // Jet names clashing columns of a join "table.column".
            if (names.Distinct(StringComparer.OrdinalIgnoreCase).Count() < n)
            {
                DataTable s = r.GetSchemaTable();
                string[] plain = (string[])names.Clone();
                for (int i = 0; i < n; i++)
                    if (plain.Count(x => string.Equals(x, plain[i], StringComparison.OrdinalIgnoreCase)) > 1 && s.Rows[i]["BaseTableName"] is string bt && bt != "")
                        names[i] = bt + "." + names[i];
            }
        }

        /// <summary>.NET type of a declared Access column type; null when the name is no Access type.</summary>
        internal static Type Map(string decl)
        {
            switch (Regex.Replace(decl ?? "", @"[\s(].*$", "").ToUpperInvariant())
            {
                case "COUNTER": case "AUTOINCREMENT": case "LONG": case "INTEGER": case "INT": case "INT32": return typeof(int);
                case "SMALLINT": case "SHORT": case "INT16": return typeof(short);
                case "CURRENCY": case "MONEY": case "DECIMAL": case "NUMERIC": return typeof(decimal);
                case "SINGLE": case "REAL": return typeof(float);
                case "DOUBLE": case "FLOAT": return typeof(double);
                case "DATETIME": case "DATE": case "OADATE": return typeof(DateTime);
                case "YESNO": case "BIT": case "BOOLEAN": return typeof(bool);
                case "TEXT": case "CHAR": case "VARCHAR": case "LONGTEXT": case "MEMO": case "STRING": return typeof(string);
                case "LONGBINARY": case "OLEOBJECT": case "BINARY": case "BLOB": case "IMAGE": return typeof(byte[]);
            }
            return null;
        }

        public int FieldCount { get { return names.Length; } }
        public string GetName(int i) { return names[i]; }
        public Type GetFieldType(int i) { return types[i]; }
        public bool Read() { return r.Read(); }
        public string GetString(int i) { return (string)GetValue(i); }

        public object GetValue(int i)
        {
            object v = r.GetValue(i);
            if (v == null || v is DBNull) return DBNull.Value;
            Type t = types[i];
            if (!declared[i]) return v is long && (long)v >= int.MinValue && (long)v <= int.MaxValue ? (object)(int)(long)v : v;
            if (v.GetType() == t) return v;
            if (t == typeof(DateTime)) return v is string ? DateTime.Parse((string)v, CultureInfo.InvariantCulture) : DateTime.FromOADate(Convert.ToDouble(v, CultureInfo.InvariantCulture));
            if (t == typeof(bool)) return Convert.ToDouble(v, CultureInfo.InvariantCulture) != 0;
            if (t == typeof(byte[])) return v is string ? Text.Encoding.UTF8.GetBytes((string)v) : v;
            return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }

        public DataTable GetSchemaTable()
        {
            DataTable s = r.GetSchemaTable();
            for (int i = 0; i < names.Length; i++) { s.Rows[i]["ColumnName"] = names[i]; s.Rows[i]["DataType"] = types[i]; }
            return s;
        }

        public void Close() { r.Dispose(); if (owner != null) owner.Dispose(); }
        public void Dispose() { Close(); }
    }

    public sealed class OleDbDataAdapter : IDisposable
    {
        readonly OleDbCommand select;
        internal OleDbCommandBuilder Builder;

        public OleDbDataAdapter(OleDbCommand selectCommand) { select = selectCommand; }
        public OleDbDataAdapter(string sql, OleDbConnection connection) : this(new OleDbCommand(sql, connection)) { }

        /// <summary>
        /// This fills the first existing table, whatever its name; DbDataAdapter.Fill(DataSet)
        /// fills or creates the table named Table.
        /// </summary>
        public int Fill(DataSet ds) { return Fill(ds.Tables.Count > 0 ? ds.Tables[0] : ds.Tables.Add("Table")); }

        public int Fill(DataTable dt)
        {
            int n = 0;
            using (OleDbDataReader r = select.ExecuteReader(CommandBehavior.Default))
            {
                string[] cols = AddColumns(dt, r);
                object[] v = new object[cols.Length];
                dt.BeginLoadData();
                while (r.Read())
                {
                    DataRow row = dt.NewRow();
                    for (int i = 0; i < cols.Length; i++) row[cols[i]] = r.GetValue(i);
                    dt.Rows.Add(row);
                    n++;
                }
                dt.EndLoadData();
                dt.AcceptChanges();
            }
            return n;
        }

        static string[] AddColumns(DataTable dt, OleDbDataReader r)
        {
            bool fresh = dt.Columns.Count == 0;
            string[] cols = new string[r.FieldCount];
            for (int i = 0; i < cols.Length; i++)
            {
                string n = r.GetName(i);
                if (fresh) { for (int k = 1; dt.Columns.Contains(n); k++) n = r.GetName(i) + k; }
                if (!dt.Columns.Contains(n)) dt.Columns.Add(n, r.GetFieldType(i));
                cols[i] = n;
            }
            return cols;
        }

        /// <summary>
        /// The SchemaType argument is ignored, and only columns and the primary key are set. The
        /// library's FillSchema also sets column properties such as AllowDBNull and MaxLength.
        /// </summary>
        public DataTable FillSchema(DataTable dt, SchemaType type)
        {
            using (OleDbDataReader r = select.ExecuteReader(CommandBehavior.KeyInfo))
            {
                string[] cols = AddColumns(dt, r);
                DataTable s = r.GetSchemaTable();
                dt.PrimaryKey = cols.Where((c, i) => s.Rows[i]["IsKey"] is bool k && k).Select(c => dt.Columns[c]).ToArray();
            }
            return dt;
        }

        /// <summary>Writes the added, changed and deleted rows back (needs an OleDbCommandBuilder, as in OLE DB).</summary>
        public int Update(DataTable dt)
        {
            if (Builder == null) throw new InvalidOperationException("Update requires a valid InsertCommand when passed DataRow collection with new rows.");
            string table = Regex.Match(select.CommandText, @"\bFROM\s+\[?(\w+)\]?", RegexOptions.IgnoreCase).Groups[1].Value;
            string qp = Builder.QuotePrefix, qs = Builder.QuoteSuffix;
            List<object[]> info = new List<object[]>();
            using (OleDbDataReader r = new OleDbCommand("SELECT * FROM [" + table + "] WHERE 1=0", select.Connection).ExecuteReader(CommandBehavior.KeyInfo))
                foreach (DataRow c in r.GetSchemaTable().Rows) info.Add(new object[] { c["ColumnName"], c["IsKey"] is bool k && k, c["IsAutoIncrement"] is bool a && a });
            string[] keys = info.Where(c => (bool)c[1]).Select(c => (string)c[0]).ToArray();
            string[] cols = info.Where(c => !(bool)c[2] && dt.Columns.Contains((string)c[0])).Select(c => (string)c[0]).ToArray();
            int n = 0;
            foreach (DataRow row in dt.Rows.Cast<DataRow>().ToArray())
            {
                if (row.RowState == DataRowState.Unchanged || row.RowState == DataRowState.Detached) continue;
                if (row.RowState != DataRowState.Added && keys.Length == 0)
                    throw new InvalidOperationException("Dynamic SQL generation for the UpdateCommand is not supported against a SelectCommand that does not return any key column information.");
                OleDbCommand cm = new OleDbCommand("", select.Connection);
                Func<string, object, string> P = (c, v) => { string p = "@p" + cm.Parameters.List.Count; cm.Parameters.Add(new OleDbParameter(p, v)); return qp + c + qs + " = " + p; };
                // The WHERE clause compares key columns only, and a row that affects nothing is
                // still accepted. The command builder's default compares all original searchable
                // values and throws DBConcurrencyException when no row is affected.
                Func<string> where = () => string.Join(" AND ", keys.Select(k => P(k, row[k, DataRowVersion.Original])));
                if (row.RowState == DataRowState.Added)
                {
                    cols.ToList().ForEach(c => cm.Parameters.Add(new OleDbParameter("@p" + cm.Parameters.List.Count, row[c])));
                    cm.CommandText = "INSERT INTO " + qp + table + qs + " (" + string.Join(", ", cols.Select(c => qp + c + qs)) + ") VALUES (" + string.Join(", ", cols.Select((c, i) => "@p" + i)) + ")";
                }
                else if (row.RowState == DataRowState.Modified)
                    cm.CommandText = "UPDATE " + qp + table + qs + " SET " + string.Join(", ", cols.Select(c => P(c, row[c]))) + " WHERE " + where();
                else
                    cm.CommandText = "DELETE FROM " + qp + table + qs + " WHERE " + where();
                n += cm.ExecuteNonQuery();
                row.AcceptChanges();
            }
            return n;
        }

        public void Dispose() { }
    }

    public sealed class OleDbCommandBuilder : IDisposable
    {
        public OleDbCommandBuilder(OleDbDataAdapter adapter) { adapter.Builder = this; }
        public string QuotePrefix { get; set; } = "";
        public string QuoteSuffix { get; set; } = "";
        public void Dispose() { }
    }

    public static class OleDbEnumerator
    {
        /// <summary>The providers installed: this replacement serves the ACE 16 provider.</summary>
        public static OleDbDataReader GetRootEnumerator()
        {
            // This lists one fixed provider with three columns; the real root enumerator lists
            // every installed provider, with further columns such as SOURCES_TYPE and
            // SOURCES_CLSID.
            DataTable t = new DataTable();
            foreach (string c in new[] { "SOURCES_NAME", "SOURCES_PARSENAME", "SOURCES_DESCRIPTION" }) t.Columns.Add(c);
            t.Rows.Add("Microsoft.ACE.OLEDB.16.0", "{3BE786A0-0366-4F5C-9434-25CF162E475E}", "Microsoft Office 16.0 Access Database Engine OLE DB Provider (SQLite)");
            return new OleDbDataReader(t.CreateDataReader(), null);
        }
    }
}
