/*
 * Data-access helpers on the partial M10data class cover diary entries and their pictures, event
 * icons, notebooks, year events, item-name and shop histories, print margins and recalculation
 * checks. Most methods build SQL text by concatenation, run it through GetTable or DBExec, and
 * return the resulting DataTable. Dates are mostly compared as OLE Automation numbers from
 * ToOADate, while getDiaryPicture and GetYearEvent use #yyyy/MM/dd# literals. Custom event icons
 * have caller-side numbers from 1000 upward but are stored in orgicon as iconno from 800 upward,
 * and setup items EventOrgIcon1 to EventOrgIcon40 hold the caller-side numbers. Notebook layouts
 * are notebook rows keyed by noteno and fldno, with values in notedata columns up to Col20 that
 * column insert and delete shift in place.
 */
using FarPoint.Win.Spread;
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Linq;
using mom10.Properties;
namespace mom10
{
    public partial class M10data : IDisposable
    {
        /// <summary>
        /// Builds a text filter from target: 0 searches title, title2 and memo, 1 only the two
        /// titles, 2 only memo. The filter is combined with an inclusive date range, and rows come
        /// back ordered by date with ConvertDateColumn applied from date to ddate.
        /// </summary>
        public DataTable getDiaryFind(int target, string str, System.DateTime sd, System.DateTime ed)
        {
            string find_sql = "";
            if (target == 0 || target == 1)
            {
                find_sql = "title like " + SafeSQLStr("%" + str + "%") + " OR title2 like " + SafeSQLStr("%" + str + "%");
            }
            if (target == 0 || target == 2)
            {
                // The OR joiner is needed only when a title clause was already built, which
                // happens only for target 0.
                if (find_sql != "")
                {
                    find_sql = find_sql + " OR ";
                }
                find_sql = find_sql + "[memo] like " + SafeSQLStr("%" + str + "%");
            }
            if (find_sql == "")
            {
                // For any target other than 0, 1 or 2 no text clause exists, and "1" keeps the
                // parenthesised expression valid so only the date range filters.
                find_sql = "1";
            }
            // Both bounds are inclusive OA numbers. If ed carries no time of day, entries stored
            // later on that day fall outside the range.
            find_sql = "(" + find_sql + ") AND [date]>=" + sd.ToOADate().ToString() + " AND [date]<=" + ed.ToOADate().ToString();
            DataTable d = this.GetTable("SELECT * FROM diary WHERE " + find_sql + " ORDER BY [date]");
            this.ConvertDateColumn(d, "date", "ddate");

            return d;
        }

        public DataTable getDiaryTable(System.DateTime sday, System.DateTime eday)
        {
            // Same inclusive date range as the search, with the date also returned under the alias
            // iday.
            string sql = "SELECT *, [date] as iday FROM Diary WHERE [date]>=" + sday.ToOADate().ToString() + " AND [date]<=" + eday.ToOADate().ToString() + " ORDER BY [date]";
            DataTable dt = this.GetTable(sql);
            this.ConvertDateColumn(dt, "date", "ddate");
            return dt;
        }

        public int WriteDiary(itemDiary idy)
        {
            // Existence is tested with the item's own find SQL for its date, so each date gets one
            // row that is updated or inserted.
            if (this.GetTable(idy.GetFindSQL(idy.date)).Rows.Count > 0)
            {
                this.DBExec(idy.GetUpdateSQL());
            }
            else
            {
                this.DBExec(idy.GetInsertSQL());
            }
            // Marks every view as changed after a write; the method always reports 1.
            this.EditChange = EditChangeFlag.all;
            return 1;
        }

