/*
 * Exercises the statement import window on a fresh ledger with one extra bank account, one source
 * type per test: CSV through a named column template, OFX, a chat talk history, and two card reads
 * taken from a text file named by an environment variable. The constructor creates and opens the
 * ledger and runs the main window's private datawakeup so menu and toolbar handlers work against
 * it; that window lives on in M10.frmmaster across tests. Handlers that open modal windows block
 * until they close, so the dialogs are driven from a UI-thread timer (OnDialog, NextMessage).
 * Results are read back as balances and kakei rows.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using mom10;
using Xunit;

// Importing statements: CSV through a column template, OFX, a LINE talk history and a FeliCa card read
// through the reader stand-in (MOM10_FELICA_CARD). Each test works on a new ledger made from the template.
public class ImportTests : IDisposable
{
    readonly M10data m;
    readonly itemBank bank;
    /// <summary>
    /// A temp folder per test instance for the files written by File.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "mom10imp" + Guid.NewGuid().ToString("N"));

    public ImportTests()
    {
        M10.m10d = m = new M10data();
        // The main window is created once per process and shared; datawakeup below points it at
        // each new ledger.
        if (M10.frmmaster == null) M10.frmmaster = new frmMain();
        Directory.CreateDirectory(dir);
        string name = "ip" + Guid.NewGuid().ToString("N");
        // The test expects CreateDB to return false and OpenDB true.
        Assert.False(m.CreateDB(name, m.GetDataTemplate().DocumentElement));
        Assert.True(m.OpenDB(name));
        bank = m.InsertBank("みどり銀行", "みどり", itemBank.Btype.BANK, 1);
        typeof(frmMain).GetMethod("datawakeup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(M10.frmmaster, new object[] { false });    // the main window on this ledger, as when it is opened
    }

    public void Dispose()
    {
        // Cleared so a later test does not read this test's card file.
        Environment.SetEnvironmentVariable("MOM10_FELICA_CARD", null);
        // Every form but the shared main window is closed.
        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !(f is frmMain)).ToArray()) f.Close();
        m.CloseDB(true);
    }

    static void Menu(string handler) { typeof(frmMain).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(M10.frmmaster, new object[] { null, EventArgs.Empty }); }
    static T Find<T>(Control f, string name) where T : Control { return (T)f.Controls.Find(name, true)[0]; }
    static void Click(Control f, string button) { Find<Button>(f, button).PerformClick(); }
    /// <summary>
    /// The encoding matters: the CSV is written in code page 932 in one test, the talk history with
    /// a byte-order mark.
    /// </summary>
    string File(string name, string text, Encoding enc) { string p = Path.Combine(dir, name); System.IO.File.WriteAllText(p, text, enc); return p; }
    /// <summary>
    /// Balance of account b at the end of day d: getTotal is asked at the next day, keyed by the
    /// account number times 8.
    /// </summary>
    long Zan(int b, DateTime d) { return m.getTotal(d.AddDays(1), b * 8); }
    int Entries() { return m.GetTableValue("SELECT Count(*) FROM kakei"); }

    static frmImport Open(string tag, itemBank into)
    {
        var f = new frmImport(tag);
        f.Show();
        // The combo holds itemBank objects, so the target is matched by account number; First
        // throws if it is not listed.
        if (into != null) { var c = Find<ComboBox>(f, "cmbBank"); c.SelectedItem = c.Items.Cast<itemBank>().First(b => b.bank == into.bank); }
        return f;
    }

    /// <summary>
    /// Finds a grid row by memo; throws when none matches.
    /// </summary>
    static DataGridViewRow Row(frmImport f, string memo) { return Find<DataGridView>(f, "dgvImport").Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["cMemo"].Value == memo); }
    /// <summary>
    /// Memos of the rows whose status reads 取込済, in grid order.
    /// </summary>
    static string[] Done(frmImport f) { return Find<DataGridView>(f, "dgvImport").Rows.Cast<DataGridViewRow>().Where(r => (string)r.Cells["cStat"].Value == "取込済").Select(r => (string)r.Cells["cMemo"].Value).ToArray(); }

    // Runs act on the next modal dialog of type T once it shows (and is ready); it is closed with OK if act leaves it open.
    static void OnDialog<T>(Action<T> act, Func<T, bool> ready = null) where T : Form
    {
        var t = new Timer { Interval = 100 };
        t.Tick += (s, e) =>
        {
            // ready lets a test wait until the dialog has filled its grid, not only until it
            // shows.
            T d = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Modal && f.Visible && (ready == null || ready(f)));
            if (d == null) return;
            // Stopped before act runs so nothing act opens is picked up by a later tick.
            t.Stop(); t.Dispose();
            act(d);
            // When act neither closed the dialog nor set a result, OK is set to end its modal
            // loop.
            if (d.Visible && d.DialogResult == DialogResult.None) d.DialogResult = DialogResult.OK;
        };
        t.Start();
    }

    // The text of the next message box, answered OK.
    static string NextMessage(Action show)
    {
        string text = null;
        var t = new Timer { Interval = 100 };
        t.Tick += (s, e) =>
        {
            // The message box is found by its internal type name and its text read from a private
            // field, both internals of Windows Forms.
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && f.GetType().Name == "MessageBoxForm");
            if (box == null) return;
            t.Stop(); t.Dispose();
            text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            box.DialogResult = DialogResult.OK;
        };
        t.Start();
        show();
        // Waits up to 50 × 100 ms; returns null when no box appeared, so the caller's assertion
        // fails instead of hanging.
        for (int i = 0; text == null && i < 50; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
        return text;
    }

    // Statements are dated from today on: entries before the ledger's start day are counted on that day.
    static readonly DateTime d0 = DateTime.Today;
    /// <summary>
    /// InvariantCulture keeps the slashes and digits as written on any machine culture.
    /// </summary>
    static string D(int n, string f) { return d0.AddDays(n).ToString(f, System.Globalization.CultureInfo.InvariantCulture); }
    /// <summary>
    /// The weekday character is picked by DayOfWeek, with Sunday as 0.
    /// </summary>
    static string Day(int n) { return D(n, "yyyy/MM/dd") + "(" + "日月火水木金土"[(int)d0.AddDays(n).DayOfWeek] + ")"; }

    /// <summary>
    /// A withdrawal of 5,000 quoted because of its comma on day 0, a deposit of 200000 on day 1
    /// dated without leading zeros, and an ATM withdrawal of 10000 on day 2.
    /// </summary>
    static readonly string Csv = "日付,摘要,お引出し,お預入れ,残高\r\n" + D(0, "yyyy/MM/dd") + ",デンキ,\"5,000\",,95000\r\n"
        + D(1, "yyyy/M/d") + ",キユウヨ,,200000,295000\r\n" + D(2, "yyyy/MM/dd") + ",ATM,10000,,285000\r\n";

    [Fact]
    public void BankCsvThroughASavedColumnTemplateBooksTheChosenLinesOnce()
    {
        var f = Open("CSV", bank);
        // btnTemplate saves this column list under the name typed into the input box answered
        // below.
        Find<TextBox>(f, "txtTemplate").Text = "1,2,3,4,1";
        OnDialog<frmInputBox>(d => { d.Controls.OfType<TextBox>().First().Text = "みどり"; d.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick(); });
        Click(f, "btnTemplate");
        f.Close();

        f = Open("CSV", bank);      // the saved template is offered in a new window
        Assert.Equal("みどり", Find<ComboBox>(f, "cmbTemplate").Text);
        Assert.Equal("1,2,3,4,1", Find<TextBox>(f, "txtTemplate").Text);
        string csv = File("meisai.csv", Csv, Encoding.GetEncoding(932));
        Assert.True(f.ReadFile(csv));
        Row(f, "ATM").Cells["cChk"].Value = false;
        Row(f, "デンキ").Cells["cKomoku"].Value = "水道光熱費";
        Row(f, "デンキ").Cells["cUtiwake"].Value = "電気";
        // The salary line gets 給料 proposed from its memo without being set.
        Assert.Equal("給料", Row(f, "キユウヨ").Cells["cKomoku"].Value);
        Click(f, "btnImport");

        // ATM was unchecked, so two entries: 0 - 5000 + 200000 = 195000 on day 2.
        Assert.Equal(2, Entries());
        Assert.Equal(195000, Zan(bank.bank, d0.AddDays(2)));
        Assert.Equal(5000, m.DBExec("SELECT money FROM kakei WHERE komoku=" + m.getKomoku("水道光熱費").komoku + " AND utiwake='電気' AND bank=" + bank.bank));
        f.Close();

        f = Open("CSV", bank);      // read again: the booked lines are marked and are not booked twice
        Assert.True(f.ReadFile(csv));
        Assert.Equal(new[] { "デンキ", "キユウヨ" }, Done(f));
        // Importing again adds only the unmarked ATM line: 3 entries and 195000 - 10000 = 185000.
        Click(f, "btnImport");
        Assert.Equal(3, Entries());
        Assert.Equal(185000, Zan(bank.bank, d0.AddDays(2)));
    }

    /// <summary>
    /// SGML-style OFX with unclosed leaf tags: a debit of -3200 on day 0 and a credit of 150000.00
    /// with a memo on day 1.
    /// </summary>
    static readonly string Ofx = "OFXHEADER:100\r\nDATA:OFXSGML\r\n\r\n<OFX><BANKMSGSRSV1><STMTTRNRS><STMTRS><CURDEF>JPY<BANKACCTFROM><BANKID>0001<BRANCHID>123<ACCTID>7654321<ACCTTYPE>SAVINGS</BANKACCTFROM>\r\n"
        + "<BANKTRANLIST><DTSTART>" + D(0, "yyyyMMdd") + "<DTEND>" + D(1, "yyyyMMdd") + "\r\n"
        + "<STMTTRN><TRNTYPE>DEBIT<DTPOSTED>" + D(0, "yyyyMMdd") + "000000[+9:JST]<TRNAMT>-3200<FITID>A001<NAME>スイドウ</STMTTRN>\r\n"
        + "<STMTTRN><TRNTYPE>CREDIT<DTPOSTED>" + D(1, "yyyyMMdd") + "<TRNAMT>150000.00<FITID>A002<NAME>キユウヨ<MEMO>3月分</STMTTRN>\r\n"
        + "</BANKTRANLIST></STMTRS></STMTTRNRS></BANKMSGSRSV1></OFX>\r\n";

    [Fact]
    public void OfxStatementMarksTheLinesAlreadyImportedAndKeepsItsAccount()
    {
        string ofx = File("stmt.ofx", Ofx, new UTF8Encoding(false));
        // Armed before the menu handler, which opens the import window modally.
        OnDialog<frmImport>(d =>      // from the Import menu, into the bank (the first bank account is offered)
        {
            d.ReadFile(ofx);
            Row(d, "キユウヨ").Cells["cChk"].Value = false;
            Click(d, "btnImport");
            d.Close();
        });
        Menu("mnuOfxImport_Click");
        // Only the debit was booked, leaving -3200.
        Assert.Equal(-3200, Zan(bank.bank, d0.AddDays(2)));

        // Opened with cash selected, yet the statement's account number brings back the bank
        // account it was first read into.
        var f = Open("OFX", m.getBank(m.GenkinNo));     // the account the statement was read into is taken again
        Assert.True(f.ReadFile(ofx));
        Assert.Equal(new[] { "スイドウ" }, Done(f));
        Assert.Equal(bank.bank, ((itemBank)Find<ComboBox>(f, "cmbBank").SelectedItem).bank);
        // The MEMO of the stored line is kept as its comment.
        Assert.Equal("3月分", m.GetOfxTable("", "7654321", d0, true).Rows.Cast<System.Data.DataRow>().Single()["comment"]);
        Click(f, "btnImport");
        // This import books only the credit: -3200 + 150000 = 146800, two entries in all.
        Assert.Equal(146800, Zan(bank.bank, d0.AddDays(2)));
        Assert.Equal(2, Entries());
    }

    [Fact]
    public void LineTalkHistoryBooksMessagesWithAnAmountIntoCash()
    {
        // Three messages over two days; the middle one has no amount.
        string talk = File("talk.txt", "[LINE] 家計メモのトーク履歴\r\n保存日時：" + D(1, "yyyy/MM/dd") + " 21:00\r\n\r\n" + Day(0) + "\r\n12:05\tはなこ\tランチ 850円\r\n"
            + "12:30\tはなこ\tおやすみ\r\n" + Day(1) + "\r\n09:00\tはなこ\tおこづかい +3,000\r\n", new UTF8Encoding(true));
        long before = Zan(m.GenkinNo, d0.AddDays(1));
        int into = 0;
        string[] memos = null;
        OnDialog<frmImport>(f =>      // from the toolbar
        {
            // The window opened from this toolbar offers cash as its account.
            into = ((itemBank)Find<ComboBox>(f, "cmbBank").SelectedItem).bank;
            f.ReadFile(talk);
            memos = Find<DataGridView>(f, "dgvImport").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["cMemo"].Value).ToArray();
            Click(f, "btnImport");
            f.Close();
        });
        Menu("tbLine_Click");
        Assert.Equal(m.GenkinNo, into);
        // Only messages with an amount become rows, and the memo keeps the text before the amount.
        Assert.Equal(new[] { "ランチ", "おこづかい" }, memos);
        // The +3,000 is income and 850円 an expense: before - 850 + 3000 = before + 2150.
        Assert.Equal(before + 2150, Zan(m.GenkinNo, d0.AddDays(1)));
        Assert.Equal(850, m.DBExec("SELECT money FROM kakei WHERE memo='ランチ' AND iday=" + d0.ToOADate()));
    }

    // A Suica with three history lines, newest first (IDm 0102030405060708, balance 1,800 yen): 東京→新橋 -200 on
    // day 2, a charge of 1,000 at 東京 on day 1, 有楽町→東京 -170 on day 0; block 3 holds only the balance before that.
    // A record's date is 7 bits of year - 2000, 4 of month, 5 of day.
    static string SuicaDay(int n) { DateTime d = d0.AddDays(n); return ((d.Year - 2000) * 512 + d.Month * 32 + d.Day).ToString("X4"); }
    static readonly string Card = "idm 0102030405060708\nsystem 0003\n008B 0 00000000000000000000000807000000\n"
        + "090F 0 16010000" + SuicaDay(2) + "250A250C080700000300\n090F 1 08020000" + SuicaDay(1) + "250A0000D00700000200\n"
        + "090F 2 16010000" + SuicaDay(0) + "250B250AE80300000100\n090F 3 00000000000000000000920400000000\n1808 0 00000000000000000000000000000000\n";

    [Fact]
    public void TransitCardFromTheToolbarRegistersItsEmoneyAccountAndBooksItsHistory()
    {
        // The card import reads the card from the file this variable names; Dispose clears it.
        Environment.SetEnvironmentVariable("MOM10_FELICA_CARD", File("suica.txt", Card, Encoding.ASCII));
        int kotsu = m.getKomoku("交通費").komoku;
        string[] memos = null;
        OnDialog<frmImport>(f =>
        {
            memos = Find<DataGridView>(f, "dgvImport").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["cMemo"].Value + "/" + r.Cells["cMoney"].Value).ToArray();
            foreach (DataGridViewRow r in Find<DataGridView>(f, "dgvImport").Rows)
                if ((string)r.Cells["cMemo"].Value == "乗車賃") r.Cells["cKomoku"].Value = "交通費";
            Click(f, "btnImport");
            f.Close();
        }, f => Find<DataGridView>(f, "dgvImport").Rows.Count > 0);
        Menu("tbFelica_Click");

        // Rows come oldest first although the card lists newest first, and amounts carry thousands
        // separators.
        Assert.Equal(new[] { "乗車賃/-170", "チャージ/1,000", "乗車賃/-200" }, memos);
        itemBank suica = m.getBankList(itemBank.SelectBtype.EMONEY).Single();
        Assert.Equal("Suica", suica.bankname2);
        // The new account starts on the oldest history day and ends at the card's balance of 1800.
        Assert.Equal(d0, suica.startday);
        Assert.Equal(1800, Zan(suica.bank, d0.AddDays(2)));
        Assert.Equal(suica.bank, m.GetFelica("0102030405060708").bank);
        var sub = (C1.Win.C1FlexGrid.C1FlexGrid)typeof(frmMain).GetField("fgSub", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(M10.frmmaster);
        // The main window's side grid lists the new account right after import, without a reload.
        Assert.Contains(Enumerable.Range(0, sub.Rows.Count), r => (sub.Rows[r].UserData as itemBank)?.bank == suica.bank);    // its balance row at once
        Assert.Equal(1, m.DBExec("SELECT Count(*) FROM kakei WHERE comment='東京～新橋' AND shop='JR東日本' AND komoku=" + kotsu));

        // read again from the menu: the same account, every line marked
        string[] done = null;
        // Reading the same card again from the menu marks all three lines, makes no second account
        // and adds no entries.
        OnDialog<frmImport>(f => { done = Done(f); f.Close(); }, f => Find<DataGridView>(f, "dgvImport").Rows.Count > 0);
        Menu("mnuFelica_Click");
        Assert.Equal(3, done.Length);
        Assert.Single(m.getBankList(itemBank.SelectBtype.EMONEY));
        Assert.Equal(3, Entries());
    }

    // An Edy history record: type (0x20 charge, 0x02 payment), serial, day since 2000-01-01 (x 2), amount and balance after it.
    static string Edy(string type, int serial, int n, int amount, int remain) { return type + "00" + serial.ToString("X4") + ((d0.AddDays(n) - new DateTime(2000, 1, 1)).Days * 2).ToString("X4") + "0000" + amount.ToString("X8") + remain.ToString("X8"); }

    [Fact]
    public void EdyCardBooksItsChargeInAndItsPaymentsOut()
    {
        // A charge of 5000 on day 0 and payments of 1200 and 800 on days 1 and 2, serials 1 to 3.
        Environment.SetEnvironmentVariable("MOM10_FELICA_CARD", File("edy.txt", "system FE00\n110B 0 00000123456789ABCDEF000000000000\n1317 0 B80B0000000000000000000000000000\n170F 0 "
            + Edy("02", 3, 2, 800, 3000) + "\n170F 1 " + Edy("02", 2, 1, 1200, 3800) + "\n170F 2 " + Edy("20", 1, 0, 5000, 5000) + "\n", Encoding.ASCII));
        string[] money = null;
        OnDialog<frmImport>(f =>
        {
            money = Find<DataGridView>(f, "dgvImport").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["cMoney"].Value).ToArray();
            Click(f, "btnImport");
            f.Close();
        }, f => Find<DataGridView>(f, "dgvImport").Rows.Count > 0);
        Menu("tbFelica_Click");

        // The charge is positive, payments negative, oldest first.
        Assert.Equal(new[] { "5,000", "-1,200", "-800" }, money);
        itemBank edy = m.getBankList(itemBank.SelectBtype.EMONEY).Single();
        // With starting money 0 the balance is 5000 - 1200 - 800 = 3000.
        Assert.Equal(0, edy.startmoney);
        Assert.Equal(3000, Zan(edy.bank, d0.AddDays(2)));             // the card's own balance
    }

    [Fact]
    public void NoReaderAndFilesOfTheWrongKindAreRefusedWithTheirMessage()
    {
        string csv = File("meisai.csv", Csv, Encoding.UTF8);
        // Each refused file shows one message and ReadFile returns false.
        Assert.Equal("OFXファイルではありません。", NextMessage(() => Assert.False(Open("OFX", bank).ReadFile(csv))));
        Assert.Equal("LINEのトーク履歴ファイルではありません。", NextMessage(() => Assert.False(Open("LINE", null).ReadFile(csv))));
        var f = Open("CSV", bank);
        Find<TextBox>(f, "txtTemplate").Text = "2,1,3,4,1";
        // With the columns listed as 2,1,3,4,1 the same file no longer fits the template.
        Assert.Equal("CSVファイルの内容が列の指定と合いません。", NextMessage(() => Assert.False(f.ReadFile(csv))));
        // Only the start of the no-reader message is compared.
        Assert.StartsWith("FeliCaリーダーが使えません。", NextMessage(() => Open("FeliCa", null).Refresh()));
        // No refused read leaves rows in kakeiimport.
        Assert.Equal(0, m.GetTableValue("SELECT Count(*) FROM kakeiimport"));
    }
}
