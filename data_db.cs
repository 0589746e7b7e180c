/*
 * Cleans and corrects the database behind M10data by sending Access-dialect SQL through the OleDb
 * helpers the partial class shares, and defines the record classes that map komokuTBL, utiwakeTBL,
 * memoTBL, bankTBL, felicaTBL and calc rows to objects. Each call to repair_easy first runs a few
 * unconditional clean-ups, then a chain of one-time blocks, each gated by a numeric level kept in
 * SETUP. Most of those blocks raise the level when they finish, so they do not repeat.
 * repair_easy2 and repair_beforerecalc keep their own levels in the same way, while check_easy2
 * only reports what it finds. Tree-collapse state is stored as SETUP items keyed MKO_ and SBO_,
 * written and read back by paired methods. The record classes fill themselves from DataRows and
 * build SQL text by string concatenation.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Linq;

namespace mom10
{
    public partial class M10data : System.IDisposable
    {
        ///簡単なデータベースクリーニング
        private bool repair_easy()
        {
            // Runs the unconditional clean-ups first, then the gated blocks in ascending level
            // order. Every gate compares the single bugfix value read once below, and that value
            // is updated in memory as each block ends. With the default of 0 passed to getDefNum,
            // one call therefore runs every block in sequence.
            bool ans = false;  //ダイアログ表示するか

            //komokuTBLのdsprow2 NULLが作られてしまうため、
            DBExec("UPDATE komokuTBL SET dsprow2=0 WHERE dsprow2 is null");

            //shopのiDayにNULLがあるのはshopの日付になってからのDBのため
            DBExec("UPDATE shop SET iday=" + new DateTime(1980, 1, 1).ToOADate().ToString() + " WHERE iday is null");

            //ExecutableDBMonsterのバグで欠番が作られてしまうためにreceiptにNULLのbackupRowが作られてしまう
            DBExec("UPDATE holiday SET fday=" + new DateTime(1900, 1, 1).ToOADate().ToString() + " WHERE fday<" + DateTime.Today.AddYears(-100).ToOADate().ToString());
            DBExec("UPDATE holiday SET eday=" + new DateTime(2999, 12, 31).ToOADate().ToString() + " WHERE eday<" + DateTime.Today.AddYears(-100).ToOADate().ToString());
            // Receipt rows with no id are deleted outright.
            DBExec("DELETE  * FROM receipt WHERE id is null");

            //kakei.receipt はdefault 0のバグのため=0は無くす
            DataTable tmp = GetTable("SELECT * FROM kakei WHERE receipt=0");
            if (tmp.Rows.Count > 0)
            {
                foreach (DataRow r in tmp.Rows)
                {
                    r["receipt"] = MakeReceiptNo();
                }
                UpdateDataTable(tmp, "kakei");
            }


            //台帳入力で使うタブ、改行／タブ、＜改行がないか拾って　スペース変換で登録
            string[] tbllist = { "utiwake", "memo", "shop", "comment" };
            char[] ptns = { '\t', '\r', '\n' };
            foreach (string haku in tbllist)
            {
                foreach (char chr in ptns)
                {
                    // The raw control character sits inside the LIKE pattern between % wildcards,
                    // so the query matches a row holding it anywhere in the column.
                    tmp = GetTable("SELECT * FROM kakei WHERE " + haku + " like '%" + chr.ToString() + "%'");
                    if (tmp.Rows.Count > 0)
                    {
                        foreach (DataRow r in tmp.Rows)
                        {
                            r[haku] = r[haku].ToString().Replace(chr, ' ');
                        }
                        UpdateDataTable(tmp, "kakei");
                    }
                }
            }

            //	キャッシュレス→銀行引き落としがバグってた
            decimal bugfix = getDefNum("DataBugFix", 0);
            // For rows with bank above 2 and bank2 equal to 1, CalcSubtotal(id, -1) takes the row
            // out of the subtotals before anything changes, and CalcSubtotal(id, 1) adds it back
            // after WriteKakei. Skipping either call would leave the subtotals off by that row's
            // amount.
            if (bugfix < 100023)
            {
                tmp = GetTable("SELECT * FROM kakei WHERE bank>2 AND bank2=1");
                if (tmp.Rows.Count > 0)
                {
                    foreach (DataRow r in tmp.Rows)
                    {
                        itemKakei adata = new itemKakei();
                        adata.SetDataRow(r);

                        CalcSubtotal(adata.id, -1);
                        // bank2 is recomputed from the row's bank and cday through getCardBank.
                        adata.bank2 = getCardBank(adata.bank, adata.cday);
                        itemKomoku k = getKomoku(adata.komoku);
                        if (
                            (k.ctype == itemKomoku.Ctype.ACCEX) ||
                            (k.ctype == itemKomoku.Ctype.CHARGE)
                        )
                        {
                            //以下のtryparseはアップグレード時の移行処理
                            int i = 0;
                            // utiwake may hold a number or a name. A non-numeric value is resolved
                            // to a bank number through getBank and written back, so utiwake ends
                            // up numeric: a name matching bank 7 becomes "7", and an unmatched
                            // name gives "0".
                            if (!int.TryParse(adata.utiwake, out i))
                            {
                                var ibank = M10.m10d.getBank(adata.utiwake);
                                if (ibank.bank == 0) ibank = M10.m10d.getBank(adata.utiwake);
                                i = ibank.bank;
                            }
                            adata.utiwake = i.ToString();

                            //出金科目を2回使わなくても正常に使えるよう修正
                            //引き落とし口座は出金科目の銀行（Ｐａｙｐａｙ出金科目）が網羅されているかの判断
                            int checknum = (int)DBExec("SELECT bank2 FROM bankTBL WHERE bank=" + i.ToString());
                            if (checknum > 0)
                            {
                                adata.bank3 = M10.m10d.getCardBank(int.Parse(adata.utiwake), adata.cday);

                            }
                            // A CHARGE row still lacking bank3 takes the utiwake bank as bank3,
                            // unless that bank equals GenkinNo, in which case bank3 stays 0.
                            if (k.ctype == itemKomoku.Ctype.CHARGE)
                            {
                                if (adata.bank3 == 0)
                                {
                                    if (i == M10.m10d.GenkinNo) adata.bank3 = 0; else adata.bank3 = int.Parse(adata.utiwake);
                                }
                            }
                        }
                        WriteKakei(adata);
                        CalcSubtotal(adata.id, 1);
                    }
                }
                bugfix = 100023;
                writeDef("DataBugFix", bugfix.ToString());
            }

            //簡易精算グラフ：集計Noのかけ違いバグ対応
            if (bugfix < 100025)
            {
                // SETUP items named M_<n> hold values keyed by a display row one lower than
                // komokuTBL.dsprow. "M_5" parses as 5 and becomes dsprow 6, and its value is
                // copied to MKO_<komoku> only when a komoku exists at that row (not 0) with
                // dsprow2 equal to 0. The bracketed underscore in LIKE matches a literal
                // underscore.
                DataTable t = M10.m10d.GetTable("SELECT * FROM SETUP WHERE item like 'M[_]%' ORDER BY item ");
                for (int i = 0; i < t.Rows.Count; i++)
                {
                    string s = (string)t.Rows[i]["item"];
                    s = s.Substring(2);
                    int dsprow = int.Parse(s);
                    dsprow += 1;
                    var k = getKomoku4dsprow(dsprow);
                    if ((k.komoku != 0) && (k.dsprow2 == 0))
                    {
                        writeDef("MKO_" + k.komoku.ToString(), (string)t.Rows[i]["value"]);
                    }
                }
                bugfix = 100025;
                writeDef("DataBugFix", bugfix.ToString());
            }

            //income,expense,subin,subout,accin,accexの間違いによる診断システム値移行
            if (bugfix < 100027)
            {
                // calc rows whose dsprow lies beyond the largest dsprow in komokuTBL are deleted.
                int maxDsprow = GetTableValue("SELECT MAX(dsprow) FROM komokuTBL");
                DBExec("DELETE * FROM calc WHERE dsprow>" + maxDsprow.ToString());
                bugfix = 100027;
                writeDef("DataBugFix", bugfix.ToString());
            }

            //カード引落バグで、材料が現金になってしまっているデータは、utiwakeにバンク名が入っているので
            //bank=utiwake、materialは現金 へデータを修正する
            //条件はbank>max(bankTBL.bank) and utiwake="*から"を対象とする
            if (bugfix < 100035)
            {
                // Only rows of the charge item whose utiwake ends in "から" are taken. Their bank
                // name replaces utiwake with the bank number, and bank3 is set from getCardBank
                // with the row's iday only when that bank is a CARD. RecalcChange is raised, and
                // in this block the level is stored only when rows were found.
                var ctype = getChargeKomoku();
                tmp = GetTable("SELECT * FROM kakei WHERE komoku=" + ctype.ToString() + " AND utiwake LIKE '%から'");
                if (tmp.Rows.Count > 0)
                {
                    for (int i = 0; i < tmp.Rows.Count; i++)
                    {
                        string s = (string)tmp.Rows[i]["utiwake"];
                        // The two-character suffix is cut and the rest trimmed, so "XYZ から" is
                        // looked up as "XYZ".
                        s = s.Substring(0, s.Length - 2).Trim();
                        itemBank bank = getBank(s);
                        tmp.Rows[i]["utiwake"] = bank.bank.ToString();
                        if (bank.btype == itemBank.Btype.CARD)
                            tmp.Rows[i]["bank3"] = getCardBank(bank.bank, DateTime.FromOADate((int)tmp.Rows[i]["iday"]));
                    }
                    UpdateDataTable(tmp, "kakei");
                    RecalcChange = true;
                    bugfix = 100035;
                    writeDef("DataBugFix", bugfix.ToString());
                }
            }

            //DIARY CGPHOTOBUGFix
            if (bugfix < 100038)
            {
                // "ReceiptTmpD_" is 12 characters long, so Substring(12,1) takes the first
                // character after it and Substring(13) takes the rest. "ReceiptTmpD_3abc" becomes
                // "RctTmpD2_3_abc".
                tmp = GetTable("SELECT * FROM setup WHERE item LIKE 'ReceiptTmpD[_]%'");
                if (tmp.Rows.Count > 0)
                {
                    foreach (DataRow r in tmp.Rows)
                    {
                        string oya = (string)r["item"];
                        r["item"] = "RctTmpD2_" + oya.Substring(12, 1) + "_" + oya.Substring(13);
                    }
                    UpdateDataTable(tmp, "setup", "item");
                }
                // "ReceiptTmpD2_" is 13 characters long, so "ReceiptTmpD2_9x" becomes
                // "RctTmpD2_9x".
                tmp = GetTable("SELECT * FROM setup WHERE item LIKE 'ReceiptTmpD2_%'");
                if (tmp.Rows.Count > 0)
                {
                    foreach (DataRow r in tmp.Rows)
                    {
                        string oya = (string)r["item"];
                        r["item"] = "RctTmpD2_" + oya.Substring(13);
                    }
                    UpdateDataTable(tmp, "setup", "item");
                }
                bugfix = 100038;
                writeDef("DataBugFix", bugfix.ToString());
            }

            // 月額自動登録utiwake16バイトまでだったため拡張
            if (bugfix < 100039)
            {
                // monauto2.utiwake is widened to 20 characters only when the schema reports a size
                // of exactly 16; any other size is left alone.
                var c = GetColumnSchema("monauto2", "utiwake");
                if ((int)c["ColumnSize"] == 16)
                {
                    DBExec("ALTER TABLE monauto2 ALTER COLUMN utiwake text(20)");
                }
                bugfix = 100039;
                writeDef("DataBugFix", bugfix.ToString());
            }

            //フォームの魂銀行データは、bank2,enable=true必要
            if (bugfix<100046)
            {
                // In Access SQL, -1 is the stored value of true, so bankTBL rows with negative
                // bank2 become enabled. cardbank rows with card 0 are then deleted.
                DBExec("UPDATE bankTBL SET [enable]=-1 WHERE bank2<0 ");
                DBExec("DELETE * FROM cardbank WHERE card=0");
                bugfix = 100046;
                writeDef("DataBugFix", bugfix.ToString());
            }

            //集計データについて、クローズしていないもの（マン円／年計に置いて４月始まりの対応で微妙に違うもの）の消去
            //バグにおいては、ｚより上が消えないという問題が起き、年計が０テーブルになってしまった問題あり
            if (bugfix < 100077)
            {
                // The purge runs only when dCutday has more than two rows, and its bound comes
                // from the first row's cutday. Mode 2 calc rows before that day are deleted. Mode
                // 6 rows are deleted before the start of its calendar year, stepped back one year
                // when its month precedes YearTop. With a cutday in February and YearTop 4, mode 6
                // rows before the start of the previous year go.
                if (dCutday.Rows.Count > 2)
                {
                    DateTime limit = DateTime.FromOADate((int)dCutday.Rows[0]["cutday"]);
                    DBExec("DELETE * FROM calc WHERE mmode=2 AND cday<" + limit.ToOADate().ToString());
                    if (limit.Month < YearTop)
                        limit = limit.AddYears(-1);

                    DateTime limit2 = new DateTime(limit.Year, 1, 1);
                    DBExec("DELETE * FROM calc WHERE mmode=6 AND cday<" + limit2.ToOADate().ToString());
                }
                bugfix = 100077;
                writeDef("DataBugFix", bugfix.ToString());
            }

            //Hinmeiデータに万円から　が残っているexpenseを修正する
            if (bugfix < 100087)
            {
                // hinmei rows for the move and charge items are scanned. A utiwake longer than two
                // characters and ending in "から" is replaced by the bank number that getBank finds
                // for the whole text. The aaa flag limits the write to tables where at least one
                // row changed.
                int[] ctypes = {getMoveKomoku(), getChargeKomoku() };
                for(int i=0;i<2;i++)
                {
                    tmp = GetTable("SELECT * FROM hinmei WHERE komoku=" + ctypes[i].ToString());
                    bool aaa = false;
                    for(int j =0; j<tmp.Rows.Count; j++)
                    {
                        string s= tmp.Rows[j]["utiwake"].ToString();
                        if (s.Length>2)
                        {
                            if (s.Substring(s.Length - 2) == "から")
                            {
                                var b = getBank(s);
                                tmp.Rows[j]["utiwake"] = b.bank.ToString();
                                aaa = true;
                            }
                        }
                    }
                    if (aaa)
                        UpdateDataTable(tmp, "hinmei");
                }
                bugfix = 100087;
                writeDef("DataBugFix", bugfix.ToString());
            }

            //**小数点以下の金額があるデータを補正する
            if (bugfix<100090)
            {
                // int([money]) truncates, so the WHERE clause picks rows with a fractional amount.
                // 消費税 rows go through TaxRound and the rest through Math.Round, which with no mode
                // rounds halves to even: 2.5 becomes 2 and 3.5 becomes 4.
                tmp = GetTable("SELECT * FROM kakei WHERE [money]<> int([money])");
                if (tmp.Rows.Count>0)
                {
                    for(int i=0;i<tmp.Rows.Count;i++)
                    {
                        if ((string)tmp.Rows[i]["utiwake"] == "消費税")
                            tmp.Rows[i]["money"] = M10.m10d.TaxRound(System.Convert.ToDouble(tmp.Rows[i]["money"]));
                        else
                            tmp.Rows[i]["money"] = System.Math.Round(System.Convert.ToDouble(tmp.Rows[i]["money"]));
                    }
                    UpdateDataTable(tmp, "kakei");
                }
                bugfix = 100090;
                writeDef("DataBugFix", bugfix.ToString());
            }


            tmp.Dispose();
            return ans;
        }


        //画像データ等の入った簡単なデータチェック　ユーザーからの問い合わせで、画像処理系の速度が変わるので
        public bool check_easy2()
        {

            // Reports whether any diary or receipt image has a len(cgdata) of at least 512*1024
            // (524,288) while its separate stored level is below the gate. It writes nothing, so
            // the check keeps answering true until repair_easy2 raises that level.
            bool ans = false;  //データが変更されたか

            decimal bugfix = getDefNum("DataBugFix2");

            DataTable t = null;
            if (bugfix < 100070)
            {
                t = GetTable("SELECT [date] as aday FROM diarycg WHERE len(cgdata) >= 512*1024");
                if (t.Rows.Count > 0)
                {
                    ans = true;
                }
                t = GetTable("SELECT receipt FROM receiptcg WHERE len(cgdata) >= 512*1024");
                if (t.Rows.Count > 0)
                {
                    ans = true;
                }
                bugfix = 100070;
            }
            if (t != null) t.Dispose();
            return ans;
        }
        public bool repair_easy2()
        {

            // Each oversized diary picture is read and written back with format "Jpeg". Each
            // oversized receipt picture is rewritten through WriteReceiptPicture, and receipts
            // whose picture loads as null are skipped. The result is true when any picture was
            // rewritten, and the level is stored afterwards, so the pass runs once.
            bool ans = false;  //データが変更されたか

            decimal bugfix = getDefNum("DataBugFix2");

            DataTable t = null;
            if (bugfix < 100070)
            {
                t = GetTable("SELECT [date] as aday FROM diarycg WHERE len(cgdata) >= 512*1024");
                foreach (DataRow r in t.Rows)
                {
                    Bitmap pict = getDiaryPicture((DateTime)r["aday"]);
                    WriteDiaryPicture((DateTime)r["aday"], "Jpeg", pict, null, null);
                    pict?.Dispose();
                    ans = true;
                }
                t = GetTable("SELECT receipt FROM receiptcg WHERE len(cgdata) >= 512*1024");
                foreach (DataRow r in t.Rows)
                {
                    Image pict = getReceiptPicture((int)r["receipt"]);
                    if (pict != null)
                    {
                        WriteReceiptPicture((int)r["receipt"], pict);
                        pict.Dispose();
                        ans = true;
                    }
                }
                bugfix = 100070;
                writeDef("DataBugFix2", bugfix.ToString());
            }
            if (t != null) t.Dispose();
            return ans;
        }
        private void repair_beforerecalc()
        {
            // For each distinct kakei.bank whose bankTBL row has bank2 above 0 while its kakei
            // rows still have bank2 of 0, the first row of getCardBankTable for that bank supplies
            // the value. A joined UPDATE writes that value into those rows' bank2, and then this
            // method's own stored level is raised.
            decimal bugfix = getDefNum("DataBugFixB");
            if (bugfix < 100047)
            {
                var t = GetTable("SELECT kakei.bank FROM kakei INNER JOIN bankTBL ON kakei.bank = bankTBL.bank" +
                                                     " WHERE(((bankTBL.bank2) > 0) AND((kakei.bank2) = 0)) GROUP BY kakei.bank;");
                foreach (DataRow r in t.Rows)
                {
                    var t2 = getCardBankTable(Convert.ToInt32(r["bank"]));
                    DBExec("UPDATE kakei INNER JOIN bankTBL ON kakei.bank = bankTBL.bank SET kakei.bank2=" + t2.Rows[0]["bank"]?.ToString() + 
                            " WHERE((bankTBL.bank2 > 0) AND(kakei.bank2 = 0) AND(kakei.bank = " + Convert.ToInt32(r["bank"]).ToString() + "));");
                }
                bugfix = 100047;
                writeDef("DataBugFixB", bugfix.ToString());
            }
        }
        //---------------------------------------
        //--- large field operation
        //---------------------------------------
        public itemKomoku[] GetKomokuTreeCollapse()
        {
            // Each MKO_<komoku> setting becomes an itemKomoku loaded through getKomoku.
            // Substring(4) drops the prefix, so "MKO_12" gives komoku 12. dsprow2 is overwritten
            // with the stored flag ("-1" collapsed, "0" open), so in the result it carries that
            // flag instead of the table value.
            DataTable t = GetTable("SELECT * FROM SETUP WHERE item like 'MKO[_]%'");
            itemKomoku[] ans = new itemKomoku[t.Rows.Count];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                string s = (string)t.Rows[i]["item"];
                ans[i] = getKomoku(int.Parse(s.Substring(4)));
                ans[i].dsprow2 = int.Parse((string)t.Rows[i]["value"]);
            }
            //Darkとか２列にしたため0の年計とかSHOWになっていた
            // Linqで八分後順で取り直す
            ans = ans.AsEnumerable().OrderByDescending(x => x.dsprow).ToArray();
            return ans;
        }

        public itemBank[] GetBankTreeCollapse()
        {
            // Each SBO_<bank> setting becomes a bare itemBank holding only the bank number and, in
            // bank2, the stored flag; the other fields keep their defaults.
            DataTable t = GetTable("SELECT * FROM SETUP WHERE item like 'SBO[_]%'");
            itemBank[] ans = new itemBank[t.Rows.Count];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                string s = (string)t.Rows[i]["item"];
                ans[i] = new itemBank(int.Parse(s.Substring(4)));
                ans[i].bank2 = int.Parse((string)t.Rows[i]["value"]);
            }
            return ans;
        }

        //m10過去 SETUPデータ移植用に、+1して読み出す
        public itemBank[] GetBankTreeCollapseOld()
        {
            // S_<n> settings are read with the number shifted up by one, so "S_4" yields bank 5.
            DataTable t = GetTable("SELECT * FROM SETUP WHERE item like 'S[_]%'");
            itemBank[] ans = new itemBank[t.Rows.Count];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                string s = (string)t.Rows[i]["item"];
                ans[i] = new itemBank(int.Parse(s.Substring(2)) + 1);
                ans[i].bank2 = int.Parse((string)t.Rows[i]["value"]);
            }
            return ans;
        }

        public void WriteKomokuTreeCollapse(int dsprow, bool collapse)
        {
            // The display row is mapped to its komoku first because the key uses the komoku
            // number, not the row.
            itemKomoku d = getKomoku4dsprow(dsprow);
            writeDef("MKO_" + d.komoku.ToString(), (collapse) ? "-1" : "0");
        }
        public void WriteBankTreeCollapse(int bank, bool collapse)
        {
            // Banks need no mapping: the key is SBO_ followed by the bank number itself.
            writeDef("SBO_" + bank.ToString(), (collapse) ? "-1" : "0");
        }

        public enum CalendarYearMode
        {
            Japanese,
            Gregorian,
        }



        public enum MainModeNum
        {   //設定値は絶対に変えない
            /// <summary>
            /// No member uses the value 4.
            /// </summary>
            終了保持 = -1,
            日計 = 0,
            月計 = 1,
            予算 = 2,
            診断 = 3,
            年計 = 5,
            カレンダー = 6,
        }
        // 各ウィンドウから部品を書き換えるときのメッセージ
        public enum EditChangeFlag
        {
            /// <summary>
            /// Each window has its own bit, so several can be combined with |. all (0x1FFF) sets
            /// bits 0 through 12, which covers every listed flag including modal.
            /// </summary>
            main = 0x0001,
            bank = 0x0002,
            bankdetail = 0x0004,
            diary = 0x0008,
            shopcalc = 0x0010,

            modal = 0x1000,

            all = 0x1FFF
        }
        public enum SoundItem
        {
            /// <summary>
            /// Members take implicit values from 0 in declaration order, so Talk_none is 0, and
            /// inserting a member would shift every later value.
            /// </summary>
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
            Talk_マムです,
        }
        public delegate void ExitEventHandler();
        public enum KomokuListMode
        {
            /// <summary>
            /// ALL is -1, which has every bit set and so contains every other flag. KOMOKUALL is
            /// 1|2|4 = 7, and UTIWAKE at 256 lies outside it.
            /// </summary>
            ALL = -1,
            INCOME = 1,
            EXPENSE = 2,
            BANK = 4,
            KOMOKUALL = INCOME | EXPENSE | BANK,

            UTIWAKE = 256,
        }






        //DB関連


        public void Dispose()
        {
            // The two tables are released when present. The connection is closed through
            // CloseDB(false) when its State is not 0 (ConnectionState.Closed), then disposed.
            if (dBank != null) dBank.Dispose();
            if (dMyHoliday != null) dMyHoliday.Dispose();
            if (conn.State != 0) CloseDB(false);
            conn.Dispose();
        }

    }

    //-------------------------------
    //-------------------------------
    //-------------------------------
    // データベース管理用オブジェ
    //-------------------------------
    //-------------------------------
    //-------------------------------

    //-------------------------
    // komokuTBL オブジェ
    //-------------------------
    public class itemKomoku
    {
        public int komoku;
        public string komokuname;
        public Ctype ctype;
        public int komoku2;
        public int dsprow;
        public int dsprow2;

        /// <summary>
        /// komoku2 is not assigned here and keeps the field default of 0; ctype starts as ALL (-1).
        /// </summary>
        public itemKomoku()
        {
            komoku = 0;
            komokuname = "";
            ctype = Ctype.ALL;
            dsprow = 0;
            dsprow2 = 0;
        }

        public enum Ctype
        {
            /// <summary>
            /// Values are cast to and from the integer ctype column, so they must match the stored
            /// numbers. 6, 7 and 10 through 15 have no member.
            /// </summary>
            ALL = -1,
            INCOME = 0,  //収入科目
            EXPENSE = 1,  //費用科目
            ACCOUT = 2,  //残高振替__以下は使わない
            ACCIN = 3,  //収入自動__使わない
            ACCEX = 4,  //支出自動__使わない
            CHARGE = 5,  //チャージ科目
            SUBIN = 8,  //エマネー入金科目
            SUBOUT = 9,  //エマネー出金科目
            SUBMOVE = 16,  //脳内受け渡し
        }
        public itemKomoku(int komoku, string komokuname, Ctype ctype, int dsprow, int dsprow2)
        {
            this.komoku = komoku;
            this.komokuname = komokuname;
            this.ctype = ctype;
            this.komoku2 = 0;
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
        /// Wraps text in single quotes and doubles any embedded quote, so null becomes '' and it's
        /// becomes 'it''s'.
        /// </summary>
        private string makesafestr(string s)
        {
            if (s == null) s = "";
            return "'" + s.Replace("'", "''")+ "'";
        }
        public string GetFindSQL()
        {
            // Returns all items ordered by display row, then by dsprow2.
            return "SELECT * FROM komokuTBL ORDER BY dsprow,dsprow2";
        }
        public string GetFindSQL(int komoku)
        {
            return "SELECT * FROM komokuTBL WHERE komoku=" + komoku;
        }
        public string GetFindSQL(string komokuname2)
        {
            return "SELECT * FROM komokuTBL WHERE komokuname=" + makesafestr(komokuname2);
        }
        public string GetFindSQL(string fldname, int fldvalue)
        {
            // fldname is inserted into the SQL unquoted, so it must be a literal komokuTBL column
            // name.
            return "SELECT * FROM komokuTBL WHERE " + fldname + "=" + fldvalue;
        }

        public void FromRowData(DataRow dr)
        {
            // komoku and komoku2 are unboxed with direct casts and fail unless the column holds an
            // Int32. ctype, dsprow and dsprow2 go through Convert, which accepts other numeric
            // types, but a DBNull in any of these fields throws.
            komoku = (int)dr["komoku"];
            komokuname = (string)dr["komokuname"];
            ctype = (Ctype)(Convert.ToInt32(dr["ctype"]));
            komoku2 = (int)dr["komoku2"];
            dsprow = Convert.ToInt32(dr["dsprow"]);
            dsprow2 = Convert.ToInt32(dr["dsprow2"]);
        }
    }
    //-------------------------
    // utiwakeTBL オブジェ
    //-------------------------
    public class itemUtiwake
    {
        public int utiwake;
        public int komoku;
        public string utiwakename;
        public bool calc;
        public int dsprow;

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
            return "SELECT * FROM utiwakeTBL WHERE komoku=" + komoku + " ORDER BY id";
        }

        public void FromRowData(DataRow dr)
        {
            // utiwake comes from id2 and dsprow from id, so the ORDER BY id in GetFindSQL returns
            // rows in display order.
            utiwake = Convert.ToInt32(dr["id2"]);
            komoku = (int)dr["komoku"];
            utiwakename = (string)dr["utiwakename"];
            calc = (bool)dr["calc"];
            dsprow = Convert.ToInt32(dr["id"]);
        }
    }
    //-------------------------
    // memoTBL オブジェ
    //-------------------------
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

        public void FromRowData(DataRow dr)
        {
            // Same layout as utiwakeTBL, with id2 as the item number and ID as the display row.
            // Every field uses a direct cast, so nulls or other numeric types throw.
            memo = (int)dr["id2"];
            komoku = (int)dr["komoku"];
            memoname = (string)dr["memoname"];
            dsprow = (int)dr["ID"];
        }
    }
    //-------------------------
    // bankTBL オブジェ
    //-------------------------
    public class itemBank
    {
        public enum Btype { DUMMY = -1, CASH = 0, BANK = 1, EMONEY = 2, CARD = 3 };
        /// <summary>
        /// SelectBtype uses powers of two so several kinds can be combined into one filter, with
        /// ALL as 0. Btype values are plain sequential codes.
        /// </summary>
        public enum SelectBtype { ALL = 0, CASH = 1, BANK = 2, EMONEY = 4, CARD = 8 };

        public int bank = 0;
        public string bankname = "";
        public string bankname2 = "";
        /// <summary>
        /// startday and startmoney keep these defaults when FromRowData finds DBNull.
        /// </summary>
        public DateTime startday = new DateTime(1900, 1, 1);
        public Int64 startmoney = 0;
        public string memo = "";
        public int bank2 = 0;
        public Btype btype = Btype.CASH;
        public bool enable = true;
        public int cut = 0;
        public int mon = 0;
        public int calc = 0;
        public int dsprow = 0;

        public itemBank() { }
        public itemBank(int bank)
        {
            this.bank = bank;
        }
        public itemBank(int bank, string bankname, string bankname2,
                        bool enabled, Btype btype)
        {
            this.bank = bank;
            this.bankname = bankname;
            this.bankname2 = bankname2;
            this.enable = enabled;
            this.btype = btype;
        }
        public string Display
        {
            // Display and Value simply alias bankname2 and bank.
            get { return bankname2; }
            set { bankname2 = value; }
        }
        public int Value
        {
            get { return bank; }
            set { bank = value; }
        }
        public void CheckBtype()
        {
            // The checks run in order and later ones win. bank2 below 0 gives CASH and 0 gives
            // BANK, a dsprow of 1000 or more then overrides to EMONEY, and bank2 above 0 finally
            // forces CARD. So bank2 0 with dsprow 1200 is EMONEY, but bank2 3 with dsprow 1200 is
            // CARD.
            if (bank2 < 0) btype = Btype.CASH;
            if (bank2 == 0) btype = Btype.BANK;
            if (dsprow >= 1000) btype = Btype.EMONEY;  //Felicaは4桁以上
            if (bank2 > 0) btype = Btype.CARD;
        }

        public override string ToString() { return bankname2; }
        public string GetFindSQL(int bank)
        {
            return "SELECT * FROM bankTBL WHERE bank=" + bank;
        }

        public void FromRowData(DataRow dr)
        {
            // startday passes through Convert.ToInt32 before FromOADate, so only whole days
            // survive. memo uses ToString, so DBNull becomes an empty string. btype is not read
            // from the row but rebuilt by CheckBtype at the end.
            bank = (int)dr["bank"];
            bankname = (string)dr["bankname"];
            bankname2 = (string)dr["bankname2"];
            enable = (bool)dr["enable"];
            if (dr["startday"] != System.DBNull.Value) startday = DateTime.FromOADate(Convert.ToInt32(dr["startday"]));
            if (dr["startmoney"] != System.DBNull.Value) startmoney = Convert.ToInt64(dr["startmoney"]);
            bank2 = (int)dr["bank2"];
            memo = dr["memo"].ToString();
            cut = Convert.ToInt32(dr["cut"]);
            mon = Convert.ToInt32(dr["mon"]);
            calc = Convert.ToInt32(dr["calc"]);
            dsprow = Convert.ToInt32(dr["dsprow"]);
            CheckBtype();
        }
        public void MakeRowData(DataRow dr)
        {
            // Every field except btype is written, because btype is derived; startday goes back as
            // its ToOADate number.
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
    //-------------------------
    // felicaTBL オブジェ
    //-------------------------
    public class itemFelica
    {
        public int felica = 0;
        public int bank = 0;
        public string accid = "";
        public string acctype = "";

        public itemFelica() { }
        private string makesafestr(string s)
        {
            if (s == null) s = "";
            return "'" + s.Replace("'", "''") + "'";
        }
        public string GetFindSQL(int bank)
        {
            return "SELECT * FROM felicaTBL WHERE bank=" + bank;
        }
        /// <summary>
        /// felica is left out of the INSERT and serves only as the key for update and delete. bank
        /// is appended as a bare number, and the two text fields are quoted by makesafestr.
        /// </summary>
        public string GetInsertSQL()
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder(256);
            s.Append("INSERT INTO felicaTBL (bank, accid, acctype)");
            s.Append(" VALUES (");
            s.Append(bank);
            s.Append(",");
            s.Append(makesafestr(accid));
            s.Append(",");
            s.Append(makesafestr(acctype));
            s.Append(")");
            return s.ToString();
        }
        public string GetUpdateSQL()
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder(256);
            s.Append("UPDATE felicaTBL SET ");
            s.Append("bank=");
            s.Append(bank);
            s.Append(",");
            s.Append("accid=");
            s.Append(makesafestr(accid));
            s.Append(",");
            s.Append("acctype=");
            s.Append(makesafestr(acctype));
            s.Append(" WHERE felica=");
            s.Append(felica);
            return s.ToString();
        }
        public string GetDeleteSQL()
        {
            return "DELETE felicaTBL FROM felicaTBL WHERE felica=" + felica;
        }
        public void FromRowData(DataRow dr)
        {
            felica = (int)dr["felica"];
            bank = (int)dr["bank"];
            accid = (string)dr["accid"];
            acctype = (string)dr["acctype"];
        }
    }
    //-------------------------
    // calcTBL オブジェ
    //-------------------------
    public class itemCalc
    {
        public int dsprow;
        public DateTime cday;
        public long money;
        public int mmode;

        public itemCalc()
        {
            // A new instance has dsprow and mmode of -1 and cday at tick 0, which is
            // DateTime.MinValue.
            dsprow = -1;
            cday = new DateTime(0);
            money = 0;
            mmode = -1;
        }

        public string GetFindSQLMoney(int dsprow, DateTime cday)
        {
            // Reads the money of one calc cell for a display row and day, always with mmode 0.
            // cday is compared as its exact OADate number, so a stored time-of-day fraction would
            // not match.
            return "SELECT [money] From calc WHERE dsprow=" + dsprow +
                 " AND cday=" + cday.ToOADate() + " AND mmode=0";
        }
    }
}
