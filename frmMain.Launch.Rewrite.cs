/*
 * Part of the main window class that loads an opened data file into the grid and calendar and lets
 * the user switch to another data file. It also moves the displayed date by week, month or year,
 * and opens the entry dialogs that a double-click or button picks. datawakeup rebuilds the window
 * from the shared m10d data object: styles, rows, menus, column widths and the main view, and then
 * it can run the monthly auto-posting check. Grid rows carry an item number in UserData, and grid
 * columns carry a DateTime in UserData. makeEditday and the openXxx helpers read these, together
 * with mainmode and atday, to decide which item and date each dialog opens on. After each modal
 * dialog, checkEditChange redraws the grid only when the data object reports an edit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Globalization;

using static mom10.M10;
using static mom10.M10data;

using C1.Win.C1FlexGrid;
using C1.Win.C1Report;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;


namespace mom10
{
    public partial class frmMain : Form
    {

        #region 起動時・バージョンアップ

        /// <summary>
        /// Rebuilds the whole window for the data file currently open in m10d, so it must run after
        /// every OpenDB; with autocheck false the monthly auto-posting check is skipped. Each step
        /// is logged to the boot log before it runs.
        /// </summary>
        private void datawakeup(bool autocheck = true)
        {

            // Closes any open child windows first, so none of them keeps working on the data that
            // is being reloaded.
            all_close(false);
            m10d.WakeupChange = false;
            M10.WriteBootLog("Data Wakeup", "Start");

            M10.setupFPspread(this);
            this.Text = M10.mytitle;
            this.Text += " - " + M10.m10d.DataName;

            M10.WriteBootLog("Data Wakeup", "Style Set");
            setup_stylevalue();

            //サイズ計算
            pnlCalen.Dock = DockStyle.Fill;
            ssCalen.Dock = DockStyle.Fill;
            // Sizes the calendar header to fit exactly the first 2x2 cell block, plus one pixel
            // for the border.
            Rectangle rc1 = ssCalenHead.GetCellRectangle(0, 0, 2, 2);
            ssCalenHead.Height = rc1.Y + rc1.Height + 1;

            M10.WriteBootLog("Data Wakeup", "Row Set");
            setup_row();

            M10.WriteBootLog("Data Wakeup", "Menu Set");
            setBankListMenu();

            // Keeps the displayed date in a usable range: a date more than a year before the data
            // start resets to today, and a date after the last cut day is pulled back to that day.
            if (atday < m10d.Startdate.AddYears(-1))
                atday = DateTime.Today;
            if (atday > m10d.GetLastCutday())
                atday = m10d.GetLastCutday();

            mnuMonthDispFix.Checked = Convert.ToBoolean(M10.m10d.getIniNum("Setup", "Month12", 0));

            M10.WriteBootLog("Data Wakeup", "Column Set");
            // A stored width of 0 means no width was saved, so the first column is auto-sized to
            // its text instead.
            int w = (int)m10d.getIniColWidth("Main", 0);
            if (w == 0)
                fgMain.AutoSizeCol(0);
            else
                fgMain.Cols[0].Width = w;
            set_colwidth();

            M10.WriteBootLog("Data Wakeup", "Main Set");
            set_main();

            M10.WriteBootLog("Data Wakeup", "Cell Clear");
            // Gives the 6x7 calendar block (rows 0-5, columns 0-6) the custom calendar cell type,
            // which makeEditday later reads back through ActiveCell.Value.
            sssC.Cells[0, 0, 5, 6].CellType = new clsCalenCell();
            M10.WriteBootLog("Data Wakeup", "Cursor Set");
            ssCalen.SetCursor(FarPoint.Win.Spread.CursorType.Normal, Cursors.Arrow);
            M10.WriteBootLog("Data Wakeup", "Data Menu Set");
            setDataListMenu();

            if (autocheck)
            {
                bool bB31thup = false;
                M10.WriteBootLog("Data Wakeup", "Month Auto");
                // CheckMonAuto returns true when it posted entries, so the grid is redrawn;
                // bB31thup is an extra flag from it that triggers the question below.
                if (m10d.CheckMonAuto(out bB31thup))
                {
                    M10.WriteBootLog("Data Wakeup", "Month Auto End");
                    set_main();
                    if (bB31thup)
                    {
                        M10.WriteBootLog("Data Wakeup", "Month Auto Q");
                        DialogResult ret = m10d.MsgBox("次回最終月になる設定があります。\n月極め自動転記画面で確認しますか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, SoundItem.Talk_どうする);

                        if (ret == DialogResult.Yes)
                        {
                            M10.WriteBootLog("Data Wakeup", "Month Auto Open");
                            openMonAuto();
                        }
                    }
                }
            }
            M10.WriteBootLog("Data Wakeup", "End");

            // The money field takes its font from the data settings, after the rest of the window
            // has been rebuilt.
            nmeMoney.Font = m10d.sfont;
        }
        /// <summary>
        /// Rebuilds the per-account entries in the subtotal display menu. Only items tagged with an
        /// itemBank are removed, so fixed menu items stay, and the removal loop walks backward so
        /// that removing an item doesn't skip the next one.
        /// </summary>
        private void setBankListMenu()
        {
            for (int i = mnuSubTotalDisp.DropDownItems.Count - 1; i >= 0; i--)
            {
                ToolStripItem mnu = mnuSubTotalDisp.DropDownItems[i];
                if (mnu.Tag != null)
                    if (mnu.Tag.GetType() == typeof(itemBank))
                        mnuSubTotalDisp.DropDownItems.Remove(mnu);
            }

            // Only account, savings-type and cash accounts are listed. Each is inserted at index
            // i, so they appear at the top in list order, ahead of the fixed items.
            itemBank[] bnkl = m10d.getBankList(itemBank.SelectBtype.KOZA | itemBank.SelectBtype.KOZANAMI | itemBank.SelectBtype.CASH);
            for (int i = 0; i < bnkl.Length; i++)
            {
                ToolStripMenuItem mnu = new ToolStripMenuItem();
                mnu.Text = bnkl[i].bankname2;
                mnu.Tag = bnkl[i];
                // The check state comes from the per-account setting "Bank_<number>", with 1
                // passed as the default, and the click handler toggles it.
                mnu.Checked = m10d.getDefNum("Bank_" + bnkl[i].bank.ToString(), 1) != 0;
                mnu.Click += new EventHandler(mnuBankListMenu_Click);
                mnuSubTotalDisp.DropDownItems.Insert(i, mnu);
            }

        }

        /// <summary>
        /// Refills the data menu with the auto-open data (if one is set) followed by every .m10d
        /// file in the data folder, and checks the entry whose name matches the open data. Returns
        /// the number of files found; any exception leaves the count at 0 and the menu as far as it
        /// got.
        /// </summary>
        private int setDataListMenu()
        {
            int nn = 0;
            try
            {
                mnuData.DropDownItems.Clear();

                string aopen = m10d.getIniString("Setup", "AutoOpenData", "");
                if (aopen != "")
                {
                    ToolStripMenuItem mnu1 = new ToolStripMenuItem();
                    mnu1.Text = "【起動時に開くデータ】";
                    mnuData.DropDownItems.Add(mnu1);
                    mnu1 = new ToolStripMenuItem();
                    mnu1.Text = Path.GetFileNameWithoutExtension(aopen);
                    mnu1.Click += new EventHandler(mnuDataItem_Click);
                    mnuData.DropDownItems.Add(mnu1);

                    ToolStripSeparator mnu2 = new ToolStripSeparator();
                    mnuData.DropDownItems.Add(mnu2);
                }

                // Menu text is the file name without extension, which mnuDataItem_Click passes
                // straight to OpenDB as the data name.
                string[] dn = Directory.GetFiles(m10d.DataFolder, "*.m10d");
                foreach (string s in dn)
                {
                    string name = Path.GetFileNameWithoutExtension(s);
                    ToolStripMenuItem mnu = new ToolStripMenuItem();
                    mnu.Text = name;
                    mnu.Click += new EventHandler(mnuDataItem_Click);
                    if (m10d.DataName == mnu.Text)
                        mnu.Checked = true;
                    mnuData.DropDownItems.Add(mnu);
                }

                nn = dn.Length;
            }
            catch (Exception)
            {
            }
            return nn;
        }

        /// <summary>
        /// Switches to the data file named by the menu item. It first opens it in a separate
        /// M10data to check its license date and password, and only then closes the current data
        /// and reopens the chosen name in m10d.
        /// </summary>
        private void mnuDataItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem mnu = (ToolStripMenuItem)sender;
            // A checked item is the data already open, so clicking it does nothing.
            if (mnu.Checked) return;

            M10data sdb = new M10data();
            string newdata = mnu.Text;
            if (sdb.OpenDB(newdata, true))
            {
                // A license date earlier than today means the file can't be used; the temporary
                // handle is closed and the current data stays open.
                if (sdb.LicenseDate < DateTime.Today)
                {
                    sdb.CloseDB(false);
                    m10d.MsgBox("このデータは体験版では使用できません。", MessageBoxButtons.OK, MessageBoxIcon.Warning, SoundItem.Talk_それはできないよ);
                }
                else
                {
                    

                    bool bOpen = true;
                    // When the file is password protected, the data selection dialog confirms it.
                    // Its returned selectedname replaces the name to open, and Cancel aborts the
                    // switch.
                    if (sdb.CheckPassword() == true)
                    {
                        frmDataSelect frmD = new frmDataSelect();
                        frmD.SetupStat(false, false);
                        frmD.setDataName(newdata, false);

                        DialogResult ret = M10.ShowDialog(frmD, this);

                        if (ret != DialogResult.OK)
                            bOpen = false;
                        else
                            newdata = frmD.selectedname;
                    }
                    // The temporary handle is always closed before the real switch, so the file is
                    // never held open twice.
                    sdb.CloseDB(true);
                    
                    if (bOpen)
                    {
                        // Order matters: child windows close, the old data closes, the new data
                        // opens, and then datawakeup rebuilds the window. The menu is rebuilt last
                        // so the check mark moves to the new file.
                        all_close(false);
                        m10d.CloseDB(false);
                        m10d.OpenDB(newdata, true);

                        datawakeup();
                        setDataListMenu();

                    }
                }
            }
            else
            {
                m10d.MsgBox("データ「"+mnu.Text+"」を開けませんでした。",MessageBoxButtons.OK, MessageBoxIcon.Warning, SoundItem.Talk_おかしいな);
            }
        }
        
        #endregion
        #region 前翌月

        /// <summary>
        /// The week steps and the forward month and year steps change atday directly. The backward
        /// month and year steps pass the result through CheckAtday. AddMonths keeps a valid date,
        /// so, for example, Jan 31 plus one month gives the last day of February.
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
        #endregion



        #region スプレッド関連

        /// <summary>
        /// Registers the named grid styles used for day headings. All of them share the data's
        /// header background and differ only in text color, and the two toolbars get the data's
        /// toolbar color as well.
        /// </summary>
        private void setup_stylevalue()
        {
            CellStyle cs = fgMain.Styles.Add("Holiday");
            cs.ForeColor = HOLIDAYCOLOR;
            cs.BackColor = m10d.HeadColor;

            cs = fgMain.Styles.Add("Satday");
            cs.ForeColor = SATURDAYCOLOR;
            cs.BackColor = m10d.HeadColor;

            cs = fgMain.Styles.Add("myHoliday");
            cs.ForeColor = MYHOLIDAYCOLOR;
            cs.BackColor = m10d.HeadColor;

            cs = fgMain.Styles.Add("Black");
            cs.ForeColor = Color.Black;
            cs.BackColor = m10d.HeadColor;

            tsToolbar.BackColor = m10d.ToolbarColor;
            tsMainMode.BackColor = m10d.ToolbarColor;

        }

        /// <summary>
        /// Returns the pixel width of the sample text " -000,000,000" in the grid font, so that a
        /// column can hold a signed nine-digit amount with separators.
        /// </summary>
        private int getcoldefwidth()
        {
            int DefWidth;
            Graphics ig = fgMain.CreateGraphics();
            DefWidth = (int)ig.MeasureString(" -000,000,000", fgMain.Font).Width;
            ig.Dispose();
            return DefWidth;
        }
        #endregion


        #region Cell DubleClick
        /// <summary>
        /// Decides whether a double-click opens something. Column 0 (row titles) is ignored, as are
        /// columns after 7 in 日計 mode. A click on the header row acts on row 1.
        /// </summary>
        private void fgMain_DoubleClick(object sender, EventArgs e)
        {
            if (fgMain.MouseCol == 0) return;
            if (fgMain.MouseCol > 7 && mainmode == M10data.MainModeNum.日計) return;

            fgMain.Col = fgMain.MouseCol;
            if (fgMain.MouseRow > 0)
                fgMain.Row = fgMain.MouseRow;
            else
                fgMain.Row = 1;

            int komoku = -1;
            // Row UserData holds the item number. -1 marks a row with no item, which only opens
            // the diary in 日計 mode.
            komoku = (int)fgMain.Rows[fgMain.Row].UserData;

            if (komoku == -1)
            {
                if (mainmode == M10data.MainModeNum.日計)
                {
                    openDiary();
                }
            }
            else
            {
                // When the column carries a date, clicks on periods before the data's start are
                // refused. A column without a date goes straight to openAccBook.
                if (fgMain.Cols[fgMain.Col].UserData != null)
                    if (fgMain.Cols[fgMain.Col].UserData.GetType() == typeof(DateTime))
                    {
                        DateTime accday = (DateTime)fgMain.Cols[fgMain.Col].UserData;
                        switch (mainmode)
                        {
                            case M10data.MainModeNum.日計:
                                if (accday < m10d.Startdate) return;
                                break;
                            case M10data.MainModeNum.月計:
                                // A caption containing "年" marks a year-total column. For these,
                                // the fiscal year of the start is compared by year instead of by
                                // date.
                                if (fgMain.Cols[fgMain.Col].Caption.IndexOf("年") > 0)
                                {
                                    DateTime edit = m10d.getCutmon(m10d.Startdate);
                                    // Fiscal year of the start: the year of its cut month, minus 1
                                    // when that month is before YearTop. For example, a cut month
                                    // of 2020/02 with YearTop 4 gives 2019, so year columns before
                                    // 2019 are refused.
                                    int NendoY = edit.Year + ((edit.Month < m10d.YearTop) ? -1 : 0);
                                    if (accday.Year < NendoY)
                                        return;
                                }
                                else
                                {
                                    if (accday < m10d.getCutmon(m10d.Startdate))
                                        return;
                                }
                                break;
                            case M10data.MainModeNum.年計:
                                DateTime cm = m10d.getCutmon(m10d.Startdate);
                                int Nendo = cm.Year + ((cm.Month < m10d.YearTop) ? -1 : 0);
                                if (accday.Year < Nendo)
                                    return;
                                break;
                            case M10data.MainModeNum.予算:
                                if (fgMain.Cols[fgMain.Col].Caption.IndexOf("年") > 0) return;
                                if (accday < m10d.getCutmon(m10d.Startdate))
                                    return;
                                break;
                        }
                    }
                openAccBook();
            }
        }

        /// <summary>
        /// Opens the dialog that fits the current cell. In 予算 mode it works on the budget; in 診断
        /// mode, column 4 takes direct input and only column 5 continues. A sub-item row (komoku2
        /// &gt; 0) opens the account book filtered to that sub-item over the column's period, and
        /// any other row opens it by item number.
        /// </summary>
        private void openAccBook()
        {
            int komoku = (int)fgMain.Rows[fgMain.Row].UserData;
            itemKomoku itk = m10d.getKomoku(komoku);

            if (mainmode == M10data.MainModeNum.日計)
            {
            }
            else if (mainmode == M10data.MainModeNum.予算)
            {
                if (fgMain.Cols[fgMain.Col].Caption.IndexOf("年") > 0)  //year period
                    return;

                // A click on the header row of a month column in 予算 mode opens the budget copy
                // dialog instead of input.
                if (fgMain.MouseRow <= 0)
                {
                    openBudgetsCopy();
                    return;
                }

                // Rows of the SUBIN, SUBOUT and SUBMOVE types take no direct budget input.
                if (itk.ctype == itemKomoku.Ctype.SUBIN || itk.ctype == itemKomoku.Ctype.SUBOUT || itk.ctype == itemKomoku.Ctype.SUBMOVE) return;
                int directValue = 0;
                // The cell text is parsed as currency under the current culture, for example
                // "¥12,000" gives 12000. If the cell is empty or can't be parsed, directValue is
                // 0.
                if (fgMain[fgMain.Row,fgMain.Col] != null)
                    int.TryParse(fgMain[fgMain.Row,fgMain.Col].ToString(), System.Globalization.NumberStyles.Currency, NumberFormatInfo.CurrentInfo, out directValue);

                SetDirectInput(directValue);
                return;
            }
            else if (mainmode == M10data.MainModeNum.診断)
            {
                // In 診断 mode, column 4 starts direct input with the cell's value. The next check
                // then returns for every column except 5, so only column 5 goes on to the account
                // book.
                if (fgMain.Col == 4)
                {
                    int directValue = 0;
                    if (fgMain[fgMain.Row, fgMain.Col] != null)
                        int.TryParse(fgMain[fgMain.Row, fgMain.Col].ToString(), System.Globalization.NumberStyles.Currency, NumberFormatInfo.CurrentInfo, out directValue);

                    SetDirectInput(directValue);
                }
                if (fgMain.Col != 5) return;
            }

            // The row is a sub-item whose parent item is komoku2, so the account book is filtered
            // to the parent item and this name, over the period of the clicked column.
            if (itk.komoku2 > 0)
            {
                komoku = itk.komoku2;
                itemKomoku itk2 = m10d.getKomoku(komoku);

                DateTime edit = makeEditday();
                DateTime sday = edit;
                DateTime eday = edit;
                string Header = "";
                M10data.MainModeNum mode = mainmode;
                // A year-total column in 月計 mode is handled like 年計, so it gets the full
                // fiscal-year range.
                if (mainmode == M10data.MainModeNum.月計)
                    if (fgMain.Cols[fgMain.Col].Caption.IndexOf("年") > 0)
                        mode = M10data.MainModeNum.年計;

                switch (mode)
                {
                    case M10data.MainModeNum.日計:
                    case M10data.MainModeNum.カレンダー:
                        sday = edit;
                        eday = sday;
                        Header = sday.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case M10data.MainModeNum.月計:
                    case M10data.MainModeNum.予算:
                    case M10data.MainModeNum.診断:
                        DateTime cutmon = m10d.getCutmon(edit);
                        sday = m10d.getCutday4mon(cutmon, false);
                        // The month range runs from the cut day of the column's cut month to the
                        // day before the next month's cut day; the header shows it as "(yyyy/MM/dd
                        // ～MM/dd)".
                        eday = m10d.getCutday4mon(cutmon.AddMonths(1), false).AddDays(-1);
                        Header = sday.ToString("(yyyy/MM/dd ～", System.Globalization.CultureInfo.InvariantCulture)
                               + eday.ToString("MM/dd)", System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case M10data.MainModeNum.年計:
                        cutmon = m10d.getCutmon(edit);
                        int iY = m10d.YearTop;
                        // Finds the first month of the fiscal year. For example, cut month 2024/02
                        // with YearTop 4 steps back to 2023/02, and AddMonths(-2+4) gives 2023/04.
                        // The range then ends the day before the cut day of 2024/04.
                        if (cutmon.Month < iY) cutmon = cutmon.AddYears(-1);
                        cutmon = cutmon.AddMonths(-cutmon.Month + iY);
                        sday = m10d.getCutday4mon(cutmon, false);
                        eday = m10d.getCutday4mon(cutmon.AddYears(1), false).AddDays(-1);
                        Header = sday.ToString("(yyyy/MM/dd ～", System.Globalization.CultureInfo.InvariantCulture)
                               + eday.ToString("yyyy/MM/dd)", System.Globalization.CultureInfo.InvariantCulture);
                        break;
                }
                // The filter matches the parent item number and the sub-item name, with the name
                // escaped by SafeSQLStr. editIk also gets the same pair, shared state on m10d.
                string find = "komoku=" + komoku.ToString() + " AND utiwake=" + m10d.SafeSQLStr(itk.komokuname);
                m10d.editIk.komoku = komoku;
                m10d.editIk.utiwake = itk.komokuname;
                openAccBook(find, Header + " " + itk2.komokuname + " " + itk.komokuname, sday, eday);
            }
            else
            {
                // Without a dated column there is no period to open, so nothing happens.
                if (fgMain.Col < 1) return;
                if (fgMain.Cols[fgMain.Col].UserData == null) return;
                openAccBook(komoku, 0);
            }

        }
        #endregion

        #region ボタンを押して開く

        private void btnAccBook_Click(object sender, EventArgs e)
        {
            // The toolbar button opens the account book with item 0 and account 0 for the current
            // cell's date.
            openAccBook(0, 0);
        }
        #endregion
        #region 共通ルーチン
        /// <summary>
        /// Creates new data and shows the system settings on the Data tab; the help is shown unless
        /// the NewDataHelp setting is on. Abort deletes the new data and reopens the previous data
        /// if it still exists. If it doesn't, Cancel is returned with the data closed and no
        /// rebuild. Otherwise the window is rebuilt and OK is returned.
        /// </summary>
        private DialogResult openNewdata()
        {
            string oldname = m10d.DataName;
            frmNewdata frmN = new frmNewdata();
            M10.ShowDialog(frmN, this);

            if (frmN.DialogResult == DialogResult.OK)
            {
                m10d.OpenDB(frmN.NewDataName, true);
                frmSystem frmS = new frmSystem();
                frmS.SetupStat(true);
                frmS.SetTabPage(frmSystem.Tab.Data,0);
                if (!Convert.ToBoolean(m10d.getIniNum("Setup", "NewDataHelp")))
                    M10.HelpView(frmS);
                DialogResult ret = frmS.ShowDialog(this);
                if (ret == DialogResult.Abort)
                {
                    m10d.CloseDB(false);
                    m10d.DeleteDB(m10d.DataName);
                    if (m10d.ExistsDB(oldname))
                        m10d.OpenDB(oldname, true);
                    else
                        return DialogResult.Cancel;
                }
                datawakeup();
                return DialogResult.OK;
            }
            else
                return DialogResult.Cancel;
        }

        private int makeEditKomoku()
        {
            return (int)fgMain.Rows[fgMain.Row].UserData;
        }

        /// <summary>
        /// Returns the date a dialog should open on, taken from the current cell and the mode. In
        /// calendar mode it is the active calendar cell's date; in grid modes it is the column's
        /// date, or column 1's date when the column has none. cutmonmode returns the cut month
        /// instead. The result is raised to the data start date unless AllRange is true.
        /// </summary>
        private DateTime makeEditday(bool AllRange = false, bool cutmonmode = false)
        {
            DateTime reday;
            if (mainmode == M10data.MainModeNum.カレンダー)
            {
                clsCalenCell cel = (clsCalenCell)ssCalen.ActiveSheet.ActiveCell.Value;
                reday = cel.diary.date;
                if (cutmonmode)
                {
                    return m10d.getCutmon(reday);
                }
            }
            else
            {
                if (fgMain.Cols[fgMain.Col].UserData == null)
                    reday = (DateTime)fgMain.Cols[1].UserData;
                else
                    reday = (DateTime)fgMain.Cols[fgMain.Col].UserData;
                if (cutmonmode)
                {
                    // In grid modes other than 日計, the column date is used as the cut month
                    // unchanged.
                    if (mainmode == M10data.MainModeNum.日計)
                        return m10d.getCutmon(reday);
                    else
                        return reday;
                }

                DateTime nowcut = m10d.getCutmon(DateTime.Today);
                if (mainmode == M10data.MainModeNum.月計 || mainmode == M10data.MainModeNum.予算)
                {
                    // For the current cut month, today is used. A year column goes to the cut day
                    // YearTop-1 months after the column date; for example, a column dated 2023/01
                    // with YearTop 4 gives the cut day of 2023/04. Other columns use the cut day
                    // of their own month.
                    if (nowcut == reday)
                        reday = DateTime.Today;
                    else if (fgMain.Cols[fgMain.Col].Caption.IndexOf("年") > 0)
                    {
                        reday = m10d.getCutday4mon(reday.AddMonths(m10d.YearTop - 1), false);
                    }
                    else
                        reday = m10d.getCutday4mon(reday, false);
                }
                else if (mainmode == M10data.MainModeNum.年計)
                {
                    // bY is today's fiscal year. Its column opens on today, and years before the
                    // start's fiscal year give the day before Startdate, which only survives when
                    // AllRange is true. The start's own fiscal year gives Startdate, and later
                    // years give the cut day of their YearTop month.
                    int bY = nowcut.Year + ((nowcut.Month < m10d.YearTop) ? -1 : 0);

                    if (bY == reday.Year)
                        reday = DateTime.Today;
                    else
                    {
                        DateTime cm = m10d.getCutmon(m10d.Startdate);
                        int ca = cm.Year + ((cm.Month < m10d.YearTop) ? -1 : 0);
                        if (reday.Year < ca)
                            reday = m10d.Startdate.AddDays(-1);
                        else if (reday.Year == ca)
                            reday = m10d.Startdate;
                        else
                        {
                            reday = reday.AddMonths(m10d.YearTop - 1);
                            reday = m10d.getCutday4mon(reday, false);
                        }
                    }
                }
                else if (mainmode == M10data.MainModeNum.診断)
                {
                    // 診断 mode ignores the column and uses the cut month of atday.
                    reday = m10d.getCutmon(atday);
                    if (nowcut == reday)
                        reday = DateTime.Today;
                    else
                        reday = m10d.getCutday4mon(reday, false);
                }
            }
            if (reday < m10d.Startdate && !AllRange)
            {
                reday = m10d.Startdate;
            }
            return reday;
        }

        /// <summary>
        /// Returns true when d is before the data start, so entry there must be blocked. When
        /// silent is false, a warning is also shown.
        /// </summary>
        private bool CheckStartdayEdit(DateTime d , bool silent = true)
        {
            if (d < m10d.Startdate)
            {
                if (!silent)
                {
                    m10d.MsgBoard("開始日以前には入力できません", MessageBoxIcon.Warning, SoundItem.Talk_それはできないよ);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Budget copy is not offered for column 0 or the last column. The dialog is given the
        /// month before the column's month and the column's month itself, and the budget view is
        /// redrawn after a copy.
        /// </summary>
        private void openBudgetsCopy()
        {
            int col = fgMain.Col;
            if (col < 1 || col == fgMain.Cols.Count - 1) return;
            frmBudgetsCopy frmB = new frmBudgetsCopy();
            DateTime edit = (DateTime)fgMain.Cols[fgMain.Col].UserData;
            frmB.setupstat(edit.AddMonths(-1), edit);
            DialogResult ret = frmB.ShowDialog(this);
            if (ret == DialogResult.OK)
            {
                BudgetsCopy(frmB.mode, frmB.eday);
                set_budgetsmode();
            }
        }

        /// <summary>
        /// Redraws the main view after a dialog only when one of the mask-9 bits of EditChange is
        /// set. It clears fEditDateZanh and fEdit first, so a later check won't redraw again for
        /// the same edit.
        /// </summary>
        private void checkEditChange()
        {
            if ((((int)m10d.EditChange) & 9) > 0)
            {
                m10d.EditChange &= ~(M10data.EditChangeFlag.fEditDateZanh | M10data.EditChangeFlag.fEdit);
                set_main();
            }
        }

        #endregion

        #region openAccBook
        /// <summary>
        /// Opens the account book with a row filter, a caption and a date range, as built by the
        /// sub-item branch of openAccBook().
        /// </summary>
        private void openAccBook(string find , string findMsg , DateTime sd , DateTime ed)
        {
            Application.UseWaitCursor = true;

            frmAccBook frm = new frmAccBook();
            frm.setupstat(find, findMsg, sd, ed);
            frm.ShowDialog(this);
            frm.Dispose();

            Application.UseWaitCursor = false;
            fgMain.UseWaitCursor = false;
            checkEditChange();

        }
        /// <summary>
        /// Opens the account book by item and account number for the current cell's date. A
        /// year-total column in 月計 mode is passed on as 年計.
        /// </summary>
        private void openAccBook(int komoku, int bank)
        {
            Application.UseWaitCursor = true;
            DateTime edit = makeEditday();
            frmAccBook frm = new frmAccBook();
            M10data.MainModeNum mode = mainmode;
            if (mainmode == M10data.MainModeNum.月計)
                if (fgMain.Cols[fgMain.Col].Caption.IndexOf("年") > 0)
                    mode = M10data.MainModeNum.年計;

            frm.setupstat(komoku, bank, mode, edit);
            frm.ShowDialog(this);
            frm.Dispose();

            Application.UseWaitCursor = false;
            fgMain.UseWaitCursor = false;
            checkEditChange();
        }
        #endregion

        #region Adialog


        /// <summary>
        /// Opens the income dialog for the current row's item and date; like the other modal
        /// dialogs here, it is disposed after closing and then the edit flags are checked.
        /// </summary>
        private void openIncome()
        {
            int komoku = (int)fgMain.Rows[fgMain.Row].UserData;
            DateTime edit = makeEditday();
            frmIncome frm = new frmIncome();
            frm.setupstat(komoku, mainmode, edit);
            frm.ShowDialog(this);
            frm.Dispose();
            checkEditChange();
        }

        

        /// <summary>
        /// Opens the receipt dialog the same way, and then returns focus to the main window before
        /// checking for edits.
        /// </summary>
        private void openReceipt()
        {
            DateTime edit = makeEditday();
            int komoku = (int)fgMain.Rows[fgMain.Row].UserData;
            frmReceipt frm = new frmReceipt();
            frm.setupstat(komoku, mainmode, edit);
            frm.ShowDialog(this);
            frm.Dispose();
            this.Focus();
            checkEditChange();
        }

        //frmMove
        private void openMove()
        {
            // A transfer needs at least two enabled accounts of any type; with fewer, only a
            // warning is shown.
            DateTime edit = makeEditday();
            itemBank[] b = m10d.getBankList(itemBank.SelectBtype.ALL);
            int n = 0;
            foreach (itemBank bk in b)
            {
                if (bk.enable) n++;
            }
            if (n < 2)
            {
                m10d.MsgBox("利用可能な口座が設定されていません。", MessageBoxButtons.OK, MessageBoxIcon.Warning, SoundItem.Talk_おかしいな);
            }
            else
            {
                int komoku = (int)fgMain.Rows[fgMain.Row].UserData;
                frmMove frm = new frmMove();
                frm.setupstat(komoku, mainmode, edit);
                frm.ShowDialog(this);
                frm.Dispose();
                checkEditChange();
            }
        }

        //frmZanset

        private void openZanset(int bank)
        {
            // In 月計, 年計 and 予算 modes, the balance date moves to the last day of the column's
            // period: the day before the cut day one month later, or twelve months later for a
            // year column. For example, a month starting 04/25 ends at 05/24 if cut days are the
            // 25th.
            DateTime edit = makeEditday();
            if (mainmode == M10data.MainModeNum.月計 || mainmode == M10data.MainModeNum.年計 || mainmode == M10data.MainModeNum.予算)
            {
                // The year test reads the header cell text of row 0 rather than the column
                // caption.
                string target = fgMain[0, fgMain.Col].ToString();

                if (target.IndexOf("年") > 0) 
                    edit = m10d.getCutday4mon(edit.AddMonths(12), false).AddDays(-1);
                else
                    edit = m10d.getCutday4mon(edit.AddMonths(1), false).AddDays(-1);
            }
            frmZanset frm = new frmZanset();
            frm.setupstat(bank, edit, -9999999999L);
            frm.ShowDialog(this);
            frm.Dispose();
            checkEditChange();
        }

        /// <summary>
        /// The card check opens only when at least one card account exists.
        /// </summary>
        private void openCardcheck()
        {
            DateTime edit = makeEditday();
            itemBank[] bAn = m10d.getBankList(itemBank.SelectBtype.CARD);
            if (bAn.Length == 0)
            {
                m10d.MsgBox("カードが設定されていません。", MessageBoxButtons.OK, MessageBoxIcon.Warning, SoundItem.Talk_おかしいな);
            }
            else
            {
                frmCardcheck frm = new frmCardcheck();
                frm.ShowDialog(this);
                frm.Dispose();
                checkEditChange();
            }
        }

        /// <summary>
        /// The account window needs at least one account, savings-type or cash entry. It is
        /// modeless and kept to a single instance: if it is already open, nothing new is created.
        /// </summary>
        private void openBank()
        {
            DateTime edit = makeEditday();
            itemBank[] bAn = m10d.getBankList(itemBank.SelectBtype.KOZA | itemBank.SelectBtype.KOZANAMI | itemBank.SelectBtype.CASH);
            if (bAn.Length == 0)
            {
                m10d.MsgBox("口座、電子マネーの設定がされていません。", MessageBoxButtons.OK, MessageBoxIcon.Warning, SoundItem.Talk_おかしいな);
            }
            else
            {
                if (CheckFormExist(typeof(frmBank).Name)) return;
                frmBank frm = new frmBank();
                frm.Show();
                frm.Activate();
            }
        }

        /// <summary>
        /// Opens the salary dialog for the current cell's date, then checks for edits.
        /// </summary>
        private void openSalary()
        {
            DateTime edit = makeEditday();
            frmSalary frm = new frmSalary();
            frm.setupstat(edit);
            frm.ShowDialog(this);
            frm.Dispose();
            checkEditChange();
        }

#endregion
    }
}
