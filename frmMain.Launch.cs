/*
 * Loads a data file into the main window and opens the ledger dialogs from it. datawakeup rebuilds
 * the whole window for whatever data is open, and it is called again whenever the data menu or
 * new-data flow switches files. The shared state is atday, mainmode and the grid's current cell:
 * each row's UserData holds an item id as an int, and each data column's UserData holds a
 * DateTime. makeEditday turns that state into the date a dialog opens on. Every modal dialog is
 * followed by checkEditChange, which redraws the grid once if items, banks or tables were edited.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Globalization;

using FarPoint.Win.Spread;
using C1.Win.C1FlexGrid;
using C1.Win.C1Input;

using System.Runtime.CompilerServices;

namespace mom10
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Rebuilds the main window for the data currently open in M10.m10d, so OpenDB must come
        /// first. The steps run in order: close child windows, reset WakeupChange, set the title
        /// and styles, build rows and the bank submenu, clamp atday, set column widths, draw, then
        /// rebuild the data menu. When autocheck is true it finally runs the monthly auto-posting
        /// check.
        /// </summary>
        private void datawakeup(bool autocheck = true)
        {
            // Child windows are closed first so none stays open against the data that is being
            // replaced.
            all_close(false);
            M10.m10d.WakeupChange = false;

            M10.WriteBootLog("Data Wakeup", "Start");
            M10.setupFPspread(this);
            this.Text = M10.mytitle + " - " + M10.m10d.DataName;
            M10.WriteBootLog("Data Wakeup", "Style Set");
            setup_stylevalue();
            pnlCalen.Dock = DockStyle.Fill;
            ssCalen.Dock = DockStyle.Fill;
            // The header height is set to the bottom edge of the cell block (0,0)-(2,2) plus one
            // pixel, so exactly that block fits.
            Rectangle r = ssCalenHead.GetCellRectangle(0, 0, 2, 2);
            ssCalenHead.Height = r.Y + r.Height + 1;
            M10.WriteBootLog("Data Wakeup", "Row Set");
            setup_row();

            M10.WriteBootLog("Data Wakeup", "Menu Set");
            setBankListMenu();

            // Two clamps, in order. A date more than a year before Startdate falls back to today.
            // Today may itself lie past GetLastCutday, and the second check then pulls it back to
            // that day.
            if (atday < M10.m10d.Startdate.AddYears(-1)) atday = DateTime.Today;
            if (atday > M10.m10d.GetLastCutday()) atday = M10.m10d.GetLastCutday();
            mnuMonthDispFix.Checked = Convert.ToBoolean(M10.m10d.getIniNum("Setup", "Month12", 0));

            M10.WriteBootLog("Data Wakeup", "Column Set");
            // A stored width of 0 means no width was saved, so column 0 is auto-sized instead.
            int mainW = (int)M10.m10d.getIniColWidth("Main", 0);
            if (mainW == 0) this.fgMain.AutoSizeCol(0);
            else this.fgMain.Cols[0].Width = mainW;
            set_colwidth();

            M10.WriteBootLog("Data Wakeup", "Main Set");
            set_main();
            M10.WriteBootLog("Data Wakeup", "Cell Clear");
            // The 6×7 calendar block from (0,0) to (5,6) gets a fresh clsCalenCell type for the
            // newly opened data.
            sssC.Cells[0, 0, 5, 6].CellType = new clsCalenCell();
            M10.WriteBootLog("Data Wakeup", "Cursor Set");
            ssCalen.SetCursor(FarPoint.Win.Spread.CursorType.Normal, Cursors.Arrow);

            M10.WriteBootLog("Data Wakeup", "Data Menu Set");
            // Runs after OpenDB has set DataName, so the check mark lands on the new file.
            setDataListMenu();

            if (autocheck)
            {
                bool yes = false;
                M10.WriteBootLog("Data Wakeup", "Month Auto");
                // When CheckMonAuto returns true the grid is drawn again. If it also sets yes, the
                // user is asked whether to open the monthly auto-posting screen.
                if (M10.m10d.CheckMonAuto(out yes))
                {
                    M10.WriteBootLog("Data Wakeup", "Month Auto End");
                    set_main();
                    if (yes)
                    {
                        M10.WriteBootLog("Data Wakeup", "Month Auto Q");
                        if (M10.m10d.MsgBox("次回最終月になる設定があります。\n月極め自動転記画面で確認しますか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする) == DialogResult.Yes)
                        {
                            M10.WriteBootLog("Data Wakeup", "Month Auto Open");
                            openMonAuto();
                        }
                    }
                }
            }
            M10.WriteBootLog("Data Wakeup", "End");
            nmeMoney.Font = M10.m10d.sfont;
        }

        /// <summary>
        /// Removes the bank items added on an earlier call, walking backward so removals don't
        /// shift indexes that are still to be visited. Items whose Tag is null or not exactly
        /// itemBank stay. It then inserts one item per SUBTOTAL_DISP bank at index i, so bank items
        /// lead the submenu in getBankList order. Each item is checked unless the stored
        /// "Bank_&lt;id&gt;" setting is 0, and the default is 1.
        /// </summary>
        private void setBankListMenu()
        {
            for (int i = mnuSubTotalDisp.DropDownItems.Count - 1; i >= 0; i--)
            {
                ToolStripItem tsi = mnuSubTotalDisp.DropDownItems[i];
                if (tsi.Tag == null) continue;
                if (tsi.Tag.GetType() != typeof(itemBank)) continue;
                mnuSubTotalDisp.DropDownItems.Remove(tsi);
            }

            itemBank.SelectBtype bt = itemBank.SelectBtype.SUBTOTAL_DISP;
            itemBank[] bs = M10.m10d.getBankList(bt);
            for (int i = 0; i < bs.Length; i++)
            {
                System.Windows.Forms.ToolStripMenuItem mnu = new System.Windows.Forms.ToolStripMenuItem();
                mnu.Text = bs[i].bankname2;
                mnu.Tag = bs[i];
                mnu.Checked = (M10.m10d.getDefNum("Bank_" + bs[i].bank.ToString(), 1) != 0);
                mnu.Click += new EventHandler(mnuBankListMenu_Click);
                mnuSubTotalDisp.DropDownItems.Insert(i, mnu);
            }

        }

        /// <summary>
        /// Returns the number of .m10d files found. If anything throws, the exception is swallowed
        /// and 0 is returned. When an auto-open file is configured, the menu starts with a caption
        /// item that has no click handler, then that file's name, then a separator. The auto-open
        /// entry is never checked; only the folder entry matching DataName is.
        /// </summary>
        private int setDataListMenu()
        {
            int ret = 0;
            try
            {
                mnuData.DropDownItems.Clear();
                string autoopenFile = M10.m10d.getIniString("Setup", "AutoOpenData", "");
                if (autoopenFile != "")
                {
                    ToolStripMenuItem mnu = new System.Windows.Forms.ToolStripMenuItem();
                    mnu.Text = "【起動時に開くデータ】";
                    this.mnuData.DropDownItems.Add(mnu);
                    mnu = new System.Windows.Forms.ToolStripMenuItem();
                    mnu.Text = System.IO.Path.GetFileNameWithoutExtension(autoopenFile);
                    mnu.Click += new EventHandler(mnuDataItem_Click);
                    this.mnuData.DropDownItems.Add(mnu);
                    ToolStripSeparator sep = new ToolStripSeparator();
                    this.mnuData.DropDownItems.Add(sep);
                }
                string[] fs = System.IO.Directory.GetFiles(M10.m10d.DataFolder, "*.m10d");
                foreach (string f in fs)
                {
                    string fn = System.IO.Path.GetFileNameWithoutExtension(f);
                    System.Windows.Forms.ToolStripMenuItem mnu = new System.Windows.Forms.ToolStripMenuItem();
                    mnu.Text = fn;
                    mnu.Click += new EventHandler(mnuDataItem_Click);
                    if (M10.m10d.DataName == mnu.Text)
                        mnu.Checked = true;
                    this.mnuData.DropDownItems.Add(mnu);
                }
                ret = fs.Length;
            }
            catch (Exception){
            }
            return ret;
        }

        /* メニューのデータ選択処理 */
        private void mnuDataItem_Click(object sender, EventArgs e)
        {
            // Tries the chosen file on a separate M10data instance first, so the current data
            // stays open if the open, licence or password step fails. Only after the probe is
            // closed with CloseDB(true) is the shared instance closed and reopened on the chosen
            // name.
            ToolStripMenuItem mnu = (ToolStripMenuItem)sender;
            // A checked item is the data already open, so clicking it does nothing.
            if (mnu.Checked) return;

            M10data m10d = new M10data();
            string dataname = mnu.Text;
            if (m10d.OpenDB(dataname, true))
            {
                // If LicenseDate is earlier than today, the probe is closed and the switch is
                // refused with a warning.
                if (m10d.LicenseDate < DateTime.Today)
                {
                    m10d.CloseDB(false);
                    M10.m10d.MsgBox("このデータは体験版では使用できません。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                    return;
                }
                bool yes = true;
                // When CheckPassword returns true, frmDataSelect must end with OK. Any other
                // result cancels the switch, and OK may replace the name with ds.selectedname.
                if (m10d.CheckPassword(null, true))
                {
                    frmDataSelect ds = new frmDataSelect();
                    ds.SetupStat(false, false);
                    ds.setDataName(dataname, false);
                    if (M10.ShowDialog(ds, this) != DialogResult.OK)
                    {
                        yes = false;
                    }
                    else
                    {
                        dataname = ds.selectedname;
                    }
                }

                m10d.CloseDB(true);

                if (yes == true)
                {
                    // The order matters: close child windows, close the current data, open the new
                    // one, then datawakeup rebuilds the window against it.
                    all_close(false);
                    M10.m10d.CloseDB(false);
                    M10.m10d.OpenDB(dataname, true);
                    datawakeup();
                    setDataListMenu();
                }
            }
            else
            {
                M10.m10d.MsgBox("データ「" + mnu.Text + "」を開けませんでした。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな);
            }
        }
        /// <summary>
        /// The week, month and year buttons shift atday and redraw. DateTime clamps month ends, so
        /// January 31 plus one month gives the last day of February.
        /// </summary>
        private void tbWF_Click(object sender, EventArgs e)
        {
            atday = atday.AddDays(7);
            set_main();
        }

        private void tbWB_Click(object sender, EventArgs e)
        {
            atday = atday.AddDays(-7);
            set_main();
        }

        private void tbMF_Click(object sender, EventArgs e)
        {
            atday = atday.AddMonths(1);
            set_main();
        }

        private void tbMB_Click(object sender, EventArgs e)
        {
            // Only the backward moves pass the new date through CheckAtday; the forward moves
            // apply the shift unchanged.
            atday = CheckAtday(atday.AddMonths(-1));
            set_main();
        }

        private void tbYF_Click(object sender, EventArgs e)
        {
            atday = atday.AddYears(1);
            set_main();
        }

        private void tbYB_Click(object sender, EventArgs e)
        {
            atday = CheckAtday(atday.AddYears(-1));
            set_main();
        }

        /* カラー値のセット */
        private void setup_stylevalue()
        {
            // Registers four named grid styles that share the HeadColor background and differ only
            // in text color. The toolbars take ToolbarColor.
            CellStyle cs;
            cs = fgMain.Styles.Add("Holiday");
            cs.ForeColor = HOLIDAYCOLOR;
            cs.BackColor = M10.m10d.HeadColor;
            cs = fgMain.Styles.Add("Satday");
            cs.ForeColor = SATURDAYCOLOR;
            cs.BackColor = M10.m10d.HeadColor;
            cs = fgMain.Styles.Add("myHoliday");
            cs.ForeColor = MYHOLIDAYCOLOR;
            cs.BackColor = M10.m10d.HeadColor;
            cs = fgMain.Styles.Add("Black");
            cs.ForeColor = Color.Black;
            cs.BackColor = M10.m10d.HeadColor;

            tsToolbar.BackColor = M10.m10d.ToolbarColor;
            tsMainMode.BackColor = M10.m10d.ToolbarColor;
        }
        /// <summary>
        /// The default column width is the pixel width of the sample " -000,000,000" in the grid
        /// font: a signed nine-digit amount with separators and a leading space.
        /// </summary>
        private int getcoldefwidth() { using (Graphics g = fgMain.CreateGraphics()) return (int)g.MeasureString(" -000,000,000", fgMain.Font).Width; }

        /* 元金残額一覧ダブルクリック処理 */
        private void fgMain_DoubleClick(object sender, EventArgs e)
        {
            // Column 0 is ignored, and in 日計 mode so is any column past 7. A click on the header
            // row selects row 1. A row whose UserData is -1 opens the diary in 日計 mode and
            // otherwise does nothing. For date columns, each mode rejects dates before the data's
            // start, and anything that passes opens the ledger.
            if (fgMain.MouseCol <= 0) return;
            if (fgMain.MouseCol > 7 && mainmode == M10data.MainModeNum.日計) return;

            fgMain.Col = fgMain.MouseCol;
            if (fgMain.MouseRow <= 0) fgMain.Row = 1;
            else fgMain.Row = fgMain.MouseRow;
            // Every row's UserData must be an int, or this cast throws.
            int cIdx = (int)fgMain.Rows[fgMain.Row].UserData;
            if (cIdx == -1)
            {
                if (mainmode == M10data.MainModeNum.日計)
                    openDiary();
                return;
            }
            if (fgMain.Cols[fgMain.Col].UserData != null)
            {
                if (fgMain.Cols[fgMain.Col].UserData.GetType() == typeof(DateTime))
                {
                    DateTime wkday = (DateTime)fgMain.Cols[fgMain.Col].UserData;
                    switch (mainmode)
                    {
                        case M10data.MainModeNum.日計:
                            if (wkday < M10.m10d.Startdate) return;
                            break;
                        case M10data.MainModeNum.月計:
                            // A caption with 年 after its first character marks a yearly column,
                            // which is compared by fiscal year. Example: YearTop 4 and a start cut
                            // month of 2021/2 give year 2020, because 2 < 4, so a 2019 column is
                            // rejected.
                            if (fgMain.Cols[fgMain.Col].Caption.IndexOf("年") > 0)
                            {
                                DateTime daywari = M10.m10d.getCutmon(M10.m10d.Startdate);
                                int wkyear = daywari.Year + (daywari.Month < M10.m10d.YearTop ? -1 : 0);
                                if (wkday.Year < wkyear) return;
                            }
                            else
                            {
                                if (wkday < M10.m10d.getCutmon(M10.m10d.Startdate)) return;
                            }
                            break;
                        case M10data.MainModeNum.年計:
                            DateTime d = M10.m10d.getCutmon(M10.m10d.Startdate);
                            int wy = d.Year + (d.Month < M10.m10d.YearTop ? -1 : 0);
                            if (wkday.Year < wy) return;
                            break;
                        case M10data.MainModeNum.予算:
                            // Yearly budget columns never open anything.
                            if (fgMain.Cols[fgMain.Col].Caption.IndexOf("年") > 0) return;
                            if (wkday < M10.m10d.getCutmon(M10.m10d.Startdate)) return;
                            break;
                    }
                }
            }

            openAccBook();
        }

        /* メニューの「口座」クリック処理 */
        private void openAccBook()
        {
            // In 予算 mode a click edits the budget cell directly, and a header click opens the
            // budget copy dialog instead. In 診断 mode column 4 edits directly, and only column 5
            // continues. Rows with a parent item (komoku2 > 0) open the ledger filtered by the
            // parent id and this row's name over a computed date range. All other rows open the
            // normal ledger.
            int komoku = (int)fgMain.Rows[fgMain.Row].UserData;
            itemKomoku kmk = M10.m10d.getKomoku(komoku);

            /* 予算のグリッドで直接入力するか判定 */
            if (mainmode != M10data.MainModeNum.日計)
            {
                if (mainmode == M10data.MainModeNum.予算)
                {
                    if (fgMain.Cols[fgMain.Col].Caption.IndexOf("年") > 0)
                    {
                        return;
                    }
                    if (fgMain.MouseRow <= 0)
                    {
                        openBudgetsCopy();
                        return;
                    }
                    // Rows of the SUBIN, SUBOUT and SUBMOVE types cannot be edited directly in the
                    // budget grid.
                    if (kmk.ctype == itemKomoku.Ctype.SUBIN
                        || kmk.ctype == itemKomoku.Ctype.SUBOUT
                        || kmk.ctype == itemKomoku.Ctype.SUBMOVE) return;
                    int wk1 = 0;
                    // The cell text is parsed as currency in the current culture. Empty or
                    // unparsable text leaves wk1 at 0, since TryParse writes 0 on failure.
                    if (fgMain[fgMain.Row, fgMain.Col] != null)
                        int.TryParse(fgMain[fgMain.Row, fgMain.Col].ToString(), NumberStyles.Currency, NumberFormatInfo.CurrentInfo, out wk1);
                    SetDirectInput(wk1);
                    return;
                }
                if (mainmode == M10data.MainModeNum.診断)
                {
                    // Column 4 edits in place and then returns at the next check; only column 5
                    // goes on to open a ledger.
                    if (fgMain.Col == 4)
                    {
                        int wk1 = 0;
                        if (fgMain[fgMain.Row, fgMain.Col] != null)
                            int.TryParse(fgMain[fgMain.Row, fgMain.Col].ToString(), NumberStyles.Currency, NumberFormatInfo.CurrentInfo, out wk1);
                        SetDirectInput(wk1);
                    }
                    if (fgMain.Col != 5) return;
                }
            }

            /* 小計科目対応 */
            if (kmk.komoku2 > 0)
            {
                komoku = kmk.komoku2;
                itemKomoku kmk2 = M10.m10d.getKomoku(komoku);
                DateTime eday = makeEditday();
                DateTime sd = eday;
                DateTime ed = eday;
                string dayspan = "";
                M10data.MainModeNum mmode = mainmode;
                // A yearly column in 月計 mode is handled with the yearly range.
                if (mainmode == M10data.MainModeNum.月計
                    && fgMain.Cols[fgMain.Col].Caption.IndexOf("年") > 0)
                {
                    mmode = M10data.MainModeNum.年計;
                }
                switch (mmode)
                {
                    case M10data.MainModeNum.日計:
                    case M10data.MainModeNum.カレンダー:
                        sd = eday;
                        ed = sd;
                        dayspan = sd.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
                        break;
                    case M10data.MainModeNum.月計:
                    case M10data.MainModeNum.予算:
                    case M10data.MainModeNum.診断:
                        // The range runs from the cut day of eday's cut month to the day before
                        // the next month's cut day, so ranges for consecutive months meet without
                        // overlapping.
                        DateTime permon = M10.m10d.getCutmon(eday);
                        sd = M10.m10d.getCutday4mon(permon);
                        ed = M10.m10d.getCutday4mon(permon.AddMonths(1)).AddDays(-1);
                        dayspan = sd.ToString("(yyyy/MM/dd ～", CultureInfo.InvariantCulture) + ed.ToString("MM/dd)", CultureInfo.InvariantCulture);
                        break;
                    case M10data.MainModeNum.年計:
                        // The range is moved to the fiscal year that starts in month YearTop.
                        // Example: YearTop 4 and a cut month of 2022/2 step back to 2021/2, then
                        // AddMonths(-2+4) gives 2021/4. The range runs from that cut day to the
                        // day before the 2022/4 cut day.
                        DateTime yermon = M10.m10d.getCutmon(eday);
                        int year = M10.m10d.YearTop;
                        if (yermon.Month < year) yermon = yermon.AddYears(-1);
                        yermon = yermon.AddMonths(-(yermon.Month) + year);
                        sd = M10.m10d.getCutday4mon(yermon);
                        ed = M10.m10d.getCutday4mon(yermon.AddYears(1)).AddDays(-1);
                        dayspan = sd.ToString("(yyyy/MM/dd ～", CultureInfo.InvariantCulture) + ed.ToString("yyyy/MM/dd)", CultureInfo.InvariantCulture);
                        break;
                }

                // The item name goes into the filter through SafeSQLStr. editIk gets the same id
                // and name before the dialog opens.
                string find = "komoku=" + komoku.ToString() + " AND utiwake=" + M10.m10d.SafeSQLStr(kmk.komokuname);
                M10.m10d.editIk.komoku = komoku;
                M10.m10d.editIk.utiwake = kmk.komokuname;
                openAccBook(find, dayspan + " " + kmk2.komokuname + " " + kmk.komokuname, sd, ed);
            }
            else
            {
                // A normal row also needs a data column, meaning one whose UserData is set.
                if (fgMain.Col < 1) return;
                if (fgMain.Cols[fgMain.Col].UserData == null) return;
                openAccBook(komoku, 0);
            }
        }
        private void btnAccBook_Click(object sender, EventArgs e)
        {
            openAccBook(0, 0);
        }

        /* メニューの「新規データ」クリック処理 */
        private DialogResult openNewdata()
        {
            // Remembers the open data's name and, on OK, opens the new data and shows frmSystem on
            // its data tab. Help is shown first unless NewDataHelp is set. If frmSystem returns
            // Abort, the new data is closed and deleted and the old data reopened. If the old data
            // no longer exists, Cancel is returned without datawakeup. Otherwise the window is
            // rebuilt for whatever data is open.
            string oldname = M10.m10d.DataName;
            frmNewdata frm = new frmNewdata();
            M10.ShowDialog(frm, this);
            if (frm.DialogResult == DialogResult.OK)
            {
                M10.m10d.OpenDB(frm.NewDataName, true);
                frmSystem fs = new frmSystem();
                fs.SetupStat(true);
                fs.SetTabPage(frmSystem.Tab.Data, 0);

                if (Convert.ToBoolean(M10.m10d.getIniNum("Setup", "NewDataHelp", 0)) == false)
                {
                    M10.HelpView(fs);
                }
                if (fs.ShowDialog(this) == DialogResult.Abort)
                {
                    M10.m10d.CloseDB(false);
                    M10.m10d.DeleteDB(M10.m10d.DataName, 0);
                    if (M10.m10d.ExistsDB(oldname))
                        M10.m10d.OpenDB(oldname, true);
                    else
                        return DialogResult.Cancel;
                }
                datawakeup();
                return DialogResult.OK;
            }
            return DialogResult.Cancel;
        }

        /* 口座画面ににEditKomoku編集の勘定科目のIDを渡す */
        private int makeEditKomoku()
        {
            // Returns the current row's item id, which is the int stored in the row's UserData.
            return (int)fgMain.Rows[fgMain.Row].UserData;
        }

        /* 口座画面にEditDayの支払日を渡す */
        private DateTime makeEditday(bool AllRange = false, bool cutmonmode = false)
        {
            // Calendar mode takes the active cell's diary date. The grid modes take the current
            // column's date, or column 1's when the current column has none. With cutmonmode, only
            // 日計 converts to the cut month. Then 月計 and 予算 map the current cut month to today and
            // other columns to their cut day. A yearly column moves YearTop-1 months on: with
            // YearTop 4, a 2021/1 date becomes the cut day of 2021/4. Unless AllRange is set, the
            // result is finally clamped to Startdate.
            DateTime eday;
            if (mainmode == M10data.MainModeNum.カレンダー)
            {
                eday = ((clsCalenCell)ssCalen.ActiveSheet.ActiveCell.Value).diary.date;
                if (cutmonmode) return M10.m10d.getCutmon(eday);
            }
            else
            {
                if (fgMain.Cols[fgMain.Col].UserData == null)
                {
                    eday = (DateTime)fgMain.Cols[1].UserData;
                }
                else
                {
                    eday = (DateTime)fgMain.Cols[fgMain.Col].UserData;
                }

                if (cutmonmode)
                {
                    if (mainmode == M10data.MainModeNum.日計)    // 日計以外は締日をセットしない
                        return M10.m10d.getCutmon(eday);
                    return eday;
                }


                DateTime cut0 = M10.m10d.getCutmon(DateTime.Today);
                if (mainmode == M10data.MainModeNum.月計
                    || mainmode == M10data.MainModeNum.予算)
                {
                    if (cut0 == eday)
                        eday = DateTime.Today;
                    else if (fgMain.Cols[fgMain.Col].Caption.IndexOf("年") > 0)
                        eday = M10.m10d.getCutday4mon(eday.AddMonths(M10.m10d.YearTop - 1));
                    else
                        eday = M10.m10d.getCutday4mon(eday);
                }
                else if (mainmode == M10data.MainModeNum.年計)
                {
                    // The current fiscal year maps to today. Years before the start year map to
                    // the day before Startdate, the start year maps to Startdate, and later years
                    // map to the cut day of their YearTop month.
                    if (cut0.Year + (cut0.Month < M10.m10d.YearTop ? -1 : 0) == eday.Year) eday = DateTime.Today;
                    else
                    {
                        DateTime st = M10.m10d.getCutmon(M10.m10d.Startdate);
                        int sy = st.Year + ((st.Month < M10.m10d.YearTop) ? -1 : 0);
                        if (eday.Year < sy)         // 開始年度以前の場合
                            eday = M10.m10d.Startdate.AddDays(-1);
                        else if (eday.Year == sy)     // 開始年度の場合
                            eday = M10.m10d.Startdate;
                        else
                        {
                            eday = eday.AddMonths(M10.m10d.YearTop - 1);
                            eday = M10.m10d.getCutday4mon(eday);
                        }
                    }
                }
                else if (mainmode == M10data.MainModeNum.診断)
                {
                    // 診断 mode ignores the column and works from atday.
                    eday = M10.m10d.getCutmon(atday);
                    if (cut0 == eday) eday = DateTime.Today;
                    else eday = M10.m10d.getCutday4mon(eday);
                }
            }

            if (eday < M10.m10d.Startdate && !AllRange)
                eday = M10.m10d.Startdate;
            return eday;
        }

        /* 開始日前に編集しようとしているか判定し警告 */
        private bool CheckStartdayEdit(DateTime d, bool silent = true)
        {
            // Returns true for any date before Startdate. The warning board, passed 2000, appears
            // only when silent is false.
            if (d < M10.m10d.Startdate)
            {
                if (!silent)
                {
                    M10.m10d.MsgBoard("開始日以前には入力できません", MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ, 2000, true);
                }
                return true;
            }
            return false;
        }

        private void openBudgetsCopy()
        {
            // Column 0 and the last column carry no copyable month. The dialog starts with the
            // previous month as source and the clicked month as target. On OK the copy runs and
            // the budget grid is redrawn.
            int mcol = fgMain.Col;
            if (mcol < 1 || mcol == fgMain.Cols.Count - 1) return;

            frmBudgetsCopy frm = new frmBudgetsCopy();
            DateTime edt = (DateTime)fgMain.Cols[fgMain.Col].UserData;
            frm.setupstat(edt.AddMonths(-1), edt);

            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                BudgetsCopy(frm.mode, frm.eday);
                set_budgetsmode();
            }
        }

        private void checkEditChange()
        {
            // Clears only these three flags, leaving the others set, and redraws once for all of
            // them.
            if ((M10.m10d.EditChange & (M10data.EditChangeFlag.KOMOKU | M10data.EditChangeFlag.BANK | M10data.EditChangeFlag.TABLES)) > 0)
            {
                M10.m10d.EditChange &= ~(M10data.EditChangeFlag.KOMOKU | M10data.EditChangeFlag.BANK | M10data.EditChangeFlag.TABLES);
                set_main();
            }
        }

        private void openAccBook(string find, string findMsg, DateTime sd, DateTime ed)
        {
            Application.UseWaitCursor = true;

            // The dialog is modal, so Dispose runs only after the user closes it.
            frmAccBook fm = new frmAccBook();
            fm.setupstat(find, findMsg, sd, ed);
            fm.ShowDialog(this);
            fm.Dispose();

            fgMain.UseWaitCursor = false;
            Application.UseWaitCursor = false;

            checkEditChange();
        }

        /* 口座画面を開く */
        private void openAccBook(int komoku, int bank)
        {
            Application.UseWaitCursor = true;

            // The date is fixed before the dialog opens. A yearly column in 月計 mode is passed on
            // as 年計.
            DateTime eday = makeEditday();

            frmAccBook fm = new frmAccBook();
            M10data.MainModeNum mm = mainmode;
            if (mainmode == M10data.MainModeNum.月計
                    && fgMain.Cols[fgMain.Col].Caption.IndexOf("年") > 0)
                mm = M10data.MainModeNum.年計;
            fm.setupstat(komoku, bank, mm, eday);
            fm.ShowDialog(this);

            fm.Dispose();
            fgMain.UseWaitCursor = false;
            Application.UseWaitCursor = false;
            checkEditChange();
        }

        /* 収入画面を開く */
        private void openIncome()
        {
            // Opens income entry for the current row's item on the date from makeEditday.
            int komoku = (int)fgMain.Rows[fgMain.Row].UserData;
            DateTime eday = makeEditday();

            frmIncome fm = new frmIncome();
            fm.setupstat(komoku, mainmode, eday);
            fm.ShowDialog(this);
            fm.Dispose();
            checkEditChange();
        }

        /* 支払画面を開く */
        private void openReceipt()
        {
            // Focus returns to the main window before the refresh check.
            DateTime eday = makeEditday();
            int komoku = (int)fgMain.Rows[fgMain.Row].UserData;
            frmReceipt fm = new frmReceipt();
            fm.setupstat(komoku, mainmode, eday);
            fm.ShowDialog(this);
            fm.Dispose();
            this.Focus();
            checkEditChange();
        }

        /* 移動画面を開く */
        private void openMove()
        {
            DateTime eday = makeEditday();
            // Among all banks, fewer than two enabled ones means a warning and no dialog.
            itemBank[] banks = M10.m10d.getBankList(itemBank.SelectBtype.ALL);
            int banksCount = 0;
            foreach (itemBank bank in banks)
                if (bank.enable) banksCount++;
            if (banksCount < 2)
            {
                M10.m10d.MsgBox("利用可能な口座が設定されていません。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな);
                return;
            }
            int komoku = (int)fgMain.Rows[fgMain.Row].UserData;
            frmMove fm = new frmMove();
            fm.setupstat(komoku, mainmode, eday);
            fm.ShowDialog(this);
            fm.Dispose();
            checkEditChange();
        }

        /* 残高画面を開く */
        private void openZanset(int bank)
        {
            DateTime eday = makeEditday();
            // In period modes the date moves to the period's last day: the day before the cut day
            // 1 or 12 months later. Example: the 2021/4 cut day becomes the day before the 2021/5
            // cut day. The yearly test reads the header cell's text rather than the caption.
            if (mainmode == M10data.MainModeNum.月計
                || mainmode == M10data.MainModeNum.年計
                || mainmode == M10data.MainModeNum.予算)
            {
                if (fgMain[0, fgMain.Col].ToString().IndexOf("年") > 0)
                    eday = M10.m10d.getCutday4mon(eday.AddMonths(12)).AddDays(-1);
                else
                    eday = M10.m10d.getCutday4mon(eday.AddMonths(1)).AddDays(-1);
            }
            frmZanset fm = new frmZanset();
            fm.setupstat(bank, eday);
            fm.ShowDialog(this);
            fm.Dispose();
            checkEditChange();
        }
        /* カードチェック画面を開く */
        private void openCardcheck()
        {
            makeEditday();
            // With no card banks configured, a warning is shown and the dialog never opens.
            if (M10.m10d.getBankList(itemBank.SelectBtype.CARD).Length == 0)
            {
                M10.m10d.MsgBox("カードが設定されていません。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな);
                return;
            }
            frmCardcheck fm = new frmCardcheck();
            fm.ShowDialog(this);
            fm.Dispose();
            checkEditChange();
        }

        /* 口座設定画面を開いています */
        private void openBank()
        {
            makeEditday();
            // Needs at least one SUBTOTAL_DISP bank. At most one frmBank exists, found by type
            // name, and it opens modeless, so no checkEditChange follows here.
            if (M10.m10d.getBankList(itemBank.SelectBtype.SUBTOTAL_DISP).Length == 0)
            {
                M10.m10d.MsgBox("口座、電子マネーの設定がされていません。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな);
                return;
            }
            if (CheckFormExist(typeof(frmBank).Name)) return;
            frmBank fm = new frmBank();
            fm.Show();
            fm.Activate();
        }
        /* 給与明細作成を開く */
        private void openSalary()
        {
            // Salary entry opens on the date from makeEditday, and the grid is checked for edits
            // after it closes.
            DateTime eday = makeEditday();

            frmSalary fm = new frmSalary();
            fm.setupstat(eday);

            fm.ShowDialog(this);
            fm.Dispose();
            checkEditChange();
        }
    }
}
