/*
 * Drives the ledger's account windows through their own controls and checks both what the grids
 * and labels show and what the data layer reports afterwards. All expected figures derive from the
 * constructor's three entries: 300,000 into the bank, 1,000 out of cash, and 5,000 on the card,
 * which the bank pays on the card's payment day. Entries go through Book so their stored totals
 * exist before any window reads them. Dispose closes every window except the shared main form,
 * then closes the ledger.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using mom10;
using Xunit;

// Ledger lists and account views: account book, account balances, account detail, card check, salary.
// Each test works on a new ledger made from the template, with a bank, a card paid from it and three entries.
public class AccountViewTests : IDisposable
{
    readonly M10data m;
    readonly DateTime day = DateTime.Today;
    readonly itemBank bank, card;
    /// <summary>
    /// income and expense are the first account items of each kind in the template; apple and book
    /// are the ids WriteKakei returned for the cash and card entries.
    /// </summary>
    readonly int income, expense, apple, book;
    /// <summary>
    /// This is the date the card charge reaches the bank, as getCalcDay gives it for today's
    /// purchase; tests move views to it to see the payment.
    /// </summary>
    readonly DateTime payday;

    public AccountViewTests()
    {
        // M10.m10d and M10.frmmaster are static and reached by the windows, so each test installs
        // its own data object while the main form is made once and reused.
        M10.m10d = m = new M10data();
        if (M10.frmmaster == null) M10.frmmaster = new frmMain();
        string name = "av" + Guid.NewGuid().ToString("N");
        // A ledger made without error is expected to give false from CreateDB, and then true from
        // OpenDB.
        Assert.False(m.CreateDB(name, m.GetDataTemplate().DocumentElement));
        Assert.True(m.OpenDB(name));
        bank = m.InsertBank("みどり銀行", "みどり", itemBank.Btype.BANK, 1);
        // The card is read back with getBank before cut, calc and mon are set, and WriteBank
        // stores them. WriteCardBank then ties the card, from Startdate, to the bank that pays it.
        card = m.getBank(m.InsertBank("ABCカード", "ABC", itemBank.Btype.CARD, 1).bank);
        card.cut = 31; card.calc = 27; card.mon = 1;
        m.WriteBank(card);
        m.WriteCardBank(0, card.bank, m.Startdate, bank.bank);
        income = m.getKomokuList(0, itemKomoku.Ctype.INCOME)[0].komoku;
        expense = m.getKomokuList(0, itemKomoku.Ctype.EXPENSE)[0].komoku;
        payday = m.getCalcDay(day, card, expense, "");
        Book(new itemKakei { iday = day, cday = day, komoku = income, money = 300000, memo = "給料", bank = bank.bank });
        apple = Book(new itemKakei { iday = day, cday = day, komoku = expense, money = 1000, memo = "りんご", bank = m.GenkinNo, quantity = 2, price = 500 });
        // The card entry is bought today, but its cday is payday and bank2 is the paying bank, so
        // the bank balance drops only from payday.
        book = Book(new itemKakei { iday = day, cday = payday, komoku = expense, money = 5000, memo = "本", bank = card.bank, bank2 = m.getCardBank(card.bank, payday) });
    }

    public void Dispose()
    {
        // The forms are copied to an array first, because closing one changes
        // Application.OpenForms while it is being enumerated.
        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !(f is frmMain)).ToArray()) f.Close();
        m.CloseDB(true);
    }

    /// <summary>
    /// CalcSubtotal must follow each write, since getTotal and the windows read stored totals.
    /// </summary>
    int Book(itemKakei k) { int id = m.WriteKakei(k); m.CalcSubtotal(id, 1); return id; }
    static T Find<T>(Form f, string name) where T : Control { return (T)f.Controls.Find(name, true)[0]; }
    static void Click(Form f, string button) { Find<Button>(f, button).PerformClick(); }
    static string[] Column(DataGridView g, string col) { return g.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[col].Value)).ToArray(); }
    /// <summary>
    /// This is the cash balance including today, read with the next day's date as every balance
    /// check here does.
    /// </summary>
    long Cash() { return m.getTotal(day.AddDays(1), m.GenkinNo * 8); }

    // Answers the next message box with r (the delete confirmation).
    static void AnswerNext(DialogResult r)
    {
        // A WinForms Timer ticks on the UI thread, so it still fires inside the message box's
        // modal loop, where PerformClick is waiting. It must be started before that click, and
        // setting DialogResult closes the modal form.
        var t = new Timer { Interval = 100 };
        t.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                if (f.Modal && f.Visible) { t.Stop(); t.Dispose(); f.DialogResult = r; }
        };
        t.Start();
    }

    frmAccBook OpenBook(int bankFilter)
    {
        var f = new frmAccBook();
        // A filter of 0 lists every account, an account number lists that one, and a negated
        // SelectBtype lists every account of that kind.
        f.setupstat(0, bankFilter, M10data.MainModeNum.月計, day);
        f.Show();
        return f;
    }

    [Fact]
    public void AccountBookListsTheMonthAllOrByKindAndFindsText()
    {
        var f = OpenBook(0);
        var g = Find<DataGridView>(f, "dgvList");
        Assert.Equal(new[] { "りんご", "本", "給料" }, Column(g, "memo").OrderBy(s => s));
        // 6,000 is the cash 1,000 plus the card 5,000.
        Assert.Contains("収入 300,000円　支出 6,000円", Find<Label>(f, "lblTotal").Text);
        Assert.Equal(new[] { "りんご" }, Column(Find<DataGridView>(OpenBook(m.GenkinNo), "dgvList"), "memo"));
        Assert.Equal(new[] { "給料" }, Column(Find<DataGridView>(OpenBook(-(int)itemBank.SelectBtype.BANK), "dgvList"), "memo"));
        Assert.Equal(new[] { "本" }, Column(Find<DataGridView>(OpenBook(-(int)itemBank.SelectBtype.CARD), "dgvList"), "memo"));
        Assert.Empty(Column(Find<DataGridView>(OpenBook(-(int)itemBank.SelectBtype.EMONEY), "dgvList"), "memo"));
        Find<TextBox>(f, "txtFind").Text = "りん";
        Click(f, "btnFind");
        Assert.Equal(new[] { "りんご" }, Column(g, "memo"));
    }

    [Fact]
    public void AccountBookEditRebooksTheTotalsAndRefusesAnEmptyAmount()
    {
        var f = OpenBook(m.GenkinNo);
        var g = Find<DataGridView>(f, "dgvList");
        // An emptied amount must not be saved, so the entry and the cash total keep 1,000.
        g.Rows[0].Cells["money2"].Value = "";
        Click(f, "btnSave");
        Assert.Equal(1000, m.getKakei(apple).money);
        Assert.Equal(-1000, Cash());

        g.Rows[0].Cells["money2"].Value = "1,200";
        g.Rows[0].Cells["memo"].Value = "青りんご";
        Click(f, "btnSave");
        Assert.Equal(1200, m.getKakei(apple).money);
        Assert.Equal(600, m.getKakei(apple).price);          // 単価 = 金額 ÷ 数量, as the receipt window gives it
        Assert.Equal("青りんご", m.getKakei(apple).memo);
        // The result is −1,200 and not −2,200: the old amount was taken out before the new one was
        // booked.
        Assert.Equal(-1200, Cash());
        Assert.Contains("支出 1,200円", Find<Label>(f, "lblTotal").Text);
    }

    [Fact]
    public void AccountBookDeletesAnEntryAndItsTotals()
    {
        var f = OpenBook(m.GenkinNo);
        // The answer is armed before btnDel, since the click waits in the confirmation's modal
        // loop.
        AnswerNext(DialogResult.OK);
        Click(f, "btnDel");
        // getKakei gives an item with id 0 once the entry no longer exists.
        Assert.Equal(0, m.getKakei(apple).id);
        Assert.Equal(0, Cash());
        Assert.Empty(Column(Find<DataGridView>(f, "dgvList"), "memo"));
    }

    [Fact]
    public void BankListShowsEveryBalanceAndTheirSum()
    {
        var f = new frmBank();
        f.Show();
        // Rows are keyed by the trimmed label in the first cell, each mapped to the formatted
        // balance in the second.
        var rows = Find<DataGridView>(f, "dgvBank").Rows.Cast<DataGridViewRow>().ToDictionary(r => ((string)r.Cells[0].Value).Trim(), r => (string)r.Cells[1].Value);
        Assert.Equal("-1,000", rows["現金"]);
        Assert.Equal("300,000", rows["みどり"]);
        // 299,000 = 300,000 in the bank − 1,000 cash.
        Assert.Equal("299,000", rows["すべての残高"]);
        Find<DateTimePicker>(f, "dteDay").Value = payday;        // the card paid from the bank: the cards' total is no part of the sum
        rows = Find<DataGridView>(f, "dgvBank").Rows.Cast<DataGridViewRow>().ToDictionary(r => ((string)r.Cells[0].Value).Trim(), r => (string)r.Cells[1].Value);
        Assert.Equal("-5,000", rows["カードの計"]);
        // On payday the bank has paid 5,000 (295,000) while cash is still −1,000, giving 294,000.
        // Adding the card's −5,000 as well would count the charge twice.
        Assert.Equal("294,000", rows["すべての残高"]);
    }

    [Fact]
    public void BankDetailRunsTheBalanceThroughTheCardPayment()
    {
        var f = new frmBankDetail();
        f.setupstat(bank.bank, payday);
        f.Show();
        var g = Find<DataGridView>(f, "dgvList");
        var last = g.Rows[g.Rows.Count - 1];
        // The last row is the card payment. Column 5 holds the amount paid out, and column 6 the
        // running balance, 300,000 − 5,000.
        Assert.Equal("カード引落", last.Cells[1].Value);
        Assert.Equal("5,000", last.Cells[5].Value);
        Assert.Equal(m.getTotal(payday.AddDays(1), bank.bank * 8).ToString("#,0"), last.Cells[6].Value);
        Assert.Equal("295,000", last.Cells[6].Value);
    }

    [Fact]
    public void CardCheckTicksAChargeAgainstTheStatement()
    {
        var f = new frmCardcheck();
        // The first month shown may offer no statement day, so btnNext is pressed until cmbDay has
        // one; the card charge is then its first row.
        f.Show();
        while (Find<ComboBox>(f, "cmbDay").Items.Count == 0) Click(f, "btnNext");
        var g = Find<DataGridView>(f, "dgvDetail");
        Assert.Equal("5,000", g.Rows[0].Cells[4].Value);
        g.Rows[0].Cells[0].Value = true;
        // Ticking the cell writes to cardcheck at once, without any save.
        Assert.Equal(1, m.GetTable("SELECT * FROM cardcheck WHERE chk=1").Rows.Count);
        Assert.Contains("確認済み 5,000円　未確認 0円", Find<Label>(f, "lblTotal").Text);
    }

    [Fact]
    public void SalarySlipBooksItsNetPayAsIncomeOnce()
    {
        var f = new frmSalary();
        f.setupstat(day);
        f.Show();
        int init = m.GetInitBank();
        long before = m.getTotal(day.AddDays(1), init * 8);
        var g = Find<DataGridView>(f, "dgvSheet");
        // Each row holds a kind, an item and an amount; 支給 adds to the net pay and 控除 takes from
        // it, so 250,000 − 5,000 = 245,000.
        g.Rows.Add("支給", "基本給", "250,000");
        g.Rows.Add("控除", "所得税", "5,000");
        Click(f, "btnSave");
        DataTable link = m.GetSalaryKakeiData(day, "給与");
        Assert.Equal(245000, Convert.ToInt64(link.Rows[0]["money"]));

        g.Rows[1].Cells[2].Value = "6,000";
        Click(f, "btnSave");
        link = m.GetSalaryKakeiData(day, "給与");
        // Saving again updates the one linked entry rather than adding another, so the bank gains
        // 244,000 once instead of 245,000 + 244,000.
        Assert.Single(link.Rows);
        Assert.Equal(244000, Convert.ToInt64(link.Rows[0]["money"]));
        Assert.Equal(2, m.GetSalarySheet("給与").Rows.Count);
        Assert.Equal(init, (int)link.Rows[0]["bank"]);
        Assert.Equal(before + 244000, m.getTotal(day.AddDays(1), init * 8));

        f.Close();
        f = new frmSalary();
        f.setupstat(day);
        f.Show();
        Assert.Equal("差引支給額 244,000円", Find<Label>(f, "lblNet").Text);     // reopened, the net pay of the two rows
    }

    [Fact]
    public void SalaryRowTypedIntoTheNewLineIsSavedAsPay()
    {
        var f = new frmSalary();
        f.setupstat(day);
        f.Show();
        var g = Find<DataGridView>(f, "dgvSheet");
        foreach (var (col, text) in new[] { (1, "基本給"), (2, "200,000") })
        {
            // Choosing the grid's new-row line and typing through EditingControl lets the grid
            // create the row itself, as it does for a user, instead of Rows.Add.
            g.CurrentCell = g.Rows[0].Cells[col];          // typed as a user does: the first cell starts the new row
            g.BeginEdit(true);
            g.EditingControl.Text = text;
            g.EndEdit();
        }
        Click(f, "btnSave");
        Assert.Equal(200000, Convert.ToInt64(m.GetSalaryKakeiData(day, "給与").Rows[0]["money"]));
    }
}
