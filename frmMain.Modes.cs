/*
 * The main window's views. set_main draws the view of mainmode around atday: the month
 * calendar (ssCalen), or the item grid fgMain with the balance list fgSub under it — 日計 (the week
 * of atday day by day and its total), 月計 (months and the year total), 年計 (YearLine years), 予算
 * (monthly budgets and the year budget) and 診断 (this month against its budget and past months).
 * Grid rows are the items' dsprow (setup_row); each data column keeps its date in UserData. Amounts
 * come from the calc table: mmode 0 day, 1 month, 2 budget, 4 year, 6 year budget, keyed by day, cut
 * month, or 1 January of the year the fiscal year starts in. Balances are getTotal at the period end.
 * Also the handlers that switch the mode, choose what is shown and remember collapsed groups.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;

namespace mom10
{
    public partial class frmMain : Form
    {
        /// <summary>The column date (or calendar day) of atday in the view shown; SetFocusLine frames it.</summary>
        private DateTime focusday;
        /// <summary>
        /// Indexed by (int)DayOfWeek, so index 0 is Sunday.
        /// </summary>
        private static readonly string[] YOUBI = { "日", "月", "火", "水", "木", "金", "土" };

        //--------------------------
        // 画面の作成
        //--------------------------

        /* 表示モードに合わせてメイン画面を作る */
        private void set_main()
        {
            // When the database is not open, nothing is redrawn and the previous view stays on
            // screen.
            if (!M10.m10d.CheckOpenDB()) return;
            // The calendar panel and the grid panel are shown one at a time.
            bool calen = mainmode == M10data.MainModeNum.カレンダー;
            pnlCalen.Visible = calen;
            pnlBase.Visible = !calen;
            // Each mode's menu item and its two toolbar buttons share one check state, so only the
            // current mode's three controls are checked.
            mnuModeCalen.Checked = tbModeCalen.Checked = tbmCalendar.Checked = calen;
            mnuModeWeek.Checked = tbModeWeek.Checked = tbmNikkei.Checked = mainmode == M10data.MainModeNum.日計;
            mnuModeMonth.Checked = tbModeMon.Checked = tbmGekkei.Checked = mainmode == M10data.MainModeNum.月計;
            mnuModeYear.Checked = tbModeYear.Checked = tbmNenkei.Checked = mainmode == M10data.MainModeNum.年計;
            mnuModeBudgets.Checked = tbModeBudgets.Checked = tbmBudgets.Checked = mainmode == M10data.MainModeNum.予算;
            mnuModeDiag.Checked = tbModeShindan.Checked = tbmShindan.Checked = mainmode == M10data.MainModeNum.診断;
            tbmMainMode.Text = GetMainModeString();
            tbbEvent.Visible = calen;
            // The wait cursor stays on while the chosen view is built and is reset after it.
            Cursor = Cursors.WaitCursor;
            switch (mainmode)
            {
                case M10data.MainModeNum.日計: set_weekmode(); break;
                case M10data.MainModeNum.月計: set_monthmode(); break;
                case M10data.MainModeNum.年計: set_yearmode(); break;
                case M10data.MainModeNum.予算: set_budgetsmode(); break;
                case M10data.MainModeNum.診断: set_shindan(); break;
                // カレンダー and any mode not listed above both draw the calendar.
                default: set_calendar(); break;
            }
            Cursor = Cursors.Default;
        }

        /* 日計：atday を含む週（WeekTop 曜日から7日）の日ごとの金額、8列目は週計。日記行に日記の題 */
        private void set_weekmode()
        {
            // WeekTop runs from 1 to 7, so wt runs from 0 to 6 and matches the numbering of
            // DayOfWeek, where Sunday is 0.
            int wt = M10.m10d.WeekTop - 1;          // 1=日曜 … 7=土曜
            // Steps back to the week's first day; with WeekTop 2 (Monday, wt 1) and atday a
            // Thursday (4), (4 - 1 + 7) % 7 = 3, so wtopday is the Monday three days earlier, and
            // the + 7 keeps the result non-negative.
            wtopday = atday.AddDays(-(((int)atday.DayOfWeek - wt + 7) % 7));
            focusday = atday;
            // Seven day columns plus column 8 for the week total.
            setcols(8);
            for (int c = 1; c <= 7; c++)
            {
                DateTime d = wtopday.AddDays(c - 1);
                fgMain.Cols[c].UserData = d;
                fgMain.Cols[c].Caption = d.ToString("M/d") + "(" + YOUBI[(int)d.DayOfWeek] + ")";
                fgMain.GetCellRange(0, c).Style = fgMain.Styles[daystyle(d)];
            }
            fgMain.Cols[8].Caption = "週計";
            // Holds one week total per grid row, indexed by dsprow.
            long[] wk = new long[fgMain.Rows.Count];
            // Reads the day amounts (mode 0) for the range from wtopday to the day after the
            // week's seventh day.
            DataTable t = M10.m10d.GetCalc(wtopday, wtopday.AddDays(7), 0);
            foreach (DataRow rw in t.Rows)
            {
                int r = Convert.ToInt32(rw["dsprow"]);
                long mo = Convert.ToInt64(rw["money"]);
                // Row 0 is the header and the last row is the diary row, so amounts go only into
                // rows 1 to Count - 2; zero amounts leave the cell empty.
                if (r <= 0 || r >= fgMain.Rows.Count - 1 || mo == 0) continue;
                // The column comes from the day offset: a row dated wtopday + 2 goes into column
                // 3.
                setmoneycell(fgMain, r, (DateTime.FromOADate(Convert.ToDouble(rw["cday"])) - wtopday).Days + 1, mo);
                wk[r] += mo;
            }
            t.Dispose();
            for (int r = 1; r < wk.Length; r++)
            {
                // Only non-zero week totals are written, so an empty week leaves column 8 blank.
                if (wk[r] != 0) setmoneycell(fgMain, r, 8, wk[r]);
            }
            foreach (DataRow rw in M10.m10d.getDiaryTable(wtopday, wtopday.AddDays(6)).Rows)
            {
                itemDiary dy = new itemDiary();
                dy.FromRowData(rw);
                // The last grid row is the diary row; title and title2 are joined with a space,
                // and Trim removes the space when either is empty.
                fgMain[fgMain.Rows.Count - 1, (dy.date - wtopday).Days + 1] = (dy.title + " " + dy.title2).Trim();
            }
            for (int c = 1; c <= 8; c++)
            {
                // Column c gets balances before the day after its own day, so each column shows
                // the balance at the end of that day; column 8 uses Math.Min(8, 7) = 7, giving the
                // same day as column 7, the week's end.
                setsubcol(c, wtopday.AddDays(Math.Min(c, 7)), true);
            }
            endgrid();
        }

        /* 月計：締め月ごとの金額と、atday の年度計 */
        private void set_monthmode()
        {
            // Mode 1 gives actual monthly amounts and mode 4 the fiscal-year total.
            set_months(1, 4);
        }

        /* 予算：締め月ごとの予算と年度予算（最後の列） */
        private void set_budgetsmode()
        {
            // Mode 2 gives monthly budgets and mode 6 the fiscal-year budget.
            set_months(2, 6);
        }

        /* 締め月ごとに mmode の金額、最後の列に atday の年度の ymode の金額 */
        private void set_months(int mmode, int ymode)
        {
            // monthlist also sets focusday to atday's cut month and mtopday to the first listed
            // month.
            DateTime[] ms = monthlist();
            setcols(ms.Length + 1);
            // One query covers every listed month, from the first cut month to the day after the
            // last; setmonthdata picks each column's rows out of it by cday.
            DataTable t = M10.m10d.GetCalc(ms[0], ms[ms.Length - 1].AddDays(1), mmode);
            for (int i = 0; i < ms.Length; i++)
            {
                setmonthdata(i + 1, ms[i], monthcaption(ms[i]), mmode, t);
            }
            t.Dispose();
            // The year column uses the fiscal-year key of focusday, which monthlist has just set.
            DateTime y = yearkey(focusday);
            // Passing null makes setmonthdata read the year amounts itself; the caption contains
            // 年, which is how SetFocusLine finds this column as the start of the totals.
            setmonthdata(ms.Length + 1, y, M10.m10d.getCalendarYearString(y, "", "年") + "度計", ymode, null);
            endgrid();
        }

        /* 年計：atday の年度で終わる YearLine 年分の年度ごとの金額 */
        private void set_yearmode()
        {
            int n = M10.m10d.YearLine;
            // With YearTop 4, a cut month of February 2024 is before month 4, so focusday becomes
            // 1 January 2023.
            focusday = yearkey(M10.m10d.getCutmon(atday));
            // With n = 5 and focusday 1 January 2023, the first column is 2019 and the columns run
            // 2019 to 2023.
            ytopday = focusday.AddYears(1 - n);
            setcols(n);
            // One year-mode query covers all n years; each column selects its own rows from it.
            DataTable t = M10.m10d.GetCalc(ytopday, focusday.AddDays(1), 4);
            for (int i = 0; i < n; i++)
            {
                DateTime y = ytopday.AddYears(i);
                setmonthdata(i + 1, y, M10.m10d.getCalendarYearString(y, "", "年") + "度", 4, t);
            }
            t.Dispose();
            endgrid();
        }

        /* 診断：atday の締め月について、前年同月・前月・過去12か月平均の実績、予算(4列)、実績(5列)、予算残高(6列) */
        private void set_shindan()
        {
            DateTime m = M10.m10d.getCutmon(atday);
            focusday = m;
            setcols(6);
            // One month-mode query runs from the same month a year earlier up to the day after m,
            // and feeds columns 1, 2, 5 and the average.
            DataTable t = M10.m10d.GetCalc(m.AddYears(-1), m.AddDays(1), 1);
            setmonthdata(1, m.AddYears(-1), "前年同月", 1, t);
            setmonthdata(2, m.AddMonths(-1), "前月", 1, t);
            long[] av = new long[fgMain.Rows.Count];
            foreach (DataRow rw in t.Rows)
            {
                int r = Convert.ToInt32(rw["dsprow"]);
                // Only rows dated before m are summed, so the twelve cut months from m minus 12 to
                // m minus 1 go into the average and m itself is left out.
                if (r > 0 && r < av.Length && DateTime.FromOADate(Convert.ToDouble(rw["cday"])) < m) av[r] += Convert.ToInt64(rw["money"]);
            }
            fgMain.Cols[3].Caption = "12か月平均";
            // Column 3 is not filled by setmonthdata, so its caption and date are set here by
            // hand.
            fgMain.Cols[3].UserData = m.AddYears(-1);
            for (int r = 1; r < av.Length - 1; r++)
            {
                // Integer division truncates toward zero: a twelve-month sum of 12,345 shows as
                // 1,028, and a sum under 12 in magnitude leaves the cell empty.
                if (av[r] / 12 != 0) setmoneycell(fgMain, r, 3, av[r] / 12);
            }
            // zan is false, so column 3 gets only the income-minus-expense row and no balances.
            setsubcol(3, DateTime.MinValue, false);
            // A null table makes setmonthdata read the budget for m itself.
            setmonthdata(4, m, m.Month + "月予算", 2, null);
            setmonthdata(5, m, m.Month + "月実績", 1, t);
            t.Dispose();
            setbudgetszan(6, 5, m);
            endgrid();
        }

        /* カレンダー：atday の月の6週分。各日の収入・支出、祝日、日記、写真と、見出しにその月の行事メモ */
        private void set_calendar()
        {
            DateTime m1 = new DateTime(atday.Year, atday.Month, 1);
            int wt = M10.m10d.WeekTop - 1;
            // The first cell is the week's first day on or before the 1st of the month, computed
            // the same way as in set_weekmode.
            DateTime top = m1.AddDays(-(((int)m1.DayOfWeek - wt + 7) % 7));
            mtopday = m1;
            focusday = atday;
            bool din = M10.m10d.CalenInTotalDisp, dout = M10.m10d.CalenOutTotalDisp;
            // Diary rows are keyed by date so each of the 42 cells can look up its own entry; a
            // later row for the same date replaces an earlier one.
            Dictionary<DateTime, DataRow> diary = new Dictionary<DateTime, DataRow>();
            foreach (DataRow rw in M10.m10d.getDiaryTable(top, top.AddDays(41)).Rows)
            {
                diary[DateTime.FromOADate(Convert.ToDouble(rw["date"]))] = rw;
            }
            // 42 cells are 6 weeks of 7 days; cell i sits at row i / 7 and column i % 7, so i = 17
            // is row 2, column 3.
            for (int i = 0; i < 42; i++)
            {
                DateTime d = top.AddDays(i);
                clsCalenCell cc = new clsCalenCell(d);
                cc.diary.date = d;
                if (diary.ContainsKey(d)) cc.diary.FromRowData(diary[d]);
                cc.holidaystr = Holiday.GetHoliday(d).name;
                // "my" marks a personal holiday, but only on days that are not public holidays.
                if (cc.holidaystr == "" && M10.m10d.CheckMyHoliday(d)) cc.holidaystr = "my";
                // Days from the neighbouring months are flagged, and the line below gives them a
                // grey background.
                cc.outarea = d.Month != m1.Month;
                cc.displayin = din;
                cc.displayout = dout;
                cc.active = d == atday;
                cc.DiaryPicture = M10.m10d.getDiaryPicture(d);
                sssC.Cells[i / 7, i % 7].Value = cc;
                sssC.Cells[i / 7, i % 7].BackColor = cc.outarea ? Color.FromArgb(236, 236, 236) : Color.White;
            }
            for (int c = 0; c < 7; c++)
            {
                sssC.ColumnHeader.Cells[0, c].Value = YOUBI[(wt + c) % 7];
            }
            // Of the day amounts, only the income and expense rows (kinout[0] and kinout[1]) are
            // put into the cells.
            DataTable t = M10.m10d.GetCalc(top, top.AddDays(42), 0);
            foreach (DataRow rw in t.Rows)
            {
                int r = Convert.ToInt32(rw["dsprow"]);
                if (r != kinout[0] && r != kinout[1]) continue;
                // The day offset from top picks the cell, using the same row and column mapping as
                // above.
                int i = (DateTime.FromOADate(Convert.ToDouble(rw["cday"])) - top).Days;
                clsCalenCell cc = (clsCalenCell)sssC.Cells[i / 7, i % 7].Value;
                if (r == kinout[0]) cc.inmoney = Convert.ToInt64(rw["money"]);
                else cc.outmoney = Convert.ToInt64(rw["money"]);
            }
            t.Dispose();
            // atday lies in the shown month, so its offset falls within the 42 cells.
            int a = (atday - top).Days;
            sssC.SetActiveCell(a / 7, a % 7);
            sssCalenHead.Cells[0, 0].Value = M10.m10d.getCalendarYearString(m1, "", "年");
            sssCalenHead.Cells[1, 0].Value = m1.Month + "月";
            DataTable ye = M10.m10d.GetYearEvent(m1);
            // Each CALENMEMOCELL value packs row * 10 + column, so a value of 13 writes to row 1,
            // column 3; the memos come from the first row of the month's event table, or are empty
            // when there is none.
            for (int i = 0; i < CALENMEMOCELL.Length; i++)
                sssCalenHead.Cells[CALENMEMOCELL[i] / 10, CALENMEMOCELL[i] % 10].Value = ye.Rows.Count > 0 ? M10.NZ(ye.Rows[0]["memo" + (i + 1)]) : "";
            ye.Dispose();
            sssCalenHead.Cells[1, 9].Value = din;
            sssCalenHead.Cells[2, 9].Value = dout;
            // Fills the header with the running totals up to atday.
            set_calencalc(atday);
            // The resize handler is called directly so the rows and columns fit the current client
            // area without waiting for a resize event.
            ssCalen_Resize(ssCalen, EventArgs.Empty);
            ssCalen.Invalidate();
        }

        /* カレンダーの見出しに、月初めから day までの収入・支出の累計 */
        private void set_calencalc(DateTime day)
        {
            long mi = 0, mo = 0;
            for (int i = 0; i < 42; i++)
            {
                clsCalenCell cc = sssC.Cells[i / 7, i % 7].Value as clsCalenCell;
                // Cells of neighbouring months and days after day are skipped, so the totals run
                // from the 1st of the month to day; an empty amount counts as 0.
                if (cc == null || cc.outarea || cc.DateValue > day) continue;
                mi += cc.inmoney ?? 0;
                mo += cc.outmoney ?? 0;
            }
            sssCalenHead.Cells[0, 7].Value = day.ToString("M月d日") + "(" + YOUBI[(int)day.DayOfWeek] + ")までの累計";
            sssCalenHead.Cells[1, 8].Value = mi;
            sssCalenHead.Cells[2, 8].Value = mo;
        }

        /// <summary>
        /// Writes one period into column col: caption, the period's date in UserData and the calc rows of
        /// mmode mode for that date, from dtbl when given (it may hold other dates) or read here. Under it
        /// fgSub gets the income minus expense and, for actual months (1) and years (4) outside 診断, the
        /// balances at the period's end.
        /// </summary>
        private void setmonthdata(int col, DateTime cutmon, string caption, int mode, DataTable dtbl)
        {
            fgMain.Cols[col].Caption = caption;
            fgMain.Cols[col].UserData = cutmon;
            // Clears rows 1 to Count - 2 and leaves the diary row (the last row) as it is.
            for (int r = 1; r < fgMain.Rows.Count - 1; r++)
            {
                fgMain[r, col] = null;
            }
            fgMain.GetCellRange(1, col, fgMain.Rows.Count - 1, col).Style = null;
            // A passed table belongs to the caller; a table read here covers only this period and
            // is disposed below.
            DataTable t = dtbl ?? M10.m10d.GetCalc(cutmon, mode);
            // Filters on cday equal to cutmon's OA date, because a shared table holds rows for
            // several periods.
            foreach (DataRow rw in t.Select("cday=" + cutmon.ToOADate().ToString()))
            {
                int r = Convert.ToInt32(rw["dsprow"]);
                long mo = Convert.ToInt64(rw["money"]);
                if (r > 0 && r < fgMain.Rows.Count - 1 && mo != 0) setmoneycell(fgMain, r, col, mo);
            }
            if (dtbl == null) t.Dispose();
            // The period end: for years, the YearTop month of the following year (YearTop 4 and
            // key 2023 give 1 April 2024); otherwise the next month.
            DateTime ed = (mode == 4) ? new DateTime(cutmon.Year, M10.m10d.YearTop, 1).AddYears(1) : cutmon.AddMonths(1);
            bool zan = (mode == 1 || mode == 4) && mainmode != M10data.MainModeNum.診断;
            // Without zan, setsubcol blanks the balance rows, so ed matters only for the
            // income-minus-expense row.
            setsubcol(col, zan ? M10.m10d.getCutday4mon(ed) : ed, zan);
        }

        /* 金額をセルに（マイナスは赤） */
        private void setmoneycell(C1FlexGrid fg, int row, int col, long mo)
        {
            // Zero and positive amounts set the style to null, so a cell that showed a negative
            // amount in red goes back to the default colour.
            fg[row, col] = mo;
            CellStyle cs = null;
            if (mo < 0)
            {
                cs = fg.Styles.Add("minus");
                cs.ForeColor = MINUSCOLOR;
            }
            fg.GetCellRange(row, col).Style = cs;
        }

        /// <summary>
        /// fgSub column col: row 0 is the income row minus the expense row of fgMain's column. With zan,
        /// each account row gets its balance before day ed, each group row (itemBank -2) the sum of the
        /// accounts under it, and the last row (すべての残高) the sum of all accounts with cash.
        /// </summary>
        private void setsubcol(int col, DateTime ed, bool zan)
        {
            // all sums every account, grp sums the accounts of the current group, and g is the row
            // of the group still waiting for its sum (-1 before the first group).
            long all = 0, grp = 0;
            int g = -1, last = fgSub.Rows.Count - 1;
            for (int r = 0; r <= last; r++)
            {
                itemBank ib = (itemBank)fgSub.Rows[r].UserData;
                // bank -1 is the income-minus-expense row.
                if (ib.bank == -1)
                {
                    // Cleared only when both are empty; Convert.ToInt64 turns a single missing
                    // side into 0, so income 300000 with no expense shows 300000.
                    if (fgMain[kinout[0], col] != null || fgMain[kinout[1], col] != null)
                        setmoneycell(fgSub, r, col, Convert.ToInt64(fgMain[kinout[0], col]) - Convert.ToInt64(fgMain[kinout[1], col]));
                    else fgSub[r, col] = null;
                }
                else if (!zan || ed <= M10.m10d.Startdate) fgSub[r, col] = null;
                else if (ib.bank == -2)
                {
                    // A group row first writes the previous group's sum, so each group's total is
                    // filled in when the next group row is reached; at the last row the final
                    // group gets its sum and then the last row gets all.
                    if (g >= 0) setmoneycell(fgSub, g, col, grp);
                    g = r;
                    grp = 0;
                    if (r == last) setmoneycell(fgSub, r, col, all);
                }
                else
                {
                    // The account's balance comes from getTotal for day ed.
                    long mo = M10.m10d.getTotal(ed, ib.bank * 8);
                    setmoneycell(fgSub, r, col, mo);
                    all += mo;
                    // Accounts above the first group row count only toward all.
                    if (g >= 0) grp += mo;
                }
            }
        }

        /* 表示する締め月：月表示固定(Month12)なら atday の年度の12か月、でなければ画面に入るだけ atday の月まで */
        private DateTime[] monthlist()
        {
            focusday = M10.m10d.getCutmon(atday);
            // The start of the fiscal year: with YearTop 4 and key 1 January 2023, first is 1
            // April 2023.
            DateTime first = yearkey(focusday).AddMonths(M10.m10d.YearTop - 1);
            int n = 12;
            if (!mnuMonthDispFix.Checked)
            {
                int cw = (int)M10.m10d.getIniColWidth("Main", 1);
                if (cw == 0) cw = getcoldefwidth();
                // The month columns that fit, minus one for the year column and at least 2: client
                // width 1000, column 0 200, scroll bar 17 and cw 90 give 783 / 90 = 8, minus 1 =
                // 7.
                n = Math.Max(2, (fgMain.ClientSize.Width - fgMain.Cols[0].Width - SystemInformation.VerticalScrollBarWidth) / cw - 1);
                // In this case the list ends at atday's cut month instead of starting at the
                // fiscal year's first month.
                first = focusday.AddMonths(1 - n);
            }
            mtopday = first;
            DateTime[] ms = new DateTime[n];
            for (int i = 0; i < n; i++)
            {
                ms[i] = first.AddMonths(i);
            }
            return ms;
        }

        /* 月の列名（年度計の列と区別できるように「年」を使わない） */
        private string monthcaption(DateTime m)
        {
            // The invariant culture keeps the slash, so March 2024 becomes "2024/3月".
            return m.ToString("yyyy/M", System.Globalization.CultureInfo.InvariantCulture) + "月";
        }

        /* 締め月 m の年度の集計日（年度が始まる年の1月1日） */
        private DateTime yearkey(DateTime m)
        {
            // With YearTop 4, months January to March belong to the year before: February 2024
            // gives 1 January 2023 and May 2024 gives 1 January 2024.
            return new DateTime(m.Month < M10.m10d.YearTop ? m.Year - 1 : m.Year, 1, 1);
        }

        /* 日の見出しの色：祝日・日曜、自分の休日、土曜 */
        private string daystyle(DateTime d)
        {
            // Sundays and public holidays are checked first, so they win over a personal holiday
            // that falls on the same day.
            if (d.DayOfWeek == DayOfWeek.Sunday || Holiday.GetHoliday(d).name != "") return "Holiday";
            if (M10.m10d.CheckMyHoliday(d)) return "myHoliday";
            return (d.DayOfWeek == DayOfWeek.Saturday) ? "Satday" : "Black";
        }

        /* グリッドを n 列（0列を除く）にして空にする */
        private void setcols(int n)
        {
            // These BeginUpdate calls are ended by endgrid, so every view built with setcols
            // finishes by calling endgrid.
            fgMain.BeginUpdate();
            fgSub.BeginUpdate();
            fgMain.Cols.Count = n + 1;
            fgSub.Cols.Count = n + 1;
            for (int c = 1; c <= n; c++)
            {
                // Clearing UserData keeps SetFocusLine from matching dates from the previous view;
                // a column left with null, such as 週計, is what it treats as the first total
                // column.
                fgMain.Cols[c].UserData = null;
                ((RowCol)fgMain.Cols[c]).TextAlignFixed = TextAlignEnum.CenterCenter;
                for (int r = 1; r < fgMain.Rows.Count; r++) fgMain[r, c] = null;
                for (int r = 0; r < fgSub.Rows.Count; r++) fgSub[r, c] = null;
            }
            fgMain.GetCellRange(1, 1, fgMain.Rows.Count - 1, n).Style = null;
            fgSub.GetCellRange(0, 1, fgSub.Rows.Count - 1, n).Style = null;
            // Column widths are applied again because the column count may have changed.
            set_colwidth();
            setsheetcolor();
        }

        /* グリッドの仕上げ：収支合計行と日記行の表示、フォーカス線 */
        private void endgrid()
        {
            // The week view follows its own setting; every other grid view uses DispInOutTotal.
            fgSub.Rows[inouttotalRow].Visible = (mainmode == M10data.MainModeNum.日計) ? M10.m10d.DispInOutTotalW : M10.m10d.DispInOutTotal;
            set_diaryrow();
            fgSub.EndUpdate();
            fgMain.EndUpdate();
            // Keeps the current column in range after the column count shrinks.
            if (fgMain.Col >= fgMain.Cols.Count) fgMain.Col = fgMain.Cols.Count - 1;
            SetFocusLine();
        }

        /// <summary>
        /// Frames atday's column with pnlBar1/2 (pnlBar11/12 under it in fgSub) and marks with pnlBar3/13
        /// where the total columns (週計, 年度計) start. Calendar and 診断 show no bars.
        /// </summary>
        private void SetFocusLine()
        {
            int fc = -1, tc = -1;
            if (mainmode != M10data.MainModeNum.カレンダー && mainmode != M10data.MainModeNum.診断)
            {
                for (int c = 1; c < fgMain.Cols.Count; c++)
                {
                    object u = fgMain.Cols[c].UserData;
                    // The focus column is the first column whose date equals focusday.
                    if (fc < 0 && u is DateTime && (DateTime)u == focusday) fc = c;
                    // The total bars start at the first column with no date (週計) or with 年 in its
                    // caption after the first character (年度計); 年計 is excluded because each of its
                    // captions contains 年.
                    if (tc < 0 && mainmode != M10data.MainModeNum.年計 && (u == null || fgMain.Cols[c].Caption.IndexOf("年") > 0)) tc = c;
                }
            }
            // One bar at the column's left edge and one at its right edge frame the column.
            setbar(pnlBar1, pnlBar11, fc, false);
            setbar(pnlBar2, pnlBar12, fc, true);
            setbar(pnlBar3, pnlBar13, tc, false);
        }

        private void setbar(Panel b, Panel b2, int c, bool right)
        {
            // Bars are hidden for column 0, for -1, for a column that fgSub lacks, and for a
            // column with no displayed width.
            b.Visible = b2.Visible = c > 0 && c < fgSub.Cols.Count && fgMain.Cols[c].WidthDisplay > 0;
            if (!b.Visible) return;
            Rectangle r = fgMain.GetCellRect(0, c);
            // Cell rectangles are in grid coordinates, so the grid's Left is added; each bar is 2
            // pixels wide and spans the whole grid height.
            b.SetBounds(fgMain.Left + (right ? r.Right - 2 : r.Left), fgMain.Top, 2, fgMain.Height);
            b.BringToFront();
            r = fgSub.GetCellRect(0, c);
            b2.SetBounds(fgSub.Left + (right ? r.Right - 2 : r.Left), fgSub.Top, 2, fgSub.Height);
            b2.BringToFront();
        }

        /* 開始日より前へは戻らない */
        private DateTime CheckAtday(DateTime d)
        {
            // Any date before Startdate becomes Startdate.
            return (d < M10.m10d.Startdate) ? M10.m10d.Startdate : d;
        }

        //--------------------------
        // 表示モードの切替
        //--------------------------
        private void setmainmode(M10data.MainModeNum m)
        {
            mainmode = m;
            set_main();
        }

        private void mnuModeCalen_Click(object sender, EventArgs e) { setmainmode(M10data.MainModeNum.カレンダー); }
        private void mnuModeWeek_Click(object sender, EventArgs e) { setmainmode(M10data.MainModeNum.日計); }
        private void mnuModeMonth_Click(object sender, EventArgs e) { setmainmode(M10data.MainModeNum.月計); }
        private void mnuModeYear_Click(object sender, EventArgs e) { setmainmode(M10data.MainModeNum.年計); }
        private void mnuModeBudgets_Click(object sender, EventArgs e) { setmainmode(M10data.MainModeNum.予算); }
        private void mnuModeDiag_Click(object sender, EventArgs e) { setmainmode(M10data.MainModeNum.診断); }
        private void tbModeCalen_Click(object sender, EventArgs e) { setmainmode(M10data.MainModeNum.カレンダー); }
        private void tbModeWeek_Click(object sender, EventArgs e) { setmainmode(M10data.MainModeNum.日計); }
        private void tbModeMon_Click(object sender, EventArgs e) { setmainmode(M10data.MainModeNum.月計); }
        private void tbModeYear_Click(object sender, EventArgs e) { setmainmode(M10data.MainModeNum.年計); }
        private void tbModeBudgets_Click(object sender, EventArgs e) { setmainmode(M10data.MainModeNum.予算); }
        private void tbModeShindan_Click(object sender, EventArgs e) { setmainmode(M10data.MainModeNum.診断); }
        private void tbmCalendar_Click(object sender, EventArgs e) { setmainmode(M10data.MainModeNum.カレンダー); }
        private void tbmNikkei_Click(object sender, EventArgs e) { setmainmode(M10data.MainModeNum.日計); }
        private void tbmGekkei_Click(object sender, EventArgs e) { setmainmode(M10data.MainModeNum.月計); }
        private void tbmNenkei_Click(object sender, EventArgs e) { setmainmode(M10data.MainModeNum.年計); }
        private void tbmShindan_Click(object sender, EventArgs e) { setmainmode(M10data.MainModeNum.診断); }

        /* 今日へ */
        private void tbTD_Click(object sender, EventArgs e)
        {
            atday = DateTime.Today;
            set_main();
        }

        /* 日付を指定して移動（開始日の1年前から最後の締日まで） */
        private void tbAT_Click(object sender, EventArgs e)
        {
            Rectangle r = tbAT.Bounds;
            // The date picker opens under the button and allows dates from one year before
            // Startdate up to the last cut day.
            DateTime d = M10.ShowDateIn(tsMainMode.PointToScreen(new Point(r.Left, r.Bottom)), atday, M10.m10d.Startdate.AddYears(-1), M10.m10d.GetLastCutday());
            // Picking the same date redraws nothing.
            if (d == atday) return;
            atday = d;
            set_main();
        }

        //--------------------------
        // 表示項目
        //--------------------------
        private void setdisp(ToolStripMenuItem mnu, Action<bool> write)
        {
            // The menu's check state is flipped and stored first, then setup_row rebuilds the
            // rows, because it changes which rows exist before set_main fills them.
            mnu.Checked = !mnu.Checked;
            write(mnu.Checked);
            setup_row();
            set_main();
        }

        private void mnuInoutTotalW_Click(object sender, EventArgs e) { setdisp(mnuInoutTotalW, v => M10.m10d.DispInOutTotalW = v); }
        private void mnuInoutTotalA_Click(object sender, EventArgs e) { setdisp(mnuInoutTotalA, v => M10.m10d.DispInOutTotal = v); }
        private void mnuGenkinTotal_Click(object sender, EventArgs e) { setdisp(mnuGenkinTotal, v => M10.m10d.DispGenkinTotal = v); }
        private void mnuAllBankTotal_Click(object sender, EventArgs e) { setdisp(mnuAllBankTotal, v => M10.m10d.DispBankTotal = v); }
        private void mnuAllEmoney_Click(object sender, EventArgs e) { setdisp(mnuAllEmoney, v => M10.m10d.DispFelicaTotal = v); }
        private void mnuAllTotal_Click(object sender, EventArgs e) { setdisp(mnuAllTotal, v => M10.m10d.DispAllTotal = v); }

        /* 口座ごとの表示（設定 Bank_口座番号） */
        private void mnuBankListMenu_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem mnu = (ToolStripMenuItem)sender;
            // Stored as "1" or "0" under Bank_ and the account number; fgSub_AfterCollapse reads
            // it with a default of 1, so an account with no setting is shown.
            setdisp(mnu, v => M10.m10d.writeDef("Bank_" + ((itemBank)mnu.Tag).bank.ToString(), v ? "1" : "0"));
        }

        private void setyearline(int n)
        {
            setYearDispMode(n);
            // Outside the year view, the new value is only stored and used the next time that view
            // is drawn.
            if (mainmode == M10data.MainModeNum.年計) set_main();
        }
        private void mnuYearDisp5_Click(object sender, EventArgs e) { setyearline(5); }
        private void mnuYearDisp7_Click(object sender, EventArgs e) { setyearline(7); }
        private void mnuYearDisp10_Click(object sender, EventArgs e) { setyearline(10); }

        private void mnuDiaryDisp_Click(object sender, EventArgs e)
        {
            mnuDiaryDisp.Checked = !mnuDiaryDisp.Checked;
            M10.m10d.DispDiary = mnuDiaryDisp.Checked;
            // Only the diary row is reset; the rest of the view is not redrawn.
            set_diaryrow();
        }

        /* 列幅を標準に戻す（保存した幅を消す） */
        private void mnuColWInit_Click(object sender, EventArgs e)
        {
            // Runs past the column count while saved widths are non-zero, so widths saved for
            // columns beyond the current count are cleared too; it stops at the first such column
            // with nothing saved.
            for (int c = 0; c < fgMain.Cols.Count || M10.m10d.getIniColWidth("Main", c) != 0; c++)
            {
                M10.m10d.writeIniColWidth("Main", c, 0);
            }
            // Column 0 is sized to its contents because set_colwidth leaves it alone.
            fgMain.AutoSizeCol(0);
            set_main();
        }

        private void settoolbartype(int n)
        {
            M10.m10d.ToolbarType = n;
            setToolbar();
        }
        private void mnuToolbarNon_Click(object sender, EventArgs e) { settoolbartype(0); }
        private void mnuToolbarIcon_Click(object sender, EventArgs e) { settoolbartype(1); }
        private void mnuToolbarW_Click(object sender, EventArgs e) { settoolbartype(2); }
        private void mnuToolbarSetup_Click(object sender, EventArgs e) { openToolbarSetup(); }

        /* ツールバーの設定画面。OK なら並びを保存して並べ直す */
        private void openToolbarSetup()
        {
            // Only buttons are offered to the dialog; separators are not listed.
            List<KeyValuePair<string, string>> btns = new List<KeyValuePair<string, string>>();
            foreach (ToolStripItem t in tsToolbar.Items)
            {
                if (t is ToolStripButton) btns.Add(new KeyValuePair<string, string>(t.Name, t.Text));
            }
            frmToolbarSetup f = new frmToolbarSetup();
            f.setupstat(btns, M10.m10d.ToolbarList);
            // Only OK saves and rearranges; the dialog is disposed whatever the result.
            if (f.ShowDialog(this) == DialogResult.OK)
            {
                M10.m10d.ToolbarList = f.ToolbarList;
                setToolbar();
            }
            f.Dispose();
        }

        //--------------------------
        // グリッド・カレンダー・フォームのイベント
        //--------------------------

        /* 科目の開閉を覚える（値は「開いている」） */
        private void fgMain_AfterCollapse(object sender, RowColEventArgs e)
        {
            // Skips the header, rows whose UserData is not an int and rows marked -1; the value
            // stored is "open", the opposite of Collapsed.
            if (e.Row < 1 || !(fgMain.Rows[e.Row].UserData is int) || (int)fgMain.Rows[e.Row].UserData == -1) return;
            M10.m10d.WriteKomokuTreeCollapse(e.Row, !fgMain.Rows[e.Row].Node.Collapsed);
        }

        /* 口座の群の開閉を覚え、群の口座行を出し入れする */
        private void fgSub_AfterCollapse(object sender, RowColEventArgs e)
        {
            bool open = !fgSub.Rows[e.Row].Node.Collapsed;
            M10.m10d.WriteBankTreeCollapse(((itemBank)fgSub.Rows[e.Row].UserData).bank, open);
            // Walks the rows under the group until the next top-level row.
            for (int r = e.Row + 1; r < fgSub.Rows.Count && fgSub.Rows[r].Node.Level > 0; r++)
            {
                // An account row is shown only when its group is open and its Bank_ setting is not
                // 0.
                fgSub.Rows[r].Visible = open && M10.m10d.getDefNum("Bank_" + ((itemBank)fgSub.Rows[r].UserData).bank.ToString(), 1) != 0;
                // Shown rows get their height reset to the text height plus 2.
                if (fgSub.Rows[r].Visible) fgSub.Rows[r].HeightDisplay = M10.getTextHeight() + 2;
            }
        }

        /* 列幅を覚え、下の残高の列もそろえる */
        private void fgMain_AfterResizeColumn(object sender, RowColEventArgs e)
        {
            // The width is saved for any column, column 0 included, and set_colwidth reads it back
            // on the next redraw.
            M10.m10d.writeIniColWidth("Main", e.Col, fgMain.Cols[e.Col].Width);
            if (e.Col < fgSub.Cols.Count) fgSub.Cols[e.Col].Width = fgMain.Cols[e.Col].Width;
            SetFocusLine();
        }

        /* スクロールしたら直接入力を確定し、フォーカス線を移す */
        private void fgMain_AfterScroll(object sender, RangeEventArgs e)
        {
            // Moving focus to the grid takes it away from nmeMoney while the amount box is
            // visible.
            if (nmeMoney.Visible) fgMain.Focus();
            SetFocusLine();
        }

        private void fgSub_AfterScroll(object sender, RangeEventArgs e)
        {
            SetFocusLine();
        }

        /* 上下のグリッドの列をそろえる */
        private void fgMain_RowColChange(object sender, EventArgs e)
        {
            // fgSub follows fgMain's column; fgSub_RowColChange below ignores column 0 and columns
            // that fgMain does not have.
            if (fgMain.Col < fgSub.Cols.Count) fgSub.Col = fgMain.Col;
        }

        private void fgSub_RowColChange(object sender, EventArgs e)
        {
            if (fgSub.Col >= 1 && fgSub.Col < fgMain.Cols.Count) fgMain.Col = fgSub.Col;
        }

        /* 月の外の日を選んだらその月を出す */
        private void ssCalen_SelectionChanged(object sender, FarPoint.Win.Spread.SelectionChangedEventArgs e)
        {
            clsCalenCell cc = sssC.ActiveCell?.Value as clsCalenCell;
            // Redraws only when the newly active cell belongs to a neighbouring month.
            if (cc != null && cc.outarea) set_main();
        }

        /* 6週×7日を画面いっぱいに */
        private void ssCalen_Resize(object sender, EventArgs e)
        {
            // The space below the column header is split into 6 equal rows, and the width into 7
            // equal columns.
            int h = (ssCalen.ClientSize.Height - ssCalen.GetCellRectangle(0, 0, 0, 0).Top) / 6;
            int w = ssCalen.ClientSize.Width / 7;
            // A minimized or very small control gives zero or less, and the sizes are left as they
            // are.
            if (h <= 0 || w <= 0) return;
            for (int r = 0; r < 6; r++) sssC.Rows[r].Height = h;
            for (int c = 0; c < 7; c++) sssC.Columns[c].Width = w;
        }

        /* 見出しの余った幅は3列目（入力欄）に */
        private void ssCalenHead_Resize(object sender, EventArgs e)
        {
            float used = 0;
            for (int c = 0; c < sssCalenHead.ColumnCount; c++)
            {
                if (c != 3) used += sssCalenHead.Columns[c].Width;
            }
            // The width left over goes to column 3, but never less than 100.
            sssCalenHead.Columns[3].Width = Math.Max(100, ssCalenHead.ClientSize.Width - used);
        }

        /* 前に出たとき、ほかの画面で家計が書き換わっていれば描き直す */
        private void frmMain_Activated(object sender, EventArgs e)
        {
            // Redraws only when the main flag is set; the flag is cleared before set_main, so one
            // change leads to one redraw.
            if ((M10.m10d.EditChange & M10data.EditChangeFlag.main) == 0) return;
            M10.m10d.EditChange &= ~M10data.EditChangeFlag.main;
            set_main();
        }

        /* ほかの画面へ移るときは打ちかけの金額を確定する（nmeMoney_Leave から） */
        private void frmMain_Deactivate(object sender, EventArgs e)
        {
            // Making the grid the active control takes focus away from the amount box.
            if (nmeMoney.Visible) ActiveControl = fgMain;
        }

        /* 窓の大きさが変わったらフォーカス線を移す */
        private void frmMain_Resize(object sender, EventArgs e)
        {
            // Skipped while minimized or while the calendar is shown, since the bars belong to the
            // grid view.
            if (WindowState != FormWindowState.Minimized && pnlBase.Visible) SetFocusLine();
        }
    }
}
