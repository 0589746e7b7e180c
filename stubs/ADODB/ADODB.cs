// Stand-in for ADODB (ActiveX Data Objects): the connection properties the program reads and the command text
// ADOX takes, on the SQLite ledger files of the OleDb replacement (see JetSql).
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace ADODB
{
    public class Command
    {
        public string CommandText { get; set; }
    }

    public class Property
    {
        public object Value { get; internal set; }
    }

    public class Properties
    {
        internal readonly Dictionary<string, Property> Items = new Dictionary<string, Property>(System.StringComparer.OrdinalIgnoreCase);
        public Property this[string name] { get { Property p; return Items.TryGetValue(name, out p) ? p : null; } }
    }

    public class Connection
    {
        internal SqliteConnection Db;
        public string ConnectionString { get; set; }
        public Properties Properties { get; } = new Properties();

        /// <summary>Opens the file; its engine type is 5 (Access 2000 and later), as every ledger this engine writes.</summary>
        public void Open()
        {
            string file;
            Db = JetSql.Open(ConnectionString, out file);
            Properties.Items["Jet OLEDB:Engine Type"] = new Property { Value = 5 };
        }

        public void Close()
        {
            if (Db != null) Db.Dispose();
            Db = null;
        }
    }
}
