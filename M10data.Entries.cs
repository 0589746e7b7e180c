/*
 * Partial class methods that read and write the household-account database: the month cut-day
 * table, kakei entries, the kakeiimport staging table, OFX bank rows, labels, hinmei items, shops,
 * receipt history, macros and the MonAuto2 table. Each query is built as a string and run through
 * the shared GetTable, DBExec or UpdateDataTable helpers. Dates are stored as OLE Automation
 * serials: readers pass results through ConvertDateColumn and writers call ConvertOADateColumn on
 * the same column pairs before saving. Writes raise the shared RecalcChange or EditChange flags.
 * Hinmei changes clear the hinmei name-list cache by setting _HinmeiNameListKomoku to 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace mom10
{
    public partial class M10data : IDisposable
    {
        //-------------
        // Cutday関連
        //-------------

        private void SetCutday(DateTime cmon, DateTime cday)
        {
            //指定された日付を月の開始日に設定している
            cmon = (cmon.Day == 1) ? cmon.Date : cmon.Date.AddDays(-cmon.Day + 1);

            // The line above moves cmon back to day 1 of its month; for example, Day 17 gives
            // AddDays(-16). Because Date has no time part, the OLE date is a whole number, so the
            // int conversion is exact and matches the integer cutmon key.
            int cutmon = Convert.ToInt32(cmon.ToOADate());

            //linqの使用
            DataRow[] rows = dCutday.AsEnumerable().Where(row => row.Field<int>("cutmon") == cutmon).ToArray();

            DataRow r;
            // If no row exists for the month, a new row keyed by cutmon is appended and
            // RecalcChange stays untouched. If rows exist, only the first one found is used.
            if (rows.Length == 0)
            {
                r = dCutday.NewRow();
                r["cutmon"] = cmon.ToOADate();
                dCutday.Rows.Add(r);
            }
            else
            {
                // An unchanged cut day returns early, so the row is not modified and RecalcChange
                // is not raised.
                if ((int)rows[0]["cutday"] == cday.ToOADate()) return;

                r = rows[0];
                RecalcChange = true;
            }
            // Both branches reach here, so the new or reused row receives the cut day. Nothing
            // reaches the database until WritebackCutday runs.
            r["cutday"] = cday.ToOADate();
        }
        
        public void WriteCutday(DateTime cmon, DateTime cday)
        {
            // The in-memory dCutday change is persisted right away by the writeback that follows.
            SetCutday(cmon, cday);
            WritebackCutday();
        }

        public void WriteCutdayMonShift()
        {
            // For a row loaded from the database, Delete only marks it Deleted and leaves it in
            // Rows, so index 1 still addresses the following row. The table needs at least two
            // rows.
            dCutday.Rows[0].Delete();
            dCutday.Rows[1]["cutday"] = Startdate.ToOADate();
            WritebackCutday();
        }

        //-----------------------
        // 家計簿関連
        //-----------------------
        #region 家計簿関連
        //------------
        // 家計簿
        //-----------
        //家計簿データを保存
        public int WriteKakei(itemKakei ik)
        {
            // Every save stamps the modification time, whether it inserts or updates.
            ik.modifyday = DateTime.Now;

            // A receipt of 0 means the entry has no receipt group yet, so a fresh number is
            // allocated.
            if (ik.receipt == 0)
                ik.receipt = MakeReceiptNo();

            // Tab, CR and LF are replaced by a space in the four free-text fields. The IndexOf
            // test skips the Replace call when the character is absent.
            char[] ng = new char[] { '\t', '\r', '\n' };

            //使ってはいけない記号の変換
            foreach (char c in ng)
            {
                if (ik.utiwake.IndexOf(c) >= 0)
                    ik.utiwake = ik.utiwake.Replace(c, ' ');
                if (ik.memo.IndexOf(c) >= 0)
                    ik.memo = ik.memo.Replace(c, ' ');
                if (ik.shop.IndexOf(c) >= 0)
                    ik.shop = ik.shop.Replace(c, ' ');
                if (ik.comment.IndexOf(c) >= 0)
                    ik.comment = ik.comment.Replace(c, ' ');
            }

            // An id of 0 marks a new record. The insert's DBExec result is taken as the new id;
            // any other id is updated in place.
            if (ik.id == 0)
                ik.id = (int)DBExec(ik.GetInsertSQL());
            else
                DBExec(ik.GetUpdateSQL());

            // Every successful write marks all views as changed. The caller gets the id, which is
            // newly assigned on insert.
            EditChange = EditChangeFlag.all;

            return ik.id;
        }

        //------------
        public void DeleteKakei (int kakei)
        {
            // The entry's receipt rows are removed along with it. Only RecalcChange is raised, not
            // EditChange.
            DBExec("DELETE kakei FROM kakei WHERE ID=" + kakei.ToString());
            DBExec("DELETE receipt FROM receipt WHERE kakei=" + kakei.ToString());
            RecalcChange = true;
        }

        public void DeleteKakei(itemBank ib)
        {
            // This overload removes every entry booked on the bank, then the ACCEX and CHARGE
            // entries whose utiwake holds that bank number as text.
            DBExec("DELETE kakei FROM kakei WHERE bank=" + ib.bank.ToString());

            //収支科目
            itemKomoku [] ik = getKomokuList(0, itemKomoku.Ctype.ACCEX);
            // Only the first komoku returned for each type is used, so getKomokuList must return
            // at least one. utiwake is text, hence the quoted bank number.
            DBExec("DELETE kakei FROM kakei WHERE komoku=" + ik[0].komoku.ToString() + " AND utiwake='" + ib.bank.ToString() + "'");
            ik = getKomokuList(0, itemKomoku.Ctype.CHARGE);
            DBExec("DELETE kakei FROM kakei WHERE komoku=" + ik[0].komoku.ToString() + " AND utiwake='" + ib.bank.ToString() + "'");

            EditChange = M10data.EditChangeFlag.all;
            RecalcChange = true;
        }

        //-----------------
        // 取り込み関連
        //-----------------

        public DataTable GetKakeiImport(int id)
        {
            // Both single-record lookups return an empty table when nothing matches.
            return GetTable("SELECT * FROM kakeiimport WHERE id=" + id.ToString());
        }

        public DataTable GetKakeiImport(string fitid)
        {
            return GetTable("SELECT * FROM kakeiimport WHERE fitid=" + SafeSQLStr(fitid));
        }

        /// <summary>
        /// Filters are optional: a negative bank, an empty import string or a false
        /// checkedUnvisible adds no clause.
        /// </summary>
        public DataTable GetKakeiImport(DateTime mindate, int bank, string import, bool checkedUnvisible)
        {
            String QQbank = "";
            String QQimport = "";
            string str = "";
            if (bank >= 0)
                QQbank = " AND bank=" + bank.ToString();
            if (import != "")
                QQimport = " AND import=" + SafeSQLStr(import);
            if (checkedUnvisible)
                str = " AND momcheck<2";

            // Truncating to midnight makes the lower bound a whole OLE serial, so rows from the
            // whole first day are included.
            mindate = mindate.Date;

            // For example, bank 3, import "" and checkedUnvisible true give WHERE iday>=N AND
            // bank=3 AND momcheck<2 ORDER BY Iday,id.
            DataTable dt = GetTable("SELECT * FROM kakeiimport WHERE  iday>=" + mindate.ToOADate().ToString() + QQbank + QQimport + str + " ORDER BY Iday,id");
            ConvertDateColumn(dt);
            return dt;
        }

        //データテーブルを引数にした書き込み用
        public int WriteKakeiImport(DataTable dt)
        {
            // Returns whatever UpdateDataTable returns for the table.
            return UpdateDataTable(dt, "kakeiimport");
        }

        public int WriteKakeiImport(itemKakeiImport ikimp)
        {
            ikimp.modifyday = DateTime.Now;

            // A missing id, such as 0, yields an empty table. A blank row is then added so
            // Value2DataRow fills a new record instead of failing on Rows[0].
            DataTable dt = GetTable("SELECT * FROM kakeiimport WHERE ID=" + ikimp.id.ToString());

            if (dt.Rows.Count == 0)
            {
                dt.Rows.Add(dt.NewRow());
            }

            ikimp.Value2DataRow(dt.Rows[0]);

            // The value returned by UpdateDataTable becomes the item's id, so a new record's id
            // flows back to the caller.
            ikimp.id = UpdateDataTable(dt, "kakeiimport");
            return ikimp.id;
        }

        public int WriteKakeiImport(itemKakei ik, int momcheck)
        {
            ik.modifyday = DateTime.Now;

            DataTable dt = GetTable("SELECT * FROM kakeiimport WHERE ID=" + ik.id.ToString());

            if (dt.Rows.Count == 0)
            {
                dt.Rows.Add(dt.NewRow());
            }

            ik.Value2DataRow(dt.Rows[0]);
            // Set after Value2DataRow so the explicit momcheck argument overrides whatever the
            // item copied into the row.
            dt.Rows[0]["momcheck"] = momcheck;

            ik.id = UpdateDataTable(dt, "kakeiimport");
            return ik.id;
        }

        public void WriteKakeiImport2Kakei(int id)
        {
            // A single receipt number is shared by every row copied in this call, grouping the
            // whole import batch.
            int newrono = MakeReceiptNo();
            // Copies into kakei every kakeiimport row that passes (momcheck And 1) <> 0, whatever
            // its id. The source rows stay in kakeiimport.
            string q = "INSERT INTO kakei ( iday, cday, komoku, utiwake, [money], [memo], bank, bank2, shop, appid, modifyday, price, quantity, comment, receipt, bank3 ) "
                + "SELECT iday, cday, komoku, utiwake, money, memo, bank, bank2, shop, appid, modifyday, price, quantity, comment, " + newrono.ToString() + " as receipt, bank3 FROM kakeiimport WHERE "
                + "(momcheck And 1) <> 0";
            int recid = (int)DBExec(q);

            // The DBExec result is passed to CalcSubtotal together with 1.
            CalcSubtotal(recid, 1);

        }

        public void WriteKakeiImportCheck(int id, int Checked)
        {
            // momcheck holds the check state that the copy into kakei and the momcheck<2 filters
            // test.
            DBExec("UPDATE kakeiImport SET momcheck=" + Checked.ToString() + " WHERE id=" + id.ToString());
        }

        public void DeleteKakeiImport(int id)
        {
            // DELETE * FROM is the Access/Jet form of DELETE. The fitid overload below removes
            // every row with that fitid.
            DBExec("DELETE * FROM kakeiImport WHERE id=" + id.ToString());
        }

        public void DeleteKakeiImport(string fitid)
        {
            DBExec("DELETE * FROM kakeiImport WHERE fitid=" + SafeSQLStr(fitid));
        }
        #endregion

        #region ofx関連
        public itemZanfix getZanfix(DateTime cday, int bank)
        {
            itemZanfix iz = new itemZanfix();
            // The item builds its own lookup SQL for the bank and date.
            string q = iz.GetFindSQL(cday, bank);

            DataTable dt = GetTable(q);
            // With no match, the new object is returned unfilled, in its default state.
            if (dt.Rows.Count > 0)
                iz.FromRowData(dt.Rows[0]);
            dt.Dispose();
            return iz;
        }

        public int WriteZanfix(itemZanfix iz)
        {
            // Same insert-or-update rule as WriteKakei: an id of 0 inserts and takes the returned
            // id.
            if (iz.id == 0)
                iz.id = (int)DBExec(iz.GetInsertSQL());
            else
                DBExec(iz.GetUpdateSQL());

            EditChange = EditChangeFlag.all;

            return iz.id;
        }
        public DataTable GetOfxTable(int ofxid)
        {
            // Each GetOfxTable overload only builds the WHERE condition; GetOfxTableSub supplies
            // the SELECT.
            string q = "ofxid=" + ofxid.ToString();
            return GetOfxTableSub(q);
        }

        public DataTable GetOfxTable(string accid, string fitid)
        {
            string q = "accid=" + SafeSQLStr(accid) + " AND fitid=" + SafeSQLStr(fitid);
            return GetOfxTableSub(q);
        }

        public DataTable GetOfxTable(string org, string accid, DateTime pdate, bool checkedUnvisible)
        {
            string q = "";
            // An empty accid clears org too, so the org filter only applies together with an
            // account.
            if (accid == "")
                org = "";
            if (org != "")
                q = " AND org=" + SafeSQLStr(org);
            if (accid != "")
                q = q + " AND accid=" + SafeSQLStr(accid);
            if (checkedUnvisible)
                q += " AND momcheck<2";
            // The date literal uses Access #...# delimiters and invariant culture so the
            // yyyy/MM/dd text does not depend on locale. This clause is always appended, so q is
            // never empty.
            q = q + " AND postday>=#" + pdate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) + "# order by postday,fitid";

            // Every clause starts with " AND", which is four characters. For example, " AND
            // accid='X' AND postday>=…" becomes " accid='X' AND postday>=…".
            q = q.Substring(4); //最初のAND削除

            return GetOfxTableSub(q);
        }

        private DataTable GetOfxTableSub(string q)
        {
            // Aliases ofxbank columns to kakei-style names: postday serves as both idate and
            // cdate, price is the absolute amount and quantity is 1. memo falls back to aname when
            // hinmei is empty. The LEFT JOIN keeps rows whose komoku has no komokuTBL entry. q
            // must be a complete condition without WHERE.
            return GetTable("SELECT branchid, ofxid as id, postday as idate, postday as cdate, amount as [money], ofxbank.komoku, utiwake,abs(amount) as price,1 as quantity,iif(hinmei<>'', hinmei, aname) as [memo], shop, [memo] as comment, ctype, bank, momcheck, total, fitid, ofxid FROM ofxbank LEFT JOIN komokuTBL ON ofxbank.komoku=komokuTBL.komoku WHERE " + q);
        }

        public DataTable GetTableGroup(string table, string fields, string WhereQ)
        {
            // fields is both the select list and the GROUP BY list, so each distinct combination
            // appears once. table may be a name or a query, since it is wrapped in parentheses.
            return GetTable("SELECT " + fields + " FROM (" + table + ") WHERE " + WhereQ + " GROUP BY " + fields); ;
        }

        public DataTable GetOfxbankTable(string accid, string fitid)
        {
            string q = "accid=" + SafeSQLStr(accid) + " AND fitid=" + SafeSQLStr(fitid);
            // Unlike GetOfxTable, these return raw ofxbank columns, suitable for editing and
            // passing to WriteOfxbankTable.
            return GetTable("SELECT * FROM ofxbank WHERE " + q);
        }

        public DataTable GetOfxbankTable(int ofxid)
        {
            string q = "ofxid=" + ofxid.ToString();
            return GetTable("SELECT * FROM ofxbank WHERE " + q);
        }

        public void WriteOfxbankTable(DataTable dt)
        {
            UpdateDataTable(dt, "ofxbank");
        }

        public void WriteOfxbankCheck(int ofxid, int stat)
        {
            // Sets the same momcheck state that GetOfxTable's checkedUnvisible filter tests.
            DBExec("UPDATE ofxbank SET momcheck=" + stat.ToString() + " WHERE ofxid=" + ofxid.ToString());
        }

        public void DeleteOfxbank(int id)
        {
            DBExec("DELETE * FROM ofxbank WHERE ofxid=" + id.ToString());
        }

        public void DeleteOfxbank(string fitid)
        {
            DBExec("DELETE * FROM ofxbank WHERE fitid=" + SafeSQLStr(fitid));
        }
        #endregion

        #region ラベル・表示項目関連
        //------------------------
        // ラベル・表示項目関連
        //-------------------------
        public DataTable GetLabelTable(int mode, int id)
        {
            string q;
            // mode -1 returns the children of label id (Label2=id). A positive mode returns the
            // top-level labels of that target, and id is ignored. 0 or any other negative value
            // returns the single label with LabelID=id. Results are ordered by LabelPos.
            if (mode == -1)
                q = "Label2=" + id.ToString();
            else if (mode > 0)
                q = "Label2=0 AND LabelTarget=" + mode.ToString();
            else
                q = "LabelID=" + id.ToString();

            return GetTable("SELECT * FROM Label WHERE " + q + " ORDER BY LabelPos");
        }

        public DataTable GetLabelTable(int mode, string labelname)
        {
            // Only top-level labels of the target are searched by name; GetLabelSubTable searches
            // the children of one parent.
            return GetTable("SELECT * FROM Label WHERE Label2=0 AND LabelTarget=" + mode.ToString() + " AND LabelName=" + SafeSQLStr(labelname)
                + " ORDER BY LabelPos");
        }

        public DataTable GetLabelSubTable(int id, string labelname)
        {
            return GetTable("SELECT * FROM Label WHERE Label2=" + id.ToString() + " AND LabelName=" + SafeSQLStr(labelname)
                + " ORDER BY LabelPos");
        }
        #endregion

        #region 品名関連
        //----------------
        // 品名関連
        //----------------
        public DataTable GetHinmeiTable(int ID)
        {
            return GetTable("SELECT * FROM hinmei WHERE ID=" + ID.ToString());
        }

        public DataTable GetHinmeiTable(int LabelID, int komoku, string findstr, string shop, string sortstyle, string utiwake = "")
        {
            // Starting from "1" lets every filter be appended as " AND …" without tracking whether
            // it is first.
            string q = "1";
            string table = "(hinmei LEFT JOIN komokuTBL ON hinmei.komoku=komokuTBL.komoku) LEFT JOIN Label ON hinmei.LabelID = Label.LabelID";

            // komoku -1 limits results to ctype 1 and 0 applies no komoku filter. Any other value
            // is resolved through getKomoku.
            if (komoku == -1)
                q += " AND komokuTBL.ctype=1";
            else if (komoku != 0)
            {
                itemKomoku ik = getKomoku(komoku);
                // A komoku with komoku2 set stores its items under the parent komoku2, with
                // utiwake equal to its own komokuname.
                if (ik.komoku2 == 0)
                {
                    q = q + " AND hinmei.komoku=" + komoku.ToString();
                    if (utiwake != "")
                        q = q + " AND hinmei.utiwake=" + SafeSQLStr(utiwake);
                }
                else
                    q = q + " AND hinmei.komoku=" + ik.komoku2.ToString() + " AND hinmei.utiwake=" + SafeSQLStr(ik.komokuname);
            }
            if (LabelID > 0)
            {
                // For a top-level label (Label2 0), items carrying any of its child labels also
                // match, through the joined Label.Label2 column.
                DataTable dt = GetLabelTable(0, LabelID);
                string q2 = "hinmei.LabelID=" + LabelID.ToString();
                if (dt.Rows.Count > 0 && (int)dt.Rows[0]["Label2"] == 0)
                    q2 = "(" + q2 + " OR Label2=" + LabelID.ToString() + ")";
                q = q + " AND " + q2;
            }
            if (shop != "")
            {
                // Shop filtering keeps items whose memo appears on a kakei entry from that shop.
                // The DISTINCTROW below removes the duplicates this join produces.
                table = "(" + table + ") INNER JOIN kakei ON hinmei.memo=kakei.memo ";
                q = q + " AND kakei.shop=" + SafeSQLStr(shop);
            }
            if (findstr != "")
                q = q + " AND hinmei.memo LIKE " + SafeSQLStr("%" + findstr + "%");

            //  ソートの取得
            int s = getHinmeiSort(sortstyle);
            // getHinmeiSort must return 0–5 to index this array. For example, 3 yields ORDER BY
            // cnt DESC, hinmei.memo, with memo always added as a tie-breaker.
            string[] sortkeys = new string[] { "Label.dsprow", "hinmei.memo", "hinmei.id", "cnt DESC", "mday DESC",
                "komokuTBL.dsprow, IIF(hinmei.utiwake = '', 1, 0), hinmei.utiwake, Label.dsprow"};
            q = q + " ORDER BY " + sortkeys[s] + ", hinmei.memo";



            return GetTable("SELECT DISTINCTROW  hinmei.*, komokuname FROM " + table + " WHERE " + q);
        }

        public string[] GetHinmeiNameList(int komoku, string utiwake)
        {
            //同じだったら前と同じものを渡す
            if (komoku == _HinmeiNameListKomoku && utiwake == _HinmeiNameListUtiwake)
                return (string[])_HinmeiNameListCache.Clone();

            //違ったら新しく作成
            _HinmeiNameListKomoku = komoku;
            // The key is saved before utiwake is rewritten below. A later call therefore hits the
            // cache only with the same text it passed, for example the bank name.
            _HinmeiNameListUtiwake = utiwake;

            // For move and charge items, utiwake identifies a bank. A non-numeric value is treated
            // as a bank name and turned into its number, matching how WriteHinmei stores it.
            if (komoku == getMoveKomoku() || komoku == getChargeKomoku())
            {
                int bank; 
                if (!int.TryParse(utiwake, out bank))
                    bank = getBank(utiwake).bank;

                utiwake = bank.ToString();
            }

            DataTable dt = GetHinmeiTable(0, komoku, "", "", "", utiwake);
            _HinmeiNameListCache = (from i in dt.AsEnumerable() select (string)i["memo"]).ToArray();
            dt.Dispose();
            return (string[])_HinmeiNameListCache.Clone();
        }

        //品名で検索
        public DataTable GetHinmeiTable(string hinmei)
        {
            return GetTable("SELECT DISTINCTROW hinmei.*, komokuTBL.komokuname FROM komokuTBL INNER JOIN hinmei ON komokuTBL.komoku = hinmei.komoku WHERE [memo]=" + SafeSQLStr(hinmei));
        }

        public itemHinmei WriteHinmei(itemHinmei ih)
        {
            // Looks up the record by hinmeiID. When none exists, a new row is added and the
            // name-list cache is cleared only if editIk's komoku and utiwake match the cached key.
            DataTable dt = GetHinmeiTable(ih.hinmeiID);
            DataRow dr;
            if (dt.Rows.Count == 0)
            {
                dr = dt.NewRow();
                dt.Rows.Add(dr);

                //作業バッファのリストに今回の作業が属していたら、
                //リストキャッシュを壊す
                if (editIk.komoku == _HinmeiNameListKomoku && editIk.utiwake == _HinmeiNameListUtiwake)
                    _HinmeiNameListKomoku = 0;
            }
            else
            {
                dr = dt.Rows[0];
            }

            //口座の場合は文字列を番号に置き換える
            if (ih.komoku == _moveKomoku || ih.komoku == _chargeKomoku)
            {
                int bank = -1;
                if (!int.TryParse(ih.utiwake, out bank))
                {
                    itemBank ib = getBank(ih.utiwake);
                    ih.utiwake = ib.bank.ToString();
                }
            }

            dr["memo"] = ih.memo;
            dr["money"] = ih.money;
            dr["komoku"] = ih.komoku;
            dr["utiwake"] = ih.utiwake;
            dr["price"] = ih.price;
            dr["quantity"] = ih.quantity;
            dr["tax"] = ih.tax;
            // mday records the day of last use. cnt treats null as 0 and adds one per save,
            // feeding the "cnt DESC" sort.
            dr["mday"] = DateTime.Today.ToOADate();

            if (dr["cnt"] == DBNull.Value)
                dr["cnt"] = 0;

            dr["cnt"] = (int)dr["cnt"] + 1;

            dr["kana"] = "";
            dr["LabelID"] = ih.LabelID;

            // The id returned by UpdateDataTable is written back to ih.hinmeiID.
            int newid = M10.m10d.UpdateDataTable(dt, "Hinmei");

            ih.hinmeiID = newid;
            return ih;
        }

        public void WriteHinmei(int kakei, int tax)
        {
            // The kakei row must exist, since Rows[0] is read directly. Its memo selects the
            // hinmei to refresh.
            DataRow dr = getKakeiTable(kakei).Rows[0];
            DataTable dt = GetHinmeiTable((string)dr["memo"]);
            // When no hinmei has that memo, nothing is written or invalidated. Otherwise only the
            // first match is updated from the kakei values.
            if (dt.Rows.Count != 0)
            {
                DataRow dr2 = dt.Rows[0];

                dr2["money"] = dr["money"];
                dr2["komoku"] = dr["komoku"];
                dr2["utiwake"] = dr["utiwake"];
                dr2["price"] = dr["price"];
                dr2["quantity"] = dr["quantity"];
                dr2["tax"] = tax;
                dr2["mday"] = DateTime.Today.ToOADate();

                if (dr2["cnt"] == DBNull.Value)
                    dr2["cnt"] = 0;

                dr2["cnt"] = (int)dr2["cnt"] + 1;

                M10.m10d.UpdateDataTable(dt, "Hinmei");

                //作業バッファのリストに今回の作業が属していたら、
                //リストキャッシュを壊す
                if ((int)dr["komoku"] == _HinmeiNameListKomoku
                    && (string)dr["utiwake"] == _HinmeiNameListUtiwake)
                    _HinmeiNameListKomoku = 0;
            }
        }

        public void DeleteHinmei(itemHinmei ih)
        {
            DBExec("DELETE * FROM hinmei WHERE ID=" + ih.hinmeiID.ToString());
            // Clears the name-list cache when the deleted item belongs to the cached komoku and
            // utiwake.
            if (ih.komoku == _HinmeiNameListKomoku && ih.utiwake == _HinmeiNameListUtiwake)
                _HinmeiNameListKomoku = 0;
        }

        public void DeleteHinmei(int hinmeiID)
        {
            // The row is read before deletion so its komoku and utiwake are still available for
            // the cache check.
            DataTable dt = GetHinmeiTable(hinmeiID);
            DBExec("DELETE * FROM hinmei WHERE ID=" + hinmeiID.ToString());
            //作業バッファのリストに今回の作業が属していたら、
            //リストキャッシュを壊す
            if (dt.Rows.Count > 0 && (int)dt.Rows[0]["komoku"] == _HinmeiNameListKomoku
                && (string)dt.Rows[0]["utiwake"] == _HinmeiNameListUtiwake)
                _HinmeiNameListKomoku = 0;
            dt.Dispose();
        }
        #endregion

        #region ラベル管理（表示項目）
        /// <summary>
        /// Renumbers labels of one target. dsprow runs globally through each parent followed by its
        /// children, while LabelPos restarts per level. For example, with A(a1,a2),B: A has dsprow
        /// 0 and pos 0, a1 1/0, a2 2/1, and B 3/1.
        /// </summary>
        public void RemapLabelPos(int LabelType)
        {
            int gDsprow = 0;
            int LabelPos = 0;
            bool mainchange = false;
            DataTable dt = GetLabelTable(LabelType, 0);
            foreach (DataRow dr in dt.Rows)
            {
                int dr_dsprow = -1;
                // A null dsprow is read as -1, so it always differs and gets assigned.
                if (dr["dsprow"] != DBNull.Value)
                    dr_dsprow = Convert.ToInt32(dr["dsprow"]);
                // Only a dsprow change marks the table for saving. A LabelPos change alone is not
                // written.
                if (dr_dsprow != gDsprow) 
                {
                    dr["dsprow"] = gDsprow;
                    mainchange = true;
                }
                dr["LabelPos"] = LabelPos;
                LabelPos++;
                gDsprow++;

                bool subchange = false;
                int LabelPosSub = 0;

                DataTable dt2 = GetLabelTable(-1, (int)dr["LabelID"]);

                foreach (DataRow dr2 in dt2.Rows)
                {
                    dr_dsprow = -1;
                    if (dr2["dsprow"] != DBNull.Value)
                        dr_dsprow = Convert.ToInt32(dr2["dsprow"]);
                    if (dr_dsprow != gDsprow)
                    {
                        dr2["dsprow"] = gDsprow;
                        subchange = true;
                    }

                    dr2["LabelPos"] = LabelPosSub;
                    LabelPosSub++;
                    gDsprow++;
                }
                // Each parent's children are saved as soon as they are renumbered; the top-level
                // table is saved once at the end.
                if (subchange)
                    UpdateDataTable(dt2, "Label");
            }
            if (mainchange)
                UpdateDataTable(dt, "Label");
        }
        #endregion

        #region 店舗
        public DataTable GetShopTable(int LabelID, string sortstyle = "", string findstr = "")
        {
            DataTable dt;
            string q = "1";

            // Label filtering works as in GetHinmeiTable: a top-level label also matches shops
            // carrying its child labels.
            if (LabelID > 0)
            {
                DataTable dt_lab = GetLabelTable(0, LabelID);
                string q2 = "shop.LabelID=" + LabelID.ToString();
                if (dt_lab.Rows.Count > 0 && (int)dt_lab.Rows[0]["Label2"] == 0)
                    q2 = "(" + q2 + " OR Label2=" + LabelID.ToString() + ")";
                q = q + " AND " + q2;
            }

            if (findstr != "")
                q = q + " AND (shop LIKE " + SafeSQLStr(findstr + "%") + ")";

            string[] sortkeys = new string[] { "Label.dsprow", "shop", "id", "cnt DESC", "iday DESC" };
            // getShopSort must return 0–4 to index sortkeys. The shop name is appended as a
            // tie-breaker.
            int s = getShopSort(sortstyle);
            q = q + " ORDER BY " + sortkeys[s] + ", shop";

            dt = GetTable("SELECT * FROM (shop LEFT JOIN Label ON shop.LabelID=Label.LabelID) WHERE " + q);

            // ラベル　なし
            if (LabelID < 0) { dt.NewRow(); }

            // Converts the stored serial day columns for the caller. WriteShopTable converts them
            // back before saving.
            ConvertDateColumn(dt);
            return dt;
        }

        public DataTable GetShopTable()
        {
            DataTable dt = GetTable("SELECT * FROM shop");
            ConvertDateColumn(dt);
            return dt;
        }

        public DataTable GetShopTable(string shopname)
        {
            DataTable dt = GetTable("SELECT * FROM shop WHERE shop=" + SafeSQLStr(shopname));
            ConvertDateColumn(dt);
            return dt;
        }

        public void DeleteShop(itemShop ishop)
        {
            // A shopid of 0 means the shop was never saved, so nothing is deleted.
            if (ishop.shopid != 0)
                DBExec("DELETE *  FROM shop WHERE ID=" + ishop.shopid.ToString());
        }


        //データテーブルを引数にした書き込み用
        public int WriteShopTable(DataTable dt)
        {
            ConvertOADateColumn(dt);
            return UpdateDataTable(dt, "shop");
        }

        public itemShop WriteShop(itemShop ishop)
        {
            // Same load-or-create pattern as WriteHinmei, but cnt is copied from the item rather
            // than incremented.
            DataTable dt = GetTable("SELECT * FROM shop WHERE ID=" + ishop.shopid.ToString());
            DataRow dr;

            if (dt.Rows.Count == 0)
            {
                dr = dt.NewRow();
                dt.Rows.Add(dr);
            }
            else
                dr = dt.Rows[0];

            dr["shop"] = ishop.shop;
            dr["iday"] = ishop.idate.ToOADate();
            dr["cnt"] = ishop.cnt;
            dr["kana"] = ishop.kana;
            dr["tax"] = ishop.tax;
            dr["LabelID"] = ishop.LabelID;

            // The value returned by UpdateDataTable becomes shopid, so a new shop's id flows back
            // to the caller.
            ishop.shopid = UpdateDataTable(dt, "shop");
            return ishop;
        }

        #endregion

        #region レシート履歴関連
        // レシート履歴
        public DataTable GetReceiptHistory()
        {

            // Lists receipt groups not yet attached to a kakei entry (kakei = 0), newest first by
            // their smallest row id.
            string q = "SELECT DISTINCTROW receipt.receiptno, receipt.iday, receipt.memo, receipt.shop, Min(receipt.ID) AS idmin "
                + "From receipt "
                + "GROUP BY receipt.receiptno, receipt.iday, receipt.memo, receipt.shop, receipt.kakei "
                + "Having (((receipt.kakei) = 0)) "
                + "ORDER BY Min(receipt.ID) DESC;";

            DataTable dt = null;
            try
            {
                dt = GetTable(q);
            }

            catch (Exception e)
            {
                // On an exception with this HResult, receipt rows whose receiptno has no kakei row
                // are deleted and the query is retried once. A second failure propagates, and any
                // other exception is wrapped.
                if (e.HResult == unchecked((int)0x80131500))
                {
                    DBExec("DELETE  DISTINCTROW  receipt.* FROM receipt LEFT JOIN kakei ON receipt.receiptno = kakei.receipt WHERE(((kakei.ID)Is Null));");
                    dt = GetTable(q);
                }
                else
                {
                    throw new Exception("ExecuteSql Error", e);
                }
            }

            // Converts the stored serial date column of the result for the caller.
            ConvertDateColumn(dt);

            return dt;
        }

        public string[] GetReceiptMemoList()
        {
            // Returns distinct non-empty memos of unattached receipts, sorted, skipping memos that
            // end in a space.
            string q = @"SELECT DISTINCTROW receipt.memo From receipt WHERE receipt.kakei=0 AND receipt.memo<>'' AND RIGHT(receipt.memo,1)<>' ' GROUP BY receipt.memo ORDER BY receipt.memo;";
            DataTable dt = GetTable(q);
            List<string> lst = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                lst.Add((string)dr["memo"]);
            }

            return lst.ToArray();
        }
        #endregion

        #region コード・マクロ履歴
        public DataTable GetMacro(int receiptno)
        {
            string q = @"SELECT * FROM macrok WHERE receiptno=" + receiptno.ToString();
            DataTable dt = GetTable(q);
            // bday is paired with bdate on read, and WriteMacro converts the same pair back.
            ConvertDateColumn(dt,"bday","bdate");
            return dt;
        }

        public void WriteMacro(DataTable dt)
        {
            ConvertOADateColumn(dt, "bday", "bdate");
            UpdateDataTable(dt, "macrok");
        }

        public void DeleteMacro(int receiptno)
        {
            DBExec("DELETE * FROM macrok WHERE receiptno=" + receiptno.ToString());
        }

        public DataTable GetMacroList(DateTime atdate)
        {
            // Summarises each macro by joining its receiptno to kakei.receipt. Only entries with
            // cday on or after atdate count. The inner joins drop entries whose komoku or bank has
            // no table row. subtotal sums money, and topcday and lastcday give the range.
            string q = @"SELECT komokuTBL.komokuname, komokuTBL.ctype, kakei.utiwake, kakei.memo, bankTBL.bankname2, macrok.receiptno, macrok.bday, macrok.price,macrok.stat, Sum(kakei.money) AS subtotal, max(kakei.cday) as lastcday, min(kakei.cday) as topcday  "
                + "FROM macrok INNER JOIN ((kakei INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku)  INNER JOIN bankTBL ON kakei.bank = bankTBL.bank) ON macrok.receiptno = kakei.receipt "
                + " Where kakei.cday >=" + atdate.ToOADate().ToString() + " "
                + "GROUP BY komokuTBL.komokuname, komokuTBL.ctype, kakei.utiwake, kakei.memo, bankTBL.bankname2, macrok.receiptno, macrok.bday, macrok.price, macrok.stat "
                +" ORDER BY bday";
            DataTable dt = GetTable(q);
            ConvertDateColumn(dt, "topcday", "topcdate");
            ConvertDateColumn(dt, "lastcday", "lastcdate");
            ConvertDateColumn(dt, "bday", "bdate");
            return dt;
        }
        #endregion

        #region 自動月額データ
        public DataTable GetMonAutoTable(int id)
        {
            string whereq = "";
            // A negative id returns every MonAuto2 row, ordered by cday then memo.
            if (id >= 0)
                whereq = " WHERE id=" + id.ToString();
            DataTable dt = GetTable("SELECT * FROM MonAuto2 " + whereq + " ORDER BY cday, memo");
            ConvertDateColumn(dt, "lday", "ldate");
            ConvertDateColumn(dt, "xday", "xdate");
            return dt;
        }

        public DataTable GetMonAutoTable(itemBank ib)
        {
            string q = "SELECT * FROM MonAuto2 WHERE bank=" + ib.bank.ToString();
            DataTable dt = GetTable(q);
            ConvertDateColumn(dt, "lday", "ldate");
            ConvertDateColumn(dt, "xday", "xdate");
            return dt;
        }

        public bool GetMonAutoExists(int komoku)
        {
            // TOP 1 is enough to tell whether any row uses the komoku; the bank overload works the
            // same way.
            DataTable dt = GetTable("SELECT TOP 1 * FROM MonAuto2 WHERE komoku=" + komoku.ToString());
            return (dt.Rows.Count > 0);
        }

        public bool GetMonAutoExists(itemBank ib)
        {
            DataTable dt = GetTable("SELECT TOP 1 * FROM MonAuto2 WHERE bank=" + ib.bank.ToString());
            return (dt.Rows.Count > 0);
        }

        public int WriteMonAutoTable(DataTable dt)
        {
            // Both date pairs are converted back to serial days before saving, mirroring
            // GetMonAutoTable.
            ConvertOADateColumn(dt, "lday", "ldate");
            ConvertOADateColumn(dt, "xday", "xdate");
            return UpdateDataTable(dt, "MonAuto2");
        }

        public void deleteMonAuto(int id)
        {
            DBExec("DELETE FROM MonAuto2 WHERE id=" + id.ToString());
        }
        #endregion
    }
}
