/*
 * Represents one utiwakeTBL row: GetFindSQL builds the query for every row of one category, and
 * FromRowData fills the fields from each returned DataRow.
 */
using System;
using Microsoft.VisualBasic;


namespace mom10
{
    /// <summary>
    /// A sub-item under a category: utiwake comes from column id2, and dsprow comes from the row's
    /// id.
    /// </summary>
    public class itemUtiwake
    {
        public int utiwake;
        public int komoku;
        public string utiwakename;
        public bool calc;
        public int dsprow;
        /// <summary>
        /// Members take the default values, so CALC is 0 and COMMENTS is 1.
        /// </summary>
        public enum tidx { CALC, COMMENTS } // sssUtiwake の列（集計, 内訳名）
        public itemUtiwake()
        {
            utiwake = 0;
            komoku = 0;
            utiwakename = "";
            calc = false;
            dsprow = 0;
        }

        public itemUtiwake(int utiwake, int komoku, string utiwakename, bool calc, int dsprow)
        {
            this.utiwake = utiwake;
            this.komoku = komoku;
            this.utiwakename = utiwakename;
            this.calc = calc;
            this.dsprow = dsprow;
        }

        public override string ToString() { return utiwakename; }
        public string GetFindSQL(int komoku)
        {
            // Sorting by id gives the same order as dsprow, which FromRowData reads from id.
            return "SELECT * FROM utiwakeTBL WHERE komoku=" + komoku.ToString() + " ORDER BY id";
        }

        public void FromRowData(System.Data.DataRow dr)
        {
            // id2 and id go through Convert.ToInt32, so any numeric column type works, while the
            // other columns are cast directly and throw on DBNull or a different type.
            utiwake = Convert.ToInt32(dr["id2"]);
            komoku = (int)(dr["komoku"]);
            utiwakename = (string)(dr["utiwakename"]);
            calc = (bool)(dr["calc"]);
            dsprow = Convert.ToInt32(dr["id"]);
        }
    }
}
