/*
 * Brings an Access (Jet) SQL database up to its current schema in place: it creates missing tables
 * and views, adds or retypes columns, and moves data from older tables into newer ones. Most steps
 * first check whether their table, view or column already exists, or read a stored setting flag,
 * so a repeated call applies only what is still missing. CheckImportTable maintains the import
 * table and forces its columns to NOT NULL. make_table21 and make_table3 run staged migrations,
 * and make_table3 alters receipt and hinmei, which make_table21 creates, so it expects
 * make_table21 to have run first. CheckBottompriceView rebuilds a chain of lowest-price views in
 * dependency order, and set_kana4olddata adds a kana column.
 */
using System;
using System.Linq;

namespace mom10
{
    public partial class M10data : IDisposable
    {
        #region インポート用（kakeiimport）テーブルの確認


        /// <summary>
        /// Works in three passes: it creates the table with its full column set if absent, adds
        /// each column an older table lacks, then turns nullable columns into NOT NULL. fitid,
        /// Subtotal and import are not in the CREATE statement, so even a freshly created table
        /// gets them through the ALTER checks that follow. The method also calls itself with
        /// "kakeiimport2" as the target when the table has to be rebuilt.
        /// </summary>
        public void CheckImportTable(string tableName = "kakeiimport")
        {
            if (!this.CheckTableExists(tableName))
            {
                string sql = "CREATE TABLE " + tableName + @"([id] AUTOINCREMENT PRIMARY KEY, "
                    + "[iday] LONG DEFAULT 0 NOT NULL,  "
                    + "[cday] LONG DEFAULT 0 NOT NULL, "
                    + "[komoku] LONG DEFAULT 0 NOT NULL, "
                    + "[utiwake] Text(20) DEFAULT '' NOT NULL, "
                    + "[money] LONG DEFAULT 0 NOT NULL, "
                    + "[memo] Text(40) DEFAULT '' NOT NULL, "
                    + "[bank] LONG DEFAULT 0 NOT NULL, "
                    + "[bank2] LONG DEFAULT 0 NOT NULL, "
                    + "[bank3] LONG DEFAULT 0 NOT NULL, "
                    + "[shop] Text(40) DEFAULT '' NOT NULL, "
                    + "[price] LONG DEFAULT 0 NOT NULL, "
                    + "[quantity] FLOAT DEFAULT 0 NOT NULL, "
                    + "[comment] Text(40) DEFAULT '' NOT NULL, "
                    + "[receipt] LONG DEFAULT 0 NOT NULL, "
                    + "[appid] LONG DEFAULT 0 NOT NULL, "
                    + "[modifyday] DATETIME DEFAULT 0 NOT NULL, "
                    + "[tax] LONG DEFAULT 0 NOT NULL, "
                    + "[momcheck] LONG DEFAULT 0 NOT NULL);";
                this.DBExec(sql, 0);
            }

            // Each column is tested on its own, so a table missing any subset of them is brought
            // up to date and columns already present are left alone.
            if (GetColumnSchema(tableName, "fitid") == null)
            {
                DBExec("ALTER TABLE " + tableName + " ADD COLUMN fitid Text(255) DEFAULT '' NOT NULL", 0);
            }
            if (GetColumnSchema(tableName, "id") == null)
            {
                this.DBExec("ALTER TABLE " + tableName + " ADD COLUMN id AUTOINCREMENT PRIMARY KEY", 0);
            }

            if (GetColumnSchema(tableName, "Subtotal") == null)
            {
                // とりあえず、2018年をさかのぼらないとおもうので、値は全て0で追加しておく
                this.DBExec("ALTER TABLE " + tableName + " ADD COLUMN Subtotal LONG DEFAULT 0 NOT NULL", 0);
            }

            if (GetColumnSchema(tableName, "bank2") == null)
            {
                this.DBExec("ALTER TABLE " + tableName + " ADD COLUMN bank2 LONG DEFAULT 0 NOT NULL", 0);
            }

            if (GetColumnSchema(tableName, "bank3") == null)
            {
                this.DBExec("ALTER TABLE " + tableName + " ADD COLUMN bank3 LONG DEFAULT 0 NOT NULL", 0);
            }
            if (GetColumnSchema(tableName, "appid") == null)
            {
                this.DBExec("ALTER TABLE " + tableName + " ADD COLUMN appid INTEGER DEFAULT 0 NOT NULL", 0);
            }

            if (GetColumnSchema(tableName, "modifyday") == null)
            {
                this.DBExec("ALTER TABLE " + tableName + " ADD COLUMN modifyday DATETIME DEFAULT 0 NOT NULL", 0);
            }

            if (GetColumnSchema(tableName, "import") == null)
            {
                this.DBExec("ALTER TABLE " + tableName + " ADD COLUMN import Text(10) DEFAULT '' NOT NULL", 0);
                // Whether the existing rows receive '' or null from the new column, this WHERE
                // matches both, so every row present before the import column was added is
                // deleted.
                this.DBExec("DELETE * FROM " + tableName + " WHERE import='' OR import is null", 0);
            }

            //--こっちはnull許可されているせいでトラブルになるのを防ぐ
            var nullColumns = this.GetNullColumn(tableName);//レコードセット取得

            // An exception from any one column's UPDATE or ALTER leaves the loop silently, so the
            // columns after it stay nullable; the re-check after the loop catches that case.
            try
            {
                // GetNullColumn yields schema rows for the columns that allow null, with DATA_TYPE
                // compared as a string code; for each one, nulls are first overwritten with '' or
                // 0 so that no null remains when the ALTER makes the column NOT NULL.
                foreach (System.Data.DataRow column in nullColumns)
                {
                    string clmnn = column["COLUMN_NAME"].ToString();
                    string dt = column["DATA_TYPE"].ToString();

                    if (dt == "130")//テキスト型
                    {
                        DBExec("UPDATE " + tableName + " SET [" + clmnn + "]='' WHERE [" + clmnn + "] is Null", 0);
                        // The current CHARACTER_MAXIMUM_LENGTH is reused so the column keeps its
                        // width, e.g. a nullable Text(40) column comes back as Text(40) NOT NULL.
                        int maxlen = System.Convert.ToInt32(column["CHARACTER_MAXIMUM_LENGTH"]);
                        DBExec("ALTER TABLE " + tableName + " ALTER COLUMN [" + clmnn + "] Text(" + maxlen.ToString() + ") NOT NULL", 0);
                    }
                    else if (dt == "7")//日付型
                    {
                        DBExec("UPDATE " + tableName + " SET [" + clmnn + "]=0 WHERE [" + clmnn + "] is Null", 0);
                        DBExec("ALTER TABLE " + tableName + " ALTER COLUMN [" + clmnn + "] Datetime NOT NULL", 0);
                    }
                    else if (dt == "6")//通貨型
                    {
                        DBExec("UPDATE " + tableName + " SET [" + clmnn + "]=0 WHERE [" + clmnn + "] is Null", 0);
                        DBExec("ALTER TABLE " + tableName + " ALTER COLUMN [" + clmnn + "] Money NOT NULL", 0);
                    }
                    else if (dt == "4")//単精度型
                    {
                        DBExec("UPDATE " + tableName + " SET [" + clmnn + "]=0 WHERE [" + clmnn + "] is Null", 0);
                        // Single-precision columns are redefined as Double rather than Single, so
                        // their type is widened.
                        DBExec("ALTER TABLE " + tableName + " ALTER COLUMN [" + clmnn + "] Double NOT NULL", 0);
                    }
                    else //整数型とかその他の数値型
                    {
                        DBExec("UPDATE " + tableName + " SET [" + clmnn + "]=0 WHERE [" + clmnn + "] is Null", 0);
                        // Every type code not matched above, integer types included, lands here
                        // and is converted to Long.
                        DBExec("ALTER TABLE " + tableName + " ALTER COLUMN [" + clmnn + "] Long NOT NULL", 0);
                    }
                }
            }
            catch (Exception)
            {
            }

            // The schema is read again after the loop; a non-empty result means at least one
            // column could not be altered.
            nullColumns = this.GetNullColumn(tableName);//レコードセット取得
            if (nullColumns.Length != 0)
            {
                //ヌルを許可しているカラムがあったので作り直し
                this.CheckImportTable("kakeiimport2");
                // The recursive call above has built kakeiimport2 with NOT NULL columns; rows are
                // copied across with SELECT *, which matches columns by position, the original is
                // dropped, and SELECT INTO recreates kakeiimport from the copy. These statements
                // name kakeiimport and kakeiimport2 directly.
                this.DBExec("INSERT INTO kakeiimport2 SELECT * FROM kakeiimport;", 0);
                this.DBExec("DROP TABLE kakeiimport;", 0);
                this.DBExec("SELECT * INTO kakeiimport FROM kakeiimport2;", 0);
            }
        }
        #endregion

