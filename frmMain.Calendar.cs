/*
 * 予算のコピーの右クリックメニュー、月カレンダーの見出し(今月の行事メモ・表示切替・行事/イベントボタン)と
 * 行事アイコンの付け方(パレットのクリック、カレンダーの日へのドラッグ)。
 * 見出しの行事メモは memo1..5 = (0,3),(1,2),(1,3),(2,2),(2,3) のセルで、その月の 1 日の yearevent に残す。
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;

namespace mom10
{
    public partial class frmMain : Form
    {
        // 見出しの行事メモのセル(行×10+列)。並びが memo1..5
        private static readonly int[] CALENMEMOCELL = { 3, 12, 13, 22, 23 };

        /* 予算画面の右クリック「予算のコピー...」。年度計の列と開始月より前は作り直せない */
        private void mnuPopupBudgets_Click(object sender, EventArgs e)
        {
            if (mainmode != M10data.MainModeNum.予算) return;
            // Skips columns whose caption contains 年 anywhere after its first character.
            if (fgMain.Cols[fgMain.Col].Caption.IndexOf('年') > 0) return;
            // Columns whose UserData is a DateTime before getCutmon(Startdate) are refused;
            // columns without a DateTime pass this check.
            if (fgMain.Cols[fgMain.Col].UserData is DateTime d && d < M10.m10d.getCutmon(M10.m10d.Startdate)) return;
            openBudgetsCopy();
        }

        /* 見出しの行事メモを書き換えたら、編集を始めたときの日の月に残す */
        private void ssCalenHead_Change(object sender, ChangeEventArgs e)
        {
            // Encodes the cell as row × 10 + column. For example, cell (1,3) gives 13, which is at
            // index 2, so memo3 is written.
            int n = Array.IndexOf(CALENMEMOCELL, e.Row * 10 + e.Column);
            if (n < 0) return;
            // The month comes from atday0, taken as the 1st of that month.
            DateTime mon = new DateTime(atday0.Year, atday0.Month, 1);
            DataTable dt = M10.m10d.GetYearEvent(mon);
            // A month without a row gets a new one with all five memos set to "", so the unedited
            // memo columns are not left empty of a value.
            if (dt.Rows.Count == 0)
            {
                DataRow nr = dt.NewRow();
                nr["date"] = mon;
                for (int i = 1; i <= 5; i++) nr["memo" + i.ToString()] = "";
                dt.Rows.Add(nr);
            }
            // Only the edited memo is replaced; Convert.ToString turns a null cell into "".
            dt.Rows[0]["memo" + (n + 1).ToString()] = Convert.ToString(ssCalenHead.ActiveSheet.Cells[e.Row, e.Column].Value);
            M10.m10d.WriteYearEvent(dt);
            dt.Dispose();
        }

        /* 見出しのボタン: 「行事」は年間行事、「イベント」はアイコンのパレット、「表示」の印は収入・支出の表示 */
        private void ssCalenHead_ButtonClicked(object sender, EditorNotifyEventArgs e)
        {
            if (e.Row == 0 && e.Column == 2)
            {
                mnuYearEvents_Click(sender, EventArgs.Empty);
            }
            else if (e.Row == 0 && e.Column == 5)
            {
                tbbEvent_Click(sender, EventArgs.Empty);
            }
            else if (e.Column == 9 && (e.Row == 1 || e.Row == 2))
            {
                // Reads the cell's value after the click. Row 1 sets the income flag and row 2 the
                // expense flag, and then set_main runs.
                bool on = Convert.ToBoolean(ssCalenHead.ActiveSheet.Cells[e.Row, 9].Value);
                if (e.Row == 1) M10.m10d.CalenInTotalDisp = on;
                else M10.m10d.CalenOutTotalDisp = on;
                set_main();
            }
        }

        /* パレットのアイコンはカレンダーの日の上でだけ受ける */
        private void ssCalen_DragOver(object sender, DragEventArgs e)
        {
            // Offers Copy only when the data holds an icon in frmEventIcon.DataFormat and the
            // pointer is over a day.
            e.Effect = e.Data.GetDataPresent(frmEventIcon.DataFormat) && CalenCellAt(e.X, e.Y) != null ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void ssCalen_DragDrop(object sender, DragEventArgs e)
        {
            clsCalenCell cc = CalenCellAt(e.X, e.Y);
            // Both conditions are checked again at drop time, because the pointer may have moved
            // off the day.
            if (cc == null || !e.Data.GetDataPresent(frmEventIcon.DataFormat)) return;
            // The dropped data is cast to int and stored for that day with 0 as the second
            // argument; the day is then redrawn.
            frmEventIcon.PutEvent(cc.DateValue, 0, (int)e.Data.GetData(frmEventIcon.DataFormat));
            RefreshDay(cc.DateValue);
        }

        /* 行事アイコンのパレットを開く。付ける日は今の日 */
        private void tbbEvent_Click(object sender, EventArgs e)
        {
            // The date is set before the existence check, so it is updated even when
            // CheckFormExist reports the palette already open and no new one is created.
            M10.SetEventDate(0, mainmode == M10data.MainModeNum.カレンダー ? atday : makeEditday(), this);
            if (CheckFormExist(typeof(frmEventIcon).Name)) return;
            new frmEventIcon().Show(this);
        }

        /// <summary>日 d の日記を読み直してカレンダーの日に描き直す(アイコンを付けたあと)</summary>
        internal void RefreshDay(DateTime d)
        {
            SheetView sh = ssCalen.ActiveSheet;
            for (int r = 0; r < sh.RowCount; r++)
                for (int c = 0; c < sh.ColumnCount; c++)
                    if (sh.Cells[r, c].Value is clsCalenCell cc && cc.DateValue == d) cc.diary = M10.m10d.getDiary(d);
            ssCalen.Invalidate();
        }

        /* 画面上の点(ドラッグの座標)にあるカレンダーの日。月の外の空き枠は null */
        private clsCalenCell CalenCellAt(int x, int y)
        {
            // Drag coordinates are screen coordinates, so they are converted to client coordinates
            // first.
            Point p = ssCalen.PointToClient(new Point(x, y));
            FarPoint.Win.Spread.Model.CellRange cr = ssCalen.GetCellFromPixel(0, 0, p.X, p.Y);
            if (cr.Row < 0 || cr.Column < 0) return null;
            clsCalenCell cc = ssCalen.ActiveSheet.Cells[cr.Row, cr.Column].Value as clsCalenCell;
            // Cells whose DateValue year is 1000 or less count as empty frames and return null.
            return cc != null && cc.DateValue.Year > 1000 ? cc : null;
        }
    }
}
