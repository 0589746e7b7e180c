/*
 * Entry point: creates the shared data object, shows the splash screen while the main window
 * loads (frmMain_Load writes to it and takes it down) and runs the main window.
 */
using System;
using System.Windows.Forms;

namespace mom10
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // An error in a window's handler is reported and the program goes on, as the .NET Framework's own dialog does.
            Application.ThreadException += (s, e) => MessageBox.Show("エラーが発生しました。\n" + e.Exception.Message, M10.mytitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            M10.m10d = new M10data();
            frmSplash splash = new frmSplash();
            splash.Show();
            splash.Refresh();
            frmMain main = new frmMain();
            main.Splash = splash;
            Application.Run(main);
        }
    }
}
