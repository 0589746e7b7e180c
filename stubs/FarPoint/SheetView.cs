// Stand-in for FarPoint Spread (namespace FarPoint.Win.Spread): the sheet model the FpSpread stand-in
// draws — rows, columns, cells and their styles kept as plain state.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Data;

namespace FarPoint.Win.Spread
{
    /// <summary>What a cell type gets to paint with.</summary>
    public class Appearance
    {
        public Color BackColor { get; internal set; }
        internal Color ForeColor;
        public Font Font { get; internal set; }
        internal CellHorizontalAlignment HorizontalAlignment;
        internal CellVerticalAlignment VerticalAlignment;
        internal int TextIndent;
    }

    public class StyleInfo
    {
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Border Border { get; set; }
        public CellHorizontalAlignment HorizontalAlignment { get; set; }
        public CellVerticalAlignment VerticalAlignment { get; set; }
        internal bool? locked;
        public bool Locked { get => locked ?? false; set => locked = value; }
        public string Parent { get; set; }
    }

    public class GridLine
    {
        internal GridLineType Type; internal Color Color = Color.LightGray;
        public GridLine(GridLineType type) { Type = type; }
        /// <summary>
        /// Only type and color are kept; highlight, shadow and width are dropped in this stub,
        /// whereas Spread's GridLine keeps all of them and draws with them.
        /// </summary>
        public GridLine(GridLineType type, Color color, Color highlight, Color shadow, int width) { Type = type; Color = color; }
    }

    public class Row
    {
        readonly Rows owner;
        internal readonly Dictionary<int, CellData> Data = new Dictionary<int, CellData>();
        internal float height = -1;
        internal Row(Rows owner) { this.owner = owner; }
        public int Index => owner.List.IndexOf(this);
        /// <summary>Unset, a row is as tall as the grid's font needs: its line and 7 pixels.</summary>
        public float Height { get => height >= 0 ? height : owner.Default == this ? (owner.Sheet.Owner?.Font ?? Control.DefaultFont).Height + 7 : owner.Default.Height; set { height = value; owner.Sheet.Touch(); } }
        public bool Visible { get; set; } = true;
        public object Tag { get; set; }
        public void Remove() => owner.Remove(Index, 1);
        internal CellData Cell(int c, bool create)
        {
            if (!Data.TryGetValue(c, out var d) && create) Data[c] = d = new CellData();
            return d;
        }
    }

    public class Rows : IEnumerable<Row>
    {
        internal readonly SheetView Sheet;
        internal readonly List<Row> List = new List<Row>();
        internal Rows(SheetView sheet, int count) { Sheet = sheet; Default = new Row(this); Count = count; }
        public Row Default { get; }
        public Row this[int i] => List[i];
        public int Count
        {
            get => List.Count;
            set
            {
                if (this == Sheet.Rows) Sheet.Owner?.EndEditBelow(value);
                while (List.Count > value) List.RemoveAt(List.Count - 1);
                while (List.Count < value) List.Add(new Row(this));
                if (this == Sheet.Rows && Sheet.ActiveRowIndex >= value) Sheet.ActiveRowIndex = Math.Max(0, value - 1);
                Sheet.Touch();
            }
        }
        public void Add(int index, int count)
        {
            for (int i = 0; i < count; i++) List.Insert(index, new Row(this));
            Sheet.Touch();
        }
        public void Remove(int index, int count)
        {
            List.RemoveRange(index, Math.Min(count, List.Count - index));
            if (this == Sheet.Rows && Sheet.ActiveRowIndex >= List.Count) Sheet.ActiveRowIndex = Math.Max(0, List.Count - 1);
            Sheet.Touch();
        }
        public void Clear() => Count = 0;
        public IEnumerator<Row> GetEnumerator() => List.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => List.GetEnumerator();
    }

