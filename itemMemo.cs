/*
 * Defines record classes that move rows between the database and the program: itemMemo, itemBank
 * for bankTBL, itemFelica for felicaTBL, and itemCalc for calc. Each loads itself from a DataRow,
 * except itemCalc. itemBank can also write itself back with MakeRowData, and itemFelica builds its
 * own insert, update and delete statements, quoting strings through makesafestr. itemBank does not
 * store its kind; CheckBtype derives it from bank2 and dsprow.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.VisualBasic;

namespace mom10
{
    public class itemMemo
    {
        public int memo;
        public int komoku;
        public string memoname;
        public int dsprow;
        public itemMemo()
        {
            memo = 0;
            komoku = 0;
            memoname = "";
            dsprow = 0;
        }

        public itemMemo(int memo, int komoku, string memoname, int dsprow)
        {
            this.memo = memo;
            this.komoku = komoku;
            this.memoname = memoname;
            this.dsprow = dsprow;
        }

        public override string ToString() { return memoname; }

        /// <summary>
        /// memo comes from the id2 column, and dsprow comes from the ID column.
        /// </summary>
        public void FromRowData(System.Data.DataRow dr)
        {
            memo = (int)(dr["id2"]);
            komoku = (int)(dr["komoku"]);
            memoname = (string)(dr["memoname"]);
            dsprow = (int)(dr["ID"]);
        }
    }
    public class itemBank
    {
        public int bank;
        public string bankname = "";
        public string bankname2 = "";
        public bool enable = true;
        public DateTime startday = new DateTime(1900, 1, 1);
        public string memo = "";
        public long startmoney = 0;
        public int bank2;
        public int cut;
        public int mon;
        public int calc;
        public int dsprow;
        public Btype btype;
        public itemBank() { }
        public itemBank(int bank)
        {
            this.bank = bank;
        }
        public itemBank(int bank, string bankname, string bankname2, bool enabled, Btype btype)
        {
            this.bank = bank;
            this.bankname = bankname;
            this.bankname2 = bankname2;
            this.enable = enabled;
            this.btype = btype;
        }


        /// <summary>
        /// Display and Value are aliases for bankname2 and bank, so either name reads or writes the
        /// same field.
        /// </summary>
        public string Display { get { return bankname2; } set { bankname2 = value; } }
        public int Value { get { return bank; } set { bank = value; } }

        public enum Btype : int
        {
            DUMMY = -1,
            CASH = 0,
            BANK = 1,
            EMONEY = 2,
            CARD = 3
        }

        public enum SelectBtype : int
        {
            ALL = 0,
            CASH = 1,
            BANK = 2,
            EMONEY = 4,
            CARD = 8,
            /// <summary>
            /// SUBTOTAL_DISP is 1|2|4 = 7, which covers every kind except CARD.
            /// </summary>
            SUBTOTAL_DISP = CASH | BANK | EMONEY // 小計表示の口座（002 では KOZA|KOZANAMI|CASH）
        }
        public enum tidx { Inday = 6 } // sssEmoney の列（種類）

        /// <summary>
        /// Later checks override earlier ones: bank2 below 0 gives CASH, bank2 of 0 gives BANK,
        /// dsprow of 1000 or more gives EMONEY, and bank2 above 0 gives CARD. Example: bank2 -1
        /// with dsprow 1005 ends as EMONEY; bank2 3 with dsprow 1005 ends as CARD.
        /// </summary>
        public void CheckBtype()
        {
            if (bank2 < 0) { btype = Btype.CASH; }
            if (bank2 == 0) { btype = Btype.BANK; }
            if (dsprow >= 1000) { btype = Btype.EMONEY; }
            if (bank2 > 0) { btype = Btype.CARD; }
        }
        public override string ToString() { return bankname2; }
        public string GetFindSQL(int bank)
        {
            return "SELECT * FROM bankTBL WHERE bank=" + bank.ToString();
        }
        /// <summary>
        /// startday and startmoney keep their defaults when the column is null. CheckBtype runs
        /// last, so btype matches the loaded bank2 and dsprow.
        /// </summary>
        public void FromRowData(System.Data.DataRow dr)
        {
            bank = (int)(dr["bank"]);
            bankname = (string)(dr["bankname"]);
            bankname2 = (string)(dr["bankname2"]);
            enable = (bool)(dr["enable"]);
            if ((dr["startday"] != System.DBNull.Value))
            {
                startday = DateTime.FromOADate(Convert.ToInt32(dr["startday"]));
            }
            if ((dr["startmoney"] != System.DBNull.Value))
            {
                startmoney = Convert.ToInt64(dr["startmoney"]);
            }
            bank2 = (int)(dr["bank2"]);
            memo = dr["memo"].ToString();
            cut = Convert.ToInt32(dr["cut"]);
            mon = Convert.ToInt32(dr["mon"]);
            calc = Convert.ToInt32(dr["calc"]);
            dsprow = Convert.ToInt32(dr["dsprow"]);
            CheckBtype();
        }
        /// <summary>
        /// btype is not written; FromRowData derives it again on the next load.
        /// </summary>
        public void MakeRowData(System.Data.DataRow dr)
        {
            dr["bank"] = bank;
            dr["bankname"] = bankname;
            dr["bankname2"] = bankname2;
            dr["enable"] = enable;
            dr["startday"] = startday.ToOADate();
            dr["memo"] = memo;
            dr["startmoney"] = startmoney;
            dr["bank2"] = bank2;
            dr["cut"] = cut;
            dr["mon"] = mon;
            dr["calc"] = calc;
            dr["dsprow"] = dsprow;
        }
    }

    public class itemFelica
    {
        public int felica;
        public int bank;
        public string accid = "";
        public string acctype = "";
        public itemFelica() { }
        private string makesafestr(string s)
        {
            if (s == null) { s = ""; }
            return "'" + s.Replace("'", "''") + "'";
        }
        public string GetFindSQL(int bank)
        {
            return "SELECT * FROM felicaTBL WHERE bank=" + bank.ToString();
        }
        /// <summary>
        /// felica is not part of the insert. GetUpdateSQL and GetDeleteSQL both pick the row by
        /// felica.
        /// </summary>
        public string GetInsertSQL()
        {
            StringBuilder SQL = new StringBuilder(256);
            SQL.Append("INSERT INTO felicaTBL (bank, accid, acctype)");
            SQL.Append(" VALUES (");
            SQL.Append(bank);
            SQL.Append(",");
            SQL.Append(makesafestr(accid));
            SQL.Append(",");
            SQL.Append(makesafestr(acctype));
            SQL.Append(")");
            return SQL.ToString();
        }
        public string GetUpdateSQL()
        {
            StringBuilder SQL = new StringBuilder(256);
            SQL.Append("UPDATE felicaTBL SET ");
            SQL.Append("bank=");
            SQL.Append(bank);
            SQL.Append(",");
            SQL.Append("accid=");
            SQL.Append(makesafestr(accid));
            SQL.Append(",");
            SQL.Append("acctype=");
            SQL.Append(makesafestr(acctype));
            SQL.Append(" WHERE felica=");
            SQL.Append(felica);
            return SQL.ToString();
        }
        public string GetDeleteSQL()
        {
            return "DELETE felicaTBL FROM felicaTBL WHERE felica=" + felica.ToString();
        }
        public void FromRowData(System.Data.DataRow dr)
        {
            felica = (int)(dr["felica"]);
            bank = (int)(dr["bank"]);
            accid = (string)(dr["accid"]);
            acctype = (string)(dr["acctype"]);
        }
    }
    public class itemCalc
    {
        public int dsprow;
        public DateTime cday;
        public long money;
        public int mmode;
        /// <summary>
        /// -1 and a DateTime of zero ticks mark fields that have not been set.
        /// </summary>
        public itemCalc()
        {
            dsprow = -1;
            cday = new DateTime(0);
            money = 0;
            mmode = -1;
        }

        /// <summary>
        /// Matches only mmode 0 rows, and compares cday as its OLE Automation day number, so the
        /// value must equal the stored number exactly.
        /// </summary>
        public string GetFindSQLMoney(int dsprow, DateTime cday)
        {
            return "SELECT [money] From calc WHERE dsprow=" + dsprow.ToString() + " AND cday=" + cday.ToOADate().ToString() + " AND mmode=0";
        }
    }
}
