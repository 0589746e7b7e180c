/*
 * Reads and writes rows of komokuTBL, utiwakeTBL, memoTBL, kakei, receipt, receiptcg, kakeiimport
 * and setup through GetTable, GetTableValue, DBExec and UpdateDataTable, plus the in-memory
 * dCutday table. SQL is built by string concatenation, with SafeSQLStr quoting text values.
 * Single-row lookups return a new item object that keeps its default values when no row matches,
 * so callers test a key field such as komoku for zero. Positions are kept dense: dsprow in
 * komokuTBL, and id within one komoku in utiwakeTBL and memoTBL, are shifted up before an insert
 * and down after a delete, and repair_make_dsprow renumbers komokuTBL afterwards. A utiwake row
 * flagged calc has a mirror komokuTBL row whose komoku2 is its parent, and the insert, update and
 * delete methods keep the two in step. Changes that affect totals set RecalcChange, and kakei
 * writes set EditChange.
 */
using System;
using System.Collections;
using System.Linq;
using System.Data;
using System.IO;
using System.Data.OleDb;
using System.Runtime.InteropServices;

namespace mom10
{
    public partial class M10data : IDisposable
    {
        /// <summary>
        /// _chargeKomoku acts as a cache. A negative value means it has not been read yet, so the
        /// ctype=5 query runs only while the cached value is below zero.
        /// </summary>
        public int getChargeKomoku()
        {
            if (_chargeKomoku < 0) _chargeKomoku = GetTableValue("SELECT komoku FROM komokuTBL WHERE ctype=5");
            return _chargeKomoku;
        }

        /// <summary>
        /// Returns the first komokuTBL row the database yields for this ctype. When there is no
        /// such row, it returns an empty itemKomoku.
        /// </summary>
        public itemKomoku getKomoku(itemKomoku.Ctype ctype)
        {
            string sql = "SELECT * FROM komokuTBL WHERE ctype=" + ((int)ctype).ToString();
            itemKomoku item = new itemKomoku();
            DataTable dt = GetTable(sql);
            if (dt.Rows.Count > 0)
            {
                item.FromRowData(dt.Rows[0]);
            }
            return item;
        }
        /// <summary>
        /// Finds a row by its komoku2 and dsprow2 values, which are the columns InsertUtiwake fills
        /// with the parent komoku and the utiwake position.
        /// </summary>
        public itemKomoku getKomoku(int komoku2, int dsprow2)
        {
            string sql = "SELECT * FROM komokuTBL WHERE komoku2=" + komoku2.ToString() + " AND dsprow2=" + dsprow2.ToString();
            itemKomoku item = new itemKomoku();
            DataTable dt = GetTable(sql);
            if (dt.Rows.Count > 0)
            {
                item.FromRowData(dt.Rows[0]);
            }
            return item;
        }
        /// <summary>
        /// Matches komokuname with LIKE, so a name without wildcard characters behaves as an exact
        /// match. The default komoku2 of -1 drops the parent filter. For example, ("x", 7) appends
        /// " AND komoku2=7", which UpdateUtiwakeKomoku uses to find a mirror row under one parent
        /// only.
        /// </summary>
        public itemKomoku getKomoku(string komokuname,int komoku2 = -1)
        {
            string k2 = "";
            if (komoku2!= -1) k2 = " AND komoku2=" + komoku2.ToString();
            string sql = "SELECT * FROM komokuTBL WHERE komokuname LIKE " + SafeSQLStr(komokuname) + k2;
            itemKomoku item = new itemKomoku();
            DataTable dt = GetTable(sql);
            if (dt.Rows.Count > 0)
            {
                item.FromRowData(dt.Rows[0]);
            }
            return item;
        }
        /// <summary>
        /// The lookup query comes from itemKomoku.GetFindSQL(komoku), and the same item instance is
        /// then filled from the first row found.
        /// </summary>
        public itemKomoku getKomoku(int komoku)
        {
            itemKomoku item = new itemKomoku();

            string sql = item.GetFindSQL(komoku);
            DataTable dt = GetTable(sql);
            if (dt.Rows.Count > 0)
            {
                item.FromRowData(dt.Rows[0]);
            }
            return item;
        }
        /// <summary>
        /// Looks a row up by its dsprow position. An empty item is returned when that position is
        /// unused.
        /// </summary>
        public itemKomoku getKomoku4dsprow(int dsprow)
        {
            DataTable dt = GetTable("SELECT * FROM komokuTBL WHERE dsprow=" + dsprow.ToString());
            itemKomoku item = new itemKomoku();
            if (dt.Rows.Count > 0)
            {
                item.FromRowData(dt.Rows[0]);
            }
            return item;
        }

        /// <summary>
        /// Same as the two-argument form with no ctype filter.
        /// </summary>
        public itemKomoku[] getKomokuList(int mode)
        {
            return getKomokuList(mode, itemKomoku.Ctype.ALL);
        }
        /// <summary>
        /// Loads every row through GetFindSQL() and filters in memory, so the result keeps that
        /// query's order. Mode 0 keeps only rows whose komoku2 is 0; any other mode keeps child
        /// rows too. A ct other than ALL keeps only rows of that ctype.
        /// </summary>
        public itemKomoku[] getKomokuList(int mode, itemKomoku.Ctype ct)
        {
            ArrayList al = new ArrayList();

            itemKomoku item = new itemKomoku();
            DataTable dt = GetTable(item.GetFindSQL());
            for(int i = 0; i < dt.Rows.Count; i++)
            {
                bool sw = true;
                // For example, with mode 0 a row with komoku2=12 is skipped, and with mode 1 it is
                // kept. The direct (int) cast needs komoku2 to be a non-null Int32.
                if (mode == 0) if ((int)dt.Rows[i]["komoku2"] != 0) sw = false;
                if (ct != itemKomoku.Ctype.ALL) if (Convert.ToInt32(dt.Rows[i]["ctype"]) != ((int)ct)) sw = false;
                if (sw)
                {
                    itemKomoku ik = new itemKomoku();
                    ik.FromRowData(dt.Rows[i]);
                    al.Add(ik);
                }
            }
            return (itemKomoku[])(al.ToArray(typeof(itemKomoku)));
        }

