/*
 * Stores and reads settings, window layout and account data for the program's database. Setup
 * values go in the SETUP table, and long values are split into 25-character pieces under the keys
 * key, key__1, key__2 and so on. Window bounds and column widths go through ini-style helpers.
 * Category lists, breakdown lists and account lists are built from komokuTBL, utiwake and bankTBL,
 * where accounts are grouped by bank2 and dsprow: bank2<0 is cash, bank2=0 with dsprow<1000 is a
 * bank account, bank2=0 with dsprow of 1000 or more is e-money, and bank2>0 is a card. WriteBank
 * refreshes the dBank cache, and the dMyHoliday cache is loaded on first use by CheckMyHoliday,
 * which, like getCalcDay's holiday shift, feeds the settlement-date calculation.
 */
using System;
using System.Collections;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Data.SqlTypes;
using System.Data.OleDb;


namespace mom10
{
    public partial class M10data:IDisposable
    {
        /// <summary>
        /// Reads a setting as a bool. "true"/"false" are parsed directly, otherwise an integer
        /// counts as true when non-zero, and any other text falls back to init. For example, "2"
        /// gives true and "abc" gives init.
        /// </summary>
        public bool GetDefBool(string key, bool init)
        {
            // The default is passed as "1" or "0", so a missing key comes back through the integer
            // path as init.
            string s = getDefStr(key, init ? "1" : "0");
            bool b;
            if (!bool.TryParse(s, out b))
            {
                int n;
                if (!int.TryParse(s, out n)) b = init;
                else b = n != 0;
            }
            return b;
        }
        /// <summary>
        /// Rebuilds a value stored in pieces by writeDef2. If the base key is missing, init is
        /// returned and no piece keys are read.
        /// </summary>
        public string getDefStr2(string key, string init)
        {
            string s;
            s = init;
            DataTable t;
            t = GetTable("SELECT [value] FROM SETUP WHERE item=" + SafeSQLStr(key));
            if (t.Rows.Count > 0)
            {
                s = (string)t.Rows[0]["value"];
                // An unnumbered key+"__" row, if present, is appended before the numbered pieces.
                t = GetTable("SELECT [value] FROM SETUP WHERE item=" + SafeSQLStr(key + "__"));
                if (t.Rows.Count > 0)
                {
                    s += (string)t.Rows[0]["value"];
                }
                int n;
                n = 0;
                // Pieces are read as key__1, key__2 and so on, stopping at the first number with
                // no row, so the pieces must be numbered without gaps from 1.
                do
                {
                    n++;
                    t = GetTable("SELECT [value] FROM SETUP WHERE item=" + SafeSQLStr(key + "__" + n.ToString()));
                    if (t.Rows.Count > 0)
                    {
                        s += (string)t.Rows[0]["value"];
                    }
                } while (t.Rows.Count > 0);
            }
            t.Dispose();
            return s;
        }

