/*
 * Data-access methods of M10data that read and write an OleDb database with Access-style SQL built
 * by string concatenation, covering card-to-bank range recalculation, the komokuTBL category tree,
 * the utiwakeTBL and memoTBL per-category lists, kakei record queries and receipt images and
 * templates. Most calls run through the shared helpers GetTable, DBExec, UpdateDataTable and
 * GetTableValue. Changes that affect subtotal layout set the shared RecalcChange flag. utiwakeTBL
 * rows flagged calc are mirrored as child rows in komokuTBL, and each edit of that tree ends with
 * repair_make_dsprow. The move and charge category numbers are cached in _moveKomoku and
 * _chargeKomoku after their first lookup.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.Spreadsheet.Data;
using FarPoint.Win.Spread.CellType;
using C1.Win.C1Command;

namespace mom10
{
	public partial class M10data : IDisposable
	{
        //***************************
        //*** 計算とチェック
        #region 計算とチェック
        public bool CardBankRecalc(int card)
        {
            // Returns false on success and true if any step threw, because the catch only sets
            // bResult. It splits the card's cardbank history into consecutive day ranges, one bank
            // per range. It then moves each kakei row dated in a range to that range's bank. Each
            // moved row is taken out of the subtotals with CalcSubtotal(-1) before it is rewritten
            // and added back with CalcSubtotal(+1), so the totals follow the new bank.
            bool bResult = false;
            try
            {
                bool bItem = false;
                // A missing _cardRange table, or one without an id column, is recreated with the
                // schema that the range queries below expect.
                if (!CheckTableExists("_cardRange"))
                {
                    bItem = true;
                }
                else if (GetColumnSchema("_cardRange", "id") == null)
                {
                    bItem = true;
                    DropTable("_cardRange");
                }
                if (bItem)
                {
                    DBExec("CREATE TABLE _cardRange ([id] AUTOINCREMENT CONSTRAINT PRIMARYKEY PRIMARY KEY, [st] LONG, [ed] LONG, [bank] LONG)");
                }

                // cardbank から計算日の範囲を取得（最初日、最終日、口座）
                DBExec("DELETE [_cardRange].* FROM _cardRange;");
                // Each cardbank row starts as a one-day range with st = ed = xday, inserted in
                // ascending xday order.
                DBExec("INSERT INTO _cardRange ( st, ed, bank ) SELECT xday AS st, xday AS ed, bank FROM cardbank WHERE card=" + card + " ORDER BY xday");
                DataTable dr = GetTable("SELECT * FROM _cardRange");
                if (dr.Rows.Count > 0)
                {
                    int ed = 99999;
                    // Walks the rows backwards so each range ends one day before the next one
                    // starts. The last range ends at 99999. For example, xday rows 100 and 200
                    // become the ranges [100,199] and [200,99999]. The walk relies on the rows
                    // coming back in the ascending order of the insert.
                    for (int i = dr.Rows.Count - 1; i >= 0; i--)
                    {
                        dr.Rows[i]["ed"] = ed;
                        ed = (int)dr.Rows[i]["st"] - 1;
                    }
                    UpdateDataTable(dr, "_cardRange");

                    // 歯科

                    // 範囲に入るExpendIdの違算？を取得
                    string sql = "SELECT kakei.ID, kakei.bank2, [_cardRange].bank FROM kakei, _cardRange Where kakei.cday>=[st] And kakei.cday<=[ed] And kakei.bank=" + card;
                    // Pairs each kakei row charged to this card (kakei.bank = card) with the range
                    // that contains its cday. The id lookups below find the selected ID column
                    // because DataRow column names are matched without regard to case.
                    dr = GetTable(sql);
                    foreach (DataRow a in dr.Rows)
                    {
                        // Equals compares the boxed values. A DBNull bank2 therefore counts as
                        // different and gets rewritten.
                        if (!Equals(a["bank2"], a["bank"]))
                        {
                            CalcSubtotal((int)a["id"], -1);
                            itemKakei ik = getKakei((int)a["id"]);
                            ik.bank2 = (int)a["bank"];
                            WriteKakei(ik);
                            CalcSubtotal(ik.id, 1);
                        }
                    }
                    // カード

                    int chargeno = getChargeKomoku();
                    // The second pass covers charge-category rows that store the card number as
                    // text in utiwake, and it corrects bank3 instead of bank2.
                    sql = "SELECT kakei.ID, kakei.bank3, [_cardRange].bank FROM kakei, _cardRange Where kakei.cday>=[st] And kakei.cday<=[ed] And kakei.utiwake='" + card + "' AND komoku=" + chargeno;
                    dr = GetTable(sql);
                    foreach (DataRow a in dr.Rows)
                    {
                        if (!Equals(a["bank3"], a["bank"]))
                        {
                            CalcSubtotal((int)a["id"], -1);
                            itemKakei ik = getKakei((int)a["id"]);
                            ik.bank3 = (int)a["bank"];
                            WriteKakei(ik);
                            CalcSubtotal(ik.id, 1);
                        }
                    }
                }
            }
            catch (System.Exception) { bResult = true; ; }
            return bResult;
        }
        #endregion

        /// <summary>
        /// The cday bounds are compared as OLE Automation date numbers, with sdt included and edt
        /// excluded.
        /// </summary>
        public DataTable getBankCard(DateTime sdt, DateTime edt, int bank)
        {
            string sql = "SELECT * FROM bankcard ";
            sql += "WHERE ((kakei.bank2 = " + bank + ") ) And (cday >= " + sdt.ToOADate() + " And cday < " + edt.ToOADate() + ")";

            DataTable dt = GetTable(sql);
            ConvertDateColumn(dt);
            return dt;
        }



        //***************************

        #region 科目テーブル
        public int getIncomeKomoku1()
        {
            return GetTableValue("SELECT TOP 1 komoku FROM komokuTBL WHERE ctype=" + (int)itemKomoku.Ctype.INCOME + " ORDER BY dsprow");
        }
        /// <summary>
        /// TOP 1 with ORDER BY dsprow returns the first expense category in display order.
        /// </summary>
        public int getOutGoKomoku1()
        {
            return GetTableValue("SELECT TOP 1 komoku FROM komokuTBL WHERE ctype=" + (int)itemKomoku.Ctype.EXPENSE + " ORDER BY dsprow");
        }

        /// <summary>
        /// Unlike the cached getters below, this runs the query on every call and takes whatever
        /// row GetTableValue reads first.
        /// </summary>
        public int getBankOutKomoku()
        {
            return GetTableValue("SELECT komoku FROM komokuTBL WHERE ctype=" + (int)itemKomoku.Ctype.ACCOUT);
        }
        public int getBankInKomoku()
        {
            return GetTableValue("SELECT komoku FROM komokuTBL WHERE ctype=" + (int)itemKomoku.Ctype.ACCIN);
        }
        /// <summary>
        /// The query runs only while _moveKomoku is negative. After the first successful lookup the
        /// cached number is returned.
        /// </summary>
        public int getMoveKomoku()
        {
            if (_moveKomoku < 0)
            {
                _moveKomoku = GetTableValue("SELECT komoku FROM komokuTBL WHERE ctype=" + (int)itemKomoku.Ctype.ACCEX);
            }
            return _moveKomoku;
        }
        /// <summary>
        /// The charge category number is cached in _chargeKomoku in the same way. CardBankRecalc
        /// and several kakei queries use it to find card settlement rows.
        /// </summary>
        public int getChargeKomoku()
        {
            if (_chargeKomoku < 0)
            {
                _chargeKomoku = GetTableValue("SELECT komoku FROM komokuTBL WHERE ctype=" + (int)itemKomoku.Ctype.CHARGE);
            }
            return _chargeKomoku;
        }
        /// <summary>
        /// Every getKomoku overload returns a fresh itemKomoku that is filled from the first
        /// matching row only. When nothing matches it is left unfilled, and callers such as
        /// UpdateUtiwakeKomoku treat komoku == 0 as not found.
        /// </summary>
        public itemKomoku getKomoku(itemKomoku.Ctype ctype)
        {
            string sqlstr = "SELECT * FROM komokuTBL WHERE ctype=" + (int)ctype;
            itemKomoku itmKomoku = new itemKomoku();
            DataTable dtable = GetTable(sqlstr);
            if (dtable.Rows.Count > 0)
            {
                itmKomoku.FromRowData(dtable.Rows[0]);
            }
            return itmKomoku;
        }

        /// <summary>
        /// Finds a child category by its parent (komoku2) and its position among that parent's
        /// items (dsprow2).
        /// </summary>
        public itemKomoku getKomoku(int komoku2, int dsprow2)
        {
            string sqlstr = "SELECT * FROM komokuTBL WHERE komoku2=" + komoku2 + " AND dsprow2=" + dsprow2;
            itemKomoku itmKomoku = new itemKomoku();
            DataTable dtable = GetTable(sqlstr);
            if (dtable.Rows.Count > 0)
            {
                itmKomoku.FromRowData(dtable.Rows[0]);
            }
            return itmKomoku;
        }
        /// <summary>
        /// The name goes through LIKE. The optional komoku2 narrows the search to the children of
        /// one parent, and -1 means any parent.
        /// </summary>
        public itemKomoku getKomoku(string komokuname, int komoku2 = -1)
        {
            string subsq = "";
            if (komoku2 != -1)
            {
                subsq = " AND komoku2=" + komoku2;
            }
            string sqlstr = "SELECT * FROM komokuTBL WHERE komokuname LIKE " + SafeSQLStr(komokuname) + subsq;
            itemKomoku itmKomoku = new itemKomoku();
            DataTable dtable = GetTable(sqlstr);
            if (dtable.Rows.Count > 0)
            {
                itmKomoku.FromRowData(dtable.Rows[0]);
            }
            return itmKomoku;
        }
        public itemKomoku getKomoku(int komoku)
        {
            // 科目データ
            itemKomoku itmKomoku = new itemKomoku();
            string sql = itmKomoku.GetFindSQL(komoku);
            DataTable dtable = GetTable(sql);
            if (dtable.Rows.Count > 0)
            {
                itmKomoku.FromRowData(dtable.Rows[0]);
            }
            return itmKomoku;
        }
        /// <summary>
        /// Looks up the category at an absolute display row in komokuTBL.
        /// </summary>
        public itemKomoku getKomoku4dsprow(int dsprow)
        {
            // 科目データ
            itemKomoku itmKomoku = new itemKomoku();
            DataTable dtable = GetTable("SELECT * FROM komokuTBL WHERE dsprow=" + dsprow);
            if (dtable.Rows.Count > 0)
            {
                itmKomoku.FromRowData(dtable.Rows[0]);
            }
            return itmKomoku;
        }
        /// <summary>
        /// Shorthand for getKomokuList with no ctype filter.
        /// </summary>
        public itemKomoku[] getKomokuList(int mode)
        {
            return getKomokuList(mode, itemKomoku.Ctype.ALL);
        }

        // mode 0:全て(utiwake),1:小計以下(noutiwake )
        public itemKomoku[] getKomokuList(int mode, itemKomoku.Ctype ct)
        {
            // The filtering is done in memory over the full list from GetFindSQL. Mode 0 keeps
            // only top-level rows (komoku2 == 0) and any other mode keeps children too. Ctype.ALL
            // skips the ctype test, so for example (0, CHARGE) yields top-level charge categories
            // only.
            ArrayList itemlist = new ArrayList();
            DataTable dt;

            itemKomoku irow = new itemKomoku();
            dt = GetTable(irow.GetFindSQL());
            foreach (DataRow dr in dt.Rows)
            {
                bool hit = true;
                if (mode == 0 && (int)dr["komoku2"] != 0) hit = false;
                if (ct != itemKomoku.Ctype.ALL && Convert.ToInt32(dr["ctype"]) != (int)ct) hit = false;
                if (hit)
                {
                    itemKomoku k = new itemKomoku();
                    k.FromRowData(dr);
                    itemlist.Add(k);
                }
            }
            return (itemKomoku[])itemlist.ToArray(typeof(itemKomoku));
        }

        /// <summary>
        /// 科目の追加
        /// </summary>
        public int AddKomoku(string komokuname, int komoku2, itemKomoku.Ctype ctype, int dsprow, int dsprow2)
        {
            // Appends a category without renumbering existing rows. RecalcChange tells later code
            // that subtotal layout changed.
            RecalcChange = true;
            return (int)DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES (" + SafeSQLStr(komokuname) + "," + komoku2 + "," + (int)ctype + "," + dsprow + "," + dsprow2 + ")");
        }
        /// <summary>
        /// Opens a gap first by pushing every row at or after dsprow down one. For example,
        /// inserting at 5 moves the old rows 5 and 6 to 6 and 7, and the new row takes 5.
        /// </summary>
        public int InsertKomoku(string komokuname, int komoku2, itemKomoku.Ctype ctype, int dsprow, int dsprow2)
        {
            RecalcChange = true;
            DBExec("UPDATE komokuTBL SET dsprow=dsprow+1  WHERE dsprow>=" + dsprow);
            return (int)DBExec("INSERT INTO komokuTBL (komokuname,komoku2,ctype,dsprow,dsprow2) VALUES (" + SafeSQLStr(komokuname) + "," + komoku2 + "," + (int)ctype + "," + dsprow + "," + dsprow2 + ")");
        }

        /// <summary>
        /// 科目データの削除　
        /// 子科目まで削除
        /// </summary>
        public void DeleteKomoku(int komoku)
        {
            // 科目データを削除
            RecalcChange = true;
            // Removes the category and every row whose parent is it, then renumbers display rows
            // so no gaps remain.
            DBExec("DELETE * FROM komokuTBL WHERE komoku=" + komoku + " OR komoku2=" + komoku);
            repair_make_dsprow();
        }

        /// <summary>
        /// 科目データの削除
        /// withany:子科目を含む
        /// </summary>
        public void DeleteKomoku(int komoku, bool withany)
        {
            // 科目データを削除
            RecalcChange = true;
            // The bare call removes only the category row. With withany it also removes the
            // children, and the kakei, utiwake, memo, hinmei and monauto2 rows keyed on this
            // category number.
            DBExec("DELETE FROM komokuTBL WHERE komoku=" + komoku);
            if (withany)
            {
                DBExec("DELETE FROM komokuTBL WHERE komoku2=" + komoku);
                DBExec("DELETE FROM kakei WHERE komoku=" + komoku);
                DBExec("DELETE FROM utiwakeTBL WHERE komoku=" + komoku);
                DBExec("DELETE FROM memoTBL WHERE komoku = " + komoku);
                DBExec("DELETE FROM hinmei WHERE komoku=" + komoku);
                DBExec("DELETE FROM monauto2 WHERE komoku=" + komoku);
            }
            repair_make_dsprow();
        }

        /// <summary>
        /// 科目データの更新
        /// </summary>
        public void UpdateKomoku(itemKomoku ik)
        {
            // Rewrites name, display positions and ctype on the stored row. komoku2 is not
            // written, so an item cannot be moved to another parent this way. An unknown komoku is
            // silently ignored.
            DataTable dtable = GetTable("SELECT * FROM komokuTBL WHERE komoku=" + ik.komoku);
            if (dtable.Rows.Count > 0)
            {
                DataRow drow = dtable.Rows[0];
                drow["komokuname"] = ik.komokuname;
                drow["dsprow"] = ik.dsprow;
                drow["dsprow2"] = ik.dsprow2;
                drow["ctype"] = ik.ctype;
                UpdateDataTable(dtable, "komokuTBL");
            }
        }
        #endregion

        #region 項目（util）テーブル
        /// <summary>
        /// 追加
        /// </summary>
        public int AddUtiwake(string uname, int dsp, int komoku, bool calc)
        {
            // The ID column holds the item's display position within its category, not a key. The
            // key is id2.
            return (int)DBExec("INSERT INTO utiwakeTBL (utiwakename,ID,komoku,calc) VALUES (" + SafeSQLStr(uname) + "," + dsp + "," + komoku + "," + calc + ")");
        }

        /// <summary>
        /// 項目データ 指定科目DataTable取得
        /// </summary>
        /// <returns></returns>
        public DataTable GetUtiwake(int komoku)
        {
            // Returns the raw rows for one category, using the same query that getUtiwakeList maps
            // to objects.
            itemUtiwake itmutiwake = new itemUtiwake();
            return GetTable(itmutiwake.GetFindSQL(komoku));
        }

        public itemUtiwake[] getUtiwakeList(int komoku)
        {
            // 項目データ
            ArrayList itemlist = new ArrayList();
            itemUtiwake itmUtiwake = new itemUtiwake();
            DataTable dtable = GetTable(itmUtiwake.GetFindSQL(komoku));
            for (int r = 0; r < dtable.Rows.Count; r++)
            {
                itemUtiwake u = new itemUtiwake();
                u.FromRowData(dtable.Rows[r]);
                itemlist.Add(u);
            }
            return (itemUtiwake[])itemlist.ToArray(typeof(itemUtiwake));
        }
        /// <summary>
        /// Shifts later items of the same category down one to open position dsprow. The id2&lt;0
        /// query only supplies an empty table with utiwakeTBL's columns for the new row. The id2 of
        /// the new row is taken from UpdateDataTable's return.
        /// </summary>
        public itemUtiwake InsertUtiwake(int komoku, string utiwakename, bool calc, int dsprow)
        {
            DBExec("UPDATE utiwakeTBL SET id=id+1 WHERE komoku=" + komoku + " AND id>=" + dsprow);
            DataTable utiwakeTable = GetTable("SELECT * FROM utiwakeTBL WHERE id2<0");
            DataRow drow = utiwakeTable.NewRow();
            drow["komoku"] = komoku;
            drow["id"] = dsprow;
            drow["utiwakename"] = utiwakename;
            drow["calc"] = calc;
            utiwakeTable.Rows.Add(drow);
            int id2 = UpdateDataTable(utiwakeTable, "utiwakeTBL");

            // A calc item also becomes a child category placed after its parent. For example, a
            // parent at dsprow 10 and an item at position 3 give a child at dsprow 13 with dsprow2
            // 3. repair_make_dsprow then tidies the numbering.
            if (calc)
            {
                itemKomoku itemKomoku = getKomoku(komoku);
                InsertKomoku(utiwakename, komoku, itemKomoku.ctype, itemKomoku.dsprow + dsprow, dsprow);
            }
            itemUtiwake itmUtiwake = new itemUtiwake(id2, komoku, utiwakename, calc, dsprow);
            repair_make_dsprow();
            return itmUtiwake;
        }

        /// <summary>
        /// 項目の削除　(採用可)
        /// </summary>
        public void DeleteUtiwake(itemUtiwake iu)
        {
            // An item with utiwake (its id2) of 0 is located by category and position, otherwise
            // by id2.
            DataTable dtable;
            if (iu.utiwake == 0)
            {
                dtable = GetTable("SELECT * FROM utiwakeTBL WHERE komoku=" + iu.komoku + " AND id=" + iu.dsprow);
            }
            else
            {
                dtable = GetTable("SELECT * FROM utiwakeTBL WHERE id2=" + iu.utiwake);
            }
            if (dtable.Rows.Count > 0)
            {
                DBExec("DELETE * FROM utiwakeTBL WHERE id2=" + dtable.Rows[0]["id2"]);
                // Closes the gap left in the category's positions, so items after the deleted one
                // move up by one.
                DBExec("UPDATE utiwakeTBL SET id=id-1 WHERE komoku=" + iu.komoku + " AND id>" + iu.dsprow);

                // Only calc items have a mirrored komokuTBL child. It is found by parent and the
                // stored item name, so the name must match the child category's name.
                if (Convert.ToBoolean(dtable.Rows[0]["calc"]))
                {
                    RecalcChange = true;
                    DBExec("DELETE * FROM komokuTBL WHERE komoku2=" + iu.komoku + " AND komokuname=" + SafeSQLStr(dtable.Rows[0]["utiwakename"].ToString()));
                    repair_make_dsprow();
                }
            }
        }

        /// <summary>
        /// 更新　(採用可)
        /// </summary>
        /// <param name="iu"></param>
        public int UpdateUtiwake(itemUtiwake iu)
        {
            // Acts as an upsert. It matches by id2 when known, otherwise by category and position,
            // and adds a new row with calc false when nothing matches. RecalcChange is raised only
            // when calc or the position changes. The komokuTBL mirror is then synced using the
            // name held before the edit.
            string cond;
            if (iu.utiwake != 0)
            {
                cond = " id2=" + iu.utiwake;
            }
            else
            {
                cond = " komoku=" + iu.komoku + " AND id=" + iu.dsprow;
            }
            DataTable dtable = GetTable("SELECT * FROM utiwakeTBL WHERE " + cond);

            DataRow dr;
            string oldname = "";
            if (dtable.Rows.Count == 0)
            {
                dr = dtable.NewRow();
                dr["komoku"] = iu.komoku;
                dr["id"] = iu.dsprow;
                dr["calc"] = false;
                dtable.Rows.Add(dr);
            }
            else
            {
                dr = dtable.Rows[0];
                oldname = dr["utiwakename"].ToString();
            }
            dr["utiwakename"] = iu.utiwakename;
            // A null calc is treated as false so that the comparison with iu.calc below cannot
            // throw.
            if (dr["calc"] == DBNull.Value) dr["calc"] = false;
            if (Convert.ToBoolean(dr["calc"]) != iu.calc) RecalcChange = true;
            dr["calc"] = iu.calc;
            if (Convert.ToInt32(dr["id"]) != iu.dsprow) RecalcChange = true;
            dr["id"] = iu.dsprow;

            int id2 = UpdateDataTable(dtable, "utiwakeTBL");

            UpdateUtiwakeKomoku(iu, oldname);

            return id2;
        }

        /// <summary>
        /// 科目テーブルの項目登録情報 (komokuTBL) の更新
        /// </summary>
        private void UpdateUtiwakeKomoku(itemUtiwake iu, string oldname)
        {
            // 項目データの更新がself科目に影響する場合の処理
            //    calc=True なら、komokuTBLにデータを追加変更
            //                   Falseなら削除
            bool change = false;

            // Looks up the mirrored child by the old name under the same parent. It then adds,
            // renames or removes the child to match iu.calc. Because change ends up true on every
            // path, repair_make_dsprow always runs.
            itemKomoku ik = getKomoku(iu.komoku);
            itemKomoku ik2 = getKomoku(oldname, iu.komoku);

            if (iu.calc)
            {
                // 項目を小計に追加
                if (ik2.komoku == 0)
                {
                    // 追加
                    InsertKomoku(iu.utiwakename, iu.komoku, ik.ctype, ik.dsprow + 1, iu.dsprow);
                }
                else
                {
                    // 変更
                    ik2.komokuname = iu.utiwakename;
                    UpdateKomoku(ik2);
                }
                change = true;
            }
            else
            {
                // 項目を小計から削除
                if (ik2.komoku != 0)
                {
                    DeleteKomoku(ik2.komoku);
                }
                change = true;
            }
            if (change) repair_make_dsprow();
        }

        /// <summary>
        /// 項目の順番を入れ替え　ドラッグドロップで並び替え
        /// その際に、科目テーブル内データ komokuTBL　の並び順も変更
        /// </summary>
        /// <param name="r"></param>
        /// <param name="r2"></param>
        /// <param name="komoku"></param>
        /// <param name="utiwakename"></param>
        public void UpdateUtiwakeDsprow(int r, int r2, int komoku, string utiwakename)
        {
            // Moves the named item from position r to r2. With r=2 and r2=5, rows 2..5 become 1..4
            // and the named row is then set to 5, so the old 3, 4 and 5 end at 2, 3 and 4. With
            // r=5 and r2=2, rows 2..5 become 3..6 and the named row is set to 2. The final update
            // matches by name, so names must be unique within the category.
            if (r < r2)
            {
                DBExec("UPDATE utiwakeTBL SET ID=ID-1 WHERE komoku=" + komoku + " AND ID>=" + r + " AND ID<=" + r2);
            }
            else
            {
                DBExec("UPDATE utiwakeTBL SET ID=ID+1 WHERE komoku=" + komoku + " AND ID>=" + r2 + " AND ID<=" + r);
            }
            DBExec("UPDATE utiwakeTBL SET ID=" + r2 + " WHERE komoku=" + komoku + " AND utiwakename=" + SafeSQLStr(utiwakename));
            repair_make_dsprow();
            // Swaps the bounds so the range check below works for both directions of the move.
            // Moving a calc item changes subtotal order, which raises RecalcChange.
            if (r > r2)
            {
                int a = r; r = r2; r2 = a;
            }
            if (GetTable("SELECT * FROM utiwakeTBL WHERE komoku=" + komoku + " AND ID>=" + r + " AND ID<=" + r2 + " AND calc<>0").Rows.Count > 0) RecalcChange = true;
        }
        #endregion

        #region  メモ・コメント
        /// <summary>
        /// Memo rows use the same layout as items: id is the position within a category and id2 is
        /// the key.
        /// </summary>
        public itemMemo[] getMemoList(int komoku)
        {
            // 項目データ
            ArrayList itemlist = new ArrayList();
            DataTable dtable = GetTable("SELECT * FROM memoTBL WHERE komoku=" + komoku + " ORDER BY id");
            for (int r = 0; r < dtable.Rows.Count; r++)
            {
                itemMemo u = new itemMemo();
                u.FromRowData(dtable.Rows[r]);
                itemlist.Add(u);
            }
            return (itemMemo[])itemlist.ToArray(typeof(itemMemo));
        }
        /// <summary>
        /// Returns only the memo names, in position order.
        /// </summary>
        public string[] getCommentStrList(int komoku)
        {
            DataTable dtable = GetTable("SELECT * FROM memoTBL WHERE komoku=" + komoku + " ORDER BY id");
            return dtable.AsEnumerable().Select(row => row["memoname"].ToString()).ToArray();
        }
        /// <summary>
        /// Locates the memo by id2 when known, otherwise by category and position. It deletes the
        /// memo and moves later memos of that category up one position.
        /// </summary>
        public void DeleteMemo(itemMemo im)
        {
            DataTable dtable;
            if (im.memo == 0)
            {
                dtable = GetTable("SELECT * FROM memoTBL WHERE komoku=" + im.komoku + " AND id=" + im.dsprow);
            }
            else
            {
                dtable = GetTable("SELECT * FROM memoTBL WHERE id2=" + im.memo);
            }
            if (dtable.Rows.Count > 0)
            {
                DBExec("DELETE * FROM memoTBL WHERE id2=" + dtable.Rows[0]["id2"]);
                DBExec("UPDATE memoTBL SET id=id-1 WHERE komoku=" + im.komoku + " AND id>" + im.dsprow);
            }
        }
        /// <summary>
        /// Mirrors InsertUtiwake without the komokuTBL step. Later memos shift down, and the new
        /// id2 comes from UpdateDataTable.
        /// </summary>
        public itemMemo InsertMemo(int komoku, string memoname, int dsprow)
        {
            DBExec("UPDATE memoTBL SET id=id+1 WHERE komoku=" + komoku + " AND id>=" + dsprow);
            DataTable utiwakeTable = GetTable("SELECT * FROM memoTBL WHERE id2<0");
            DataRow drow = utiwakeTable.NewRow();
            drow["komoku"] = komoku;
            drow["id"] = dsprow;
            drow["memoname"] = memoname;
            utiwakeTable.Rows.Add(drow);
            int id2 = UpdateDataTable(utiwakeTable, "memoTBL");

            itemMemo itm = new itemMemo(id2, komoku, memoname, dsprow);
            return itm;
        }
        /// <summary>
        /// Upserts by id2 or by category and position, and changes only memoname on an existing
        /// row.
        /// </summary>
        public int UpdateMemo(itemMemo im)
        {
            string cond = " komoku=" + im.komoku + " AND id=" + im.dsprow;
            if (im.memo != 0)
            {
                cond = " id2=" + im.memo;
            }
            DataTable dtable = GetTable("SELECT * FROM memoTBL WHERE " + cond);

            DataRow dr;
            if (dtable.Rows.Count == 0)
            {
                // 新規
                dr = dtable.NewRow();
                dr["komoku"] = im.komoku;
                dr["id"] = im.dsprow;
                dtable.Rows.Add(dr);
            }
            else
            {
                // 更新
                dr = dtable.Rows[0];
            }
            dr["memoname"] = im.memoname;
            return UpdateDataTable(dtable, "memoTBL");
        }
        #endregion

        #region 家計テーブル
        /// <summary>
        /// iday is stored as an OLE Automation date number. Today's date is returned when kakei is
        /// empty and MIN yields DBNull.
        /// </summary>
        public DateTime GetKakeiMinDate()
        {
            DataTable dt = GetTable("SELECT MIN(iday) FROM kakei");
            DateTime dat = DateTime.Today;
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != System.DBNull.Value)
                {
                    dat = DateTime.FromOADate(Convert.ToDouble(dt.Rows[0][0]));
                }
            }
            dt.Dispose();
            return dat;
        }
        public bool GetKakeiExists()
        {
            return GetTableValue("SELECT count(*) as cnt FROM kakei") > 0;
        }
        public bool GetKakeiExists(int komoku)
        {
            return GetTable("SELECT TOP 1 * FROM kakei WHERE komoku=" + komoku).Rows.Count > 0;
        }
        /// <summary>
        /// An account counts as used if any kakei row is booked to it directly. It also counts as
        /// used if a row under the first top-level move or charge category names it in utiwake as
        /// text. getKomokuList must return at least one category of each of those types, otherwise
        /// iks[0] throws.
        /// </summary>
        public bool GetKakeiExists(itemBank ib)
        {
            int i = 0;
            // 歯科カードでなく、カードの場合は、決済伝票の中に歯科が記録されている
            DataTable dt = GetTable("SELECT TOP 1 * FROM kakei WHERE bank=" + ib.bank);
            i += dt.Rows.Count;
            itemKomoku[] iks = getKomokuList(0, itemKomoku.Ctype.ACCEX);
            dt = GetTable("SELECT TOP 1 * FROM kakei WHERE komoku=" + iks[0].komoku + " AND utiwake='" + ib.bank + "'");
            i += dt.Rows.Count;
            iks = getKomokuList(0, itemKomoku.Ctype.CHARGE);
            dt = GetTable("SELECT TOP 1 * FROM kakei WHERE komoku=" + iks[0].komoku + " AND utiwake='" + ib.bank + "'");
            i += dt.Rows.Count;
            return i > 0;
        }
        /// <summary>
        /// Reports a possible duplicate when another row, not the one whose ID is kakei, has the
        /// same category and an iday in [sd, ed). An empty utiwake drops the item condition.
        /// </summary>
        public bool GetKakeiExists(int komoku, string utiwake, DateTime sd, DateTime ed, int kakei)
        {
            // 同種のデータが存在するかどうかを調べます。
            // これにあてはまれば重複見なし

            string sutiwake = "";
            if (utiwake != "") sutiwake = " AND utiwake=" + SafeSQLStr(utiwake);
            DataTable dt = GetTable("SELECT TOP 1 * FROM kakei WHERE komoku=" + komoku + sutiwake
                + " AND iday>=" + sd.ToOADate() + "  AND iday<" + ed.ToOADate() + " AND ID<>" + kakei);
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// kakei.memo検索によるデータ取得
        /// </summary>
        /// <param name="memo"></param>
        /// <returns></returns>
        public DataTable GetKakeiTable(string memo)
        {
            // Matches memo exactly, with the newest iday first.
            DataTable dt = GetTable("SELECT * FROM kakei WHERE [memo]=" + SafeSQLStr(memo) + " ORDER BY iday DESC");
            ConvertDateColumn(dt);
            return dt;
        }

        public DataTable getKakeiTable(int id)
        {
            itemKakei ik = new itemKakei();
            string sql = ik.getFindSQL(id);
            DataTable dr = GetTable(sql);
            ConvertDateColumn(dr);
            return dr;
        }

        /// <summary>
        /// Returns an unfilled itemKakei when the id is not found. Callers cannot tell that apart
        /// from a real row except by its fields.
        /// </summary>
        public itemKakei getKakei(int id)
        {
            itemKakei ik = new itemKakei();
            string sql = ik.getFindSQL(id);
            DataTable dr = GetTable(sql);
            if (dr.Rows.Count > 0)
            {
                ik.SetDataRow(dr.Rows[0]);
            }
            dr.Dispose();
            return ik;
        }
        /// <summary>
        /// Returns the receipt's lines in ID order, or an empty array, never null.
        /// </summary>
        public itemKakei[] getKakeiReceipt(int receiptid)
        {
            itemKakei[] ik = new itemKakei[0];
            DataTable dr = GetTable("SELECT * FROM kakei WHERE receipt=" + receiptid + " ORDER BY ID");
            if (dr.Rows.Count > 0)
            {
                ik = new itemKakei[dr.Rows.Count];
                for (int i = 0; i < ik.Length; i++)
                {
                    ik[i] = new itemKakei();
                    ik[i].SetDataRow(dr.Rows[i]);
                }
            }
            dr.Dispose();
            return ik;
        }
        /// <summary>
        /// Counts the receipt's rows per day of month, most frequent first and ties by day. For
        /// example, three rows on the 5th and one on the 2nd give (3, 5) then (1, 2).
        /// </summary>
        public DataTable getKakeiMacroReport(int receiptid)
        {
            return GetTable("SELECT Count(1) AS cnt, Day([cday]) AS cday2 From kakei Where receipt=" + receiptid + " GROUP BY Day([cday]) ORDER BY Count(1) DESC , Day([cday]);");
        }
        /// <summary>
        /// Selects rows after sdt (strictly later cday) whose memo equals hinmei. It adds the
        /// account's display row from bankTBL and sorts by iday, descending when desc is set.
        /// </summary>
        public DataTable getKakeiList4Table(DateTime sdt, string hinmei, bool desc = false)
        {
            int chargeno = getChargeKomoku();
            int moveno = getMoveKomoku();
            string sdesc = "";
            if (desc) sdesc = " DESC";
            string cond = "cday > " + sdt.ToOADate() + " And kakei.memo=" + SafeSQLStr(hinmei);

            DataTable dt = GetTable("SELECT kakeilist4.*, bankTBL.dsprow FROM kakeilist4 INNER JOIN bankTBL ON kakeilist4.bank = bankTBL.bank WHERE " + cond
                + " order by kakei.iday" + sdesc + ", komokuTBL.ctype, kakei.receipt");
            ConvertDateColumn(dt);
            return dt;
        }
        /// <summary>
        /// 口座別の結果を返す
        /// 
        /// 歯科データと引き落とし（カード決済は除く）データが対象
        /// accidが指定された場合、歯科データと移動データに関わるデータを返す
        /// </summary>
        /// <param name="sdt">集計開始日</param>
        /// <param name="edt">集計終了日</param>
        /// <param name="accid">　accid!=0 場合、歯科or移動</param>
        /// <returns></returns>
        public DataTable getKakeiList4Table(DateTime sdt, DateTime edt, int accid)
        {
            // Selects rows booked to the account, plus move or charge rows whose utiwake holds the
            // account number as text. Either cday or iday must fall in [sdt, edt), so a row is
            // included if it was paid or entered in the period.
            int chargeno = getChargeKomoku();
            int moveno = getMoveKomoku();

            string cond = "WHERE ((kakei.bank=" + accid + ") Or (((kakei.komoku=" + moveno + ") OR (kakei.komoku=" + chargeno + ")) And (kakei.utiwake='" + accid + "'))) And ";
            cond += "((cday >= " + sdt.ToOADate() + " And cday < " + edt.ToOADate() + ") OR (iday >= " + sdt.ToOADate() + " And iday < " + edt.ToOADate() + " ))";

            DataTable dt = GetTable("SELECT * FROM kakeilist4 " + cond
                + " order by kakei.cday, komokuTBL.ctype, kakei.receipt");
            ConvertDateColumn(dt);
            return dt;
        }
        /// <summary>
        /// 口座別の結果を書ける
        /// 見られる・びゅー用
        /// idateOnly = true は、科目資料用のカード引き落とし欄抜粋
        /// </summary>
        /// <param name="sdt"></param>
        /// <param name="edt"></param>
        /// <param name="idateOnly"></param>
        /// <returns></returns>
        public DataTable getKakeiList4Table(DateTime sdt, DateTime edt, bool idateOnly = false)
        {
            // Normally cday or iday may fall in [sdt, edt). idateOnly removes the cday
            // alternative, leaving only the iday range.
            string cond = " (cday >= " + sdt.ToOADate() + " And cday < " + edt.ToOADate() + ") OR ";
            if (idateOnly) cond = "";
            cond = "WHERE " + cond + " (iday >= " + sdt.ToOADate() + " And iday < " + edt.ToOADate() + " )";

            DataTable dt = GetTable("SELECT * FROM kakeilist4 " + cond
                + " order by kakei.iday, komokuTBL.ctype, kakei.receipt");
            ConvertDateColumn(dt);
            return dt;
        }

        /// <summary>
        /// カードを指定して、カード決済データを抽出する
        /// </summary>
        /// <param name="sdt"></param>
        /// <param name="edt"></param>
        /// <param name="accid"></param>
        /// <returns></returns>
        public DataTable getKakeicardTable(DateTime sdt, DateTime edt, int accid)
        {
            // The inner query totals charge rows per settlement day, card name and paying account.
            // It joins the card number in utiwake to bankTBL through cstr, and skips rows whose
            // utiwake equals their own bank3. The outer query keeps one paying account and cday in
            // [sdt, edt).
            int chargeno = getChargeKomoku();

            string sql = "SELECT  kakei.cday,  bankTBL.bankname2, Sum(kakei.money) AS money_sum, kakei.bank3 " +
            "FROM kakei INNER JOIN bankTBL ON kakei.utiwake = cstr(bankTBL.bank) " +
            "WHERE kakei.komoku=" + chargeno + " AND kakei.utiwake<>cstr(kakei.bank3) " +
            "GROUP BY kakei.cday, bankTBL.bankname2, kakei.bank3 " +
            "ORDER BY kakei.cday";

            DataTable dt = GetTable("SELECT * FROM (" + sql + ") WHERE ((bank3=" + accid + " )) And (cday>=" + sdt.ToOADate() + " And cday<" + edt.ToOADate() + ")");
            ConvertDateColumn(dt);
            return dt;
        }
        /// <summary>
        /// True when at least one kakei row of the category uses exactly this item name.
        /// </summary>
        public bool CheckkakeiTableUtiwake(int komoku, string utiwake)
        {
            return GetTable("SELECT TOP 1 * FROM kakei WHERE komoku=" + komoku + " AND utiwake="
                + SafeSQLStr(utiwake)).Rows.Count > 0;
        }
        /// <summary>
        /// Renames an item across all of the category's kakei rows, since kakei stores the item by
        /// name and not by key.
        /// </summary>
        public void ReplaceUtiwake(itemUtiwake iu, string oldutiwakename)
        {
            // 家計簿に項目名の変更を反映させる
            DBExec("UPDATE kakei SET utiwake=" + SafeSQLStr(iu.utiwakename) + " WHERE komoku=" + iu.komoku + " AND utiwake=" + SafeSQLStr(oldutiwakename));
        }

        #endregion

        #region レシート
        /// <summary>
        /// rnoで指定したレシートのデータを取得する
        /// </summary>
        public DataTable getReceiptTable(int rno, int kakei)
        {
            // A negative kakei returns every row of the receipt, and otherwise only the row linked
            // to that kakei record.
            string cond = "";
            if (kakei >= 0) cond = " AND kakei=" + kakei;
            DataTable dt = GetTable("SELECT * FROM receipt WHERE receiptno=" + rno + cond);
            ConvertDateColumn(dt);
            return dt;
        }

        /// <summary>
        /// レシート番号に対応した家計データ
        /// </summary>
        public DataTable getReceiptKakeiTable(int rno)
        {
            // Returns one row per receipt line joined to its kakei record and category name, with
            // the receipt's date and id renamed to rday and rid so they do not clash with kakei's
            // columns.
            DataTable dt = GetTable("SELECT DISTINCTROW kakei.*, receipt.tax, receipt.iday AS rday, receipt.ID AS rid, receipt.receiptno, komokuTBL.komokuname " +
                "FROM (kakei INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) " +
                "INNER JOIN receipt ON kakei.ID = receipt.kakei " +
                "WHERE kakei.receipt=" + rno + " ORDER BY receipt.ID;");
            ConvertDateColumn(dt);
            return dt;
        }

        /// <summary>
        /// レシート番号に対応したイメージデータ
        /// </summary>
        public DataTable getReceiptCG(int rno)
        {
            return GetTable("SELECT * FROM ReceiptCG WHERE receipt=" + rno);
        }
        /// <summary>
        /// 指定したレシートのイメージを Image 形式で返す
        /// </summary>
        public Image getReceiptPicture(int rno)
        {
            // Rows[0] throws when the receipt has no image row. Bytes that Image cannot decode
            // give null instead.
            byte[] ba = (byte[])getReceiptCG(rno).Rows[0]["cgdata"];
            Image im = null;
            
            MemoryStream ms = new MemoryStream(ba);     // not closed: the image reads from it as long as it lives
            {
                try
                {
                    im= Image.FromStream(ms);
                }
                catch (System.Exception)
                {
                    im = null;
                }
            }
            return im;
        }

        /// <summary>
        /// レシートのイメージを書き込む
        /// </summary>
        /// <param name="rno"></param>
        /// <param name="cgdata"></param>
        public void WriteReceiptPicture(int rno, Image cgdata)
        {
            // Creates the receiptcg row first so writeImage1Record has a record to update. Images
            // larger than 800x600 are scaled by the larger ratio. For example, 1600x900 gives fx 2
            // and fy 1.5, so the image is stored at 800x450. Only the scaled copy is disposed
            // here, and the caller's image is left alone.
            if (GetTable("SELECT receipt FROM receiptcg WHERE receipt=" + rno).Rows.Count == 0)
            {
                DBExec("INSERT INTO receiptcg (receipt) VALUES (" + rno + ")");
            }
            float fx = Convert.ToSingle(cgdata.Width) / 800f;
            float fy = Convert.ToSingle(cgdata.Height) / 600f;
            Image cg = cgdata;
            if (fx > 1 || fy > 1)
            {
                if (fx <= fy) fx = fy;
                cg = new Bitmap(cgdata, (int)(cgdata.Width / fx), (int)(cgdata.Height / fx));
            }
            writeImage1Record("receiptcg", "receipt=" + rno, "cgdata", cg);
            if (cg != cgdata) cg.Dispose();
        }

        /// <summary>
        /// レシート削除
        /// </summary>
        /// <param name="rno"></param>
        public void deleteReceipt(int rno)
        {
            // 指定したレシート番号のレコードを削除する
            DBExec("DELETE * From receipt Where receiptno=" + rno);
            // Removes both the receipt lines and the stored image for that receipt number.
            DBExec("DELETE * From receiptcg Where receipt=" + rno);
        }

        /// <summary>
        /// Removes template n's settings, then renumbers every later template down one so the
        /// numbering has no gap. For example, deleting 2 renames ReceiptTmpS_3 to ReceiptTmpS_2.
        /// The [_] makes the underscore literal, so deleting template 1 does not also catch
        /// RctTmpD2_10_ entries.
        /// </summary>
        public void DeleteReceiptTemplate(int n)
        {
            deleteDef2("ReceiptTmpS_" + n);
            deleteDef2("ReceiptTmpM_" + n);

            DBExec("DELETE setup FROM setup WHERE item LIKE 'RctTmpD2_" + n + "[_]%'");
            for (; n < M10data.UtiwakeMaxLength; n++)
            {
                DBExec("UPDATE setup SET item='ReceiptTmpS_" + (n) + "' WHERE item='ReceiptTmpS_" + (n + 1) + "'");
                DBExec("UPDATE setup SET item='ReceiptTmpM_" + (n) + "' WHERE item='ReceiptTmpM_" + (n + 1) + "'");
                DBExec("UPDATE setup SET item= replace([item], 'RctTmpD2_" + (n + 1) + "_', 'RctTmpD2_" + (n) + "_') WHERE item LIKE 'RctTmpD2_" + (n + 1) + "_%'");
            }
        }
        #endregion

        /// <summary>
        /// カットオフデータテーブルを書き戻し
        /// </summary>
        private void WritebackCutday()
        {
            // Saves dCutday, reloads it and takes the cutoff bounds from the first and last rows,
            // so the table must hold at least one row.
            UpdateDataTable(dCutday, "cutdayTBL");

            dCutday = getCutdayTable("");
            _cutsd = DateTime.FromOADate((int)dCutday.Rows[0]["cutday"]);
            _cuted = DateTime.FromOADate((int)dCutday.Rows[dCutday.Rows.Count - 1]["cutday"]);

        }
    }
}
