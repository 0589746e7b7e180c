using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.Globalization;
using System.Text.Json;
using System.Linq;

namespace mom10 {
    public partial class M10data : IDisposable
    {
        /// <summary>
        /// Upserts one staged import: stamps modifyday, loads the row with this id, appends a blank
        /// row when none exists (for example for an item not yet stored), copies the item into it
        /// and saves. The id returned by UpdateDataTable is written back into the item and
        /// returned.
        /// </summary>
        public int WriteKakeiImport(itemKakeiImport ikimp)
        {
            ikimp.modifyday = DateTime.Now;
            DataTable dt = GetTable("SELECT * FROM kakeiimport WHERE ID=" + ikimp.id);
            if (dt.Rows.Count == 0)
            {
                dt.Rows.Add(dt.NewRow());
            }
            ikimp.Value2DataRow(dt.Rows[0]);
            ikimp.id = UpdateDataTable(dt, "kakeiimport", "");
            return ikimp.id;
        }

        /// <summary>
        /// Same upsert as the overload above, but it takes a kakei item and an explicit check
        /// value.
        /// </summary>
        public int WriteKakeiImport(itemKakei ik, int momcheck)
        {
            ik.modifyday = DateTime.Now;
            DataTable dt = GetTable("SELECT * FROM kakeiimport WHERE ID=" + ik.id);
            if (dt.Rows.Count == 0)
            {
                dt.Rows.Add(dt.NewRow());
            }
            ik.Value2DataRow(dt.Rows[0]);
            // This is assigned after Value2DataRow, so the momcheck argument is the value that
            // gets saved.
            dt.Rows[0]["momcheck"] = momcheck;
            ik.id = UpdateDataTable(dt, "kakeiimport", "");
            return ik.id;
        }

        /// <summary>
        /// Copies every kakeiimport row whose momcheck has bit 1 set into kakei with a single
        /// INSERT ... SELECT, and all copied rows share one new receipt number. For example,
        /// momcheck 3 gives 3 And 1 = 1 and the row is copied, while 2 gives 0 and it is skipped.
        /// </summary>
        public void WriteKakeiImport2Kakei(int id)
        {
            int receiptno = MakeReceiptNo();
            var strSQL = "INSERT INTO kakei ( iday, cday, komoku, utiwake, [money], [memo], bank, bank2, shop, appid, modifyday, price, quantity, comment, receipt, bank3 ) " +
             "SELECT iday, cday, komoku, utiwake, money, memo, bank, bank2, shop, appid, modifyday, price, quantity, comment, " + receiptno + " as receipt, bank3 FROM kakeiimport WHERE (momcheck And 1) <> 0";
            // The value DBExec returns is passed to CalcSubtotal as the kakei id from which
            // subtotals are recalculated.
            int kakeiid = (int)DBExec(strSQL);
            CalcSubtotal(kakeiid, 1, false);
        }

        /// <summary>
        /// Overwrites the whole momcheck field, so bit 1 of Checked decides whether
        /// WriteKakeiImport2Kakei picks the row up.
        /// </summary>
        public void WriteKakeiImportCheck(int id, int Checked)
        {
            DBExec("UPDATE kakeiImport SET momcheck=" + Checked + " WHERE id=" + id);
        }

        public void DeleteKakeiImport(int id)
        {
            DBExec("DELETE * FROM kakeiImport WHERE id=" + id);
        }

        public void DeleteKakeiImport(string fitid)
        {
            // The fitid string is passed through SafeSQLStr to form the literal, unlike the
            // numeric id overload.
            DBExec("DELETE * FROM kakeiImport WHERE fitid=" + SafeSQLStr(fitid));
        }


        /// <summary>
        /// Returns a new itemZanfix filled from the first row matched by the item's own find SQL
        /// for this day and bank. If nothing matches, the caller gets the fresh item unchanged.
        /// </summary>
        public itemZanfix getZanfix(DateTime cday, int bank)
        {
            var r = new itemZanfix();
            var mySQL0 = r.GetFindSQL(cday, bank);
            var dt = GetTable(mySQL0);
            if (dt.Rows.Count > 0)
            {
                r.FromRowData(dt.Rows[0]);
            }
            dt.Dispose();

            return r;
        }

        /// <summary>
        /// An id of 0 selects an insert, and the value DBExec returns becomes the new id. Any other
        /// id runs the update SQL. Either way EditChange is set to EditChangeFlag.all.
        /// </summary>
        public int WriteZanfix(itemZanfix iz)
        {
            if (iz.id == 0)
            {
                iz.id = (int)DBExec(iz.GetInsertSQL());
            }
            else
            {
                DBExec(iz.GetUpdateSQL());
            }
            EditChange = EditChangeFlag.all;
            return iz.id;
        }

        public DataTable GetOfxTable(int ofxid)
        {
            string myQ = "ofxid=" + ofxid;
            return GetOfxTableSub(myQ);
        }

        public DataTable GetOfxTable(string accid, string fitid)
        {
            string myQ = "accid=" + SafeSQLStr(accid) + " AND fitid=" + SafeSQLStr(fitid);
            return GetOfxTableSub(myQ);
        }

