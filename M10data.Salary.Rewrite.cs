/*
 * Stores and reads salary sheets (table salary), usage sheets (monused), purchase-mail rows
 * (buymail), diary entries and pictures, and custom event icons, with every call going straight to
 * the database through GetTable, DBExec, UpdateDataTable, setData1Record and writeImage1Record.
 * Days are stored as OLE Automation day numbers from ToOADate. Salary rows with iday 0 describe a
 * sheet's layout, and rows with a day number hold that day's values. ctype decides whether a row
 * carries an amount (below 2), a memo, or a column title (4). Usage rows at cday 0 are a sheet's
 * header and item definitions, while rows with a day hold readings. Icon numbers of 1000 and up
 * map to orgicon rows at 800 and up, and numbered setup entries hold which icons sit in which
 * slot.
 */
namespace mom10 {
	using M10;
	using System;
	using System.Data;
	using System.Drawing;
    using System.Data.OleDb;
	using System.Windows.Forms;
	using System.IO;

    //===================================================================
    // 日記
    //===================================================================
    public partial class M10data : IDisposable
	{
        //===================================================================
        // 給与シートの行を書き込む
        //===================================================================
        public void WriteSalarySheet(string title, int ctype, int row, string memo)
        {
            // Looks for the sheet's row for display row `row` among ctype 0–2 with no iday filter,
            // so a dated row can match as well; only the first match is used.
            DataTable dt = GetTable("SELECT * FROM salary WHERE title=" + SafeSQLStr(title) + " AND ctype<=2 AND dsp=" + row.ToString());
            DataRow dr;
            // When no row exists, a new one is created with iday 0. iday 0 marks it as layout
            // rather than a day's value, and layout rows are what GetSalarySheet reads.
            if (dt.Rows.Count == 0) {
                dr = dt.NewRow();
                dr["iday"] = 0;
                dr["title"] = title;
                dr["money"] = 0;
                dr["ctype"] = ctype;
                dr["dsp"] = row;
                dr["memo"] = memo;
                dr["kakei"] = 0;
                dt.Rows.Add(dr);
            } else {
                // An existing row only gets its memo replaced; its ctype stays as stored even when
                // the ctype argument differs.
                dr = dt.Rows[0];
                dr["memo"] = memo;
            }
            UpdateDataTable(dt, "salary", "");
        }

        //===================================================================
        // 給与シートを読み込む
        //===================================================================
        public DataTable GetSalarySheet(string title)
        {
            // Layout rows of the sheet are those with iday 0 and ctype below 8. The ctype filter
            // leaves out the rows of ctype 8 and up that DeleteSalaryData4kakei works on, and dsp
            // orders the rows as displayed.
            DataTable dt = GetTable("SELECT * From salary Where (ctype < 8) and (iday=0) and (title=" + SafeSQLStr(title) + ") Order By dsp");
            return dt;
        }
        public DataTable GetSalarySheet(string title, string itemname)
        {
            // Narrows to the ctype 0–2 layout rows whose memo equals itemname, i.e. the label
            // written by WriteSalarySheet; more than one row comes back if labels repeat.
            DataTable dt = GetTable("SELECT * From salary Where (ctype < 3) and (iday=0) and (title=" + SafeSQLStr(title) + ") and (memo=" + SafeSQLStr(itemname) + ") Order By dsp");
            return dt;
        }

        //===================================================================
        // 給与データを読み込む
        //===================================================================
        public DataTable GetSalaryData(DateTime atday, string title)
        {
            // Returns every row from atday on, so layout rows at iday 0 drop out whenever atday
            // lies after day zero. Sorting ctype descending puts a day's ctype 4 column-title row
            // (see UpdateSalaryInsert) ahead of that day's values.
            DataTable dt = GetTable("SELECT * From salary Where (ctype<=4) and (iday>=" + atday.ToOADate().ToString() + ") and (title=" + SafeSQLStr(title) + ") Order By iday, ctype desc");
            ConvertDateColumn(dt, "", "");
            return dt;
        }
        public DataTable GetSalaryData(string title, int row)
        {
            // Returns all days of one display row, including its iday 0 layout row, oldest first.
            DataTable dt = GetTable("SELECT * From salary Where (ctype<=4) and (dsp=" + row.ToString() + ") and (title=" + SafeSQLStr(title) + ") Order By iday, ctype desc");
            ConvertDateColumn(dt, "", "");
            return dt;
        }

        //===================================================================
        // 指定日より前の列の次の日付を調べる
        //===================================================================
        public DateTime GetSalaryDataBeforeColumn(string title, DateTime d)
        {
            // Rows before d come back newest first, so the first row holds the latest day already
            // used on this sheet; iday 0 layout rows also qualify.
            DataTable dt = GetTable("SELECT * FROM  salary WHERE title=" + SafeSQLStr(title) + " AND iday<" + d.ToOADate().ToString() + " ORDER BY iday DESC");
            // The lower bound is the second day of the month before d. The code steps back one
            // month, subtracts that date's day and adds two: from the 15th it goes back to the
            // 15th of the previous month, and minus 15 plus 2 gives the 2nd.
            DateTime minday = d.AddMonths(-1).AddDays(-d.AddMonths(-1).Day + 1 + 1);
            if (dt.Rows.Count == 0) {
                d = minday;
            } else {
                // The result is the day after the latest earlier column, raised to the bound. When
                // only layout rows exist, the latest iday is 0 (day zero of the OLE Automation
                // calendar), so the bound wins.
                d = DateTime.FromOADate(Convert.ToInt32(dt.Rows[0]["iday"]));
                d = d.AddDays(1);
                if (d < minday) d = minday;
            }
            return d;
        }

