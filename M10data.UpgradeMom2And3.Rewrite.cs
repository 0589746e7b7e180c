/*
 * Brings an older database file up to the current schema by creating missing tables and views,
 * adding or retyping columns, and moving data out of older layouts. Each step first probes the
 * schema (CheckTableExists, CheckViewExists, GetColumnSchema, CheckIndexExists) or a stored
 * setting read with getDefStr/getDefNum, so most work is skipped once it has been done. Statements
 * run one at a time through DBExec. make_table21 records finished steps as settings through
 * writeDef, and make_table3 later reads the receipt and hinmei tables that make_table21 creates
 * when they are missing. CheckImportTable and CheckBottompriceView are public and can be called on
 * their own.
 */
using System;
using System.Data;
using System.Globalization;
using System.Timers;
using System.Windows.Forms;
using C1.Win.C1Command;
using C1.Win.C1Input;
using Microsoft.VisualBasic.CompilerServices;
using mom10.MyLib;

namespace mom10
{
    public partial class M10data : IDisposable
    {
        /// <summary>
        /// Makes the import table match the layout that the CREATE statement below would produce.
        /// It adds each missing column, then turns remaining nullable columns into NOT NULL ones.
        /// The default name is the one that triggers the rebuild at the end.
        /// </summary>
        public void CheckImportTable(string tableName = "kakeiimport")
        {
            if (!CheckTableExists(tableName))
            {
                // A freshly created table already has every column checked below except fitid,
                // import and Subtotal, so for a new table only those three ALTERs run.
                string qryText = "CREATE TABLE " + tableName + "([id] AUTOINCREMENT PRIMARY KEY, [iday] LONG DEFAULT 0 NOT NULL, " + " [cday] LONG DEFAULT 0 NOT NULL, [komoku] LONG DEFAULT 0 NOT NULL, " + " [utiwake] Text(20) DEFAULT '' NOT NULL, [money] LONG DEFAULT 0 NOT NULL, " + " [memo] Text(40) DEFAULT '' NOT NULL, " + " [bank] LONG DEFAULT 0 NOT NULL, [bank2] LONG DEFAULT 0 NOT NULL, [bank3] LONG DEFAULT 0 NOT NULL, " + " [shop] Text(40) DEFAULT '' NOT NULL, [price] LONG DEFAULT 0 NOT NULL, [quantity] FLOAT DEFAULT 0 NOT NULL, " + " [comment] Text(40) DEFAULT '' NOT NULL, [receipt] LONG DEFAULT 0 NOT NULL, " + " [appid] LONG DEFAULT 0 NOT NULL, [modifyday] DATETIME DEFAULT 0 NOT NULL, " + " [tax] LONG DEFAULT 0 NOT NULL, [momcheck] LONG DEFAULT 0 NOT NULL);";
                DBExec(qryText);
            }

            // Each probe returns null when the column is absent, so running this method again adds
            // nothing twice.
            if (GetColumnSchema(tableName, "fitid") == null)
            {
                DBExec("ALTER TABLE " + tableName + " ADD COLUMN fitid Text(255) DEFAULT '' NOT NULL");
            }

            if (GetColumnSchema(tableName, "id") == null)
            {
                DBExec("ALTER TABLE " + tableName + " ADD COLUMN id AUTOINCREMENT PRIMARY KEY");
            }

            if (GetColumnSchema(tableName, "Subtotal") == null)
            {
                DBExec("ALTER TABLE " + tableName + " ADD COLUMN Subtotal LONG DEFAULT 0 NOT NULL");
            }

            if (GetColumnSchema(tableName, "bank2") == null)
            {
                DBExec("ALTER TABLE " + tableName + " ADD COLUMN bank2 LONG DEFAULT 0 NOT NULL");
            }

            if (GetColumnSchema(tableName, "bank3") == null)
            {
                DBExec("ALTER TABLE " + tableName + " ADD COLUMN bank3 LONG DEFAULT 0 NOT NULL");
            }

            if (GetColumnSchema(tableName, "appid") == null)
            {
                DBExec("ALTER TABLE " + tableName + " ADD COLUMN appid INTEGER DEFAULT 0 NOT NULL");
            }

            if (GetColumnSchema(tableName, "modifyday") == null)
            {
                DBExec("ALTER TABLE " + tableName + " ADD COLUMN modifyday DATETIME DEFAULT 0 NOT NULL");
            }

            if (GetColumnSchema(tableName, "import") == null)
            {
                DBExec("ALTER TABLE " + tableName + " ADD COLUMN import Text(10) DEFAULT '' NOT NULL");
                // Every row that existed before import was added holds either the default '' or
                // null in it, so this delete clears all older rows and keeps only rows written
                // after the column exists.
                DBExec("DELETE * FROM " + tableName + " WHERE import='' OR import is null");
            }

            // Each schema row gives the column name, its DATA_TYPE code as text, and for text
            // columns the maximum length that is reused when the column is redeclared.
            DataRow[] drs = GetNullColumn(tableName);
            try
            {
                // The try wraps the whole loop, so the first statement that throws ends the work
                // for all remaining columns without any error being reported.
                foreach (DataRow dr in drs)
                {
                    string colName = dr["COLUMN_NAME"].ToString();
                    string dateType = dr["DATA_TYPE"].ToString();
                    // Code 130 is treated as text and keeps its length, for example Text(40) stays
                    // Text(40). Codes 7, 6 and 4 map to Datetime, Money and Double, and any other
                    // code becomes Long.
                    if (dateType == "130")
                    {
                        // Nulls are filled before the ALTER so the NOT NULL declaration has no
                        // null rows left to reject. Text columns get '' and all other types get 0.
                        DBExec("UPDATE " + tableName + " SET [" + colName + "]='' WHERE [" + colName + "] is Null");
                        var maximumLength = Convert.ToInt32(dr["CHARACTER_MAXIMUM_LENGTH"]);
                        DBExec("ALTER TABLE " + tableName + " ALTER COLUMN [" + colName + "] Text(" + maximumLength + ") NOT NULL");
                    }
                    else if (dateType == "7")
                    {
                        DBExec("UPDATE " + tableName + " SET [" + colName + "]=0 WHERE [" + colName + "] is Null");
                        DBExec("ALTER TABLE " + tableName + " ALTER COLUMN [" + colName + "] Datetime NOT NULL"); // DATETIME
                    }
                    else if (dateType == "6")
                    {
                        DBExec("UPDATE " + tableName + " SET [" + colName + "]=0 WHERE [" + colName + "] is Null");
                        DBExec("ALTER TABLE " + tableName + " ALTER COLUMN [" + colName + "] Money NOT NULL"); // MONEY
                    }
                    else if (dateType == "4")
                    {
                        DBExec("UPDATE " + tableName + " SET [" + colName + "]=0 WHERE [" + colName + "] is Null");
                        DBExec("ALTER TABLE " + tableName + " ALTER COLUMN [" + colName + "] Double NOT NULL"); // Double
                    }
                    else
                    {
                        DBExec("UPDATE " + tableName + " SET [" + colName + "]=0 WHERE [" + colName + "] is Null");
                        DBExec("ALTER TABLE " + tableName + " ALTER COLUMN [" + colName + "] Long NOT NULL"); // Long
                    }
                }
            }
            catch (Exception)
            {
            }

            // old MOMMYBANK.EXE make "NULL" value of money. there are the problem of NOT NULL..
            drs = GetNullColumn("kakeiimport");
            // The check always looks at kakeiimport. The rebuild only runs when this call was made
            // for that table, so the nested call for kakeiimport2 cannot recurse again.
            if (drs.Length != 0 && tableName == "kakeiimport")
            {
                // If kakeiimport2 did not exist, this creates it with NOT NULL columns. If it
                // already exists, it only gets the same column fixes.
                CheckImportTable("kakeiimport2");
                // Rows are appended to kakeiimport2, then kakeiimport is dropped and recreated
                // from it with SELECT INTO. kakeiimport2 is not dropped here.
                DBExec("INSERT INTO kakeiimport2 SELECT * FROM kakeiimport;");
                DBExec("DROP TABLE kakeiimport;");
                DBExec("SELECT * INTO kakeiimport FROM kakeiimport2;");
            }
        }

