/*
 * Handles the remaining events of the settings form's lists and side panels: editor setup when a
 * cell starts editing, validation that keeps focus in a list with a bad row, reordering by buttons
 * or by dragging, the popup menu that mirrors the toolbar, the card detail panel, the password
 * fields and the environment-tab actions. Each reorder writes through M10.m10d, then redisplays
 * the list and restores the active cell, the selection color and the button visibility, in that
 * order. The validating handlers share errtab, which holds the tab that must stay selected, or -1.
 * ssPopup and cardNameErr carry state from one event to a later one.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace mom10
{
    /// <summary>
    /// 設定：各一覧の編集開始・検証、ポップアップメニュー、並べ替え、カード詳細、パスワード欄、環境タブの残りのイベント
    /// </summary>
    public partial class frmSystem : Form
    {
        /// <summary>
        /// Set on every popup opening, and null when the menu was opened from something other than
        /// a spread. It keeps its value after the menu closes, and mnuPopupColWInit_Click falls
        /// back to ssAct when it is null.
        /// </summary>
        FpSpread ssPopup;           // ポップアップメニューを開いた一覧
        /// <summary>
        /// Written in the Leave handler and read in the Validating handler that follows it, so it
        /// relies on WinForms raising Leave before Validating.
        /// </summary>
        bool cardNameErr;           // txtCardName2_Leave で略称が重複していた

        //----------[ 編集開始 ]-------------------------------------------------------
        /// <summary>
        /// 編集を始めたセルのエディタを整える。エディタの右クリックで一覧のポップアップ(追加・削除)が出ないようにし、
        /// 文字列は IME をオンにする。日付・金額のサイドボタンにはセル位置(X=列, Y=行)を持たせ、
        /// DateSideButtonClick / CalcSideButtonClick につなぐ。
        /// </summary>
        private void SetupEditor(FpSpread ss)
        {
            // Returns early when the grid is not actually in edit mode.
            Control ed = ss.EditingControl;
            if (ed == null) return;
            SheetView sss = ss.ActiveSheet;
            ed.ContextMenu = new ContextMenu();
            // Only text cells get the IME turned on; number and date editors keep their own mode.
            if (sss.GetCellType(sss.ActiveRowIndex, sss.ActiveColumnIndex) is TextCellType) ed.ImeMode = ImeMode.On;
            EventHandler click = null;
            // Only number and date editors get a side-button handler; any other editor returns at
            // the next check with no handler attached.
            if (ed is GcNumber) click = CalcSideButtonClick;
            if (ed is GcDateTime) click = DateSideButtonClick;
            if (click == null) return;
            foreach (SideButton sb in ed.Controls.OfType<SideButton>())
            {
                // The Tag is rewritten on every edit start, so the click handler always reads the
                // cell being edited now, not one edited earlier with the same reused editor.
                sb.Tag = new Point(sss.ActiveColumnIndex, sss.ActiveRowIndex);
                sb.Click -= click;      // エディタが使い回されても二重につながないように
                sb.Click += click;
            }
        }
        /// <summary>
        /// All ten EditModeOn handlers only pass their own spread to SetupEditor.
        /// </summary>
        private void ssCutday_EditModeOn(object sender, EventArgs e) { SetupEditor(ssCutday); }
        private void ssKomoku_EditModeOn(object sender, EventArgs e) { SetupEditor(ssKomoku); }
        private void ssUtiwake_EditModeOn(object sender, EventArgs e) { SetupEditor(ssUtiwake); }
        private void ssMemo_EditModeOn(object sender, EventArgs e) { SetupEditor(ssMemo); }
        private void ssBank_EditModeOn(object sender, EventArgs e) { SetupEditor(ssBank); }
        private void ssEmoney_EditModeOn(object sender, EventArgs e) { SetupEditor(ssEmoney); }
        private void ssCard_EditModeOn(object sender, EventArgs e) { SetupEditor(ssCard); }
        private void ssCardBank_EditModeOn(object sender, EventArgs e) { SetupEditor(ssCardBank); }
        private void ssHinmei_EditModeOn(object sender, EventArgs e) { SetupEditor(ssHinmei); }
        private void ssShop_EditModeOn(object sender, EventArgs e) { SetupEditor(ssShop); }

        //----------[ 一覧を離れるときの検証 ]---------------------------------------------
        /// <summary>
        /// 入力途中の行が不正なままでは一覧から出られない。errtab を立てている間はタブも切り替えられない(tabSystem_Selecting)。
        /// </summary>
        private void ssBank_Validating(object sender, CancelEventArgs e)
        {
            // The return value of ss_OriginalValidate is used directly as Cancel, so true keeps
            // the focus in the bank list.
            e.Cancel = ss_OriginalValidate(sssBank, 0);
            // Each successful validation clears errtab to -1, whichever list set it before.
            errtab = e.Cancel ? (int)Tab.Bank : -1;
        }

        private void ssEmoney_Validating(object sender, CancelEventArgs e)
        {
            // Same check as the bank list, with 1000 instead of 0 as the second argument.
            e.Cancel = ss_OriginalValidate(sssEmoney, 1000);
            errtab = e.Cancel ? (int)Tab.Emoney : -1;
        }

        private void ssMemo_Validating(object sender, CancelEventArgs e)
        {
            // The active row's name in column 0 is compared with every other row; an empty name
            // never counts. Example: names "A", "B", "A" with row 2 active match row 0, so dbl
            // becomes true.
            int n = sssMemo.ActiveRowIndex;
            string val = sssMemo.Cells[n, 0].Text;
            bool dbl = false;
            for (int i = 0; i < sssMemo.Rows.Count; i++)
            {
                if (val != "" && i != n && val == sssMemo.Cells[i, 0].Text) dbl = true;
            }
            if (dbl) M10.m10d.MsgBoard("備考名が重複しています。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ, 2000, true);
            e.Cancel = dbl;
            // The memo list sits on the komoku tab, so that tab is the one held while the
            // duplicate remains.
            errtab = dbl ? (int)Tab.Komoku : -1;
        }

        //----------[ 口座 ]-------------------------------------------------------
        /// <summary>
        /// 「使用」のチェック。名前のない行ではチェックを外して口座名の入力に移り、名前があればすぐ保存する。
        /// </summary>
        private void ssBank_ButtonClicked(object sender, EditorNotifyEventArgs e)
        {
            // Column 1 holds the name and column 0 the use check. When the name is present, the
            // else branch saves the row and ignores the return value.
            if (sssBank.Cells[e.Row, 1].Text == "")
            {
                sssBank.Cells[e.Row, 0].Value = false;
                sssBank.SetActiveCell(e.Row, 1);
                ssBank.StartCellEditing(null, false);
            }
            else ss_OriginalValidate(sssBank, 0);
        }

        private void ssBank_EditChange(object sender, EditorNotifyEventArgs e)
        {
            // 新しい行に入力し始めたら、その口座は使うものとしてチェックを入れておく
            itemBank bk = (itemBank)sssBank.Rows[e.Row].Tag;
            // A null Tag marks a blank row with no stored data, and the "NoName" short name is
            // also treated as a new row.
            if (bk == null || bk.bankname2 == "NoName") sssBank.Cells[e.Row, 0].Value = true;
        }

        private void cmbInitBank_SelectedValueChanged(object sender, EventArgs e)
        {
            // 明細一覧・レシート入力の取扱の初期値(GetInitBank が読む)
            itemBank bk = cmbInitBank.SelectedItem as itemBank;
            // Nothing is written when the selection is not an itemBank, for example after the
            // combo is cleared; the saved value is the bank number as text.
            if (bk != null) M10.m10d.writeDef("InitBank", bk.bank.ToString());
        }

        //----------[ 並べ替え ]-------------------------------------------------------
        /// <summary>
        /// 内訳の並べ替え。表示順(ID)のずらしと小計用の費目の並びは UpdateUtiwakeDsprow が行う。
        /// </summary>
        private void MoveUtiwake(int r1, int r)
        {
            // The target r must be a real row and must differ from the source r1.
            if (r1 == r || r < 0 || r >= sssUtiwake.Rows.Count) return;
            itemUtiwake data1 = (itemUtiwake)sssUtiwake.Rows[r1].Tag;
            itemUtiwake data2 = (itemUtiwake)sssUtiwake.Rows[r].Tag;
            if (data1 == null || data2 == null) return;     // 空白行へは移さない
            // Both display orders, plus the komoku and name of the moved item, are passed so the
            // data layer can shift the rows between them.
            M10.m10d.UpdateUtiwakeDsprow(data1.dsprow, data2.dsprow, data1.komoku, data1.utiwakename);
            M10.m10d.writeDef("dsprowcheck", "True");
            // Redisplay rebuilds the row Tags, so data1 and data2 no longer match the grid after
            // this point.
            disp_komoku(false);
            disp_utiwake(data1.komoku);
            // The active cell goes to index r, which after redisplay is the row where the moved
            // item now sits.
            sssUtiwake.SetActiveCell(r, 1);
            SetSelectColor(sssUtiwake, true, -1);
            setButtonDisp();
        }

        /// <summary>
        /// 備考の並べ替え。移動元を消して表示順を詰め、移動先の位置に挿入し直す。
        /// 下へ移すときは移動先の行の下に、上へ移すときは上に入る。
        /// </summary>
        private void MoveMemo(int r1, int r)
        {
            if (r1 == r || r < 0 || r >= sssMemo.Rows.Count) return;
            itemMemo data1 = (itemMemo)sssMemo.Rows[r1].Tag;
            itemMemo data2 = (itemMemo)sssMemo.Rows[r].Tag;
            if (data1 == null || data2 == null) return;
            // The target position is read before DeleteMemo compacts the order. Example: with
            // orders 1 to 4, moving 1 onto 3 deletes it (3 becomes 2) and re-inserts it at 3,
            // after the old 3. Moving 3 onto 1 inserts it at 1, before the old 1.
            int pos = data2.dsprow;
            M10.m10d.DeleteMemo(data1);
            // Only komoku and name are passed, so the memo is created again from those two values.
            M10.m10d.InsertMemo(data1.komoku, data1.memoname, pos);
            disp_memo(data1.komoku);
            // Column 0 is used because the memo list has a single column.
            sssMemo.SetActiveCell(r, 0);
            SetSelectColor(sssMemo, true, -1);
            setButtonDisp();
        }

        /// <summary>
        /// 口座・電子マネー・カードの並べ替え(MoveKomoku と同じ手順)。移動先に仮の口座を挿入して場所を空け、
        /// 移動元をその位置に書いてから仮の口座を消す。DeleteBank が同じ種類の表示順を詰め直す。
        /// 下へ移すときは移動先の行の下に入る。空白行への移動は無視して false を返す。
        /// </summary>
        private bool MoveBankRow(SheetView sss, int r1, int r)
        {
            if (r1 == r || r < 0 || r >= sss.Rows.Count) return false;
            itemBank data1 = (itemBank)sss.Rows[r1].Tag;
            itemBank data2 = (itemBank)sss.Rows[r].Tag;
            if (data1 == null || data2 == null) return false;
            // Runs before data1.btype is read for the temporary insert.
            data1.CheckBtype();
            // Example: order 2 dropped on 5 gives pos 6, after the target; order 5 dropped on 2
            // gives pos 2, before the target.
            int pos = data1.dsprow < data2.dsprow ? data2.dsprow + 1 : data2.dsprow;
            // The temporary entry has the same btype, so it takes position pos in that type's
            // order only.
            itemBank tmp = M10.m10d.InsertBank("$$$Temp$$$", "$$$Temp$$$", data1.btype, pos);
            data1.dsprow = pos;
            M10.m10d.WriteBank(data1);
            // Must come after WriteBank, so data1 already holds pos when the order is compacted.
            M10.m10d.DeleteBank(tmp);
            // The cache is refreshed after all writes and before the caller redisplays the list.
            M10.m10d.CacheBankTable();
            M10.m10d.writeDef("dsprowcheck", "True");
            // True tells the caller to redisplay; every failed guard above returns false and
            // leaves the list as it was.
            return true;
        }

        private void MoveBank(int r1, int r)
        {
            if (!MoveBankRow(sssBank, r1, r)) return;
            disp_bank();
            sssBank.SetActiveCell(r, 1);
            SetSelectColor(sssBank, true, -1);
            // The initial-account display is refreshed after every bank, e-money or card reorder.
            SetInitBankDisp();
            setButtonDisp();
        }

        private void MoveEmoney(int r1, int r)
        {
            if (!MoveBankRow(sssEmoney, r1, r)) return;
            disp_emoney();
            sssEmoney.SetActiveCell(r, 1);
            SetSelectColor(sssEmoney, true, -1);
            SetInitBankDisp();
            setButtonDisp();
        }

        private void MoveCard(int r1, int r)
        {
            if (!MoveBankRow(sssCard, r1, r)) return;
            disp_card();
            sssCard.SetActiveCell(r, 1);
            SetSelectColor(sssCard, true, -1);
            // For cards, the detail panel and its arrow are redrawn too, since the active row now
            // holds a different card.
            disp_carddetail();
            disp_cardarrow();
            SetInitBankDisp();
            setButtonDisp();
        }

        //----------[ 列幅 ]-------------------------------------------------------
        /// <summary>
        /// 列幅の初期値。各列に入る見本の文字列から画面フォントで幅を決める(保存された列幅がないとき・初期値に戻すとき)。
        /// </summary>
        private void SetupColW(FpSpread ss)
        {
            // Each array holds one sample per column, in column order. M10.setupColWidth measures
            // the samples with the screen font sfont.
            string name = "壱弐参四五六七八九十";
            string abbr = "壱弐参四五";
            string day = " 0000/00/00　▼";
            string money = " -000,000,000　";
            string[] t;
            // Chosen by the control's Name, so a list whose name matches no case gets the ssShop
            // widths from the default branch.
            switch (ss.Name)
            {
                case "ssCutday": t = new string[] { " 0000年00月　", day, " 0000/00/00　" }; break;
                case "ssKomoku": t = new string[] { "　　", name }; break;
                case "ssUtiwake": t = new string[] { " 集計 ", name }; break;
                case "ssMemo": t = new string[] { name }; break;
                case "ssBank": t = new string[] { " 使用 ", name, abbr, day, money, name }; break;
                case "ssEmoney": t = new string[] { " 使用 ", name, abbr, day, money, name, " nanaco ", " 0000000000000000 " }; break;
                case "ssCard": t = new string[] { " 使用 ", name, abbr }; break;
                case "ssHinmei": t = new string[] { name + "壱弐", "壱弐参四五六", "壱弐参四五六", "壱弐参四五六" }; break;
                default: t = new string[] { name + "壱弐", "壱弐参四五六", " 税込 " }; break;    // ssShop
            }
            M10.setupColWidth(ss, t, M10.m10d.sfont);
        }

        private void ssCutday_ColumnWidthChanged(object sender, FarPoint.Win.Spread.ColumnWidthChangedEventArgs e)
        {
            // 集計期間の一覧はフォーカスで act_Enter を通らないので、ここで列幅を保存する
            ss_ColumnWidthChanged(sender, e);
        }

        //----------[ ポップアップメニュー ]------------------------------------------------
        /// <summary>
        /// 右クリックした一覧を操作の対象にし、ツールバーに出ているボタンと同じ項目だけを出す。
        /// 集計期間の一覧では列幅の初期化だけになる。
        /// </summary>
        private void mnuPopup_Opening(object sender, CancelEventArgs e)
        {
            // The menu is cancelled and not shown when it was opened from something other than a
            // spread.
            ssPopup = mnuPopup.SourceControl as FpSpread;
            if (ssPopup == null)
            {
                e.Cancel = true;
                return;
            }
            // The list-editing items are never shown for the period list, so only the column-width
            // reset is left there.
            bool list = ssPopup != ssCutday;
            if (list)
            {
                // Focus must change first so setButtonDisp computes the toolbar for this list,
                // which the menu then copies.
                if (ssPopup != ssAct) ssPopup.Focus();      // act_Enter で ssAct が変わる
                setButtonDisp();
            }
            // Add, edit and delete follow btnAdd; up and down also need their own button to be
            // visible.
            list = list && btnAdd.Visible;
            mnuPopupAdd.Visible = list;
            mnuPopupEdit.Visible = list;
            mnuPopupDel.Visible = list;
            mnuPopupUp.Visible = list && btnUp.Visible;
            mnuPopupDown.Visible = list && btnDown.Visible;
            // The column-width item is never hidden here, so it is shown for every spread.
            toolStripSeparator1.Visible = mnuPopupUp.Visible || mnuPopupDown.Visible;
            toolStripSeparator2.Visible = list;
        }
        /// <summary>
        /// Each item calls the matching toolbar handler, which acts on ssAct, set by the focus
        /// change when the menu opened.
        /// </summary>
        private void mnuPopupAdd_Click(object sender, EventArgs e) { btnAdd_Click(sender, e); }
        private void mnuPopupEdit_Click(object sender, EventArgs e) { btnEdit_Click(sender, e); }
        private void mnuPopupDel_Click(object sender, EventArgs e) { btnDel_Click(sender, e); }
        private void mnuPopupUp_Click(object sender, EventArgs e) { btnUp_Click(sender, e); }
        private void mnuPopupDown_Click(object sender, EventArgs e) { btnDown_Click(sender, e); }

        private void mnuPopupColWInit_Click(object sender, EventArgs e)
        {
            // The reset targets the list the menu was opened on, or the active list when none is
            // recorded.
            FpSpread ss = ssPopup ?? ssAct;
            if (ss == null) return;
            SetupColW(ss);
            M10.WriteColW(ss, "");
        }

        //----------[ 電子マネー ]-------------------------------------------------------
        private void mnuEmoneyNoDel_Click(object sender, EventArgs e)
        {
            // FeliCa で登録された電子マネーのカード番号(種類・番号)を外す。明細と残高はそのまま
            int n = sssEmoney.ActiveRowIndex;
            // A blank row has a null Tag and nothing to remove.
            itemBank bk = (itemBank)sssEmoney.Rows[n].Tag;
            if (bk == null) return;
            // Cancel is the default button, and any answer other than OK leaves the registration
            // in place.
            if (M10.m10d.MsgBox("『" + bk.bankname + "』のカード番号の登録を削除します。", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, M10data.SoundItem.Talk_実行するよ, MessageBoxDefaultButton.Button2) != DialogResult.OK)
                return;
            // Looks up the registration by the bank number and deletes it.
            M10.m10d.DeleteFelica(M10.m10d.GetFelica(bk.bank));
            // The Inday column and the one after it are cleared in the grid directly, without
            // redisplaying the list.
            sssEmoney.Cells[n, (int)itemBank.tidx.Inday].Value = "";
            sssEmoney.Cells[n, (int)itemBank.tidx.Inday + 1].Value = "";
            // Disabled once the number is removed, for this row.
            mnuEmoneyNoDel.Enabled = false;
        }

        private void chkEmoney_CheckedChanged(object sender, EventArgs e)
        {
            // 「今後、この表示をしない」。disp_emoney / get_para が読む
            M10.m10d.writeIniNum("Setup", "sytem4Msg", chkEmoney.Checked ? 1 : 0);
        }

        /// <summary>
        /// Only hides the notice panel; the setting not to show it again is saved separately by
        /// chkEmoney.
        /// </summary>
        private void btnEmoney_Click(object sender, EventArgs e)
        {
            pnlEmoney.Visible = false;
        }

        //----------[ カード ]-------------------------------------------------------
        private void ssCard_EditModeStarting(object sender, EditModeStartingEventArgs e)
        {
            // カード名・略称は一覧では編集せず、右の詳細欄で入力する
            if (sssCard.ActiveColumnIndex >= 1)
            {
                // Column 0, the use check, still edits in the grid; only columns 1 and up are sent
                // to the detail boxes.
                e.Cancel = true;
                // Column 1 goes to the name box; every later column goes to the short-name box.
                if (sssCard.ActiveColumnIndex == 1) txtCardName.Focus();
                else txtCardName2.Focus();
            }
        }

        private void ssCard_Leave(object sender, EventArgs e)
        {
            // 詳細欄へ移っても、対象のカード行は黄色で示しておく
            SetSelectColor(sssCard, false, -1);
            // Clearing the drag source means a later MouseUp elsewhere moves nothing.
            cardDrag = -1;
        }

        private void ssCard_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // cardDrag holds the source row index while dragging, or -1.
            if (cardDrag != -1)  // ドラッグ中
            {
                // The button was released without this control getting MouseUp, so the drag is
                // dropped without moving anything.
                if (e.Button == System.Windows.Forms.MouseButtons.None)
                {
                    ssCard.SetCursor(CursorType.Normal, Cursors.Arrow);
                    cardDrag = -1;
                }
                else
                {
                    FarPoint.Win.Spread.Model.CellRange nowpos = ssCard.GetCellFromPixel(0, 0, e.X, e.Y);
                    // Pointing at the source row shows the arrow, a row with data shows the drop
                    // cursor, and a blank row or a point outside the cells (Row below 0) shows the
                    // no-drop cursor. This matches what MoveBankRow accepts.
                    if (cardDrag == nowpos.Row)
                        ssCard.SetCursor(CursorType.Normal, Cursors.Arrow);
                    else if (nowpos.Row >= 0 && sssCard.Rows[nowpos.Row].Tag != null)
                        ssCard.SetCursor(CursorType.Normal, dragCursor);
                    else
                        ssCard.SetCursor(CursorType.Normal, dragdisCursor);
                }
            }
        }

        private void ssCard_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (cardDrag != -1)
            {
                FarPoint.Win.Spread.Model.CellRange clickpos = ssCard.GetCellFromPixel(0, 0, e.X, e.Y);
                // MoveCard rejects a negative row, the same row and blank rows, so a drop there
                // changes nothing.
                MoveCard(cardDrag, clickpos.Row);
            }
            // Reset on every MouseUp, whether or not a drag was in progress.
            cardDrag = -1;
            ssCard.SetCursor(CursorType.Normal, Cursors.Arrow);
        }

        private void cCard_Enter(object sender, EventArgs e)
        {
            // 詳細欄の入力は、空白行を飛ばさずカード一覧の最初の空行に対して行う
            if (sssCard.ActiveRowIndex > sssCard.NonEmptyRowCount)
            {
                // NonEmptyRowCount is the index of the first empty row. Example: with cards in
                // rows 0 to 2 and row 5 active, the detail panel edits row 3.
                sssCard.SetActiveCell(sssCard.NonEmptyRowCount, 1);
                disp_carddetail();
            }
            SetSelectColor(sssCard, false, -1);
            disp_cardarrow();
        }

        private void pnlCardDetail_LocationChanged(object sender, EventArgs e)
        {
            // The arrow joins the panel to the card row, so it is redrawn whenever the panel
            // moves.
            disp_cardarrow();
        }

        private void txtCardName_Validating(object sender, CancelEventArgs e)
        {
            // 登録済みのカードは名前を空にできない。元の名前に戻す
            itemBank card = (itemBank)sssCard.ActiveRow.Tag;
            // A blank row has no card yet (Tag is null), so an empty name is allowed there.
            if (txtCardName.Text == "" && card != null)
            {
                M10.m10d.MsgBoard("カード名を設定してください。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_指定してね, 2000, true);
                txtCardName.Text = card.bankname;
                e.Cancel = true;
            }
        }

        private void txtCardName2_Leave(object sender, EventArgs e)
        {
            // 保存する。略称が口座・電子マネー・カードで重複していれば true が返り、Validating で止める
            cardNameErr = CardDetailChange();
        }

        private void txtCardName2_Validating(object sender, CancelEventArgs e)
        {
            // Same rule as the name box: an empty short name is allowed only for a blank row.
            itemBank card = (itemBank)sssCard.ActiveRow.Tag;
            if (txtCardName2.Text == "" && card != null)
            {
                M10.m10d.MsgBoard("略称を設定してください。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_指定してね, 2000, true);
                txtCardName2.Text = card.bankname2;
                e.Cancel = true;
            }
            else if (cardNameErr)
            {
                // The duplicate text is selected so it can be retyped at once.
                txtCardName2.SelectAll();
                e.Cancel = true;
            }
        }

        private void ssCardBank_Enter(object sender, EventArgs e)
        {
            // 引落口座の履歴を削除ボタンの対象にする。履歴に並べ替えはないので上下ボタンは隠す
            act_Enter(sender, e);
            // Keeps the related card row highlighted while the history is edited.
            SetSelectColor(sssCard, false, -1);
            btnUp.Visible = false;
            btnDown.Visible = false;
        }

        /// <summary>
        /// Rows past the first empty row are never highlighted.
        /// </summary>
        private void ssCardBank_EnterCell(object sender, EnterCellEventArgs e)
        {
            if (e.Row <= sssCardBank.NonEmptyRowCount)
                SetSelectColor(sssCardBank, true, e.Row);
        }

        /// <summary>
        /// Example: with entries in rows 0 and 1, moving to row 2 is allowed and moving to row 3 is
        /// cancelled.
        /// </summary>
        private void ssCardBank_LeaveCell(object sender, LeaveCellEventArgs e)
        {
            // 履歴は詰めて入力する。最初の空行より先へは進めない
            if (e.NewRow > sssCardBank.NonEmptyRowCount)
                e.Cancel = true;
        }

        //----------[ 費目タブの配置 ]-------------------------------------------------------
        private void tabPage2_SizeChanged(object sender, EventArgs e)
        {
            // 費目・内訳・備考の3つの一覧を同じ幅で横に並べる(分類の欄は内訳と備考の上に渡す)
            int gap = ssUtiwake.Left - ssKomoku.Right;
            // The left margin is counted twice, so the right margin equals it. Example: client
            // width 930, left 15, gap 10 gives (930 - 30 - 20) / 3 = 293.
            int w = (tabPage2.ClientSize.Width - ssKomoku.Left * 2 - gap * 2) / 3;
            // A window too narrow for any width leaves the layout unchanged.
            if (w <= 0) return;
            ssKomoku.Width = w;
            ssUtiwake.SetBounds(ssKomoku.Right + gap, ssUtiwake.Top, w, ssUtiwake.Height);
            ssMemo.SetBounds(ssUtiwake.Right + gap, ssMemo.Top, w, ssMemo.Height);
            // The label spans from the left of the breakdown list to the right of the memo list.
            txtKomokuLabel.SetBounds(ssUtiwake.Left, txtKomokuLabel.Top, ssMemo.Right - ssUtiwake.Left, txtKomokuLabel.Height);
        }

        //----------[ データタブ ]-------------------------------------------------------
        private void dteStartday_ValueChanged(object sender, EventArgs e)
        {
            // 使用開始日は現金の開始日(Startdate)。変わったら書き、集計期間を開始日から作り直す
            if (!(dteStartday.Value is DateTime)) return;
            // Only the date part is used, so a time of day on the value never counts as a change.
            DateTime d = ((DateTime)dteStartday.Value).Date;
            itemBank[] bks = M10.m10d.getBankList(itemBank.SelectBtype.CASH);
            // Writing and rebuilding the periods only on a real change avoids redoing both when
            // the same date is set again.
            if (bks[0].startday != d)
            {
                bks[0].startday = d;
                M10.m10d.WriteBank(bks[0]);
                disp_cutday();
            }
        }

        private void chkNewDataHelp_CheckedChanged(object sender, EventArgs e)
        {
            // 「次回から解説を自動表示しない」
            M10.m10d.writeIniNum("Setup", "NewDataHelp", chkNewDataHelp.Checked ? 1 : 0);
        }

        private void txtPass_Leave(object sender, EventArgs e)
        {
            // 起動パスワードがあるとデータの自動起動は選べない
            chkBootData.Enabled = txtPass.Text == "";
            // A checked auto-start box is cleared whenever it is disabled.
            if (!chkBootData.Enabled) chkBootData.Checked = false;
        }

        /// <summary>
        /// 設定済みの日記パスワード(DiaryPassLock)は、この起動中にまだ日記を開いていなければ、
        /// 今のパスワードを確かめてから変えられる。違えば元に戻す。
        /// </summary>
        private void txtDiaryPass_TextChanged(object sender, EventArgs e)
        {
            // Runs only while locked and before the diary has been opened this session; otherwise
            // typing is free.
            if (!DiaryPassLock || M10.m10d.DiaryPassReady) return;
            // The lock is cleared first so that resetting Text below, which raises TextChanged
            // again, returns at the check above and does not prompt a second time.
            DiaryPassLock = false;
            string pass = M10.InputBox("今の日記パスワードを入力してください。", this);
            // If the password is correct, the lock stays off and further typing does not prompt
            // again.
            if (!M10.m10d.CheckPassword(pass, false))
            {
                M10.m10d.MsgBoard("日記パスワードが違います。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ, 2000, true);
                // The stored password is put back, and the lock is set again below.
                txtDiaryPass.Text = M10.m10d.GetPassword(false);
                DiaryPassLock = true;
            }
        }

        /// <summary>
        /// An empty or changed password leaves the field unlocked.
        /// </summary>
        private void txtDiaryPass_Leave(object sender, EventArgs e)
        {
            // 保存済みのパスワードのままなら、欄を離れたところで再びロックする
            DiaryPassLock = txtDiaryPass.Text != "" && txtDiaryPass.Text == M10.m10d.GetPassword(false);
        }

        //----------[ 環境タブ ]-------------------------------------------------------
        private void fgColor_Click(object sender, EventArgs e)
        {
            // 色設定プレビューをクリックすると色を選べる。選んだ色の色相と彩度から色のセットを作る(picColorH/S と同じ)
            using (ColorDialog dlg = new ColorDialog())
            {
                // The dialog opens with the current header color.
                dlg.Color = M10.m10d.HeadColor;
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                int h, s, v;
                // Only hue and saturation are used; the value v is discarded.
                M10.RGB2HSV(dlg.Color.ToArgb(), out h, out s, out v);
                if (s > 127) s = 127;       // 彩度の帯は 0..127
                // The preset combo is cleared, since the new set matches no preset.
                cmbColor.SelectedIndex = -1;
                M10.m10d.MakeColorSet(h, s);
                dispColorset();
            }
        }

        /// <summary>
        /// 自分の休日(holiday)の一覧。種類 mode: 0 期間(fday..eday)、1 その日だけ、2 いつも。
        /// 曜日指定 atweek: 0 その間は全部、1 毎週 weekno の曜日、2〜5 第n週の weekno の曜日(CheckMyHoliday の判定)。
        /// OK で削除した行を DeleteMyHoliday、残りを WriteMyHoliday でまとめて保存する。
        /// </summary>
        private void btnHoliday_Click(object sender, EventArgs e)
        {
            // Column defaults give each new grid row valid values for the combos and dates.
            DataTable dt = M10.m10d.GetMyHolidayTable();
            dt.Columns["mode"].DefaultValue = 0;
            dt.Columns["atweek"].DefaultValue = 0;
            dt.Columns["weekno"].DefaultValue = 0;
            dt.Columns["fday"].DefaultValue = DateTime.Today;
            dt.Columns["eday"].DefaultValue = DateTime.Today;
            // Each item's index becomes its stored value, so for mode the first item is 0, the
            // second 1 and the third 2, matching the codes in the summary.
            DataGridViewComboBoxColumn Combo(string col, string head, params string[] items)
            {
                return new DataGridViewComboBoxColumn { DataPropertyName = col, HeaderText = head, DisplayMember = "Text", ValueMember = "Value",
                    DataSource = items.Select((s, i) => new { Text = s, Value = i }).ToList() };
            }
            using (Form f = new Form())
            {
                DataGridView dg = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false };
                dg.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Title", HeaderText = "名称", Width = 140 });
                dg.Columns.Add(Combo("mode", "種類", "期間", "その日", "いつも"));
                dg.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "fday", HeaderText = "開始日" });
                dg.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "eday", HeaderText = "終了日" });
                dg.Columns.Add(Combo("atweek", "曜日指定", "全日", "毎週", "第2週", "第3週", "第4週", "第5週"));
                dg.Columns.Add(Combo("weekno", "曜日", "日", "月", "火", "水", "木", "金", "土"));
                // The button's DialogResult closes the dialog with OK.
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                f.Controls.Add(dg);
                f.Controls.Add(ok);
                f.Text = "休日設定";
                f.Size = new Size(720, 360);
                f.StartPosition = FormStartPosition.CenterParent;
                f.Load += (s, a) => dg.DataSource = dt;
                // Closing the dialog any other way saves nothing, so edits in the table are
                // discarded.
                if (f.ShowDialog(this) != DialogResult.OK) return;
                // Commits the cell being edited and the current row, so the last change reaches
                // the table before it is read.
                dg.EndEdit();
                dg.BindingContext[dt].EndCurrentEdit();
                // 名称のない新しい行(一覧の空行に触れただけのもの)は保存しない
                foreach (DataRow r in dt.Select("Title IS NULL OR Title = ''", "", DataViewRowState.Added)) dt.Rows.Remove(r);
            }
            // A deleted row's values can only be read from its Original version.
            foreach (DataRow r in dt.Select("", "", DataViewRowState.Deleted))
            {
                M10.m10d.DeleteMyHoliday(Convert.ToInt32(r["id", DataRowVersion.Original]));
                // AcceptChanges on a deleted row takes it out of the table, so WriteMyHoliday sees
                // only the rows that remain.
                r.AcceptChanges();
            }
            M10.m10d.WriteMyHoliday(dt);
        }

        /// <summary>
        /// Only a user close that is neither OK nor Abort goes through set_para; every other close
        /// reason skips straight to cancelling the item-name load.
        /// </summary>
        private void frmSystem_FormClosing(object sender, FormClosingEventArgs e)
        {
            // ×で閉じたときも「閉じる」と同じく保存する。保存できなければ閉じない(中止は Abort)
            if (e.CloseReason == CloseReason.UserClosing && DialogResult != DialogResult.OK && DialogResult != DialogResult.Abort)
            {
                if (!set_para())
                {
                    e.Cancel = true;
                    return;
                }
                // Marks the close as saved, so set_para is not run again if this handler is raised
                // a second time.
                DialogResult = DialogResult.OK;
            }
            // 品名一覧の読み込み中なら止める
            if (ctsHinmei != null) ctsHinmei.Cancel();
        }
    }
}