        //===================================================================
        // 期間の行ごとの合計
        //===================================================================
        public DataTable GetSalaryYearTotal(DateTime sd, DateTime ed, string title)
        {
            // Totals money per display row for ctype 0–1 rows with sd <= iday <= ed. Rows with a
            // nonzero kakei, such as linked rows and their negated copies from CopySalaryData, are
            // left out.
            DataTable dt = GetTable("SELECT Sum(salary.money) AS summoney, salary.dsp From salary Where (kakei=0) And (salary.ctype<2) And  (salary.iday>=" + sd.ToOADate().ToString() + ") And (salary.iday<= " + ed.ToOADate().ToString() + ") And (salary.title=" + SafeSQLStr(title) + ") GROUP BY salary.dsp ORDER BY salary.dsp;");
            return dt;
        }

        //===================================================================
        // 給与シートの削除・名前変更
        //===================================================================
        public void DeleteSalarySheetRow(string title, int row)
        {
            // Removes this dsp's layout row and its values on every day, except rows that carry a
            // kakei link.
            DBExec("DELETE  * From salary WHERE title=" + SafeSQLStr(title) + " AND kakei=0 AND dsp=" + row.ToString(), 0);
            UpdateSalaryDispPos(row, title, "-1");
        }
        public void DeleteSalarySheet(string title)
        {
            // Deletes every row of the sheet: layout, day values and kakei links alike.
            DBExec("DELETE  * From salary WHERE title=" + SafeSQLStr(title), 0);
        }
        public void RenameSalarySheet(string oldtitle, string newtitle)
        {
            // Moves every row to the new title, so layout, values and links stay together.
            DBExec("UPDATE salary SET title=" + SafeSQLStr(newtitle) + "  WHERE title=" + SafeSQLStr(oldtitle), 0);
        }

        //===================================================================
        // 給与データの削除
        //===================================================================
        public void DeleteSalaryData(int id)
        {
            DBExec("DELETE * FROM salary WHERE id=" + id.ToString(), 0);
        }
        public void DeleteSalaryData(DateTime d, string title, bool WithBonusCol = true)
        {
            // ctype 4 holds a day's column title (written by UpdateSalaryInsert), so passing false
            // clears the day's values but keeps that title row. Rows of ctype 8 and up are not
            // touched by either choice.
            string maxtype = WithBonusCol ? "4" : "3";
            DBExec("DELETE DISTINCTROW salary.dsp, salary.title From salary WHERE (salary.iday=" + d.ToOADate().ToString() + ") AND (salary.title=" + SafeSQLStr(title) + ") and (ctype<=" + maxtype + ")", 0);
        }
        public void DeleteSalaryData4kakei(DateTime d, string title)
        {
            // Deletes only the rows of ctype 8 and up for the day. These rows fall outside both
            // GetSalaryData and GetSalarySheet, which filter on lower ctypes.
            DBExec("DELETE salary.ctype, salary.iday, salary.title, * From salary WHERE (((salary.ctype)>=8) AND ((salary.iday)=" + d.ToOADate().ToString() + ") AND ((salary.title)=" + SafeSQLStr(title) + "));", 0);
        }

        //===================================================================
        // 給与データをコピー
        //===================================================================
        public void CopySalaryData(DateTime d0, DateTime d2, int outr, string title)
        {
            // Duplicates day d0 into day d2 for display rows up to outr and ctype 0–3, so a ctype
            // 4 column title is not copied. kakei is negated: 0 stays 0, while a link value k is
            // stored as -k. The copy therefore no longer equals the link value, and
            // WriteSalaryData's lookup by kakei finds only the source row.
            DBExec("INSERT INTO salary ( ctype, dsp, kakei, [money], [memo], title, iday ) SELECT DISTINCTROW salary.ctype, salary.dsp, -[kakei] AS kakei0, salary.money, salary.memo, salary.title, " + d2.ToOADate().ToString() + " AS newday From salary WHERE (((salary.dsp)<=" + outr.ToString() + ") AND ((salary.title)=" + SafeSQLStr(title) + ") AND ((salary.iday)=" + d0.ToOADate().ToString() + ") And (salary.ctype<4));", 0);
        }

        //===================================================================
        // 給与データを書き込む
        //===================================================================
        public int WriteSalaryData(string title, int row, int ctype, DateTime atdate, string data, int kakei = 0)
        {
            DataTable dt;
            // Without a link, the cell is found by sheet, display row, day and ctype 0–2. With a
            // link, the row is found by kakei alone, ignoring title, row and date.
            if (kakei == 0) dt = GetTable("SELECT * FROM salary WHERE (title=" + SafeSQLStr(title) + ") and (dsp=" + row.ToString() + ") and (iday=" + atdate.ToOADate().ToString() + ") and (ctype<3)"); else dt = GetTable("SELECT * FROM salary WHERE kakei=" + kakei.ToString());
            DataRow dr;
            // A missing cell is created with every column filled, because the row is added as it
            // stands.
            if (dt.Rows.Count == 0) {
                dr = dt.NewRow();
                dr["title"] = title;
                dr["iday"] = atdate.ToOADate();
                dr["Money"] = 0;
                dr["kakei"] = kakei;
                dr["dsp"] = row;
                dr["ctype"] = ctype;
                dr["memo"] = "";
                dt.Rows.Add(dr);
            } else {
                dr = dt.Rows[0];
            }
            if (ctype < 2) dr["Money"] = Convert.ToInt32(Math.Round(Convert.ToDouble(data), MidpointRounding.AwayFromZero)); else dr["memo"] = data;
            // Returns whatever UpdateDataTable reports for the write.
            return UpdateDataTable(dt, "salary", "");
        }

