/*
 * Tests the receipt window and checks its effects in the kakei, receipt and calc tables with raw
 * SQL through M10data. The first constructor creates a template ledger file, and each test opens
 * its own copy, so CreateDB runs once per run. One timer, answerer, replies to each modal window
 * that appears, in turn, from a queue filled beforehand by Answer. Dispose fails the test if a box
 * came up with nothing queued for it, or if any queued answer was never used. Cell values go in
 * through the grid's editing control so the form's edit handlers run as they do for typing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using mom10;
using Xunit;

// Receipt entry: frmReceipt on a new ledger made from the template, with a bank account, two labelled
// items and two labelled shops. Lines are typed through the grid's cell editors as the keyboard does; saving must
// book each line (and the tax line) into the month's totals once.
public class ReceiptTests : IDisposable
{
    readonly M10data m;
    readonly DateTime day = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
    readonly itemBank bank;
    readonly itemKomoku food, daily;
    /// <summary>
    /// Column indexes in ssInput; Outgo receives price × quantity, as the 396 check in Enter shows.
    /// </summary>
    const int Hinmei = 1, Unit = 2, Quantity = 3, Outgo = 4, Komoku = 5, Utiwake = 6, Tax = 8;

    /// <summary>
    /// Static, so it outlives the per-test instances xUnit creates; null until the first
    /// constructor runs.
    /// </summary>
    static string blank;                             // a new ledger made from the template once, copied for each test

    public ReceiptTests()
    {
        M10.m10d = m = new M10data();
        // One frmMain is created only if no master form is set yet.
        if (M10.frmmaster == null) M10.frmmaster = new frmMain();
        string name = "rc" + Guid.NewGuid().ToString("N");
        if (blank == null)
        {
            blank = "rcblank" + Guid.NewGuid().ToString("N");
            Assert.False(m.CreateDB(blank, m.GetDataTemplate().DocumentElement));
            m.CloseDB(true);
        }
        // The blank ledger was closed right after creation, so the file copied here is complete.
        File.Copy(m.DataFolder + blank + M10data.DataEXT, m.DataFolder + name + M10data.DataEXT);
        Assert.True(m.OpenDB(name));
        // The handler is attached before the fixture writes, so any box those calls raise is
        // answered too.
        answerer.Tick += (s, e) =>
        {
            // LastOrDefault takes the most recently opened modal window; the answered list keeps a
            // window whose reply is still pending from being taken again.
            Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal && x.Visible && !answered.Contains(x));
            if (f == null) return;
            answered.Add(f);
            // Queued answers are used first; when none is left, No is used while closing, and
            // otherwise null, which records the box as unasked and cancels it.
            object a = answers.Count > 0 ? answers.Dequeue() : closing ? DialogResult.No : (object)null;
            // The ?. leaves the text null for a window that has no msgbox_text field.
            if (a == null) unasked.Add(f.Text + ": " + f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(f));
            // answered from the message loop, not inside the tick: a timer does not tick again while its tick runs,
            // and an answer may open the next box
            f.BeginInvoke(new Action(() =>
            {
                // An action inspects the window and then closes it; a string goes into the first
                // TextBox and is confirmed with the AcceptButton.
                if (a is Action<Form> look) { look(f); f.Close(); }
                else if (a is string text) { f.Controls.OfType<TextBox>().First().Text = text; f.AcceptButton.PerformClick(); }
                else f.DialogResult = a == null ? DialogResult.Cancel : (DialogResult)a;
            }));
        };
        answerer.Start();
        // Fixture: the bank, two template categories found by name, one label for items (target 1)
        // and one for shops (target 2).
        bank = m.InsertBank("みどり銀行", "みどり", itemBank.Btype.BANK, 1);
        food = m.getKomoku("食費");
        daily = m.getKomoku("日用品");
        int veg = Label(1, "野菜"), super = Label(2, "スーパー");
        // Only キャベツ and まるや carry a label, so the label tabs in the list test show one entry each.
        m.WriteHinmei(new itemHinmei { memo = "キャベツ", kana = "きゃべつ", komoku = food.komoku, utiwake = "野菜", money = 158, price = 158, quantity = 1, tax = 8, LabelID = veg, mday = day });
        m.WriteHinmei(new itemHinmei { memo = "洗剤", kana = "せんざい", komoku = daily.komoku, utiwake = "", money = 298, price = 298, quantity = 1, tax = 10, mday = day });
        m.WriteShop(new itemShop { shop = "まるや", kana = "まるや", tax = 1, LabelID = super, idate = day });
        m.WriteShop(new itemShop { shop = "かどや", kana = "かどや", tax = 1, idate = day });
    }

    public void Dispose()
    {
        closing = true;                              // unsaved lines are not written when the window closes
        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !(f is frmMain)).ToArray()) f.Close();
        answerer.Dispose();
        m.CloseDB(true);
        // Checked after the forms are closed, so prompts raised while closing count too.
        Assert.Empty(unasked);
        Assert.Empty(answers);
    }

    int Label(int target, string name)
    {
        // GetLabelTable supplies the table whose schema the new row uses; callers use the value
        // UpdateDataTable returns as the LabelID.
        DataTable t = m.GetLabelTable(0, -1);
        DataRow r = t.NewRow();
        r["LabelTarget"] = target; r["LabelName"] = name; r["LabelColor"] = 0xff8080; r["LabelPos"] = 1; r["Label2"] = 0;
        t.Rows.Add(r);
        return m.UpdateDataTable(t, "Label");
    }

    static T Find<T>(Form f, string name) where T : Control { return (T)f.Controls.Find(name, true)[0]; }
    static ToolStripMenuItem Menu(Form f, string name) { return (ToolStripMenuItem)typeof(frmReceipt).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(f); }
    static SheetView Sheet(Form f) { return Find<FpSpread>(f, "ssInput").ActiveSheet; }
    /// <summary>
    /// The month's expense subtotal: calc rows with mmode=1 on the display row of the SUBOUT
    /// category. Most tests compare it through Math.Abs.
    /// </summary>
    long Month() { return m.DBExec("SELECT Sum(money) FROM calc WHERE mmode=1 AND dsprow=" + m.GetTableValue("SELECT dsprow FROM komokuTBL WHERE ctype=" + (int)itemKomoku.Ctype.SUBOUT)); }
    /// <summary>
    /// Counts kakei rows matching a raw SQL condition; Count("1") counts every row.
    /// </summary>
    int Count(string where) { return m.GetTableValue("SELECT Count(*) FROM kakei WHERE " + where); }

    // Answers the coming modal windows in turn: a DialogResult for a message box, a string for the input box,
    // an action for a window that is looked at and closed.
    readonly Timer answerer = new Timer { Interval = 100 };
    bool closing;
    readonly Queue<object> answers = new Queue<object>();
    readonly List<Form> answered = new List<Form>();
    readonly List<string> unasked = new List<string>();      // boxes no answer was given for (cancelled)
    /// <summary>
    /// Each modal window that appears takes the next queued answer, in order.
    /// </summary>
    void Answer(params object[] a) { foreach (object o in a) answers.Enqueue(o); }

    // Types into a cell through its editor; a drop-down list cell picks the item with that text.
    static void Type(Form f, int r, int c, string text)
    {
        var ss = Find<FpSpread>(f, "ssInput");
        // Setting EditMode after SetActiveCell opens the editor on that cell, and clearing it
        // commits the value.
        ss.ActiveSheet.SetActiveCell(r, c);
        ss.EditMode = true;
        // A drop-down list combo cannot take typed text, so the item is selected instead; other
        // editors are cleared and filled one character at a time so each change fires as a
        // keystroke would.
        if (ss.EditingControl is ComboBox cb && cb.DropDownStyle == ComboBoxStyle.DropDownList) cb.SelectedItem = text;
        else { ss.EditingControl.Text = ""; foreach (char ch in text) ss.EditingControl.Text += ch; }   // key by key
        ss.EditMode = false;
    }

    void Line(Form f, int r, string item, string komoku, string utiwake, string price, string quantity, string tax)
    {
        // Queued before typing, because an unknown item name brings up the question about adding
        // it to the item list.
        Answer(DialogResult.No);                     // not put into the item list
        Type(f, r, Hinmei, item);
        Type(f, r, Komoku, komoku);
        Type(f, r, Utiwake, utiwake);
        // Price is typed after item, category and breakdown, matching the column order a user
        // follows.
        Type(f, r, Unit, price);
        Type(f, r, Quantity, quantity);
        Type(f, r, Tax, tax);
    }

    frmReceipt Open()
    {
        var f = new frmReceipt();
        f.setupstat(0, M10data.MainModeNum.月計, day);
        f.Show();
        // Checked means the tax column is hidden, so one click shows it.
        if (Menu(f, "mnuTaxColHidden").Checked) Menu(f, "mnuTaxColHidden").PerformClick();   // show the tax column
        return f;
    }

    // A receipt of three lines at 10% bought at まるや, paid from the bank account, saved.
    frmReceipt Enter()
    {
        var f = Open();
        Find<C1.Win.C1Input.C1DateEdit>(f, "dteIday").Value = day;
        Find<ComboBox>(f, "cmbTaxKomoku").Text = "税金";                     // the tax line's category, asked for on a new ledger
        Find<TextBox>(f, "txShop2").Text = "まるや";
        Find<ComboBox>(f, "cmbBank").SelectedValue = bank.bank;
        // Line amounts 198 × 2 = 396, 120 × 3 = 360 and 1,280, a subtotal of 2,036 that the tax
        // checks use.
        Line(f, 0, "牛乳", "食費", "乳製品", "198", "2", "10%");
        Line(f, 1, "パン", "食費", "主食", "120", "3", "10%");
        Line(f, 2, "電池", "日用品", "", "1280", "1", "10%");
        Assert.Equal(396m, Convert.ToDecimal(Sheet(f).Cells[0, Outgo].Value));       // price × quantity
        // btnAdd saves the receipt.
        Find<Button>(f, "btnAdd").PerformClick();
        return f;
    }

    [Fact]
    public void ReceiptWithTaxIsBookedLineByLineIntoTheMonthTotals()
    {
        Enter();
        // TaxRound(203.6) rounds according to the ledger's tax mode.
        int tax = m.TaxRound(2036 * 0.1);
        // Four rows: the three lines and the tax line.
        Assert.Equal(4, Count("receipt>0"));
        Assert.Equal(3, Count("receipt>0 AND shop='まるや' AND bank=" + bank.bank + " AND utiwake<>'消費税'"));
        // Each count must be 1 for the sum to be 2.
        Assert.Equal(2, Count("memo='パン' AND quantity=3 AND price=120 AND money=360 AND utiwake='主食' AND komoku=" + food.komoku) + Count("memo='電池' AND money=1280 AND komoku=" + daily.komoku));
        Assert.Equal(tax, m.GetTableValue("SELECT money FROM kakei WHERE utiwake='消費税'"));
        // The month's expense grows by the lines plus their tax.
        Assert.Equal(2036 + tax, Math.Abs(Month()));
    }

    [Fact]
    public void ReopenedFromTheHistoryALineIsChangedAndBookedOnce()
    {
        var f = Enter();
        long before = Math.Abs(Month());
        // OK answers the confirmation shown when a saved receipt is loaded; history item 0 is the
        // only receipt so far.
        Answer(DialogResult.OK);
        Menu(f, "mnuHistory").DropDownItems[0].PerformClick();
        Assert.Equal("パン", Sheet(f).Cells[1, Hinmei].Text);
        Assert.Equal("まるや", Find<TextBox>(f, "txShop2").Text);
        // パン goes from 3 to 5: 120 × 5 = 600, 240 more, so the subtotal becomes 2,276 and the tax
        // is taken again on it.
        Type(f, 1, Quantity, "5");
        Find<Button>(f, "btnAdd").PerformClick();
        // Still four rows: the saved lines are replaced, not added again.
        Assert.Equal(4, Count("receipt>0"));
        Assert.Equal(1, Count("memo='パン' AND quantity=5 AND money=600"));
        Assert.Equal(before + 240 + m.TaxRound(2276 * 0.1) - m.TaxRound(2036 * 0.1), Math.Abs(Month()));
    }

    [Fact]
    public void ALineAndThenTheWholeReceiptAreDeleted()
    {
        var f = Enter();
        Answer(DialogResult.OK);
        Menu(f, "mnuHistory").DropDownItems[0].PerformClick();
        // Row 2 is 電池; two OKs confirm the load and the line deletion.
        Sheet(f).SetActiveCell(2, Hinmei);
        Answer(DialogResult.OK);
        Menu(f, "mnuLineDel").PerformClick();
        Find<Button>(f, "btnAdd").PerformClick();
        Assert.Equal(0, Count("memo='電池'"));
        // What remains is 396 + 360 = 756 plus the tax on 756.
        Assert.Equal(756 + m.TaxRound(756 * 0.1), Math.Abs(Month()));

        // OK to the load confirmation and OK to the delete confirmation.
        Answer(DialogResult.OK, DialogResult.OK);
        Menu(f, "mnuHistory").DropDownItems[0].PerformClick();
        Find<Button>(f, "btnDel").PerformClick();
        Assert.Equal(0, Count("1"));
        Assert.Equal(0, m.GetTableValue("SELECT Count(*) FROM receipt"));
        Assert.Equal(0, Month());
        // With no receipts left, the history menu is disabled.
        Assert.False(Menu(f, "mnuHistory").Enabled);

        // an upgraded ledger numbers its old receipts from the rows' ids, so such a number may be the id of another receipt's row
        Enter();
        // The first receipt's number is changed to the ID of one of the second receipt's rows, in
        // both tables, to build the clash the comment above describes.
        int old = m.GetTableValue("SELECT receiptno FROM receipt WHERE ID=(SELECT Min(ID) FROM receipt)");
        Enter();
        int id = m.GetTableValue("SELECT Max(ID) FROM receipt");
        // rows is how many receipt rows the second receipt has; after the delete exactly these
        // must remain.
        int rows = m.GetTableValue("SELECT Count(*) FROM receipt WHERE receiptno=(SELECT receiptno FROM receipt WHERE ID=" + id + ")");
        m.DBExec("UPDATE receipt SET receiptno=" + id + " WHERE receiptno=" + old);
        m.DBExec("UPDATE kakei SET receipt=" + id + " WHERE receipt=" + old);
        f = Open();
        Answer(DialogResult.OK, DialogResult.OK);
        // Item 1 loads the older receipt, the renumbered one, and deleting it must leave the other
        // receipt's rows alone.
        Menu(f, "mnuHistory").DropDownItems[1].PerformClick();
        Find<Button>(f, "btnDel").PerformClick();
        Assert.Equal(rows, m.GetTableValue("SELECT Count(*) FROM receipt"));
    }

    [Fact]
    public void TemplateIsSavedUnderANameAndLoadsTheLinesBack()
    {
        var f = Open();
        Find<TextBox>(f, "txShop2").Text = "かどや";
        Find<ComboBox>(f, "cmbBank").SelectedValue = bank.bank;
        // 税込 is picked from the tax column's list.
        Line(f, 0, "牛乳", "食費", "乳製品", "198", "2", "税込");
        // The string is typed into the template-name input box.
        Answer("いつもの");
        Menu(f, "mnuTemplateSave").PerformClick();
        // OK answers the box mnuReceiptNew shows; the bank is then switched to cash so loading has
        // to set it back.
        Answer(DialogResult.OK);
        Menu(f, "mnuReceiptNew").PerformClick();
        Find<ComboBox>(f, "cmbBank").SelectedValue = m.GenkinNo;
        Assert.Equal("", Sheet(f).Cells[0, Hinmei].Text);

        // Only the saved template's menu entry has a Tag.
        var load = Menu(f, "mnuTemplate").DropDownItems.Cast<ToolStripItem>().Single(i => i.Tag != null);
        Assert.Equal("いつもの", load.Text);
        // Yes confirms loading the template into the receipt.
        Answer(DialogResult.Yes);
        load.PerformClick();
        // The number cells show two decimals, which are stripped before comparing.
        Assert.Equal(new[] { "牛乳", "198", "食費", "乳製品", "税込" }, new[] { Hinmei, Unit, Komoku, Utiwake, Tax }.Select(c => Sheet(f).Cells[0, c].Text.Replace(".00", "")));
        Assert.Equal("かどや", Find<TextBox>(f, "txShop2").Text);
        Assert.Equal(bank.bank, Find<ComboBox>(f, "cmbBank").SelectedValue);
    }

    [Fact]
    public void ItemsAndShopsArePickedFromTheirListsByLabelTabAndTheItemsSort()
    {
        var f = Open();
        var items = Find<ListBox>(f, "lstHinmei");
        Func<string[]> names = () => items.Items.Cast<DataRowView>().Select(r => (string)r["memo"]).ToArray();
        Menu(f, "mnuSortID").PerformClick();
        Assert.Equal(new[] { "キャベツ", "洗剤" }, names());
        Menu(f, "mnuSortHinmei").PerformClick();
        // Sorting by name gives ordinal order of the item names.
        Assert.Equal(new[] { "キャベツ", "洗剤" }.OrderBy(s => s, StringComparer.Ordinal).ToArray(), names());
        // Tab 0 is the 野菜 label, so only the labelled item is listed.
        Find<zTabCtrl>(f, "zTabHinmei").SelectedIndex = 0;                     // 野菜
        Assert.Equal(new[] { "キャベツ" }, names());
        items.SelectedIndex = -1;                                               // right-clicked with no item chosen: no delete
        // OnMouseUp is called by reflection to stand in for a right-click.
        typeof(Control).GetMethod("OnMouseUp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(items, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0) });
        Assert.False(Menu(f, "mnuPopupHinmeiDel").Available);
        items.Focus();
        items.SelectedIndex = 0;
        // btnAddRow copies the selected item into row 0 with its category and breakdown.
        Find<Button>(f, "btnAddRow").PerformClick();
        Assert.Equal("キャベツ", Sheet(f).Cells[0, Hinmei].Text);
        Assert.Equal("食費", Sheet(f).Cells[0, Komoku].Text);
        Assert.Equal("野菜", Sheet(f).Cells[0, Utiwake].Text);

        Find<Button>(f, "btnShop2").PerformClick();
        var shops = Find<ListBox>(f, "lstShop");
        Assert.True(Find<Panel>(f, "pnlShop").Visible);
        Assert.Equal(2, shops.Items.Count);
        Find<zTabCtrl>(f, "zTabShop").SelectedIndex = 0;                       // スーパー
        Assert.Equal(new[] { "まるや" }, shops.Items.Cast<DataRowView>().Select(r => (string)r["shop"]));
        shops.SelectedIndex = 0;                                                // clicked
        // A click on a shop fills the shop box and hides the panel.
        typeof(Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(shops, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
        Assert.Equal("まるや", Find<TextBox>(f, "txShop2").Text);
        Assert.False(Find<Panel>(f, "pnlShop").Visible);
    }

    [Fact]
    public void PictureIsShrunkStoredAndShownAgain()
    {
        var f = Open();
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
        // 1,600 × 900 is stored as 800 × 450, half of each side.
        using (var b = new Bitmap(1600, 900)) b.Save(file);
        // the file chosen in the open dialog of mnuCGLoad is read by cgread
        typeof(frmReceipt).GetMethod("cgread", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(f, new object[] { file });
        Line(f, 0, "牛乳", "食費", "", "198", "1", "税込");
        Find<Button>(f, "btnAdd").PerformClick();
        // The newest receipt number is the one just saved.
        int no = m.GetTableValue("SELECT Max(receiptno) FROM receipt");
        using (var ms = new MemoryStream((byte[])m.getReceiptCG(no).Rows[0]["cgdata"]))
        using (var img = Image.FromStream(ms)) Assert.Equal(new Size(800, 450), img.Size);
        Answer(DialogResult.OK);
        Menu(f, "mnuHistory").DropDownItems[0].PerformClick();
        Assert.Equal(new Size(800, 450), Find<PictureBox>(f, "picCG").Image.Size);
    }

    [Fact]
    public void PrintShowsThePreviewOfTheSavedReceipt()
    {
        var f = Enter();
        Answer(DialogResult.OK);
        Menu(f, "mnuHistory").DropDownItems[0].PerformClick();
        string title = null; Size page = Size.Empty; List<string[]> lines = null;
        // The print preview is answered with an action that reads its title, page image and lines
        // before closing it.
        Answer(new Action<Form>(p =>
        {
            title = p.Text;
            page = Find<PictureBox>(p, "picPage").Image.Size;
            lines = (List<string[]>)typeof(frmPrint).GetField("lines", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(p);
        }));
        Menu(f, "mnuPrint").PerformClick();
        Assert.Contains("まるや", title);
        Assert.Equal(new Size(827, 1169), page);                          // one A4 page
        Assert.Contains("396", lines.Single(l => l.Contains("牛乳")));
        Assert.Contains("食費", lines.Single(l => l.Contains("牛乳")));             // the category's name, not its number
        // The footer total is formatted with thousands separators.
        Assert.Contains((2036 + m.TaxRound(2036 * 0.1)).ToString("#,0"), lines.Last()); // the total footer
    }

    [Fact]
    public void AnUnknownItemWithOnlyAnAmountIsAskedAboutOnceAndGetsThePriceFromTheAmount()
    {
        var f = Open();
        Answer(DialogResult.No);                                               // asked once, when the item is entered
        Type(f, 0, Hinmei, "牛乳");
        Type(f, 0, Komoku, "食費");
        // Only the amount is given; saving derives price 250 at quantity 1.
        Type(f, 0, Outgo, "250");
        Type(f, 0, Hinmei, "牛乳");                                             // typed again unchanged: not asked again
        Find<Button>(f, "btnAdd").PerformClick();
        Assert.Equal(1, Count("memo='牛乳' AND quantity=1 AND price=250 AND money=250"));
    }

    [Fact]
    public void ReceiptWithoutLinesOrAmountsIsRefused()
    {
        var f = Open();
        // With no lines nothing is asked, so no answer is queued; a box would be recorded as
        // unasked.
        Find<Button>(f, "btnAdd").PerformClick();                              // no lines
        Line(f, 0, "牛乳", "食費", "", "0", "1", "税込");
        Answer(DialogResult.OK);                                               // 小計が0円
        Find<Button>(f, "btnAdd").PerformClick();
        Assert.Equal(0, Count("1"));
        Assert.Equal("牛乳", Sheet(f).Cells[0, Hinmei].Text);                  // kept for correcting
        // The kept line gets a price, and the next save goes through.
        Type(f, 0, Unit, "150");
        Find<Button>(f, "btnAdd").PerformClick();
        Assert.Equal(1, Count("memo='牛乳' AND money=150"));
    }

    [Fact]
    public void APriceTypedAfterANewItemIsRegisteredIsKept()
    {
        var f = Open();
        var ss = Find<FpSpread>(f, "ssInput");
        // Setting the editor's text starts the item entry; moving to the next cell brings up the
        // question about registering it, then the input box for its reading.
        ss.EditingControl.Focus();                                             // the item cell's editor, open from the start
        ss.EditingControl.Text = "牛乳";
        Answer(DialogResult.Yes, "ぎゅうにゅう");                               // registered, with its reading
        Sheet(f).SetActiveCell(0, Unit);                                       // as Return in the editor does
        ss.EditMode = true;
        ss.EditingControl.Text = "198";
        ss.EditMode = false;
        Assert.Equal("牛乳", Sheet(f).Cells[0, Hinmei].Text);
        // The price typed after the registration prompts is still in the cell.
        Assert.Equal(198m, Convert.ToDecimal(Sheet(f).Cells[0, Unit].Value));
    }

    [Fact]
    public void HalfAYenOfTaxIsRoundedUpWhenRoundingToTheNearest()
    {
        m.TaxMode = 2;                                                         // 四捨五入
        var f = Open();
        Line(f, 0, "牛乳", "食費", "", "105", "1", "10%");
        // 105 × 10% = 10.5, which rounds to 11 in this mode; the line's tax is read from the total
        // box.
        Assert.Equal(11, Convert.ToInt32(Find<FpSpread>(f, "sscTaxmo").ActiveSheet.Cells[1, 0].Value));
    }

    [Fact]
    public void TheTwentiethTemplateIsOverwrittenUnderItsOwnName()
    {
        // All 20 template slots are filled, named t0 to t19.
        for (int i = 0; i < 20; i++) m.writeDef("ReceiptTmpM_" + i, "現金\tt" + i);
        var f = Open();
        Find<TextBox>(f, "txShop2").Text = "かどや";
        // Saving under the existing name t19 asks whether to overwrite, and Yes does, so the shop
        // goes into slot 19.
        Answer("t19", DialogResult.Yes);                                       // 上書きしますか
        Menu(f, "mnuTemplateSave").PerformClick();
        Assert.Equal("かどや", m.getDefStr("ReceiptTmpS_19"));
    }

    [Fact]
    public void ALineWithoutATaxRateIsRefusedWithTheCursorOnTheRate()
    {
        var f = Open();
        Type(f, 0, Komoku, "食費");
        Type(f, 0, Outgo, "250");
        // The rate is cleared on the cell directly, without the editor.
        Sheet(f).Cells[0, Tax].Text = "";
        Find<Button>(f, "btnAdd").PerformClick();
        Assert.Equal(0, Count("1"));
        // The refusal leaves the active cell on the tax column.
        Assert.Equal(Tax, Sheet(f).ActiveColumnIndex);
    }

    [Fact]
    public void ASecondLineWithoutARateTakesTheRateOfTheFirst()
    {
        var f = Open();
        Type(f, 0, Komoku, "食費");
        Type(f, 0, Outgo, "250");
        Type(f, 0, Tax, "8%");
        Type(f, 1, Komoku, "食費");
        Type(f, 1, Outgo, "100");
        Assert.Equal("8%", Sheet(f).Cells[1, Tax].Text);
    }

    [Fact]
    public void TheTotalBoxShowsTheWholeTotalWithTheTaxColumnShown()
    {
        var f = Open();
        var box = Find<FpSpread>(f, "sscTaxmo");
        // Row 2, column 0 of the total box must show at least one font line's height inside the
        // control.
        Rectangle total = box.GetCellRectangle(0, 0, 2, 0);                    // 合計, beside the footer's third row
        Assert.True(Math.Min(total.Bottom, box.ClientSize.Height) - total.Top >= box.Font.Height, total + " in " + box.ClientSize);
    }

    [Fact]
    public void APriceTypedIntoAClickedFilledCellReplacesIt()
    {
        var f = Open();
        var items = Find<ListBox>(f, "lstHinmei");
        items.Focus();
        items.SelectedIndex = 0;
        // Selecting item 0 and adding it fills the row's price.
        Find<Button>(f, "btnAddRow").PerformClick();                           // the item fills its price
        var ss = Find<FpSpread>(f, "ssInput");
        Sheet(f).SetActiveCell(0, Unit);
        Rectangle c = ss.GetCellRectangle(0, 0, 0, Unit);
        // OnMouseDown on the cell opens its editor as a click would.
        typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(ss, new object[] { new MouseEventArgs(MouseButtons.Left, 1, c.X + 5, c.Y + 5, 0) });
        ((TextBox)ss.EditingControl).SelectedText = "210";                    // typed into the editor the click opened
        ss.EditMode = false;
        // The typed price replaces the filled price instead of being inserted into it.
        Assert.Equal(210m, Convert.ToDecimal(Sheet(f).Cells[0, Unit].Value));
    }
}
