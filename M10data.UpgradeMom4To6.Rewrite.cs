/*
 * Upgrades an older Access/Jet database file in place to the current layout. It checks schema and
 * settings, then adds missing tables, columns and views, widens text columns and rewrites stored
 * codes. make_table4 handles the oldest layout and records the new layout in settings. make234data
 * fills nulls in diary, builds notebook records from an ini file and then runs data_conv5 to remap
 * weather and holiday rows. make5data and make6data add later tables and raise the DataType
 * setting only when the stored value sorts lower, and append56mdd copies diary, image, holiday and
 * icon rows from a second database file into this one.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data.Common;
using System.Data;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.PerformanceData;
using System.Runtime.CompilerServices;
using C1.Win.C1Command;
using C1.Win.C1FlexGrid;

namespace mom10
{
	public partial class M10data : IDisposable
	{
		//
		private void make_table4() {

		set_kana4olddata("hinmei", "memo");
		set_kana4olddata("shop", "shop");


		// cardbank テーブルがなかったら
		if (!CheckTableExists("cardbank"))
		{
		// cardbank テーブル作成
		DBExec("create table cardbank([id] AUTOINCREMENT, [card] Long, [xday] Long, [bank] Long); ");
		// 銀行↔クレジットカードの対応テーブル作成 クレジットカード種別帯状で銀行ありのものをＩＮＳＥＲＴする
		DBExec("INSERT INTO cardbank ( card, xday, bank ) SELECT bankTBL.bank, bankTBL_1.startday, bankTBL.bank2 FROM bankTBL INNER JOIN bankTBL AS bankTBL_1 ON bankTBL.bank2 = bankTBL_1.bank WHERE (((bankTBL.bank2)>0));");

		}

		// A null schema row means the column is missing, so the block below runs only once per
		// file.
		var drw = GetColumnSchema("macrok", "st2");
		// 既存のマクロキー設定を変換する
		if (drw == null)
		{
		DBExec("ALTER TABLE macrok ADD COLUMN st2 Text(16)  DEFAULT '' NOT NULL");
		// Uses Jet integer division (\) and Mod to repack the flag bits. Bits 1 and 2 stay where
		// they are, bit 0 moves to the value 16, and bits from 3 up are dropped. Example: stat 13
		// gives 13\8 = 1, 13 - 8 = 5, 5\2*2 = 4, then 13 Mod 2 = 1 adds 16, for a result of 20.
		DBExec("UPDATE macrok SET macrok.stat =  (([stat]-([stat]\\8)*8)\\2)*2+([stat] Mod 2)*16;");
		DBExec("UPDATE macrok SET macrok.st2 = '1111111111110';");
		}

		// T5 20031201
		drw = GetColumnSchema("diary", "event1");
		// 旧型ファイルの場合、新型に変換　ここでT5での変更
		if (drw == null)
		{
		// The three new event columns must exist before ConvertOldEventIcon, which writes into
		// them.
		DBExec("ALTER TABLE diary ADD COLUMN event1 Integer DEFAULT 0 NOT NULL");
		DBExec("ALTER TABLE diary ADD COLUMN event2 Integer DEFAULT 0 NOT NULL");
		DBExec("ALTER TABLE diary ADD COLUMN event3 Integer DEFAULT 0 NOT NULL");
		DBExec("ALTER TABLE diary ADD COLUMN title2 Text(40) DEFAULT '' NOT NULL");

		// Runs while the old icon and events columns still exist, because the conversion reads
		// them. The drops below must come after it.
		ConvertOldEventIcon();

		// Fills nulls with the defaults the rest of the program expects: an empty title and memo,
		// temp -200 and tenki -1.
		DBExec("UPDATE diary SET diary.Title=''  WHERE diary.Title is Null");
		DBExec("UPDATE diary SET diary.Title2=''  WHERE diary.Title2 is Null");
		DBExec("UPDATE diary SET diary.memo='' WHERE diary.memo is Null");
		DBExec("UPDATE diary SET diary.temp=-200 WHERE diary.temp is Null");
		DBExec("UPDATE diary SET diary.tenki=-1 WHERE diary.tenki is Null");

		// Failures of the drops are swallowed, so a file that lacks either column still finishes
		// the upgrade.
		try
		{
		// 旧型Icon・events列を消す
		DBExec("ALTER TABLE diary DROP COLUMN icon ");
		DBExec("ALTER TABLE diary DROP COLUMN events ");
		}
		catch (Exception) {
		}
		}

		// 変換時、SeisaiFormをダイアログとして開いた時に日付が1/1になってしまう件
		DBExec("UPDATE diary SET diary.event1=0  WHERE diary.event1 is Null");
		// Runs on every upgrade, not only on a fresh conversion, so rows that were added later
		// with null events also get 0.
		DBExec("UPDATE diary SET diary.event2=0  WHERE diary.event2 is Null");
		DBExec("UPDATE diary SET diary.event3=0  WHERE diary.event3 is Null");

		drw = GetColumnSchema("diarycg", "cgdraw");
		// 旧型ファイルの場合、新型に変換　ここでT5での変更
		if (drw == null)
		{
		// LongBinary is Jet's binary large-object type.
		DBExec("ALTER TABLE diarycg ADD COLUMN cgdraw LongBinary");
		DBExec("ALTER TABLE diarycg ADD COLUMN cgmask LongBinary");
		}
		// T5の為の新しいテーブルを作成
		if (!CheckTableExists("yearevent"))
		{
		// The memo columns are NOT NULL without a default, so any insert into yearevent must
		// supply all five memo values.
		DBExec("create table yearevent([date] Datetime, [cgdata] LongBinary, [cgdraw] LongBinary, [cgmask] LongBinary, [memo1] Text(80) NOT NULL, [icon1] Integer, [memo2] Text(80) NOT NULL, [icon2] Integer, [memo3] Text(80) NOT NULL,[icon3] Integer, [memo4] Text(80) NOT NULL, [icon4] Integer, [memo5] Text(80) NOT NULL, [icon5] Integer);");
		}

		if (!CheckTableExists("holiday"))
		{
		DBExec("create table holiday([id] AUTOINCREMENT PRIMARY KEY, [mode] Integer, [fday] Datetime, [atweek] Integer,[weekno] Integer, [Title] Text(30)); ");
		}

		if (!CheckTableExists("orgicon"))
		{
		DBExec("create table orgicon(iconno Integer, Title Text(20), cgdata LongBinary);");
		}

		// 他の機能も11件入力できるように
		drw = GetColumnSchema("notedata", "Col11");
		// Col11 is the marker: if it exists, every later column and the widening of Col1 to Col10
		// are assumed done.
		if (drw==null)
		{
		// 他の機能も11件入力できるように
		for (int i = 11; i <= UtiwakeMaxLength; i++)
		{
		// Adds Col11 up to UtiwakeMaxLength. If that constant is below 11, this loop adds nothing.
		DBExec("ALTER TABLE notedata ADD COLUMN Col" + i.ToString() + " Text(100) DEFAULT '' NOT NULL");
		}
		for (int i = 1; i <= 10; i++)
		{
		// Widens the first ten columns to the same Text(100) width as the new ones.
		DBExec("ALTER TABLE notedata ALTER COLUMN Col" + i.ToString() + " Text(100)");
		}
		}

		if(!CheckViewExists("btmplist2")) {
		// DISTINCTROW with GROUP BY keeps one row per memo, price, shop, item and category. It
		// takes the latest iday with Max and a comment with Last.
		CreateView("btmplist2", "SELECT DISTINCTROW btmp_price.memo, btmp_price.price, kakei.shop, Max(kakei.iday) AS iday, kakei.utiwake, komokuTBL.komokuname, komokuTBL.dsprow, Last(kakei.comment) AS comment2 FROM btmp_price INNER JOIN ((kakei LEFT JOIN receipt ON kakei.ID = receipt.kakei) INNER JOIN komokuTBL ON kakei.komoku = komokuTBL.komoku) ON (btmp_price.price = kakei.price) AND (btmp_price.memo = kakei.memo) GROUP BY btmp_price.memo, btmp_price.price, kakei.shop, kakei.utiwake, komokuTBL.komokuname, komokuTBL.dsprow;");
		// The older btmplist view is dropped only when btmplist2 was just created here.
		DBExec("DROP VIEW btmplist");
		}

		if(!CheckViewExists("bottompricelist5")) {
		// The join is on equal money and iday, so several kakei rows with the same amount on the
		// same day each give a row.
		CreateView("bottompricelist5", "SELECT bottompricelist4.*, kakei.comment AS comment2 FROM bottompricelist4 LEFT JOIN kakei ON (bottompricelist4.money = kakei.money) AND (bottompricelist4.iday = kakei.iday);");
		}



		drw = GetColumnSchema("komokuTBL", "komokuname");
		// 項目名の変更 text(20)	
		if ((int)drw["ColumnSize"] == 16) {
		DBExec("ALTER TABLE komokuTBL ALTER COLUMN komokuname text(20)");
		DBExec("ALTER TABLE utiwakeTBL ALTER COLUMN utiwakename text(20)");
		DBExec("ALTER TABLE kakei ALTER COLUMN utiwake text(20)");
		DBExec("ALTER TABLE hinmei ALTER COLUMN utiwake text(20)");

		// The bankTBL widenings are inside their own try, so a failure there does not stop the
		// rest of the upgrade.
		try {
		DBExec("ALTER TABLE bankTBL ALTER COLUMN bankname text(40)");
		DBExec("ALTER TABLE bankTBL ALTER COLUMN bankname2 text(10)");
		}
		catch (Exception)
		{
		}

		}

		drw = GetColumnSchema("bankTBL", "memo");
		// 口座メモの変更 text(40)	
		if ((int)drw["ColumnSize"] < 40) {
		DBExec("ALTER TABLE bankTBL ALTER COLUMN [memo] text(40)");
		}

		if(!CheckViewExists("bottompricelist51")) {
		// Creates the replacement view from STR_bottompricelist51 first, then drops
		// bottompricelist5.
		CreateView("bottompricelist51", STR_bottompricelist51);
		DropView("bottompricelist5");
		}

		//データ型を変更する

		//kakei price
		drw = GetColumnSchema("kakei", "price");
		// Jet's money (currency) type comes back as System.Decimal, so any other reported type is
		// converted. Converting an already-decimal column is skipped.
		if (drw["DataType"].ToString() != "System.Decimal") DBExec("ALTER TABLE kakei ALTER COLUMN [price] money");

		//hinmei price
		drw = GetColumnSchema("hinmei", "price");
		if (drw["DataType"].ToString() != "System.Decimal") DBExec("ALTER TABLE hinmei ALTER COLUMN [price] money");

		//bankTBL startmoney
		drw = GetColumnSchema("bankTBL", "startmoney");
		if (drw["DataType"].ToString() != "System.Decimal") DBExec("ALTER TABLE bankTBL ALTER COLUMN [startmoney] money");

		// These two settings mark the file as converted. The next step keys on the DataType value.
		writeDef("DataType", "MOM4");
		//バージョン変換完了
		writeDef("mom4Check", "True");
		}
		/// <summary>
		/// events列をevent1,2,3に変換する。
		/// </summary>
		private void ConvertOldEventIcon()
		{
		// Maps an old icon index (0 to 100) to a new event number. Stored codes are used only as
		// indexes into it.
		int[] IconShuweMap = new int[] {
		/* 00 */ 0,407,320,101,311,312,201,202,601,306, 305,307,602,603,604,401,619,203,105,313,
		501,605,620,621,622,623,624,223,224,321, 301,309,308,508,310,328,329,222,314,315,
		322,316,317,503,505,506,504,204,507,606, 607,509,510,213,214,110,104,404,111,112,
		511,512,516,502,323,324,325,318,205,206, 207,330,220,221,319,208,209,210,212,408,
		211,402,403,608,609,225,226,227,228,229, 230,610,611,219,612,613,614,615,616,617,
		618
        };

		// 既存の予定icon/eventsを変換する
		DataTable dt = GetTable("SELECT * FROM diary");
		DataRow drw = GetColumnSchema("diary", "events");
		// No events column: event1 to event3 already hold old indexes, so each is replaced in
		// place by its mapped number.
		if (drw==null) {
		foreach (DataRow drow in dt.Rows) {
		drow["event1"] = IconShuweMap[Convert.ToInt32(drow["event1"])];
		drow["event2"] = IconShuweMap[Convert.ToInt32(drow["event2"])];
		drow["event3"] = IconShuweMap[Convert.ToInt32(drow["event3"])];
		}
		} else {
		foreach (DataRow drow in dt.Rows) {
		int iw = 0;
		// Takes the packed number from events. If that text does not parse as an integer, it falls
		// back to the Icon column.
		if (!int.TryParse(drow["events"].ToString(), out iw)) iw=(int)drow["Icon"];
		// Three 7-bit fields, lowest first. Example: iw = 3 + 5*128 + 2*16384 = 33411 gives index
		// 3 for event1, 33411 % 16384 / 128 = 5 for event2 and 33411 / 16384 = 2 for event3.
		drow["event1"] = IconShuweMap[iw % 128 ];
		drow["event2"] = IconShuweMap[iw % 16384 / 128 ];
		drow["event3"] = IconShuweMap[iw % 2097152 / 16384 ];
		}
		}

		// Writes the changed rows back to diary in one pass.
		UpdateDataTable(dt, "diary", "");
		}

		// メモ帳のデータベースを新規に作成する
		//---------------------------------------------------------------------
		public int make_memotable(int noteno, string[] nn, int f) {
		//---------------------------------------------------------------------
		DataTable dwk = GetTable("SELECT * FROM notebook WHERE 1=0");
		// The WHERE 1=0 query gives an empty table with notebook's columns for the worker overload
		// to add rows to.
		int ret = make_memotable(dwk, noteno, nn, f);
		dwk.Dispose();
		return ret;
		}
		//---------------------------------------------------------------------
		private int make_memotable(DataTable dwk, int noteno, string[] nn, int f) {
		//---------------------------------------------------------------------
		DataRow drw;
		int i;
		string si;

		int dsprow = 0;
		if (noteno <= 0) {
		// A new note is placed after every existing note, which are the rows with fldno 0. A
		// negative result is clamped to 0, so the first note gets dsprow 1.
		dsprow = GetTableValue("SELECT Max(notebook.dsprow) AS maxno FROM notebook WHERE fldno=0;");   // dwkは該当レコードを全削除してあるので。
		if (dsprow < 0) dsprow = 0;
		dsprow++;
		}

		// ノート番号 noteno
		if ( noteno == 0) {
		// Only noteno 0 asks for a new number, max + 1. A caller passing -1 keeps -1 as the note
		// number but still gets a new dsprow.
		noteno = GetTableValue("SELECT Max(notebook.noteno) AS maxno FROM notebook;");
		if (noteno < 0 ) noteno = 0;
		noteno++;
		}

		// ノートの項目レコード作成
		for (i = 0 ; i < nn.Length; i++) {
		// Each entry must have at least one character. The first is a type digit, or "-" for -1,
		// and the rest is the field name; for example "3Price" gives fldtype 3 and fldname Price.
		si = nn[i].Substring(0, 1);
		drw = dwk.NewRow();
		drw["noteno"] = noteno;
		// With f at 0, entry i gets fldno i, so the first entry (fldno 0) is the note's own title
		// row, which make_memo4 and the dsprow query look up. With f set, every row gets fldno -1
		// and dsprow i+1.
		drw["fldno"] = ( f != 0) ? -1 : i ;
		drw["fldtype"] = (si == "-") ? -1 : Convert.ToInt32(si) ;
		drw["fldname"] = nn[i].Substring(1);
		drw["dsprow"] = ( f != 0) ? i+1 : dsprow ;
		drw["ColWidth"] = M10.getTextWidth("あいうえおかきくけこ");

		// An entry with only a type character becomes a special row: fldno 98 and ColWidth -1.
		if (nn[i].Substring(1) == "") {
		drw["fldno"] = 98;
		drw["ColWidth"] = -1;
		drw["fldtype"] = Convert.ToInt32(si);
		}

		dwk.Rows.Add(drw);
		}

		// ノートの一行専用ＤＢに更新する
		UpdateDataTable(dwk, "notebook", "");
		return noteno;
		}

		//---------------------------------------------------------------------
		private int make_memotablelist(DataTable dwk, int noteno, string[] nn) {
		//---------------------------------------------------------------------
		for (int i = 0; i < nn.Length; i++) {
		// The leading digit is stored negated in fldno, so "2Name" gives fldno -2. fldtype and
		// ColWidth are fixed at -1 to mark these rows as list entries.
		int keta = int.Parse(nn[i].Substring(0, 1));
		DataRow drw = dwk.NewRow();
		drw["noteno"] = noteno;
		drw["fldno"] = -keta;
		drw["fldtype"] = -1;
		drw["fldname"] = nn[i].Substring(1);
		drw["dsprow"] = i + 1;
		drw["ColWidth"] = -1;
		dwk.Rows.Add(drw);
		}

		// ノートの一行専用ＤＢに更新する
		UpdateDataTable(dwk, "notebook", "");
		return 0;
		}

		private void make_memo4() {
		// Skipped when the Memo4 setting is 1.
		if ((int)getDefNum("Memo4", 0) != 1) {
		IniFile m9ini = new IniFile(SysPath + "\\m9memo.ini");
		int id = 1;
		while (true) {
		// Reads keys 1, 2, 3 and so on in the Memo section and stops at the first missing or empty
		// key.
		string str1 = m9ini["Memo", id.ToString(), ""];
		if (str1 == "") break;
		// ノート番号

		string[] nn1 = str1.Split(',');
		// Single quotes in the name are doubled for the SQL literal. An existing title row with
		// the same name means the note is already there, so rerunning adds no duplicate.
		DataTable dwk = GetTable("SELECT * FROM notebook WHERE fldno=0 AND fldname='" + nn1[0].Substring(1).Replace("'", "''") + "'");
		if (dwk.Rows.Count == 0) {
		// This one entry is created with note number -1 and gets no list rows.
		if (nn1[0] == "-ローン計算")
		make_memotable(dwk,-1, nn1, 0);
		else {            
		int noteno=make_memotable(dwk, 0, nn1, 0);
		// The list for note id is read from key "-id", for example "-3" for note 3, and attached
		// to the number just created.
		str1 = m9ini["Memo", "-" + id.ToString()];
		if (str1 != "") {
		string[] nn2 = str1.Split(',');
		make_memotablelist(dwk, noteno, nn2);
		}
		}
		}
		id += 1;
		}
		}
		}

		//---------------------------------------------------------------------
		private void data_conv5() {
		//---------------------------------------------------------------------
		if (!CheckPrimaryKeyExists("diary")) {
		// Makes date the primary key of diary when the table has none.
		DBExec("CREATE INDEX PrimaryKey ON diary([date])  WITH PRIMARY");
		}

		DataTable dt = GetTable("SELECT * FROM diary");
		foreach(DataRow drw in dt.Rows) {
		// tenki must not be null here. make234data fills nulls with -1 beforehand, and -1 becomes
		// 0.
		int i = Convert.ToInt32(drw["tenki"]);
		if (i < 0) i = 0; else {
		// Adds 111. If the hundreds digit then equals the units digit, only the hundreds are kept.
		// Examples: 0 gives 111 and then 100, 101 gives 212 and then 200, and 12 gives 123, which
		// stays.
		i = i + 111;
		if (i/100 == i%10)  i= (i/100) *100  ;
		}
		drw["tenki"] = i;
		}

		UpdateDataTable(dt, "diary", "");


		// T6対応テーブルを新規作成
		if (!CheckPrimaryKeyExists("holiday")) {
		DBExec("CREATE INDEX PrimaryKey ON holiday(id)  WITH PRIMARY");
		}

		if (GetColumnSchema("holiday", "Title") == null) {
		DBExec("ALTER TABLE holiday ADD COLUMN [Title]  Text(30) DEFAULT '' NOT NULL);");
		DBExec("UPDATE holiday SET Title='' WHERE Title is null");
		}
		if (GetColumnSchema("holiday", "eday") == null) {
		DBExec("ALTER TABLE holiday ADD COLUMN [eday] DateTime DEFAULT 0 NOT NULL);");
		DBExec("UPDATE holiday SET eday=0 WHERE eday is null");
		}

		// 休日テーブルをT6対応に
		DataTable dtw = GetTable("SELECT * FROM holiday");
		foreach (DataRow drw in dtw.Rows) {
		// Shifts every holiday row: weekno up one and atweek down one.
		drw["weekno"] = Convert.ToInt32(drw["weekno"])+1;
		drw["atweek"] = Convert.ToInt32(drw["atweek"])-1;

		switch (Convert.ToInt32(drw["mode"])) {
		case 0:
		// Old mode 0 becomes mode 3 with the widest fixed date range as its start and end.
		drw["mode"] = 3;
		drw["fday"] = new DateTime(1900,1,1);
		drw["eday"] = new DateTime(2999,12,31);
		break;
		case 1:
		drw["mode"] = 0;
		DateTime dtp = Convert.ToDateTime(drw["fday"]);
		// Last day of fday's month. For day 15 of a 30-day month: minus 14 days gives day 1, plus
		// one month gives day 1 of the next month, minus one day gives day 30.
		drw["eday"] = dtp.AddDays(-dtp.Day+1).AddMonths(1).AddDays(-1) ;
		break;
		case 2:
		drw["mode"] = 0;
		// Old mode 2 becomes mode 0 with an open end date. Modes other than 0 to 2 keep their mode
		// and dates.
		drw["eday"] = new DateTime(2999,12,31);
		break;
		}

		}

		// Writes the shifted and remapped holiday rows back.
		UpdateDataTable(dtw, "holiday", "");

		// 機嫌のデフォルトを0にする
		if (GetColumnSchema("diary", "kibun") == null) DBExec("ALTER TABLE diary ADD COLUMN [kibun] long DEFAULT 0 NOT NULL);");
		// This and the next null fills run even when the column already existed.
		DBExec("UPDATE diary SET kibun=0 WHERE kibun is null");

		// CgExtを追加する
		if (GetColumnSchema("diarycg", "CgExt") == null) DBExec("ALTER TABLE diarycg ADD COLUMN [CgExt] Text(8) DEFAULT '' NOT NULL);");
		DBExec("UPDATE diarycg set CgExt='' WHERE CgExt is null");

		// CgFileを追加する (個別の画像ファイル。外部ファイルだと指定ディレクトリにあるので削除漏れがない)
		if (GetColumnSchema("diarycg", "cgfile") == null) DBExec("ALTER TABLE diarycg ADD COLUMN [cgfile] Text(16) DEFAULT '' NOT NULL);");
		DBExec("UPDATE diarycg set cgfile=''  WHERE cgfile is null");

		// cgdsprow　画像が先にまとまらないよう
		if (GetColumnSchema("diarycg", "dsprow") == null) DBExec("ALTER TABLE diarycg ADD COLUMN [dsprow] long DEFAULT 0 NOT NULL);");
		DBExec("UPDATE diarycg set dsprow=0 WHERE dsprow is null");

		// ↑はMOM5-6 期間中のスナップショットﾊﾞｰｼﾞｮﾝ用の変換コードです。

		// mdd変換時 MACROイベントが未変換になっていたので補正↓
		DBExec("UPDATE diary SET event1=event1+200  WHERE event1>800");
		DBExec("UPDATE diary SET event2=event2+200  WHERE event2>800");
		DBExec("UPDATE diary SET event3=event3+200  WHERE event3>800");
		DBExec("UPDATE yearevent SET icon1=icon1+200  WHERE icon1>800");
		DBExec("UPDATE yearevent SET icon2=icon2+200  WHERE icon2>800");
		DBExec("UPDATE yearevent SET icon3=icon3+200  WHERE icon3>800");
		DBExec("UPDATE yearevent SET icon4=icon4+200  WHERE icon4>800");
		DBExec("UPDATE yearevent SET icon5=icon5+200  WHERE icon5>800");
		}


		private void make234data(string ext2) {

		//T3対応
		make_memo4();

		// The null fills come before data_conv5, whose tenki conversion needs a number in every
		// row.
		DBExec("UPDATE diary SET diary.Title=''  WHERE diary.Title is Null");
		DBExec("UPDATE diary SET diary.Title2=''  WHERE diary.Title2 is Null");
		DBExec("UPDATE diary SET diary.memo=''  WHERE diary.memo is Null");
		DBExec("UPDATE diary SET diary.temp=-200  WHERE diary.temp is Null");
		DBExec("UPDATE diary SET diary.tenki=-1  WHERE diary.tenki is Null");

		DBExec("UPDATE diary SET diary.Title=''  WHERE diary.Title is Null");

		data_conv5();

		}

		//---------------------------------------------------------------------
		private void make567data() {
		//---------------------------------------------------------------------
		string sParam = getDefStr("DataType","").ToUpper();
		// The comparison ignores case through ToUpper. For these two values, diary, diarycg and
		// holiday are dropped and recreated empty, so their old rows are lost.
		if (sParam=="MOM6" || sParam=="MOM5") {
		DropTable("diary");
		DropTable("diarycg");
		DropTable("holiday");
		// diary.date is a Long key here, not a Datetime.
		DBExec("create table diary( [date] Long PRIMARY KEY, [temp] Double, [tenki] Integer, [title] Text(40), [memo]  Longtext, [event1] Integer NOT NULL, [event2] Integer NOT NULL, [event3]  Integer NOT NULL, [title2] Text(40) NOT NULL, [kibun] Integer NOT NULL);");
		DBExec("create table diarycg( [date] Datetime, [cgdata] LongBinary, [cgdraw] LongBinary, [cgmask] LongBinary, [CgExt] Text(8),[CgFile] Text(16), [dsprow]     Integer);");
		DBExec("create table holiday( [id]  AUTOINCREMENT PRIMARY KEY, [mode] Integer, [fday] Datetime, [eday] Datetime, [atweek] Integer,[weekno] Integer, [Title] Text(30));");
		CreateTable("orgicon", "( [iconno] Integer, [cgdata] LongBinary, [Title] Text(20));");
		CreateTable("setup", "( [item] Text(20) PRIMARY KEY, [value] Text(50));");
		CreateTable("yearevent", "( [date] Datetime, [cgdata] LongBinary, [cgdraw] LongBinary, [cgmask] LongBinary, [CgExt] Text(8),[CgFile] Text(16), [memo1] Text(80) NOT NULL, [icon1] Integer, [memo2] Text(80) NOT NULL, [icon2] Integer, [memo3] Text(80) NOT NULL,[icon3] Integer, [memo4] Text(80) NOT NULL, [icon4] Integer, [memo5] Text(80) NOT NULL, [icon5] Integer);");
		CreateTable("oshirase", "( [ddate] Datetime, [titleno] Integer, [bdate] Datetime);");
		}
		}

		private void make5data() {
		DataRow drw;

		//モンコレテーブルを追加
		if (!CheckTableExists("monused")) {
		// Currency keeps a fixed-point quantity. Each table has one seed row per item, with cday 0
		// and display rows 1 to 3.
		string str1 = "create table monused ([usedid] AUTOINCREMENT,  [itemname] Text(30),  [cday] Datetime,  [quantity]  Currency,  [unit]  Text(10),  [dsprow]   Integer,  [Comment] Text(40));";
		DBExec(str1);
		DBExec("INSERT INTO monused ( itemname, cday, quantity, unit, dsprow, comment )  VALUES ( '電気', 0, 1, 'kWh', 1, '' );"); //1ヶ月データ
		DBExec("INSERT INTO monused ( itemname, cday, quantity, unit, dsprow, comment )  VALUES ( 'ガス', 0, 1, 'm3', 2, '' );"); //1ヶ月データ
		DBExec("INSERT INTO monused ( itemname, cday, quantity, unit, dsprow, comment )  VALUES ( '水道', 0, 1, 'm3', 3, '' );"); //1ヶ月データ

		// Written only when monused was created by this step.
		writeDef("MonUseType","MOM7");
		}

		//フェリカテーブルを追加
		if (!CheckTableExists("felicaTBL")) {
		DBExec("create table felicaTBL([felica] AUTOINCREMENT PRIMARY KEY, [bank] Long,[accid] Text(32),[acctype] Text(16));");
		}

		// 機嫌のデフォルトを0にする
		if (GetColumnSchema("diary", "kibun") == null) {
		DBExec("ALTER TABLE diary ADD COLUMN [kibun]  Integer DEFAULT 0 NOT NULL);");
		DBExec("UPDATE diary set kibun=0  WHERE kibun is null");
		}
		// CgExtを追加する t5shapshot
		if (GetColumnSchema("diarycg", "dsprow") == null ) {
		DBExec("ALTER TABLE diarycg ADD COLUMN [CgExt]  Text(8) DEFAULT '' NOT NULL);");
		DBExec("ALTER TABLE diarycg ADD COLUMN [CgFile]  Text(16) DEFAULT '' NOT NULL);");
		DBExec("ALTER TABLE diarycg ADD COLUMN [dsprow]  Integer DEFAULT 0 NOT NULL);");
		DBExec("UPDATE diarycg set CgExt=''  WHERE CgExt is null");
		DBExec("UPDATE diarycg set CgFile=''  WHERE CgFile is null");
		DBExec("UPDATE diarycg set dsprow=0  WHERE dsprow is null");
		}

		// 2009/4/1発売版で変更されたサイズ変更分
		drw = GetColumnSchema("kakei", "memo");
		// Each check widens a column only when it is below the target size (40, or 80 for kana),
		// so rerunning makes no change.
		if ((int)drw["ColumnSize"] < 40) DBExec("ALTER TABLE kakei ALTER COLUMN [memo] text(40)");
		drw = GetColumnSchema("hinmei", "memo");
		if ((int)drw["ColumnSize"] < 40) DBExec("ALTER TABLE hinmei ALTER COLUMN [memo] text(40)");
		drw = GetColumnSchema("receipt", "memo");
		if ((int)drw["ColumnSize"] < 40) DBExec("ALTER TABLE receipt ALTER COLUMN [memo] text(40)");

		drw = GetColumnSchema("kakei", "shop");
		if ((int)drw["ColumnSize"] < 40) DBExec("ALTER TABLE kakei ALTER COLUMN [shop] text(40)");
		drw = GetColumnSchema("salary", "memo");
		if ((int)drw["ColumnSize"] < 40) DBExec("ALTER TABLE salary ALTER COLUMN [memo] text(40)");
		drw = GetColumnSchema("monauto", "memo");
		if ((int)drw["ColumnSize"] < 40) DBExec("ALTER TABLE monauto ALTER COLUMN [memo] text(40)");
		drw = GetColumnSchema("monauto", "shop");
		if ((int)drw["ColumnSize"] < 40) DBExec("ALTER TABLE monauto ALTER COLUMN [shop] text(40)");
		drw = GetColumnSchema("receipt", "shop");
		if ((int)drw["ColumnSize"] < 40) DBExec("ALTER TABLE receipt ALTER COLUMN [shop] text(40)");

		drw = GetColumnSchema("shop", "shop");
		if ((int)drw["ColumnSize"] < 40) DBExec("ALTER TABLE shop ALTER COLUMN [shop] text(40)");
		drw = GetColumnSchema("shop", "kana");
		if ((int)drw["ColumnSize"] < 80) DBExec("ALTER TABLE shop ALTER COLUMN [kana] text(80)");

		drw = GetColumnSchema("hinmei", "kana");
		if ((int)drw["ColumnSize"] < 80) DBExec("ALTER TABLE hinmei ALTER COLUMN [kana] text(80)");

		// string.Compare decides the order, so an empty or lower value is raised, and a value that
		// sorts higher is never lowered.
		if (string.Compare(getDefStr("DataType","").ToUpper(), "MOM5") < 0) writeDef("DataType","MOM5");

		}

		//---------------------------------------------------------------------
		private void make6data() {
		//---------------------------------------------------------------------
		//T6対応
		if (string.Compare(getDefStr("DataType","").ToUpper() , "MOM6") < 0) {
		// cardcheck テーブルがなかったら
		if (!CheckTableExists("cardcheck")) {
		// Both tables are created only while DataType sorts before the target value. Writing it at
		// the end stops this block from running again.
		DBExec("create table cardcheck([chkid] AUTOINCREMENT, [chk]  Long, [receipt] Long, [cday] Long, [dsprow] Integer)");
		}

		// buymail テーブルがなかったら
		if (!CheckTableExists("buymail")) {
		DBExec("create table buymail ([bmid] AUTOINCREMENT, [sday] Datetime, [toaddr] Text(255) NOT NULL,[subject] Text(255) NOT NULL, [body]    Text(255) NOT NULL, [dsprow]  Long)");
		}
		writeDef("DataType","MOM6");
		}

		}

		// 属性は読み取り専用にして該当ファイルに書き込み禁止をかけると急激に動作が鈍重になるが、
		// SETUPプログラムは全員admin権限ではないので、アップグレード時 MM7.MDB(読み取り権限のみ）＋ MM7.MDD（書き込み権限あり）
		// と分けて対応すると無駄に手間がかかるので、とりあえずマルッとインポートする方式にしました
		// 既存のファイル→とりあえず今のファイルに ＋ mddディレクトリから今のファイルに　という順番で
		// インポートすれば、mddの方に厳密にデータがない限り、今のファイルに含まれるデータで補間されます。
		public void append56mdd(string fname) {

		// A missing file skips the copy but not the icon and null fixes at the end.
		if (File.Exists(fname)) {

		try {
		// Makes sure the four target tables exist before any rows are copied into them.
		CreateTable("diary",
		"([date] Long PRIMARY KEY,  [temp] Double,  [tenki] Integer,  [title] Text(40),  [memo] Longtext,  [event1] Integer NOT NULL,  [event2] Integer NOT NULL,  [event3] Integer NOT NULL,  [title2] Text(40) NOT NULL,  [kibun] Integer NOT NULL );");


		CreateTable("diarycg", "( [date] Datetime, [cgdata] LongBinary, [cgdraw] LongBinary, [cgmask] LongBinary, [CgExt] Text(8), [CgFile] Text(16), [dsprow] Integer ); ");

		CreateTable("holiday", "( [id] AUTOINCREMENT PRIMARY KEY, [mode] Integer, [fday] Datetime, [eday] Datetime, [atweek] Integer, [weekno] Integer, [Title] Text(30) ); ");

		CreateTable("orgicon", "( [iconno] Integer,  [cgdata]  LongBinary,  [Title]  Text(20));");

		// A second instance opens the source file, so reads go to it and writes go to this
		// object's database.
		M10data m10odata2 = new M10data();
		try {
		if (m10odata2.tryDB(fname)) {
		DataTable dtw = m10odata2.GetTable("SELECT * FROM diary");
		if (dtw.Rows.Count >0) {
		// The WHERE [date]<0 query gives an empty table with diary's columns.
		DataTable dw = GetTable("SELECT * FROM diary WHERE [date]<0");
		foreach (DataRow drw in dtw.Rows) {
		DataRow dro = dw.NewRow();
		// Copies by column position, so the source diary must have its columns in the same order
		// as the target.
		for (int i = 0; i < dtw.Columns.Count; i++) dro[i] = drw[i];
		dw.Rows.Add(dro);
		}
		UpdateDataTable(dw, "diary", "");
		}
		string bw = m10odata2.getDefStr("DiaryPass", "");
		// The three password settings are copied even when the source has an empty value, so they
		// replace this file's values.
		writeDef("DiaryPass", bw);
		bw = m10odata2.getDefStr("DiaryPassHint", "");
		writeDef("DiaryPassHint", bw);
		bw = m10odata2.getDefStr("DiaryPassHintA", "");
		writeDef("DiaryPassHintA", bw);


		dtw = m10odata2.GetTable("SELECT * FROM diarycg");
		if (dtw.Rows.Count >0) {
		DataTable dw = GetTable("SELECT * FROM diarycg WHERE [date]<0");
		foreach (DataRow drw in dtw.Rows) {
		DataRow dro = dw.NewRow();
		for (int i = 0; i < dtw.Columns.Count; i++) dro[i] = drw[i];
		dw.Rows.Add(dro);
		}
		UpdateDataTable(dw, "diarycg", "");
		}


		// ココでMOM5.610では動かなくなる
		try {
		dtw = m10odata2.GetTable("SELECT * FROM yearevent");
		if (dtw.Rows.Count >0) {
		// TOP 1 loads at most one existing row along with the schema. Only the added rows are new.
		DataTable dw = GetTable("SELECT TOP 1 * FROM yearevent");
		foreach (DataRow drw in dtw.Rows) {
		DataRow dro = dw.NewRow();
		// Copies by name, so the source may order its columns differently. The per-field try skips
		// any name the source lacks.
		string[] flds = {"date", "cgdata", "cgdraw", "cgmask","cgext","cgfile",
		"memo1", "icon1", "memo2", "icon2", "memo3", "icon3", "memo4", "icon4", "memo5","icon5"};
		for (int i=0; i<flds.Length; i++) {
		try {
		// DBNulはSTRINGにすると "\0"になる。
		if (drw[flds[i]] == System.DBNull.Value ) {
		// Nulls are replaced by type: strings get "", Int32 gets 0 and all other types get an
		// empty byte array.
		if (dw.Columns[flds[i]].DataType == typeof(string))
		dro[flds[i]] = "";
		else if (dw.Columns[flds[i]].DataType == typeof(int))
		dro[flds[i]] = 0;
		else dro[flds[i]] = new Byte[0];
		}
		else dro[flds[i]] = drw[flds[i]];
		}
		catch (Exception) {
		}
		}
		dw.Rows.Add(dro);
		}
		UpdateDataTable(dw, "yearevent", "");
		}
		}
		catch (Exception) {}

		dtw = m10odata2.GetTable("SELECT * FROM holiday");
		if (dtw.Rows.Count >0) {
		// Copied by position. Source ids go into the auto-numbered id column.
		DataTable dw = GetTable("SELECT * FROM holiday WHERE 1=0");
		foreach (DataRow drw in dtw.Rows) {
		DataRow dro = dw.NewRow();
		for (int i = 0; i < dtw.Columns.Count; i++) dro[i] = drw[i];
		dw.Rows.Add(dro);
		}
		UpdateDataTable(dw, "holiday", "");
		}


		dtw = m10odata2.GetTable("SELECT * FROM orgicon");
		if (dtw.Rows.Count >0) {
		DataTable dw = GetTable("SELECT * FROM orgicon WHERE 1=0");
		foreach (DataRow drw in dtw.Rows) {
		DataRow dro = dw.NewRow();
		for (int i = 0; i < dtw.Columns.Count; i++) dro[i] = drw[i];
		dw.Rows.Add(dro);
		}
		UpdateDataTable(dw, "orgicon", "");
		}
		}
		}
		finally {
		// Also runs when an earlier step throws; the outer catch then hands the error on.
		m10odata2.CloseDB(true);
		}
		}
		catch (Exception) {
		throw;
		}
		}

		// アイコンのナンバーが古いDBに食いこまないように直す
		DBExec("UPDATE diary SET event1=event1+200  WHERE event1>800");
		// Repeats the above-800 shift on every call, including on codes copied in just now.
		DBExec("UPDATE diary SET event2=event2+200  WHERE event2>800");
		DBExec("UPDATE diary SET event3=event3+200  WHERE event3>800");

		// nullになってた場合、通常の""に戻す
		DBExec("UPDATE yearevent SET cgfile='' WHERE cgfile is null");
		// These run whether or not anything was copied, so null cgfile and cgext values copied
		// from the source become "".
		DBExec("UPDATE yearevent SET cgext='' WHERE cgext is null");

		DBExec("UPDATE yearevent SET icon1=icon1+200  WHERE icon1>800");
		DBExec("UPDATE yearevent SET icon2=icon2+200  WHERE icon2>800");
		DBExec("UPDATE yearevent SET icon3=icon3+200  WHERE icon3>800");
		DBExec("UPDATE yearevent SET icon4=icon4+200  WHERE icon4>800");
		DBExec("UPDATE yearevent SET icon5=icon5+200  WHERE icon5>800");
		}
	}
}
