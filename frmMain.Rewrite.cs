/*
 * Builds and starts the main window of the budgeting program. frmMain_Load runs once, with the
 * form hidden, and moves through a fixed order of steps. It installs the database engine if
 * needed, chooses a data file, settles trial or registered state, confirms the data folder, then
 * opens the data or falls back to selecting, importing or creating one. Each failed or cancelled
 * step closes the form and returns at once. Only a run that reaches the end applies the display
 * settings, shows the form and starts the periodic license and update checks. Every step is
 * written to the boot log, and any exception is logged and then rethrown.
 */
using System;
using System.IO;
using System.Web;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;

using C1.Win.C1FlexGrid;
using C1.Win.C1Report;
using C1.Win.C1Command;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Chart;

namespace mom10 {
  public partial class frmMain : Form {
    /// <summary>
    /// The caller must assign this before the form loads, because frmMain_Load calls SetMsg and
    /// SplashOut on it without a null check.
    /// </summary>
    public frmSplash Splash=null;
    /// <summary>
    /// Set to today during frmMain_Load, before any view settings are applied.
    /// </summary>
    private DateTime atday;
    private DateTime wtopday;
    private DateTime mtopday;
    private DateTime ytopday;
    private DateTime atday0;
    private int[] mp;
    private int inouttotalRow;

    private int MoveTopRow;
    private Bitmap cellMarker;
    private int editkomoku;
    private int editrow;
    private int editcol;
    private int editmo;
    private M10data.MainModeNum editmainmode;
    private DateTime editdate;

    /// <summary>
    /// Holds this default only until frmMain_Load replaces it with the mode read from the settings;
    /// GetMainModeString turns it into a caption.
    /// </summary>
    private M10data.MainModeNum mainmode=M10data.MainModeNum.日計;
    private int[] kinout=new int[2];

    private string TREECOLWSTR="　 全電子マネー残高 ";
    private Color HOLIDAYCOLOR=Color.FromArgb(0xF0,0x00,0x00);
    private Color SATURDAYCOLOR=Color.FromArgb(0x00,0x99,0xFF);
    private Color MYHOLIDAYCOLOR=Color.FromArgb(0xF0,0x00,0xF0);
    private Color MINUSCOLOR=Color.FromArgb(0xFF,0x40,0x40);

    private bool directeditInjob=false;
    private bool toolbarini=false;

    private System.ComponentModel.IContainer components=null;