        /// <summary>
        /// Appends a row at the given dsprow without moving other rows. The value DBExec returns
        /// for the INSERT is passed back as int; WriteKakei uses the same kind of call to obtain a
        /// new row ID.
        /// </summary>
        public int AddKomoku(string komokuname, int komoku2, itemKomoku.Ctype ctype, int dsprow, int dsprow2)
        {
            RecalcChange = true;
            return (int)DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES (" + SafeSQLStr(komokuname) + "," + komoku2.ToString() + "," + ((int)ctype).ToString() + "," + dsprow.ToString() + "," + dsprow2.ToString() + ")", 0L);
        }
        /// <summary>
        /// Makes room first by moving every row at or after dsprow down one place. For example,
        /// rows at 3 and 4 become 4 and 5, and the new row takes 3. Reversing the two statements
        /// would shift the new row as well.
        /// </summary>
        public int InsertKomoku(string komokuname, int komoku2, itemKomoku.Ctype ctype, int dsprow, int dsprow2)
        {
            RecalcChange = true;
            DBExec("UPDATE komokuTBL SET dsprow=dsprow+1 " + " WHERE dsprow>=" + dsprow.ToString(), 0L);
            return (int)DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES (" + SafeSQLStr(komokuname) + "," + komoku2.ToString() + "," + ((int)ctype).ToString() + "," + dsprow.ToString() + "," + dsprow2.ToString() + ")", 0L);
        }

        /// <summary>
        /// Removes the row and all its child rows (komoku2 equal to komoku), then closes the dsprow
        /// gaps. Rows in other tables that reference it are left as they are.
        /// </summary>
        public void DeleteKomoku(int komoku)
        {
            RecalcChange = true;
            DBExec("DELETE * FROM komokuTBL WHERE komoku=" + komoku.ToString() + " OR komoku2=" + komoku.ToString(), 0L);
            repair_make_dsprow();
        }
        /// <summary>
        /// With withany false, only the row itself is removed and its children stay. With withany
        /// true, its children go too, along with every kakei, utiwakeTBL, memoTBL, hinmei and
        /// monauto2 row that carries this komoku.
        /// </summary>
        public void DeleteKomoku(int komoku, bool withany)
        {
            RecalcChange = true;
            DBExec("DELETE FROM komokuTBL WHERE komoku=" + komoku.ToString(), 0L);
            if (withany)
            {
                DBExec("DELETE FROM komokuTBL WHERE komoku2=" + komoku.ToString(), 0L);
                DBExec("DELETE FROM kakei WHERE komoku=" + komoku.ToString(), 0L);
                DBExec("DELETE FROM utiwakeTBL WHERE komoku=" + komoku.ToString(), 0L);
                DBExec("DELETE FROM memoTBL WHERE komoku = " + komoku.ToString(), 0L);
                DBExec("DELETE FROM hinmei WHERE komoku=" + komoku.ToString(), 0L);
                DBExec("DELETE FROM monauto2 WHERE komoku=" + komoku.ToString(), 0L);
            }
            repair_make_dsprow();
        }

        /// <summary>
        /// Copies name, dsprow, dsprow2 and ctype onto the stored row and saves it. komoku2 is not
        /// copied, so the parent link never changes here. When the key does not exist, nothing is
        /// written, and RecalcChange is left unchanged.
        /// </summary>
        public void UpdateKomoku(itemKomoku ik)
        {
            DataTable dt = GetTable("SELECT * FROM komokuTBL WHERE komoku=" + ik.komoku.ToString());
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                dr["komokuname"] = ik.komokuname;
                dr["dsprow"] = ik.dsprow;
                dr["dsprow2"] = ik.dsprow2;
                dr["ctype"] = ik.ctype;
                UpdateDataTable(dt, "komokuTBL", "");
            }
        }

        /// <summary>
        /// Inserts at position dsp without shifting the other utiwake rows. calc.ToString() puts
        /// the literal True or False into the SQL.
        /// </summary>
        public int AddUtiwake(string uname, int dsp, int komoku, bool calc)
        {
            return (int)DBExec("INSERT INTO utiwakeTBL (utiwakename,ID,komoku,calc) VALUES (" + SafeSQLStr(uname) + "," + dsp.ToString() + "," + komoku.ToString() + "," + calc.ToString() + ")", 0L);
        }
        /// <summary>
        /// Returns the raw rows for one komoku, selected by itemUtiwake.GetFindSQL(komoku).
        /// </summary>
        public DataTable GetUtiwake(int komoku)
        {
            itemUtiwake iu = new itemUtiwake();
            DataTable dt = GetTable(iu.GetFindSQL(komoku));
            return dt;
        }
        /// <summary>
        /// Same rows as GetUtiwake, converted to itemUtiwake objects in query order.
        /// </summary>
        public itemUtiwake[] getUtiwakeList(int komoku)
        {
            ArrayList al = new ArrayList();

            itemUtiwake item = new itemUtiwake();
            DataTable dt = GetTable(item.GetFindSQL(komoku));

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                itemUtiwake iu = new itemUtiwake();
                iu.FromRowData(dt.Rows[i]);
                al.Add(iu);
            }

