/*
 * 底値メモ。品名に登録した品ごとに、この五年で払った一番安い金額（または単価）と、その店・日付を並べる
 * （CheckBottompriceView のビュー bottompricelist51 / btmplist2 を GetBottomPriceTable で）。品名の一部で絞れる。
 * 選んだ品の買った履歴（GetBottomPriceOne）と、底値の明細の備考（GetBottomPriceComment）を下に出す。
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace mom10
{
    public class frmBottomPrice : Form
    {
        private TextBox txtFind;
        private RadioButton rdoMoney, rdoPrice;
        private DataGridView dgvList, dgvHistory;
        private Label lblComment;
        private Button btnClose;
        private DataTable dtList;

        public frmBottomPrice()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            ClientSize = new Size(680, 480);
            txtFind = new TextBox { Name = "txtFind", Location = new Point(56, 8), Size = new Size(160, 24) };
            rdoMoney = new RadioButton { Name = "rdoMoney", Text = "金額", Location = new Point(236, 10), AutoSize = true, Checked = true };
            rdoPrice = new RadioButton { Name = "rdoPrice", Text = "単価", Location = new Point(344, 10), AutoSize = true };
            dgvList = new DataGridView
            {
                Name = "dgvList", Location = new Point(8, 40), Size = new Size(664, 250), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false
            };
            string[,] cols = { { "memo", "品名", "150" }, { "money", "底値", "80" }, { "shop", "店名", "120" }, { "idate", "日付", "84" }, { "komokuname", "費目", "90" }, { "utiwake", "内訳", "80" }, { "comment2", "備考", "120" } };
            for (int i = 0; i < cols.GetLength(0); i++) dgvList.Columns.Add(new DataGridViewTextBoxColumn { Name = cols[i, 0], HeaderText = cols[i, 1], Width = int.Parse(cols[i, 2]) });
            dgvList.Columns["money"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            lblComment = new Label { Name = "lblComment", Location = new Point(8, 298), Size = new Size(664, 20), Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
            dgvHistory = new DataGridView
            {
                Name = "dgvHistory", Location = new Point(8, 322), Size = new Size(420, 150), Anchor = AnchorStyles.Bottom | AnchorStyles.Left,
                ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false
            };
            string[,] hcols = { { "idate", "買った日", "84" }, { "shop", "店名", "120" }, { "money", "金額", "90" }, { "price", "単価", "90" } };
            for (int i = 0; i < hcols.GetLength(0); i++) dgvHistory.Columns.Add(new DataGridViewTextBoxColumn { Name = hcols[i, 0], HeaderText = hcols[i, 1], Width = int.Parse(hcols[i, 2]) });
            btnClose = new Button { Name = "btnClose", Text = "閉じる", Location = new Point(592, 444), Size = new Size(80, 28), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, DialogResult = DialogResult.Cancel };
            Controls.Add(new Label { Text = "品名", Location = new Point(8, 12), AutoSize = true });
            txtFind.TextChanged += (s, e) => dispList();
            rdoMoney.CheckedChanged += (s, e) => dispList();
            dgvList.SelectionChanged += (s, e) => dispHistory();
            Controls.AddRange(new Control[] { txtFind, rdoMoney, rdoPrice, dgvList, lblComment, dgvHistory, btnClose });
            CancelButton = btnClose;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmBottomPrice";
            Text = "底値メモ";
            Load += (s, e) => dispList();
        }

        private string pricecol { get { return rdoMoney.Checked ? "money" : "price"; } }

        private void dispList()
        {
            M10.m10d.CheckBottompriceView();
            string w = txtFind.Text.Trim() == "" ? "" : " AND memo LIKE " + M10.m10d.SafeSQLStr("%" + txtFind.Text.Trim() + "%");
            dtList = M10.m10d.GetBottomPriceTable(rdoMoney.Checked ? "bottompricelist51" : "btmplist2", w);
            dgvList.Rows.Clear();
            foreach (DataRow r in dtList.Rows)
            {
                dgvList.Rows.Add(r["memo"], Convert.ToInt64(r[pricecol]).ToString("#,0"), r["shop"], ((DateTime)r["idate"]).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture),
                    r["komokuname"], r["utiwake"], r["comment2"]);
            }
            dispHistory();
        }

        /* 選んだ品の五年分の買った記録（新しい順）と底値の備考 */
        private void dispHistory()
        {
            dgvHistory.Rows.Clear();
            lblComment.Text = "";
            if (dgvList.CurrentRow == null || dtList == null || dgvList.CurrentRow.Index >= dtList.Rows.Count) return;
            DataRow dr = dtList.Rows[dgvList.CurrentRow.Index];
            DataTable t = M10.m10d.GetBottomPriceOne(DateTime.Today.AddYears(-5), (string)dr["memo"], "");
            for (int i = t.Rows.Count - 1; i >= 0; i--)
            {
                DataRow r = t.Rows[i];
                dgvHistory.Rows.Add(((DateTime)r["idate"]).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), r["shop"], Convert.ToInt64(r["money"]).ToString("#,0"), Convert.ToInt64(r["price"]).ToString("#,0"));
            }
            string c = M10.m10d.GetBottomPriceComment(dr, "kakei." + pricecol + "=" + Convert.ToInt64(dr[pricecol]).ToString());
            lblComment.Text = c == "" ? "" : "備考：" + c;
        }
    }
}
