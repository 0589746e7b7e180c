// Stand-in for JRO (Jet Replication Objects): compaction of a ledger, as SQLite's VACUUM INTO a new file.
using System.IO;
using Mono.Data.Sqlite;

namespace JRO
{
    public class JetEngine
    {
        public void CompactDatabase(string sourceConnection, string destConnection)
        {
            // Only each string's file is used; JRO also honors destination options such as
            // encryption.
            Compact(ADODB.JetSql.FileOf(sourceConnection), ADODB.JetSql.FileOf(destConnection));
        }

        internal static void Compact(string src, string dst)
        {
            dst = ADODB.JetSql.FileOf("Data Source=\"" + dst + "\"");
            if (File.Exists(dst)) throw new IOException("Database already exists: " + dst);
            string file;
            using (SqliteConnection c = ADODB.JetSql.Open("Data Source=\"" + src + "\"", out file))
            using (SqliteCommand cm = new SqliteCommand("VACUUM INTO @dst", c))
            {
                cm.Parameters.Add(new SqliteParameter("@dst", dst));
                cm.ExecuteNonQuery();
            }
        }
    }
}
