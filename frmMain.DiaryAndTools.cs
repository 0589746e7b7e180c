/*
 * 機能メニューとツールバー: 日記、年間行事、メモ帳、メモメール、電卓、グラフ。メニューとボタンは同じ画面を開く。
 * 日記と年間行事は今の日（カレンダーは選んだ日、ほかは makeEditday）で開くダイアログで、閉じたら
 * カレンダーを描き直す。メモ帳・メモメール・電卓・グラフは一つだけ開く非モーダルの画面。
 */
using System;
using System.Windows.Forms;

namespace mom10
{
    public partial class frmMain : Form
    {
        private void mnuDiary_Click(object sender, EventArgs e)
        {
            openDiary();
        }

        private void tbDiary_Click(object sender, EventArgs e)
        {
            openDiary();
        }

        /* 今の日の日記を開く（日記パスワードは frmDiary.CheckDiaryPass）。書いた日はカレンダーの印を描き直す */
        private void openDiary()
        {
            // A refused password returns before the diary form is created, so neither the calendar
            // nor checkEditChange is touched.
            if (!frmDiary.CheckDiaryPass(this)) return;
            frmDiary fm = new frmDiary();
            fm.setupstat(funcday());
            fm.ShowDialog(this);
            // fm.Changed is read after ShowDialog returns but before Dispose, so every date the
            // dialog reports is redrawn one by one with RefreshDay.
            foreach (DateTime d in fm.Changed) RefreshDay(d);
            fm.Dispose();
            checkEditChange();
        }

        private void mnuYearEvents_Click(object sender, EventArgs e)
        {
            frmYearEvent fm = new frmYearEvent();
            fm.setupstat(funcday());
            // Only an OK result rebuilds the main view with set_main. Any other result leaves the
            // screen as it was.
            if (fm.ShowDialog(this) == DialogResult.OK) set_main();
            fm.Dispose();
        }

        private void tbYearEvents_Click(object sender, EventArgs e)
        {
            mnuYearEvents_Click(sender, e);
        }

        private void mnuMemoNote_Click(object sender, EventArgs e)
        {
            // CheckFormExist is given the form's type name, and when it returns true no second
            // notebook is created.
            if (CheckFormExist(typeof(frmNotebook).Name)) return;
            new frmNotebook().Show(this);
        }

        private void tbMemoNote_Click(object sender, EventArgs e)
        {
            mnuMemoNote_Click(sender, e);
        }

        private void mnuMemoMail_Click(object sender, EventArgs e)
        {
            if (CheckFormExist(typeof(frmBuyMail).Name)) return;
            new frmBuyMail().Show(this);
        }

        private void tbMemoMail_Click(object sender, EventArgs e)
        {
            mnuMemoMail_Click(sender, e);
        }

        private void mnuMomCalc_Click(object sender, EventArgs e)
        {
            if (CheckFormExist(typeof(frmCalc).Name)) return;
            new frmCalc().Show(this);
        }

        private void tbCalc_Click(object sender, EventArgs e)
        {
            mnuMomCalc_Click(sender, e);
        }

        private void mnuGraph_Click(object sender, EventArgs e)
        {
            if (CheckFormExist(typeof(frmGraph).Name)) return;
            frmGraph fm = new frmGraph();
            // Unlike the notebook, memo mail and calculator, the graph receives the function day
            // before it is shown.
            fm.setupstat(funcday());
            fm.Show(this);
        }

        private void tbGraph_Click(object sender, EventArgs e)
        {
            mnuGraph_Click(sender, e);
        }

        /* 機能画面を開く日: カレンダーでは選んでいる日、ほかは今の列の日（開始日より前も可） */
        private DateTime funcday()
        {
            // makeEditday is used only outside calendar mode when column 1 exists and holds a
            // DateTime. A grid with just the header column, or with a non-date column 1, falls
            // through to atday.
            if (mainmode != M10data.MainModeNum.カレンダー && fgMain.Cols.Count > 1 && fgMain.Cols[1].UserData is DateTime) return makeEditday(true);
            // An atday with a year of 1000 or less, such as DateTime's default of year 1, is
            // treated as unset and gives today's date.
            return atday.Year > 1000 ? atday : DateTime.Today;
        }
    }
}