        //===================================================================
        // 列の挿入・削除
        //===================================================================
        public void UpdateSalaryInsert(DateTime sd, DateTime ed, string title, string columntitle)
        {
            // Opens day sd for a new column by moving every row of the sheet with sd <= iday < ed
            // one day later. For example, with sd = N and ed = N+3, rows at N, N+1 and N+2 move to
            // N+1, N+2 and N+3. Layout rows at iday 0 stay put whenever sd is above 0.
            DBExec("UPDATE DISTINCTROW salary SET salary.iday = [iday]+1 WHERE (((salary.title)=" + SafeSQLStr(title) + ") AND (salary.iday>=" + sd.ToOADate().ToString() + ") And (salary.iday<" + ed.ToOADate().ToString() + "));", 0);
            // This query only supplies the salary table's columns for the new row.
            DataTable dt = GetTable("SELECT  * FROM salary WHERE id < 0");
            DataRow dr = dt.NewRow();
            dr["iday"] = sd.ToOADate();
            dr["title"] = title;
            dr["money"] = 0;
            dr["kakei"] = 0;
            dr["dsp"] = 0;
            // ctype 4 keeps this title row out of the money totals, which take ctype below 2. It
            // also lets DeleteSalaryData choose whether to remove the row.
            dr["ctype"] = 4;
            dr["memo"] = columntitle;
            dt.Rows.Add(dr);
            UpdateDataTable(dt, "salary", "");
        }
        public void UpdateSalaryDelete(DateTime sd, DateTime ed, string title)
        {
            // Reverses UpdateSalaryInsert by moving rows strictly between sd and ed one day
            // earlier. Rows already at sd are not moved, so they have to be cleared first
            // (DeleteSalaryData clears one day); otherwise the rows from sd+1 end up sharing day
            // sd with them.
            DBExec("UPDATE DISTINCTROW salary SET salary.iday = [iday]-1 WHERE (((salary.title)=" + SafeSQLStr(title) + ") AND (salary.iday>" + sd.ToOADate().ToString() + ") And (salary.iday<" + ed.ToOADate().ToString() + "));", 0);
        }

        //===================================================================
        // 給与と家計簿の連携データ
        //===================================================================
        public DataTable GetSalaryKakeiData(DateTime? atday, string title)
        {
            string w = "";
            // With no date given, the links of every day of the sheet are returned.
            if (atday.HasValue) w = " AND salary.iday=" + atday.Value.ToOADate().ToString();
            // The inner joins keep only salary rows whose kakei equals a kakeilist4 id whose bank
            // also appears in bankTBL; dsprow comes from bankTBL.
            DataTable dt = GetTable("SELECT salary.kakei, salary.title, kakeilist4.*, bankTBL.dsprow FROM (kakeilist4 INNER JOIN bankTBL ON kakeilist4.bank = bankTBL.bank ) INNER JOIN salary ON  kakeilist4.id=salary.kakei WHERE salary.title=" + SafeSQLStr(title) + w);
            ConvertDateColumn(dt, "", "");
            return dt;
        }
        public void DeleteSalaryKakeiData(int kakei)
        {
            // Removes every salary row tied to this link value, on any sheet.
            DBExec("DELETE * FROM salary WHERE kakei=" + kakei.ToString(), 0);
        }

        //===================================================================
        // 使用量シートを読み込む
        //===================================================================
        public DataTable GetUsedTable(string sheetname, string itemname, DateTime? sd, DateTime? ed)
        {
            // An empty sheetname selects the rows with an empty itemname (header and link rows)
            // across all sheets, and the itemname argument is then ignored.
            string w = "itemname=''";
            if (sheetname != "") {
                w = "sheetname=" + SafeSQLStr(sheetname);
                // For a named sheet, a null itemname keeps every row, "" keeps only item rows and
                // skips the sheet's header, and any other text picks that one item.
                if (itemname != null) {
                    if (itemname != "") w = w + " AND itemname=" + SafeSQLStr(itemname); else w += " AND itemname<>''";
                }
            }
            string o = "";
            // With no end date, the query returns the definition rows at cday 0 in display order.
            // With an end but no start, it returns all readings before ed, newest first. With
            // both, it returns readings with sd <= cday < ed. The end is exclusive in both dated
            // cases.
            if (!ed.HasValue) o = "cday=0  ORDER BY dsprow,  usedid "; else if (!sd.HasValue) o = "cday>0 AND cday<" + ed.Value.ToOADate().ToString() + " ORDER BY cday DESC"; else o = "cday>=" + sd.Value.ToOADate().ToString() + "  AND cday<" + ed.Value.ToOADate().ToString() + " ORDER BY cday DESC";
            DataTable dt = GetTable("SELECT * FROM monused WHERE " + w + "  AND " + o);
            dt.Columns.Add(new DataColumn("cdate", typeof(DateTime)));
            foreach (DataRow dr in dt.Rows) {
                dr["cdate"] = dr["cday"];
            }
            ConvertDateColumn(dt, "", "");
            return dt;
        }
        public DataTable GetUsedTable()
        {
            // Returns the rows with an empty itemname at cday 0, which are the sheet header rows
            // that CheckUsedSheet numbers 1, 2, 3 in dsprow.
            return GetUsedTable("", "", null, null);
        }
        public DataTable GetUsedMaxDate(string sheetname)
        {
            // Always returns one row with cdaymax; when the sheet has no readings, the aggregate
            // yields null rather than no row.
            DataTable dt = GetTable("SELECT max(cday) as cdaymax FROM monused WHERE cday>0 AND sheetname=" + SafeSQLStr(sheetname));
            return dt;
        }
        public DataTable GetUsedKakei(string sheetname)
        {
            // Returns readings linked to a kakei entry, with the category name joined in through
            // komokuTBL, newest kakei date first; unlinked readings drop out.
            DataTable dt = GetTable("SELECT komokuname,utiwake,bank,memo,shop,kakei.comment,kakei.cday FROM (monused INNER JOIN kakei ON monused.kakei=kakei.id) INNER JOIN komokuTBL ON kakei.komoku=komokuTBL.komoku WHERE sheetname=" + SafeSQLStr(sheetname) + " AND kakei>0 ORDER BY kakei.cday desc");
            return dt;
        }
        public DataTable GetUsedOldSheet()
        {
            // Returns definition rows still carrying an empty sheetname, which UpdateUsedOldTable
            // moves into named sheets.
            return GetTable("SELECT * FROM monused WHERE sheetname='' AND cday=0 ORDER BY dsprow");
        }

