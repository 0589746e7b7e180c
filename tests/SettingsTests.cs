/*
 * Drives the settings window on a fresh ledger made from the template in a temp folder, calling
 * frmSystem's private fields and handlers through reflection and checking each tab's effect on the
 * stored data. The constructor builds the ledger, makes a new main window the global frmmaster
 * through datawakeup, and starts a timer that answers modal dialogs from the message loop. Message
 * boxes are recorded and answered OK; any other modal dialog goes to the per-test dialog delegate
 * and is cancelled when that returns false. Open shows the window modeless on one tab. Reopen
 * reloads the ledger from disk, so assertions read what was persisted rather than what is cached.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using mom10;
using Xunit;

// The settings window: each tab's jobs through frmSystem's own handlers, on a ledger made from the template.
public class SettingsTests : IDisposable
{
    /// <summary>
    /// A new folder per test instance under the temp path, so ledgers never collide between tests;
    /// the trailing backslash keeps it read as a folder path rather than a ledger name.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "mom10set" + Guid.NewGuid().ToString("N")) + "\\";
    /// <summary>
    /// Captions of message boxes in the order they appeared; tests count them to tell whether a
    /// refusal or a question was shown.
    /// </summary>
    readonly List<string> messages = new List<string>();
    /// <summary>
    /// A Windows Forms timer ticks on the UI thread whenever a message loop pumps, including the
    /// loop inside a modal dialog, so it can answer dialogs that block a handler call.
    /// </summary>
    readonly Timer timer = new Timer { Interval = 100 };
    /// <summary>
    /// The default returns false, so any dialog a test does not expect is cancelled.
    /// </summary>
    Func<Form, bool> dialog = f => false;       // answers a modal dialog other than a message box
    frmSystem fs;
    frmMain main;
    /// <summary>
    /// Kept so Dispose can put back the global main window that other test classes see.
    /// </summary>
    readonly frmMain master = M10.frmmaster;

    public SettingsTests()
    {
        M10.m10d = new M10data();
        M10.m10d.setDataFolder(dir);
        // CreateDB is expected to return false here when the ledger is made from the template's
        // document element.
        Assert.False(M10.m10d.CreateDB("設定", M10.m10d.GetDataTemplate().DocumentElement));
        main = new frmMain();                       // the main window on the ledger, as datawakeup builds it
        M10.frmmaster = main;
        // The lookup uses Any because datawakeup is not public; false is passed as its only
        // argument.
        typeof(frmMain).GetMethod("datawakeup", Any).Invoke(main, new object[] { false });
        // Forms already answered, so a dialog still visible on the next tick is not answered
        // twice.
        var done = new HashSet<Form>();
        timer.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                // Skips modeless windows such as the settings window itself (shown with Show),
                // hidden forms and forms already handled.
                if (!f.Modal || !f.Visible || !done.Add(f)) continue;
                // answered from the message loop: an answer may open a message box, and the timer does not tick inside its handler
                if (f.GetType().Name == "MessageBoxForm") { messages.Add(f.Text); f.BeginInvoke(new Action(() => f.DialogResult = DialogResult.OK)); }
                else f.BeginInvoke(new Action(() => { if (!dialog(f)) f.DialogResult = DialogResult.Cancel; }));
            }
        };
        // Started before any test runs, so dialogs opened by handler calls are answered while
        // those calls block in ShowDialog.
        timer.Start();
    }

    public void Dispose()
    {
        // The timer goes first so nothing is answered while windows are torn down.
        timer.Dispose();
        // The settings window is owned by main, so it is disposed before main.
        fs?.Dispose();
        // Cleared so later message boxes do not try to sit on a disposed window.
        M10.LastForm = null;
        main.Dispose();
        M10.frmmaster = master;
        // The ledger is closed only after the global main window is restored.
        M10.m10d.CloseDB(true);
    }

    /// <summary>
    /// Includes non-public members, since the tests reach private fields and handlers of frmSystem.
    /// </summary>
    const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
    /// <summary>
    /// Reads a field of the open settings window by name; a misspelt name makes GetField return
    /// null and the call throws.
    /// </summary>
    T Get<T>(string name) => (T)typeof(frmSystem).GetField(name, Any).GetValue(fs);
    /// <summary>
    /// The overload is chosen by the runtime types of the arguments, so Call("MoveBank", n + 1, n)
    /// finds a method taking two ints; a null argument cannot be passed because GetType is called
    /// on it.
    /// </summary>
    object Call(string name, params object[] args) => typeof(frmSystem).GetMethod(name, Any, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(fs, args);
    /// <summary>
    /// Event handlers get a null sender, so only handlers that ignore the sender can be driven this
    /// way.
    /// </summary>
    void Handler(string name, object e) => typeof(frmSystem).GetMethod(name, Any).Invoke(fs, new object[] { null, e });
    /// <summary>
    /// Controls.Find searches nested controls and the first match is used; no match throws
    /// IndexOutOfRangeException.
    /// </summary>
    static void Type(Form f, string box, string text) { f.Controls.Find(box, true)[0].Text = text; }
    static void Click(Form f, string button) { ((Button)f.Controls.Find(button, true)[0]).PerformClick(); }

    // Opens the window on a tab as the Settings menu does (M10.frmSystemOpen), but modeless.
    void Open(frmSystem.Tab tab)
    {
        fs = new frmSystem();
        // The tab is chosen before Show, so the window loads already on it.
        fs.SetTabPage(tab, 0);
        M10.LastForm = fs;                          // as M10.ShowDialog sets it: message boxes sit on the window
        fs.Show(main);
        // Lets Load and the first paint run before the test touches controls.
        Application.DoEvents();
    }

    void Reopen()
    {
        // The window is disposed and not reopened; a test that calls Reopen only reads the data
        // afterwards.
        fs.Dispose();
        M10.m10d.CloseDB(true);
        // A new M10data on the same folder reads the ledger file afresh, so values cached in the
        // old object cannot make an assertion pass.
        M10.m10d = new M10data();
        M10.m10d.setDataFolder(dir);
        M10.m10d.OpenDB("設定");
    }

    [Fact]
    public void DataTabStartDateTaxAndBackupAreKeptAtNextStart()
    {
        Open(frmSystem.Tab.Data);
        Get<C1.Win.C1Input.C1DateEdit>("dteStartday").Value = new DateTime(2024, 4, 1);
        Get<zNumeric>("nmeTax1").Value = 8;
        var backup = Get<CheckBox>("chkAutoBackup");
        // Flipped from whatever the template holds, so the test does not depend on the default.
        backup.Checked = !backup.Checked;
        bool on = backup.Checked;
        // set_para returns true when the tab's values are accepted and written.
        Assert.True((bool)Call("set_para"));
        Reopen();
        Assert.Equal(new DateTime(2024, 4, 1), M10.m10d.Startdate);
        Assert.Equal(0.08, M10.m10d.Tax1, 3);
        Assert.Equal(on, M10.m10d.AutoBackup);
    }

    [Fact]
    public void EarlierStartDateAddsThatMonthsPeriodBesideTheStartCash()
    {
        Open(frmSystem.Tab.Data);
        // One month before the current start date, so a new month row appears ahead of the
        // existing ones.
        DateTime d = M10.m10d.Startdate.AddMonths(-1);
        Assert.False(Get<zNumeric>("nmeStartMoney").Bounds.IntersectsWith(Get<C1.Win.C1Input.C1DateEdit>("dteStartday").Bounds));    // both fields seen
        Get<C1.Win.C1Input.C1DateEdit>("dteStartday").Value = d;
        // The closing-day grid follows the date field at once, before anything is saved.
        Assert.Equal(d, Get<SheetView>("sssCutday").Cells[0, 1].Value);
        Reopen();
        // Closing days are stored as OLE Automation day numbers, so both sides are compared as
        // doubles.
        Assert.Equal(d.ToOADate(), Convert.ToDouble(M10.m10d.getCutdayTable2().Rows[0]["cutday"]));
    }

    [Fact]
    public void ClosingDayOfAMonthIsChanged()
    {
        Open(frmSystem.Tab.Data);
        var s = Get<SheetView>("sssCutday");                        // row 0 is the start date, row 1 its month
        // day is the 25th of the start month; for a start of 1 April it is 25 April.
        DateTime m1 = M10.m10d.Startdate, day = new DateTime(m1.Year, m1.Month, 25);
        s.Cells[2, 1].Value = day;                                  // the next month starts on the 25th ...
        // The message box is answered OK, which is not Yes, so only this one month changes.
        Handler("ssCutday_Change", new ChangeEventArgs(null, 2, 1));  // ... only this once (the question is not answered Yes)
        // The row before ends on the day before the new start: a start on the 25th makes its end
        // the 24th.
        Assert.Equal(day.AddDays(-1), s.Cells[1, 2].Value);
        Reopen();
        DataTable t = M10.m10d.getCutdayTable2();
        Assert.Equal(day.ToOADate(), Convert.ToDouble(t.Rows[2]["cutday"]));
        // The following row keeps its regular date two months after the start, which shows the
        // change did not spread.
        Assert.Equal(m1.AddMonths(2).ToOADate(), Convert.ToDouble(t.Rows[3]["cutday"]));
    }

    [Fact]
    public void PasswordIsSetWithHintAfterConfirmation()
    {
        Open(frmSystem.Tab.Data);
        Get<TextBox>("txtPass").Text = "abc";
        // Returning true keeps the timer from cancelling frmPassHint; the dialog fills the
        // confirmation and both hint fields, then presses OK.
        dialog = f => { if (!(f is frmPassHint)) return false; Type(f, "txtConfirm", "abc"); Type(f, "txtHint", "猫の名前"); Type(f, "txtHintA", "たま"); Click(f, "btnOK"); return true; };
        Assert.True((bool)Call("set_para"));
        // GetPassword(true) is read straight after set_para, without Reopen.
        Assert.Equal("abc", M10.m10d.GetPassword(true));
        Assert.Equal("猫の名前", M10.m10d.getDefStr("passwordhint"));
        Assert.Equal("たま", M10.m10d.getDefStr("passwordhintA"));
    }

    [Fact]
    public void PasswordWhoseConfirmationDiffersIsRefused()
    {
        Open(frmSystem.Tab.Data);
        Get<TextBox>("txtPass").Text = "abc";
        dialog = f =>
        {
            if (!(f is frmPassHint)) return false;
            Type(f, "txtConfirm", "abd");
            Click(f, "btnOK");                      // refused with a message; the dialog stays
            // Cancelled only if the refusal left the dialog open, so set_para can return.
            if (f.Visible) f.DialogResult = DialogResult.Cancel;
            return true;
        };
        Assert.False((bool)Call("set_para"));
        // Exactly one message: the refusal of the mismatched confirmation.
        Assert.Single(messages);
        // The template ledger has no password, and the refused one was not stored.
        Assert.Equal("", M10.m10d.GetPassword(true));
    }

    /// <summary>
    /// Rows whose Tag is not an itemKomoku, such as blank rows, are skipped; no match throws
    /// InvalidOperationException.
    /// </summary>
    int Row(SheetView s, Func<itemKomoku, bool> which) => Enumerable.Range(0, s.Rows.Count).First(r => s.Rows[r].Tag is itemKomoku k && which(k));

    [Fact]
    public void CategoryIsAddedRenamedMovedAndDeletedWithItsItems()
    {
        Open(frmSystem.Tab.Komoku);
        var ss = Get<FpSpread>("ssKomoku");
        var s = ss.ActiveSheet;
        void Edit(string name) { if (!ss.EditMode) ss.EditMode = true; ss.EditingControl.Text = name; ss.EditMode = false; }     // typed, then Enter
        // The active cell is put on the expense row whose komoku2 is 0, so btnAdd inserts the new
        // category beside it.
        s.SetActiveCell(Row(s, k => k.ctype == itemKomoku.Ctype.EXPENSE && k.komoku2 == 0), 1);
        Handler("btnAdd_Click", EventArgs.Empty);                       // a new row, in edit
        int r = s.ActiveRowIndex;
        Edit("趣味");
        // editcancel stays false when the typed name is accepted and saved.
        Assert.False(Get<bool>("editcancel"));
        int id = M10.m10d.getKomoku("趣味", 0).komoku;
        Assert.NotEqual(0, id);
        Edit(((itemKomoku)s.Rows[r + 1].Tag).komokuname);              // a name already used: refused
        Assert.True(Get<bool>("editcancel"));
        Assert.Equal("趣味", M10.m10d.getKomoku(id).komokuname);
        // The valid name is typed again so the row holds an accepted value before it is moved.
        Edit("趣味");
        int before = M10.m10d.getKomoku(id).dsprow;
        Handler("btnDown_Click", EventArgs.Empty);
        // Moving down raises dsprow, the stored display order.
        Assert.True(M10.m10d.getKomoku(id).dsprow > before);
        // A sub-item and a memo are added under the category so the delete can be checked to take
        // them with it.
        M10.m10d.InsertUtiwake(id, "本", false, 1);
        M10.m10d.InsertMemo(id, "新刊", 1);
        s.SetActiveCell(Row(s, k => k.komoku == id), 1);
        Handler("btnDel_Click", EventArgs.Empty);                       // confirmed OK
        Assert.Equal(0, M10.m10d.getKomoku("趣味", 0).komoku);
        Assert.Empty(M10.m10d.getUtiwakeList(id));
        Assert.Empty(M10.m10d.getMemoList(id));
    }

    [Fact]
    public void SubItemRenamedAfterARefusedNameAsksAboutTheEntriesUnderItsOldName()
    {
        // The first expense category from the template, which gets two sub-items and one entry.
        int id = M10.m10d.getKomokuList(0, itemKomoku.Ctype.EXPENSE)[0].komoku;
        M10.m10d.InsertUtiwake(id, "本", false, 1);
        M10.m10d.InsertUtiwake(id, "雑誌", false, 2);
        // An entry booked under 本, so renaming that sub-item raises a question about its entries.
        M10.m10d.WriteKakei(new itemKakei { iday = DateTime.Today, cday = DateTime.Today, komoku = id, utiwake = "本", money = 500, bank = M10.m10d.GenkinNo });
        Open(frmSystem.Tab.Komoku);
        var k = Get<FpSpread>("ssKomoku").ActiveSheet;
        k.SetActiveCell(Row(k, i => i.komoku == id), 1);
        // Fills the sub-item grid ssUtiwake for the active category.
        Call("komoku_detail");
        var ss = Get<FpSpread>("ssUtiwake");
        void Edit(string name) { if (!ss.EditMode) ss.EditMode = true; ss.EditingControl.Text = name; ss.EditMode = false; }
        // Only the first 30 rows are searched; if 本 is not among them this throws.
        ss.ActiveSheet.SetActiveCell(Enumerable.Range(0, 30).First(r => ss.ActiveSheet.Cells[r, 1].Text == "本"), 1);
        Edit("雑誌");                                   // a name already used: refused
        Edit("書籍");
        // A single message means the refused duplicate name showed no message box, only the
        // question did.
        Assert.Single(messages);                        // asked whether the entries under 本 follow: No
        Assert.Equal("書籍", ss.ActiveSheet.Cells[ss.ActiveSheet.ActiveRowIndex, 1].Text);
    }

    void NewBank(SheetView s, int r, string name, long money)
    {
        s.SetActiveCell(r, 1);
        // Column 0 is the enabled check, 1 the short name, 3 the start date and 4 the starting
        // balance.
        s.Cells[r, 0].Value = true;
        s.Cells[r, 1].Value = name;
        s.Cells[r, 3].Value = new DateTime(2024, 1, 1);
        s.Cells[r, 4].Value = money;
        Assert.False((bool)Call("ss_OriginalValidate", s, 0));
    }

    [Fact]
    public void BankAccountIsAddedHiddenAndReordered()
    {
        Open(frmSystem.Tab.Bank);
        var s = Get<SheetView>("sssBank");
        // The first empty row, where new accounts are appended.
        int n = s.NonEmptyRowCount;
        NewBank(s, n, "みずほ銀行", 10000);
        NewBank(s, n + 1, "ゆうちょ", 500);
        s.SetActiveCell(n + 2, 1);
        s.Cells[n + 2, 1].Value = "みずほ銀行";                           // same short name
        Assert.True((bool)Call("ss_OriginalValidate", s, 0));
        // The refused name is cleared so that row is not saved later.
        s.Cells[n + 2, 1].Value = null;
        itemBank b = M10.m10d.getBank("みずほ銀行");
        Assert.Equal(10000, b.startmoney);
        s.SetActiveCell(n, 0);
        s.Cells[n, 0].Value = false;
        // Unchecking column 0 takes effect only through ButtonClicked, which disables the account.
        Handler("ssBank_ButtonClicked", new EditorNotifyEventArgs(null, null, n, 0));
        Assert.False(M10.m10d.getBank(b.bank).enable);
        // Moves the second new account (row n + 1) into row n, ahead of the first.
        Call("MoveBank", n + 1, n);
        var names = M10.m10d.getBankList(itemBank.SelectBtype.BANK).Select(x => x.bankname2).ToList();
        Assert.True(names.IndexOf("ゆうちょ") < names.IndexOf("みずほ銀行"));
    }

    [Fact]
    public void CardIsAddedWithSettlementAccountAndClosingDay()
    {
        Open(frmSystem.Tab.Bank);
        var s = Get<SheetView>("sssBank");
        NewBank(s, s.NonEmptyRowCount, "三井住友", 0);
        int bank = M10.m10d.getBank("三井住友").bank;
        // The tab changes on the window already open; DoEvents lets the card grid fill.
        fs.SetTabPage(frmSystem.Tab.Card, 0);
        Application.DoEvents();
        var c = Get<SheetView>("sssCard");
        c.SetActiveCell(c.NonEmptyRowCount, 1);
        // Entering the empty row starts a new card in the detail fields.
        Handler("ssCard_EnterCell", new EnterCellEventArgs(null, c.ActiveRowIndex, 1));
        Get<ComboBox>("cmbCut").SelectedValue = 20;
        Get<TextBox>("txtCardName").Text = "楽天カード";
        Handler("txtCardName_Leave", EventArgs.Empty);                      // short name follows, the card is saved
        itemBank card = M10.m10d.getBank("楽天カード");
        Assert.Equal(itemBank.Btype.CARD, card.btype);
        Assert.Equal(20, card.cut);
        DataTable cb = M10.m10d.getCardBankTable(card.bank);
        // The first row of the card's account table names the account added above.
        Assert.Equal(bank, Convert.ToInt32(cb.Rows[0]["bank"]));
    }

    // The 品名 tab, once its background load has filled the grid.
    SheetView OpenItems()
    {
        // At most 100 waits of 50 ms, about 5 seconds; if the load is still running the grid is
        // returned as it stands.
        Open(frmSystem.Tab.Hinmei);
        var p = Get<ProgressBar>("progressBar6");
        for (int i = 0; i < 100 && p.Visible; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
        return Get<SheetView>("sssHinmei");
    }

    [Fact]
    public void ItemIsEditedSortedAndLabelled()
    {
        var s = OpenItems();
        int r = s.NonEmptyRowCount;
        s.Cells[r, 0].Text = "りんご";
        // Column 2 holds the category id, here the first expense category.
        s.Cells[r, 2].Value = M10.m10d.getKomokuList(0, itemKomoku.Ctype.EXPENSE)[0].komoku;
        Handler("ssHinmei_Change", new ChangeEventArgs(null, r, 0));
        Assert.Equal(1, M10.m10d.GetHinmeiTable("りんご").Rows.Count);
        Get<ComboBox>("cmbSort").SelectedIndex = 1;
        // Choosing sort index 1 stores 1 at once under the empty key.
        Assert.Equal(1, M10.m10d.getHinmeiSort(""));

        dialog = f =>
        {
            if (!(f is frmClassList)) return false;
            var tv = (TreeView)f.Controls.Find("tvLabel", true)[0];
            void Name(string name) { tv.Controls.OfType<TextBox>().Single().Text = name; tv.SelectedNode.EndEdit(false); }    // typed, then Enter
            Click(f, "btnAdd");
            Name("果物");
            Click(f, "btnAdd");
            Name("果物");                                                   // same name on the same level: refused
            Click(f, "btnClose");
            return true;
        };
        Handler("btnLabelEdit_Click", EventArgs.Empty);
        // Only one label of target 1 named 果物 exists, so the second, same-level one was refused.
        Assert.Equal(1, M10.m10d.GetLabelTable(1, "果物").Rows.Count);
    }

    [Fact]
    public void AnItemShowsItsClassNameOrNothingWithoutAClass()
    {
        // Gives a table with the Label table's columns to add a row to.
        DataTable t = M10.m10d.GetLabelTable(0, -1);
        DataRow l = t.NewRow();
        l["LabelTarget"] = 1; l["LabelName"] = "果物"; l["LabelColor"] = 0xff8080; l["LabelPos"] = 1; l["Label2"] = 0;
        t.Rows.Add(l);
        // UpdateDataTable returns the new label's id, used as the item's LabelID.
        int fruit = M10.m10d.UpdateDataTable(t, "Label");
        int komoku = M10.m10d.getKomokuList(0, itemKomoku.Ctype.EXPENSE)[0].komoku;
        M10.m10d.WriteHinmei(new itemHinmei { memo = "りんご", kana = "りんご", komoku = komoku, utiwake = "", LabelID = fruit, mday = DateTime.Today });
        // No LabelID is set on this item, so it has no class.
        M10.m10d.WriteHinmei(new itemHinmei { memo = "石けん", kana = "せっけん", komoku = komoku, utiwake = "", mday = DateTime.Today });
        var s = OpenItems();
        // Keyed by item name so the grid's row order does not matter; a repeated name would throw.
        var classes = Enumerable.Range(0, 2).ToDictionary(r => s.Cells[r, 0].Text, r => s.Cells[r, 1].Text);
        Assert.Equal("果物", classes["りんご"]);
        Assert.Equal("", classes["石けん"]);
    }

    [Fact]
    public void EnvironmentOptionsAndOwnHolidayAreSaved()
    {
        Open(frmSystem.Tab.Any);
        var bankIn = Get<CheckBox>("chkBankIn");
        bankIn.Checked = !bankIn.Checked;
        // The environment option is saved on toggling, without set_para.
        Assert.Equal(bankIn.Checked, M10.m10d.BankInHoliday);
        var day = new DateTime(2025, 6, 10);
        dialog = f =>
        {
            // The holiday dialog is recognised by a DataGridView among its direct controls; any
            // other dialog is left to the timer.
            var dg = f.Controls.OfType<DataGridView>().FirstOrDefault();
            if (dg == null) return false;
            dg.CurrentCell = dg[0, dg.NewRowIndex];         // typed into the empty last row
            dg.BeginEdit(false);
            dg.EditingControl.Text = "創立記念日";
            dg.EndEdit();
            int r = dg.CurrentCell.RowIndex;
            dg[1, r].Value = 1;                                 // その日
            dg[2, r].Value = dg[3, r].Value = day;
            var t = (DataTable)dg.DataSource;               // and one more, always on the third Wednesday
            DataRow w = t.NewRow();
            w["Title"] = "第3水曜"; w["mode"] = 2; w["atweek"] = w["weekno"] = 3;    // いつも, 第3週, 水
            t.Rows.Add(w);
            // The first direct Button on the dialog is clicked to close it with the rows kept.
            f.Controls.OfType<Button>().First().PerformClick();
            return true;
        };
        Handler("btnHoliday_Click", EventArgs.Empty);
        // Two rows: the one-day holiday and the third-Wednesday rule.
        Assert.Equal(2, M10.m10d.GetMyHolidayTable().Rows.Count);
        Assert.True(M10.m10d.CheckMyHoliday(day));
        // In June 2025 the Wednesdays fall on the 4th, 11th and 18th, so the 18th matches the rule
        // and the 11th, the second, does not.
        Assert.True(M10.m10d.CheckMyHoliday(new DateTime(2025, 6, 18)));
        Assert.False(M10.m10d.CheckMyHoliday(new DateTime(2025, 6, 11)));
    }

    [Fact]
    public void SettingsMenuOpensTheWindowOnItsTab()
    {
        int shown = -1;
        // Only the tab is recorded; returning false lets the timer cancel the window, which the
        // menu shows modally.
        dialog = f => { if (f is frmSystem s) shown = ((TabControl)typeof(frmSystem).GetField("tabSystem", Any).GetValue(s)).SelectedIndex; return false; };
        typeof(frmMain).GetMethod("mnuSystemBank_Click", Any).Invoke(main, new object[] { null, EventArgs.Empty });
        Assert.Equal((int)frmSystem.Tab.Bank, shown);
    }
}
