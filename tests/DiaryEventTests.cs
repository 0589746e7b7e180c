/*
 * Opens the main window's secondary tools through frmMain's private menu handlers, called by
 * reflection, and checks what each tool stores through M10data and shows on screen. Most tools
 * open as modal dialogs. For these, a test first arms OnDialog or Answer with the steps to run
 * inside the dialog, then calls the handler, which returns only after the dialog closes. Tools
 * shown without a modal loop are fetched with Open after the handler returns. Some checks read
 * pixels drawn by the calendar and the graph.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using mom10;
using Xunit;

// Diary, annual events, notebook, purchase mail, calculator and graph, opened from the main window's menus.
// Each test works on a new ledger made from the template.
public class DiaryEventTests : IDisposable
{
    readonly M10data m;
    readonly frmMain main;
    /// <summary>
    /// The tenth keeps day, the day after it and the first of the month in one month, whatever
    /// today is.
    /// </summary>
    readonly DateTime day = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 10);

    public DiaryEventTests()
    {
        M10.m10d = m = new M10data();
        if (M10.frmmaster == null) M10.frmmaster = new frmMain();
        // main is the shared frmMain whose private fields and handlers Set, Get and Call reach.
        main = M10.frmmaster;
        string name = "de" + Guid.NewGuid().ToString("N");
        Assert.False(m.CreateDB(name, m.GetDataTemplate().DocumentElement));
        Assert.True(m.OpenDB(name));
        Set("mainmode", M10data.MainModeNum.カレンダー);
        Set("atday", day);
    }

    public void Dispose()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !(f is frmMain)).ToArray()) f.Close();
        m.CloseDB(true);
    }

    /// <summary>
    /// These members are found by name at run time, so a renamed field or method fails here with a
    /// null reference rather than at compile time.
    /// </summary>
    void Set(string field, object v) { typeof(frmMain).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, v); }
    object Get(string field) { return typeof(frmMain).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main); }
    void Call(string method, params object[] a) { typeof(frmMain).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, a); }
    /// <summary>
    /// Handlers are invoked as event handlers would be, with a null sender and empty arguments.
    /// </summary>
    void Menu(string handler) { Call(handler, null, EventArgs.Empty); }
    static T Find<T>(Control f, string name) where T : Control { return (T)f.Controls.Find(name, true)[0]; }
    static void Click(Control f, string button) { Find<Button>(f, button).PerformClick(); }
    /// <summary>
    /// Single throws when the tool is not open, or is open more than once.
    /// </summary>
    static T Open<T>() where T : Form { return Application.OpenForms.OfType<T>().Single(); }

    // Runs act on the next modal dialog of type T once it shows; the dialog is closed with OK if act leaves it open.
    static void OnDialog<T>(Action<T> act) where T : Form
    {
        // The tick runs on the UI thread inside the dialog's modal loop. The timer stops at its
        // first match, so each OnDialog serves one dialog and keeps polling until one appears.
        var t = new Timer { Interval = 100 };
        t.Tick += (s, e) =>
        {
            T d = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Modal && f.Visible);
            if (d == null) return;
            t.Stop(); t.Dispose();
            act(d);
            // OK is set only when act left the dialog open with no result, which ends the
            // handler's blocked call; a dialog that act closed itself is left alone.
            if (d.Visible && d.DialogResult == DialogResult.None) d.DialogResult = DialogResult.OK;
        };
        t.Start();
    }

    static void Answer(string text)
    {
        OnDialog<frmInputBox>(f =>
        {
            // The input box is filled through its first TextBox and confirmed with its OK button.
            f.Controls.OfType<TextBox>().First().Text = text;
            f.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
        });
    }

    [Fact]
    public void DiaryWithWeatherAndPictureIsFoundByTextAndMarkedOnTheCalendar()
    {
        Call("datawakeup", false);      // the calendar as the opened ledger shows it, on the month of day
        Set("mainmode", M10data.MainModeNum.カレンダー);
        Set("atday", day);
        // set_main redraws for the mode and date just set, and ssCalen is then read back.
        Call("set_main");
        var sheet = ((FarPoint.Win.Spread.FpSpread)Get("ssCalen")).ActiveSheet;
        string pic = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
        // The image is 800 × 600, so the width of 640 read back later shows the picture was scaled
        // down when stored.
        using (var b = new Bitmap(800, 600)) b.Save(pic);
        OnDialog<frmDiary>(f =>
        {
            Find<ComboBox>(f, "cmbTenki1").SelectedIndex = 1;
            Find<ComboBox>(f, "cmbTrans").SelectedIndex = 1;
            Find<ComboBox>(f, "cmbTenki2").SelectedIndex = 3;
            Find<TextBox>(f, "txtTemp").Text = "28.5";
            Find<TextBox>(f, "txtTitle").Text = "運動会";
            Find<TextBox>(f, "txtMemo").Text = "一等賞\r\n暑かった";
            ((frmDiary)f).SetPicture(pic);
            Click(f, "btnClose");
        });
        Menu("mnuDiary_Click");

        itemDiary dy = m.getDiary(day);
        // 113 is what the three weather choices above store, and it changes if any of those
        // indexes does.
        Assert.Equal(113, dy.tenki);
        Assert.Equal(28.5f, dy.temp);
        // The memo's CRLF comes back as a bare LF.
        Assert.Equal("一等賞\n暑かった", dy.memo);
        Assert.Equal(640, m.getDiaryPicture(day).Width);
        // Some cell of the calendar sheet must hold the day's clsCalenCell, carrying the diary
        // title.
        Assert.Contains(Enumerable.Range(0, sheet.RowCount).SelectMany(r => Enumerable.Range(0, sheet.ColumnCount).Select(c => sheet.Cells[r, c].Value)),
            v => v is clsCalenCell cc && cc.DateValue == day && cc.diary.title == "運動会");
        // the title is drawn on its line above the day's icon strip (inside the black frame of the chosen day)
        var ss = (FarPoint.Win.Spread.FpSpread)Get("ssCalen");
        // The cell is found from the days since the first cell's date, seven per row. For example,
        // a sheet starting 3 days before the 1st puts the 10th at 12, which is row 1, column 5.
        int at = (day - ((clsCalenCell)sheet.Cells[0, 0].Value).DateValue).Days;
        Rectangle rc = ss.GetCellRectangle(0, 0, at / 7, at % 7);
        using (var bmp = new Bitmap(ss.Width, ss.Height))
        {
            ss.DrawToBitmap(bmp, new Rectangle(0, 0, ss.Width, ss.Height));
            // strip is the top of the day's icons, from the cell type's IconY taken relative to
            // the cell at row 5, column 6. line lies two thirds of the way down from the cell's
            // top to it, so a 30-pixel gap scans rows rc.Y + 20 to rc.Y + 29.
            int strip = rc.Y + ((clsCalenCell)sheet.Cells[0, 0].CellType).IconY - ss.GetCellRectangle(0, 0, 5, 6).Y, line = rc.Y + (strip - rc.Y) * 2 / 3;
            // Any pixel darker than 150 summed over R, G and B counts as drawn title text; staying
            // 4 pixels in from each side keeps the cell's frame out.
            Assert.Contains(Enumerable.Range(line, strip - line).SelectMany(y => Enumerable.Range(rc.X + 4, rc.Width - 8).Select(x => bmp.GetPixel(x, y))), p => p.R + p.G + p.B < 150);
        }

        // found by its text from another day, and opening the hit shows it
        int hits = -1;
        // These are set inside the dialog and read after the handler has returned.
        string title = null;
        OnDialog<frmDiary>(f =>
        {
            // Moving to the next day before searching makes the hit come from the search, not from
            // the day shown.
            Find<DateTimePicker>(f, "dtpDay").Value = day.AddDays(1);
            Find<TextBox>(f, "txtFind").Text = "暑かった";
            Click(f, "btnFind");
            var lst = Find<ListBox>(f, "lstFind");
            hits = lst.Items.Count;
            lst.SelectedIndex = 0;
            title = Find<TextBox>(f, "txtTitle").Text;
        });
        Menu("tbDiary_Click");
        Assert.Equal(1, hits);
        Assert.Equal("運動会", title);
        // Looking at the next day and searching must not leave a diary stored for it.
        Assert.Equal(0, m.getDiaryTable(day.AddDays(1), day.AddDays(1)).Rows.Count);
    }

    [Fact]
    public void DiaryPasswordIsAskedOnceAndAWrongOneIsRefused()
    {
        // With a diary password set and DiaryPassReady cleared, opening the diary first asks for
        // the password in frmInputBox.
        m.writeDef("diarypass", "himitsu");
        m.DiaryPassReady = false;
        bool opened = false;
        // This watcher keeps polling after the refused attempt, so it catches the dialog opened by
        // the second attempt.
        OnDialog<frmDiary>(f => opened = true);
        // The answer is armed before the handler, which waits inside the password box.
        Answer("hazure");
        Menu("mnuDiary_Click");
        Assert.False(opened);
        Assert.False(m.DiaryPassReady);

        Answer("himitsu");
        Menu("mnuDiary_Click");
        Assert.True(opened);
        Assert.True(m.DiaryPassReady);
        Assert.True(frmDiary.CheckDiaryPass(main));    // not asked again in this run
    }

    [Fact]
    public void AnnualEventWithAnIconIsKeptForItsMonth()
    {
        // The number n returned is stored for the event as n − 800 + 1000, that is n + 200, so 801
        // becomes 1001.
        int cake = m.addEventIconPicture(new Bitmap(32, 32), "ケーキ") - 800 + 1000;
        OnDialog<frmYearEvent>(f =>
        {
            // Slot 1 here is the one read back as memo1 and icon1.
            f.SetMemo(day.Month, 1, "誕生日");
            f.SetIcon(day.Month, 1, cake);
            Click(f, "btnOK");
        });
        Menu("mnuYearEvents_Click");
        Assert.Equal("誕生日", ((FarPoint.Win.Spread.SheetView)Get("sssCalenHead")).Cells[0, 3].Value);     // the month's note in the calendar header
        DataRow r = m.GetYearEvent(new DateTime(day.Year, day.Month, 1)).Rows[0];
        Assert.Equal("誕生日", r["memo1"]);
        Assert.Equal(cake, Convert.ToInt32(r["icon1"]));

        object shown = null, nextYear = null;
        OnDialog<frmYearEvent>(f =>
        {
            var g = Find<DataGridView>(f, "dgvEvent");
            // The grid has one row per month, so row day.Month − 1 is this month; changing nudYear
            // reloads it for the next year, which holds nothing.
            shown = g["memo1", day.Month - 1].Value;
            Find<NumericUpDown>(f, "nudYear").Value = day.Year + 1;
            nextYear = g["memo1", day.Month - 1].Value;
            // Cancel closes without saving, as the zero rows for next year below confirm.
            f.DialogResult = DialogResult.Cancel;
        });
        Menu("tbYearEvents_Click");
        Assert.Equal("誕生日", shown);
        Assert.Equal("", nextYear);
        Assert.Equal(0, m.GetYearEvent(new DateTime(day.Year + 1, day.Month, 1)).Rows.Count);
    }

    [Fact]
    public void AnnualEventYearSpinnerClickedWithAChangeAsksOnceAndMovesOneYear()
    {
        int asked = 0;
        decimal year = 0;
        OnDialog<frmYearEvent>(f =>
        {
            // This memo is an unsaved change, which makes moving the year ask a question.
            f.SetMemo(day.Month, 1, "誕生日");
            var nud = Find<NumericUpDown>(f, "nudYear");
            Control spin = nud.Controls[0];     // ▲▼
            // one click on ▲ as Mono passes it on: the pointer rests on it, the press, and 100 ms later the release, which a
            // question box open by then takes (the spinner never sees it); the question is answered No
            Action<int> mouse = msg => typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(spin, new object[] { Message.Create(spin.Handle, msg, (IntPtr)1, (IntPtr)(3 << 16 | 4)) });
            // Each step pumps messages and sleeps 20 ms, so wait(75) takes at least 1.5 s, long
            // enough for a repeating spinner to ask again.
            Action<int> wait = n => { for (int i = 0; i < n; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); } };
            Func<Form> box = () => Application.OpenForms.Cast<Form>().FirstOrDefault(d => d.GetType().Name == "MessageBoxForm");
            var answer = new Timer { Interval = 300 };
            // Every 300 ms any open question box is counted and answered No, so a count above one
            // means the spinner asked again.
            answer.Tick += (s, e) => { if (box() != null) { asked++; box().DialogResult = DialogResult.No; } };
            var up = new Timer { Interval = 100 };
            // The release is sent only if no box is open, since a box open by then would take it.
            up.Tick += (s, e) => { up.Stop(); if (box() == null) mouse(0x202); };
            // The cursor rests on the same point the messages carry: lParam packs y = 3 in its
            // high word and x = 4 in its low word.
            Cursor.Position = spin.PointToScreen(new Point(4, 3));
            wait(10);
            answer.Start(); up.Start();
            // 0x201 is WM_LBUTTONDOWN, with wParam 1 as MK_LBUTTON; it goes straight to WndProc,
            // bypassing the message queue, as 0x202, WM_LBUTTONUP, does in up.
            mouse(0x201);
            wait(75);
            // Disposing answer after the wait stops it acting on later dialogs.
            answer.Dispose();
            year = nud.Value;
            f.DialogResult = DialogResult.Cancel;
        });
        Menu("mnuYearEvents_Click");
        Assert.Equal(1, asked);
        // The year moved exactly one step, so the press did not keep repeating while the question
        // was open.
        Assert.Equal(day.Year + 1, year);
    }

    [Fact]
    public void NotebookPageKeepsRowsAndColumns()
    {
        Menu("mnuMemoNote_Click");
        var f = Open<frmNotebook>();
        // Answer supplies the page name that btnNew asks for.
        Answer("買い物リスト");
        Click(f, "btnNew");
        int no = m.GetNotebookNo("買い物リスト");
        var g = Find<DataGridView>(f, "dgvNote");
        Assert.Single(g.Columns.Cast<DataGridViewColumn>());
        Click(f, "btnColAdd");
        Assert.Equal(2, g.Columns.Count);
        // With no current cell, btnColName names column 2 here, as the field read back as 2 and
        // the remaining header both show.
        Answer("数量");
        g.CurrentCell = null;
        Click(f, "btnColName");
        Click(f, "btnRowAdd");
        g["Col1", 0].Value = "牛乳";
        g["Col2", 0].Value = "2本";
        Click(f, "btnSave");

        Assert.Equal("数量", m.GetNotebook(no, 2).Rows[0]["fldname"]);
        DataRow r = m.GetNoteData(no, 0, "").Rows.Cast<DataRow>().Single();
        Assert.Equal(new object[] { "牛乳", "2本" }, new[] { r["Col1"], r["Col2"] });
        g["Col2", 0].Value = "3本";     // the row just written is changed and saved again
        Click(f, "btnSave");
        // Rows[0] holding 3本 shows the second save replaced the row instead of adding one.
        Assert.Equal("3本", m.GetNoteData(no, 0, "").Rows[0]["Col2"]);

        // removing the first column moves the second one into its place
        g.CurrentCell = g["Col1", 0];
        // Any modal Form is answered Yes; here that is the column delete confirmation.
        OnDialog<Form>(d => d.DialogResult = DialogResult.Yes);
        Click(f, "btnColDel");
        // Col1 now holds the old Col2 values, and the grid has one column, titled 数量.
        Assert.Equal("3本", m.GetNoteData(no, 0, "").Rows[0]["Col1"]);
        Assert.Equal("数量", g.Columns.Cast<DataGridViewColumn>().Single().HeaderText);
    }

    [Fact]
    public void NotebookRowDeletedWithTheDeleteKeyStaysDeletedAfterReopen()
    {
        Menu("mnuMemoNote_Click");
        var f = Open<frmNotebook>();
        Answer("買い物リスト");
        Click(f, "btnNew");
        var g = Find<DataGridView>(f, "dgvNote");
        foreach (string s in new[] { "牛乳", "卵", "パン" }) { Click(f, "btnRowAdd"); g["Col1", g.RowCount - 1].Value = s; }
        Click(f, "btnSave");
        g.CurrentCell = g["Col1", 1];       // a cell of 卵's row chosen, then Delete pressed
        // 0x100 is WM_KEYDOWN, sent to WndProc so Delete is pressed as the key itself would be.
        typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(g, new object[] { Message.Create(g.Handle, 0x100, (IntPtr)Keys.Delete, IntPtr.Zero) });
        // The window is closed without btnSave, so the deletion must already be stored for the
        // reopened page.
        f.Close();

        Menu("mnuMemoNote_Click");
        g = Find<DataGridView>(Open<frmNotebook>(), "dgvNote");
        Assert.Equal(new object[] { "牛乳", "パン" }, g.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Col1"].Value));
    }

    [Fact]
    public void PurchaseMemoIsKeptLineByLineForMail()
    {
        Menu("tbMemoMail_Click");
        var f = Open<frmBuyMail>();
        Find<TextBox>(f, "txtTo").Text = "me@example.jp";
        // The trailing CRLF is not stored as an empty line, which leaves two lines.
        Find<TextBox>(f, "txtBody").Text = "牛乳\r\n卵\r\n";
        Click(f, "btnSave");
        DataTable dt = m.GetBuyMailTable(DateTime.Today);
        Assert.Equal(new[] { "牛乳", "卵" }, dt.Rows.Cast<DataRow>().Select(r => r["body"]));
        // The saved memo appears once in lstMail.
        Assert.Equal(1, Find<ListBox>(f, "lstMail").Items.Count);
        f.Close();

        // Reopened through the other menu, the window shows the kept address and the lines joined
        // by CRLF, with no trailing one.
        Menu("mnuMemoMail_Click");
        f = Open<frmBuyMail>();
        Assert.Equal("me@example.jp", Find<TextBox>(f, "txtTo").Text);
        Assert.Equal("牛乳\r\n卵", Find<TextBox>(f, "txtBody").Text);
    }

    [Fact]
    public void CalculatorResultGoesIntoAnAmountAndCancelKeepsIt()
    {
        // CalcButton gives the box one Button, which opens the calculator as a modal dialog
        // starting from Value.
        var box = new zNumeric { Maximum = 9999999, CalcButton = true, Value = 100 };
        var host = new Form();
        host.Controls.Add(box);
        host.Show();
        decimal chained = -1, byZero = -1;
        OnDialog<frmCalc>(c =>
        {
            foreach (string k in new[] { "+", "2", "5", "×", "4" }) c.Press(k);
            chained = c.Value;
            // Dividing by zero gives 0 instead of failing.
            foreach (string k in new[] { "÷", "0" }) c.Press(k);
            byZero = c.Value;
            // C clears, so the keys after it give 12 + 3 = 15, which OK writes into the box.
            c.Press("C");
            foreach (string k in new[] { "1", "2", "+", "3" }) c.Press(k);
            Click(c, "btnOK");
        });
        box.Controls.OfType<Button>().Single().PerformClick();
        Assert.Equal(500, chained);     // (100 + 25) × 4, in the order typed
        Assert.Equal(0, byZero);
        Assert.Equal(15, box.Value);

        OnDialog<frmCalc>(c => { c.Press("9"); Click(c, "btnCancel"); });
        // After Cancel, ShowCalc returns the value passed in, 15, even though 9 was pressed.
        Assert.Equal(15, M10.ShowCalc(Point.Empty, 15));

        Menu("tbCalc_Click");
        // The toolbar opens one calculator, and Single also shows no earlier calculator was left
        // open.
        Assert.Single(Application.OpenForms.OfType<frmCalc>());
    }

    [Fact]
    public void GraphShowsTheYearsMonthlyIncomeAndExpense()
    {
        int income = m.getKomokuList(0, itemKomoku.Ctype.INCOME)[0].komoku, expense = m.getKomokuList(0, itemKomoku.Ctype.EXPENSE)[0].komoku;
        DateTime d = DateTime.Today;
        foreach (var k in new[] { new itemKakei { komoku = income, money = 300000 }, new itemKakei { komoku = expense, money = 1200 }, new itemKakei { komoku = expense, money = 800 } })
        {
            k.iday = k.cday = d; k.bank = m.GenkinNo; k.memo = "x";
            // Each entry is written and its subtotals calculated, as in the other tests.
            m.CalcSubtotal(m.WriteKakei(k), 1);
        }
        Set("atday", d);
        Menu("mnuGraph_Click");
        var g = Open<frmGraph>();
        // i counts months from the graph's first month to the cut month holding d; a TopMonth of
        // April and a cut month of July in the same year give i = 3.
        int i = (m.getCutmon(d).Year - g.TopMonth.Year) * 12 + m.getCutmon(d).Month - g.TopMonth.Month;
        Assert.Equal(300000, g.InMoney[i]);
        // 2,000 = 1,200 + 800, the two expenses summed in one month.
        Assert.Equal(2000, g.OutMoney[i]);
        // The whole year's income is the one entry.
        Assert.Equal(300000, g.InMoney.Sum());
        using (var bmp = new Bitmap(640, 360))
        using (var gr = Graphics.FromImage(bmp))
        {
            // The x is 30% into month i's slot: the 544-pixel plot has 12 slots of 45.33 px each,
            // so i = 3 gives 80 + 45.33 × 3.3 ≈ 229. The y of 40 lies 12 px below the plot's top
            // at 28.
            g.Draw(gr, new Rectangle(0, 0, 640, 360));
            // the income bar of that month reaches the top of the scale (plot 80..624 wide, 28..332 high)
            Assert.Equal(Color.FromArgb(12, 149, 201).ToArgb(), bmp.GetPixel((int)(80 + 544 / 12f * (i + 0.3f)), 40).ToArgb());
        }
    }
}