    public class Column
    {
        readonly Columns owner;
        internal float width = -1;
        internal Column(Columns owner) { this.owner = owner; }
        public int Index => owner.List.IndexOf(this);
        public float Width { get => width >= 0 ? width : owner.Default == this ? 60 : owner.Default.Width; set { width = value; owner.Sheet.Touch(); } }
        public bool Visible { get; set; } = true;
        public string Label { get; set; }
        public object Tag { get; set; }
        public BaseCellType CellType { get; set; }
        internal bool? locked;
        public bool Locked { get => locked ?? false; set => locked = value; }
        public Color BackColor { get; set; }
        internal CellHorizontalAlignment? halign;
        public CellHorizontalAlignment HorizontalAlignment { get => halign ?? CellHorizontalAlignment.General; set => halign = value; }
        internal CellVerticalAlignment? valign;
        public CellVerticalAlignment VerticalAlignment { get => valign ?? CellVerticalAlignment.General; set => valign = value; }
        public ImeMode ImeMode { get; set; }
        public ImeSentenceMode ImeSentenceMode { get; set; }
        public bool Resizable { get; set; } = true;
    }

    public class Columns
    {
        internal readonly SheetView Sheet;
        internal readonly List<Column> List = new List<Column>();
        internal Columns(SheetView sheet, int count) { Sheet = sheet; Default = new Column(this); Count = count; }
        public Column Default { get; }
        public Column this[int i] => List[i];
        /// <summary>The column whose Tag (or else Label) is the name.</summary>
        public Column this[string name] => List.FirstOrDefault(c => Equals(c.Tag, name)) ?? List.FirstOrDefault(c => c.Label == name);
        public Column Get(int i) => List[i];
        public int Count
        {
            get => List.Count;
            set
            {
                while (List.Count > value) List.RemoveAt(List.Count - 1);
                while (List.Count < value) List.Add(new Column(this));
                Sheet.Touch();
            }
        }
    }

    /// <summary>One area's cells (data, column header or footer) and how each is styled.</summary>
    public class Cells
    {
        internal readonly SheetView Sheet; internal readonly Rows Rows; internal readonly StyleInfo Style; internal readonly bool IsData;
        internal Cells(SheetView sheet, Rows rows, StyleInfo style, bool isData) { Sheet = sheet; Rows = rows; Style = style; IsData = isData; }
        public Cell this[int row, int column] => new Cell(this, row, column, row, column);
        public Cell this[int row, int column, int row2, int column2] => new Cell(this, row, column, row2, column2);
        public Cell Get(int row, int column) => this[row, column];

        internal CellData Data(int r, int c) => Rows[r].Cell(c, false);
        static readonly GeneralCellType general = new GeneralCellType();
        internal BaseCellType TypeAt(int r, int c) => Data(r, c)?.CellType ?? (IsData && c < Sheet.Columns.Count ? Sheet.Columns[c].CellType : null) ?? general;
        internal bool LockedAt(int r, int c) => Data(r, c)?.Locked ?? (IsData ? Sheet.Columns[c].locked : null) ?? Style.locked ?? false;

        internal Appearance AppearanceAt(int r, int c, Font font)
        {
            var d = Data(r, c); var col = IsData ? Sheet.Columns[c] : null;
            bool locked = LockedAt(r, c) && Sheet.Protect;
            Color back = d != null && !d.BackColor.IsEmpty ? d.BackColor : col != null && !col.BackColor.IsEmpty ? col.BackColor
                : locked && !Sheet.LockBackColor.IsEmpty ? Sheet.LockBackColor : !Style.BackColor.IsEmpty ? Style.BackColor : IsData ? Color.White : SystemColors.Control;
            Color fore = locked && d != null && !d.LockForeColor.IsEmpty ? d.LockForeColor : d != null && !d.ForeColor.IsEmpty ? d.ForeColor
                : locked && !Sheet.LockForeColor.IsEmpty ? Sheet.LockForeColor : !Style.ForeColor.IsEmpty ? Style.ForeColor : Color.Black;
            return new Appearance
            {
                BackColor = back.A == 0 ? Color.White : back, ForeColor = fore, Font = font, TextIndent = d?.TextIndent ?? 0,
                HorizontalAlignment = d?.HorizontalAlignment ?? col?.halign ?? Style.HorizontalAlignment,
                VerticalAlignment = d?.VerticalAlignment ?? col?.valign ?? Style.VerticalAlignment,
            };
        }
    }

