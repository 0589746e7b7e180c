/*
 * Manages the Jet/Access data file behind M10data through an OleDbConnection. It creates the file
 * from a master copy and an XML item template, opens it with format upgrades and repairs, and
 * compacts, backs up, restores, deletes and prunes it up to a date. Every method that takes a file
 * name applies one rule: a name without a backslash means DataFolder + name + DataEXT, and
 * _DataName holds either such a bare name or a full path. File-level work closes conn first;
 * CompactDatabase reopens by _DataName, so OpenDB points _DataName at the full path around its own
 * compaction calls and passes false so it is not reopened there. Compaction runs in-process
 * through JRO or DAO COM objects, or through the external MDBconv32.exe via OldMDBConvert.
 * CreateDB, OldMDBConvert and openBackup return true on failure or cancel, while the other boolean
 * methods return true on success.
 */
using System;
using System.Text;
using System.Data.OleDb;
using System.Data;
using System.Diagnostics;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using System.Threading.Tasks;

namespace mom10
{
    public partial class M10data : IDisposable
    {
        /// <summary>
        /// データのプロパティを読んで格納する
        /// </summary>
        private void readDBpropaty()
        {
            // OpenDB calls this after make_inittable and make10data, so the tables queried here
            // already exist in an upgraded file; it refreshes the cached settings and lookups on
            // every open.
            _yeartop = (int)getDefNum("yeartop", 1);            
            // inoutkomoku holds the display rows of the three heading rows that CreateDB inserts
            // with ctype 8, 9 and 16, and inoutkomokuid below holds their keys; index 0, 1 and 2
            // follow that ctype order.
            inoutkomoku[0] = (int)DBExec("SELECT dsprow FROM komokuTBL WHERE ctype = 8",0);
            inoutkomoku[1] = (int)DBExec("SELECT dsprow FROM komokuTBL WHERE ctype = 9", 0);
            inoutkomoku[2] = (int)DBExec("SELECT dsprow FROM komokuTBL WHERE ctype = 16", 0);
            inoutkomokuid[0] = (int)DBExec("SELECT komoku FROM komokuTBL WHERE ctype = 8", 0);
            inoutkomokuid[1] = (int)DBExec("SELECT komoku FROM komokuTBL WHERE ctype = 9", 0);
            inoutkomokuid[2] = (int)DBExec("SELECT komoku FROM komokuTBL WHERE ctype = 16", 0);
            // GenkinNo is the bank key of the bankTBL row whose bank2 is negative; like the
            // lookups above, the long that DBExec returns is cast to int.
            GenkinNo = (int)DBExec("SELECT bank FROM bankTBL WHERE bank2<0", 1);
            // Both display flags are stored as numbers and turned into booleans, so any non-zero
            // value means true and 0 means false.
            _CalenInTotalDisp = System.Convert.ToBoolean(getDefNum("CalenInTotalDisp", 1));
            _CalenOutTotalDisp = System.Convert.ToBoolean(getDefNum("CalenOutTotalDisp", 1));
            _TaxKomoku = (int)getDefNum("TaxKomoku", 0);
            CacheBankTable();
            dCutday = getCutdayTable();            
            // _cutsd and _cuted come from the first and last rows of the table getCutdayTable
            // returns, with cutday read as an integer OLE date number; an empty table makes
            // Rows[0] throw.
            _cutsd = DateTime.FromOADate((int)dCutday.Rows[0]["cutday"]);
            _cuted = DateTime.FromOADate((int)dCutday.Rows[dCutday.Rows.Count - 1]["cutday"]);
            // Both komoku markers are reset to -1 and a fresh itemKakei is prepared on every open,
            // so nothing from a previously opened file carries over into editing.
            _moveKomoku = -1;
            _chargeKomoku = -1;
            editIk = new itemKakei();
            editIk.bank = GetInitBank();
            DiaryPassReady = false;
        }

        /// <summary>
        /// Reads the embedded resource mom10.m10data.xml as Shift-JIS text and parses it into a new
        /// XmlDocument; a missing resource makes GetManifestResourceStream return null and the
        /// StreamReader constructor throw.
        /// </summary>
        public XmlDocument GetDataTemplate()
        {
            //リソースから文字列を読む
            StreamReader sr = new System.IO.StreamReader(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("mom10.m10data.xml"), Encoding.GetEncoding("shift-jis"));
            string st = sr.ReadToEnd();
            sr.Close();
            XmlDocument xmlsrc = new XmlDocument();
            xmlsrc.LoadXml(st);
            return xmlsrc;
        }




        /// <summary>
        /// With pass null it only answers whether a password is set, true when the stored one is
        /// non-empty. Otherwise CR, LF and tab are removed from pass, as GetPassword removes them
        /// from the stored value, and the two are compared exactly and case-sensitively; a typed
        /// "abc\r\n" matches a stored "abc". datapass picks the data-file password or the diary
        /// one.
        /// </summary>
        public bool CheckPassword(string pass, bool datapass)
        {
            string dpass = GetPassword(datapass);
            if (pass == null)
            {
                return dpass != "";
            }
            else
            {
                pass = pass.Replace("\r", "").Replace("\n", "").Replace("\t", "");
                return (dpass == pass);
            }
        }

