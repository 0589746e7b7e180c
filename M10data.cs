/*
 * Holds the household-ledger settings and the data-file connection in one object, and maps them to
 * the stored formats. Most property setters update a backing field and write the value at once to
 * the per-user ini file or, through writeDef, alongside the open data file. The cut-day methods
 * keep dCutday, the in-memory copy of cutdayTBL, filled from the data start date to 49 months
 * ahead. The date lookups and the balance queries call checkCutday before they read, so the table
 * is extended first. The constructor must run before any of this, because it creates the
 * connection and the ini file that every accessor uses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Security.AccessControl;
using FarPoint.Win.Spread;
using System.Diagnostics.Eventing.Reader;
using FarPoint.Win.Spread.CellType;
using System.Windows.Forms;
using System.Drawing;
using static mom10.M10data;
using C1.Win.C1Command;
namespace mom10 {
    public partial class M10data : IDisposable {

        #region "定数"
        /// <summary>
        /// LastDataName looks for this extension inside a path to tell a full file name from a bare
        /// data name.
        /// </summary>
        public const string DataEXT = ".m10d";						// データファイル拡張子
        public const string DataFolderLast = "家計簿マム10\\";		// データフォルダ名
        public const string DefaultNewData = "NewData";             // 新規作成時のデータファイル名
        const string MasterFolder = @"\santec";						// マスターフォルダ名
        public string momdatapass = "<DATABASE_PASSWORD>";			// データファイルパスワード
        #endregion


        #region "関数定義"
        /// <summary>
        /// colorsettext and colorsetcolor are parallel arrays: the name at index i belongs to the
        /// colour value at the same index, so both must keep the same length and order.
        /// </summary>
        public string[] colorsettext = { "オレンジ", "ブルー", "グリーン", "ピンク", "イエロー" };
        public int[] colorsetcolor = { 16771776, 14284543, 14614464, 16768242 , 16776153 };
        private const int ColorsetInit = 16772775;

        public const int UtiwakeMaxLength = 20;
        public const int CommentMaxLength = 40;
        public const int HinmeiMaxLength = 40;
        public const int ShopMaxLength = 40;

        #endregion

        #region "共通変数"
        public System.Drawing.Font sfont, pfont;

        //色設定ログは裏で保存しておく
        public Color _headcolor;
        public Color _inoutcolor;
        public Color _komokucolor;
        public Color _utiwakecolor;
        public Color _toolbarcolor;
        public Color _formbgcolor;

        public int GenkinNo = 0;
        public bool RecalcChange = false;
        public bool WakeupChange = false;

        /// <summary>
        /// Records which parts of the display need redrawing; YearTop sets it to all when the
        /// stored year start changes.
        /// </summary>
        public EditChangeFlag EditChange;

        public bool DiaryPassReady;

        public Color CALENINCOLOR = Color.FromArgb(12,150,201);
        public Color CALENOUTCOLOR = Color.FromArgb(100, 168, 45);

        public int[] MonModeMonth = new int[] { 0, 1, 2, 3, 5, 11 };         // 月間集計のモード 12はカレンダー
        #endregion

        #region "プロパティ"
        private string _DataName = "";
        private CalendarYearMode _CalendarYear = CalendarYearMode.Gregorian;
        #endregion

        #region "変数"
        private OleDbConnection conn;
        private OleDbConnection emoneyConn;
        private IniFile ini;
        private bool readonlymode;							// 読み取り専用モードフラグ
        private string appdatapath;							// schedule.mom保存先アプリケーション独自フォルダ
        public string SysPath = "";							// マスターファイルの格納フォルダ
        public string DataFolder = "";                      // プログラムのデーターフォルダ
        private System.Globalization.CultureInfo _cultureJP;

        private int _yeartop;
        private int _WeekTop;
        private int _bonus1;
        private int _bonus2;

        private int _hinmeilist = 0;
        private int _shoplist = 0;

        private MainModeNum _BootMainMode;

        private int _TaxMode = 0;
        private int _TaxKomoku;
        private double _Tax1;
        private double _Tax2;

        /// <summary>
        /// Starts at a fixed early date, so a real open time can be told apart from the default.
        /// </summary>
        private DateTime _openFileDate = new DateTime(1900, 1, 1);      // ファイルを開いた時間

        private bool _CalenInTotalDisp = true;
        private bool _CalenOutTotalDisp = true;

        private bool _bgm = false;							// オープニングBGM
        private bool _voice;                                // 喋る
        private DataTable dBank;							// 口座テーブル
        private DataTable dCutday;							// 締日テーブル
        private DataTable dSubTotal;						// プレカリ
        private DataTable dMyHoliday;						// オリジナル祝日HolyTBL

        private DateTime _cutsd;							// 締め日（Start）
        private DateTime _cuted;							// 締め日（End）
        private frmProgress _progress;						// プログレスバー



        private List<int> _receiptno2 = new List<int>();		// receiptTBLのreceiptno2配列
        /// <summary>
        /// Both bounds start at the number of whole seconds from 1970-01-01 to the local time this
        /// object was created, so min equals max until they are changed.
        /// </summary>
        private int _receiptno2min = (int)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        private int _receiptno2max = (int)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;

        // キャッシュ
        private string[] _HinmeiNameListCache;
        /// <summary>
        /// The three fields whose names start with _HinmeiNameList belong together: a cached name
        /// list plus the komoku and utiwake it was built for.
        /// </summary>
        private int _HinmeiNameListKomoku;

        private int _moveKomoku = -1;
        private int _chargeKomoku = -1;
        public int[] inoutkomoku = new int[3];
        public int[] inoutkomokuid = new int[3];
        public int Rtax = 1;


        private string _HinmeiNameListUtiwake = "";				// HinmeiNameListを作った時の適用費目

        public itemKakei editIk = new itemKakei();                      // 編集履歴行間作成用
        private Dictionary<int, int> binp = new Dictionary<int, int>();
        private Dictionary<int, int> kinp = new Dictionary<int, int>();
        #endregion




        #region "家計簿クエリ"
        // ●今集計
        private string STR_bottompricelist51 = "SELECT bottompricelist4.memo, bottompricelist4.money, bottompricelist4.shop, bottompricelist4.iday, " +
                                    "bottompricelist4.utiwake, bottompricelist4.komokuname, bottompricelist4.dsprow, Max(kakei.comment) AS comment2 " +
                                    "FROM bottompricelist4 " +
                                    "LEFT JOIN kakei ON (bottompricelist4.iday = kakei.iday) AND (bottompricelist4.money = kakei.money) " +
                                    "GROUP BY bottompricelist4.memo, bottompricelist4.money, bottompricelist4.shop, bottompricelist4.iday, " +
                                    "bottompricelist4.utiwake,bottompricelist4.komokuname, bottompricelist4.dsprow;";
        #endregion



        /// <summary>
        /// Builds a Japanese culture whose calendar is the era-based JapaneseCalendar, so
        /// getCalendarYearString can print era years. It then resolves the per-user
        /// application-data and executable folders, opens the ini file and makes sure the master
        /// folder exists.
        /// </summary>
        public M10data() {
            System.Globalization.JapaneseCalendar c = new System.Globalization.JapaneseCalendar();
            _cultureJP = new System.Globalization.CultureInfo("Ja-JP", true);
            _cultureJP.DateTimeFormat.Calendar = c;

            // An unopened connection is created here so that CheckOpenDB can read its State before
            // any data file has been opened.
            conn = new System.Data.OleDb.OleDbConnection();                                                         // これがないと…
            appdatapath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);					// mom10.iniをこの下に
            SysPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);				// マスターファイルの格納フォルダ

            ini = new IniFile(appdatapath + "\\cybevel\\mom10.ini");	// 共通iniファイルを開く
            if (System.IO.Directory.Exists(appdatapath + MasterFolder) == false) {
                System.IO.Directory.CreateDirectory(appdatapath + MasterFolder);
            }
            readonlymode = false;
            EditChange = EditChangeFlag.none;	// チェンジフラグ

            // Runs last, after the ini object and the folders exist.
            iniDataSet();
        }



        /// <summary>
        /// For an unlicensed copy with an open data file, the start of the trial is read from
        /// TrialDate in invariant culture. When no valid date is stored, today is written as
        /// yyyy/MM/dd so that the next read finds it. A licensed copy, or one with no open file,
        /// starts from today.
        /// </summary>
        public DateTime LicenseDate {
            get {
                DateTime bd = DateTime.Today;
                string ls = M10.GetLicenseKeyReg("Serial");
                // A serial counts as licensed only when it is non-empty and begins with
                // M10.activateProduct.
                if (ls == "" || ls.Substring(0, M10.activateProduct.Length) != M10.activateProduct) {
                    if (CheckOpenDB()) {
                        if (!DateTime.TryParse(getDefStr("TrialDate"), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out bd)) {
                            writeDef("TrialDate", DateTime.Today.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture));
                        }
                    }
                }
                // The returned date is always 30 days after the date found above.
                bd = bd.AddDays(30);
                return bd;
            }
        }

        public int YearTop {
            get { return _yeartop; }
            set {
                _yeartop = value;
                // The new value is compared with the stored one, read with a default of 1, before
                // it is written. Only an actual change requests a recalculation and a full redraw.
                if (getDefNum("YearTop", 1) != value) {
                    RecalcChange = true;
                    EditChange = EditChangeFlag.all;
                }
                writeDef("YearTop", _yeartop.ToString());
            }
        }
        public int WeekTop {
            get { return _WeekTop; }
            set {
                _WeekTop = value;
                writeIniNum("Setup", "WeekTop", value);
            }
        }

        public MainModeNum BootMainMode {
            get { return _BootMainMode; }
            set {
                _BootMainMode = value;
                writeIniNum("Setup", "MainModeMode", (int)value);
            }
        }

        public double Tax1 {
            get { return _Tax1; }
            set {
                _Tax1 = value;
                // The rate is stored as thousandths of a unit, so 0.08 is written as 80. Tax2 uses
                // the same scale.
                writeIniNum("Setup", "Tax1", (decimal)_Tax1 * 1000);

            }
        }
        public double Tax2 {
            get { return _Tax2; }
            set {
                _Tax2 = value;
                writeIniNum("Setup", "Tax2", (decimal)_Tax2 * 1000);
            }

        }
        public int TaxMode {
            get { return _TaxMode; }
            set {
                _TaxMode = value;
                writeIniNum("Setup", "TaxMode", _TaxMode);
            }
        }
        public int TaxKomoku {
            get { return _TaxKomoku; }
            set {
                _TaxKomoku = value;
                writeDef("TaxKomoku", value.ToString());
            }
        }

        /// <summary>
        /// 0 truncates, 1 rounds up and 2 rounds to the nearest, halves away from zero. Any other
        /// mode leaves the value unrounded before the int cast, which drops the fraction.
        /// </summary>
        public int TaxRound(double tx) {
            switch (_TaxMode) {
                case 0:
                    tx = Math.Truncate(tx);
                    break;
                case 1:
                    tx = Math.Ceiling(tx);
                    break;
                case 2:
                    tx = Math.Round(tx, MidpointRounding.AwayFromZero);
                    break;
            }
            return (int)tx;
        }

        /// <summary>
        /// カレンダー年度表示モード
        /// </summary>	
        public CalendarYearMode CalendarYear {
            get { return _CalendarYear; }
            set {
                _CalendarYear = value;
                writeIniNum("Setup", "CalendarYear", (int)_CalendarYear);
            }
        }


        public bool AutoBackup {
            get { return Convert.ToBoolean(getIniNum("Setup", "AutoBackup", 1)); }
            set { writeIniNum("Setup", "AutoBackup", Convert.ToInt32(value)); }
        }


        public int Bonus1 {
            get { return _bonus1; }
            set {
                _bonus1 = value;
                writeIniNum("Setup", "Bonus1", value);
            }
        }
        public int Bonus2 {
            get { return _bonus2; }
            set {
                _bonus2 = value;
                writeIniNum("Setup", "Bonus2", value);
            }
        }




        /// <summary>
        /// データ開始日付
        /// </summary>
        public DateTime Startdate {
            // Taken from the startday of the first cash account row, which is stored as an integer
            // OLE Automation day number.
            get {
                return DateTime.FromOADate(Convert.ToInt32(getBankTable(itemBank.SelectBtype.CASH, 0).Rows[0]["startday"]));
            }
        }

        /// <summary>
        /// (Ver4.03.00) 品名一覧に適用中の費目で絞り込むかどうか
        /// </summary>
        public int HinmeiList {
            get { return _hinmeilist; }
            set {
                _hinmeilist = value;
                writeIniNum("Setup", "HinmeiList", value);
            }
        }
        /// <summary>
        /// (Ver4.03.00) 店舗一覧に適用中の費目で絞り込むかどうか
        /// </summary>
        public int ShopList {
            get { return _shoplist; }
            set {
                _shoplist = value;
                writeIniNum("Setup", "ShopList", value);
            }
        }


        /// <summary>
        /// The stored number and the number returned differ by one place in a cycle of 1 to 5.
        /// Stored values 1 to 4 become 2 to 5, and stored 5 becomes 1. Zero, meaning unset, is
        /// returned as 0. The sortstyle prefix lets each list keep its own key.
        /// </summary>
        public int getHinmeiSort(string sortstyle = "") {
            int r = (int)getIniNum("Setup", sortstyle + "Hinmei_Sort");
            if (r > 0) {
                r += 1;
                if (r == 6) {
                    r = 1;
                }
            }
            return r;
        }

        /// <summary>
        /// This is the inverse of getHinmeiSort: mode 1 is written as 5 and modes 2 to 5 as 1 to 4.
        /// setHinmeiSort(1) followed by getHinmeiSort() therefore returns 1.
        /// </summary>
        public void setHinmeiSort(int mode, string sortstyle = "") {
            if (mode > 0) {
                mode -= 1;
                if (mode == 0) {
                    mode = 5;
                }
            }

            writeIniNum("Setup", sortstyle + "Hinmei_Sort", mode);
        }

        /// <summary>
        /// The shop sort cycles through 1 to 4. Stored 1 to 3 become 2 to 4, and stored 4 becomes
        /// 1.
        /// </summary>
        public int getShopSort(string sortstyle = "") {
            int r = (int)getIniNum("Setup", sortstyle + "Shop_Sort");
            if (r > 0) {
                r += 1;
                if (r == 5) {
                    r = 1;
                }
            }
            // A stored value above 4 becomes 5 or more after the shift, and is reset here to 0,
            // the unset value.
            if (r > 4) {
                r = 0;
            }

            return r;
        }
        /// <summary>
        /// This is the inverse of getShopSort: mode 1 is written as 4 and modes 2 to 4 as 1 to 3.
        /// </summary>
        public void setShopSort(int mode, string sortstyle = "") {
            if (mode > 0) {
                mode -= 1;
                if (mode == 0) {
                    mode = 4;
                }
            }
            writeIniNum("Setup", sortstyle + "Shop_Sort", mode);
        }

        //=============================================================================
        /// <summary>
        /// ／ロード時に、預入で休日チェックするか
        /// </summary>
        //=============================================================================
        private bool _bankInholiday = false;
        public bool BankInHoliday {
            get { return _bankInholiday; }
            set {
                _bankInholiday = value;
                writeIniNum("Setup", "HoridayBOff", Convert.ToInt32(value));
            }
        }

        //=============================================================================
        /// <summary>
        /// ／ロード時に、引出で休日チェックするか
        /// </summary>
        //=============================================================================
        private bool _bankOutholiday = false;
        public bool BankOutHoliday {
            get { return _bankOutholiday; }
            set {
                _bankOutholiday = value;
                writeIniNum("Setup", "HoridayOff", Convert.ToInt32(value));
            }
        }

        //=============================================================================
        /// <summary>
        /// ／オープニングＢＧＭ
        /// </summary>
        //=============================================================================
        public Boolean BGM {
            get { return _bgm; }
            set {
                _bgm = value;
                writeIniNum("Setup", "OpeningBGM", Convert.ToInt32(value));
            }
        }

        //=============================================================================
        /// <summary>
        /// ／音声
        /// </summary>
        //=============================================================================
        public Boolean MomVoice {
            get { return _voice; }
            set {
                _voice = value;
                writeIniNum("Setup", "MomVoice", Convert.ToInt32(value));
            }
        }

        /// <summary>
        /// The colour setters store ColorTranslator.ToOle values, integers in the OLE (blue, green,
        /// red) order, under keys ending in 0.
        /// </summary>
        public Color HeadColor {
            get { return _headcolor; }
            set {
                _headcolor = value;
                writeIniNum("Setup", "HeadColor0", System.Drawing.ColorTranslator.ToOle(value));
            }
        }

        public Color InoutColor {
            get { return _inoutcolor; }
            set {
                _inoutcolor = value;
                writeIniNum("Setup", "InoutColor0", System.Drawing.ColorTranslator.ToOle(value));
            }
        }

        public Color KomokuColor {
            get { return _komokucolor; }
            set {
                _komokucolor = value;
                writeIniNum("Setup", "KomokuColor0", System.Drawing.ColorTranslator.ToOle(value));
            }
        }


        public Color UtiwakeColor {
            get { return _utiwakecolor; }
            set {
                _utiwakecolor = value;
                writeIniNum("Setup", "UtiwakeColor0", System.Drawing.ColorTranslator.ToOle(value));
            }
        }

        public Color ToolbarColor {
            get { return _toolbarcolor; }
            set {
                _toolbarcolor = value;
                writeIniNum("Setup", "ToolbarColor0", System.Drawing.ColorTranslator.ToOle(value));
            }
        }

        public Color FormbgColor {
            get { return _formbgcolor; }
            set {
                _formbgcolor = value;
                writeIniNum("Setup", "FormbgColor0", System.Drawing.ColorTranslator.ToOle(value));
            }
        }






        /** (2020/05/07 Add) ツールバーデザインがリストに依存しなくする */
        /// <summary>
        /// ツールバーのデザイン
        /// </summary>	
        public int ToolbarType {
            get {
                int r = (int)getIniNum("Setup", "ToolBar", 1);
                // A negative stored value falls back to design 1, which is also the default when
                // the key is missing.
                if (r < 0) {
                    r = 1;
                }
                return r;
            }
            set {
                writeIniNum("Setup", "ToolBar", value);
            }
        }

        /// <summary>
        /// カレンダーに収入累計を表示する
        /// </summary>
        public Boolean CalenInTotalDisp {
            get { return _CalenInTotalDisp; }
            set {
                _CalenInTotalDisp = value;
                writeDef("CalenInTotalDisp", value ? "1" : "0");
            }
        }


        /// <summary>
        /// カレンダーに支出累計を表示する
        /// </summary>
        public Boolean CalenOutTotalDisp {
            get { return _CalenOutTotalDisp; }
            set {
                _CalenOutTotalDisp = value;
                writeDef("CalenOutTotalDisp", value ? "1" : "0");
            }
        }



        /// <summary>
        /// ツールバーの配置方法
        /// </summary>	
        public string[] ToolbarList {
            // The layout is read from the keys POS_1, POS_2 and so on, until a key is found whose
            // value is ".". That marker is also the default returned for a missing key, so a gap
            // ends the list.
            get {
                /** (2020/05/07 Add) ツールバーデザインがリストに依存しなくする */
                var h = new Dictionary<string, string>() {
                    { "cscPrint2", "tbPrintSchedule" }, { "cscPrint1", "tbPrintCalendar" }, { "cscYearEvent", "tbYearEvents" }, { "cscMonAuto", "tbMonAuto" },
                    { "cscMacro", "tbCredit" }, { "cscExitEnd", "tbExit" }, { "cscSalary", "tbSalary" }, { "cscZanset", "tbZan" }, { "cscBankData", "tbBankBook" },
                    { "cscCalc", "tbcalc" }, { "cscMemo", "tbMemoNote" }, { "cscBottom", "tbBottomPrice" }, { "cscReceipt", "tbReceipt" }, { "cscIncome", "tbIncome" },
                    { "cscMoveMoney", "tbTrans" }, { "cscInput", "tbMeisai" }, { "cscCardcheck", "tbCardcheck" }, { "cscBank", "tbBank" }, { "cscShopCalc", "tbShopCalc" },
                    { "cscUserate", "tbUsedMemo" }, { "cscGraph", "tbGraph" }, { "cscBuymail", "tbMemoMail" },  { "cscDiary", "tbDiary" },
                    { "cscPrint", "tbPrint" }, { "cscFelica", "tbFelica" }, { "cscSystem", "tbSystem" }, { "cscHelp", "tbHelp" }, { "cscBackup", "tbBackup"}
                };

                // The default layout is used only when the ini file holds no positions at all.
                var def = new string[] { "Space", "tbReceipt", "tbIncome", "tbTrans", "Space", "tbMeisai", "tbCardcheck", "tbBank", "Space", "tbShopCalc", "tbUsedMemo", "tbGraph", "Space", "tbDiary", "tbPrint", "Space", "tbFelica", "tbLine", "tbSystem", "tbHelp" };

                int i = 1;
                var n = new List<string>();
                string v;
                while ((v = getIniString("ToolBar", "POS_" + i.ToString(), ".")) != ".") {
                    // Layouts stored under the older names (the csc ones) are translated to the
                    // matching tb names. Names not in the table are kept as they are, including
                    // Space.
                    if (h.TryGetValue(v, out string u)) {
                        v = u;
                    }

                    n.Add(v);
                    i++;
                }

                var r = n.ToArray();

                if (r.Length == 0) {
                    r = def;
                }
                return r;
            }
            set {
                // An empty layout deletes the whole ToolBar section, so the getter falls back to
                // the default list.
                if (value.Length == 0) {
                    DeleteIniSession("ToolBar");
                    return;
                }

                for (int i = 1; i <= value.Length; i++) {
                    writeIniString("ToolBar", "POS_" + i.ToString(), value[i - 1]);
                }
                // The terminating "." marker is written after the last position. Without it,
                // positions left over from a longer earlier layout would still be read back.
                writeIniString("ToolBar", "POS_" + (value.Length + 1).ToString(), ".");
            }
        }

        /// <summary>
        /// 年間計算で見る年数
        /// </summary>	
        public int YearLine {
            // The default is 5 years. The Disp properties below read the ini file on every call:
            // any nonzero value counts as true, and all default to on except InOutTotalW.
            get { return (int)getIniNum("Setup", "YearLine", 5); }
            set {
                writeIniNum("Setup", "YearLine", value);
            }
        }

        /// <summary>
        /// 月間収支ウインドウで、Total累計を表示するか
        /// </summary>	
        public bool DispAllTotal {
            get { return getIniNum("Setup", "AllTotal", 1) != 0; }
            set { writeIniNum("Setup", "AllTotal", Convert.ToInt32(value)); }
        }


        /// <summary>
        /// 月間収支ウインドウで、収入累計/支出累計を表示するか
        /// </summary>	
        public bool DispInOutTotal {
            get { return getIniNum("Setup", "InOutTotal", 1) != 0; }
            set { writeIniNum("Setup", "InOutTotal", Convert.ToInt32(value)); }
        }

        /// <summary>
        /// 月間収支ウインドウで、収入単日累計/支出単日累計を表示するか
        /// </summary>	
        public bool DispInOutTotalW {
            get { return getIniNum("Setup", "InOutTotalW", 0) != 0; }
            set { writeIniNum("Setup", "InOutTotalW", Convert.ToInt32(value)); }
        }


        /// <summary>
        /// 月間収支ウインドウで、現金Total累計を表示するか
        /// </summary>	
        public bool DispGenkinTotal {
            get { return getIniNum("Setup", "GenkinTotal", 1) != 0; }
            set { writeIniNum("Setup", "GenkinTotal", Convert.ToInt32(value)); }
        }



        /// <summary>
        /// 月間収支ウインドウで、各口座累計を表示するか
        /// </summary>
        public bool DispBankTotal {
            get { return getIniNum("Setup", "BankTotal", 1) != 0; }
            set { writeIniNum("Setup", "BankTotal", Convert.ToInt32(value)); }
        }



        /// <summary>
        /// 月間収支ウインドウで、電子マネーを表示するか
        /// </summary>		
        public bool DispFelicaTotal {
            get { return getIniNum("Setup", "FelicaTotal", 1) != 0; }
            set { writeIniNum("Setup", "FelicaTotal", Convert.ToInt32(value)); }
        }
        /// <summary>
        /// 月間収支ウインドウで、日記欄を表示するか
        /// </summary>	
        public bool DispDiary {
            get { return getIniNum("Setup", "DiaryDisp", 1) != 0; }
            set { writeIniNum("Setup", "DiaryDisp", Convert.ToInt32(value)); }
        }




        /// <summary>
        /// データファイル名
        /// </summary>
        /// <returns>データファイル名</returns>
        public string DataName {
            // A file inside DataFolder is shown by its name alone, and any other path is shown in
            // full. The folder comparison ignores case and needs the trailing backslash, because
            // DataFolder always ends with one.
            get {
                try {
                    // For a bare name with no folder, GetDirectoryName returns an empty string.
                    // datafolder is then just a backslash, and the name is returned unchanged.
                    string datafolder = System.IO.Path.GetDirectoryName(_DataName) + "\\";
                    if (string.Compare(DataFolder, datafolder, true) == 0) {
                        return System.IO.Path.GetFileNameWithoutExtension(_DataName);
                    }
                    return _DataName;
                } catch (Exception) {
                    // When the stored name cannot be parsed as a path, an empty name is returned
                    // instead of throwing.
                    return "";
                }
            }
        }


        /// <summary>
        /// 位置が保存される
        /// </summary>
        public string LastDataName {
            get { return getIniString("Setup", "DataName", "家計簿"); }
            set {
                this._DataName = value;
                // For a file in the data folder only the name without extension is kept, so it is
                // stored by name alone; a file outside it keeps its full path.
                if (value.IndexOf(DataEXT) > 0 && !CheckOutsideDataFolder(value)) {
                    this._DataName = System.IO.Path.GetFileNameWithoutExtension(value);
                }
                // The value written is what DataName later reads back: a bare name for files
                // inside the data folder, or a full path otherwise.
                writeIniString("Setup", "DataName", this._DataName);
            }
        }


        /// <summary>
        /// データフォルダの外にファイルがあるかどうか
        /// </summary>
        public bool CheckOutsideDataFolder(string fname = null) {
            // With no argument, it checks the currently stored data name.
            if (fname == null) {
                fname = this._DataName;
            }
            bool flag = false;
            // A name without a backslash is a bare data name, so it counts as inside the data
            // folder. Only a path whose folder differs, ignoring case, returns true.
            if (fname.IndexOf("\\") >= 0) {
                string datafolder = System.IO.Path.GetDirectoryName(fname) + "\\";
                if (string.Compare(DataFolder, datafolder, true) != 0) {
                    flag = true;
                }
            }
            return flag;
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// データベースが開いているかのチェック
        /// </summary>
        /// <returns>オープンなら TRUE、クローズ なら FALSE</returns>
        //---------------------------------------------------------------------
        public bool CheckOpenDB() {
            if (conn.State == ConnectionState.Open) {
                return true;
            } else {
                return false;
            }
        }

        //=============================================================================
        /// <summary>
        /// Data.accdbを開けるか
        /// </summary>
        //=============================================================================
        public bool CheckACEInstall(out string driverlist) {
            // Enumerates the installed OLE DB providers and reports whether either the 16.0 ACE
            // provider or the Jet 4.0 provider is present.
            OleDbDataReader reader;
            reader = OleDbEnumerator.GetRootEnumerator();
            bool isInstalled = false;

            string mesdrv = "";

            while (reader.Read()) {
                string sourcesName = reader.GetString(0);
                mesdrv += " " + sourcesName;
                // The scan stops at the first ACE 16 entry. driverlist therefore holds the full
                // space-separated provider list only when ACE is not found.
                if (sourcesName.IndexOf("Microsoft.ACE.OLEDB.16") >= 0) {
                    isInstalled = true;
                    break;
                }
            }

            // Jet 4.0 counts as enough only when ACE was not found, and it is searched for in the
            // names collected so far.
            if (isInstalled == false && mesdrv.IndexOf("Microsoft.Jet.OLEDB.4.0") >= 0) {
                isInstalled = true;
            }
            
            reader.Close();
            driverlist = mesdrv;
            return isInstalled;
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// コネクトストリングを作成する
        /// </summary>
        /// <param name="filename">データファイル名</param>
        /// <returns>コネクトストリング</returns>
        //---------------------------------------------------------------------
        private string makeConnString(string filename, bool ForceJet = false) {
            string connectionString;
            // A 64-bit process uses the ACE 16.0 provider. A 32-bit process, or a caller passing
            // ForceJet, uses Jet 4.0. Both strings carry the same password and engine type, and
            // quote the file name so that paths with spaces work.
            if (System.Environment.Is64BitProcess && ForceJet == false) {
                connectionString = "Provider=Microsoft.ACE.OLEDB.16.0; Data Source=\"" + filename + "\";Jet OLEDB:Database Password=" + momdatapass + "; Jet OLEDB:Engine Type=5;";
            } else {
                connectionString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=\"" + filename + "\";Jet OLEDB:Database Password=" + momdatapass + "; Jet OLEDB:Engine Type=5;";
            }

            return connectionString;
        }


        //=============================================================================
        // ・データフォルダの設定
        //=============================================================================
        public void setDataFolder(string folder) {
            // For a folder passed with a trailing backslash, such as D:\Data\, appending "_" makes
            // GetDirectoryName return D:\Data. DataFolder then ends with exactly one separator, as
            // the case-insensitive comparisons in DataName and CheckOutsideDataFolder expect.
            DataFolder = System.IO.Path.GetDirectoryName(folder + "_") + "\\";     // the spelling of Path.GetDirectoryName(file) + "\\"
            writeIniString("Setup", "DataFolder", DataFolder);

            // The folder is saved to the ini file first and created afterwards when missing, so
            // the setting is kept even if creation fails.
            if (System.IO.Directory.Exists(folder) == false) {
                System.IO.Directory.CreateDirectory(folder);
            }
        }

        /// <summary>
        /// 復元ポイントの格納フォルダ
        /// </summary>
        /// <returns></returns>
        public string getRPointFolder() {
            // The folder is created on first use, so callers can write into the returned path
            // straight away. The path ends with a backslash, so a file name can be appended
            // directly.
            string rpointfolder = appdatapath + "\\cybevel\\マム復元ポイント\\";
            if (!System.IO.Directory.Exists(rpointfolder)) {
                System.IO.Directory.CreateDirectory(rpointfolder);
            }
            return rpointfolder;
        }





        /// <summary>
        /// Returns the cached table itself, not a copy, so changes made by the caller affect
        /// dCutday.
        /// </summary>
        public DataTable getCutdayTable2() {
            return dCutday;
        }
        /// <summary>
        /// w is an optional condition without the WHERE keyword. Rows come back ordered by cutmon,
        /// which is the order checkCutday and GetLastCutday rely on when they index the rows.
        /// </summary>
        private DataTable getCutdayTable(string w = "") {
            if (w != "") {
                w = " WHERE " + w;
            }

            DataTable cTable = GetTable("SELECT * FROM cutdayTBL " + w + " ORDER BY cutmon");
            // An empty table gets one row whose cutday and cutmon are both the first day of the
            // current month. For example, on the 15th, 14 days are subtracted.
            if (cTable.Rows.Count == 0) {
                DateTime t = DateTime.Today;
                t = t.AddDays(-DateTime.Today.Day + 1);
                int it = Convert.ToInt32(t.ToOADate());
                DBExec("INSERT INTO cutdayTBL (cutday, cutmon) VALUES (" + it.ToString() + "," + it.ToString() + ")");

                // The same row is added to the returned table, so the caller sees it without
                // querying again.
                DataRow trow = cTable.NewRow();
                trow["cutday"] = it;
                trow["cutmon"] = it;
                cTable.Rows.Add(trow);
            }

            return cTable;
        }

        public DateTime GetLastCutday() {
            // Reads the last row, which is the latest cut day when dCutday is ordered by cutmon.
            return DateTime.FromOADate((int)dCutday.Rows[dCutday.Rows.Count - 1]["cutday"]);
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// 締日を作る（なければ）
        /// </summary>
        /// <param name="cutday">締日</param>
        //---------------------------------------------------------------------
        public void checkCutday(DateTime cutday, bool forcereset = false) {
            // Read-only files are never extended. Without forcereset, dates before the data start
            // are ignored.
            if (readonlymode) {
                return;
            }
            // 締日が見つからないなら
            if (forcereset == false) {
                if (cutday < Startdate) {
                    return;
                }
                // 月間集計が切り替わらない場合は計算しない（開始日が変わったときは作り直す）。
                if (_cutsd != _cuted && _cutsd <= cutday && cutday < _cuted && _cutsd == Startdate) {
                    return;
                }
            }

            //-----
            DateTime msday, d1, d2, d3;
            bool dncflag = false;

            DateTime cplittime = System.DateTime.Today;

            //-----

            /* 初期が消えた、開始日付と違う 初期だけリセット*/
            if (dCutday.Rows.Count < 2 || forcereset == true) {
                dncflag = true;
            }
            else {
                d1 = DateTime.FromOADate((int)dCutday.Rows[0]["cutday"]);
                if (d1 != Startdate) {
                    dncflag = true;
                }

                itemBank b;
                b = getBank(GenkinNo);
                if (d1 != b.startday) {
                    dncflag = true;
                }
            }

            if (dncflag) {
                d1 = Startdate;
                // Rows whose cut day lies before the start date are removed and written back
                // before the new first row is set.
                DataRow[] crow = dCutday.Select("cutday<" + d1.ToOADate().ToString());
                if (crow.Length > 0) {
                    for (int i = 0; i < crow.Length; i++) {
                        crow[i].Delete();
                    }
                    WritebackCutday();
                    msday = Startdate.AddDays(-Startdate.Day + 1);

                } else {
                    msday = Startdate.AddDays(-Startdate.Day + 1);
                }
                // The first period belongs to the month of the start date, and its cut day is the
                // start date itself.
                SetCutday(msday, d1);
                WritebackCutday();
                RecalcChange = true;
            }

            //-----
            // 初期以外を修正する
            msday = DateTime.FromOADate((int)dCutday.Rows[0]["cutmon"])
                .AddMonths(1);

            // d1 is the first row's cut day one month later. It is the proposed cut day for the
            // second month, unless a second row already exists for that month, in which case its
            // stored day is kept.
            d1 = DateTime.FromOADate((int)dCutday.Rows[0]["cutday"]);

            d1 = d1.AddMonths(1);
            if (dCutday.Rows.Count >= 2) {
                d2 = DateTime.FromOADate((int)dCutday.Rows[1]["cutmon"]);
                d3 = DateTime.FromOADate((int)dCutday.Rows[1]["cutday"]);
                if (msday == d2) {
                    d1 = d3;
                }
            }
            // After a rebuild, the loop target is the last existing cut day. Either way it is then
            // raised to at least 49 months after today.
            if (dncflag == true) {
                cutday = DateTime.FromOADate((int)dCutday.Rows[dCutday.Rows.Count - 1]["cutday"]);
            }

            if (cutday < System.DateTime.Today.AddMonths(49)) {
                cutday = System.DateTime.Today.AddMonths(49);
            }
            DateTime bd1;
            bool updata = false;
            bd1 = d1;
            // Walks month by month from the second period to the target. Each missing month gets
            // the proposed day d1. An existing month keeps its day, unless that day is earlier
            // than the previous month's cut day; then it is overwritten with d1 and a
            // recalculation is requested.
            while (msday < cutday) {
                DataRow[] crow = dCutday.Select("cutmon=" + msday.ToOADate());
                if (crow.Length > 0) {
                    d2 = DateTime.FromOADate((int)crow[0]["cutday"]);

                    if (bd1 > d2) {
                        SetCutday(msday, d1);
                        RecalcChange = true;
                    } else {
                        d1 = d2;
                    }
                } else {
                    SetCutday(msday, d1);
                    // updata records that a row was added, and only then is the table written back
                    // after the loop.
                    updata = true;
                }
                bd1 = d1;
                msday = msday.AddMonths(1);
                d1 = d1.AddMonths(1);
                // Keeps month-end cut days at the month end. If the previous cut day was the last
                // day of its month, d1 becomes the last day of the following month. For example,
                // after February 28 in a common year, d1 is first March 28, then April 1, and
                // finally March 31.
                cplittime = bd1.AddDays(1);
                if (cplittime.Day == 1) {
                    d1 = d1.AddDays(4);
                    d1 = d1.AddDays(-d1.Day);
                }
            }
            if (updata == true) {
                WritebackCutday();
            }
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// 指定日付での締めの月の１日を返す
        /// </summary>
        /// <param name="aday">日付</param>
        /// <returns>締めの月の１日</returns>
        //---------------------------------------------------------------------
        public DateTime getCutmon(DateTime aday) {
            // Dates before the data start are moved to Startdate, read through M10.m10d.
            if (aday < M10.m10d.Startdate) {
                aday = M10.m10d.Startdate;
            }
            checkCutday(aday);
            DataTable dt;
            // Returns the cutmon of the latest row whose cut day is on or before the date, that
            // is, the month label of the period containing it. For example, when periods start on
            // the 25th, a date on the 10th maps to the previous month's row.
            dt = GetTable("SELECT TOP 1 * FROM cutdayTBL WHERE cutday<=" + aday.ToOADate().ToString() + " ORDER BY cutday DESC");
            if (dt.Rows.Count == 0) {
                // If no row qualifies, the latest row in the table is used.
                dt = GetTable("SELECT TOP 1 * FROM cutdayTBL ORDER BY cutday DESC");
            }

            DateTime rt = DateTime.FromOADate((int)dt.Rows[0]["cutmon"]);
            dt.Dispose();
            return rt;
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// 締日の取得
        /// </summary>
        /// <param name="cday">基準日</param>
        /// <returns>基準日以下で一番近い締日</returns>
        //---------------------------------------------------------------------
        public DateTime getCutday(DateTime cday) {
            checkCutday(cday);
            // Works like getCutmon but on the cached dCutday rows, and returns the cut day itself.
            // The integer day is compared with ToOADate, so a time of day later than midnight
            // still matches that day's row.
            DataRow[] rs = (from row in dCutday.AsEnumerable()
                            where
                            row.Field<int>("cutday") <= cday.ToOADate()
                            orderby row.Field<int>("cutday") descending
                            select row).ToArray();
            if (rs.Length == 0) {
                rs = (from row in dCutday.AsEnumerable()
                      orderby row.Field<int>("cutday") descending
                      select row).ToArray();
            }

            return DateTime.FromOADate((int)rs[0]["cutday"]);
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// 締日の取得
        /// </summary>
        /// <param name="mday">指定月</param>
        /// <returns>指定月の締日(該当なし Startdate)</returns>
        //---------------------------------------------------------------------
        public DateTime getCutday4mon(DateTime mday, bool rangeout = false) {
            checkCutday(mday);
            DateTime rt;
            // The month is normalised to its first day, because cutmon is stored as the first day
            // of each month.
            mday = mday.AddDays(-mday.Day + 1);
            DataTable dt = GetTable("SELECT TOP 1 * FROM cutdayTBL WHERE cutmon=" + mday.ToOADate().ToString());
            if (dt.Rows.Count > 0) {
                rt = DateTime.FromOADate((int)dt.Rows[0]["cutday"]);
            } else {
                // A missing month returns a fixed 1900 date when rangeout is set, so callers can
                // detect it; otherwise the data start date is returned.
                if (rangeout) {
                    rt = new DateTime(1900, 1, 1);
                } else {
                    rt = Startdate;
                }
            }
            dt.Dispose();
            return rt;
        }


        /// <summary>
        /// 和暦で表示する場合のカルチャー情報
        /// </summary>
        /// <value></value>
        public System.Globalization.CultureInfo CultureJP {
            get { return _cultureJP; }
        }

        /// <summary>
        /// 年度表示モードを考慮した文字表示
        /// </summary>
        /// <param name="d"></param>
        /// <param name="mmddformat"></param>
        /// <returns></returns>
        public string getCalendarYearString(DateTime d, string mmddformat, string nenmoji = "年") {
            string r;

            // In Gregorian mode, the year is printed as four digits in invariant culture.
            // Otherwise the Japanese culture prints the era name and a two-digit era year. nenmoji
            // and mmddformat follow the year in both cases, for example with M月d日.
            if (CalendarYear == CalendarYearMode.Gregorian) {
                r = d.ToString("yyyy" + nenmoji + mmddformat, System.Globalization.CultureInfo.InvariantCulture);
            }
            else {
                r = d.ToString("ggyy" + nenmoji + mmddformat, _cultureJP);
            }

            return r;
        }


        //---------------------------------------------------------------------
        /// <summary>
        /// 総額の取得
        /// </summary>
        /// <param name="d">基準日</param>
        /// <param name="mmode">MODE</param>
        /// <returns>基準日までの総額(mode 0～7○  8～15現金)</returns>
        //---------------------------------------------------------------------
        public long getTotal(DateTime d, int mmode) {
            long r = 0;
            itemBank s;
            // mmode packs an account number in mmode / 8. Values below 8, or those whose account
            // is the cash account, are read as cash and reset to 0. For example, 16 to 23 select
            // account 2 and keep their full value for the query.
            if (mmode < 8 || (mmode / 8) == GenkinNo) {
                s = getBank(GenkinNo);
                mmode = 0;
            }
            else {
                s = getBank(mmode / 8);
            }

            r = s.startmoney;
            // The opening balance counts only when the account has started by d. The movements
            // summed are those strictly before d, so d's own entries are excluded.
            if (s.startday > d) {
                r = 0;
            }

            string w = "(cday < " + ((int)d.ToOADate()).ToString() + ") And (mmode = " + mmode.ToString() + ") And (dsprow = 0)";
            r += DBExec("SELECT Sum(calc.Money) AS smoney FROM calc WHERE " + w);
            return r;
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// 総額の取得
        /// </summary>
        /// <param name="d">基準日</param>
        /// <param name="mmode">MODE</param>
        /// <returns>基準日までの総額(mode 0～7○  8～15現金)</returns>
        //---------------------------------------------------------------------
        public long getTotalLast(DateTime d, int mmode) {
            long r = 0;
            itemBank s;
            if (mmode < 8 || (mmode / 8) == GenkinNo) {
                s = getBank(GenkinNo);
                mmode = 0;
            }
            else {
                s = getBank(mmode / 8);
            }

            r = s.startmoney;
            DateTime sd;
            sd = s.startday;

            // Unlike getTotal, this also leaves out the opening balance when the account starts
            // exactly on d. For that day, only earlier movements are counted.
            if (sd > d) {
                r = 0;
            }
            else if (sd == d) {
                r = 0;
            }

            string w = "(cday < " + ((int)d.ToOADate()).ToString() + ") And (mmode = " + mmode.ToString() + ") And (dsprow = 0)";
            r += DBExec("SELECT Sum(calc.Money) AS smoney FROM calc WHERE " + w);
            return r;
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// 日付の指定分．配列のサイズで計算日がtrue
        /// </summary>
        /// <param name="sd">基準日</param>
        /// <param name="days">日数</param>
        /// <returns></returns>
        //---------------------------------------------------------------------
        public bool[] GetCalcExists(DateTime sd, int days) {
            // Index i stands for the day sd plus i days. A day is flagged when calc has any row
            // for it, and the range covers sd up to, but not including, sd plus days.
            bool[] r = new bool[days];

            DataTable dt = GetTable("SELECT cday FROM calc GROUP BY cday HAVING cday>=" + sd.ToOADate().ToString() +
                                 " AND cday<" + sd.AddDays(days).ToOADate().ToString());

            int ssub = Convert.ToInt32(sd.ToOADate());

            foreach (DataRow row in dt.Rows) {
                // The offset is the integer day number minus that of sd. For example, with sd the
                // 1st, a row dated the 5th sets index 4.
                int i = (int)row["cday"] - ssub;
                r[i] = true;
            }

            //今日は追加してあげる
            for (int i = 0; i < days; i++) {
                // Today is flagged even without calc rows, provided it falls in the range. This
                // needs sd to be at midnight for the equality test to match.
                if (sd.AddDays(i) == DateTime.Today) {
                    r[i] = true;
                    break;
                }
            }

            dt.Dispose();
            return r;
        }
    }
}