		/// <summary>
		/// Hands setData1Record the row filter for the key, an INSERT for a new row and the SET
		/// clause for an existing one.
		/// </summary>
		public void writeDef(string key, string v)
        {
            setData1Record("setup", "item=" + SafeSQLStr(key), "INSERT INTO setup (item,[value]) VALUES(" + SafeSQLStr(key) + "," + SafeSQLStr(v) + ")", "[value]=" + SafeSQLStr(v), "");
        }
        /// <summary>
        /// Splits v into 25-character pieces: the first goes under key and the rest under key__1,
        /// key__2 and so on. For example, a 60-character value puts characters 0-24 under key,
        /// 25-49 under key__1 and 50-59 under key__2, leaving n at 3.
        /// </summary>
        public void writeDef2(string key,string v)
        {
            string v1, v2;
            if (v.Length > 25)
            {
                v1 = v.Substring(0, 25);
                v2 = v.Substring(25);
            }
            else
            {
                v1 = v;
                v2 = "";
            }
            // The base key is always written, even for an empty v, so getDefStr2 finds the value.
            writeDef(key, v1);
            int n = 1;
            while (v2 != "")
            {
                if (v2.Length > 25)
                {
                    v1 = v2.Substring(0, 25);
                    v2 = v2.Substring(25);
                }
                else
                {
                    v1 = v2;
                    v2 = "";
                }
                writeDef(key + "__" + n.ToString(), v1);
                n++;
            }
            // Starting at the first unused number, removes pieces left behind by an earlier,
            // longer value until getDefStr returns "" for a number. For example, shrinking a value
            // from four pieces to two deletes key__2 and key__3.
            do
            {
                v1 = getDefStr(key + "__" + n.ToString(),"");
                if (v1 != "")
                {
                    DBExec("DELETE setup FROM setup WHERE item=" + SafeSQLStr(key + "__" + n.ToString()));
                }
                n++;
            } while (v1 != "");
        }
        /// <summary>
        /// Removes the base key, then numbered pieces from key__1 upward until one is found
        /// missing.
        /// </summary>
        public void deleteDef2(string key)
        {
            DBExec("DELETE setup FROM setup WHERE item=" + SafeSQLStr(key));
            string v1;
            int n = 1;
            do
            {
                v1 = getDefStr(key + "__" + n.ToString(), "");
                if (v1 != "")
                {
                    DBExec("DELETE setup FROM setup WHERE item=" + SafeSQLStr(key + "__" + n.ToString()));
                }
                n++;
            } while (v1 != "");
        }
        /// <summary>
        /// Column widths are kept in the Style section under cname_CW_col, so grid "g" column 3
        /// uses "g_CW_3"; 0 is returned when nothing is saved.
        /// </summary>
        public long getIniColWidth(string cname, int col)
        {
            return getIniNum("Style",cname + "_CW_" + col.ToString(),0);
        }
        public void writeIniColWidth(string cname, int col, long w)
        {
            writeIniNum("Style", cname + "_CW_" + col.ToString(), w);
        }
        /// <summary>
        /// Returns true when the caller should apply its own default layout: when nothing is saved
        /// (width 0), or when the saved top would put the form above the screen.
        /// </summary>
        public bool getWinPos(Form a)
        {
            Rectangle r = getWinPos(a.Name);
            // A saved negative top is tried first. If moving there puts the form above the
            // screen's top, the original Y is put back and the method returns at once.
            if (r.Top < 0)
            {
                a.StartPosition = FormStartPosition.Manual;
                int top = a.DesktopLocation.Y;
                a.SetDesktopLocation(a.DesktopLocation.X, r.Top);
                Rectangle scr = Screen.GetBounds(a);
                if (a.DesktopLocation.Y < scr.Top)
                {
                    a.SetDesktopLocation(a.DesktopLocation.X, top);
                    return true;
                }
            }
            if (r.Width != 0)
            {
                a.StartPosition = FormStartPosition.Manual;
                // Forms that cannot be resized keep their current size, so only the saved position
                // is restored.
                if (a.FormBorderStyle != FormBorderStyle.Sizable)
                {
                    r.Width = a.Width;
                    r.Height = a.Height;
                }
                a.SetDesktopBounds(r.Left, r.Top, r.Width, r.Height);
                // Restored bounds may come from a different screen setup, so they are pulled back
                // onto the current screen.
                CheckWinPos(a);
            }
            return r.Width == 0;
        }
        public void CheckWinPos(Form a)
        {
            
            // Every check compares against the bounds as left by any earlier adjustment. A form
            // may hang up to half its width off the left edge before it is pulled back.
            Rectangle scr = Screen.GetBounds(a);
            Rectangle r = a.DesktopBounds;
            if (r.Width > scr.Width) { a.SetDesktopBounds(r.Left, r.Top, scr.Width, r.Height); r = a.DesktopBounds; }
            if (r.Height > scr.Height) { a.SetDesktopBounds(r.Left, r.Top, r.Width, scr.Height); r = a.DesktopBounds; }
            // Example: on a screen starting at 0, a form 800 wide at left -500 gives -500+400 =
            // -100, so it snaps to left 0, while left -300 gives 100 and stays.
            if (r.Left + a.Width / 2 < scr.Left) { a.SetDesktopBounds(scr.Left, r.Top, r.Width, r.Height); r = a.DesktopBounds; }
            if (r.Top  < scr.Top) { a.SetDesktopBounds(r.Left, scr.Top , r.Width, r.Height); r = a.DesktopBounds; }
            // A form whose left edge lies past the screen's right edge is placed flush with that
            // edge: for a screen of width 1920 and a form of width 800, left 2000 becomes 1120.
            if (r.Left > scr.Left+scr.Width) { a.SetDesktopBounds(scr.Left + scr.Width-a.Width, r.Top, r.Width, r.Height); r = a.DesktopBounds; }
            if (r.Top > scr.Top + scr.Height) a.SetDesktopBounds(r.Left, scr.Top + scr.Height-a.Height, r.Width, r.Height);

        }
        /// <summary>
        /// Saved format is "left,top,width,height" in the Window section. When nothing is saved, an
        /// all-zero rectangle is returned, and its zero width is what getWinPos tests.
        /// </summary>
        public Rectangle getWinPos(string frmName)
        {
            string s0;
            string[] s=new string[4];
            int[] i=new int[4];
            Rectangle r = new Rectangle(0,0,0,0);
            s0 = getIniString("Window", frmName, "");
            if (s0 != "")
            {
                s=s0.Split(',');
                for (int t = 0; t < 4; t++)
                {
                    // int.Parse throws when a field is not an integer or fewer than four fields
                    // are stored.
                    i[t] = int.Parse(s[t]);
                }
                r=new Rectangle (i[0],i[1],i[2],i[3]);
            }
            return r;
        }
        public void writeWinPos(Form a)
        {
            // Only normal-state bounds are saved, so a maximized or minimized form never
            // overwrites the rectangle that getWinPos restores.
            if (a.WindowState != FormWindowState.Normal) return;
            string s;
            Rectangle r=a.DesktopBounds;
            s=r.Left.ToString() + "," + r.Top.ToString() + "," + r.Width.ToString() + "," + r.Height.ToString();
            writeIniString("Window", a.Name, s);
        }
        /// <summary>
        /// Returns {-1} when no widths are saved, otherwise one float per comma-separated item.
        /// </summary>
        public float[] getColW(string ssName)
        {
            string s;
            string[] t;
            float[] ret = new float[] { -1 };
            s = getIniString("Window", ssName, "");
            if (s != "")
            {
                t = s.Split(',');
                ret = new float[t.Length];
                for (int i = 0; i < t.Length; i++)
                {
                    // A failed parse leaves that entry at 0, so "100,abc,80" gives {100, 0, 80}.
                    float.TryParse(t[i],out ret[i]);

                }
            }
            return ret;
        }
        /// <summary>
        /// Widths share the Window section with form positions, so an ssName equal to a form's Name
        /// replaces that form's saved bounds.
        /// </summary>
        public void WriteColW(string ssName,int [] n1)
        {
            string s;
            int i;
            // n1 must hold at least one element, or this indexing throws.
            s= n1[0].ToString();
            for (i = 1; i < n1.Length; i++)
            {
                s = s + "," + n1[i].ToString();
            }
            writeIniString("Window", ssName, s);
        }

