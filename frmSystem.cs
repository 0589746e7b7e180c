/*
 * Backs a settings dialog whose tab pages hold grids for cutday, komoku with its utiwake and memo
 * entries, bank, emoney, card with its settlement accounts, hinmei and shop entries. SetTabPage
 * selects a tab, points ssAct at that tab's grid, and shows or hides the shared toolbar buttons;
 * setButtonDisp then refines Up/Down for the active row. The disp_ methods reload each grid from
 * M10.m10d. For bank, emoney, card and utiwake rows they also write back a display-row number
 * whenever the stored one differs from the grid position. Card edits go from the detail controls
 * through CardDetailChange, which saves the card and refreshes the initial-account combo; the
 * injob flag makes that path return early while code is filling controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread;

namespace mom10
{
    public partial class frmSystem : Form
    {

        /// <summary>
        /// Grid of the currently selected tab, or null on tabs without one; SetTabPage sets it and
        /// setButtonDisp reads it to decide which buttons apply.
        /// </summary>
        FpSpread ssAct = null;

        int _colorH;
        int _colorS;
        int beforetab;
        /// <summary>
        /// Raised while code fills controls (the sort combo, the card detail fields) so that
        /// CardDetailChange returns at once instead of treating those programmatic changes as user
        /// edits.
        /// </summary>
        bool injob;
        /// <summary>
        /// Last mode passed to SetTabPage.
        /// </summary>
        int sysmode;
        int errtab = -1;
        private int komokuDrag = -1, utiwakeDrag = -1, memoDrag = -1, bankDrag = -1, emoneyDrag = -1;
        bool editcancel;

        /// <summary>
        /// Both drag cursors are loaded once in the constructor from resources named "drag" and
        /// "dragdis".
        /// </summary>
        System.Windows.Forms.Cursor dragCursor;
        System.Windows.Forms.Cursor dragdisCursor;
        System.Windows.Forms.Cursor ssNormalCursor;

        int cardDrag = -1;
        private bool DiaryPassLock;
        private System.Threading.CancellationTokenSource ctsHinmei;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl tabSystem;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.TabPage tabPage6;
        private System.Windows.Forms.TabPage tabPage7;
        private System.Windows.Forms.TabPage tabPage8;
        private System.Windows.Forms.Panel pnlToolbar;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.CheckBox chkBootData;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtData;
        private System.Windows.Forms.Label label2;
        private C1.Win.C1Input.C1DateEdit dteStartday;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox chkAutoBackup;
        private FarPoint.Win.Spread.FpSpread ssCutday;
        private FarPoint.Win.Spread.SheetView sssCutday;
        private FarPoint.Win.Spread.FpSpread ssMemo;
        private FarPoint.Win.Spread.SheetView sssMemo;
        private FarPoint.Win.Spread.FpSpread ssUtiwake;
        private FarPoint.Win.Spread.SheetView sssUtiwake;
        private FarPoint.Win.Spread.FpSpread ssKomoku;
        private FarPoint.Win.Spread.SheetView sssKomoku;
        private System.Windows.Forms.TextBox txtKomokuLabel;
        private FarPoint.Win.Spread.FpSpread ssBank;
        private FarPoint.Win.Spread.SheetView sssBank;
        private FarPoint.Win.Spread.FpSpread ssEmoney;
        private FarPoint.Win.Spread.SheetView sssEmoney;
        private System.Windows.Forms.Panel pnlCardDetail;
        private System.Windows.Forms.TextBox txtCardMemo;
        private System.Windows.Forms.TextBox txtCardName2;
        private System.Windows.Forms.TextBox txtCardName;
        private FarPoint.Win.Spread.FpSpread ssCard;
        private FarPoint.Win.Spread.SheetView sssCard;
        private FarPoint.Win.Spread.FpSpread ssCardBank;
        private FarPoint.Win.Spread.SheetView sssCardBank;
        private FarPoint.Win.Spread.FpSpread ssHinmei;
        private FarPoint.Win.Spread.SheetView sssHinmei;
        private FarPoint.Win.Spread.FpSpread ssShop;
        private FarPoint.Win.Spread.SheetView sssShop;
        private System.Windows.Forms.CheckBox chkBankIn;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtPass;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label lblSort;
        private System.Windows.Forms.ComboBox cmbSort;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnDel;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.Button btnLabelEdit;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.CheckBox chkShopListSilent;
        private System.Windows.Forms.CheckBox chkShopList;
        private System.Windows.Forms.CheckBox chkHinmeiListSilent;
        private System.Windows.Forms.CheckBox chkHinmeiList;
        private System.Windows.Forms.CheckBox chkBankOut;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Button btnPrintFont;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Button btnScreenFont;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox cmbYearTop;
        private System.Windows.Forms.ComboBox cmbBonus1;
        private System.Windows.Forms.ComboBox cmbBonus2;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.ComboBox cmbBootMode;
        private System.Windows.Forms.ComboBox cmbWeekTop;
        private System.Windows.Forms.ComboBox cmbTaxMode;
        private System.Windows.Forms.ComboBox cmbCut;
        private System.Windows.Forms.ComboBox cmbCalc;
        private System.Windows.Forms.ComboBox cmbMon;
        private System.Windows.Forms.ComboBox cmbCalendarYear;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.TextBox txtDiaryPass;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.CheckBox chkMomVoice;
        private System.Windows.Forms.CheckBox chkOpenBGM;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cmbColor;
        private System.Windows.Forms.Button btnColorIni;
        private C1.Win.C1FlexGrid.C1FlexGrid fgColor;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.PictureBox picColorS;
        private System.Windows.Forms.PictureBox picColorH;
        private System.Windows.Forms.PictureBox picColorHv;
        private System.Windows.Forms.PictureBox picColorSv;
        private System.Windows.Forms.PictureBox picArrow;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox chkNewDataHelp;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Panel pnlEmoney;
        private System.Windows.Forms.CheckBox chkEmoney;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Button btnEmoney;
        private System.Windows.Forms.Button btnHoliday;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.ContextMenuStrip mnuPopup;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupAdd;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupEdit;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupDel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupUp;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupDown;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupColWInit;
        private System.Windows.Forms.ToolStripMenuItem mnuEmoneyNoDel;
        private System.Windows.Forms.ToolStripSeparator mnuEmoneyNoDelSep;
        private System.Windows.Forms.Label lblDataFolder;
        private System.Windows.Forms.Label lblInitBank;
        private System.Windows.Forms.ComboBox cmbInitBank;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label lblNoRPoint;
        private System.Windows.Forms.ProgressBar progressBar6;
        private zNumeric nmeStartMoney;
        private zNumeric nmeTax2;
        private zNumeric nmeTax1;

        /// <summary>
        /// InitializeComponent must run first so that setupFormReform receives a fully built form;
        /// the drag cursors are loaded afterwards.
        /// </summary>
        public frmSystem()
        {
            InitializeComponent();
            M10.setupFormReform(this);
            dragCursor = GetCursor("drag");
            dragdisCursor = GetCursor("dragdis");
        }

        /// <summary>
        /// Builds a cursor from a byte array stored in the resources under cursorName, disposing
        /// the stream once the Cursor constructor has read it. If the resource is missing or is not
        /// a byte array, the as-cast yields null and the MemoryStream constructor throws
        /// ArgumentNullException.
        /// </summary>
        private System.Windows.Forms.Cursor GetCursor(string cursorName)
        {
            using (var stream = new System.IO.MemoryStream(mom10.Properties.Resources.ResourceManager.GetObject(cursorName) as byte[]))
            {
                return new System.Windows.Forms.Cursor(stream);
            }
        }

        /// <summary>
        /// NewDataMode is not read; the call only makes the Cancel button visible.
        /// </summary>
        public void SetupStat(bool NewDataMode)
        {
            btnCancel.Visible = true;
        }
        /// <summary>
        /// Returns the caption of the selected page; SelectedTab is null when the control has no
        /// pages.
        /// </summary>
        public string GetTabName()
        {
            return tabSystem.SelectedTab.Text;
        }
        /// <summary>
        /// Tab enum values are used directly as page indexes, so their order must match the
        /// TabPages order. Tab.None keeps the current page and only refreshes button visibility and
        /// ssAct. Most of the work below depends only on the resulting SelectedIndex, so it also
        /// runs after the fallback to index 2.
        /// </summary>
        public void SetTabPage(Tab tabno, int mode)
        {
            sysmode = mode;
            if (tabno != Tab.None)
            {
                tabSystem.SelectedIndex = (int)tabno;
                // Cards need an account to settle to. If the bank table has no rows, the user is
                // told so and the dialog switches to page index 2 instead of the card page.
                if (tabno == Tab.Card)
                {
                    var table = M10.m10d.getBankTable(itemBank.SelectBtype.BANK, 0, false);
                    if (table.Rows.Count == 0)
                    {
                        M10.m10d.MsgBox("カードを設定する前に、口座を設定してください。", MessageBoxButtons.OK, MessageBoxIcon.Information, M10data.SoundItem.Talk_あれ, MessageBoxDefaultButton.Button1);
                        tabSystem.SelectedIndex = 2;
                    }
                    table.Dispose();
                }
            }
            // Sort controls and the label-edit button show only on pages 5 and 6.
            bool disp = false;
            if (tabSystem.SelectedIndex == 5 || tabSystem.SelectedIndex == 6)
            {
                disp = true;
            }
            lblSort.Visible = disp;
            cmbSort.Visible = disp;
            btnLabelEdit.Visible = disp;
            disp = false;
            // The initial-account picker shows on pages 2 to 4 and is refilled each time one of
            // those pages is shown.
            if (tabSystem.SelectedIndex == 2 || tabSystem.SelectedIndex == 3 || tabSystem.SelectedIndex == 4)
            {
                disp = true;
            }
            lblInitBank.Visible = disp;
            cmbInitBank.Visible = disp;
            if (disp)
            {
                SetInitBankDisp();
            }
            // Up and Down are hidden on pages 0, 5, 6 and 7; setButtonDisp at the end may hide
            // them further for the active row.
            disp = true;
            if (tabSystem.SelectedIndex == 0 || tabSystem.SelectedIndex == 5 || tabSystem.SelectedIndex == 6 || tabSystem.SelectedIndex == 7)
            {
                disp = false;
            }
            btnUp.Visible = disp;
            btnDown.Visible = disp;
            // Add, Delete and Edit are hidden on pages 0 and 7.
            disp = true;
            if (tabSystem.SelectedIndex == 0 || tabSystem.SelectedIndex == 7)
            {
                disp = false;
            }
            btnAdd.Visible = disp;
            btnDel.Visible = disp;
            btnEdit.Visible = disp;
            // Any page not listed leaves ssAct null, so no grid gets focus and setButtonDisp hides
            // Up and Down.
            switch (tabSystem.SelectedIndex)
            {
                case (int)Tab.Komoku:
                    ssAct = ssKomoku;
                    break;
                case (int)Tab.Bank:
                    ssAct = ssBank;
                    break;
                case (int)Tab.Emoney:
                    ssAct = ssEmoney;
                    break;
                case (int)Tab.Card:
                    ssAct = ssCard;
                    break;
                case (int)Tab.Hinmei:
                    ssAct = ssHinmei;
                    // injob is held while the sort combo is refilled. The stored sort value
                    // becomes the item index, so it must lie within the six entries added here.
                    injob = true;
                    cmbSort.Items.Clear();
                    this.cmbSort.Items.AddRange(new object[] { "分類順", "品名順", "登録順", "頻度順", "日付順", "費目順" });
                    cmbSort.SelectedIndex = Convert.ToInt32(M10.m10d.getHinmeiSort(""));
                    injob = false;
                    break;
                case (int)Tab.Shop:
                    ssAct = ssShop;
                    // Same pattern as the hinmei case, with five sort entries, so the stored shop
                    // sort index must be 0 to 4.
                    injob = true;
                    cmbSort.Items.Clear();
                    this.cmbSort.Items.AddRange(new object[] { "分類順", "店名順", "登録順", "頻度順", "日付順" });
                    cmbSort.SelectedIndex = Convert.ToInt32(M10.m10d.getShopSort(""));
                    injob = false;
                    break;
                default:
                    ssAct = null;
                    break;
            }
            if (ssAct != null)
            {
                ssAct.Focus();
                SetSelectColor(ssAct.ActiveSheet, true, -1);
                // A synthetic EnterCell event for the sheet's active row and column, with a null
                // SpreadView, lets M10.ss_EnterCell react as if the user had just entered that
                // cell.
                var a = new EnterCellEventArgs((SpreadView)null, ssAct.ActiveSheet.ActiveRowIndex, ssAct.ActiveSheet.ActiveColumnIndex);
                M10.ss_EnterCell(ssAct, a);
            }
            setButtonDisp();
        }
        /// <summary>
        /// Rebuilds the initial-account combo from the full bank list while keeping the choice. The
        /// current item is remembered before Clear; when nothing is selected yet, the stored
        /// initial bank is looked up instead. Reselection works by assigning bankname2 as Text, and
        /// if that matches no entry, index 0 is chosen. Example: on the first call, GetInitBank
        /// returns a bank whose bankname2 is absent from the list, so SelectedIndex stays -1 and
        /// the first entry is selected.
        /// </summary>
        private void SetInitBankDisp()
        {
            var list = M10.m10d.getBankList(itemBank.SelectBtype.ALL, true);
            itemBank wItem = null;
            if (cmbInitBank.SelectedIndex >= 0)
            {
                wItem = (itemBank)cmbInitBank.SelectedItem;
            }
            else
            {
                int bank = M10.m10d.GetInitBank();
                wItem = M10.m10d.getBank(bank);
            }
            cmbInitBank.Items.Clear();
            cmbInitBank.Items.AddRange(list);
            if (wItem != null)
            {
                cmbInitBank.Text = wItem.bankname2;
            }
            if (cmbInitBank.SelectedIndex == -1)
            {
                cmbInitBank.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Decides Up/Down visibility for the active row of ssAct. For the other grids, Up is
        /// hidden on row 0 and on rows at or past NonEmptyRowCount, and Down from the last
        /// non-empty row on. For ssKomoku, isUp or isDown set to true also hides that button.
        /// Example: with NonEmptyRowCount 5 and row 4, Up shows and Down is hidden because 4 &gt;=
        /// 4.
        /// </summary>
        private void setButtonDisp()
        {
            if (ssAct == null)
            {
                btnUp.Visible = false;
                btnDown.Visible = false;
                return;
            }
            if (ssAct.Name == "ssHinmei" || ssAct.Name == "ssShop")
            {
                btnUp.Visible = false;
                btnDown.Visible = false;
                return;
            }
            var row = ssAct.ActiveSheet.ActiveRowIndex;
            bool isUp = false;
            bool isDown = false;
            if (ssAct.Name == "ssKomoku")
            {
                // A row with no itemKomoku tag applies no ctype rules, leaving only the position
                // checks.
                var row1 = (itemKomoku)sssKomoku.ActiveRow.Tag;
                if (row1 != null)
                {
                    // Rows above EXPENSE cannot be moved. An item cannot move down into
                    // the sub-items that follow it. It also cannot move up into the sub-items of
                    // the item above.
                    if (row1.ctype > itemKomoku.Ctype.EXPENSE)
                    {
                        // ctype above EXPENSE hides both buttons.
                        isUp = true;
                        isDown = true;
                    }
                    else
                    {
                        // For EXPENSE and lower, Down is hidden when the next row is SUBOUT or
                        // SUBMOVE, and Up is hidden when the previous row is SUBIN or SUBOUT.
                        var row2 = (itemKomoku)sssKomoku.Rows[sssKomoku.ActiveRowIndex + 1].Tag;
                        if (row2.ctype == itemKomoku.Ctype.SUBOUT ||
                            row2.ctype == itemKomoku.Ctype.SUBMOVE)
                        {
                            isDown = true;
                        }
                        if (row > 0)
                        {
                            row2 = (itemKomoku)sssKomoku.Rows[sssKomoku.ActiveRowIndex - 1].Tag;
                            if (row2.ctype == itemKomoku.Ctype.SUBIN ||
                                row2.ctype == itemKomoku.Ctype.SUBOUT)
                            {
                                isUp = true;
                            }
                        }
                    }
                }
            }
            if (isUp || row == 0 || row >= ssAct.ActiveSheet.NonEmptyRowCount)
            {
                btnUp.Visible = false;
            }
            else
            {
                btnUp.Visible = true;
            }
            if (isDown || row >= ssAct.ActiveSheet.NonEmptyRowCount - 1)
            {
                btnDown.Visible = false;
            }
            else
            {
                btnDown.Visible = true;
            }
        }

        /// <summary>
        /// Adds colorsettext in array order, so a cmbColor index equals an index into that array.
        /// </summary>
        void setColorList()
        {
            cmbColor.Items.Clear();
            for (int i = 0; i < M10.m10d.colorsettext.Length; i++)
            {
                cmbColor.Items.Add(M10.m10d.colorsettext[i]);
            }
        }

        /// <summary>
        /// Order matters. The date range and card combos are set up first, then spread setup,
        /// colours and saved column widths are applied. get_para runs only after every grid and
        /// combo is configured, and the form is centred last.
        /// </summary>
        private void frmSystem_Load(object sender, System.EventArgs e)
        {
            // The start-day picker accepts dates from 100 years before today up to today; a later
            // date is refused with the given message.
            M10.SetupDateEditRange(dteStartday, DateTime.Today.AddYears(-100), DateTime.Today, "現在より未来の指定はできません");
            cmbCut.DataSource = new mom10.CardComboList().cuts();
            cmbCut.DisplayMember = "Text";
            cmbCut.ValueMember = "Value";
            cmbCalc.DataSource = new mom10.CardComboList().calcs();
            cmbCalc.DisplayMember = "Text";
            cmbCalc.ValueMember = "Value";
            // The sort and initial-account controls share one left edge, two Up/Down spacings
            // right of btnDown. Example: btnUp.Left 100 and btnDown.Left 140 give 140 + 40 * 2 =
            // 220.
            lblSort.Left = btnDown.Left + (btnDown.Left - btnUp.Left) * 2;
            cmbSort.Left = lblSort.Left;
            lblInitBank.Left = lblSort.Left;
            cmbInitBank.Left = lblSort.Left;

            M10.setupFPspread(this);
            txtKomokuLabel.BackColor = System.Drawing.Color.Cyan;
            foreach (TabPage page in tabSystem.TabPages)
            {
                page.BackColor = M10.m10d.FormbgColor;
            }
            M10.SetRoundRect(pnlCardDetail, 10);
            disp_cardarrow();
            // Column widths are applied to a grid only when getColW returns true for it.
            if (M10.getColW(ssCutday, -1, ""))
            {
                SetupColW(ssCutday);
            }
            if (M10.getColW(ssBank, -1, ""))
            {
                SetupColW(ssBank);
            }
            if (M10.getColW(ssEmoney, -1, ""))
            {
                SetupColW(ssEmoney);
            }
            if (M10.getColW(ssCard, -1, ""))
            {
                SetupColW(ssCard);
            }
            if (M10.getColW(ssHinmei, -1, ""))
            {
                SetupColW(ssHinmei);
            }
            if (M10.getColW(ssShop, -1, ""))
            {
                SetupColW(ssShop);
            }
            get_para();

            M10.SetWinPosParentCenter(this);
        }

        /// <summary>
        /// The dialog closes with OK only when set_para returns true; otherwise it stays open.
        /// </summary>
        private void btnExit_Click(object sender, System.EventArgs e)
        {
            if (set_para())
            {
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Returns a new DateTimeCellType copying eight editor, calendar, format and range
        /// properties from s; every other property keeps the new instance's default.
        /// </summary>
        FarPoint.Win.Spread.CellType.DateTimeCellType DateCellTypeClone(FarPoint.Win.Spread.CellType.DateTimeCellType s)
        {
            return new FarPoint.Win.Spread.CellType.DateTimeCellType()
            {
                AllowEditorVerticalAlign = s.AllowEditorVerticalAlign,
                Calendar = s.Calendar,
                CalendarSurroundingDaysColor = s.CalendarSurroundingDaysColor,
                DateTimeFormat = s.DateTimeFormat,
                MaximumDate = s.MaximumDate,
                MinimumDate = s.MinimumDate,
                TimeDefault = s.TimeDefault,
                UserDefinedFormat = s.UserDefinedFormat
            };
        }

        /// <summary>
        /// Calls checkCutday for today before reading the table. Each row shows cutmon and cutday,
        /// stored as integer OLE Automation day numbers, plus an end date equal to the next row's
        /// cutday minus one day; the last row gets no end date. Example: cutday values 45000 and
        /// 45031 give the first row an end of day 45030.
        /// </summary>
        private void disp_cutday()
        {
            M10.m10d.checkCutday(DateTime.Today, false);
            sssCutday.Rows.Count = 1;
            var dbdata = M10.m10d.getCutdayTable2();
            sssCutday.Rows.Count = dbdata.Rows.Count;
            for (int i = 0; i < dbdata.Rows.Count; i++)
            {
                var row = dbdata.Rows[i];
                sssCutday.Cells[i, 0].Value = DateTime.FromOADate((int)row["cutmon"]);
                sssCutday.Cells[i, 1].Value = DateTime.FromOADate((int)row["cutday"]);
                if (i < dbdata.Rows.Count - 1)
                {
                    sssCutday.Cells[i, 2].Value = DateTime.FromOADate((int)dbdata.Rows[i + 1]["cutday"]).AddDays(-1);
                }
            }
            // The first row's cutday cell is locked against editing.
            sssCutday.Cells[0, 1].Locked = true;
        }

        /// <summary>
        /// Reloads the komoku sheet from getKomokuList(0), keeping the active row index across the
        /// reload. komoku_detail runs only when utiwkeReload is true. Column 0 is locked as a
        /// whole.
        /// </summary>
        private void disp_komoku(bool utiwkeReload = true)
        {
            var dbdata = M10.m10d.getKomokuList(0);
            int row = sssKomoku.ActiveRowIndex;
            sssKomoku.Rows.Clear();
            sssKomoku.Rows.Count = dbdata.Length;
            for (int i = 0; i < dbdata.Length; i++)
            {
                // Rows of ctype SUBIN and above span both columns. Only top-level items (komoku2 == 0)
                // get a name in column 1. Rows above EXPENSE are locked from renaming.
                if (dbdata[i].ctype >= itemKomoku.Ctype.SUBIN)
                {
                    sssKomoku.Cells[i, 0].Value = dbdata[i].komokuname;
                    sssKomoku.AddSpanCell(i, 0, 1, 2);
                }
                else
                {
                    if (dbdata[i].komoku2 == 0)
                    {
                        sssKomoku.Cells[i, 1].Value = dbdata[i].komokuname;
                        if (dbdata[i].ctype > itemKomoku.Ctype.EXPENSE)
                        {
                            sssKomoku.Cells[i, 1].Locked = true;
                        }
                    }
                }
                // The Tag carries the itemKomoku whose ctype setButtonDisp reads.
                sssKomoku.Rows[i].Tag = dbdata[i];
            }
            sssKomoku.Columns[0].Locked = true;
            sssKomoku.SetActiveCell(row, 1);
            if (utiwkeReload)
            {
                komoku_detail();
            }
            // The selection colour is shown as active only when this grid is ssAct.
            SetSelectColor(sssKomoku, ssAct == ssKomoku, -1);
            setButtonDisp();
        }

        /// <summary>
        /// Shows at least 30 rows, or more if the data has more. Each entry's dsprow is renumbered
        /// to its 1-based position and saved through UpdateUtiwake when it differs, so the stored
        /// order follows the grid. Example: stored dsprow 1, 3, 4 become 1, 2, 3, with two updates.
        /// Rows past the data get a null Tag, which marks them as empty.
        /// </summary>
        private void disp_utiwake(int komoku)
        {
            var dbdata = M10.m10d.GetUtiwake(komoku);
            sssUtiwake.Rows.Clear();
            sssUtiwake.Rows.Count = 30;
            if (dbdata.Rows.Count > sssUtiwake.Rows.Count)
            {
                sssUtiwake.Rows.Count = dbdata.Rows.Count;
            }
            for (int i = 0; i < dbdata.Rows.Count; i++)
            {
                var row = new itemUtiwake();
                row.FromRowData(dbdata.Rows[i]);
                if (i + 1 != row.dsprow)
                {
                    row.dsprow = i + 1;
                    M10.m10d.UpdateUtiwake(row);
                }
                sssUtiwake.Cells[i, 0].Value = row.calc;
                sssUtiwake.Cells[i, 1].Value = row.utiwakename;
                sssUtiwake.Rows[i].Tag = row;
            }
            for (int i = dbdata.Rows.Count; i < sssUtiwake.Rows.Count; i++)
            {
                sssUtiwake.Rows[i].Tag = null;
            }
        }

        /// <summary>
        /// Uses the same 30-row minimum as disp_utiwake, but memo entries keep their stored order
        /// and are not renumbered.
        /// </summary>
        private void disp_memo(int komoku)
        {
            var dbdata = M10.m10d.getMemoList(komoku);
            sssMemo.Rows.Clear();
            sssMemo.Rows.Count = 30;
            if (dbdata.Length > sssMemo.Rows.Count)
            {
                sssMemo.Rows.Count = dbdata.Length;
            }
            for (int i = 0; i < dbdata.Length; i++)
            {
                sssMemo.Cells[i, 0].Value = dbdata[i].memoname;
                sssMemo.Rows[i].Tag = dbdata[i];
            }
        }

        /// <summary>
        /// Setting Count to 0 and then to 100 drops old contents and leaves exactly 100 blank rows.
        /// Each bank's dsprow is set to its 1-based position and written through WriteBank when it
        /// differs.
        /// </summary>
        private void disp_bank()
        {
            var dbdata = M10.m10d.getBankList(itemBank.SelectBtype.BANK, false);
            sssBank.Rows.Count = 0;
            sssBank.Rows.Count = 100;
            for (int i = 0; i < dbdata.Length; i++)
            {
                sssBank.Cells[i, 0].Value = dbdata[i].enable;
                sssBank.Cells[i, 1].Value = dbdata[i].bankname;
                sssBank.Cells[i, 2].Value = dbdata[i].bankname2;
                sssBank.Cells[i, 3].Value = dbdata[i].startday;
                sssBank.Cells[i, 4].Value = dbdata[i].startmoney;
                sssBank.Cells[i, 5].Value = dbdata[i].memo;
                if (dbdata[i].dsprow != i + 1)
                {
                    dbdata[i].dsprow = i + 1;
                    M10.m10d.WriteBank(dbdata[i]);
                }
                sssBank.Rows[i].Tag = dbdata[i];
            }
        }

        /// <summary>
        /// Works like disp_bank, but dsprow is numbered from 1001, so row i is stored as i + 1001;
        /// for example, the third entry (i = 2) gets 1003. Columns 6 and 7 come from GetFelica for
        /// that bank number.
        /// </summary>
        private void disp_emoney()
        {
            var dbdata = M10.m10d.getBankList(itemBank.SelectBtype.EMONEY, false);
            sssEmoney.Rows.Count = 0;
            sssEmoney.Rows.Count = 100;
            for (int i = 0; i < dbdata.Length; i++)
            {
                var item = M10.m10d.GetFelica(dbdata[i].bank);
                sssEmoney.Cells[i, 0].Value = dbdata[i].enable;
                sssEmoney.Cells[i, 1].Value = dbdata[i].bankname;
                sssEmoney.Cells[i, 2].Value = dbdata[i].bankname2;
                sssEmoney.Cells[i, 3].Value = dbdata[i].startday;
                sssEmoney.Cells[i, 4].Value = dbdata[i].startmoney;
                sssEmoney.Cells[i, 5].Value = dbdata[i].memo;
                sssEmoney.Cells[i, 6].Value = item.acctype;
                sssEmoney.Cells[i, 7].Value = item.accid;

                if (dbdata[i].dsprow != i + 1 + 1000)
                {
                    dbdata[i].dsprow = i + 1 + 1000;
                    M10.m10d.WriteBank(dbdata[i]);
                }
                sssEmoney.Rows[i].Tag = dbdata[i];
            }
            // The explanation panel is hidden once the Setup/sytem4Msg ini value is non-zero; the
            // default of 0 keeps it visible.
            pnlEmoney.Visible = !Convert.ToBoolean(M10.m10d.getIniNum("Setup", "sytem4Msg", 0L));
        }

        /// <summary>
        /// Returns without touching the card grid when no bank-type account exists. Entries whose
        /// either name is NoName are skipped, and dsprow follows j, so only shown rows are counted.
        /// Example: entries A, NoName, B become rows 0 and 1 with dsprow 1 and 2.
        /// </summary>
        private void disp_card()
        {
            if (M10.m10d.getBankList(itemBank.SelectBtype.BANK, false).Length == 0)
                return;

            var dbdata = M10.m10d.getBankList(itemBank.SelectBtype.CARD, false);
            int row = sssCard.ActiveRowIndex;
            sssCard.Rows.Count = 0;
            sssCard.Rows.Count = 100;
            int j = 0;
            for (int i = 0; i < dbdata.Length; i++)
            {
                if (dbdata[i].bankname != "NoName" && dbdata[i].bankname2 != "NoName")
                {
                    if (dbdata[i].dsprow != j + 1)
                    {
                        dbdata[i].dsprow = j + 1;
                        M10.m10d.WriteBank(dbdata[i]);
                    }
                    sssCard.Cells[j, 0].Value = dbdata[i].enable;
                    sssCard.Cells[j, 1].Value = dbdata[i].bankname;
                    sssCard.Cells[j, 2].Value = dbdata[i].bankname2;
                    sssCard.Rows[j].Tag = dbdata[i];
                    j++;
                }
            }
            // The old active row is restored only when it is below the number of card entries
            // read; the detail panel is then refilled for the active row.
            if (row < dbdata.Length)
            {
                sssCard.ActiveRowIndex = row;
            }
            disp_carddetail();
        }

        /// <summary>
        /// Fills the detail controls and the settlement-account sheet for the active card row. An
        /// empty row gets a new CARD item with cut 15, mon 1 and calc 10. Column 1 of sssCardBank
        /// becomes a non-editable combo of bank-type accounts that shows bankname2 and stores the
        /// bank number as text through ItemData.
        /// </summary>
        private void disp_carddetail()
        {
            var dbdata = (itemBank)sssCard.ActiveRow.Tag;
            if (dbdata == null)
            {
                dbdata = new itemBank();
                dbdata.cut = 15;
                dbdata.mon = 1;
                dbdata.calc = 10;
                dbdata.btype = itemBank.Btype.CARD;
            }
            var combo = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
            combo.Editable = false;
            combo.MaxDrop = M10.MaxDropDownLine;

            var banks = M10.m10d.getBankList(itemBank.SelectBtype.BANK, false);

            string[] csource = new string[banks.Length];
            for (int i = 0; i < csource.Length; i++)
            {
                csource[i] = banks[i].bankname2;
            }

            var cvalue = new string[banks.Length];
            for (int i = 0; i < cvalue.Length; i++)
            {
                cvalue[i] = banks[i].bank.ToString();
            }

            combo.Items = csource;
            combo.ItemData = cvalue;
            combo.EditorValue = FarPoint.Win.Spread.CellType.EditorValue.ItemData;
            sssCardBank.Columns[1].CellType = combo;

            sssCardBank.Rows.Count = 0;
            var dbCardBank = M10.m10d.getCardBankTable(dbdata.bank);
            // Five spare rows follow the stored history.
            sssCardBank.Rows.Count = dbCardBank.Rows.Count + 5;
            // A new card, or one without history, gets a single row taken from the first bank's
            // start day and name, with row Tag 0.
            if (dbdata.bank == 0 || dbCardBank.Rows.Count == 0)
            {
                sssCardBank.Cells[0, 0].Value = banks[0].startday;
                sssCardBank.Cells[0, 0].Tag = banks[0].startday;
                sssCardBank.Cells[0, 1].Text = banks[0].bankname2;
                sssCardBank.Rows[0].Tag = 0;
                if (dbdata.bank != 0) //カードの場合
                {
                    setCardBank(0);
                }
            }
            else
            {
                // Each stored row shows xdate and bank; xdate is also kept in the cell Tag, and
                // the row Tag holds the record id.
                for (int i = 0; i < dbCardBank.Rows.Count; i++)
                {
                    sssCardBank.Cells[i, 0].Value = dbCardBank.Rows[i]["xdate"];
                    sssCardBank.Cells[i, 0].Tag = dbCardBank.Rows[i]["xdate"];
                    sssCardBank.Cells[i, 1].Value = dbCardBank.Rows[i]["bank"];
                    sssCardBank.Rows[i].Tag = dbCardBank.Rows[i]["id"];
                }
            }
            dbCardBank.Dispose();

            // injob is held while the detail controls are filled, so CardDetailChange returns at
            // once if these assignments trigger it.
            injob = true;
            txtCardName.Text = dbdata.bankname;
            txtCardName2.Text = dbdata.bankname2;
            cmbCut.SelectedValue = dbdata.cut;
            cmbMon.SelectedIndex = dbdata.mon;
            cmbCalc.SelectedValue = dbdata.calc;
            txtCardMemo.Text = dbdata.memo;
            injob = false;
        }
        /// <summary>
        /// Saves the active card from the detail controls. It returns false without saving while
        /// injob is set or when either name is empty. It returns true only when the short name is
        /// already used by another account, emoney or card, after showing a warning and saving
        /// nothing. Otherwise it saves and returns false. Missing combo selections become cut 15,
        /// mon index 1 and calc 27 before saving.
        /// </summary>
        bool CardDetailChange()
        {
            if (injob) return false;
            if (txtCardName.Text == "") return false;
            if (txtCardName2.Text == "") return false;
            if (cmbCut.SelectedIndex < 0)
                cmbCut.SelectedValue = 15;
            if (cmbMon.SelectedIndex < 0)
                cmbMon.SelectedIndex = 1;
            if (cmbCalc.SelectedIndex < 0)
                cmbCalc.SelectedValue = 27;
            // For a blank row, a leftover NoName entry is reused when it is a CARD; otherwise a
            // new enabled item with bank2 1 is built.
            var item = (itemBank)sssCard.ActiveRow.Tag;
            if (item == null)
            {
                item = M10.m10d.getBank("NoName");
                if (item.btype != itemBank.Btype.CARD)
                {
                    item = new itemBank();
                    item.bank2 = 1;
                    item.enable = true;
                }
            }
            var itemAll = M10.m10d.getBankList(itemBank.SelectBtype.ALL, false);
            bool exist = false;
            // The card's own bank number is excluded from the comparison, so saving with an
            // unchanged short name is not a duplicate.
            foreach (var itemz in itemAll)
            {
                if (itemz.bankname2 == txtCardName2.Text && itemz.bank != item.bank)
                {
                    exist = true;
                }
            }
            if (exist)
            {
                M10.m10d.MsgBoard("同じ略称名が口座・電子マネー・カードの設定ですでに使われています。\n略称名を変更してください。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ, 2000, true);
                return true;
            }

            item.bankname = txtCardName.Text;
            item.bankname2 = txtCardName2.Text;
            item.cut = (int)cmbCut.SelectedValue;
            item.mon = cmbMon.SelectedIndex;
            item.calc = (int)cmbCalc.SelectedValue;
            item.memo = txtCardMemo.Text;
            // A newly created card is enabled by ticking column 0 before that value is read back
            // into item.enable.
            if (sssCard.ActiveRow.Tag == null)
            {
                sssCard.Cells[sssCard.ActiveRowIndex, 0].Value = true;
            }
            item.enable = Convert.ToBoolean(sssCard.Cells[sssCard.ActiveRowIndex, 0].Value);
            item.dsprow = sssCard.ActiveRowIndex + 1;
            // WriteBank's return value becomes item.bank, so a new card has its number before the
            // row Tag is set and setCardBank runs.
            item.bank = M10.m10d.WriteBank(item);
            SetInitBankDisp();

            sssCard.ActiveRow.Tag = item;
            sssCard.Cells[sssCard.ActiveRowIndex, 1].Value = item.bankname;
            sssCard.Cells[sssCard.ActiveRowIndex, 2].Value = item.bankname2;
            // A null or 0 Tag on the first settlement row means it has no stored record, so
            // setCardBank(0) writes it now that the card has a bank number.
            if (sssCardBank.Rows[0].Tag == null)
            {
                setCardBank(0);
            }
            else if ((int)sssCardBank.Rows[0].Tag == 0)
            {
                setCardBank(0);
            }
            return false;
        }
        /// <summary>
        /// Builds a non-editable combo for column col listing each top-level label of labeltype,
        /// each followed by its sub-labels prefixed with "… ". Items and ItemData stay parallel, so
        /// a cell's value is the LabelID text of the chosen entry. Example: label A (ID 3) with
        /// sub-label B (ID 7) gives items A and … B with data "3" and "7". One extra GetLabelTable
        /// query runs per top-level label.
        /// </summary>
        private void SetLabelCombobox(FarPoint.Win.Spread.SheetView ss, int col, int labeltype)
        {
            var labelTable = M10.m10d.GetLabelTable(labeltype, 0);
            List<string> labelList = new List<string>();
            List<string> labelIDList = new List<string>();
            foreach (System.Data.DataRow row in labelTable.Rows)
            {
                labelList.Add((string)row["LabelName"]);
                labelIDList.Add(row["LabelID"].ToString());
                var subLabelTable = M10.m10d.GetLabelTable(-1, (int)row["LabelID"]);
                foreach (System.Data.DataRow subRow in subLabelTable.Rows)
                {
                    labelList.Add("… " + (string)subRow["LabelName"]);
                    labelIDList.Add(subRow["LabelID"].ToString());
                }
            }
            var dic = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
            dic.Editable = false;
            dic.MaxDrop = M10.MaxDropDownLine;
            dic.Items = labelList.ToArray();
            dic.ItemData = labelIDList.ToArray();
            dic.EditorValue = FarPoint.Win.Spread.CellType.EditorValue.ItemData;
            ss.Columns[col].CellType = dic;
        }
    }
}