        /// <summary>
        /// Each condition is appended with a leading " AND ", and Substring(4) then strips the
        /// first " AND" so the clause starts cleanly. For example, with no org, no accid and no
        /// hiding, only " postday&gt;=#...# order by ..." remains. The postday condition is always
        /// added, so the string is never too short to cut. A blank accid also clears org, so org
        /// only filters together with an account.
        /// </summary>
        public DataTable GetOfxTable(string org, string accid, DateTime pdate, bool checkedUnvisible)
        {
            string myQ = "";
            if (accid == "") org = "";
            if (org != "") myQ = " AND org=" + SafeSQLStr(org);
            if (accid != "") myQ = myQ + " AND accid=" + SafeSQLStr(accid);
            // Hides rows whose momcheck is 2 or more, which are the values WriteOfxbankCheck can
            // store.
            if (checkedUnvisible) myQ += " AND momcheck<2";
            // The date is written with the invariant culture inside # delimiters. The ORDER BY
            // travels inside the same string that GetOfxTableSub places after WHERE.
            myQ = myQ + " AND postday>=#" + pdate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "# order by postday,fitid";
            myQ = myQ.Substring(4);
            return GetOfxTableSub(myQ);
        }

        /// <summary>
        /// Reshapes ofxbank rows into kakei-like column names: postday serves as both idate and
        /// cdate, amount becomes money, price is its absolute value and quantity is fixed at 1. For
        /// example, amount -1500 gives money -1500 and price 1500. The memo is hinmei when that is
        /// non-empty and aname otherwise. The LEFT JOIN keeps rows whose komoku has no komokuTBL
        /// entry.
        /// </summary>
        private DataTable GetOfxTableSub(string q)
        {
            DataTable dt = GetTable("SELECT " +
                "branchid, " +
                "ofxid as id, " +
                "postday as idate, " +
                "postday as cdate, " +
                "amount as [money], " +
                "ofxbank.komoku, " +
                "utiwake," +
                "abs(amount) as price," +
                "1 as quantity," +
                "iif(hinmei<>'', hinmei, aname) as [memo], " +
                "shop, " +
                "[memo] as comment, " +
                "ctype, " +
                "bank, " +
                "momcheck, " +
                "total, " +
                "fitid, " +
                "ofxid " +
                "FROM ofxbank " +
                "LEFT JOIN komokuTBL ON ofxbank.komoku=komokuTBL.komoku " +
                "WHERE " + q);
            return dt;
        }
        /// <summary>
        /// The same field list is used for both SELECT and GROUP BY, so it must hold only groupable
        /// columns. The table text is parenthesized so a subquery can be passed in.
        /// </summary>
        public DataTable GetTableGroup(string table, string fields, string WhereQ)
        {
            DataTable dt = GetTable("SELECT " + fields + " FROM (" + table + ") WHERE " + WhereQ +
                " GROUP BY " + fields);
            return dt;
        }
        /// <summary>
        /// Returns raw ofxbank rows for editing; WriteOfxbankTable saves such a table back.
        /// </summary>
        public DataTable GetOfxbankTable(string accid, string fitid)
        {
            string myQ = "accid=" + SafeSQLStr(accid) + " AND fitid=" + SafeSQLStr(fitid);
            return GetTable("SELECT * FROM ofxbank WHERE " + myQ);
        }

        public DataTable GetOfxbankTable(int ofxid)
        {
            string myQ = "ofxid=" + ofxid;
            return GetTable("SELECT * FROM ofxbank WHERE " + myQ);
        }

        public void WriteOfxbankTable(DataTable dt)
        {
            UpdateDataTable(dt, "ofxbank", "");
        }

        public void WriteOfxbankCheck(int ofxid, int stat)
        {
            DBExec("UPDATE ofxbank SET momcheck=" + stat + " WHERE ofxid=" + ofxid);
        }

        public void DeleteOfxbank(int id)
        {
            DBExec("DELETE * FROM ofxbank WHERE ofxid=" + id);
        }

        public void DeleteOfxbank(string fitid)
        {
            DBExec("DELETE * FROM ofxbank WHERE fitid=" + SafeSQLStr(fitid));
        }

        /// <summary>
        /// Chooses the Label filter from mode. With -1 it returns the children of label id
        /// (Label2=id). A positive mode returns top-level labels (Label2=0) of that target type,
        /// and id is ignored. Zero or any value below -1 returns the single label with LabelID=id.
        /// Results are always ordered by LabelPos.
        /// </summary>
        public DataTable GetLabelTable(int mode, int id)
        {
            DataTable dt;
            string q;
            if (mode == -1)
            {
                q = "Label2=" + id;
            }
            else if (mode > 0)
            {
                q = "Label2=0 AND LabelTarget=" + mode;
            }
            else
            {
                q = "LabelID=" + id;
            }
            dt = GetTable("SELECT * FROM Label WHERE " + q + " ORDER BY LabelPos");
            return dt;
        }

        /// <summary>
        /// Looks up top-level labels of one target type by name. GetLabelSubTable below does the
        /// same among the children of one parent.
        /// </summary>
        public DataTable GetLabelTable(int mode, string labelname)
        {
            DataTable dt = GetTable("SELECT * FROM Label WHERE Label2=0 AND LabelTarget=" + mode +
                                    " AND LabelName=" + SafeSQLStr(labelname) + " ORDER BY LabelPos");
            return dt;
        }

        public DataTable GetLabelSubTable(int id, string labelname)
        {
            DataTable dt = GetTable("SELECT * FROM Label WHERE Label2=" + id +
                                    " AND LabelName=" + SafeSQLStr(labelname) + " ORDER BY LabelPos");
            return dt;
        }

