/*
 * Manages the data file, an Access-format database reached through the OleDb connection in conn.
 * It creates a new file from a shipped template and seeds its category tables, opens it with
 * format upgrades and repair, and closes it with restore points. It also compacts, copies, backs
 * up and deletes the file. Most methods turn a bare data name into DataFolder + name + DataEXT and
 * use a name containing a backslash as a full path. CompactDatabase closes the file and reopens it
 * unless told not to; OpenDB and CloseDB call it with reopening off, and OpenDB swaps _DataName
 * for the call because CompactDatabase finds its file through _DataName. CreateDB, OldMDBConvert
 * and openBackup return true for failure or cancellation, not for success.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.OleDb;
using System.Data;
using System.Xml;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace mom10
{
    public partial class M10data : IDisposable
    {
        /// <summary>
        /// データベーステンプレートを取得
        /// </summary>
        /// <returns>テンプレートxml</returns>
        public System.Xml.XmlDocument GetDataTemplate()
        {
            // Reads the embedded resource as Shift-JIS text and parses it with LoadXml, so the
            // bytes are decoded here and not by any encoding declaration inside the XML.
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            StreamReader tr = new StreamReader(myAssembly.GetManifestResourceStream("mom10.m10data.xml"), Encoding.GetEncoding("shift-jis"));
            string xmlString = tr.ReadToEnd();
            tr.Close();
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.LoadXml(xmlString);
            return xmlDoc;
        }

            // データのパスワードチェック(trueのときパスワード一致)
        public bool CheckPassword(string pass,bool datapass)
        {
            // datapass picks the stored setting: "Password" when true, "diarypass" otherwise. With
            // a null pass the method answers a different question: it returns true when any
            // password is stored, so an empty stored value gives false.
            string p2 = GetPassword(datapass);
            if (pass == null) return p2 != "";      // パスワードの有無をチェック
            // Tabs and line breaks are stripped from the input the same way GetPassword strips
            // them from the stored value, so a pasted "abc\r\n" matches a stored "abc".
            pass = pass.Replace("\r", "").Replace("\n", "").Replace("\t", "");
            return p2 == pass;
        }

        // データのパスワードを取得
        public string GetPassword(bool datapass)
        {
            string p = "";
            // An absent setting falls back to "", which CheckPassword treats as no password set.
            if (datapass) p = getDefStr("Password", "");
            else p = getDefStr("diarypass", "");
            p = p.Replace("\r", "").Replace("\n", "").Replace("\t", "");

            return p;
        }

        // データベースファイル作成
        public bool CreateDB(string filename, XmlNode templatexml)
        {
            bool bErr;
            try
            {
                // A bare name such as "kakei" becomes DataFolder + "kakei" + DataEXT; a name with
                // a backslash is kept as a path.
                if (filename.IndexOf('\\') < 0) filename = DataFolder + filename + DataEXT;
                // The extension test ignores case; a name with any other extension gets DataEXT
                // appended after it, not in its place.
                if (string.Compare(System.IO.Path.GetExtension(filename), DataEXT, true) != 0) filename += DataEXT;
                if (!Directory.Exists(DataFolder)) Directory.CreateDirectory(DataFolder);
                // The new file is a copy of m9mst.dat from SysPath and overwrites an existing file
                // of that name; every step below clears and reseeds tables in that copy.
                System.IO.File.Copy(SysPath + "\\m9mst.dat", filename, true);
                // A failed open returns true, which in this method means error; bErr becomes false
                // only when every step has run.
                if (OpenDB(filename) == false)
                {
                    return (true);
                }
                // dCutday is reloaded right after the cutday table is emptied, so the cached table
                // matches the cleared one.
                this.DBExec("DELETE * FROM cutdayTBL", 0);        // テーブルクリア
                dCutday = getCutdayTable("");

                this.DBExec("DELETE * FROM komokuTBL;", 0); // 項目テーブル初期化
                this.DBExec("DELETE * FROM utiwakeTBL;", 0); // 摘要テーブル初期化

                // In an Access LIKE pattern [_] is a literal underscore, so only setup items
                // beginning with "M_" are removed.
                this.DBExec("DELETE * FROM setup WHERE item Like 'M[_]%'", 0); // 月次処理情報初期化

                // Today.AddDays(1 - Day) is the first of the current month: on day 17 it adds -16.
                // The date is written in OLE Automation form, so SQL compares it as a number.
                this.DBExec("UPDATE bankTBL SET startday=" + DateTime.Today.AddDays(1-DateTime.Today.Day).ToOADate().ToString(), 0);     // 科目の開始月は今月

                // count is the running dsprow for every komokuTBL row in insertion order, across
                // income, expense and the fixed rows. With one income item holding two subitems,
                // 収入 gets 1, the item 2, its subitems 3 and 4, and 支出 5.
                int count = 1;

                // 収入
                this.DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('収入',0,8," + count + ",0)", 0);
                count++;
                if (templatexml != null)
                {
                    foreach (XmlNode n in templatexml.SelectNodes("./IncomeItem/Item"))
                    {
                        // Single quotes are doubled, so a name containing an apostrophe stays
                        // inside the SQL string literal. A missing name attribute throws, and the
                        // catch turns that into a true (error) result.
                        string name = n.Attributes["name"].Value.Replace("'", "''");
                        // 科目
                        long komokuid = this.DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('" + name + "',0,0," + count + ",0)", 0);
                        count++;
                        // subcount restarts at 1 for each item and serves both as the subitem's
                        // dsprow2 and as the utiwake id. Those ids are therefore unique only
                        // within one parent.
                        Int32 subcount = 1;
                        foreach (XmlNode n2 in n.SelectNodes("./SubItem"))
                        {
                            string name2 = n2.InnerText.Replace("'", "''");
                            // 項目
                            this.DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('" + name2 + "'," + komokuid + ",0," + count + "," + subcount + ")", 0);
                            // 摘要
                            this.DBExec("INSERT INTO utiwakeTBL (id,komoku,utiwakename,calc) VALUES (" + subcount + "," + komokuid + ",'" + name2 + "',1)", 0);
                            count++;
                            subcount++;
                        }
                    }
                }
                // 支出
                this.DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('支出',0,9," + count + ",0)", 0);
                count++;
                // The expense block repeats the income block, with ctype 1 for items and subitems
                // under the ctype 9 header.
                if (templatexml != null)
                {
                    foreach (XmlNode n in templatexml.SelectNodes("./ExpenseItem/Item"))
                    {
                        string name = n.Attributes["name"].Value.Replace("'", "''");
                        // 科目
                        long komokuid = this.DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('" + name + "',0,1," + count + ",0)", 0);
                        count++;
                        Int32 subcount = 1;
                        foreach (XmlNode n2 in n.SelectNodes("./SubItem"))
                        {
                            string name2 = n2.InnerText.Replace("'", "''");
                            // 項目
                            this.DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('" + name2 + "'," + komokuid + ",1," + count + "," + subcount + ")", 0);
                            // 摘要
                            this.DBExec("INSERT INTO utiwakeTBL (id,komoku,utiwakename,calc) VALUES (" + subcount + "," + komokuid + ",'" + name2 + "',1)", 0);
                            count++;
                            subcount++;
                        }
                    }
                }
                // その他
                this.DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('お金の移動',0,16," + count + ",0)", 0);
                count++;
                // The 'お金の移動' row above and the four rows from here on get ctype 16, 2, 3, 4 and 5
                // and have no children. They are added whether or not a template was given.
                this.DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('口座引出',0,2," + count + ",0)", 0);
                count++;
                this.DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('口座預金',0,3," + count + ",0)", 0);
                count++;
                this.DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('口座振替',0,4," + count + ",0)", 0);
                count++;
                this.DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES ('チャージ',0,5," + count + ",0)", 0);
                count++;

                bErr = false;
            }
            catch (Exception)
            {
                // Any exception, such as a failed copy or a failed SQL statement, is reported as
                // true, and the partly seeded file stays in place.
                bErr = true;
            }
            return (bErr);
        }

        /// <summary>
        /// Empties the household tables when kakei is true and the diary tables when diary is true,
        /// then compacts. The statements go through the shared M10.m10d instance. In monused only
        /// rows with cday greater than zero are deleted; the others remain.
        /// </summary>
        public void DeleteDataAll(bool kakei, bool diary)
        {
            string[] tblk = new string[]{"kakei","calc","receipt","salary","macrok","monauto2","monused WHERE (cday > 0)"};
            string[] tbld = new string[] { "diary", "diarycg" };

            if (kakei)
            {
                foreach (string s in tblk)
                {
                    M10.m10d.DBExec("DELETE FROM " + s, 0);
                }
            }
            if (diary)
            {
                foreach (string s in tbld)
                {
                    M10.m10d.DBExec("DELETE FROM " + s, 0);
                }
            }

            // CompactDatabase closes the connection and, with ReOpen true, opens the same data
            // again through OpenDB.
            CompactDatabase("",true);    // Compact & Repair
        }

        // 日付以前のデータを削除する
        public void DeleteDataDate(bool kakei, bool diary, DateTime atday)
        {
            // Each fragment ends in "<=" and gets atday's OLE Automation value appended, so rows
            // dated on atday itself are removed too. Receipt and salary rows must also have iday
            // above 25000, and monused rows cday above 0. No compaction follows, unlike
            // DeleteDataAll and Kurikoshi.
            if (kakei)
            {
                string[] tblk = new string[] { "kakei WHERE iday<=", "calc WHERE (mmode=2) AND cday<=", "receipt WHERE iday>25000 AND iday<=", "salary WHERE iday>25000 AND iday<=", "macrok WHERE bday<=", "monused WHERE cday>0 AND cday<=" };
                foreach (string s in tblk) M10.m10d.DBExec("DELETE FROM " + s + atday.ToOADate().ToString(), 0);
            }
            if(diary)
            { 
                // [date] is bracketed because date is a reserved word in Access SQL.
                M10.m10d.DBExec("DELETE FROM diary WHERE [date]<=" + atday.ToOADate().ToString(), 0);
                M10.m10d.DBExec("DELETE FROM diarycg WHERE [date]<=" + atday.ToOADate().ToString(), 0);
            }
        }

        /// <summary>
        /// Carries account balances forward to the day after atday, removes household and diary
        /// history up to and including atday, and then compacts and reopens the data.
        /// </summary>
        public void Kurikoshi(bool kakei, bool diary, DateTime atday)
        {
            if (kakei)
            {
                itemBank[] IList;

                // 繰越対象の口座の開始残高を前日時点にしておく
                IList = M10.m10d.getBankList(itemBank.SelectBtype.BS_HELD, false);
                DateTime nextday = atday.AddDays(1);        //繰越日を起算日とする
                foreach (var item in IList)
                {
                    if (item.startday < nextday)
                    {
                        item.startday = nextday;
                        item.startmoney = M10.m10d.getTotal(nextday, item.bank * 8);
                        this.WriteBank(item);
                    }
                }

                // 家計データ、口座データを前日までを削除
                DBExec("DELETE FROM kakei WHERE cday <= " + atday.ToOADate().ToString(), 0);
                // 領収書で使われていない領収書を削除
                DBExec("DELETE receipt.* FROM receipt LEFT JOIN kakei ON receipt.kakei = kakei.ID WHERE (((kakei.ID) Is Null) and receipt.kakei>0);", 0);
                // 月始まりが０の領収書も削除
                DBExec("DELETE receipt.* FROM receipt WHERE kakei=0 AND iday<=" + atday.ToOADate().ToString(), 0);

                // 繰越日の月集計を行う
                DateTime nextCutday = getCutmon(nextday);
                // SetCutday receives the cut month that contains nextday, together with nextday
                // itself.
                SetCutday(nextCutday, nextday);

                // 計算マクロから前日分までも削除
                M10.m10d.DBExec("DELETE FROM calc WHERE cday <= " + atday.ToOADate().ToString(), 0);

            }

            if (diary)
            {
                // 備忘録から前日分までも削除
                DBExec("DELETE FROM diary WHERE [date] <= " + atday.ToOADate().ToString(), 0);
                DBExec("DELETE FROM diarycg WHERE [date] <= " + atday.ToOADate().ToString(), 0);
            }

            // Compacting after the deletions also reopens the data, because ReOpen is true.
            CompactDatabase("",true);    // Compact & Repair

        }

            // データベースファイル圧縮修復
        [HandleProcessCorruptedStateExceptions]
        public bool CompactDatabase(string forceDataname = "" ,bool ReOpen = true)
        {
            // データベースを閉じる
            CloseDB(true);

            // The compacted copy goes to a fixed temporary name in DataFolder. A leftover from an
            // earlier run is deleted first, because JRO compaction needs a target file that does
            // not exist yet.
            string tempfile = DataFolder + "$$momdata$$.$$$";
            string datapath = _DataName;
            // datapath is always resolved from _DataName; forceDataname only chooses where the
            // compacted result is copied.
            if (_DataName.IndexOf("\\") < 0) datapath = DataFolder + _DataName + DataEXT;

            if (System.IO.File.Exists(tempfile)) File.Delete(tempfile);

            bool ret = true;
            try
            {
                if (Environment.Is64BitProcess)
                {
                    // A 64-bit process hands the file to OldMDBConvert, whose true means error, so
                    // ret takes the inverse. This branch makes no temp copy and does not use
                    // forceDataname.
                    ret = !OldMDBConvert(datapath);
                }
                else
                {
                    // The 32-bit branch creates the JRO engine by class ID and compacts datapath
                    // into tempfile, addressing both through connection strings from
                    // makeConnString.
                    JRO.JetEngine jro = (JRO.JetEngine)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("DE88C160-FF2C-11D1-BB6F-00C04FAE22DA")));
                    jro.CompactDatabase(makeConnString(datapath,true), makeConnString(tempfile,true));

                    // ファイルのコピー
                    if (forceDataname == "")System.IO.File.Copy(tempfile, datapath, true);
                    else System.IO.File.Copy(tempfile, forceDataname, true);
                    if (System.IO.File.Exists(tempfile)) File.Delete(tempfile);
                }
            }
            catch (AccessViolationException)
            {
                // AccessViolationException can be caught here only because of the
                // HandleProcessCorruptedStateExceptions attribute. The external converter is then
                // run on datapath.
                OldMDBConvert(datapath);
            }
            catch (Exception)
            {
                // Any other failure gets one more attempt: the DAO engine with a Japanese locale
                // string and the version 4.0 format in a 64-bit process, or JRO again in a 32-bit
                // one. If that also fails, ret becomes false.
                try
                {
                    if (Environment.Is64BitProcess)
                    {
                        Microsoft.Office.Interop.Access.Dao.DBEngine engine = (Microsoft.Office.Interop.Access.Dao.DBEngine)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("CD7791B9-43FD-42C5-AE42-8DD2811F0419")));
                        engine.CompactDatabase(datapath, tempfile, ";LANGID=0x0411;CP=932;COUNTRY=0", Microsoft.Office.Interop.Access.Dao.DatabaseTypeEnum.dbVersion40, "");
                    }
                    else
                    {
                        JRO.JetEngine jro = (JRO.JetEngine)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("DE88C160-FF2C-11D1-BB6F-00C04FAE22DA")));
                        jro.CompactDatabase(makeConnString(datapath,true), makeConnString(tempfile,true));
                    }

                    if (forceDataname == "")System.IO.File.Copy(tempfile, datapath, true);
                    else System.IO.File.Copy(tempfile, forceDataname, true);
                    if (System.IO.File.Exists(tempfile)) File.Delete(tempfile);
                }
                catch (Exception)
                {
                    ret = false;
                }
            }

            // 再オープン
            if (ReOpen) OpenDB(_DataName, true);

            // The reopen above runs even after a failed compaction. OpenDB and CloseDB pass ReOpen
            // false, so OpenDB, which can itself compact, is not entered again from inside its own
            // call.
            return ret;
        }

        // データベースファイル削除
        public bool DeleteDB(string filename, int mode)
        {
            try
            {
                // mode 0 deletes the file permanently, and mode 1 sends it to the recycle bin,
                // showing only error dialogs. Any other mode deletes nothing but still returns
                // true.
                if (filename.IndexOf('\\') < 0) filename = DataFolder + filename + DataEXT;
                // The connection is closed first so that the file is not held open during the
                // delete; any exception makes the method return false.
                if (conn.State == ConnectionState.Open) conn.Close();

                if (mode == 0)
                {
                    // データベースファイルを消去
                    File.Delete(filename);
                }
                else if (mode == 1)
                {
                    // データベースファイルを削除（ごみ箱）
                    Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(
                        filename,
                        Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs,
                        Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        //データベースファイルのバックアップ
        public bool CopyDB(string dstfilename, int mode)
        {

            try
            {
                // The source is the current data file resolved from _DataName; the destination
                // follows the same bare-name rule.
                string srcfilename = _DataName;
                if (_DataName.IndexOf("\\") < 0) srcfilename = DataFolder + _DataName + DataEXT;
                if (dstfilename.IndexOf('\\') < 0) dstfilename = DataFolder + dstfilename + DataEXT;
                // Modes 2 and 3 append "b" to the whole destination path: with DataEXT ".m10d",
                // "...\kakei.m10d" becomes "...\kakei.m10db" in the same folder.
                if (mode == 2 || mode == 3) dstfilename += "b";       //自動バックアップのときは同じフォルダなので拡張子を保存する
                // This equality test compares the path strings exactly, including case.
                if (srcfilename == dstfilename) return true;     //もしコピー元とコピー先が同じだったら同じファイルになるので処理を終了する
                if (conn.State == ConnectionState.Open) conn.Close();

                // Mode 3 swaps the two paths, so the "b" file is copied back over the data file.
                if (mode == 3)  // 復元ポイントからのリストア
                {
                    string eee = srcfilename;
                    srcfilename = dstfilename;
                    dstfilename = eee;
                }

                // File.Copy below is called without overwrite, so an existing destination is
                // removed first.
                if (System.IO.File.Exists(dstfilename)) System.IO.File.Delete(dstfilename);

                MsgBoard("バックアップファイルの保存中...", MessageBoxIcon.Asterisk, SoundItem.Talk_none, 10000, true);

                // The copy runs on a pool thread, but Result blocks until it finishes. A copy
                // failure surfaces from Result as an AggregateException, and the catch turns it
                // into false.
                var rt = System.Threading.Tasks.Task.Run(() => { File.Copy(srcfilename, dstfilename); return true; });
                bool ret = rt.Result;

                MsgBoard("バックアップファイルの保存中...", MessageBoxIcon.None, SoundItem.Talk_none, 2000, true);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private void proc_Exited(object sender, EventArgs e)
        {
        }

        // 旧バージョンのデータ(.mdb)を変換
        public bool OldMDBConvert(string datapath)
        {
            string filename,args;

            // 一時フォルダのチェック
            string fname = Path.GetTempFileName();
            // GetTempFileName creates an empty file; it is deleted at once because only its drive
            // letter is needed.
            if (System.IO.File.Exists(fname)) System.IO.File.Delete(fname);
            DriveInfo di = new DriveInfo(fname.Substring(0, 1));
            if (di.IsReady == false)
            {
                MsgBoard("ディスクの準備が出来ていません。", MessageBoxIcon.Hand, SoundItem.Talk_おかしいな, 2000, true);
                return true;
            }
            FileInfo fi = new FileInfo(datapath);
            if (di.AvailableFreeSpace < fi.Length)
            {
                MsgBoard("空き容量が不足しています。", MessageBoxIcon.Hand, SoundItem.Talk_おかしいな, 2000, true);
                return true;
            }

            // データフォルダのチェック
            if (datapath.Substring(1, 1) == ":")
            {
                // The data drive gets the same readiness and space checks, but only when datapath
                // begins with a drive letter and a colon.
                di = new DriveInfo(datapath.Substring(0, 1));
                if (di.IsReady == false)
                {
                    MsgBoard("ディスクの準備が出来ていません。", MessageBoxIcon.Hand, SoundItem.Talk_おかしいな, 2000, true);
                    return true;
                }
                if (di.AvailableFreeSpace < fi.Length)
                {
                    MsgBoard("空き容量が不足しています。", MessageBoxIcon.Hand, SoundItem.Talk_おかしいな, 2000, true);
                    return true;
                }
            }


            // The first attempt runs MDBconv32.exe from SysPath with the quoted data path as its
            // only argument, hidden, with stderr redirected so its error text can be shown.
            filename = SysPath + "\\MDBconv32.exe";
            args = datapath;
            bool blERR = false;
            bool bb = false;
            do
            {
                blERR = false;
                Process proc = new Process();
                try
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo(filename, "\"" + args + "\"");                   //  外部プログラムへのパラメータ渡しを、ダブルコートで括ることで修正
                    startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    startInfo.CreateNoWindow = true;
                    startInfo.WorkingDirectory = SysPath;
                    startInfo.UseShellExecute = false;
                    startInfo.RedirectStandardError = true;
                    proc.StartInfo = startInfo;
                    proc.EnableRaisingEvents = true;
                    proc.Start();
                    // The wait pumps messages every 200 ms to keep the UI responsive. The
                    // converter is killed and counted as an error once it has used 300 seconds of
                    // processor time; elapsed time is not limited.
                    while (proc.HasExited == false)
                    {
                        System.Threading.Thread.Sleep(200);
                        Application.DoEvents();
                        if (proc.TotalProcessorTime.TotalSeconds > 300)
                        {
                            proc.Kill();
                            blERR = true;
                            break;
                        }
                    }

                    // A nonzero exit code shows the converter's stderr text and marks an error.
                    if (proc.ExitCode != 0)
                    {
                        string str = proc.StandardError.ReadToEnd();
                        MsgBox(str, MessageBoxButtons.OK, MessageBoxIcon.Warning, SoundItem.Talk_none, MessageBoxDefaultButton.Button1);
                        blERR = true;
                    }
                }
                catch (Exception ee)
                {
                    // If starting or waiting throws, stderr may be empty, and then the exception
                    // text is shown in its place.
                    string str = proc.StandardError.ReadToEnd();
                    if(str=="") MsgBox("不明なエラー\n"+ee.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error, SoundItem.Talk_ええーん, MessageBoxDefaultButton.Button1);
                    else MsgBox(str, MessageBoxButtons.OK, MessageBoxIcon.Warning, SoundItem.Talk_none, MessageBoxDefaultButton.Button1);
                    blERR = true;
                }
                proc.Dispose();
                // The retry launches the same converter through cmd.exe from the 32-bit system
                // folder, using start /wait. The empty "" title argument keeps start from reading
                // the quoted program path as a window title. bb flips on each pass, so the loop
                // runs at most twice, and the second pass runs only after an error in the first.
                args = "/C start \"\" /wait \"" + filename + "\" \"" + datapath + "\"";
                filename = Environment.GetFolderPath(Environment.SpecialFolder.SystemX86) + "\\cmd.exe";
                bb = !bb;
            } while (blERR&& bb);
            return blERR;
        }

        /// <summary>
        /// Resolves a bare name the same way as the other methods and returns true only when both
        /// the folder and the file exist; any exception from the checks gives false.
        /// </summary>
        public bool ExistsDB(string filename)
        {
            if (filename.IndexOf('\\') < 0) filename = DataFolder + filename + DataEXT;
            string d = Path.GetDirectoryName(filename);
            try
            {
                if (Directory.Exists(d) == false) return false;
                if (System.IO.File.Exists(filename) == false) return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        //データファイルのバックアップを取る
        public bool openBackup(bool reopen = true)
        {

            // Returns false only after a successful copy; a cancelled dialog, a refused overwrite
            // or a failed copy all return true.
            SaveFileDialog dlg = new SaveFileDialog();

            string s="";
            // DataName is used when it is non-empty and _DataName otherwise; a bare name gets
            // DataEXT added to make the suggested file name.
            if (DataName == "") s = _DataName;
            else s = DataName;
            if (s.IndexOf("\\") < 0) s += DataEXT;

            dlg.FileName = s;

            string iniDirectory = "";
            // The remembered BackupDir is read only while the connection is open. When the
            // connection is closed or the setting is empty, DataFolder\backup is used and created
            // if needed.
            if (conn.State == ConnectionState.Open) iniDirectory = getDefStr2("BackupDir","");

            if (iniDirectory == "")
            {
                iniDirectory = DataFolder + "backup";
                if (Directory.Exists(iniDirectory) == false) Directory.CreateDirectory(iniDirectory);
            }
            dlg.InitialDirectory = iniDirectory;

            dlg.Filter = "データファイル(*.m10d)|*.m10d|すべてのファイル(*.*)|*.*";
            dlg.FilterIndex = 1;
            dlg.Title = "保存先のファイルを指定してください";
            dlg.RestoreDirectory = true;
            // OverwritePrompt is off because an existing file is handled below with its own
            // three-way prompt.
            dlg.OverwritePrompt = false;
            dlg.CheckPathExists = false;
            if (dlg.ShowDialog((IWin32Window)M10.frmmaster) == DialogResult.OK)
            {
                // ファイルを保存
                string filename = dlg.FileName;
                // 同名ファイルが存在していたら削除
                if (System.IO.File.Exists(filename))
                {
                    string mes= "すでに同名のデータファイルがあります。\n上書きしますか？";
                    DialogResult media = M10.Confirm(mes, "上書き保存", "名前を変えて保存", "保存キャンセル", MessageBoxIcon.Question, SoundItem.Talk_どうする);
                    
                    // Choosing "名前を変えて保存" (No) asks for a new name in the same folder until that
                    // name is not taken there; an empty answer becomes a cancel.
                    if(media==DialogResult.No)
                    {
                        String folder = Path.GetDirectoryName(filename) + "\\";
                        string ss;
                        do
                        { 
                            ss = M10.InputBox("新しいデータ名を入力してください。", (Form)M10.frmmaster); 
                            if (ss == "")
                            {
                                media = DialogResult.Cancel;
                                break;
                            }
                        } while (File.Exists(folder + ss + DataEXT));
                        filename = folder + ss + DataEXT;
                    }
                    if (media==DialogResult.Cancel)
                    {
                        MsgBox("データの保存を中断しました。", MessageBoxButtons.OK, MessageBoxIcon.Warning, SoundItem.Talk_やめるよ, MessageBoxDefaultButton.Button1);
                        return true;
                    }
                    
                    // The chosen file can be the open data file only if it already exists. The
                    // check prefixes DataFolder to a bare suggested name and compares the paths
                    // ignoring case.
                    if (s.IndexOf("\\") < 0) s = DataFolder + s;
                    if (s.ToUpper() == filename.ToUpper())
                    {
                        MsgBox("同じファイル同士で上書きはできません。", MessageBoxButtons.OK, MessageBoxIcon.Warning, SoundItem.Talk_それはできないよ, MessageBoxDefaultButton.Button1);
                        return true;
                    }
                }


                // The data is closed before copying because CopyDB copies the file itself, and
                // this close may also make a restore point. Mode 0 copies to the chosen path
                // unchanged.
                CloseDB(false);
                bool copied = CopyDB(filename, 0);
                // With reopen false, as OpenDB and CloseDB call it, the data stays closed and the
                // chosen folder is not saved.
                if (reopen)
                {
                    OpenDB(M10.m10d.DataName, true);
                    writeDef2("BackupDir", Path.GetDirectoryName(filename));
                }

                if (copied == false)
                {
                    MsgBox("データの保存に失敗しました。", MessageBoxButtons.OK, MessageBoxIcon.Error, SoundItem.Talk_ええーん, MessageBoxDefaultButton.Button1);
                    return true;
                }
                MsgBox("データの保存は正常に終了しました。", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, SoundItem.Talk_出来ました, MessageBoxDefaultButton.Button1);
            }
            else return true;
            return false;
        }

            // データベースファイルを開く
        public bool OpenDB(string filename, bool checkFileSize = true)
        {
            // データベースを閉じる
            if (conn.State != ConnectionState.Closed)
            {
                conn.Close();
            }

            // A bare name is resolved into DataFolder, and a file that does not exist makes the
            // method return false.
            if (filename.IndexOf('\\') < 0) filename = DataFolder + filename + DataEXT;

            if (File.Exists(filename) == false) return false;
            string d =Path.GetDirectoryName(filename);
            try
            {
                if (Directory.Exists(d) == false) Directory.CreateDirectory(d);
            }
            catch (Exception)
            {
            }

            // データベースを開く
            try
            {
                // RecalcChange is cleared here, so only a true value set during the steps below
                // leads to Recalc at the end.
                RecalcChange = false;
                bool bErr=false;
                bool bBacked = false;
                // The whole open is repeated while a repair reports an error, and the file is
                // reopened after each compaction.
                do
                {
                    System.IO.FileInfo finfo = new System.IO.FileInfo(filename);
                    // _openFileDate holds the write time at open; CloseDB compares against it to
                    // decide whether a restore point is needed.
                    _openFileDate = finfo.LastWriteTime;
                    // 1932735283.2 bytes is 1.8 × 1024³. Files at or above that size are compacted
                    // before opening, but only when checkFileSize is true.
                    if (finfo.Length >= 1932735283.2 & checkFileSize)
                    {
                        // 開いているデータが2GB近いので、バックアップを取ってから最適化
                        string save = _DataName;        //開いたファイルのパスは保持しておく

                        // _DataName is swapped to this path because CompactDatabase finds its file
                        // through _DataName, and it is restored afterwards.
                        _DataName = filename;
                        // The backup offer is made once per call; bBacked stays true on later
                        // passes.
                        if (bBacked == false)
                        {
                            DialogResult media=MsgBox("データファイルのサイズが大きくなっていますので、最適化を行います。\n最適化の前に、現在のデータのバックアップを行いますか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, SoundItem.Talk_実行するよ, MessageBoxDefaultButton.Button3);
                            if (media == DialogResult.Yes)   //バックアップをする処理
                            {
                                this.openBackup(false);
                            }
                        }
                        MsgBoard("データファイルの最適化中...", MessageBoxIcon.Asterisk, SoundItem.Talk_none, 10000, true);
                        CompactDatabase("",false);
                        _DataName = save;
                        MsgBoard("データファイルの最適化中...", MessageBoxIcon.None, SoundItem.Talk_none, 2000, true);
                        bBacked = true;
                    }

                    // データベースを開く
                    try
                    {
                        conn.Close();
                        conn.Dispose();
                        // A fresh OleDbConnection is built on each pass, after the previous one is
                        // disposed.
                        conn = new OleDbConnection();
                        conn.ConnectionString = makeConnString(filename, false);
                        conn.Open();
                    }
                    catch (Exception e)
                    {
                        // For this HResult the file goes through OldMDBConvert and the open is
                        // retried once; any other failure shows the error and returns false.
                        if (e.HResult == -2147467259)
                        {
                            if (OldMDBConvert(filename))
                            {
                                return false;
                            }
                            conn.Open();

                        }
                        else
                        {
                            MessageBox.Show(e.HResult + "   " + e.ToString());
                            return false;
                        }
                    }

                    bErr = false;

                    // データがなかったら作る
                    string dtype = getDefStr("DataType", "").ToUpper();
                    if (dtype != "MOM10")
                    {
                        if (string.Compare(dtype, "MOM4") < 0)
                        {
                            // 旧データを開こうとした場合は、新データベースファイルを作成してデータ変換を行う
                            conn.Close();
                            if (OldMDBConvert(filename))
                            {
                                return false;
                            }
                            conn.Open();
                            // 21形式に対応するデータを追加
                            make_table21();
                            // 9.0形式に対応し（DataTypeが"MOM3"以下のとき）てデータを追加
                            make_table3();
                            make_table4();
                            // Setting dtype to "MOM4" makes the next test apply data_conv5 to the
                            // converted file as well.
                            dtype = "MOM4";
                        }
                        if (string.Compare(dtype, "MOM4") == 0)
                        {
                            // 4.0形式に対応してデータを修正
                            data_conv5();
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
                    // These two steps run on every open, whatever the DataType.
                    make_inittable();
                    make10data();

                    readDBpropaty();
                    // 共通フォルダ内に無い場合はパスを含めて覚える
                    if (CheckOutsideDataFolder(filename)) _DataName = filename;
                    else _DataName = Path.GetFileNameWithoutExtension(filename);

                    // 修復処理
                    bErr |= repair_easy();
                    // The second repair runs only for large files with the size check on; finfo
                    // still holds the size read at the start of this pass.
                    if (finfo.Length >= 1932735283.2 & checkFileSize)
                    {
                        bErr |= repair_easy2();
                    }

                    if (bErr)
                    {
                        // もしかするとデータベースが壊れているかもしれないので圧縮修復
                        this.CloseDB(bBacked);
                        // After a repair error the file is closed, compacted under its own path,
                        // and opened again by the loop. CloseDB gets bBacked, so a file already
                        // compacted during this call skips the save message and the restore point.
                        string save = _DataName;        //開いたファイルのパスは保持しておく
                        _DataName = filename;
                        CompactDatabase("",false);      // Compact & Repair
                        _DataName = save;
                    }
                    else
                    {
                        // 計算列変更時の自動再計算
                        if (RecalcChange)
                        {
                            Recalc(null);
                        }

                    }

                } while (bErr);
                
            }
            catch (Exception e)
            {
                MessageBox.Show(e.HResult + "   " + e.ToString());
                return false;
            }

            return true;
        }

            // ReleaseComObjectの呼び出し
        public void ReleasePoll(bool nowait=false)
        {
            // ReleaseObjectPool frees pooled OleDb resources. With nowait the method returns after
            // one message pump. Otherwise it polls up to 15 times, each pass trying to open the
            // data file, and a successful open ends the wait. A failed pass waits another 300 ms,
            // so the whole wait is bounded at about 15 × 400 ms, or 6 seconds.
            int loop = 0;
            try
            {
                bool blTerm = false;
                System.Data.OleDb.OleDbConnection.ReleaseObjectPool();
                do
                {
                    blTerm = false;
                    Application.DoEvents();
                    if (nowait) return;
                    System.Threading.Thread.Sleep(100);
                    string s=conn.State.ToString();  // ReleaseObjectPool以外でOleDBを使いオブジェクト破棄時にここで処理停止するときあり。そこで時間稼ぎ
                    try
                    {
                        string filen = _DataName;
                        if (filen.IndexOf("\\") < 0) filen = DataFolder + _DataName + DataEXT;
                        // A FileStream opened with only FileMode.Open asks for read-write access
                        // and shares read, so it fails while another handle can still write the
                        // file.
                        using (FileStream fs = new FileStream(filen,FileMode.Open))
                        {
                        }
                    }
                    catch (Exception)
                    {
                        System.Threading.Thread.Sleep(300);
                        blTerm = true;
                    }
                    finally
                    {
                    }
                    loop++;
                } while (blTerm & loop<15);
          }
            catch (Exception)
            {

            }
            // The error message appears whenever more than ten passes ran.
            if (loop > 10) MsgBox("データファイルの開放に失敗しました。", MessageBoxButtons.OK, MessageBoxIcon.Error, SoundItem.Talk_ええーん, MessageBoxDefaultButton.Button1);
        }

        // 参照しているMicrosoft Accessオブジェクトを開放する
        private void NAR(object o)
        {
            try
            {
                // ReleaseComObject returns the remaining reference count, so the loop keeps
                // releasing until the count reaches zero; exceptions are ignored. Setting o to
                // null clears only the local parameter.
                while (Marshal.ReleaseComObject(o) > 0)
                {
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

            // データベースを閉じる
        public void CloseDB(bool nobackup=false)
        {
            // Nothing happens when the connection is already closed.
            if (conn.State != ConnectionState.Closed)
            {
                if(nobackup==false)MsgBoard("データ保存中", MessageBoxIcon.Asterisk, SoundItem.Talk_none, 5000, true);
                // check_easy2 runs while the connection is still open, and its result decides
                // below whether the file is repaired and compacted after the restore point.
                bool b = check_easy2();

                //データベースクローズまで20秒かかったらそのまま終わる -> busyとなり、次起動したとしても問題なし
                DateTime nowWatch = DateTime.Now.AddSeconds(20);
                // If the state has not left Open within 20 seconds, the method returns at once and
                // skips the dispose, the restore point and everything after them.
                conn.Close();
                do
                {
                    Application.DoEvents();
                    if (nowWatch < DateTime.Now) return;
                } while (conn.State == ConnectionState.Open);

                conn.Dispose();

                // Without a restore point ReleasePoll returns without waiting; with one, it first
                // waits for the file handle to be released before the copy.
                bool blBackup = (AutoBackup && nobackup == false);
                Application.DoEvents();
                ReleasePoll(blBackup == false);

                if (blBackup)
                {
                    // 復元ポイントを作る
                    string filename = _DataName;
                    // Restore points are made only for data in DataFolder. A bare name is resolved
                    // there, and a full path in any other folder ends the method here.
                    if (filename.IndexOf("\\") < 0) filename = DataFolder + _DataName + DataEXT;
                    else
                    {
                        string folder = System.IO.Path.GetDirectoryName(_DataName) + "\\";
                        if (string.Compare(folder, DataFolder, true) != 0)
                        {
                            MsgBoard("データ保存中", MessageBoxIcon.None, SoundItem.Talk_none, 2000, true);
                            return;
                        }
                    }
                    System.IO.FileInfo finfo = new System.IO.FileInfo(filename);
                    // If the file has not been written since OpenDB recorded its time, no restore
                    // point is made, and the repair below is skipped too.
                    if (finfo.LastWriteTime == _openFileDate)
                    {   
                        MsgBoard("データ保存中", MessageBoxIcon.None, SoundItem.Talk_none, 2000, true);
                        // 更新日時が変わっていなかったら復元ポイント作成処理を飛ばす
                        return;
                    }

                    MsgBoard("復元ポイント作成中", MessageBoxIcon.Asterisk, SoundItem.Talk_none, 2000, true);
                    // 復元ポイント格納フォルダを取得・作成
                    string path = getRPointFolder();
                    // Folder names are "<name>__yyMMdd" with invariant digits, so several closes
                    // on the same day overwrite the same copy.
                    string path2 = _DataName + "__" + DateTime.Today.ToString("yyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                    if (Directory.Exists(path + path2) == false) Directory.CreateDirectory(path + path2);
                    string fl10 = path + path2 + "\\" + _DataName + DataEXT;
                    // 復元ポイントを作る
                    int loop = 3;
                    do
                    {
                        try
                        {
                            System.IO.File.Copy(DataFolder + _DataName + DataEXT, fl10, true);
                            loop = 0;
                        }
                        catch (Exception )
                        {
                            loop--;
                        }
                    } while (loop > 0);

                    // 復元ポイントフォルダを整理（古いものから削除）
                    string[] pointls = Directory.GetDirectories(path, _DataName + "__*");
                    // Once a data name has more than ten restore folders, the names are sorted.
                    // Because yyMMdd has a fixed width, the sort follows date order within one
                    // century, and the first Length - 10 folders are deleted; with 13 folders, the
                    // three oldest go.
                    if (pointls.Length > 10)
                    {
                        Array.Sort(pointls);
                        for (int i = 0; i < pointls.Length - 10; i++)
                        {
                            Directory.Delete(pointls[i], true);
                        }
                    }

                    // Runs only when check_easy2 reported a problem: it reopens without the size
                    // check, runs repair_easy2, offers a backup, and compacts with ReOpen false,
                    // so the data ends up closed.
                    if (b)
                    {
                        OpenDB(_DataName, false);
                        repair_easy2();

                        if (nobackup == false)   //修復無効のときはバックアップを作らない
                        {
                            DialogResult media = MsgBox("データファイルの最適化を行います。\n最適化の前に、現在のデータのバックアップを行いますか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, SoundItem.Talk_実行するよ, MessageBoxDefaultButton.Button3);
                            if (media == DialogResult.Yes)      //バックアップを取る
                            {
                                this.openBackup(false);
                            }
                        }

                        MsgBoard("データファイルの最適化中...", MessageBoxIcon.Asterisk, SoundItem.Talk_none, 10000, true);
                        CompactDatabase("",false);      // Compact & Repair
                        MsgBoard("データファイルの最適化中...", MessageBoxIcon.None, SoundItem.Talk_none, 2000, true);
                    }
                }
                // The final call replaces the save message shown when closing began.
                MsgBoard("データ保存中", MessageBoxIcon.None, SoundItem.Talk_none, 2000, true);
            }
        }
    }

}
