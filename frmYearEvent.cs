/*
 * 年間行事（mnuYearEvents/tbYearEvents、カレンダー見出しの「行事」ボタン）。一年の各月に五つまでの行事
 * （memo1..5 とアイコン icon1..5）を一覧で書く。一月分が yearevent の一行で、[date] はその月の 1 日
 * （カレンダー見出しの行事メモと同じ行）。アイコンは行事アイコンのパレット（frmEventIcon）から行事の欄へ
 * ドラッグし、アイコンの欄で Delete を押すと外す。OK で変えた月だけ WriteYearEvent で書く。
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace mom10
{
    public class frmYearEvent : Form
    {
        private NumericUpDown nudYear;
        private DataGridView dgvEvent;
        private Button btnIcon, btnOK, btnCancel;
        /// <summary>
        /// One table per month, index 0 being January, each holding zero or one row as GetYearEvent
        /// returns it for the 1st of that month; only row 0 is ever read or written. showYear
        /// accepts changes after loading, so GetChanges later reports only edits made since then.
        /// </summary>
        private readonly DataTable[] months = new DataTable[12];
        private bool held;      // ▲▼ を押したまま年が変わった（離してから読む）

        public frmYearEvent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Column 0 is the month label, and event k (1..5) has its icon at column 2k-1 and its text
        /// at column 2k; for example, event 3 uses columns 5 and 6. slotAt, the Delete handler,
        /// showIcon and the memo handler all depend on this numbering. The memo handler reacts only
        /// to even columns above 0.
        /// </summary>
        private void InitializeComponent()
        {
            nudYear = new NumericUpDown { Name = "nudYear", Location = new Point(8, 8), Size = new Size(70, 23), Minimum = 1900, Maximum = 2999, Value = DateTime.Today.Year };
            var lblYear = new Label { Text = "年", Location = new Point(82, 12), AutoSize = true };
            btnIcon = new Button { Name = "btnIcon", Text = "アイコン...", Location = new Point(120, 6), Size = new Size(96, 26) };
            dgvEvent = new DataGridView
            {
                Name = "dgvEvent", Location = new Point(8, 38), Size = new Size(804, 330), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                AllowUserToAddRows = false, AllowUserToDeleteRows = false, AllowUserToResizeRows = false, RowHeadersVisible = false, AllowDrop = true
            };
            dgvEvent.Columns.Add(new DataGridViewTextBoxColumn { Name = "mon", HeaderText = "月", Width = 40, ReadOnly = true });
            for (int i = 1; i <= 5; i++)
            {
                dgvEvent.Columns.Add(new DataGridViewImageColumn { Name = "icon" + i, HeaderText = "", Width = 28, ImageLayout = DataGridViewImageCellLayout.Zoom });
                dgvEvent.Columns.Add(new DataGridViewTextBoxColumn { Name = "memo" + i, HeaderText = "行事" + i, Width = 120, MaxInputLength = 80 });
            }
            dgvEvent.RowTemplate.Height = 24;
            btnOK = new Button { Name = "btnOK", Text = "OK", Location = new Point(636, 376), Size = new Size(84, 27), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnCancel = new Button { Name = "btnCancel", Text = "キャンセル", Location = new Point(728, 376), Size = new Size(84, 27), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, DialogResult = DialogResult.Cancel };
            nudYear.ValueChanged += (s, e) => { if (!(held = nudYear.Controls[0].Capture)) showYear(); };     // 押したまま聞くと離したのが届かず、年が進み続ける
            nudYear.Controls[0].MouseCaptureChanged += (s, e) => { if (held) { held = false; showYear(); } };
            btnIcon.Click += new EventHandler(btnIcon_Click);
            btnOK.Click += new EventHandler(btnOK_Click);
            dgvEvent.DragOver += (s, e) => e.Effect = e.Data.GetDataPresent(frmEventIcon.DataFormat) && slotAt(e.X, e.Y, out int r, out int k) ? DragDropEffects.Copy : DragDropEffects.None;
            dgvEvent.DragDrop += new DragEventHandler(dgvEvent_DragDrop);
            dgvEvent.KeyDown += new KeyEventHandler(dgvEvent_KeyDown);
            dgvEvent.CellValueChanged += (s, e) => { if (e.RowIndex >= 0 && e.ColumnIndex > 0 && e.ColumnIndex % 2 == 0) setValue(e.RowIndex, "memo" + (e.ColumnIndex / 2), Convert.ToString(dgvEvent[e.ColumnIndex, e.RowIndex].Value)); };
            ClientSize = new Size(820, 411);    // 先に大きさを決めてから置く（下・右に付けたものがずれないように）
            Controls.AddRange(new Control[] { nudYear, lblYear, btnIcon, dgvEvent, btnOK, btnCancel });
            CancelButton = btnCancel;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmYearEvent";
            Text = "年間行事";
        }

        /// <summary>d の年を開く</summary>
        public void setupstat(DateTime d)
        {
            // Assigning the year the box already shows raises no ValueChanged, so that case loads
            // explicitly; a different year loads through the ValueChanged handler.
            if (nudYear.Value == d.Year) showYear();
            nudYear.Value = d.Year;
        }

        /// <summary>
        /// Row 0..11 maps to the 1st of month row+1 in the shown year; row 4 gives May 1. This date
        /// is the key of that month's row.
        /// </summary>
        private DateTime monthOf(int row) => new DateTime((int)nudYear.Value, row + 1, 1);

        /* 年を変えたら、その年の 12 か月を読む（書いていない変更は捨てずに聞く） */
        private void showYear()
        {
            // Edits are offered for saving before the tables are replaced below; answering no
            // drops them.
            if (changed() && M10.m10d.MsgBox("変更した行事を保存しますか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする) == DialogResult.Yes) write();
            dgvEvent.Rows.Clear();
            for (int m = 0; m < 12; m++)
            {
                months[m] = M10.m10d.GetYearEvent(monthOf(m));
                dgvEvent.Rows.Add();
                dgvEvent[0, m].Value = (m + 1).ToString() + "月";
                // A month with no stored row shows blank text and no icons; setValue creates its
                // row only once something is entered.
                DataRow r = months[m].Rows.Count > 0 ? months[m].Rows[0] : null;
                for (int i = 1; i <= 5; i++)
                {
                    dgvEvent[i * 2, m].Value = r == null ? "" : M10.NZ(r["memo" + i]);
                    // An icon field that is DBNull counts as no icon.
                    showIcon(m, i, r == null || r["icon" + i] == DBNull.Value ? 0 : Convert.ToInt32(r["icon" + i]));
                }
            }
            // Filling the memo cells fires CellValueChanged, which may write values back into
            // existing rows; accepting here resets that so changed() sees only the user's edits.
            foreach (DataTable dt in months) dt.AcceptChanges();
        }

        private void showIcon(int row, int k, int n)
        {
            // A blank 1×1 bitmap stands in for no icon, so the image cell stays empty instead of
            // showing the grid's missing-image mark.
            dgvEvent[k * 2 - 1, row].Value = (n > 0 ? M10.m10d.getEventIconPicture(n) : null) ?? new Bitmap(1, 1);
            dgvEvent[k * 2 - 1, row].ToolTipText = n > 0 ? M10.m10d.getEventIconCaption(n) ?? "" : "";
        }

        /* その月の行（無ければ作る）の列を書き換える */
        private void setValue(int row, string col, object value)
        {
            DataTable dt = months[row];
            if (dt == null) return;
            if (dt.Rows.Count == 0)
            {
                // Clearing text or an icon in a month that has no row creates nothing, so that
                // month still counts as unchanged.
                if ((value as string) == "" || 0.Equals(value)) return;
                DataRow nr = dt.NewRow();
                nr["date"] = monthOf(row);
                for (int i = 1; i <= 5; i++) { nr["memo" + i] = ""; nr["icon" + i] = 0; }
                nr["CgExt"] = "";
                nr["CgFile"] = "";
                dt.Rows.Add(nr);
            }
            // Assigning only on a real difference keeps the row Unchanged when the same value is
            // entered again.
            if (!Equals(dt.Rows[0][col], value)) dt.Rows[0][col] = value;
        }

        /// <summary>月 (1..12) の k 番目 (1..5) の行事にアイコン n を付ける（0 は外す）</summary>
        public void SetIcon(int month, int k, int n)
        {
            // Icon cells are not stored by the memo handler, so the value goes to the month's row
            // directly and the cell is redrawn afterwards.
            setValue(month - 1, "icon" + k, n);
            showIcon(month - 1, k, n);
        }

        /// <summary>月 (1..12) の k 番目 (1..5) の行事の文</summary>
        public void SetMemo(int month, int k, string memo)
        {
            // Only the grid cell is set; the CellValueChanged handler then stores the text in the
            // month's row.
            dgvEvent[k * 2, month - 1].Value = memo;
        }

        private bool slotAt(int x, int y, out int row, out int k)
        {
            Point p = dgvEvent.PointToClient(new Point(x, y));
            DataGridView.HitTestInfo h = dgvEvent.HitTest(p.X, p.Y);
            row = h.RowIndex;
            // The x and y come from drag events in screen coordinates. Icon and text columns of
            // one event map to the same k: columns 1 and 2 give 1, and columns 9 and 10 give 5. A
            // miss (-1) or the month column gives false.
            k = (h.ColumnIndex + 1) / 2;
            return row >= 0 && h.ColumnIndex > 0;
        }

        private void dgvEvent_DragDrop(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(frmEventIcon.DataFormat) || !slotAt(e.X, e.Y, out int row, out int k)) return;
            int n = (int)e.Data.GetData(frmEventIcon.DataFormat);
            // A dropped value of 100 is stored as 0, the same as removing the icon.
            SetIcon(row + 1, k, n == 100 ? 0 : n);
        }

        private void dgvEvent_KeyDown(object sender, KeyEventArgs e)
        {
            DataGridViewCell c = dgvEvent.CurrentCell;
            // Delete acts only on icon cells (odd columns); on other cells the key is left to the
            // grid.
            if (e.KeyCode != Keys.Delete || c == null || c.ColumnIndex % 2 != 1) return;
            SetIcon(c.RowIndex + 1, (c.ColumnIndex + 1) / 2, 0);
            e.Handled = true;
        }

        /* アイコンのパレットを出す（ここへはドラッグで付ける） */
        private void btnIcon_Click(object sender, EventArgs e)
        {
            foreach (Form f in Application.OpenForms)
            {
                // An open palette is brought forward instead of opening a second one.
                if (f is frmEventIcon) { f.Activate(); return; }
            }
            new frmEventIcon().Show(this);
        }

        private bool changed()
        {
            foreach (DataTable dt in months) if (dt != null && dt.GetChanges() != null) return true;
            return false;
        }

        private void write()
        {
            // Commits a text cell still being edited, so its handler stores the text before the
            // tables are checked for changes.
            dgvEvent.EndEdit();
            foreach (DataTable dt in months) if (dt != null && dt.GetChanges() != null) M10.m10d.WriteYearEvent(dt);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            write();
            DialogResult = DialogResult.OK;
        }
    }
}