        public DataTable GetHinmeiTable(int ID)
        {
            DataTable dt = GetTable("SELECT * FROM hinmei WHERE ID=" + ID);
            return dt;
        }

        /// <summary>
        /// Starts the WHERE clause with "1" so every later condition can be appended as " AND ...".
        /// It works even when no filter applies.
        /// </summary>
        public DataTable GetHinmeiTable(int LabelID, int komoku, string findstr, string shop, string sortstyle,
            string utiwake = "")
        {
            DataTable dt;
            string sql = "1";
            string from = "(hinmei LEFT JOIN komokuTBL ON hinmei.komoku=komokuTBL.komoku) LEFT JOIN Label ON hinmei.LabelID = Label.LabelID";
            if (komoku == -1)
            {
                sql += " AND komokuTBL.ctype=1"; //収入のみ
            }
            else if (komoku != 0)
            {
                itemKomoku ik = getKomoku(komoku);
                if (ik.komoku2 == 0)
                {
                    sql = sql + " AND hinmei.komoku=" + komoku;
                    if (utiwake != "") sql = sql + " AND hinmei.utiwake=" + SafeSQLStr(utiwake);
                }
                else
                    sql = sql + " AND hinmei.komoku=" + ik.komoku2 + " AND hinmei.utiwake=" +
                          SafeSQLStr(ik.komokuname); //合算科目の場合は内訳条件を追加する
            }
            // For a label that is itself top-level (Label2=0), items tagged with any of its child
            // labels match too, because the joined Label row's Label2 points to the parent. A
            // child label matches only its own items.
            if (LabelID > 0)
            {
                DataTable dtl = GetLabelTable(0, LabelID);
                string myq = "hinmei.LabelID=" + LabelID;
                if (dtl.Rows.Count > 0)
                {
                    if ((int)dtl.Rows[0]["Label2"] == 0)
                        myq = "(" + myq + " OR Label2=" + LabelID + ")";
                }
                sql = sql + " AND " + myq;
            }
            // The inner join to kakei limits items to names that have been recorded with this
            // shop. The join can repeat rows, and DISTINCTROW in the final SELECT collapses them.
            if (shop != "")
            {
                from = "(" + from + ") INNER JOIN kakei ON hinmei.memo=kakei.memo ";
                sql = sql + " AND kakei.shop=" + SafeSQLStr(shop);
            }
            if (findstr != "")
            {
                // The search text matches anywhere in the name, because % wildcards are added on
                // both sides.
                sql = sql + " AND hinmei.memo LIKE " + SafeSQLStr("%" + findstr + "%");
            }
            // The index from getHinmeiSort must lie from 0 to 5 to address sortfield. Style 5
            // orders by komoku display row and then puts empty utiwake last, because IIF yields 1
            // for them. hinmei.memo is appended as the final tiebreaker.
            int so = getHinmeiSort(sortstyle);
            string[] sortfield = {"Label.dsprow", "hinmei.memo", "hinmei.id", "cnt DESC", "mday DESC", "komokuTBL.dsprow, IIF(hinmei.utiwake = '', 1, 0), hinmei.utiwake, Label.dsprow"};
            sql = sql + " ORDER BY " + sortfield[so] + ", hinmei.memo";
            dt = GetTable("SELECT DISTINCTROW  hinmei.*, komokuname FROM " + from + " WHERE " + sql);
            return dt;
        }

        /// <summary>
        /// Single-entry cache: a call with the same komoku and utiwake as the previous load returns
        /// a copy of the cached array, so callers cannot alter the cache.
        /// </summary>
        public string[] GetHinmeiNameList(int komoku, string utiwake)
        {
            if (komoku == _HinmeiNameListKomoku)
                if (utiwake == _HinmeiNameListUtiwake)
                {
                    return (string[])_HinmeiNameListCache.Clone();
                }
            // The keys are stored as passed, before any bank conversion below, so a repeat call
            // with the same raw arguments hits the cache.
            _HinmeiNameListKomoku = komoku;
            _HinmeiNameListUtiwake = utiwake;
            DataTable dt;
            // For the move and charge komoku the utiwake names a bank. A numeric string is kept as
            // is, and a bank name is replaced by that bank's number from getBank. For example,
            // "12" stays "12", while a name whose bank number is 3 becomes "3".
            if (komoku == getMoveKomoku() || komoku == getChargeKomoku())
            {
                int bank;
                if (int.TryParse(utiwake, out bank))
                {
                }
                else
                {
                    itemBank tmpBank = getBank(utiwake);
                    bank = tmpBank.bank;
                }

                utiwake = bank.ToString();
            }

            dt = GetHinmeiTable(0, komoku, "", "", "", utiwake);
            _HinmeiNameListCache = (from i in dt.AsEnumerable() select (string)i["memo"]).ToArray();
            dt.Dispose();
            return (string[])_HinmeiNameListCache.Clone();
        }

        public DataTable GetHinmeiTable(string hinmei)
        {
            DataTable dt = GetTable("SELECT DISTINCTROW hinmei.*, komokuTBL.komokuname FROM komokuTBL INNER JOIN hinmei ON komokuTBL.komoku = hinmei.komoku WHERE [memo]=" + SafeSQLStr(hinmei));
            return dt;
        }

