/*
 * Reads and writes the household-account and notebook data in an Access-style database, using Jet
 * SQL such as # date literals, DISTINCTROW and IIf. It composes a stored diary picture from its
 * layers, edits notebook column definitions and their data rows, and keeps the product-name and
 * shop lookup rows, year events, print margins and CSV templates. It also totals amounts by shop.
 * The main path is Recalc: CreateCutRange builds the _cutRange table of month and year periods,
 * and InsertCalc adds daily rows and period rows to calc for each grouping. Later statements fold
 * those rows together, then the database is closed, compacted and reopened.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Drawing;
using System.Globalization;

namespace mom10
{
    /* calcのmmode内容
     * 1    通常月次集計
     * 2    予算
     * 3    未定義
     * 4    年次集計(年初を年の最初とする)
     * 5    未定義
     * 6    予算の年次集計
     * 7    未定義
     * 8    作成中
     * 16-  口座ごとの集計(8の倍数
     * 16   累積口座日計
     * 26   累積口座月計
     * 48   累積カード集計
     * 58   累積カード月計
     * 80   口座振替分
     * 88   口座振替月計
     */

    public partial class M10data : IDisposable
    {

        /// <summary>
        /// Returns null when DiaryCG has no row for the date. If the row has no cgdata, it returns
        /// a blank 640x480 bitmap. The text in da collects what was found and is written to the
        /// boot log only when no exception occurred.
        /// </summary>
        public Bitmap getDiaryPicture(DateTime d)
        {
            Bitmap p = null;
            DataTable dt = GetTable("SELECT * FROM DiaryCG WHERE [date]=#" + d.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "#");
            // The row count goes into the format string. Digits are not date specifiers, so they
            // appear literally after the date in the log text.
            string da = d.ToString("yyyy/MM/dd " + dt.Rows.Count.ToString());
            try
            {
                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["cgdata"] == DBNull.Value)
                    {
                        p = new Bitmap(640, 480);
                        da = da + " null";
                    }
                    else
                    {
                        // The decoded bitmap is copied into a new Bitmap so that the result no
                        // longer depends on the MemoryStream, which is closed when the using block
                        // ends.
                        using (MemoryStream m = new MemoryStream((byte[])dt.Rows[0]["cgdata"]))
                        {
                            using (Bitmap b = new Bitmap(m)) p = new Bitmap(b);
                            m.Close();
                            da = da + " " + p.Width.ToString() + "x" + p.Height.ToString();
                        }
                    }
                    // Composition happens only when cgmask is not DBNull. Each of the mask and
                    // draw layers is treated as absent when its stored bytes number fewer than 10.
                    if (!(dt.Rows[0]["cgmask"] == DBNull.Value))
                    {
                        Bitmap pmask;
                        Bitmap pdraw;
                        using (MemoryStream m = new MemoryStream((byte[])dt.Rows[0]["cgmask"]))
                        {
                            if (m.Length < 10) pmask = null;
                            else {
                                pmask = new Bitmap(m);
                                da = da + " " + pmask.Width.ToString() + "x" + pmask.Height.ToString();
                            }
                            m.Close();
                        }
                        using (MemoryStream m = new MemoryStream((byte[])dt.Rows[0]["cgdraw"]))
                        {
                            if (m.Length < 10) pdraw = null;
                            else
                            {
                                pdraw = new Bitmap(m);
                                da = da + " " + pdraw.Width.ToString() + "x" + pdraw.Height.ToString();
                            }
                            m.Close();
                        }
                        //work
                        Bitmap w;
                        // The base picture is centred on a 4:3 white canvas. For 640x360, pr=160
                        // and pt=120, so the canvas is 640x480 with wiy=60. For 300x400, pt is
                        // larger, so the canvas is 533x400 with wix=116.
                        float pr = (float)p.Width / 4;
                        float pt = (float)p.Height / 3;
                        int wW = 0;
                        int wH = 0;
                        int wix = 0;
                        int wiy = 0;
                        if (pr >= pt)
                        {
                            wW = p.Width;
                            wH = p.Width * 3 / 4;
                            wix = 0;
                            wiy = (wH - p.Height) / 2;
                        }
                        else
                        {
                            wW = p.Height * 4 / 3;
                            wH = p.Height;
                            wix = (wW - p.Width) / 2;
                            wiy = 0;
                        }
                        w = new Bitmap(wW, wH);
                        Graphics g = Graphics.FromImage(w);
                        g.Clear(Color.White);
                        g.DrawImage(p, wix, wiy);
                        //mask
                        if (pmask != null)
                        {
                            // White in the mask becomes transparent, and the mask is stretched
                            // over the whole canvas, whatever its own size.
                            pmask.MakeTransparent(Color.White);
                            g.DrawImage(pmask, 0, 0, w.Width, w.Height);
                            pmask.Dispose();
                            da = da + " mask drow";
                        }
                        //pic
                        if (pdraw != null)
                        {
                            // The draw layer is painted after the mask with black made
                            // transparent, so its strokes end up on top of both the picture and
                            // the mask.
                            pdraw.MakeTransparent(Color.Black);
                            g.DrawImage(pdraw, 0, 0, w.Width, w.Height);
                            pdraw.Dispose();
                            da = da + " pic drow";
                        }
                        g.Dispose();
                        p.Dispose();
                        // The original picture is disposed, and the composed canvas becomes the
                        // returned bitmap.
                        p = w;
                    }
                }
                M10.WriteBootLog("DialyCG", da);
            }
            catch (Exception)
            {
                // Any failure while decoding or composing returns the built-in placeholder image
                // and shows a warning instead of throwing.
                p = mom10.Properties.Resources.no_image_unknown;
                MsgBoard("画像の読み込みに失敗しました。", MessageBoxIcon.Warning);
            }
            dt.Dispose();
            return p;
        }

        #region メモ帳
        public DataTable GetNoteList()
        {
            // Rows with fldno 0 are the per-notebook header rows, ordered by name.
            string dbcmd = "select * from notebook where fldno = 0 order by fldname";
            DataTable dt1 = GetTable(dbcmd);
            if (dt1.Rows.Count == 0)
            {
                // When no header row exists, make_memo4 is called and the query runs once more, so
                // the caller gets whatever rows that call created.
                make_memo4();
                dt1 = GetTable(dbcmd);
            }
            return dt1;
        }
        public int GetNotebookNo(string notename)
        {
            DataTable dt2 = GetTable("SELECT * FROM notebook WHERE fldno=0 AND fldname=" + SafeSQLStr(notename));
            int noteno = 0;
            // Returns 0 when no header row has that name. When several rows share the name, the
            // first one returned is used.
            if (dt2.Rows.Count > 0) noteno = Convert.ToInt32(dt2.Rows[0]["noteno"]);
            return noteno;
        }
        public DataTable GetNotebook(int noteno, int fldno)
        {
            DataTable dt1 = GetTable("select * from notebook where noteno=" + noteno.ToString() + " AND fldno=" + fldno.ToString() + " order by fldname");
            if (dt1.Rows.Count != 0)
            {
                // A negative ColWidth on the first row is replaced by 200 only in the returned
                // table. The database is not changed unless the caller writes the table back.
                if (Convert.ToInt32(dt1.Rows[0]["ColWidth"]) < 0)
                    dt1.Rows[0]["ColWidth"] = 200;
            }

            return dt1;
        }
        public DataTable GetNotebookCols(int noteno)
        {
            // The range 0 to 20 brings back the header row together with the column definitions,
            // in column order.
            DataTable dt1 = GetTable("select * from notebook where noteno=" + noteno.ToString() + " AND fldno>=0 AND fldno<=20 ORDER BY fldno");
            return dt1;
        }
        public DataTable GetNotebookColList(int noteno, int fldno)
        {
            // List entries for a column are stored under the negated field number, so fldno 3
            // reads rows with fldno -3.
            DataTable dt1 = GetTable("select * from notebook where noteno=" + noteno.ToString() + " AND fldno=" + (-fldno).ToString() + " order by fldname");
            if (dt1.Rows.Count != 0)
            {
                if (Convert.ToInt32(dt1.Rows[0]["ColWidth"]) < 0)
                    dt1.Rows[0]["ColWidth"] = 200;
            }

            return dt1;
        }
        /// <summary>
        /// 列リストの入力済みデータ一覧を返します。
        /// </summary>
        /// <param name="noteno">対象ノートの番号</param>
        /// <param name="fldno">対象フィールドの番号</param>
        /// <returns></returns>
        public DataTable GetNotebookColDataList(int noteno, int fldno)
        {
            // Gives the distinct non-null values already entered in ColN for one note, aliased as
            // lstr.
            DataTable dt = GetTable("SELECT DISTINCTROW notedata.Note, notedata.Col" + fldno.ToString() + " as lstr From notedata   WHERE notedata.Col" + fldno.ToString() + " is not null GROUP BY notedata.Note, notedata.Col" + fldno.ToString() + " HAVING notedata.Note=" + noteno.ToString());
            return dt;
        }
        public void DeleteNotebook(int noteno)
        {
            // Removes every definition row of the notebook first, then all of its data rows.
            this.DBExec("DELETE DISTINCTROW notebook.noteno From notebook WHERE notebook.noteno=" + noteno.ToString());
            this.DBExec("DELETE DISTINCTROW notedata.Note From notedata WHERE notedata.Note=" + noteno.ToString());
        }
        public void DeleteNotebook(int noteno, int fldno)
        {
            // Deletes a single definition row. Unlike DeleteNoteCol, it neither shifts the data
            // columns nor renumbers the other fields.
            this.DBExec("DELETE * FROM notebook WHERE noteno=" + noteno.ToString() + " AND fldno=" + fldno.ToString());
        }
        public DataTable GetNoteDataTab(int noteno, int tabdisp, string findsql)
        {
            // findsql is a raw SQL condition that gets ANDed onto the WHERE clause. An empty
            // string means no extra filter.
            if (findsql != "") findsql = " AND " + findsql;
            // Returns one row per distinct value of the chosen column for the note, sorted by that
            // value.
            string sql = "SELECT col" + tabdisp.ToString() + " as colt, max(col" + tabdisp.ToString() + ") as colmax, min(col" + tabdisp.ToString() + ") as colmin from notedata  WHERE note = " + noteno.ToString() + findsql + " group by col" + tabdisp.ToString() + " order by col" + tabdisp.ToString();
            return GetTable(sql);
        }

        public DataTable GetNoteData(int noteno, int tabdisp, string findsql)
        {
            if (findsql != "") findsql = " AND " + findsql;
            string ordersql = "";
            string wirdsql = "";
            // When tabdisp is 0 or less, no sort is applied and no colt column is added. When it
            // is positive, the rows are ordered by that column and it is duplicated as colt.
            if (tabdisp > 0)
            {
                ordersql = "  order by col" + tabdisp.ToString();
                wirdsql += ", col" + tabdisp.ToString() + ", col" + tabdisp.ToString() + " as colt";
            }
            string sql = "SELECT *" + wirdsql + " FROM notedata  WHERE note = " + noteno.ToString() + findsql + ordersql;
            return GetTable(sql);
        }

        public void GetNoteDataMax(int noteno, int tabdisp, string findsql, out int cmin, out int cmax)
        {
            if (findsql != "") findsql = " AND " + findsql;
            string sql = "select max(col" + tabdisp.ToString() + ") as colmax, min(col" + tabdisp.ToString() + ") as colmin from notedata where note=" + noteno.ToString() + findsql;
            DataTable dt = GetTable(sql);
            // Both outputs stay 0 when there is no row or the aggregates are null, which happens
            // when no data row matches.
            cmin = 0;
            cmax = 0;
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["colmin"] != DBNull.Value) cmin = Convert.ToInt32(dt.Rows[0]["colmin"]);
                if (dt.Rows[0]["colmax"] != DBNull.Value) cmax = Convert.ToInt32(dt.Rows[0]["colmax"]);
            }

        }

        public int WriteNote(DataTable dt)
        {
            // Returns the value from UpdateDataTable unchanged.
            int i = this.UpdateDataTable(dt, "notebook");
            return i;
        }

        public int WriteNoteData(DataTable dt)
        {
            int i = this.UpdateDataTable(dt, "notedata");
            return i;
        }

        public void DeleteNoteData(int id)
        {
            this.DBExec("DELETE * FROM notedata WHERE id=" + id.ToString());
        }

        public void InsertNoteCol(int nno, int c)
        {
            //データファイル
            int i;
            // Data columns are shifted right from the highest down, so each value is copied before
            // it is overwritten. With c=2, the copies run Col19→Col20 down to Col3→Col4. The
            // previous content of Col20 is replaced.
            for (i = 19; i >= c + 1; i--)
            {
                //ic->ic+1
                this.DBExec("UPDATE DISTINCTROW notedata SET notedata.Col" + (i + 1).ToString() + " = [col" + i.ToString() + "] WHERE notedata.Note=" + nno.ToString());
            }
            // After the loop, i equals c, so this clears Col(c+1), the new empty column.
            this.DBExec("UPDATE DISTINCTROW notedata SET notedata.Col" + (i + 1).ToString() + " = '' WHERE notedata.Note=" + nno.ToString());
            // Definitions above c move up by one. Rows at fldno 90 or more are left untouched.
            this.DBExec("UPDATE DISTINCTROW notebook SET notebook.fldno = [fldno]+1 WHERE (notebook.noteno=" + nno.ToString() + ") AND (notebook.fldno<90) AND (notebook.fldno>" + c.ToString() + ");");
            DataTable dtn = this.GetTable("SELECT * FROM notebook WHERE noteno=" + nno.ToString() + " AND fldno>0 AND fldno <98");
            // The new column definition takes fldno c+1, width 150 and a default name numbered
            // from the count of definitions with fldno between 1 and 97.
            this.DBExec("INSERT INTO notebook (noteno,fldno,fldtype,fldname,dsprow,colwidth) VALUES (" + nno.ToString() + "," + (c + 1).ToString() + ",0,'列" + (dtn.Rows.Count + 1).ToString() + "',0,150)");

            dtn.Dispose();
        }

        public void DeleteNoteCol(int nno, int c)
        {
            //データファイル
            for (int i = c + 1; i <= 19; i++)
            {
                // The shift runs upward, so Col(c+1) receives Col(c+2) and so on until Col19
                // receives Col20. Col20 keeps its old value.
                this.DBExec("UPDATE DISTINCTROW notedata SET notedata.Col" + (i).ToString() + " = [col" + (i + 1).ToString() + "] WHERE notedata.Note=" + nno.ToString());
            }
            // Removes the definition at c+1, then renumbers the ones above it below 90. With c=2,
            // fldno 3 is deleted and fldno 4 to 89 become 3 to 88.
            this.DBExec("DELETE DISTINCTROW notebook.noteno, notebook.fldno From notebook WHERE (notebook.noteno=" + nno.ToString() + ") AND (notebook.fldno=" + (c + 1).ToString() + ")");
            this.DBExec("UPDATE DISTINCTROW notebook SET notebook.fldno = [fldno]-1 WHERE (notebook.noteno=" + nno.ToString() + ") AND (notebook.fldno<90) AND (notebook.fldno>" + (c + 1).ToString() + ");");
        }

        //memo4.ini機能
        public string GetNoteIni(string key)
        {
            // Reads the Memo section of m9memo.ini under SysPath and returns an empty string when
            // the key is missing.
            IniFile ini = new IniFile(this.SysPath + "\\m9memo.ini");
            string defnum = ini["Memo", key, ""];
            return defnum;
        }

        public string sp_encodesafecsv(string str)
        {
            // Replaces commas with a marker so that the value survives CSV splitting. A value that
            // already contains the marker would decode back to a comma.
            return str.Replace(",", "$・$");
        }

        public string sp_decodesafecsv(string str)
        {
            return str.Replace("$・$", ",");
        }
        #endregion

        #region イベント

        public DataTable GetYearEvent(DateTime mon)
        {
            // Matches only events on exactly that date.
            DataTable dt = this.GetTable("SELECT * FROM yearevent WHERE [date]=#" + mon.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "#");
            return dt;
        }

        public void WriteYearEvent(DataTable dt)
        {
            this.UpdateDataTable(dt, "yearevent");
        }

        #endregion

        #region 家計簿テーブル

        public void UpdateHinmei(itemKakei ik, string kana)
        {
            // The existing row is matched on memo alone. The update adds one to cnt and overwrites
            // the other fields, while a new row starts with cnt 1. Tax always comes from Rtax
            // rather than from the item.
            string wd = "[memo]=" + SafeSQLStr(ik.memo);
            string qd = "komoku=" + ik.komoku.ToString() + ", utiwake=" + SafeSQLStr(ik.utiwake) + ", [money]=" + ik.money.ToString() + ", tax=" + Rtax.ToString() + ", price=" + ik.price.ToString() + ", quantity=" + ik.quantity.ToString() + ", cnt=cnt+1, mday=" + DateTime.Today.ToOADate().ToString() + ", kana=" + SafeSQLStr(kana);
            string ud = "INSERT INTO hinmei (komoku,utiwake,[memo],[money],tax,mday,cnt,price,quantity,kana)  VALUES (" + ik.komoku.ToString() + "," + SafeSQLStr(ik.utiwake) + "," + SafeSQLStr(ik.memo) + "," + ik.money.ToString() + "," + Rtax.ToString() + "," + DateTime.Today.ToOADate().ToString() + ",1," + ik.price.ToString() + "," + ik.quantity.ToString() + "," + SafeSQLStr(kana) + ")";
            this.setData1Record("hinmei", wd, ud, qd, "komoku");
            // When the saved item has the same komoku and utiwake as the stored name-list key,
            // that key is set to 0 so it no longer matches.
            if (ik.komoku == this._HinmeiNameListKomoku && ik.utiwake == this._HinmeiNameListUtiwake) this._HinmeiNameListKomoku = 0;

        }

        #endregion

        #region 印刷レイアウト

        public void GetPrintMargin(string printname, out float left, out float top, out float right, out float bottom)
        {
            // Each margin is read from the PrintForm section under printname plus a side suffix,
            // with 10 as the default.
            left = Convert.ToSingle(getIniNum("PrintForm", printname + "_Left", 10));
            top = Convert.ToSingle(getIniNum("PrintForm", printname + "_Top", 10));
            right = Convert.ToSingle(getIniNum("PrintForm", printname + "_Right", 10));
            bottom = Convert.ToSingle(getIniNum("PrintForm", printname + "_Bottom", 10));
        }

        public void WritePrintMargin(string printname, float left, float top, float right, float bottom)
        {
            writeIniNum("PrintForm", printname + "_Left", Convert.ToDecimal(left));
            writeIniNum("PrintForm", printname + "_Top", Convert.ToDecimal(top));
            writeIniNum("PrintForm", printname + "_Right", Convert.ToDecimal(right));
            writeIniNum("PrintForm", printname + "_Bottom", Convert.ToDecimal(bottom));
        }
        #endregion

        #region 集計

        public DataTable GetShopCalc(DateTime sd, DateTime ed, bool monmode)
        {
            // _cutRange is rebuilt first, because the query groups by its period rows.
            this.CreateCutRange();
            string da;
            // Only rows with ctype 1 are totalled. monmode picks the month periods (mmode 1) or
            // the year periods (mmode 4). A row falls into a period by its iday, and only periods
            // whose cut lies in [sd, ed) are kept.
            if (monmode)
                da = "SELECT [_cutRange].[cut], kakei.shop, Sum(kakei.money) AS total, Count(1) AS cnt FROM _cutRange, kakei INNER JOIN komokuTBL on kakei.komoku=komokuTBL.komoku  Where ctype=1 AND mmode=1 AND (((kakei.iday) >= [st] And (kakei.iday) <= [ed]) And (([_cutRange].[Cut]) >= " + sd.ToOADate().ToString() + " And ([_cutRange].[Cut]) < " + ed.ToOADate().ToString() + ")) GROUP BY [cut],shop ORDER BY shop";
            else
                da = "SELECT [_cutRange].[cut], kakei.shop, Sum(kakei.money) AS total, Count(1) AS cnt FROM _cutRange, kakei INNER JOIN komokuTBL on kakei.komoku=komokuTBL.komoku  Where ctype=1 AND mmode=4 AND (((kakei.iday) >= [st] And (kakei.iday) <= [ed]) And (([_cutRange].[Cut]) >= " + sd.ToOADate().ToString() + " And ([_cutRange].[Cut]) < " + ed.ToOADate().ToString() + ")) GROUP BY [cut],shop ORDER BY shop";
            DataTable dt = GetTable(da);
            ConvertDateColumn(dt);
            // The second call is given the cut column and the name cutdate.
            ConvertDateColumn(dt, "cut", "cutdate");
            return dt;
        }

        public string MakeShopCalcFind(DateTime sd, DateTime ed, string shop)
        {
            // Matches rows for the shop whose iday or cday lies in [sd, ed).
            string s = "(((iday>=" + sd.ToOADate().ToString() + ") And (iday<" + ed.ToOADate().ToString() + ")) or ((cday>=" + sd.ToOADate().ToString() + ") And (cday<" + ed.ToOADate().ToString() + "))) AND ((shop=" + SafeSQLStr(shop) + "))";
            return s;
        }
        #endregion

        #region 店名TBL

        public void UpdateShop(string shop, string kana)
        {
            string wd = "shop=" + SafeSQLStr(shop);
            // A known shop gets its count raised and its iday set to today. A new one is inserted
            // with cnt 1, the current Rtax and LabelID -1.
            string qd = "shop=" + SafeSQLStr(shop) + ", iday=" + DateTime.Today.ToOADate().ToString() + ", cnt=cnt+1, kana=" + SafeSQLStr(kana);
            string ud = "INSERT INTO shop (shop,iday,cnt,tax,kana,LabelID)  VALUES (" + SafeSQLStr(shop) + "," + DateTime.Today.ToOADate().ToString() + ", 1," + Rtax.ToString() + "," + SafeSQLStr(kana) + ",-1)";
            this.setData1Record("shop", wd, ud, qd, "id");
        }
        #endregion

        #region CSV取込テンプレート

        public DataTable GetCSVTemplate()
        {
            // The [_] matches a literal underscore, because a bare _ in LIKE is a single-character
            // wildcard.
            DataTable dt = GetTable("SELECT * FROM setup WHERE item LIKE 'CSVTemp[_]%' ORDER BY item");
            return dt;
        }

        #endregion

        #region 再計算

        public bool CheckRecalcable()
        {
            bool recalc = true;
            // Clears every calc row except budgets, and also removes the budget rows held under
            // the two income and expense total ids. This delete runs whatever is returned.
            this.DBExec("DELETE FROM calc Where ( mmode<>2 ) OR ( komoku=" + this.inoutkomokuid[0].ToString() + " OR komoku=" + this.inoutkomokuid[1].ToString() + " );");
            this.EditChange = EditChangeFlag.all;
            // Only when RecalcChange is false does an empty kakei with no budget rows make the
            // result false. Otherwise the result is true.
            if (RecalcChange == false)//強制再計算画面からの場合
            {
                DataTable dt = GetTable("SELECT TOP 1 * FROM kakei");
                if (dt.Rows.Count == 0)
                {
                    DataTable dtc = GetTable("SELECT TOP 1 * FROM calc WHERE mmode = 2");
                    if (dtc.Rows.Count == 0)
                        recalc = false;
                    dtc.Dispose();
                }
                dt.Dispose();
            }
            return recalc;
        }

        //再計算時にフォームに進度表示
        private void SetFormText(Form frm, int val, string txt)
        {
            // Without a form, progress goes to the message board. With a form, the lblMsg and
            // prgStat controls are updated, and any failure, such as a missing control, is ignored
            // so the recalculation continues.
            if (frm == null)
            {
                MsgBoard("再計算中... " + val.ToString(), MessageBoxIcon.Information);
            }
            else
            {
                try
                {
                    frm.Controls["lblMsg"].Text = txt;
                    frm.Controls["lblMsg"].Update();
                    ProgressBar w = (ProgressBar)frm.Controls["prgStat"];
                    w.Value = val;
                    w.Update();
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// 累積、年計の再計算
        /// </summary>
        /// <param name="frm">再計算状態表示のフォーム</param>
        public void Recalc(Form frm)
        {
            readDBpropaty();
            this.SetFormText(frm, 5, "集計準備");
            // CreateCutRange returns true only when neither kakei nor the budgets have dates. In
            // that case every rebuild step is skipped and only optimization follows.
            if (this.CreateCutRange() == false)
            {
                this.repair_utiwake_cleanup();
                this.repair_make_dsprow();
                this.repair_beforerecalc();
                // Entries before Startdate and budgets before its cut month are dropped before
                // calc is cleared and rebuilt.
                this.DBExec("DELETE * FROM kakei WHERE cday<" + this.Startdate.ToOADate().ToString());
                this.DBExec("DELETE * FROM calc WHERE mmode=2 AND cday<" + getCutmon(Startdate).ToOADate().ToString());
                CheckRecalcable();

                this.SetFormText(frm, 10, "費目別日計,月計,年計");
                // Each InsertCalc call adds daily rows (mmode 0) plus one row per _cutRange
                // period. At this point _cutRange holds both month rows (mmode 1) and year rows
                // (mmode 4).
                this.InsertCalc("kakei.iday", "komokuTBL.dsprow", "0", "kakei.[money]", "komokuTBL ON kakei.komoku = komokuTBL.komoku", "1=1");
                //内訳再計算
                this.SetFormText(frm, 20, "内訳別日計,月計,年計");
                this.InsertCalc("kakei.iday", "komokuTBL.dsprow", "0", "kakei.[money]", "komokuTBL ON (kakei.utiwake = komokuTBL.komokuname) AND (kakei.komoku = komokuTBL.komoku2)", "(kakei.utiwake <> '')");

                this.SetFormText(frm, 30, "収支別日計,月計,年計,予算");
                string strsql;
                string kukan;
                // For i = 0 and 1 (ctype 0 and 1), entries are totalled under the dsprow
                // inoutkomoku[i]. Budgets (mmode 2) of top-level items, those with komoku2 = 0,
                // are also summed into the total id inoutkomokuid[i].
                for (int i = 0; i < 2; i++)
                {
                    this.InsertCalc("kakei.iday", this.inoutkomoku[i].ToString(), "0", "kakei.money", "komokuTBL ON kakei.komoku = komokuTBL.komoku", "(komokuTBL.ctype = " + i.ToString() + ")");
                    strsql = "INSERT INTO calc ( dsprow, cday, [Money], mmode, komoku ) SELECT ALL " + this.inoutkomoku[i].ToString() + " AS dsprow, calc.cday, Sum(calc.Money) AS SumMoney, calc.mmode, " + this.inoutkomokuid[i].ToString() + " as komoku FROM komokuTBL INNER JOIN calc ON komokuTBL.komoku = calc.komoku Where ((komokuTBL.ctype = " + i.ToString() + ") AND (komokuTBL.komoku2 = 0)) GROUP BY " + this.inoutkomoku[i].ToString() + ", calc.cday, calc.mmode, " + this.inoutkomokuid[i].ToString() + " HAVING ((calc.mmode=2));";
                    this.DBExec(strsql);
                }
                this.SetFormText(frm, 40, "予算年計");
                // The year periods are moved to start at YearTop before the yearly budget totals,
                // which are written with mmode 6.
                this.ModifyCutRange();
                strsql = "INSERT INTO calc ( dsprow, cday, [Money], mmode, komoku ) SELECT ALL calc.dsprow, [_cutRange].cut, Sum(calc.Money) AS Moneyの合計, 6 AS 式1, calc.komoku FROM calc, _cutRange Where ((calc.cday >= [st] And calc.cday <= [ed]) And (calc.mmode = 2) And ([_cutRange].mmode = 4)) GROUP BY calc.dsprow, [_cutRange].cut, 6, calc.komoku;";
                this.DBExec(strsql);
                //修正
                this.SetFormText(frm, 50, "累積現金日計,月計");
                // After the year rows are removed, later InsertCalc calls produce only daily rows
                // and month rows with the mode plus 1.
                this.DBExec("DELETE DISTINCTROW [_cutRange].mmode, [_cutRange].* FROM _cutRange WHERE (([_cutRange].mmode=4));");
                // kukan is the bank id of the bankTBL row whose bank2 is negative. It is compared
                // against kakei.bank as the cash account.
                kukan = this.DBExec("SELECT bank FROM bankTBL WHERE bank2<0", 1).ToString();//現
                // Amounts with ctype 1 or 3 are subtracted. Rows with ctype below 5 are dated by
                // cday, while ctype 5 rows are dated by iday.
                this.InsertCalc("kakei.cday", "0", "0", "[money]*IIf([ctype]=1 or [ctype]=3,-1,1)", "komokuTBL ON kakei.komoku = komokuTBL.komoku", "ctype<5 AND ((kakei.bank = " + kukan + ") Or ((kakei.bank <> " + kukan + ") And (komokuTBL.ctype = 2 Or komokuTBL.ctype = 3)))");
                this.InsertCalc("kakei.iday", "0", "0", "[money]*IIf([ctype]=1 or [ctype]=3,-1,1)", "komokuTBL ON kakei.komoku = komokuTBL.komoku", "ctype=5 AND ((kakei.bank = " + kukan + ") Or ((kakei.bank <> " + kukan + ") And (komokuTBL.ctype = 2 Or komokuTBL.ctype = 3)))");

                //振込先(預 預以外)
                this.SetFormText(frm, 60, "累積口座日計,月計");
                // dsprow -1 marks rows that are merged later. mmode is bank*8, so bank 2 gives 16
                // for daily rows and 17 for month rows.
                this.InsertCalc("kakei.cday", "-1", "[bank]*8", "[money]*IIf([ctype]=1 Or [ctype]=2,-1,1)", "komokuTBL ON kakei.komoku = komokuTBL.komoku", "ctype<5 AND (kakei.bank <> " + kukan + ")");
                //クレジットカード
                this.SetFormText(frm, 70, "累積カード日計,月計");
                strsql = "INSERT INTO calc ( cday, [Money], dsprow, mmode ) SELECT ALL kakei.cday AS cday, Sum([money]*IIf([ctype]=1,-1,1)) AS Summoney, -1 AS dsprow, [kakei].[bank2]*8 AS mmode FROM (kakei INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) Where ctype<5 AND ((kakei.bank <> " + kukan + ") And (komokuTBL.ctype = 0 Or komokuTBL.ctype = 1) And (kakei.bank2 > 0)) GROUP BY kakei.cday, -1, [kakei].[bank2]*8;";
                this.DBExec(strsql);
                // The card month rows are also grouped by cday, which leaves several rows per
                // period. They are merged by the consolidation further down.
                strsql = "INSERT INTO calc ( cday, [Money], dsprow, mmode ) SELECT ALL [_cutRange].cut AS cday, Sum([money]*IIf([ctype]=1,-1,1)) AS Summoney, -1 AS dsprow, [kakei].[bank2]*8+[_cutRange].mmode AS mmode FROM _cutRange, (kakei INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) Where ctype<5 AND ((kakei.bank <> " + kukan + ") And (komokuTBL.ctype = 0 Or komokuTBL.ctype = 1) And (kakei.bank2 > 0) AND (kakei.cday >= [st] And kakei.cday <= [ed])) GROUP BY [_cutRange].cut, kakei.cday, [kakei].[bank2]*8+[_cutRange].mmode;";
                this.DBExec(strsql);
                //振替元
                this.SetFormText(frm, 80, "口座振替元日計,月計");
                // The source account number is parsed from the utiwake text with Val.
                this.InsertCalc("kakei.cday", "-1", "Val([utiwake])*8", "-[money]", "komokuTBL ON kakei.komoku = komokuTBL.komoku", "(kakei.bank <> " + kukan + ") And (komokuTBL.ctype = 4)");
                //チャージ
                this.SetFormText(frm, 85, "チャージ日計,月計");
                // A ctype 5 entry adds money to [bank] on its iday and subtracts it from [bank3]
                // on its cday.
                this.InsertCalc("kakei.iday", "-1", "[bank]*8", "[money]", "komokuTBL ON kakei.komoku = komokuTBL.komoku", "ctype=5");
                this.InsertCalc("kakei.cday", "-1", "[bank3]*8", "-[money]", "komokuTBL ON kakei.komoku = komokuTBL.komoku", "ctype=5");
                this.SetFormText(frm, 90, "累積再集計");
                // All dsprow -1 rows are summed per date and mode into dsprow 0 rows, and then the
                // -1 rows are deleted.
                this.DBExec("INSERT INTO calc ( cday, mmode, [Money], dsprow ) SELECT  calc.cday, calc.mmode, Sum(calc.Money) AS [Money], 0 AS 式1 From calc Where (((calc.dsprow) = -1)) GROUP BY calc.cday, calc.mmode;");
                this.DBExec("DELETE DISTINCTROW calc.dsprow, calc.* From calc WHERE ((calc.dsprow=-1));");
                // Duplicate rows are merged by inserting group sums with dsprow offset by 10000,
                // deleting the originals and shifting back. This relies on every dsprow being
                // below 10000.
                this.DBExec("INSERT INTO calc ( cday, [Money], dsprow, mmode, komoku ) SELECT calc.cday, Sum(calc.Money) AS [Money1], [dsprow]+10000 AS dsprow1, calc.mmode, calc.komoku From calc GROUP BY [dsprow]+10000, calc.cday, calc.mmode, calc.komoku");
                this.DBExec("DELETE * FROM calc WHERE dsprow < 10000");
                this.DBExec("UPDATE calc SET dsprow=[dsprow]-10000  WHERE dsprow>=10000");
                //前月から無くなった、クレジットの限度をリセットする
                this.DBExec("DELETE * FROM calc WHERE (mmode mod 8) = 0 AND cday<" + this.Startdate.ToOADate().ToString());
            }
            this.SetFormText(frm, 95, "データファイルの最適化");
            this.repair_easy2();
            // The database is closed for compaction, then reopened from _DataName.
            CloseDB();
            CompactDatabase("", false);
            OpenDB(_DataName);
            this.SetFormText(frm, 100, "完了");
            RecalcChange = false;
        }

        #endregion

        /// <summary>
        /// 予算の「費目」カラムから「項目名」を取り直す(calcとkakeiの修正)
        /// </summary>
        public void SaveCalcBudgetsKomoku()
        {
            // For budget rows (mmode 2 or 6), komoku is reset from the item that has the same
            // dsprow.
            this.DBExec("UPDATE calc INNER JOIN komokuTBL ON calc.dsprow = komokuTBL.dsprow SET calc.komoku = [komokuTBL].[komoku] WHERE mmode=2 OR mmode=6;");
        }

        /// <summary>
        /// 予算のkomoku→dsprowの修正、行削除
        /// </summary>
        public void SetCalcBudgetsDsprow()
        {
            // Aligns dsprow with the item first, then deletes budget rows whose komoku has no
            // item.
            this.DBExec("UPDATE calc INNER JOIN komokuTBL ON calc.komoku = komokuTBL.komoku SET calc.dsprow = [komokuTBL].[dsprow] WHERE mmode=2 OR mmode=6;");
            this.DBExec("DELETE calc.* FROM calc LEFT JOIN komokuTBL ON calc.komoku = komokuTBL.komoku  WHERE (mmode=2 OR mmode=6) AND komokuTBL.komoku is null;");
        }

        private bool CreateCutRange()
        {
            // The table is dropped and recreated on every call, so its period rows always come
            // from the current data.
            this.DropTable("_cutRange");
            this.DBExec("CREATE TABLE _cutRange ( [id] AUTOINCREMENT PRIMARY KEY, [st] Long, [ed] Long, [cut] Long, [mmode] Integer);");

            DataTable dt = GetTable("SELECT DISTINCTROW Max(kakei.iday) AS Maxiday, Max(kakei.cday) AS Maxcday FROM kakei;");
            if (dt.Rows[0]["Maxcday"] == DBNull.Value)
            {
                // When kakei has no dates, the latest budget date fills both maxima. If there is
                // none either, true is returned with the table left empty.
                dt = GetTable("SELECT DISTINCTROW Max(calc.cday) AS Maxiday, Max(calc.cday) AS Maxcday FROM calc WHERE calc.mmode = 2;");
                if (dt.Rows[0]["Maxcday"] == DBNull.Value)
                {
                    dt.Dispose();
                    return true;
                }
            }

            // mday becomes the later of the two maxima, at least one year after today, and no
            // earlier than the latest budget date.
            int mday = (int)dt.Rows[0]["Maxcday"];
            if (mday < (int)dt.Rows[0]["Maxiday"]) mday = (int)dt.Rows[0]["Maxiday"];
            double dw = mday;
            if (dw < DateTime.Today.AddYears(1).ToOADate())
            {
                mday = (int)DateTime.Today.AddYears(1).ToOADate();
            }

            dt.Dispose();
            dt = GetTable("SELECT DISTINCTROW Max(cday) AS Maxiday FROM calc WHERE mmode=2;");
            if (dt.Rows[0]["Maxiday"] != DBNull.Value)
                if (mday < (int)dt.Rows[0]["Maxiday"]) mday = (int)dt.Rows[0]["Maxiday"];

            // Adds one month row for each cutdayTBL entry up to mday, with st and ed both set to
            // cutday for now.
            this.DBExec("INSERT INTO _cutRange ( st, ed, cut, mmode ) SELECT DISTINCTROW cutdayTBL.cutday AS st, cutdayTBL.cutday AS ed, cutdayTBL.cutmon AS cut, 1 AS mmode From cutdayTBL Where ((cutdayTBL.cutday <= " + mday.ToString() + ")) ORDER BY cutdayTBL.cutday;");

            //年度境を取りなおし
            dt = GetTable("SELECT * FROM _CutRange ORDER BY st");
            // The walk goes from the newest row back. Each row's ed is set to the day before the
            // next row's st, and the newest row gets 99999. Whenever a row's cut month equals
            // YearTop, or the oldest row is reached, a year row (mmode 4) is added from that row's
            // st to y, the end of the following year.
            int d = 99999;
            int y = 99999;
            int i = dt.Rows.Count - 1;
            while (i >= 0)
            {
                dt.Rows[i]["ed"] = d;
                d = (int)dt.Rows[i]["st"] - 1;
                int cd = (int)dt.Rows[i]["Cut"];
                i--;

                if (DateTime.FromOADate(cd).Month == YearTop || (i < 0))
                {
                    if (i < 0)
                    {
                        // If the oldest row's month comes before YearTop, its year is taken from
                        // 365 days earlier. The year row's cut is always January 1 of the chosen
                        // year.
                        if (DateTime.FromOADate(cd).Month < YearTop)
                            cd = cd - 365;
                    }
                    DataRow drNew = dt.NewRow();
                    drNew["st"] = d + 1;
                    drNew["ed"] = y;
                    drNew["Cut"] = new DateTime(DateTime.FromOADate(cd).Year, 1, 1).ToOADate();
                    drNew["mmode"] = 4;
                    dt.Rows.Add(drNew);
                    y = d;
                }
            }
            UpdateDataTable(dt, "_CutRange");
            // Returns false whenever periods were built.
            return false;
        }

        private void InsertCalc(string prm_cday, string prm_dsprow, string prm_mmode, string prm_sum, string Joins, string Wheres)
        {
            //日計
            string sqlc = "INSERT INTO calc ( cday, [Money], dsprow, mmode ) SELECT ALL " + prm_cday + " AS cday, Sum(" + prm_sum + ") AS [Summoney], " + prm_dsprow + " AS dsprow, " + prm_mmode + " AS mmode FROM kakei INNER JOIN " + Joins + " " + (Wheres == "" ? "" : "Where (" + Wheres + ") ") + "GROUP BY " + prm_cday + ", " + prm_dsprow + ", " + prm_mmode + ";";
            // Builds the daily rows. The WHERE clause is left out when Wheres is empty.
            this.DBExec(sqlc);

            //月計&年計
            sqlc = "INSERT INTO calc ( cday, [Money], dsprow, mmode ) SELECT ALL [_cutRange].cut AS cday, Sum(" + prm_sum + ") AS [Summoney], " + prm_dsprow + " AS dsprow, " + prm_mmode + "+[_cutRange].mmode AS mmode FROM _cutRange, kakei INNER JOIN " + Joins + " Where ((" + Wheres + ") AND (" + prm_cday + " >= [st] And " + prm_cday + " <= [ed])) GROUP BY [_cutRange].cut, " + prm_dsprow + ", " + prm_mmode + "+[_cutRange].mmode;";
            this.DBExec(sqlc);

        }

        private void ModifyCutRange()
        {
            DataTable dt = GetTable("SELECT [_cutRange].* From _cutRange Where (mmode=4);");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Each year row is reset to run from YearTop of its cut year to the day before
                // YearTop of the next year. For cut 2024-01-01 and YearTop 4, that is 2024-04-01
                // to 2025-03-31.
                dt.Rows[i]["st"] = new DateTime(DateTime.FromOADate((int)dt.Rows[i]["Cut"]).Year, YearTop, 1).ToOADate();
                dt.Rows[i]["ed"] = new DateTime(DateTime.FromOADate((int)dt.Rows[i]["Cut"]).Year + 1, YearTop, 1).ToOADate() - 1;
            }
            this.UpdateDataTable(dt, "_cutRange");
        }
    }
}
