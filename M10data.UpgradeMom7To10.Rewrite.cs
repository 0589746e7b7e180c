/*
 * Brings an older data file up to the current layout through Jet/Access SQL sent to DBExec, in
 * steps named after the format each one reaches. Each step first checks a marker read with
 * getDefStr ("DataType", "IconMap", "MonUseType") or probes the schema with GetColumnSchema,
 * CheckTableExists, CheckIndexExists or CheckPrimaryKeyExists. Only when that check shows the
 * change is missing does it run the ALTER/CREATE/INSERT statements, and where there is a marker it
 * then records the new value with writeDef. Because of these guards, running the steps again on an
 * upgraded file mostly finds nothing to do. Some steps depend on earlier ones: make10data fills
 * kakei.bank3, which make8data adds, and make9data calls checkKakeiData and data_make9used to
 * reshape monused.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using Microsoft.VisualBasic;
using C1.Win.C1FlexGrid;
using FarPoint.Win.Spread;

namespace mom10
{
    public partial class M10data
    {
        /// <summary>
        /// Lifts files whose DataType marker sorts below "MOM7" and moves monauto rows into
        /// monauto2, which has the extra mmode column.
        /// </summary>
        private void make7data()
        {
            string dbtype;
            dbtype = getDefStr("DataType", "").ToUpper() ;
            // The comparison is ordinal-like string order, not numeric; an empty marker ("" from
            // the default) or "MOM6" sorts before "MOM7" and enters the block.
            if (string.Compare(dbtype, "MOM7") < 0)
            {
                // GetColumnSchema returns null when the column is absent, so the null test decides
                // whether the two columns still have to be added.
                DataRow r = this.GetColumnSchema("yearevent", "CgExt");

                if (r == null)
                {
                    this.DBExec("ALTER TABLE yearevent ADD COLUMN CgExt TEXT(8) DEFAULT '' NOT NULL");
                    this.DBExec("ALTER TABLE yearevent ADD COLUMN CgFile TEXT(16) DEFAULT '' NOT NULL");

                    // Rows that existed before the ALTER may still hold null, so they are filled
                    // with the empty string to match the NOT NULL default.
                    this.DBExec("UPDATE yearevent SET CGExt='' WHERE CgExt is null");
                    this.DBExec("UPDATE yearevent SET CGFile='' WHERE CgFile is null");
                }

                if (CheckIndexExists("kakei", "bank") == false)
                    this.DBExec("CREATE INDEX bank ON kakei (bank)");

                // The marker is written last, so a failure in any statement above leaves the old
                // marker and the block runs again next time.
                this.writeDef("DataType", "MOM7");
            }

            // This part is keyed only on the table's absence, not on the marker, so it also runs
            // for files already marked MOM7 or later that lack monauto2.
            if (this.CheckTableExists("monauto2") == false)
            {
                string sql;

                sql = "create table monauto2 ([id] AUTOINCREMENT,";
                sql += "[komoku] Long,[utiwake] Text(16),[money] Currency, [memo] Text(40), [bank] Long, [shop] Text(40), ";
                // mmode is the one column monauto lacks; the copy below sets it to 0 for every
                // moved row.
                sql += "[mday] Long, [tday] Long, [comment] Text(40), [xday] Long, [lday] Long,[cday] Long,[mmode] Integer);";

                this.DBExec(sql);

                // The id values are copied explicitly into the AUTOINCREMENT column, so existing
                // references to monauto ids keep pointing at the same rows.
                sql = "INSERT INTO monauto2 ( id, komoku, utiwake, [money], [memo], bank, shop, mday, tday, comment, xday, lday, cday, mmode ) ";
                sql += "SELECT monauto.id, monauto.komoku, monauto.utiwake, monauto.money, monauto.memo, monauto.bank, monauto.shop, ";
                sql += "monauto.mday, monauto.tday, monauto.comment, monauto.xday, monauto.lday, monauto.cday, 0 AS mm ";
                sql += "FROM monauto;";

                this.DBExec(sql);

                // The source is emptied only after the copy succeeded; the table itself is kept. A
                // rerun skips this block because monauto2 now exists.
                this.DBExec("DELETE * FROM monauto");
            }
        }

        /// <summary>
        /// Adds the bank3 column to kakei and ensures a top-level komokuTBL entry named チャージ with
        /// ctype 5 exists, then marks the file "MOM8".
        /// </summary>
        private void make8data()
        {
            string dbtype;
            dbtype = getDefStr("DataType", "").ToUpper();
            if (string.Compare(dbtype, "MOM8") < 0)
            {
                DataRow r = this.GetColumnSchema("kakei", "bank3");

                if (r == null)
                    this.DBExec("ALTER TABLE kakei ADD COLUMN bank3 long default 0 NOT NULL");

                DataTable t;
                bool flag = true;
                // Looks only at top-level entries (komoku2 = 0) with the exact name; if several
                // match, only the first row is examined.
                t = this.GetTable("SELECT * FROM komokuTBL WHERE komokuname='チャージ' AND komoku2 = 0");

                if (t.Rows.Count > 0)
                {
                    // A matching row whose ctype is already 5 is taken as the entry this step
                    // would create, so flag turns false and no duplicate is inserted.
                    if (System.Convert.ToInt32(t.Rows[0]["ctype"]) != 5)
                    {
                        // Renaming the old entry to チャージA frees the name for the new ctype 5 entry
                        // inserted below.
                        this.DBExec("UPDATE komokuTBL SET komokuname='チャージA' WHERE komoku=" + t.Rows[0]["komoku"]);

                        string fmsg = "家計簿マム10ではクレジットカードからのチャージに対応したため\n"
                                    + "特別費目として「チャージ」費目が追加されました。\n"
                                    + "そのため、旧バージョンで設定されていた「チャージ」費目を「チャージA」に改名しました。";

                        this.MsgBox(fmsg, MessageBoxButtons.OK, MessageBoxIcon.Information, M10data.SoundItem.Talk_おしらせだよ);
                    }
                    else
                        flag = false;
                }

                // Runs when no top-level チャージ existed or when one existed with another ctype and
                // was just renamed.
                if (flag == true)
                {
                    int n;
                    // The new entry goes after every existing one in display order: with a current
                    // maximum dsprow of 12 it gets 13.
                    n = System.Convert.ToInt32(this.GetTableValue("SELECT max(dsprow) as dmax FROM komokuTBL"));

                    this.DBExec("INSERT INTO komokuTBL ( komokuname, komoku2, ctype, dsprow, dsprow2 ) "
                                        + " VALUES ( 'チャージ', 0, 5, " + (n + 1).ToString() + ", 0 );");

                    // Every ctype 16 entry is renamed to お金の移動; this happens only along with the
                    // insert above.
                    this.DBExec("UPDATE komokuTBL SET komokuname='お金の移動'  WHERE ctype=16");
                }
                this.writeDef("DataType", "MOM8");
            }

        }      

        /// <summary>
        /// Rebuilds the EventIcon settings from a fixed table when IconMap is below "MOM7", then
        /// widens three money columns to the Jet money type where they are not yet decimal.
        /// </summary>
        private void make_inittable()
        {

            if (string.Compare(this.getDefStr("IconMap", "").ToUpper(), "MOM7") < 0)
            {
                // Each old EventIcon8nn value above zero is kept as EventOrgIcon with 800
                // subtracted: EventIcon801 = 805 becomes EventOrgIcon1 = 5.
                for (int i = 1; i <= 30; i++)
                {
                    int n;

                    n = (int)this.getDefNum("EventIcon" + (i + 800).ToString(), 0);

                    if (n > 0)
                        this.writeDef("EventOrgIcon" + i.ToString(), (n - 800).ToString());
                }

                // The old keys are deleted only after they were read above; the loop below then
                // writes the new EventIcon keys.
                this.DBExec("DELETE setup FROM setup WHERE [item] like 'EventIcon%'");

                int[] map = new int[] {
                                104,105,106,107,108,109,110,111,112,113,
                                114,115,116,117,118,119,120,151,152,153,
                                154,155,156,157,158,159,160,0,101,102,
                                103,121,122,123,124,125,126,181,182,183,
                                184,185,186,187,188,189,190,0,201,202,
                                203,204,205,206,207,208,209,210,211,219,
                                220,221,222,223,224,225,226,227,228,229,
                                230,241,242,243,244,245,246,247,248,249,
                                250,251,252,253,254,255,256,    257,0,
                                213,214,215,216,217,218,212,261,262,263,
			                    264,265,266,267,0,301,302,303,304,305,
                                306,307,308,309,310,311,312,313,314,315,
                                316,317,318,319,320,321,322,323,324,325,
                                326,327,328,329,330,341,342,343,344,345,
                                346,347,348,349,350,0,401,402,403,404,
                                405,406,407,408,409,410,411,412,413,414,
                                415,416,421,422,423,424,425,426,427,0,
                                501,502,503,504,505,506,507,508,509,510,
                                511,512,513,514,515,516,521,522,523,524,
                                525,526,527,528,529,530,531,532,533,534,
                                535,536,537,538,539,540,541,542,0,601,
                                602,603,604,605,606,607,608,609,610,611,
                                612,613,614,615,616,617,618,619,620,621,
                                622,623,624,625,626,627,628,629,631,632,
			                    0,701,702,703,704,705,706,707,708,709,
                                710,711,712,713,714,715
                                };

                // m is the hundreds block and c the position inside it; each 0 in map ends a
                // block. The first 27 values become EventIcon101 = 104 through EventIcon127 = 160,
                // then the 0 moves to block 200, so the next value is written as EventIcon201 =
                // 101.
                int m = 100;
                int c = 1;
                for (int j = 0; j < map.Length; j++)
                {
                    if (map[j] == 0)
                    {
                        m = m + 100;
                        c = 1;
                    }
                    else
                    {
                        this.writeDef("EventIcon" + (m + c).ToString(), map[j].ToString());
                        c++;
                    }
                }
                // Setting IconMap to "MOM7" stops the remap from running again and overwriting the
                // keys on a later start.
                this.writeDef("IconMap", "MOM7");
            }

            System.Data.DataRow drow;

            // The provider reports Jet currency columns as System.Decimal, so any other type marks
            // a column still stored in an older numeric type.
            drow = this.GetColumnSchema("kakei", "price");
            if (drow["DataType"].ToString() != "System.Decimal")
                this.DBExec("ALTER TABLE kakei ALTER COLUMN [price] money");

            drow = this.GetColumnSchema("hinmei", "price");
            if (drow["DataType"].ToString() != "System.Decimal")
                this.DBExec("ALTER TABLE hinmei ALTER COLUMN [price] money");

            drow = this.GetColumnSchema("bankTBL", "startmoney");
            if (drow["DataType"].ToString() != "System.Decimal")
                this.DBExec("ALTER TABLE bankTBL ALTER COLUMN [startmoney] money");

        }
               
        /// <summary>
        /// Tidies monused after the reshaping in make9data: moves each item row's kakei link onto a
        /// blank-name row for the same sheet and day, then thins groups that have extra blank-name
        /// rows.
        /// </summary>
        private void checkKakeiData()
        {
            DataTable t;

            // Selects named item rows that still carry a kakei link.
            t = this.GetTable("SELECT * FROM monused WHERE itemname<>'' AND kakei>0");
            foreach (DataRow row in t.Rows)
            {
                DataTable t2;
                // The day is written as its OLE Automation day number, so it compares against the
                // date column without a date literal. Only a blank-name row for the same sheet,
                // day and kakei counts as a match.
                t2 = this.GetTable("SELECT * FROM monused WHERE sheetname="
                                    + this.SafeSQLStr((string)row["sheetname"])
                                    + " AND itemname='' AND cday=" + ((System.DateTime)row["cday"]).ToOADate().ToString()
                                    + " AND kakei=" + row["kakei"] );

                // When no such row exists, a placeholder is inserted with quantity and money 0 and
                // dsprow 999 to hold the link.
                if (t2.Rows.Count == 0)
                {
                    this.DBExec("INSERT INTO monused (sheetname,cday,itemname,quantity,unit,[money],kakei,dsprow) VALUES ("
                                + this.SafeSQLStr((string)row["sheetname"]) + "," + ((System.DateTime)row["cday"]).ToOADate().ToString()
                                + ",'',0,'',0," + row["kakei"] + ",999)");
                }
                t2.Dispose();
                // Clearing the link on the item row comes after the check above, so each kakei
                // value ends up on exactly one blank-name row per sheet and day.
                this.DBExec("UPDATE monused SET kakei=0 WHERE usedid=" + row["usedid"]);
            }
            t.Dispose();

            // Finds every sheet, item and day combination that occurs more than once.
            t = this.GetTable("SELECT sheetname, itemname, cday, Count(1) AS cnt "
                     + "From monused "
                     + "GROUP BY monused.sheetname, monused.itemname, monused.cday "
                     + "HAVING (((Count(1))>1));");

            foreach (DataRow row in t.Rows)
            {
                DataTable t2;
                // The lookup ignores itemname and fetches the blank-name rows for the group's
                // sheet and day.
                t2 = this.GetTable("SELECT * FROM monused WHERE sheetname="
                                       + this.SafeSQLStr((string)row["sheetname"])
                                       + " AND itemname='' AND cday=" + ((System.DateTime)row["cday"]).ToOADate().ToString());
                if (t2.Rows.Count > 0)
                {
                    // A first row with quantity 0 or dsprow 999 is a placeholder and is deleted.
                    // Otherwise the second row is deleted if there is one, so at most one row goes
                    // per duplicated group.
                    if (System.Convert.ToSingle(t2.Rows[0]["quantity"]) == 0.0f || System.Convert.ToInt32(t2.Rows[0]["dsprow"]) == 999)
                        this.DBExec("DELETE monused FROM monused WHERE usedid=" + t2.Rows[0]["usedid"]);
                    else if (t2.Rows.Count > 1)
                        this.DBExec("DELETE monused FROM monused WHERE usedid=" + t2.Rows[1]["usedid"]);
                }
                t2.Dispose();
            }
            t.Dispose();
        }

        /// <summary>
        /// Loads monused rows from the embedded resource mom10.MOM9.sql, decoded as Shift-JIS, and
        /// runs only its INSERT INTO monused statements.
        /// </summary>
        private void data_make9used()
        {
            string fn;
            fn = "mom10.MOM9.sql";

            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            // GetManifestResourceStream returns null when the resource name does not match, so the
            // name must equal the embedded file's full resource name.
            StreamReader stream = new StreamReader(myAssembly.GetManifestResourceStream(fn), Encoding.GetEncoding("shift-jis"));
            string sql;
            sql = stream.ReadToEnd();

            stream.Close();

            // Statements are split on every semicolon; line breaks inside a statement become
            // spaces so each piece is one line of SQL.
            string[] arysql = sql.Split(';');
            foreach (string sitem in arysql)
            {
                string sql2 = sitem.Replace("\r\n", " ").Trim();
                // Any statement in the script that does not insert into monused is skipped.
                if (sql2.IndexOf("INSERT INTO monused ") >= 0)
                {
                    this.DBExec(sql2);
                }
            }

        }
        /// <summary>
        /// Converts monused to the layout marked "MOM9" in MonUseType, then makes sure shop has a
        /// tax column.
        /// </summary>
        private void make9data()
        {
            DataRow r;

            // An empty MonUseType means the old row layout: dated rows carry kakei and money
            // directly on item rows.
            if (this.getDefStr("MonUseType", "") == "")
            {
                string query;

                // For each dated row with a kakei link, adds a copy with quantity, unit and money
                // blanked. It gets dsprow -1 so it can be told apart from the originals until the
                // final renumbering.
                query = "INSERT INTO monused ( sheetname, itemname, cday, quantity, unit, [money], kakei, dsprow ) "
                        + "SELECT sheetname, itemname, cday, 0 as quantity0, '' as unit0, 0 as money0, [kakei], -1 as dsprow2 "
                        + "From monused WHERE cday>0 AND kakei>0;";

                this.DBExec(query);

                // Only originals (dsprow > 0) lose their link; the -1 copies from the previous
                // statement keep it.
                query = "UPDATE monused SET kakei=0 WHERE cday>0 AND kakei>0 AND dsprow>0";
                this.DBExec(query);

                // Adds one undated header row per sheet and item that has money, named as the item
                // plus 金額 with unit 円. GROUP BY keeps it to one row per pair.
                query = "INSERT INTO monused ( sheetname, itemname, cday, quantity, unit, [money], kakei, dsprow ) "
                        + "SELECT sheetname, itemname + '金額', 0 as cday0, 0 as q0, '円' as unit1, 0 as money0, 0 as kakei0, -1 as dsprow2 "
                        + "From monused WHERE cday>0 AND [money]<>0 AND kakei=0 GROUP BY sheetname,itemname;";

                this.DBExec(query);

                // Adds a dated 金額 row holding the old money amount in quantity. The kakei=0 filter
                // picks up the originals just unlinked and skips the -1 copies, whose money is 0.
                query = "INSERT INTO monused ( sheetname, itemname, cday, quantity, unit, [money], kakei, dsprow ) "
                        + "SELECT sheetname, itemname + '金額', cday, [money], '円' as unit1, 0 as money0, [kakei], -1 as dsprow2 "
                        + "From monused WHERE cday>0 AND [money]<>0 AND kakei=0;";

                this.DBExec(query);

                DataTable t;
                t = this.GetTable("SELECT sheetname, itemname FROM monused GROUP BY sheetname,itemname");

                // Every sheet and item pair, new 金額 names included, needs an undated row (cday=0);
                // a missing one is added with dsprow 999.
                foreach (DataRow drw in t.Rows) {
                    DataTable t2;
                    t2 = this.GetTable("SELECT * FROM monused WHERE sheetname=" + this.SafeSQLStr((string)drw["sheetname"])
                        + " AND itemname=" + this.SafeSQLStr((string)drw["itemname"])
                        + " AND cday=0");

                    if (t2.Rows.Count == 0)
                        this.DBExec("INSERT INTO monused (sheetname,itemname,cday,quantity,unit,[money],kakei,dsprow) "
                        + " VALUES (" + this.SafeSQLStr((string)drw["sheetname"]) + "," + this.SafeSQLStr((string)drw["itemname"])
                        + ",0,0,0,0,0,999)");

                    t2.Dispose();
                }
                t.Dispose();

                // The temporary -1 marks are turned into the usual placeholder value 999 only
                // after all inserts have used them to stay out of the earlier filters.
                this.DBExec("UPDATE monused SET dsprow=999 WHERE dsprow<0");

                this.checkKakeiData();

                // Recording MOM9 here keeps this reshaping from running a second time and
                // duplicating rows.
                this.writeDef("MonUseType", "MOM9");

            }
            else if(this.getDefStr("MonUseType", "").ToUpper() == "MOM7"
                     || this.getDefStr("MonUseType", "").ToUpper() == "MOM8")
            {
                this.DBExec("ALTER TABLE monused ADD COLUMN sheetname TEXT(20) NOT NULL ");
                this.DBExec("ALTER TABLE monused ADD COLUMN [money] long default 0 NOT NULL ");
                this.DBExec("ALTER TABLE monused ADD COLUMN kakei long default 0 NOT NULL ");

                // Rows that predate the ALTERs may hold null; they get the same values as the
                // defaults.
                this.DBExec("UPDATE monused SET kakei=0  WHERE kakei is null");
                this.DBExec("UPDATE monused SET sheetname='' WHERE sheetname is null");
                this.DBExec("UPDATE monused SET [money]=0 WHERE [money] is null");

                DataTable t;
                t = this.GetTable("SELECT * FROM monused WHERE cday>0");
                // A table with no dated rows is wiped and reloaded from the embedded script.
                if (t.Rows.Count == 0)
                {
                    this.DBExec("DELETE FROM monused ");
                    this.data_make9used();
                }

                this.writeDef("MonUseType", "MOM9");
            }

            // Independent of the MonUseType branches, so it runs on every call until shop has the
            // tax column.
            r = this.GetColumnSchema("shop", "tax");

            if (r == null)
            {
                this.DBExec("ALTER TABLE shop ADD COLUMN tax integer default 1 NOT NULL ");
                this.DBExec("UPDATE shop SET tax=1 WHERE tax is null");
            }
        }
        
        /// <summary>
        /// Brings the schema to the "MOM10" form. It changes column types, adds the new tables and
        /// columns, builds kana-based labels for hinmei and shop, adds primary keys and indexes,
        /// and widens 16-bit columns. Last, it rescales notebook widths and sets the trial date.
        /// </summary>
        private void make10data()
        {
            DataRow drw;

            drw = this.GetColumnSchema("bankTBL", "startday");
            // startday is switched from a date column to a long only when it still reports
            // System.DateTime.
            if (drw["DataType"].ToString() == "System.DateTime")
            {
                this.DBExec("ALTER TABLE bankTBL ALTER COLUMN startday long");
            }

            if (this.CheckTableExists("receiptcg") == false)
            {

                string sql;

                sql = "CREATE TABLE receiptcg (receipt long NOT NULL CONSTRAINT PRIMARYKEY PRIMARY KEY, cgdata LONGBINARY NOT NULL)";

                this.DBExec(sql);
            }

            if (this.CheckTableExists("ofxbank") == false)
            {

                string sql;

                sql = "create table ofxbank ([ofxid] AUTOINCREMENT CONSTRAINT PRIMARYKEY PRIMARY KEY,";
                sql += "[org] Text(64), [bankid] Text(12), [branchid] Text(24), [accid] Text(24), [acctype] Text(16), [trntype] Text(16),";
                sql += "[postday] Datetime, [amount] Currency, [fitid] Text(255), [aname] Text(64), [sic] Text(16),[memo] Text(255), [momcheck] Integer,";
                sql += "[total] Currency, [hinmei] Text(80), [shop] Text(80))";

                this.DBExec(sql);
            }

            // The column checks come after the CREATE so they also repair ofxbank tables made
            // without these columns.
            drw = this.GetColumnSchema("ofxbank", "hinmei");
            if (drw == null)
            {
                this.DBExec("ALTER TABLE ofxbank ADD COLUMN hinmei Text(80) default '' NOT NULL");
            }
            drw = this.GetColumnSchema("ofxbank", "total");
            if (drw == null)
            {
                this.DBExec("ALTER TABLE ofxbank ADD COLUMN total long default 0 NOT NULL");
            }
            drw = this.GetColumnSchema("ofxbank", "shop");
            if (drw == null)
            {
                this.DBExec("ALTER TABLE ofxbank ADD COLUMN shop Text(80) default '' NOT NULL");
            }
            drw = this.GetColumnSchema("ofxbank", "bank");
            if (drw == null)
            {
                this.DBExec("ALTER TABLE ofxbank ADD COLUMN bank long default 0 NOT NULL");
                this.DBExec("UPDATE ofxbank SET bank=0 ");
            }

            // Relies on the bank3 column added in make8data; old rows may hold null there.
            this.DBExec("UPDATE kakei SET bank3=0 WHERE bank3 is null");

            if (this.CheckTableExists("Label") == false)
            {

                string sql;

                sql = "CREATE TABLE Label ([LabelID] AUTOINCREMENT CONSTRAINT PRIMARYKEY PRIMARY KEY,";
                sql += "[LabelTarget] int, [LabelName] Text(10) NOT NULL, [LabelColor] long, [LabelPos] int, [Label2] int);";

                this.DBExec(sql);
            }

            // A Label table that exists without a primary key gets one on LabelID.
            if (this.CheckPrimaryKeyExists("Label") == false)
            {
                this.DBExec("CREATE INDEX PrimaryKey ON Label(LabelID)  WITH PRIMARY");
            }

            drw = this.GetColumnSchema("Label", "Label2");

            if (drw == null)
            {
                this.DBExec("ALTER TABLE Label ADD COLUMN Label2 int default 0");
                this.DBExec("UPDATE Label SET Label2=0");
            }

            drw = this.GetColumnSchema("Label", "dsprow");

            // When dsprow is added, both label targets (1 and 2) are renumbered through
            // RemapLabelPos so the new column starts consistent.
            if (drw == null)
            {
                this.DBExec("ALTER TABLE Label ADD COLUMN dsprow int default 0");
                this.DBExec("UPDATE Label SET dsprow=0");
                this.RemapLabelPos(1);
                this.RemapLabelPos(2);                
            }

            drw = this.GetColumnSchema("hinmei", "LabelID");
            if (drw == null)
            {
                this.DBExec("ALTER TABLE hinmei ADD COLUMN LabelID int default 0");
                // Every hinmei row starts at -1 so rows that fall in no kana range can be caught
                // by the labelid < 1 update at the end.
                this.DBExec("UPDATE hinmei SET LabelID=-1");

                string frow;
                string trow;
                // rowlist[0] holds the upper bounds of the top labels. Entry k+1 holds the
                // sub-labels under top label k, each followed by its own upper bound. The last
                // entry is never read.
                string[] rowlist = { "あかさたなはまやらわ亜", "あいうえおか","かきくけこさ","さしすせそた","たちつてとな","なにぬねのは",
                                     "はひふへほま","まみむめもや","やゆよら","らりるれろわ","わん",""};

                // The loop runs k = 0 to 9, one pass for each of the first ten characters; the
                // eleventh character, 亜, only serves as the upper bound of わ.
                for (int k = 0; k < rowlist[0].Length -1; k++)
                {
                    frow = rowlist[0].Substring(k, 1);
                    trow = rowlist[0].Substring(k+1, 1);
                    // Top labels have Label2 = 0 and LabelPos k+1. The value DBExec returns is
                    // kept as lb, used for the hinmei update and as the parent of the sub-labels.
                    long lb = this.DBExec("INSERT INTO Label (LabelTarget,LabelName,LabelColor,LabelPos,Label2) VALUES (1,'" + frow + "'," + 16777215.ToString() + "," + (k + 1).ToString() + ",0)");

                    // Rows are matched by half-open kana ranges; for k = 0 that is あ <= kana < か.
                    this.DBExec("UPDATE hinmei SET LabelID=" + lb.ToString() + " WHERE kana>='" + frow + "' AND kana<'" + trow +"'");

                    // Each sub-label narrows its parent's range and overwrites the parent id set
                    // just before. For k = 0 the string あいうえおか gives five sub-labels あ to お, the
                    // last covering お <= kana < か. For k = 9, わん gives one sub-label.
                    for (int j = 0; j < rowlist[k + 1].Length - 1; j++)
                    {
                        frow = rowlist[k + 1].Substring(j, 1);
                        trow = rowlist[k + 1].Substring(j + 1, 1);
                        long lb2 = this.DBExec("INSERT INTO Label (LabelTarget,LabelName,LabelColor,LabelPos,Label2) VALUES (1,'" + frow + "'," + 16777215.ToString() + "," + (j + 1).ToString() + "," + lb.ToString() + ")");

                        this.DBExec("UPDATE hinmei SET LabelID=" + lb2.ToString() + " WHERE kana>='" + frow + "' AND kana<'" + trow + "'");
                    }
                }
                frow = "他";

                // The catch-all label 他 takes LabelPos 11 (the length of rowlist[0]), so it sorts
                // after the ten top labels. Only rows still below 1 get its id.
                long lb3 = this.DBExec("INSERT INTO Label (LabelTarget,LabelName,LabelColor,LabelPos,Label2) VALUES (1,'" + frow + "'," + 16777215.ToString() + "," + (rowlist[0].Length).ToString() + ",0)");

                this.DBExec("UPDATE hinmei SET LabelID=" + lb3.ToString() + " WHERE labelid < 1");
                
                // Renumbers target 1 after all of its labels have been inserted.
                this.RemapLabelPos(1);
            }

            // Same construction as for hinmei, but the labels get LabelTarget 2 and the shop table
            // is updated.
            drw = this.GetColumnSchema("shop", "LabelID");
            if (drw == null)
            {
                this.DBExec("ALTER TABLE shop ADD COLUMN LabelID int default 0");
                this.DBExec("UPDATE shop SET LabelID=-1");

                string frow;
                string trow;
                string[] rowlist = { "あかさたなはまやらわ亜", "あいうえおか","かきくけこさ","さしすせそた","たちつてとな","なにぬねのは",
                                     "はひふへほま","まみむめもや","やゆよら","らりるれろわ","わん",""};

                for (int k = 0; k < rowlist[0].Length - 1; k++)
                {
                    frow = rowlist[0].Substring(k, 1);
                    trow = rowlist[0].Substring(k + 1, 1);
                    long lb = this.DBExec("INSERT INTO Label (LabelTarget,LabelName,LabelColor,LabelPos,Label2) VALUES (2,'" + frow + "'," + 16777215.ToString() + "," + (k + 1).ToString() + ",0)");

                    this.DBExec("UPDATE shop SET LabelID=" + lb.ToString() + " WHERE kana>='" + frow + "' AND kana<'" + trow + "'");

                    for (int j = 0; j < rowlist[k + 1].Length - 1; j++)
                    {
                        frow = rowlist[k + 1].Substring(j, 1);
                        trow = rowlist[k + 1].Substring(j + 1, 1);
                        long lb2 = this.DBExec("INSERT INTO Label (LabelTarget,LabelName,LabelColor,LabelPos,Label2) VALUES (2,'" + frow + "'," + 16777215.ToString() + "," + (j + 1).ToString() + "," + lb.ToString() + ")");

                        this.DBExec("UPDATE shop SET LabelID=" + lb2.ToString() + " WHERE kana>='" + frow + "' AND kana<'" + trow + "'");
                    }
                }
                frow = "他";

                long lb3 = this.DBExec("INSERT INTO Label (LabelTarget,LabelName,LabelColor,LabelPos,Label2) VALUES (2,'" + frow + "'," + 16777215.ToString() + "," + (rowlist[0].Length).ToString() + ",0)");

                this.DBExec("UPDATE shop SET LabelID=" + lb3.ToString() + " WHERE labelid < 1");

                // Renumbers target 2 once its labels are in place.
                this.RemapLabelPos(2);
                
            }

            this.DBExec("UPDATE shop SET tax=1 WHERE tax is null");

            drw = this.GetColumnSchema("holiday", "eday");
            if (drw == null)
            {
                this.DBExec("ALTER TABLE holiday ADD COLUMN eday DateTime");
                // Existing holidays get an end day equal to their start day.
                this.DBExec("UPDATE holiday SET eday=fday WHERE eday is null");
            }

            if (this.CheckTableExists("zanfix") == false)
            {

                string sql;

                sql = "CREATE TABLE zanfix ([zanfixID] AUTOINCREMENT,";
                sql += "[cday] Long, [zanmoney] Currency, [bank] Long,";
                sql += " [komoku] Long, [kakei] Long);";

                this.DBExec(sql);
            }
            drw = this.GetColumnSchema("zanfix", "komoku");
            if (drw == null)
            {
                this.DBExec("ALTER TABLE zanfix ADD COLUMN komoku long default 0");
            }
            drw = this.GetColumnSchema("zanfix", "kakei");
            if (drw == null)
            {
                this.DBExec("ALTER TABLE zanfix ADD COLUMN kakei long default 0");
            }

            // A table already created earlier in this method makes this check false, so this
            // definition is used only when that earlier creation did not happen.
            if (this.CheckTableExists("ofxbank") == false)
            {

                string sql;

                sql = "CREATE TABLE ofxbank ([ofxid] AUTOINCREMENT,";
                sql += "[org] Text(64), [bankid] Text(12), [branchid] Text(24), [accid] Text(24), [acctype] Text(16), [trntype] Text(16),";
                sql += "[postday] Datetime, [amount] Money, [fitid] Text(255), [aname] Text(64), [sic] Text(16),[memo] Text(255), [momcheck] int);";

                this.DBExec(sql);
            }
            drw = this.GetColumnSchema("ofxbank", "komoku");
            if (drw == null)
            {
                this.DBExec("ALTER TABLE ofxbank ADD COLUMN komoku long default 0 NOT NULL");
                this.DBExec("UPDATE ofxbank SET komoku=0");
            }

            drw = this.GetColumnSchema("ofxbank", "utiwake");
            if (drw == null)
            {
                this.DBExec("ALTER TABLE ofxbank ADD COLUMN utiwake Text(20) default '' NOT NULL");
                this.DBExec("UPDATE ofxbank SET utiwake=''");
            }
            drw = this.GetColumnSchema("ofxbank", "comment");
            if (drw == null)
            {
                this.DBExec("ALTER TABLE ofxbank ADD COLUMN comment Text(40) default '' NOT NULL");
                this.DBExec("UPDATE ofxbank SET comment=''");
            }

            drw = this.GetColumnSchema("calc", "komoku");
            if (drw == null)
            {
                this.DBExec("ALTER TABLE calc ADD COLUMN komoku long default 0 NOT NULL");
                this.DBExec("UPDATE calc SET komoku=0");
            }


            // These tables get a primary key on their existing ID column.
            string[] norowTables = { "notedata", "salary", "monauto2", "macrok" };

            foreach (string tabname in norowTables)
            {
                if (this.CheckPrimaryKeyExists(tabname) == false)
                {
                    this.DBExec("CREATE INDEX PrimaryKey ON " + tabname + "(ID)  WITH PRIMARY");
                }
            }

            string[] newIdTables = { "utiwakeTBL", "memoTBL", "yearevent", "receiptcg", "calc" };

            foreach (string tabname in newIdTables)
            {
                if (this.CheckPrimaryKeyExists(tabname) == false)
                {
                    try
                    {
                        // Adds a new autonumber column id2 as the key. If the ALTER fails, a
                        // leftover id2 is dropped and the add is tried once more; a second failure
                        // is not caught.
                        this.DBExec("ALTER TABLE " + tabname + " ADD COLUMN id2 AUTOINCREMENT PRIMARY KEY");
                    }
                    catch (Exception)
                    {
                        this.DBExec("ALTER TABLE " + tabname + " DROP COLUMN id2 ");
                        this.DBExec("ALTER TABLE " + tabname + " ADD COLUMN id2 AUTOINCREMENT PRIMARY KEY");
                    }
                }
            }

            // If building the key on kakei.ID fails, rows that duplicate another row on ID and
            // every listed column are deleted, and the key is tried again. Any further error is
            // swallowed, leaving kakei without a key.
            if (this.CheckPrimaryKeyExists("kakei") == false)
            {
                try
                {
                    this.DBExec("CREATE INDEX PrimaryKey ON kakei (ID)  WITH PRIMARY");
                }
                catch (Exception)
                {
                    try
                    {
                        string sql;
                        sql = "DELETE kakei.[ID] FROM kakei WHERE (((kakei.[ID]) In (SELECT [ID] FROM [kakei] As Tmp GROUP BY [ID],[iday],[cday],[komoku],[utiwake],[money],[memo],[bank],[bank2],[shop] HAVING Count(*)>1  And [iday] = [kakei].[iday] And [cday] = [kakei].[cday] And [komoku] = [kakei].[komoku] And [utiwake] = [kakei].[utiwake] And [money] = [kakei].[money] And [memo] = [kakei].[memo] And [bank] = [kakei].[bank] And [bank2] = [kakei].[bank2] And [shop] = [kakei].[shop])));";
                        this.DBExec(sql);

                        this.DBExec("CREATE INDEX PrimaryKey ON kakei (ID)  WITH PRIMARY");
                    }
                    catch (Exception) { }
                }
            }

            // A two-dimensional array's Length counts every cell, so Length / 2 gives the 5 table
            // and column pairs.
            string[,] newAutoIdTables = { { "monused", "usedid" }, {"hinmei","id"},{"shop","id"}, { "Receipt","id" }, {"holiday","id"}};

            for (int j = 0; j < newAutoIdTables.Length / 2; j++)
            {
                if (this.CheckPrimaryKeyExists(newAutoIdTables[j, 0]) == false)
                {
                    try
                    {
                        this.DBExec("CREATE INDEX PrimaryKey ON " + newAutoIdTables[j, 0] + " (["
                                + newAutoIdTables[j, 1] + "])  WITH PRIMARY");
                    }
                    catch (Exception)
                    {
                        // When the existing column cannot become the key, its index and the column
                        // itself are dropped, ignoring errors. The column is then recreated as a
                        // new autonumber key, so its old values are not kept.
                        try
                        {
                            try
                            {
                                this.DBExec("DROP INDEX " + newAutoIdTables[j, 1] + " ON " + newAutoIdTables[j, 0]);
                            }
                            catch (Exception) { }
                            this.DBExec("ALTER TABLE " + newAutoIdTables[j, 0] + " DROP COLUMN " + newAutoIdTables[j, 1]);
                        }
                        catch (Exception) { }

                        this.DBExec("ALTER TABLE " + newAutoIdTables[j, 0] + " ADD COLUMN " + newAutoIdTables[j, 1] + " AUTOINCREMENT PRIMARY KEY ");
                    }
                }
            }

            // Each index is named after its column; CheckIndexExists is asked about that same
            // table and name, so existing indexes are skipped.
            string[,] newIndexTables = { { "calc", "cday" }, { "calc", "dsprow" }, { "calc", "mmode" }, { "monused", "cday" }, { "monused", "sheetname" }, { "monused", "itemname" }, { "kakei", "receipt" } };

            for (int j = 0; j < newIndexTables.Length / 2; j++)
            {
                if (this.CheckIndexExists(newIndexTables[j, 0], newIndexTables[j, 1]) == false)
                    this.DBExec("CREATE INDEX " + newIndexTables[j, 1] + " ON " + newIndexTables[j, 0] + " (" + newIndexTables[j, 1] + ")");

            }


            if (this.CheckPrimaryKeyExists("ofxbank") == false)
            {
                this.DBExec("CREATE INDEX PrimaryKey ON ofxbank ([ofxid])  WITH PRIMARY");
            }

            if (this.CheckPrimaryKeyExists("notebook") == false)
            {
                this.DBExec("CREATE INDEX PrimaryKey ON notebook ([noteid])  WITH PRIMARY");
            }

            // 19 table and column pairs; each is widened from a 16-bit integer to a 32-bit int if
            // it is still short.
            string[,] short2Int = {
                                    { "komokuTBL", "ctype"          }
                                  , { "ofxbank", "momcheck"         }
                                  , { "memoTBL", "ID"               }
                                  , { "notebook", "fldtype"         }
                                  , { "macrok", "number"            }
                                  , { "macrok", "stat"              }
                                  , { "diary", "tenki"              }
                                  , { "diary", "event1"             }
                                  , { "diary", "event2"             }
                                  , { "diary", "event3"             }
                                  , { "diary", "kibun"              }
                                  , { "orgicon", "iconno"           }
                                  , { "komokuTBL", "dsprow"         }
                                  , { "komokuTBL", "dsprow2"        }
                                  , { "utiwakeTBL", "id"            }
                                  , { "calc", "dsprow"              }
                                  , { "holiday", "weekno"           }
                                  , { "holiday", "atweek"           }
                                  , { "holiday", "mode"             }
            
                                  };


            for (int j = 0; j < short2Int.Length / 2; j++)
            {
                DataTable tb;
                // The query is used only for its column types, which are read from the returned
                // table's columns.
                tb = this.GetTable("SELECT TOP 1 * FROM " + short2Int[j, 0]);

                if (tb.Columns[short2Int[j, 1]].DataType == typeof(short))
                {
                    this.DBExec("ALTER TABLE " + short2Int[j, 0] + " ALTER COLUMN [" + short2Int[j, 1] + "] int");
                }

            }

            string oldtp;
            // Reads the number after the first three characters of the marker; "MOM9", also the
            // default when none is stored, gives 9, and "MOM10" gives 10. The stored value must
            // follow this pattern for int.Parse to succeed.
            oldtp = this.getDefStr("DataType", "MOM9").Substring(3);

            if (int.Parse(oldtp) < 10)
            {
                long oldDotX;
                oldDotX = this.getIniNum("SETUP", "ScreenDotX", 15);
                // Old widths are divided by the ScreenDotX ini value, default 15: a width of 300
                // becomes 20.
                this.DBExec("UPDATE notebook SET colwidth=colwidth/" + oldDotX + " WHERE colwidth>0");

                // The trial date is set to today in yyyy/MM/dd with invariant culture so the
                // TryParse below can read it back.
                this.writeDef("TrialDate", DateTime.Today.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));

                // The marker is written only after the width rescale, so the division is not
                // applied twice.
                this.writeDef("DataType", "MOM10");
            }

            if (M10.LicenseType == M10.LicenseTypeEnum.Trial)
            {
                string ws;
                ws = this.getDefStr("TrialDate", "");
                DateTime td;
                // On a trial license, a missing or unreadable TrialDate is reset to today.
                if (DateTime.TryParse(ws, CultureInfo.InvariantCulture, DateTimeStyles.None,out td) == false)
                    this.writeDef("TrialDate", DateTime.Today.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));
            }
        }
    }
}
