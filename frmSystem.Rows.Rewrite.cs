/*
 * Deletes, reorders and edits rows in the spreadsheet grids of the system form: e-money, cards,
 * card withdrawal accounts, item names, shops, komoku, utiwake, memos and banks. Deletions ask the
 * user to confirm, call the matching m10d methods, then redraw the grids and restore the selection
 * and highlight. Drag reordering shares one pattern per grid: MouseDown stores the source row in a
 * drag field, MouseMove picks a cursor from the row under the pointer, and MouseUp calls a Move
 * method and resets the field to -1. The up and down buttons call the same Move methods with the
 * active row plus or minus one, chosen by ssAct.Name. The edit-mode-off handlers turn typed text
 * into new or updated records and remove records still named "NoName" when their cell is left
 * blank.
 */
using System;
using System.Data;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using M10;
using M10data;
using mom10.My;

namespace mom10;

public partial class frmSystem : Form
{
    /// <summary>
    /// Deletes the e-money account in the active row after up to three confirmations, then removes
    /// the cards, kakei rows and MonAuto rows tied to it. A row with no Tag holds no record and is
    /// ignored.
    /// </summary>
    private void DeleteEmoney()
    {
        if (sssEmoney.Rows[sssEmoney.ActiveRowIndex].Tag == null)
        {
            return;
        }

        // When sysmode is 1 the delete is refused with a warning; any other mode goes ahead.
        if (sysmode == 1)
        {
            _ = m10d.MsgBox("各種設定では、電子マネーの削除はできません。\n環境設定から行なってください。", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, SoundItem.Talk_それはできないよ);
        }
        else
        {
            var itemBank = (itemBank)sssEmoney.Rows[sssEmoney.ActiveRowIndex].Tag;
            var message = "電子マネーから『" + itemBank.bankname + "』を削除します。";
            // The default button is Button2, the Cancel choice, so pressing Enter by accident does
            // not delete.
            if (m10d.MsgBox(message, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, SoundItem.Talk_実行するよ, MessageBoxDefaultButton.Button2) != DialogResult.OK)
            {
                return;
            }

            // The card table is read before anything is deleted so the loop below still has the
            // card ids after the account is removed.
            var dataTable = m10d.getCardBankOnBankTable(itemBank.bank);
            // The card warning appears only when cards exist; cancelling it stops the whole
            // delete, because nothing has been removed yet.
            if (dataTable.Rows.Count > 0 && m10d.MsgBox("『 " + itemBank.bankname + " 』に関連したカードがあります。\nカードとその明細も削除します。", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, SoundItem.Talk_どうする, MessageBoxDefaultButton.Button2) == DialogResult.Cancel)
            {
                return;
            }

            // The single | runs both existence checks every time, and a true result from either
            // one shows the warning that balances will change.
            if ((m10d.GetKakeiExists(itemBank) | m10d.GetMonAutoExists(itemBank)) && m10d.MsgBox("『 " + itemBank.bankname + " 』が含まれる家計データがあります。\n家計データも削除します。\n削除後は残高が変動します。\n削除しますがよろしいですか？", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, SoundItem.Talk_どうする, MessageBoxDefaultButton.Button2) == DialogResult.Cancel)
            {
                return;
            }

            // Records are removed in this order: the account, each card by its "bank" column, the
            // kakei rows, then each MonAuto row by its "id" column.
            m10d.DeleteBank(itemBank);
            foreach (DataRow row in dataTable.Rows)
            {
                m10d.DeleteCard(Convert.ToInt32(row["bank"]));
            }

            m10d.DeleteKakei(itemBank);
            foreach (DataRow row2 in m10d.GetMonAutoTable(itemBank).Rows)
            {
                m10d.deleteMonAuto(Convert.ToInt32(row2["id"]));
            }

            // Both grids are redrawn because the account's cards were removed along with it.
            disp_emoney();
            disp_card();
            // The same row index is selected again at column 1; after the redraw that index holds
            // the row that followed the deleted one.
            sssEmoney.SetActiveCell(sssEmoney.ActiveRowIndex, 1);
            SetSelectColor(sssEmoney, ControlRow: true, -1);
            // dsprowcheck is written as "True" after each delete or rename in this file, as in
            // DeleteCard and ssUtiwake_EditModeOff.
            _ = m10d.writeDef("dsprowcheck", "True");
            SetInitBankDisp();
        }
    }

