/*
 * 明細一覧メニューと小計グリッドから開く画面。出納帳は現金・口座・電子マネー・カードの種類で絞って開き、
 * 口座明細(通帳)は小計グリッドの今の行の口座、なければ最初の口座で開く。現金の行は口座明細を持たず出納帳を開く。
 */
using System;
using System.Windows.Forms;

namespace mom10
{
    public partial class frmMain : Form
    {
        private void mnuAccBookCash_Click(object sender, EventArgs e)
        {
            // Cash passes GenkinNo itself as the second argument.
            openAccBook(0, M10.m10d.GenkinNo);
        }

        private void mnuAccBookBank_Click(object sender, EventArgs e)
        {
            // The account types pass the negated SelectBtype value instead of an account number.
            openAccBook(0, -(int)itemBank.SelectBtype.BANK);
        }

        private void mnuAccBookEmoney_Click(object sender, EventArgs e)
        {
            openAccBook(0, -(int)itemBank.SelectBtype.EMONEY);
        }

        private void mnuAccBookCard_Click(object sender, EventArgs e)
        {
            openAccBook(0, -(int)itemBank.SelectBtype.CARD);
        }

        private void mnuBankDetail_Click(object sender, EventArgs e)
        {
            itemBank t = null;
            // UserData that is not an itemBank, or a row index outside the grid, leaves t null.
            if (fgSub.Row >= 0 && fgSub.Row < fgSub.Rows.Count) t = fgSub.Rows[fgSub.Row].UserData as itemBank;
            // Cash, non-positive numbers and a missing row all pass 0, which makes openBankDetail
            // choose the first account.
            openBankDetail(t != null && t.bank > 0 && t.bank != M10.m10d.GenkinNo ? t.bank : 0);
        }

        private void tbBankBook_Click(object sender, EventArgs e)
        {
            // The toolbar button behaves exactly like the menu item.
            mnuBankDetail_Click(sender, e);
        }

        /* 小計グリッドのダブルクリック: 口座の行ならその列の日付で口座明細(現金は出納帳)。合計の行は何もしない */
        private void fgSub_DoubleClick(object sender, EventArgs e)
        {
            if (mainmode == M10data.MainModeNum.予算 || mainmode == M10data.MainModeNum.診断) return;
            if (fgSub.MouseRow < 0) return;
            // The clicked column (column 0 excluded) becomes fgMain's current column before
            // anything opens.
            if (fgSub.MouseCol >= 1) fgMain.Col = fgSub.MouseCol;
            itemBank t = fgSub.Rows[fgSub.MouseRow].UserData as itemBank;
            // Rows without an itemBank, or with a bank number of 0 or less (such as total rows),
            // do nothing.
            if (t == null || t.bank <= 0) return;
            if (t.bank == M10.m10d.GenkinNo) openAccBook(0, t.bank);
            else openBankDetail(t.bank);
        }

        /* 口座明細を開く。bank 0 なら最初の口座・電子マネー・カード */
        private void openBankDetail(int bank)
        {
            if (bank == 0)
            {
                itemBank[] banks = M10.m10d.getBankList(itemBank.SelectBtype.BANK | itemBank.SelectBtype.EMONEY | itemBank.SelectBtype.CARD);
                if (banks.Length == 0)
                {
                    M10.m10d.MsgBox("口座、電子マネーの設定がされていません。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな);
                    return;
                }
                // With bank 0, the first entry of the combined bank, e-money and card list is
                // used; an empty list shows a warning instead.
                bank = banks[0].bank;
            }
            DateTime eday = makeEditday();
            frmBankDetail fm = new frmBankDetail();
            fm.setupstat(bank, eday);
            // The detail window opens modally, is disposed after it closes, and checkEditChange
            // runs only once it has closed.
            fm.ShowDialog(this);
            fm.Dispose();
            checkEditChange();
        }
    }
}
