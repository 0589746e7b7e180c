/*
 * Wraps the application's Access data file behind one shared OleDb connection, conn. CloseDB shuts
 * that connection and, when automatic backup is on, copies the file into a per-day restore-point
 * folder and may repair and compact it. CheckVerDB, tryDB and RenameDB check, probe and move data
 * files, resolving bare names against DataFolder. The SQL helpers (GetTable, GetTableValue,
 * GetSchemaTable, DBExec, UpdateDataTable) all run on conn, so it must be open, and they log
 * failures before rethrowing them wrapped as "ExecuteSql Error". A second connection, emoneyConn,
 * reads a separate master file and must be opened by OpenEmoneyDB before GetEmoneyDBTable. The
 * remaining members serve the UI and settings: message boxes, message boards, optional voice or
 * system sounds, one shared progress window, ini values and rows of the setup table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using ADOX;
using ADODB;
using System.IO;
using System.Drawing;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Globalization;
using mom10;
using System.Linq;
using System.Media;

namespace mom10
{
    public partial class M10data : IDisposable
    {
        /// <summary>
        /// Shuts the main connection and, unless nobackup is true, shows a saving board and may
        /// make a restore point; repair and compaction happen only inside that backup branch, when
        /// check_easy2 asked for them. If conn is already closed, nothing happens at all.
        /// </summary>
        public void CloseDB(bool nobackup = false)
        {
            if (conn.State != ConnectionState.Closed)
            {
                if (nobackup == false) MsgBoard("データ保存中", MessageBoxIcon.Information, SoundItem.Talk_none, 5000);

                // check_easy2 must run while conn is still open; its answer decides later whether
                // the file is reopened for repair.
                bool repair = check_easy2();

                // Close may not take effect at once, so messages are pumped until the state leaves
                // Open. After 20 seconds the method returns, which skips disposal, ReleasePoll,
                // the backup and the closing board call.
                System.DateTime break_time = DateTime.Now.AddSeconds(20);
                conn.Close();
                do
                {
                    System.Windows.Forms.Application.DoEvents();
                    if (break_time < DateTime.Now) return;
                } while (conn.State == ConnectionState.Open);
                conn.Dispose();
                // Backup runs only when the AutoBackup setting is on and the caller did not pass
                // nobackup; ReleasePoll receives the opposite of that flag.
                bool AutoBackupProc = AutoBackup & nobackup == false;
                System.Windows.Forms.Application.DoEvents();
                ReleasePoll(!AutoBackupProc);

                //バックアップ
                if (AutoBackupProc)
                {
                    // A bare name such as house becomes DataFolder + house + DataEXT. A full path
                    // is kept, and it is backed up only when its folder plus a trailing backslash
                    // equals DataFolder, compared case-insensitively.
                    string openfileName = _DataName;
                    if (openfileName.IndexOf("\\") < 0)
                    {
                        //フォルダ情報がない場合
                        openfileName = DataFolder + _DataName + DataEXT;
                    }
                    else
                    {
                        //フォルダがデフォルトと違うetcの場合はバックアップしない
                        if (string.Compare(System.IO.Path.GetDirectoryName(_DataName) + "\\", DataFolder,true) != 0)
                        {
                            // A board call with MessageBoxIcon.None closes open boards carrying
                            // the same text, so this removes the saving board shown at the start
                            // before leaving.
                            MsgBoard("データ保存中", MessageBoxIcon.None, SoundItem.Talk_none, 2000);
                            return;
                        }
                    }
                    // _openFileDate is compared with the file's current write time. An equal time
                    // means nothing was written since opening, and no restore point is made.
                    System.IO.FileInfo fi = new System.IO.FileInfo(openfileName);
                    //ファイルの更新がない場合は誤動作を起こすのでバックアップは作らない
                    if (fi.LastWriteTime == _openFileDate)
                    {
                        MsgBoard("データ保存中", MessageBoxIcon.None, SoundItem.Talk_none, 2000);
                        return;
                    }
                    MsgBoard("復元ポイント作成中", MessageBoxIcon.Asterisk, SoundItem.Talk_none, 2000);

                    // Restore points go into per-day folders named data name + two underscores +
                    // yyMMdd, e.g. house__yyMMdd, each holding one copy named data name + .m10d. A
                    // second close on the same day overwrites that copy.
                    string bkfolder = getRPointFolder();
                    string dname = _DataName.IndexOf("\\") < 0 ? _DataName : System.IO.Path.GetFileNameWithoutExtension(_DataName);
                    string tds = dname + "__" + System.DateTime.Today.ToString("yyMMdd", CultureInfo.InvariantCulture);
                    if (!Directory.Exists(bkfolder + tds))
                        Directory.CreateDirectory(bkfolder + tds);

                    string tf = bkfolder + tds + "\\" + dname + ".m10d";
                    // i counts the remaining attempts: success sets it to 0 to end the loop and
                    // each exception takes one away, so at most three copies are tried.
                    int i = 3;
                    bool copied = false;
                    do
                    {
                        try
                        {
                            // The source is the data file resolved above; the copy is tried up to 3
                            // times and failures are swallowed, so a backup can silently not be made.
                            File.Copy(openfileName, tf, true);
                            copied = true;
                            i = 0;
                        }
                        catch (System.Exception) { i--; }
                    } while (i > 0);
                    //数が増えて多いと起動が遅くなるので古いのは削除する
                    string[] fses = Directory.GetDirectories(bkfolder, dname + "__*");
                    if (copied && fses.Length > 10)
                    {
                        Array.Sort(fses);
                        for (int cnt = 0; cnt < (fses.Length - 10); ++cnt)
                            Directory.Delete(fses[cnt], true);
                    }

                    // Repair needs the file open again, so it is reopened and repaired. The user
                    // is then asked whether to back up first, and the file is compacted with a
                    // ten-second board shown that is closed right after.
                    if (repair)
                    {
                        OpenDB(_DataName, false);
                        repair_easy2();
                        // 通常終了時にバックアップをしないならここでもバックアップはしない
                        if (nobackup == false)
                        {
                            if (MsgBox("データファイルの最適化を行います。\n最適化の前に、現在のデータのバックアップを行いますか？",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, M10data.SoundItem.Talk_実行するよ, MessageBoxDefaultButton.Button3) == System.Windows.Forms.DialogResult.Yes)
                            {
                                openBackup(false);
                            }
                        }
                        //コンパクト
                        MsgBoard("データファイルの最適化中...", MessageBoxIcon.Asterisk, SoundItem.Talk_none, 10000);
                        CompactDatabase("");
                        MsgBoard("データファイルの最適化中...", MessageBoxIcon.None, SoundItem.Talk_none, 2000);
                    }
                }
                // Closes any saving board still open, on every path that gets this far.
                MsgBoard("データ保存中", MessageBoxIcon.None, SoundItem.Talk_none, 2000);
            }
        }

        /// <summary>
        /// データファイルの形式をチェックし、古い形式の場合は変換する
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool CheckVerDB(string filename)
        {
            // A bare name is resolved as DataFolder + name + DataEXT. The result is true when the
            // engine type is current or OldMDBConvert returns false. It is false for a missing
            // file, after OldMDBConvert returns true, or after an unexpected error shown in a raw
            // message box.
            if (filename.IndexOf('\\') < 0) filename = DataFolder + filename + DataEXT;
            if (File.Exists(filename) == false) return false;

            try
            {
                ADODB.Connection myConn = new ADODB.Connection();
                myConn.ConnectionString = makeConnString(filename, false);
                myConn.Open();
                // The engine type is read through a separate ADODB connection. A missing property
                // counts as -1, and any value below 4 is handed to OldMDBConvert.
                dynamic result = myConn.Properties["Jet OLEDB:Engine Type"];
                int engineType = Convert.ToInt32(result != null ? result.Value.ToString() : "-1");
                myConn.Close();
                if (engineType < 4)
                {
                    if (OldMDBConvert(filename))
                        return false;
                }
            }
            catch (Exception e)
            {
                // An open failure with this particular HResult is also sent to conversion; any
                // other exception is displayed and gives false.
                if (Convert.ToInt32(e.HResult) == -2147467259)
                {
                    if (OldMDBConvert(filename))
                        return false;
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(e.HResult.ToString() + "   " + e.ToString());
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 指定のデータファイルが接続できるかチェック
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool tryDB(string filename)
        {
            // The shared conn is reused here. Any open session is closed, and afterwards conn
            // stays closed but holds the probed file's connection string, so callers must reopen
            // the data they want.
            if (conn.State == ConnectionState.Open)
            {
                conn.Close();
            }
            if (filename.IndexOf('\\') < 0) filename = DataFolder + filename + DataEXT;

            conn.ConnectionString = makeConnString(filename, false);
            try
            {
                conn.Open();
                // A file counts as valid only if it opens and contains a setup table; any
                // exception also gives false.
                bool notFound = CheckTableExists("setup") == false;
                conn.Close();
                if (notFound)
                {
                    return false;
                }
            }
            catch (System.Exception) { return false; }

            return true;
        }

        /// <summary>
        /// Closes the main file through CloseDB, which may itself make a restore point, and then
        /// moves it. Bare names on either side get DataFolder and the .m10d extension, while full
        /// paths are used as given. Returns false when File.Move throws, for example when the
        /// target already exists.
        /// </summary>
        public bool RenameDB(string newfilename)
        {
            if (conn.State == ConnectionState.Open)
            {
                CloseDB();
            }
            string openfilename = _DataName;
            if (openfilename.IndexOf('\\') < 0)
            {
                openfilename = DataFolder + openfilename + ".m10d";
            }
            //フルパスの場合は無視
            if (newfilename.IndexOf('\\') < 0) newfilename = DataFolder + newfilename + ".m10d";
            bool ret = true;
            try
            {
                File.Move(openfilename, newfilename);
            }
            catch (System.Exception)
            {
                ret = false;
            }
            return ret;
        }

        //他マンデータファイル
        public bool OpenEmoneyDB()
        {
            // Opens a separate connection to m5ofx.mst under SysPath, which GetEmoneyDBTable uses
            // until CloseEmoneyDB; returns false when opening fails.
            emoneyConn = new OleDbConnection();
            string mfile = SysPath + "\\m5ofx.mst";
            emoneyConn.ConnectionString = makeConnString(mfile, false);
            try
            {
                emoneyConn.Open();
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }
        public void CloseEmoneyDB()
        {
            // Acts only on an open connection. After disposal, ReleaseObjectPool releases the
            // OleDb provider pool, with message pumping between the steps.
            if (emoneyConn.State == ConnectionState.Open)
            {
                emoneyConn.Close();
                System.Windows.Forms.Application.DoEvents();
                emoneyConn.Dispose();
                OleDbConnection.ReleaseObjectPool();
                System.Windows.Forms.Application.DoEvents();
            }
        }
        /// <summary>
        /// Qsql is the condition without the WHERE keyword. For example, Tbl StationCode with Qsql
        /// AreaCode=1 gives SELECT * FROM StationCode WHERE AreaCode=1 ORDER BY AreaCode; the
        /// ordering is added only for that table. Runs on emoneyConn, so OpenEmoneyDB must have
        /// succeeded.
        /// </summary>
        public DataTable GetEmoneyDBTable(string Tbl, string Qsql)
        {
            DataTable dt = new DataTable();
            if(Tbl== "StationCode")
            {
                Qsql += " ORDER BY AreaCode";
            }
            string _sql = "SELECT * FROM " + Tbl + " WHERE " + Qsql;
            try
            {
                OleDbCommand dcm = new OleDbCommand(_sql, emoneyConn);
                OleDbDataAdapter da = new OleDbDataAdapter(dcm);
                da.Fill(dt);
                da.Dispose();
                dcm.Dispose();
            }
            catch (Exception ex)
            {
                // Unlike the main-connection helpers, failures here are rethrown without a debug
                // log entry.
                throw new Exception("ExecuteSql Error", ex);
            }

            return dt;
        }


        /// <summary>
        /// 指定のSQLで取得したフィールドの文字列リスト
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public string[] GetTableList(string sql)
        {
            // Takes only the first column of each row, as text, in row order; an empty result
            // gives an empty array.
            DataTable data = GetTable(sql);
            ArrayList al = new ArrayList();
            for (int i = 0; i < data.Rows.Count; i++)
            {
                al.Add(data.Rows[i][0].ToString());
            }
            data.Dispose();
            return (string[])al.ToArray(typeof(string));
        }
        /// <summary>
        /// OleDb binds parameters by position, not by name. The SQL must therefore hold one ?
        /// placeholder per date, in the order date1 then date2; date2 is added only when it has a
        /// value.
        /// </summary>
        public DataTable GetTable(string sql, DateTime date1, DateTime? date2 = null)
        {
            DataTable data = new DataTable();

            try
            {
                // コマンドオブジェクトの作成
                OleDbCommand cm = new OleDbCommand(sql, conn);
                cm.Parameters.Add("@data1", OleDbType.Date);
                cm.Parameters["@data1"].Value = date1;
                if (date2.HasValue)
                {
                    cm.Parameters.Add("@data2", OleDbType.Date);
                    cm.Parameters["@data2"].Value = date2;
                }
                OleDbDataAdapter da = new OleDbDataAdapter(cm);
                // データ取得
                da.Fill(data);
                da.Dispose();
                cm.Dispose();
                return data;
            }
            catch (Exception ex)
            {
                // Failures are logged with the SQL and the current stack, then rethrown wrapped so
                // callers see one exception type.
                M10.WriteDebugLog("", "SQL", "GetTable", sql + "\n" + ex.ToString() + "\n" + Environment.StackTrace);
                throw new Exception("ExecuteSql Error", ex);
            }
        }
        //指定のＳＱＬを発行し、結果のＤａｔａＴａｂｌｅ型のデータを返す
        public DataTable GetTable(string sql)
        {
            // Same as the dated overload but without parameters; the returned table belongs to the
            // caller.
            DataTable data = new DataTable();

            try
            {
                // コマンドオブジェクトの作成
                OleDbCommand cm = new OleDbCommand(sql, conn);
                OleDbDataAdapter da = new OleDbDataAdapter(cm);
                // データ取得
                da.Fill(data);
                da.Dispose();
                cm.Dispose();
                return data;
            }
            catch (Exception ex)
            {
                M10.WriteDebugLog("", "SQL", "GetTable", sql + "\n" + ex.ToString() + "\n" + Environment.StackTrace);
                throw new Exception("ExecuteSql Error", ex);
            }
        }
        /// <summary>
        /// Returns the first column of the first row as an int. A DBNull value leaves -1, while no
        /// rows at all yield null, which Convert.ToInt32 turns into 0. A decimal value is rounded
        /// by Convert rules, so 2.5 gives 2.
        /// </summary>
        public int GetTableValue(string sql)
        {
            DataTable data = new DataTable();
            int ret = -1;
            try
            {
                OleDbCommand cm = new OleDbCommand(sql, conn);
                // データ取得
                object o = cm.ExecuteScalar();
                if (o != DBNull.Value)
                    ret = Convert.ToInt32(o);
                cm.Dispose();
            }
            catch (Exception ex)
            {
                M10.WriteDebugLog("", "SQL", "GetTableValue", sql + "\n" + ex.ToString() + "\n" + Environment.StackTrace);
                throw new Exception("ExecuteSql Error", ex);
            }
            return ret;
        }

        //アクセスデータベースのフィールド情報を返します
        public DataTable GetSchemaTable(string sql)
        {
            DataTable FieldTable = new DataTable();
            try
            {
                // コマンドオブジェクトの作成
                OleDbCommand cm = new OleDbCommand(sql, conn);
                // KeyInfo makes the reader's schema table include key and base-column details;
                // each returned row describes one result column, named in ColumnName.
                OleDbDataReader da = cm.ExecuteReader(CommandBehavior.KeyInfo);
                FieldTable = da.GetSchemaTable();
                da.Close();
                cm.Dispose();
            }
            catch (Exception ex)
            {
                M10.WriteDebugLog("", "SQL", "GetSchemaTable", sql + "\n" + ex.ToString() + "\n" + Environment.StackTrace);
                throw new Exception("ExecuteSql Error", ex);
            }
            return FieldTable;
        }

        /// <summary>
        /// Asks the provider for the column schema of one table and keeps only the rows whose
        /// IS_NULLABLE is true.
        /// </summary>
        private DataRow[] GetNullColumn(string tableName)
        {
            DataTable orgTbl = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, tableName, null });
            List<DataRow> nullColumns = new List<DataRow>();
            
            foreach (DataRow row in orgTbl.Rows)
            {
                if((bool)row["IS_NULLABLE"])
                {
                    nullColumns.Add(row);
                }
            }
            return nullColumns.ToArray();
        }
        /// <summary>
        /// Reads the column schema of SELECT TOP 1 from the table and returns the row whose
        /// ColumnName matches exactly, case-sensitive, or null when none does.
        /// </summary>
        private DataRow GetColumnSchema(string table, string colname)
        {
            DataTable info = GetSchemaTable("SELECT TOP 1 * FROM " + table);
            DataRow ret = null;

            DataRow[] rows = info.AsEnumerable().Where(r => r.Field<string>("ColumnName") == colname).ToArray();
            if (rows.Length > 0)
            {
                ret = rows[0];
            }
            info.Dispose();
            return ret;
        }
        /// <summary>
        /// 指定したテーブルが含まれているかチェック
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        private bool CheckTableExists(string table)
        {
            // The restrictions are catalog, schema, name and type. Only a base TABLE counts, so a
            // view with the same name gives false.
            DataTable info = conn.GetOleDbSchemaTable(
                OleDbSchemaGuid.Tables,
                new object[] { null, null, table, "TABLE" });

            return info.Rows.Count > 0;
        }
        /// <summary>
        /// Runs CREATE TABLE only when no table of that name exists, so repeated calls do nothing;
        /// sql is the text placed after the name, such as the column definitions.
        /// </summary>
        private void CreateTable(string table, string sql)
        {
            if (CheckTableExists(table) == false)
            {
                DBExec("CREATE TABLE " + table + " " + sql, 0);
            }
        }
        /// <summary>
        /// Same lookup as CheckTableExists, restricted to the VIEW type.
        /// </summary>
        private bool CheckViewExists(string view)
        {
            DataTable info = conn.GetOleDbSchemaTable(
                OleDbSchemaGuid.Tables,
                new object[] { null, null, view, "VIEW" });

            return info.Rows.Count > 0;
        }

        /// <summary>
        /// Views are created through an ADOX catalog bound to conn's connection string, which opens
        /// its own connection; that connection is closed after the view is appended. No existence
        /// check is made here.
        /// </summary>
        private void CreateView(string viewname, string cmdsql)
        {
            Catalog cat = new Catalog();
            cat.let_ActiveConnection(conn.ConnectionString);
            Command cmd = new Command();
            cmd.CommandText = cmdsql;
            cat.Views.Append(viewname, cmd);

            cat.ActiveConnection.Close();
        }

        /// <summary>
        /// Drops only after confirming the table exists, so a missing table is ignored.
        /// </summary>
        public void DropTable(string tablename)
        {
            if (CheckTableExists(tablename))
            {
                DBExec("DROP TABLE " + tablename, 0);
            }
        }

        /// <summary>
        /// Like DropTable, a missing view is ignored; deletion goes through its own ADOX catalog
        /// connection, closed afterwards.
        /// </summary>
        public void DropView(string viewname)
        {
            if (CheckViewExists(viewname)) {

                Catalog cat = new Catalog();
                cat.let_ActiveConnection(conn.ConnectionString);
                cat.Views.Delete(viewname);

                cat.ActiveConnection.Close();
            }
        }
        //アクセスデータベースの項目リストを返します
        private DataTable GetSchemaColumns(string table)
        {
            // The three restriction values filter by table name only, giving one row per column.
            DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, table });

            return dt;
        }

        private bool CheckPrimaryKeyExists(string table)
        {
            // True when the provider reports any primary-key column for the table.
            DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys, new object[] { null, null, table });

            return dt.Rows.Count > 0;
        }

        private bool CheckIndexExists(string table, string indexname)
        {
            // All indexes in the file are fetched and scanned; table and index names are compared
            // case-insensitively, stopping at the first match.
            DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Indexes, new object[] { null, null, null });

            bool findex = false;
            foreach (DataRow dr in dt.Rows)
            {
                if (string.Compare((string)dr["TABLE_NAME"], table, true) == 0 && string.Compare((string)dr["INDEX_NAME"], indexname,true) == 0)
                {
                    findex = true;
                    break;
                }
            }
            return findex;
        }

        #region 更新演算処理関数
        public int UpdateDataTable(DataTable dt, string tablename, string keyColumn = "")
        {
            if (dt.Rows.Count == 0) return -1;
            ConvertOADateColumn(dt);

            OleDbDataAdapter da = new OleDbDataAdapter("SELECT * FROM " + tablename + " WHERE 1=0", conn);
            OleDbCommandBuilder builder = new OleDbCommandBuilder(da);
            // Brackets quote column names in the generated SQL, so names with spaces or reserved
            // words still work.
            builder.QuotePrefix = "[";
            builder.QuoteSuffix = "]";

            // The row state is captured before Update, because Update accepts the changes and
            // resets saved rows to Unchanged. The first changed row decides the case, and row 0 is
            // used when none changed.
            DataRow changedRow = dt.AsEnumerable().FirstOrDefault(r => r.RowState != DataRowState.Unchanged) ?? dt.Rows[0];
            DataRowState newFlag = changedRow.RowState;

            int ret = 0;
            int newid;
            try
            {
                ret = da.Update(dt);
            }
            catch (Exception ex)
            {
                M10.WriteDebugLog("", "SQL", "UpdateDataTable", tablename + "\n" + ex.ToString() + "\n" + Environment.StackTrace);
                throw new Exception("ExecuteSql Error", ex);
            }

            newid = -1;
            // An id is looked up only when exactly one row was affected; with two edited rows ret
            // is 2 and the result stays -1.
            if (ret == 1)
            {
                if (newFlag == DataRowState.Modified)
                {
                    // Without a key name, FillSchema loads the source schema into dt to find its
                    // first primary-key column. A string key leaves -1, and any other key value is
                    // cast straight to int.
                    if (keyColumn == "")
                    {
                        da.FillSchema(dt, SchemaType.Source);
                        keyColumn = dt.PrimaryKey[0].ColumnName;
                    }
                    if (changedRow[keyColumn].GetType() != typeof(string))
                    {
                        newid = (int)changedRow[keyColumn];
                    }
                }
                else if (newFlag == DataRowState.Added)
                {
                    // @@Identity is read on the same connection right after the insert, so it
                    // gives the id that insert generated.
                    newid = GetTableValue("SELECT  @@Identity");
                }
            }
            // Any saved change to kakei sets EditChange to all, even when no id is returned.
            if (ret > 0 && tablename == "kakei")
            {
                EditChange = EditChangeFlag.all;
            }

            builder.Dispose();
            da.Dispose();
            return newid;
        }

        //↑下移動のデータベースソート
        public void UpdatePosData(string tablename, string where, string posname, int toppos, bool addflag)
        {
            // Keeps a position column contiguous within the rows picked by where, where an empty
            // condition means all rows. Adding shifts positions at or above toppos up by one to
            // free that slot; removing deletes the row at toppos and shifts the ones above down.
            // With positions 1 to 5 and toppos 3, removal deletes 3 and renumbers 4 and 5 to 3 and
            // 4.
            if (where == "") where = "1=1";
            string sql = "";

            if (addflag)
            {
                sql = "UPDATE " + tablename + " SET [" + posname + "]=[" + posname + "]+1 WHERE " + where + " AND " + posname + ">=" + toppos;
            }
            else
            {
                sql = "DELETE " + tablename + " FROM " + tablename + " WHERE " + where + " AND " + posname + "=" + toppos;
                DBExec(sql, 0);
                sql = "UPDATE " + tablename + " SET [" + posname + "]=[" + posname + "]-1 WHERE " + where + " AND " + posname + ">=" + toppos;
            }
            DBExec(sql, 0);
        }

        public decimal DBExec(string sql, decimal init)
        {
            // A closed connection only triggers a message with the SQL and stack; execution is
            // still attempted and then fails into the catch below.
            if (conn.State != ConnectionState.Open)
            {
                MessageBox.Show("Error:" + sql + "\n" + Environment.StackTrace);
            }
            decimal ret = init;
            try
            {
                OleDbCommand cm = new OleDbCommand(sql, conn);
                if (sql.IndexOf("INSERT INTO") >= 0)
                {
                    cm.ExecuteNonQuery();
                    cm.Dispose();
                    cm = new OleDbCommand("SELECT @@Identity", conn);
                    object o = cm.ExecuteScalar();
                    if (o != null)
                    {
                        if (o != DBNull.Value)
                        {
                            ret = (long)Int64.Parse(o.ToString());
                        }
                    }
                }
                else
                {
                    object o = cm.ExecuteScalar();
                    if (o != null)
                    {
                        if (o != DBNull.Value)
                        {
                            ret = init;
                            // TryParse writes 0 into ret when it fails, so init has to be restored
                            // afterwards.
                            if (!decimal.TryParse(o.ToString(), out ret))
                            {
                                ret = init;
                            }
                        }
                    }
                }
                cm.Dispose();
            }
            catch (Exception ex)
            {
                M10.WriteDebugLog("", "SQL", "DBExec", sql + "\n" + ex.ToString() + "\n" + Environment.StackTrace);
                throw new Exception("ExecuteSql Error", ex);
            }
            return ret;
        }

        /// <summary>
        /// decimal.ToInt64 truncates toward zero, so a scalar of 2.7 returns 2, and values outside
        /// the long range throw.
        /// </summary>
        public long DBExec(string sql, long init = 0)
        {
            return decimal.ToInt64(DBExec(sql, (decimal)init));
        }
        /// <summary>
        /// 指定したキー項目がなければインサート、あればアップデートを行う
        /// </summary>
        /// <param name="tbl"></param>
        /// <param name="WhereSQL"></param>
        /// <param name="inssql"></param>
        /// <param name="upsql"></param>
        /// <param name="idfld"></param>
        /// <returns></returns>

        //指定したテーブルでキー情報が無ければＩＮＳＥＲＴ、あればｕｐｄａｔｅする
        //挿入した場合は@@IDENTITYの結果を返す。更新の場合は-1
        public long setData1Record(string tbl, string WhereSQL, string inssql, string upsql, string idfld)
        {
            string sql;
            long ret = -1;
            // WhereSQL picks the record. When none exists, inssql runs and its new id is returned;
            // inssql must contain INSERT INTO for DBExec to fetch that identity. Otherwise upsql,
            // the SET list, is applied to the matching rows, and the result is the idfld value of
            // the first match, or -1 when idfld is empty.
            sql = "SELECT * FROM " + tbl + " WHERE " + WhereSQL;
            if (GetTable(sql).Rows.Count == 0)
            {
                ret = DBExec(inssql, 0);
            }
            else
            {
                DBExec("UPDATE " + tbl + " SET " + upsql + " WHERE " + WhereSQL, 0);
                if (idfld != "")
                {
                    ret = DBExec("SELECT " + idfld + " FROM " + tbl + " WHERE " + WhereSQL, 0);
                }
            }
            return ret;
        }

        public void writeImage1Record(string tbl, string selsql, string colname, Image img)
        {
            // Stores img as JPEG bytes into colname of the rows matched by selsql, or DBNull when
            // img is null. The PARAMETERS clause declares p1 as an OLE object so the byte array
            // binds to it.
            string cmdsql = "PARAMETERS p1 OLEOBJECT; UPDATE " + tbl + " SET " + colname + "= @p1 WHERE " + selsql;
            try
            {
                OleDbCommand cm = new OleDbCommand(cmdsql, conn);
                OleDbParameter p = new OleDbParameter("@p1", DbType.Binary);
                if (img != null)
                {
                    byte[] b;
                    using (Image img2 = new Bitmap(img))
                    using (MemoryStream ms = new MemoryStream())
                    {
                        img2.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                        b = ms.GetBuffer();
                        ms.Close();
                    }
                    p.Value = b;
                }
                else
                {
                    p.Value = DBNull.Value;
                }
                cm.Parameters.Add(p);
                cm.ExecuteScalar();
                cm.Dispose();
            }
            catch (Exception ex)
            {
                M10.WriteDebugLog("", "SQL", "writeImage1Record", cmdsql + "\n" + ex.ToString() + "\n" + Environment.StackTrace);
                throw new Exception("ExecuteSql Error", ex);
            }
        }
        #endregion
        #region データベースアクセス関数
        //システムパラメータの処理
        /*
         * メインのデータベースに　【setup】という項目名のシステムパラメータがあります
         * item,value　という形式で構成されていますので、
         * 
         * getSetupString("会社名"…と直接文字列でSQLを作ることが多かったのですが、
         * ＳＱＬが構成しやすくなるように関数を使用するようにしました。
         * 
        // 'で囲んであげるとケース統一されません。
        // 文字列は返却値が文字列型です 
         */

        //フォント情報をグローバルに保存
        //中で表示用のフォント情報を計算します
        public void setFont(int fonttype, Font fnt)
        {
            // Type 0 is the screen font and also refreshes the shared text metrics; type 1 is the
            // print font. Each is kept in its field, with name, size and numeric style written to
            // the Setup section of the ini; other type values change nothing.
            switch (fonttype)
            {
                case 0:
                    sfont = fnt;
                    writeIniString("Setup", "ScreenFontName", fnt.Name);
                    writeIniString("Setup", "ScreenFontSize", fnt.Size.ToString());
                    writeIniString("Setup", "ScreenFontStyle", ((int)fnt.Style).ToString());
                    M10.sfontHeight = M10.getTextHeight();
                    // The width of two full-width characters is measured and halved, giving a
                    // per-character width.
                    M10.sfontWidth = M10.getTextWidth("嗚呼") / 2;
                    M10.sfontBoxHeight = M10.frmmaster.GetBoxHeight();
                    break;
                case 1:
                    pfont = fnt;
                    writeIniString("Setup", "PrintFontName", fnt.Name);
                    writeIniString("Setup", "PrintFontSize", fnt.Size.ToString());
                    writeIniString("Setup", "PrintFontStyle", ((int)fnt.Style).ToString());
                    break;
            }
        }

        public void VoicePlay(SoundItem sound)
        {
            // The file name uses the enum's numeric value padded to two digits, so value 7 plays
            // sound\1-07.wav under SysPath. SoundPlayer.Play returns without waiting for the sound
            // to end.
            SoundPlayer simpleSound = new SoundPlayer(SysPath + "\\sound\\1-" + Convert.ToInt32(sound).ToString("00") + ".wav");
            simpleSound.Play();
        }

        private void MsgBoxSound(SoundItem sound, MessageBoxIcon icons)
        {
            // Talk_none plays nothing. With voice on, the recorded voice plays; otherwise a system
            // sound is picked from the icon.
            if (sound != SoundItem.Talk_none)
            {
                if (_voice == true)
                {
                    VoicePlay(sound);
                }
                else
                {
                    switch (icons)
                    {
                        case MessageBoxIcon.Question:
                            // When the user's sound scheme has no sound set for questions (an
                            // empty registry value), a plain beep is used instead of the Question
                            // sound.
                            string tone = (string)Registry.GetValue("HKEY_CURRENT_USER\\AppEvents\\Schemes\\Apps\\.Default\\SystemQuestion\\.Current", "", "");
                            if (tone == "")
                            {
                                System.Media.SystemSounds.Beep.Play();
                            }
                            else
                            {
                                System.Media.SystemSounds.Question.Play();
                            }
                            break;
                        case MessageBoxIcon.Exclamation:
                            System.Media.SystemSounds.Exclamation.Play();
                            break;
                        default:
                            System.Media.SystemSounds.Beep.Play();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The sound plays even for an empty message, which then returns OK without any dialog. The
        /// box is centred on the active form, falling back to the last form and then the main form,
        /// and uses M10.mytitle as its caption.
        /// </summary>
        public DialogResult MsgBox(string message, MessageBoxButtons? buttons, MessageBoxIcon icons, SoundItem sound = SoundItem.Talk_none, MessageBoxDefaultButton defbutton = MessageBoxDefaultButton.Button1)
        {
            MsgBoxSound(sound, icons);

            if (message == "")
            {
                return DialogResult.OK;
            }
            Form frm = Form.ActiveForm;
            if (frm == null)
            {
                if (M10.LastForm != null)
                {
                    frm = M10.LastForm;
                }
                else
                {
                    frm = M10.frmmaster;
                }
            }
            return CenterMessageBox.Show(frm, message, M10.mytitle, (MessageBoxButtons)buttons, icons, defbutton);
        }

        /// <summary>
        /// Shows a message board and passes timer to it. With MessageBoxIcon.None it closes boards
        /// instead: those whose Tag equals message, or every board when message is empty.
        /// </summary>
        public void MsgBoard(string message, MessageBoxIcon icons, SoundItem sound = SoundItem.Talk_none, int timer = 2000, bool InForm = true)
        {
            if (icons == MessageBoxIcon.None)
            {
                try
                {
                    // 後のフォームはずっと前に出ていたものなので削除する(IndexOf()で1に返るエラー対策)
                    for (int fcnt = (Application.OpenForms.Count - 1); fcnt >= 0; --fcnt)
                    {
                        Form frm = Application.OpenForms[fcnt];
                        if (frm.GetType() == typeof(frmMessageBoard))
                        {
                            if (message == "")
                                frm.Close();
                            else if (message == (string)frm.Tag)
                                frm.Close();
                        }
                    }
                }
                catch (Exception) { }
                return;
            }
            // Negative timers fall back to 2000. Exclamation is shown as Asterisk, and the sound
            // is then chosen for the mapped icon.
            if (timer < 0) timer = 2000;
            if (icons == MessageBoxIcon.Exclamation)
                icons = MessageBoxIcon.Asterisk;
            MsgBoxSound(sound, icons);

            frmMessageBoard monitor = new frmMessageBoard();
            Form frm2 = Form.ActiveForm;
            if (frm2 == null)
            {
                frm2 = M10.frmmaster;
            }
            // While the splash screen is the active form, the message is passed to it and no board
            // is shown.
            if(frm2.GetType()==typeof(frmSplash))
            {
                ((frmSplash)frm2).SetMsg(message);
                return;
            }

            // An untitled, visible active form passes the board on to its owner form.
            if (frm2.Text == "" && frm2.Visible) frm2 = frm2.Owner;

            // Tag keeps the message so a later None call with the same text can find and close
            // this board.
            monitor.Tag = message;
            monitor.ShowBoard(frm2, message, icons, timer, InForm);
        }

        public void MsgProgress(string message, long pos, long length, double maxrage, double offset=0)
        {
            // One progress window is shared through _progress. An empty message with length -1
            // closes and forgets it; any other call creates it if needed and updates it over the
            // active form or main form.
            if (message == "" && length == -1)
            {
                if (_progress != null)
                {
                    _progress.Close();
                }
                _progress = null;
                return;
            }
            if (_progress == null)
            {
                _progress = new frmProgress();
            }

            Form frm2 = Form.ActiveForm;
            if (frm2 == null)
            {
                frm2 = M10.frmmaster;
            }
            // An untitled active form hands over to its owner; unlike MsgBoard, visibility is not
            // checked here.
            if (frm2.Text == "") frm2 = frm2.Owner;

            _progress.ShowBoard(frm2, message, pos, length, maxrage,offset);
        }

        /// <summary>
        /// Same as the other overload, but the window is placed over the given control instead of a
        /// form.
        /// </summary>
        public void MsgProgress(Control ctrl, string message, long pos, long length, double maxrage, double offset=0)
        {
            if (message == "" && length == -1)
            {
                if (_progress != null)
                {
                    _progress.Close();
                }
                _progress = null;
                return;
            }
            if (_progress == null)
            {
                _progress = new frmProgress();
            }
            _progress.ShowBoard(ctrl, message, pos, length, maxrage,offset);
        }
        //---------------
        public string getIniString(string session, string key, string init = "")
        {
            // A missing key and an empty value both give init.
            string ret = ini[session, key];
            if (ret == null)
            {
                ret = init;
            }
            else
            {
                if (ret == "")
                {
                    ret = init;
                }
            }
            return ret;
        }

        public decimal getIniNum(string session, string key, decimal init)
        {
            decimal ret;
            try
            {
                // A missing key gives init, and true or false in any letter case gives 1 or 0.
                // Other text is parsed as decimal with the current culture; unparsable text,
                // including an empty value, or an exception from the ini gives init.
                string s = ini[session, key];
                if (s == null)
                    return init;
                if (s.ToLower() == "true") return 1;
                if (s.ToLower() == "false") return 0;
                if (decimal.TryParse(s, out ret))
                    return ret;
                else
                    return init;
            }
            catch (Exception)
            {
                return init;
            }
        }
        public long getIniNum(string session, string key, long init = 0)
        {
            // Fractions are truncated toward zero, so a stored 3.9 returns 3.
            return decimal.ToInt64(getIniNum(session, key, (decimal)init));
        }

        public void writeIniNum(string session, string key, decimal n)
        {
            // decimal.ToString uses the current culture, the same culture getIniNum parses with.
            ini[session, key] = n.ToString();
        }

        public void writeIniString(string session, string key, string s)
        {
            ini[session, key] = s;
        }

        public void DeleteIniKey(string session, string key)
        {
            ini.DeleteKey(session, key);
        }

        public void DeleteIniSession(string session)
        {
            ini.DeleteSection(session);
        }
        /// <summary>
        /// Setup情報の取得(数値）
        /// </summary>
        /// <param name="key"></param>
        /// <param name="init"></param>
        /// <returns></returns>
        public decimal getDefNum(string key, decimal init)
        {
            // Single quotes in key are doubled so a key like it's stays one SQL literal, and a
            // null key becomes empty. The value goes through DBExec, so a missing row or
            // unparsable text gives init.
            return DBExec("SELECT [value] FROM SETUP WHERE item='" + (key ?? "").Replace("'", "''") + "'", init);
        }

        /// <summary>
        /// Setup情報の取得（文字列）
        /// </summary>
        /// <param name="key"></param>
        /// <param name="init"></param>
        /// <returns></returns>
        public string getDefStr(string key, string init = "")
        {
            // Reads the value of the first matching row as text. No row gives init, while a DBNull
            // value gives an empty string.
            DataTable tbl;
            string ss;
            string ret = init;
            tbl = GetTable("SELECT [value] FROM SETUP WHERE item='" + (key ?? "").Replace("'", "''") + "'");
            if (tbl.Rows.Count > 0)
            {
                ss = tbl.Rows[0]["value"].ToString();
                ret = ss;
            }
            tbl.Dispose();
            return ret;
        }
        #endregion
    }
}