    /// <summary>A cell, or a block of cells: setting a member sets it on every cell of the block.</summary>
    public class Cell
    {
        readonly Cells area; readonly int r1, c1, r2, c2;
        internal Cell(Cells area, int r1, int c1, int r2, int c2) { this.area = area; this.r1 = r1; this.c1 = c1; this.r2 = r2; this.c2 = c2; }

        CellData First => area.Data(r1, c1);
        void Set(Action<CellData> a)
        {
            for (int r = r1; r <= r2; r++)
                for (int c = c1; c <= c2; c++) a(area.Rows[r].Cell(c, true));
            area.Sheet.Touch();
        }

        public object Value
        {
            get => First?.Value;
            set { Set(d => d.Value = value); area.Sheet.RaiseChanged(); }
        }
        public string Text
        {
            get { var v = Value; return v == null ? "" : area.TypeAt(r1, c1).Format(v); }
            set => Value = area.TypeAt(r1, c1).Parse(value);
        }
        public BaseCellType CellType { get => First?.CellType ?? area.TypeAt(r1, c1); set => Set(d => d.CellType = value); }
        public object Tag { get => First?.Tag; set => Set(d => d.Tag = value); }
        public bool Locked { get => area.LockedAt(r1, c1); set => Set(d => d.Locked = value); }
        public Color BackColor { get => First?.BackColor ?? Color.Empty; set => Set(d => d.BackColor = value); }
        public Color ForeColor { get => First?.ForeColor ?? Color.Empty; set => Set(d => d.ForeColor = value); }
        public Color LockForeColor { get => First?.LockForeColor ?? Color.Empty; set => Set(d => d.LockForeColor = value); }
        public Border Border { get => First?.Border; set => Set(d => d.Border = value); }
        public int RowSpan { get => First?.RowSpan ?? 1; set => Set(d => d.RowSpan = value); }
        public int ColumnSpan { get => First?.ColumnSpan ?? 1; set => Set(d => d.ColumnSpan = value); }
        public int TextIndent { get => First?.TextIndent ?? 0; set => Set(d => d.TextIndent = value); }
        public bool CanFocus { get => First?.CanFocus ?? true; set => Set(d => d.CanFocus = value); }
        /// <summary>
        /// TabStop, ImeMode and ImeSentenceMode live only on this Cell object, and each Cells
        /// indexer call builds a new one, so a value set through sheet.Cells[r, c] is gone by the
        /// next lookup; Spread keeps these settings per cell.
        /// </summary>
        public bool TabStop { get; set; } = true;
        public ImeMode ImeMode { get; set; }
        public ImeSentenceMode ImeSentenceMode { get; set; }
        public CellHorizontalAlignment HorizontalAlignment { get => First?.HorizontalAlignment ?? area.Style.HorizontalAlignment; set => Set(d => d.HorizontalAlignment = value); }
        public CellVerticalAlignment VerticalAlignment { get => First?.VerticalAlignment ?? area.Style.VerticalAlignment; set => Set(d => d.VerticalAlignment = value); }
        public Font Font => area.Sheet.Owner?.Font ?? Control.DefaultFont;
        public Row Row => area.Rows[r1];
    }

    public class ColumnHeader
    {
        internal ColumnHeader(SheetView sheet) { Rows = new Rows(sheet, 1); Cells = new Cells(sheet, Rows, DefaultStyle, false); }
        internal readonly Rows Rows;
        public Cells Cells { get; }
        public StyleInfo DefaultStyle { get; } = new StyleInfo();
        public bool Visible { get; set; } = true;
    }

    public class ColumnFooter
    {
        readonly SheetView sheet;
        internal ColumnFooter(SheetView sheet) { this.sheet = sheet; Rows = new Rows(sheet, 1); Cells = new Cells(sheet, Rows, DefaultStyle, false); }
        public Rows Rows { get; }
        public Cells Cells { get; }
        public Columns Columns => sheet.Columns;
        public StyleInfo DefaultStyle { get; } = new StyleInfo();
        public int RowCount { get => Rows.Count; set => Rows.Count = value; }
        public bool Visible { get; set; }
        public GridLine HorizontalGridLine { get; set; }
        public GridLine VerticalGridLine { get; set; }
    }

