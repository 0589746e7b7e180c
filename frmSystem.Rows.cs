/*
 * Handles row-level editing for the settings form's spreadsheet lists: deleting, saving,
 * validating and reordering rows, and writing each change through M10.m10d. Each draggable sheet
 * keeps a drag field holding the source row, with -1 meaning no drag. MouseDown sets it, MouseMove
 * only changes the cursor, and MouseUp calls the matching Move method and resets the field to -1.
 * The up and down buttons reach the same Move methods, choosing the sheet from ssAct.Name. Edits
 * are saved when edit mode ends. EnterCell and LeaveCell handlers keep the active cell at or above
 * the first blank row and refresh the highlight and the button states.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread;

namespace mom10
{
    /// <summary>
    /// 設定
    /// </summary>
    public partial class frmSystem : Form
    {
        /// <summary>
        /// 品名リストから1件削除
        /// </summary>
        private void DeleteHinmei()
        {
            // Does nothing on a blank row. A row's Tag holds the stored record, so the database
            // delete runs only for rows that have one. A typed but unsaved row is just removed
            // from the sheet.
            if (sssHinmei.Cells[sssHinmei.ActiveRowIndex, 0].Text != "")
            {
                DialogResult rtn = M10.m10d.MsgBox("品名リストから『" + sssHinmei.Cells[sssHinmei.ActiveRowIndex, 0].Text + "』を削除します。", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, M10data.SoundItem.Talk_実行するよ, MessageBoxDefaultButton.Button1);
                // Cancel leaves both the sheet and the database untouched.
                if (rtn == DialogResult.Cancel) return;
                if (sssHinmei.ActiveRow.Tag != null)
                {
                    itemHinmei data = (itemHinmei)sssHinmei.ActiveRow.Tag;
                    M10.m10d.DeleteHinmei(data);
                }
                // Removing a row shrinks the sheet, so the next line pads it back to 30 rows. This
                // keeps at least 30 rows on screen however many entries are deleted.
                sssHinmei.RemoveRows(sssHinmei.ActiveRowIndex, 1);
                if (sssHinmei.Rows.Count < 30) sssHinmei.Rows.Count = 30;
            }
        }
        /// <summary>
        /// 店名リストから1件削除
        /// </summary>
        private void DeleteShop()
        {
            // Same flow as DeleteHinmei, run on the shop sheet and using the shop record type and
            // delete call.
            if (sssShop.Cells[sssShop.ActiveRowIndex, 0].Text != "")
            {
                DialogResult rtn = M10.m10d.MsgBox("店名リストから『" + sssShop.Cells[sssShop.ActiveRowIndex, 0].Text + "』を削除します。", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, M10data.SoundItem.Talk_実行するよ, MessageBoxDefaultButton.Button1);
                if (rtn == DialogResult.Cancel) return;
                if (sssShop.ActiveRow.Tag != null)
                {
                    itemShop data = (itemShop)sssShop.ActiveRow.Tag;
                    M10.m10d.DeleteShop(data);
                }
                sssShop.RemoveRows(sssShop.ActiveRowIndex, 1);
                if (sssShop.Rows.Count < 30) sssShop.Rows.Count = 30;
            }
        }

        private void ssKomoku_CellClick(object sender, CellClickEventArgs e)
        {
        }

        private void ssKomoku_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Turns the click's pixel position into a cell. Only its row is used, to read the
            // record stored in that row's Tag.
            FarPoint.Win.Spread.Model.CellRange clickpos = ssKomoku.GetCellFromPixel(0, 0, e.X, e.Y); // マウス押下位置から行を取得して
            itemKomoku komoku = (itemKomoku)sssKomoku.Rows[clickpos.Row].Tag;       // データを取得
            // A blank row has no Tag, so a press on it starts no drag.
            if (komoku == null) return;
            // Only income and expense rows can start a drag. Other rows leave
            // komokuDrag unchanged.
            if (komoku.ctype <= itemKomoku.Ctype.EXPENSE)   // 家計簿は固定なので抜ける
            {
                // Records the drag source row and saves the current normal cursor. MouseMove and
                // MouseUp restore that cursor when the pointer is back over the source row or the
                // drag ends.
                komokuDrag = clickpos.Row;
                ssNormalCursor = ssKomoku.GetCursor(CursorType.Normal);
            }
        }

        private void ssKomoku_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // MouseMove fires with no button held as well, so a drag is live only while komokuDrag
            // is not -1.
            if (komokuDrag != -1)
            {
                // A button is still held, so the drag goes on. The cursor shows whether dropping
                // on the row under the pointer would be accepted.
                if (e.Button != 0)
                {
                    FarPoint.Win.Spread.Model.CellRange nowpos = ssKomoku.GetCellFromPixel(0, 0, e.X, e.Y);
                    itemKomoku komoku1 = (itemKomoku)sssKomoku.Rows[komokuDrag].Tag;       // ドラッグ元
                    itemKomoku komoku2 = (itemKomoku)sssKomoku.Rows[nowpos.Row].Tag;       // ドラッグ中
                    {
                        if (komoku2 != null)
                        {
                            if (komokuDrag != nowpos.Row)
                            {
                                // MoveKomoku only swaps rows of the same ctype, so the accept
                                // cursor appears only then. Otherwise the refuse cursor is set for
                                // both the normal and the column-resize cursor types.
                                if (komoku1.ctype == komoku2.ctype)
                                {
                                    ssKomoku.SetCursor(CursorType.Normal, dragCursor);
                                }
                                else
                                {
                                    ssKomoku.SetCursor(CursorType.Normal, dragdisCursor);
                                    ssKomoku.SetCursor(CursorType.ColumnResize, dragdisCursor);
                                }
                            }
                            else
                            {
                                // Back over the source row, the cursor saved in MouseDown is
                                // restored.
                                ssKomoku.SetCursor(CursorType.Normal, ssNormalCursor);
                            }
                        }
                    }
                }
                else
                {
                    // The button was released outside a MouseUp this control received, so the drag
                    // is dropped and both cursor types are restored.
                    komokuDrag = -1;
                    ssKomoku.SetCursor(CursorType.Normal, ssNormalCursor);
                    ssKomoku.SetCursor(CursorType.ColumnResize, ssNormalCursor);
                }
            }

        }

        private void ssKomoku_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (komokuDrag != -1)
            {
                FarPoint.Win.Spread.Model.CellRange clickpos = ssKomoku.GetCellFromPixel(0, 0, e.X, e.Y);
                // A drop on the source row is ignored. Any other row is handed to MoveKomoku,
                // which does its own same-ctype check.
                if (komokuDrag != clickpos.Row)
                {
                    MoveKomoku(komokuDrag, clickpos.Row);
                }
            }
            // The reset runs even when no drag was active, so the cursors always return to normal
            // after a release.
            komokuDrag = -1;
            ssKomoku.SetCursor(CursorType.Normal, ssNormalCursor);
            ssKomoku.SetCursor(CursorType.ColumnResize, ssNormalCursor);
        }
        private void btnUp_Click(object sender, EventArgs e)
        {
            // ssAct names the sheet that last had focus. Up moves the active row to index - 1, so
            // for active row 4 the target is row 3. Names not listed do nothing.
            switch (ssAct.Name)
            {
                case "ssKomoku":
                    MoveKomoku(sssKomoku.ActiveRowIndex, sssKomoku.ActiveRowIndex - 1);
                    break;
                case "ssUtiwake":
                    MoveUtiwake(sssUtiwake.ActiveRowIndex, sssUtiwake.ActiveRowIndex - 1);
                    break;
                case "ssMemo":
                    MoveMemo(sssMemo.ActiveRowIndex, sssMemo.ActiveRowIndex - 1);
                    break;
                case "ssBank":
                    MoveBank(sssBank.ActiveRowIndex, sssBank.ActiveRowIndex - 1);
                    break;
                case "ssEmoney":
                    MoveEmoney(sssEmoney.ActiveRowIndex, sssEmoney.ActiveRowIndex - 1);
                    break;
                case "ssCard":
                    MoveCard(sssCard.ActiveRowIndex, sssCard.ActiveRowIndex - 1);
                    break;
            }
        }
        private void btnDown_Click(object sender, EventArgs e)
        {
            // Same dispatch as btnUp_Click with target index + 1, so for active row 4 the target
            // is row 5.
            switch (ssAct.Name)
            {
                case "ssKomoku":
                    MoveKomoku(sssKomoku.ActiveRowIndex, sssKomoku.ActiveRowIndex + 1);
                    break;
                case "ssUtiwake":
                    MoveUtiwake(sssUtiwake.ActiveRowIndex, sssUtiwake.ActiveRowIndex + 1);
                    break;
                case "ssMemo":
                    MoveMemo(sssMemo.ActiveRowIndex, sssMemo.ActiveRowIndex + 1);
                    break;
                case "ssBank":
                    MoveBank(sssBank.ActiveRowIndex, sssBank.ActiveRowIndex + 1);
                    break;
                case "ssEmoney":
                    MoveEmoney(sssEmoney.ActiveRowIndex, sssEmoney.ActiveRowIndex + 1);
                    break;
                case "ssCard":
                    MoveCard(sssCard.ActiveRowIndex, sssCard.ActiveRowIndex + 1);
                    break;
            }
        }
        private void ss_ColumnWidthChanged(object sender, FarPoint.Win.Spread.ColumnWidthChangedEventArgs e)
        {
            // Saves the changed sheet's column widths through M10.WriteColW whenever the user
            // resizes a column.
            M10.WriteColW((FpSpread)sender, "");
        }
        private void ssUtiwake_EnterCell(object sender, EnterCellEventArgs e)
        {
            // NonEmptyRowCount counts filled rows, while row indexes start at 0. With 3 filled
            // rows (0 to 2) the count is 3, so the highlight is applied on rows 0 to 3: the data
            // plus the first blank row for a new entry.
            if (e.Row <= sssUtiwake.NonEmptyRowCount)
                SetSelectColor(sssUtiwake, true, -1);
            setButtonDisp();
        }

        private void ssUtiwake_Validating(object sender, CancelEventArgs e)
        {
            // Focus may not leave the breakdown sheet while the active row's name is blank on a
            // saved row or matches another row.
            if (UtiwakeEmptyCheck(sssUtiwake.ActiveRowIndex))
            {
                e.Cancel = true;
            }
            else if (UtiwakeDoubleCheck(sssUtiwake.ActiveRowIndex))
            {
                e.Cancel = true;
            }
        }

        private void ssUtiwake_LeaveCell(object sender, LeaveCellEventArgs e)
        {
            // Blocks moves below the first blank row. With 3 filled rows, NewRow 3 is allowed and
            // NewRow 4 is refused.
            if (e.NewRow > sssUtiwake.NonEmptyRowCount)
            {
                e.Cancel = true;
            }
            else if (UtiwakeEmptyCheck(sssUtiwake.ActiveRowIndex))
            {
                e.Cancel = true;
            }
            else if (UtiwakeDoubleCheck(e.Row))
            {
                e.Cancel = true;
            }
        }

        private void ssUtiwake_EditModeOff(object sender, EventArgs e)
        {
            itemUtiwake data;
            // A row without a Tag has never been saved. If its name cell is blank there is nothing
            // to store.
            if (sssUtiwake.ActiveRow.Tag == null)
            {
                if (sssUtiwake.Cells[sssUtiwake.ActiveRowIndex, 1].Text == "")
                {
                    return;
                }
                else    // 新規入力
                {
                    // A new breakdown starts with its column-0 flag checked. It belongs to the
                    // category selected in the category sheet, read from that row's Tag.
                    sssUtiwake.Cells[sssUtiwake.ActiveRowIndex, 0].Value = true;
                    data = new itemUtiwake();
                    data.komoku = ((itemKomoku)sssKomoku.ActiveRow.Tag).komoku;
                }
            }
            else
            {
                data = (itemUtiwake)sssUtiwake.ActiveRow.Tag;
                // A saved row whose name was cleared is removed only if its stored name is the
                // "NoName" placeholder. Otherwise it returns and leaves the row, and
                // UtiwakeEmptyCheck restores the stored name.
                if (sssUtiwake.Cells[sssUtiwake.ActiveRowIndex, 1].Text == "")
                {
                    if (data.utiwakename == "NoName")
                    {
                        M10.m10d.DeleteUtiwake(data);
                        sssUtiwake.RemoveRows(sssUtiwake.ActiveRowIndex, 1);        // 削除
                    }
                    return;
                }
            }
            // Keeps the old name so a rejected duplicate can be undone, and so the rename can be
            // compared below.
            string utiwakename = data.utiwakename;
            data.utiwakename = sssUtiwake.Cells[sssUtiwake.ActiveRowIndex, 1].Text;
            data.calc = Convert.ToBoolean(sssUtiwake.Cells[sssUtiwake.ActiveRowIndex, 0].Value);
            // dsprow is stored 1-based, so sheet row 0 is saved as display position 1.
            data.dsprow = sssUtiwake.ActiveRowIndex + 1;

            if (UtiwakeEmptyCheck(sssUtiwake.ActiveRowIndex))
                return;
            else if (UtiwakeDoubleCheck(sssUtiwake.ActiveRowIndex))
            {
                // The duplicate is refused. Only the record gets its old name back; the cell keeps
                // the duplicate text, and UtiwakeDoubleCheck has already reopened the editor.
                data.utiwakename = utiwakename;
                return;
            }
            else
            {
                int rtn = M10.m10d.UpdateUtiwake(data);        // DB更新
                // utiwake is 0 on a record that has not been stored yet. The value UpdateUtiwake
                // returns becomes its key, and the record goes into the row's Tag so later edits
                // update it instead of inserting again.
                if (data.utiwake == 0)
                {
                    data.utiwake = rtn;
                    sssUtiwake.ActiveRow.Tag = data;
                }
                else
                {
                    if (data.utiwakename != utiwakename)
                    {
                        // After a rename, and only when entries still use the old name, the user
                        // is asked whether to rename them too. The default button is No.
                        if (M10.m10d.CheckkakeiTableUtiwake(data.komoku, utiwakename))
                        {
                            DialogResult dialogResult = M10.m10d.MsgBox("『" + utiwakename + "』で入力した明細があります。\nこれらの明細の内訳も変更しますか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする, MessageBoxDefaultButton.Button2);
                            if (dialogResult == DialogResult.Yes) M10.m10d.ReplaceUtiwake(data, utiwakename);
                        }
                    }

                }

                int n = sssUtiwake.ActiveRowIndex;
                sssUtiwake.SetActiveCell(n, 1);
                SetSelectColor(sssUtiwake, true, -1);
                // Stores "dsprowcheck" as "True" through writeDef after every successful save.
                M10.m10d.writeDef("dsprowcheck", "True");
            }
        }
        /// <summary>
        /// Returns true when row r's name (column 1) also appears in any other row. A blank name is
        /// never a duplicate. On a duplicate it shows a warning and reopens editing so the user can
        /// correct the name.
        /// </summary>
        private bool UtiwakeDoubleCheck(int r)
        {
            string val = sssUtiwake.Cells[r, 1].Text;
            if (val == "") return false;
            else
            {
                bool dbl = false;
                for (int i = 0; i < sssUtiwake.Rows.Count; i++)
                {
                    if (val == sssUtiwake.Cells[i, 1].Text)
                        if (r != i) dbl = true;
                }
                if (dbl)
                {
                    M10.m10d.MsgBoard("内訳名が重複しています。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ, 2000, true);
                    ssUtiwake.StartCellEditing(null, false);
                }
                return dbl;
            }
        }
        /// <summary>
        /// Returns true when the active row holds a saved record but row r's name cell is blank.
        /// Unsaved rows always pass. The "NoName" placeholder only gets a request for a name. Any
        /// other stored name is written back into the cell.
        /// </summary>
        private bool UtiwakeEmptyCheck(int r)
        {
            if (sssUtiwake.ActiveRow.Tag == null) return false;
            else
            {
                itemUtiwake data = ((itemUtiwake)sssUtiwake.ActiveRow.Tag);
                if (sssUtiwake.Cells[r, 1].Text == "")
                {
                    if (data.utiwakename == "NoName")
                        M10.m10d.MsgBoard("内訳名を設定してください。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_指定してね, 2000, true);
                    else
                    {
                        M10.m10d.MsgBoard("内訳名が不正です。\n元に戻します", MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ, 2000, true);
                        sssUtiwake.Cells[r, 1].Text = data.utiwakename;
                    }
                    return true;
                }
                else
                    return false;
            }
        }

        private void ssUtiwake_ButtonClicked(object sender, EditorNotifyEventArgs e)
        {
            // Column 1 is still blank, so column 0 is unchecked and editing moves to the name
            // cell. Otherwise the row is saved at once through EditModeOff, which does not use its
            // sender or args.
            if (sssUtiwake.Cells[e.Row, 1].Text == "")
            {
                sssUtiwake.Cells[e.Row, 0].Value = false;
                sssUtiwake.SetActiveCell(e.Row, 1);
                ssUtiwake.StartCellEditing(null, false);
            }
            else ssUtiwake_EditModeOff(null, null);
        }

        private void ssUtiwake_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            FarPoint.Win.Spread.Model.CellRange clickpos = ssUtiwake.GetCellFromPixel(0, 0, e.X, e.Y); // マウス押下位置から行を取得して
            // Only rows that hold a saved record can be dragged.
            if (sssUtiwake.Rows[clickpos.Row].Tag != null)  // データがある行なら？
            {
                utiwakeDrag = clickpos.Row;
            }
        }

        private void ssUtiwake_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (utiwakeDrag != -1)  // ドラッグ中
            {
                // No button is held, so the drag ended elsewhere. The state and the cursor are
                // reset.
                if (e.Button == System.Windows.Forms.MouseButtons.None)
                {
                    utiwakeDrag = -1;
                    ssUtiwake.SetCursor(CursorType.Normal, Cursors.Arrow);
                }
                else
                {
                    FarPoint.Win.Spread.Model.CellRange nowpos = ssUtiwake.GetCellFromPixel(0, 0, e.X, e.Y);
                    {
                        if (utiwakeDrag != nowpos.Row)
                        {
                            // Dropping is shown as allowed only over rows that hold a record.
                            // Blank rows get the refuse cursor.
                            if (sssUtiwake.Rows[nowpos.Row].Tag != null)
                            {
                                ssUtiwake.SetCursor(CursorType.Normal, dragCursor);
                            }
                            else
                            {
                                ssUtiwake.SetCursor(CursorType.Normal, dragdisCursor);
                            }
                        }
                        else
                        {
                            ssUtiwake.SetCursor(CursorType.Normal, Cursors.Arrow);
                        }
                    }
                }
            }
        }

        private void ssUtiwake_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (utiwakeDrag != -1)
            {
                FarPoint.Win.Spread.Model.CellRange clickpos = ssUtiwake.GetCellFromPixel(0, 0, e.X, e.Y);
                // Unlike the category sheet, the drop goes to MoveUtiwake even when it lands on
                // the source row.
                MoveUtiwake(utiwakeDrag, clickpos.Row);
            }
            utiwakeDrag = -1;
            ssUtiwake.SetCursor(CursorType.Normal, Cursors.Arrow);
        }

        //----------[ 備考 ]----------------------------------------------------------------

        private void ssMemo_EditModeOff(object sender, EventArgs e)
        {
            itemMemo data;
            // A row without a Tag is a new memo for the category currently selected in the
            // category sheet.
            if (sssMemo.ActiveRow.Tag == null)   // 普通の行なら
            {
                data = new itemMemo();
                data.komoku = ((itemKomoku)sssKomoku.ActiveRow.Tag).komoku;
            }
            else
            {
                data = (itemMemo)sssMemo.ActiveRow.Tag;
                // Clearing a saved row whose stored name is the "NoName" placeholder deletes the
                // record and the row right away.
                if (sssMemo.Cells[sssMemo.ActiveRowIndex, 0].Text == "")
                {
                    if (data.memoname == "NoName")
                    {
                        M10.m10d.DeleteMemo(data);
                        sssMemo.RemoveRows(sssMemo.ActiveRowIndex, 1);        // 削除
                        return;
                    }
                }
            }
            data.memoname = sssMemo.Cells[sssMemo.ActiveRowIndex, 0].Text;
            // The display order is saved 1-based, taken from the row's current position.
            data.dsprow = sssMemo.ActiveRowIndex + 1;
            
            M10.m10d.UpdateMemo(data);
            // A name cleared on any other row was first written by UpdateMemo, and is then deleted
            // and its row removed. The sheet is padded back to 30 rows.
            if (data.memoname == "")
            {
                M10.m10d.DeleteMemo(data);
                sssMemo.RemoveRows(sssMemo.ActiveRowIndex, 1);        // 削除
                if (sssMemo.Rows.Count < 30) sssMemo.Rows.Count = 30;
            }
            // Reselects column 0 of the current row, which after a removal is the row that moved
            // up, and reapplies the highlight.
            int n = sssMemo.ActiveRowIndex;
            sssMemo.SetActiveCell(n, 0);
            SetSelectColor(sssMemo, true, -1);
        }

        private void ssMemo_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Same drag start as the breakdown sheet: only rows with a stored record set memoDrag.
            FarPoint.Win.Spread.Model.CellRange clickpos = ssMemo.GetCellFromPixel(0, 0, e.X, e.Y); // マウス押下位置から行を取得して
            if (sssMemo.Rows[clickpos.Row].Tag != null)  // データがある行なら？
            {
                memoDrag = clickpos.Row;
            }
        }

        private void ssMemo_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (memoDrag != -1)  // ドラッグ中
            {
                // The button is up, so the drag is over. The cursor and memoDrag are reset.
                if (e.Button == System.Windows.Forms.MouseButtons.None)
                {
                    ssMemo.SetCursor(CursorType.Normal, Cursors.Arrow);
                    memoDrag = -1;
                }
                else
                {
                    FarPoint.Win.Spread.Model.CellRange nowpos = ssMemo.GetCellFromPixel(0, 0, e.X, e.Y);
                    {
                        if (memoDrag != nowpos.Row)
                        {
                            // Over another row, the accept cursor shows only for rows with a
                            // record. Over the source row it returns to the arrow.
                            if (sssMemo.Rows[nowpos.Row].Tag != null)
                            {
                                ssMemo.SetCursor(CursorType.Normal, dragCursor);
                            }
                            else
                            {
                                ssMemo.SetCursor(CursorType.Normal, dragdisCursor);
                            }
                        }
                        else
                        {
                            ssMemo.SetCursor(CursorType.Normal, Cursors.Arrow);
                        }
                    }
                }
            }
        }

        private void ssMemo_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (memoDrag != -1)
            {
                FarPoint.Win.Spread.Model.CellRange clickpos = ssMemo.GetCellFromPixel(0, 0, e.X, e.Y);
                // Every drop goes to MoveMemo, including a drop on the source row.
                MoveMemo(memoDrag, clickpos.Row);
            }
            memoDrag = -1;
            ssMemo.SetCursor(CursorType.Normal, Cursors.Arrow);
        }

        private void ssMemo_LeaveCell(object sender, LeaveCellEventArgs e)
        {
            // As for breakdowns, moving below the first blank row is refused.
            if (e.NewRow > sssMemo.NonEmptyRowCount)
            {
                e.Cancel = true;
            }
            else    // 重複していたらエラー
            {
                int n = sssMemo.ActiveRowIndex;
                string val = sssMemo.Cells[n, 0].Text;
                if (val != "")
                {
                    // Scans every row for the active row's name. The warning appears once for each
                    // other row with the same text, and any match cancels the move. Blank names
                    // are skipped.
                    for (int i = 0; i < sssMemo.Rows.Count; i++)
                    {
                        if (val == sssMemo.Cells[i, 0].Text)
                            if (n != i)
                            {
                                M10.m10d.MsgBoard("備考名が重複しています。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ, 2000, true);
                                e.Cancel = true;
                            }
                    }
                }
                // ss_LeaveCell runs whether or not a duplicate was found.
                ss_LeaveCell(sender, e);
            }
        }

        private void ssMemo_EnterCell(object sender, EnterCellEventArgs e)
        {
            // Highlights only rows up to the first blank row, then refreshes the button states.
            if (e.Row <= sssMemo.NonEmptyRowCount)
                SetSelectColor(sssMemo, true, -1);
            setButtonDisp();
        }

        /// <summary>
        /// 項目入れ替え
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r"></param>
        private void MoveKomoku(int r1, int r)
        {
            // r1 is the source row and r the target. A drop on itself does nothing.
            if (r1 == r) return;
            itemKomoku data1 = (itemKomoku)sssKomoku.Rows[r1].Tag;
            itemKomoku data2 = (itemKomoku)sssKomoku.Rows[r].Tag;
            // Both records are read again from the database, because the dsprow in a row's Tag can
            // be out of date right after an insert. A blank target (null Tag) skips all of this.
            if (data2 != null) { data1 = M10.m10d.getKomoku(data1.komoku); data2 = M10.m10d.getKomoku(data2.komoku); }   // 追加した直後は下の行の Tag の表示順が古い
            if (data2 != null)  // 空白行以外なら
            {
                // Rows move only within the same ctype. The ctype check in ssKomoku_MouseDown
                // limits drag sources to ctype at or below EXPENSE.
                if (data1.ctype == data2.ctype)     // 固定項目以外なら
                {
                    // When moving down, the target position is raised by one so the source lands
                    // after the target. Moving dsprow 2 onto dsprow 5 uses 6; moving 5 onto 2
                    // keeps 2.
                    if (data1.dsprow < data2.dsprow) data2.dsprow++;
                    // A temporary category named "$$$Temp$$$" is inserted at the target position.
                    // The source is then updated to that position and the temporary entry is
                    // deleted. Dropping either step would change how the positions are stored.
                    int tmpkemoku = M10.m10d.InsertKomoku("$$$Temp$$$", 0, data1.ctype, data2.dsprow, 0);
                    data1.dsprow = data2.dsprow;
                    M10.m10d.UpdateKomoku(data1);
                    M10.m10d.DeleteKomoku(tmpkemoku);
                    // Redraws the sheet from the database, then puts the selection on the target
                    // row and refreshes the detail panes, the highlight and the buttons.
                    disp_komoku(true);
                    sssKomoku.SetActiveCell(r, 1);
                    komoku_detail();
                    SetSelectColor(sssKomoku, true, -1);
                    setButtonDisp();
                }
            }
        }

        //----------[ 銀行 ]-------------------------------------------------------
        private void ssBank_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            FarPoint.Win.Spread.Model.CellRange clickpos = ssBank.GetCellFromPixel(0, 0, e.X, e.Y); // マウス押下位置から行を取得して
            // Bank drag state follows the same pattern as the other sheets: only rows with a
            // record can be dragged.
            if (sssBank.Rows[clickpos.Row].Tag != null)  // データがある行なら？
            {
                bankDrag = clickpos.Row;
            }
        }

        private void ssBank_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (bankDrag != -1)  // ドラッグ中
            {
                // The button was released elsewhere, so the arrow cursor is restored and bankDrag
                // is cleared.
                if (e.Button == System.Windows.Forms.MouseButtons.None)
                {
                    ssBank.SetCursor(CursorType.Normal, Cursors.Arrow);
                    bankDrag = -1;
                }
                else
                {
                    FarPoint.Win.Spread.Model.CellRange nowpos = ssBank.GetCellFromPixel(0, 0, e.X, e.Y);
                    {
                        if (bankDrag != nowpos.Row)
                        {
                            if (sssBank.Rows[nowpos.Row].Tag != null)
                            {
                                ssBank.SetCursor(CursorType.Normal, dragCursor);
                            }
                            else
                            {
                                ssBank.SetCursor(CursorType.Normal, dragdisCursor);
                            }
                        }
                        else
                        {
                            ssBank.SetCursor(CursorType.Normal, Cursors.Arrow);
                        }
                    }
                }
            }
        }

        private void ssBank_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (bankDrag != -1)
            {
                FarPoint.Win.Spread.Model.CellRange clickpos = ssBank.GetCellFromPixel(0, 0, e.X, e.Y);
                // Every drop, including one on the source row, goes to MoveBank.
                MoveBank(bankDrag, clickpos.Row);
            }
            bankDrag = -1;
            ssBank.SetCursor(CursorType.Normal, Cursors.Arrow);
        }
        private void ssBank_EnterCell(object sender, EnterCellEventArgs e)
        {
            // Unlike the breakdown and memo sheets, the entered row index is passed to
            // SetSelectColor instead of -1. CheckRowCount then runs on the sheet.
            if (e.Row <= sssBank.NonEmptyRowCount)
                SetSelectColor(sssBank, true, e.Row);
            CheckRowCount(sssBank);
            setButtonDisp();
        }
        private void ssBank_LeaveCell(object sender, LeaveCellEventArgs e)
        {
            // Blocks moves below the first blank row. ss_OriginalValidate returning true also
            // blocks the move, and ss_LeaveCell runs only when both checks pass.
            if (e.NewRow > sssBank.NonEmptyRowCount)
            {
                e.Cancel = true;
            }
            else if (ss_OriginalValidate(sssBank, 0))
            {
                e.Cancel = true;
            }
            else ss_LeaveCell(sender, e);
        }

        //----------[ 電子マネー ]-------------------------------------------------------
        private void ssEmoney_Change(object sender, ChangeEventArgs e)
        {
            // Runs the same check as ssEmoney_LeaveCell, with the same second argument, on every
            // cell change. The return value is not used here.
            ss_OriginalValidate(sssEmoney, 1000);
        }

        private void ssEmoney_EditModeOff(object sender, EventArgs e)
        {
            itemBank data;

            int n = sssEmoney.ActiveRowIndex;
            if (sssEmoney.ActiveRow.Tag == null)
            {
                data = new itemBank();
            }
            else
            {
                data = (itemBank)sssEmoney.ActiveRow.Tag;
                // A saved row with both column 1 and column 2 cleared is deleted, from the
                // database and the sheet, only when its stored bankname2 is "NoName".
                if (sssEmoney.Cells[n, 1].Text == "" && sssEmoney.Cells[n, 2].Text == "")
                {
                    if (data.bankname2 == "NoName")
                    {
                        M10.m10d.DeleteBank(data);
                        sssEmoney.RemoveRows(n, 1);        // 削除
                    }
                }
            }

        }

        private void ssEmoney_EditModeStarting(object sender, EditModeStartingEventArgs e)
        {
            int n = sssEmoney.ActiveRowIndex;
            // Columns 2 and up cannot be edited until column 1 has a value. The edit is cancelled
            // and the cursor goes back to column 1.
            if (sssEmoney.ActiveColumnIndex >= 2)  // 明細名称の各項目なら
            {
                if (sssEmoney.Cells[sssEmoney.ActiveRowIndex, 1].Text == "")    // 銀行名が入っていなければ
                {
                    sssEmoney.SetActiveCell(sssEmoney.ActiveRowIndex, 1);       // 銀行名にもどす
                    e.Cancel = true;
                    return;
                }
                // A blank column 2 is filled from column 1, cut to 10 characters. A 14-character
                // name gives its first 10; a 6-character name is copied whole.
                if (sssEmoney.Cells[sssEmoney.ActiveRowIndex, 2].Text == "")    // 明細名称が入っていなければ
                {
                    int len = sssEmoney.Cells[sssEmoney.ActiveRowIndex, 1].Text.Length;     // 先頭から10文字分を
                    if (len > 10) len = 10;
                    sssEmoney.Cells[sssEmoney.ActiveRowIndex, 2].Text = sssEmoney.Cells[sssEmoney.ActiveRowIndex, 1].Text.Substring(0, len);       // 明細名称のデフォルトにする
                }
            }
            if (sssEmoney.ActiveColumnIndex == 3)   // 更新が必要な場合は日付の最小日付を更新
            {
                // The column's date cell type is cloned and set on this cell only, so its range
                // (dteStartday up to today) applies to this row without changing the column's
                // shared cell type.
                GrapeCity.Win.Spread.InputMan.CellType.GcDateTimeCellType dtct = (GrapeCity.Win.Spread.InputMan.CellType.GcDateTimeCellType)sssEmoney.Columns[3].CellType;
                dtct = (GrapeCity.Win.Spread.InputMan.CellType.GcDateTimeCellType)dtct.Clone();
                dtct.MinDate = (DateTime)dteStartday.Value;
                dtct.MaxDate = DateTime.Today;
                sssEmoney.Cells[n, 3].CellType = dtct;
            }
            // A blank date or balance means a new entry, so column 0's flag is checked.
            if (sssEmoney.Cells[n, 3].Text == "" || sssEmoney.Cells[n, 4].Text == "")    // 新規入力開始？
            {
                sssEmoney.Cells[n, 0].Value = true; // 表示するにチェック入れる
            }
            if (sssEmoney.Cells[n, 3].Text == "")   //　取引日が未入力なら、仮に以下を入力
            {
                // Subtracting Day - 1 days gives the first of the current month: on the 17th it
                // adds -16 days. A later startday on the first CASH entry from getBankList
                // replaces it.
                DateTime dt = DateTime.Today.AddDays(-DateTime.Today.Day + 1);    // 当月初日で。
                itemBank[] banklist = M10.m10d.getBankList(itemBank.SelectBtype.CASH, false);
                if (banklist[0].startday > dt) dt = banklist[0].startday;
                sssEmoney.Cells[n, 3].Value = dt;
            }
            if (sssEmoney.Cells[n, 4].Text == "")   // 残高が未入力なら0を入力
            {
                // A blank balance starts at 0.
                sssEmoney.Cells[n, 4].Value = 0;
            }
        }

        private void ssEmoney_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            setButtonDisp();
        }
        private void ssEmoney_EnterCell(object sender, EnterCellEventArgs e)
        {
            if (e.Row <= sssEmoney.NonEmptyRowCount)
                SetSelectColor(sssEmoney, true, e.Row);
            CheckRowCount(sssEmoney);
            setButtonDisp();
            // The menu item is enabled only when the row's column 6 has text.
            mnuEmoneyNoDel.Enabled = sssEmoney.Cells[sssEmoney.ActiveRowIndex, 6].Text != "";
        }
        private void ssEmoney_LeaveCell(object sender, LeaveCellEventArgs e)
        {
            // Moves below the first blank row, or failing ss_OriginalValidate, are refused.
            // Otherwise the menu item follows column 6 of the row being entered.
            if (e.NewRow > sssEmoney.NonEmptyRowCount)
            {
                e.Cancel = true;
            }
            else if (ss_OriginalValidate(sssEmoney, 1000))
            {
                e.Cancel = true;
            }
            else
                mnuEmoneyNoDel.Enabled = sssEmoney.Cells[e.NewRow, 6].Text != "";
        }
        private void ssEmoney_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            FarPoint.Win.Spread.Model.CellRange clickpos = ssEmoney.GetCellFromPixel(0, 0, e.X, e.Y); // マウス押下位置から行を取得して
            // E-money rows start a drag only when they hold a record.
            if (sssEmoney.Rows[clickpos.Row].Tag != null)  // データがある行なら？
            {
                emoneyDrag = clickpos.Row;
            }
        }

        private void ssEmoney_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (emoneyDrag != -1)  // ドラッグ中
            {
                // A move with no button held ends the drag and restores the arrow.
                if (e.Button == System.Windows.Forms.MouseButtons.None)
                {
                    ssEmoney.SetCursor(CursorType.Normal, Cursors.Arrow);
                    emoneyDrag = -1;
                }
                else
                {
                    FarPoint.Win.Spread.Model.CellRange nowpos = ssEmoney.GetCellFromPixel(0, 0, e.X, e.Y);
                    {
                        if (emoneyDrag != nowpos.Row)
                        {
                            if (sssEmoney.Rows[nowpos.Row].Tag != null)
                            {
                                ssEmoney.SetCursor(CursorType.Normal, dragCursor);
                            }
                            else
                            {
                                ssEmoney.SetCursor(CursorType.Normal, dragdisCursor);
                            }
                        }
                        else
                        {
                            ssEmoney.SetCursor(CursorType.Normal, Cursors.Arrow);
                        }
                    }
                }
            }
        }

        private void ssEmoney_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (emoneyDrag != -1)
            {
                FarPoint.Win.Spread.Model.CellRange clickpos = ssEmoney.GetCellFromPixel(0, 0, e.X, e.Y);
                // Every drop goes to MoveEmoney, including a drop on the source row.
                MoveEmoney(emoneyDrag, clickpos.Row);
            }
            emoneyDrag = -1;
            ssEmoney.SetCursor(CursorType.Normal, Cursors.Arrow);
        }


        //----------[ カード ]-------------------------------------------------------
        private void ssCard_EnterCell(object sender, EnterCellEventArgs e)
        {
            // The card's detail and arrow displays are refreshed only for rows up to the first
            // blank row. The row-count check and the button states are refreshed for every row.
            if (e.Row <= sssCard.NonEmptyRowCount)
            {
                SetSelectColor(sssCard, true, -1);
                disp_cardarrow();
                disp_carddetail();
            }
            CheckRowCount(sssCard);
            setButtonDisp();
        }
        private void ssCard_LeaveCell(object sender, LeaveCellEventArgs e)
        {
            if (e.NewRow > sssCard.NonEmptyRowCount)
            {
                e.Cancel = true;
            }
            else if (sssCard.Rows[e.Row].Tag == null)       // ユーザーが普通の行から日付行をクリックした時の対処
            {
                sssCard.RemoveRows(e.Row, 1);
                if (e.Row < e.NewRow) e.NewRow = e.NewRow - 1;
                itemBank data = M10.m10d.getBank("NoName");
                if (data.btype == itemBank.Btype.CARD)
                {
                    M10.m10d.DeleteCard(data.bank);
                }
            }
        }
        private void ssCard_EditModeOff(object sender, EventArgs e)
        {
        }
        private void ssCard_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            FarPoint.Win.Spread.Model.CellRange clickpos = ssCard.GetCellFromPixel(0, 0, e.X, e.Y); // マウス押下位置から行を取得して
            // Only rows that hold a record can start a card drag.
            if (sssCard.Rows[clickpos.Row].Tag != null)  // カードなら
            {
                cardDrag = clickpos.Row;
            }
        }

        //----------[ 品名リスト ]-------------------------------------------------------
        private void cmbSort_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Returns at once while injob is set. Otherwise it stores the chosen sort for the
            // active list and redisplays that list.
            if (injob) return;
            switch (ssAct.Name)
            {
                case "ssHinmei":
                    M10.m10d.setHinmeiSort(cmbSort.SelectedIndex, "");
                    disp_hinmei();
                    break;
                case "ssShop":
                    M10.m10d.setShopSort(cmbSort.SelectedIndex, "");
                    disp_shop();
                    break;
            }
        }

        private void ssHinmei_EditModeOff(object sender, EventArgs e)
        {
            // Leaving a blank name in a row with no record removes the row. ActiveRowIndex is set
            // back to the same index, so the row below takes its place as the active row.
            if (sssHinmei.ActiveColumnIndex == 0)       //登録名称の場合
                if (sssHinmei.ActiveCell.Text == "")    //登録名称が空白の場合
                    if (sssHinmei.Rows[sssHinmei.ActiveRowIndex].Tag == null)   // データがない行の場合
                    {
                        int n = sssHinmei.ActiveRowIndex;
                        sssHinmei.RemoveRows(n, 1);        // 行削除
                        sssHinmei.ActiveRowIndex = n;
                    }
        }
        private void ssShop_EditModeOff(object sender, EventArgs e)
        {
            // Same removal of a blank, unsaved row as ssHinmei_EditModeOff, on the shop sheet.
            if (sssShop.ActiveColumnIndex == 0)       //登録名称の場合
                if (sssShop.ActiveCell.Text == "")    //登録名称が空白の場合
                    if (sssShop.Rows[sssShop.ActiveRowIndex].Tag == null)   // データがない行の場合
                    {
                        int n = sssShop.ActiveRowIndex;
                        sssShop.RemoveRows(n, 1);        // 行削除
                        sssShop.ActiveRowIndex = n;
                    }
        }

        private void ssCard_ButtonClicked(object sender, EditorNotifyEventArgs e)
        {
            CardDetailChange();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a form shown as a dialog closes it, and the caller receives
            // Abort.
            DialogResult = DialogResult.Abort;
        }

        private void ssHinmei_ComboSelChange(object sender, EditorNotifyEventArgs e)
        {
            // Selecting in column 2 refills the row's column 3 list through M10.SetSSUtiwakeList,
            // using column 2's value converted to an integer.
            if (e.Column == 2)
            {
                M10.SetSSUtiwakeList(sssHinmei, Convert.ToInt32(sssHinmei.Cells[e.Row, 2].Value), e.Row, 3);
            }
        }
    }
}