            return (itemUtiwake[])(al.ToArray(typeof(itemUtiwake)));
        }
        /// <summary>
        /// First moves the rows of this komoku at or after dsprow down one place, so the new row
        /// can take dsprow.
        /// </summary>
        public itemUtiwake InsertUtiwake(int komoku, string utiwakename, bool calc, int dsprow)
        {
            DBExec("UPDATE utiwakeTBL SET id=id+1 WHERE komoku=" + komoku.ToString() + " AND id>=" + dsprow.ToString(), 0L);

            // The id2<0 filter loads the column layout so NewRow gets the right schema; the new
            // row is then added to it.
            DataTable dt = GetTable("SELECT * FROM utiwakeTBL WHERE id2<0");
            DataRow dr = dt.NewRow();
            dr["komoku"] = komoku;
            dr["id"] = dsprow;
            dr["utiwakename"] = utiwakename;
            dr["calc"] = calc;
            dt.Rows.Add(dr);
            // The value UpdateDataTable returns is used as the new row's id2.
            int id2 = UpdateDataTable(dt, "utiwakeTBL", "");
            // For calc rows, a mirror komokuTBL row is inserted at parent dsprow plus the utiwake
            // position. For example, a parent at dsprow 10 and dsprow 2 give 12, with dsprow2 set
            // to 2. The repair_make_dsprow call below renumbers afterwards.
            if (calc)
            {
                itemKomoku ik = getKomoku(komoku);
                InsertKomoku(utiwakename, komoku, ik.ctype, ik.dsprow + dsprow, dsprow);
            }
            itemUtiwake item = new itemUtiwake(id2, komoku, utiwakename, calc, dsprow);
            repair_make_dsprow();

            return item;

        }
        /// <summary>
        /// Finds the stored row by id2 when iu.utiwake is non-zero, and otherwise by komoku and
        /// position. Nothing happens when no row is found.
        /// </summary>
        public void DeleteUtiwake(itemUtiwake iu)
        {
            DataTable dt;
            if (iu.utiwake == 0)
                dt = GetTable("SELECT * FROM utiwakeTBL WHERE komoku=" + iu.komoku.ToString() + " AND id=" + iu.dsprow.ToString());
            else
                dt = GetTable("SELECT * FROM utiwakeTBL WHERE id2=" + iu.utiwake.ToString());
            if (dt.Rows.Count > 0)
            {
                DBExec("DELETE * FROM utiwakeTBL WHERE id2=" + dt.Rows[0]["id2"]?.ToString(), 0L);
                // Later rows close the gap by moving up one place. The boundary is iu.dsprow, not
                // the id read from the stored row.
                DBExec("UPDATE utiwakeTBL SET id=id-1 WHERE komoku=" + iu.komoku.ToString() + " AND id>" + iu.dsprow.ToString(), 0L);
                // The calc flag and name are read from the stored row, not from iu. The mirror
                // komokuTBL row is found by parent and that stored name.
                if (Convert.ToBoolean(dt.Rows[0]["calc"]))
                {
                    RecalcChange = true;
                    DBExec("DELETE * FROM komokuTBL WHERE komoku2=" + iu.komoku.ToString() + " AND komokuname=" + SafeSQLStr(dt.Rows[0]["utiwakename"].ToString()), 0L);
                    repair_make_dsprow();
                }
            }
        }
        /// <summary>
        /// Updates or creates one utiwake row and returns the id2 that UpdateDataTable yields. The
        /// row is located by id2 when iu.utiwake is non-zero, and otherwise by komoku and position.
        /// </summary>
        public int UpdateUtiwake(itemUtiwake iu)
        {
            string sw;
            if (iu.utiwake != 0)
                sw = " id2=" + iu.utiwake.ToString();
            else
                sw = " komoku=" + iu.komoku.ToString() + " AND id=" + iu.dsprow.ToString(); 

            DataTable dt = GetTable("SELECT * FROM utiwakeTBL WHERE " + sw);
            DataRow dr;
            string oldutname = "";
            // A new row starts with calc false, so the comparison below treats a calc of true as a
            // change.
            if (dt.Rows.Count == 0)
            {
                dr = dt.NewRow();
                dr["komoku"] = iu.komoku;
                dr["id"] = iu.dsprow;
                dr["calc"] = false;
                dt.Rows.Add(dr);
            }
            else
            {
                dr = dt.Rows[0];
                // The old name is kept so UpdateUtiwakeKomoku can find the mirror komokuTBL row
                // created under it. For a new row it stays "".
                oldutname = dr["utiwakename"].ToString();
            }
            dr["utiwakename"] = iu.utiwakename;
            // Without this step, Convert.ToBoolean on the next line would receive DBNull and
            // throw.
            if (dr["calc"] == DBNull.Value) dr["calc"] = false;
            // A change to calc or to the position alters what totals include, so either one sets
            // RecalcChange.
            if (Convert.ToBoolean(dr["calc"]) != iu.calc) RecalcChange = true;
            dr["calc"] = iu.calc;
            if (Convert.ToInt32(dr["id"]) != iu.dsprow) RecalcChange = true;
            dr["id"] = iu.dsprow;
            int id2 = UpdateDataTable(dt, "utiwakeTBL", "");

            // Z月計処理用　集計項目とのリンクを作成する
            UpdateUtiwakeKomoku(iu, oldutname);
            return id2;

        }

        /// <summary>
        /// Brings the mirror komokuTBL row of one utiwake in line with its calc flag. ik is the
        /// parent, and tik is the child found under the parent by the old name.
        /// </summary>
        private void UpdateUtiwakeKomoku(itemUtiwake iu, string oldname)
        {
            bool changed = false;
            itemKomoku ik = getKomoku(iu.komoku);
            itemKomoku tik = getKomoku(oldname, iu.komoku);
            if (iu.calc)
            {
                // When no mirror exists yet, one is inserted just after the parent (parent dsprow
                // + 1); otherwise only its name is updated.
                if (tik.komoku==0)
                    InsertKomoku(iu.utiwakename, iu.komoku, ik.ctype, ik.dsprow + 1, iu.dsprow);
                else
                {
                    tik.komokuname = iu.utiwakename;
                    UpdateKomoku(tik);
                }
                changed = true;
            }
            else
            {
                // DeleteKomoku also removes any rows whose komoku2 is the mirror's komoku.
                if(tik.komoku!=0) DeleteKomoku(tik.komoku);
                changed = true;
            }
            // changed is set on both branches, so the renumbering runs on every call.
            if (changed) repair_make_dsprow();
        }

        /// <summary>
        /// Moves the utiwake named utiwakename from position r to r2 within one komoku. For r=1 and
        /// r2=3, IDs 1..3 become 0..2, and then the named row is set to 3. For r=3 and r2=1, IDs
        /// 1..3 become 2..4, and then the named row is set to 1. The final step selects by name, so
        /// the name must be unique within the komoku.
        /// </summary>
        public void UpdateUtiwakeDsprow(int r, int r2, int komoku, string utiwakename)
        {
            if (r < r2)
                DBExec("UPDATE utiwakeTBL SET ID=ID-1 WHERE komoku=" + komoku.ToString() + " AND ID>=" + r.ToString() + " AND ID<=" + r2.ToString(), 0L);
            else
                DBExec("UPDATE utiwakeTBL SET ID=ID+1 WHERE komoku=" + komoku.ToString() + " AND ID>=" + r2.ToString() + " AND ID<=" + r.ToString(), 0L);

            DBExec("UPDATE utiwakeTBL SET ID=" + r2.ToString() + " WHERE komoku=" + komoku.ToString() + " AND utiwakename=" + SafeSQLStr(utiwakename), 0L);
            repair_make_dsprow();

            // After ordering r and r2, RecalcChange is set when any calc row has an ID in the
            // affected range.
            if (r > r2) { int t = r; r = r2; r2 = t; }
            DataTable dt = GetTable("SELECT * FROM utiwakeTBL WHERE ID>=" + r.ToString() + " AND ID<=" + r2.ToString() + " AND calc<>0");
            if (dt.Rows.Count > 0) RecalcChange = true;
        }
        /// <summary>
        /// Returns the memo rows of one komoku as itemMemo objects in id order.
        /// </summary>
        public itemMemo[] getMemoList(int komoku)
        {
            ArrayList al = new ArrayList();
            DataTable dt = GetTable("SELECT * FROM memoTBL WHERE komoku=" + komoku.ToString() + " ORDER BY id");


            for (int i = 0; i < dt.Rows.Count; i++)
            {
                itemMemo im = new itemMemo();
                im.FromRowData(dt.Rows[i]);
                al.Add(im);
            }
            return (itemMemo[])(al.ToArray(typeof(itemMemo)));
        }
        /// <summary>
        /// Returns only the memoname values of one komoku, in id order.
        /// </summary>
        public string[] getCommentStrList(int komoku)
        {
            ArrayList al = new ArrayList();
            DataTable dt = GetTable("SELECT * FROM memoTBL WHERE komoku=" + komoku.ToString() + " ORDER BY id");
            return dt.AsEnumerable().Select((row) => { return row["memoname"].ToString(); }).ToArray();
        }

        /// <summary>
        /// Works like DeleteUtiwake: it finds the row by id2 or by komoku and position, deletes it,
        /// and moves later ids up one place. Memos have no komokuTBL mirror.
        /// </summary>
        public void DeleteMemo(itemMemo im)
        {
            DataTable dt;
            if (im.memo == 0)
                dt = GetTable("SELECT * FROM memoTBL WHERE komoku=" + im.komoku.ToString() + " AND id=" + im.dsprow.ToString());
            else
                dt = GetTable("SELECT * FROM memoTBL WHERE id2=" + im.memo.ToString());
            if (dt.Rows.Count > 0)
            {
                DBExec("DELETE * FROM memoTBL WHERE id2=" + dt.Rows[0]["id2"]?.ToString(), 0L);
                DBExec("UPDATE memoTBL SET id=id-1 WHERE komoku=" + im.komoku.ToString() + " AND id>" + im.dsprow.ToString(), 0L);
            }
        }
        /// <summary>
        /// Works like InsertUtiwake without the calc mirror. It shifts ids at or after dsprow, adds
        /// the row to an id2&lt;0 schema table, and uses UpdateDataTable's return value as id2.
        /// </summary>
        public itemMemo InsertMemo(int komoku, string memoname, int dsprow)
        {
            DBExec("UPDATE memoTBL SET id=id+1 WHERE komoku=" + komoku.ToString() + " AND id>=" + dsprow.ToString(), 0L);

            DataTable dt = GetTable("SELECT * FROM memoTBL WHERE id2<0");
            DataRow dr = dt.NewRow();
            dr["komoku"] = komoku;
            dr["id"] = dsprow;
            dr["memoname"] = memoname;
            dt.Rows.Add(dr);
            int id2 = UpdateDataTable(dt, "memoTBL", "");
            itemMemo item = new itemMemo(id2, komoku, memoname, dsprow);
            return item;
        }
        /// <summary>
        /// Updates or creates one memo. The id2 key takes priority when im.memo is non-zero;
        /// otherwise the row is located by komoku and position. A missing row is created at that
        /// position.
        /// </summary>
        public int UpdateMemo(itemMemo im)
        {
            string sw = " komoku=" + im.komoku.ToString() + " AND id=" + im.dsprow.ToString();
            if (im.memo != 0)
                sw = " id2=" + im.memo.ToString();

            DataTable dt = GetTable("SELECT * FROM memoTBL WHERE " + sw);
            DataRow dr;
            if (dt.Rows.Count == 0)
            {
                dr = dt.NewRow();
                dr["komoku"] = im.komoku;
                dr["id"] = im.dsprow;
                dt.Rows.Add(dr);
            }
            else
            {
                dr = dt.Rows[0];
            }
            dr["memoname"] = im.memoname;
            int id2 = UpdateDataTable(dt, "memoTBL", "");
            return id2;
        }

        /// <summary>
        /// iday holds OLE Automation date numbers, so the minimum is converted back with
        /// FromOADate. MIN gives NULL on an empty kakei table, and then today's date is returned.
        /// </summary>
        public DateTime GetKakeiMinDate()
        {
            DataTable dt = GetTable("SELECT MIN(iday) FROM kakei");
            DateTime dts = DateTime.Today;
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                    dts = DateTime.FromOADate(Convert.ToDouble(dt.Rows[0][0]));
            }
            dt.Dispose();
            return dts;
        }

        public bool GetKakeiExists()
        {
            int cnt = GetTableValue("SELECT count(*) as cnt FROM kakei");
            return (cnt > 0);
        }
        /// <summary>
        /// TOP 1 is enough because only the presence of a row matters.
        /// </summary>
        public bool GetKakeiExists(int komoku)
        {
            DataTable dt = GetTable("SELECT TOP 1 * FROM kakei WHERE komoku=" + komoku.ToString());
            return (dt.Rows.Count > 0);
        }
        /// <summary>
        /// Counts three kinds of kakei rows for the account: rows whose bank column is the account,
        /// and rows under the first top-level ACCEX komoku and the first top-level CHARGE komoku
        /// whose utiwake text equals the account number. Each list must contain at least one entry,
        /// or ik[0] throws.
        /// </summary>
        public bool GetKakeiExists(itemBank ib)
        {
            int cnt = 0; ;
            DataTable dt = GetTable("SELECT TOP 1 * FROM kakei WHERE bank=" + ib.bank.ToString());
            cnt += dt.Rows.Count;

            itemKomoku[] ik = getKomokuList(0, itemKomoku.Ctype.ACCEX);
            // utiwake is a text column, so the bank number is compared as a quoted string.
            dt = GetTable("SELECT TOP 1 * FROM kakei WHERE komoku=" + ik[0].komoku.ToString() + " AND utiwake='" + ib.bank.ToString() + "'");
            cnt += dt.Rows.Count;

            ik = getKomokuList(0, itemKomoku.Ctype.CHARGE);
            dt = GetTable("SELECT TOP 1 * FROM kakei WHERE komoku=" + ik[0].komoku.ToString() + " AND utiwake='" + ib.bank.ToString() + "'");
            cnt += dt.Rows.Count;

            return (cnt>0);
        }
        /// <summary>
        /// Dates form the half-open range sd &lt;= iday &lt; ed. An empty utiwake drops that
        /// filter. The row whose ID is kakei is excluded, so a caller can check for other rows
        /// while leaving out a given one.
        /// </summary>
        public bool GetKakeiExists(int komoku, string utiwake, DateTime sd, DateTime ed, int kakei)
        {
            string ut = "";
            if(utiwake != "") ut = " AND utiwake=" + SafeSQLStr(utiwake);

            DataTable dt = GetTable("SELECT TOP 1 * FROM kakei WHERE komoku=" + komoku.ToString() + ut + " AND iday>=" + sd.ToOADate().ToString() + "  AND iday<" + ed.ToOADate().ToString() + " AND ID<>" + kakei.ToString());
            return (dt.Rows.Count > 0);
        }
        /// <summary>
        /// Returns every kakei row with this exact memo, newest iday first, with date columns
        /// converted by ConvertDateColumn.
        /// </summary>
        public DataTable GetKakeiTable(string memo)
        {
            DataTable dt = GetTable("SELECT * FROM kakei WHERE [memo]=" + SafeSQLStr(memo) + " ORDER BY iday DESC");
            ConvertDateColumn(dt);
            return dt;
        }

        public DataTable getKakeiTable(int id)
        {
            itemKakei item = new itemKakei();
            string sql = item.getFindSQL(id);
            DataTable dt = GetTable(sql);
            ConvertDateColumn(dt);
            return dt;
        }
        /// <summary>
        /// Returns an empty itemKakei when the ID does not exist. The table is disposed after the
        /// row has been copied into the item.
        /// </summary>
        public itemKakei getKakei(int id)
        {
            itemKakei item = new itemKakei();
            string sql = item.getFindSQL(id);
            DataTable dt = GetTable(sql);
            if (dt.Rows.Count > 0)
            {
                item.SetDataRow(dt.Rows[0]);
            }
            dt.Dispose();
            return item;
        }

        /// <summary>
        /// Returns an empty array, not null, when the receipt has no kakei rows. Rows are in ID
        /// order.
        /// </summary>
        public itemKakei[] getKakeiReceipt(int receiptid)
        {
            itemKakei[] ik = new itemKakei[0];
            DataTable dt = GetTable("SELECT * FROM kakei WHERE receipt=" + receiptid.ToString() + " ORDER BY ID");
            if (dt.Rows.Count > 0)
            {
                ik = new itemKakei[dt.Rows.Count];
                for (int i = 0; i < ik.Length; i++)
                {
                    ik[i] = new itemKakei();
                    ik[i].SetDataRow(dt.Rows[i]);
                }
            }
            dt.Dispose();
            return ik;
        }

        /// <summary>
        /// Counts a receipt's rows per day of the month of cday, most frequent day first, with ties
        /// by day. For example, rows on the 5th, 5th and 20th give (2, 5) and then (1, 20).
        /// </summary>
        public DataTable getKakeiMacroReport(int receiptid)
        {
            DataTable dt = GetTable("SELECT Count(1) AS cnt, Day([cday]) AS cday2 From kakei " +
                "Where receipt=" + receiptid.ToString() +
                " GROUP BY Day([cday]) ORDER BY Count(1) DESC , Day([cday]);");
            return dt;
        }

        /// <summary>
        /// Selects from the kakeilist4 query joined to bankTBL for its dsprow. cday must be
        /// strictly after sdt. desc reverses only the iday part of the ordering.
        /// </summary>
        public DataTable getKakeiList4Table(DateTime sdt, string hinmei, bool desc = false)
        {
            int chg = getChargeKomoku();
            int mov = getMoveKomoku();
            string des = "";
            if(desc) des = " DESC";
            string w = "cday > " + sdt.ToOADate().ToString() + " And kakei.memo=" + SafeSQLStr(hinmei);
            DataTable dt = GetTable("SELECT kakeilist4.*, bankTBL.dsprow FROM kakeilist4 INNER JOIN bankTBL ON kakeilist4.bank = bankTBL.bank WHERE " + w + " order by kakei.iday" + des + ", komokuTBL.ctype, kakei.receipt");
            ConvertDateColumn(dt);
            return dt;
        }
        /// <summary>
        /// Keeps rows that belong to account accid, either directly through bank or as a move or
        /// charge row whose utiwake text is accid. A row qualifies when either cday or iday falls
        /// in [sdt, edt). Rows are ordered by cday.
        /// </summary>
        public DataTable getKakeiList4Table(DateTime sdt, DateTime edt, int accid)
        {
            int chg = getChargeKomoku();
            int mov = getMoveKomoku();
            string w = "WHERE ((kakei.bank=" + accid.ToString() +
                ") Or (((kakei.komoku=" + mov.ToString() + ") OR (kakei.komoku=" + chg.ToString() + "))" +
                " And (kakei.utiwake='" + accid.ToString() + "'))) And ((cday >= " + sdt.ToOADate().ToString() + " And cday < " + edt.ToOADate().ToString() + ")" +
                " OR (iday >= " + sdt.ToOADate().ToString() + " And iday < " + edt.ToOADate().ToString() + " ))";
            DataTable dt = GetTable("SELECT * FROM kakeilist4 " + w + " order by kakei.cday, komokuTBL.ctype, kakei.receipt");
            ConvertDateColumn(dt);
            return dt;
        }
        /// <summary>
        /// By default a row qualifies when cday or iday falls in [sdt, edt). With idateOnly, the
        /// cday clause is removed, and only iday decides.
        /// </summary>
        public DataTable getKakeiList4Table(DateTime sdt, DateTime edt, bool idateOnly = false)
        {
            string w = " (cday >= " + sdt.ToOADate().ToString() + " And cday < " + edt.ToOADate().ToString() + ") OR ";
            if (idateOnly) w = "";
            w = "WHERE " + w + " (iday >= " + sdt.ToOADate().ToString() + " And iday < " + edt.ToOADate().ToString() + " )";
            DataTable dt = GetTable("SELECT * FROM kakeilist4 " + w  + " order by kakei.iday, komokuTBL.ctype, kakei.receipt");
            ConvertDateColumn(dt);
            return dt;
        }
        /// <summary>
        /// The inner query sums charge-komoku money per cday, bankname2 and bank3, skipping rows
        /// whose utiwake equals their own bank3. The join compares utiwake with cstr(bank) because
        /// utiwake is text. The outer query keeps bank3 = accid and cday in [sdt, edt).
        /// </summary>
        public DataTable getKakeicardTable(DateTime sdt, DateTime edt, int accid)
        {
            int chg = getChargeKomoku();
            string q = "SELECT  kakei.cday,  bankTBL.bankname2, Sum(kakei.money) AS money_sum, kakei.bank3 " +
                "FROM kakei INNER JOIN bankTBL ON kakei.utiwake = cstr(bankTBL.bank) " +
                "WHERE kakei.komoku=" + chg.ToString() + " AND kakei.utiwake<>cstr(kakei.bank3) " +
                "GROUP BY kakei.cday, bankTBL.bankname2, kakei.bank3 " +
                "ORDER BY kakei.cday";
            DataTable dt = GetTable("SELECT * FROM (" + q + ")" +
                " WHERE ((bank3=" + accid.ToString() + " )) And (cday>=" + sdt.ToOADate().ToString() + " And cday<" + edt.ToOADate().ToString() + ")");
            ConvertDateColumn(dt);
            return dt;
        }
        /// <summary>
        /// Reports whether any kakei row still uses this utiwake text under the komoku.
        /// </summary>
        public bool CheckkakeiTableUtiwake(int komoku, string utiwake)
        {
            DataTable dt = GetTable("SELECT TOP 1 * FROM kakei WHERE komoku=" + komoku.ToString() + " AND utiwake=" + SafeSQLStr(utiwake));
            return (dt.Rows.Count > 0);
        }
        /// <summary>
        /// Renames the utiwake text on every kakei row of this komoku that uses the old name, so
        /// those rows follow a renamed utiwake.
        /// </summary>
        public void ReplaceUtiwake(itemUtiwake iu, string oldutiwakename)
        {
            DBExec("UPDATE kakei SET utiwake=" + SafeSQLStr(iu.utiwakename) + " WHERE komoku=" + iu.komoku.ToString() + " AND utiwake=" + SafeSQLStr(oldutiwakename), 0L);
        }

        /// <summary>
        /// A negative kakei value returns every receipt row of the receipt number; zero or above
        /// limits the result to rows linked to that kakei ID.
        /// </summary>
        public DataTable getReceiptTable(int rno, int kakei)
        {
            string sw = "";
            if (kakei >= 0)
            {
                sw = " AND kakei=" + kakei.ToString();
            }
            DataTable dt = GetTable("SELECT * FROM receipt WHERE receiptno=" + rno.ToString() + sw);
            ConvertDateColumn(dt);
            return dt;
        }
        /// <summary>
        /// Each kakei row of the receipt is joined to its komokuname and to the receipt rows that
        /// point at it. Receipt iday and ID are renamed rday and rid so they do not clash with the
        /// kakei columns.
        /// </summary>
        public DataTable getReceiptKakeiTable(int rno)
        {
            DataTable dt = GetTable(
                "SELECT DISTINCTROW kakei.*, receipt.tax, receipt.iday AS rday, receipt.ID AS rid, receipt.receiptno, komokuTBL.komokuname " +
                "FROM (kakei INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) INNER JOIN receipt ON kakei.ID = receipt.kakei " +
                "WHERE kakei.receipt=" + rno.ToString() + " ORDER BY receipt.ID;");
            ConvertDateColumn(dt);
            return dt;
        }

        public DataTable getReceiptCG(int rno)
        {
            DataTable dt = GetTable("SELECT * FROM ReceiptCG WHERE receipt=" + rno.ToString());
            return dt;
        }

        /// <summary>
        /// Expects a receiptcg row with binary cgdata for rno. When the bytes cannot be decoded as
        /// an image, null is returned.
        /// </summary>
        public System.Drawing.Image getReceiptPicture(int rno)
        {
            DataTable dt = getReceiptCG(rno);
            byte[] bt = (byte[])dt.Rows[0]["cgdata"];
            System.Drawing.Image img = null;
            using (MemoryStream ms = new MemoryStream(bt))
            {
                try
                {
                    img = System.Drawing.Image.FromStream(ms);
                }
                catch (Exception)
                {
                    img = null;
                }
            }
            return img;
        }

        /// <summary>
        /// Creates the receiptcg row first when it is missing, so writeImage1Record has a row to
        /// write into.
        /// </summary>
        public void WriteReceiptPicture(int rno, System.Drawing.Image cgdata)
        {
            DataTable dt = GetTable("SELECT receipt FROM receiptcg WHERE receipt=" + rno.ToString());
            if (dt.Rows.Count == 0) DBExec("INSERT INTO receiptcg (receipt) VALUES (" + rno.ToString() + ")", 0L);

            // Images larger than 800x600 are scaled by the larger of the two ratios, keeping the
            // aspect ratio. For example, 1600x900 gives rw 2 and rh 1.5, so it is divided by 2 to
            // 800x450. 700x1200 gives rh 2, so the result is 350x600.
            float rw = Convert.ToSingle(cgdata.Width) / 800f;
            float rh = Convert.ToSingle(cgdata.Height) / 600f;
            System.Drawing.Image img = cgdata;
            if (rw > 1 || rh > 1)
            {
                if (rw > rh) { }
                else rw = rh;
                img = new System.Drawing.Bitmap(cgdata, (int)(cgdata.Width / rw), (int)(cgdata.Height / rw));
            }
            writeImage1Record("receiptcg", "receipt=" + rno.ToString(), "cgdata", img);
            // Only the scaled copy made here is disposed; the caller's image is left alone.
            if (img != cgdata) img.Dispose();

        }

        /// <summary>
        /// Removes every receipt row with this receipt number and its stored image.
        /// </summary>
        public void deleteReceipt(int rno)
        {
            DBExec("DELETE * From receipt Where receiptno=" + rno.ToString(), 0L);
            DBExec("DELETE * From receiptcg Where receipt=" + rno.ToString(), 0L);
        }

        /// <summary>
        /// Removes the setup entries of receipt template n, then moves each later template down one
        /// slot up to UtiwakeMaxLength. [_] matches a literal underscore in the LIKE pattern.
        /// </summary>
        public void DeleteReceiptTemplate(int n)
        {
            deleteDef2("ReceiptTmpS_" + n.ToString());
            deleteDef2("ReceiptTmpM_" + n.ToString());
            DBExec("DELETE setup FROM setup WHERE item LIKE 'RctTmpD2[_]" + n.ToString() + "[_]%'", 0L);

            // Renaming runs in ascending order, so slot n is already free when n+1 moves into it.
            // For example, deleting 2 turns 3 into 2, then 4 into 3, and so on.
            for (; n < UtiwakeMaxLength; n++)
            {
                DBExec("UPDATE setup SET item='ReceiptTmpS_" + n.ToString() + "' WHERE item='ReceiptTmpS_" + (n + 1).ToString() + "'", 0L);
                DBExec("UPDATE setup SET item='ReceiptTmpM_" + n.ToString() + "' WHERE item='ReceiptTmpM_" + (n + 1).ToString() + "'", 0L);
                DBExec("UPDATE setup SET item= replace([item], 'RctTmpD2_" + (n + 1).ToString() + "_', 'RctTmpD2_" + n.ToString() + "_') WHERE item LIKE 'RctTmpD2_" + (n + 1).ToString() + "_%'", 0L);
            }
        }

        /// <summary>
        /// Saves dCutday, reloads it, and caches the first and last rows' cutday as _cutsd and
        /// _cuted. The table must hold at least one row, and the (int) casts expect integer date
        /// serials.
        /// </summary>
        private void WritebackCutday()
        {
            UpdateDataTable(dCutday, "cutdayTBL", "");
            dCutday = getCutdayTable("");
            _cutsd = DateTime.FromOADate((int)dCutday.Rows[0]["cutday"]);
            _cuted = DateTime.FromOADate((int)dCutday.Rows[dCutday.Rows.Count - 1]["cutday"]);
        }

        /// <summary>
        /// Changes only the in-memory dCutday; WriteCutday saves it. cmon is moved to the first of
        /// its month, so a cmon on the 17th keys the same row as the 1st.
        /// </summary>
        void SetCutday(DateTime cmon, DateTime cday)
        {
            if (cmon.Day != 1) cmon = cmon.AddDays(-cmon.Day + 1);
            var cutmon = Convert.ToInt32(cmon.ToOADate());

            DataRow[] drs = dCutday.AsEnumerable()
                .Where((row) => row.Field<int>("cutmon") == cutmon)
                .ToArray();
            DataRow dr;
            // A month with no row gets a new one. That path does not set RecalcChange.
            if (drs.Length == 0)
            {
                dr = dCutday.NewRow();
                dr["cutmon"] = cmon.ToOADate();
                dCutday.Rows.Add(dr);
            }
            else
            {
                // When the stored cutday already equals cday, nothing changes and RecalcChange
                // stays as it was.
                if ((int)drs[0]["cutday"] == cday.ToOADate())
                {
                    return;
                }
                dr = drs[0];
                RecalcChange = true;
            }
            dr["cutday"] = cday.ToOADate();
        }
        /// <summary>
        /// Must call SetCutday before WritebackCutday, because the writeback saves and reloads
        /// whatever dCutday holds.
        /// </summary>
        public void WriteCutday(DateTime cmon, DateTime cday)
        {
            SetCutday(cmon, cday);
            WritebackCutday();
        }

        public void WriteCutdayMonShift()
        {
            //先月の行を消して開始日を入れる
            dCutday.Rows[0].Delete();
            // For a row loaded from the database, Delete only marks it as deleted, so it stays at
            // index 0 until the table is saved. Rows[1] therefore still refers to the former
            // second row.
            dCutday.Rows[1]["cutday"] = Startdate.ToOADate();
            WritebackCutday();
        }

        /// <summary>
        /// Stamps modifyday and assigns a receipt number when receipt is 0. It inserts when id is 0
        /// and stores the new ID; otherwise it updates the row. The four text fields must not be
        /// null, because IndexOf is called on them. Only EditChange is set here.
        /// </summary>
        public int WriteKakei(itemKakei ik)
        {
            ik.modifyday = DateTime.Now;
            if (ik.receipt == 0) ik.receipt = MakeReceiptNo();
            //タブ、リターンが入らないように置換する
            char[] trr = { '\t', '\r', '\n' };
            foreach (char c in trr)
            {
                if (ik.utiwake.IndexOf(c) >= 0) ik.utiwake = ik.utiwake.Replace(c, ' ');
                if (ik.memo.IndexOf(c) >= 0) ik.memo = ik.memo.Replace(c, ' ');
                if (ik.shop.IndexOf(c) >= 0) ik.shop = ik.shop.Replace(c, ' ');
                if (ik.comment.IndexOf(c) >= 0) ik.comment = ik.comment.Replace(c, ' ');
            }

            if (ik.id == 0)
            {
                ik.id = (int)DBExec(ik.GetInsertSQL(), 0L);
            }
            else
            {
                DBExec(ik.GetUpdateSQL(), 0L);
            }

            EditChange = EditChangeFlag.all;
            return ik.id;
        }

        /// <summary>
        /// Also removes receipt rows whose kakei column points at the deleted row.
        /// </summary>
        public void DeleteKakei(int kakei)
        {
            DBExec("DELETE kakei FROM kakei WHERE ID=" + kakei.ToString(), 0L);
            DBExec("DELETE receipt FROM receipt WHERE kakei=" + kakei.ToString(), 0L);
            RecalcChange = true;
        }

        public void DeleteKakei(itemBank ib)
        {
            //口座削除に伴って内部取引も全削除する
            DBExec("DELETE kakei FROM kakei WHERE bank=" + ib.bank.ToString(), 0L);
            // ik[0] requires a top-level ACCEX komoku and, below, a CHARGE komoku. The account
            // number is matched against utiwake as quoted text.
            itemKomoku[] ik = getKomokuList(0, itemKomoku.Ctype.ACCEX);
            DBExec("DELETE kakei FROM kakei WHERE komoku=" + ik[0].komoku.ToString() + " AND utiwake='" + ib.bank.ToString() + "'", 0L);
            ik = getKomokuList(0, itemKomoku.Ctype.CHARGE);
            DBExec("DELETE kakei FROM kakei WHERE komoku=" + ik[0].komoku.ToString() + " AND utiwake='" + ib.bank.ToString() + "'", 0L);
            EditChange = EditChangeFlag.all;
            RecalcChange = true;
        }

        public DataTable GetKakeiImport(int id)
        {
            return GetTable("SELECT * FROM kakeiimport WHERE id=" + id.ToString());
        }

        /// <summary>
        /// Looks up import rows by their fitid text.
        /// </summary>
        public DataTable GetKakeiImport(string fitid)
        {
            return GetTable("SELECT * FROM kakeiimport WHERE fitid=" + SafeSQLStr(fitid));
        }

        /// <summary>
        /// A negative bank skips the bank filter, and an empty import skips the import filter.
        /// checkedUnvisible keeps only rows with momcheck below 2. mindate is cut to midnight so
        /// the whole first day is included. Rows are ordered by Iday and then id.
        /// </summary>
        public DataTable GetKakeiImport(DateTime mindate, int bank, string import, bool checkedUnvisible)
        {
            string brank = "";
            string imp = "";
            string chk = "";
            if (bank >= 0) brank = " AND bank=" + bank.ToString();
            if (import != "") imp = " AND import=" + SafeSQLStr(import);
            if (checkedUnvisible) chk = " AND momcheck<2";

            mindate = mindate.Date;

            DataTable dt = GetTable("SELECT * FROM kakeiimport WHERE " +
                " iday>=" + mindate.ToOADate().ToString() + brank + imp + chk +
                " ORDER BY Iday,id");
            ConvertDateColumn(dt);
            return dt;
        }

        /// <summary>
        /// Saves the caller's pending changes in dt to kakeiimport and returns UpdateDataTable's
        /// result.
        /// </summary>
        public int WriteKakeiImport(DataTable dt)
        {
            return UpdateDataTable(dt, "kakeiimport", "");
        }

    }
}
