// Stand-in for FarPoint Spread's FpSpread control (namespace FarPoint.Win.Spread): draws the active
// sheet as a plain grid, moves the active cell by mouse and keys, opens the cell type's editor and
// raises the events the mom10 forms handle.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public class Keystroke
    {
        internal readonly object Key;
        public Keystroke(Keys key, Keys modifiers) { Key = key | modifiers; }
        public Keystroke(char c) { Key = c; }
    }

    public class InputMap
    {
        internal readonly Dictionary<object, SpreadActions> Map = new Dictionary<object, SpreadActions>();
        public void Put(Keystroke key, SpreadActions action) => Map[key.Key] = action;
    }

    /// <summary>How thick the frame around the active cell is drawn.</summary>
    public abstract class FocusIndicatorRenderer
    {
        internal int Thickness;
    }
    public class EnhancedFocusIndicatorRenderer : FocusIndicatorRenderer
    {
        public EnhancedFocusIndicatorRenderer(int thickness) { Thickness = thickness; }
    }
    public class CustomFocusIndicatorRenderer : FocusIndicatorRenderer
    {
        /// <summary>
        /// The bitmap is ignored, and the active cell frame is always a black line of the given
        /// thickness, unlike Spread, which draws the frame from the bitmap.
        /// </summary>
        public CustomFocusIndicatorRenderer(Bitmap bitmap, int thickness) { Thickness = thickness; }
    }

    public class FpScrollBarButtonCollection
    {
        internal readonly string Buttons;
        /// <summary>
        /// Only the string is kept, and no scroll bar buttons are built from it, unlike Spread,
        /// which lays out the listed buttons.
        /// </summary>
        public FpScrollBarButtonCollection(string buttons) { Buttons = buttons; }
    }
    public class HorizontalScrollBar : HScrollBar
    {
        public FpScrollBarButtonCollection Buttons { get; set; }
    }
    public class VerticalScrollBar : VScrollBar
    {
        public FpScrollBarButtonCollection Buttons { get; set; }
    }

    public class FpSpread : Control, ISupportInitialize
    {
        public FpSpread()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint |
                     ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            Sheets = new SheetViewCollection(this);
            HorizontalScrollBar = new HorizontalScrollBar { Visible = false };
            VerticalScrollBar = new VerticalScrollBar { Visible = false };
            HorizontalScrollBar.Scroll += (s, e) => ScrollTo(top, e.NewValue);
            VerticalScrollBar.Scroll += (s, e) => ScrollTo(e.NewValue, left);
            Controls.Add(HorizontalScrollBar);
            Controls.Add(VerticalScrollBar);
        }

        public SheetViewCollection Sheets { get; }
        /// <summary>
        /// This is always the first sheet, so with several sheets the active one never changes,
        /// unlike Spread, whose ActiveSheet follows ActiveSheetIndex.
        /// </summary>
        public SheetView ActiveSheet => Sheets.List.FirstOrDefault();
        public HorizontalScrollBar HorizontalScrollBar { get; }
        public VerticalScrollBar VerticalScrollBar { get; }

        public bool AutoAdvance { get; set; }
        public BorderCollapse BorderCollapse { get; set; }
        public BorderStyle BorderStyle { get; set; } = BorderStyle.Fixed3D;
        public ButtonDrawModes ButtonDrawMode { get; set; }
        public bool CellNoteIndicatorVisible { get; set; }
        public ClipboardOptions ClipboardOptions { get; set; }
        public SplitBoxPolicy ColumnSplitBoxPolicy { get; set; }
        public SplitBoxPolicy RowSplitBoxPolicy { get; set; }
        public SplitBoxAlignment RowSplitBoxAlignment { get; set; }
        public bool EditModePermanent { get; set; }
        public bool EditModeReplace { get; set; }
        public bool EnableCrossSheetReference { get; set; }
        public FocusIndicatorRenderer FocusRenderer { get; set; }
        public ScrollBarPolicy HorizontalScrollBarPolicy { get; set; }
        public ScrollBarPolicy VerticalScrollBarPolicy { get; set; }
        public bool PaintSelectionBorder { get; set; }
        public bool PaintSelectionHeader { get; set; }
        public bool ScrollBarMaxAlign { get; set; }
        public bool ScrollBarShowMax { get; set; }
        public SelectionBlockOptions SelectionBlockOptions { get; set; }
        public VisualStyles VisualStyles { get; set; }

        public event CellClickEventHandler CellClick, CellDoubleClick;
        public event ChangeEventHandler Change;
        public event EditorNotifyEventHandler ButtonClicked, ComboCloseUp, ComboSelChange, EditChange;
        public event EventHandler EditModeOn, EditModeOff;
        public event EditModeStartingEventHandler EditModeStarting;
        public event EnterCellEventHandler EnterCell;
        public event LeaveCellEventHandler LeaveCell;
        public event SelectionChangedEventHandler SelectionChanged;
        /// <summary>
        /// Nothing in this stub pastes, so ClipboardPasting is never raised, unlike Spread, which
        /// raises it before a paste.
        /// </summary>
        public event ClipboardPastingEventHandler ClipboardPasting;
        public event ColumnWidthChangedEventHandler ColumnWidthChanged;
        public event ColumnViewportWidthChangedEventHandler ColumnViewportWidthChanged;
        public event LeftChangeEventHandler LeftChange;
        public event TopChangeEventHandler TopChange;

        bool initializing;
        void ISupportInitialize.BeginInit() => initializing = true;
        void ISupportInitialize.EndInit() { initializing = false; Invalidate(); }

        readonly Dictionary<CursorType, Cursor> cursors = new Dictionary<CursorType, Cursor>();
        public void SetCursor(CursorType type, Cursor cursor) { cursors[type] = cursor; if (type == CursorType.Normal) Cursor = cursor; }
        public Cursor GetCursor(CursorType type) => cursors.TryGetValue(type, out var c) ? c : Cursors.Default;

        readonly Dictionary<InputMapMode, InputMap> maps = new Dictionary<InputMapMode, InputMap>();
        public InputMap GetInputMap(InputMapMode mode) => maps.TryGetValue(mode, out var m) ? m : maps[mode] = new InputMap();
        /// <summary>
        /// The operation mode is ignored, so each input mode has one map, unlike Spread, which
        /// keeps a separate map for each operation mode.
        /// </summary>
        public void SetInputMap(InputMapMode mode, OperationMode operationMode, InputMap map) => maps[mode] = map;

        // ---- layout ----
        int top, left;
        SheetView S => ActiveSheet;
        static int H(Row r) => r.Visible ? (int)r.Height : 0;
        int W(int c) => S.Columns[c].Visible ? (int)S.Columns[c].Width : 0;
        int HeaderW => S.RowHeader.Visible ? S.RowHeader.Columns.List.Sum(c => (int)c.Width) : 0;
        int HeaderH => S.ColumnHeader.Visible ? S.ColumnHeader.Rows.List.Sum(H) : 0;
        int FooterH => S.ColumnFooter.Visible ? S.ColumnFooter.Rows.List.Sum(H) : 0;
        Rectangle DataRect => new Rectangle(HeaderW, HeaderH,
            Math.Max(0, ClientSize.Width - HeaderW - (VerticalScrollBar.Visible ? VerticalScrollBar.Width : 0)),
            Math.Max(0, ClientSize.Height - HeaderH - FooterH - (HorizontalScrollBar.Visible ? HorizontalScrollBar.Height : 0)));

        int ColX(int c)
        {
            int x = HeaderW;
            for (int i = left; i < c; i++) x += W(i);
            for (int i = c; i < left; i++) x -= W(i);
            return x;
        }
        int RowY(Rows rows, int first, int y, int r)
        {
            for (int i = first; i < r; i++) y += H(rows[i]);
            for (int i = r; i < first; i++) y -= H(rows[i]);
            return y;
        }

        Rectangle CellBounds(Cells area, int r, int c, int first, int y0)
        {
            var d = area.Data(r, c);
            int w = 0, h = 0;
            for (int i = c; i < Math.Min(S.ColumnCount, c + (d?.ColumnSpan ?? 1)); i++) w += W(i);
            for (int i = r; i < Math.Min(area.Rows.Count, r + (d?.RowSpan ?? 1)); i++) h += H(area.Rows[i]);
            return new Rectangle(ColX(c), RowY(area.Rows, first, y0, r), w, h);
        }

        /// <summary>
        /// The viewport indices are ignored because this stub has a single viewport, unlike Spread,
        /// whose sheet can be split into several; the rectangle is in client pixels, measured from
        /// the current top row and left column.
        /// </summary>
        public Rectangle GetCellRectangle(int rowViewport, int columnViewport, int row, int column) => CellBounds(S.Cells, row, column, top, HeaderH);
        /// <summary>
        /// The index is ignored for the same reason, and the single viewport's left column is
        /// returned.
        /// </summary>
        public int GetViewportLeftColumn(int columnViewport) => left;

        int ColAt(int x)
        {
            if (x < HeaderW) return -1;
            for (int c = left, cx = HeaderW; c < S.ColumnCount; c++) { cx += W(c); if (x < cx) return c; }
            return -1;
        }
        int RowAt(int y)
        {
            var d = DataRect;
            if (y < d.Top || y >= d.Bottom) return -1;
            for (int r = top, ry = d.Top; r < S.RowCount; r++) { ry += H(S.Rows[r]); if (y < ry) return r; }
            return -1;
        }

        /// <summary>The cell under a point, as the anchor of a span that covers it.</summary>
        public CellRange GetCellFromPixel(int rowViewport, int columnViewport, int x, int y)
        {
            // The viewport indices are ignored. Only spans anchored up to eight rows and eight
            // columns back are found, so a point inside a larger span reports the covered cell
            // itself, unlike Spread, which finds the anchor of a span of any size.
            int r = RowAt(y), c = ColAt(x);
            if (r >= 0 && c >= 0)
                for (int rr = r; rr >= Math.Max(0, r - 8); rr--)
                    for (int cc = c; cc >= Math.Max(0, c - 8); cc--)
                    {
                        var d = S.Cells.Data(rr, cc);
                        if (d != null && rr + d.RowSpan > r && cc + d.ColumnSpan > c && (rr != r || cc != c)) return new CellRange(rr, cc);
                    }
            return new CellRange(r, c);
        }

        void UpdateScroll()
        {
            int rowsH = S.Rows.List.Sum(H), colsW = Enumerable.Range(0, S.ColumnCount).Sum(W);
            int availH = ClientSize.Height - HeaderH - FooterH, availW = ClientSize.Width - HeaderW;
            bool v = VerticalScrollBarPolicy == ScrollBarPolicy.Always || VerticalScrollBarPolicy == ScrollBarPolicy.AsNeeded && rowsH > availH;
            bool h = HorizontalScrollBarPolicy == ScrollBarPolicy.Always || HorizontalScrollBarPolicy == ScrollBarPolicy.AsNeeded && colsW > availW - (v ? VerticalScrollBar.Width : 0);
            int sw = VerticalScrollBar.Width, sh = h ? SystemInformation.HorizontalScrollBarHeight : 0;    // hidden, it takes no height
            var vb = new Rectangle(ClientSize.Width - sw, 0, sw, ClientSize.Height - (h ? sh : 0));
            var hb = new Rectangle(0, ClientSize.Height - sh, ClientSize.Width - (v ? sw : 0), sh);
            if (VerticalScrollBar.Visible != v) VerticalScrollBar.Visible = v;
            if (HorizontalScrollBar.Visible != h) HorizontalScrollBar.Visible = h;
            if (v && VerticalScrollBar.Bounds != vb) VerticalScrollBar.Bounds = vb;
            if (HorizontalScrollBar.Bounds != hb) HorizontalScrollBar.Bounds = hb;
            VerticalScrollBar.Maximum = Math.Max(0, S.RowCount - 1); VerticalScrollBar.LargeChange = 1; VerticalScrollBar.Value = Math.Min(top, VerticalScrollBar.Maximum);
            HorizontalScrollBar.Maximum = Math.Max(0, S.ColumnCount - 1); HorizontalScrollBar.LargeChange = 1; HorizontalScrollBar.Value = Math.Min(left, HorizontalScrollBar.Maximum);
        }

        void ScrollTo(int t, int l)
        {
            t = Math.Max(0, Math.Min(t, S.RowCount - 1)); l = Math.Max(0, Math.Min(l, S.ColumnCount - 1));
            if (t == top && l == left) return;
            StopEditing(false);
            bool tc = t != top, lc = l != left;
            top = t; left = l;
            Invalidate();
            if (tc) TopChange?.Invoke(this, new TopChangeEventArgs());
            if (lc) LeftChange?.Invoke(this, new LeftChangeEventArgs());
        }

        /// <summary>Scrolls so that the cell is in view.</summary>
        internal void ShowCell(int r, int c)
        {
            var d = DataRect;
            if (S == null || d.Height <= 0 || r < 0 || c < 0 || r >= S.RowCount || c >= S.ColumnCount) return;
            int t = Math.Min(top, r), l = Math.Min(left, c);
            while (t < r && RowY(S.Rows, t, d.Top, r) + H(S.Rows[r]) > d.Bottom) t++;
            while (l < c && ColX(c) - ColX(l) + HeaderW + W(c) > d.Right) l++;
            ScrollTo(t, l);
        }

        // ---- painting ----
        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(S?.GrayAreaBackColor ?? SystemColors.ControlDark);
            if (S == null || initializing) return;
            UpdateScroll();
            var d = DataRect;
            g.SetClip(d);
            PaintArea(g, S.Cells, top, d.Top, d.Bottom);
            if (editor == null && S.ActiveRowIndex < S.RowCount && S.ActiveColumnIndex < S.ColumnCount && S.SelectionStyle != SelectionStyles.None)
                using (var p = new Pen(Color.Black, FocusRenderer?.Thickness ?? 2))
                {
                    var r = CellBounds(S.Cells, S.ActiveRowIndex, S.ActiveColumnIndex, top, d.Top);
                    g.DrawRectangle(p, r.X + 1, r.Y + 1, r.Width - 3, r.Height - 3);
                }
            if (S.ColumnHeader.Visible)
            {
                g.SetClip(new Rectangle(d.Left, 0, d.Width, d.Top));
                PaintArea(g, S.ColumnHeader.Cells, 0, 0, d.Top);
            }
            if (S.ColumnFooter.Visible)
            {
                g.SetClip(new Rectangle(d.Left, d.Bottom, d.Width, FooterH));
                PaintArea(g, S.ColumnFooter.Cells, 0, d.Bottom, d.Bottom + FooterH);
            }
            g.ResetClip();
            if (S.RowHeader.Visible)
            {
                g.FillRectangle(SystemColors.Control.ToBrush(), 0, 0, d.Left, d.Top);
                g.SetClip(new Rectangle(0, d.Top, d.Left, d.Height));
                // Row headers always show row numbers counted from 1 and ignore row header cell
                // values, unlike Spread, which paints the row header cells.
                for (int r = top, y = d.Top; r < S.RowCount && y < d.Bottom; y += H(S.Rows[r]), r++)
                    if (H(S.Rows[r]) > 0) HeaderBox(g, new Rectangle(0, y, d.Left, H(S.Rows[r])), (r + 1).ToString());
                g.ResetClip();
            }
            if (BorderStyle != BorderStyle.None) ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }

        void HeaderBox(Graphics g, Rectangle r, string text)
        {
            g.FillRectangle(SystemColors.Control.ToBrush(), r);
            g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
            TextRenderer.DrawText(g, text, Font, r, SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
        }

        void PaintArea(Graphics g, Cells area, int first, int y0, int yMax)
        {
            var covered = new HashSet<long>();
            bool header = area == S.ColumnHeader.Cells;
            var hl = area == S.ColumnFooter.Cells ? S.ColumnFooter.HorizontalGridLine ?? S.HorizontalGridLine : S.HorizontalGridLine;
            var vl = area == S.ColumnFooter.Cells ? S.ColumnFooter.VerticalGridLine ?? S.VerticalGridLine : S.VerticalGridLine;
            for (int r = first, y = y0; r < area.Rows.Count && y < yMax; y += H(area.Rows[r]), r++)
            {
                if (H(area.Rows[r]) == 0) continue;
                for (int c = left, x = HeaderW; c < S.ColumnCount && x < ClientSize.Width; x += W(c), c++)
                {
                    if (W(c) == 0 || covered.Contains(((long)r << 20) | (uint)c)) continue;
                    var d = area.Data(r, c);
                    var rect = CellBounds(area, r, c, first, y0);
                    if (d != null)
                        for (int i = r; i < r + d.RowSpan; i++)
                            for (int j = c; j < c + d.ColumnSpan; j++) covered.Add(((long)i << 20) | (uint)j);
                    if (header && d?.Value == null) { HeaderBox(g, rect, S.Columns[c].Label ?? Letter(c)); continue; }
                    var a = area.AppearanceAt(r, c, Font);
                    if (header && a.HorizontalAlignment == CellHorizontalAlignment.General) a.HorizontalAlignment = CellHorizontalAlignment.Center;
                    g.FillRectangle(a.BackColor.ToBrush(), rect);
                    var t = area.TypeAt(r, c);
                    bool editing = editor != null && area == S.Cells && r == editRow && c == editCol;
                    if (!editing && (d?.Value != null || t.DrawWhenEmpty))
                        t.PaintCell(g, rect, a, d?.Value, area == S.Cells && r == S.ActiveRowIndex && c == S.ActiveColumnIndex, area.LockedAt(r, c), 1f);
                    if (vl == null || vl.Type != GridLineType.None) g.DrawLine(vl?.Color.ToPen() ?? Pens.LightGray, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom - 1);
                    if (hl == null || hl.Type != GridLineType.None) g.DrawLine(hl?.Color.ToPen() ?? Pens.LightGray, rect.Left, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
                    (d?.Border ?? area.Style.Border)?.Draw(g, rect);
                }
            }
        }

        static string Letter(int c) => c < 26 ? ((char)('A' + c)).ToString() : Letter(c / 26 - 1) + (char)('A' + c % 26);

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ColumnViewportWidthChanged?.Invoke(this, new ColumnViewportWidthChangedEventArgs());
        }

        // ---- mouse ----
        int resizeCol = -1, resizeX; float resizeW;
        ButtonCellType pressed; int pressedRow, pressedCol;

        int HeaderBorderAt(int x, int y)
        {
            if (!S.ColumnHeader.Visible || y >= HeaderH) return -1;
            for (int c = left, cx = HeaderW; c < S.ColumnCount; c++)
            {
                cx += W(c);
                if (W(c) > 0 && Math.Abs(x - cx) <= 3) return S.Columns[c].Resizable ? c : -1;
            }
            return -1;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (S == null) return;
            if (!ContainsFocus) Focus();
            int hb = HeaderBorderAt(e.X, e.Y);
            if (hb >= 0 && e.Button == MouseButtons.Left) { resizeCol = hb; resizeX = e.X; resizeW = S.Columns[hb].Width; return; }
            var cr = GetCellFromPixel(0, 0, e.X, e.Y);
            if (e.Y < HeaderH && cr.Column >= 0) { CellClick?.Invoke(this, new CellClickEventArgs(null, -1, cr.Column, e.X, e.Y, e.Button, true)); return; }
            int r = cr.Row, c = cr.Column;
            if (r < 0 || c < 0) return;
            CellClick?.Invoke(this, new CellClickEventArgs(null, r, c, e.X, e.Y, e.Button, false));
            if (e.Button != MouseButtons.Left) return;
            bool already = r == S.ActiveRowIndex && c == S.ActiveColumnIndex;
            if (!already && !MoveTo(r, c)) return;
            var t = S.Cells.TypeAt(r, c);
            object hit;
            using (var g = CreateGraphics())
                hit = t.IsReservedLocation(g, e.X, e.Y, GetCellRectangle(0, 0, r, c), S.Cells.AppearanceAt(r, c, Font), S.Cells.Data(r, c)?.Value, 1f);
            bool locked = S.OperationMode == OperationMode.ReadOnly || S.Protect && S.Cells.LockedAt(r, c);
            if (hit is CheckBoxCellType && !locked) Tick(r, c);
            else if (hit is ButtonCellType b && !locked) { pressed = b; b.Pressed = true; pressedRow = r; pressedCol = c; Invalidate(); }
            else if (already && editor == null || EditModePermanent) StartCellEditing(null, false);
        }

        /// <summary>Turns a check box cell over, as a click or the space key does.</summary>
        void Tick(int r, int c)
        {
            StopEditing(false);
            S.Cells[r, c].Value = !CheckBoxCellType.IsTrue(S.Cells.Data(r, c)?.Value);
            ButtonClicked?.Invoke(this, new EditorNotifyEventArgs(null, null, r, c));
            Change?.Invoke(this, new ChangeEventArgs(null, r, c));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (S == null) return;
            if (resizeCol >= 0) { S.Columns[resizeCol].Width = Math.Max(4, resizeW + e.X - resizeX); return; }
            bool border = HeaderBorderAt(e.X, e.Y) >= 0;
            if (border != onBorder) { onBorder = border; Cursor = border ? Cursors.VSplit : GetCursor(CursorType.Normal); }
        }
        bool onBorder;

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (resizeCol >= 0) { resizeCol = -1; ColumnWidthChanged?.Invoke(this, new ColumnWidthChangedEventArgs()); }
            if (pressed != null)
            {
                pressed.Pressed = false; pressed = null; Invalidate();
                ButtonClicked?.Invoke(this, new EditorNotifyEventArgs(null, null, pressedRow, pressedCol));
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (S == null) return;
            var cr = GetCellFromPixel(0, 0, e.X, e.Y);
            if (cr.Row < 0 || cr.Column < 0) return;
            CellDoubleClick?.Invoke(this, new CellClickEventArgs(null, cr.Row, cr.Column, e.X, e.Y, e.Button, false));
            if (cr.Row == S.ActiveRowIndex && cr.Column == S.ActiveColumnIndex) StartCellEditing(null, false);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (S != null) ScrollTo(top - e.Delta / 40, left);
        }

        // ---- moving the active cell ----
        /// <summary>A user's move: the edit is committed, LeaveCell may cancel, then EnterCell and SelectionChanged.</summary>
        bool MoveTo(int r, int c)
        {
            if (r < 0 || c < 0 || r >= S.RowCount || c >= S.ColumnCount) return false;
            int or = S.ActiveRowIndex, oc = S.ActiveColumnIndex;
            StopEditing(false);
            if (editor != null || or != S.ActiveRowIndex || oc != S.ActiveColumnIndex) return false;
            if (r == or && c == oc) return true;
            if (S.RestrictRows && r > S.NonEmptyRowCount) return false;
            var le = new LeaveCellEventArgs(null, or, oc, r, c);
            LeaveCell?.Invoke(this, le);
            if (le.Cancel || editor != null) { Invalidate(); return false; }
            S.SetActiveCell(le.NewRow, le.NewColumn);
            EnterCell?.Invoke(this, new EnterCellEventArgs(null, S.ActiveRowIndex, S.ActiveColumnIndex));
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            if (EditModePermanent) StartCellEditing(null, false);
            return true;
        }

        bool Step(int dr, int dc, bool wrap)
        {
            int r = S.ActiveRowIndex, c = S.ActiveColumnIndex;
            do
            {
                r += dr; c += dc;
                if (wrap && c >= S.ColumnCount) { c = 0; r++; }
                if (wrap && c < 0) { c = S.ColumnCount - 1; r--; }
            } while (r >= 0 && c >= 0 && r < S.RowCount && c < S.ColumnCount &&
                     (!S.Rows[r].Visible || !S.Columns[c].Visible || !(S.Cells.Data(r, c)?.CanFocus ?? true)));
            return MoveTo(r, c);
        }

        int PageRows => Math.Max(1, DataRect.Height / Math.Max(1, (int)S.Rows.Default.Height));

        bool Do(SpreadActions a)
        {
            switch (a)
            {
                case SpreadActions.None: return true;
                case SpreadActions.CancelEditing: StopEditing(true); return true;
                case SpreadActions.CSEStopEditing: StopEditing(false); return true;
                case SpreadActions.StartEditing: StartCellEditing(null, false); return true;
                case SpreadActions.ComboShowList: if (editor is FpCombo cb) cb.DroppedDown = true; return true;
                case SpreadActions.ClipboardCopy: S.ClipboardCopy(); return true;
                case SpreadActions.ClearCell:
                case SpreadActions.DateTimeNow:
                    int r = S.ActiveRowIndex, c = S.ActiveColumnIndex;
                    if (editor != null || S.Protect && S.Cells.LockedAt(r, c)) return false;
                    S.Cells[r, c].Value = a == SpreadActions.ClearCell ? null : (object)DateTime.Now;
                    Change?.Invoke(this, new ChangeEventArgs(null, r, c));
                    return true;
            }
            // Paste, cut, undo, redo, the select actions, formula editing and the subeditor all
            // fall through to this point and do nothing, returning false, unlike Spread, which
            // carries them out.
            string n = a.ToString();
            if (!n.StartsWith("MoveTo") && !n.StartsWith("ExtendTo")) return false;
            int ar = S.ActiveRowIndex, ac = S.ActiveColumnIndex;
            StopEditing(false);
            if (editor != null || ar != S.ActiveRowIndex || ac != S.ActiveColumnIndex) return true;
            // ExtendTo actions are handled exactly like the matching MoveTo, so the selection is
            // never extended beyond the active cell, unlike Spread.
            n = n.Substring(n.IndexOf("To") + 2);
            switch (n)
            {
                case "NextRow": Step(1, 0, false); break;
                case "PreviousRow": Step(-1, 0, false); break;
                case "NextColumn": case "NextColumnVisual": Step(0, 1, false); break;
                case "PreviousColumn": case "PreviousColumnVisual": Step(0, -1, false); break;
                case "NextColumnWrap": Step(0, 1, true); break;
                case "PreviousColumnWrap": Step(0, -1, true); break;
                case "NextCellThenControl": if (!Step(0, 1, true)) Parent?.SelectNextControl(this, true, true, true, true); break;
                case "PreviousCellThenControl": if (!Step(0, -1, true)) Parent?.SelectNextControl(this, false, true, true, true); break;
                case "FirstColumn": MoveTo(ar, 0); break;
                case "LastColumn": MoveTo(ar, S.ColumnCount - 1); break;
                case "FirstCell": MoveTo(0, 0); break;
                case "LastCell": MoveTo(S.RowCount - 1, S.ColumnCount - 1); break;
                case "NextPageOfRows": MoveTo(Math.Min(S.RowCount - 1, ar + PageRows), ac); break;
                case "PreviousPageOfRows": MoveTo(Math.Max(0, ar - PageRows), ac); break;
                // A page of columns jumps straight to the last or first column instead of moving
                // one page, unlike Spread.
                case "NextPageOfColumns": MoveTo(ar, S.ColumnCount - 1); break;
                case "PreviousPageOfColumns": MoveTo(ar, 0); break;
            }
            return true;
        }

        /// <summary>A key: the input map of the mode first, then the usual keys.</summary>
        bool KeyAction(KeyEventArgs e, InputMapMode mode)
        {
            if (maps.TryGetValue(mode, out var m) && m.Map.TryGetValue(e.KeyData, out var a)) return Do(a);
            bool ed = editor != null;
            switch (e.KeyData)
            {
                case Keys.Up: return Do(SpreadActions.MoveToPreviousRow);
                case Keys.Down: return Do(SpreadActions.MoveToNextRow);
                case Keys.Left: return !ed && Do(SpreadActions.MoveToPreviousColumn);
                case Keys.Right: return !ed && Do(SpreadActions.MoveToNextColumn);
                case Keys.Return: return Do(SpreadActions.MoveToNextRow);
                case Keys.Tab: return Do(SpreadActions.MoveToNextColumnWrap);
                case Keys.Tab | Keys.Shift: return Do(SpreadActions.MoveToPreviousColumnWrap);
                case Keys.Escape: return ed && Do(SpreadActions.CancelEditing);
                case Keys.F2: return Do(SpreadActions.StartEditing);
                case Keys.Delete: return !ed && Do(SpreadActions.ClearCell);
                case Keys.Home: return !ed && Do(SpreadActions.MoveToFirstColumn);
                case Keys.End: return !ed && Do(SpreadActions.MoveToLastColumn);
                case Keys.PageDown: return Do(SpreadActions.MoveToNextPageOfRows);
                case Keys.PageUp: return Do(SpreadActions.MoveToPreviousPageOfRows);
                case Keys.Space:
                    if (ed || !(S.Cells.TypeAt(S.ActiveRowIndex, S.ActiveColumnIndex) is CheckBoxCellType) || S.Protect && S.Cells.LockedAt(S.ActiveRowIndex, S.ActiveColumnIndex)) return false;
                    Tick(S.ActiveRowIndex, S.ActiveColumnIndex); return true;
            }
            return false;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right: case Keys.Return: case Keys.Tab: case Keys.Escape: return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && S != null && S.RowCount > 0 && S.ColumnCount > 0) e.Handled = KeyAction(e, InputMapMode.WhenFocused);
        }

        /// <summary>A key the open editor did not keep for itself.</summary>
        internal void EditorKeyDown(KeyEventArgs e)
        {
            if (editType == null || editType.IsReservedKey(e)) return;
            if (KeyAction(e, InputMapMode.WhenAncestorOfFocused)) e.Handled = e.SuppressKeyPress = true;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || editor != null || e.KeyChar < ' ' || S == null || S.RowCount == 0) return;
            StartCellEditing(null, false);
            if (editor is TextBoxBase tb) { tb.Text = e.KeyChar.ToString(); tb.SelectionStart = tb.TextLength; e.Handled = true; }
            else if (editor is FpCombo cb && cb.DropDownStyle == ComboBoxStyle.DropDown) { cb.Text = e.KeyChar.ToString(); cb.SelectionStart = 1; e.Handled = true; }
        }

        // ---- editing ----
        Control editor; BaseCellType editType; int editRow, editCol; object editOld;

        public Control EditingControl => editor;
        public bool EditMode { get => editor != null; set { if (value) StartCellEditing(null, false); else StopEditing(false); } }

        bool CanEdit(int r, int c) => r < S.RowCount && c < S.ColumnCount && S.OperationMode != OperationMode.ReadOnly &&
            S.Cells.TypeAt(r, c).CanEdit && !(S.Protect && S.Cells.LockedAt(r, c));

        string Show(object v) => v == null ? "" : editType.Format(v);

        public void StartCellEditing(EventArgs e, bool selectAll)
        {
            if (editor != null || S == null || !CanEdit(S.ActiveRowIndex, S.ActiveColumnIndex)) return;
            var a = new EditModeStartingEventArgs();
            EditModeStarting?.Invoke(this, a);
            int r = S.ActiveRowIndex, c = S.ActiveColumnIndex;
            if (a.Cancel || editor != null || !CanEdit(r, c)) return;
            ShowCell(r, c);
            editType = S.Cells.TypeAt(r, c); editRow = r; editCol = c; editOld = S.Cells.Data(r, c)?.Value;
            var ed = editType.CreateEditor();
            ed.Font = Font;
            ed.Bounds = GetCellRectangle(0, 0, r, c);
            ed.ImeMode = S.Columns[c].ImeMode;
            ed.Text = Show(editOld);
            if (ed is FpCombo cb)
            {
                cb.SelectedIndex = cb.Items.IndexOf(ed.Text);
                cb.SelectedIndexChanged += (o, ev) =>
                {
                    if (editor != cb || cb.SelectedIndex < 0) return;
                    S.Cells[editRow, editCol].Value = editType.Parse((string)cb.SelectedItem);
                    ComboSelChange?.Invoke(this, new EditorNotifyEventArgs(null, cb, editRow, editCol));
                };
                cb.DropDownClosed += (o, ev) => ComboCloseUp?.Invoke(this, new EditorNotifyEventArgs(null, cb, editRow, editCol));
            }
            ed.TextChanged += (o, ev) => { if (editor == ed) EditChange?.Invoke(this, new EditorNotifyEventArgs(null, ed, editRow, editCol)); };
            editor = ed;
            Controls.Add(ed);
            ed.BringToFront();
            ed.Focus();
            if (ed is TextBoxBase tb) { if (selectAll || EditModeReplace) tb.SelectAll(); else tb.SelectionStart = tb.TextLength; }
            Invalidate();
            EditModeOn?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Focus going to a control outside the grid ends the edit (the text goes into the cell).</summary>
        protected override void OnLeave(EventArgs e)
        {
            StopEditing(false, false);
            base.OnLeave(e);
        }

        /// <summary>Closes the editor: the text goes into the cell (unless cancelled), then Change and EditModeOff.</summary>
        internal void StopEditing(bool cancel, bool refocus = true)
        {
            var ed = editor;
            if (ed == null) return;
            editor = null;
            int r = editRow, c = editCol;
            bool inSheet = r < S.RowCount && c < S.ColumnCount;
            object v = cancel ? editOld : editType.Parse(ed is FpCombo cb && cb.DropDownStyle == ComboBoxStyle.DropDownList ? (string)cb.SelectedItem : ed.Text);
            bool changed = !cancel && inSheet && Show(v) != Show(editOld);
            if (refocus && ed.ContainsFocus) Focus();           // from the editor to the grid: no Enter, as focus stays inside
            Controls.Remove(ed);
            if (IsHandleCreated) BeginInvoke((Action)ed.Dispose); else ed.Dispose();
            if (inSheet) S.Cells[r, c].Value = v;
            Invalidate();
            if (changed) Change?.Invoke(this, new ChangeEventArgs(null, r, c));
            EditModeOff?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Rows taken away from under the editor take it away too, unsaved and without events: its cell is gone.</summary>
        internal void EndEditBelow(int rows)
        {
            var ed = editor;
            if (ed == null || editRow < rows) return;
            editor = null;
            if (ed.ContainsFocus) Focus();
            Controls.Remove(ed);
            if (IsHandleCreated) BeginInvoke((Action)ed.Dispose); else ed.Dispose();
        }

        /// <summary>A move from code ends an edit in another cell.</summary>
        internal void EndEditFor(int r, int c)
        {
            if (editor != null && (r != editRow || c != editCol)) StopEditing(false);
        }
    }

    static class PaintCache
    {
        static readonly Dictionary<Color, Brush> brushes = new Dictionary<Color, Brush>();
        static readonly Dictionary<Color, Pen> pens = new Dictionary<Color, Pen>();
        internal static Brush ToBrush(this Color c) => brushes.TryGetValue(c, out var b) ? b : brushes[c] = new SolidBrush(c);
        internal static Pen ToPen(this Color c) => pens.TryGetValue(c, out var p) ? p : pens[c] = new Pen(c);
    }
}