    public class RowHeader
    {
        internal RowHeader(SheetView sheet) { Columns = new Columns(sheet, 1); Columns.Default.Width = 34; }
        public Columns Columns { get; }
        public int ColumnCount { get => Columns.Count; set => Columns.Count = value; }
        public StyleInfo DefaultStyle { get; } = new StyleInfo();
        public bool Visible { get; set; } = true;
    }

    public class FilterBar
    {
        public StyleInfo DefaultStyle { get; } = new StyleInfo();
    }

    public class SheetView : ISupportInitialize
    {
        public SheetView() { Reset(); }

        internal FpSpread Owner;
        int activeRow, activeColumn;

        public event SheetViewEventHandler CellChanged;
        public event SheetViewEventHandler Changed;

        /// <summary>Back to an empty 3 x 3 sheet with default styles.</summary>
        public void Reset()
        {
            DefaultStyle = new StyleInfo(); Rows = new Rows(this, 3); Columns = new Columns(this, 3);
            Cells = new Cells(this, Rows, DefaultStyle, true);
            ColumnHeader = new ColumnHeader(this); ColumnFooter = new ColumnFooter(this); RowHeader = new RowHeader(this);
            FilterBar = new FilterBar(); FilterBarHeaderStyle = new StyleInfo(); SheetCornerStyle = new StyleInfo(); ColumnFooterSheetCornerStyle = new StyleInfo();
            HorizontalGridLine = VerticalGridLine = new GridLine(GridLineType.Flat);
            Protect = true; activeRow = activeColumn = 0;
            Touch();
        }

        void ISupportInitialize.BeginInit() => suspended = true;
        void ISupportInitialize.EndInit() { suspended = false; Touch(); }
        bool suspended;

        internal void Touch() { if (!suspended) Owner?.Invalidate(); }
        internal void RaiseChanged()
        {
            CellChanged?.Invoke(this, new SheetViewEventArgs());
            Changed?.Invoke(this, new SheetViewEventArgs());
        }

        public string SheetName { get; set; }
        public StyleInfo DefaultStyle { get; private set; }
        public Rows Rows { get; private set; }
        public Columns Columns { get; private set; }
        public Cells Cells { get; private set; }
        public ColumnHeader ColumnHeader { get; private set; }
        public ColumnFooter ColumnFooter { get; private set; }
        public RowHeader RowHeader { get; private set; }
        public FilterBar FilterBar { get; private set; }
        public StyleInfo FilterBarHeaderStyle { get; private set; }
        public StyleInfo SheetCornerStyle { get; private set; }
        public StyleInfo ColumnFooterSheetCornerStyle { get; private set; }
        public GridLine HorizontalGridLine { get; set; }
        public GridLine VerticalGridLine { get; set; }
        public GridLine SheetCornerHorizontalGridLine { get; set; }
        public GridLine SheetCornerVerticalGridLine { get; set; }
        public GridLine ColumnFooterSheetCornerHorizontalGridLine { get; set; }
        public GridLine ColumnFooterSheetCornerVerticalGridLine { get; set; }
        public Color GrayAreaBackColor { get; set; } = SystemColors.ControlDark;
        public Color LockBackColor { get; set; }
        public Color LockForeColor { get; set; }
        public bool Protect { get; set; }
        public OperationMode OperationMode { get; set; }
        public SelectionPolicy SelectionPolicy { get; set; }
        public SelectionStyles SelectionStyle { get; set; } = SelectionStyles.Both;
        public ReferenceStyle ReferenceStyle { get; set; }
        public bool RestrictRows { get; set; }
        public bool RestrictColumns { get; set; }
        public bool AutoGenerateColumns { get; set; }
        public bool DataAllowAddNew { get; set; }
        public bool DataAutoCellTypes { get; set; }
        public bool DataAutoHeadings { get; set; }
        public bool DataAutoSizeColumns { get; set; }
        public bool ShowEditingRowSelector { get; set; }
        public bool ShowRowSelector { get; set; }

