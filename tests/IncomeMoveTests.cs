/*
 * Drives the income, transfer and balance-setting forms against a fresh ledger the way a user
 * would: show the form, pick combo items, set the amount and click the add button. The constructor
 * points the shared M10.m10d at its own M10data, creates and opens a uniquely named database from
 * the template, and adds two bank accounts and one e-money account. Dispose closes every open form
 * except frmMain and then closes the database. Results are read back in two ways: Zan asks
 * getTotal for an account's balance, and Month sums the month rows of calc for one category type.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using mom10;
using Xunit;

// Income, transfers and balance settings: frmIncome, frmMove, frmZanset on a new ledger made from the
// template, with two bank accounts and an e-money card. Each entry must show in the month's totals (calc) and in
// the accounts' balances (getTotal, as the sub-total rows and frmBank read them).
public class IncomeMoveTests : IDisposable
{
    /// <summary>
    /// m is the same object as M10.m10d, so forms that read the global work on this test's ledger.
    /// </summary>
    readonly M10data m;
    readonly DateTime day = DateTime.Today;
    readonly itemBank bank, bank2, emoney;

    public IncomeMoveTests()
    {
        M10.m10d = m = new M10data();
        // Dispose never closes frmMain, so later test instances reuse the one created first.
        if (M10.frmmaster == null) M10.frmmaster = new frmMain();
        string name = "im" + Guid.NewGuid().ToString("N");
        // The test requires CreateDB to return false and OpenDB to return true. The Guid suffix
        // gives each test instance its own database name.
        Assert.False(m.CreateDB(name, m.GetDataTemplate().DocumentElement));
        Assert.True(m.OpenDB(name));
        bank = m.InsertBank("みどり銀行", "みどり", itemBank.Btype.BANK, 1);
        bank2 = m.InsertBank("あおば銀行", "あおば", itemBank.Btype.BANK, 2);
        emoney = m.getBank(m.InsertBank("ピッと", "ピッと", itemBank.Btype.EMONEY, 1001).bank);
    }

    public void Dispose()
    {
        // ToArray takes a snapshot first, because closing a form changes Application.OpenForms
        // while the loop is running.
        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !(f is frmMain)).ToArray()) f.Close();
        m.CloseDB(true);
    }

    /// <summary>
    /// Searches nested controls as well and takes the first match; if nothing has that name,
    /// indexing the empty result throws and the test fails.
    /// </summary>
    static T Find<T>(Form f, string name) where T : Control { return (T)f.Controls.Find(name, true)[0]; }
    /// <summary>
    /// Selects the first item the predicate accepts; if none matches, First throws
    /// InvalidOperationException.
    /// </summary>
    static void Pick(Form f, string box, Func<object, bool> which) { var c = Find<ComboBox>(f, box); c.SelectedItem = c.Items.Cast<object>().First(which); }
    /// <summary>
    /// Asks getTotal at the day after today, passing the account as its bank number times 8, e.g.
    /// bank number 2 gives 16.
    /// </summary>
    long Zan(itemBank b) { return m.getTotal(day.AddDays(1), b.bank * 8); }
    /// <summary>
    /// The inner query finds the dsprow of the komokuTBL row with this ctype; the outer query sums
    /// money in calc rows with mmode=1 on that display row.
    /// </summary>
    long Month(itemKomoku.Ctype ctype) { return m.DBExec("SELECT Sum(money) FROM calc WHERE mmode=1 AND dsprow=" + m.GetTableValue("SELECT dsprow FROM komokuTBL WHERE ctype=" + (int)ctype)); }
    int Entries() { return m.GetTableValue("SELECT Count(*) FROM kakei"); }

    /// <summary>
    /// Opens a frmMove with komoku 0 in month mode, selects both accounts by bank number, enters
    /// the amount and clicks add. The form stays open, and Dispose closes it.
    /// </summary>
    frmMove Move(itemBank from, itemBank to, decimal money)
    {
        var f = new frmMove();
        f.setupstat(0, M10data.MainModeNum.月計, day);
        f.Show();
        Pick(f, "cmbFrom", o => ((itemBank)o).bank == from.bank);
        Pick(f, "cmbTo", o => ((itemBank)o).bank == to.bank);
        Find<zNumeric>(f, "nmeMoney").Value = money;
        Find<Button>(f, "btnAdd").PerformClick();
        return f;
    }

    [Fact]
    public void SalaryIncomeGoesIntoTheBankAccountAndTheMonthsIncome()
    {
        itemKomoku honnin = m.getKomoku("本人");
        var f = new frmIncome();
        // Opening the form on the 本人 category preselects it in cmbKomoku, which the next line
        // checks.
        f.setupstat(honnin.komoku, M10data.MainModeNum.月計, day);
        f.Show();
        Assert.Equal("本人", ((itemKomoku)Find<ComboBox>(f, "cmbKomoku").SelectedItem).komokuname);
        Pick(f, "cmbBank", o => ((itemBank)o).bank == bank.bank);
        Find<zNumeric>(f, "nmeMoney").Value = 250000;
        Find<Button>(f, "btnAdd").PerformClick();

        // Max(id) picks the most recently written entry.
        itemKakei k = m.getKakei(m.GetTableValue("SELECT Max(id) FROM kakei"));
        Assert.Equal(honnin.komoku2, k.komoku);         // 給料 with the breakdown 本人
        Assert.Equal("本人", k.utiwake);
        Assert.Equal(250000, Zan(bank));
        // Cash stays at 0, so the income lands only in the chosen account.
        Assert.Equal(0, Zan(m.getBank(m.GenkinNo)));
        Assert.Equal(250000, Month(itemKomoku.Ctype.SUBIN));
        Assert.Equal(0, Find<zNumeric>(f, "nmeMoney").Value);   // ready for the next entry
    }

    [Fact]
    public void WithdrawalMovesMoneyFromTheBankToCash()
    {
        Move(bank, m.getBank(m.GenkinNo), 30000);
        // A withdrawal moves the same amount both ways: the bank goes from 0 to −30000 and cash
        // from 0 to +30000.
        Assert.Equal(-30000, Zan(bank));
        Assert.Equal(30000, Zan(m.getBank(m.GenkinNo)));
        Assert.Equal(m.getBankOutKomoku(), m.getKakei(m.GetTableValue("SELECT Max(id) FROM kakei")).komoku);
        Assert.Equal(0, Month(itemKomoku.Ctype.SUBOUT));     // a transfer is no expense
    }

    [Fact]
    public void DepositMovesCashIntoTheBank()
    {
        var f = new frmMove();
        // This form is never shown. Only its initial cmbFrom choice is checked, and the entry
        // itself is made by a separate form through Move.
        f.setupstat(m.getBankInKomoku(), M10data.MainModeNum.月計, day);   // opened on the deposit row: cash to the bank
        Assert.Equal(m.GenkinNo, ((itemBank)Find<ComboBox>(f, "cmbFrom").SelectedItem).bank);
        Move(m.getBank(m.GenkinNo), bank, 12000);
        Assert.Equal(12000, Zan(bank));
        Assert.Equal(-12000, Zan(m.getBank(m.GenkinNo)));
    }

    [Fact]
    public void TransferBetweenAccountsAndChargeOfEmoney()
    {
        // Traced through: bank to bank2 for 50000, then bank2 to emoney for 3000, leaves bank at
        // −50000, bank2 at 50000 − 3000 = 47000 and emoney at 3000.
        Move(bank, bank2, 50000);
        itemKakei k = m.getKakei(m.GetTableValue("SELECT Max(id) FROM kakei"));
        Assert.Equal(m.getMoveKomoku(), k.komoku);
        Assert.Equal(bank.bank.ToString(), k.utiwake);      // 振替: the paying account in utiwake
        Move(bank2, emoney, 3000);
        Assert.Equal(m.getChargeKomoku(), m.getKakei(m.GetTableValue("SELECT Max(id) FROM kakei")).komoku);
        Assert.Equal(-50000, Zan(bank));
        Assert.Equal(47000, Zan(bank2));
        Assert.Equal(3000, Zan(emoney));
        // Neither the transfer nor the charge counts as income or expense for the month.
        Assert.Equal(0, Month(itemKomoku.Ctype.SUBIN) + Month(itemKomoku.Ctype.SUBOUT));
        Move(m.getBank(m.GenkinNo), emoney, 2000);                 // from cash too: a charge, paid by the cash
        k = m.getKakei(m.GetTableValue("SELECT Max(id) FROM kakei"));
        Assert.Equal(m.getChargeKomoku(), k.komoku);
        Assert.Equal(m.GenkinNo.ToString(), k.utiwake);
        Assert.Equal(5000, Zan(emoney));
        // Cash pays the second charge, so cash falls to −2000 and emoney rises to 3000 + 2000 =
        // 5000.
        Assert.Equal(-2000, m.getTotal(day.AddDays(1), m.GenkinNo * 8));
    }

    [Fact]
    public void TransferToTheSameAccountOrWithoutAmountIsRefused()
    {
        // Both attempts are rejected: no kakei row is written and the balance stays 0.
        Move(bank, bank, 1000);
        Move(bank, bank2, 0);
        Assert.Equal(0, Entries());
        Assert.Equal(0, Zan(bank));
    }

    [Fact]
    public void BalanceSettingBooksTheDifferenceAndCanBeChangedAndUndone()
    {
        Move(m.getBank(m.GenkinNo), bank, 10000);
        var f = new frmZanset();
        // Passing −2 as the account makes the form preselect cash, which the next line checks.
        f.setupstat(-2, day);       // a total row of the sub grid: the initial account (cash) is chosen
        f.Show();
        Assert.Equal(m.GenkinNo, ((itemBank)Find<ComboBox>(f, "cmbBank").SelectedItem).bank);
        Pick(f, "cmbBank", o => ((itemBank)o).bank == bank.bank);
        // After bank is chosen, the amount box shows its current balance, 10000 from the deposit
        // above.
        Assert.Equal(10000, Find<zNumeric>(f, "nmeMoney").Value);
        Find<zNumeric>(f, "nmeMoney").Value = 9200;
        Find<Button>(f, "btnAdd").PerformClick();
        Assert.Equal(9200, Zan(bank));
        // Setting 9200 over a balance of 10000 books 10000 − 9200 = 800 as expense.
        Assert.Equal(800, Month(itemKomoku.Ctype.SUBOUT));   // the difference is booked as an expense
        itemZanfix iz = m.getZanfix(day, bank.bank);
        Assert.Equal(9200, iz.zanmoney);

        // Here 10000 − 10500 = −500, and this adjustment replaces the 800 one. The entry count
        // stays at 2: the deposit plus one adjustment.
        Find<zNumeric>(f, "nmeMoney").Value = 10500;      // set again: the same entry is changed
        Find<Button>(f, "btnAdd").PerformClick();
        Assert.Equal(10500, Zan(bank));
        Assert.Equal(2, Entries());
        Assert.Equal(-500, m.getKakei(m.getZanfix(day, bank.bank).kakei).money);

        // Deleting removes the adjustment and the zanfix record: the balance returns to 10000 and
        // getZanfix reports id 0.
        Find<Button>(f, "btnDel").PerformClick();
        Assert.Equal(10000, Zan(bank));
        Assert.Equal(1, Entries());
        Assert.Equal(0, m.getZanfix(day, bank.bank).id);
    }

    [Fact]
    public void FixedBalanceStaysWhenAnotherEntryLandsOnThatDay()
    {
        var f = new frmZanset();
        f.setupstat(bank.bank, day);
        f.Show();
        Find<zNumeric>(f, "nmeMoney").Value = 5000;
        Find<Button>(f, "btnAdd").PerformClick();
        // The entry is written straight to the database, and CalcSubtotal is then called by hand.
        // The 700 spent on the fixed day must leave the set balance of 5000 as it is.
        int id = m.WriteKakei(new itemKakei { iday = day, cday = day, komoku = m.getOutGoKomoku1(), money = 700, bank = bank.bank });
        m.CalcSubtotal(id, 1);
        Assert.Equal(5000, Zan(bank));
    }
}
