/*
 * setupstat must run first, since both lists start empty, and choosing the account inside it
 * already shows the balances. disp_zan refreshes the shown balance, the fixed balance and the
 * category whenever the day or account changes. Set and release both start by taking out the
 * existing fix for that day and account through RemoveZanfix, so this form keeps at most one
 * adjustment entry per day and account.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace mom10
{
    /// <summary>
    /// 残高設定。口座のその日の終わりの残高を入れると、今の残高との差を支出の費目で一行書き(調整の明細)、
    /// 残高の固定(zanfix: 日付・口座・残高・費目・調整の明細番号)を残す。設定し直すと同じ調整の明細を直し、
    /// 解除するとその明細ごと消す。調整の金額は CalcZanfix と同じく 今の残高 - 入れた残高(支出として引く)。
    /// </summary>
    public partial class frmZanset : Form
    {
        private DateTimePicker dteDay;
        private ComboBox cmbBank;
        private Label lblZan;
        private zNumeric nmeMoney;
        private ComboBox cmbKomoku;
        private Button btnAdd;
        private Button btnDel;
        private Button btnClose;

        public frmZanset()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            dteDay = new DateTimePicker { Name = "dteDay", Format = DateTimePickerFormat.Short, Location = new Point(80, 12), Size = new Size(130, 24) };
            cmbBank = new ComboBox { Name = "cmbBank", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(80, 44), Size = new Size(180, 24), DisplayMember = "Display" };
            lblZan = new Label { Name = "lblZan", Location = new Point(80, 80), Size = new Size(180, 20) };
            nmeMoney = new zNumeric { Name = "nmeMoney", Location = new Point(80, 108), Size = new Size(130, 24), Minimum = -9999999999m, Maximum = 9999999999m, Unit = "円", BorderStyle = BorderStyle.Fixed3D };
            cmbKomoku = new ComboBox { Name = "cmbKomoku", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(80, 140), Size = new Size(180, 24) };
            btnAdd = new Button { Name = "btnAdd", Text = "設定", Location = new Point(48, 176), Size = new Size(68, 28) };
            btnDel = new Button { Name = "btnDel", Text = "解除", Location = new Point(120, 176), Size = new Size(68, 28) };
            btnClose = new Button { Name = "btnClose", Text = "閉じる", Location = new Point(192, 176), Size = new Size(68, 28) };
            string[] cap = { "日付", "口座", "今の残高", "設定残高", "差額の費目" };
            for (int i = 0; i < cap.Length; i++) Controls.Add(new Label { Text = cap[i], Location = new Point(12, 16 + i * 32), Size = new Size(66, 20) });
            cmbKomoku.Format += (s, e) => { itemKomoku k = (itemKomoku)e.ListItem; e.Value = (k.komoku2 != 0 ? "　" : "") + k.komokuname; };
            dteDay.ValueChanged += (s, e) => disp_zan();
            cmbBank.SelectedIndexChanged += (s, e) => disp_zan();
            btnAdd.Click += btnAdd_Click;
            btnDel.Click += btnDel_Click;
            btnClose.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { dteDay, cmbBank, lblZan, nmeMoney, cmbKomoku, btnAdd, btnDel, btnClose });
            AcceptButton = btnAdd;
            CancelButton = btnClose;
            ClientSize = new Size(274, 216);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmZanset";
            Text = "残高設定";
        }

        /// <summary>
        /// bank の day の残高で開く。bank が口座でなければ(部門表示の計の行など)取扱の初期値の口座
        /// </summary>
        public void setupstat(int bank, DateTime day)
        {
            // A nonzero komoku2 marks a breakdown item; the Format handler indents it under its
            // parent category.
            foreach (itemKomoku k in M10.m10d.makeKomokuList(M10data.KomokuListMode.EXPENSE | M10data.KomokuListMode.UTIWAKE)) cmbKomoku.Items.Add(k);
            if (cmbKomoku.Items.Count > 0) cmbKomoku.SelectedIndex = 0;
            dteDay.Value = day.Date;
            if (bank <= 0) bank = M10.m10d.GetInitBank();
            foreach (itemBank ib in M10.m10d.getBankList(itemBank.SelectBtype.SUBTOTAL_DISP, true))
            {
                cmbBank.Items.Add(ib);
                // Selecting here raises SelectedIndexChanged, which shows the balances.
                if (ib.bank == bank) cmbBank.SelectedItem = ib;
            }
            if (cmbBank.SelectedIndex < 0 && cmbBank.Items.Count > 0) cmbBank.SelectedIndex = 0;
        }

        /* その日の終わりの残高と、固定があればその残高と調整の費目 */
        private void disp_zan()
        {
            if (cmbBank.SelectedItem == null) return;
            int bank = ((itemBank)cmbBank.SelectedItem).bank;
            DateTime d = dteDay.Value.Date;
            // btnAdd_Click makes the same call with the same arguments, so the stored difference
            // is taken against the balance shown here.
            long zan = M10.m10d.getTotal(d.AddDays(1), bank * 8);
            lblZan.Text = zan.ToString("#,0") + "円";
            itemZanfix iz = M10.m10d.getZanfix(d, bank);
            // With a fix on that day the input shows its balance, otherwise the current one;
            // pressing set without typing then books a zero-difference entry.
            nmeMoney.Value = iz.id != 0 ? iz.zanmoney : zan;
            btnDel.Enabled = iz.id != 0;
            if (iz.id == 0) return;
            itemKakei k = M10.m10d.getKakei(iz.kakei);
            // A main category matches an entry that has no breakdown text; a breakdown item
            // matches by parent category and name.
            foreach (itemKomoku km in cmbKomoku.Items)
                if (km.komoku2 == 0 ? (km.komoku == k.komoku && k.utiwake == "") : (km.komoku2 == k.komoku && km.komokuname == k.utiwake)) cmbKomoku.SelectedItem = km;
        }

        /* 固定と調整の明細を外す(固定が先。調整の明細を集計から引く間に残高合せが動かないように) */
        private itemKakei RemoveZanfix(itemZanfix iz, bool del)
        {
            itemKakei k = M10.m10d.getKakei(iz.kakei);
            if (iz.id != 0) M10.m10d.DBExec(iz.GetDeleteSQL());
            // The flag is only passed through: false when btnAdd_Click reuses the returned entry,
            // true on release.
            if (k.id != 0) M10.m10d.CalcSubtotal(k.id, -1, del);
            return k;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (cmbBank.SelectedItem == null || cmbKomoku.SelectedItem == null)
            {
                M10.m10d.MsgBoard("口座と差額の費目を選んでください。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_選んでね, 2000);
                return;
            }
            int bank = ((itemBank)cmbBank.SelectedItem).bank;
            DateTime d = dteDay.Value.Date;
            itemZanfix iz = M10.m10d.getZanfix(d, bank);
            // The old adjustment is removed before zan is read, so the new difference is taken
            // against the balance without it. The returned entry is reused for the new adjustment.
            itemKakei k = RemoveZanfix(iz, false);
            long target = (long)nmeMoney.Value;
            long zan = M10.m10d.getTotal(d.AddDays(1), bank * 8);

            itemKomoku km = (itemKomoku)cmbKomoku.SelectedItem;
            k.iday = k.cday = d;
            k.komoku = km.komoku2 != 0 ? km.komoku2 : km.komoku;
            k.utiwake = km.komoku2 != 0 ? km.komokuname : "";
            // With a current balance of 120,000 and a set balance of 100,000, the entry is a
            // 20,000 expense; setting 130,000 instead gives -10,000.
            k.money = zan - target;
            k.memo = "残高調整";
            k.bank = bank;
            k.bank2 = M10.m10d.getCardBank(bank, d);
            k.bank3 = 0;
            k.appid = 1;
            M10.m10d.CalcSubtotal(M10.m10d.WriteKakei(k), 1);

            // The old fix record was deleted in RemoveZanfix, so the id is cleared before the fix
            // is written again.
            iz.id = 0;
            iz.cday = d;
            iz.bank = bank;
            iz.zanmoney = target;
            iz.komoku = k.komoku;
            iz.kakei = k.id;
            M10.m10d.WriteZanfix(iz);

            M10.m10d.MsgBoard("残高を設定しました。", MessageBoxIcon.Information, M10data.SoundItem.Talk_出来ました, 2000);
            disp_zan();
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            int bank = ((itemBank)cmbBank.SelectedItem).bank;
            itemZanfix iz = M10.m10d.getZanfix(dteDay.Value.Date, bank);
            // Release does nothing when that day and account have no fix.
            if (iz.id == 0) return;
            RemoveZanfix(iz, true);
            M10.m10d.MsgBoard("残高の設定を解除しました。", MessageBoxIcon.Information, M10data.SoundItem.Talk_出来ました, 2000);
            disp_zan();
        }
    }
}
