/*
 * Lays out an eight-tab settings window over a bottom toolbar, sets each grid's column cell types,
 * and wires control events to their handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.FileIO;
using C1.Win.C1Command;
using FarPoint.Win.Spread;
using FarPoint.Win;

namespace mom10
{
	public partial class frmSystem : Form
	{

		/// <summary>
		/// Layout stays suspended and the grids stay in BeginInit until every property is set, then
		/// all are resumed together at the end.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            FarPoint.Win.Spread.CellType.DateTimeCellType dateTimeCellType1 = new FarPoint.Win.Spread.CellType.DateTimeCellType();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSystem));
            GrapeCity.Win.Spread.InputMan.CellType.GcDateTimeCellType ceCutStartDate = new GrapeCity.Win.Spread.InputMan.CellType.GcDateTimeCellType();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateYearFieldInfo dateYearFieldInfo1 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateYearFieldInfo();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralFieldInfo dateLiteralFieldInfo4 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralFieldInfo();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateMonthFieldInfo dateMonthFieldInfo1 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateMonthFieldInfo();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralFieldInfo dateLiteralFieldInfo3 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralFieldInfo();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateDayFieldInfo dateDayFieldInfo1 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateDayFieldInfo();
            GrapeCity.Win.Spread.InputMan.CellType.SideButtonInfo ceCutStartDate_SideButtonInfoEx1 = new GrapeCity.Win.Spread.InputMan.CellType.SideButtonInfo();
            FarPoint.Win.Spread.CellType.DateTimeCellType dateTimeCellType2 = new FarPoint.Win.Spread.CellType.DateTimeCellType();
            FarPoint.Win.Spread.CellType.TextCellType ceMemo = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.CheckBoxCellType ceUseful = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
            FarPoint.Win.Spread.CellType.TextCellType ceUtiwake = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType ceKomSel = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType ceKomNm = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.CheckBoxCellType ceBankSel = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
            FarPoint.Win.Spread.CellType.TextCellType ceBankName = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType ceBankRyaku = new FarPoint.Win.Spread.CellType.TextCellType();
            GrapeCity.Win.Spread.InputMan.CellType.GcDateTimeCellType ceBankDate = new GrapeCity.Win.Spread.InputMan.CellType.GcDateTimeCellType();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateYearFieldInfo dateYearFieldInfo2 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateYearFieldInfo();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralFieldInfo dateLiteralFieldInfo5 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralFieldInfo();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateMonthFieldInfo dateMonthFieldInfo2 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateMonthFieldInfo();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralFieldInfo dateLiteralFieldInfo6 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralFieldInfo();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateDayFieldInfo dateDayFieldInfo2 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateDayFieldInfo();
            GrapeCity.Win.Spread.InputMan.CellType.SideButtonInfo ceBankDate_SideButtonInfoEx1 = new GrapeCity.Win.Spread.InputMan.CellType.SideButtonInfo();
            GrapeCity.Win.Spread.InputMan.CellType.GcNumberCellType ceBankMoney = new GrapeCity.Win.Spread.InputMan.CellType.GcNumberCellType();
            GrapeCity.Win.Spread.InputMan.CellType.SideButtonInfo ceBankMoney_SideButtonInfoEx1 = new GrapeCity.Win.Spread.InputMan.CellType.SideButtonInfo();
            FarPoint.Win.Spread.CellType.TextCellType ceBankMemo = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.CheckBoxCellType ceEmoneySel = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
            FarPoint.Win.Spread.CellType.TextCellType ceEmoneyName = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType ceEmoneyRyaku = new FarPoint.Win.Spread.CellType.TextCellType();
            GrapeCity.Win.Spread.InputMan.CellType.GcDateTimeCellType ceEmoneyBankDate = new GrapeCity.Win.Spread.InputMan.CellType.GcDateTimeCellType();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateYearFieldInfo dateYearFieldInfo3 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateYearFieldInfo();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralFieldInfo dateLiteralFieldInfo7 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralFieldInfo();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateMonthFieldInfo dateMonthFieldInfo3 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateMonthFieldInfo();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralFieldInfo dateLiteralFieldInfo8 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralFieldInfo();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateDayFieldInfo dateDayFieldInfo3 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateDayFieldInfo();
            GrapeCity.Win.Spread.InputMan.CellType.SideButtonInfo ceEmoneyBankDate_SideButtonInfoEx1 = new GrapeCity.Win.Spread.InputMan.CellType.SideButtonInfo();
            GrapeCity.Win.Spread.InputMan.CellType.GcNumberCellType ceEmoneyMoney = new GrapeCity.Win.Spread.InputMan.CellType.GcNumberCellType();
            GrapeCity.Win.Spread.InputMan.CellType.SideButtonInfo ceEmoneyMoney_SideButtonInfoEx1 = new GrapeCity.Win.Spread.InputMan.CellType.SideButtonInfo();
            FarPoint.Win.Spread.CellType.TextCellType ceEmoneyMemo = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType cEmoneyType = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType cEmoneyCardNo = new FarPoint.Win.Spread.CellType.TextCellType();
            GrapeCity.Win.Spread.InputMan.CellType.GcDateTimeCellType ceCardBankDate = new GrapeCity.Win.Spread.InputMan.CellType.GcDateTimeCellType();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateYearFieldInfo dateYearFieldInfo4 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateYearFieldInfo();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralFieldInfo dateLiteralFieldInfo9 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralFieldInfo();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateMonthFieldInfo dateMonthFieldInfo4 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateMonthFieldInfo();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralFieldInfo dateLiteralFieldInfo10 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralFieldInfo();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateDayFieldInfo dateDayFieldInfo4 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateDayFieldInfo();
            GrapeCity.Win.Spread.InputMan.CellType.SideButtonInfo ceCardBankDate_SideButtonInfoEx1 = new GrapeCity.Win.Spread.InputMan.CellType.SideButtonInfo();
            FarPoint.Win.Spread.CellType.ComboBoxCellType ceCardBnk = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
            FarPoint.Win.Spread.CellType.CheckBoxCellType ceCardSel = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
            FarPoint.Win.Spread.CellType.TextCellType ceCardNameCell = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType ceCardRyaku = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType cePropHName = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType cePropShop = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.ComboBoxCellType cePropLmName = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
            FarPoint.Win.Spread.CellType.ComboBoxCellType cePropMmName = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
            FarPoint.Win.Spread.CellType.TextCellType ceShopName = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.ComboBoxCellType ceShopType = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
            FarPoint.Win.Spread.CellType.CheckBoxCellType ceShopMoney = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
            this.tabSystem = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.nmeStartMoney = new mom10.zNumeric();
            this.lblNoRPoint = new System.Windows.Forms.Label();
            this.lblDataFolder = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.chkNewDataHelp = new System.Windows.Forms.CheckBox();
            this.label25 = new System.Windows.Forms.Label();
            this.txtDiaryPass = new System.Windows.Forms.TextBox();
            this.cmbYearTop = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtPass = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.chkAutoBackup = new System.Windows.Forms.CheckBox();
            this.ssCutday = new FarPoint.Win.Spread.FpSpread();
            this.mnuPopup = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuPopupAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPopupEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPopupDel = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuPopupUp = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPopupDown = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuEmoneyNoDel = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEmoneyNoDelSep = new System.Windows.Forms.ToolStripSeparator();
            this.mnuPopupColWInit = new System.Windows.Forms.ToolStripMenuItem();
            this.sssCutday = new FarPoint.Win.Spread.SheetView();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.dteStartday = new C1.Win.C1Input.C1DateEdit();
            this.chkBootData = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtData = new System.Windows.Forms.TextBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.txtKomokuLabel = new System.Windows.Forms.TextBox();
            this.ssMemo = new FarPoint.Win.Spread.FpSpread();
            this.sssMemo = new FarPoint.Win.Spread.SheetView();
            this.ssUtiwake = new FarPoint.Win.Spread.FpSpread();
            this.sssUtiwake = new FarPoint.Win.Spread.SheetView();
            this.ssKomoku = new FarPoint.Win.Spread.FpSpread();
            this.sssKomoku = new FarPoint.Win.Spread.SheetView();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.ssBank = new FarPoint.Win.Spread.FpSpread();
            this.sssBank = new FarPoint.Win.Spread.SheetView();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.pnlEmoney = new System.Windows.Forms.Panel();
            this.btnEmoney = new System.Windows.Forms.Button();
            this.chkEmoney = new System.Windows.Forms.CheckBox();
            this.label27 = new System.Windows.Forms.Label();
            this.ssEmoney = new FarPoint.Win.Spread.FpSpread();
            this.sssEmoney = new FarPoint.Win.Spread.SheetView();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.picArrow = new System.Windows.Forms.PictureBox();
            this.pnlCardDetail = new System.Windows.Forms.Panel();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.ssCardBank = new FarPoint.Win.Spread.FpSpread();
            this.sssCardBank = new FarPoint.Win.Spread.SheetView();
            this.txtCardMemo = new System.Windows.Forms.TextBox();
            this.cmbCalc = new System.Windows.Forms.ComboBox();
            this.cmbMon = new System.Windows.Forms.ComboBox();
            this.cmbCut = new System.Windows.Forms.ComboBox();
            this.txtCardName2 = new System.Windows.Forms.TextBox();
            this.txtCardName = new System.Windows.Forms.TextBox();
            this.ssCard = new FarPoint.Win.Spread.FpSpread();
            this.sssCard = new FarPoint.Win.Spread.SheetView();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.progressBar6 = new System.Windows.Forms.ProgressBar();
            this.ssHinmei = new FarPoint.Win.Spread.FpSpread();
            this.sssHinmei = new FarPoint.Win.Spread.SheetView();
            this.tabPage7 = new System.Windows.Forms.TabPage();
            this.ssShop = new FarPoint.Win.Spread.FpSpread();
            this.sssShop = new FarPoint.Win.Spread.SheetView();
            this.tabPage8 = new System.Windows.Forms.TabPage();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.label26 = new System.Windows.Forms.Label();
            this.picColorSv = new System.Windows.Forms.PictureBox();
            this.picColorHv = new System.Windows.Forms.PictureBox();
            this.label16 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.picColorS = new System.Windows.Forms.PictureBox();
            this.picColorH = new System.Windows.Forms.PictureBox();
            this.fgColor = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.label7 = new System.Windows.Forms.Label();
            this.cmbColor = new System.Windows.Forms.ComboBox();
            this.btnColorIni = new System.Windows.Forms.Button();
            this.btnScreenFont = new System.Windows.Forms.Button();
            this.label21 = new System.Windows.Forms.Label();
            this.btnPrintFont = new System.Windows.Forms.Button();
            this.label22 = new System.Windows.Forms.Label();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.chkMomVoice = new System.Windows.Forms.CheckBox();
            this.chkOpenBGM = new System.Windows.Forms.CheckBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.btnHoliday = new System.Windows.Forms.Button();
            this.cmbWeekTop = new System.Windows.Forms.ComboBox();
            this.cmbBootMode = new System.Windows.Forms.ComboBox();
            this.label17 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.chkHinmeiList = new System.Windows.Forms.CheckBox();
            this.chkHinmeiListSilent = new System.Windows.Forms.CheckBox();
            this.chkShopList = new System.Windows.Forms.CheckBox();
            this.chkShopListSilent = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.chkBankIn = new System.Windows.Forms.CheckBox();
            this.chkBankOut = new System.Windows.Forms.CheckBox();
            this.label24 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cmbBonus2 = new System.Windows.Forms.ComboBox();
            this.cmbBonus1 = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.nmeTax2 = new mom10.zNumeric();
            this.nmeTax1 = new mom10.zNumeric();
            this.cmbTaxMode = new System.Windows.Forms.ComboBox();
            this.label19 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.cmbCalendarYear = new System.Windows.Forms.ComboBox();
            this.pnlToolbar = new System.Windows.Forms.Panel();
            this.lblInitBank = new System.Windows.Forms.Label();
            this.cmbInitBank = new System.Windows.Forms.ComboBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnLabelEdit = new System.Windows.Forms.Button();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.btnDel = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.lblSort = new System.Windows.Forms.Label();
            this.cmbSort = new System.Windows.Forms.ComboBox();
            this.btnExit = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tabSystem.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ssCutday)).BeginInit();
            this.mnuPopup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sssCutday)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dteStartday)).BeginInit();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ssMemo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sssMemo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ssUtiwake)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sssUtiwake)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ssKomoku)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sssKomoku)).BeginInit();
            this.tabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ssBank)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sssBank)).BeginInit();
            this.tabPage4.SuspendLayout();
            this.pnlEmoney.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ssEmoney)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sssEmoney)).BeginInit();
            this.tabPage5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picArrow)).BeginInit();
            this.pnlCardDetail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ssCardBank)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sssCardBank)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ssCard)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sssCard)).BeginInit();
            this.tabPage6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ssHinmei)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sssHinmei)).BeginInit();
            this.tabPage7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ssShop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sssShop)).BeginInit();
            this.tabPage8.SuspendLayout();
            this.groupBox8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picColorSv)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picColorHv)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picColorS)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picColorH)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fgColor)).BeginInit();
            this.groupBox6.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.pnlToolbar.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabSystem
            // 
            this.tabSystem.Controls.Add(this.tabPage1);
            this.tabSystem.Controls.Add(this.tabPage2);
            this.tabSystem.Controls.Add(this.tabPage3);
            this.tabSystem.Controls.Add(this.tabPage4);
            this.tabSystem.Controls.Add(this.tabPage5);
            this.tabSystem.Controls.Add(this.tabPage6);
            this.tabSystem.Controls.Add(this.tabPage7);
            this.tabSystem.Controls.Add(this.tabPage8);
            this.tabSystem.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabSystem.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.tabSystem.Location = new System.Drawing.Point(0, 0);
            this.tabSystem.Name = "tabSystem";
            this.tabSystem.SelectedIndex = 0;
            this.tabSystem.Size = new System.Drawing.Size(824, 430);
            this.tabSystem.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tabSystem.TabIndex = 0;
            this.tabSystem.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.tabSystem_DrawItem);
            this.tabSystem.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabSystem_Selecting);
            this.tabSystem.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabSystem_Selected);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.nmeStartMoney);
            this.tabPage1.Controls.Add(this.lblNoRPoint);
            this.tabPage1.Controls.Add(this.lblDataFolder);
            this.tabPage1.Controls.Add(this.label28);
            this.tabPage1.Controls.Add(this.chkNewDataHelp);
            this.tabPage1.Controls.Add(this.label25);
            this.tabPage1.Controls.Add(this.txtDiaryPass);
            this.tabPage1.Controls.Add(this.cmbYearTop);
            this.tabPage1.Controls.Add(this.label6);
            this.tabPage1.Controls.Add(this.txtPass);
            this.tabPage1.Controls.Add(this.label5);
            this.tabPage1.Controls.Add(this.chkAutoBackup);
            this.tabPage1.Controls.Add(this.ssCutday);
            this.tabPage1.Controls.Add(this.label4);
            this.tabPage1.Controls.Add(this.label3);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Controls.Add(this.dteStartday);
            this.tabPage1.Controls.Add(this.chkBootData);
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Controls.Add(this.txtData);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(816, 404);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "データ";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // nmeStartMoney
            // 
            this.nmeStartMoney.BackColor = System.Drawing.SystemColors.Window;
            this.nmeStartMoney.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.nmeStartMoney.CalcButton = true;
            this.nmeStartMoney.DecimalPlaces = 0;
            this.nmeStartMoney.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nmeStartMoney.Location = new System.Drawing.Point(100, 126);
            this.nmeStartMoney.Margin = new System.Windows.Forms.Padding(0);
            this.nmeStartMoney.Maximum = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
            this.nmeStartMoney.Minimum = new decimal(new int[] {
            999999999,
            0,
            0,
            -2147483648});
            this.nmeStartMoney.Name = "nmeStartMoney";
            this.nmeStartMoney.NegativeForeColor = System.Drawing.Color.Red;
            this.nmeStartMoney.ReadOnly = false;
            this.nmeStartMoney.SelectStart = 1;
            this.nmeStartMoney.Size = new System.Drawing.Size(139, 17);
            this.nmeStartMoney.SpinButton = false;
            this.nmeStartMoney.TabIndex = 3;
            this.nmeStartMoney.Tag = "rect:5,4,8,1";
            this.nmeStartMoney.Unit = "円";
            this.nmeStartMoney.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.nmeStartMoney.ValueChanged += new System.EventHandler(this.nmeStartMoney_ValueChanged);
            // 
            // lblNoRPoint
            // 
            this.lblNoRPoint.AutoSize = true;
            this.lblNoRPoint.Location = new System.Drawing.Point(43, 347);
            this.lblNoRPoint.Name = "lblNoRPoint";
            this.lblNoRPoint.Size = new System.Drawing.Size(248, 12);
            this.lblNoRPoint.TabIndex = 34;
            this.lblNoRPoint.Text = "拡張子実行中のため復元ポイントは利用できません";
            this.lblNoRPoint.Visible = false;
            // 
            // lblDataFolder
            // 
            this.lblDataFolder.Location = new System.Drawing.Point(98, 69);
            this.lblDataFolder.Name = "lblDataFolder";
            this.lblDataFolder.Size = new System.Drawing.Size(206, 27);
            this.lblDataFolder.TabIndex = 33;
            this.lblDataFolder.Text = "Folder";
            this.lblDataFolder.Visible = false;
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(320, 28);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(65, 12);
            this.label28.TabIndex = 32;
            this.label28.Text = "月集計期間";
            // 
            // chkNewDataHelp
            // 
            this.chkNewDataHelp.AutoSize = true;
            this.chkNewDataHelp.Location = new System.Drawing.Point(24, 378);
            this.chkNewDataHelp.Name = "chkNewDataHelp";
            this.chkNewDataHelp.Size = new System.Drawing.Size(176, 16);
            this.chkNewDataHelp.TabIndex = 9;
            this.chkNewDataHelp.Text = "次回から解説を自動表示しない";
            this.chkNewDataHelp.UseVisualStyleBackColor = true;
            this.chkNewDataHelp.CheckedChanged += new System.EventHandler(this.chkNewDataHelp_CheckedChanged);
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(22, 247);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(76, 12);
            this.label25.TabIndex = 30;
            this.label25.Text = "日記パスワード";
            this.label25.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // txtDiaryPass
            // 
            this.txtDiaryPass.Location = new System.Drawing.Point(100, 244);
            this.txtDiaryPass.MaxLength = 16;
            this.txtDiaryPass.Name = "txtDiaryPass";
            this.txtDiaryPass.PasswordChar = '●';
            this.txtDiaryPass.Size = new System.Drawing.Size(185, 19);
            this.txtDiaryPass.TabIndex = 6;
            this.txtDiaryPass.TextChanged += new System.EventHandler(this.txtDiaryPass_TextChanged);
            this.txtDiaryPass.Leave += new System.EventHandler(this.txtDiaryPass_Leave);
            // 
            // cmbYearTop
            // 
            this.cmbYearTop.BackColor = System.Drawing.SystemColors.Window;
            this.cmbYearTop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbYearTop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbYearTop.FormattingEnabled = true;
            this.cmbYearTop.IntegralHeight = false;
            this.cmbYearTop.Items.AddRange(new object[] {
            "１月",
            "２月",
            "３月",
            "４月",
            "５月",
            "６月",
            "７月",
            "８月",
            "９月",
            "10月",
            "11月",
            "12月"});
            this.cmbYearTop.Location = new System.Drawing.Point(100, 148);
            this.cmbYearTop.MaxDropDownItems = 20;
            this.cmbYearTop.Name = "cmbYearTop";
            this.cmbYearTop.Size = new System.Drawing.Size(59, 20);
            this.cmbYearTop.TabIndex = 4;
            this.cmbYearTop.SelectedIndexChanged += new System.EventHandler(this.cmbYearTop_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(22, 206);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(76, 12);
            this.label6.TabIndex = 22;
            this.label6.Text = "起動パスワード";
            this.label6.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // txtPass
            // 
            this.txtPass.Location = new System.Drawing.Point(100, 203);
            this.txtPass.MaxLength = 16;
            this.txtPass.Name = "txtPass";
            this.txtPass.PasswordChar = '●';
            this.txtPass.Size = new System.Drawing.Size(185, 19);
            this.txtPass.TabIndex = 5;
            this.txtPass.Leave += new System.EventHandler(this.txtPass_Leave);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(22, 304);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(79, 12);
            this.label5.TabIndex = 7;
            this.label5.Text = "自動バックアップ";
            // 
            // chkAutoBackup
            // 
            this.chkAutoBackup.AutoSize = true;
            this.chkAutoBackup.Location = new System.Drawing.Point(51, 328);
            this.chkAutoBackup.Name = "chkAutoBackup";
            this.chkAutoBackup.Size = new System.Drawing.Size(162, 16);
            this.chkAutoBackup.TabIndex = 8;
            this.chkAutoBackup.Text = "自動的に復元ポイントを作成";
            this.chkAutoBackup.UseVisualStyleBackColor = true;
            this.chkAutoBackup.CheckedChanged += new System.EventHandler(this.chkAutoBackup_CheckedChanged);
            // 
            // ssCutday
            // 
            this.ssCutday.AccessibleDescription = "ssCutday, Sheet1, Row 0, Column 0";
            this.ssCutday.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ssCutday.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentRow;
            this.ssCutday.ContextMenuStrip = this.mnuPopup;
            this.ssCutday.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.ssCutday.Location = new System.Drawing.Point(322, 43);
            this.ssCutday.Name = "ssCutday";
            this.ssCutday.SelectionBlockOptions = FarPoint.Win.Spread.SelectionBlockOptions.Cells;
            this.ssCutday.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sssCutday});
            this.ssCutday.Size = new System.Drawing.Size(474, 331);
            this.ssCutday.TabIndex = 10;
            this.ssCutday.EditModeStarting += new FarPoint.Win.Spread.EditModeStartingEventHandler(this.ssCutday_EditModeStarting);
            this.ssCutday.EditModeOn += new System.EventHandler(this.ssCutday_EditModeOn);
            this.ssCutday.ColumnWidthChanged += new FarPoint.Win.Spread.ColumnWidthChangedEventHandler(this.ssCutday_ColumnWidthChanged);
            this.ssCutday.Change += new FarPoint.Win.Spread.ChangeEventHandler(this.ssCutday_Change);
            // 
            // mnuPopup
            // 
            this.mnuPopup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuPopupAdd,
            this.mnuPopupEdit,
            this.mnuPopupDel,
            this.toolStripSeparator1,
            this.mnuPopupUp,
            this.mnuPopupDown,
            this.toolStripSeparator2,
            this.mnuEmoneyNoDel,
            this.mnuEmoneyNoDelSep,
            this.mnuPopupColWInit});
            this.mnuPopup.Name = "mnuPopup";
            this.mnuPopup.Size = new System.Drawing.Size(206, 176);
            this.mnuPopup.Opening += new System.ComponentModel.CancelEventHandler(this.mnuPopup_Opening);
            // 
            // mnuPopupAdd
            // 
            this.mnuPopupAdd.Name = "mnuPopupAdd";
            this.mnuPopupAdd.Size = new System.Drawing.Size(205, 22);
            this.mnuPopupAdd.Text = "追加";
            this.mnuPopupAdd.Click += new System.EventHandler(this.mnuPopupAdd_Click);
            // 
            // mnuPopupEdit
            // 
            this.mnuPopupEdit.Name = "mnuPopupEdit";
            this.mnuPopupEdit.Size = new System.Drawing.Size(205, 22);
            this.mnuPopupEdit.Text = "編集";
            this.mnuPopupEdit.Click += new System.EventHandler(this.mnuPopupEdit_Click);
            // 
            // mnuPopupDel
            // 
            this.mnuPopupDel.Name = "mnuPopupDel";
            this.mnuPopupDel.Size = new System.Drawing.Size(205, 22);
            this.mnuPopupDel.Text = "削除";
            this.mnuPopupDel.Click += new System.EventHandler(this.mnuPopupDel_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(202, 6);
            // 
            // mnuPopupUp
            // 
            this.mnuPopupUp.Name = "mnuPopupUp";
            this.mnuPopupUp.Size = new System.Drawing.Size(205, 22);
            this.mnuPopupUp.Text = "上に移動";
            this.mnuPopupUp.Click += new System.EventHandler(this.mnuPopupUp_Click);
            // 
            // mnuPopupDown
            // 
            this.mnuPopupDown.Name = "mnuPopupDown";
            this.mnuPopupDown.Size = new System.Drawing.Size(205, 22);
            this.mnuPopupDown.Text = "下へ移動";
            this.mnuPopupDown.Click += new System.EventHandler(this.mnuPopupDown_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(202, 6);
            // 
            // mnuEmoneyNoDel
            // 
            this.mnuEmoneyNoDel.Name = "mnuEmoneyNoDel";
            this.mnuEmoneyNoDel.Size = new System.Drawing.Size(205, 22);
            this.mnuEmoneyNoDel.Text = "カード番号を削除する";
            this.mnuEmoneyNoDel.Visible = false;
            this.mnuEmoneyNoDel.Click += new System.EventHandler(this.mnuEmoneyNoDel_Click);
            // 
            // mnuEmoneyNoDelSep
            // 
            this.mnuEmoneyNoDelSep.Name = "mnuEmoneyNoDelSep";
            this.mnuEmoneyNoDelSep.Size = new System.Drawing.Size(202, 6);
            this.mnuEmoneyNoDelSep.Visible = false;
            // 
            // mnuPopupColWInit
            // 
            this.mnuPopupColWInit.Name = "mnuPopupColWInit";
            this.mnuPopupColWInit.Size = new System.Drawing.Size(205, 22);
            this.mnuPopupColWInit.Text = "全ての列幅を初期値に戻す";
            this.mnuPopupColWInit.Click += new System.EventHandler(this.mnuPopupColWInit_Click);
            // 
            // sssCutday
            // 
            this.sssCutday.Reset();
            this.sssCutday.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.sssCutday.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.sssCutday.ColumnCount = 3;
            this.sssCutday.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCutday.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCutday.ColumnFooter.DefaultStyle.Locked = false;
            this.sssCutday.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            this.sssCutday.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCutday.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCutday.ColumnFooterSheetCornerStyle.Locked = false;
            this.sssCutday.ColumnFooterSheetCornerStyle.Parent = "CornerFooterDefaultEnhanced";
            this.sssCutday.ColumnHeader.Cells.Get(0, 0).Value = "集計月";
            this.sssCutday.ColumnHeader.Cells.Get(0, 1).Value = "集計開始日";
            this.sssCutday.ColumnHeader.Cells.Get(0, 2).Value = "集計締日";
            this.sssCutday.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCutday.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCutday.ColumnHeader.DefaultStyle.Locked = false;
            this.sssCutday.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            dateTimeCellType1.Calendar = new System.Globalization.GregorianCalendar(System.Globalization.GregorianCalendarTypes.Localized);
            dateTimeCellType1.CalendarSurroundingDaysColor = System.Drawing.SystemColors.GrayText;
            dateTimeCellType1.DateTimeFormat = FarPoint.Win.Spread.CellType.DateTimeFormat.UserDefined;
            dateTimeCellType1.MaximumTime = System.TimeSpan.Parse("23:59:59.9999999");
            dateTimeCellType1.TimeDefault = new System.DateTime(2024, 12, 11, 20, 36, 14, 0);
            dateTimeCellType1.UserDefinedFormat = "yyyy年MM月";
            this.sssCutday.Columns.Get(0).CellType = dateTimeCellType1;
            this.sssCutday.Columns.Get(0).Label = "集計月";
            this.sssCutday.Columns.Get(0).Locked = true;
            this.sssCutday.Columns.Get(0).Width = 80F;
            ceCutStartDate.BackgroundImage = new FarPoint.Win.Picture(null, FarPoint.Win.RenderStyle.Normal, System.Drawing.Color.Empty, 0, FarPoint.Win.HorizontalAlignment.Left, FarPoint.Win.VerticalAlignment.Top);
            ceCutStartDate.ClearCollection = true;
            dateLiteralFieldInfo4.Text = "/";
            dateLiteralFieldInfo3.Text = "/";
            ceCutStartDate.Fields.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateFieldInfo[] {
            dateYearFieldInfo1,
            dateLiteralFieldInfo4,
            dateMonthFieldInfo1,
            dateLiteralFieldInfo3,
            dateDayFieldInfo1});
            ceCutStartDate.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            ceCutStartDate.ShortcutKeys.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry[] {
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.F2, "ShortcutClear"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.F5, "SetNow"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.MButton) 
                        | System.Windows.Forms.Keys.Back) 
                        | System.Windows.Forms.Keys.Control)), "ApplyRecommendedValue")});
            ceCutStartDate.ShowLiterals = GrapeCity.Win.Spread.InputMan.CellType.ShowLiterals.PreDisplay;
            ceCutStartDate_SideButtonInfoEx1.ButtonWidth = 32;
            ceCutStartDate_SideButtonInfoEx1.Interval = 0;
            ceCutStartDate.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBaseInfo[] {
            ceCutStartDate_SideButtonInfoEx1});
            this.sssCutday.Columns.Get(1).CellType = ceCutStartDate;
            this.sssCutday.Columns.Get(1).ImeMode = System.Windows.Forms.ImeMode.Off;
            this.sssCutday.Columns.Get(1).Label = "集計開始日";
            this.sssCutday.Columns.Get(1).Locked = false;
            this.sssCutday.Columns.Get(1).Width = 127F;
            dateTimeCellType2.Calendar = new System.Globalization.GregorianCalendar(System.Globalization.GregorianCalendarTypes.Localized);
            dateTimeCellType2.CalendarSurroundingDaysColor = System.Drawing.SystemColors.GrayText;
            dateTimeCellType2.DateSeparator = "/";
            dateTimeCellType2.DateTimeFormat = FarPoint.Win.Spread.CellType.DateTimeFormat.UserDefined;
            dateTimeCellType2.MaximumTime = System.TimeSpan.Parse("23:59:59.9999999");
            dateTimeCellType2.TimeDefault = new System.DateTime(2024, 12, 11, 20, 38, 45, 0);
            dateTimeCellType2.UserDefinedFormat = "yyyy/MM/dd";
            this.sssCutday.Columns.Get(2).CellType = dateTimeCellType2;
            this.sssCutday.Columns.Get(2).Label = "集計締日";
            this.sssCutday.Columns.Get(2).Locked = true;
            this.sssCutday.Columns.Get(2).Width = 118F;
            this.sssCutday.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCutday.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCutday.DefaultStyle.Locked = false;
            this.sssCutday.DefaultStyle.Parent = "DataAreaDefault";
            this.sssCutday.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCutday.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCutday.FilterBar.DefaultStyle.Locked = false;
            this.sssCutday.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
            this.sssCutday.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCutday.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCutday.FilterBarHeaderStyle.Locked = false;
            this.sssCutday.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sssCutday.Protect = true;
            this.sssCutday.RowHeader.Columns.Default.Resizable = false;
            this.sssCutday.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCutday.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCutday.RowHeader.DefaultStyle.Locked = false;
            this.sssCutday.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sssCutday.RowHeader.Visible = false;
            this.sssCutday.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCutday.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCutday.SheetCornerStyle.Locked = false;
            this.sssCutday.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
            this.sssCutday.CellChanged += new FarPoint.Win.Spread.SheetViewEventHandler(this.sssCutday_CellChanged);
            // Formulas and custom names must be saved with A1 reference style
            this.sssCutday.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(43, 154);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(51, 12);
            this.label4.TabIndex = 17;
            this.label4.Text = "年度始め";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(17, 128);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(77, 12);
            this.label3.TabIndex = 15;
            this.label3.Text = "開始現金残高";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(29, 102);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 13;
            this.label2.Text = "使用開始日";
            // 
            // dteStartday
            // 
            this.dteStartday.AcceptsTab = true;
            this.dteStartday.AllowSpinLoop = false;
            this.dteStartday.ButtonImages.DropImage = global::mom10.Properties.Resources.dt;
            this.dteStartday.ButtonWidth = 20;
            this.dteStartday.Calendar.DayNameLength = 1;
            this.dteStartday.CustomFormat = "yyyy年MM月dd日";
            this.dteStartday.DisplayFormat.CustomFormat = "yyyy年MM月dd日";
            this.dteStartday.DisplayFormat.FormatType = C1.Win.C1Input.FormatTypeEnum.CustomFormat;
            this.dteStartday.DisplayFormat.Inherit = ((C1.Win.C1Input.FormatInfoInheritFlags)((((C1.Win.C1Input.FormatInfoInheritFlags.NullText | C1.Win.C1Input.FormatInfoInheritFlags.EmptyAsNull) 
            | C1.Win.C1Input.FormatInfoInheritFlags.TrimStart) 
            | C1.Win.C1Input.FormatInfoInheritFlags.TrimEnd)));
            this.dteStartday.DropDownFormAlign = C1.Win.C1Input.DropDownFormAlignmentEnum.Right;
            this.dteStartday.DropDownFormClassName = "mom10.frmDateIn";
            this.dteStartday.EditFormat.CustomFormat = "yyyy年MM月dd日";
            this.dteStartday.EditFormat.FormatType = C1.Win.C1Input.FormatTypeEnum.CustomFormat;
            this.dteStartday.EditFormat.Inherit = ((C1.Win.C1Input.FormatInfoInheritFlags)((((C1.Win.C1Input.FormatInfoInheritFlags.NullText | C1.Win.C1Input.FormatInfoInheritFlags.EmptyAsNull) 
            | C1.Win.C1Input.FormatInfoInheritFlags.TrimStart) 
            | C1.Win.C1Input.FormatInfoInheritFlags.TrimEnd)));
            this.dteStartday.FormatType = C1.Win.C1Input.FormatTypeEnum.DateCalendar;
            this.dteStartday.ImagePadding = new System.Windows.Forms.Padding(0);
            this.dteStartday.Location = new System.Drawing.Point(100, 99);
            this.dteStartday.Name = "dteStartday";
            this.dteStartday.NegativeForeColor = System.Drawing.Color.Red;
            this.dteStartday.PostValidation.AllowDbNull = false;
            this.dteStartday.Size = new System.Drawing.Size(139, 17);
            this.dteStartday.TabIndex = 2;
            this.dteStartday.Tag = null;
            this.dteStartday.UpDownButtonAlignment = C1.Win.C1Input.UpDownButtonAlignment.Left;
            this.dteStartday.VisibleButtons = C1.Win.C1Input.DropDownControlButtonFlags.DropDown;
            this.dteStartday.ValueChanged += new System.EventHandler(this.dteStartday_ValueChanged);
            // 
            // chkBootData
            // 
            this.chkBootData.AutoSize = true;
            this.chkBootData.Location = new System.Drawing.Point(100, 50);
            this.chkBootData.Name = "chkBootData";
            this.chkBootData.Size = new System.Drawing.Size(142, 16);
            this.chkBootData.TabIndex = 1;
            this.chkBootData.Text = "このデータを起動時に開く";
            this.chkBootData.UseVisualStyleBackColor = true;
            this.chkBootData.CheckedChanged += new System.EventHandler(this.chkBootData_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(49, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(45, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "データ名";
            // 
            // txtData
            // 
            this.txtData.ImeMode = System.Windows.Forms.ImeMode.On;
            this.txtData.Location = new System.Drawing.Point(100, 25);
            this.txtData.MaxLength = 30;
            this.txtData.Name = "txtData";
            this.txtData.Size = new System.Drawing.Size(185, 19);
            this.txtData.TabIndex = 0;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.txtKomokuLabel);
            this.tabPage2.Controls.Add(this.ssMemo);
            this.tabPage2.Controls.Add(this.ssUtiwake);
            this.tabPage2.Controls.Add(this.ssKomoku);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(816, 433);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "費目";
            this.tabPage2.UseVisualStyleBackColor = true;
            this.tabPage2.SizeChanged += new System.EventHandler(this.tabPage2_SizeChanged);
            // 
            // txtKomokuLabel
            // 
            this.txtKomokuLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtKomokuLabel.Location = new System.Drawing.Point(274, 30);
            this.txtKomokuLabel.Name = "txtKomokuLabel";
            this.txtKomokuLabel.Size = new System.Drawing.Size(503, 19);
            this.txtKomokuLabel.TabIndex = 22;
            this.txtKomokuLabel.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // ssMemo
            // 
            this.ssMemo.AccessibleDescription = "fpSpread1, Sheet1, Row 0, Column 0, ";
            this.ssMemo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ssMemo.ContextMenuStrip = this.mnuPopup;
            this.ssMemo.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.ssMemo.Location = new System.Drawing.Point(534, 55);
            this.ssMemo.Name = "ssMemo";
            this.ssMemo.SelectionBlockOptions = FarPoint.Win.Spread.SelectionBlockOptions.None;
            this.ssMemo.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sssMemo});
            this.ssMemo.Size = new System.Drawing.Size(243, 350);
            this.ssMemo.TabIndex = 21;
            this.ssMemo.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.ssMemo.EditModeOn += new System.EventHandler(this.ssMemo_EditModeOn);
            this.ssMemo.EditModeOff += new System.EventHandler(this.ssMemo_EditModeOff);
            this.ssMemo.LeaveCell += new FarPoint.Win.Spread.LeaveCellEventHandler(this.ssMemo_LeaveCell);
            this.ssMemo.EnterCell += new FarPoint.Win.Spread.EnterCellEventHandler(this.ssMemo_EnterCell);
            this.ssMemo.Enter += new System.EventHandler(this.act_Enter);
            this.ssMemo.Leave += new System.EventHandler(this.act_Leave);
            this.ssMemo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ssMemo_MouseDown);
            this.ssMemo.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ssMemo_MouseMove);
            this.ssMemo.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ssMemo_MouseUp);
            this.ssMemo.Validating += new System.ComponentModel.CancelEventHandler(this.ssMemo_Validating);
            // 
            // sssMemo
            // 
            this.sssMemo.Reset();
            this.sssMemo.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.sssMemo.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.sssMemo.ColumnCount = 1;
            this.sssMemo.RowCount = 30;
            this.sssMemo.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssMemo.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssMemo.ColumnFooter.DefaultStyle.Locked = false;
            this.sssMemo.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            this.sssMemo.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sssMemo.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssMemo.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sssMemo.ColumnFooterSheetCornerStyle.Locked = false;
            this.sssMemo.ColumnFooterSheetCornerStyle.Parent = "CornerFooterDefaultEnhanced";
            this.sssMemo.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sssMemo.ColumnHeader.Cells.Get(0, 0).Value = "備考名";
            this.sssMemo.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssMemo.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssMemo.ColumnHeader.DefaultStyle.Locked = false;
            this.sssMemo.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            ceMemo.MaxLength = 40;
            this.sssMemo.Columns.Get(0).CellType = ceMemo;
            this.sssMemo.Columns.Get(0).ImeMode = System.Windows.Forms.ImeMode.On;
            this.sssMemo.Columns.Get(0).Label = "備考名";
            this.sssMemo.Columns.Get(0).Locked = false;
            this.sssMemo.Columns.Get(0).Width = 127F;
            this.sssMemo.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssMemo.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssMemo.DefaultStyle.Locked = false;
            this.sssMemo.DefaultStyle.Parent = "DataAreaDefault";
            this.sssMemo.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssMemo.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssMemo.FilterBar.DefaultStyle.Locked = false;
            this.sssMemo.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
            this.sssMemo.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
            this.sssMemo.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssMemo.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sssMemo.FilterBarHeaderStyle.Locked = false;
            this.sssMemo.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sssMemo.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sssMemo.Protect = true;
            this.sssMemo.RowHeader.Columns.Default.Resizable = false;
            this.sssMemo.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssMemo.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssMemo.RowHeader.DefaultStyle.Locked = false;
            this.sssMemo.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sssMemo.RowHeader.Visible = false;
            this.sssMemo.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sssMemo.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssMemo.SheetCornerStyle.Locked = false;
            this.sssMemo.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
            // Formulas and custom names must be saved with A1 reference style
            this.sssMemo.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // ssUtiwake
            // 
            this.ssUtiwake.AccessibleDescription = "ssUtiwake, Sheet1, Row 0, Column 0";
            this.ssUtiwake.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ssUtiwake.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            this.ssUtiwake.ContextMenuStrip = this.mnuPopup;
            this.ssUtiwake.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.ssUtiwake.Location = new System.Drawing.Point(274, 55);
            this.ssUtiwake.Name = "ssUtiwake";
            this.ssUtiwake.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            this.ssUtiwake.SelectionBlockOptions = FarPoint.Win.Spread.SelectionBlockOptions.Sheet;
            this.ssUtiwake.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sssUtiwake});
            this.ssUtiwake.Size = new System.Drawing.Size(236, 350);
            this.ssUtiwake.TabIndex = 20;
            this.ssUtiwake.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.ssUtiwake.EditModeOn += new System.EventHandler(this.ssUtiwake_EditModeOn);
            this.ssUtiwake.EditModeOff += new System.EventHandler(this.ssUtiwake_EditModeOff);
            this.ssUtiwake.LeaveCell += new FarPoint.Win.Spread.LeaveCellEventHandler(this.ssUtiwake_LeaveCell);
            this.ssUtiwake.EnterCell += new FarPoint.Win.Spread.EnterCellEventHandler(this.ssUtiwake_EnterCell);
            this.ssUtiwake.ButtonClicked += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.ssUtiwake_ButtonClicked);
            this.ssUtiwake.Enter += new System.EventHandler(this.act_Enter);
            this.ssUtiwake.Leave += new System.EventHandler(this.act_Leave);
            this.ssUtiwake.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ssUtiwake_MouseDown);
            this.ssUtiwake.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ssUtiwake_MouseMove);
            this.ssUtiwake.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ssUtiwake_MouseUp);
            this.ssUtiwake.Validating += new System.ComponentModel.CancelEventHandler(this.ssUtiwake_Validating);
            // 
            // sssUtiwake
            // 
            this.sssUtiwake.Reset();
            this.sssUtiwake.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.sssUtiwake.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.sssUtiwake.ColumnCount = 2;
            this.sssUtiwake.RowCount = 30;
            this.sssUtiwake.Cells.Get(0, 0).Value = false;
            this.sssUtiwake.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssUtiwake.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssUtiwake.ColumnFooter.DefaultStyle.Locked = false;
            this.sssUtiwake.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            this.sssUtiwake.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sssUtiwake.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssUtiwake.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sssUtiwake.ColumnFooterSheetCornerStyle.Locked = false;
            this.sssUtiwake.ColumnFooterSheetCornerStyle.Parent = "CornerFooterDefaultEnhanced";
            this.sssUtiwake.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sssUtiwake.ColumnHeader.Cells.Get(0, 0).Value = "集計";
            this.sssUtiwake.ColumnHeader.Cells.Get(0, 1).Value = "内訳名";
            this.sssUtiwake.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssUtiwake.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssUtiwake.ColumnHeader.DefaultStyle.Locked = false;
            this.sssUtiwake.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            ceUseful.BackgroundImage = new FarPoint.Win.Picture(null, FarPoint.Win.RenderStyle.Normal, System.Drawing.Color.Empty, 0, FarPoint.Win.HorizontalAlignment.Center, FarPoint.Win.VerticalAlignment.Center);
            ceUseful.Picture.False = ((System.Drawing.Image)(resources.GetObject("resource.False")));
            ceUseful.Picture.FalsePressed = ((System.Drawing.Image)(resources.GetObject("resource.FalsePressed")));
            ceUseful.Picture.True = ((System.Drawing.Image)(resources.GetObject("resource.True")));
            ceUseful.Picture.TruePressed = ((System.Drawing.Image)(resources.GetObject("resource.TruePressed")));
            this.sssUtiwake.Columns.Get(0).CellType = ceUseful;
            this.sssUtiwake.Columns.Get(0).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            this.sssUtiwake.Columns.Get(0).Label = "集計";
            this.sssUtiwake.Columns.Get(0).Locked = false;
            this.sssUtiwake.Columns.Get(0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sssUtiwake.Columns.Get(0).Width = 40F;
            ceUtiwake.MaxLength = 20;
            this.sssUtiwake.Columns.Get(1).CellType = ceUtiwake;
            this.sssUtiwake.Columns.Get(1).ImeMode = System.Windows.Forms.ImeMode.On;
            this.sssUtiwake.Columns.Get(1).Label = "内訳名";
            this.sssUtiwake.Columns.Get(1).Locked = false;
            this.sssUtiwake.Columns.Get(1).Width = 127F;
            this.sssUtiwake.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssUtiwake.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssUtiwake.DefaultStyle.Locked = false;
            this.sssUtiwake.DefaultStyle.Parent = "DataAreaDefault";
            this.sssUtiwake.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssUtiwake.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssUtiwake.FilterBar.DefaultStyle.Locked = false;
            this.sssUtiwake.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
            this.sssUtiwake.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
            this.sssUtiwake.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssUtiwake.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sssUtiwake.FilterBarHeaderStyle.Locked = false;
            this.sssUtiwake.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sssUtiwake.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sssUtiwake.Protect = true;
            this.sssUtiwake.RestrictRows = true;
            this.sssUtiwake.RowHeader.Columns.Default.Resizable = false;
            this.sssUtiwake.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssUtiwake.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssUtiwake.RowHeader.DefaultStyle.Locked = false;
            this.sssUtiwake.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sssUtiwake.RowHeader.Visible = false;
            this.sssUtiwake.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sssUtiwake.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssUtiwake.SheetCornerStyle.Locked = false;
            this.sssUtiwake.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
            // Formulas and custom names must be saved with A1 reference style
            this.sssUtiwake.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // ssKomoku
            // 
            this.ssKomoku.AccessibleDescription = "ssKomoku, Komoku, Row 0, Column 0";
            this.ssKomoku.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ssKomoku.ContextMenuStrip = this.mnuPopup;
            this.ssKomoku.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.ssKomoku.Location = new System.Drawing.Point(21, 23);
            this.ssKomoku.Name = "ssKomoku";
            this.ssKomoku.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            this.ssKomoku.SelectionBlockOptions = FarPoint.Win.Spread.SelectionBlockOptions.None;
            this.ssKomoku.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sssKomoku});
            this.ssKomoku.Size = new System.Drawing.Size(231, 382);
            this.ssKomoku.TabIndex = 19;
            this.ssKomoku.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.ssKomoku.EditModeOn += new System.EventHandler(this.ssKomoku_EditModeOn);
            this.ssKomoku.EditModeOff += new System.EventHandler(this.ssKomoku_EditModeOff);
            this.ssKomoku.SelectionChanged += new FarPoint.Win.Spread.SelectionChangedEventHandler(this.ssKomoku_SelectionChanged);
            this.ssKomoku.LeaveCell += new FarPoint.Win.Spread.LeaveCellEventHandler(this.ssKomoku_LeaveCell);
            this.ssKomoku.EnterCell += new FarPoint.Win.Spread.EnterCellEventHandler(this.ssKomoku_EnterCell);
            this.ssKomoku.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.ssKomoku_CellClick);
            this.ssKomoku.Enter += new System.EventHandler(this.act_Enter);
            this.ssKomoku.Leave += new System.EventHandler(this.ssKomoku_Leave);
            this.ssKomoku.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ssKomoku_MouseDown);
            this.ssKomoku.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ssKomoku_MouseMove);
            this.ssKomoku.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ssKomoku_MouseUp);
            // 
            // sssKomoku
            // 
            this.sssKomoku.Reset();
            this.sssKomoku.SheetName = "Komoku";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.sssKomoku.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.sssKomoku.ColumnCount = 2;
            this.sssKomoku.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssKomoku.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssKomoku.ColumnFooter.DefaultStyle.Locked = false;
            this.sssKomoku.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            this.sssKomoku.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sssKomoku.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssKomoku.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sssKomoku.ColumnFooterSheetCornerStyle.Locked = false;
            this.sssKomoku.ColumnFooterSheetCornerStyle.Parent = "CornerFooterDefaultEnhanced";
            this.sssKomoku.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sssKomoku.ColumnHeader.Cells.Get(0, 0).Value = " ";
            this.sssKomoku.ColumnHeader.Cells.Get(0, 1).Value = "費目名";
            this.sssKomoku.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssKomoku.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssKomoku.ColumnHeader.DefaultStyle.Locked = false;
            this.sssKomoku.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            this.sssKomoku.Columns.Get(0).CellType = ceKomSel;
            this.sssKomoku.Columns.Get(0).Label = " ";
            this.sssKomoku.Columns.Get(0).Width = 40F;
            ceKomNm.MaxLength = 10;
            this.sssKomoku.Columns.Get(1).CellType = ceKomNm;
            this.sssKomoku.Columns.Get(1).ImeMode = System.Windows.Forms.ImeMode.On;
            this.sssKomoku.Columns.Get(1).Label = "費目名";
            this.sssKomoku.Columns.Get(1).Locked = false;
            this.sssKomoku.Columns.Get(1).Width = 127F;
            this.sssKomoku.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssKomoku.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssKomoku.DefaultStyle.Locked = false;
            this.sssKomoku.DefaultStyle.Parent = "DataAreaDefault";
            this.sssKomoku.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssKomoku.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssKomoku.FilterBar.DefaultStyle.Locked = false;
            this.sssKomoku.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
            this.sssKomoku.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
            this.sssKomoku.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssKomoku.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sssKomoku.FilterBarHeaderStyle.Locked = false;
            this.sssKomoku.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sssKomoku.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sssKomoku.LockBackColor = System.Drawing.Color.White;
            this.sssKomoku.LockForeColor = System.Drawing.Color.Black;
            this.sssKomoku.Protect = true;
            this.sssKomoku.RowHeader.Columns.Default.Resizable = false;
            this.sssKomoku.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssKomoku.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssKomoku.RowHeader.DefaultStyle.Locked = false;
            this.sssKomoku.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sssKomoku.RowHeader.Visible = false;
            this.sssKomoku.SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.Single;
            this.sssKomoku.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sssKomoku.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssKomoku.SheetCornerStyle.Locked = false;
            this.sssKomoku.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
            // Formulas and custom names must be saved with A1 reference style
            this.sssKomoku.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.ssBank);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(20);
            this.tabPage3.Size = new System.Drawing.Size(816, 433);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "口座";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // ssBank
            // 
            this.ssBank.AccessibleDescription = "ssBank, Sheet1, Row 0, Column 0";
            this.ssBank.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentRow;
            this.ssBank.ContextMenuStrip = this.mnuPopup;
            this.ssBank.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ssBank.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.ssBank.Location = new System.Drawing.Point(20, 20);
            this.ssBank.Name = "ssBank";
            this.ssBank.SelectionBlockOptions = FarPoint.Win.Spread.SelectionBlockOptions.None;
            this.ssBank.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sssBank});
            this.ssBank.Size = new System.Drawing.Size(776, 393);
            this.ssBank.TabIndex = 21;
            this.ssBank.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.ssBank.EditModeStarting += new FarPoint.Win.Spread.EditModeStartingEventHandler(this.ssBank_EditModeStarting);
            this.ssBank.EditModeOn += new System.EventHandler(this.ssBank_EditModeOn);
            this.ssBank.EditModeOff += new System.EventHandler(this.ssBank_EditModeOff);
            this.ssBank.SelectionChanged += new FarPoint.Win.Spread.SelectionChangedEventHandler(this.ssBank_SelectionChanged);
            this.ssBank.Change += new FarPoint.Win.Spread.ChangeEventHandler(this.ssBank_Change);
            this.ssBank.LeaveCell += new FarPoint.Win.Spread.LeaveCellEventHandler(this.ssBank_LeaveCell);
            this.ssBank.EnterCell += new FarPoint.Win.Spread.EnterCellEventHandler(this.ssBank_EnterCell);
            this.ssBank.ButtonClicked += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.ssBank_ButtonClicked);
            this.ssBank.EditChange += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.ssBank_EditChange);
            this.ssBank.Enter += new System.EventHandler(this.act_Enter);
            this.ssBank.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ssBank_MouseDown);
            this.ssBank.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ssBank_MouseMove);
            this.ssBank.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ssBank_MouseUp);
            this.ssBank.Validating += new System.ComponentModel.CancelEventHandler(this.ssBank_Validating);
            // 
            // sssBank
            // 
            this.sssBank.Reset();
            this.sssBank.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.sssBank.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.sssBank.ColumnCount = 6;
            this.sssBank.RowCount = 50;
            this.sssBank.Cells.Get(0, 0).Value = false;
            this.sssBank.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssBank.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssBank.ColumnFooter.DefaultStyle.Locked = false;
            this.sssBank.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            this.sssBank.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sssBank.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssBank.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sssBank.ColumnFooterSheetCornerStyle.Locked = false;
            this.sssBank.ColumnFooterSheetCornerStyle.Parent = "CornerFooterDefaultEnhanced";
            this.sssBank.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sssBank.ColumnHeader.Cells.Get(0, 0).Value = " 使用";
            this.sssBank.ColumnHeader.Cells.Get(0, 1).Value = "口座名";
            this.sssBank.ColumnHeader.Cells.Get(0, 2).Value = "略称";
            this.sssBank.ColumnHeader.Cells.Get(0, 3).Value = "開始日";
            this.sssBank.ColumnHeader.Cells.Get(0, 4).Value = "開始残高";
            this.sssBank.ColumnHeader.Cells.Get(0, 5).Value = "備考";
            this.sssBank.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssBank.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssBank.ColumnHeader.DefaultStyle.Locked = false;
            this.sssBank.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            ceBankSel.BackgroundImage = new FarPoint.Win.Picture(null, FarPoint.Win.RenderStyle.Normal, System.Drawing.Color.Empty, 0, FarPoint.Win.HorizontalAlignment.Center, FarPoint.Win.VerticalAlignment.Center);
            ceBankSel.Picture.False = ((System.Drawing.Image)(resources.GetObject("resource.False1")));
            ceBankSel.Picture.FalsePressed = ((System.Drawing.Image)(resources.GetObject("resource.FalsePressed1")));
            ceBankSel.Picture.True = ((System.Drawing.Image)(resources.GetObject("resource.True1")));
            ceBankSel.Picture.TruePressed = ((System.Drawing.Image)(resources.GetObject("resource.TruePressed1")));
            this.sssBank.Columns.Get(0).CellType = ceBankSel;
            this.sssBank.Columns.Get(0).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            this.sssBank.Columns.Get(0).Label = " 使用";
            this.sssBank.Columns.Get(0).Locked = false;
            this.sssBank.Columns.Get(0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sssBank.Columns.Get(0).Width = 40F;
            ceBankName.MaxLength = 40;
            this.sssBank.Columns.Get(1).CellType = ceBankName;
            this.sssBank.Columns.Get(1).ImeMode = System.Windows.Forms.ImeMode.On;
            this.sssBank.Columns.Get(1).Label = "口座名";
            this.sssBank.Columns.Get(1).Locked = false;
            this.sssBank.Columns.Get(1).Width = 127F;
            ceBankRyaku.MaxLength = 10;
            this.sssBank.Columns.Get(2).CellType = ceBankRyaku;
            this.sssBank.Columns.Get(2).ImeMode = System.Windows.Forms.ImeMode.On;
            this.sssBank.Columns.Get(2).Label = "略称";
            this.sssBank.Columns.Get(2).Locked = false;
            ceBankDate.BackgroundImage = new FarPoint.Win.Picture(null, FarPoint.Win.RenderStyle.Normal, System.Drawing.Color.Empty, 0, FarPoint.Win.HorizontalAlignment.Left, FarPoint.Win.VerticalAlignment.Top);
            ceBankDate.ClearCollection = true;
            dateLiteralFieldInfo5.Text = "/";
            dateLiteralFieldInfo6.Text = "/";
            ceBankDate.Fields.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateFieldInfo[] {
            dateYearFieldInfo2,
            dateLiteralFieldInfo5,
            dateMonthFieldInfo2,
            dateLiteralFieldInfo6,
            dateDayFieldInfo2});
            ceBankDate.ShortcutKeys.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry[] {
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.F2, "ShortcutClear"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.F5, "SetNow"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.MButton) 
                        | System.Windows.Forms.Keys.Back) 
                        | System.Windows.Forms.Keys.Control)), "ApplyRecommendedValue")});
            ceBankDate.ShowLiterals = GrapeCity.Win.Spread.InputMan.CellType.ShowLiterals.PreDisplay;
            ceBankDate_SideButtonInfoEx1.ButtonWidth = 20;
            ceBankDate_SideButtonInfoEx1.Interval = 0;
            ceBankDate.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBaseInfo[] {
            ceBankDate_SideButtonInfoEx1});
            this.sssBank.Columns.Get(3).CellType = ceBankDate;
            this.sssBank.Columns.Get(3).ImeMode = System.Windows.Forms.ImeMode.Off;
            this.sssBank.Columns.Get(3).Label = "開始日";
            this.sssBank.Columns.Get(3).Locked = false;
            this.sssBank.Columns.Get(3).Width = 115F;
            ceBankMoney.BackgroundImage = new FarPoint.Win.Picture(null, FarPoint.Win.RenderStyle.Normal, System.Drawing.Color.Empty, 0, FarPoint.Win.HorizontalAlignment.Left, FarPoint.Win.VerticalAlignment.Top);
            ceBankMoney.ClearCollection = true;
            ceBankMoney.Fields.DecimalPart.MaxDigits = 0;
            ceBankMoney.Fields.IntegerPart.MinDigits = 1;
            ceBankMoney.Fields.SignSuffix.NegativePattern = "";
            ceBankMoney.ShortcutKeys.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry[] {
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.F2, "SetZero"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.Subtract, "SwitchSign"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.OemMinus, "SwitchSign"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.MButton) 
                        | System.Windows.Forms.Keys.Back) 
                        | System.Windows.Forms.Keys.Control)), "ApplyRecommendedValue")});
            ceBankMoney_SideButtonInfoEx1.Interval = 0;
            ceBankMoney_SideButtonInfoEx1.Position = System.Windows.Forms.LeftRightAlignment.Left;
            ceBankMoney.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBaseInfo[] {
            ceBankMoney_SideButtonInfoEx1});
            this.sssBank.Columns.Get(4).CellType = ceBankMoney;
            this.sssBank.Columns.Get(4).ImeMode = System.Windows.Forms.ImeMode.Off;
            this.sssBank.Columns.Get(4).Label = "開始残高";
            this.sssBank.Columns.Get(4).Locked = false;
            this.sssBank.Columns.Get(4).Width = 106F;
            ceBankMemo.MaxLength = 40;
            this.sssBank.Columns.Get(5).CellType = ceBankMemo;
            this.sssBank.Columns.Get(5).ImeMode = System.Windows.Forms.ImeMode.On;
            this.sssBank.Columns.Get(5).Label = "備考";
            this.sssBank.Columns.Get(5).Locked = false;
            this.sssBank.Columns.Get(5).Width = 164F;
            this.sssBank.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssBank.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssBank.DefaultStyle.Locked = false;
            this.sssBank.DefaultStyle.Parent = "DataAreaDefault";
            this.sssBank.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssBank.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssBank.FilterBar.DefaultStyle.Locked = false;
            this.sssBank.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
            this.sssBank.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
            this.sssBank.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssBank.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sssBank.FilterBarHeaderStyle.Locked = false;
            this.sssBank.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sssBank.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sssBank.Protect = true;
            this.sssBank.RowHeader.Columns.Default.Resizable = false;
            this.sssBank.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssBank.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssBank.RowHeader.DefaultStyle.Locked = false;
            this.sssBank.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sssBank.RowHeader.Visible = false;
            this.sssBank.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sssBank.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssBank.SheetCornerStyle.Locked = false;
            this.sssBank.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
            // Formulas and custom names must be saved with A1 reference style
            this.sssBank.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.pnlEmoney);
            this.tabPage4.Controls.Add(this.ssEmoney);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(20);
            this.tabPage4.Size = new System.Drawing.Size(816, 433);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "電子マネー";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // pnlEmoney
            // 
            this.pnlEmoney.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnlEmoney.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlEmoney.Controls.Add(this.btnEmoney);
            this.pnlEmoney.Controls.Add(this.chkEmoney);
            this.pnlEmoney.Controls.Add(this.label27);
            this.pnlEmoney.Location = new System.Drawing.Point(86, 93);
            this.pnlEmoney.Name = "pnlEmoney";
            this.pnlEmoney.Size = new System.Drawing.Size(278, 194);
            this.pnlEmoney.TabIndex = 23;
            // 
            // btnEmoney
            // 
            this.btnEmoney.CausesValidation = false;
            this.btnEmoney.Location = new System.Drawing.Point(105, 158);
            this.btnEmoney.Name = "btnEmoney";
            this.btnEmoney.Size = new System.Drawing.Size(166, 29);
            this.btnEmoney.TabIndex = 11;
            this.btnEmoney.Text = "このメッセージを閉じる";
            this.btnEmoney.UseVisualStyleBackColor = true;
            this.btnEmoney.Click += new System.EventHandler(this.btnEmoney_Click);
            // 
            // chkEmoney
            // 
            this.chkEmoney.AutoSize = true;
            this.chkEmoney.Location = new System.Drawing.Point(31, 126);
            this.chkEmoney.Name = "chkEmoney";
            this.chkEmoney.Size = new System.Drawing.Size(136, 16);
            this.chkEmoney.TabIndex = 1;
            this.chkEmoney.Text = "今後、この表示をしない";
            this.chkEmoney.UseVisualStyleBackColor = true;
            this.chkEmoney.CheckedChanged += new System.EventHandler(this.chkEmoney_CheckedChanged);
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(12, 10);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(245, 72);
            this.label27.TabIndex = 0;
            this.label27.Text = "この画面で「電子マネー」の登録ができます。\r\n　　(種類・カード番号の登録・編集は不可)\r\n\r\n　　なお、" +
                "対応FeliCaリーダーを利用できる場合は、\r\n　　「電子マネー明細取込」メニューで電子マネーを\r\n　　読み取ると、" +
                "この画面にも自動登録されます。\r\n";
            // 
            // ssEmoney
            // 
            this.ssEmoney.AccessibleDescription = "ssEmoney, Sheet1, Row 0, Column 0";
            this.ssEmoney.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentRow;
            this.ssEmoney.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            this.ssEmoney.ContextMenuStrip = this.mnuPopup;
            this.ssEmoney.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ssEmoney.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.ssEmoney.Location = new System.Drawing.Point(20, 20);
            this.ssEmoney.Name = "ssEmoney";
            this.ssEmoney.RowSplitBoxAlignment = FarPoint.Win.Spread.SplitBoxAlignment.Left;
            this.ssEmoney.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            this.ssEmoney.SelectionBlockOptions = FarPoint.Win.Spread.SelectionBlockOptions.None;
            this.ssEmoney.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sssEmoney});
            this.ssEmoney.Size = new System.Drawing.Size(776, 393);
            this.ssEmoney.TabIndex = 22;
            this.ssEmoney.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.ssEmoney.EditModeStarting += new FarPoint.Win.Spread.EditModeStartingEventHandler(this.ssEmoney_EditModeStarting);
            this.ssEmoney.EditModeOn += new System.EventHandler(this.ssEmoney_EditModeOn);
            this.ssEmoney.EditModeOff += new System.EventHandler(this.ssEmoney_EditModeOff);
            this.ssEmoney.SelectionChanged += new FarPoint.Win.Spread.SelectionChangedEventHandler(this.ssEmoney_SelectionChanged);
            this.ssEmoney.Change += new FarPoint.Win.Spread.ChangeEventHandler(this.ssEmoney_Change);
            this.ssEmoney.LeaveCell += new FarPoint.Win.Spread.LeaveCellEventHandler(this.ssEmoney_LeaveCell);
            this.ssEmoney.EnterCell += new FarPoint.Win.Spread.EnterCellEventHandler(this.ssEmoney_EnterCell);
            this.ssEmoney.Enter += new System.EventHandler(this.act_Enter);
            this.ssEmoney.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ssEmoney_MouseDown);
            this.ssEmoney.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ssEmoney_MouseMove);
            this.ssEmoney.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ssEmoney_MouseUp);
            this.ssEmoney.Validating += new System.ComponentModel.CancelEventHandler(this.ssEmoney_Validating);
            // 
            // sssEmoney
            // 
            this.sssEmoney.Reset();
            this.sssEmoney.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.sssEmoney.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.sssEmoney.ColumnCount = 8;
            this.sssEmoney.Cells.Get(0, 0).Value = false;
            this.sssEmoney.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssEmoney.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssEmoney.ColumnFooter.DefaultStyle.Locked = false;
            this.sssEmoney.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            this.sssEmoney.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sssEmoney.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssEmoney.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sssEmoney.ColumnFooterSheetCornerStyle.Locked = false;
            this.sssEmoney.ColumnFooterSheetCornerStyle.Parent = "CornerFooterDefaultEnhanced";
            this.sssEmoney.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sssEmoney.ColumnHeader.Cells.Get(0, 0).Value = " 使用";
            this.sssEmoney.ColumnHeader.Cells.Get(0, 1).Value = "電子マネー名";
            this.sssEmoney.ColumnHeader.Cells.Get(0, 2).Value = "略称";
            this.sssEmoney.ColumnHeader.Cells.Get(0, 3).Value = "開始日";
            this.sssEmoney.ColumnHeader.Cells.Get(0, 4).Value = "開始残高";
            this.sssEmoney.ColumnHeader.Cells.Get(0, 5).Value = "備考";
            this.sssEmoney.ColumnHeader.Cells.Get(0, 6).Value = "種類";
            this.sssEmoney.ColumnHeader.Cells.Get(0, 7).Value = "カード番号";
            this.sssEmoney.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssEmoney.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssEmoney.ColumnHeader.DefaultStyle.Locked = false;
            this.sssEmoney.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            ceEmoneySel.BackgroundImage = new FarPoint.Win.Picture(null, FarPoint.Win.RenderStyle.Normal, System.Drawing.Color.Empty, 0, FarPoint.Win.HorizontalAlignment.Center, FarPoint.Win.VerticalAlignment.Center);
            ceEmoneySel.Picture.False = ((System.Drawing.Image)(resources.GetObject("resource.False2")));
            ceEmoneySel.Picture.FalsePressed = ((System.Drawing.Image)(resources.GetObject("resource.FalsePressed2")));
            ceEmoneySel.Picture.True = ((System.Drawing.Image)(resources.GetObject("resource.True2")));
            ceEmoneySel.Picture.TruePressed = ((System.Drawing.Image)(resources.GetObject("resource.TruePressed2")));
            this.sssEmoney.Columns.Get(0).CellType = ceEmoneySel;
            this.sssEmoney.Columns.Get(0).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            this.sssEmoney.Columns.Get(0).Label = " 使用";
            this.sssEmoney.Columns.Get(0).Locked = false;
            this.sssEmoney.Columns.Get(0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sssEmoney.Columns.Get(0).Width = 40F;
            ceEmoneyName.MaxLength = 40;
            this.sssEmoney.Columns.Get(1).CellType = ceEmoneyName;
            this.sssEmoney.Columns.Get(1).ImeMode = System.Windows.Forms.ImeMode.On;
            this.sssEmoney.Columns.Get(1).Label = "電子マネー名";
            this.sssEmoney.Columns.Get(1).Locked = false;
            this.sssEmoney.Columns.Get(1).Width = 127F;
            ceEmoneyRyaku.MaxLength = 10;
            this.sssEmoney.Columns.Get(2).CellType = ceEmoneyRyaku;
            this.sssEmoney.Columns.Get(2).ImeMode = System.Windows.Forms.ImeMode.On;
            this.sssEmoney.Columns.Get(2).Label = "略称";
            this.sssEmoney.Columns.Get(2).Locked = false;
            this.sssEmoney.Columns.Get(2).Width = 76F;
            ceEmoneyBankDate.BackgroundImage = new FarPoint.Win.Picture(null, FarPoint.Win.RenderStyle.Normal, System.Drawing.Color.Empty, 0, FarPoint.Win.HorizontalAlignment.Left, FarPoint.Win.VerticalAlignment.Top);
            ceEmoneyBankDate.ClearCollection = true;
            ceEmoneyBankDate.DropDownCalendar.TodayImage = ((System.Drawing.Image)(resources.GetObject("resource.TodayImage")));
            dateLiteralFieldInfo7.Text = "/";
            dateLiteralFieldInfo8.Text = "/";
            ceEmoneyBankDate.Fields.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateFieldInfo[] {
            dateYearFieldInfo3,
            dateLiteralFieldInfo7,
            dateMonthFieldInfo3,
            dateLiteralFieldInfo8,
            dateDayFieldInfo3});
            ceEmoneyBankDate.ShortcutKeys.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry[] {
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.F2, "ShortcutClear"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.F5, "SetNow"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.MButton) 
                        | System.Windows.Forms.Keys.Back) 
                        | System.Windows.Forms.Keys.Control)), "ApplyRecommendedValue")});
            ceEmoneyBankDate.ShowLiterals = GrapeCity.Win.Spread.InputMan.CellType.ShowLiterals.PreDisplay;
            ceEmoneyBankDate_SideButtonInfoEx1.Interval = 0;
            ceEmoneyBankDate.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBaseInfo[] {
            ceEmoneyBankDate_SideButtonInfoEx1});
            this.sssEmoney.Columns.Get(3).CellType = ceEmoneyBankDate;
            this.sssEmoney.Columns.Get(3).ImeMode = System.Windows.Forms.ImeMode.Off;
            this.sssEmoney.Columns.Get(3).Label = "開始日";
            this.sssEmoney.Columns.Get(3).Locked = false;
            this.sssEmoney.Columns.Get(3).Width = 120F;
            ceEmoneyMoney.BackgroundImage = new FarPoint.Win.Picture(null, FarPoint.Win.RenderStyle.Normal, System.Drawing.Color.Empty, 0, FarPoint.Win.HorizontalAlignment.Left, FarPoint.Win.VerticalAlignment.Top);
            ceEmoneyMoney.ClearCollection = true;
            ceEmoneyMoney.DropDown.AllowDrop = false;
            ceEmoneyMoney.Fields.DecimalPart.MaxDigits = 0;
            ceEmoneyMoney.Fields.IntegerPart.MaxDigits = 9;
            ceEmoneyMoney.Fields.IntegerPart.MinDigits = 1;
            ceEmoneyMoney.Fields.SignSuffix.NegativePattern = "";
            ceEmoneyMoney.MaxValue = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
            ceEmoneyMoney.MinValue = new decimal(new int[] {
            999999999,
            0,
            0,
            -2147483648});
            ceEmoneyMoney.ShortcutKeys.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry[] {
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.F2, "SetZero"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.Subtract, "SwitchSign"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.OemMinus, "SwitchSign"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.MButton) 
                        | System.Windows.Forms.Keys.Back) 
                        | System.Windows.Forms.Keys.Control)), "ApplyRecommendedValue")});
            ceEmoneyMoney_SideButtonInfoEx1.Interval = 0;
            ceEmoneyMoney_SideButtonInfoEx1.Position = System.Windows.Forms.LeftRightAlignment.Left;
            ceEmoneyMoney.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBaseInfo[] {
            ceEmoneyMoney_SideButtonInfoEx1});
            this.sssEmoney.Columns.Get(4).CellType = ceEmoneyMoney;
            this.sssEmoney.Columns.Get(4).ImeMode = System.Windows.Forms.ImeMode.Off;
            this.sssEmoney.Columns.Get(4).Label = "開始残高";
            this.sssEmoney.Columns.Get(4).Locked = false;
            this.sssEmoney.Columns.Get(4).Width = 122F;
            ceEmoneyMemo.MaxLength = 40;
            this.sssEmoney.Columns.Get(5).CellType = ceEmoneyMemo;
            this.sssEmoney.Columns.Get(5).ImeMode = System.Windows.Forms.ImeMode.On;
            this.sssEmoney.Columns.Get(5).Label = "備考";
            this.sssEmoney.Columns.Get(5).Locked = false;
            this.sssEmoney.Columns.Get(5).Width = 116F;
            this.sssEmoney.Columns.Get(6).BackColor = System.Drawing.Color.FromArgb(0, 0, 0, 250);
            this.sssEmoney.Columns.Get(6).CellType = cEmoneyType;
            this.sssEmoney.Columns.Get(6).ImeMode = System.Windows.Forms.ImeMode.Off;
            this.sssEmoney.Columns.Get(6).Label = "種類";
            this.sssEmoney.Columns.Get(6).Locked = true;
            this.sssEmoney.Columns.Get(6).Width = 82F;
            this.sssEmoney.Columns.Get(7).BackColor = System.Drawing.Color.FromArgb(0, 0, 0, 250);
            this.sssEmoney.Columns.Get(7).CellType = cEmoneyCardNo;
            this.sssEmoney.Columns.Get(7).ImeMode = System.Windows.Forms.ImeMode.Off;
            this.sssEmoney.Columns.Get(7).Label = "カード番号";
            this.sssEmoney.Columns.Get(7).Locked = true;
            this.sssEmoney.Columns.Get(7).Width = 167F;
            this.sssEmoney.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssEmoney.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssEmoney.DefaultStyle.Locked = false;
            this.sssEmoney.DefaultStyle.Parent = "DataAreaDefault";
            this.sssEmoney.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssEmoney.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssEmoney.FilterBar.DefaultStyle.Locked = false;
            this.sssEmoney.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
            this.sssEmoney.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
            this.sssEmoney.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssEmoney.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sssEmoney.FilterBarHeaderStyle.Locked = false;
            this.sssEmoney.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sssEmoney.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sssEmoney.Protect = true;
            this.sssEmoney.RowHeader.Columns.Default.Resizable = false;
            this.sssEmoney.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssEmoney.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssEmoney.RowHeader.DefaultStyle.Locked = false;
            this.sssEmoney.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sssEmoney.RowHeader.Visible = false;
            this.sssEmoney.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sssEmoney.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssEmoney.SheetCornerStyle.Locked = false;
            this.sssEmoney.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
            // Formulas and custom names must be saved with A1 reference style
            this.sssEmoney.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.picArrow);
            this.tabPage5.Controls.Add(this.pnlCardDetail);
            this.tabPage5.Controls.Add(this.ssCard);
            this.tabPage5.Location = new System.Drawing.Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Size = new System.Drawing.Size(816, 433);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.Text = "カード";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // picArrow
            // 
            this.picArrow.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("picArrow.BackgroundImage")));
            this.picArrow.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.picArrow.Location = new System.Drawing.Point(365, 78);
            this.picArrow.Name = "picArrow";
            this.picArrow.Size = new System.Drawing.Size(39, 20);
            this.picArrow.TabIndex = 23;
            this.picArrow.TabStop = false;
            // 
            // pnlCardDetail
            // 
            this.pnlCardDetail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlCardDetail.BackColor = System.Drawing.Color.White;
            this.pnlCardDetail.Controls.Add(this.label15);
            this.pnlCardDetail.Controls.Add(this.label14);
            this.pnlCardDetail.Controls.Add(this.label13);
            this.pnlCardDetail.Controls.Add(this.label12);
            this.pnlCardDetail.Controls.Add(this.label11);
            this.pnlCardDetail.Controls.Add(this.label10);
            this.pnlCardDetail.Controls.Add(this.label9);
            this.pnlCardDetail.Controls.Add(this.ssCardBank);
            this.pnlCardDetail.Controls.Add(this.txtCardMemo);
            this.pnlCardDetail.Controls.Add(this.cmbCalc);
            this.pnlCardDetail.Controls.Add(this.cmbMon);
            this.pnlCardDetail.Controls.Add(this.cmbCut);
            this.pnlCardDetail.Controls.Add(this.txtCardName2);
            this.pnlCardDetail.Controls.Add(this.txtCardName);
            this.pnlCardDetail.Location = new System.Drawing.Point(410, 20);
            this.pnlCardDetail.Name = "pnlCardDetail";
            this.pnlCardDetail.Size = new System.Drawing.Size(380, 397);
            this.pnlCardDetail.TabIndex = 22;
            this.pnlCardDetail.LocationChanged += new System.EventHandler(this.pnlCardDetail_LocationChanged);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(8, 166);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(77, 12);
            this.label15.TabIndex = 29;
            this.label15.Text = "引落口座履歴";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(24, 127);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(29, 12);
            this.label14.TabIndex = 28;
            this.label14.Text = "備考";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(151, 101);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(41, 12);
            this.label13.TabIndex = 27;
            this.label13.Text = "引落日";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(12, 101);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(41, 12);
            this.label12.TabIndex = 26;
            this.label12.Text = "引落月";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(24, 50);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(29, 12);
            this.label11.TabIndex = 25;
            this.label11.Text = "略称";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(14, 75);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(39, 12);
            this.label10.TabIndex = 24;
            this.label10.Text = "締め日";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(8, 25);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(45, 12);
            this.label9.TabIndex = 23;
            this.label9.Text = "カード名";
            // 
            // ssCardBank
            // 
            this.ssCardBank.AccessibleDescription = "fpSpread3, Sheet1, Row 0, Column 0, ";
            this.ssCardBank.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ssCardBank.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentRow;
            this.ssCardBank.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.ssCardBank.Location = new System.Drawing.Point(59, 195);
            this.ssCardBank.Name = "ssCardBank";
            this.ssCardBank.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            this.ssCardBank.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sssCardBank});
            this.ssCardBank.Size = new System.Drawing.Size(282, 185);
            this.ssCardBank.TabIndex = 22;
            this.ssCardBank.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.ssCardBank.EditModeStarting += new FarPoint.Win.Spread.EditModeStartingEventHandler(this.ssCardBank_EditModeStarting);
            this.ssCardBank.EditModeOn += new System.EventHandler(this.ssCardBank_EditModeOn);
            this.ssCardBank.Change += new FarPoint.Win.Spread.ChangeEventHandler(this.ssCardBank_Change);
            this.ssCardBank.LeaveCell += new FarPoint.Win.Spread.LeaveCellEventHandler(this.ssCardBank_LeaveCell);
            this.ssCardBank.EnterCell += new FarPoint.Win.Spread.EnterCellEventHandler(this.ssCardBank_EnterCell);
            this.ssCardBank.EditChange += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.ssCardBank_EditChange);
            this.ssCardBank.Enter += new System.EventHandler(this.ssCardBank_Enter);
            this.ssCardBank.Leave += new System.EventHandler(this.act_Leave);
            // 
            // sssCardBank
            // 
            this.sssCardBank.Reset();
            this.sssCardBank.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.sssCardBank.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.sssCardBank.ColumnCount = 2;
            this.sssCardBank.RowCount = 10;
            this.sssCardBank.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCardBank.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCardBank.ColumnFooter.DefaultStyle.Locked = false;
            this.sssCardBank.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            this.sssCardBank.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCardBank.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCardBank.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sssCardBank.ColumnFooterSheetCornerStyle.Locked = false;
            this.sssCardBank.ColumnFooterSheetCornerStyle.Parent = "CornerFooterDefaultEnhanced";
            this.sssCardBank.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sssCardBank.ColumnHeader.Cells.Get(0, 0).Value = "適用日";
            this.sssCardBank.ColumnHeader.Cells.Get(0, 1).Value = "引落口座";
            this.sssCardBank.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCardBank.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCardBank.ColumnHeader.DefaultStyle.Locked = false;
            this.sssCardBank.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            ceCardBankDate.BackgroundImage = new FarPoint.Win.Picture(null, FarPoint.Win.RenderStyle.Normal, System.Drawing.Color.Empty, 0, FarPoint.Win.HorizontalAlignment.Left, FarPoint.Win.VerticalAlignment.Top);
            ceCardBankDate.ClearCollection = true;
            ceCardBankDate.DropDown.AllowDrop = false;
            dateLiteralFieldInfo9.Text = "/";
            dateLiteralFieldInfo10.Text = "/";
            ceCardBankDate.Fields.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateFieldInfo[] {
            dateYearFieldInfo4,
            dateLiteralFieldInfo9,
            dateMonthFieldInfo4,
            dateLiteralFieldInfo10,
            dateDayFieldInfo4});
            ceCardBankDate.ShortcutKeys.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry[] {
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.F2, "ShortcutClear"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.F5, "SetNow"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.MButton) 
                        | System.Windows.Forms.Keys.Back) 
                        | System.Windows.Forms.Keys.Control)), "ApplyRecommendedValue")});
            ceCardBankDate.ShowLiterals = GrapeCity.Win.Spread.InputMan.CellType.ShowLiterals.PreDisplay;
            ceCardBankDate_SideButtonInfoEx1.Interval = 0;
            ceCardBankDate.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBaseInfo[] {
            ceCardBankDate_SideButtonInfoEx1});
            ceCardBankDate.Spin.AllowSpin = false;
            this.sssCardBank.Columns.Get(0).CellType = ceCardBankDate;
            this.sssCardBank.Columns.Get(0).Label = "適用日";
            this.sssCardBank.Columns.Get(0).Locked = false;
            this.sssCardBank.Columns.Get(0).Width = 127F;
            ceCardBnk.AllowEditorVerticalAlign = true;
            ceCardBnk.ButtonAlign = FarPoint.Win.ButtonAlign.Right;
            this.sssCardBank.Columns.Get(1).CellType = ceCardBnk;
            this.sssCardBank.Columns.Get(1).Label = "引落口座";
            this.sssCardBank.Columns.Get(1).Locked = false;
            this.sssCardBank.Columns.Get(1).Width = 101F;
            this.sssCardBank.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCardBank.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCardBank.DefaultStyle.Locked = false;
            this.sssCardBank.DefaultStyle.Parent = "DataAreaDefault";
            this.sssCardBank.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCardBank.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCardBank.FilterBar.DefaultStyle.Locked = false;
            this.sssCardBank.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
            this.sssCardBank.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCardBank.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCardBank.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sssCardBank.FilterBarHeaderStyle.Locked = false;
            this.sssCardBank.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sssCardBank.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sssCardBank.Protect = true;
            this.sssCardBank.RestrictRows = true;
            this.sssCardBank.RowHeader.Columns.Default.Resizable = false;
            this.sssCardBank.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCardBank.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCardBank.RowHeader.DefaultStyle.Locked = false;
            this.sssCardBank.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sssCardBank.RowHeader.Visible = false;
            this.sssCardBank.SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.Single;
            this.sssCardBank.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCardBank.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCardBank.SheetCornerStyle.Locked = false;
            this.sssCardBank.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
            // Formulas and custom names must be saved with A1 reference style
            this.sssCardBank.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // txtCardMemo
            // 
            this.txtCardMemo.ImeMode = System.Windows.Forms.ImeMode.On;
            this.txtCardMemo.Location = new System.Drawing.Point(59, 124);
            this.txtCardMemo.MaxLength = 20;
            this.txtCardMemo.Name = "txtCardMemo";
            this.txtCardMemo.Size = new System.Drawing.Size(171, 19);
            this.txtCardMemo.TabIndex = 5;
            this.txtCardMemo.TextChanged += new System.EventHandler(this.txtCardMemo_TextChanged);
            this.txtCardMemo.Enter += new System.EventHandler(this.cCard_Enter);
            // 
            // cmbCalc
            // 
            this.cmbCalc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCalc.FormattingEnabled = true;
            this.cmbCalc.IntegralHeight = false;
            this.cmbCalc.Location = new System.Drawing.Point(198, 98);
            this.cmbCalc.MaxDropDownItems = 20;
            this.cmbCalc.Name = "cmbCalc";
            this.cmbCalc.Size = new System.Drawing.Size(74, 20);
            this.cmbCalc.TabIndex = 4;
            this.cmbCalc.SelectedIndexChanged += new System.EventHandler(this.cmbCalc_SelectedIndexChanged);
            this.cmbCalc.Enter += new System.EventHandler(this.cCard_Enter);
            // 
            // cmbMon
            // 
            this.cmbMon.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMon.FormattingEnabled = true;
            this.cmbMon.IntegralHeight = false;
            this.cmbMon.Items.AddRange(new object[] {
            "当月",
            "翌月",
            "翌々月"});
            this.cmbMon.Location = new System.Drawing.Point(59, 98);
            this.cmbMon.MaxDropDownItems = 20;
            this.cmbMon.Name = "cmbMon";
            this.cmbMon.Size = new System.Drawing.Size(74, 20);
            this.cmbMon.TabIndex = 3;
            this.cmbMon.SelectedIndexChanged += new System.EventHandler(this.cmbMon_SelectedIndexChanged);
            this.cmbMon.Enter += new System.EventHandler(this.cCard_Enter);
            // 
            // cmbCut
            // 
            this.cmbCut.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCut.FormattingEnabled = true;
            this.cmbCut.IntegralHeight = false;
            this.cmbCut.Location = new System.Drawing.Point(59, 72);
            this.cmbCut.MaxDropDownItems = 20;
            this.cmbCut.Name = "cmbCut";
            this.cmbCut.Size = new System.Drawing.Size(74, 20);
            this.cmbCut.TabIndex = 2;
            this.cmbCut.SelectedIndexChanged += new System.EventHandler(this.cmbCut_SelectedIndexChanged);
            this.cmbCut.Enter += new System.EventHandler(this.cCard_Enter);
            // 
            // txtCardName2
            // 
            this.txtCardName2.ImeMode = System.Windows.Forms.ImeMode.On;
            this.txtCardName2.Location = new System.Drawing.Point(59, 47);
            this.txtCardName2.MaxLength = 10;
            this.txtCardName2.Name = "txtCardName2";
            this.txtCardName2.Size = new System.Drawing.Size(74, 19);
            this.txtCardName2.TabIndex = 1;
            this.txtCardName2.TextChanged += new System.EventHandler(this.txtCardName2_TextChanged);
            this.txtCardName2.Enter += new System.EventHandler(this.cCard_Enter);
            this.txtCardName2.Leave += new System.EventHandler(this.txtCardName2_Leave);
            this.txtCardName2.Validating += new System.ComponentModel.CancelEventHandler(this.txtCardName2_Validating);
            // 
            // txtCardName
            // 
            this.txtCardName.ImeMode = System.Windows.Forms.ImeMode.On;
            this.txtCardName.Location = new System.Drawing.Point(59, 22);
            this.txtCardName.MaxLength = 40;
            this.txtCardName.Name = "txtCardName";
            this.txtCardName.Size = new System.Drawing.Size(171, 19);
            this.txtCardName.TabIndex = 0;
            this.txtCardName.TextChanged += new System.EventHandler(this.txtCardName_TextChanged);
            this.txtCardName.Enter += new System.EventHandler(this.cCard_Enter);
            this.txtCardName.Leave += new System.EventHandler(this.txtCardName_Leave);
            this.txtCardName.Validating += new System.ComponentModel.CancelEventHandler(this.txtCardName_Validating);
            // 
            // ssCard
            // 
            this.ssCard.AccessibleDescription = "ssCard, Card, Row 0, Column 0";
            this.ssCard.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ssCard.ContextMenuStrip = this.mnuPopup;
            this.ssCard.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.ssCard.Location = new System.Drawing.Point(21, 20);
            this.ssCard.Name = "ssCard";
            this.ssCard.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            this.ssCard.SelectionBlockOptions = FarPoint.Win.Spread.SelectionBlockOptions.None;
            this.ssCard.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sssCard});
            this.ssCard.Size = new System.Drawing.Size(337, 397);
            this.ssCard.TabIndex = 21;
            this.ssCard.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.ssCard.EditModeStarting += new FarPoint.Win.Spread.EditModeStartingEventHandler(this.ssCard_EditModeStarting);
            this.ssCard.EditModeOn += new System.EventHandler(this.ssCard_EditModeOn);
            this.ssCard.EditModeOff += new System.EventHandler(this.ssCard_EditModeOff);
            this.ssCard.SelectionChanged += new FarPoint.Win.Spread.SelectionChangedEventHandler(this.ssCard_SelectionChanged);
            this.ssCard.LeaveCell += new FarPoint.Win.Spread.LeaveCellEventHandler(this.ssCard_LeaveCell);
            this.ssCard.EnterCell += new FarPoint.Win.Spread.EnterCellEventHandler(this.ssCard_EnterCell);
            this.ssCard.ButtonClicked += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.ssCard_ButtonClicked);
            this.ssCard.TopChange += new FarPoint.Win.Spread.TopChangeEventHandler(this.ssCard_TopChange);
            this.ssCard.Enter += new System.EventHandler(this.act_Enter);
            this.ssCard.Leave += new System.EventHandler(this.ssCard_Leave);
            this.ssCard.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ssCard_MouseDown);
            this.ssCard.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ssCard_MouseMove);
            this.ssCard.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ssCard_MouseUp);
            // 
            // sssCard
            // 
            this.sssCard.Reset();
            this.sssCard.SheetName = "Card";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.sssCard.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.sssCard.ColumnCount = 3;
            this.sssCard.Cells.Get(0, 0).Value = false;
            this.sssCard.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCard.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCard.ColumnFooter.DefaultStyle.Locked = false;
            this.sssCard.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            this.sssCard.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCard.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCard.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sssCard.ColumnFooterSheetCornerStyle.Locked = false;
            this.sssCard.ColumnFooterSheetCornerStyle.Parent = "CornerFooterDefaultEnhanced";
            this.sssCard.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sssCard.ColumnHeader.Cells.Get(0, 0).Value = "使用";
            this.sssCard.ColumnHeader.Cells.Get(0, 1).Value = "カード名";
            this.sssCard.ColumnHeader.Cells.Get(0, 2).Value = "略称";
            this.sssCard.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCard.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCard.ColumnHeader.DefaultStyle.Locked = false;
            this.sssCard.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            ceCardSel.BackgroundImage = new FarPoint.Win.Picture(null, FarPoint.Win.RenderStyle.Normal, System.Drawing.Color.Empty, 0, FarPoint.Win.HorizontalAlignment.Center, FarPoint.Win.VerticalAlignment.Center);
            ceCardSel.Picture.False = ((System.Drawing.Image)(resources.GetObject("resource.False3")));
            ceCardSel.Picture.FalsePressed = ((System.Drawing.Image)(resources.GetObject("resource.FalsePressed3")));
            ceCardSel.Picture.True = ((System.Drawing.Image)(resources.GetObject("resource.True3")));
            ceCardSel.Picture.TruePressed = ((System.Drawing.Image)(resources.GetObject("resource.TruePressed3")));
            this.sssCard.Columns.Get(0).CellType = ceCardSel;
            this.sssCard.Columns.Get(0).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            this.sssCard.Columns.Get(0).Label = "使用";
            this.sssCard.Columns.Get(0).Locked = false;
            this.sssCard.Columns.Get(0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sssCard.Columns.Get(0).Width = 40F;
            ceCardNameCell.ReadOnly = true;
            this.sssCard.Columns.Get(1).CellType = ceCardNameCell;
            this.sssCard.Columns.Get(1).Label = "カード名";
            this.sssCard.Columns.Get(1).Width = 127F;
            ceCardRyaku.MaxLength = 5;
            ceCardRyaku.ReadOnly = true;
            this.sssCard.Columns.Get(2).CellType = ceCardRyaku;
            this.sssCard.Columns.Get(2).Label = "略称";
            this.sssCard.Columns.Get(2).Width = 101F;
            this.sssCard.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCard.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCard.DefaultStyle.Locked = false;
            this.sssCard.DefaultStyle.Parent = "DataAreaDefault";
            this.sssCard.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCard.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCard.FilterBar.DefaultStyle.Locked = false;
            this.sssCard.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
            this.sssCard.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCard.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCard.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sssCard.FilterBarHeaderStyle.Locked = false;
            this.sssCard.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sssCard.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sssCard.Protect = true;
            this.sssCard.RowHeader.Columns.Default.Resizable = false;
            this.sssCard.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCard.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCard.RowHeader.DefaultStyle.Locked = false;
            this.sssCard.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sssCard.RowHeader.Visible = false;
            this.sssCard.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sssCard.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssCard.SheetCornerStyle.Locked = false;
            this.sssCard.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
            this.sssCard.ShowRowSelector = true;
            // Formulas and custom names must be saved with A1 reference style
            this.sssCard.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // tabPage6
            // 
            this.tabPage6.Controls.Add(this.progressBar6);
            this.tabPage6.Controls.Add(this.ssHinmei);
            this.tabPage6.Location = new System.Drawing.Point(4, 22);
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.Padding = new System.Windows.Forms.Padding(20);
            this.tabPage6.Size = new System.Drawing.Size(816, 433);
            this.tabPage6.TabIndex = 5;
            this.tabPage6.Text = "品名";
            this.tabPage6.UseVisualStyleBackColor = true;
            // 
            // progressBar6
            // 
            this.progressBar6.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progressBar6.Location = new System.Drawing.Point(20, 395);
            this.progressBar6.Name = "progressBar6";
            this.progressBar6.Size = new System.Drawing.Size(776, 18);
            this.progressBar6.TabIndex = 27;
            this.progressBar6.Visible = false;
            // 
            // ssHinmei
            // 
            this.ssHinmei.AccessibleDescription = "ssHinmei, Sheet1, Row 0, Column 0";
            this.ssHinmei.ContextMenuStrip = this.mnuPopup;
            this.ssHinmei.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ssHinmei.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.ssHinmei.Location = new System.Drawing.Point(20, 20);
            this.ssHinmei.Name = "ssHinmei";
            this.ssHinmei.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sssHinmei});
            this.ssHinmei.Size = new System.Drawing.Size(776, 393);
            this.ssHinmei.TabIndex = 22;
            this.ssHinmei.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.ssHinmei.EditModeOn += new System.EventHandler(this.ssHinmei_EditModeOn);
            this.ssHinmei.EditModeOff += new System.EventHandler(this.ssHinmei_EditModeOff);
            this.ssHinmei.Change += new FarPoint.Win.Spread.ChangeEventHandler(this.ssHinmei_Change);
            this.ssHinmei.LeaveCell += new FarPoint.Win.Spread.LeaveCellEventHandler(this.ssHinmei_LeaveCell);
            this.ssHinmei.ComboSelChange += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.ssHinmei_ComboSelChange);
            this.ssHinmei.EditChange += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.ssHinmei_EditChange);
            this.ssHinmei.Enter += new System.EventHandler(this.act_Enter);
            // 
            // sssHinmei
            // 
            this.sssHinmei.Reset();
            this.sssHinmei.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.sssHinmei.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.sssHinmei.ColumnCount = 4;
            this.sssHinmei.RowCount = 490;
            this.sssHinmei.AutoGenerateColumns = false;
            this.sssHinmei.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssHinmei.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssHinmei.ColumnFooter.DefaultStyle.Locked = false;
            this.sssHinmei.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            this.sssHinmei.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sssHinmei.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssHinmei.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sssHinmei.ColumnFooterSheetCornerStyle.Locked = false;
            this.sssHinmei.ColumnFooterSheetCornerStyle.Parent = "CornerFooterDefaultEnhanced";
            this.sssHinmei.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sssHinmei.ColumnHeader.Cells.Get(0, 0).Value = "品名";
            this.sssHinmei.ColumnHeader.Cells.Get(0, 1).Value = "分類名";
            this.sssHinmei.ColumnHeader.Cells.Get(0, 2).Value = "費目";
            this.sssHinmei.ColumnHeader.Cells.Get(0, 3).Value = "内訳";
            this.sssHinmei.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssHinmei.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssHinmei.ColumnHeader.DefaultStyle.Locked = false;
            this.sssHinmei.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            cePropHName.MaxLength = 40;
            this.sssHinmei.Columns.Get(0).CellType = cePropHName;
            this.sssHinmei.Columns.Get(0).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
            this.sssHinmei.Columns.Get(0).ImeMode = System.Windows.Forms.ImeMode.On;
            this.sssHinmei.Columns.Get(0).ImeSentenceMode = FarPoint.Win.ImeSentenceMode.Dialect;
            this.sssHinmei.Columns.Get(0).Label = "品名";
            this.sssHinmei.Columns.Get(0).Locked = false;
            this.sssHinmei.Columns.Get(0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sssHinmei.Columns.Get(0).Width = 185F;
            cePropShop.DropDownButton = true;
            this.sssHinmei.Columns.Get(1).CellType = cePropShop;
            this.sssHinmei.Columns.Get(1).Label = "分類名";
            this.sssHinmei.Columns.Get(1).Locked = false;
            this.sssHinmei.Columns.Get(1).Tag = "Label";
            this.sssHinmei.Columns.Get(1).Width = 127F;
            cePropLmName.AllowEditorVerticalAlign = true;
            cePropLmName.ButtonAlign = FarPoint.Win.ButtonAlign.Right;
            this.sssHinmei.Columns.Get(2).CellType = cePropLmName;
            this.sssHinmei.Columns.Get(2).Label = "費目";
            this.sssHinmei.Columns.Get(2).Locked = false;
            this.sssHinmei.Columns.Get(2).Width = 113F;
            cePropMmName.AllowEditorVerticalAlign = true;
            cePropMmName.ButtonAlign = FarPoint.Win.ButtonAlign.Right;
            cePropMmName.Editable = true;
            this.sssHinmei.Columns.Get(3).CellType = cePropMmName;
            this.sssHinmei.Columns.Get(3).ImeMode = System.Windows.Forms.ImeMode.On;
            this.sssHinmei.Columns.Get(3).Label = "内訳";
            this.sssHinmei.Columns.Get(3).Locked = false;
            this.sssHinmei.Columns.Get(3).Width = 110F;
            this.sssHinmei.DataAllowAddNew = true;
            this.sssHinmei.DataAutoCellTypes = false;
            this.sssHinmei.DataAutoHeadings = false;
            this.sssHinmei.DataAutoSizeColumns = false;
            this.sssHinmei.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssHinmei.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssHinmei.DefaultStyle.Locked = false;
            this.sssHinmei.DefaultStyle.Parent = "DataAreaDefault";
            this.sssHinmei.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssHinmei.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssHinmei.FilterBar.DefaultStyle.Locked = false;
            this.sssHinmei.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
            this.sssHinmei.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
            this.sssHinmei.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssHinmei.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sssHinmei.FilterBarHeaderStyle.Locked = false;
            this.sssHinmei.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sssHinmei.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sssHinmei.Protect = true;
            this.sssHinmei.RestrictColumns = true;
            this.sssHinmei.RestrictRows = true;
            this.sssHinmei.RowHeader.Columns.Default.Resizable = false;
            this.sssHinmei.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssHinmei.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssHinmei.RowHeader.DefaultStyle.Locked = false;
            this.sssHinmei.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sssHinmei.RowHeader.Visible = false;
            this.sssHinmei.SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.Single;
            this.sssHinmei.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sssHinmei.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssHinmei.SheetCornerStyle.Locked = false;
            this.sssHinmei.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
            // Formulas and custom names must be saved with A1 reference style
            this.sssHinmei.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // tabPage7
            // 
            this.tabPage7.Controls.Add(this.ssShop);
            this.tabPage7.Location = new System.Drawing.Point(4, 22);
            this.tabPage7.Name = "tabPage7";
            this.tabPage7.Padding = new System.Windows.Forms.Padding(20);
            this.tabPage7.Size = new System.Drawing.Size(816, 433);
            this.tabPage7.TabIndex = 6;
            this.tabPage7.Text = "店名";
            this.tabPage7.UseVisualStyleBackColor = true;
            // 
            // ssShop
            // 
            this.ssShop.AccessibleDescription = "fpSpread5, Sheet1, Row 0, Column 0, ";
            this.ssShop.ContextMenuStrip = this.mnuPopup;
            this.ssShop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ssShop.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.ssShop.Location = new System.Drawing.Point(20, 20);
            this.ssShop.Name = "ssShop";
            this.ssShop.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            this.ssShop.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sssShop});
            this.ssShop.Size = new System.Drawing.Size(776, 393);
            this.ssShop.TabIndex = 23;
            this.ssShop.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.ssShop.EditModeOn += new System.EventHandler(this.ssShop_EditModeOn);
            this.ssShop.EditModeOff += new System.EventHandler(this.ssShop_EditModeOff);
            this.ssShop.Change += new FarPoint.Win.Spread.ChangeEventHandler(this.ssShop_Change);
            this.ssShop.LeaveCell += new FarPoint.Win.Spread.LeaveCellEventHandler(this.ssShop_LeaveCell);
            this.ssShop.Enter += new System.EventHandler(this.act_Enter);
            // 
            // sssShop
            // 
            this.sssShop.Reset();
            this.sssShop.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.sssShop.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.sssShop.ColumnCount = 3;
            this.sssShop.RowCount = 497;
            this.sssShop.AutoGenerateColumns = false;
            this.sssShop.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssShop.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssShop.ColumnFooter.DefaultStyle.Locked = false;
            this.sssShop.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            this.sssShop.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sssShop.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssShop.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sssShop.ColumnFooterSheetCornerStyle.Locked = false;
            this.sssShop.ColumnFooterSheetCornerStyle.Parent = "CornerFooterDefaultEnhanced";
            this.sssShop.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sssShop.ColumnHeader.Cells.Get(0, 0).Value = "店名";
            this.sssShop.ColumnHeader.Cells.Get(0, 1).Value = "分類名";
            this.sssShop.ColumnHeader.Cells.Get(0, 2).Value = "税込";
            this.sssShop.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssShop.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssShop.ColumnHeader.DefaultStyle.Locked = false;
            this.sssShop.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            ceShopName.MaxLength = 40;
            this.sssShop.Columns.Get(0).CellType = ceShopName;
            this.sssShop.Columns.Get(0).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
            this.sssShop.Columns.Get(0).ImeMode = System.Windows.Forms.ImeMode.On;
            this.sssShop.Columns.Get(0).Label = "店名";
            this.sssShop.Columns.Get(0).Locked = false;
            this.sssShop.Columns.Get(0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sssShop.Columns.Get(0).Width = 185F;
            ceShopType.AllowEditorVerticalAlign = true;
            ceShopType.ButtonAlign = FarPoint.Win.ButtonAlign.Right;
            this.sssShop.Columns.Get(1).CellType = ceShopType;
            this.sssShop.Columns.Get(1).Label = "分類名";
            this.sssShop.Columns.Get(1).Locked = false;
            this.sssShop.Columns.Get(1).Width = 127F;
            ceShopMoney.BackgroundImage = new FarPoint.Win.Picture(null, FarPoint.Win.RenderStyle.Normal, System.Drawing.Color.Empty, 0, FarPoint.Win.HorizontalAlignment.Center, FarPoint.Win.VerticalAlignment.Center);
            this.sssShop.Columns.Get(2).CellType = ceShopMoney;
            this.sssShop.Columns.Get(2).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            this.sssShop.Columns.Get(2).Label = "税込";
            this.sssShop.Columns.Get(2).Locked = false;
            this.sssShop.Columns.Get(2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sssShop.Columns.Get(2).Width = 113F;
            this.sssShop.DataAllowAddNew = true;
            this.sssShop.DataAutoHeadings = false;
            this.sssShop.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssShop.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssShop.DefaultStyle.Locked = false;
            this.sssShop.DefaultStyle.Parent = "DataAreaDefault";
            this.sssShop.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssShop.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssShop.FilterBar.DefaultStyle.Locked = false;
            this.sssShop.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
            this.sssShop.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
            this.sssShop.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssShop.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sssShop.FilterBarHeaderStyle.Locked = false;
            this.sssShop.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sssShop.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sssShop.Protect = true;
            this.sssShop.RestrictColumns = true;
            this.sssShop.RestrictRows = true;
            this.sssShop.RowHeader.Columns.Default.Resizable = false;
            this.sssShop.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sssShop.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssShop.RowHeader.DefaultStyle.Locked = false;
            this.sssShop.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sssShop.RowHeader.Visible = false;
            this.sssShop.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sssShop.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sssShop.SheetCornerStyle.Locked = false;
            this.sssShop.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
            // Formulas and custom names must be saved with A1 reference style
            this.sssShop.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // tabPage8
            // 
            this.tabPage8.Controls.Add(this.groupBox8);
            this.tabPage8.Controls.Add(this.groupBox6);
            this.tabPage8.Controls.Add(this.groupBox5);
            this.tabPage8.Controls.Add(this.groupBox4);
            this.tabPage8.Controls.Add(this.groupBox3);
            this.tabPage8.Controls.Add(this.label24);
            this.tabPage8.Controls.Add(this.groupBox2);
            this.tabPage8.Controls.Add(this.groupBox1);
            this.tabPage8.Controls.Add(this.cmbCalendarYear);
            this.tabPage8.Location = new System.Drawing.Point(4, 22);
            this.tabPage8.Name = "tabPage8";
            this.tabPage8.Size = new System.Drawing.Size(816, 433);
            this.tabPage8.TabIndex = 7;
            this.tabPage8.Text = "環境";
            this.tabPage8.UseVisualStyleBackColor = true;
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.label26);
            this.groupBox8.Controls.Add(this.picColorSv);
            this.groupBox8.Controls.Add(this.picColorHv);
            this.groupBox8.Controls.Add(this.label16);
            this.groupBox8.Controls.Add(this.label8);
            this.groupBox8.Controls.Add(this.picColorS);
            this.groupBox8.Controls.Add(this.picColorH);
            this.groupBox8.Controls.Add(this.fgColor);
            this.groupBox8.Controls.Add(this.label7);
            this.groupBox8.Controls.Add(this.cmbColor);
            this.groupBox8.Controls.Add(this.btnColorIni);
            this.groupBox8.Controls.Add(this.btnScreenFont);
            this.groupBox8.Controls.Add(this.label21);
            this.groupBox8.Controls.Add(this.btnPrintFont);
            this.groupBox8.Controls.Add(this.label22);
            this.groupBox8.Location = new System.Drawing.Point(206, 118);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(562, 195);
            this.groupBox8.TabIndex = 32;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "色設定・フォント";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(370, 32);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(85, 12);
            this.label26.TabIndex = 35;
            this.label26.Text = "色設定プレビュー";
            // 
            // picColorSv
            // 
            this.picColorSv.Image = ((System.Drawing.Image)(resources.GetObject("picColorSv.Image")));
            this.picColorSv.Location = new System.Drawing.Point(279, 89);
            this.picColorSv.Name = "picColorSv";
            this.picColorSv.Size = new System.Drawing.Size(5, 16);
            this.picColorSv.TabIndex = 34;
            this.picColorSv.TabStop = false;
            // 
            // picColorHv
            // 
            this.picColorHv.Image = ((System.Drawing.Image)(resources.GetObject("picColorHv.Image")));
            this.picColorHv.Location = new System.Drawing.Point(134, 54);
            this.picColorHv.Name = "picColorHv";
            this.picColorHv.Size = new System.Drawing.Size(5, 16);
            this.picColorHv.TabIndex = 33;
            this.picColorHv.TabStop = false;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(59, 87);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(25, 12);
            this.label16.TabIndex = 32;
            this.label16.Text = "濃さ";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(43, 66);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(41, 12);
            this.label8.TabIndex = 31;
            this.label8.Text = "色指定";
            // 
            // picColorS
            // 
            this.picColorS.Location = new System.Drawing.Point(90, 87);
            this.picColorS.Name = "picColorS";
            this.picColorS.Size = new System.Drawing.Size(251, 16);
            this.picColorS.TabIndex = 30;
            this.picColorS.TabStop = false;
            this.picColorS.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picColorS_MouseUp);
            // 
            // picColorH
            // 
            this.picColorH.Location = new System.Drawing.Point(90, 66);
            this.picColorH.Name = "picColorH";
            this.picColorH.Size = new System.Drawing.Size(251, 16);
            this.picColorH.TabIndex = 29;
            this.picColorH.TabStop = false;
            this.picColorH.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picColorH_MouseUp);
            // 
            // fgColor
            // 
            this.fgColor.AllowDelete = true;
            this.fgColor.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
            this.fgColor.AllowEditing = false;
            this.fgColor.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
            this.fgColor.ColumnInfo = resources.GetString("fgColor.ColumnInfo");
            this.fgColor.EditOptions = C1.Win.C1FlexGrid.EditFlags.None;
            this.fgColor.FocusRect = C1.Win.C1FlexGrid.FocusRectEnum.Solid;
            this.fgColor.Font = new System.Drawing.Font("MS UI Gothic", 9F);
            this.fgColor.HighLight = C1.Win.C1FlexGrid.HighLightEnum.Never;
            this.fgColor.Location = new System.Drawing.Point(362, 50);
            this.fgColor.Name = "fgColor";
            this.fgColor.Rows.Count = 5;
            this.fgColor.Rows.DefaultSize = 18;
            this.fgColor.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.fgColor.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Cell;
            this.fgColor.ShowSortPosition = C1.Win.C1FlexGrid.ShowSortPositionEnum.None;
            this.fgColor.Size = new System.Drawing.Size(181, 117);
            this.fgColor.StyleInfo = resources.GetString("fgColor.StyleInfo");
            this.fgColor.TabIndex = 28;
            this.fgColor.Tree.Indent = 16;
            this.fgColor.Tree.NodeImageCollapsed = global::mom10.Properties.Resources.FILE_close;
            this.fgColor.Tree.NodeImageExpanded = global::mom10.Properties.Resources.FILE_open;
            this.fgColor.Tree.Style = C1.Win.C1FlexGrid.TreeStyleFlags.Simple;
            this.fgColor.Click += new System.EventHandler(this.fgColor_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(43, 27);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(41, 12);
            this.label7.TabIndex = 27;
            this.label7.Text = "基本色";
            // 
            // cmbColor
            // 
            this.cmbColor.BackColor = System.Drawing.Color.White;
            this.cmbColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbColor.FormattingEnabled = true;
            this.cmbColor.IntegralHeight = false;
            this.cmbColor.Location = new System.Drawing.Point(90, 24);
            this.cmbColor.MaxDropDownItems = 20;
            this.cmbColor.Name = "cmbColor";
            this.cmbColor.Size = new System.Drawing.Size(87, 20);
            this.cmbColor.TabIndex = 26;
            this.cmbColor.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbColor_DrawItem);
            this.cmbColor.SelectedIndexChanged += new System.EventHandler(this.cmbColor_SelectedIndexChanged);
            // 
            // btnColorIni
            // 
            this.btnColorIni.Location = new System.Drawing.Point(262, 23);
            this.btnColorIni.Name = "btnColorIni";
            this.btnColorIni.Size = new System.Drawing.Size(79, 21);
            this.btnColorIni.TabIndex = 24;
            this.btnColorIni.Text = "初期色";
            this.btnColorIni.UseVisualStyleBackColor = true;
            this.btnColorIni.Click += new System.EventHandler(this.btnColorIni_Click);
            // 
            // btnScreenFont
            // 
            this.btnScreenFont.Location = new System.Drawing.Point(90, 120);
            this.btnScreenFont.Name = "btnScreenFont";
            this.btnScreenFont.Size = new System.Drawing.Size(251, 21);
            this.btnScreenFont.TabIndex = 20;
            this.btnScreenFont.Text = "MS UI";
            this.btnScreenFont.UseVisualStyleBackColor = true;
            this.btnScreenFont.Click += new System.EventHandler(this.btnScreenFont_Click);
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(22, 124);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(62, 12);
            this.label21.TabIndex = 21;
            this.label21.Text = "画面フォント";
            // 
            // btnPrintFont
            // 
            this.btnPrintFont.Location = new System.Drawing.Point(90, 146);
            this.btnPrintFont.Name = "btnPrintFont";
            this.btnPrintFont.Size = new System.Drawing.Size(251, 21);
            this.btnPrintFont.TabIndex = 22;
            this.btnPrintFont.Text = "MS UI";
            this.btnPrintFont.UseVisualStyleBackColor = true;
            this.btnPrintFont.Click += new System.EventHandler(this.btnPrintFont_Click);
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(22, 150);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(62, 12);
            this.label22.TabIndex = 23;
            this.label22.Text = "印刷フォント";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.chkMomVoice);
            this.groupBox6.Controls.Add(this.chkOpenBGM);
            this.groupBox6.Location = new System.Drawing.Point(14, 246);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(174, 67);
            this.groupBox6.TabIndex = 32;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "音声";
            // 
            // chkMomVoice
            // 
            this.chkMomVoice.AutoSize = true;
            this.chkMomVoice.Location = new System.Drawing.Point(11, 40);
            this.chkMomVoice.Name = "chkMomVoice";
            this.chkMomVoice.Size = new System.Drawing.Size(65, 16);
            this.chkMomVoice.TabIndex = 3;
            this.chkMomVoice.Text = "マムの声";
            this.chkMomVoice.UseVisualStyleBackColor = true;
            this.chkMomVoice.CheckedChanged += new System.EventHandler(this.chkMomVoice_CheckedChanged);
            // 
            // chkOpenBGM
            // 
            this.chkOpenBGM.AutoSize = true;
            this.chkOpenBGM.Location = new System.Drawing.Point(11, 18);
            this.chkOpenBGM.Name = "chkOpenBGM";
            this.chkOpenBGM.Size = new System.Drawing.Size(73, 16);
            this.chkOpenBGM.TabIndex = 2;
            this.chkOpenBGM.Text = "起動BGM";
            this.chkOpenBGM.UseVisualStyleBackColor = true;
            this.chkOpenBGM.CheckedChanged += new System.EventHandler(this.chkOpenBGM_CheckedChanged);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.btnHoliday);
            this.groupBox5.Controls.Add(this.cmbWeekTop);
            this.groupBox5.Controls.Add(this.cmbBootMode);
            this.groupBox5.Controls.Add(this.label17);
            this.groupBox5.Controls.Add(this.label18);
            this.groupBox5.Location = new System.Drawing.Point(14, 118);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(174, 114);
            this.groupBox5.TabIndex = 33;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "表示";
            // 
            // btnHoliday
            // 
            this.btnHoliday.Location = new System.Drawing.Point(11, 50);
            this.btnHoliday.Name = "btnHoliday";
            this.btnHoliday.Size = new System.Drawing.Size(79, 21);
            this.btnHoliday.TabIndex = 25;
            this.btnHoliday.Text = "休日設定";
            this.btnHoliday.UseVisualStyleBackColor = true;
            this.btnHoliday.Click += new System.EventHandler(this.btnHoliday_Click);
            // 
            // cmbWeekTop
            // 
            this.cmbWeekTop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWeekTop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbWeekTop.FormattingEnabled = true;
            this.cmbWeekTop.IntegralHeight = false;
            this.cmbWeekTop.Items.AddRange(new object[] {
            "日曜日",
            "月曜日",
            "火曜日",
            "水曜日",
            "木曜日",
            "金曜日",
            "土曜日"});
            this.cmbWeekTop.Location = new System.Drawing.Point(69, 21);
            this.cmbWeekTop.MaxDropDownItems = 20;
            this.cmbWeekTop.Name = "cmbWeekTop";
            this.cmbWeekTop.Size = new System.Drawing.Size(87, 20);
            this.cmbWeekTop.TabIndex = 11;
            this.cmbWeekTop.SelectionChangeCommitted += new System.EventHandler(this.cmbWeekTop_SelectionChangeCommitted);
            // 
            // cmbBootMode
            // 
            this.cmbBootMode.BackColor = System.Drawing.SystemColors.Window;
            this.cmbBootMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBootMode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbBootMode.FormattingEnabled = true;
            this.cmbBootMode.IntegralHeight = false;
            this.cmbBootMode.Location = new System.Drawing.Point(68, 85);
            this.cmbBootMode.MaxDropDownItems = 20;
            this.cmbBootMode.Name = "cmbBootMode";
            this.cmbBootMode.Size = new System.Drawing.Size(87, 20);
            this.cmbBootMode.TabIndex = 13;
            this.cmbBootMode.SelectionChangeCommitted += new System.EventHandler(this.cmbBootMode_SelectionChangeCommitted);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(9, 24);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(39, 12);
            this.label17.TabIndex = 12;
            this.label17.Text = "週始め";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(8, 88);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(53, 12);
            this.label18.TabIndex = 14;
            this.label18.Text = "起動画面";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.chkHinmeiList);
            this.groupBox4.Controls.Add(this.chkHinmeiListSilent);
            this.groupBox4.Controls.Add(this.chkShopList);
            this.groupBox4.Controls.Add(this.chkShopListSilent);
            this.groupBox4.Location = new System.Drawing.Point(206, 16);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(261, 65);
            this.groupBox4.TabIndex = 32;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "品名・店名入力";
            // 
            // chkHinmeiList
            // 
            this.chkHinmeiList.AutoSize = true;
            this.chkHinmeiList.Location = new System.Drawing.Point(6, 18);
            this.chkHinmeiList.Name = "chkHinmeiList";
            this.chkHinmeiList.Size = new System.Drawing.Size(133, 16);
            this.chkHinmeiList.TabIndex = 2;
            this.chkHinmeiList.Text = "品名をリストに登録する";
            this.chkHinmeiList.UseVisualStyleBackColor = true;
            this.chkHinmeiList.CheckedChanged += new System.EventHandler(this.chkHinmeiList_CheckedChanged);
            // 
            // chkHinmeiListSilent
            // 
            this.chkHinmeiListSilent.AutoSize = true;
            this.chkHinmeiListSilent.Location = new System.Drawing.Point(145, 18);
            this.chkHinmeiListSilent.Name = "chkHinmeiListSilent";
            this.chkHinmeiListSilent.Size = new System.Drawing.Size(100, 16);
            this.chkHinmeiListSilent.TabIndex = 3;
            this.chkHinmeiListSilent.Text = "登録確認をする";
            this.chkHinmeiListSilent.UseVisualStyleBackColor = true;
            this.chkHinmeiListSilent.CheckedChanged += new System.EventHandler(this.chkHinmeiListSilent_CheckedChanged);
            // 
            // chkShopList
            // 
            this.chkShopList.AutoSize = true;
            this.chkShopList.Location = new System.Drawing.Point(6, 40);
            this.chkShopList.Name = "chkShopList";
            this.chkShopList.Size = new System.Drawing.Size(133, 16);
            this.chkShopList.TabIndex = 5;
            this.chkShopList.Text = "店名をリストに登録する";
            this.chkShopList.UseVisualStyleBackColor = true;
            this.chkShopList.CheckedChanged += new System.EventHandler(this.chkShopList_CheckedChanged);
            // 
            // chkShopListSilent
            // 
            this.chkShopListSilent.AutoSize = true;
            this.chkShopListSilent.Location = new System.Drawing.Point(145, 40);
            this.chkShopListSilent.Name = "chkShopListSilent";
            this.chkShopListSilent.Size = new System.Drawing.Size(100, 16);
            this.chkShopListSilent.TabIndex = 6;
            this.chkShopListSilent.Text = "登録確認をする";
            this.chkShopListSilent.UseVisualStyleBackColor = true;
            this.chkShopListSilent.CheckedChanged += new System.EventHandler(this.chkShopListSilent_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.chkBankIn);
            this.groupBox3.Controls.Add(this.chkBankOut);
            this.groupBox3.Location = new System.Drawing.Point(14, 16);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(174, 68);
            this.groupBox3.TabIndex = 32;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "口座入力";
            // 
            // chkBankIn
            // 
            this.chkBankIn.AutoSize = true;
            this.chkBankIn.Location = new System.Drawing.Point(6, 18);
            this.chkBankIn.Name = "chkBankIn";
            this.chkBankIn.Size = new System.Drawing.Size(140, 16);
            this.chkBankIn.TabIndex = 0;
            this.chkBankIn.Text = "口座入金は休日の前日";
            this.chkBankIn.UseVisualStyleBackColor = true;
            this.chkBankIn.CheckedChanged += new System.EventHandler(this.chkBankIn_CheckedChanged);
            // 
            // chkBankOut
            // 
            this.chkBankOut.AutoSize = true;
            this.chkBankOut.Location = new System.Drawing.Point(6, 40);
            this.chkBankOut.Name = "chkBankOut";
            this.chkBankOut.Size = new System.Drawing.Size(140, 16);
            this.chkBankOut.TabIndex = 1;
            this.chkBankOut.Text = "口座出金は休日の後日";
            this.chkBankOut.UseVisualStyleBackColor = true;
            this.chkBankOut.CheckedChanged += new System.EventHandler(this.chkBankOut_CheckedChanged);
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(23, 350);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(53, 12);
            this.label24.TabIndex = 30;
            this.label24.Text = "年号表示";
            this.label24.Visible = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cmbBonus2);
            this.groupBox2.Controls.Add(this.cmbBonus1);
            this.groupBox2.Location = new System.Drawing.Point(488, 16);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(91, 68);
            this.groupBox2.TabIndex = 31;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "ボーナス月";
            // 
            // cmbBonus2
            // 
            this.cmbBonus2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBonus2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbBonus2.FormattingEnabled = true;
            this.cmbBonus2.IntegralHeight = false;
            this.cmbBonus2.Items.AddRange(new object[] {
            "１月",
            "２月",
            "３月",
            "４月",
            "５月",
            "６月",
            "７月",
            "８月",
            "９月",
            "10月",
            "11月",
            "12月"});
            this.cmbBonus2.Location = new System.Drawing.Point(13, 38);
            this.cmbBonus2.MaxDropDownItems = 20;
            this.cmbBonus2.Name = "cmbBonus2";
            this.cmbBonus2.Size = new System.Drawing.Size(54, 20);
            this.cmbBonus2.TabIndex = 28;
            this.cmbBonus2.SelectionChangeCommitted += new System.EventHandler(this.cmbBonus2_SelectionChangeCommitted);
            // 
            // cmbBonus1
            // 
            this.cmbBonus1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBonus1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbBonus1.FormattingEnabled = true;
            this.cmbBonus1.IntegralHeight = false;
            this.cmbBonus1.Items.AddRange(new object[] {
            "１月",
            "２月",
            "３月",
            "４月",
            "５月",
            "６月",
            "７月",
            "８月",
            "９月",
            "10月",
            "11月",
            "12月"});
            this.cmbBonus1.Location = new System.Drawing.Point(13, 16);
            this.cmbBonus1.MaxDropDownItems = 20;
            this.cmbBonus1.Name = "cmbBonus1";
            this.cmbBonus1.Size = new System.Drawing.Size(54, 20);
            this.cmbBonus1.TabIndex = 27;
            this.cmbBonus1.SelectionChangeCommitted += new System.EventHandler(this.cmbBonus1_SelectionChangeCommitted);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.nmeTax2);
            this.groupBox1.Controls.Add(this.nmeTax1);
            this.groupBox1.Controls.Add(this.cmbTaxMode);
            this.groupBox1.Controls.Add(this.label19);
            this.groupBox1.Controls.Add(this.label23);
            this.groupBox1.Controls.Add(this.label20);
            this.groupBox1.Location = new System.Drawing.Point(594, 13);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(174, 99);
            this.groupBox1.TabIndex = 26;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "電卓";
            // 
            // nmeTax2
            // 
            this.nmeTax2.BackColor = System.Drawing.SystemColors.Window;
            this.nmeTax2.CalcButton = false;
            this.nmeTax2.DecimalPlaces = 0;
            this.nmeTax2.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nmeTax2.Location = new System.Drawing.Point(68, 44);
            this.nmeTax2.Margin = new System.Windows.Forms.Padding(0);
            this.nmeTax2.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.nmeTax2.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.nmeTax2.Name = "nmeTax2";
            this.nmeTax2.NegativeForeColor = System.Drawing.Color.Red;
            this.nmeTax2.ReadOnly = false;
            this.nmeTax2.SelectStart = 1;
            this.nmeTax2.Size = new System.Drawing.Size(71, 17);
            this.nmeTax2.SpinButton = true;
            this.nmeTax2.TabIndex = 27;
            this.nmeTax2.Unit = "%";
            this.nmeTax2.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.nmeTax2.ValueChanged += new System.EventHandler(this.nmeTax2_ValueChanged);
            // 
            // nmeTax1
            // 
            this.nmeTax1.BackColor = System.Drawing.SystemColors.Window;
            this.nmeTax1.CalcButton = false;
            this.nmeTax1.DecimalPlaces = 0;
            this.nmeTax1.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nmeTax1.Location = new System.Drawing.Point(68, 18);
            this.nmeTax1.Margin = new System.Windows.Forms.Padding(0);
            this.nmeTax1.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.nmeTax1.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.nmeTax1.Name = "nmeTax1";
            this.nmeTax1.NegativeForeColor = System.Drawing.Color.Red;
            this.nmeTax1.ReadOnly = false;
            this.nmeTax1.SelectStart = 1;
            this.nmeTax1.Size = new System.Drawing.Size(71, 17);
            this.nmeTax1.SpinButton = true;
            this.nmeTax1.TabIndex = 26;
            this.nmeTax1.Unit = "%";
            this.nmeTax1.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.nmeTax1.ValueChanged += new System.EventHandler(this.nmeTax1_ValueChanged);
            // 
            // cmbTaxMode
            // 
            this.cmbTaxMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTaxMode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbTaxMode.FormattingEnabled = true;
            this.cmbTaxMode.IntegralHeight = false;
            this.cmbTaxMode.Items.AddRange(new object[] {
            "切り捨て",
            "切り上げ",
            "四捨五入"});
            this.cmbTaxMode.Location = new System.Drawing.Point(68, 65);
            this.cmbTaxMode.MaxDropDownItems = 20;
            this.cmbTaxMode.Name = "cmbTaxMode";
            this.cmbTaxMode.Size = new System.Drawing.Size(87, 20);
            this.cmbTaxMode.TabIndex = 18;
            this.cmbTaxMode.SelectionChangeCommitted += new System.EventHandler(this.cmbTaxMode_SelectionChangeCommitted);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(25, 23);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(35, 12);
            this.label19.TabIndex = 16;
            this.label19.Text = "税率1";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(25, 45);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(35, 12);
            this.label23.TabIndex = 24;
            this.label23.Text = "税率2";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(8, 68);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(53, 12);
            this.label20.TabIndex = 19;
            this.label20.Text = "税金端数";
            // 
            // cmbCalendarYear
            // 
            this.cmbCalendarYear.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCalendarYear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbCalendarYear.FormattingEnabled = true;
            this.cmbCalendarYear.IntegralHeight = false;
            this.cmbCalendarYear.Items.AddRange(new object[] {
            "元号",
            "西暦"});
            this.cmbCalendarYear.Location = new System.Drawing.Point(82, 347);
            this.cmbCalendarYear.MaxDropDownItems = 20;
            this.cmbCalendarYear.Name = "cmbCalendarYear";
            this.cmbCalendarYear.Size = new System.Drawing.Size(87, 20);
            this.cmbCalendarYear.TabIndex = 29;
            this.cmbCalendarYear.Visible = false;
            this.cmbCalendarYear.SelectedIndexChanged += new System.EventHandler(this.cmbCalendarYear_SelectedIndexChanged);
            // 
            // pnlToolbar
            // 
            this.pnlToolbar.Controls.Add(this.lblInitBank);
            this.pnlToolbar.Controls.Add(this.cmbInitBank);
            this.pnlToolbar.Controls.Add(this.btnCancel);
            this.pnlToolbar.Controls.Add(this.btnLabelEdit);
            this.pnlToolbar.Controls.Add(this.btnDown);
            this.pnlToolbar.Controls.Add(this.btnUp);
            this.pnlToolbar.Controls.Add(this.btnDel);
            this.pnlToolbar.Controls.Add(this.btnEdit);
            this.pnlToolbar.Controls.Add(this.btnAdd);
            this.pnlToolbar.Controls.Add(this.lblSort);
            this.pnlToolbar.Controls.Add(this.cmbSort);
            this.pnlToolbar.Controls.Add(this.btnExit);
            this.pnlToolbar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlToolbar.Location = new System.Drawing.Point(0, 430);
            this.pnlToolbar.Name = "pnlToolbar";
            this.pnlToolbar.Size = new System.Drawing.Size(824, 64);
            this.pnlToolbar.TabIndex = 1;
            // 
            // lblInitBank
            // 
            this.lblInitBank.AutoSize = true;
            this.lblInitBank.Location = new System.Drawing.Point(315, 16);
            this.lblInitBank.Name = "lblInitBank";
            this.lblInitBank.Size = new System.Drawing.Size(123, 12);
            this.lblInitBank.TabIndex = 11;
            this.lblInitBank.Text = "入力画面の取扱初期値";
            this.lblInitBank.Visible = false;
            // 
            // cmbInitBank
            // 
            this.cmbInitBank.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInitBank.FormattingEnabled = true;
            this.cmbInitBank.Items.AddRange(new object[] {
            "分類順",
            "品名順",
            "登録順",
            "頻度順",
            "日付順",
            "費目順"});
            this.cmbInitBank.Location = new System.Drawing.Point(317, 31);
            this.cmbInitBank.Name = "cmbInitBank";
            this.cmbInitBank.Size = new System.Drawing.Size(121, 20);
            this.cmbInitBank.TabIndex = 10;
            this.toolTip1.SetToolTip(this.cmbInitBank, "明細一覧画面、レシート入力画面で取扱の初期値を指定します。");
            this.cmbInitBank.Visible = false;
            this.cmbInitBank.SelectedValueChanged += new System.EventHandler(this.cmbInitBank_SelectedValueChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.White;
            this.btnCancel.Image = global::mom10.Properties.Resources.中止;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnCancel.Location = new System.Drawing.Point(691, 7);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(46, 52);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "中止";
            this.btnCancel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnLabelEdit
            // 
            this.btnLabelEdit.BackColor = System.Drawing.Color.White;
            this.btnLabelEdit.Image = global::mom10.Properties.Resources.分類;
            this.btnLabelEdit.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnLabelEdit.Location = new System.Drawing.Point(573, 7);
            this.btnLabelEdit.Name = "btnLabelEdit";
            this.btnLabelEdit.Size = new System.Drawing.Size(46, 52);
            this.btnLabelEdit.TabIndex = 8;
            this.btnLabelEdit.Text = "分類";
            this.btnLabelEdit.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnLabelEdit.UseVisualStyleBackColor = false;
            this.btnLabelEdit.Visible = false;
            this.btnLabelEdit.Click += new System.EventHandler(this.btnLabelEdit_Click);
            // 
            // btnDown
            // 
            this.btnDown.BackColor = System.Drawing.Color.White;
            this.btnDown.Image = global::mom10.Properties.Resources._08arw_16db3;
            this.btnDown.Location = new System.Drawing.Point(262, 6);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(46, 52);
            this.btnDown.TabIndex = 7;
            this.btnDown.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnDown.UseVisualStyleBackColor = false;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.BackColor = System.Drawing.Color.White;
            this.btnUp.Image = global::mom10.Properties.Resources._08arw_15ub3;
            this.btnUp.Location = new System.Drawing.Point(210, 6);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(46, 52);
            this.btnUp.TabIndex = 6;
            this.btnUp.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnUp.UseVisualStyleBackColor = false;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnDel
            // 
            this.btnDel.BackColor = System.Drawing.Color.White;
            this.btnDel.Image = global::mom10.Properties.Resources._03edt_02sakujyo3;
            this.btnDel.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnDel.Location = new System.Drawing.Point(108, 6);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(46, 52);
            this.btnDel.TabIndex = 5;
            this.btnDel.Text = "削除";
            this.btnDel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnDel.UseVisualStyleBackColor = false;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.BackColor = System.Drawing.Color.White;
            this.btnEdit.Image = global::mom10.Properties.Resources._03edt_00_hensyuu3;
            this.btnEdit.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnEdit.Location = new System.Drawing.Point(56, 7);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(46, 52);
            this.btnEdit.TabIndex = 4;
            this.btnEdit.Text = "編集";
            this.btnEdit.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnEdit.UseVisualStyleBackColor = false;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.BackColor = System.Drawing.Color.White;
            this.btnAdd.Image = global::mom10.Properties.Resources._03edt_05sounyuu3;
            this.btnAdd.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnAdd.Location = new System.Drawing.Point(4, 6);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(46, 52);
            this.btnAdd.TabIndex = 3;
            this.btnAdd.Text = "挿入";
            this.btnAdd.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // lblSort
            // 
            this.lblSort.AutoSize = true;
            this.lblSort.Location = new System.Drawing.Point(444, 16);
            this.lblSort.Name = "lblSort";
            this.lblSort.Size = new System.Drawing.Size(48, 12);
            this.lblSort.TabIndex = 2;
            this.lblSort.Text = "並べ替え";
            this.lblSort.Visible = false;
            // 
            // cmbSort
            // 
            this.cmbSort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSort.FormattingEnabled = true;
            this.cmbSort.Items.AddRange(new object[] {
            "分類順",
            "品名順",
            "登録順",
            "頻度順",
            "日付順",
            "費目順"});
            this.cmbSort.Location = new System.Drawing.Point(446, 31);
            this.cmbSort.Name = "cmbSort";
            this.cmbSort.Size = new System.Drawing.Size(121, 20);
            this.cmbSort.TabIndex = 1;
            this.cmbSort.Visible = false;
            this.cmbSort.SelectedIndexChanged += new System.EventHandler(this.cmbSort_SelectedIndexChanged);
            // 
            // btnExit
            // 
            this.btnExit.BackColor = System.Drawing.Color.White;
            this.btnExit.Image = global::mom10.Properties.Resources._00sys_00syuryou3;
            this.btnExit.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnExit.Location = new System.Drawing.Point(639, 7);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(46, 52);
            this.btnExit.TabIndex = 0;
            this.btnExit.Text = "閉じる";
            this.btnExit.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnExit.UseVisualStyleBackColor = false;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 1000;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ReshowDelay = 100;
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // 
            // frmSystem
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(824, 494);
            this.Controls.Add(this.tabSystem);
            this.Controls.Add(this.pnlToolbar);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(745, 39);
            this.Name = "frmSystem";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "環境設定";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSystem_FormClosing);
            this.Load += new System.EventHandler(this.frmSystem_Load);
            this.tabSystem.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ssCutday)).EndInit();
            this.mnuPopup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sssCutday)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dteStartday)).EndInit();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ssMemo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sssMemo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ssUtiwake)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sssUtiwake)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ssKomoku)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sssKomoku)).EndInit();
            this.tabPage3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ssBank)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sssBank)).EndInit();
            this.tabPage4.ResumeLayout(false);
            this.pnlEmoney.ResumeLayout(false);
            this.pnlEmoney.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ssEmoney)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sssEmoney)).EndInit();
            this.tabPage5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picArrow)).EndInit();
            this.pnlCardDetail.ResumeLayout(false);
            this.pnlCardDetail.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ssCardBank)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sssCardBank)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ssCard)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sssCard)).EndInit();
            this.tabPage6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ssHinmei)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sssHinmei)).EndInit();
            this.tabPage7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ssShop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sssShop)).EndInit();
            this.tabPage8.ResumeLayout(false);
            this.tabPage8.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picColorSv)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picColorHv)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picColorS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picColorH)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fgColor)).EndInit();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.pnlToolbar.ResumeLayout(false);
            this.pnlToolbar.PerformLayout();
            this.ResumeLayout(false);

		}
	}
}
