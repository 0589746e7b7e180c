/*
 * A month calendar that works either as the drop-down of a C1 date box or as a standalone modal
 * dialog, with the value field carrying the date in and out. Each time it becomes visible, it
 * takes the owner box's date if that holds a DateTime, centres itself on its owner when modal, and
 * focuses the calendar. Picking a day by click or Enter keeps the old time of day, writes the
 * result back to the box when not modal, and closes. Standalone callers call SetValue before
 * ShowDialog and read GetValue after it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1Input;

namespace mom10
{
    /// <summary>
    /// 日付を選ぶカレンダー。日付ボックスのドロップダウン（DropDownFormClassName = "mom10.frmDateIn"）として
    /// 開いたときはボックスの日付を出し、選んだ日をボックスに入れて閉じる。
    /// 単独で開くとき（frmReceipt の日付ボタン）は SetValue で日付を渡し、ShowDialog の後 GetValue で受け取る
    /// （Esc で閉じたときは渡した日付のまま）。
    /// </summary>
    public class frmDateIn : DropDownForm
    {
        private MonthCalendar calDate;
        /// <summary>
        /// Starts as today; because it is typed as object, a non-DateTime given to SetValue is
        /// returned unchanged unless a day is picked.
        /// </summary>
        object value = DateTime.Today;

        public frmDateIn()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            calDate = new MonthCalendar { Name = "calDate", Location = new Point(0, 0), MaxSelectionCount = 1, ShowToday = true };
            calDate.DateSelected += new DateRangeEventHandler(calDate_DateSelected);
            calDate.KeyDown += new KeyEventHandler(calDate_KeyDown);
            Controls.Add(calDate);
            ClientSize = calDate.Size;
            Name = "frmDateIn";
        }

        public void SetValue(object v)
        {
            value = v;
            // The calendar is moved only for DateTime values; anything else leaves it on its
            // current month.
            if (v is DateTime d) calDate.SetDate(d);
        }

        public object GetValue()
        {
            return value;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!Visible) return;
            if (OwnerControl != null && OwnerControl.Value is DateTime) SetValue(OwnerControl.Value);
            // 単独で開いたときは持ち主の真ん中に出す
            if (Modal && Owner != null)
                Location = new Point(Owner.Left + (Owner.Width - Width) / 2, Owner.Top + (Owner.Height - Height) / 2);
            calDate.Focus();
        }

        /// <summary>
        /// Example: if the old value was 14:30 on one day and another day is picked, the result is
        /// the picked day at 14:30.
        /// </summary>
        private void calDate_DateSelected(object sender, DateRangeEventArgs e)
        {
            // 時刻は元の値のものを残す
            value = value is DateTime old ? e.Start.Date + old.TimeOfDay : e.Start;
            if (!Modal && OwnerControl != null) OwnerControl.Value = value;
            CloseDropDown();
        }

        private void calDate_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Marks the key handled, then treats Enter as picking the day currently
                // highlighted on the calendar.
                e.Handled = true;
                calDate_DateSelected(calDate, new DateRangeEventArgs(calDate.SelectionStart, calDate.SelectionEnd));
            }
        }
    }
}