    private ToolStripContainer toolStripContainer2;
    private ToolStrip tsMainMode;
    private ToolStripButton tbYB;
    private ToolStripButton tbMB;
    private ToolStripButton tbWB;
    private ToolStripButton tbTD;
    private ToolStripButton tbAT;
    private ToolStripButton tbWF;
    private ToolStripButton tbMF;
    private ToolStripButton tbYF;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripDropDownButton tbmMainMode;
    private ToolStripMenuItem tbmNikkei;
    private ToolStripMenuItem tbmGekkei;
    private ToolStripMenuItem tbmNenkei;
    private ToolStripMenuItem tbmShindan;
    private ToolStripMenuItem tbmCalendar;
    private Panel pnlBase;
    private Panel pnlMain;
    private C1FlexGrid fgMain;
    private Splitter splMain;
    private Panel pnlSub;
    private C1FlexGrid fgSub;
    private Panel pnlCalen;
    private FpSpread ssCalen;
    private SheetView sssC;
    private ToolStripLabel tbCalenLabel;
    private ToolStripButton tbbEvent;
    private ToolStrip tsToolbar;
    private ToolStripButton tbTrans;
    private MenuStrip menuStrip1;
    private ToolStripMenuItem mnuFile;
    private ToolStripMenuItem mnuData;
    private ToolStripMenuItem toolStripMenuItem2;
    private ToolStripMenuItem mnuNewData;
    private ToolStripSeparator toolStripMenuItem1;
    private ToolStripMenuItem mnuDataDel;
    private ToolStripMenuItem mnuDataFolder;
    private ToolStripSeparator toolStripMenuItem3;
    private ToolStripMenuItem mnuDataBackup;
    private ToolStripMenuItem mnuRestore;
    private ToolStripMenuItem mnuImport;
    private ToolStripMenuItem mnuRPoint;
    private ToolStripMenuItem mnuExport;
    private ToolStripSeparator toolStripMenuItem4;
    private ToolStripMenuItem mnuRecalc;
    private ToolStripSeparator toolStripMenuItem5;
    private ToolStripMenuItem mnuExit;
    private ToolStripMenuItem mnuHelp0;
    private ToolStripMenuItem mnuHelpIndex;
    private ToolStripMenuItem mnuHelp;
    private ToolStripSeparator toolStripMenuItem6;
    private ToolStripMenuItem mnuUserRegst;
    private ToolStripMenuItem mnuUpdate;
    private ToolStripMenuItem mnuAutoUpdate;
    private ToolStripSeparator toolStripMenuItem7;
    private ToolStripMenuItem mnuHomepage;
    private ToolStripMenuItem mnuHomepageQA;
    private ToolStripSeparator toolStripMenuItem8;
    private ToolStripMenuItem mnuAbout;
    private ToolStripMenuItem 環境設定SToolStripMenuItem;
    private ToolStripMenuItem mnuSystemData;
    private ToolStripMenuItem mnuSystemKomoku;
    private ToolStripMenuItem mnuSystemBank;
    private ToolStripMenuItem mnuSystemEmoney;
    private ToolStripMenuItem mnuSystemCard;
    private ToolStripMenuItem mnuSystemHinmei;
    private ToolStripMenuItem mnuSystemShop;
    private ToolStripSeparator toolStripMenuItem9;
    private ToolStripMenuItem mnuSystemAny;
    private ToolStripButton tbReceipt;
    private ToolStripButton tbIncome;
    private ToolStripButton tbMeisai;
    private ToolStripButton tbCardcheck;
    private ToolStripSeparator tbSeparator;
    private ToolStripButton tbBank;
    private ToolStripMenuItem 入力編集画面ToolStripMenuItem;
    private ToolStripButton tbSalary;
    private ToolStripMenuItem mnuFelica;
    private ToolStripMenuItem mnuOfxImport;
    private ToolStripMenuItem mnuReceipt;
    private ToolStripMenuItem mnuIncome;
    private ToolStripMenuItem mnuMonAuto;
    private ToolStripMenuItem mnuMacro;
    private ToolStripMenuItem mnuMove;
    private ToolStripMenuItem mnuZanset;
    private TextBox txtHidden;
    private ToolStripMenuItem 明細一覧ToolStripMenuItem;
    private ToolStripMenuItem mnuFunc;
    private ToolStripSeparator toolStripMenuItem10;
    private ToolStripMenuItem mnuMomCalc;
    private ToolStripMenuItem mnuCsvimport;
    private ToolStripButton tbZan;
    private ToolStripButton tbMonAuto;
    private ToolStripButton tbCredit;
    private ToolStripButton tbBankBook;
    private ToolStripMenuItem mnuAccBook;
    private ToolStripMenuItem mnuAccBookCash;
    private ToolStripMenuItem mnuAccBookBank;
    private ToolStripMenuItem mnuAccBookEmoney;
    private ToolStripMenuItem mnuAccBookCard;
    private ToolStripSeparator toolStripMenuItem11;
    private ToolStripMenuItem mnuBankDetail;
    private ToolStripMenuItem mnuCardCheck;
    private ToolStripMenuItem mnuBankTotal;
    private ToolStripMenuItem 表示VToolStripMenuItem;
    private ToolStripMenuItem mnuModeCalen;
    private ToolStripMenuItem mnuModeWeek;
    private ToolStripMenuItem mnuModeMonth;
    private ToolStripMenuItem mnuModeYear;
    private ToolStripMenuItem mnuModeDiag;
    private ToolStripSeparator toolStripMenuItem12;
    private ToolStripMenuItem mnuSubTotalDisp;
    private ToolStripSeparator toolStripMenuItem16;
    private ToolStripMenuItem mnuInoutTotal;
    private ToolStripMenuItem mnuInoutTotalW;
    private ToolStripMenuItem mnuInoutTotalA;
    private ToolStripMenuItem mnuGenkinTotal;
    private ToolStripMenuItem mnuAllBankTotal;
    private ToolStripMenuItem mnuAllEmoney;
    private ToolStripMenuItem mnuAllTotal;
    private ToolStripMenuItem mnuYearLine;
    private ToolStripMenuItem mnuYearDisp5;
    private ToolStripMenuItem mnuYearDisp7;
    private ToolStripMenuItem mnuYearDisp10;
    private ToolStripSeparator toolStripMenuItem13;
    private ToolStripMenuItem mnuToolBarMode;
    private ToolStripMenuItem mnuDiaryDisp;
    private ToolStripSeparator toolStripMenuItem14;
    private ToolStripMenuItem mnuColWInit;
    private ToolStripSeparator toolStripMenuItem15;
    private ToolStripMenuItem mnuToolbarSetup;
    private ToolStripMenuItem mnuShopCalc;
    private ToolStripMenuItem mnuBottomPrice;
    private ToolStripMenuItem mnuUsedMemo;
    private ToolStripMenuItem mnuSalary;
    private ToolStripMenuItem mnuGraph;
    private ToolStripMenuItem mnuMemoMail;
    private ToolStripMenuItem mnuMemoNote;
    private ToolStripMenuItem mnuDiary;
    private ToolStripMenuItem mnuYearEvents;
    private ToolStripSeparator toolStripMenuItem22;
    private ToolStripMenuItem mnuPrint;
    private ToolStripMenuItem mnuPrintScreen;
    private ToolStripMenuItem mnuPrintMonth;
    private ToolStripMenuItem mnuPrintYear;
    private ToolStripButton tbBottomPrice;
    private ToolStripButton tbGraph;
    private ToolStripButton tbMemoMail;
    private ToolStripButton tbMemoNote;
    private ToolStripButton tbDiary;
    private ToolStripButton tbUsedMemo;
    private ToolStripButton tbYearEvents;
    private ToolStripButton tbPrint;
    private ToolStripButton tbPrintSchedule;
    private ToolStripButton tbPrintCalendar;
    private ToolStripButton tbFelica;
    private ToolStripLabel tbSpace;
    private ToolStripButton tbExit;
    private ToolStripButton tbCalc;
    private ToolStripButton tbShopCalc;
    private ToolStripButton tbSystem;
    private ToolStripButton tbHelp;
    private ToolStripButton tbBackup;
    private ToolStripButton tbModeShindan;
    private ToolStripButton tbModeCalen;
    private ToolStripButton tbModeWeek;
    private ToolStripButton tbModeMon;
    private ToolStripButton tbModeYear;
    private ToolStripLabel toolStripLabel2;
    private ToolStripMenuItem mnuToolbarNon;
    private ToolStripMenuItem mnuToolbarIcon;
    private ToolStripMenuItem mnuToolbarW;
    private FpSpread ssCalenHead;
    private SheetView sssCalenHead;
    private ContextMenuStrip mnuPopupFunc;
    private ToolStripMenuItem mnuPopupBudgets;
    private ContextMenuStrip mnuPopupBudgetCopy;
    private ToolStripMenuItem mnuPopupBudgetCopyMBB;
    private ToolStripMenuItem mnuPopupBudgetCopyYBB;
    private ToolStripMenuItem mnuPopupBudgetsCopyMBT;
    private ToolStripMenuItem mnuPopupBudgetCopyAV;
    private ToolStripMenuItem mnuLine;
    private ToolStripButton tbModeBudgets;
    private ToolStripMenuItem mnuModeBudgets;
    private ToolStripMenuItem tbmBudgets;
    private ToolStripMenuItem mnuToolbarShow;
    private ToolStripButton tbLine;
    private Timer timAfterEvent;
    private C1FlexGrid fgDprint;
    private Panel pnlBar1;
    private Panel pnlBar2;
    private Panel pnlBar12;
    private Panel pnlBar11;
    private ContextMenuStrip mnuPopupSubTotal;
    private ToolStripMenuItem mnuPopupZanset;
    private ToolStripMenuItem mnuPopupBankDetail;
    /// <summary>
    /// Its font is set to the shared sfont at load, so it matches the measuring combo box used by
    /// GetBoxHeight.
    /// </summary>
    private zNumeric nmeMoney;
    private ToolStripMenuItem mnuMonthDispFix;
    private Panel pnlBar3;
    private Panel pnlBar13;
    /// <summary>
    /// GetBoxHeight resizes this combo box to measure the row height that the shared font produces.
    /// </summary>
    private ComboBox cmbHeightMaster;

