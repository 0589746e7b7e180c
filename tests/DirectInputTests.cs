/*
 * Drives the main window's direct-input paths through reflection: private fields are read and
 * written and private event handlers are invoked with built event args, so no real key or mouse
 * input is needed. The constructor makes a fresh ledger from the template, closes it and names it
 * as the last data before starting the main window, and Dispose closes every open form and the
 * database. Modal windows are answered by a WinForms timer whose Tick runs inside the dialog's own
 * message loop. Each test picks a view with Mode, places the grid cursor with Select and then
 * checks both the database and the shown cell.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using FarPoint.Win.Spread;
using mom10;
using Xunit;

// Entering amounts in the main window: typing into the grid (daily and budget views), budget copy and
// event icons on the calendar. Each test starts the main window on a new ledger made from the template.
public class DirectInputTests : IDisposable
{
    /// <summary>
    /// Both private and public instance members of frmMain and frmEventIcon are found with these
    /// flags; static members are not.
    /// </summary>
    const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
    /// <summary>
    /// A new name per test instance, so repeated runs never reuse an existing ledger.
    /// </summary>
    readonly string name = "di" + Guid.NewGuid().ToString("N");
    readonly M10data m;
    readonly frmMain main;
    readonly C1FlexGrid fg;
    readonly zNumeric nme;
    readonly DateTime day = DateTime.Today;

    public DirectInputTests()
    {
        M10.m10d = m = new M10data();
        m.writeIniString("Setup", "AutoOpenData", "");
        // The test expects CreateDB to return false here and stops at once otherwise.
        Assert.False(m.CreateDB(name, m.GetDataTemplate().DocumentElement));
        // The ledger is closed and named as the last data, leaving the opening to the main window
        // started next.
        m.CloseDB(true);
        m.LastDataName = name;
        main = Start();
        fg = (C1FlexGrid)Get("fgMain");
        nme = (zNumeric)Get("nmeMoney");
    }

    public void Dispose()
    {
        // ToArray takes a snapshot because closing a form removes it from OpenForms during the
        // loop.
        foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) f.Close();
        // A test may have closed the main window and reopened the ledger itself, so the close
        // depends on CheckOpenDB.
        if (m.CheckOpenDB()) m.CloseDB(true);
    }

    // Answers the next modal window that answer takes (true = answered).
    static void Answer(Func<Form, bool> answer)
    {
        // A WinForms timer raises Tick on the UI thread from whatever message loop is running,
        // including the one ShowDialog starts, so it can reach a modal form.
        var t = new Timer { Interval = 100 };
        t.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                if (f.Modal && f.Visible && answer(f)) { t.Stop(); t.Dispose(); return; }
        };
        t.Start();
    }

    // Starts the main window as Main does: stays on trial, and the test runner's argument (no ledger) is reported.
    frmMain Start()
    {
        // Every modal window raised during startup is answered: the registration form with No, any
        // other with OK.
        var t = new Timer { Interval = 100 };
        t.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                if (f.Modal && f.Visible) f.DialogResult = f is frmRegst ? DialogResult.No : DialogResult.OK;
        };
        t.Start();
        var w = new frmMain();
        w.Splash = new frmSplash();
        w.Splash.Show();
        w.Show();
        // Stopped once Show returns, so later dialogs in the tests are not answered by this timer.
        t.Stop();
        t.Dispose();
        return w;
    }

    /// <summary>
    /// A misspelled member name makes GetField or GetMethod return null, which shows up as a
    /// NullReferenceException here.
    /// </summary>
    object Get(string field) => typeof(frmMain).GetField(field, Any).GetValue(main);
    void Set(string field, object v) => typeof(frmMain).GetField(field, Any).SetValue(main, v);
    void Call(string method, params object[] args) => typeof(frmMain).GetMethod(method, Any).Invoke(main, args);
    /// <summary>
    /// Searches nested containers too; [0] throws when no control has that name.
    /// </summary>
    static T Find<T>(Form f, string name) where T : Control => (T)f.Controls.Find(name, true)[0];

    // Shows the view of mode around today (a new ledger opens on its first day, the last closing day it knows).
    void Mode(M10data.MainModeNum mode)
    {
        // atday is set before set_main so the rebuilt view is centred on that day.
        Set("atday", day);
        Set("mainmode", mode);
        Call("set_main");
    }

    // The grid cell of a category on a column whose date is d (the first such column).
    void Select(int komoku, Func<DateTime, bool> col)
    {
        // Row 0 and column 0 are headers, so the search starts at 1; rows carry the category
        // number in UserData. First throws when nothing matches.
        fg.Row = Enumerable.Range(1, fg.Rows.Count - 1).First(r => fg.Rows[r].UserData is int k && k == komoku);
        // A column is skipped when 年 appears at a position above 0; IndexOf gives -1 when it is
        // absent and 0 when it leads, and both are kept.
        fg.Col = Enumerable.Range(1, fg.Cols.Count - 1).First(c => fg.Cols[c].UserData is DateTime d && col(d) && fg.Cols[c].Caption.IndexOf('年') <= 0);
    }

    void Key(char c) => Call("fgMain_KeyPress", fg, new KeyPressEventArgs(c));

    // Types into the floating amount box and presses key (Enter or Escape); the commit runs from the timer.
    void TypeAmount(string text, char key)
    {
        nme.Controls.OfType<TextBox>().First().Text = text;
        Call("nmeMoney_KeyPress", nme, new KeyPressEventArgs(key));
        Call("nmeMoney_Leave", nme, EventArgs.Empty);
        // Pumps messages for up to 50 × 20 ms, about one second, so the timer-driven commit can
        // run; directeditInjob stays true until it ends.
        for (int i = 0; i < 50 && (bool)Get("directeditInjob"); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
        Assert.False((bool)Get("directeditInjob"));
    }

    /// <summary>
    /// The grid row index itself is the dsprow key of the budget table.
    /// </summary>
    long Budget(DateTime mon, int dsprow) => m.GetBudgetsSum(mon, "dsprow", dsprow);
    /// <summary>
    /// komoku2 holds the parent's number, so non-zero picks a child category and zero a top-level
    /// one.
    /// </summary>
    itemKomoku Expense(bool child) => m.getKomokuList(1, itemKomoku.Ctype.EXPENSE).First(k => (k.komoku2 != 0) == child);

    [Fact]
    public void DigitTypedOnADayCellBecomesACashEntryAndTheTotalsChange()
    {
        Mode(M10data.MainModeNum.日計);
        itemKomoku k = Expense(false);
        Select(k.komoku, d => d == day);
        int row = fg.Row, col = fg.Col;
        Key('3');
        Assert.True(nme.Visible);
        // The typed digit opens the box already holding it, so the first key is not lost.
        Assert.Equal(3, nme.Value);
        TypeAmount("3480", '\r');

        DataTable t = m.GetTable("SELECT * FROM kakei");
        Assert.Equal(1, t.Rows.Count);
        Assert.Equal(3480, Convert.ToInt64(t.Rows[0]["money"]));
        Assert.Equal(k.komoku, Convert.ToInt32(t.Rows[0]["komoku"]));
        Assert.Equal(m.GenkinNo, Convert.ToInt32(t.Rows[0]["bank"]));
        // iday is stored as an OLE Automation date number.
        Assert.Equal(day, DateTime.FromOADate(Convert.ToDouble(t.Rows[0]["iday"])));
        // Asked at the next day so today's entry counts: the new ledger's cash starts at 0, and
        // one expense of 3480 leaves -3480.
        Assert.Equal(-3480, m.getTotal(day.AddDays(1), m.GenkinNo * 8));
        Assert.Equal(3480L, Convert.ToInt64(fg[row, col]));
        Assert.False(nme.Visible);
    }

    [Fact]
    public void LettersOpenNoEditorAndEscapeSavesNothing()
    {
        Mode(M10data.MainModeNum.日計);
        Select(Expense(false).komoku, d => d == day);
        // A letter is ignored and opens no editor.
        Key('a');
        Assert.False(nme.Visible);
        Key('7');
        nme.Controls.OfType<TextBox>().First().AppendText("x");     // the box keeps digits only
        Assert.Equal(7, nme.Value);
        // Char 27 is Escape: the typed 700 is dropped and kakei stays empty.
        TypeAmount("700", (char)27);
        Assert.Equal(0, m.GetTable("SELECT * FROM kakei").Rows.Count);
    }

    [Fact]
    public void BudgetTypedIntoTheAmountBoxIsSavedAndRolledUp()
    {
        Mode(M10data.MainModeNum.予算);
        itemKomoku child = Expense(true), parent = m.getKomoku(child.komoku2);
        DateTime mon = m.getCutmon(day);                    // months before the ledger's start are closed
        Select(child.komoku, d => d == mon);
        int row = fg.Row, col = fg.Col;
        // In the budget view a space also opens the amount box.
        Key(' ');
        Assert.True(nme.Visible);
        TypeAmount("12000", '\r');

        Assert.Equal(12000, Budget(mon, row));
        Assert.Equal(12000L, Convert.ToInt64(fg[row, col]));
        // The child's 12000 is rolled up into its parent's sum and into the SUBOUT type total.
        Assert.Equal(12000, m.GetBudgetsSum(mon, "komoku", parent.komoku));
        Assert.Equal(12000, m.GetBudgetsSum(mon, "ctype", (int)itemKomoku.Ctype.SUBOUT));
        // a parent typed below its children's total keeps the total
        Select(parent.komoku, d => d == mon);
        Key('5');
        TypeAmount("5000", '\r');
        Assert.Equal(12000, m.GetBudgetsSum(mon, "komoku", parent.komoku));
    }

    [Fact]
    public void PopupCopiesTheBudgetsOfAnotherMonth()
    {
        Mode(M10data.MainModeNum.予算);
        DateTime to = m.getCutmon(day), from = to.AddMonths(-1);
        Select(Expense(false).komoku, d => d == to);
        int row = fg.Row;
        // The source month gets its budget straight in the database, on the same display row.
        m.WriteBudgets(from, row, 30000);
        // Armed before the popup handler runs, because the handler shows the dialog modally and
        // returns only after it closes.
        Answer(f =>
        {
            if (!(f is frmBudgetsCopy)) return false;
            // The dialog preselects the previous month, in the same text form as the combo items.
            Assert.Equal(from.ToString("yyyy年M月"), Find<ComboBox>(f, "cmbFrom").Text);
            Find<Button>(f, "btnOK").PerformClick();
            return true;
        });
        Call("mnuPopupBudgets_Click", main, EventArgs.Empty);

        Assert.Equal(30000, Budget(to, row));
        // fg.Col is still the column picked by Select, so this is the target month's cell.
        Assert.Equal(30000L, Convert.ToInt64(fg[row, fg.Col]));
    }

    [Fact]
    public void CopyDialogChoosesSourceAndMode()
    {
        var to = new DateTime(2024, 5, 1);
        var f = new frmBudgetsCopy();
        f.setupstat(to.AddMonths(-1), to);
        f.Show();
        Find<RadioButton>(f, "rdoResult").Checked = true;
        // With the previous month as item 0, index 11 is twelve months back, which the eday
        // assertion below confirms.
        Find<ComboBox>(f, "cmbFrom").SelectedIndex = 11;            // the same month a year before
        Find<Button>(f, "btnOK").PerformClick();
        Assert.Equal(DialogResult.OK, f.DialogResult);
        // Choosing rdoResult gives mode 1.
        Assert.Equal(1, f.mode);
        Assert.Equal(to.AddYears(-1), f.eday);
        Find<RadioButton>(f, "rdoAverage").Checked = true;
        // The average mode disables the single source month.
        Assert.False(Find<ComboBox>(f, "cmbFrom").Enabled);
    }

    // The calendar cell of day d.
    clsCalenCell Day(DateTime d, out int row, out int col)
    {
        // Scans every cell of the active sheet; cells holding a clsCalenCell carry their day in
        // DateValue. Throws when the day is not on the shown sheet.
        SheetView sh = ((FpSpread)Get("ssCalen")).ActiveSheet;
        for (row = 0; row < sh.RowCount; row++)
            for (col = 0; col < sh.ColumnCount; col++)
                if (sh.Cells[row, col].Value is clsCalenCell c && c.DateValue == d) return c;
        throw new Exception("no day " + d);
    }

    DragEventArgs Drag(int icon, int row, int col, int dy = 5)
    {
        var ss = (FpSpread)Get("ssCalen");
        var r = ss.GetCellRectangle(0, 0, row, col);
        // DragEventArgs carries screen coordinates, so the cell point is converted; dy sets how
        // far below the cell's top edge the drop lands.
        var p = ss.PointToScreen(new System.Drawing.Point(r.X + 5, r.Y + dy));
        return new DragEventArgs(new DataObject(frmEventIcon.DataFormat, icon), 0, p.X, p.Y, DragDropEffects.Copy, DragDropEffects.None);
    }

    [Fact]
    public void IconDraggedOntoADayIsShownAndKept()
    {
        Mode(M10data.MainModeNum.カレンダー);
        clsCalenCell c = Day(day, out int row, out int col);
        DragEventArgs e = Drag(105, row, col);
        // DragOver sets e.Effect; Copy means the day accepts the icon.
        Call("ssCalen_DragOver", null, e);
        Assert.Equal(DragDropEffects.Copy, e.Effect);
        Call("ssCalen_DragDrop", null, e);
        Assert.Equal(105, Day(day, out row, out col).diary.event1);

        // Closing the window and reopening the ledger shows the icon was written to the database
        // and recorded first in the icon history.
        main.Close();
        Assert.True(m.OpenDB(name));
        Assert.Equal(105, m.getDiary(day).event1);
        Assert.Equal(105, m.getEventIconHistory(0));
    }

    [Fact]
    public void HeaderButtonOpensThePaletteWhichPutsIconsOnTheChosenDay()
    {
        Mode(M10data.MainModeNum.カレンダー);
        // Slot 0 is event1, so the palette's click below goes into event2.
        frmEventIcon.PutEvent(day, 0, 112);                 // used once before: in the palette's history
        var head = (FpSpread)Get("ssCalenHead");
        Set("atday", day);
        Call("ssCalenHead_ButtonClicked", head, new EditorNotifyEventArgs(null, null, 0, 5));
        frmEventIcon pal = Application.OpenForms.OfType<frmEventIcon>().Single();
        Assert.Equal(day.ToString("yyyy/MM/dd") + " に付ける", Find<Label>(pal, "lblDate").Text);
        ListView lv = Find<ListView>(pal, "lvIcon");
        ListViewItem it = lv.Items.Cast<ListViewItem>().First(i => (int)i.Tag == 112);
        // A point inside the item's bounds lets the handler find it; event1 already holds 112, so
        // the icon fills event2.
        typeof(frmEventIcon).GetMethod("lvIcon_MouseClick", Any).Invoke(pal, new object[] { lv, new MouseEventArgs(MouseButtons.Left, 1, it.Bounds.X + 2, it.Bounds.Y + 2, 0) });
        Assert.Equal(new[] { 112, 112 }, new[] { m.getDiary(day).event1, m.getDiary(day).event2 });
        Assert.Equal(112, Day(day, out _, out _).diary.event2);
        // 消す (100) takes the last one off again
        ListViewItem del = lv.Items[0];
        typeof(frmEventIcon).GetMethod("lvIcon_MouseClick", Any).Invoke(pal, new object[] { lv, new MouseEventArgs(MouseButtons.Left, 1, del.Bounds.X + 2, del.Bounds.Y + 2, 0) });
        Assert.Equal(0, m.getDiary(day).event2);
    }

    [Fact]
    public void HeaderMemoIsKeptForTheMonthAndDisplayBoxesAreRemembered()
    {
        Mode(M10data.MainModeNum.カレンダー);
        var head = (FpSpread)Get("ssCalenHead");
        Set("atday0", day);
        // Row 1 column 3 of the header maps to memo3 of the month's year-event row, as the
        // assertion below shows.
        head.ActiveSheet.Cells[1, 3].Value = "運動会";
        Call("ssCalenHead_Change", head, new ChangeEventArgs(null, 1, 3));
        DataTable t = m.GetYearEvent(new DateTime(day.Year, day.Month, 1));
        Assert.Equal("運動会", t.Rows[0]["memo3"]);
        // Untouched memo columns of the new row read as empty strings.
        Assert.Equal("", t.Rows[0]["memo1"]);

        // The checkbox value is set before the button event, which then reads the new state.
        head.ActiveSheet.Cells[2, 9].Value = false;
        Call("ssCalenHead_ButtonClicked", head, new EditorNotifyEventArgs(null, null, 2, 9));
        Assert.False(m.CalenOutTotalDisp);
        Assert.True(m.CalenInTotalDisp);
        // The choice is saved in the defaults as the string "0".
        Assert.Equal("0", m.getDefStr("CalenOutTotalDisp", ""));
    }
}