        public void WriteDiaryPicture(DateTime d, string cgext, Image cgdata, Image cgmask, Image cgdraw)
        {

            // Ensures a diarycg row exists for the date before the image columns are written,
            // since writeImage1Record addresses the row by its date condition.
            if (this.GetTable("SELECT date FROM diarycg WHERE [date]=" + d.ToOADate().ToString()).Rows.Count == 0)
            {
                this.DBExec("INSERT INTO diarycg ([date],cgfile, cgExt, dsprow) VALUES (" + d.ToOADate().ToString() + ", '', '" + (cgext ?? "").Replace("'", "''") + "',0)");
            }

            // cgdata は、resize圧縮処理が入る
            float ratio = System.Convert.ToSingle(cgdata.Width) / 640f;

            // Scale factors against a 640 by 480 box; a factor above 1 means that side is too
            // large.
            float num = System.Convert.ToSingle(cgdata.Height) / 480f;
            Image image = cgdata;
            // Only oversized pictures are shrunk, by the larger factor so both sides fit. For
            // example, 1280x720 gives 2 and 1.5, so 2 is used and the result is 640x360; 800x1200
            // gives 1.25 and 2.5 and becomes 320x480.
            if (ratio > 1f || num > 1f)
            {
                if (ratio <= num)
                {
                    ratio = num;
                }

                image = new Bitmap(cgdata, (int)(cgdata.Width / ratio), (int)(cgdata.Height / ratio));
            }
            
            this.writeImage1Record("diarycg", "[date]=" + d.ToOADate().ToString(), "cgdata", image);
            // The mask and drawing layers are stored unscaled.
            this.writeImage1Record("diarycg", "[date]=" + d.ToOADate().ToString(), "cgmask", cgmask);
            this.writeImage1Record("diarycg", "[date]=" + d.ToOADate().ToString(), "cgdraw", cgdraw);
            // Only the scaled copy made here is disposed; cgdata stays with the caller.
            if (image != cgdata)
            {
                image.Dispose();
            }
        }

        public void DeleteDiaryPicture(DateTime d)
        {
            // Removes the picture row whose date equals the OA number of d.
            DBExec("DELETE  diarycg FROM diarycg WHERE date = " + d.ToOADate().ToString());
        }

        public int getEventIconHistory(int p)
        {
            // Reads history slot p from the setup value EventIconHis{p}, with 0 when unset.
            return (int)getDefNum("EventIconHis" + p.ToString(), 0m);
        }
        /// <summary>
        /// Moves n to slot 0 and shifts earlier entries down one slot, dropping any older copy of
        /// n. With slots 5,3,7 and n=3, the slots become 3,5,7. When n is not present, every entry
        /// moves one slot later.
        /// </summary>
        public void writeEventIconHistory(int n)
        {
            // Seventeen entries are allocated but only slots 0 to 15 are read, so the last entry
            // stays 0.
            int[] history = new int[17]; ;
            
            for (int i = 0; i < history.Length - 1; i++)
            {
                history[i] = getEventIconHistory(i);
            }

            writeDef("EventIconHis" + 0.ToString(), n.ToString());
            for (int i = 0, j = 1; i < history.Length; i++)
            {
                if (n != history[i])
                {
                    writeDef("EventIconHis" + j.ToString(), history[i].ToString());
                    j++;
                }
            }
        }
        /// <summary>
        /// Returns a built-in resource image for numbers below 1000, otherwise the stored orgicon
        /// picture at iconno n-200. It returns null when neither exists.
        /// </summary>
        public Image getEventIconPicture(int n)
        {
            Image img = null;
            if (n < 1000)
            {
                //old format
                img = (Image)Properties.Resources.ResourceManager.GetObject("event" + n.ToString());
            }
            else
            {
                // Maps the caller-side number to the stored one, so 1001 reads iconno 801.
                var dt = GetTable("SELECT * FROM orgicon WHERE iconno=" + (n - 1000 + 800).ToString());
                if (dt.Rows.Count > 0)
                {
                    {
                        // The stream is left open because a Bitmap made from a stream needs that
                        // stream for its whole lifetime.
                        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream((byte[])dt.Rows[0]["cgdata"]);
                        img = new Bitmap(memoryStream);
                    }

                    // When the decoded format matches this format string, the bytes are read again
                    // as an Icon and converted to a PNG-backed Bitmap.
                    if (img.RawFormat.ToString() == "[ImageFormat: b96b3cb5-0728-11d3-9d7b-0000f81ef32e]")
                    {
                        System.Drawing.Icon ico;
                        // Sizes are tried in listed order. Because a constructed Icon is never
                        // null, the loop ends on the first size, 32, unless the constructor
                        // throws.
                        int[] icosize = {32,48,64,96,128,256,16};

                        int i = 0;
                        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream((byte[])dt.Rows[0]["cgdata"]))
                        {
                            do
                            {
                                int s = icosize[i];
                                ico = new System.Drawing.Icon(memoryStream, s, s);

                                if(ico != null)
                                {
                                    Bitmap pngico = ico.ToBitmap();
                                    {
                                        // This stream also stays open for the new Bitmap's
                                        // lifetime; the decoded bitmap it replaces is disposed
                                        // first.
                                        System.IO.MemoryStream pngmemoryStream = new System.IO.MemoryStream();
                                        pngico.Save(pngmemoryStream, System.Drawing.Imaging.ImageFormat.Png);
                                        pngico.Dispose();
                                        img.Dispose();
                                        img = new Bitmap(pngmemoryStream);
                                        break;
                                    }
                                }
                                i++;
                            } while (i < icosize.Length);
                        }

                        ico.Dispose();
                    }
                }
                dt.Dispose();

            }
                