        /// <summary>
        /// データのパスワードを読む。
        /// </summary>
        /// <param name="datapass">trueのときデータファイルのパスワード</param>
        /// <returns>パスワードの文字列</returns>
        public string GetPassword(bool datapass)
        {
            string pass = "";
            if (datapass)
            {
                pass = getDefStr("Password", "");
            }
            else
            {
                pass = getDefStr("diarypass", "");
            }
            // Line breaks and tabs are stripped so that a value stored with a trailing newline
            // still matches what CheckPassword compares against.
            pass = pass.Replace("\r", "").Replace("\n", "").Replace("\t", "");
            return pass;
        }


        /// <summary>
        /// データファイルを指定してその中をクリアー、初期化する
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="templatexml"></param>
        /// <returns></returns>
        public bool CreateDB(string filename, XmlNode templatexml)
        {
            // Returns false on success and true on failure. Any exception in the steps below, such
            // as a failed copy or SQL error, is caught and reported only through that true.
            bool ret;
            int rown;

            try
            {
                // A bare name becomes DataFolder + name + DataEXT. A path gets DataEXT appended
                // when its extension differs, compared case-insensitively, so a path ending in
                // \home becomes that path + DataEXT.
                if (filename.IndexOf('\\') < 0)
                {
                    filename = DataFolder + filename + DataEXT;
                }
                if (string.Compare(Path.GetExtension(filename), DataEXT, true) != 0)
                {
                    filename += DataEXT;
                }
                if (!Directory.Exists(DataFolder))
                {
                    Directory.CreateDirectory(DataFolder);
                }
                // The master file m9mst.dat in SysPath is copied over the target, replacing any
                // existing file. Each new file therefore starts with the master's tables and rows,
                // which are partly cleared below.
                File.Copy(SysPath + @"\m9mst.dat", filename, true);

                // OpenDB runs its full upgrade and repair pass on the copy; if it fails, CreateDB
                // reports failure with true.
                if (!OpenDB(filename, true))
                {
                    return true;
                }

                // The cutday table is emptied and dCutday is reloaded at once, so the cached copy
                // matches the emptied table.
                DBExec("DELETE * FROM cutdayTBL", 0);
                dCutday = getCutdayTable();
                DBExec("DELETE * FROM komokuTBL;", 0);
                DBExec("DELETE * FROM utiwakeTBL;", 0);
                // Only setup rows whose item starts with 'M_' are removed. The brackets make the
                // underscore literal rather than a one-character wildcard, so the other settings
                // from the master survive.
                DBExec("DELETE * FROM setup WHERE item Like 'M[_]%'", 0);
                // Every bank's startday becomes the 1st of the current month, stored as an OLE
                // date number; any day of a month gives that month's 1st.
                DBExec("UPDATE bankTBL SET startday=" + new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).ToOADate().ToString(), 0);

                // rown numbers display rows across komokuTBL in insertion order: heading, its
                // items and their sub-items, then the next heading. With one income item holding
                // two sub-items, '収入' gets 1, the item 2, the sub-items 3 and 4, and '支出' 5.
                rown = 1;
                DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('収入',0,8," + rown.ToString() + ",0)", 0);
                rown++;
                if (templatexml != null)
                {
                    foreach (XmlNode n in templatexml.SelectNodes("./IncomeItem/Item"))
                    {
                        // Single quotes are doubled so the name stays a valid SQL string literal.
                        // The value DBExec returns for this insert is kept as newid, the parent
                        // key written into komoku2 of each sub-item and into komoku of its
                        // utiwakeTBL row.
                        string kname = n.Attributes["name"].Value.Replace("'", "''");
                        long newid = DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('" + kname + "',0,0," + rown.ToString() + ",0)", 0);
                        rown++;
                        // irow restarts at 1 for each item. It is both the sub-item's dsprow2 and
                        // its utiwakeTBL id, so those ids are unique only within one parent.
                        int irow = 1;
                        foreach (System.Xml.XmlNode sn in n.SelectNodes("./SubItem"))
                        {
                            string skname = sn.InnerText.Replace("'", "''");
                            DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('" + skname + "'," + newid.ToString() + ",0," + rown.ToString() + "," + irow.ToString() + ")", 0);
                            DBExec("INSERT INTO utiwakeTBL (id,komoku,utiwakename,calc) VALUES (" + irow.ToString() + "," + newid.ToString() + ",'" + skname + "',1)", 0);
                            rown++;
                            irow++;
                        }
                    }
                }
                DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('支出',0,9," + rown.ToString() + ",0)", 0);
                rown++;
                if (templatexml != null)
                {
                    // The expense block follows the same pattern as the income block, but its
                    // items and sub-items use ctype 1 where income ones use 0.
                    foreach (XmlNode n in templatexml.SelectNodes("./ExpenseItem/Item"))
                    {
                        string kname = n.Attributes["name"].Value.Replace("'", "''");
                        long newid = DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('" + kname + "',0,1," + rown.ToString() + ",0)", 0);
                        rown++;
                        int irow = 1;
                        foreach (System.Xml.XmlNode sn in n.SelectNodes("./SubItem"))
                        {
                            string skname = sn.InnerText.Replace("'", "''");
                            DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('" + skname + "'," + newid.ToString() + ",1," + rown.ToString() + "," + irow.ToString() + ")", 0);
                            DBExec("INSERT INTO utiwakeTBL (id,komoku,utiwakename,calc) VALUES (" + irow.ToString() + "," + newid.ToString() + ",'" + skname + "',1)", 0);
                            rown++;
                            irow++;
                        }
                    }
                }
                // These five fixed rows come after the expense block, so their display rows depend
                // on how many template items were inserted above. The heading 'お金の移動' uses ctype
                // 16, which readDBpropaty looks up.
                DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('お金の移動',0,16," + rown.ToString() + ",0)", 0);
                rown++;
                DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('口座引出',0,2," + rown.ToString() + ",0)", 0);
                rown++;
                DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('口座預金',0,3," + rown.ToString() + ",0)", 0);
                rown++;
                DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('口座振替',0,4," + rown.ToString() + ",0)", 0);
                rown++;
                DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('チャージ',0,5," + rown.ToString() + ",0)", 0);
                rown++;
                // Reaching this point means every statement ran, so false signals success.
                ret = false;
            }
            catch (Exception ex)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Empties the chosen table groups outright and then compacts, which closes and reopens the
        /// connection. Statements go through M10.m10d rather than this instance. In monused only
        /// rows with cday above 0 are deleted, because that entry carries its own WHERE clause.
        /// </summary>
        public void DeleteDataAll(bool kakei, bool diary)
        {
            string[] kakeitables = { "kakei", "calc", "receipt", "salary", "macrok", "monauto2", "monused WHERE (cday > 0)" };
            string[] diarytables = { "diary", "diarycg" };

            if (kakei)
            {
                foreach (string tablename in kakeitables)
                {
                    M10.m10d.DBExec("DELETE FROM " + tablename, 0);
                }
            }
            if (diary)
            {
                foreach (string tablename in diarytables)
                {
                    M10.m10d.DBExec("DELETE FROM " + tablename, 0);
                }
            }
            CompactDatabase();
        }

