/*
 * Sets up the data object's settings and its closing-day ("cutday") logic on top of an OLE DB
 * connection to a password-protected Jet/ACE database. Most configuration properties write
 * straight through when set: to a per-user INI file, or, for settings tied to the data file, to
 * the database's definition table through writeDef. Closing days live both in cutdayTBL and in the
 * cached dCutday table. getCutmon, getCutday and getCutday4mon each call checkCutday first, so
 * rows exist up to at least 49 months past today. readDBpropaty loads the per-file state once a
 * file is open, and getTotal and getTotalLast add the calc table to a bank's starting balance.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Reflection;
using Utility;
using static Utility.DBAccess;
using FarPoint.Win.Spread.Model;

// 学習帳
using GAKUSHU;
using GAKUSHU.Extensions;

namespace mom10
{
    public partial class M10data : IDisposable
    {
        /// <summary>
        /// Password placed into every connection string that makeConnString builds.
        /// </summary>
        public string momdatapass = "DB_PASSWORD_PLACEHOLDER";

        /// <summary>
        /// Extension of data files; LastDataName strips the folder and extension only when the
        /// given name contains it after the first character.
        /// </summary>
        public const string DataEXT = ".m10d";
        public const string DataFolderLast = @"家計簿マム10\";
        public const string DefaultNewData = "NewData";
        /// <summary>
        /// Sub-folder under the roaming application-data folder; the constructor creates it, and
        /// the INI file and the restore-point folder sit under a folder of the same name.
        /// </summary>
        private const string MasterFolder = @"\santec";

        public const int UtiwakeMaxLength = 20;
        public const int CommentMaxLength = 40;
        public const int HinmeiMaxLength = 40;
        public const int ShopMaxLength = 40;

        public Font sfont;
        public Font pfont;

        /// <summary>
        /// Parallel to colorsetcolor: entry i in each array describes the same preset, so both
        /// arrays must keep the same length (five) and the same order.
        /// </summary>
        public string[] colorsettext = new string[] { "オレンジ", "ブルー", "グリーン", "ピンク", "イエロー" };
        public int[] colorsetcolor = new int[] { 16771776, 14284543, 14614464, 16768242, 16776153 };
        private const int ColorsetInit = 16772775;

        /// <summary>
        /// Backing fields for the colour properties below; only the public setters persist a value,
        /// and writing these fields directly saves nothing.
        /// </summary>
        public Color _headcolor;
        public Color _inoutcolor;
        public Color _komokucolor;
        public Color _utiwakecolor;
        public Color _toolbarcolor;
        public Color _formbgcolor;

        public Color CALENINCOLOR = Color.FromArgb(12, 150, 201);
        public Color CALENOUTCOLOR = Color.FromArgb(100, 168, 45);

        public int[] MonModeMonth = new int[] { 0, 1, 2, 3, 5, 11 };

        public string SysPath = "";
        public string DataFolder = "";

        /// <summary>
        /// Filled by readDBpropaty: inoutkomoku holds the dsprow and inoutkomokuid the komoku of
        /// the three komokuTBL rows chosen by ctype, in the same index order.
        /// </summary>
        public int[] inoutkomoku = new int[3];
        public int[] inoutkomokuid = new int[3];

        public int Rtax = 1;//総額表示:1-税込 0-税抜
        public int GenkinNo;
        public bool RecalcChange = false;
        public bool WakeupChange = false;
        /// <summary>
        /// The YearTop setter sets this to all when the year origin changes.
        /// </summary>
        public EditChangeFlag EditChange = EditChangeFlag.none;

        public itemKakei editIk = new itemKakei();
        public bool DiaryPassReady = false;

        /// <summary>
        /// Main database connection; CheckOpenDB reports its state, and LicenseDate reads the
        /// database only while it is open.
        /// </summary>
        private OleDbConnection conn;
        private OleDbConnection emoneyConn;

        private IniFile ini;
        private bool readonlymode = false;
        private string appdatapath;

        private DataTable dBank;
        private DataTable dCutday;
        private DataTable dSubTotal;
        private DataTable dMyHoliday;
        private Dictionary<int, int> binp;
        private Dictionary<int, int> kinp;

        /// <summary>
        /// Initial value is a fixed sentinel date, the same one getCutday4mon returns for a missing
        /// month when rangeout is set.
        /// </summary>
        private DateTime _openFileDate = new DateTime(1900, 1, 1);
        private bool _CalenInTotalDisp = true;
        private bool _CalenOutTotalDisp = true;

        /// <summary>
        /// The Japanese culture is built first, so it exists before iniDataSet runs; the INI path
        /// and the master folder both sit under the roaming application-data folder, and the folder
        /// is created when missing.
        /// </summary>
        public M10data()
        {
            // Giving the culture a JapaneseCalendar makes "gg" and "yy" print the era name and the
            // era year, which getCalendarYearString relies on.
            var c = new System.Globalization.JapaneseCalendar();
            _cultureJP = new System.Globalization.CultureInfo("ja-JP", true);
            _cultureJP.DateTimeFormat.Calendar = c;

            conn = new OleDbConnection();
            appdatapath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            SysPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            ini = new IniFile(appdatapath + @"\santec\mom10.ini");
            if (!Directory.Exists(appdatapath + MasterFolder)) Directory.CreateDirectory(appdatapath + MasterFolder);

            readonlymode = false;
            EditChange = EditChangeFlag.none;

            iniDataSet();
        }
        /// <summary>
        /// ライセンス限界日取得
        /// </summary>
        public DateTime LicenseDate
        {
            // Returns 30 days after a base date. When the serial starts with activateProduct, the
            // base is today. Otherwise, with the database open, the base is TrialDate from the
            // definition table, parsed in the invariant culture; if that value does not parse,
            // today's date is written as TrialDate in yyyy/MM/dd form for later reads. With the
            // database closed, the base stays today.
            get
            {
                DateTime ds = DateTime.Today;
                string sl = M10.GetLicenseKeyReg("Serial", "");
                if ((sl == "") || (sl.Substring(0, M10.activateProduct.Length) != M10.activateProduct))
                {
                    DateTime td = DateTime.Today;
                    if (CheckOpenDB())
                    {
                        //トライアル開始日
                        string sd = getDefStr("TrialDate", "");
                        if (!DateTime.TryParse(sd, System.Globalization.CultureInfo.InvariantCulture,
                            System.Globalization.DateTimeStyles.None, out ds))
                            writeDef("TrialDate", DateTime.Today.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
                ds = ds.AddDays(30);
                return ds;
            }
        }
        // 年の基点
        private int _yeartop;
        public int YearTop
        {
            get { return _yeartop; }
            // The field is updated first and the stored value is compared before it is
            // overwritten, so RecalcChange and EditChange.all are raised only when the year origin
            // really changes; the definition table is written every time.
            set
            {
                _yeartop = value;
                if (getDefNum("YearTop", 1) != value)
                {
                    RecalcChange = true;
                    EditChange = EditChangeFlag.all;
                }
                //重要な設定なのでdefTBLに設定することにする
                writeDef("YearTop", _yeartop.ToString());
            }
        }

        // 週の基点
        private int _WeekTop;
        public int WeekTop
        {
            get { return _WeekTop; }
            // Like most setters here, it updates the field and writes through to the Setup section
            // of the INI file at once.
            set { _WeekTop = value; writeIniNum("Setup", "WeekTop", value); }
        }
        private int _bonus1;
        public int Bonus1
        {
            get { return _bonus1; }
            set { _bonus1 = value; writeIniNum("Setup", "Bonus1", value); }
        }
        private int _bonus2;
        public int Bonus2
        {
            get { return _bonus2; }
            set { _bonus2 = value; writeIniNum("Setup", "Bonus2", value); }
        }
        /// <summary>
        /// 月別Listタブの開始
        /// </summary>
        /// <returns></returns>
        public DateTime Startdate
        {
            // Taken from the first row of the cash bank table, whose startday is a whole number of
            // OLE Automation days; the getter reads Rows[0], so that table must have at least one
            // row.
            get
            {
                DataTable dt = getBankTable(itemBank.SelectBtype.CASH, 0, false);
                int sd = Convert.ToInt32(dt.Rows[0]["startday"]);
                return DateTime.FromOADate(sd);
            }
        }
        // 品名ListMain
        private int _hinmeilist;
        public int HinmeiList
        {
            get { return _hinmeilist; }
            set { _hinmeilist = value; writeIniNum("Setup", "HinmeiList", value); }
        }
        // 店名ListMain
        private int _shoplist;
        public int ShopList
        {
            get { return _shoplist; }
            set { _shoplist = value; writeIniNum("Setup", "ShopList", value); }
        }

        /// <summary>
        /// The stored value is shifted by one against the returned mode and wraps within 1..5:
        /// stored 1 reads as 2, stored 4 as 5, stored 5 as 1, and 0 stays 0. setHinmeiSort applies
        /// the inverse, so a mode survives a save and a read unchanged.
        /// </summary>
        public int getHinmeiSort(string sortstyle = "")
        {
            int s = (int)getIniNum("Setup", sortstyle + "Hinmei_Sort", 0);
            if (s > 0)
            {
                s++;
                if (s == 6) s = 1;
            }
            return s;
        }
        /// <summary>
        /// Inverse of getHinmeiSort: mode 2 is stored as 1, mode 1 as 5, and 0 as 0.
        /// </summary>
        public void setHinmeiSort(int mode, string sortstyle = "")
        {
            if (mode > 0)
            {
                mode--;
                if (mode == 0) mode = 5;
            }
            writeIniNum("Setup", sortstyle + "Hinmei_Sort", mode);
        }

        /// <summary>
        /// Same shift as getHinmeiSort but wrapping within 1..4: stored 1 to 3 read as 2 to 4 and
        /// stored 4 reads as 1. A stored value of 5 or more becomes at least 6 after the shift and
        /// is then reset to 0.
        /// </summary>
        public int getShopSort(string sortstyle = "")
        {
            int s = (int)getIniNum("Setup", sortstyle + "Shop_Sort", 0);
            if (s > 0)
            {
                s++;
                if (s == 5) s = 1;
            }
            if (s > 4) s = 0;

            return s;
        }
        /// <summary>
        /// Inverse of getShopSort: mode 1 is stored as 4, modes 2 to 4 as 1 to 3, and 0 as 0.
        /// </summary>
        public void setShopSort(int mode, string sortstyle = "")
        {
            if (mode > 0)
            {
                mode--;
                if (mode == 0) mode = 4;
            }
            writeIniNum("Setup", sortstyle + "Shop_Sort", mode);
        }

        private MainModeNum _BootMainMode;
        public MainModeNum BootMainMode
        {
            get { return _BootMainMode; }
            set { _BootMainMode = value; writeIniNum("Setup", "MainModeMode", (int)value); }
        }

        private int _TaxMode;
        public int TaxMode
        {
            get { return _TaxMode; }
            set { _TaxMode = value; writeIniNum("Setup", "TaxMode", _TaxMode); }
        }
        private int _TaxKomoku;
        public int TaxKomoku
        {
            get { return _TaxKomoku; }
            // Written to the database's definition table instead of the INI file, so it stays with
            // the data file; readDBpropaty reads it back.
            set { _TaxKomoku = value; writeDef("TaxKomoku", value.ToString()); }
        }
        private double _Tax1;
        public double Tax1
        {
            get { return _Tax1; }
            // The rate is multiplied by 1000 before it is written, so any reader of the Tax1 key
            // must divide by 1000 to get the property value back.
            set { _Tax1 = value; writeIniNum("Setup", "Tax1", (decimal)_Tax1 * 1000); }
        }
        private double _Tax2;
        public double Tax2
        {
            get { return _Tax2; }
            set { _Tax2 = value; writeIniNum("Setup", "Tax2", (decimal)_Tax2 * 1000); }
        }
        /// <summary>
        /// _TaxMode picks the rounding: 0 truncates, 1 rounds up, and 2 uses Math.Round, which
        /// rounds halves to even. Any other mode falls through to the int cast, which also
        /// truncates toward zero. For 10.5 the three modes give 10, 11 and 10.
        /// </summary>
        public int TaxRound(double tx)
        {
            switch (_TaxMode)
            {
                case 0: tx = Math.Truncate(tx); break;
                case 1: tx = Math.Ceiling(tx); break;
                case 2: tx = Math.Round(tx); break;
            }
            return (int)tx;
        }

        private frmProgress _progress = null;

        private CalendarYearMode _CalendarYear = CalendarYearMode.Gregorian;
        private System.Globalization.CultureInfo _cultureJP;
        public M10data.CalendarYearMode CalendarYear
        {
            // Stored as the enum's integer value; getCalendarYearString branches on the property.
            set { _CalendarYear = value; writeIniNum("Setup", "CalendarYear", (int)_CalendarYear); }
            get { return _CalendarYear; }
        }
        public bool AutoBackup
        {
            set { writeIniNum("Setup", "AutoBackup", Convert.ToInt32(value)); }
            // Has no backing field: every read goes to the INI file, and a missing key reads as
            // enabled (1).
            get { return Convert.ToBoolean(getIniNum("Setup", "AutoBackup", 1)); }
        }

        private bool _bgm;
        public bool BGM
        {
            set { _bgm = value; writeIniNum("Setup", "OpeningBGM", Convert.ToInt32(value)); }
            get { return _bgm; }
        }
        private bool _voice;
        public bool MomVoice
        {
            set { _voice = value; writeIniNum("Setup", "MomVoice", Convert.ToInt32(value)); }
            get { return _voice; }
        }

        private bool _bankInholiday;
        public bool BankInHoliday
        {
            // The INI keys HoridayBOff and HoridayOff are spelled this way in saved files, so
            // renaming them would lose settings already stored.
            set { _bankInholiday = value; writeIniNum("Setup", "HoridayBOff", Convert.ToInt32(value)); }
            get { return _bankInholiday; }
        }
        private bool _bankOutholiday;
        public bool BankOutHoliday
        {
            set { _bankOutholiday = value; writeIniNum("Setup", "HoridayOff", Convert.ToInt32(value)); }
            get { return _bankOutholiday; }
        }

        public Color HeadColor
        {
            // ColorTranslator.ToOle stores the colour as an OLE colour integer, which drops alpha
            // and uses blue-green-red byte order.
            set { _headcolor = value; writeIniNum("Setup", "HeadColor0", ColorTranslator.ToOle(value)); }
            get { return _headcolor; }
        }

        public Color InoutColor
        {
            set { _inoutcolor = value; writeIniNum("Setup", "InoutColor0", ColorTranslator.ToOle(value)); }
            get { return _inoutcolor; }
        }
        public Color KomokuColor
        {
            set { _komokucolor = value; writeIniNum("Setup", "KomokuColor0", ColorTranslator.ToOle(value)); }
            get { return _komokucolor; }
        }
        public Color UtiwakeColor
        {
            set { _utiwakecolor = value; writeIniNum("Setup", "UtiwakeColor0", ColorTranslator.ToOle(value)); }
            get { return _utiwakecolor; }
        }

        public Color ToolbarColor
        {
            set { _toolbarcolor = value; writeIniNum("Setup", "ToolbarColor0", ColorTranslator.ToOle(value)); }
            get { return _toolbarcolor; }
        }
        public Color FormbgColor
        {
            set { _formbgcolor = value; writeIniNum("Setup", "FormbgColor0", ColorTranslator.ToOle(value)); }
            get { return _formbgcolor; }
        }

        public int ToolbarType
        {
            // A missing key gives 1, and a negative stored value is also read as 1.
            get { int t = (int)getIniNum("Setup", "ToolBar", 1); if (t < 0) t = 1; return t; }
            set { writeIniNum("Setup", "ToolBar", value); }
        }

        public bool CalenInTotalDisp
        {
            get { return _CalenInTotalDisp; }
            // Saved in the database's definition table as "1" or "0"; readDBpropaty reads it back
            // through getDefNum.
            set { _CalenInTotalDisp = value; writeDef("CalenInTotalDisp", value ? "1" : "0"); }//定義としてDBに保存するように後で変更した
        }
        public bool CalenOutTotalDisp
        {
            get { return _CalenOutTotalDisp; }
            set { _CalenOutTotalDisp = value; writeDef("CalenOutTotalDisp", value ? "1" : "0"); }
        }

        public string[] ToolbarList
        {
            get
            {
                // Maps older toolbar item names to their current tags, so toolbars saved under old
                // names still load.
                Dictionary<string, string> ObsoleteName = new Dictionary<string, string>()
                {
                    {"cscPrint2","tbPrintSchedule"},
                    {"cscPrint1","tbPrintCalendar"},
                    {"cscYearEvent","tbYearEvents"},
                    {"cscMonAuto","tbMonAuto"},
                    {"cscMacro","tbCredit"},
                    {"cscExitEnd","tbExit"},
                    {"cscSalary","tbSalary"},
                    {"cscZanset","tbZan"},
                    {"cscBankData","tbBankBook"} ,
                    {"cscCalc","tbcalc"},
                    {"cscMemo","tbMemoNote"} ,
                    {"cscBottom","tbBottomPrice"},
                    {"cscReceipt","tbReceipt"},
                    {"cscIncome","tbIncome"} ,
                    {"cscMoveMoney","tbTrans"},
                    {"cscInput","tbMeisai"} ,
                    {"cscCardcheck","tbCardcheck"},
                    {"cscBank","tbBank"},
                    {"cscShopCalc","tbShopCalc"},
                    {"cscUserate","tbUsedMemo"},
                    {"cscGraph","tbGraph"},
                    {"cscBuymail","tbMemoMail"},
                    {"cscDiary","tbDiary"},
                    {"cscPrint","tbPrint"},
                    {"cscFelica","tbFelica"},
                    {"cscSystem","tbSystem"},
                    {"cscHelp","tbHelp"},
                    {"cscBackup","tbBackup"}
                };

                // Default layout, returned when the INI holds no POS entries; "Space" entries
                // count as list items like any other tag.
                string[] tag = { "Space", "tbReceipt", "tbIncome", "tbTrans", "Space", "tbMeisai", "tbCardcheck",
                "tbBank", "Space", "tbShopCalc", "tbUsedMemo", "tbGraph", "Space", "tbDiary", "tbPrint", "Space", "tbFelica", "tbLine","tbSystem", "tbHelp" };

                string[] tbarlist;
                int c = 1;
                var templist = new List<string>();
                string l;
                // Reads POS_1, POS_2 and so on, and stops at the first value equal to ".", which
                // is also the default passed for a missing key.
                while ((l = getIniString("ToolBar", "POS_" + c, ".")) != ".")
                {
                    string nn;
                    if (ObsoleteName.TryGetValue(l, out nn))
                    {
                        l = nn;
                    }
                    templist.Add(l);
                    c++;
                }
                tbarlist = templist.ToArray();
                if (tbarlist.Length == 0)
                    tbarlist = tag;

                return tbarlist;
            }
            set
            {
                // An empty list deletes the whole ToolBar section, so the getter falls back to the
                // default layout.
                if (value.Length == 0)
                {
                    DeleteIniSession("ToolBar");
                }
                else
                {
                    for (int i = 1; i <= value.Length; i++)
                    {
                        writeIniString("ToolBar", "POS_" + i, value[i - 1]);
                    }
                    // The "." terminator after the last item stops the getter there, so extra POS
                    // entries left from an earlier, longer list are ignored. Example: three items
                    // write POS_1 to POS_3 and then POS_4 = ".".
                    writeIniString("ToolBar", "POS_" + (value.Length + 1), ".");
                }
            }
        }

        public int YearLine
        {
            get { return (int)getIniNum("Setup", "YearLine", 5); }
            set { writeIniNum("Setup", "YearLine", value); }
        }
        public bool DispAllTotal
        {
            get { return getIniNum("Setup", "AllTotal", 1) != 0; }
            set { writeIniNum("Setup", "AllTotal", Convert.ToInt32(value)); }
        }
        public bool DispInOutTotal
        {
            get { return getIniNum("Setup", "InOutTotal", 1) != 0; }
            set { writeIniNum("Setup", "InOutTotal", Convert.ToInt32(value)); }
        }
        public bool DispInOutTotalW
        {
            get { return getIniNum("Setup", "InOutTotalW", 0) != 0; }
            set { writeIniNum("Setup", "InOutTotalW", Convert.ToInt32(value)); }
        }
        public bool DispGenkinTotal
        {
            get { return getIniNum("Setup", "GenkinTotal", 1) != 0; }
            set { writeIniNum("Setup", "GenkinTotal", Convert.ToInt32(value)); }
        }
        public bool DispBankTotal
        {
            get { return getIniNum("Setup", "BankTotal", 1) != 0; }
            set { writeIniNum("Setup", "BankTotal", Convert.ToInt32(value)); }
        }
        public bool DispFelicaTotal
        {
            get { return getIniNum("Setup", "FelicaTotal", 1) != 0; }
            set { writeIniNum("Setup", "FelicaTotal", Convert.ToInt32(value)); }
        }
        public bool DispDiary
        {
            get { return getIniNum("Setup", "DiaryDisp", 1) != 0; }
            set { writeIniNum("Setup", "DiaryDisp", Convert.ToInt32(value)); }
        }
        private string _DataName = "";
        public string DataName
        {
            // Returns the bare file name without extension when the file sits directly in
            // DataFolder, compared case-insensitively; otherwise it returns the stored path
            // unchanged. DataFolder must end with a backslash for the match, because one is
            // appended to the directory part. Any exception from the path functions gives an empty
            // string.
            get
            {
                try
                {
                    var dir = Path.GetDirectoryName(_DataName) + @"\";
                    if (string.Compare(DataFolder, dir, true) == 0)
                        return Path.GetFileNameWithoutExtension(_DataName);
                    else
                        return _DataName;
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }
        public string LastDataName
        {
            set
            {
                // Only a value containing DataEXT after its first character is cut down to the
                // file name without folder or extension; any other value is kept and saved to the
                // INI as given.
                _DataName = value;
                if (value.IndexOf(DataEXT) > 0)
                    _DataName = Path.GetFileNameWithoutExtension(value);
                writeIniString("Setup", "DataName", _DataName);
            }
            get
            {
                // Reads the INI rather than _DataName, falling back to the fixed default name when
                // nothing is stored.
                return getIniString("Setup", "DataName", "家計簿");
            }
        }

        /// <summary>
        /// Defaults to the current data name. A name with no backslash counts as inside the data
        /// folder. Otherwise it is outside only when its directory, with a trailing backslash
        /// added, differs case-insensitively from DataFolder.
        /// </summary>
        public bool CheckOutsideDataFolder(string fname = null)
        {
            if (fname == null) fname = _DataName;
            bool ret = false;
            if (fname.IndexOf(@"\") >= 0)
            {
                var dir = Path.GetDirectoryName(fname) + @"\";
                if (string.Compare(DataFolder, dir, true) != 0)
                    ret = true;
            }
            return ret;
        }
        public bool CheckOpenDB()
        {
            return conn.State == ConnectionState.Open;
        }
        /// <summary>
        /// Lists the registered OLE DB providers into driverlist, separated by spaces. Finding an
        /// ACE 16 provider stops the scan and returns true, so driverlist then ends at that
        /// provider. Otherwise the method returns true only if the Jet 4.0 provider appears in the
        /// full list.
        /// </summary>
        public bool CheckACEInstall(out string driverlist)
        {
            var rootEnumerator = OleDbEnumerator.GetRootEnumerator();
            bool find = false;
            string list = "";
            while (rootEnumerator.Read())
            {
                var name = rootEnumerator.GetString(0);
                list = list + " " + name;
                if (name.IndexOf(@"Microsoft.ACE.OLEDB.16") >= 0)
                {
                    find = true;
                    break;
                }
            }
            if (!find)
            {
                if (list.IndexOf("Microsoft.Jet.OLEDB.4.0") >= 0)
                    find = true;
            }
            rootEnumerator.Close();
            driverlist = list;

            return find;
        }
        /// <summary>
        /// A 64-bit process uses the ACE 16.0 provider unless ForceJet is set; the Jet 4.0 provider
        /// runs only in 32-bit processes, yet ForceJet still builds the Jet string. Both strings
        /// quote the file name and carry the password and Engine Type 5.
        /// </summary>
        private string makeConnString(string filename,bool ForceJet = false)
        {
            string connstring;
            if (Environment.Is64BitProcess && !ForceJet)
                connstring = @"Provider=Microsoft.ACE.OLEDB.16.0; Data Source=""" +
                filename + @""";Jet OLEDB:Database Password=" + momdatapass + "; Jet OLEDB:Engine Type=5;";
            else
                connstring = @"Provider=Microsoft.Jet.OLEDB.4.0; Data Source=""" +
                filename + @""";Jet OLEDB:Database Password=" + momdatapass + "; Jet OLEDB:Engine Type=5;";

            return connstring;
        }
        public void setDataFolder(string folder)
        {
            // The folder is saved to the INI before it exists on disk, and it is created only when
            // missing.
            DataFolder = folder;
            writeIniString("Setup", "DataFolder", DataFolder);
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
        }
        /// <summary>
        /// Both start as the whole seconds between the Unix epoch and the local construction time,
        /// so min and max are equal until changed.
        /// </summary>
        private int _receiptno2min = (int)DateTime.Now.Subtract(new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
        private int _receiptno2max = (int)DateTime.Now.Subtract(new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
        private List<int> _receiptno2 = new List<int>();

        public string getRPointFolder()
        {
            string fpath = appdatapath + @"\santec\マム復元ポイント\";
            if (!Directory.Exists(fpath)) Directory.CreateDirectory(fpath);
            return fpath;
        }
        /// <summary>
        /// Returns the cached table itself, so a caller that changes its rows changes the cache
        /// that checkCutday and getCutday use.
        /// </summary>
        public DataTable getCutdayTable2()
        {
            return dCutday;
        }
        /// <summary>
        /// Rows come back ordered by cutmon. An empty table is seeded with one row holding the
        /// first of the current month in both columns; the row is inserted into cutdayTBL and added
        /// to the returned table, so callers always get at least one row.
        /// </summary>
        private DataTable getCutdayTable(string w = "")
        {
            if (w != "") w = " WHERE " + w;
            var dt = GetTable("SELECT * FROM cutdayTBL " + w + " ORDER BY cutmon");
            if (dt.Rows.Count == 0)
            {
                DateTime d = DateTime.Today;
                // Subtracting Day and adding 1 moves to the first of the month: on the 17th, 17 -
                // 17 + 1 gives day 1.
                d = d.AddDays(-DateTime.Today.Day + 1);
                var dd = (int)d.ToOADate();
                DBExec("INSERT INTO cutdayTBL (cutday, cutmon) VALUES (" + dd + "," + dd + ")", 0L);
                var dr = dt.NewRow();
                dr["cutday"] = dd;
                dr["cutmon"] = dd;
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// Reads the last cached row in cutmon order, which getCutdayTable guarantees exists.
        /// </summary>
        public DateTime GetLastCutday()
        {
            return DateTime.FromOADate(Convert.ToInt32(dCutday.Rows[dCutday.Rows.Count - 1]["cutday"]));
        }
        private DateTime _cutsd, _cuted;
        /// <summary>
        /// Makes sure cutday rows cover the requested day and at least 49 months past today. In
        /// read-only mode it does nothing. Without forcereset it returns early for days before
        /// Startdate, and for days inside the cached _cutsd.._cuted range when that range is not
        /// empty.
        /// </summary>
        public void checkCutday(DateTime cutday, bool forcereset = false)
        {
            if (readonlymode) return;
            if (!forcereset)
            {
                if (cutday < Startdate) return;
                if (_cutsd != _cuted)
                    if (_cutsd <= cutday && cutday < _cuted) return;
            }
            DateTime sd, sm, ed;
            bool svf = false;
            // The table is rebuilt when it has fewer than two rows, when forcereset is set, or
            // when its first cutday differs from Startdate or from the cash bank's startday.
            if (dCutday.Rows.Count < 2 || forcereset)
            {
                svf = true;
            }
            else
            {
                sd = DateTime.FromOADate(Convert.ToInt32(dCutday.Rows[0]["cutday"]));
                if (sd != Startdate) svf = true;
                var b = getBank(GenkinNo);
                if (sd != b.startday) svf = true;
            }
            if (svf)
            {
                sd = Startdate;
                // Rows before the start date are deleted; in both branches the first month becomes
                // the month of Startdate, with Startdate itself as its closing day.
                System.Data.DataRow[] dr = dCutday.Select("cutday<" + sd.ToOADate().ToString());
                if (dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        dr[i].Delete();
                    }
                    WritebackCutday();
                    sm = Startdate;
                    sm = sm.AddDays(-Startdate.Day + 1);
                }
                else
                {
                    sm = Startdate;
                    sm = sm.AddDays(-Startdate.Day + 1);
                }
                SetCutday(sm, sd);
                WritebackCutday();
                RecalcChange = true;
            }
            // The walk starts one month after the first row; if the second row belongs to that
            // month, its stored cutday replaces the first cutday plus one month.
            sm = DateTime.FromOADate(Convert.ToInt32(dCutday.Rows[0]["cutmon"]));
            sd = DateTime.FromOADate(Convert.ToInt32(dCutday.Rows[0]["cutday"]));
            sm = sm.AddMonths(1);
            sd = sd.AddMonths(1);
            if (dCutday.Rows.Count >= 2)
            {
                DateTime em = DateTime.FromOADate(Convert.ToInt32(dCutday.Rows[1]["cutmon"]));
                ed = DateTime.FromOADate(Convert.ToInt32(dCutday.Rows[1]["cutday"]));
                if (sm == em) sd = ed;
            }
            //最終日<今月1日で締日計算のとき 
            if (svf) cutday = DateTime.FromOADate(Convert.ToInt32(dCutday.Rows[dCutday.Rows.Count - 1]["cutday"]));
            //ループを回して必要に応じて締日計算
            DateTime ls = sd;
            bool iswritecutday = false;
            // The end of the walk is never less than 49 months after today, whatever day was asked
            // for.
            if (cutday < DateTime.Today.AddMonths(49))
                cutday = DateTime.Today.AddMonths(49);
            while (sm < cutday)
            {
                // For each month, a missing row is created with the projected day. An existing row
                // whose closing day falls before the previous month's closing day is overwritten
                // and forces a recalculation. Otherwise the stored day is kept and becomes the
                // base for the next month.
                System.Data.DataRow[] dr = dCutday.Select("cutmon=" + sm.ToOADate().ToString());
                if (dr.Length == 0)
                {
                    SetCutday(sm, sd);
                    iswritecutday = true;
                }
                else
                {
                    ed = DateTime.FromOADate(Convert.ToInt32(dr[0]["cutday"]));
                    if (ls > ed)
                    {
                        SetCutday(sm, sd);
                        RecalcChange = true;
                    }
                    else
                        sd = ed;
                }
                ls = sd;
                sm = sm.AddMonths(1);
                sd = sd.AddMonths(1);
                // When a closing day was the last day of its month, the next one is moved to the
                // end of the following month. From the 28th of a 28-day February, AddMonths gives
                // March 28; adding 4 days gives April 1; subtracting its Day gives March 31.
                if (ls.AddDays(1).Day == 1)
                {
                    sd = sd.AddDays(4);
                    sd = sd.AddDays(-sd.Day);
                }
            }
            if (iswritecutday)
                WritebackCutday();
        }
        /// <summary>
        /// Clamps the day to Startdate, extends the rows, and returns the cutmon of the latest row
        /// whose cutday is on or before that day; if no row qualifies, the latest row overall is
        /// used.
        /// </summary>
        public DateTime getCutmon(DateTime aday)
        {
            if (aday < M10.m10d.Startdate) aday = M10.m10d.Startdate;
            checkCutday(aday);
            var dt = GetTable("SELECT TOP 1 * FROM cutdayTBL WHERE cutday<=" + aday.ToOADate().ToString() + " ORDER BY cutday DESC");
            if (dt.Rows.Count == 0) dt = GetTable("SELECT TOP 1 * FROM cutdayTBL ORDER BY cutday DESC");
            var r = DateTime.FromOADate(Convert.ToInt32(dt.Rows[0]["cutmon"]));
            dt.Dispose();
            return r;
        }
        /// <summary>
        /// Same lookup as getCutmon, but against the cached dCutday and returning the closing day
        /// itself. The day is not clamped to Startdate, so a day before every row falls back to the
        /// latest row. The comparison uses the full ToOADate value, so a time of day on cday still
        /// matches that day's row.
        /// </summary>
        public DateTime getCutday(DateTime cday)
        {
            checkCutday(cday);
            System.Data.DataRow[] dr =
                dCutday.AsEnumerable()
                .Where(row => row.Field<int>("cutday") <= cday.ToOADate())
                .OrderByDescending(row => row.Field<int>("cutday"))
                .ToArray();
            if (dr.Length == 0)
            {
                dr =
                dCutday.AsEnumerable()
                .OrderByDescending(row => row.Field<int>("cutday"))
                .ToArray();
            }
            var r = DateTime.FromOADate(Convert.ToInt32(dr[0]["cutday"]));
            return r;
        }
        /// <summary>
        /// Finds the row for the month containing mday by that month's first day. A missing month
        /// gives the fixed sentinel date when rangeout is true, and Startdate otherwise.
        /// </summary>
        public DateTime getCutday4mon(DateTime mday, bool rangeout = false)
        {
            checkCutday(mday);
            mday = mday.AddDays(-mday.Day + 1);
            var dt = GetTable("SELECT TOP 1 * FROM cutdayTBL WHERE cutmon=" + mday.ToOADate().ToString());
            DateTime r;
            if (dt.Rows.Count > 0)
                r = DateTime.FromOADate(Convert.ToInt32(dt.Rows[0]["cutday"]));
            else if (rangeout)
                r = new DateTime(1900, 1, 1);
            else
                r = Startdate;
            dt.Dispose();
            return r;
        }
        public System.Globalization.CultureInfo CultureJP
        {
            get { return _cultureJP; }
        }
        /// <summary>
        /// The Gregorian form is formatted in the invariant culture; otherwise the ja-JP culture
        /// with the Japanese calendar prints the era name (gg) and the two-digit era year (yy).
        /// nenmoji goes into the format string between the year and mmddformat, so any format
        /// characters in it would be interpreted.
        /// </summary>
        public string getCalendarYearString(DateTime d, string mmddformat, string nenmoji = "年")
        {
            string r;
            if (CalendarYear == CalendarYearMode.Gregorian)
            {
                r = d.ToString("yyyy" + nenmoji + mmddformat, System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                r = d.ToString("ggyy" + nenmoji + mmddformat, _cultureJP);
            }
            return r;
        }
        /// <summary>
        /// 累計金額を返す関数 d:基点日 mmode:mコードもしくは銀行番号*8 
        /// </summary>
        /// <param name="d"></param>
        /// <param name="mmode"></param>
        /// <returns></returns>
        public long getTotal(DateTime d, int mmode)
        {
            // Modes below 8, and any mmode whose bank number (mmode / 8) is the cash bank, are
            // totalled as cash with mmode 0; otherwise mmode / 8 picks the bank, so 24 means bank
            // 3. The starting balance counts only when the bank's startday is not after d, and the
            // sum covers calc rows strictly before d with dsprow 0.
            long r = 0;
            itemBank b;
            if (mmode < 8 || (mmode / 8) == GenkinNo)
            {
                b = getBank(GenkinNo);
                mmode = 0;
            }
            else
            {
                b = getBank(mmode / 8);
            }
            r = b.startmoney;
            var sd = b.startday;
            if (sd > d) r = 0;
            string jyoken = "(cday < " + ((int)d.ToOADate()).ToString() + ") And (mmode = " + mmode.ToString() + ") And (dsprow = 0)";
            r = r + DBExec("SELECT Sum(calc.Money) AS smoney FROM calc WHERE " + jyoken, 0L);
            return r;
        }

        /// <summary>
        /// 累計金額を返す関数 d:基点日 mmode:mコードもしくは銀行番号*8 
        /// </summary>
        /// <param name="d"></param>
        /// <param name="mmode"></param>
        /// <returns></returns>
        public long getTotalLast(DateTime d, int mmode)
        {
            // Same as getTotal, except that the starting balance is also left out when startday
            // equals d.
            long r = 0;
            itemBank b;
            if (mmode < 8 || (mmode / 8) == GenkinNo)
            {
                b = getBank(GenkinNo);
                mmode = 0;
            }
            else
            {
                b = getBank(mmode / 8);
            }
            r = b.startmoney;
            var sd = b.startday;
            if (sd > d) r = 0;
            else if (sd == d) r = 0;
            string jyoken = "(cday < " + ((int)d.ToOADate()).ToString() + ") And (mmode = " + mmode.ToString() + ") And (dsprow = 0)";
            r = r + DBExec("SELECT Sum(calc.Money) AS smoney FROM calc WHERE " + jyoken, 0L);
            return r;
        }
        /// <summary>
        /// Marks every day from sd onward that has at least one calc row: a row at sd + 3 sets
        /// index 3. The query limits cday to the range, so indexes stay within 0..days-1. Today's
        /// index is also marked when today falls in the range, which can match only when sd has no
        /// time of day.
        /// </summary>
        public bool[] GetCalcExists(DateTime sd, int days)
        {
            bool[] ret = new bool[days];
            var dt = GetTable("SELECT cday FROM calc GROUP BY cday HAVING cday>=" + sd.ToOADate().ToString() +
                " AND cday<" + sd.AddDays(days).ToOADate().ToString());
            var csd = Convert.ToInt32(sd.ToOADate());
            foreach (DataRow dr in dt.Rows)
            {
                int i = (int)dr["cday"] - csd;
                ret[i] = true;
            }
            for (int i = 0; i < days; i++)
            {
                if (sd.AddDays(i) == DateTime.Today)
                {
                    ret[i] = true;
                    break;
                }
            }
            dt.Dispose();
            return ret;
        }
        /// <summary>
        /// DBのフィールドからプロパティを設定
        /// </summary>
        private void readDBpropaty()
        {
            // Loads the per-file state after a database is opened, replacing values that may
            // belong to a previous file.
            _yeartop = (int)getDefNum("yeartop", 1);
            inoutkomoku[0] = (int)DBExec("SELECT dsprow FROM komokuTBL WHERE ctype = 8", 0L);
            inoutkomoku[1] = (int)DBExec("SELECT dsprow FROM komokuTBL WHERE ctype = 9", 0L);
            inoutkomoku[2] = (int)DBExec("SELECT dsprow FROM komokuTBL WHERE ctype = 16", 0L);
            inoutkomokuid[0] = (int)DBExec("SELECT komoku FROM komokuTBL WHERE ctype = 8", 0L);
            inoutkomokuid[1] = (int)DBExec("SELECT komoku FROM komokuTBL WHERE ctype = 9", 0L);
            inoutkomokuid[2] = (int)DBExec("SELECT komoku FROM komokuTBL WHERE ctype = 16", 0L);
            // GenkinNo becomes the bank whose bank2 is negative; getTotal and checkCutday treat
            // that bank as the cash account.
            GenkinNo = (int)DBExec("SELECT bank FROM bankTBL WHERE bank2<0", 1L);
            _CalenInTotalDisp = Convert.ToBoolean(getDefNum("CalenInTotalDisp", 1));
            _CalenOutTotalDisp = Convert.ToBoolean(getDefNum("CalenOutTotalDisp", 1));
            _TaxKomoku = (int)getDefNum("TaxKomoku", 0);
            CacheBankTable();
            dCutday = getCutdayTable();
            // _cutsd and _cuted take the first and last cutday of the freshly read table, which
            // getCutdayTable guarantees has at least one row; checkCutday uses this range for its
            // early return.
            _cutsd = DateTime.FromOADate(Convert.ToInt32(dCutday.Rows[0]["cutday"]));
            _cuted = DateTime.FromOADate(Convert.ToInt32(dCutday.Rows[dCutday.Rows.Count - 1]["cutday"]));
            // Resets both komoku values to -1, the same value their fields start with.
            _moveKomoku = -1;
            _chargeKomoku = -1;

            // A fresh edit item is made for the new file, with its bank set from GetInitBank.
            editIk = new itemKakei();
            editIk.bank = GetInitBank();

            DiaryPassReady = false;
        }

        private int _moveKomoku = -1;
        private int _chargeKomoku = -1;

        private string[] _HinmeiNameListCache = null;
        private int _HinmeiNameListKomoku = 0;
        private string _HinmeiNameListUtiwake = "";

        /// <summary>
        /// Left-joins each bottompricelist4 row to kakei rows with the same iday and money.
        /// Grouping by all selected bottompricelist4 columns and taking Max(kakei.comment) as
        /// comment2 keeps one row per group even when several kakei rows match; groups with no
        /// match stay, with comment2 null.
        /// </summary>
        private string STR_bottompricelist51 = @"SELECT bottompricelist4.memo, bottompricelist4.money, bottompricelist4.shop, bottompricelist4.iday, bottompricelist4.utiwake, bottompricelist4.komokuname, bottompricelist4.dsprow, Max(kakei.comment) AS comment2 FROM bottompricelist4 LEFT JOIN kakei ON (bottompricelist4.iday = kakei.iday) AND (bottompricelist4.money = kakei.money) GROUP BY bottompricelist4.memo, bottompricelist4.money, bottompricelist4.shop, bottompricelist4.iday, bottompricelist4.utiwake,bottompricelist4.komokuname, bottompricelist4.dsprow;";
    }
}
