// Stand-in for FarPoint Spread cell types (namespace FarPoint.Win.Spread.CellType): each turns a cell
// value into text and back, paints the cell plainly and gives the editor the FpSpread stand-in opens.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread.CellType
{
    public enum EditorValue { String, Index, ItemData }
    public enum DateTimeFormat { ShortDate, UserDefined }

    /// <summary>Common base of every cell type.</summary>
    public abstract class BaseCellType
    {
        public Picture BackgroundImage { get; set; }

        public virtual string Format(object o) => o == null ? "" : Convert.ToString(o, CultureInfo.CurrentCulture);
        public virtual object Parse(string s) => string.IsNullOrEmpty(s) ? null : s;

        public virtual void PaintCell(Graphics g, Rectangle r, Appearance appr, object value, bool issel, bool islocked, float zoom)
        {
            BackgroundImage?.Draw(g, r);
            DrawText(g, r, appr, Format(value));
        }

        public virtual Size GetPreferredSize(Graphics g, Size size, Appearance appr, object value, float zoom)
        {
            var s = g.MeasureString(Format(value), appr.Font);
            return new Size((int)Math.Ceiling(s.Width) + 4, Math.Max(size.Height, (int)Math.Ceiling(s.Height) + 2));
        }

        /// <summary>Keys the open editor keeps for itself instead of the sheet's key map.</summary>
        public virtual bool IsReservedKey(KeyEventArgs e)
            => e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Home || e.KeyCode == Keys.End;

        /// <summary>Non-null where a click acts on the cell itself (check box, button).</summary>
        public virtual object IsReservedLocation(Graphics g, int x, int y, Rectangle r, Appearance appr, object value, float zoom) => null;

        internal virtual bool CanEdit => true;
        internal virtual bool DrawWhenEmpty => false;
        internal virtual Control CreateEditor() => new GeneralEditor();
        internal virtual bool NumericText => false;

        internal void DrawText(Graphics g, Rectangle r, Appearance appr, string text)
        {
            if (string.IsNullOrEmpty(text)) return;
            var h = appr.HorizontalAlignment;
            if (h == CellHorizontalAlignment.General) h = NumericText ? CellHorizontalAlignment.Right : CellHorizontalAlignment.Left;
            var flags = TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix |
                (h == CellHorizontalAlignment.Right ? TextFormatFlags.Right : h == CellHorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left) |
                (appr.VerticalAlignment == CellVerticalAlignment.Top ? TextFormatFlags.Top : appr.VerticalAlignment == CellVerticalAlignment.Bottom ? TextFormatFlags.Bottom : TextFormatFlags.VerticalCenter);
            var tr = Rectangle.Inflate(r, -2, 0);
            tr.X += appr.TextIndent; tr.Width -= appr.TextIndent;
            TextRenderer.DrawText(g, text, appr.Font, tr, appr.ForeColor, flags);
        }
    }

    public class GeneralCellType : BaseCellType
    {
        /// <summary>
        /// DropDownButton is only stored in this stub, and no button is drawn for it.
        /// </summary>
        public bool DropDownButton { get; set; }
    }

    public class TextCellType : BaseCellType
    {
        /// <summary>
        /// DropDownButton is only stored here, and no button is drawn for it.
        /// </summary>
        public bool DropDownButton { get; set; }
        public int MaxLength { get; set; } = 255;
        public bool ReadOnly { get; set; }
        internal override bool CanEdit => !ReadOnly;
        internal override Control CreateEditor() => new GeneralEditor { MaxLength = MaxLength };
    }

    public class EmptyCellType : BaseCellType
    {
        internal override bool CanEdit => false;
        public override void PaintCell(Graphics g, Rectangle r, Appearance appr, object value, bool issel, bool islocked, float zoom) { BackgroundImage?.Draw(g, r); }
    }

    public class NumberCellType : BaseCellType
    {
        /// <summary>
        /// ButtonAlign, DropDownButton and EnableSubEditor are only stored in this stub: no spin or
        /// drop-down button is drawn and no sub-editor opens, unlike the Spread number cell.
        /// </summary>
        public ButtonAlign ButtonAlign { get; set; }
        public int DecimalPlaces { get; set; } = 2;
        public bool DropDownButton { get; set; }
        public bool EnableSubEditor { get; set; }
        public double MaximumValue { get; set; } = 99999999999999;
        public double MinimumValue { get; set; } = -99999999999999;
        public bool ReadOnly { get; set; }
        public string Separator { get; set; } = ",";
        public bool ShowSeparator { get; set; }
        public bool Static { get; set; }
        internal override bool CanEdit => !ReadOnly && !Static;
        internal override bool NumericText => true;

        public override string Format(object o)
        {
            if (o == null || o is string s && s == "") return "";
            double d;
            try { d = Convert.ToDouble(o, CultureInfo.CurrentCulture); } catch (FormatException) { return o.ToString(); }
            string t = d.ToString("N" + DecimalPlaces, CultureInfo.InvariantCulture);
            return ShowSeparator ? t.Replace(",", Separator) : t.Replace(",", "");
        }

        public override object Parse(string s)
        {
            if (string.IsNullOrEmpty(s)) return null;
            if (!double.TryParse(ShowSeparator ? s.Replace(Separator, "") : s, NumberStyles.Any, CultureInfo.CurrentCulture, out double d)) return null;
            return Math.Max(MinimumValue, Math.Min(MaximumValue, Math.Round(d, DecimalPlaces)));
        }
    }

    public class DateTimeCellType : BaseCellType
    {
        /// <summary>
        /// AllowEditorVerticalAlign, Calendar, CalendarSurroundingDaysColor, MaximumTime and
        /// TimeDefault are only stored in this stub; Format and Parse use only the pattern and the
        /// MinimumDate/MaximumDate bounds.
        /// </summary>
        public bool AllowEditorVerticalAlign { get; set; }
        public Calendar Calendar { get; set; } = new GregorianCalendar();
        public Color CalendarSurroundingDaysColor { get; set; }
        public string DateSeparator { get; set; } = "/";
        public DateTimeFormat DateTimeFormat { get; set; }
        public DateTime MaximumDate { get; set; } = DateTime.MaxValue;
        public TimeSpan MaximumTime { get; set; }
        public DateTime MinimumDate { get; set; } = DateTime.MinValue;
        public DateTime TimeDefault { get; set; }
        public string UserDefinedFormat { get; set; } = "";

        string Pattern => DateTimeFormat == DateTimeFormat.UserDefined && UserDefinedFormat != "" ? UserDefinedFormat : "yyyy" + DateSeparator + "MM" + DateSeparator + "dd";

        public override string Format(object o) => o is DateTime d ? d.ToString(Pattern, CultureInfo.InvariantCulture) : base.Format(o);

        public override object Parse(string s)
        {
            if (string.IsNullOrEmpty(s)) return null;
            if (!DateTime.TryParseExact(s, Pattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d)
                && !DateTime.TryParse(s, out d)) return null;
            return d < MinimumDate ? MinimumDate : d > MaximumDate ? MaximumDate : d;
        }
    }

    public class ComboBoxCellType : BaseCellType
    {
        /// <summary>
        /// AllowEditorVerticalAlign is only stored here, and the combo editor does not read it.
        /// </summary>
        public bool AllowEditorVerticalAlign { get; set; }
        public ButtonAlign ButtonAlign { get; set; } = ButtonAlign.Right;
        public bool Editable { get; set; }
        public EditorValue EditorValue { get; set; }
        public string[] ItemData { get; set; }
        public string[] Items { get; set; } = new string[0];
        public int ListWidth { get; set; }
        public int MaxDrop { get; set; } = 8;
        public int MaxLength { get; set; }

        /// <summary>The stored value shows as its item's text.</summary>
        public override string Format(object o)
        {
            if (o == null) return "";
            string s = Convert.ToString(o, CultureInfo.CurrentCulture);
            if (EditorValue == EditorValue.ItemData && ItemData != null)
            {
                int i = Array.IndexOf(ItemData, s);
                if (i >= 0 && i < Items.Length) return Items[i];
                if (!Editable) return "";           // a fixed list shows no value that is none of its items
            }
            else if (EditorValue == EditorValue.Index && o is int n && n >= 0 && n < Items.Length) return Items[n];
            return s;
        }

        /// <summary>A text matching an item is stored as that item's data (or index).</summary>
        public override object Parse(string s)
        {
            if (string.IsNullOrEmpty(s)) return null;
            int i = Array.IndexOf(Items, s);
            if (EditorValue == EditorValue.ItemData && ItemData != null && i >= 0 && i < ItemData.Length) return ItemData[i];
            if (EditorValue == EditorValue.Index && i >= 0) return i;
            return s;
        }

        public override bool IsReservedKey(KeyEventArgs e) => base.IsReservedKey(e) || e.KeyCode == Keys.Up || e.KeyCode == Keys.Down;

        public override void PaintCell(Graphics g, Rectangle r, Appearance appr, object value, bool issel, bool islocked, float zoom)
        {
            base.PaintCell(g, r, appr, value, issel, islocked, zoom);
            if (!issel) return;
            int x = ButtonAlign == ButtonAlign.Left ? r.Left + 2 : r.Right - 10;
            int y = r.Top + r.Height / 2 - 2;
            g.FillPolygon(Brushes.Gray, new[] { new Point(x, y), new Point(x + 7, y), new Point(x + 3, y + 4) });
        }

        internal override Control CreateEditor()
        {
            var c = new FpCombo { DropDownStyle = Editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList, MaxDropDownItems = Math.Max(1, MaxDrop) };
            c.Items.AddRange(Items);
            if (ListWidth > 0) c.DropDownWidth = ListWidth;
            if (MaxLength > 0 && Editable) c.MaxLength = MaxLength;
            return c;
        }
    }

    /// <summary>The True/False images of a check box cell.</summary>
    public class CheckBoxPicture
    {
        public Image True { get; set; }
        public Image False { get; set; }
        public Image TruePressed { get; set; }
        public Image FalsePressed { get; set; }
    }

    public class CheckBoxCellType : BaseCellType
    {
        public CheckBoxPicture Picture { get; } = new CheckBoxPicture();
        public ButtonTextAlign TextAlign { get; set; }
        internal override bool CanEdit => false;
        internal override bool DrawWhenEmpty => true;

        public override string Format(object o) => IsTrue(o) ? "True" : "False";
        public override object Parse(string s) => string.Equals(s, "True", StringComparison.OrdinalIgnoreCase) || s == "1";
        public override object IsReservedLocation(Graphics g, int x, int y, Rectangle r, Appearance appr, object value, float zoom) => this;

        internal static bool IsTrue(object o) => o is bool b ? b : o != null && o.ToString() != "" && o.ToString() != "0" && !string.Equals(o.ToString(), "False", StringComparison.OrdinalIgnoreCase);

        public override void PaintCell(Graphics g, Rectangle r, Appearance appr, object value, bool issel, bool islocked, float zoom)
        {
            BackgroundImage?.Draw(g, r);
            bool on = IsTrue(value);
            Image img = on ? Picture.True : Picture.False;
            if (img != null) { g.DrawImage(img, r.Left + (r.Width - img.Width) / 2, r.Top + (r.Height - img.Height) / 2, img.Width, img.Height); return; }
            var box = new Rectangle(TextAlign == ButtonTextAlign.Left ? r.Right - 16 : r.Left + (r.Width - 12) / 2, r.Top + (r.Height - 12) / 2, 12, 12);
            g.FillRectangle(Brushes.White, box);
            g.DrawRectangle(Pens.DimGray, box);
            if (on) using (var p = new Pen(appr.ForeColor, 2)) g.DrawLines(p, new[] { new Point(box.X + 2, box.Y + 6), new Point(box.X + 5, box.Y + 9), new Point(box.X + 10, box.Y + 3) });
        }
    }

    public class ButtonCellType : BaseCellType
    {
        public Color ButtonColor { get; set; } = SystemColors.Control;
        public Color ButtonColor2 { get; set; } = SystemColors.Control;
        public Image Picture { get; set; }
        public Image PictureDown { get; set; }
        public string Text { get; set; } = "";
        internal override bool CanEdit => false;
        internal override bool DrawWhenEmpty => true;
        internal bool Pressed;

        public override object IsReservedLocation(Graphics g, int x, int y, Rectangle r, Appearance appr, object value, float zoom) => this;

        public override void PaintCell(Graphics g, Rectangle r, Appearance appr, object value, bool issel, bool islocked, float zoom)
        {
            var b = Rectangle.Inflate(r, -1, -1);
            using (var br = new SolidBrush(Pressed ? ButtonColor2 : ButtonColor)) g.FillRectangle(br, b);
            ControlPaint.DrawBorder3D(g, b, Pressed ? Border3DStyle.Sunken : Border3DStyle.Raised);
            Image img = Pressed && PictureDown != null ? PictureDown : Picture;
            if (img != null) g.DrawImage(img, b.Left + (b.Width - img.Width) / 2, b.Top + (b.Height - img.Height) / 2, img.Width, img.Height);
            else TextRenderer.DrawText(g, Text, appr.Font, b, appr.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
        }
    }

    /// <summary>The editor of text, number, date and general cells: a plain TextBox.</summary>
    public class GeneralEditor : TextBox
    {
        internal static bool EditorKey(Keys k)
        {
            k &= Keys.KeyCode;
            return k == Keys.Return || k == Keys.Escape || k == Keys.Tab || k == Keys.Up || k == Keys.Down;
        }

        protected override bool IsInputKey(Keys keyData) => EditorKey(keyData) || base.IsInputKey(keyData);

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled) (Parent as FpSpread)?.EditorKeyDown(e);
        }
    }
}