        /// <summary>
        /// Upgrades the ledger tables. One block runs only while the DataType setting sorts at or
        /// before "MOM23" and ends by writing Make23. After it come steps gated by the Make231 and
        /// MakeImom flags, and then a modifyday type check that runs on every call.
        /// </summary>
        private void make_table21()
        {
            // The comparison is case-sensitive on the upper-cased setting. "MOM21" compares below
            // "MOM23" and enters the block, while "MOM30" compares above it and skips the block.
            if (string.Compare(getDefStr("DataType", "").ToUpper(), "MOM23", false) <= 0)
            {
                if (!CheckTableExists("hinmei"))
                {
                    DBExec("create table hinmei([ID] AUTOINCREMENT, [komoku] Long, [utiwake] Text(20), [memo] Text(40),[money] Currency, " + " [tax] Long,[mday] Long, [cnt] Long, [price] Currency, [quantity] Single NOT NULL, [kana] Text(80) NOT NULL);");
                }
                // Hinmeicheck defaults to 1, so make_hinmeitable runs unless the setting has been
                // stored as 0.
                if (getDefNum("Hinmeicheck", 1m) != default(decimal))
                {
                    make_hinmeitable();
                }
                if (!CheckTableExists("receipt"))
                {
                    // SELECT INTO with the filter iday<0 builds receipt with kakei's ID, iday and
                    // memo columns plus constant zero columns. Rows are copied only where iday is
                    // negative.
                    DBExec("SELECT DISTINCTROW kakei.ID, 0 AS kakei, 0 AS id2, kakei.iday,0 as tax, kakei.memo,kakei.memo AS shop INTO receipt From kakei WHERE ((kakei.iday<0));");
                }
                // -1 is the default when no TaxKomoku setting exists. Only -1 leads to the calc
                // rebuild below; the -2 set for an invalid stored value and a stored 0 both skip
                // it.
                int taxKomoku = Conversions.ToInteger(getDefNum("TaxKomoku", -1m));
                // Do not assume Tax's komoku is "Tax" only.
                if (taxKomoku > 0)
                {
                    // A stored positive value is kept only if that komoku row exists and its
                    // komoku2 is 0. Otherwise the value becomes -2.
                    DataTable komokuTable = GetTable("SELECT * FROM komokuTBL WHERE komoku=" + taxKomoku);
                    if (komokuTable.Rows.Count == 0)
                    {
                        taxKomoku = -2;
                    }
                    else if ((int)komokuTable.Rows[0]["komoku2"] != 0)
                    {
                        taxKomoku = -2;
                    }
                }
                else
                {
                    // With no usable stored value, the first komokuTBL row named 税金 whose dsprow2
                    // is 0 or null is adopted and saved. That also keeps the value away from -1.
                    DataTable tax = GetTable("SELECT * FROM komokuTBL WHERE komokuname='税金' AND (dsprow2=0 OR (dsprow2 is NULL))");
                    if (tax.Rows.Count != 0)
                    {
                        taxKomoku = (int)tax.Rows[0]["komoku"];
                        writeDef("TaxKomoku", taxKomoku.ToString());
                    }
                }
                if (taxKomoku == -1)
                {
                    DropTable("_calcYosan");
                    // Snapshots every calc row with mmode 2 or 6 together with the komoku that its
                    // dsprow currently points to, before any new item is inserted.
                    DBExec("SELECT calc.*, komokuTBL.komoku INTO _calcYosan FROM calc INNER JOIN komokuTBL ON calc.dsprow = komokuTBL.dsprow WHERE ((calc.mmode=2 Or calc.mmode=6));");

                    DataTable zeikin = GetTable("SELECT * FROM komokuTBL WHERE (komokuname='税金') And ((dsprow2=0) or (dsprow2 Is Null))");
                    if (zeikin.Rows.Count == 0)
                    {
                        // The value returned by dsprow_changeup for the new 税金 item is stored as
                        // the tax komoku.
                        taxKomoku = dsprow_changeup(16, "税金", 0, 1);
                        writeDef("TaxKomoku", taxKomoku.ToString());
                    }
                    zeikin = GetTable("SELECT * FROM komokuTBL WHERE (komokuname='残高調整') And ((dsprow2=0) or (dsprow2 Is Null))");
                    if (zeikin.Rows.Count == 0)
                    {
                        // The 残高調整 item is added without changing the TaxKomoku setting.
                        dsprow_changeup(16, "残高調整", 0, 1);
                    }
                    // After the wipe only the snapshot rows come back, so calc rows with any other
                    // mmode are gone. Each restored row is rejoined by komoku to that item's
                    // dsprow at this point, and the LEFT JOIN leaves dsprow null when the komoku
                    // no longer exists.
                    DBExec("DELETE ALL calc.* from calc;");
                    DBExec("INSERT INTO calc ( cday, [Money], mmode, dsprow ) SELECT [_calcYosan].cday, [_calcYosan].Money, [_calcYosan].mmode, komokuTBL.dsprow FROM _calcYosan LEFT JOIN komokuTBL ON [_calcYosan].komoku = komokuTBL.komoku;");
                    // RecalcChange is set whenever calc has been rewritten here.
                    RecalcChange = true;
                }

                // bottomprice gives, for each memo that also appears in hinmei, the smallest money
                // value among the rows of bottompriceone2. bottompricelist4 then joins it back to
                // kakei to find the shop and latest iday of that price.
                if (!CheckViewExists("bottomprice"))
                {
                    CreateView("bottomprice", "SELECT DISTINCTROW bottompriceone2.memo, Min(bottompriceone2.money) AS [money] FROM bottompriceone2 INNER JOIN hinmei ON bottompriceone2.memo = hinmei.memo GROUP BY bottompriceone2.memo ORDER BY bottompriceone2.memo;");
                }
                if (!CheckViewExists("bottompricelist4"))
                {
                    CreateView("bottompricelist4", "SELECT DISTINCTROW bottomprice.memo, bottomprice.money, kakei.shop, Max(kakei.iday) AS iday, kakei.utiwake, komokuTBL.komokuname, komokuTBL.dsprow " + " FROM bottomprice INNER JOIN ((kakei LEFT JOIN receipt ON kakei.ID = receipt.kakei) INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) ON (bottomprice.money = kakei.money) AND (bottomprice.memo = kakei.memo) " + " GROUP BY bottomprice.memo, bottomprice.money, kakei.shop, kakei.utiwake, komokuTBL.komokuname, komokuTBL.dsprow;");
                }

                // These ALTER steps each run only while the column is still missing, so a second
                // call leaves existing data alone.
                if (GetColumnSchema("kakei", "shop") == null)
                {
                    DBExec("ALTER TABLE kakei ADD COLUMN shop Text(20) DEFAULT '' NOT NULL");
                }

                if (GetColumnSchema("diary", "events") == null)
                {
                    DBExec("ALTER TABLE diary ADD COLUMN events long DEFAULT 0 NOT NULL");
                    if (GetColumnSchema("diary", "icon") != null)
                    {
                        // The backslash is Access integer division. For example icon 1000 gives
                        // 1000\576=1 times 16384 = 16384, plus (1000 Mod 576)\24 = 424\24 = 17
                        // times 128 = 2176, plus 1000 Mod 24 = 16, so events becomes 18576.
                        DBExec("UPDATE DISTINCTROW diary SET diary.events = ([icon]\\576)*16384+(([icon] Mod 576)\\24)*128+([icon] Mod 24);");
                    }
                }

                if (!CheckTableExists("shop"))
                {
                    // The first statement only creates the shop table with columns taken from
                    // kakei and receipt, since the filter kakei.id<0 selects no positive ID.
                    DBExec("SELECT DISTINCTROW kakei.ID, kakei.shop, receipt.iday, 0 AS cnt INTO shop FROM kakei INNER JOIN receipt ON kakei.shop = receipt.shop Where (((kakei.id) < 0)) ORDER BY kakei.shop;");
                    // Adds one row per distinct non-empty shop with its row count. A shop used by
                    // 3 kakei rows gets cnt 3, and its ID and iday stay empty.
                    DBExec("INSERT INTO shop ( shop, cnt ) SELECT DISTINCTROW kakei.shop, Count(1) AS cnt FROM kakei GROUP BY kakei.shop HAVING (((kakei.shop) Is Not Null And (kakei.shop)<>'')) ORDER BY kakei.shop;");
                }

                if (!CheckTableExists("salary"))
                {
                    // Copies kakei's column layout into salary, with ID2 reused as the model for
                    // the kakei, dsp and ctype columns. memo is then added with a default.
                    DBExec("SELECT DISTINCTROW kakei.ID, kakei.iday, kakei.memo AS title, kakei.money, kakei.ID2 AS kakei, kakei.ID2 AS dsp, kakei.ID2 AS ctype INTO salary FROM kakei WHERE (((kakei.ID)<0));");
                    DBExec("ALTER TABLE salary ADD COLUMN [memo] Text(40) DEFAULT '' NOT NULL");
                }

                writeDef("Make23", "1");
            }
            // Make231 and MakeImom act as one-time flags. Each block runs while its setting is 0
            // or missing, and writes 1 after its statements.
            if (getDefNum("Make231", 0m) <= default(decimal))
            {
                DBExec("UPDATE DISTINCTROW kakei SET kakei.shop = '' WHERE (((kakei.shop) Is Null));");
                writeDef("Make231", "1");
            }

            if (getDefNum("MakeImom", 0m) <= default(decimal))
            {
                // appid is added without a default, so the UPDATE that follows sets it to 1 on
                // every existing row.
                DBExec("ALTER TABLE kakei ADD COLUMN appid Integer");
                DBExec("UPDATE DISTINCTROW kakei SET kakei.appid = 1;");
                writeDef("MakeImom", "1");
            }

            // modifyday is rebuilt when it is missing or has any type other than DateTime. A
            // wrong-typed column is dropped first so that the ADD below can reuse its name.
            DataRow kakei_modifyday_column = GetColumnSchema("kakei", "modifyday");
            bool modifyday_change = true;
            if (kakei_modifyday_column != null)
            {
                if (kakei_modifyday_column["DataType"].ToString() != "System.DateTime")
                {
                    DBExec("ALTER TABLE kakei DROP COLUMN modifyday");
                }
                else
                {
                    modifyday_change = false;
                }
            }
            if (modifyday_change)
            {
                DBExec("ALTER TABLE kakei ADD COLUMN modifyday datetime");
                DBExec("UPDATE DISTINCTROW kakei SET kakei.modifyday = CDate([iday]);");
                // Any modifyday later than today is pulled back to today. The invariant culture
                // keeps the '/' separators in the Access #…# literal; under some cultures "/" in a
                // .NET format string would be replaced by the local date separator.
                DBExec("UPDATE DISTINCTROW kakei SET kakei.modifyday = #" + DateTime.Today.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "# where kakei.modifyday>#" + DateTime.Today.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "#");
            }
        }

