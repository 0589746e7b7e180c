/*
 * 入力と便利機能のうち月極め・マクロ（カード分割）・買物計算・底値メモ・使用量メモ。メニューとボタンは同じ画面を
 * 開く。どれもダイアログで、閉じたら家計簿の変わった分を描き直す（checkEditChange）。
 */
using System;
using System.Windows.Forms;

namespace mom10
{
    public partial class frmMain : Form
    {
        private void mnuMonAuto_Click(object sender, EventArgs e)
        {
            openMonAuto();
        }

        private void tbMonAuto_Click(object sender, EventArgs e)
        {
            openMonAuto();
        }

        /* 月極め自動転記の設定画面（起動時の転記で最終月が近いと聞いたときもここ） */
        private void openMonAuto()
        {
            frmMonAuto fm = new frmMonAuto();
            // makeEditday picks the dialog's start date from the current grid column or calendar
            // cell and the display mode, and never returns a date before the data start.
            fm.setupstat(makeEditday());
            fm.ShowDialog(this);
            fm.Dispose();
            // This redraws the main view only if the dialog set an edit flag, and it clears the
            // flags so the next check doesn't redraw for the same edit.
            checkEditChange();
        }

        private void mnuMacro_Click(object sender, EventArgs e)
        {
            openMacro();
        }

        /// <summary>
        /// The credit toolbar button goes through the same card check as the macro menu.
        /// </summary>
        private void tbCredit_Click(object sender, EventArgs e)
        {
            openMacro();
        }

        /* カードの分割払い。カードが無ければ開かない（openCardcheck と同じ） */
        private void openMacro()
        {
            if (M10.m10d.getBankList(itemBank.SelectBtype.CARD).Length == 0)
            {
                M10.m10d.MsgBox("カードが設定されていません。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな);
                // Returning here means no dialog is created and no redraw check runs.
                return;
            }
            frmMacro fm = new frmMacro();
            fm.setupstat(makeEditday());
            fm.ShowDialog(this);
            fm.Dispose();
            checkEditChange();
        }

        private void mnuShopCalc_Click(object sender, EventArgs e)
        {
            frmShopCalc fm = new frmShopCalc();
            fm.setupstat(makeEditday());
            fm.ShowDialog(this);
            fm.Dispose();
            checkEditChange();
        }

        private void tbShopCalc_Click(object sender, EventArgs e)
        {
            // The sender is handed on to the menu handler, which doesn't read it.
            mnuShopCalc_Click(sender, e);
        }

        private void mnuBottomPrice_Click(object sender, EventArgs e)
        {
            frmBottomPrice fm = new frmBottomPrice();
            // Unlike the household-book dialogs, this one is not given an edit date and is not
            // followed by checkEditChange, so closing it never redraws the grid.
            fm.ShowDialog(this);
            fm.Dispose();
        }

        private void tbBottomPrice_Click(object sender, EventArgs e)
        {
            mnuBottomPrice_Click(sender, e);
        }

        private void mnuUsedMemo_Click(object sender, EventArgs e)
        {
            frmUsedMemo fm = new frmUsedMemo();
            // Like the bottom-price memo, this one is shown without a date and without a redraw
            // check afterward.
            fm.ShowDialog(this);
            fm.Dispose();
        }

        private void tbUsedMemo_Click(object sender, EventArgs e)
        {
            mnuUsedMemo_Click(sender, e);
        }
    }
}
