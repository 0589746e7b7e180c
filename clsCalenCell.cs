/*
 * Renders one calendar day as a FarPoint Spread cell and turns the same day into a line of text.
 * The day holds a date, holiday text, income and expense amounts, diary titles, up to three event
 * icons and a picture. PaintCell draws from the cell value cast to clsCalenCell, not from this
 * instance's fields, so each cell's value must be such an object. The only field PaintCell writes
 * on the instance is IconY. Both PaintCell and ToString treat a year of 1000 or less as an empty
 * cell and output nothing.
 */
using System;
using FarPoint.Win.Spread;
using System.Drawing;
using System.Windows.Forms;

namespace mom10
{
    public class clsCalenCell:FarPoint.Win.Spread.CellType.GeneralCellType
    {
        /// <summary>
        /// A year at or below 1000 makes PaintCell draw nothing and ToString return an empty
        /// string.
        /// </summary>
        public DateTime DateValue;
        /// <summary>
        /// Holiday text shown after the day number. The value "my" is never shown, but it still
        /// gives the day number a pink background.
        /// </summary>
        public string holidaystr = "";
        /// <summary>
        /// Null means no income amount is drawn or listed, even when displayin is set.
        /// </summary>
        public long? inmoney;
        public itemDiary diary = new itemDiary();
        public long? outmoney;
        public bool displayin;
        /// <summary>
        /// Besides showing the expense amount, this flag switches the layout of the diary titles in
        /// PaintCell.
        /// </summary>
        public bool displayout;
        public Bitmap DiaryPicture;
        Color inmoneycolor = Color.FromArgb(12, 149, 201);
        Color outmoneycolor = Color.FromArgb(100, 168, 45);
        Color iconareacolor = Color.FromArgb(248,248,248);
        /// <summary>
        /// When false, the icon strip is filled with the light grey iconareacolor instead of the
        /// cell's back color.
        /// </summary>
        public bool outarea;
        /// <summary>
        /// When set, PaintCell draws a 2 px black frame inside the cell.
        /// </summary>
        public bool active;
        /// <summary>
        /// Written by PaintCell on the cell type itself, not on the painted value, so it holds the
        /// icon-strip top of the last cell painted.
        /// </summary>
        public int IconY;

        public clsCalenCell()
        {
            // Tick 0 is year 1, so a cell built this way counts as empty.
            DateValue = new DateTime(0);
        }

        public clsCalenCell(DateTime datevalue)
        {
            DateValue = datevalue;
        }

        public override bool IsReservedKey(KeyEventArgs e)
        {
            return base.IsReservedKey(e);
        }

        public override object IsReservedLocation(System.Drawing.Graphics g, int x, int y, System.Drawing.Rectangle r, FarPoint.Win.Spread.Appearance appr, object value, float zoom)
        {
            return base.IsReservedLocation(g, x, y, r, appr, value, zoom);
        }
        public override System.Drawing.Size GetPreferredSize(System.Drawing.Graphics g, System.Drawing.Size size, FarPoint.Win.Spread.Appearance appr, object value, float zoom)
        {
            return base.GetPreferredSize(g, size, appr, value, zoom);
        }
        public override object Parse(string s)
        {
            return base.Parse(s);
        }
        public override string Format(object o)
        {
            // The value is first turned into text by its own ToString, so a clsCalenCell yields
            // the summary line built below.
            return base.Format(o.ToString());
        }
        public override string ToString()
        {
            string str = "";
            if (DateValue.Year > 1000)
            {
                // "my" is left out of the text only; the field keeps it, so later paints still
                // show the pink "my" background.
                string hstr = holidaystr;
                if (hstr == "my"){
                    hstr = "";
                }

                // Invariant culture keeps '/' as the separator whatever the user's locale. The
                // format ends in a space, so a day with no holiday text keeps a trailing space.
                str = DateValue.ToString("yyyy/MM/dd ", System.Globalization.CultureInfo.InvariantCulture) + hstr;
                if (displayin && inmoney.HasValue){
                    str = str + " " + inmoney.Value.ToString("#,0");
                }
                // Titles and event captions go into the text only with displayout, although
                // PaintCell draws the titles in both cases.
                if (displayout)
                {
                    if (outmoney.HasValue){
                        str = str + " " + outmoney.Value.ToString("#,0");
                    }
                    if (diary.title != ""){
                        str = str + " " + diary.title;
                    }
                    if (diary.title2 != ""){
                        str = str + " " + diary.title2;
                    }
                    if (diary.event1 > 0){
                        str = str + " " + M10.m10d.getEventIconCaption(diary.event1);
                    }
                    if (diary.event2 > 0){
                        str = str + " " + M10.m10d.getEventIconCaption(diary.event2);
                    }
                    if (diary.event3 > 0){
                        str = str + " " + M10.m10d.getEventIconCaption(diary.event3);
                    }
                }
            }
            return str;
        }

