/*
 * The main window's printing and about box. Printing copies what a view shows into a
 * sheet and opens frmPrint's preview on it: the item grid's shown rows with fgSub's totals and
 * balances as the footer (the screen, the month view 月計 or the year view 年計), the month
 * calendar of atday with the month's income and expense, and the year events (schedule) of atday's
 * year. A view other than the one on screen is drawn for the copy and the screen's view put back.
 */
using System;
using System.Data;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using Grid = C1.Win.C1FlexGrid.C1FlexGrid;

namespace mom10
{
    public partial class frmMain : Form
    {
        /* 印刷：0=いまの画面、1=月計表、2=年計表 */
        private void openPrint(int mode)
        {
            // With mode 0 and the calendar on screen, the calendar layout is printed instead of a
            // copy of the item grid.
            if (mode == 0 && mainmode == M10data.MainModeNum.カレンダー)
            {
                printCalendar();
                return;
            }
            // The current mode is kept so that the finally block can put the screen's view back,
            // even if copying throws.
            M10data.MainModeNum keep = mainmode;
            // Mode 1 redraws the grid as 月計 and mode 2 as 年計; mode 0 copies the view as it stands.
            if (mode > 0) showmode(mode == 1 ? M10data.MainModeNum.月計 : M10data.MainModeNum.年計);
            try
            {
                var sv = new SheetView();
                sv.ColumnCount = fgMain.Cols.Count;
                for (int c = 0; c < fgMain.Cols.Count; c++)
                {
                    sv.ColumnHeader.Cells[0, c].Value = fgMain.Cols[c].Caption;
                    sv.Columns[c].Width = fgMain.Cols[c].Width;
                    sv.Columns[c].Visible = fgMain.Cols[c].Visible;
                }
                // Rows of fgMain from index 1 go into the sheet body, and rows of fgSub from index
                // 0 go into the column footer below it.
                copyrows(fgMain, 1, sv.Cells, sv.Rows);
                sv.ColumnFooter.Visible = true;
                copyrows(fgSub, 0, sv.ColumnFooter.Cells, sv.ColumnFooter.Rows);
                // 副題は期間：最初の列から、合計の列（週計・年度計）を除いた最後の列まで。診断はその月
                int last = fgMain.Cols.Count - 1;
                if (fgMain.Cols[last].Caption.EndsWith("計")) last--;
                // Column 0 holds the names, so a normal period runs from the caption of column 1;
                // the 診断 view uses focusday's month instead.
                string period = mainmode == M10data.MainModeNum.診断 ? M10.m10d.getCalendarYearString(focusday, "M月", "年") : fgMain.Cols[1].Caption + "～" + fgMain.Cols[last].Caption;
                new frmPrint().CopySheet(sv, mode == 0 ? GetMainModeString() : mode == 1 ? "月計表" : "年計表", " - " + period, this, null);
            }
            finally
            {
                showmode(keep);
            }
        }

        /* グリッドの見えている行（名前のある行）を写す。内訳は名前を字下げ */
        private static void copyrows(Grid fg, int top, Cells cells, Rows rows)
        {
            // The row count is reset and then grown by one for each copied row, so skipped rows
            // leave no gaps in the sheet.
            rows.Count = 0;
            for (int r = top; r < fg.Rows.Count; r++)
            {
                string name = Convert.ToString(fg[r, 0]);
                if (fg.Rows[r].HeightDisplay == 0 || name == "") continue;
                int n = rows.Count;
                rows.Count = n + 1;
                // Node rows are indented with one full-width space per tree level; rows that are
                // not nodes get two. For example, a level-1 node gets one space and a plain row
                // gets two.
                cells[n, 0].Value = new string('　', fg.Rows[r].IsNode ? fg.Rows[r].Node.Level : 2) + name;
                for (int c = 1; c < fg.Cols.Count; c++) cells[n, c].Value = fg[r, c];
            }
        }

        private void showmode(M10data.MainModeNum mode)
        {
            // An unchanged mode returns without calling set_main, so restoring a mode that never
            // changed costs nothing.
            if (mainmode == mode) return;
            mainmode = mode;
            set_main();
        }