        /// <summary>
        /// Moves older note data into the notebook and notedata tables, creates the diarycg and
        /// macrok tables, renames receipt.id2 to receiptno, and adds the price, quantity and
        /// receipt columns to kakei. It then widens memoTBL.memoname and rebuilds the views whose
        /// layout has changed.
        /// </summary>
        private void make_table3()
        {
            if (!CheckTableExists("notebook"))
            {
                // The whole note migration runs only while notebook is missing. At its end the
                // gift, free and zaisan tables it reads from are dropped, so it cannot run a
                // second time on the same data.
                string qry = "create table notebook( [noteid] AUTOINCREMENT, [noteno] Integer, [fldno] Integer, [fldtype] Integer, [dsprow] Integer, [colwidth] Integer, [fldname]  Text(40) DEFAULT '');";
                

                DBExec(qry);
                // notedata gets free's columns; the filter ID<0 means rows are copied only if they
                // have a negative ID.
                DBExec("SELECT DISTINCTROW free.* INTO notedata From free WHERE (((free.ID)<0));");

                // Note 1 holds gifts with send=0 and note 2 those with send=1. The date becomes a
                // yyyymmdd-shaped integer, Year*10000+Month*100+Day, and rows with iday 0 or less
                // are left out.
                DBExec("INSERT INTO notedata ( [Note], Col1, Col2, Col3, Col4, Col5, Col6 ) SELECT 1 AS a, (Year(iday)*10000+Month(iday)*100+Day(iday)), gift.name, gift.kotogara, gift.hinmei, gift.money, gift.memo From gift WHERE gift.iday>0 and gift.send=0;");
                DBExec("INSERT INTO notedata ( [Note], Col1, Col2, Col3, Col4, Col5, Col6 ) SELECT 2 AS a, (Year(iday)*10000+Month(iday)*100+Day(iday)), gift.name, gift.kotogara, gift.hinmei, gift.money, gift.memo From gift WHERE gift.iday>0 and gift.send=1;");
                // Note 3 takes every zaisan row; its date goes into Col3 instead of Col1. Notes 4
                // and 5 copy free rows whose Note is 0 and 1.
                DBExec("INSERT INTO notedata ( [Note], Col1, Col2, Col3, Col4, Col5, Col6 ) SELECT 3 AS a, zaisan.hinmei, zaisan.stay, (Year(iday)*10000+Month(iday)*100+Day(iday)), zaisan.inmoney, zaisan.outmoney, zaisan.memo FROM zaisan;");
                DBExec("INSERT INTO notedata ( [Note], Col1, Col2, Col3, Col4, Col5, Col6, Col7, Col8, Col9, Col10 ) SELECT 4 AS a, free.Col1, free.Col2, free.Col3, free.Col4, free.Col5, free.Col6, free.Col7, free.Col8, free.Col9, free.Col10 From free WHERE (((free.Note)=0));");
                DBExec("INSERT INTO notedata ( [Note], Col1, Col2, Col3, Col4, Col5, Col6, Col7, Col8, Col9, Col10 ) SELECT 5 AS a, free.Col1, free.Col2, free.Col3, free.Col4, free.Col5, free.Col6, free.Col7, free.Col8, free.Col9, free.Col10 From free WHERE (((free.Note)=1));");

                // The filter 1=0 returns no rows and only supplies notebook's schema, so NewRow
                // gives correctly typed rows for make_memotable and the code below.
                DataTable nbook = GetTable("SELECT * FROM notebook WHERE 1=0");

                string[] fldnames = new string[] { "-贈答(送)", "3日付", "1氏名", "1事柄", "0品名", "5金額", "0備考", "1" };
                make_memotable(nbook, 1, fldnames);
                fldnames = new string[] { "-贈答(受)", "3日付", "1氏名", "1事柄", "0品名", "5金額", "0備考", "1" };
                make_memotable(nbook, 2, fldnames);

                fldnames = new string[] { "-お祝い", "-お見舞い", "-お中元", "-お歳暮" };
                make_memotable(nbook, 1, fldnames, -3);
                fldnames = new string[] { "-お祝い", "-お見舞い", "-お中元", "-お歳暮" };
                make_memotable(nbook, 2, fldnames, -3);

                fldnames = new string[] { "-財産", "0品名", "1保管場所", "3購入日", "7購入額", "7評価額", "0備考", "3" };
                make_memotable(nbook, 3, fldnames);

                //カスタム
                int noteno = 4;
                // Reads up to two custom note definitions, index 0 and 1, each with fields 1 to
                // 10. Notes that have at least one field get consecutive numbers starting at 4.
                for (int noternd = 0; noternd <= 1; noternd++)
                {
                    bool noteex = false;
                    for (int fldno = 1; fldno <= 10; fldno++)
                    {
                        // Each setting is deleted as soon as it has been read, so these values are
                        // read only once.
                        string fldname = getDefStr("Free_" + noternd.ToString() + fldno.ToString(), "");
                        // Delete registry
                        if (fldname != "")
                        {
                            deleteDef2("Free_" + noternd.ToString() + fldno.ToString());
                        }
                        // The first character indexes the type table, and the rest is the field
                        // name. For example "1Name" gives fldtype 2 and name "Name". Values with
                        // fewer than two characters are skipped.
                        if (fldname.Length > 1)
                        {
                            DataRow nbookr = nbook.NewRow();
                            nbookr["noteno"] = noteno;
                            nbookr["fldno"] = fldno;
                            nbookr["fldtype"] = new int[] { 0, 2, 3, 4, 8, 5 }[int.Parse(fldname.Substring(0, 1))];
                            nbookr["fldname"] = fldname.Substring(1);
                            nbookr["dsprow"] = 0;
                            nbook.Rows.Add(nbookr);
                            noteex = true;
                        }
                    }
                    string noteTitle = getDefStr("FreeTitle_" + noternd.ToString(), "");
                    if (noteTitle != "")
                    {
                        deleteDef2("FreeTitle_" + noternd.ToString());
                    }
                    // カスタム->自由
                    if (noteex)
                    {
                        // A note that has fields but no stored title is named 自由帳 followed by its
                        // index. Its header row uses fldno 0 and fldtype -1.
                        if (noteTitle == "")
                        {
                            noteTitle = "自由帳" + noternd.ToString();
                        }
                        DataRow nbookr = nbook.NewRow();
                        nbookr["noteno"] = noteno;
                        nbookr["fldno"] = 0;
                        nbookr["fldtype"] = -1;
                        nbookr["fldname"] = noteTitle;
                        nbookr["dsprow"] = noteno;
                        nbook.Rows.Add(nbookr);
                        noteno++;
                    }
                }

                // This fixed entry uses noteno -1 with dsprow 6, so it is not numbered in the
                // custom sequence.
                DataRow nrow = nbook.NewRow();
                nrow["noteno"] = -1;
                nrow["fldno"] = 0;
                nrow["fldtype"] = -1;
                nrow["fldname"] = "ローン計算";
                nrow["dsprow"] = 6;
                nbook.Rows.Add(nrow);

                // The two preset notes take the next free numbers. With no custom notes they get 4
                // and 5; with both custom notes present they get 6 and 7.
                fldnames = new string[] { "-お店情報", "0店名", "0営業時間", "0休業日", "0住所", "0電話番号", "0メモ", "0" };
                make_memotable(nbook, noteno, fldnames);
                noteno++;
                fldnames = new string[] { "-健康管理", "1名前", "3日付", "4身長", "4体重", "4体温", "4体脂肪", "4血圧", "0メモ", "2" };
                make_memotable(nbook, noteno, fldnames);
                noteno++;

                // Dropped only after every INSERT above has copied their rows.
                DropTable("gift");
                DropTable("free");
                DropTable("zaisan");
            }

            if (!CheckTableExists("diarycg"))
            {
                DBExec("create table diarycg([date] Datetime, [cgdata] LongBinary, [cgdraw]  LongBinary, [cgmask] LongBinary, [CgExt] Text(8), [CgFile] Text(16), [dsprow] Integer); ");
            }

            if (!CheckTableExists("macrok"))
            {
                DBExec("create table macrok( [id] AUTOINCREMENT, [receiptno] Long, [bday] Long, [price] Currency, [number] Integer, [stat] Integer, [bonus] Currency);");
                // Builds one macrok row per non-zero kakei.ID2. For example three rows with ID2 -7
                // and money 100, 200 and 300 give receiptno -7, price 600, number 3, and stat 1
                // because ID2 is not positive. bonus always starts at 0.1.
                DBExec("INSERT INTO macrok ( receiptno, price, stat, [number], bday, bonus ) SELECT DISTINCTROW kakei.ID2, Sum(kakei.money) AS moneyのSum, IIf([id2]>0,0,1) AS fx1, Count(1) AS fx2, Min(kakei.iday) AS idaymin, 0.1 as bonus0 From kakei GROUP BY kakei.ID2, IIf([id2]>0,0,1) HAVING (((kakei.ID2)<>0));");
            }

            // Renames id2 to receiptno by adding the new column, copying the values and dropping
            // the old one. The copy has to come before the drop.
            if (GetColumnSchema("receipt", "receiptno") == null)
            {
                DBExec("ALTER TABLE receipt ADD COLUMN receiptno long DEFAULT 0");
                DBExec("UPDATE receipt SET receiptno=id2");
                DBExec("ALTER TABLE receipt DROP COLUMN id2");
            }

            // mom
            if (GetColumnSchema("kakei", "price") == null)
            {
                // The offset is the row count plus one. With 500 kakei rows it is 501, and receipt
                // numbers taken from the receipt table are shifted by that amount.
                int receipt_id_max = Conversions.ToInteger(GetTableValue("SELECT COUNT(*) as cnt FROM kakei")) + 1;

                DBExec("ALTER TABLE kakei ADD COLUMN price single DEFAULT 0 NOT NULL");
                DBExec("ALTER TABLE kakei ADD COLUMN quantity single DEFAULT 0 NOT NULL");
                DBExec("ALTER TABLE kakei ADD COLUMN comment Text(40) DEFAULT '' NOT NULL");
                DBExec("ALTER TABLE kakei ADD COLUMN receipt Long DEFAULT 0 NOT NULL");

                DBExec("UPDATE DISTINCTROW kakei SET kakei.price = [money], kakei.quantity = 1, kakei.comment = '';");
                DBExec("UPDATE DISTINCTROW kakei INNER JOIN receipt ON kakei.ID = receipt.kakei SET kakei.receipt = receipt.receiptno+" + receipt_id_max);
                // Rows still without a receipt get a number from iday and id. For example iday
                // 25570 and id 3 give (1)*24*3600+3 = 86403.
                DBExec("UPDATE DISTINCTROW kakei SET kakei.receipt = (kakei.iday-25569)*24*3600+kakei.id WHERE kakei.receipt Is Null;");
                // Any non-zero id2 overrides the values set above, so rows grouped by id2 keep the
                // same receipt values that macrok uses as receiptno.
                DBExec("UPDATE DISTINCTROW kakei SET kakei.receipt = kakei.id2 WHERE kakei.id2 <> 0;");
                DBExec("UPDATE DISTINCTROW receipt SET receipt.receiptno = receipt.id+" + receipt_id_max + " WHERE receipt.receiptno=0");
                // A memo with no match in hinmei is first copied into comment and only then
                // blanked. Reversing the two updates would leave comment empty.
                DBExec("UPDATE DISTINCTROW kakei LEFT JOIN hinmei ON kakei.memo = hinmei.memo SET kakei.comment = kakei.memo WHERE hinmei.memo Is Null;");
                DBExec("UPDATE DISTINCTROW kakei LEFT JOIN hinmei ON kakei.memo = hinmei.memo SET kakei.memo = '' WHERE hinmei.memo Is Null;");

                // The ID2 index is removed first so that the id2 column it covers can be dropped.
                if (CheckIndexExists("kakei", "ID2"))
                {
                    DBExec("DROP INDEX ID2 ON kakei");
                }
                DBExec("ALTER TABLE kakei DROP COLUMN id2");

                DBExec("UPDATE DISTINCTROW kakei SET kakei.receipt = (kakei.iday-25569)*24*3600+kakei.id WHERE kakei.receipt Is Null;");
            }
            if (GetColumnSchema("hinmei", "price") == null)
            {
                DBExec("ALTER TABLE hinmei ADD COLUMN price Single DEFAULT 0 NOT NULL");
                DBExec("ALTER TABLE hinmei ADD COLUMN quantity Single DEFAULT 0 NOT NULL");
                DBExec("UPDATE DISTINCTROW hinmei SET hinmei.price = [money], hinmei.quantity = 1;");
            }

            // memoTBL memoname short -> long
            DataTable d1 = GetTable("SELECT TOP 1 * FROM memoTBL");
            // memoname is widened to text(40) only while its length is at most UtiwakeMaxLength,
            // which keeps this ALTER from running on every call.
            if (d1.Columns["memoname"].MaxLength <= M10data.UtiwakeMaxLength)
            {
                DBExec("ALTER TABLE memoTBL ALTER COLUMN memoname text(40)");
            }
            d1.Dispose();

            // * monauto
            bool monautoExists = CheckTableExists("monauto");
            if (monautoExists)
            {
                // A monauto table without xday is dropped together with its rows and recreated
                // empty with the current layout.
                if (GetColumnSchema("monauto", "xday") == null)
                {
                    DBExec("DROP TABLE monauto");
                    monautoExists = false;
                }
            }
            if (!monautoExists)
            {
                DBExec("create table monauto([id] AUTOINCREMENT, [komoku] Long, [utiwake] Text(16), [money] Currency, [memo] Text(40), [bank] Long, [shop] Text(40), [mday] Long, [tday] Long, [comment] Text(40), [xday] Long, [lday] Long, [cday] Long);");
            }


            // * cardall
            bool cardallExists = CheckViewExists("cardall");
            if (cardallExists)
            {
                // Only the column list of the first row is inspected. A cardall view without
                // idaymin is dropped and rebuilt with the query below.
                DataTable d31 = GetTable("SELECT TOP 1 * FROM cardall");
                bool chkMomId = true;
                foreach (DataColumn c31 in d31.Columns)
                {
                    if (c31.ColumnName == "idaymin")
                    {
                        chkMomId = false;
                    }
                }
                if (chkMomId)
                {
                    DropView("cardall");
                    cardallExists = false;
                }
            }
            if (!cardallExists)
            {
                // Groups card rows by cday, shop, receipt and bank name and links each group to
                // macrok by receipt number. Groups whose bank2 is negative are left out.
                CreateView("cardall", "SELECT DISTINCTROW kakei.cday, Min(kakei.iday) AS idaymin, kakei.shop, kakei.receipt, bankTBL.bankname2,  Sum(kakei.money) AS money_sum, Count(1) AS cnt, Min(komokuTBL.ctype) AS ctypemin, macrok.id AS mid, macrok.bday FROM ((kakei INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) INNER JOIN bankTBL ON kakei.bank = bankTBL.bank) LEFT JOIN macrok ON kakei.receipt = macrok.receiptno GROUP BY kakei.cday, kakei.shop, kakei.receipt, bankTBL.bankname2, macrok.id, macrok.bday, kakei.bank2 Having (((kakei.bank2) >= 0)) ORDER BY kakei.cday;");
            }

            // * bankcard (cardmodeView)
            if (!CheckViewExists("bankcard"))
            {
                CreateView("bankcard", "SELECT DISTINCTROW kakei.cday, kakei.bank, kakei.bank2, bankTBL.bankname2, Sum(kakei.money) AS money_sum, komokuTBL.ctype FROM (kakei INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) INNER JOIN bankTBL ON kakei.bank = bankTBL.bank GROUP BY kakei.cday, kakei.bank, kakei.bank2, bankTBL.bankname2, komokuTBL.ctype ORDER BY kakei.cday;");
            }

            // * bankbank
            if (!CheckViewExists("bankbank"))
            {
                CreateView("bankbank", "SELECT DISTINCTROW kakei.*, komokuTBL.komokuname, komokuTBL.ctype, bankTBL.bankname2 FROM (bankTBL INNER JOIN kakei ON bankTBL.bank = kakei.bank) INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku;");
            }

            // * kakeilist4
            if (!CheckViewExists("kakeilist4"))
            {
                CreateView("kakeilist4", "SELECT DISTINCTROW kakei.*, komokuTBL.komokuname, bank.bankname2, komokuTBL.ctype, receipt.receiptno, receipt.shop AS shop2, macrok.id AS mid FROM (((kakei INNER JOIN bank ON kakei.bank = bank.bank) INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku)  LEFT JOIN receipt ON kakei.ID = receipt.kakei) LEFT JOIN macrok ON kakei.receipt = macrok.receiptno ORDER BY kakei.iday, kakei.ID;");
            }

            // Check Bottom price view again, for mom1.4 and ctRIP
            if (!CheckViewExists("btmp_price"))
            {
                // btmplist is created only together with btmp_price. If btmp_price already exists,
                // this block does not check btmplist.
                CreateView("btmp_price", "SELECT DISTINCTROW bottompriceone2.memo, Min(bottompriceone2.price) AS price FROM bottompriceone2 INNER JOIN hinmei ON bottompriceone2.memo = hinmei.memo GROUP BY bottompriceone2.memo ORDER BY bottompriceone2.memo;");
                CreateView("btmplist", "SELECT DISTINCTROW btmp_price.memo, btmp_price.price, kakei.shop, Max(kakei.iday) AS iday, kakei.utiwake, " + " komokuTBL.komokuname, komokuTBL.dsprow " + " FROM btmp_price INNER JOIN ((kakei LEFT JOIN receipt ON kakei.ID = receipt.kakei) " + " INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) ON (btmp_price.memo = kakei.memo) AND (btmp_price.price = kakei.price) " + " GROUP BY btmp_price.memo, btmp_price.price, kakei.shop, kakei.utiwake, komokuTBL.komokuname, komokuTBL.dsprow;");
            }

            // * Drop Old Views
            if (CheckViewExists("kakeibank"))
            {
                // Each older view is dropped only while it still exists, so later calls do nothing
                // here.
                DBExec("DROP VIEW kakeibank");
            }
            if (CheckViewExists("kakeilist3"))
            {
                DBExec("DROP VIEW kakeilist3");
            }
            if (CheckViewExists("kakeilist"))
            {
                DBExec("DROP VIEW kakeilist");
            }
        }