        //===================================================================
        // 使用量シートを書き込む
        //===================================================================
        public void WriteUsedItemname(string sheetname, string itemname0, string itemname, int n)
        {
            // An empty old name adds the item's definition row at display row n with zero values.
            // Otherwise every row of that item on the sheet is renamed, definitions and readings
            // of every date.
            if (itemname0 == "") {
                DBExec("INSERT INTO monused (sheetname, itemname, cday, quantity, unit,[money], kakei, dsprow)  VALUES (" + SafeSQLStr(sheetname) + "," + SafeSQLStr(itemname) + ",0,0,'',0,0," + n.ToString() + ")", 0);
            } else {
                DBExec("UPDATE monused SET itemname=" + SafeSQLStr(itemname) + " WHERE sheetname=" + SafeSQLStr(sheetname) + " AND itemname=" + SafeSQLStr(itemname0), 0);
            }
        }
        public void WriteUsedUnit(string sheetname, string itemname, string unit)
        {
            // The unit is stored only on the definition row at cday 0.
            DBExec("UPDATE monused SET unit=" + SafeSQLStr(unit) + " WHERE cday=0 AND sheetname=" + SafeSQLStr(sheetname) + " AND itemname=" + SafeSQLStr(itemname), 0);
        }
        public void WriteUsedGraphDraw(string sheetname, string itemname, bool draw)
        {
            // quantity on a definition row is reused as a flag: 1 draws the item in the graph and
            // 0 does not. Readings keep their amounts in the same column.
            DBExec("UPDATE monused SET quantity=" + (draw ? 1 : 0).ToString() + " WHERE cday=0 AND sheetname=" + SafeSQLStr(sheetname) + " AND itemname=" + SafeSQLStr(itemname), 0);
        }
        public void WriteUsedValue(string sheetname, string itemname, DateTime d, double v)
        {
            // setData1Record receives three strings: the filter for this reading, an INSERT that
            // creates it with dsprow 0 and no link, and a SET clause that changes only quantity.
            string w = "cday=" + d.ToOADate().ToString() + " AND sheetname=" + SafeSQLStr(sheetname) + " AND itemname=" + SafeSQLStr(itemname);
            string ins = "INSERT INTO monused(sheetname, itemname, cday, quantity, unit,[money], kakei, dsprow)  VALUES (" + SafeSQLStr(sheetname) + "," + SafeSQLStr(itemname) + "," + d.ToOADate().ToString() + "," + v.ToString() + ",'',0,0,0)";
            string upd = "quantity=" + v.ToString();
            setData1Record("monused", w, ins, upd, "usedid");
        }
        public void WriteUsedValue(string sheetname, DateTime d0, DateTime d)
        {
            // Moves a whole day of the sheet from d0 to d: every item's reading plus the day's
            // link row.
            DBExec("UPDATE monused SET cday=" + d.ToOADate().ToString() + " WHERE cday=" + d0.ToOADate().ToString() + " AND sheetname=" + SafeSQLStr(sheetname), 0);
        }

        //===================================================================
        // 旧形式の使用量データを変換
        //===================================================================
        public void UpdateUsedOldTable(string sheetname)
        {
            // Legacy rows with an empty sheetname whose itemname contains sheetname join that
            // sheet, and the sheet name is cut out of the item name. For example, item "GasBase"
            // under sheet "Gas" becomes "Base", while an item named exactly "Gas" becomes empty.
            DBExec("UPDATE monused SET sheetname=" + SafeSQLStr(sheetname) + ", itemname=Replace(itemname," + SafeSQLStr(sheetname) + ",'') WHERE sheetname='' AND itemname LIKE " + SafeSQLStr("%" + sheetname + "%"), 0);
            // Item names emptied that way get the fixed name in the literal. So does every other
            // row of this sheet with an empty itemname, header and link rows included.
            DBExec("UPDATE monused SET itemname='基本料' WHERE sheetname=" + SafeSQLStr(sheetname) + " AND itemname=''", 0);
        }
        public void UpdateUsedOldTable()
        {
            // Any legacy rows still left go to the catch-all sheet in the literal. This should
            // therefore run after the per-sheet overload has been called for each known sheet.
            DBExec("UPDATE monused SET sheetname='その他' WHERE sheetname=''", 0);
        }

        //===================================================================
        // 使用量と家計簿の連携
        //===================================================================
        public void SetUsedKakei(int usedid, int kakei)
        {
            // Links one reading, found by its usedid, to a kakei entry.
            DBExec("UPDATE monused SET kakei=" + kakei.ToString() + " WHERE usedid=" + usedid.ToString(), 0);
        }
        public void WriteUsedKakei(string sheetname, DateTime d, int kakei)
        {
            // A day's link row has an empty itemname and dsprow 0 on that cday, and its cday keeps
            // it apart from the sheet header at cday 0. On an existing link row only the kakei
            // value changes.
            string w = "cday=" + d.ToOADate().ToString() + " AND sheetname=" + SafeSQLStr(sheetname) + " AND itemname='' AND dsprow=0";
            string ins = "INSERT INTO monused(sheetname, itemname, cday, quantity, unit,[money], kakei, dsprow)  VALUES (" + SafeSQLStr(sheetname) + ",''," + d.ToOADate().ToString() + ",0,'',0," + kakei.ToString() + ",0)";
            string upd = "kakei=" + kakei.ToString();
            setData1Record("monused", w, ins, upd, "usedid");
        }
        public void SetUsedDsprow(int usedid, int dsprow)
        {
            DBExec("UPDATE monused SET dsprow=" + dsprow.ToString() + " WHERE usedid=" + usedid.ToString(), 0);
        }

