// Stand-in for Microsoft.Office.Interop.Access.Dao (DAO): compaction of a ledger into a new file (SQLite VACUUM INTO).
namespace Microsoft.Office.Interop.Access.Dao
{
    public enum DatabaseTypeEnum { dbVersion40 = 64 }

    public class DBEngine
    {
        public void CompactDatabase(string srcName, string dstName, string dstLocale = null, DatabaseTypeEnum options = DatabaseTypeEnum.dbVersion40, string password = null)
        {
            JRO.JetEngine.Compact(srcName, dstName);
        }
    }
}