    //===============================================
    #region Initialize
    public frmMain() {
      // Component setup runs before logging, so the version entry in the boot log comes before the
      // "Main Loaded" entry.
      InitializeComponent();
      M10.WriteBootLog("Version", M10.GetAppVersion());
    }

    /// <summary>
    /// Places the form with a 10% margin on each side of the screen it is on. Example: on a
    /// 1920x1080 screen at the origin this gives Left 192, Top 108, Width 1536 and Height 864. The
    /// multiplication runs before the division, so truncation happens only once. The values come
    /// from the full screen bounds, not the working area.
    /// </summary>
    public void setDefaultBounds() {
      int scrWidth,scrHeight;
      Rectangle screen=System.Windows.Forms.Screen.GetBounds(this);
      scrWidth=screen.Width;
      scrHeight=screen.Height;
      this.Left=screen.Left+scrWidth/10;
      this.Top=screen.Top+scrHeight/10;
      this.Width=scrWidth*8/10;
      this.Height=scrHeight*8/10;
    }

    /// <summary>
    /// Uses the enum member's own name as the text and adds 画面 to every mode except カレンダー. For
    /// example, 日計 becomes "日計画面", while カレンダー stays unchanged.
    /// </summary>
    public string GetMainModeString() {
      string ss=mainmode.ToString();
      if(mainmode!=M10data.MainModeNum.カレンダー) ss+="画面";
      return ss;
    }