        /// <summary>
        /// Groups are appended in a fixed order: income, account withdrawal (ACCEX), expense, charge,
        /// account balance (ACCOUT), account deposit (ACCIN). Within a group, dsprow order is kept.
        /// Account groups appear only when at least one bank2=0 account exists, ACCOUT only when
        /// there are two or more.
        /// </summary>
        public itemKomoku[] makeKomokuList(KomokuListMode mode)
        {
            ArrayList kl = new ArrayList();
            DataTable dt;
            // Counts non-card, non-cash accounts (bank2=0). This count decides whether the
            // account-transfer groups are offered at all.
            int nbank = (int)DBExec("SELECT COUNT(1) FROM bankTBL WHERE bank2=0");
            string sql = "komoku2=0";
            // With the UTIWAKE flag, the filter becomes "1", which selects every category; without
            // it, only rows with komoku2=0 are read.
            if ((mode & KomokuListMode.UTIWAKE) != 0) sql = "1";
            dt = GetTable("SELECT * FROM komokuTBL WHERE " + sql + " ORDER BY dsprow");
            if ((mode & KomokuListMode.INCOME )!=0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if ((itemKomoku.Ctype)dt.Rows[i]["ctype"] == itemKomoku.Ctype.INCOME)
                    {
                        kl.Add(new itemKomoku((int)dt.Rows[i]["komoku"],
                            (int)dt.Rows[i]["komoku2"],
                            (string)dt.Rows[i]["komokuname"], (itemKomoku.Ctype)dt.Rows[i]["ctype"],
                            Convert.ToInt32 (dt.Rows[i]["dsprow"]),
                            Convert.ToInt32(dt.Rows[i]["dsprow2"])));
                    }
                }
            }
            // The BANK flag adds groups in two places: withdrawal between income and expense, and
            // charge, balance and deposit after expense.
            if ((mode & KomokuListMode.BANK) != 0)
            {
                if (nbank >= 1)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if ((itemKomoku.Ctype)dt.Rows[i]["ctype"] == itemKomoku.Ctype.ACCEX)
                        {
                            kl.Add(new itemKomoku((int)dt.Rows[i]["komoku"],
                                (int)dt.Rows[i]["komoku2"],
                                (string)dt.Rows[i]["komokuname"], (itemKomoku.Ctype)dt.Rows[i]["ctype"],
                                Convert.ToInt32(dt.Rows[i]["dsprow"]),
                                Convert.ToInt32(dt.Rows[i]["dsprow2"])));
                        }
                    }
                }
            }
            if ((mode & KomokuListMode.EXPENSE) != 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (Convert .ToInt32( dt.Rows[i]["ctype"]) == (int)itemKomoku.Ctype.EXPENSE)
                    {
                        kl.Add(new itemKomoku((int)dt.Rows[i]["komoku"],
                            (int)dt.Rows[i]["komoku2"], 
                            (string)dt.Rows[i]["komokuname"], (itemKomoku.Ctype)dt.Rows[i]["ctype"],
                            Convert.ToInt32(dt.Rows[i]["dsprow"]),
                            Convert.ToInt32(dt.Rows[i]["dsprow2"])));
                    }
                }
            }
            if ((mode & KomokuListMode.BANK) != 0)
            {
                if (nbank >= 1)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (Convert.ToInt32(dt.Rows[i]["ctype"]) == (int)itemKomoku.Ctype.CHARGE)
                        {
                            kl.Add(new itemKomoku((int)dt.Rows[i]["komoku"],
                                (int)dt.Rows[i]["komoku2"],
                                (string)dt.Rows[i]["komokuname"], (itemKomoku.Ctype)dt.Rows[i]["ctype"],
                                Convert.ToInt32(dt.Rows[i]["dsprow"]),
                                Convert.ToInt32(dt.Rows[i]["dsprow2"])));
                        }
                    }
                }
                // The balance group is added only with two or more accounts, since a move between
                // accounts needs at least two of them.
                if (nbank >= 2)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (Convert.ToInt32(dt.Rows[i]["ctype"]) == (int)itemKomoku.Ctype.ACCOUT)
                        {
                            kl.Add(new itemKomoku((int)dt.Rows[i]["komoku"],
                                (int)dt.Rows[i]["komoku2"],
                                (string)dt.Rows[i]["komokuname"], (itemKomoku.Ctype)dt.Rows[i]["ctype"],
                                Convert.ToInt32(dt.Rows[i]["dsprow"]),
                                Convert.ToInt32(dt.Rows[i]["dsprow2"])));
                        }
                    }
                }
                if (nbank >= 1)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (Convert.ToInt32(dt.Rows[i]["ctype"]) == (int)itemKomoku.Ctype.ACCIN)
                        {
                            kl.Add(new itemKomoku((int)dt.Rows[i]["komoku"],
                                (int)dt.Rows[i]["komoku2"],
                                (string)dt.Rows[i]["komokuname"], (itemKomoku.Ctype)dt.Rows[i]["ctype"],
                                Convert.ToInt32(dt.Rows[i]["dsprow"]),
                                Convert.ToInt32(dt.Rows[i]["dsprow2"])));
                        }
                    }
                }
            }
            dt.Dispose();
            return (itemKomoku[])kl.ToArray(typeof(itemKomoku));

        }
        /// <summary>
        /// Breakdowns for one category, ordered by id. The last constructor argument is the 1-based
        /// position in this list, not a stored column.
        /// </summary>
        public itemUtiwake[] makeUtiwakeList(long komoku)
        {
            DataTable dt;
            ArrayList ua = new ArrayList();
            dt = GetTable("SELECT * FROM utiwake WHERE komoku=" + komoku.ToString() +" ORDER BY id");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ua.Add(new itemUtiwake(Convert.ToInt32  (dt.Rows[i]["ID2"]),
                    ( int)dt.Rows[i]["komoku"],
                    (string)dt.Rows[i]["utiwakename"], (bool)dt.Rows[i]["calc"],i+1));
            }
            return (itemUtiwake[])ua.ToArray(typeof(itemUtiwake));
        }
      	
		/// <summary>
		/// Returns a default itemBank, whose bank stays 0, when the number is not positive or no
		/// row matches. Callers such as GetFelica test bank == 0 to detect a missing account.
		/// </summary>
		public itemBank getBank(int bank)
		{
            itemBank ib=new itemBank();
            if (bank <= 0) return ib;
            // Because onlybank is set, getBankTable filters by bank number alone, and the mode is
            // not used.
            DataTable dt = getBankTable(itemBank.SelectBtype.ALL, false, bank);
            if (dt.Rows.Count>0)
			{
				ib.FromRowData(dt.Rows[0]);
			}
			return ib;
		}
        /// <summary>
        /// Looks an account up by bankname2. If nothing matches and the name is longer than two
        /// characters and ends in "から", the lookup is retried with those two characters removed.
        /// </summary>
        public itemBank getBank(string bankname2)
        {
            DataTable dt;
            itemBank ib = new itemBank();
            dt = getBankTable(bankname2);
            if (dt.Rows.Count > 0)
            {
                ib.FromRowData(dt.Rows[0]);
            }
            else if (bankname2.Length>2 && bankname2.Substring(bankname2.Length-2)=="から")
            {
                dt = getBankTable(bankname2.Substring(0, bankname2.Length - 2));
                if (dt.Rows.Count > 0)
                {
                    ib.FromRowData(dt.Rows[0]);
                }            }
            return ib;
        }
        /// <summary>
        /// Exact match on bankname2; when several rows share the name, the first by dsprow is used
        /// by the callers.
        /// </summary>
        public DataTable getBankTable(string bankname2)
        {
            return GetTable("SELECT * FROM bankTBL WHERE bankname2=" + SafeSQLStr( bankname2) + " ORDER BY dsprow");
        }
        /// <summary>
        /// Same fallback as getBank(string), but matching the bankname column through
        /// getBankTable0.
        /// </summary>
        public itemBank getBank0(string bankname2)
        {
            DataTable dt;
            itemBank ib = new itemBank();
            dt = getBankTable0(bankname2);
            if (dt.Rows.Count > 0)
            {
                ib.FromRowData(dt.Rows[0]);
            }
            else if (bankname2.Length > 2 && bankname2.Substring(bankname2.Length - 2) == "から")
            {
                dt = getBankTable0(bankname2.Substring(0, bankname2.Length - 2));
                if (dt.Rows.Count > 0)
                {
                    ib.FromRowData(dt.Rows[0]);
                }
            }
            return ib;
        }
        public DataTable getBankTable0(string bankname2)
        {
            return GetTable("SELECT * FROM bankTBL WHERE bankname=" + SafeSQLStr( bankname2) + " ORDER BY dsprow");
        }
        /// <summary>
        /// Reads the whole group for mode, then, when Enabled is true, drops disabled accounts in
        /// memory. Order follows getBankTable's grouping.
        /// </summary>
        public itemBank[] getBankList(itemBank.SelectBtype mode,bool Enabled=false)
		{
            ArrayList bl = new ArrayList();
            DataTable dt = getBankTable(mode, 0, false);
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				itemBank ib = new itemBank();
				ib.FromRowData(dt.Rows[i]);
                if (!Enabled || (Enabled && ib.enable))
                {
                    bl.Add(ib);
                }
			}
            return (itemBank[])bl.ToArray(typeof(itemBank));
		}
     
        /// <summary>
        /// dBank holds every account ordered by dsprow, and WriteBank reloads it after each save.
        /// </summary>
        public void CacheBankTable()
        {
            dBank = GetTable("SELECT * FROM bankTBL ORDER BY dsprow");
        }
        /// <summary>
        /// This overload takes onlybank before EnabledOnly, so a call with (mode, int) lands here
        /// while (mode, bool) goes to the next overload.
        /// </summary>
        public DataTable getBankTable(itemBank.SelectBtype mode,int onlybank=0, bool EnabledOnly = false)
        {
            return getBankTable(mode,EnabledOnly,onlybank);
        }
        /// <summary>
        /// With onlybank set, only that account is returned, and mode and EnabledOnly are not used.
        /// Otherwise the groups selected in mode are OR-ed together, and a mode with no flags
        /// produces no WHERE clause, so every account is returned.
        /// </summary>
        public DataTable getBankTable(itemBank.SelectBtype mode,bool EnabledOnly,int onlybank=0)
		{
			string sql = "";
            if (onlybank != 0)
            {
                sql = "WHERE bank =" + onlybank.ToString();
            }
            else
            {
                if ((mode & itemBank.SelectBtype.CASH) > 0) sql += " OR bank2<0";
                if ((mode & itemBank.SelectBtype.BANK) > 0) sql += " OR (bank2=0 AND dsprow<1000)";
                if ((mode & itemBank.SelectBtype.EMONEY) > 0) sql += " OR (bank2=0 AND dsprow>=1000)";
                if ((mode & itemBank.SelectBtype.CARD) > 0) sql += " OR (bank2>0)";
                // Each clause starts with " OR", so dropping three characters removes the leading
                // one. For example, CASH|CARD gives " OR bank2<0 OR (bank2>0)", which becomes "
                // bank2<0 OR (bank2>0)".
                if (sql != "") sql = sql.Substring(3);
                // The OR list is wrapped in brackets so that "AND enable<>0" applies to all
                // groups, not just the last one.
                if (EnabledOnly)
                {
                    if (sql != "") sql = "(" + sql + ") AND enable<>0";
                    else sql = "enable<>0";
                }
                if (sql != "") sql = "WHERE " + sql;
            }
            DataTable dt0, dt;
            dt = GetTable("SELECT * FROM bankTBL " + sql + " ORDER BY dsprow");
            // Clone copies the columns only. The four passes below refill the table as cash, bank,
            // e-money and card, each group still in dsprow order.
            dt0 = dt.Clone();
            // LoadDataRow with true accepts each copied row, so the returned rows are marked
            // Unchanged.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if ((int)dt.Rows[i]["bank2"] < 0) dt0.LoadDataRow(dt.Rows[i].ItemArray, true);
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if ((int)dt.Rows[i]["bank2"] == 0 && Convert.ToInt32(dt.Rows[i]["dsprow"]) < 1000)
                    dt0.LoadDataRow(dt.Rows[i].ItemArray, true);
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if ((int)dt.Rows[i]["bank2"] == 0 && Convert.ToInt32(dt.Rows[i]["dsprow"]) >= 1000)
                    dt0.LoadDataRow(dt.Rows[i].ItemArray, true);
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if ((int)dt.Rows[i]["bank2"] >0 ) dt0.LoadDataRow(dt.Rows[i].ItemArray, true);
            }
            dt.Dispose();
            return dt0;
        }

        public void DeleteBank(itemBank ib)
        {
            // A bank number of 0 is what getBank returns for a missing account, so there is
            // nothing to delete.
            if (ib.bank == 0) return;
            if (GetTable("SELECT * FROM bankTBL WHERE bank=" + ib.bank.ToString()).Rows.Count > 0)
            {
                DBExec("DELETE * FROM bankTBL WHERE bank=" + ib.bank.ToString());
                // Closes the gap left in the deleted account's group by renumbering its dsprow
                // values.
                RemapBank(ib.btype);
            }
        }
        /// <summary>
        /// Uses the saved InitBank account when it is positive and getBank reports it enabled, and
        /// otherwise uses GenkinNo.
        /// </summary>
        public int GetInitBank()
        {
            int init = (int)getDefNum ("InitBank", -1);
            if (! getBank(init).enable) init = -1;
            if (init <= 0) init = GenkinNo;
            return init;

        }
        /// <summary>
        /// Renumbers dsprow within one group in its current order, starting from 1, or from 1001
        /// for e-money. For example, bank rows at 1, 3 and 4 become 1, 2 and 3. Any btype not
        /// listed in the switch is treated as the bank group.
        /// </summary>
        public void RemapBank(itemBank.Btype btype)
        {
            string sql = "bank2=0 AND dsprow<1000";
            int s = 1;
            switch (btype)
            {
                case itemBank.Btype.CASH:
                    sql = "bank2<0";break;
                case itemBank.Btype.EMONEY:
                    sql = "bank2=0 AND dsprow>1000";s = 1001;break;
                case itemBank.Btype.CARD:
                    sql = "bank2>0";break;
            }
            DataTable dt=GetTable("SELECT * FROM bankTBL WHERE "+sql +" ORDER BY dsprow");
            bool changed = false;
            foreach (DataRow r in dt.Rows)
            {
                if (Convert.ToInt32(r["dsprow"]) != s)
                {
                    r["dsprow"] = s;
                    changed = true;
                }
                s++;
            }
            // The table is written back only when at least one dsprow changed.
            if (changed) UpdateDataTable(dt, "bankTBL");
        }
        /// <summary>
        /// Opens a slot at dsprow within the account's group, then adds the new row. For example,
        /// inserting at 2 into a group at 1, 2 and 3 moves the existing rows to 1, 3 and 4 and
        /// gives the new row 2.
        /// </summary>
        public itemBank InsertBank(string bankname, string bankname2, itemBank.Btype btype,int dsprow)
        {
            int bank2;
            bank2 = 0;
            // Any btype other than EMONEY or CARD shifts the bank group, and bank2 is 1 only for
            // cards.
            string sql = "bank2=0 AND dsprow<1000";
            switch (btype)
            {
                case itemBank.Btype.EMONEY:
                    sql = "bank2=0 AND dsprow>1000";break;
                case itemBank.Btype.CARD:
                    sql = "bank2>0";bank2 = 1;break;
            }
            DBExec("UPDATE bankTBL SET dsprow=dsprow+1 WHERE " + sql + " AND dsprow>=" + dsprow.ToString());
            DataTable dt;
            // This query returns bankTBL's columns with no matching rows, giving an empty table in
            // which to build the new row.
            dt = GetTable("SELECT * FROM bankTBL WHERE dsprow<0");
            DataRow dr = dt.NewRow();
            itemBank ib = new itemBank(0, bankname, bankname2, true, btype);
            ib.dsprow = dsprow;
            ib.bank2 = bank2;
            ib.dsprow = dsprow;
            ib.MakeRowData(dr);
            dt.Rows.Add(dr);
            // The value UpdateDataTable returns is taken as the new account's bank number.
            ib.bank = UpdateDataTable(dt, "bankTBL");
            return ib;
        }
        /// <summary>
        /// Inserts when GetFindSQL finds no row for the bank number, otherwise updates that row.
        /// Afterwards it sets the change flags, so all views refresh and totals are recalculated,
        /// and reloads dBank.
        /// </summary>
        public int WriteBank(itemBank iBank)
        {
            DataTable dt;
            dt = GetTable(iBank.GetFindSQL(iBank.bank));
            DataRow dr;
            if (dt.Rows.Count == 0)
            {
                dr = dt.NewRow();
                dt.Rows.Add(dr);
            }
            else
            {
                dr = dt.Rows[0];
            }
            iBank.MakeRowData(dr);
            int ret;
            ret = UpdateDataTable(dt, "bankTBL");
            // For an existing account, its own number is returned instead of UpdateDataTable's
            // result.
            if (iBank.bank >= 1) ret = iBank.bank;
            EditChange = EditChangeFlag.all;
            RecalcChange = true;
            CacheBankTable();
            return ret;
        }


        /// <summary>
        /// Returns an empty itemFelica when no FeliCa row belongs to the account.
        /// </summary>
        public itemFelica GetFelica(int bank)
        {
            itemFelica iFelica;
            iFelica= new itemFelica();
            DataTable dt;
            dt=  GetTable(iFelica.GetFindSQL(bank));
            if (dt.Rows .Count > 0) iFelica.FromRowData(dt.Rows[0]);
            return iFelica;

        }
        #region Felica
        /// <summary>
        /// Looks up a FeliCa link by card id. If the linked account no longer exists and the card
        /// is not QUICPay, the link row and that card's ofxbank rows are deleted and an empty
        /// itemFelica is returned.
        /// </summary>
        public itemFelica GetFelica(string accid)
        {
            itemFelica iFelica;
            iFelica = new itemFelica();
            DataTable dt;
            dt = GetTable("SELECT * FROM FelicaTBL WHERE accid=" + SafeSQLStr(accid));
            if (dt.Rows.Count > 0)
            {
                bool removed = false;
                if (getBank(Convert.ToInt32(dt.Rows[0]["bank"])).bank == 0)
                {
                    // QUICPay links are kept even when their account is gone.
                    if ((string)dt.Rows[0]["acctype"] != FeliCa.CardType.QUICPay.ToString())
                    {
                        DBExec("DELETE * FROM FelicaTBL WHERE accid=" + SafeSQLStr(accid));
                        DBExec("DELETE * FROM ofxbank WHERE accid=" + SafeSQLStr(accid));
                        removed = true;
                    }
                }
                if (!removed) iFelica.FromRowData(dt.Rows[0]);
            }
            return iFelica ;

        }
        #endregion
        /// <summary>
        /// E-money accounts (dsprow of 1000 or more) with any FeliCa link. Accounts linked to
        /// another card type are left out, while unlinked accounts are included through the empty
        /// or null acctype test. felicaid is the linked bank number, or null.
        /// </summary>
        public DataTable GetFelicaBankTable(FeliCa.CardType cardType)
        {
            return GetTable("SELECT bankTBL.*, felicaTBL.bank as felicaid FROM bankTBL LEFT JOIN felicaTBL ON felicaTBL.bank = bankTBL.bank WHERE dsprow>=1000 AND (acctype='" + cardType.ToString() + "' OR acctype='' OR (acctype is Null))");

        }
        #region Felica

        /// <summary>
        /// A felica of 0 marks a new link, which is inserted; any other value updates that row. The
        /// result is whatever DBExec returns for the statement, converted to int.
        /// </summary>
        public int WriteFelica(itemFelica iFelica)
        {
            string sql;
            int ret=iFelica.felica;
            if (iFelica.felica == 0)
            {
                sql = iFelica.GetInsertSQL();
            }
            else
                sql = iFelica.GetUpdateSQL();
            ret = Convert.ToInt32(DBExec(sql, iFelica.felica));
            return ret;

        }
        public void DeleteFelica(itemFelica iFelica)
        {
            DBExec("DELETE * FROM FelicaTBL WHERE felica=" + iFelica.felica.ToString());
        }
        /// <summary>
        /// When the card does not exist, getBank returns bank 0 and DeleteBank does nothing, but
        /// the cardbank rows for that number are still removed.
        /// </summary>
        public void DeleteCard(int card)
        {
            itemBank ib = this.getBank(card);
            DeleteBank(ib);
            DBExec("DELETE * FROM cardbank WHERE card=" + card.ToString());
        }
        #endregion
        public void DeleteCardBank(int cardbankid)
        {
            DBExec("DELETE * FROM cardbank WHERE id=" + cardbankid.ToString());

        }
        /// <summary>
        /// Net card total for sday &lt;= cday &lt; eday, with dates compared as OLE Automation
        /// serial numbers. Each amount is multiplied by ctype*2-1, so ctype 0 counts as -1 and
        /// ctype 1 as +1.
        /// </summary>
        public Int64 getCardSubTotal(DateTime sday,DateTime eday)
        {
            string sql = "SELECT Sum(kakei.money * (komokuTBL.ctype * 2 - 1)) AS subtotal From kakei left join komokuTBL on kakei.komoku=komokuTBL.komoku Where bank2>0 AND cday>=" + sday.ToOADate().ToString() + " AND cday<" + eday.ToOADate().ToString();
            DataTable dt;
            dt = GetTable( sql);
            Int64 ret;
            ret = 0;
            // Sum returns NULL when no rows match, and then the total stays 0.
            if (dt.Rows.Count > 0 && dt.Rows[0]["subtotal"] != DBNull.Value) ret =Convert .ToInt64(dt.Rows[0]["subtotal"]);
            // Entries of the ctype-5 category are added when their utiwake text, taken as a
            // number, names a card account (bank2>0).
            dt=GetTable("SELECT komoku FROM komokuTBL WHERE ctype=5");
            if (dt.Rows.Count > 0)
            {
                int komoku= (int)dt.Rows[0][0];
                sql = "SELECT Sum(kakei.money ) AS subtotal From kakei inner join bankTBL on clng(kakei.utiwake)=bankTBL.bank Where komoku=" + komoku.ToString()  + " AND bankTBL.bank2>0 AND cday>=" + sday.ToOADate().ToString() + " AND cday<" + eday.ToOADate().ToString();
                dt = GetTable(sql);
                if (dt.Rows.Count > 0 && dt.Rows[0]["subtotal"] != DBNull.Value) ret += Convert.ToInt64(dt.Rows[0]["subtotal"]);
            }
             dt.Dispose();
            return ret;
        }
        /// <summary>
        /// Per-day totals for sday..eday, with both ends included. The factor (ctype mod 4)*2-1
        /// gives -1 for ctype 0 or 4 and +1 for ctype 1 or 5.
        /// </summary>
        public DataTable getCardSubTotal(DateTime sday, DateTime eday,int bank )
        {
            DataTable dt;
            string s0 = "";

            dt = GetTable("SELECT komoku FROM komokuTBL WHERE ctype=5");
            if (dt.Rows.Count > 0)
            {
                int komoku = (int)dt.Rows[0][0];
                // Keeps entries booked on the account plus ctype-5 entries whose utiwake names it.
                // When no ctype-5 category exists, s0 stays empty and no account filter is applied
                // at all.
                s0 = " AND ((utiwake = '" + bank .ToString() + "' AND kakei.komoku = " + komoku.ToString() + ") OR(bank = " + bank.ToString() + "))";
            }
                
            string sql ="SELECT kakei.cday, Sum(kakei.money * (((komokuTBL.ctype) mod 4) * 2 - 1)) AS subtotal From kakei left join komokuTBL on kakei.komoku=komokuTBL.komoku WHERE  cday>=" + sday.ToOADate().ToString() + " AND cday<=" + eday.ToOADate().ToString() +s0 + " GROUP BY cday order by cday;";
            dt = GetTable(sql);
            return dt;
        }
        #region holiday
        /// <summary>
        /// Fills the dMyHoliday cache read by CheckMyHoliday. WriteMyHoliday reloads it after
        /// saving.
        /// </summary>
        void CacheMyHoliday()
        {
            dMyHoliday = GetTable("SELECT * FROM holiday");
        }
        public DataTable GetMyHolidayTable()
        {
            return GetTable("SELECT * FROM holiday");
        }

        /// <summary>
        /// Saves the edited rows through UpdateDataTable, then reloads the cache so that
        /// CheckMyHoliday sees the changes.
        /// </summary>
        public void WriteMyHoliday(DataTable dt)
        {
            UpdateDataTable(dt,"holiday");
            CacheMyHoliday();
        }

        public void DeleteMyHoliday(int id)
        {
            DBExec("DELETE * FROM holiday WHERE id=" + id.ToString());
        }
        /// <summary>
        /// 収支ハイフン用の自分の休日かどうか
        /// </summary>
        /// <param name="d">年月データ</param>
        /// <returns>休日ならTRUE</returns>
        public bool CheckMyHoliday(DateTime d)
        {
            // The holiday table is loaded on first use.
            if (dMyHoliday == null) CacheMyHoliday();
            // DayOfWeek numbers Sunday as 0 through Saturday as 6, and weekno is compared on that
            // scale.
            int yobi=(int)d.DayOfWeek ;
            d.AddDays(-d.Day +1);
            // Mode 0 and 3 rows apply within fday..eday, mode 1 matches one exact date, and mode 2
            // always applies. An applicable row with atweek 0 makes the whole period a holiday,
            // atweek 1 matches only the weekday in weekno, and atweek n from 2 up matches that
            // weekday in the nth week of the month.
            foreach (DataRow r in dMyHoliday.Rows)
            {
                bool f = false;
                switch ((int)r["Mode"])
                {
                    case 0:case 3 :
                        if ((DateTime)r["fday"] <= d && d <= (DateTime)r["eday"]) f = true;
                        break;
                    case 1:
                        // An exact date match returns at once, whatever atweek holds; the
                        // comparison includes the time of day.
                        if ((DateTime)r["fday"] == d) return true;
                        break;
                    case 2:
                        f = true;break;
                }
                if (f)
                {
                    switch ((int)r["atweek"])
                    {
                        case 0:return true;
                        case 1://毎週
                            if (yobi == (int)r["weekno"]) return true;
                            break;
                        default:    // 第n週(atweek n)
                            // (Day-1)/7 gives 0 for days 1-7, 1 for days 8-14 and so on, so day 15
                            // gives 2 and matches atweek 3.
                            if ((d.Day-1) /7 == (int)r["atweek"]-1 && yobi == (int)r["weekno"]) return true;
                            break;
                    }
                }

            }

            return false;
        }