        /// <summary>
        /// Creates the chain of lowest-price views in dependency order: bottompriceone2, then
        /// bottomprice, bottompricelist4 and bottompricelist51, and separately btmp_price then
        /// btmplist2. Any exception ends the remaining steps without an error being reported.
        /// </summary>
        public void CheckBottompriceView()
        {
            try
            {
                // * bottompriceone2
                if (!CheckViewExists("bottompriceone2"))
                {
                    // bottompriceone2 lists kakei rows with their komokuname, excluding rows whose
                    // utiwake is 消費税.
                    CreateView("bottompriceone2", "SELECT DISTINCTROW kakei.*, komokuTBL.komokuname FROM" + "(kakei INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) LEFT JOIN receipt ON kakei.ID = receipt.kakei " + " WHERE(((kakei.utiwake) <> \"消費税\")) ORDER BY kakei.iday;");
                    try
                    {
                        // After bottompriceone2 is recreated, the views built on it are dropped so
                        // the checks below rebuild them on the new base. All drops share one try,
                        // so the first one that fails skips the drops after it.
                        DBExec("DROP VIEW bottomprice");
                        DBExec("DROP VIEW bottompricelist4");
                        DBExec("DROP VIEW bottompricelist51");
                        DBExec("DROP VIEW btmp_price");
                        DBExec("DROP VIEW btmplist2");
                    }
                    catch (Exception)
                    {
                        // if not exists Table, then NO action
                    }
                }
                if (!CheckViewExists("bottomprice"))
                {
                    CreateView("bottomprice", "SELECT DISTINCTROW bottompriceone2.memo, Min(bottompriceone2.money) AS [money] FROM bottompriceone2 INNER JOIN hinmei ON bottompriceone2.memo = hinmei.memo GROUP BY bottompriceone2.memo ORDER BY bottompriceone2.memo;");
                }

                // * bottompricelist4
                if (!CheckViewExists("bottompricelist4"))
                {
                    CreateView("bottompricelist4", "SELECT DISTINCTROW bottomprice.memo, bottomprice.money, kakei.shop, Max(kakei.iday) AS iday, kakei.utiwake, komokuTBL.komokuname, komokuTBL.dsprow " + " FROM bottomprice INNER JOIN((kakei LEFT JOIN receipt ON kakei.ID = receipt.kakei) INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) ON(bottomprice.memo = kakei.memo) AND(bottomprice.money = kakei.money) GROUP BY bottomprice.memo, bottomprice.money, kakei.shop, kakei.utiwake, komokuTBL.komokuname, komokuTBL.dsprow;");
                }

                // new - bottompricelist4.comment
                if (!CheckViewExists("bottompricelist51"))
                {
                    // Adds the largest comment among kakei rows with the same money and iday, one
                    // row per bottompricelist4 group.
                    CreateView("bottompricelist51", "SELECT bottompricelist4.memo, bottompricelist4.money, bottompricelist4.shop, bottompricelist4.iday, bottompricelist4.utiwake, bottompricelist4.komokuname, bottompricelist4.dsprow, Max(kakei.comment) AS comment2 FROM bottompricelist4 LEFT JOIN kakei ON(bottompricelist4.money = kakei.money) AND(bottompricelist4.iday = kakei.iday) GROUP BY bottompricelist4.memo, bottompricelist4.money, bottompricelist4.shop, bottompricelist4.iday, bottompricelist4.utiwake, bottompricelist4.komokuname, bottompricelist4.dsprow;");
                }

                // * btmp_price
                if (!CheckViewExists("btmp_price"))
                {
                    CreateView("btmp_price", "SELECT DISTINCTROW bottompriceone2.memo, Min(bottompriceone2.price) AS price FROM bottompriceone2 INNER JOIN hinmei ON bottompriceone2.memo = hinmei.memo GROUP BY bottompriceone2.memo ORDER BY bottompriceone2.memo;");
                }

                // * btmplist2
                if (!CheckViewExists("btmplist2"))
                {
                    // Same as btmplist but grouped by price and with Last(comment) as comment2.
                    CreateView("btmplist2", "SELECT DISTINCTROW btmp_price.memo, btmp_price.price, kakei.shop, Max(kakei.iday) AS iday, kakei.utiwake, komokuTBL.komokuname, komokuTBL.dsprow, Last(kakei.comment) AS comment2 FROM btmp_price INNER JOIN((kakei LEFT JOIN receipt ON kakei.ID = receipt.kakei) INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) ON(btmp_price.memo = kakei.memo) AND(btmp_price.price = kakei.price) GROUP BY btmp_price.memo, btmp_price.price, kakei.shop, kakei.utiwake, komokuTBL.komokuname, komokuTBL.dsprow;");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds the kana column to the given table when it is missing and sets it to '' on every
        /// row. If the column already exists, nothing is changed.
        /// </summary>
        private void set_kana4olddata(string tbl, string fld)
        {
            // Check, add Column
            DataRow d1 = GetColumnSchema(tbl, "kana");
            if (d1 == null)
            {
                DBExec("ALTER TABLE " + tbl + " ADD COLUMN kana Text(40) DEFAULT '' NOT NULL");
                DBExec("UPDATE " + tbl + " SET kana=''");
                return;
            }
        }
    }
}
