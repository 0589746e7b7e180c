/*
 * Writes one money movement between two accounts as a single household-ledger entry and adds it to
 * the running totals. setupstat must run first: it fills both account lists and picks a default
 * direction. btnAdd checks the two accounts and the amount, then chooses the item number and the
 * bank fields from the kind of target and source account. It passes the new entry to WriteKakei
 * and hands the result to CalcSubtotal. After writing it clears only the amount and the memo, so
 * the date and both accounts stay set for the next movement.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace mom10
{
    /// <summary>
    /// お金の移動。出金口座から入金口座へ金額を移す明細を一行書き、集計に足す(CalcSubtotal の資金集計に合わせる)。
    /// 口座から現金へは口座引出(bank=出金口座)、現金から口座へは口座預金(bank=入金口座)、電子マネーへはチャージ
    /// (bank=電子マネー、内訳=出金口座の番号、bank3=支払う口座。カードはその引落口座、現金は 0)、ほかは口座振替
    /// (bank=入金口座、内訳=出金口座の番号)。同じ口座どうしと金額のない移動は書かない。
    /// </summary>
    public partial class frmMove : Form
    {
        private DateTimePicker dteDay;
        private ComboBox cmbFrom;
        private ComboBox cmbTo;
        private zNumeric nmeMoney;
        private TextBox txtMemo;
        private Button btnAdd;
        private Button btnClose;

        public frmMove()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            dteDay = new DateTimePicker { Name = "dteDay", Format = DateTimePickerFormat.Short, Location = new Point(80, 12), Size = new Size(130, 24) };
            cmbFrom = new ComboBox { Name = "cmbFrom", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(80, 44), Size = new Size(180, 24), DisplayMember = "Display" };
            cmbTo = new ComboBox { Name = "cmbTo", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(80, 76), Size = new Size(180, 24), DisplayMember = "Display" };
            nmeMoney = new zNumeric { Name = "nmeMoney", Location = new Point(80, 108), Size = new Size(130, 24), Maximum = 9999999999m, Unit = "円", BorderStyle = BorderStyle.Fixed3D };
            txtMemo = new TextBox { Name = "txtMemo", Location = new Point(80, 140), Size = new Size(180, 24), MaxLength = 40 };
            btnAdd = new Button { Name = "btnAdd", Text = "書込", Location = new Point(120, 176), Size = new Size(68, 28) };
            btnClose = new Button { Name = "btnClose", Text = "閉じる", Location = new Point(192, 176), Size = new Size(68, 28) };
            string[] cap = { "日付", "出金口座", "入金口座", "金額", "メモ" };
            for (int i = 0; i < cap.Length; i++) Controls.Add(new Label { Text = cap[i], Location = new Point(12, 16 + i * 32), Size = new Size(66, 20) });
            btnAdd.Click += btnAdd_Click;
            btnClose.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { dteDay, cmbFrom, cmbTo, nmeMoney, txtMemo, btnAdd, btnClose });
            AcceptButton = btnAdd;
            CancelButton = btnClose;
            ClientSize = new Size(274, 216);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmMove";
            Text = "お金の移動";
        }

        /// <summary>
        /// day を日付にして開く。初めは最初の口座から現金へ(引出)、komoku が口座預金なら現金から最初の口座へ
        /// </summary>
        public void setupstat(int komoku, M10data.MainModeNum mode, DateTime day)
        {
            dteDay.Value = day.Date;
            // 出金はカードも選べる(電子マネーへのチャージ)。入金は現金・口座・電子マネー
            foreach (itemBank ib in M10.m10d.getBankList(itemBank.SelectBtype.ALL, true)) cmbFrom.Items.Add(ib);
            // The target list uses SUBTOTAL_DISP, while the source list uses ALL, so only the
            // source list can hold card accounts.
            foreach (itemBank ib in M10.m10d.getBankList(itemBank.SelectBtype.SUBTOTAL_DISP, true)) cmbTo.Items.Add(ib);
            // cash is the target entry whose number is GenkinNo; other is the first target entry
            // that is not cash. Either stays null when the list has no such entry.
            itemBank cash = null, other = null;
            foreach (itemBank ib in cmbTo.Items)
            {
                if (ib.bank == M10.m10d.GenkinNo) cash = ib;
                else if (other == null) other = ib;
            }
            // For the deposit item the default runs from cash to the first account; otherwise it
            // runs from the first account to cash.
            bool deposit = komoku == M10.m10d.getBankInKomoku();
            SelectBank(cmbFrom, deposit ? cash : other);
            SelectBank(cmbTo, deposit ? other : cash);
        }

        /// <summary>
        /// Selects the entry whose bank number equals sel's. When sel is null or not found, it
        /// falls back to the first entry, and an empty list leaves nothing selected.
        /// </summary>
        private void SelectBank(ComboBox cmb, itemBank sel)
        {
            foreach (itemBank ib in cmb.Items) if (sel != null && ib.bank == sel.bank) cmb.SelectedItem = ib;
            if (cmb.SelectedIndex < 0 && cmb.Items.Count > 0) cmb.SelectedIndex = 0;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            itemBank from = (itemBank)cmbFrom.SelectedItem, to = (itemBank)cmbTo.SelectedItem;
            // Also catches empty lists, where SelectedItem is null.
            if (from == null || to == null || from.bank == to.bank)
            {
                M10.m10d.MsgBoard("出金口座と入金口座に別の口座を選んでください。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_移動できない, 2000);
                cmbTo.Focus();
                return;
            }
            if (nmeMoney.Value <= 0)
            {
                M10.m10d.MsgBoard("金額を入力してください。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_指定してね, 2000);
                nmeMoney.Focus();
                return;
            }
            itemKakei k = new itemKakei();
            k.iday = k.cday = dteDay.Value.Date;
            k.bank = to.bank;
            // Order matters: a move to cash is checked first, so a card or e-money source into
            // cash is always written as a withdrawal with bank set to the source. Cash into
            // e-money reaches the charge branch before the deposit branch.
            if (to.bank == M10.m10d.GenkinNo)
            {
                k.komoku = M10.m10d.getBankOutKomoku();     // 口座引出
                k.bank = from.bank;
            }
            else if (to.btype == itemBank.Btype.EMONEY)
            {
                k.komoku = M10.m10d.getChargeKomoku();      // チャージ
                k.utiwake = from.bank.ToString();
                // A card source stores the card's payment account for that date, a cash source
                // stores 0, and any other source stores its own number.
                k.bank3 = from.btype == itemBank.Btype.CARD ? M10.m10d.getCardBank(from.bank, k.cday) : from.bank == M10.m10d.GenkinNo ? 0 : from.bank;
            }
            else if (from.bank == M10.m10d.GenkinNo)
                k.komoku = M10.m10d.getBankInKomoku();      // 口座預金
            else
            {
                k.komoku = M10.m10d.getMoveKomoku();        // 口座振替
                k.utiwake = from.bank.ToString();
            }
            // The cast to long drops any fraction of the entered amount.
            k.money = (long)nmeMoney.Value;
            k.memo = txtMemo.Text.Trim();
            // bank2 is taken from getCardBank for the bank chosen above, at the entry's date.
            k.bank2 = M10.m10d.getCardBank(k.bank, k.cday);
            k.appid = 1;
            M10.m10d.CalcSubtotal(M10.m10d.WriteKakei(k), 1);

            M10.m10d.MsgBoard("移動を書き込みました。", MessageBoxIcon.Information, M10data.SoundItem.Talk_出来ました, 2000);
            // Date and accounts are kept, so several movements can be written in a row.
            nmeMoney.Value = 0;
            txtMemo.Text = "";
            nmeMoney.Focus();
        }
    }
}
