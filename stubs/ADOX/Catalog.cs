// Stand-in for ADOX (ADO Extensions): saved queries of a ledger, kept as SQLite views.
using Mono.Data.Sqlite;

namespace ADOX
{
    public class Catalog
    {
        public ADODB.Connection ActiveConnection { get; private set; }
        public Views Views { get; private set; }

        /// <summary>
        /// Takes only a connection string; ADOX also accepts an open Connection object here.
        /// </summary>
        public void let_ActiveConnection(string connString)
        {
            ActiveConnection = new ADODB.Connection { ConnectionString = connString };
            ActiveConnection.Open();
            Views = new Views(ActiveConnection);
        }
    }

    public class Views
    {
        readonly ADODB.Connection conn;
        internal Views(ADODB.Connection c) { conn = c; }

        public void Append(string name, ADODB.Command command)
        {
            Exec("CREATE VIEW [" + name + "] AS " + ADODB.JetSql.Rewrite(command.CommandText).TrimEnd(' ', ';', '\r', '\n'));
        }

        public void Delete(string name) { Exec("DROP VIEW [" + name + "]"); }

        void Exec(string sql)
        {
            using (SqliteCommand c = new SqliteCommand(sql, conn.Db)) c.ExecuteNonQuery();
        }
    }
}