            return img;
        }
        /// <summary>
        /// Uses the same numbering as getEventIconPicture: a resource string below 1000, otherwise
        /// the orgicon title. It returns null when no row exists.
        /// </summary>
        public string getEventIconCaption(int n)
        {
            string text = null;
            if (n < 1000)
            {
                //old format
                text = (string)Properties.Resources.ResourceManager.GetString("EventIconCaption" + n.ToString());
            }
            else
            {
                DataTable dt = GetTable("SELECT * FROM orgicon WHERE iconno=" + (n - 1000 + 800).ToString());
                if (dt.Rows.Count > 0)
                {
                    text = (string)dt.Rows[0]["title"];
                }
                dt.Dispose();
            }
            return text;
        }

        /// <summary>
        /// Stores a new icon in the lowest free iconno from 801 and returns that stored number, not
        /// the caller-side one.
        /// </summary>
        public int addEventIconPicture(Image img, string title)
        {
            DataTable dt1 = GetTable("SELECT iconno FROM orgicon WHERE iconno>=801 ORDER BY iconno");
            int num = 801;
            for(int i=0; i< dt1.Rows.Count; i++)
            {
                // The numbers are sorted, so the first one above the running candidate marks a
                // gap. With 801, 802 and 804, the loop stops at 804 and picks 803.
                if((int)dt1.Rows[i]["iconno"] > num)
                {
                    break;
                }
                num++;
            }
            dt1.Dispose();

            // The row is inserted with null picture data, and the image is written into it
            // afterwards by its iconno condition.
            DBExec("INSERT INTO orgicon (iconno,cgdata,Title) VALUES (" + num.ToString() + ",null," + SafeSQLStr(title) + ")");
            writeImage1Record("orgicon", "iconno=" + num.ToString(), "cgdata", img);

            // Checks whether any EventOrgIcon slot already holds the caller-side number, which is
            // num+200.
            dt1 = GetTable("SELECT * FROM setup WHERE [value]='" + (num - 800 + 1000).ToString() + "' AND item LIKE 'EventOrgIcon%'");
            if (dt1.Rows.Count == 0)
            {
                for (int i = 1; i <= 40; i++)
                {
                    // A slot value below 1001 counts as free, and the first free slot of the 40
                    // receives the icon. If all 40 are taken, the icon gets no slot.
                    if ((int)getDefNum("EventOrgIcon" + i.ToString(), 0) < 1001)
                    {
                        writeDef("EventOrgIcon" + i.ToString(), (num - 800 + 1000).ToString());
                        break;
                    }
                }

            }
            return num;
        }

        public void deleteEventIcon(int n)
        {
            // Deletes the stored icon and resets to '0' any slot that referred to it, which frees
            // that slot for later assignment.
            this.DBExec("DELETE orgicon FROM orgicon WHERE iconno=" + (n - 1000 + 800).ToString());
            this.DBExec("UPDATE setup SET [value]='0' WHERE [value]='" + n.ToString() + "' AND item LIKE 'EventOrgIcon%'");
        }

        /// <summary>
        /// Swaps the values of two setup slots. Only n1 decides the family: from 1000 it is
        /// EventOrgIcon with both numbers reduced by 1000, so 1003 and 1005 swap EventOrgIcon3 and
        /// EventOrgIcon5. Otherwise it is EventIcon{n}.
        /// </summary>
        public void xchangeEventIcon(int n1, int n2)
        {
            string s = "EventIcon";
            if (n1 >= 1000)
            {
                s = "EventOrgIcon";
                n1 = n1 - 1000;
                n2 = n2 - 1000;
            }
            // Reads and writes through the M10.m10d instance rather than this one.
            int nn1 = (int)M10.m10d.getDefNum(s + n1.ToString(), 0m);
            int nn2 = (int)M10.m10d.getDefNum(s + n2.ToString(), 0m);
            M10.m10d.writeDef(s + n1.ToString(), nn2.ToString());
            M10.m10d.writeDef(s + n2.ToString(), nn1.ToString());
        }

