/*
 * Reads and writes an Access-style database for several household-book features. These are monthly
 * automatic entries turned into kakei records, lowest-price lookups, salary sheets in the salary
 * table, usage ledgers in monused, purchase mails and diary entries. Dates are stored as OLE
 * Automation day numbers spliced into SQL with ToOADate, and text values pass through SafeSQLStr.
 * In salary, rows with iday 0 describe a sheet's layout and dated rows hold column values. In
 * monused, rows with cday 0 define tabs and items and dated rows hold readings. Inserts and
 * deletes keep the display order by shifting the dsp or dsprow numbers that follow.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
namespace mom10
{
    public partial class M10data : IDisposable
    {
        /// <summary>
        /// Posts every due monauto2 schedule as a kakei entry, then advances or deletes that
        /// schedule and shows one message per posted row. Returns true when at least one row was
        /// due. lastf comes back true when some schedule's next date reaches its last date.
        /// </summary>
        public bool CheckMonAuto(out bool lastf)
        {
            bool result = false;
            // DateTime.Today has no time part, so its OA date is a whole number such as 45432, and
            // every row whose xday is at or below it is due; xday order posts older schedules
            // first.
            string q = "select * from monauto2 where xday<=" + DateTime.Today.ToOADate().ToString() + " order by xday";
            DataTable mTb;
            mTb = GetTable(q);
            // lastf is assigned before the row check so the out parameter is set even when nothing
            // is due.
            lastf = false;
            if (mTb.Rows.Count > 0)
            {
                // The loop later reads ldate as a DateTime; this call is given lday as the source
                // and ldate as the target.
                ConvertDateColumn(mTb, "lday", "ldate");

                result = true;
                foreach (DataRow tRow in mTb.Rows)
                {
                    var xm = "";
                    // Each posted row gets its own receipt number, stored on the entry further
                    // down.
                    int r = MakeReceiptNo();
                    var itemKakei = new itemKakei();
                    int mday = Convert.ToInt32(tRow["mday"]);
                    var d = (DateTime)tRow["cdate"];
                    itemKakei.iday = d;
                    var itemBank = getBank(Convert.ToInt32(tRow["bank"]));
                    var itemKomoku = getKomoku(Convert.ToInt32(tRow["komoku"]));
                    // Bit 16 of mmode selects getCalcDay for the settlement day; the low four bits
                    // (mmode & 15) are the MonModeMonth index used when the next date is computed.
                    // For example, mmode 18 takes this branch and uses index 2.
                    if ((Convert.ToInt32(tRow["mmode"]) & 16) != 0)
                    {
                        itemKakei.cday = getCalcDay(d,itemBank,Convert.ToInt32(tRow["komoku"]),tRow["utiwake"].ToString(),0);
                    }
                    else if ((int)itemBank.btype == 0) /// 即日決済
                    { itemKakei.cday = d; }
                    else /// 締日決済
                    { itemKakei.cday = CheckHoliday(d, itemKomoku); }
                    itemKakei.komoku = itemKomoku.komoku;
                    itemKakei.utiwake = tRow["utiwake"].ToString();
                    itemKakei.money = Convert.ToInt64(tRow["Money"]);
                    // The amount is recorded as one unit at the full price, so price equals money
                    // and quantity is 1.
                    itemKakei.price = itemKakei.money;
                    itemKakei.quantity = 1;
                    itemKakei.memo = tRow["memo"].ToString();
                    itemKakei.comment = tRow["comment"].ToString();
                    itemKakei.bank = (int)itemBank.bank;
                    // bank2 comes from getCardBank for the paying bank and the settlement day just
                    // chosen, so cday must be set before this line.
                    itemKakei.bank2 = getCardBank(itemKakei.bank, itemKakei.cday);
                    itemKakei.bank3 = 0; /// お小遣い必須
                    // For ACCEX and CHARGE items, utiwake names the other bank. It is normalised
                    // to that bank's numeric id and written back into utiwake, so later code can
                    // always parse it.
                    if ((itemKomoku.ctype == itemKomoku.Ctype.ACCEX) || (itemKomoku.ctype == itemKomoku.Ctype.CHARGE))
                    { /// 代払い
                        int bankup = 0;
                        // A numeric utiwake is used as the bank id directly. Otherwise the bank is
                        // looked up by name and its bank number is used, which is 0 when the
                        // lookup yields bank 0.
                        if (!int.TryParse(itemKakei.utiwake,out bankup))
                        {
                            itemBank = M10.m10d.getBank(itemKakei.utiwake);
                            if (itemBank.bank == 0)
                            {
                                itemBank = M10.m10d.getBank(itemKakei.utiwake);
                            }
                            bankup = (int)itemBank.bank;
                        }
                        itemKakei.utiwake = bankup.ToString();
                        // Only a bank with a positive bank2 in bankTBL gets a card bank in bank3;
                        // otherwise bank3 stays at the 0 set above.
                        if ((int)DBExec("SELECT bank2 FROM bankTBL WHERE bank=" + bankup.ToString(), 0) > 0)
                        {
                            itemKakei.bank3 = M10.m10d.getCardBank(int.Parse(itemKakei.utiwake), itemKakei.cday);
                        } /// お小遣い
                        // For a CHARGE entry still without bank3, the target bank itself becomes
                        // bank3, except when it is the cash bank (GenkinNo), which leaves bank3 at
                        // 0.
                        if ((itemKomoku.ctype == itemKomoku.Ctype.CHARGE) && (itemKakei.bank3 == 0))
                        {
                            if (bankup == M10.m10d.GenkinNo)
                            {
                                itemKakei.bank3 = 0; ;
                            }
                            else
                            {
                                itemKakei.bank3 = int.Parse(itemKakei.utiwake);
                            }
                        }
                    }
                    itemKakei.shop = tRow["shop"].ToString();
                    itemKakei.modifyday = System.DateTime.Now;
                    itemKakei.appid = 1;
                    itemKakei.receipt = r;

                    // CalcSubtotal is called after the write and is passed itemKakei.id, so the
                    // two calls keep this order.
                    WriteKakei(itemKakei);
                    CalcSubtotal(itemKakei.id, 1, false);
                    // The last date is first moved to day 1 of its month. For example, 2024-05-17
                    // becomes 2024-05-01.
                    DateTime ldate = (DateTime)tRow["ldate"];
                    ldate = ldate.AddDays(-ldate.Day + 1);
                    DateTime t;
                    // mday 0 means month end: 2024-05-01 goes to 2024-06-01 and back one day to
                    // 2024-05-31.
                    if (mday == 0)
                    {
                        t = ldate.AddDays(-ldate.Day + 1);
                        t = t.AddMonths(1);
                        ldate = t.AddDays(-1);
                    }
                    else
                    {
                        // Otherwise the last date is day mday of that month, e.g. mday 25 gives
                        // 2024-05-25. An mday beyond the month's length rolls over, so mday 31 in
                        // April gives May 1.
                        ldate = ldate.AddDays(-ldate.Day + mday);
                    }
                    // The date is formatted with the invariant culture so it always shows as
                    // yyyy/MM/dd with slashes.
                    xm += "日付：" + d.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) + "\n品名：" + itemKakei.memo + "\n金額：" + itemKakei.money.ToString() + "\n　を記入しました。\n";
                    // When the settlement day has reached the last date, the message adds that the
                    // final month has been posted.
                    if (ldate <= itemKakei.cday)
                    {
                        xm += "この設定は最終月の転記を終了しました。";
                    }
                    // A schedule whose posted date is already at or past its last date is removed
                    // instead of being rescheduled.
                    if (ldate <= d)
                    { deleteMonAuto(Convert.ToInt32(tRow["id"])); }
                    else
                    {
                        // Next date m counts 1 + MonModeMonth[mmode & 15] months from the start of
                        // d's month.
                        DateTime m = d;
                        if (mday == 0)
                        {
                            // Month-end case with index value 0: d 2024-01-31 becomes 01-01, plus
                            // 2 months is 03-01, minus one day is 2024-02-29.
                            t = m.AddDays(-m.Day + 1);
                            t = t.AddMonths(2 + MonModeMonth[Convert.ToInt32(tRow["mmode"]) & 15]);
                            m = t.AddDays(-1);
                        }
                        else
                        {
                            // Fixed-day case with index value 0 and mday 10: d 2024-01-15 becomes
                            // 01-01, plus 1 month is 02-01, plus 9 days is 2024-02-10.
                            t = m.AddDays(-m.Day + 1);
                            t = t.AddMonths(1 + MonModeMonth[Convert.ToInt32(tRow["mmode"]) & 15]);
                            m = t.AddDays(mday - 1);
                        }
                        // lastf reports to the caller that this next posting will be the final
                        // one.
                        if (ldate <= m)
                        { lastf = true; }
                        DateTime d2 = m;
                        // A next date still within the last date updates the stored schedule; a
                        // later one deletes the schedule.
                        if (d2 <= ldate)
                        {
                            DataTable t2 = (DataTable)GetMonAutoTable(Convert.ToInt32(tRow["id"]));
                            // tday + 1 indexes these offsets, so tday from -1 to 4 gives xdate 28,
                            // 7, 3 or 1 days before cdate, the same day, or 1 day after. For
                            // example, tday 1 gives a[2] = -3. A tday outside that range throws
                            // IndexOutOfRangeException.
                            int[] a = new int[] { -28, -7, -3, -1, 0, 1 };
                	        t2.Rows[0]["cdate"] = d2;
                            t2.Rows[0]["xdate"] = d2.AddDays(a[Convert.ToInt32(tRow["tday"]) + 1]);
                            WriteMonAutoTable(t2);
                        }
                        else
                        { deleteMonAuto(Convert.ToInt32(tRow["id"])); }
                    }
                    // The message box runs inside the loop, so three due schedules produce three
                    // dialogs.
                    MsgBox(xm, MessageBoxButtons.OK, MessageBoxIcon.Information, SoundItem.Talk_転記したよ, MessageBoxDefaultButton.Button1);
                }
            }
            return result;
        }
        /// <summary> ////////////////////////////////////////////////////////////////////////
        /// 品名指定の最低価格情報
        /// <summary>
        public DataTable GetBottomPriceOne(DateTime d, string Hinmei, string q)
        {
            // Rows are those dated on or after d with exactly the given item name. q is appended
            // as written, so it must be empty or start with its own connector such as AND.
            string sql = "SELECT * FROM bottompriceone2 Where (iday>=" + d.ToOADate().ToString() + ") And (memo=" + SafeSQLStr(Hinmei) + ") " + q + " ORDER BY iday";
            DataTable t;
            t = GetTable(sql);
            ConvertDateColumn(t);
            return t;
        }
        /// <summary> //////////////////////////////////////////////////////////////////////
        /// 最低価格一覧
        /// <summary>
        public DataTable GetBottomPriceTable(string query, string wheresql)
        {
            DataTable t = new DataTable();
            string sql;
            // query is a table or view name put straight after FROM. Only rows from the last five
            // years are kept, and wheresql must begin with its own AND.
            sql = "SELECT * FROM " + query + " WHERE (iday>=" + DateTime.Today.AddYears(-5).ToOADate().ToString() + ")" + wheresql + " ORDER BY memo,iday";
            // If the first read fails, the bottompricelist51 view is created and the read retried.
            // If that also fails, the view's SQL text is used inline as a subquery. Only a failure
            // of that last attempt reaches the caller.
            try { t = GetTable(sql); }
            catch (Exception)
            {
                try
                {
                    CreateView("bottompricelist51", STR_bottompricelist51);
                    t = GetTable(sql);
                }
                catch (Exception)
                {
                    sql = "SELECT * FROM (" + STR_bottompricelist51 + ") WHERE (iday>=" + DateTime.Today.AddYears(-5).ToOADate().ToString() + ")" + wheresql + " ORDER BY memo,iday";
                    t = GetTable(sql);
                }
            }
            ConvertDateColumn(t);
            return t;
        }
        /// <summary> ////////////////////////////////////////////////////////////////////////
        /// 最低価格への根拠コメント
        /// <summary>
        public string GetBottomPriceComment(DataRow dr, string q3p)
        {
            // Finds kakei entries on the same date with the same category name, breakdown, item
            // and shop as dr, plus the extra condition q3p. It returns the comment of the first
            // match, or "" when none match. dr must carry idate as a DateTime and the four text
            // columns.
            string sql;
            sql = "SELECT kakei.iday, komokuTBL.komokuname, kakei.utiwake, kakei.shop, kakei.memo, kakei.money, kakei.price, kakei.modifyday, kakei.comment FROM kakei INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku ";
            sql += " WHERE iday=" + ((DateTime)dr["idate"]).ToOADate().ToString()
                + " and komokuname=" + SafeSQLStr((string)dr["komokuname"])
                + " and utiwake=" + SafeSQLStr((string)dr["utiwake"])
                + " and memo=" + SafeSQLStr((string)dr["memo"])
                + " and shop=" + SafeSQLStr((string)dr["shop"])
                + " and " + q3p;
            // modifyday DESC within the date puts the most recently modified matching entry first,
            // so its comment is the one returned.
            sql += " ORDER BY kakei.iday, kakei.modifyday DESC;";
            DataTable t = GetTable(sql);
            string ans = "";
            if (t.Rows.Count > 0)
            {
                ans = (string)t.Rows[0]["comment"];
            }
            return ans;
        }
        /// <summary> ////////////////////////////////////////////////////////////////////////
        /// 家計簿項目リスト
        /// <summary>
        public string[] GetSalaryTitle(string find = "")
        {
            // find is used as a LIKE pattern as given, so the caller supplies any wildcards. An
            // empty find lists all titles.
            string w = "";
            if (find != "")
            {
                w = " WHERE title like " + SafeSQLStr(find);
            }
            // Grouping by title yields each title once, and ordering by the largest id lists the
            // most recently added sheets first.
            return GetTableList("SELECT title From salary " + w + " GROUP BY title Order By Max(salary.id) DESC;");
        }
        /// <summary> ////////////////////////////////////////////////////////////////////////
        /// 集計表内の位置変更
        /// <summary>
        public void UpdateSalaryDispPos(int r, string title, string diff = "+1")
        {
            // Adds diff to dsp for every row of the title at or after position r, dated rows
            // included. For example, r 3 with "+1" moves rows 3, 4 and 5 to 4, 5 and 6, opening a
            // gap, while "-1" closes one.
            DBExec("UPDATE DISTINCTROW salary SET salary.dsp = [dsp]" + diff + " WHERE (((salary.dsp)>=" + r.ToString() + ") and (title=" + SafeSQLStr(title) + "));");
        }
        public void UpdateSalaryDispPos(int r, int r2, string title)
        {
            // Only rows at position r are moved to r2; nothing else shifts, so whatever already
            // sits at r2 ends up sharing that position.
            DBExec("UPDATE DISTINCTROW salary SET salary.dsp = " + r2.ToString() + " WHERE (((salary.dsp)=" + r.ToString() + ") and (title=" + SafeSQLStr(title) + "));");
        }
        public void DeleteSalaryUnjustRow(string title)
        {
            // Removes layout rows (iday 0, ctype below 8) of the title whose memo is empty.
            DBExec("DELETE * FROM salary WHERE ctype<8 and iday=0 and title=" + SafeSQLStr(title) + " and memo=''");
        }
        /// <summary> ////////////////////////////////////////////////////////////////////////
        /// 集計表の項目行など
        /// <summary>
        public void WriteSalarySheet(string title, int ctype, int row, string memo)
        {
            // Looks for an existing row with ctype up to 2 at this display position. When one
            // exists only its memo changes, and its ctype is kept even if a different ctype is
            // passed.
            DataTable dt = GetTable("SELECT * FROM salary WHERE title=" + SafeSQLStr(title) + " AND ctype<=2 AND dsp=" + row.ToString());
            DataRow newrow;
            if (dt.Rows.Count == 0)
            {
                // A new layout row has iday 0 so it belongs to the sheet layout, with zero money
                // and no kakei link.
                newrow = dt.NewRow();
                newrow["iday"] = 0;
                newrow["title"] = title;
                newrow["money"] = 0;
                newrow["ctype"] = ctype;
                newrow["dsp"] = row;
                newrow["memo"] = memo;
                newrow["kakei"] = 0;
                dt.Rows.Add(newrow);
            }
            else
            {
                newrow = dt.Rows[0];
                newrow["memo"] = memo;
            }
            UpdateDataTable(dt, "salary");
        }
        public DataTable GetSalarySheet(string title)
        {
            // Layout rows of the sheet in display order; ctype below 8 leaves out the kakei-linked
            // rows.
            return GetTable("SELECT * " 
                + "From salary "
                + "Where (ctype < 8) and (iday=0) and (title=" + SafeSQLStr(title) + ") Order By dsp");
        }
        public DataTable GetSalarySheet(string title, string itemname)
        {
            // Same as the layout list but limited to ctype below 3 and the row whose memo equals
            // itemname.
            return GetTable("SELECT * "
                + "From salary "
                + "Where (ctype < 3) and (iday=0) and (title=" + SafeSQLStr(title) + ") and (memo=" + SafeSQLStr(itemname) + ") Order By dsp");
        }
        public DataTable GetSalaryData(DateTime atday, string title)
        {
            DataTable t;
            // Within one date, ctype descending puts a column title row (ctype 4) ahead of that
            // date's value rows.
            t = GetTable("SELECT * "
                + "From salary "
                + "Where (ctype<=4) and (iday>=" + atday.ToOADate().ToString() + ") and (title=" + SafeSQLStr(title) + ") Order By iday, ctype desc");
            ConvertDateColumn(t);
            return t;
        }
        public DataTable GetSalaryData(string title, int row)
        {
            DataTable t;
            // Returns one display row across all dates, the layout row included since its iday is
            // 0.
            t = GetTable("SELECT * "
                + "From salary "
                + "Where (ctype<=4) and (dsp=" + row.ToString() + ") and (title=" + SafeSQLStr(title) + ") Order By iday, ctype desc");
            ConvertDateColumn(t);
            return t;
        }
        /// <summary>
        /// Returns the day after the latest row dated before d, but never earlier than d2.
        /// </summary>
        public DateTime GetSalaryDataBeforeColumn(string title, DateTime d)
        {
            DataTable t;
            t = GetTable("SELECT * " +
                "FROM  salary " +
                "WHERE title=" + SafeSQLStr(title) + " " +
                "AND iday<" + d.ToOADate().ToString() + " " +
                "ORDER BY iday DESC");
            // d2 is the 2nd of the month before d. For example, 2024-05-20 becomes 05-01, then
            // 04-01 and then 2024-04-02.
            var d2 = d.AddDays(-d.Day + 1).AddMonths(-1).AddDays(1);
            if (t.Rows.Count == 0)
            {
                d = d2;
            }
            else
            {
                // Example with d = 2024-05-20: a latest row on 2024-04-10 gives 2024-04-11, which
                // is kept. A latest row on 2023-12-01 gives 2023-12-02, which is raised to
                // 2024-04-02. If only layout rows exist, iday 0 gives 1899-12-31 and d2 is
                // returned.
                d = DateTime.FromOADate(Convert.ToInt32((t.Rows[0])["iday"]));
                d = d.AddDays(1);
                if (d < d2)
                {
                    d = d2;
                }
            }
            return d;
        }
        public DataTable GetSalaryYearTotal(DateTime sd, DateTime ed, string title)
        {
            // Sums money per display row for rows with ctype below 2 and no kakei link, with sd
            // and ed both inclusive. The result has one summoney row per dsp in display order.
            return GetTable("SELECT Sum(salary.money) AS summoney, salary.dsp "
                + "From salary "
                + "Where (kakei=0) And (salary.ctype<2) And  (salary.iday>=" + sd.ToOADate().ToString()
                + ") And (salary.iday<= " + ed.ToOADate().ToString() + ") And (salary.title=" + SafeSQLStr(title) + ") "
                + "GROUP BY salary.dsp ORDER BY salary.dsp;");
        }
        ///家計簿項目から削除
        public void DeleteSalarySheetRow(string title, int row)
        {
            // Removes every unlinked row at this position, layout row and dated values alike. Rows
            // after it then move up one, so positions stay contiguous.
            DBExec("DELETE "
                + " * "
                + "From salary "
                + "WHERE title=" + SafeSQLStr(title) + " AND kakei=0 AND dsp=" + row.ToString());
            // 行の表示位置
            UpdateSalaryDispPos(row, title, "-1");
        }
        public void DeleteSalarySheet(string title)
        {
            // Removes the whole sheet: layout, values and kakei-linked rows of the title.
            DBExec("DELETE "
                + " * "
                + "From salary "
                + "WHERE title=" + SafeSQLStr(title));
        }
        public void RenameSalarySheet(string oldtitle, string newtitle)
        {
            // Every row of the old title moves to the new one, so all rows of a sheet stay
            // together under one title.
            DBExec("UPDATE salary SET title=" + SafeSQLStr(newtitle) + "  WHERE title=" + SafeSQLStr(oldtitle));
        }
        public void DeleteSalaryData(int id)
        {
            // Deletes a single row by its id.
            DBExec("DELETE * FROM salary WHERE id=" + id.ToString());
        }
        /// BonusColがtrueのときボーナス列も含めて、falseの時通常列のみ削除
        public void DeleteSalaryData(DateTime d, string title, bool WithBonusCol = true)
        {
            // true deletes rows of the date with ctype up to 4; false stops at 3, keeping that
            // date's ctype-4 rows. In Access SQL, DELETE with a field list still removes whole
            // rows.
            string q = WithBonusCol ? "4":"3";
            DBExec("DELETE DISTINCTROW "
                + "salary.dsp, "
                + "salary.title "
                + "From salary "
                + "WHERE (salary.iday=" + d.ToOADate().ToString()
                + ") AND (salary.title=" + SafeSQLStr(title) + ") and (ctype<=" + q +")");
        }
        public void DeleteSalaryData4kakei(DateTime d, string title)
        {
            // Deletes only the kakei-linked rows (ctype 8 and above) of one date column, leaving
            // its typed values.
            DBExec("DELETE "
                + "salary.ctype, "
                + "salary.iday, "
                + "salary.title, "
                + "* "
                + "From salary "
                + "WHERE (((salary.ctype)>=8) "
                + "AND ((salary.iday)=" + d.ToOADate().ToString()
                + ") AND ((salary.title)=" + SafeSQLStr(title) + "));");
        }
        /// <summary> ////////////////////////////////////////////////////////////////////////
        /// 集計表の通常列、ボーナス列のデータを他の月へコピーする
        /// <summary>
        public void CopySalaryData(DateTime d0, DateTime d2, int outr, string title)
        {
            // Copies the rows dated d0 with ctype below 4 and dsp up to outr into date d2. kakei
            // is negated on the copy, so 0 stays 0 and a link 5 becomes -5. Rows already at d2 are
            // not removed first.
            DBExec("INSERT INTO salary ( "
                + "ctype, "
                + "dsp, "
                + "kakei, "
                + "[money], "
                + "[memo], "
                + "title, "
                + "iday ) "
                + "SELECT DISTINCTROW salary.ctype, "
                + "salary.dsp, -[kakei] AS kakei0, "
                + "salary.money, "
                + "salary.memo, "
                + "salary.title, "
                + "" + d2.ToOADate().ToString() + " AS newday "
                + "From salary "
                + "WHERE (((salary.dsp)<=" + outr.ToString()
                + ") AND ((salary.title)=" + SafeSQLStr(title) 
                + ") AND ((salary.iday)=" + d0.ToOADate().ToString()
                + ") And (salary.ctype<4));");
        }
        /// <summary>
        /// Writes one cell of a sheet and returns the UpdateDataTable result. With kakei 0 the cell
        /// is found by title, position and date; with a kakei id it is found by that id alone.
        /// </summary>
        public int WriteSalaryData(string title, int row, int ctype, DateTime atdate, string data, int kakei = 0)
        {
            DataTable dt;
            if (kakei == 0)
            {
                dt = GetTable("SELECT * FROM salary WHERE (title=" + SafeSQLStr(title)
                    + ") and (dsp=" + row.ToString() + ") and (iday=" + atdate.ToOADate().ToString() + ") and (ctype<3)");
            }
            else
            {
                dt = GetTable("SELECT * FROM salary WHERE kakei=" + kakei.ToString());
            }
            DataRow newrow;
            if (dt.Rows.Count == 0)
            {
                // A missing cell is created with zero money and an empty memo, so only the field
                // chosen below carries the new value.
                newrow = dt.NewRow();
                newrow["title"] = title;
                newrow["iday"] = atdate.ToOADate();
                newrow["Money"] = 0;
                newrow["kakei"] = kakei;
                newrow["dsp"] = row;
                newrow["ctype"] = ctype;
                newrow["memo"] = "";
                dt.Rows.Add(newrow);
            }
            else
            {
                newrow = dt.Rows[0];
            }
            if (ctype < 2)
            {
                // ctype below 2 stores data as a whole amount rounded half away from zero, so
                // "12.5" gives 13 and "-12.5" gives -13. Text that is not a number throws
                // FormatException.
                newrow["Money"] = Convert.ToInt32(Math.Round(Convert.ToDouble(data), MidpointRounding.AwayFromZero));
            }
            else
            {
                newrow["memo"] = data;
            }
            return UpdateDataTable(dt, "salary");
        }
        public void UpdateSalaryInsert(DateTime sd, DateTime ed, string title, string columntitle)
        {
            // Every row of the title dated from sd up to but not including ed moves one day later,
            // making room at sd. For example, sd 45422 and ed 45425 move days 45422, 45423 and
            // 45424 to 45423, 45424 and 45425.
            DBExec("UPDATE DISTINCTROW salary SET salary.iday = [iday]+1 WHERE (((salary.title)=" + SafeSQLStr(title) + ") AND (salary.iday>=" + sd.ToOADate().ToString() 
                + ") And (salary.iday<" + ed.ToOADate().ToString() + "));");
            // With positive ids this returns no rows, giving an empty table with salary's columns
            // to add the new row to.
            DataTable dt = GetTable("SELECT  * FROM salary WHERE id < 0");
            DataRow ad = dt.NewRow();
            ad["iday"] = sd.ToOADate();
            ad["title"] = title;
            ad["money"] = 0;
            ad["kakei"] = 0;
            ad["dsp"] = 0;
            // The new column at sd is a ctype 4 row whose memo holds the column title.
            ad["ctype"] = 4;
            ad["memo"] = columntitle;
            dt.Rows.Add(ad);
            UpdateDataTable(dt, "salary");
        }
        public void UpdateSalaryDelete(DateTime sd, DateTime ed, string title)
        {
            // Rows strictly between sd and ed move one day earlier; rows dated sd itself are not
            // touched by this update.
            DBExec("UPDATE DISTINCTROW salary SET salary.iday = [iday]-1 WHERE (((salary.title)=" + SafeSQLStr(title) + ") AND (salary.iday>" + sd.ToOADate().ToString()
                + ") And (salary.iday<" + ed.ToOADate().ToString() + "));");
        }
        public DataTable GetSalaryKakeiData(DateTime? atday, string title)
        {
            string w = "";
            // A null atday returns linked entries for every date of the sheet.
            if (atday != null)
            {
                w = " AND salary.iday=" + ((DateTime)atday).ToOADate().ToString();
            }
            DataTable t;
            // The inner joins keep only salary links whose kakei id is found in kakeilist4 and
            // whose bank is in bankTBL. bankTBL's dsprow is returned with each entry.
            t = GetTable("SELECT salary.kakei, salary.title, kakeilist4.*, bankTBL.dsprow "
                + "FROM (kakeilist4 "
                + "INNER JOIN bankTBL "
                + "ON kakeilist4.bank = bankTBL.bank ) "
                + "INNER JOIN salary "
                + "ON  kakeilist4.id=salary.kakei "
                + "WHERE salary.title=" + SafeSQLStr(title) + w
                );
            ConvertDateColumn(t);
            return t;
        }
        public void DeleteSalaryKakeiData(int kakei)
        {
            // Removes every salary row linked to this kakei id.
            DBExec("DELETE * FROM salary WHERE kakei=" + kakei.ToString());
        }
        /// <summary> ////////////////////////////////////////////////////////////////////////
        /// 利用者台帳
        /// <summary>
        public DataTable GetUsedTable(string sheetname, string itemname, DateTime? sd, DateTime? ed)
        {
            string widx = "itemname=''";
            string wday = "";
            if (sheetname != "")
            {
                widx = "sheetname=" + SafeSQLStr(sheetname);
                if (itemname != null)
                {
                    if (itemname != "")
                    {
                        widx += " AND itemname=" + SafeSQLStr(itemname);
                    }
                    else
                    {
                        widx += " AND itemname<>''";
                    }
                }
            }
            if (ed == null)
            {
                // For example, GetUsedTable() yields itemname='' AND cday=0 ORDER BY dsprow,
                // usedid, which lists every tab in display order.
                wday = "cday=0  ORDER BY dsprow,  usedid ";
            }
            else
            {
                if (sd == null)
                {
                    wday = "cday>0 AND cday<" + ((DateTime)ed).ToOADate().ToString() +
                     " ORDER BY cday DESC";
                }
                else
                {
                    wday = "cday>=" + ((DateTime)sd).ToOADate().ToString() + "  AND cday<" + ((DateTime)ed).ToOADate().ToString() +
                        " ORDER BY cday DESC";
                }
            }
            DataTable t;
            t = GetTable("SELECT * FROM monused WHERE " + widx + "  AND " + wday);
            // cdate is added and filled from cday before ConvertDateColumn runs on the table.
            t.Columns.Add(new DataColumn("cdate", typeof(DateTime)));
            foreach (DataRow dr in t.Rows)
            {
                dr["cdate"] = dr["cday"];
            }
            ConvertDateColumn(t);
            return t;
        }
        public DataTable GetUsedTable()
        {
            return GetUsedTable("", "", null, null);
        }
        public DataTable GetUsedMaxDate(string sheetname)
        {
            // Returns one row whose cdaymax is the latest dated reading of the sheet.
            return GetTable("SELECT max(cday) as cdaymax  FROM monused WHERE cday>0 AND sheetname=" + SafeSQLStr(sheetname));
        }
        public DataTable GetUsedKakei(string sheetname)
        {
            // Lists the purchases linked to the sheet through positive kakei values, newest
            // settlement day first, with their category names.
            return GetTable("SELECT komokuname,utiwake,bank,memo,shop,kakei.comment,kakei.cday "
                + "FROM (monused INNER JOIN kakei ON monused.kakei=kakei.id) INNER JOIN komokuTBL ON kakei.komoku=komokuTBL.komoku "
                + "WHERE sheetname=" + SafeSQLStr(sheetname) + " AND kakei>0 ORDER BY kakei.cday desc");
        }
        public DataTable GetUsedOldSheet()
        {
            // Definition rows that have no sheet name yet, in display order; UpdateUsedOldTable
            // assigns them to sheets.
            return GetTable("SELECT * FROM monused WHERE sheetname='' AND cday=0 ORDER BY dsprow");
        }
        public void WriteUsedItemname(string sheetname, string itemname0, string itemname, int n)
        {
            // An empty old name adds a new item definition at display row n. Otherwise every row
            // of that item in the sheet is renamed, dated readings included, so readings follow
            // the new name.
            if (itemname0 == "")
            {
                DBExec("INSERT INTO monused (sheetname, itemname, cday, quantity, unit,[money], kakei, dsprow)"
                    + " VALUES (" + SafeSQLStr(sheetname) + "," + SafeSQLStr(itemname) + ",0,0,'',0,0," + n.ToString() + ")");
            }
            else
            {
                DBExec("UPDATE monused SET itemname=" + SafeSQLStr(itemname)
                + " WHERE sheetname=" + SafeSQLStr(sheetname) + " AND itemname=" + SafeSQLStr(itemname0));
            }
        }
        public void WriteUsedUnit(string sheetname, string itemname, string unit)
        {
            // The unit is kept only on the item's definition row (cday 0).
            DBExec("UPDATE monused SET unit=" + SafeSQLStr(unit) 
                + " WHERE cday=0 AND sheetname=" + SafeSQLStr(sheetname) + " AND itemname=" + SafeSQLStr(itemname) );
        }
        public void WriteUsedGraphDraw(string sheetname, string itemname, bool draw)
        {
            // The definition row's quantity holds the graph flag as 1 or 0.
            DBExec("UPDATE monused SET quantity=" + (draw ? 1 : 0).ToString()
                + " WHERE cday=0 AND sheetname=" + SafeSQLStr(sheetname) + " AND itemname=" + SafeSQLStr(itemname));
        }
        public void WriteUsedValue(string sheetname, string itemname, DateTime d, double v)
        {
            // setData1Record receives a where clause for the reading of this item on date d, a
            // full insert statement for a new row, and the set clause quantity = v, with usedid as
            // the key column.
            string w = "cday=" + d.ToOADate().ToString() + " AND sheetname=" + SafeSQLStr(sheetname) + " AND itemname=" + SafeSQLStr(itemname);
            string i = "INSERT INTO monused(sheetname, itemname, cday, quantity, unit,[money], kakei, dsprow) " + " VALUES (" + SafeSQLStr(sheetname) + "," + SafeSQLStr(itemname) + "," + d.ToOADate().ToString() + "," + v.ToString() + ",'',0,0,0)";
            string u = "quantity=" + v.ToString();
            setData1Record("monused", w, i, u, "usedid");
        }
        public void WriteUsedValue(string sheetname, DateTime d0,DateTime d)
        {
            // Moves every row of the sheet dated d0 to date d, changing the date of a whole column
            // of readings.
            DBExec("UPDATE monused SET cday=" + d.ToOADate().ToString()
                + " WHERE cday=" + d0.ToOADate().ToString() + " AND sheetname=" + SafeSQLStr(sheetname) );
        }
        public void UpdateUsedOldTable(string sheetname)
        {
            // Rows with a blank sheet name whose item contains sheetname are assigned to that
            // sheet with the sheet name cut out of the item. For example, sheet Gas turns item
            // "Gas usage" into " usage" and item "Gas" into "".
            DBExec("UPDATE monused SET sheetname=" + SafeSQLStr(sheetname) + ", itemname=Replace(itemname," + SafeSQLStr(sheetname) + ",'') " +
                "WHERE sheetname='' AND itemname LIKE " + SafeSQLStr("%" + sheetname + "%"));
            // Items left empty by that cut then get the fixed name 基本料.
            DBExec("UPDATE monused SET itemname='基本料' WHERE sheetname=" + SafeSQLStr(sheetname) + " AND itemname=''");
        }
        public void UpdateUsedOldTable()
        {
            // Any rows still without a sheet name are gathered under the sheet その他.
            DBExec("UPDATE monused SET sheetname='その他' WHERE sheetname=''");
        }
        public void SetUsedKakei(int usedid,int kakei)
        {
            // Links one monused row to a kakei entry by its usedid.
            DBExec("UPDATE monused SET kakei=" + kakei.ToString() + " WHERE usedid=" + usedid.ToString());
        }
        public void WriteUsedKakei(string sheetname, DateTime d, int kakei)
        {
            // The sheet-level row for a date has an empty item name and dsprow 0 and carries that
            // date's kakei link; it is updated when present and inserted otherwise.
            string w = "cday=" + d.ToOADate().ToString() + " AND sheetname=" + SafeSQLStr(sheetname)
                        + " AND itemname='' AND dsprow=0";
            string i = "INSERT INTO monused(sheetname, itemname, cday, quantity, unit,[money], kakei, dsprow) " + " VALUES (" + SafeSQLStr(sheetname) + ",''," + d.ToOADate().ToString() + ",0,'',0," + kakei.ToString() + ",0)";
            string u = "kakei=" + kakei.ToString();
            setData1Record("monused", w, i, u, "usedid");
        }
        public void SetUsedDsprow(int usedid, int dsprow)
        {
            // Sets the display row of a single monused row by its usedid.
            DBExec("UPDATE monused SET dsprow=" + dsprow.ToString() + " WHERE usedid=" + usedid.ToString());
        }
        /// <summary>
        /// Repairs the tab rows (itemname '', cday 0) in four passes. It drops tab rows whose sheet
        /// name ends in a space, adds missing tab rows, renumbers tab rows 1..n, and deletes
        /// duplicate tab rows per sheet.
        /// </summary>
        public void CheckUsedSheet()
        {
            int n;
            DataTable mTb;
            // The length test finds names with leading or trailing spaces, so a cannot be empty in
            // the loop. Only names ending in a space are deleted.
            mTb = GetTable("SELECT usedid, sheetname FROM monused WHERE(((Len([sheetname]) - Len(Trim([sheetname]))) <> 0) AND((monused.itemname) = ''));");
            foreach (DataRow dr in mTb.Rows)
            {
                string a = dr["sheetname"].ToString();
                if (a.Substring(a.Length - 1) == " ")
                {
                    DBExec("DELETE FROM monused WHERE usedid = " + dr["usedid"].ToString());
                }
            }
            // タブがあって名前の行がないとき
            mTb = GetTable("SELECT sheetname, min(usedid) as uid FROM monused GROUP BY sheetname HAVING sheetname <> '' ORDER BY min(usedid)");
            foreach (DataRow tRow in mTb.Rows)
            {
                string a = (string)tRow["sheetname"];
                DataTable t = GetTable("SELECT * FROM monused WHERE sheetname=" + SafeSQLStr(a)
                    + " AND itemname='' AND cday=0");
                if (t.Rows.Count == 0)
                {
                    // A missing tab row is added with dsprow 999 so it sorts last until the
                    // renumbering pass below.
                    DBExec("INSERT INTO monused (sheetname,itemname,cday,quantity,unit,[money],kakei,dsprow)"
                        + " VALUES (" + SafeSQLStr(a) + ",'',0,0,'',0,0,999)");
                }
                t.Dispose();
            }
            // タブのdsprow整列
            mTb = GetTable("SELECT sheetname,dsprow FROM monused WHERE itemname='' AND cday=0 ORDER BY dsprow,usedid ");
            // For example, tab rows at dsprow 2, 5 and 999 become 1, 2 and 3. The update covers
            // every tab row of that sheet name, so duplicates receive the same number.
            n = 1;
            foreach (DataRow dr in mTb.Rows)
            {
                if (Convert.ToInt32(dr["dsprow"]) != n)
                {
                    DBExec("UPDATE monused SET dsprow=" + n.ToString() + " WHERE sheetname=" + SafeSQLStr((string)dr["sheetname"])
                        + " AND itemname='' AND cday=0");
                }
                n++;
            }
            mTb = GetTable("SELECT sheetname, usedid FROM monused WHERE itemname='' AND cday=0 ORDER BY sheetname, usedid;");
            string ts = "";
            foreach (DataRow dr in mTb.Rows)
            {
                // Sorted by sheet name and usedid, the first tab row of each sheet is kept and
                // later ones with the same name are deleted.
                if (ts ==(string)dr["sheetname"])                
                {
                    DBExec("DELETE FROM monused WHERE usedid=" + dr["usedid"].ToString());
                }
                else
                {
                    ts = (string)dr["sheetname"];
                }
            }
            mTb.Dispose();
        }
        public void DeleteUsed(string sheetname, DateTime d)
        {
            // Removes all rows of the sheet on date d, the sheet-level kakei row included.
            DBExec("DELETE FROM monused"
                + " WHERE sheetname=" + SafeSQLStr(sheetname) + " AND cday=" + d.ToOADate().ToString());
        }
        public void DeleteUsedItem(string sheetname, string itemname, int r)
        {
            // The item's definition at row r goes first, then its readings not linked to a kakei
            // entry. Definitions after r then move up one; linked readings are kept.
            DBExec("DELETE FROM monused"
                + " WHERE cday=0 AND sheetname=" + SafeSQLStr(sheetname) + " AND itemname=" + SafeSQLStr(itemname) + " AND dsprow=" + r.ToString());
            DBExec("DELETE FROM monused"
                + " WHERE cday>0 AND sheetname=" + SafeSQLStr(sheetname) + " AND itemname=" + SafeSQLStr(itemname) + " AND (kakei=0 OR kakei is null)");
            DBExec(
                "UPDATE monused SET monused.dsprow = [dsprow]-1 " +
                "WHERE  sheetname=" + SafeSQLStr(sheetname) 
                + " AND  dsprow>" + r.ToString() + " AND cday=0");
        }
        public void InsertUsedRow(string sheetname, int r)
        {
            // Opens a gap at display row r by moving definition rows at or after r down one.
            DBExec(
                "UPDATE monused SET monused.dsprow = [dsprow]+1 " +
                "WHERE  sheetname=" + SafeSQLStr(sheetname) + " AND  dsprow>=" + r.ToString() + " AND cday=0");
        }
        public void SwapUsedRow(string sheetname, string itemname1, string itemname2, int r1, int r2)
        {
            // item2 gets r1 and item1 gets r2 across all of each item's rows. If both names are
            // the same, the item ends at r2.
            DBExec("UPDATE monused SET dsprow=" + r1.ToString() + " WHERE sheetname=" + SafeSQLStr(sheetname) + " AND itemname=" + SafeSQLStr(itemname2));
            DBExec("UPDATE monused SET dsprow=" + r2.ToString() + " WHERE sheetname=" + SafeSQLStr(sheetname) + " AND itemname=" + SafeSQLStr(itemname1));
        }
        public void InsertUsedTab(string sheetname)
        {
            // A new tab row starts at dsprow 0; CheckUsedSheet later renumbers tabs from 1.
            DBExec("INSERT INTO monused (sheetname,itemname,cday,quantity,unit,[money],kakei,dsprow) VALUES (" + SafeSQLStr(sheetname) + ",'',0,0,0,0,0,0)");
        }
        public void MoveUsedRow(string sheetname, string itemname, string sheetname2)
        {
            // The moved item goes after the last definition row of the target sheet.
            int dsprow = GetTableValue("SELECT MAX(dsprow) FROM monused WHERE sheetname=" + SafeSQLStr(sheetname2) + " AND cday=0");
            string iname2 = "";
            int n = 0;
            DataTable t;
            do
            {
                // A name already used in the target sheet gets a numeric suffix: "Water" becomes
                // "Water1", then "Water2", until no definition row has it.
                t = GetTable("SELECT * FROM monused WHERE sheetname=" + SafeSQLStr(sheetname2) + " AND itemname=" + SafeSQLStr(itemname + iname2) + " AND cday=0");
                if (t.Rows.Count > 0)
                {
                    n++;
                    iname2 = n.ToString();
                }
            } while (t.Rows.Count > 0);
            // All rows of the item move, dated readings included, so its history follows it to the
            // new sheet.
            DBExec("UPDATE monused SET sheetname=" + SafeSQLStr(sheetname2) + ", itemname=" + SafeSQLStr(itemname + iname2) + ", dsprow=" + (dsprow + 1).ToString()
                + " WHERE sheetname=" + SafeSQLStr(sheetname) + " AND itemname=" + SafeSQLStr(itemname));
        }
        public void DeleteUsedTab(string sheetname)
        {
            // Removes the tab with every item and reading it holds.
            DBExec("DELETE * FROM monused WHERE sheetname=" + SafeSQLStr(sheetname));
        }
        /// <summary> ////////////////////////////////////////////////////////////////////////
        /// 購入メール一覧
        /// <summary>
        public DataTable GetBuyMailTable(string wsql = "")
        {
            if (wsql != "")
            {
                // wsql is wrapped in parentheses and joined with AND, so an OR inside it cannot
                // widen the dsprow = 1 filter.
                wsql = " AND (" + wsql + ")";
            }
            // Returns at most 20 rows with dsprow 1, newest sday first.
            return GetTable("SELECT TOP 20 * FROM buymail WHERE dsprow = 1 " + wsql + " order by sday desc");
        }
        public DataTable GetBuyMailTable(DateTime d)
        {
            // Returns up to 20 rows of one sday in dsprow order.
            return GetTable("SELECT TOP 20 * FROM buymail WHERE sday=" + d.ToOADate().ToString() + " order by dsprow");
        }
        public void WriteBuyMailTable(DataTable dt)
        {
            // Writes back whatever added, changed or deleted rows dt holds into buymail.
            UpdateDataTable(dt, "buymail");
        }
        public void DeleteBuyMail()
        {
            // Empties the buymail table completely.
            DBExec("DELETE * FROM buymail");
        }
        /// <summary> ////////////////////////////////////////////////////////////////////////
        /// 日記
        /// <summary>
        public itemDiary getDiary(DateTime d)
        {
            // Looks up and dates the entry by the same day.
            return getDiary(d, d);
        }
        public itemDiary getDiary(DateTime d, DateTime d0)
        {
            // The entry is looked up by d but starts dated d0. When no row matches, an empty entry
            // dated d0 is returned; otherwise FromRowData fills it from the first row.
            var item = new itemDiary();
            item.date = d0;
            string q = item.GetFindSQL(d);
            DataTable dt = GetTable(q);
            if (dt.Rows.Count > 0)
            {
                item.FromRowData(dt.Rows[0]);
            }
            dt.Dispose();
            return item;
        }
        public DataTable getDiaryRange()
        {
            string q = "SELECT TOP 1 * FROM Diary";
            DataTable dt = GetTable(q);
            // The aggregate returns one row; on an empty Diary table both values are DBNull.
            q = "SELECT MAX([date]) as maxday, MIN([date]) as minday FROM Diary";
            dt = GetTable(q);
            // With no entries, both ends become today's OA date, so the caller always receives a
            // usable range.
            if (dt.Rows[0]["minday"] == DBNull.Value)
            {
                dt.Rows[0]["minday"] = DateTime.Today.ToOADate();
                dt.Rows[0]["maxday"] = DateTime.Today.ToOADate();
            }
            // maxday and minday are given to ConvertDateColumn as sources for the maxdate and
            // mindate columns.
            ConvertDateColumn(dt,"maxday", "maxdate");
            ConvertDateColumn(dt,"minday", "mindate");
            return dt;
        }
    }
}
