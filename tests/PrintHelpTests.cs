/*
 * Tests frmMain by reflection. Private fields and methods are reached by name, and menu items are
 * clicked with PerformClick. Each modal window a click opens is found by a WinForms timer polling
 * Application.OpenForms, read, and closed with a chosen DialogResult. The constructor makes the
 * ledger the shared M10.m10d and books its entries before any test runs. Dispose puts PATH back,
 * closes every form except frmMain, closes the database and deletes the temp folder. Tests that
 * change ini settings write them through the same M10data, so later reads in frmMain see them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using mom10;
using Xunit;
using Timer = System.Windows.Forms.Timer;

// Printing, help, about, registration and updates. Each test works on a new ledger made from the template
// (it starts on the 1st of this month) with pay 300,000 into the bank and food 1,000 in cash on the 3rd and food 2,500
// on the 4th. Printing is checked on the lines frmPrint's preview draws; the desktop opener is a script on PATH that
// writes down what it was asked to open, and the update server a listener on 127.0.0.1.
public class PrintHelpTests : IDisposable
{
    readonly M10data m;
    readonly frmMain main;
    readonly int food;
    /// <summary>
    /// Anchors both the bookings and the days passed to Show; AddDays(2) is the 3rd and AddDays(3)
    /// the 4th.
    /// </summary>
    readonly DateTime m1 = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
    /// <summary>
    /// A fresh folder for each test instance, deleted recursively in Dispose; the help test keeps
    /// its fake opener and its log here.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "mom10ph" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Saved at construction so Dispose can undo the bin folder the help test puts in front of
    /// PATH.
    /// </summary>
    readonly string path = Environment.GetEnvironmentVariable("PATH");

    public PrintHelpTests()
    {
        M10.m10d = m = new M10data();
        string name = "ph" + Guid.NewGuid().ToString("N");
        // The test expects CreateDB to return false for a new name and OpenDB to return true.
        Assert.False(m.CreateDB(name, m.GetDataTemplate().DocumentElement));
        Assert.True(m.OpenDB(name));
        itemBank bank = m.InsertBank("みどり銀行", "みどり", itemBank.Btype.BANK, 1);
        // The template's first income category and first expense category; the tests read food's
        // display name back through getKomoku.
        int pay = m.getKomokuList(0, itemKomoku.Ctype.INCOME)[0].komoku;
        food = m.getKomokuList(0, itemKomoku.Ctype.EXPENSE)[0].komoku;
        main = new frmMain();
        // frmmaster is static and shared, so it is only taken over when no live form holds it.
        if (M10.frmmaster == null || M10.frmmaster.IsDisposed) M10.frmmaster = main;
        Invoke("datawakeup", false);
        m.getCutmon(m1.AddMonths(1));
        // Resulting totals: income 300,000 and expense 1,000 + 2,500 = 3,500, so 296,500 for the
        // month; on the 3rd alone 300,000 − 1,000 = 299,000.
        Book(m1.AddDays(2), pay, 300000, bank.bank);
        Book(m1.AddDays(2), food, 1000, m.GenkinNo);
        Book(m1.AddDays(3), food, 2500, m.GenkinNo);
        Directory.CreateDirectory(dir);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("PATH", path);
        // ToArray takes a snapshot first, because closing a form removes it from OpenForms during
        // the loop.
        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !(f is frmMain)).ToArray()) f.Close();
        m.CloseDB(true);
        Directory.Delete(dir, true);
    }

    void Book(DateTime d, int komoku, long mo, int b)
    {
        // Each entry is written and then folded into the subtotals at once, so the printed totals
        // already include it.
        m.CalcSubtotal(m.WriteKakei(new itemKakei { iday = d, cday = d, komoku = komoku, money = mo, bank = b }), 1);
    }

    /// <summary>
    /// GetMethod and GetField return null for a misspelled name, so these helpers then fail with
    /// NullReferenceException rather than a clear message.
    /// </summary>
    object Invoke(string method, params object[] a) { return typeof(frmMain).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, a); }
    object Get(string field) { return typeof(frmMain).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main); }
    /// <summary>
    /// set_main redraws the screen from mainmode and atday, so both fields are set before it runs.
    /// </summary>
    void Show(M10data.MainModeNum mode, DateTime day) { typeof(frmMain).GetField("mainmode", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, mode); typeof(frmMain).GetField("atday", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, day); Invoke("set_main"); }
    void Click(string item) { ((ToolStripItem)Get(item)).PerformClick(); }
    static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }

    // Does what opens a modal window; when one that which accepts is up, read takes what the test needs and it is answered.
    static R Modal<R>(Action open, Func<Form, bool> which, Func<Form, R> read, DialogResult answer = DialogResult.Cancel)
    {
        // got and seen are written by the tick handler on the UI thread and read after open
        // returns.
        R got = default(R);
        bool seen = false;
        var t = new Timer { Interval = 100 };
        t.Tick += (s, e) =>
        {
            // Modal && Visible skips a form that is still being built; which then picks the kind
            // wanted.
            Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Modal && x.Visible && which(x));
            if (f == null) return;
            // Stopped before read runs, so a later tick cannot pick the same form a second time.
            t.Stop(); t.Dispose();
            got = read(f);
            seen = true;
            // Setting DialogResult on a modal form closes it, and ShowDialog inside open then
            // returns.
            f.DialogResult = answer;
        };
        // Started before open, because open blocks in the modal window's own message loop and the
        // timer only ticks on that loop.
        t.Start();
        open();
        // Fails the test if open returned without a matching modal window ever appearing.
        Assert.True(seen);
        return got;
    }

    // The lines of the preview that opens: the heading, the rows, then the footer (totals) rows.
    static List<string[]> Printed(Action open) { return Modal(open, f => f is frmPrint, f => Field<List<string[]>>(f, "lines")); }
    static string Message(Action open, DialogResult answer = DialogResult.OK) { return Modal(open, f => f.GetType().Name == "MessageBoxForm", f => Field<string>(f, "msgbox_text"), answer); }
    /// <summary>
    /// First throws InvalidOperationException when no row starts with that text.
    /// </summary>
    static string[] Line(List<string[]> lines, string first) { return lines.First(l => l[0].Trim() == first); }

    [Fact]
    public void ScreenMonthAndYearPrintAsTheGridsShowThemWithTheirTotals()
    {
        string foodName = m.getKomoku(food).komokuname;
        // Day view on the 3rd, the day with both the pay and the first food entry.
        Show(M10data.MainModeNum.日計, m1.AddDays(2));
        var screen = Printed(() => Click("tbPrint"));
        // The screen print's heading ends with the weekly total column.
        Assert.Equal("週計", screen[0].Last());
        Assert.Contains("1,000", Line(screen, "支出"));
        Assert.Contains("299,000", screen.Last());                        // すべての残高
        Assert.Contains("1,000", Line(screen, foodName));

        // Printed from the day view; the month print does not switch the screen.
        var month = Printed(() => Click("mnuPrintMonth"));
        Assert.EndsWith("年度計", month[0].Last());
        Assert.Contains("3,500", Line(month, "支出"));
        Assert.Contains("296,500", Line(month, "収支合計"));
        Assert.Equal(M10data.MainModeNum.日計, Get("mainmode"));           // 画面は元のまま

        var year = Printed(() => Click("mnuPrintYear"));
        // The year heading has YearLine + 1 cells.
        Assert.Equal(m.YearLine + 1, year[0].Length);
        Assert.Contains("296,500", Line(year, "収支合計"));
    }

    [Fact]
    public void ScheduleAndCalendarPrintTheYearsEventsAndTheMonthWithItsTotals()
    {
        // The year's event table is read first so the new row has its columns; the row goes on 1
        // May of this year.
        DataTable t = m.GetYearEvent(new DateTime(DateTime.Today.Year, 5, 1));
        DataRow r = t.NewRow();
        r["date"] = new DateTime(DateTime.Today.Year, 5, 1);
        // Every memo and icon slot gets a value, and only memo2 carries text.
        for (int i = 1; i <= 5; i++) { r["memo" + i] = ""; r["icon" + i] = 0; }
        r["memo2"] = "運動会";
        r["CgExt"] = r["CgFile"] = "";
        t.Rows.Add(r);
        m.WriteYearEvent(t);
        Show(M10data.MainModeNum.月計, DateTime.Today);
        var schedule = Printed(() => Click("tbPrintSchedule"));
        // The event text lands in the third cell, after the month and memo1.
        Assert.Equal(new[] { "5月", "", "運動会", "", "", "" }, Line(schedule, "5月"));
        // 13 lines: the heading and one row for each month.
        Assert.Equal(13, schedule.Count);

        Show(M10data.MainModeNum.月計, m1.AddDays(2));
        var calen = Printed(() => Click("tbPrintCalendar"));
        Assert.Equal(7, calen[0].Length);
        // The 3rd's cell is found by its text, "3" or "3 …"; the two rows below it hold that day's
        // income and expense.
        int at = calen.FindIndex(l => l.Any(c => c.StartsWith("3 ") || c == "3"));
        Assert.Contains("300,000", calen[at + 1]);
        Assert.Contains("1,000", calen[at + 2]);
        Assert.Equal(new[] { "収入", "300,000", "支出", "3,500", "収支", "296,500", "" }, calen.Last());
        Assert.Equal(M10data.MainModeNum.月計, Get("mainmode"));
        Show(M10data.MainModeNum.カレンダー, m1.AddDays(2));
        // The calendar screen printed from the menu has the same totals footer as tbPrintCalendar.
        Assert.Equal(calen.Last(), Printed(() => Click("mnuPrintScreen")).Last());
    }

    [Fact]
    public void F1AndTheHelpMenuOpenTheHelpAddress()
    {
        string opened = Path.Combine(dir, "opened.txt"), bin = Path.Combine(dir, "bin");
        Directory.CreateDirectory(bin);
        // The fake xdg-open appends its first argument to opened.txt; chmod makes it runnable, and
        // putting bin first on PATH makes it the one found.
        File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> '" + opened + "'\n");
        System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
        Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
        // Nothing listens on this address: the URL is only handed to the opener, not fetched.
        m.writeIniString("Setup", "ServerURL", "http://127.0.0.1:8/mom10/");
        Func<Action, string> open = a =>
        {
            File.WriteAllText(opened, "");
            a();
            // Polls up to 50 × 100 ms = 5 s, because the opener runs as its own process.
            for (int i = 0; i < 50 && File.ReadAllText(opened) == ""; i++) Thread.Sleep(100);
            return File.ReadAllText(opened).Trim();
        };
        Assert.Equal("http://127.0.0.1:8/mom10/help/?topic=frmMain", open(() => M10.HelpView_KeyUp(main, new KeyEventArgs(Keys.F1))));
        // F2 opens nothing, so the log stays empty and this wait runs the full 5 s.
        Assert.Equal("", open(() => M10.HelpView_KeyUp(main, new KeyEventArgs(Keys.F2))));
        Assert.Equal("http://127.0.0.1:8/mom10/help/?topic=frmMain", open(() => M10.HelpView_Click(Get("mnuHelp"), EventArgs.Empty)));    // この画面の解説
        // The topic name is URL-escaped in the address.
        Assert.Equal("http://127.0.0.1:8/mom10/help/?topic=" + Uri.EscapeDataString("目次"), open(() => Click("mnuHelpIndex")));
    }

    [Fact]
    public void AboutBoxShowsTheVersionAndTheTrial()
    {
        // Reads the Text of the about box's top-level controls only.
        string[] texts = Modal(() => Click("mnuAbout"), f => f is frmAbout, f => f.Controls.Cast<Control>().Select(c => c.Text).ToArray());
        Assert.Contains("バージョン " + M10.GetAppVersion(), texts);
        Assert.Contains(texts, s => s.StartsWith("体験版"));
    }

    [Fact]
    public void UpdateCheckSaysWhetherANewerVersionIsThere()
    {
        // Binding port 0 makes the OS pick a free port, which is released again for HttpListener.
        var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string latest = "99.0.0.0", asked = null;
        var http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + port + "/mom10/");
        http.Start();
        // A background thread answers each request with the bytes of latest and records the path
        // asked for; after http.Stop, GetContext throws and the loop ends.
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    var c = http.GetContext();
                    asked = c.Request.Url.AbsolutePath;
                    byte[] b = Encoding.ASCII.GetBytes(latest);
                    c.Response.OutputStream.Write(b, 0, b.Length);
                    c.Response.Close();
                }
            }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
        try
        {
            m.writeIniString("Setup", "ServerURL", "http://127.0.0.1:" + port + "/mom10/");
            // No turns down the offer to update.
            Assert.StartsWith("新しいバージョン 99.0.0.0 があります。", Message(() => Click("mnuUpdate"), DialogResult.No));
            Assert.Equal("/mom10/version.txt", asked);
            // The app's own version counts as up to date.
            latest = M10.GetAppVersion();
            Assert.Equal("最新のバージョンです。", Message(() => Click("mnuUpdate")));
        }
        finally { http.Stop(); }
        // Once the listener is stopped, the request fails and the error message is shown.
        Assert.Equal("更新情報を取得できませんでした。", Message(() => Click("mnuUpdate")));
    }

    [Fact]
    public void UserRegistrationOnATrialIsRefused()
    {
        Assert.Equal("体験版では登録できません。", Message(() => Click("mnuUserRegst")));
        Assert.Equal("", M10.GetLicenseSerial());
        // With RegstCheck at 2 the menu reports the user as registered; the value is set back to 0
        // afterwards.
        m.writeIniNum("Guide", "RegstCheck", 2);
        Assert.Equal("登録済みです。", Message(() => Click("mnuUserRegst")));
        m.writeIniNum("Guide", "RegstCheck", 0);
    }
}