        public void checkEventOrgIcon()
        {            
            // Gives every stored icon a slot when none refers to it, using the same
            // first-free-slot rule as addEventIconPicture.
            DataTable dt1 = GetTable("SELECT iconno FROM orgicon");
            for (int i = 0; i < dt1.Rows.Count; i++)
            {
                int img = (int)dt1.Rows[i]["iconno"];
                img = img - 800 + 1000;
                if (GetTable("SELECT * FROM setup WHERE [value]='" + img.ToString() + "' AND item LIKE 'EventOrgIcon%'").Rows.Count == 0)
                {
                    for (int j = 1; j <= 40; j++)
                    {
                        if ((int)getDefNum("EventOrgIcon" + j.ToString(), 0) < 1001)
                        {
                            writeDef("EventOrgIcon" + j.ToString(), img.ToString());
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds a picture for a diary date, composed from the stored photo, mask and drawing. It
        /// returns null when no row exists, and a placeholder image when loading fails.
        /// </summary>
        public Bitmap getDiaryPicture(System.DateTime d)
        {
            Bitmap img =null;
            var dt = GetTable("SELECT * FROM DiaryCG WHERE [date]=#" + d.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) + "#");
            // Log text; the row count is placed in the format string and comes through as literal
            // digits.
            string st = d.ToString("yyyy/MM/dd " + dt.Rows.Count.ToString());
            try
            {
                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["cgdata"] == DBNull.Value)
                    {
                        // A row without photo data yields a blank 640 by 480 bitmap, so later
                        // drawing still has a base.
                        img = new Bitmap(640, 480);
                        st = st + " null";
                    }
                    else
                    {
                        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream((byte[])dt.Rows[0]["cgdata"]))
                        {
                            // Copying into a new Bitmap lets the stream be closed without
                            // invalidating the image.
                            using (Bitmap b = new Bitmap(memoryStream)) img = new Bitmap(b);
                            memoryStream.Close();
                            st = st + " " + img.Width.ToString() + "x" + img.Height.ToString();
                        }
                    }

                    // Layers are composed only when a mask exists. Without one, the photo is
                    // returned as decoded, without letterboxing.
                    if (dt.Rows[0]["cgmask"] != DBNull.Value)
                    {
                        Bitmap img2;
                        Bitmap img3;
                        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream((byte[])dt.Rows[0]["cgmask"]))
                        {
                            // Blobs under 10 bytes are treated as no layer.
                            if (memoryStream.Length < 10)
                            {
                                img2 = null;
                            }
                            else
                            {
                                using (Bitmap b = new Bitmap(memoryStream)) img2 = new Bitmap(b);
                                st = st + " " + img2.Width.ToString() + "x" + img2.Height.ToString();
                            }
                            memoryStream.Close();
                        }
                        // The drawing column is read only inside the mask branch. A DBNull there
                        // fails the cast, and the catch path returns the placeholder.
                        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream((byte[])dt.Rows[0]["cgdraw"]))
                        {
                            if (memoryStream.Length < 10)
                            {
                                img3 = null;
                            }
                            else
                            {
                                using (Bitmap b = new Bitmap(memoryStream)) img3 = new Bitmap(b);
                                st = st + " " + img3.Width.ToString() + "x" + img3.Height.ToString();
                            }
                            memoryStream.Close();
                        }

                        int wid;
                        int hei;
                        int sx = 0;
                        int sy = 0;
                        float ratio = img.Width / 4.0f;
                        float th = img.Height / 3.0f;
                        // Chooses a 4:3 canvas that contains the photo and centres it. For
                        // 640x360, 160 is at least 120, so the canvas is 640x480 with sy 60. For
                        // 300x400, the canvas is 533x400 with sx 116.
                        if (ratio >= th)
                        {
                            wid = img.Width;
                            hei = img.Width * 3 / 4;
                            sx = 0;
                            sy = (hei - img.Height) / 2;
                        }
                        else
                        {
                            wid = img.Height * 4 / 3;
                            hei = img.Height;
                            sx = (wid - img.Width) / 2;
                            sy = 0;
                        }

                        Bitmap img4 = new Bitmap(wid, hei);
                        Graphics g = Graphics.FromImage(img4);
                        g.Clear(Color.White);
                        g.DrawImage(img, sx, sy);

                        if (img2 != null)//cgmask
                        {
                            // White in the mask and black in the drawing become transparent, and
                            // both are stretched over the whole canvas.
                            img2.MakeTransparent(Color.White);
                            g.DrawImage(img2, 0, 0, img4.Width, img4.Height);
                            img2.Dispose();
                            st = st + " mask drow";

                        }
                        if (img3 != null)//cgdraw
                        {
                            img3.MakeTransparent(Color.Black);
                            g.DrawImage(img3, 0, 0, img4.Width, img4.Height);
                            img3.Dispose();
                            st = st + " pic drow";
                        }
                        g.Dispose();
                        img.Dispose();
                        img = img4;
                    }
                }
                M10.WriteBootLog("DialyCG", st);
            }
            catch (Exception)
            {
                // Any failure while decoding or composing replaces the result with a placeholder
                // image and shows a warning message.
                img = Properties.Resources.no_image_unknown;
                MsgBoard("画像の読み込みに失敗しました。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_none, 2000, true);
            }
            dt.Dispose();
            return img;
        }
        public DataTable GetNoteList()
        {
            // Notebooks are the fldno 0 rows, sorted by name. When none exist, make_memo4 is
            // called and the query is run again.
            string q = "select * from notebook where fldno = 0 order by fldname";
            DataTable dt = GetTable(q);
            if (dt.Rows.Count == 0)
            {
                make_memo4();
                dt = GetTable(q);
            }
            return dt;
        }

