/*
 * Upgrades the application's database schema and data in place, step by step. Each step adds
 * missing tables, columns, indexes or primary keys, converts column types, or reshapes rows.
 * Before acting, each step checks the current schema (GetColumnSchema, CheckTableExists,
 * CheckIndexExists, CheckPrimaryKeyExists) or a marker setting read with getDefStr, under keys
 * such as DataType, MonUseType and IconMap. A marker is written with writeDef only after its
 * block's statements have been issued. make9data calls data_make9used to refill monused from an
 * embedded SQL script and checkKakeiData to relink kakei values after its own inserts. All SQL is
 * built as strings and run through DBExec and GetTable.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.Reflection;


namespace mom10
{

    public partial class M10data : IDisposable
    {
        #region 7
        /// <summary>
        /// The marker block runs when the DataType setting, upper-cased, sorts before "MOM7" under
        /// culture-aware string.Compare; a missing setting reads as empty and sorts first. The
        /// monauto2 migration below is guarded only by whether that table exists, not by the
        /// marker.
        /// </summary>
        private void make7data()
        {
            //家計簿マム7用データベース(BETA)
            if ((string.Compare((getDefStr("DataType", "")).ToUpper(), "MOM7", false) < 0))
            {
                //年中行事
                if ((GetColumnSchema("yearevent", "CgExt") == null))
                {
                    // Only CgExt is tested, so both columns are added together; the two UPDATEs
                    // then set '' on any row the new columns left null.
                    DBExec("ALTER TABLE yearevent ADD COLUMN CgExt TEXT(8) DEFAULT '' NOT NULL", 0);
                    DBExec("ALTER TABLE yearevent ADD COLUMN CgFile TEXT(16) DEFAULT '' NOT NULL", 0);
                    DBExec("UPDATE yearevent SET CGExt='' WHERE CgExt is null", 0);
                    DBExec("UPDATE yearevent SET CGFile='' WHERE CgFile is null", 0);
                }              //メモ簿                '2007-11-15まで bankフィールドなし
                // The index is named after its column, which is the name CheckIndexExists is asked
                // about here.
                if ((!(CheckIndexExists("kakei", "bank"))))
                {
                    DBExec("CREATE INDEX bank ON kakei (bank)", 0);
                }
                // Written after the schema changes above have been issued.
                writeDef("DataType", "MOM7");
            }

            //日付事務処理
            if ((!CheckTableExists("monauto2")))
            {
                // monauto2 has every column of monauto plus mmode (Integer).
                string t = "create table monauto2 ([id] AUTOINCREMENT,[komoku] Long,[utiwake] Text(16),[money] Currency, [memo] Text(40), [bank] Long, [shop] Text(40), [mday] Long, [tday] Long, [comment] Text(40), [xday] Long, [lday] Long,[cday] Long,[mmode] Integer);";
                //テーブル作成
                DBExec(t, 0);

                // Copies every monauto row with its id kept and mmode set to 0. The copy must run
                // before the DELETE below, which empties monauto but leaves the table itself in
                // place.
                t = "INSERT INTO monauto2 ( id, komoku, utiwake, [money], [memo], bank, shop, mday, tday, comment, xday, lday, cday, mmode ) SELECT monauto.id, monauto.komoku, monauto.utiwake, monauto.money, monauto.memo, monauto.bank, monauto.shop, monauto.mday, monauto.tday, monauto.comment, monauto.xday, monauto.lday, monauto.cday, 0 AS mm FROM monauto;";
                //日付の得意先指定から支払い先指定に
                //データ作成
                DBExec(t, 0);
                DBExec("DELETE * FROM monauto", 0);
            }

        }
        #endregion
        #region 8
        /// <summary>
        /// Guarded like make7data but against "MOM8". An existing top-level (komoku2 = 0) "チャージ"
        /// row with a ctype other than 5 is renamed "チャージA", the user is told, and a new row is
        /// inserted. One that already has ctype 5 is kept and nothing is inserted.
        /// </summary>
        private void make8data()
        {
            //家計簿マム8用データベース(BETA)
            if ((string.Compare((getDefStr("DataType", "")).ToUpper(), "MOM8", false) < 0))
            {
                //家計簿
                if ((GetColumnSchema("kakei", "bank3") == null))
                {
                    DBExec("ALTER TABLE kakei ADD COLUMN bank3 long default 0 NOT NULL", 0);
                }   //口座入出金項目追加処理

                // Only the first matching row is examined.
                DataTable t = GetTable("SELECT * FROM komokuTBL WHERE komokuname='チャージ' AND komoku2 = 0");
                bool doIns = true;          //追加フラグ                
                //マム７で設定された「チャージ」という項目があるか
                if ((t.Rows.Count > 0))
                {
                    //マム８のデフォルト費目と費目タイプが異なる場合はアナウンス
                    if ((System.Convert.ToInt32(t.Rows[0]["ctype"]) != 5))
                    {
                        //チャージ(A)へ変更
                        DBExec("UPDATE komokuTBL SET komokuname='チャージA' WHERE komoku=" + t.Rows[0]["komoku"].ToString());
                        string mess = "家計簿マム10ではクレジットカードからのチャージに対応したため" + "\n" + "特別費目として「チャージ」費目が追加されました。" + "\n" + "そのため、旧バージョンで設定されていた「チャージ」費目を「チャージA」に改名しました。";
                        MsgBox(mess, MessageBoxButtons.OK, MessageBoxIcon.Information, SoundItem.Talk_おしらせだよ, MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        //マム８の費目と同じ場合は追加しない。
                        doIns = false;
                    }
                }   //費目チャージ追加処理
                if ((doIns))
                {
                    // The new item goes after every existing one: with a current max dsprow of 42
                    // it gets dsprow 43.
                    int dmax = System.Convert.ToInt32(GetTableValue("SELECT max(dsprow) as dmax FROM komokuTBL"));
                    //費目に「チャージ」項目を追加 振替費目を「お金の移動」に改名
                    DBExec("INSERT INTO komokuTBL ( komokuname, komoku2, ctype, dsprow, dsprow2 )" + " VALUES ( '" + "チャージ" + "', 0, " + 5 + ", " + (dmax + 1) + ", 0 );");
                    // Renames every ctype 16 row. This runs only in the same branch as the insert,
                    // so a database that already had a ctype 5 "チャージ" keeps its ctype 16 names.
                    DBExec("UPDATE komokuTBL SET komokuname='" + "お金の移動" + "'" + " WHERE ctype=" + 16);
                }
                writeDef("DataType", "MOM8");
            }
        }
        #endregion
        #region 10
        /// <summary>
        /// Has two independent parts: the icon remap, guarded by the IconMap marker, and the
        /// money-type conversion of three columns, which is checked on every call.
        /// </summary>
        private void make_inittable()
        {
            //家計簿マム7用データベース(BETA)
            if ((string.Compare((getDefStr("IconMap", "")).ToUpper(), "MOM7", false) < 0))
            {
                for (int i = 1; i <= 30; i++)
                {
                    // Reads EventIcon801 to EventIcon830. A stored value of 812 under EventIcon805
                    // is saved as EventOrgIcon5 = 12.
                    int num = (int)getDefNum("EventIcon" + (i + 800).ToString(), 0);
                    //元々登録されていたデータを逃がしておく。
                    if ((num > 0))
                    {
                        writeDef("EventOrgIcon" + i.ToString(), (num - 800).ToString());
                    }
                }   //EventIconを書き換えたのでクリア
                // Must follow the loop above, the only place the old values are kept. The pattern
                // matches EventIcon keys of every number, but EventOrgIcon keys don't start with
                // that text, so they survive.
                DBExec("DELETE setup FROM setup WHERE [item] like 'EventIcon%'");
                // Zero entries separate groups and are never written as values.
                int[] iconArray = new int[] { 104, 105, 106, 107, 108, 109, 110, 111, 112, 113, 114, 115, 116, 117, 118, 119, 120, 151, 152, 153, 154, 155, 156, 157, 158, 159, 160, 0, 101, 102, 103, 121, 122, 123, 124, 125, 126, 181, 182, 183, 184, 185, 186, 187, 188, 189, 190, 0, 201, 202, 203, 204, 205, 206, 207, 208, 209, 210, 211, 219, 220, 221, 222, 223, 224, 225, 226, 227, 228, 229, 230, 241, 242, 243, 244, 245, 246, 247, 248, 249, 250, 251, 252, 253, 254, 255, 256, 257, 0, 213, 214, 215, 216, 217, 218, 212, 261, 262, 263, 264, 265, 266, 267, 0, 301, 302, 303, 304, 305, 306, 307, 308, 309, 310, 311, 312, 313, 314, 315, 316, 317, 318, 319, 320, 321, 322, 323, 324, 325, 326, 327, 328, 329, 330, 341, 342, 343, 344, 345, 346, 347, 348, 349, 350, 0, 401, 402, 403, 404, 405, 406, 407, 408, 409, 410, 411, 412, 413, 414, 415, 416, 421, 422, 423, 424, 425, 426, 427, 0, 501, 502, 503, 504, 505, 506, 507, 508, 509, 510, 511, 512, 513, 514, 515, 516, 521, 522, 523, 524, 525, 526, 527, 528, 529, 530, 531, 532, 533, 534, 535, 536, 537, 538, 539, 540, 541, 542, 0, 601, 602, 603, 604, 605, 606, 607, 608, 609, 610, 611, 612, 613, 614, 615, 616, 617, 618, 619, 620, 621, 622, 623, 624, 625, 626, 627, 628, 629, 631, 632, 0, 701, 702, 703, 704, 705, 706, 707, 708, 709, 710, 711, 712, 713, 714, 715 };
                // The first group writes EventIcon101 = 104, EventIcon102 = 105 and so on. After
                // each 0 the key base rises by 100 and the index restarts at 1, so the 101 right
                // after the first 0 becomes EventIcon201. The eight zeros give nine groups, the
                // last written from EventIcon901 onward.
                int iconNo = 100;
                int idx = 1;
                for (int i = 0; i <= iconArray.Length - 1; i++)
                {
                    if ((iconArray[i] == 0))
                    {
                        iconNo += 100;
                        idx = 1;
                    }
                    else
                    {
                        writeDef("EventIcon" + (iconNo + idx).ToString(), iconArray[i].ToString());
                        idx += 1;
                    }
                }
                //アイコンマッピングが終了した
                writeDef("IconMap", "MOM7");
            }
            // Checked on every call. The DataType entry of the column schema is compared as a .NET
            // type name, and any type other than System.Decimal is altered to money.
            if (GetColumnSchema("kakei", "price")["DataType"].ToString() != "System.Decimal")
            {
                DBExec("ALTER TABLE kakei ALTER COLUMN [price] money");
            }
            if (GetColumnSchema("hinmei", "price")["DataType"].ToString() != "System.Decimal")
            {
                DBExec("ALTER TABLE hinmei ALTER COLUMN [price] money");
            }
            if (GetColumnSchema("bankTBL", "startmoney")["DataType"].ToString() != "System.Decimal")
            {
                DBExec("ALTER TABLE bankTBL ALTER COLUMN [startmoney] money");
            }
        }
        #endregion
        #region 9
        /// <summary>
        /// First pass: moves each nonzero kakei from a named item row onto one empty-itemname row
        /// with the same sheetname, cday and kakei, creating that row (dsprow 999) if it is absent,
        /// then zeroes the item row's kakei. Second pass: for each (sheetname, itemname, cday) that
        /// occurs more than once, removes at most one empty-itemname row of that sheet and day.
        /// </summary>
        private void checkKakeiData()
        {
            // This snapshot is read once, so rows inserted by the loop are not revisited.
            DataTable tbl = GetTable("SELECT * FROM monused WHERE itemname<>'' AND kakei>0");
            foreach (DataRow r in tbl.Rows)
            {
                // cday is matched by its OLE Automation date number, the form in which the date is
                // written into the SQL text.
                DataTable t = GetTable("SELECT * FROM monused WHERE sheetname=" + SafeSQLStr((string)r["sheetname"]) + " AND itemname='' AND cday=" + ((DateTime)r["cday"]).ToOADate().ToString() + " AND kakei=" + r["kakei"].ToString());
                if ((t.Rows.Count == 0))
                {
                    // The new row carries quantity 0, money 0 and dsprow 999. Later item rows with
                    // the same sheet, day and kakei find it, so it is created only once per
                    // triple.
                    DBExec("INSERT INTO monused (sheetname,cday,itemname,quantity,unit,[money],kakei,dsprow)" + " VALUES (" + SafeSQLStr((string)r["sheetname"]) + "," + ((DateTime)r["cday"]).ToOADate().ToString() + ",'',0,'',0," + r["kakei"].ToString() + ",999)");
                }
                t.Dispose();
                // Runs whether or not a row was inserted, so every row in the snapshot ends with
                // kakei 0.
                DBExec("UPDATE monused SET kakei=0" + " WHERE usedid=" + r["usedid"].ToString());
            }
            tbl.Dispose();
            // HAVING Count(1) > 1 keeps only repeated sheetname, itemname and cday triples.
            tbl = GetTable("SELECT sheetname, itemname, cday, Count(1) AS cnt From monused GROUP BY monused.sheetname, monused.itemname, monused.cday HAVING (((Count(1))>1));");
            foreach (DataRow r in tbl.Rows)
            {
                // The group's itemname is not part of this filter, so every repeated triple of the
                // same sheet and day fetches the same empty-itemname rows. With no ORDER BY, which
                // row comes first follows the order the query returns.
                DataTable t = GetTable("SELECT * FROM monused WHERE sheetname=" + SafeSQLStr((string)r["sheetname"]) + " AND itemname='' AND cday=" + ((DateTime)r["cday"]).ToOADate().ToString());
                if ((t.Rows.Count > 0))
                {
                    //'数量が０・削除回避行の場合は入力行を削除・削除回避行があれば入力行は残す
                    if ((System.Convert.ToSingle(t.Rows[0]["quantity"]) == 0 || System.Convert.ToInt32(t.Rows[0]["dsprow"]) == 999))
                    {
                        // Deletes the first row when its quantity is 0 or its dsprow is 999.
                        // Otherwise it deletes the second row, if there is one, and keeps the
                        // first.
                        DBExec("DELETE monused FROM monused" + " WHERE usedid=" + t.Rows[0]["usedid"].ToString());
                    }
                    else if (t.Rows.Count > 1)
                    {
                        DBExec("DELETE monused FROM monused" + " WHERE usedid=" + t.Rows[1]["usedid"].ToString());
                    }
                }
                t.Dispose();
            }
            tbl.Dispose();
        }
        /// <summary>
        /// Reads the embedded resource mom10.MOM9.sql as Shift-JIS text and runs only the
        /// statements that contain "INSERT INTO monused ", so every other statement in the script
        /// is skipped.
        /// </summary>
        private void data_make9used()
        {
            StreamReader sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("mom10.MOM9.sql"), System.Text.Encoding.GetEncoding("shift-jis"));
            string all = sr.ReadToEnd();
            sr.Close();
            // Statements are cut at every ';', and CRLF pairs become spaces so each statement is
            // sent as one line. The empty piece after the final ';' doesn't match and is ignored.
            foreach (string s in all.Split(';'))
            {
                string sqlStr = s.Replace("\r\n", " ").Trim();
                if ((sqlStr.IndexOf("INSERT INTO monused ") >= 0))
                {
                    DBExec(sqlStr);
                }
            }
        }
        /// <summary>
        /// Chosen by MonUseType. An empty setting triggers a full reshaping of monused rows, then
        /// checkKakeiData. "MOM7" or "MOM8" adds columns and may reload the table from the script.
        /// Any other value skips both branches, while the shop.tax check at the end runs on every
        /// call.
        /// </summary>
        private void make9data()
        {
            //家計簿マム9用データベース作成
            if ((getDefStr("MonUseType", "") == ""))
            {
                //'操作記録タイプはまだ作成されていない。
                //'マム８操作記録を作成
                //動作記録のうち口座未登録かつ家計データ登録済みのものを抜き出し抜き出した書き出し（常設行にしておく）末尾ベースなのでできない。
                DBExec("INSERT INTO monused ( sheetname, itemname, cday, quantity, unit, [money], kakei, dsprow ) SELECT sheetname, itemname, cday, 0 as quantity0, '' as unit0, 0 as money0, [kakei], -1 as dsprow2 From monused WHERE cday>0 AND kakei>0;");
                //'抜き出したあと家計簿はリセットする
                DBExec("UPDATE monused SET kakei=0 WHERE cday>0 AND kakei>0 AND dsprow>0");
                //'口座未登録かつ家計簿もなく、金額だけ記録されているものを振替に登録する 品目名は品目名＋"金額"
                DBExec("INSERT INTO monused ( sheetname, itemname, cday, quantity, unit, [money], kakei, dsprow ) SELECT sheetname, itemname + '金額', 0 as cday0, 0 as q0, '円' as unit1, 0 as money0, 0 as kakei0, -1 as dsprow2 From monused WHERE cday>0 AND [money]<>0 AND kakei=0 GROUP BY sheetname,itemname;");
                //'削除回避行をつくる
                DBExec("INSERT INTO monused ( sheetname, itemname, cday, quantity, unit, [money], kakei, dsprow ) SELECT sheetname, itemname + '金額', cday, [money], '円' as unit1, 0 as money0, [kakei], -1 as dsprow2 From monused WHERE cday>0 AND [money]<>0 AND kakei=0;");
                // The earlier statements add copies of kakei-linked rows with dsprow -1, which
                // keeps them out of the kakei reset that targets dsprow > 0. Then each dated row
                // with money and no kakei yields an itemname + '金額' row at cday 0 per sheet and
                // item, plus one on its own date holding the amount as quantity. For sheet A, item
                // 米 and money 500, that gives 米金額 at cday 0 and 米金額 on that date with quantity
                // 500. This query sees those new names too.
                DataTable tbl = GetTable("SELECT sheetname, itemname FROM monused GROUP BY sheetname,itemname");
                foreach (DataRow r in tbl.Rows)
                {
                    // Every (sheetname, itemname) pair needs a row at cday 0, and missing ones are
                    // added with dsprow 999. The 金額 pairs already got theirs from the earlier
                    // insert.
                    DataTable t = GetTable("SELECT * FROM monused WHERE sheetname=" + SafeSQLStr((string)r["sheetname"]) + " AND itemname=" + SafeSQLStr((string)r["itemname"]) + " AND cday=0");
                    if ((t.Rows.Count == 0))
                    {
                        DBExec("INSERT INTO monused (sheetname,itemname,cday,quantity,unit,[money],kakei,dsprow)" + " VALUES (" + SafeSQLStr((string)r["sheetname"]) + "," + SafeSQLStr((string)r["itemname"]) + ",0,0,0,0,0,999)");
                    }
                    t.Dispose();
                }
                tbl.Dispose();
                // Turns the temporary -1 marker into 999, only after the statements that relied on
                // telling the new rows apart.
                DBExec("UPDATE monused SET dsprow=999 WHERE dsprow<0");
                // Relies on the rows inserted above so that kakei values can be moved onto
                // empty-itemname rows.
                checkKakeiData();
                writeDef("MonUseType", "MOM9");
            }
            else if (getDefStr("MonUseType", "").ToUpper() == "MOM7" || getDefStr("MonUseType", "").ToUpper() == "MOM8")
            {
                // These ALTERs have no column-existence check; the branch is chosen by the
                // MonUseType marker alone.
                DBExec("ALTER TABLE monused ADD COLUMN sheetname TEXT(20) NOT NULL ");
                DBExec("ALTER TABLE monused ADD COLUMN [money] long default 0 NOT NULL ");
                DBExec("ALTER TABLE monused ADD COLUMN kakei long default 0 NOT NULL ");
                DBExec("UPDATE monused SET kakei=0  WHERE kakei is null");
                DBExec("UPDATE monused SET sheetname='' WHERE sheetname is null");
                DBExec("UPDATE monused SET [money]=0 WHERE [money] is null");
                // When no row has cday > 0, every row is deleted and the table is refilled from
                // the embedded script.
                if (GetTable("SELECT * FROM monused WHERE cday>0").Rows.Count == 0)
                {
                    DBExec("DELETE FROM monused ");
                    data_make9used();
                }
                writeDef("MonUseType", "MOM9");
            }
            // Checked on every call, independent of MonUseType.
            if ((GetColumnSchema("shop", "tax") == null))
            {
                DBExec("ALTER TABLE shop ADD COLUMN tax integer default 1 NOT NULL ");
                DBExec("UPDATE shop SET tax=1 WHERE tax is null");
            }
        }
        #endregion
        #region 11
        /// <summary>
        /// Brings the schema to the "MOM10" layout through checks guarded by the current schema, so
        /// a step whose target already exists is skipped. It then adds primary keys and indexes and
        /// widens Int16 columns. For a DataType whose number is below 10, it also rescales notebook
        /// column widths and writes the "MOM10" marker.
        /// </summary>
        private void make10data()
        {
            //家計簿マム10用データベース
            if (GetColumnSchema("bankTBL", "startday")["DataType"].ToString() == "System.DateTime")
            {
                DBExec("ALTER TABLE bankTBL ALTER COLUMN startday long");  ////日付型の場合は更新                            
            }
            if ((!CheckTableExists("receiptcg")))
            {
                DBExec("CREATE TABLE receiptcg (receipt long NOT NULL CONSTRAINT PRIMARYKEY PRIMARY KEY, cgdata LONGBINARY NOT NULL)");
            }   //ofxbankテーブルはマム９以降にベータに登場
            if ((!CheckTableExists("ofxbank")))
            {
                // Creates ofxbank with hinmei, total and shop already present; the ADD COLUMN
                // checks below cover a table that exists without them.
                DBExec("create table ofxbank ([ofxid] AUTOINCREMENT CONSTRAINT PRIMARYKEY PRIMARY KEY, [org] Text(64), [bankid] Text(12), [branchid] Text(24), [accid] Text(24), [acctype] Text(16), [trntype] Text(16), [postday] Datetime, [amount] Currency, [fitid] Text(255), [aname] Text(64), [sic] Text(16), [memo] Text(255), [momcheck] Integer, [total] Currency, [hinmei] Text(80), [shop] Text(80))");
            }
            if ((GetColumnSchema("ofxbank", "hinmei") == null))
            {
                DBExec("ALTER TABLE ofxbank ADD COLUMN hinmei Text(80) default '' NOT NULL");
            }
            if ((GetColumnSchema("ofxbank", "total") == null))
            {
                DBExec("ALTER TABLE ofxbank ADD COLUMN total long default 0 NOT NULL");
            }
            if ((GetColumnSchema("ofxbank", "shop") == null))
            {
                DBExec("ALTER TABLE ofxbank ADD COLUMN shop Text(80) default '' NOT NULL");
            }   //bank3処理
            if ((GetColumnSchema("ofxbank", "bank") == null))
            {
                DBExec("ALTER TABLE ofxbank ADD COLUMN bank long default 0 NOT NULL");
                // Sets bank to 0 on every row.
                DBExec("UPDATE ofxbank SET bank=0 ");
            }
            // Runs on every call.
            DBExec("UPDATE kakei SET bank3=0 WHERE bank3 is null");
            //----------マーカー作成
            if ((!CheckTableExists("Label")))
            {
                DBExec("CREATE TABLE Label ([LabelID] AUTOINCREMENT CONSTRAINT PRIMARYKEY PRIMARY KEY, [LabelTarget] int, [LabelName] Text(10) NOT NULL, [LabelColor] long, [LabelPos] int, [Label2] int);");
            }
            if ((!CheckPrimaryKeyExists("Label")))
            {
                DBExec("CREATE INDEX PrimaryKey ON Label(LabelID)  WITH PRIMARY");
            }
            if ((GetColumnSchema("Label", "Label2") == null))
            {
                DBExec("ALTER TABLE Label ADD COLUMN Label2 int default 0");
                DBExec("UPDATE Label SET Label2=0");
            }
            if ((GetColumnSchema("Label", "dsprow") == null))
            {
                DBExec("ALTER TABLE Label ADD COLUMN dsprow int default 0");
                DBExec("UPDATE Label SET dsprow=0");
                // RemapLabelPos is called for LabelTarget 1 and 2, the targets used by the hinmei
                // and shop labels, after dsprow is set to 0 on every Label row.
                RemapLabelPos(1);
                RemapLabelPos(2);
            }
            if ((GetColumnSchema("hinmei", "LabelID") == null))
            {
                DBExec("ALTER TABLE hinmei ADD COLUMN LabelID int default 0");
                // Every row starts at -1, so a row that no kana range matches stays below 1 and
                // falls to the "他" label at the end.
                DBExec("UPDATE hinmei SET LabelID=-1");
                // label1s[0] lists the top-level labels plus one trailing character that serves
                // only as the upper bound of the last range. Entry i+1 lists the children of
                // top-level character i, again with a trailing bound. The final empty string is
                // never reached, since i stops at 9.
                string[] label1s = { "あかさたなはまやらわ亜", "あいうえおか", "かきくけこさ", "さしすせそた", "たちつてとな", "なにぬねのは", "はひふへほま", "まみむめもや", "やゆよら", "らりるれろわ", "わん", "" };
                string nstr;
                long l1no;
                int i;
                // With 11 characters in label1s[0], the loop runs for i = 0 to 9. For i = 0, top
                // label "あ" takes kana from "あ" up to but not including "か", and its children take
                // [あ,い) through [お,か). The child UPDATEs run after the parent's, so each row ends
                // with the narrowest matching label.
                for (i = 0; i < (label1s[0].Length - 1); i++)
                {
                    nstr = label1s[0].Substring(i, 1);
                    string sstr = label1s[0].Substring(i + 1, 1);
                    //大表示
                    l1no = DBExec("INSERT INTO Label (LabelTarget,LabelName,LabelColor,LabelPos,Label2) VALUES (1,'" + nstr + "'," + ColorTranslator.ToWin32(Color.White) + "," + (i + 1) + ",0)");
                    // The value DBExec returned for the INSERT is stored here as LabelID and below
                    // as Label2 of each child label.
                    DBExec("UPDATE hinmei SET LabelID=" + l1no + " WHERE kana>='" + nstr + "' AND kana<'" + sstr + "'");
                    for (int n = 0; n < (label1s[i + 1].Length - 1); n++)
                    {
                        nstr = label1s[i + 1].Substring(n, 1);
                        sstr = label1s[i + 1].Substring(n + 1, 1);
                        // Children get LabelPos n+1 within their parent and Label2 set to the
                        // parent's value. ToWin32(Color.White) writes 16777215 as LabelColor.
                        long ln = DBExec("INSERT INTO Label (LabelTarget,LabelName,LabelColor,LabelPos,Label2) VALUES (1,'" + nstr + "'," + ColorTranslator.ToWin32(Color.White) + "," + (n + 1) + "," + l1no + ")");
                        DBExec("UPDATE hinmei SET LabelID=" + ln + " WHERE kana>='" + nstr + "' AND kana<'" + sstr + "'");
                    }
                }
                nstr = "他";
                // i keeps its final value 10 after the loop, so "他" gets LabelPos 11, after the
                // ten top-level labels, and takes every row whose LabelID is still below 1.
                l1no = DBExec("INSERT INTO Label (LabelTarget,LabelName,LabelColor,LabelPos,Label2) VALUES (1,'" + nstr + "'," + ColorTranslator.ToWin32(Color.White) + "," + (i + 1) + ",0)");
                DBExec("UPDATE hinmei SET LabelID=" + l1no + " WHERE labelid < 1");
                RemapLabelPos(1);
            }
            if ((GetColumnSchema("shop", "LabelID") == null))
            {
                // Same construction as for hinmei, with LabelTarget 2 and the shop table.
                DBExec("ALTER TABLE shop ADD COLUMN LabelID int default 0");
                DBExec("UPDATE shop SET LabelID=-1");
                string[] label1s = { "あかさたなはまやらわ亜", "あいうえおか", "かきくけこさ", "さしすせそた", "たちつてとな", "なにぬねのは", "はひふへほま", "まみむめもや", "やゆよら", "らりるれろわ", "わん", "" };
                string nstr;
                long l1no;
                int i;
                for (i = 0; i < (label1s[0].Length - 1); i++)
                {
                    nstr = label1s[0].Substring(i, 1);
                    string sstr = label1s[0].Substring(i + 1, 1);
                    //大表示
                    l1no = DBExec("INSERT INTO Label (LabelTarget,LabelName,LabelColor,LabelPos,Label2) VALUES (2,'" + nstr + "'," + ColorTranslator.ToWin32(Color.White) + "," + (i + 1) + ",0)");
                    DBExec("UPDATE shop SET LabelID=" + l1no + " WHERE kana>='" + nstr + "' AND kana<'" + sstr + "'");
                    for (int n = 0; n < (label1s[i + 1].Length - 1); n++)
                    {
                        nstr = label1s[i + 1].Substring(n, 1);
                        sstr = label1s[i + 1].Substring(n + 1, 1);
                        long ln = DBExec("INSERT INTO Label (LabelTarget,LabelName,LabelColor,LabelPos,Label2) VALUES (2,'" + nstr + "'," + ColorTranslator.ToWin32(Color.White) + "," + (n + 1) + "," + l1no + ")");
                        DBExec("UPDATE shop SET LabelID=" + ln + " WHERE kana>='" + nstr + "' AND kana<'" + sstr + "'");
                    }
                }
                nstr = "他";
                l1no = DBExec("INSERT INTO Label (LabelTarget,LabelName,LabelColor,LabelPos,Label2) VALUES (2,'" + nstr + "'," + ColorTranslator.ToWin32(Color.White) + "," + (i + 1) + ",0)");
                DBExec("UPDATE shop SET LabelID=" + l1no + " WHERE labelid < 1");
                RemapLabelPos(2);
            }
            // Runs on every call.
            DBExec("UPDATE shop SET tax=1 WHERE tax is null");
            //休日テーブルに予定終了日
            if ((GetColumnSchema("holiday", "eday") == null))
            {
                DBExec("ALTER TABLE holiday ADD COLUMN eday DateTime");
                // Existing rows get an end day equal to their fday.
                DBExec("UPDATE holiday SET eday=fday WHERE eday is null");
            }
            //残高調整テーブル
            if ((!CheckTableExists("zanfix")))
            {
                DBExec("CREATE TABLE zanfix ([zanfixID] AUTOINCREMENT, [cday] Long, [zanmoney] Currency, [bank] Long,  [komoku] Long, [kakei] Long);");
            }
            if ((GetColumnSchema("zanfix", "komoku") == null))
            {
                DBExec("ALTER TABLE zanfix ADD COLUMN komoku long default 0");
            }
            if ((GetColumnSchema("zanfix", "kakei") == null))
            {
                DBExec("ALTER TABLE zanfix ADD COLUMN kakei long default 0");
            }
            if ((!CheckTableExists("ofxbank")))
            {
                DBExec("CREATE TABLE ofxbank ([ofxid] AUTOINCREMENT, [org] Text(64), [bankid] Text(12), [branchid] Text(24), [accid] Text(24), [acctype] Text(16), [trntype] Text(16), [postday] Datetime, [amount] Money, [fitid] Text(255), [aname] Text(64), [sic] Text(16), [memo] Text(255), [momcheck] int);");
            }
            if ((GetColumnSchema("ofxbank", "komoku") == null))
            {
                DBExec("ALTER TABLE ofxbank ADD COLUMN komoku long default 0 NOT NULL");
                DBExec("UPDATE ofxbank SET komoku=0");
            }
            if ((GetColumnSchema("ofxbank", "utiwake") == null))
            {
                DBExec("ALTER TABLE ofxbank ADD COLUMN utiwake Text(20) default '' NOT NULL");
                DBExec("UPDATE ofxbank SET utiwake=''");
            }
            if ((GetColumnSchema("ofxbank", "comment") == null))
            {
                DBExec("ALTER TABLE ofxbank ADD COLUMN comment Text(40) default '' NOT NULL");
                DBExec("UPDATE ofxbank SET comment=''");
            }
            if ((GetColumnSchema("calc", "komoku") == null))
            {
                DBExec("ALTER TABLE calc ADD COLUMN komoku long default 0 NOT NULL");
                DBExec("UPDATE calc SET komoku=0");
            }
            // These tables get a PrimaryKey index on their ID column when they have no primary
            // key.
            string[] primarys = { "notedata", "salary", "monauto2", "macrok" };
            for (int i = 0; i < (primarys.Length); i++)
            {
                if ((!CheckPrimaryKeyExists(primarys[i])))
                {
                    DBExec("CREATE INDEX PrimaryKey ON " + primarys[i] + "(ID)  WITH PRIMARY");
                }
            }
            // These tables get a new AUTOINCREMENT column id2 as their primary key. If the first
            // ADD fails, id2 is dropped and added again, and a failure of that retry is not
            // caught.
            string[] autocols = { "utiwakeTBL", "memoTBL", "yearevent", "receiptcg", "calc" };
            for (int i = 0; i < (autocols.Length); i++)
            {
                if ((!CheckPrimaryKeyExists(autocols[i])))
                {
                    try
                    {
                        DBExec("ALTER TABLE " + autocols[i] + " ADD COLUMN id2 AUTOINCREMENT PRIMARY KEY");
                    }
                    catch (Exception)
                    {
                        DBExec("ALTER TABLE " + autocols[i] + " DROP COLUMN id2 ");
                        DBExec("ALTER TABLE " + autocols[i] + " ADD COLUMN id2 AUTOINCREMENT PRIMARY KEY");
                    }
                }
            }   //primary key が追加出来ない場合もある
            // Creating the key fails while ID holds duplicates. The fallback deletes kakei rows
            // whose ID and listed fields repeat, then retries. Both catch blocks swallow errors,
            // so kakei can end this call without a primary key.
            if ((!CheckPrimaryKeyExists("kakei")))
            {
                try
                {
                    DBExec("CREATE INDEX PrimaryKey ON kakei (ID)  WITH PRIMARY");
                }
                catch (Exception)
                {
                    try
                    {
                        string s = "DELETE kakei.[ID] FROM kakei " + "WHERE (((kakei.[ID]) In (SELECT [ID] FROM [kakei] As Tmp GROUP BY [ID],[iday],[cday],[komoku],[utiwake],[money],[memo],[bank],[bank2],[shop] " + "HAVING Count(*)>1  And [iday] = [kakei].[iday] And [cday] = [kakei].[cday] And [komoku] = [kakei].[komoku] And [utiwake] = [kakei].[utiwake] And [money] = [kakei].[money] And [memo] = [kakei].[memo] And [bank] = [kakei].[bank] And [bank2] = [kakei].[bank2] And [shop] = [kakei].[shop])));";
                        DBExec(s);
                        //primary作成失敗した
                        DBExec("CREATE INDEX PrimaryKey ON kakei (ID)  WITH PRIMARY");
                    }
                    catch (Exception)
                    {
                    }
                }
            }   //エラーを無視しつつprimary keyの追加
            string[,] autocols2 = {
            { "monused", "usedid" },
            { "hinmei", "id" },
            { "shop", "id" },
            { "Receipt", "id" },
            { "holiday", "id" }
        };

            // Length counts every element of the 5x2 array, which is 10, so halving it gives the 5
            // rows. autocols3 below uses the same form for its 7 rows.
            for (int i = 0; i < (autocols2.Length / 2); i++)
            {
                if ((!CheckPrimaryKeyExists(autocols2[i, 0])))
                {
                    try
                    {
                        DBExec("CREATE INDEX PrimaryKey ON " + (autocols2[i, 0]) + " ([" + (autocols2[i, 1]) + "])  WITH PRIMARY");
                    }
                    catch (Exception)
                    {
                        // When the key can't be created, an index named after the column is
                        // dropped and then the column itself, with errors from either ignored. The
                        // column is then re-added as an AUTOINCREMENT primary key, so its earlier
                        // values are not kept. An error from that ADD is not caught.
                        try
                        {
                            try
                            {
                                DBExec("DROP INDEX " + (autocols2[i, 1]) + " ON " + (autocols2[i, 0]));
                            }
                            catch (Exception)
                            {
                            }
                            DBExec("ALTER TABLE " + (autocols2[i, 0]) + " DROP COLUMN " + (autocols2[i, 1]));
                        }
                        catch (Exception)
                        {
                        }
                        DBExec("ALTER TABLE " + (autocols2[i, 0]) + " ADD COLUMN " + (autocols2[i, 1]) + " AUTOINCREMENT PRIMARY KEY ");
                    }
                }
            }

            // Each pair is a table and a column, and the index is given the column's name.
            string[,] autocols3 = { { "calc", "cday" }, { "calc", "dsprow" }, { "calc", "mmode" }, { "monused", "cday" }, { "monused", "sheetname" }, { "monused", "itemname" }, { "kakei", "receipt" } };

            for (int i = 0; i < (autocols3.Length / 2); i++)
            {
                if ((!CheckIndexExists(autocols3[i, 0], autocols3[i, 1])))
                {
                    DBExec("CREATE INDEX " + (autocols3[i, 1]) + " ON " + (autocols3[i, 0]) + " (" + (autocols3[i, 1]) + ")");
                }
            }
            if ((!CheckPrimaryKeyExists("ofxbank")))
            {
                DBExec("CREATE INDEX PrimaryKey ON ofxbank ([ofxid])  WITH PRIMARY");
            }
            if ((!CheckPrimaryKeyExists("notebook")))
            {
                DBExec("CREATE INDEX PrimaryKey ON notebook ([noteid])  WITH PRIMARY");
            }   //マム9でshort型を含むフィールドの型はint型に変更する
            string[,] changeInt = { { "komokuTBL", "ctype" }, { "ofxbank", "momcheck" }, { "memoTBL", "ID" }, { "notebook", "fldtype" }, { "macrok", "number" }, { "macrok", "stat" }, { "diary", "tenki" }, { "diary", "event1" }, { "diary", "event2" }, { "diary", "event3" }, { "diary", "kibun" }, { "orgicon", "iconno" }, { "komokuTBL", "dsprow" }, { "komokuTBL", "dsprow2" }, { "utiwakeTBL", "id" }, { "calc", "dsprow" }, { "holiday", "weekno" }, { "holiday", "atweek" }, { "holiday", "mode" } };
            for (int i = 0; i < (changeInt.Length / 2); i++)
            {
                // The type is read from the columns of a TOP 1 query rather than from
                // GetColumnSchema; a column that comes back as System.Int16 is altered to int.
                if ((GetTable("SELECT TOP 1 * FROM " + changeInt[i, 0]).Columns[changeInt[i, 1]].DataType) == System.Type.GetType("System.Int16"))
                {
                    DBExec("ALTER TABLE " + changeInt[i, 0] + " ALTER COLUMN [" + changeInt[i, 1] + "] int");
                }
            }
            // A missing DataType reads as "MOM9". The text after the first three characters is
            // parsed, so "MOM9" gives 9 and runs this block, while "MOM10" gives 10 and skips it.
            if (int.Parse(getDefStr("DataType", "MOM9").Substring(3)) < 10)
            {
                //'マム9以下のノートブック情報が保存している標準浅さを現在の単位に修正する。
                long scx = getIniNum("SETUP", "ScreenDotX", 15);
                // colwidth is divided by ScreenDotX from the SETUP section, 15 when unset: a
                // stored 300 becomes 20.
                DBExec("UPDATE notebook SET colwidth=colwidth/" + scx + " WHERE colwidth>0");
                // TrialDate is overwritten with today's date in invariant yyyy/MM/dd form in the
                // same step that sets the marker to "MOM10".
                writeDef("TrialDate", DateTime.Today.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));
                writeDef("DataType", "MOM10");
            }
            // For a trial license only, TrialDate is reset to today when the stored value can't be
            // parsed with the invariant culture, which includes a missing value.
            if (M10.LicenseType == M10.LicenseTypeEnum.Trial && !(DateTime.TryParse(getDefStr("TrialDate", ""), CultureInfo.InvariantCulture, DateTimeStyles.None, out _))) { writeDef("TrialDate", DateTime.Today.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture)); }   //体験版利用開始日付
        }
        #endregion
    }
}
