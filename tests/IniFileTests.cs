/*
 * Checks ini settings as M10data and IniFile read and write them. The first test writes with one
 * M10data instance, reads back through a second one, deletes through the second and reads through
 * the first again, so all instances share one file. The second test writes raw Shift-JIS bytes
 * into a file that an IniFile instance already points at, and reads them through that instance.
 */
using System;
using System.IO;
using System.Text;
using mom10;
using Xunit;

// Settings in the ini file, as M10data reads and writes them.
public class IniFileTests
{
    [Fact]
    public void Settings_survive_a_restart_and_deletes()
    {
        var m = new M10data();
        m.writeIniString("IniTest", "DataName", "家計簿 テスト");
        m.writeIniNum("IniTest", "Tax1", 10);
        m.writeIniString("IniTest", "Flag", "True");
        m.writeIniString("IniTest2", "Keep", "1");

        var again = new M10data();      // a new run reads the file
        Assert.Equal("家計簿 テスト", again.getIniString("IniTest", "DataName", "x"));
        Assert.Equal(10L, again.getIniNum("IniTest", "Tax1", 0L));
        // The string "True" read as a number gives 1.
        Assert.Equal(1L, again.getIniNum("IniTest", "Flag", 0L));
        Assert.Equal("def", again.getIniString("IniTest", "Missing", "def"));

        again.DeleteIniKey("IniTest", "Tax1");
        // Once the key is deleted, the default 8 comes back.
        Assert.Equal(8L, m.getIniNum("IniTest", "Tax1", 8L));
        again.DeleteIniSession("IniTest");
        Assert.Equal("x", m.getIniString("IniTest", "DataName", "x"));
        // Deleting section IniTest leaves section IniTest2 in place.
        Assert.Equal("1", m.getIniString("IniTest2", "Keep"));
    }

    [Fact]
    public void Old_Windows_ini_is_read_and_written_in_a_new_folder()
    {
        // A mom9.ini as Windows wrote it: Shift-JIS, CRLF, section names in another case.
        string dir = Path.Combine(Path.GetTempPath(), "mom10ini" + Guid.NewGuid().ToString("N"));
        string path = Path.Combine(dir, "sub", "mom10.ini");
        var ini = new IniFile(path);
        // This write only creates the folders and the file; the next line overwrites the file
        // completely.
        ini["Setup", "DataName"] = "マム";          // creates the missing folders
        File.WriteAllBytes(path, Encoding.GetEncoding(932).GetBytes("[SETUP]\r\nScreenDotX = 1024\r\nDataName=家計簿\r\n"));
        // Reads must come from the file as it is now. Section and key names match regardless of
        // case, and spaces around '=' are trimmed.
        Assert.Equal("1024", ini["Setup", "ScreenDotX"]);
        Assert.Equal("家計簿", ini["setup", "dataname"]);
        // A missing key gives null with two indexes, or the given default with three.
        Assert.Null(ini["Window", "frmMain"]);
        Assert.Equal("-", ini["Window", "frmMain", "-"]);
        Directory.Delete(dir, true);
    }
}
