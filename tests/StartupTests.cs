using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using mom10;
using Xunit;

// The program starts: the main window's Load with its start-up dialogs answered as a user would.
public class StartupTests : IDisposable
{
    // the code tells a path from a bare ledger name by a backslash, so the data folder ends with one
    readonly string dir = Path.Combine(Path.GetTempPath(), "mom10start" + Guid.NewGuid().ToString("N")) + "\\";
    readonly List<string> shown = new List<string>();
    int messages;

    public StartupTests()
    {
        M10.m10d = new M10data();
        M10.m10d.writeIniString("Setup", "AutoOpenData", "");
    }

    public void Dispose()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) f.Close();
    }

    static void Type(Form f, string box, string text) { f.Controls.Find(box, true)[0].Text = text; }
    static void Click(Form f, string button) { ((Button)f.Controls.Find(button, true)[0]).PerformClick(); }

    // Runs body while answering each modal dialog once with answer (false = not handled: OK);
    // message boxes are counted and answered Yes.
    void Drive(Func<Form, bool> answer, Action body)
    {
        var done = new HashSet<Form>();
        var t = new Timer { Interval = 100 };
        t.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (!f.Modal || !f.Visible || !done.Add(f)) continue;
                shown.Add(f.GetType().Name);
                if (f.GetType().Name == "MessageBoxForm") { messages++; f.DialogResult = DialogResult.Yes; }
                // answered from the message loop, not inside the tick: a timer does not tick again
                // while its handler runs, and an answer may open a message box
                else f.BeginInvoke(new Action(() => { if (!answer(f)) f.DialogResult = DialogResult.OK; }));
            }
        };
        t.Start();
        body();
        t.Stop();
        t.Dispose();
    }

    // Starts the main window as Main does.
    frmMain Start(Func<Form, bool> answer)
    {
        var main = new frmMain();
        main.Splash = new frmSplash();
        main.Splash.Show();
        Drive(answer, main.Show);
        return main;
    }

    bool Regst(Form f)
    {
        if (f is frmRegst) { f.DialogResult = DialogResult.No; return true; }
        return false;
    }

    [Fact]
    public void FirstStartWithoutLedgerMakesNewOneAndShowsMainOnIt()
    {
        M10.m10d.DataFolder = dir + "none\\";     // a new machine: the data folder does not exist
        bool dataTab = false;
        var main = Start(f =>
        {
            if (f is frmDataFolder) { Type(f, "txtFolder", dir); Click(f, "btnOK"); return true; }
            if (f is frmNewdata) { Type(f, "txtName", "わが家"); Click(f, "btnOK"); return true; }
            if (f is frmSystem) { dataTab = ((TabControl)f.Controls.Find("tabSystem", true)[0]).SelectedIndex == (int)frmSystem.Tab.Data; return false; }
            return Regst(f);
        });
        Assert.Equal(new[] { "frmRegst", "frmDataFolder", "frmNewdata", "frmSystem" }, shown.Where(n => n.StartsWith("frm")));
        Assert.True(dataTab);
        Assert.True(File.Exists(dir + "わが家.m10d"));
        Assert.Equal("わが家", M10.m10d.DataName);
        Assert.True(main.Visible);
        Assert.EndsWith("体験版", M10.mytitle);
        main.Close();
    }

    [Fact]
    public void LaterStartOpensTheLastLedgerDirectly()
    {
        M10.m10d.setDataFolder(dir);
        Assert.False(M10.m10d.CreateDB("前回", M10.m10d.GetDataTemplate().DocumentElement));
        M10.m10d.CloseDB(true);
        // the first start finds no ledger of the remembered name and offers the one in the folder
        var main = Start(f =>
        {
            if (f is frmDataSelect) { Click(f, "btnOK"); return true; }
            return Regst(f);
        });
        Assert.Contains("frmDataSelect", shown);
        main.Close();

        shown.Clear();
        M10.m10d = new M10data();
        main = Start(Regst);
        Assert.Equal(new[] { "frmRegst" }, shown.Where(n => n.StartsWith("frm")));
        Assert.Equal("前回", M10.m10d.DataName);
        Assert.True(main.Visible);
        main.Close();
    }

    [Fact]
    public void LedgerGivenOnTheCommandLineIsChosen()
    {
        M10.m10d.setDataFolder(dir);
        Assert.False(M10.m10d.CreateDB("持参", M10.m10d.GetDataTemplate().DocumentElement));
        M10.m10d.CloseDB(true);
        string home = Path.Combine(Path.GetTempPath(), "mom10home" + Guid.NewGuid().ToString("N"));
        string log = Path.Combine(home, ".config", "cybevel", "mom10boot.log");
        var psi = new System.Diagnostics.ProcessStartInfo("mono", "\"" + typeof(frmMain).Assembly.Location + "\" \"" + dir + "持参.m10d\"") { UseShellExecute = false };
        psi.EnvironmentVariables["HOME"] = home;
        psi.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
        var p = System.Diagnostics.Process.Start(psi);
        // the start goes on to the trial dialog once the ledger is chosen; it is ended there
        for (int i = 0; i < 300 && !(File.Exists(log) && File.ReadAllText(log).Contains("\tLicense\t")); i++) System.Threading.Thread.Sleep(100);
        p.Kill();
        Assert.Contains("\tData\t" + dir + "持参.m10d", File.ReadAllText(log));
    }

    [Fact]
    public void NewLedgerNameEmptyOrUsedIsRefused()
    {
        M10.m10d.setDataFolder(dir);
        Assert.False(M10.m10d.CreateDB("使用中", M10.m10d.GetDataTemplate().DocumentElement));
        M10.m10d.CloseDB(true);
        M10.m10d.LastDataName = "使用中";
        var main = Start(Regst);
        long size = new FileInfo(dir + "使用中.m10d").Length;
        messages = 0;
        var mnuNewData = (ToolStripMenuItem)typeof(frmMain).GetField("mnuNewData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
        Drive(f =>
        {
            if (!(f is frmNewdata)) return false;
            foreach (string name in new[] { "", "使用中" }) { Type(f, "txtName", name); Click(f, "btnOK"); }
            Click(f, "btnCancel");
            return true;
        }, mnuNewData.PerformClick);
        Assert.Equal(2, messages);
        Assert.Equal("使用中", M10.m10d.DataName);
        Assert.False(File.Exists(dir + ".m10d"));
        Assert.Equal(size, new FileInfo(dir + "使用中.m10d").Length);
        main.Close();
    }

    [Fact]
    public void LedgerWithPasswordAsksForItUntilRight()
    {
        M10.m10d.setDataFolder(dir);
        Assert.False(M10.m10d.CreateDB("鍵付き", M10.m10d.GetDataTemplate().DocumentElement));
        M10.m10d.writeDef("Password", "abc");
        M10.m10d.CloseDB(true);
        M10.m10d.LastDataName = "鍵付き";
        var answers = new Queue<string>(new[] { "xyz", "abc" });
        var main = Start(f =>
        {
            if (!(f is frmDataSelect)) return Regst(f);
            Type(f, "txtPass", answers.Dequeue());
            Click(f, "btnOK");
            return true;
        });
        Assert.Equal(2, shown.Count(n => n == "frmDataSelect"));
        Assert.Equal("鍵付き", M10.m10d.DataName);
        Assert.True(main.Visible);
        main.Close();
    }
}