        /// <summary>
        /// Upserts an item name by hinmeiID. When a new row is added, the name cache is reset if
        /// the komoku and utiwake of editIk equal the cached key.
        /// </summary>
        public itemHinmei WriteHinmei(itemHinmei ih)
        {
            DataTable dt;
            DataRow dr;
            dt = GetHinmeiTable(ih.hinmeiID);
            if (dt.Rows.Count == 0)
            {
                dr = dt.NewRow();
                dt.Rows.Add(dr);
                if (editIk.komoku == _HinmeiNameListKomoku && editIk.utiwake == _HinmeiNameListUtiwake)
                    _HinmeiNameListKomoku = 0;
            }
            else
                dr = dt.Rows[0];

            int hid;
            // As in GetHinmeiNameList, a non-numeric utiwake for the move or charge komoku is
            // replaced by the bank number. This also changes the caller's item.
            if (ih.komoku == _moveKomoku || ih.komoku == _chargeKomoku)
            {
                int intbank = -1;
                if (!int.TryParse(ih.utiwake, out intbank))
                {
                    itemBank tmpBank = getBank(ih.utiwake);
                    ih.utiwake = tmpBank.bank.ToString();
                }
            }

            dr["memo"] = ih.memo;
            dr["money"] = ih.money;
            dr["komoku"] = ih.komoku;
            dr["utiwake"] = ih.utiwake;
            dr["price"] = ih.price;
            dr["quantity"] = ih.quantity;
            dr["tax"] = ih.tax;
            // mday is stored as an OLE Automation date number, and cnt counts writes, with a null
            // count treated as 0 before adding 1.
            dr["mday"] = DateTime.Today.ToOADate();
            if (dr["cnt"] == DBNull.Value) dr["cnt"] = 0;
            dr["cnt"] = (int)dr["cnt"] + 1;
            dr["kana"] = "";
            dr["LabelID"] = ih.LabelID;
            // The saved id is copied back into the item so that a later write updates the same
            // row.
            hid = M10.m10d.UpdateDataTable(dt, "Hinmei");
            ih.hinmeiID = hid;
            return ih;

        }

        /// <summary>
        /// Refreshes the stored item name that matches a kakei record's memo, using that record's
        /// amounts, komoku and utiwake plus the given tax. The kakei row must exist because Rows[0]
        /// is read directly. If no item with that memo is found, nothing is written and the cache
        /// is left alone. Only the first matching item is updated.
        /// </summary>
        public void WriteHinmei(int kakei, int tax)
        {
            DataTable dt = getKakeiTable(kakei);
            DataRow dr = dt.Rows[0];
            dt = GetHinmeiTable((string)dr["memo"]);
            if (dt.Rows.Count == 0) return;
            DataRow drh = dt.Rows[0];
            drh["money"] = dr["money"];
            drh["komoku"] = dr["komoku"];
            drh["utiwake"] = dr["utiwake"];
            drh["price"] = dr["price"];
            drh["quantity"] = dr["quantity"];
            drh["tax"] = tax;
            drh["mday"] = DateTime.Today.ToOADate();
            if (drh["cnt"] == DBNull.Value) drh["cnt"] = 0;
            drh["cnt"] = (int)drh["cnt"] + 1;
            M10.m10d.UpdateDataTable(dt, "Hinmei");
            if ((int)dr["komoku"] == _HinmeiNameListKomoku && (string)dr["utiwake"] == _HinmeiNameListUtiwake)
                _HinmeiNameListKomoku = 0;
        }

        /// <summary>
        /// Deletes by id and resets the name cache when the item's komoku and utiwake equal the
        /// cached key.
        /// </summary>
        public void DeleteHinmei(itemHinmei ih)
        {
            DBExec("DELETE * FROM hinmei WHERE ID=" + ih.hinmeiID);
            if (ih.komoku == _HinmeiNameListKomoku && ih.utiwake == _HinmeiNameListUtiwake)
                _HinmeiNameListKomoku = 0;
        }

        public void DeleteHinmei(int hinmeiID)
        {
            // The row is read before the DELETE so its komoku and utiwake are still available for
            // the cache check afterwards.
            DataTable dt = GetHinmeiTable(hinmeiID);
            DBExec("DELETE * FROM hinmei WHERE ID=" + hinmeiID);
            if (dt.Rows.Count > 0)
            {
                if ((int)dt.Rows[0]["komoku"] == _HinmeiNameListKomoku && (string)dt.Rows[0]["utiwake"] == _HinmeiNameListUtiwake)
                    _HinmeiNameListKomoku = 0;
            }
            dt.Dispose();
        }

