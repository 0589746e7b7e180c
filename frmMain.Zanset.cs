/*
 * 残高設定をメニューとツールバーから開く。小計グリッドの今の行が口座ならその口座、ほか(合計の行・行なし)は
 * 0 を渡して frmZanset に取扱の初期値の口座を選ばせる。右クリックからは mnuPopupZanset_Click が開く。
 */
using System;
using System.Windows.Forms;

namespace mom10
{
    public partial class frmMain : Form
    {
        private void mnuZanset_Click(object sender, EventArgs e)
        {
            itemBank t = null;
            // The range check skips indexing when the grid has no current row, such as a Row of
            // -1.
            if (fgSub.Row >= 0 && fgSub.Row < fgSub.Rows.Count) t = fgSub.Rows[fgSub.Row].UserData as itemBank;
            // Total and group rows carry bank ids -1 or -2, so they pass 0, like an empty
            // selection.
            openZanset(t != null && t.bank > 0 ? t.bank : 0);
        }

        private void tbZan_Click(object sender, EventArgs e)
        {
            // The toolbar button shares the menu handler, so both open the same dialog.
            mnuZanset_Click(sender, e);
        }
    }
}
