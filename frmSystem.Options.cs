/*
 * Event handlers for the system settings form. They copy option values into the shared M10.m10d
 * object, run a hue/saturation colour picker, and edit or delete the master lists shown in
 * FarPoint Spread sheets. Colour handlers call MakeColorSet and then dispColorset, which repaints
 * the fgColor rows and redraws both gradient bars from HeadColor; the bars record the current hue
 * and saturation in _colorH and _colorS for the mouse-up handlers. act_Enter records the focused
 * sheet in ssAct, and btnEdit_Click and btnDel_Click act on that sheet, so a sheet must have been
 * entered before either button works. Delete routines confirm with MsgBox, remove the data through
 * M10.m10d and then rebuild the sheet. When sysmode is 1, some tabs and most deletions are
 * blocked, and editcancel carries the category-name check from EditModeOff to LeaveCell.
 */
using C1.Win.C1FlexGrid;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

namespace mom10
{
    public partial class frmSystem : Form
    {
        private void nmeTax2_ValueChanged(object sender, EventArgs e)
        {
            // The control shows a percentage and the stored value is a fraction, so 8 becomes
            // 0.08.
            M10.m10d.Tax2 = Convert.ToDouble(nmeTax2.Value) / 100;
        }

        private void cmbTaxMode_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The stored mode is the zero-based position of the item, so reordering the combo
            // items changes what a saved value means.
            M10.m10d.TaxMode = cmbTaxMode.SelectedIndex;
        }

        private void chkOpenBGM_CheckedChanged(object sender, EventArgs e)
        {
            M10.m10d.BGM = chkOpenBGM.Checked;
        }

        private void chkMomVoice_CheckedChanged(object sender, EventArgs e)
        {
            M10.m10d.MomVoice = chkMomVoice.Checked;

        }