        /// <summary>
        /// Renumbers the labels of one target type. dsprow is a single running counter over the
        /// display order (a parent, then its children, then the next parent), while LabelPos
        /// restarts at 0 within each sibling group. For example, parent A with children a1 and a2
        /// followed by parent B gives dsprow A=0, a1=1, a2=2, B=3, with LabelPos A=0, B=1, a1=0,
        /// a2=1.
        /// </summary>
        public void RemapLabelPos(int LabelType)
        {
            int mode = LabelType;
            int Pos = 0;
            int Pos2 = 0;
            bool ChangedFlag = false;
            DataTable dt = GetLabelTable(mode, 0);
            foreach (DataRow dr in dt.Rows)
            {
                int dsprow = -1;
                // A null dsprow is read as -1, which never equals the counter, so such rows are
                // always renumbered.
                if (dr["dsprow"] != DBNull.Value) dsprow = Convert.ToInt32(dr["dsprow"]);
                if (dsprow != Pos)
                {
                    dr["dsprow"] = Pos;
                    ChangedFlag = true;
                }
                dr["LabelPos"] = Pos2;
                Pos2 += 1;
                Pos += 1;
                bool chld_ChangedFlag = false;
                int Pos22 = 0;
                DataTable dt2 = GetLabelTable(-1, (int)dr["LabelID"]);
                foreach (DataRow dr2 in dt2.Rows)
                {
                    dsprow = -1;
                    if (dr2["dsprow"] != DBNull.Value) dsprow = Convert.ToInt32(dr2["dsprow"]);
                    if (dsprow != Pos)
                    {
                        dr2["dsprow"] = Pos;
                        chld_ChangedFlag = true;
                    }
                    dr2["LabelPos"] = Pos22;
                    Pos22 += 1;
                    Pos += 1;
                }
                // Each table is written back only when at least one of its dsprow values was
                // changed.
                if (chld_ChangedFlag) UpdateDataTable(dt2, "Label");
            }
            if (ChangedFlag) UpdateDataTable(dt, "Label");
        }

        /// <summary>
        /// Uses the same label expansion and "1" base clause as GetHinmeiTable. The search text
        /// here is a prefix match (text%). The getShopSort index must address one of the five sort
        /// fields, and shop name is the final tiebreaker.
        /// </summary>
        public DataTable GetShopTable(int LabelID, string sortstyle = "", string findstr = "")
        {
            DataTable dt;
            string sql = "1";
            if (LabelID > 0)
            {
                DataTable dtl = GetLabelTable(0, LabelID);
                string myq = "shop.LabelID=" + LabelID;
                if (dtl.Rows.Count > 0)
                {
                    if ((int)dtl.Rows[0]["Label2"] == 0)
                        myq = "(" + myq + " OR Label2=" + LabelID + ")";
                }

                sql = sql + " AND " + myq;
            }
            if (findstr != "")
                sql = sql + " AND (shop LIKE " + SafeSQLStr(findstr + "%") + ")";
            string[] sortfield = {"Label.dsprow", "shop", "id", "cnt DESC", "iday DESC" };
            int so = getShopSort(sortstyle);
            sql = sql + " ORDER BY " + sortfield[so] + ", shop";
            dt = GetTable("SELECT * FROM (shop LEFT JOIN Label ON shop.LabelID=Label.LabelID) WHERE " + sql);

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
            // A shopid of 0 means the shop was never stored, so nothing is deleted.
            if (ishop.shopid != 0)
            {
                DBExec("DELETE *  FROM shop WHERE ID=" + ishop.shopid);
            }
        }

        public int WriteShopTable(DataTable dt)
        {
            // ConvertOADateColumn is the write-side counterpart applied before UpdateDataTable
            // throughout this file.
            ConvertOADateColumn(dt);
            int result = UpdateDataTable(dt, "shop");
            return result;
        }

        /// <summary>
        /// Upserts a shop by shopid. idate is stored as an OLE Automation number in iday, and the
        /// id returned by the save is written back into the item.
        /// </summary>
        public itemShop WriteShop(itemShop ishop)
        {
            DataTable dt;
            DataRow dr;
            dt = GetTable("SELECT * FROM shop WHERE ID=" + ishop.shopid);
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
            ishop.shopid = UpdateDataTable(dt, "shop");
            return ishop;
        }

        /// <summary>
        /// Lists receipt groups not linked to any kakei record (kakei=0), one row per receipt
        /// number, date, memo and shop. The newest group comes first, judged by its lowest receipt
        /// ID.
        /// </summary>
        public DataTable GetReceiptHistory()
        {
            string sql = "SELECT DISTINCTROW receipt.receiptno, receipt.iday, receipt.memo, receipt.shop, Min(receipt.ID) AS idmin " +
                         "From receipt " +
                         "GROUP BY receipt.receiptno, receipt.iday, receipt.memo, receipt.shop, receipt.kakei " +
                         "Having (((receipt.kakei) = 0)) " +
                         "ORDER BY Min(receipt.ID) DESC;";
            DataTable dt = null;
            try
            {
                dt = GetTable(sql);
            }
            catch (Exception ex)
            {
                // Only this HResult triggers the cleanup and a single retry. A failure on the
                // retry propagates unwrapped, while every other error is wrapped in a new
                // Exception.
                if (ex.HResult == -2146233088) //自動クリーンアップを行う
                {
                    // Removes receipt rows whose receipt number appears on no kakei record.
                    DBExec("DELETE  DISTINCTROW  receipt.* " + "FROM receipt " +
                           "LEFT JOIN kakei ON receipt.receiptno = kakei.receipt " + "WHERE(((kakei.ID)Is Null));");
                    dt = GetTable(sql);
                }
                else
                {
                    throw new Exception("ExecuteSql Error", ex);
                }
            }

            ConvertDateColumn(dt);
            return dt;
        }

        public string[] GetReceiptMemoList()
        {
            // Returns each non-empty memo of unlinked receipts once, in sorted order. Memos ending
            // in a space are left out.
            string sql = "SELECT DISTINCTROW receipt.memo From receipt WHERE receipt.kakei=0 AND receipt.memo<>'' AND RIGHT(receipt.memo,1)<>' ' GROUP BY receipt.memo ORDER BY receipt.memo;";
            var dt = GetTable(sql);
            var ar = new List<string>();
            foreach (DataRow r in dt.Rows)
            {
                ar.Add((string)r["memo"]);
            }
            return ar.ToArray();
        }

