/*
 * Holds one komokuTBL row as plain fields and builds the SQL used to find rows. FromRowData copies
 * a DataRow into the fields and converts ctype from its stored number. The GetFindSQL overloads
 * return query text for all rows ordered by dsprow then dsprow2, for one komoku number, for one
 * name, or for one numeric column. A name passes through makesafestr, but a field name given to
 * the two-argument overload goes into the text unchanged.
 */
using System;
using Microsoft.VisualBasic;

namespace mom10
{
    public class itemKomoku
    {
        public int komoku;
        public string komokuname;
        public Ctype ctype;
        public int komoku2;
        public int dsprow;
        public int dsprow2;
        /// <summary>
        /// Stored as numbers in the ctype column. The SUB members jump to 8, 9 and 16, so casts
        /// from stored values depend on these exact numbers.
        /// </summary>
        public enum Ctype
        {
            ALL = -1,
            INCOME = 0,
            EXPENSE = 1,
            ACCOUT = 2, //口座残高
            ACCIN = 3, //口座の入金
            ACCEX = 4,
            CHARGE = 5, // チャージ
            SUBIN = 8, // 子 内訳なし 収入
            SUBOUT = 9, // 子 内訳なし 支出
            SUBMOVE = 16, // 子 内訳なし 口座間移動
        }
        public enum tidx { LabelID = 1 } // sssKomoku の列（費目名）

        public itemKomoku()
        {
            komoku = 0;
            komokuname = "";
            ctype = Ctype.ALL;
            dsprow = 0;
            dsprow2 = 0;
        }

        public itemKomoku(int komoku, string komokuname, Ctype ctype, int dsprow, int dsprow2)
        {
            this.komoku = komoku;
            this.komokuname = komokuname;
            this.ctype = ctype;
            komoku2 = 0;
            this.dsprow = dsprow;
            this.dsprow2 = dsprow2;
        }

        public itemKomoku(int komoku, int komoku2, string komokuname, Ctype ctype, int dsprow, int dsprow2)
        {
            this.komoku = komoku;
            this.komokuname = komokuname;
            this.ctype = ctype;
            this.komoku2 = komoku2;
            this.dsprow = dsprow;
            this.dsprow2 = dsprow2;
        }

        public override string ToString() { return komokuname; }

        /// <summary>
        /// Doubles each single quote and wraps the result in quotes: a'b becomes 'a''b', and null
        /// becomes ''.
        /// </summary>
        private string makesafestr(string s)
        {
            if (s == null) { s = ""; }
            return "'" + s.Replace("'", "''") + "'";
        }
        public string GetFindSQL()
        {
            return "SELECT * FROM komokuTBL ORDER BY dsprow,dsprow2";
        }
        public string GetFindSQL(int komoku)
        {
            return "SELECT * FROM komokuTBL WHERE komoku=" + komoku.ToString();
        }
        public string GetFindSQL(string komokuname2)
        {
            // The query compares the komokuname column with the given name.
            return "SELECT * FROM komokuTBL WHERE komokuname=" + makesafestr(komokuname2);
        }
        public string GetFindSQL(string fldname, int fldvalue)
        {
            return "SELECT * FROM komokuTBL WHERE " + fldname + "=" + fldvalue.ToString();
        }
        public void FromRowData(System.Data.DataRow dr)
        {
            // komoku and komoku2 are unboxed directly, so they need int columns without nulls. The
            // other numeric fields go through Convert.ToInt32, which accepts other number types.
            komoku = (int)(dr["komoku"]);
            komokuname = (string)(dr["komokuname"]);
            ctype = (Ctype)(Convert.ToInt32(dr["ctype"]));
            komoku2 = (int)(dr["komoku2"]);
            dsprow = Convert.ToInt32(dr["dsprow"]);
            dsprow2 = Convert.ToInt32(dr["dsprow2"]);
        }
    }
}
