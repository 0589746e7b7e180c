/*
 * Runs the startup of the main bookkeeping window and provides a few small layout helpers. The
 * constructor only builds the designer controls. The Load handler then restores the window
 * position, wires up help, makes sure the data library is installed, picks a ledger file, and
 * checks the licence and the data folder. It then opens, selects, restores or creates a ledger,
 * checks the licence date, applies the display settings and shows the form. Settings, fonts and
 * the open database are shared through the static M10 and M10.m10d members. Each step writes to
 * the boot log in this order, and any exception is logged and then rethrown.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace mom10
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Only builds the designer controls and logs the version. No ledger, licence or ini work
        /// happens until the Load event, so code added here cannot rely on an open ledger.
        /// </summary>
        public frmMain()
        {
            InitializeComponent();
            M10.WriteBootLog("Version", M10.GetAppVersion());
        }

        /// <summary>
        /// Insets the window by one tenth of the screen size on each side, so it covers the middle
        /// 80% both ways. Example: a 1920x1080 screen at origin 0,0 gives Left 192, Top 108, Width
        /// 1920*8/10 = 1536 and Height 1080*8/10 = 864. Integer division truncates, so screen sizes
        /// not divisible by ten lose a fraction of a pixel.
        /// </summary>
        public void setDefaultBounds()
        {
            //指定ディスプレイの領域を取得
            int wx, wy;
            // Screen.GetBounds(this) returns the display that holds the largest part of the form,
            // so the default follows the monitor the form is on. The screen's Left and Top are
            // added because a secondary display can have a nonzero or negative origin.
            Rectangle rs = System.Windows.Forms.Screen.GetBounds(this);
            wx = rs.Width;
            wy = rs.Height;
            //位置、大きさは、モニタの中央
            Left = rs.Left + (wx / 10);
            Top = rs.Top + (wy / 10);
            Width = wx * 8 / 10;
            Height = wy * 8 / 10;
        }
        /// <summary>
        /// Uses the enum member's name as display text, so renaming a MainModeNum member changes
        /// what the user sees. Every mode except the calendar gets 画面 appended. The calendar mode
        /// returns its bare name, and any other mode returns its name followed by that suffix.
        /// </summary>
        public string GetMainModeString()
        {
            string s = mainmode.ToString();
            if (mainmode != M10data.MainModeNum.カレンダー)
            {
                s += "画面";
            }
            return s;
        }
        /// <summary>
        /// Measures the height a one-line input box needs with the shared font. The font is
        /// assigned first because a standard combo box sizes its height from its font. The request
        /// for a height of 1 is then overridden by that font-driven minimum, which is what gets
        /// returned. Each call overwrites cmbHeightMaster's font, and the result reflects whatever
        /// M10.m10d.sfont holds at call time.
        /// </summary>
        public int GetBoxHeight()
        {
            cmbHeightMaster.Font = M10.m10d.sfont;
            cmbHeightMaster.Height = 1;
            return cmbHeightMaster.Height;
        }

        /// <summary>
        /// Runs the whole startup sequence. Visible is set to false first and to true only at the
        /// very end, so every early return after Close() or all_close() leaves the window never
        /// shown.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            try
            {
                M10.WriteBootLog("Main", "Loaded");
                // The base title is read once from the assembly's title attribute. The same value
                // is reused further down, where the licence and test-mode suffixes are appended.
                AssemblyTitleAttribute title = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute));
                M10.mytitle = title.Title;
                M10.myicon = mom10.Properties.Resources.mom10exe128;
                // Keeps the window hidden while the setup, registration, folder and ledger dialogs
                // run.
                Visible = false;
                WindowState = FormWindowState.Normal;
                // Publishes this form through M10.frmmaster before any later step, so the static
                // M10 helpers called below can reach it.
                M10.frmmaster = this;
                Icon = M10.myicon;
                // The first element of GetCommandLineArgs is the program itself, so a ledger file
                // passed on the command line arrives as args[1].
                string[] args = Environment.GetCommandLineArgs();
                // When getWinPos returns true, the form falls back to the centred 80% bounds from
                // setDefaultBounds.
                if (M10.m10d.getWinPos(this))
                {
                    setDefaultBounds();
                }
                M10.WriteBootLog("Position", Bounds.ToString());
                // KeyPreview lets the form see key events before the focused control does, so the
                // shared help handler on KeyUp fires wherever the focus is in the window.
                KeyPreview = true;
                KeyUp += new KeyEventHandler(M10.HelpView_KeyUp);
                mnuHelp.Click += new EventHandler(M10.HelpView_Click);
                tbHelp.Click += new EventHandler(M10.HelpView_Click);

                //データ処理ライブラリの確認
                string aceinfo = "";
                // The text returned through aceinfo only goes to the boot log. The boolean result
                // alone decides whether the setup helper is run.
                bool aceinstalled = M10.m10d.CheckACEInstall(out aceinfo);
                M10.WriteBootLog("ACE", aceinfo);
                string dataname, autoopen, docfolder;
                int modenum;
                string serial;
                bool folderok;
                if (!aceinstalled)
                {
                    M10.WriteBootLog("ACE", "Install");
                    Splash.SetMsg("データ処理ライブラリ初期化中・・・");
                    // DoEvents lets the splash repaint the new message before the blocking setup
                    // call.
                    Application.DoEvents();
                    try
                    {
                        // Starts SetupAce.exe from the system folder with the runas verb, which
                        // requests elevation. It passes that folder in quotes as the only
                        // argument, so paths with spaces stay intact. WaitForExit blocks until the
                        // helper ends. Its exit code is not inspected. Only an exception thrown
                        // while starting it, such as a missing file or a declined elevation
                        // prompt, takes the catch branch and ends startup.
                        System.Diagnostics.Process setup = new System.Diagnostics.Process();
                        string setupexe = M10.m10d.SysPath + "\\SetupAce.exe";
                        setup.StartInfo.FileName = setupexe;
                        setup.StartInfo.Arguments = "\"" + M10.m10d.SysPath + "\"";
                        setup.StartInfo.Verb = "runas";
                        setup.Start();
                        setup.WaitForExit();
                        setup.Dispose();
                    }
                    catch (Exception)
                    {
                        M10.WriteBootLog("ACE", "Bad Install");
                        M10.m10d.MsgBox("データ処理ライブラリ初期化に失敗しました。\nプログラムを終了します。", MessageBoxButtons.OK, MessageBoxIcon.Hand, M10data.SoundItem.Talk_終了するよ, MessageBoxDefaultButton.Button1);
                        // Startup stops here while the form is still hidden.
                        all_close(true);
                        return;
                    }
                }

                //開くデータの決定
                dataname = M10.m10d.DataFolder + M10.m10d.LastDataName + ".m10d";
                // The default ledger is the data folder string plus LastDataName plus ".m10d". For
                // example, a LastDataName of "home" gives <DataFolder>home.m10d. A non-empty
                // AutoOpenData path from the ini replaces it only if that file exists, and a valid
                // command-line file below overrides both.
                autoopen = M10.m10d.getIniString("Setup", "AutoOpenData", "");
                if (autoopen != "" && File.Exists(autoopen))
                {
                    dataname = autoopen;
                }
                // The command-line file is probed with a separate M10data instance, leaving the
                // shared M10.m10d untouched. The probe is closed and disposed whether or not tryDB
                // accepts the file. A missing or rejected file only produces a warning, and
                // startup continues with the ledger chosen earlier.
                if (args.Length > 1)
                {
                    if (File.Exists(args[1]))
                    {
                        M10data testdata = new M10data();
                        if (testdata.tryDB(args[1]))
                        {
                            dataname = args[1];
                        }
                        else
                        {
                            M10.m10d.MsgBox(args[1] + " はマムデータでありません", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, M10data.SoundItem.Talk_おかしいな, MessageBoxDefaultButton.Button1);
                        }
                        testdata.CloseDB(false);
                        testdata.Dispose();
                    }
                    else
                    {
                        M10.m10d.MsgBox(args[1] + " は見つかりませんでした", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, M10data.SoundItem.Talk_おかしいな, MessageBoxDefaultButton.Button1);
                    }
                }
                // The Documents folder is used later only to look for older data folders when no
                // ledger opens. If the path is null, empty or missing, "c:" is used instead, so
                // that directory scan still has a path to search.
                docfolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                M10.WriteBootLog("Documents", docfolder);
                if (docfolder == null || docfolder == "" || !Directory.Exists(docfolder))
                {
                    docfolder = "c:";
                    M10.WriteBootLog("Documents", "Not Found !!!");
                }
                M10.WriteBootLog("DataFolder", M10.m10d.DataFolder);
                M10.WriteBootLog("Data", dataname);

                //表示モード
                modenum = (int)M10.m10d.getIniNum("Setup", "mainmodemode", 0L);
                mainmode = (M10data.MainModeNum)modenum;
                if (mainmode == M10data.MainModeNum.終了保持)
                {
                    modenum = (int)M10.m10d.getIniNum("Setup", "mainmode", 0L);
                    mainmode = (M10data.MainModeNum)modenum;
                }
                // Startup always focuses today's date, whatever mode was restored.
                atday = DateTime.Today;

                //ライセンス
                serial = M10.GetLicenseKeyReg("Serial", "");
                // A stored serial counts as licensed only if it starts with M10.activateProduct,
                // using an ordinal, case-sensitive comparison. An empty or non-matching serial
                // switches to trial settings and shows the registration dialog.
                if (serial == "" || !serial.StartsWith(M10.activateProduct, StringComparison.Ordinal))
                {
                    M10.WriteBootLog("License", "Trial");
                    M10.LicenseTitle = "体験版";
                    M10.LicenseType = M10.LicenseTypeEnum.Trial;
                    M10.m10d.OpenDB(dataname, true);
                    frmRegst regst = new frmRegst();
                    // The splash is taken down before each modal dialog that this method shows.
                    Splash.SplashOut();
                    // Handles the registration dialog result. Cancel ends startup. No keeps the
                    // trial settings. Any other result sets an empty title suffix and a permanent
                    // licence type, then calls the user-registration menu handler directly with
                    // null sender and event arguments.
                    DialogResult regres = regst.ShowDialog(this);
                    if (regres == DialogResult.Cancel)
                    {
                        all_close(true);
                        return;
                    }
                    if (regres == DialogResult.No)
                    {
                        M10.LicenseTitle = "体験版";
                        M10.LicenseType = M10.LicenseTypeEnum.Trial;
                    }
                    else
                    {
                        M10.LicenseTitle = "";
                        M10.LicenseType = M10.LicenseTypeEnum.Permanet;
                        mnuUserRegst_Click(null, null);
                    }
                }
                // The window title is the assembly title plus M10.LicenseTitle, with [TestMode]
                // appended when test logging is on. For example, on the trial path the title gains
                // 体験版.
                M10.mytitle = title.Title + M10.LicenseTitle;
                if (M10.TestLogMode)
                {
                    M10.mytitle += "[TestMode]";
                }
                M10.WriteBootLog("Title", M10.mytitle);

                //データフォルダ
                folderok = true;
                // The data folder counts as usable only if it is non-empty, exists, and passes
                // M10.checkDataFolder. Otherwise the folder dialog is shown, and Cancel closes the
                // form.
                if (M10.m10d.DataFolder == "" || !Directory.Exists(M10.m10d.DataFolder))
                {
                    folderok = false;
                }
                else
                {
                    folderok = M10.checkDataFolder(M10.m10d.DataFolder, folderok);
                }
                if (!folderok)
                {
                    frmDataFolder fdf = new frmDataFolder();
                    Splash.SplashOut();
                    if (M10.ShowDialog(fdf, this) == DialogResult.Cancel)
                    {
                        Close();
                        return;
                    }
                    // After a new folder has been chosen, the ledger path built from the old
                    // DataFolder is discarded, so the old path is not opened.
                    dataname = "";
                }
                M10.WriteBootLog("BGM", M10.m10d.BGM.ToString());
                // The boot sound plays only when BGM is enabled and boot8.wav exists.
                // SoundPlayer.Play plays asynchronously, so startup continues while the sound
                // runs.
                if (M10.m10d.BGM && File.Exists(M10.m10d.SysPath + "\\boot8.wav"))
                {
                    System.Media.SoundPlayer player = new System.Media.SoundPlayer(M10.m10d.SysPath + "\\boot8.wav");
                    player.Play();
                }

                //データを開く
                if (!M10.m10d.OpenDB(dataname, true))
                {
                    M10.WriteBootLog("Data Open", "No");
                    int datacount = 0;
                    // Only the file count matters here. Any exception during the scan, for example
                    // from a missing folder, is treated as zero ledgers.
                    try
                    {
                        datacount = Directory.GetFiles(M10.m10d.DataFolder, "*.m10d").Length;
                    }
                    catch (Exception)
                    {
                        datacount = 0;
                    }
                    if (datacount > 0)
                    {
                        M10.WriteBootLog("Data Select", "Start");
                        frmDataSelect fds = new frmDataSelect();
                        fds.SetupStat(true, true);
                        M10.m10d.CheckWinPos(fds);
                        // The selection dialog is shown through M10.ShowDialog after CheckWinPos
                        // positions it. Any result other than OK closes the form.
                        if (M10.ShowDialog(fds, this) != DialogResult.OK)
                        {
                            M10.WriteBootLog("Data Select", "Cancel");
                            Close();
                            return;
                        }
                        M10.WriteBootLog("Select Data", fds.selectedname);
                        M10.m10d.OpenDB(fds.selectedname, true);
                        datawakeup(true);
                    }
                    else
                    {
                        // Older data is detected by either a マムデータ folder or any folder whose name
                        // starts with 家計簿マム inside the Documents folder, or inside "c:" when the
                        // fallback was used.
                        string oldfolder = docfolder;
                        M10.WriteBootLog("Data Folder", oldfolder);
                        bool oldexists = false;
                        if (Directory.Exists(oldfolder + "\\マムデータ"))
                        {
                            oldexists = true;
                        }
                        if (Directory.GetDirectories(oldfolder, "家計簿マム*").Length != 0)
                        {
                            oldexists = true;
                        }
                        // res starts as No, so when no old data exists or the user declines the
                        // import, control falls straight to the new-ledger prompt. A Cancel from
                        // openRestore is also turned into No. Any other openRestore result skips
                        // the new-ledger prompt entirely.
                        DialogResult res = DialogResult.No;
                        if (oldexists)
                        {
                            res = M10.m10d.MsgBox("旧バージョンのデータを取り込みますか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする, MessageBoxDefaultButton.Button1);
                            if (res == DialogResult.Yes)
                            {
                                M10.WriteBootLog("Old Version Data", "Start");
                                res = openRestore();
                                M10.WriteBootLog("Old Version Data", res.ToString());
                                if (res == DialogResult.Cancel)
                                {
                                    res = DialogResult.No;
                                }
                            }
                        }
                        if (res == DialogResult.No)
                        {
                            // Declining the new-ledger prompt, or cancelling openNewdata, closes
                            // the form.
                            if (M10.m10d.MsgBox("データを開けません。\n新規データを作成しますか？", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, M10data.SoundItem.Talk_どうする, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                            {
                                M10.WriteBootLog("New Data", "Start");
                                if (openNewdata() == DialogResult.Cancel)
                                {
                                    M10.WriteBootLog("New Data", "Cancel");
                                    Close();
                                    return;
                                }
                            }
                            else
                            {
                                M10.WriteBootLog("Data Open", "Error");
                                Close();
                                return;
                            }
                        }
                    }
                }
                else
                {
                    M10.WriteBootLog("Data Open", "Yes");
                    // When CheckPassword(null, true) returns true, the user must pick a ledger
                    // again through the selection dialog. If it returns false, the ledger that is
                    // already open is kept.
                    if (M10.m10d.CheckPassword(null, true))
                    {
                        DialogResult selres;
                        frmDataSelect fds;
                        // Abort reopens a fresh selection dialog, Cancel ends startup, and any
                        // other result leaves the loop.
                        do
                        {
                            fds = new frmDataSelect();
                            fds.SetupStat(true, true);
                            selres = fds.ShowDialog(this);
                            if (selres == DialogResult.Cancel)
                            {
                                fds.Dispose();
                                M10.WriteBootLog("Data Select(Password)", "Cancel");
                                Close();
                                return;
                            }
                            if (selres == DialogResult.Abort) fds.Dispose();
                        } while (selres == DialogResult.Abort);
                        // Ledgers are compared by name. Picking the one already open keeps it
                        // open. A different choice closes the current ledger first and then opens
                        // the new one.
                        if (fds.selectedname != M10.m10d.DataName)
                        {
                            M10.m10d.CloseDB(true);
                            M10.m10d.OpenDB(fds.selectedname, true);
                        }
                        fds.Dispose();
                    }
                    datawakeup(true);
                }
                // No licence type is tested here, so any LicenseDate earlier than today ends
                // startup with the expiry message, including on the permanent path.
                if (M10.m10d.LicenseDate < DateTime.Today)
                {
                    M10.m10d.MsgBox(M10.LicenseTitle + "の動作期間は終了しています。", MessageBoxButtons.OK, MessageBoxIcon.Hand, M10data.SoundItem.Talk_終了するよ, MessageBoxDefaultButton.Button1);
                    M10.WriteBootLog("Trial", "Time Out");
                    Close();
                    return;
                }

                //画面設定
                M10.WriteBootLog("Year Disp", "Set");
                // Display settings are applied only after a ledger is open and the date check has
                // passed, just before the form becomes visible.
                setYearDispMode(M10.m10d.YearLine);
                // AutoUpdate defaults to -1 when the key is absent. Convert.ToBoolean treats any
                // nonzero number as true, so automatic updates stay on unless the ini stores 0.
                mnuAutoUpdate.Checked = Convert.ToBoolean(M10.m10d.getIniNum("Setup", "AutoUpdate", -1L));
                M10.SetupImportPlugin(mnuImport);
                M10.WriteBootLog("Form", "Set");
                M10.setupFormReform(this);
                M10.WriteBootLog("Toolbar", "Set");
                setToolbar();
                nmeMoney.Font = M10.m10d.sfont;
                // The lower panel height comes from Window/MainSplit, defaulting to six text
                // lines. For example, a text height of 20 gives 120 pixels.
                pnlSub.Height = (int)M10.m10d.getIniNum("Window", "MainSplit", (long)(M10.getTextHeight(null) * 6));
                // Gives fgMain's focused cell a flat black border.
                fgMain.Styles.Focus.Border.Color = Color.Black;
                fgMain.Styles.Focus.Border.Style = C1.Win.C1FlexGrid.BorderStyleEnum.Flat;
                Visible = true;
                M10.WriteBootLog("Activate Check", "-");
                // The activation check starts on every successful boot, while the update check
                // starts only when automatic updates are enabled.
                M10.CheckActivateIntervalStart();
                if (mnuAutoUpdate.Checked)
                {
                    M10.WriteBootLog("Update Check", "-");
                    M10.CheckUpdateIntervalStart(false);
                }
                M10.WriteBootLog("Boot", "OK");
            }
            catch (Exception ex)
            {
                // The exception is logged with its message and stack trace. The bare throw then
                // rethrows it with the original stack trace intact.
                M10.WriteDebugLog("", "Error", ex.Message, ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// Load calls SetMsg and SplashOut on this splash form, so it must be assigned before the
        /// form loads.
        /// </summary>
        public frmSplash Splash;

        private string TREECOLWSTR = "\u3000 全電子マネー残高 ";

        /// <summary>
        /// Fixed RGB colours. Literals such as 000 and 064 are plain decimal numbers, because C#
        /// has no octal literals, so 064 means sixty-four.
        /// </summary>
        private Color HOLIDAYCOLOR = Color.FromArgb(240, 0, 0);
        private Color SATURDAYCOLOR = Color.FromArgb(000, 153, 255);
        private Color MYHOLIDAYCOLOR = Color.FromArgb(240, 0, 240);
        private Color MINUSCOLOR = Color.FromArgb(255, 064, 064);

        /// <summary>
        /// Load sets atday to today's date. Later code takes the day in focus from this field.
        /// </summary>
        private DateTime atday;
        private DateTime wtopday;
        private DateTime mtopday;
        private DateTime ytopday;

        private DateTime atday0;

        /// <summary>
        /// Restored from the ini during Load and turned into display text by GetMainModeString.
        /// </summary>
        private M10data.MainModeNum mainmode;
        private int[] mp;

        /// <summary>
        /// Allocated with two elements when the form is constructed, so it is never null.
        /// </summary>
        private int[] kinout=new int[2];
        private int inouttotalRow;
        private int MoveTopRow;

        private Bitmap cellMarker;

        private int editkomoku;
        private int editrow;
        private int editcol;
        private int editmo;
        private M10data.MainModeNum editmainmode;
        private DateTime editdate;
        private Boolean directeditInjob;
        private Boolean toolbarini;

        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripContainer toolStripContainer2;
        private System.Windows.Forms.ToolStrip tsMainMode;
        private System.Windows.Forms.ToolStripButton tbYB;
        private System.Windows.Forms.ToolStripButton tbMB;
        private System.Windows.Forms.ToolStripButton tbWB;
        private System.Windows.Forms.ToolStripButton tbTD;
        private System.Windows.Forms.ToolStripButton tbAT;
        private System.Windows.Forms.ToolStripButton tbWF;
        private System.Windows.Forms.ToolStripButton tbMF;
        private System.Windows.Forms.ToolStripButton tbYF;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripDropDownButton tbmMainMode;
        private System.Windows.Forms.ToolStripMenuItem tbmNikkei;
        private System.Windows.Forms.ToolStripMenuItem tbmGekkei;
        private System.Windows.Forms.ToolStripMenuItem tbmNenkei;
        private System.Windows.Forms.ToolStripMenuItem tbmShindan;
        private System.Windows.Forms.ToolStripMenuItem tbmCalendar;
        private System.Windows.Forms.Panel pnlBase;
        private System.Windows.Forms.Panel pnlMain;
        private C1.Win.C1FlexGrid.C1FlexGrid fgMain;
        private System.Windows.Forms.Splitter splMain;
        private System.Windows.Forms.Panel pnlSub;
        private C1.Win.C1FlexGrid.C1FlexGrid fgSub;
        private System.Windows.Forms.Panel pnlCalen;
        private FarPoint.Win.Spread.FpSpread ssCalen;
        private FarPoint.Win.Spread.SheetView sssC;
        private System.Windows.Forms.ToolStripLabel tbCalenLabel;
        private System.Windows.Forms.ToolStripButton tbbEvent;
        private System.Windows.Forms.ToolStrip tsToolbar;
        private System.Windows.Forms.ToolStripButton tbTrans;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuFile;
        private System.Windows.Forms.ToolStripMenuItem mnuData;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem mnuNewData;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem mnuDataDel;
        private System.Windows.Forms.ToolStripMenuItem mnuDataFolder;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem mnuDataBackup;
        private System.Windows.Forms.ToolStripMenuItem mnuRestore;
        private System.Windows.Forms.ToolStripMenuItem mnuImport;
        private System.Windows.Forms.ToolStripMenuItem mnuRPoint;
        private System.Windows.Forms.ToolStripMenuItem mnuExport;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem mnuRecalc;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem mnuExit;
        private System.Windows.Forms.ToolStripMenuItem mnuHelp0;
        private System.Windows.Forms.ToolStripMenuItem mnuHelpIndex;
        private System.Windows.Forms.ToolStripMenuItem mnuHelp;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem mnuUserRegst;
        private System.Windows.Forms.ToolStripMenuItem mnuUpdate;
        private System.Windows.Forms.ToolStripMenuItem mnuAutoUpdate;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem7;
        private System.Windows.Forms.ToolStripMenuItem mnuHomepage;
        private System.Windows.Forms.ToolStripMenuItem mnuHomepageQA;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem8;
        private System.Windows.Forms.ToolStripMenuItem mnuAbout;
        private System.Windows.Forms.ToolStripMenuItem 環境設定SToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnuSystemData;
        private System.Windows.Forms.ToolStripMenuItem mnuSystemKomoku;
        private System.Windows.Forms.ToolStripMenuItem mnuSystemBank;
        private System.Windows.Forms.ToolStripMenuItem mnuSystemEmoney;
        private System.Windows.Forms.ToolStripMenuItem mnuSystemCard;
        private System.Windows.Forms.ToolStripMenuItem mnuSystemHinmei;
        private System.Windows.Forms.ToolStripMenuItem mnuSystemShop;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem9;
        private System.Windows.Forms.ToolStripMenuItem mnuSystemAny;
        private System.Windows.Forms.ToolStripButton tbReceipt;
        private System.Windows.Forms.ToolStripButton tbIncome;
        private System.Windows.Forms.ToolStripButton tbMeisai;
        private System.Windows.Forms.ToolStripButton tbCardcheck;
        private System.Windows.Forms.ToolStripSeparator tbSeparator;
        private System.Windows.Forms.ToolStripButton tbBank;
        private System.Windows.Forms.ToolStripMenuItem 入力編集画面ToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton tbSalary;
        private System.Windows.Forms.ToolStripMenuItem mnuFelica;
        private System.Windows.Forms.ToolStripMenuItem mnuOfxImport;
        private System.Windows.Forms.ToolStripMenuItem mnuReceipt;
        private System.Windows.Forms.ToolStripMenuItem mnuIncome;
        private System.Windows.Forms.ToolStripMenuItem mnuMonAuto;
        private System.Windows.Forms.ToolStripMenuItem mnuMacro;
        private System.Windows.Forms.ToolStripMenuItem mnuMove;
        private System.Windows.Forms.ToolStripMenuItem mnuZanset;
        private System.Windows.Forms.TextBox txtHidden;
        private System.Windows.Forms.ToolStripMenuItem 明細一覧ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnuFunc;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem10;
        private System.Windows.Forms.ToolStripMenuItem mnuMomCalc;
        private System.Windows.Forms.ToolStripMenuItem mnuCsvimport;
        private System.Windows.Forms.ToolStripButton tbZan;
        private System.Windows.Forms.ToolStripButton tbMonAuto;
        private System.Windows.Forms.ToolStripButton tbCredit;
        private System.Windows.Forms.ToolStripButton tbBankBook;
        private System.Windows.Forms.ToolStripMenuItem mnuAccBook;
        private System.Windows.Forms.ToolStripMenuItem mnuAccBookCash;
        private System.Windows.Forms.ToolStripMenuItem mnuAccBookBank;
        private System.Windows.Forms.ToolStripMenuItem mnuAccBookEmoney;
        private System.Windows.Forms.ToolStripMenuItem mnuAccBookCard;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem11;
        private System.Windows.Forms.ToolStripMenuItem mnuBankDetail;
        private System.Windows.Forms.ToolStripMenuItem mnuCardCheck;
        private System.Windows.Forms.ToolStripMenuItem mnuBankTotal;
        private System.Windows.Forms.ToolStripMenuItem 表示VToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnuModeCalen;
        private System.Windows.Forms.ToolStripMenuItem mnuModeWeek;
        private System.Windows.Forms.ToolStripMenuItem mnuModeMonth;
        private System.Windows.Forms.ToolStripMenuItem mnuModeYear;
        private System.Windows.Forms.ToolStripMenuItem mnuModeDiag;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem12;
        private System.Windows.Forms.ToolStripMenuItem mnuSubTotalDisp;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem16;
        private System.Windows.Forms.ToolStripMenuItem mnuInoutTotal;
        private System.Windows.Forms.ToolStripMenuItem mnuInoutTotalW;
        private System.Windows.Forms.ToolStripMenuItem mnuInoutTotalA;
        private System.Windows.Forms.ToolStripMenuItem mnuGenkinTotal;
        private System.Windows.Forms.ToolStripMenuItem mnuAllBankTotal;
        private System.Windows.Forms.ToolStripMenuItem mnuAllEmoney;
        private System.Windows.Forms.ToolStripMenuItem mnuAllTotal;
        private System.Windows.Forms.ToolStripMenuItem mnuYearLine;
        private System.Windows.Forms.ToolStripMenuItem mnuYearDisp5;
        private System.Windows.Forms.ToolStripMenuItem mnuYearDisp7;
        private System.Windows.Forms.ToolStripMenuItem mnuYearDisp10;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem13;
        private System.Windows.Forms.ToolStripMenuItem mnuToolBarMode;
        private System.Windows.Forms.ToolStripMenuItem mnuDiaryDisp;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem14;
        private System.Windows.Forms.ToolStripMenuItem mnuColWInit;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem15;
        private System.Windows.Forms.ToolStripMenuItem mnuToolbarSetup;
        private System.Windows.Forms.ToolStripMenuItem mnuShopCalc;
        private System.Windows.Forms.ToolStripMenuItem mnuBottomPrice;
        private System.Windows.Forms.ToolStripMenuItem mnuUsedMemo;
        private System.Windows.Forms.ToolStripMenuItem mnuSalary;
        private System.Windows.Forms.ToolStripMenuItem mnuGraph;
        private System.Windows.Forms.ToolStripMenuItem mnuMemoMail;
        private System.Windows.Forms.ToolStripMenuItem mnuMemoNote;
        private System.Windows.Forms.ToolStripMenuItem mnuDiary;
        private System.Windows.Forms.ToolStripMenuItem mnuYearEvents;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem22;
        private System.Windows.Forms.ToolStripMenuItem mnuPrint;
        private System.Windows.Forms.ToolStripMenuItem mnuPrintScreen;
        private System.Windows.Forms.ToolStripMenuItem mnuPrintMonth;
        private System.Windows.Forms.ToolStripMenuItem mnuPrintYear;
        private System.Windows.Forms.ToolStripButton tbBottomPrice;
        private System.Windows.Forms.ToolStripButton tbGraph;
        private System.Windows.Forms.ToolStripButton tbMemoMail;
        private System.Windows.Forms.ToolStripButton tbMemoNote;
        private System.Windows.Forms.ToolStripButton tbDiary;
        private System.Windows.Forms.ToolStripButton tbUsedMemo;
        private System.Windows.Forms.ToolStripButton tbYearEvents;
        private System.Windows.Forms.ToolStripButton tbPrint;
        private System.Windows.Forms.ToolStripButton tbPrintSchedule;
        private System.Windows.Forms.ToolStripButton tbPrintCalendar;
        private System.Windows.Forms.ToolStripButton tbFelica;
        private System.Windows.Forms.ToolStripLabel tbSpace;
        private System.Windows.Forms.ToolStripButton tbExit;
        private System.Windows.Forms.ToolStripButton tbCalc;
        private System.Windows.Forms.ToolStripButton tbShopCalc;
        private System.Windows.Forms.ToolStripButton tbSystem;
        private System.Windows.Forms.ToolStripButton tbHelp;
        private System.Windows.Forms.ToolStripButton tbBackup;
        private System.Windows.Forms.ToolStripButton tbModeShindan;
        private System.Windows.Forms.ToolStripButton tbModeCalen;
        private System.Windows.Forms.ToolStripButton tbModeWeek;
        private System.Windows.Forms.ToolStripButton tbModeMon;
        private System.Windows.Forms.ToolStripButton tbModeYear;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripMenuItem mnuToolbarNon;
        private System.Windows.Forms.ToolStripMenuItem mnuToolbarIcon;
        private System.Windows.Forms.ToolStripMenuItem mnuToolbarW;
        private FarPoint.Win.Spread.FpSpread ssCalenHead;
        private FarPoint.Win.Spread.SheetView sssCalenHead;
        private ContextMenuStrip mnuPopupFunc;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupBudgets;
        private ContextMenuStrip mnuPopupBudgetCopy;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupBudgetCopyMBB;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupBudgetCopyYBB;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupBudgetsCopyMBT;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupBudgetCopyAV;
        private System.Windows.Forms.ToolStripMenuItem mnuLine;
        private System.Windows.Forms.ToolStripButton tbModeBudgets;
        private System.Windows.Forms.ToolStripMenuItem mnuModeBudgets;
        private System.Windows.Forms.ToolStripMenuItem tbmBudgets;
        private System.Windows.Forms.ToolStripMenuItem mnuToolbarShow;
        private System.Windows.Forms.ToolStripButton tbLine;
        private System.Windows.Forms.Timer timAfterEvent;
        private C1.Win.C1FlexGrid.C1FlexGrid fgDprint;
        private System.Windows.Forms.Panel pnlBar1;
        private System.Windows.Forms.Panel pnlBar2;
        private System.Windows.Forms.Panel pnlBar12;
        private System.Windows.Forms.Panel pnlBar11;
        private ContextMenuStrip mnuPopupSubTotal;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupZanset;
        private System.Windows.Forms.ToolStripMenuItem mnuPopupBankDetail;
        /// <summary>
        /// Load assigns it the shared font M10.m10d.sfont.
        /// </summary>
        private zNumeric nmeMoney;
        private System.Windows.Forms.ToolStripMenuItem mnuMonthDispFix;
        private System.Windows.Forms.Panel pnlBar3;
        private System.Windows.Forms.Panel pnlBar13;
        /// <summary>
        /// GetBoxHeight overwrites this combo box's font and height on every call in order to
        /// measure a row height.
        /// </summary>
        private ComboBox cmbHeightMaster;

    }
}
