/*
 * Builds the main window's calendar, total grids, menus and toolbars, and wires their events to
 * the form's handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using mom10.Properties;
using FarPoint.Win;
using FarPoint.Win.Spread;
using C1.Win.C1Input;
using C1.Win.C1FlexGrid;

namespace mom10
{
	public partial class frmMain : System.Windows.Forms.Form
	{
        /// <summary>
        /// Layout stays suspended until every control is configured, and the spread sheets load in
        /// R1C1 style before switching back to A1.
        /// </summary>
        private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
			FarPoint.Win.ComplexBorder formulaTextBoxBorder1 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.Solid, System.Drawing.Color.Silver), new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, System.Drawing.Color.Silver), new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.Solid, System.Drawing.Color.Silver), new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, System.Drawing.Color.Silver), new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None), false, false);
			FarPoint.Win.Spread.CellType.TextCellType textCellType1 = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.TextCellType textCellType2 = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.ComplexBorder formulaTextBoxBorder2 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.Solid, System.Drawing.Color.Silver), new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, System.Drawing.Color.Silver), new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, System.Drawing.Color.Silver), new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, System.Drawing.Color.Silver), new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None), false, false);
			FarPoint.Win.Spread.CellType.ButtonCellType buttonCellType1 = new FarPoint.Win.Spread.CellType.ButtonCellType();
			FarPoint.Win.Spread.CellType.TextCellType textCellType3 = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.TextCellType textCellType4 = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.ButtonCellType buttonCellType2 = new FarPoint.Win.Spread.CellType.ButtonCellType();
			FarPoint.Win.Spread.CellType.TextCellType textCellType5 = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.TextCellType textCellType6 = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.ComplexBorder formulaTextBoxBorder3 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.Solid, System.Drawing.Color.Silver), new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None), new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.Solid, System.Drawing.Color.Silver), new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None), new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None), false, false);
			FarPoint.Win.Spread.CellType.TextCellType textCellType7 = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.TextCellType textCellType8 = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.TextCellType textCellType9 = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.TextCellType textCellType10 = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.TextCellType textCellType11 = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.NumberCellType numberCellType1 = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.TextCellType textCellType12 = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.TextCellType textCellType13 = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.TextCellType textCellType14 = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.NumberCellType numberCellType2 = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.CheckBoxCellType checkBoxCellType1 = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
			this.toolStripContainer2 = new System.Windows.Forms.ToolStripContainer();
			this.pnlCalen = new System.Windows.Forms.Panel();
			this.ssCalen = new FarPoint.Win.Spread.FpSpread();
			this.sssC = new FarPoint.Win.Spread.SheetView();
			this.ssCalenHead = new FarPoint.Win.Spread.FpSpread();
			this.sssCalenHead = new FarPoint.Win.Spread.SheetView();
			this.pnlBase = new System.Windows.Forms.Panel();
			this.pnlMain = new System.Windows.Forms.Panel();
			this.cmbHeightMaster = new System.Windows.Forms.ComboBox();
			this.pnlBar3 = new System.Windows.Forms.Panel();
			this.nmeMoney = new mom10.zNumeric();
			this.pnlBar2 = new System.Windows.Forms.Panel();
			this.pnlBar1 = new System.Windows.Forms.Panel();
			this.fgDprint = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.fgMain = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.splMain = new System.Windows.Forms.Splitter();
			this.pnlSub = new System.Windows.Forms.Panel();
			this.pnlBar13 = new System.Windows.Forms.Panel();
			this.pnlBar12 = new System.Windows.Forms.Panel();
			this.pnlBar11 = new System.Windows.Forms.Panel();
			this.txtHidden = new System.Windows.Forms.TextBox();
			this.fgSub = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.mnuPopupFunc = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuPopupBudgets = new System.Windows.Forms.ToolStripMenuItem();
			this.tsToolbar = new System.Windows.Forms.ToolStrip();
			this.tbReceipt = new System.Windows.Forms.ToolStripButton();
			this.tbIncome = new System.Windows.Forms.ToolStripButton();
			this.tbTrans = new System.Windows.Forms.ToolStripButton();
			this.tbMeisai = new System.Windows.Forms.ToolStripButton();
			this.tbZan = new System.Windows.Forms.ToolStripButton();
			this.tbMonAuto = new System.Windows.Forms.ToolStripButton();
			this.tbCredit = new System.Windows.Forms.ToolStripButton();
			this.tbBankBook = new System.Windows.Forms.ToolStripButton();
			this.tbFelica = new System.Windows.Forms.ToolStripButton();
			this.tbLine = new System.Windows.Forms.ToolStripButton();
			this.tbShopCalc = new System.Windows.Forms.ToolStripButton();
			this.tbBottomPrice = new System.Windows.Forms.ToolStripButton();
			this.tbUsedMemo = new System.Windows.Forms.ToolStripButton();
			this.tbGraph = new System.Windows.Forms.ToolStripButton();
			this.tbPrintSchedule = new System.Windows.Forms.ToolStripButton();
			this.tbPrintCalendar = new System.Windows.Forms.ToolStripButton();
			this.tbPrint = new System.Windows.Forms.ToolStripButton();
			this.tbMemoMail = new System.Windows.Forms.ToolStripButton();
			this.tbCalc = new System.Windows.Forms.ToolStripButton();
			this.tbSystem = new System.Windows.Forms.ToolStripButton();
			this.tbSpace = new System.Windows.Forms.ToolStripLabel();
			this.tbSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.tbCardcheck = new System.Windows.Forms.ToolStripButton();
			this.tbBank = new System.Windows.Forms.ToolStripButton();
			this.tbSalary = new System.Windows.Forms.ToolStripButton();
			this.tbMemoNote = new System.Windows.Forms.ToolStripButton();
			this.tbDiary = new System.Windows.Forms.ToolStripButton();
			this.tbBackup = new System.Windows.Forms.ToolStripButton();
			this.tbExit = new System.Windows.Forms.ToolStripButton();
			this.tbYearEvents = new System.Windows.Forms.ToolStripButton();
			this.tbHelp = new System.Windows.Forms.ToolStripButton();
			this.tsMainMode = new System.Windows.Forms.ToolStrip();
			this.tbYB = new System.Windows.Forms.ToolStripButton();
			this.tbMB = new System.Windows.Forms.ToolStripButton();
			this.tbWB = new System.Windows.Forms.ToolStripButton();
			this.tbTD = new System.Windows.Forms.ToolStripButton();
			this.tbAT = new System.Windows.Forms.ToolStripButton();
			this.tbWF = new System.Windows.Forms.ToolStripButton();
			this.tbMF = new System.Windows.Forms.ToolStripButton();
			this.tbYF = new System.Windows.Forms.ToolStripButton();
			this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
			this.tbmMainMode = new System.Windows.Forms.ToolStripDropDownButton();
			this.tbmCalendar = new System.Windows.Forms.ToolStripMenuItem();
			this.tbmNikkei = new System.Windows.Forms.ToolStripMenuItem();
			this.tbmGekkei = new System.Windows.Forms.ToolStripMenuItem();
			this.tbmNenkei = new System.Windows.Forms.ToolStripMenuItem();
			this.tbmBudgets = new System.Windows.Forms.ToolStripMenuItem();
			this.tbmShindan = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.tbCalenLabel = new System.Windows.Forms.ToolStripLabel();
			this.tbbEvent = new System.Windows.Forms.ToolStripButton();
			this.tbModeShindan = new System.Windows.Forms.ToolStripButton();
			this.tbModeBudgets = new System.Windows.Forms.ToolStripButton();
			this.tbModeYear = new System.Windows.Forms.ToolStripButton();
			this.tbModeMon = new System.Windows.Forms.ToolStripButton();
			this.tbModeWeek = new System.Windows.Forms.ToolStripButton();
			this.tbModeCalen = new System.Windows.Forms.ToolStripButton();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuData = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuNewData = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuDataDel = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuDataFolder = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuDataBackup = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuRestore = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuImport = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFelica = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuLine = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuCsvimport = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuOfxImport = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuRPoint = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuExport = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuRecalc = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuExit = new System.Windows.Forms.ToolStripMenuItem();
			this.表示VToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuModeCalen = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuModeWeek = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuModeMonth = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuModeYear = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuModeBudgets = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuModeDiag = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem12 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuSubTotalDisp = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem16 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuInoutTotal = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuInoutTotalW = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuInoutTotalA = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuGenkinTotal = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuAllBankTotal = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuAllEmoney = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuAllTotal = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMonthDispFix = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuYearLine = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuYearDisp5 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuYearDisp7 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuYearDisp10 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem13 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuToolBarMode = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuToolbarNon = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuToolbarIcon = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuToolbarW = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuDiaryDisp = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem14 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuColWInit = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem15 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuToolbarSetup = new System.Windows.Forms.ToolStripMenuItem();
			this.入力編集画面ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuReceipt = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuIncome = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMonAuto = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMacro = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMove = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuZanset = new System.Windows.Forms.ToolStripMenuItem();
			this.明細一覧ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuAccBook = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuAccBookCash = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuAccBookBank = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuAccBookEmoney = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuAccBookCard = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuBankDetail = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuCardCheck = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuBankTotal = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFunc = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShopCalc = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuBottomPrice = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuUsedMemo = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSalary = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuGraph = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMemoMail = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMomCalc = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMemoNote = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuDiary = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuYearEvents = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem22 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuPrint = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPrintScreen = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPrintMonth = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPrintYear = new System.Windows.Forms.ToolStripMenuItem();
			this.環境設定SToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSystemData = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSystemKomoku = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSystemBank = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSystemEmoney = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSystemCard = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSystemHinmei = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSystemShop = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuSystemAny = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuHelp0 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuHelpIndex = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuUserRegst = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuUpdate = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuAutoUpdate = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuHomepage = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuHomepageQA = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuAbout = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuToolbarShow = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupBudgetCopy = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuPopupBudgetCopyMBB = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupBudgetCopyYBB = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupBudgetsCopyMBT = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupBudgetCopyAV = new System.Windows.Forms.ToolStripMenuItem();
			this.timAfterEvent = new System.Windows.Forms.Timer(this.components);
			this.mnuPopupSubTotal = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuPopupBankDetail = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupZanset = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripContainer2.ContentPanel.SuspendLayout();
			this.toolStripContainer2.SuspendLayout();
			this.pnlCalen.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ssCalen)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sssC)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ssCalenHead)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sssCalenHead)).BeginInit();
			this.pnlBase.SuspendLayout();
			this.pnlMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.fgDprint)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.fgMain)).BeginInit();
			this.pnlSub.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.fgSub)).BeginInit();
			this.mnuPopupFunc.SuspendLayout();
			this.tsToolbar.SuspendLayout();
			this.tsMainMode.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.mnuPopupBudgetCopy.SuspendLayout();
			this.mnuPopupSubTotal.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStripContainer2.ContentPanel
			// 
			resources.ApplyResources(this.toolStripContainer2.ContentPanel, "toolStripContainer2.ContentPanel");
			this.toolStripContainer2.ContentPanel.Controls.Add(this.pnlCalen);
			this.toolStripContainer2.ContentPanel.Controls.Add(this.pnlBase);
			resources.ApplyResources(this.toolStripContainer2, "toolStripContainer2");
			this.toolStripContainer2.Name = "toolStripContainer2";
			// 
			// pnlCalen
			// 
			this.pnlCalen.Controls.Add(this.ssCalen);
			this.pnlCalen.Controls.Add(this.ssCalenHead);
			resources.ApplyResources(this.pnlCalen, "pnlCalen");
			this.pnlCalen.Name = "pnlCalen";
			// 
			// ssCalen
			// 
			resources.ApplyResources(this.ssCalen, "ssCalen");
			this.ssCalen.AllowDrop = true;
			this.ssCalen.BorderCollapse = FarPoint.Win.Spread.BorderCollapse.Collapse;
			this.ssCalen.CellNoteIndicatorVisible = false;
			this.ssCalen.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			this.ssCalen.FocusRenderer = new FarPoint.Win.Spread.EnhancedFocusIndicatorRenderer(4);
			this.ssCalen.HorizontalScrollBar.Buttons = new FarPoint.Win.Spread.FpScrollBarButtonCollection("");
			this.ssCalen.HorizontalScrollBar.Name = "";
			this.ssCalen.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
			this.ssCalen.Name = "ssCalen";
			this.ssCalen.PaintSelectionBorder = false;
			this.ssCalen.PaintSelectionHeader = false;
			this.ssCalen.ScrollBarMaxAlign = false;
			this.ssCalen.ScrollBarShowMax = false;
			this.ssCalen.SelectionBlockOptions = FarPoint.Win.Spread.SelectionBlockOptions.Cells;
			this.ssCalen.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sssC});
			this.ssCalen.VerticalScrollBar.Buttons = new FarPoint.Win.Spread.FpScrollBarButtonCollection("");
			this.ssCalen.VerticalScrollBar.Name = "";
			this.ssCalen.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
			this.ssCalen.SelectionChanged += new FarPoint.Win.Spread.SelectionChangedEventHandler(this.ssCalen_SelectionChanged);
			this.ssCalen.LeaveCell += new FarPoint.Win.Spread.LeaveCellEventHandler(this.ssCalen_LeaveCell);
			this.ssCalen.CellDoubleClick += new FarPoint.Win.Spread.CellClickEventHandler(this.ssCalen_CellDoubleClick);
			this.ssCalen.DragDrop += new System.Windows.Forms.DragEventHandler(this.ssCalen_DragDrop);
			this.ssCalen.DragOver += new System.Windows.Forms.DragEventHandler(this.ssCalen_DragOver);
			this.ssCalen.Resize += new System.EventHandler(this.ssCalen_Resize);
			// 
			// sssC
			// 
			this.sssC.Reset();
			this.sssC.SheetName = "Sheet1";
			this.sssC.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			// Formulas and custom names must be loaded with R1C1 reference style
			this.sssC.ColumnCount = 7;
			this.sssC.RowCount = 6;
			this.sssC.RowHeader.ColumnCount = 0;
			this.sssC.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.sssC.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssC.ColumnFooter.DefaultStyle.Locked = false;
			this.sssC.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
			this.sssC.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
			this.sssC.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssC.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
			this.sssC.ColumnFooterSheetCornerStyle.Locked = false;
			this.sssC.ColumnFooterSheetCornerStyle.Parent = "CornerFooterDefaultEnhanced";
			this.sssC.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Top;
			this.sssC.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.sssC.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssC.ColumnHeader.DefaultStyle.Locked = false;
			this.sssC.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
			this.sssC.Columns.Get(0).Resizable = false;
			this.sssC.Columns.Get(1).Resizable = false;
			this.sssC.Columns.Get(2).Resizable = false;
			this.sssC.Columns.Get(3).Resizable = false;
			this.sssC.Columns.Get(4).Resizable = false;
			this.sssC.Columns.Get(5).Resizable = false;
			this.sssC.Columns.Get(6).Resizable = false;
			this.sssC.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.sssC.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssC.DefaultStyle.Locked = false;
			this.sssC.DefaultStyle.Parent = "DataAreaDefault";
			this.sssC.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.sssC.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssC.FilterBar.DefaultStyle.Locked = false;
			this.sssC.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
			this.sssC.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
			this.sssC.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssC.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
			this.sssC.FilterBarHeaderStyle.Locked = false;
			this.sssC.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
			this.sssC.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Top;
			this.sssC.GrayAreaBackColor = System.Drawing.Color.White;
			this.sssC.OperationMode = FarPoint.Win.Spread.OperationMode.ReadOnly;
			this.sssC.Protect = true;
			this.sssC.RowHeader.Columns.Default.Resizable = false;
			this.sssC.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.sssC.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssC.RowHeader.DefaultStyle.Locked = false;
			this.sssC.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
			this.sssC.RowHeader.Visible = false;
			this.sssC.SelectionStyle = FarPoint.Win.Spread.SelectionStyles.None;
			this.sssC.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
			this.sssC.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssC.SheetCornerStyle.Locked = false;
			this.sssC.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
			this.sssC.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			// 
			// ssCalenHead
			// 
			resources.ApplyResources(this.ssCalenHead, "ssCalenHead");
			this.ssCalenHead.AllowDrop = true;
			this.ssCalenHead.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.ssCalenHead.EditModePermanent = true;
			this.ssCalenHead.FocusRenderer = new FarPoint.Win.Spread.CustomFocusIndicatorRenderer(((System.Drawing.Bitmap)(resources.GetObject("ssCalenHead.FocusRenderer"))), 1);
			this.ssCalenHead.HorizontalScrollBar.Buttons = new FarPoint.Win.Spread.FpScrollBarButtonCollection("");
			this.ssCalenHead.HorizontalScrollBar.Name = "";
			this.ssCalenHead.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
			this.ssCalenHead.Name = "ssCalenHead";
			this.ssCalenHead.PaintSelectionHeader = false;
			this.ssCalenHead.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			this.ssCalenHead.ScrollBarMaxAlign = false;
			this.ssCalenHead.ScrollBarShowMax = false;
			this.ssCalenHead.SelectionBlockOptions = ((FarPoint.Win.Spread.SelectionBlockOptions)((FarPoint.Win.Spread.SelectionBlockOptions.Cells | FarPoint.Win.Spread.SelectionBlockOptions.Sheet)));
			this.ssCalenHead.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sssCalenHead});
			this.ssCalenHead.VerticalScrollBar.Buttons = new FarPoint.Win.Spread.FpScrollBarButtonCollection("");
			this.ssCalenHead.VerticalScrollBar.Name = "";
			this.ssCalenHead.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
			this.ssCalenHead.VisualStyles = FarPoint.Win.VisualStyles.Off;
			this.ssCalenHead.EditModeOn += new System.EventHandler(this.ssCalenHead_EditModeOn);
			this.ssCalenHead.Change += new FarPoint.Win.Spread.ChangeEventHandler(this.ssCalenHead_Change);
			this.ssCalenHead.ButtonClicked += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.ssCalenHead_ButtonClicked);
			this.ssCalenHead.Resize += new System.EventHandler(this.ssCalenHead_Resize);
			// 
			// sssCalenHead
			// 
			this.sssCalenHead.Reset();
			this.sssCalenHead.SheetName = "Sheet1";
			this.sssCalenHead.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			// Formulas and custom names must be loaded with R1C1 reference style
			this.sssCalenHead.ColumnCount = 10;
			this.sssCalenHead.RowCount = 3;
			this.sssCalenHead.RowHeader.ColumnCount = 0;
			this.sssCalenHead.Cells.Get(0, 0).Border = formulaTextBoxBorder1;
			this.sssCalenHead.Cells.Get(0, 0).CellType = textCellType1;
			this.sssCalenHead.Cells.Get(0, 0).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			this.sssCalenHead.Cells.Get(0, 0).Locked = true;
			this.sssCalenHead.Cells.Get(0, 0).Value = "";
			this.sssCalenHead.Cells.Get(0, 0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sssCalenHead.Cells.Get(0, 1).CellType = textCellType2;
			this.sssCalenHead.Cells.Get(0, 1).Locked = true;
			this.sssCalenHead.Cells.Get(0, 1).RowSpan = 3;
			this.sssCalenHead.Cells.Get(0, 1).Value = "";
			this.sssCalenHead.Cells.Get(0, 2).Border = formulaTextBoxBorder2;
			buttonCellType1.ButtonColor = System.Drawing.Color.Yellow;
			buttonCellType1.ButtonColor2 = System.Drawing.Color.Olive;
			buttonCellType1.Text = "行事";
			this.sssCalenHead.Cells.Get(0, 2).CellType = buttonCellType1;
			this.sssCalenHead.Cells.Get(0, 2).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			this.sssCalenHead.Cells.Get(0, 2).Locked = false;
			this.sssCalenHead.Cells.Get(0, 2).Value = "行事";
			this.sssCalenHead.Cells.Get(0, 2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sssCalenHead.Cells.Get(0, 3).Border = formulaTextBoxBorder1;
			textCellType3.MaxLength = 80;
			this.sssCalenHead.Cells.Get(0, 3).CellType = textCellType3;
			this.sssCalenHead.Cells.Get(0, 3).ImeMode = System.Windows.Forms.ImeMode.On;
			this.sssCalenHead.Cells.Get(0, 3).Locked = false;
			this.sssCalenHead.Cells.Get(0, 4).CellType = textCellType4;
			this.sssCalenHead.Cells.Get(0, 4).Locked = true;
			this.sssCalenHead.Cells.Get(0, 4).RowSpan = 3;
			this.sssCalenHead.Cells.Get(0, 4).Value = "";
			buttonCellType2.ButtonColor = System.Drawing.Color.Teal;
			buttonCellType2.ButtonColor2 = System.Drawing.Color.Silver;
			buttonCellType2.Picture = ((System.Drawing.Image)(resources.GetObject("buttonCellType2.Picture")));
			buttonCellType2.PictureDown = ((System.Drawing.Image)(resources.GetObject("buttonCellType2.PictureDown")));
			buttonCellType2.Text = "イベント";
			this.sssCalenHead.Cells.Get(0, 5).CellType = buttonCellType2;
			this.sssCalenHead.Cells.Get(0, 5).Locked = false;
			this.sssCalenHead.Cells.Get(0, 5).RowSpan = 3;
			this.sssCalenHead.Cells.Get(0, 6).CellType = textCellType5;
			this.sssCalenHead.Cells.Get(0, 6).Locked = true;
			this.sssCalenHead.Cells.Get(0, 6).RowSpan = 3;
			this.sssCalenHead.Cells.Get(0, 6).Value = "";
			this.sssCalenHead.Cells.Get(0, 7).Border = formulaTextBoxBorder2;
			this.sssCalenHead.Cells.Get(0, 7).CellType = textCellType6;
			this.sssCalenHead.Cells.Get(0, 7).ColumnSpan = 2;
			this.sssCalenHead.Cells.Get(0, 7).Locked = true;
			this.sssCalenHead.Cells.Get(0, 7).Value = "";
			this.sssCalenHead.Cells.Get(0, 9).Border = formulaTextBoxBorder3;
			this.sssCalenHead.Cells.Get(0, 9).CellType = textCellType7;
			this.sssCalenHead.Cells.Get(0, 9).Locked = true;
			this.sssCalenHead.Cells.Get(0, 9).Value = "表示";
			this.sssCalenHead.Cells.Get(1, 0).Border = formulaTextBoxBorder1;
			this.sssCalenHead.Cells.Get(1, 0).CellType = textCellType8;
			this.sssCalenHead.Cells.Get(1, 0).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			this.sssCalenHead.Cells.Get(1, 0).Locked = true;
			this.sssCalenHead.Cells.Get(1, 0).RowSpan = 2;
			this.sssCalenHead.Cells.Get(1, 0).Value = "";
			this.sssCalenHead.Cells.Get(1, 0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sssCalenHead.Cells.Get(1, 2).Border = formulaTextBoxBorder2;
			textCellType9.MaxLength = 80;
			this.sssCalenHead.Cells.Get(1, 2).CellType = textCellType9;
			this.sssCalenHead.Cells.Get(1, 2).ImeMode = System.Windows.Forms.ImeMode.On;
			this.sssCalenHead.Cells.Get(1, 2).Locked = false;
			this.sssCalenHead.Cells.Get(1, 3).Border = formulaTextBoxBorder1;
			textCellType10.MaxLength = 80;
			this.sssCalenHead.Cells.Get(1, 3).CellType = textCellType10;
			this.sssCalenHead.Cells.Get(1, 3).ImeMode = System.Windows.Forms.ImeMode.On;
			this.sssCalenHead.Cells.Get(1, 3).Locked = false;
			this.sssCalenHead.Cells.Get(1, 7).Border = formulaTextBoxBorder2;
			this.sssCalenHead.Cells.Get(1, 7).CellType = textCellType11;
			this.sssCalenHead.Cells.Get(1, 7).Locked = true;
			this.sssCalenHead.Cells.Get(1, 7).Value = " 収入";
			numberCellType1.DecimalPlaces = 0;
			numberCellType1.MaximumValue = 10000000D;
			numberCellType1.MinimumValue = -10000000D;
			numberCellType1.Separator = ",";
			numberCellType1.ShowSeparator = true;
			numberCellType1.Static = true;
			this.sssCalenHead.Cells.Get(1, 8).CellType = numberCellType1;
			this.sssCalenHead.Cells.Get(1, 8).Locked = true;
			this.sssCalenHead.Cells.Get(1, 8).Value = "";
			this.sssCalenHead.Cells.Get(1, 9).Border = formulaTextBoxBorder1;
			this.sssCalenHead.Cells.Get(1, 9).Locked = false;
			this.sssCalenHead.Cells.Get(1, 9).Value = false;
			this.sssCalenHead.Cells.Get(2, 2).Border = formulaTextBoxBorder2;
			textCellType12.MaxLength = 80;
			this.sssCalenHead.Cells.Get(2, 2).CellType = textCellType12;
			this.sssCalenHead.Cells.Get(2, 2).ImeMode = System.Windows.Forms.ImeMode.On;
			this.sssCalenHead.Cells.Get(2, 2).Locked = false;
			this.sssCalenHead.Cells.Get(2, 3).Border = formulaTextBoxBorder1;
			textCellType13.MaxLength = 80;
			this.sssCalenHead.Cells.Get(2, 3).CellType = textCellType13;
			this.sssCalenHead.Cells.Get(2, 3).ImeMode = System.Windows.Forms.ImeMode.On;
			this.sssCalenHead.Cells.Get(2, 3).Locked = false;
			this.sssCalenHead.Cells.Get(2, 7).Border = formulaTextBoxBorder2;
			this.sssCalenHead.Cells.Get(2, 7).CellType = textCellType14;
			this.sssCalenHead.Cells.Get(2, 7).Locked = true;
			this.sssCalenHead.Cells.Get(2, 7).Value = " 支出";
			numberCellType2.DecimalPlaces = 0;
			numberCellType2.MaximumValue = 10000000D;
			numberCellType2.MinimumValue = -10000000D;
			numberCellType2.Separator = ",";
			numberCellType2.ShowSeparator = true;
			numberCellType2.Static = true;
			this.sssCalenHead.Cells.Get(2, 8).CellType = numberCellType2;
			this.sssCalenHead.Cells.Get(2, 8).Locked = true;
			this.sssCalenHead.Cells.Get(2, 8).Value = "";
			this.sssCalenHead.Cells.Get(2, 9).Border = formulaTextBoxBorder1;
			this.sssCalenHead.Cells.Get(2, 9).Locked = false;
			this.sssCalenHead.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.sssCalenHead.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssCalenHead.ColumnFooter.DefaultStyle.Locked = false;
			this.sssCalenHead.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
			this.sssCalenHead.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
			this.sssCalenHead.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssCalenHead.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
			this.sssCalenHead.ColumnFooterSheetCornerStyle.Locked = false;
			this.sssCalenHead.ColumnFooterSheetCornerStyle.Parent = "CornerFooterDefaultEnhanced";
			this.sssCalenHead.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Top;
			this.sssCalenHead.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.sssCalenHead.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssCalenHead.ColumnHeader.DefaultStyle.Locked = false;
			this.sssCalenHead.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
			this.sssCalenHead.ColumnHeader.Visible = false;
			this.sssCalenHead.Columns.Get(1).Width = 14F;
			this.sssCalenHead.Columns.Get(2).Width = 213F;
			this.sssCalenHead.Columns.Get(3).Width = 189F;
			this.sssCalenHead.Columns.Get(4).Width = 11F;
			this.sssCalenHead.Columns.Get(6).Width = 12F;
			this.sssCalenHead.Columns.Get(8).Width = 138F;
			checkBoxCellType1.Picture.False = ((System.Drawing.Image)(resources.GetObject("resource.False")));
			checkBoxCellType1.Picture.True = ((System.Drawing.Image)(resources.GetObject("resource.True")));
			checkBoxCellType1.TextAlign = FarPoint.Win.ButtonTextAlign.Left;
			this.sssCalenHead.Columns.Get(9).CellType = checkBoxCellType1;
			this.sssCalenHead.Columns.Get(9).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			this.sssCalenHead.Columns.Get(9).Locked = false;
			this.sssCalenHead.Columns.Get(9).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sssCalenHead.Columns.Get(9).Width = 54F;
			this.sssCalenHead.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.sssCalenHead.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssCalenHead.DefaultStyle.Locked = false;
			this.sssCalenHead.DefaultStyle.Parent = "DataAreaDefault";
			this.sssCalenHead.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.sssCalenHead.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssCalenHead.FilterBar.DefaultStyle.Locked = false;
			this.sssCalenHead.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
			this.sssCalenHead.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
			this.sssCalenHead.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssCalenHead.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
			this.sssCalenHead.FilterBarHeaderStyle.Locked = false;
			this.sssCalenHead.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
			this.sssCalenHead.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Top;
			this.sssCalenHead.Protect = true;
			this.sssCalenHead.RowHeader.Columns.Default.Resizable = false;
			this.sssCalenHead.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.sssCalenHead.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssCalenHead.RowHeader.DefaultStyle.Locked = false;
			this.sssCalenHead.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
			this.sssCalenHead.RowHeader.Visible = false;
			this.sssCalenHead.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
			this.sssCalenHead.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssCalenHead.SheetCornerStyle.Locked = false;
			this.sssCalenHead.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
			this.sssCalenHead.VerticalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.None);
			this.sssCalenHead.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			// 
			// pnlBase
			// 
			this.pnlBase.Controls.Add(this.pnlMain);
			this.pnlBase.Controls.Add(this.splMain);
			this.pnlBase.Controls.Add(this.pnlSub);
			resources.ApplyResources(this.pnlBase, "pnlBase");
			this.pnlBase.Name = "pnlBase";
			// 
			// pnlMain
			// 
			this.pnlMain.Controls.Add(this.cmbHeightMaster);
			this.pnlMain.Controls.Add(this.pnlBar3);
			this.pnlMain.Controls.Add(this.nmeMoney);
			this.pnlMain.Controls.Add(this.pnlBar2);
			this.pnlMain.Controls.Add(this.pnlBar1);
			this.pnlMain.Controls.Add(this.fgDprint);
			this.pnlMain.Controls.Add(this.fgMain);
			resources.ApplyResources(this.pnlMain, "pnlMain");
			this.pnlMain.Name = "pnlMain";
			// 
			// cmbHeightMaster
			// 
			this.cmbHeightMaster.FormattingEnabled = true;
			resources.ApplyResources(this.cmbHeightMaster, "cmbHeightMaster");
			this.cmbHeightMaster.Name = "cmbHeightMaster";
			// 
			// pnlBar3
			// 
			this.pnlBar3.BackColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.pnlBar3, "pnlBar3");
			this.pnlBar3.Name = "pnlBar3";
			// 
			// nmeMoney
			// 
			this.nmeMoney.BackColor = System.Drawing.SystemColors.Window;
			this.nmeMoney.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.nmeMoney.CalcButton = true;
			this.nmeMoney.DecimalPlaces = 0;
			this.nmeMoney.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
			resources.ApplyResources(this.nmeMoney, "nmeMoney");
			this.nmeMoney.Maximum = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
			this.nmeMoney.Minimum = new decimal(new int[] {
            999999999,
            0,
            0,
            -2147483648});
			this.nmeMoney.Name = "nmeMoney";
			this.nmeMoney.NegativeForeColor = System.Drawing.Color.Red;
			this.nmeMoney.ReadOnly = false;
			this.nmeMoney.SelectStart = 1;
			this.nmeMoney.SpinButton = false;
			this.nmeMoney.Unit = "円";
			this.nmeMoney.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this.nmeMoney.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.nmeMoney_KeyPress);
			this.nmeMoney.Leave += new System.EventHandler(this.nmeMoney_Leave);
			// 
			// pnlBar2
			// 
			this.pnlBar2.BackColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.pnlBar2, "pnlBar2");
			this.pnlBar2.Name = "pnlBar2";
			// 
			// pnlBar1
			// 
			this.pnlBar1.BackColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.pnlBar1, "pnlBar1");
			this.pnlBar1.Name = "pnlBar1";
			// 
			// fgDprint
			// 
			this.fgDprint.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
			this.fgDprint.AllowEditing = false;
			this.fgDprint.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
			resources.ApplyResources(this.fgDprint, "fgDprint");
			this.fgDprint.EditOptions = ((C1.Win.C1FlexGrid.EditFlags)((C1.Win.C1FlexGrid.EditFlags.UseMouseWheel | C1.Win.C1FlexGrid.EditFlags.EditOnRequest)));
			this.fgDprint.HighLight = C1.Win.C1FlexGrid.HighLightEnum.Never;
			this.fgDprint.Name = "fgDprint";
			this.fgDprint.Rows.DefaultSize = 18;
			this.fgDprint.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.fgDprint.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Cell;
			this.fgDprint.ShowSortPosition = C1.Win.C1FlexGrid.ShowSortPositionEnum.None;
			this.fgDprint.StyleInfo = resources.GetString("fgDprint.StyleInfo");
			this.fgDprint.Tree.Indent = 16;
			this.fgDprint.Tree.NodeImageCollapsed = global::mom10.Properties.Resources.FILE_close;
			this.fgDprint.Tree.NodeImageExpanded = global::mom10.Properties.Resources.FILE_open;
			this.fgDprint.Tree.Style = ((C1.Win.C1FlexGrid.TreeStyleFlags)(((C1.Win.C1FlexGrid.TreeStyleFlags.Lines | C1.Win.C1FlexGrid.TreeStyleFlags.Symbols) 
            | C1.Win.C1FlexGrid.TreeStyleFlags.Leaf)));
			// 
			// fgMain
			// 
			this.fgMain.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
			this.fgMain.AllowEditing = false;
			this.fgMain.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
			this.fgMain.AutoClipboard = true;
			resources.ApplyResources(this.fgMain, "fgMain");
			this.fgMain.EditOptions = C1.Win.C1FlexGrid.EditFlags.None;
			this.fgMain.HighLight = C1.Win.C1FlexGrid.HighLightEnum.Never;
			this.fgMain.Name = "fgMain";
			this.fgMain.Rows.DefaultSize = 18;
			this.fgMain.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.fgMain.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.CellRange;
			this.fgMain.ShowSortPosition = C1.Win.C1FlexGrid.ShowSortPositionEnum.None;
			this.fgMain.StyleInfo = resources.GetString("fgMain.StyleInfo");
			this.fgMain.Tree.Indent = 16;
			this.fgMain.Tree.NodeImageCollapsed = global::mom10.Properties.Resources.FILE_close;
			this.fgMain.Tree.NodeImageExpanded = global::mom10.Properties.Resources.FILE_open;
			this.fgMain.Tree.Style = ((C1.Win.C1FlexGrid.TreeStyleFlags)(((C1.Win.C1FlexGrid.TreeStyleFlags.Lines | C1.Win.C1FlexGrid.TreeStyleFlags.Symbols) 
            | C1.Win.C1FlexGrid.TreeStyleFlags.Leaf)));
			this.fgMain.AfterResizeColumn += new C1.Win.C1FlexGrid.RowColEventHandler(this.fgMain_AfterResizeColumn);
			this.fgMain.AfterScroll += new C1.Win.C1FlexGrid.RangeEventHandler(this.fgMain_AfterScroll);
			this.fgMain.BeforeRowColChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.fgMain_BeforeRowColChange);
			this.fgMain.AfterRowColChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.fgMain_AfterRowColChange);
			this.fgMain.RowColChange += new System.EventHandler(this.fgMain_RowColChange);
			this.fgMain.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.fgMain_AfterEdit);
			this.fgMain.CellChecked += new C1.Win.C1FlexGrid.RowColEventHandler(this.fgMain_CellChecked);
			this.fgMain.ChangeEdit += new System.EventHandler(this.fgMain_ChangeEdit);
			this.fgMain.AfterCollapse += new C1.Win.C1FlexGrid.RowColEventHandler(this.fgMain_AfterCollapse);
			this.fgMain.DoubleClick += new System.EventHandler(this.fgMain_DoubleClick);
			this.fgMain.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.fgMain_KeyPress);
			this.fgMain.MouseClick += new System.Windows.Forms.MouseEventHandler(this.fgMain_MouseClick);
			this.fgMain.Resize += new System.EventHandler(this.fgMain_Resize);
			// 
			// splMain
			// 
			this.splMain.BackColor = System.Drawing.SystemColors.Control;
			this.splMain.Cursor = System.Windows.Forms.Cursors.HSplit;
			resources.ApplyResources(this.splMain, "splMain");
			this.splMain.Name = "splMain";
			this.splMain.TabStop = false;
			this.splMain.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splMain_SplitterMoved);
			// 
			// pnlSub
			// 
			this.pnlSub.Controls.Add(this.pnlBar13);
			this.pnlSub.Controls.Add(this.pnlBar12);
			this.pnlSub.Controls.Add(this.pnlBar11);
			this.pnlSub.Controls.Add(this.txtHidden);
			this.pnlSub.Controls.Add(this.fgSub);
			resources.ApplyResources(this.pnlSub, "pnlSub");
			this.pnlSub.Name = "pnlSub";
			// 
			// pnlBar13
			// 
			this.pnlBar13.BackColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.pnlBar13, "pnlBar13");
			this.pnlBar13.Name = "pnlBar13";
			// 
			// pnlBar12
			// 
			this.pnlBar12.BackColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.pnlBar12, "pnlBar12");
			this.pnlBar12.Name = "pnlBar12";
			// 
			// pnlBar11
			// 
			this.pnlBar11.BackColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.pnlBar11, "pnlBar11");
			this.pnlBar11.Name = "pnlBar11";
			// 
			// txtHidden
			// 
			resources.ApplyResources(this.txtHidden, "txtHidden");
			this.txtHidden.Name = "txtHidden";
			this.txtHidden.TabStop = false;
			// 
			// fgSub
			// 
			this.fgSub.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
			this.fgSub.AllowEditing = false;
			this.fgSub.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
			this.fgSub.AutoClipboard = true;
			resources.ApplyResources(this.fgSub, "fgSub");
			this.fgSub.EditOptions = C1.Win.C1FlexGrid.EditFlags.None;
			this.fgSub.HighLight = C1.Win.C1FlexGrid.HighLightEnum.Never;
			this.fgSub.Name = "fgSub";
			this.fgSub.Rows.DefaultSize = 18;
			this.fgSub.Rows.Fixed = 0;
			this.fgSub.ScrollOptions = ((C1.Win.C1FlexGrid.ScrollFlags)(C1.Win.C1FlexGrid.ScrollFlags.AlwaysVisible));
			this.fgSub.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.CellRange;
			this.fgSub.ShowSortPosition = C1.Win.C1FlexGrid.ShowSortPositionEnum.None;
			this.fgSub.StyleInfo = resources.GetString("fgSub.StyleInfo");
			this.fgSub.Tree.Indent = 16;
			this.fgSub.Tree.NodeImageCollapsed = global::mom10.Properties.Resources.FILE_close;
			this.fgSub.Tree.NodeImageExpanded = global::mom10.Properties.Resources.FILE_open;
			this.fgSub.Tree.Style = ((C1.Win.C1FlexGrid.TreeStyleFlags)(((C1.Win.C1FlexGrid.TreeStyleFlags.Lines | C1.Win.C1FlexGrid.TreeStyleFlags.Symbols) 
            | C1.Win.C1FlexGrid.TreeStyleFlags.Leaf)));
			this.fgSub.AfterScroll += new C1.Win.C1FlexGrid.RangeEventHandler(this.fgSub_AfterScroll);
			this.fgSub.RowColChange += new System.EventHandler(this.fgSub_RowColChange);
			this.fgSub.AfterCollapse += new C1.Win.C1FlexGrid.RowColEventHandler(this.fgSub_AfterCollapse);
			this.fgSub.DoubleClick += new System.EventHandler(this.fgSub_DoubleClick);
			this.fgSub.MouseClick += new System.Windows.Forms.MouseEventHandler(this.fgSub_MouseClick);
			// 
			// mnuPopupFunc
			// 
			this.mnuPopupFunc.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuPopupBudgets});
			this.mnuPopupFunc.Name = "mnuPopupFunc";
			resources.ApplyResources(this.mnuPopupFunc, "mnuPopupFunc");
			// 
			// mnuPopupBudgets
			// 
			this.mnuPopupBudgets.Name = "mnuPopupBudgets";
			resources.ApplyResources(this.mnuPopupBudgets, "mnuPopupBudgets");
			this.mnuPopupBudgets.Click += new System.EventHandler(this.mnuPopupBudgets_Click);
			// 
			// tsToolbar
			// 
			this.tsToolbar.AllowItemReorder = true;
			resources.ApplyResources(this.tsToolbar, "tsToolbar");
			this.tsToolbar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.tsToolbar.ImageScalingSize = new System.Drawing.Size(44, 32);
			this.tsToolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbReceipt,
            this.tbIncome,
            this.tbTrans,
            this.tbMeisai,
            this.tbZan,
            this.tbMonAuto,
            this.tbCredit,
            this.tbBankBook,
            this.tbFelica,
            this.tbLine,
            this.tbShopCalc,
            this.tbBottomPrice,
            this.tbUsedMemo,
            this.tbGraph,
            this.tbPrintSchedule,
            this.tbPrintCalendar,
            this.tbPrint,
            this.tbMemoMail,
            this.tbCalc,
            this.tbSystem,
            this.tbSpace,
            this.tbSeparator,
            this.tbCardcheck,
            this.tbBank,
            this.tbSalary,
            this.tbMemoNote,
            this.tbDiary,
            this.tbBackup,
            this.tbExit,
            this.tbYearEvents,
            this.tbHelp});
			this.tsToolbar.Name = "tsToolbar";
			this.tsToolbar.DoubleClick += new System.EventHandler(this.tsToolbar_DoubleClick);
			// 
			// tbReceipt
			// 
			this.tbReceipt.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbReceipt.Image = global::mom10.Properties.Resources._01mnu_07resito3;
			resources.ApplyResources(this.tbReceipt, "tbReceipt");
			this.tbReceipt.Name = "tbReceipt";
			this.tbReceipt.Click += new System.EventHandler(this.tbReceipt_Click);
			// 
			// tbIncome
			// 
			this.tbIncome.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbIncome.Image = global::mom10.Properties.Resources._01mnu_18syuunyuu3;
			resources.ApplyResources(this.tbIncome, "tbIncome");
			this.tbIncome.Name = "tbIncome";
			this.tbIncome.Click += new System.EventHandler(this.tbIncome_Click);
			// 
			// tbTrans
			// 
			this.tbTrans.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbTrans.Image = global::mom10.Properties.Resources._01mnu_09idou3;
			resources.ApplyResources(this.tbTrans, "tbTrans");
			this.tbTrans.Name = "tbTrans";
			this.tbTrans.Click += new System.EventHandler(this.tbTrans_Click);
			// 
			// tbMeisai
			// 
			this.tbMeisai.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbMeisai.Image = global::mom10.Properties.Resources._01mnu_06meisai3;
			resources.ApplyResources(this.tbMeisai, "tbMeisai");
			this.tbMeisai.Name = "tbMeisai";
			this.tbMeisai.Click += new System.EventHandler(this.tbMeisai_Click);
			// 
			// tbZan
			// 
			this.tbZan.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbZan.Image = global::mom10.Properties.Resources._01mnu_03zandaka3;
			resources.ApplyResources(this.tbZan, "tbZan");
			this.tbZan.Name = "tbZan";
			this.tbZan.Click += new System.EventHandler(this.tbZan_Click);
			// 
			// tbMonAuto
			// 
			this.tbMonAuto.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbMonAuto.Image = global::mom10.Properties.Resources._01mnu_20tsukigime3;
			resources.ApplyResources(this.tbMonAuto, "tbMonAuto");
			this.tbMonAuto.Name = "tbMonAuto";
			this.tbMonAuto.Click += new System.EventHandler(this.tbMonAuto_Click);
			// 
			// tbCredit
			// 
			this.tbCredit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbCredit.Image = global::mom10.Properties.Resources._01mnu_19bunkatsu3;
			resources.ApplyResources(this.tbCredit, "tbCredit");
			this.tbCredit.Name = "tbCredit";
			this.tbCredit.Click += new System.EventHandler(this.tbCredit_Click);
			// 
			// tbBankBook
			// 
			this.tbBankBook.Image = global::mom10.Properties.Resources._01mnu_00nenkanmeisai3;
			resources.ApplyResources(this.tbBankBook, "tbBankBook");
			this.tbBankBook.Name = "tbBankBook";
			this.tbBankBook.Click += new System.EventHandler(this.tbBankBook_Click);
			// 
			// tbFelica
			// 
			this.tbFelica.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbFelica.Image = global::mom10.Properties.Resources._01mnu_16felica3;
			resources.ApplyResources(this.tbFelica, "tbFelica");
			this.tbFelica.Name = "tbFelica";
			this.tbFelica.Click += new System.EventHandler(this.tbFelica_Click);
			// 
			// tbLine
			// 
			this.tbLine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbLine.Image = global::mom10.Properties.Resources.line;
			resources.ApplyResources(this.tbLine, "tbLine");
			this.tbLine.Name = "tbLine";
			this.tbLine.Click += new System.EventHandler(this.tbLine_Click);
			// 
			// tbShopCalc
			// 
			this.tbShopCalc.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbShopCalc.Image = global::mom10.Properties.Resources._01mnu_21shopcalc3;
			resources.ApplyResources(this.tbShopCalc, "tbShopCalc");
			this.tbShopCalc.Name = "tbShopCalc";
			this.tbShopCalc.Click += new System.EventHandler(this.tbShopCalc_Click);
			// 
			// tbBottomPrice
			// 
			this.tbBottomPrice.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbBottomPrice.Image = global::mom10.Properties.Resources._01mnu_01sokone3;
			resources.ApplyResources(this.tbBottomPrice, "tbBottomPrice");
			this.tbBottomPrice.Name = "tbBottomPrice";
			this.tbBottomPrice.Click += new System.EventHandler(this.tbBottomPrice_Click);
			// 
			// tbUsedMemo
			// 
			this.tbUsedMemo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbUsedMemo.Image = global::mom10.Properties.Resources._01mnu_05siyouryou3;
			resources.ApplyResources(this.tbUsedMemo, "tbUsedMemo");
			this.tbUsedMemo.Name = "tbUsedMemo";
			this.tbUsedMemo.Click += new System.EventHandler(this.tbUsedMemo_Click);
			// 
			// tbGraph
			// 
			this.tbGraph.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbGraph.Image = global::mom10.Properties.Resources._01mnu_12glaph3;
			resources.ApplyResources(this.tbGraph, "tbGraph");
			this.tbGraph.Name = "tbGraph";
			this.tbGraph.Click += new System.EventHandler(this.tbGraph_Click);
			// 
			// tbPrintSchedule
			// 
			this.tbPrintSchedule.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbPrintSchedule.Image = global::mom10.Properties.Resources._04prn_07gyouji3;
			resources.ApplyResources(this.tbPrintSchedule, "tbPrintSchedule");
			this.tbPrintSchedule.Name = "tbPrintSchedule";
			this.tbPrintSchedule.Click += new System.EventHandler(this.tbPrintSchedule_Click);
			// 
			// tbPrintCalendar
			// 
			this.tbPrintCalendar.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbPrintCalendar.Image = global::mom10.Properties.Resources._04prn_06tukicaleprnt3;
			resources.ApplyResources(this.tbPrintCalendar, "tbPrintCalendar");
			this.tbPrintCalendar.Name = "tbPrintCalendar";
			this.tbPrintCalendar.Click += new System.EventHandler(this.tbPrintCalendar_Click);
			// 
			// tbPrint
			// 
			this.tbPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbPrint.Image = global::mom10.Properties.Resources._04prn_00insatsu3;
			resources.ApplyResources(this.tbPrint, "tbPrint");
			this.tbPrint.Name = "tbPrint";
			this.tbPrint.Click += new System.EventHandler(this.tbPrint_Click);
			// 
			// tbMemoMail
			// 
			this.tbMemoMail.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbMemoMail.Image = global::mom10.Properties.Resources._01mnu_17memomail3;
			resources.ApplyResources(this.tbMemoMail, "tbMemoMail");
			this.tbMemoMail.Name = "tbMemoMail";
			this.tbMemoMail.Click += new System.EventHandler(this.tbMemoMail_Click);
			// 
			// tbCalc
			// 
			this.tbCalc.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbCalc.Image = global::mom10.Properties.Resources._00sys_04calcu3;
			resources.ApplyResources(this.tbCalc, "tbCalc");
			this.tbCalc.Name = "tbCalc";
			this.tbCalc.Click += new System.EventHandler(this.tbCalc_Click);
			// 
			// tbSystem
			// 
			this.tbSystem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbSystem.Image = global::mom10.Properties.Resources._00sys_02kankyou31;
			resources.ApplyResources(this.tbSystem, "tbSystem");
			this.tbSystem.Name = "tbSystem";
			this.tbSystem.Click += new System.EventHandler(this.tbSystem_Click);
			// 
			// tbSpace
			// 
			this.tbSpace.Name = "tbSpace";
			resources.ApplyResources(this.tbSpace, "tbSpace");
			// 
			// tbSeparator
			// 
			this.tbSeparator.Name = "tbSeparator";
			resources.ApplyResources(this.tbSeparator, "tbSeparator");
			// 
			// tbCardcheck
			// 
			this.tbCardcheck.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbCardcheck.Image = global::mom10.Properties.Resources._01mnu_11cardchk3;
			resources.ApplyResources(this.tbCardcheck, "tbCardcheck");
			this.tbCardcheck.Name = "tbCardcheck";
			this.tbCardcheck.Click += new System.EventHandler(this.tbCardcheck_Click);
			// 
			// tbBank
			// 
			this.tbBank.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbBank.Image = global::mom10.Properties.Resources._01mnu_10kouzazandaka3;
			resources.ApplyResources(this.tbBank, "tbBank");
			this.tbBank.Name = "tbBank";
			this.tbBank.Click += new System.EventHandler(this.tbBank_Click);
			// 
			// tbSalary
			// 
			this.tbSalary.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbSalary.Image = global::mom10.Properties.Resources._01mnu_04kyuuyo3;
			resources.ApplyResources(this.tbSalary, "tbSalary");
			this.tbSalary.Name = "tbSalary";
			this.tbSalary.Click += new System.EventHandler(this.tbSalary_Click);
			// 
			// tbMemoNote
			// 
			this.tbMemoNote.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbMemoNote.Image = global::mom10.Properties.Resources._01mnu_15memo3;
			resources.ApplyResources(this.tbMemoNote, "tbMemoNote");
			this.tbMemoNote.Name = "tbMemoNote";
			this.tbMemoNote.Click += new System.EventHandler(this.tbMemoNote_Click);
			// 
			// tbDiary
			// 
			this.tbDiary.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbDiary.Image = global::mom10.Properties.Resources._01mnu_02diary3;
			resources.ApplyResources(this.tbDiary, "tbDiary");
			this.tbDiary.Name = "tbDiary";
			this.tbDiary.Click += new System.EventHandler(this.tbDiary_Click);
			// 
			// tbBackup
			// 
			this.tbBackup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbBackup.Image = global::mom10.Properties.Resources.バックアップ;
			resources.ApplyResources(this.tbBackup, "tbBackup");
			this.tbBackup.Name = "tbBackup";
			this.tbBackup.Click += new System.EventHandler(this.tbBackup_Click);
			// 
			// tbExit
			// 
			this.tbExit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbExit.Image = global::mom10.Properties.Resources._00sys_00syuryou3;
			resources.ApplyResources(this.tbExit, "tbExit");
			this.tbExit.Name = "tbExit";
			this.tbExit.Click += new System.EventHandler(this.tbExit_Click);
			// 
			// tbYearEvents
			// 
			this.tbYearEvents.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbYearEvents.Image = global::mom10.Properties.Resources._06etc_01gyouji3;
			resources.ApplyResources(this.tbYearEvents, "tbYearEvents");
			this.tbYearEvents.Name = "tbYearEvents";
			this.tbYearEvents.Click += new System.EventHandler(this.tbYearEvents_Click);
			// 
			// tbHelp
			// 
			this.tbHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbHelp.Image = global::mom10.Properties.Resources._00sys_01kaisetu3;
			resources.ApplyResources(this.tbHelp, "tbHelp");
			this.tbHelp.Name = "tbHelp";
			// 
			// tsMainMode
			// 
			this.tsMainMode.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.tsMainMode.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.tsMainMode.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbYB,
            this.tbMB,
            this.tbWB,
            this.tbTD,
            this.tbAT,
            this.tbWF,
            this.tbMF,
            this.tbYF,
            this.toolStripLabel2,
            this.tbmMainMode,
            this.toolStripSeparator1,
            this.tbCalenLabel,
            this.tbbEvent,
            this.tbModeShindan,
            this.tbModeBudgets,
            this.tbModeYear,
            this.tbModeMon,
            this.tbModeWeek,
            this.tbModeCalen});
			resources.ApplyResources(this.tsMainMode, "tsMainMode");
			this.tsMainMode.Name = "tsMainMode";
			// 
			// tbYB
			// 
			this.tbYB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbYB.Image = global::mom10.Properties.Resources._07cld_02yba31;
			resources.ApplyResources(this.tbYB, "tbYB");
			this.tbYB.Name = "tbYB";
			this.tbYB.Click += new System.EventHandler(this.tbYB_Click);
			// 
			// tbMB
			// 
			this.tbMB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbMB.Image = global::mom10.Properties.Resources._07cld_03mba31;
			resources.ApplyResources(this.tbMB, "tbMB");
			this.tbMB.Name = "tbMB";
			this.tbMB.Click += new System.EventHandler(this.tbMB_Click);
			// 
			// tbWB
			// 
			this.tbWB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbWB.Image = global::mom10.Properties.Resources._07cld_04wba31;
			resources.ApplyResources(this.tbWB, "tbWB");
			this.tbWB.Name = "tbWB";
			this.tbWB.Click += new System.EventHandler(this.tbWB_Click);
			// 
			// tbTD
			// 
			this.tbTD.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbTD.Image = global::mom10.Properties.Resources._07cld_00kyoua31;
			resources.ApplyResources(this.tbTD, "tbTD");
			this.tbTD.Name = "tbTD";
			this.tbTD.Click += new System.EventHandler(this.tbTD_Click);
			// 
			// tbAT
			// 
			this.tbAT.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbAT.Image = global::mom10.Properties.Resources._07cld_01hia31;
			resources.ApplyResources(this.tbAT, "tbAT");
			this.tbAT.Name = "tbAT";
			this.tbAT.Click += new System.EventHandler(this.tbAT_Click);
			// 
			// tbWF
			// 
			this.tbWF.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbWF.Image = global::mom10.Properties.Resources._07cld_08wfa31;
			resources.ApplyResources(this.tbWF, "tbWF");
			this.tbWF.Name = "tbWF";
			this.tbWF.Click += new System.EventHandler(this.tbWF_Click);
			// 
			// tbMF
			// 
			this.tbMF.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbMF.Image = global::mom10.Properties.Resources._07cld_07mfa31;
			resources.ApplyResources(this.tbMF, "tbMF");
			this.tbMF.Name = "tbMF";
			this.tbMF.Click += new System.EventHandler(this.tbMF_Click);
			// 
			// tbYF
			// 
			this.tbYF.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbYF.Image = global::mom10.Properties.Resources._07cld_06yfa31;
			resources.ApplyResources(this.tbYF, "tbYF");
			this.tbYF.Name = "tbYF";
			this.tbYF.Click += new System.EventHandler(this.tbYF_Click);
			// 
			// toolStripLabel2
			// 
			this.toolStripLabel2.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripLabel2.Name = "toolStripLabel2";
			resources.ApplyResources(this.toolStripLabel2, "toolStripLabel2");
			// 
			// tbmMainMode
			// 
			this.tbmMainMode.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tbmMainMode.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbmCalendar,
            this.tbmNikkei,
            this.tbmGekkei,
            this.tbmNenkei,
            this.tbmBudgets,
            this.tbmShindan});
			this.tbmMainMode.Image = global::mom10.Properties.Resources._02sht_00nikkei3;
			resources.ApplyResources(this.tbmMainMode, "tbmMainMode");
			this.tbmMainMode.Name = "tbmMainMode";
			// 
			// tbmCalendar
			// 
			this.tbmCalendar.Image = global::mom10.Properties.Resources._02sht_06calen3;
			this.tbmCalendar.Name = "tbmCalendar";
			resources.ApplyResources(this.tbmCalendar, "tbmCalendar");
			this.tbmCalendar.Click += new System.EventHandler(this.tbmCalendar_Click);
			// 
			// tbmNikkei
			// 
			this.tbmNikkei.Image = global::mom10.Properties.Resources._02sht_00nikkei3;
			resources.ApplyResources(this.tbmNikkei, "tbmNikkei");
			this.tbmNikkei.Name = "tbmNikkei";
			this.tbmNikkei.Click += new System.EventHandler(this.tbmNikkei_Click);
			// 
			// tbmGekkei
			// 
			this.tbmGekkei.Image = global::mom10.Properties.Resources._02sht_01gekkei3;
			resources.ApplyResources(this.tbmGekkei, "tbmGekkei");
			this.tbmGekkei.Name = "tbmGekkei";
			this.tbmGekkei.Click += new System.EventHandler(this.tbmGekkei_Click);
			// 
			// tbmNenkei
			// 
			this.tbmNenkei.Image = global::mom10.Properties.Resources._02sht_02nenkei33;
			this.tbmNenkei.Name = "tbmNenkei";
			resources.ApplyResources(this.tbmNenkei, "tbmNenkei");
			this.tbmNenkei.Click += new System.EventHandler(this.tbmNenkei_Click);
			// 
			// tbmBudgets
			// 
			this.tbmBudgets.Image = global::mom10.Properties.Resources._02sht_03yosan3;
			this.tbmBudgets.Name = "tbmBudgets";
			resources.ApplyResources(this.tbmBudgets, "tbmBudgets");
			this.tbmBudgets.Click += new System.EventHandler(this.tbModeBudgets_Click);
			// 
			// tbmShindan
			// 
			this.tbmShindan.Image = global::mom10.Properties.Resources._02sht_04shindan3;
			this.tbmShindan.Name = "tbmShindan";
			resources.ApplyResources(this.tbmShindan, "tbmShindan");
			this.tbmShindan.Click += new System.EventHandler(this.tbmShindan_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// tbCalenLabel
			// 
			this.tbCalenLabel.BackColor = System.Drawing.Color.Aqua;
			this.tbCalenLabel.Name = "tbCalenLabel";
			resources.ApplyResources(this.tbCalenLabel, "tbCalenLabel");
			// 
			// tbbEvent
			// 
			resources.ApplyResources(this.tbbEvent, "tbbEvent");
			this.tbbEvent.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbbEvent.Image = global::mom10.Properties.Resources._06etc_00event3;
			this.tbbEvent.Name = "tbbEvent";
			this.tbbEvent.Click += new System.EventHandler(this.tbbEvent_Click);
			// 
			// tbModeShindan
			// 
			this.tbModeShindan.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			resources.ApplyResources(this.tbModeShindan, "tbModeShindan");
			this.tbModeShindan.Image = global::mom10.Properties.Resources._02sht_04shindan3;
			this.tbModeShindan.Name = "tbModeShindan";
			this.tbModeShindan.Click += new System.EventHandler(this.tbModeShindan_Click);
			// 
			// tbModeBudgets
			// 
			this.tbModeBudgets.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			resources.ApplyResources(this.tbModeBudgets, "tbModeBudgets");
			this.tbModeBudgets.Image = global::mom10.Properties.Resources._02sht_03yosan3;
			this.tbModeBudgets.Name = "tbModeBudgets";
			this.tbModeBudgets.Click += new System.EventHandler(this.tbModeBudgets_Click);
			// 
			// tbModeYear
			// 
			this.tbModeYear.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			resources.ApplyResources(this.tbModeYear, "tbModeYear");
			this.tbModeYear.Image = global::mom10.Properties.Resources._02sht_02nenkei33;
			this.tbModeYear.Name = "tbModeYear";
			this.tbModeYear.Click += new System.EventHandler(this.tbModeYear_Click);
			// 
			// tbModeMon
			// 
			this.tbModeMon.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			resources.ApplyResources(this.tbModeMon, "tbModeMon");
			this.tbModeMon.Image = global::mom10.Properties.Resources._02sht_01gekkei3;
			this.tbModeMon.Name = "tbModeMon";
			this.tbModeMon.Click += new System.EventHandler(this.tbModeMon_Click);
			// 
			// tbModeWeek
			// 
			this.tbModeWeek.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			resources.ApplyResources(this.tbModeWeek, "tbModeWeek");
			this.tbModeWeek.Image = global::mom10.Properties.Resources._02sht_00nikkei3;
			this.tbModeWeek.Name = "tbModeWeek";
			this.tbModeWeek.Click += new System.EventHandler(this.tbModeWeek_Click);
			// 
			// tbModeCalen
			// 
			this.tbModeCalen.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			resources.ApplyResources(this.tbModeCalen, "tbModeCalen");
			this.tbModeCalen.BackgroundImage = global::mom10.Properties.Resources.modetabbg0;
			this.tbModeCalen.Image = global::mom10.Properties.Resources._02sht_06calen3;
			this.tbModeCalen.Name = "tbModeCalen";
			this.tbModeCalen.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
			this.tbModeCalen.Click += new System.EventHandler(this.tbModeCalen_Click);
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile,
            this.表示VToolStripMenuItem,
            this.入力編集画面ToolStripMenuItem,
            this.明細一覧ToolStripMenuItem,
            this.mnuFunc,
            this.環境設定SToolStripMenuItem,
            this.mnuHelp0,
            this.mnuToolbarShow});
			resources.ApplyResources(this.menuStrip1, "menuStrip1");
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.ShowItemToolTips = true;
			// 
			// mnuFile
			// 
			this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuData,
            this.mnuNewData,
            this.toolStripMenuItem1,
            this.mnuDataDel,
            this.mnuDataFolder,
            this.toolStripMenuItem3,
            this.mnuDataBackup,
            this.mnuRestore,
            this.mnuImport,
            this.mnuRPoint,
            this.mnuExport,
            this.toolStripMenuItem4,
            this.mnuRecalc,
            this.toolStripMenuItem5,
            this.mnuExit});
			this.mnuFile.Name = "mnuFile";
			resources.ApplyResources(this.mnuFile, "mnuFile");
			// 
			// mnuData
			// 
			this.mnuData.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem2});
			this.mnuData.Name = "mnuData";
			resources.ApplyResources(this.mnuData, "mnuData");
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
			// 
			// mnuNewData
			// 
			this.mnuNewData.Name = "mnuNewData";
			resources.ApplyResources(this.mnuNewData, "mnuNewData");
			this.mnuNewData.Click += new System.EventHandler(this.mnuNewData_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
			// 
			// mnuDataDel
			// 
			this.mnuDataDel.Name = "mnuDataDel";
			resources.ApplyResources(this.mnuDataDel, "mnuDataDel");
			this.mnuDataDel.Click += new System.EventHandler(this.mnuDataDel_Click);
			// 
			// mnuDataFolder
			// 
			this.mnuDataFolder.Name = "mnuDataFolder";
			resources.ApplyResources(this.mnuDataFolder, "mnuDataFolder");
			this.mnuDataFolder.Click += new System.EventHandler(this.mnuDataFolder_Click);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
			// 
			// mnuDataBackup
			// 
			this.mnuDataBackup.Name = "mnuDataBackup";
			resources.ApplyResources(this.mnuDataBackup, "mnuDataBackup");
			this.mnuDataBackup.Click += new System.EventHandler(this.mnuDataBackup_Click);
			// 
			// mnuRestore
			// 
			this.mnuRestore.Name = "mnuRestore";
			resources.ApplyResources(this.mnuRestore, "mnuRestore");
			this.mnuRestore.Click += new System.EventHandler(this.mnuRestore_Click);
			// 
			// mnuImport
			// 
			this.mnuImport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFelica,
            this.mnuLine,
            this.mnuCsvimport,
            this.mnuOfxImport});
			this.mnuImport.Name = "mnuImport";
			resources.ApplyResources(this.mnuImport, "mnuImport");
			// 
			// mnuFelica
			// 
			this.mnuFelica.Name = "mnuFelica";
			resources.ApplyResources(this.mnuFelica, "mnuFelica");
			this.mnuFelica.Tag = "FeliCa";
			this.mnuFelica.Click += new System.EventHandler(this.mnuFelica_Click);
			// 
			// mnuLine
			// 
			this.mnuLine.Name = "mnuLine";
			resources.ApplyResources(this.mnuLine, "mnuLine");
			this.mnuLine.Tag = "LINE";
			this.mnuLine.Click += new System.EventHandler(this.mnuLine_Click);
			// 
			// mnuCsvimport
			// 
			this.mnuCsvimport.Name = "mnuCsvimport";
			resources.ApplyResources(this.mnuCsvimport, "mnuCsvimport");
			this.mnuCsvimport.Tag = "CSV";
			this.mnuCsvimport.Click += new System.EventHandler(this.mnuCsvimport_Click);
			// 
			// mnuOfxImport
			// 
			this.mnuOfxImport.Name = "mnuOfxImport";
			resources.ApplyResources(this.mnuOfxImport, "mnuOfxImport");
			this.mnuOfxImport.Tag = "OFX";
			this.mnuOfxImport.Click += new System.EventHandler(this.mnuOfxImport_Click);
			// 
			// mnuRPoint
			// 
			this.mnuRPoint.Name = "mnuRPoint";
			resources.ApplyResources(this.mnuRPoint, "mnuRPoint");
			this.mnuRPoint.Click += new System.EventHandler(this.mnuRPoint_Click);
			// 
			// mnuExport
			// 
			this.mnuExport.Name = "mnuExport";
			resources.ApplyResources(this.mnuExport, "mnuExport");
			this.mnuExport.Click += new System.EventHandler(this.mnuExport_Click);
			// 
			// toolStripMenuItem4
			// 
			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			resources.ApplyResources(this.toolStripMenuItem4, "toolStripMenuItem4");
			// 
			// mnuRecalc
			// 
			this.mnuRecalc.Name = "mnuRecalc";
			resources.ApplyResources(this.mnuRecalc, "mnuRecalc");
			this.mnuRecalc.Click += new System.EventHandler(this.mnuRecalc_Click);
			// 
			// toolStripMenuItem5
			// 
			this.toolStripMenuItem5.Name = "toolStripMenuItem5";
			resources.ApplyResources(this.toolStripMenuItem5, "toolStripMenuItem5");
			// 
			// mnuExit
			// 
			this.mnuExit.Name = "mnuExit";
			resources.ApplyResources(this.mnuExit, "mnuExit");
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// 表示VToolStripMenuItem
			// 
			this.表示VToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuModeCalen,
            this.mnuModeWeek,
            this.mnuModeMonth,
            this.mnuModeYear,
            this.mnuModeBudgets,
            this.mnuModeDiag,
            this.toolStripMenuItem12,
            this.mnuSubTotalDisp,
            this.mnuMonthDispFix,
            this.mnuYearLine,
            this.toolStripMenuItem13,
            this.mnuToolBarMode,
            this.mnuDiaryDisp,
            this.toolStripMenuItem14,
            this.mnuColWInit,
            this.toolStripMenuItem15,
            this.mnuToolbarSetup});
			this.表示VToolStripMenuItem.Name = "表示VToolStripMenuItem";
			resources.ApplyResources(this.表示VToolStripMenuItem, "表示VToolStripMenuItem");
			// 
			// mnuModeCalen
			// 
			this.mnuModeCalen.Name = "mnuModeCalen";
			resources.ApplyResources(this.mnuModeCalen, "mnuModeCalen");
			this.mnuModeCalen.Click += new System.EventHandler(this.mnuModeCalen_Click);
			// 
			// mnuModeWeek
			// 
			this.mnuModeWeek.Name = "mnuModeWeek";
			resources.ApplyResources(this.mnuModeWeek, "mnuModeWeek");
			this.mnuModeWeek.Click += new System.EventHandler(this.mnuModeWeek_Click);
			// 
			// mnuModeMonth
			// 
			this.mnuModeMonth.Name = "mnuModeMonth";
			resources.ApplyResources(this.mnuModeMonth, "mnuModeMonth");
			this.mnuModeMonth.Click += new System.EventHandler(this.mnuModeMonth_Click);
			// 
			// mnuModeYear
			// 
			this.mnuModeYear.Name = "mnuModeYear";
			resources.ApplyResources(this.mnuModeYear, "mnuModeYear");
			this.mnuModeYear.Click += new System.EventHandler(this.mnuModeYear_Click);
			// 
			// mnuModeBudgets
			// 
			this.mnuModeBudgets.Name = "mnuModeBudgets";
			resources.ApplyResources(this.mnuModeBudgets, "mnuModeBudgets");
			this.mnuModeBudgets.Click += new System.EventHandler(this.mnuModeBudgets_Click);
			// 
			// mnuModeDiag
			// 
			this.mnuModeDiag.Name = "mnuModeDiag";
			resources.ApplyResources(this.mnuModeDiag, "mnuModeDiag");
			this.mnuModeDiag.Click += new System.EventHandler(this.mnuModeDiag_Click);
			// 
			// toolStripMenuItem12
			// 
			this.toolStripMenuItem12.Name = "toolStripMenuItem12";
			resources.ApplyResources(this.toolStripMenuItem12, "toolStripMenuItem12");
			// 
			// mnuSubTotalDisp
			// 
			this.mnuSubTotalDisp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem16,
            this.mnuInoutTotal,
            this.mnuGenkinTotal,
            this.mnuAllBankTotal,
            this.mnuAllEmoney,
            this.mnuAllTotal});
			this.mnuSubTotalDisp.Name = "mnuSubTotalDisp";
			resources.ApplyResources(this.mnuSubTotalDisp, "mnuSubTotalDisp");
			// 
			// toolStripMenuItem16
			// 
			this.toolStripMenuItem16.Name = "toolStripMenuItem16";
			resources.ApplyResources(this.toolStripMenuItem16, "toolStripMenuItem16");
			// 
			// mnuInoutTotal
			// 
			this.mnuInoutTotal.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuInoutTotalW,
            this.mnuInoutTotalA});
			this.mnuInoutTotal.Name = "mnuInoutTotal";
			resources.ApplyResources(this.mnuInoutTotal, "mnuInoutTotal");
			// 
			// mnuInoutTotalW
			// 
			this.mnuInoutTotalW.Name = "mnuInoutTotalW";
			resources.ApplyResources(this.mnuInoutTotalW, "mnuInoutTotalW");
			this.mnuInoutTotalW.Click += new System.EventHandler(this.mnuInoutTotalW_Click);
			// 
			// mnuInoutTotalA
			// 
			this.mnuInoutTotalA.Name = "mnuInoutTotalA";
			resources.ApplyResources(this.mnuInoutTotalA, "mnuInoutTotalA");
			this.mnuInoutTotalA.Click += new System.EventHandler(this.mnuInoutTotalA_Click);
			// 
			// mnuGenkinTotal
			// 
			this.mnuGenkinTotal.Name = "mnuGenkinTotal";
			resources.ApplyResources(this.mnuGenkinTotal, "mnuGenkinTotal");
			this.mnuGenkinTotal.Click += new System.EventHandler(this.mnuGenkinTotal_Click);
			// 
			// mnuAllBankTotal
			// 
			this.mnuAllBankTotal.Name = "mnuAllBankTotal";
			resources.ApplyResources(this.mnuAllBankTotal, "mnuAllBankTotal");
			this.mnuAllBankTotal.Click += new System.EventHandler(this.mnuAllBankTotal_Click);
			// 
			// mnuAllEmoney
			// 
			this.mnuAllEmoney.Name = "mnuAllEmoney";
			resources.ApplyResources(this.mnuAllEmoney, "mnuAllEmoney");
			this.mnuAllEmoney.Click += new System.EventHandler(this.mnuAllEmoney_Click);
			// 
			// mnuAllTotal
			// 
			this.mnuAllTotal.Name = "mnuAllTotal";
			resources.ApplyResources(this.mnuAllTotal, "mnuAllTotal");
			this.mnuAllTotal.Click += new System.EventHandler(this.mnuAllTotal_Click);
			// 
			// mnuMonthDispFix
			// 
			this.mnuMonthDispFix.Name = "mnuMonthDispFix";
			resources.ApplyResources(this.mnuMonthDispFix, "mnuMonthDispFix");
			this.mnuMonthDispFix.Click += new System.EventHandler(this.mnuMonthDispFix_Click);
			// 
			// mnuYearLine
			// 
			this.mnuYearLine.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuYearDisp5,
            this.mnuYearDisp7,
            this.mnuYearDisp10});
			this.mnuYearLine.Name = "mnuYearLine";
			resources.ApplyResources(this.mnuYearLine, "mnuYearLine");
			// 
			// mnuYearDisp5
			// 
			this.mnuYearDisp5.Name = "mnuYearDisp5";
			resources.ApplyResources(this.mnuYearDisp5, "mnuYearDisp5");
			this.mnuYearDisp5.Click += new System.EventHandler(this.mnuYearDisp5_Click);
			// 
			// mnuYearDisp7
			// 
			this.mnuYearDisp7.Name = "mnuYearDisp7";
			resources.ApplyResources(this.mnuYearDisp7, "mnuYearDisp7");
			this.mnuYearDisp7.Click += new System.EventHandler(this.mnuYearDisp7_Click);
			// 
			// mnuYearDisp10
			// 
			this.mnuYearDisp10.Name = "mnuYearDisp10";
			resources.ApplyResources(this.mnuYearDisp10, "mnuYearDisp10");
			this.mnuYearDisp10.Click += new System.EventHandler(this.mnuYearDisp10_Click);
			// 
			// toolStripMenuItem13
			// 
			this.toolStripMenuItem13.Name = "toolStripMenuItem13";
			resources.ApplyResources(this.toolStripMenuItem13, "toolStripMenuItem13");
			// 
			// mnuToolBarMode
			// 
			this.mnuToolBarMode.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuToolbarNon,
            this.mnuToolbarIcon,
            this.mnuToolbarW});
			this.mnuToolBarMode.Name = "mnuToolBarMode";
			resources.ApplyResources(this.mnuToolBarMode, "mnuToolBarMode");
			// 
			// mnuToolbarNon
			// 
			this.mnuToolbarNon.Name = "mnuToolbarNon";
			resources.ApplyResources(this.mnuToolbarNon, "mnuToolbarNon");
			this.mnuToolbarNon.Click += new System.EventHandler(this.mnuToolbarNon_Click);
			// 
			// mnuToolbarIcon
			// 
			this.mnuToolbarIcon.Name = "mnuToolbarIcon";
			resources.ApplyResources(this.mnuToolbarIcon, "mnuToolbarIcon");
			this.mnuToolbarIcon.Click += new System.EventHandler(this.mnuToolbarIcon_Click);
			// 
			// mnuToolbarW
			// 
			this.mnuToolbarW.Name = "mnuToolbarW";
			resources.ApplyResources(this.mnuToolbarW, "mnuToolbarW");
			this.mnuToolbarW.Click += new System.EventHandler(this.mnuToolbarW_Click);
			// 
			// mnuDiaryDisp
			// 
			this.mnuDiaryDisp.Name = "mnuDiaryDisp";
			resources.ApplyResources(this.mnuDiaryDisp, "mnuDiaryDisp");
			this.mnuDiaryDisp.Click += new System.EventHandler(this.mnuDiaryDisp_Click);
			// 
			// toolStripMenuItem14
			// 
			this.toolStripMenuItem14.Name = "toolStripMenuItem14";
			resources.ApplyResources(this.toolStripMenuItem14, "toolStripMenuItem14");
			// 
			// mnuColWInit
			// 
			this.mnuColWInit.Name = "mnuColWInit";
			resources.ApplyResources(this.mnuColWInit, "mnuColWInit");
			this.mnuColWInit.Click += new System.EventHandler(this.mnuColWInit_Click);
			// 
			// toolStripMenuItem15
			// 
			this.toolStripMenuItem15.Name = "toolStripMenuItem15";
			resources.ApplyResources(this.toolStripMenuItem15, "toolStripMenuItem15");
			// 
			// mnuToolbarSetup
			// 
			this.mnuToolbarSetup.Name = "mnuToolbarSetup";
			resources.ApplyResources(this.mnuToolbarSetup, "mnuToolbarSetup");
			this.mnuToolbarSetup.Click += new System.EventHandler(this.mnuToolbarSetup_Click);
			// 
			// 入力編集画面ToolStripMenuItem
			// 
			this.入力編集画面ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuReceipt,
            this.mnuIncome,
            this.mnuMonAuto,
            this.mnuMacro,
            this.mnuMove,
            this.mnuZanset});
			this.入力編集画面ToolStripMenuItem.Name = "入力編集画面ToolStripMenuItem";
			resources.ApplyResources(this.入力編集画面ToolStripMenuItem, "入力編集画面ToolStripMenuItem");
			// 
			// mnuReceipt
			// 
			this.mnuReceipt.Name = "mnuReceipt";
			resources.ApplyResources(this.mnuReceipt, "mnuReceipt");
			this.mnuReceipt.Click += new System.EventHandler(this.mnuReceipt_Click);
			// 
			// mnuIncome
			// 
			this.mnuIncome.Name = "mnuIncome";
			resources.ApplyResources(this.mnuIncome, "mnuIncome");
			this.mnuIncome.Click += new System.EventHandler(this.mnuIncome_Click);
			// 
			// mnuMonAuto
			// 
			this.mnuMonAuto.Name = "mnuMonAuto";
			resources.ApplyResources(this.mnuMonAuto, "mnuMonAuto");
			this.mnuMonAuto.Click += new System.EventHandler(this.mnuMonAuto_Click);
			// 
			// mnuMacro
			// 
			this.mnuMacro.Name = "mnuMacro";
			resources.ApplyResources(this.mnuMacro, "mnuMacro");
			this.mnuMacro.Click += new System.EventHandler(this.mnuMacro_Click);
			// 
			// mnuMove
			// 
			this.mnuMove.Name = "mnuMove";
			resources.ApplyResources(this.mnuMove, "mnuMove");
			this.mnuMove.Click += new System.EventHandler(this.mnuMove_Click);
			// 
			// mnuZanset
			// 
			this.mnuZanset.Name = "mnuZanset";
			resources.ApplyResources(this.mnuZanset, "mnuZanset");
			this.mnuZanset.Click += new System.EventHandler(this.mnuZanset_Click);
			// 
			// 明細一覧ToolStripMenuItem
			// 
			this.明細一覧ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuAccBook,
            this.mnuAccBookCash,
            this.mnuAccBookBank,
            this.mnuAccBookEmoney,
            this.mnuAccBookCard,
            this.toolStripMenuItem11,
            this.mnuBankDetail,
            this.mnuCardCheck,
            this.mnuBankTotal});
			this.明細一覧ToolStripMenuItem.Name = "明細一覧ToolStripMenuItem";
			resources.ApplyResources(this.明細一覧ToolStripMenuItem, "明細一覧ToolStripMenuItem");
			// 
			// mnuAccBook
			// 
			this.mnuAccBook.Name = "mnuAccBook";
			resources.ApplyResources(this.mnuAccBook, "mnuAccBook");
			this.mnuAccBook.Click += new System.EventHandler(this.mnuAccBook_Click);
			// 
			// mnuAccBookCash
			// 
			this.mnuAccBookCash.Name = "mnuAccBookCash";
			resources.ApplyResources(this.mnuAccBookCash, "mnuAccBookCash");
			this.mnuAccBookCash.Click += new System.EventHandler(this.mnuAccBookCash_Click);
			// 
			// mnuAccBookBank
			// 
			this.mnuAccBookBank.Name = "mnuAccBookBank";
			resources.ApplyResources(this.mnuAccBookBank, "mnuAccBookBank");
			this.mnuAccBookBank.Click += new System.EventHandler(this.mnuAccBookBank_Click);
			// 
			// mnuAccBookEmoney
			// 
			this.mnuAccBookEmoney.Name = "mnuAccBookEmoney";
			resources.ApplyResources(this.mnuAccBookEmoney, "mnuAccBookEmoney");
			this.mnuAccBookEmoney.Click += new System.EventHandler(this.mnuAccBookEmoney_Click);
			// 
			// mnuAccBookCard
			// 
			this.mnuAccBookCard.Name = "mnuAccBookCard";
			resources.ApplyResources(this.mnuAccBookCard, "mnuAccBookCard");
			this.mnuAccBookCard.Click += new System.EventHandler(this.mnuAccBookCard_Click);
			// 
			// toolStripMenuItem11
			// 
			this.toolStripMenuItem11.Name = "toolStripMenuItem11";
			resources.ApplyResources(this.toolStripMenuItem11, "toolStripMenuItem11");
			// 
			// mnuBankDetail
			// 
			this.mnuBankDetail.Name = "mnuBankDetail";
			resources.ApplyResources(this.mnuBankDetail, "mnuBankDetail");
			this.mnuBankDetail.Click += new System.EventHandler(this.mnuBankDetail_Click);
			// 
			// mnuCardCheck
			// 
			this.mnuCardCheck.Name = "mnuCardCheck";
			resources.ApplyResources(this.mnuCardCheck, "mnuCardCheck");
			this.mnuCardCheck.Click += new System.EventHandler(this.mnuCardCheck_Click);
			// 
			// mnuBankTotal
			// 
			this.mnuBankTotal.Name = "mnuBankTotal";
			resources.ApplyResources(this.mnuBankTotal, "mnuBankTotal");
			this.mnuBankTotal.Click += new System.EventHandler(this.mnuBankTotal_Click);
			// 
			// mnuFunc
			// 
			this.mnuFunc.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuShopCalc,
            this.mnuBottomPrice,
            this.mnuUsedMemo,
            this.mnuSalary,
            this.mnuGraph,
            this.mnuMemoMail,
            this.toolStripMenuItem10,
            this.mnuMomCalc,
            this.mnuMemoNote,
            this.mnuDiary,
            this.mnuYearEvents,
            this.toolStripMenuItem22,
            this.mnuPrint});
			this.mnuFunc.Name = "mnuFunc";
			resources.ApplyResources(this.mnuFunc, "mnuFunc");
			// 
			// mnuShopCalc
			// 
			this.mnuShopCalc.Name = "mnuShopCalc";
			resources.ApplyResources(this.mnuShopCalc, "mnuShopCalc");
			this.mnuShopCalc.Click += new System.EventHandler(this.mnuShopCalc_Click);
			// 
			// mnuBottomPrice
			// 
			this.mnuBottomPrice.Name = "mnuBottomPrice";
			resources.ApplyResources(this.mnuBottomPrice, "mnuBottomPrice");
			this.mnuBottomPrice.Click += new System.EventHandler(this.mnuBottomPrice_Click);
			// 
			// mnuUsedMemo
			// 
			this.mnuUsedMemo.Name = "mnuUsedMemo";
			resources.ApplyResources(this.mnuUsedMemo, "mnuUsedMemo");
			this.mnuUsedMemo.Click += new System.EventHandler(this.mnuUsedMemo_Click);
			// 
			// mnuSalary
			// 
			this.mnuSalary.Name = "mnuSalary";
			resources.ApplyResources(this.mnuSalary, "mnuSalary");
			this.mnuSalary.Click += new System.EventHandler(this.mnuSalary_Click);
			// 
			// mnuGraph
			// 
			this.mnuGraph.Name = "mnuGraph";
			resources.ApplyResources(this.mnuGraph, "mnuGraph");
			this.mnuGraph.Click += new System.EventHandler(this.mnuGraph_Click);
			// 
			// mnuMemoMail
			// 
			this.mnuMemoMail.Name = "mnuMemoMail";
			resources.ApplyResources(this.mnuMemoMail, "mnuMemoMail");
			this.mnuMemoMail.Click += new System.EventHandler(this.mnuMemoMail_Click);
			// 
			// toolStripMenuItem10
			// 
			this.toolStripMenuItem10.Name = "toolStripMenuItem10";
			resources.ApplyResources(this.toolStripMenuItem10, "toolStripMenuItem10");
			// 
			// mnuMomCalc
			// 
			this.mnuMomCalc.Name = "mnuMomCalc";
			resources.ApplyResources(this.mnuMomCalc, "mnuMomCalc");
			this.mnuMomCalc.Click += new System.EventHandler(this.mnuMomCalc_Click);
			// 
			// mnuMemoNote
			// 
			this.mnuMemoNote.Name = "mnuMemoNote";
			resources.ApplyResources(this.mnuMemoNote, "mnuMemoNote");
			this.mnuMemoNote.Click += new System.EventHandler(this.mnuMemoNote_Click);
			// 
			// mnuDiary
			// 
			this.mnuDiary.Name = "mnuDiary";
			resources.ApplyResources(this.mnuDiary, "mnuDiary");
			this.mnuDiary.Click += new System.EventHandler(this.mnuDiary_Click);
			// 
			// mnuYearEvents
			// 
			this.mnuYearEvents.Name = "mnuYearEvents";
			resources.ApplyResources(this.mnuYearEvents, "mnuYearEvents");
			this.mnuYearEvents.Click += new System.EventHandler(this.mnuYearEvents_Click);
			// 
			// toolStripMenuItem22
			// 
			this.toolStripMenuItem22.Name = "toolStripMenuItem22";
			resources.ApplyResources(this.toolStripMenuItem22, "toolStripMenuItem22");
			// 
			// mnuPrint
			// 
			this.mnuPrint.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuPrintScreen,
            this.mnuPrintMonth,
            this.mnuPrintYear});
			this.mnuPrint.Name = "mnuPrint";
			resources.ApplyResources(this.mnuPrint, "mnuPrint");
			// 
			// mnuPrintScreen
			// 
			this.mnuPrintScreen.Name = "mnuPrintScreen";
			resources.ApplyResources(this.mnuPrintScreen, "mnuPrintScreen");
			this.mnuPrintScreen.Click += new System.EventHandler(this.mnuPrintScreen_Click);
			// 
			// mnuPrintMonth
			// 
			this.mnuPrintMonth.Name = "mnuPrintMonth";
			resources.ApplyResources(this.mnuPrintMonth, "mnuPrintMonth");
			this.mnuPrintMonth.Click += new System.EventHandler(this.mnuPrintMonth_Click);
			// 
			// mnuPrintYear
			// 
			this.mnuPrintYear.Name = "mnuPrintYear";
			resources.ApplyResources(this.mnuPrintYear, "mnuPrintYear");
			this.mnuPrintYear.Click += new System.EventHandler(this.mnuPrintYear_Click);
			// 
			// 環境設定SToolStripMenuItem
			// 
			this.環境設定SToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSystemData,
            this.mnuSystemKomoku,
            this.mnuSystemBank,
            this.mnuSystemEmoney,
            this.mnuSystemCard,
            this.mnuSystemHinmei,
            this.mnuSystemShop,
            this.toolStripMenuItem9,
            this.mnuSystemAny});
			this.環境設定SToolStripMenuItem.Name = "環境設定SToolStripMenuItem";
			resources.ApplyResources(this.環境設定SToolStripMenuItem, "環境設定SToolStripMenuItem");
			// 
			// mnuSystemData
			// 
			this.mnuSystemData.Name = "mnuSystemData";
			resources.ApplyResources(this.mnuSystemData, "mnuSystemData");
			this.mnuSystemData.Click += new System.EventHandler(this.mnuSystemData_Click);
			// 
			// mnuSystemKomoku
			// 
			this.mnuSystemKomoku.Name = "mnuSystemKomoku";
			resources.ApplyResources(this.mnuSystemKomoku, "mnuSystemKomoku");
			this.mnuSystemKomoku.Click += new System.EventHandler(this.mnuSystemKomoku_Click);
			// 
			// mnuSystemBank
			// 
			this.mnuSystemBank.Name = "mnuSystemBank";
			resources.ApplyResources(this.mnuSystemBank, "mnuSystemBank");
			this.mnuSystemBank.Click += new System.EventHandler(this.mnuSystemBank_Click);
			// 
			// mnuSystemEmoney
			// 
			this.mnuSystemEmoney.Name = "mnuSystemEmoney";
			resources.ApplyResources(this.mnuSystemEmoney, "mnuSystemEmoney");
			this.mnuSystemEmoney.Click += new System.EventHandler(this.mnuSystemEmoney_Click);
			// 
			// mnuSystemCard
			// 
			this.mnuSystemCard.Name = "mnuSystemCard";
			resources.ApplyResources(this.mnuSystemCard, "mnuSystemCard");
			this.mnuSystemCard.Click += new System.EventHandler(this.mnuSystemCard_Click);
			// 
			// mnuSystemHinmei
			// 
			this.mnuSystemHinmei.Name = "mnuSystemHinmei";
			resources.ApplyResources(this.mnuSystemHinmei, "mnuSystemHinmei");
			this.mnuSystemHinmei.Click += new System.EventHandler(this.mnuSystemHinmei_Click);
			// 
			// mnuSystemShop
			// 
			this.mnuSystemShop.Name = "mnuSystemShop";
			resources.ApplyResources(this.mnuSystemShop, "mnuSystemShop");
			this.mnuSystemShop.Click += new System.EventHandler(this.mnuSystemShop_Click);
			// 
			// toolStripMenuItem9
			// 
			this.toolStripMenuItem9.Name = "toolStripMenuItem9";
			resources.ApplyResources(this.toolStripMenuItem9, "toolStripMenuItem9");
			// 
			// mnuSystemAny
			// 
			this.mnuSystemAny.Name = "mnuSystemAny";
			resources.ApplyResources(this.mnuSystemAny, "mnuSystemAny");
			this.mnuSystemAny.Click += new System.EventHandler(this.mnuSystemAny_Click);
			// 
			// mnuHelp0
			// 
			this.mnuHelp0.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuHelpIndex,
            this.mnuHelp,
            this.toolStripMenuItem6,
            this.mnuUserRegst,
            this.mnuUpdate,
            this.mnuAutoUpdate,
            this.toolStripMenuItem7,
            this.mnuHomepage,
            this.mnuHomepageQA,
            this.toolStripMenuItem8,
            this.mnuAbout});
			this.mnuHelp0.Name = "mnuHelp0";
			resources.ApplyResources(this.mnuHelp0, "mnuHelp0");
			// 
			// mnuHelpIndex
			// 
			this.mnuHelpIndex.Name = "mnuHelpIndex";
			resources.ApplyResources(this.mnuHelpIndex, "mnuHelpIndex");
			this.mnuHelpIndex.Click += new System.EventHandler(this.mnuHelpIndex_Click);
			// 
			// mnuHelp
			// 
			this.mnuHelp.Name = "mnuHelp";
			resources.ApplyResources(this.mnuHelp, "mnuHelp");
			this.mnuHelp.Click += new System.EventHandler(this.mnuHelp_Click);
			// 
			// toolStripMenuItem6
			// 
			this.toolStripMenuItem6.Name = "toolStripMenuItem6";
			resources.ApplyResources(this.toolStripMenuItem6, "toolStripMenuItem6");
			// 
			// mnuUserRegst
			// 
			this.mnuUserRegst.Name = "mnuUserRegst";
			resources.ApplyResources(this.mnuUserRegst, "mnuUserRegst");
			this.mnuUserRegst.Click += new System.EventHandler(this.mnuUserRegst_Click);
			// 
			// mnuUpdate
			// 
			this.mnuUpdate.Name = "mnuUpdate";
			resources.ApplyResources(this.mnuUpdate, "mnuUpdate");
			this.mnuUpdate.Click += new System.EventHandler(this.mnuUpdate_Click);
			// 
			// mnuAutoUpdate
			// 
			this.mnuAutoUpdate.Name = "mnuAutoUpdate";
			resources.ApplyResources(this.mnuAutoUpdate, "mnuAutoUpdate");
			this.mnuAutoUpdate.Click += new System.EventHandler(this.mnuAutoUpdate_Click);
			// 
			// toolStripMenuItem7
			// 
			this.toolStripMenuItem7.Name = "toolStripMenuItem7";
			resources.ApplyResources(this.toolStripMenuItem7, "toolStripMenuItem7");
			// 
			// mnuHomepage
			// 
			this.mnuHomepage.Name = "mnuHomepage";
			resources.ApplyResources(this.mnuHomepage, "mnuHomepage");
			this.mnuHomepage.Click += new System.EventHandler(this.mnuHomepage_Click);
			// 
			// mnuHomepageQA
			// 
			this.mnuHomepageQA.Name = "mnuHomepageQA";
			resources.ApplyResources(this.mnuHomepageQA, "mnuHomepageQA");
			this.mnuHomepageQA.Click += new System.EventHandler(this.mnuHomepageQA_Click);
			// 
			// toolStripMenuItem8
			// 
			this.toolStripMenuItem8.Name = "toolStripMenuItem8";
			resources.ApplyResources(this.toolStripMenuItem8, "toolStripMenuItem8");
			// 
			// mnuAbout
			// 
			this.mnuAbout.Name = "mnuAbout";
			resources.ApplyResources(this.mnuAbout, "mnuAbout");
			this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
			// 
			// mnuToolbarShow
			// 
			this.mnuToolbarShow.Name = "mnuToolbarShow";
			resources.ApplyResources(this.mnuToolbarShow, "mnuToolbarShow");
			this.mnuToolbarShow.Click += new System.EventHandler(this.mnuToolbarShow_Click);
			// 
			// mnuPopupBudgetCopy
			// 
			this.mnuPopupBudgetCopy.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuPopupBudgetCopyMBB,
            this.mnuPopupBudgetCopyYBB,
            this.mnuPopupBudgetsCopyMBT,
            this.mnuPopupBudgetCopyAV});
			this.mnuPopupBudgetCopy.Name = "contextMenuStrip1";
			resources.ApplyResources(this.mnuPopupBudgetCopy, "mnuPopupBudgetCopy");
			// 
			// mnuPopupBudgetCopyMBB
			// 
			this.mnuPopupBudgetCopyMBB.Name = "mnuPopupBudgetCopyMBB";
			resources.ApplyResources(this.mnuPopupBudgetCopyMBB, "mnuPopupBudgetCopyMBB");
			// 
			// mnuPopupBudgetCopyYBB
			// 
			this.mnuPopupBudgetCopyYBB.Name = "mnuPopupBudgetCopyYBB";
			resources.ApplyResources(this.mnuPopupBudgetCopyYBB, "mnuPopupBudgetCopyYBB");
			// 
			// mnuPopupBudgetsCopyMBT
			// 
			this.mnuPopupBudgetsCopyMBT.Name = "mnuPopupBudgetsCopyMBT";
			resources.ApplyResources(this.mnuPopupBudgetsCopyMBT, "mnuPopupBudgetsCopyMBT");
			// 
			// mnuPopupBudgetCopyAV
			// 
			this.mnuPopupBudgetCopyAV.Name = "mnuPopupBudgetCopyAV";
			resources.ApplyResources(this.mnuPopupBudgetCopyAV, "mnuPopupBudgetCopyAV");
			// 
			// timAfterEvent
			// 
			this.timAfterEvent.Interval = 150;
			this.timAfterEvent.Tick += new System.EventHandler(this.timAfterEvent_Tick);
			// 
			// mnuPopupSubTotal
			// 
			this.mnuPopupSubTotal.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuPopupBankDetail,
            this.mnuPopupZanset});
			this.mnuPopupSubTotal.Name = "mnuPopupZanset";
			resources.ApplyResources(this.mnuPopupSubTotal, "mnuPopupSubTotal");
			// 
			// mnuPopupBankDetail
			// 
			this.mnuPopupBankDetail.Name = "mnuPopupBankDetail";
			resources.ApplyResources(this.mnuPopupBankDetail, "mnuPopupBankDetail");
			this.mnuPopupBankDetail.Click += new System.EventHandler(this.mnuPopupBankDetail_Click);
			// 
			// mnuPopupZanset
			// 
			this.mnuPopupZanset.Name = "mnuPopupZanset";
			resources.ApplyResources(this.mnuPopupZanset, "mnuPopupZanset");
			this.mnuPopupZanset.Click += new System.EventHandler(this.mnuPopupZanset_Click);
			// 
			// frmMain
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.toolStripContainer2);
			this.Controls.Add(this.tsMainMode);
			this.Controls.Add(this.tsToolbar);
			this.Controls.Add(this.menuStrip1);
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "frmMain";
			this.Activated += new System.EventHandler(this.frmMain_Activated);
			this.Deactivate += new System.EventHandler(this.frmMain_Deactivate);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.Shown += new System.EventHandler(this.frmMain_Shown);
			this.Resize += new System.EventHandler(this.frmMain_Resize);
			this.toolStripContainer2.ContentPanel.ResumeLayout(false);
			this.toolStripContainer2.ResumeLayout(false);
			this.toolStripContainer2.PerformLayout();
			this.pnlCalen.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ssCalen)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sssC)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ssCalenHead)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sssCalenHead)).EndInit();
			this.pnlBase.ResumeLayout(false);
			this.pnlMain.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.fgDprint)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.fgMain)).EndInit();
			this.pnlSub.ResumeLayout(false);
			this.pnlSub.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.fgSub)).EndInit();
			this.mnuPopupFunc.ResumeLayout(false);
			this.tsToolbar.ResumeLayout(false);
			this.tsToolbar.PerformLayout();
			this.tsMainMode.ResumeLayout(false);
			this.tsMainMode.PerformLayout();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.mnuPopupBudgetCopy.ResumeLayout(false);
			this.mnuPopupSubTotal.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
    }
}
