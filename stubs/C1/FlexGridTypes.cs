// Stand-in for ComponentOne C1FlexGrid (C1.Win.C1FlexGrid): rows, columns, styles, ranges, tree nodes,
// event arguments and enums, with only the members mom10 calls. Values are kept as plain state;
// C1FlexGrid.cs draws them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace C1.Win.C1FlexGrid
{
    public enum AllowDraggingEnum { None }
    public enum AllowSortingEnum { None }
    public enum AutoSizeFlags { None }
    public enum BorderDirEnum { Both, Vertical }
    public enum BorderStyleEnum { Flat }
    [Flags] public enum EditFlags { None = 0, UseMouseWheel = 1, EditOnRequest = 2 }
    public enum FocusRectEnum { Solid }
    public enum HighLightEnum { Never }
    public enum ImageAlignEnum { LeftCenter, CenterCenter, RightCenter }
    [Flags] public enum ScrollFlags { None = 0, AlwaysVisible = 1 }
    public enum SelectionModeEnum { Cell, CellRange }
    public enum ShowSortPositionEnum { None }
    public enum TextAlignEnum { LeftCenter, CenterCenter, RightCenter }
    // Symbols: draw the open/close box (or the node images); Lines: a line from a node to its rows;
    // Leaf: rows that are not nodes are indented one level below the node above them.
    [Flags] public enum TreeStyleFlags { None = 0, Lines = 1, Symbols = 2, Leaf = 4, SimpleLeaf = Symbols | Leaf }

    public delegate void RowColEventHandler(object sender, RowColEventArgs e);
    public delegate void RangeEventHandler(object sender, RangeEventArgs e);

    public class RowColEventArgs : EventArgs
    {
        public RowColEventArgs(int row, int col) { Row = row; Col = col; }
        public int Row { get; }
        public int Col { get; }
    }

    public class RangeEventArgs : EventArgs
    {
        public RangeEventArgs(CellRange oldRange, CellRange newRange) { OldRange = oldRange; NewRange = newRange; }
        public CellRange OldRange { get; }
        public CellRange NewRange { get; }
    }

    public class CellBorder
    {
        public Color Color { get; set; } = Color.Empty;
        public BorderDirEnum Direction { get; set; }
        public BorderStyleEnum Style { get; set; }
    }

    // A named set of colours and alignment. Empty colours and an unset alignment fall through to the
    // row style and then to the grid's Normal/Fixed style when a cell is drawn.
    public class CellStyle
    {
        internal CellStyle(string name) { Name = name; }
        public string Name { get; }
        public Color BackColor { get; set; } = Color.Empty;
        public Color ForeColor { get; set; } = Color.Empty;
        public CellBorder Border { get; } = new CellBorder();
        internal TextAlignEnum? align;
        public TextAlignEnum TextAlign { get => align ?? TextAlignEnum.LeftCenter; set => align = value; }
    }

    public class CellStyleCollection
    {
        readonly Dictionary<string, CellStyle> styles = new Dictionary<string, CellStyle>();
        readonly C1FlexGrid grid;
        internal CellStyleCollection(C1FlexGrid g)
        {
            grid = g;
            Add("Normal").BackColor = SystemColors.Window;
            Add("Fixed").BackColor = SystemColors.Control;
            Focus = Add("Focus");
        }
        internal CellStyle Normal => styles["Normal"];
        internal CellStyle Fixed => styles["Fixed"];
        public CellStyle Focus { get; }
        // Adding a name that exists gives back the existing style.
        public CellStyle Add(string name)
        {
            if (!styles.TryGetValue(name, out var s)) styles[name] = s = new CellStyle(name);
            grid?.Redraw();
            return s;
        }
        public bool Contains(string name) => styles.ContainsKey(name);
        public CellStyle this[string name] => styles.TryGetValue(name, out var s) ? s : null;
    }

    // A block of cells; setting Style or Image sets it on every cell of the block.
    public class CellRange
    {
        readonly C1FlexGrid grid;
        internal CellRange(C1FlexGrid g, int row1, int col1, int row2, int col2) { grid = g; r1 = row1; c1 = col1; r2 = row2; c2 = col2; }
        public int r1, c1, r2, c2;
        public CellStyle Style { set => ForEach(d => d.Style = value); }
        public Image Image { set => ForEach(d => d.Image = value); }
        void ForEach(Action<CellData> a)
        {
            for (int r = Math.Min(r1, r2); r <= Math.Max(r1, r2); r++)
                for (int c = Math.Min(c1, c2); c <= Math.Max(c1, c2); c++) a(grid.Rows[r].Cell(c));
            grid.Redraw();
        }
    }

    internal class CellData
    {
        public object Value;
        public CellStyle Style;
        public Image Image;
    }

    public class RowCol
    {
        internal C1FlexGrid grid;
        internal int size = -1;
        bool visible = true;
        public object UserData { get; set; }
        public TextAlignEnum TextAlignFixed { get => alignFixed ?? TextAlignEnum.LeftCenter; set { alignFixed = value; grid?.Redraw(); } }
        internal TextAlignEnum? alignFixed;
        public bool Visible { get => visible; set { visible = value; grid?.LayoutChanged(); } }
    }

    public class Column : RowCol
    {
        internal const int DefaultWidth = 64;
        internal int Index => grid.Cols.IndexOf(this);
        public string Caption
        {
            get => grid.Rows.Count > 0 ? Convert.ToString(grid[0, Index]) : "";
            set => grid[0, Index] = value;
        }
        public ImageAlignEnum ImageAlign { get; set; }
        public bool IsVisible => Visible;
        public int Width { get => size < 0 ? DefaultWidth : size; set { size = value; grid?.LayoutChanged(); } }
        public int WidthDisplay => Visible ? Width : 0;
    }

    public class Node
    {
        readonly Row row;
        int level;
        bool collapsed;
        internal Node(Row r) { row = r; }
        public int Level { get => level; set { level = value; row.grid?.LayoutChanged(); } }
        public bool Collapsed { get => collapsed; set { collapsed = value; row.grid?.LayoutChanged(); } }
    }

    public class Row : RowCol
    {
        readonly Dictionary<int, CellData> cells = new Dictionary<int, CellData>();
        CellStyle style;
        bool isNode;
        internal bool shown = true;   // Visible and not under a collapsed node (set by the grid's layout)
        internal int treeLevel;       // outline depth drawn in the tree column (set by the layout)
        internal Row() { Node = new Node(this); }
        internal CellData Cell(int col)
        {
            if (!cells.TryGetValue(col, out var d)) cells[col] = d = new CellData();
            return d;
        }
        internal CellData PeekCell(int col) => cells.TryGetValue(col, out var d) ? d : null;
        public Node Node { get; }
        public bool IsNode { get => isNode; set { isNode = value; grid?.LayoutChanged(); } }
        public CellStyle Style { get => style ?? grid.Styles.Normal; set { style = value; grid?.Redraw(); } }
        internal CellStyle OwnStyle => style;
        // A style of this row alone, made on first use (a copy of a shared style the row had).
        public CellStyle StyleNew
        {
            get
            {
                if (style == null || style.Name != "")
                    style = new CellStyle("") { BackColor = style?.BackColor ?? Color.Empty, ForeColor = style?.ForeColor ?? Color.Empty, align = style?.align };
                grid.Redraw();
                return style;
            }
        }
        public int Height { get => size < 0 ? grid.Rows.DefaultSize : size; set { size = value; grid?.LayoutChanged(); } }
        // The height on screen: 0 while the row is hidden or under a collapsed node.
        public int HeightDisplay { get { grid.EnsureLayout(); return shown ? Height : 0; } set => Height = value; }
    }

    public class RowCollection
    {
        readonly C1FlexGrid grid;
        readonly List<Row> rows = new List<Row>();
        int defaultSize = 18, fixedCount = 1;
        internal RowCollection(C1FlexGrid g) { grid = g; Count = 1; }
        public Row this[int index] => rows[index];
        public int Count
        {
            get => rows.Count;
            set
            {
                while (rows.Count > value) rows.RemoveAt(rows.Count - 1);
                while (rows.Count < value) rows.Add(new Row { grid = grid });
                grid.LayoutChanged();
            }
        }
        public int Fixed { get => fixedCount; set { fixedCount = value; grid.LayoutChanged(); } }
        public int DefaultSize { get => defaultSize; set { defaultSize = value; grid.LayoutChanged(); } }
        public Row Add() { Count = Count + 1; return rows[rows.Count - 1]; }
    }

    public class ColumnCollection : IEnumerable
    {
        readonly C1FlexGrid grid;
        readonly List<Column> cols = new List<Column>();
        int fixedCount = 1;
        internal ColumnCollection(C1FlexGrid g) { grid = g; Count = 1; }
        public Column this[int index] => cols[index];
        internal int IndexOf(Column c) => cols.IndexOf(c);
        public int Count
        {
            get => cols.Count;
            set
            {
                while (cols.Count > value) cols.RemoveAt(cols.Count - 1);
                while (cols.Count < value) cols.Add(new Column { grid = grid });
                grid.LayoutChanged();
            }
        }
        public int Fixed { get => fixedCount; set { fixedCount = value; grid.LayoutChanged(); } }
        public IEnumerator GetEnumerator() => cols.GetEnumerator();
    }

    public class GridTree
    {
        readonly C1FlexGrid grid;
        int column = -1;
        internal GridTree(C1FlexGrid g) { grid = g; }
        // The column that shows the outline; -1 = none.
        public int Column { get => column; set { column = value; grid.Redraw(); } }
        public int Indent { get; set; } = 16;
        public Image NodeImageCollapsed { get; set; }
        public Image NodeImageExpanded { get; set; }
        public TreeStyleFlags Style { get; set; } = TreeStyleFlags.SimpleLeaf;
    }
}
