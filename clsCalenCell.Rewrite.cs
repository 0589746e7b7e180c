/*
 * Renders one day of a month calendar inside a FarPoint Spread grid. The cell type receives a
 * clsCalenCell as the cell value and paints that object's date, holiday label, money amounts,
 * diary titles and event icons; ToString flattens the same data into text. Callers fill the value
 * object's public fields before the grid paints. The painting instance only supplies the fixed
 * colours and records IconY. A date whose year is 1000 or less gives empty text and no drawing,
 * and the holiday marker "my" tints the day number pink without showing a label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
namespace mom10
{
    public class clsCalenCell:FarPoint.Win.Spread.CellType.GeneralCellType
    {
        public System.DateTime DateValue;
        public string holidaystr = "";
        public itemDiary diary = new itemDiary();
        /// <summary>
        /// A null amount is left out of both the text and the painted cell; displayin and
        /// displayout also gate the in and out amounts.
        /// </summary>
        public long? inmoney = null, outmoney = null;
        public bool displayin = false,displayout=false;
        public System.Drawing.Bitmap DiaryPicture=null;
        public bool outarea=false;
        public bool active = false;
        /// <summary>
        /// PaintCell sets this to the top pixel row of the icon strip, on the cell type instance
        /// that painted rather than on the value object.
        /// </summary>
        public int IconY = 0;
        /// <summary>
        /// These are the colours for the in amount, the out amount and the icon strip background;
        /// the strip keeps the cell background instead when the value's outarea is true.
        /// </summary>
        Color inmoneycolor = Color.FromArgb(12,149,201);
        Color outmoneycolor = Color.FromArgb(100, 168, 45);
        Color iconareacolor = Color.FromArgb(248, 248, 248);
        public clsCalenCell()
        {
            // DateTime(0) is year 1, so ToString and PaintCell treat an instance built this way as
            // an empty cell.
            DateValue = new DateTime(0);
        }

        public clsCalenCell(System.DateTime datevalue)
        {
            DateValue = datevalue;
        }
        public override bool IsReservedKey(KeyEventArgs e)
        {
            return base.IsReservedKey(e);
        }
        public override object IsReservedLocation(System.Drawing.Graphics g, int x, int y, System.Drawing.Rectangle r, Appearance appr, object value, float zoom)
        {
            return base.IsReservedLocation(g, x, y, r, appr, value, zoom);
        }
        public override Size GetPreferredSize(System.Drawing.Graphics g, System.Drawing.Size size, Appearance appr, object value, float zoom)
        {
            return base.GetPreferredSize(g, size, appr, value, zoom);
        }
        public override object Parse(string s)
        {
            return base.Parse(s);
        }
        public override string Format(object o)
        {
            return base.Format(o.ToString());
        }
        public override string ToString()
        {
            string str = "";
            if (DateValue.Year > 1000)
            {
                // The "my" marker is left out of the text; the field itself keeps it, so a
                // painted cell keeps its pink tint.
                string holi = holidaystr == "my" ? "" : holidaystr;
                // The invariant culture fixes the four-digit year, two-digit month and two-digit
                // day with slashes whatever the UI culture, followed by a space before the holiday
                // label.
                str += DateValue.ToString("yyyy/MM/dd ", System.Globalization.CultureInfo.InvariantCulture) + holi ;
                if (displayin && inmoney != null)
                    str += " " + inmoney.Value.ToString("#,0");
                // Diary titles and event captions go into the text only under displayout, while
                // PaintCell draws the titles either way.
                if (displayout)
                {
                    if (outmoney != null)
                        str += " " + outmoney.Value.ToString("#,0");
                    if (diary.title != "")
                        str += " " + diary.title;
                    if (diary.title2 != "")
                        str += " " + diary.title2;
                    if (diary.event1 > 0)
                        str += " " + M10.m10d.getEventIconCaption(diary.event1);
                    if (diary.event2 > 0)
                        str += " " + M10.m10d.getEventIconCaption(diary.event2);
                    if (diary.event3 > 0)
                        str += " " + M10.m10d.getEventIconCaption(diary.event3);
                }
            }
            return str;
        }
        public override void PaintCell(System.Drawing.Graphics g, System.Drawing.Rectangle r, Appearance appr, object value, bool issel, bool islocked, float zoom)
        {
            // The cell value must be a clsCalenCell, and its fields, not this instance's, drive
            // what is drawn.
            clsCalenCell o = (clsCalenCell)value;
            System.DateTime d = o.DateValue;
            if (d.Year > 1000)
            {
                int iconsize = 32;
                System.Drawing.Brush wbrush = new SolidBrush(appr.BackColor);
                System.Drawing.Rectangle rs = new Rectangle(r.X, r.Y, r.Width, r.Height);
                System.Drawing.Rectangle r1 = rs;
                float mh = appr.Font.GetHeight(g);
                float eachline = mh;
                // The if only shrinks the icons, and eachline is recomputed on every call using
                // integer division. For example, height 100 with a 15px font gives (100-32)/3 =
                // 22px rows and 32px icons. Height 70 gives 12, which is less than 15, so icons
                // drop to 16 and rows become (70-16)/3 = 18.
                if ((r.Height-iconsize)/3<mh) iconsize=16;
                    eachline= (r.Height-iconsize) / 3;
                // r1 starts one text row below the top, under the day number.
                r1.Y += Convert.ToInt32(eachline);
                g.FillRectangle(wbrush, rs);
                wbrush.Dispose();
                System.Drawing.Point pt1 = new Point(r.X, r.Y);

                Color cc = Color.FromArgb(67, 72, 78);
                Color cc2 = Color.FromArgb(226, 228, 230);
                string holistr = o.holidaystr;
                if (holistr == "my") holistr = "";
                // Sunday or a named holiday is red on pink, Saturday is blue on pale blue, and
                // other days are dark grey on light grey. "my" was blanked just above, so it never
                // counts as a named holiday here.
                if ((int)d.DayOfWeek == 0 || holistr != "")
                {
                    cc = Color.FromArgb(236, 0, 30);
                    cc2 = Color.FromArgb(255, 225, 230);
                }
                else
                    if (d.DayOfWeek == DayOfWeek.Saturday)
                    {
                        cc = Color.FromArgb(0,153,255);
                        cc2 = Color.FromArgb(202, 234, 255);
                    }
                // A "my" day keeps its weekday text colour but gets the pink background.
                if(o.holidaystr=="my")
                    cc2 = Color.FromArgb(255, 225, 230);
                string str = d.Day.ToString()+" ";
                // Single-digit days get a leading space, so 5 draws as " 5 ".
                if (d.Day < 10)str = " " + str;
                str += holistr;
                System.Windows.Forms.TextRenderer.DrawText(g, str, appr.Font, pt1, cc, cc2);
                // The in amount is right-aligned on the first row, on the same line as the day
                // number.
                if (o.displayin && o.inmoney != null)
                    System.Windows.Forms.TextRenderer.DrawText(g, o.inmoney.Value.ToString("#,0"), appr.Font, rs, inmoneycolor, TextFormatFlags.Right);
                if (o.displayout)
                {
                    // The out amount sits right-aligned on the second row. The titles then move to
                    // the third row, where title2 takes the right half and title the left half.
                    if (o.outmoney != null)
                        System.Windows.Forms.TextRenderer.DrawText(g, o.outmoney.Value.ToString("#,0"), appr.Font, r1, outmoneycolor, TextFormatFlags.Right);
                    r1.Y += Convert.ToInt32(eachline);
                    if (o.diary.title2 != "")
                    {
                        System.Drawing.Rectangle rr = r1;
                        rr.X += rr.Width / 2;
                        rr.Width /= 2;
                        System.Windows.Forms.TextRenderer.DrawText(g, o.diary.title2, appr.Font, rr, Color.Black, TextFormatFlags.Default);
                        r1.Width /= 2;
                    }
                    System.Windows.Forms.TextRenderer.DrawText(g, o.diary.title, appr.Font, r1, Color.Black, TextFormatFlags.Default);
                }
                else
                {
                    // Without out amounts, title takes the second row and title2 the third.
                    System.Windows.Forms.TextRenderer.DrawText(g, o.diary.title, appr.Font, r1, Color.Black, TextFormatFlags.Default);
                    r1.Y += Convert.ToInt32(eachline);
                    System.Windows.Forms.TextRenderer.DrawText(g, o.diary.title2, appr.Font, r1, Color.Black, TextFormatFlags.Default);

                }
                // The icon strip is the bottom iconsize pixels of the cell, drawn over any text
                // that reaches that far.
                int ywhere = (rs.Bottom - iconsize);
                IconY = ywhere;
                Color wc = appr.BackColor;
                if (o.outarea == false)
                    wc = iconareacolor ;
                using (System.Drawing.SolidBrush wcbrush = new System.Drawing.SolidBrush(wc))
                    g.FillRectangle(wcbrush,rs.X,ywhere,rs.Width,iconsize);
                // Each present event advances X by one icon width even when no picture comes back,
                // so later icons keep their slots.
                if (o.diary.event1 > 0)
                {
                    System.Drawing.Image bitmap = M10.m10d.getEventIconPicture(o.diary.event1);
                    if (bitmap != null)
                        g.DrawImage(bitmap, rs.X, ywhere, iconsize, iconsize);
                    rs.X += iconsize;
                }
                if (o.diary.event2 > 0)
                {
                    System.Drawing.Image bitmap = M10.m10d.getEventIconPicture(o.diary.event2);
                    if (bitmap != null)
                        g.DrawImage(bitmap, rs.X, ywhere, iconsize, iconsize);
                    rs.X += iconsize;
                }
                if (o.diary.event3 > 0)
                {
                    System.Drawing.Image bitmap = M10.m10d.getEventIconPicture(o.diary.event3);
                    if (bitmap != null)
                        g.DrawImage(bitmap, rs.X, ywhere, iconsize, iconsize);
                    rs.X += iconsize;
                }
                if (o.DiaryPicture != null)
                {
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    // The picture is scaled to fit the iconsize square, keeping its aspect ratio,
                    // 5px right of the last icon and centred on its short axis. For example, 64x32
                    // into 32 gives rate1 = 2 and rate2 = 1, so it draws 32x16 at ywhere +
                    // (32-16)/2 = ywhere + 8.
                    float rate1 = (float)o.DiaryPicture.Width / (float)iconsize;
                    float rate2 = (float)o.DiaryPicture.Height / (float)iconsize;
                    if(rate1>=rate2)
                    g.DrawImage(o.DiaryPicture, rs.X+5, (float)(ywhere+(iconsize-((float)o.DiaryPicture.Height /rate1))/2) , (float)iconsize, (float)o.DiaryPicture.Height /rate1);
                    else
                     g.DrawImage(o.DiaryPicture, rs.X + 5+ (iconsize - ((float)o.DiaryPicture.Width / rate2)) / 2,  ywhere, (float)o.DiaryPicture.Width / rate2, (float)iconsize);

                }
                // The active cell gets a 2px black border; inset alignment keeps the stroke inside
                // the cell rectangle.
                if (o.active)
                {
                    int pwidth = 2;
                    Pen pen = new Pen(Color.Black, pwidth);
                    pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                    Rectangle r2 = new Rectangle(r.X, r.Y, r.Width, r.Height);
                    g.DrawRectangle(pen, r2);
                    pen.Dispose();
                }

                           }
        }
    }
}