        #region MOM23用にテーブル作成
        /// <summary>
        /// MOM23用に拡張したテーブルの作成など
        /// </summary>
        private void make_table21()
        {
            //FXの時はテーブルが無いので、作成する！、
            if (string.Compare(this.getDefStr("DataType", "").ToUpper(), "MOM23") <= 0)
            {
                //MOM23移行作業で作成されるテーブルなどを作成
                if (!this.CheckTableExists("hinmei"))
                {
                    //hinmeiテーブル作成
                    this.DBExec("create table hinmei([ID] AUTOINCREMENT, [komoku] Long, [utiwake] Text(20), [memo] Text(40),[money] Currency, [tax] Long,[mday] Long, [cnt] Long, [price] Currency, [quantity] Single NOT NULL, [kana] Text(80) NOT NULL);", 0);
                }

                // This block runs only when the stored DataType, upper-cased, sorts at or before
                // "MOM23" under string.Compare; an absent setting reads as "", which sorts first,
                // so it enters. Hinmeicheck defaults to 1, so make_hinmeitable runs unless the
                // setting is stored as 0.
                if (this.getDefNum("Hinmeicheck", 1M) != 0)
                {
                    //備品テーブルの作成
                    this.make_hinmeitable();
                }

                // SELECT INTO with iday<0 creates receipt with the chosen columns and types; the
                // constants 0 AS kakei and 0 AS id2 define numeric columns, and the filter copies
                // no rows unless kakei holds negative iday values.
                if (!this.CheckTableExists("receipt"))
                {
                    //領収書テーブルの作成
                    //領収書テーブル２２(receipt)の作成
                    this.DBExec("SELECT DISTINCTROW kakei.ID, 0 AS kakei, 0 AS id2, kakei.iday,0 as tax, kakei.memo,kakei.memo AS shop INTO receipt From kakei WHERE ((kakei.iday<0));", 0);
                }


                // A stored positive TaxKomoku is kept only if komokuTBL has that komoku with
                // komoku2 equal to 0, otherwise it becomes -2. A value of 0 or less triggers a
                // search for an item named 税金 with dsprow2 0 or null, and its komoku is stored.
                // Only a value still at -1 runs the calc rebuild below; e.g. a stored 5 whose
                // komoku2 is 3 gives -2 and skips it, and a missing setting with a matching 税金 row
                // saves that komoku and skips it too.
                int taxKomoku = Convert.ToInt32(this.getDefNum("TaxKomoku", -1));
                if (taxKomoku > 0)
                {
                    var dt = this.GetTable("SELECT * FROM komokuTBL WHERE komoku=" + taxKomoku.ToString() + "");
                    if (dt.Rows.Count == 0) taxKomoku = -2;
                    else if ((int)dt.Rows[0]["komoku2"] != 0) taxKomoku = -2;
                }
                else
                {
                    var rs = this.GetTable("SELECT * FROM komokuTBL WHERE komokuname='税金' AND (dsprow2=0 OR (dsprow2 is NULL))");
                    if (rs.Rows.Count != 0)
                    {
                        taxKomoku = (int)rs.Rows[0]["komoku"];
                        this.writeDef("TaxKomoku", taxKomoku.ToString());
                    }

                }
                // With no usable tax item, calc is rebuilt: rows with mmode 2 or 6 are saved in
                // _calcYosan together with the komoku matched through dsprow, missing items are
                // added, then calc is emptied and refilled with dsprow looked up again from each
                // komoku. Rows with other mmode values are not carried over, and a saved komoku
                // with no komokuTBL match comes back with a null dsprow.
                if (taxKomoku == -1)
                {
                    //計算リストの作成
                    this.DropTable("_calcYosan");

                    this.DBExec("SELECT calc.*, komokuTBL.komoku INTO _calcYosan FROM calc INNER JOIN komokuTBL ON calc.dsprow = komokuTBL.dsprow WHERE ((calc.mmode=2 Or calc.mmode=6));", 0);

                    if (this.GetTable("SELECT * FROM komokuTBL WHERE (komokuname='税金') And ((dsprow2=0) or (dsprow2 Is Null))").Rows.Count == 0)
                    {
                        // The return value of dsprow_changeup is what gets stored as TaxKomoku.
                        taxKomoku = this.dsprow_changeup(16, "税金", 0, 1);
                        this.writeDef("TaxKomoku", taxKomoku.ToString());
                    }
                    if (this.GetTable("SELECT * FROM komokuTBL WHERE (komokuname='残高調整') And ((dsprow2=0) or (dsprow2 Is Null))").Rows.Count == 0)
                    {
                        dsprow_changeup(16, "残高調整", 0, 1);
                    }
                    // calc is emptied only after _calcYosan holds its copy; doing this earlier
                    // would lose the rows being carried over.
                    this.DBExec("DELETE ALL calc.* from calc;", 0);
                    this.DBExec("INSERT INTO calc ( cday, [Money], mmode, dsprow ) SELECT [_calcYosan].cday, [_calcYosan].Money, [_calcYosan].mmode, komokuTBL.dsprow FROM _calcYosan LEFT JOIN komokuTBL ON [_calcYosan].komoku = komokuTBL.komoku;", 0);

                    // RecalcChange is set only on this path, after calc has been rewritten.
                    RecalcChange = true;
                }

                // bottomprice gives, for each memo also listed in hinmei, the lowest money among
                // bottompriceone2 rows, a view that CheckBottompriceView defines; bottompricelist4
                // then joins back to kakei rows with that memo and money to pick shop, utiwake and
                // the latest iday.
                if (!this.CheckViewExists("bottomprice"))
                {
                    this.CreateView("bottomprice", "SELECT DISTINCTROW bottompriceone2.memo, Min(bottompriceone2.money) AS [money] FROM bottompriceone2 INNER JOIN hinmei ON bottompriceone2.memo = hinmei.memo GROUP BY bottompriceone2.memo ORDER BY bottompriceone2.memo;");
                }
                //最終値段でリストの作成
                if (!this.CheckViewExists("bottompricelist4"))
                {
                    this.CreateView("bottompricelist4", "SELECT DISTINCTROW bottomprice.memo, bottomprice.money, kakei.shop, Max(kakei.iday) AS iday, kakei.utiwake, komokuTBL.komokuname, komokuTBL.dsprow FROM bottomprice INNER JOIN ((kakei LEFT JOIN receipt ON kakei.ID = receipt.kakei) INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) ON (bottomprice.money = kakei.money) AND (bottomprice.memo = kakei.memo) GROUP BY bottomprice.memo, bottomprice.money, kakei.shop, kakei.utiwake, komokuTBL.komokuname, komokuTBL.dsprow;");
                }

                if (this.GetColumnSchema("kakei", "shop") == null)
                {
                    this.DBExec("ALTER TABLE kakei ADD COLUMN shop Text(20) DEFAULT '' NOT NULL", 0);
                }

                if (this.GetColumnSchema("diary", "events") == null)
                {
                    //ここから、イベント CG出力用にフィールド追加

                    this.DBExec("ALTER TABLE diary ADD COLUMN events long DEFAULT 0 NOT NULL", 0);
                    // Integer division (\) and Mod split icon into three parts packed into events.
                    // Example: icon 600 gives 600\576 = 1 times 16384, (600 Mod 576)\24 = 1 times
                    // 128, and 600 Mod 24 = 0, so events = 16512. This runs only when events was
                    // just added and diary also has an icon column.
                    if (this.GetColumnSchema("diary", "icon") != null)
                    {
                        //冒険の書からのアップデート時
                        this.DBExec("UPDATE DISTINCTROW diary SET diary.events = ([icon]\\576)*16384+(([icon] Mod 576)\\24)*128+([icon] Mod 24);", 0);
                    }
                }

                // The first statement creates the shop table's columns (ID, shop, iday, cnt),
                // copying no rows unless kakei holds negative IDs; the second adds one row per
                // distinct non-empty kakei.shop with cnt set to how many kakei rows use it, e.g.
                // three rows sharing one shop name give cnt 3.
                if (!this.CheckTableExists("shop"))
                {
                    //お店情報データベースの作成の準備
                    this.DBExec("SELECT DISTINCTROW kakei.ID, kakei.shop, receipt.iday, 0 AS cnt INTO shop FROM kakei INNER JOIN receipt ON kakei.shop = receipt.shop Where (((kakei.id) < 0)) ORDER BY kakei.shop;", 0);
                    //shopのデータを追加
                    this.DBExec("INSERT INTO shop ( shop, cnt ) SELECT DISTINCTROW kakei.shop, Count(1) AS cnt FROM kakei GROUP BY kakei.shop HAVING (((kakei.shop) Is Not Null And (kakei.shop)<>'')) ORDER BY kakei.shop;", 0);
                }


                // The same template approach: kakei.ID2 is selected three times only to give
                // kakei, dsp and ctype its column type, and memo is added afterwards as a NOT NULL
                // text column.
                if (!this.CheckTableExists("salary"))
                {
                    //給与情報の作成の準備
                    this.DBExec("SELECT DISTINCTROW kakei.ID, kakei.iday, kakei.memo AS title, kakei.money, kakei.ID2 AS kakei, kakei.ID2 AS dsp, kakei.ID2 AS ctype INTO salary FROM kakei WHERE (((kakei.ID)<0));", 0);
                    this.DBExec("ALTER TABLE salary ADD COLUMN [memo] Text(40) DEFAULT '' NOT NULL", 0);
                }
                // Make23 is written once the whole DataType block has finished.
                this.writeDef("Make23", "1");
            }
            // Make231 and MakeImom are run-once flags: each block runs while its setting reads 0
            // or less and writes "1" after its statements, so later calls skip it.
            if (this.getDefNum("Make231", 0) <= 0)
            {
                //null対策
                this.DBExec("UPDATE DISTINCTROW kakei SET kakei.shop = '' WHERE (((kakei.shop) Is Null));", 0);
                this.writeDef("Make231", "1"); //もうすでに終わっていること
            }
            // appid is added without NOT NULL, and every existing row is set to 1.
            if (this.getDefNum("MakeImom", 0) <= 0)
            {
                //1.02対策（アプリケーションID）
                this.DBExec("ALTER TABLE kakei ADD COLUMN appid Integer", 0);
                this.DBExec("UPDATE DISTINCTROW kakei SET kakei.appid = 1;", 0);
                this.writeDef("MakeImom", "1"); //すでに完了していること
            }

            // modifyday対策、日付型かチェックする
            System.Data.DataRow schema = this.GetColumnSchema("kakei", "modifyday");
            bool bCreate = true;
            // modifyday must hold System.DateTime; a column of another type is dropped and bCreate
            // stays true, so it is recreated as datetime, just as when the column is absent.
            if (schema != null)
            {
                if (schema["DataType"].ToString() != "System.DateTime")
                {
                    this.DBExec("ALTER TABLE kakei DROP COLUMN modifyday", 0);
                }
                else
                {
                    bCreate = false;
                }
            }
            if (bCreate)
            {
                this.DBExec("ALTER TABLE kakei ADD COLUMN modifyday datetime", 0);
                // iday is converted with CDate as a date serial. Any modifyday later than today is
                // then pulled back to today's date, written as an invariant yyyy/MM/dd literal
                // between # marks so the statement does not depend on the machine's culture.
                this.DBExec("UPDATE DISTINCTROW kakei SET kakei.modifyday = CDate([iday]);", 0);
                this.DBExec("UPDATE DISTINCTROW kakei SET kakei.modifyday = #" + DateTime.Today.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) + "# where kakei.modifyday>#" + DateTime.Today.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) + "#", 0);
            }

        }
        /// <summary>
        /// MOM24テーブル増設
        /// </summary>
        /// <remarks>自由帳・宝箱データベースの作成</remarks>
        private void make_table3()
        {
            // exist is reused: first for the free notebook fields, then for the monauto table and
            // the cardall view checks.
            bool exist;

            // Creating notebook triggers the whole move of gift, free and zaisan into notedata;
            // those three tables are dropped at the end of this block, so the block runs once.
            if (!this.CheckTableExists("notebook"))
            {
                //自由帳テーブルの拡張フィールドを作成
                string sql = "create table notebook( [noteid] AUTOINCREMENT, [noteno] Integer, [fldno] Integer, [fldtype] Integer, [dsprow] Integer, [colwidth] Integer, [fldname]  Text(40) DEFAULT '');";

                // Right after notebook, notedata is made from free's columns with no rows (ID<0
                // copies nothing unless free holds negative IDs), and each source is then appended
                // with a fixed Note number.
                DBExec(sql, 0);

                //自由帳の自由帖にデータを移行
                this.DBExec("SELECT DISTINCTROW free.* INTO notedata From free WHERE (((free.ID)<0));", 0);
                //贈答のデータを自由帳に移行
                //お祝い、みまい、お中元、お歳暮に分割
                this.DBExec("INSERT INTO notedata ( [Note], Col1, Col2, Col3, Col4, Col5, Col6 ) SELECT 1 AS a, (Year(iday)*10000+Month(iday)*100+Day(iday)), gift.name, gift.kotogara, gift.hinmei, gift.money, gift.memo From gift WHERE gift.iday>0 and gift.send=0;", 0);
                // Together with the statement above, gift rows with send 0 go to note 1 and rows
                // with send 1 to note 2. iday is packed as Year*10000+Month*100+Day, an
                // eight-digit yyyymmdd number in which month 3, day 5 ends in 0305, and rows with
                // iday 0 or less are left out.
                this.DBExec("INSERT INTO notedata ( [Note], Col1, Col2, Col3, Col4, Col5, Col6 ) SELECT 2 AS a, (Year(iday)*10000+Month(iday)*100+Day(iday)), gift.name, gift.kotogara, gift.hinmei, gift.money, gift.memo From gift WHERE gift.iday>0 and gift.send=1;", 0);
                //財産のデータをマージする
                this.DBExec("INSERT INTO notedata ( [Note], Col1, Col2, Col3, Col4, Col5, Col6 ) SELECT 3 AS a, zaisan.hinmei, zaisan.stay, (Year(iday)*10000+Month(iday)*100+Day(iday)), zaisan.inmoney, zaisan.outmoney, zaisan.memo FROM zaisan;", 0);
                //拡張フィールドないトカ
                this.DBExec("INSERT INTO notedata ( [Note], Col1, Col2, Col3, Col4, Col5, Col6, Col7, Col8, Col9, Col10 ) SELECT 4 AS a, free.Col1, free.Col2, free.Col3, free.Col4, free.Col5, free.Col6, free.Col7, free.Col8, free.Col9, free.Col10 From free WHERE (((free.Note)=0));", 0);
                // With the statement above, free rows with Note 0 move to note 4 and rows with
                // Note 1 to note 5.
                this.DBExec("INSERT INTO notedata ( [Note], Col1, Col2, Col3, Col4, Col5, Col6, Col7, Col8, Col9, Col10 ) SELECT 5 AS a, free.Col1, free.Col2, free.Col3, free.Col4, free.Col5, free.Col6, free.Col7, free.Col8, free.Col9, free.Col10 From free WHERE (((free.Note)=1));", 0);
                // WHERE 1=0 returns no rows, only the notebook column layout, so make_memotable
                // and the loop below fill an empty table whose rows carry noteno, fldno, fldtype,
                // fldname and dsprow.
                System.Data.DataTable notebook = this.GetTable("SELECT * FROM notebook WHERE 1=0");

                string[] col;

                // The gift and asset layout arrays start with a "-" title entry, then field
                // entries whose first character is a digit and whose remaining text is the field
                // name, and end with a single digit.
                col = new string[] { "-贈答(送)",
                    "3日付","1氏名","1事柄","0品名","5金額","0備考","1"};
                make_memotable(notebook, 1, col);
                col = new string[] { "-贈答(受)",
                    "3日付","1氏名","1事柄","0品名","5金額","0備考","1"};
                make_memotable(notebook, 2, col);
                col = new string[] { "-お祝い", "-お見舞い", "-お中元", "-お歳暮" };
                make_memotable(notebook, 1, col, -3);
                col = new string[] { "-お祝い", "-お見舞い", "-お中元", "-お歳暮" };
                make_memotable(notebook, 2, col, -3);


                col = new string[] { "-財産",
                    "0品名","1保管場所","3購入日","7購入額","7評価額","0備考","3"};
                make_memotable(notebook, 3, col);
                // Notes 1 to 3 are taken by the gift and asset layouts, so free notebooks are
                // numbered from 4, and each later layout takes the next number.
                int notecount = 4;

                //自由帖のデータを実装
                for (int k = 0; k <= 1; k++)
                {
                    exist = false;
                    for (int i = 1; i <= 10; i++)
                    {
                        // Setting names join k and i without a separator, e.g. k 0, i 3 reads
                        // "Free_03" and k 1, i 10 reads "Free_110". A value read here is deleted
                        // from the settings whether or not it is used, and a value of one
                        // character or fewer defines no field.
                        string wstr = this.getDefStr("Free_" + k + i, "");
                        if (wstr != "") this.deleteDef2("Free_" + k + i);
                        if (wstr.Length > 1)//0なら項目なし
                        {
                            System.Data.DataRow dr = notebook.NewRow();
                            dr["noteno"] = notecount;
                            dr["fldno"] = i;
                            // The leading digit must be 0 to 5 to pick a type from the six-entry
                            // table, and the rest becomes the field name; e.g. "2Weight" gives
                            // fldtype 3 and fldname "Weight".
                            dr["fldtype"] = new int[] { 0, 2, 3, 4, 8, 5 }[int.Parse(wstr.Substring(0, 1))];
                            dr["fldname"] = wstr.Substring(1);
                            dr["dsprow"] = 0;
                            notebook.Rows.Add(dr);
                            exist = true;
                        }
                    }
                    string fldname = this.getDefStr("FreeTitle_" + k, "");
                    if (fldname != "") this.deleteDef2("FreeTitle_" + k);
                    // A notebook gets a header row (fldno 0, fldtype -1) only if at least one
                    // field was found; a missing title becomes "自由帳" plus k, e.g. "自由帳1", and
                    // notecount advances only in this case.
                    if (exist)
                    {
                        if (fldname == "") fldname = "自由帳" + k;
                        System.Data.DataRow dr = notebook.NewRow();
                        dr["noteno"] = notecount;
                        dr["fldno"] = 0;
                        dr["fldtype"] = -1;
                        dr["fldname"] = fldname;
                        dr["dsprow"] = notecount;
                        notebook.Rows.Add(dr);
                        notecount++;
                    }
                }
                {//ローン計算のレイアウトを作成
                    System.Data.DataRow dr = notebook.NewRow();
                    // The loan calculation gets a header row only, with noteno -1 and dsprow 6,
                    // and takes no note number.
                    dr["noteno"] = -1;
                    dr["fldno"] = 0;
                    dr["fldtype"] = -1;
                    dr["fldname"] = "ローン計算";
                    dr["dsprow"] = 6;
                    notebook.Rows.Add(dr);
                }

                col = new string[] { "-お店情報",
                    "0店名","0営業時間","0休業日","0住所","0電話番号","0メモ","0"};
                make_memotable(notebook, notecount, col);
                notecount++;

                col = new string[] { "-健康管理",
                    "1名前","3日付","4身長","4体重", "4体温","4体脂肪","4血圧","0メモ","2"};
                make_memotable(notebook, notecount, col);
                notecount++;

                // The source tables are dropped only after their rows were copied into notedata
                // above.
                this.DropTable("gift");
                this.DropTable("free");
                this.DropTable("zaisan");

            }
            if (!this.CheckTableExists("diarycg"))
            {
                //CGのテーブル作成
                this.DBExec("create table diarycg([date] Datetime, [cgdata] LongBinary, [cgdraw]  LongBinary, [cgmask] LongBinary, [CgExt] Text(8), [CgFile] Text(16), [dsprow] Integer); ", 0);
            }

            if (!this.CheckTableExists("macrok"))
            {
                //赤字丸子
                this.DBExec("create table macrok( [id] AUTOINCREMENT, [receiptno] Long, [bday] Long, [price] Currency, [number] Integer, [stat] Integer, [bonus] Currency);", 0);
                // One macrok row is made per non-zero kakei.ID2: receiptno = ID2, price = sum of
                // money, number = row count, bday = smallest iday, bonus 0.1, and stat 0 for a
                // positive ID2 or 1 for a negative one. E.g. three rows with ID2 7 and money 100,
                // 200, 300 give receiptno 7, price 600, number 3, stat 0. This has to run before
                // the price block below drops kakei.id2.
                this.DBExec("INSERT INTO macrok ( receiptno, price, stat, [number], bday, bonus ) SELECT DISTINCTROW kakei.ID2, Sum(kakei.money) AS moneyのSum, IIf([id2]>0,0,1) AS fx1, Count(1) AS fx2, Min(kakei.iday) AS idaymin, 0.1 as bonus0 From kakei GROUP BY kakei.ID2, IIf([id2]>0,0,1) HAVING (((kakei.ID2)<>0));", 0);
            }
            //領収書テーブルのＩＤを変更する
            if (this.GetColumnSchema("receipt", "receiptno") == null)
            {
                // receiptno takes over id2's values before id2 is dropped; doing the DROP first
                // would lose them.
                this.DBExec("ALTER TABLE receipt ADD COLUMN receiptno long DEFAULT 0", 0);
                this.DBExec("UPDATE receipt SET receiptno=id2", 0);
                this.DBExec("ALTER TABLE receipt DROP COLUMN id2", 0);
            }

            //--単価とかのデータ追加
            if (this.GetColumnSchema("kakei", "price") == null)
            {
                // The kakei row count plus one is used as an offset added to receipt numbers; e.g.
                // 250 kakei rows give 251, so a receiptno of 3 becomes kakei.receipt 254.
                int i = this.GetTableValue("SELECT COUNT(*) as cnt FROM kakei");
                i++;

                this.DBExec("ALTER TABLE kakei ADD COLUMN price single DEFAULT 0 NOT NULL", 0);
                this.DBExec("ALTER TABLE kakei ADD COLUMN quantity single DEFAULT 0 NOT NULL", 0);
                this.DBExec("ALTER TABLE kakei ADD COLUMN comment Text(40) DEFAULT '' NOT NULL", 0);
                //--ここから、まずはYahoo対策です（２３．３６．５から）
                this.DBExec("ALTER TABLE kakei ADD COLUMN receipt Long DEFAULT 0 NOT NULL", 0);
                // Every existing row gets price equal to money and quantity 1, so price times
                // quantity still equals the old amount.
                this.DBExec("UPDATE DISTINCTROW kakei SET kakei.price = [money], kakei.quantity = 1, kakei.comment = '';", 0);
                this.DBExec("UPDATE DISTINCTROW kakei INNER JOIN receipt ON kakei.ID = receipt.kakei SET kakei.receipt = receipt.receiptno+" + i.ToString(), 0);
                // Rows still without a receipt number get one built from iday and id:
                // (iday-25569)*24*3600+id, e.g. iday 25570 and id 5 give 86400+5 = 86405. The next
                // line then overwrites rows with a non-zero id2 with that id2.
                this.DBExec("UPDATE DISTINCTROW kakei SET kakei.receipt = (kakei.iday-25569)*24*3600+kakei.id WHERE kakei.receipt Is Null;", 0);
                this.DBExec("UPDATE DISTINCTROW kakei SET kakei.receipt = kakei.id2 WHERE kakei.id2 <> 0;", 0);
                // receipt rows whose receiptno is still 0 get their own id plus the same offset.
                this.DBExec("UPDATE DISTINCTROW receipt SET receipt.receiptno = receipt.id+" + i.ToString() + " WHERE receipt.receiptno=0", 0);

                //備考コピー
                this.DBExec("UPDATE DISTINCTROW kakei LEFT JOIN hinmei ON kakei.memo = hinmei.memo SET kakei.comment = kakei.memo WHERE hinmei.memo Is Null;", 0);
                // The line above copied memo into comment for memos with no hinmei entry; clearing
                // memo only afterwards keeps that text.
                this.DBExec("UPDATE DISTINCTROW kakei LEFT JOIN hinmei ON kakei.memo = hinmei.memo SET kakei.memo = '' WHERE hinmei.memo Is Null;", 0);
                //id2の必要性がなくなったので廃止する
                if (this.CheckIndexExists("kakei", "ID2"))//柵にインデックスがあったので削除する
                {
                    // The ID2 index is removed first, because Jet will not drop a column while an
                    // index still uses it.
                    this.DBExec("DROP INDEX ID2 ON kakei", 0);
                }
                // After id2 is gone, the receipt formula from above is applied once more to any
                // row still null.
                this.DBExec("ALTER TABLE kakei DROP COLUMN id2", 0);
                //値引きの該当がないものはreceiptのレコード番号を独自によばすカウントで追加
                this.DBExec("UPDATE DISTINCTROW kakei SET kakei.receipt = (kakei.iday-25569)*24*3600+kakei.id WHERE kakei.receipt Is Null;", 0);

            }
            //備品テーブルに追加
            if (this.GetColumnSchema("hinmei", "price") == null)
            {
                // price and quantity are added to hinmei only when price is missing.
                this.DBExec("ALTER TABLE hinmei ADD COLUMN price Single DEFAULT 0 NOT NULL", 0);
                this.DBExec("ALTER TABLE hinmei ADD COLUMN quantity Single DEFAULT 0 NOT NULL", 0);
                // Existing items get price equal to money and quantity 1, the same seeding used
                // for kakei.
                this.DBExec("UPDATE DISTINCTROW hinmei SET hinmei.price = [money], hinmei.quantity = 1;", 0);
            }
            //項目マスターのフィールドサイズ変更
            System.Data.DataTable memors = this.GetTable("SELECT TOP 1 * FROM memoTBL");
            //文字列フィールドの長さ指定しておく
            if (memors.Columns["memoname"].MaxLength <= UtiwakeMaxLength)
            {
                // memoname is widened to Text(40) when the MaxLength reported for it is at most
                // UtiwakeMaxLength.
                this.DBExec("ALTER TABLE memoTBL ALTER COLUMN memoname text(40)", 0);
            }
            // The table was read only for its column metadata and is released here.
            memors.Dispose();



            //--自動仕訳登録
            exist = this.CheckTableExists("monauto");
            // A monauto table without xday is dropped and recreated with the full column list,
            // which discards any rows it held.
            if (exist && (this.GetColumnSchema("monauto", "xday") == null)) //列が存在していなければ追加
            {
                //デフォルトの０がうまく処理できなかったので、作り直し
                this.DBExec("DROP TABLE monauto", 0);
                exist = false;
            }
            if (!exist)
            {
                this.DBExec("create table monauto([id] AUTOINCREMENT, [komoku] Long, [utiwake] Text(16), [money] Currency, [memo] Text(40), [bank] Long, [shop] Text(40), [mday] Long, [tday] Long, [comment] Text(40), [xday] Long, [lday] Long, [cday] Long);", 0);
            }




            //--カードのビュー
            exist = this.CheckViewExists("cardall");
            if (exist)
            {
                // The existing cardall view is inspected through the columns of a one-row read; if
                // it lacks idaymin it is treated as an older definition, dropped and rebuilt.
                System.Data.DataTable dr = this.GetTable("SELECT TOP 1 * FROM cardall");
                bool upd = true;
                foreach (System.Data.DataColumn item in dr.Columns)
                {
                    if (item.ColumnName == "idaymin")
                    {
                        upd = false;
                    }
                }
                if (upd)
                {
                    this.DropView("cardall");
                    exist = false;
                }
            }
            if (!exist)
            {
                // cardall groups kakei by cday, shop, receipt, bank name, macrok link and bank2,
                // keeps only groups with bank2 of 0 or more, and adds the smallest iday, the money
                // total, the row count and the smallest ctype.
                string sql = "SELECT DISTINCTROW kakei.cday, Min(kakei.iday) AS idaymin, kakei.shop, kakei.receipt, bankTBL.bankname2, " +
                " Sum(kakei.money) AS money_sum, Count(1) AS cnt, Min(komokuTBL.ctype) AS ctypemin, macrok.id AS mid, macrok.bday " +
                "FROM ((kakei INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) INNER JOIN bankTBL ON kakei.bank = bankTBL.bank) " +
                "LEFT JOIN macrok ON kakei.receipt = macrok.receiptno GROUP BY kakei.cday, kakei.shop, kakei.receipt, bankTBL.bankname2, macrok.id, macrok.bday, kakei.bank2 " +
                "Having (((kakei.bank2) >= 0)) ORDER BY kakei.cday;";
                this.CreateView("cardall", sql);
            }
            // bankcard and bankbank are created only when absent; an existing view of either name
            // is left as it is.
            exist = this.CheckViewExists("bankcard");
            if (!exist)
            {
                string sql = "SELECT DISTINCTROW kakei.cday, kakei.bank, kakei.bank2, bankTBL.bankname2, Sum(kakei.money) AS money_sum, komokuTBL.ctype " +
                    "FROM (kakei INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) INNER JOIN bankTBL ON kakei.bank = bankTBL.bank " +
                    "GROUP BY kakei.cday, kakei.bank, kakei.bank2, bankTBL.bankname2, komokuTBL.ctype ORDER BY kakei.cday;";
                this.CreateView("bankcard", sql);
            }
            if (!this.CheckViewExists("bankbank"))
            {
                string sql = "SELECT DISTINCTROW kakei.*, komokuTBL.komokuname, komokuTBL.ctype, bankTBL.bankname2 FROM (bankTBL INNER JOIN kakei ON bankTBL.bank = kakei.bank) INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku;";
                this.CreateView("bankbank", sql);
            }

            //--全部のビュー
            if (!this.CheckViewExists("kakeilist4"))
            {
                string sql = "SELECT DISTINCTROW kakei.*, komokuTBL.komokuname, bank.bankname2, komokuTBL.ctype, receipt.receiptno, receipt.shop AS shop2, macrok.id AS mid "
                + "FROM (((kakei INNER JOIN bank ON kakei.bank = bank.bank) INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku)  "
                +"LEFT JOIN receipt ON kakei.ID = receipt.kakei) LEFT JOIN macrok ON kakei.receipt = macrok.receiptno ORDER BY kakei.iday, kakei.ID;";
                this.CreateView("kakeilist4", sql);
            }

            //--最終値段ビュー
            if (!this.CheckViewExists("btmp_price"))
            {
                // btmp_price and btmplist are created together, and only when btmp_price is
                // missing. btmp_price is the unit-price counterpart of bottomprice, taking the
                // lowest price instead of money.
                this.CreateView("btmp_price", "SELECT DISTINCTROW bottompriceone2.memo, Min(bottompriceone2.price) AS price FROM bottompriceone2 INNER JOIN hinmei ON bottompriceone2.memo = hinmei.memo GROUP BY bottompriceone2.memo ORDER BY bottompriceone2.memo;");
                this.CreateView("btmplist", "SELECT DISTINCTROW btmp_price.memo, btmp_price.price, kakei.shop, Max(kakei.iday) AS iday, kakei.utiwake,  komokuTBL.komokuname, komokuTBL.dsprow "
                        + " FROM btmp_price INNER JOIN ((kakei LEFT JOIN receipt ON kakei.ID = receipt.kakei) "
                        + " INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) ON (btmp_price.memo = kakei.memo) AND (btmp_price.price = kakei.price) "
                        + " GROUP BY btmp_price.memo, btmp_price.price, kakei.shop, kakei.utiwake, komokuTBL.komokuname, komokuTBL.dsprow;");
            }
            //--使わないＤＢ＝＞削除
            if (this.CheckViewExists("kakeibank")) this.DBExec("DROP VIEW kakeibank", 0);//kakeilist4の元データ(数年前)
            // Views no longer used are dropped if they exist.
            if (this.CheckViewExists("kakeilist3")) this.DBExec("DROP VIEW kakeilist3", 0);//kakeilist4の元データ(2008/11/3)
            if (this.CheckViewExists("kakeilist")) this.DBExec("DROP VIEW kakeilist", 0);//ごみ


        }






        /// <summary>
        /// ビューを変更して新しくしないといけないときに利用
        /// </summary>
        public void CheckBottompriceView()
        {
            // The outer catch swallows errors anywhere in this method, so views after the failing
            // statement are not created on this call.
            try
            {
                // When bottompriceone2 has to be created, the views built on it are dropped so
                // that the checks below recreate them against the new definition. The inner catch
                // makes a missing view harmless, but the first DROP that fails skips all the drops
                // after it.
                if (!this.CheckViewExists("bottompriceone2"))
                {
                    //--要素がINTになったのでビューも変更する
                    this.CreateView("bottompriceone2", "SELECT DISTINCTROW kakei.*, komokuTBL.komokuname "
                                + "FROM(kakei INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) LEFT JOIN receipt ON kakei.ID = receipt.kakei "
                                + "WHERE(((kakei.utiwake) <> \"消費税\")) ORDER BY kakei.iday;");

                    //--上記ビューに連鎖する物たちも削除
                    try
                    {
                        this.DBExec("DROP VIEW bottomprice", 0);
                        this.DBExec("DROP VIEW bottompricelist4", 0);
                        this.DBExec("DROP VIEW bottompricelist51", 0);
                        this.DBExec("DROP VIEW btmp_price", 0);
                        this.DBExec("DROP VIEW btmplist2", 0);
                    }
                    catch (Exception)
                    {
                    }
                }

                //--上記ビューをもとに、支払った最終価格（行ビュー）の作成
                if (!this.CheckViewExists("bottomprice"))
                {
                    // Views are created in dependency order: bottomprice, then bottompricelist4 on
                    // it, then bottompricelist51 on that; btmp_price and btmplist2 follow the same
                    // pattern for unit price.
                    this.CreateView("bottomprice", "SELECT DISTINCTROW bottompriceone2.memo, Min(bottompriceone2.money) AS [money] FROM bottompriceone2 INNER JOIN hinmei ON bottompriceone2.memo = hinmei.memo GROUP BY bottompriceone2.memo ORDER BY bottompriceone2.memo;");
                    //--上記ビューを利用して複雑なビュー計算結果を生成
                }
                if (!this.CheckViewExists("bottompricelist4"))
                {
                    this.CreateView("bottompricelist4", "SELECT DISTINCTROW bottomprice.memo, bottomprice.money, kakei.shop, Max(kakei.iday) AS iday, kakei.utiwake, komokuTBL.komokuname, komokuTBL.dsprow " +
                        "            FROM bottomprice INNER JOIN((kakei LEFT JOIN receipt ON kakei.ID = receipt.kakei) INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) ON(bottomprice.memo = kakei.memo) AND(bottomprice.money = kakei.money) " +
                        "            GROUP BY bottomprice.memo, bottomprice.money, kakei.shop, kakei.utiwake, komokuTBL.komokuname, komokuTBL.dsprow;");
                }
                if (!this.CheckViewExists("bottompricelist51"))
                {
                    // bottompricelist51 joins back to kakei on money and iday to attach the
                    // largest comment among the matching rows as comment2.
                    this.CreateView("bottompricelist51", "SELECT bottompricelist4.memo, bottompricelist4.money, bottompricelist4.shop, bottompricelist4.iday, bottompricelist4.utiwake, bottompricelist4.komokuname, bottompricelist4.dsprow, Max(kakei.comment) AS comment2 "
                        + " FROM bottompricelist4 LEFT JOIN kakei ON(bottompricelist4.money = kakei.money) AND(bottompricelist4.iday = kakei.iday) "
                        + " GROUP BY bottompricelist4.memo, bottompricelist4.money, bottompricelist4.shop, bottompricelist4.iday, bottompricelist4.utiwake, bottompricelist4.komokuname, bottompricelist4.dsprow;");
                }



                //--単価版
                if (!this.CheckViewExists("btmp_price"))
                {
                    this.CreateView("btmp_price", "SELECT DISTINCTROW bottompriceone2.memo, Min(bottompriceone2.price) AS price FROM bottompriceone2 INNER JOIN hinmei ON bottompriceone2.memo = hinmei.memo GROUP BY bottompriceone2.memo ORDER BY bottompriceone2.memo;");
                }
                if (!this.CheckViewExists("btmplist2"))
                {

                    // Last picks the comment from one grouped row as comment2, so the value
                    // depends on row order within each group.
                    this.CreateView("btmplist2", "SELECT DISTINCTROW btmp_price.memo, btmp_price.price, kakei.shop, Max(kakei.iday) AS iday, kakei.utiwake, komokuTBL.komokuname, komokuTBL.dsprow, Last(kakei.comment) AS comment2 "
                             + "FROM btmp_price INNER JOIN((kakei LEFT JOIN receipt ON kakei.ID = receipt.kakei) INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) ON(btmp_price.memo = kakei.memo) AND(btmp_price.price = kakei.price) "
                             + "GROUP BY btmp_price.memo, btmp_price.price, kakei.shop, kakei.utiwake, komokuTBL.komokuname, komokuTBL.dsprow;");
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// オリジナルデータ（２３付きが）用カナを追加する時
        /// </summary>
        /// <param name="tbl"></param>
        /// <param name="fld"></param>
        private void set_kana4olddata(string tbl, string fld)
        {
            // kana is added as a NOT NULL Text(40) column only when tbl lacks it, and the UPDATE
            // then sets it to '' on every row so existing rows hold no null.
            if (this.GetColumnSchema(tbl, "kana") == null)
            {
                this.DBExec("ALTER TABLE " + tbl + " ADD COLUMN kana Text(40) DEFAULT '' NOT NULL", 0);
                this.DBExec("UPDATE " + tbl + " SET kana=''", 0);
            }
        }
        #endregion
    }
}
