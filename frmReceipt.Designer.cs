using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.Drawing;
using System.Collections.Generic;



namespace mom10
{
	public partial class frmReceipt : Form
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			FarPoint.Win.Spread.InputMap inputMap1;
			FarPoint.Win.Spread.InputMap inputMap2;
			FarPoint.Win.LineBorder lineBorder1 = new FarPoint.Win.LineBorder(System.Drawing.SystemColors.WindowFrame, 2, false, true, false, false);
			FarPoint.Win.Spread.CellType.TextCellType textCellType1 = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.LineBorder lineBorder2 = new FarPoint.Win.LineBorder(System.Drawing.SystemColors.WindowFrame, 2, false, true, false, false);
			FarPoint.Win.Spread.CellType.EmptyCellType emptyCellType1 = new FarPoint.Win.Spread.CellType.EmptyCellType();
			FarPoint.Win.LineBorder lineBorder3 = new FarPoint.Win.LineBorder(System.Drawing.Color.Black, 2, false, true, false, false);
			FarPoint.Win.Spread.CellType.EmptyCellType emptyCellType2 = new FarPoint.Win.Spread.CellType.EmptyCellType();
			FarPoint.Win.LineBorder lineBorder4 = new FarPoint.Win.LineBorder(System.Drawing.SystemColors.WindowFrame, 2, false, true, false, false);
			FarPoint.Win.Spread.CellType.EmptyCellType emptyCellType3 = new FarPoint.Win.Spread.CellType.EmptyCellType();
			FarPoint.Win.LineBorder lineBorder5 = new FarPoint.Win.LineBorder(System.Drawing.SystemColors.WindowFrame, 2, false, true, false, false);
			FarPoint.Win.Spread.CellType.EmptyCellType emptyCellType4 = new FarPoint.Win.Spread.CellType.EmptyCellType();
			FarPoint.Win.LineBorder lineBorder6 = new FarPoint.Win.LineBorder(System.Drawing.SystemColors.WindowFrame, 2, false, true, false, false);
			FarPoint.Win.Spread.CellType.EmptyCellType emptyCellType5 = new FarPoint.Win.Spread.CellType.EmptyCellType();
			FarPoint.Win.Spread.CellType.TextCellType textCellType2 = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.EmptyCellType emptyCellType6 = new FarPoint.Win.Spread.CellType.EmptyCellType();
			FarPoint.Win.Spread.CellType.EmptyCellType emptyCellType7 = new FarPoint.Win.Spread.CellType.EmptyCellType();
			FarPoint.Win.Spread.CellType.EmptyCellType emptyCellType8 = new FarPoint.Win.Spread.CellType.EmptyCellType();
			FarPoint.Win.Spread.CellType.EmptyCellType emptyCellType9 = new FarPoint.Win.Spread.CellType.EmptyCellType();
			FarPoint.Win.Spread.CellType.EmptyCellType emptyCellType10 = new FarPoint.Win.Spread.CellType.EmptyCellType();
			FarPoint.Win.Spread.CellType.TextCellType textCellType3 = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.EmptyCellType emptyCellType11 = new FarPoint.Win.Spread.CellType.EmptyCellType();
			FarPoint.Win.Spread.CellType.TextCellType textCellType4 = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.EmptyCellType emptyCellType12 = new FarPoint.Win.Spread.CellType.EmptyCellType();
			FarPoint.Win.Spread.CellType.EmptyCellType emptyCellType13 = new FarPoint.Win.Spread.CellType.EmptyCellType();
			FarPoint.Win.Spread.CellType.EmptyCellType emptyCellType14 = new FarPoint.Win.Spread.CellType.EmptyCellType();
			FarPoint.Win.LineBorder lineBorder7 = new FarPoint.Win.LineBorder(System.Drawing.Color.White);
			FarPoint.Win.Spread.CellType.GeneralCellType generalCellType1 = new FarPoint.Win.Spread.CellType.GeneralCellType();
			FarPoint.Win.Spread.CellType.TextCellType textCellType5 = new FarPoint.Win.Spread.CellType.TextCellType();
			GrapeCity.Win.Spread.InputMan.CellType.GcNumberCellType gcNumberCellType1 = new GrapeCity.Win.Spread.InputMan.CellType.GcNumberCellType();
			GrapeCity.Win.Spread.InputMan.CellType.SideButtonInfo sideButtonInfo1 = new GrapeCity.Win.Spread.InputMan.CellType.SideButtonInfo();
			GrapeCity.Win.Spread.InputMan.CellType.GcNumberCellType gcNumberCellType2 = new GrapeCity.Win.Spread.InputMan.CellType.GcNumberCellType();
			GrapeCity.Win.Spread.InputMan.CellType.SideButtonInfo sideButtonInfo2 = new GrapeCity.Win.Spread.InputMan.CellType.SideButtonInfo();
			GrapeCity.Win.Spread.InputMan.CellType.GcNumberCellType gcNumberCellType3 = new GrapeCity.Win.Spread.InputMan.CellType.GcNumberCellType();
			GrapeCity.Win.Spread.InputMan.CellType.SideButtonInfo sideButtonInfo3 = new GrapeCity.Win.Spread.InputMan.CellType.SideButtonInfo();
			FarPoint.Win.Spread.CellType.ComboBoxCellType comboBoxCellType1 = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
			FarPoint.Win.Spread.CellType.ComboBoxCellType comboBoxCellType2 = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
			FarPoint.Win.Spread.CellType.ComboBoxCellType comboBoxCellType3 = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
			FarPoint.Win.Spread.CellType.ComboBoxCellType comboBoxCellType4 = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmReceipt));
			FarPoint.Win.Spread.CellType.NumberCellType numberCellType1 = new FarPoint.Win.Spread.CellType.NumberCellType();
			GrapeCity.Win.Spread.InputMan.CellType.GcNumberCellType gcNumberCellType4 = new GrapeCity.Win.Spread.InputMan.CellType.GcNumberCellType();
			GrapeCity.Win.Spread.InputMan.CellType.SideButtonInfo sideButtonInfo4 = new GrapeCity.Win.Spread.InputMan.CellType.SideButtonInfo();
			FarPoint.Win.Spread.CellType.NumberCellType numberCellType2 = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.NumberCellType numberCellType3 = new FarPoint.Win.Spread.CellType.NumberCellType();
			this.ssInput = new FarPoint.Win.Spread.FpSpread();
			this.mnuPopup = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuPopupCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupPast = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupDel = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupLineCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.sssInput = new FarPoint.Win.Spread.SheetView();
			this.panel1 = new System.Windows.Forms.Panel();
			this.zTabHinmei = new mom10.zTabCtrl();
			this.lstHinmei = new System.Windows.Forms.ListBox();
			this.chkMoneyMode = new System.Windows.Forms.CheckBox();
			this.chkAddRowMode = new System.Windows.Forms.CheckBox();
			this.btnHinmeiSort = new System.Windows.Forms.Button();
			this.btnAddRow = new System.Windows.Forms.Button();
			this.drpKomoku = new C1.Win.C1Input.C1DropDownControl();
			this.chkShopOnly = new System.Windows.Forms.CheckBox();
			this.btnFind = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.txtFind = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.cmbComment3 = new System.Windows.Forms.ComboBox();
			this.cmbTaxKomoku = new System.Windows.Forms.ComboBox();
			this.sscTaxmo = new FarPoint.Win.Spread.FpSpread();
			this.ssscTaxmo = new FarPoint.Win.Spread.SheetView();
			this.pnlToolbar = new System.Windows.Forms.Panel();
			this.flpToolbar = new System.Windows.Forms.FlowLayoutPanel();
			this.label4 = new System.Windows.Forms.Label();
			this.dteIday = new C1.Win.C1Input.C1DateEdit();
			this.btnDB = new System.Windows.Forms.Button();
			this.btnToday = new System.Windows.Forms.Button();
			this.btnAtday = new System.Windows.Forms.Button();
			this.btnDF = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.txShop2 = new System.Windows.Forms.TextBox();
			this.btnShop2 = new System.Windows.Forms.Button();
			this.btnShop2Sort = new System.Windows.Forms.Button();
			this.pnlFoot = new System.Windows.Forms.Panel();
			this.btnDel = new System.Windows.Forms.Button();
			this.lblCday = new System.Windows.Forms.Label();
			this.lblBank = new System.Windows.Forms.Label();
			this.cmbBank = new System.Windows.Forms.ComboBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.dteCday = new C1.Win.C1Input.C1DateEdit();
			this.picCG = new System.Windows.Forms.PictureBox();
			this.mnuPopupCG = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuPopupCGLoad = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupCGDel = new System.Windows.Forms.ToolStripMenuItem();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.mnuEdit = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuReceiptDel = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuDupli = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuReceiptNew = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPast = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuLineDel = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuLineCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuAdd = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuCGLoad = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuInitColWidth = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuHistory = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuTemplate = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuTemplateSave = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuTemplateDel = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuSetup = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuTransMoney = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuTransNew = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuUnitVisible = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuTaxColHidden = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuSystemKomoku = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSystemHinmei = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSystemShop = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSort = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSortLabel = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSortHinmei = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSortID = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSortFrequency = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSortDate = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSortKomoku = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuDate = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuDateSet = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuDateBefore = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuDateToday = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuDateAfter = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPrint = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuExit = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupTax = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupShopSort = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuPopupShopSortLabel = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupShopSortTag = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupShopSortInput = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupShopSortCount = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupShopSortDate = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupHinmei = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuPopupHinmeiLabel = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupHinmeiHinmei = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupHinmeiID = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupHinmeiCount = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupHinmeiDate = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupHinmeiKomoku = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPopupHinmeiSep = new System.Windows.Forms.ToolStripSeparator();
			this.mnuPopupHinmeiDel = new System.Windows.Forms.ToolStripMenuItem();
			this.iLstMode = new System.Windows.Forms.ImageList(this.components);
			this.pnlShop = new System.Windows.Forms.Panel();
			this.lstShop = new System.Windows.Forms.ListBox();
			this.zTabShop = new mom10.zTabCtrl();
			inputMap1 = new FarPoint.Win.Spread.InputMap();
			inputMap2 = new FarPoint.Win.Spread.InputMap();
			((System.ComponentModel.ISupportInitialize)(this.ssInput)).BeginInit();
			this.mnuPopup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.sssInput)).BeginInit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.drpKomoku)).BeginInit();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.sscTaxmo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ssscTaxmo)).BeginInit();
			this.pnlToolbar.SuspendLayout();
			this.flpToolbar.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dteIday)).BeginInit();
			this.pnlFoot.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dteCday)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picCG)).BeginInit();
			this.mnuPopupCG.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.mnuPopupTax.SuspendLayout();
			this.mnuPopupShopSort.SuspendLayout();
			this.mnuPopupHinmei.SuspendLayout();
			this.pnlShop.SuspendLayout();
			this.SuspendLayout();
			// 
			// ssInput
			// 
			this.ssInput.AccessibleDescription = "ssInput, Sheet1, Row 0, Column 0";
			this.ssInput.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ssInput.AutoAdvance = true;
			this.ssInput.BorderCollapse = FarPoint.Win.Spread.BorderCollapse.Default;
			this.ssInput.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ssInput.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentRow;
			this.ssInput.CellNoteIndicatorVisible = false;
			this.ssInput.ClipboardOptions = FarPoint.Win.Spread.ClipboardOptions.NoHeaders;
			this.ssInput.ContextMenuStrip = this.mnuPopup;
			this.ssInput.EditModeReplace = true;
			this.ssInput.EnableCrossSheetReference = false;
			this.ssInput.FocusRenderer = new FarPoint.Win.Spread.EnhancedFocusIndicatorRenderer(1);
			this.ssInput.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			this.ssInput.Location = new System.Drawing.Point(0, 54);
			this.ssInput.Name = "ssInput";
			this.ssInput.PaintSelectionHeader = false;
			this.ssInput.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Always;
			this.ssInput.SelectionBlockOptions = ((FarPoint.Win.Spread.SelectionBlockOptions)(0));
			this.ssInput.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sssInput});
			this.ssInput.Size = new System.Drawing.Size(918, 381);
			this.ssInput.TabIndex = 50;
			this.ssInput.LeaveCell += new FarPoint.Win.Spread.LeaveCellEventHandler(this.ssInput_LeaveCell);
			this.ssInput.EnterCell += new FarPoint.Win.Spread.EnterCellEventHandler(this.ssInput_EnterCell);
			this.ssInput.Change += new FarPoint.Win.Spread.ChangeEventHandler(this.ssInput_Change);
			this.ssInput.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.ssInput_CellClick);
			this.ssInput.EditModeOn += new System.EventHandler(this.ssInput_EditModeOn);
			this.ssInput.EditModeOff += new System.EventHandler(this.ssInput_EditModeOff);
			this.ssInput.ComboCloseUp += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.ssInput_ComboCloseUp);
			this.ssInput.ColumnWidthChanged += new FarPoint.Win.Spread.ColumnWidthChangedEventHandler(this.ssInput_ColumnWidthChanged);
			this.ssInput.ComboSelChange += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.ssInput_ComboSelChange);
			this.ssInput.LeftChange += new FarPoint.Win.Spread.LeftChangeEventHandler(this.ssInput_LeftChange);
			this.ssInput.ColumnViewportWidthChanged += new FarPoint.Win.Spread.ColumnViewportWidthChangedEventHandler(this.ssInput_ColumnViewportWidthChanged);
			this.ssInput.ClipboardPasting += new FarPoint.Win.Spread.ClipboardPastingEventHandler(this.ssInput_ClipboardPasting);
			this.ssInput.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ssInput_KeyDown);
			this.ssInput.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ssInput_KeyUp);
			this.ssInput.Leave += new System.EventHandler(this.ssInput_Leave);
			this.ssInput.Resize += new System.EventHandler(this.ssInput_Resize);
			this.ssInput.Enter += new System.EventHandler(this.ssInput_Enter);
			// 
			// inputMap1
			// 
			inputMap1.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Back, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.StartEditing);
			inputMap1.Put(new FarPoint.Win.Spread.Keystroke('='), FarPoint.Win.Spread.SpreadActions.StartEditingFormula);
			inputMap1.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.C, System.Windows.Forms.Keys.Control), FarPoint.Win.Spread.SpreadActions.ClipboardCopy);
			inputMap1.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.V, System.Windows.Forms.Keys.Control), FarPoint.Win.Spread.SpreadActions.ClipboardPasteAsString);
			inputMap1.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.X, System.Windows.Forms.Keys.Control), FarPoint.Win.Spread.SpreadActions.ClipboardCut);
			inputMap1.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Insert, System.Windows.Forms.Keys.Control), FarPoint.Win.Spread.SpreadActions.ClipboardCopy);
			inputMap1.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Delete, System.Windows.Forms.Keys.Shift), FarPoint.Win.Spread.SpreadActions.ClipboardCut);
			inputMap1.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Insert, System.Windows.Forms.Keys.Shift), FarPoint.Win.Spread.SpreadActions.ClipboardPasteAll);
			inputMap1.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.F4, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.ShowSubEditor);
			inputMap1.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Space, System.Windows.Forms.Keys.Shift), FarPoint.Win.Spread.SpreadActions.SelectRow);
			inputMap1.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Z, System.Windows.Forms.Keys.Control), FarPoint.Win.Spread.SpreadActions.Undo);
			inputMap1.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Y, System.Windows.Forms.Keys.Control), FarPoint.Win.Spread.SpreadActions.Redo);
			inputMap1.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextCellThenControl);
			inputMap1.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToPreviousCellThenControl);
			inputMap1.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextCellThenControl);
			// 
			// this.ssInput
			// 
			this.ssInput.SetInputMap(FarPoint.Win.Spread.InputMapMode.WhenFocused, FarPoint.Win.Spread.OperationMode.Normal, inputMap1);
			// 
			// inputMap2
			// 
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Up, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToPreviousRow);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Down, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextRow);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToPreviousColumnVisual);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextColumnVisual);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Up, System.Windows.Forms.Keys.Shift), FarPoint.Win.Spread.SpreadActions.ExtendToPreviousRow);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Down, System.Windows.Forms.Keys.Shift), FarPoint.Win.Spread.SpreadActions.ExtendToNextRow);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.Shift), FarPoint.Win.Spread.SpreadActions.ExtendToPreviousColumnVisual);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.Shift), FarPoint.Win.Spread.SpreadActions.ExtendToNextColumnVisual);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Up, System.Windows.Forms.Keys.Control), FarPoint.Win.Spread.SpreadActions.MoveToPreviousRow);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Down, System.Windows.Forms.Keys.Control), FarPoint.Win.Spread.SpreadActions.MoveToNextRow);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.Control), FarPoint.Win.Spread.SpreadActions.MoveToPreviousColumnVisual);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.Control), FarPoint.Win.Spread.SpreadActions.MoveToNextColumnVisual);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Up, (System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)), FarPoint.Win.Spread.SpreadActions.ExtendToPreviousRow);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Down, (System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)), FarPoint.Win.Spread.SpreadActions.ExtendToNextRow);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Left, (System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)), FarPoint.Win.Spread.SpreadActions.ExtendToPreviousColumnVisual);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Right, (System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)), FarPoint.Win.Spread.SpreadActions.ExtendToNextColumnVisual);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Prior, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToPreviousPageOfRows);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Next, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextPageOfRows);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Prior, System.Windows.Forms.Keys.Control), FarPoint.Win.Spread.SpreadActions.MoveToPreviousPageOfColumns);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Next, System.Windows.Forms.Keys.Control), FarPoint.Win.Spread.SpreadActions.MoveToNextPageOfColumns);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Prior, System.Windows.Forms.Keys.Shift), FarPoint.Win.Spread.SpreadActions.ExtendToPreviousPageOfRows);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Next, System.Windows.Forms.Keys.Shift), FarPoint.Win.Spread.SpreadActions.ExtendToNextPageOfRows);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Prior, (System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)), FarPoint.Win.Spread.SpreadActions.ExtendToPreviousPageOfColumns);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Next, (System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)), FarPoint.Win.Spread.SpreadActions.ExtendToNextPageOfColumns);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Home, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToFirstColumn);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.End, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToLastColumn);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Home, System.Windows.Forms.Keys.Control), FarPoint.Win.Spread.SpreadActions.MoveToFirstCell);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.End, System.Windows.Forms.Keys.Control), FarPoint.Win.Spread.SpreadActions.MoveToLastCell);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Home, System.Windows.Forms.Keys.Shift), FarPoint.Win.Spread.SpreadActions.ExtendToFirstColumn);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.End, System.Windows.Forms.Keys.Shift), FarPoint.Win.Spread.SpreadActions.ExtendToLastColumn);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Home, (System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)), FarPoint.Win.Spread.SpreadActions.ExtendToFirstCell);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.End, (System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)), FarPoint.Win.Spread.SpreadActions.ExtendToLastCell);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Space, System.Windows.Forms.Keys.Control), FarPoint.Win.Spread.SpreadActions.SelectColumn);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Space, (System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)), FarPoint.Win.Spread.SpreadActions.SelectSheet);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Escape, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.CancelEditing);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Return, (System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)), FarPoint.Win.Spread.SpreadActions.CSEStopEditing);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextColumnWrap);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.Shift), FarPoint.Win.Spread.SpreadActions.MoveToPreviousColumnWrap);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.F2, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.ClearCell);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.F3, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.DateTimeNow);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.F4, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.ShowSubEditor);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Down, System.Windows.Forms.Keys.Alt), FarPoint.Win.Spread.SpreadActions.ComboShowList);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Up, System.Windows.Forms.Keys.Alt), FarPoint.Win.Spread.SpreadActions.ComboShowList);
			inputMap2.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextColumnVisual);
			// 
			// this.ssInput
			// 
			this.ssInput.SetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused, FarPoint.Win.Spread.OperationMode.Normal, inputMap2);
			// 
			// mnuPopup
			// 
			this.mnuPopup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuPopupCopy,
            this.mnuPopupPast,
            this.mnuPopupDel,
            this.mnuPopupLineCopy});
			this.mnuPopup.Name = "mnuPopup";
			this.mnuPopup.Size = new System.Drawing.Size(116, 92);
			// 
			// mnuPopupCopy
			// 
			this.mnuPopupCopy.Name = "mnuPopupCopy";
			this.mnuPopupCopy.Size = new System.Drawing.Size(115, 22);
			this.mnuPopupCopy.Text = "コピー";
			this.mnuPopupCopy.Click += new System.EventHandler(this.mnuCopy_Click);
			// 
			// mnuPopupPast
			// 
			this.mnuPopupPast.Name = "mnuPopupPast";
			this.mnuPopupPast.Size = new System.Drawing.Size(115, 22);
			this.mnuPopupPast.Text = "貼り付け";
			this.mnuPopupPast.Click += new System.EventHandler(this.mnuPast_Click);
			// 
			// mnuPopupDel
			// 
			this.mnuPopupDel.Name = "mnuPopupDel";
			this.mnuPopupDel.Size = new System.Drawing.Size(115, 22);
			this.mnuPopupDel.Text = "行削除";
			this.mnuPopupDel.Click += new System.EventHandler(this.mnuLineDel_Click);
			// 
			// mnuPopupLineCopy
			// 
			this.mnuPopupLineCopy.Name = "mnuPopupLineCopy";
			this.mnuPopupLineCopy.Size = new System.Drawing.Size(115, 22);
			this.mnuPopupLineCopy.Text = "行複写";
			this.mnuPopupLineCopy.Click += new System.EventHandler(this.mnuLineCopy_Click);
			// 
			// sssInput
			// 
			this.sssInput.Reset();
			this.sssInput.SheetName = "Sheet1";
			// Formulas and custom names must be loaded with R1C1 reference style
			this.sssInput.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			this.sssInput.ColumnCount = 10;
			this.sssInput.ColumnFooter.RowCount = 3;
			this.sssInput.RowCount = 20;
			this.sssInput.Cells.Get(0, 8).Value = false;
			this.sssInput.Cells.Get(19, 2).Locked = false;
			this.sssInput.ColumnFooter.Cells.Get(0, 1).Border = lineBorder1;
			textCellType1.ReadOnly = true;
			this.sssInput.ColumnFooter.Cells.Get(0, 1).CellType = textCellType1;
			this.sssInput.ColumnFooter.Cells.Get(0, 1).ColumnSpan = 3;
			this.sssInput.ColumnFooter.Cells.Get(0, 1).ForeColor = System.Drawing.Color.Black;
			this.sssInput.ColumnFooter.Cells.Get(0, 1).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
			this.sssInput.ColumnFooter.Cells.Get(0, 1).TabStop = false;
			this.sssInput.ColumnFooter.Cells.Get(0, 1).TextIndent = 10;
			this.sssInput.ColumnFooter.Cells.Get(0, 1).Value = "小計";
			this.sssInput.ColumnFooter.Cells.Get(0, 4).Border = lineBorder2;
			this.sssInput.ColumnFooter.Cells.Get(0, 4).CellType = emptyCellType1;
			this.sssInput.ColumnFooter.Cells.Get(0, 5).Border = lineBorder3;
			this.sssInput.ColumnFooter.Cells.Get(0, 5).CanFocus = false;
			this.sssInput.ColumnFooter.Cells.Get(0, 5).CellType = emptyCellType2;
			this.sssInput.ColumnFooter.Cells.Get(0, 6).Border = lineBorder4;
			this.sssInput.ColumnFooter.Cells.Get(0, 6).CanFocus = false;
			this.sssInput.ColumnFooter.Cells.Get(0, 6).CellType = emptyCellType3;
			this.sssInput.ColumnFooter.Cells.Get(0, 8).Border = lineBorder5;
			this.sssInput.ColumnFooter.Cells.Get(0, 8).CanFocus = false;
			this.sssInput.ColumnFooter.Cells.Get(0, 8).CellType = emptyCellType4;
			this.sssInput.ColumnFooter.Cells.Get(0, 9).Border = lineBorder6;
			this.sssInput.ColumnFooter.Cells.Get(0, 9).CanFocus = false;
			this.sssInput.ColumnFooter.Cells.Get(0, 9).CellType = emptyCellType5;
			this.sssInput.ColumnFooter.Cells.Get(1, 1).CanFocus = false;
			textCellType2.ReadOnly = true;
			this.sssInput.ColumnFooter.Cells.Get(1, 1).CellType = textCellType2;
			this.sssInput.ColumnFooter.Cells.Get(1, 1).ColumnSpan = 3;
			this.sssInput.ColumnFooter.Cells.Get(1, 1).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
			this.sssInput.ColumnFooter.Cells.Get(1, 1).TextIndent = 10;
			this.sssInput.ColumnFooter.Cells.Get(1, 1).Value = "消費税";
			this.sssInput.ColumnFooter.Cells.Get(1, 4).CellType = emptyCellType6;
			this.sssInput.ColumnFooter.Cells.Get(1, 5).CellType = emptyCellType7;
			this.sssInput.ColumnFooter.Cells.Get(1, 5).ForeColor = System.Drawing.Color.Black;
			this.sssInput.ColumnFooter.Cells.Get(1, 5).Locked = false;
			this.sssInput.ColumnFooter.Cells.Get(1, 5).Value = " ";
			this.sssInput.ColumnFooter.Cells.Get(1, 6).CellType = emptyCellType8;
			this.sssInput.ColumnFooter.Cells.Get(1, 8).CellType = emptyCellType9;
			this.sssInput.ColumnFooter.Cells.Get(1, 9).CellType = emptyCellType10;
			this.sssInput.ColumnFooter.Cells.Get(2, 1).CanFocus = false;
			textCellType3.ReadOnly = true;
			this.sssInput.ColumnFooter.Cells.Get(2, 1).CellType = textCellType3;
			this.sssInput.ColumnFooter.Cells.Get(2, 1).ColumnSpan = 3;
			this.sssInput.ColumnFooter.Cells.Get(2, 1).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
			this.sssInput.ColumnFooter.Cells.Get(2, 1).TabStop = false;
			this.sssInput.ColumnFooter.Cells.Get(2, 1).TextIndent = 10;
			this.sssInput.ColumnFooter.Cells.Get(2, 1).Value = "合計";
			this.sssInput.ColumnFooter.Cells.Get(2, 4).CellType = emptyCellType11;
			textCellType4.ReadOnly = true;
			this.sssInput.ColumnFooter.Cells.Get(2, 5).CellType = textCellType4;
			this.sssInput.ColumnFooter.Cells.Get(2, 5).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
			this.sssInput.ColumnFooter.Cells.Get(2, 5).TabStop = false;
			this.sssInput.ColumnFooter.Cells.Get(2, 5).TextIndent = 10;
			this.sssInput.ColumnFooter.Cells.Get(2, 5).Value = "メモ\r\n";
			this.sssInput.ColumnFooter.Cells.Get(2, 6).CellType = emptyCellType12;
			this.sssInput.ColumnFooter.Cells.Get(2, 6).ForeColor = System.Drawing.Color.Black;
			this.sssInput.ColumnFooter.Cells.Get(2, 6).Locked = false;
			this.sssInput.ColumnFooter.Cells.Get(2, 8).CellType = emptyCellType13;
			this.sssInput.ColumnFooter.Cells.Get(2, 9).CellType = emptyCellType14;
			this.sssInput.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.sssInput.ColumnFooter.DefaultStyle.Border = lineBorder7;
			this.sssInput.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssInput.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
			this.sssInput.ColumnFooter.HorizontalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.None);
			this.sssInput.ColumnFooter.RowCount = 3;
			this.sssInput.ColumnFooter.Visible = true;
			this.sssInput.ColumnFooterSheetCornerHorizontalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.None);
			this.sssInput.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
			this.sssInput.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssInput.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
			this.sssInput.ColumnFooterSheetCornerStyle.Locked = false;
			this.sssInput.ColumnFooterSheetCornerStyle.Parent = "CornerDefaultEnhanced";
			this.sssInput.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
			this.sssInput.ColumnHeader.Cells.Get(0, 0).Value = "NOP1";
			this.sssInput.ColumnHeader.Cells.Get(0, 1).Value = "品名";
			this.sssInput.ColumnHeader.Cells.Get(0, 2).Value = "単価";
			this.sssInput.ColumnHeader.Cells.Get(0, 3).Value = "数量";
			this.sssInput.ColumnHeader.Cells.Get(0, 4).Value = "金額";
			this.sssInput.ColumnHeader.Cells.Get(0, 5).Value = "費目";
			this.sssInput.ColumnHeader.Cells.Get(0, 6).Value = "内訳";
			this.sssInput.ColumnHeader.Cells.Get(0, 7).Value = "NOP2";
			generalCellType1.DropDownButton = true;
			this.sssInput.ColumnHeader.Cells.Get(0, 8).CellType = generalCellType1;
			this.sssInput.ColumnHeader.Cells.Get(0, 8).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			this.sssInput.ColumnHeader.Cells.Get(0, 8).ImeSentenceMode = ((FarPoint.Win.ImeSentenceMode)(5));
			this.sssInput.ColumnHeader.Cells.Get(0, 8).Value = "税率";
			this.sssInput.ColumnHeader.Cells.Get(0, 8).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sssInput.ColumnHeader.Cells.Get(0, 9).Value = "備考";
			this.sssInput.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.sssInput.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssInput.ColumnHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
			this.sssInput.ColumnHeader.DefaultStyle.Locked = false;
			this.sssInput.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
			this.sssInput.ColumnHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
			this.sssInput.Columns.Get(0).Label = "NOP1";
			this.sssInput.Columns.Get(0).Resizable = false;
			this.sssInput.Columns.Get(0).Tag = "NOP1";
			textCellType5.MaxLength = 40;
			this.sssInput.Columns.Get(1).CellType = textCellType5;
			this.sssInput.Columns.Get(1).ImeMode = System.Windows.Forms.ImeMode.On;
			this.sssInput.Columns.Get(1).Label = "品名";
			this.sssInput.Columns.Get(1).Locked = false;
			this.sssInput.Columns.Get(1).Tag = "Hinmei";
			this.sssInput.Columns.Get(1).Width = 115F;
			gcNumberCellType1.BackgroundImage = new FarPoint.Win.Picture(null, FarPoint.Win.RenderStyle.Normal, System.Drawing.Color.Empty, 0, FarPoint.Win.HorizontalAlignment.Left, FarPoint.Win.VerticalAlignment.Top);
			gcNumberCellType1.ClearCollection = true;
			gcNumberCellType1.DropDown.AllowDrop = false;
			gcNumberCellType1.DropDownCalculator.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			gcNumberCellType1.EditMode = GrapeCity.Win.Spread.InputMan.CellType.EditMode.Overwrite;
			gcNumberCellType1.Fields.DecimalPart.MaxDigits = 2;
			gcNumberCellType1.Fields.DecimalPart.MinDigits = 2;
			gcNumberCellType1.Fields.IntegerPart.MaxDigits = 9;
			gcNumberCellType1.Fields.IntegerPart.MinDigits = 1;
			gcNumberCellType1.Fields.SignSuffix.NegativePattern = "";
			gcNumberCellType1.MaxValue = new decimal(new int[] {
            1215752191,
            23,
            0,
            131072});
			gcNumberCellType1.MinValue = new decimal(new int[] {
            1215752191,
            23,
            0,
            -2147352576});
			gcNumberCellType1.ShortcutKeys.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry[] {
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.F2, "SetZero"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.Subtract, "SwitchSign"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.OemMinus, "SwitchSign"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry((System.Windows.Forms.Keys.LButton | (System.Windows.Forms.Keys.MButton | (System.Windows.Forms.Keys.Back | System.Windows.Forms.Keys.Control))), "ApplyRecommendedValue")});
			sideButtonInfo1.Interval = 0;
			sideButtonInfo1.Position = System.Windows.Forms.LeftRightAlignment.Left;
			gcNumberCellType1.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBaseInfo[] {
            sideButtonInfo1});
			gcNumberCellType1.Spin.AllowSpin = false;
			this.sssInput.Columns.Get(2).CellType = gcNumberCellType1;
			this.sssInput.Columns.Get(2).ImeMode = System.Windows.Forms.ImeMode.Off;
			this.sssInput.Columns.Get(2).Label = "単価";
			this.sssInput.Columns.Get(2).Locked = false;
			this.sssInput.Columns.Get(2).Tag = "Unit";
			gcNumberCellType2.BackgroundImage = new FarPoint.Win.Picture(null, FarPoint.Win.RenderStyle.Normal, System.Drawing.Color.Empty, 0, FarPoint.Win.HorizontalAlignment.Left, FarPoint.Win.VerticalAlignment.Top);
			gcNumberCellType2.ClearCollection = true;
			gcNumberCellType2.DropDown.AllowDrop = false;
			gcNumberCellType2.DropDownCalculator.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			gcNumberCellType2.EditMode = GrapeCity.Win.Spread.InputMan.CellType.EditMode.Overwrite;
			gcNumberCellType2.Fields.DecimalPart.MaxDigits = 2;
			gcNumberCellType2.Fields.DecimalPart.MinDigits = 2;
			gcNumberCellType2.Fields.IntegerPart.MaxDigits = 4;
			gcNumberCellType2.Fields.IntegerPart.MinDigits = 1;
			gcNumberCellType2.Fields.SignSuffix.NegativePattern = "";
			gcNumberCellType2.MaxValue = new decimal(new int[] {
            999999,
            0,
            0,
            131072});
			gcNumberCellType2.MinValue = new decimal(new int[] {
            999999,
            0,
            0,
            -2147352576});
			gcNumberCellType2.ShortcutKeys.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry[] {
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.F2, "SetZero"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.Subtract, "SwitchSign"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.OemMinus, "SwitchSign"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry((System.Windows.Forms.Keys.LButton | (System.Windows.Forms.Keys.MButton | (System.Windows.Forms.Keys.Back | System.Windows.Forms.Keys.Control))), "ApplyRecommendedValue")});
			sideButtonInfo2.Interval = 0;
			sideButtonInfo2.Position = System.Windows.Forms.LeftRightAlignment.Left;
			gcNumberCellType2.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBaseInfo[] {
            sideButtonInfo2});
			gcNumberCellType2.Spin.AllowSpin = false;
			this.sssInput.Columns.Get(3).CellType = gcNumberCellType2;
			this.sssInput.Columns.Get(3).ImeMode = System.Windows.Forms.ImeMode.Off;
			this.sssInput.Columns.Get(3).Label = "数量";
			this.sssInput.Columns.Get(3).Locked = false;
			this.sssInput.Columns.Get(3).Tag = "Quantity";
			gcNumberCellType3.BackgroundImage = new FarPoint.Win.Picture(null, FarPoint.Win.RenderStyle.Normal, System.Drawing.Color.Empty, 0, FarPoint.Win.HorizontalAlignment.Left, FarPoint.Win.VerticalAlignment.Top);
			gcNumberCellType3.ClearCollection = true;
			gcNumberCellType3.DropDown.AllowDrop = false;
			gcNumberCellType3.DropDownCalculator.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			gcNumberCellType3.Fields.DecimalPart.MaxDigits = 0;
			gcNumberCellType3.Fields.IntegerPart.MaxDigits = 9;
			gcNumberCellType3.Fields.IntegerPart.MinDigits = 1;
			gcNumberCellType3.Fields.SignSuffix.NegativePattern = "";
			gcNumberCellType3.MaxValue = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
			gcNumberCellType3.MinValue = new decimal(new int[] {
            999999999,
            0,
            0,
            -2147483648});
			gcNumberCellType3.ShortcutKeys.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry[] {
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.F2, "SetZero"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.Subtract, "SwitchSign"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.OemMinus, "SwitchSign"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry((System.Windows.Forms.Keys.LButton | (System.Windows.Forms.Keys.MButton | (System.Windows.Forms.Keys.Back | System.Windows.Forms.Keys.Control))), "ApplyRecommendedValue")});
			sideButtonInfo3.Interval = 0;
			sideButtonInfo3.Position = System.Windows.Forms.LeftRightAlignment.Left;
			gcNumberCellType3.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBaseInfo[] {
            sideButtonInfo3});
			gcNumberCellType3.Spin.AllowSpin = false;
			this.sssInput.Columns.Get(4).CellType = gcNumberCellType3;
			this.sssInput.Columns.Get(4).ImeMode = System.Windows.Forms.ImeMode.Off;
			this.sssInput.Columns.Get(4).Label = "金額";
			this.sssInput.Columns.Get(4).Locked = false;
			this.sssInput.Columns.Get(4).Tag = "Outgo";
			this.sssInput.Columns.Get(4).Width = 81F;
			comboBoxCellType1.AllowEditorVerticalAlign = true;
			comboBoxCellType1.BackgroundImage = new FarPoint.Win.Picture(null, FarPoint.Win.RenderStyle.Normal, System.Drawing.Color.Empty, 0, FarPoint.Win.HorizontalAlignment.Left, FarPoint.Win.VerticalAlignment.Center);
			comboBoxCellType1.ButtonAlign = FarPoint.Win.ButtonAlign.Right;
			this.sssInput.Columns.Get(5).CellType = comboBoxCellType1;
			this.sssInput.Columns.Get(5).ImeMode = System.Windows.Forms.ImeMode.Off;
			this.sssInput.Columns.Get(5).Label = "費目";
			this.sssInput.Columns.Get(5).Locked = false;
			this.sssInput.Columns.Get(5).Tag = "Komoku";
			this.sssInput.Columns.Get(5).Width = 95F;
			comboBoxCellType2.AllowEditorVerticalAlign = true;
			comboBoxCellType2.ButtonAlign = FarPoint.Win.ButtonAlign.Right;
			comboBoxCellType2.Editable = true;
			comboBoxCellType2.MaxDrop = 20;
			comboBoxCellType2.MaxLength = 20;
			this.sssInput.Columns.Get(6).CellType = comboBoxCellType2;
			this.sssInput.Columns.Get(6).ImeMode = System.Windows.Forms.ImeMode.On;
			this.sssInput.Columns.Get(6).ImeSentenceMode = ((FarPoint.Win.ImeSentenceMode)(2));
			this.sssInput.Columns.Get(6).Label = "内訳";
			this.sssInput.Columns.Get(6).Locked = false;
			this.sssInput.Columns.Get(6).Tag = "Utiwake";
			this.sssInput.Columns.Get(6).Width = 140F;
			this.sssInput.Columns.Get(7).Label = "NOP2";
			this.sssInput.Columns.Get(7).Resizable = false;
			this.sssInput.Columns.Get(7).Tag = "NOP2";
			comboBoxCellType3.AllowEditorVerticalAlign = true;
			comboBoxCellType3.ButtonAlign = FarPoint.Win.ButtonAlign.Right;
			this.sssInput.Columns.Get(8).CellType = comboBoxCellType3;
			this.sssInput.Columns.Get(8).ImeMode = System.Windows.Forms.ImeMode.Off;
			this.sssInput.Columns.Get(8).Label = "税率";
			this.sssInput.Columns.Get(8).Locked = false;
			this.sssInput.Columns.Get(8).Tag = "Tax";
			comboBoxCellType4.AllowEditorVerticalAlign = true;
			comboBoxCellType4.ButtonAlign = FarPoint.Win.ButtonAlign.Right;
			comboBoxCellType4.Editable = true;
			comboBoxCellType4.MaxDrop = 20;
			comboBoxCellType4.MaxLength = 40;
			this.sssInput.Columns.Get(9).CellType = comboBoxCellType4;
			this.sssInput.Columns.Get(9).ImeMode = System.Windows.Forms.ImeMode.On;
			this.sssInput.Columns.Get(9).Label = "備考";
			this.sssInput.Columns.Get(9).Locked = false;
			this.sssInput.Columns.Get(9).Tag = "Comment";
			this.sssInput.Columns.Get(9).Width = 185F;
			this.sssInput.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.sssInput.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssInput.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
			this.sssInput.DefaultStyle.Locked = false;
			this.sssInput.DefaultStyle.Parent = "DataAreaDefault";
			this.sssInput.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
			this.sssInput.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.sssInput.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssInput.FilterBar.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
			this.sssInput.FilterBar.DefaultStyle.Locked = false;
			this.sssInput.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
			this.sssInput.FilterBar.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
			this.sssInput.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
			this.sssInput.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssInput.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
			this.sssInput.FilterBarHeaderStyle.Locked = false;
			this.sssInput.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
			this.sssInput.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
			this.sssInput.Protect = true;
			this.sssInput.RestrictRows = true;
			this.sssInput.RowHeader.Columns.Default.Resizable = false;
			this.sssInput.RowHeader.Columns.Get(0).Width = 34F;
			this.sssInput.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.sssInput.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssInput.RowHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
			this.sssInput.RowHeader.DefaultStyle.Locked = false;
			this.sssInput.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
			this.sssInput.RowHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
			this.sssInput.RowHeader.Visible = false;
			this.sssInput.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
			this.sssInput.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
			this.sssInput.SheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
			this.sssInput.SheetCornerStyle.Locked = false;
			this.sssInput.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
			this.sssInput.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
			this.sssInput.ShowEditingRowSelector = true;
			this.sssInput.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.zTabHinmei);
			this.panel1.Controls.Add(this.lstHinmei);
			this.panel1.Controls.Add(this.chkMoneyMode);
			this.panel1.Controls.Add(this.chkAddRowMode);
			this.panel1.Controls.Add(this.btnHinmeiSort);
			this.panel1.Controls.Add(this.btnAddRow);
			this.panel1.Controls.Add(this.drpKomoku);
			this.panel1.Controls.Add(this.chkShopOnly);
			this.panel1.Controls.Add(this.btnFind);
			this.panel1.Controls.Add(this.label3);
			this.panel1.Controls.Add(this.txtFind);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 24);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(376, 523);
			this.panel1.TabIndex = 1;
			this.panel1.Tag = "rect:0,0,21,0";
			// 
			// zTabHinmei
			// 
			this.zTabHinmei.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.zTabHinmei.Location = new System.Drawing.Point(12, 171);
			this.zTabHinmei.Name = "zTabHinmei";
			this.zTabHinmei.SelectedIndex = -1;
			this.zTabHinmei.Size = new System.Drawing.Size(99, 325);
			this.zTabHinmei.TabIndex = 4;
			this.zTabHinmei.Tag = "rect:1,6,15,-1";
			this.zTabHinmei.Visible = false;
			this.zTabHinmei.SelectedTabChanged += new System.EventHandler(this.zTabHinmei_SelectedTabChanged);
			// 
			// lstHinmei
			// 
			this.lstHinmei.BackColor = System.Drawing.Color.White;
			this.lstHinmei.HorizontalScrollbar = true;
			this.lstHinmei.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lstHinmei.IntegralHeight = false;
			this.lstHinmei.ItemHeight = 12;
			this.lstHinmei.Location = new System.Drawing.Point(117, 171);
			this.lstHinmei.Name = "lstHinmei";
			this.lstHinmei.Size = new System.Drawing.Size(181, 325);
			this.lstHinmei.TabIndex = 5;
			this.lstHinmei.Tag = "";
			this.lstHinmei.DoubleClick += new System.EventHandler(this.lstHinmei_DoubleClick);
			this.lstHinmei.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lstHinmei_KeyPress);
			this.lstHinmei.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lstHinmei_MouseUp);
			// 
			// chkMoneyMode
			// 
			this.chkMoneyMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.chkMoneyMode.Appearance = System.Windows.Forms.Appearance.Button;
			this.chkMoneyMode.AutoSize = true;
			this.chkMoneyMode.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.chkMoneyMode.Image = ((System.Drawing.Image)(resources.GetObject("chkMoneyMode.Image")));
			this.chkMoneyMode.Location = new System.Drawing.Point(304, 458);
			this.chkMoneyMode.Name = "chkMoneyMode";
			this.chkMoneyMode.Size = new System.Drawing.Size(50, 38);
			this.chkMoneyMode.TabIndex = 9;
			this.chkMoneyMode.Tag = "rect:16,12,0,0";
			this.chkMoneyMode.UseVisualStyleBackColor = true;
			this.chkMoneyMode.CheckedChanged += new System.EventHandler(this.chkMoneyMode_CheckedChanged);
			// 
			// chkAddRowMode
			// 
			this.chkAddRowMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.chkAddRowMode.Appearance = System.Windows.Forms.Appearance.Button;
			this.chkAddRowMode.AutoSize = true;
			this.chkAddRowMode.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.chkAddRowMode.Image = ((System.Drawing.Image)(resources.GetObject("chkAddRowMode.Image")));
			this.chkAddRowMode.Location = new System.Drawing.Point(304, 414);
			this.chkAddRowMode.Name = "chkAddRowMode";
			this.chkAddRowMode.Size = new System.Drawing.Size(50, 38);
			this.chkAddRowMode.TabIndex = 8;
			this.chkAddRowMode.Tag = "rect:16,11,0,0";
			this.chkAddRowMode.UseVisualStyleBackColor = true;
			this.chkAddRowMode.CheckedChanged += new System.EventHandler(this.chkAddRowMode_CheckedChanged);
			// 
			// btnHinmeiSort
			// 
			this.btnHinmeiSort.Image = ((System.Drawing.Image)(resources.GetObject("btnHinmeiSort.Image")));
			this.btnHinmeiSort.Location = new System.Drawing.Point(304, 155);
			this.btnHinmeiSort.Name = "btnHinmeiSort";
			this.btnHinmeiSort.Size = new System.Drawing.Size(20, 20);
			this.btnHinmeiSort.TabIndex = 6;
			this.btnHinmeiSort.Tag = "rect:16,6,0,0";
			this.btnHinmeiSort.UseVisualStyleBackColor = true;
			this.btnHinmeiSort.Click += new System.EventHandler(this.btnHinmeiSort_Click);
			// 
			// btnAddRow
			// 
			this.btnAddRow.AutoSize = true;
			this.btnAddRow.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnAddRow.Image = ((System.Drawing.Image)(resources.GetObject("btnAddRow.Image")));
			this.btnAddRow.Location = new System.Drawing.Point(304, 203);
			this.btnAddRow.Name = "btnAddRow";
			this.btnAddRow.Size = new System.Drawing.Size(50, 38);
			this.btnAddRow.TabIndex = 7;
			this.btnAddRow.Tag = "rect:16,8,0,0";
			this.btnAddRow.UseVisualStyleBackColor = true;
			this.btnAddRow.Click += new System.EventHandler(this.btnAddRow_Click);
			// 
			// drpKomoku
			// 
			this.drpKomoku.BackColor = System.Drawing.Color.White;
			this.drpKomoku.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.drpKomoku.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.drpKomoku.DropDownFormClassName = "mom10.frmDropDownList";
			this.drpKomoku.DropDownStyle = C1.Win.C1Input.DropDownStyle.DropDownList;
			this.drpKomoku.ImagePadding = new System.Windows.Forms.Padding(0);
			this.drpKomoku.Location = new System.Drawing.Point(47, 71);
			this.drpKomoku.Name = "drpKomoku";
			this.drpKomoku.Size = new System.Drawing.Size(126, 17);
			this.drpKomoku.TabIndex = 2;
			this.drpKomoku.Tag = "rect:3,3,10,1";
			this.drpKomoku.TextDetached = true;
			this.drpKomoku.VisibleButtons = C1.Win.C1Input.DropDownControlButtonFlags.DropDown;
			this.drpKomoku.TextChanged += new System.EventHandler(this.drpKomoku_TextChanged);
			// 
			// chkShopOnly
			// 
			this.chkShopOnly.AutoSize = true;
			this.chkShopOnly.Location = new System.Drawing.Point(47, 117);
			this.chkShopOnly.Name = "chkShopOnly";
			this.chkShopOnly.Size = new System.Drawing.Size(131, 16);
			this.chkShopOnly.TabIndex = 3;
			this.chkShopOnly.Tag = "rect:3,4,15,1";
			this.chkShopOnly.Text = "指定店で購入したもの";
			this.chkShopOnly.UseVisualStyleBackColor = true;
			this.chkShopOnly.CheckedChanged += new System.EventHandler(this.chkShopOnly_CheckedChanged);
			// 
			// btnFind
			// 
			this.btnFind.AutoSize = true;
			this.btnFind.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnFind.Image = ((System.Drawing.Image)(resources.GetObject("btnFind.Image")));
			this.btnFind.Location = new System.Drawing.Point(309, 29);
			this.btnFind.Name = "btnFind";
			this.btnFind.Size = new System.Drawing.Size(50, 38);
			this.btnFind.TabIndex = 1;
			this.btnFind.Tag = "rect:16,2,0,0";
			this.btnFind.UseVisualStyleBackColor = true;
			this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(12, 73);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(29, 12);
			this.label3.TabIndex = 7;
			this.label3.Tag = "rect:1,3,4,1,c";
			this.label3.Text = "絞込";
			// 
			// txtFind
			// 
			this.txtFind.ImeMode = System.Windows.Forms.ImeMode.On;
			this.txtFind.Location = new System.Drawing.Point(47, 36);
			this.txtFind.Name = "txtFind";
			this.txtFind.Size = new System.Drawing.Size(256, 19);
			this.txtFind.TabIndex = 0;
			this.txtFind.Tag = "rect:3,2,13,1";
			this.txtFind.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtFind_KeyPress);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 39);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(29, 12);
			this.label2.TabIndex = 6;
			this.label2.Tag = "rect:1,2,4,1,c";
			this.label2.Text = "検索";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(53, 12);
			this.label1.TabIndex = 5;
			this.label1.Tag = "rect:0,1,4,1";
			this.label1.Text = "品名一覧";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.cmbComment3);
			this.panel2.Controls.Add(this.cmbTaxKomoku);
			this.panel2.Controls.Add(this.sscTaxmo);
			this.panel2.Controls.Add(this.ssInput);
			this.panel2.Controls.Add(this.pnlToolbar);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(376, 24);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(918, 523);
			this.panel2.TabIndex = 40;
			// 
			// cmbComment3
			// 
			this.cmbComment3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cmbComment3.FormattingEnabled = true;
			this.cmbComment3.ImeMode = System.Windows.Forms.ImeMode.On;
			this.cmbComment3.IntegralHeight = false;
			this.cmbComment3.Location = new System.Drawing.Point(569, 315);
			this.cmbComment3.MaxDropDownItems = 20;
			this.cmbComment3.Name = "cmbComment3";
			this.cmbComment3.Size = new System.Drawing.Size(116, 20);
			this.cmbComment3.TabIndex = 53;
			this.cmbComment3.TextChanged += new System.EventHandler(this.cmbComment3_TextChanged);
			// 
			// cmbTaxKomoku
			// 
			this.cmbTaxKomoku.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbTaxKomoku.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cmbTaxKomoku.FormattingEnabled = true;
			this.cmbTaxKomoku.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.cmbTaxKomoku.IntegralHeight = false;
			this.cmbTaxKomoku.Location = new System.Drawing.Point(445, 289);
			this.cmbTaxKomoku.MaxDropDownItems = 20;
			this.cmbTaxKomoku.Name = "cmbTaxKomoku";
			this.cmbTaxKomoku.Size = new System.Drawing.Size(121, 20);
			this.cmbTaxKomoku.TabIndex = 52;
			this.cmbTaxKomoku.SelectedIndexChanged += new System.EventHandler(this.cmbTaxKomoku_SelectedIndexChanged);
			// 
			// sscTaxmo
			// 
			this.sscTaxmo.AccessibleDescription = "sscTaxmo, Sheet1, Row 0, Column 0";
			this.sscTaxmo.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.sscTaxmo.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentRow;
			this.sscTaxmo.EditModeReplace = true;
			this.sscTaxmo.FocusRenderer = new FarPoint.Win.Spread.EnhancedFocusIndicatorRenderer(1);
			this.sscTaxmo.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			this.sscTaxmo.Location = new System.Drawing.Point(224, 213);
			this.sscTaxmo.Name = "sscTaxmo";
			this.sscTaxmo.ScrollBarMaxAlign = false;
			this.sscTaxmo.ScrollBarShowMax = false;
			this.sscTaxmo.SelectionBlockOptions = ((FarPoint.Win.Spread.SelectionBlockOptions)(0));
			this.sscTaxmo.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.ssscTaxmo});
			this.sscTaxmo.Size = new System.Drawing.Size(130, 96);
			this.sscTaxmo.TabIndex = 51;
			this.sscTaxmo.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
			this.sscTaxmo.EditModeOn += new System.EventHandler(this.sscTaxmo_EditModeOn);
			this.sscTaxmo.Change += new FarPoint.Win.Spread.ChangeEventHandler(this.sscTaxmo_Change);
			// 
			// ssscTaxmo
			// 
			this.ssscTaxmo.Reset();
			this.ssscTaxmo.SheetName = "Sheet1";
			// Formulas and custom names must be loaded with R1C1 reference style
			this.ssscTaxmo.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			this.ssscTaxmo.ColumnCount = 1;
			this.ssscTaxmo.ColumnFooter.RowCount = 0;
			this.ssscTaxmo.RowCount = 3;
			this.ssscTaxmo.Cells.Get(0, 0).BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(240)))));
			this.ssscTaxmo.Cells.Get(0, 0).CanFocus = false;
			numberCellType1.BackgroundImage = new FarPoint.Win.Picture(null, FarPoint.Win.RenderStyle.Normal, System.Drawing.Color.White, 0, FarPoint.Win.HorizontalAlignment.Left, FarPoint.Win.VerticalAlignment.Top);
			numberCellType1.DecimalPlaces = 0;
			numberCellType1.MaximumValue = 10000000D;
			numberCellType1.MinimumValue = -10000000D;
			numberCellType1.ReadOnly = true;
			numberCellType1.Separator = ",";
			numberCellType1.ShowSeparator = true;
			numberCellType1.Static = true;
			this.ssscTaxmo.Cells.Get(0, 0).CellType = numberCellType1;
			this.ssscTaxmo.Cells.Get(0, 0).TabStop = false;
			gcNumberCellType4.BackgroundImage = new FarPoint.Win.Picture(null, FarPoint.Win.RenderStyle.Normal, System.Drawing.Color.Empty, 0, FarPoint.Win.HorizontalAlignment.Left, FarPoint.Win.VerticalAlignment.Top);
			gcNumberCellType4.ClearCollection = true;
			gcNumberCellType4.EditMode = GrapeCity.Win.Spread.InputMan.CellType.EditMode.Overwrite;
			gcNumberCellType4.Fields.DecimalPart.MaxDigits = 0;
			gcNumberCellType4.Fields.IntegerPart.MaxDigits = 9;
			gcNumberCellType4.Fields.IntegerPart.MinDigits = 1;
			gcNumberCellType4.Fields.SignSuffix.NegativePattern = "";
			gcNumberCellType4.MaxValue = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
			gcNumberCellType4.MinValue = new decimal(new int[] {
            999999999,
            0,
            0,
            -2147483648});
			gcNumberCellType4.ShortcutKeys.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry[] {
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.F2, "SetZero"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.Subtract, "SwitchSign"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry(System.Windows.Forms.Keys.OemMinus, "SwitchSign"),
            new GrapeCity.Win.Spread.InputMan.CellType.ShortcutDictionaryEntry((System.Windows.Forms.Keys.LButton | (System.Windows.Forms.Keys.MButton | (System.Windows.Forms.Keys.Back | System.Windows.Forms.Keys.Control))), "ApplyRecommendedValue")});
			sideButtonInfo4.Interval = 0;
			sideButtonInfo4.Position = System.Windows.Forms.LeftRightAlignment.Left;
			gcNumberCellType4.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBaseInfo[] {
            sideButtonInfo4});
			this.ssscTaxmo.Cells.Get(1, 0).CellType = gcNumberCellType4;
			this.ssscTaxmo.Cells.Get(1, 0).Locked = false;
			this.ssscTaxmo.Cells.Get(2, 0).BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(240)))));
			numberCellType2.DecimalPlaces = 0;
			numberCellType2.EnableSubEditor = false;
			numberCellType2.MaximumValue = 99999999999D;
			numberCellType2.MinimumValue = -99999999999D;
			numberCellType2.ReadOnly = true;
			numberCellType2.Separator = ",";
			numberCellType2.ShowSeparator = true;
			numberCellType2.Static = true;
			this.ssscTaxmo.Cells.Get(2, 0).CellType = numberCellType2;
			this.ssscTaxmo.Cells.Get(2, 0).TabStop = false;
			this.ssscTaxmo.ColumnFooter.HorizontalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.None);
			this.ssscTaxmo.ColumnFooter.RowCount = 0;
			this.ssscTaxmo.ColumnFooter.VerticalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.None);
			this.ssscTaxmo.ColumnFooterSheetCornerHorizontalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.None);
			this.ssscTaxmo.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
			this.ssscTaxmo.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
			this.ssscTaxmo.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
			this.ssscTaxmo.ColumnFooterSheetCornerStyle.Locked = false;
			this.ssscTaxmo.ColumnFooterSheetCornerStyle.Parent = "CornerFooterDefaultEnhanced";
			this.ssscTaxmo.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
			this.ssscTaxmo.ColumnFooterSheetCornerVerticalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.None);
			this.ssscTaxmo.ColumnHeader.Visible = false;
			numberCellType3.ButtonAlign = FarPoint.Win.ButtonAlign.Left;
			numberCellType3.DropDownButton = true;
			numberCellType3.MinimumValue = 0;
			this.ssscTaxmo.Columns.Get(0).CellType = numberCellType3;
			this.ssscTaxmo.Columns.Get(0).Locked = false;
			this.ssscTaxmo.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.ssscTaxmo.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.ssscTaxmo.FilterBar.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
			this.ssscTaxmo.FilterBar.DefaultStyle.Locked = false;
			this.ssscTaxmo.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
			this.ssscTaxmo.FilterBar.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
			this.ssscTaxmo.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
			this.ssscTaxmo.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
			this.ssscTaxmo.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
			this.ssscTaxmo.FilterBarHeaderStyle.Locked = false;
			this.ssscTaxmo.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
			this.ssscTaxmo.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
			this.ssscTaxmo.HorizontalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.Flat, System.Drawing.Color.LightGray, System.Drawing.SystemColors.ControlLightLight, System.Drawing.SystemColors.ControlDark, 1);
			this.ssscTaxmo.Protect = true;
			this.ssscTaxmo.RowHeader.Columns.Default.Resizable = false;
			this.ssscTaxmo.RowHeader.Visible = false;
			this.ssscTaxmo.SheetCornerHorizontalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.None);
			this.ssscTaxmo.SheetCornerVerticalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.None);
			this.ssscTaxmo.ShowEditingRowSelector = true;
			this.ssscTaxmo.VerticalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.Flat, System.Drawing.Color.DimGray, System.Drawing.SystemColors.ControlLightLight, System.Drawing.SystemColors.ControlDark, 1);
			this.ssscTaxmo.Changed += new FarPoint.Win.Spread.SheetViewEventHandler(this.ssscTaxmo_Changed);
			this.ssscTaxmo.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			// 
			// pnlToolbar
			// 
			this.pnlToolbar.Controls.Add(this.flpToolbar);
			this.pnlToolbar.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlToolbar.Location = new System.Drawing.Point(0, 0);
			this.pnlToolbar.Name = "pnlToolbar";
			this.pnlToolbar.Size = new System.Drawing.Size(918, 48);
			this.pnlToolbar.TabIndex = 10;
			// 
			// flpToolbar
			// 
			this.flpToolbar.Controls.Add(this.label4);
			this.flpToolbar.Controls.Add(this.dteIday);
			this.flpToolbar.Controls.Add(this.btnDB);
			this.flpToolbar.Controls.Add(this.btnToday);
			this.flpToolbar.Controls.Add(this.btnAtday);
			this.flpToolbar.Controls.Add(this.btnDF);
			this.flpToolbar.Controls.Add(this.label5);
			this.flpToolbar.Controls.Add(this.label6);
			this.flpToolbar.Controls.Add(this.txShop2);
			this.flpToolbar.Controls.Add(this.btnShop2);
			this.flpToolbar.Controls.Add(this.btnShop2Sort);
			this.flpToolbar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flpToolbar.Location = new System.Drawing.Point(0, 0);
			this.flpToolbar.Margin = new System.Windows.Forms.Padding(0);
			this.flpToolbar.Name = "flpToolbar";
			this.flpToolbar.Size = new System.Drawing.Size(918, 48);
			this.flpToolbar.TabIndex = 0;
			this.flpToolbar.WrapContents = false;
			// 
			// label4
			// 
			this.label4.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(3, 13);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(29, 12);
			this.label4.TabIndex = 21;
			this.label4.Tag = "rect:-1,0.5,3,1,c";
			this.label4.Text = "日付";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// dteIday
			// 
			this.dteIday.AcceptsTab = true;
			this.dteIday.AllowSpinLoop = false;
			this.dteIday.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.dteIday.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.dteIday.ButtonImages.DropImage = ((System.Drawing.Image)(resources.GetObject("resource.DropImage")));
			this.dteIday.Calendar.Font = new System.Drawing.Font("Tahoma", 8F);
			this.dteIday.Calendar.VisualStyle = C1.Win.C1Input.VisualStyle.Office2007Blue;
			this.dteIday.Calendar.VisualStyleBaseStyle = C1.Win.C1Input.VisualStyle.Office2007Blue;
			this.dteIday.CustomFormat = "yyyy年MM月dd日";
			this.dteIday.DisplayFormat.CustomFormat = "yyyy年MM月dd日";
			this.dteIday.DisplayFormat.FormatType = C1.Win.C1Input.FormatTypeEnum.CustomFormat;
			this.dteIday.DisplayFormat.Inherit = ((C1.Win.C1Input.FormatInfoInheritFlags)((((C1.Win.C1Input.FormatInfoInheritFlags.NullText | C1.Win.C1Input.FormatInfoInheritFlags.EmptyAsNull) 
            | C1.Win.C1Input.FormatInfoInheritFlags.TrimStart) 
            | C1.Win.C1Input.FormatInfoInheritFlags.TrimEnd)));
			this.dteIday.EditFormat.CustomFormat = "yyyy年MM月dd日";
			this.dteIday.EditFormat.FormatType = C1.Win.C1Input.FormatTypeEnum.CustomFormat;
			this.dteIday.EditFormat.Inherit = ((C1.Win.C1Input.FormatInfoInheritFlags)((((C1.Win.C1Input.FormatInfoInheritFlags.NullText | C1.Win.C1Input.FormatInfoInheritFlags.EmptyAsNull) 
            | C1.Win.C1Input.FormatInfoInheritFlags.TrimStart) 
            | C1.Win.C1Input.FormatInfoInheritFlags.TrimEnd)));
			this.dteIday.FormatType = C1.Win.C1Input.FormatTypeEnum.CustomFormat;
			this.dteIday.ImagePadding = new System.Windows.Forms.Padding(0);
			this.dteIday.Location = new System.Drawing.Point(38, 10);
			this.dteIday.Name = "dteIday";
			this.dteIday.PostValidation.Validation = C1.Win.C1Input.PostValidationTypeEnum.PostValidatingEvent;
			this.dteIday.Size = new System.Drawing.Size(139, 17);
			this.dteIday.TabIndex = 0;
			this.dteIday.Tag = "rect:2,-1,8,1";
			this.dteIday.UpDownButtonAlignment = C1.Win.C1Input.UpDownButtonAlignment.Center;
			this.dteIday.VerticalAlign = C1.Win.C1Input.VerticalAlignEnum.Center;
			this.dteIday.VisibleButtons = C1.Win.C1Input.DropDownControlButtonFlags.DropDown;
			this.dteIday.ValueChanged += new System.EventHandler(this.dteIday_ValueChanged);
			this.dteIday.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dteIday_KeyUp);
			// 
			// btnDB
			// 
			this.btnDB.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnDB.AutoSize = true;
			this.btnDB.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnDB.BackColor = System.Drawing.Color.Transparent;
			this.btnDB.FlatAppearance.BorderSize = 0;
			this.btnDB.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnDB.Image = global::mom10.Properties.Resources._07cld_05dba3;
			this.btnDB.Location = new System.Drawing.Point(180, 0);
			this.btnDB.Margin = new System.Windows.Forms.Padding(0);
			this.btnDB.Name = "btnDB";
			this.btnDB.Size = new System.Drawing.Size(38, 38);
			this.btnDB.TabIndex = 1;
			this.btnDB.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnDB.UseVisualStyleBackColor = false;
			this.btnDB.Click += new System.EventHandler(this.btnDB_Click);
			// 
			// btnToday
			// 
			this.btnToday.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnToday.AutoSize = true;
			this.btnToday.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnToday.BackColor = System.Drawing.Color.Transparent;
			this.btnToday.FlatAppearance.BorderSize = 0;
			this.btnToday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnToday.Image = global::mom10.Properties.Resources._07cld_00kyoua31;
			this.btnToday.Location = new System.Drawing.Point(218, 0);
			this.btnToday.Margin = new System.Windows.Forms.Padding(0);
			this.btnToday.Name = "btnToday";
			this.btnToday.Size = new System.Drawing.Size(38, 38);
			this.btnToday.TabIndex = 2;
			this.btnToday.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnToday.UseVisualStyleBackColor = false;
			this.btnToday.Click += new System.EventHandler(this.btnToday_Click);
			// 
			// btnAtday
			// 
			this.btnAtday.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnAtday.AutoSize = true;
			this.btnAtday.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnAtday.BackColor = System.Drawing.Color.Transparent;
			this.btnAtday.FlatAppearance.BorderSize = 0;
			this.btnAtday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnAtday.Image = global::mom10.Properties.Resources._07cld_01hia3;
			this.btnAtday.Location = new System.Drawing.Point(256, 0);
			this.btnAtday.Margin = new System.Windows.Forms.Padding(0);
			this.btnAtday.Name = "btnAtday";
			this.btnAtday.Size = new System.Drawing.Size(38, 38);
			this.btnAtday.TabIndex = 4;
			this.btnAtday.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnAtday.UseVisualStyleBackColor = false;
			this.btnAtday.Click += new System.EventHandler(this.btnATday_Click);
			// 
			// btnDF
			// 
			this.btnDF.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnDF.AutoSize = true;
			this.btnDF.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnDF.BackColor = System.Drawing.Color.Transparent;
			this.btnDF.FlatAppearance.BorderSize = 0;
			this.btnDF.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnDF.Image = global::mom10.Properties.Resources._07cld_09dfa3;
			this.btnDF.Location = new System.Drawing.Point(294, 0);
			this.btnDF.Margin = new System.Windows.Forms.Padding(0);
			this.btnDF.Name = "btnDF";
			this.btnDF.Size = new System.Drawing.Size(38, 38);
			this.btnDF.TabIndex = 5;
			this.btnDF.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnDF.UseVisualStyleBackColor = false;
			this.btnDF.Click += new System.EventHandler(this.btnDF_Click);
			// 
			// label5
			// 
			this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
			this.label5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label5.Location = new System.Drawing.Point(338, 0);
			this.label5.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(2, 38);
			this.label5.TabIndex = 27;
			this.label5.Tag = "";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label6
			// 
			this.label6.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(349, 13);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(29, 12);
			this.label6.TabIndex = 28;
			this.label6.Tag = "rect:-1,0.5,3,1,c";
			this.label6.Text = "店名";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txShop2
			// 
			this.txShop2.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.txShop2.Location = new System.Drawing.Point(384, 9);
			this.txShop2.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
			this.txShop2.Name = "txShop2";
			this.txShop2.Size = new System.Drawing.Size(195, 19);
			this.txShop2.TabIndex = 6;
			this.txShop2.Tag = "rect:2,-1,13,1";
			this.txShop2.TextChanged += new System.EventHandler(this.txShop2_TextChanged);
			this.txShop2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txShop2_KeyPress);
			this.txShop2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txShop2_KeyUp);
			this.txShop2.Enter += new System.EventHandler(this.txShop2_Enter);
			this.txShop2.Leave += new System.EventHandler(this.txShop2_Leave);
			// 
			// btnShop2
			// 
			this.btnShop2.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnShop2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnShop2.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.btnShop2.FlatAppearance.BorderColor = System.Drawing.SystemColors.ButtonShadow;
			this.btnShop2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnShop2.Location = new System.Drawing.Point(579, 7);
			this.btnShop2.Margin = new System.Windows.Forms.Padding(0);
			this.btnShop2.Name = "btnShop2";
			this.btnShop2.Size = new System.Drawing.Size(29, 24);
			this.btnShop2.TabIndex = 7;
			this.btnShop2.Text = "▼";
			this.btnShop2.UseVisualStyleBackColor = false;
			this.btnShop2.Click += new System.EventHandler(this.btnShop2_Click);
			// 
			// btnShop2Sort
			// 
			this.btnShop2Sort.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnShop2Sort.AutoSize = true;
			this.btnShop2Sort.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnShop2Sort.BackColor = System.Drawing.Color.Transparent;
			this.btnShop2Sort.FlatAppearance.BorderSize = 0;
			this.btnShop2Sort.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnShop2Sort.Image = global::mom10.Properties.Resources.sorttool;
			this.btnShop2Sort.Location = new System.Drawing.Point(608, 8);
			this.btnShop2Sort.Margin = new System.Windows.Forms.Padding(0);
			this.btnShop2Sort.Name = "btnShop2Sort";
			this.btnShop2Sort.Size = new System.Drawing.Size(22, 22);
			this.btnShop2Sort.TabIndex = 8;
			this.btnShop2Sort.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnShop2Sort.UseVisualStyleBackColor = false;
			this.btnShop2Sort.Click += new System.EventHandler(this.btnShop2Sort_Click);
			// 
			// pnlFoot
			// 
			this.pnlFoot.Controls.Add(this.btnDel);
			this.pnlFoot.Controls.Add(this.lblCday);
			this.pnlFoot.Controls.Add(this.lblBank);
			this.pnlFoot.Controls.Add(this.cmbBank);
			this.pnlFoot.Controls.Add(this.btnCancel);
			this.pnlFoot.Controls.Add(this.btnAdd);
			this.pnlFoot.Controls.Add(this.dteCday);
			this.pnlFoot.Controls.Add(this.picCG);
			this.pnlFoot.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlFoot.Location = new System.Drawing.Point(376, 459);
			this.pnlFoot.Name = "pnlFoot";
			this.pnlFoot.Size = new System.Drawing.Size(918, 88);
			this.pnlFoot.TabIndex = 0;
			this.pnlFoot.TabStop = true;
			// 
			// btnDel
			// 
			this.btnDel.BackColor = System.Drawing.Color.White;
			this.btnDel.Image = global::mom10.Properties.Resources._03edt_02sakujyo3;
			this.btnDel.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnDel.Location = new System.Drawing.Point(467, 18);
			this.btnDel.Name = "btnDel";
			this.btnDel.Size = new System.Drawing.Size(48, 56);
			this.btnDel.TabIndex = 4;
			this.btnDel.Text = "削除";
			this.btnDel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnDel.UseVisualStyleBackColor = false;
			this.btnDel.Visible = false;
			this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
			// 
			// lblCday
			// 
			this.lblCday.AutoSize = true;
			this.lblCday.Location = new System.Drawing.Point(150, 47);
			this.lblCday.Name = "lblCday";
			this.lblCday.Size = new System.Drawing.Size(41, 12);
			this.lblCday.TabIndex = 21;
			this.lblCday.Tag = "rect:-1,1.5,3,1,c";
			this.lblCday.Text = "取扱日";
			// 
			// lblBank
			// 
			this.lblBank.AutoSize = true;
			this.lblBank.Location = new System.Drawing.Point(150, 21);
			this.lblBank.Name = "lblBank";
			this.lblBank.Size = new System.Drawing.Size(29, 12);
			this.lblBank.TabIndex = 20;
			this.lblBank.Tag = "rect:-1,0.5,3,1,c";
			this.lblBank.Text = "取扱";
			// 
			// cmbBank
			// 
			this.cmbBank.BackColor = System.Drawing.Color.White;
			this.cmbBank.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbBank.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cmbBank.FormattingEnabled = true;
			this.cmbBank.IntegralHeight = false;
			this.cmbBank.Location = new System.Drawing.Point(197, 18);
			this.cmbBank.MaxDropDownItems = 20;
			this.cmbBank.Name = "cmbBank";
			this.cmbBank.Size = new System.Drawing.Size(139, 20);
			this.cmbBank.TabIndex = 1;
			this.cmbBank.Tag = "rect:-1,0.5,8,1";
			this.cmbBank.SelectedIndexChanged += new System.EventHandler(this.cmbBank_SelectedIndexChanged);
			// 
			// btnCancel
			// 
			this.btnCancel.BackColor = System.Drawing.Color.White;
			this.btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Image")));
			this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnCancel.Location = new System.Drawing.Point(569, 18);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(48, 56);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "閉じる";
			this.btnCancel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnCancel.UseVisualStyleBackColor = false;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.BackColor = System.Drawing.Color.White;
			this.btnAdd.Image = ((System.Drawing.Image)(resources.GetObject("btnAdd.Image")));
			this.btnAdd.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnAdd.Location = new System.Drawing.Point(391, 18);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(48, 56);
			this.btnAdd.TabIndex = 3;
			this.btnAdd.Text = "記入";
			this.btnAdd.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnAdd.UseVisualStyleBackColor = false;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// dteCday
			// 
			this.dteCday.AllowSpinLoop = false;
			this.dteCday.BorderColor = System.Drawing.SystemColors.WindowFrame;
			this.dteCday.ButtonImages.DropImage = ((System.Drawing.Image)(resources.GetObject("resource.DropImage1")));
			this.dteCday.Calendar.Font = new System.Drawing.Font("Tahoma", 8F);
			this.dteCday.Calendar.VisualStyle = C1.Win.C1Input.VisualStyle.System;
			this.dteCday.Calendar.VisualStyleBaseStyle = C1.Win.C1Input.VisualStyle.Office2007Blue;
			this.dteCday.CustomFormat = "yyyy年MM月dd日";
			this.dteCday.DisplayFormat.CalendarType = C1.Win.C1Input.CalendarType.Gregorian;
			this.dteCday.DisplayFormat.CustomFormat = "yyyy年MM月dd日";
			this.dteCday.DisplayFormat.FormatType = C1.Win.C1Input.FormatTypeEnum.CustomFormat;
			this.dteCday.DisplayFormat.Inherit = ((C1.Win.C1Input.FormatInfoInheritFlags)((((C1.Win.C1Input.FormatInfoInheritFlags.NullText | C1.Win.C1Input.FormatInfoInheritFlags.EmptyAsNull) 
            | C1.Win.C1Input.FormatInfoInheritFlags.TrimStart) 
            | C1.Win.C1Input.FormatInfoInheritFlags.TrimEnd)));
			this.dteCday.EditFormat.CalendarType = C1.Win.C1Input.CalendarType.Gregorian;
			this.dteCday.EditFormat.CustomFormat = "yyyy年MM月dd日";
			this.dteCday.EditFormat.FormatType = C1.Win.C1Input.FormatTypeEnum.CustomFormat;
			this.dteCday.EditFormat.Inherit = ((C1.Win.C1Input.FormatInfoInheritFlags)((((C1.Win.C1Input.FormatInfoInheritFlags.NullText | C1.Win.C1Input.FormatInfoInheritFlags.EmptyAsNull) 
            | C1.Win.C1Input.FormatInfoInheritFlags.TrimStart) 
            | C1.Win.C1Input.FormatInfoInheritFlags.TrimEnd)));
			this.dteCday.FormatType = C1.Win.C1Input.FormatTypeEnum.ShortDate;
			this.dteCday.ImagePadding = new System.Windows.Forms.Padding(0);
			this.dteCday.Location = new System.Drawing.Point(197, 44);
			this.dteCday.Name = "dteCday";
			this.dteCday.Size = new System.Drawing.Size(139, 17);
			this.dteCday.TabIndex = 2;
			this.dteCday.Tag = "rect:-1,1.5,8,1";
			this.dteCday.VisibleButtons = C1.Win.C1Input.DropDownControlButtonFlags.DropDown;
			this.dteCday.VisualStyleBaseStyle = C1.Win.C1Input.VisualStyle.Office2007Blue;
			// 
			// picCG
			// 
			this.picCG.BackColor = System.Drawing.Color.White;
			this.picCG.ContextMenuStrip = this.mnuPopupCG;
			this.picCG.Image = ((System.Drawing.Image)(resources.GetObject("picCG.Image")));
			this.picCG.Location = new System.Drawing.Point(27, 6);
			this.picCG.Name = "picCG";
			this.picCG.Size = new System.Drawing.Size(109, 70);
			this.picCG.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picCG.TabIndex = 14;
			this.picCG.TabStop = false;
			this.picCG.Click += new System.EventHandler(this.picCG_Click);
			// 
			// mnuPopupCG
			// 
			this.mnuPopupCG.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuPopupCGLoad,
            this.mnuPopupCGDel});
			this.mnuPopupCG.Name = "mnuPopupCG";
			this.mnuPopupCG.Size = new System.Drawing.Size(145, 48);
			// 
			// mnuPopupCGLoad
			// 
			this.mnuPopupCGLoad.Name = "mnuPopupCGLoad";
			this.mnuPopupCGLoad.Size = new System.Drawing.Size(144, 22);
			this.mnuPopupCGLoad.Text = "画像読み込み";
			this.mnuPopupCGLoad.Click += new System.EventHandler(this.mnuCGLoad_Click);
			// 
			// mnuPopupCGDel
			// 
			this.mnuPopupCGDel.Name = "mnuPopupCGDel";
			this.mnuPopupCGDel.Size = new System.Drawing.Size(144, 22);
			this.mnuPopupCGDel.Text = "画像削除";
			this.mnuPopupCGDel.Click += new System.EventHandler(this.mnuPopupCGDel_Click);
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuEdit,
            this.mnuHistory,
            this.mnuTemplate,
            this.mnuSetup,
            this.mnuSort,
            this.mnuDate,
            this.mnuPrint,
            this.mnuHelp,
            this.mnuExit});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(1294, 24);
			this.menuStrip1.TabIndex = 8;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// mnuEdit
			// 
			this.mnuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuReceiptDel,
            this.mnuDupli,
            this.mnuReceiptNew,
            this.toolStripMenuItem1,
            this.mnuCopy,
            this.mnuPast,
            this.mnuLineDel,
            this.mnuLineCopy,
            this.toolStripMenuItem2,
            this.mnuAdd,
            this.toolStripMenuItem3,
            this.mnuCGLoad,
            this.toolStripMenuItem4,
            this.mnuInitColWidth});
			this.mnuEdit.Name = "mnuEdit";
			this.mnuEdit.Size = new System.Drawing.Size(57, 20);
			this.mnuEdit.Text = "編集(&E)";
			// 
			// mnuReceiptDel
			// 
			this.mnuReceiptDel.Name = "mnuReceiptDel";
			this.mnuReceiptDel.Size = new System.Drawing.Size(189, 22);
			this.mnuReceiptDel.Text = "レシートの削除(&B)";
			this.mnuReceiptDel.Click += new System.EventHandler(this.mnuReceiptDel_Click);
			// 
			// mnuDupli
			// 
			this.mnuDupli.Name = "mnuDupli";
			this.mnuDupli.Size = new System.Drawing.Size(189, 22);
			this.mnuDupli.Text = "レシートのコピー(&D)";
			this.mnuDupli.Click += new System.EventHandler(this.mnuDupli_Click);
			// 
			// mnuReceiptNew
			// 
			this.mnuReceiptNew.Name = "mnuReceiptNew";
			this.mnuReceiptNew.Size = new System.Drawing.Size(189, 22);
			this.mnuReceiptNew.Text = "新規レシート(&N)";
			this.mnuReceiptNew.Click += new System.EventHandler(this.mnuReceiptNew_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(186, 6);
			// 
			// mnuCopy
			// 
			this.mnuCopy.Name = "mnuCopy";
			this.mnuCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
			this.mnuCopy.Size = new System.Drawing.Size(189, 22);
			this.mnuCopy.Text = "コピー";
			this.mnuCopy.Click += new System.EventHandler(this.mnuCopy_Click);
			// 
			// mnuPast
			// 
			this.mnuPast.Name = "mnuPast";
			this.mnuPast.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
			this.mnuPast.Size = new System.Drawing.Size(189, 22);
			this.mnuPast.Text = "貼り付け";
			this.mnuPast.Click += new System.EventHandler(this.mnuPast_Click);
			// 
			// mnuLineDel
			// 
			this.mnuLineDel.Name = "mnuLineDel";
			this.mnuLineDel.Size = new System.Drawing.Size(189, 22);
			this.mnuLineDel.Text = "行削除";
			this.mnuLineDel.Click += new System.EventHandler(this.mnuLineDel_Click);
			// 
			// mnuLineCopy
			// 
			this.mnuLineCopy.Name = "mnuLineCopy";
			this.mnuLineCopy.Size = new System.Drawing.Size(189, 22);
			this.mnuLineCopy.Text = "行複写";
			this.mnuLineCopy.Click += new System.EventHandler(this.mnuLineCopy_Click);
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(186, 6);
			// 
			// mnuAdd
			// 
			this.mnuAdd.Name = "mnuAdd";
			this.mnuAdd.ShortcutKeys = System.Windows.Forms.Keys.F12;
			this.mnuAdd.Size = new System.Drawing.Size(189, 22);
			this.mnuAdd.Text = "記入(&P)";
			this.mnuAdd.Click += new System.EventHandler(this.mnuAdd_Click);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size(186, 6);
			// 
			// mnuCGLoad
			// 
			this.mnuCGLoad.Name = "mnuCGLoad";
			this.mnuCGLoad.Size = new System.Drawing.Size(189, 22);
			this.mnuCGLoad.Text = "画像読み込み(&G)";
			this.mnuCGLoad.Click += new System.EventHandler(this.mnuCGLoad_Click);
			// 
			// toolStripMenuItem4
			// 
			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			this.toolStripMenuItem4.Size = new System.Drawing.Size(186, 6);
			// 
			// mnuInitColWidth
			// 
			this.mnuInitColWidth.Name = "mnuInitColWidth";
			this.mnuInitColWidth.Size = new System.Drawing.Size(189, 22);
			this.mnuInitColWidth.Text = "列幅を初期値に戻す(&C)";
			this.mnuInitColWidth.Click += new System.EventHandler(this.mnuInitColWidth_Click);
			// 
			// mnuHistory
			// 
			this.mnuHistory.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem9});
			this.mnuHistory.Name = "mnuHistory";
			this.mnuHistory.Size = new System.Drawing.Size(93, 20);
			this.mnuHistory.Text = "レシート履歴(&R)";
			// 
			// toolStripMenuItem9
			// 
			this.toolStripMenuItem9.Name = "toolStripMenuItem9";
			this.toolStripMenuItem9.Size = new System.Drawing.Size(67, 22);
			// 
			// mnuTemplate
			// 
			this.mnuTemplate.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuTemplateSave,
            this.mnuTemplateDel,
            this.toolStripMenuItem7});
			this.mnuTemplate.Name = "mnuTemplate";
			this.mnuTemplate.Size = new System.Drawing.Size(85, 20);
			this.mnuTemplate.Text = "テンプレート(&T)";
			// 
			// mnuTemplateSave
			// 
			this.mnuTemplateSave.Name = "mnuTemplateSave";
			this.mnuTemplateSave.Size = new System.Drawing.Size(161, 22);
			this.mnuTemplateSave.Text = "名前を付けて保存";
			this.mnuTemplateSave.Click += new System.EventHandler(this.mnuTemplateSave_Click);
			// 
			// mnuTemplateDel
			// 
			this.mnuTemplateDel.Name = "mnuTemplateDel";
			this.mnuTemplateDel.Size = new System.Drawing.Size(161, 22);
			this.mnuTemplateDel.Text = "削除";
			// 
			// toolStripMenuItem7
			// 
			this.toolStripMenuItem7.Name = "toolStripMenuItem7";
			this.toolStripMenuItem7.Size = new System.Drawing.Size(158, 6);
			// 
			// mnuSetup
			// 
			this.mnuSetup.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuTransMoney,
            this.mnuTransNew,
            this.mnuUnitVisible,
            this.mnuTaxColHidden,
            this.toolStripMenuItem5,
            this.mnuSystemKomoku,
            this.mnuSystemHinmei,
            this.mnuSystemShop});
			this.mnuSetup.Name = "mnuSetup";
			this.mnuSetup.Size = new System.Drawing.Size(60, 20);
			this.mnuSetup.Text = "設定(&O)";
			// 
			// mnuTransMoney
			// 
			this.mnuTransMoney.Name = "mnuTransMoney";
			this.mnuTransMoney.Size = new System.Drawing.Size(185, 22);
			this.mnuTransMoney.Text = "金額も転写する(&C)";
			this.mnuTransMoney.Click += new System.EventHandler(this.mnuTransMoney_Click);
			// 
			// mnuTransNew
			// 
			this.mnuTransNew.Name = "mnuTransNew";
			this.mnuTransNew.Size = new System.Drawing.Size(185, 22);
			this.mnuTransNew.Text = "転写は行追加(&A)";
			this.mnuTransNew.Click += new System.EventHandler(this.mnuTransNew_Click);
			// 
			// mnuUnitVisible
			// 
			this.mnuUnitVisible.Name = "mnuUnitVisible";
			this.mnuUnitVisible.Size = new System.Drawing.Size(185, 22);
			this.mnuUnitVisible.Text = "単価・数量を表示(&U)";
			this.mnuUnitVisible.Click += new System.EventHandler(this.mnuUnitVisible_Click);
			// 
			// mnuTaxColHidden
			// 
			this.mnuTaxColHidden.Name = "mnuTaxColHidden";
			this.mnuTaxColHidden.Size = new System.Drawing.Size(185, 22);
			this.mnuTaxColHidden.Text = "税率列を表示しない(&T)";
			this.mnuTaxColHidden.Click += new System.EventHandler(this.mnuTaxColHidden_Click);
			// 
			// toolStripMenuItem5
			// 
			this.toolStripMenuItem5.Name = "toolStripMenuItem5";
			this.toolStripMenuItem5.Size = new System.Drawing.Size(182, 6);
			// 
			// mnuSystemKomoku
			// 
			this.mnuSystemKomoku.Name = "mnuSystemKomoku";
			this.mnuSystemKomoku.Size = new System.Drawing.Size(185, 22);
			this.mnuSystemKomoku.Text = "費目設定";
			this.mnuSystemKomoku.Click += new System.EventHandler(this.mnuSystemKomoku_Click);
			// 
			// mnuSystemHinmei
			// 
			this.mnuSystemHinmei.Name = "mnuSystemHinmei";
			this.mnuSystemHinmei.Size = new System.Drawing.Size(185, 22);
			this.mnuSystemHinmei.Text = "品名設定";
			this.mnuSystemHinmei.Click += new System.EventHandler(this.mnuSystemHinmei_Click);
			// 
			// mnuSystemShop
			// 
			this.mnuSystemShop.Name = "mnuSystemShop";
			this.mnuSystemShop.Size = new System.Drawing.Size(185, 22);
			this.mnuSystemShop.Text = "店名設定";
			this.mnuSystemShop.Click += new System.EventHandler(this.mnuSystemShop_Click);
			// 
			// mnuSort
			// 
			this.mnuSort.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSortLabel,
            this.mnuSortHinmei,
            this.mnuSortID,
            this.mnuSortFrequency,
            this.mnuSortDate,
            this.mnuSortKomoku});
			this.mnuSort.Name = "mnuSort";
			this.mnuSort.Size = new System.Drawing.Size(110, 20);
			this.mnuSort.Text = "品名の並べ替え(&S)";
			// 
			// mnuSortLabel
			// 
			this.mnuSortLabel.Name = "mnuSortLabel";
			this.mnuSortLabel.Size = new System.Drawing.Size(127, 22);
			this.mnuSortLabel.Tag = "HinmeiSort0";
			this.mnuSortLabel.Text = "分類順(L)";
			this.mnuSortLabel.Click += new System.EventHandler(this.mnuSortHinmei_Click);
			// 
			// mnuSortHinmei
			// 
			this.mnuSortHinmei.Name = "mnuSortHinmei";
			this.mnuSortHinmei.Size = new System.Drawing.Size(127, 22);
			this.mnuSortHinmei.Tag = "HinmeiSort1";
			this.mnuSortHinmei.Text = "品名順(&G)";
			this.mnuSortHinmei.Click += new System.EventHandler(this.mnuSortHinmei_Click);
			// 
			// mnuSortID
			// 
			this.mnuSortID.Name = "mnuSortID";
			this.mnuSortID.Size = new System.Drawing.Size(127, 22);
			this.mnuSortID.Tag = "HinmeiSort2";
			this.mnuSortID.Text = "登録順(&N)";
			this.mnuSortID.Click += new System.EventHandler(this.mnuSortHinmei_Click);
			// 
			// mnuSortFrequency
			// 
			this.mnuSortFrequency.Name = "mnuSortFrequency";
			this.mnuSortFrequency.Size = new System.Drawing.Size(127, 22);
			this.mnuSortFrequency.Tag = "HinmeiSort3";
			this.mnuSortFrequency.Text = "頻度順(&F)";
			this.mnuSortFrequency.Click += new System.EventHandler(this.mnuSortHinmei_Click);
			// 
			// mnuSortDate
			// 
			this.mnuSortDate.Name = "mnuSortDate";
			this.mnuSortDate.Size = new System.Drawing.Size(127, 22);
			this.mnuSortDate.Tag = "HinmeiSort4";
			this.mnuSortDate.Text = "日付順(&D)";
			this.mnuSortDate.Click += new System.EventHandler(this.mnuSortHinmei_Click);
			// 
			// mnuSortKomoku
			// 
			this.mnuSortKomoku.Name = "mnuSortKomoku";
			this.mnuSortKomoku.Size = new System.Drawing.Size(127, 22);
			this.mnuSortKomoku.Tag = "HinmeiSort5";
			this.mnuSortKomoku.Text = "費目順(&H)";
			this.mnuSortKomoku.Click += new System.EventHandler(this.mnuSortHinmei_Click);
			// 
			// mnuDate
			// 
			this.mnuDate.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuDateSet,
            this.toolStripMenuItem6,
            this.mnuDateBefore,
            this.mnuDateToday,
            this.mnuDateAfter});
			this.mnuDate.Name = "mnuDate";
			this.mnuDate.Size = new System.Drawing.Size(59, 20);
			this.mnuDate.Text = "日付(&D)";
			// 
			// mnuDateSet
			// 
			this.mnuDateSet.Name = "mnuDateSet";
			this.mnuDateSet.Size = new System.Drawing.Size(136, 22);
			this.mnuDateSet.Text = "日付指定(&S)";
			this.mnuDateSet.Click += new System.EventHandler(this.btnATday_Click);
			// 
			// toolStripMenuItem6
			// 
			this.toolStripMenuItem6.Name = "toolStripMenuItem6";
			this.toolStripMenuItem6.Size = new System.Drawing.Size(133, 6);
			// 
			// mnuDateBefore
			// 
			this.mnuDateBefore.Name = "mnuDateBefore";
			this.mnuDateBefore.Size = new System.Drawing.Size(136, 22);
			this.mnuDateBefore.Text = "前日(&B)";
			this.mnuDateBefore.Click += new System.EventHandler(this.btnDB_Click);
			// 
			// mnuDateToday
			// 
			this.mnuDateToday.Name = "mnuDateToday";
			this.mnuDateToday.Size = new System.Drawing.Size(136, 22);
			this.mnuDateToday.Text = "今日(&T)";
			this.mnuDateToday.Click += new System.EventHandler(this.btnToday_Click);
			// 
			// mnuDateAfter
			// 
			this.mnuDateAfter.Name = "mnuDateAfter";
			this.mnuDateAfter.Size = new System.Drawing.Size(136, 22);
			this.mnuDateAfter.Text = "翌日(&F)";
			this.mnuDateAfter.Click += new System.EventHandler(this.btnDF_Click);
			// 
			// mnuPrint
			// 
			this.mnuPrint.Name = "mnuPrint";
			this.mnuPrint.Size = new System.Drawing.Size(58, 20);
			this.mnuPrint.Text = "印刷(&P)";
			this.mnuPrint.Click += new System.EventHandler(this.mnuPrint_Click);
			// 
			// mnuHelp
			// 
			this.mnuHelp.Name = "mnuHelp";
			this.mnuHelp.Size = new System.Drawing.Size(65, 20);
			this.mnuHelp.Text = "ヘルプ(&H)";
			this.mnuHelp.Click += new System.EventHandler(this.mnuHelp_Click);
			// 
			// mnuExit
			// 
			this.mnuExit.Name = "mnuExit";
			this.mnuExit.Size = new System.Drawing.Size(57, 20);
			this.mnuExit.Text = "戻る(&Q)";
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// mnuPopupTax
			// 
			this.mnuPopupTax.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem8});
			this.mnuPopupTax.Name = "mnuPopupTax";
			this.mnuPopupTax.Size = new System.Drawing.Size(99, 26);
			// 
			// toolStripMenuItem8
			// 
			this.toolStripMenuItem8.Name = "toolStripMenuItem8";
			this.toolStripMenuItem8.Size = new System.Drawing.Size(98, 22);
			this.toolStripMenuItem8.Text = "税込";
			// 
			// mnuPopupShopSort
			// 
			this.mnuPopupShopSort.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuPopupShopSortLabel,
            this.mnuPopupShopSortTag,
            this.mnuPopupShopSortInput,
            this.mnuPopupShopSortCount,
            this.mnuPopupShopSortDate});
			this.mnuPopupShopSort.Name = "mnuPopupShopSort";
			this.mnuPopupShopSort.Size = new System.Drawing.Size(111, 114);
			// 
			// mnuPopupShopSortLabel
			// 
			this.mnuPopupShopSortLabel.Name = "mnuPopupShopSortLabel";
			this.mnuPopupShopSortLabel.Size = new System.Drawing.Size(110, 22);
			this.mnuPopupShopSortLabel.Tag = "ShopSort0";
			this.mnuPopupShopSortLabel.Text = "分類順";
			this.mnuPopupShopSortLabel.Click += new System.EventHandler(this.mnuPopupShopSort_Click);
			// 
			// mnuPopupShopSortTag
			// 
			this.mnuPopupShopSortTag.Name = "mnuPopupShopSortTag";
			this.mnuPopupShopSortTag.Size = new System.Drawing.Size(110, 22);
			this.mnuPopupShopSortTag.Tag = "ShopSort1";
			this.mnuPopupShopSortTag.Text = "店名順";
			this.mnuPopupShopSortTag.Click += new System.EventHandler(this.mnuPopupShopSort_Click);
			// 
			// mnuPopupShopSortInput
			// 
			this.mnuPopupShopSortInput.Name = "mnuPopupShopSortInput";
			this.mnuPopupShopSortInput.Size = new System.Drawing.Size(110, 22);
			this.mnuPopupShopSortInput.Tag = "ShopSort2";
			this.mnuPopupShopSortInput.Text = "登録順";
			this.mnuPopupShopSortInput.Click += new System.EventHandler(this.mnuPopupShopSort_Click);
			// 
			// mnuPopupShopSortCount
			// 
			this.mnuPopupShopSortCount.Name = "mnuPopupShopSortCount";
			this.mnuPopupShopSortCount.Size = new System.Drawing.Size(110, 22);
			this.mnuPopupShopSortCount.Tag = "ShopSort3";
			this.mnuPopupShopSortCount.Text = "頻度順";
			this.mnuPopupShopSortCount.Click += new System.EventHandler(this.mnuPopupShopSort_Click);
			// 
			// mnuPopupShopSortDate
			// 
			this.mnuPopupShopSortDate.Name = "mnuPopupShopSortDate";
			this.mnuPopupShopSortDate.Size = new System.Drawing.Size(110, 22);
			this.mnuPopupShopSortDate.Tag = "ShopSort4";
			this.mnuPopupShopSortDate.Text = "日付順";
			this.mnuPopupShopSortDate.Click += new System.EventHandler(this.mnuPopupShopSort_Click);
			// 
			// mnuPopupHinmei
			// 
			this.mnuPopupHinmei.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuPopupHinmeiLabel,
            this.mnuPopupHinmeiHinmei,
            this.mnuPopupHinmeiID,
            this.mnuPopupHinmeiCount,
            this.mnuPopupHinmeiDate,
            this.mnuPopupHinmeiKomoku,
            this.mnuPopupHinmeiSep,
            this.mnuPopupHinmeiDel});
			this.mnuPopupHinmei.Name = "mnuPopupShopSort";
			this.mnuPopupHinmei.Size = new System.Drawing.Size(123, 164);
			// 
			// mnuPopupHinmeiLabel
			// 
			this.mnuPopupHinmeiLabel.Name = "mnuPopupHinmeiLabel";
			this.mnuPopupHinmeiLabel.Size = new System.Drawing.Size(122, 22);
			this.mnuPopupHinmeiLabel.Tag = "HinmeiSort0";
			this.mnuPopupHinmeiLabel.Text = "分類順";
			this.mnuPopupHinmeiLabel.Click += new System.EventHandler(this.mnuSortHinmei_Click);
			// 
			// mnuPopupHinmeiHinmei
			// 
			this.mnuPopupHinmeiHinmei.Name = "mnuPopupHinmeiHinmei";
			this.mnuPopupHinmeiHinmei.Size = new System.Drawing.Size(122, 22);
			this.mnuPopupHinmeiHinmei.Tag = "HinmeiSort1";
			this.mnuPopupHinmeiHinmei.Text = "品名順";
			this.mnuPopupHinmeiHinmei.Click += new System.EventHandler(this.mnuSortHinmei_Click);
			// 
			// mnuPopupHinmeiID
			// 
			this.mnuPopupHinmeiID.Name = "mnuPopupHinmeiID";
			this.mnuPopupHinmeiID.Size = new System.Drawing.Size(122, 22);
			this.mnuPopupHinmeiID.Tag = "HinmeiSort2";
			this.mnuPopupHinmeiID.Text = "登録順";
			this.mnuPopupHinmeiID.Click += new System.EventHandler(this.mnuSortHinmei_Click);
			// 
			// mnuPopupHinmeiCount
			// 
			this.mnuPopupHinmeiCount.Name = "mnuPopupHinmeiCount";
			this.mnuPopupHinmeiCount.Size = new System.Drawing.Size(122, 22);
			this.mnuPopupHinmeiCount.Tag = "HinmeiSort3";
			this.mnuPopupHinmeiCount.Text = "頻度順";
			this.mnuPopupHinmeiCount.Click += new System.EventHandler(this.mnuSortHinmei_Click);
			// 
			// mnuPopupHinmeiDate
			// 
			this.mnuPopupHinmeiDate.Name = "mnuPopupHinmeiDate";
			this.mnuPopupHinmeiDate.Size = new System.Drawing.Size(122, 22);
			this.mnuPopupHinmeiDate.Tag = "HinmeiSort4";
			this.mnuPopupHinmeiDate.Text = "日付順";
			this.mnuPopupHinmeiDate.Click += new System.EventHandler(this.mnuSortHinmei_Click);
			// 
			// mnuPopupHinmeiKomoku
			// 
			this.mnuPopupHinmeiKomoku.Name = "mnuPopupHinmeiKomoku";
			this.mnuPopupHinmeiKomoku.Size = new System.Drawing.Size(122, 22);
			this.mnuPopupHinmeiKomoku.Tag = "HinmeiSort5";
			this.mnuPopupHinmeiKomoku.Text = "費目順";
			this.mnuPopupHinmeiKomoku.Click += new System.EventHandler(this.mnuSortHinmei_Click);
			// 
			// mnuPopupHinmeiSep
			// 
			this.mnuPopupHinmeiSep.Name = "mnuPopupHinmeiSep";
			this.mnuPopupHinmeiSep.Size = new System.Drawing.Size(119, 6);
			// 
			// mnuPopupHinmeiDel
			// 
			this.mnuPopupHinmeiDel.Name = "mnuPopupHinmeiDel";
			this.mnuPopupHinmeiDel.Size = new System.Drawing.Size(122, 22);
			this.mnuPopupHinmeiDel.Text = "品名削除";
			this.mnuPopupHinmeiDel.Click += new System.EventHandler(this.mnuPopupHinmeiDel_Click);
			// 
			// iLstMode
			// 
			this.iLstMode.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.iLstMode.ImageSize = new System.Drawing.Size(44, 32);
			this.iLstMode.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// pnlShop
			// 
			this.pnlShop.Controls.Add(this.lstShop);
			this.pnlShop.Controls.Add(this.zTabShop);
			this.pnlShop.Location = new System.Drawing.Point(804, 155);
			this.pnlShop.Name = "pnlShop";
			this.pnlShop.Size = new System.Drawing.Size(204, 129);
			this.pnlShop.TabIndex = 10;
			this.pnlShop.Visible = false;
			// 
			// lstShop
			// 
			this.lstShop.BackColor = System.Drawing.Color.White;
			this.lstShop.Dock = System.Windows.Forms.DockStyle.Right;
			this.lstShop.HorizontalScrollbar = true;
			this.lstShop.IntegralHeight = false;
			this.lstShop.ItemHeight = 12;
			this.lstShop.Location = new System.Drawing.Point(89, 0);
			this.lstShop.Name = "lstShop";
			this.lstShop.Size = new System.Drawing.Size(115, 129);
			this.lstShop.TabIndex = 0;
			this.lstShop.Tag = "";
			this.lstShop.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lstShop_MouseClick);
			this.lstShop.SelectedIndexChanged += new System.EventHandler(this.lstShop_SelectedIndexChanged);
			this.lstShop.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lstShop_KeyPress);
			this.lstShop.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lstShop_KeyUp);
			this.lstShop.Leave += new System.EventHandler(this.lstShop_Leave);
			// 
			// zTabShop
			// 
			this.zTabShop.Dock = System.Windows.Forms.DockStyle.Left;
			this.zTabShop.Location = new System.Drawing.Point(0, 0);
			this.zTabShop.Name = "zTabShop";
			this.zTabShop.SelectedIndex = -1;
			this.zTabShop.Size = new System.Drawing.Size(69, 129);
			this.zTabShop.TabIndex = 10;
			this.zTabShop.Tag = "rect:1,6,15,-1";
			this.zTabShop.SelectedTabChanged += new System.EventHandler(this.zTabShop_SelectedTabChanged);
			this.zTabShop.SelectedTabOut += new System.EventHandler(this.zTabShop_SelectedTabOut);
			// 
			// frmReceipt
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1294, 547);
			this.Controls.Add(this.pnlFoot);
			this.Controls.Add(this.pnlShop);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.menuStrip1);
			this.MainMenuStrip = this.menuStrip1;
			this.MinimizeBox = false;
			this.Name = "frmReceipt";
			this.Text = "レシート入力";
			this.Activated += new System.EventHandler(this.frmReceipt_Activated);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmReceipt_FormClosing);
			this.Load += new System.EventHandler(this.frmReceipt_Load);
			this.Shown += new System.EventHandler(this.frmReceipt_Shown);
			((System.ComponentModel.ISupportInitialize)(this.ssInput)).EndInit();
			this.mnuPopup.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.sssInput)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.drpKomoku)).EndInit();
			this.panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.sscTaxmo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ssscTaxmo)).EndInit();
			this.pnlToolbar.ResumeLayout(false);
			this.flpToolbar.ResumeLayout(false);
			this.flpToolbar.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dteIday)).EndInit();
			this.pnlFoot.ResumeLayout(false);
			this.pnlFoot.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dteCday)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picCG)).EndInit();
			this.mnuPopupCG.ResumeLayout(false);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.mnuPopupTax.ResumeLayout(false);
			this.mnuPopupShopSort.ResumeLayout(false);
			this.mnuPopupHinmei.ResumeLayout(false);
			this.pnlShop.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
        }
    }
}
