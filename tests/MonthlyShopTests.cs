/*
 * Drives the forms for monthly automatic entries, instalments, shop totals, lowest prices and
 * usage records by filling in their controls and clicking their buttons, then checks the ledger
 * rows and grids they produce. The constructor sets up a bank and a card that is paid from that
 * bank from the ledger's start date. Drive answers the modal windows these forms raise from a
 * timer, so a button whose handler asks a question or opens a dialog still returns. The list of
 * window type names it returns lets a check assert which windows appeared and in what order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using mom10;
using Xunit;

// Monthly automatic entries, instalments, shop totals, lowest prices and usage records: frmMonAuto,
// frmMacro, frmShopCalc, frmBottomPrice, frmUsedMemo on a new ledger made from the template, with a bank and a
// card paid from it.
public class MonthlyShopTests : IDisposable
{
    readonly M10data m;
    readonly DateTime day = DateTime.Today;
    readonly itemBank bank, card;
    readonly int expense;

    public MonthlyShopTests()
    {
        M10.m10d = m = new M10data();
        if (M10.frmmaster == null) M10.frmmaster = new frmMain();
        string name = "ms" + Guid.NewGuid().ToString("N");
        Assert.False(m.CreateDB(name, m.GetDataTemplate().DocumentElement));
        Assert.True(m.OpenDB(name));
        bank = m.InsertBank("みどり銀行", "みどり", itemBank.Btype.BANK, 1);
        card = m.getBank(m.InsertBank("ABCカード", "ABC", itemBank.Btype.CARD, 1).bank);
        // The card's terms are set on the copy returned by getBank and stored with WriteBank;
        // WriteCardBank then ties the card to the bank from Startdate.
        card.cut = 15; card.calc = 10; card.mon = 1;
        m.WriteBank(card);
        m.WriteCardBank(0, card.bank, m.Startdate, bank.bank);
        expense = m.getKomokuList(0, itemKomoku.Ctype.EXPENSE)[0].komoku;
    }

    public void Dispose()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !(f is frmMain)).ToArray()) f.Close();
        m.CloseDB(true);
    }

    static T Find<T>(Form f, string name) where T : Control { return (T)f.Controls.Find(name, true)[0]; }
    static void Click(Form f, string button) { Find<Button>(f, button).PerformClick(); }
    /// <summary>
    /// Selects the first item of the combo box that which accepts; First throws if no item matches.
    /// </summary>
    static void Pick(Form f, string box, Func<object, bool> which) { var c = Find<ComboBox>(f, box); c.SelectedItem = c.Items.Cast<object>().First(which); }
    /// <summary>
    /// Cell values as strings, with null becoming empty, so formatted numbers are compared as the
    /// text shown.
    /// </summary>
    static string[] Column(DataGridView g, int col) { return g.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[col].Value)).ToArray(); }
    int Book(DateTime d, long money, string memo, string shop)
    {
        int id = m.WriteKakei(new itemKakei { iday = d, cday = d, komoku = expense, money = money, price = money, quantity = 1, memo = memo, shop = shop, bank = m.GenkinNo });
        m.CalcSubtotal(id, 1);
        return id;
    }

    // Runs body while a timer answers each modal window: input boxes get the next of texts, message boxes Yes or OK,
    // any other window is closed. Returns the names of the windows answered.
    static List<string> Drive(Action body, params string[] texts)
    {
        var shown = new List<string>();
        // done makes sure each window is answered only once, since a window may still be open on
        // the next tick.
        var done = new HashSet<Form>();
        int n = 0;
        var t = new Timer { Interval = 100 };
        t.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                // Windows that are not modal, such as the form being driven, are left alone.
                if (!f.Modal || !f.Visible || !done.Add(f)) continue;
                shown.Add(f.GetType().Name);
                // Input boxes take the strings of texts in order, so texts needs one string for
                // each input box the body raises. The OK click is posted with BeginInvoke so that
                // it runs after this tick handler returns.
                if (f is frmInputBox) { f.Controls.OfType<TextBox>().First().Text = texts[n++]; f.BeginInvoke(new Action(() => f.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick())); }
                else f.BeginInvoke(new Action(() => f.DialogResult = f.GetType().Name != "MessageBoxForm" ? DialogResult.Cancel : f.Controls.OfType<Button>().Any(b => b.Text == "Yes") ? DialogResult.Yes : DialogResult.OK));
            }
        };
        t.Start();
        body();
        t.Stop();
        t.Dispose();
        return shown;
    }

    frmMonAuto MonAuto(decimal money, DateTime first, DateTime last)
    {
        var f = new frmMonAuto();
        f.setupstat(day);
        f.Show();
        Pick(f, "cmbKomoku", o => ((itemKomoku)o).komoku == expense);
        Pick(f, "cmbBank", o => ((itemBank)o).bank == bank.bank);
        Find<zNumeric>(f, "nmeMoney").Value = money;
        Find<TextBox>(f, "txtMemo").Text = "家賃";
        Find<NumericUpDown>(f, "nudDay").Value = 25;
        Find<DateTimePicker>(f, "dteFirst").Value = first;
        Find<DateTimePicker>(f, "dteLast").Value = last;
        // btnAdd saves an automatic entry built from the values set above.
        Click(f, "btnAdd");
        return f;
    }

    [Fact]
    public void RentOnThe25thIsBookedAtTheNextStartAndTheLastMonthIsAsked()
    {
        // due is the 25th of last month, the first booking date from the start month prev.
        DateTime prev = day.AddMonths(-1), due = new DateTime(prev.Year, prev.Month, 25);
        var f = MonAuto(80000, prev, day);             // from last month's 25th, last this month
        Assert.Equal(new[] { due.ToString("yyyy/MM/dd") }, Column(Find<DataGridView>(f, "dgvList"), 0));
        f.Close();

        var main = new frmMain();
        // datawakeup(true) on a new main window books the automatic entries that are due, and
        // Drive answers the windows it raises.
        List<string> shown = Drive(() => typeof(frmMain).GetMethod("datawakeup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { true }));
        itemKakei k = m.getKakei(m.GetTableValue("SELECT Max(id) FROM kakei"));
        // The newest kakei row is the booked rent, carrying the form's memo, amount and bank on
        // the due date.
        Assert.Equal(("家賃", 80000L, due, bank.bank), (k.memo, k.money, k.iday, k.bank));
        // The bank balance after the rent is negative; negated, it is 80000.
        Assert.Equal(80000, m.getTotal(day.AddDays(1), bank.bank * 8) * -1);
        Assert.Equal(new[] { "MessageBoxForm", "MessageBoxForm", "frmMonAuto" }, shown);   // booked, last month next: asked, opened
        DataRow next = m.GetMonAutoTable(-1).Rows[0];
        // Next booking date: the 1st of due's month, one month on, then 24 days more, which is the
        // 25th of the following month.
        Assert.Equal(due.AddDays(-due.Day + 1).AddMonths(1).AddDays(24), (DateTime)next["cdate"]);
    }

    [Fact]
    public void AutomaticEntryWithoutAmountIsRefused()
    {
        // With an amount of zero, btnAdd stores no automatic entry.
        MonAuto(0, day, day.AddYears(1));
        Assert.Equal(0, m.GetMonAutoTable(-1).Rows.Count);
    }

    [Fact]
    public void CardPurchaseIsSplitIntoInstalmentsWithItsSchedule()
    {
        var f = new frmMacro();
        f.setupstat(day);
        f.Show();
        Pick(f, "cmbKomoku", o => ((itemKomoku)o).komoku == expense);
        Find<TextBox>(f, "txtMemo").Text = "冷蔵庫";
        Find<zNumeric>(f, "nmeMoney").Value = 100000;
        Find<NumericUpDown>(f, "nudNumber").Value = 3;
        Click(f, "btnAdd");

        // The expected instalment dates: the card's paying day for this month and each of the next
        // two.
        DateTime[] pay = Enumerable.Range(0, 3).Select(i => m.getCalcDay(day.AddMonths(i), card, expense, "")).ToArray();
        Assert.Equal(new[] { "冷蔵庫" }, Column(Find<DataGridView>(f, "dgvMacro"), 1));
        var g = Find<DataGridView>(f, "dgvSchedule");
        Assert.Equal(pay.Select(d => d.ToString("yyyy/MM/dd")), Column(g, 1));
        // 100000 / 3 leaves 1 over, and the first instalment takes it: 33334 + 33333 + 33333.
        Assert.Equal(new[] { "33,334", "33,333", "33,333" }, Column(g, 2));
        Assert.Contains("毎月", Find<Label>(f, "lblSchedule").Text);
        // The receipt of the newest entry keys its instalment row in GetMacro.
        DataRow mk = m.GetMacro(m.getKakei(m.GetTableValue("SELECT Max(id) FROM kakei")).receipt).Rows[0];
        Assert.Equal((100000L, 3, day), (Convert.ToInt64(mk["price"]), Convert.ToInt32(mk["number"]), (DateTime)mk["bdate"]));

        // The delete is confirmed by Drive, after which every entry and the macrok row are gone.
        Drive(() => Click(f, "btnDel"));
        Assert.Equal(0, m.GetTableValue("SELECT Count(*) FROM kakei"));
        Assert.Equal(0, m.GetTableValue("SELECT Count(*) FROM macrok"));
        Assert.Empty(Column(Find<DataGridView>(f, "dgvMacro"), 1));
    }

    [Fact]
    public void ShopTotalsForThePeriod()
    {
        // Lays out the cut days through next month before booking.
        m.getCutmon(day.AddMonths(1));
        Book(day, 1200, "パン", "ABCストア");
        Book(day, 800, "牛乳", "ABCストア");
        Book(day, 3000, "本", "本屋");
        var f = new frmShopCalc();
        f.setupstat(day);
        f.Show();
        var g = Find<DataGridView>(f, "dgvShop");
        // Here the larger total comes first: 本屋 with 3000, then ABCストア with 1200 + 800 = 2000.
        Assert.Equal(new[] { "本屋", "ABCストア" }, Column(g, 0));
        Assert.Equal(new[] { "3,000", "2,000" }, g.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells["total"].Value)));
        Assert.Equal(new[] { "1", "2" }, g.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells["cnt"].Value)));
        Assert.Contains("合計 5,000円", Find<Label>(f, "lblTotal").Text);
    }

    [Fact]
    public void LowestPricePaidForEachItemAndWhere()
    {
        // Both item names are registered as items before they are booked.
        foreach (string h in new[] { "牛乳", "卵" }) m.WriteHinmei(new itemHinmei { memo = h, komoku = expense, utiwake = "", LabelID = -1 });
        Book(day.AddDays(-10), 220, "牛乳", "ABCストア");
        Book(day.AddDays(-5), 198, "牛乳", "XYZマート");
        Book(day, 250, "卵", "ABCストア");
        var f = new frmBottomPrice();
        f.Show();
        var g = Find<DataGridView>(f, "dgvList");
        Assert.Equal(new[] { "卵", "牛乳" }, Column(g, 0).OrderBy(s => s));
        DataGridViewRow milk = g.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == "牛乳");
        // For milk, 198 at XYZマート is lower than 220 at ABCストア.
        Assert.Equal(("198", "XYZマート"), (Convert.ToString(milk.Cells[1].Value), Convert.ToString(milk.Cells[2].Value)));
        g.CurrentCell = milk.Cells[0];
        // Selecting the milk row fills its history with the newest purchase first, 5 days ago
        // before 10.
        Assert.Equal(new[] { "XYZマート", "ABCストア" }, Column(Find<DataGridView>(f, "dgvHistory"), 1));
        Find<TextBox>(f, "txtFind").Text = "卵";
        // Typing in txtFind narrows the list to matching names.
        Assert.Equal(new[] { "卵" }, Column(g, 0));
    }

    [Fact]
    public void MonthlyMeterReadingsWithTheirAmounts()
    {
        var f = new frmUsedMemo();
        f.Show();
        var g = Find<DataGridView>(f, "dgvUsed");
        // Two sheets are added, named in the order given; the newer tab is listed first.
        Drive(() => { Click(f, "btnAddSheet"); Click(f, "btnAddSheet"); }, "水道", "電気");
        Assert.Equal(new[] { "電気", "水道" }, Find<TabControl>(f, "tabSheet").TabPages.Cast<TabPage>().Select(p => p.Text));
        Drive(() => { Click(f, "btnAddItem"); }, "基本");
        DateTime d1 = day.AddMonths(-1), d2 = day;
        f.AddDay(d1);
        g.CurrentCell = g[1, 0];
        Drive(() => { Click(f, "btnAddItem"); Click(f, "btnUnit"); }, "使用量", "kWh");   // before 基本
        // The unit goes into the header, and the 金額 column stays last.
        Assert.Equal(new[] { "日付", "使用量(kWh)", "基本", "金額" }, g.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
        f.AddDay(d1);
        g[1, 0].Value = "320";
        f.AddDay(d2);
        g[1, 0].Value = "295.5";
        int bill = Book(d2, 8200, "電気代", "");
        // Links the bill's kakei id to d2's reading; after the form is reopened, that row shows
        // 8,200 in the amount column.
        f.LinkKakei(d2, bill);

        f.Close();
        // A new form reloads everything from the ledger, with rows listed newest first.
        f = new frmUsedMemo();
        f.Show();
        g = Find<DataGridView>(f, "dgvUsed");
        Assert.Equal(new[] { d2.ToString("yyyy/MM/dd"), d1.ToString("yyyy/MM/dd") }, Column(g, 0));
        Assert.Equal(new[] { "295.5", "320" }, Column(g, 1));
        Assert.Equal(new[] { "8,200", "" }, Column(g, 3));

        g.CurrentCell = g[1, 0];
        Click(f, "btnRight");                               // 使用量 after 基本
        Assert.Equal(new[] { "日付", "基本", "使用量(kWh)", "金額" }, g.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
        Drive(() => Click(f, "btnDelDay"));                 // the current row: d2 (the newest)
        // Of the stored readings up to tomorrow, only d1's 320 is left.
        Assert.Equal(new[] { "320" }, m.GetUsedTable("電気", "使用量", null, day.AddDays(1)).Rows.Cast<DataRow>().Select(r => r["quantity"].ToString()));
    }
}
