/*
 * 月極め入力。家賃・会費など毎月（または数か月ごと）決まった日に決まった金額を書く設定の一覧と編集（MonAuto2）。
 * 起動時に CheckMonAuto が次回日(cday)の来た設定を家計簿に書き、次の回へ進める。
 * 列の意味は CheckMonAuto のとおり: mday 毎月の日(0 は月末)、mmode の下 4 ビットは周期(MonModeMonth の番号)、
 * 16 は支払日をカードの締め日から計算、tday は転記する日(cday からの日数 -28,-7,-3,-1,0,+1 の番号 -1..4、xday)、
 * lday は最終月。
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace mom10
{
    public class frmMonAuto : Form
    {
        /// <summary>
        /// Rows are added in the same order as dtList.Rows, so a grid row index is used directly as
        /// a dtList row index in SelectionChanged and CellClick.
        /// </summary>
        private DataGridView dgvList;
        private ComboBox cmbKomoku, cmbBank, cmbCycle, cmbNotice;
        private TextBox txtMemo, txtShop, txtComment;
        private zNumeric nmeMoney;
        private NumericUpDown nudDay;
        private CheckBox chkCard;
        private DateTimePicker dteFirst, dteLast;
        private Button btnNew, btnAdd, btnDel, btnClose;
        private DataTable dtList;
        /// <summary>
        /// 0 means the form holds a new setting; otherwise it is the id loaded by showEntry. btnAdd
        /// passes it to GetMonAutoTable, and btnDel does nothing while it is 0.
        /// </summary>
        private int editid = 0;
        /// <summary>
        /// Indexed by cmbNotice.SelectedIndex, while tday stores that index minus one. For example,
        /// 1週間前 is index 1, stored as tday 0, and moves xdate 7 days before cdate.
        /// </summary>
        private static readonly int[] notice = { -28, -7, -3, -1, 0, 1 };   // CheckMonAuto の tday+1 番目

        public frmMonAuto()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            ClientSize = new Size(760, 436);
            dgvList = new DataGridView
            {
                Name = "dgvList", Location = new Point(8, 8), Size = new Size(744, 220), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false
            };
            string[,] cols = { { "cdate", "次回", "84" }, { "mday", "毎月", "56" }, { "cycle", "周期", "74" }, { "komoku", "費目", "110" }, { "memo", "品名", "130" }, { "money", "金額", "84" }, { "bank", "口座", "110" }, { "ldate", "最終月", "74" } };
            for (int i = 0; i < cols.GetLength(0); i++) dgvList.Columns.Add(new DataGridViewTextBoxColumn { Name = cols[i, 0], HeaderText = cols[i, 1], Width = int.Parse(cols[i, 2]) });
            dgvList.Columns["money"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            cmbKomoku = new ComboBox { Name = "cmbKomoku", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(72, 240), Size = new Size(170, 24) };
            cmbBank = new ComboBox { Name = "cmbBank", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(72, 272), Size = new Size(170, 24), DisplayMember = "Display" };
            nmeMoney = new zNumeric { Name = "nmeMoney", Location = new Point(72, 304), Size = new Size(130, 24), Maximum = 9999999999m, Unit = "円", BorderStyle = BorderStyle.Fixed3D };
            txtMemo = new TextBox { Name = "txtMemo", Location = new Point(72, 336), Size = new Size(170, 24), MaxLength = 40 };
            txtShop = new TextBox { Name = "txtShop", Location = new Point(72, 368), Size = new Size(170, 24), MaxLength = 40 };
            txtComment = new TextBox { Name = "txtComment", Location = new Point(72, 400), Size = new Size(170, 24), MaxLength = 40 };
            nudDay = new NumericUpDown { Name = "nudDay", Location = new Point(340, 240), Size = new Size(56, 24), Minimum = 0, Maximum = 31, Value = 25 };
            cmbCycle = new ComboBox { Name = "cmbCycle", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(340, 272), Size = new Size(120, 24) };
            chkCard = new CheckBox { Name = "chkCard", Text = "カードの支払日にする", Location = new Point(470, 272), AutoSize = true };
            dteFirst = new DateTimePicker { Name = "dteFirst", Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM", Location = new Point(340, 304), Size = new Size(100, 24) };
            dteLast = new DateTimePicker { Name = "dteLast", Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM", Location = new Point(340, 336), Size = new Size(100, 24) };
            cmbNotice = new ComboBox { Name = "cmbNotice", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(340, 368), Size = new Size(120, 24) };
            cmbCycle.Items.AddRange(new object[] { "毎月", "2か月ごと", "3か月ごと", "4か月ごと", "半年ごと", "1年ごと" });
            cmbNotice.Items.AddRange(new object[] { "4週間前", "1週間前", "3日前", "前日", "当日", "翌日" });
            string[] cap = { "費目", "口座", "金額", "品名", "店名", "備考" };
            for (int i = 0; i < cap.Length; i++) Controls.Add(new Label { Text = cap[i], Location = new Point(8, 244 + i * 32), Size = new Size(62, 20) });
            string[] cap2 = { "日(0=月末)", "周期", "初回の月", "最終月", "記入する日" };
            for (int i = 0; i < cap2.Length; i++) Controls.Add(new Label { Text = cap2[i], Location = new Point(256, 244 + i * 32), Size = new Size(82, 20) });
            btnNew = new Button { Name = "btnNew", Text = "新規", Location = new Point(500, 400), Size = new Size(60, 28) };
            btnAdd = new Button { Name = "btnAdd", Text = "書込", Location = new Point(564, 400), Size = new Size(60, 28) };
            btnDel = new Button { Name = "btnDel", Text = "削除", Location = new Point(628, 400), Size = new Size(60, 28) };
            btnClose = new Button { Name = "btnClose", Text = "閉じる", Location = new Point(692, 400), Size = new Size(60, 28), DialogResult = DialogResult.Cancel };
            cmbKomoku.Format += (s, e) => { itemKomoku k = (itemKomoku)e.ListItem; e.Value = (k.komoku2 != 0 ? "　" : "") + k.komokuname; };
            dgvList.SelectionChanged += (s, e) => { if (dgvList.Focused && dgvList.CurrentRow != null) showEntry(dtList.Rows[dgvList.CurrentRow.Index]); };
            dgvList.CellClick += (s, e) => { if (e.RowIndex >= 0) showEntry(dtList.Rows[e.RowIndex]); };
            btnNew.Click += (s, e) => clearEntry();
            btnAdd.Click += btnAdd_Click;
            btnDel.Click += btnDel_Click;
            Controls.AddRange(new Control[] { dgvList, cmbKomoku, cmbBank, nmeMoney, txtMemo, txtShop, txtComment, nudDay, cmbCycle, chkCard, dteFirst, dteLast, cmbNotice, btnNew, btnAdd, btnDel, btnClose });
            CancelButton = btnClose;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmMonAuto";
            Text = "月極め入力";
        }

        /// <summary>一覧を読み、新しい設定の初回を day の月にして開く</summary>
        public void setupstat(DateTime day)
        {
            // Sub-items (komoku2 != 0) are shown indented by the Format handler, so one list holds
            // both levels.
            foreach (itemKomoku k in M10.m10d.makeKomokuList(M10data.KomokuListMode.INCOME | M10data.KomokuListMode.EXPENSE | M10data.KomokuListMode.UTIWAKE)) cmbKomoku.Items.Add(k);
            foreach (itemBank ib in M10.m10d.getBankList(itemBank.SelectBtype.ALL, true)) cmbBank.Items.Add(ib);
            // Set before clearEntry, because clearEntry takes the default last month as one year
            // after dteFirst.
            dteFirst.Value = day.Date;
            clearEntry();
            dispList();
        }

        private void dispList()
        {
            // Kept in a field because the grid's row indexes are later used to look rows up in it.
            dtList = M10.m10d.GetMonAutoTable(-1);
            dgvList.Rows.Clear();
            foreach (DataRow r in dtList.Rows)
            {
                int mday = Convert.ToInt32(r["mday"]);
                // The item column shows the item name, then "/" and utiwake when utiwake is not
                // empty.
                string komoku = M10.m10d.getKomoku(Convert.ToInt32(r["komoku"])).komokuname + (M10.NZ(r["utiwake"]) != "" ? "/" + r["utiwake"] : "");
                // mday 0 is shown as 月末. The cycle text comes from cmbCycle.Items at mmode & 15,
                // so mmode 18 (card flag 16 plus 2) shows 3か月ごと.
                dgvList.Rows.Add(((DateTime)r["cdate"]).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), mday == 0 ? "月末" : mday + "日",
                    cmbCycle.Items[Convert.ToInt32(r["mmode"]) & 15], komoku, r["memo"], Convert.ToInt64(r["money"]).ToString("#,0"),
                    M10.m10d.getBank(Convert.ToInt32(r["bank"])).bankname2, ((DateTime)r["ldate"]).ToString("yyyy/MM", CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Resets the form to a new setting. nudDay and dteFirst keep their values, so the next
        /// setting starts from the same day and month.
        /// </summary>
        private void clearEntry()
        {
            editid = 0;
            dgvList.ClearSelection();
            nmeMoney.Value = 0;
            txtMemo.Text = txtShop.Text = txtComment.Text = "";
            cmbCycle.SelectedIndex = 0;
            cmbNotice.SelectedIndex = 4;
            chkCard.Checked = false;
            dteLast.Value = dteFirst.Value.AddYears(1);
            // Only picks the first item when nothing is selected, so the last item chosen stays.
            if (cmbKomoku.SelectedIndex < 0 && cmbKomoku.Items.Count > 0) cmbKomoku.SelectedIndex = 0;
            int bank = M10.m10d.GetInitBank();
            // When no account matches GetInitBank, the previous selection is left as it is.
            foreach (itemBank ib in cmbBank.Items) if (ib.bank == bank) cmbBank.SelectedItem = ib;
        }

        private void showEntry(DataRow r)
        {
            editid = Convert.ToInt32(r["id"]);
            int komoku = Convert.ToInt32(r["komoku"]);
            string utiwake = M10.NZ(r["utiwake"]);
            // A top-level item matches when its number equals komoku and there is no utiwake. A
            // sub-item matches when its parent number equals komoku and its name equals utiwake,
            // which mirrors how btnAdd stores them.
            foreach (itemKomoku k in cmbKomoku.Items)
                if (k.komoku2 == 0 ? k.komoku == komoku && utiwake == "" : k.komoku2 == komoku && k.komokuname == utiwake) cmbKomoku.SelectedItem = k;
            foreach (itemBank ib in cmbBank.Items) if (ib.bank == Convert.ToInt32(r["bank"])) cmbBank.SelectedItem = ib;
            nmeMoney.Value = Convert.ToDecimal(r["money"]);
            txtMemo.Text = M10.NZ(r["memo"]);
            txtShop.Text = M10.NZ(r["shop"]);
            txtComment.Text = M10.NZ(r["comment"]);
            nudDay.Value = Convert.ToInt32(r["mday"]);
            // The low 4 bits give the cycle index and bit 16 the card flag. For example, mmode 20
            // selects 半年ごと (index 4) with the card box checked.
            cmbCycle.SelectedIndex = Convert.ToInt32(r["mmode"]) & 15;
            chkCard.Checked = (Convert.ToInt32(r["mmode"]) & 16) != 0;
            cmbNotice.SelectedIndex = Convert.ToInt32(r["tday"]) + 1;
            // dteFirst receives the next date cdate, so writing again recalculates cdate from that
            // month.
            dteFirst.Value = (DateTime)r["cdate"];
            dteLast.Value = (DateTime)r["ldate"];
        }

        /* 初回の月と日から次回日を、記入する日から転記日(xdate)を決めて書く */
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
                M10.m10d.MsgBoard("費目と口座を選んでください。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_選んでね, 2000);
                return;
            }
            // When the table has no row, a detached row is made here and added at the Rows.Add
            // step. An existing row is changed in place.
            DataTable dt = M10.m10d.GetMonAutoTable(editid);
            DataRow r = dt.Rows.Count > 0 ? dt.Rows[0] : dt.NewRow();
            itemKomoku km = (itemKomoku)cmbKomoku.SelectedItem;
            // A sub-item is stored as its parent number plus its own name in utiwake, and a
            // top-level item as its number with an empty utiwake.
            r["komoku"] = km.komoku2 != 0 ? km.komoku2 : km.komoku;
            r["utiwake"] = km.komoku2 != 0 ? km.komokuname : "";
            r["bank"] = ((itemBank)cmbBank.SelectedItem).bank;
            r["money"] = nmeMoney.Value;
            r["memo"] = txtMemo.Text.Trim();
            r["shop"] = txtShop.Text.Trim();
            r["comment"] = txtComment.Text.Trim();
            int mday = (int)nudDay.Value;
            r["mday"] = mday;
            r["tday"] = cmbNotice.SelectedIndex - 1;
            // For example, 1年ごと (index 5) with the card box checked gives 21.
            r["mmode"] = cmbCycle.SelectedIndex + (chkCard.Checked ? 16 : 0);
            // Moves back to day 1 of the chosen month: subtracting Day and adding 1 always lands
            // on the 1st.
            DateTime first = dteFirst.Value.Date.AddDays(-dteFirst.Value.Day + 1);
            // mday 0 goes one month on and one day back, which is the month's last day. Otherwise
            // it adds mday-1 days; AddDays does not stop at the month end, so mday 31 in a 30-day
            // month lands on the next month's 1st.
            first = mday == 0 ? first.AddMonths(1).AddDays(-1) : first.AddDays(mday - 1);
            r["cdate"] = first;
            // For example, 前日 (index 3) gives cdate minus 1 day, and 翌日 (index 5) gives cdate plus
            // 1.
            r["xdate"] = first.AddDays(notice[cmbNotice.SelectedIndex]);
            r["ldate"] = dteLast.Value.Date;
            // Only a newly made row is detached. An edited row already belongs to dt.
            if (r.RowState == DataRowState.Detached) dt.Rows.Add(r);
            M10.m10d.WriteMonAutoTable(dt);
            M10.m10d.MsgBoard("月極めの設定を書き込みました。", MessageBoxIcon.Information, M10data.SoundItem.Talk_出来ました, 2000);
            // The list is reread before clearEntry, so the grid shows the written setting while
            // the form goes back to new-entry state.
            dispList();
            clearEntry();
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            if (editid == 0) return;
            if (M10.m10d.MsgBox("この月極めの設定を削除します。", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする) != DialogResult.OK) return;
            M10.m10d.deleteMonAuto(editid);
            dispList();
            clearEntry();
        }
    }
}
