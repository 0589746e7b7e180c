// Stand-in for ComponentOne C1FlexGrid (C1.Win.C1FlexGrid.C1FlexGrid): a plain grid control with only the
// members mom10 calls. It draws fixed rows/columns, cell text, images and style colours and an outline
// (tree) column; a user selects a cell with the mouse or the arrow keys, opens/closes outline nodes by
// clicking their box, resizes a column by dragging its header edge, scrolls, and (when AllowEditing is on)
// types into a cell and commits with Enter. Events: KeyPress first (Space's when it is let go), then ChangeEdit while typing and
// AfterEdit on commit; Before/AfterRowColChange and RowColChange when the current cell moves; AfterCollapse,
// AfterScroll, AfterResizeColumn, CellChecked (a bool cell clicked while editing is allowed).
// ColumnInfo is read as "count[,fixed]" (the number of columns and of fixed columns); StyleInfo is kept as text.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public class C1FlexGrid : Control, ISupportInitialize
    {
        int row = 1, col = 1, topRow, leftCol, updating, resizeCol = -1, resizeX0, resizeW0;
        bool layoutDirty = true, syncing;
        string columnInfo;
        readonly VScrollBar vsb = new VScrollBar { Visible = false };
        readonly HScrollBar hsb = new HScrollBar { Visible = false };
        readonly TextBox editor = new TextBox { Visible = false, BorderStyle = BorderStyle.None };

        public C1FlexGrid()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            Styles = new CellStyleCollection(this);
            Rows = new RowCollection(this);
            Cols = new ColumnCollection(this);
            Tree = new GridTree(this);
            Controls.Add(vsb);
            Controls.Add(hsb);
            Controls.Add(editor);
            vsb.ValueChanged += (s, e) => { if (!syncing) ScrollTo(Scrollable(true, vsb.Value), leftCol); };
            hsb.ValueChanged += (s, e) => { if (!syncing) ScrollTo(topRow, Scrollable(false, hsb.Value)); };
            editor.TextChanged += (s, e) => { if (editor.Visible) ChangeEdit?.Invoke(this, EventArgs.Empty); };
            editor.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape) { e.SuppressKeyPress = true; FinishEdit(e.KeyCode == Keys.Enter, true); }
            };
            editor.Leave += (s, e) => FinishEdit(true, false);
        }

        public RowCollection Rows { get; }
        public ColumnCollection Cols { get; }
        public CellStyleCollection Styles { get; }
        public GridTree Tree { get; }
        /// <summary>
        /// AllowDelete, AllowDragging, AllowSorting, EditOptions, FocusRect, HighLight,
        /// SelectionMode and ShowSortPosition are only stored, and nothing in this stub reads them;
        /// in C1FlexGrid they change how the grid behaves, for example sorting a column when its
        /// header is clicked or dragging rows and columns.
        /// </summary>
        public bool AllowDelete { get; set; }
        public AllowDraggingEnum AllowDragging { get; set; }
        public bool AllowEditing { get; set; } = true;
        public AllowSortingEnum AllowSorting { get; set; }
        public bool AutoClipboard { get; set; }
        public EditFlags EditOptions { get; set; }
        public FocusRectEnum FocusRect { get; set; }
        public HighLightEnum HighLight { get; set; }
        public ScrollBars ScrollBars { get; set; } = ScrollBars.Both;
        public ScrollFlags ScrollOptions { get; set; }
        public SelectionModeEnum SelectionMode { get; set; }
        public ShowSortPositionEnum ShowSortPosition { get; set; }
        public string StyleInfo { get; set; }
        public string ColumnInfo
        {
            get => columnInfo;
            set
            {
                columnInfo = value;
                var p = (value ?? "").Split(',');
                if (int.TryParse(p[0], out int n)) Cols.Count = n;
                if (p.Length > 1 && int.TryParse(p[1], out int f)) Cols.Fixed = f;
            }
        }
        public int MouseRow { get; private set; } = -1;
        public int MouseCol { get; private set; } = -1;

        public event RowColEventHandler AfterCollapse, AfterEdit, AfterResizeColumn, CellChecked;
        public event RangeEventHandler AfterRowColChange, AfterScroll, BeforeRowColChange;
        public event EventHandler ChangeEdit, RowColChange;

        public object this[int r, int c]
        {
            get => Rows[r].PeekCell(c)?.Value;
            set { CheckCol(c); Rows[r].Cell(c).Value = value; Redraw(); }
        }

        public int Row { get => row; set => SetCurrent(value, col); }
        public int Col { get => col; set => SetCurrent(row, value); }

        public CellRange GetCellRange(int r, int c) => GetCellRange(r, c, r, c);
        public CellRange GetCellRange(int r1, int c1, int r2, int c2) { CheckCol(c1); CheckCol(c2); return new CellRange(this, r1, c1, r2, c2); }
        public void SetCellImage(int r, int c, Image image) { CheckCol(c); Rows[r].Cell(c).Image = image; Redraw(); }
        public Rectangle GetCellRect(int r, int c) => new Rectangle(Pos(false, c), Pos(true, r), Cols[c].WidthDisplay, Rows[r].HeightDisplay);

        public void BeginUpdate() => updating++;
        public void EndUpdate() { if (updating > 0) updating--; Redraw(); }
        void ISupportInitialize.BeginInit() => BeginUpdate();
        void ISupportInitialize.EndInit() => EndUpdate();

        public void AutoSizeCol(int c)
        {
            int w = 8;
            EnsureLayout();
            using (var g = CreateGraphics())
                for (int r = 0; r < Rows.Count; r++)
                {
                    var d = Rows[r].PeekCell(c);
                    int x = (d?.Image?.Width ?? 0) + (c == Tree.Column && r >= Rows.Fixed ? (Rows[r].treeLevel + 1) * Tree.Indent : 0);
                    w = Math.Max(w, x + (int)Math.Ceiling(g.MeasureString(CellText(d?.Value), Font).Width) + 6);
                }
            Cols[c].Width = w;
        }

        /// <summary>
        /// The flags argument is ignored here, and rows are sized only from their text measured in
        /// the control's font; C1FlexGrid honours these flags.
        /// </summary>
        public void AutoSizeRows(int r1, int c1, int r2, int c2, int extraSpace, AutoSizeFlags flags)
        {
            using (var g = CreateGraphics())
                for (int r = r1; r <= r2; r++)
                {
                    int h = 0;
                    for (int c = c1; c <= c2; c++)
                        h = Math.Max(h, (int)Math.Ceiling(g.MeasureString(CellText(Rows[r].PeekCell(c)?.Value) + "A", Font).Height));
                    Rows[r].Height = h + 4 + extraSpace;
                }
        }

        internal void Redraw() { if (updating == 0 && IsHandleCreated) Invalidate(); }
        internal void LayoutChanged() { layoutDirty = true; Redraw(); }

        // Works out which rows show (Visible, and no collapsed node above them in the outline) and the
        // outline depth of each row: a node's own level, or one below the node above it for other rows.
        internal void EnsureLayout()
        {
            if (!layoutDirty) return;
            layoutDirty = false;
            var stack = new List<(int level, bool hides)>();
            for (int r = 0; r < Rows.Count; r++)
            {
                var rw = Rows[r];
                bool hidden;
                if (r < Rows.Fixed) { rw.shown = rw.Visible; continue; }
                if (rw.IsNode)
                {
                    while (stack.Count > 0 && stack[stack.Count - 1].level >= rw.Node.Level) stack.RemoveAt(stack.Count - 1);
                    hidden = stack.Count > 0 && stack[stack.Count - 1].hides;
                    rw.treeLevel = rw.Node.Level;
                    stack.Add((rw.Node.Level, hidden || rw.Node.Collapsed));
                }
                else
                {
                    hidden = stack.Count > 0 && stack[stack.Count - 1].hides;
                    rw.treeLevel = stack.Count > 0 && (Tree.Style & TreeStyleFlags.Leaf) != 0 ? stack[stack.Count - 1].level + 1 : 0;
                }
                rw.shown = rw.Visible && !hidden;
            }
        }

        // ---- geometry: rows (rows == true) or columns, fixed ones first, then the scrollable ones from topRow/leftCol
        int Count(bool rows) => rows ? Rows.Count : Cols.Count;
        int Fixed(bool rows) => Math.Min(rows ? Rows.Fixed : Cols.Fixed, Count(rows));
        int Extent(bool rows, int i) => rows ? Rows[i].HeightDisplay : Cols[i].WidthDisplay;
        int First(bool rows) => rows ? topRow : leftCol;
        int Room(bool rows) => rows ? ClientSize.Height - (hsb.Visible ? hsb.Height : 0) : ClientSize.Width - (vsb.Visible ? vsb.Width : 0);

        int Pos(bool rows, int i)
        {
            int p = 0, f = Fixed(rows), first = Math.Max(First(rows), f);
            if (i < f) { for (int k = 0; k < i; k++) p += Extent(rows, k); return p; }
            for (int k = 0; k < f; k++) p += Extent(rows, k);
            if (i >= first) for (int k = first; k < i; k++) p += Extent(rows, k);
            else for (int k = i; k < first; k++) p -= Extent(rows, k);
            return p;
        }

        // Index and position of each row (column) on screen, in drawing order.
        IEnumerable<(int index, int pos, int size)> Spans(bool rows)
        {
            EnsureLayout();
            int p = 0, f = Fixed(rows), room = Room(rows);
            for (int i = f > 0 ? 0 : First(rows); i < Count(rows) && p < room; i = i + 1 == f ? Math.Max(f, First(rows)) : i + 1)
            {
                int s = Extent(rows, i);
                if (s > 0) { yield return (i, p, s); p += s; }
            }
        }

        // The index of the n-th shown scrollable row (column), and how many there are.
        List<int> ScrollableList(bool rows)
        {
            EnsureLayout();
            var l = new List<int>();
            for (int i = Fixed(rows); i < Count(rows); i++) if (Extent(rows, i) > 0) l.Add(i);
            return l;
        }
        int FirstIndex(List<int> list, bool rows) => Math.Max(0, list.FindIndex(i => i >= First(rows)));
        int Scrollable(bool rows, int n) { var l = ScrollableList(rows); return l.Count == 0 ? Fixed(rows) : l[Math.Max(0, Math.Min(n, l.Count - 1))]; }

        // The scrollable cells on screen.
        CellRange ViewRange()
        {
            int r1 = -1, c1 = -1, r2 = topRow, c2 = leftCol;
            foreach (var s in Spans(true)) if (s.index >= Fixed(true)) { if (r1 < 0) r1 = s.index; r2 = s.index; }
            foreach (var s in Spans(false)) if (s.index >= Fixed(false)) { if (c1 < 0) c1 = s.index; c2 = s.index; }
            return new CellRange(this, r1 < 0 ? topRow : r1, c1 < 0 ? leftCol : c1, r2, c2);
        }

        void ScrollTo(int top, int left)
        {
            var old = ViewRange();
            topRow = top; leftCol = left;
            var now = ViewRange();
            if (old.r1 == now.r1 && old.c1 == now.c1) return;
            Invalidate();
            AfterScroll?.Invoke(this, new RangeEventArgs(old, now));
        }

        void UpdateScrollBars()
        {
            foreach (bool rows in new[] { true, false })
            {
                var sb = rows ? (ScrollBar)vsb : hsb;
                var list = ScrollableList(rows);
                int fixedSize = 0, total = 0, fit = 0;
                for (int i = 0; i < Fixed(rows); i++) fixedSize += Extent(rows, i);
                foreach (int i in list) total += Extent(rows, i);
                int room = Room(rows) - fixedSize;
                for (int k = list.Count - 1, acc = 0; k >= 0 && (acc += Extent(rows, list[k])) <= room; k--) fit++;
                bool allowed = ScrollBars == ScrollBars.Both || ScrollBars == (rows ? ScrollBars.Vertical : ScrollBars.Horizontal);
                bool need = allowed && (total > room || (ScrollOptions & ScrollFlags.AlwaysVisible) != 0);
                sb.Visible = need;
                if (!need) { if (First(rows) > Fixed(rows)) { if (rows) topRow = Fixed(true); else leftCol = Fixed(false); } continue; }
                sb.Enabled = total > room;
                sb.Minimum = 0;
                sb.LargeChange = Math.Max(1, fit);
                sb.Maximum = Math.Max(0, list.Count - 1);
                syncing = true;
                sb.Value = Math.Min(FirstIndex(list, rows), sb.Maximum);
                syncing = false;
            }
            vsb.SetBounds(ClientSize.Width - vsb.Width, 0, vsb.Width, ClientSize.Height - (hsb.Visible ? hsb.Height : 0));
            hsb.SetBounds(0, ClientSize.Height - hsb.Height, ClientSize.Width - (vsb.Visible ? vsb.Width : 0), hsb.Height);
        }

        // ---- drawing
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            UpdateScrollBars();
            var g = e.Graphics;
            using (var bg = new SolidBrush(BackColor)) g.FillRectangle(bg, ClientRectangle);
            var cols = new List<(int index, int pos, int size)>(Spans(false));
            foreach (var r in Spans(true))
                foreach (var c in cols) DrawCell(g, r.index, c.index, new Rectangle(c.pos, r.pos, c.size, r.size));
            if (row >= 0 && row < Rows.Count && col >= 0 && col < Cols.Count && Rows[row].HeightDisplay > 0)
            {
                var fc = Styles.Focus.Border.Color;
                using (var pen = new Pen(fc.IsEmpty ? SystemColors.Highlight : fc, 2))
                    g.DrawRectangle(pen, Rectangle.Inflate(GetCellRect(row, col), -1, -1));
            }
        }

        void DrawCell(Graphics g, int r, int c, Rectangle rc)
        {
            var rw = Rows[r];
            var d = rw.PeekCell(c);
            bool fixedRow = r < Rows.Fixed, isFixed = fixedRow || c < Cols.Fixed;
            var chain = new[] { d?.Style, rw.OwnStyle, isFixed ? Styles.Fixed : Styles.Normal };
            Color back = Color.Empty, fore = Color.Empty;
            TextAlignEnum? align = fixedRow ? Cols[c].alignFixed : null;
            bool vertical = false;
            foreach (var s in chain)
            {
                if (s == null) continue;
                if (back.IsEmpty) back = s.BackColor;
                if (fore.IsEmpty) fore = s.ForeColor;
                align ??= s.align;
                vertical |= s.Border.Direction == BorderDirEnum.Vertical;
            }
            using (var b = new SolidBrush(back.IsEmpty ? SystemColors.Window : back)) g.FillRectangle(b, rc);
            int x = rc.X + 2;
            if (c == Tree.Column && !fixedRow)
            {
                x += rw.treeLevel * Tree.Indent;
                if (rw.IsNode && (Tree.Style & TreeStyleFlags.Symbols) != 0)
                {
                    var img = rw.Node.Collapsed ? Tree.NodeImageCollapsed : Tree.NodeImageExpanded;
                    if (img != null) g.DrawImage(img, x, rc.Y + (rc.Height - img.Height) / 2, img.Width, img.Height);
                    else
                    {
                        var box = new Rectangle(x + 2, rc.Y + (rc.Height - 9) / 2, 8, 8);
                        g.FillRectangle(Brushes.White, box);
                        g.DrawRectangle(Pens.Gray, box);
                        g.DrawLine(Pens.Black, box.X + 2, box.Y + 4, box.X + 6, box.Y + 4);
                        if (rw.Node.Collapsed) g.DrawLine(Pens.Black, box.X + 4, box.Y + 2, box.X + 4, box.Y + 6);
                    }
                }
                else if ((Tree.Style & TreeStyleFlags.Lines) != 0 && rw.treeLevel > 0)
                    g.DrawLine(Pens.Gray, x - Tree.Indent / 2, rc.Y + rc.Height / 2, x + Tree.Indent / 2, rc.Y + rc.Height / 2);
                x += Tree.Indent;
            }
            if (d?.Image != null)
            {
                var img = d.Image;
                int ix = Cols[c].ImageAlign == ImageAlignEnum.RightCenter ? rc.Right - img.Width - 1
                    : Cols[c].ImageAlign == ImageAlignEnum.CenterCenter ? rc.X + (rc.Width - img.Width) / 2 : x;
                g.DrawImage(img, ix, rc.Y + (rc.Height - img.Height) / 2, img.Width, img.Height);
                if (Cols[c].ImageAlign == ImageAlignEnum.LeftCenter) x += img.Width + 2;
            }
            var textRect = new Rectangle(x, rc.Y, Math.Max(0, rc.Right - x - 2), rc.Height);
            if (d?.Value is bool check)
                ControlPaint.DrawCheckBox(g, rc.X + (rc.Width - 13) / 2, rc.Y + (rc.Height - 13) / 2, 13, 13, check ? ButtonState.Checked : ButtonState.Normal);
            else if (d?.Value != null)
            {
                bool number = d.Value is IConvertible && !(d.Value is string) && !(d.Value is DateTime);
                var a = align ?? (number ? TextAlignEnum.RightCenter : TextAlignEnum.LeftCenter);
                using (var sf = new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
                using (var b = new SolidBrush(fore.IsEmpty ? (isFixed ? SystemColors.ControlText : SystemColors.WindowText) : fore))
                {
                    sf.Alignment = a == TextAlignEnum.CenterCenter ? StringAlignment.Center : a == TextAlignEnum.RightCenter ? StringAlignment.Far : StringAlignment.Near;
                    g.DrawString(CellText(d.Value), Font, b, textRect, sf);
                }
            }
            g.DrawLine(Pens.LightGray, rc.Right - 1, rc.Y, rc.Right - 1, rc.Bottom - 1);
            if (!vertical) g.DrawLine(Pens.LightGray, rc.X, rc.Bottom - 1, rc.Right - 1, rc.Bottom - 1);
        }

        static string CellText(object v) => v is IFormattable f ? f.ToString(null, CultureInfo.CurrentCulture) : Convert.ToString(v);

        // ---- current cell
        void SetCurrent(int r, int c)
        {
            if (r == row && c == col) return;
            if (editor.Visible) FinishEdit(true, false);
            var old = new CellRange(this, row, col, row, col);
            var nw = new CellRange(this, r, c, r, c);
            // In C1FlexGrid a handler can cancel the move by setting Cancel on these arguments;
            // here nothing is read back, so the move always goes ahead after this event.
            BeforeRowColChange?.Invoke(this, new RangeEventArgs(old, nw));
            row = r; col = c;
            ShowCell(r, c);
            Redraw();
            RowColChange?.Invoke(this, EventArgs.Empty);
            AfterRowColChange?.Invoke(this, new RangeEventArgs(old, nw));
        }

        // Scrolls so that the cell is on screen.
        void ShowCell(int r, int c)
        {
            int top = topRow, left = leftCol;
            foreach (bool rows in new[] { true, false })
            {
                int i = rows ? r : c;
                if (i < Fixed(rows) || i >= Count(rows)) continue;
                var list = ScrollableList(rows);
                int k = list.IndexOf(i), first = FirstIndex(list, rows);
                if (k < 0) continue;
                if (k < first) first = k;
                else
                {
                    int room = Room(rows);
                    for (int f = 0; f < Fixed(rows); f++) room -= Extent(rows, f);
                    int used = 0;
                    for (int j = first; j <= k; j++) used += Extent(rows, list[j]);
                    while (used > room && first < k) used -= Extent(rows, list[first++]);
                }
                if (rows) top = list[first]; else left = list[first];
            }
            ScrollTo(top, left);
        }

        // Moves the current cell by keyboard, within the scrollable cells only.
        void Go(int r, int c) { if (r >= Rows.Fixed && r < Rows.Count && c >= Cols.Fixed && c < Cols.Count) SetCurrent(r, c); }

        // Next shown non-fixed row (column) in the direction step, or the same one at the edge.
        int Step(bool rows, int from, int step)
        {
            EnsureLayout();
            for (int i = from + step; i >= Fixed(rows) && i < Count(rows); i += step)
                if (Extent(rows, i) > 0) return i;
            return from;
        }

        (int r, int c) HitTest(int x, int y)
        {
            int hr = -1, hc = -1;
            foreach (var s in Spans(true)) if (y >= s.pos && y < s.pos + s.size) hr = s.index;
            foreach (var s in Spans(false)) if (x >= s.pos && x < s.pos + s.size) hc = s.index;
            return hr < 0 || hc < 0 ? (-1, -1) : (hr, hc);
        }

        int EdgeAt(int x, int y)
        {
            foreach (var s in Spans(true)) if (s.index < Rows.Fixed && y >= s.pos && y < s.pos + s.size)
                foreach (var c in Spans(false)) if (Math.Abs(x - (c.pos + c.size)) <= 3) return c.index;
            return -1;
        }

        // ---- mouse
        protected override void OnMouseMove(MouseEventArgs e)
        {
            (MouseRow, MouseCol) = HitTest(e.X, e.Y);
            if (resizeCol >= 0) Cols[resizeCol].Width = Math.Max(4, resizeW0 + e.X - resizeX0);
            else Cursor = EdgeAt(e.X, e.Y) >= 0 ? Cursors.VSplit : Cursors.Default;
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            (MouseRow, MouseCol) = HitTest(e.X, e.Y);
            if (!Focused) Focus();
            int edge = e.Button == MouseButtons.Left ? EdgeAt(e.X, e.Y) : -1;
            if (edge >= 0) { resizeCol = edge; resizeX0 = e.X; resizeW0 = Cols[edge].Width; }
            else if (e.Button == MouseButtons.Left && MouseRow >= Rows.Fixed)
            {
                var rw = Rows[MouseRow];
                int boxX = Pos(false, Math.Max(0, Tree.Column)) + 2 + rw.treeLevel * Tree.Indent;
                if (MouseCol == Tree.Column && rw.IsNode && e.X >= boxX && e.X < boxX + Tree.Indent)
                {
                    rw.Node.Collapsed = !rw.Node.Collapsed;
                    AfterCollapse?.Invoke(this, new RowColEventArgs(MouseRow, MouseCol));
                }
                else if (MouseCol < Cols.Fixed) SetCurrent(MouseRow, col);   // a row header cell selects its row
                else
                {
                    SetCurrent(MouseRow, MouseCol);
                    if (AllowEditing && this[MouseRow, MouseCol] is bool b)
                    {
                        this[MouseRow, MouseCol] = !b;
                        CellChecked?.Invoke(this, new RowColEventArgs(MouseRow, MouseCol));
                    }
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (resizeCol >= 0)
            {
                int c = resizeCol;
                resizeCol = -1;
                AfterResizeColumn?.Invoke(this, new RowColEventArgs(-1, c));
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            var list = ScrollableList(true);
            int k = FirstIndex(list, true) - Math.Sign(e.Delta) * 3;
            if (vsb.Visible && list.Count > 0) ScrollTo(list[Math.Max(0, Math.Min(Math.Min(k, vsb.Maximum - vsb.LargeChange + 1), list.Count - 1))], leftCol);
            base.OnMouseWheel(e);
        }

        // ---- keyboard and editing
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right: case Keys.Enter:
                case Keys.Home: case Keys.End: case Keys.PageUp: case Keys.PageDown: return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled) return;
            int page = Math.Max(1, Room(true) / Math.Max(1, Rows.DefaultSize) - Rows.Fixed);
            switch (e.KeyCode)
            {
                case Keys.Up: Go(Step(true, row, -1), col); break;
                case Keys.Down: Go(Step(true, row, 1), col); break;
                case Keys.Left: Go(row, Step(false, col, -1)); break;
                case Keys.Right: Go(row, Step(false, col, 1)); break;
                case Keys.Home: Go(Step(true, Rows.Fixed - 1, 1), col); break;
                case Keys.End: Go(Step(true, Rows.Count, -1), col); break;
                case Keys.PageUp: { int r = row; for (int i = 0; i < page; i++) r = Step(true, r, -1); Go(r, col); break; }
                case Keys.PageDown: { int r = row; for (int i = 0; i < page; i++) r = Step(true, r, 1); Go(r, col); break; }
                case Keys.F2: StartEdit(CellText(this[row, col])); break;
                // Only Ctrl+C is handled, and it copies just the current cell's text; C1FlexGrid's
                // AutoClipboard also handles cut, paste and delete, and it works on the whole
                // selection.
                case Keys.C when e.Control && AutoClipboard: Clipboard.SetText(CellText(this[row, col])); break;
                case Keys.Space: e.SuppressKeyPress = spaceDown = true; break;
                default: return;
            }
            e.Handled = true;
        }

        // Space gives its KeyPress when it is let go: a window opened from KeyPress on the press would get the
        // release, and Mono clicks the button focused there on that release alone.
        bool spaceDown;
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.KeyCode == Keys.Space && spaceDown) { spaceDown = false; OnKeyPress(new KeyPressEventArgs(' ')); }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled) return;
            if (e.KeyChar == '\r') StartEdit(CellText(this[row, col]));
            else if (!char.IsControl(e.KeyChar)) StartEdit(e.KeyChar.ToString());
        }

        /// <summary>
        /// Editing starts here only from keys, never from a double-click as in C1FlexGrid. No
        /// BeforeEdit, StartEdit or ValidateEdit event is raised, so a handler cannot cancel an
        /// edit or reject the typed value.
        /// </summary>
        void StartEdit(string text)
        {
            if (!AllowEditing || row < Rows.Fixed || col < Cols.Fixed || row >= Rows.Count || col >= Cols.Count || this[row, col] is bool) return;
            var rc = GetCellRect(row, col);
            editor.Font = Font;
            editor.SetBounds(rc.X + 2, rc.Y + 2, Math.Max(8, rc.Width - 4), Math.Max(8, rc.Height - 4));
            editor.Text = text;
            editor.Visible = true;
            editor.Focus();
            editor.SelectionStart = editor.Text.Length;
            ChangeEdit?.Invoke(this, EventArgs.Empty);
        }

        // Enter (or leaving the editor) stores the text, as a number when the cell held a number; Escape drops it.
        void FinishEdit(bool commit, bool refocus)
        {
            if (!editor.Visible) return;
            editor.Visible = false;
            if (commit)
            {
                object old = this[row, col];
                object v = editor.Text;
                if (old != null && !(old is string) && old is IConvertible && decimal.TryParse(editor.Text, NumberStyles.Any, CultureInfo.CurrentCulture, out decimal n))
                    v = Convert.ChangeType(n, old.GetType(), CultureInfo.CurrentCulture);
                this[row, col] = v;
                AfterEdit?.Invoke(this, new RowColEventArgs(row, col));
            }
            if (refocus) Focus();
        }

        void CheckCol(int c) { if (c < 0 || c >= Cols.Count) throw new ArgumentOutOfRangeException(nameof(c)); }

        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); Redraw(); }
        protected override void OnResize(EventArgs e) { base.OnResize(e); Redraw(); }
    }
}