        public void DeleteDataDate(bool kakei,bool diary,DateTime atday)
        {
            if (kakei)
            {
                // Each entry ends in a comparison, so appending the date's OLE number completes
                // its WHERE clause. For example, "kakei WHERE iday<=" with an OLE value of 45000
                // gives "DELETE FROM kakei WHERE iday<=45000". The cutoff is inclusive, and unlike
                // DeleteDataAll and Kurikoshi no compaction follows.
                string[] kakeitables = { "kakei WHERE iday<=", "calc WHERE (mmode=2) AND cday<=", "receipt WHERE iday>25000 AND iday<=", "salary WHERE iday>25000 AND iday<=", "macrok WHERE bday<=", "monused WHERE cday>0 AND cday<=" };
                foreach (string tablename in kakeitables)
                {
                    M10.m10d.DBExec("DELETE FROM " + tablename + atday.ToOADate().ToString(), 0);
                }
            }
            if (diary)
            {
                M10.m10d.DBExec("DELETE FROM diary WHERE [date]<=" + atday.ToOADate().ToString(), 0);
                M10.m10d.DBExec("DELETE FROM diarycg WHERE [date]<=" + atday.ToOADate().ToString(), 0);
            }
        }

        /// <summary>
        /// Carries balances forward to the day after atday and then drops the detail up to atday.
        /// Each balance is set before any delete runs, while getTotal can still see the rows that
        /// are about to be removed.
        /// </summary>
        public void Kurikoshi(bool kakei, bool diary, DateTime atday)
        {
            if (kakei)
            {
                itemBank[] bl = M10.m10d.getBankList(itemBank.SelectBtype.ALL, false); // 使用可能項目or使用済クレジット: every kind
                DateTime newsday = atday.AddDays(1);

                foreach (itemBank bn in bl)
                {
                    // Only accounts whose start is before newsday are moved; one starting later
                    // keeps its own start day and balance. If atday is the last day of a month, an
                    // earlier account gets its balance as of the 1st of the next month.
                    if (bn.startday < newsday)
                    {
                        bn.startday = newsday;
                        bn.startmoney = M10.m10d.getTotal(newsday, bn.bank * 8);
                        WriteBank(bn);
                    }
                }

                
                // Here kakei is pruned by cday, while DeleteDataDate prunes it by iday.
                DBExec("DELETE FROM kakei WHERE cday <= " + atday.ToOADate().ToString(), 0);
                // Receipts linked to a kakei row (kakei>0) are removed once that row is gone,
                // found by the LEFT JOIN yielding a null ID. Receipts with no link (kakei=0) are
                // pruned by their own iday in the next statement.
                DBExec("DELETE receipt.* FROM receipt LEFT JOIN kakei ON receipt.kakei = kakei.ID WHERE (((kakei.ID) Is Null) and receipt.kakei>0);", 0);
                DBExec("DELETE receipt.* FROM receipt WHERE kakei=0 AND iday<=" + atday.ToOADate().ToString(), 0);
                DateTime cmon;

                // The cut-day record is updated with newsday through getCutmon and SetCutday,
                // after the kakei rows up to atday are gone.
                cmon = getCutmon(newsday);
                SetCutday(cmon, newsday);

                DBExec("DELETE FROM calc WHERE cday <= " + atday.ToOADate().ToString(), 0);
            }
            if (diary)
            {
                DBExec("DELETE FROM diary WHERE [date] <= " + atday.ToOADate().ToString(), 0);
                DBExec("DELETE FROM diarycg WHERE [date] <= " + atday.ToOADate().ToString(), 0);
            }
            // Compaction runs whichever flags are set, even when both are false.
            CompactDatabase();
        }

