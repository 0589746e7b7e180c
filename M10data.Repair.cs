/*
 * Brings an existing database up to date through one-time data repairs, and also holds Dispose
 * plus the enums and helpers for the tree collapse settings. repair_easy first runs cleanups that
 * repeat on every call. It then runs a chain of blocks, each guarded by the DataBugFix number in
 * the setup table: a block runs only while the stored number is below its own, and most blocks
 * then record their own number. check_easy2 reports whether the DataBugFix2 picture repair has
 * work, repair_easy2 performs it, and repair_beforerecalc uses its own DataBugFixB key. Collapse
 * states are kept as setup rows keyed MKO_<komoku> and SBO_<bank>.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.Data;
using System.Data.OleDb;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using FarPoint.Win.Spread.CellType;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;


namespace mom10
{
    public partial class M10data : IDisposable
    {
        /// <summary>
        /// DataBugFix is read once, before the guarded blocks, so a database stored at 100030 runs
        /// every block from 100035 upward in a single call. ret is never set to true, so this
        /// returns false.
        /// </summary>
        private bool repair_easy()
        {
            bool ret = false;

            // Null dsprow2 becomes 0 because itemKomoku.FromRowData reads it with Convert.ToInt32,
            // and that call throws on DBNull.
            DBExec("UPDATE komokuTBL SET dsprow2=0 WHERE dsprow2 is null", 0);
            // Dates are stored as OLE Automation day numbers, so each DateTime is written into the
            // SQL text through ToOADate.
            DBExec("UPDATE shop SET iday=" + new DateTime(1980, 1, 1).ToOADate().ToString() + " WHERE iday is null", 0);

            // Any fday or eday more than 100 years before today is reset: fday to a fixed early
            // date, eday to a fixed far-future date. The cutoff moves with the current date.
            DBExec("UPDATE holiday SET fday=" + new DateTime(1900, 1, 1).ToOADate().ToString() + " WHERE fday<" + DateAndTime.DateAdd(DateInterval.Year, -100, DateAndTime.Today).ToOADate().ToString(), 0);
            DBExec("UPDATE holiday SET eday=" + new DateTime(2999, 12, 31).ToOADate().ToString() + " WHERE eday<" + DateAndTime.DateAdd(DateInterval.Year, -100, DateAndTime.Today).ToOADate().ToString(), 0);

            // Receipt rows without an id are deleted outright.
            DBExec("DELETE  * FROM receipt WHERE id is null", 0);

            // 0になっているレシートにナンバーをつける
            DataTable t = GetTable("SELECT * FROM kakei WHERE receipt=0");
            if (t.Rows.Count > 0)
            {
                foreach (DataRow r in t.Rows)
                {
                    // Each zero receipt gets its own number from MakeReceiptNo, and all changed
                    // rows are saved in one UpdateDataTable call.
                    r["receipt"] = MakeReceiptNo();
                }
                UpdateDataTable(t, "kakei", "");
            }

            // 適用や備考、店名にタブ文字や改行がないようにする
            string[] flds = new string[] { "utiwake", "memo", "shop", "comment" };
            // Tab, carriage return and line feed are each replaced by a space in the four columns.
            // One query runs per column and character, so 12 queries run in total.
            char[] sps = new char[] { '\t', (char)13, (char)10 };
            foreach (string fld in flds)
            {
                foreach (char sp in sps)
                {
                    // The character is placed directly inside the LIKE pattern, so only rows that
                    // contain it are loaded and rewritten.
                    t = GetTable("SELECT * FROM kakei WHERE " + fld + " like '%" + sp.ToString() + "%'");

                    if (t.Rows.Count > 0)
                    {
                        foreach (DataRow r in t.Rows)
                        {
                            r[fld] = r[fld].ToString().Replace(sp, ' ');
                        }
                        UpdateDataTable(t, "kakei", "");
                    }
                }
            }

            // The stored fix level, or 0 when the setting is missing. Every guarded block below
            // compares against this value, not against what earlier blocks write.
            decimal DataBugFix = getDefNum("DataBugFix", 0);

            // バグ修正のためのフィールド カード入力で使う口座のbank2の設定と、
            // 旧式の現金入金で使われた口座別内訳をなおす。
            if (DataBugFix < 100023)
            {
                // Rows with bank above 2 and bank2 equal to 1 are rebuilt one at a time through
                // itemKakei.
                t = GetTable("SELECT * FROM kakei WHERE bank>2 AND bank2=1");
                if (t.Rows.Count > 0)
                {
                    foreach (DataRow r1 in t.Rows)
                    {
                        itemKakei k = new itemKakei();
                        k.SetDataRow(r1);

                        // CalcSubtotal is called with -1 before the row changes and with 1 after
                        // WriteKakei. The two calls bracket the rewrite, so keep them paired and
                        // in this order.
                        CalcSubtotal(k.id, -1, false);

                        k.bank2 = getCardBank(k.bank, k.cday);

                        itemKomoku km = getKomoku(k.komoku);

                        if (km.ctype == itemKomoku.Ctype.ACCEX || km.ctype == itemKomoku.Ctype.CHARGE)
                        {
                            int u = 0;
                            // A numeric utiwake is used as it is. Otherwise the text is treated as
                            // an account name and replaced by the number of the account that
                            // getBank returns.
                            if (!Int32.TryParse(k.utiwake, out u))
                            {
                                itemBank b = M10.m10d.getBank(k.utiwake);
                                if (b.bank == 0)
                                {
                                    b = M10.m10d.getBank(k.utiwake);
                                }
                                u = b.bank;
                            }
                            k.utiwake = u.ToString();


                            // チャージ元に口座を指定している場合 何処から チャージするか？
                            if (Convert.ToInt32(DBExec("SELECT bank2 FROM bankTBL WHERE bank=" + u.ToString(), 0)) > 0)
                            {
                                k.bank3 = M10.m10d.getCardBank(Int32.Parse(k.utiwake), k.cday);
                            }

                            // 現金から どのカードにチャージされたか バグ対策2
                            if (km.ctype == itemKomoku.Ctype.CHARGE)
                            {
                                // A charge that still has no bank3 keeps 0 when its source is
                                // GenkinNo; any other source's number becomes bank3. Example:
                                // utiwake 5, not GenkinNo, bank3 0, gives bank3 5.
                                if (k.bank3 == 0)
                                {
                                    if (u == M10.m10d.GenkinNo)
                                    {
                                        k.bank3 = 0;
                                    }
                                    else
                                    {
                                        k.bank3 = Int32.Parse(k.utiwake);
                                    }
                                }
                            }
                        }

                        WriteKakei(k);
                        CalcSubtotal(k.id, 1, false);
                    }
                }

                writeDef("DataBugFix", "100023");
            }

            if (DataBugFix < 100025)
            {
                // [_] matches a literal underscore. Older M_<n> keys map to dsprow n plus one, so
                // M_4 maps to dsprow 5. When that komoku has dsprow2 0, the value is copied to
                // MKO_<komoku>, the key GetKomokuTreeCollapse reads. The M_ rows themselves are
                // left in place.
                DataTable d = M10.m10d.GetTable("SELECT * FROM SETUP WHERE item like 'M[_]%' ORDER BY item ");
                for (int i = 0; i < d.Rows.Count; i++)
                {
                    int dsprow = Int32.Parse(((string)d.Rows[i]["item"]).Substring(2)) + 1;
                    itemKomoku k = getKomoku4dsprow(dsprow);
                    if (k.komoku != 0 && k.dsprow2 == 0)
                    {
                        writeDef("MKO_" + k.komoku.ToString(), (string)d.Rows[i]["value"]);
                    }
                }

                writeDef("DataBugFix", "100025");
            }

            // 存在しない項目の集計を削除する
            if (DataBugFix < 100027)
            {
                // Deletes calc rows whose dsprow lies beyond the largest dsprow in komokuTBL.
                int maxrow = GetTableValue("SELECT MAX(dsprow) FROM komokuTBL");
                DBExec("DELETE * FROM calc WHERE dsprow>" + maxrow.ToString(), 0);

                writeDef("DataBugFix", "100027");
            }

            // チャージの内訳「～から」を口座番号になおす
            if (DataBugFix < 100035)
            {
                int charge = getChargeKomoku();
                // For a charge row ending in から, the trimmed text before those two characters is
                // looked up as an account and replaced by its number. Example: Xから becomes
                // getBank("X").bank as text. For a card account, bank3 is also set from the row's
                // iday.
                t = GetTable("SELECT * FROM kakei WHERE komoku=" + charge.ToString() + " AND utiwake LIKE '%から'");
                if (t.Rows.Count > 0)
                {
                    for (int i = 0; i < t.Rows.Count; i++)
                    {
                        string bname = (string)t.Rows[i]["utiwake"];
                        bname = bname.Substring(0, bname.Length - 2).Trim();
                        itemBank b = getBank(bname);
                        t.Rows[i]["utiwake"] = b.bank.ToString();
                        if (b.btype == itemBank.Btype.CARD)
                        {
                            t.Rows[i]["bank3"] = getCardBank(b.bank, DateTime.FromOADate((int)t.Rows[i]["iday"]));
                        }
                    }
                    UpdateDataTable(t, "kakei", "");
                    RecalcChange = true;

                    writeDef("DataBugFix", "100035");
                }
            }

            // レシートテンプレートの設定名をなおす
            if (DataBugFix < 100038)
            {
                t = GetTable("SELECT * FROM setup WHERE item LIKE 'ReceiptTmpD[_]%'");
                if (t.Rows.Count > 0)
                {
                    foreach (DataRow r in t.Rows)
                    {
                        string item = (string)r["item"];
                        // 'ReceiptTmpD_' is 12 characters, so Substring(12,1) is the character
                        // after the underscore and Substring(13) is the rest. Example:
                        // ReceiptTmpD_3abc becomes RctTmpD2_3_abc.
                        r["item"] = "RctTmpD2_" + item.Substring(12, 1) + "_" + item.Substring(13);
                    }
                    // The "ReceiptTmpD[_]%" pattern does not match "ReceiptTmpD2_" keys; those are
                    // renamed by the second pass below.
                    UpdateDataTable(t, "setup", "item");
                }

                t = GetTable("SELECT * FROM setup WHERE item LIKE 'ReceiptTmpD2_%'");
                if (t.Rows.Count > 0)
                {
                    foreach (DataRow r in t.Rows)
                    {
                        string item = (string)r["item"];
                        // 'ReceiptTmpD2_' is 13 characters, so ReceiptTmpD2_abc becomes
                        // RctTmpD2_abc.
                        r["item"] = "RctTmpD2_" + item.Substring(13);
                    }
                    UpdateDataTable(t, "setup", "item");
                }

                writeDef("DataBugFix", "100038");
            }

            // 自動入力の内訳の桁数を広げる
            if (DataBugFix < 100039)
            {
                // The column is widened only while it is still 16 wide, so the ALTER does not run
                // again on a column that was already changed.
                if (Convert.ToInt32(GetColumnSchema("monauto2", "utiwake")["ColumnSize"]) == 16)
                {
                    DBExec("ALTER TABLE monauto2 ALTER COLUMN utiwake text(20)", 0);
                }

                writeDef("DataBugFix", "100039");
            }

            // バグ修正のためのフィールド bankTBLのenableを設定する
            if (DataBugFix < 100046)
            {
                // Accounts with bank2 below 0 get enable -1, the value Access uses for true. Card
                // links with card 0 are deleted.
                DBExec("UPDATE bankTBL SET [enable]=-1 WHERE bank2<0 ", 0);
                DBExec("DELETE * FROM cardbank WHERE card=0", 0);

                writeDef("DataBugFix", "100046");
            }

            // 締め日より前の集計を削除する
            if (DataBugFix < 100077)
            {
                // Uses the first cutday row, and only when dCutday holds more than two rows. calc
                // rows with mmode 2 before the cut are deleted. Rows with mmode 6 are kept from
                // January 1 of the cut's year, moved back one year when the cut's month is below
                // YearTop. Example: a cut in month 3 with YearTop 4 keeps mode 6 rows from January
                // 1 of the previous year.
                if (dCutday.Rows.Count > 2)
                {
                    DateTime cut = DateTime.FromOADate((int)dCutday.Rows[0]["cutday"]);
                    DBExec("DELETE * FROM calc WHERE mmode=2 AND cday<" + cut.ToOADate().ToString(), 0);
                    if (cut.Month < YearTop)
                    {
                        cut = cut.AddYears(-1);
                    }
                    DateTime top = new DateTime(cut.Year, 1, 1);
                    DBExec("DELETE * FROM calc WHERE mmode=6 AND cday<" + top.ToOADate().ToString(), 0);
                }

                writeDef("DataBugFix", "100077");
            }

            // 品名の移動・チャージの内訳「～から」を口座番号になおす
            if (DataBugFix < 100087)
            {
                // Applies the same から repair to hinmei rows of the move and charge komoku, and
                // saves each table only when a row changed. The length test above 2 leaves a value
                // that is only から unchanged.
                int[] komokus = new int[] { getMoveKomoku(), getChargeKomoku() };
                for (int i = 0; i < 2; i++)
                {
                    t = GetTable("SELECT * FROM hinmei WHERE komoku=" + komokus[i].ToString());
                    bool changed = false;
                    for (int j = 0; j < t.Rows.Count; j++)
                    {
                        string uw = t.Rows[j]["utiwake"].ToString();
                        // As in the kakei repair above, the trailing "から" is dropped before the
                        // account is looked up by name.
                        if (uw.Length > 2 && uw.Substring(uw.Length - 2) == "から")
                        {
                            itemBank b = getBank(uw.Substring(0, uw.Length - 2).Trim());
                            t.Rows[j]["utiwake"] = b.bank.ToString();
                            changed = true;
                        }
                    }
                    if (changed)
                    {
                        UpdateDataTable(t, "hinmei", "");
                    }
                }

                writeDef("DataBugFix", "100087");
            }

            // 金額の小数を丸める
            if (DataBugFix < 100090)
            {
                // Access int() drops the fraction, so this selects rows whose money is not whole.
                // 消費税 rows go through TaxRound; all others use Math.Round, which rounds halves to
                // even, so 2.5 becomes 2 and 3.5 becomes 4.
                t = GetTable("SELECT * FROM kakei WHERE [money]<> int([money])");
                if (t.Rows.Count > 0)
                {
                    for (int i = 0; i < t.Rows.Count; i++)
                    {
                        if ((string)t.Rows[i]["utiwake"] == "消費税")
                        {
                            t.Rows[i]["money"] = M10.m10d.TaxRound(Convert.ToDouble(t.Rows[i]["money"]));
                        }
                        else
                        {
                            t.Rows[i]["money"] = Math.Round(Convert.ToDouble(t.Rows[i]["money"]));
                        }
                    }
                    UpdateDataTable(t, "kakei", "");
                }

                writeDef("DataBugFix", "100090");
            }

            // Only the last table held in t is disposed here.
            t.Dispose();

            return ret;
        }

        /// <summary>
        /// Reports, without changing data, whether repair_easy2 has work to do. Returns true when
        /// the fix level is below 100070 and a diarycg or receiptcg row has a cgdata length of
        /// 524288 or more. Once repair_easy2 has recorded 100070, this always returns false.
        /// </summary>
        public bool check_easy2()
        {
            bool ret = false;
            decimal DataBugFix2 = getDefNum("DataBugFix2", 0);
            DataTable d = null;

            if (DataBugFix2 < 100070)
            {
                d = GetTable("SELECT [date] as aday FROM diarycg WHERE len(cgdata) >= 524288");
                if (d.Rows.Count > 0)
                {
                    ret = true;
                }

                d = GetTable("SELECT receipt FROM receiptcg WHERE len(cgdata) >= 524288");
                if (d.Rows.Count > 0)
                {
                    ret = true;
                }
            }

            if (d != null)
            {
                d.Dispose();
            }

            return ret;
        }

        /// <summary>
        /// Re-saves each oversized diary picture as Jpeg and each oversized receipt picture through
        /// WriteReceiptPicture, then records 100070 even when no rows matched. A diary row sets ret
        /// even when getDiaryPicture returns null, but a receipt row sets ret only when an image
        /// was loaded.
        /// </summary>
        public bool repair_easy2()
        {
            bool ret = false;
            decimal DataBugFix2 = getDefNum("DataBugFix2", 0);
            DataTable d = null;

            if (DataBugFix2 < 100070)
            {
                d = GetTable("SELECT [date] as aday FROM diarycg WHERE len(cgdata) >= 524288");
                foreach (DataRow r in d.Rows)
                {
                    Bitmap bmp = getDiaryPicture((DateTime)r["aday"]);
                    WriteDiaryPicture((DateTime)r["aday"], "Jpeg", bmp, null, null);
                    if (bmp != null)
                    {
                        bmp.Dispose();
                    }
                    ret = true;
                }

                d = GetTable("SELECT receipt FROM receiptcg WHERE len(cgdata) >= 524288");
                foreach (DataRow r in d.Rows)
                {
                    Image img = getReceiptPicture((Int32)r["receipt"]);
                    if (img != null)
                    {
                        WriteReceiptPicture((Int32)r["receipt"], img);
                        img.Dispose();
                        ret = true;
                    }
                }
                writeDef("DataBugFix2", "100070");
            }

            if (d != null)
            {
                d.Dispose();
            }

            return ret;
        }

        /// <summary>
        /// Finds each card account (bankTBL.bank2 above 0) that has kakei rows with bank2 0, and
        /// sets bank2 on those rows to the bank in the first row of getCardBankTable for that
        /// account. That table must return at least one row for every such account.
        /// </summary>
        private void repair_beforerecalc()
        {
            decimal DataBugFix = getDefNum("DataBugFixB", 0);

            // 口座入力して、カードの最後に出てくる口座に引き落としがないのは
            // 口座入力の際の未払いの引き落としの取り扱い間違いだったようです
            // kakei.bank2が０のものを修正します
            if (DataBugFix < 100047)
            {

                DataTable d = GetTable("SELECT kakei.bank " +
                    "FROM kakei INNER JOIN bankTBL ON kakei.bank = bankTBL.bank " +
                    "WHERE(((bankTBL.bank2) > 0) AND((kakei.bank2) = 0)) " +
                    "GROUP BY kakei.bank;");

                foreach (DataRow r in d.Rows)
                {
                    DataTable b = getCardBankTable(Convert.ToInt32(r["bank"]));
                    DBExec("UPDATE kakei INNER JOIN bankTBL ON kakei.bank = bankTBL.bank SET kakei.bank2=" + b.Rows[0]["bank"] + " " +
                        "WHERE((bankTBL.bank2 > 0) AND(kakei.bank2 = 0) AND(kakei.bank = " + Convert.ToInt32(r["bank"]).ToString() + "));", 0);
                }

                writeDef("DataBugFixB", "100047");
            }
        }

        #region dataset

        /// <summary>
        /// Disposes the cached bank and holiday tables when they are loaded. It then closes the
        /// connection through CloseDB(false) unless it is already closed, and finally disposes
        /// conn, which must not be null.
        /// </summary>
        public void Dispose()
        {
            if (dBank != null)
            {
                dBank.Dispose();
            }
            if (dMyHoliday != null)
            {
                dMyHoliday.Dispose();
            }
            if (conn.State != ConnectionState.Closed)
            {
                CloseDB(false);
            }
            conn.Dispose();
        }
        #endregion

        #region DBUtil
        /// <summary>
        /// Bit flags: KOMOKUALL is 1+2+4 = 7, and ALL is -1, so every bit is set. UTIWAKE, 0x100,
        /// lies outside the komoku bits, so it can be combined with them.
        /// </summary>
        public enum KomokuListMode
        {
            ALL = -1,
            INCOME = 0x1,
            EXPENSE = 0x2,
            BANK = 0x4,
            KOMOKUALL = INCOME + EXPENSE + BANK,
            UTIWAKE = 0x100
        }
        public enum EditLabelMode { HINMEI = 1, SHOP = 2 } // Label.LabelTarget

        public enum CalendarYearMode
        {
            Japanese = 0,
            Gregorian = 1, // 西暦
        }


        /// <summary>
        /// Values are implicit, from Talk_none = 0 to Talk_マムです = 30, so inserting or reordering a
        /// member changes every later number.
        /// </summary>
        public enum SoundItem : int
        {
            Talk_none,
            Talk_これでいい,
            Talk_実行するよ,
            Talk_終了するよ,
            Talk_印刷するよ,
            Talk_指定してね,
            Talk_やめるよ,
            Talk_ええーん,
            Talk_時間だよ,
            Talk_るんるん,
            Talk_おでかけ,
            Talk_おしらせだよ,
            Talk_どうする,
            Talk_何をしてるの,
            Talk_みる,
            Talk_出来ました,
            Talk_移動できない,
            Talk_ちょっと待ってね,
            Talk_転記したよ,
            Talk_それは違うよ,
            Talk_それはできないよ,
            Talk_あれ,
            Talk_選んでね,
            Talk_おかしいな,
            Talk_上書きするけど,
            Talk_転記してから,
            Talk_おはよ,
            Talk_こんにちは,
            Talk_こんばんわ,
            Talk_ばいばい,
            Talk_マムです
        }

        /// <summary>
        /// Builds one itemKomoku per MKO_&lt;komoku&gt; row; 'MKO_' is 4 characters, so MKO_12
        /// gives komoku 12. dsprow2 is overwritten with the stored flag, "-1" for collapsed and "0"
        /// otherwise, as WriteKomokuTreeCollapse writes it. The result is sorted by dsprow, largest
        /// first.
        /// </summary>
        public itemKomoku[] GetKomokuTreeCollapse()
        {
            DataTable t = GetTable("SELECT * FROM SETUP WHERE item like 'MKO[_]%'");
            itemKomoku[] kms = new itemKomoku[t.Rows.Count];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                string s = (string)t.Rows[i]["item"];
                kms[i] = getKomoku(Int32.Parse(s.Substring(4)));
                kms[i].dsprow2 = Int32.Parse((string)t.Rows[i]["value"]);
            }
            kms = kms.AsEnumerable().OrderByDescending(x => x.dsprow).ToArray();
            return kms;
        }

        /// <summary>
        /// Works the same way for SBO_&lt;bank&gt; rows, with the flag carried in bank2. The other
        /// itemBank fields keep their defaults, and the rows keep the order the table returns.
        /// </summary>
        public itemBank[] GetBankTreeCollapse()
        {
            DataTable t = GetTable("SELECT * FROM SETUP WHERE item like 'SBO[_]%'");
            itemBank[] ikms = new itemBank[t.Rows.Count];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                string s = (string)t.Rows[i]["item"];
                ikms[i] = new itemBank(Int32.Parse(s.Substring(4)));
                ikms[i].bank2 = Int32.Parse((string)t.Rows[i]["value"]);
            }
            return ikms;
        }

        public itemBank[] GetBankTreeCollapseOld()
        {
            DataTable t = GetTable("SELECT * FROM SETUP WHERE item like 'S[_]%'");
            itemBank[] ikms = new itemBank[t.Rows.Count];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                string s = (string)t.Rows[i]["item"];
                // Old "S_n" keys count from zero, so one is added to get the account number.
                // Substring(2) skips the 2-character "S_" prefix.
                ikms[i] = new itemBank(Int32.Parse(s.Substring(2)) + 1);
                ikms[i].bank2 = Int32.Parse((string)t.Rows[i]["value"]);
            }
            return ikms;

        }
        /// <summary>
        /// The key uses the komoku found at this dsprow, not the dsprow itself.
        /// </summary>
        public void WriteKomokuTreeCollapse(int dsprow, bool collapse)
        {
            itemKomoku k = getKomoku4dsprow(dsprow);
            writeDef("MKO_" + k.komoku.ToString(), collapse ? "-1" : "0");
        }

        public void WriteBankTreeCollapse(int bank, bool collapse)
        {
            writeDef("SBO_" + bank.ToString(), collapse ? "-1" : "0");
        }
        #endregion

        #region event ExitEventHandler
        public delegate void ExitEventHandler();
        /// <summary>
        /// Bit flags: all is 0x1FFF, which covers bits 0 to 12, including modal and the unnamed
        /// bits between TABLES and modal.
        /// </summary>
        public enum EditChangeFlag
        {
            none = 0,
            main = 0x1,
            bank = 0x2,
            bankdetail = 0x4,
            diary = 0x8,
            shopcalc = 0x10,
            KOMOKU = 0x20,
            BANK = 0x40,
            TABLES = 0x80,
            modal = 0x1000,
            all = 0x1FFF
        }
        public enum MainModeNum
        {
            終了保持 = -1,
            日計 = 0,
            月計 = 1,
            予算 = 2,
            診断 = 3,
            年計 = 5,
            カレンダー = 6
        }
        #endregion


    }
}