    /// <summary>
    /// Deletes the card in the active row with the same confirm-then-cascade steps as DeleteEmoney,
    /// minus the linked-card step. Kakei and MonAuto rows for the card are removed too.
    /// </summary>
    private void DeleteCard()
    {
        if (sssCard.Rows[sssCard.ActiveRowIndex].Tag == null)
        {
            return;
        }

        if (sysmode == 1)
        {
            _ = m10d.MsgBox("各種設定では、カードの削除はできません。\n環境設定から行なってください。", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, SoundItem.Talk_それはできないよ);
        }
        else
        {
            var itemBank = (itemBank)sssCard.Rows[sssCard.ActiveRowIndex].Tag;
            var message = "カードから『" + itemBank.bankname + "』を削除します。";
            if (m10d.MsgBox(message, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, SoundItem.Talk_実行するよ, MessageBoxDefaultButton.Button2) != DialogResult.OK)
            {
                return;
            }

            // The warning says the balance of this card's withdrawal account will change, not the
            // card's own balance.
            if ((m10d.GetKakeiExists(itemBank) | m10d.GetMonAutoExists(itemBank)) && m10d.MsgBox("『 " + itemBank.bankname + " 』が含まれる家計データがあります。\n家計データも削除します。\n削除後はこのカードの引落口座の残高が変動します。\n削除しますがよろしいですか？", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, SoundItem.Talk_どうする, MessageBoxDefaultButton.Button2) == DialogResult.Cancel)
            {
                return;
            }

            m10d.DeleteCard(itemBank.bank);
            m10d.DeleteKakei(itemBank);
            foreach (DataRow row in m10d.GetMonAutoTable(itemBank).Rows)
            {
                m10d.deleteMonAuto(Convert.ToInt32(row["id"]));
            }

            disp_card();
            sssCard.SetActiveCell(sssCard.ActiveRowIndex, 1);
            SetSelectColor(sssCard, ControlRow: true, -1);
            // The card detail is refreshed after the card list is redrawn, so it shows the row
            // that is now active.
            disp_carddetail();
            _ = m10d.writeDef("dsprowcheck", "True");
            SetInitBankDisp();
        }
    }

    /// <summary>
    /// Removes one withdrawal-account row from sssCardBank for the card selected in sssCard, then
    /// recalculates that card's statements. It returns early when GetLastNonEmptyRow gives 0 or the
    /// selected card row has no Tag.
    /// </summary>
    private void DeleteCardBank()
    {
        if (sssCardBank.GetLastNonEmptyRow(NonEmptyItemFlag.Data) == 0)
        {
            return;
        }

        var itemBank = (itemBank)sssCard.ActiveRow.Tag;
        if (itemBank == null)
        {
            return;
        }

        var activeRowIndex = sssCardBank.ActiveRowIndex;
        // A row with no Tag was never saved, so it leaves the grid without a database call.
        if (sssCardBank.Rows[activeRowIndex].Tag != null)
        {
            // Only for row 0, the date in column 0 of row 1 is passed to ExistCardKakei. If kakei
            // data is found, the delete is refused and the user is told to change the account
            // instead.
            if (activeRowIndex == 0 && m10d.ExistCardKakei(itemBank.bank, (DateTime)sssCardBank.Cells[activeRowIndex + 1, 0].Value))
            {
                _ = m10d.MsgBox("対象の期間に含まれる家計データがあります。\n削除ではなく、引落口座の指定を変更してください。", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, SoundItem.Talk_それはできないよ);
                return;
            }

            // The row Tag of this grid holds the card-bank record id as an int.
            var cardbank = (int)sssCardBank.Rows[activeRowIndex].Tag;
            m10d.DeleteCardBank(cardbank);
        }

        sssCardBank.Rows.Remove(activeRowIndex, 1);
        // The notice is shown before CardBankRecalc starts, so the user sees it while the
        // recalculation runs.
        m10d.MsgBoard("カード明細再集計中", MessageBoxIcon.Asterisk, SoundItem.Talk_ちょっと待ってね, 2000);
        m10d.CardBankRecalc(itemBank.bank);
        // Removing a row shrinks the grid, so the count is raised by one again: 10 rows become 9
        // after Remove, then 10.
        sssCardBank.Rows.Count++;
    }