        /* 月のカレンダー：週ごとに日付と祝日・日記、収入、支出の3行。フッターに月の合計（金額は文字にして左寄せを揃える） */
        private void printCalendar()
        {
            M10data.MainModeNum keep = mainmode;
            showmode(M10data.MainModeNum.カレンダー);
            try
            {
                var sv = new SheetView();
                sv.ColumnCount = 7;
                sv.RowCount = 18;
                sv.Columns.Default.Width = 86;    // 7 列で用紙の幅：6 桁の金額も切れない
                long mi = 0, mo = 0;
                // The 42 cells are six weeks of seven days, and each week takes three sheet rows,
                // which fills all 18 rows. For example, i=15 is week 2, so it goes to row 6,
                // column 1.
                for (int i = 0; i < 42; i++)
                {
                    var cc = (clsCalenCell)sssC.Cells[i / 7, i % 7].Value;
                    if (i < 7) sv.ColumnHeader.Cells[0, i].Value = sssC.ColumnHeader.Cells[0, i].Value;
                    // Days outside the month stay blank and are left out of both totals.
                    if (cc.outarea) continue;
                    int r = i / 7 * 3;
                    // A holidaystr of "my" prints nothing; doubled spaces are collapsed and the
                    // text trimmed. For example, day 5 with no holiday and no title gives "5".
                    sv.Cells[r, i % 7].Value = (cc.DateValue.Day + " " + (cc.holidaystr == "my" ? "" : cc.holidaystr) + " " + cc.diary.title).Replace("  ", " ").Trim();
                    // An empty amount leaves the cell blank and adds 0 to the total.
                    sv.Cells[r + 1, i % 7].Value = cc.inmoney?.ToString("#,0");
                    sv.Cells[r + 2, i % 7].Value = cc.outmoney?.ToString("#,0");
                    mi += cc.inmoney ?? 0;
                    mo += cc.outmoney ?? 0;
                }
                sv.ColumnFooter.Visible = true;
                // The seven footer cells pair each label with its sum, with the balance as income
                // minus expense, and leave the last cell empty.
                string[] foot = { "収入", mi.ToString("#,0"), "支出", mo.ToString("#,0"), "収支", (mi - mo).ToString("#,0"), "" };
                for (int c = 0; c < 7; c++) sv.ColumnFooter.Cells[0, c].Value = foot[c];
                new frmPrint().CopySheet(sv, "カレンダー", " - " + M10.m10d.getCalendarYearString(mtopday, "M月", "年"), this, null);
            }
            finally
            {
                showmode(keep);
            }
        }

        /* 年間行事：atday の年の月ごとの行事1～5 */
        private void printSchedule()
        {
            var sv = new SheetView();
            sv.ColumnCount = 6;
            sv.RowCount = 12;
            sv.ColumnHeader.Cells[0, 0].Value = "月";
            sv.Columns[0].Width = 40;
            for (int i = 1; i <= 5; i++)
            {
                sv.ColumnHeader.Cells[0, i].Value = "行事" + i;
                sv.Columns[i].Width = 120;
            }
            for (int m = 0; m < 12; m++)
            {
                sv.Cells[m, 0].Value = (m + 1) + "月";
                // Each month is looked up by its first day; only the first row's memo1 to memo5
                // are used, and an empty table leaves the month's row blank.
                DataTable t = M10.m10d.GetYearEvent(new DateTime(atday.Year, m + 1, 1));
                if (t.Rows.Count > 0)
                    for (int i = 1; i <= 5; i++) sv.Cells[m, i].Value = M10.NZ(t.Rows[0]["memo" + i]);
                // Each month's table is disposed before the next lookup.
                t.Dispose();
            }
            // The subtitle is built from January 1 of atday's year.
            new frmPrint().CopySheet(sv, "年間行事", " - " + M10.m10d.getCalendarYearString(new DateTime(atday.Year, 1, 1), ""), this, null);
        }

        private void tbPrint_Click(object sender, EventArgs e)
        {
            openPrint(0);
        }

        private void tbPrintSchedule_Click(object sender, EventArgs e)
        {
            printSchedule();
        }

        private void tbPrintCalendar_Click(object sender, EventArgs e)
        {
            printCalendar();
        }

        private void mnuAbout_Click(object sender, EventArgs e)
        {
            // The using block disposes the about box once its dialog closes.
            using (var f = new frmAbout()) M10.ShowDialog(f, this);
        }
    }
}