        //===================================================================
        // 使用量シートの整合性を調べる
        //===================================================================
        public void CheckUsedSheet()
        {
            // Selects the rows with an empty itemname whose sheetname has leading or trailing
            // spaces.
            DataTable dt = GetTable("SELECT usedid, sheetname FROM monused WHERE(((Len([sheetname]) - Len(Trim([sheetname]))) <> 0) AND((monused.itemname) = ''));");
            int row;
            string sheet;
            foreach (DataRow dr in dt.Rows) {
                string s = dr["sheetname"].ToString();
                // Of those, only names ending in a space are deleted; a name with only leading
                // spaces stays.
                if (s.Substring(s.Length - 1) == " ") {
                    DBExec("DELETE FROM monused WHERE usedid = " + dr["usedid"]?.ToString(), 0);
                }
            }

            // 見出し行のないシートに追加
            dt = GetTable("SELECT sheetname, min(usedid) as uid FROM monused GROUP BY sheetname HAVING sheetname <> '' ORDER BY min(usedid)");
            // Goes through each named sheet in the order of its oldest row. A sheet missing its
            // header row (empty itemname, cday 0) gets one with dsprow 999, so the renumbering
            // below puts it after the existing sheets.
            foreach (DataRow dr in dt.Rows) {
                string s = (string)dr["sheetname"];
                DataTable dt2 = GetTable("SELECT * FROM monused WHERE sheetname=" + SafeSQLStr(s) + " AND itemname='' AND cday=0");
                if (dt2.Rows.Count == 0) {
                    DBExec("INSERT INTO monused (sheetname,itemname,cday,quantity,unit,[money],kakei,dsprow)  VALUES (" + SafeSQLStr(s) + ",'',0,0,'',0,0,999)", 0);
                }
                dt2.Dispose();
            }

            // 表示順を振り直す
            dt = GetTable("SELECT sheetname,dsprow FROM monused WHERE itemname='' AND cday=0 ORDER BY dsprow,usedid ");
            // Header rows get dsprow 1, 2, 3 ... in their current order, with ties broken by
            // usedid, and only values that differ are written. The UPDATE matches by sheet name,
            // so a sheet that still has two header rows ends with the number of its later one on
            // both.
            row = 1;
            foreach (DataRow dr in dt.Rows) {
                if (Convert.ToInt32(dr["dsprow"]) != row) DBExec("UPDATE monused SET dsprow=" + row.ToString() + " WHERE sheetname=" + SafeSQLStr((string)dr["sheetname"]) + " AND itemname='' AND cday=0", 0);
                row++;
            }

            // 重複した見出し行を削除
            dt = GetTable("SELECT sheetname, usedid FROM monused WHERE itemname='' AND cday=0 ORDER BY sheetname, usedid;");
            // Rows come sorted by sheet and usedid, so each sheet keeps its first header, the one
            // with the lowest usedid, and every later one with the same name is deleted. For
            // example, usedids 5, 9 and 12 for one sheet keep 5 and delete 9 and 12.
            sheet = "";
            foreach (DataRow dr in dt.Rows) {
                if (sheet == (string)dr["sheetname"]) DBExec("DELETE FROM monused WHERE usedid=" + dr["usedid"]?.ToString(), 0); else sheet = (string)dr["sheetname"];
            }
            dt.Dispose();
        }

        //===================================================================
        // 使用量の行・シートの操作
        //===================================================================
        public void DeleteUsed(string sheetname, DateTime d)
        {
            // Removes every row of the sheet on day d: the readings and the day's link row alike.
            DBExec("DELETE FROM monused WHERE sheetname=" + SafeSQLStr(sheetname) + " AND cday=" + d.ToOADate().ToString(), 0);
        }
        public void DeleteUsedItem(string sheetname, string itemname, int r)
        {
            // Deletes the item's definition at display row r, then its readings that carry no
            // kakei link (linked ones remain). It then closes the gap by moving the definition
            // rows after r up by one.
            DBExec("DELETE FROM monused WHERE cday=0 AND sheetname=" + SafeSQLStr(sheetname) + " AND itemname=" + SafeSQLStr(itemname) + " AND dsprow=" + r.ToString(), 0);
            DBExec("DELETE FROM monused WHERE cday>0 AND sheetname=" + SafeSQLStr(sheetname) + " AND itemname=" + SafeSQLStr(itemname) + " AND (kakei=0 OR kakei is null)", 0);
            DBExec("UPDATE monused SET monused.dsprow = [dsprow]-1 WHERE  sheetname=" + SafeSQLStr(sheetname) + " AND  dsprow>" + r.ToString() + " AND cday=0", 0);
        }
        public void InsertUsedRow(string sheetname, int r)
        {
            // Makes room at display row r by moving the definition rows at r and after it down by
            // one. WriteUsedItemname with an empty old name can then add the item at r.
            DBExec("UPDATE monused SET monused.dsprow = [dsprow]+1 WHERE  sheetname=" + SafeSQLStr(sheetname) + " AND  dsprow>=" + r.ToString() + " AND cday=0", 0);
        }
        public void SwapUsedRow(string sheetname, string itemname1, string itemname2, int r1, int r2)
        {
            // dsprow is set on every row of each item, readings included, not only at cday 0:
            // item2 takes r1 and item1 takes r2.
            DBExec("UPDATE monused SET dsprow=" + r1.ToString() + " WHERE sheetname=" + SafeSQLStr(sheetname) + " AND itemname=" + SafeSQLStr(itemname2), 0);
            DBExec("UPDATE monused SET dsprow=" + r2.ToString() + " WHERE sheetname=" + SafeSQLStr(sheetname) + " AND itemname=" + SafeSQLStr(itemname1), 0);
        }
        public void InsertUsedTab(string sheetname)
        {
            // Adds a new header row with dsprow 0, which sorts it first among the headers until
            // CheckUsedSheet renumbers them.
            DBExec("INSERT INTO monused (sheetname,itemname,cday,quantity,unit,[money],kakei,dsprow) VALUES (" + SafeSQLStr(sheetname) + ",'',0,0,0,0,0,0)", 0);
        }
        public void MoveUsedRow(string sheetname, string itemname, string sheetname2)
        {
            // The target position is one past the highest dsprow among the target sheet's cday 0
            // rows, its header included.
            int maxrow = GetTableValue("SELECT MAX(dsprow) FROM monused WHERE sheetname=" + SafeSQLStr(sheetname2) + " AND cday=0");
            string suffix = "";
            int cnt = 0;
            DataTable dt;
            // Finds a name that is free in the target sheet by trying itemname, then itemname1,
            // itemname2 and so on. For example, with "Water" and "Water1" taken, the item becomes
            // "Water2".
            do {
                dt = GetTable("SELECT * FROM monused WHERE sheetname=" + SafeSQLStr(sheetname2) + " AND itemname=" + SafeSQLStr(itemname + suffix) + " AND cday=0");
                if (dt.Rows.Count > 0) {
                    cnt++;
                    suffix = cnt.ToString();
                }
            } while (dt.Rows.Count > 0);
            // Moves every row of the item, readings of all dates included, to the target sheet
            // under the new name and position. Rows left in the source sheet keep their dsprow.
            DBExec("UPDATE monused SET sheetname=" + SafeSQLStr(sheetname2) + ", itemname=" + SafeSQLStr(itemname + suffix) + ", dsprow=" + (maxrow + 1).ToString() + " WHERE sheetname=" + SafeSQLStr(sheetname) + " AND itemname=" + SafeSQLStr(itemname), 0);
        }
        public void DeleteUsedTab(string sheetname)
        {
            // Deletes every row of the sheet: header, items, readings and links.
            DBExec("DELETE * FROM monused WHERE sheetname=" + SafeSQLStr(sheetname), 0);
        }

