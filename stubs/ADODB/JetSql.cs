// Stand-in support for ADODB/ADOX/OleDb: the Jet (Access) engine replaced by SQLite (Mono.Data.Sqlite).
// Opens a ledger file named in a Jet connection string and rewrites Access SQL into SQLite's.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace ADODB
{
    public static class JetSql
    {
        /// <summary>HRESULT of a file that is missing or no database (not E_FAIL, which the callers read as "old Jet file").</summary>
        public const int NoDatabase = unchecked((int)0x80040E4D);
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        static JetSql()
        {
            foreach (Type t in typeof(JetSql).GetNestedTypes(System.Reflection.BindingFlags.NonPublic))
                if (t.IsDefined(typeof(SqliteFunctionAttribute), false)) SqliteFunction.RegisterFunction(t);
        }

        /// <summary>Path of the Data Source in a Jet connection string, with Windows separators mapped.</summary>
        public static string FileOf(string connString)
        {
            Match m = Regex.Match(connString ?? "", "Data Source\\s*=\\s*(\"[^\"]*\"|[^;]*)", RegexOptions.IgnoreCase);
            string f = m.Groups[1].Value.Trim().Trim('"');
            return Path.DirectorySeparatorChar == '/' ? f.Replace('\\', '/') : f;
        }

        /// <summary>Opens the SQLite file of a Jet connection string; a file that is missing or no SQLite database is refused.</summary>
        public static SqliteConnection Open(string connString, out string file)
        {
            file = FileOf(connString);
            byte[] head = new byte[16];
            // Unlike the Jet provider, which opens Access files, this stub opens only a file that
            // starts with the SQLite header. A missing or unreadable file raises a COMException
            // with NoDatabase.
            try { using (FileStream s = File.OpenRead(file)) s.Read(head, 0, 16); }
            catch (Exception) { throw new COMException("Could not find file '" + file + "'.", NoDatabase); }
            if (Encoding.ASCII.GetString(head) != "SQLite format 3\0")
                throw new COMException("Unrecognized database format '" + file + "'.", NoDatabase);
            SqliteConnection c = new SqliteConnection("Data Source=" + file + ";Version=3;Pooling=False");
            c.Open();
            return c;
        }

        // ---- Access SQL → SQLite SQL ----
        const string Q = "\u0001";   // a masked string literal is Q + index + E
        const string E = "\u0002";

        /// <summary>Rewrites one Access (Jet) statement into SQLite's dialect.</summary>
        public static string Rewrite(string sql)
        {
            List<string> lits = new List<string>();
            string s = Mask(sql, lits);
            // Jet stores a date-time text written to a date column as a date: here a day number (modifyday).
            s = Regex.Replace(s, Q + @"(\d+)" + E, m => Regex.IsMatch(lits[int.Parse(m.Groups[1].Value)], @"^\d{4}/\d\d/\d\d \d\d:\d\d:\d\d$")
                ? DateTime.Parse(lits[int.Parse(m.Groups[1].Value)], Inv).ToOADate().ToString(Inv) : m.Value);
            s = Regex.Replace(s, @"^\s*PARAMETERS\s[^;]*;", "", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"#([^#]+)#", m => DateTime.Parse(m.Groups[1].Value, Inv).ToOADate().ToString(Inv));
            s = Regex.Replace(s, @"\bDISTINCTROW\s+", "", RegexOptions.IgnoreCase);
            // SQLite takes no table name before a column it sets: UPDATE t SET t.c = ... becomes UPDATE t SET c = ...
            Match up = Regex.Match(s, @"^\s*UPDATE\s+\[?(\w+)\]?\s+SET\s", RegexOptions.IgnoreCase);
            if (up.Success) s = Regex.Replace(s, @"\b" + up.Groups[1].Value + @"\.", "", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @";\s*\)", ")");
            s = Regex.Replace(s, @"@@Identity", "last_insert_rowid()", RegexOptions.IgnoreCase);
            Match top = Regex.Match(s, @"^(\s*SELECT\s+(?:DISTINCT\s+)?)TOP\s+(\d+)\s+", RegexOptions.IgnoreCase);
            if (top.Success) s = top.Groups[1].Value + Regex.Replace(s.Substring(top.Length), @"\s*;?\s*$", "") + " LIMIT " + top.Groups[2].Value;
            s = Regex.Replace(s, @"\bMod\b", "%", RegexOptions.IgnoreCase);
            s = s.Replace("/", "*1.0/").Replace("\\", "/");
            s = Regex.Replace(s, @"\(\s*([\w\.\[\]]+)\s+And\s+(\d+)\s*\)", "($1 & $2)", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"\+\s*(" + Q + @"\d+" + E + ")", "|| $1");
            s = Regex.Replace(s, "(" + Q + @"\d+" + E + @")\s*\+", "$1 ||");
            s = Regex.Replace(s, @"\bLIKE\s*" + Q + @"(\d+)" + E, m =>
            {
                int i = int.Parse(m.Groups[1].Value);
                if (lits[i].IndexOf('[') < 0) return m.Value;
                lits[i] = Regex.Replace(lits[i], @"\[([_%])\]", @"\$1");
                return m.Value + " ESCAPE '\\'";
            }, RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"\bRight\s*\(", "JetRight(", RegexOptions.IgnoreCase);   // RIGHT is a keyword in SQLite
            s = GroupByConstants(s);
            s = Ddl(s);
            s = DeleteForm(s);
            s = UpdateJoin(s);
            return Unmask(s, lits);
        }

        /// <summary>Splits "SELECT … INTO t FROM …" into the target table and the SELECT without INTO; null when it is no such statement.</summary>
        public static string[] SelectInto(string sql)
        {
            Match m = Regex.Match(sql, @"^(\s*SELECT\s.*?)\s+INTO\s+(\[[^\]]+\]|\w+)\s+(FROM\s.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return m.Success ? new[] { m.Groups[2].Value.Trim('[', ']'), m.Groups[1].Value + " " + m.Groups[3].Value } : null;
        }

        static string Mask(string sql, List<string> lits)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c != '\'' && c != '"') { b.Append(c); continue; }
                StringBuilder v = new StringBuilder();
                for (i++; i < sql.Length; i++)
                {
                    if (sql[i] == c) { if (i + 1 < sql.Length && sql[i + 1] == c) { v.Append(c); i++; continue; } break; }
                    v.Append(sql[i]);
                }
                b.Append(Q).Append(lits.Count).Append(E);
                lits.Add(v.ToString());
            }
            return b.ToString();
        }

        static string Unmask(string s, List<string> lits)
        {
            return Regex.Replace(s, Q + @"(\d+)" + E, m => "'" + lits[int.Parse(m.Groups[1].Value)].Replace("'", "''") + "'");
        }

        // Jet ignores constant terms in GROUP BY; SQLite reads an integer there as a column number.
        static string GroupByConstants(string s)
        {
            return Regex.Replace(s, @"(\bGROUP\s+BY\s+)(.*?)(?=\bHAVING\b|\bORDER\b|;|\)|$)", m =>
            {
                List<string> keep = new List<string>();
                foreach (string t in SplitTop(m.Groups[2].Value))
                    if (!Regex.IsMatch(t, @"^\s*-?\d+\s*$")) keep.Add(t.Trim());
                return keep.Count == 0 ? "" : m.Groups[1].Value + string.Join(", ", keep) + " ";
            }, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        static List<string> SplitTop(string s)
        {
            List<string> r = new List<string>();
            int depth = 0, st = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')') depth--;
                else if (s[i] == ',' && depth == 0) { r.Add(s.Substring(st, i - st)); st = i + 1; }
            }
            r.Add(s.Substring(st));
            return r;
        }

        // Jet DDL: AUTOINCREMENT, text and date types, per-table index names.
        static string Ddl(string s)
        {
            if (Regex.IsMatch(s, @"^\s*(CREATE\s+TABLE|ALTER\s+TABLE)\b", RegexOptions.IgnoreCase))
            {
                s = Regex.Replace(s, @"\bAUTOINCREMENT\b(\s+CONSTRAINT\s+\w+)?(\s+PRIMARY\s+KEY)?", "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
                s = Regex.Replace(s, @"(?<![\[\w])((?:Text|Char|VarChar)\s*\(\s*\d+\s*\)|LongText|Memo)(?![\w\]])", "$1 COLLATE NOCASE", RegexOptions.IgnoreCase);
                s = Regex.Replace(s, @"\bDateTime\b", "OADATE", RegexOptions.IgnoreCase);
                s = Regex.Replace(s, @"\bALTER\s+TABLE\s+(\S+)\s+ADD\s+(?!COLUMN)", "ALTER TABLE $1 ADD COLUMN ", RegexOptions.IgnoreCase);
            }
            Match ci = Regex.Match(s, @"^\s*CREATE\s+(UNIQUE\s+)?INDEX\s+(\w+)\s+ON\s+\[?(\w+)\]?\s*(\([^)]*\))\s*(WITH\s+PRIMARY)?", RegexOptions.IgnoreCase);
            if (ci.Success)
                return "CREATE " + (ci.Groups[1].Success || ci.Groups[5].Success ? "UNIQUE " : "") + "INDEX " + ci.Groups[3].Value + "_" + ci.Groups[2].Value + " ON " + ci.Groups[3].Value + ci.Groups[4].Value;
            return Regex.Replace(s, @"^\s*DROP\s+INDEX\s+(\w+)\s+ON\s+\[?(\w+)\]?", "DROP INDEX $2_$1", RegexOptions.IgnoreCase);
        }

        // DELETE * FROM t, DELETE t FROM t, DELETE t.*[, x] FROM t [JOIN …]
        static string DeleteForm(string s)
        {
            Match m = Regex.Match(s, @"^\s*DELETE\s+(ALL\s+)?(.*?)\s*\bFROM\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!m.Success) return s;
            string rest = m.Groups[3].Value;
            if (!Regex.IsMatch(rest, @"\bJOIN\b", RegexOptions.IgnoreCase)) return "DELETE FROM " + rest;
            string t = Regex.Match(m.Groups[2].Value, @"\[?(\w+)\]?\.\*").Groups[1].Value;
            return "DELETE FROM " + t + " WHERE rowid IN (SELECT " + t + ".rowid FROM " + rest.TrimEnd(' ', ';') + ")";
        }

        // UPDATE a JOIN b ON … SET t.c = e[, …] [WHERE w]: the table named in SET is updated row by row.
        static string UpdateJoin(string s)
        {
            Match m = Regex.Match(s, @"^\s*UPDATE\s+(.*?\bJOIN\b.*?)\s+SET\s+(.*?)(?:\s+WHERE\s+(.*?))?\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!m.Success) return s;
            string src = m.Groups[1].Value, w = m.Groups[3].Success ? m.Groups[3].Value : "1=1", t = null;
            List<string> sets = new List<string>();
            foreach (string a in SplitTop(m.Groups[2].Value))
            {
                Match p = Regex.Match(a, @"^\s*\[?(\w+)\]?\.\[?(\w+)\]?\s*=(.*)$", RegexOptions.Singleline);
                t = t ?? p.Groups[1].Value;
                sets.Add(p.Groups[2].Value + " = (SELECT " + p.Groups[3].Value.Trim() + " FROM " + src + " WHERE " + t + ".rowid = _u.rowid AND (" + w + "))");
            }
            return "UPDATE " + t + " AS _u SET " + string.Join(", ", sets) + " WHERE rowid IN (SELECT " + t + ".rowid FROM " + src + " WHERE " + w + ")";
        }

        // ---- Jet functions SQLite lacks (dates are OLE Automation day numbers) ----
        static DateTime D(object o) { return o is string ? DateTime.Parse((string)o, Inv) : DateTime.FromOADate(Convert.ToDouble(o, Inv)); }
        /// <summary>
        /// The stub's Val reads only the leading number and stops at a blank. Jet's Val skips
        /// blanks between digits, so "1 2" gives 12 there but 1 here.
        /// </summary>
        static double N(object o) { double d; return o is string ? (double.TryParse(Regex.Match((string)o, @"^\s*[-+]?\d*\.?\d*").Value, NumberStyles.Float, Inv, out d) ? d : 0) : Convert.ToDouble(o, Inv); }

        abstract class Fn1 : SqliteFunction
        {
            public override object Invoke(object[] a) { return a[0] == null || a[0] is DBNull ? (object)DBNull.Value : F(a); }
            protected abstract object F(object[] a);
        }
        [SqliteFunction(Name = "Year", Arguments = 1, FuncType = FunctionType.Scalar)] class FYear : Fn1 { protected override object F(object[] a) { return D(a[0]).Year; } }
        [SqliteFunction(Name = "Month", Arguments = 1, FuncType = FunctionType.Scalar)] class FMonth : Fn1 { protected override object F(object[] a) { return D(a[0]).Month; } }
        [SqliteFunction(Name = "Day", Arguments = 1, FuncType = FunctionType.Scalar)] class FDay : Fn1 { protected override object F(object[] a) { return D(a[0]).Day; } }
        /// <summary>
        /// The stub's CDate returns a plain day number rather than a Date and parses text with the
        /// invariant culture. Jet's CDate follows the system's locale settings.
        /// </summary>
        [SqliteFunction(Name = "CDate", Arguments = 1, FuncType = FunctionType.Scalar)] class FCDate : Fn1 { protected override object F(object[] a) { return D(a[0]).ToOADate(); } }
        [SqliteFunction(Name = "CLng", Arguments = 1, FuncType = FunctionType.Scalar)] class FCLng : Fn1 { protected override object F(object[] a) { return (long)Math.Round(Convert.ToDouble(a[0], Inv)); } }
        [SqliteFunction(Name = "CStr", Arguments = 1, FuncType = FunctionType.Scalar)] class FCStr : Fn1 { protected override object F(object[] a) { return Convert.ToString(a[0], Inv); } }
        [SqliteFunction(Name = "Val", Arguments = 1, FuncType = FunctionType.Scalar)] class FVal : Fn1 { protected override object F(object[] a) { return N(a[0]); } }
        [SqliteFunction(Name = "Int", Arguments = 1, FuncType = FunctionType.Scalar)] class FInt : Fn1 { protected override object F(object[] a) { return Math.Floor(N(a[0])); } }
        [SqliteFunction(Name = "Len", Arguments = 1, FuncType = FunctionType.Scalar)] class FLen : Fn1 { protected override object F(object[] a) { return a[0] is byte[] ? ((byte[])a[0]).Length : Convert.ToString(a[0], Inv).Length; } }
        [SqliteFunction(Name = "JetRight", Arguments = 2, FuncType = FunctionType.Scalar)] class FRight : Fn1 { protected override object F(object[] a) { string t = Convert.ToString(a[0], Inv); int n = Math.Min(t.Length, Convert.ToInt32(a[1])); return t.Substring(t.Length - n); } }
        [SqliteFunction(Name = "Last", Arguments = 1, FuncType = FunctionType.Aggregate)]
        class FLast : SqliteFunction
        {
            public override void Step(object[] a, int step, ref object ctx) { ctx = a[0]; }
            public override object Final(object ctx) { return ctx ?? DBNull.Value; }
        }
    }
}
