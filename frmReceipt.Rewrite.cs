/*
 * Sets up a receipt-entry form whose main grid holds one line per purchased item. The constructor
 * finds the grid's columns by name and lays out the toolbar, grid and footer. It also remaps keys,
 * loads saved display settings and builds the template menu, then calls initForm. initForm fills
 * the memo, history, expense-item, bank, item-label and shop-label lists and ends in
 * SetNewReceipt, which clears the grid to 20 blank rows. The setupstat overloads either load an
 * existing receipt or start a new one on a given date. The fields receiptno (0 means unsaved),
 * taxkid, the attached-image fields and receiptedit are shared state that set_newreceipt resets
 * together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Text.Json;


using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Win.Spread.InputMan.CellType;

using C1.Win.C1Input;
using C1.Win.C1Command;

namespace mom10
{
    public partial class frmReceipt : Form
    {
        /// <summary>
        /// Column positions, looked up by name in the constructor; every other member indexes the
        /// grid through these, so they must be filled before any column-dependent setup runs.
        /// </summary>
        int ColHinmei, ColKomoku, ColUtiwake, ColUnit, ColQuantity, ColOutGo, ColTax, ColComment;
        /// <summary>
        /// Komoku ID of the first entry in the expense list, captured by setKomokuList.
        /// </summary>
        int iktop = 0;
        int ShopRTax2 = 1;

        /// <summary>
        /// Zero marks a receipt that has not been saved; set_newreceipt resets it to 0.
        /// </summary>
        int receiptno = 0;
        int taxkid = 0;
        List<int> delrow = new List<int>();
        bool cgnew = false;
        /// <summary>
        /// Attached-image state: set_newreceipt resets the flag to false, the data to a one-byte
        /// array and the extension to an empty string.
        /// </summary>
        byte[] cgdata = new byte[1];
        string cgext = "";
        bool receiptedit = false;
        bool _ShopInjob = false;
        bool txShop2Injob = false;
        /// <summary>
        /// Passed as the third argument of GetShopTable whenever the shop list is rebound.
        /// </summary>
        string ShopTextMaster = "";

        private System.ComponentModel.IContainer components;
        private FpSpread ssInput;
        private SheetView sssInput;
        private Panel panel1;
        private Label label3;
        private TextBox txtFind;
        private Label label2;
        private Label label1;
        private Button btnFind;
        private C1DropDownControl drpKomoku;
        private CheckBox chkShopOnly;
        private Panel panel2;
        private Panel pnlToolbar;
        private Panel pnlFoot;
        private C1DateEdit dteCday;
        private PictureBox picCG;
        private Button btnCancel;
        private Button btnAdd;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem mnuEdit;
        private ToolStripMenuItem mnuHistory;
        private ToolStripMenuItem mnuTemplate;
        private ToolStripMenuItem mnuSetup;
        private ToolStripMenuItem mnuSort;
        private ToolStripMenuItem mnuDate;
        private ToolStripMenuItem mnuPrint;
        private ToolStripMenuItem mnuHelp;
        private ToolStripMenuItem mnuExit;
        private ToolStripMenuItem mnuReceiptDel;
        private ToolStripMenuItem mnuReceiptNew;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem mnuCopy;
        private ToolStripMenuItem mnuPast;
        private ToolStripMenuItem mnuLineDel;
        private ToolStripMenuItem mnuLineCopy;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem mnuAdd;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem mnuCGLoad;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripMenuItem mnuInitColWidth;
        private ToolStripMenuItem mnuTransMoney;
        private ToolStripMenuItem mnuTransNew;
        private ToolStripMenuItem mnuUnitVisible;
        private ToolStripMenuItem mnuTaxColHidden;
        private ToolStripSeparator toolStripMenuItem5;
        private ToolStripMenuItem mnuSystemKomoku;
        private ToolStripMenuItem mnuSystemHinmei;
        private ToolStripMenuItem mnuSystemShop;
        private ToolStripMenuItem mnuSortHinmei;
        private ToolStripMenuItem mnuSortID;
        private ToolStripMenuItem mnuSortFrequency;
        private ToolStripMenuItem mnuSortDate;
        private ToolStripMenuItem mnuSortKomoku;
        private ToolStripMenuItem mnuDateSet;
        private ToolStripSeparator toolStripMenuItem6;
        private ToolStripMenuItem mnuDateBefore;
        private ToolStripMenuItem mnuDateToday;
        private ToolStripMenuItem mnuDateAfter;
        private Button btnAddRow;
        private ToolStripMenuItem mnuTemplateSave;
        private ToolStripMenuItem mnuTemplateDel;
        private ToolStripSeparator toolStripMenuItem7;
        private ContextMenuStrip mnuPopupTax;
        private ToolStripMenuItem toolStripMenuItem8;
        private FpSpread sscTaxmo;
        private SheetView ssscTaxmo;
        private Button btnHinmeiSort;
        private ContextMenuStrip mnuPopupShopSort;
        private ToolStripMenuItem mnuPopupShopSortTag;
        private ToolStripMenuItem mnuPopupShopSortInput;
        private ToolStripMenuItem mnuPopupShopSortCount;
        private ToolStripMenuItem mnuPopupShopSortDate;
        private ContextMenuStrip mnuPopupHinmei;
        private ToolStripMenuItem mnuPopupHinmeiHinmei;
        private ToolStripMenuItem mnuPopupHinmeiID;
        private ToolStripMenuItem mnuPopupHinmeiCount;
        private ToolStripMenuItem mnuPopupHinmeiDate;
        private ToolStripMenuItem mnuPopupHinmeiKomoku;
        private ContextMenuStrip mnuPopupCG;
        private ToolStripMenuItem mnuPopupCGLoad;
        private ToolStripMenuItem mnuPopupCGDel;
        private ComboBox cmbBank;
        private ComboBox cmbTaxKomoku;
        private ComboBox cmbComment3;
        private CheckBox chkAddRowMode;
        private CheckBox chkMoneyMode;
        private ImageList iLstMode;
        private Label lblCday;
        private Label lblBank;
        private ToolStripMenuItem toolStripMenuItem9;
        private Button btnDel;
        private ToolStripMenuItem mnuPopupHinmeiLabel;
        private ToolStripMenuItem mnuSortLabel;
        private ToolStripMenuItem mnuPopupShopSortLabel;
        private ToolStripSeparator mnuPopupHinmeiSep;
        private ToolStripMenuItem mnuPopupHinmeiDel;
        private ContextMenuStrip mnuPopup;
        private ToolStripMenuItem mnuPopupCopy;
        private ToolStripMenuItem mnuPopupPast;
        private ToolStripMenuItem mnuPopupDel;
        private ToolStripMenuItem mnuPopupLineCopy;
        private zTabCtrl zTabHinmei;
        private Panel pnlShop;
        private ListBox lstShop;
        private zTabCtrl zTabShop;
        private ListBox lstHinmei;
        private C1DateEdit dteIday;
        private Label label4;
        private Button btnDB;
        private FlowLayoutPanel flpToolbar;
        private Button btnToday;
        private Button btnAtday;
        private Button btnDF;
        private Label label5;
        private Label label6;
        private TextBox txShop2;
        private Button btnShop2Sort;
        private Button btnShop2;
        private ToolStripMenuItem mnuDupli;

        public frmReceipt()
        {
            this.InitializeComponent();

            // Both the entry date and the clearing date start at today; set_newreceipt later
            // recomputes the clearing date from the entry date.
            dteIday.Value = System.DateTime.Today;
            dteCday.Value = System.DateTime.Today;

            // Resolving by column name keeps the code working if the designer reorders columns.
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
            // The toolbar is sized to the taller of the shop text box and the Today button, plus 2
            // px; for example, heights of 24 and 22 give a 26 px toolbar.
            if (txShop2.Height > btnToday.Height)
            {
                pnlToolbar.Height = txShop2.Height + 2;
            }
            else
            {
                pnlToolbar.Height = btnToday.Height + 2;
            }
            // The grid sits directly under the toolbar and fills whatever height of panel2 the
            // toolbar and footer leave.
            ssInput.Top = pnlToolbar.Height;
            // The footer only grows when the date editor reaches lower than the Add button; its
            // new height is the date editor's bottom plus the bank combo's top offset, which
            // leaves the same margin below as above.
            if (btnAdd.Bottom < dteCday.Bottom)
            {
                pnlFoot.Height = (dteCday.Bottom + cmbBank.Top);
            }
            ssInput.Height = panel2.Height - pnlToolbar.Height - pnlFoot.Height;

            zTabHinmei.Font = M10.m10d.sfont;
            zTabHinmei.BackColor = this.BackColor;
            btnShop2.Width = SystemInformation.VerticalScrollBarWidth;
            btnShop2.Height = txShop2.Height + 2;

            lstHinmei.Font = M10.m10d.sfont;
            panel1.Width = btnFind.Right + 8;

            // The footer controls are placed left to right after the image. The gap after the
            // image equals its left margin, and the buttons are spaced by their own width, or half
            // a width before Delete.
            lblBank.Left = picCG.Right + picCG.Left;
            lblCday.Left = lblBank.Left;
            cmbBank.Left = lblCday.Right;
            dteCday.Left = lblCday.Right;
            btnAdd.Left = dteCday.Right + btnAdd.Width;
            btnDel.Left = btnAdd.Right + btnDel.Width / 2;
            btnCancel.Left = btnDel.Right + btnCancel.Width;

            //列幅設定読込み
            if (M10.getColW(this.ssInput, -1, ""))
            {
                // When M10.getColW returns true, the widths measured from the sample strings in
                // SetupColWidth are applied and the footer is redrawn.
                SetupColWidth(false);
            }

            // The two NOP columns are hidden and locked, so users can neither see nor resize them.
            sssInput.Columns["NOP1"].Resizable = false;
            sssInput.Columns["NOP1"].Visible = false;
            sssInput.Columns["NOP2"].Resizable = false;
            sssInput.Columns["NOP2"].Visible = false;

            // Right, Left and Enter are remapped in both maps, so Enter moves across the row
            // whether the grid itself or its cell editor has focus.
            InputMap im;
            im = ssInput.GetInputMap(InputMapMode.WhenFocused);
            im.Put(new Keystroke(Keys.Right, Keys.None), SpreadActions.MoveToNextColumn);
            im.Put(new Keystroke(Keys.Left, Keys.None), SpreadActions.MoveToPreviousColumn);
            im.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);

            im = ssInput.GetInputMap(InputMapMode.WhenAncestorOfFocused);
            im.Put(new Keystroke(Keys.Right, Keys.None), SpreadActions.MoveToNextColumn);
            im.Put(new Keystroke(Keys.Left, Keys.None), SpreadActions.MoveToPreviousColumn);
            im.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);

            // Ctrl+C and Ctrl+V are mapped to no action in both maps, which turns off the grid's
            // built-in clipboard handling for these keys.
            im = ssInput.GetInputMap(InputMapMode.WhenAncestorOfFocused);
            InputMap im1 = ssInput.GetInputMap(InputMapMode.WhenFocused);
            im.Put(new Keystroke(Keys.C, Keys.Control), SpreadActions.None);
            im1.Put(new Keystroke(Keys.C, Keys.Control), SpreadActions.None);
            im.Put(new Keystroke(Keys.V, Keys.Control), SpreadActions.None);
            im1.Put(new Keystroke(Keys.V, Keys.Control), SpreadActions.None);

            cmbComment3.MaxLength = 20;

            //消費税集計テーブル
            ssscTaxmo.Rows.Default.Height = M10.m10d.sfont.Height + 7;
            // Row 1 of the tax summary gets a clone of the Outgo column's number cell type, so it
            // formats like the amounts and can be changed without touching the grid column.
            GcNumberCellType sct = (GcNumberCellType)((GcNumberCellType)sssInput.Columns[ColOutGo].CellType).Clone();
            ssscTaxmo.Cells[1, 0].CellType = sct;

            cmbTaxKomoku.Font = M10.m10d.sfont;
            cmbComment3.Font = M10.m10d.sfont;

            //設定のロード
            mnuTransMoney.Checked = (M10.m10d.getIniNum("Style", "Receipt_MoneyTransfer", 1) != 0);
            mnuTransNew.Checked = (M10.m10d.getIniNum("Style", "Receipt_HinmeiTransfer", 1) != 0);
            mnuUnitVisible.Checked = (M10.m10d.getIniNum("Style", "PriceDisp_Receipt", 1) != 0);
            mnuTaxColHidden.Checked = (M10.m10d.getIniNum("Style", "Receipt_TaxIn", 1) != 0);
            // The stored sort number is turned into a tag string, for example 2 becomes
            // HinmeiSort2, which setHinmeiSort receives.
            setHinmeiSort("HinmeiSort" + M10.m10d.getHinmeiSort("Receipt").ToString());
            setTaxColumn();
            setUnitColumn();

            //よく使うメニュー
            SetupTemplateMenu();

            //転写モードのボタン初期化
            iLstMode.Images.Add("R0", mom10.Properties.Resources.転写は行追加_オフ);
            iLstMode.Images.Add("R1", mom10.Properties.Resources.転写は行追加);
            iLstMode.Images.Add("M0", mom10.Properties.Resources.金額も転写_オフ);
            iLstMode.Images.Add("M1", mom10.Properties.Resources.金額も転写);
            chkAddRowMode.ImageList = iLstMode;
            chkMoneyMode.ImageList = iLstMode;
            SetTransRowMode();
            SetTransMoneyMode();

            zTabHinmei.Visible = true;
            // initForm runs last because it relies on the column types, settings and image list
            // set above.
            initForm();

            // The minimum width keeps the item panel and the shop text box visible, plus two 3D
            // borders; the minimum height reaches the add-row button plus three check-button
            // heights.
            this.MinimumSize = new Size(panel1.Width + txShop2.Bounds.Right + SystemInformation.Border3DSize.Width * 2, btnAddRow.Bottom + chkAddRowMode.Height * 3);
        }
        private void frmReceipt_Load(object sender, EventArgs e)
        {
            // When getWinPos returns true, a default size is computed. The width is every column's
            // width plus 1 px each, hidden columns included, so widths 100 and 80 give 182. The
            // height is 15 grid rows plus the toolbar, two menu-strip heights and the footer.
            if (M10.m10d.getWinPos(this))
            {
                float w = 0;
                for (int i = 0; i < sssInput.Columns.Count; i++)
                {
                    w += sssInput.Columns[i].Width + 1;
                }
                int h = (int)sssInput.Rows[0].Height * 15 + pnlToolbar.Height + menuStrip1.Height * 2 + pnlFoot.Height;
                M10.setupWinPos(this, (int)w, h);
            }
            // The money-mode button sits 1.5 of its heights above the bottom of panel1, and the
            // add-row button 1.1 heights above that; a panel 400 high with 20 px buttons gives
            // tops of 370 and 348.
            chkMoneyMode.Top = (int)(panel1.Height - chkMoneyMode.Height * 1.5);
            chkAddRowMode.Top = (int)(chkMoneyMode.Top - chkAddRowMode.Height * 1.1);
        }
        public void setupstat(int receiptno)
        {
            get_receiptdata(receiptno);
        }
        /// <summary>
        /// Only the date is applied. Because set_newreceipt is called with false, the clearing date
        /// is recalculated from this entry date.
        /// </summary>
        public void setupstat(int komoku, M10data.MainModeNum mainmode, System.DateTime atday)
        {
            this.dteIday.Value = atday;
            set_newreceipt(false);
            receiptedit = false;
        }
        /// <summary>
        /// A nonzero bank leaves just that bank in the table. Rows are deleted from the end so
        /// earlier indexes stay valid, and deleted rows drop out of the table's default view. At
        /// least one row must remain for SelectedIndex = 0. The change handler is called directly
        /// because assigning an unchanged index raises no event.
        /// </summary>
        private void SetupCmbBank(int bank)
        {
            if (bank != 0)
            {
                DataTable dt = M10.m10d.getBankTable(itemBank.SelectBtype.ALL, false, 0);
                for (int i = dt.Rows.Count - 1; i >= 0; i--)
                {
                    if ((int)dt.Rows[i]["bank"] != bank)
                    {
                        dt.Rows[i].Delete();
                    }
                }
                cmbBank.DataSource = dt;
            }
            else
            {
                cmbBank.DataSource = M10.m10d.getBankTable(itemBank.SelectBtype.ALL, true, 0);
            }
            cmbBank.DisplayMember = "bankname2";
            cmbBank.ValueMember = "bank";
            cmbBank.SelectedIndex = 0;
            cmbBank_SelectedIndexChanged(null, null);
        }   // setupCmbBank

        /// <summary>
        /// 新規入力の可否を設定する
        /// </summary>
        private void SetupEditEnable(bool enable)
        {
            // The menu item, the Add button and the add-row button are always switched together.
            mnuAdd.Enabled = enable;
            btnAdd.Enabled = enable;
            btnAddRow.Enabled = enable;
        }

        private void initForm()
        {
            // 摘要メモ
            cmbComment3.Items.Clear();
            cmbComment3.Items.AddRange(M10.m10d.GetReceiptMemoList());
            //履歴メニュー
            setUndoList();
            //費目リスト
            setKomokuList();
            //銀行リスト
            SetupCmbBank(0);
            // After binding, setting the text selects the item whose bank name matches the
            // configured initial bank.
            itemBank bnk = M10.m10d.getBank(M10.m10d.GetInitBank());
            cmbBank.Text = bnk.bankname2;

            // The drop-down tree starts with an all-expenses root tagged "-1". Items with komoku2
            // of 0 become top-level nodes and the current parent, and later items are added under
            // the most recent one. An item with a nonzero komoku2 that comes before any top-level
            // item lands under the root node.
            frmDropDownList f = (frmDropDownList)drpKomoku.DropDownForm;
            TreeNode tn = new TreeNode("全支出費目");
            tn.Tag = "-1";
            tn.Name = "Key" + tn.Tag;
            f.AddItem(tn);
            foreach (itemKomoku itm in M10.m10d.makeKomokuList(M10data.KomokuListMode.BLNCSH))
            {
                if (itm.komoku2 == 0)
                {
                    tn = new TreeNode(itm.komokuname);
                    tn.Tag = itm.komoku;
                    f.AddItem(tn);
                }
                else
                {
                    TreeNode tn2 = new TreeNode(itm.komokuname);
                    tn2.Tag = itm.komoku;
                    tn.Nodes.Add(tn2);
                }
            }
            // Selects the root node, so no item filter applies at first.
            drpKomoku.Value = "-1";

            //品目リスト
            DataTable dt = M10.m10d.GetLabelTable(1, 0);
            // One tab per label row. Masking with 0x00FFFFFF drops any stored alpha; the tab is
            // then drawn at alpha 128 when unselected and 255 when selected, so LabelColor
            // 0x00FF0000 yields a half-transparent red tab.
            zTabHinmei.TabPages.Clear();
            foreach (DataRow r in dt.Rows)
            {
                zTabCtrl.TabPage tp = new zTabCtrl.TabPage();
                tp.Tag = r;
                tp.Text = (string)r["LabelName"];
                tp.TabBackColor = Color.FromArgb(128, Color.FromArgb((int)r["LabelColor"] & 0x00FFFFFF));
                tp.TabBackColorSelected = Color.FromArgb(255, Color.FromArgb((int)r["LabelColor"] & 0x00FFFFFF));
                zTabHinmei.TabPages.Add(tp);
                setSubHinmeiList((int)r["LabelID"]);
            }
            // The trailing "all" tab has a null Tag; setShopList turns a null Tag into label ID 0.
            zTabCtrl.TabPage tpw = new zTabCtrl.TabPage();
            tpw.Tag = null;
            tpw.Text = "全て";
            tpw.TabBackColor = Color.White;
            tpw.TabBackColorSelected = Color.White;
            int newidx = zTabHinmei.TabPages.Add(tpw);
            // The right edge is read before SetAutoWidth shrinks the tabs, and the item list fills
            // the freed space. A right edge of 300 that shrinks to 120 places a 180 px list at x =
            // 120.
            int ww = zTabHinmei.Right;
            zTabHinmei.SetAutoWidth();
            zTabHinmei.SelectedIndex = newidx;
            lstHinmei.Dock = DockStyle.None;
            lstHinmei.Parent = this.panel1;
            lstHinmei.Location = new Point(zTabHinmei.Right, zTabHinmei.Top);
            lstHinmei.Width = ww - zTabHinmei.Right;
            lstHinmei.Height = zTabHinmei.Height;
            lstHinmei.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;

            //摘要リスト
            txShop2.MaxLength = 40;
            // Reparenting the shop panel to the form lets it overlap the other panels instead of
            // being clipped by its designer parent.
            pnlShop.Parent = this;

            lstShop.Font = M10.m10d.sfont;
            dt = M10.m10d.GetLabelTable(2, 0);
            foreach (DataRow r in dt.Rows)
            {
                zTabCtrl.TabPage tp = new zTabCtrl.TabPage();
                tp.Tag = r;
                tp.Text = (string)r["LabelName"];
                tp.TabBackColor = Color.FromArgb(128, Color.FromArgb((int)r["LabelColor"] & 0x00FFFFFF));
                tp.TabBackColorSelected = Color.FromArgb(255, Color.FromArgb((int)r["LabelColor"] & 0x00FFFFFF));
                zTabShop.TabPages.Add(tp);
            }
            tpw = new zTabCtrl.TabPage();
            tpw.Tag = null;
            tpw.Text = "全て";
            tpw.TabBackColor = Color.White;
            tpw.TabBackColorSelected = Color.White;
            newidx = zTabShop.TabPages.Add(tpw);
            ww = zTabShop.Right;
            zTabShop.HiddenButton();
            zTabShop.SetAutoWidth();
            // The panel is sized for at least 20 tab rows; 5 tabs with an 18 px item height still
            // give 20 × 18 + 1 = 361 px.
            int h = zTabShop.TabPages.Count;
            if (h < 20)
            {
                h = 20;
            }
            pnlShop.Height = h * zTabShop.ItemHeight() + 1;
            pnlShop.Width = zTabShop.Width + txShop2.Width;
            lstShop.Width = txShop2.Width;
            zTabShop.SelectedIndex = newidx;
            dt.Dispose();

            // Reset runs last so the grid and both lists start empty once every list source is
            // ready.
            SetNewReceipt(false);
        }
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Keys.Tab is 9, which equals LButton (1) | Back (8), so this value is Shift+Tab.
            if (keyData == (Keys.LButton | Keys.Back | Keys.Shift))
            {
                // Checking the namespace catches both the grid and its embedded editors; focus
                // then moves backward from the grid, and returning true stops the key from
                // reaching the grid.
                if (this.ActiveControl.GetType().Namespace.StartsWith("FarPoint.Win") || this.ActiveControl.GetType().Namespace.StartsWith("GrapeCity.Win.Spread"))
                {
                    // Shift+Tab でスプレッドから前のコントロールへ移動
                    this.SelectNextControl(ssInput, false, true, true, true);
                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
        /// <summary>
        /// Clears the shop text, rebinds the shop list with its default sort and rebuilds the item
        /// list before the grid is reset.
        /// </summary>
        private void SetNewReceipt(bool NoCDay = false)
        {
            txShop2.Enabled = false;
            txShop2.Text = "";
            txShop2.Enabled = true;
            setShopList("");
            setHinmeiList();
            set_newreceipt(NoCDay);
            receiptedit = false;
        }
        /// <summary>
        /// Only entries with a Tag are template items, so untagged fixed entries in the template
        /// menu survive the rebuild; the delete submenu is cleared fully. Each of the 20 slots with
        /// a nonempty tab-separated value adds a load item and a delete item, both tagged with the
        /// slot index and named from the second field.
        /// </summary>
        private void SetupTemplateMenu()
        {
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

            bool isDefault = false;
            for (int i = 0; i < 20; i++)
            {
                string aa = M10.m10d.getDefStr("ReceiptTmpM_" + i.ToString(), "");
                if (aa != "")
                {
                    //属性行分割
                    string[] xx = aa.Split('\t');
                    ToolStripMenuItem newchild = new ToolStripMenuItem();
                    newchild.Text = xx[1];
                    newchild.Tag = i;
                    mnuTemplate.DropDownItems.Add(newchild);
                    newchild.Click += mnuTemplateLoad_Click;

                    newchild = new ToolStripMenuItem();
                    newchild.Text = xx[1];
                    newchild.Tag = i;
                    mnuTemplateDel.DropDownItems.Add(newchild);
                    newchild.Click += mnuTemplateDelItem_Click;

                    isDefault = true;
                }
            }
            // Deleting is offered only when at least one template slot held data.
            mnuTemplateDel.Enabled = isDefault;
        }

        private void setKomokuList()
        {
            //支出費目
            if (true)
            {
                // Names are shown, while the komoku IDs are stored as strings in ItemData. With
                // EditorValue set to ItemData, a cell's value is the ID, not the display name.
                FarPoint.Win.Spread.CellType.ComboBoxCellType cct = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
                itemKomoku[] atzs = M10.m10d.makeKomokuList(M10data.KomokuListMode.EXPENSE);
                string[] str = new string[atzs.Length];
                string[] idat = new string[atzs.Length];
                for (int i = 0; i < atzs.Length; i++)
                {
                    str[i] = atzs[i].komokuname;
                    idat[i] = atzs[i].komoku.ToString();
                }
                // Reads the first entry, so the expense list must not be empty.
                iktop = atzs[0].komoku;
                cct.MaxDrop = M10.MaxDropDownLine;
                // The drop-down list matches the column's current width.
                cct.ListWidth = (int)sssInput.Columns[ColKomoku].Width;
                cct.Editable = false;
                cct.Items = str;
                cct.ItemData = idat;
                cct.EditorValue = FarPoint.Win.Spread.CellType.EditorValue.ItemData;
                sssInput.Columns[ColKomoku].CellType = cct;
            }

            // ドロップダウンリスト
            cmbTaxKomoku.Items.Clear();
            cmbTaxKomoku.Items.AddRange(M10.m10d.makeKomokuList(M10data.KomokuListMode.EXPENSE));
        }
        private void setShopList(string sortType)
        {
            // An empty sort type falls back to the stored default; the popup item whose Tag
            // matches is then the only one checked.
            if (sortType == "")
            {
                sortType = "ShopSort" + M10.m10d.getShopSort("").ToString();
            }
            foreach (ToolStripMenuItem m in mnuPopupShopSort.Items)
            {
                m.Checked = false;
                if ((string)m.Tag == sortType)
                {
                    m.Checked = true;
                }
            }
            // The "all" tab has a null Tag, which gives label ID 0.
            DataRow r = (DataRow)zTabShop.SelectedTab.Tag;
            int labelid = 0;
            if (r != null)
            {
                labelid = (int)r["LabelID"];
            }

            // The list is disabled while its data source is replaced and enabled again after
            // binding.
            lstShop.Enabled = false;
            DataTable dt = M10.m10d.GetShopTable(labelid, "", ShopTextMaster);

            //摘要リスト表示
            lstShop.DataSource = dt;
            lstShop.DisplayMember = "shop";
            lstShop.ValueMember = "ID";
            lstShop.Enabled = true;
        }   // setShopList()
        /// <summary>
        /// Each column's width comes from measuring a sample string in the small font. Full-width
        /// samples of 10, 7 or 8 characters size the text columns, and digit templates size the
        /// numeric ones, such as a nine-digit negative amount with separators. The array is
        /// returned even when NoDisp is true, so callers can get the samples without resizing
        /// anything.
        /// </summary>
        private string[] SetupColWidth(bool NoDisp = false)
        {
            string[] t = new string[sssInput.Columns.Count];
            for (int i = 0; i < t.Length; i++)
            {
                t[i] = "";
            }
            t[ColHinmei] = "壱弐参四五六七八九十";
            t[ColUnit] = " -00000.00　";
            t[ColQuantity] = " -000.00　";
            t[ColOutGo] = " -000,000,000　";
            t[ColTax] = " 税込　 ";
            t[ColKomoku] = "壱弐参四五六七";
            t[ColUtiwake] = "壱弐参四五六七八";
            t[ColComment] = "壱弐参四五六七八九十";

            if (!NoDisp)
            {
                M10.setupColWidth(ssInput, t, M10.m10d.sfont);
                footerdisp();
            }
            return (t);
        }   // private void SetupColWidth
        private void setUndoList()
        {
            mnuHistory.DropDownItems.Clear();
            DataTable dt = M10.m10d.GetReceiptHistory();

            // With no history the menu is disabled and left empty.
            if (dt.Rows.Count == 0)
            {
                mnuHistory.Enabled = false;
                return;
            }
            else
            {
                mnuHistory.Enabled = true;
            }

            // At most the first 20 history rows become menu items.
            for (int i = 0; i < 20; i++)
            {
                if (i >= dt.Rows.Count)
                {
                    break;
                }
                ToolStripMenuItem tmi = new ToolStripMenuItem();
                DataRow r = dt.Rows[i];
                //名前は摘要を表示。摘要が空ならば店名
                string sp;
                // The label shows the memo, falling back to the shop name when the memo is null or
                // empty.
                if (r["memo"] == DBNull.Value || (string)r["memo"] == "")
                {
                    sp = (string)r["shop"];

                }
                else
                {
                    sp = (string)r["memo"];

                }
                // The date is formatted as month without padding and two-digit day; the receipt
                // number goes in the Tag so the click handler can load that receipt.
                tmi.Text = ((System.DateTime)r["idate"]).ToString("M/dd ") + sp;
                tmi.Tag = (int)r["receiptno"];
                tmi.Click += mnuHistoryItem_Click;
                mnuHistory.DropDownItems.Add(tmi);
            }
        }   // private void setUndoList
        private void set_newreceipt(bool NoCDay = false)
        {
            // Resets everything to a blank, unsaved receipt; Delete and Duplicate only make sense
            // for a saved receipt.
            receiptno = 0;

            mnuReceiptDel.Enabled = false;
            mnuDupli.Enabled = false;
            btnDel.Visible = false;
            if (!NoCDay)
            {
                // Unless NoCDay is set, the clearing date is calculated from the entry date, the
                // selected bank and the first outgo komoku. cmbBank must already be bound, because
                // SelectedValue is cast to int.
                itemBank b = M10.m10d.getBank((int)cmbBank.SelectedValue);
                System.DateTime dt = (System.DateTime)dteIday.Value;
                dteCday.Value = M10.m10d.getCalcDay(dt, b, M10.m10d.getOutGoKomoku1());
            }

            // Editing is ended first, so no open cell editor survives the reset. Setting the row
            // count to 0 and then to 20 drops all contents and leaves 20 blank rows.
            ssInput.EditMode = false;
            sssInput.Rows.Count = 0;
            sssInput.Rows.Count = 20;
            sssInput.SetActiveCell(0, ColHinmei);
            // The three cells of the tax summary are zeroed.
            ssscTaxmo.Cells[0, 0].Value = 0;
            ssscTaxmo.Cells[1, 0].Value = 0;
            ssscTaxmo.Cells[2, 0].Value = 0;
            // The tax komoku combo goes back to the configured tax komoku, and taxkid is cleared.
            itemKomoku itm = M10.m10d.getKomoku(M10.m10d.TaxKomoku);
            cmbTaxKomoku.Text = itm.komokuname;
            cmbComment3.Text = "";
            taxkid = 0;

            mnuPopupCGDel.Enabled = false;
            // The placeholder image is shown and image deletion is disabled until an image is
            // loaded.
            picCG.Image = mom10.Properties.Resources.no_image_11_1020;
            cgnew = false;
            cgdata = new byte[1];
            cgext = "";

            SetupEditEnable(true);
            //消費税集計表はここで表示設定
            setTaxColumn();

            receiptedit = false;
            ssInput.ActiveSheet.SetActiveCell(0, ColHinmei);
        }   // set_newreceipt()

    }
}