        //===================================================================
        // 購入メール
        //===================================================================
        public DataTable GetBuyMailTable(string wsql = "")
        {
            // The extra condition is wrapped in parentheses before being ANDed, so an OR inside it
            // cannot widen the dsprow filter.
            if (wsql != "") wsql = " AND (" + wsql + ")";
            // Returns the newest 20 rows with dsprow 1, ordered by sday.
            DataTable dt = GetTable("SELECT TOP 20 * FROM buymail WHERE dsprow = 1 " + wsql + " order by sday desc");
            return dt;
        }
        public DataTable GetBuyMailTable(DateTime d)
        {
            // Returns the rows of one sday in dsprow order, capped at 20.
            DataTable dt = GetTable("SELECT TOP 20 * FROM buymail WHERE sday=" + d.ToOADate().ToString() + " order by dsprow");
            return dt;
        }
        public void WriteBuyMailTable(DataTable dt)
        {
            UpdateDataTable(dt, "buymail", "");
        }
        public void DeleteBuyMail()
        {
            // Empties the whole buymail table.
            DBExec("DELETE * FROM buymail", 0);
        }

        //===================================================================
        // 日記を読み込む
        //===================================================================
        public itemDiary getDiary(DateTime d)
        {
            // Searches by the given day and dates the result with that same day.
            return getDiary(d, d);
        }
        public itemDiary getDiary(DateTime d, DateTime d0)
        {
            itemDiary id = new itemDiary();
            // The date is set before the lookup, so an item with no stored row still comes back
            // carrying d0. When a row for d exists, FromRowData fills the item from it.
            id.date=d0;
            string sql = id.GetFindSQL(d);
            DataTable t=GetTable(sql);

            if( t.Rows.Count>0 ) id.FromRowData(t.Rows[0]);
            t.Dispose();

            return id;
        }

        //===================================================================
        // 日記の日付範囲を調べる
        //===================================================================
        public DataTable getDiaryRange()
        {
            string sql = "SELECT MAX([date]) as maxday, MIN([date]) as minday FROM Diary";
            DataTable t = GetTable(sql);
            // MAX and MIN without GROUP BY yield one row even on an empty table, holding nulls. In
            // that case both ends become today, so callers get a one-day range.
            if( t.Rows[0]["minday"]==DBNull.Value ) {
                t.Rows[0]["minday"]=DateTime.Today.ToOADate();
                t.Rows[0]["maxday"]=DateTime.Today.ToOADate();
            }
            ConvertDateColumn(t,"maxday","maxdate");
            ConvertDateColumn(t, "minday", "mindate");

            return t;
        }

        //===================================================================
        // 日記を検索する
        //===================================================================
        public DataTable getDiaryFind(Int32 target, string str, DateTime sd, DateTime ed)
        {
            // target 0=すべて 1=タイトルのみ 2メモのみ

            string f = "";

            // target 0 or 1 searches both title columns, and target 0 or 2 searches the memo; any
            // other target leaves f empty.
            if( target==1 ||target==0 ) {
                f = "title like " + SafeSQLStr("%" + str + "%") + " OR title2 like " + SafeSQLStr("%" + str + "%");
            }
            if(target==0||target==2) {
                if(f!="") f+=" OR ";
                f += "[memo] like " + SafeSQLStr("%" + str + "%");
            }

            // An empty condition becomes "1", which is true for every row, so only the date range
            // filters. For example, target 1 and str "rain" yield (title like %rain% OR title2
            // like %rain%) AND [date]>=sd AND [date]<=ed, with both ends inclusive.
            if(f=="") f="1";
            f ="(" +f + ") AND [date]>=" + sd.ToOADate().ToString() + " AND [date]<=" + ed.ToOADate().ToString();

            DataTable dt = GetTable("SELECT * FROM diary WHERE " + f + " ORDER BY [date]");
            ConvertDateColumn(dt,"date","ddate");

            return dt;
        }