        public DataTable GetMacro(int receiptno)
        {
            string sql = "SELECT * FROM macrok WHERE receiptno=" + receiptno;
            DataTable dt = GetTable(sql);
            ConvertDateColumn(dt, "bday", "bdate");
            return dt;
        }

        public void WriteMacro(DataTable dt)
        {
            ConvertOADateColumn(dt, "bday", "bdate");
            UpdateDataTable(dt, "macrok");
        }

        public void DeleteMacro(int receiptno)
        {
            DBExec("DELETE * FROM macrok WHERE receiptno=" + receiptno);
        }

        /// <summary>
        /// Summarizes each macro's kakei records on or after atdate, joined through the receipt
        /// number. money is summed into subtotal, and the first and last cday are kept. The inner
        /// joins drop kakei rows whose komoku or bank has no table entry. The numeric day columns
        /// are then converted into date columns.
        /// </summary>
        public DataTable GetMacroList(DateTime atdate)
        {
            string sql ="SELECT komokuTBL.komokuname, komokuTBL.ctype, kakei.utiwake, kakei.memo, bankTBL.bankname2, macrok.receiptno, macrok.bday, macrok.price,macrok.stat, Sum(kakei.money) AS subtotal, max(kakei.cday) as lastcday, min(kakei.cday) as topcday " +
                        " FROM macrok INNER JOIN ((kakei INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku)  INNER JOIN bankTBL ON kakei.bank = bankTBL.bank) ON macrok.receiptno = kakei.receipt " +
                        " Where kakei.cday >=" + atdate.ToOADate().ToString() +
                        " GROUP BY komokuTBL.komokuname, komokuTBL.ctype, kakei.utiwake, kakei.memo, bankTBL.bankname2, macrok.receiptno, macrok.bday, macrok.price, macrok.stat " +
                        " ORDER BY bday";
            DataTable dt = GetTable(sql);
            ConvertDateColumn(dt, "topcday", "topcdate");
            ConvertDateColumn(dt, "lastcday", "lastcdate");
            ConvertDateColumn(dt, "bday", "bdate");
            return dt;
        }
        public DataTable GetMonAutoTable(int id)
        {
            string q = "";
            // A negative id returns every MonAuto2 row, while 0 or more selects one id.
            if (id >= 0) q = " WHERE id=" + id;
            DataTable dt = GetTable("SELECT * FROM MonAuto2 " + q + " ORDER BY cday, memo");
            ConvertDateColumn(dt, "lday", "ldate");
            ConvertDateColumn(dt, "xday", "xdate");
            return dt;
        }

        public DataTable GetMonAutoTable(itemBank ib)
        {
            string sql = "SELECT * FROM MonAuto2 WHERE bank=" + ib.bank;
            DataTable dt = GetTable(sql);
            ConvertDateColumn(dt, "lday", "ldate");
            ConvertDateColumn(dt, "xday", "xdate");
            return dt;
        }

        /// <summary>
        /// TOP 1 is enough here, because only the existence of a row matters.
        /// </summary>
        public bool GetMonAutoExists(int komoku)
        {
            DataTable dt = GetTable("SELECT TOP 1 * FROM MonAuto2 WHERE komoku=" + komoku);
            return dt.Rows.Count > 0;
        }

        public bool GetMonAutoExists(itemBank ib)
        {
            DataTable dt = GetTable("SELECT TOP 1 * FROM MonAuto2 WHERE bank=" + ib.bank);
            return dt.Rows.Count > 0;
        }

        public int WriteMonAutoTable(DataTable dt)
        {
            ConvertOADateColumn(dt, "lday", "ldate");
            ConvertOADateColumn(dt, "xday", "xdate");
            int id = UpdateDataTable(dt, "MonAuto2");
            return id;
        }

        public void deleteMonAuto(int id)
        {
            DBExec("DELETE FROM MonAuto2 WHERE id=" + id);
        }

