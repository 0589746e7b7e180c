/*
 * Drives the main window's views through reflection: private fields, methods and event handlers
 * are reached by name, so the checks read the same grids and calendar that the user sees. Show
 * stores a mode and a date and then calls set_main to build that view. Open builds a new window
 * through datawakeup, which is how the remembered settings are checked. Grid cells are found by
 * item, using the category's dsprow, and by the date kept in each column's UserData, so the checks
 * do not depend on where today falls in the week or the year.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using mom10;
using Xunit;

// The main window's views: calendar, week (日計), month, year, budgets and diagnosis, and moving through dates.
// Each test works on a new ledger made from the template (it starts on the 1st of this month) with a bank account and
// entries on three days: pay 300,000 into the bank and food 1,000 in cash on the 3rd, food 2,500 on the 4th, and
// 4,000 of another expense on the 5th of next month.
public class MainViewTests : IDisposable
{
    readonly M10data m;
    frmMain main;
    readonly itemBank bank;
    readonly int pay, food, other;
    /// <summary>
    /// m1 is the first of the current month, which is the ledger's start date; the constructor
    /// derives m2, d1, d2 and d3 from it.
    /// </summary>
    readonly DateTime m1 = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1), m2, d1, d2, d3;

    public MainViewTests()
    {
        M10.m10d = m = new M10data();
        string name = "mv" + Guid.NewGuid().ToString("N");
        Assert.False(m.CreateDB(name, m.GetDataTemplate().DocumentElement));
        Assert.True(m.OpenDB(name));
        bank = m.InsertBank("みどり銀行", "みどり", itemBank.Btype.BANK, 1);
        // The first income category and the first two expense categories of the template, in list
        // order.
        pay = m.getKomokuList(0, itemKomoku.Ctype.INCOME)[0].komoku;
        food = m.getKomokuList(0, itemKomoku.Ctype.EXPENSE)[0].komoku;
        other = m.getKomokuList(0, itemKomoku.Ctype.EXPENSE)[1].komoku;
        m2 = m1.AddMonths(1);
        // d1 is the 3rd and d2 the 4th of this month; d3 is the 5th of next month.
        d1 = m1.AddDays(2);
        d2 = m1.AddDays(3);
        d3 = m2.AddDays(4);
        main = Open();
        m.getCutmon(d3);                                     // lays out the cut days ahead, as the month views do
        Book(d1, pay, 300000, bank.bank);
        Book(d1, food, 1000, m.GenkinNo);
        Book(d2, food, 2500, m.GenkinNo);
        Book(d3, other, 4000, m.GenkinNo);
    }

    public void Dispose()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !(f is frmMain)).ToArray()) f.Close();
        m.CloseDB(true);
    }

    void Book(DateTime d, int komoku, long mo, int b)
    {
        // Writes an entry with no memo or breakdown and adds it to the totals in one step.
        m.CalcSubtotal(m.WriteKakei(new itemKakei { iday = d, cday = d, komoku = komoku, money = mo, bank = b }), 1);
    }

    // A main window on the open ledger, as datawakeup builds it when a ledger is opened.
    frmMain Open()
    {
        var f = new frmMain();
        // frmmaster is only set the first time, so windows built later by Open do not replace it.
        if (M10.frmmaster == null) M10.frmmaster = f;
        // datawakeup is private, so it is called by name with false.
        Invoke(f, "datawakeup", false);
        return f;
    }

    /// <summary>
    /// Looks up a non-public instance method of frmMain by name; if the name is misspelt, GetMethod
    /// returns null and the call fails with a NullReferenceException.
    /// </summary>
    static object Invoke(frmMain f, string method, params object[] a) { return typeof(frmMain).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, a); }
    object Get(string field) { return typeof(frmMain).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main); }
    void Set(string field, object v) { typeof(frmMain).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, v); }
    void Click(string item) { ((ToolStripItem)Get(item)).PerformClick(); }
    /// <summary>
    /// Calls a protected Control method such as OnKeyDown directly, which raises the key event
    /// without a real key press.
    /// </summary>
    static void Key(Control c, string on, EventArgs e) { typeof(Control).GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e }); }
    /// <summary>
    /// The mode and the date are stored first, and set_main is then called to build the view for
    /// them.
    /// </summary>
    void Show(M10data.MainModeNum mode, DateTime day) { Set("mainmode", mode); Set("atday", day); Invoke(main, "set_main"); }
    C1FlexGrid Grid { get { return (C1FlexGrid)Get("fgMain"); } }
    C1FlexGrid Sub { get { return (C1FlexGrid)Get("fgSub"); } }
    int Row(int komoku) { return m.getKomoku(komoku).dsprow; }
    int Col(DateTime d) { return Enumerable.Range(1, Grid.Cols.Count - 1).First(c => Equals(Grid.Cols[c].UserData, d)); }   // a month before the year column of the same date
    int SubRow(int b) { return Enumerable.Range(0, Sub.Rows.Count).First(r => ((itemBank)Sub.Rows[r].UserData).bank == b); }
    /// <summary>
    /// Cells hold long amounts or null, so an empty cell comes back as null and not as 0.
    /// </summary>
    long? Cell(C1FlexGrid g, int r, int c) { return (long?)g[r, c]; }
    int SubRow(string caption) { return Enumerable.Range(0, Sub.Rows.Count).First(r => (string)Sub[r, 0] == caption); }
    int[] Kinout { get { return (int[])Get("kinout"); } }
    /// <summary>
    /// Key of the fiscal year that holds d: January 1st of the year in which it starts. With
    /// YearTop 4, March 2025 gives 2024-01-01 and April 2025 gives 2025-01-01.
    /// </summary>
    DateTime YearKey(DateTime d) { return new DateTime(d.Month < m.YearTop ? d.Year - 1 : d.Year, 1, 1); }
    clsCalenCell Day(DateTime d)
    {
        var s = ((FarPoint.Win.Spread.FpSpread)Get("ssCalen")).ActiveSheet;
        // The calendar sheet is six rows of seven days. Cell i sits at row i / 7 and column i % 7,
        // so i = 9 is row 1, column 2. The method returns null when d is not among the 42 days
        // shown.
        for (int i = 0; i < 42; i++)
        {
            var c = (clsCalenCell)s.Cells[i / 7, i % 7].Value;
            if (c.DateValue == d) return c;
        }
        return null;
    }

    [Fact]
    public void CalendarShowsEachDaysIncomeAndExpenseAndTheHolidays()
    {
        Show(M10data.MainModeNum.カレンダー, d2);
        Assert.Equal(300000, Day(d1).inmoney);
        Assert.Equal(1000, Day(d1).outmoney);
        Assert.Null(Day(d2).inmoney);
        Assert.Equal(2500, Day(d2).outmoney);
        Assert.True(Day(d2).active);
        // The day before the month may fall outside the 42 cells, so a null cell is accepted here.
        Assert.Null(Day(m1.AddDays(-1))?.outmoney);
        var head = ((FarPoint.Win.Spread.FpSpread)Get("ssCalenHead")).ActiveSheet;
        Assert.Equal(300000L, head.Cells[1, 8].Value);      // 月初めから選んだ日までの累計
        Assert.Equal(3500L, head.Cells[2, 8].Value);
        // A fixed January 2025 month checks the holiday names whatever today is.
        Show(M10data.MainModeNum.カレンダー, new DateTime(2025, 1, 20));
        Assert.Equal("元日", Day(new DateTime(2025, 1, 1)).holidaystr);
        Assert.Equal("成人の日", Day(new DateTime(2025, 1, 13)).holidaystr);
        Assert.Equal("", Day(new DateTime(2025, 1, 14)).holidaystr);
        // The last day of 2024 either is marked as outside the month or is not shown at all, and a
        // null counts as outside.
        Assert.True(Day(new DateTime(2024, 12, 31))?.outarea ?? true);
    }

    [Fact]
    public void WeekViewShowsEachItemPerDayTheWeekTotalAndTheBalancesPerAccount()
    {
        Show(M10data.MainModeNum.日計, d1);
        int c1 = Col(d1);
        // Seven day columns, with the week total in column 8.
        Assert.Equal(8, Grid.Cols.Count - 1);
        Assert.Equal(300000, Cell(Grid, Row(pay), c1));
        Assert.Equal(1000, Cell(Grid, Row(food), c1));
        Assert.Equal(1000, Cell(Grid, Kinout[1], c1));
        long week = 1000 + (c1 < 7 ? 2500 : 0);     // the 4th is in the same week unless the 3rd ends it
        Assert.Equal(week, Cell(Grid, Row(food), 8));
        Assert.Equal("週計", Grid.Cols[8].Caption);
        Assert.Equal(299000, Cell(Sub, 0, c1));                 // 収支
        Assert.Equal(-1000, Cell(Sub, SubRow(m.GenkinNo), c1)); // 現金残高はその日の終わり
        Assert.Equal(300000, Cell(Sub, SubRow(bank.bank), c1));
        Assert.Equal(300000, Cell(Sub, SubRow("全口座残高"), c1));
        Assert.Equal(299000, Cell(Sub, Sub.Rows.Count - 1, c1));      // すべての残高
        Assert.Equal(-week, Cell(Sub, SubRow(m.GenkinNo), 8));       // 週の終わり
    }

    [Fact]
    public void MonthAndYearViewsAddUpPerMonthAndPerYear()
    {
        Show(M10data.MainModeNum.月計, d3);
        // Month columns are found by their first day; food this month is 1000 + 2500 = 3500.
        Assert.Equal(3500, Cell(Grid, Row(food), Col(m1)));
        Assert.Equal(300000, Cell(Grid, Row(pay), Col(m1)));
        Assert.Equal(4000, Cell(Grid, Row(other), Col(m2)));
        Assert.Null(Cell(Grid, Row(food), Col(m2)));
        Assert.Equal(4000, Cell(Grid, Kinout[1], Col(m2)));
        Assert.Equal(-3500, Cell(Sub, SubRow(m.GenkinNo), Col(m1)));
        // The cash balance carries over: -3500 at the end of this month, less 4000 next month,
        // gives -7500.
        Assert.Equal(-7500, Cell(Sub, SubRow(m.GenkinNo), Col(m2)));
        int yc = Grid.Cols.Count - 1;
        // If both months fall in one fiscal year, the year column holds both months' expenses,
        // 3500 + 4000 = 7500; otherwise it holds only next month's 4000.
        bool oneYear = YearKey(m1) == YearKey(m2);
        Assert.Equal(YearKey(m2), Grid.Cols[yc].UserData);
        Assert.EndsWith("年度計", Grid.Cols[yc].Caption);
        Assert.Equal(oneYear ? 7500 : 4000, Cell(Grid, Kinout[1], yc));

        Show(M10data.MainModeNum.年計, d3);
        // The year view shows YearLine year columns.
        Assert.Equal(m.YearLine, Grid.Cols.Count - 1);
        Assert.Equal(oneYear ? 3500 : (long?)null, Cell(Grid, Row(food), Col(YearKey(m2))));
        Assert.Equal(3500, Cell(Grid, Row(food), Col(YearKey(m1))));
        // For d3's year: 300000 paid into the bank, less the 7500 spent in cash.
        Assert.Equal(300000 - 7500, Cell(Sub, Sub.Rows.Count - 1, Col(YearKey(m2))));
    }

    [Fact]
    public void BudgetsViewShowsTheBudgetsOfEachMonthAndTheYear()
    {
        // Budgets are written per month and per display row.
        m.WriteBudgets(m1, Row(food), 5000);
        m.WriteBudgets(m2, Row(food), 3000);
        Show(M10data.MainModeNum.予算, d1);
        Assert.Equal(5000, Cell(Grid, Row(food), Col(m1)));
        Assert.Null(Cell(Grid, Row(other), Col(m1)));
        int yc = Grid.Cols.Count - 1;
        // The year budget adds up the months of the same fiscal year: 5000 + 3000 = 8000, or only
        // 5000 when next month starts a new year.
        Assert.Equal(YearKey(m1) == YearKey(m2) ? 8000 : 5000, Cell(Grid, Row(food), yc));
    }

    [Fact]
    public void DiagnosisViewSetsTheMonthAgainstItsBudgetAndThePastMonths()
    {
        m.WriteBudgets(m2, Row(other), 6000);
        Show(M10data.MainModeNum.診断, d3);
        Assert.Equal(3500, Cell(Grid, Row(food), 2));       // 前月
        Assert.Equal(3500 / 12, Cell(Grid, Row(food), 3));  // 過去12か月の平均
        Assert.Null(Cell(Grid, Row(food), 1));              // 前年同月
        Assert.Equal(6000, Cell(Grid, Row(other), 4));      // 予算
        Assert.Equal(4000, Cell(Grid, Row(other), 5));      // 実績
        Assert.Equal(2000, Cell(Grid, Row(other), 6));      // 予算残高
        Assert.Equal("予算残高", Grid.Cols[6].Caption);
        // Column 4 holds the diagnosed month, next month, in its UserData.
        Assert.Equal(m2, Grid.Cols[4].UserData);
    }

    // Space is let go in whichever control has the focus then: in the account book it opened, if it opened on the press.
    [Fact]
    public void SpaceOnAnItemOfADayOpensTheAccountBookOnThatDay()
    {
        Show(M10data.MainModeNum.日計, d2);
        Grid.Row = Row(food);
        Grid.Col = Col(d2);
        bool up = false;
        DateTime shown = DateTime.MinValue;
        // The account book opens modally from inside the key handler, so only this timer runs
        // while it is up: it lets go of Space there, reads the date shown, and closes the book.
        var t = new Timer { Interval = 100 };
        t.Tick += (s, e) =>
        {
            var f = Application.OpenForms.OfType<frmAccBook>().FirstOrDefault(x => x.Visible);
            if (f == null) return;
            t.Stop();
            if (!up) { up = true; Key(f.ActiveControl, "OnKeyUp", new KeyEventArgs(Keys.Space)); }
            shown = ((DateTimePicker)f.Controls.Find("dteS", true)[0]).Value.Date;
            f.Close();
        };
        t.Start();
        var down = new KeyEventArgs(Keys.Space);
        Key(Grid, "OnKeyDown", down);
        // KeyPress follows only when KeyDown did not suppress it, as with a real keystroke.
        if (!down.SuppressKeyPress) Key(Grid, "OnKeyPress", new KeyPressEventArgs(' '));
        // If no account book took the key release, Space is let go on the grid instead.
        if (!up) { up = true; Key(Grid, "OnKeyUp", new KeyEventArgs(Keys.Space)); }
        t.Dispose();
        Assert.Equal(d2, shown);
    }

    [Fact]
    public void ModeMenusButtonsAndDropDownSwitchTheView()
    {
        // Menu items, toolbar buttons and the drop-down all switch mainmode and keep one another's
        // checked marks in step.
        Click("mnuModeMonth");
        Assert.Equal(M10data.MainModeNum.月計, Get("mainmode"));
        Assert.True(((ToolStripButton)Get("tbModeMon")).Checked);
        Click("tbModeCalen");
        Assert.Equal(M10data.MainModeNum.カレンダー, Get("mainmode"));
        Assert.True(((ToolStripMenuItem)Get("mnuModeCalen")).Checked);
        Assert.False(((ToolStripMenuItem)Get("mnuModeMonth")).Checked);
        Click("tbmNenkei");
        Assert.Equal(M10data.MainModeNum.年計, Get("mainmode"));
        Assert.Equal("年計画面", ((ToolStripItem)Get("tbmMainMode")).Text);
        Click("tbModeShindan");
        // The diagnosis view is recognised by the caption of its column 6.
        Assert.Equal("予算残高", Grid.Cols[6].Caption);
        Click("mnuModeWeek");
        Assert.Equal("週計", Grid.Cols[8].Caption);
    }

    [Fact]
    public void DateButtonsMoveByWeekMonthAndYearAndJumpToTodayOrADate()
    {
        Show(M10data.MainModeNum.日計, d2);
        Click("tbWF");
        Assert.Equal(d2.AddDays(7), Get("atday"));
        Assert.Equal(d2.AddDays(7), Grid.Cols[Col(d2.AddDays(7))].UserData);
        Click("tbMF");
        Click("tbYF");
        Assert.Equal(d2.AddDays(7).AddMonths(1).AddYears(1), Get("atday"));
        // Going back a year and a month returns to the date one week on from d2.
        Click("tbYB");
        Click("tbMB");
        Assert.Equal(d2.AddDays(7), Get("atday"));
        Click("tbMB");                                       // 開始日より前へは戻らない
        Assert.Equal(m.Startdate, Get("atday"));
        Click("tbTD");
        Assert.Equal(DateTime.Today, Get("atday"));
        // frmDateIn is modal, so the timer picks d3 on its calendar and runs its DateSelected
        // handler; it sets OK only if that handler left the form open.
        var t = new Timer { Interval = 100 };
        t.Tick += (s, e) =>
        {
            var f = Application.OpenForms.OfType<frmDateIn>().FirstOrDefault(x => x.Visible);
            if (f == null) return;
            t.Stop();
            var cal = (MonthCalendar)f.Controls.Find("calDate", true)[0];
            cal.SetDate(d3);
            typeof(frmDateIn).GetMethod("calDate_DateSelected", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { cal, new DateRangeEventArgs(d3, d3) });
            if (f.Visible) f.DialogResult = DialogResult.OK;
        };
        t.Start();
        Click("tbAT");
        Assert.Equal(d3, Get("atday"));
        Assert.Equal(4000, Cell(Grid, Row(other), Col(d3)));
    }

    [Fact]
    public void ShownTotalsAccountsYearsDiaryAndToolbarAreRememberedAtTheNextStart()
    {
        Click("mnuGenkinTotal");
        Assert.False(Sub.Rows[SubRow(m.GenkinNo)].Visible);
        var item = ((ToolStripMenuItem)Get("mnuSubTotalDisp")).DropDownItems.OfType<ToolStripMenuItem>().Single(i => (i.Tag as itemBank)?.bank == bank.bank);
        item.PerformClick();
        Assert.False(Sub.Rows[SubRow(bank.bank)].Visible);
        Click("mnuYearDisp7");
        Click("mnuDiaryDisp");
        Assert.False(Grid.Rows[Grid.Rows.Count - 1].Visible);
        Click("mnuToolbarNon");
        Assert.True(((ToolStripMenuItem)Get("mnuToolbarNon")).Checked);

        // A new M10data reads back the settings that the menu clicks stored, so they outlast the
        // window.
        var again = new M10data();
        Assert.False(again.DispGenkinTotal);
        Assert.Equal(7, again.YearLine);
        Assert.False(again.DispDiary);
        Assert.Equal(0, again.ToolbarType);
        // A newly built window must hide the same balance rows again.
        main = Open();
        Assert.False(Sub.Rows[SubRow(m.GenkinNo)].Visible);
        Assert.False(Sub.Rows[SubRow(bank.bank)].Visible);
        Show(M10data.MainModeNum.年計, d1);
        Assert.Equal(7, Grid.Cols.Count - 1);
        // Cash totals are switched back on, and the last check shows through a new M10data that
        // this was stored.
        Click("mnuGenkinTotal");
        Assert.True(Sub.Rows[SubRow(m.GenkinNo)].Visible);
        Click("mnuYearDisp5");
        Click("mnuDiaryDisp");
        Click("mnuToolbarIcon");
        Assert.True(new M10data().DispGenkinTotal);
    }

    [Fact]
    public void CollapsingAnItemOrAnAccountGroupIsRememberedAtTheNextStart()
    {
        int r = Row(food);
        // In a new ledger the items start collapsed.
        Assert.True(Grid.Rows[r].Node.Collapsed);
        Grid.Rows[r].Node.Collapsed = false;                 // as a click on the node box does
        // The AfterCollapse handler that records the state is called by hand for the row, with the
        // grid as sender.
        Invoke(main, "fgMain_AfterCollapse", Grid, new RowColEventArgs(r, 0));
        int g = SubRow("全口座残高");
        Sub.Rows[g].Node.Collapsed = false;
        Invoke(main, "fgSub_AfterCollapse", Sub, new RowColEventArgs(g, 0));
        // Expanding the all-accounts group shows the bank's row.
        Assert.True(Sub.Rows[SubRow(bank.bank)].Visible);

        main = Open();
        Assert.False(Grid.Rows[r].Node.Collapsed);
        Assert.False(Sub.Rows[g].Node.Collapsed);
        Assert.True(Sub.Rows[SubRow(bank.bank)].Visible);
        Grid.Rows[r].Node.Collapsed = true;
        Invoke(main, "fgMain_AfterCollapse", Grid, new RowColEventArgs(r, 0));
        // A third window checks that collapsing again is remembered as well.
        main = Open();
        Assert.True(Grid.Rows[r].Node.Collapsed);
    }
}