        //===================================================================
        // 条件検索に当てはまるレコードを検索
        //===================================================================
        public DataTable getDiaryTable(DateTime sday, DateTime eday)
        {
            // Both ends are inclusive, and the date is also returned as iday.
            string sql = "SELECT *, [date] as iday FROM Diary WHERE [date]>=" + sday.ToOADate().ToString() + " AND [date]<=" + eday.ToOADate().ToString() + " ORDER BY [date]";
            DataTable dt = GetTable(sql);

            ConvertDateColumn(dt, "date", "ddate");

            return dt;
        }

        //===================================================================
        // 日記を書き込む
        //===================================================================
        public int WriteDiary(itemDiary idy)
        {
            // The find query for the item's date decides whether the entry is updated in place or
            // inserted, which keeps one entry per date.
            DataTable dt = GetTable(idy.GetFindSQL(idy.date));
            if( dt.Rows.Count>0 ) DBExec(idy.GetUpdateSQL(),0); else DBExec(idy.GetInsertSQL(),0);

			// EditChange is set to all and 1 is returned on both paths, whatever DBExec did.
			EditChange=EditChangeFlag.all;

			return 1;
        }

        //===================================================================
        //=== 写真を書き込む
        //===================================================================
        public void WriteDiaryPicture(DateTime d, string cgext, Image cgdata, Image cgmask, Image cgdraw)
        {
            // Keeps one diarycg row per date. The extension cgext is stored only when the row is
            // first created, so later calls keep the original extension.
            DataTable dt = GetTable("SELECT date FROM diarycg WHERE [date]=" + d.ToOADate().ToString());
            if (dt.Rows.Count == 0) DBExec("INSERT INTO diarycg ([date],cgfile, cgExt, dsprow) VALUES (" + d.ToOADate().ToString() + ", '', " + SafeSQLStr(cgext) + ",0)",0);

            // Scale factors are measured against a 640 by 480 box.
            float wx = (float)cgdata.Width / 640;
            float wy = (float)cgdata.Height / 480;

            Image rsdata = cgdata;
            // Only larger images shrink, by the larger factor so the aspect ratio holds. For
            // example, 1280x720 gives 2 and 1.5, divides by 2 and becomes 640x360; 800x1200 gives
            // 1.25 and 2.5 and becomes 320x480.
            if (wx > 1.0f || wy > 1.0f) {
                // The empty statement keeps wx when it is the larger factor; otherwise wx takes
                // wy.
                if (wx > wy) ; else wx = wy;
                rsdata = new Bitmap(cgdata, (int)(cgdata.Width / wx), (int)(cgdata.Height / wx));
            }

            // Only the photo is scaled; the mask and drawing are written as passed.
            writeImage1Record("diarycg", "[date]=" + d.ToOADate().ToString(), "cgdata", rsdata);
            writeImage1Record("diarycg", "[date]=" + d.ToOADate().ToString(), "cgmask", cgmask);
            writeImage1Record("diarycg", "[date]=" + d.ToOADate().ToString(), "cgdraw", cgdraw);
        }
        //===================================================================
        // 写真を削除
        //===================================================================
        public void DeleteDiaryPicture(DateTime d)
        {
            DBExec("DELETE  diarycg FROM diarycg WHERE date = " + d.ToOADate().ToString(),0);
        }

        //===================================================================
        // ***  イベントアイコン ***
        //===================================================================
        public int getEventIconHistory(Int32 p)
        {
            // Reads slot p of the recent-icon list from setup, 0 when the slot is unset.
            int n = (int)getDefNum("EventIconHis" + p.ToString(), 0);

            return n;
        }
        public void writeEventIconHistory(int n)
        {
            // The array has 17 entries, but only slots 0 to 15 are read, so hist[16] stays 0.
            int[] hist = new int[17];
            for (int i = 0; i < hist.Length-1; i++) {
                hist[i] = getEventIconHistory(i);
            }

            // n goes to the front, then every other entry follows in order, so an n already in the
            // list leaves its old place: history 5, 3, 7 with n = 7 is written as 7, 5, 3. If n is
            // new, the older entries shift one place back, and entries reaching slot 16 or beyond
            // are no longer read back.
            writeDef("EventIconHis" + 0.ToString(), n.ToString());
            for (int i = 0, j = 1; i < hist.Length; i++) {
                if (n != hist[i]) {
                    writeDef("EventIconHis" + j.ToString(), hist[i].ToString());
                    j++;
                }
            }
        }

