/*
 * Converts day columns between stored whole-number day counts and DateTime columns, reads the
 * settings file into fonts, data folder, tax rates and colours, and keeps the calc table of
 * running totals. Each calc row is keyed by cday, mmode and dsprow. CalcSubtotal adds or removes
 * one kakei entry's money at day, month and year level for its item, for any breakdown row, for
 * any income/expense row and for the fund totals, all through CalcSubtotalsub. For non-cash funds,
 * CalcZanfix then re-enters CalcSubtotal to rewrite the balance-fix entry, guarded by _zanfixBusy.
 * Budgets use mmode 2 and their yearly sums mmode 6. Receipt numbers are built from seconds since
 * 1970, and card-to-bank history comes from the cardbank table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Web;
using System.Drawing;
using System.Data;
using System.IO;
using System.Data.OleDb;

namespace mom10
{
    /// <summary>
    /// mom 共通定義
    /// </summary>
    public partial class M10data : IDisposable
    {
        /// <summary>
        /// データテーブルに cday（DBの更新用(X}）とidate，cdate 列に加える
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="daycol">新たな変換タイプ</param>
        /// <param name="datecol">新たな列名</param>
        /// <returns>戻り値は無視していい</returns>
        public bool ConvertDateColumn(DataTable dt, String daycol = "", String datecol = "")
        {
            // A day cell holding DBNull becomes today's date instead of failing the cast, so a
            // null day reads back as the day the table was loaded.
            DateTime norday = System.DateTime.Today;    // 読み込んだときのエラー対応用デフォルト値
            bool rval = false;
            // The DateTime column is added only when the day column exists and the date column
            // does not, so a second call leaves the table unchanged. Each non-null day cell must
            // hold a boxed int, or the (int) unboxing throws InvalidCastException.
            if (dt.Columns.Contains("iday") && !dt.Columns.Contains("idate"))
            {
                dt.Columns.Add(new DataColumn("idate", typeof(System.DateTime)));
                foreach (DataRow rw in dt.Rows)
                {
                    // FromOADate counts whole days, so iday values that differ by 1 give idate
                    // values exactly one day apart.
                    rw["idate"] = ((rw["iday"] == System.DBNull.Value)) ? norday : DateTime.FromOADate((int)rw["iday"]);
                }
            }
            if (dt.Columns.Contains("cday") && !dt.Columns.Contains("cdate"))
            {
                dt.Columns.Add(new DataColumn("cdate", typeof(System.DateTime)));
                foreach (DataRow rw in dt.Rows)
                {
                    rw["cdate"] = ((rw["cday"] == DBNull.Value)) ? norday : DateTime.FromOADate((int)rw["cday"]);
                }
            }
            // The caller-named pair is converted only when daycol is non-empty and present. The
            // card tables below pass "xday" and "xdate" here.
            if (daycol != "" && dt.Columns.Contains(daycol) && !dt.Columns.Contains(datecol))
            {
                {
                    dt.Columns.Add(new DataColumn(datecol, typeof(System.DateTime)));
                    foreach (DataRow rw in dt.Rows)
                    {
                        rw[datecol] = (rw[daycol] == System.DBNull.Value) ? norday : DateTime.FromOADate((int)rw[daycol]);
                    }
                }
            }
            return rval;
        }

        /// <summary>
        /// DATETIME列をDB用OADate列に変換
        /// </summary>
        /// <param name="dt"></param>
        public void ConvertOADateColumn(DataTable dt)
        {
            // Empty names limit the reverse conversion to the fixed iday/idate and cday/cdate
            // pairs.
            ConvertOADateColumn(dt, "", "");
        }

        /// <summary>
        /// DBにあわせてDATETIME列をOADate列に
        /// </summary>
        /// <param name="dt"></param>
        public void ConvertOADateColumn(DataTable dt, String daycol, String datecol)
        {
            // This reverses ConvertDateColumn. The Date part of each DateTime (time of day
            // dropped) is written back as a day count, then the DateTime column is removed so the
            // table has only its stored columns again. A DBNull date cell throws on the (DateTime)
            // cast.
            if (dt.Columns.Contains("iday") && dt.Columns.Contains("idate"))
            {
                foreach (DataRow rw in dt.Rows)
                {
                    rw["iday"] = ((DateTime)rw["idate"]).Date.ToOADate();
                }
                // Removing the column lets a later ConvertDateColumn call rebuild it from the
                // updated day values.
                dt.Columns.Remove("idate");
            }
            if (dt.Columns.Contains("cday") && dt.Columns.Contains("cdate"))
            {
                foreach (DataRow rw in dt.Rows)
                {
                    rw["cday"] = ((DateTime)rw["cdate"]).Date.ToOADate();
                }
                dt.Columns.Remove("cdate");
            }
            if (daycol != "" && dt.Columns.Contains(daycol) && dt.Columns.Contains(datecol))
            {
                foreach (DataRow rw in dt.Rows)
                {
                    rw[daycol] = ((DateTime)rw[datecol]).Date.ToOADate();
                }
                dt.Columns.Remove(datecol);
            }
        }


        /// <summary>
        /// SQL文字列から DataSetを作成
        /// </summary>
        /// <param name="selsql"></param>
        /// <returns></returns>
        public DataSet GetDataSet(string selsql)
        {
            // Fill opens the connection itself when it is closed and closes it again afterwards,
            // so callers do not have to manage conn around this query.
            OleDbDataAdapter adp = new OleDbDataAdapter(selsql, conn);
            DataSet ds = new DataSet();
            adp.Fill(ds);
            return ds;
        }


        #region 色セット
        /// <summary>
        /// 色セット（初期値）,システム概要→基本1→基本2
        /// </summary>
        public void SetInitColor()
        {
            // Only hue and saturation of ColorsetInit are passed on. The brightness vv is dropped
            // because MakeColorSet sets brightness itself.
            M10.RGB2HSV(ColorsetInit, out int hu,out int sv,out int vv);
            MakeColorSet((int)hu, (int)sv);
        }

        /// <summary>
        /// 色セットへ書き込み
        /// </summary>
        /// <param name="hu"></param>
        /// <param name="sv"></param>
        public void MakeColorSet(int hu,int sv)
        {
            // A hue below 360 gives a coloured set at full brightness, with the saturation scaled
            // per element by integer division. For sv=200 the values are Head 200, Inout 140,
            // Komoku 80, Utiwake 20, and Formbg and Toolbar 60.
            if (hu < 360)
            {
                // The packed value from HSV2RGB is turned into a Color, and the outer
                // FromArgb(255, …) forces it fully opaque whatever the top byte held.
                HeadColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, sv, 0xFF)));
                InoutColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, sv*7/10, 0xFF)));
                KomokuColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, sv*4/10, 0xFF)));
                UtiwakeColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, sv/10, 0xFF)));
                FormbgColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, sv*3/10, 0xFF)));
                ToolbarColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, sv*3/10, 0xFF)));
            }
            else
            {
                // A hue of 360 or more selects a grey set: saturation is 0 and sv darkens instead.
                // For sv=100 the brightness values are Head 155, Inout 185, Komoku 205, Utiwake
                // 225, and Formbg and Toolbar 253.
                HeadColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, 0, 0xFF-sv)));
                InoutColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, 0, 0xFF-sv*7/10)));
                KomokuColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, 0, 0xFF-sv*5/10)));
                UtiwakeColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, 0, 0xFF-sv*3/10)));
                FormbgColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, 0, 0xFF-sv*3/105)));
                ToolbarColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, 0, 0xFF-sv*3/105)));
            }
        }

        /// <summary>
        /// The stored HeadColor0 decides the path. The default of -1 for a missing key means no
        /// colours were saved, so the initial set is built. Otherwise all six stored OLE colours
        /// are loaded into the underscore fields, whereas SetInitColor writes through the HeadColor
        /// and related members.
        /// </summary>
        private void GetColorSet()
        {
            Int32 a;
            a = System.Convert.ToInt32(getIniNum("Setup", "HeadColor0", -1));
            if (a == -1)
            {
                //初期色セット
                SetInitColor();
            }
            else
            {
                _headcolor = ColorTranslator.FromOle(a);
                _inoutcolor = ColorTranslator.FromOle(System.Convert.ToInt32(getIniNum("Setup", "InoutColor0", -1)));
                _komokucolor = ColorTranslator.FromOle(System.Convert.ToInt32(getIniNum("Setup", "KomokuColor0", -1)));
                _utiwakecolor = ColorTranslator.FromOle(System.Convert.ToInt32(getIniNum("Setup", "UtiwakeColor0", -1)));
                _formbgcolor = ColorTranslator.FromOle(System.Convert.ToInt32(getIniNum("Setup", "FormbgColor0", -1)));
                _toolbarcolor = ColorTranslator.FromOle(System.Convert.ToInt32(getIniNum("Setup", "ToolbarColor0", -1)));
            }
        }
        #endregion

        /// <summary>
        /// 設定ファイルからフォント、データフォルダー、各種設定値を読み込む
        /// </summary>
        public void iniDataSet()
        {
            String fontname;
            float fontsize;
            Int64 fontstyle;
            // A missing settings file is first filled from the older settings file in the roaming
            // application data folder, if one exists. The program's initial colour set is applied
            // in both cases.
            if (!File.Exists(ini.FilePath))
            {
                String ini9path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\techsoft\mom9.ini";
                if (File.Exists(ini9path))
                {
                    //旧ファイルが存在すれば、それをコピー

                    File.Copy(ini9path, ini.FilePath);

                    // The dot scale values come from the copied file. Their default of 1 leaves
                    // the window numbers unchanged.
                    Int64 DotNumX = getIniNum("SETUP", "ScreenDotX", 1);
                    Int64 DotNumY = getIniNum("SETUP", "ScreenDotY", 1);

                    // The old main-window value is a comma list. It must hold at least four
                    // numeric fields, or the indexing or long.Parse below throws.
                    String str = getIniString("Window", "frmMain", "");

                    //ウィンドウ位置の記録を変更
                    ini.DeleteSection("Window");
                    String[] sparam;
                    if (str != "")
                    {
                        // Fields 0 and 2 are divided by DotNumX and fields 1 and 3 by DotNumY
                        // using integer division. With scale 15 in both directions,
                        // "200,100,800,600" becomes "13,6,53,40".
                        sparam = str.Split(new char[1] { ',' });
                        //従前のmomに合わせたサイズに変換
                        sparam[0] = (long.Parse(sparam[0]) / DotNumX).ToString();
                        sparam[1] = (long.Parse(sparam[1]) / DotNumY).ToString();
                        sparam[2] = (long.Parse(sparam[2]) / DotNumX).ToString();
                        sparam[3] = (long.Parse(sparam[3]) / DotNumY).ToString();
                        str = sparam[0] + "," + sparam[1] + "," + sparam[2] + "," + sparam[3];
                        //これはwPosではなく、ファイルにのみ書く
                        writeIniString("Window", "frmMain", str);
                    }


                    //Optionは比較的頻繁に消去されるのでデータファイル指定は移植しない
                    writeIniString("Setup", "AppPath", "");
                    // The folder and auto-open entries are blanked so that the new file starts
                    // with no data file chosen. AutoUpdate0 is reset to -1.
                    writeIniString("Setup", "DataFolder", "");
                    writeIniString("Setup", "AutoOpenData", "");
                    writeIniString("Setup", "AutoUpdateDate", "");
                    writeIniNum("Setup", "AutoUpdate0", -1m);
                    //ツールバーの基本項目の位置が同じで変更されていなかったらツールバー設定を消去する
                    String[] baseTbItems = new String[] {"","Space","cscReceipt","cscIncome","cscMoveMoney","Space",
                    "cscInput","cscCardcheck","cscBank","Space","cscShopCalc","cscUserate","cscGraph","cscBuymail","Space","cscDiary","cscPrint",
                    "Space","cscFelica","cscSystem","cscHelp","Space","cscMomc"};
                    // Slot 0 of baseTbItems is empty and the loop starts at 1, so POS_1 to POS_22
                    // are compared. The first difference keeps the stored toolbar. Only a fully
                    // matching layout is deleted, so the new default toolbar applies.
                    bool samefg = true;
                    for (int i = 1; i < baseTbItems.Length; i++)
                    {
                        String tbitemi = getIniString("Toolbar", "POS_" + i.ToString(), "");
                        if (baseTbItems[i] != tbitemi)
                        {
                            samefg = false;
                            break;
                        }
                    }
                    if (samefg)
                    {
                        DeleteIniSession("Toolbar");
                    }

                }
                //■ini新規作成時 色セットをプログラムデフォルトに
                SetInitColor();
            }
            fontname = getIniString("Setup", "ScreenFontName", "ＭＳ Ｐゴシック");
            // The size defaults to 11, and the style defaults to 0, which is a regular font.
            fontsize = (float)(decimal)getIniNum("Setup", "ScreenFontSize", 11m);
            this.sfont = new Font(fontname, fontsize);
            fontstyle = getIniNum("Setup", "ScreenFontStyle", 0);
            // The using block disposes the plain font once its styled copy exists, so only the
            // styled font stays in sfont. The same pattern follows for the print font.
            using (Font basefont = sfont) this.sfont = new Font(basefont, (FontStyle)fontstyle);

            fontname = getIniString("Setup", "PrintFontName", "ＭＳ Ｐゴシック");
            fontsize = (float)(decimal)getIniNum("Setup", "PrintFontSize", 11m);
            this.pfont = new Font(fontname, fontsize);
            fontstyle = getIniNum("Setup", "PrintFontStyle", 0);
            using (Font basefont = pfont) this.pfont = new Font(basefont, (FontStyle)fontstyle);

            //データベースのパス 無ければ既定のパス
            DataFolder = getIniString("Setup", "DataFolder", "");
            if (DataFolder == "")
            {
                // The stored or default path is expected to end in a backslash. The next step
                // appends "_" and takes the directory part, so "...\data\" becomes "...\data\_"
                // and then "...\data\", keeping the folder with one trailing separator.
                DataFolder = M10.getPersonalFolder() + @"\家計簿マム10\";
            }
            // Spelt as Path.GetDirectoryName(file) + "\\", the form the data name checks compare it with.
            DataFolder = Path.GetDirectoryName(DataFolder + "_") + "\\";


            //週初め（週表示の起点 #FFバグ ,横の週計算と整合していなかった 20070417確認  JIS 日月火水木金土 0==月曜はじまり, 1==日曜起点 とします)
            _WeekTop = (int)getIniNum("Setup", "weektop", 2);



            // 消費税  
            _Tax1 = (Convert.ToDouble(getIniNum("Setup", "Tax1", 100)) / 1000);
            // Tax rates are stored as per-mille integers. The defaults 100 and 80 become 0.1 and
            // 0.08.
            _Tax2 = (Convert.ToDouble(getIniNum("Setup", "Tax2", 80)) / 1000);
            // TaxMode is read as a plain integer with 0 as the default.
            _TaxMode = (int)getIniNum("Setup", "TaxMode", 0);


            //暦年名称モード（-1=0;1=1）
            _CalendarYear = (CalendarYearMode)getIniNum("Setup", "CalendarYear", 1);



            //賞与月（左）
            _bonus1 = (int)getIniNum("Setup", "Bonus1", 6);
            // Bonus months default to 6 and 12.
            _bonus2 = (int)getIniNum("Setup", "Bonus2", 12);

            // 商品一覧作成モード
            _hinmeilist = (int)getIniNum("Setup", "HinmeiList", 1);

            // 店一覧作成モード
            _shoplist = (int)getIniNum("Setup", "ShopList", 1);

            //銀行の休日対応(入金)
            _bankInholiday = Convert.ToBoolean(getIniNum("Setup", "HoridayBOff", 1));
            //銀行の休日対応(出金)
            _bankOutholiday = Convert.ToBoolean(getIniNum("Setup", "HoridayOff", 1));

            //BGM
            _bgm = Convert.ToBoolean(getIniNum("Setup", "OpeningBGM", 1));
            // Convert.ToBoolean treats any non-zero stored number as true, so the defaults give
            // BGM on and voice off.
            _voice = Convert.ToBoolean(getIniNum("Setup", "MomVoice", 0));



            // Colours are read last, so saved colours override any initial set applied during a
            // first start.
            GetColorSet();
        }


        /// <summary>
        /// SQL実行文字列を安全に組み立てる ' を含む文字列用
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string SafeSQLStr(string str)
        {
            // Each single quote is doubled and the whole string is wrapped in quotes, so it's
            // becomes 'it''s'. A null str throws on Replace.
            return "'" + str.Replace("'", "''") + "'";      //''で囲む
        }

        /// <summary>
        /// This selects calc rows for one exact cday and mmode. A positive rmax also keeps only
        /// dsprow values below it, while the default -1 or 0 applies no limit.
        /// </summary>
        public DataTable GetCalc(DateTime atmon, int mmode, int rmax = -1)
        {
            string sqltxt = "(cday = " + atmon.ToOADate().ToString() + ") And (mmode = " + mmode.ToString() + ")";
            if (rmax > 0) sqltxt += " AND (dsprow<" + rmax.ToString() + ")";
            return GetTable("SELECT * FROM calc WHERE " + sqltxt);
        }

        /// <summary>
        /// The range is half-open: st is included and ed is excluded.
        /// </summary>
        public DataTable GetCalc(DateTime st, DateTime ed, int mmode, int rmax = -1)
        {
            string sqltxt = "(cday >= " + st.ToOADate().ToString()
                + " AND cday < " + ed.ToOADate().ToString()
                + ") And (mmode = " + mmode.ToString() + ")";
            if (rmax > 0) sqltxt += " AND (dsprow<" + rmax.ToString() + ")";
            return GetTable("SELECT * FROM calc WHERE " + sqltxt);
        }


        /// <summary>
        /// joinKomoku adds each row's komokuTBL columns through dsprow. Rows without a matching
        /// item then drop out of the result.
        /// </summary>
        public DataTable GetSubTotalTable(DateTime aday, int mmode, bool joinKomoku)
        {

            string subsql = "";


            if (joinKomoku) subsql = "INNER JOIN komokuTBL ON calc.dsprow = komokuTBL.dsprow";

            return GetTable("SELECT * FROM calc " + subsql + " WHERE cday=" + aday.ToOADate().ToString() + " AND mmode=" + mmode.ToString());
        }

        /// <summary>
        /// Unlike GetSubTotalTable, this keeps every mmode for the day and stores the result in
        /// dSubTotal rather than returning it.
        /// </summary>
        public void GetSubTotalTableCash(DateTime aday, bool joinKomoku)
        {

            string subsql = "";

            if (joinKomoku) subsql = "INNER JOIN komokuTBL ON calc.dsprow = komokuTBL.dsprow";

            dSubTotal = GetTable("SELECT * FROM calc " + subsql + " WHERE cday=" + aday.ToOADate().ToString());
        }

        #region 集計関連
        /// <summary>
        /// 小計再計算
        /// </summary>
        /// <param name="kakei">家計の№</param>
        /// <param name="signflag">マイナスしたいなら -1</param>
        public void CalcSubtotal(int kakei, int signflag, bool del = false)
        {
            // Applies one kakei entry's money, times signflag, to every total it touches. The
            // item, breakdown and income/expense rows get the day (mmode 0), cut-off month (1) and
            // year (4). Funds use dsprow 0 with mmode bank*8 for days and bank*8+1 for months, so
            // bank 3 uses 24 and 25; cash uses 0 and 1. Call it with -1 to remove an entry, and
            // with del true to also delete it.
            int dsprow; //表示行
            int dsprowUtiwake = 0; //組み替え用
            int ctype; //科目タイプ
            long mo; //移動しない限り固定
            itemKakei mykakei;
            DateTime fcday, hcday, gcday; //中で使う
            DateTime bcday; //年集計


            // The entry is read before the optional DeleteKakei below, so its money and dates stay
            // usable after the delete.
            mykakei = getKakei(kakei);
            DataTable tmpKomokuTbl = GetTable("SELECT * FROM komokuTBL WHERE komoku=" + mykakei.komoku.ToString());
            // The entry's komoku must exist in komokuTBL, or Rows[0] throws.
            dsprow = System.Convert.ToInt32(tmpKomokuTbl.Rows[0]["dsprow"]);
            ctype = System.Convert.ToInt32(tmpKomokuTbl.Rows[0]["ctype"]);

            if (mykakei.utiwake != "")
            //■内訳科目があれば     
            {
                string selstring = "(komoku2 = " + mykakei.komoku.ToString() + ") AND (komokuname = " + SafeSQLStr(mykakei.utiwake) + ")";
                // A breakdown row is the komokuTBL row whose komoku2 is the entry's item and whose
                // komokuname equals the utiwake text.
                dsprowUtiwake = (int)DBExec("SELECT dsprow FROM komokuTBL WHERE " + selstring);
            }
            fcday = mykakei.iday;  //発生日を集計に使う
            hcday = mykakei.cday;  //引落日は後半で
            // Dates before Startdate are moved to Startdate, so older entries count in the first
            // period.
            if (fcday < Startdate) fcday = Startdate; //矯正
            if (hcday < Startdate) hcday = Startdate; //矯正

            // The latest cut-off row on or before the date gives the cutmon that month totals are
            // keyed by. A missing row is created by checkCutday and then re-read.
            DataTable tmpCutdayTbl = GetTable("SELECT TOP 1 * FROM cutdayTBL WHERE cutday<=" + fcday.ToOADate().ToString() + " ORDER BY cutday DESC");
            if (tmpCutdayTbl.Rows.Count == 0)
            {
                checkCutday(fcday);  //新規に作る                     
                tmpCutdayTbl = GetTable("SELECT TOP 1 * FROM cutdayTBL WHERE cutday<=" + fcday.ToOADate().ToString() + " ORDER BY cutday DESC");
            }
            gcday = DateTime.FromOADate((int)tmpCutdayTbl.Rows[0]["cutmon"]); //締日

            // This lookup has no creation fallback, so a cut-off row on or before hcday must
            // already exist.
            tmpCutdayTbl = GetTable("SELECT TOP 1 * FROM cutdayTBL WHERE cutday<=" + hcday.ToOADate().ToString() + " ORDER BY cutday DESC");
            DateTime md2 = DateTime.FromOADate((int)tmpCutdayTbl.Rows[0]["cutmon"]); // 資金引落月

            // Year totals are keyed by 1 January of the year in which the accounting year starts.
            // With YearTop 4, a cut-off month of 2 goes back one year, while month 5 stays in its
            // own year.
            bcday = new DateTime(gcday.Year, 1, 1); // 年集計
            if (gcday.Month < YearTop)
            {
                bcday = bcday.AddYears(-1);
            }

            mo = mykakei.money;
            if (del)
            {
                DeleteKakei(kakei);
            }
            /* 集計 === */
            //日集計
            CalcSubtotalsub(signflag, fcday, 0, dsprow, mo, kakei);
            //月集計
            CalcSubtotalsub(signflag, gcday, 1, dsprow, mo, kakei);
            //年集計
            CalcSubtotalsub(signflag, bcday, 4, dsprow, mo, kakei);
            //組み替え
            if (dsprowUtiwake != 0)
            {
                // Breakdown rows get the same three levels as their item.
                CalcSubtotalsub(signflag, fcday, 0, dsprowUtiwake, mo, kakei);
                CalcSubtotalsub(signflag, gcday, 1, dsprowUtiwake, mo, kakei);
                CalcSubtotalsub(signflag, bcday, 4, dsprowUtiwake, mo, kakei);
            }
            //収支
            if (ctype < 2)
            {
                // Only ctype 0 and 1 feed a shared income or expense row, taken from inoutkomoku
                // as filled by init_openrow.
                CalcSubtotalsub(signflag, fcday, 0, inoutkomoku[ctype], mo, kakei);
                CalcSubtotalsub(signflag, gcday, 1, inoutkomoku[ctype], mo, kakei);
                CalcSubtotalsub(signflag, bcday, 4, inoutkomoku[ctype], mo, kakei);
            }
            //奇数タイプ（振替を除く）は資金集計の符号を反転する
            if (((ctype & 1) != 0) && (ctype != 5))
            {
                // For odd types other than transfers (5), fund totals move against the item
                // totals. With ctype 1 and signflag 1, the item gains money while the fund loses
                // it.
                signflag = -signflag;
            }
            //資金集計

            if (mykakei.bank == GenkinNo)
            {
                //現金入金出金
                if (ctype != 5)
                {
                    // Non-transfer cash entries count on the withdrawal day hcday and its month
                    // md2.
                    CalcSubtotalsub(signflag, hcday, 0, 0, mo, kakei);
                    CalcSubtotalsub(signflag, md2, 1, 0, mo, kakei);
                }
                else
                {
                    // A transfer from cash counts on the occurrence dates. The receiving fund
                    // bank3 gets the opposite sign on the withdrawal dates.
                    CalcSubtotalsub(signflag, fcday, 0, 0, mo, kakei);
                    CalcSubtotalsub(signflag, gcday, 1, 0, mo, kakei);
                    CalcSubtotalsub(-signflag, hcday, mykakei.bank3 * 8, 0, mo, kakei);
                    CalcSubtotalsub(-signflag, md2, mykakei.bank3 * 8 + 1, 0, mo, kakei);
                }
            }
            else
            {
                switch (ctype)
                {
                    case 0:   //収入
                    case 1:
                        {//支出

                            // Income and expense change the entry's fund. A second account bank2
                            // above 0 gets the same amount with the same sign.
                            CalcSubtotalsub(signflag, hcday, mykakei.bank * 8, 0, mo, kakei); //個別資金
                            CalcSubtotalsub(signflag, md2, mykakei.bank * 8 + 1, 0, mo, kakei);
                            if (mykakei.bank2 > 0)
                            {//口座２
                                CalcSubtotalsub(signflag, hcday, mykakei.bank2 * 8, 0, mo, kakei); //個別資金
                                CalcSubtotalsub(signflag, md2, mykakei.bank2 * 8 + 1, 0, mo, kakei);
                            }
                        }
                        break;
                    case 2:
                    case 3:
                        {//求+支払 

                            // Types 2 and 3 move money between cash and the fund: cash gets
                            // signflag and the fund gets the opposite.
                            CalcSubtotalsub(signflag, hcday, 0, 0, mo, kakei); //現金
                            CalcSubtotalsub(signflag, md2, 1 * 1, 0, mo, kakei); 
                            CalcSubtotalsub(-signflag, hcday, mykakei.bank * 8, 0, mo, kakei); //個別資金
                            CalcSubtotalsub(-signflag, md2, mykakei.bank * 8 + 1, 0, mo, kakei);   
                        }
                        break;
                    case 4:
                        {//調節

                            // For adjustments, utiwake holds the other fund's number as text and
                            // must parse as an int, or int.Parse throws.
                            CalcSubtotalsub(-signflag, hcday, int.Parse(mykakei.utiwake) * 8, 0, mo, kakei);
                            CalcSubtotalsub(-signflag, md2, int.Parse(mykakei.utiwake) * 8 + 1, 0, mo, kakei);
                            CalcSubtotalsub(signflag, hcday, mykakei.bank * 8, 0, mo, kakei); //元
                            CalcSubtotalsub(signflag, md2, mykakei.bank * 8 + 1, 0, mo, kakei);
                        }
                        break;
                    case 5:
                        {//振替

                            // For transfers, the fund bank3 counts on the withdrawal dates with
                            // the opposite sign, and bank counts on the occurrence dates.
                            CalcSubtotalsub(-signflag, hcday, mykakei.bank3 * 8, 0, mo, kakei);
                            CalcSubtotalsub(-signflag, md2, mykakei.bank3 * 8 + 1, 0, mo, kakei);
                            CalcSubtotalsub(signflag, fcday, mykakei.bank * 8, 0, mo, kakei);
                            CalcSubtotalsub(signflag, gcday, mykakei.bank * 8 + 1, 0, mo, kakei);
                        }
                        break;
                }


                // Non-cash entries recheck the balance fix on hcday. This can call CalcSubtotal
                // again, and _zanfixBusy stops a further round.
                CalcZanfix(hcday, mykakei.bank);   //残高固定
            }
            tmpKomokuTbl.Dispose();
            // EditChange is set to all after every recalculation, whichever totals were touched.
            EditChange = EditChangeFlag.all;
        }

        private void CalcSubtotalsub(int df, DateTime dt, int mmode, int dsprow, long mo, int kakei)
        {
            // Read-modify-write of one calc row keyed by cday, mmode and dsprow. With no row,
            // mo*df is inserted. Otherwise it is added to the stored Money, so 5000 with mo 1200
            // and df -1 becomes 3800.
            DataTable tbl;
            string findsql;
            findsql = "(cday=" + dt.ToOADate().ToString() + ") AND (mmode=" + mmode.ToString() + ") AND (dsprow=" + dsprow.ToString() + ")";
            tbl = GetTable("SELECT * FROM calc WHERE " + findsql);

            if (tbl.Rows.Count == 0)
            {
                mo = mo * df;
                findsql = "INSERT INTO calc (dsprow,cday,[money],mmode)"
                        + " VALUES (" + dsprow.ToString() + "," + dt.ToOADate().ToString() + "," + mo.ToString() + "," + mmode.ToString() + ")";
                DBExec(findsql);
            }
            else
            {
                mo = System.Convert.ToInt64(tbl.Rows[0]["Money"]) + mo * df;
                DBExec("UPDATE calc SET [money]=" + mo.ToString() + "  WHERE " + findsql);
            }
            //あまりに0が矛盾してまとまる可能性が高いので期間表現だけは０なら削除する
            //（0が切り替わって赤字になると期間表現が上手く行かない）
            if (mo == 0 && df < 0 && mmode < 8 && dsprow > 0)
            {
                // Zero rows are removed only after a subtraction, and only for item rows (dsprow
                // above 0) below mmode 8, so fund rows stay. cday2 ends the checked period: the
                // next day for day totals.
                DateTime cday2 = dt.AddDays(1);

                if (mmode == 1) //月
                {
                    // For month and year totals, both period ends are moved to cut-off dates so
                    // the kakei check covers the same range the total stands for.
                    cday2 = getCutday4mon(dt.AddMonths(1));
                    dt = getCutday4mon(dt);      //集計を切り替え日単位で比較するため切り替え日に修正
                }
                else if (mmode == 4) //年
                {
                    cday2 = getCutday4mon(dt.AddYears(1));
                    dt = getCutday4mon(dt);      //集計を切り替え日単位で比較するため切り替え日に修正
                }

                //科目内訳のレコードと科目のレコードで検索

                itemKomoku KomokuRow = getKomoku4dsprow(dsprow);
                // A breakdown row is deleted when no other entry in the period uses its name. The
                // check then runs on the parent item with the same findsql.
                if (KomokuRow.komoku2 != 0)
                {
                    //内訳があれば、内訳のみ確認
                    if (!GetKakeiExists(KomokuRow.komoku2, KomokuRow.komokuname, dt, cday2, kakei))
                    {
                        DBExec("DELETE * FROM calc WHERE " + findsql);
                        //内訳表現がなければ、科目のみ確認
                        KomokuRow.komoku = KomokuRow.komoku2;
                    }
                }
                if (!GetKakeiExists(KomokuRow.komoku, "", dt, cday2, kakei))
                {
                    DBExec("DELETE * FROM calc WHERE " + findsql);
                }
            }
            tbl.Dispose();
        }
        #endregion 集計関連


        #region 予算集計関連
        /// <summary>
        /// Sums the mmode 2 budget rows on atday whose komokuTBL column targetfld equals target.
        /// targetfld is inserted as a column name. No rows or a NULL sum give 0.
        /// </summary>
        public long GetBudgetsSum(DateTime atday, string targetfld, int target)
        {
            DataTable t = GetTable("SELECT sum([money]) as mo FROM calc"
                + " INNER JOIN komokuTBL ON calc.dsprow = komokuTBL.dsprow"
                + " WHERE mmode=2 AND cday=" + atday.ToOADate().ToString()
                + " AND komokuTBL." + targetfld + "=" + target.ToString());
            long rval = 0;
            if (t.Rows.Count > 0 && t.Rows[0]["mo"] != System.DBNull.Value) { rval = System.Convert.ToInt64(t.Rows[0]["mo"]); }
            return rval;
        }

        /// <summary>
        /// Counts the same joined budget rows that GetBudgetsSum adds up.
        /// </summary>
        public long GetBudgetsCount(DateTime atday, string targetfld, int target)
        {
            DataTable t = GetTable("SELECT count(*) as cnt FROM calc"
                + " INNER JOIN komokuTBL ON calc.dsprow = komokuTBL.dsprow"
                + " WHERE mmode=2 AND cday=" + atday.ToOADate().ToString()
                + " AND komokuTBL." + targetfld + "=" + target.ToString());
            long rval = 0;
            if (t.Rows.Count > 0 && t.Rows[0]["cnt"] != System.DBNull.Value) { rval = System.Convert.ToInt64(t.Rows[0]["cnt"]); }
            return rval;
        }

        /// <summary>
        /// 入力された予算の最小日を返す（予算はない場合、Today)
        /// </summary>
        /// <returns></returns>
        public DateTime GetBudgetsMinDate()
        {
            // MIN returns one NULL row when there are no budgets, which keeps the Today default.
            DataTable t = GetTable("SELECT MIN(cday) FROM calc WHERE mmode=2");
            DateTime rval = System.DateTime.Today;
            if (t.Rows.Count > 0)
            {
                if (t.Rows[0][0] != System.DBNull.Value)
                {
                    rval = System.DateTime.FromOADate(System.Convert.ToDouble(t.Rows[0][0]));
                }
            }
            t.Dispose();
            return rval;
        }

        public void WriteBudgets(DateTime atday, int dsprow, long mo)
        {
            DataTable tbl;
            string findsql, updsql;
            // A budget replaces the stored amount rather than adding to it, then the yearly budget
            // row is rebuilt.
            int mmode = 2;      // 予算
            findsql = "(cday=" + atday.ToOADate().ToString() + ") AND (mmode=" + mmode.ToString() + ") AND (dsprow=" + dsprow.ToString() + ")";
            tbl = GetTable("SELECT * FROM calc WHERE " + findsql);
            if (tbl.Rows.Count == 0)
            {
                //新規
                updsql = "INSERT INTO calc (dsprow,cday,[money],mmode)"
                        + " VALUES (" + dsprow.ToString() + "," + atday.ToOADate().ToString() + "," + mo.ToString() + "," + mmode.ToString() + ")";
                DBExec(updsql);
            }
            else
            {
                DBExec("UPDATE calc SET [money]=" + mo.ToString() + "  WHERE " + findsql);
            }
            tbl.Dispose();

            //年間予算集計
            RecalcBudgetsYear(atday, dsprow);
        }

        /// <summary>
        /// 指定日の予算を消去
        /// </summary>
        /// <param name="atday"></param>
        public void DeleteBudgets(DateTime atday)
        {
            // Each budget row on the day is deleted through the per-item overload, so every
            // affected yearly sum is rebuilt.
            string findsql = "SELECT * FROM calc WHERE mmode=2 AND cday=" + atday.ToOADate().ToString();
            foreach (DataRow rw in GetTable(findsql).Rows)
            {
                DeleteBudgets(atday, (int)rw["dsprow"]);
            }
        }

        /// <summary>
        /// 指定日・科目の予算を消去（科目修正のため、かつ年間予算の再集計
        /// </summary>
        /// <param name="atday"></param>
        /// <param name="dsprow"></param>
        public void DeleteBudgets(DateTime atday, int dsprow)
        {
            // The delete comes first, so the rebuilt yearly sum no longer includes this day.
            DBExec("DELETE FROM calc WHERE mmode=2 AND dsprow=" + dsprow.ToString() + " AND cday=" + atday.ToOADate().ToString());
            //年間予算集計
            RecalcBudgetsYear(atday, dsprow);
        }

        /// <summary>
        /// 年間予算集計　その年の指定科目予算比較対象は全科目であって、予算入力されているものではない。
        /// </summary>
        /// <param name="atday"></param>
        /// <param name="dsprow"></param>
        private void RecalcBudgetsYear(DateTime atday, int dsprow)
        {
            //年度の最初からの集計なので、月を戻す
            if (atday.Month < YearTop)
            {
                atday = atday.AddYears(-1);
            }
            atday = atday.AddMonths(-atday.Month + YearTop);

            DateTime staday = new DateTime(atday.Year, 1, 1);

            //年間予算を消去して再計算する
            DBExec("DELETE FROM calc WHERE mmode=6 AND dsprow=" + dsprow.ToString() + " AND cday=" + staday.ToOADate().ToString());
            DataTable tbl = GetTable("SELECT sum([Money]) as summo FROM calc WHERE mmode=2 AND cday>=" + atday.ToOADate().ToString() + " AND cday<" + atday.AddYears(1).ToOADate().ToString() + " AND dsprow=" + dsprow.ToString());
            // SUM always returns one row. A NULL means no budgets in the year, so the deleted
            // mmode 6 row is not recreated.
            if (tbl.Rows[0]["summo"] != System.DBNull.Value)
            {
                string updsql = "INSERT INTO calc(dsprow, cday, [Money], mmode) VALUES ("
                                  + dsprow.ToString() + ", " + staday.ToOADate().ToString() + ", " + tbl.Rows[0]["summo"].ToString() + ",6)";
                DBExec(updsql);
            }
        }
        #endregion 予算集計関連

        /// <summary>
        /// 指定した口座について、cday の残高固定を行う
        /// </summary>
        /// <param name="cday"></param>
        /// <param name="bank"></param>
        private bool _zanfixBusy;   // 調整の明細を直している間（その集計から呼ばれても）繰り返さない
        /// <summary>
        /// When the fund's balance after the fixed day no longer equals zanmoney, the difference is
        /// moved into the fix entry. Its old amount is removed from the totals, the entry is
        /// rewritten, and it is added back. Stored 10000, measured 10300 and entry money 500 give
        /// 800.
        /// </summary>
        private void CalcZanfix(DateTime cday, int bank)
        {
            // Nested CalcSubtotal calls made below would reach here again; the flag makes them
            // return at once.
            if (_zanfixBusy) return;
            itemZanfix myzanfix = new itemZanfix();
            string selstring = myzanfix.GetFindSQL(cday, bank);
            DataTable tbl = GetTable(selstring);
            if (tbl.Rows.Count > 0)
            {
                myzanfix.FromRowData(tbl.Rows[0]);
                // memomo is the fund balance at the end of the fixed date, the adjustment included.
                // The adjusting entry is changed by the difference, so the balance matches zanmoney again.
                long memomo = getTotal(myzanfix.cday.AddDays(1), bank * 8);        //生で取ってきた残高
                if (memomo != myzanfix.zanmoney)        //残高が変わっていたら
                {
                    // The flag is cleared in finally, so an exception does not leave later balance
                    // fixes switched off.
                    _zanfixBusy = true;
                    try {
                    itemKakei kakei = new itemKakei();
                    DataTable tbzanko = GetTable("SELECT * FROM kakei WHERE id=" + myzanfix.kakei.ToString());
                    if (tbzanko.Rows.Count > 0)
                    {
                        kakei.SetDataRow(tbzanko.Rows[0]);
                        CalcSubtotal(kakei.id, -1);
                    }
                    else
                    {
                        // Without a stored fix entry, a new one is built from the fix record's
                        // item.
                        kakei.komoku = myzanfix.komoku;
                    }
                    kakei.iday = cday;
                    kakei.cday = cday;
                    kakei.money = memomo + kakei.money - myzanfix.zanmoney;
                    kakei.bank = bank;
                    // bank2 is the card's paying bank as set on cday.
                    kakei.bank2 = getCardBank(bank, cday);
                    kakei.bank3 = 0;
                    WriteKakei(kakei);
                    CalcSubtotal(kakei.id, 1);
                    } finally { _zanfixBusy = false; }
                }
            }
            tbl.Dispose();
        }




        /// <summary>
        /// 収入・支出・調節行の初期化
        /// </summary>
        private void init_openrow()
        {
            // The brackets make the underscore literal in the LIKE pattern, so only items starting
            // with "M_" are cleared before the three rows are rewritten.
            DBExec("DELETE FROM setup WHERE (item like 'M[_]%')");
            //収入支出行
            inoutkomoku[0] = (int)DBExec("SELECT dsprow FROM komokuTBL WHERE ctype = 8");
            // Keys use the dsprow padded to three digits: dsprow 7 gives "M_007".
            writeDef("M_" + inoutkomoku[0].ToString("000"), "-1");
            inoutkomoku[1] = (int)DBExec("SELECT dsprow FROM komokuTBL WHERE ctype = 9");
            writeDef("M_" + inoutkomoku[1].ToString("000"), "-1");
            //調節行
            inoutkomoku[2] = (int)DBExec("SELECT dsprow FROM komokuTBL WHERE ctype = 16");
            writeDef("M_" + inoutkomoku[2].ToString("000"), "-1");
        }


        /// <summary>
        /// 家計を書いたり読んだりするときに使う
        /// </summary>
        /// <param name="CoverLength"></param>
        public void MakeReceiptNo2Init(int CoverLength)
        {
            // Receipt numbers are whole seconds since 1970 by the local clock. Existing receipts
            // from the last CoverLength seconds set the lowest number in use, and the current time
            // is used when there are none.
            int no2 = (int)(System.DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds) - CoverLength;

            List<int> uselist2 = (DataTableExtensions.AsEnumerable(GetTable("SELECT receipt FROM kakei WHERE receipt>=" + no2)).Select(new Func<DataRow, int>((row) => { return row.Field<int>("receipt"); }))).ToList();  // List<int> が返る
            if (uselist2.Count == 0)
            {
                //もともと行が無い場合の絶対値
                //取ってこれる値の最大値はforeachで取るべきかもしれない　マルチスレッドだと書き込む順序がメモリの取得順なのでDB上の日時順とは限らない
                uselist2.Add((int)(System.DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds));
            }
            _receiptno2min = uselist2.Min();
        }

        public int MakeReceiptNo()
        {
            // A time past every number issued so far is used directly. Otherwise the search steps
            // down to an unused value. Two calls in the same second give N and then N-1.
            int no2 = (int)(System.DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
            if (no2 > _receiptno2max)
            {
                //使ったことがなく未来ならばこれを使う
                _receiptno2max = no2;
                _receiptno2.Add(no2);
                return no2;
            }
            else
            {
                bool fnd;
                int c = 0;
                do
                {
                    fnd = _receiptno2.Contains(no2);
                    if (fnd)
                    {
                        //使用済みなら１つ戻して繰り返す
                        no2--;
                        c++;
                        // After more than 100 steps down, the search jumps to one below the known
                        // minimum.
                        if(c>100)
                        {
                            //100回戻しても見つからなかった場合、最小値-1にジャンプさせる
                            no2 = _receiptno2min - 1;
                        }
                        // Below the known minimum, only the database can tell whether a number is
                        // free. Every value checked is recorded and becomes the new minimum, so
                        // later calls skip it.
                        if (_receiptno2min > no2)
                        {
                            //探しているものよりも小さなものが使われている場合、さらにバックして存在しない値をチェックする
                            fnd = true;
                            do
                            {
                                DataTable tb2 = GetTable("SELECT receipt FROM kakei WHERE receipt=" + no2);
                                _receiptno2.Add(no2);
                                _receiptno2min = no2;
                                if (tb2.Rows.Count > 0)
                                {
                                    no2--;
                                }
                                else
                                {
                                    fnd = false;     //見つからないので抜ける
                                }
                                tb2.Dispose();
                            } while (fnd);
                        }
                    }
                    else
                    {
                        //見つからないので、見つからなかった値を採用
                        _receiptno2.Add(no2);
                    }
                } while (fnd);     //見つかれば繰りかえす（LOOP まで）
                return no2;
            }
        }


        /// <summary>
        /// カードの支払口座を指定日時点の設定から決める。
        /// </summary>
        /// <param name="card"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        public int getCardBank(int card, DateTime d)
        {
            // bank2 in bankTBL is read first: negative returns -1 and zero returns 0. Otherwise
            // the latest cardbank row on or before d is used. A result of 0 falls back to the
            // card's oldest setting.
            int nn;
            nn = (int)DBExec("SELECT bank2 FROM bankTBL WHERE bank=" + card.ToString());
            if (nn < 0) { return -1; }  //カードチェック無しの場合は -1
            if (nn == 0) { return 0; }  //指定なしは 0
            nn = (int)DBExec("SELECT TOP 1 bank FROM cardbank WHERE card=" + card.ToString() + " AND xday<=" + d.ToOADate().ToString() + " ORDER BY xday DESC");
            if (nn == 0)    //指定日以前の設定がなければ一番古い設定をとる
            {
                nn = (int)DBExec("SELECT TOP 1 bank FROM cardbank WHERE card=" + card.ToString() + " ORDER BY xday");
            }
            return nn;
        }

        public DataTable getCardBankTable(int card)
        {
            // A card other than 0 with no history gets one row from the first bank in getBankList,
            // dated from that bank's startday. The xdate column is then added for display.
            DataTable tb = GetTable("SELECT * FROM cardbank WHERE card=" + card.ToString() + " ORDER BY xday");
            if (card != 0 && tb.Rows.Count == 0)
            {
                itemBank[] bl = getBankList(itemBank.SelectBtype.BANK, true);
                if (bl.Length > 0)
                {
                    WriteCardBank(0, card, bl[0].startday, bl[0].bank);
                    tb = GetTable("SELECT * FROM cardbank WHERE card=" + card.ToString() + " ORDER BY xday");
                }
            }
            ConvertDateColumn(tb, "xday", "xdate");
            return tb;

        }
        public int WriteCardBank(int id, int card, DateTime xdate, int bank)
        {
            // Card 0 is logged and rejected with an exception before anything is written.
            if (card == 0)
            {
                M10.WriteDebugLog("", "CardBank", "WriteCardBank", id.ToString() + "," + card.ToString() + "," + xdate.ToString() + "," + bank.ToString());
                throw new Exception("Card Data Error");
            }

            // setData1Record is given the id filter, an INSERT for new rows and a SET list for
            // updates, and its result is returned as an int.
            return (int)setData1Record("cardbank", "id=" + id.ToString(),
                "INSERT INTO cardbank (card,xday,bank) VALUES ("
                + card.ToString() + "," + xdate.ToOADate().ToString() + "," + bank.ToString() + ")",
                "xday=" + xdate.ToOADate().ToString() + ",bank=" + bank.ToString(), "id");
        }

        public bool ExistCardKakei(int card, DateTime cday)
        {
            // An entry counts if it falls before cday and either uses the card as its fund, or is
            // a charge item whose utiwake text equals the card number.
            string sql = "SELECT TOP 1 * FROM kakei"
                + " WHERE kakei.cday<" + cday.ToOADate().ToString() + " AND (kakei.bank=" + card.ToString()
                + " OR (kakei.komoku=" + getChargeKomoku().ToString() + " AND kakei.utiwake='" + card.ToString() + "'))"
                ;
            DataTable TBkakei = GetTable(sql);
            bool rval = TBkakei.Rows.Count > 0;
            TBkakei.Dispose();
            return rval;
        }
        public DataTable getCardBankOnBankTable(int bank)
        {
            // Returns every cardbank row naming this bank, oldest first, with an xdate column
            // added.
            DataTable tb = GetTable("SELECT * FROM cardbank WHERE bank=" + bank.ToString() + " ORDER BY xday");
            ConvertDateColumn(tb, "xday", "xdate");
            return tb;
        }

        /// <summary>
        /// 引数で指定したbankで始まり、最終設定がbankであるカードを返す
        /// </summary>
        /// <param name="bank"></param>
        /// <returns></returns>
        public Int32[] getCardBankOnLastBankTable(int bank)
        {
            DataTable dwk, dttb;
            dwk = GetTable("SELECT * FROM cardbank WHERE bank=" + bank.ToString());
            Int32[] cardno = new Int32[0];
            // Each card is kept when its newest cardbank row names this bank. A card with several
            // rows for this bank is added once per such row.
            foreach (DataRow row in dwk.Rows)
            {
                dttb = GetTable("SELECT * FROM cardbank WHERE card=" + row["card"].ToString() + " ORDER BY xday desc");
                if ((int)dttb.Rows[0]["bank"] == bank)
                {
                    // The array grows by one element per match, copying it each time.
                    System.Array.Resize(ref cardno, cardno.Length + 1);
                    cardno[cardno.Length - 1] = (int)row["card"];
                }
            }
            return cardno;
        }

    }
}
