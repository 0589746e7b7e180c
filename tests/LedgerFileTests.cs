/*
 * Drives the File menu and toolbar of a real frmMain against ledgers kept in a temporary folder.
 * The constructor points the settings at that folder, clears automatic opening and updating,
 * creates one ledger and records it as the last one used; each test then calls Start to open the
 * main window on it. Modal dialogs block the calling code, so every menu click goes through Run,
 * whose timer finds each new modal form, logs its type in shown and lets the current answer
 * delegate fill and close it. Dispose closes all windows inside Run and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using mom10;
using Xunit;

// Ledger files: the File menu and toolbar on a running main window, dialogs answered as a user would.
public class LedgerFileTests : IDisposable
{
    /// <summary>
    /// The trailing backslash lets tests build paths by plain concatenation.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "mom10file" + Guid.NewGuid().ToString("N")) + "\\";
    /// <summary>
    /// Type names of every modal form Run has answered, in order; Start clears it after startup.
    /// </summary>
    readonly List<string> shown = new List<string>();
    /// <summary>
    /// The handler for the current test. It returns true when it has dealt with a form and false to
    /// leave the default answer to Run.
    /// </summary>
    Func<Form, bool> answer = f => false;
    frmMain main;

    public LedgerFileTests()
    {
        M10.m10d = new M10data();
        M10.m10d.writeIniString("Setup", "AutoOpenData", "");
        M10.m10d.writeIniNum("Setup", "AutoUpdate", 0);
        M10.m10d.setDataFolder(dir);
        // The test requires CreateDB to return false. The ledger is closed again and only recorded
        // as LastDataName, and the tests then expect the main window to have it open.
        Assert.False(M10.m10d.CreateDB("家計簿", M10.m10d.GetDataTemplate().DocumentElement));
        M10.m10d.CloseDB(true);
        M10.m10d.LastDataName = "家計簿";
    }

    public void Dispose()
    {
        // Resets the handler so a test's own answers are not applied to dialogs raised while
        // closing.
        answer = f => false;
        Run(() => { foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) f.Close(); });
        Directory.Delete(dir, true);
    }

    static T Find<T>(Control f, string name) where T : Control { return (T)f.Controls.Find(name, true)[0]; }
    static void Click(Form f, string button) { Find<Button>(f, button).PerformClick(); }

    /// <summary>
    /// Searches depth-first, going into drop-down items, and returns the first item with that name,
    /// or null.
    /// </summary>
    static ToolStripItem Item(ToolStripItemCollection items, string name)
    {
        foreach (ToolStripItem t in items)
        {
            if (t.Name == name) return t;
            ToolStripItem d = (t is ToolStripDropDownItem) ? Item(((ToolStripDropDownItem)t).DropDownItems, name) : null;
            if (d != null) return d;
        }
        return null;
    }
    ToolStripItem Item(string name)
    {
        // The menu strip is searched before the toolbar.
        foreach (ToolStrip ts in main.Controls.Find("menuStrip1", true).Concat(main.Controls.Find("tsToolbar", true)).Cast<ToolStrip>())
        {
            ToolStripItem t = Item(ts.Items, name);
            if (t != null) return t;
        }
        return null;
    }

    // Runs an action while a timer answers each modal window once through `answer` (false = not
    // handled: messages are answered Yes, others OK).
    void Run(Action act)
    {
        // Each form is answered only once, even though the timer ticks every 100 ms for as long as
        // the form stays open.
        var done = new HashSet<Form>();
        var t = new Timer { Interval = 100 };
        t.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                // Skips forms that are not modal, not visible, the main or splash window, or
                // already answered.
                if (!f.Modal || !f.Visible || f is frmMain || f is frmSplash || !done.Add(f)) continue;
                shown.Add(f.GetType().Name);
                Form g = f;     // answered from the dialog's own loop, so the messages it raises are answered too
                g.BeginInvoke((Action)(() => { if (!answer(g)) g.DialogResult = g.GetType().Name == "MessageBoxForm" ? DialogResult.Yes : DialogResult.OK; }));
            }
        };
        t.Start();
        // While act blocks inside a dialog's modal loop, this Windows Forms timer keeps ticking on
        // that loop. The finally block stops it even when an assertion inside act fails.
        try { act(); } finally { t.Stop(); t.Dispose(); }
    }

    void Menu(string name) { Run(() => Item(name).PerformClick()); }

    void Start()
    {
        // The frmRegst dialog shown at startup is answered No; everything else gets the default
        // answer.
        answer = f => { if (f is frmRegst) { f.DialogResult = DialogResult.No; return true; } return false; };
        Run(() => { main = new frmMain(); main.Splash = new frmSplash(); main.Splash.Show(); main.Show(); });
        Assert.True(main.Visible);
        shown.Clear();
    }

    // The file dialog of Mono: file name box and its Open/Save button.
    static bool SaveAs(Form f, string file)
    {
        // Handles only the DialogForm type; any other form returns false so the test's handler can
        // check it next.
        if (f.GetType().Name != "DialogForm") return false;
        var all = new List<Control>();
        Action<Control> walk = null;
        walk = c => { foreach (Control x in c.Controls) { all.Add(x); walk(x); } };
        walk(f);
        // The name box is a plain ComboBox, not a subclass, with DropDown style. A null file keeps
        // the name the dialog offers.
        if (file != null) all.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox)).Text = file;
        // The accept button is the visible one that is not the cancel button, has no preset
        // DialogResult and is not Help.
        all.OfType<Button>().First(b => b.Visible && b != f.CancelButton && b.DialogResult == DialogResult.None && b.Text != "Help").PerformClick();
        return true;
    }

    /// <summary>
    /// Returns the first komoku with ctype=1 and komoku2=0, or 0 if there is none.
    /// </summary>
    static int Komoku() { return (int)M10.m10d.DBExec("SELECT komoku FROM komokuTBL WHERE ctype=1 AND komoku2=0", 0L); }

    [Fact]
    public void SecondLedgerIsMadeAndTheFileMenuSwitchesBetweenThem()
    {
        Start();
        answer = f => { if (f is frmNewdata) { Find<TextBox>(f, "txtName").Text = "別口"; Click(f, "btnOK"); return true; } return false; };
        Menu("mnuNewData");
        // Creating a ledger also brings up frmSystem, which Run closes with the default answer.
        Assert.Contains("frmSystem", shown);
        Assert.Equal("別口", M10.m10d.DataName);
        var items = Item("mnuData") as ToolStripMenuItem;
        // Sorting ordinally keeps the expected order independent of culture.
        Assert.Equal(new[] { "別口", "家計簿" }, items.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).OrderBy(s => s, StringComparer.Ordinal).ToArray());
        Run(() => items.DropDownItems.Cast<ToolStripMenuItem>().First(i => i.Text == "家計簿").PerformClick());
        Assert.Equal("家計簿", M10.m10d.DataName);
        Assert.True(items.DropDownItems.Cast<ToolStripMenuItem>().First(i => i.Text == "家計簿").Checked);
        Assert.EndsWith(" - 家計簿", main.Text);
    }

    [Fact]
    public void DeletingRefusesTheOpenLedgerAndDeletesAnother()
    {
        Assert.False(M10.m10d.CreateDB("不要", M10.m10d.GetDataTemplate().DocumentElement));
        M10.m10d.CloseDB(true);
        Start();
        int messages = 0;
        answer = f =>
        {
            if (f.GetType().Name == "MessageBoxForm") { messages++; return false; }
            if (!(f is frmDataDel)) return false;
            var lst = Find<ListBox>(f, "lstData");
            lst.SelectedItem = "家計簿";
            // The refusal raises a message, counted above, and the dialog stays open.
            Click(f, "btnDel");                 // refused: it is open
            Assert.True(f.Visible);
            lst.SelectedItem = "不要";
            Click(f, "btnDel");                 // asked, then deleted
            return true;
        };
        Menu("mnuDataDel");
        // Two messages are expected: the refusal for the open ledger and the confirmation before
        // deleting the other.
        Assert.Equal(2, messages);
        Assert.True(File.Exists(dir + "家計簿.m10d"));
        Assert.False(File.Exists(dir + "不要.m10d"));
        Assert.Equal("家計簿", M10.m10d.DataName);
        Assert.DoesNotContain("不要", ((ToolStripMenuItem)Item("mnuData")).DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
    }

    [Fact]
    public void DataFolderMovesTheLedgersThere()
    {
        Start();
        // The new folder mixes '/' and '\' separators, and DataFolder is expected to keep the path
        // exactly as typed.
        string to = dir.TrimEnd('\\') + "/移動先\\";
        answer = f => { if (f is frmDataFolder) { Find<TextBox>(f, "txtFolder").Text = to; Click(f, "btnOK"); return true; } return false; };
        Menu("mnuDataFolder");
        Assert.Equal(to, M10.m10d.DataFolder);
        // A fresh M10data reads the same folder, so the change was stored in the ini file.
        Assert.Equal(to, new M10data().DataFolder);
        Assert.True(File.Exists(to + "家計簿.m10d"));
        Assert.False(File.Exists(dir + "家計簿.m10d"));
        Assert.True(M10.m10d.CheckOpenDB());
        Assert.Equal("家計簿", M10.m10d.DataName);
    }

    [Fact]
    public void BackupToAFileThenRestoreFromIt()
    {
        Start();
        M10.m10d.writeDef("Memo", "保存前");
        M10.m10d.WriteDiary(new itemDiary { date = DateTime.Today, title = "保存前" });
        string bak = dir + "backup\\家計簿.m10d";
        answer = f => SaveAs(f, null);     // the offered name in the offered folder
        // The toolbar backup accepts the offered name, which puts the file in a backup subfolder.
        Run(() => Item("tbBackup").PerformClick());
        Assert.True(File.Exists(bak));
        Assert.True(M10.m10d.CheckOpenDB());

        M10.m10d.writeDef("Memo", "保存後");
        answer = f =>
        {
            if (!(f is frmRestore)) return false;
            Find<TextBox>(f, "txtFile").Text = bak;
            Assert.Equal("家計簿", Find<TextBox>(f, "txtName").Text);
            Click(f, "btnOK");
            return true;
        };
        Menu("mnuRestore");
        Assert.Contains("frmRestore", shown);
        Assert.Equal("家計簿", M10.m10d.DataName);
        Assert.Equal("保存前", M10.m10d.getDefStr("Memo"));
        // A .m10db copy of the replaced contents is left beside the ledger.
        Assert.True(File.Exists(dir + "家計簿.m10db"));     // the replaced contents are kept

        // a diary file beside the backup that cannot be read in (its day is in the backup already) fails the restore
        File.Copy(bak, Path.ChangeExtension(bak, ".mdd"));
        M10.m10d.writeDef("Memo", "保存後");
        Menu("mnuRestore");
        // The failed restore leaves the memo as it was before.
        Assert.Equal("保存後", M10.m10d.getDefStr("Memo"));
    }

    [Fact]
    public void BackupOntoAnExistingNameAsksFirst()
    {
        Start();
        string bak = dir + "backup\\家計簿.m10d";
        Directory.CreateDirectory(dir + "backup");
        File.WriteAllText(bak, "前のバックアップ");
        bool asked = false;
        answer = f =>
        {
            if (SaveAs(f, null)) return true;
            // The overwrite question is a plain Form rather than a message box; cancelling it must
            // leave the earlier backup untouched.
            if (f.GetType() != typeof(Form)) return false;
            asked = true;
            f.DialogResult = DialogResult.Cancel;   // 保存キャンセル
            return true;
        };
        Menu("mnuDataBackup");
        Assert.True(asked);
        Assert.Equal("前のバックアップ", File.ReadAllText(bak));
        Assert.True(M10.m10d.CheckOpenDB());
    }

    [Fact]
    public void BackupOntoTheOpenLedgerItselfIsRefused()
    {
        Start();
        M10.m10d.writeDef("Memo", "残す");
        int messages = 0;
        answer = f =>
        {
            // The path uses forward slashes, the way the dialog spells it, so the same file must
            // be recognised despite the different separators.
            if (SaveAs(f, (dir + "家計簿.m10d").Replace('\\', '/'))) return true;     // as the dialog spells it
            if (f.GetType().Name == "MessageBoxForm") messages++;
            if (f.GetType() != typeof(Form)) return false;
            // Answering Yes to overwrite still leads to exactly one refusal message, and the
            // ledger keeps its memo.
            f.DialogResult = DialogResult.Yes;      // 上書き保存
            return true;
        };
        Menu("mnuDataBackup");
        Assert.Equal(1, messages);                  // 同じファイル同士で上書きはできません
        Assert.True(File.Exists(dir + "家計簿.m10d"));
        Assert.Equal("残す", M10.m10d.getDefStr("Memo"));
    }

    [Fact]
    public void LedgerInTheDefaultDataFolderIsShownByNameAndGetsARestorePoint()
    {
        // With DataFolder empty, the fresh M10data on the next line uses the default data folder.
        M10.m10d.writeIniString("Setup", "DataFolder", "");
        M10.m10d = new M10data();
        Assert.False(M10.m10d.CreateDB("既定", M10.m10d.GetDataTemplate().DocumentElement));
        M10.m10d.CloseDB(true);
        M10.m10d.LastDataName = "既定";
        Start();
        Assert.EndsWith(" - 既定", main.Text);
        M10.m10d.writeDef("Memo", "閉じたとき");
        main.Close();
        // Closing the main window leaves at least one restore-point folder named after the ledger
        // followed by "__".
        Assert.True(Directory.GetDirectories(M10.m10d.getRPointFolder(), "既定__*").Length > 0);
    }

    [Fact]
    public void RestorePointsOfALedgerOutsideTheDataFolderCanBeListed()
    {
        string outside = dir + "外\\別口.m10d";
        Directory.CreateDirectory(dir + "外");
        File.Copy(dir + "家計簿.m10d", outside);
        Start();
        // Opening goes through Run in case it raises dialogs.
        Run(() => Assert.True(M10.m10d.OpenDB(outside)));
        answer = f => { if (f is frmRPoint) { f.DialogResult = DialogResult.Cancel; return true; } return false; };
        Menu("mnuRPoint");
        Assert.Contains("frmRPoint", shown);
        Assert.True(M10.m10d.CheckOpenDB());
    }

    [Fact]
    public void RestorePointMadeOnClosingCanBeGoneBackTo()
    {
        Start();
        M10.m10d.writeDef("Memo", "閉じたとき");
        main.Close();
        Assert.True(Directory.GetDirectories(M10.m10d.getRPointFolder(), "家計簿__*").Length > 0);

        // A new M10data stands for a second program start after the window was closed.
        M10.m10d = new M10data();
        Start();
        M10.m10d.writeDef("Memo", "そのあと");
        answer = f => { if (f is frmRPoint) { Click(f, "btnOK"); return true; } return false; };
        Menu("mnuRPoint");
        Assert.Contains("frmRPoint", shown);
        Assert.Equal("閉じたとき", M10.m10d.getDefStr("Memo"));
        Assert.Equal("家計簿", M10.m10d.DataName);
    }

    [Fact]
    public void RecalcRebuildsTheTotalsFromTheEntries()
    {
        Start();
        int k = Komoku();
        M10.m10d.WriteKakei(new itemKakei { komoku = k, money = 1234, memo = "パン", bank = M10.m10d.GenkinNo });
        // The query reads today's day total (mmode=0, cday as an OLE Automation date) on the
        // category's display row.
        string total = "SELECT Sum([money]) FROM calc WHERE mmode=0 AND cday=" + DateTime.Today.ToOADate() + " AND dsprow=(SELECT dsprow FROM komokuTBL WHERE komoku=" + k + ")";
        // WriteKakei alone leaves calc at 0; only the recalculation fills in the 1234.
        Assert.Equal(0m, M10.m10d.DBExec(total, 0m));
        Menu("mnuRecalc");
        Assert.Contains("frmRecalc", shown);
        Assert.Equal(1234m, M10.m10d.DBExec(total, 0m));
    }

    [Fact]
    public void ExportWritesEntriesAndDiaryOfThePeriod()
    {
        Start();
        int k = Komoku();
        M10.m10d.WriteKakei(new itemKakei { komoku = k, money = 500, memo = "牛乳,低脂肪", bank = M10.m10d.GenkinNo });
        // The year-old entry falls before the start date set below (yesterday), so the exported
        // file holds only the header and one row.
        M10.m10d.WriteKakei(new itemKakei { komoku = k, money = 900, memo = "去年", iday = DateTime.Today.AddYears(-1), cday = DateTime.Today.AddYears(-1), bank = M10.m10d.GenkinNo });
        M10.m10d.WriteDiary(new itemDiary { date = DateTime.Today, title = "晴れ", memo = "散歩した\n夕焼け" });
        // Each pass sets a new handler that captures its own kind, so the exports run one after
        // the other.
        foreach (string kind in new[] { "rdoKakei", "rdoDiary" })
        {
            answer = f =>
            {
                if (SaveAs(f, dir + kind + ".csv")) return true;
                if (!(f is frmDataExport)) return false;
                Find<RadioButton>(f, kind).Checked = true;
                Find<DateTimePicker>(f, "dteStart").Value = DateTime.Today.AddDays(-1);
                Click(f, "btnOK");
                return true;
            };
            Menu("mnuExport");
        }
        string[] kakei = File.ReadAllLines(dir + "rdoKakei.csv", Encoding.GetEncoding("shift_jis"));
        Assert.Equal(2, kakei.Length);
        Assert.StartsWith("日付,費目,内訳,品名,金額", kakei[0]);
        Assert.Contains(DateTime.Today.ToString("yyyy/MM/dd") + ",", kakei[1]);
        // The comma in the memo is written as $・$ so it does not split the CSV field.
        Assert.Contains(",牛乳$・$低脂肪,500,", kakei[1]);
        string[] diary = File.ReadAllLines(dir + "rdoDiary.csv", Encoding.GetEncoding("shift_jis"));
        // The newline in the diary text is written as a space.
        Assert.Equal(new[] { "日付,タイトル,サブタイトル,日記", DateTime.Today.ToString("yyyy/MM/dd") + ",晴れ,,散歩した 夕焼け" }, diary);
    }

    [Fact]
    public void ExitKeepsWindowPositionViewAndLedgerForTheNextStart()
    {
        M10.m10d.writeIniNum("Setup", "mainmodemode", (int)M10data.MainModeNum.終了保持);
        M10.m10d.writeIniNum("Setup", "mainmode", (int)M10data.MainModeNum.カレンダー);
        Start();
        main.SetDesktopBounds(40, 50, 700, 500);
        // Both the view mode and LastDataName are overwritten after start; exiting must write back
        // the calendar view and the open ledger.
        M10.m10d.writeIniNum("Setup", "mainmode", 0);
        new M10data().LastDataName = "ほか";
        Menu("mnuExit");
        Assert.False(main.Visible);
        Assert.False(M10.m10d.CheckOpenDB());
        Assert.Equal((int)M10data.MainModeNum.カレンダー, M10.m10d.getIniNum("Setup", "mainmode", 0));
        Assert.Equal("家計簿", M10.m10d.LastDataName);

        M10.m10d = new M10data();
        Start();
        // The second start restores the window bounds that were set before the exit.
        Assert.Equal(new System.Drawing.Rectangle(40, 50, 700, 500), main.DesktopBounds);
        Assert.Equal("家計簿", M10.m10d.DataName);
    }
}
