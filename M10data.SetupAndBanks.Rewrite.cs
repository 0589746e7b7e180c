using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Linq;
using System.Drawing.Text;
using System.Text.Json;


namespace mom10
{
    public partial class M10data : IDisposable
    {

        /// <summary>
        /// Corrects the window's desktop bounds against the bounds of the screen that holds it.
        /// Width and height are cut to the screen size, a window with more than half its width off
        /// the left edge is moved to the screen's left edge, a top above the screen is moved down
        /// to the screen top, and a window starting past the right or bottom edge is pulled back so
        /// its far edge meets that edge. Each test reads the bounds captured before any change.
        /// Example: screen 0..1920, left -600, width 1000 gives -600+500 = -100 &lt; 0, so left
        /// becomes 0.
        /// </summary>
        public void CheckWinPos(Form a)
        {
            Rectangle s = Screen.GetBounds(a);
            Rectangle r = a.DesktopBounds;
            if (r.Width > s.Width) a.SetDesktopBounds(r.Left, r.Top, s.Width, r.Height);
            if (r.Height > s.Height) a.SetDesktopBounds(r.Left, r.Top, r.Width, s.Height);
            if (r.Left + a.Width / 2 < s.Left) a.SetDesktopBounds(s.Left, r.Top, r.Width, r.Height);
            if (r.Top < s.Top) a.SetDesktopBounds(r.Left, s.Top, r.Width, r.Height);
            if (r.Left > s.Left + s.Width) a.SetDesktopBounds(s.Left + s.Width - a.Width, r.Top, r.Width, r.Height);
            if (r.Top > s.Top + s.Height) a.SetDesktopBounds(r.Left, s.Top + s.Height - a.Height, r.Width, r.Height);
        }

        /// <summary>
        /// Reads the bounds that writeWinPos stored under the form name in the "Window" section, in
        /// the order left, top, width, height. With no entry it returns an all-zero rectangle,
        /// which callers can test for. int.Parse throws if the entry has fewer than four fields or
        /// a field is not an integer.
        /// </summary>
        public Rectangle getWinPos(string frmName)
        {
            string s;
            string[] ss;

            int[] n = new int[4];
            Rectangle a = new Rectangle(0, 0, 0, 0);
            s = getIniString("Window", frmName, "");
            if (s != "")
            {
                ss = s.Split(',');
                for (int i = 0; i < 4; i++) n[i] = int.Parse(ss[i]);
                a = new Rectangle(n[0], n[1], n[2], n[3]);
            }
            else
            {
            }
            return a;
        }

        public void writeWinPos(Form frm)
        {
            string s;
            // Bounds are saved only in the normal state, so a minimized or maximized window never
            // overwrites the restored position.
            if (frm.WindowState != FormWindowState.Normal) return;
            Rectangle a = frm.DesktopBounds;
            // Example: a form at 100,50 sized 800x600 is stored as "100,50,800,600", the layout
            // getWinPos parses.
            s = a.Left.ToString() + "," + a.Top.ToString() + "," + a.Width.ToString() + "," + a.Height.ToString();
            writeIniString("Window", frm.Name, s);
        }

        /// <summary>
        /// Returns the column widths stored under the grid name as floats. With no entry it returns
        /// the one-element array {-1} as a marker. A field that does not parse is left as 0, so
        /// "120,80.5,x" gives {120, 80.5, 0}.
        /// </summary>
        public float[] getColW(string ssName)
        {
            string s;
            string[] ss;

            float[] n = { -1 };
            s = getIniString("Window", ssName, "");
            if (s != "")
            {
                ss = s.Split(',');
                n = new float[ss.Length];
                for (int i = 0; i < ss.Length; i++) float.TryParse(ss[i], out n[i]);
            }
            else
            {
            }
            return n;
        }

        /// <summary>
        /// Joins the widths with commas under the "Window" section, in the format getColW reads
        /// back. The array must hold at least one element, because n1[0] is read before the loop.
        /// </summary>
        public void WriteColW(string ssName, int[] n1)
        {
            string s1;

            s1 = n1[0].ToString();
            for (int i = 1; i < n1.Length; i++)
            {
                s1 = s1 + "," + n1[i].ToString();
            }
            writeIniString("Window", ssName, s1);
        }

        /// <summary>
        /// Builds the category list for a selector from komokuTBL, grouped by ctype in the order 0,
        /// 2, 1, 3, 4, 5. Each group keeps the dsprow order of the query. Which groups appear
        /// depends on the mode flags and, for ctype 2 to 5, on how many bank2=0 accounts exist.
        /// </summary>
        public itemKomoku[] makeKomokuList(KomokuListMode mode)
        {
            ArrayList array = new ArrayList();
            DataTable dt;
            // bank2=0 rows are the bank and e-money accounts in getBankTable's grouping. Cash and
            // card accounts do not count here.
            int bankCnt = (int)DBExec("SELECT COUNT(1) FROM bankTBL WHERE bank2=0", 0);
            string sql = "komoku2=0";
            // With the UTIWAKE flag the filter becomes "1", which matches every row, so rows with
            // a nonzero komoku2 are listed as well.
            if ((mode & KomokuListMode.UTIWAKE) != 0) sql = "1";

            dt = GetTable("SELECT * FROM komokuTBL WHERE " + sql + " ORDER BY dsprow");

            if ((mode & KomokuListMode.INCOME) > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if ((int)dt.Rows[i]["ctype"] == 0)
                        array.Add(new itemKomoku((int)dt.Rows[i]["komoku"],
                                                (int)dt.Rows[i]["komoku2"],
                                                (string)dt.Rows[i]["komokuname"],
                                                (itemKomoku.Ctype)((int)dt.Rows[i]["ctype"]),
                                              Convert.ToInt32(dt.Rows[i]["dsprow"]),
                                              Convert.ToInt32(dt.Rows[i]["dsprow2"])));
                }
            }