        public override void PaintCell(Graphics g, Rectangle r, FarPoint.Win.Spread.Appearance appr, object value, bool issel, bool islocked, float zoom)
        {
            // A value of any other type makes this cast throw.
            clsCalenCell c = (clsCalenCell)value;
            DateTime d = c.DateValue;
            if (d.Year > 1000)
            {
                int iconsize = 32;
                Brush backbrush = new System.Drawing.SolidBrush(appr.BackColor);
                Rectangle r2 = new Rectangle(r.X, r.Y, r.Width, r.Height);
                Rectangle dtr = r2;

                float fontheight = appr.Font.GetHeight(g);
                float fheight = fontheight;
                // The space above the icons is split into three bands. If a band would be shorter
                // than one font line, the icons shrink to 16 px. With r.Height 70 and a 15 px
                // font, (70-32)/3 is 12, which is under 15, so iconsize becomes 16 and each band
                // is 18.
                if ((r.Height - iconsize) / 3 < fontheight)
                {
                    iconsize = 16;
                }
                // The division is done on integers, so the band height is truncated before it
                // becomes a float.
                fheight = (r.Height - iconsize) / 3;

                // dtr is the second band, one band below the top.
                dtr.Y = dtr.Y + Convert.ToInt32(fheight);
                dtr.Height = Convert.ToInt32(fheight);
                //背景色
                g.FillRectangle(backbrush, r2);
                backbrush.Dispose();
                Point s1 = new Point(r.X, r.Y);
                Color c1 = Color.FromArgb(67, 72, 78);
                Color c1back = Color.FromArgb(226, 228, 230);

                //祝祭日色指定
                string kukyu = c.holidaystr;
                if (kukyu == "my")
                {
                    kukyu = "";
                }
                // Sunday or a real holiday uses red. Saturday gets blue only when it is not a
                // holiday.
                if ((int)d.DayOfWeek == 0 || kukyu != "")
                {
                    c1 = Color.FromArgb(236, 0, 30);
                    c1back = Color.FromArgb(255, 225, 230);
                }
                else if (d.DayOfWeek == DayOfWeek.Saturday)
                {
                    c1 = Color.FromArgb(0, 153, 255);
                    c1back = Color.FromArgb(202, 234, 255);
                }
                // "my" changes only the background; the text color still follows the weekday.
                if (c.holidaystr == "my")
                {
                    c1back = Color.FromArgb(255, 225, 230);
                }

                string s0 = d.Day.ToString() + " ";
                // A leading space pads one-digit days so they line up with two-digit ones.
                if (d.Day < 10)
                {
                    s0 = " " + s0;
                }
                s0 = s0 + kukyu;
                // Drawn at a point, so the colored background covers only the text, not the whole
                // band.
                TextRenderer.DrawText(g, s0, appr.Font, s1, c1, c1back);

                if (c.displayin && c.inmoney.HasValue)
                {
                    // Right-aligned in the whole cell, so the income sits at the right end of the
                    // first band.
                    TextRenderer.DrawText(g, c.inmoney.Value.ToString("#,0"), appr.Font, r2, inmoneycolor, TextFormatFlags.Right);
                }

                if (c.displayout)
                {
                    if (c.outmoney.HasValue)
                    {
                        TextRenderer.DrawText(g, c.outmoney.Value.ToString("#,0"), appr.Font, dtr, outmoneycolor, TextFormatFlags.Right);
                    }

                    // Moves dtr to the third band.
                    dtr.Y += Convert.ToInt32(fheight);
                    // A second title takes the right half of the band and squeezes the first title
                    // into the left half.
                    if (c.diary.title2 != "")
                    {
                        Rectangle r3 = dtr;
                        r3.X = r3.X + r3.Width / 2;
                        r3.Width /= 2;
                        TextRenderer.DrawText(g, c.diary.title2, appr.Font, r3, Color.Black);
                        dtr.Width /= 2;
                    }
                    TextRenderer.DrawText(g, c.diary.title, appr.Font, dtr, Color.Black);
                }
                else
                {
                    // Without displayout, the first title fills the second band and the second
                    // title fills the third.
                    TextRenderer.DrawText(g, c.diary.title, appr.Font, dtr, Color.Black);
                    dtr.Y += Convert.ToInt32(fheight);
                    TextRenderer.DrawText(g, c.diary.title2, appr.Font, dtr, Color.Black);
                }
                // The icon strip is iconsize high and sits on the bottom edge of the cell.
                int top = r2.Bottom - iconsize;
                this.IconY = top;
                Color iconbackcolor = appr.BackColor;
                if (!c.outarea)
                {
                    iconbackcolor = iconareacolor;
                }
                using (Brush iconbrush = new SolidBrush(iconbackcolor))
                {
                    g.FillRectangle(iconbrush, r2.X, top, r2.Width, iconsize);
                }

                // X advances for every event code above zero even if no picture is found, so later
                // icons keep their slot. Icons run left to right.
                if (c.diary.event1 > 0)
                {
                    Image pic = M10.m10d.getEventIconPicture(c.diary.event1);
                    if (pic != null)
                    {
                        g.DrawImage(pic, r2.X, top, iconsize, iconsize);
                    }
                    r2.X += iconsize;
                }

                if (c.diary.event2 > 0)
                {
                    Image pic = M10.m10d.getEventIconPicture(c.diary.event2);
                    if (pic != null)
                    {
                        g.DrawImage(pic, r2.X, top, iconsize, iconsize);
                    }
                    r2.X += iconsize;
                }

                if (c.diary.event3 > 0)
                {
                    Image pic = M10.m10d.getEventIconPicture(c.diary.event3);
                    if (pic != null)
                    {
                        g.DrawImage(pic, r2.X, top, iconsize, iconsize);
                    }
                    r2.X += iconsize;
                }

                if (c.DiaryPicture != null)
                {
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    // The larger of the two ratios scales the picture so it fits an iconsize
                    // square with its aspect kept. For a 64x32 picture with iconsize 32, magx is 2
                    // and magy is 1. It is drawn 32x16, centered 8 px down, 5 px right of the last
                    // icon.
                    float magx = Convert.ToSingle(c.DiaryPicture.Width) / Convert.ToSingle(iconsize);
                    float magy = Convert.ToSingle(c.DiaryPicture.Height) / Convert.ToSingle(iconsize);
                    if (magx >= magy)
                    {
                        g.DrawImage(c.DiaryPicture, r2.X + 5, top + (iconsize - c.DiaryPicture.Height / magx) / 2, iconsize, c.DiaryPicture.Height / magx);
                    }
                    else
                    {
                        g.DrawImage(c.DiaryPicture, r2.X + 5 + (iconsize - c.DiaryPicture.Width / magy) / 2, top, c.DiaryPicture.Width / magy, iconsize);
                    }
                }
                if (c.active)
                {
                    int pensiz = 2;
                    Pen p = new Pen(Color.Black,pensiz);
                    // Inset alignment keeps the 2 px frame inside the cell rectangle, so
                    // neighbouring cells do not overdraw it.
                    p.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                    Rectangle r4 = new Rectangle(r.X, r.Y, r.Width, r.Height);

                    g.DrawRectangle(p, r4);
                    p.Dispose();
                }
            }
        }
    }
}
