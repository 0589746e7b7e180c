/*
 * Checks that Access-dialect SQL, passed through M10data's own DBExec, GetTable and GetTableValue,
 * gives the expected rows and values on a fresh ledger made from the template. The constructor
 * creates and opens a uniquely named ledger, looks up the 食費 category and inserts three kakei rows
 * in ID order: a/100 on day 45000, a/200 and b/50 on day 45001. first holds the first row's ID.
 * Each test runs one dialect feature against those rows, and Dispose closes the ledger.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using mom10;
using Xunit;

// Access SQL on SQLite: each rewrite rule of the OleDb replacement (database.md §5), run through M10data's
// own DBExec/GetTable on a ledger made from the template, must give the answer Jet gives.
public class SqlRewriteTests : IDisposable
{
    readonly M10data m;
    readonly int food, first;

    public SqlRewriteTests()
    {
        // The global is set too, since code reached through the window and the ledger reads
        // M10.m10d.
        M10.m10d = m = new M10data();
        // A main window is made only when no earlier test left one.
        if (M10.frmmaster == null) M10.frmmaster = new frmMain();
        string name = "sq" + Guid.NewGuid().ToString("N");
        // CreateDB is expected to return false when the ledger is made; OpenDB must then return
        // true.
        Assert.False(m.CreateDB(name, m.GetDataTemplate().DocumentElement));
        Assert.True(m.OpenDB(name));
        food = m.getKomoku("食費").komoku;
        // The day numbers are OLE Automation dates: 45000 is 15 March 2023, matching the modified
        // text.
        first = Kakei("a", 100, 45000, "2023/03/15 10:00:00");
        Kakei("a", 200, 45001, "2023/03/16 10:00:00");
        Kakei("b", 50, 45001, "2023/03/16 11:00:00");
    }

    public void Dispose() { m.CloseDB(true); }

    int Kakei(string memo, int money, int iday, string modified)
    {
        // Values are pasted into the SQL text, so memo must hold no quote; DBExec's result is read
        // as the new row's ID.
        return (int)m.DBExec("INSERT INTO kakei(iday,cday,komoku,utiwake,[money],[memo],bank,modifyday) VALUES (" + iday + "," + iday + "," + food + ",''," + money + ",'" + memo + "',1,'" + modified + "')");
    }
    /// <summary>
    /// First cell of the first row; an empty result throws.
    /// </summary>
    object Value(string sql) { return m.GetTable(sql).Rows[0][0]; }
    /// <summary>
    /// Invariant culture keeps numbers comparable as text, such as "3.5".
    /// </summary>
    string[] Column(string sql) { return m.GetTable(sql).Rows.Cast<DataRow>().Select(r => Convert.ToString(r[0], CultureInfo.InvariantCulture)).ToArray(); }
    int Count(string where) { return m.GetTableValue("SELECT Count(*) FROM kakei WHERE " + where); }

    [Fact]
    public void DistinctrowIsDropped()
    {
        Assert.Equal("収入", Value("SELECT DISTINCTROW komokuname FROM komokuTBL WHERE ctype=8;"));
        m.DBExec("UPDATE DISTINCTROW kakei SET kakei.comment = 'x' WHERE (((kakei.memo)='b'));");
        // Rows are in ID order; only the third, memo b, gets the comment.
        Assert.Equal(new[] { "", "", "x" }, Column("SELECT comment FROM kakei ORDER BY ID"));
    }

    [Theory]
    [InlineData("DELETE * FROM kakei WHERE memo='a'")]
    [InlineData("DELETE kakei FROM kakei WHERE memo='a'")]
    [InlineData("DELETE kakei.* FROM kakei WHERE (((kakei.memo)='a'));")]
    [InlineData("DELETE DISTINCTROW kakei.memo, kakei.* FROM kakei WHERE ((kakei.memo='a'));")]
    [InlineData("DELETE kakei.* FROM kakei INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku WHERE kakei.memo='a' AND komokuTBL.ctype=1;")]
    public void DeleteFormsDeleteTheChosenRowsOnly(string sql)
    {
        // Each form must remove both a rows and keep b; the join form passes only if 食費 has ctype
        // 1.
        m.DBExec(sql);
        Assert.Equal(new[] { "b" }, Column("SELECT memo FROM kakei"));
    }

    [Fact]
    public void DeleteThroughALeftJoinRemovesOrphansOnly()
    {
        m.DBExec("INSERT INTO receipt (kakei, iday, receiptno) VALUES (" + first + ", 45000, 1)");
        // 9999 points at no kakei row, so only this receipt is an orphan.
        m.DBExec("INSERT INTO receipt (kakei, iday, receiptno) VALUES (9999, 45000, 2)");
        m.DBExec("DELETE receipt.* FROM receipt LEFT JOIN kakei ON receipt.kakei = kakei.ID WHERE (((kakei.ID) Is Null) and receipt.kakei>0);");
        Assert.Equal(new[] { "1" }, Column("SELECT receiptno FROM receipt"));
    }

    [Fact]
    public void TopTakesTheFirstRowsInOrder()
    {
        Assert.Equal(200m, (decimal)m.GetTable("SELECT TOP 1 * FROM kakei ORDER BY money DESC;").Rows[0]["money"]);
        Assert.Equal(new[] { "50", "100" }, Column("SELECT TOP 2 money FROM kakei ORDER BY money"));
        // Two rows share 45001, and DISTINCT applies before TOP 1.
        Assert.Equal(new[] { "45001" }, Column("SELECT DISTINCT TOP 1 iday FROM kakei ORDER BY iday DESC"));
    }

    [Fact]
    public void SelectIntoMakesATableOfTheSameTypes()
    {
        m.DBExec("SELECT DISTINCTROW kakei.*, komokuTBL.komokuname INTO kcopy FROM kakei INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku WHERE kakei.memo='a';");
        // Rows[1] is the second copied a row, the one with 200.
        DataRow r = m.GetTable("SELECT * FROM kcopy ORDER BY ID").Rows[1];
        Assert.Equal(200m, (decimal)r["money"]);
        Assert.Equal(45001, (int)r["iday"]);
        // The text modifyday of the source comes back typed as a date in the copy.
        Assert.Equal(new DateTime(2023, 3, 16, 10, 0, 0), (DateTime)r["modifyday"]);
        Assert.Equal("食費", (string)r["komokuname"]);
        Assert.Equal(2, m.GetTableValue("SELECT Count(*) FROM kcopy"));
    }

    [Fact]
    public void UpdateThroughAJoinSetsTheNamedTable()
    {
        m.DBExec("INSERT INTO receipt (kakei, iday, receiptno) VALUES (" + first + ", 45000, 77)");
        m.DBExec("UPDATE DISTINCTROW kakei INNER JOIN receipt ON kakei.ID = receipt.kakei SET kakei.receipt = receipt.receiptno+1, kakei.comment = 'r';");
        // Only the first row has a receipt: 77 + 1 = 78.
        Assert.Equal(new[] { "78", "0", "0" }, Column("SELECT receipt FROM kakei ORDER BY ID"));
        m.DBExec("INSERT INTO hinmei (memo, money, quantity, kana) VALUES ('a', 1, 1, '')");
        // hinmei now has memo a, so only the b row finds no match and gets its memo; the first row
        // keeps r from the earlier update.
        m.DBExec("UPDATE DISTINCTROW kakei LEFT JOIN hinmei ON kakei.memo = hinmei.memo SET kakei.comment = kakei.memo WHERE hinmei.memo Is Null;");
        Assert.Equal(new[] { "r", "", "b" }, Column("SELECT comment FROM kakei ORDER BY ID"));
    }

    [Fact]
    public void UpdateOfOwnTableColumnsNamedWithTheTable()
    {
        m.DBExec("UPDATE kakei SET kakei.memo = [kakei].[memo] + 'z', kakei.[money] = kakei.money * 2 WHERE kakei.memo = 'b'");
        Assert.Equal(new[] { "a", "a", "bz" }, Column("SELECT memo FROM kakei ORDER BY ID"));
        // 50 × 2 = 100 after the update.
        Assert.Equal(100m, (decimal)Value("SELECT money FROM kakei WHERE memo='bz'"));
    }

    [Fact]
    public void DateLiteralsAndDateTextMeetTheDayNumbers()
    {
        Assert.Equal(2, Count("modifyday >= #2023/03/16#"));
        // Only the first row was modified before the 16th.
        Assert.Equal(1, Count("modifyday < #2023/03/16# AND iday = 45000"));
        Assert.Equal(new DateTime(2023, 3, 15, 10, 0, 0), (DateTime)Value("SELECT modifyday FROM kakei WHERE ID=" + first));
    }

    [Theory]
    [InlineData("Q[_]%", 2)]       // [_] is a literal underscore
    [InlineData("Q_*", 1)]         // under OLE DB _ is any one character and * is literal
    [InlineData("Q%", 4)]
    [InlineData("q_1", 2)]         // case does not matter
    public void LikeWildcardsAsJetUnderOleDb(string pattern, int n)
    {
        // Q[_]% counts Q_1 and q_2; Q_* counts only QA*; Q% counts all four; q_1 counts Q_1 and
        // QX1.
        foreach (string k in new[] { "Q_1", "QX1", "q_2", "QA*" }) m.writeDef(k, "1");
        Assert.Equal(n, m.GetTableValue("SELECT Count(*) FROM setup WHERE item Like '" + pattern + "'"));
    }

    [Theory]
    [InlineData("Year(iday) * 10000 + Month(iday) * 100 + Day(iday)", "20230315")]
    [InlineData("Day([iday]+1)", "16")]
    [InlineData("CLng('12')", "12")]
    [InlineData("CLng(2.5) + CLng(3.5)", "6")]      // rounds half to even
    [InlineData("CStr(money) + 'x'", "100x")]
    [InlineData("Val('12abc') * 2", "24")]
    [InlineData("Int(-2.5)", "-3")]
    [InlineData("Len(memo + 'bc')", "3")]
    [InlineData("Right('abcdef', 2)", "ef")]
    [InlineData("IIf(money > 50, 'big', 'small')", "big")]
    [InlineData("7 Mod 3", "1")]
    [InlineData("7 / 2", "3.5")]
    [InlineData("7 \\ 2", "3")]
    [InlineData("'a' + memo", "aa")]
    [InlineData("Abs(-money)", "100")]
    public void JetFunctionsAndOperators(string expr, string expected)
    {
        // Every expression is evaluated on the first row: memo a, money 100, day 45000.
        Assert.Equal(expected, Convert.ToString(Value("SELECT " + expr + " AS v FROM kakei WHERE ID=" + first), CultureInfo.InvariantCulture));
    }

    [Fact]
    public void IntegerConstantsInGroupByAreIgnored()
    {
        // The constants 6 and -1 in GROUP BY are ignored; for a the sum is 100 + 200 = 300 and
        // Last gives 200, the later row.
        Assert.Equal(new[] { "a 300 200", "b 50 50" }, m.GetTable("SELECT ALL memo, Sum(money) AS s, Last(money) AS l, 6 AS six FROM kakei GROUP BY memo, 6, -1 HAVING Sum(money) > 0 ORDER BY memo")
            .Rows.Cast<DataRow>().Select(r => r["memo"] + " " + r["s"] + " " + r["l"]).ToArray());
        // Grouped by cday alone, giving one row per day, 45000 and 45001.
        Assert.Equal(new[] { "45000 -1", "45001 -1" }, m.GetTable("SELECT kakei.cday, -1 AS dsprow, Sum(money) AS s FROM kakei GROUP BY kakei.cday, -1, Val([utiwake])*8;")
            .Rows.Cast<DataRow>().Select(r => r["cday"] + " " + r["dsprow"]).ToArray());
    }

    [Fact]
    public void TableNamesResolveThroughViewsSubqueriesAndJoins()
    {
        // kakeilist4 is queried with columns qualified by kakei and komokuTBL, which must resolve
        // through it.
        Assert.Equal(new[] { "100", "200" }, Column("SELECT money FROM kakeilist4 WHERE ((kakei.memo='a')) ORDER BY kakei.iday, komokuTBL.ctype, kakei.receipt"));
        // The subquery ends in a semicolon and the outer WHERE names kakei, so both must be
        // accepted.
        Assert.Equal(new[] { "b" }, Column("SELECT memo FROM (SELECT * FROM kakei WHERE iday=45001;) WHERE ((kakei.money < 100))"));
        m.DBExec("INSERT INTO shop (shop, kana, LabelID) VALUES ('s', 'す', 3)");
        // No Label row has LabelID 3, so the left join's Label side is null.
        DataRow r = m.GetTable("SELECT * FROM (shop LEFT JOIN Label ON shop.LabelID = Label.LabelID)").Rows[0];
        Assert.Equal(3, (int)r["shop.LabelID"]);            // clashing names come back as table.column
        Assert.Equal(DBNull.Value, r["Label.LabelID"]);
    }

    [Fact]
    public void AndWithANumberIsBitwise()
    {
        foreach (int c in new[] { 1, 2, 3 }) m.DBExec("INSERT INTO ofxbank (momcheck, memo) VALUES (" + c + ", 'm" + c + "')");
        // momcheck 1 and 3 have bit 1 set and 2 does not.
        Assert.Equal(new[] { "m1", "m3" }, Column("SELECT memo FROM ofxbank WHERE (momcheck And 1) <> 0 ORDER BY memo"));
    }
}