        /// <summary>
        /// データベースファイルの圧縮を行う
        /// </summary>
        /// <returns>true..成功</returns>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public bool CompactDatabase(string forceDataname = "", bool ReOpen = true)
        {
            // The file is compacted into a temp file and then copied back, so the connection is
            // closed first. The method returns true on success.
            CloseDB(true);

            //最適化先はテンポラリファイルに書き出す
            //最適化中には接続を切る

            string tempfilename = DataFolder + "$$momdata$$" + ".$$$";
            // _DataName may be a bare name or a full path; a bare name is expanded in the usual
            // way. Any leftover temp file is deleted so that the compaction target does not exist
            // yet.
            string cpdatafilename = _DataName;
            if (_DataName.IndexOf("\\") < 0)
            {
                cpdatafilename = DataFolder + _DataName + DataEXT;
            }
            if (File.Exists(tempfilename))
            {
                File.Delete(tempfilename);
            }
            bool ret = true;
            JRO.JetEngine jro = null;
            try
            {
                if (Environment.Is64BitProcess)
                {
                    // In a 64-bit process the external converter does the work. OldMDBConvert
                    // returns true on failure, hence the negation.
                    ret = !OldMDBConvert(cpdatafilename);
                }
                else
                {
                    // In a 32-bit process the COM class is created from its CLSID by late binding
                    // and cast to JRO.JetEngine. CompactDatabase writes a compacted copy to the
                    // temp file, which then overwrites the data file, or forceDataname when given,
                    // before the temp file is removed.
                    dynamic dynamicType = System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("DE88C160-FF2C-11D1-BB6F-00C04FAE22DA"));
                    dynamic ddl = Activator.CreateInstance(dynamicType);
                    jro = ddl as JRO.JetEngine;
                    jro.CompactDatabase(makeConnString(cpdatafilename), makeConnString(tempfilename));
                    if (forceDataname == "")
                    {
                        File.Copy(tempfilename, cpdatafilename, true);
                    }
                    else
                    {
                        File.Copy(tempfilename, forceDataname, true);
                    }

                    if (File.Exists(tempfilename))
                    {
                        File.Delete(tempfilename);
                    }
                }

            }
            catch (AccessViolationException e)
            {
                // The HandleProcessCorruptedStateExceptions attribute on this method lets an
                // access violation raised in the COM call reach this catch, and the external
                // converter is then run on the data file.
                OldMDBConvert(cpdatafilename);
            }
            catch (Exception ex)
            {
                // Any other failure gets one more attempt, with DAO's DBEngine in a 64-bit process
                // or JRO again in a 32-bit one. Only if this attempt also throws does the method
                // return false.
                try
                {
                    if (Environment.Is64BitProcess)
                    {
                        dynamic ddl = new Microsoft.Office.Interop.Access.Dao.DBEngine();
                        ddl.CompactDatabase(cpdatafilename, tempfilename, ";LANGID=0x0411;CP=932;COUNTRY=0", Microsoft.Office.Interop.Access.Dao.DatabaseTypeEnum.dbVersion40);
                    }
                    else
                    {
                        dynamic dynamicType = System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("DE88C160-FF2C-11D1-BB6F-00C04FAE22DA"));
                        dynamic ddl = Activator.CreateInstance(dynamicType);
                        jro = ddl as JRO.JetEngine;
                        jro.CompactDatabase(makeConnString(cpdatafilename), makeConnString(tempfilename));
                    }
                    if (forceDataname == "")
                    {
                        File.Copy(tempfilename, cpdatafilename, true);
                    }
                    else
                    {
                        File.Copy(tempfilename, forceDataname, true);
                    }

                    if (File.Exists(tempfilename))
                    {
                        File.Delete(tempfilename);
                    }
                }
                catch (System.Exception)
                {
                    ret = false;
                }
            }

