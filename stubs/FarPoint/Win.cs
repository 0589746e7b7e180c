// Stand-in for FarPoint Spread (namespace FarPoint.Win): borders, pictures, the combo editor and the
// enums the mom10 designer files set. Plain state, drawn by the FpSpread stand-in.
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win
{
    public enum ButtonAlign { Left, Right }
    public enum ButtonTextAlign { Left, TextLeftPictureRight }
    public enum ComplexBorderSideStyle { Default, None, Flat, Solid }
    public enum HorizontalAlignment { Left, Center, Right }
    public enum VerticalAlignment { Top, Center, Bottom }
    public enum ImeSentenceMode { Phrase, Dialect }
    public enum RenderStyle { Normal }
    public enum VisualStyles { Auto, Off }

    /// <summary>A cell's border; drawn inside the cell rectangle.</summary>
    public abstract class Border
    {
        internal abstract void Draw(Graphics g, Rectangle r);

        internal static void Line(Graphics g, Color c, int w, int x1, int y1, int x2, int y2)
        {
            using (var p = new Pen(c, w)) g.DrawLine(p, x1, y1, x2, y2);
        }
    }

    public class ComplexBorderSide
    {
        internal ComplexBorderSideStyle Style;
        internal Color Color;
        public ComplexBorderSide(ComplexBorderSideStyle style) : this(style, Color.Black) { }
        public ComplexBorderSide(ComplexBorderSideStyle style, Color color) { Style = style; Color = color; }
        internal bool Visible => Style == ComplexBorderSideStyle.Solid || Style == ComplexBorderSideStyle.Flat;
    }

    public class ComplexBorder : Border
    {
        readonly ComplexBorderSide left, top, right, bottom;
        /// <summary>
        /// The diagonal side and the diagonalUp and diagonalDown flags are ignored in this stub, so
        /// no diagonal line is ever drawn, unlike FarPoint Spread, which draws the diagonals a
        /// ComplexBorder is given.
        /// </summary>
        public ComplexBorder(ComplexBorderSide left, ComplexBorderSide top, ComplexBorderSide right, ComplexBorderSide bottom,
            ComplexBorderSide diagonal, bool diagonalUp, bool diagonalDown)
        {
            this.left = left; this.top = top; this.right = right; this.bottom = bottom;
        }

        internal override void Draw(Graphics g, Rectangle r)
        {
            if (left.Visible) Line(g, left.Color, 1, r.Left, r.Top, r.Left, r.Bottom - 1);
            if (top.Visible) Line(g, top.Color, 1, r.Left, r.Top, r.Right - 1, r.Top);
            if (right.Visible) Line(g, right.Color, 1, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
            if (bottom.Visible) Line(g, bottom.Color, 1, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
        }
    }

    public class LineBorder : Border
    {
        readonly Color color; readonly int thickness; readonly bool left, top, right, bottom;
        public LineBorder(Color color) : this(color, 1, true, true, true, true) { }
        public LineBorder(Color color, int thickness, bool left, bool top, bool right, bool bottom)
        {
            this.color = color; this.thickness = thickness;
            this.left = left; this.top = top; this.right = right; this.bottom = bottom;
        }

        internal override void Draw(Graphics g, Rectangle r)
        {
            int h = thickness / 2;
            if (left) Line(g, color, thickness, r.Left + h, r.Top, r.Left + h, r.Bottom);
            if (top) Line(g, color, thickness, r.Left, r.Top + h, r.Right, r.Top + h);
            if (right) Line(g, color, thickness, r.Right - 1 - h, r.Top, r.Right - 1 - h, r.Bottom);
            if (bottom) Line(g, color, thickness, r.Left, r.Bottom - 1 - h, r.Right, r.Bottom - 1 - h);
        }
    }

    /// <summary>A background picture of a cell type, drawn aligned in the cell.</summary>
    public class Picture
    {
        readonly Image image; readonly HorizontalAlignment halign; readonly VerticalAlignment valign;
        /// <summary>
        /// The render style, transparent colour and tolerance are ignored in this stub, so the
        /// image is drawn as it is, unlike FarPoint Spread, which makes pixels matching the
        /// transparent colour see-through.
        /// </summary>
        public Picture(Image image, RenderStyle style, Color transparentColor, int transparencyTolerance,
            HorizontalAlignment halign, VerticalAlignment valign)
        {
            this.image = image; this.halign = halign; this.valign = valign;
        }

        internal void Draw(Graphics g, Rectangle r)
        {
            if (image == null) return;
            int x = halign == HorizontalAlignment.Left ? r.Left : halign == HorizontalAlignment.Right ? r.Right - image.Width : r.Left + (r.Width - image.Width) / 2;
            int y = valign == VerticalAlignment.Top ? r.Top : valign == VerticalAlignment.Bottom ? r.Bottom - image.Height : r.Top + (r.Height - image.Height) / 2;
            g.DrawImage(image, x, y, image.Width, image.Height);
        }
    }

    /// <summary>The editor of a combo box cell: a plain ComboBox.</summary>
    public class FpCombo : ComboBox
    {
        protected override bool IsInputKey(Keys keyData) => Spread.CellType.GeneralEditor.EditorKey(keyData) || base.IsInputKey(keyData);

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled) (Parent as Spread.FpSpread)?.EditorKeyDown(e);
        }
    }
}
