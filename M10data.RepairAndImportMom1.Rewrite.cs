/*
 * Moves data from an older version's folder of Shift_JIS text files into the current database, and
 * repairs and renumbers the item table komokuTBL and its sub-items. The bank import fills binp and
 * the item import fills kinp, each mapping an old index to a new key, and mom1data_import reads
 * both maps, so it must run after those two. Item repair and item import both save budget rows
 * from calc into _calcYosan by item key, change dsprow values, then rebuild calc by joining back
 * to the new dsprow. Diary, gift and asset imports use neither map. Every path argument is joined
 * by plain string concatenation, so it must end with a directory separator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using System.IO;

namespace mom10
{
    //旧バージョンからの引越
    public partial class M10data : IDisposable
    {
        /// <summary>
        /// Seeds hinmei from memo strings that repeat in kakei, but only when hinmei is still
        /// empty, and then records HinmeiCheck as 0 so the check is marked done.
        /// </summary>
        private void make_hinmeitable()
        {
            System.Data.DataTable g,h;
            // Only the row count of g is used: it is non-zero when at least one non-empty memo
            // appears more than once under the same komoku.
            g=GetTable("SELECT DISTINCTROW  kakei.komoku, Last(kakei.utiwake) AS utiwake, kakei.memo, Last(kakei.money) AS [money], 1 AS tax, 0 AS mday, Count(0) AS cnt " +
                "From kakei GROUP BY kakei.komoku, kakei.memo Having ((kakei.memo <> '') AND ((Count(0))>1))  ORDER BY kakei.komoku, Last(kakei.utiwake), kakei.memo;");
            // TOP 1 is enough because the next test only needs to know whether hinmei already has
            // any row.
            h=GetTable("SELECT TOP 1 * FROM hinmei");
            if((g.Rows.Count>0)&&(h.Rows.Count==0))
            {
                if(MsgBox("既存の備考文字列を品名リストとして登録しますか？",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    SoundItem.Talk_どうする) == DialogResult.Yes)
                {
                    // Groups by memo alone, so a memo repeated under two komoku values becomes one
                    // hinmei row, with Last(money) as its price and the repeat count in cnt.
                    DBExec("INSERT INTO hinmei ( [memo], [money], tax, mday, cnt ) " +
                    "SELECT DISTINCTROW kakei.memo, Last(kakei.money) AS [money], 1 AS tax, 0 AS mday, Count(0) AS cnt " +
                    "From kakei GROUP BY kakei.memo Having (((kakei.memo) <> '') And ((Count(0)) > 1)) ORDER BY kakei.memo;");

                    // The insert leaves komoku and utiwake empty; they are filled from any kakei
                    // row with the same memo and money, and the Is Null test keeps a row that is
                    // already filled from being overwritten.
                    DBExec("UPDATE DISTINCTROW kakei INNER JOIN hinmei ON (hinmei.money = kakei.money) AND (kakei.memo = hinmei.memo) "+
                    "SET hinmei.komoku = [kakei].[komoku], hinmei.utiwake = [kakei].[utiwake] WHERE (((hinmei.komoku) Is Null));");
                }
                // Sits outside the Yes branch, so whenever seeding was offered, hinmei rows whose
                // komoku has a ctype other than 1 are removed, even if the user answered No.
                DBExec("DELETE DISTINCTROW hinmei.*, komokuTBL.ctype " +
                     " FROM hinmei INNER JOIN komokuTBL ON hinmei.komoku = komokuTBL.komoku WHERE ((komokuTBL.ctype<>1));");
            }
            // Replaces null utiwake with an empty string in every hinmei row, whether or not
            // seeding ran.
            DBExec("UPDATE DISTINCTROW hinmei SET hinmei.utiwake = '' WHERE (((hinmei.utiwake) Is Null));");
            writeDef("HinmeiCheck", "0");
            g.Dispose();
            h.Dispose();
        }

        //項目番号の挿入・ずらし
        private int dsprow_changeup(int n, string w, int k2, int ct)
        {
            int r, r2;
            System.Data.DataTable d;
            DataRow r1;

            // Inserts a new komokuTBL row named w and opens a dsprow slot for it by shifting later
            // rows up by one. With k2 equal to 0 the row becomes a top-level item placed at the
            // dsprow of the first row whose ctype is n, which pushes that row one place down.
            // Otherwise the row becomes a child of k2, placed right after k2's last child, or
            // right after k2 itself when it has no children yet.
            if (k2 == 0)
            {
                System.Data.DataTable tempDT = GetTable("SELECT * FROM komokuTBL WHERE ctype=" + n.ToString() + " ORDER BY dsprow");
                // Assumes at least one row with ctype n exists; with none, Rows[0] throws.
                r = Convert.ToInt32(tempDT.Rows[0]["dsprow"]);
                r2 = 0;
                tempDT.Dispose();
            }
            else
            {
                System.Data.DataTable tempDT2, tempDT3;
                DataRow temprow;
                // DESC order puts k2's child with the highest dsprow first, so the new child goes
                // after it.
                tempDT2 = GetTable("SELECT * FROM komokuTBL WHERE komoku2=" + k2.ToString() + " ORDER BY dsprow DESC");
                if (tempDT2.Rows.Count == 0)
                {
                    // No children yet, so the parent row itself is the anchor; k2 must exist in
                    // komokuTBL or Rows[0] throws.
                    tempDT2 = GetTable("SELECT * FROM komokuTBL WHERE komoku=" + k2.ToString());
                    temprow = tempDT2.Rows[0];
                }
                else
                    temprow = tempDT2.Rows[0];
                // Example: if k2's last child has dsprow 12 and dsprow2 3, the new row gets dsprow
                // 13 and dsprow2 4. A null dsprow2 on the anchor, as on a parent with no children,
                // gives dsprow2 1.
                r = Convert.ToInt32(temprow["dsprow"]) + 1;
                if (temprow["dsprow2"] == System.DBNull.Value)
                    r2 = 1;
                else
                    r2 = Convert.ToInt32(temprow["dsprow2"]) + 1;
                tempDT2.Dispose();
            }

            // Every row at r or above moves up by one, so the new row can take r without two rows
            // sharing a position; this update must be saved before the insert.
            d = GetTable("SELECT * FROM komokuTBL WHERE dsprow>=" + r.ToString() + " ORDER BY dsprow");
            for (int i = 0; i < d.Rows.Count; i++)
            {
                d.Rows[i]["dsprow"] = Convert.ToInt32(d.Rows[i]["dsprow"]) + 1;
            }
            UpdateDataTable(d, "komokuTBL", "");

            // NewRow reuses d's schema. Clear removes the shifted rows from the collection instead
            // of marking them deleted, so the second UpdateDataTable only sends the new row.
            r1 = d.NewRow();
            r1["komokuname"] = w;
            r1["komoku2"] = k2;
            r1["ctype"] = ct;
            r1["dsprow"] = r;
            r1["dsprow2"] = r2;
            d.Rows.Clear();
            d.Rows.Add(r1);
            // Callers use this return value as the komoku key of the inserted row.
            return UpdateDataTable(d, "komokuTBL", "");
        }

        //項目IDの修復
        private void repair_get_komoku()
        {
            //重複項目を解消
            System.Data.DataTable d, d2;
            // Finds top-level names used by more than one row, so each one can be made unique.
            d = GetTable("SELECT komokuname From komokuTBL WHERE komoku2=0 GROUP BY komokuname HAVING (((Count(1))>1));");
            foreach (System.Data.DataRow r in d.Rows)
            {
                d2 = GetTable("SELECT * FROM komokuTBL WHERE komoku2=0 AND komokuname=" + SafeSQLStr((string)r["komokuname"]));
                int cnt = 1;
                foreach (System.Data.DataRow r2 in d2.Rows)
                {
                    // Every row sharing the name gets a running suffix, including the first: two
                    // rows named "食費" become "食費1" and "食費2". Their dsprow2 is also reset to 0.
                    DBExec("UPDATE komokuTBL SET komokuname=" + SafeSQLStr((string)r["komokuname"] + cnt.ToString()) + ",dsprow2=0 WHERE komoku=" + r2["komoku"]?.ToString());
                    cnt++;
                }
            }

            // Drops rows named NoName before the fixed rows are checked.
            DBExec("DELETE komokuTBL.komokuname From komokuTBL WHERE komokuTBL.komokuname='NoName'");

            //収入項目チェック
            d = GetTable("select * from komoku WHERE ctype=8 AND komoku2 = 0");
            // Looks for the ctype 8 top-level row in komoku. If none exists, a komokuTBL row named
            // 収入 is reused or created and given ctype 8 at dsprow 1.
            if (d.Rows.Count == 0)
            {
                d = GetTable("select * from komokuTBL WHERE komokuname='収入' AND komoku2 = 0");
                System.Data.DataRow row;
                if (d.Rows.Count == 0)
                {
                    row = d.NewRow();
                    row["komokuname"] = "収入";
                    d.Rows.Add(row);
                }
                else
                    row = d.Rows[0];
                row["komoku2"] = 0;
                row["ctype"] = 8;
                row["dsprow"] = 1;
                row["dsprow2"] = 0;
                UpdateDataTable(d, "komokuTBL", "");
            }
            else
            {
                // An existing ctype 8 row is only written back when it is not already at dsprow 1.
                if ((int)d.Rows[0]["dsprow"] != 1)
                {
                    d.Rows[0]["komoku2"] = 0;
                    d.Rows[0]["dsprow"] = 1;
                    d.Rows[0]["dsprow2"] = 0;
                    UpdateDataTable(d, "komokuTBL", "");
                }
            }
            //支出項目チェック
            d = GetTable("select * from komoku WHERE ctype=9 AND komoku2 = 0");
            // Same check for ctype 9 with the name 支出, except that the new or reused row is placed
            // at dsprow 99. An existing ctype 9 row is left where it is.
            if (d.Rows.Count == 0)
            {
                d = GetTable("select * from komokuTBL WHERE komokuname='支出' AND komoku2 = 0");
                System.Data.DataRow row;
                if (d.Rows.Count == 0)
                {
                    row = d.NewRow();
                    row["komokuname"] = "支出";
                    d.Rows.Add(row);
                }
                else
                    row = d.Rows[0];
                row["komoku2"] = 0;
                row["ctype"] = 9;
                row["dsprow"] = 99;
                row["dsprow2"] = 0;
                UpdateDataTable(d, "komokuTBL", "");
            }
            d = GetTable("select * from komoku WHERE ctype=9 AND komoku2 = 0");
        }

        //摘要を項目に、不良摘要を整理
        private void repair_utiwake_cleanup()
        {
            // Marks every child row with dsprow2 -1. The loop below gives a real dsprow2 to each
            // child it matches, so any row still marked -1 at the end had no matching sub-item.
            DBExec("UPDATE komokuTBL SET komokuTBL.dsprow2 = -1 WHERE (komokuTBL.komoku2<>0);");
            System.Data.DataTable d;
            // Only top-level rows with ctype 0 or 1 are rebuilt from utiwakeTBL.
            d = GetTable("SELECT * FROM komokuTBL WHERE komoku2=0 AND ctype<=1 ORDER BY ctype,dsprow");
            foreach (System.Data.DataRow r in d.Rows)
            {
                System.Data.DataTable t1, t2;
                System.Data.DataRow r2;
                // Sub-items are read in ID order, so renumbering keeps their existing order.
                t1 = GetTable("SELECT * FROM utiwakeTBL WHERE komoku = " + r["komoku"]?.ToString() + " ORDER BY ID");
                int cnt = 1;
                foreach (System.Data.DataRow r1 in t1.Rows)
                {
                    // Sub-item ids are renumbered 1, 2, 3 and so on with no gaps; rows already
                    // correct are left unchanged.
                    if ((int)r1["id"] != cnt)
                        r1["id"] = cnt;
                    // Only sub-items flagged calc get a matching child row in komokuTBL, matched
                    // by parent key and name, or created when missing.
                    if ((bool)r1["calc"])
                    {
                        t2 = GetTable("SELECT * FROM komokuTBL WHERE komoku2=" + r["komoku"]?.ToString() + " AND komokuname=" + SafeSQLStr((string)r1["utiwakename"]));
                        if (t2.Rows.Count == 0)
                        {
                            r2 = t2.NewRow();
                            r2["komokuname"] = r1["utiwakename"];
                            r2["komoku2"] = r["komoku"];
                            r2["ctype"] = r["ctype"];
                            // 9999 is a temporary position. repair_make_dsprow later renumbers
                            // dsprow for the whole table.
                            r2["dsprow"] = 9999;
                            t2.Rows.Add(r2);
                        }
                        else
                            r2 = t2.Rows[0];
                        // cnt advances for every sub-item, including ones without calc, so dsprow2
                        // follows the renumbered id. With ids 1 to 3 where only id 2 lacks calc,
                        // the children get dsprow2 1 and 3. Setting it also clears the -1 mark.
                        r2["dsprow2"] = cnt;
                        UpdateDataTable(t2, "komokuTBL", "");
                        t2.Dispose();
                    }
                    cnt++;
                }
                // Saves the renumbered ids after all of the parent's children have been handled.
                UpdateDataTable(t1, "utiwakeTBL", "");
            }
            // Removes the child rows that were not matched to any calc sub-item.
            DBExec("DELETE komokuTBL.dsprow2 From komokuTBL WHERE (komokuTBL.dsprow2=-1);");
  }

        //カウンターの再作成
        private void repair_make_dsprow()
        {
            // Rewrites dsprow as one running sequence with a fixed layout: ctype 8 first, then
            // each ctype 0 parent followed by its children in dsprow2 order, then ctype 9, then
            // each ctype 1 parent with its children, then ctype 16, then ctypes 2 to 5. Example:
            // with two ctype 0 parents of two children each, ctype 8 gets 1, those six rows get 2
            // to 7, and ctype 9 gets 8.
            int cnt = 1;
            // Updates by ctype rather than by key, so if several rows share ctype 8 they all
            // receive the same number.
            DBExec("UPDATE komokuTBL SET dsprow=" + cnt.ToString() + " WHERE ctype=8");
            cnt++;
            DataTable dt = GetTable("SELECT komoku FROM komokuTBL WHERE ctype=0 AND komoku2=0 ORDER BY dsprow");
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                DBExec("UPDATE komokuTBL SET dsprow=" + cnt.ToString() + " WHERE komoku=" + dr["komoku"]?.ToString());
                cnt++;
                // Parents are visited in their old dsprow order and children in dsprow2 order, so
                // the relative order of both survives the renumbering.
                System.Data.DataTable dt2 = GetTable("SELECT komoku FROM komokuTBL WHERE komoku2=" + dr["komoku"]?.ToString()+" ORDER BY dsprow2");
                foreach (System.Data.DataRow dr2 in dt2.Rows)
                {
                    DBExec("UPDATE komokuTBL SET dsprow=" + cnt.ToString() + " WHERE komoku=" + dr2["komoku"]?.ToString());
                    cnt++;
                }
            }
            DBExec("UPDATE komokuTBL SET dsprow=" + cnt.ToString() + " WHERE ctype=9");
            cnt++;
            dt = GetTable("SELECT komoku FROM komokuTBL WHERE ctype=1 AND komoku2=0 ORDER BY dsprow");
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                DBExec("UPDATE komokuTBL SET dsprow=" + cnt.ToString() + " WHERE komoku=" + dr["komoku"]?.ToString());
                cnt++;
                System.Data.DataTable dt2 = GetTable("SELECT komoku FROM komokuTBL WHERE komoku2=" + dr["komoku"]?.ToString() + " ORDER BY dsprow2");
                foreach (System.Data.DataRow dr2 in dt2.Rows)
                {
                    DBExec("UPDATE komokuTBL SET dsprow=" + cnt.ToString() + " WHERE komoku=" + dr2["komoku"]?.ToString());
                    cnt++;
                }
            }
            DBExec("UPDATE komokuTBL SET dsprow=" + cnt.ToString() + " WHERE ctype=16");
            cnt++;
            // Each of ctypes 2 to 5 takes one number after ctype 16.
            for (int i = 2; i <= 5; i++)
            {
                DBExec("UPDATE komokuTBL SET dsprow=" + cnt.ToString() + " WHERE ctype=" + i.ToString());
                cnt++;
            }
        }

        private void repair_komoku()
        {
            // calc rows point at items only through dsprow, which the repair below rewrites. The
            // budget rows with mmode 2 or 6 are therefore saved into _calcYosan together with the
            // item key, so they can be rebuilt afterwards.
            if (CheckTableExists("_calcYosan")) DBExec("DROP TABLE _calcYosan");
            DBExec("SELECT calc.*, komokuTBL.komoku INTO _calcYosan FROM calc INNER JOIN komokuTBL ON calc.dsprow = komokuTBL.dsprow " +
                               "WHERE ((calc.mmode=2 Or calc.mmode=6));");

            // Order matters: names are made unique and the fixed rows are ensured first, then the
            // children are rebuilt, and dsprow is renumbered last because the rebuild leaves new
            // children at 9999.
            repair_get_komoku();
            repair_utiwake_cleanup();
            repair_make_dsprow();

            // Drops kakei rows that point at an item with ctype 8 or higher, and rows with a
            // komoku of zero or less.
            DBExec("DELETE kakei.* FROM kakei INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku WHERE (((komokuTBL.ctype)>=8));");
            DBExec("DELETE kakei.* From kakei WHERE (((kakei.komoku)<=0));");
            // calc is emptied completely and only the saved mmode 2 and 6 rows come back. The LEFT
            // JOIN keeps a saved row even when its item no longer exists, leaving its dsprow null.
            DBExec("DELETE ALL calc.* from calc;");
            DBExec("INSERT INTO calc ( cday, [Money], mmode, dsprow ) " +
                "SELECT [_calcYosan].cday, [_calcYosan].Money, [_calcYosan].mmode, komokuTBL.dsprow FROM _calcYosan " +
                "LEFT JOIN komokuTBL ON [_calcYosan].komoku = komokuTBL.komoku;");

            // A modal recalculation form runs after the repair, owned by whichever form is active.
            frmRecalc f = new frmRecalc();
            f.ShowDialog(Form.ActiveForm);
            f.Dispose();
        }

        //MOM6移行機能
        private void mom1bank_import(string dpath)
        {
            // binp is rebuilt on each call; it maps the old bank index read from the file to the
            // bankTBL key that was created or reused.
            binp = new Dictionary<int, int>();
            // New banks are appended after the highest dsprow among top-level banks, or start at 1
            // when there are none.
            System.Data.DataTable da = GetTable("SELECT * FROM bankTBL WHERE dsprow > 0 AND bank2 = 0 ORDER BY dsprow DESC");
            int bank_row = 1;
            if (da.Rows.Count > 0)
                bank_row = (int)da.Rows[0]["dsprow"] + 1;

            if (File.Exists(dpath + "bankname.dat"))
            {
                // File layout: first a count, then six lines per bank: name, short name, start
                // date, memo, start balance, old index. A count larger than the number of records
                // makes a parse throw.
                StreamReader sr = new StreamReader(dpath + "bankname.dat", Encoding.GetEncoding("shift_jis"));
                int cnt = int.Parse(sr.ReadLine());
                for (int k = 1; k <= cnt; k++)
                {
                    string n = sr.ReadLine().Trim();
                    if (n == "") n = "口座（不明）";
                    string n2 = sr.ReadLine().Trim();
                    // An empty short name falls back to the name cut to 8 characters, and an empty
                    // name to 口座（不明）.
                    if (n2 == "") n2 = n.Length > 8 ? n.Substring(0, 8) : n;

                    // Banks are matched only by short name; the user is asked whether the matching
                    // bank is the same account.
                    System.Data.DataTable dd = GetTable("SELECT * FROM bankTBL WHERE bankname2=" + SafeSQLStr(n2));
                    DialogResult res = DialogResult.No;
                    if (dd.Rows.Count>0)
                    {
                        string wstr = "　　　　　  既存　　 -- 　　新規\n" +
                                      "口座名: " + dd.Rows[0]["bankname"]?.ToString() + "-- " + n + "\n" +
                                       "略称: " + dd.Rows[0]["bankname2"]?.ToString() + "-- " +  n2 + "\n" +
                                       "口座名がが重複してます。\n同じ口座ですか？";
                        res = MsgBox(wstr,
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Question,
                                        SoundItem.Talk_あれ); 
                     }
                    
                    // The rest of the record is read after the question; it has to be consumed in
                    // either case so the next record starts on the right line.
                    DateTime startday = DateTime.Parse(sr.ReadLine());
                    string memo = sr.ReadLine();
                    int startmon = int.Parse(sr.ReadLine()); 
                    int banki = int.Parse(sr.ReadLine());
                    int k2;

                    // No, or no match at all, adds a new bank. It counts as not calc, has no
                    // parent, is enabled, and has zero values for the cut-off fields.
                    if (res == DialogResult.No)
                    {
                        DataRow nr = dd.NewRow();
                        nr["bankname"] = n;
                        nr["bankname2"] = n2;
                        nr["startday"] = startday.ToOADate();      //口座開始日
                        nr["memo"] = memo;          //メモ
                        nr["startmoney"] = startmon;    //口座開始日残高
                        nr["calc"] = 0;          //対象外口座
                        nr["bank2"] = 0;         //親口座ID
                        nr["enable"]=true;        //口座有効
                        nr["mon"] = 0;           //締め日(31で末日締め)
                        nr["cut"] = 0;           //通常0 0日締めの場合 正なら翌月 マイナスなら前月
                        nr["dsprow"] = bank_row;
                        bank_row++;
                        dd.Rows.Add(nr);
                        k2 = UpdateDataTable(dd, "bankTBL", "");
                    }
                    else
                    {
                        // On Yes, the existing bank keeps its key. Its start date and start
                        // balance are replaced only when the imported start date is earlier.
                        if(Convert.ToDouble(dd.Rows[0]["startday"]) > startday.ToOADate())
                        {
                            dd.Rows[0]["startday"] = startday.ToOADate();
                            dd.Rows[0]["startmoney"] = startmon;
                            UpdateDataTable(dd, "bankTBL", "");
                        }
                        k2 = (int)dd.Rows[0]["bank"];
                    }
                    // A duplicate old index in the file makes Dictionary.Add throw.
                    binp.Add(banki, k2);
                }
                sr.Close();
            }
        }

        private void mom1startday_update(DateTime dt, int mo, int c)
        {
            System.Data.DataTable d;
            // Works on the single bankTBL row with bank2 -1, which is also the default bank in
            // mom1data_import. It must exist or Rows[0] throws.
            d = GetTable("SELECT * FROM bankTBL WHERE bank2=-1");
            if ((int)d.Rows[0]["startday"] > dt.ToOADate())
            {
                // Moves the start date earlier and stores the new opening balance, then calls
                // checkCutday with the new date.
                d.Rows[0]["startday"] = dt.ToOADate();
                d.Rows[0]["startmoney"] = mo;
                UpdateDataTable(d, "bankTBL", "");
                checkCutday(dt, false);
            }
        }

        private void mom1komoku_import(string dpath)
        {
            // Saves the budget rows by item key before items are inserted, because inserting
            // shifts dsprow; calc is rebuilt from this copy at the end, as in repair_komoku.
            if (CheckTableExists("_calcYosan")) DBExec("DROP TABLE _calcYosan");
            DBExec("SELECT calc.*, komokuTBL.komoku INTO _calcYosan FROM calc INNER JOIN komokuTBL ON calc.dsprow = komokuTBL.dsprow " +
                               "WHERE ((calc.mmode=2 Or calc.mmode=6));");


            kinp = new Dictionary<int, int>();
            // mom.def layout: 49 skipped lines, the start date, the start balance, one skipped
            // line, the update day, one skipped line, then the expense section and the income
            // section, each a count followed by names.
            StreamReader sr = new StreamReader(dpath + "mom.def", Encoding.GetEncoding("shift_jis"));
            string n;
            DateTime startday;
            int startmon, k, yokinki, kousin;

            for (int i = 1; i <= 49; i++)
            {
                n = sr.ReadLine();
            }
            startday = DateTime.Parse(sr.ReadLine());
            startmon = int.Parse(sr.ReadLine());
            n = sr.ReadLine();
            kousin = int.Parse(sr.ReadLine());       //カレンダー更新日
            // The stored day is moved on by one and wraps past 28, so 5 gives 6 and 28 gives 1.
            kousin++;
            if (kousin > 28) kousin = 1;
            mom1startday_update(startday, startmon, kousin);

            n = sr.ReadLine();
            k = int.Parse(sr.ReadLine());      //支出項目数

            for (int i = 1; i <= k; i++)
            {
                n = sr.ReadLine();
                // Names equal to the fixed names 収入, 支出, 口座 or 口座振替 get a ！ prefix so they cannot
                // collide with the reserved rows.
                if (n == "収入" || n == "支出" || n == "口座" || n == "口座振替")
                    n = "！" + n;
                // An existing top-level item with the same name is reused. Otherwise a new ctype 0
                // item is inserted in front of the first ctype 9 row.
                System.Data.DataTable td = GetTable("SELECT * FROM komokuTBL WHERE komokuname=" + SafeSQLStr(n) + " AND komoku2=0");
                int k2;
                if (td.Rows.Count == 0)
                    k2 = dsprow_changeup(9, n, 0, 0);
                else
                {
                    k2 = (int)td.Rows[0]["komoku"];
                }
                // Expense items are keyed by their 0-based position in the file, so the third name
                // is stored under key 2.
                kinp.Add(i - 1, k2);
                if (File.Exists(dpath + "name" + (i - 1).ToString() + ".lst"))
                {
                    // name{index}.lst holds one sub-item name per line; blank lines are skipped.
                    StreamReader sr2 = new StreamReader(dpath + "name" + (i - 1).ToString() + ".lst", Encoding.GetEncoding("shift_jis"));
                    while (!sr2.EndOfStream)
                    {
                        n = sr2.ReadLine().Trim();
                        if (n != "")
                        {
                            System.Data.DataTable td2 = GetTable("SELECT * FROM utiwake WHERE komoku=" + k2.ToString() + "  AND utiwakename=" + SafeSQLStr(n));
                            if (td2.Rows.Count == 0)
                            {
                                // A new sub-item gets the next id after the highest id already
                                // used for this item, or 1 when it has none.
                                td2 = GetTable("SELECT * FROM utiwake WHERE komoku=" + k2.ToString() + " ORDER BY id DESC");
                                int i2;
                                if (td2.Rows.Count == 0)
                                    i2 = 1;
                                else
                                    i2 = (int)td2.Rows[0]["id"] + 1;
                                DataRow dr = td2.NewRow();
                                dr["id"] = i2;         //摘要ID
                                dr["utiwakename"] = n;     //摘要名
                                dr["komoku"] = k2;       //科目
                                dr["calc"] = true;       //集計対象
                                td2.Rows.Add(dr);
                                UpdateDataTable(td2, "utiwake", "");
                                // Each new sub-item also gets a child row in komokuTBL, placed
                                // after the item's last child.
                                dsprow_changeup(9, n, k2, 0);
                            }
                        }
                    }
                    sr2.Close();
                }
            }
            // Income section: the same steps, but new items are inserted in front of the first
            // ctype 16 row with ctype 1.
            k = int.Parse(sr.ReadLine());      //収入項目数

            for (int i = 1; i <= k; i++)
            {
                n = sr.ReadLine().Trim();
                if (n == "収入" || n == "支出" || n == "口座" || n == "口座振替")
                    n = "！" + n;
                System.Data.DataTable td = GetTable("SELECT * FROM komokuTBL WHERE komokuname=" + SafeSQLStr(n) + " AND komoku2=0");
                int k2;
                if (td.Rows.Count == 0)
                    k2 = dsprow_changeup(16, n, 0, 1);
                else
                {
                    k2 = (int)td.Rows[0]["komoku"];
                }
                // Income keys are offset by 100, so the first income item is key 100, and its
                // sub-item file is name100.lst.
                kinp.Add(i - 1 + 100, k2);
                if (File.Exists(dpath + "name" + (i - 1 + 100).ToString() + ".lst"))
                {
                    StreamReader sr2 = new StreamReader(dpath + "name" + (i - 1+100).ToString() + ".lst", Encoding.GetEncoding("shift_jis"));
                    while (!sr2.EndOfStream)
                    {
                        n = sr2.ReadLine().Trim();
                        if (n != "")
                        {
                            System.Data.DataTable td2 = GetTable("SELECT * FROM utiwake WHERE komoku=" + k2.ToString() + "  AND utiwakename=" + SafeSQLStr(n));
                            if (td2.Rows.Count == 0)
                            {
                                td2 = GetTable("SELECT * FROM utiwake WHERE komoku=" + k2.ToString() + " ORDER BY id DESC");
                                int i2;
                                if (td2.Rows.Count == 0)
                                    i2 = 1;
                                else
                                    i2 = (int)td2.Rows[0]["id"] + 1;
                                DataRow dr = td2.NewRow();
                                dr["id"] = i2;         //摘要ID
                                dr["utiwakename"] = n;     //摘要名
                                dr["komoku"] = k2;       //科目
                                dr["calc"] = true;       //集計対象
                                td2.Rows.Add(dr);
                                UpdateDataTable(td2, "utiwake", "");
                                dsprow_changeup(16, n, k2, 1);
                            }
                        }
                    }
                    sr2.Close();
                }
            }
            sr.Close();
            // Rebuilds calc against the dsprow values that changed when items were inserted.
            DBExec("DELETE ALL calc.* from calc;");
            DBExec("INSERT INTO calc ( cday, [Money], mmode, dsprow ) " +
                "SELECT [_calcYosan].cday, [_calcYosan].Money, [_calcYosan].mmode, komokuTBL.dsprow FROM _calcYosan " +
                "LEFT JOIN komokuTBL ON [_calcYosan].komoku = komokuTBL.komoku;");

        }
        private void mom1data_import(string dpath)
        {
            // The bank2 -1 row's key is used for every record whose bank field is 0.
            int wstr = GetTableValue("SELECT bank FROM bankTBL WHERE bank2=-1");
            // Each mom*.dat starts with a record count, followed by six lines per record: date,
            // old item index, sub-item, amount, memo, old bank index.
            string[] a = Directory.GetFiles(dpath, "mom*.dat");

            foreach (string sname in a)
            {
                StreamReader sr = new StreamReader(sname, Encoding.GetEncoding("shift_jis"));
                int cnt = int.Parse(sr.ReadLine());
                for (int i = 1; i <= cnt; i++)
                {
                    // Stops early when a file holds fewer records than its count says.
                    if (sr.EndOfStream) {
                        break;
                    }
                    DateTime iday = DateTime.Parse(sr.ReadLine());
                    DateTime cday = iday;
                    int komoku = -1;
                    int dsprow = int.Parse(sr.ReadLine());
                    // An old index that is missing from kinp leaves komoku at -1. The record's
                    // lines are still read, so the reader stays aligned, but no row is written.
                    if (!kinp.TryGetValue(dsprow, out komoku))
                        komoku = -1;
                    string utiwake = sr.ReadLine();
                    int Money = int.Parse(sr.ReadLine());
                    string bikou = sr.ReadLine();
                    int kouza = int.Parse(sr.ReadLine());
                    int bank = wstr;
                    int bank3 = 0;
                    if (kouza!=0)
                    {
                        // A non-zero bank index must be in binp, or the indexer throws.
                        bank = binp[kouza];
                        bank3 = 0;
                    }
                    if (komoku >= 0)
                    {
                        // Each record is added and saved on its own, with the entry date also used
                        // as the cdate, one unit at the record's amount, and a fresh receipt
                        // number.
                        System.Data.DataTable dp = getKakeiTable(-1);
                        System.Data.DataRow dr = dp.NewRow();
                        dr["idate"] = iday;
                        dr["cdate"] = cday;
                        dr["komoku"] = komoku;
                        dr["utiwake"] = utiwake;
                        dr["money"] = Money;
                        dr["memo"] = bikou;
                        dr["bank"] = bank;
                        dr["bank2"] = 0;
                        dr["bank3"] = 0;
                        dr["shop"] = "";
                        dr["appid"] = 1;
                        dr["modifyday"] = DateTime.Now;
                        dr["price"] = Money;
                        dr["quantity"] = 1;
                        dr["comment"] = "";
                        dr["receipt"] = MakeReceiptNo();
                        dp.Rows.Add(dr);
                        UpdateDataTable(dp, "kakei", "");
                    }
                }
                sr.Close();
            }

            // Each mom*.ysn holds triples of date, old item index and amount, repeated until the
            // end of the file.
            a = Directory.GetFiles(dpath, "mom*.ysn");
            foreach (string sname2 in a)
            {
                StreamReader sr = new StreamReader(sname2, Encoding.GetEncoding("shift_jis"));
                while (!sr.EndOfStream)
                {
                    DateTime cday = DateTime.Parse(sr.ReadLine());
                    // Unlike the .dat import, an old index missing from kinp throws here.
                    int dsprow = kinp[int.Parse(sr.ReadLine())];
                    int mon = int.Parse(sr.ReadLine()); 
                    // calc is keyed by dsprow, so the item key is converted into its current
                    // dsprow.
                    int h = GetTableValue("SELECT dsprow FROM komokuTBL WHERE komoku="+dsprow.ToString());
                    System.Data.DataTable d = GetTable("SELECT * FROM calc WHERE cday=" + cday.ToOADate().ToString()+" AND  dsprow="+h.ToString());
                    System.Data.DataRow dr;
                    // A budget for the same date and dsprow is overwritten; otherwise a new row
                    // with mmode 2 is created.
                    if(d.Rows.Count==0)
                    {
                    dr = d.NewRow();
                    dr["cday"] = cday.ToOADate();
                    dr["mmode"] = 2;
                    dr["dsprow"] = h;
                    d.Rows.Add(dr);
                    }
                    else
                        dr= d.Rows[0];
        
                    dr["money"] = mon;
                    UpdateDataTable(d, "calc", "");
                }
                sr.Close();
            }
        }

        private void mom1diary_import(string dpath)
        {
            // Each .dia file holds one diary day: date, title, weather flag and code, temperature
            // flag and value, and then free text to the end of the file.
            string[] a = Directory.GetFiles(dpath, "*.dia");
            foreach (string sname in a) {

                StreamReader sr = new StreamReader(sname, Encoding.GetEncoding("shift_jis"));
                if (!sr.EndOfStream)
                {
                    DateTime t = DateTime.Parse(sr.ReadLine());

                    System.Data.DataTable d = GetTable("SELECT * FROM diary WHERE [date]=" + t.ToOADate().ToString());
                    DataRow dr;
                    // A new date is always written. When the date already exists the user is
                    // asked, and No leaves the existing entry untouched.
                    DialogResult res = DialogResult.Yes;
                    if (d.Rows.Count==0)
                    {
                        dr = d.NewRow();
                        dr["date"] = t.ToOADate();
                        d.Rows.Add(dr);
                    }
                    else
                    {
                        res = MsgBox(t.ToString("yyyy/MM/dd",CultureInfo.InvariantCulture) + "\n同じ日付の日記があります。\n上書きしますか？",
                                       MessageBoxButtons.YesNo,
                                       MessageBoxIcon.Question,
                                       SoundItem.Talk_上書きするけど);
                        dr = d.Rows[0];
                    }

                    if (res == DialogResult.Yes)
                    {
                        string title = sr.ReadLine();
                        // When the flag is set the code is remapped as follows. 3 gives 2, times
                        // 101, which is 202. 105 gives 104, less 100, which is 4; its tens digit
                        // is not 1, so 10 is added, giving 14. 111 gives 110, less 100, which is
                        // 10; its tens digit is 1, so 10 is taken off, giving 0. A zero flag
                        // stores -1.
                        int i = int.Parse(sr.ReadLine());
                        int d1 = int.Parse(sr.ReadLine()) ;
                        if (i != 0)
                        {
                            d1--;
                            if (d1 >= 100)
                            {
                                d1 -= 100;
                                if ((d1 / 10 % 10) == 1)
                                    d1 -= 10;
                                else
                                    d1 += 10;
                            }
                            else
                                d1 *= 101;
                            dr["tenki"] = d1;
                        }
                        else
                            dr["tenki"] = -1;

                        i = int.Parse(sr.ReadLine());
                        // The value line is read whatever the flag says; -1000 is stored when the
                        // flag is 0.
                        float tp = float.Parse(sr.ReadLine());
                        if (i != 0)
                            dr["temp"] = tp;
                        else
                            dr["temp"] = -1000;

                        string memo = ""; 
                        // Every remaining line goes into memo with a newline after it, the last
                        // line included.
                        while (!sr.EndOfStream)
                        {
                            memo += sr.ReadLine() + "\n";
                        }
                        dr["title"] = title;
                        dr["title2"] = "";
                        dr["memo"] = memo;
                        // Event and kibun fields are reset to 0, so an overwritten day loses its
                        // earlier marks.
                        dr["event1"] = 0;
                        dr["event2"] = 0;
                        dr["event3"] = 0;
                        dr["kibun"] = 0;
                        UpdateDataTable(d, "diary", "");
                    }
                }
                sr.Close();
            }


            // Each mark*.dat covers one month, holding one value per day starting on the 1st.
            a = Directory.GetFiles(dpath, "mark*.dat");
            foreach (string sname in a)
            {
                StreamReader sr = new StreamReader(sname, Encoding.GetEncoding("shift_jis"));
                string mname = Path.GetFileNameWithoutExtension(sname);
                // The year and month come from the file name: mark9805 gives 98 and 05, and since
                // 98 is above 50 the year is 1998; 05 would give 2005.
                int y = int.Parse(mname.Substring(4, 2));
                int m = int.Parse(mname.Substring(6, 2));
                int d = 1;
                if (y > 50)
                    y += 1900;
                else
                    y += 2000;
                while (!sr.EndOfStream) 
                {
                    int i = int.Parse(sr.ReadLine());

                    // A negative value leaves the day unmarked. A value on a day past the month's
                    // end makes the DateTime constructor throw.
                    if (i >= 0)
                    {
                        // A missing diary day is created blank, with tenki -1 and temp -1000, the
                        // same values the .dia import uses for no data.
                        DateTime t = new DateTime(y, m, d);
                        System.Data.DataTable dt = GetTable("SELECT * FROM diary WHERE [date]=" + t.ToOADate().ToString() );
                        DataRow dr;  
                        if (dt.Rows.Count == 0)
                        {
                            dr = dt.NewRow();
                            dr["date"] = t.ToOADate();
                            dr["title"] = "";
                            dr["tenki"] = -1;
                            dr["temp"] = -1000;
                            dr["memo"] = "";
                            dt.Rows.Add(dr);
                        }
                        else
                        {
                            dr = dt.Rows[0];
                        }
                        // Stored one above the file value, so a file value of 0 becomes 1; event2
                        // and event3 are cleared.
                        dr["event1"] = i + 1;
                        dr["event2"] = 0;
                        dr["event3"] = 0;
                        UpdateDataTable(dt, "diary", "");
                    }
                    // The day advances for every line, marked or not, so the line position alone
                    // gives the date.
                    d++;
                }
                sr.Close();
            }
        }

        private void mom1gift_import(string dpath)
        {
            // WHERE 1=0 returns no rows, only the notebook schema that make_memotable fills.
            System.Data.DataTable dt = GetTable("SELECT * FROM notebook WHERE 1=0");
            string[] l = { "-贈答(送)", "3日付", "1氏名", "1事柄", "0品名", "5金額", "0備考", "1" };
            // Defines note 1 for gifts sent and note 2 for gifts received, plus a second set of
            // lists for each, before any entries are read.
            make_memotable(dt, 1, l, 0);

            l = new string[] { "-贈答(受)", "3日付", "1氏名", "1事柄", "0品名", "5金額", "0備考", "1" };
            make_memotable(dt, 2, l, 0);

            l = new string[] { "-お祝い", "-お見舞い", "-お中元", "-お歳暮" };
            make_memotable(dt, 1, l, -3);

            l = new string[] { "-お祝い", "-お見舞い", "-お中元", "-お歳暮" };
            make_memotable(dt, 2, l, -3);

            // *.snd files go to note 1 and *.rcv files to note 2, following k.
            string[] a = { "*.snd", "*.rcv" };

            for (int k = 0; k < a.Length; k++)
            {
                string[] sname = Directory.GetFiles(dpath, a[k]);
                for (int i = 0; i < sname.Length; i++)
                {
                    StreamReader sr = new StreamReader(sname[i], Encoding.GetEncoding("shift_jis"));
                    int cnt = int.Parse(sr.ReadLine());
                    // Empty note table used for its schema; each file's entries are collected in
                    // it and written once.
                    System.Data.DataTable dt2 = GetNoteData(1 + k, 0, "1=0");
                    for (int j = 1; j <= cnt; j++)
                    {
                        if (sr.EndOfStream) {
                            break;
                        }
                        DataRow dt3 = dt2.NewRow();

                        dt3["Note"] = 1+k;
                        // A file holds a count, then five lines per entry: a date stored as
                        // yyyyMMdd, three text fields, and an integer amount.
                        dt3["Col1"] = DateTime.Parse(sr.ReadLine()).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                        dt3["Col2"] = sr.ReadLine();
                        dt3["Col3"] = sr.ReadLine();
                        dt3["Col4"] = sr.ReadLine();
                        dt3["Col5"] = int.Parse(sr.ReadLine());
                        dt3["Col6"] = "";
                        // Col7 holds k, which is 0 for sent gifts and 1 for received ones.
                        dt3["Col7"] = k;
                        dt2.Rows.Add(dt3);
                    }
                    WriteNoteData(dt2);
                    sr.Close();
                }
            }
        }
        private void mom1zaisan_import(string dpath)
        {
            if (File.Exists(dpath + "zaisan.lst"))
            {
                // Runs only when zaisan.lst exists. It defines note 3 and then reads the file's
                // entries into it.
                System.Data.DataTable dt = GetTable("SELECT * FROM notebook WHERE 1=0");
                string[] l = { "-財産", "0品名", "1保管場所", "3購入日", "7購入額", "7評価額", "0備考", "3" };
                make_memotable(dt, 3, l, 0);

                StreamReader sr = new StreamReader(dpath + "zaisan.lst", Encoding.GetEncoding("shift_jis"));

                int cnt = int.Parse(sr.ReadLine());
                // Entries are collected in an empty note 3 table and written together after the
                // loop.
                System.Data.DataTable dt2 = GetNoteData(3, 0, "1=0");
                for (int i = 1; i <= cnt; i++)
                {
                    if (sr.EndOfStream) {
                        break;
                    }

                    DataRow dt3 = dt2.NewRow();
                    dt3["Note"] = 3;
                    dt3["Col1"] = sr.ReadLine();
                    dt3["Col2"] = sr.ReadLine();
                    dt3["Col3"] = DateTime.Parse(sr.ReadLine()).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                    // Two long amounts follow the text and date fields, and then a final text
                    // line; a record with fewer lines than this makes a parse throw.
                    dt3["Col4"] = long.Parse(sr.ReadLine());
                    dt3["Col5"] = long.Parse(sr.ReadLine());
                    dt3["Col6"] = sr.ReadLine();
                    dt2.Rows.Add(dt3);
                }
                WriteNoteData(dt2);
                sr.Close();
            }
        }
    }
}
