/*
 * Settings-form handlers that validate grid rows, write option controls straight into the shared
 * M10.m10d object, and delete records after confirmation. ssAct, set in act_Enter to whichever
 * spread last got focus, is where the validators restart editing and where the edit and delete
 * buttons act. editcancel is set by ssKomoku_EditModeOff and read by ssKomoku_LeaveCell. _colorH
 * and _colorS are saved by the two strip painters and read by the other strip's mouse handler, so
 * each click keeps the other axis. sysmode 1 blocks some tabs and the item and account deletions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using C1.Win.C1Report;
using C1.C1Preview;
using C1.Win.C1FlexGrid;
using M10data;
using Microsoft.Toolkit;

namespace mom10
{
    public partial class frmSystem : Form
    {
        /// <summary>
        /// Checks and saves the active row of an account sheet: column 0 is the enabled flag, 1 the
        /// name, 2 the short name, 3 the start date, 4 the start balance and 5 the memo. Returns
        /// true when the row is rejected and editing is reopened. Returns false when the row is
        /// saved, blanked or left incomplete. The saved display order is r + 1 + addRow, so row
        /// index 2 with addRow 3 stores 6.
        /// </summary>
        private bool ss_OriginalValidate(SheetView sss, int addRow)
        {
            SheetView s = sss;
            int r = s.ActiveRowIndex;
            // err doubles as the column index to reactivate: 1 for the name, 2 for the short name.
            int err = 0;
            string str = s.Cells[r, 1].Text.Trim();
            string str2 = s.Cells[r, 2].Text.Trim();
            // The reserved word is refused in either column. The name column is checked first, so
            // it wins when both hold it.
            if (str == "現金")
            {
                err = 1;
            }
            else if (str2 == "現金")
            {
                err = 2;
            }
            if (err > 0)
            {
                M10.m10d.MsgBox("『現金』という名前は使えません", MessageBoxButtons.OK, MessageBoxIcon.Warning, SoundItem.Talk_それはできないよ);
                // The bad cell is cleared and editing restarts on ssAct, the spread that last had
                // focus, so the user stays on the field.
                s.SetActiveCell(r, err);
                s.Cells[r, err].Text = "";
                ssAct.Focus();
                ssAct.StartCellEditing(null, false);
                return true;
            }
            err = 0;
            if (str == "-")
            {
                err = 1;
            }
            else if (str2 == "-")
            {
                err = 2;
            }
            if (err > 0)
            {
                M10.m10d.MsgBox("『-』という名前は使えません", MessageBoxButtons.OK, MessageBoxIcon.Warning, SoundItem.Talk_それはできないよ);
                s.SetActiveCell(r, err);
                s.Cells[r, err].Text = "";
                ssAct.Focus();
                ssAct.StartCellEditing(null, false);
                return true;
            }
            // A short name with no full name is refused. The prompt is built from the current
            // tab's caption, so the same check serves each tab.
            if (str == "" && str2 != "")
            {
                M10.m10d.MsgBox(tabSystem.SelectedTab.Text + "名を設定してください。", MessageBoxButtons.OK, MessageBoxIcon.Warning, SoundItem.Talk_指定してね);
                s.SetActiveCell(r, 1);
                ssAct.Focus();
                ssAct.StartCellEditing(null, false);
                return true;
            }
            // Derives a missing short name. Names of 10 characters or fewer are copied as is. A
            // longer name has the listed words abbreviated and is then cut to 10: a 13-character
            // name containing 信用金庫 drops two to 11, then keeps its first 10.
            if (str != "" && str2 == "")
            {
                str2 = str;
                if (str.Length > 10)
                {
                    str2 = str.Replace("銀行", "銀");
                    str2 = str2.Replace("信用金庫", "信金");
                    str2 = str2.Replace("信用組合", "信組");
                    if (str2.Length > 10)
                    {
                        str2 = str2.Substring(0, 10);
                    }
                }
            }
            // A fully blank row that was never saved (null Tag) is removed, and the row count is
            // bumped back so the grid keeps its size. A saved row is left alone, and false lets
            // the cursor move on.
            if (str == "" && str2 == "")
            {
                if (s.Rows[r].Tag == null)
                {
                    s.Rows.Remove(s.ActiveRowIndex, 1);
                    s.Rows.Count++;
                }
                return false;
            }
            // Writes the derived short name back so it shows in the grid and is the Value read
            // when the record is built.
            s.Cells[r, 2].Text = str2;
            // Only the first match is compared. A match is a duplicate unless this row's saved
            // record has the same bank key, so an unsaved row that matches anything is refused.
            DataTable dt = M10.m10d.getBankTable(str2);
            if (dt.Rows.Count > 0)
            {
                itemBank cb = new itemBank();
                bool any = true;
                if (s.Rows[r].Tag != null && ((itemBank)s.Rows[r].Tag).bank == (int)dt.Rows[0]["bank"])
                {
                    any = false;
                }
                if (any)
                {
                    M10.m10d.MsgBoard("同じ略称名が口座・電子マネー・カードの設定ですでに使われています。\n略称名を変更してください｡", MessageBoxIcon.Warning, SoundItem.Talk_それはできないよ, 2000);
                    s.SetActiveCell(r, 2);
                    ssAct.Focus();
                    ssAct.StartCellEditing(null, false);
                    return true;
                }
            }
            // A missing start date or balance moves focus to that cell with no message.
            if (s.Cells[r, 3].Text == "")
            {
                err = 3;
                s.SetActiveCell(r, err);
                s.Cells[r, err].Text = "";
                ssAct.Focus();
                ssAct.StartCellEditing(null, false);
                return true;
            }
            if (s.Cells[r, 4].Text == "")
            {
                err = 4;
                s.SetActiveCell(r, err);
                s.Cells[r, err].Text = "";
                ssAct.Focus();
                ssAct.StartCellEditing(null, false);
                return true;
            }
            if (str != "" && str2 != "" && s.Cells[r, 3].Text != "" && s.Cells[r, 4].Text != "")
            {
                // Reusing the row's existing itemBank makes WriteBank update that record; an
                // unsaved row gets a fresh one.
                itemBank b = new itemBank();
                if (s.Rows[r].Tag != null)
                {
                    b = (itemBank)s.Rows[r].Tag;
                }
                // These are unboxing casts, so a null or differently typed cell value throws here.
                b.enable = (bool)s.Cells[r, 0].Value;
                b.bankname = (string)s.Cells[r, 1].Value;
                b.bankname2 = (string)s.Cells[r, 2].Value;
                b.startday = (DateTime)s.Cells[r, 3].Value;
                b.startmoney = Convert.ToInt64(s.Cells[r, 4].Value);
                b.memo = s.Cells[r, 5].Text;
                b.bank2 = 0;
                b.dsprow = r + 1 + addRow;
                // The key from WriteBank is stored in the row Tag, so a later check of this row
                // passes the duplicate test and updates the same record.
                b.bank = M10.m10d.WriteBank(b);
                s.Rows[r].Tag = b;
                SetInitBankDisp();
            }
            return false;
        }

        private void ssBank_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            setButtonDisp();
        }

        private void nmeTax1_ValueChanged(object sender, EventArgs e)
        {
            // The spinner holds a percentage and is stored as a fraction, so 8 becomes 0.08.
            M10.m10d.Tax1 = Convert.ToDouble(nmeTax1.Value) / 100;
        }

        private void nmeTax2_ValueChanged(object sender, EventArgs e)
        {
            M10.m10d.Tax2 = Convert.ToDouble(nmeTax2.Value) / 100;
        }

        private void cmbTaxMode_SelectionChangeCommitted(object sender, EventArgs e)
        {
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
            // The combo index is 0-based and the stored setting is 1-based, so index 5 is stored
            // as 6.
            M10.m10d.Bonus1 = cmbBonus1.SelectedIndex + 1;
        }

        private void cmbBonus2_SelectionChangeCommitted(object sender, EventArgs e)
        {
            M10.m10d.Bonus2 = cmbBonus2.SelectedIndex + 1;
        }

        private void cmbBootMode_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The combo items must be MainModeNum values or this cast throws.
            M10.m10d.BootMainMode = (MainModeNum)cmbBootMode.SelectedItem;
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
        /// Owner-draws the color list: each item is filled with the color at the same index in
        /// colorsetcolor and labelled in black, vertically centred. With a bounds height of 20 and
        /// a text height of 14, yDes is 3. An index below zero draws only the default background.
        /// </summary>
        private void cmbColor_DrawItem(object sender, DrawItemEventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (e.Index < 0)
            {
                e.DrawBackground();
            }
            else
            {
                // The stored int is rebuilt with alpha forced to 255 so the swatch is always
                // opaque.
                using (SolidBrush b = new SolidBrush(Color.FromArgb(255,
                    Color.FromArgb(M10.m10d.colorsetcolor[e.Index]))))
                {
                    e.Graphics.FillRectangle(b, e.Bounds);
                }
                string text = (string)combo.Items[e.Index];
                float yDes = (e.Bounds.Height - e.Graphics.MeasureString(text, combo.Font).Height) / 2;
                using (SolidBrush b = new SolidBrush(Color.Black))
                {
                    // When the item's state color differs from the combo's, as for a highlighted
                    // item, the text is drawn twice one pixel apart, which thickens it.
                    if (combo.ForeColor != e.ForeColor)
                    {
                        e.Graphics.DrawString(text, combo.Font,
                            b, e.Bounds.X + 2, e.Bounds.Y + yDes);
                    }
                    e.Graphics.DrawString(text, combo.Font,
                        b, e.Bounds.X + 1, e.Bounds.Y + yDes);
                }
            }
            e.DrawFocusRectangle();
        }

        private void btnColorIni_Click(object sender, EventArgs e)
        {
            // Clearing the selection first makes SelectedIndexChanged return early, so the old
            // choice is not rebuilt over the defaults.
            cmbColor.SelectedIndex = -1;
            M10.m10d.SetInitColor();
            dispColorset();
        }

        private void cmbColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbColor.SelectedIndex < 0)
            {
                return;
            }
            int hue;
            int color;
            int intencity;
            // Only hue and saturation of the chosen preset are passed to MakeColorSet; the value
            // component is dropped.
            M10.RGB2HSV(M10.m10d.colorsetcolor[cmbColor.SelectedIndex], out hue, out color, out intencity);
            M10.m10d.MakeColorSet(hue, color);
            dispColorset();
        }

        /// <summary>
        /// Paints the hue strip by mapping each column x to hue x * 380 / width at full saturation
        /// and value. The marker goes at H * width / 380, so with width 190 a hue of 100 lands at x
        /// 50. H is saved in _colorH for saturation clicks.
        /// </summary>
        private void drawColorH(Color rgb0)
        {
            Bitmap bmpH = new Bitmap(picColorH.Width, picColorH.Height);
            Graphics g1 = Graphics.FromImage(bmpH);
            int lenH = picColorH.Height;
            int rgb;
            int H;
            int S;
            int V;

            // 色相軸の表示
            M10.RGB2HSV(rgb0.ToArgb(), out H, out S, out V);
            for (int i = 0; i < picColorH.Width; i++)
            {
                rgb = M10.HSV2RGB(i * 380 / picColorH.Width, 255, 255);
                Pen p = new Pen(Color.FromArgb(255,
                    Color.FromArgb(rgb)), 1.0f);
                // Each column is drawn from y 3 to height - 4, leaving a margin at the top and
                // bottom.
                g1.DrawLine(p, i, 3, i, lenH - 4);
                p.Dispose();
            }
            g1.Dispose();
            // The old bitmap is disposed only after the new one is assigned, so the picture box
            // never shows a disposed image.
            Image oldH = picColorH.Image;
            picColorH.Image = bmpH;
            if (oldH != null)
            {
                oldH.Dispose();
            }

            // Parenting the marker to the strip makes its Location relative to the strip.
            picColorHv.Parent = picColorH;
            picColorHv.Location = new Point((H * picColorH.Width / 380), 0);
            _colorH = H;
        }

        // 彩度・明度軸の表示
        private void drawColrV(Color rgb0)
        {
            Bitmap bmpV = new Bitmap(picColorS.Width, picColorS.Height);
            Graphics g2 = Graphics.FromImage(bmpV);
            int lenV = picColorS.Height;
            int rgb;
            int H;
            int S;
            int V;

            // Only the hue of rgb0 is used for the strip colors; its saturation only places the
            // marker.
            M10.RGB2HSV(rgb0.ToArgb(), out H, out S, out V);
            // The strip covers saturation 0 to 127, so higher values are clamped and the marker
            // sits at the right edge.
            if (S > 127)
            {
                S = 127;
            }
            for (int i = 0; i < picColorS.Width; i++)
            {
                // V is reused as the column's saturation, x * 127 / width: with width 254, x 127
                // gives 63. The value argument is fixed at 255.
                V = i * 127 / picColorS.Width;
                if (V > 127)
                {
                    V = 127;
                }
                rgb = M10.HSV2RGB(H, V, 255);
                Pen p = new Pen(Color.FromArgb(255,
                    Color.FromArgb(rgb)), 1.0f);
                g2.DrawLine(p, i, 3, i, lenV - 4);
                p.Dispose();
            }
            g2.Dispose();
            Image oldV = picColorS.Image;
            picColorS.Image = bmpV;
            if (oldV != null)
            {
                oldV.Dispose();
            }

            picColorSv.Parent = picColorS;
            // The marker is placed by the inverse mapping, and S is kept in _colorS for hue
            // clicks.
            picColorSv.Location = new Point((S * picColorS.Width / 127), 0);
            _colorS = S;
        }

        // 大項目の色見本表示
        private void dispColorset()
        {
            // The four sample rows show the four derived colors. Both strips are redrawn from
            // HeadColor, so their markers follow the head color.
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

        private void picColorH_MouseUp(object sender, MouseEventArgs e)
        {
            // A click x is scaled back to hue, so with width 190, x 50 gives 100. It is combined
            // with the saturation saved by the last strip draw.
            int h0 = e.X * 380 / picColorH.Width;
            M10.m10d.MakeColorSet(h0, _colorS);
            dispColorset();
        }

        private void picColorS_MouseUp(object sender, MouseEventArgs e)
        {
            // A click x is scaled to saturation 0 to 127, keeping the hue saved by the last
            // hue-strip draw.
            int s0 = e.X * 127 / picColorS.Width;
            M10.m10d.MakeColorSet(_colorH, s0);
            dispColorset();
        }

        private void tabSystem_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // beforetab records the requested tab even when the switch is then cancelled.
            beforetab = e.TabPageIndex;
            // sysmode 1 blocks tabs 0, 2, 3, 4 and 7.
            if (sysmode == 1)
            {
                switch (e.TabPageIndex)
                {
                    case 0:
                    case 2:
                    case 3:
                    case 4:
                    case 7:
                        e.Cancel = true;
                        break;
                }
            }
            // While errtab is 0 or more, every tab switch is refused.
            if (errtab >= 0)
            {
                e.Cancel = true;
            }
        }

        private void txtCardName_TextChanged(object sender, EventArgs e)
        {

        }

        private void txtCardName2_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The cut-off, month and calculation combos and the memo box all route to
        /// CardDetailChange.
        /// </summary>
        private void cmbCut_SelectedIndexChanged(object sender, EventArgs e)
        {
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
            // Changes are ignored while the selected card row has no saved record.
            if (sssCard.ActiveRow.Tag == null) return;
            setCardBank(sssCardBank.ActiveRowIndex);
        }

        /// <summary>
        /// Saves row r of the card-to-bank grid: column 0 is the start date and column 1 the bank
        /// id. The row Tag holds the link key, or 0 for a new link. The caller passes
        /// ActiveRowIndex, so the active-row test and Rows[r] refer to the same row.
        /// </summary>
        private void setCardBank(int r)
        {
            itemBank b = (itemBank)sssCard.ActiveRow.Tag;
            if (b == null)
            {
                b = new itemBank();
            }
            int cb;
            if (sssCardBank.ActiveRow.Tag == null)
            {
                cb = 0;
            }
            else
            {
                cb = (int)sssCardBank.Rows[r].Tag;
            }
            // A cleared date is refused and restored from the cell Tag, where checkCardbank kept
            // the last date. Nothing is written.
            if (sssCardBank.Cells[r, 0].Value == null)
            {
                M10.m10d.MsgBoard("日付が不正です", MessageBoxIcon.Warning, SoundItem.Talk_それはできないよ, 2000);
                sssCardBank.Cells[r, 0].Value = sssCardBank.Cells[r, 0].Tag;
                return;
            }
            int iCard = b.bank;
            int iBank = Convert.ToInt32(sssCardBank.Cells[r, 1].Value);
            DateTime sDate = (DateTime)sssCardBank.Cells[r, 0].Value;
            // The returned key is stored in the row Tag, so a later edit of this row passes it
            // back as cb.
            cb = M10.m10d.WriteCardBank(cb, iCard, sDate, iBank);
            sssCardBank.ActiveRow.Tag = (Object)cb;
            Cursor.Current = Cursors.WaitCursor;
            // A true result from the recalculation is reported as an error. The wait cursor covers
            // only this step.
            if (M10.m10d.CardBankRecalc(iCard))
            {
                M10.m10d.MsgBox("再集計で異常がありました。", MessageBoxButtons.OK, MessageBoxIcon.Error, SoundItem.Talk_ええーん);
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Fills defaults before a card-bank row is edited. The bank is filled first because a
        /// first-row date is taken from that bank's start day. A later row takes the previous row's
        /// date plus one day, so 31 March gives 1 April. The date is also stored in the cell Tag as
        /// the value to restore.
        /// </summary>
        private void checkCardbank()
        {
            int r = sssCardBank.ActiveRowIndex;
            if (sssCardBank.Cells[r, 1].Text == "")
            {
                ComboBoxCellType type = (ComboBoxCellType)sssCardBank.Columns[1].CellType;
                // An empty bank cell gets the first entry in the combo cell type's ItemData list.
                sssCardBank.Cells[r, 1].Value = type.ItemData[0];
            }
            if (sssCardBank.Cells[r, 0].Text == "")
            {
                DateTime d;
                if (r == 0)
                {
                    d = M10.m10d.getBank(Convert.ToInt32(sssCardBank.Cells[r, 1].Value)).startday;
                }
                else
                {
                    d = (DateTime)sssCardBank.Cells[r - 1, 0].Value;
                    d = d.AddDays(1);
                }
                sssCardBank.Cells[r, 0].Value = d;
                sssCardBank.Cells[r, 0].Tag = d;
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

        private void txtCardName_Leave(object sender, EventArgs e)
        {
            string name = txtCardName.Text;
            // Fills the card's short name from the first 10 characters, only when it is empty;
            // unlike account names, no words are abbreviated.
            if (txtCardName2.Text == "" && name != "")
            {
                if (name.Length > 10)
                {
                    name = name.Substring(0, 10);
                }
                txtCardName2.Text = name;
            }
            CardDetailChange();
        }

        private void ssKomoku_EditModeOff(object sender, EventArgs e)
        {
            // The result is kept in editcancel so ssKomoku_LeaveCell can refuse to leave the cell.
            editcancel = ssKomokuValidate();
        }

        private void act_Leave(object sender, EventArgs e)
        {
            SetSelectColor(ssAct.ActiveSheet, false);
        }

        private void act_Enter(object sender, EventArgs e)
        {
            // The entered spread becomes ssAct. The width handler is removed before it is added so
            // repeated focus never attaches it twice.
            ssAct = (FpSpread)sender;
            ssAct.ColumnWidthChanged -= ss_ColumnWidthChanged;
            ssAct.ColumnWidthChanged += ss_ColumnWidthChanged;
            SetSelectColor(ssAct.ActiveSheet, true);
        }

        private void ssKomoku_Leave(object sender, EventArgs e)
        {
            SetSelectColor(sssKomoku, false);
        }

        private void ssKomoku_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Checks the edited item name on the active row and returns true to keep the user in the
        /// cell. Row 0 is not edited; the cursor moves to row 1. The record is reloaded by its key
        /// to compare against the stored name. Types beyond draw are skipped.
        /// </summary>
        private bool ssKomokuValidate()
        {
            bool err = false;
            if (sssKomoku.ActiveRowIndex == 0)
            {
                sssKomoku.SetActiveCell(1, 1);
                komoku_detail();
            }
            itemKomoku key = (itemKomoku)sssKomoku.Rows[sssKomoku.ActiveRowIndex].Tag;
            key = M10.m10d.getKomoku(key.komoku);
            if (key.ctype > KomokuType.draw)
            {
                return false;
            }
            if (sssKomoku.Cells[sssKomoku.ActiveRowIndex, 1].Text == "")
            {
                // An empty name on a placeholder item deletes the record and its row. An empty
                // name on a named item is an error.
                if (key.komokuname == "NoName")
                {
                    M10.m10d.DeleteKomoku(key.komoku);
                    sssKomoku.RemoveRows(sssKomoku.ActiveRowIndex, 1);
                    SetSelectColor(sssKomoku);
                }
                else
                {
                    M10.m10d.MsgBoard("費目名がありません。", MessageBoxIcon.Warning, SoundItem.Talk_指定してね, 2000);
                    err = true;
                }
                return err;
            }
            if (key.komokuname != sssKomoku.ActiveCell.Text)
            {
                itemKomoku key2 = M10.m10d.getKomoku(sssKomoku.ActiveCell.Text, 0);
                // A zero key from the lookup means no item has that name. Any other key is a
                // duplicate, so the rename is refused.
                if (key.komoku != key2.komoku && key2.komoku != 0)
                {
                    M10.m10d.MsgBoard("費目名が重複しています。",
                        MessageBoxIcon.Warning, SoundItem.Talk_それはできないよ, 2000);
                    return true;
                }
                key.komokuname = sssKomoku.ActiveCell.Text;
                M10.m10d.UpdateKomoku(key);
                sssKomoku.Rows[sssKomoku.ActiveRowIndex].Tag = key;
            }
            return err;
        }

        private void ssKomoku_LeaveCell(object sender, LeaveCellEventArgs e)
        {
            // Cancels leaving the cell and reopens the editor while the last check failed.
            e.Cancel = editcancel;
            if (editcancel)
            {
                ssKomoku.StartCellEditing(null, false);
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            ssAct.StartCellEditing(null, false);
            return;
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            // Routes the delete button by the active spread's Name; any other name does nothing.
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
        /// Deletes the active item after confirmation. It is blocked in sysmode 1 and does nothing
        /// for types beyond draw. A second confirmation appears only when household or monthly-auto
        /// data uses the item.
        /// </summary>
        private void DeleteKomoku()
        {
            if (sysmode == 1)
            {
                M10.m10d.MsgBox("各種設定では、費目の削除はできません。\n環境設定から行なってください。",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, SoundItem.Talk_それはできないよ);
                return;
            }
            itemKomoku key = (itemKomoku)sssKomoku.ActiveRow.Tag;
            if (key.ctype > KomokuType.draw)
            {
                return;
            }
            string strMsg = "費目から『" + sssKomoku.Cells[sssKomoku.ActiveRowIndex, 1].Text + "』を削除します。\n" +
                "付随する内訳と備考のリストも削除します。";
            if (M10.m10d.MsgBox(strMsg, MessageBoxButtons.OKCancel,
                MessageBoxIcon.Question, SoundItem.Talk_実行するよ, MessageBoxDefaultButton.Button2) == DialogResult.OK)
            {
                // The non-short-circuit | runs both existence checks.
                if (M10.m10d.GetKakeiExists(key.komoku) | M10.m10d.GetMonAutoExists(key.komoku))
                {
                    strMsg = "『 " + key.komokuname +  " 』が含まれる家計データがあります。\n" +
                        "家計データも削除します。";
                    if (M10.m10d.MsgBox(strMsg, MessageBoxButtons.OKCancel, MessageBoxIcon.Question,
                        SoundItem.Talk_どうする, MessageBoxDefaultButton.Button2) == DialogResult.Cancel)
                    {
                        return;
                    }
                }
                M10.m10d.DeleteKomoku(key.komoku, true);
                int r = sssKomoku.ActiveRowIndex;
                // The list is redrawn, then the same row index is reselected, so the cursor lands
                // on the next item. The dsprowcheck setting is then written as True.
                disp_komoku(true);
                sssKomoku.SetActiveCell(r, 1);
                komoku_detail();
                SetSelectColor(sssKomoku);
                M10.m10d.writeDef("dsprowcheck", "True");
            }
        }

        /// <summary>
        /// Removes the active breakdown row only if its name cell is not empty. A row without a Tag
        /// is removed from the grid only. Before deleting, the record's dsprow is set to the
        /// 1-based row, and the grid is kept at 30 rows or more.
        /// </summary>
        private void DeleteUtiwake()
        {
            if (sssUtiwake.Cells[sssUtiwake.ActiveRowIndex, 1].Text != "")
            {
                string strMsg = "内訳リストから『" + sssUtiwake.Cells[sssUtiwake.ActiveRowIndex, 1].Text + "』を削除します。";
                if (M10.m10d.MsgBox(strMsg, MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question, SoundItem.Talk_実行するよ, MessageBoxDefaultButton.Button2) == DialogResult.Cancel)
                {
                    return;
                }
                if (sssUtiwake.ActiveRow.Tag != null)
                {
                    itemUtiwake key = (itemUtiwake)sssUtiwake.ActiveRow.Tag;
                    key.dsprow = sssUtiwake.ActiveRowIndex + 1;
                    M10.m10d.DeleteUtiwake(key);
                }
                sssUtiwake.RemoveRows(sssUtiwake.ActiveRowIndex, 1);
                if (sssUtiwake.Rows.Count < 30)
                {
                    sssUtiwake.Rows.Count = 30;
                }
            }
        }

        /// <summary>
        /// Works like DeleteUtiwake, but the name is in column 0.
        /// </summary>
        private void DeleteMemo()
        {
            if (sssMemo.Cells[sssMemo.ActiveRowIndex, 0].Text != "")
            {
                string strMsg = "備考リストから『" + sssMemo.Cells[sssMemo.ActiveRowIndex, 0].Text + "』を削除します。";
                if (M10.m10d.MsgBox(strMsg, MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question, SoundItem.Talk_実行するよ) == DialogResult.Cancel)
                {
                    return;
                }
                if (sssMemo.ActiveRow.Tag != null)
                {
                    itemMemo key = (itemMemo)sssMemo.ActiveRow.Tag;
                    key.dsprow = sssMemo.ActiveRowIndex + 1;
                    M10.m10d.DeleteMemo(key);
                }
                sssMemo.RemoveRows(sssMemo.ActiveRowIndex, 1);
                if (sssMemo.Rows.Count < 30)
                {
                    sssMemo.Rows.Count = 30;
                }
            }
        }

        /// <summary>
        /// Deletes a saved account after up to three confirmations: the account, linked cards if
        /// any exist, and household data if any exists. Rows never saved are ignored, and sysmode 1
        /// blocks it.
        /// </summary>
        private void DeleteBank()
        {
            if (sssBank.Rows[sssBank.ActiveRowIndex].Tag == null)
            {
                return;
            }
            if (sysmode == 1)
            {
                M10.m10d.MsgBox("各種設定では、口座の削除はできません。\n環境設定から行なってください。",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, SoundItem.Talk_それはできないよ);
                return;
            }
            itemBank key = (itemBank)sssBank.Rows[sssBank.ActiveRowIndex].Tag;
            string strMsg = "口座から『" + key.bankname + "』を削除します。";
            if (M10.m10d.MsgBox(strMsg, MessageBoxButtons.OKCancel,
                MessageBoxIcon.Question, SoundItem.Talk_実行するよ, MessageBoxDefaultButton.Button2) == DialogResult.OK)
            {
                // The linked-card table fetched here is reused below to delete each card and its
                // household records.
                DataTable dt = M10.m10d.getCardBankOnBankTable(key.bank);
                if (dt.Rows.Count > 0)
                {
                    strMsg = "『 " + key.bankname + " 』に関連したカードがあります。\n" +
                        "カードとその明細も削除します。";
                    if (M10.m10d.MsgBox(strMsg, MessageBoxButtons.OKCancel, MessageBoxIcon.Question,
                        SoundItem.Talk_どうする, MessageBoxDefaultButton.Button2) == DialogResult.Cancel)
                    {
                        return;
                    }
                }
                if (M10.m10d.GetKakeiExists(key) | M10.m10d.GetMonAutoExists(key))
                {
                    strMsg = "『 " + key.bankname + " 』が含まれる家計データがあります。\n" +
                        "家計データも削除します。\n" +
                        "削除後は残高が変動します。\n" +
                        "削除しますがよろしいですか？";
                    if (M10.m10d.MsgBox(strMsg, MessageBoxButtons.OKCancel, MessageBoxIcon.Question,
                        SoundItem.Talk_どうする, MessageBoxDefaultButton.Button2) == DialogResult.Cancel)
                    {
                        return;
                    }
                }
                // The account and its household data are removed first, then each linked card with
                // its data, then every monthly-auto entry that refers to the account.
                M10.m10d.DeleteBank(key);
                M10.m10d.DeleteKakei(key);
                foreach (DataRow cardrow in dt.Rows)
                {
                    itemBank card = M10.m10d.getBank(Convert.ToInt32(cardrow["card"]));
                    M10.m10d.DeleteCard(card.bank);
                    M10.m10d.DeleteKakei(card);
                }
                foreach (DataRow monautorow in M10.m10d.GetMonAutoTable(key).Rows)
                {
                    M10.m10d.deleteMonAuto(Convert.ToInt32(monautorow["id"]));
                }
                // Both grids are redrawn because deleting an account can remove cards.
                disp_bank();
                disp_card();
                sssBank.SetActiveCell(sssBank.ActiveRowIndex, 1);
                SetSelectColor(sssBank);
                M10.m10d.writeDef("dsprowcheck", "True");
                SetInitBankDisp();
            }
        }
    }
}
