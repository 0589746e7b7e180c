/*
 * マクロ入力（カード分割）。カードの買物を回数で分け、支払月ごとの明細を一つのレシート番号で家計簿に書き、
 * その番号で macrok に一件（購入日 bday、金額 price、回数 number）を残す。一覧は GetMacroList の支払中のもの
 * （「終わったものも」で全部）、選んだ分割の支払予定は同じレシート番号の明細と、支払日の日ごとの回数
 * （getKakeiMacroReport）。削除は明細ごと消す。
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace mom10
{
    public class frmMacro : Form
    {
        private DateTimePicker dteDay;
        private ComboBox cmbBank, cmbKomoku;
        private TextBox txtMemo, txtShop;
        private zNumeric nmeMoney;
        private NumericUpDown nudNumber;
        private CheckBox chkAll;
        private DataGridView dgvMacro, dgvSchedule;
        private Label lblSchedule;
        private Button btnAdd, btnDel, btnClose;
        /// <summary>
        /// Holds the rows in the same order as the dgvMacro rows, so a grid row index is also a
        /// dtMacro row index; currentReceipt relies on this.
        /// </summary>
        private DataTable dtMacro;

        public frmMacro()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Captions 0–2 sit at x=8, captions 3–5 at x=236 and caption 6 at x=464, each at y = 12 +
        /// 32 × its place in that column. Ticking chkAll reloads the list, and moving the dgvMacro
        /// selection redraws the schedule.
        /// </summary>
        private void InitializeComponent()
        {
            ClientSize = new Size(656, 512);
            dteDay = new DateTimePicker { Name = "dteDay", Format = DateTimePickerFormat.Short, Location = new Point(72, 8), Size = new Size(120, 24) };
            cmbBank = new ComboBox { Name = "cmbBank", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(72, 40), Size = new Size(150, 24), DisplayMember = "Display" };
            cmbKomoku = new ComboBox { Name = "cmbKomoku", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(72, 72), Size = new Size(150, 24) };
            txtMemo = new TextBox { Name = "txtMemo", Location = new Point(300, 8), Size = new Size(150, 24), MaxLength = 40 };
            txtShop = new TextBox { Name = "txtShop", Location = new Point(300, 40), Size = new Size(150, 24), MaxLength = 40 };
            nmeMoney = new zNumeric { Name = "nmeMoney", Location = new Point(300, 72), Size = new Size(120, 24), Maximum = 9999999999m, Unit = "円", BorderStyle = BorderStyle.Fixed3D };
            nudNumber = new NumericUpDown { Name = "nudNumber", Location = new Point(528, 8), Size = new Size(56, 24), Minimum = 2, Maximum = 120, Value = 3 };
            btnAdd = new Button { Name = "btnAdd", Text = "分割して書込", Location = new Point(528, 68), Size = new Size(110, 28) };
            string[] cap = { "購入日", "カード", "費目", "品名", "店名", "金額", "回数" };
            for (int i = 0; i < cap.Length; i++) Controls.Add(new Label { Text = cap[i], Location = new Point(i < 3 ? 8 : i < 6 ? 236 : 464, 12 + (i < 3 ? i : i < 6 ? i - 3 : 0) * 32), Size = new Size(60, 20) });
            chkAll = new CheckBox { Name = "chkAll", Text = "支払の終わったものも", Location = new Point(8, 108), AutoSize = true };
            dgvMacro = new DataGridView
            {
                Name = "dgvMacro", Location = new Point(8, 132), Size = new Size(640, 170), ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false
            };
            string[,] cols = { { "bdate", "購入日", "84" }, { "memo", "品名", "120" }, { "komokuname", "費目", "90" }, { "bankname2", "カード", "90" }, { "price", "金額", "80" }, { "subtotal", "残り", "80" }, { "topcdate", "次の支払", "84" } };
            for (int i = 0; i < cols.GetLength(0); i++) dgvMacro.Columns.Add(new DataGridViewTextBoxColumn { Name = cols[i, 0], HeaderText = cols[i, 1], Width = int.Parse(cols[i, 2]) });
            dgvSchedule = new DataGridView
            {
                Name = "dgvSchedule", Location = new Point(8, 334), Size = new Size(300, 170), ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false
            };
            dgvSchedule.Columns.Add(new DataGridViewTextBoxColumn { Name = "no", HeaderText = "回", Width = 40 });
            dgvSchedule.Columns.Add(new DataGridViewTextBoxColumn { Name = "cdate", HeaderText = "支払日", Width = 100 });
            dgvSchedule.Columns.Add(new DataGridViewTextBoxColumn { Name = "money", HeaderText = "金額", Width = 100 });
            foreach (DataGridView g in new[] { dgvMacro, dgvSchedule }) foreach (DataGridViewColumn c in g.Columns) if (c.Name == "price" || c.Name == "subtotal" || c.Name == "money") c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            lblSchedule = new Label { Name = "lblSchedule", Location = new Point(8, 310), Size = new Size(640, 20) };
            btnDel = new Button { Name = "btnDel", Text = "削除", Location = new Point(500, 476), Size = new Size(70, 28) };
            btnClose = new Button { Name = "btnClose", Text = "閉じる", Location = new Point(578, 476), Size = new Size(70, 28), DialogResult = DialogResult.Cancel };
            cmbKomoku.Format += (s, e) => { itemKomoku k = (itemKomoku)e.ListItem; e.Value = (k.komoku2 != 0 ? "　" : "") + k.komokuname; };
            chkAll.CheckedChanged += (s, e) => dispList();
            dgvMacro.SelectionChanged += (s, e) => dispSchedule();
            btnAdd.Click += btnAdd_Click;
            btnDel.Click += btnDel_Click;
            Controls.AddRange(new Control[] { dteDay, cmbBank, cmbKomoku, txtMemo, txtShop, nmeMoney, nudNumber, btnAdd, chkAll, dgvMacro, lblSchedule, dgvSchedule, btnDel, btnClose });
            CancelButton = btnClose;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmMacro";
            Text = "カード分割";
        }

        /// <summary>
        /// Offers only CARD accounts and expense items. It must run before the form is used,
        /// because dtMacro is first filled by the dispList call at its end.
        /// </summary>
        public void setupstat(DateTime day)
        {
            dteDay.Value = day.Date;
            foreach (itemBank ib in M10.m10d.getBankList(itemBank.SelectBtype.CARD, true)) cmbBank.Items.Add(ib);
            if (cmbBank.Items.Count > 0) cmbBank.SelectedIndex = 0;
            foreach (itemKomoku k in M10.m10d.makeKomokuList(M10data.KomokuListMode.EXPENSE | M10data.KomokuListMode.UTIWAKE)) cmbKomoku.Items.Add(k);
            if (cmbKomoku.Items.Count > 0) cmbKomoku.SelectedIndex = 0;
            dispList();
        }

        /* 今日から先に支払のある分割（chkAll なら全部） */
        private void dispList()
        {
            // DateTime.FromOADate(1) is 31 December 1899, a date early enough to request every
            // split; otherwise the date passed is today.
            dtMacro = M10.m10d.GetMacroList(chkAll.Checked ? DateTime.FromOADate(1) : DateTime.Today);
            dgvMacro.Rows.Clear();
            foreach (DataRow r in dtMacro.Rows)
            {
                // Invariant culture keeps the slashes in dates whatever the system locale; "#,0"
                // adds thousands separators.
                dgvMacro.Rows.Add(((DateTime)r["bdate"]).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), r["memo"], r["komokuname"], r["bankname2"],
                    Convert.ToInt64(r["price"]).ToString("#,0"), Convert.ToInt64(r["subtotal"]).ToString("#,0"), ((DateTime)r["topcdate"]).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));
            }
            // The schedule is redrawn explicitly, because the current row may now point to a
            // different split.
            dispSchedule();
        }

        private int currentReceipt()
        {
            // Returns 0 when no row is current or the row lies beyond dtMacro; dispSchedule and
            // btnDel_Click treat 0 as nothing selected.
            if (dgvMacro.CurrentRow == null || dgvMacro.CurrentRow.Index >= dtMacro.Rows.Count) return 0;
            return Convert.ToInt32(dtMacro.Rows[dgvMacro.CurrentRow.Index]["receiptno"]);
        }

        /* 選んだ分割の支払予定。見出しに支払日（多い順）と回数 */
        private void dispSchedule()
        {
            dgvSchedule.Rows.Clear();
            lblSchedule.Text = "";
            int rc = currentReceipt();
            if (rc == 0) return;
            int n = 0;
            // Entries carrying the receipt number are sorted by payment date and numbered from 1.
            foreach (itemKakei k in M10.m10d.getKakeiReceipt(rc).OrderBy(k => k.cday))
                dgvSchedule.Rows.Add(++n, k.cday.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), k.money.ToString("#,0"));
            // Each row of getKakeiMacroReport becomes "毎月{cday2}日 {cnt}回", and the pieces are
            // joined with 、.
            lblSchedule.Text = "支払日：" + string.Join("、", M10.m10d.getKakeiMacroReport(rc).Rows.Cast<DataRow>().Select(r => "毎月" + r["cday2"] + "日 " + r["cnt"] + "回"));
        }

        /* 金額を回数で割り（端数は初回）、購入日から月ごとのカードの支払日で明細を書く */
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (nmeMoney.Value <= 0)
            {
                M10.m10d.MsgBoard("金額を入力してください。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_指定してね, 2000);
                nmeMoney.Focus();
                return;
            }
            if (cmbKomoku.SelectedItem == null || cmbBank.SelectedItem == null)
            {
                M10.m10d.MsgBoard("カードと費目を選んでください。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_選んでね, 2000);
                return;
            }
            itemBank card = (itemBank)cmbBank.SelectedItem;
            itemKomoku km = (itemKomoku)cmbKomoku.SelectedItem;
            DateTime bday = dteDay.Value.Date;
            long price = (long)nmeMoney.Value;
            int number = (int)nudNumber.Value;
            // One receipt number ties together every installment and the macrok row written after
            // the loop.
            int rc = M10.m10d.MakeReceiptNo();
            for (int i = 0; i < number; i++)
            {
                itemKakei k = new itemKakei();
                // For an item with a nonzero komoku2, that parent value is stored and the item's
                // own name becomes utiwake, as in frmIncome.
                k.komoku = km.komoku2 != 0 ? km.komoku2 : km.komoku;
                k.utiwake = km.komoku2 != 0 ? km.komokuname : "";
                k.iday = bday;
                // Installment i starts from the purchase date moved forward i months; getCalcDay
                // turns that into the card's payment date.
                k.cday = M10.m10d.getCalcDay(bday.AddMonths(i), card, k.komoku, k.utiwake);
                // Example: a price of 10000 in 3 installments gives 3333 each, and the first gets
                // the remainder 1, making 3334 + 3333 + 3333 = 10000.
                k.money = price / number + (i == 0 ? price % number : 0);
                k.price = k.money;
                k.quantity = 1;
                k.memo = txtMemo.Text.Trim();
                k.shop = txtShop.Text.Trim();
                k.bank = card.bank;
                // bank2 is looked up for each installment's own payment date, so installments in
                // different months can get different values.
                k.bank2 = M10.m10d.getCardBank(card.bank, k.cday);
                k.receipt = rc;
                k.appid = 1;
                M10.m10d.CalcSubtotal(M10.m10d.WriteKakei(k), 1);
            }
            // GetMacro(rc) supplies a table with the macrok columns. The new row is added to it
            // and written with WriteMacro.
            DataTable dt = M10.m10d.GetMacro(rc);
            DataRow r = dt.NewRow();
            r["receiptno"] = rc;
            r["bdate"] = bday;
            r["price"] = price;
            r["number"] = number;
            r["stat"] = 0;
            r["bonus"] = 0;
            r["st2"] = "1111111111110";
            dt.Rows.Add(r);
            M10.m10d.WriteMacro(dt);
            M10.m10d.MsgBoard(number + "回に分けて書き込みました。", MessageBoxIcon.Information, M10data.SoundItem.Talk_出来ました, 2000);
            // Only the amount and memo are cleared. The list is reloaded so the new split appears.
            nmeMoney.Value = 0;
            txtMemo.Text = "";
            dispList();
        }

        /* 分割の明細を集計から外して消し、macrok からも消す */
        private void btnDel_Click(object sender, EventArgs e)
        {
            int rc = currentReceipt();
            if (rc == 0) return;
            if (M10.m10d.MsgBox("この分割払いの明細をすべて削除します。", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, M10data.SoundItem.Talk_実行するよ) != DialogResult.OK) return;
            // Each entry with this receipt number goes through CalcSubtotal with -1 and true, the
            // counterpart of the +1 used when writing.
            foreach (itemKakei k in M10.m10d.getKakeiReceipt(rc)) M10.m10d.CalcSubtotal(k.id, -1, true);
            // The macrok row is removed after its entries, and then the list is reloaded.
            M10.m10d.DeleteMacro(rc);
            dispList();
        }
    }
}
