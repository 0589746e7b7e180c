/*
 * Moves data from an older household-ledger database into the current schema and rebuilds the item
 * tables. import_mom1 runs the per-area imports in a fixed order, trims surplus items, rebuilds
 * memo and item data, and then shows a recalculation dialog. mom1komoku_diet saves mode 2 and 6
 * calc rows by item code before deleting unused parent items and renumbering dsprow, then restores
 * those rows. set_defkomokuS rebuilds komokuTBL and utiwakeTBL from a komoku.txt file, numbering
 * dsprow in order.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.OleDb;
using System.Windows.Forms;
using mom10.itemKomoku;

namespace mom10
{
    public partial class M10data : IDisposable
    {
        ///<summary>
        /// 移行時の費目数オーバー対応(取り敢えずの処理)
        ///</summary>
        private void mom1komoku_diet(string dpath)
        {
            //mom1の費目の内訳数調整
            var sdc = @"DROP TABLE _calcYosan";
            DBExec(sdc);
            // The saved rows carry their item code, so they can be joined back to the new dsprow
            // values once rows are renumbered.
            sdc = @"SELECT calc.*, komokuTBL.komoku INTO _calcYosan FROM calc INNER JOIN komokuTBL ON calc.dsprow = komokuTBL.dsprow WHERE ((calc.mmode=2 Or calc.mmode=6));";
            DBExec(sdc);
            bool flgUpdate = false;
            // li=0 is income and li=1 is expense; the limit for expense is 10 higher,
            // UtiwakeMaxLength+10 against UtiwakeMaxLength for income.
            for (int li = 0; li <= 1; li++)      //支出 li=1
            {    //親項目の内訳の数
                // The first column of the query is the number of parent items (komoku2=0) for this
                // ctype.
                Int32 sumcnt = GetTableValue("SELECT DISTINCTROW Count(*) AS komokusum, komokuTBL.ctype, komokuTBL.komoku2 " +
                    "From komokuTBL GROUP BY komokuTBL.ctype, komokuTBL.komoku2 HAVING ((komokuTBL.ctype=" + li.ToString() + ") AND (komokuTBL.komoku2=0));");
                if (sumcnt > (li * 10 + UtiwakeMaxLength))
                {
                    flgUpdate = true;
                    //未使用の親費目を削除
                    DataTable dt1 = GetTable("SELECT komokuTBL.komoku,COUNT(*) FROM komokuTBL LEFT JOIN kakei ON komokuTBL.komoku=kakei.komoku " +
                                      "WHERE ctype=" + li.ToString() + " AND komoku2=0 " +
                                      "GROUP BY komokuTBL.komoku HAVING COUNT(kakei.komoku)=0");
                    foreach (DataRow pr1 in dt1.Rows)
                    {
                        // Every unused parent is deleted, not just enough of them to get under the
                        // limit.
                        DBExec("DELETE FROM komokuTBL WHERE komoku=" + pr1["komoku"]?.ToString());     //費目削除
                    }
                }
            }
            if (flgUpdate)
            {
                //dsprowの修正
                DataTable fdt1 = GetTable("SELECT * FROM komokuTBL WHERE dsprow>1 ORDER BY dsprow");
                // Rows from dsprow 2 on are renumbered 2, 3, 4… in their current order, closing
                // the gaps left by deletions; for example, 2, 3, 5 becomes 2, 3, 4.
                for (int li = 0, dsprow = 2; li < fdt1.Rows.Count; li++, dsprow++)
                {
                    fdt1.Rows[li]["dsprow"] = dsprow;
                }
                UpdateDataTable(fdt1, "komokuTBL", "");
                fdt1.Dispose();
                MsgBox("費目数が多過ぎるので未使用の費目を削除しました", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, SoundItem.Talk_おしらせだよ, MessageBoxDefaultButton.Button1);
            }
            //mmode切替項目の再設定
            DBExec("DELETE ALL calc.* from calc;");
            // Each saved row is joined by item code to get its item's current dsprow.
            DBExec(@"INSERT INTO calc ( cday, [Money], mmode, dsprow ) SELECT [_calcYosan].cday, [_calcYosan].Money, [_calcYosan].mmode, komokuTBL.dsprow FROM _calcYosan LEFT JOIN komokuTBL ON [_calcYosan].komoku = komokuTBL.komoku;");
        }

        ///<summary>
        /// mom1.6mdbからのデータ移行(自動バックアップがある場合)
        ///</summary>
        public bool import_mom1(string dpath)
        {
            try
            {
                // Set before any import step runs.
                writeDef("YearTop", "1");
                //銀行(銀行TBL)
                mom1bank_import(dpath);
                //項目(項目TBL,各親子項目,支出項目の内訳,(適用内容))
                mom1komoku_import(dpath);
                //家計簿(家計簿TBL,家計簿internal,資産の変動,(内訳))
                mom1data_import(dpath);
                //日記(日記TBL,日記GRP MemoTBL、写メ削除)
                mom1diary_import(dpath);
                //贈答(贈答TBL,祝金対象項目チェック、贈答GRP wenTBL)
                mom1gift_import(dpath);
                //金融資産(金融資産TBL,類似資産,債券)
                mom1zaisan_import(dpath);
                //費目数の調整
                mom1komoku_diet(dpath);
                // Memo4 is reset to 0 before make_memo4 rebuilds it.
                writeDef("Memo4", "0");
                make_memo4();
                repair_komoku();
                data_conv5();
                // Recalculation runs last, in a modal dialog owned by the active form, once all
                // tables are in place.
                frmRecalc r = new frmRecalc();
                r.ShowDialog(Form.ActiveForm);
                r.Dispose();
                return true;
            }
            catch (Exception)
            {
                // Any exception from any step gives false; nothing here undoes the steps that
                // already ran.
                return false;
            }
        }

        ///<summary>
        /// txt標準ファイルから保存データをセットアップ
        ///</summary>
        private void set_defkomokuS(string csvconnstr)
        {
            // The item tables and the M_ setup keys are cleared so the rebuild starts from empty.
            DBExec("DELETE * FROM komokuTBL;");
            DBExec("DELETE * FROM utiwakeTBL;");
            DBExec("DELETE * FROM setup WHERE item Like 'M_*'");
            DBExec("SELECT * INTO txtimport FROM [" + csvconnstr + "].komoku.txt");
            //nullを無いものとして検出できるように""を入れておく
            DBExec("UPDATE txtimport SET txtimport.内訳='' WHERE txtimport.内訳 is NUll");

            //mdb抽出データの先頭部分との整合を保つ
            string codestr1 = "SELECT * FROM txtimport WHERE 内訳='' ";
            // In the text file, parent rows have an empty 内訳 and child rows have a non-empty one.
            string codestr2 = "SELECT * FROM txtimport WHERE 内訳<>'' ";

            //項目開始行の記録
            int dsprow = 1;
            //収入項目
            AddKomoku("収入", 0, Ctype.SUBIN, dsprow++);
            // The header takes dsprow 1, so M_2=-1 marks the row where the income items begin.
            writeDef("M_" + dsprow.ToString(), "-1");
            DataTable pdt = GetTable(codestr1 + " AND 項目分類='収入' ORDER BY 表示順");
            foreach (DataRow pr in pdt.Rows)
            {
                string kname = pr["項目"].ToString();   //項目名文字列
                // The code returned here becomes the parent of this item's children.
                int pcode = AddKomoku(kname, 0, Ctype.INCOME, dsprow++);
                DataTable cdt = GetTable(codestr2 + " AND 項目=" + SafeSQLStr(kname) + " ORDER BY 表示順");
                // c2 numbers the children of each parent from 1, in 表示順 order.
                int c2 = 1;
                foreach (DataRow cr in cdt.Rows)
                {
                    string oyaname = cr["内訳"].ToString();
                    //内訳項目
                    AddKomoku(oyaname, pcode, Ctype.INCOME, dsprow++, c2);
                    AddUtiwake(oyaname, c2, pcode, true);
                    c2++;
                }   //内訳項目ループ
            }
            //支出項目
            AddKomoku("支出", 0, Ctype.SUBOUT, dsprow++);
            // The key records the dsprow just after the expense header, where the expense items
            // begin.
            writeDef("M_" + dsprow.ToString(), "-1");
            pdt = GetTable(codestr1 + " AND 項目分類='支出' ORDER BY 表示順");
            foreach (DataRow pr in pdt.Rows)
            {
                string kname = pr["項目"].ToString();   //項目名文字列
                int pcode = AddKomoku(kname, 0, Ctype.EXPENSE, dsprow++);
                DataTable cdt = GetTable(codestr2 + " AND 項目=" + SafeSQLStr(kname) + " ORDER BY 表示順");
                int c2 = 1;
                foreach (DataRow cr in cdt.Rows)
                {
                    string oyaname = cr["内訳"].ToString();
                    //内訳項目
                    AddKomoku(oyaname, pcode, Ctype.EXPENSE, dsprow++, c2);
                    AddUtiwake(oyaname, c2, pcode, true);
                    c2++;
                }   //内訳項目ループ
            }
            //口座項目
            AddKomoku("口座", 0, Ctype.SUBMOVE, dsprow++);
            AddKomoku("口座引出", 0, Ctype.ACCOUT, dsprow++);
            AddKomoku("口座預金", 0, Ctype.ACCIN, dsprow++);
            AddKomoku("口座振替", 0, Ctype.ACCEX, dsprow++);
            DBExec("DROP TABLE txtimport");
        }
    }
}