            // Reopening uses _DataName. OpenDB passes false here and reopens the file in its own
            // loop instead of recursing into itself.
            if (ReOpen)
            {
                OpenDB(_DataName);
            }
            return ret;
        }


        /// <summary>
        /// データファイルを指定して削除する
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool DeleteDB(string filename,int mode)
        {
            // Mode 0 deletes the file permanently and mode 1 sends it to the Recycle Bin, showing
            // only error dialogs. Any other mode deletes nothing yet still returns true. The
            // connection is closed first whichever file is named, and any exception gives false.
            try
            {
                if (filename.IndexOf('\\') < 0)
                {
                    filename = DataFolder + filename + DataEXT;
                }
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                if (mode == 0)
                {
                    File.Delete(filename);
                }
                else if (mode == 1)
                {
                    Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(filename, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
                }


            }
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 指定したファイルにデータファイルをバックアップして保存する
        /// </summary>
        /// <returns></returns>
        public bool CopyDB(string dstfilename, int mode)
        {
            string srcfilename;
            try
            {
                // The source is always the current data file resolved from _DataName. A
                // destination with no backslash that is not rooted becomes DataFolder + name +
                // DataEXT.
                srcfilename = _DataName;
                if (_DataName.IndexOf("\\") < 0)
                {
                    srcfilename = DataFolder + _DataName + DataEXT;
                }
                if (dstfilename.IndexOf('\\') < 0 && !Path.IsPathRooted(dstfilename))
                {
                    dstfilename = DataFolder + dstfilename + DataEXT;
                }

                /*
                 *  mode    srcfilename                  dstfilename
                 * 0        現在のデータファイル           引数のファイル名
                 * 2        現在のデータファイル           バックアップ名
                 * 3        バックアップ名        現在のデータファイル名           
                 */

                //mode2と３は引数のファイル名のあとに「b」を付ける
                if (mode == 2 || mode == 3)
                {
                    // The "b" goes after the extension, so a destination of name + DataEXT becomes
                    // name + DataEXT + "b".
                    dstfilename += "b";
                }


                // A copy onto itself would delete the file below, however the path is spelt.
                if (string.Compare(Path.GetFullPath(srcfilename), Path.GetFullPath(dstfilename), true) == 0)
                {
                    return true;
                }
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                //mode=3の時は入れ替える
                if (mode == 3)
                {
                    // In mode 3 the backup is restored: the "b" file becomes the source and the
                    // current data file the target.
                    string x = srcfilename;
                    srcfilename = dstfilename;
                    dstfilename = x;
                }
                // An existing target is deleted first, except in mode 3, where it is the current
                // data file and is left for File.Copy below to overwrite.
                if (mode != 3 && File.Exists(dstfilename))
                {
                    File.Delete(dstfilename);
                }
                MsgBoard("バックアップファイルの保存中...", MessageBoxIcon.Information, SoundItem.Talk_none, 10000,true);
                // The copy runs on a pool thread, but .Result blocks until it ends, so the caller
                // still waits. An exception from the copy arrives wrapped in an AggregateException
                // and is turned into false by the catch below.
                var result = Task.Run(() =>
                {
                    File.Copy(srcfilename, dstfilename, true);
                    return true;

                }).Result;

                MsgBoard("バックアップファイルの保存中...", MessageBoxIcon.None, SoundItem.Talk_none, 2000, true);

            }
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// プロセスが終了した時に起動される処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void proc_Exited(object sender, EventArgs e)
        {
        }



        public bool OldMDBConvert(string datapath)
        {
            // Returns true on failure and false on success. A temp file is created and deleted
            // only to learn which drive holds the temp folder, taken from its first character.
            string tempfile = Path.GetTempFileName();
            if (File.Exists(tempfile))
            {
                File.Delete(tempfile);
            }
            DriveInfo drive = new DriveInfo(tempfile.Substring(0, 1));
            if (!drive.IsReady)
            {
                MsgBoard("ディスクの準備が出来ていません。", MessageBoxIcon.Error, SoundItem.Talk_おかしいな, 2000, true);
                return true;
            }
            FileInfo datainfo = new FileInfo(datapath);
            // Each checked drive needs at least as much free space as the data file's current
            // size. When the data path begins with a drive letter and colon, that drive is checked
            // too; a path such as \\server\share skips this second check.
            if (drive.AvailableFreeSpace < datainfo.Length)
            {
                MsgBoard("空き容量が不足しています。", MessageBoxIcon.Error, SoundItem.Talk_おかしいな, 2000, true);
                return true;
            }
            if (datapath.Substring(1, 1) == ":")
            {
                drive = new DriveInfo(datapath.Substring(0, 1));
                if (!drive.IsReady)
                {
                    MsgBoard("ディスクの準備が出来ていません。", MessageBoxIcon.Error, SoundItem.Talk_おかしいな, 2000, true);
                    return true;
                }
                if (drive.AvailableFreeSpace < datainfo.Length)
                {
                    MsgBoard("空き容量が不足しています。", MessageBoxIcon.Error, SoundItem.Talk_おかしいな, 2000, true);
                    return true;
                }
            }

            // MDBconv32.exe from SysPath gets the quoted data path as its only argument. It runs
            // hidden and without the shell, with stderr redirected so its error text can be shown.
            string consolex86 = SysPath + @"\MDBconv32.exe";
            string proexe32 = datapath;

            bool retflg = false;
            bool retry = false;
            // The loop runs at most twice. The first pass starts the converter directly and then
            // sets retry to true. If that pass failed, a second pass runs it through cmd.exe with
            // start /wait, after which retry flips back to false and the loop ends with that
            // pass's result.
            do
            {
                retflg = false;
                Process proc = new Process();
                try
                {
                    ProcessStartInfo psInfo = new System.Diagnostics.ProcessStartInfo(consolex86, "\"" + proexe32 + "\"");
                    psInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                    psInfo.CreateNoWindow = true;

                    psInfo.WorkingDirectory = SysPath;
                    psInfo.UseShellExecute = false;

                    psInfo.RedirectStandardError = true;

                    proc.StartInfo = psInfo;
                    proc.EnableRaisingEvents = true;
                    proc.Start();

                    // The wait polls every 200 ms and pumps window messages. The limit is
                    // processor time, not wall time: once the converter has used more than 300
                    // seconds of CPU (30 * 10), it is killed and the pass counts as failed.
                    while (proc.HasExited == false)
                    {
                        System.Threading.Thread.Sleep(200);
                        System.Windows.Forms.Application.DoEvents();

                        if (proc.TotalProcessorTime.TotalSeconds > 30 * 10)
                        {
                            proc.Kill();
                            retflg = true;
                            break;
                        }
                    }
                    // A non-zero exit code counts as failure, and the converter's stderr text is
                    // shown to the user.
                    if (proc.ExitCode != 0)
                    {
                        string pferr = proc.StandardError.ReadToEnd();
                        MsgBox(pferr, MessageBoxButtons.OK, MessageBoxIcon.Warning, SoundItem.Talk_none, MessageBoxDefaultButton.Button1);
                        retflg = true;
                    }
                }
                catch (Exception ex)
                {
                    // If starting or waiting throws, stderr is read for a message; when it is
                    // empty, the exception text is shown instead.
                    string pferr = proc.StandardError.ReadToEnd(); ;
                    if (pferr == "")
                    {
                        MsgBox("不明なエラー\n" + ex.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Stop, SoundItem.Talk_ええーん, MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        MsgBox(pferr, MessageBoxButtons.OK, MessageBoxIcon.Warning, SoundItem.Talk_none, MessageBoxDefaultButton.Button1);
                    }
                    retflg = true;
                }
                proc.Dispose();

                // These two assignments set up the second pass: cmd.exe from the SystemX86 folder
                // becomes the program, and a /C start /wait command holding the converter and data
                // paths becomes its arguments.
                proexe32 = "/C start \"\" /wait \"" + consolex86 + "\" \"" + datapath + "\"";
                consolex86 = Environment.GetFolderPath(Environment.SpecialFolder.SystemX86) + @"\cmd.exe";
                retry = !retry;
            } while (retflg == true && retry == true);

            return retflg;
        }

        /// <summary>
        /// 指定したファイル名のデータファイルがあるかどうか
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool ExistsDB(string filename)
        {
            // Returns true only when both the folder and the file exist. A bare name is expanded
            // first, and any exception, such as from an invalid path, gives false.
            if (filename.IndexOf('\\') < 0)
            {
                filename = DataFolder + filename + DataEXT;
            }
            string folder = Path.GetDirectoryName(filename);

            try
            {
                if (!Directory.Exists(folder))
                {
                    return false;
                }
                if (!File.Exists(filename))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }


        public bool openBackup(bool reopen = true)
        {
            // Returns true when cancelled or refused, and false once the backup is done. A failed
            // CopyDB also returns true.
            SaveFileDialog dlg = new SaveFileDialog();
            // The suggested file name is DataName when it is non-empty, otherwise _DataName, with
            // DataEXT added to a bare name.
            string srcfilename = "";
            if (DataName == "")
            {
                srcfilename = _DataName;
            }
            else
            {
                srcfilename = DataName;
            }
            if (srcfilename.IndexOf("\\") < 0)
            {
                srcfilename += DataEXT;
            }
            dlg.FileName = srcfilename;
            //バックアップフォルダーが設定されているなら、
            string bfol = "";
            // The stored backup folder is read only while the connection is open. Otherwise, or
            // when none is stored, DataFolder + "backup" is used and created if missing.
            if (conn.State == ConnectionState.Open)
            {
                bfol = getDefStr2("BackupDir", "");
            }
            if (bfol == "")
            {
                bfol = DataFolder + "backup";
                if (!Directory.Exists(bfol))
                {
                    Directory.CreateDirectory(bfol);
                }
            }
            dlg.InitialDirectory = bfol;


            dlg.Filter = "データファイル(*.m10d)|*.m10d|すべてのファイル(*.*)|*.*";
            dlg.FilterIndex = 1;
            dlg.Title = "保存先のファイルを指定してください";
            dlg.RestoreDirectory = true;
            // The dialog's own overwrite prompt is off because an existing file is handled by the
            // three-way confirmation below. CheckPathExists is off, so the dialog does not
            // validate a typed folder.
            dlg.OverwritePrompt = false;
            dlg.CheckPathExists = false;
            if (dlg.ShowDialog(M10.frmmaster) == DialogResult.OK)
            {
                string dstfilename = dlg.FileName;

                if (File.Exists(dstfilename))
                {
                    DialogResult ret = M10.Confirm("すでに同名のデータファイルがあります。\n上書きしますか？",
                        "上書き保存",
                        "名前を変えて保存",
                        "保存キャンセル",
                        MessageBoxIcon.Question, SoundItem.Talk_どうする);
                    // No means save under a new name. The user is asked again until the name plus
                    // DataEXT is free in the chosen folder, and an empty answer cancels; typing
                    // "home2" checks folder + "home2" + DataEXT.
                    if (ret == DialogResult.No)
                    {
                        string fol = Path.GetDirectoryName(dstfilename) + @"\";
                        do
                        {
                            dstfilename = M10.InputBox("新しいデータ名を入力してください。", M10.frmmaster);
                            if (dstfilename == "")
                            {
                                ret = DialogResult.Cancel;
                                break;
                            }
                        } while (File.Exists(fol + dstfilename + DataEXT));
                        if (ret == DialogResult.Cancel)
                        {
                            return true;
                        }
                        dstfilename = fol + dstfilename + DataEXT;
                    }
                    else if (ret == DialogResult.Cancel)
                    {
                        MsgBox("データの保存を中断しました。", MessageBoxButtons.OK, MessageBoxIcon.Warning, SoundItem.Talk_やめるよ, MessageBoxDefaultButton.Button1);
                        return true;
                    }
                    else
                    {
                        // For the overwrite choice, a bare source name is placed under DataFolder
                        // before it is compared with the target.
                        if (srcfilename.IndexOf(@"\") < 0)
                        {
                            srcfilename = DataFolder + srcfilename;
                        }
                        // Overwriting the open data file with itself is refused, however either path
                        // is spelt.
                        if (string.Compare(Path.GetFullPath(srcfilename), Path.GetFullPath(dstfilename), true) == 0)
                        {
                            MsgBox("同じファイル同士で上書きはできません。", MessageBoxButtons.OK, MessageBoxIcon.Warning, SoundItem.Talk_それはできないよ, MessageBoxDefaultButton.Button1);
                            return true;

                        }
                    }
                }
                // The connection is closed, and CopyDB mode 0 copies the current file to the
                // chosen target. The file is reopened by DataName, and the target folder is saved
                // as BackupDir, only when reopen is true. OpenDB passes false while it is itself
                // opening a file, so it keeps control of the connection.
                CloseDB(false);
                bool copied = CopyDB(dstfilename, 0);
                if (reopen)
                {
                    OpenDB(M10.m10d.DataName);
                    writeDef2("BackupDir", Path.GetDirectoryName(dstfilename));
                }
                // The copy result is checked only after reopening, so the file is open again even
                // when the copy failed.
                if (!copied)
                {
                    MsgBox("データの保存に失敗しました。", MessageBoxButtons.OK, MessageBoxIcon.Error, SoundItem.Talk_ええーん, MessageBoxDefaultButton.Button1);
                    return true;
                }
                MsgBox("データの保存は正常に終了しました。", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, SoundItem.Talk_出来ました, MessageBoxDefaultButton.Button1);

            }
            else
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// 指定したデータファイルを開く
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool OpenDB(string filename, bool checkFileSize = true)
        {

            // Any open connection is closed first. A missing file returns false before anything
            // else changes.
            if (conn.State != ConnectionState.Closed)
            {
                conn.Close();
            }

            if (filename.IndexOf('\\') < 0)
            {
                filename = DataFolder + filename + DataEXT;
            }


            if (!File.Exists(filename))
            {
                return false;
            }

            string folder = Path.GetDirectoryName(filename);
            try
            {
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
            }
            catch (Exception ex)
            {
            }

            try
            {
                // RecalcChange is cleared before the loop, so Recalc below runs only if the flag
                // becomes true during this open.
                RecalcChange = false;
                bool retry = false;
                bool oked = false;
                // Each pass opens, upgrades and repairs the file. When a repair reports a change,
                // the file is closed and compacted and the pass repeats.
                do
                {

                    FileInfo f = new FileInfo(filename);
                    _openFileDate = f.LastWriteTime;
                    //1.8G以上なら一度クローズして再処理する
                    if (f.Length >= 1.8 * 1024 * 1024 * 1024 && checkFileSize == true)
                    {
                        string storedat = _DataName;
                        _DataName = filename;
                        if (oked == false)
                        {
                            if (MsgBox("データファイルのサイズが大きくなっていますので、最適化を行います。\n最適化の前に、現在のデータのバックアップを行いますか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, SoundItem.Talk_実行するよ, MessageBoxDefaultButton.Button3) == DialogResult.Yes)
                            {
                                openBackup(false);
                            }
                        }
                        MsgBoard("データファイルの最適化中...", MessageBoxIcon.Information, SoundItem.Talk_none, 10000, true);
                        CompactDatabase("", false);
                        _DataName = storedat;
                        MsgBoard("データファイルの最適化中...", MessageBoxIcon.None, SoundItem.Talk_none, 2000, true);
                        oked = true;
                    }

                    try
                    {
                        // The old connection is disposed and a new OleDbConnection is built on
                        // every pass, using the connection string for this file.
                        conn.Close();
                        conn.Dispose();
                        conn = new OleDbConnection();
                        conn.ConnectionString = makeConnString(filename, false);
                        conn.Open();
                    }
                    catch (Exception ex)
                    {
                        // For this one HResult value the external converter is run and the open is
                        // retried, and converter failure returns false. Any other error is shown
                        // with its HResult and returns false.
                        if (ex.HResult == -2147467259)
                        {
                            if (OldMDBConvert(filename))
                            {
                                return false;
                            }
                            else
                            {
                                conn.Open();
                            }
                        }
                        else
                        {
                            var msg = ex.HResult.ToString() + "   " + ex.ToString();
                            MessageBox.Show(msg);
                            return false;
                        }
                    }

                    retry = false;
                    //データタイプをみて新規データはそのタイプにあっていなければ変更
                    string dtype = getDefStr("DataType", "").ToUpper();

                    if (dtype != "MOM10")
                    {
                        if (string.Compare(dtype, "MOM4") < 0)
                        {
                            // The connection is closed while the converter works on the file and
                            // reopened afterwards; if the converter fails, false is returned.
                            conn.Close();
                            if (OldMDBConvert(filename))
                            {
                                return false;
                            }
                            else
                            {
                                conn.Open();
                            }
                            make_table21();
                            make_table3();
                            make_table4();
                            dtype = "MOM4";
                        }
                        if (string.Compare(dtype, "MOM4") == 0)
                        {
                            data_conv5();//MOM9
                        }

                        if (string.Compare(dtype, "MOM9") < 0)
                        {
                            make567data();
                            make5data();
                            make6data();
                            make7data();
                            make8data();
                            make9data();
                        }
                    }
                    // These run for every file, current or upgraded, before readDBpropaty loads
                    // the cached settings.
                    make_inittable();

                    make10data();
                    readDBpropaty();

                    // _DataName keeps the full path when CheckOutsideDataFolder returns true.
                    // Otherwise it keeps only the file name without extension, which the bare-name
                    // rule expands again later.
                    if (CheckOutsideDataFolder(filename))
                    {
                        _DataName = filename;
                    }
                    else
                    {
                        _DataName = Path.GetFileNameWithoutExtension(filename);
                    }

                    // repair_easy runs on every pass, and repair_easy2 only for a file at or above
                    // the size limit. A true result from either requests another pass.
                    if (repair_easy() == true)
                    {
                        retry = true;
                    }
                    if (f.Length >= 1.8 * 1024 * 1024 * 1024 && checkFileSize == true)
                    {
                        if (repair_easy2() == true)
                        {
                            retry = true;
                        }
                    }

                    if (retry == true)
                    {
                        // Before the repeat, the file is closed and compacted without reopening,
                        // with _DataName pointed at the full path for the call. The next pass
                        // reopens it and reads a fresh FileInfo for its size check.
                        CloseDB(oked);
                        string storedat = _DataName;
                        _DataName = filename;
                        CompactDatabase("", false);
                        _DataName = storedat;
                    }
                    else
                    {
                        // Recalc(null) runs only on the final pass, the one that needed no repair.
                        if (RecalcChange == true)
                        {
                            Recalc(null);
                        }
                    }
                } while (retry == true);
            }
            catch (Exception ex)
            {
                // Exceptions outside the inner open, such as from the upgrade or repair steps, are
                // shown with their HResult and return false.
                var msg = ex.HResult.ToString() + "   " + ex.ToString();
                MessageBox.Show(msg);
                return false;
            }

            return true;
        }

        //接続の開放を待ちます
        public void ReleasePoll(bool nowait = false)
        {
            // Releases pooled OLE DB connections, then checks that the data file can be opened
            // again. With nowait the loop stops after one message pump without testing the file.
            int polln = 0;
            try
            {
                bool poll = false;
                OleDbConnection.ReleaseObjectPool();
                do
                {
                    poll = false;
                    System.Windows.Forms.Application.DoEvents();
                    if (nowait)
                    {
                        break;
                    }

                    System.Threading.Thread.Sleep(100);


                    try
                    {
                        // Opening the resolved file with FileMode.Open and closing it at once is
                        // the test. An exception means the file is still held, so the round waits
                        // a further 300 ms and polls again.
                        string sxxx = _DataName;
                        if (sxxx.IndexOf("\\") < 0)
                        {
                            sxxx = DataFolder + _DataName + DataEXT;
                        }
                        using (System.IO.FileStream stream = new System.IO.FileStream(sxxx, System.IO.FileMode.Open))
                        {
                        }
                    }
                    catch (System.Exception ex)
                    {
                        System.Threading.Thread.Sleep(300);
                        poll = true;
                    }
                    // At most 15 rounds run. Each takes at least 100 ms, plus 300 ms while the
                    // file is held, so the worst case is roughly 15 × 400 ms, about 6 seconds.
                    polln++;
                } while (poll & polln < 15);
            }
            catch (Exception ex)
            {
            }

            // The error message appears when more than ten rounds ran. With nowait, the loop
            // breaks before polln is incremented, so it stays 0 and no message appears.
            if (polln > 10)
            {
                MsgBox("データファイルの開放に失敗しました。", MessageBoxButtons.OK, MessageBoxIcon.Error, SoundItem.Talk_ええーん, MessageBoxDefaultButton.Button1);
            }
        }
        /// <summary>
        /// Calls ReleaseComObject until the object's reference count reaches zero. Any exception,
        /// such as the ArgumentException thrown for an object that is not a COM object, is
        /// swallowed.
        /// </summary>
        private void NAR(object o)
        {
            try
            {
                while (System.Runtime.InteropServices.Marshal.ReleaseComObject(o) > 0)
                {
                    // Do nothing!  
                }
            }
            catch
            {
            }
            finally
            {
                o = null;
            }
        }
    }
}
