/*
 * 買物計算。期間の支出を店ごとに、月ごと（または年ごと）と合計・回数で並べる（GetShopCalc）。
 * 店の行をダブルクリックすると、その店の期間の明細を出納帳で開く（MakeShopCalcFind）。
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace mom10
{
    /// <summary>
    /// The fields are the two period pickers, the month/year choice and the grid. Every change to
    /// them rebuilds the grid through dispShop, which reads the period from sday and eday.
    /// </summary>
    public class frmShopCalc : Form
    {
        private DateTimePicker dteFrom, dteTo;
        private RadioButton rdoMonth, rdoYear;
        private DataGridView dgvShop;
        private Label lblTotal;
        private Button btnClose;

        public frmShopCalc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only rdoMonth's CheckedChanged is wired. Selecting rdoYear clears rdoMonth, so that one
        /// event covers switching either way.
        /// </summary>
        private void InitializeComponent()
        {
            ClientSize = new Size(720, 440);
            dteFrom = new DateTimePicker { Name = "dteFrom", Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM", Location = new Point(48, 8), Size = new Size(90, 24) };
            dteTo = new DateTimePicker { Name = "dteTo", Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM", Location = new Point(170, 8), Size = new Size(90, 24) };
            rdoMonth = new RadioButton { Name = "rdoMonth", Text = "月ごと", Location = new Point(280, 10), AutoSize = true, Checked = true };
            rdoYear = new RadioButton { Name = "rdoYear", Text = "年ごと", Location = new Point(360, 10), AutoSize = true };
            dgvShop = new DataGridView
            {
                Name = "dgvShop", Location = new Point(8, 40), Size = new Size(704, 360), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect
            };
            lblTotal = new Label { Name = "lblTotal", Location = new Point(8, 410), Size = new Size(500, 20), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            btnClose = new Button { Name = "btnClose", Text = "閉じる", Location = new Point(632, 406), Size = new Size(80, 28), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, DialogResult = DialogResult.Cancel };
            Controls.Add(new Label { Text = "期間", Location = new Point(8, 12), AutoSize = true });
            Controls.Add(new Label { Text = "～", Location = new Point(146, 12), AutoSize = true });
            dteFrom.ValueChanged += (s, e) => dispShop();
            dteTo.ValueChanged += (s, e) => dispShop();
            rdoMonth.CheckedChanged += (s, e) => dispShop();
            dgvShop.CellDoubleClick += dgvShop_CellDoubleClick;
            Controls.AddRange(new Control[] { dteFrom, dteTo, rdoMonth, rdoYear, dgvShop, lblTotal, btnClose });
            CancelButton = btnClose;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmShopCalc";
            Text = "買物計算";
        }

        /// <summary>day の月までの一年を開く</summary>
        public void setupstat(DateTime day)
        {
            // To is set before From, and each ValueChanged rebuilds the grid. For a day in month M
            // the range becomes M-11 through M, which is twelve months.
            dteTo.Value = new DateTime(day.Year, day.Month, 1);
            dteFrom.Value = dteTo.Value.AddMonths(-11);
        }

        /// <summary>
        /// sday is the first of the From month and eday is the first of the month after To, so the
        /// range is half-open. From and To in the same month give exactly one month.
        /// </summary>
        private DateTime sday { get { return new DateTime(dteFrom.Value.Year, dteFrom.Value.Month, 1); } }
        private DateTime eday { get { return new DateTime(dteTo.Value.Year, dteTo.Value.Month, 1).AddMonths(1); } }

        /* 列は期間の区切り（月または年）と合計・回数、行は店（合計の多い順） */
        private void dispShop()
        {
            dgvShop.Rows.Clear();
            dgvShop.Columns.Clear();
            // When From is later than To, the grid is left with no rows and no columns.
            if (sday >= eday) return;
            DataTable dt = M10.m10d.GetShopCalc(sday, eday, rdoMonth.Checked);
            // Period columns come only from cutdate values present in the result, sorted
            // ascending. A period in which no shop has a row gets no column.
            List<DateTime> cuts = dt.Rows.Cast<DataRow>().Select(r => (DateTime)r["cutdate"]).Distinct().OrderBy(d => d).ToList();
            dgvShop.Columns.Add(new DataGridViewTextBoxColumn { Name = "shop", HeaderText = "店名", Width = 140, Frozen = true });
            foreach (DateTime d in cuts) dgvShop.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = d.ToString(rdoMonth.Checked ? "yyyy/MM" : "yyyy年", CultureInfo.InvariantCulture), Width = 76 });
            dgvShop.Columns.Add(new DataGridViewTextBoxColumn { Name = "total", HeaderText = "合計", Width = 90 });
            dgvShop.Columns.Add(new DataGridViewTextBoxColumn { Name = "cnt", HeaderText = "回数", Width = 50 });
            foreach (DataGridViewColumn c in dgvShop.Columns) if (c.Index > 0) c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            long all = 0;
            // Shops are ordered by their summed total, largest first.
            foreach (var g in dt.Rows.Cast<DataRow>().GroupBy(r => M10.NZ(r["shop"])).OrderByDescending(g => g.Sum(r => Convert.ToInt64(r["total"]))))
            {
                // The slots are the name, one per period, the total and the count. Periods with no
                // row for this shop stay null and show blank.
                object[] v = new object[cuts.Count + 3];
                v[0] = g.Key;
                foreach (DataRow r in g) v[1 + cuts.IndexOf((DateTime)r["cutdate"])] = Convert.ToInt64(r["total"]).ToString("#,0");
                long total = g.Sum(r => Convert.ToInt64(r["total"]));
                v[cuts.Count + 1] = total.ToString("#,0");
                v[cuts.Count + 2] = g.Sum(r => Convert.ToInt32(r["cnt"]));
                dgvShop.Rows.Add(v);
                all += total;
            }
            // Rows.Count equals the number of shop groups, since AllowUserToAddRows is off.
            lblTotal.Text = "店 " + dgvShop.Rows.Count + " 件　合計 " + all.ToString("#,0") + "円";
        }

        /* その店の期間の明細を出納帳で */
        private void dgvShop_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            string shop = Convert.ToString(dgvShop[0, e.RowIndex].Value);
            frmAccBook fm = new frmAccBook();
            // The detail ends on eday minus one day, which is the last day of the To month. An
            // empty shop name titles the window 店名なし.
            fm.setupstat(M10.m10d.MakeShopCalcFind(sday, eday, shop), (shop == "" ? "店名なし" : shop) + "の明細", sday, eday.AddDays(-1));
            fm.ShowDialog(this);
            // ShowDialog does not dispose the form on close, so it is disposed here.
            fm.Dispose();
        }
    }
}