        public int GetNotebookNo(string notename)
        {
            DataTable dt = GetTable("SELECT * FROM notebook WHERE fldno=0 AND fldname=" + SafeSQLStr(notename));
            int res = 0;
            if (dt.Rows.Count > 0)
            {
                // Returns 0 when no notebook has that name.
                res = Convert.ToInt32(dt.Rows[0]["noteno"]);
            }
            return res;
        }

        public DataTable GetNotebook(int noteno, int fldno)
        {
            DataTable dt = GetTable("select * from notebook where noteno=" + noteno.ToString() + " AND fldno=" + fldno.ToString() + " order by fldname");
            if (dt.Rows.Count != 0)
            {
                // Only the first row is checked. A negative width is replaced by 200 in the
                // returned table, not in the database.
                if (Convert.ToInt32(dt.Rows[0]["ColWidth"]) < 0)
                {
                    dt.Rows[0]["ColWidth"] = 200;
                }
            }
            return dt;
        }
        public DataTable GetNotebookCols(int noteno)
        {
            // Returns the layout rows for fldno 0 to 20 in order, including the fldno 0 header
            // row.
            return GetTable("select * from notebook where noteno=" + noteno.ToString() + " AND fldno>=0 AND fldno<=20 ORDER BY fldno");
        }
        public DataTable GetNotebookColList(int noteno, int fldno)
        {
            // Looks up the rows stored under the negated field number.
            DataTable dataTable = GetTable("select * from notebook where noteno=" + noteno.ToString() + " AND fldno=" + (-fldno).ToString() + " order by fldname");
            if (dataTable.Rows.Count != 0 && Convert.ToInt32(dataTable.Rows[0]["ColWidth"]) < 0)
            {
                dataTable.Rows[0]["ColWidth"] = 200;
            }
            return dataTable;
        }

        public DataTable GetNotebookColDataList(int noteno, int fldno)
        {
            // Lists the distinct non-null values of column Col{fldno} within one notebook.
            string q = "SELECT DISTINCTROW notedata.Note, notedata.Col"
            + fldno.ToString() + " as lstr From notedata "
            + "  WHERE notedata.Col" + fldno.ToString() + " is not null GROUP BY notedata.Note, notedata.Col"
            + fldno.ToString() + " HAVING notedata.Note=" + noteno.ToString();
            return GetTable(q);
        }


        public void DeleteNotebook(int noteno)
        {
            // Removes both the layout rows and all data rows of the notebook.
            DBExec("DELETE DISTINCTROW notebook.noteno From notebook WHERE notebook.noteno=" + noteno.ToString());
            DBExec("DELETE DISTINCTROW notedata.Note From notedata WHERE notedata.Note=" + noteno.ToString());
        }
        public void DeleteNotebook(int noteno, int fldno)
        {
            // Removes one layout row only; the data columns are left unchanged.
            DBExec("DELETE * FROM notebook WHERE noteno=" + noteno.ToString() + " AND fldno=" + fldno.ToString());
        }

        public DataTable GetNoteDataTab(int noteno, int tabdisp, string findsql)
        {
            // A non-empty extra condition is joined with AND to the notebook filter.
            if (findsql != "")
            {
                findsql = " AND " + findsql;
            }
            // Groups by the tab column. Because each group shares one value, colmax and colmin
            // equal colt.
            string q = "SELECT col" + tabdisp.ToString() + " as colt, max(col" + tabdisp.ToString() + ") as colmax, min(col" + tabdisp.ToString() + ") as colmin from notedata "
                        + " WHERE note = " + noteno.ToString() + findsql + " group by col" + tabdisp.ToString() + " order by col" + tabdisp.ToString();
            return GetTable(q);
        }

