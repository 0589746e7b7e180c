/*
 * Imports a household ledger data folder into this database: item and sub-item definitions, ledger
 * records, plan amounts, diary entries and day marks, gift records and an asset list. After the
 * imports it trims the item list and opens a recalculation form. import_mom1 runs the steps in a
 * fixed order. mom1komoku_import fills kinp, which maps the folder's item numbers to komoku ids,
 * and mom1data_import then uses it to tag records and plan entries. mom1komoku_import and
 * mom1komoku_diet each save the plan rows of calc into _calcYosan by komoku id and rebuild calc
 * from it afterwards, so plan amounts follow their item even when dsprow numbers change.
 * set_defkomokuS separately rebuilds the item master from a komoku.txt text source.
 */
namespace mom10
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;


    //************************************************************************************************
    //	データベースクラス
    //************************************************************************************************
    public partial class M10data
    {
        /// <summary>
        /// mom expensesの項目マスターを取り込む
        /// </summary>
        private void mom1komoku_import(string dpath)
        {
            //２ヶ月以降のcalcデータを計画表向けに_calcYosan入れる
            if (CheckTableExists("_calcYosan"))
            {
                // Dropped first because SELECT ... INTO cannot create a table that already exists.
                DBExec("DROP TABLE _calcYosan", 0);
            }
            // Saves the plan rows of calc (mmode 2 or 6) together with the komoku id of their row.
            // Adding items below can shift dsprow values, so calc is rebuilt from this copy at the
            // end by komoku id.
            DBExec("SELECT calc.*, komokuTBL.komoku INTO _calcYosan FROM calc INNER JOIN komokuTBL " +
                              "ON calc.dsprow = komokuTBL.dsprow WHERE ((calc.mmode=2 Or calc.mmode=6));", 0);

            //収支項目の取り込み
            kinp = new Dictionary<int, int>();
            StreamReader dins = new StreamReader(dpath + "mom.def", Encoding.GetEncoding("shift_jis"));
            string stemp;
            // The definition file has a fixed layout: the first 49 lines are not used here, and
            // the lines after them give the start date, a day value, one unused line and a number
            // that is advanced below.
            for (int i = 1; i <= 49; i++)
            {
                dins.ReadLine();
            }

            DateTime sday = DateTime.Parse(dins.ReadLine());
            int cday = int.Parse(dins.ReadLine());
            stemp = dins.ReadLine();
            int sno = int.Parse(dins.ReadLine());
            // The stored number moves on by one and wraps after 28: 5 becomes 6, while 28 becomes
            // 29 and then 1.
            sno++;
            if (sno > 28)
            {
                sno = 1;
            }
            mom1startday_update(sday, cday, sno);  //計算開始日の入力

            stemp = dins.ReadLine();
            int no = int.Parse(dins.ReadLine());  //収入科目
            // Income items are keyed in kinp by their zero-based position (0, 1, 2 ...), and the
            // sub-item list for position n is read from name<n>.lst, so the first item uses
            // name0.lst.
            for (int i = 1; i <= no; i++)
            {
                stemp = dins.ReadLine();
                // A name equal to one of these four headings gets a leading ！ so it does not match
                // the built-in heading rows; for example 支出 is stored as ！支出.
                if (stemp == "収入" || stemp == "支出" || stemp == "口座" || stemp == "口座振替")
                {
                    stemp = "！" + stemp;
                }
                // Only top-level items (komoku2=0) are matched, so an existing item with the same
                // name is reused rather than added again.
                DataTable ctmp = GetTable("SELECT * FROM komokuTBL WHERE komokuname=" + SafeSQLStr(stemp) + " AND komoku2=0");
                int code;
                // When no item matches, dsprow_changeup adds one and its return value is used as
                // the komoku id. The arguments 9 and 0 used here differ from the 16 and 1 used in
                // the expense loop.
                if (ctmp.Rows.Count == 0)
                {
                    //無ければ追加
                    code = dsprow_changeup(9, stemp, 0, 0);
                }
                else
                {
                    code = (int)ctmp.Rows[0]["komoku"];
                }
                //枠名を保存する
                kinp.Add(i - 1, code);
                //内訳の設定があるか
                if (File.Exists(dpath + "name" + (i - 1).ToString() + ".lst"))
                {
                    // Each non-blank, trimmed line of the list is a sub-item name under this item.
                    StreamReader uName = new StreamReader(dpath + "name" + (i - 1).ToString() + ".lst", Encoding.GetEncoding("shift_jis"));
                    while (!uName.EndOfStream)
                    {
                        stemp = uName.ReadLine().Trim();
                        if (stemp != "")
                        {
                            // A sub-item already present under this komoku with the same name is
                            // skipped, so importing the same folder twice does not repeat it.
                            DataTable itmp = GetTable("SELECT * FROM utiwake WHERE komoku=" + code.ToString() + "  AND utiwakename=" + SafeSQLStr(stemp));
                            if (itmp.Rows.Count == 0)
                            {
                                //無ければ追加
                                itmp = GetTable("SELECT * FROM utiwake WHERE komoku=" + code.ToString() + " ORDER BY id DESC");
                                // The new id is one more than the highest id under this komoku, or
                                // 1 for the first one. With ids 1 and 3 present, the rows come
                                // back as 3 then 1, and the new id is 4.
                                int no2;
                                if (itmp.Rows.Count == 0)
                                {
                                    no2 = 1;
                                }
                                else
                                {
                                    no2 = (int)itmp.Rows[0]["id"] + 1;
                                }
                                // The row is added to the table just queried so that it has the
                                // utiwake columns.
                                DataRow dr = itmp.NewRow();
                                dr["id"] = no2;
                                dr["utiwakename"] = stemp;
                                dr["komoku"] = code;
                                dr["calc"] = true;
                                itmp.Rows.Add(dr);
                                // After the utiwake row is saved, dsprow_changeup is called with
                                // the parent code so the sub-item also gets a display row.
                                UpdateDataTable(itmp, "utiwake");

                                //dsprowの内訳の追加
                                dsprow_changeup(9, stemp, code, 0);
                            }
                        }
                    }
                    uName.Close();
                }

            }
            // Expense items follow at once and are read the same way, except that names are
            // trimmed. They are stored in kinp under 100 plus their position (100, 101 ...) and
            // use name100.lst, name101.lst and so on.
            no = int.Parse(dins.ReadLine()); //支出科目
            for (int i = 1; i <= no; i++)
            {
                stemp = dins.ReadLine().Trim();
                if (stemp == "収入" || stemp == "支出" || stemp == "口座" || stemp == "口座振替")
                {
                    stemp = "！" + stemp;
                }
                DataTable ctmp = GetTable("SELECT * FROM komokuTBL WHERE komokuname=" + SafeSQLStr(stemp) + " AND komoku2=0");
                int code;
                if (ctmp.Rows.Count == 0)
                {
                    //無ければ追加
                    code = dsprow_changeup(16, stemp, 0, 1);
                }
                else
                {
                    code = (int)ctmp.Rows[0]["komoku"];
                }
                //枠名を保存する
                kinp.Add(i - 1 + 100, code);

                //内訳の設定があるか
                if (File.Exists(dpath + "name" + (i - 1 + 100).ToString() + ".lst"))
                {
                    StreamReader uName = new StreamReader(dpath + "name" + (i - 1 + 100).ToString() + ".lst", Encoding.GetEncoding("shift_jis"));
                    while (!uName.EndOfStream)
                    {
                        stemp = uName.ReadLine().Trim();
                        if (stemp != "")
                        {
                            // Same sub-item handling as in the income loop, using the expense
                            // item's code.
                            DataTable itmp = GetTable("SELECT * FROM utiwake WHERE komoku=" + code.ToString() + "  AND utiwakename=" + SafeSQLStr(stemp));
                            if (itmp.Rows.Count == 0)
                            {
                                //無ければ追加
                                itmp = GetTable("SELECT * FROM utiwake WHERE komoku=" + code.ToString() + " ORDER BY id DESC");
                                int no2;
                                if (itmp.Rows.Count == 0)
                                {
                                    no2 = 1;
                                }
                                else
                                {
                                    no2 = (int)itmp.Rows[0]["id"] + 1;
                                }
                                DataRow dr = itmp.NewRow();
                                dr["id"] = no2;
                                dr["utiwakename"] = stemp;
                                dr["komoku"] = code;
                                dr["calc"] = true;
                                itmp.Rows.Add(dr);
                                UpdateDataTable(itmp, "utiwake");

                                //dsprowの内訳の追加
                                dsprow_changeup(16, stemp, code, 1);
                            }
                        }
                    }
                    uName.Close();
                }
            }
            dins.Close();

            //2005/5/19追加　科目IDから表行数を読み込む
            DBExec("DELETE ALL calc.* from calc;", 0);
            // calc was emptied just before. Each saved plan row is reinserted with the dsprow its
            // komoku has now. Because of the LEFT JOIN, a saved row whose komoku has no komokuTBL
            // row is still inserted, with a null dsprow.
            DBExec("INSERT INTO calc ( cday, [Money], mmode, dsprow )  SELECT [_calcYosan].cday, [_calcYosan].Money, [_calcYosan].mmode, komokuTBL.dsprow FROM _calcYosan " +
                              "LEFT JOIN komokuTBL ON [_calcYosan].komoku = komokuTBL.komoku;", 0);

        }


        /// <summary>
        /// mom expensesの出納データを取り込む
        /// </summary>
        private void mom1data_import(string dpath)
        {
            // Id of the account row with bank2=-1. Records whose account number is 0 are booked to
            // it.
            int fbank = GetTableValue("SELECT bank FROM bankTBL WHERE bank2=-1");  //現金のＩＤ

            // Every mom*.dat file in the folder is read. Each file starts with a record count,
            // followed by six lines per record: date, item number, sub-item, amount, memo and
            // account number.
            foreach (string fs in Directory.GetFiles(dpath, "mom*.dat"))
            {
                StreamReader dins = new StreamReader(fs, Encoding.GetEncoding("shift_jis"));
                int no = int.Parse(dins.ReadLine());
                for (int i = 1; i <= no; i++)
                {
                    // If a file is shorter than its count, the loop ends early instead of reading
                    // past the end.
                    if (dins.EndOfStream) break;
                    DateTime idate = DateTime.Parse(dins.ReadLine());  //入金日
                    // The file holds only one date, so the deposit and withdrawal dates are the
                    // same.
                    DateTime cdate = idate;//出金日
                    int kmk = -1;
                    int kno = int.Parse(dins.ReadLine());
                    // An item number missing from kinp sets kmk to -1. The record's remaining
                    // lines are still read, so the next record starts on the right line, but
                    // nothing is stored for this one.
                    if (!kinp.TryGetValue(kno, out kmk))
                    {
                        kmk = -1;
                    }
                    string utiwake = dins.ReadLine();  //内訳
                    int money = int.Parse(dins.ReadLine());
                    string s = dins.ReadLine(); //備考
                    int bank = int.Parse(dins.ReadLine());
                    int fs2 = fbank;
                    int bank2 = 0;
                    // Account number 0 keeps the fbank id. Any other number is translated through
                    // binp, whose indexer throws for a number it does not hold.
                    if (bank != 0)
                    {
                        fs2 = binp[bank];
                        bank2 = 0;
                    }
                    if (kmk >= 0)
                    {
                        //テーブル取得
                        DataTable ts = getKakeiTable(-1);

                        //レコードの追加
                        DataRow dr = ts.NewRow();
                        // Each record gets its own getKakeiTable and UpdateDataTable call, so rows
                        // are saved one at a time. price equals money with quantity 1, and
                        // MakeReceiptNo supplies a receipt number for each row.
                        dr["idate"] = idate;
                        dr["cdate"] = cdate;
                        dr["komoku"] = kmk;
                        dr["utiwake"] = utiwake;
                        dr["money"] = money;
                        dr["memo"] = s;
                        dr["bank"] = fs2;
                        dr["bank2"] = bank2;
                        dr["bank3"] = 0;
                        dr["shop"] = "";
                        dr["appid"] = 1;
                        dr["modifyday"] = DateTime.Now;
                        dr["price"] = money;
                        dr["quantity"] = 1;
                        dr["comment"] = "";
                        dr["receipt"] = MakeReceiptNo();

                        ts.Rows.Add(dr);
                        //テーブル更新
                        UpdateDataTable(ts, "kakei");
                    }
                }
                dins.Close();
            }

            //予定データの変換  単純に記録されていない項目を埋める
            foreach (string fs3 in Directory.GetFiles(dpath, "mom*.ysn"))
            {
                // Plan files hold three lines per entry (date, item number, amount) and no count
                // line, so they are read to the end of the file. Unlike the .dat records, an item
                // number missing from kinp throws from the indexer.
                StreamReader dins2 = new StreamReader(fs3, Encoding.GetEncoding("shift_jis"));
                while (!dins2.EndOfStream)
                {
                    DateTime cdate = DateTime.Parse(dins2.ReadLine());  //年月日
                    int kmk = kinp[int.Parse(dins2.ReadLine())];
                    int money = int.Parse(dins2.ReadLine());  //金額

                    // The plan amount is stored against the item's current display row.
                    int dsprow = GetTableValue("SELECT dsprow FROM komokuTBL WHERE komoku=" + kmk.ToString());
                    // calc rows are matched on cday and dsprow. cday is stored as an OLE
                    // Automation date number, so 1 March 2005 is 38412.
                    DataTable ks = GetTable("SELECT * FROM calc WHERE cday=" + cdate.ToOADate().ToString() + " AND  dsprow=" + dsprow.ToString());
                    DataRow dr;
                    // If there is no row for that day and display row, a new one is made with
                    // mmode 2. An existing row keeps its mmode and only gets a new amount, so a
                    // later entry for the same day and item replaces an earlier one.
                    if (ks.Rows.Count == 0)
                    {
                        dr = ks.NewRow();
                        dr["cday"] = cdate.ToOADate();
                        dr["mmode"] = 2;
                        dr["dsprow"] = dsprow;
                        ks.Rows.Add(dr);
                    }
                    else
                    {
                        dr = ks.Rows[0];
                    }
                    dr["money"] = money;
                    UpdateDataTable(ks, "calc");
                }
                dins2.Close();
            }
        }

        /// <summary>
        /// mom expensesの日記データを取り込む
        /// </summary>
        private void mom1diary_import(string dpath)
        {
            //日記
            foreach (string fs in Directory.GetFiles(dpath, "*.dia"))
            {
                // Each .dia file holds one diary day: date, title, weather flag, weather code,
                // temperature flag, temperature, then the body text to the end of the file.
                StreamReader dins = new StreamReader(fs, Encoding.GetEncoding("shift_jis"));
                if (!dins.EndOfStream)
                {
                    DateTime day = DateTime.Parse(dins.ReadLine());  //日時
                    DataTable diary = GetTable("SELECT * FROM diary WHERE [date]=" + day.ToOADate().ToString());
                    DataRow dr;
                    DialogResult ok = DialogResult.Yes;
                    // If a row already exists for that date, the user is asked whether to
                    // overwrite it. Answering No leaves the row as it is and the rest of the file
                    // unread.
                    if (diary.Rows.Count == 0)
                    {
                        //新規入力
                        dr = diary.NewRow();
                        dr["date"] = day.ToOADate();
                        diary.Rows.Add(dr);
                    }
                    else
                    {
                        ok = MsgBox(day.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "\n同じ日付の日記があります。\n上書きしますか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                               SoundItem.Talk_上書きするけど);
                        dr = diary.Rows[0];
                    }
                    string fc;
                    if (ok == DialogResult.Yes)
                    {
                        string title = dins.ReadLine();  //題名
                        int ent = int.Parse(dins.ReadLine()); //天気
                        int tn = int.Parse(dins.ReadLine());
                        // The weather code is remapped only when its flag is non-zero; otherwise
                        // -1 is stored. After subtracting 1, a code below 100 is multiplied by 101
                        // (5 → 4 → 404). A code of 100 or more loses 100 and then drops by ten if
                        // its tens digit is 1, or rises by ten otherwise: 113 → 112 → 12 → 2, and
                        // 125 → 124 → 24 → 34.
                        if (ent != 0)
                        {
                            tn -= 1;
                            if (tn >= 100)
                            {
                                tn -= 100;
                                if ((tn / 10) % 10 == 1)
                                {
                                    tn -= 10;
                                }
                                else
                                {
                                    tn += 10;
                                }
                            }
                            else
                            {
                                tn *= 101;
                            }
                            dr["tenki"] = tn;
                        }
                        else
                        {
                            dr["tenki"] = -1;
                        }
                        int ent2 = int.Parse(dins.ReadLine());  //気温
                        float t = float.Parse(dins.ReadLine());
                        // When the temperature flag is zero, -1000 is stored instead of a reading.
                        if (ent2 != 0)
                        {
                            dr["temp"] = t;
                        }
                        else
                        {
                            dr["temp"] = -1000;
                        }
                        fc = "";
                        while (!dins.EndOfStream)
                        {
                            // Every remaining line is appended with a trailing newline, so a body
                            // of lines a and b becomes a, newline, b, newline.
                            fc = fc + dins.ReadLine() + "\n";
                        }
                        dr["title"] = title;
                        dr["title2"] = "";
                        dr["memo"] = fc;

                        // Event marks and mood are reset to 0 on every new or overwritten day. The
                        // mark*.dat loop below runs later in this method, so its marks are applied
                        // after this reset.
                        dr["event1"] = 0;
                        dr["event2"] = 0;
                        dr["event3"] = 0;
                        dr["kibun"] = 0;

                        UpdateDataTable(diary, "diary");
                    }
                }
                dins.Close();
            }

            //記念日
            foreach (string fs in Directory.GetFiles(dpath, "mark*.dat"))
            {
                // A mark*.dat file holds one mark number per line for consecutive days of one
                // month, starting at day 1. The year and month come from the file name.
                StreamReader dins = new StreamReader(fs, Encoding.GetEncoding("shift_jis"));
                string name = Path.GetFileNameWithoutExtension(fs);
                // Characters 4 to 7 of the name are a two-digit year and a month, so mark0503
                // gives year 05 and month 03. Years above 50 go to the 1900s: 05 becomes 2005 and
                // 99 becomes 1999.
                int year = int.Parse(name.Substring(4, 2));
                int month = int.Parse(name.Substring(6, 2));
                int date = 1;
                if (year > 50)
                {
                    year = year + 1900;
                }
                else
                {
                    year = year + 2000;
                }
                while (!dins.EndOfStream)
                {
                    int mno = int.Parse(dins.ReadLine());  //マーク
                    // A negative mark skips that day, but date still advances, so the lines after
                    // it keep their days.
                    if (mno >= 0)
                    {
                        // A line past the last day of the month makes the DateTime constructor
                        // throw.
                        DateTime day = new DateTime(year, month, date);
                        DataTable diary = GetTable("SELECT * FROM diary WHERE [date]=" + day.ToOADate().ToString());
                        DataRow dr;
                        // A day with no diary row gets an empty entry, using the same no-weather
                        // (-1) and no-temperature (-1000) values as the .dia import.
                        if (diary.Rows.Count == 0)
                        {
                            //新規入力
                            dr = diary.NewRow();
                            dr["date"] = day.ToOADate();
                            dr["title"] = "";
                            dr["tenki"] = -1;
                            dr["temp"] = -1000;
                            dr["memo"] = "";
                            diary.Rows.Add(dr);
                        }
                        else
                        {
                            dr = diary.Rows[0];
                        }
                        // Marks are stored one higher, so mark 0 becomes event1 = 1, apart from
                        // the 0 the diary import writes when no event is set.
                        dr["event1"] = mno + 1;
                        dr["event2"] = 0;
                        dr["event3"] = 0;

                        UpdateDataTable(diary, "diary");
                    }
                    date++;
                }
                dins.Close();
            }
        }

        /// <summary>
        /// mom expensesの祝い金データを取り込む
        /// </summary>
        private void mom1gift_import(string dpath)
        {
            //手帳化
            DataTable ks = GetTable("SELECT * FROM notebook WHERE 1=0");
            // The 1=0 query returns no rows and only supplies the table passed to make_memotable.
            // make_memotable is called for notebooks 1 and 2 with these field lists, then once
            // more for each through the -3 overload with the four extra entries.
            string[] fld;
            fld = new string[] { "-贈答(送)", "3日付", "1氏名", "1事柄", "0品名", "5金額", "0備考", "1" };
            make_memotable(ks, 1, fld);  //送ったもの
            fld = new string[] { "-贈答(受)", "3日付", "1氏名", "1事柄", "0品名", "5金額", "0備考", "1" };
            make_memotable(ks, 2, fld);  //受取
            fld = new string[] { "-お祝い", "-お見舞い", "-お中元", "-お歳暮" };
            make_memotable(ks, 1, fld, -3);  //送ったもの
            fld = new string[] { "-お祝い", "-お見舞い", "-お中元", "-お歳暮" };
            make_memotable(ks, 2, fld, -3);  //受取

            // *.snd files go to notebook 1 and *.rcv files to notebook 2. sno (0 or 1) is also
            // kept in Col7.
            string[] sendtype = new string[] { "*.snd", "*.rcv" };
            for (int sno = 0; sno < 2; sno++)
            {
                foreach (string fs in Directory.GetFiles(dpath, sendtype[sno]))
                {
                    StreamReader dins;
                    string fc;
                    dins = new StreamReader(fs, Encoding.GetEncoding("shift_jis"));

                    // Each file starts with a record count, followed by five lines per record.
                    // Col6 has no line in the file and is left blank.
                    int no = int.Parse(dins.ReadLine());  //データ件数
                    // The 1=0 filter gives an empty table with the notebook's columns. All of this
                    // file's rows are added to it before a single WriteNoteData call.
                    DataTable mdat = GetNoteData(1 + sno, 0, "1=0");
                    for (int i = 1; i <= no; i++)
                    {
                        if (dins.EndOfStream) break;
                        DataRow dr = mdat.NewRow();
                        dr["Note"] = 1 + sno;

                        fc = dins.ReadLine();  //日付
                        // Dates are stored as yyyyMMdd text, so 1 March 2005 becomes 20050301.
                        dr["Col1"] = DateTime.Parse(fc).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                        dr["Col2"] = dins.ReadLine();  //名前
                        dr["Col3"] = dins.ReadLine();  //事柄
                        dr["Col4"] = dins.ReadLine();  //品名
                        dr["Col5"] = int.Parse(dins.ReadLine());  //金額
                        dr["Col6"] = "";  //備考

                        dr["Col7"] = sno;

                        mdat.Rows.Add(dr);
                    }
                    WriteNoteData(mdat);
                    dins.Close();
                }
            }
        }

        /// <summary>
        /// mom expensesの財産データを取り込む
        /// </summary>
        private void mom1zaisan_import(string dpath)
        {
            // If zaisan.lst is missing nothing is done, not even the notebook setup.
            if (File.Exists(dpath + "zaisan.lst"))
            {
                //手帳化
                DataTable ks = GetTable("SELECT * FROM notebook WHERE 1=0");
                string[] fld;
                fld = new string[] { "-財産", "0品名", "1保管場所", "3購入日", "7購入額", "7評価額", "0備考", "3" };
                make_memotable(ks, 3, fld);

                StreamReader dins = new StreamReader(dpath + "zaisan.lst", Encoding.GetEncoding("shift_jis"));

                // A count line, then six lines per asset: name, storage place, purchase date,
                // purchase price, valuation and memo. Both amounts are parsed as long.
                int no = int.Parse(dins.ReadLine());  //件数
                DataTable ecds = GetNoteData(3, 0, "1=0");
                for (int i = 1; i <= no; i++)
                {
                    if (dins.EndOfStream) break;
                    DataRow dr = ecds.NewRow();
                    dr["Note"] = 3;
                    dr["Col1"] = dins.ReadLine();  //品名
                    dr["Col2"] = dins.ReadLine(); //保管場所
                    dr["Col3"] = DateTime.Parse(dins.ReadLine()).ToString("yyyyMMdd", CultureInfo.InvariantCulture); //購入日
                    dr["Col4"] = long.Parse(dins.ReadLine());  //購入額
                    dr["Col5"] = long.Parse(dins.ReadLine()); //評価額
                    dr["Col6"] = dins.ReadLine();  //備考

                    ecds.Rows.Add(dr);
                }
                WriteNoteData(ecds);

                dins.Close();
            }
        }

        /// <summary>
        /// 計画表項目の削減
        /// </summary>
        private void mom1komoku_diet(string dpath)
        {
            //２ヶ月以降のcalcデータを計画表向けに_calcYosan入れる
            DBExec("DROP TABLE _calcYosan", 0);
            // Unlike in mom1komoku_import, the drop above is not guarded, so _calcYosan must
            // already exist. That holds when this runs after mom1komoku_import, as import_mom1
            // orders it.
            DBExec("SELECT calc.*, komokuTBL.komoku INTO _calcYosan FROM calc INNER JOIN komokuTBL " +
                               "ON calc.dsprow = komokuTBL.dsprow WHERE ((calc.mmode=2 Or calc.mmode=6));", 0);

            //内訳が多すぎるときは
            bool diet = false;
            // Checks ctype 0 and ctype 1 separately. The limit on top-level items is
            // UtiwakeMaxLength for ctype 0 and ten more for ctype 1.
            for (int i = 0; i <= 1; i++)
            {
                if ((int)GetTableValue("SELECT DISTINCTROW Count(*) AS komokusum, komokuTBL.ctype, komokuTBL.komoku2 " +
                    "From komokuTBL GROUP BY komokuTBL.ctype, komokuTBL.komoku2 HAVING ((komokuTBL.ctype=" + i.ToString() + ") " +
                           " AND (komokuTBL.komoku2=0));") > UtiwakeMaxLength + i * 10)
                {
                    // Only a ctype over its limit has its top-level items deleted, and only those
                    // with no kakei rows. Items that any record uses stay, so the count can remain
                    // above the limit.
                    diet = true;
                    //カケイのデータの参照しないものを削除する（マスタから）
                    foreach (DataRow kr in GetTable("SELECT komokuTBL.komoku,COUNT(kakei.komoku) FROM komokuTBL LEFT JOIN kakei On komokuTBL.komoku=kakei.komoku " +
                                         "WHERE ctype=" + i.ToString() + " AND komoku2=0 GROUP BY komokuTBL.komoku HAVING COUNT(kakei.komoku)=0").Rows)
                    {
                        DBExec("DELETE FROM komokuTBL WHERE komoku=" + kr["komoku"]?.ToString(), 0);
                    }
                }
            }
            if (diet)
            {
                //dsprowの振り直し
                DataTable ks = GetTable("SELECT * FROM komokuTBL WHERE dsprow>1 ORDER BY dsprow");
                // Rows with dsprow above 1 are renumbered in their current order, starting at 2
                // with no gaps: rows at 2, 5 and 9 become 2, 3 and 4.
                int k = 0;
                int i = 2;
                while (k < ks.Rows.Count)
                {
                    ks.Rows[k]["dsprow"] = i;
                    k++;
                    i++;
                }
                UpdateDataTable(ks, "komokuTBL");
                ks.Dispose();
                MsgBox("費目数が多過ぎるので未使用の費目を削除しました", MessageBoxButtons.OK, MessageBoxIcon.Information,
                               SoundItem.Talk_おしらせだよ);
            }

            //2005/5/19追加　科目IDから表行数を読み込む
            DBExec("DELETE ALL calc.* from calc;", 0);
            // Plan rows of a deleted item have no komokuTBL match and are reinserted with a null
            // dsprow. All other rows get their renumbered display row.
            DBExec("INSERT INTO calc ( cday, [Money], mmode, dsprow )  SELECT [_calcYosan].cday, [_calcYosan].Money, [_calcYosan].mmode, komokuTBL.dsprow FROM _calcYosan " +
                              "LEFT JOIN komokuTBL ON [_calcYosan].komoku = komokuTBL.komoku;", 0);
        }

        /// <summary>
        /// mom expensesのデータ取り込みメインルーチン
        /// </summary>
        public bool import_mom1(string dpath)
        {
            // The order matters. The item import must run before the record and plan import, which
            // reads kinp. The diet step runs after the item import because it drops the _calcYosan
            // table that the item import left behind.
            try
            {
                writeDef("YearTop", "1");
                mom1bank_import(dpath);  //銀行口座情報の取り込み

                mom1komoku_import(dpath);  //項目情報の取り込み

                mom1data_import(dpath);   //収支データの取り込み

                mom1diary_import(dpath);   //日記データの取り込み
                mom1gift_import(dpath);    //祝い金データの取り込み
                mom1zaisan_import(dpath);   //財産データの取り込み
                mom1komoku_diet(dpath);    //計画表項目のダイエット

                writeDef("Memo4", "0");
                make_memo4();   //財産目録ダイアログ初期化（最後の方でやる）

                repair_komoku();  //費目構成を直す

                data_conv5();   //カードのデータを変換する

                //引落依頼、引落のデータを生成する
                frmRecalc rc = new frmRecalc();
                // The recalculation form is modal, so this method returns only after the form
                // closes.
                rc.ShowDialog(Form.ActiveForm);
                rc.Dispose();

                return true;
            }
            catch (Exception)
            {
                // Any exception from any step ends the import with false. Steps that already ran
                // are not undone here.
                return false;
            }
        }

        /// <summary>
        /// はじめから既定値を与える(mom5～)
        /// </summary>
        private void set_defkomokuS(string csvconnstr)
        {
            //テーブルこんとろーるから抜く
            DBExec("DELETE * FROM komokuTBL;", 0);
            // Setup entries whose item starts with M_ are removed. In the Like pattern, [_]
            // matches a literal underscore.
            DBExec("DELETE * FROM utiwakeTBL;", 0);
            DBExec("DELETE * FROM setup WHERE item Like 'M[_]%'", 0);

            // komoku.txt is read through the text source named by csvconnstr into a temporary
            // txtimport table, which is dropped again at the end.
            DBExec("SELECT * INTO txtimport FROM [" + csvconnstr + "].komoku.txt", 0);

            // Null 内訳 values become '' so that each row falls into exactly one of the two queries
            // below: item rows with an empty 内訳 and sub-item rows with one.
            DBExec("UPDATE txtimport SET txtimport.内訳='' WHERE txtimport.内訳 is NUll", 0);
            //読み込んだもの
            string s1 = "SELECT * FROM txtimport WHERE 内訳='' ";
            string s2 = "SELECT * FROM txtimport WHERE 内訳<>'' ";

            //計算表の内容
            int sno = 1;
            //収入
            AddKomoku("収入", 0, itemKomoku.Ctype.SUBIN, sno++, 0);
            //開始ｎｏ
            writeDef("M_" + sno.ToString(), "-1");
            // sno is the running display row across every AddKomoku call. The 収入 heading takes row
            // 1, M_2 is written with -1, and the income items then start at row 2.
            foreach (DataRow dr in GetTable(s1 + " AND 項目分類='収入' ORDER BY 表示順").Rows)
            {
                string s3 = dr["項目"].ToString();
                // Each item's sub-items follow it directly in display order and are numbered 1, 2
                // ... under it. Each one is added with AddKomoku and also registered with
                // AddUtiwake. With two items of one sub-item each, the rows run: item 2, sub 3,
                // item 4, sub 5.
                int kno = AddKomoku(s3, 0, itemKomoku.Ctype.INCOME, sno++, 0);
                DataTable dr2 = GetTable(s2 + " AND 項目=" + SafeSQLStr(s3) + " ORDER BY 表示順");
                int nno2 = 1;
                foreach (DataRow dr3 in dr2.Rows)
                {
                    string s4 = dr3["内訳"].ToString();
                    AddKomoku(s4, kno, itemKomoku.Ctype.INCOME, sno++, nno2);
                    //今回は収入にも内訳を使う
                    AddUtiwake(s4, nno2, kno, true);
                    nno2++;
                }
            }
            //支出
            AddKomoku("支出", 0, itemKomoku.Ctype.SUBOUT, sno++, 0);
            // The 支出 heading takes the next row, and the row after it is recorded the same way
            // under M_<row>.
            writeDef("M_" + sno.ToString(), "-1");
            foreach (DataRow dr in GetTable(s1 + " AND 項目分類='支出' ORDER BY 表示順").Rows)
            {
                string s3 = dr["項目"].ToString();
                int kno = AddKomoku(s3, 0, itemKomoku.Ctype.EXPENSE, sno++, 0);
                DataTable dr2 = GetTable(s2 + " AND 項目=" + SafeSQLStr(s3) + " ORDER BY 表示順");
                int nno2 = 1;
                foreach (DataRow dr3 in dr2.Rows)
                {
                    string s4 = dr3["内訳"].ToString();
                    AddKomoku(s4, kno, itemKomoku.Ctype.EXPENSE, sno++, nno2);
                    AddUtiwake(s4, nno2, kno, true);
                    nno2++;
                }
            }
            //口座一覧
            AddKomoku("口座", 0, itemKomoku.Ctype.SUBMOVE, sno++, 0);
            // Fixed account rows follow the expense items and end the list.
            AddKomoku("口座引出", 0, itemKomoku.Ctype.ACCOUT, sno++, 0);
            AddKomoku("口座預金", 0, itemKomoku.Ctype.ACCIN, sno++, 0);
            AddKomoku("口座振替", 0, itemKomoku.Ctype.ACCEX, sno++, 0);

            DBExec("DROP TABLE txtimport", 0);
        }

    }
}
