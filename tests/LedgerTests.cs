/*
 * Exercises M10data against a real ledger file: the constructor builds a fresh ledger from the
 * data template and opens it, and Dispose closes it. Book writes a cash entry through WriteKakei
 * and then applies it to the stored totals with CalcSubtotal. Money reads amounts back by display
 * row from the tables GetCalc returns. Answering runs code that may raise message boxes and clicks
 * each one away from a WinForms timer, so a check can count the boxes or read their texts. The
 * constructor sets the statics M10.m10d and M10.frmmaster before any other call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using mom10;
using Xunit;

// Ledgers on SQLite: the jobs of M10data itself on a ledger file made from the template m9mst.dat.
public class LedgerTests : IDisposable
{
    readonly M10data m;
    /// <summary>
    /// A new name for each test instance, so no two tests share a ledger file.
    /// </summary>
    readonly string name = "lg" + Guid.NewGuid().ToString("N");
    readonly DateTime day = DateTime.Today;

    public LedgerTests()
    {
        // M10.m10d is pointed at this M10data before any form is built; frmmaster is static and is
        // only created the first time.
        M10.m10d = m = new M10data();
        if (M10.frmmaster == null) M10.frmmaster = new frmMain();
        // CreateDB reports success as false, the opposite sense of OpenDB on the next line.
        Assert.False(m.CreateDB(name, m.GetDataTemplate().DocumentElement));
        Assert.True(m.OpenDB(name));
    }

    public void Dispose()
    {
        // Closes every form except the main window, so a dialog left open by a failing test does
        // not carry into the next one; ToArray copies the list because closing a form changes
        // Application.OpenForms while it is being enumerated.
        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !(f is frmMain)).ToArray()) f.Close();
        m.CloseDB(true);
    }

    /// <summary>
    /// Path of a ledger: DataFolder plus the name plus .m10d, with backslashes turned into slashes;
    /// the same string also serves as a SQLite Data Source.
    /// </summary>
    string File_(string n) { return (m.DataFolder + n + ".m10d").Replace('\\', '/'); }
    int Count(string sql) { return m.GetTableValue(sql); }
    /// <summary>
    /// Books one cash entry on day d, then adds it to the stored totals with CalcSubtotal(id, 1),
    /// the counterpart of the CalcSubtotal(id, -1, true) call that later deletes an entry together
    /// with its totals.
    /// </summary>
    int Book(int komoku, string utiwake, long money, DateTime d)
    {
        int id = m.WriteKakei(new itemKakei { iday = d, cday = d, komoku = komoku, utiwake = utiwake, money = money, memo = utiwake, bank = m.GenkinNo });
        m.CalcSubtotal(id, 1);
        return id;
    }
    int Dsprow(string komokuname) { return m.getKomoku(komokuname).dsprow; }
    /// <summary>
    /// Adds up the money column of every row whose dsprow matches, so an item that spans several
    /// rows is summed; a dsprow with no rows gives 0, which is how the checks see that a total has
    /// been removed.
    /// </summary>
    static decimal Money(DataTable t, int dsprow) { return t.Rows.Cast<DataRow>().Where(r => (int)r["dsprow"] == dsprow).Sum(r => Convert.ToDecimal(r["money"])); }

    // Runs act, answering every message box it shows with OK; returns their texts.
    static List<string> Answering(Action act)
    {
        var texts = new List<string>();
        // A WinForms timer ticks on the UI thread's message loop, and a modal box keeps that loop
        // running, so the handler fires while act is still blocked inside the box.
        var t = new Timer { Interval = 100 };
        t.Tick += (s, e) =>
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && f.GetType().Name == "MessageBoxForm").ToArray())
            {
                // The text is read by reflection from the private field msgbox_text of the form
                // type named MessageBoxForm, because the box offers no public way to get it.
                texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                // Setting DialogResult on a modal form closes it and hands that result back to the
                // call that showed it.
                box.DialogResult = DialogResult.OK;
            }
        };
        t.Start();
        // The finally stops and disposes the timer even if act throws, so it cannot go on
        // answering boxes in later tests.
        try { act(); } finally { t.Stop(); t.Dispose(); }
        return texts;
    }

    [Fact]
    public void CreatedLedgerHoldsTheTemplatesCategoriesAndSetup()
    {
        Assert.True(File.Exists(File_(name)));
        Assert.Equal("MOM10", m.getDefStr("DataType"));
        Assert.Equal(new[] { "給料", "賞与", "臨時収入" }, m.getKomokuList(0, itemKomoku.Ctype.INCOME).Select(k => k.komokuname).ToArray());
        itemKomoku food = m.getKomoku("食費");
        Assert.Equal(itemKomoku.Ctype.EXPENSE, food.ctype);
        Assert.Equal(new[] { "食料品", "外食" }, m.GetTable("SELECT utiwakename FROM utiwakeTBL WHERE komoku=" + food.komoku + " ORDER BY id").Rows.Cast<DataRow>().Select(r => (string)r[0]).ToArray());
        Assert.Equal(1, Count("SELECT Count(*) FROM komokuTBL WHERE ctype=8"));       // the headers once, not those of the template too
        // A new ledger starts on the first day of the current month.
        Assert.Equal(new DateTime(day.Year, day.Month, 1), m.Startdate);
        Assert.True(m.GetTable("SELECT * FROM cutdayTBL").Rows.Count > 0);
    }

    [Fact]
    public void OpeningRunsItsChecksQuietlyAndRefusesAFileThatIsNoLedger()
    {
        string dummy;
        Assert.True(m.CheckACEInstall(out dummy));
        bool opened = false;
        Assert.Empty(Answering(() => opened = m.OpenDB(name)));     // version checks and repairs ask nothing
        Assert.True(opened);
        Assert.Equal("100090", m.getDefStr("DataBugFix"));
        // The cash account is the bankTBL row with a negative bank2, and GenkinNo must name that
        // row.
        Assert.Equal(m.GetTableValue("SELECT bank FROM bankTBL WHERE bank2<0"), m.GenkinNo);

        File.WriteAllText(File_("text"), "no ledger");
        // A valid SQLite file that holds only table t, so tryDB has to look for the ledger's own
        // tables and not just the file format.
        using (var c = new SqliteConnection("Data Source=" + File_("empty"))) { c.Open(); new SqliteCommand("CREATE TABLE t (a LONG)", c).ExecuteNonQuery(); }
        Assert.False(m.tryDB("text"));
        Assert.False(m.tryDB("empty"));      // SQLite, but without a setup table
        Assert.True(m.tryDB(name));
        // Opening the text file fails and shows exactly one message box.
        Assert.Single(Answering(() => opened = m.OpenDB("text")));
        Assert.False(opened);
    }

    [Fact]
    public void ExpenseAndIncomeCountInTheDayMonthAndCash()
    {
        int food = m.getKomoku("食費").komoku, pay = m.getKomoku("給料").komoku;
        int id = Book(food, "食料品", 1200, day);
        Book(pay, "本人", 250000, day);
        itemKakei k = m.getKakei(id);
        Assert.Equal(1200, k.money);
        Assert.Equal("食料品", k.utiwake);
        Assert.Equal(day, k.iday);
        DataTable daily = m.GetCalc(day, 0);
        Assert.Equal(1200, Money(daily, Dsprow("食費")));
        Assert.Equal(1200, Money(daily, Dsprow("食料品")));
        Assert.Equal(250000, Money(daily, Dsprow("収入")));
        Assert.Equal(1200, Money(daily, Dsprow("支出")));
        // Cash at the start of the next day: both entries are cash, so 250000 income minus 1200
        // food = 248800.
        Assert.Equal(248800, m.getTotal(day.AddDays(1), m.GenkinNo * 8));
        Assert.Equal(0, m.getTotal(day, m.GenkinNo * 8));        // the day's own entries are left out

        m.CalcSubtotal(id, -1, true);                            // deleted with its totals
        Assert.Equal(0, Money(m.GetCalc(day, 0), Dsprow("食費")));
        // Only the pay entry is left, so the -1 call also removed the food entry's kakei row.
        Assert.Equal(1, Count("SELECT Count(*) FROM kakei"));
    }

    [Fact]
    public void ACashExpenseOnASaturdayIsPaidThatDayAndABankOneOnTheNextWorkingDay()
    {
        // Days until the next Saturday are (6 - weekday + 7) % 7. On a Wednesday (3) that gives 3,
        // and on a Saturday it gives 0, so sat is today or later.
        DateTime sat = day.AddDays(((int)DayOfWeek.Saturday - (int)day.DayOfWeek + 7) % 7);
        int food = m.getKomoku("食費").komoku;
        Assert.Equal(sat, m.getCalcDay(sat, m.getBank(m.GenkinNo), food, ""));
        // The paying day of a bank account made here lands after the Saturday, while the cash one
        // above is the Saturday itself.
        Assert.True(m.getCalcDay(sat, m.getBank(m.InsertBank("みどり銀行", "みどり", itemBank.Btype.BANK, 1).bank), food, "") > sat);
    }

    [Fact]
    public void RecalcRebuildsTheSameDayMonthAndAccountTotals()
    {
        int food = m.getKomoku("食費").komoku, pay = m.getKomoku("給料").komoku;
        Book(food, "外食", 800, day);
        Book(food, "", 300, day);
        Book(pay, "本人", 200000, day);
        DateTime month = m.getCutmon(day);
        // Captured before the totals are wiped: 外食 800 for the day, 食費 800 + 300 = 1100 for the
        // month, and getTotal with 8 on the next day 200000 - 1100 = 198900.
        string[] before = { Money(m.GetCalc(day, 0), Dsprow("外食")) + "", Money(m.GetCalc(month, 1), Dsprow("食費")) + "", m.getTotal(day.AddDays(1), 8) + "" };
        // Empties the totals so the recalculation has to rebuild them from the entries alone.
        m.DBExec("DELETE * FROM calc");
        // The recalculation is run by showing frmRecalc modally; it must close with OK and raise
        // no message box.
        Assert.Empty(Answering(() => Assert.Equal(DialogResult.OK, new frmRecalc().ShowDialog())));
        // The captured values are checked first, so a wrong baseline cannot pass as a matching
        // rebuild.
        Assert.Equal(new[] { "800", "1100", "198900" }, before);
        Assert.Equal(before, new[] { Money(m.GetCalc(day, 0), Dsprow("外食")) + "", Money(m.GetCalc(month, 1), Dsprow("食費")) + "", m.getTotal(day.AddDays(1), 8) + "" });
        DataTable sub = m.GetSubTotalTable(month, 1, true);
        Assert.Equal(200000m, sub.Rows.Cast<DataRow>().Where(r => (string)r["komokuname"] == "給料").Sum(r => Convert.ToDecimal(r["money"])));
        Assert.True(m.OpenDB(name));       // compaction left a ledger behind that opens
        Assert.Equal(3, Count("SELECT Count(*) FROM kakei"));
    }

    [Fact]
    public void SetupStoreKeysIgnoreCase()
    {
        m.writeDef("YearTop", "4");
        Assert.Equal("4", m.getDefStr("yeartop"));
        m.writeDef("YEARTOP", "5");                 // the same row, changed
        Assert.Equal("5", m.getDefStr("YearTop"));
        // Both writes landed on one row under the key 'yeartop', even though each was made in a
        // different case.
        Assert.Equal(1, Count("SELECT Count(*) FROM setup WHERE item='yeartop'"));
        // An unknown key gives back the default that was passed in.
        Assert.Equal("none", m.getDefStr("NoSuchKey", "none"));
        string dir = "/home/someone/" + new string('x', 60);
        m.writeDef2("BackupDir", dir);                 // longer than a value: kept in pieces
        Assert.Equal(dir, m.getDefStr2("backupdir", ""));
    }

    [Fact]
    public void BackupCopyAndCopyBack()
    {
        int food = m.getKomoku("食費").komoku;
        Book(food, "食料品", 500, day);
        Assert.True(m.CopyDB(name, 2));            // beside the ledger, as <name>.m10db
        // The backup path is the ledger path plus a trailing b.
        Assert.True(File.Exists(File_(name) + "b"));
        Assert.True(m.OpenDB(name));
        Book(food, "外食", 900, day);
        Assert.True(m.CopyDB(name, 3));            // the backup copied back over the ledger
        Assert.True(m.OpenDB(name));
        // Only the entry booked before the backup survives; the 外食 entry booked after it was
        // overwritten.
        Assert.Equal(new[] { "食料品" }, m.GetTable("SELECT utiwake FROM kakei").Rows.Cast<DataRow>().Select(r => (string)r[0]).ToArray());

        string copy = "cp" + Guid.NewGuid().ToString("N");
        // Mode 0 copies the ledger to a new name, and the copy passes tryDB.
        Assert.True(m.CopyDB(copy, 0));
        Assert.True(m.tryDB(copy));
    }

    [Fact]
    public void DeletedLedgerIsGone()
    {
        string other = "del" + Guid.NewGuid().ToString("N");
        Assert.False(m.CreateDB(other, m.GetDataTemplate().DocumentElement));
        // Mode 0 removes the file, so ExistsDB no longer finds the ledger.
        Assert.True(m.DeleteDB(other, 0));
        Assert.False(File.Exists(File_(other)));
        Assert.False(m.ExistsDB(other));
        Assert.True(m.DeleteDB(name, 1));          // to the recycle bin
        Assert.False(File.Exists(File_(name)));
    }

    [Fact]
    public void LedgerOpensWithPlainSqliteAndHoldsTheEntries()
    {
        Book(m.getKomoku("食費").komoku, "食料品", 1500, day);
        // The ledger is closed first, so the separate connection below works on the whole file on
        // its own.
        m.CloseDB(true);
        using (var c = new SqliteConnection("Data Source=" + File_(name) + ";Version=3"))
        {
            c.Open();
            Assert.Equal("ok", new SqliteCommand("PRAGMA integrity_check", c).ExecuteScalar());
            using (SqliteDataReader r = new SqliteCommand("SELECT k.utiwake, k.money, k.iday, t.komokuname FROM kakei k JOIN komokuTBL t ON t.komoku = k.komoku", c).ExecuteReader())
            {
                Assert.True(r.Read());
                Assert.Equal("食料品", r.GetString(0));
                Assert.Equal(1500m, Convert.ToDecimal(r.GetValue(1)));
                // iday is stored as the whole number of the OLE Automation date, which counts days
                // from 30 December 1899.
                Assert.Equal((long)day.ToOADate(), Convert.ToInt64(r.GetValue(2)));
                Assert.Equal("食費", r.GetString(3));
                Assert.False(r.Read());
            }
            Assert.Equal("MOM10", new SqliteCommand("SELECT value FROM setup WHERE item='DataType'", c).ExecuteScalar());
        }
        // After CloseDB, neither a rollback journal nor a write-ahead log is left beside the
        // ledger.
        Assert.False(File.Exists(File_(name) + "-journal"));
        Assert.False(File.Exists(File_(name) + "-wal"));
    }

    [Fact]
    public void CompactionShrinksTheLedgerAndKeepsItsEntries()
    {
        Book(m.getKomoku("食費").komoku, "食料品", 500, day);
        m.DBExec("CREATE TABLE big (x LONGBINARY)");
        // Fifty zero blobs of 100000 bytes add about 5 MB of pages; dropping the table leaves
        // those pages free inside the file until compaction.
        for (int i = 0; i < 50; i++) m.DBExec("INSERT INTO big VALUES (zeroblob(100000))");
        m.DBExec("DROP TABLE big");
        long before = new FileInfo(File_(name)).Length;
        Assert.True(m.CompactDatabase());
        // The file must shrink to under a tenth of its size, so almost all of the freed pages are
        // given back.
        Assert.True(new FileInfo(File_(name)).Length < before / 10);
        Assert.Equal(1, Count("SELECT Count(*) FROM kakei"));
    }
}
