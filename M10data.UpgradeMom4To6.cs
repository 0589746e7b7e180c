/*
 * Brings an existing database up to a newer schema step by step and copies diary-side data in from
 * a second database file. make_table4, make5data and make6data each check for a missing table,
 * column or view, or for a column's size or type, before changing it, so work already done is
 * skipped on a later run. Each of them records its level with writeDef("DataType", ...).
 * make234data creates notebook definitions from an INI file through make_memo4 and the
 * make_memotable helpers, then rewrites diary, holiday and icon codes in data_conv5. make567data
 * drops and recreates the diary-side tables, and append56mdd fills tables of the same layout from
 * another file.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using C1.Win.C1Report;
using System.IO;

namespace mom10
{
    public partial class M10data : IDisposable
    {
		/// <summary>
		/// The size and type checks below index GetColumnSchema's result directly, while missing
		/// columns are tested against null. The tables and columns those checks read must therefore
		/// already exist, or the indexing fails.
		/// </summary>
		private void make_table4()
        {
            set_kana4olddata("hinmei", "memo");
            set_kana4olddata("shop", "shop");

            // キャッシュカード対応での修正
            if (!CheckTableExists("cardbank"))
            {
                DBExec("create table cardbank([id] AUTOINCREMENT, [card] Long, [xday] Long, [bank] Long); ", 0);
                // Adds one row for each bankTBL entry whose bank2 is positive. card gets that
                // entry's bank and bank gets its bank2. xday gets the startday of the bankTBL row
                // whose bank equals bank2, found through the self-join on bankTBL_1.
                DBExec("INSERT INTO cardbank ( card, xday, bank ) SELECT bankTBL.bank, bankTBL_1.startday, bankTBL.bank2 FROM bankTBL INNER JOIN bankTBL AS bankTBL_1 ON bankTBL.bank2 = bankTBL_1.bank WHERE (((bankTBL.bank2)>0));", 0);
            }
            if (GetColumnSchema("macrok", "st2") == null)
            {
                DBExec("ALTER TABLE macrok ADD COLUMN st2 Text(16)  DEFAULT '' NOT NULL", 0);
                // Repacks the stat bits. Bits 1 and 2 stay in place, bit 0 moves to bit 4, and bit
                // 3 and above are dropped. Example with stat=13: 13-8=5, 5\2=2, times 2 gives 4,
                // plus (13 Mod 2)*16=16, which gives 20. A second run would repack again, and the
                // test on st2 prevents that.
                DBExec("UPDATE macrok SET macrok.stat =  (([stat]-([stat]\\8)*8)\\2)*2+([stat] Mod 2)*16;", 0);
                DBExec("UPDATE macrok SET macrok.st2 = '1111111111110';", 0);  
            }
            // 日記の変更
            if (GetColumnSchema("diary", "event1") == null)
            {
                // The three event columns must exist before ConvertOldEventIcon writes mapped
                // codes into them.
                DBExec("ALTER TABLE diary ADD COLUMN event1 Integer DEFAULT 0 NOT NULL", 0);
                DBExec("ALTER TABLE diary ADD COLUMN event2 Integer DEFAULT 0 NOT NULL", 0);
                DBExec("ALTER TABLE diary ADD COLUMN event3 Integer DEFAULT 0 NOT NULL", 0);
                DBExec("ALTER TABLE diary ADD COLUMN title2 Text(40) DEFAULT '' NOT NULL", 0);
                // Must run before the drops below, because it reads the old events and Icon
                // columns.
                ConvertOldEventIcon();
                DBExec("UPDATE diary SET diary.Title=''  WHERE diary.Title is Null", 0);
                DBExec("UPDATE diary SET diary.Title2=''  WHERE diary.Title2 is Null", 0);
                DBExec("UPDATE diary SET diary.memo='' WHERE diary.memo is Null", 0);
                DBExec("UPDATE diary SET diary.temp=-200 WHERE diary.temp is Null", 0);
                DBExec("UPDATE diary SET diary.tenki=-1 WHERE diary.tenki is Null", 0);
                try
                {
                    // icon is dropped first. If that drop throws, the drop of events is not
                    // attempted.
                    DBExec("ALTER TABLE diary DROP COLUMN icon ", 0);
                    DBExec("ALTER TABLE diary DROP COLUMN events ", 0);
                }
                catch (Exception) { /*ここは落ちても関係ない */ }
            }
            // These run on every call, outside the column test, so NULL event values are set to 0
            // even after the columns already exist.
            DBExec("UPDATE diary SET diary.event1=0  WHERE diary.event1 is Null", 0);
            DBExec("UPDATE diary SET diary.event2=0  WHERE diary.event2 is Null", 0);
            DBExec("UPDATE diary SET diary.event3=0  WHERE diary.event3 is Null", 0);
            if (GetColumnSchema("diarycg", "cgdraw") == null)
            {
                DBExec("ALTER TABLE diarycg ADD COLUMN cgdraw LongBinary", 0);
                DBExec("ALTER TABLE diarycg ADD COLUMN cgmask LongBinary", 0);
            }
            if (!CheckTableExists("yearevent"))
            {
                // This layout has no CgExt or CgFile columns, unlike the one make567data creates.
                // append56mdd copies those two by name and ignores errors per field.
                DBExec("create table yearevent([date] Datetime, [cgdata] LongBinary, [cgdraw] LongBinary, [cgmask] LongBinary, [memo1] Text(80) NOT NULL, [icon1] Integer, [memo2] Text(80) NOT NULL, [icon2] Integer, [memo3] Text(80) NOT NULL,[icon3] Integer, [memo4] Text(80) NOT NULL, [icon4] Integer, [memo5] Text(80) NOT NULL, [icon5] Integer);", 0);
            }
            if (!CheckTableExists("holiday"))
            {
                DBExec("create table holiday([id] AUTOINCREMENT PRIMARY KEY, [mode] Integer, [fday] Datetime, [atweek] Integer,[weekno] Integer, [Title] Text(30)); ", 0);
            }
            if (!CheckTableExists("orgicon"))
            {
                DBExec("create table orgicon(iconno Integer, Title Text(20), cgdata LongBinary);", 0);
            }

            // メモ帳の変更
            if (GetColumnSchema("notedata", "Col11") == null)
            {
                // Adds Col11 through UtiwakeMaxLength. For example, a value of 20 would add ten
                // columns. The whole block is keyed on Col11, so it stops running once Col11
                // exists.
                for (int i = 11; i <= UtiwakeMaxLength; i++)
                {
                    DBExec("ALTER TABLE notedata ADD COLUMN Col" + i.ToString() + " Text(100) DEFAULT '' NOT NULL", 0);
                }
                for (int i = 1; i <= 10; i++)
                {
                    // Gives the first ten columns the same Text(100) size as the new ones.
                    DBExec("ALTER TABLE notedata ALTER COLUMN Col" + i.ToString() + " Text(100)", 0);
                }
            }

            //BUTTOMPRICELIST4
            if (!CheckViewExists("btmplist2"))
            {
                // The new view groups by memo, price, shop, utiwake and item name, taking the
                // latest iday and the Last comment. The old btmplist view is then dropped with
                // plain DBExec.
                CreateView("btmplist2", "SELECT DISTINCTROW btmp_price.memo, btmp_price.price, kakei.shop, Max(kakei.iday) AS iday, kakei.utiwake, komokuTBL.komokuname, komokuTBL.dsprow, Last(kakei.comment) AS comment2 FROM btmp_price INNER JOIN ((kakei LEFT JOIN receipt ON kakei.ID = receipt.kakei) INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) ON (btmp_price.price = kakei.price) AND (btmp_price.memo = kakei.memo) GROUP BY btmp_price.memo, btmp_price.price, kakei.shop, kakei.utiwake, komokuTBL.komokuname, komokuTBL.dsprow;");
                DBExec("DROP VIEW btmplist", 0);
            }
            if (!CheckViewExists("bottompricelist5"))
            {
                // Adds the kakei comment whose money and iday both match a bottompricelist4 row.
                CreateView("bottompricelist5", "SELECT bottompricelist4.*, kakei.comment AS comment2 FROM bottompricelist4 LEFT JOIN kakei ON (bottompricelist4.money = kakei.money) AND (bottompricelist4.iday = kakei.iday);");
            }
            // Only a komokuname size of exactly 16 counts as the old layout. Any other size skips
            // the whole widening block, including the utiwake columns in three tables.
            if ((int)GetColumnSchema("komokuTBL", "komokuname")["ColumnSize"] == 16)
            {
                DBExec("ALTER TABLE komokuTBL ALTER COLUMN komokuname text(20)", 0);
                DBExec("ALTER TABLE utiwakeTBL ALTER COLUMN utiwakename text(20)", 0);
                DBExec("ALTER TABLE kakei ALTER COLUMN utiwake text(20)", 0);
                DBExec("ALTER TABLE hinmei ALTER COLUMN utiwake text(20)", 0);
                // Only the two bankTBL changes are wrapped, so a failure there does not stop the
                // upgrade. The four changes above are not wrapped.
                try
                {
                    DBExec("ALTER TABLE bankTBL ALTER COLUMN bankname text(40)", 0); //MOM8
                    DBExec("ALTER TABLE bankTBL ALTER COLUMN bankname2 text(10)", 0);
                }
                catch (Exception) { }
            }
            // Checked separately from the komokuname test, so memo is widened whenever it is
            // shorter than 40.
            if ((int)GetColumnSchema("bankTBL", "memo")["ColumnSize"] < 40)
            {
                DBExec("ALTER TABLE bankTBL ALTER COLUMN [memo] text(40)", 0); //MOM8
            }
            if (!CheckViewExists("bottompricelist51"))
            {
                // On a first pass bottompricelist5 is created just above and dropped here. Only
                // bottompricelist51 remains afterwards.
                CreateView("bottompricelist51", STR_bottompricelist51);
                DropView("bottompricelist5");
            }
            // Compares the .NET type name reported by the schema. Once price reads back as
            // System.Decimal after the change to money, later runs skip this step.
            if (GetColumnSchema("kakei", "price")["DataType"].ToString() != "System.Decimal")
            {
                DBExec("ALTER TABLE kakei ALTER COLUMN [price] money", 0);
            }
            if (GetColumnSchema("hinmei", "price")["DataType"].ToString() != "System.Decimal")
            {
                DBExec("ALTER TABLE hinmei ALTER COLUMN [price] money", 0);
            }
            if (GetColumnSchema("bankTBL", "startmoney")["DataType"].ToString() != "System.Decimal")
            {
                DBExec("ALTER TABLE bankTBL ALTER COLUMN [startmoney] money", 0);
            }
            // Written unconditionally, so DataType becomes "MOM4" whatever it held before.
            // make5data and make6data raise it only when it sorts lower than their own value.
            writeDef("DataType", "MOM4");
            writeDef("mom4Check", "True");

        }

        /// <summary>
        /// Fills event1 to event3 from old codes through the events lookup. The old codes come
        /// either from the same columns or from a packed events value, depending on whether the
        /// diary table still has an events column.
        /// </summary>
        private void ConvertOldEventIcon()
        {
            // Index 0 maps to 0. The array has 101 entries, so an old index above 100 throws
            // IndexOutOfRangeException before UpdateDataTable runs, and no row is written.
            int[] events = { 0,
407,320,101,311,312,201,202,601,306,305,307,602,603,604,401,619,203,105,313,501,605,620,621,622,623,624,223,224,321,301,309,308,508,310,328,329,222,314,315,322,316,
317,503,505,506,504,204,507,606,607,509,510,213,214,110,104,404,111,112,511,512,516,502,323,324,325,318,205,206,207,330,220,221,319,208,209,210,212,408,211,402,
403,608,609,225,226,227,228,229,230,610,611,219,612,613,614,615,616,617,618
            };

            DataTable dw = GetTable("SELECT * FROM diary");
            // Without an events column, each event field already holds an old index and is
            // replaced in place by its mapped code.
            if (GetColumnSchema("diary", "events") == null)
            {   //mom5 or 6
                foreach (DataRow dr in dw.Rows)
                {
                    dr["event1"] = events[Convert.ToInt32(dr["event1"])];
                    dr["event2"] = events[Convert.ToInt32(dr["event2"])];
                    dr["event3"] = events[Convert.ToInt32(dr["event3"])];
                }
            }
            else
            {
                foreach (DataRow dr in dw.Rows)
                {
                    int event123 = 0;
                    // events packs three indexes in base 128. When its text does not parse as an
                    // integer, for example a NULL that reads as an empty string, Icon is used
                    // instead, and the cast needs Icon to be a non-null int.
                    if (!int.TryParse(dr["events"].ToString(), out event123))
                    {
                        event123 = (int)dr["Icon"];
                    }
                    // Example with event123 = 3 + 5*128 + 2*16384 = 33411. 33411%128 = 3 for
                    // event1. 33411%16384 = 643 and 643/128 = 5 for event2. 33411/16384 = 2 for
                    // event3.
                    dr["event1"] = events[event123 % 128];
                    dr["event2"] = events[(event123 % (128 * 128)) / 128];
                    dr["event3"] = events[(event123 % (128 * 128 * 128)) / (128 * 128)];
                }
            }
            // All changes stay in the DataTable until this call writes the whole table back.
            UpdateDataTable(dw, "diary");
        }

        /// <summary>
        /// Loads the notebook schema with no rows (WHERE 1=0), inserts through the private
        /// overload, and disposes the table afterwards. Unlike callers of that overload, it passes
        /// f through.
        /// </summary>
        public int make_memotable(int noteno, string[] nn, int f)
        {
            DataTable dwk = GetTable("SELECT * FROM notebook WHERE 1=0");
            int n = make_memotable(dwk, noteno, nn, f);
            dwk.Dispose();
            return n;
        }

        /// <summary>
        /// Each nn entry is a one-character type prefix followed by a field name. The method
        /// returns the note number it used, which make_memo4 passes to make_memotablelist.
        /// </summary>
        private int make_memotable(DataTable dwk, int noteno, string[] nn, int f = 0)
        {
            int reverse = 0;
            // A non-positive noteno, such as 0 or the -1 that make_memo4 sends, places the note
            // after the last top-level entry. reverse is the highest dsprow among fldno=0 rows
            // plus 1, and a negative result is clamped to 0 first, so it becomes 1.
            if (noteno <= 0)
            {
                reverse = GetTableValue("SELECT Max(notebook.dsprow) AS maxno FROM notebook WHERE fldno=0;");
                if (reverse < 0) reverse = 0;
                reverse++;
            }

            // Only 0 allocates a new number (highest noteno plus 1). A value of -1 stays as the
            // note number.
            if (noteno == 0)
            {
                noteno = GetTableValue("SELECT Max(notebook.noteno) AS maxno FROM notebook;");
                if (noteno < 0) noteno = 0;
                noteno++;
            }
            // An empty entry throws at Substring, so every entry needs at least its prefix.
            for (int j = 0; j < nn.Length; j++)
            {
                string ft = nn[j].Substring(0, 1);
                DataRow dr = dwk.NewRow();
                dr["noteno"] = noteno;      //昔のノートがあるかもしれないので、最初に追加しないとしてみる
                // With f nonzero, every row gets fldno -1 and rows are numbered 1..n by dsprow.
                // With f=0, fldno is the position j and all rows share dsprow reverse.
                dr["fldno"] = (f != 0) ? -1 : j; //memo4型も、もちろんある
                // A prefix of '-' gives -1 and a digit gives its value. For example, "3Amount"
                // gives fldtype 3 and fldname "Amount". Any other character throws
                // FormatException.
                dr["fldtype"] = (ft == "-") ? -1 : Convert.ToInt32(ft);
                dr["fldname"] = nn[j].Substring(1);
                dr["dsprow"] = (f != 0) ? j + 1 : reverse;
                dr["ColWidth"] = M10.getTextWidth("あいうえおかきくけこ");
                // An entry that is only its prefix becomes a marker row with fldno 98 and ColWidth
                // -1. Its type is parsed again, so '-' alone throws here.
                if (nn[j].Substring(1) == "")
                {
                    dr["fldno"] = 98;
                    dr["ColWidth"] = -1;
                    dr["fldtype"] = Convert.ToInt32(ft);
                }
                dwk.Rows.Add(dr);
            }
            UpdateDataTable(dwk, "notebook");
            return noteno;
        }

        // リストボックスに気持ち転送
        private int make_memotablelist(DataTable dwk, int noteno, string[] nn)
        {
            // Each entry's leading digit d becomes fldno -d, with fldtype -1, ColWidth -1 and
            // dsprow j+1. For example, "2Cash" as the first entry gives fldno -2, fldname "Cash"
            // and dsprow 1. A non-digit prefix throws. The method always returns 0.
            for (int j = 0; j < nn.Length; j++)
            {
                int ft = int.Parse(nn[j].Substring(0, 1));
                DataRow dr = dwk.NewRow();
                dr["noteno"] = noteno;      //昔のノートがあるかもしれないので、最初に追加しないとしてみる
                dr["fldno"] = -ft;
                dr["fldtype"] = -1;
                dr["fldname"] = nn[j].Substring(1);
                dr["dsprow"] = j + 1;
                dr["ColWidth"] = -1;
                dwk.Rows.Add(dr);
            }
            UpdateDataTable(dwk, "notebook");
            return 0;
        }

        private void make_memo4()
        {
            int c;
            // Skipped once the Memo4 setting reads 1. Otherwise it reads keys "1", "2", "3", ...
            // of the Memo section in order and stops at the first missing or empty one.
            if ((int)getDefNum("Memo4", 0) != 1)
            {
                IniFile mmf = new IniFile(SysPath + "\\m9memo.ini");
                for (c = 1; ; c++)
                {
                    string dt = mmf["Memo", c.ToString(), ""];
                    if (dt == "") break;
                    string[] dtk = dt.Split(',');
                    // Looks for an existing top-level note whose name is the first field without
                    // its prefix, with quotes doubled for the SQL literal. The returned table is
                    // reused as the insert target below, so a note is added only when it is empty.
                    DataTable dwk = GetTable("SELECT * FROM notebook WHERE fldno=0 AND fldname='" + dtk[0].Substring(1).Replace("'", "''") + "'");
                    if (dwk.Rows.Count == 0)
                    {
                        // "-ローン計算" gets noteno -1 and is only placed by dsprow. Every other memo
                        // gets a newly allocated note number.
                        if (dtk[0] == "-ローン計算")
                        {
                            make_memotable(dwk, -1, dtk, 0);
                        }
                        else
                        {
                            int notenum = make_memotable(dwk, 0, dtk, 0);
                            // The list for memo c is under key "-" + c, for example "-3" for the
                            // third memo. Its comma-separated entries become list rows of the new
                            // note.
                            string dtt = mmf["Memo", "-" + c.ToString()];
                            if (dtt != "")
                            {
                                string[] dttk = dtt.Split(',');
                                make_memotablelist(dwk, notenum, dttk);
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds primary keys and missing columns to diary, holiday and diarycg, and rewrites tenki,
        /// holiday rules and event/icon codes. The row rewrites at 276, 303 and 339 are not
        /// guarded, so each call applies them again.
        /// </summary>
        private void data_conv5()
        {
            if (!CheckPrimaryKeyExists("diary"))
            {
                DBExec("CREATE INDEX PrimaryKey ON diary([date])  WITH PRIMARY", 0);
            }

            DataTable dw1 = GetTable("SELECT * FROM diary");
            foreach (DataRow dr in dw1.Rows)
            {
                // Example tenki values: 0 becomes 111, whose first and last digits match, so it
                // becomes 100. 12 becomes 123 and stays. 202 becomes 313, then 300. A negative
                // value, including the -1 used for NULL, becomes 0.
                int x = Convert.ToInt32(dr["tenki"]);
                if (x < 0) x = 0; else
                {
                    x = x + 111;
                    if (x / 100 == x % 10) x = (x / 100) * 100;
                }
                dr["tenki"] = x;
            }
            UpdateDataTable(dw1, "diary");

            if (!CheckPrimaryKeyExists("holiday"))
            {
                DBExec("CREATE INDEX PrimaryKey ON holiday(id)  WITH PRIMARY", 0);
            }
            if (GetColumnSchema("holiday", "Title") == null)
            {
                DBExec("ALTER TABLE holiday ADD COLUMN [Title]  Text(30) DEFAULT '' NOT NULL);", 0);
                DBExec("UPDATE holiday SET Title='' WHERE Title is null", 0);
            }
            if (GetColumnSchema("holiday", "eday") == null)
            {
                DBExec("ALTER TABLE holiday ADD COLUMN [eday] DateTime DEFAULT 0 NOT NULL);", 0);
                DBExec("UPDATE holiday SET eday=0 WHERE eday is null", 0);
            }
            DataTable dw = GetTable("SELECT * FROM holiday");
            foreach (DataRow dr in dw.Rows)
            {
                // Every holiday row has weekno raised by 1 and atweek lowered by 1.
                dr["weekno"] = Convert.ToInt32(dr["weekno"]) + 1;
                dr["atweek"] = Convert.ToInt32(dr["atweek"]) - 1;
                switch (Convert.ToInt32(dr["mode"]))
                {
                    // mode 0 becomes mode 3 and is given a fixed date range that spans every
                    // practical date.
                    case 0: dr["mode"] = 3; dr["fday"] = new DateTime(1900, 1, 1); dr["eday"] = new DateTime(2999, 12, 31); break;
                    case 1: dr["mode"] = 0;
                        DateTime day = Convert.ToDateTime(dr["fday"]);
                        // eday becomes the last day of fday's month. For the 14th of a 30-day
                        // month, AddDays(-13) gives the 1st, adding a month gives the next 1st,
                        // and minus one day gives the 30th.
                        dr["eday"] = day.AddDays(-day.Day + 1).AddMonths(1).AddDays(-1);
                        break;
                    // mode 2 becomes mode 0 with an open end. Modes other than 0, 1 and 2 are left
                    // unchanged.
                    case 2: dr["mode"] = 0; dr["eday"] = new DateTime(2999, 12, 31); break;
                }
            }
            UpdateDataTable(dw, "holiday");

            if (GetColumnSchema("diary", "kibun") == null)
            {
                DBExec("ALTER TABLE diary ADD COLUMN [kibun] long DEFAULT 0 NOT NULL);", 0);
            }
            DBExec("UPDATE diary SET kibun=0 WHERE kibun is null", 0);

            if (GetColumnSchema("diarycg", "CgExt") == null)
            {
                DBExec("ALTER TABLE diarycg ADD COLUMN [CgExt] Text(8) DEFAULT '' NOT NULL);", 0);
            }
            DBExec("UPDATE diarycg set CgExt='' WHERE CgExt is null", 0);
            if (GetColumnSchema("diarycg", "cgfile") == null)
            {
                DBExec("ALTER TABLE diarycg ADD COLUMN [cgfile] Text(16) DEFAULT '' NOT NULL);", 0);
            }
            DBExec("UPDATE diarycg set cgfile=''  WHERE cgfile is null", 0);
            if (GetColumnSchema("diarycg", "dsprow") == null)
            {
                DBExec("ALTER TABLE diarycg ADD COLUMN [dsprow] long DEFAULT 0 NOT NULL);", 0);
            }
            DBExec("UPDATE diarycg set dsprow=0 WHERE dsprow is null", 0);

            // Codes above 800 move up by 200, for example 805 to 1005. Codes of 800 or less are
            // unchanged. The same shift is applied to the five yearevent icons.
            DBExec("UPDATE diary SET event1=event1+200  WHERE event1>800", 0);
            DBExec("UPDATE diary SET event2=event2+200  WHERE event2>800", 0);
            DBExec("UPDATE diary SET event3=event3+200  WHERE event3>800", 0);

            DBExec("UPDATE yearevent SET icon1=icon1+200  WHERE icon1>800", 0);
            DBExec("UPDATE yearevent SET icon2=icon2+200  WHERE icon2>800", 0);
            DBExec("UPDATE yearevent SET icon3=icon3+200  WHERE icon3>800", 0);
            DBExec("UPDATE yearevent SET icon4=icon4+200  WHERE icon4>800", 0);
            DBExec("UPDATE yearevent SET icon5=icon5+200  WHERE icon5>800", 0);
        }

        private void make234data(string ext2)
        {
            // make_memo4 runs first. Then the diary NULL fills run, so tenki NULLs are -1 when
            // data_conv5 turns negatives into 0.
            make_memo4();

            DBExec("UPDATE diary SET diary.Title=''  WHERE diary.Title is Null", 0);
            DBExec("UPDATE diary SET diary.Title2=''  WHERE diary.Title2 is Null", 0);
            DBExec("UPDATE diary SET diary.memo=''  WHERE diary.memo is Null", 0);
            DBExec("UPDATE diary SET diary.temp=-200  WHERE diary.temp is Null", 0);
            DBExec("UPDATE diary SET diary.tenki=-1  WHERE diary.tenki is Null", 0);
            DBExec("UPDATE diary SET diary.Title=''  WHERE diary.Title is Null", 0);
            data_conv5();
        }

        private void make567data()
        {
            string ext = getDefStr("DataType", "").ToUpper();
            // Only a DataType of MOM5 or MOM6, in any letter case, triggers this. The three
            // diary-side tables are dropped with their rows and recreated empty. Any other value
            // does nothing.
            if (ext == "MOM6" || ext == "MOM5")
            {
                DropTable("diary");
                DropTable("diarycg");
                DropTable("holiday");

                DBExec("create table diary( [date] Long PRIMARY KEY, [temp] Double, [tenki] Integer, [title] Text(40), [memo]  Longtext, [event1] Integer NOT NULL, [event2] Integer NOT NULL, [event3]  Integer NOT NULL, [title2] Text(40) NOT NULL, [kibun] Integer NOT NULL);", 0);
                DBExec("create table diarycg( [date] Datetime, [cgdata] LongBinary, [cgdraw] LongBinary, [cgmask] LongBinary, [CgExt] Text(8),[CgFile] Text(16), [dsprow]     Integer);", 0);
                DBExec("create table holiday( [id]  AUTOINCREMENT PRIMARY KEY, [mode] Integer, [fday] Datetime, [eday] Datetime, [atweek] Integer,[weekno] Integer, [Title] Text(30));", 0);
                // The remaining tables go through CreateTable rather than DBExec. diary, diarycg
                // and holiday have the same layouts that append56mdd uses.
                CreateTable("orgicon", "( [iconno] Integer, [cgdata] LongBinary, [Title] Text(20));");
                CreateTable("setup", "( [item] Text(20) PRIMARY KEY, [value] Text(50));");
                CreateTable("yearevent", "( [date] Datetime, [cgdata] LongBinary, [cgdraw] LongBinary, [cgmask] LongBinary, [CgExt] Text(8),[CgFile] Text(16), [memo1] Text(80) NOT NULL, [icon1] Integer, [memo2] Text(80) NOT NULL, [icon2] Integer, [memo3] Text(80) NOT NULL,[icon3] Integer, [memo4] Text(80) NOT NULL, [icon4] Integer, [memo5] Text(80) NOT NULL, [icon5] Integer);");
                CreateTable("oshirase", "( [ddate] Datetime, [titleno] Integer, [bdate] Datetime);");
            }
        }

        private void make5data()
        {
            if (!CheckTableExists("monused"))
            {
                // Seeds three items with dsprow 1 to 3, cday 0 and quantity 1. MonUseType is
                // written only when the table is created here.
                string sql = "create table monused ([usedid] AUTOINCREMENT,  [itemname] Text(30),  [cday] Datetime,  [quantity]  Currency,  [unit]  Text(10),  [dsprow]   Integer,  [Comment] Text(40));";
                DBExec(sql, 0);
                DBExec("INSERT INTO monused ( itemname, cday, quantity, unit, dsprow, comment )  VALUES ( '電気', 0, 1, 'kWh', 1, '' );", 0);
                DBExec("INSERT INTO monused ( itemname, cday, quantity, unit, dsprow, comment )  VALUES ( 'ガス', 0, 1, 'm3', 2, '' );", 0);
                DBExec("INSERT INTO monused ( itemname, cday, quantity, unit, dsprow, comment )  VALUES ( '水道', 0, 1, 'm3', 3, '' );", 0);
                writeDef("MonUseType", "MOM7");
            }
            if (!CheckTableExists("felicaTBL"))
            {
                DBExec("create table felicaTBL([felica] AUTOINCREMENT PRIMARY KEY, [bank] Long,[accid] Text(32),[acctype] Text(16));", 0);
            }
            if (GetColumnSchema("diary", "kibun") == null)
            {
                // The NULL fill runs only when the column is added here.
                DBExec("ALTER TABLE diary ADD COLUMN [kibun]  Integer DEFAULT 0 NOT NULL);", 0);
                DBExec("UPDATE diary set kibun=0  WHERE kibun is null", 0);
            }

            // 画像用
            if (GetColumnSchema("diarycg", "dsprow") == null)
            {
                // The test is keyed on dsprow only, but CgExt and CgFile are added in the same
                // pass.
                DBExec("ALTER TABLE diarycg ADD COLUMN [CgExt]  Text(8) DEFAULT '' NOT NULL);", 0);
                DBExec("ALTER TABLE diarycg ADD COLUMN [CgFile]  Text(16) DEFAULT '' NOT NULL);", 0);
                DBExec("ALTER TABLE diarycg ADD COLUMN [dsprow]  Integer DEFAULT 0 NOT NULL);", 0);
                DBExec("UPDATE diarycg set CgExt=''  WHERE CgExt is null", 0);
                DBExec("UPDATE diarycg set CgFile=''  WHERE CgFile is null", 0);
                DBExec("UPDATE diarycg set dsprow=0  WHERE dsprow is null", 0);
            }
            //カキサイズ追加
            if ((int)GetColumnSchema("kakei", "memo")["ColumnSize"] < 40)
            {
                // Each widening runs only when the current size is smaller, so columns that are
                // already wider are left alone.
                DBExec("ALTER TABLE kakei ALTER COLUMN [memo] text(40)", 0);
            }
            if ((int)GetColumnSchema("hinmei", "memo")["ColumnSize"] < 40)
            {
                DBExec("ALTER TABLE hinmei ALTER COLUMN [memo] text(40)", 0);
            }
            if ((int)GetColumnSchema("receipt", "memo")["ColumnSize"] < 40)
            {
                DBExec("ALTER TABLE receipt ALTER COLUMN [memo] text(40)", 0);
            }
            if ((int)GetColumnSchema("kakei", "shop")["ColumnSize"] < 40)
            {
                DBExec("ALTER TABLE kakei ALTER COLUMN [shop] text(40)", 0);
            }
            if ((int)GetColumnSchema("salary", "memo")["ColumnSize"] < 40)
            {
                DBExec("ALTER TABLE salary ALTER COLUMN [memo] text(40)", 0);
            }
            // 20091213追加
            if ((int)GetColumnSchema("monauto", "memo")["ColumnSize"] < 40)
            {
                DBExec("ALTER TABLE monauto ALTER COLUMN [memo] text(40)", 0);
            }
            if ((int)GetColumnSchema("monauto", "shop")["ColumnSize"] < 40)
            {
                DBExec("ALTER TABLE monauto ALTER COLUMN [shop] text(40)", 0);
            }
            if ((int)GetColumnSchema("receipt", "shop")["ColumnSize"] < 40)
            {
                DBExec("ALTER TABLE receipt ALTER COLUMN [shop] text(40)", 0);
            }
            if ((int)GetColumnSchema("shop", "shop")["ColumnSize"] < 40)
            {
                DBExec("ALTER TABLE shop ALTER COLUMN [shop] text(40)", 0);
            }
            if ((int)GetColumnSchema("shop", "kana")["ColumnSize"] < 80)
            {
                // The kana columns get 80 characters, double the 40 used for memo and shop.
                DBExec("ALTER TABLE shop ALTER COLUMN [kana] text(80)", 0);
            }
            if ((int)GetColumnSchema("hinmei", "kana")["ColumnSize"] < 80)
            {
                DBExec("ALTER TABLE hinmei ALTER COLUMN [kana] text(80)", 0);
            }


            // string.Compare here is culture-sensitive. "" and "MOM4" sort before "MOM5", so they
            // are raised. "MOM6" is left as it is.
            if (string.Compare(getDefStr("DataType", "").ToUpper(), "MOM5") < 0)
            {
                writeDef("DataType", "MOM5");
            }
        }

        private void make6data()
        {
            // 請求書発行用データベース追加
            if (string.Compare(getDefStr("DataType", "").ToUpper(), "MOM6") < 0)
            {
                // Both tables are created only while DataType sorts below MOM6, and DataType is
                // then set. A later call skips the block even if a table is missing.
                if (!CheckTableExists("cardcheck"))
                {
                    DBExec("create table cardcheck([chkid] AUTOINCREMENT, [chk]  Long, [receipt] Long, [cday] Long, [dsprow] Integer)",0);
                }
                if (!CheckTableExists("buymail"))
                {
                    DBExec("create table buymail ([bmid] AUTOINCREMENT, [sday] Datetime, [toaddr] Text(255) NOT NULL,[subject] Text(255) NOT NULL, [body]    Text(255) NOT NULL, [dsprow]  Long)",0);

                }
                writeDef("DataType", "MOM6");
            }
        }

        public void append56mdd(string fname)
        {
            if (System.IO.File.Exists(fname))
            {
                M10data m10a = null;
                try
                {
                    // The target tables are set up before the source file is opened.
                    CreateTable("diary", "([date] Long PRIMARY KEY,  [temp] Double,  [tenki] Integer,  [title] Text(40),  [memo] Longtext,  [event1] Integer NOT NULL,  [event2] Integer NOT NULL,  [event3] Integer NOT NULL,  [title2] Text(40) NOT NULL,  [kibun] Integer NOT NULL );");
                    CreateTable("diarycg", "( [date] Datetime, [cgdata] LongBinary, [cgdraw] LongBinary, [cgmask] LongBinary, [CgExt] Text(8), [CgFile] Text(16), [dsprow] Integer ); ");
                    CreateTable("holiday", "( [id] AUTOINCREMENT PRIMARY KEY, [mode] Integer, [fday] Datetime, [eday] Datetime, [atweek] Integer, [weekno] Integer, [Title] Text(30) ); ");
                    CreateTable("orgicon", "( [iconno] Integer,  [cgdata]  LongBinary,  [Title]  Text(20));");

                    // A separate M10data instance reads the source file. If tryDB fails, nothing
                    // is copied, but finally still closes that instance.
                    m10a = new M10data();
                    if (m10a.tryDB(fname))
                    {
                        // diary
                        DataTable dw = m10a.GetTable("SELECT * FROM diary");
                        if (dw.Rows.Count > 0)
                        {
                            // The query only supplies the diary column layout. Rows are copied by
                            // column position, so the source columns must match the target's order
                            // and must not outnumber them.
                            DataTable dw1 = GetTable("SELECT * FROM diary WHERE [date]<0");
                            foreach (DataRow dr in dw.Rows)
                            {
                                DataRow dr1 = dw1.NewRow();
                                for (int i = 0; i < dw.Columns.Count; i++)
                                {
                                    dr1[i] = dr[i];
                                }
                                dw1.Rows.Add(dr1);
                            }
                            UpdateDataTable(dw1, "diary");
                        }
                        // The three password settings are copied even when diary has no rows. A
                        // missing setting is written as an empty string.
                        string ss = m10a.getDefStr("DiaryPass", "");
                        writeDef("DiaryPass", ss);
                        ss = m10a.getDefStr("DiaryPassHint", "");
                        writeDef("DiaryPassHint", ss);
                        ss = m10a.getDefStr("DiaryPassHintA", "");
                        writeDef("DiaryPassHintA", ss);

                        // diarycg
                        dw = m10a.GetTable("SELECT * FROM diarycg");
                        if (dw.Rows.Count > 0)
                        {
                            DataTable dw1 = GetTable("SELECT * FROM diarycg WHERE [date]<0");
                            foreach (DataRow dr in dw.Rows)
                            {
                                DataRow dr1 = dw1.NewRow();
                                for (int i = 0; i < dw.Columns.Count; i++)
                                {
                                    dr1[i] = dr[i];
                                }
                                dw1.Rows.Add(dr1);
                            }
                            UpdateDataTable(dw1, "diarycg");
                        }
                        // yearevent
                        try
                        {
                            dw = m10a.GetTable("SELECT * FROM yearevent");
                            if (dw.Rows.Count > 0)
                            {
                                // Unlike the other tables, yearevent is copied by column name,
                                // using the fixed list below, so both sides may differ in column
                                // order or in having CgExt and CgFile.
                                DataTable dw1 = GetTable("SELECT TOP 1 * FROM yearevent");
                                foreach (DataRow dr in dw.Rows)
                                {
                                    DataRow dr1 = dw1.NewRow();
                                    string[] fie = {
                                    "date","cgdata", "cgdraw", "cgmask", "cgext","cgfile",
                                    "memo1","icon1","memo2","icon2","memo3","icon3","memo4","icon4","memo5","icon5"};
                                    for (int i = 0; i < fie.Length; i++)
                                    {
                                        try
                                        {
                                            // A NULL becomes "" for string columns, 0 for int
                                            // columns and an empty byte array otherwise. An error
                                            // on one field, such as a column missing on either
                                            // side, skips only that field.
                                            if (dr[fie[i]] == DBNull.Value)
                                            {
                                                if (dw1.Columns[fie[i]].DataType == typeof(string)) dr1[fie[i]] = "";
                                                else if (dw1.Columns[fie[i]].DataType == typeof(int)) dr1[fie[i]] = 0;
                                                else dr1[fie[i]] = new byte[0];
                                            }
                                            else
                                            {
                                                dr1[fie[i]] = dr[fie[i]];
                                            }
                                        }
                                        catch (Exception) { /* 気にしない */ }
                                    }
                                    dw1.Rows.Add(dr1);
                                }
                                UpdateDataTable(dw1, "yearevent");
                            }
                        }
                        catch (Exception) { /* き・に・し・な・い */ }

                        // holiday
                        dw = m10a.GetTable("SELECT * FROM holiday");
                        if (dw.Rows.Count > 0)
                        {
                            // Copied by position like diary, and that includes the id values.
                            DataTable dw1 = GetTable("SELECT * FROM holiday WHERE 1=0");
                            foreach (DataRow dr in dw.Rows)
                            {
                                DataRow dr1 = dw1.NewRow();
                                for (int i = 0; i < dw.Columns.Count; i++)
                                {
                                    dr1[i] = dr[i];
                                }
                                dw1.Rows.Add(dr1);
                            }
                            UpdateDataTable(dw1, "holiday");
                        }

                        // orgicon
                        dw = m10a.GetTable("SELECT * FROM orgicon");
                        if (dw.Rows.Count > 0)
                        {
                            DataTable dw1 = GetTable("SELECT * FROM orgicon WHERE 1=0");
                            foreach (DataRow dr in dw.Rows)
                            {
                                DataRow dr1 = dw1.NewRow();
                                for (int i = 0; i < dw.Columns.Count; i++)
                                {
                                    dr1[i] = dr[i];
                                }
                                dw1.Rows.Add(dr1);
                            }
                            UpdateDataTable(dw1, "orgicon");
                        }

                    }
                }
                catch (Exception)
                { throw; /* 途中で止まった取り込みは呼び出し側が失敗として扱う */ }
                finally
                {
                    if (m10a != null) m10a.CloseDB(true);
                }
            }
            // Runs even when the file does not exist. Copied codes above 800 are shifted here, for
            // example 801 to 1001.
            DBExec("UPDATE diary SET event1=event1+200  WHERE event1>800", 0);
            DBExec("UPDATE diary SET event2=event2+200  WHERE event2>800", 0);
            DBExec("UPDATE diary SET event3=event3+200  WHERE event3>800", 0);

            // Fills NULL file name and extension fields first, including those left NULL when a
            // copied field was skipped.
            DBExec("UPDATE yearevent SET cgfile='' WHERE cgfile is null", 0);
            DBExec("UPDATE yearevent SET cgext='' WHERE cgext is null", 0);
            DBExec("UPDATE yearevent SET icon1=icon1+200  WHERE icon1>800", 0);
            DBExec("UPDATE yearevent SET icon2=icon2+200  WHERE icon2>800", 0);
            DBExec("UPDATE yearevent SET icon3=icon3+200  WHERE icon3>800", 0);
            DBExec("UPDATE yearevent SET icon4=icon4+200  WHERE icon4>800", 0);
            DBExec("UPDATE yearevent SET icon5=icon5+200  WHERE icon5>800", 0);
        }
    }
}