        /// <summary>
        /// Posts every MonAuto2 entry whose xday is on or before today. It returns true when at
        /// least one was posted. lastf ends true if the last entry processed satisfied the
        /// final-month test below.
        /// </summary>
        public bool CheckMonAuto(out bool lastf)
        {
            bool r = false;
            string Mysql = "select * from monauto2 where xday<=";
            DataTable dt;
            DateTime T = DateTime.Today;
            dt = GetTable(Mysql + (T.ToOADate().ToString()) + " order by xday");
            lastf = false;
            if (dt.Rows.Count > 0)
            {
                ConvertDateColumn(dt, "lday", "ldate");
                r = true;
                foreach (DataRow dr in dt.Rows)
                {
                    string msg = "";
                    // Each due entry gets its own receipt number, so every posting forms a
                    // separate receipt.
                    int rno = MakeReceiptNo();
                    itemKakei ik = new itemKakei();
                    // The mday column supplies the day of month used for both the end date and the
                    // next date, and 0 means month end.
                    int tday = Convert.ToInt32(dr["mday"]);
                    var baseD = (DateTime)dr["cdate"];
                    ik.iday = baseD;
                    itemBank ib = getBank(Convert.ToInt32(dr["bank"]));
                    itemKomoku iik = getKomoku(Convert.ToInt32(dr["komoku"]));
                    // When bit 16 of mmode is set, getCalcDay computes the posting day. Otherwise
                    // a cash bank posts on the base date and any other bank goes through
                    // CheckHoliday.
                    if ((Convert.ToInt32(dr["mmode"]) & 16) != 0)
                        ik.cday = getCalcDay(baseD, ib, Convert.ToInt32(dr["komoku"]), dr["utiwake"].ToString(), 0);
                    else
                    {
                        if (ib.btype == itemBank.Btype.CASH)
                            ik.cday = baseD;
                        else
                        {
                            ik.cday = CheckHoliday(baseD, iik);
                        }
                    }
                    ik.komoku = iik.komoku;
                    ik.utiwake = dr["utiwake"].ToString();
                    ik.money = Convert.ToInt64(dr["Money"]);
                    ik.price = ik.money;
                    ik.quantity = 1;
                    ik.memo = dr["memo"].ToString();
                    ik.comment = dr["comment"].ToString();
                    ik.bank = ib.bank;
                    ik.bank2 = getCardBank(ik.bank, ik.cday);
                    ik.bank3 = 0;
                    // For ACCEX and CHARGE komoku the utiwake names the other bank. It is
                    // normalized to a bank number, and bank3 is taken from getCardBank when that
                    // bank's bank2 value is above 0.
                    if (iik.ctype == itemKomoku.Ctype.ACCEX
                        || iik.ctype == itemKomoku.Ctype.CHARGE)
                    {
                        int bnk = 0;
                        if (!int.TryParse(ik.utiwake, out bnk))
                        {
                            ib = M10.m10d.getBank(ik.utiwake);
                            if (ib.bank == 0)
                                ib = M10.m10d.getBank(ik.utiwake);
                            bnk = ib.bank;
                        }
                        ik.utiwake = bnk.ToString();
                        int nbk = (int)DBExec("SELECT bank2 FROM bankTBL WHERE bank=" + bnk);
                        if (nbk > 0)
                        {
                            ik.bank3 = M10.m10d.getCardBank(int.Parse(ik.utiwake), ik.cday);
                        }
                        // For a CHARGE with no card bank found, bank3 becomes the utiwake bank,
                        // unless that bank is GenkinNo, in which case it stays 0.
                        if (iik.ctype == itemKomoku.Ctype.CHARGE)
                        {
                            if (ik.bank3 == 0)
                            {
                                if (bnk == M10.m10d.GenkinNo)
                                    ik.bank3 = 0;
                                else
                                    ik.bank3 = int.Parse(ik.utiwake);
                            }
                        }
                    }
                    ik.shop = dr["shop"].ToString();
                    ik.modifyday = DateTime.Now;
                    ik.appid = itemKakei.AppID.AUTO;
                    ik.receipt = rno;
                    WriteKakei(ik);
                    CalcSubtotal(ik.id, 1, false);

                    var ldate = (DateTime)dr["ldate"];
                    // Moves ldate to the first of its month and then to day tday, or to month end
                    // when tday is 0. For example, an ldate on the 14th with tday 25 becomes the
                    // 25th of the same month.
                    ldate = ldate.AddDays(-ldate.Day + 1);
                    if (tday == 0)
                    {
                        T = ldate.AddDays(-ldate.Day + 1);
                        T = T.AddMonths(1);
                        ldate = T.AddDays(-1); //月末日
                    }
                    else
                        ldate = ldate.AddDays(-ldate.Day + tday);
                    msg += "日付：" + baseD.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "\n品名：" + ik.memo + "\n金額：" +
                            ik.money + "\n　を記入しました。\n";

                    if (ldate <= ik.cday) msg += "この設定は最終月の転記を終了しました。";
                    // Once the end date is on or before this posting's base date, the entry is
                    // finished and deleted.
                    if (ldate <= baseD)
                        deleteMonAuto(Convert.ToInt32(dr["id"]));
                    else
                    {
                        var udate = baseD;
                        // The next date is built from the first of the base month plus 1 +
                        // MonModeMonth[mmode & 15] months, using day tday. For month end, two
                        // months are added before stepping back a day. For example, with an offset
                        // of 0 and tday 25, a posting on the 25th is followed by the 25th of the
                        // next month.
                        if (tday == 0)
                        {
                            T = udate.AddDays(-udate.Day + 1);
                            T = T.AddMonths(2 + MonModeMonth[Convert.ToInt32(dr["mmode"]) & 15]);
                            udate = T.AddDays(-1); //月末日
                        }
                        else
                        {
                            T = udate.AddDays(-udate.Day + 1);
                            T = T.AddMonths(1 + MonModeMonth[Convert.ToInt32(dr["mmode"]) & 15]);
                            udate = T.AddDays(tday - 1);
                        }
                        if (ldate <= udate) lastf = true; //月末の次月の転記予定日以降で該当記録が存在しないなら、全ての実績を転記し終わった。
                        var udate2 = udate;
                        if (udate2 <= ldate)
                        {
                            var mytable = GetMonAutoTable(Convert.ToInt32(dr["id"]));
                            // xdate is set ahead of the new cdate by ml[tday column + 1] days, so
                            // that column must hold a value from -1 to 4. For example, a column
                            // value of 2 selects -1, making xdate the day before.
                            int[] ml = {-28, -7, -3, -1, 0, 1};
                            mytable.Rows[0]["cdate"] = udate2;
                            mytable.Rows[0]["xdate"] = udate2.AddDays(ml[Convert.ToInt32(dr["tday"]) + 1]);
                            WriteMonAutoTable(mytable);
                        }
                        else
                            deleteMonAuto(Convert.ToInt32(dr["id"]));
                    }

                    // One message is shown for each posted entry, after its row has been updated
                    // or deleted.
                    MsgBox(msg, MessageBoxButtons.OK, MessageBoxIcon.Information, SoundItem.Talk_転記したよ, MessageBoxDefaultButton.Button1);
                }
            }
            return r;
        }

