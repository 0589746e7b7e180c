/*
 * Records income entries one at a time. setupstat fills the item list and the account list and
 * picks their defaults, so it must run before the dialog is shown. Each 書込 click checks the amount
 * and both selections, then builds an itemKakei and writes it with WriteKakei. The value
 * WriteKakei returns goes straight to CalcSubtotal. After a write only the amount and memo are
 * cleared, so the date, item and account carry over to the next entry.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace mom10
{
    /// <summary>
    /// 収入入力。収入の費目(内訳は親の費目と内訳名で書く)・入金する口座・金額を選んで家計簿に書き(WriteKakei)、
    /// 集計に足す(CalcSubtotal)。書いた後も続けて入力できる。
    /// </summary>
    public partial class frmIncome : Form
    {
        private DateTimePicker dteDay;
        private ComboBox cmbKomoku;
        private ComboBox cmbBank;
        private zNumeric nmeMoney;
        private TextBox txtMemo;
        private Button btnAdd;
        private Button btnClose;

        public frmIncome()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every control is built in code. Each caption label sits 4 pixels below its control (y =
        /// 16 + 32i against 12 + 32i), and Enter triggers btnAdd through AcceptButton. The item
        /// list's Format handler puts a full-width space before every item whose komoku2 is
        /// nonzero.
        /// </summary>
        private void InitializeComponent()
        {
            dteDay = new DateTimePicker { Name = "dteDay", Format = DateTimePickerFormat.Short, Location = new Point(80, 12), Size = new Size(130, 24) };
            cmbKomoku = new ComboBox { Name = "cmbKomoku", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(80, 44), Size = new Size(180, 24) };
            cmbBank = new ComboBox { Name = "cmbBank", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(80, 76), Size = new Size(180, 24), DisplayMember = "Display" };
            nmeMoney = new zNumeric { Name = "nmeMoney", Location = new Point(80, 108), Size = new Size(130, 24), Maximum = 9999999999m, Unit = "円", BorderStyle = BorderStyle.Fixed3D };
            txtMemo = new TextBox { Name = "txtMemo", Location = new Point(80, 140), Size = new Size(180, 24), MaxLength = 40 };
            btnAdd = new Button { Name = "btnAdd", Text = "書込", Location = new Point(120, 176), Size = new Size(68, 28) };
            btnClose = new Button { Name = "btnClose", Text = "閉じる", Location = new Point(192, 176), Size = new Size(68, 28) };
            string[] cap = { "日付", "費目", "入金口座", "金額", "メモ" };
            for (int i = 0; i < cap.Length; i++) Controls.Add(new Label { Text = cap[i], Location = new Point(12, 16 + i * 32), Size = new Size(66, 20) });
            cmbKomoku.Format += (s, e) => { itemKomoku k = (itemKomoku)e.ListItem; e.Value = (k.komoku2 != 0 ? "　" : "") + k.komokuname; };
            btnAdd.Click += btnAdd_Click;
            btnClose.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { dteDay, cmbKomoku, cmbBank, nmeMoney, txtMemo, btnAdd, btnClose });
            AcceptButton = btnAdd;
            CancelButton = btnClose;
            ClientSize = new Size(274, 216);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmIncome";
            Text = "収入";
        }

        /// <summary>
        /// day を日付に、komoku が収入の費目(内訳)ならそれを、ほかは最初の収入の費目を選んで開く
        /// </summary>
        public void setupstat(int komoku, M10data.MainModeNum mode, DateTime day)
        {
            dteDay.Value = day.Date;
            foreach (itemKomoku k in M10.m10d.makeKomokuList(M10data.KomokuListMode.INCOME | M10data.KomokuListMode.UTIWAKE)) cmbKomoku.Items.Add(k);
            int init = M10.m10d.getIncomeKomoku1();
            // init changes only when some listed item's komoku equals the komoku argument;
            // otherwise the getIncomeKomoku1 fallback stands.
            foreach (itemKomoku k in cmbKomoku.Items) if (k.komoku == komoku) init = komoku;
            // If several items share the init komoku, the loop keeps overwriting SelectedItem, so
            // the last match ends up selected.
            foreach (itemKomoku k in cmbKomoku.Items) if (k.komoku == init) cmbKomoku.SelectedItem = k;
            int bank = M10.m10d.GetInitBank();
            foreach (itemBank ib in M10.m10d.getBankList(itemBank.SelectBtype.SUBTOTAL_DISP, true))
            {
                cmbBank.Items.Add(ib);
                if (ib.bank == bank) cmbBank.SelectedItem = ib;
            }
            // Selects the first account when GetInitBank's account is not in the list.
            if (cmbBank.SelectedIndex < 0 && cmbBank.Items.Count > 0) cmbBank.SelectedIndex = 0;
        }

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
                M10.m10d.MsgBoard("費目と入金口座を選んでください。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_選んでね, 2000);
                return;
            }
            itemKomoku km = (itemKomoku)cmbKomoku.SelectedItem;
            itemKakei k = new itemKakei();
            k.iday = k.cday = dteDay.Value.Date;
            // 内訳は親の費目に内訳名を付けて書く
            if (km.komoku2 != 0)
            {
                k.komoku = km.komoku2;
                k.utiwake = km.komokuname;
            }
            else k.komoku = km.komoku;
            // The cast drops any fraction of the amount.
            k.money = (long)nmeMoney.Value;
            k.memo = txtMemo.Text.Trim();
            k.bank = ((itemBank)cmbBank.SelectedItem).bank;
            // bank2 comes from getCardBank for the chosen account and this entry's date.
            k.bank2 = M10.m10d.getCardBank(k.bank, k.cday);
            k.appid = 1;
            M10.m10d.CalcSubtotal(M10.m10d.WriteKakei(k), 1);

            M10.m10d.MsgBoard("収入を書き込みました。", MessageBoxIcon.Information, M10data.SoundItem.Talk_出来ました, 2000);
            // The date, item and account stay as they are for the next entry.
            nmeMoney.Value = 0;
            txtMemo.Text = "";
            nmeMoney.Focus();
        }
    }
}