        public Image getEventIconPicture(int n)
        {
            Image img=null;
            // Numbers below 1000 are built-in icons looked up by resource name. Numbers of 1000
            // and up are user icons stored in orgicon under n - 1000 + 800, e.g. 1003 reads iconno
            // 803. A missing resource or row gives null.
            if( n<1000 ) {
                img = (Image)mom10.Properties.Resources.ResourceManager.GetObject("event" + n.ToString());
            } else {
                DataTable dt = GetTable("SELECT * FROM orgicon WHERE iconno=" + (n - 1000 + 800).ToString());
                if (dt.Rows.Count > 0) {

                    // The stream stays open for the lifetime of the bitmap, as GDI+ reads from it.
                    MemoryStream ms = new MemoryStream((byte[])dt.Rows[0]["cgdata"]);
                    img = new Bitmap(ms);

                    // Iconを持つ画像を411Wで保存すると上手く描画できないので例外処理
                    if (img.RawFormat.ToString() == "[ImageFormat: b96b3cb5-0728-11d3-9d7b-0000f81ef32e]") {

                        // For this format, the same bytes are read again as an Icon, turned into a
                        // bitmap and saved as PNG. The image returned is the one decoded from that
                        // PNG instead of the first Bitmap.
                        Icon icon;
                        int[] iconsize = { 32, 48, 64, 96, 128, 256, 16 };
                        int IconId = 0;

                        using (MemoryStream ms1 = new MemoryStream((byte[])dt.Rows[0]["cgdata"])) {
                            do {
                                int n2 = iconsize[IconId];
                                icon = new System.Drawing.Icon(ms1, n2, n2);
                                if (icon != null) {
                                    Bitmap b= icon.ToBitmap();
                                    using (MemoryStream ms2 = new MemoryStream()) {
                                        b.Save(ms2, System.Drawing.Imaging.ImageFormat.Png);
                                        img = new Bitmap(ms2);
                                        break;
                                    }
                                }
                                IconId++;
                            } while (IconId < iconsize.Length);
                        }
                        icon.Dispose();
                    }
                }
                dt.Dispose();
            }

            return img;
        }
        public string getEventIconCaption(int n)
        {
            string title = null;
            // Uses the same number ranges as getEventIconPicture: a resource caption below 1000,
            // the orgicon title otherwise, and null when nothing matches.
            if (n < 1000) {
                title = mom10.Properties.Resources.ResourceManager.GetString("EventIconCaption" + n.ToString());
            } else {
                DataTable dt = GetTable("SELECT * FROM orgicon WHERE iconno=" + (n - 1000 + 800).ToString());
                if (dt.Rows.Count > 0) {
                    title = (string)dt.Rows[0]["title"];
                }
                dt.Dispose();
            }
            return title;
        }

        public int addEventIconPicture(Image img, string title)
        {
            // 次にあいているIDを得る
            DataTable dt = GetTable("SELECT iconno FROM orgicon WHERE iconno>=801 ORDER BY iconno");
            // Walks the sorted iconnos from 801 and stops at the first gap, e.g. 801, 802 and 804
            // yield 803. With no gap, n ends one past the last number, and with no rows it stays
            // 801.
            int n = 801;    // このiconnoの開始値
            for (int i = 0; i < dt.Rows.Count; i++) {
                Int32 m = (Int32)dt.Rows[i]["iconno"];
                if (m > n) {
                    break;
                }
                n++;
            }
            dt.Dispose();

            // The row is created with a null image first, so writeImage1Record has a row to write
            // the picture into.
            DBExec("INSERT INTO orgicon (iconno,cgdata,Title) VALUES (" + n.ToString() + ",null," + SafeSQLStr(title) + ")",0);
            writeImage1Record("orgicon", "iconno=" + n.ToString(), "cgdata", img);

            // 未使用のスペースを探す
            dt = GetTable("SELECT * FROM setup WHERE [value]='" + (n - 800 + 1000).ToString() + "' AND item LIKE 'EventOrgIcon%'");
            // The icon's public number is n - 800 + 1000, e.g. 803 becomes 1003. If no
            // EventOrgIcon slot holds that number yet, it goes into the first of 40 slots whose
            // value is below 1001, such as a 0 left by deleteEventIcon. When all 40 are taken, the
            // icon is stored but placed in no slot.
            if (dt.Rows.Count == 0) {
                for (int i = 1; i <= 40; i++) {
                    int j = (int)getDefNum("EventOrgIcon" + i.ToString(), 0);
                    if (j < 1001) {
                        writeDef("EventOrgIcon" + i.ToString(), (n - 800 + 1000).ToString());
                        break;
                    }
                }
            }
            // Returns the orgicon number (801 and up), not the public number.
            return n;
        }

        public void deleteEventIcon(int n)
        {
            // n is the public number, so 1003 deletes iconno 803. Any slot pointing at 1003 is
            // reset to 0, which addEventIconPicture and checkEventOrgIcon treat as free.
            DBExec("DELETE orgicon FROM orgicon WHERE iconno=" + (n - 1000 + 800).ToString(),0);
            DBExec("UPDATE setup SET [value]='0' WHERE [value]='" + n.ToString() + "' AND item LIKE 'EventOrgIcon%'",0);
        }

        public void xchangeEventIcon(int n1, int n2)
        {
            string s = "EventIcon";
            // Only n1 decides the range, so both numbers must lie in the same one. Numbers of 1000
            // and up address EventOrgIcon slots by n - 1000, e.g. 1003 and 1005 swap the values of
            // EventOrgIcon3 and EventOrgIcon5; lower numbers swap EventIcon slots.
            if (n1>=1000) {
                s = "EventOrgIcon";
                n1 -= 1000;
                n2 -= 1000;
            }
            // Reads and writes go through M10.m10d rather than this instance.
            int t1 = (int)M10.m10d.getDefNum(s + n1.ToString(), 0);
            int t2 = (int)M10.m10d.getDefNum(s + n2.ToString(), 0);
            M10.m10d.writeDef(s + n1.ToString(), t2.ToString());
            M10.m10d.writeDef(s + n2.ToString(), t1.ToString());
        }

        public void checkEventOrgIcon()
        {
            DataTable dt = GetTable("SELECT iconno FROM orgicon");
            // Gives each orgicon entry a slot if no slot holds its public number yet. It uses the
            // same first-free rule (value below 1001) over 40 slots as addEventIconPicture,
            // handling icons in the order the query returns them.
            for (int i = 0; i < dt.Rows.Count; i++) {
                Int32 m = (Int32)dt.Rows[i]["iconno"];
                m = m - 800 + 1000;

                DataTable dt2 = GetTable("SELECT * FROM setup WHERE [value]='" + m.ToString() + "' AND item LIKE 'EventOrgIcon%'");
                if (dt2.Rows.Count == 0) {
                    for (int j = 1; j <= 40; j++) {
                        int k = (int)getDefNum("EventOrgIcon" + j.ToString(), 0);
                        if (k < 1001) {
                            writeDef("EventOrgIcon" + j.ToString(), m.ToString());
                            break;
                        }
                    }
                }
            }
        }

    }
}