        /// <summary>
        /// The extra condition q is appended as given after the memo test, so it must begin with a
        /// connector such as " AND".
        /// </summary>
        public DataTable GetBottomPriceOne(DateTime d, string Hinmei, string q)
        {
            string sql = "SELECT * FROM bottompriceone2 Where (iday>=" + d.ToOADate().ToString() + ") And (memo=" +
                         SafeSQLStr(Hinmei) + ") " + q + " ORDER BY iday";
            DataTable dt = GetTable(sql);
            ConvertDateColumn(dt);
            return dt;
        }

            /// <summary>
            /// Reads the last five years from the named source. If that fails, it creates the
            /// bottompricelist51 view and retries, and if that also fails it runs the view's SQL as
            /// an inline subquery. The query argument is not used in that last attempt, and an
            /// error there propagates. wheresql follows the closing parenthesis of the date test,
            /// so it must begin with " AND".
            /// </summary>
            public DataTable GetBottomPriceTable(string query, string wheresql)
        {
            DataTable dt = new DataTable();
            var sql = "SELECT * FROM " + query + " WHERE (iday>=" + DateTime.Today.AddYears(-5).ToOADate().ToString() + ")" + wheresql + " ORDER BY memo,iday";
            try
            {
                dt = GetTable(sql);
            }
            catch (Exception)
            {
                try
                {
                    CreateView("bottompricelist51", STR_bottompricelist51);
                    dt = GetTable(sql);
                }
                catch (Exception)
                {
                    sql = "SELECT * FROM (" + STR_bottompricelist51 + ") WHERE (iday>=" + DateTime.Today.AddYears(-5).ToOADate().ToString() + ")" + wheresql + " ORDER BY memo,iday";
                    dt = GetTable(sql);
                }
            }
            ConvertDateColumn(dt);
            return dt;
        }

        /// <summary>
        /// Finds kakei records matching the row's date, komoku name, utiwake, memo and shop plus
        /// q3p. It returns the comment of the most recently modified one, or an empty string when
        /// none match. The row must supply idate as a DateTime.
        /// </summary>
        public string GetBottomPriceComment(DataRow dr, string q3p)
        {
            string sql = "SELECT kakei.iday, komokuTBL.komokuname, kakei.utiwake, kakei.shop, kakei.memo, kakei.money, kakei.price, kakei.modifyday, kakei.comment FROM kakei INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku ";
            sql = sql + " WHERE iday=" + ((DateTime)dr["idate"]).ToOADate().ToString() + " and komokuname=" + SafeSQLStr((string)dr["komokuname"]) + " and utiwake=" + SafeSQLStr((string)dr["utiwake"]) + " and memo=" + SafeSQLStr((string)dr["memo"]) + " and shop=" + SafeSQLStr((string)dr["shop"]) + " and " + q3p;
            sql += " ORDER BY kakei.iday, kakei.modifyday DESC;";
            DataTable dt = GetTable(sql);
            string result = "";
            if (dt.Rows.Count > 0)
                result = (string)dt.Rows[0]["comment"];
            return result;
        }

        /// <summary>
        /// Returns each salary title once, the most recently added first (by highest id). find is
        /// used as a LIKE pattern as given, without added wildcards.
        /// </summary>
        public string[] GetSalaryTitle(string find="")
        {
            var sq = "";
            if (find != "")
                sq = " WHERE title like " + SafeSQLStr(find);
            var result = GetTableList("SELECT title From salary " + sq + " GROUP BY title Order By Max(salary.id) DESC;").ToArray();
            return result;
        }

        /// <summary>
        /// Shifts dsp for every row of the title at or after position r by the diff expression. For
        /// example, r 3 with "+1" moves 3 to 4 and 4 to 5, opening a slot at 3.
        /// </summary>
        public void UpdateSalaryDispPos(int r, string title, string diff="+1")
        {
            DBExec("UPDATE DISTINCTROW salary SET salary.dsp = [dsp]" + diff + " WHERE (((salary.dsp)>=" + r + ") and (title=" + SafeSQLStr(title) + "));");
        }
        /// <summary>
        /// Sets dsp to r2 for the rows of the title currently at r. Together with the shift
        /// overload above, this reorders rows.
        /// </summary>
        public void UpdateSalaryDispPos(int r, int r2, string title)
        {
            DBExec("UPDATE DISTINCTROW salary SET salary.dsp = " + r2 + " WHERE (((salary.dsp)=" + r + ") and (title=" + SafeSQLStr(title) + "));");
        }
        /// <summary>
        /// Removes the title's rows with ctype below 8, iday 0 and an empty memo.
        /// </summary>
        public void DeleteSalaryUnjustRow(string title)
        {
            DBExec("DELETE * FROM salary WHERE ctype<8 and iday=0 and title=" + SafeSQLStr(title) + " and memo=''");
        }
    }
}