        private void cmbBonus1_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The stored value is one-based: the first item (index 0) stores 1, and no selection
            // (-1) stores 0.
            M10.m10d.Bonus1 = cmbBonus1.SelectedIndex + 1;
        }

        private void cmbBonus2_SelectionChangeCommitted(object sender, EventArgs e)
        {
            M10.m10d.Bonus2 = cmbBonus2.SelectedIndex + 1;
        }
        private void cmbBootMode_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // SelectedItem is unboxed to M10data.MainModeNum, so the combo must be filled with
            // values of that enum and not with strings.
            M10.m10d.BootMainMode = (M10data.MainModeNum)this.cmbBootMode.SelectedItem;
        }

        private void chkBankIn_CheckedChanged(object sender, EventArgs e)
        {
            M10.m10d.BankInHoliday = chkBankIn.Checked;
        }

        private void chkBankOut_CheckedChanged(object sender, EventArgs e)
        {
            M10.m10d.BankOutHoliday = chkBankOut.Checked;
        }

        /// <summary>
        /// Owner-draw handler that paints each item with the colour stored at the same index in
        /// colorsetcolor, so that array needs at least as many entries as the combo has items.
        /// </summary>
        private void cmbColor_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            ComboBox cBox = sender as ComboBox;

            // An index of -1 is drawn for the box when no item is selected, so only the background
            // is painted.
            if (e.Index < 0)
            {
                e.DrawBackground();
            }
            else
            {
                //１個マス描き系方式
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(255, Color.FromArgb(M10.m10d.colorsetcolor[e.Index]))))
                {
                    // Wrapping with alpha 255 makes the stored int opaque even when its top byte
                    // is zero, so 0x00FF0000 paints as solid red.
                    e.Graphics.FillRectangle(brush, e.Bounds);
                }
                string text = (string)cBox.Items[e.Index];
                // Centres the text vertically: with a bounds height of 20 and a measured text
                // height of 14, the text starts 3 pixels down.
                float textTopMargin = (e.Bounds.Height - e.Graphics.MeasureString(text, cBox.Font).Height) / 2;
                using (SolidBrush brush2 = new SolidBrush(Color.Black))
                {
                    // The text is always black so it stays readable on the coloured background;
                    // when the state colour differs from the control's (for example a highlighted
                    // item), a second copy is drawn one pixel to the right, which thickens the
                    // text.
                    if (cBox.ForeColor != e.ForeColor)
                        e.Graphics.DrawString(text, cBox.Font, brush2, e.Bounds.X + 2, e.Bounds.Y + textTopMargin);
                    e.Graphics.DrawString(text, cBox.Font, brush2, e.Bounds.X + 1, e.Bounds.Y + textTopMargin);
                }

            }
            //フォーカスがある時は、外枠を描く
            e.DrawFocusRectangle();
        }

        private void btnColorIni_Click(object sender, EventArgs e)
        {
            // Clearing the selection first makes SelectedIndexChanged see -1 and return, so no
            // colour set is rebuilt from an old swatch while the defaults are restored.
            cmbColor.SelectedIndex = -1;
            M10.m10d.SetInitColor();
            dispColorset();
        }

        private void cmbColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            int h;
            int s;
            int v;
            if (cmbColor.SelectedIndex < 0)
                return;

            // Only hue and saturation of the chosen swatch are kept (value is discarded), and
            // MakeColorSet regenerates the whole set from them.
            M10.RGB2HSV(M10.m10d.colorsetcolor[cmbColor.SelectedIndex], out h, out s, out v);
            M10.m10d.MakeColorSet(h, s);
            dispColorset();

        }
        /// <summary>
        /// Paints the hue bar: pixel column i gets hue i*380/width at full saturation and value, so
        /// on a 190-pixel bar column 95 has hue 190. The marker is then placed with the inverse
        /// mapping, and the hue of rgb0 is stored in _colorH for picColorS_MouseUp.
        /// </summary>
        private void drawColorH(System.Drawing.Color rgb0)
        {
            //Bitmapの作成
            Bitmap myBitmap2 = new Bitmap(picColorH.Width, picColorH.Height);
            // The Graphics object is disposed after the loop, while the bitmap stays in use as the
            // PictureBox image.
            Graphics g2 = Graphics.FromImage(myBitmap2);

            int h;
            int s;
            int v;
            M10.RGB2HSV(rgb0.ToArgb(), out h, out s, out v);

            //キャンバスに図形を描く
            int ht = picColorH.Height;
            for (int i = 0; i < picColorH.Width; i++)
            {
                int value = M10.HSV2RGB(i * 380 / picColorH.Width, 255, 255);
                System.Drawing.Pen myPen = new System.Drawing.Pen(Color.FromArgb(255, Color.FromArgb(value)), 1);
                // Each column is drawn from y=3 to height-4, which leaves a 3-pixel margin above
                // and below the gradient.
                g2.DrawLine(myPen, i, 3, i, ht - 4);
                myPen.Dispose();
            }
            g2.Dispose();
            //PictureBoxに表示する
            picColorH.Image = myBitmap2;
            // Making the marker a child of the bar makes its Location relative to the bar, so it
            // sits on top of the gradient image.
            picColorHv.Parent = picColorH;
            picColorHv.Location = new Point(h * picColorH.Width / 380, 0);

        // picColorS_MouseUp reads this hue back, so the hue bar must have been drawn before the
        // saturation bar is clicked.
        _colorH = h;
        }
        /// <summary>
        /// Paints the saturation bar for the current hue at value 255, with columns mapped to
        /// saturation 0–127 (on a 254-pixel bar, column 100 gets saturation 50).
        /// </summary>
        private void drawColrV(System.Drawing.Color rgb0)
        {
            //Bitmapの作成
            Bitmap myBitmap2 = new Bitmap(picColorS.Width, picColorS.Height);
            Graphics g2 = Graphics.FromImage(myBitmap2);

            int h;
            int s;
            int v;
            M10.RGB2HSV(rgb0.ToArgb(), out h, out s, out v);
            // Saturation above 127 is capped so the marker cannot go past the right end of the bar
            // and _colorS stays in the 0–127 range that picColorS_MouseUp produces.
            if (s > 127) s = 127;
            //キャンバスに図形を描く
            int ht = picColorS.Height;
            for (int i = 0; i < picColorS.Width; i++)
            {
                v = i * 127 / picColorS.Width;
                if (v > 127) v = 127;
                int value = M10.HSV2RGB(h, v, 255);
                System.Drawing.Pen myPen = new System.Drawing.Pen(Color.FromArgb(255, Color.FromArgb(value)), 1);
                g2.DrawLine(myPen, i, 3, i, ht - 4);
                myPen.Dispose();
            }
            g2.Dispose();
            //PictureBoxに表示する
            picColorS.Image = myBitmap2;

            picColorSv.Parent = picColorS;
            // With a 254-pixel bar and s = 127, the marker goes to x = 254, the right edge.
            picColorSv.Location = new Point(s * picColorS.Width / 127, 0);
            _colorS = s;
        }

        /// <summary>
        /// Rows 0–3 of fgColor preview the four colours of the set. Both bars are redrawn from
        /// HeadColor, so the picker follows the head colour and not the combo selection.
        /// </summary>
        private void dispColorset()
        {

            fgColor.Rows[0].StyleNew.BackColor = M10.m10d.HeadColor;
            fgColor.Rows[1].StyleNew.BackColor = M10.m10d.InoutColor;
            fgColor.Rows[2].StyleNew.BackColor = M10.m10d.KomokuColor;
            fgColor.Rows[3].StyleNew.BackColor = M10.m10d.UtiwakeColor;

            drawColorH(M10.m10d.HeadColor);
            drawColrV(M10.m10d.HeadColor);
        }
        private void writeColorset(int rgb)
        {

        }

        /// <summary>
        /// Converts the click position to a hue on the same scale used for drawing (on a 190-pixel
        /// bar, x = 95 gives hue 190) and keeps the saturation recorded in _colorS.
        /// </summary>
        private void picColorH_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            int h = e.X * 380 / picColorH.Width;
            M10.m10d.MakeColorSet(h, _colorS);
            dispColorset();
        }

        private void picColorS_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // On a 254-pixel bar, a click at x = 127 gives 127*127/254 = 63, and the hue is taken
            // from _colorH.
            int s = e.X * 127 / picColorS.Width;
            M10.m10d.MakeColorSet(_colorH, s);
            dispColorset();
        }
        private void tabSystem_Selecting(object sender, System.Windows.Forms.TabControlCancelEventArgs e)
        {
            // beforetab receives the target page index even when the switch is cancelled below.
            beforetab = e.TabPageIndex;
            if (sysmode == 1) // 各種設定
            {
                // In mode 1, pages 0, 2, 3, 4 and 7 cannot be entered.
                if (e.TabPageIndex == 0 || e.TabPageIndex == 2 || e.TabPageIndex == 3 || e.TabPageIndex == 4 || e.TabPageIndex == 7)
                    e.Cancel = true;
            }
            else // 環境設定
            {
            }
            // While errtab holds a page index (0 or more), every tab switch is refused in either
            // mode.
            if (errtab >= 0)
                e.Cancel = true;
        }

        private void txtCardName_TextChanged(object sender, EventArgs e)
        {

        }

        private void txtCardName2_TextChanged(object sender, EventArgs e)
        {

        }

        private void cmbCut_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every card-detail control routes its change through CardDetailChange, so the card
            // fields are handled in one place.
            CardDetailChange();
        }

        private void cmbMon_SelectedIndexChanged(object sender, EventArgs e)
        {
            CardDetailChange();

        }

        private void cmbCalc_SelectedIndexChanged(object sender, EventArgs e)
        {
            CardDetailChange();
        }

        private void txtCardMemo_TextChanged(object sender, EventArgs e)
        {
            CardDetailChange();

        }
        private void ssCardBank_Change(object sender, ChangeEventArgs e)
        {
            // Edits are ignored while the selected card row has no itemBank tag, which is the case
            // for a blank row.
            itemBank bank0 = (itemBank)sssCard.ActiveRow.Tag;
            if (bank0 == null)
                return;
            setCardBank(sssCardBank.ActiveRowIndex);
        }
        /// <summary>
        /// Saves row r of the card-to-account sheet, where column 0 holds the start date and column
        /// 1 the account code. The row Tag holds the record key: 0 goes to WriteCardBank for a row
        /// with no key yet, and the key WriteCardBank returns is stored back on the row. After
        /// saving, the card's totals are recalculated, and CardBankRecalc returning true is
        /// reported as an error.
        /// </summary>
        private void setCardBank(int r)
        {
            itemBank bank0 = (itemBank)sssCard.ActiveRow.Tag;
            if (bank0 == null)
            {
                bank0 = new itemBank();
            }

            int tag;
            if (sssCardBank.ActiveRow.Tag == null)
                tag = 0;
            else
                tag = (int)sssCardBank.Rows[r].Tag;
            // A cleared date is rejected: a warning is shown, the value saved in the cell Tag by
            // checkCardbank is put back, and nothing is written.
            if (sssCardBank.Cells[r, 0].Value == null)
            {
                M10.m10d.MsgBoard("日付が不正です", MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ, 2000, true);
                sssCardBank.Cells[r, 0].Value = sssCardBank.Cells[r, 0].Tag;
                return;
            }
            int bank = bank0.bank;
            // An empty account cell converts to 0 through Convert.ToInt32.
            int card = Convert.ToInt32(sssCardBank.Cells[r, 1].Value);
            DateTime date0 = (DateTime)sssCardBank.Cells[r, 0].Value;

            tag = M10.m10d.WriteCardBank(tag, bank, date0, card);
            // r comes from ActiveRowIndex in ssCard_Change, so the active row is the row that was
            // just written.
            sssCardBank.ActiveRow.Tag = tag;

            // The wait cursor covers the recalculation and is reset after any error box has been
            // closed.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            if (M10.m10d.CardBankRecalc(bank))
                M10.m10d.MsgBox("再集計で異常がありました。", MessageBoxButtons.OK, MessageBoxIcon.Error, M10data.SoundItem.Talk_ええーん, MessageBoxDefaultButton.Button1);

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

        }
        /// <summary>
        /// Fills in defaults when a row is about to be edited. An empty account takes the first
        /// ItemData of the combo column. An empty date takes, on row 0, the start day of that
        /// account, and on later rows the day after the previous row's date (the 31st of a month
        /// becomes the 1st of the next).
        /// </summary>
        private void checkCardbank()
        {
            int r = sssCardBank.ActiveRowIndex;
            // The account is filled in before the date because the row 0 date is looked up from
            // the account in column 1.
            if (sssCardBank.Cells[r, 1].Text == "")
            {
                var cmbCard = (ComboBoxCellType)sssCardBank.Columns[1].CellType;
                sssCardBank.Cells[r, 1].Value = cmbCard.ItemData[0];
            }
            if (sssCardBank.Cells[r, 0].Text == "")
            {
                DateTime dt;
                if (r == 0)
                {
                    //開始日
                    itemBank bank1 = M10.m10d.getBank(Convert.ToInt32(sssCardBank.Cells[r, 1].Value));
                    dt = bank1.startday;
                }
                else
                {
                    // The previous row's date is unboxed as a DateTime, so rows are expected to be
                    // filled from the top down.
                    dt = (DateTime)sssCardBank.Cells[r - 1, 0].Value;
                    //前行の開始日の翌日
                    dt = dt.AddDays(1);
                }
                sssCardBank.Cells[r, 0].Value = dt;
                // The default is also kept in the cell Tag so setCardBank can restore it when the
                // date is later cleared.
                sssCardBank.Cells[r, 0].Tag = dt;
            }
        }

        private void ssCardBank_EditModeStarting(object sender, EditModeStartingEventArgs e)
        {
            checkCardbank();
        }

        private void ssCardBank_EditChange(object sender, EditorNotifyEventArgs e)
        {

        }

        private void ssCard_TopChange(object sender, TopChangeEventArgs e)
        {

        }

        /// <summary>
        /// When the short name is empty, it is filled from the first 10 characters of the full
        /// name, so "ABCDEFGHIJKL" becomes "ABCDEFGHIJ"; a short name that is already set is left
        /// alone.
        /// </summary>
        private void txtCardName_Leave(object sender, EventArgs e)
        {
            string text1 = txtCardName.Text;
            if (this.txtCardName2.Text == "" && text1 != "")
            {
                if (text1.Length > 10)
                    text1 = text1.Substring(0, 10);
                txtCardName2.Text = text1;
            }
            CardDetailChange();
        }
        private void ssKomoku_EditModeOff(object sender, EventArgs e)
        {
            // The result is kept in editcancel so ssKomoku_LeaveCell can refuse to leave the cell
            // while the name is invalid.
            editcancel = ssKomokuValidate();
        }

        private void act_Leave(object sender, EventArgs e)
        {
            // Removes the selection highlight from the sheet that is losing focus.
            SetSelectColor(ssAct.ActiveSheet, false, -1);
        }

        private void act_Enter(object sender, EventArgs e)
        {
            // The entered sheet becomes the target of the Edit and Delete buttons.
            ssAct = (FpSpread)sender;
            // The handler is removed before it is added, so repeated Enter events leave exactly
            // one subscription.
            ssAct.ColumnWidthChanged -= new FarPoint.Win.Spread.ColumnWidthChangedEventHandler(ss_ColumnWidthChanged);
            ssAct.ColumnWidthChanged += new FarPoint.Win.Spread.ColumnWidthChangedEventHandler(ss_ColumnWidthChanged);
            SetSelectColor(ssAct.ActiveSheet, true, -1);

        }

        private void ssKomoku_Leave(object sender, EventArgs e)
        {
            SetSelectColor(sssKomoku, false, -1);
        }

        private void ssKomoku_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Checks the category name in the active row and returns true to keep the editor open. Row
        /// 0 cannot be edited, so the active cell is moved to row 1. Categories with ctype above 1
        /// are skipped. An empty name deletes a row whose stored name is still "NoName"; for any
        /// other row it shows a warning and returns true. A changed name is rejected when another
        /// category already has it; otherwise it is saved and the row Tag is updated.
        /// </summary>
        private bool ssKomokuValidate()
        {
            bool ret = false;

            if (sssKomoku.ActiveRowIndex == 0)
            {
                sssKomoku.SetActiveCell(1, 1);
                komoku_detail();
            }

            //編集した行のTagはItemKomokuです
            itemKomoku kkm = (itemKomoku)sssKomoku.Rows[sssKomoku.ActiveRowIndex].Tag;
            // The record is reloaded by its id, so the comparison uses the stored name rather than
            // the copy kept on the row.
            kkm = M10.m10d.getKomoku(kkm.komoku);
            if ((int)kkm.ctype > 1)
                return false;

            if (sssKomoku.Cells[sssKomoku.ActiveRowIndex, 1].Text == "")
            {
                if (kkm.komokuname == "NoName")
                {
                    //削除
                    M10.m10d.DeleteKomoku(kkm.komoku);
                    sssKomoku.RemoveRows(sssKomoku.ActiveRowIndex, 1);
                    SetSelectColor(sssKomoku, true, -1);
                }
                else
                {
                    M10.m10d.MsgBoard("費目名がありません。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_指定してね, 2000, true);
                    ret = true;
                }
                return ret;
            }
            else
            {
                if (kkm.komokuname != sssKomoku.ActiveCell.Text)
                {
                    itemKomoku findkkm = M10.m10d.getKomoku(sssKomoku.ActiveCell.Text, 0);
                    // A found id of 0 counts as no match, and a match on the row's own id is not a
                    // duplicate.
                    if (kkm.komoku != findkkm.komoku && findkkm.komoku != 0)
                    {
                        M10.m10d.MsgBoard("費目名が重複しています。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ, 2000, true);
                        return true;
                    }

                    kkm.komokuname = sssKomoku.ActiveCell.Text;
                    M10.m10d.UpdateKomoku(kkm);
                    // The updated object replaces the row Tag, so later checks compare against the
                    // new name.
                    sssKomoku.Rows[sssKomoku.ActiveRowIndex].Tag = kkm;

                }
                return ret;
            }
        }

        private void ssKomoku_LeaveCell(object sender, LeaveCellEventArgs e)
        {
            // While the name is invalid, leaving the cell is cancelled and editing restarts in the
            // same cell.
            e.Cancel = editcancel;
            if (editcancel)
            {
                ssKomoku.StartCellEditing(null, false);
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            // Edits the focused cell of whichever sheet act_Enter last recorded.
            ssAct.StartCellEditing(null, false);
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            // Dispatch is by control Name, so the strings must match the sheet names exactly; any
            // other sheet does nothing.
            switch (ssAct.Name)
            {
                case "ssKomoku":
                    DeleteKomoku();
                    break;
                case "ssUtiwake":
                    DeleteUtiwake();
                    break;
                case "ssMemo":
                    DeleteMemo();
                    break;
                case "ssBank":
                    DeleteBank();
                    break;
                case "ssEmoney":
                    DeleteEmoney();
                    break;
                case "ssCard":
                    DeleteCard();
                    break;
                case "ssCardBank":
                    DeleteCardBank();
                    break;
                case "ssHinmei":
                    DeleteHinmei();
                    break;
                case "ssShop":
                    DeleteShop();
                    break;

            }

        }

        /// <summary>
        /// Deletes the selected category. This is refused in mode 1, and categories with ctype
        /// above 1 are left alone. There is one confirmation, plus a second one when ledger or
        /// scheduled entries use the category; both default to Cancel (Button2).
        /// </summary>
        private void DeleteKomoku()
        {
            if (sysmode == 1) // 各種設定
            {
                M10.m10d.MsgBox("各種設定では、費目の削除はできません。\n環境設定から行なってください。",
                                                  MessageBoxButtons.OK,
                                                  MessageBoxIcon.Warning,
                                                  M10data.SoundItem.Talk_それはできないよ,
                                                  MessageBoxDefaultButton.Button1);
                return;
            }
            else
            {
                itemKomoku kkm = (itemKomoku)sssKomoku.ActiveRow.Tag;
                if ((int)kkm.ctype > 1)
                    return;

                string msg = "費目から『" + sssKomoku.Cells[sssKomoku.ActiveRowIndex, 1].Text + "』を削除します。"
                           + "\n付随する内訳と備考のリストも削除します。";

                var result = M10.m10d.MsgBox(msg,
                                                    MessageBoxButtons.OKCancel,
                                                    MessageBoxIcon.Question,
                                                    M10data.SoundItem.Talk_実行するよ,
                                                    MessageBoxDefaultButton.Button2);

                if (result == DialogResult.OK)
                {
                    if (M10.m10d.GetKakeiExists(kkm.komoku) || M10.m10d.GetMonAutoExists(kkm.komoku))
                    {
                        result = M10.m10d.MsgBox("『 " + kkm.komokuname + " 』が含まれる家計データがあります。\n家計データも削除します。",
                                                        MessageBoxButtons.OKCancel,
                                                        MessageBoxIcon.Question,
                                                        M10data.SoundItem.Talk_どうする,
                                                        MessageBoxDefaultButton.Button2);
                        if (result == DialogResult.Cancel)
                            return;
                    }
                    M10.m10d.DeleteKomoku(kkm.komoku, true);
                    // The row position is saved before disp_komoku rebuilds the sheet, so the
                    // cursor returns to the same row afterwards.
                    int row0 = sssKomoku.ActiveRowIndex;
                    disp_komoku(true);
                    sssKomoku.SetActiveCell(row0, 1);
                    komoku_detail();
                    SetSelectColor(sssKomoku, true, -1);

                    // Every successful delete of a category, account, e-money entry or card sets
                    // the "dsprowcheck" setting to "True".
                    M10.m10d.writeDef("dsprowcheck", "True");
                }

            }
        }

        /// <summary>
        /// Only rows with a name in column 1 are deleted. Rows that were never saved (null Tag) are
        /// only removed from the sheet.
        /// </summary>
        private void DeleteUtiwake()
        {

            if (sssUtiwake.Cells[sssUtiwake.ActiveRowIndex, 1].Text != "")
            {
                var result = M10.m10d.MsgBox("内訳リストから『" + sssUtiwake.Cells[sssUtiwake.ActiveRowIndex, 1].Text + "』を削除します。",
                                              MessageBoxButtons.OKCancel,
                                              MessageBoxIcon.Question,
                                              M10data.SoundItem.Talk_実行するよ,
                                              MessageBoxDefaultButton.Button2);
                if (result == DialogResult.Cancel)
                {
                    return;
                }


                if (sssUtiwake.ActiveRow.Tag != null)
                {
                    itemUtiwake utw0 = (itemUtiwake)sssUtiwake.ActiveRow.Tag;
                    // dsprow is the one-based display position, so sheet row 0 is sent as 1.
                    utw0.dsprow = sssUtiwake.ActiveRowIndex + 1;
                    M10.m10d.DeleteUtiwake(utw0);
                }

                sssUtiwake.RemoveRows(sssUtiwake.ActiveRowIndex, 1);
                // The sheet is padded back to 30 rows so there are always blank rows for new
                // entries.
                if (sssUtiwake.Rows.Count < 30)
                    sssUtiwake.Rows.Count = 30;

            }


        }
        private void DeleteMemo()
        {
            if (sssMemo.Cells[sssMemo.ActiveRowIndex, 0].Text != "")
            {
                // Unlike the other delete prompts, this confirmation defaults to OK (Button1).
                var result = M10.m10d.MsgBox("備考リストから『" + sssMemo.Cells[sssMemo.ActiveRowIndex, 0].Text + "』を削除します。",
                                              MessageBoxButtons.OKCancel,
                                              MessageBoxIcon.Question,
                                              M10data.SoundItem.Talk_実行するよ,
                                              MessageBoxDefaultButton.Button1);
                if (result == DialogResult.Cancel)
                    return;

                if (sssMemo.ActiveRow.Tag != null)
                {
                    itemMemo memo0 = (itemMemo)sssMemo.ActiveRow.Tag;
                    memo0.dsprow = sssMemo.ActiveRowIndex + 1;
                    M10.m10d.DeleteMemo(memo0);
                }
                sssMemo.RemoveRows(sssMemo.ActiveRowIndex, 1);
                if (sssMemo.Rows.Count < 30)
                    sssMemo.Rows.Count = 30;

            }
        }

        /// <summary>
        /// Deletes the selected account with up to three confirmations: the delete itself, then
        /// linked cards, then ledger or scheduled entries. It then removes the account, its ledger
        /// entries, each linked card with that card's entries, and the scheduled entries. Rows with
        /// no Tag are ignored, and deletion is refused in mode 1.
        /// </summary>
        private void DeleteBank()
        {
            if (sssBank.Rows[sssBank.ActiveRowIndex].Tag == null)
                return;

            if (sysmode == 1) // 各種設定
            {
                M10.m10d.MsgBox("各種設定では、口座の削除はできません。\n環境設定から行なってください。",
                                                  MessageBoxButtons.OK,
                                                  MessageBoxIcon.Warning,
                                                  M10data.SoundItem.Talk_それはできないよ,
                                                  MessageBoxDefaultButton.Button1);
                return;
            }
            else
            {

                itemBank bank0 = (itemBank)sssBank.Rows[sssBank.ActiveRowIndex].Tag;


                string msg = "口座から『" + bank0.bankname + "』を削除します。";

                var result = M10.m10d.MsgBox(msg,
                                                    MessageBoxButtons.OKCancel,
                                                    MessageBoxIcon.Question,
                                                    M10data.SoundItem.Talk_実行するよ,
                                                    MessageBoxDefaultButton.Button2);
                if (result == DialogResult.OK)
                {
                    // The linked-card table is read before anything is deleted and is reused by
                    // the loop after DeleteBank.
                    var dt1 = M10.m10d.getCardBankOnBankTable(bank0.bank);
                    if (dt1.Rows.Count > 0)
                    {
                        result = M10.m10d.MsgBox("『 " + bank0.bankname + " 』に関連したカードがあります。\nカードとその明細も削除します。",
                                                    MessageBoxButtons.OKCancel,
                                                    MessageBoxIcon.Question,
                                                    M10data.SoundItem.Talk_どうする,
                                                    MessageBoxDefaultButton.Button2);

                        if (result == DialogResult.Cancel)
                            return;
                    }
                    
                    if (M10.m10d.GetKakeiExists(bank0) || M10.m10d.GetMonAutoExists(bank0))
                    {
                        result = M10.m10d.MsgBox("『 " + bank0.bankname + " 』が含まれる家計データがあります。\n家計データも削除します。\n削除後は残高が変動します。\n削除しますがよろしいですか？",
                                                        MessageBoxButtons.OKCancel,
                                                        MessageBoxIcon.Question,
                                                        M10data.SoundItem.Talk_どうする,
                                                        MessageBoxDefaultButton.Button2);
                        if (result == DialogResult.Cancel)
                            return;
                    }

                    M10.m10d.DeleteBank(bank0);
                    M10.m10d.DeleteKakei(bank0);
                    foreach (DataRow dr0 in dt1.Rows)
                    {
                        // Each linked card is looked up by the code in its "card" column before
                        // its record and ledger entries are deleted.
                        itemBank bankcd = M10.m10d.getBank(Convert.ToInt32(dr0["card"]));
                        M10.m10d.DeleteCard(bankcd.bank);
                        M10.m10d.DeleteKakei(bankcd);
                    }
                    // The account's scheduled entries are deleted one by one by their "id".
                    DataTable dtMon = M10.m10d.GetMonAutoTable(bank0);
                    foreach (DataRow dr in dtMon.Rows)
                    {
                        M10.m10d.deleteMonAuto(Convert.ToInt32(dr["id"]));
                    }

                    disp_bank();
                    disp_card();
                    sssBank.SetActiveCell(sssBank.ActiveRowIndex, 1);
                    SetSelectColor(sssBank, true, -1);
                    M10.m10d.writeDef("dsprowcheck", "True");
                    // After the account, card and selection refresh, SetInitBankDisp runs last.
                    SetInitBankDisp();

                }
            }
        }
        /// <summary>
        /// Same flow as DeleteBank, applied to the e-money sheet and refreshed with disp_emoney.
        /// </summary>
        private void DeleteEmoney()
        {
            if (sssEmoney.Rows[sssEmoney.ActiveRowIndex].Tag == null)
                return;

            if (sysmode == 1) // 各種設定
            {
                M10.m10d.MsgBox("各種設定では、電子マネーの削除はできません。\n環境設定から行なってください。",
                                                  MessageBoxButtons.OK,
                                                  MessageBoxIcon.Warning,
                                                  M10data.SoundItem.Talk_それはできないよ,
                                                  MessageBoxDefaultButton.Button1);
                return;
            }
            else
            {

                itemBank bank0 = (itemBank)sssEmoney.Rows[sssEmoney.ActiveRowIndex].Tag;


                string msg = "電子マネーから『" + bank0.bankname + "』を削除します。";

                var result = M10.m10d.MsgBox(msg,
                                                    MessageBoxButtons.OKCancel,
                                                    MessageBoxIcon.Question,
                                                    M10data.SoundItem.Talk_実行するよ,
                                                    MessageBoxDefaultButton.Button2);
                if (result == DialogResult.OK)
                {
                    var dt1 = M10.m10d.getCardBankOnBankTable(bank0.bank);
                    if (dt1.Rows.Count > 0)
                    {
                        result = M10.m10d.MsgBox("『 " + bank0.bankname + " 』に関連したカードがあります。\nカードとその明細も削除します。",
                                                    MessageBoxButtons.OKCancel,
                                                    MessageBoxIcon.Question,
                                                    M10data.SoundItem.Talk_どうする,
                                                    MessageBoxDefaultButton.Button2);

                        if (result == DialogResult.Cancel)
                            return;
                    }

                    if (M10.m10d.GetKakeiExists(bank0)||M10.m10d.GetMonAutoExists(bank0))
                    {
                        result = M10.m10d.MsgBox("『 " + bank0.bankname + " 』が含まれる家計データがあります。\n家計データも削除します。\n削除後は残高が変動します。\n削除しますがよろしいですか？",
                                                        MessageBoxButtons.OKCancel,
                                                        MessageBoxIcon.Question,
                                                        M10data.SoundItem.Talk_どうする,
                                                        MessageBoxDefaultButton.Button2);
                        if (result == DialogResult.Cancel)
                            return;
                    }

                    M10.m10d.DeleteBank(bank0);
                    foreach (DataRow dr0 in dt1.Rows)
                    {
                        // As in DeleteBank, each linked card is deleted along with its ledger
                        // entries.
                        itemBank bankcd = M10.m10d.getBank(Convert.ToInt32(dr0["card"]));
                        M10.m10d.DeleteCard(bankcd.bank);
                        M10.m10d.DeleteKakei(bankcd);
                    }
                    M10.m10d.DeleteKakei(bank0);
                    DataTable dtMon = M10.m10d.GetMonAutoTable(bank0);
                    foreach (DataRow dr in dtMon.Rows)
                    {
                        M10.m10d.deleteMonAuto(Convert.ToInt32(dr["id"]));
                    }

                    disp_emoney();
                    disp_card();
                    sssEmoney.SetActiveCell(sssEmoney.ActiveRowIndex, 1);
                    SetSelectColor(sssEmoney, true, -1);
                    M10.m10d.writeDef("dsprowcheck", "True");
                    SetInitBankDisp();

                }
            }


        }
        /// <summary>
        /// Deletes the selected card, its ledger entries and its scheduled entries after
        /// confirmation. Rows with no Tag are ignored, and deletion is refused in mode 1.
        /// </summary>
        private void DeleteCard()
        {
            if (sssCard.Rows[sssCard.ActiveRowIndex].Tag == null)
                return;

            if (sysmode == 1) // 各種設定
            {
                M10.m10d.MsgBox("各種設定では、カードの削除はできません。\n環境設定から行なってください。",
                                                  MessageBoxButtons.OK,
                                                  MessageBoxIcon.Warning,
                                                  M10data.SoundItem.Talk_それはできないよ,
                                                  MessageBoxDefaultButton.Button1);
                return;
            }
            else
            {
                itemBank bank0 = (itemBank)sssCard.Rows[sssCard.ActiveRowIndex].Tag;
                string msg = "カードから『" + bank0.bankname + "』を削除します。";

                var result = M10.m10d.MsgBox(msg,
                                                    MessageBoxButtons.OKCancel,
                                                    MessageBoxIcon.Question,
                                                    M10data.SoundItem.Talk_実行するよ,
                                                    MessageBoxDefaultButton.Button2);

                if (result == DialogResult.OK)
                {
                    if (M10.m10d.GetKakeiExists(bank0)||M10.m10d.GetMonAutoExists(bank0))
                    {
                        result = M10.m10d.MsgBox("『 " + bank0.bankname + " 』が含まれる家計データがあります。\n家計データも削除します。\n削除後はこのカードの引落口座の残高が変動します。\n削除しますがよろしいですか？",
                                                        MessageBoxButtons.OKCancel,
                                                        MessageBoxIcon.Question,
                                                        M10data.SoundItem.Talk_どうする,
                                                        MessageBoxDefaultButton.Button2);
                        if (result == DialogResult.Cancel)
                            return;
                    }

                    // The card record is removed by its numeric id, while DeleteKakei and
                    // GetMonAutoTable take the whole itemBank.
                    M10.m10d.DeleteCard(bank0.bank);
                    M10.m10d.DeleteKakei(bank0);
                    DataTable dtMon = M10.m10d.GetMonAutoTable(bank0);
                    foreach (DataRow dr in dtMon.Rows)
                    {
                        M10.m10d.deleteMonAuto(Convert.ToInt32(dr["id"]));
                    }

                    disp_card();
                    sssCard.SetActiveCell(sssCard.ActiveRowIndex, 1);
                    SetSelectColor(sssCard, true, -1);
                    // The detail pane is refreshed after the card list is rebuilt, so it shows the
                    // newly active row.
                    disp_carddetail();
                    M10.m10d.writeDef("dsprowcheck", "True");
                    SetInitBankDisp();

                }
            }
        }

        /// <summary>
        /// Removes the active row of the selected card's account periods and recalculates the card.
        /// </summary>
        private void DeleteCardBank()
        {
            // Nothing is done when the last row with data is row 0.
            if (sssCardBank.GetLastNonEmptyRow(NonEmptyItemFlag.Data) == 0)
                return;
            // Nothing is done when the selected card row has no itemBank tag.
            itemBank bank0 = (itemBank)sssCard.ActiveRow.Tag;
            if (bank0 == null)
                return;

            int r = sssCardBank.ActiveRowIndex;
            if (sssCardBank.Rows[r].Tag != null)
            {
                int tag;
                // Removing the first period is refused when ExistCardKakei finds ledger data for
                // the card up to the next row's start date; the message asks to change the account
                // instead.
                if (r == 0)
                {
                    //家計簿に入力データが存在する時は削除を許さない
                    DateTime dt = (DateTime)sssCardBank.Cells[r + 1, 0].Value;
                    if (M10.m10d.ExistCardKakei(bank0.bank, dt))
                    {
                        M10.m10d.MsgBox("対象の期間に含まれる家計データがあります。\n削除ではなく、引落口座の指定を変更してください。",
                                                        MessageBoxButtons.OK,
                                                        MessageBoxIcon.Warning,
                                                        M10data.SoundItem.Talk_それはできないよ,
                                                        MessageBoxDefaultButton.Button1);
                        return;
                    }

                }
                tag = (int)sssCardBank.Rows[r].Tag;
                // Only rows that have a record key are deleted from the store; unsaved rows are
                // just dropped from the sheet.
                M10.m10d.DeleteCardBank(tag);
            }
            sssCardBank.Rows.Remove(r, 1);
            M10.m10d.MsgBoard("カード明細再集計中", MessageBoxIcon.Information, M10data.SoundItem.Talk_ちょっと待ってね, 2000, true);
            // The card is recalculated even when only an unsaved row was removed.
            if (M10.m10d.CardBankRecalc(bank0.bank))
                M10.m10d.MsgBox("再集計で異常がありました。", MessageBoxButtons.OK, MessageBoxIcon.Error, M10data.SoundItem.Talk_ええーん, MessageBoxDefaultButton.Button1);
            // Adding one row back keeps the sheet's row count the same after the removal.
            sssCardBank.Rows.Count++;
        }
    }
}
