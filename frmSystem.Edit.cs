/*
 * Manages edits on the system settings form. It inserts rows into the item (費目), breakdown, memo,
 * bank, e-money and card sheets, writes each new record through m10d, and for most inserts sets
 * the "dsprowcheck" definition to "True". Product-name (品名) and shop sheets save a row on each
 * change, and their cell-leave handlers enforce required and unique names. Date and calculator
 * side buttons write their popup result into the cell and then call the matching sheet's Change
 * handler by hand. SetSelectColor paints the active row for all of these paths, and
 * ss_OriginalValidate holds the naming and duplicate rules for account-type rows before they are
 * saved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

// FarPoint名前空間
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

using static mom10.M10;
using static mom10.M10data;

namespace mom10
{
    public partial class frmSystem : System.Windows.Forms.Form
    {
        /// <summary>
        /// Whites out every cell, then colours one row. A focused sheet shows cyan. An unfocused
        /// sheet shows yellow only when its SheetName is "Komoku" or "Card", so those two sheets
        /// keep their selection visible after losing focus; every other sheet returns to white.
        /// </summary>
        private void SetSelectColor(SheetView ss, bool onFocus,int row=-1)
        {
            // -1 means "use the active row". The LeaveCell handlers pass e.NewRow instead, so the
            // destination row is painted before it becomes active.
            if (row == -1) row = ss.ActiveRowIndex;
            // Clearing the whole sheet first means only one row stays highlighted after the
            // selection moves.
            ss.Cells[0, 0, ss.RowCount - 1, ss.ColumnCount - 1].BackColor = Color.White;
            ss.Cells[row, 0, row, ss.ColumnCount - 1].BackColor = onFocus ? Color.Cyan : (ss.SheetName == "Komoku" || ss.SheetName == "Card")?Color.Yellow : Color.White;
        }

        // 費目データを挿入する
        private void InsertKomoku()
        {
            // The insert position is never above row 1. An active row of 0 or less is moved to 1
            // before the Tag is read and the row is added.
            var row = sssKomoku.ActiveRowIndex;
            if (row <= 0)
            {
                row = 1;
                sssKomoku.ActiveRowIndex=row;
            }
            // The active row's Tag holds its itemKomoku. Its ctype decides the type of the new
            // item and which limit applies.
            itemKomoku kmk = (itemKomoku)sssKomoku.Rows[row].Tag;
            itemKomoku.Ctype ct = kmk.ctype;
            // On account-related (ACCOUT, ACCIN, ACCEX) and CHARGE rows, nothing is inserted. A
            // warning sound plays and no row is added.
            if(kmk.ctype == itemKomoku.Ctype.ACCOUT || kmk.ctype == itemKomoku.Ctype.ACCIN || kmk.ctype == itemKomoku.Ctype.ACCEX 
                || kmk.ctype == itemKomoku.Ctype.CHARGE)
            {
                M10.m10d.MsgBox("", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, SoundItem.Talk_それはできないよ);
                return;
            }
            // Inserting on a SUBOUT row creates an INCOME item, and on a SUBMOVE row an EXPENSE
            // item. Other types keep their own ctype.
            if (kmk.ctype == itemKomoku.Ctype.SUBOUT) ct = itemKomoku.Ctype.INCOME;
            if (kmk.ctype == itemKomoku.Ctype.SUBMOVE) ct = itemKomoku.Ctype.EXPENSE;
            // The list is used only for its length, as a count of existing items of the target
            // type.
            var list= M10.m10d.getKomokuList(0, ct);
            if (ct== itemKomoku.Ctype.INCOME)
            {
                // With 20 income items already present the insert stops before any row is added,
                // so the sheet and data stay unchanged.
                if(list.Length >= 20)
                {
                    M10.m10d.MsgBox("収入費目は２０個までです。",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation, SoundItem.Talk_それはできないよ);
                    return;
                }
            }
            if (ct == itemKomoku.Ctype.EXPENSE)
            {
                // Expense items are capped at 30. For example, list.Length 30 gives the message
                // and a return, while 29 lets the insert continue.
                if(list.Length >= 30)
                {
                    M10.m10d.MsgBox("支出費目は３０個までです。",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation, SoundItem.Talk_それはできないよ);
                    return;
                }
            }

            // Adds one blank row at the active index, which pushes the existing rows down. The
            // cell at column 1 is then activated for typing the name.
            sssKomoku.Rows.Add(sssKomoku.ActiveRowIndex, 1);
            SetSelectColor(sssKomoku, true);
            sssKomoku.SetActiveCell(sssKomoku.ActiveRowIndex, 1);
            ssKomoku.EditMode=true;

            komoku_detail();
            kmk = m10d.getKomoku(kmk.komoku);

            // The new record is named "NoName" and takes the display row of the item it was
            // inserted at. It is re-read through getKomoku, so the row's Tag holds the stored
            // record and later edits update it rather than creating another.
            kmk = m10d.getKomoku(m10d.InsertKomoku("NoName", 0, ct, kmk.dsprow, 0));
            sssKomoku.Rows[sssKomoku.ActiveRowIndex].Tag = kmk;
            // Marks the display order as changed after the rows shift.
            m10d.writeDef("dsprowcheck", "True");
        }

        // 内訳データを挿入する
        private void InsertUtiwake()
        {
            // Uses the same insert pattern as the item sheet. The new breakdown belongs to the
            // item selected in sssKomoku.
            this.sssUtiwake.Rows.Add(this.sssUtiwake.ActiveRowIndex, 1);
            SetSelectColor(sssUtiwake, true);
            this.sssUtiwake.SetActiveCell(this.sssUtiwake.ActiveRowIndex, 1);
            this.ssUtiwake.StartCellEditing(null, false);

            itemKomoku kmk = (itemKomoku)sssKomoku.ActiveRow.Tag;
            // The display row is the sheet row plus one. A row inserted at sheet index 4 is stored
            // with display row 5.
            itemUtiwake ut = m10d.InsertUtiwake(kmk.komoku, "NoName",false,sssUtiwake.ActiveRowIndex+1);
            sssUtiwake.ActiveRow.Tag = ut;
            m10d.writeDef("dsprowcheck", "True");
        }


        // メモデータを挿入する
        private void InsertMemo()
        {
            // Memos start editing in column 0, and unlike the other inserts this one does not set
            // "dsprowcheck".
            this.sssMemo.Rows.Add(this.sssMemo.ActiveRowIndex, 1);
            SetSelectColor(sssMemo, true);
            this.sssMemo.SetActiveCell(this.sssMemo.ActiveRowIndex, 0);
            this.ssMemo.StartCellEditing(null, false);

            itemKomoku kmk = (itemKomoku)sssKomoku.ActiveRow.Tag;
            // The memo is tied to the selected item and uses display row = sheet row + 1, as the
            // breakdown insert does.
            itemMemo mm = m10d.InsertMemo(kmk.komoku, "NoName", sssMemo.ActiveRowIndex + 1);
            sssMemo.ActiveRow.Tag = mm;
        }

        // 口座を挿入する
        private void InsertBank()
        {
            this.sssBank.Rows.Add(this.sssBank.ActiveRowIndex, 1);
            SetSelectColor(sssBank, true);
            this.sssBank.SetActiveCell(this.sssBank.ActiveRowIndex, 1);
            this.ssBank.StartCellEditing(null, false);

            // The account is created at once with "NoName" for both names. ssBank_EditModeOff
            // relies on that placeholder to delete a row the user leaves blank.
            itemBank bk = m10d.InsertBank("NoName","NoName",itemBank.Btype.BANK,sssBank.ActiveRowIndex+1);
            sssBank.ActiveRow.Tag = bk;
            m10d.writeDef("dsprowcheck", "True");
        }

        // 電子マネーを挿入する
        private void InsertEmoney()
        {
            this.sssEmoney.Rows.Add(sssEmoney.ActiveRowIndex, 1);
            SetSelectColor(sssEmoney, true);
            this.sssEmoney.SetActiveCell(sssEmoney.ActiveRowIndex, 1);
            this.ssEmoney.StartCellEditing(null, false);

            // E-money records share the bank table with accounts and differ only by Btype.EMONEY.
            itemBank em = m10d.InsertBank("NoName", "NoName", itemBank.Btype.EMONEY, sssEmoney.ActiveRowIndex + 1);
            sssEmoney.ActiveRow.Tag = em;
            m10d.writeDef("dsprowcheck", "True");
        }

        // カードを挿入する
        private void InsertCard()
        {
            this.sssCard.Rows.Add(sssCard.ActiveRowIndex, 1);
            SetSelectColor(sssCard, true);
            this.sssCard.SetActiveCell(sssCard.ActiveRowIndex, 1);
            this.ssCard.StartCellEditing(null, false);

            // Cards are also bank records, created with Btype.CARD at display row = sheet row + 1.
            itemBank cd = m10d.InsertBank("NoName", "NoName", itemBank.Btype.CARD, sssCard.ActiveRowIndex + 1);
            sssCard.ActiveRow.Tag = null;
            m10d.writeDef("dsprowcheck", "True");
            // Builds EnterCellEventArgs for the new row at column 1 and calls ssCard_EnterCell
            // directly. This runs the card sheet's enter-cell logic as if the user had moved into
            // that cell.
            EnterCellEventArgs e1 = new EnterCellEventArgs(null, sssCard.ActiveRowIndex, 1);
            ssCard_EnterCell(null, e1);
        }

        private void CheckRowCount(SheetView sss)
        {
            // Forces the sheet to exactly 100 rows, growing or cutting it as needed.
            if (sss.Rows.Count != 100) sss.Rows.Count = 100;
        }

        /// <summary>
        /// フォント選択ダイアログを表示する。
        /// </summary>
        private Font getFontSet(Font fnt)
        {
            // Returns the chosen font, or the font passed in when the dialog is cancelled. The
            // dialog is disposed before returning.
            FontDialog ctlFontDialog = new FontDialog();

            ctlFontDialog.Font = fnt;
            ctlFontDialog.FontMustExist = true;
            ctlFontDialog.AllowVerticalFonts = false;
            ctlFontDialog.ShowEffects = true;
            ctlFontDialog.FixedPitchOnly = false;
            ctlFontDialog.AllowVectorFonts = true;
            DialogResult rt = ctlFontDialog.ShowDialog(this);
            // Gives focus back to the form after the modal dialog closes.
            this.Focus();
            // Any result other than Cancel is taken as acceptance of the dialog's font.
            if (rt != DialogResult.Cancel)
            {
                fnt = ctlFontDialog.Font;
            }
            ctlFontDialog.Dispose();
            return fnt;
        }

        /// <summary>
        /// 画面のフォントを変更するボタン
        /// </summary>
        private void btnScreenFont_Click(object sender, EventArgs e)
        {
            // Index 0 selects the screen font and index 1 the print font. The button text reads
            // m10d.sfont back after setFont, so it shows whatever m10d kept. For example, size
            // 10.5 appears as "(10.5p)".
            Font fnt = getFontSet(m10d.sfont);
            m10d.setFont(0, fnt);
            btnScreenFont.Text = m10d.sfont.Name + "(" + m10d.sfont.Size.ToString() + "p)";
        }


        /// <summary>
        /// 印刷のフォントを変更するボタン
        /// </summary>
        private void btnPrintFont_Click(object sender, EventArgs e)
        {
            Font fnt = getFontSet(m10d.pfont);
            m10d.setFont(1, fnt);
            btnPrintFont.Text = m10d.pfont.Name + "(" + m10d.pfont.Size.ToString() + "p)";
        }


        /// <summary>
        /// 週の開始日コンボンが変更された
        /// </summary>
        private void cmbWeekTop_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The combo index is 0-based and WeekTop is 1-based, so the first entry stores 1.
            m10d.WeekTop = cmbWeekTop.SelectedIndex + 1;
        }

        private void cmbBootMode_TextChanged(object sender, EventArgs e)
        {
        }

        // ラベルの編集
        private void btnLabelEdit_Click(object sender, EventArgs e)
        {
            frmClassList frm = new frmClassList();
            // Tab index 5 is treated as the product-name tab, as the matching disp_hinmei refresh
            // below shows. Every other tab edits shop labels.
            if (tabSystem.SelectedIndex == 5)
                frm.setListMode((int)M10data.EditLabelMode.HINMEI);
            else
                frm.setListMode((int)M10data.EditLabelMode.SHOP);
            frm.ShowDialog(this);
            frm.Dispose();
            // After the modal dialog closes, the matching sheet is redisplayed so label changes
            // show up.
            if (tabSystem.SelectedIndex == 5)
                disp_hinmei();
            else
                disp_shop();
        }

        /// <summary>
        /// Saves one product-name row. Rows with an empty name in column 0 are not written. Column
        /// 1 is the label, column 2 the item and column 3 the breakdown text.
        /// </summary>
        private void updatehinmeidata(int row)
        {
            if (sssHinmei.Cells[row, 0].Text != "")
            {
                itemHinmei hin;
                // A row without a Tag has never been saved, so a fresh itemHinmei is created for
                // it.
                if (sssHinmei.Rows[row].Tag == null)
                    hin = new itemHinmei();
                else
                    hin = (itemHinmei)sssHinmei.Rows[row].Tag;
                hin.memo = sssHinmei.Cells[row, 0].Text;
                // Convert.ToInt32 turns a null cell value into 0, so an empty label or item cell
                // is saved as 0.
                hin.LabelID = Convert.ToInt32(sssHinmei.Cells[row, 1].Value);
                hin.komoku = Convert.ToInt32(sssHinmei.Cells[row, 2].Value);
                hin.utiwake = sssHinmei.Cells[row, 3].Text;
                // The record returned by WriteHinmei becomes the Tag, so the next change to this
                // row updates the same record.
                sssHinmei.Rows[row].Tag = m10d.WriteHinmei(hin);
            }
        }

        private void ssHinmei_Change(object sender, ChangeEventArgs e)
        {
            updatehinmeidata(e.Row);

            // Changing the item in column 2 rebuilds the breakdown choices in column 3 for that
            // item.
            if (e.Column == 2)
            {
                M10.SetSSUtiwakeList(sssHinmei, Convert.ToInt32(sssHinmei.Cells[e.Row, 2].Value), e.Row, 3);
            }
        }

        /// <summary>
        /// Keeps two spare rows at the bottom. For example, with 10 rows and 9 non-empty, 9 &gt; 8
        /// raises the count to 12.
        /// </summary>
        private void ssHinmei_EditChange(object sender, EditorNotifyEventArgs e)
        {
            //ss行追加チェック
            if (sssHinmei.NonEmptyRowCount > sssHinmei.Rows.Count - 2)
                sssHinmei.Rows.Count = sssHinmei.Rows.Count + 2;
        }

        private void ssHinmei_LeaveCell(object sender, LeaveCellEventArgs e)
        {
            // Movement stops one row past the filled rows. With 5 non-empty rows, moving to row 5
            // is allowed and row 6 is cancelled.
            if (e.NewRow > sssHinmei.NonEmptyRowCount)
            {
                e.Cancel = true;
                return;
            }
            if (e.Column == 0)					//ラベル入力チェック
            {
                // A row that has already been saved (Tag set) cannot have its name cleared.
                // Leaving the cell is cancelled until a name is entered.
                if (sssHinmei.Cells[e.Row, 0].Text == "" && sssHinmei.Rows[e.Row].Tag != null)
                {
                    M10.m10d.MsgBoard("品名を設定してください。", MessageBoxIcon.Warning, SoundItem.Talk_指定してね, 2000, true);
                    e.Cancel = true;
                    return;
                }
                // Looks up the typed name. A match is a duplicate unless its ID equals this row's
                // record ID. Unsaved rows compare against 0, so any match rejects them.
                System.Data.DataTable tb = M10.m10d.GetHinmeiTable(sssHinmei.Cells[e.Row, 0].Text);
                if (tb.Rows.Count > 0)
                {
                    int id1 = 0;
                    if (sssHinmei.Rows[e.Row].Tag != null)
                        id1 = ((itemHinmei)sssHinmei.Rows[e.Row].Tag).hinmeiID;
                    if ((int)tb.Rows[0]["ID"] != id1)
                    {
                        M10.m10d.MsgBoard("すでに同じ品名が登録されています。", MessageBoxIcon.Warning, SoundItem.Talk_それはできないよ, 2000, true);
                        e.Cancel = true;
                        return;
                    }
                }
            }
            // Checks run only when the row changes. A named row must have an item, so focus is
            // pushed back to column 2 in edit mode.
            if (e.NewRow != e.Row)
            {
                if (sssHinmei.Cells[e.Row, 0].Text != "" && sssHinmei.Cells[e.Row, 2].Text == "")
                {
                    M10.m10d.MsgBoard("費目を設定してください。", MessageBoxIcon.Warning, SoundItem.Talk_指定してね, 2000, true);
                    e.Cancel = true;
                    sssHinmei.SetActiveCell(e.Row, 2);
                    ssHinmei.StartCellEditing(null, false);
                    return;
                }
                SetSelectColor(sssHinmei, true, e.NewRow);
            }
            // Hands off to ss_LeaveCell, which turns IME on when the destination is a text cell.
            ss_LeaveCell(sender, e);
        }

        private void ssShop_Change(object sender, ChangeEventArgs e)
        {
            // Uses the same save pattern as product names: only named rows are written, and the
            // returned record is kept in the Tag. Column 2 holds the tax value.
            if (sssShop.Cells[e.Row, 0].Text != "")
            {
                itemShop shp;
                if (sssShop.Rows[e.Row].Tag == null)
                    shp = new itemShop();
                else
                    shp = (itemShop)sssShop.Rows[e.Row].Tag;
                shp.shop = sssShop.Cells[e.Row, 0].Text;
                shp.LabelID = Convert.ToInt32(sssShop.Cells[e.Row, 1].Value);
                shp.tax = Convert.ToInt32(sssShop.Cells[e.Row, 2].Value);
                sssShop.Rows[e.Row].Tag = m10d.WriteShop(shp);
            }
        }

        private void ssShop_LeaveCell(object sender, LeaveCellEventArgs e)
        {
            // Uses the same one-row-past-the-data limit as the product-name sheet.
            if (e.NewRow > sssShop.NonEmptyRowCount)
            {
                e.Cancel = true;
                return;
            }
            if (e.Column == 0)                 //ラベル入力チェック
            {
                // A saved shop cannot be blanked, and a typed name that matches another shop's ID
                // is rejected.
                if (sssShop.Cells[e.Row, 0].Text == "" && sssShop.Rows[e.Row].Tag != null)
                {
                    M10.m10d.MsgBoard("店名を設定してください。", MessageBoxIcon.Warning, SoundItem.Talk_指定してね, 2000, true);
                    e.Cancel = true;
                    return;
                }
                System.Data.DataTable tb = M10.m10d.GetShopTable(sssShop.Cells[e.Row, 0].Text);
                if (tb.Rows.Count > 0)
                {
                    int id1 = 0;
                    if (sssShop.Rows[e.Row].Tag != null)
                        id1 = ((itemShop)sssShop.Rows[e.Row].Tag).shopid;
                    if ((int)tb.Rows[0]["ID"] != id1)
                    {
                        M10.m10d.MsgBoard("すでに同じ店名が登録されています。", MessageBoxIcon.Warning, SoundItem.Talk_それはできないよ, 2000, true);
                        e.Cancel = true;
                        return;
                    }
                }
                //インデックス進むときにIme On
                if (e.NewColumn == 0)
                {
                    ssShop.ImeMode = System.Windows.Forms.ImeMode.On;
                }
            }
            {
                // Unlike the product-name sheet, the destination row is highlighted on every cell
                // leave, even inside the same row.
                SetSelectColor(sssShop, true, e.NewRow);
            }
            ss_LeaveCell(sender, e);
        }

        /// <summary>
        /// チェックボックスで最初の起動のみ品名を検索する
        /// </summary>
        private void chkHinmeiList_CheckedChanged(object sender, EventArgs e)
        {
            // Both product-name checkboxes call setHinmeiList, which applies the combined state of
            // the checkboxes at once.
            setHinmeiList();
        }
        /// <summary>
        /// チェックボックスを手入力後最初の起動のみ品名を検索する
        /// </summary>
        private void chkHinmeiListSilent_CheckedChanged(object sender, EventArgs e)
        {
            setHinmeiList();
        }
        /// <summary>
        /// 入力性を変更したとき即店名メニューへ反映させます
        /// </summary>
        private void chkShopList_CheckedChanged(object sender, EventArgs e)
        {
            // Both shop checkboxes call setShopList, so the shop menu reflects the change
            // immediately.
            setShopList();
        }
        /// <summary>
        /// 入力性を変更したとき即店名メニューへ反映させます
        /// </summary>
        private void chkShopListSilent_CheckedChanged(object sender, EventArgs e)
        {
            setShopList();
        }

        /// <summary>
        /// チェックボックスを変更した
        /// </summary>
        private void chkBootData_CheckedChanged(object sender, EventArgs e)
        {
            // When checked, the notice appears only while Guide/AutoOpenData is below 2. It is
            // then set to 2, so the notice shows once.
            if (chkBootData.Checked)
            {
                if (m10d.getIniNum("Guide", "AutoOpenData", 0) < 2)
                {
                    M10.m10d.MsgBox("次回起動時からは、データ選択画面を省略して\nこのデータで起動を行います。",
                        MessageBoxButtons.OK, MessageBoxIcon.Information, SoundItem.Talk_おしらせだよ);
                    m10d.writeIniNum("Guide", "AutoOpenData", 2);
                }
                // The stored path is DataFolder + the data name + ".m10d". Unchecking writes an
                // empty path in its place.
                m10d.writeIniString("Setup", "AutoOpenData", m10d.DataFolder + txtData.Text + ".m10d");
            }
            else
                m10d.writeIniString("Setup", "AutoOpenData", "");
        }


        /// <summary>
        /// AutoBackupチェックボックスが変更された
        /// </summary>
        private void chkAutoBackup_CheckedChanged(object sender, EventArgs e)
        {
            // The setting is changed only while the checkbox is enabled.
            if (chkAutoBackup.Enabled) m10d.AutoBackup = chkAutoBackup.Checked;
        }

        private void sssCutday_CellChanged(object sender, SheetViewEventArgs e)
        {

        }

        /// <summary>
        /// 決算年表示モードコンボボックスが変更された
        /// </summary>
        private void cmbCalendarYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo index is cast straight to CalendarYearMode, so the item order must match
            // the enum order.
            m10d.CalendarYear = (M10data.CalendarYearMode)cmbCalendarYear.SelectedIndex;
        }

        /// <summary>
        /// nmeStartMoney 開始現金が変更された
        /// </summary>
        private void nmeStartMoney_ValueChanged(object sender, EventArgs e)
        {
            // The start money lives on the first cash account. It is written only when the value
            // really differs, so setting the same value again causes no write.
            itemBank[] bks = m10d.getBankList(itemBank.SelectBtype.CASH);
            if (bks[0].startmoney != Convert.ToInt64(nmeStartMoney.Value))
            {
                bks[0].startmoney = Convert.ToInt64(nmeStartMoney.Value);
                m10d.WriteBank(bks[0]);
            }
        }

        /// <summary>
        /// 年度の開始月変更
        /// </summary>
        private void cmbYearTop_SelectedIndexChanged(object sender, EventArgs e)
        {
            // As with WeekTop, index 0 maps to month 1.
            m10d.YearTop = cmbYearTop.SelectedIndex + 1;
        }

        /// <summary>
        /// SSをリーブセルのときにSSをANKに変更する
        /// </summary>
        private void ss_LeaveCell(object sender, LeaveCellEventArgs e)
        {
            // Looks at the destination cell's type. Text cells turn IME on for both the spread and
            // the form, and other types leave IME as it is.
            FpSpread ss = (FpSpread)(sender);

            int row = e.NewRow;
            int col = e.NewColumn;
            var ct = ss.ActiveSheet.GetCellType(row, col);
            //文字列入力の場合
            if (ct is TextCellType)
            {
                ss.ImeMode = System.Windows.Forms.ImeMode.On;
                this.ImeMode = System.Windows.Forms.ImeMode.On;
            }
        }


        /// <summary>
        /// GcDateTimeのサイドボタンを押した
        /// </summary>
        private void DateSideButtonClick(object sender, EventArgs e)
        {
            // The side button's Tag carries the cell position as a Point, with X the column and Y
            // the row. The button's parent is the GcDateTime editor, and that editor's parent is
            // the FpSpread.
            Point pos = (Point)((GrapeCity.Win.Spread.InputMan.CellType.SideButton)sender).Tag;
            //読み込みスプレッド
            FpSpread ss = (FpSpread)((GrapeCity.Win.Spread.InputMan.CellType.SideButton)sender).Parent.Parent;
            GrapeCity.Win.Spread.InputMan.CellType.SideButton dt = (GrapeCity.Win.Spread.InputMan.CellType.SideButton)sender;
            //現在の値を読む
            DateTime dint;
            GrapeCity.Win.Spread.InputMan.CellType.GcDateTime dt1 = (GrapeCity.Win.Spread.InputMan.CellType.GcDateTime)dt.Parent;
            // An empty date opens the picker on today.
            if (!dt1.Value.HasValue)
                dint = DateTime.Today;
            else
                dint = dt1.Value.Value;

            if (ss.Name == "ssCutday")
            {
                // Cut-off dates are kept in order between the rows above and below. The last row
                // has no upper limit, and the first row no lower one.
                if (pos.Y > 0)
                    dt1.MinDate = (DateTime)ss.ActiveSheet.Cells[pos.Y - 1, pos.X].Value;
                if (pos.Y < ss.ActiveSheet.Rows.Count - 1)
                    dt1.MaxDate = (DateTime)ss.ActiveSheet.Cells[pos.Y + 1, pos.X].Value;
            }
            // The popup appears at the editor's screen position, limited by the editor's MinDate
            // and MaxDate, and returns the chosen date.
            dint = M10.ShowDateIn(this.PointToScreen(dt.Parent.Location), dint, dt1.MinDate, dt1.MaxDate);

            dt1.Value = dint;

            ss.ActiveSheet.Cells[pos.Y, pos.X].Tag = "sub";
            ss.ActiveSheet.SetValue(ss.ActiveSheet.ActiveRowIndex, ss.ActiveSheet.ActiveColumnIndex, dint, true);
            // Writing the value from code is followed by a direct call to the Change handler of
            // the sheet that owns the button. Only the four named sheets get one, and Invoke runs
            // it on the spread's thread.
            ChangeEventArgs e1 = new ChangeEventArgs(null, pos.Y, pos.X);
            if (ss.Name == "ssCutday") ss.Invoke(new FarPoint.Win.Spread.ChangeEventHandler(ssCutday_Change), new object[] { sender, e1 });
            if (ss.Name == "ssBank") ss.Invoke(new FarPoint.Win.Spread.ChangeEventHandler(ssBank_Change), new object[] { sender, e1 });
            if (ss.Name == "ssEmoney") ss.Invoke(new FarPoint.Win.Spread.ChangeEventHandler(ssEmoney_Change), new object[] { sender, e1 });
            if (ss.Name == "ssCardBank") ss.Invoke(new FarPoint.Win.Spread.ChangeEventHandler(ssCardBank_Change), new object[] { sender, e1 });
        }

        /// <summary>
        /// Mirrors DateSideButtonClick for numeric cells. An empty number starts the calculator at
        /// 0.
        /// </summary>
        private void CalcSideButtonClick(object sender, EventArgs e)
        {
            Point pos = (Point)((GrapeCity.Win.Spread.InputMan.CellType.SideButton)sender).Tag;
            //読み込みスプレッド
            FpSpread ss = (FpSpread)((GrapeCity.Win.Spread.InputMan.CellType.SideButton)sender).Parent.Parent;
            GrapeCity.Win.Spread.InputMan.CellType.SideButton dt = (GrapeCity.Win.Spread.InputMan.CellType.SideButton)sender;
            //現在の値を読む
            decimal dint;
            if (!((GrapeCity.Win.Spread.InputMan.CellType.GcNumber)dt.Parent).Value.HasValue)
                dint = 0;
            else
                dint = ((GrapeCity.Win.Spread.InputMan.CellType.GcNumber)dt.Parent).Value.Value;

            dint = M10.ShowCalc(this.PointToScreen(dt.Parent.Location), dint);

            ((GrapeCity.Win.Spread.InputMan.CellType.GcNumber)dt.Parent).Value = dint;
            ss.ActiveSheet.Cells[pos.Y, pos.X].Tag = "sub";
            ss.ActiveSheet.SetValue(ss.ActiveSheet.ActiveRowIndex, ss.ActiveSheet.ActiveColumnIndex, dint, true);
            ChangeEventArgs e1 = new ChangeEventArgs(null, pos.Y, pos.X);
            // Only the bank and e-money sheets have a Change handler called after a calculator
            // entry.
            if (ss.Name == "ssBank") ss.Invoke(new FarPoint.Win.Spread.ChangeEventHandler(ssBank_Change), new object[] { sender, e1 });
            if (ss.Name == "ssEmoney") ss.Invoke(new FarPoint.Win.Spread.ChangeEventHandler(ssEmoney_Change), new object[] { sender, e1 });

            return;
        }

        private void ssBank_EditModeStarting(object sender, EditModeStartingEventArgs e)
        {
            int row = sssBank.ActiveRowIndex;
            // Editing column 2 or later requires a name in column 1. Otherwise the active cell
            // jumps back to column 1 and the edit is cancelled.
            if (sssBank.ActiveColumnIndex >= 2)
            {
                if (sssBank.Cells[sssBank.ActiveRowIndex, 1].Text == "")
                {
                    sssBank.SetActiveCell(sssBank.ActiveRowIndex, 1);
                    e.Cancel = true;
                    return;
                }
                else
                {
                    // An empty abbreviation is filled with the first 10 characters of the name. A
                    // 12-character name keeps its first 10.
                    if (sssBank.Cells[sssBank.ActiveRowIndex, 2].Text == "")
                    {
                        int len = sssBank.Cells[sssBank.ActiveRowIndex, 1].Text.Length;
                        if (len > 10) len = 10;
                        sssBank.Cells[sssBank.ActiveRowIndex, 2].Text = sssBank.Cells[sssBank.ActiveRowIndex, 1].Text.Substring(0, len);
                    }
                }
            }

            if (sssBank.ActiveColumnIndex == 3)     //開始日 のときの日付処理
            {
                // The cell type is cloned and assigned to this cell only. This limits the start
                // date to the range from dteStartday to today without changing the whole column.
                var tp = (GrapeCity.Win.Spread.InputMan.CellType.GcDateTimeCellType)sssBank.Columns[3].CellType;

                //			表示日付の設定
                tp = (GrapeCity.Win.Spread.InputMan.CellType.GcDateTimeCellType)tp.Clone();
                tp.MinDate = (DateTime)dteStartday.Value;
                tp.MaxDate = DateTime.Today;
                sssBank.Cells[row, 3].CellType = tp;
            }

            // Rows still missing a start date or amount get column 0 set to true.
            if (sssBank.Cells[row, 3].Text == "" || sssBank.Cells[row, 4].Text == "")
            {
                sssBank.Cells[row, 0].Value = true;
            }
            if (sssBank.Cells[row, 3].Text == "")
            {
                // Subtracting Day-1 days gives the first of the month. On the 17th, 16 days are
                // removed. The cash account's start day is used if it falls later.
                DateTime dt = DateTime.Today.AddDays(-DateTime.Today.Day + 1);
                itemBank[] bk = m10d.getBankList(itemBank.SelectBtype.CASH);
                if (bk[0].startday > dt) dt = bk[0].startday;
                sssBank.Cells[row, 3].Value = dt;
            }
            if (sssBank.Cells[row, 4].Text == "")
            {
                sssBank.Cells[row, 4].Value = 0;
            }
        }

        private void ssBank_EditModeOff(object sender, EventArgs e)
        {
            itemBank bk;
            int row = sssBank.ActiveRowIndex;
            //口座データ取得
            if (sssBank.ActiveRow.Tag == null)
            {
                bk = new itemBank();
            }
            else
            {
                bk = (itemBank)sssBank.ActiveRow.Tag;
                if (sssBank.Cells[row, 1].Text == "" && sssBank.Cells[row, 2].Text == "")
                {
                    if (bk.bankname2 == "NoName")
                    {
                        m10d.DeleteBank(bk);
                        sssBank.RemoveRows(row, 1);
                        return;
                    }
                }
            }
        }

        ///<summary>ss口座データ変更</summary>
        ///<param name="sender">イベント送信元</param>
        ///<param name="e">セル変更のイベント変数</param>
        private void ssBank_Change(object sender, FarPoint.Win.Spread.ChangeEventArgs e)
        {
            // Validates and saves the active row after each change. It passes addRow 0 so the
            // display row is simply sheet row + 1.
            ss_OriginalValidate(sssBank, 0);        //２０２４／６／２５　内訳等の入力途中でフォーカスアウトがあったのでバリデイトチェック
        }

        ///< summary >リーブセルを行うたびにチェック</ summary >
		private bool ss_OriginalValidate(SheetView sss,int addRow)
        {
            itemBank bt;
            int a = sss.ActiveRowIndex;
            int n = 0;
            string str1 = sss.Cells[a, 1].Text.Trim();  //項目名
            string str2 = sss.Cells[a, 2].Text.Trim();  //略称
            // "現金" is reserved in either column, and the name column is checked first. n is the
            // column that gets cleared and refocused.
            if (str1 == "現金") n = 1;
            else if (str2 == "現金") n = 2;
            if (n > 0)
            {
                M10.m10d.MsgBox("『現金』という名前は使えません",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning, SoundItem.Talk_それはできないよ);
                sss.SetActiveCell(a, n);
                sss.Cells[a, n].Text = "";

                ssAct.Focus();
                ssAct.StartCellEditing(null, false);
                return (true);
            }
            n = 0;
            // A bare "-" is rejected in the same way as "現金".
            if (str1 == "-") n = 1;
            else if (str2 == "-") n = 2;
            if (n > 0)
            {
                M10.m10d.MsgBox("『-』という名前は使えません",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning, SoundItem.Talk_それはできないよ);
                sss.SetActiveCell(a, n);
                sss.Cells[a, n].Text = "";
                ssAct.Focus();
                ssAct.StartCellEditing(null, false);

                return (true);
            }


            // An abbreviation without a name is refused. The message begins with the selected
            // tab's text.
            if (str1 == "" && str2 != "")
            {
                M10.m10d.MsgBox(tabSystem.SelectedTab.Text + "名を設定してください。",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning, SoundItem.Talk_指定してね);
                sss.SetActiveCell(a, 1);
                ssAct.Focus();
                ssAct.StartCellEditing(null, false);
                return (true);
            }

            //口座略称重複チェック
            if (str1 != "" && str2 == "")
            {
                str2 = str1;
                if (str1.Length > 10)
                {
                    str2 = str1.Replace("銀行", "銀");
                    str2 = str2.Replace("信用金庫", "信金");
                    str2 = str2.Replace("信用組合", "信組");
                    if (str2.Length > 10) str2 = str2.Substring(0, 10);
                }
            }

            // A fully blank row writes nothing. If it was never saved it is removed, and one row
            // is appended so the row count stays the same.
            if (str1 == "" && str2 == "")
            {
                if (sss.Rows[a].Tag == null)
                {
                    sss.Rows.Remove(sss.ActiveRowIndex, 1);
                    sss.Rows.Count = sss.Rows.Count + 1;
                }
                return false;
            }

            // The derived abbreviation is written back before the duplicate lookup.
            sss.Cells[a, 2].Text = str2;
            System.Data.DataTable tb = M10.m10d.getBankTable(str2);
            // Abbreviations must be unique across accounts, e-money and cards. A match is allowed
            // only when its bank ID is this row's own record.
            if (tb.Rows.Count > 0)
            {
                itemBank bd = new itemBank();
                bool err1 = true;
                if (sss.Rows[a].Tag != null)
                {
                    bd = ((itemBank)sss.Rows[a].Tag);
                    if (bd.bank == (int)tb.Rows[0]["bank"]) err1 = false;
                }
                if (err1)
                {
                    M10.m10d.MsgBoard("同じ略称名が口座・電子マネー・カードの設定ですでに使われています。\n略称名を変更してください｡", MessageBoxIcon.Warning, SoundItem.Talk_それはできないよ, 2000, true);
                    sss.SetActiveCell(a, 2);
                    ssAct.Focus();
                    ssAct.StartCellEditing(null, false);
                    return (true);
                }
            }
            //値の設定

            if (sss.Cells[a, 3].Text == "")
            {
                n = 3; sss.SetActiveCell(a, n);
                sss.Cells[a, n].Text = "";
                ssAct.Focus();
                ssAct.StartCellEditing(null, false);
                return (true);
            }
            else if (sss.Cells[a, 4].Text == "")
            {
                n = 4; sss.SetActiveCell(a, n);
                sss.Cells[a, n].Text = "";
                ssAct.Focus();
                ssAct.StartCellEditing(null, false);
                return (true);
            }
            else
            {
                // With all four fields present, the row is saved. A new itemBank is used for an
                // unsaved row, otherwise the Tag record is updated.
                if (str1 != "" && str2 != "" && sss.Cells[a, 3].Text != "" && sss.Cells[a, 4].Text != "")
                {
                    bt = new itemBank();
                    if (sss.Rows[a].Tag != null) bt = (itemBank)sss.Rows[a].Tag;
                    bt.enable = (bool)sss.Cells[a, 0].Value;
                    bt.bankname = (string)sss.Cells[a, 1].Value;
                    bt.bankname2 = (string)sss.Cells[a, 2].Value;
                    bt.startday = (DateTime)sss.Cells[a, 3].Value;
                    bt.startmoney = Convert.ToInt64(sss.Cells[a, 4].Value);
                    bt.memo = sss.Cells[a, 5].Text;
                    // bank2 is reset to 0 on every save.
                    bt.bank2 = 0;
                    // For example, sheet row 2 with addRow 0 is stored as display row 3.
                    bt.dsprow = a + 1 + addRow;
                    // WriteBank's return value becomes the record's bank ID and is kept in the
                    // Tag, so the next save updates the same record. SetInitBankDisp then
                    // refreshes the related displays.
                    bt.bank = m10d.WriteBank(bt);
                    sss.Rows[a].Tag = bt;
                    SetInitBankDisp();
                }
            }
            return (false);
        }

        private void ssBank_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
                setButtonDisp();
        }

        private void nmeTax1_ValueChanged(object sender, EventArgs e)
        {
            // The entry is a percentage stored as a fraction, so 10 becomes 0.1.
            m10d.Tax1 = Convert.ToDouble(nmeTax1.Value)/100;
        }
    }
}