    /// <summary>
    /// Deletes the item-name row under the cursor after confirmation and ignores rows with a blank
    /// name. Here the default button is Button1, the OK choice, unlike the account deletes.
    /// </summary>
    private void DeleteHinmei()
    {
        if (sssHinmei.Cells[sssHinmei.ActiveRowIndex, 0].Text == "")
        {
            return;
        }

        if (m10d.MsgBox("品名リストから『" + sssHinmei.Cells[sssHinmei.ActiveRowIndex, 0].Text + "』を削除します。", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, SoundItem.Talk_実行するよ, MessageBoxDefaultButton.Button1) == DialogResult.Cancel)
        {
            return;
        }

        // Only rows with a Tag are stored records; rows without one are simply removed from the
        // grid.
        if (sssHinmei.ActiveRow.Tag != null)
        {
            var itemHinmei = (itemHinmei)sssHinmei.ActiveRow.Tag;
            m10d.DeleteHinmei(itemHinmei);
        }

        sssHinmei.RemoveRows(sssHinmei.ActiveRowIndex, 1);
        // The grid is padded back to at least 30 rows. For example, 30 rows minus one gives 29,
        // which is reset to 30, while 45 minus one stays at 44.
        if (sssHinmei.Rows.Count < 30)
        {
            sssHinmei.Rows.Count = 30;
        }
    }

    /// <summary>
    /// Same steps as DeleteHinmei, applied to the shop grid and itemShop records.
    /// </summary>
    private void DeleteShop()
    {
        if (sssShop.Cells[sssShop.ActiveRowIndex, 0].Text == "")
        {
            return;
        }

        if (m10d.MsgBox("店名リストから『" + sssShop.Cells[sssShop.ActiveRowIndex, 0].Text + "』を削除します。", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, SoundItem.Talk_実行するよ, MessageBoxDefaultButton.Button1) == DialogResult.Cancel)
        {
            return;
        }

        if (sssShop.ActiveRow.Tag != null)
        {
            var itemShop = (itemShop)sssShop.ActiveRow.Tag;
            m10d.DeleteShop(itemShop);
        }

        sssShop.RemoveRows(sssShop.ActiveRowIndex, 1);
        if (sssShop.Rows.Count < 30)
        {
            sssShop.Rows.Count = 30;
        }
    }

    private void ssKomoku_CellClick(object sender, CellClickEventArgs e)
    {
    }

    /// <summary>
    /// A drag starts only when the row under the pointer has a Tag whose ctype, cast to int, is 0
    /// or 1. komokuDrag stores that row and the current normal cursor is saved so it can be
    /// restored later.
    /// </summary>
    private void ssKomoku_MouseDown(object sender, MouseEventArgs e)
    {
        var cellFromPixel = ssKomoku.GetCellFromPixel(0, 0, e.X, e.Y);
        var itemKomoku = (itemKomoku)sssKomoku.Rows[cellFromPixel.Row].Tag;
        if (itemKomoku != null && (int)itemKomoku.ctype <= 1)
        {
            komokuDrag = cellFromPixel.Row;
            ssNormalCursor = ssKomoku.GetCursor(CursorType.Normal);
        }
    }

    /// <summary>
    /// While a button is held, the cursor shows dragCursor over a tagged row of the same ctype,
    /// dragdisCursor over one of another ctype, and the saved cursor over the source row. Untagged
    /// target rows leave the cursor unchanged.
    /// </summary>
    private void ssKomoku_MouseMove(object sender, MouseEventArgs e)
    {
        if (komokuDrag == -1)
        {
            return;
        }

        if (e.Button != MouseButtons.None)
        {
            var cellFromPixel = ssKomoku.GetCellFromPixel(0, 0, e.X, e.Y);
            var itemKomoku = (itemKomoku)sssKomoku.Rows[komokuDrag].Tag;
            if (((itemKomoku)sssKomoku.Rows[cellFromPixel.Row].Tag) != null)
            {
                if (komokuDrag != cellFromPixel.Row)
                {
                    // Only rows of the same ctype are valid targets, because MoveKomoku ignores a
                    // drop onto a row of a different ctype.
                    if (itemKomoku.ctype == ((itemKomoku)sssKomoku.Rows[cellFromPixel.Row].Tag).ctype)
                    {
                        ssKomoku.SetCursor(CursorType.Normal, dragCursor);
                        return;
                    }

                    ssKomoku.SetCursor(CursorType.Normal, dragdisCursor);
                    ssKomoku.SetCursor(CursorType.MouseDownAndMove, dragdisCursor);
                }
                else
                {
                    ssKomoku.SetCursor(CursorType.Normal, ssNormalCursor);
                }
            }
        }
        else
        {
            // Movement with no button pressed while a drag is still pending cancels the drag and
            // restores both cursor types.
            komokuDrag = -1;
            ssKomoku.SetCursor(CursorType.Normal, ssNormalCursor);
            ssKomoku.SetCursor(CursorType.MouseDownAndMove, ssNormalCursor);
        }
    }

