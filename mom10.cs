/*
 * Holds record classes for the kakei, zanfix, diary and related tables, plus two WinForms
 * controls. The record classes either fill their public fields from a DataRow or build INSERT,
 * UPDATE, SELECT and DELETE text by joining field values. Strings go through a per-class quoting
 * helper, and dates are written as OLE Automation day numbers. CardComboList builds DataTables for
 * combo-box binding. TabControlEx lets the user reorder tabs by dragging and raises TabReordered,
 * and ToolStripSpringTextBox widens to fill its ToolStrip. No class here opens a connection;
 * callers run the returned SQL and supply the rows.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;


namespace mom10
{
	/// <summary>
	/// One kakei row. Fields start at today's dates, empty strings, quantity 1 and a modifyday of
	/// construction time, so a fresh instance produces SQL without any null field.
	/// </summary>
	public class itemKakei
	{
	    public int id;
	    /// <summary>
	    /// iday and cday are written as whole day numbers, because the SQL builders take .Date
	    /// before ToOADate and so drop the time of day.
	    /// </summary>
	    public System.DateTime iday = System.DateTime.Today;
	    public System.DateTime cday = System.DateTime.Today;
	    public int komoku;
	    public string utiwake = "";
	    public long money;
	    public string memo = "";
	    public int bank;
	    public int bank2;
	    public string shop = "";
	    public int appid;
	    public System.DateTime modifyday = DateTime.Now;
	    public float price;
	    public float quantity = 1f;
	    public string comment = "";
	    public int receipt;
	    public int bank3;

        public itemKakei()
        {
        }

        /// <summary>
        /// Returning memo makes a list or combo box holding these objects show the memo text.
        /// </summary>
        public override string ToString()
        {
            return memo;
        }

        /// <summary>
        /// Doubles every single quote and wraps the result in quotes, so it's becomes 'it''s'; a
        /// null string becomes the empty literal ''.
        /// </summary>
        string makesafestr(string s)
        {
        	if(s==null) s="";
            return "'" + s.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Values must stay in the same order as the column list, so adding a column means editing
        /// both in step. id is not written. Dates become day numbers, so 1900-01-01 is written as
        /// 2. modifyday is a quoted yyyy/MM/dd HH:mm:ss text in the invariant culture.
        /// </summary>
        public string GetInsertSQL()
        {
            return "INSERT INTO kakei(iday,cday,komoku,utiwake,[money],[memo],bank,bank2,shop,appid,modifyday,price,quantity,comment,receipt,bank3)" +
                " VALUES (" +
                iday.Date.ToOADate().ToString() + "," +
                cday.Date.ToOADate().ToString() + "," +
                komoku.ToString() + "," +
                makesafestr(utiwake) + "," +
                money.ToString() + "," +
                makesafestr(memo) + "," +
                bank.ToString() + "," +
                bank2.ToString() + "," +
                makesafestr(shop) + "," +
                appid.ToString() + "," +
                makesafestr(modifyday.ToString("yyyy/MM/dd HH:mm:ss",
                                               System.Globalization.CultureInfo.InvariantCulture)) + "," +
                price.ToString() + "," +
                quantity.ToString() + "," +
                makesafestr(comment) + "," +
                receipt.ToString() + "," +
                bank3.ToString() + ")";
        }

        /// <summary>
        /// Rewrites every column of the row whose id matches the id field. A field that was never
        /// loaded overwrites the stored value with its default, so fill the object with SetDataRow
        /// before changing it.
        /// </summary>
        public string GetUpdateSQL()
        {
            return "UPDATE kakei SET " +
                "iday=" + iday.Date.ToOADate().ToString() + "," +
                "cday=" + cday.Date.ToOADate().ToString() + "," +
                "komoku=" + komoku.ToString() + "," +
                "utiwake=" + makesafestr(utiwake) + "," +
                "[money]=" + money.ToString() + "," +
                "[memo]=" + makesafestr(memo) + "," +
                "bank=" + bank.ToString() + "," +
                "bank2=" + bank2.ToString() + "," +
                "shop=" + makesafestr(shop) + "," +
                "appid=" + appid.ToString() + "," +
                "modifyday=" + makesafestr(modifyday.ToString("yyyy/MM/dd HH:mm:ss",
                                                             System.Globalization.CultureInfo.InvariantCulture)) + "," +
                "price= " + price.ToString() + "," +
                "quantity=" + quantity.ToString() + "," +
                "comment=" + makesafestr(comment) + "," +
                "receipt=" + receipt.ToString() + "," +
                "bank3=" + bank3.ToString() +
                " WHERE id=" + id.ToString();
        }

        /// <summary>
        /// Uses the id parameter, not the id field, so it can be called on any instance.
        /// </summary>
        public string getFindSQL(int id)
        {
            System.Text.StringBuilder sb = new StringBuilder(256);
            sb.Append("SELECT * FROM kakei WHERE id=");
            sb.Append(id);
            return sb.ToString();
        }

        /// <summary>
        /// Accepts two row shapes: DateTime columns idate and cdate when the table has them,
        /// otherwise integer day-number columns iday and cday. Casts such as (int)dr["komoku"]
        /// unbox exactly, so they throw InvalidCastException on DBNull or another numeric type. The
        /// Convert calls on money, price and bank3 accept any numeric type.
        /// </summary>
        public void SetDataRow(DataRow dr)
        {
            id = (int)dr["id"];
            if (dr.Table.Columns.Contains("idate"))
            {
                this.iday = (DateTime)dr["idate"];
            }
            else
            {
                // The boxed value must be unboxed as int before it is widened to double; a day
                // number of 2 gives 1900-01-01.
                iday = DateTime.FromOADate((double)(int)dr["iday"]);
            }

            if (dr.Table.Columns.Contains("cdate"))
            {
                this.cday = (DateTime)dr["cdate"];
            }
            else
            {
                cday = DateTime.FromOADate((double)(int)dr["cday"]);
            }

            komoku = (int)dr["komoku"];
            utiwake = (string)dr["utiwake"];
            money = Convert.ToInt64(dr["money"]);
            memo = (string)dr["memo"];
            bank = (int)dr["bank"];
            bank2 = (int)dr["bank2"];
            shop = (string)dr["shop"];
            appid = (int)dr["appid"];
            modifyday = (DateTime)dr["modifyday"];
            price = Convert.ToInt64(dr["price"]);
            quantity = (float)dr["quantity"];
            comment = (string)dr["comment"];
            receipt = (int)dr["receipt"];
            bank3 = Convert.ToInt32(dr["bank3"]);
        }
        /// <summary>
        /// Mirror of SetDataRow, choosing idate/cdate or iday/cday by the same column test. It is
        /// virtual so itemKakeiImport can append its own columns.
        /// </summary>
        public virtual void Value2DataRow(DataRow dr)
        {
            // id is written only when positive, so for a new object with id 0 the row's id column
            // is left untouched.
            if (id > 0) dr["id"] = id;
            if (dr.Table.Columns.Contains("idate"))
            {
                dr["idate"] = this.iday;
            }
            else
            {
                dr["iday"] = iday.Date.ToOADate();
            }


            if (dr.Table.Columns.Contains("cdate"))
            {
                dr["cdate"] = this.cday;
            }
            else
            {
                dr["cday"] = cday.Date.ToOADate();
            }
            dr["komoku"] = komoku;
            dr["utiwake"] = utiwake;
            dr["money"] = money;
            dr["memo"] = memo;
            dr["bank"] = bank;
            dr["bank2"] = bank2;
            dr["shop"] = shop;
            dr["appid"] = appid;
            dr["modifyday"] = modifyday;
            dr["price"] = price;
            dr["quantity"] = quantity;
            dr["comment"] = comment;
            dr["receipt"] = receipt;
            dr["bank3"] = bank3;
        }
    }
	/// <summary>
	/// A kakei row with five more import columns, written to a DataRow only by the override below.
	/// </summary>
	public class itemKakeiImport:itemKakei
	{
        public long Subtotal;
        public int momcheck;
        public int tax;
        public string fitid = "";
        public string import = "";

		public itemKakeiImport()
		{
		}
        /// <summary>
        /// The base columns go first, then the five extras. The row's table must contain all of
        /// them, or the DataRow indexer throws ArgumentException.
        /// </summary>
        public override void Value2DataRow(DataRow dr)
        {
            base.Value2DataRow(dr);
            dr["Subtotal"] = Subtotal;
            dr["momcheck"] = momcheck;
            dr["fitid"] = fitid;
            dr["import"] = import;
            dr["tax"] = tax;
        }
	}
	/// <summary>
	/// One zanfix row, keyed by ZanfixID for update and delete and looked up by the pair cday and
	/// bank.
	/// </summary>
	public class itemZanfix
	{
	    public int id;
	    public DateTime cday = DateTime.Today;
	    public long zanmoney;
	    public int bank;
	    public int komoku;
	    public int kakei;

        public itemZanfix()
        {
        }
        public override string ToString()
        {
            // Shows the kakei number as text.
            return kakei.ToString();
        }
        string makesafestr(string s)
        {
        	if(s==null) s ="";
            return "'" + s.Replace("'", "''") + "'";
        }

        public string GetFindSQL(DateTime cday, int bank)
        {
            // Unlike itemKakei, cday is not truncated with .Date. A time of day becomes a fraction
            // and matches only an identical stored value; the default Today has no fraction.
            return "SELECT * FROM zanfix WHERE cday=" + cday.ToOADate().ToString() + " AND bank=" + bank.ToString();
        }

        public string GetInsertSQL()
        {
            System.Text.StringBuilder sb = new StringBuilder(256);
            sb.Append("INSERT INTO zanfix(cday,zanmoney,bank,kakei,komoku)");
            sb.Append(" VALUES (");
            sb.Append(cday.ToOADate());
            sb.Append(",");
            sb.Append(zanmoney);
            sb.Append(",");
            sb.Append(bank);
            sb.Append(",");
            sb.Append(kakei);
            sb.Append(",");
            sb.Append(komoku);
            sb.Append(")");
            return sb.ToString();
        }

        public string GetUpdateSQL()
        {
            System.Text.StringBuilder sb = new StringBuilder(256);
            sb.Append("UPDATE zanfix SET ");

            sb.Append("cday=");
            sb.Append(cday.ToOADate());
            sb.Append(",");

            sb.Append("zanmoney=");
            sb.Append(zanmoney);
            sb.Append(",");

            sb.Append("bank=");
            sb.Append(bank);
            sb.Append(",");

            sb.Append("kakei=");
            sb.Append(kakei);
            sb.Append(",");

            sb.Append("komoku=");
            sb.Append(komoku);
            // The key comes from the id field, which FromRowData reads from ZanfixID.
            sb.Append(" WHERE zanfixID=");
            sb.Append(id);
            return sb.ToString();
        }

        public string GetDeleteSQL()
        {
            return "DELETE zanfix FROM zanfix WHERE ZanfixID=" + id.ToString();
        }
        public string GetDeleteSQL(string wheresql)
        {
            // wheresql is appended as given, so the caller must supply a complete condition with
            // its own quoting.
            return "DELETE zanfix FROM zanfix WHERE " + wheresql;
        }

        public string GetDeleteSQL(DateTime cday, int bank)
        {
            // Removes every zanfix row for that day and bank, not only one.
            return "DELETE zanfix FROM zanfix WHERE cday=" + cday.ToOADate().ToString() + " AND bank=" + bank.ToString();
        }


        public void FromRowData(DataRow dr)
        {
            id = (int)dr["ZanfixID"];
            // cday must be an integer column; the boxed int is unboxed before it becomes a double
            // day number.
            cday = DateTime.FromOADate((double)(int)dr["cday"]);
            zanmoney = Convert.ToInt64(dr["zanmoney"]);
            bank = (int)dr["bank"];
            komoku = (int)dr["komoku"];
            kakei = (int)dr["kakei"];
        }

	}

	/// <summary>
	/// Builds Value/Text tables for binding a combo box's ValueMember and DisplayMember.
	/// </summary>
	public class CardComboList
	{
		int[] Values = new int[] {32,1,2,3,4,5,6,7,8,9 };
		string[] Texts = new string[] {"末日","１日","２日","３日","４日","５日","６日","７日","８日","９日"};
		public CardComboList()
		{
		}

		/// <summary>
		/// Makes 29 rows: 10 from the two arrays in order, then values 10 to 28, each labelled with
		/// its number and 日. The first loop's bound of 10 requires both arrays to have at least 10
		/// entries.
		/// </summary>
		public DataTable cuts()
		{
			DataTable dt = new DataTable();
			dt.Columns.Add("Value",typeof(int));
			dt.Columns.Add("Text",typeof(string));
			for(int i=0;i<10;++i)
			{
	            DataRow dtr1 = dt.NewRow();
	            dtr1["Value"] = Values[i];
	            dtr1["Text"] = Texts[i];
	            dt.Rows.Add(dtr1);
			}
			for(int i=10;i<=28;++i)
			{
	            DataRow dtr1 = dt.NewRow();
	            dtr1["Value"] = i;
	            dtr1["Text"] = i.ToString()+"日";
	            dt.Rows.Add(dtr1);
			}
			return dt;
		}

		public DataTable calcs()
		{
			// Each call builds a new table, so setting the first row's Value to 0 here leaves the
			// 32 in cuts() untouched. Every other row is the same as in cuts().
			DataTable dt = cuts();
			dt.Rows[0]["Value"] = 0;
			return dt;
		}

	}


    /// <summary>
    /// One hinmei row. The constructor sets every field, so strings are never null and mday starts
    /// at the current time.
    /// </summary>
    public class itemHinmei
    {
        public int hinmeiID;
        public int komoku;
        public string utiwake;
        public string memo;
        public long money;
        public int tax;
        public DateTime mday;
        public int cnt;
        public long price;
        public float quantity;
        public string kana;
        public int LabelID;
        public enum tidx { memo, labelid, komoku, utiwake } // sssHinmei の列

        public itemHinmei()
        {
            hinmeiID = 0;
            komoku = 0;
            utiwake = "";
            memo = "";
            money = 0;
            tax = 0;
            mday = DateTime.Now;
            cnt = 0;
            price = 0;
            quantity = 0;
            kana = "";
            LabelID = 0;
        }

        public override string ToString()
        {
            return memo;
        }

        public void FromRowData(DataRow dr)
        {
            hinmeiID = (int)dr["ID"];
            // Unlike the kakei classes, each numeric column is checked for DBNull and falls back
            // to 0.
            komoku = (dr["komoku"] == DBNull.Value) ? 0 : Convert.ToInt32(dr["komoku"]);
            // DBNull.ToString() returns an empty string, so null text columns become "".
            utiwake = dr["utiwake"].ToString();
            memo = dr["memo"].ToString();
            money = (dr["money"] == DBNull.Value) ? 0 : Convert.ToInt64(dr["money"]);
            tax = (dr["tax"] == DBNull.Value) ? 0 : (int)dr["tax"];
            // mday holds an integer day number; when it is null the date falls back to today.
            mday = (dr["mday"] == DBNull.Value) ? DateTime.Today : DateTime.FromOADate((int)dr["mday"]);
            cnt = (dr["cnt"] == DBNull.Value) ? 0 : (int)dr["cnt"];
            price = (dr["price"] == DBNull.Value) ? 0 : Convert.ToInt64(dr["price"]);
            quantity = (dr["quantity"] == DBNull.Value) ? 0 : (float)dr["quantity"];
            kana = dr["kana"].ToString();
            LabelID = (dr["LabelID"] == DBNull.Value) ? 0 : (int)dr["LabelID"];
        }
    }

    /// <summary>
    /// One shop row. ToString returns the shop name for list display.
    /// </summary>
    public class itemShop
    {
        public int shopid;
        public string shop;
        public DateTime idate;
        public int cnt;
        public string kana;
        public int tax;
        public int LabelID;
        public enum tidx { shop, labelid, tax } // sssShop の列

        public itemShop()
        {
            shopid = 0;
            shop = "";
            idate = DateTime.Today;
            cnt = 0;
            kana = "";
            tax = 0;
            LabelID = 0;
        }

        public override string ToString()
        {
            return shop;
        }

        public void FromRowData(DataRow dr)
        {
            // No DBNull checks here: a null in ID, iday or cnt throws on the cast, and a null in
            // tax makes Convert.ToInt32 return 0.
            shopid = (int)dr["ID"];
            shop = dr["shop"].ToString();
            idate = DateTime.FromOADate((int)dr["iday"]);
            cnt = (int)dr["cnt"];
            kana = dr["kana"].ToString();
            tax = Convert.ToInt32(dr["tax"]);
            // The column is named shop.LabelID, so the source table must carry LabelID under that
            // table-qualified name.
            LabelID = (int)dr["shop.LabelID"];
        }
    }

    /// <summary>
    /// 集計期間の表（sssCutday）の列。
    /// </summary>
    public static class itemCutday
    {
        public enum tidx { Month, Days, ToDay }
    }

    /// <summary>
    /// One buymail row, filled only from a DataRow.
    /// </summary>
    public class itemBuyMail
    {
        public int bmid;
        /// <summary>
        /// new DateTime(0) equals DateTime.MinValue, the value until FromRowData runs.
        /// </summary>
        public DateTime sday = new DateTime(0);
        public string toaddr = "";
        public string subject = "";
        public string body = "";
        public int dsprow;

        public itemBuyMail()
        {
        }
        public void FromRowData(DataRow dr)
        {
            bmid = (int)dr["bmid"];
            // Convert.ToDateTime accepts a DateTime or a parsable string; DBNull gives
            // DateTime.MinValue.
            sday = Convert.ToDateTime(dr["sday"]);
            toaddr = dr["toaddr"].ToString();
            subject = dr["subject"].ToString();
            body = dr["body"].ToString();
            dsprow = Convert.ToInt32(dr["dsprow"]);
        }
    }
    /// <summary>
    /// One diary row, keyed by its date. event1 to event3 are three slots where 0 means empty, and
    /// AddEvent and RemoveEvent keep filled slots packed to the front.
    /// </summary>
    public class itemDiary
    {
        public DateTime date = new DateTime(0);
        public float temp = -1000;
        public long tenki;
        public string title = "";
        public string memo = "";
        public int event1;
        public int event2;
        public int event3;
        public string title2 = "";
        public int kibun;

        public itemDiary()
        {
        }

        public override string ToString()
        {
            return date.ToString();
        }

        //文字列フィールドの値をSQLとして安全な文字列に変換する
        string makesafestr(string s)
        {
            if (s == null) s = "";
            return "'" + s.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Diaryテーブルから指定日のレコードを取得するSQL文
        /// </summary>
        public string GetFindSQL(DateTime d)
        {
            // d is not truncated, so a DateTime with a time of day produces a fractional day
            // number.
            return "SELECT * FROM diary WHERE [date]=" + d.ToOADate().ToString();
        }

        /// <summary>
        /// Diaryテーブルにインサート
        /// </summary>
        public string GetInsertSQL()
        {
            System.Text.StringBuilder sb = new StringBuilder(256);
            // [date] and [memo] are bracketed to keep them from being read as reserved words.
            sb.Append("INSERT INTO diary ([date],temp,tenki,title,[memo],event1,event2,event3,title2,kibun)");
            sb.Append(" VALUES (");
            sb.Append(date.ToOADate());
            sb.Append(",");
            sb.Append(temp);
            sb.Append(",");
            sb.Append(tenki);
            sb.Append(",");
            sb.Append(makesafestr(title));
            sb.Append(",");
            sb.Append(makesafestr(memo));
            sb.Append(",");
            sb.Append(event1);
            sb.Append(",");
            sb.Append(event2);
            sb.Append(",");
            sb.Append(event3);
            sb.Append(",");
            sb.Append(makesafestr(title2));
            sb.Append(",");
            sb.Append(kibun);
            sb.Append(")");
            return sb.ToString();
        }

        public string GetUpdateSQL()
        {
            System.Text.StringBuilder sb = new StringBuilder(256);
            sb.Append("UPDATE diary SET ");
            sb.Append("[date]=");
            sb.Append(date.ToOADate());
            sb.Append(",");

            sb.Append("temp=");
            sb.Append(temp);
            sb.Append(",");

            sb.Append("tenki=");
            sb.Append(tenki);
            sb.Append(",");

            sb.Append("title=");
            sb.Append(makesafestr(title));
            sb.Append(",");

            sb.Append("[memo]=");
            sb.Append(makesafestr(memo));
            sb.Append(",");

            sb.Append("event1=");
            sb.Append(event1);
            sb.Append(",");

            sb.Append("event2=");
            sb.Append(event2);
            sb.Append(",");

            sb.Append("event3=");
            sb.Append(event3);
            sb.Append(",");

            sb.Append("title2=");
            sb.Append(makesafestr(title2));
            sb.Append(",");

            sb.Append("kibun=");
            sb.Append(kibun);

            // The WHERE clause uses the same date field as the SET clause. After date is changed,
            // the statement targets the row of the new date, not the one originally loaded.
            sb.Append(" WHERE [date]=");
            sb.Append(date.ToOADate());
            return sb.ToString();
        }
        /// <summary>
        /// この日の日記をAccessから削除
        /// </summary>
        public string GetDeleteSQL()
        {
            // Deletes by the current date field, like GetUpdateSQL.
            return "DELETE diary FROM diary WHERE [date]=" + date.ToOADate().ToString();
        }
        /// <summary>
        /// DataRowからオブジェクトに値を設定
        /// </summary>
        /// <param name="dr"></param>
        public void FromRowData(DataRow dr)
        {
            // date must be an integer day-number column. tenki goes through Convert.ToInt16, so a
            // value outside the short range throws OverflowException.
            date = DateTime.FromOADate((int)dr["date"]);
            temp = Convert.ToSingle(dr["temp"]);
            tenki = Convert.ToInt16(dr["tenki"]);
            title = (string)dr["title"];
            memo = (string)dr["memo"];
            event1 = (int)dr["event1"];
            event2 = (int)dr["event2"];
            event3 = (int)dr["event3"];
            title2 = (string)dr["title2"];
            kibun = (int)dr["kibun"];
            // Applied after every read, so a negative tenki from the table is stored as 0.
            if (tenki < 0) tenki = 0;
        }
        /// <summary>
        /// 日記にイベントを追加する
        /// </summary>
        /// <param name="p">番号</param>
        /// <param name="n1">イベント番号</param>
        public void AddEvent(int p, int n1)
        {
            // An event number of 100 is not stored; it removes the event at slot p instead.
            if (n1 == 100)
            {
                RemoveEvent(p);
                return;
            }
            switch (p)
            {
                // p = 0 fills the first empty slot: events 5,0,0 plus 7 give 5,7,0.
                case 0: //指定なし
                    if (event1 == 0)
                    {
                        event1 = n1;
                    }
                    else if (event2 == 0)
                    {
                        event2 = n1;
                    }
                    else if (event3 == 0)
                    {
                        event3 = n1;
                    }
                    else
                    {
                        // When all three slots are full, the oldest is dropped and the rest move
                        // left: 5,7,9 plus 4 give 7,9,4.
                        event1 = event2;
                        event2 = event3;
                        event3 = n1;
                    }
                    break;
                case 1: //一番目のイベント
                    event1 = n1;
                    break;
                case 2: //２番目のイベント
                    event2 = n1;
                    break;
                case 3: //３番目のイベント
                    event3 = n1;
                    // EventPack runs again below, and that second call then finds nothing to move.
                    EventPack();
                    break;
            }
            // Compacts after a direct overwrite: p = 1 with n1 = 0 on 5,7,0 gives 0,7,0, then
            // 7,0,0. A p outside 0 to 3 changes nothing but this packing.
            EventPack();
        }
        /// <summary>
        /// イベントを削除
        /// </summary>
        /// <param name="p"></param>
        public void RemoveEvent(int p)
        {
            switch (p)
            {
                case 0:
                    // p = 0 clears the last slot holding a positive number, so 5,7,0 becomes
                    // 5,0,0. A slot holding 0 or less counts as empty.
                    if (event3 > 0)
                    {
                        event3 = 0;
                    }
                    else if (event2 > 0)
                    {
                        event2 = 0;
                    }
                    else
                    {
                        event1 = 0;
                    }
                    break;
                case 1:
                    event1 = 0;
                    break;
                case 2:
                    event2 = 0;
                    break;
                case 3:
                    event3 = 0;
                    break;
            }
            EventPack();
        }

        // イベント番号を詰める
        bool EventPack()
        {
            // One pass of two checks in order: 0,5,9 becomes 5,0,9 after the first and 5,9,0 after
            // the second. Returns true when anything moved.
            bool mod = false;
            if (event2 > 0 && event1 == 0)
            {
                event1 = event2;
                event2 = 0;
                mod = true;
            }
            if (event3 > 0 && event2 == 0)
            {
                event2 = event3;
                event3 = 0;
                mod = true;
            }
            return mod;
        }

    }

    /// <summary>
    /// A TabControl whose tabs can be dragged to new positions. It raises TabReordered with the old
    /// and new index after each move.
    /// </summary>
    public class TabControlEx : TabControl
    {
        public TabControlEx()
        {
            // Without AllowDrop the control gets no OnDragOver or OnDragDrop calls.
            this.AllowDrop = true;
        }

        /// <summary>
        /// Index of the tab under the last mouse-down, or -1 when no drag is pending.
        /// </summary>
        private int _draggedTabIndex = -1;

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
        [Category("Behavior"), Description("Occurs when a tab is reordered.")]
        public event EventHandler<TabReorderedEventArgs> TabReordered;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Pressing outside every tab stores -1, so the following mouse moves start no drag.
            _draggedTabIndex = GetTabIndexAtPoint(e.Location);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left && _draggedTabIndex != -1)
            {
                // DoDragDrop does not return until the drop or cancel. The TabPage is passed as
                // drag data, but OnDragDrop reads the stored index, not that data.
                DoDragDrop(this.TabPages[_draggedTabIndex], DragDropEffects.Move);
            }
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            // Allows a move anywhere over the control; OnDragDrop ignores drops that land outside
            // a tab.
            drgevent.Effect = DragDropEffects.Move;
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            // DragEventArgs gives screen coordinates, and GetTabRect works in client coordinates.
            Point point = this.PointToClient(new Point(drgevent.X, drgevent.Y));
            int indx = GetTabIndexAtPoint(point);
            if (_draggedTabIndex != -1 && indx != -1 && _draggedTabIndex != indx)
            {
                int old = _draggedTabIndex;
                TabPage draggedTab = this.TabPages[_draggedTabIndex];
                // Remove then insert at the target index: dragging tab 0 onto tab 2 in A,B,C gives
                // B,C,A, so the dragged tab ends at index 2.
                this.TabPages.RemoveAt(_draggedTabIndex);
                this.TabPages.Insert(indx, draggedTab);
                this.SelectedIndex = indx;
                OnTabReordered(new TabReorderedEventArgs(old, indx));
            }
            // Reset in every case so a later mouse move needs a fresh mouse-down.
            _draggedTabIndex = -1;
        }

        private int GetTabIndexAtPoint(Point point)
        {
            for (int i = 0; i < this.TabCount; i++)
            {
                // Returns the first tab whose rectangle holds the point, or -1 when none does.
                if (GetTabRect(i).Contains(point)) return i;
            }
            return -1;
        }

        protected virtual void OnTabReordered(TabReorderedEventArgs e)
        {
            // Raises TabReordered only when at least one handler is attached.
            if (TabReordered != null) TabReordered(this, e);
        }
    }

    /// <summary>
    /// TabControlExでタブが再配置された時に発生するイベント。
    /// </summary>
    public class TabReorderedEventArgs : EventArgs
    {
        /// <summary>
        /// Set only by the constructor, so handlers cannot alter the reported indexes.
        /// </summary>
        public int OldIndex { get; private set; }
        public int NewIndex { get; private set; }

        public TabReorderedEventArgs(int oldIndex, int newIndex)
        {
            this.OldIndex = oldIndex;
            this.NewIndex = newIndex;
        }
    }
    /// <summary>
    /// A ToolStrip text box whose preferred width is the strip's free space. That space is shared
    /// evenly among all such boxes on the strip.
    /// </summary>
    public class ToolStripSpringTextBox : ToolStripTextBox
    {
        public override Size GetPreferredSize(Size constrainingSize)
        {
            // Use the default size if the text box is on the overflow menu
            // or is on a vertical ToolStrip.
            if (IsOnOverflow || Owner.Orientation == Orientation.Vertical)
            {
                // DefaultSize is the width the box uses when it doesn't stretch.
                return DefaultSize;
            }

            // Declare a variable to store the total available width as 
            // it is calculated, starting with the display width of the 
            // owning ToolStrip.
            Int32 width = Owner.DisplayRectangle.Width;

            // Subtract the width of the overflow button if it is displayed. 
            if (Owner.OverflowButton.Visible)
            {
                width = width - Owner.OverflowButton.Width -
                    Owner.OverflowButton.Margin.Horizontal;
            }

            // Declare a variable to maintain a count of ToolStripSpringTextBox 
            // items currently displayed in the owning ToolStrip. 
            Int32 springBoxCount = 0;
            // The count includes this box itself, so it is at least 1 whenever the box is not on
            // the overflow menu.
            foreach (ToolStripItem item in Owner.Items)
            {
                // Ignore items on the overflow menu.
                if (item.IsOnOverflow)
                {
                    continue;
                }
                if (item is ToolStripSpringTextBox)
                {
                    // For ToolStripSpringTextBox items, increment the count and  
                    // subtract the margin width from the total available width.
                    springBoxCount++;
                    width -= item.Margin.Horizontal;
                }
                else
                {
                    // For all other items, subtract the full width from the total
                    // available width.
                    width = width - item.Width - item.Margin.Horizontal;
                }
            }

            // If there are multiple ToolStripSpringTextBox items in the owning
            // ToolStrip, divide the total available width between them. 
            if (springBoxCount > 1)
                width /= springBoxCount;

            // If the available width is less than the default width, use the
            // default width, forcing one or more items onto the overflow menu.
            if (width < DefaultSize.Width)
                width = DefaultSize.Width;

            // Retrieve the preferred size from the base class, but change the
            // width to the calculated width. 
            Size size = base.GetPreferredSize(constrainingSize);
            // Example: a strip 500 wide, overflow button hidden, one button 100 wide, and this
            // box, both with margins of 2, gives 500 − 102 − 2 = 396.
            size.Width = width;
            return size;
        }
    }

}