        public int RowCount { get => Rows.Count; set => Rows.Count = value; }
        public int ColumnCount { get => Columns.Count; set => Columns.Count = value; }

        public int ActiveRowIndex { get => activeRow; set => SetActiveCell(value, activeColumn); }
        public int ActiveColumnIndex { get => activeColumn; set => SetActiveCell(activeRow, value); }
        public Row ActiveRow => activeRow < Rows.Count ? Rows[activeRow] : null;
        public Cell ActiveCell => activeRow < Rows.Count && activeColumn < Columns.Count ? Cells[activeRow, activeColumn] : null;

        /// <summary>Moves the active cell from code: no cell events are raised.</summary>
        public void SetActiveCell(int row, int column)
        {
            Owner?.EndEditFor(row, column);
            activeRow = row; activeColumn = column;
            Owner?.ShowCell(row, column);
            Touch();
        }

        public BaseCellType GetCellType(int row, int column) => Cells.TypeAt(row, column);
        public int GetRowHeight(int row) => (int)Rows[row].Height;
        /// <summary>
        /// ignoreLocked is ignored in this stub, so the value is written whatever the cell's Locked
        /// state, whereas Spread checks the cell's lock when the flag is false.
        /// </summary>
        public void SetValue(int row, int column, object value, bool ignoreLocked) => Cells[row, column].Value = value;
        public void RemoveRows(int row, int count) => Rows.Remove(row, count);

        public void AddSpanCell(int row, int column, int rowCount, int columnCount)
        {
            var c = Cells[row, column]; c.RowSpan = rowCount; c.ColumnSpan = columnCount;
        }

        public int GetLastNonEmptyRow(NonEmptyItemFlag flag)
        {
            for (int r = Rows.Count - 1; r >= 0; r--)
                foreach (var kv in Rows[r].Data)
                    if (kv.Value.Value != null && (flag == NonEmptyItemFlag.Data || Cells[r, kv.Key].Text != "")) return r;
            return -1;
        }
        public int NonEmptyRowCount => GetLastNonEmptyRow(NonEmptyItemFlag.Data) + 1;

        /// <summary>
        /// dataOnly is ignored in this stub: only values are copied, never cell types or styles,
        /// whereas Spread also copies formatting when dataOnly is false.
        /// </summary>
        public void CopyRange(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool dataOnly)
        {
            var vals = new object[rowCount, columnCount];
            for (int r = 0; r < rowCount; r++)
                for (int c = 0; c < columnCount; c++) vals[r, c] = Cells[fromRow + r, fromColumn + c].Value;
            for (int r = 0; r < rowCount; r++)
                for (int c = 0; c < columnCount; c++) Cells[toRow + r, toColumn + c].Value = vals[r, c];
        }

        /// <summary>Copies the text of what the selection covers to the clipboard: this grid selects the active cell alone.</summary>
        public void ClipboardCopy()
        {
            if (ActiveCell == null) return;
            Clipboard.SetDataObject(ActiveCell.Text, true);
        }
    }

    public class SheetViewCollection
    {
        readonly FpSpread owner;
        internal readonly List<SheetView> List = new List<SheetView>();
        internal SheetViewCollection(FpSpread owner) { this.owner = owner; }
        public void AddRange(SheetView[] sheets)
        {
            foreach (var s in sheets) { s.Owner = owner; List.Add(s); }
            owner.Invalidate();
        }
    }
}

namespace GrapeCity.Spreadsheet.Data
{
    using FarPoint.Win;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.CellType;

    /// <summary>The plain state of one cell.</summary>
    internal class CellData
    {
        internal object Value, Tag;
        internal BaseCellType CellType;
        internal Color BackColor, ForeColor, LockForeColor;
        internal bool? Locked;
        internal int RowSpan = 1, ColumnSpan = 1, TextIndent;
        internal CellHorizontalAlignment? HorizontalAlignment;
        internal CellVerticalAlignment? VerticalAlignment;
        internal Border Border;
        internal bool CanFocus = true;
    }
}
