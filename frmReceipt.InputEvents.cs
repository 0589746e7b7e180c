/*
 * Event handlers for the receipt entry form. They react to menu clicks, grid editing, the shop and
 * item lists and the template menus, and they pass the work to form helpers such as setShopList,
 * setHinmeiList, set_datechange, calc_all and SetReceiptEditFlag, and to the shared M10 and
 * M10.m10d objects for dialogs, stored settings and subtotals. The receiptedit flag marks unsaved
 * changes and is checked before the form is reset by duplicating or loading a template. The shop
 * text box, its pop-up panel pnlShop and the list lstShop share ShopTextMaster, _ShopInjob and
 * txShop2Injob so that typing and focus moves do not set off nested updates. Templates are stored
 * under numbered settings keys: one header per template and one tab-separated line per grid row.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Data;
using FarPoint.Win.Spread;
using C1.Win.C1Input;
using FarPoint.Win.Spread.CellType;
/// <summary>
/// フォーム名：frmReceipt
/// 概要説明：
/// レシート入力
/// 家計簿に記入するレシートの入力・確認・編集します。
/// </summary>
namespace mom10
{
    public partial class frmReceipt : System.Windows.Forms.Form
    {

        #region メニューバー

        /// <summary>
        /// Opens the system settings dialog on its shop tab and rebuilds the shop list only when
        /// the dialog returns OK, so a cancelled dialog leaves the current list as it is.
        /// </summary>
        private void mnuSystemShop_Click(object sender, System.EventArgs e)
        {
            DialogResult r;
            r = M10.frmSystemOpen(frmSystem.Tab.Shop, this);
            if (r == System.Windows.Forms.DialogResult.OK)
            {
                setShopList("");
            }
        }

        #endregion


        #region 入力画面イベント

        // sheetViewイベント

        // ssInputイベント

        private void ssInput_LeaveCell(object sender, FarPoint.Win.Spread.LeaveCellEventArgs e)
        {
            // Keeps the cursor from going below the data. With NonEmptyRowCount 3 (rows 0-2
            // filled), moving to row 3, the first blank row, is allowed, while moving to row 4 is
            // cancelled.
            if (e.NewRow > ssInput.ActiveSheet.NonEmptyRowCount)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Opens the date dialog seeded with the purchase day, returns focus to this form, then
        /// writes the dialog's value back and recalculates the dependent dates through
        /// set_datechange.
        /// </summary>
        private void btnATday_Click(object sender, System.EventArgs e)
        {
            var f = new frmDateIn();
            f.SetValue(dteIday.Value);
            f.ShowDialog(this);
            this.Focus();

            dteIday.Value = (DateTime)f.GetValue();
            set_datechange();
        }

        // コンボもテキストと同じ処理
        private void mnuPopupShopSort_Click(object sender, System.EventArgs e)
        {
            // The menu item's Tag holds "ShopSort" followed by a number. For example, Tag
            // "ShopSort2" gives n = 2, which is stored as the sort order before the list is
            // rebuilt. Int32.Parse throws if the suffix is not numeric.
            string ms = (string)((ToolStripMenuItem)sender).Tag;
            int n = Int32.Parse(ms.Substring("ShopSort".Length));
            M10.m10d.setShopSort(n);
            setShopList(ms);
        }

        private void ssInput_EditModeOff(object sender, System.EventArgs e)
        {
            // When editing ends in the comment column with M10.EditKeyCode equal to Return, a
            // second Enter is sent so that the grid gets one more Return key. ssInput_KeyDown
            // handles that key for the comment column.
            if (sssInput.ActiveColumnIndex == ColComment)
            {
                if (M10.EditKeyCode == Keys.Return)
                {
                    System.Windows.Forms.SendKeys.Send("{ENTER}");
                }
            }
        }

        private void cmbBank_SelectedIndexChanged(object sender, EventArgs e)
        {
            set_datechange();
        }

        private void ssInput_ColumnViewportWidthChanged(object sender, FarPoint.Win.Spread.ColumnViewportWidthChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs each time a cell enters edit mode. SPOnChange is handed to M10.ss_EditModeOn and
        /// passes changes on to ssInput_Change. The empty ContextMenu replaces the editor's own
        /// menu, and EditMouseUp shows mnuPopup in its place.
        /// </summary>
        private void ssInput_EditModeOn(object sender, System.EventArgs e)
        {
            M10.ss_EditModeOn(ssInput, SPOnChange);
            ssInput.EditingControl.ContextMenu = new ContextMenu();

            // Each handler is removed before it is added. If the same editing control is returned
            // for a later edit, it therefore keeps exactly one subscription instead of one per
            // edit, which would make keys act twice.
            ssInput.EditingControl.MouseUp -= EditMouseUp;
            ssInput.EditingControl.MouseUp += EditMouseUp;

            ssInput.EditingControl.KeyDown -= EditKeyDown;
            ssInput.EditingControl.KeyDown += EditKeyDown;


            // Turns the IME on for free text, meaning plain text cells and editable combo cells,
            // and off for every other cell type. A column with no cell type returns early and
            // leaves the IME mode unchanged.
            int ac = sssInput.ActiveColumnIndex;
            if (sssInput.Columns[ac].CellType == null) return;
            if (sssInput.Columns[ac].CellType.GetType() == typeof(TextCellType))
            {
                ssInput.ImeMode = ImeMode.On;

                if (ssInput.EditingControl != null) ssInput.EditingControl.ImeMode = ImeMode.On;
            }
            else if (sssInput.Columns[ac].CellType.GetType() == typeof(ComboBoxCellType))
            {
                var t = (ComboBoxCellType)sssInput.Columns[ac].CellType;
                if (t.Editable)
                {
                    ssInput.ImeMode = ImeMode.On;
                    ssInput.EditingControl.ImeMode = ImeMode.On;
                }
                else ssInput.ImeMode = ImeMode.Off;
            }
            else ssInput.ImeMode = ImeMode.Off;
        }

        /// <summary>
        /// Lets arrow keys move between cells while editing. Left with the caret at position 0 goes
        /// to the nearest visible column on the left. Right or Return with the caret at the end of
        /// the text goes to the nearest visible column on the right. The editor type is matched by
        /// its full name to read SelectionStart, and any other editor is cast to GeneralEditor.
        /// </summary>
        public void EditKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Left)
            {
                System.Type T = ssInput.EditingControl.GetType();

                // Left only moves from column 2 onward. For example, if column 3 is hidden, Left
                // at caret 0 in column 4 skips column 3 and lands on column 2, and e.Handled stops
                // the editor from also handling the key.
                if (sssInput.ActiveColumnIndex > 1)
                {
                    bool b = false;
                    switch (T.ToString())
                    {
                        case "FarPoint.Win.FpCombo":
                            if (((FarPoint.Win.FpCombo)ssInput.EditingControl).SelectionStart == 0) b = true;
                            break;

                        case "GrapeCity.Win.Spread.InputMan.CellType.GcNumberEditingControl":
                            if (((GrapeCity.Win.Spread.InputMan.CellType.GcNumberEditingControl)ssInput.EditingControl).SelectionStart == 0) b = true;
                            break;

                        default:
                            if (((FarPoint.Win.Spread.CellType.GeneralEditor)ssInput.EditingControl).SelectionStart == 0) b = true;
                            break;
                    }
                    if (b)
                    {
                        int n = sssInput.ActiveColumnIndex - 1;
                        while (!sssInput.Columns[n].Visible) n--;
                        sssInput.SetActiveCell(sssInput.ActiveRowIndex, n);
                        e.Handled = true;
                    }
                }
            }
            if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Return)
            {
                System.Type T = ssInput.EditingControl.GetType();

                // Right and Return move only while the active column is to the left of the
                // "Comment" column. In the comment column itself, Return is left to
                // ssInput_KeyDown and ssInput_EditModeOff.
                if (sssInput.ActiveColumnIndex < sssInput.Columns["Comment"].Index)
                {
                    bool b = false;
                    // A null Text allows the move straight away and sets T to string, so the
                    // "System.String" case skips the caret test, which would otherwise read Length
                    // on null.
                    if (ssInput.EditingControl.Text == null)
                    {
                        b = true;
                        T = typeof(string);
                    }
                    switch (T.ToString())
                    {
                        case "System.String":
                            break;

                        case "FarPoint.Win.FpCombo":
                            if (((FarPoint.Win.FpCombo)ssInput.EditingControl).SelectionStart == ssInput.EditingControl.Text.Length) b = true;
                            break;

                        case "GrapeCity.Win.Spread.InputMan.CellType.GcNumberEditingControl":
                            if (((GrapeCity.Win.Spread.InputMan.CellType.GcNumberEditingControl)ssInput.EditingControl).SelectionStart == ssInput.EditingControl.Text.Length) b = true;
                            break;

                        default:
                            if (((FarPoint.Win.Spread.CellType.GeneralEditor)ssInput.EditingControl).SelectionStart == ssInput.EditingControl.Text.Length) b = true;
                            break;
                    }
                    if (b)
                    {
                        int n = sssInput.ActiveColumnIndex + 1;
                        while (!sssInput.Columns[n].Visible) n++;
                        sssInput.SetActiveCell(sssInput.ActiveRowIndex, n);
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// The mouse coordinates are relative to the editing control. Adding the active cell's
        /// rectangle, taken from viewport 0,0, turns them into ssInput coordinates, so the popup
        /// opens where the click happened.
        /// </summary>
        public void EditMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                var rc = ssInput.GetCellRectangle(0, 0, sssInput.ActiveRowIndex, sssInput.ActiveColumnIndex);
                mnuPopup.Show(ssInput, rc.Left + e.X, rc.Top + e.Y);
            }
        }



        /// <summary>
        /// Adapter with the ChangeEventArgs signature expected by M10.ss_EditModeOn. It sends grid
        /// edits on to ssInput_Change.
        /// </summary>
        public void SPOnChange(object sender, ChangeEventArgs e)
        {
            ssInput_Change(sender, e);
        }
        /// <summary>
        /// Ignores its own arguments and calls sscTaxmo_Change with null args, which
        /// sscTaxmo_Change never reads.
        /// </summary>
        public void SPOnChangeTax(object sender, ChangeEventArgs e)
        {
            sscTaxmo_Change(sscTaxmo, null);
        }

        void sscTaxmo_EditModeOn(object sender, EventArgs e)
        {
            M10.ss_EditModeOn(sscTaxmo, SPOnChangeTax);
        }
        #endregion


        #region タイトル画面イベント
        /// <summary>
        /// After a combo list closes, the active column moves one place to the right, and
        /// M10.ss_EnterCell is called with a built EnterCellEventArgs for that new column so the
        /// shared cell-entry handling runs for it.
        /// </summary>
        private void ssInput_ComboCloseUp(object sender, FarPoint.Win.Spread.EditorNotifyEventArgs e)
        {
            // 科目（コンボ）->内訳（コンボ）
            ssInput.ActiveSheet.ActiveColumnIndex += 1;
            var ex = new FarPoint.Win.Spread.EnterCellEventArgs(null, e.Row, ssInput.ActiveSheet.ActiveColumnIndex);
            M10.ss_EnterCell(sender, ex);
        }

        private void chkAddRowMode_CheckedChanged(object sender, System.EventArgs e)
        {
            // Sets the menu check mark to match the checkbox before the row mode is applied, so
            // the two controls agree.
            mnuTransNew.Checked = chkAddRowMode.Checked;
            SetTransRowMode();
        }

        private void chkMoneyMode_CheckedChanged(object sender, System.EventArgs e)
        {
            // Sets the menu check mark to match the checkbox before the money mode is applied.
            mnuTransMoney.Checked = chkMoneyMode.Checked;
            SetTransMoneyMode();

        }
        #endregion

        #region ヘルプ・アクション

        private void tbHelp_Click(object sender, System.EventArgs e)
        {
        }

        //------------------------------------------------------
        // 全入力
        //------------------------------------------------------


        #region 下タブ


        private void tcShop_TextChanged(object sender, EventArgs e)
        {
            // Any text change on the shop tab marks the receipt as edited.
            SetReceiptEditFlag();
        }

        private void ssscTaxmo_Changed(object sender, SheetViewEventArgs e)
        {
        }
        private void sscTaxmo_Change(object sender, ChangeEventArgs e)
        {
            ssscTaxmo.Cells[1, 0].Value = M10.m10d.TaxRound(Convert.ToDouble(ssscTaxmo.Cells[1, 0].Value));
            calc_all(true);
            receiptedit = true;
        }

        #endregion


        /// <summary>
        /// Deletes the current receipt after the user confirms. With no data rows,
        /// GetLastNonEmptyRow returns -1 and the method returns without asking. Before
        /// deleteReceipt runs, CalcSubtotal is called with -1 for each row whose Tag holds an int,
        /// and for taxkid when it is positive. Rows without a Tag are skipped. The form is then
        /// reset to a new receipt and the undo list is refreshed.
        /// </summary>
        void DeleteReceipt()
        {
            if (sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Data) < 0) return;
            DialogResult r;
            r = M10.m10d.MsgBox("このレシートを削除します。", MessageBoxButtons.OKCancel,
                System.Windows.Forms.MessageBoxIcon.Question, M10data.SoundItem.Talk_実行するよ, MessageBoxDefaultButton.Button1);
            if (r == System.Windows.Forms.DialogResult.Cancel) return;
            for (int i = 0; i <= sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Data); i++)
            {
                if (sssInput.Rows[i].Tag != null)
                {
                    M10.m10d.CalcSubtotal((int)sssInput.Rows[i].Tag, -1, true);
                }
            }
            if (taxkid > 0)
            {
                M10.m10d.CalcSubtotal(taxkid, -1, true);
            }
            M10.m10d.deleteReceipt(receiptno);
            
            set_newreceipt(false);
            setUndoList();
        }

        private void btnDel_Click(object sender, System.EventArgs e)
        {
            DeleteReceipt();
        }

        private void ssInput_Leave(object sender, EventArgs e)
        {
        }


        // タイトル
        #region 1行目



        private void dteIday_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter updates the dates only when the text is exactly 11 characters long. Any other
            // length leaves the dates unchanged.
            if (dteIday.Text.Length == 11) if (e.KeyCode == Keys.Return) set_datechange();
        }
        #endregion

        #region 2行目

        private void chkShopOnly_CheckedChanged(object sender, EventArgs e)
        {
            // Rebuilds the item list. Other shop handlers also rebuild it whenever chkShopOnly is
            // checked and the shop name changes.
            setHinmeiList();
        }
        #endregion

        #region レシート画像保存

        #endregion



        #endregion
        #region 2.0印刷画面
        /// <summary>
        /// Before printing, rows 0-2 of the tax sheet are copied into the footer of the amount
        /// column, and the tax category and comment texts into footer rows 1 and 2, so the printed
        /// copy shows them. frmPrint.CopySheet then gets the sheet, a subtitle built from the
        /// purchase day and shop name, and the column widths from SetupColWidth(true).
        /// </summary>
        private void mnuPrint_Click(object sender, System.EventArgs e)
        {
            sssInput.ColumnFooter.Cells[0, ColOutGo].Value = ssscTaxmo.Cells[0, 0].Value;
            sssInput.ColumnFooter.Cells[1, ColOutGo].Value = ssscTaxmo.Cells[1, 0].Value;
            sssInput.ColumnFooter.Cells[2, ColOutGo].Value = ssscTaxmo.Cells[2, 0].Value;
            sssInput.ColumnFooter.Cells[1, ColKomoku].Value = cmbTaxKomoku.Text;
            sssInput.ColumnFooter.Cells[2, ColUtiwake].Text = cmbComment3.Text;

            var f = new frmPrint();
            string[] st = SetupColWidth(true);
            f.CopySheet(sssInput, "レシート入力", " - " + M10.m10d.getCalendarYearString((DateTime)dteIday.Value, "MM月dd日 ", "年") + txShop2.Text, this, st);
        }
        private void mnuHelp_Click(object sender, System.EventArgs e)
        {
            M10.HelpView_Click(sender, e);
        }
        #endregion
        #region 個人設定


        #endregion
        #region info ヒント
        #endregion

        #region 品名Tabイベント

        /// <summary>
        /// Opens the item popup at the middle of the list's width, at the height of the click. The
        /// separator and delete entries appear only when an item is selected.
        /// </summary>
        private void lstHinmei_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                mnuPopupHinmeiSep.Visible = lstHinmei.SelectedItem != null;
                mnuPopupHinmeiDel.Visible = lstHinmei.SelectedItem != null;

                mnuPopupHinmei.Show(lstHinmei, lstHinmei.Width / 2, e.Y);
            }
        }

        /// <summary>
        /// The list items are DataRowView objects, and the entry is deleted by its "ID" column
        /// before the list is rebuilt. The delete entry is shown only when an item is selected, so
        /// SelectedItem is expected to be non-null here.
        /// </summary>
        private void mnuPopupHinmeiDel_Click(object sender, EventArgs e)
        {
            DialogResult r;
            r = M10.m10d.MsgBox("品名リストから『" + lstHinmei.Text + "』を削除します。",MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする, MessageBoxDefaultButton.Button1);
            if (r == System.Windows.Forms.DialogResult.OK)
            {
                DataRowView drv = (DataRowView)lstHinmei.SelectedItem;
                M10.m10d.DeleteHinmei((int)drv["ID"]);
                setHinmeiList();
            }
        }
        #endregion

        #region 全入力エリア
        /// <summary>
        /// Sends every grid paste to the same handler as the paste menu command, with null
        /// arguments.
        /// </summary>
        private void ssInput_ClipboardPasting(object sender, FarPoint.Win.Spread.ClipboardPastingEventArgs e)
        {
            mnuPast_Click(null, null);
        }
        #endregion

        #region フォームイベント
        /// <summary>
        /// Puts the grid into edit mode once the form is visible, and hooks the horizontal
        /// scrollbar's ClientSizeChanged event here, at Shown time.
        /// </summary>
        private void frmReceipt_Shown(object sender, System.EventArgs e)
        {
            ssInput.Focus();
            ssInput.EditMode = true;

            ssInput.HorizontalScrollBar.ClientSizeChanged += ssInput_HScroll_VisibleChange;
        }

        /// <summary>
        /// Lays the footer out again whenever the grid size changes.
        /// </summary>
        private void ssInput_Resize(object sender, System.EventArgs e)
        {
            footerdisp();
        }

        private void tlDummy_Click(object sender, System.EventArgs e)
        {
            footerdisp();
        }

        private void txtFind_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter in the search box runs the search through btnFind. Handled keeps the key from
            // being processed any further.
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                btnFind.PerformClick();
            }
        }

        private void zTabHinmei_SelectedTabChanged(object sender, EventArgs e)
        {
            setHinmeiList();
        }
        #endregion

        private void txShop2_DropDown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Toggles the shop pop-up panel: it opens when hidden and closes when visible.
        /// </summary>
        private void btnShop2_Click(object sender, EventArgs e)
        {
            if (!pnlShop.Visible)
            {
                ShopList_Open();
            } else
            {
                pnlShop.Visible = false;
            }
        }

        /// <summary>
        /// Puts back the shop text saved in ShopTextMaster before the list is refilled, because a
        /// list selection may already have copied another shop name into txShop2.
        /// </summary>
        private void zTabShop_SelectedTabChanged(object sender, EventArgs e)
        {
            txShop2.Text = ShopTextMaster;
            setShopList();
        }

        private void lstShop_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The shop text is copied only when the list is enabled and the text differs. This
            // avoids setting the same text again and needless rebuilds of the item list.
            // txShop2_TextChanged returns early while lstShop is the active control.
            if (lstShop.Enabled)
            {
                if (txShop2.Text != lstShop.Text)
                {
                    txShop2.Text = lstShop.Text;
                    if (chkShopOnly.Checked) setHinmeiList();
                }
            }
        }
        /// <summary>
        /// A mouse click picks the shop, closes the panel and puts focus back in the shop box.
        /// </summary>
        private void lstShop_MouseClick(object sender, MouseEventArgs e)
        {
            if (txShop2.Text != lstShop.Text)
            {
                txShop2.Text = lstShop.Text;
                if (chkShopOnly.Checked) setHinmeiList();
            }
            pnlShop.Visible = false;
            txShop2.Focus();
        }

        /// <summary>
        /// Saves the current text to ShopTextMaster, then places pnlShop directly below txShop2.
        /// txShop2's bounds are relative to panel2, so panel2's offset is added: with panel2 at
        /// (10,50) and txShop2 Left 100, Bottom 30, the panel goes to (110,80). When the list does
        /// take focus, calling lstShop_SelectedIndexChanged copies its current item into the shop
        /// box.
        /// </summary>
        void ShopList_Open()
        {
            ShopTextMaster = txShop2.Text;
            var rc = txShop2.Bounds;
            pnlShop.Location = new Point(panel2.Left + rc.Left, panel2.Top + rc.Bottom);

            pnlShop.Visible = true;
            pnlShop.BringToFront();
            setShopList();

            // 商店漢字入力中はlstShopにフォーカスしない
            if (!_ShopInjob)
            {
                lstShop.Focus();
                lstShop_SelectedIndexChanged(null, null);
            }

        }

        private void txShop2_KeyUp(object sender, KeyEventArgs e)
        {
            // The Down arrow in the shop box opens the shop list.
            if (e.KeyCode == Keys.Down)
            {
                ShopList_Open();
            }

        }

        private void lstShop_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void lstShop_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter in the list closes the panel and returns to the shop box. The name has already
            // been copied by lstShop_SelectedIndexChanged.
            if (e.KeyChar == '\r')
            {
                pnlShop.Visible = false;
                txShop2.Focus();
            }
        }

        private void txShop2_Leave(object sender, EventArgs e)
        {
            // txShop2Injob guards against re-entry while Leave is being handled. The panel is
            // hidden unless focus moved into one of its controls.
            if (txShop2Injob) return;
            txShop2Injob = true;
            bool blnLostFocus = true;
            if (pnlShop.Visible)
            {
                foreach (var c in pnlShop.Controls)
                {
                    if (((System.Windows.Forms.Control)c).Focused)
                    {
                        blnLostFocus = false;
                        break;
                    }
                }
                if (blnLostFocus)
                    pnlShop.Visible = false;
            }
            // Tidies the shop name: line breaks and tabs become spaces, the ends are trimmed, and
            // the result is cut to 40 characters. For example, " Shop\tA \r\n" becomes "Shop A".
            txShop2.Text = txShop2.Text.Replace("\n", " ").Replace("\r", " ").Replace("\t", " ").Trim();
            if (txShop2.Text.Length > 40)
                txShop2.Text = txShop2.Text.Substring(0, 40);
            // The shop check is skipped when focus went to tbShopDown or stayed inside the panel.
            // Otherwise M10.checkShop runs, and the open list is refreshed when it returns true.
            if (this.ActiveControl.Name == "tbShopDown" ||
                !blnLostFocus)
            {
            }
            else
            {
                if (M10.checkShop(this, txShop2.Text))
                {
                    if (pnlShop.Visible) setShopList();
                }
            }
            // The tax update, tax column setup and item list rebuild run on every leave, including
            // when focus stayed in the panel.
            tax2_up(new string[] { });
            setTaxColumn();
            if (chkShopOnly.Checked) setHinmeiList();
            txShop2Injob = false;
        }

        private void txShop2_TextChanged(object sender, EventArgs e)
        {
            // Returns early when the box is disabled, as during template loading, and when the
            // change came from lstShop. Otherwise the receipt is marked as edited and the list is
            // reopened with _ShopInjob set, so the list does not take focus while the user is
            // typing.
            if (!txShop2.Enabled) return;
            if (this.ActiveControl.Name == "lstShop") return;
            SetReceiptEditFlag();

            // 確定と切り離して違う店名のデータを登録できるように
            _ShopInjob = true;
            ShopTextMaster = txShop2.Text;
            ShopList_Open();
            _ShopInjob = false;
            if (chkShopOnly.Checked) setHinmeiList();
        }

        private void txShop2_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter and Esc are swallowed. Enter also sends focus to the item column of the grid's
            // active row.
            if (e.KeyChar == '\r' || e.KeyChar == 0x001b)
            {
                e.Handled = true;
            }
            // pnlShopにフォーカスが移っている場合・・・lstShop_KeyPressで処理
            if (e.KeyChar == '\r')
            {
                ssInput.Focus();
                ssInput.ActiveSheet.SetActiveCell(ssInput.ActiveSheet.ActiveRowIndex, ColHinmei);
            }
        }

        private void lstShop_Leave(object sender, EventArgs e)
        {
            // Leaving the list hides the panel unless focus went to the shop box, the shop tab,
            // the shop button or the sort button. The check uses control names, so renaming those
            // controls changes how this behaves.
            if (this.ActiveControl.Name == "txShop2" ||
                this.ActiveControl.Name == "zTabShop" ||
                this.ActiveControl.Name == "btnShop2" ||
                this.ActiveControl.Name == "btnShop2Sort")
            {
            }
            else
                pnlShop.Visible = false;
        }


        private void btnFind_Click(object sender, EventArgs e)
        {
            setHinmeiList();
        }

        private void cmbTaxKomoku_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A change of tax category marks the receipt as edited.
            SetReceiptEditFlag();
        }

        private void cmbComment3_TextChanged(object sender, EventArgs e)
        {
            // A change of comment text marks the receipt as edited.
            SetReceiptEditFlag();
        }


        private void txShop2_Enter(object sender, EventArgs e)
        {
            // Turns the IME on for typing the shop name.
            txShop2.ImeMode = ImeMode.On;
        }
        private void ssInput_EnterCell(object sender, FarPoint.Win.Spread.EnterCellEventArgs e)
        {
            // Entering column 1 starts editing at once, with no extra keystroke needed.
            if (e.Column == 1) ssInput.StartCellEditing(null, false);
        }

        /// <summary>
        /// Return in the comment column of a data row moves to the item column of the next row. For
        /// example, with 3 data rows, Return on row 2 goes to row 3, the blank row. On row 3 the
        /// count is not greater than the row index, so nothing happens. Edit mode is switched off
        /// before the move and back on after it, so the new cell opens for editing.
        /// </summary>
        private void ssInput_KeyDown(object sender, KeyEventArgs e)
        {
            Console.WriteLine("keydown " + e.KeyCode.ToString());

            if (e.KeyCode == Keys.Return)
            {
                if (sssInput.NonEmptyRowCount > sssInput.ActiveRowIndex)
                {
                    if (sssInput.ActiveColumnIndex == ColComment)
                    {
                        ssInput.EditMode = false;
                        sssInput.SetActiveCell(sssInput.ActiveRowIndex + 1, ColHinmei);
                        Console.WriteLine("setactive");
                        ssInput.EditMode = true;
                        e.Handled = true;
                    }
                }
            }

        }

        private void ssInput_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Left)
            {
                if (sssInput.ActiveColumnIndex > ColHinmei)
                {
                }
            }
        }


        /// <summary>
        /// Turns edit mode back on when the grid gets focus with the item column active.
        /// </summary>
        private void ssInput_Enter(object sender, EventArgs e)
        {
            if (ssInput.ActiveSheet.ActiveColumnIndex == ColHinmei) ssInput.EditMode = true;
        }

        private void frmReceipt_Activated(object sender, EventArgs e)
        {
            // When the form is activated with the grid focused, the same handling as entering the
            // grid runs.
            if (this.ActiveControl != null)
                if (this.ActiveControl.Equals(ssInput))
                    ssInput_Enter(null, null);
        }

        private void zTabShop_SelectedTabOut(object sender, EventArgs e)
        {
            // Leaving the shop tab sends focus to the shop list.
            lstShop.Focus();
        }

        /// <summary>
        /// Starts a new receipt that keeps the current rows. With rows and unsaved edits, Cancel
        /// (the default) aborts. Yes tries to post the receipt first through btnAdd_Click, and No
        /// goes on without posting.
        /// </summary>
        private void mnuDupli_Click(object sender, EventArgs e)
        {
            if (sssInput.NonEmptyRowCount > 0 && receiptedit)
            {
                DialogResult result = M10.m10d.MsgBox("編集中のデータがあります。\n記入しますか？",
                    MessageBoxButtons.YesNoCancel,
                    System.Windows.Forms.MessageBoxIcon.Question,M10data.SoundItem.Talk_転記してから, MessageBoxDefaultButton.Button3);
                if (result == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }
                else if (result == System.Windows.Forms.DialogResult.Yes) {
                    btnAdd_Click(null, null);
                    if (sssInput.NonEmptyRowCount > 0 && receiptedit)
                    {
                        //転記できなかったので脱出
                        return;
                    }
                }
            }
            // Resetting receiptno and taxkid to 0 makes the next save a new receipt. The day
            // becomes today, and the calculation day is worked out again from the selected bank.
            // cmbBank.SelectedValue must hold an int here.
            receiptno = 0;
            taxkid = 0;
            dteIday.Value = DateTime.Today;
            var IDay = (DateTime)dteIday.Value;
            var bank = M10.m10d.getBank((int)cmbBank.SelectedValue);
            dteCday.Value = M10.m10d.getCalcDay(IDay, bank, M10.m10d.getOutGoKomoku1(),
                "", 0);
            // Clearing each row's Tag ends the link to the saved records, so DeleteReceipt will
            // not call CalcSubtotal for these rows.
            for (int i = 0; i <= sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Data); i++)
            {
                sssInput.Rows[i].Tag = null;
            }
            // When there are no data rows, GetLastNonEmptyRow returns -1 and the cell range would
            // be empty, so the background reset is skipped.
            if (sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Data) >= 0)
                sssInput.Cells[0, 0, sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Data), sssInput.Columns.Count - 1].BackColor = Color.White;

            M10.m10d.MsgBoard("新しいレシートにコピーしました。", MessageBoxIcon.Asterisk, M10data.SoundItem.Talk_出来ました, 2000, true);

            // The copy counts as unsaved, and the delete and duplicate menus stay off until
            // something else turns them back on.
            receiptedit = true;
            mnuReceiptDel.Enabled = false;
            mnuDupli.Enabled = false;
        }


        private void lstHinmei_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter in the item list adds the selected item as a row.
            if (e.KeyChar == '\r')
            {
                addHinmeiRow();
            }
        }

        private void mnuPopupCGDel_Click(object sender, EventArgs e)
        {
            // Shows the placeholder image, sets cgdata to a one-byte array and clears cgnew, then
            // disables the delete entry.
            picCG.Image = mom10.Properties.Resources.no_image_11_1020;
            cgnew = false;
            cgdata = new byte[1];

            mnuPopupCGDel.Enabled = false;
        }

        private void mnuTemplateDelItem_Click(object sender, EventArgs e)
        {
            DialogResult r;
            r = M10.m10d.MsgBox("テンプレート『" + ((ToolStripMenuItem)sender).Text + "』を\n削除します。",MessageBoxButtons.OKCancel,
                System.Windows.Forms.MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする, MessageBoxDefaultButton.Button1);
            if (r == System.Windows.Forms.DialogResult.OK)
            {
                // The menu item's Tag holds the template index. The template menu is rebuilt
                // whether or not the user confirmed.
                int ix = (int)((ToolStripMenuItem)sender).Tag;
                M10.m10d.DeleteReceiptTemplate(ix);
            }
            SetupTemplateMenu();
        }

        private void mnuTemplateLoad_Click(object sender, EventArgs e)
        {
                // Asks for confirmation only when receiptedit is set, and No cancels the load.
                // set_newreceipt(false) clears the form before the template is applied.
                if (receiptedit)
                {
                    DialogResult r;
                    r = M10.m10d.MsgBox("編集中のデータがあります。\n新規レシートにすると、編集情報は破棄されます。\nよろしいですか？",MessageBoxButtons.YesNo,
                        System.Windows.Forms.MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする, MessageBoxDefaultButton.Button2);
                    if (r == System.Windows.Forms.DialogResult.No) return;
                }
            set_newreceipt(false);
            int i = (int)((ToolStripMenuItem)sender).Tag;

            // The shop text is set while the box is disabled, so txShop2_TextChanged returns early
            // and neither opens the list nor marks the receipt as edited.
            txShop2.Enabled = false;
            txShop2.Text = M10.m10d.getDefStr("ReceiptTmpS_" + i.ToString(), "");
            txShop2.Enabled = true;
            // The header holds the bank text, a tab and the template name. Only field 0, the bank,
            // is used here.
            string s = M10.m10d.getDefStr("ReceiptTmpM_" + i.ToString(), "");
            string[] ss = s.Split('\t');
            cmbBank.Text = ss[0];
            // Rows are read from keys "RctTmpD2_i_1", "_2" and so on until the first empty value.
            // Lines with 10 fields are indexed by the column constants, and other lines by
            // position 0-7, which is the 8-field layout that mnuTemplateSave writes.
            for (int j = 0; ; j++)
            {
                s = M10.m10d.getDefStr2("RctTmpD2_" + i.ToString() + "_" + (j + 1).ToString(), "");
                if (s != "")
                {
                    ss = s.Split('\t');
                    if (ss.Length == 10)
                    {
                        sssInput.Cells[j, ColHinmei].Text = ss[ColHinmei];
                        sssInput.Cells[j, ColUnit].Text = ss[ColUnit];
                        sssInput.Cells[j, ColQuantity].Text = ss[ColQuantity];
                        sssInput.Cells[j, ColOutGo].Text = ss[ColOutGo];
                        sssInput.Cells[j, ColKomoku].Text = ss[ColKomoku];
                        sssInput.Cells[j, ColUtiwake].Text = ss[ColUtiwake];
                        sssInput.Cells[j, ColTax].Text = ss[ColTax];
                        sssInput.Cells[j, ColComment].Text = ss[ColComment];
                    } else
                    {
                        //Ver 9.5.6のテンプレート取り扱い
                        sssInput.Cells[j, ColHinmei].Text = ss[0];
                        sssInput.Cells[j, ColUnit].Text = ss[1];
                        sssInput.Cells[j, ColQuantity].Text = ss[2];
                        sssInput.Cells[j, ColOutGo].Text = ss[3];
                        sssInput.Cells[j, ColKomoku].Text = ss[4];
                        sssInput.Cells[j, ColUtiwake].Text = ss[5];
                        sssInput.Cells[j, ColTax].Text = ss[6];
                        sssInput.Cells[j, ColComment].Text = ss[7];
                    }
                    // Runs the category selection handler for the loaded row, just as a user pick
                    // would. A row with no tax text gets "税込".
                    var ev = new EditorNotifyEventArgs(null, null, j, ColKomoku);
                    ssInput_ComboSelChange(null, ev);
                    if (sssInput.Cells[j, ColTax].Text == "") sssInput.Cells[j, ColTax].Text = "税込";
                }
                else break;
            }
            // Dates and totals are recalculated once, after all rows are loaded.
            set_datechange();
            calc_all(false);
        }

        private void mnuTemplateSave_Click(object sender, EventArgs e)
        {
            // Asks for a name. The dialog is disposed only on Cancel. Names longer than 20
            // characters are cut to 20, and the user is told the result.
            frmInputBox fibName = new frmInputBox();
            fibName.setupmsg("現在の設定をテンプレートとして保存します。\n名前を入力してください。（２０文字以内）");
            M10.ShowDialog(fibName, this);
            if (fibName.DialogResult == System.Windows.Forms.DialogResult.Cancel)
            {
                fibName.Dispose();
                return;
            }
            string s = fibName.resstr;
            if (fibName.resstr.Length > 20)
            {
                s = s.Substring(0, 20);
                M10.m10d.MsgBox("文字数が多過ぎます。\n『" + s + "』に調整しました。",
                    MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information, M10data.SoundItem.Talk_おしらせだよ, MessageBoxDefaultButton.Button1);
            }
            // Looks for a slot from 0 to 19. The search stops at the first empty header, or at a
            // header with the same name once overwriting is confirmed, and No aborts. For example,
            // with slots 0-2 named A, B and C, saving "B" with Yes picks n = 1, and saving "D"
            // picks n = 3. With all 20 slots taken by other names, n reaches 20 and the save is
            // refused.
            int n;
            for (n = 0; n < 20; n++)
            {
                string v = M10.m10d.getDefStr("ReceiptTmpM_" + n.ToString(), "");
                if (v == "") break;
                string[] vs = v.Split('\t');
                if (vs[1] == s)
                {
                    DialogResult r = M10.m10d.MsgBox("同じ名前のテンプレートがあります。\n上書きしますか？", MessageBoxButtons.YesNo,
                        System.Windows.Forms.MessageBoxIcon.Question, M10data.SoundItem.Talk_上書きするけど, MessageBoxDefaultButton.Button1);
                    if (r == System.Windows.Forms.DialogResult.Yes)
                    {
                        break;
                    }
                    else
                    {
                        return;
                    }
                }
            }
            if (n >= 20)
            {
                M10.m10d.MsgBox("テンプレートの設定は20個までです。",
                    MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ, MessageBoxDefaultButton.Button1);
                return;
            }
            M10.m10d.writeDef("ReceiptTmpS_" + n.ToString(), txShop2.Text);
            M10.m10d.writeDef("ReceiptTmpM_" + n.ToString(), cmbBank.Text + "\t" + s);
            int i;
            string t;
            string u;
            // Each row up to the last non-empty one is written as 8 tab-separated fields. t starts
            // with a leading tab, which Substring(1) removes.
            for (i = 0; i <= sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Data); i++)
            {
                t = "";
                t = t + "\t" + sssInput.Cells[i, ColHinmei].Text;
                t = t + "\t" + sssInput.Cells[i, ColUnit].Text;
                t = t + "\t" + sssInput.Cells[i, ColQuantity].Text;
                t = t + "\t" + sssInput.Cells[i, ColOutGo].Text;
                t = t + "\t" + sssInput.Cells[i, ColKomoku].Text;
                t = t + "\t" + sssInput.Cells[i, ColUtiwake].Text;
                t = t + "\t" + sssInput.Cells[i, ColTax].Text;
                t = t + "\t" + sssInput.Cells[i, ColComment].Text;
                M10.m10d.writeDef2("RctTmpD2_" + n.ToString() + "_" + (i + 1).ToString(), t.Substring(1));
            }
            // Blanks any row keys left after the new last row by a template saved earlier in the
            // same slot, so loading stops there. For example, an old 5-row template overwritten
            // with 3 rows has keys _4 and _5 cleared.
            for (; ; i++)
            {
                u = M10.m10d.getDefStr("RctTmpD2_" + n.ToString() + "_" + (i + 1).ToString(), "");
                if (u != "")
                    M10.m10d.writeDef2("RctTmpD2_" + n.ToString() + "_" + (i + 1).ToString(), "");
                else break;
            }
            SetupTemplateMenu();
        }

        private void cmbBank_Click(object sender, EventArgs e)
        {
            // Clicking the bank box recalculates the dates, just as a change of selection does.
            set_datechange();
        }

        #region original
        #endregion
    }
}