            if ((mode & KomokuListMode.INCOMCASH) > 0)
            {
                // ctype 2 rows are offered only when at least one bank or e-money account exists.
                if (bankCnt >= 1)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if ((int)dt.Rows[i]["ctype"] == 2)
                            array.Add(new itemKomoku((int)dt.Rows[i]["komoku"],
                                                   (int)dt.Rows[i]["komoku2"],
                                                   (string)dt.Rows[i]["komokuname"],
                                                   (itemKomoku.Ctype)((int)dt.Rows[i]["ctype"]),
                                                      Convert.ToInt32(dt.Rows[i]["dsprow"]),
                                                      Convert.ToInt32(dt.Rows[i]["dsprow2"])));
                    }
                }
            }

            if ((mode & KomokuListMode.EXPENSE) > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (Convert.ToInt32(dt.Rows[i]["ctype"]) == 1)
                        array.Add(new itemKomoku((int)dt.Rows[i]["komoku"],
                                               (int)dt.Rows[i]["komoku2"],
                                               (string)dt.Rows[i]["komokuname"],
                                               (itemKomoku.Ctype)((int)dt.Rows[i]["ctype"]),
                                                      Convert.ToInt32(dt.Rows[i]["dsprow"]),
                                                      Convert.ToInt32(dt.Rows[i]["dsprow2"])));
                }
            }

            if ((mode & KomokuListMode.AVALABLE) > 0)
            {
                if (bankCnt >= 1)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (Convert.ToInt32(dt.Rows[i]["ctype"]) == 3)
                            array.Add(new itemKomoku((int)dt.Rows[i]["komoku"],
                                               (int)dt.Rows[i]["komoku2"],
                                               (string)dt.Rows[i]["komokuname"],
                                               (itemKomoku.Ctype)((int)dt.Rows[i]["ctype"]),
                                                      Convert.ToInt32(dt.Rows[i]["dsprow"]),
                                                      Convert.ToInt32(dt.Rows[i]["dsprow2"])));
                    }
                    // ctype 4 rows need at least two bank or e-money accounts. An example is a
                    // move between two accounts, which is meaningless with only one.
                    if (bankCnt >= 2)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (Convert.ToInt32(dt.Rows[i]["ctype"]) == 4)
                                array.Add(new itemKomoku((int)dt.Rows[i]["komoku"],
                                                   (int)dt.Rows[i]["komoku2"],
                                                   (string)dt.Rows[i]["komokuname"],
                                                   (itemKomoku.Ctype)((int)dt.Rows[i]["ctype"]),
                                                      Convert.ToInt32(dt.Rows[i]["dsprow"]),
                                                      Convert.ToInt32(dt.Rows[i]["dsprow2"])));
                        }
                    }
                    if (bankCnt >= 1)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (Convert.ToInt32(dt.Rows[i]["ctype"]) == 5)
                                array.Add(new itemKomoku((int)dt.Rows[i]["komoku"],
                                                   (int)dt.Rows[i]["komoku2"],
                                                   (string)dt.Rows[i]["komokuname"],
                                                   (itemKomoku.Ctype)((int)dt.Rows[i]["ctype"]),
                                                      Convert.ToInt32(dt.Rows[i]["dsprow"]),
                                                      Convert.ToInt32(dt.Rows[i]["dsprow2"])));
                        }
                    }
                }
            }
            // The items hold copies of the field values, so the table can be released before the
            // array is returned.
            dt.Dispose();
            return (itemKomoku[])array.ToArray(typeof(itemKomoku));

        }

        /// <summary>
        /// Lists the sub-items of one category in id order. Each item gets its 1-based position in
        /// that order as its last argument.
        /// </summary>
        public itemUtiwake[] makeUtiwakeList(long komoku)
        {
            DataTable dt;
            dt = GetTable("SELECT * FROM utiwake WHERE komoku=" + komoku.ToString() + " ORDER BY id");
            ArrayList array = new ArrayList();
            for (int i = 0; i < dt.Rows.Count; i++)
                array.Add(new itemUtiwake(Convert.ToInt32(dt.Rows[i]["ID2"]), //2023/12/19ID2が32ビット以上になると窓口が変わらない不具合が発生していた　
                    (int)dt.Rows[i]["komoku"],
                    (string)dt.Rows[i]["utiwakename"],
                    ((bool)dt.Rows[i]["calc"]), i + 1));

            return (itemUtiwake[])array.ToArray(typeof(itemUtiwake));
        }

        /// <summary>
        /// Returns a default itemBank, whose bank is 0, for a number of zero or less or one with no
        /// row. Callers such as GetFelica test bank == 0 to detect this.
        /// </summary>
        public itemBank getBank(int bank)
        {
            itemBank bk = new itemBank();
            if (bank <= 0) return bk;
            // Passing the number as onlybank makes getBankTable ignore the type flags and the
            // enabled filter.
            DataTable dt = this.getBankTable(itemBank.SelectBtype.ALL, false, bank);
            if (dt.Rows.Count > 0)
            {
                bk.FromRowData(dt.Rows[0]);
            }
            return bk;
        }

        /// <summary>
        /// Looks up an account by bankname2 and uses the first match in dsprow order.
        /// </summary>
        public itemBank getBank(string bankname2)
        {
            DataTable dt = getBankTable(bankname2);
            itemBank bk = new itemBank();
            if (dt.Rows.Count > 0)
            {
                bk.FromRowData(dt.Rows[0]);
            }
            else
            {
                // If there is no exact match and the name is longer than two characters and ends
                // with the suffix "から", the lookup is retried without it. Example: "ABCから" retries
                // as "ABC".
                if (bankname2.Length > 2)
                    if (bankname2.Substring(bankname2.Length - 2) == "から")
                    {
                        dt = getBankTable(bankname2.Substring(0, bankname2.Length - 2));
                        if (dt.Rows.Count > 0) bk.FromRowData(dt.Rows[0]);
                    }
            }
            return bk;
        }

        public DataTable getBankTable(string bankname2)
        {
            DataTable dt;
            // The name is passed through SafeSQLStr before it is placed in the SQL text.
            dt = GetTable("SELECT * FROM bankTBL WHERE bankname2=" + SafeSQLStr(bankname2) + " ORDER BY dsprow");
            return dt;
        }

        /// <summary>
        /// Same lookup and suffix retry as getBank(string), but it matches the bankname column
        /// instead of bankname2.
        /// </summary>
        public itemBank getBank0(string bankname2)
        {
            DataTable dt = getBankTable0(bankname2);
            itemBank bk = new itemBank();
            if (dt.Rows.Count > 0)
            {
                bk.FromRowData(dt.Rows[0]);
            }
            else
            {
                if (bankname2.Length > 2)
                    if (bankname2.Substring(bankname2.Length - 2) == "から")
                    {
                        dt = getBankTable0(bankname2.Substring(0, bankname2.Length - 2));
                        if (dt.Rows.Count > 0) bk.FromRowData(dt.Rows[0]);
                    }
            }
            return bk;
        }

        public DataTable getBankTable0(string bankname2)
        {
            DataTable dt;
            dt = GetTable("SELECT * FROM bankTBL WHERE bankname=" + SafeSQLStr(bankname2) + " ORDER BY dsprow");
            return dt;
        }

        /// <summary>
        /// Returns the accounts of the selected types as itemBank objects in getBankTable's group
        /// order. With Enabled true, disabled accounts are dropped after loading. With false, every
        /// row is kept.
        /// </summary>
        public itemBank[] getBankList(itemBank.SelectBtype mode, bool Enabled = false)
        {
            ArrayList array = new ArrayList();

            DataTable dt;
            dt = getBankTable(mode, 0, false);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                itemBank ib = new itemBank();
                ib.FromRowData(dt.Rows[i]);
                if ((Enabled && ib.enable) || !Enabled) array.Add(ib);
            }
            return (itemBank[])array.ToArray(typeof(itemBank));
        }

        public void CacheBankTable()
        {
            // Replaces the whole dBank cache with every bankTBL row. WriteBank calls this, so
            // later reads of the cache see the saved change.
            dBank = GetTable("SELECT * FROM bankTBL ORDER BY dsprow");
        }//銀行テーブルを一時退避

        public DataTable getBankTable(itemBank.SelectBtype mode, int onlybank = 0, bool EnabledOnly = false)
        {
            // Overload with onlybank before EnabledOnly, forwarded with the arguments reordered.
            return getBankTable(mode, EnabledOnly, onlybank);
        }


        /// <summary>
        /// Loads bankTBL rows filtered by type flags or by one account number, then returns them
        /// grouped as cash, bank, e-money and card. Each group keeps its dsprow order.
        /// </summary>
        public DataTable getBankTable(itemBank.SelectBtype mode, bool EnabledOnly, int onlybank = 0)
        {
            string slSQL = "";

            // A nonzero onlybank selects that one account and ignores both mode and EnabledOnly.
            if (onlybank != 0) slSQL = "WHERE bank =" + onlybank.ToString();
            else
            {
                if ((mode & itemBank.SelectBtype.CASH) > 0) slSQL = slSQL + " OR bank2<0" + "";
                if ((mode & itemBank.SelectBtype.BANK) > 0) slSQL = slSQL + " OR (bank2=0 AND dsprow<1000)" + "";
                if ((mode & itemBank.SelectBtype.EMONEY) > 0) slSQL = slSQL + " OR (bank2=0 AND dsprow>=1000)" + "";
                if ((mode & itemBank.SelectBtype.CARD) > 0) slSQL = slSQL + " OR (bank2>0)" + "";
                // Each flag adds a clause starting with " OR", and Substring(3) strips the first
                // one. Example: CASH|CARD builds " OR bank2<0 OR (bank2>0)", which becomes
                // "bank2<0 OR (bank2>0)". With EnabledOnly it becomes "WHERE (bank2<0 OR
                // (bank2>0)) AND enable<>0".
                if (slSQL != "") slSQL = slSQL.Substring(3);
                if (EnabledOnly)
                {
                    if (slSQL != "") slSQL = "(" + slSQL + ") AND enable<>0";
                    else slSQL = "enable<>0";
                }
                // With no flags and EnabledOnly false, no WHERE clause is added and every row is
                // returned.
                if (slSQL != "") slSQL = "WHERE " + slSQL;
            }

            DataTable dblist = GetTable("SELECT * FROM bankTBL " + slSQL + " ORDER BY dsprow");
            // Clone copies only the columns, giving an empty table to refill in group order.
            DataTable dt = dblist.Clone(); ;

            // Four passes reorder the rows: bank2<0 first, then bank2=0 with dsprow under 1000,
            // then bank2=0 from 1000 up, then bank2>0. LoadDataRow with true marks each row
            // Unchanged.
            for (int i = 0; i < dblist.Rows.Count; i++)
            {
                if ((int)dblist.Rows[i]["bank2"] < 0) dt.LoadDataRow(dblist.Rows[i].ItemArray, true);
            }
            for (int i = 0; i < dblist.Rows.Count; i++)
            {
                if ((int)dblist.Rows[i]["bank2"] == 0 && Convert.ToInt32(dblist.Rows[i]["dsprow"]) < 1000) dt.LoadDataRow(dblist.Rows[i].ItemArray, true);
            }
            for (int i = 0; i < dblist.Rows.Count; i++)
            {
                if ((int)dblist.Rows[i]["bank2"] == 0 && Convert.ToInt32(dblist.Rows[i]["dsprow"]) >= 1000) dt.LoadDataRow(dblist.Rows[i].ItemArray, true);
            }
            for (int i = 0; i < dblist.Rows.Count; i++)
            {
                if ((int)dblist.Rows[i]["bank2"] > 0) dt.LoadDataRow(dblist.Rows[i].ItemArray, true);
            }
            dblist.Dispose();
            return dt;
        }

        public void DeleteBank(itemBank ib)
        {
            // bank 0 is the number of a default itemBank, so there is nothing to delete.
            if (ib.bank == 0) return;
            DataTable dt = GetTable("SELECT * FROM bankTBL WHERE bank=" + ib.bank.ToString());
            // The row is checked first so that RemapBank runs only when a row was really removed.
            // RemapBank closes the gap left in that type's dsprow sequence.
            if (dt.Rows.Count > 0)
            {
                DBExec("DELETE * FROM bankTBL WHERE bank=" + ib.bank.ToString(), 0);
                RemapBank(ib.btype);
            }
        }

        /// <summary>
        /// Returns the account chosen as the default. It falls back to GenkinNo when no number is
        /// stored (-1) or when the stored account is missing or disabled. Example: a stored 7 whose
        /// account is disabled returns GenkinNo.
        /// </summary>
        public int GetInitBank()
        {
            int ib = (int)getDefNum("InitBank", -1);
            itemBank bk = getBank(ib);
            if (bk.enable != true) ib = -1;
            if (ib <= 0) ib = GenkinNo;
            return ib;
        }

        /// <summary>
        /// Renumbers the dsprow of one account type so it runs without gaps in its current order.
        /// Bank accounts and cash and card accounts start at 1, and e-money starts at 1001.
        /// Example: dsprow 1, 3, 4 becomes 1, 2, 3.
        /// </summary>
        public void RemapBank(itemBank.Btype btype)
        {
            //指定された種別の銀行口座を表示順で並べ直した時に昼間号が飛んでいる場合に詰める

            DataTable dTb;
            string seltype = "bank2=0 AND dsprow<1000";
            int no = 1;
            // Btype values with no case, such as BANK and ALL, keep the bank-account filter set
            // above.
            switch (btype)
            {
                case itemBank.Btype.CASH:
                    seltype = "bank2<0"; break;
                case itemBank.Btype.EMONEY:
                    seltype = "bank2=0 AND dsprow>1000";
                    no = 1001; break;
                case itemBank.Btype.CARD:
                    seltype = "bank2>0"; break;
            }
            dTb = GetTable("SELECT * FROM bankTBL WHERE " + seltype + " ORDER BY dsprow");
            bool changed = false;
            foreach (DataRow dr in dTb.Rows)
            {
                if (Convert.ToInt32(dr["dsprow"]) != no)//一致してるか調べる、入れ替われば番号も変化
                {
                    dr["dsprow"] = no;
                    changed = true;
                }
                no++;
            }
            // The table is written back only when at least one dsprow changed, so an ordered
            // sequence causes no update.
            if (changed) UpdateDataTable(dTb, "bankTBL");
        }

        /// <summary>
        /// Adds an account of the given type at position dsprow and returns it with the number
        /// assigned on save.
        /// </summary>
        public itemBank InsertBank(string bankname, string bankname2, itemBank.Btype btype, int dsprow)
        {
            //dsprowみより大きい行すべてを+1

            int bank2 = 0;
            string where1 = "bank2=0 AND dsprow<1000";
            // Card accounts are stored with bank2 = 1. Every other type keeps bank2 = 0, and types
            // without a case use the bank-account range.
            switch (btype)
            {
                case itemBank.Btype.EMONEY:
                    where1 = "bank2=0 AND dsprow>1000"; break;
                case itemBank.Btype.CARD:
                    where1 = "bank2>0"; bank2 = 1; break;
            }
            // Every row of the same type at or after the new position moves down one place,
            // leaving dsprow free for the new row.
            DBExec("UPDATE bankTBL SET dsprow=dsprow+1 WHERE " + where1 + " AND dsprow>=" + dsprow.ToString(), 0);

            // This query is used to get a table with bankTBL's columns, so that NewRow has the
            // right schema.
            DataTable dt = GetTable("SELECT * FROM bankTBL WHERE dsprow<0");
            DataRow ib = dt.NewRow();
            itemBank bi = new itemBank(0, bankname, bankname2, true, btype);
            bi.dsprow = dsprow;
            bi.bank2 = bank2;
            bi.dsprow = dsprow;
            bi.MakeRowData(ib);
            dt.Rows.Add(ib);
            // The value returned by UpdateDataTable is taken as the new account's number.
            bi.bank = UpdateDataTable(dt, "bankTBL");
            return bi;
        }
        /// <summary>
        /// Saves an account, updating its row if GetFindSQL finds one and adding a new row
        /// otherwise. It then flags that all edited data and balances must be refreshed, and
        /// reloads the account cache.
        /// </summary>
        public int WriteBank(itemBank iBank)
        {
            DataTable dt = GetTable(iBank.GetFindSQL(iBank.bank));
            DataRow dr;
            if (dt.Rows.Count == 0)
            {
                dr = dt.NewRow();
                dt.Rows.Add(dr);
            }
            else dr = dt.Rows[0];
            iBank.MakeRowData(dr);
            int err = UpdateDataTable(dt, "bankTBL");
            // For an account that already has a number, that number is returned instead of
            // UpdateDataTable's result.
            if (iBank.bank >= 1) err = iBank.bank;

            EditChange = EditChangeFlag.all;
            RecalcChange = true;
            CacheBankTable();
            //-1なら新規登録か保持された番号のまま
            return err;
        }


        /// <summary>
        /// Returns a default itemFelica when the account has no card link.
        /// </summary>
        public itemFelica GetFelica(int bank)//FeliCa
        {
            itemFelica fl = new itemFelica();
            DataTable dt = GetTable(fl.GetFindSQL(bank));
            if (dt.Rows.Count > 0) fl.FromRowData(dt.Rows[0]);
            return fl;
        }

        /// <summary>
        /// Looks up a card link by accid and returns a default itemFelica if none exists.
        /// </summary>
        public itemFelica GetFelica(string accid)//FeliCa
        {
            itemFelica fl = new itemFelica();
            DataTable dt = GetTable("SELECT * FROM FelicaTBL WHERE accid=" + SafeSQLStr(accid));
            if (dt.Rows.Count > 0)
            {

                itemBank bk = getBank(Convert.ToInt32(dt.Rows[0]["bank"]));
                // A link whose account no longer exists, including one stored with account 0, is
                // removed from FelicaTBL and ofxbank. Its default itemFelica is then returned.
                // QUICPay links are kept even without an account.
                if (bk.bank == 0 && (string)dt.Rows[0]["acctype"] != FeliCa.CardType.QUICPay.ToString())
                {
                    DBExec("DELETE * FROM FelicaTBL WHERE accid=" + SafeSQLStr(accid), 0);
                    DBExec("DELETE * FROM ofxbank WHERE accid=" + SafeSQLStr(accid), 0);
                }
                else
                    fl.FromRowData(dt.Rows[0]);
            }
            return fl;
        }

        /// <summary>
        /// Lists accounts with dsprow of 1000 or more, together with the linked card record if
        /// there is one. felicaid is null for accounts with no link. Only links of the given card
        /// type, or ones with an empty or null acctype, are matched.
        /// </summary>
        public DataTable GetFelicaBankTable(FeliCa.CardType cardType)//FeliCa
        {
            DataTable dt;
            dt = GetTable("SELECT bankTBL.*, felicaTBL.bank as felicaid " +
                          "FROM bankTBL LEFT JOIN felicaTBL " +
                          "ON felicaTBL.bank = bankTBL.bank " +
                          "WHERE dsprow>=1000 AND (acctype='" + cardType.ToString() + "' OR acctype='' OR (acctype is Null))");
            return dt;
        }

        /// <summary>
        /// A felica of 0 marks a link not yet saved, so it is inserted. Any other value updates the
        /// existing row. The result of DBExec, converted to int, is returned.
        /// </summary>
        public int WriteFelica(itemFelica iFelica)
        {
            string slSql;
            int err = iFelica.felica;
            if (iFelica.felica == 0)
            {
                slSql = iFelica.GetInsertSQL();
            }
            else
            {
                slSql = iFelica.GetUpdateSQL();
            }
            err = Convert.ToInt32(DBExec(slSql, iFelica.felica));
            return err;
        }

        public void DeleteFelica(itemFelica iFelica)
        {
            // Removes only the one link row with this felica key.
            DBExec("DELETE * FROM FelicaTBL WHERE felica=" + iFelica.felica.ToString(), 0);
        }

        /// <summary>
        /// Deletes the card account, which also renumbers the card dsprow sequence, and then its
        /// cardbank rows. If the card does not exist, DeleteBank does nothing but the cardbank
        /// delete still runs.
        /// </summary>
        public void DeleteCard(int card)
        {
            itemBank ib = getBank(card);
            DeleteBank(ib);
            DBExec("DELETE * FROM cardbank WHERE card=" + card.ToString(), 0);
        }

        public void DeleteCardBank(int cardbankid)
        {
            DBExec("DELETE * FROM cardbank WHERE id=" + cardbankid.ToString(), 0);
        }

        /// <summary>
        /// Totals card activity for dates in [sday, eday), compared as OLE Automation serial
        /// numbers. The multiplier ctype*2-1 makes ctype 0 rows count -money and ctype 1 rows count
        /// +money. Example: 1000 at ctype 1 adds 1000, and at ctype 0 subtracts 1000.
        /// </summary>
        public long getCardSubTotal(DateTime sday, DateTime eday)
        {//期間のクレジットカードを追加した時の最後の金額を取得する
            //カードで生じた金額を口座を追加した時の金額に追加する

            string slSQL = "SELECT Sum(kakei.money * (komokuTBL.ctype * 2 - 1)) AS subtotal From kakei left join komokuTBL on kakei.komoku=komokuTBL.komoku Where bank2>0 AND cday>=" + sday.ToOADate().ToString() + " AND cday<" + eday.ToOADate().ToString();
            DataTable dt = GetTable(slSQL);
            long subtotal = 0;
            if (dt.Rows.Count > 0) if (dt.Rows[0]["subtotal"] != DBNull.Value) subtotal = Convert.ToInt64(dt.Rows[0]["subtotal"]);

            // The first category with ctype 5 is used. Its rows whose utiwake, converted to a
            // number, names a card account are added unsigned. With no such category, only the
            // first sum is returned.
            dt = GetTable("SELECT komoku FROM komokuTBL WHERE ctype=5");
            if (dt.Rows.Count > 0)
            {
                int k1 = (int)dt.Rows[0][0];
                slSQL = "SELECT Sum(kakei.money ) AS subtotal From kakei inner join bankTBL on clng(kakei.utiwake)=bankTBL.bank Where komoku=" + k1.ToString() + " AND bankTBL.bank2>0 AND cday>=" + sday.ToOADate().ToString() + " AND cday<" + eday.ToOADate().ToString();
                dt = GetTable(slSQL);
                if (dt.Rows.Count > 0) if (dt.Rows[0]["subtotal"] != DBNull.Value) subtotal += Convert.ToInt64(dt.Rows[0]["subtotal"]);
            }
            dt.Dispose();
            return subtotal;
        }

        /// <summary>
        /// Returns one row per day with the signed sum for one account in [sday, eday], both ends
        /// included. The sign ((ctype mod 4)*2-1) gives -1 for ctype 0 and 4 and +1 for ctype 1 and
        /// 5. Rows count when they are posted to the account, or when they are ctype-5 rows whose
        /// utiwake is the account number as text.
        /// </summary>
        public DataTable getCardSubTotal(DateTime sday, DateTime eday, int bank)
        {//期間のクレジットカードを追加した時の最後の金額を取得する
            //カードで生じた金額を口座を追加した時の金額に追加する
            DataTable dt;
            string sCharg = "";

            dt = GetTable("SELECT komoku FROM komokuTBL WHERE ctype=5");
            if (dt.Rows.Count > 0)
            {
                int k1 = (int)dt.Rows[0][0];
                sCharg = " AND ((utiwake = '" + bank.ToString() + "' AND kakei.komoku = " + k1.ToString() + ") OR(bank = " + bank.ToString() + "))";
            }
            string slSQL = "SELECT kakei.cday, Sum(kakei.money * (((komokuTBL.ctype) mod 4) * 2 - 1)) AS subtotal From kakei left join komokuTBL on kakei.komoku=komokuTBL.komoku WHERE  cday>=" + sday.ToOADate().ToString() + " AND cday<=" + eday.ToOADate().ToString() + sCharg + " GROUP BY cday order by cday;";
            dt = GetTable(slSQL);
            return dt;
        }

        private void CacheMyHoliday()
        {
            // dMyHoliday is the cache read by CheckMyHoliday.
            dMyHoliday = GetTable("SELECT * FROM holiday");
        }//祝日テーブルを退避

        /// <summary>
        /// Reads the holiday rows from the database, not from the cache, so the table can be edited
        /// and passed to WriteMyHoliday.
        /// </summary>
        public DataTable GetMyHolidayTable()
        {
            DataTable dt = GetTable("SELECT * FROM holiday");
            return dt;
        }

        public void WriteMyHoliday(DataTable dt)
        {
            // The cache is reloaded after saving so CheckMyHoliday sees the new rules.
            UpdateDataTable(dt, "holiday");
            CacheMyHoliday();
        }

        public void DeleteMyHoliday(int id)
        {
            DBExec("DELETE * FROM holiday WHERE id=" + id.ToString(), 0);
        }

        /// <summary>
        /// Tests a date against the user's holiday rules. The cache is loaded on first use. Mode 1
        /// matches one exact date. Modes 0 and 3 apply the weekday rule only from fday to eday
        /// inclusive, and mode 2 applies it on every date. The first matching rule returns true.
        /// </summary>
        public Boolean CheckMyHoliday(DateTime d)
        {
            if (dMyHoliday == null) CacheMyHoliday();
            DateTime dd;
            int week;
            bool chk;
            //曜日番号を取得(日曜=0、月曜=1・・・・）
            week = (int)d.DayOfWeek;
            dd = d.AddDays(-d.Day + 1);

            foreach (DataRow dr in dMyHoliday.Rows)
            {
                chk = false;
                switch ((int)dr["Mode"])
                {
                    case 0:
                    case 3:
                        if ((DateTime)dr["fday"] <= d && d <= (DateTime)dr["eday"]) chk = true;
                        break;
                    case 1:
                        // An exact-date match returns at once, whatever atweek says. The
                        // comparison includes the time of day.
                        if ((DateTime)dr["fday"] == d) return true;
                        break;
                    case 2:
                        chk = true;
                        break;
                }
                if (chk)
                {
                    switch ((int)dr["atweek"])
                    {
                        case 0://毎日
                            return true;
                        case 1://毎週
                            if (week == (int)dr["weekno"]) return true;
                            break;
                        default://第n
                            // (d.Day-1)/7 is the zero-based week of the month, so atweek n (n >=
                            // 2) matches the n-th occurrence of that weekday. Example: atweek 3 on
                            // day 15 gives 14/7 = 2 = 3-1, the third such weekday.
                            if (((d.Day - 1) / 7) == ((int)dr["atweek"]) - 1 &&
                                week == (int)dr["weekno"])
                            {
                                return true;
                            }
                            break;
                    }
                }
            }
            return false;
        }






        /// <summary>
        /// Returns card lines grouped by receipt, with summed money, check state, shop and receipt
        /// memo. Without allmode it covers one card on one payment date, counting rows posted to
        /// the card or charge rows whose utiwake is the card number. With allmode it covers every
        /// card between the two cutoff dates, from cday's month to the next month.
        /// </summary>
        public DataTable getCardDetail(DateTime cday, int card, bool allmode)
        {
            DataTable dt;
            string query, where;

            int k1 = getChargeKomoku();
            if (!allmode)
            {
                where = "kakei.cday=" + cday.ToOADate().ToString() + " AND " +
                       "(kakei.bank=" + card.ToString() + " OR " +
                       "(kakei.komoku=" + k1.ToString() + " AND kakei.utiwake='" + card.ToString() + "'))";
            }
            else
            {
                DateTime dS = getCutday4mon(cday, false);
                DateTime dE = getCutday4mon(cday.AddMonths(1), false);
                where = "kakei.cday>=" + dS.ToOADate().ToString() + " AND kakei.cday<" + dE.ToOADate().ToString() + " AND " +
                     "(kakei.bank2>0 OR (bankTBL.bank2>0 AND kakei.komoku=" + k1.ToString() + "))";
            }
            // bank4 is utiwake as a number for rows with bank3 set, and 0 otherwise. It is grouped
            // on the same expression so each such split line stays separate.
            query = "SELECT kakei.iday, kakei.cday, Sum(kakei.money) AS subtotal, kakei.receipt, " +
                           "cardcheck.chk, kakei.bank, kakei.bank2, " +
                           " kakei.bank3,clng(iif(kakei.bank3,kakei.utiwake,0)) as bank4, " +
                           "cardcheck.dsprow, kakei.shop, receipt2.memo " +
                           "FROM ((kakei " +
                             "LEFT JOIN cardcheck ON cardcheck.receipt=kakei.receipt AND cardcheck.cday=kakei.cday) " +
                             " LEFT JOIN bankTBL ON kakei.utiwake=cstr(bankTBL.bank)) " +
                             "LEFT JOIN (select * FROM receipt WHERE receipt.kakei=0) as receipt2 ON kakei.receipt = receipt2.receiptno " +
                           " WHERE " + where + " " +
                           "GROUP BY kakei.iday, kakei.cday, kakei.receipt, " +
                           "cardcheck.chk, kakei.bank, kakei.bank2, kakei.bank3, iif(kakei.bank3,kakei.utiwake,0), cardcheck.dsprow, kakei.shop, receipt2.memo " +
                           " ORDER BY kakei.bank";//2020/8/30複合仕訳対応
            dt = GetTable(query);
            // Adds DateTime idate and cdate columns from the integer day columns for display.
            ConvertDateColumn(dt);
            return dt;
        }

        /// <summary>
        /// Sets the check state for one receipt on one date. It updates the existing row, or
        /// inserts one with dsprow 0. The update leaves dsprow as it was.
        /// </summary>
        public void setCardCheck(int rc, DateTime cday, int chk)
        {
            string query;
            DataTable dt = GetTable("SELECT * FROM cardcheck WHERE receipt=" + rc.ToString() + " AND cday=" + cday.ToOADate().ToString());
            if (dt.Rows.Count == 0)
                query = "INSERT INTO cardcheck ( chk, receipt, cday, dsprow ) VALUES (" + chk.ToString() + ", " + rc.ToString() + ", " + cday.ToOADate().ToString() + ", 0)";
            else
                query = "UPDATE cardcheck SET chk=" + chk.ToString() + "  WHERE receipt=" + rc.ToString() + " AND cday=" + cday.ToOADate().ToString();
            DBExec(query, 0);
        }

        /// <summary>
        /// Works out when an entry dated d settles. The date is first moved up to the account's
        /// start day. For ACCEX and CHARGE categories, the account comes from utiwake, read as an
        /// account number if numeric and as a bankname2 otherwise. ALL and e-money accounts return
        /// the date unchanged. Other types go through CheckHoliday, after the card schedule for
        /// cards.
        /// </summary>
        public DateTime getCalcDay(DateTime d, itemBank ib, int komoku, string utiwake, int mode = 0)
        {
            //カード支払日の計算
            itemKomoku ik = getKomoku(komoku);
            if (d < ib.startday) d = ib.startday;
            if (ik.ctype == itemKomoku.Ctype.ACCEX || ik.ctype == itemKomoku.Ctype.CHARGE)
            {
                int ub;
                if (int.TryParse(utiwake, out ub))
                {
                    ib = getBank(ub);
                }
                else
                {
                    ib = getBank(utiwake);
                }
                if (d < ib.startday) d = ib.startday;
            }
            if (ib.btype == itemBank.Btype.ALL || ib.btype == itemBank.Btype.EMONEY) return d;
            else
            {
                if (ib.btype == itemBank.Btype.CARD)
                {
                    //25セシタ 月＝26～翌25　清算上は 翌翌月に現金支払
                    DateTime d1, d2;
                    // Example with cut 25, calc 10, mon 1 and d = 27 Mar: 27 > 25 moves to 1 Apr,
                    // the closing day is 10 Apr, and with m0 = 0 the result is 10 May. If the
                    // result came before the entry date, one more month would be added.
                    if (mode == 0)
                    {
                        d1 = d;

                        if (d.Day > ib.cut)
                        {
                            d2 = d.AddDays(-d.Day + 1);
                            d = d2.AddMonths(1); //次月
                        }
                        // With calc 0, d.AddDays(-d.Day) gives the last day of the previous month.
                        // m0 = 1 makes up for that month.
                        d2 = d.AddDays(-d.Day + ib.calc); //締日
                        int m1 = ib.mon;
                        int m0;
                        if (ib.calc != 0) m0 = 0; else m0 = 1;
                        d = d2.AddMonths(m1 + m0);//m1+m0:締日当月で＋1月
                        if (d < d1) d = d.AddMonths(1);
                    }
                    else
                    {
                        // With mode not 0, the date is placed on the closing day of d's own month.
                        // For calc 0 it goes to the previous month, which the block below turns
                        // into that month's end.
                        if (ib.calc == 0)
                        {
                            d2 = new DateTime(d.Year, d.Month, 1);
                            d = d2.AddMonths(-1);
                        }
                        else d = new DateTime(d.Year, d.Month, ib.calc);
                    }

                    // calc 0 means payment at month end. The end is recomputed because AddMonths
                    // from a short month's end can land before the end of the target month.
                    // Example: 29 Feb plus 2 months is 29 Apr, which becomes 30 Apr.
                    if (ib.calc == 0)
                    {
                        d2 = d.AddDays(-d.Day + 1);
                        d2 = d2.AddMonths(1);//calc=0なら支払日は次の締日の月の末日
                        d = d2.AddDays(-1);
                    }

                }
                d = CheckHoliday(d, ik);
                return d;
            }
        }

        /// <summary>
        /// Moves a settlement date off bank closing days. Income moves earlier when _bankInholiday
        /// is set. Expense, ACCEX and CHARGE move later when _bankOutholiday is set. Other
        /// categories are not moved.
        /// </summary>
        public DateTime CheckHoliday(DateTime d, itemKomoku ik)
        {
            //計算された日付を金融機関休日に合わせて調整
            int i = 0;
            switch (ik.ctype)
            {
                case itemKomoku.Ctype.INCOME:
                    if (_bankInholiday) i = -1; break;
                case itemKomoku.Ctype.EXPENSE:
                case itemKomoku.Ctype.ACCEX:
                case itemKomoku.Ctype.CHARGE:
                    if (_bankOutholiday) i = +1; break;
                default:
                    i = 0; break;
            }
            if (i == 0) return d;//支払日には関係ないので帰る
            Holiday.HolidayInfo hd = Holiday.GetHoliday(d);
            // Month*100+day encodes the date, so 1231 is 31 Dec and 101 to 103 are 1 to 3 Jan.
            int mD = d.Month * 100 + d.Day;

            // The date is stepped one day at a time until it is not a named holiday, a weekend, 31
            // Dec or 1 to 3 Jan. Example: an outgoing date of 30 Dec goes past 31 Dec and 1 to 3
            // Jan, and on if those later days are weekends or holidays.
            while (true)
            {
                if (hd.name != "" || hd.week == DayOfWeek.Saturday || hd.week == DayOfWeek.Sunday ||
                    mD == 1231 || mD == 101 || mD == 102 || mD == 103)
                {
                    d = d.AddDays(i);
                    hd = Holiday.GetHoliday(d);
                    mD = d.Month * 100 + d.Day;
                    continue;
                }
                break;
            }
            return d;
        }

        /// <summary>
        /// Adds DateTime columns built from integer OLE Automation day numbers: idate from iday,
        /// cdate from cday, and optionally datecol from daycol. A null day becomes today's date. A
        /// column that already exists is left alone, so repeated calls do not overwrite edits. The
        /// (int) cast needs the day values stored as Int32. The method returns false in every case.
        /// </summary>
        public bool ConvertDateColumn(DataTable dt, string daycol = "", string datecol = "")
        {
            DateTime dd = DateTime.Today;
            bool err = false;
            if (dt.Columns.Contains("iday")) if (!dt.Columns.Contains("idate"))
                {
                    dt.Columns.Add(new DataColumn("idate", typeof(DateTime)));
                    foreach (DataRow dr in dt.Rows)
                    {
                        dr["idate"] = (dr["iday"] == DBNull.Value) ? dd : DateTime.FromOADate((int)dr["iday"]);
                    }
                }
            if (dt.Columns.Contains("cday")) if (!dt.Columns.Contains("cdate"))
                {
                    dt.Columns.Add(new DataColumn("cdate", typeof(DateTime)));
                    foreach (DataRow dr in dt.Rows)
                    {
                        dr["cdate"] = (dr["cday"] == DBNull.Value) ? dd : DateTime.FromOADate((int)dr["cday"]);
                    }
                }
            if (daycol != "")
                if (dt.Columns.Contains(daycol)) if (!dt.Columns.Contains(datecol))
                    {
                        dt.Columns.Add(new DataColumn(datecol, typeof(DateTime)));
                        foreach (DataRow dr in dt.Rows)
                        {
                            dr[datecol] = (dr[daycol] == DBNull.Value) ? dd : DateTime.FromOADate((int)dr[daycol]);
                        }
                    }
            return err;
        }

        public void ConvertOADateColumn(DataTable dt)
        {
            ConvertOADateColumn(dt, "", "");
        }

        /// <summary>
        /// Reverses ConvertDateColumn. The date part of each DateTime column is written back to its
        /// day column as a serial number, dropping the time, and the DateTime column is removed, so
        /// only the table's own columns remain.
        /// </summary>
        public void ConvertOADateColumn(DataTable dt, string daycol, string datecol)
        {
            if (dt.Columns.Contains("iday")) if (dt.Columns.Contains("idate")) { foreach (DataRow dr in dt.Rows) dr["iday"] = ((DateTime)dr["idate"]).Date.ToOADate(); dt.Columns.Remove("idate"); }
            if (dt.Columns.Contains("cday")) if (dt.Columns.Contains("cdate")) { foreach (DataRow dr in dt.Rows) dr["cday"] = ((DateTime)dr["cdate"]).Date.ToOADate(); dt.Columns.Remove("cdate"); }
            if (daycol != "")
                if (dt.Columns.Contains(datecol)) if (dt.Columns.Contains(datecol)) { foreach (DataRow dr in dt.Rows) dr[daycol] = ((DateTime)dr[datecol]).Date.ToOADate(); dt.Columns.Remove(datecol); }
        }

        /// <summary>
        /// Fills a new DataSet from a query on the shared connection. DataAdapter.Fill opens the
        /// connection if it is closed and closes it again afterwards.
        /// </summary>
        public DataSet GetDataSet(string selsql)
        {
            OleDbDataAdapter da = new OleDbDataAdapter(selsql, conn);
            DataSet ds1 = new DataSet();
            da.Fill(ds1);
            return ds1;
        }

        public void SetInitColor()
        {
            int h, s, v;
            // Only hue and saturation of ColorsetInit are passed on, and the value component is
            // dropped.
            M10.RGB2HSV(ColorsetInit, out h, out s, out v);
            MakeColorSet(h, s);
        }
    }
}
