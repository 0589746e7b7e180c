/*
 * Data-access and user-feedback helpers for the shared M10data object. Most database methods run
 * on the single `conn` field, whose connection string `tryDB` sets. `GetTable`, `DBExec` and
 * `UpdateDataTable` log failures through M10.WriteDebugLog and rethrow them wrapped as "ExecuteSql
 * Error". The settings helpers layer over these: `getDef*`/`writeDef*` read and upsert rows of the
 * `setup` table, and the `*Ini*` methods go through the `ini` indexer. The message helpers pick an
 * owner form, play a sound, and show a dialog, a timed board or one shared progress window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Data.OleDb;


namespace mom10
{
    public partial class M10data : IDisposable
    {
        /// <summary>
        /// Returns false when the file is missing, when opening it fails with an error other than
        /// the one handled below (after showing it), or when OldMDBConvert reports true for an
        /// old-format file; otherwise returns true.
        /// </summary>
        public bool CheckVerDB(string filename)
        {
            // A name with no backslash is treated as a bare database name, so "household" becomes
            // DataFolder + "household" + DataEXT; any path with a backslash is used as given.
            if (filename.IndexOf('\\') < 0) filename = DataFolder + filename + DataEXT;
            if (!System.IO.File.Exists(filename)) return false;

            try
            {
                ADODB.Connection cn = new ADODB.Connection();
                cn.ConnectionString = makeConnString(filename, false);
                cn.Open();
                ADODB.Property prop = cn.Properties["Jet OLEDB:Engine Type"];   // Access 97:4   Access 2000:5   Access 2002:5 Access 2013:6
                // If the property object is null the text "-1" is parsed, giving -1, which is
                // below 4 and so also leads to OldMDBConvert.
                int oledbver = Convert.ToInt32(prop?.Value.ToString() ?? "-1");
                cn.Close();
                if (oledbver<4) if (OldMDBConvert(filename)) return false;
            }
            catch (Exception ex)
            {
                // For this HResult the file is handed to OldMDBConvert, the same as for an engine
                // type below 4; every other exception is shown in a message box.
                if (ex.HResult == -2147467259)  // ファイルフォーマットが正しくありません。このファイルは、読み取りアクセス用に使うことができません。  97DBから開く場合に正しいオブジェクトが得られない場合がある
                {
                    if (OldMDBConvert(filename)) return false;
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(ex.HResult.ToString() + "   " + ex.ToString());
                    return false;   // error
                }
            }
            return true;
        }
        /// <summary>
        /// Probes whether a file is one of this program's databases by checking for a `setup`
        /// table. It replaces conn's connection string as a side effect, closes conn on success,
        /// and returns false on any open or schema error.
        /// </summary>
        public bool tryDB(string filename)
        {
            // The connection string can only be changed while the connection is closed, so an open
            // connection is closed first.
            if (conn.State == System.Data.ConnectionState.Open) conn.Close();
            if (filename.IndexOf('\\') < 0) filename = DataFolder + filename + DataEXT;
            conn.ConnectionString = makeConnString(filename, false);
            try
            {
                conn.Open();
                bool noSetup = !CheckTableExists("setup");
                conn.Close();
                if (noSetup) return false;   //データベースの形式が異なります。
            }
            catch (System.Exception )
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Moves the current database file, named by _DataName, to the new name; bare names are
        /// expanded as in CheckVerDB. Any failure of File.Move, such as an existing target, returns
        /// false; _DataName is left as it was.
        /// </summary>
        public bool RenameDB( string newfilename)
        {
            if (conn.State == System.Data.ConnectionState.Open) CloseDB(false);
            string fileName = _DataName;
            if (fileName.IndexOf('\\') < 0) fileName = DataFolder + fileName + DataEXT;
            if (newfilename.IndexOf('\\') < 0) newfilename = DataFolder + newfilename + DataEXT;
            bool retryFlag = true;
            try
            {
                File.Move(fileName, newfilename);
            }
            catch (System.Exception)
            {
                retryFlag = false;
            }
            return retryFlag;
        }
        /// <summary>
        /// Opens a separate connection to m5ofx.mst in SysPath and stores it in emoneyConn,
        /// replacing whatever connection was there. Returns false when the open fails.
        /// </summary>
        public bool OpenEmoneyDB()
        {
            emoneyConn = new OleDbConnection();
            string fileName = SysPath + @"\m5ofx.mst";
            emoneyConn.ConnectionString = makeConnString(fileName, false);
            try
            {
                emoneyConn.Open();
            }
            catch (Exception )
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Only an open connection is closed and disposed. ReleaseObjectPool then drops pooled OLE
        /// DB resources.
        /// </summary>
        public void CloseEmoneyDB()
        {
            if (emoneyConn.State == ConnectionState.Open)
            {
                emoneyConn.Close();
                System.Windows.Forms.Application.DoEvents();    // Access版でエラーになるのを防ぐため
                emoneyConn.Dispose();
                OleDbConnection.ReleaseObjectPool();
                System.Windows.Forms.Application.DoEvents();
            }
        }
        public DataTable GetEmoneyDBTable(string Tbl, string Qsql)
        {
            DataTable table = new DataTable();

            // Qsql is the body of the WHERE clause. For StationCode, ORDER BY is appended after
            // it, so Qsql must not already end in an ORDER BY.
            if (Tbl == "StationCode") Qsql = Qsql + " ORDER BY AreaCode";
            string sql = "SELECT * FROM " + Tbl + " WHERE " + Qsql;
            try
            {
                OleDbCommand command = new OleDbCommand(sql, emoneyConn);
                OleDbDataAdapter adapter = new OleDbDataAdapter(command);
                adapter.Fill(table);
                adapter.Dispose();
                command.Dispose();
            }
            catch (Exception ex)
            {
                throw new Exception("ExecuteSql Error", ex);
            }

            return table;
        }
        /// <summary>
        /// Returns the first column of each result row as text. An empty result gives an empty
        /// array, and a DBNull cell becomes "".
        /// </summary>
        public string[] GetTableList(string sql)
        {
            DataTable table = GetTable(sql);
            ArrayList al = new ArrayList();
            for (int i = 0; i < table.Rows.Count; i++) al.Add(table.Rows[i][0].ToString());
            table.Dispose();
            return (string[])al.ToArray(typeof(string));
        }
        /// <summary>
        /// OLE DB binds parameters by position, not by name, so date1 fills the first placeholder
        /// in sql and date2, when given, the second.
        /// </summary>
        public DataTable GetTable(string sql,DateTime date1,DateTime? date2 = null)
        {
            DataTable table = new DataTable();

            try
            {
                OleDbCommand command = new OleDbCommand(sql, conn);
                command.Parameters.Add("@data1", OleDbType.Date);
                command.Parameters["@data1"].Value = date1;
                if (date2.HasValue)
                {
                    command.Parameters.Add("@data2", OleDbType.Date);
                    command.Parameters["@data2"].Value = date2;
                }
                OleDbDataAdapter adapter = new OleDbDataAdapter(command);
                adapter.Fill(table);
                adapter.Dispose();
                command.Dispose();
            }
            catch (Exception ex)
            {
                M10.WriteDebugLog("", "SQL", "GetTable", sql+"\n"+ex.ToString()+"\n"+Environment.StackTrace);
                throw new Exception("ExecuteSql Error", ex);
            }

            return table;
        }
        public DataTable GetTable(string sql)
        {
            DataTable table = new DataTable();
            
            try
            {
                OleDbCommand command = new OleDbCommand(sql, conn);
                OleDbDataAdapter adapter = new OleDbDataAdapter(command);
                adapter.Fill(table);
                adapter.Dispose();
                command.Dispose();
            }
            catch (Exception ex)
            {
                M10.WriteDebugLog("", "SQL", "GetTable", sql + "\n" + ex.ToString() + "\n" + Environment.StackTrace);
                throw new Exception("ExecuteSql Error", ex);
            }

            return table;
        }
        /// <summary>
        /// ExecuteScalar gives null for no rows, and Convert.ToInt32(null) is 0. A NULL value keeps
        /// -1. So an empty result yields 0, while for example SELECT MAX(id) over no rows yields
        /// -1.
        /// </summary>
        public int GetTableValue(string sql)
        {
            DataTable table = new DataTable();
            int val = -1;
            try
            {
                OleDbCommand command = new OleDbCommand(sql, conn);
                object ret = command.ExecuteScalar();
                if (ret != System.DBNull.Value) val = Convert.ToInt32(ret);
                command.Dispose();
            }
            catch (Exception ex)
            {
                M10.WriteDebugLog("", "SQL", "GetTableValue", sql + "\n" + ex.ToString() + "\n" + Environment.StackTrace);
                throw new Exception("ExecuteSql Error", ex);
            }

            return val;
        }
        /// <summary>
        /// Returns the reader's column metadata instead of data. KeyInfo makes the provider include
        /// key information, such as which columns form the key.
        /// </summary>
        public DataTable GetSchemaTable(string sql)
        {
            DataTable table = new DataTable();

            try
            {
                OleDbCommand command = new OleDbCommand(sql, conn);
                OleDbDataReader reader = command.ExecuteReader(CommandBehavior.KeyInfo);
                table = reader.GetSchemaTable();
                reader.Close();
                command.Dispose();
            }
            catch (Exception ex)
            {
                M10.WriteDebugLog("", "SQL", "GetSchemaTable", sql + "\n" + ex.ToString() + "\n" + Environment.StackTrace);
                throw new Exception("ExecuteSql Error", ex);
            }

            return table;
        }
        private DataRow[] GetNullColumn(string tableName)
        {
            // The restriction array is catalog, schema, table and column, so every column of
            // tableName is returned, and only the nullable ones are kept.
            DataTable tbl = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, tableName, null });
            List<DataRow> ret = new List<DataRow>();
            foreach (DataRow r in tbl.Rows)
            {
                if ((bool)r["IS_NULLABLE"])
                {
                    ret.Add(r);
                }
            }
            return ret.ToArray();
        }
        /// <summary>
        /// Gets column metadata through a TOP 1 query. The name match is case-sensitive, and null
        /// is returned when no column matches.
        /// </summary>
        private DataRow GetColumnSchema(string table, string colname)
        {
            DataTable sc = GetSchemaTable("SELECT TOP 1 * FROM " + table);
            DataRow dr = null;
            DataRow[] rs = sc.AsEnumerable().Where<DataRow>(r => r.Field<string>("ColumnName") == colname).ToArray();
            if (rs.Length > 0) dr = rs[0];
            sc.Dispose();
            return dr;
        }
        private bool CheckTableExists(string table)
        {
            // The table-type restriction "TABLE" excludes views, which CheckViewExists finds with
            // "VIEW".
            DataTable tbl = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, table, "TABLE" });
            return tbl.Rows.Count > 0;
        }
        /// <summary>
        /// Does nothing when the table already exists, so it can be called on every start-up. sql
        /// is the column-definition part that follows the table name.
        /// </summary>
        private void CreateTable(string table, string sql)
        {
            if (!CheckTableExists(table)) DBExec("CREATE TABLE " + table + " " + sql, 0);
        }
        private bool CheckViewExists(string view)
        {
            DataTable tbl = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, view, "VIEW" });
            return tbl.Rows.Count > 0;
        }
        /// <summary>
        /// ADOX opens its own connection from conn's connection string. That connection is closed
        /// once the view is appended.
        /// </summary>
        private void CreateView(string viewname, string cmdsql)
        {
            ADOX.Catalog cat = new ADOX.Catalog();
            cat.let_ActiveConnection(conn.ConnectionString);
            ADODB.Command cmd = new ADODB.Command();
            cmd.CommandText = cmdsql;
            cat.Views.Append(viewname, cmd);
            cat.ActiveConnection.Close();
        }
        public void DropTable(string tablename)
        {
            if (CheckTableExists(tablename)) DBExec("DROP TABLE " + tablename, 0);
        }
        public void DropView(string viewname)
        {
            if (CheckViewExists(viewname))
            {
                ADOX.Catalog cat = new ADOX.Catalog();
                cat.let_ActiveConnection(conn.ConnectionString);
                cat.Views.Delete(viewname);
                cat.ActiveConnection.Close();
            }
        }
        private DataTable GetSchemaColumns(string table)
        {
            DataTable tbl = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, table });
            return tbl;
        }
        private bool CheckPrimaryKeyExists(string table)
        {
            DataTable tbl = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys, new object[] { null, null, table });
            return tbl.Rows.Count > 0;
        }
        private bool CheckIndexExists(string table, string indexname)
        {
            // Every index in the database is fetched, and table and index names are matched
            // case-insensitively.
            DataTable tbl = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Indexes, new object[] { null, null, null });
            bool flag = false;
            foreach (DataRow r in tbl.Rows)
            {
                if (string.Compare((string)r["TABLE_NAME"], table, true) == 0 && string.Compare((string)r["INDEX_NAME"], indexname, true) == 0)
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }
        public int UpdateDataTable(System.Data.DataTable dt, string tablename, string keyColumn = "")
        {
            if (dt.Rows.Count == 0) return -1;
            ConvertOADateColumn(dt);
            // The WHERE 1=0 select fetches only the schema. The command builder uses it to
            // generate the INSERT, UPDATE and DELETE commands, bracket-quoting names so that
            // column names such as value work.
            OleDbDataAdapter adapter = new OleDbDataAdapter("SELECT * FROM " + tablename + " WHERE 1=0", conn);
            OleDbCommandBuilder builder = new OleDbCommandBuilder(adapter);
            builder.QuotePrefix = "[";
            builder.QuoteSuffix = "]";

            // The changed row and its state are captured before Update, because Update accepts the
            // changes and resets each RowState to Unchanged. If no row has changed, row 0 is used;
            // its state is Unchanged, so the result is -1.
            DataRow changedRow = dt.AsEnumerable().FirstOrDefault(r => r.RowState != DataRowState.Unchanged) ?? dt.Rows[0];
            DataRowState rowState = changedRow.RowState;

            int rescnt=0;

            try
            {
                rescnt = adapter.Update(dt);
            }
            catch (Exception ex)
            {
                M10.WriteDebugLog("", "SQL", "UpdateDataTable", tablename + "\n" + ex.ToString() + "\n" + Environment.StackTrace);
                throw new Exception("ExecuteSql Error", ex);
            }

            int addInc = -1;
            if (rescnt == 1)
            {
                if (rowState == DataRowState.Modified)
                {
                    if (keyColumn == "")
                    {
                        // Without a given key column, the table's primary key is loaded and its
                        // first column is used, so the table needs a primary key here.
                        adapter.FillSchema(dt, SchemaType.Source);
                        keyColumn = dt.PrimaryKey[0].ColumnName;
                    }
                    // A string key cannot be returned as an int, so the result stays -1.
                    if (changedRow[keyColumn].GetType() != typeof(string)) addInc = (int)changedRow[keyColumn];
                }
                else if (rowState == DataRowState.Added)
                {
                    addInc = GetTableValue("SELECT  @@Identity");
                }                
            }

            builder.Dispose();
            adapter.Dispose();

            if (rescnt > 0)
            {
                // Any successful write to kakei flags every view for refresh through EditChange.
                if (tablename == "kakei") EditChange = EditChangeFlag.all;
            }

            return addInc;
        }
        /// <summary>
        /// Keeps a contiguous position column among the rows matched by where. Adding shifts rows
        /// at or after toppos up by one to free a slot. Removing deletes the row at toppos and
        /// closes the gap: positions 1,2,3,4 with toppos 2 become 1,2,3.
        /// </summary>
        public void UpdatePosData(string tablename,string where,string posname, int toppos,bool addflag)
        {
            if (where=="") where="1=1";
            string sql;
            if (addflag)
            {
                sql="UPDATE " + tablename + " SET [" + posname + "]=[" + posname + "]+1 WHERE "+where+ " AND " + posname + ">=" + toppos.ToString();
            }
            else
            {
                sql="DELETE " + tablename + " FROM "+tablename+" WHERE "+where+ " AND " + posname + "=" + toppos.ToString();
                DBExec(sql,0);
                sql="UPDATE " + tablename + " SET [" + posname + "]=[" + posname + "]-1 WHERE "+where+ " AND " + posname + ">=" + toppos.ToString();
            }
            DBExec(sql,0);
        }
        /// <summary>
        /// Runs one SQL statement on conn and returns a number. For statements containing "INSERT
        /// INTO" (case-sensitive), it returns the new identity; otherwise it returns the scalar
        /// result parsed as decimal. A null or DBNull result returns init.
        /// </summary>
        public decimal DBExec(string sql, decimal init)
        {
            // A closed connection only shows the SQL and stack trace; execution still proceeds to
            // the command below.
            if (conn.State != System.Data.ConnectionState.Open)
            {
                MessageBox.Show("Error:"+sql+"\n"+Environment.StackTrace);
            }
            decimal rc = init;
            try
            {                
                OleDbCommand command = new OleDbCommand(sql, conn);
                if (sql.IndexOf("INSERT INTO") >= 0)
                {
                    command.ExecuteNonQuery();
                    command.Dispose();
                    // @@Identity is read on the same connection immediately after the insert, so
                    // it refers to this insert.
                    command = new OleDbCommand("SELECT @@Identity", conn);
                    object idobj = command.ExecuteScalar();
                    if (idobj != null && idobj != System.DBNull.Value) rc = (decimal)long.Parse(idobj.ToString());
                }
                else
                {
                    object ret = command.ExecuteScalar();
                    if (ret != null && ret != System.DBNull.Value)
                    {
                        rc = init;
                        // When the text is not numeric, rc is set back to init.
                        if (!decimal.TryParse(ret.ToString(), out rc)) rc = init;
                    }
                }
                command.Dispose();
            }
            catch (Exception ex)
            {
                M10.WriteDebugLog("", "SQL", "DBExec", sql + "\n" + ex.ToString() + "\n" + Environment.StackTrace);
                throw new Exception("ExecuteSql Error", ex);
            }
            return rc;
        }
        /// <summary>
        /// The decimal result is truncated toward zero, so 12.7 becomes 12.
        /// </summary>
        public long DBExec(string sql, long init)
        {
            decimal ret = DBExec(sql, (decimal)init);
            return (long)ret;
        }
        /// <summary>
        /// Upserts one row. If no row matches WhereSQL, inssql runs and its identity is returned.
        /// Otherwise upsql is applied as the SET list, and the idfld value of the matched row is
        /// returned, or -1 when idfld is empty.
        /// </summary>
        public long setData1Record(string tbl,string WhereSQL,string inssql,string upsql,string idfld)
        {
            long rc = -1;
            DataTable table = GetTable("SELECT * FROM " + tbl + " WHERE "+WhereSQL);
            if (table.Rows.Count == 0) rc = DBExec(inssql,0);
            else
            {
                DBExec("UPDATE "+tbl+" SET "+upsql+" WHERE "+WhereSQL, 0L);
                if (idfld!="") rc =DBExec("SELECT "+idfld+" FROM "+tbl+" WHERE "+WhereSQL, 0L);
            }
            return rc;
        }
        /// <summary>
        /// Stores img as JPEG bytes in an OLE object column of the rows matched by selsql; a null
        /// img sets the column to NULL.
        /// </summary>
        public void writeImage1Record(string tbl, string selsql, string colname, Image img)
        {
            // The Access PARAMETERS clause declares p1 as an OLE object, so the binary value is
            // accepted for that column.
            string sql = "PARAMETERS p1 OLEOBJECT; UPDATE " + tbl + " SET " + colname + "= @p1 WHERE "+selsql;
            try
            {
                OleDbCommand command = new OleDbCommand(sql, conn);
                OleDbParameter param = new OleDbParameter("@p1", DbType.Binary);
                object ret;
                if (img != null)
                {
                    byte[] b;
                    // The image is copied into a new Bitmap and the copy is encoded.
                    using (Image img2 = new Bitmap(img))
                    using (MemoryStream ms = new MemoryStream())
                    {
                        img2.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                        b = ms.GetBuffer();
                        ms.Close();
                    }
                    param.Value = b;
                }
                else
                {
                    param.Value = System.DBNull.Value;
                }
                command.Parameters.Add(param);
                ret = command.ExecuteScalar();
                command.Dispose();
            }
            catch (Exception ex)
            {
                M10.WriteDebugLog("", "SQL", "writeImage1Record", sql + "\n" + ex.ToString() + "\n" + Environment.StackTrace);
                throw new Exception("ExecuteSql Error", ex);
            }
        }

                /// <summary>
                /// Type 0 sets the screen font and type 1 the print font; each is stored and saved
                /// in the Setup section of the ini. Other values do nothing.
                /// </summary>
                public void setFont(int fonttype, Font fnt)
        {
            switch (fonttype)
            {
                case 0:
                    sfont = fnt; // Session       
                    writeIniString("Setup", "ScreenFontName", fnt.Name);
                    writeIniString("Setup", "ScreenFontSize", fnt.Size.ToString());
                    writeIniString("Setup", "ScreenFontStyle", ((int)fnt.Style).ToString());

                    // The screen metrics are recomputed after the change. The character width is
                    // the width of a two-character sample divided by 2.
                    M10.sfontHeight = M10.getTextHeight(null);
                    M10.sfontWidth = M10.getTextWidth("嗚呼" ) /2;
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
            // The numeric value of the sound item is formatted as two digits, so value 7 plays
            // sound\1-07.wav under SysPath. SoundPlayer.Play returns without waiting for the sound
            // to finish.
            string wavf = SysPath + @"\sound\1-" + Convert.ToInt32(sound).ToString("00") + ".wav";
            System.Media.SoundPlayer p = new System.Media.SoundPlayer(wavf);
            p.Play();
        }

        /// <summary>
        /// Talk_none is silent. With voice enabled, the item's wav file is played; otherwise a
        /// system sound is chosen by icon.
        /// </summary>
        private void MsgBoxSound(SoundItem sound,MessageBoxIcon icons)
        {
            if (sound != SoundItem.Talk_none)
            {
                if (_voice)
                {
                    VoicePlay(sound);
                }
                else
                {
                    switch (icons)
                    {
                        case MessageBoxIcon.Exclamation:
                            System.Media.SystemSounds.Exclamation.Play(); break;
                        case MessageBoxIcon.Question:
                            // Registry.GetValue returns the default "" when the value is missing
                            // and null when the key is missing. Only "" falls back to the plain
                            // beep; null, like a set value, plays the Question sound.
                            string dw = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\AppEvents\Schemes\Apps\.Default\SystemQuestion\.Current", "", "");
                            if (dw == "") System.Media.SystemSounds.Beep.Play(); else System.Media.SystemSounds.Question.Play();
                            break;
                        default:
                            System.Media.SystemSounds.Beep.Play(); break;
                    }
                }
            }
        }
        /// <summary>
        /// The sound plays even when message is empty, and in that case OK is returned without
        /// showing anything. The dialog is owned by the active form, then LastForm, then frmmaster;
        /// null buttons means OK only.
        /// </summary>
        public DialogResult MsgBox(string message, MessageBoxButtons? buttons, MessageBoxIcon icons, SoundItem sound= SoundItem.Talk_none, MessageBoxDefaultButton defbutton= MessageBoxDefaultButton.Button1)
        {
            MsgBoxSound(sound, icons);
            if (message == "") return DialogResult.OK;

            Form frm = Form.ActiveForm;
            if (frm == null)
            {
                if (M10.LastForm != null) frm = M10.LastForm; else frm = M10.frmmaster;
            }
            return CenterMessageBox.Show(frm, message, M10.mytitle, buttons ?? MessageBoxButtons.OK, icons, defbutton);
        }

        /// <summary>
        /// Icon None closes message boards instead of showing one. Any other icon shows a timed
        /// board, or passes the text to the splash screen when that is the owner.
        /// </summary>
        public void MsgBoard(string message, MessageBoxIcon icons, SoundItem sound = SoundItem.Talk_none, int timer = 2000, bool InForm = true)
        {
            if (icons == System.Windows.Forms.MessageBoxIcon.None) // 非表示化
            {
                try
                {
                    // The loop counts down because closing a form removes it from OpenForms. An
                    // empty message closes every board; otherwise only boards whose Tag equals the
                    // message are closed.
                    for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
                    {
                        Form frmB = Application.OpenForms[i];
                        if (frmB.GetType() == typeof(frmMessageBoard))
                        {
                            if (message == "") frmB.Close();
                            else if (message == (string)frmB.Tag) frmB.Close();
                        }
                    }
                }
                catch (Exception ) { }
            }
            else
            {
                if (timer < 0) timer = 2000;
                // Exclamation is shown as Asterisk. Because the changed icon is also passed to
                // MsgBoxSound, the non-voice sound becomes the default beep.
                if (icons == System.Windows.Forms.MessageBoxIcon.Exclamation) icons = MessageBoxIcon.Asterisk;
                MsgBoxSound(sound, icons);
                frmMessageBoard frm = new frmMessageBoard();
                Form frmOwner = Form.ActiveForm;
                if (frmOwner == null) frmOwner = M10.frmmaster;
                if (frmOwner.GetType() == typeof(frmSplash))
                {
                    ((frmSplash)frmOwner).SetMsg(message);
                    return;
                }
                // A visible owner with an empty caption is replaced by its own Owner.
                if (frmOwner.Text == "" && frmOwner.Visible)
                {
                    frmOwner = frmOwner.Owner;
                }
                // Storing the text in Tag lets a later MsgBoard call with icon None close this
                // board by its message.
                frm.Tag = message;
                frm.ShowBoard(frmOwner, message, icons, timer, InForm);
            }
        }
        /// <summary>
        /// Uses one shared progress window. An empty message with length -1 closes and releases it;
        /// any other call creates it if needed and updates it.
        /// </summary>
        public void MsgProgress(string message, long pos, long length, double maxrage, double offset=0)
        {
            if (message == "" && length == -1)
            {
                if (_progress != null)
                {
                    _progress.Close();
                }
                _progress = null;
            }
            else
            {
                if (_progress == null) _progress = new frmProgress();
                Form frmOwner = Form.ActiveForm;
                if (frmOwner == null) frmOwner = M10.frmmaster;
                if (frmOwner.Text == "")
                {
                    frmOwner = frmOwner.Owner;
                }
                _progress.ShowBoard(frmOwner, message, pos, length, maxrage, offset);
            }
        }
        /// <summary>
        /// Same as above, but the window is shown against the given control instead of an owner
        /// form.
        /// </summary>
        public void MsgProgress(Control ctrl, string message, long pos, long length, double maxrage, double offset = 0)
        {
            if (message == "" && length == -1)
            {
                if (_progress != null)
                {
                    _progress.Close();
                }
                _progress = null;
            }
            else
            {
                if (_progress == null) _progress = new frmProgress();
                _progress.ShowBoard(ctrl, message, pos, length, maxrage, offset);
            }
        }
        #region iniファイル&setupアクセス
        /// <summary>
        /// A missing value and an empty value both return init.
        /// </summary>
        public string getIniString(string session, string key, string init)
        {
            string v = ini[session, key];
            if (v == null) return init;
            else if (v == "") return init;
            return v;
        }
        /// <summary>
        /// "true" and "false" in any case map to 1 and 0; text that is not numeric, such as "",
        /// returns init, as does any exception.
        /// </summary>
        public decimal getIniNum(string session, string key, decimal init)
        {
            try
            {
                decimal ret;
                string v = ini[session, key];
                if (v == null) return init;
                if (v.ToLower()== "true") return 1;
                if (v.ToLower()== "false") return 0;
                if (decimal.TryParse(v, out ret))
                    return ret;
                else
                    return init;
            }
            catch (Exception)
            {
                return init;
            }
        }
        /// <summary>
        /// The decimal result is truncated toward zero when converted to long.
        /// </summary>
        public long getIniNum(string session, string key, long init)
        {
            return (long)getIniNum(session, key, (decimal)init);
        }
        public void writeIniNum(string session, string key, decimal n)
        {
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
        /// Doubles each single quote, so O'Neil becomes O''Neil inside a quoted SQL literal; null
        /// is returned as null.
        /// </summary>
        private static string SqlEscape(string s)
        {
            return s == null ? s : s.Replace("'", "''");
        }
        /// <summary>
        /// A missing row or a non-numeric value returns init, through DBExec.
        /// </summary>
        public decimal getDefNum(string key, decimal init)
        {
            return DBExec("SELECT [value] FROM SETUP WHERE item='" + SqlEscape(key) + "'", init);
        }
        public string getDefStr(string key, string init)
        {
            string ret = init;
            DataTable tbl = GetTable("SELECT [value] FROM SETUP WHERE item='" + SqlEscape(key) + "'");
            if (tbl.Rows.Count > 0)
            {
                ret = tbl.Rows[0]["value"].ToString();
            }
            tbl.Dispose();
            return ret;
        }
        public bool GetDefBool(string key, bool init)
        {
            // init is passed as "1" or "0". A stored value is read as a bool word ("True",
            // "false") or as an integer where non-zero is true, so "2" gives true. Any other text
            // gives init.
            string ret = getDefStr(key, Convert.ToInt32(init).ToString());
            bool b;
            if (!bool.TryParse(ret, out b))
            {
                int i;
                if (!int.TryParse(ret, out i))
                {
                    b = init;
                }
                else
                {
                    b = i != 0;
                }
            }
            return b;
        }

        /// <summary>
        /// Reads a value stored in pieces, without a length limit. The piece under key comes first,
        /// then any under key + "__", then key__1, key__2 and so on until a number is missing.
        /// Returns init when key itself is missing.
        /// </summary>
        public string getDefStr2(string key, string init)
        {
            string ret = init;
            DataTable tbl = GetTable("SELECT [value] FROM SETUP WHERE item='" + SqlEscape(key) + "'");
            if (tbl.Rows.Count > 0)
            {
                ret = (string)tbl.Rows[0]["value"];
                tbl = GetTable("SELECT [value] FROM SETUP WHERE item='" + SqlEscape(key) + "__'");
                if (tbl.Rows.Count > 0)
                {
                    ret += (string)tbl.Rows[0]["value"];
                }
                int i = 0;
                do
                {
                    i++;
                    tbl = GetTable("SELECT [value] FROM SETUP WHERE item='" + SqlEscape(key) + "__" + i.ToString() + "'");
                    if (tbl.Rows.Count > 0)
                    {
                        ret += (string)tbl.Rows[0]["value"];
                    }
                } while (tbl.Rows.Count > 0);
            }
            tbl.Dispose();
            return ret;
        }

        /// <summary>
        /// The value goes through SafeSQLStr, whose result is placed directly after the comma and
        /// "=" with no quotes added here. The empty idfld makes the update path return -1.
        /// </summary>
        public void writeDef(string key, string v)
        {
            setData1Record("setup", "item='" + SqlEscape(key) + "'", "INSERT INTO setup (item,[value]) VALUES('" + SqlEscape(key) + "'," + SafeSQLStr(v) + ")",
                          "[value]=" + SafeSQLStr(v), "");
        }

        /// <summary>
        /// Splits v into 25-character pieces: the first under key, the rest under key__1, key__2
        /// and so on. A 60-character value gives key (25), key__1 (25) and key__2 (10), leaving j
        /// at 3.
        /// </summary>
        public void writeDef2(string key, string v)
        {
            string b;
            if (v.Length > 25)
            {
                b = v.Substring(0, 25);
                v = v.Substring(25);
            }
            else
            {
                b = v;
                v = "";
            }
            writeDef(key, b);
            int j = 1;
            while (v != "")
            {
                if (v.Length > 25)
                {
                    b = v.Substring(0, 25);
                    v = v.Substring(25);
                }
                else
                {
                    b = v;
                    v = "";
                }
                writeDef(key + "__" + j.ToString(), b);
                j++;
            }
            // Deletes the non-empty record key__j, where j is the first number past the pieces
            // just written, so that no old piece at that number remains; after the delete, the
            // reread of the same key ends the loop.
            do
            {
                b = getDefStr(key + "__" + j.ToString(), "");
                if (b != "")
                {
                    DBExec("DELETE setup FROM setup WHERE item='" + SqlEscape(key) + "__" + j.ToString() + "'", 0L);
                }
            } while (b != "");
        }
        /// <summary>
        /// Deletes key, then key__1, key__2 and so on, stopping at the first number whose value is
        /// missing or empty.
        /// </summary>
        public void deleteDef2(string key)
        {
            DBExec("DELETE setup FROM setup WHERE item='" + SqlEscape(key) + "'", 0L);
            string b;
            int j = 1;
            do
            {
                b = getDefStr(key + "__" + j.ToString(), "");
                if (b != "")
                {
                    DBExec("DELETE setup FROM setup WHERE item='" + SqlEscape(key) + "__" + j.ToString() + "'", 0L);
                    j++;
                }
            } while (b != "");
        }

        /// <summary>
        /// Column widths are stored in the Style section as name_CW_col, so column 3 of "List" uses
        /// List_CW_3. 0 means no width was saved.
        /// </summary>
        public long getIniColWidth(string cname, int col)
        {
            return getIniNum("Style", cname + "_CW_" + col.ToString(), 0);
        }

        public void writeIniColWidth(string cname, int col, long w)
        {
            writeIniNum("Style", cname + "_CW_" + col.ToString(), w);
        }
        /// <summary>
        /// Applies the saved bounds for the form's Name. Returns true when no saved bounds are
        /// used: either no width is saved, or a negative top would place the form above its screen,
        /// which restores its Y.
        /// </summary>
        public bool getWinPos(Form a)
        {
            
            Rectangle r = getWinPos(a.Name);
            if (r.Top < 0)
            {
                a.StartPosition = FormStartPosition.Manual;
                int saveY = a.DesktopLocation.Y;
                a.SetDesktopLocation(a.DesktopLocation.X, r.Top);
                Rectangle rect = Screen.GetBounds(a);
                if (a.DesktopLocation.Y < rect.Top) // はみ出した
                {
                    a.SetDesktopLocation(a.DesktopLocation.X, saveY);
                    return true;
                }
            }
            if (r.Width != 0)
            {
                a.StartPosition = FormStartPosition.Manual;
                // Forms that are not sizable keep their own size and take only the saved position.
                if (a.FormBorderStyle != System.Windows.Forms.FormBorderStyle.Sizable)
                { // ボーダーが変わるような座標ならリセットする（初期ウィザード時のみの対策）
                    r.Width = a.Width;
                    r.Height = a.Height;
                }
                a.SetDesktopBounds(r.Left, r.Top, r.Width, r.Height);

                // CheckWinPos runs after the bounds are applied, so it sees the restored position.
                CheckWinPos(a);

                return false;
            }
            else return true;
        }

        #endregion

    }
}
