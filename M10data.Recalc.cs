/*
 * Rebuilds the calc summary table from kakei rows and repairs the komokuTBL, utiwakeTBL, bankTBL
 * and hinmei tables that those totals depend on. Recalc drives the whole job: it normalises
 * komokuTBL ordering, builds date ranges in the scratch table _cutRange, and fills calc through
 * InsertCalc and hand-written SQL. It then merges duplicate keys and compacts the database. Each
 * calc row is keyed by cday, dsprow and mmode; mmode mod 8 gives the range kind (0 per day, plus
 * the _cutRange mmode offset), and mmode div 8 gives an account number where one is used. The
 * remaining members are repair and import helpers that share the same tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace mom10 {
    public partial class M10data : IDisposable {

        /// <summary>
        /// データの再集計
        /// </summary>
        public void Recalc(Form frm) {
            readDBpropaty();
            // Progress values go from 5 to 100 and drive the form's display; each later step
            // reports its own percentage before running.
            SetFormText(frm, 5, "集計準備");

            // CreateCutRange returns true only when neither kakei nor budget rows (mmode=2) hold
            // any date, so an empty file skips straight to compaction.
            if (!CreateCutRange()) {
                // Order matters: child rows must be created or removed before repair_make_dsprow
                // renumbers them, and dsprow must be final before any calc row copies it.
                repair_utiwake_cleanup();
                repair_make_dsprow();
                repair_beforerecalc();

                // Dates are stored as OLE Automation day numbers, so the comparison is numeric;
                // kakei rows before Startdate are removed for good, not only left out of the
                // totals.
                DBExec("DELETE * FROM kakei WHERE cday<" + Startdate.ToOADate(), 0);
                DBExec("DELETE * FROM calc WHERE mmode=2 AND cday<" + getCutmon(Startdate).ToOADate(), 0);
                CheckRecalcable();

                SetFormText(frm, 10, "費目別日計,月計,年計");
                // Totals per top-level komoku: InsertCalc writes one per-day row at mmode 0 and
                // one row per _cutRange range at mmode 0 plus that range's mmode.
                InsertCalc("kakei.iday", "komokuTBL.dsprow", "0", "kakei.[money]", "komokuTBL ON kakei.komoku = komokuTBL.komoku", "1=1");

                SetFormText(frm, 20, "内訳別日計,月計,年計");
                // The join is on the child row's name (komokuname equal to kakei.utiwake) under
                // its parent (komoku2), so the totals follow the names kept in sync by
                // repair_utiwake_cleanup.
                InsertCalc("kakei.iday", "komokuTBL.dsprow", "0", "kakei.[money]", "komokuTBL ON (kakei.utiwake = komokuTBL.komokuname) AND (kakei.komoku = komokuTBL.komoku2)", "(kakei.utiwake <> '')");

                SetFormText(frm, 30, "収支別日計,月計,年計,予算");
                string sql;
                // Runs for ctype 0 and ctype 1, with inoutkomoku and inoutkomokuid indexed by that
                // ctype.
                for (int i = 0; i < 2; i++) {
                    InsertCalc("kakei.iday", inoutkomoku[i].ToString(), "0", "kakei.money", "komokuTBL ON kakei.komoku = komokuTBL.komoku", "(komokuTBL.ctype = " + i + ")");
                    // Besides the kakei totals, this adds up the existing budget rows (mmode=2) of
                    // every top-level komoku of that ctype into one budget row per cday under the
                    // ctype's summary dsprow and komoku.
                    sql = "INSERT INTO calc ( dsprow, cday, [Money], mmode, komoku ) SELECT ALL "
                        + inoutkomoku[i] + " AS dsprow, calc.cday, Sum(calc.Money) AS SumMoney, calc.mmode, "
                        + (inoutkomokuid[i]).ToString()
                        + " as komoku FROM komokuTBL INNER JOIN calc ON komokuTBL.komoku = calc.komoku Where ((komokuTBL.ctype = " + i + ") AND (komokuTBL.komoku2 = 0)) GROUP BY "
                        + inoutkomoku[i] + ", calc.cday, calc.mmode, "
                        + (inoutkomokuid[i]).ToString()
                        + " HAVING ((calc.mmode=2));";
                    DBExec(sql, 0);
                }

                SetFormText(frm, 40, "予算年計");
                // Up to here the mmode-4 ranges hold the bounds CreateCutRange derived from
                // cutdayTBL; from here on they run from month YearTop to the day before month
                // YearTop of the next year.
                ModifyCutRange();
                // Each budget row (mmode=2) whose cday falls inside a year range is added into a
                // row dated at that range's cut, with mmode 6 (2 plus the range mmode 4).
                sql = "INSERT INTO calc ( dsprow, cday, [Money], mmode, komoku ) " +
                    "SELECT ALL calc.dsprow, [_cutRange].cut, Sum(calc.Money) AS Moneyの合計, 6 AS 式1, calc.komoku " +
                    "FROM calc, _cutRange " +
                    "Where ((calc.cday >= [st] And calc.cday <= [ed]) And (calc.mmode = 2) And ([_cutRange].mmode = 4)) " +
                    "GROUP BY calc.dsprow, [_cutRange].cut, 6, calc.komoku;";
                DBExec(sql, 0);

                SetFormText(frm, 50, "累積現金日計,月計");
                // Dropping the mmode-4 ranges means the running-balance steps below produce only
                // per-day rows and rows for the mmode-1 ranges.
                DBExec("DELETE DISTINCTROW [_cutRange].mmode, [_cutRange].* FROM _cutRange WHERE (([_cutRange].mmode=4));", 0);
                // bc1 is the bank number of the bankTBL row with a negative bank2; it is pasted
                // into the SQL text of the following steps.
                string bc1 = DBExec("SELECT bank FROM bankTBL WHERE bank2<0", 1).ToString();
                // Cash balance: rows of bank bc1, plus ctype 2 or 3 rows of any other bank, go
                // into dsprow 0 at mmode 0 with the sign flipped for ctype 1 and 3; ctype 5 rows
                // are handled by the next call, keyed by iday instead of cday.
                InsertCalc("kakei.cday", "0", "0", "[money]*IIf([ctype]=1 or [ctype]=3,-1,1)", "komokuTBL ON kakei.komoku = komokuTBL.komoku", "ctype<5 AND ((kakei.bank = " + bc1 + ") Or ((kakei.bank <> " + bc1 + ") And (komokuTBL.ctype = 2 Or komokuTBL.ctype = 3)))");
                InsertCalc("kakei.iday", "0", "0", "[money]*IIf([ctype]=1 or [ctype]=3,-1,1)", "komokuTBL ON kakei.komoku = komokuTBL.komoku", "ctype=5 AND ((kakei.bank = " + bc1 + ") Or ((kakei.bank <> " + bc1 + ") And (komokuTBL.ctype = 2 Or komokuTBL.ctype = 3)))");

                SetFormText(frm, 60, "累積口座日計,月計");
                // Other accounts are staged under dsprow -1 with mmode [bank]*8; here ctype 1 and
                // 2 reduce the balance. Example: bank 3 gives per-day rows at mmode 24 and range
                // rows at 25.
                InsertCalc("kakei.cday", "-1", "[bank]*8", "[money]*IIf([ctype]=1 Or [ctype]=2,-1,1)", "komokuTBL ON kakei.komoku = komokuTBL.komoku", "ctype<5 AND (kakei.bank <> " + bc1 + ")");

                SetFormText(frm, 70, "累積カード日計,月計");
                // Card totals follow InsertCalc's two-query pattern by hand, keyed by bank2 rather
                // than bank, for ctype 0 and 1 rows whose bank2 is positive.
                sql = "INSERT INTO calc ( cday, [Money], dsprow, mmode ) " +
                    "SELECT ALL kakei.cday AS cday, Sum([money]*IIf([ctype]=1,-1,1)) AS Summoney, -1 AS dsprow, [kakei].[bank2]*8 AS mmode " +
                    "FROM (kakei INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) Where ctype<5 AND ((kakei.bank <> " + bc1 + ") And (komokuTBL.ctype = 0 Or komokuTBL.ctype = 1) And (kakei.bank2 > 0)) " +
                    "GROUP BY kakei.cday, -1, [kakei].[bank2]*8;";
                DBExec(sql, 0);
                sql = "INSERT INTO calc ( cday, [Money], dsprow, mmode ) " +
                    "SELECT ALL [_cutRange].cut AS cday, Sum([money]*IIf([ctype]=1,-1,1)) AS Summoney, -1 AS dsprow, [kakei].[bank2]*8+[_cutRange].mmode AS mmode " +
                    "FROM _cutRange, (kakei INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) Where ctype<5 AND ((kakei.bank <> " + bc1 + ") And (komokuTBL.ctype = 0 Or komokuTBL.ctype = 1) And (kakei.bank2 > 0) AND (kakei.cday >= [st] And kakei.cday <= [ed])) " +
                    "GROUP BY [_cutRange].cut, kakei.cday, [kakei].[bank2]*8+[_cutRange].mmode;";
                DBExec(sql, 0);

                SetFormText(frm, 80, "口座振替元日計,月計");
                // For ctype 4 rows the amount is taken off the account whose number is held as
                // text in utiwake, converted with Val.
                InsertCalc("kakei.cday", "-1", "Val([utiwake])*8", "-[money]", "komokuTBL ON kakei.komoku = komokuTBL.komoku", "(kakei.bank <> " + bc1 + ") And (komokuTBL.ctype = 4)");

                SetFormText(frm, 85, "チャージ日計,月計");
                // ctype 5 rows appear twice: added to bank at iday and taken off bank3 at cday.
                InsertCalc("kakei.iday", "-1", "[bank]*8", "[money]", "komokuTBL ON kakei.komoku = komokuTBL.komoku", "ctype=5");
                InsertCalc("kakei.cday", "-1", "[bank3]*8", "-[money]", "komokuTBL ON kakei.komoku = komokuTBL.komoku", "ctype=5");

                SetFormText(frm, 90, "累積再集計");
                // All staging rows at dsprow -1 are summed per cday and mmode into dsprow 0, and
                // the next statement removes the staging rows.
                sql = "INSERT INTO calc ( cday, mmode, [Money], dsprow ) " +
                    "SELECT  calc.cday, calc.mmode, Sum(calc.Money) AS [Money], 0 AS 式1 " +
                    "From calc " +
                    "Where (((calc.dsprow) = -1)) " +
                    "GROUP BY calc.cday, calc.mmode;";
                DBExec(sql, 0);
                DBExec("DELETE DISTINCTROW calc.dsprow, calc.* From calc WHERE ((calc.dsprow=-1));", 0);
                // Merges rows that share dsprow, cday, mmode and komoku: the sums are written at
                // dsprow+10000, the originals are deleted and the offset is taken back. Example:
                // two rows at dsprow 5 holding 100 and 200 become one row at 10005 holding 300,
                // then return to 5. This relies on every existing dsprow being below 10000.
                DBExec("INSERT INTO calc ( cday, [Money], dsprow, mmode, komoku ) " +
                    "SELECT calc.cday, Sum(calc.Money) AS [Money1], [dsprow]+10000 AS dsprow1, calc.mmode, calc.komoku " +
                    "From calc GROUP BY [dsprow]+10000, calc.cday, calc.mmode, calc.komoku", 0);
                DBExec("DELETE * FROM calc WHERE dsprow < 10000", 0);
                DBExec("UPDATE calc SET dsprow=[dsprow]-10000  WHERE dsprow>=10000", 0);
                // 累積指定は削除
                DBExec("DELETE * FROM calc WHERE (mmode mod 8) = 0 AND cday<" + Startdate.ToOADate(), 0);
            }

            SetFormText(frm, 95, "データファイルの最適化");
            // This tail runs even when CreateCutRange found no data. The connection is closed
            // before compaction and reopened on _DataName afterwards.
            repair_easy2();
            CloseDB(true);
            CompactDatabase("", false);
            OpenDB(_DataName, false);

            SetFormText(frm, 100, "完了");

            this.RecalcChange = false;
        }

        /// <summary>
        /// Stores on each budget row (mmode 2 and 6) the komoku of the komokuTBL row that currently
        /// has the same dsprow, so the row can be matched again after dsprow values change.
        /// </summary>
        public void SaveCalcBudgetsKomoku() {
            DBExec("UPDATE calc INNER JOIN komokuTBL ON calc.dsprow = komokuTBL.dsprow SET calc.komoku = [komokuTBL].[komoku] WHERE mmode=2 OR mmode=6;", 0);
        }

        /// <summary>
        /// Reverses SaveCalcBudgetsKomoku by copying the current dsprow of each budget row's
        /// komoku, then deletes budget rows whose komoku no longer exists in komokuTBL.
        /// </summary>
        public void SetCalcBudgetsDsprow() {
            DBExec("UPDATE calc INNER JOIN komokuTBL ON calc.komoku = komokuTBL.komoku SET calc.dsprow = [komokuTBL].[dsprow] WHERE mmode=2 OR mmode=6;", 0);
            DBExec("DELETE calc.* FROM calc LEFT JOIN komokuTBL ON calc.komoku = komokuTBL.komoku  WHERE (mmode=2 OR mmode=6) AND komokuTBL.komoku is null;", 0);
        }

        /// <summary>
        /// Rebuilds _cutRange with one mmode-1 row per cutdayTBL entry and mmode-4 rows grouping
        /// those entries into years. It returns true only when there is no date to work from, and
        /// false after filling the table.
        /// </summary>
        private bool CreateCutRange() {
            int i;

            DropTable("_cutRange");
            DBExec("CREATE TABLE _cutRange ( [id] AUTOINCREMENT PRIMARY KEY, [st] Long, [ed] Long, [cut] Long, [mmode] Integer);", 0);

            DataTable dtt;
            int dd;
            DataTable trg = GetTable("SELECT DISTINCTROW Max(kakei.iday) AS Maxiday, Max(kakei.cday) AS Maxcday FROM kakei;");
            // Falls back to the latest budget date (mmode=2) when kakei holds no rows; that query
            // returns the same value under both column names.
            if (trg.Rows[0]["Maxcday"] == DBNull.Value) {
                trg = GetTable("SELECT DISTINCTROW Max(calc.cday) AS Maxiday, Max(calc.cday) AS Maxcday FROM calc WHERE calc.mmode = 2;");
                if (trg.Rows[0]["Maxcday"] == DBNull.Value) {
                    trg.Dispose();
                    return true;
                }
            }
            // dd becomes the later of the two maxima, and is then raised to one year from today if
            // it is earlier, so ranges always reach at least a year ahead.
            dd = (int)trg.Rows[0]["Maxcday"];
            if (dd < (int)trg.Rows[0]["Maxiday"]) {
                dd = (int)trg.Rows[0]["Maxiday"];
            }
            double st = dd;
            DateTime dt = DateTime.Today;
            dt = dt.AddYears(1);

            if (st < dt.ToOADate()) {
                dt = DateTime.Today;
                dt = dt.AddYears(1);
                dd = (int)dt.ToOADate();
            }
            trg.Dispose();
            // The latest budget date can push dd further still.
            dtt = GetTable("SELECT DISTINCTROW Max(cday) AS Maxiday FROM calc WHERE mmode=2;");
            if (dtt.Rows[0]["Maxiday"] != DBNull.Value) {
                if (dd < (int)dtt.Rows[0]["Maxiday"]) {
                    dd = (int)dtt.Rows[0]["Maxiday"];
                }
            }
            // Every cutdayTBL entry up to dd becomes a range that opens and closes on its cutday;
            // the loop below sets the real end dates.
            DBExec("INSERT INTO _cutRange ( st, ed, cut, mmode ) SELECT DISTINCTROW cutdayTBL.cutday AS st, cutdayTBL.cutday AS ed, cutdayTBL.cutmon AS cut, 1 AS mmode From cutdayTBL Where ((cutdayTBL.cutday <= " + dd + ")) ORDER BY cutdayTBL.cutday;", 0);
            DataTable dt1 = GetTable("SELECT * FROM _CutRange ORDER BY st");
            int st1 = 99999;
            int st2 = 99999;

            // Walks the entries backwards so each range can end the day before the next one
            // starts. Example: cutdays 100, 130 and 161 give ranges 100..129, 130..160 and
            // 161..99999. Year rows added inside the loop go to the end of the table, so the loop
            // never visits them.
            for (i = dt1.Rows.Count - 1; i >= 0; i--) {
                dt1.Rows[i]["ed"] = st1;
                st1 = (int)dt1.Rows[i]["st"] - 1;
                int r1 = (int)dt1.Rows[i]["Cut"];
                dt = DateTime.FromOADate((double)r1);
                bool ff = false;
                // A year row closes whenever an entry's cut month equals YearTop, and always at
                // the first entry, so the earliest dates also fall into a year.
                if (dt.Month == YearTop || i <= 0) {
                    ff = true;
                    if (i == 0) {
                        dt = DateTime.FromOADate((double)r1);
                        // Moving the first entry back 365 days puts a cut month earlier than
                        // YearTop into the previous calendar year.
                        if (dt.Month < YearTop) {
                            r1 -= 365;
                        }
                    }
                }
                if (ff) {
                    // The year row covers from this entry's start to the day before the previously
                    // closed year (99999 for the newest), and its cut is 1 January of the cut's
                    // year.
                    DataRow r1d = dt1.NewRow();
                    r1d["st"] = st1 + 1;
                    r1d["ed"] = st2;
                    dt = DateTime.FromOADate((double)r1);
                    dt = new DateTime(dt.Year, 1, 1);
                    r1d["Cut"] = dt.ToOADate();
                    r1d["mmode"] = 4;
                    dt1.Rows.Add(r1d);
                    st2 = st1;
                }
            }
            UpdateDataTable(dt1, "_CutRange");
            return false;
        }

        // Insert into
        private void InsertCalc(string prm_cday, string prm_dsprow, string prm_mmode, string prm_sum, string Joins, string Wheres) {
            string sql = "INSERT INTO calc ( cday, [Money], dsprow, mmode ) " +
                "SELECT ALL " + prm_cday + " AS cday, Sum(" + prm_sum + ") AS [Summoney], " + prm_dsprow + " AS dsprow, " + prm_mmode + " AS mmode " +
                "FROM kakei INNER JOIN " + Joins + " " + (Wheres == "" ? "" : "Where (" + Wheres + ") ") +
                "GROUP BY " + prm_cday + ", " + prm_dsprow + ", " + prm_mmode + ";";
            DBExec(sql, 0);
            // The cross join with _cutRange adds each kakei row to every range whose st..ed holds
            // its date, which means both a month range and a year range while both kinds exist.
            sql = "INSERT INTO calc ( cday, [Money], dsprow, mmode ) " +
                "SELECT ALL [_cutRange].cut AS cday, Sum(" + prm_sum + ") AS [Summoney], " + prm_dsprow + " AS dsprow, " + prm_mmode + "+[_cutRange].mmode AS mmode " +
                "FROM _cutRange, kakei INNER JOIN " + Joins + " " +
                "Where ((" + Wheres + ") AND (" + prm_cday + " >= [st] And " + prm_cday + " <= [ed])) " +
                "GROUP BY [_cutRange].cut, " + prm_dsprow + ", " + prm_mmode + "+[_cutRange].mmode;";
            DBExec(sql, 0);
        }

        private void ModifyCutRange() {
            DataTable dt2 = GetTable("SELECT [_cutRange].* From _cutRange Where (mmode=4);");
            for (int i = 0; i < dt2.Rows.Count; i++) {
                // Example: with YearTop 4 and a cut in year Y, st becomes 1 April of Y and ed the
                // day before 1 April of Y+1.
                dt2.Rows[i]["st"] =new DateTime(DateTime.FromOADate((int)dt2.Rows[i]["Cut"]).Year, YearTop, 1).ToOADate();
                dt2.Rows[i]["ed"] =new DateTime(DateTime.FromOADate((int)dt2.Rows[i]["Cut"]).Year+1, YearTop, 1).ToOADate() - 1;
            }
            UpdateDataTable(dt2, "_cutRange");
        }

        // 品名リスト作成
        private void make_hinmeitable() {
            // Lists memo texts used more than once per komoku; the result only serves as a count
            // that gates the offer below.
            DataTable dt = GetTable("SELECT DISTINCTROW  kakei.komoku, Last(kakei.utiwake) AS utiwake, kakei.memo, Last(kakei.money) AS [money], 1 AS tax, 0 AS mday, Count(0) AS cnt From kakei GROUP BY kakei.komoku, kakei.memo Having ((kakei.memo <> '') AND ((Count(0))>1))  ORDER BY kakei.komoku, Last(kakei.utiwake), kakei.memo;");
            DataTable dt2 = GetTable("SELECT TOP 1 * FROM hinmei");
            // The offer is made only when hinmei is still empty, so an existing list is never
            // filled a second time.
            if (dt.Rows.Count > 0 && dt2.Rows.Count == 0) {
                if (MsgBox("既存の備考文字列を品名リストとして登録しますか？",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, SoundItem.Talk_どうする, MessageBoxDefaultButton.Button1) == DialogResult.Yes) {
                    DBExec("INSERT INTO hinmei ( [memo], [money], tax, mday, cnt ) SELECT DISTINCTROW kakei.memo, Last(kakei.money) AS [money], 1 AS tax, 0 AS mday, Count(0) AS cnt From kakei GROUP BY kakei.memo Having (((kakei.memo) <> '') And ((Count(0)) > 1)) ORDER BY kakei.memo;", 0);
                    // Fills komoku and utiwake from a kakei row with the same memo and money; rows
                    // with no such match keep a null komoku.
                    DBExec("UPDATE DISTINCTROW kakei INNER JOIN hinmei ON (hinmei.money = kakei.money) AND (kakei.memo = hinmei.memo) SET hinmei.komoku = [kakei].[komoku], hinmei.utiwake = [kakei].[utiwake] WHERE (((hinmei.komoku) Is Null)); ", 0);
                }
                // This cleanup runs whether the user answered yes or no, removing every hinmei row
                // whose komoku has a ctype other than 1.
                DBExec("DELETE DISTINCTROW hinmei.*, komokuTBL.ctype FROM hinmei INNER JOIN komokuTBL ON hinmei.komoku = komokuTBL.komoku WHERE ((komokuTBL.ctype<>1));", 0);
            }
            DBExec("UPDATE DISTINCTROW hinmei SET hinmei.utiwake = '' WHERE (((hinmei.utiwake) Is Null));", 0);
            writeDef("HinmeiCheck", "0");
            dt.Dispose();
            dt2.Dispose();
        }

        // dsprowを一つずらしてn, k2, ct を返す
        private int dsprow_changeup(int n, string w, int k2, int ct) {
            int dsprow_n;
            int dsprow_2;
            // With k2 0 the new row takes the first dsprow of ctype n and dsprow2 0, placing it
            // ahead of that type's existing rows.
            if (k2 == 0) {
                DataTable dt1 = GetTable("SELECT * FROM komokuTBL WHERE ctype=" + n + " ORDER BY dsprow");
                dsprow_n = Convert.ToInt32(dt1.Rows[0]["dsprow"]);
                dsprow_2 = 0;
                dt1.Dispose();

            } else {
                // With a parent k2 the row goes after that parent's last child, or straight after
                // the parent when it has none. Example: a parent at 10 with children at 11 and 12
                // (dsprow2 1 and 2) puts the new row at 13 with dsprow2 3.
                DataTable dt1 = GetTable("SELECT * FROM komokuTBL WHERE komoku2=" + k2 + " ORDER BY dsprow DESC");
                DataRow r1r;
                if (dt1.Rows.Count == 0) {
                    dt1 = GetTable("SELECT * FROM komokuTBL WHERE komoku=" + k2);
                    r1r = dt1.Rows[0];
                } else {
                    r1r = dt1.Rows[0];
                }
                dsprow_n = Convert.ToInt32(r1r["dsprow"]) + 1;
                if (r1r["dsprow2"] == DBNull.Value) {
                    dsprow_2 = 1;
                } else {
                    dsprow_2 = Convert.ToInt32(r1r["dsprow2"]) + 1;
                }
                dt1.Dispose();
            }
            DataTable dt = GetTable("SELECT * FROM komokuTBL WHERE dsprow>=" + dsprow_n + " ORDER BY dsprow");
            for (int i = 0; i < dt.Rows.Count; i++) {
                dt.Rows[i]["dsprow"] = Convert.ToInt32(dt.Rows[i]["dsprow"]) + 1;
            }
            UpdateDataTable(dt, "komokuTBL");

            DataRow r1 = dt.NewRow();
            r1["komokuname"] = w;
            r1["komoku2"] = k2;
            r1["ctype"] = ct;
            r1["dsprow"] = dsprow_n;
            r1["dsprow2"] = dsprow_2;
            // The shifted rows are already saved, so clearing them leaves only the new row for the
            // second UpdateDataTable call.
            dt.Rows.Clear();
            dt.Rows.Add(r1);
            return UpdateDataTable(dt, "komokuTBL");
        }

        //重複科目名の除去
        private void repair_get_komoku() {
            // Gives every top-level name that appears more than once a numeric suffix, the first
            // copy included: two rows named A become A1 and A2, both with dsprow2 reset to 0.
            DataTable dt = GetTable("SELECT komokuname From komokuTBL WHERE komoku2=0 GROUP BY komokuname HAVING (((Count(1))>1));");
            foreach (DataRow r in dt.Rows) {
                DataTable dt2 = GetTable("SELECT * FROM komokuTBL WHERE komoku2=0 AND komokuname=" + SafeSQLStr((string)r["komokuname"]));
                int i = 1;
                foreach (DataRow r1 in dt2.Rows) {
                    DBExec("UPDATE komokuTBL SET komokuname=" + SafeSQLStr((string)r["komokuname"] + i.ToString()) + ",dsprow2=0 WHERE komoku=" + r1["komoku"], 0);
                    i++;
                }
            }
            DBExec("DELETE komokuTBL.komokuname From komokuTBL WHERE komokuTBL.komokuname='NoName'", 0);

            //'収入と支出科目
            dt = GetTable("select * from komoku WHERE ctype=8 AND komoku2 = 0");
            // Makes sure a top-level ctype 8 row exists at dsprow 1, reusing a row named 収入 if
            // present, or moves an existing one back to dsprow 1.
            if (dt.Rows.Count == 0) {
                dt = GetTable("select * from komokuTBL WHERE komokuname='収入' AND komoku2 = 0");
                DataRow r1;
                if (dt.Rows.Count == 0) {
                    r1 = dt.NewRow();
                    r1["komokuname"] = "収入";
                    dt.Rows.Add(r1);
                } else {
                    r1 = dt.Rows[0];
                }
                r1["komoku2"] = 0;
                r1["ctype"] = 8;
                r1["dsprow"] = 1;
                r1["dsprow2"] = 0;
                UpdateDataTable(dt, "komokuTBL");
            } else if ((int)dt.Rows[0]["dsprow"] != 1) {
                dt.Rows[0]["komoku2"] = 0;
                dt.Rows[0]["dsprow"] = 1;
                dt.Rows[0]["dsprow2"] = 0;
                UpdateDataTable(dt, "komokuTBL");
            }

            dt = GetTable("select * from komoku WHERE ctype=9 AND komoku2 = 0");
            // Same for ctype 9 with dsprow 99; unlike ctype 8, an existing ctype 9 row is left
            // where it is, since repair_make_dsprow sets its position anyway.
            if (dt.Rows.Count == 0) {
                dt = GetTable("select * from komokuTBL WHERE komokuname='支出' AND komoku2 = 0");
                DataRow r1;
                if (dt.Rows.Count == 0) {
                    r1 = dt.NewRow();
                    r1["komokuname"] = "支出";
                    dt.Rows.Add(r1);
                } else {
                    r1 = dt.Rows[0];
                }
                r1["komoku2"] = 0;
                r1["ctype"] = 9;
                r1["dsprow"] = 99;
                r1["dsprow2"] = 0;
                UpdateDataTable(dt, "komokuTBL");
            }
            dt = GetTable("select * from komoku WHERE ctype=9 AND komoku2 = 0");
        }

        //科目珍表示標準化
        private void repair_utiwake_cleanup() {
            int i;
            // Every child row is first marked with dsprow2 -1; rows not claimed again below keep
            // the mark and are deleted at the end.
            DBExec("UPDATE komokuTBL SET komokuTBL.dsprow2 = -1 WHERE (komokuTBL.komoku2<>0);", 0);
            // Only top-level rows of ctype 0 and 1 are walked, so children of other ctypes are
            // always among the deleted rows.
            foreach (DataRow r1 in GetTable("SELECT * FROM komokuTBL WHERE komoku2=0 AND ctype<=1 ORDER BY ctype,dsprow").Rows) {
                DataTable dt2 = GetTable("SELECT * FROM utiwakeTBL WHERE komoku = " + r1["komoku"] + " ORDER BY ID");
                i = 1;
                foreach (DataRow r2 in dt2.Rows) {
                    // Renumbers the utiwakeTBL ids of each komoku to 1..n in their old order, and
                    // the new id is written back by the UpdateDataTable call after this inner
                    // loop.
                    if ((int)r2["id"] != i) {
                        r2["id"] = i;
                    }
                    // Only utiwake entries with calc set get a child row, and dsprow2 takes the
                    // entry's position. Example: entries 1 and 3 flagged and 2 not give dsprow2
                    // values 1 and 3.
                    if ((bool)r2["calc"]) {
                        DataTable dt3 = GetTable("SELECT * FROM komokuTBL WHERE komoku2=" + r1["komoku"] + " AND komokuname=" + SafeSQLStr((string)r2["utiwakename"]));
                        DataRow r3;
                        if (dt3.Rows.Count == 0) {
                            r3 = dt3.NewRow();
                            r3["komokuname"] = r2["utiwakename"];
                            r3["komoku2"] = r1["komoku"];
                            r3["ctype"] = r1["ctype"];
                            // New children get dsprow 9999 as a placeholder until
                            // repair_make_dsprow gives them a real position.
                            r3["dsprow"] = 9999;
                            dt3.Rows.Add(r3);
                        } else {
                            r3 = dt3.Rows[0];
                        }
                        r3["dsprow2"] = i;
                        UpdateDataTable(dt3, "komokuTBL");
                        dt3.Dispose();
                    }
                    i++;
                }
                UpdateDataTable(dt2, "utiwakeTBL");
            }
            DBExec("DELETE komokuTBL.dsprow2 From komokuTBL WHERE (komokuTBL.dsprow2=-1);", 0);
        }

        //dsprow配列作成
        private void repair_make_dsprow() {
            // Numbers every komokuTBL row in display order: ctype 8, each ctype 0 parent with its
            // children by dsprow2, ctype 9, each ctype 1 parent with its children, ctype 16, then
            // ctypes 2 to 5. Example: two ctype 0 parents with one child each give 1, 2, 3, 4, 5,
            // and ctype 9 becomes 6. All rows sharing one of ctypes 8, 9, 16 or 2 to 5 get the
            // same number.
            int dsrow = 1;
            DBExec("UPDATE komokuTBL SET dsprow=" + dsrow + " WHERE ctype=8", 0);
            dsrow++;
            foreach (DataRow r1 in GetTable("SELECT komoku FROM komokuTBL WHERE ctype=0 AND komoku2=0 ORDER BY dsprow").Rows) {
                DBExec("UPDATE komokuTBL SET dsprow=" + dsrow + " WHERE komoku=" + r1["komoku"], 0);
                dsrow++;
                foreach (DataRow r2 in GetTable("SELECT komoku FROM komokuTBL WHERE komoku2=" + r1["komoku"] + " ORDER BY dsprow2").Rows) {
                    DBExec("UPDATE komokuTBL SET dsprow=" + dsrow + " WHERE komoku=" + r2["komoku"], 0);
                    dsrow++;
                }
            }
            DBExec("UPDATE komokuTBL SET dsprow=" + dsrow + " WHERE ctype=9", 0);
            dsrow++;
            foreach (DataRow r1 in GetTable("SELECT komoku FROM komokuTBL WHERE ctype=1 AND komoku2=0 ORDER BY dsprow").Rows) {
                DBExec("UPDATE komokuTBL SET dsprow=" + dsrow + " WHERE komoku=" + r1["komoku"], 0);
                dsrow++;
                foreach (DataRow r2 in GetTable("SELECT komoku FROM komokuTBL WHERE komoku2=" + r1["komoku"] + " ORDER BY dsprow2").Rows) {
                    DBExec("UPDATE komokuTBL SET dsprow=" + dsrow + " WHERE komoku=" + r2["komoku"], 0);
                    dsrow++;
                }
            }
            DBExec("UPDATE komokuTBL SET dsprow=" + dsrow + " WHERE ctype=16", 0);
            dsrow++;
            for (int i = 2; i <= 5; i++) {
                DBExec("UPDATE komokuTBL SET dsprow=" + dsrow + " WHERE ctype=" + i, 0);
                dsrow++;
            }
        }

        private void repair_komoku() {
            if (CheckTableExists("_calcYosan")) {
                DBExec("DROP TABLE _calcYosan", 0);
            }
            // Budget rows are copied with their komoku before dsprow values change, so they can be
            // tied to the new numbers afterwards.
            DBExec("SELECT calc.*, komokuTBL.komoku INTO _calcYosan FROM calc INNER JOIN komokuTBL ON calc.dsprow = komokuTBL.dsprow WHERE ((calc.mmode=2 Or calc.mmode=6));", 0);

            repair_get_komoku();
            repair_utiwake_cleanup();
            repair_make_dsprow();

            // Removes kakei rows booked on a ctype 8 or higher row or with a komoku of zero or
            // less.
            DBExec("DELETE kakei.* FROM kakei INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku WHERE (((komokuTBL.ctype)>=8));", 0);
            DBExec("DELETE kakei.* From kakei WHERE (((kakei.komoku)<=0));", 0);
            DBExec("DELETE ALL calc.* from calc;", 0);
            // calc is emptied and only the saved budget rows come back; the LEFT JOIN keeps rows
            // whose komoku is gone, with a null dsprow. The dialog shown next runs the
            // recalculation itself.
            DBExec("INSERT INTO calc ( cday, [Money], mmode, dsprow ) SELECT [_calcYosan].cday, [_calcYosan].Money, [_calcYosan].mmode, komokuTBL.dsprow FROM _calcYosan LEFT JOIN komokuTBL ON [_calcYosan].komoku = komokuTBL.komoku;", 0);
            frmRecalc frm = new frmRecalc();
            frm.ShowDialog(Form.ActiveForm);
            frm.Dispose();
        }

        //mom1のbankファイルインポート
        private void mom1bank_import(string dpath) {
            // binp is rebuilt on every call and maps each bank number read from the file to the
            // bank used in bankTBL.
            binp = new Dictionary<int, int>();
            DataTable dt2 = GetTable("SELECT * FROM bankTBL WHERE dsprow > 0 AND bank2 = 0 ORDER BY dsprow DESC");
            // New banks are numbered after the highest dsprow among top-level banks, or from 1
            // when there are none.
            int dsprow = 1;
            if (dt2.Rows.Count > 0) {
                dsprow = (int)dt2.Rows[0]["dsprow"] + 1;
            }
            if (System.IO.File.Exists(dpath + "bankname.dat")) {
                var sr = new System.IO.StreamReader(dpath + "bankname.dat", System.Text.Encoding.GetEncoding("shift_jis"));
                try {
                // The file holds a count line, then six lines per bank: name, short name, start
                // day, memo, start money and the bank's number in the file. A malformed line
                // throws, and the finally block still closes the reader.
                int i = int.Parse(sr.ReadLine());
                for (int j = 1; j <= i; j++) {
                    string bname = sr.ReadLine().Trim();
                    if (bname == "") {
                        bname = "口座（不明）";
                    }
                    string bname2 = sr.ReadLine().Trim();
                    if (bname2 == "") {
                        // An empty short name falls back to the first eight characters of the
                        // name.
                        bname2 = bname.Length > 8 ? bname.Substring(0, 8) : bname;
                    }
                    DataTable dt1 = GetTable("SELECT * FROM bankTBL WHERE bankname2=" + SafeSQLStr(bname2));
                    DialogResult ret = DialogResult.No;
                    // A bank whose short name already exists is offered to the user for merging;
                    // when no bank matches, ret stays No and a new row is always inserted.
                    if (dt1.Rows.Count > 0) {
                        string n = "\u3000\u3000\u3000  既存\u3000\u3000 -- \u3000\u3000新規\n" +
                            "口座名: " + dt1.Rows[0]["bankname"] + "-- " + bname + "\n" +
                            "略称: " + dt1.Rows[0]["bankname2"] + "-- " + bname2 + "\n" +
                            "口座名がが重複してます。\n同じ口座ですか？";
                        ret = MsgBox(n, MessageBoxButtons.YesNo, MessageBoxIcon.Question, SoundItem.Talk_あれ, MessageBoxDefaultButton.Button1);
                    }
                    DateTime startday = DateTime.Parse(sr.ReadLine());
                    string memo = sr.ReadLine();
                    int startmoney = int.Parse(sr.ReadLine());
                    int mom1bank = int.Parse(sr.ReadLine());
                    int m2bank2;
                    if (ret == DialogResult.No) {
                        DataRow r2 = dt1.NewRow();
                        r2["bankname"] = bname;
                        r2["bankname2"] = bname2;
                        r2["startday"] = startday.ToOADate();
                        r2["memo"] = memo;
                        r2["startmoney"] = startmoney;
                        r2["calc"] = 0;
                        r2["bank2"] = 0;
                        r2["enable"] = true;
                        r2["mon"] = 0;
                        r2["cut"] = 0;
                        r2["dsprow"] = dsprow;
                        dsprow++;
                        dt1.Rows.Add(r2);
                        m2bank2 = UpdateDataTable(dt1, "bankTBL");
                    } else {
                        // A merged bank takes the imported start day and money only when they are
                        // earlier than its own.
                        if (Convert.ToDouble(dt1.Rows[0]["startday"]) > startday.ToOADate()) {
                            dt1.Rows[0]["startday"] = startday.ToOADate();
                            dt1.Rows[0]["startmoney"] = startmoney;
                            UpdateDataTable(dt1, "bankTBL");
                        }
                        m2bank2 = (int)dt1.Rows[0]["bank"];
                    }
                    //連想配列に追加
                    binp.Add(mom1bank, m2bank2);
                }
                } finally {
                sr.Close();
                }
            }
        }

        //mom1のstartday更新
        private void mom1startday_update(DateTime dt, int mo, int c) {
            // Assumes exactly one bankTBL row with bank2 -1, and moves its start day and start
            // money to the given values only when dt is earlier than the current start day.
            DataTable dt2 = GetTable("SELECT * FROM bankTBL WHERE bank2=-1");
            if ((int)dt2.Rows[0]["startday"] > dt.ToOADate()) {
                dt2.Rows[0]["startday"] = dt.ToOADate();
                dt2.Rows[0]["startmoney"] = mo;
                UpdateDataTable(dt2, "bankTBL");
                checkCutday(dt, false);
            }
        }
    }
}