#endregion

        /// <summary>
        /// Card entries grouped and summed per receipt, with the card check state and receipt memo
        /// joined in.
        /// </summary>
        public DataTable getCardDetail(DateTime cday, int card,bool allmode)
        {
            DataTable dt;
            string sql2;
            int cshflw=getChargeKomoku();
            // For one day, keeps entries booked on the card plus charge-category entries whose
            // utiwake is this card's number.
            if (!allmode)
            {
                sql2 = "kakei.cday=" + cday.ToOADate().ToString() + " AND (kakei.bank="+card+ " OR (kakei.komoku="+cshflw +" AND kakei.utiwake='"+card.ToString()+"'))";
            }
            else
            {
                // Otherwise covers the billing month from this cut day up to next month's, keeping
                // every card entry and every charge entry whose utiwake account is a card.
                DateTime sday = getCutday4mon(cday,false);
                DateTime eday = getCutday4mon(cday.AddMonths(1), false);
                sql2 = "kakei.cday>=" + sday.ToOADate().ToString() + " AND kakei.cday<" + eday.ToOADate().ToString() + " AND (kakei.bank2>0 OR (bankTBL.bank2>0 AND kakei.komoku="+cshflw  +"))";

            }
            // bank4 is the utiwake taken as a number when bank3 is set, and 0 otherwise. The memo
            // comes only from receipt rows with kakei=0, and cardcheck is matched on both receipt
            // and cday.
            string sql="SELECT kakei.iday, kakei.cday, Sum(kakei.money) AS subtotal, kakei.receipt, cardcheck.chk, kakei.bank, kakei.bank2,  kakei.bank3,clng(iif(kakei.bank3,kakei.utiwake,0)) as bank4, cardcheck.dsprow, kakei.shop, receipt2.memo FROM ((kakei LEFT JOIN cardcheck ON cardcheck.receipt=kakei.receipt AND cardcheck.cday=kakei.cday)  LEFT JOIN bankTBL ON kakei.utiwake=cstr(bankTBL.bank)) LEFT JOIN (select * FROM receipt WHERE receipt.kakei=0) as receipt2 ON kakei.receipt = receipt2.receiptno  WHERE "+sql2 +" GROUP BY kakei.iday, kakei.cday, kakei.receipt, cardcheck.chk, kakei.bank, kakei.bank2, kakei.bank3, iif(kakei.bank3,kakei.utiwake,0), cardcheck.dsprow, kakei.shop, receipt2.memo  ORDER BY kakei.bank";
            dt = GetTable(sql );
            ConvertDateColumn(dt);
            
            return dt;
        }
        
        /// <summary>
        /// Inserts or updates the check state for a receipt on a day; new rows get dsprow 0.
        /// </summary>
        public void setCardCheck(int rc,DateTime cday,int chk)
        {
            string sql;
            if (GetTable("SELECT * FROM cardcheck WHERE receipt=" + rc.ToString() + " AND cday=" + cday.ToOADate().ToString()).Rows.Count == 0)
            {
                sql = "INSERT INTO cardcheck ( chk, receipt, cday, dsprow ) VALUES (" + chk.ToString() + ", " + rc.ToString() + ", " + cday.ToOADate().ToString() + ", 0)";
            }
            else
            {
                sql = "UPDATE cardcheck SET chk=" + chk.ToString() + "  WHERE receipt=" + rc.ToString() + " AND cday=" + cday.ToOADate().ToString();
            }
            DBExec(sql);
        }
        /// <summary>
        /// Works out the date an entry takes effect on its account. Dates before the account's
        /// startday are moved up to it, and cash and e-money return here with no holiday shift.
        /// </summary>
        public DateTime getCalcDay(DateTime d, itemBank ib, int komoku, string utiwake, int mode=0)
        {
            itemKomoku ik;
            ik= getKomoku(komoku);
            if (d < ib.startday) d = ib.startday;
            // For withdrawals and charges, the other side is the account named in utiwake, by
            // number if it parses and otherwise by bankname2. That account replaces ib, and its
            // startday also applies.
            if (ik.ctype == itemKomoku.Ctype.ACCEX || ik.ctype==itemKomoku.Ctype.CHARGE)
            {
                int n;
                if (int.TryParse(utiwake, out n))
                {
                    ib = getBank(n);
                }
                else
                {
                    ib = getBank(utiwake);
                }
                if (d < ib.startday) d = ib.startday;
            }
            if (ib.btype == itemBank.Btype.CASH || ib.btype == itemBank.Btype.EMONEY) return d;
            if (ib.btype == itemBank.Btype.CARD)
            {
                if (mode == 0)
                {
                    DateTime d1;
                    d1 = d;
                    // Mode 0: a purchase after the cut day moves to the 1st of next month. A calc
                    // of 0 then gives day 0, the last day of the previous month.
                    if (d.Day > ib.cut) { d = d.AddDays(-d.Day + 1); d = d.AddMonths(1); }
                    d = d.AddDays(-d.Day + ib.calc);
                    int n = ib.mon;
                    int n1;
                    if (ib.calc != 0) n1 = 0; else n1 = 1;
                    // Example with cut 15, calc 10 and mon 1: Mar 20 moves to Apr 1, then Apr 10,
                    // then May 10. With calc 0, n1 adds a month to make up for the step back to
                    // the prior month.
                    d = d.AddMonths(n + n1);
                    // A payment date may never fall before the purchase date.
                    if (d < d1) d = d.AddMonths(1);
                }
                else
                {
                    // Other modes: a calc of 0 uses the last day of the previous month, for
                    // example Mar 20 2023 giving Feb 28. A non-zero calc uses that day in the same
                    // month and throws if the month is shorter.
                    if (ib.calc == 0)
                    {
                        d = new DateTime(d.Year,d.Month,1) ;
                        d = d.AddMonths(-1);
                    }
                    else
                    {
                        d = new DateTime(d.Year, d.Month, ib.calc);
                    }
                }
                // With calc 0, the date is moved to the last day of its month: Apr 28 2023 becomes
                // Apr 30.
                if (ib.calc == 0)
                {
                    d = d.AddDays(-d.Day + 1);
                    d = d.AddMonths(1);
                    d = d.AddDays(-1);
                }
            }
            // Bank accounts keep the date unchanged apart from this holiday shift.
            d = CheckHoliday(d, ik);
            return d;

        }
        /// <summary>
        /// Moves a date off non-business days. Income moves earlier when _bankInholiday is set, and
        /// outgoing categories move later when _bankOutholiday is set; every other category is
        /// returned unchanged.
        /// </summary>
        public DateTime CheckHoliday(DateTime d,itemKomoku ik)
        {
            int n = 0;
            switch (ik.ctype)
            {
                case itemKomoku.Ctype.INCOME:
                    if (_bankInholiday) n = -1; break;
                case itemKomoku.Ctype.EXPENSE:case itemKomoku.Ctype.ACCEX:case itemKomoku.Ctype.CHARGE:
                    if (_bankOutholiday) n = 1; break;
                default:
                    n = 0; break;
            }
            if (n == 0) return d;
            Holiday.HolidayInfo hi;
           hi=Holiday.GetHoliday(d);
            int t;
            // Month and day are packed as month*100+day, so Dec 31 is 1231 and Jan 1 is 101.
            t = d.Month * 100 + d.Day;
            // Weekends, named holidays and Dec 31 to Jan 3 are skipped. For example, an outgoing
            // entry on Saturday Dec 30 2023 steps day by day to Thursday Jan 4 2024, unless
            // GetHoliday names that day too.
            while (hi.name != "" || hi.week == DayOfWeek.Saturday || hi.week == DayOfWeek.Sunday || t==1231 || t == 101 || t == 102 || t == 103)
            {
                d = d.AddDays (n );
                hi = Holiday.GetHoliday(d);
                t = d.Month * 100 + d.Day;
            }
            
            return d;

        }

    }
}