    /// <summary>
    /// A drop onto a different row calls MoveKomoku. The drag state and both cursor types are reset
    /// after every release.
    /// </summary>
    private void ssKomoku_MouseUp(object sender, MouseEventArgs e)
    {
        if (komokuDrag != -1)
        {
            var cellFromPixel = ssKomoku.GetCellFromPixel(0, 0, e.X, e.Y);
            if (komokuDrag != cellFromPixel.Row)
            {
                MoveKomoku(komokuDrag, cellFromPixel.Row);
            }
        }

        komokuDrag = -1;
        ssKomoku.SetCursor(CursorType.Normal, ssNormalCursor);
        ssKomoku.SetCursor(CursorType.MouseDownAndMove, ssNormalCursor);
    }

    /// <summary>
    /// Moves the active row of the grid named by ssAct.Name up one place; a grid name with no
    /// matching case does nothing.
    /// </summary>
    private void btnUp_Click(object sender, EventArgs e)
    {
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
            default:
                break;
        }
    }

    /// <summary>
    /// Mirror of btnUp_Click, with the target set to the active row plus one.
    /// </summary>
    private void btnDown_Click(object sender, EventArgs e)
    {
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
            default:
                break;
        }
    }

    /// <summary>
    /// Shared handler that saves the column widths of whichever spread raised the event, passing an
    /// empty second argument to WriteColW.
    /// </summary>
    private void ss_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
    {
        M10.M10.WriteColW((FpSpread)sender, "");
    }

    /// <summary>
    /// Highlight is reapplied only for rows up to NonEmptyRowCount, but the button state is
    /// refreshed on every cell entry.
    /// </summary>
    private void ssUtiwake_EnterCell(object sender, EnterCellEventArgs e)
    {
        if (e.Row <= sssUtiwake.NonEmptyRowCount)
        {
            SetSelectColor(sssUtiwake, ControlRow: true, -1);
        }

        setButtonDisp();
    }

    /// <summary>
    /// Focus loss is cancelled when the active row's name is blank or duplicated; each check shows
    /// its own message.
    /// </summary>
    private void ssUtiwake_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
        if (UtiwakeEmptyCheck(sssUtiwake.ActiveRowIndex))
        {
            e.Cancel = true;
        }
        else if (UtiwakeDoubleCheck(sssUtiwake.ActiveRowIndex))
        {
            e.Cancel = true;
        }
    }

    /// <summary>
    /// With NonEmptyRowCount 5, only rows 0 to 5 can be entered, so at most one blank row below the
    /// data is reachable. The blank and duplicate checks then run as in Validating, with the
    /// duplicate check using e.Row.
    /// </summary>
    private void ssUtiwake_LeaveCell(object sender, LeaveCellEventArgs e)
    {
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

    /// <summary>
    /// Saves an edit in the utiwake grid. An untagged row with text becomes a new record under the
    /// active komoku, with column 0 ticked. A tagged row whose text was cleared is deleted only if
    /// its stored name is "NoName"; otherwise nothing is saved here.
    /// </summary>
    private void ssUtiwake_EditModeOff(object sender, EventArgs e)
    {
        itemUtiwake itemUtiwake;
        if (sssUtiwake.ActiveRow.Tag == null)
        {
            if (sssUtiwake.Cells[sssUtiwake.ActiveRowIndex, 1].Text == "")
            {
                return;
            }

            sssUtiwake.Cells[sssUtiwake.ActiveRowIndex, 0].Value = true;
            itemUtiwake = new itemUtiwake();
            itemUtiwake.komoku = ((itemKomoku)sssKomoku.ActiveRow.Tag).komoku;
        }
        else
        {
            itemUtiwake = (itemUtiwake)sssUtiwake.ActiveRow.Tag;
            if (sssUtiwake.Cells[sssUtiwake.ActiveRowIndex, 1].Text == "")
            {
                if (itemUtiwake.utiwakename == "NoName")
                {
                    m10d.DeleteUtiwake(itemUtiwake);
                    sssUtiwake.RemoveRows(sssUtiwake.ActiveRowIndex, 1);
                }

                return;
            }
        }

        // The old name is kept so that a duplicate can be rolled back and kakei rows under the old
        // name can be renamed.
        var utiwakename = itemUtiwake.utiwakename;
        itemUtiwake.utiwakename = sssUtiwake.Cells[sssUtiwake.ActiveRowIndex, 1].Text;
        itemUtiwake.calc = Convert.ToBoolean(sssUtiwake.Cells[sssUtiwake.ActiveRowIndex, 0].Value);
        // dsprow is 1-based: grid row 0 is saved as dsprow 1.
        itemUtiwake.dsprow = sssUtiwake.ActiveRowIndex + 1;

        if (UtiwakeEmptyCheck(sssUtiwake.ActiveRowIndex))
        {
            return;
        }

        if (UtiwakeDoubleCheck(sssUtiwake.ActiveRowIndex))
        {
            itemUtiwake.utiwakename = utiwakename;
            return;
        }

        // For a new record (utiwake 0), the number returned by UpdateUtiwake becomes its id and
        // the record becomes the row Tag, so the next edit of this row goes down the
        // existing-record path.
        var num = m10d.UpdateUtiwake(itemUtiwake);
        if (itemUtiwake.utiwake == 0)
        {
            itemUtiwake.utiwake = num;
            sssUtiwake.ActiveRow.Tag = itemUtiwake;
        }
        else if (itemUtiwake.utiwakename != utiwakename && m10d.CheckkakeiTableUtiwake(itemUtiwake.komoku, utiwakename) && m10d.MsgBox("『" + utiwakename + "』で入力した明細があります。\nこれらの明細の内訳も変更しますか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, SoundItem.Talk_どうする, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
        {
            m10d.ReplaceUtiwake(itemUtiwake, utiwakename);
        }

        var activeRowIndex = sssUtiwake.ActiveRowIndex;
        sssUtiwake.SetActiveCell(activeRowIndex, 1);
        SetSelectColor(sssUtiwake, ControlRow: true, -1);
        _ = m10d.writeDef("dsprowcheck", "True");
    }

    /// <summary>
    /// Returns true when any other row has the same column-1 text as row r; blank text never
    /// counts. A match shows a message and reopens editing so the name can be corrected.
    /// </summary>
    private bool UtiwakeDoubleCheck(int r)
    {
        var text = sssUtiwake.Cells[r, 1].Text;
        if (text == "")
        {
            return false;
        }

        var flag = false;
        for (var i = 0; i < sssUtiwake.Rows.Count; i++)
        {
            if (text == sssUtiwake.Cells[i, 1].Text && r != i)
            {
                flag = true;
            }
        }

        if (flag)
        {
            m10d.MsgBoard("内訳名が重複しています。", MessageBoxIcon.Exclamation, SoundItem.Talk_それはできないよ);
            ssUtiwake.StartCellEditing(null, false);
        }

        return flag;
    }

    /// <summary>
    /// Returns true when row r's name is blank and the active row has a Tag. A "NoName" record only
    /// gets a prompt to enter a name; any other record gets its stored name written back into the
    /// cell. Untagged active rows always pass.
    /// </summary>
    private bool UtiwakeEmptyCheck(int r)
    {
        if (sssUtiwake.ActiveRow.Tag == null)
        {
            return false;
        }

        var itemUtiwake = (itemUtiwake)sssUtiwake.ActiveRow.Tag;
        if (sssUtiwake.Cells[r, 1].Text == "")
        {
            if (itemUtiwake.utiwakename == "NoName")
            {
                m10d.MsgBoard("内訳名を設定してください。", MessageBoxIcon.Exclamation, SoundItem.Talk_指定してね);
            }
            else
            {
                m10d.MsgBoard("内訳名が不正です。\n元に戻します", MessageBoxIcon.Exclamation, SoundItem.Talk_それはできないよ);
                sssUtiwake.Cells[r, 1].Text = itemUtiwake.utiwakename;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// For a row with no name, the cell button unticks column 0 and starts editing the name cell.
    /// For a named row, the change is saved through ssUtiwake_EditModeOff.
    /// </summary>
    private void ssUtiwake_ButtonClicked(object sender, EditorNotifyEventArgs e)
    {
        if (sssUtiwake.Cells[e.Row, 1].Text == "")
        {
            sssUtiwake.Cells[e.Row, 0].Value = false;
            sssUtiwake.SetActiveCell(e.Row, 1);
            ssUtiwake.StartCellEditing(null, false);
        }
        else
        {
            ssUtiwake_EditModeOff(null, null);
        }
    }

    /// <summary>
    /// A drag in the utiwake grid starts only on tagged rows; utiwakeDrag holds the source row, and
    /// -1 means no drag is in progress.
    /// </summary>
    private void ssUtiwake_MouseDown(object sender, MouseEventArgs e)
    {
        var cellFromPixel = ssUtiwake.GetCellFromPixel(0, 0, e.X, e.Y);
        if (sssUtiwake.Rows[cellFromPixel.Row].Tag != null)
        {
            utiwakeDrag = cellFromPixel.Row;
        }
    }

    /// <summary>
    /// Shows dragCursor over another tagged row, dragdisCursor over an untagged row, and the arrow
    /// over the source row. Movement with no button pressed cancels the drag.
    /// </summary>
    private void ssUtiwake_MouseMove(object sender, MouseEventArgs e)
    {
        if (utiwakeDrag == -1)
        {
            return;
        }

        if (e.Button != MouseButtons.None)
        {
            var cellFromPixel = ssUtiwake.GetCellFromPixel(0, 0, e.X, e.Y);
            if (utiwakeDrag != cellFromPixel.Row)
            {
                if (sssUtiwake.Rows[cellFromPixel.Row].Tag != null)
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
        else
        {
            utiwakeDrag = -1;
            ssUtiwake.SetCursor(CursorType.Normal, Cursors.Arrow);
        }
    }

    /// <summary>
    /// MoveUtiwake is called on every release after a drag started, even when the drop row is the
    /// source row.
    /// </summary>
    private void ssUtiwake_MouseUp(object sender, MouseEventArgs e)
    {
        if (utiwakeDrag != -1)
        {
            var cellFromPixel = ssUtiwake.GetCellFromPixel(0, 0, e.X, e.Y);
            MoveUtiwake(utiwakeDrag, cellFromPixel.Row);
        }

        utiwakeDrag = -1;
        ssUtiwake.SetCursor(CursorType.Normal, Cursors.Arrow);
    }

    /// <summary>
    /// Saves a memo edit. An untagged row becomes a new record under the active komoku, while a
    /// blanked record still named "NoName" is deleted along with its row. Otherwise the record is
    /// saved with the cell text and a 1-based dsprow.
    /// </summary>
    private void ssMemo_EditModeOff(object sender, EventArgs e)
    {
        itemMemo itemMemo;
        if (sssMemo.ActiveRow.Tag == null)
        {
            itemMemo = new itemMemo();
            itemMemo.komoku = ((itemKomoku)sssKomoku.ActiveRow.Tag).komoku;
        }
        else
        {
            itemMemo = (itemMemo)sssMemo.ActiveRow.Tag;
            if (sssMemo.Cells[sssMemo.ActiveRowIndex, 0].Text == "" && itemMemo.memoname == "NoName")
            {
                m10d.DeleteMemo(itemMemo);
                sssMemo.RemoveRows(sssMemo.ActiveRowIndex, 1);
                return;
            }
        }

        itemMemo.memoname = sssMemo.Cells[sssMemo.ActiveRowIndex, 0].Text;
        itemMemo.dsprow = sssMemo.ActiveRowIndex + 1;
        // UpdateMemo runs before the blank check, so an existing memo that was cleared is first
        // saved and then removed by DeleteMemo, and the grid is padded back to 30 rows.
        m10d.UpdateMemo(itemMemo);
        if (itemMemo.memoname == "")
        {
            m10d.DeleteMemo(itemMemo);
            sssMemo.RemoveRows(sssMemo.ActiveRowIndex, 1);
            if (sssMemo.Rows.Count < 30)
            {
                sssMemo.Rows.Count = 30;
            }
        }

        // Column 0 of the current active row is selected again and the highlight is reapplied.
        var activeRowIndex = sssMemo.ActiveRowIndex;
        sssMemo.SetActiveCell(activeRowIndex, 0);
        SetSelectColor(sssMemo, ControlRow: true, -1);
    }

    /// <summary>
    /// A memo drag starts only on tagged rows; memoDrag holds the source row.
    /// </summary>
    private void ssMemo_MouseDown(object sender, MouseEventArgs e)
    {
        var cellFromPixel = ssMemo.GetCellFromPixel(0, 0, e.X, e.Y);
        if (sssMemo.Rows[cellFromPixel.Row].Tag != null)
        {
            memoDrag = cellFromPixel.Row;
        }
    }

    /// <summary>
    /// Uses the same cursor rules as the utiwake grid: dragCursor over tagged rows, dragdisCursor
    /// over untagged ones, the arrow over the source row, and cancellation when no button is held.
    /// </summary>
    private void ssMemo_MouseMove(object sender, MouseEventArgs e)
    {
        if (memoDrag == -1)
        {
            return;
        }

        if (e.Button != MouseButtons.None)
        {
            var cellFromPixel = ssMemo.GetCellFromPixel(0, 0, e.X, e.Y);
            if (memoDrag != cellFromPixel.Row)
            {
                if (sssMemo.Rows[cellFromPixel.Row].Tag != null)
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
        else
        {
            ssMemo.SetCursor(CursorType.Normal, Cursors.Arrow);
            memoDrag = -1;
        }
    }

    /// <summary>
    /// MoveMemo runs on any release after a drag started, then the drag state and cursor are reset.
    /// </summary>
    private void ssMemo_MouseUp(object sender, MouseEventArgs e)
    {
        if (memoDrag != -1)
        {
            var cellFromPixel = ssMemo.GetCellFromPixel(0, 0, e.X, e.Y);
            MoveMemo(memoDrag, cellFromPixel.Row);
        }

        memoDrag = -1;
        ssMemo.SetCursor(CursorType.Normal, Cursors.Arrow);
    }

    /// <summary>
    /// Blocks moves below the first blank row, then blocks leaving while another row holds the same
    /// memo text. The message is shown once for each matching row. ss_LeaveCell still receives the
    /// event when Cancel was set by the duplicate check.
    /// </summary>
    private void ssMemo_LeaveCell(object sender, LeaveCellEventArgs e)
    {
        if (e.NewRow > sssMemo.NonEmptyRowCount)
        {
            e.Cancel = true;
            return;
        }

        var activeRowIndex = sssMemo.ActiveRowIndex;
        var text = sssMemo.Cells[activeRowIndex, 0].Text;
        if (text != "")
        {
            for (var i = 0; i < sssMemo.Rows.Count; i++)
            {
                if (text == sssMemo.Cells[i, 0].Text && activeRowIndex != i)
                {
                    m10d.MsgBoard("備考名が重複しています。", MessageBoxIcon.Exclamation, SoundItem.Talk_それはできないよ);
                    e.Cancel = true;
                }
            }
        }

        ss_LeaveCell(sender, e);
    }

    /// <summary>
    /// Same as ssUtiwake_EnterCell, applied to the memo grid.
    /// </summary>
    private void ssMemo_EnterCell(object sender, EnterCellEventArgs e)
    {
        if (e.Row <= sssMemo.NonEmptyRowCount)
        {
            SetSelectColor(sssMemo, ControlRow: true, -1);
        }

        setButtonDisp();
    }

    /// <summary>
    /// Moves the komoku in row r1 to the position of row r, but only when r has a Tag of the same
    /// ctype. A temporary "$$$Temp$$$" komoku is inserted at the target dsprow, the moved item
    /// takes that dsprow, and the temporary one is deleted. For example, moving dsprow 2 onto
    /// dsprow 5 uses slot 6.
    /// </summary>
    private void MoveKomoku(int r1, int r)
    {
        if (r1 == r)
        {
            return;
        }

        var itemKomoku = (itemKomoku)sssKomoku.Rows[r1].Tag;
        var itemKomoku2 = (itemKomoku)sssKomoku.Rows[r].Tag;
        if (itemKomoku2 != null && itemKomoku.ctype == itemKomoku2.ctype)
        {
            // When moving downwards, the target slot is raised by one so the item lands after the
            // target row rather than before it.
            if (itemKomoku.dsprow < itemKomoku2.dsprow)
            {
                itemKomoku2.dsprow++;
            }

            var num = m10d.InsertKomoku("$$$Temp$$$", 0, itemKomoku.ctype, itemKomoku2.dsprow, 0);
            itemKomoku.dsprow = itemKomoku2.dsprow;
            m10d.UpdateKomoku(itemKomoku);
            m10d.DeleteKomoku(num);
            // Redraws the grid, selects the destination row, and refreshes its detail, highlight
            // and buttons.
            disp_komoku(true);
            sssKomoku.SetActiveCell(r, 1);
            komoku_detail();
            SetSelectColor(sssKomoku, ControlRow: true, -1);
            setButtonDisp();
        }
    }

    /// <summary>
    /// A bank drag starts only on tagged rows; bankDrag holds the source row.
    /// </summary>
    private void ssBank_MouseDown(object sender, MouseEventArgs e)
    {
        var cellFromPixel = ssBank.GetCellFromPixel(0, 0, e.X, e.Y);
        if (sssBank.Rows[cellFromPixel.Row].Tag != null)
        {
            bankDrag = cellFromPixel.Row;
        }
    }

    /// <summary>
    /// Same cursor rules as the memo and utiwake grids, based on whether the row under the pointer
    /// has a Tag.
    /// </summary>
    private void ssBank_MouseMove(object sender, MouseEventArgs e)
    {
        if (bankDrag == -1)
        {
            return;
        }

        if (e.Button != MouseButtons.None)
        {
            var cellFromPixel = ssBank.GetCellFromPixel(0, 0, e.X, e.Y);
            if (bankDrag != cellFromPixel.Row)
            {
                if (sssBank.Rows[cellFromPixel.Row].Tag != null)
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
        else
        {
            ssBank.SetCursor(CursorType.Normal, Cursors.Arrow);
            bankDrag = -1;
        }
    }

    /// <summary>
    /// MoveBank runs on any release after a drag started, then the drag state and cursor are reset.
    /// </summary>
    private void ssBank_MouseUp(object sender, MouseEventArgs e)
    {
        if (bankDrag != -1)
        {
            var cellFromPixel = ssBank.GetCellFromPixel(0, 0, e.X, e.Y);
            MoveBank(bankDrag, cellFromPixel.Row);
        }

        bankDrag = -1;
        ssBank.SetCursor(CursorType.Normal, Cursors.Arrow);
    }

    /// <summary>
    /// The highlight gets e.Row directly, where the other grids pass -1. CheckRowCount runs on
    /// every entry, before the buttons are refreshed.
    /// </summary>
    private void ssBank_EnterCell(object sender, EnterCellEventArgs e)
    {
        if (e.Row <= sssBank.NonEmptyRowCount)
        {
            SetSelectColor(sssBank, ControlRow: true, e.Row);
        }

        CheckRowCount(sssBank);
        setButtonDisp();
    }

    /// <summary>
    /// Leaving is blocked past the first blank row or when ss_OriginalValidate(sssBank, 0) returns
    /// true; only an allowed move reaches ss_LeaveCell.
    /// </summary>
    private void ssBank_LeaveCell(object sender, LeaveCellEventArgs e)
    {
        if (e.NewRow > sssBank.NonEmptyRowCount)
        {
            e.Cancel = true;
        }
        else if (ss_OriginalValidate(sssBank, 0))
        {
            e.Cancel = true;
        }
        else
        {
            ss_LeaveCell(sender, e);
        }
    }

    /// <summary>
    /// Every change in the e-money grid runs ss_OriginalValidate with 1000, and the result is
    /// discarded.
    /// </summary>
    private void ssEmoney_Change(object sender, ChangeEventArgs e)
    {
        _ = ss_OriginalValidate(sssEmoney, 1000);
    }

    /// <summary>
    /// An untagged row is not saved here. A tagged record with columns 1 and 2 both blank and
    /// bankname2 still "NoName" is deleted and its row removed.
    /// </summary>
    private void ssEmoney_EditModeOff(object sender, EventArgs e)
    {
        var activeRowIndex = sssEmoney.ActiveRowIndex;
        if (sssEmoney.ActiveRow.Tag == null)
        {
            _ = new itemBank();
            return;
        }

        var itemBank = (itemBank)sssEmoney.ActiveRow.Tag;
        if (sssEmoney.Cells[activeRowIndex, 1].Text == "" && sssEmoney.Cells[activeRowIndex, 2].Text == "" && itemBank.bankname2 == "NoName")
        {
            m10d.DeleteBank(itemBank);
            sssEmoney.RemoveRows(activeRowIndex, 1);
        }
    }
}