        public DataTable GetNoteData(int noteno, int tabdisp, string findsql)
        {
            if (findsql != "")
            {
                findsql = " AND " + findsql;
            }
            string or = "";
            string fsd = "";
            // With tabdisp 0 or below, rows come back unsorted and without the colt alias.
            if (tabdisp > 0)
            {
                or = "  order by col" + tabdisp.ToString();
                fsd = ", col" + tabdisp.ToString() + ", col" + tabdisp.ToString() + " as colt";
            }
            string q = "SELECT *" + fsd + " FROM notedata "
                        + " WHERE note = " + noteno.ToString() + findsql + or;
            return GetTable(q);
        }
        public void GetNoteDataMax(int noteno, int tabdisp, string findsql, out int cmin, out int cmax)
        {
            if (findsql != "")
            {
                findsql = " AND " + findsql;
            }
            string q = "select max(col" + tabdisp.ToString() + ") as colmax, min(col" + tabdisp.ToString() + ") as colmin from notedata where note=" + noteno.ToString() + findsql;
            DataTable dt = GetTable(q);
            // Both outputs stay 0 when the notebook has no rows or the column is null.
            cmin = 0;
            cmax = 0;
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["colmin"] != DBNull.Value)
                {
                    cmin = Convert.ToInt32(dt.Rows[0]["colmin"]);
                }
                if (dt.Rows[0]["colmax"] != DBNull.Value)
                {
                    cmax = Convert.ToInt32(dt.Rows[0]["colmax"]);
                }
            }
        }
        public int WriteNote(DataTable dt)
        {
            // Writes a changed notebook layout table back through UpdateDataTable.
            return UpdateDataTable(dt, "notebook");
        }

        public int WriteNoteData(DataTable dt)
        {
            // Writes changed note data rows back the same way.
            return UpdateDataTable(dt, "notedata");
        }

        public void DeleteNoteData(int id)
        {
            DBExec("DELETE * FROM notedata WHERE id=" + id.ToString());
        }

        /// <summary>
        /// Inserts an empty column after zero-based position c. For c=2, Col20 takes col19 down to
        /// Col4 taking col3, then Col3 is cleared. Whatever Col20 held is overwritten.
        /// </summary>
        public void InsertNoteCol(int nno, int c)
        {
            int j = 19;
            while (j >= c + 1)
            {
                DBExec("UPDATE DISTINCTROW notedata SET notedata.Col" + (j + 1).ToString() + " = [col" + j.ToString() + "] WHERE notedata.Note=" + nno.ToString());
                j--;
            }
            DBExec("UPDATE DISTINCTROW notedata SET notedata.Col" + (j + 1).ToString() + " = '' WHERE notedata.Note=" + nno.ToString());
            // Layout rows after the insert point move up one, but rows numbered 90 and above are
            // left alone.
            DBExec("UPDATE DISTINCTROW notebook SET notebook.fldno = [fldno]+1 WHERE (notebook.noteno=" + nno.ToString() + ") AND (notebook.fldno<90) AND (notebook.fldno>" + c.ToString() + ");");

            DataTable b = GetTable("SELECT * FROM notebook WHERE noteno=" + nno.ToString() + " AND fldno>0 AND fldno <98");
            // The new layout row takes fldno c+1 and is named with the count of existing columns
            // plus one, with width 150.
            DBExec("INSERT INTO notebook (noteno,fldno,fldtype,fldname,dsprow,colwidth) VALUES (" + nno.ToString() + "," + (c + 1).ToString() + ",0,'列" + (b.Rows.Count + 1).ToString() + "',0,150)");
            b.Dispose();
        }

        public void DeleteNoteCol(int nno, int c)
        {
            // Shifts Col{c+2} to Col20 down one place over Col{c+1}. Col20 keeps its previous
            // value.
            for (int j = c + 1; j <= 19; j++)
            {
                DBExec("UPDATE DISTINCTROW notedata SET notedata.Col" + j.ToString() + " = [col" + (j + 1).ToString() + "] WHERE notedata.Note=" + nno.ToString());
            }
            DBExec("DELETE DISTINCTROW notebook.noteno, notebook.fldno From notebook WHERE (notebook.noteno=" + nno.ToString() + ") AND (notebook.fldno=" + (c + 1).ToString() + ")");
            // Deletes the layout row for the removed column and renumbers the later ones below 90.
            DBExec("UPDATE DISTINCTROW notebook SET notebook.fldno = [fldno]-1 WHERE (notebook.noteno=" + nno.ToString() + ") AND (notebook.fldno<90) AND (notebook.fldno>" + (c + 1).ToString() + ");");

        }

        public string GetNoteIni(string key)
        {
            IniFile inif = new IniFile(SysPath + "\\m9memo.ini");
            // Reads a key from the Memo section of m9memo.ini under SysPath, with "" as the
            // default.
            return inif["Memo", key, ""];
        }


        public string sp_encodesafecsv(string str)
        {
            // Replaces commas with a token so a value fits in one CSV field. "a,b" becomes
            // "a$・$b", and decoding turns every token back into a comma, including tokens already
            // in the text.
            return str.Replace(",", "$・$");
        }
        public string sp_decodesafecsv(string str)
        {
            return str.Replace("$・$", ",");
        }
        public DataTable GetYearEvent(System.DateTime mon)
        {
            // Matches year events on the exact date.
            return GetTable("SELECT * FROM yearevent WHERE [date]=#" + mon.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) + "#");
        }

        public void WriteYearEvent(DataTable dt)
        {
            // Writes changed year event rows back through UpdateDataTable.
            UpdateDataTable(dt, "yearevent");
        }

        public void UpdateHinmei(itemKakei ik, string kana)
        {
            // Item-name history is keyed by the memo text.
            string find = "[memo]=" + SafeSQLStr(ik.memo);

            // The update bumps the use count and stamps today; tax comes from Rtax, not from the
            // item.
            string wupd = "komoku=" + ik.komoku.ToString() + ", utiwake=" + SafeSQLStr(ik.utiwake) + ", [money]=" + ik.money.ToString() + ", tax="
                + Rtax.ToString() + ", price=" + ik.price.ToString() + ", quantity=" + ik.quantity.ToString() + ", cnt=cnt+1, mday=" + DateTime.Today.ToOADate().ToString()
                + ", kana=" + SafeSQLStr(kana);

            string wins = "INSERT INTO hinmei (komoku,utiwake,[memo],[money],tax,mday,cnt,price,quantity,kana) " +
                " VALUES (" + ik.komoku.ToString() + "," + SafeSQLStr(ik.utiwake) + "," + SafeSQLStr(ik.memo) + "," + ik.money.ToString() + "," + Rtax.ToString() + "," +
                DateTime.Today.ToOADate().ToString() + ",1," + ik.price.ToString() + "," + ik.quantity.ToString() + "," + SafeSQLStr(kana) + ")";

            // setData1Record receives the key condition with both insert and update texts; a new
            // row starts with count 1.
            setData1Record("hinmei", find, wins, wupd, "komoku");

            // Clears _HinmeiNameListKomoku when the written item matches both cached key fields.
            if (ik.komoku == _HinmeiNameListKomoku)
            {
                if (ik.utiwake == _HinmeiNameListUtiwake)
                {
                    _HinmeiNameListKomoku = 0;
                }
            }
        }
        public void GetPrintMargin(string printname, out float left, out float top, out float right, out float bottom)
        {
            // Margins come from the PrintForm section under printname_Left and related keys,
            // defaulting to 10.
            left = Convert.ToSingle(getIniNum("PrintForm", printname + "_Left", 10));
            top = Convert.ToSingle(getIniNum("PrintForm", printname + "_Top", 10));
            right = Convert.ToSingle(getIniNum("PrintForm", printname + "_Right", 10));
            bottom = Convert.ToSingle(getIniNum("PrintForm", printname + "_Bottom", 10));
        }
        public void WritePrintMargin(string printname, float left, float top, float right, float bottom)
        {
            // Writes the four margins back under the same keys that GetPrintMargin reads.
            writeIniNum("PrintForm", printname + "_Left", Convert.ToDecimal(left));
            writeIniNum("PrintForm", printname + "_Top", Convert.ToDecimal(top));
            writeIniNum("PrintForm", printname + "_Right", Convert.ToDecimal(right));
            writeIniNum("PrintForm", printname + "_Bottom", Convert.ToDecimal(bottom));
        }
        public DataTable GetShopCalc(System.DateTime sd, System.DateTime ed, bool monmode)
        {
            // Rebuilds _cutRange first, because the query joins against it.
            this.CreateCutRange();
            string sql;
            if (monmode)
            {
                // Totals and counts each shop's kakei rows per cut, where a row's iday lies within
                // the cut's st and ed, for ctype 1 items. monmode selects mmode 1 here and 4
                // otherwise. Cuts are included from sd up to, but not including, ed.
                sql = "SELECT [_cutRange].[cut], kakei.shop, Sum(kakei.money) AS total, Count(1) AS cnt"
                         + " FROM _cutRange, kakei INNER JOIN komokuTBL on kakei.komoku=komokuTBL.komoku "
                         + " Where ctype=1 AND mmode=1 AND (((kakei.iday) >= [st] And (kakei.iday) <= [ed]) And (([_cutRange].[Cut]) >= " + sd.ToOADate().ToString() + " And ([_cutRange].[Cut]) < " + ed.ToOADate().ToString() + ")) GROUP BY [cut],shop ORDER BY shop";
            }
            else
            {
                sql = "SELECT [_cutRange].[cut], kakei.shop, Sum(kakei.money) AS total, Count(1) AS cnt"
                         + " FROM _cutRange, kakei INNER JOIN komokuTBL on kakei.komoku=komokuTBL.komoku "
                         + " Where ctype=1 AND mmode=4 AND (((kakei.iday) >= [st] And (kakei.iday) <= [ed]) And (([_cutRange].[Cut]) >= " + sd.ToOADate().ToString() + " And ([_cutRange].[Cut]) < " + ed.ToOADate().ToString() + ")) GROUP BY [cut],shop ORDER BY shop";
            }

            DataTable dt = this.GetTable(sql);
            this.ConvertDateColumn(dt, "", "");
            // Adds cutdate from the numeric cut value.
            this.ConvertDateColumn(dt, "cut", "cutdate");
            return dt;
        }
        public string MakeShopCalcFind(System.DateTime sd, System.DateTime ed, string shop)
        {
            // Matches one shop's rows whose iday or cday lies from sd up to, but not including,
            // ed.
            return "(((iday>=" + sd.ToOADate().ToString() + ") And (iday<" + ed.ToOADate().ToString() + ")) or ((cday>=" + sd.ToOADate().ToString() + ") And (cday<" + ed.ToOADate().ToString() + "))) AND ((shop=" + SafeSQLStr(shop) + "))";
        }
        public void UpdateShop(string shop, string kana)
        {
            string find = "shop=" + SafeSQLStr(shop);

            // Shops are keyed by name, and each update bumps cnt and stamps today's date.
            string wupd = "shop=" + SafeSQLStr(shop) + ", iday=" + DateTime.Today.ToOADate().ToString() + ", cnt=cnt+1, kana=" + SafeSQLStr(kana);

            // A new shop starts with count 1, the current Rtax and LabelID -1.
            string wins = "INSERT INTO shop (shop,iday,cnt,tax,kana,LabelID) "
                + " VALUES (" + SafeSQLStr(shop) + "," + DateTime.Today.ToOADate().ToString() + ", 1," + Rtax.ToString() + "," + SafeSQLStr(kana) + ",-1)";

            setData1Record("shop", find, wins, wupd, "id");
        }

        public DataTable GetCSVTemplate()
        {
            // The brackets make the underscore literal, so only items starting with CSVTemp_
            // match.
            return GetTable("SELECT * FROM setup WHERE item LIKE 'CSVTemp[_]%' ORDER BY item");
        }

        public bool CheckRecalcable()
        {
            bool recalc = true;
            // Always clears calc rows except mmode 2 and those for the two inoutkomokuid items,
            // before the check below.
            DBExec("DELETE FROM calc Where ( mmode<>2 ) OR ( komoku=" + inoutkomokuid[0].ToString() + " OR komoku=" +
                inoutkomokuid[1].ToString() + " );");
            EditChange = EditChangeFlag.all;

            // Without a pending RecalcChange, recalculation is needed unless kakei is empty and no
            // mmode 2 result rows remain.
            if (!RecalcChange)
            {
                // 計算必要なデータがある？
                DataTable dt = GetTable("SELECT TOP 1 * FROM kakei");
                if (dt.Rows.Count == 0)
                {
                    DataTable dt2 = GetTable("SELECT TOP 1 * FROM calc WHERE mmode = 2");// 計算結果 家計簿
                    if (dt2.Rows.Count == 0)
                    {
                        recalc = false;
                    }
                    dt2.Dispose();
                }
                dt.Dispose();
            }
            return recalc;
        }

        // プログレスバー進捗、メッセージ
        private void SetFormText(Form frm, int val, string txt)
        {
            // Shows progress on the form's lblMsg and prgStat controls. With no form, only the
            // value goes to the message board and txt is dropped. A missing control or a value
            // outside the bar's range throws, and the empty catch ignores it.
            if (frm == null)
            {
                MsgBoard("再計算中... " + val.ToString(), MessageBoxIcon.Information, M10data.SoundItem.Talk_none, 2000, true);
                return;
            }

            try
            {
                frm.Controls["lblMsg"].Text = txt;
                frm.Controls["lblMsg"].Update();
                ProgressBar pbar = (ProgressBar)frm.Controls["prgStat"];
                pbar.Value = val;
                pbar.Update();
            }
            catch (Exception)
            {
            }
        }
    }
}
