/*
 * Loads the program's settings from the ini file and keeps the calc table of running totals in
 * step with ledger entries, budgets and card-to-bank links. iniDataSet reads colors, fonts, data
 * folder, tax rates and switches, first migrating an older ini file when the current one is
 * missing. CalcSubtotal resolves an entry's item rows, cutoff period and accounts, then calls
 * CalcSubtotalsub once per (day, mmode, dsprow) bucket to add or subtract the amount. A bucket
 * that falls to zero is deleted when no other entry backs it. Monthly budgets live in mmode 2, and
 * RecalcBudgetsYear rebuilds their mmode 6 yearly sum after every write or delete. Receipt numbers
 * are Unix seconds counted back past values already used, so MakeReceiptNo2Init must run before
 * MakeReceiptNo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace mom10
{
    /// <summary>
    /// database class
    /// </summary>
    public partial class M10data : IDisposable
    {

        /// <summary>
        /// 画面のメインカラーを設定する
        /// </summary>
        public void MakeColorSet(int hu, int sv)
        {
            // A hu below 360 is treated as a hue: every color keeps full value and the saturation
            // is scaled per element. For example, sv=200 gives saturations 200, 140, 80, 20, 60
            // and 60 for head, inout, komoku, utiwake, form background and toolbar. At 360 or
            // above, saturation 0 is passed instead and sv darkens the value. For example, sv=100
            // gives values 155, 185, 205 and 225 for the first four colors.
            if (hu < 360)
            {
                // The outer FromArgb(255, …) makes the color opaque, whatever the high byte of the
                // packed int from HSV2RGB holds.
                HeadColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, sv, 255)));
                InoutColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, (sv * 7) / 10, 255)));
                KomokuColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, (sv * 4) / 10, 255)));
                UtiwakeColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, (sv * 1) / 10, 255)));
                FormbgColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, (sv * 3) / 10, 255)));
                ToolbarColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, (sv * 3) / 10, 255)));
            }
            else
            {
                HeadColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, 0, 255 - sv)));
                InoutColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, 0, 255 - (sv * 7) / 10)));
                KomokuColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, 0, 255 - (sv * 5) / 10)));
                UtiwakeColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, 0, 255 - (sv * 3) / 10)));
                // Here sv is multiplied by 3 and divided by 105 in integer math, so these two
                // colors barely darken. For example, sv=255 gives 765/105 = 7, a value of 248.
                FormbgColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, 0, 255 - (sv * 3) / 105)));
                ToolbarColor = Color.FromArgb(255, Color.FromArgb(M10.HSV2RGB(hu, 0, 255 - (sv * 3) / 105)));
            }
        }


        /// <summary>
        /// Restores the six colors saved as OLE color ints under Setup. HeadColor0 acts as the
        /// marker: when it reads back as the default -1, SetInitColor supplies the palette instead.
        /// The other five keys are then read assuming they were saved together with it.
        /// </summary>
        private void GetColorSet()
        {
            int c = Convert.ToInt32(getIniNum("Setup", "HeadColor0", -1));
            if (c == -1) //カラー設定がなければ
            {
                SetInitColor();
            }
            else
            {
                // The values go straight into the backing fields rather than through the public
                // color properties.
                _headcolor = ColorTranslator.FromOle(c);
                _inoutcolor = ColorTranslator.FromOle(Convert.ToInt32(getIniNum("Setup", "InoutColor0", -1)));
                _komokucolor = ColorTranslator.FromOle(Convert.ToInt32(getIniNum("Setup", "KomokuColor0", -1)));
                _utiwakecolor = ColorTranslator.FromOle(Convert.ToInt32(getIniNum("Setup", "UtiwakeColor0", -1)));
                _formbgcolor = ColorTranslator.FromOle(Convert.ToInt32(getIniNum("Setup", "FormbgColor0", -1)));
                _toolbarcolor = ColorTranslator.FromOle(Convert.ToInt32(getIniNum("Setup", "ToolbarColor0", -1)));
            }
        }

        /// <summary>
        /// データを表示する直前などにload
        /// mom10.iniがない時の初期化処理。mom9.iniがあれば、mom10.iniにコピーして初期化もする。
        /// </summary>
        public void iniDataSet()
        {
            var sName = "";
            var iSize = (float)0;
            //都度読み込み
            if (!File.Exists(ini.FilePath))
            {
                //帳簿10から家計簿マム10等を使う場合
                var fn = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\techsoft\mom9.ini";
                // This runs only when the current ini file is absent. If the older mom9.ini exists
                // under the roaming application data folder, it is copied into place and then
                // adapted. Because the target is known to be missing here, File.Copy does not hit
                // an existing file.
                if (File.Exists(fn))
                {
                    File.Copy(fn, ini.FilePath);

                    //iniにある座標、サイズを修正
                    long ldotx = getIniNum("SETUP", "ScreenDotX", 1);
                    // Both divisors default to 1, so stored coordinates pass through unchanged
                    // when the old file has no ScreenDot keys.
                    long ldoty = getIniNum("SETUP", "ScreenDotY", 1);

                    // frmMain is read before its section is deleted; reversing these two lines
                    // would lose the value. Deleting the whole Window section also drops every
                    // other saved window position from the old file.
                    string leftxx = getIniString("Window", "frmMain", "");
                    ini.DeleteSection("Window");
                    if (leftxx != "")
                    {
                        var leftt = leftxx.Split(',');
                        // Each of the four comma-separated numbers is divided by its axis factor
                        // in integer math. For example, 1200 with ScreenDotX 15 becomes 80.
                        // long.Parse throws on a non-numeric part, and indexing throws when fewer
                        // than four parts exist.
                        leftt[0] = (long.Parse(leftt[0]) / ldotx).ToString();
                        leftt[1] = (long.Parse(leftt[1]) / ldoty).ToString();
                        leftt[2] = (long.Parse(leftt[2]) / ldotx).ToString();
                        leftt[3] = (long.Parse(leftt[3]) / ldoty).ToString();
                        leftxx = leftt[0] + "," + leftt[1] + "," + leftt[2] + "," + leftt[3];
                        writeIniString("Window", "frmMain", leftxx);
                    }
                    //パス類のデータを削除
                    writeIniString("Setup", "AppPath", "");
                    // Blanking DataFolder lets the fallback further down choose a folder under the
                    // personal folder.
                    writeIniString("Setup", "DataFolder", "");
                    writeIniString("Setup", "AutoOpenData", "");
                    writeIniString("Setup", "AutoUpdateDate", "");
                    writeIniNum("Setup", "AutoUpdate0", -1);
                    //ツールバーの配置も初期値だったら除去
                    string[] toolbardef = { "", "Space", "cscReceipt", "cscIncome", "cscMoveMoney", "Space", "cscInput", "cscCardcheck", "cscBank", "Space", "cscShopCalc", "cscUserate", "cscGraph", "cscBuymail", "Space", "cscDiary", "cscPrint", "Space", "cscFelica", "cscSystem", "cscHelp", "Space", "cscMomc" };
                    // Index 0 of toolbardef is an empty placeholder, so the loop compares POS_1
                    // through POS_22. Only when every position matches the listed layout is the
                    // Toolbar section removed. The first difference stops the check and keeps the
                    // copied layout.
                    bool updef = true;
                    for (int pos = 1; pos < toolbardef.Length; pos++)
                    {
                        var c = getIniString("Toolbar", "POS_" + pos.ToString(), "");
                        if (toolbardef[pos] != c)
                        {
                            updef = false;
                            break;
                        }
                    }
                    if (updef)
                        DeleteIniSession("Toolbar");
                }

                //この他のini設定は デフォルト値をgetIniNumの引数で与える
                SetInitColor();
            }

            //フォント情報の設定              
            sName = getIniString("Setup", "ScreenFontName", "ＭＳ Ｐゴシック");
            // The font name and size come from the ini with fixed defaults. Size goes through
            // decimal.ToSingle because Font takes a float em size.
            iSize = decimal.ToSingle(getIniNum("Setup", "ScreenFontSize", 11));
            var baseFont = new Font(sName, iSize);
            long sstyle = getIniNum("Setup", "ScreenFontStyle", 0);
            // The stored style number is cast to the FontStyle flags, so 0 is regular and set bits
            // combine bold, italic and so on. new Font(baseFont, style) builds a separate font,
            // which is why baseFont can be disposed right after.
            sfont = new Font(baseFont, (FontStyle)sstyle);
            baseFont.Dispose();

            sName = getIniString("Setup", "PrintFontName", "ＭＳ Ｐゴシック");
            iSize = decimal.ToSingle(getIniNum("Setup", "PrintFontSize", 11));
            baseFont = new Font(sName, iSize);
            sstyle = getIniNum("Setup", "PrintFontStyle", 0);
            pfont = new Font(baseFont, (FontStyle)sstyle);
            baseFont.Dispose();

            // An empty stored DataFolder, including the one blanked during migration, falls back
            // to a fixed subfolder of the personal folder.
            DataFolder = getIniString("Setup", "DataFolder", "");
            if (DataFolder == "")
            {
                DataFolder = M10.getPersonalFolder() + @"\家計簿マム10\";
            }

            var dt = LastDataName;

            _WeekTop = (int)getIniNum("Setup", "weektop", 2);
            // Tax rates are stored in tenths of a percent. The defaults 100 and 80 become 0.1 and
            // 0.08.
            _Tax1 = (double)Convert.ToDouble(getIniNum("Setup", "Tax1", 100)) / 1000;
            _Tax2 = (double)Convert.ToDouble(getIniNum("Setup", "Tax2", 80)) / 1000;
            _TaxMode = (int)getIniNum("Setup", "TaxMode", 0);
            // The stored integer is cast straight to CalendarYearMode; it is not checked against
            // the enum's defined values.
            _CalendarYear = (CalendarYearMode)(int)getIniNum("Setup", "CalendarYear", 1);
            _bonus1 = (int)getIniNum("Setup", "Bonus1", 6);
            _bonus2 = (int)getIniNum("Setup", "Bonus2", 12);
            _hinmeilist = (int)getIniNum("Setup", "HinmeiList", 1);
            _shoplist = (int)getIniNum("Setup", "ShopList", 1);
            // These switches are stored as 0 or 1. Convert.ToBoolean turns any nonzero int into
            // true, and the default 1 means on.
            _bankInholiday = Convert.ToBoolean((int)getIniNum("Setup", "HoridayBOff", 1));
            _bankOutholiday = Convert.ToBoolean((int)getIniNum("Setup", "HoridayOff", 1));
            //効果音データ                
            _bgm = Convert.ToBoolean((int)getIniNum("Setup", "OpeningBGM", 1));
            _voice = Convert.ToBoolean((int)getIniNum("Setup", "MomVoice", 0));
            // Colors are read last. When no HeadColor0 is stored, GetColorSet falls back to
            // SetInitColor.
            GetColorSet();
        }

        /// <summary>
        /// SQL文を実行用に、文字列の"'"を"''"に変換し、"'"で囲む
        /// </summary>
        public string SafeSQLStr(string str)
        {
            // Each single quote is doubled, then the whole text is wrapped in quotes, so it's
            // becomes 'it''s'. Callers use the result directly as a SQL literal, as CalcSubtotal
            // does for the utiwake name. Regex.Replace throws on a null str.
            return "'" + Regex.Replace(str, @"'", "''") + "'";

        }
        /// <summary>
        /// 指定日の計数を返す。
        /// mmodeで0=家計簿の日次,1=家計簿の月次、2=予算の日次、6=予算の年予算
        /// </summary>
        /// <param name="rmax">範囲を制限（主に縦グラフで使う）</param>
        public DataTable GetCalc(DateTime atmon, int mmode, int rmax = -1)
        {
            // Days are matched as their OLE Automation number, the form every calc query in this
            // class uses for cday. A date at midnight becomes a whole day number.
            var sql = "(cday = " + atmon.ToOADate().ToString() + ") And (mmode = " + mmode.ToString() + ")";
            // Only a positive rmax filters. rmax=10 keeps rows with dsprow 0 to 9, and the default
            // -1 returns every row of the day and mode.
            if (rmax > 0)  //範囲制限
            {
                sql += " AND (dsprow<" + rmax.ToString() + ")";
            }
            var dt = GetTable("SELECT * FROM calc WHERE " + sql);
            return dt;
        }

        /// <summary>
        /// 指定月をまたがるcalcテーブルの集計
        /// </summary>
        /// <param name="rmax">範囲を制限（主に縦グラフで使う）</param>
        public DataTable GetCalc(DateTime st, DateTime ed, int mmode, int rmax = -1)
        {
            // The range is half-open, st ≤ cday < ed, so passing the next period's start as ed
            // does not double count its first day.
            var sql = "(cday >= " + st.ToOADate().ToString() + " AND cday < " + ed.ToOADate().ToString() + ") And (mmode = " + mmode.ToString() + ")";
            if (rmax > 0)  //範囲制限
            {
                sql += " AND (dsprow<" + rmax.ToString() + ")";
            }
            var dt = GetTable("SELECT * FROM calc WHERE " + sql);
            return dt;
        }

        /// <summary>
        /// 指定した計数を集計したテーブルを返す。
        /// </summary>
        public DataTable GetSubTotalTable(DateTime aday, int mmode, bool joinKomoku)
        {
            string joinstr = "";
            if (joinKomoku == true)
                joinstr = "INNER JOIN komokuTBL ON calc.dsprow = komokuTBL.dsprow";
            // With joinKomoku, the INNER JOIN adds the komokuTBL columns and also drops calc rows
            // whose dsprow has no komokuTBL row.
            var dt = GetTable("SELECT * FROM calc " + joinstr + " WHERE cday=" + aday.ToOADate().ToString() + " AND mmode=" + mmode.ToString());
            return dt;
        }
        public void GetSubTotalTableCash(DateTime aday, bool joinKomoku)
        {
            string joinstr = "";
            if (joinKomoku == true)
                joinstr = "INNER JOIN komokuTBL ON calc.dsprow = komokuTBL.dsprow";
            // Unlike GetSubTotalTable there is no mmode filter, so dSubTotal caches every mode's
            // buckets for that day.
            dSubTotal = GetTable("SELECT * FROM calc " + joinstr + " WHERE cday=" + aday.ToOADate().ToString());
        }
        /// <summary>
        /// 家計簿、統計(計数)の更新
        /// </summary>
        public void CalcSubtotal(int kakei, int signflag, bool del = false)
        {
            var dsp = 0;
            var dsp2 = 0;
            var sign = signflag;
            var ctype = 0;
            long monew;
            DateTime cday, cmon, atmon, atcmon, now;
            // signflag is +1 to post an entry's amounts and -1 to take them back out. Callers such
            // as CardBankRecalc and CalcZanfix remove with -1, edit the entry, then post again
            // with 1.
            var k = getKakei(kakei);  //db kakei
            var komoku = GetTable("SELECT * FROM komokuTBL WHERE komoku=" + k.komoku.ToString());
            // Rows[0] throws when the entry's komoku has no komokuTBL row.
            dsp = Convert.ToInt32(komoku.Rows[0]["dsprow"]);
            ctype = Convert.ToInt32(komoku.Rows[0]["ctype"]);
            // When the entry names a sub-item, that child row, found by parent komoku2 plus name,
            // also gets day, month and year totals. Otherwise dsp2 stays 0 and the child postings
            // are skipped.
            if (k.utiwake != "")
            {
                var strwhere = "(komoku2 = " + k.komoku.ToString() + ") AND (komokuname = " + SafeSQLStr(k.utiwake) + ")";
                dsp2 = (int)DBExec("SELECT dsprow FROM komokuTBL WHERE " + strwhere, 0);
            }
            // iday, the posting date, drives the ledger buckets. cday, the occurrence date, drives
            // most account buckets. Both are clamped up to Startdate, so older entries are counted
            // on Startdate.
            cday = k.iday; //投入日
            atmon = k.cday; //発生日
            if (cday < this.Startdate) cday = this.Startdate;
            if (atmon < this.Startdate) atmon = this.Startdate;
            //投入日を含む締日範囲を探す  
            var dt = GetTable("SELECT TOP 1 * FROM cutdayTBL WHERE cutday<=" + cday.ToOADate().ToString() + " ORDER BY cutday DESC");
            if (dt.Rows.Count == 0)
            {
                checkCutday(cday, false);
                dt = GetTable("SELECT TOP 1 * FROM cutdayTBL WHERE cutday<=" + cday.ToOADate().ToString() + " ORDER BY cutday DESC");
            }
            now = DateTime.FromOADate((int)dt.Rows[0]["cutday"]);
            cmon = DateTime.FromOADate((int)dt.Rows[0]["cutmon"]);
            // The occurrence date gets its own cutoff period, so account month buckets can differ
            // from ledger month buckets.
            dt = GetTable("SELECT TOP 1 * FROM cutdayTBL WHERE cutday<=" + atmon.ToOADate().ToString() + " ORDER BY cutday DESC");
            DateTime now1 = DateTime.FromOADate((int)dt.Rows[0]["cutday"]);
            atcmon = DateTime.FromOADate((int)dt.Rows[0]["cutmon"]);
            // The year bucket is keyed by Jan 1 of the fiscal year. With YearTop 4 and cmon in
            // February, the key is Jan 1 of the previous year.
            var year = new DateTime(cmon.Year, 1, 1);
            if (cmon.Month < YearTop) year = year.AddYears(-1);
            monew = k.money;  //db kakei
            // k and monew were read before this point, so the subtraction still uses the deleted
            // entry's values.
            if (del)  //db,  ただしcalcは下で再生成する
            {
                DeleteKakei(kakei);
            }
            // mmode 0 is daily, 1 is monthly keyed by cutmon, and 4 is yearly, all on the item's
            // own dsprow.
            CalcSubtotalsub(sign, cday, 0, dsp, monew, kakei);
            CalcSubtotalsub(sign, cmon, 1, dsp, monew, kakei);  //月次
            CalcSubtotalsub(sign, year, 4, dsp, monew, kakei);   //年次
            if (dsp2 != 0)
            {
                CalcSubtotalsub(sign, cday, 0, dsp2, monew, kakei);
                CalcSubtotalsub(sign, cmon, 1, dsp2, monew, kakei);  //月次
                CalcSubtotalsub(sign, year, 4, dsp2, monew, kakei);   //年次
            }
            // Only ctype 0 and 1, which index inoutkomoku, also feed the matching overall total
            // row.
            if (ctype < 2)
            {
                CalcSubtotalsub(sign, cday, 0, inoutkomoku[ctype], monew, kakei);
                CalcSubtotalsub(sign, cmon, 1, inoutkomoku[ctype], monew, kakei);  //月次
                CalcSubtotalsub(sign, year, 4, inoutkomoku[ctype], monew, kakei);   //年次
            }
            // Odd ctypes other than 5, that is 1 and 3, flip the sign for all account postings
            // below. With signflag 1, an expense therefore adds -money to the account.
            if ((ctype & 0x01) != 0 && ctype != 5) sign = -sign;  //精算と現金は符号反転
            // Account buckets use dsprow 0. Cash uses mmode 0 and 1, and any other account uses
            // bank*8 and bank*8+1, so bank 3 posts to mmodes 24 and 25.
            if (k.bank == GenkinNo)  //現金のとき
            {
                if (ctype != 5)  //現金（精算以外）
                {
                    CalcSubtotalsub(sign, atmon, 0, 0, monew, kakei);
                    CalcSubtotalsub(sign, atcmon, 1, 0, monew, kakei);
                }
                else  //精算弁済
                {
                    // For ctype 5 paid in cash, cash moves on the posting dates. The reversed
                    // amount lands on the bank3 account on the occurrence dates.
                    CalcSubtotalsub(sign, cday, 0, 0, monew, kakei);
                    CalcSubtotalsub(sign, cmon, 1, 0, monew, kakei);
                    CalcSubtotalsub(-sign, atmon, k.bank3 * 8, 0, monew, kakei);    //精算分は符号反転して8で割った端数（口座コード）のところに 
                    CalcSubtotalsub(-sign, atcmon, k.bank3 * 8 + 1, 0, monew, kakei);
                }
            }
            else
            {
                switch (ctype)
                {
                    case 0:
                    case 1:  //収入、支出
                        CalcSubtotalsub(sign, atmon, k.bank * 8, 0, monew, kakei);
                        CalcSubtotalsub(sign, atcmon, k.bank * 8 + 1, 0, monew, kakei);
                        // A positive bank2, the linked bank found by getCardBank, receives the
                        // same amount with the same sign as the card itself.
                        if (k.bank2 > 0)
                        {
                            CalcSubtotalsub(sign, atmon, k.bank2 * 8, 0, monew, kakei);
                            CalcSubtotalsub(sign, atcmon, k.bank2 * 8 + 1, 0, monew, kakei);
                        }
                        break;
                    case 2:
                    case 3: //への移動
                        //現金の計数
                        CalcSubtotalsub(sign, atmon, 0, 0, monew, kakei);
                        CalcSubtotalsub(sign, atcmon, 1, 0, monew, kakei);
                        //銀行の計数（現金から出したので符号反転）
                        CalcSubtotalsub(-sign, atmon, k.bank * 8, 0, monew, kakei);
                        CalcSubtotalsub(-sign, atcmon, k.bank * 8 + 1, 0, monew, kakei);
                        break;
                    case 4:
                        // For ctype 4, utiwake holds the source account code as text, and
                        // int.Parse throws if it is not numeric. The source gets -sign and the
                        // destination bank gets sign.
                        CalcSubtotalsub(-sign, atmon, int.Parse(k.utiwake) * 8, 0, monew, kakei);
                        CalcSubtotalsub(-sign, atcmon, int.Parse(k.utiwake) * 8 + 1, 0, monew, kakei);
                        //銀行の計数
                        CalcSubtotalsub(sign, atmon, k.bank * 8, 0, monew, kakei);
                        CalcSubtotalsub(sign, atcmon, k.bank * 8 + 1, 0, monew, kakei);
                        break;
                    case 5:  //精算返済分
                        CalcSubtotalsub(-sign, atmon, k.bank3 * 8, 0, monew, kakei);  //精算分は符号反転
                        CalcSubtotalsub(-sign, atcmon, k.bank3 * 8 + 1, 0, monew, kakei);　//精算分は符号反転
                        // The repayment side is posted on the posting date's day and period rather
                        // than the occurrence date's.
                        CalcSubtotalsub(sign, cday, k.bank * 8, 0, monew, kakei);  //返済分（現金）
                        CalcSubtotalsub(sign, cmon, k.bank * 8 + 1, 0, monew, kakei);  //返済分（現金）
                        break;
                }
                //預金の場合には、残高修正を探して、差があったら新規に追加する
                CalcZanfix(atmon, k.bank);
            }
            komoku.Dispose();
            // Flags every view as changed after any posting.
            EditChange = EditChangeFlag.all;
        }


        /// <summary>
        /// A read-modify-write on one bucket keyed by day, mode and row. With no bucket yet, mo*df
        /// is inserted. Otherwise it is added to the stored money. For example, a stored 5000 with
        /// mo 1200 and df -1 becomes 3800.
        /// </summary>
        private void CalcSubtotalsub(int df, DateTime dt, int mmode, int dsprow, long mo, int kakei)
        {
            var sql1 = "(cday=" + dt.ToOADate().ToString() + ") AND (mmode=" + mmode.ToString()
                    + ") AND (dsprow=" + dsprow.ToString() + ")";

            var t = GetTable("SELECT * FROM calc WHERE " + sql1);
            string sql;
            if (t.Rows.Count == 0)
            {
                mo = mo * df;
                sql = "INSERT INTO calc (dsprow,cday,[money],mmode) VALUES (" + dsprow.ToString()
                    + "," + dt.ToOADate().ToString() + "," + mo.ToString() + "," + mmode.ToString() + ")";
                DBExec(sql);
            }
            else
            {
                mo = Convert.ToInt64(t.Rows[0]["Money"]) + mo * df;
                sql = "UPDATE calc SET [money]=" + mo.ToString() + "  WHERE " + sql1;
                DBExec(sql);
            }
            // Cleanup runs only while removing (df<0), when the bucket reached exactly 0, for
            // modes below 8, and for item rows rather than dsprow 0. Account modes of 8 and up
            // therefore keep their zero rows.
            if (mo == 0 && df < 0 && mmode < 8 && dsprow > 0)
            {
                //合計が0なら、同口座、項目で他のデータを探す
                var dtm1 = dt.AddDays(1);
                // The search window is one day for daily buckets. For monthly and yearly buckets
                // it runs from this period's cutoff day to the cutoff day a month or a year later.
                if (mmode == 1)
                {
                    dtm1 = getCutday4mon(dt.AddMonths(1));
                    dt = getCutday4mon(dt);
                }
                else if (mmode == 4)
                {
                    dtm1 = getCutday4mon(dt.AddYears(1));
                    dt = getCutday4mon(dt);
                }
                var komoku = getKomoku4dsprow(dsprow);
                // A nonzero komoku2 marks a child row. The window is first searched for entries
                // under the parent with this row's name, passing kakei, the entry being removed.
                // If none is found, the bucket is deleted and the search switches to the parent
                // komoku.
                if (komoku.komoku2 != 0)
                {
                    //大科目だったときに同名の小科目を探す。見つかったら何もしない
                    if (!GetKakeiExists(komoku.komoku2, komoku.komokuname, dt, dtm1, kakei))
                    {
                        //見つからなかったとき、集計テーブルを削除して大科目に戻す
                        DBExec("DELETE * FROM calc WHERE " + sql1);
                        komoku.komoku = komoku.komoku2;
                    }
                }
                //現在の科目で探す
                if (!GetKakeiExists(komoku.komoku, "", dt, dtm1, kakei))  //別の科目は無い
                    DBExec("DELETE * FROM calc WHERE " + sql1);
            }
            t.Dispose();
        }
        /// <summary>
        /// 指定日付(月)の合計
        /// </summary>
        public long GetBudgetsSum(DateTime atday, string targetfld, int target)
        {
            // This sums the mmode 2 budget buckets for one day over items whose komokuTBL column
            // named by targetfld equals target. targetfld is inserted into the SQL text as is.
            var str = "SELECT sum([money]) as mo FROM calc " +
                "INNER JOIN komokuTBL ON calc.dsprow = komokuTBL.dsprow " +
                "WHERE mmode=2 AND cday=" + atday.ToOADate().ToString() + " AND komokuTBL." + targetfld + "=" + target.ToString();

            DataTable dt1 = GetTable(str);
            long ret = 0;
            if (dt1.Rows.Count > 0)
            {
                // SUM over no rows gives one row holding NULL, which is returned as 0.
                if (dt1.Rows[0]["mo"] != DBNull.Value)
                    ret = Convert.ToInt64(dt1.Rows[0]["mo"]);
            }
            return ret;
        }
        /// <summary>
        /// 指定月(日付)・target(0:自分)での登録件数
        /// </summary>
        public long GetBudgetsCount(DateTime atday, string targetfld, int target)
        {

            // Counts the same rows that GetBudgetsSum adds up.
            var dt1 = GetTable("SELECT count(*) as cnt FROM calc " +
                "INNER JOIN komokuTBL ON calc.dsprow = komokuTBL.dsprow " +
                 "WHERE mmode=2 AND cday=" + atday.ToOADate().ToString() + " AND komokuTBL." + targetfld + "=" + target.ToString());
            long ret = 0;
            if (dt1.Rows.Count > 0)
            {
                if (dt1.Rows[0]["cnt"] != DBNull.Value)
                    ret = Convert.ToInt64(dt1.Rows[0]["cnt"]);
            }
            return ret;
        }
        /// <summary>
        /// 予算の計数で最小年月を返す（なければTodayの日付を返す）
        /// </summary>
        public DateTime GetBudgetsMinDate()
        {
            // MIN over no budget rows gives NULL, so today is returned.
            var dt = GetTable("SELECT MIN(cday) FROM calc WHERE mmode=2");
            DateTime adt = DateTime.Today;
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                    adt = DateTime.FromOADate(Convert.ToDouble(dt.Rows[0][0]));
            }
            dt.Dispose();
            return adt;
        }
        /// <summary>
        /// dspで予算を登録する
        /// </summary>
        public void WriteBudgets(DateTime atday, int dsprow, long mo)
        {
            DataTable dt;
            string sql1;
            int mmode = 2;

            // This bucket key matches the one CalcSubtotalsub uses, but with mmode fixed at 2.
            sql1 = "(cday=" + atday.ToOADate().ToString()
                + ") AND (mmode=" + mmode.ToString()
                + ") AND (dsprow=" + dsprow.ToString()
                + ")";

            dt = GetTable("SELECT * FROM calc WHERE " + sql1);
            string sql2;
            if (dt.Rows.Count == 0)
            {
                sql2 = "INSERT INTO calc (dsprow,cday,[money],mmode) VALUES ("
                    + dsprow.ToString() + ", " + atday.ToOADate().ToString() + ", "
                    + mo.ToString() + ", " + mmode.ToString() + ")";
                DBExec(sql2);
            }
            else
            {
                // Unlike CalcSubtotalsub, an existing budget is overwritten with mo, not added to.
                sql2 = "UPDATE calc SET [money]=" + mo.ToString() + "  WHERE " + sql1;
                DBExec(sql2);
            }
            dt.Dispose();
            // The yearly sum is rebuilt after every write, so it always follows the monthly rows.
            RecalcBudgetsYear(atday, dsprow);
        }

        public void DeleteBudgets(DateTime atday)
        {
            var dt = GetTable("SELECT * FROM calc WHERE mmode=2 AND cday=" + atday.ToOADate().ToString());
            foreach (DataRow t in dt.Rows)
            {
                // Each row is deleted through the two-argument overload, so the yearly sum is
                // rebuilt once per deleted row.
                DeleteBudgets(atday, (int)t["dsprow"]);
            }
        }

        public void DeleteBudgets(DateTime atday, int dsprow)
        {
            DBExec("DELETE FROM calc WHERE mmode=2 AND dsprow=" + dsprow.ToString() + " AND cday=" + atday.ToOADate().ToString());
            RecalcBudgetsYear(atday, dsprow);
        }

        //年間予算を再計算する
        private void RecalcBudgetsYear(DateTime atday, int dsprow)
        {

            //今月を探し、集計開始月で年度開始月に戻す
            if (atday.Month < YearTop) atday = atday.AddYears(-1);
            // The date is moved to the fiscal year's first month while keeping its day of month.
            // With YearTop 4, a February date first drops a year, then moves 2 months forward to
            // April. A June date moves 2 months back to April of the same year.
            atday = atday.AddMonths(-atday.Month + YearTop);
            // The yearly mmode 6 row is keyed by Jan 1 of that fiscal year's start year, as in
            // CalcSubtotal.
            DateTime year = new DateTime(atday.Year, 1, 1);

            //今年度の集計を削除
            DBExec("DELETE FROM calc WHERE mmode=6 AND dsprow=" + dsprow.ToString() + " AND cday=" + year.ToOADate().ToString());
            //今年度内のデータを集計、登録する
            DataTable dt;
            // The sum covers a full year from the shifted date, half-open. The aggregate always
            // returns one row, so Rows[0] exists. When the year has no budgets, nothing is
            // inserted after the delete.
            dt = GetTable("SELECT sum([Money]) as summo FROM calc  WHERE mmode=2 AND cday>=" +
                 atday.ToOADate().ToString() + " AND cday<" + atday.AddYears(1).ToOADate().ToString() + " AND dsprow=" + dsprow.ToString());

            if (dt.Rows[0]["summo"] != DBNull.Value)
            {
                var sql = "INSERT INTO calc(dsprow, cday, [Money], mmode) VALUES (" + dsprow.ToString() + ", " + year.ToOADate().ToString() + ", " + dt.Rows[0]["summo"].ToString() + ",6)";
                DBExec(sql);
            }
        }

        /// <summary>
        /// 預金の残高合せ記録（投入残高）を追加、修正する
        /// </summary>
        private void CalcZanfix(DateTime cday, int bank)
        {
            // Looks for a balance-match record for this day and account. It is only acted on when
            // the account total differs from the balance it recorded.
            var zf = new itemZanfix();
            var sql = zf.GetFindSQL(cday, bank);   //zanfixTBL
            var dt = GetTable(sql);
            if (dt.Rows.Count > 0)  //zanfixTBL This Day's Data
            {
                //存在する場合は、計算した値が変化するかを調べる
                zf.FromRowData(dt.Rows[0]);   //zanfixTBL
                // The recomputed balance comes from the account's daily code, bank*8.
                var newzan = getTotal(zf.cday, bank * 8);
                if (newzan != zf.zanmoney)  //zanfixTBL
                {
                    var k = new itemKakei();  //db kakei
                    var dt2 = GetTable("SELECT * FROM kakei WHERE id=" + zf.kakei.ToString());
                    if (dt2.Rows.Count > 0)  //db kakei This id
                    {
                        // The existing adjusting entry is taken out of the totals first, so
                        // getTotal and the new amount are not counted twice.
                        k.SetDataRow(dt2.Rows[0]);
                        //元の残高修正データを削除する
                        CalcSubtotal(k.id, -1);
                    }
                    else
                    {
                        k.komoku = zf.komoku;  //zanfixTBL
                    }
                    k.iday = cday;
                    k.cday = cday;
                    // The adjustment is shifted by the difference. For example, a stored zanmoney
                    // of 10000, an entry of 500 and a recomputed 10300 give 800.
                    k.money = newzan + k.money - zf.zanmoney;  //db kakei //zanfixTBL
                    k.bank = bank;
                    // The linked bank is looked up again for this day, in case the card link has
                    // changed.
                    k.bank2 = getCardBank(bank, cday);  //cardbankにあるか
                    k.bank3 = 0;  //db kakei
                    WriteKakei(k);
                    // Posting a non-cash entry calls CalcZanfix again, so this method is
                    // re-entered for the same day and account.
                    CalcSubtotal(k.id, 1);
                }
            }
            dt.Dispose();
        }

        //setupテーブルの初期化
        private void init_openrow()
        {
            // In this LIKE pattern * is the wildcard, so every setup item starting with M_ is
            // cleared.
            DBExec("DELETE FROM setup WHERE (item like 'M_*')");
            // The dsprows of the rows with ctype 8, 9 and 16 are stored in inoutkomoku[0] to [2].
            // CalcSubtotal posts income and expense totals to the first two. Each row gets a setup
            // item named M_ plus its three-digit dsprow, so dsprow 7 becomes M_007.
            inoutkomoku[0] = (int)DBExec("SELECT dsprow FROM komokuTBL WHERE ctype = 8");  //aストア
            writeDef("M_" + inoutkomoku[0].ToString("000"), "-1");
            inoutkomoku[1] = (int)DBExec("SELECT dsprow FROM komokuTBL WHERE ctype = 9");  //eストア
            writeDef("M_" + inoutkomoku[1].ToString("000"), "-1");
            inoutkomoku[2] = (int)DBExec("SELECT dsprow FROM komokuTBL WHERE ctype = 16");  //Amazon
            writeDef("M_" + inoutkomoku[2].ToString("000"), "-1");
        }

        /// <summary>
        /// 独自方式：会計アプリ起動時のみ
        /// </summary>
        public void MakeReceiptNo2Init(int CoverLength)
        {
            //カバー期間のUNIX時間（appStart time - CoverLength)
            int t0 = (int)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds - CoverLength;
            //カバー期間のレシートNoのリストを作成
            var dt = GetTable("SELECT receipt FROM kakei WHERE receipt>=" + t0.ToString());
            // Receipt numbers are Unix seconds taken from the local clock. The smallest one issued
            // within the last CoverLength seconds, or now when there is none, becomes the lower
            // bound. Below that bound, MakeReceiptNo must check the database.
            List<int> dtl = dt.AsEnumerable().Select(row => row.Field<int>("receipt")).ToList();
            if (dtl.Count == 0) dtl.Add((int)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
            _receiptno2min = dtl.Min();
        }
        /// <summary>
        /// 独自方式：新しいレシートNoを返す  コード下6桁は追加しないので他で追加する
        /// </summary>
        public int MakeReceiptNo()
        {
            int t = (int)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
            // When the clock has passed the highest number handed out, the current second is used
            // at once and becomes the new maximum.
            if (t > _receiptno2max)
            {
                _receiptno2max = t;
                _receiptno2.Add(t);
                return t;
            }
            else
            {
                bool f;
                int i=0;
                do
                {
                    // Otherwise the search counts down from now past numbers already in
                    // _receiptno2. For example, a second call within the same second finds now
                    // taken and returns now-1 if that is free.
                    f = _receiptno2.Contains(t);
                    //他にそのレシートNoがないか検索して、あったら1秒前にしてもう一度
                    if (f)
                    {
                        t--;
                        i++;
                        // After more than 100 steps down, the search jumps to just below the known
                        // minimum.
                        if (i > 100)
                        {
                            t = _receiptno2min - 1;
                        }
                        // Below the minimum, _receiptno2 no longer covers every used number, so
                        // kakei is queried. Each probed value is added to the list and lowers the
                        // minimum until an unused one is found.
                        if (_receiptno2min > t)  //db有無
                        {
                            f = true;
                            do
                            {
                                var dt = GetTable("SELECT receipt FROM kakei WHERE receipt=" + t.ToString());
                                _receiptno2.Add(t);
                                _receiptno2min = t;
                                if (dt.Rows.Count > 0) t--;
                                else f = false;
                                dt.Dispose();
                            } while (f);
                        }
                    }
                    else
                    {
                        _receiptno2.Add(t);
                    }
                } while (f);
                return t;

            }
        }
        /// <summary>
        /// デビットカードまたはデビットブックの時に銀行コードを返す
        /// </summary>
        /// <param name="card">カード等のコード</param>
        /// <param name="d">毎月引落日</param>
        public int getCardBank(int card, DateTime d)
        {
            // bankTBL.bank2 of the card decides the result. A negative value gives -1 and 0 gives
            // 0. A positive value leads to the cardbank link in effect on d.
            int i = (int)DBExec("SELECT bank2 FROM bankTBL WHERE bank=" + card.ToString());
            if (i < 0) return -1;
            else if (i == 0) return 0;
            else
            {
                int k = (int)DBExec("SELECT TOP 1 bank FROM cardbank WHERE card=" + card.ToString()
                            + " AND xday<=" + d.ToOADate().ToString() + " ORDER BY xday DESC");
                // When no link starts on or before d, the earliest link is used instead.
                if (k == 0)
                {
                    k = (int)DBExec("SELECT TOP 1 bank FROM cardbank WHERE card=" + card.ToString() + " ORDER BY xday");
                }
                return k;
            }
        }
        /// <summary>
        /// 指定カード番号のテーブルを返す
        /// </summary>
        public DataTable getCardBankTable(int card)
        {
            var dt = GetTable("SELECT * FROM cardbank WHERE card=" + card.ToString() + " ORDER BY xday");
            // A nonzero card with no links gets one created. It points at the first account from
            // getBankList, starting on that account's startday, and is then reread.
            if (card != 0 && dt.Rows.Count == 0)  //登録されていないカードを探す
            {
                var bc = getBankList(itemBank.SelectBtype.BANK);
                if (bc.Length > 0)
                {
                    WriteCardBank(0, card, bc[0].startday, bc[0].bank);
                    dt = GetTable("SELECT * FROM cardbank WHERE card=" + card.ToString() + " ORDER BY xday");
                }
            }
            // ConvertDateColumn is given the stored xday day numbers and the name xdate.
            ConvertDateColumn(dt, "xday", "xdate");
            return dt;
        }
        /// <summary>
        /// cardbankに書き込み（新規と変更
        /// </summary>
        /// <param name="id">0は新規</param>
        /// <returns>id</returns>
        public int WriteCardBank(int id, int card, DateTime xdate, int bank)
        {
            // Card 0 is rejected: the arguments are written to the debug log, then an exception is
            // thrown.
            if (card == 0)
            {
                M10.WriteDebugLog("", "CardBank", "WriteCardBank", id.ToString() + "," + card.ToString() + "," + xdate.ToString() + "," + bank.ToString());
                throw new Exception("Card Data Error");
            }
            // The arguments are the id filter, the insert for a new row, the SET list for an
            // existing one and the id column whose value is returned.
            var i = (int)setData1Record("cardbank", "id=" + id.ToString(),
                "INSERT INTO cardbank (card,xday,bank) VALUES (" + card.ToString() + "," + xdate.ToOADate().ToString() + "," + bank.ToString() + ")",
                "xday=" + xdate.ToOADate().ToString() + ",bank=" + bank.ToString(), "id");
            return i;
        }

        public bool ExistCardKakei(int card, DateTime cday)
        {
            // An entry counts when it was made on the card itself before cday, or when it is a
            // charge entry whose utiwake text names this card.
            var str = "SELECT TOP 1 * FROM kakei WHERE kakei.cday<" + cday.ToOADate().ToString() + " AND (kakei.bank="
                + card.ToString() + " OR (kakei.komoku=" + getChargeKomoku().ToString() + " AND kakei.utiwake='"
                + card.ToString() + "'))";
            var dt = GetTable(str);
            bool f = dt.Rows.Count > 0;
            dt.Dispose();
            return f;
        }

        public DataTable getCardBankOnBankTable(int bank)
        {
            var dt = GetTable("SELECT * FROM cardbank WHERE bank=" + bank.ToString() + " ORDER BY xday");
            ConvertDateColumn(dt, "xday", "xdate");
            return dt;
        }

        /// <summary>
        /// 口座が引落し口座になっているカード番号を配列で返す
        /// </summary>
        public int[] getCardBankOnLastBankTable(int bank)
        {
            var dt = GetTable("SELECT * FROM cardbank WHERE bank=" + bank.ToString());
            int[] ret = new int[] { };
            // For every link row to this bank, the card's links are read newest first. The card is
            // included only if its newest link points here. A card linked to this bank in several
            // rows is appended once per row.
            foreach (DataRow t in dt.Rows)
            {
                var dt2 = GetTable("SELECT * FROM cardbank WHERE card=" + t["card"]?.ToString() + " ORDER BY xday desc");
                if ((int)dt2.Rows[0]["bank"] == bank)
                {
                    Array.Resize(ref ret, ret.Length + 1);
                    ret[ret.Length - 1] = (int)t["card"];
                }
            }
            return ret;
        }
        /// <summary>
        /// 指定された期間から外れる記録を修正する
        /// </summary>
        public bool CardBankRecalc(int card)
        {
            var result = false;  //正常
            try
            {
                //期間一時テーブルを作成
                //テーブルが無い、または、idが無いとき作り直す
                var b = false;
                DataTable dt;
                // The scratch table _cardRange is rebuilt when it is missing or lacks an id
                // column, and emptied before each use.
                if (!CheckTableExists("_cardRange")) b = true;
                else
                {
                    var dr = GetColumnSchema("_cardRange", "id");
                    if (dr == null)
                    {
                        b = true;
                        DropTable("_cardRange");
                    }
                }
                if (b) DBExec("CREATE TABLE _cardRange " +
                        "([id] AUTOINCREMENT CONSTRAINT PRIMARYKEY PRIMARY KEY, [st] LONG, [ed] LONG, [bank] LONG)");
                DBExec("DELETE [_cardRange].* FROM _cardRange;");
                DBExec("INSERT INTO _cardRange ( st, ed, bank ) SELECT xday AS st, xday AS ed, bank FROM cardbank WHERE card="
                     + card.ToString() + " ORDER BY xday");
                dt = GetTable("SELECT * FROM _cardRange");
                //期間テーブルの[ed]を一つずらす
                if (dt.Rows.Count > 0)
                {
                    int ed = 99999;
                    // Walking from the last link backwards, each range ends the day before the
                    // next one starts, and the last ends at 99999. Links on day numbers 100 and
                    // 200 give ranges 100–199 and 200–99999.
                    for (int i = dt.Rows.Count - 1; i >= 0; i--)
                    {
                        dt.Rows[i]["ed"] = ed;
                        ed = (int)dt.Rows[i]["st"] - 1;
                    }
                    UpdateDataTable(dt, "_cardRange");

                    //引き落とし口座の検査
                    var str = "SELECT kakei.ID, kakei.bank2, [_cardRange].bank FROM kakei, _cardRange "
                            + "Where kakei.cday>=[st] And kakei.cday<=[ed] And kakei.bank=" + card.ToString();
                    dt = GetTable(str);
                    foreach (DataRow t in dt.Rows)
                    {
                        // A mismatched entry is taken out of the totals, given the range's account
                        // and posted again.
                        if (!Equals(t["bank2"], t["bank"]))  //カード引き落とし口座テーブルのbank口座と、指定日を含むbankの口座が異なったら
                        {
                            CalcSubtotal((int)t["id"], -1);
                            var k = getKakei((int)t["id"]);
                            k.bank2 = (int)t["bank"];
                            WriteKakei(k);
                            CalcSubtotal(k.id, 1);
                        }
                    }

                    //精算時の引き落とし口座の検査
                    var charge = getChargeKomoku();
                    // Charge entries name the card in utiwake and keep the paying account in
                    // bank3, which is checked the same way.
                    str = "SELECT kakei.ID, kakei.bank3, [_cardRange].bank FROM kakei, _cardRange "
                         + "Where kakei.cday>=[st] And kakei.cday<=[ed] And kakei.utiwake='"
                         + card.ToString() + "' AND komoku=" + charge.ToString();
                    dt = GetTable(str);
                    foreach (DataRow t in dt.Rows)
                    {
                        if (!Equals(t["bank3"], t["bank"]))  //カード引き落とし口座テーブルのbank口座と、指定日を含むbankの口座が異なったら
                        {
                            CalcSubtotal((int)t["id"], -1);
                            var k = getKakei((int)t["id"]);
                            k.bank3 = (int)t["bank"];
                            WriteKakei(k);
                            CalcSubtotal(k.id, 1);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception ends the recalculation and returns true. false means it ran to the
                // end.
                result = true;  //result
            }
            return result;
        }

        /// <summary>
        /// 指定期間での引き落とし予定一覧
        /// </summary>
        public DataTable getBankCard(DateTime sdt, DateTime edt, int bank)
        {
            // Selects rows from bankcard whose cday falls in the half-open range sdt to edt.
            var dt = GetTable("SELECT * FROM bankcard WHERE ((kakei.bank2 = "
                + bank.ToString() + ") ) And (cday >= " + sdt.ToOADate().ToString() + " And cday < " + edt.ToOADate().ToString() + ")");
            ConvertDateColumn(dt,"","");
            return dt;
        }
        /// <summary>
        /// 未入力を開いた時に最初に探す項目
        /// </summary>
        public int getIncomeKomoku1()
        {
            // Returns the first income item (ctype 0) in display order. getOutGoKomoku1 does the
            // same for ctype 1.
            return GetTableValue("SELECT TOP 1 komoku FROM komokuTBL WHERE ctype=0 ORDER BY dsprow");
        }
        public int getOutGoKomoku1()
        {
            return GetTableValue("SELECT TOP 1 komoku FROM komokuTBL WHERE ctype=1 ORDER BY dsprow");
        }
        public int getBankOutKomoku()
        {
            // ctype 2 and 3 are the two transfer items that CalcSubtotal posts between cash and a
            // bank.
            return GetTableValue("SELECT komoku FROM komokuTBL WHERE ctype=2");
        }
        public int getBankInKomoku()
        {
            return GetTableValue("SELECT komoku FROM komokuTBL WHERE ctype=3");
        }

        public int getMoveKomoku()
        {
            // A negative _moveKomoku means not yet loaded. The ctype 4 item is queried once and
            // cached.
            if (_moveKomoku < 0)
                _moveKomoku = GetTableValue("SELECT komoku FROM komokuTBL WHERE ctype=4");
            return _moveKomoku;
        }
    }

}