    /// <summary>
    /// Applies the shared font, then asks for a height of 1 and reads the height back. The result
    /// is the height the combo box settles on for that font, not the height that was requested.
    /// </summary>
    public int GetBoxHeight() {
      cmbHeightMaster.Font=M10.m10d.sfont;
      cmbHeightMaster.Height=1;
      return cmbHeightMaster.Height;
    }

    private void frmMain_Load(object sender, EventArgs e) {
      try {
        M10.WriteBootLog("Main", "Loaded");
        //===============================================
        //Initial Setup
        System.Reflection.AssemblyTitleAttribute at=(System.Reflection.AssemblyTitleAttribute)
                                                    System.Attribute.GetCustomAttribute(
                                                    System.Reflection.Assembly.GetExecutingAssembly(),
                                                    typeof(System.Reflection.AssemblyTitleAttribute));
        // Starts with the bare assembly title; the license and test-mode suffixes are added later,
        // after the license is settled.
        M10.mytitle=at.Title;
        M10.myicon=mom10.Properties.Resources.mom10exe128;

        // The form stays hidden through every startup dialog and becomes visible only after all
        // steps succeed.
        this.Visible=false;
        FormWindowState stat=this.WindowState;
        this.WindowState=FormWindowState.Normal;
        // Registered as the program's master form before any dialog opens, so the shared helpers
        // can reach it from here on.
        M10.frmmaster=this;
        this.Icon=M10.myicon;

        // Element 0 is the program path, so the first user-supplied argument, if any, is args[1].
        string[] args=Environment.GetCommandLineArgs();
        // When getWinPos returns true, the saved position is not used and the default 80% bounds
        // are applied instead.
        if(M10.m10d.getWinPos(this)) setDefaultBounds();
        M10.WriteBootLog("Position", this.Bounds.ToString());

        // KeyPreview lets the form see key presses before the focused control does, so the shared
        // help key handler works no matter which control has focus.
        this.KeyPreview=true;
        this.KeyUp+=new System.Windows.Forms.KeyEventHandler(M10.HelpView_KeyUp);
        mnuHelp.Click+=new System.EventHandler(M10.HelpView_Click);
        tbHelp.Click+=new System.EventHandler(M10.HelpView_Click);

        string str="";
        // When the engine check fails, SetupAce.exe is started from SysPath with that folder
        // passed as a quoted argument. The runas verb requests elevation, and WaitForExit blocks
        // startup until the installer ends.
        bool acever=M10.m10d.CheckACEInstall(out str);
        M10.WriteBootLog("ACE", str);
        if(!acever) {
          M10.WriteBootLog("ACE", "Install");
          Splash.SetMsg("データ処理ライブラリ初期化中・・・");
          // Lets the splash screen repaint its new message before the blocking wait starts.
          Application.DoEvents();
          try {
            using(Process proc=new Process()) {
              string setupace=M10.m10d.SysPath+@"\SetupAce.exe";
              proc.StartInfo.FileName=setupace;
              proc.StartInfo.Arguments="\""+M10.m10d.SysPath+"\"";
              proc.StartInfo.Verb="runas";
              proc.Start();
              proc.WaitForExit();
            }
          }catch(Exception ){
            M10.WriteBootLog("ACE", "Bad Install");
            // ダイアログボックスを表示する
            M10.m10d.MsgBox("データ処理ライブラリ初期化に失敗しました。\nプログラムを終了します。",
                            MessageBoxButtons.OK,MessageBoxIcon.Stop,M10data.SoundItem.Talk_終了するよ);
            // Any failure to start the installer, including a declined elevation prompt, ends the
            // program here.
            all_close(true);
            return;
          }
        }

        // The data path is chosen in order of rising precedence: the last data name in DataFolder,
        // then the AutoOpenData file if it exists, then args[1]. For example, if the saved name
        // and args[1] both point to files that exist, and args[1] passes tryDB, then args[1] is
        // the one opened.
        string datapath=M10.m10d.DataFolder+M10.m10d.LastDataName+".m10d";
        string previousname=M10.m10d.getIniString("Setup", "AutoOpenData", "");
        if(previousname!="") if(File.Exists(previousname)) {
            datapath=previousname;
          }
        if(args.Length>1) {
          if(File.Exists(args[1])) {
            // A separate M10data instance is used only to test the argument file. It is closed and
            // disposed whether or not the test passes, so the main instance opens the file on its
            // own later.
            M10data t=new M10data();
            if(t.tryDB(args[1])) {
              datapath=args[1];
            }else M10.m10d.MsgBox(args[1]+" はマムデータでありません",
                                  System.Windows.Forms.MessageBoxButtons.OK,MessageBoxIcon.Exclamation,M10data.SoundItem.Talk_おかしいな);
            t.CloseDB(false);
            t.Dispose();
          }else M10.m10d.MsgBox(args[1]+" は見つかりませんでした",
                                System.Windows.Forms.MessageBoxButtons.OK,MessageBoxIcon.Exclamation,M10data.SoundItem.Talk_おかしいな);
        }

        // The user's Documents folder is where older-version data is searched for later; if it is
        // null, empty or missing, "c:" is used instead.
        string initdir=System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        M10.WriteBootLog("Documents", initdir);
        if(!((initdir!=null) && (!(initdir==""))) || (!Directory.Exists(initdir))) {
          initdir="c:";
          M10.WriteBootLog("Documents", "Not Found !!!");
        }
        M10.WriteBootLog("DataFolder", M10.m10d.DataFolder);
        M10.WriteBootLog("Data", datapath);
        // The number is cast straight to the enum. If the stored value is 終了保持, the actual mode is
        // read from the second key, "mainmode".
        int bef=(int)M10.m10d.getIniNum("Setup","mainmodemode",0);
        mainmode=(M10data.MainModeNum)Enum.ToObject(typeof(M10data.MainModeNum),bef);
        if(mainmode==M10data.MainModeNum.終了保持) {
          bef=(int)M10.m10d.getIniNum("Setup","mainmode",0);
          mainmode=(M10data.MainModeNum)Enum.ToObject(typeof(M10data.MainModeNum),bef);
        }

        atday=DateTime.Today;

        //Activate Check
        string LicenseKey=M10.GetLicenseKeyReg("Serial","");
        // A key that is empty, or that does not start with M10.activateProduct under an ordinal
        // comparison, is treated as a trial. A matching key skips the registration dialog
        // completely and leaves LicenseTitle and LicenseType unchanged.
        if((LicenseKey=="")||(!LicenseKey.StartsWith(M10.activateProduct,StringComparison.Ordinal))) {
          M10.WriteBootLog("License", "Trial");
          M10.LicenseTitle="体験版";
          M10.LicenseType=M10.LicenseTypeEnum.Trial;

          // The data is opened before the registration dialog is shown. The splash screen is
          // hidden first so it does not overlap the modal dialog.
          M10.m10d.OpenDB(datapath,true);
          frmRegst dlg=new frmRegst();
          
          Splash.SplashOut();
          DialogResult ret=dlg.ShowDialog(this);
          // Cancel ends the program and No keeps the trial settings. Any other result marks the
          // license as permanent and runs the user-registration handler directly with null
          // arguments.
          if(ret==DialogResult.Cancel) {
            all_close(true);
            return;
          }else if(ret==DialogResult.No) {
            M10.LicenseTitle="体験版";
            M10.LicenseType=M10.LicenseTypeEnum.Trial;
          }else {
            M10.LicenseTitle="";
            M10.LicenseType=M10.LicenseTypeEnum.Permanet;
            mnuUserRegst_Click(null,null);
          }
        }

        // The window title becomes the assembly title plus "体験版" for a trial, or plus nothing when
        // registered, with a test-mode tag when TestLogMode is on.
        M10.mytitle=at.Title+M10.LicenseTitle;
        if(M10.TestLogMode) M10.mytitle+="[TestMode]";
        M10.WriteBootLog("Title", M10.mytitle);

        // The folder fails this check when it is empty or missing; otherwise M10.checkDataFolder
        // decides the result.
        bool dcheckvar=true;
        if((M10.m10d.DataFolder=="")||(!Directory.Exists(M10.m10d.DataFolder))) dcheckvar=false;
        else {
          dcheckvar=M10.checkDataFolder(M10.m10d.DataFolder,dcheckvar);
        }
        // After the user picks a folder, datapath is cleared, so the OpenDB call below receives an
        // empty path.
        if(dcheckvar==false) {
          frmDataFolder dlgdf=new frmDataFolder();

          Splash.SplashOut();
          if(M10.ShowDialog(dlgdf,this)==DialogResult.Cancel) {
            this.Close();
            return;
          }
          datapath="";
        }

        M10.WriteBootLog("BGM", M10.m10d.BGM.ToString());
        // SoundPlayer.Play returns at once and plays the sound on another thread, so startup
        // continues without waiting. If boot8.wav is missing, no sound is played.
        if(M10.m10d.BGM) {
          if(File.Exists(M10.m10d.SysPath+"\\boot8.wav")) {
            System.Media.SoundPlayer player;
            player=new System.Media.SoundPlayer(M10.m10d.SysPath+"\\boot8.wav");
            player.Play();
          }
        }

        // When the chosen data cannot be opened, the program counts the other .m10d files. An
        // exception while listing the folder counts as zero files.
        if(!M10.m10d.OpenDB(datapath,true)) {
          //既存データを開けません
          M10.WriteBootLog("Data Open", "No");
          int dcnt=0;
          try {
            string[] dfiles=Directory.GetFiles(M10.m10d.DataFolder,"*.m10d");
            dcnt=dfiles.Length;
          }catch(Exception){
            dcnt=0;
          }
          // With at least one other file, the user must pick one. Any result other than OK closes
          // the form; otherwise the picked file is opened and the views are set up with
          // datawakeup.
          if(dcnt>0) {
            //他のデータがあれば
            M10.WriteBootLog("Data Select", "Start");
            frmDataSelect dlg=new frmDataSelect();
            dlg.SetupStat(true,true);

            M10.m10d.CheckWinPos(dlg);
            DialogResult ret=M10.ShowDialog(dlg,this);
            if(ret!=DialogResult.OK) {
              M10.WriteBootLog("Data Select", "Cancel");
              this.Close();
              return;
            }
            M10.WriteBootLog("Select Data", dlg.selectedname);

            M10.m10d.OpenDB(dlg.selectedname,true);

            //カレンダー・単月表・年間表の設定する
            datawakeup(true);
          }else {
            //ユーザのドキュメントにマムデータがあるか
            string udoc=initdir;
            M10.WriteBootLog("Data Folder", udoc);
            bool fexistvar=false;
            if(Directory.Exists(udoc+"\\マムデータ")) fexistvar=true;
            string[] dirs=Directory.GetDirectories(udoc,"家計簿マム*");
            if(dirs.Length!=0) fexistvar=true;
            //データの移行を行うか
            DialogResult dret=DialogResult.No;
            if(fexistvar) {
              dret=M10.m10d.MsgBox("旧バージョンのデータを取り込みますか？",
                                   MessageBoxButtons.YesNo,MessageBoxIcon.Question,M10data.SoundItem.Talk_どうする);
              if(dret==DialogResult.Yes) {
                M10.WriteBootLog("Old Version Data", "Start");
                dret=openRestore();
                M10.WriteBootLog("Old Version Data", dret.ToString());
                // A cancelled restore counts as No, so the user is then offered a new data file.
                // Any other result skips that offer.
                if(dret==DialogResult.Cancel) dret=DialogResult.No;
              }
            }
            // Declining to create new data, or cancelling the creation dialog, closes the form.
            if(dret==DialogResult.No) {
              DialogResult bret=M10.m10d.MsgBox("データを開けません。\n新規データを作成しますか？",
                                                MessageBoxButtons.YesNo,MessageBoxIcon.Exclamation,M10data.SoundItem.Talk_どうする);
              if(bret==DialogResult.Yes) {
                M10.WriteBootLog("New Data", "Start");
                if(openNewdata()==DialogResult.Cancel) {
                  M10.WriteBootLog("New Data", "Cancel");
                  this.Close();
                  return;
                }
              }else {
                //マムを終了する
                M10.WriteBootLog("Data Open", "Error");
                this.Close();
                return;
              }
            }
          }
        }else {
          M10.WriteBootLog("Data Open", "Yes");
          // When CheckPassword returns true, the selection dialog repeats for as long as it
          // returns Abort. Cancel closes the form.
          if(M10.m10d.CheckPassword(null,true)) {
            DialogResult ret;
            frmDataSelect dlg;
            string prevdata=M10.m10d.DataName;
            do {
              dlg=new frmDataSelect();
              dlg.SetupStat(true,true);
              ret=dlg.ShowDialog(this);
              if(ret==DialogResult.Cancel) {
                dlg.Dispose();
                M10.WriteBootLog("Data Select(Password)", "Cancel");
                this.Close();
                return;
              }
              if(ret==DialogResult.Abort) dlg.Dispose();
            }while(ret==DialogResult.Abort);
            // The data is reopened only when the user picked a file other than the one already
            // open; picking the same file keeps the current connection.
            if(dlg.selectedname!=M10.m10d.DataName) {
              M10.m10d.CloseDB(true);
              M10.m10d.OpenDB(dlg.selectedname,true);
            }
            dlg.Dispose();
          }

          //カレンダー・単月表・年間表の設定する
          datawakeup(true);
        }

        // The comparison is strict, so a LicenseDate equal to today still starts, while
        // yesterday's date ends the program here.
        if(M10.m10d.LicenseDate<DateTime.Today) {
          M10.m10d.MsgBox(M10.LicenseTitle+"の動作期間は終了しています。",
                          MessageBoxButtons.OK,MessageBoxIcon.Stop,M10data.SoundItem.Talk_終了するよ);
          M10.WriteBootLog("Trial", "Time Out");
          this.Close();
          return;
        }

        M10.WriteBootLog("Year Disp", "Set");
        // The year view's line count comes from the stored YearLine setting.
        setYearDispMode(M10.m10d.YearLine);

        // The default of -1 converts to true, so a missing AutoUpdate setting leaves automatic
        // updates checked; only a stored 0 unchecks them.
        mnuAutoUpdate.Checked=Convert.ToBoolean(M10.m10d.getIniNum("Setup","AutoUpdate",-1));

        // Import plugins are attached under the import menu before the form and toolbar are
        // finalised.
        M10.SetupImportPlugin(mnuImport);
        
        M10.WriteBootLog("Form", "Set");

        M10.setupFormReform(this);
        M10.WriteBootLog("Toolbar", "Set");
        setToolbar();

        nmeMoney.Font=M10.m10d.sfont;
        // The splitter height is restored from the saved "MainSplit" value and defaults to six
        // text-line heights.
        pnlSub.Height=(int)M10.m10d.getIniNum("Window","MainSplit",M10.getTextHeight(null)*6);

        fgMain.Styles.Focus.Border.Color=Color.Black;
        fgMain.Styles.Focus.Border.Style=BorderStyleEnum.Flat;
        
        this.Visible=true;

        //Activate確認
        M10.WriteBootLog("Activate Check", "-");
        // The activation check always starts. The update check starts only when automatic updates
        // are checked, and false is passed to it.
        M10.CheckActivateIntervalStart();
        
        //Activate確認の時にまとめてUpdate確認も行う
        if(mnuAutoUpdate.Checked) {
          M10.WriteBootLog("Update Check", "-");
          M10.CheckUpdateIntervalStart(false);
        }
        
        M10.WriteBootLog("Boot", "OK");
      }catch(Exception ee) {
        M10.WriteDebugLog("","Error",ee.Message,ee.StackTrace);
        throw;
      }
    }
    #endregion
  }
}
