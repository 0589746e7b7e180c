/*
 * Runs a receipt entry form: a grid of item lines, a shop picker, a bank combo with input and calc
 * dates, a tax grid, an attached image, and template and history menus. The constructor sets fixed
 * layout, key maps and menu flags from saved settings, then calls initForm. initForm fills the
 * item, category, bank, label-tab and shop lists and ends in SetNewReceipt. SetNewReceipt resets
 * the shop text and lists, then calls set_newreceipt, which clears the grid and the per-receipt
 * fields. The first setupstat overload passes a receipt number to get_receiptdata; the second sets
 * the input date and starts a blank receipt.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Linq;
using GrapeCity.Win.Spread.InputMan.CellType;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

#pragma warning disable CS8618, CS8622, CS8600, CS8602, CS8625, CS8629
namespace mom10
{
    public partial class frmReceipt : System.Windows.Forms.Form
    {
        public frmReceipt()
        {
            InitializeComponent();
            // Both dates start at today; set_newreceipt later recomputes dteCday from dteIday and
            // the selected bank.
            dteIday.Value = DateTime.Today;
            dteCday.Value = DateTime.Today;
            // Column positions are looked up once by column key, so code indexes cells through
            // these fields rather than fixed numbers.
            ColHinmei = sssInput.Columns["Hinmei"].Index;
            ColKomoku = sssInput.Columns["Komoku"].Index;
            ColUtiwake = sssInput.Columns["Utiwake"].Index;
            ColUnit = sssInput.Columns["Unit"].Index;
            ColQuantity = sssInput.Columns["Quantity"].Index;
            ColOutGo = sssInput.Columns["Outgo"].Index;
            ColTax = sssInput.Columns["Tax"].Index;
            ColComment = sssInput.Columns["Comment"].Index;
            M10.setupFPspread(this);
            M10.setupFormReform(this);
            M10.RemapRectangle(flpToolbar, 0);
            M10.setCalendarFormat(dteCday);
            // The toolbar is two pixels taller than the taller of txShop2 and btnToday, e.g. 23
            // and 25 give 27.
            if (txShop2.Height > btnToday.Height)
                pnlToolbar.Height = txShop2.Height + 2;
            else
                pnlToolbar.Height = btnToday.Height + 2;
            // The grid starts right under the toolbar; its height is set below once the footer
            // height is known.
            ssInput.Top = pnlToolbar.Height;
            if (btnAdd.Bottom < dteCday.Bottom)
            {
                // The footer only grows: its new height leaves space below dteCday equal to
                // cmbBank's top margin.
                pnlFoot.Height = dteCday.Bottom + cmbBank.Top;
            }
            // The grid takes whatever height of panel2 is left between the toolbar and the footer.
            ssInput.Height = panel2.Height - pnlToolbar.Height - pnlFoot.Height;
            zTabHinmei.Font = M10.m10d.sfont;
            zTabHinmei.BackColor = this.BackColor;
            // btnShop2 is as narrow as a vertical scroll bar and as tall as txShop2 plus two
            // pixels.
            btnShop2.Width = SystemInformation.VerticalScrollBarWidth;
            btnShop2.Height = txShop2.Height + 2;
            lstHinmei.Font = M10.m10d.sfont;
            lstHinmei.ItemHeight = lstHinmei.Font.Height;      // Mono keeps the designed height after the font changes
            panel1.Width = btnFind.Right + 8;
            // The footer labels start after picCG, with a gap equal to picCG's left margin;
            // cmbBank and dteCday share the column right after lblCday.
            lblBank.Left = picCG.Right + picCG.Left;
            lblCday.Left = lblBank.Left;
            cmbBank.Left = lblCday.Right;
            dteCday.Left = lblCday.Right;
            // btnAdd sits one button width past dteCday, btnDel half its own width after btnAdd,
            // and btnCancel one full width after btnDel.
            btnAdd.Left = dteCday.Right + btnAdd.Width;
            btnDel.Left = btnAdd.Right + btnDel.Width / 2;
            btnCancel.Left = btnDel.Right + btnCancel.Width;
            if (M10.getColW(this.ssInput, -1, ""))
            {   // 列幅情報がなかったら
                SetupColWidth(false);
            }
            // The NOP1 and NOP2 columns stay in the sheet but are hidden and cannot be resized.
            sssInput.Columns["NOP1"].Resizable = false;
            sssInput.Columns["NOP1"].Visible = false;
            sssInput.Columns["NOP2"].Resizable = false;
            sssInput.Columns["NOP2"].Visible = false;
            // Right, Left and Enter move between columns, both when the grid has focus and when
            // its cell editor has focus, so Enter never moves down a row.
            InputMap map1 = ssInput.GetInputMap(InputMapMode.WhenFocused);
            map1.Put(new Keystroke(Keys.Right, Keys.None), SpreadActions.MoveToNextColumn);
            map1.Put(new Keystroke(Keys.Left, Keys.None), SpreadActions.MoveToPreviousColumn);
            map1.Put(new Keystroke(Keys.Return, Keys.None), SpreadActions.MoveToNextColumn);
            map1 = ssInput.GetInputMap(InputMapMode.WhenAncestorOfFocused);
            map1.Put(new Keystroke(Keys.Right, Keys.None), SpreadActions.MoveToNextColumn);
            map1.Put(new Keystroke(Keys.Left, Keys.None), SpreadActions.MoveToPreviousColumn);
            map1.Put(new Keystroke(Keys.Return, Keys.None), SpreadActions.MoveToNextColumn);
            InputMap map2 = ssInput.GetInputMap(InputMapMode.WhenAncestorOfFocused);
            InputMap map3 = ssInput.GetInputMap(InputMapMode.WhenFocused);
            // Ctrl+C and Ctrl+V are bound to no action in both maps, so the grid's own clipboard
            // handling does not run.
            map2.Put(new Keystroke(Keys.C, Keys.Control), SpreadActions.None);
            map3.Put(new Keystroke(Keys.C, Keys.Control), SpreadActions.None);
            map2.Put(new Keystroke(Keys.V, Keys.Control), SpreadActions.None);
            map3.Put(new Keystroke(Keys.V, Keys.Control), SpreadActions.None);
            cmbComment3.MaxLength = 20;
            ssscTaxmo.Rows.Default.Height = M10.m10d.sfont.Height + 7;
            // The tax grid's cell in row 1 gets a separate copy of the Outgo column's number cell
            // type, so it uses the same number format without sharing the instance.
            GcNumberCellType gncType = (GrapeCity.Win.Spread.InputMan.CellType.GcNumberCellType)((GrapeCity.Win.Spread.InputMan.CellType.GcNumberCellType)this.sssInput.Columns[ColOutGo].CellType).Clone();
            this.ssscTaxmo.Cells[1, 0].CellType = gncType;
            cmbTaxKomoku.Font = M10.m10d.sfont;
            cmbComment3.Font = M10.m10d.sfont;
            // Each flag is read from the Style section, defaults to 1, and any nonzero value
            // checks the menu item.
            mnuTransMoney.Checked = M10.m10d.getIniNum("Style", "Receipt_MoneyTransfer", 1) != 0;
            mnuTransNew.Checked = M10.m10d.getIniNum("Style", "Receipt_HinmeiTransfer", 1) != 0;
            mnuUnitVisible.Checked = M10.m10d.getIniNum("Style", "PriceDisp_Receipt", 1) != 0;
            mnuTaxColHidden.Checked = M10.m10d.getIniNum("Style", "Receipt_TaxIn", 1) != 0;
            // The sort key is the prefix plus the stored number, e.g. 2 gives "HinmeiSort2".
            setHinmeiSort("HinmeiSort" + M10.m10d.getHinmeiSort("Receipt").ToString());
            setTaxColumn();
            setUnitColumn();
            SetupTemplateMenu();
            // The image keys pair a mode letter with 0 or 1; both mode check boxes share this one
            // ImageList.
            iLstMode.Images.Add("R0", mom10.Properties.Resources.転写は行追加_オフ);
            iLstMode.Images.Add("R1", mom10.Properties.Resources.転写は行追加);
            iLstMode.Images.Add("M0", mom10.Properties.Resources.金額も転写_オフ);
            iLstMode.Images.Add("M1", mom10.Properties.Resources.金額も転写);
            chkAddRowMode.ImageList = iLstMode;
            chkMoneyMode.ImageList = iLstMode;
            SetTransRowMode();
            SetTransMoneyMode();
            zTabHinmei.Visible = true;
            // initForm needs the column indices, cell types and menu flags set above, because its
            // last step builds a blank receipt that reads them.
            initForm();
            // The minimum width covers panel1, the shop text box and two 3D borders; the minimum
            // height reaches past btnAddRow by three check-box heights.
            this.MinimumSize = new Size(panel1.Width + txShop2.Bounds.Right + SystemInformation.Border3DSize.Width * 2, btnAddRow.Bottom + chkAddRowMode.Height * 3);
        }



        //***************************************************************
        //
        //                      フォームのロード
        //
        //***************************************************************

        private void frmReceipt_Load(Object sender, System.EventArgs e)
        {
            // Only when M10.m10d.getWinPos returns true is a default window size worked out here
            // and passed to M10.setupWinPos.
            if (M10.m10d.getWinPos(this))
            {
                // The width adds one pixel per column to the column widths, so a grid of 8 columns
                // of 80 gives 648.
                float gw = 0;
                for (int i = 0; i < sssInput.Columns.Count; i++)
                    gw += sssInput.Columns[i].Width + 1;
                // The height holds 15 grid rows plus the toolbar, two menu-bar heights and the
                // footer, e.g. rows of 20 with a 27 toolbar, 24 menu and 60 footer give
                // 300+27+48+60 = 435.
                int fh = (int)sssInput.Rows[0].Height * 15 + pnlToolbar.Height + menuStrip1.Height * 2 + pnlFoot.Height;
                M10.setupWinPos(this, (int)gw, fh);
            }
            // The mode check boxes are stacked from the bottom of panel1: with a panel 400 high
            // and boxes 40 high, chkMoneyMode's top is 340 and chkAddRowMode's top is 340 - 44 =
            // 296.
            chkMoneyMode.Top = (int)(panel1.Height - (chkMoneyMode.Height * 1.5));
            chkAddRowMode.Top = (int)(chkMoneyMode.Top - (chkAddRowMode.Height * 1.1));
        }

        //***************************************************************
        //
        //                      内部処理
        //
        //***************************************************************

        int ColHinmei;
        /// <summary>
        /// Like ColHinmei, each Col field holds a column index found by key in the constructor.
        /// </summary>
        int ColKomoku;
        int ColUtiwake;
        int ColUnit;
        int ColQuantity;
        int ColOutGo;
        int ColTax;
        int ColComment;
        /// <summary>
        /// Holds the id of the first expense category, set by setKomokuList.
        /// </summary>
        int iktop = 0;

        int ShopRTax2 = 1;
        /// <summary>
        /// Zero marks a receipt not yet stored; set_newreceipt resets it to zero.
        /// </summary>
        int receiptno = 0;
        /// <summary>
        /// Reset to zero for each blank receipt.
        /// </summary>
        int taxkid = 0;
        System.Collections.Generic.List<int> delrow = new System.Collections.Generic.List<int>();
        /// <summary>
        /// The attached image's bytes; a blank receipt resets it to a one-byte array, clears cgnew
        /// and cgext, and shows the no-image picture.
        /// </summary>
        byte[] cgdata = new byte[1];
        bool cgnew = false;
        /// <summary>
        /// Cleared whenever a blank receipt is set up or started from setupstat.
        /// </summary>
        bool receiptedit = false;
        string cgext = "";
        bool _ShopInjob = false;
        /// <summary>
        /// Passed as the third argument to GetShopTable when the shop list is rebuilt.
        /// </summary>
        string ShopTextMaster = "";
        bool txShop2Injob = false;

        private System.ComponentModel.IContainer components = null;
        private FarPoint.Win.Spread.FpSpread ssInput;
        /// <summary>
        /// The sheet of ssInput that holds the receipt lines; columns are reached by key through
        /// it.
        /// </summary>
        private FarPoint.Win.Spread.SheetView sssInput;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtFind;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnFind;
        private C1.Win.C1Input.C1DropDownControl drpKomoku;
        private System.Windows.Forms.CheckBox chkShopOnly;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel pnlToolbar;
        private System.Windows.Forms.Panel pnlFoot;
        private C1.Win.C1Input.C1DateEdit dteCday;
        private System.Windows.Forms.PictureBox picCG;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuEdit;
        private System.Windows.Forms.ToolStripMenuItem mnuHistory;
        private System.Windows.Forms.ToolStripMenuItem mnuTemplate;
        private System.Windows.Forms.ToolStripMenuItem mnuSetup;
        private System.Windows.Forms.ToolStripMenuItem mnuSort;
        private System.Windows.Forms.ToolStripMenuItem mnuDate;
        private System.Windows.Forms.ToolStripMenuItem mnuPrint;
        private System.Windows.Forms.ToolStripMenuItem mnuHelp;
        private System.Windows.Forms.ToolStripMenuItem mnuExit;
        private System.Windows.Forms.ToolStripMenuItem mnuReceiptDel;
        private System.Windows.Forms.ToolStripMenuItem mnuReceiptNew;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem mnuCopy;
        private System.Windows.Forms.ToolStripMenuItem mnuPast;
        private System.Windows.Forms.ToolStripMenuItem mnuLineDel;
        private System.Windows.Forms.ToolStripMenuItem mnuLineCopy;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem mnuAdd;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem mnuCGLoad;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem mnuInitColWidth;
        private System.Windows.Forms.ToolStripMenuItem mnuTransMoney;
        private System.Windows.Forms.ToolStripMenuItem mnuTransNew;
        private System.Windows.Forms.ToolStripMenuItem mnuUnitVisible;
        private System.Windows.Forms.ToolStripMenuItem mnuTaxColHidden;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem mnuSystemKomoku;
        private System.Windows.Forms.ToolStripMenuItem mnuSystemHinmei;
        private System.Windows.Forms.ToolStripMenuItem mnuSystemShop;
        private System.Windows.Forms.ToolStripMenuItem mnuSortHinmei;
        private System.Windows.Forms.ToolStripMenuItem mnuSortID;
        private System.Windows.Forms.ToolStripMenuItem mnuSortFrequency;
        private System.Windows.Forms.ToolStripMenuItem mnuSortDate;
        private System.Windows.Forms.ToolStripMenuItem mnuSortKomoku;
        private System.Windows.Forms.ToolStripMenuItem mnuDateSet;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem mnuDateBefore;
        private System.Windows.Forms.ToolStripMenuItem mnuDateToday;
        private System.Windows.Forms.ToolStripMenuItem mnuDateAfter;
        private System.Windows.Forms.Button btnAddRow;
        private System.Windows.Forms.ToolStripMenuItem mnuTemplateSave;
        private System.Windows.Forms.ToolStripMenuItem mnuTemplateDel;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem7;
        private System.Windows.Forms.ContextMenuStrip mnuPopupTax;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem8;
        private FarPoint.Win.Spread.FpSpread sscTaxmo;
        /// <summary>
        /// The tax sheet; column 0 rows 0 to 2 are set to zero for a blank receipt.
        /// </summary>
        private FarPoint.Win.Spread.SheetView ssscTaxmo;
        private System.Windows.Forms.Button btnHinmeiSort;
        private System.Windows.Forms.ContextMenuStrip mnuPopupShopSort;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupShopSortTag;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupShopSortInput;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupShopSortCount;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupShopSortDate;
        private System.Windows.Forms.ContextMenuStrip mnuPopupHinmei;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupHinmeiHinmei;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupHinmeiID;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupHinmeiCount;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupHinmeiDate;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupHinmeiKomoku;
        private System.Windows.Forms.ContextMenuStrip mnuPopupCG;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupCGLoad;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupCGDel;
        private System.Windows.Forms.ComboBox cmbBank;
        private System.Windows.Forms.ComboBox cmbTaxKomoku;
        private System.Windows.Forms.ComboBox cmbComment3;
        private System.Windows.Forms.CheckBox chkAddRowMode;
        private System.Windows.Forms.CheckBox chkMoneyMode;
        private System.Windows.Forms.ImageList iLstMode;
        private System.Windows.Forms.Label lblCday;
        private System.Windows.Forms.Label lblBank;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem9;
        private System.Windows.Forms.Button btnDel;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupHinmeiLabel;
        private System.Windows.Forms.ToolStripMenuItem mnuSortLabel;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupShopSortLabel;
        private System.Windows.Forms.ToolStripSeparator mnuPopupHinmeiSep;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupHinmeiDel;
        private System.Windows.Forms.ContextMenuStrip mnuPopup;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupCopy;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupPast;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupDel;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupLineCopy;
        private zTabCtrl zTabHinmei;
        private System.Windows.Forms.Panel pnlShop;
        private System.Windows.Forms.ListBox lstShop;
        private zTabCtrl zTabShop;
        private System.Windows.Forms.ListBox lstHinmei;
        private C1.Win.C1Input.C1DateEdit dteIday;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnDB;
        private System.Windows.Forms.FlowLayoutPanel flpToolbar;
        private System.Windows.Forms.Button btnToday;
        private System.Windows.Forms.Button btnAtday;
        private System.Windows.Forms.Button btnDF;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txShop2;
        private System.Windows.Forms.Button btnShop2Sort;
        private System.Windows.Forms.Button btnShop2;
        private System.Windows.Forms.ToolStripMenuItem mnuDupli;

        /// <summary>
        /// Loads the receipt with the given number into the form through get_receiptdata.
        /// </summary>
        public void setupstat(int receiptno)
        {
            get_receiptdata(receiptno);
        }

        /// <summary>
        /// Starts a blank receipt dated atday; calling set_newreceipt with false also recomputes
        /// the calc date from this input date.
        /// </summary>
        public void setupstat(int komoku, M10data.MainModeNum mainmode, DateTime atday)
        {
            dteIday.Value = atday;
            set_newreceipt(false);
            receiptedit = false;
        }

        /// <summary>
        /// Binds cmbBank to the bank table: a nonzero bank keeps only the row with that bank id,
        /// zero loads the table with the second argument true. Selects the first entry either way.
        /// </summary>
        private void SetupCmbBank(int bank)
        {
            if (bank != 0)
            {
                DataTable d = M10.m10d.getBankTable(itemBank.SelectBtype.ALL, false);
                // The loop runs from the last row down, so the indexes still to visit stay valid
                // if Delete takes a row out of the table.
                for (int i = d.Rows.Count - 1; i >= 0; i--)
                {
                    if ((int)d.Rows[i]["bank"] != bank) d.Rows[i].Delete();
                }
                cmbBank.DataSource = d;
            }
            else
            {
                cmbBank.DataSource = M10.m10d.getBankTable(itemBank.SelectBtype.ALL, true);
            }
            cmbBank.DisplayMember = "bankname2";
            cmbBank.ValueMember = "bank";
            cmbBank.SelectedIndex = 0;
            // Setting SelectedIndex from code may not raise the change event, so the handler is
            // called directly with null sender and args; it must accept nulls.
            cmbBank_SelectedIndexChanged(null, null);
        }

        private void SetupEditEnable(bool enable)
        {
            mnuAdd.Enabled = enable;
            btnAdd.Enabled = enable;
            btnAddRow.Enabled = enable;
        }

        //***************************************************************
        //
        //                  　データのセットアップ
        //
        //***************************************************************
        private void initForm()
        {
            // initForm runs once from the constructor; it fills the memo list, history menu and
            // category lists before the bank combo, and shows the initial bank by its display
            // name.
            cmbComment3.Items.Clear();
            cmbComment3.Items.AddRange(M10.m10d.GetReceiptMemoList());
            setUndoList();
            setKomokuList();
            SetupCmbBank(0);
            itemBank bk = M10.m10d.getBank(M10.m10d.GetInitBank());
            cmbBank.Text = bk.bankname2;

            frmDropDownList f = (frmDropDownList)drpKomoku.DropDownForm;
            // The root node stands for all expense categories; its Tag is the string "-1" and its
            // Name becomes "Key-1".
            TreeNode rootnode = new TreeNode("全支出費目");
            rootnode.Tag = "-1";
            rootnode.Name = "Key" + rootnode.Tag?.ToString();
            f.AddItem(rootnode);
            foreach (itemKomoku crec in M10.m10d.makeKomokuList(M10data.KomokuListMode.EXPENSE | M10data.KomokuListMode.UTIWAKE))
            {
                // Entries with komoku2 zero become top-level nodes; any other entry is added under
                // the most recent top-level node. This depends on the list placing each sub-item
                // after its parent; a sub-item that comes before any parent lands under the
                // all-categories root.
                if (crec.komoku2 == 0)
                {
                    rootnode = new TreeNode(crec.komokuname);
                    rootnode.Tag = crec.komoku;
                    f.AddItem(rootnode);
                }
                else
                {
                    TreeNode cnode = new TreeNode(crec.komokuname);
                    cnode.Tag = crec.komoku;
                    rootnode.Nodes.Add(cnode);
                }
            }
            // "-1" matches the Tag of the all-categories root node.
            drpKomoku.Value = "-1";

            DataTable tb = M10.m10d.GetLabelTable(1, 0);
            zTabHinmei.TabPages.Clear();
            foreach (DataRow dr in tb.Rows)
            {
                zTabCtrl.TabPage page = new zTabCtrl.TabPage();
                page.Tag = dr;
                page.Text = (string)dr["LabelName"];
                // Only the low 24 bits of LabelColor are used: e.g. 0x7FFF0000 gives red at alpha
                // 128 for an unselected tab and alpha 255 when selected.
                page.TabBackColor = System.Drawing.Color.FromArgb(128, System.Drawing.Color.FromArgb((int)dr["LabelColor"] & 0xffffff));
                page.TabBackColorSelected = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb((int)dr["LabelColor"] & 0xffffff));
                zTabHinmei.TabPages.Add(page);
                // setSubHinmeiList is called once for each hinmei label, with that label's id.
                setSubHinmeiList((int)dr["LabelID"]);
            }
            int r;
            {
                // The "全て" tab comes last, with a null Tag, and is selected at the start.
                var page = new zTabCtrl.TabPage();
                page.Tag = null;
                page.Text = "全て";
                page.TabBackColor = System.Drawing.Color.White;
                page.TabBackColorSelected = System.Drawing.Color.White;
                var i = zTabHinmei.TabPages.Add(page);
                // r records the tab strip's right edge before SetAutoWidth, so the width lstHinmei
                // gets below is the space the narrowed tabs give up.
                r = zTabHinmei.Right;
                zTabHinmei.SetAutoWidth();
                zTabHinmei.SelectedIndex = i;
            }

            lstHinmei.Dock = DockStyle.None;
            // lstHinmei is moved into panel1 and placed right of the tabs at the same height,
            // anchored top and bottom so it stretches with the panel.
            lstHinmei.Parent = panel1;
            lstHinmei.Location = new System.Drawing.Point(zTabHinmei.Right, zTabHinmei.Top);
            lstHinmei.Width = r - zTabHinmei.Right;
            lstHinmei.Height = zTabHinmei.Height;
            lstHinmei.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
            txShop2.MaxLength = 40;

            // pnlShop is re-parented to the form itself.
            pnlShop.Parent = this;
            lstShop.Font = M10.m10d.sfont;
            lstShop.ItemHeight = lstShop.Font.Height;      // Mono keeps the designed height after the font changes

            // Shop labels get tabs the same way as hinmei labels, but no per-label list is built.
            tb = M10.m10d.GetLabelTable(2, 0);
            foreach (DataRow dr in tb.Rows)
            {
                zTabCtrl.TabPage page = new zTabCtrl.TabPage();
                page.Tag = dr;
                page.Text = (string)dr["LabelName"];
                page.TabBackColor = System.Drawing.Color.FromArgb(128, System.Drawing.Color.FromArgb((int)dr["LabelColor"] & 0xffffff));
                page.TabBackColorSelected = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb((int)dr["LabelColor"] & 0xffffff));
                zTabShop.TabPages.Add(page);
            }
            {
                var page = new zTabCtrl.TabPage();
                page.Tag = null;
                page.Text = "全て";
                page.TabBackColor = System.Drawing.Color.White;
                page.TabBackColorSelected = System.Drawing.Color.White;
                var i = zTabShop.TabPages.Add(page);
                r = zTabShop.Right;
                zTabShop.HiddenButton();
                zTabShop.SetAutoWidth();
                int cnt = zTabShop.TabPages.Count;
                // The shop panel fits at least 20 tab rows plus one pixel: 6 tabs still give 20
                // rows, 25 tabs give 25.
                if (cnt < 20) cnt = 20;
                pnlShop.Height = cnt * zTabShop.ItemHeight() + 1;
                pnlShop.Width = zTabShop.Width + txShop2.Width;
                lstShop.Width = txShop2.Width;
                zTabShop.SelectedIndex = i;
            }
            tb.Dispose();
            // This runs last, because the blank receipt needs a selected shop tab and a selected
            // bank.
            SetNewReceipt();
        }

        //===================================================================
        //
        //                      オーバーライド
        //
        //===================================================================

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Keys.Back combined with Keys.LButton has the same value as Keys.Tab, so this matches
            // Shift+Tab.
            if (keyData == (Keys.Back | Keys.Shift | Keys.LButton))
            {
                // When focus is in a FarPoint or GrapeCity spread control, including a cell
                // editor, Shift+Tab moves focus backward from ssInput, wrapping around, and the
                // spread does not get the key.
                if (ActiveControl.GetType().Namespace.StartsWith("FarPoint.Win") || ActiveControl.GetType().Namespace.StartsWith("GrapeCity.Win.Spread"))
                {
                    this.SelectNextControl(ssInput, false, true, true, true);
                    return (true);
                }
            }
            return (base.ProcessCmdKey(ref msg, keyData));
        }

        //***************************************************************
        //
        //                      表示更新関係
        //
        //***************************************************************

        private void SetNewReceipt(bool NoCDay = false)
        {
            // The shop text is cleared while txShop2 is disabled, then re-enabled.
            txShop2.Enabled = false;
            txShop2.Text = "";
            txShop2.Enabled = true;
            // An empty sort type makes setShopList use the stored shop sort.
            setShopList("");
            setHinmeiList();
            set_newreceipt(NoCDay);
            receiptedit = false;
        }

        private void SetupTemplateMenu()
        {
            // Only items with a Tag are templates, so fixed entries such as save and delete, which
            // have no Tag, stay; the delete submenu is emptied. Both loops go backward so RemoveAt
            // does not skip items.
            for (int i = mnuTemplate.DropDownItems.Count - 1; i >= 0; i--)
            {
                if (mnuTemplate.DropDownItems[i].Tag != null)
                {
                    mnuTemplate.DropDownItems.RemoveAt(i);
                }
            }

            for (int i = mnuTemplateDel.DropDownItems.Count - 1; i >= 0; i--)
            {
                mnuTemplateDel.DropDownItems.RemoveAt(i);
            }

            bool flg = false;

            // There are 20 template slots, ReceiptTmpM_0 to ReceiptTmpM_19. A stored value must
            // carry its menu name after the first tab, and the slot number goes in Tag for the
            // load and delete handlers.
            for (int i = 0; i < 20; i++)
            {
                string tmp = M10.m10d.getDefStr("ReceiptTmpM_" + i.ToString(), "");
                if (tmp != "")
                {
                    string[] tmps = tmp.Split('\t');
                    var menu = new ToolStripMenuItem();
                    menu.Text = tmps[1];
                    menu.Tag = i;
                    mnuTemplate.DropDownItems.Add(menu);
                    menu.Click += mnuTemplateLoad_Click;

                    menu = new ToolStripMenuItem();
                    menu.Text = tmps[1];
                    menu.Tag = i;
                    mnuTemplateDel.DropDownItems.Add(menu);
                    menu.Click += mnuTemplateDelItem_Click;

                    flg = true;
                }
            }

            // The delete submenu is enabled only when at least one slot holds a template.
            mnuTemplateDel.Enabled = flg;
        }

        /// <summary>
        /// 支出費目リストの出力
        /// </summary>

        private void setKomokuList()
        {
            // Builds parallel name and id arrays for the category column. With ItemData as the
            // editor value, a cell holds the category id as a string, not its name.
            itemKomoku[] tb = M10.m10d.makeKomokuList(M10data.KomokuListMode.EXPENSE);
            string[] fill = new string[tb.Length];
            string[] data = new string[tb.Length];
            for (int i = 0; i < tb.Length; i++)
            {
                fill[i] = tb[i].komokuname;
                data[i] = tb[i].komoku.ToString();
            }
            // Reads the first entry, so there must be at least one expense category.
            iktop = tb[0].komoku;
            ComboBoxCellType l = new ComboBoxCellType();
            l.MaxDrop = M10.MaxDropDownLine;
            // The drop-down list is as wide as the category column at the time of this call.
            l.ListWidth = (int)sssInput.Columns[ColKomoku].Width;
            l.Editable = false;
            l.Items = fill;
            l.ItemData = data;
            l.EditorValue = EditorValue.ItemData;
            sssInput.Columns[ColKomoku].CellType = l;
            cmbTaxKomoku.Items.Clear();
            // cmbTaxKomoku gets the same expense categories, added as the item objects.
            cmbTaxKomoku.Items.AddRange(M10.m10d.makeKomokuList(M10data.KomokuListMode.EXPENSE));
        }

        //***************************************************************
        //
        //                    店舗リストの準備
        //
        //***************************************************************

        private void setShopList(string sortType = "")
        {
            // An empty sortType becomes "ShopSort" plus the stored shop sort number, e.g.
            // "ShopSort1"; the popup sort item whose Tag equals it is checked and the others
            // unchecked.
            if (sortType == "")
                sortType = "ShopSort" + M10.m10d.getShopSort("").ToString();

            foreach (ToolStripMenuItem menuItem in mnuPopupShopSort.Items)
            {
                menuItem.Checked = false;
                if ((string)menuItem.Tag == sortType)
                    menuItem.Checked = true;
            }
            // The "全て" tab has a null Tag, which leaves LabelID at 0.
            DataRow dr = (DataRow)zTabShop.SelectedTab.Tag;
            int LabelID = 0;
            if (dr != null)
            {
                LabelID = (int)dr["LabelID"];
            }
            // The list is disabled while its data source and members are replaced.
            lstShop.Enabled = false;

            DataTable dt = M10.m10d.GetShopTable(LabelID, "", ShopTextMaster);
            lstShop.DataSource = dt;
            lstShop.DisplayMember = "shop";
            lstShop.ValueMember = "ID";
            lstShop.Enabled = true;
        }

        //***************************************************************
        //
        //                      現在のレシートのセットアップ
        //
        //***************************************************************

        private String[] SetupColWidth(bool NoDisp = false)         // ウィンドウの幅が変わったら実行
        {
            // Each column gets a sample string, or an empty one for columns not listed, and the
            // samples are passed with the form's small font to M10.setupColWidth.
            String[] defw = new String[sssInput.Columns.Count];
            for (int i = 0; i < defw.Length; i++)
                defw[i] = "";
            defw[ColHinmei] = "壱弐参四五六七八九十";
            defw[ColUnit] = " -00000.00　";
            defw[ColQuantity] = " -000.00　";
            defw[ColOutGo] = " -000,000,000　";
            defw[ColTax] = " 税込　 ";
            defw[ColKomoku] = "壱弐参四五六七";
            defw[ColUtiwake] = "壱弐参四五六七八";
            defw[ColComment] = "壱弐参四五六七八九十";
            // With NoDisp set, the array is only built and returned, and the grid is left
            // unchanged.
            if (!NoDisp)
            {
                M10.setupColWidth(ssInput, defw, M10.m10d.sfont);
                footerdisp();
            }
            return defw;
        }

        //***************************************************************
        //
        //                      取消データリストの設定
        //
        //***************************************************************

        private void setUndoList()
        {
            mnuHistory.DropDownItems.Clear();
            DataTable tb = M10.m10d.GetReceiptHistory();
            // The history menu is disabled when there is no history; otherwise it lists at most
            // the first 20 rows.
            if (tb.Rows.Count == 0)
                mnuHistory.Enabled = false;
            else
            {
                mnuHistory.Enabled = true;
                for (int i = 0; i < 20; i++)
                {
                    if (i >= tb.Rows.Count)
                        break;
                    var menu = new ToolStripMenuItem();
                    var dr = tb.Rows[i];
                    string kensu = "";
                    // The entry shows the memo, or the shop name when the memo is null or empty,
                    // after the date: e.g. 3 March with shop "A" and no memo gives "3/03 A".
                    if (dr["memo"] == DBNull.Value || (string)dr["memo"] == "")
                        kensu = (string)dr["shop"];
                    else
                        kensu = (string)dr["memo"];
                    menu.Text = ((DateTime)dr["idate"]).ToString("M/dd ") + kensu;
                    // Tag keeps the receipt number for mnuHistoryItem_Click.
                    menu.Tag = (int)dr["receiptno"];
                    menu.Click += mnuHistoryItem_Click;
                    mnuHistory.DropDownItems.Add(menu);
                }
            }
        }

        //***************************************************************
        //
        //              　　　新規レシートの設定
        //
        //***************************************************************

        private void set_newreceipt(bool NoCDay = false)
        {
            // Resets everything tied to one receipt. A receipt number of zero goes with hiding
            // delete and disabling the delete and duplicate menus.
            receiptno = 0;
            mnuReceiptDel.Enabled = false;
            mnuDupli.Enabled = false;
            btnDel.Visible = false;
            if (!NoCDay)
            {
                // Unless NoCDay is set, the calc date comes from getCalcDay using the input date
                // and the selected bank, so cmbBank must have a selection.
                DateTime iday = (DateTime)dteIday.Value;
                itemBank crec = M10.m10d.getBank((int)cmbBank.SelectedValue);
                dteCday.Value = M10.m10d.getCalcDay(iday, crec, M10.m10d.getOutGoKomoku1(), "");
            }
            // Editing stops before the rows are cleared; setting the count to 0 and then 20 leaves
            // 20 empty rows.
            ssInput.EditMode = false;
            sssInput.Rows.Count = 0;
            sssInput.Rows.Count = 20;
            sssInput.SetActiveCell(0, ColHinmei);
            // All three tax cells go back to zero, and the tax category returns to the default
            // TaxKomoku.
            ssscTaxmo.Cells[0, 0].Value = 0;
            ssscTaxmo.Cells[1, 0].Value = 0;
            ssscTaxmo.Cells[2, 0].Value = 0;
            itemKomoku knrec = M10.m10d.getKomoku(M10.m10d.TaxKomoku);
            cmbTaxKomoku.Text = knrec.komokuname;
            cmbComment3.Text = "";
            taxkid = 0;
            // The image is reset: deleting is disabled, the no-image picture shows, and the stored
            // bytes and extension are cleared.
            mnuPopupCGDel.Enabled = false;
            picCG.Image = global::mom10.Properties.Resources.no_image_11_1020;
            cgnew = false;
            cgdata = new byte[1];
            cgext = "";
            SetupEditEnable(true);
            // The tax column is set up again for the blank receipt, and the cursor returns to the
            // first row's Hinmei cell.
            setTaxColumn();
            receiptedit = false;
            ssInput.ActiveSheet.SetActiveCell(0, ColHinmei);
        }
    }
}
